/*
 * Lists every account in the shared dataset, grouped by account type, with a total per group and a
 * grand total in the base currency. It also offers buttons and a context menu to create, edit,
 * delete or open an account. Fill rebuilds the whole list from Form1.FMain.dataSet1, and each
 * handler that changes data or the balance option calls it again afterwards. Every account row
 * carries its AccID and Type in hidden sub-items 4 and 5, which the other handlers read back.
 * Header, total and spacer rows leave these empty, which is how the handlers reject them.
 * GoToRegister acts on the row under the last left mouse press, not on the selection.
 */
namespace finance
{
    using GlacialComponents.Controls;
    using GlacialComponents.Controls.Common;
    using SteepValley.Windows.Forms;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Grid of accounts on the left-docked panel's right, filled by Fill and driven by the panel's
    /// buttons, the list's context menu and double-click.
    /// </summary>
    public class Home : Form
    {
        private IContainer components = null;

        /// <summary>
        /// Name of the account opened by GoToRegister, taken from the clicked row's text with its
        /// indent trimmed.
        /// </summary>
        private string acctname;

        /// <summary>
        /// AccID of the account opened by GoToRegister, parsed from hidden sub-item 4 of the
        /// clicked row.
        /// </summary>
        private int AcctNum;

        private bool bAccSel;

        private decimal total;

        /// <summary>
        /// Row found under the last left mouse press in accview; GoToRegister reads it, so a
        /// right-click for the context menu keeps the earlier row.
        /// </summary>
        private GLItem clickitem;

        private XPGradientPanel xpGradientPanel1;

        private XPCaption xpCaption1;

        /// <summary>
        /// When checked, Fill subtracts the amounts of each account's Flag=10 transactions from its
        /// shown balance.
        /// </summary>
        private CheckBox CMBal;

        /// <summary>
        /// Despite its name, this button is labelled "Delete" and wired to DeleteAccountClick.
        /// </summary>
        private Button NewAccount;

        private Label label1;

        private Label label2;

        private Button button2;

        private Button button1;

        private XPCaption xpCaption2;

        private ContextMenu ctxView;

        private MenuItem menuItem3;

        private MenuItem menuItem4;

        private MenuItem menuItem5;

        private MenuItem menuItem6;

        private MenuItem menuItem7;

        private Button button3;

        private GlacialList accview;

        private Button button4;

