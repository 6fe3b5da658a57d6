/*
 * Shows one account's transactions as a list with a running balance, and lets the user add, edit,
 * delete, copy, move, reconcile and search them. RegisterFill rebuilds the list from the main
 * form's data set (the Transactions, Accounts, Category and Subcats tables) and writes the ending
 * balance back. Editing handlers change the data set and then call RegisterFill. CurrentAcct and
 * theAcctName must be set before the form loads, because Register_Load fills the list from them.
 * Searching keeps StartRow, mFoundrec and findRestart between FindNext calls, and the hidden cells
 * 8 and 9 of each row carry the TransID and flag that the handlers read back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using SteepValley.Windows.Forms.ThemedControls;

namespace finance
{
	public class Register : System.Windows.Forms.Form
	{
		/// <summary>
		/// Row index of the last match; the next FindNext starts one step past it.
		/// </summary>
		private int mFoundrec;
		/// <summary>
		/// Row where the current search cycle began; reaching it again ends the cycle.
		/// </summary>
		private int StartRow;
		private FindForm findfrm;
		public int CurrentAcct;
		public string theAcctName;
		/// <summary>
		/// Running balance left by RegisterFill after its last row; reconcileClick passes it to the
		/// reconcile dialog.
		/// </summary>
		public decimal mBalance;
		public static int acctype;
		/// <summary>
		/// Set by menuItem8_Click so the CheckedChanged event it causes does not refill the list a
		/// second time.
		/// </summary>
		private bool appevent;
		/// <summary>
		/// When set, the next FindNext takes its start from the current selection instead of from
		/// mFoundrec.
		/// </summary>
		public bool findRestart;
		private SteepValley.Windows.Forms.XPCaption xpCaption1;
		private SteepValley.Windows.Forms.ThemedControls.XPTaskPanel xpTaskPanel1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.Button button6;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.ContextMenu contextMenu;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		protected System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem10;
		public GlacialComponents.Controls.GlacialList Transview;
		private System.ComponentModel.Container components;

		public Register()
		{
			appevent=false;
			InitializeComponent();
		}
		/// <summary>
		/// Case-insensitive substring test. Col 0 tests cells 0 to 3 (Num, Date, Payee, Category),
		/// and Col n tests only cell n-1; for example, Col 3 with "gro" matches a Payee cell of
		/// "Grocery".
		/// </summary>
		bool SearchRow(int Col, string text, GlacialComponents.Controls.GLItem ri)
		{
			int j;

			if (Col==0)
			{
				for (j = 0; j < 4; j ++)
				{
					string str = ri.SubItems[j].Text;
					str=str.ToLower();
					text=text.ToLower();
					if (str.IndexOf(text)!=-1)
						return true;
				}
			
			}
			else
			{

                string str = ri.SubItems[Col - 1].Text;
				str=str.ToLower();
				text=text.ToLower();
				if (str.IndexOf(text)==-1)
				{
						return false;
				}
				else
					return true;

			}
			return false;
		
		}

		/// <summary>
		/// Selects the row and scrolls it into view; it does not clear the other selected rows.
		/// </summary>
		private void MoveTo(int RowIndex)
		{
			Transview.Items[RowIndex].Selected=true; 
			Transview.EnsureVisible(RowIndex);
		}

		/// <summary>
		/// Searches down or up from one row past the last match and wraps at the list ends. For
		/// example, with 5 rows, row 2 selected and a downward search, it tests rows 3, 4, 0 and 1,
		/// then stops at row 2 and reports that nothing more was found.
		/// </summary>
		public void FindNext(int Field,string Text,bool up)
		{
			int step=1;
			if (findRestart)
			{
				if (Transview.SelectedItems.Count>0)
				{
					StartRow=(int)Transview.SelectedIndicies[0];
					mFoundrec=StartRow;
					findRestart=false;
				}
				else
				{
					// With nothing selected every row is searched: findRestart stays set so that
					// the first pass over StartRow searches it, the second one ends the search.
					StartRow=up ? Transview.Items.Count-1 : 0;
					mFoundrec=up ? StartRow+step : StartRow-step;
					if (Transview.Items.Count==0)
						findRestart=false;
				}
			}
			if (!up)
			{
				// The bound is <= so that i can reach Count, where it wraps to 0.
				for (int i=mFoundrec+step;i<=Transview.Items.Count;i++)
				{
					if (i==Transview.Items.Count)
						i=0;
					if (i==StartRow)
					{
						// With nothing selected findRestart is still set on the first pass, so StartRow
						// is searched once; otherwise reaching StartRow ends the search after one full cycle.
						if (!findRestart)
							break; 
						findRestart=false;
					}
					if (SearchRow(Field,Text,(GlacialComponents.Controls.GLItem )Transview.Items[i]))
					{
						mFoundrec=i;
						MoveTo(i);
						return;
					}
				}
			}
			else
			{
				// The upward search starts one row above the last match and wraps from row 0 to
				// the last row; the while loop ends only by break or return.
				int i=mFoundrec-step;
				if (i<0)
					i=Transview.Items.Count-1;
				while (i>=0)
				{
					if (i==StartRow)
					{
						if (!findRestart)
							break; 
					
						findRestart=false;
					}
					if (SearchRow(Field,Text,(GlacialComponents.Controls.GLItem )Transview.Items[i]))
					{
						mFoundrec=i;
						MoveTo(i);
						return;
					
					}
					i--;
					if (i<0)
						i=Transview.Items.Count-1;
				}
			
			}
			// Setting findRestart here makes the next search start again from the selection.
			MessageBox.Show("No more occurences found","Ralnoria", MessageBoxButtons.OK , MessageBoxIcon.Information);
			findRestart=true;
		
		}

		/// <summary>
		/// Adds Amount to the account's CurrBalance and commits it. The local mBalance hides the
		/// field, so the form's own balance is left alone. No matching account row makes Rows[0]
		/// throw.
		/// </summary>
		public void UpdateBalance(int pAccID,decimal Amount)
		{
			DataTable Account=Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow []Rows;
			Rows=Account.Select("AccID='"+pAccID.ToString()+"'");
			decimal mBalance=(decimal)Rows[0]["CurrBalance"];
			mBalance+=Amount;
			Rows[0]["CurrBalance"]=mBalance;
			Form1.FMain.Modified=true;
			Account.AcceptChanges();
			Form1.FMain.BalanceChanged=true;
		}

		/// <summary>
		/// Cells per row: 0 Num, 1 Date, 2 Payee, 3 Category, 4 state letter, 5 Payment, 6 Deposit,
		/// 7 running balance, 8 TransID, 9 flag.
		/// </summary>
		public void RegisterFill()
		{
			xpCaption1.Text=theAcctName;
			Transview.Items.Clear();
			// The rows are new, so the next search starts over instead of going on from an old row number.
			findRestart=true;
			DataTable Category=Form1.FMain.dataSet1.Tables["Category"];
			DataTable Subcats=Form1.FMain.dataSet1.Tables["Subcats"];
			DataTable Accounts=Form1.FMain.dataSet1.Tables["Accounts"];
			mBalance=new decimal(0);
			string str="AccID='"+CurrentAcct.ToString()+"'";
			DataRow[] rows=Accounts.Select(str);
			mBalance=(decimal)rows[0]["StartBalance"];
			DataRow[] TransRows;
			TransRows=Form1.FMain.dataSet1.Tables["Transactions"].Select(str,"Date ASC");
			// When reconciled rows are hidden, amounts with State above 1 are folded into the
			// start balance first, so the visible rows still end at the full total. For example, a
			// start of 100 with a hidden -30 and a shown +50 starts at 70 and ends at 120.
			if (checkBox2.Checked)
			foreach (DataRow trv in TransRows)
			{
				if ((int)trv["State"]>1)
					mBalance=mBalance+(decimal)trv["Amount"];
			}
			
			foreach (DataRow tr in TransRows)
			{
				if (checkBox2.Checked)
				{
					if ((int)tr["State"]>1)
						continue;
				}
				GlacialComponents.Controls.GLItem item=new GlacialComponents.Controls.GLItem();
				item.Text=(string)tr["Num"];
				GlacialComponents.Controls.GLSubItem sub=new GlacialComponents.Controls.GLSubItem();
				sub.Text=((DateTime)tr["Date"]).ToShortDateString();
				item.SubItems.Add(sub);
				sub=new GlacialComponents.Controls.GLSubItem();
				// A null Flag leaves the Payee cell empty; flag 10 shows fixed text in place of
				// the payee.
				if (tr["Flag"]!=System.Convert.DBNull)
				{
					if ((int)tr["Flag"]==10)
						sub.Text="Savings Goal Transfer";
					else
						sub.Text=(string)tr["Payee"];
				}
				item.SubItems.Add(sub);
				sub=new GlacialComponents.Controls.GLSubItem();
				// The category is shown as "Category:Subcategory" unless SubID is -1.
				if (tr["CatID"]!=System.Convert.DBNull)
				{
					int rindex=(int)tr["CatID"];
					DataRow []MRow=Category.Select("CatID='"+rindex.ToString()+"'");
					string ss=(string)MRow[0]["Name"];
					if ((int)tr["SubID"]!=-1)
					{
						rindex=(int)tr["SubID"];
						if (rindex!=-1)
						{
							MRow=Subcats.Select("SubID='"+rindex.ToString()+"'");
							ss=ss+":"+(string)MRow[0]["Name"];
						}

					}
					sub.Text=ss;
				}
				else
				{
					// Without a category, SubID -5 shows the split marker, and flag 10 puts the
					// Payee text in the category cell instead.
					if (tr["SubID"]!=System.Convert.DBNull)
					{
						if ((int)tr["SubID"]==-5)
						{
							sub.Text="    --SPLIT";
						}
					}
					if (tr["Flag"]!=System.Convert.DBNull)
					{
						if ((int)tr["Flag"]==10)
							sub.Text=(string)tr["Payee"];
					}
				}
				item.SubItems.Add(sub);
				sub=new GlacialComponents.Controls.GLSubItem();
				// State codes 0 to 3 show as blank, C, R and E; any other value leaves the cell
				// empty.
				int state=(int)tr["State"];
				if (state==0) sub.Text=" ";
				if (state==1) sub.Text="C";
				if (state==2) sub.Text="R";
				if (state==3) sub.Text="E";
				item.SubItems.Add(sub);
				decimal amount=(decimal)tr["Amount"];
				sub=new GlacialComponents.Controls.GLSubItem();
				// Zero and negative amounts go to Payment as a positive number, so -25 shows
				// "25.00" and zero shows "0.00".
				if (amount<0 || amount==0)
				{
					decimal val=-amount;
					sub.Text=val.ToString("N");
				}
				else 
					sub.Text="";
				item.SubItems.Add(sub);
				sub=new GlacialComponents.Controls.GLSubItem();
				if (amount>0)
				{
					sub.Text=amount.ToString("N");
				}
				else 
					sub.Text="";
				item.SubItems.Add(sub);
				mBalance=mBalance+amount;
				sub=new GlacialComponents.Controls.GLSubItem();
				sub.Text=mBalance.ToString("N");
				// A negative running balance is drawn in red.
				if (mBalance<0)
				{
					sub.ForeColor=Color.Red;
				}

				item.SubItems.Add(sub);
				sub=new GlacialComponents.Controls.GLSubItem();
				sub.Text=((int)tr["TransID"]).ToString();
				item.SubItems.Add(sub);
				// Cell 9 holds the flag only for flags 9 and 10; Delete and Edit test it for being
				// empty.
				item.SubItems.Add(""); //In 9,10 cell
				if (tr["Flag"]!=System.Convert.DBNull)
				{
					if ((int)tr["Flag"]==10 || (int)tr["Flag"]==9)
						item.SubItems[9].Text=((int)tr["Flag"]).ToString() ;
				}
				Transview.Items.Add(item);
			}
			// EndBalance is committed at once, then the label shows CurrBalance read back from the
			// same account row.
			rows[0]["EndBalance"]=mBalance;
			Accounts.AcceptChanges();
			Form1.FMain.BalanceChanged=true;
			Form1.FMain.UpdateBalance((int)rows[0]["AccID"],new decimal(0));
			decimal Balance=(decimal)rows[0]["CurrBalance"];
			label10.Text=" Today's Balance:   "+Balance.ToString("N")+
				"                                                                    ";
			label10.Text+=" Ending Balance:   "+mBalance.ToString("N");
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds ten list columns; the last two are hidden at zero width and hold the TransID and
		/// flag. The Find menu item and the Find button share one handler, as do each menu item and
		/// its button.
		/// </summary>
		private void InitializeComponent()
		{
			GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn5 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn6 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn7 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn8 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn9 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn10 = new GlacialComponents.Controls.GLColumn();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Register));
			this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.xpTaskPanel1 = new SteepValley.Windows.Forms.ThemedControls.XPTaskPanel();
			this.label10 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.button6 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.Transview = new GlacialComponents.Controls.GlacialList();
			this.xpTaskPanel1.SuspendLayout();
			this.SuspendLayout();
			this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
			this.xpCaption1.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold);
			this.xpCaption1.Location = new System.Drawing.Point(0, 0);
			this.xpCaption1.Name = "xpCaption1";
			this.xpCaption1.Size = new System.Drawing.Size(688, 32);
			this.xpCaption1.TabIndex = 0;
			this.xpCaption1.Text = "xpCaption1";
			this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.menuItem3,
																						this.menuItem4,
																						this.menuItem5,
																						this.menuItem6,
																						this.menuItem7,
																						this.menuItem8,
																						this.menuItem12,
																						this.menuItem13,
																						this.menuItem9,
																						this.menuItem10});
			this.menuItem3.Index = 0;
			this.menuItem3.Text = "&New...";
			this.menuItem3.Click += new System.EventHandler(this.NewTransClick);
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "&Edit...";
			this.menuItem4.Click += new System.EventHandler(this.Edit);
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "&Delete...";
			this.menuItem5.Click += new System.EventHandler(this.Delete);
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "-";
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "&Reconcile Account...";
			this.menuItem7.Click += new System.EventHandler(this.reconcileClick);
			this.menuItem8.Index = 5;
			this.menuItem8.Text = "&Hide reconciled";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			this.menuItem12.Index = 6;
			this.menuItem12.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menuItem12.Text = "&Find";
			this.menuItem12.Click += new System.EventHandler(this.button1_Click_1);
			this.menuItem13.Index = 7;
			this.menuItem13.Text = "-";
			this.menuItem9.Index = 8;
			this.menuItem9.Shortcut = System.Windows.Forms.Shortcut.CtrlC;
			this.menuItem9.Text = "&Copy to Account...";
			this.menuItem9.Click += new System.EventHandler(this.CopyClick);
			this.menuItem10.Index = 9;
			this.menuItem10.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.menuItem10.Text = "&Move to Account...";
			this.menuItem10.Click += new System.EventHandler(this.MoveClick);
			this.xpTaskPanel1.AutoScroll = true;
			this.xpTaskPanel1.BackColor = System.Drawing.Color.Transparent;
			this.xpTaskPanel1.Controls.Add(this.label10);
			this.xpTaskPanel1.Controls.Add(this.button1);
			this.xpTaskPanel1.Controls.Add(this.checkBox2);
			this.xpTaskPanel1.Controls.Add(this.button6);
			this.xpTaskPanel1.Controls.Add(this.button5);
			this.xpTaskPanel1.Controls.Add(this.button4);
			this.xpTaskPanel1.Controls.Add(this.button3);
			this.xpTaskPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.xpTaskPanel1.DockPadding.Bottom = 8;
			this.xpTaskPanel1.DockPadding.Left = 8;
			this.xpTaskPanel1.DockPadding.Right = 8;
			this.xpTaskPanel1.Location = new System.Drawing.Point(0, 210);
			this.xpTaskPanel1.Name = "xpTaskPanel1";
			this.xpTaskPanel1.Size = new System.Drawing.Size(688, 56);
			this.xpTaskPanel1.TabIndex = 2;
			this.xpTaskPanel1.Theme = SteepValley.Windows.Forms.ThemedControls.ThemeStyle.Silver;
			this.xpTaskPanel1.ThemeFormat.BottomColor = System.Drawing.SystemColors.ControlLight;
			this.xpTaskPanel1.ThemeFormat.TopColor = System.Drawing.SystemColors.ControlLight;
			this.label10.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label10.Dock = System.Windows.Forms.DockStyle.Top;
			this.label10.Location = new System.Drawing.Point(8, 0);
			this.label10.Name = "label1";
			this.label10.Size = new System.Drawing.Size(672, 23);
			this.label10.TabIndex = 9;
			this.label10.Text = "label1";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(320, 32);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(64, 23);
			this.button1.TabIndex = 8;
			this.button1.Text = "&Find...";
			this.button1.Click += new System.EventHandler(this.button1_Click_1);
			this.checkBox2.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox2.Location = new System.Drawing.Point(209, 26);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(103, 32);
			this.checkBox2.TabIndex = 7;
			this.checkBox2.Text = "Hide reconciled";
			this.checkBox2.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
			this.button6.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button6.Location = new System.Drawing.Point(128, 32);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(72, 23);
			this.button6.TabIndex = 3;
			this.button6.Text = "Reconcile...";
			this.button6.Click += new System.EventHandler(this.reconcileClick);
			this.button5.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button5.Location = new System.Drawing.Point(88, 32);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(37, 23);
			this.button5.TabIndex = 2;
			this.button5.Text = "Edit...";
			this.button5.Click += new System.EventHandler(this.Edit);
			this.button4.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(48, 32);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(37, 23);
			this.button4.TabIndex = 1;
			this.button4.Text = "Del...";
			this.button4.Click += new System.EventHandler(this.Delete);
			this.button3.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(8, 32);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(37, 23);
			this.button3.TabIndex = 0;
			this.button3.Text = "Add...";
			this.button3.Click += new System.EventHandler(this.NewTransClick);
			this.Transview.AlternateBackground = System.Drawing.Color.LightGoldenrodYellow;
			this.Transview.AlternatingColors = true;
			this.Transview.AutoHeight = false;
			this.Transview.BackColor = System.Drawing.SystemColors.Window;
			glColumn1.Name = "Column1";
			glColumn1.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn1.Text = "Num";
			glColumn1.Width = 60;
			glColumn2.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.DateTime;
			glColumn2.Name = "Column2";
			glColumn2.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn2.Text = "Date";
			glColumn2.Width = 90;
			glColumn3.Name = "Completed";
			glColumn3.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn3.Text = "Payee";
			glColumn3.Width = 150;
			glColumn4.Name = "Column4";
			glColumn4.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn4.Text = "Category";
			glColumn4.Width = 150;
			glColumn5.Name = "Column5";
			glColumn5.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn5.Text = "C";
			glColumn5.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			glColumn5.Width = 25;
			glColumn6.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Default;
			glColumn6.Name = "Column9";
			glColumn6.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn6.Text = "Payment";
			glColumn6.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn7.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Default;
			glColumn7.Name = "Column10";
			glColumn7.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn7.Text = "Deposit";
			glColumn7.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn8.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.Default;
			glColumn8.Name = "Column11";
			glColumn8.SortType = GlacialComponents.Controls.Common.SortTypes.QuickSort;
			glColumn8.Text = "Balance";
			glColumn8.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn9.Name = "Column12";
			glColumn9.Text = "Column";
			glColumn9.Visible = false;
			glColumn9.Width = 0;
			glColumn10.Name = "Column13";
			glColumn10.Text = "Column";
			glColumn10.Visible = false;
			glColumn10.Width = 0;
			this.Transview.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																						  glColumn1,
																						  glColumn2,
																						  glColumn3,
																						  glColumn4,
																						  glColumn5,
																						  glColumn6,
																						  glColumn7,
																						  glColumn8,
																						  glColumn9,
																						  glColumn10});
			this.Transview.ContextMenu = this.contextMenu;
			this.Transview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Transview.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.Transview.GridTypes = GlacialComponents.Controls.GLGridTypes.gridNone;
			this.Transview.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			this.Transview.ImageList = null;
			this.Transview.ItemHeight = 27;
			this.Transview.ItemWordWrap = true;
			this.Transview.Location = new System.Drawing.Point(0, 32);
			this.Transview.Name = "Transview";
			this.Transview.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			this.Transview.SelectionColor = System.Drawing.SystemColors.Highlight;
			this.Transview.Size = new System.Drawing.Size(688, 178);
			this.Transview.TabIndex = 5;
			this.Transview.Text = "glacialList1";
			this.Transview.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			this.Transview.Click += new System.EventHandler(this.Transview_Click);
			this.Transview.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Transview_KeyDown);
			this.Transview.DoubleClick += new System.EventHandler(this.Transview_DoubleClick);
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(688, 266);
			this.Controls.Add(this.Transview);
			this.Controls.Add(this.xpTaskPanel1);
			this.Controls.Add(this.xpCaption1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Register";
			this.Text = "Register";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Register_Load);
			this.Closed += new System.EventHandler(this.Register_Closed);
			this.xpTaskPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// A cancelled date range dialog ends the reconcile before the balance dialog opens; the
		/// list is refilled only when the balance dialog returns OK.
		/// </summary>
		private void reconcileClick(object sender, System.EventArgs e)
		{
			daterange df=new daterange();
			if (df.ShowDialog()!=DialogResult.OK)
			{
				return;
			}
			Balance balform=new Balance();
			balform.Acct=CurrentAcct;
			balform.theAcctName=theAcctName;
			balform.myBalance=mBalance;
			if (balform.ShowDialog()==DialogResult.OK)
				RegisterFill();
		}

		/// <summary>
		/// No dialog opens once the account already has more than 40 transaction rows.
		/// </summary>
		private void NewTransClick(object sender, System.EventArgs e)
		{
			DataTable Transtable=Form1.FMain.dataSet1.Tables["Transactions"];
			DataRow []Rows;
			Rows=Transtable.Select("AccID="+CurrentAcct.ToString());
			if (Rows.Length>40)
			{
				MessageBox.Show("Sorry! In demo version you cannot have more than 40 transactions per account");
				return;
			}
			TransDiag td = new TransDiag();
			td.radioButton1.Text=this.Transview.Columns[5].Text;
			td.radioButton3.Text=this.Transview.Columns[6].Text;
			td.AcctName=this.theAcctName;
			td.AccID=this.CurrentAcct;
			// -1 is passed as TransID where Edit passes the selected row's id.
			td.TransID=-1;
			if (td.ShowDialog()==DialogResult.OK)
				RegisterFill();
		}

		/// <summary>
		/// Finds the transaction through the TransID held in hidden cell 8.
		/// </summary>
		private void Delete(object sender, System.EventArgs e)
		{
			if (Transview.SelectedItems.Count==0)
			{
				MessageBox.Show("No transaction selected","Ralnoria", MessageBoxButtons.OK , MessageBoxIcon.Exclamation);
				return;
			}
			GlacialComponents.Controls.GLItem item=(GlacialComponents.Controls.GLItem)Transview.SelectedItems[0];
			string tr=item.SubItems[8].Text;
			if (MessageBox.Show("This would delete the selected transaction permanently."+
				"Do you want to continue?","Ralnoria", MessageBoxButtons.YesNo , MessageBoxIcon.Question)
				== DialogResult.No)
				return;
			DataTable Transtable=Form1.FMain.dataSet1.Tables["Transactions"];
			DataRow []Rows;
			Rows=Transtable.Select("TransID='"+tr+"'");
			// When cell 9 is empty, any linked transfer partner is deleted too and its account
			// balance is reversed.
			if (item.SubItems[9].Text=="")
			{
				if (Rows[0]["TransLink"]!=System.Convert.DBNull)
				{
					int TransLink=(int)Rows[0]["TransLink"];
					DataRow []rh;
					rh=Transtable.Select("TransID='"+TransLink.ToString()+"'");
					int LinkAccID=(int)rh[0]["AccID"];
					decimal Amount=(decimal)rh[0]["Amount"];
					rh[0].Delete();
					Form1.FMain.UpdateBalance(LinkAccID,-Amount);
				}

				if (Rows[0]["SubID"]!=System.Convert.DBNull)
				{
					// SubID -5 marks a transaction whose split lines live in SplitTable. They are
					// removed so no orphan splits remain.
					if ((int)Rows[0]["SubID"]==-5)
					{
						DataTable split=Form1.FMain.dataSet1.Tables["SplitTable"];
						int i=(int)Rows[0]["TransID"];
						DataRow []rows=split.Select("TransID='"+i.ToString()+"'");
						foreach(DataRow r in rows)
						{
							r.Delete();
						}
					}
				}
			}
			else
			{
				// Flag 9 rows are removed through the investment register, using the InvTrans row
				// whose LinkID is this TransID. The early return skips the plain delete below.
				// Flag 10 rows fall through to the plain delete without link or split handling.
				int flag=int.Parse(item.SubItems[9].Text);
				if (flag==9)
				{
					DataTable invtrans=Form1.FMain.dataSet1.Tables["InvTrans"];
					DataRow []rp=invtrans.Select("LinkID="+tr);
					
					InvRegister.DeleteTrans((int)rp[0]["ITransID"]);
					Form1.FMain.Modified=true;
					Transtable.AcceptChanges();
					RegisterFill();
					return;
				}
			}
			// The deleted amount is reversed on this account's balance; deleting -25 adds 25.
			decimal Amount2=(decimal)Rows[0]["Amount"];
			Rows[0].Delete();
			Form1.FMain.UpdateBalance(CurrentAcct,-Amount2);
			Form1.FMain.Modified=true;
			Transtable.AcceptChanges();
			RegisterFill();
		}

		/// <summary>
		/// With nothing selected, editing starts a new transaction instead.
		/// </summary>
		private void Edit(object sender, System.EventArgs e)
		{
			if (Transview.SelectedItems.Count==0)
			{
				NewTransClick(sender,e);
				return;
			}
			GlacialComponents.Controls.GLItem item=(GlacialComponents.Controls.GLItem)Transview.SelectedItems[0];
			string tr=item.SubItems[8].Text;
			if (item.SubItems[4].Text=="R")
			{
				if (MessageBox.Show("This transaction has been reconciled. Modifications are not recommended."+
					" Do you want to Proceed?","Ralnoria Finance", MessageBoxButtons.YesNo , MessageBoxIcon.Question)
					!= DialogResult.Yes)   
					return;
			}
			// Flagged rows never reach the normal dialog: flag 10 is refused, flag 9 opens the
			// stock dialog on the linked investment row, and any other flag returns.
			if (item.SubItems[9].Text!="")
			{
				int flag=int.Parse(item.SubItems[9].Text);
				if (flag==10)
				{
					MessageBox.Show("Transfers involving savings goals cannot be edited.","Ralnoria", MessageBoxButtons.OK , MessageBoxIcon.Exclamation);
					return;
				}
				if (flag==9)
				{
					DataTable invtrans=Form1.FMain.dataSet1.Tables["InvTrans"];
					DataRow []rp=invtrans.Select("LinkID="+tr);
					StockTrans sp=new StockTrans();
					sp.AccID=(int)rp[0]["AccID"];
					sp.TransID=(int)rp[0]["ITransID"];
					if (sp.ShowDialog()==DialogResult.OK)
					{
						Form1.FMain.Modified=true;
						RegisterFill();
					}
				}
				return;
			}
			TransDiag td = new TransDiag();
			td.radioButton1.Text=this.Transview.Columns[5].Text;
			td.radioButton3.Text=this.Transview.Columns[6].Text;
			td.AcctName=this.theAcctName;
			td.AccID=this.CurrentAcct;
			td.TransID=int.Parse(tr);
			if (td.ShowDialog()==DialogResult.OK)
			{
				Form1.FMain.Modified=true;
				RegisterFill();
			}
		}

		private void Transview_DoubleClick(object sender, System.EventArgs e)
		{
			Edit(sender,e);
		}

		private void Register_Load(object sender, System.EventArgs e)
		{
			xpCaption1.Text=theAcctName;
			RegisterFill();
		}

		public void regFindNext(bool Up,string text, int Index)
		{
		}

		/// <summary>
		/// Keeps the Hide reconciled menu check equal to the checkbox. A change made by
		/// menuItem8_Click is skipped once, because that handler refills the list itself.
		/// </summary>
		private void CheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (appevent)
			{
				appevent=false;
				return;
			}
			menuItem8.Checked=checkBox2.Checked;
			RegisterFill();
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			appevent=true;
			menuItem8.Checked=!menuItem8.Checked;
			checkBox2.Checked=menuItem8.Checked;
			RegisterFill();
		}

		private void Transview_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		
		}

		/// <summary>
		/// The Delete key runs the same handler as the Delete button and menu item.
		/// </summary>
		private void Transview_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			Keys key=e.KeyCode;
			switch (key)
			{
				case Keys.Delete:
					Delete(sender,e);
					break;
				default:
					break;
			}
		}

		private void MenuSortCategory_Click(object sender, System.EventArgs e)
		{
			Transview.Columns["Column4"].Sort();
		}
		/// <summary>
		/// An open find form is shown again as it is. Otherwise a new one is made with the four
		/// field names, and findRestart is set so the first search starts from the selection.
		/// </summary>
		public void button1_Click_1(object sender, System.EventArgs e)
		{
			if (findfrm!=null && findfrm.showing)
			{
				findfrm.Show();
				return;
			}
			findfrm=new FindForm();
			findfrm.Type=2;
			findfrm.comboBox1.Items.Add("Num");
			findfrm.comboBox1.Items.Add("Date");
			findfrm.comboBox1.Items.Add("Payee");
			findfrm.comboBox1.Items.Add("Category");
			findRestart=true;
			if (Transview.SelectedItems.Count>0)
				StartRow=(int)Transview.SelectedIndicies[0];
			else
				StartRow=0;
			findfrm.Show();
		}

		private void Transview_Click(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Clears the main form's myreg reference to this form.
		/// </summary>
		private void Register_Closed(object sender, System.EventArgs e)
		{
			Form1.FMain.myreg=null;
		}

		/// <summary>
		/// The account picker lists every other account by name, and accnums maps the picked list
		/// index back to its AccID.
		/// </summary>
		private void CopyClick(object sender, System.EventArgs e)
		{
			if (Transview.SelectedItems.Count==0)
			{
				NewTransClick(sender,e);
				return;
			}
			GlacialComponents.Controls.GLItem item=(GlacialComponents.Controls.GLItem)Transview.SelectedItems[0];
			string tr=item.SubItems[8].Text;
			DataTable Transtable=Form1.FMain.dataSet1.Tables["Transactions"];
			DataTable Accounts=Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow []rows;
			rows=Accounts.Select("AccID<>"+CurrentAcct.ToString(),"Name ASc");
			DataRow []Rows2;
			Rows2=Transtable.Select("TransID ="+tr);
			int hp=-1;
			SingleSel ssel=new SingleSel();
			ssel.Text="Select Account";
			ArrayList accnums=new ArrayList();
			foreach (DataRow r in rows)
			{
				ssel.listBox1.Items.Add((string)r["Name"]);
				accnums.Add((int)r["AccID"]);
			}
			if (ssel.ShowDialog()!=DialogResult.OK)
				return;
			hp=(int)accnums[ssel.listBox1.SelectedIndex];
			DataRow row=Transtable.NewRow();
			// Every column except column 0 is copied from the source row. The copy starts
			// unreconciled in the chosen account, and only that account's balance changes.
			// A copied transfer half becomes a plain row, not linked to the original's partner.
			for (int i=1;i<Transtable.Columns.Count;i++)
				row[i]=Rows2[0][i];
			if ((int)row["Type"]>1)
			{
				row["Type"]=(int)row["Type"]-2;
				row["TransLink"]=System.Convert.DBNull;
			}
			row["State"]=0;
			row["AccID"]=hp;
			decimal Amount=(decimal)row["Amount"];
			Transtable.Rows.Add(row);
			// A copied split takes copies of the original's split lines.
			DataTable split=Form1.FMain.dataSet1.Tables["SplitTable"];
			foreach (DataRow r in split.Select("TransID="+tr))
			{
				DataRow nr=split.NewRow();
				nr.ItemArray=r.ItemArray;
				// Each copied split line is pointed at the copy's TransID, so the original keeps
				// its own lines.
				nr["TransID"]=row["TransID"];
				split.Rows.Add(nr);
			}
			split.AcceptChanges();
			Transtable.AcceptChanges();
			// Only the target account's balance changes and the shown list stays as it was, so no
			// refill is done.
			Form1.FMain.UpdateBalance(hp,Amount);
		}

		/// <summary>
		/// Moves the row in place by changing its AccID and resetting State to 0 (shown blank) in
		/// the chosen account.
		/// </summary>
		private void MoveClick(object sender, System.EventArgs e)
		{
			if (Transview.SelectedItems.Count==0)
			{
				NewTransClick(sender,e);
				return;
			}
			GlacialComponents.Controls.GLItem item=(GlacialComponents.Controls.GLItem)Transview.SelectedItems[0];
			string tr=item.SubItems[8].Text;
			DataTable Transtable=Form1.FMain.dataSet1.Tables["Transactions"];
			DataTable Accounts=Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow []rows;
			rows=Accounts.Select("AccID<>"+CurrentAcct.ToString(),"Name ASc");
			DataRow []Rows2;
			Rows2=Transtable.Select("TransID ="+tr);
			int hp=-1;
			SingleSel ssel=new SingleSel();
			ssel.Text="Select Account";
			ArrayList accnums=new ArrayList();
			foreach (DataRow r in rows)
			{
				ssel.listBox1.Items.Add((string)r["Name"]);
				accnums.Add((int)r["AccID"]);
			}
			if (ssel.ShowDialog()!=DialogResult.OK)
				return;
			hp=(int)accnums[ssel.listBox1.SelectedIndex];
			Rows2[0]["State"]=0;
			Rows2[0]["AccID"]=hp;
			// The other half of a moved transfer names the chosen account.
			if (Rows2[0]["TransLink"]!=System.Convert.DBNull)
				Transtable.Select("TransID="+Rows2[0]["TransLink"].ToString())[0]["TransAcct"]=hp;
			// The moved amount is added to the target account's balance.
			decimal Amount=(decimal)Rows2[0]["Amount"];
			Transtable.AcceptChanges();
            Form1.FMain.UpdateBalance(hp, Amount);
            // After the refill the same index is reselected. If the moved row was last, the
            // previous row is selected instead; an empty list has nothing to select.
            int h1 = (int)Transview.SelectedIndicies[0];
            RegisterFill();
            if (Transview.Items.Count == h1)
                h1--;
            if (h1 < 0)
                return;
            Transview.Items[h1].Selected = true;
            Transview.EnsureVisible(h1);

		}
	}
}
