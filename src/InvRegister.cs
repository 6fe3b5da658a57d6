/*
 * Shows one investment account's transactions in a list. RegisterFill reads InvTrans rows from the
 * main form's shared data set and turns activity codes into text. It calls UpdateBal to refresh
 * the account's Value, then shows the cash balance and value in the label. Add, Edit and Delete
 * change the data through a StockTrans dialog or DeleteTrans and then refill the list. FindNext
 * searches the rows in a ring, starting from the selection, and uses the fields FoundItem,
 * OldFindItem and firsttime, which button1_Click and RegisterFill reset. The restore dialog
 * returns either the default backup choice or a file path picked in Str.
 */
namespace finance
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;

	//=================================================================
	// InvRegister Form
	//	Enter type of investment transactions
	//=================================================================
	//
	public class InvRegister : System.Windows.Forms.Form
	{
		/// <summary>
		/// Index of the last match; the next search step starts one row past it (or one before it
		/// when searching up).
		/// </summary>
		private int FoundItem = 0;
		/// <summary>
		/// Row where the current search round began; reaching it again ends the round.
		/// </summary>
		private int OldFindItem = 0;
		/// <summary>
		/// True when the next FindNext call must start a new round from the selection instead of
		/// going on from FoundItem.
		/// </summary>
		public bool firsttime = false;
		/// <summary>
		/// Kept so a second Find request shows the existing find window again instead of opening
		/// another one.
		/// </summary>
		private FindForm findform  = null;
		public string theAcctName;
		public int CurrentAcct;
		/// <summary>
		/// -1 lists every investment in the account; any other value limits the list and new
		/// transactions to that InvID.
		/// </summary>
		public int Specific; // set to id of investment if specific only

		// Widows created code
		// -------------------
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private SteepValley.Windows.Forms.XPCaption xpCaption1;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Button button1;
      private System.Windows.Forms.MenuItem menuItem4;
      private System.Windows.Forms.MenuItem menuItem5;
      private System.Windows.Forms.Button button2;
      private SteepValley.Windows.Forms.ThemedControls.XPTaskPanel xpTaskPanel1;
      private GlacialComponents.Controls.GlacialList listView1;
		private System.ComponentModel.Container components = null;


		// Normal constructor
		public InvRegister()
		{
			InitializeComponent();
         // Set after the designer setup so a new register shows all investments unless the caller
         // sets it.
         Specific = -1;
		} // new


		/// <summary>
		/// Case-insensitive substring test on one row; field 0 checks sub-items 0 to 2, and field n
		/// checks sub-item n-1 only. An empty search text matches every row, since IndexOf of an
		/// empty string returns 0.
		/// </summary>
		private bool DoItemFind(int field,string text,GlacialComponents.Controls.GLItem item)
		{
			if (field == 0)
			{
				for (int i=0; i < 3; i++)
				{
					string itemText = item.SubItems[i].Text;
					itemText = itemText.ToLower();
					text = text.ToLower();
					if (itemText.IndexOf(text) != -1) return true; // found string
				}
			}
			else
			{
				string itemText = item.SubItems[field-1].Text;
				itemText = itemText.ToLower();
				text = text.ToLower();
				if (itemText.IndexOf(text) == -1) return false; // not found string
                return true; // found string
			}
			return false;
		} // DoItemFind


		/// <summary>
		/// Selects the row and scrolls the list so the row can be seen.
		/// </summary>
		private void DoItemSelect( int FoundItem )
		{
			listView1.Items[FoundItem].Selected = true;
			listView1.EnsureVisible(FoundItem);
		} // DoItemSelect


		/// <summary>
		/// Searches from FoundItem and wraps past either end of the list, stopping when it comes
		/// back to OldFindItem. Example with 5 rows and row 3 selected, searching down: it checks
		/// rows 4, 0, 1, 2 and stops at 3, so the selected row is not checked.
		/// </summary>
		public void FindNext(int Field,string Text,bool up)
		{
			int add = 1;

			if (firsttime)
			{
				if (listView1.SelectedItems.Count > 0)
				{
					OldFindItem = (int) listView1.Items.SelectedIndicies[0];
					firsttime = false;
				}
				else
					OldFindItem = 0; // firsttime stays set, so item 0 is examined too
				FoundItem = OldFindItem;
				// With no selection, an upward search starts from item 1 so that its first
				// step looks at item 0; on an empty list it has nothing to look at.
				if (up && firsttime && listView1.Items.Count > 0) FoundItem = 1;
			}

			if (!up)
			{
				// The bound is <= Count so that i can reach Count and be wrapped to 0 on the next
				// line; on an empty list the loop never runs.
				for (int i = FoundItem + add; i <= listView1.Items.Count; i++)
				{
					if (i == listView1.Items.Count) i = 0;
					// A round that began with no selection has firsttime still set, so row 0 is
					// checked once instead of ending the search there.
					if (i == OldFindItem)
					{
						if (!firsttime) break;
						firsttime = false;
					}
					if (DoItemFind(Field,Text,listView1.Items[i]))
					{
						FoundItem = i;
						DoItemSelect(i);
						return;
					}
				}
			}
			else
			{
				// Upward search starts one row above the last match; from row 0 it wraps to the
				// last row.
				int i = FoundItem - add;
				if (i < 0)
					i = listView1.Items.Count - 1;
				while (i >= 0)
				{
					if (i == OldFindItem)
					{
						if (!firsttime) break;
						firsttime = false;
					}
					if (DoItemFind(Field,Text,listView1.Items[i]))
					{
						FoundItem = i;
						DoItemSelect(i);
						return;
					}
					i--;
					if (i < 0)
					{
						i = listView1.Items.Count - 1;
					}
				}
			}
			// Reached when a full round finds nothing; firsttime is set again so the next request
			// starts over from the current selection.
			MessageBox.Show("No more occurences found","Ralnoria", MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			firsttime = true;
		} // Find_Next


		// Called at load, on activation and after changes
		public void RegisterFill()
		{
			listView1.Items.Clear();
			// The rows are new, so the next search starts over instead of going on from an old row number.
			firsttime = true;

			// Both tables come from the main form's shared data set, so edits made in other
			// windows show up on the next refill.
			DataTable invs  = Form1.FMain.dataSet1.Tables[ "Investments"];
			DataTable trans = Form1.FMain.dataSet1.Tables[ "InvTrans"  ];

			// Array index equals the stored Activity code: 0 Buy, 1 Sell, 2 Dividend, up to 9
			// Reinvest Interest.
			string actionTypes = "Buy,Sell,Dividend,Reinvest Dividend,Add shares,Remove shares,Other Income," +
				"Other Expense,Interest,Reinvest Interest";
			string[] actions = actionTypes.Split(new char[]{','});

			DataRow[] rows;
			// Rows come back sorted by date, oldest first, so the list reads top to bottom in date
			// order.
			if (Specific == -1)
			{
				rows = trans.Select("AccID="+CurrentAcct.ToString(),"Date ASC");
			}
			else
			{
				rows = trans.Select("AccID="+CurrentAcct.ToString()+" AND InvID="+Specific.ToString(),"Date ASC");
			}

			foreach (DataRow row in rows)
			{
				// Looks up the investment by InvID to show its name; inv[0] expects a matching
				// Investments row.
				DataRow[] inv = invs.Select("InvID="+((int) row["InvID"]).ToString());

				GlacialComponents.Controls.GLItem ctl = new GlacialComponents.Controls.GLItem();
				// Eight sub-items are added so the code below can set slots 1 to 6 by index.
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.SubItems.Add("");
				ctl.Text = ((DateTime) row["Date"]).ToShortDateString();
				ctl.SubItems[1].Text = ((string) inv[0]["name"]);
				int type = (int) row["Activity"];
				ctl.SubItems[2].Text = actions[type];
				// Dividend, Other Income, Other Expense, Interest
				if ((type==2) || (type==6) || (type==7)
					|| (type==8) ) ctl.SubItems[3].Text = ""; else ctl.SubItems[3].Text = ((int) row["Qty"]).ToString();
				// Dividend, Remove shares, Other Income, Other Expense, Interest
				if ((type==2) || (type==5) || (type==6) ||
					(type==7) || (type==8))
					ctl.SubItems[4].Text = ""; else ctl.SubItems[4].Text = ((decimal) row["Price"]).ToString("N");
				if (type==5) // Remove shares
					ctl.SubItems[5].Text = "";
				else
					ctl.SubItems[5].Text = ((decimal) row["Amount"]).ToString("N");
				// The ITransID goes in a hidden column; Edit and Delete read it back to find the
				// data row.
				ctl.SubItems[6].Text = ((int) row["ITransID"]).ToString();
				listView1.Items.Add(ctl);
			}
			// Recomputes Value before the Accounts row is read below, so the label shows the new
			// total.
			UpdateBal(CurrentAcct);
			DataTable myaccs = Form1.FMain.dataSet1.Tables[ "Accounts"];
			rows = myaccs.Select("AccID="+CurrentAcct.ToString());
			decimal bal = (decimal) rows[0]["EndBalance"];
			decimal val = (decimal) rows[0]["Value"];
			rows[0]["Value"] = val;
			label1.Text = " Cash Balance:   "+bal.ToString("N")+"                                                    "+
				"Account Value:   "+val.ToString("N");
		} // RegisterFill

		/// <summary>
		/// Sets an account's Value to its cash EndBalance plus Qty × Price for each of its
		/// investments. Example: 10 shares at 5.00, 4 at 2.50 and a balance of 100.00 give 160.00.
		/// It does nothing for a negative id or when no Type=3 account row matches.
		/// </summary>
		public static void UpdateBal(int AccID)
		{
			if (AccID < 0) return;

			// Update account total market value
			DataTable invs = Form1.FMain.dataSet1.Tables[ "Investments"];
			decimal total = 0;
			DataRow[] inv = invs.Select("AccID="+AccID.ToString());
			foreach (DataRow row in inv)
			{
				total = total + ( (int) row["Qty"] * (decimal) row["Price"] );
			}
			DataTable myaccs = Form1.FMain.dataSet1.Tables[ "Accounts"];
			DataRow[] cur = myaccs.Select("AccID="+AccID.ToString()+" AND Type=3");
			if (cur.Length == 0) return;

			decimal bal =  (decimal) cur[0]["EndBalance"];
			total = total + bal;
			cur[0]["Value"] = total;
		} // UpdateBal


		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
         GlacialComponents.Controls.GLColumn columnDate = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnInvestment = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnActivity = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnQuantity = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnPrice = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnTotal = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnHidden1 = new GlacialComponents.Controls.GLColumn();
         GlacialComponents.Controls.GLColumn columnHidden2 = new GlacialComponents.Controls.GLColumn();
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InvRegister));
         this.xpTaskPanel1 = new SteepValley.Windows.Forms.ThemedControls.XPTaskPanel();
         this.button2 = new System.Windows.Forms.Button();
         this.button1 = new System.Windows.Forms.Button();
         this.label1 = new System.Windows.Forms.Label();
         this.button5 = new System.Windows.Forms.Button();
         this.button4 = new System.Windows.Forms.Button();
         this.button3 = new System.Windows.Forms.Button();
         this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
         this.listView1 = new GlacialComponents.Controls.GlacialList();
         this.contextMenu1 = new System.Windows.Forms.ContextMenu();
         this.menuItem1 = new System.Windows.Forms.MenuItem();
         this.menuItem2 = new System.Windows.Forms.MenuItem();
         this.menuItem3 = new System.Windows.Forms.MenuItem();
         this.menuItem4 = new System.Windows.Forms.MenuItem();
         this.menuItem5 = new System.Windows.Forms.MenuItem();
         this.xpTaskPanel1.SuspendLayout();
         this.SuspendLayout();
         // 
         // contextMenu1
         // 
         this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem1,
                                                                                      this.menuItem2,
                                                                                      this.menuItem3,
                                                                                      this.menuItem4,
                                                                                      this.menuItem5});
         // 
         // menuItem1
         // 
         this.menuItem1.Index = 0;
         this.menuItem1.Text = "&New...";
         this.menuItem1.Click += new System.EventHandler(this.button3_Click);
         // 
         // menuItem2
         // 
         this.menuItem2.Index = 1;
         this.menuItem2.Text = "&Edit...";
         this.menuItem2.Click += new System.EventHandler(this.button5_Click);
         // 
         // menuItem3
         // 
         this.menuItem3.Index = 2;
         this.menuItem3.Text = "&Delete...";
         this.menuItem3.Click += new System.EventHandler(this.button4_Click);
         // 
         // menuItem4
         // 
         this.menuItem4.Index = 3;
         this.menuItem4.Text = "-";
         // 
         // menuItem5
         // 
         this.menuItem5.Index = 4;
         this.menuItem5.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
         this.menuItem5.Text = "&Find ";
         this.menuItem5.Click += new System.EventHandler(this.button1_Click);
         // 
         // xpTaskPanel1
         // 
         this.xpTaskPanel1.AutoScroll = true;
         this.xpTaskPanel1.BackColor = System.Drawing.Color.Transparent;
         this.xpTaskPanel1.Controls.Add(this.button2);
         this.xpTaskPanel1.Controls.Add(this.button1);
         this.xpTaskPanel1.Controls.Add(this.label1);
         this.xpTaskPanel1.Controls.Add(this.button5);
         this.xpTaskPanel1.Controls.Add(this.button4);
         this.xpTaskPanel1.Controls.Add(this.button3);
         this.xpTaskPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.xpTaskPanel1.DockPadding.Bottom = 8;
         this.xpTaskPanel1.DockPadding.Left = 8;
         this.xpTaskPanel1.DockPadding.Right = 8;
         this.xpTaskPanel1.Location = new System.Drawing.Point(0, 238);
         this.xpTaskPanel1.Name = "xpTaskPanel1";
         this.xpTaskPanel1.Size = new System.Drawing.Size(768, 56);
         this.xpTaskPanel1.TabIndex = 6;
         this.xpTaskPanel1.Theme = SteepValley.Windows.Forms.ThemedControls.ThemeStyle.Office2k3Style;
         this.xpTaskPanel1.ThemeFormat.BottomColor = System.Drawing.SystemColors.ControlLight;
         this.xpTaskPanel1.ThemeFormat.TopColor = System.Drawing.SystemColors.ControlLight;
         // 
         // button2
         // 
         this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.button2.Location = new System.Drawing.Point(296, 32);
         this.button2.Name = "button2";
         this.button2.Size = new System.Drawing.Size(104, 23);
         this.button2.TabIndex = 11;
         this.button2.Text = "Cash transactions";
         this.button2.Click += new System.EventHandler(this.button2_Click);
         // 
         // button1
         // 
         this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.button1.Location = new System.Drawing.Point(224, 33);
         this.button1.Name = "button1";
         this.button1.Size = new System.Drawing.Size(64, 23);
         this.button1.TabIndex = 10;
         this.button1.Text = "Find Next...";
         this.button1.Click += new System.EventHandler(this.button1_Click);
         // 
         // label1
         // 
         this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this.label1.Dock = System.Windows.Forms.DockStyle.Top;
         this.label1.Location = new System.Drawing.Point(8, 0);
         this.label1.Name = "label1";
         this.label1.Size = new System.Drawing.Size(752, 23);
         this.label1.TabIndex = 9;
         this.label1.Text = "label1";
         this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
         this.label1.Click += new System.EventHandler(this.label1_Click);
         // 
         // button5
         // 
         this.button5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.button5.Location = new System.Drawing.Point(161, 33);
         this.button5.Name = "button5";
         this.button5.Size = new System.Drawing.Size(56, 23);
         this.button5.TabIndex = 2;
         this.button5.Text = "Edit...";
         this.button5.Click += new System.EventHandler(this.button5_Click);
         // 
         // button4
         // 
         this.button4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.button4.Location = new System.Drawing.Point(99, 33);
         this.button4.Name = "button4";
         this.button4.Size = new System.Drawing.Size(60, 23);
         this.button4.TabIndex = 1;
         this.button4.Text = "Del...";
         this.button4.Click += new System.EventHandler(this.button4_Click);
         // 
         // button3
         // 
         this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
         this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.button3.Location = new System.Drawing.Point(40, 33);
         this.button3.Name = "button3";
         this.button3.Size = new System.Drawing.Size(56, 23);
         this.button3.TabIndex = 0;
         this.button3.Text = "Add...";
         this.button3.Click += new System.EventHandler(this.button3_Click);
         // 
         // xpCaption1
         // 
         this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
         this.xpCaption1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
         this.xpCaption1.Location = new System.Drawing.Point(0, 0);
         this.xpCaption1.Name = "xpCaption1";
         this.xpCaption1.Size = new System.Drawing.Size(768, 32);
         this.xpCaption1.TabIndex = 5;
         this.xpCaption1.Text = "xpCaption1";
         // 
         // listView1
         // 
         this.listView1.AlternateBackground = System.Drawing.Color.LavenderBlush;
         this.listView1.AlternatingColors = true;
         this.listView1.AutoHeight = false;
         this.listView1.BackColor = System.Drawing.SystemColors.ControlLightLight;
         columnDate.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Date;
         columnDate.Name = "Name";
         columnDate.Text = "Date";
         columnDate.Width = 90;
         columnInvestment.Name = "Namex";
         columnInvestment.Text = "Investment";
         columnInvestment.Width = 150;
         columnActivity.Name = "Namexx";
         columnActivity.Text = "Activity";
         columnActivity.Width = 150;
         columnQuantity.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Numeric;
         columnQuantity.Name = "Namexxx";
         columnQuantity.SortType = GlacialComponents.Controls.Common.SortTypes.None;
         columnQuantity.Text = "Quantity";
         columnQuantity.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
         columnPrice.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Date;
         columnPrice.Name = "Namexxxx";
         columnPrice.SortType = GlacialComponents.Controls.Common.SortTypes.None;
         columnPrice.Text = "Price";
         columnPrice.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
         columnTotal.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Numeric;
         columnTotal.Name = "Column1";
         columnTotal.SortType = GlacialComponents.Controls.Common.SortTypes.None;
         columnTotal.Text = "Total";
         columnTotal.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
         columnHidden1.Name = "Column2";
         columnHidden1.Text = "Column";
         columnHidden1.Visible = false;
         columnHidden1.Width = 0;
         columnHidden2.Name = "Column3";
         columnHidden2.Text = "Column";
         columnHidden2.Visible = false;
         columnHidden2.Width = 0;
         this.listView1.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
                                                                                       columnDate,
                                                                                       columnInvestment,
                                                                                       columnActivity,
                                                                                       columnQuantity,
                                                                                       columnPrice,
                                                                                       columnTotal,
                                                                                       columnHidden1,
                                                                                       columnHidden2});
         this.listView1.ContextMenu = this.contextMenu1;
         this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.listView1.GridTypes = GlacialComponents.Controls.GLGridTypes.gridNone;
         this.listView1.HeaderHeight = 22;
         this.listView1.HotTrackingColor = System.Drawing.Color.LightGray;
         this.listView1.ImageList = null;
         this.listView1.ItemHeight = 27;
         this.listView1.ItemWordWrap = true;
         this.listView1.Location = new System.Drawing.Point(0, 32);
         this.listView1.Name = "Transview";
         this.listView1.SelectedTextColor = System.Drawing.Color.White;
         this.listView1.SelectionColor = System.Drawing.Color.DarkBlue;
         this.listView1.Size = new System.Drawing.Size(768, 206);
         this.listView1.TabIndex = 9;
         this.listView1.Text = "glacialList1";
         this.listView1.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
         this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
         this.listView1.Click += new System.EventHandler(this.Transview_Click);
         // 
         // InvRegister
         // 
         this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
         this.ClientSize = new System.Drawing.Size(768, 294);
         this.Controls.Add(this.listView1);
         this.Controls.Add(this.xpTaskPanel1);
         this.Controls.Add(this.xpCaption1);
         this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
         this.Name = "InvRegister";
         this.Text = "Investment Register";
         this.Load += new System.EventHandler(this.InvRegister_Load);
         this.Closed += new System.EventHandler(this.InvRegister_Close);
         this.Activated += new System.EventHandler(this.InvRegister_Activate);
         this.xpTaskPanel1.ResumeLayout(false);
         this.ResumeLayout(false);

		}
		#endregion


		private void InvRegister_Load(object sender, System.EventArgs e)
      {
         xpCaption1.Text = theAcctName;
			RegisterFill();
		}



		/// <summary>
		/// Opens a StockTrans dialog for a new transaction; on OK it refills the list and updates
		/// the account balance in the main form's tree.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
      {
         DataTable trans  = Form1.FMain.dataSet1.Tables[ "Transactions"];
			DataRow[] rows = trans.Select("AccID="+CurrentAcct.ToString());
			// Counts rows in the cash Transactions table for this account; more than 40 blocks the
			// add.
			if(rows.Length > 40)
			{
			   MessageBox.Show("Sorry! In demo version you cannot have more than 40 transactions per account");
				return;
			}

			StockTrans stockform = new StockTrans();
			stockform.AccID = CurrentAcct;
			// Passes the investment filter so the dialog can limit the new entry to that
			// investment.
			stockform.Specific = Specific;
			if(stockform.ShowDialog()==DialogResult.OK)
			{
				RegisterFill();
				Form1.FMain.UpdateBalance(CurrentAcct,0); // update tree balance
			}
		} // button3_Click

		/// <summary>
		/// Edit opens StockTrans for the selected row's ITransID and marks the main data as
		/// modified when the dialog returns OK.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
      {
         // Edit...
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("No transaction selected","Ralnoria", MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}

			GlacialComponents.Controls.GLItem t = (GlacialComponents.Controls.GLItem)listView1.SelectedItems[0];
			string number = t.SubItems[6].Text;

			StockTrans stockform = new StockTrans();
			stockform.AccID = CurrentAcct;
			// The hidden column holds the text form of ITransID, so Int32.Parse turns it back into
			// the key.
			stockform.TransID = Int32.Parse(number);
			if(stockform.ShowDialog()==DialogResult.OK)
			{
				Form1.FMain.Modified = true;
				RegisterFill();
			}
		} // button5_Click

		/// <summary>
		/// Delete asks for confirmation, removes the transaction through DeleteTrans, marks the
		/// data modified and refills the list.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
      {
         // Delete...
			if (listView1.SelectedItems.Count == 0)
			{
				MessageBox.Show("No transaction selected","Ralnoria", MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}

			GlacialComponents.Controls.GLItem t = (GlacialComponents.Controls.GLItem)listView1.SelectedItems[0];
			string number = t.SubItems[6].Text;

			if (MessageBox.Show("Are you sure you want to delete the selected transaction?",
				"",MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes)
				return;

			DeleteTrans(Int32.Parse(number));
			Form1.FMain.Modified = true;

			RegisterFill();
		} // button4_Click


		/// <summary>
		/// Reverses one investment transaction. It removes any linked cash transaction and adjusts
		/// that account's balance. It then undoes the share change, drops a price-history entry
		/// that matches the trade, updates the investment's price through Stock.UpdateInv,
		/// recomputes the account value and deletes the row.
		/// </summary>
		public static void DeleteTrans(int id)
		{
			DataTable invtrans  = Form1.FMain.dataSet1.Tables[ "InvTrans"];
			DataTable trans  = Form1.FMain.dataSet1.Tables[ "Transactions"];
			DataTable invs     = Form1.FMain.dataSet1.Tables[ "Investments"];
			DataTable prices  = Form1.FMain.dataSet1.Tables[ "PriceHistory"];

			// Get information on the investment transaction to be deleted
			DataRow[] rows = invtrans.Select("ITransID="+id.ToString());

			// Adjust cash based on any linked cash transaction
			if (rows[0]["LinkID"] != System.DBNull.Value)
			{
				// LinkID holds the TransID of the cash transaction made with this trade.
				DataRow[] rows2 = trans.Select("TransID="+((int) rows[0]["LinkID"]).ToString());
				if (rows2.Length > 0)
				{
					// Its Amount and AccID are read before the row is deleted; the balance is
					// updated after, since UpdateBalance sums the account's remaining rows.
					int acc = (int) rows2[0]["AccID"];
					decimal amount = (decimal) rows2[0]["Amount"];
					rows2[0].Delete();
					Form1.FMain.UpdateBalance(acc, -amount);
               UpdateBal(acc);
					// AcceptChanges removes the deleted cash row from the table for good.
					trans.AcceptChanges();
				}
			}

			// Subtract shares for transactions
			int qty = (int) rows[0]["Qty"];
			int transtype = (int) rows[0]["Activity"];
            decimal price = (decimal)rows[0]["Price"];
			// For Sell (1) and Remove shares (5) the stored quantity is added back to the holding;
			// for all other codes it is subtracted. Example: undoing a Buy of 10 shares with 30
			// held leaves 20.
			switch (transtype)
			{
				case 1: // Sell
				case 5: // Remove shares
					break;
				default:
					qty = - qty;
					break;
			}
			// remove shares 
			DataRow[] inv = invs.Select("InvID="+((int) rows[0]["InvID"]).ToString() );
			inv[0]["Qty"] = (int) inv[0]["Qty"] + qty;


            // Remove price history
            inv = prices.Select("InvID=" + ((int)rows[0]["InvID"]).ToString() +
                " AND Date='" + ((DateTime)rows[0]["Date"]).ToShortDateString() + "'");
            // The entry is removed only when its Source matches this activity code and its Amount
            // equals this trade's price, so other price records for that day stay in place.
            if ((inv.Length > 0) && ((int) inv[0]["Source"] == transtype) &&
                ((decimal)inv[0]["Amount"] == price))
                inv[0].Delete();

            // Update Current Price
            Stock.UpdateInv((int)rows[0]["InvID"]);

			// Uses the investment transaction's own AccID, which can differ from the cash account
			// handled above.
			UpdateBal((int)rows[0]["AccID"]);
			rows[0].Delete();
			// Deleted rows stay in the table until AcceptChanges removes them, so the register
			// will not show them on the next refill.
			invtrans.AcceptChanges();
		} // DeleteTrans

		private void InvRegister_Close(object sender, System.EventArgs e)
      {
         // Clears the main form's reference so a closed register is not reused.
         Form1.FMain.ireg = null;
		}

		private void InvRegister_Activate(object sender, System.EventArgs e)
      {
         // Refilling each time the form is activated picks up changes made in other windows.
         xpCaption1.Text = theAcctName;
         RegisterFill();
		}

		/// <summary>
		/// Opens the find window with the column choices Date, Investment and Activity, and resets
		/// the search state so the next FindNext starts at the selected row, or at row 0 with no
		/// selection.
		/// </summary>
		public void button1_Click(object sender, System.EventArgs e)
      {
         if (( findform != null ) && findform.showing )
			{
				findform.Show();
				return;
			}

			findform = new FindForm();
			findform.Type = 1; // pass type of form
			findform.comboBox1.Items.Add("Date");
			findform.comboBox1.Items.Add("Investment");
			findform.comboBox1.Items.Add("Activity");
			firsttime = true;
         if (listView1.SelectedItems.Count > 0)
         {
            OldFindItem = (int) listView1.SelectedIndicies[0];
         }
			else
				OldFindItem = 0;
			findform.Show();
		} // button1_Click

		private void listView1_ItemActivate(object sender, GlacialComponents.Controls.GLClickEventArgs e)
      {
        
		}

		private void listView1_SelectedIndexChanging(object sender, GlacialComponents.Controls.GLChangedEventArgs e)
      {
			
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		}

		private void xpTaskPanel1_ExpandedChanged(object sender, System.EventArgs e)
      {
			
		}


      /// <summary>
      /// Opens the account's cash register, or reuses the main form's existing one, with the same
      /// account and name, and fills it.
      /// </summary>
      private void button2_Click(object sender, System.EventArgs e)
      {
         // Associated cash investment
         if (Form1.FMain.myreg == null) 
			{ // new register
				Form1.FMain.myreg  = new Register();
            Form1.FMain.myreg.Width  = ClientSize.Width;
            Form1.FMain.myreg.Height = ClientSize.Height;
            Form1.FMain.myreg.MdiParent = Form1.FMain;
            Form1.FMain.myreg.CurrentAcct = CurrentAcct;
            Form1.FMain.myreg.theAcctName= theAcctName;
            Form1.FMain.myreg.RegisterFill();
            Form1.FMain.myreg.Show();
         }
			else
			{ // old register exists
				Form1.FMain.myreg.CurrentAcct = CurrentAcct;
            Form1.FMain.myreg.theAcctName = theAcctName;
				Form1.FMain.myreg.RegisterFill();
            Form1.FMain.myreg.Activate();
            Form1.FMain.myreg.WindowState = FormWindowState.Maximized;
			}
			// The cash register's columns 5 and 6 are renamed after it is filled, in both the new
			// and the reused case.
			Form1.FMain.myreg.Transview.Columns[5].Text = "Payment";
			Form1.FMain.myreg.Transview.Columns[6].Text = "Deposit";
		} // button2_Click

		/// <summary>
		/// Double-clicking a row works the same as pressing Edit.
		/// </summary>
		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			button5_Click(sender, e);
		} // listView1_Double_Click

		private void Transview_Click(object sender, System.EventArgs e)
		{
		
		}
	} // InvRegister

	//=================================================================
	// restore Form
	//	To specify where to find backup file
	//=================================================================
	//
	public class restore : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds the backup path: the caller sets the default, and a browsed file replaces it.
		/// </summary>
		public string Str;
		public System.Windows.Forms.RadioButton radioButton1;
		public System.Windows.Forms.RadioButton radioButton2;
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components = null;

		// Windows created code
		// --------------------
		// Normal constructor
		public restore()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		} // new

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.Location = new System.Drawing.Point(32, 58);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(344, 16);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Restore from default backup file:";
			// 
			// radioButton2
			// 
			this.radioButton2.Location = new System.Drawing.Point(32, 123);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(344, 24);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.Text = "Let me browse for a backup file";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(40, 75);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "Location";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(40, 94);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(296, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "Modified:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(32, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(320, 23);
			this.label3.TabIndex = 4;
			this.label3.Text = "Choose an option for finding your backup";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(280, 184);
			this.button1.Name = "button1";
			this.button1.TabIndex = 5;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(359, 184);
			this.button2.Name = "button2";
			this.button2.TabIndex = 6;
			this.button2.Text = "Cancel";
			// 
			// restore
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(434, 208);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.radioButton2);
			this.Controls.Add(this.radioButton1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "restore";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Restore backup file";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// With the default option the dialog closes with OK and Str stays as given. With the
		/// browse option a cancelled file dialog leaves this dialog open, and a picked file is
		/// stored in Str before it closes with OK.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{

			if (radioButton1.Checked)
			{
				DialogResult = DialogResult.OK;
				return;
			}

			Form1.FMain.openFileDialog2.Title = "Select Backup file";
			// Starts the file dialog at the current path so the default backup is offered first.
			Form1.FMain.openFileDialog2.FileName = Str;
			if (Form1.FMain.openFileDialog2.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			Str = Form1.FMain.openFileDialog2.FileName;
			DialogResult = DialogResult.OK;
		} // button1_Click

	} // restore
} // finance namespace