        public Home()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Rebuilds accview from scratch. One section is added per account type that has accounts,
        /// holding a bold header, one indented row per account sorted by name, and a bold total
        /// row, followed by a grand total; label1 gets the grand total text. Totals are in the base
        /// currency, while account rows show their own currency.
        /// </summary>
        public void Fill()
        {
            // Loop bound: only account types 0 through 4 get a section, each titled by the label
            // at the same index below.
            int num = 5;
            DataTable dataTable = Form1.FMain.dataSet1.Tables["Accounts"];
            // Only used to look up the base currency's code, by row index Form1.FMain.BaseIndex.
            DataTable dataTable2 = Form1.FMain.dataSet1.Tables["Currency"];
            DataTable dataTable3 = Form1.FMain.dataSet1.Tables["Transactions"];
            // Cleared before the empty check, so with no accounts the list ends up empty while
            // label1 keeps its previous text.
            this.accview.Items.Clear();
            string[] array = new string[10]
            {
        "Bank Accounts",
        "Credit Card Accounts",
        "Cash Accounts",
        "Investment Accounts",
        "Liability Accounts",
        "Asset Accounts",
        null,
        null,
        null,
        null
            };
            if (dataTable.Rows.Count == 0)
            {
                return;
            }
            // Two blank spacer rows open the list. Every row gets six extra sub-items so the
            // indexes used below (1, 2, 4, 5) exist; blank rows leave 4 empty so handlers treat
            // them as "no account".
            GLItem gLItem = new GLItem();
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            this.accview.Items.Add(gLItem);
            gLItem = new GLItem();
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            this.accview.Items.Add(gLItem);
            // Grand total across all sections, in the base currency.
            decimal d = default(decimal);
            for (int j = 0; j < num; j++)
            {
                // Filter text is e.g. "Type =2" for j = 2, giving that type's accounts in name
                // order.
                DataRow[] array2 = dataTable.Select(new StringBuilder().Append("Type =").Append(j).ToString(), "Name ASC");
                if (array2.Length != 0)
                {
                    // Running total for this section, in the base currency.
                    decimal d2 = default(decimal);
                    gLItem = new GLItem();
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.Text = array[j];
                    gLItem.Font = new Font(this.accview.Font, FontStyle.Bold);
                    this.accview.Items.Add(gLItem);
                    for (int k = 0; k < array2.Length; k++)
                    {
                        gLItem = new GLItem();
                        gLItem.SubItems.Add("");
                        gLItem.SubItems.Add("");
                        gLItem.SubItems.Add("");
                        gLItem.SubItems.Add("");
                        gLItem.SubItems.Add("");
                        gLItem.SubItems.Add("");
                        // The leading spaces indent account rows under their header; GoToRegister
                        // trims them off to get the name.
                        gLItem.Text = new StringBuilder().Append("            ").Append(array2[k]["Name"]).ToString();
                        // A missing EndBalance is filled from CurrBalance by writing into the
                        // dataset row itself, so the table keeps the copied value.
                        if (array2[k]["EndBalance"] == Convert.DBNull)
                        {
                            array2[k]["EndBalance"] = array2[k]["CurrBalance"];
                        }
                        decimal num2 = default(decimal);
                        // Type 3 accounts show their Value column; all other types show
                        // EndBalance.
                        num2 = ((int)array2[k]["Type"] == 3) ? ((decimal)array2[k]["Value"]) : ((decimal)array2[k]["EndBalance"]);
                        // Actual balance: e.g. EndBalance 500 with Flag=10 transactions of 100 and
                        // 50 shows 350.
                        if (this.CMBal.Checked)
                        {
                            int num3 = (int)array2[k]["AccID"];
                            decimal d3 = default(decimal);
                            DataRow[] array3 = dataTable3.Select(new StringBuilder().Append("Flag=10 And AccID=").Append(num3).ToString());
                            foreach (DataRow dataRow in array3)
                            {
                                d3 += (decimal)dataRow["Amount"];
                            }
                            num2 -= d3;
                        }
                        // Negative balances are drawn red in both visible amount columns.
                        if (num2 < 0.0m)
                        {
                            gLItem.SubItems[1].ForeColor = Color.Red;
                            gLItem.SubItems[2].ForeColor = Color.Red;
                        }
                        decimal rate = FExRate.GetRate(0, (int)array2[k]["Currency"]);
                        // A non-base currency is converted only for the section total; the row
                        // still shows the unconverted amount and the account's own Code. E.g. 100
                        // at rate 1.5 shows "100.00 <code>" but adds 150.
                        if ((int)array2[k]["CIndex"] != Form1.FMain.BaseIndex)
                        {
                            d2 += num2 * rate;
                            gLItem.SubItems[1].Text = new StringBuilder().Append(num2.ToString("N")).Append(" ").Append(array2[k]["Code"]).ToString();
                        }
                        else
                        {
                            d2 += num2;
                            gLItem.SubItems[1].Text = new StringBuilder().Append(num2.ToString("N")).Append(" ").Append(array2[k]["Code"]).ToString();
                        }
                        // Hidden columns: AccID at 4 and Type at 5, read back by the edit, delete
                        // and register handlers.
                        gLItem.SubItems[4].Text = array2[k]["AccID"].ToString();
                        gLItem.SubItems[5].Text = array2[k]["Type"].ToString();
                        this.accview.Items.Add(gLItem);
                    }
                    // Section total row, shown with the base currency's code; the section total is
                    // then added to the grand total.
                    gLItem = new GLItem();
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.Text = "     Total";
                    gLItem.Font = new Font(this.accview.Font, FontStyle.Bold);
                    if (d2 < 0.0m)
                    {
                        gLItem.SubItems[1].ForeColor = Color.Red;
                    }
                    gLItem.SubItems[1].Text = new StringBuilder().Append(d2.ToString("N")).Append(" ").Append(dataTable2.Rows[Form1.FMain.BaseIndex]["Code"]).ToString();
                    d += d2;
                    this.accview.Items.Add(gLItem);
                    // Blank spacer row after each section.
                    gLItem = new GLItem();
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    gLItem.SubItems.Add("");
                    this.accview.Items.Add(gLItem);
                }
            }
            gLItem = new GLItem();
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            this.accview.Items.Add(gLItem);
            gLItem = new GLItem();
            gLItem.Text = " Grand Total";
            gLItem.Font = new Font(this.accview.Font, FontStyle.Bold);
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            // Grand total is red when negative, like the section totals.
            if (d < 0.0m)
            {
                gLItem.SubItems[1].ForeColor = Color.Red;
            }
            gLItem.SubItems[1].Text = new StringBuilder().Append(d.ToString("N")).Append(" ").Append(dataTable2.Rows[Form1.FMain.BaseIndex]["Code"]).ToString();
            // The side panel's label mirrors the grand total text.
            this.label1.Text = gLItem.SubItems[1].Text;
            this.accview.Items.Add(gLItem);
            gLItem = new GLItem();
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            gLItem.SubItems.Add("");
            this.accview.Items.Add(gLItem);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. Go to Register, the Display Register button and double-clicking the list
        /// all call GoToRegister; New/Edit/Delete are reachable from both buttons and the context
        /// menu. Columns 4 to 7 are hidden with zero width, so the AccID and Type stored in
        /// sub-items 4 and 5 stay out of sight.
        /// </summary>
        private void InitializeComponent()
        {
            GLColumn gLColumn = new GLColumn();
            GLColumn gLColumn2 = new GLColumn();
            GLColumn gLColumn3 = new GLColumn();
            GLColumn gLColumn4 = new GLColumn();
            GLColumn gLColumn5 = new GLColumn();
            GLColumn gLColumn6 = new GLColumn();
            GLColumn gLColumn7 = new GLColumn();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Home));
            ctxView = new ContextMenu();
            menuItem3 = new MenuItem();
            menuItem4 = new MenuItem();
            menuItem5 = new MenuItem();
            menuItem6 = new MenuItem();
            menuItem7 = new MenuItem();
            xpGradientPanel1 = new XPGradientPanel();
            button4 = new Button();
            button3 = new Button();
            xpCaption1 = new XPCaption();
            CMBal = new CheckBox();
            NewAccount = new Button();
            label1 = new Label();
            label2 = new Label();
            button2 = new Button();
            button1 = new Button();
            xpCaption2 = new XPCaption();
            accview = new GlacialList();
            this.xpGradientPanel1.SuspendLayout();
            this.SuspendLayout();
            this.ctxView.MenuItems.AddRange(new MenuItem[5]
            {
                this.menuItem3,
                this.menuItem4,
                this.menuItem5,
                this.menuItem6,
                this.menuItem7
            });
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "&Go to Register";
            this.menuItem3.Click += new EventHandler(GoToRegister);
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "-";
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "&New Account...";
            this.menuItem5.Click += new EventHandler(NewAccountClick);
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "&Edit Account...";
            this.menuItem6.Click += new EventHandler(EditAccountClick);
            this.menuItem7.Index = 4;
            this.menuItem7.Text = "&Delete Account...";
            this.menuItem7.Click += new EventHandler(DeleteAccountClick);
            this.xpGradientPanel1.Controls.Add(this.button4);
            this.xpGradientPanel1.Controls.Add(this.button3);
            this.xpGradientPanel1.Controls.Add(this.xpCaption1);
            this.xpGradientPanel1.Controls.Add(this.CMBal);
            this.xpGradientPanel1.Controls.Add(this.NewAccount);
            this.xpGradientPanel1.Controls.Add(this.label1);
            this.xpGradientPanel1.Controls.Add(this.label2);
            this.xpGradientPanel1.Controls.Add(this.button2);
            this.xpGradientPanel1.Controls.Add(this.button1);
            this.xpGradientPanel1.Dock = DockStyle.Left;
            this.xpGradientPanel1.EndColor = Color.FromArgb(3, 55, 145);
            this.xpGradientPanel1.Location = new Point(0, 0);
            this.xpGradientPanel1.Name = "xpGradientPanel2";
            this.xpGradientPanel1.Size = new Size(160, 398);
            this.xpGradientPanel1.StartColor = Color.LightSteelBlue;
            this.xpGradientPanel1.TabIndex = 4;
            this.button4.FlatStyle = FlatStyle.System;
            this.button4.Location = new Point(16, 200);
            this.button4.Name = "button4";
            this.button4.Size = new Size(120, 23);
            this.button4.TabIndex = 10;
            this.button4.Text = "Display Register...";
            this.button4.Click += new EventHandler(GoToRegister);
            this.button3.BackColor = Color.Transparent;
            this.button3.FlatStyle = FlatStyle.System;
            this.button3.Location = new Point(16, 168);
            this.button3.Name = "button3";
            this.button3.Size = new Size(120, 23);
            this.button3.TabIndex = 7;
            this.button3.Text = "Download Rates...";
            this.button3.UseVisualStyleBackColor = false;
            this.button3.Click += new EventHandler(DownloadRatesClick);
            this.xpCaption1.Dock = DockStyle.Top;
            this.xpCaption1.Font = new Font("Arial", 9f, FontStyle.Bold);
            this.xpCaption1.Location = new Point(0, 0);
            this.xpCaption1.Name = "xpCaption1";
            this.xpCaption1.Size = new Size(160, 32);
            this.xpCaption1.TabIndex = 6;
            this.CMBal.BackColor = Color.LightSteelBlue;
            this.CMBal.FlatStyle = FlatStyle.System;
            this.CMBal.Location = new Point(24, 248);
            this.CMBal.Name = "checkBox1";
            this.CMBal.Size = new Size(104, 32);
            this.CMBal.TabIndex = 5;
            this.CMBal.Text = "Show actual balance";
            this.CMBal.UseVisualStyleBackColor = false;
            this.CMBal.CheckedChanged += new EventHandler(ShowBalanceChanged);
            this.NewAccount.BackColor = Color.Transparent;
            this.NewAccount.FlatStyle = FlatStyle.System;
            this.NewAccount.Location = new Point(16, 136);
            this.NewAccount.Name = "button7";
            this.NewAccount.Size = new Size(120, 23);
            this.NewAccount.TabIndex = 4;
            this.NewAccount.Text = "Delete";
            this.NewAccount.UseVisualStyleBackColor = false;
            this.NewAccount.Click += new EventHandler(DeleteAccountClick);
            this.label1.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.label1.BackColor = Color.Transparent;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label1.Location = new Point(8, 328);
            this.label1.Name = "label2";
            this.label1.Size = new Size(136, 12);
            this.label1.TabIndex = 3;
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            this.label2.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
            this.label2.BackColor = Color.Transparent;
            this.label2.Location = new Point(8, 312);
            this.label2.Name = "label1";
            this.label2.Size = new Size(112, 12);
            this.label2.TabIndex = 2;
            this.button2.BackColor = Color.Transparent;
            this.button2.FlatStyle = FlatStyle.System;
            this.button2.Location = new Point(16, 104);
            this.button2.Name = "button2";
            this.button2.Size = new Size(120, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Edit...";
            this.button2.UseVisualStyleBackColor = false;
            this.button2.Click += new EventHandler(EditAccountClick);
            this.button1.BackColor = Color.Transparent;
            this.button1.FlatStyle = FlatStyle.System;
            this.button1.Location = new Point(16, 73);
            this.button1.Name = "button1";
            this.button1.Size = new Size(120, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "New...";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(NewAccountClick);
            this.xpCaption2.Dock = DockStyle.Top;
            this.xpCaption2.Font = new Font("Arial", 9f, FontStyle.Bold);
            this.xpCaption2.Location = new Point(160, 0);
            this.xpCaption2.Name = "xpCaption2";
            this.xpCaption2.Size = new Size(584, 32);
            this.xpCaption2.TabIndex = 6;
            this.xpCaption2.Text = "Accounts";
            this.accview.AutoHeight = false;
            this.accview.BackColor = SystemColors.Window;
            gLColumn.Name = "Column1";
            gLColumn.SortType = SortTypes.None;
            gLColumn.Text = "Account";
            gLColumn.Width = 250;
            gLColumn2.Name = "Column2";
            gLColumn2.SortType = SortTypes.None;
            gLColumn2.Text = "Balance";
            gLColumn2.TextAlignment = ContentAlignment.MiddleRight;
            gLColumn2.Width = 200;
            gLColumn3.Name = "Column3";
            gLColumn3.SortType = SortTypes.None;
            gLColumn3.Text = "";
            gLColumn3.TextAlignment = ContentAlignment.MiddleRight;
            gLColumn3.Width = 150;
            gLColumn4.Name = "Column4";
            gLColumn4.Text = "Column";
            gLColumn4.Visible = false;
            gLColumn4.Width = 0;
            gLColumn5.Name = "Column5";
            gLColumn5.Text = "Column";
            gLColumn5.Visible = false;
            gLColumn5.Width = 0;
            gLColumn6.Name = "Column6";
            gLColumn6.Text = "Column";
            gLColumn6.Visible = false;
            gLColumn6.Width = 0;
            gLColumn7.Name = "Column7";
            gLColumn7.Text = "Column";
            gLColumn7.Visible = false;
            gLColumn7.Width = 0;
            this.accview.Columns.AddRange(new GLColumn[7]
            {
                gLColumn,
                gLColumn2,
                gLColumn3,
                gLColumn4,
                gLColumn5,
                gLColumn6,
                gLColumn7
            });
            this.accview.ContextMenu = this.ctxView;
            this.accview.Dock = DockStyle.Fill;
            this.accview.Font = new Font("Arial", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.accview.GridLines = GLGridLines.gridHorizontal;
            this.accview.GridTypes = GLGridTypes.gridOnExists;
            this.accview.HotTrackingColor = SystemColors.HotTrack;
            this.accview.ImageList = null;
            this.accview.ItemHeight = 27;
            this.accview.ItemWordWrap = true;
            this.accview.Location = new Point(160, 32);
            this.accview.Name = "accview";
            this.accview.SelectedTextColor = Color.Black;
            this.accview.SelectionColor = Color.Khaki;
            this.accview.Size = new Size(584, 366);
            this.accview.TabIndex = 10;
            this.accview.Text = "glacialList1";
            this.accview.UnfocusedSelectionColor = SystemColors.Highlight;
            this.accview.DoubleClick += new EventHandler(GoToRegister);
            this.accview.MouseDown += new MouseEventHandler(AccviewMouseDown);
            this.AutoScaleBaseSize = new Size(5, 13);
            this.ClientSize = new Size(744, 398);
            this.Controls.Add(this.accview);
            this.Controls.Add(this.xpCaption2);
            this.Controls.Add(this.xpGradientPanel1);
            this.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
            this.Name = "Home";
            base.ShowInTaskbar = false;
            this.Text = "Accounts";
            base.WindowState = FormWindowState.Maximized;
            base.Load += new EventHandler(HomeLoad);
            this.xpGradientPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Opens the Account dialog in new mode and refreshes the list only when it returns OK.
        /// IsNew is reset afterwards on this local dialog either way.
        /// </summary>
        private void NewAccountClick(object a, EventArgs b)
        {
            Account account = new Account();
            account.IsNew = true;
            if (account.ShowDialog() == DialogResult.OK)
            {
                this.Fill();
            }
            account.IsNew = false;
        }

        /// <summary>
        /// Edits the selected account. Rows without an AccID (headers, totals, spacers) get the
        /// same "No account selected" message as an empty selection. The AccID is passed as theRow,
        /// and the list is refreshed only on OK.
        /// </summary>
        private void EditAccountClick(object a, EventArgs b)
        {
            Account account = new Account();
            if (this.accview.SelectedItems.Count == 0)
            {
                MessageBox.Show("No account selected", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                GLItem gLItem = (GLItem)this.accview.SelectedItems[0];
                string text = gLItem.SubItems[4].Text;
                if (text == "")
                {
                    MessageBox.Show("No account selected", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    account.theRow = int.Parse(text);
                    if (account.ShowDialog() == DialogResult.OK)
                    {
                        this.Fill();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected account after a Yes/No confirmation, then removes or unlinks its
        /// dependent rows in other tables. It commits everything, closes any register showing the
        /// account, refreshes the list and flags the data as modified.
        /// </summary>
        private void DeleteAccountClick(object sender, EventArgs e)
        {
            if (this.accview.SelectedItems.Count == 0)
            {
                MessageBox.Show("No account selected", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            GLItem gLItem = (GLItem)this.accview.SelectedItems[0];
            string text = gLItem.SubItems[4].Text;
            string text2 = gLItem.SubItems[5].Text;
            if (text == "")
            {
                MessageBox.Show("No account selected", "Ralnoria", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Type 3 accounts get their own confirmation wording; answering No in either prompt
            // leaves everything untouched.
            if (text2 == "3")
            {
                if (MessageBox.Show("This would delete the selected account and its records permanently.  Closing the account however saves your transaction history but omits it from your account list. To close the account right click it and choose close from the context menu.Do you want to still delete the account?", "Ralnoria", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                {
                    return;
                }
            }
            else if (MessageBox.Show("This would delete the selected account and any information associated with it. Closing the account however saves your transaction history but omits it from your account list. To close the account right click it and choose close from the context menu.Do you want to still delete the account?", "Ralnoria", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            // The first matching row is deleted; the AccID comes from a row Fill built from this
            // table.
            DataRow[] array = Form1.FMain.dataSet1.Tables["Accounts"].Select(new StringBuilder().Append("AccID='").Append(text).Append("'").ToString(), "");
            array[0].Delete();
            // The account's records go with it: transactions and their split lines, investments
            // with their transactions and prices, schedules with their split lines, savings goals.
            // Rows of other accounts that were linked to them stay, unlinked.
            DataSet ds = Form1.FMain.dataSet1;
            // Each transaction of the account loses its split rows first.
            foreach (DataRow dataRow in ds.Tables["Transactions"].Select("AccID=" + text))
            {
                foreach (DataRow r in ds.Tables["SplitTable"].Select("TransID=" + dataRow["TransID"]))
                    r.Delete();
                // For a linked transaction whose Flag is not 10, the counterpart in another
                // account has 2 subtracted from its Type (e.g. 3 becomes 1) and its link fields
                // cleared, so it stays as a plain transaction.
                if (dataRow["TransLink"] != Convert.DBNull && !dataRow["Flag"].Equals(10))
                    foreach (DataRow r in ds.Tables["Transactions"].Select("TransID=" + dataRow["TransLink"] + " AND AccID<>" + text))
                    {
                        r["Type"] = (int)r["Type"] - 2;
                        r["TransLink"] = Convert.DBNull;
                        r["TransAcct"] = Convert.DBNull;
                    }
                // Investment transactions pointing at this transaction through LinkID keep their
                // rows but lose the link.
                foreach (DataRow r in ds.Tables["InvTrans"].Select("LinkID=" + dataRow["TransID"]))
                {
                    r["LinkID"] = Convert.DBNull;
                    r["LinkAcct"] = Convert.DBNull;
                }
                dataRow.Delete();
            }
            // For each investment transaction of this account, any transaction it links to gets
            // its Flag reset to 0 before the investment row is removed.
            foreach (DataRow dataRow in ds.Tables["InvTrans"].Select("AccID=" + text))
            {
                if (dataRow["LinkID"] != Convert.DBNull)
                    foreach (DataRow r in ds.Tables["Transactions"].Select("TransID=" + dataRow["LinkID"]))
                        r["Flag"] = 0;
                dataRow.Delete();
            }
            // Each investment's price history rows are removed along with it.
            foreach (DataRow dataRow in ds.Tables["Investments"].Select("AccID=" + text))
            {
                foreach (DataRow r in ds.Tables["PriceHistory"].Select("InvID=" + dataRow["InvID"]))
                    r.Delete();
                dataRow.Delete();
            }
            // Schedules are removed when the account is either their own account or their transfer
            // account, together with their split lines.
            foreach (DataRow dataRow in ds.Tables["Schedules"].Select("AccID=" + text + " OR TransAcct=" + text))
            {
                foreach (DataRow r in ds.Tables["Schsplit"].Select("SchID=" + dataRow["SchID"]))
                    r.Delete();
                dataRow.Delete();
            }
            foreach (DataRow dataRow in ds.Tables["SGoals"].Select("AccID=" + text))
                dataRow.Delete();
            // Commits every deletion and edit above in one step, so the deleted rows leave their
            // tables rather than staying marked as deleted.
            ds.AcceptChanges();
            // An open register still showing the deleted account is closed.
            if (Form1.FMain.myreg != null && Form1.FMain.myreg.CurrentAcct == int.Parse(text))
                Form1.FMain.myreg.Close();
            if (Form1.FMain.ireg != null && Form1.FMain.ireg.CurrentAcct == int.Parse(text))
                Form1.FMain.ireg.Close();
            Form1.FMain.dataSet1.Tables["Accounts"].AcceptChanges();
            this.Fill();
            Form1.FMain.Modified = true;
        }

        /// <summary>
        /// Opens the account under the last left-clicked row in the matching register window,
        /// creating it on first use and otherwise reusing, refilling and maximizing it. Types 0, 1,
        /// 2 and 4 go to Register, type 3 to InvRegister; blank rows and any other type do nothing.
        /// </summary>
        private void GoToRegister(object a, EventArgs b)
        {
            if (this.clickitem != null)
            {
                string text = this.clickitem.SubItems[4].Text;
                if (!(text == ""))
                {
                    this.AcctNum = int.Parse(text);
                    this.acctname = this.clickitem.Text.Trim();
                    int num = int.Parse(this.clickitem.SubItems[5].Text);
                    // Column 5 and 6 headers of the register are relabelled per type: 1 gets
                    // Charge/Credit, 4 gets Withdrawal/Deposit, 0 and 2 get Payment/Deposit.
                    if (num == 0 || num == 1 || num == 2 || num == 4)
                    {
                        if (Form1.FMain.myreg == null)
                        {
                            Form1.FMain.myreg = new Register();
                            // A new register is sized to this form's client area; a reused one
                            // keeps its size but is maximized.
                            Form1.FMain.myreg.Width = this.ClientSize.Width;
                            Form1.FMain.myreg.Height = this.ClientSize.Height;
                            Form1.FMain.myreg.MdiParent = Form1.FMain;
                            Form1.FMain.myreg.CurrentAcct = this.AcctNum;
                            Form1.FMain.myreg.theAcctName = this.acctname;
                            Form1.FMain.myreg.RegisterFill();
                            Form1.FMain.myreg.Show();
                        }
                        else
                        {
                            Form1.FMain.myreg.CurrentAcct = this.AcctNum;
                            Form1.FMain.myreg.theAcctName = this.acctname;
                            Form1.FMain.myreg.RegisterFill();
                            Form1.FMain.myreg.Activate();
                            Form1.FMain.myreg.WindowState = FormWindowState.Maximized;
                        }
                        if (num == 1)
                        {
                            Form1.FMain.myreg.Transview.Columns[5].Text = "Charge";
                            Form1.FMain.myreg.Transview.Columns[6].Text = "Credit";
                        }
                        else if (num == 4)
                        {
                            Form1.FMain.myreg.Transview.Columns[5].Text = "Withdrawal";
                            Form1.FMain.myreg.Transview.Columns[6].Text = "Deposit";
                        }
                        else
                        {
                            Form1.FMain.myreg.Transview.Columns[5].Text = "Payment";
                            Form1.FMain.myreg.Transview.Columns[6].Text = "Deposit";
                        }
                    }
                    else if (num == 3)
                    {
                        if (Form1.FMain.ireg == null)
                        {
                            Form1.FMain.ireg = new InvRegister();
                            Form1.FMain.ireg.MdiParent = Form1.FMain;
                            Form1.FMain.ireg.CurrentAcct = this.AcctNum;
                            Form1.FMain.ireg.theAcctName = this.acctname;
                            Form1.FMain.ireg.RegisterFill();
                            // Specific is set to -1 whenever this handler opens an investment
                            // register, whether new or reused.
                            Form1.FMain.ireg.Specific = -1;
                            Form1.FMain.ireg.Show();
                        }
                        else
                        {
                            Form1.FMain.ireg.CurrentAcct = this.AcctNum;
                            Form1.FMain.ireg.theAcctName = this.acctname;
                            Form1.FMain.ireg.Specific = -1;
                            Form1.FMain.ireg.RegisterFill();
                            Form1.FMain.ireg.Activate();
                            Form1.FMain.ireg.WindowState = FormWindowState.Maximized;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the left button updates clickitem, so opening the context menu with a right-click
        /// acts on the row picked earlier.
        /// </summary>
        private void AccviewMouseDown(object a, MouseEventArgs b)
        {
            if (b.Button == MouseButtons.Left)
            {
                this.clickitem = this.accview.GetItemAt(b.X, b.Y);
            }
        }

        private void HomeLoad(object sender, EventArgs e)
        {
            // Caption shows today's date as full month name, day and four-digit year.
            this.xpCaption1.Text = DateTime.Today.ToString("MMMM d, yyyy");
            this.Fill();
        }

        /// <summary>
        /// Toggling the actual-balance box rebuilds the list so every balance is recalculated.
        /// </summary>
        private void ShowBalanceChanged(object a, EventArgs b)
        {
            this.Fill();
        }

        private void DownloadRatesClick(object a, EventArgs b)
        {
            // Rates are refreshed through the main form first, so Fill's conversions use the new
            // values.
            Form1.FMain.ExRates();
            this.Fill();
        }
    }
}
