/*
 * Shows the investments held in the shared dataset of Form1.FMain as a list. The list is grouped
 * either by investment account or by investment type, with a blank spacer row, a bold header row,
 * one row per investment and a subtotal row for each group, and a grand total at the end. Each
 * investment row stores its InvID as text in a hidden eighth column. The button and mouse handlers
 * read that column back to edit, delete, show price history or open the register for one
 * investment. FillPList rebuilds the whole list on load, on every activation, when the grouping
 * changes and after dialogs that report a change.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using GlacialComponents.Controls;

namespace finance
{
	public class Portfolio : System.Windows.Forms.Form
	{
		/// <summary>
		/// Row under the last left mouse press, set by PList_MouseDown; GLItemDoubleClick returns
		/// early while it is null.
		/// </summary>
		private GlacialComponents.Controls.GLItem _current;
		private SteepValley.Windows.Forms.XPGradientPanel xpGradientPanel2;
		private SteepValley.Windows.Forms.XPCaption xpCaption1;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Button button7;
		/// <summary>
		/// Hidden label whose text is overwritten with the grand total market value each time the
		/// list is filled.
		/// </summary>
		private System.Windows.Forms.Label BalLabel;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		/// <summary>
		/// Grouping choice: index 0 groups by account, any other index groups by type.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Eight columns; the last is hidden with zero width and holds InvID only on investment
		/// rows, so spacer, header and total rows leave it empty and the handlers treat them as
		/// "nothing selected".
		/// </summary>
		private GlacialComponents.Controls.GlacialList PList;
		private System.Windows.Forms.Button button4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Portfolio()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Portfolio));
			this.xpGradientPanel2 = new SteepValley.Windows.Forms.XPGradientPanel();
			this.button4 = new System.Windows.Forms.Button();
			this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
			this.button5 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.BalLabel = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.PList = new GlacialComponents.Controls.GlacialList();
			this.xpGradientPanel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// xpGradientPanel2
			// 
			this.xpGradientPanel2.Controls.Add(this.button4);
			this.xpGradientPanel2.Controls.Add(this.xpCaption1);
			this.xpGradientPanel2.Controls.Add(this.button5);
			this.xpGradientPanel2.Controls.Add(this.button3);
			this.xpGradientPanel2.Controls.Add(this.button7);
			this.xpGradientPanel2.Controls.Add(this.BalLabel);
			this.xpGradientPanel2.Controls.Add(this.button2);
			this.xpGradientPanel2.Controls.Add(this.button1);
			this.xpGradientPanel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.xpGradientPanel2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(55)), ((System.Byte)(145)));
			this.xpGradientPanel2.Location = new System.Drawing.Point(0, 0);
			this.xpGradientPanel2.Name = "xpGradientPanel2";
			this.xpGradientPanel2.Size = new System.Drawing.Size(120, 390);
			this.xpGradientPanel2.StartColor = System.Drawing.Color.LightSteelBlue;
			this.xpGradientPanel2.TabIndex = 2;
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(8, 296);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(104, 23);
			this.button4.TabIndex = 9;
			this.button4.Text = "Display Register...";
			this.button4.Click += new System.EventHandler(this.GLItemDoubleClick);
			// 
			// xpCaption1
			// 
			this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
			this.xpCaption1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.xpCaption1.Location = new System.Drawing.Point(0, 0);
			this.xpCaption1.Name = "xpCaption1";
			this.xpCaption1.Size = new System.Drawing.Size(120, 40);
			this.xpCaption1.TabIndex = 8;
			this.xpCaption1.Text = "xpCaption1";
			// 
			// button5
			// 
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button5.Location = new System.Drawing.Point(8, 264);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(104, 23);
			this.button5.TabIndex = 7;
			this.button5.Text = "Update Price...";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(8, 232);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(104, 23);
			this.button3.TabIndex = 5;
			this.button3.Text = "Price History...";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button7
			// 
			this.button7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button7.Location = new System.Drawing.Point(8, 200);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(104, 23);
			this.button7.TabIndex = 4;
			this.button7.Text = "Delete";
			this.button7.Click += new System.EventHandler(this.button7_Click);
			// 
			// BalLabel
			// 
			this.BalLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.BalLabel.BackColor = System.Drawing.Color.Transparent;
			this.BalLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.BalLabel.Location = new System.Drawing.Point(8, 348);
			this.BalLabel.Name = "label2";
			this.BalLabel.Size = new System.Drawing.Size(104, 16);
			this.BalLabel.TabIndex = 3;
			this.BalLabel.Text = "$1,000,000";
			this.BalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.BalLabel.Visible = false;
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(8, 168);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(104, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "Edit...";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(8, 136);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(104, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "New...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label3);
			this.panel1.Controls.Add(this.comboBox1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(120, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(684, 32);
			this.panel1.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(18, 7);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 15);
			this.label3.TabIndex = 1;
			this.label3.Text = "Group By:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Items.AddRange(new object[] {
														   "Investment Account",
														   "Investment type"});
			this.comboBox1.Location = new System.Drawing.Point(112, 5);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(176, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter1.Location = new System.Drawing.Point(120, 387);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(684, 3);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// PList
			// 
			this.PList.AutoHeight = false;
			this.PList.BackColor = System.Drawing.SystemColors.Window;
			glColumn1.Name = "Column1";
			glColumn1.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn1.Text = "Symbol";
			glColumn1.Width = 50;
			glColumn2.Name = "Column2";
			glColumn2.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn2.Text = "Name";
			glColumn2.Width = 200;
			glColumn3.Name = "Column3";
			glColumn3.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn3.Text = "Last Price";
			glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn4.Name = "Column4";
			glColumn4.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn4.Text = "Change";
			glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn5.Name = "Column5";
			glColumn5.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn5.Text = "Quantity";
			glColumn5.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn6.Name = "Column6";
			glColumn6.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn6.Text = "Market Value";
			glColumn6.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn7.Name = "Column7";
			glColumn7.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn7.Text = "Gain";
			glColumn7.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			glColumn8.Name = "Column8";
			glColumn8.SortType = GlacialComponents.Controls.Common.SortTypes.None;
			glColumn8.Text = "Column";
			glColumn8.Visible = false;
			glColumn8.Width = 0;
			this.PList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																					  glColumn1,
																					  glColumn2,
																					  glColumn3,
																					  glColumn4,
																					  glColumn5,
																					  glColumn6,
																					  glColumn7,
																					  glColumn8});
			this.PList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PList.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PList.GridLines = GlacialComponents.Controls.GLGridLines.gridHorizontal;
			this.PList.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
			this.PList.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			this.PList.ImageList = null;
			this.PList.ItemHeight = 27;
			this.PList.ItemWordWrap = true;
			this.PList.Location = new System.Drawing.Point(120, 32);
			this.PList.Name = "PList";
			this.PList.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			this.PList.SelectionColor = System.Drawing.SystemColors.Highlight;
			this.PList.Size = new System.Drawing.Size(684, 355);
			this.PList.TabIndex = 8;
			this.PList.Text = "glacialList1";
			this.PList.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			this.PList.DoubleClick += new System.EventHandler(this.GLItemDoubleClick);
			this.PList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PList_MouseDown);
			// 
			// Portfolio
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(804, 390);
			this.Controls.Add(this.PList);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.xpGradientPanel2);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Portfolio";
			this.Text = "Portfolio";
			this.Activated += new System.EventHandler(this.Portfolio_Activated);
			this.Load += new System.EventHandler(this.Portfolio_Load);
			this.xpGradientPanel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void button6_Click(object sender, System.EventArgs e)
		{
			Stock d = new Stock();
			d.ShowDialog();
		}

		private void button8_Click(object sender, System.EventArgs e)
		{
			StockTrans d = new StockTrans();
			d.ShowDialog();
		}

		/// <summary>
		/// The caption shows today's date as full month name, day and year. Setting SelectedIndex
		/// raises SelectedIndexChanged, which fills the list once before FillPList fills it again.
		/// </summary>
		private void Portfolio_Load(object sender, System.EventArgs e)
		{
			xpCaption1.Text = DateTime.Today.ToString("MMMM d, yyyy");
			comboBox1.SelectedIndex = 0;
			FillPList();
		}

		/// <summary>
		/// Clears the list and dispatches on the grouping: index 0 goes by account, every other
		/// index, including -1, goes by type.
		/// </summary>
		private void FillPList()
		{
			PList.Items.Clear();
			int type = comboBox1.SelectedIndex;
			if(type == 0)
			{
				FillPListByAccount();	//Fill Portfolio list by accts.
				return;
			}
			FillPListByType();	//type = 1 -> Fill Portfolio list by type.
		}

		/// <summary>
		/// Walks accounts with Type 3 in name order and skips those with no investments. tg and tt
		/// hold the raw market value and gain of the current account. st and gt add those values
		/// after viewer.mConvert with the account id, and the grand total row labels them with
		/// BaseCode. The subtotal row shows the raw values without BaseCode.
		/// </summary>
		private void FillPListByAccount()
		{
			DataTable at = finance.Form1.FMain.dataSet1.Tables["Accounts"];
			DataTable it = finance.Form1.FMain.dataSet1.Tables["Investments"];
			DataTable pt = finance.Form1.FMain.dataSet1.Tables["PriceHistory"];
			DataRow [] ar = at.Select("Type =3","Name ASC");
			decimal gt = 0, tt = 0;
			decimal st = 0, tg= 0;
			foreach(DataRow d in ar)
			{
				DataRow [] ir = it.Select("AccID=" + ((int)d["AccID"]).ToString());
				if(ir.Length > 0)
				{
					GLItem item = new GLItem();
					//All accounts are of investment type
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					PList.Items.Add(item);

					item = new GLItem();
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
					item.SubItems[1].ForeColor = Color.DarkSlateBlue;
					item.SubItems[1].Text = (string)d["name"];
					PList.Items.Add(item);

					foreach(DataRow k in ir)
					{
						int kt = (int)k["Type"];	//Stock, fund, index etc
						item = new GLItem();
						item.Text = (string)k["Symbol"];
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems[1].Text = (string)k["name"];
						item.SubItems[2].Text = ((decimal)k["Price"]).ToString("N");
						decimal pc = 0;
						// Price rows come newest first, so the change is the latest Amount minus
						// the one before it. With 10.50 and 10.25 it shows 0.250; with fewer than
						// two price rows it shows 0.000.
						DataRow [] pr = pt.Select("InvID=" + ((int)k["InvID"]).ToString(),"Date DESC");
						if(pr.Length > 1)
						{
							pc = (decimal)pr[0]["Amount"] - (decimal)pr[1]["Amount"];
						}
						pc = Math.Round(pc,3);
						item.SubItems[3].Text = pc.ToString("###,##0.000");
						//Quantity
						item.SubItems[4].Text = ((int)k["Qty"]).ToString();
						//Balance
						item.SubItems[5].Text = ((decimal)k["Price"] * (int)k["Qty"]).ToString("N");
						// Column 7 gets the gain and column 8 the InvID that the handlers parse
						// back.
						item.SubItems[6].Text = CalcGain((int)k["InvID"]).ToString("N");
						item.SubItems[7].Text = ((int)k["InvID"]).ToString();
						PList.Items.Add(item);
						//Update balances
						tg += (decimal)k["Price"] * ((int)k["Qty"]);
						tt += CalcGain((int)k["InvID"]);
					}
					item = new GLItem();
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
					item.SubItems[1].ForeColor = Color.DarkSlateBlue;
					item.SubItems[1].Text = "Sub Total:";
					item.SubItems[5].Text = tg.ToString("N");
					item.SubItems[6].Text = tt.ToString("N");
					PList.Items.Add(item);
					// Each account's totals are passed through viewer.mConvert with that account's
					// id before joining the grand totals. tg and tt are then reset for the next
					// account.
					st += viewer.mConvert((int)d["AccID"],tg);
					gt += viewer.mConvert((int)d["AccID"],tt);
					tg = 0;
					tt = 0;
				}
			}
			//Add grand total
			GLItem it1 = new GLItem();
			// Spacer row before the grand total; unlike the others it gets no subitems.
			PList.Items.Add(it1);
			it1 = new GLItem();
			it1.Text = "";
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
			it1.SubItems[1].ForeColor = Color.DarkSlateBlue;
			it1.SubItems[1].Text = "Grand Total:";
			it1.SubItems[5].Text = st.ToString("N") + " " + Form1.FMain.BaseCode;
			it1.SubItems[6].Text = gt.ToString("N") + " " + Form1.FMain.BaseCode;
			// BalLabel mirrors the grand total market value text, BaseCode suffix included.
			BalLabel.Text = it1.SubItems[5].Text;
			PList.Items.Add(it1);
		}

		/// <summary>
		/// Starts from the investment's current market value, Price times Qty, and then walks its
		/// InvTrans rows. Amount is subtracted for activity codes 0, 3 and 7 and added for 1, 2, 4
		/// and 6; other codes are ignored. Example: price 20 and qty 100 give 2000; a code 0 row of
		/// 1500 and a code 1 row of 100 leave 600. The InvID must exist in Investments, because
		/// ir[0] is read without a check.
		/// </summary>
		public static decimal CalcGain(int id)
		{
			DataTable it = finance.Form1.FMain.dataSet1.Tables["Investments"];
			DataTable lt = finance.Form1.FMain.dataSet1.Tables["InvTrans"];
			DataRow [] ir = it.Select("InvID = " + id.ToString());
			DataRow [] jr = lt.Select("InvID = " + id.ToString());
			decimal cg = ((decimal)ir[0]["Price"]) * ((int)ir[0]["Qty"]);
			foreach(DataRow jk in jr)
			{
				switch((int)jk["Activity"])
				{
					case 0:
					case 3:
					case 7:
						cg -= (decimal)jk["Amount"];
						break;
				}
				switch((int)jk["Activity"])
				{
					case 1:
					case 2:
					case 4:
					case 6:
						cg += (decimal)jk["Amount"];
						break;
				}
			}
			return cg;
		}


		/// <summary>
		/// Groups investments by Type 0 to 3, using the labels in the split string, so investments
		/// of any other type are not listed. Investments are not filtered by account type here. The
		/// roles are swapped compared with FillPListByAccount: st and gt are the group totals and
		/// tg and tt the grand totals. Each investment is passed through viewer.mConvert with its
		/// own AccID before being summed, so subtotals carry BaseCode as well.
		/// </summary>
		private void FillPListByType()
		{
			DataTable at = finance.Form1.FMain.dataSet1.Tables["Accounts"];
			DataTable it = finance.Form1.FMain.dataSet1.Tables["Investments"];
			DataTable pt = finance.Form1.FMain.dataSet1.Tables["PriceHistory"];

			string [] strings = "Stocks,Mutual Fund,Money Market,Index".Split(',');
			decimal gt = 0, tt = 0;
			decimal st = 0, tg= 0;
			for(int i = 0; i < 4; i++)
			{
				DataRow [] ir = it.Select("Type=" + i.ToString());
				if(ir.Length > 0)
				{
					GLItem item = new GLItem();
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					PList.Items.Add(item);

					item = new GLItem();
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
					item.SubItems[1].ForeColor = Color.DarkSlateBlue;
					item.SubItems[1].Text = strings[i];
					PList.Items.Add(item);

					foreach(DataRow k in ir)
					{
						int kt = (int)k["Type"];	//Stock, fund, index etc
						item = new GLItem();
						item.Text = (string)k["Symbol"];
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems.Add("");
						item.SubItems[1].Text = (string)k["name"];
						item.SubItems[2].Text = ((decimal)k["Price"]).ToString("N");
						decimal pc = 0;
						DataRow [] pr = pt.Select("InvID=" + ((int)k["InvID"]).ToString(),"Date DESC");
						if(pr.Length > 1)
						{
							pc = (decimal)pr[0]["Amount"] - (decimal)pr[1]["Amount"];
						}
						pc = Math.Round(pc,3);
						item.SubItems[3].Text = pc.ToString("###,##0.000");
						//Quantity
						item.SubItems[4].Text = ((int)k["Qty"]).ToString();
						//Balance
						item.SubItems[5].Text = ((decimal)k["Price"] * (int)k["Qty"]).ToString("N");
						item.SubItems[6].Text = CalcGain((int)k["InvID"]).ToString("N");
						item.SubItems[7].Text = ((int)k["InvID"]).ToString();
						PList.Items.Add(item);
						//Update balances
						st += viewer.mConvert((int)k["AccID"], (decimal)k["Price"] * (int)k["Qty"]);
						gt += viewer.mConvert((int)k["AccID"],CalcGain((int)k["InvID"]));
					}
					item = new GLItem();
					item.Text = "";
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
					item.SubItems[1].ForeColor = Color.DarkSlateBlue;
					item.SubItems[1].Text = "Sub Total:";
					item.SubItems[5].Text = st.ToString("N") + " " + Form1.FMain.BaseCode;
					item.SubItems[6].Text = gt.ToString("N") + " " + Form1.FMain.BaseCode;
					PList.Items.Add(item);
					// Group totals roll into the grand totals and are reset for the next type.
					tg += st;
					tt += gt;
					st = 0;
					gt = 0;
				}
			}
			//Add grand total
			GLItem it1 = new GLItem();
			it1.Text = "";
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			// Blank spacer row before the grand total, built with the usual seven subitems.
			PList.Items.Add(it1);
			it1 = new GLItem();
			it1.Text = "";
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems.Add("");
			it1.SubItems[1].Font = new Font(this.PList.Font.FontFamily.Name, this.PList.Font.Size, FontStyle.Bold);
			it1.SubItems[1].ForeColor = Color.DarkSlateBlue;
			it1.SubItems[1].Text = "Grand Total:";
			it1.SubItems[5].Text = tg.ToString("N") + " " + Form1.FMain.BaseCode;
			it1.SubItems[6].Text = tt.ToString("N") + " " + Form1.FMain.BaseCode;
			BalLabel.Text = it1.SubItems[5].Text;
			PList.Items.Add(it1);
		}
		
		/// <summary>
		/// A new investment needs at least one account with Type 3. The list is refilled only when
		/// the Stock dialog returns OK.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			DataTable at = finance.Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow [] ar = at.Select("Type=3");
			if(ar.Length < 1)
			{
				MessageBox.Show("No investment accounts available!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			Stock dl = new Stock();
			if(dl.ShowDialog() == DialogResult.OK)
			{
				FillPList();
			}
		}

		/// <summary>
		/// Repeats the dispatch in FillPList, so any new grouping option has to be added in both
		/// places.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PList.Items.Clear();
			int type = comboBox1.SelectedIndex;
			if(type == 0)
			{
				FillPListByAccount();	//Fill Portfolio list by accts.
				return;
			}
			FillPListByType();	//type = 1 -> Fill Portfolio list by type.
		}

		/// <summary>
		/// Needs at least one investment row in the dataset. After DownP returns OK, id is the
		/// InvID of the first selected row, or -1 when nothing or a non-investment row is selected.
		/// In the else branch id is not used.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
		{
			DataTable it = finance.Form1.FMain.dataSet1.Tables["Investments"];
			if(it.Rows.Count == 0)
			{
				MessageBox.Show("No investments available!");
				return;
			}
			DownP ds = new DownP();
			if(ds.ShowDialog() == DialogResult.OK)
			{
				int id = -1;
				
				if(PList.SelectedItems.Count > 0)
				{
					GLItem	ti = (GLItem)PList.SelectedItems[0];	//Get first item
					if(ti.SubItems[7].Text.Trim() != "")
					{
						id = Int32.Parse(ti.SubItems[7].Text);
					}
				}
				
				// The first option hands the id to FUpdatePrice and refills the list when that
				// dialog closes.
				if(ds.radioButton1.Checked)
				{
					//Update current price by downloading from web.
					FUpdatePrice fi = new FUpdatePrice();
					fi.InvID = id;
					fi.ShowDialog();
					FillPList();
				}
				else
				{
					//Download from GetArchive
					AccSel asel = new AccSel();
					// al holds the InvIDs in the same name order as the checklist entries, all of
					// which start checked. A checked index therefore maps straight back to an id:
					// with entries A (id 7) and B (id 3), checking only B gives bl = [3].
					ArrayList al = new ArrayList();
					asel.Text = "Select Investments to Download";
					DataTable invt = finance.Form1.FMain.dataSet1.Tables["Investments"];
					DataRow [] ir = invt.Select("","Name Asc");
					foreach(DataRow i in ir)
					{
						al.Add((int)i["InvID"]);
						asel.checkedListBox1.Items.Add(((string)i["Name"]) + " (" + i["Symbol"] + ")",true);
					}
					if(asel.ShowDialog() == DialogResult.OK)
					{
						ArrayList bl = new ArrayList();
						for(int k = 0; k < asel.checkedListBox1.CheckedIndices.Count; k++)
						{
							bl.Add((int)al[asel.checkedListBox1.CheckedIndices[k]]);
						}
						Downloader fd = new Downloader();
						fd.List = bl;
						fd.report = new DReport();
						fd.type = 1;        //Get archived price data
						// The main form shows a wait cursor only while the modal Downloader is
						// open.
						Form1.FMain.Cursor = Cursors.WaitCursor;
						fd.ShowDialog();
						Form1.FMain.Cursor = Cursors.Default;

						// The report is shown only if the download added entries to it. The list
						// is refilled in either case once the selection dialog returned OK.
						if(fd.report.rep1.Items.Count > 0)
						{
							fd.report.ShowDialog();
						}
						else
						{
							MessageBox.Show("No item updated!","Ralnoria");
						}
						FillPList();
					}
				}
			}
		}

		/// <summary>
		/// Only the first selected row is used. Rows without an InvID get the same message as an
		/// empty selection.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			if(PList.SelectedItems.Count == 0)
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			int id = -1;
			GLItem ti = (GLItem)PList.SelectedItems[0];	//Get first item
			if(ti.SubItems[7].Text.Trim() != "")
			{
				id = Int32.Parse(ti.SubItems[7].Text);
			}
			else
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			Stock fi = new Stock();
			fi.InvID = id;
			if(fi.ShowDialog() == DialogResult.OK)
			{
				FillPList();
			}
		}

		/// <summary>
		/// After confirmation, every transaction of the investment is removed through
		/// InvRegister.DeleteTrans before the investment row itself.
		/// </summary>
		private void button7_Click(object sender, System.EventArgs e)
		{
			if(PList.SelectedItems.Count == 0)
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			int id = -1;
			GLItem ti = (GLItem)PList.SelectedItems[0];	//Get first item
			if(ti.SubItems[7].Text.Trim() != "")
			{
				id = Int32.Parse(ti.SubItems[7].Text);
			}
			else
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}

			if(MessageBox.Show("Are you sure you want to delete the selected investment and all its transaction?","",MessageBoxButtons.YesNo,MessageBoxIcon.Question) != DialogResult.Yes)
			{
				return;
			}


			DataTable lt = finance.Form1.FMain.dataSet1.Tables["InvTrans"];

			DataRow [] rows = lt.Select("InvID=" + id.ToString());
			// DeleteTrans also removes each transaction's linked cash row and its price.
			foreach(DataRow jk in rows) InvRegister.DeleteTrans((int)jk["ITransID"]);

			rows = finance.Form1.FMain.dataSet1.Tables["Investments"].Select("InvID=" + id.ToString());
			// AccID is read before Delete, because ADO.NET does not allow reading fields of a row
			// in the Deleted state.
			int acc = (int)rows[0]["AccID"];
			foreach(DataRow jk in rows) jk.Delete();
			// AcceptChanges removes the deleted rows from the table at once. UpdateBal then
			// recomputes the owning account from what remains.
			finance.Form1.FMain.dataSet1.Tables["Investments"].AcceptChanges();	//Apply changes
			InvRegister.UpdateBal(acc);
			FillPList();
		}

		/// <summary>
		/// Shared by the list's DoubleClick and the "Display Register..." button. It acts on
		/// _current, the row last pressed with the left button, not on SelectedItems.
		/// </summary>
		private void GLItemDoubleClick(object sender, System.EventArgs e)
		{
			if(_current == null) return;
			if(_current.SubItems[7].Text.Trim() == "") return;
			int id = Int32.Parse(_current.SubItems[7].Text);
			DataTable it = finance.Form1.FMain.dataSet1.Tables["Investments"];
			DataTable at = finance.Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow [] ir = it.Select("InvID=" + id.ToString());
			// The investment may be gone from the dataset since the list was built; the lookup
			// returns early in that case.
			if(ir.Length == 0) return;
			ir = at.Select("AccID=" + ((int)ir[0]["AccID"]).ToString());
			int accn = (int)ir[0]["AccID"];
			string accname = (string)ir[0]["Name"];

			// Only one register window is kept, in Form1.FMain.ireg. Specific, CurrentAcct and
			// theAcctName are set before RegisterFill so the fill uses them. A new window becomes
			// an MDI child before Show, and an existing one is refilled, activated and maximized.
			if(Form1.FMain.ireg == null)
			{
				Form1.FMain.ireg = new InvRegister();
				Form1.FMain.ireg.Specific = id;	//specific for a certain investment
				Form1.FMain.ireg.MdiParent = Form1.FMain;
				Form1.FMain.ireg.CurrentAcct = accn;
	
				Form1.FMain.ireg.theAcctName = accname;
				Form1.FMain.ireg.RegisterFill();
				Form1.FMain.ireg.Show();
			}
			else
			{
				Form1.FMain.ireg.CurrentAcct = accn;
				Form1.FMain.ireg.theAcctName = accname;
				Form1.FMain.ireg.Specific = id;	//specific for a certain investment
				Form1.FMain.ireg.RegisterFill();
				Form1.FMain.ireg.Activate();
				Form1.FMain.ireg.WindowState = FormWindowState.Maximized;
			}
		}

		private void PList_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Right and middle presses leave _current unchanged.
			if(e.Button == MouseButtons.Left)
			{
				_current = PList.GetItemAt(e.X,e.Y);
			}
		}

		/// <summary>
		/// Rebuilds on every activation, so changes made in other windows appear when this form
		/// regains focus.
		/// </summary>
		private void Portfolio_Activated(object sender, System.EventArgs e)
		{
			FillPList();
		}

		/// <summary>
		/// Opens the price history for the first selected investment row. The list is not refilled
		/// afterwards.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			if(PList.SelectedItems.Count == 0)
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			int id = -1;
			GLItem ti = (GLItem)PList.SelectedItems[0];	//Get first item
			if(ti.SubItems[7].Text.Trim() != "")
			{
				id = Int32.Parse(ti.SubItems[7].Text);
			}
			else
			{
				MessageBox.Show("No investment has been selected!","",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			History fi = new History();
			fi.InvID = id;
			fi.ShowDialog();
		}
	}
}
