/*
 * Provides a modal dialog that creates or edits one transaction in the in-memory data set held by
 * Form1.FMain. A transaction is a withdrawal (type 0), a deposit (type 1), or a transfer stored as
 * two linked rows: type 2 leaves the From account and type 3 enters the To account. The caller
 * sets TransID (-1 for a new entry), AccID and AcctName before showing the form, and
 * TransDiag_Load then either seeds defaults or fills the controls from the stored row. The radio
 * buttons switch the layout and reload the category, payee or account lists, button1 gathers split
 * lines into spd through SplitForm, and the currency handlers keep exrate and the converted amount
 * in textBox1 current. button2_Click validates the input, writes the Transactions, SplitTable,
 * Payee and category rows, commits them with AcceptChanges and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using GlacialComponents.Controls;

namespace finance
{
	/// <summary>
	/// Summary description for TransDiag.
	/// </summary>
	public class TransDiag : System.Windows.Forms.Form
	{
		/// <summary>
		/// Split lines for the current transaction, each amount held as a positive value. Filled
		/// from SplitTable when an existing split is loaded, or from SplitForm, and written back as
		/// SplitTable rows on OK. Stays null until one of those sets it.
		/// </summary>
		private splitdata[] spd;
		public string AcctName;
		/// <summary>
		/// True when the transaction is saved as a split (SubID -5 with no single category).
		/// Cleared when a category list entry is picked or the Transfer option is chosen.
		/// </summary>
		bool Splitting;
		bool Transferring;
		/// <summary>
		/// Set by any key press other than Backspace, so the next comboBox3 text change runs
		/// autocomplete once; the text handler resets it.
		/// </summary>
		bool KeyTyped;
		/// <summary>
		/// -1 for a new transaction; otherwise the TransID of the Transactions row to edit. Must be
		/// set before the form loads.
		/// </summary>
		public int TransID;
		/// <summary>
		/// Account a withdrawal or deposit is booked to; LoadAccounts also preselects it as the
		/// From account.
		/// </summary>
		public int AccID;
		/// <summary>
		/// Factor that converts the From amount into the To currency. It is 0 until
		/// comboBox4_SelectedIndexChanged sets it, so textBox1 shows 0.00 until both accounts are
		/// chosen.
		/// </summary>
		decimal exrate;
		
		public System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.RadioButton radioButton2;
		public System.Windows.Forms.RadioButton radioButton3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBox3;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox textBox3;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.TextBox textBox4;
		private System.Windows.Forms.TextBox textBox5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.ComboBox comboBox4;
		private System.Windows.Forms.ComboBox comboBox2;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button button4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Adds Amount, negative for a debit, to the CurrBalance of the matching account; e.g. a
		/// balance of 100 with Amount -30 leaves 70. It assumes the account row exists.
		/// AcceptChanges commits every pending change in the Accounts table, not only this row.
		/// </summary>
		public void UpdateBalance(int pAccID, decimal Amount)
		{
			DataTable dt = Form1.FMain.dataSet1.Tables["Accounts"];
			
			DataRow[] d = dt.Select("AccID='"+ pAccID.ToString()+ "'");
			decimal balance = (decimal)d[0]["CurrBalance"];
			balance += Amount;
			d[0]["CurrBalance"] = balance;
			Form1.FMain.Modified = true;
			dt.AcceptChanges();
		}

		/// <summary>
		/// Rebuilds comboBox3 from the Category table in name order, each category followed by its
		/// subcategories as "Category : Sub" entries that carry both IDs. A category entry itself
		/// has SubID -1. The control is Sorted, so the final order comes from the display text.
		/// </summary>
		private void LoadCategories(int pType)
		{
			this.comboBox3.Items.Clear();
			DataRow [] d;
			d = Form1.FMain.dataSet1.Tables["Category"].Select("Type>'-1'", "Name ASC");
			string CatName;
			yawdata mydata;
			DataRow[] d2;
			foreach(DataRow dr in d)
			{
				CatName = (string)dr["Name"];
				mydata = new yawdata();
				mydata.Text = CatName.Trim();
				mydata.CatID = (int)dr["CatID"];
				mydata.SubID = -1;
				comboBox3.Items.Add(mydata);
				// Subcategories are matched by the parent CatID, so each entry added below takes
				// the category's ID.
				d2 = Form1.FMain.dataSet1.Tables["Subcats"].Select("CatID='"+ mydata.CatID.ToString()+ "'", "Name ASC");
				foreach(DataRow dr2 in d2)
				{
					mydata = new yawdata();
					mydata.CatID = (int)dr["CatID"];
					mydata.SubID = (int)dr2["SubID"];
					mydata.Text = CatName.Trim()+ " : "+ ((string)dr2["Name"]).Trim();
					comboBox3.Items.Add(mydata);
				}
			}
		}
		
		/// <summary>
		/// Replaces comboBox4's items with payee names as plain strings and makes the box editable,
		/// so a new payee can be typed; button2_Click adds unknown names to the Payee table.
		/// </summary>
		private void LoadPayees()
		{
			DataTable dt = Form1.FMain.dataSet1.Tables["Payee"];
			comboBox4.DropDownStyle = ComboBoxStyle.DropDown;
			this.comboBox4.Items.Clear();
			DataRow[] d;
			d = dt.Select("PayeeID>-1", "Name ASC");
			foreach(DataRow dr in d)
			{
				this.comboBox4.Items.Add((string)dr["Name"]);
			}
		}

		/// <summary>
		/// Fills both account lists from the Accounts table in name order, giving each list its own
		/// accdata objects. The entry matching AccID is preselected as From. Afterwards comboBox4
		/// holds accdata rather than payee strings, and the transfer code casts its items to
		/// accdata.
		/// </summary>
		private void LoadAccounts()
		{
			DataRow[] d;
			d = Form1.FMain.dataSet1.Tables["Accounts"].Select("", "Name ASC");
			this.comboBox4.Items.Clear();
			this.comboBox2.Items.Clear();
			accdata mid;
			foreach(DataRow dr in d)
			{
				mid = new accdata();
				mid.Text = (string)(dr)["Name"];
				mid.AccID = (int)(dr)["AccID"];
				mid.Currency = (int)(dr)["Currency"];
				this.comboBox4.Items.Add(mid);

				mid = new accdata();
				mid.Text = (string)(dr)["Name"];
				mid.AccID = (int)(dr)["AccID"];
				mid.Currency = (int)(dr)["Currency"];
				this.comboBox2.Items.Add(mid);
				if(mid.AccID == AccID)
				{
					this.comboBox2.SelectedItem = mid;
				}
			}
		}

		/// <summary>
		/// Starts with no exchange rate and with neither split nor transfer mode active.
		/// </summary>
		public TransDiag()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			exrate = 0;
			Splitting = false;
			Transferring = false;
			KeyTyped = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox3 = new System.Windows.Forms.ComboBox();
			this.button1 = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.textBox4 = new System.Windows.Forms.TextBox();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.comboBox4 = new System.Windows.Forms.ComboBox();
			this.comboBox2 = new System.Windows.Forms.ComboBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton1.Location = new System.Drawing.Point(56, 8);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(80, 16);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Withdrawal";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// radioButton2
			// 
			this.radioButton2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton2.Location = new System.Drawing.Point(224, 8);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(80, 16);
			this.radioButton2.TabIndex = 2;
			this.radioButton2.Text = "Transfer";
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// radioButton3
			// 
			this.radioButton3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton3.Location = new System.Drawing.Point(144, 8);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(63, 16);
			this.radioButton3.TabIndex = 1;
			this.radioButton3.Text = "Deposit";
			this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 41);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(56, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Account";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(9, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Type";
			this.label2.Click += new System.EventHandler(this.label2_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 74);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Payee";
			this.label3.Click += new System.EventHandler(this.label3_Click);
			// 
			// comboBox3
			// 
			this.comboBox3.Location = new System.Drawing.Point(56, 112);
			this.comboBox3.Name = "comboBox1";
			this.comboBox3.Size = new System.Drawing.Size(248, 21);
			this.comboBox3.Sorted = true;
			this.comboBox3.TabIndex = 5;
			this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
			this.comboBox3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBox3_KeyPress);
			this.comboBox3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBox3_KeyUp);
			this.comboBox3.TextChanged += new System.EventHandler(this.comboBox3_TextChanged);
			this.comboBox3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox3_KeyDown);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(304, 111);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(51, 23);
			this.button1.TabIndex = 6;
			this.button1.Text = "Split...";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 117);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 16);
			this.label4.TabIndex = 11;
			this.label4.Text = "Category";
			this.label4.Click += new System.EventHandler(this.label4_Click);
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 147);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 16);
			this.label5.TabIndex = 13;
			this.label5.Text = "Comment";
			this.label5.Click += new System.EventHandler(this.label5_Click);
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(56, 144);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(297, 20);
			this.textBox3.TabIndex = 7;
			this.textBox3.Text = "";
			this.textBox3.TextChanged += new System.EventHandler(this.textBox3_TextChanged);
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker1.Location = new System.Drawing.Point(464, 16);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(104, 20);
			this.dateTimePicker1.TabIndex = 8;
			// 
			// textBox4
			// 
			this.textBox4.Location = new System.Drawing.Point(464, 44);
			this.textBox4.Name = "textBox4";
			this.textBox4.Size = new System.Drawing.Size(100, 20);
			this.textBox4.TabIndex = 9;
			this.textBox4.Text = "";
			// 
			// textBox5
			// 
			this.textBox5.Location = new System.Drawing.Point(464, 73);
			this.textBox5.Name = "textBox5";
			this.textBox5.Size = new System.Drawing.Size(100, 20);
			this.textBox5.TabIndex = 10;
			this.textBox5.Text = "0.00";
			this.textBox5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox5.TextChanged += new System.EventHandler(this.textBox5_TextChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(408, 19);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(32, 16);
			this.label6.TabIndex = 17;
			this.label6.Text = "Date";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(408, 48);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(32, 16);
			this.label7.TabIndex = 18;
			this.label7.Text = "Num";
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(366, 75);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(90, 16);
			this.label8.TabIndex = 19;
			this.label8.Text = "Amount";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label8.Click += new System.EventHandler(this.label8_Click);
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(416, 184);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 14;
			this.button2.Text = "OK";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// button3
			// 
			this.button3.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(496, 184);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 23);
			this.button3.TabIndex = 15;
			this.button3.Text = "Cancel";
			// 
			// checkBox1
			// 
			this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox1.Location = new System.Drawing.Point(416, 152);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(104, 24);
			this.checkBox1.TabIndex = 12;
			this.checkBox1.Text = "Cleared";
			// 
			// comboBox4
			// 
			this.comboBox4.Location = new System.Drawing.Point(56, 72);
			this.comboBox4.Name = "comboBox4";
			this.comboBox4.Size = new System.Drawing.Size(297, 21);
			this.comboBox4.TabIndex = 4;
			this.comboBox4.SelectedIndexChanged += new System.EventHandler(this.comboBox4_SelectedIndexChanged);
			// 
			// comboBox2
			// 
			this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
			this.comboBox2.Enabled = false;
			this.comboBox2.Location = new System.Drawing.Point(56, 40);
			this.comboBox2.Name = "comboBox2";
			this.comboBox2.Size = new System.Drawing.Size(297, 21);
			this.comboBox2.TabIndex = 3;
			this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.comboBox4_SelectedIndexChanged);
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(368, 133);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(90, 16);
			this.label9.TabIndex = 49;
			this.label9.Text = "Amount";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label9.Visible = false;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(464, 131);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(100, 20);
			this.textBox1.TabIndex = 11;
			this.textBox1.Text = "0.00";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox1.Visible = false;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(381, 104);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(88, 23);
			this.label10.TabIndex = 50;
			this.label10.Text = "Exchange Rate:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label10.Visible = false;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(464, 104);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(100, 23);
			this.label11.TabIndex = 51;
			this.label11.Text = "label11";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label11.Visible = false;
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(312, 184);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(96, 23);
			this.button4.TabIndex = 13;
			this.button4.Text = "Exchange Rate...";
			this.button4.Visible = false;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// TransDiag
			// 
			this.AcceptButton = this.button2;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button3;
			this.ClientSize = new System.Drawing.Size(578, 216);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button4,
																		  this.label11,
																		  this.label10,
																		  this.label9,
																		  this.textBox1,
																		  this.comboBox2,
																		  this.comboBox3,
																		  this.comboBox4,
																		  this.checkBox1,
																		  this.button3,
																		  this.button2,
																		  this.label8,
																		  this.label7,
																		  this.label6,
																		  this.textBox5,
																		  this.textBox4,
																		  this.textBox3,
																		  this.dateTimePicker1,
																		  this.label5,
																		  this.label4,
																		  this.button1,
																		  this.label3,
																		  this.label2,
																		  this.label1,
																		  this.radioButton3,
																		  this.radioButton2,
																		  this.radioButton1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TransDiag";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Transaction";
			this.Load += new System.EventHandler(this.TransDiag_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs after the caller has set TransID, AccID and AcctName. A new entry takes the last
		/// used date and the withdrawal category list. An existing entry is read back from its
		/// Transactions row along one of three paths: transfer legs, split transactions or
		/// single-category entries.
		/// </summary>
		private void TransDiag_Load(object sender, System.EventArgs e)
		{
			if(TransID == -1)
			{
				this.dateTimePicker1.Value = Form1.FMain.LastTransDate;
				LoadCategories(0);
				LoadPayees();
				this.comboBox2.Text = AcctName;
			}
			else
			{

				DataTable dt = Form1.FMain.dataSet1.Tables["Transactions"];
				DataRow[] d = dt.Select("TransID='"+ TransID.ToString()+ "'");

				this.dateTimePicker1.Value = (DateTime)d[0]["Date"];
				// Amounts are stored signed, with withdrawals negative, so the dialog shows the
				// magnitude and button2_Click applies the sign again.
				textBox5.Text = Math.Abs((decimal)d[0]["Amount"]).ToString();
				textBox4.Text = (string)d[0]["Num"];
				textBox3.Text = (string)d[0]["Comment"];
				int state = (int)d[0]["State"];
				// State 1 marks the transaction as cleared.
				if(state == 1)
				{
					checkBox1.Checked = true;
				}
				int type = (int)d[0]["Type"];
				int acctid;
				int t;
				accdata d2, d3;
				int t2;
				// Types 2 and 3 are the two legs of a transfer; either leg can be opened, and the
				// form is rebuilt in the From/To layout.
				if(type > 1)
				{
					if(type == 2)
					{
						Transferring = true;
					
					}
					label1.Text = "From";
					label3.Text = "To";
					comboBox3.Enabled = false;
					comboBox4.DataSource = null;
					comboBox4.DropDownStyle = ComboBoxStyle.DropDownList;
					button1.Enabled = false;
					radioButton1.Enabled = false;
					// Checking Transfer raises radioButton2_CheckedChanged, which loads both
					// account lists; the searches below depend on those items being present.
					radioButton2.Checked = true;
					radioButton3.Enabled = false;

					// comboBox4 is the To account: on a type 3 row that is the row's own AccID,
					// and on a type 2 row it is TransAcct.
					if(type == 3)
					{
						acctid = (int)d[0]["AccID"];
					}
					else
					{
						acctid = (int)d[0]["TransAcct"];
					}
					for(t = 0; t < comboBox4.Items.Count; t++)
					{
						d2 = (accdata)comboBox4.Items[t];
						if(acctid == d2.AccID)
						{
							comboBox4.SelectedIndex = t;
							break;
						}
					}
					// comboBox2 is the From account, read from the opposite column.
					if(type == 3)
					{
						acctid = (int)d[0]["TransAcct"];
					}
					else
					{
						acctid = (int)d[0]["AccID"];
					}
					for(t2 = 0; t2 < comboBox2.Items.Count; t2++)
					{
						d3 = (accdata)comboBox2.Items[t2];
						if(acctid == d3.AccID)
						{
							comboBox2.SelectedIndex = t2;
							break;
						}
					}
					// Each amount is loaded from the leg that holds it: From from the type 2 row, To from
					// the type 3 row.
					DataRow[] link = dt.Select("TransID='"+ d[0]["TransLink"].ToString()+ "'");
					textBox5.Text = Math.Abs((decimal)(type == 2 ? d : link)[0]["Amount"]).ToString();
					// Set last because the selection and textBox5 handlers above recompute
					// textBox1 from the rate; this line puts the stored To amount back.
					textBox1.Text = Math.Abs((decimal)(type == 3 ? d : link)[0]["Amount"]).ToString("N");

					// Transfers have no payee or category, so the rest of the load is skipped.
					return;
				}
				if(type == 0)
				{
					radioButton1.Checked = true;
					LoadCategories(0);
				}
				else if( type == 1)
				{
					radioButton3.Checked = true;
					LoadCategories(1);
				}
				
				comboBox4.Text = (string)d[0]["Payee"];
				
				int catid = 0;
				// An edited split row stores CatID as DBNull, so catid stays 0 in that case.
				if (d[0]["CatID"] != System.Convert.DBNull)
					catid = (int)d[0]["CatID"];
				int subid = (int)d[0]["SubID"];

				// SubID -5 marks a split. Its lines live in SplitTable rows keyed by TransID and
				// are copied into spd as positive amounts for button1 to show.
				if(subid == -5)
				{
					this.comboBox3.Text = "SPLIT";
					Splitting = true;

					DataTable dt2 = Form1.FMain.dataSet1.Tables["SplitTable"];
					int transid = (int)d[0]["TransID"];
					DataRow[] d4 = dt2.Select("TransID='"+ transid.ToString()+ "'");
					this.spd = new splitdata[d4.Length];
					int t6 = 0;

					foreach(DataRow dr in d4)
					{
						splitdata sd = new splitdata();
						sd.Amount = (decimal)dr["Amount"];
						sd.Amount = Math.Abs(sd.Amount);
						this.spd.SetValue(sd, t6);	
						this.spd[t6].CatID = (int)dr["CatID"];
						this.spd[t6].SubID = (int)dr["SubID"];
						this.spd[t6].Text = (string)dr["Text"];
						this.spd[t6].description = (string)dr["description"];
						t6++;
					}
				}
				else
				{
					// Selects the list entry whose CatID and SubID both match; if none matches,
					// the category box stays empty.
					for(t = 0; t < comboBox3.Items.Count; t++)
					{
						yawdata d5 = (yawdata)comboBox3.Items[t];
						if(catid == d5.CatID && subid == d5.SubID)
						{
							comboBox3.SelectedIndex = t;
							break;
						}
					}
				}
				LoadPayees();
				comboBox2.Text = AcctName;
			}
		}

		private void textBox3_TextChanged(object sender, System.EventArgs e)
		{
			
		}

		private void label4_Click(object sender, System.EventArgs e)
		{
		
		}

		private void label5_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Withdrawal: clears any typed category and reloads the list.
		/// </summary>
		private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButton1.Checked)
			{
				comboBox3.Text = "";
				LoadCategories(0);
			}
		
		}

		/// <summary>
		/// Fires on both checking and unchecking, so it sets up the transfer layout and also
		/// restores the payee layout when another type is chosen.
		/// </summary>
		private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButton2.Checked)
			{
				label1.Text = "From";
				label3.Text = "To";
				//Lets alter the from list
				comboBox2.Enabled = true;
				comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
				comboBox3.Enabled = false;
				comboBox4.DataSource = null;
				comboBox4.DropDownStyle = ComboBoxStyle.DropDownList;

				LoadAccounts();
				button1.Enabled = false;
				// Split lines do not apply to transfers.
				Splitting = false;
				// Selecting the first To account raises comboBox4_SelectedIndexChanged, which
				// computes the rate and the converted amount.
				comboBox4.SelectedIndex = 0;
			}
			else
			{
				comboBox2.Enabled = false;							
				// Returns to the read-only single-account display showing AcctName.
				comboBox2.DropDownStyle = ComboBoxStyle.Simple;
				comboBox2.Text = AcctName;

				comboBox4.DropDownStyle = ComboBoxStyle.DropDown;
				
				label1.Text = "Account";
				label3.Text = "Payee";
				comboBox3.Enabled = true;
			
                // Replaces the accdata items with payee names.
                LoadPayees();
				comboBox2.Text = AcctName;
				button1.Enabled = true;
				// Resets the label that the currency handler may have changed to "Amount in ...".
				label8.Text = "Amount";
			}
		}

		/// <summary>
		/// Deposit: reloads the categories and clears the typed category.
		/// </summary>
		private void radioButton3_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioButton3.Checked)
			{
				LoadCategories(1);
				comboBox3.Text = "";
			}
		
		}

		/// <summary>
		/// Opens SplitForm preloaded with the current split lines and their running total; e.g.
		/// lines of 20 and 15 give a total of 35. On OK the form's total becomes the amount,
		/// Splitting is set, and spd is rebuilt from the list rows.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			SplitForm ninja = new SplitForm();

			//Lets calculate the total
			decimal total;
			total = new decimal(0);
			GLItem newitem;

			if(this.spd != null)
			{
				foreach(splitdata SD in spd)
				{
					newitem = new GLItem();
					// Indexes 1 to 4 hold the description, amount, CatID and SubID; the same
					// layout is parsed back after the dialog closes.
					newitem.SubItems.Add("");
					newitem.SubItems.Add("");
					newitem.SubItems.Add("");
					newitem.SubItems.Add("");
					newitem.SubItems.Add("");
					
					newitem.Text = SD.Text;
					newitem.SubItems[1].Text = SD.description;
					newitem.SubItems[2].Text = SD.Amount.ToString("N");
					total+=SD.Amount;
					newitem.SubItems[3].Text = SD.CatID.ToString();
					newitem.SubItems[4].Text = SD.SubID.ToString();
					ninja.splitview.Items.Add(newitem);
				}
			}
			ninja.total = total;
			
			if(this.radioButton1.Checked)
			{
				ninja.theType = 0;
			}
			else
			{
				ninja.theType = 1;
			}

			if(ninja.ShowDialog() == DialogResult.OK)
			{
				decimal totally = ninja.total;

				this.textBox5.Text = totally.ToString("N");

				Splitting = true;
				// This text is only a marker; button2_Click checks Splitting to decide whether to
				// save a split.
				comboBox3.Text = "Split";
				this.spd = new splitdata[ninja.splitview.Items.Count ];
				int q = 0;
				foreach(GlacialComponents.Controls.GLItem hymn in ninja.splitview.Items)
				{
					// Amounts were formatted with "N", and decimal.Parse accepts the group
					// separators that format adds.
					decimal tempass = decimal.Parse(hymn.SubItems[2].Text);
					splitdata ns = new splitdata();
					ns.Amount = tempass;
					this.spd.SetValue(ns, q);
					this.spd[q].CatID = int.Parse(hymn.SubItems[3].Text);
					this.spd[q].SubID = int.Parse(hymn.SubItems[4].Text);
					this.spd[q].Text = hymn.Text;
					this.spd[q].description = hymn.SubItems[1].Text;
					q++;
				}
			}

		}

		private void label2_Click(object sender, System.EventArgs e)
		{
		
		}

		private void label3_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Picking a list entry ends split mode; text typed without a selection leaves Splitting
		/// unchanged.
		/// </summary>
		private void comboBox3_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(comboBox3.SelectedIndex != -1)
			{
				Splitting = false;
			}
		}

		/// <summary>
		/// Resolves text such as "Food : Lunch" into IDs and creates rows as needed. The part
		/// before the first colon names the category, which is found by exact name or added with
		/// the given type. The trimmed rest names a subcategory, which is added as a new row.
		/// Without a colon, SubID stays -1. The code reads CatID and SubID from the new rows,
		/// relying on the tables to generate them.
		/// </summary>
		public static void InsertCategory(ref int CatID, ref int SubID, string Temp, int type)
		{
			SubID = -1;
			DataTable Cats = Form1.FMain.dataSet1.Tables["Category"];
			DataTable SubCats = Form1.FMain.dataSet1.Tables["Subcats"];
			bool sub = false;
			string Subber="";
			int subindex = Temp.IndexOf(':');
			if(subindex != -1)
			{
				Subber = Temp.Substring(subindex+1, Temp.Length - subindex-1);
				Subber = Subber.Trim();
				Temp = Temp.Substring(0, subindex);
				Temp = Temp.Trim();
				sub = true;
			}
			// Doubling single quotes keeps a name that contains an apostrophe valid in the Select
			// filter.
			DataRow[] d = Cats.Select("Name='"+ Temp.Replace("'", "''") + "'");
			if(d.Length > 0)
			{
				CatID = (int)d[0]["CatID"];
			}
			else
			{
				DataRow newrow = Cats.NewRow();
				newrow["Name"] = Temp;
				newrow["Type"] = type;
				newrow["Comment"] = "";
				Cats.Rows.Add(newrow);
				CatID = (int)newrow["CatID"];
			}

			if(sub == true)
			{
				DataRow subrow = SubCats.NewRow();
				subrow["Name"] = Subber;
				subrow["CatID"] = CatID;
				subrow["Comment"] = "";
				SubCats.Rows.Add(subrow);
				SubID = (int)subrow["SubID"];
				SubCats.AcceptChanges();
			}
			Cats.AcceptChanges();
		}

		/// <summary>
		/// Validates and saves the dialog. Amounts are parsed as magnitudes and then given a sign
		/// by type: withdrawals and outgoing transfers negative, deposits and incoming transfers
		/// positive. A FormatException from any parse lands in the catch at the end and leaves the
		/// dialog open.
		/// </summary>
		private void button2_Click(object sender, System.EventArgs e)
		{
			int type = 0;
			int cleared;
			
			if(this.checkBox1.Checked)
			{
				cleared = 1;
			}
			else
			{
				cleared = 0;
			}
			try
			{
				// The date is remembered for the next new transaction even if a later check stops
				// the save.
				Form1.FMain.LastTransDate = this.dateTimePicker1.Value;
				decimal myamt = new decimal(0);
				
				//Get the tables
				DataTable d2 = Form1.FMain.dataSet1.Tables["Payee"];
				DataTable dt = Form1.FMain.dataSet1.Tables["Accounts"];
				DataTable dtrans = Form1.FMain.dataSet1.Tables["Transactions"];
				decimal amt, trfamt;
				amt = Math.Abs(decimal.Parse(this.textBox5.Text));
				// textBox1 is parsed for every type, so its text must stay numeric even while it
				// is hidden.
				trfamt = Math.Abs(decimal.Parse(this.textBox1.Text));
				if(radioButton2.Checked)
				{
					//check both accounts are selected
					if(comboBox4.SelectedItem == null || comboBox2.SelectedItem == null)
					{
						MessageBox.Show("One or more  accounts not selected?", "Ralnoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}

					// Both lists are filled from the same sorted rows, so equal indexes mean the
					// same account.
					if(comboBox4.SelectedIndex == comboBox2.SelectedIndex)
					{
						MessageBox.Show("You can't transfer from one account to itself?", "Ralnoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}

					type = 2;
					accdata id = (accdata)comboBox4.SelectedItem;
					accdata ud = (accdata)comboBox2.SelectedItem;
					DataRow[] edit;
					int TransLinkID;
					// Editing a transfer deletes both existing legs, found through TransLink, and
					// writes new ones below.
					if(TransID != -1)
					{
						edit = dtrans.Select("TransID='"+ TransID.ToString()+ "'");
						TransLinkID = (int)edit[0]["TransLink"];
						edit[0].Delete();

						edit = dtrans.Select("TransID='"+ TransLinkID.ToString()+ "'");
						edit[0].Delete();
					}

					// The outgoing leg (type 2) is booked to the From account with the negated
					// amount, and its TransAcct points at the To account.
					DataRow newrow = dtrans.NewRow();
					newrow["AccID"] = ud.AccID;
					newrow["TransAcct"] = id.AccID;
					newrow["Payee"] = "Transfer To: "+ comboBox4.Text;
					newrow["Amount"] = -amt;
					newrow["Date"] = this.dateTimePicker1.Value;
					newrow["Type"] = type;
					newrow["Num"] = this.textBox4.Text;
					newrow["Comment"] = this.textBox3.Text;
					newrow["State"] = cleared;
					dtrans.Rows.Add(newrow);

					Form1.FMain.UpdateBalance(ud.AccID, -amt);

					//Transfer funds in
					DataRow newrow2 = dtrans.NewRow();

					newrow2["AccID"] = id.AccID;
					newrow2["TransAcct"] = ud.AccID;
					// Each leg stores the other's TransID in TransLink. The first leg can only be
					// linked after the second has been added and has an ID.
					newrow2["TransLink"] = (int)newrow["TransID"];
					newrow2["Payee"] = "Transfer From: "+ comboBox2.Text;
					// The incoming leg uses the converted amount from textBox1, so between two
					// currencies it can credit a different figure; e.g. 100 at rate 1.5 credits
					// 150.
					newrow2["Amount"] = trfamt;
					newrow2["Date"] = this.dateTimePicker1.Value;
					newrow2["Type"] = 3;
					newrow2["Num"] = this.textBox4.Text;
					newrow2["Comment"] = this.textBox3.Text;
					newrow2["State"] = cleared;

					dtrans.Rows.Add(newrow2);
					
					newrow["TransLink"] = (int)newrow2["TransID"];
					Form1.FMain.UpdateBalance(id.AccID, (trfamt));

				}
				else
				{
					//SUBCATEGORY STUFF HERE
					if(comboBox3.Text.Trim() == "" && Splitting == false)
					{
						MessageBox.Show("No category selected", "Ralnoria", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						return;
					}
					int CatID = 0;
					int SubID = 0;
					
					// Returns -1 when the text does not exactly match a list entry; a new category
					// is then created below.
					int damindex = comboBox3.FindStringExact(comboBox3.Text.Trim());

					if(radioButton1.Checked)
					{
						type = 0;//WARNING: Magic Numbers here.
						amt = -amt;

						//check we exist in the accounts datatable
						DataRow[] accs = dt.Select("AccID="+ AccID.ToString());
						//lets store the balances of the account
						myamt = (decimal)accs[0]["CurrBalance"];

						if(TransID != -1)
						{
							DataRow[] edit;
							edit = dtrans.Select("TransID='"+ TransID.ToString()+ "'");
							decimal oldtransamt = (decimal)edit[0]["Amount"];

							//Remove this amount from account total for careful calculation
							myamt -= oldtransamt;
						}
						// Asks only when the balance is positive before this transaction and would
						// fall to 0 or below. E.g. 70 with a new -80 gives -10 and prompts, while
						// a balance that is already 0 or negative never prompts.
						if(myamt+amt < 0 || myamt+amt == 0)
						{
							if(myamt > 0)
							{
								if(MessageBox.Show(
									"Adding this transaction would lead to a balance of 0 or less in the selected account. Do you want to continue?",
									"Ralnoria",
									System.Windows.Forms.MessageBoxButtons.YesNo,
									System.Windows.Forms.MessageBoxIcon.Question) != DialogResult.Yes)
								{
									return;
								}
							}
						}
					}
					else if(radioButton3.Checked)
					{
						type = 1;
					}
			
					if(damindex == -1 && Splitting == false)
					{
						string temper = comboBox3.Text.Trim();
						// Creates the category, plus a subcategory after any colon, from the typed
						// text and fills CatID and SubID.
						InsertCategory(ref CatID, ref SubID, temper, type);
					}
					//lets check if this payee exists in the table

					comboBox4.Text = comboBox4.Text.Trim();
					
					DataRow[] d5 = d2.Select("Name ='"+ comboBox4.Text.Replace("'", "''") + "'");
					int Payee = -1;
					// A new non-empty payee name is added to the Payee table; an empty name saves
					// PayeeID -1.
					if(d5.Length == 0 && comboBox4.Text != "")
					{
						DataRow dr2 = d2.NewRow();
						dr2["Name"] = comboBox4.Text;
						dr2["Address"] = "";
						dr2["Notes"] = "";
						dr2["Phone"] = "";
						d2.Rows.Add(dr2);
						Payee = (int)dr2["PayeeID"];
					}
					else if(d5.Length == 0)
					{
						Payee = -1;
					}
					else if(d5[0]["PayeeID"] != System.Convert.DBNull)
					{
						Payee = (int)d5[0]["PayeeID"];
					}
					else
					{
						Payee = -1;
					}
					// Splits use CatID -1 and SubID -5. Otherwise a matched list entry supplies
					// its IDs, and newly typed categories keep the IDs that InsertCategory
					// returned.
					if(Splitting == true)
					{
						//lets split
						CatID = -1;
						SubID = -5;
					}
					else if(Splitting == false && damindex != -1)
					{
						yawdata mydata = (yawdata)comboBox3.Items[damindex];
						CatID = mydata.CatID;
						SubID = mydata.SubID;
					}

					if(TransID == -1)
					{
						DataRow newrow = dtrans.NewRow();
						newrow["AccID"] = AccID;
						// A new split row leaves CatID unset and marks itself with SubID -5.
						if(Splitting == true)
						{
							newrow["SubID"] = -5;
						}
						else
						{
							newrow["CatID"] = CatID;
							newrow["SubID"] = SubID;
						}
						newrow["PayeeID"] = Payee;
						newrow["Payee"] = comboBox4.Text;
						newrow["Amount"] = amt;
						newrow["Date"] = this.dateTimePicker1.Value;
						newrow["Type"] = type;
						newrow["Num"] = this.textBox4.Text;
						newrow["Comment"] = this.textBox3.Text;
						newrow["State"] = cleared;
						dtrans.Rows.Add(newrow);

						//Update Relevant Budget Totals..
						//First with the main catid, and subid..
						if(Splitting == false)
							BudgetScreen.CheckNotify(CatID, SubID, dateTimePicker1.Value);

						// Each split line becomes a SplitTable row keyed to the new TransID,
						// signed like its parent, and notifies the budget for its own category.
						if(Splitting == true)
						{

							DataTable splitdt = Form1.FMain.dataSet1.Tables["SplitTable"];
							int transuid = (int)newrow["TransID"];
							if(spd != null)
							{
								foreach(splitdata sd in spd)
								{
									DataRow nr = splitdt.NewRow();
									nr["Description"] = sd.description;
									nr["CatID"] = sd.CatID;
									nr["SubID"] = sd.SubID;
									nr["TransID"] = transuid;
									nr["Text"] = sd.Text;
									if(radioButton1.Checked == true)
									{
										nr["Amount"] = -sd.Amount;
									}
									else
									{
										nr["Amount"] = sd.Amount;
									}
									splitdt.Rows.Add(nr);
									BudgetScreen.CheckNotify(sd.CatID, sd.SubID, dateTimePicker1.Value);
								}
							}
							splitdt.AcceptChanges();
						}
					}
					else
					{
						// Existing split rows for this transaction are deleted before the row is
						// updated. A split is therefore rewritten whole, and a former split that
						// becomes a single-category entry loses its lines.
						DataTable splitdt = Form1.FMain.dataSet1.Tables["SplitTable"];
						DataRow[] edit = dtrans.Select("TransID='"+ TransID.ToString()+ "'");
						int transuid = (int)edit[0]["TransID"];
						
						//lets delete the rows that have it as a parent
						DataRow[] delrows = splitdt.Select("TransID='"+ transuid.ToString()+ "'");
						foreach(DataRow delrow in delrows)
						{
							delrow.Delete();
						}

						if(Splitting == false)
						{
							edit[0]["CatID"] = CatID;
							edit[0]["SubID"] = SubID;
						}
						else
						{
							// An edited split sets CatID to DBNull and Flag to 1; the load code
							// reads a DBNull CatID as 0.
							edit[0]["SubID"] = -5;
							edit[0]["CatID"] = System.Convert.DBNull;
							edit[0]["Flag"] = 1;
						}
						edit[0]["PayeeID"] = Payee;
						// Clearing TransAcct removes any transfer account reference from the row.
						edit[0]["TransAcct"] = System.Convert.DBNull;
						edit[0]["Payee"] = comboBox4.Text;
						edit[0]["Amount"] = amt;
						edit[0]["Date"] = dateTimePicker1.Value;
						edit[0]["Type"] = type;
						edit[0]["Num"] = this.textBox4.Text;
						edit[0]["Comment"] = this.textBox3.Text;
						edit[0]["State"] = cleared;

						//Update Relevant Budget Totals..
						//First with the main catid, and subid..
						if(Splitting == false)
							BudgetScreen.CheckNotify(CatID, SubID, dateTimePicker1.Value);

						if(Splitting == true)
						{
							// Commits the deletions above before the new lines are added.
							splitdt.AcceptChanges();
							if(spd != null)
							{
								foreach(splitdata sd in spd)
								{
									DataRow nr = splitdt.NewRow();
									nr["Description"] = sd.description;
									nr["CatID"] = sd.CatID;
									nr["SubID"] = sd.SubID;
									nr["TransID"] = transuid;
									nr["Text"] = sd.Text;
									if(radioButton1.Checked == true)
									{
										nr["Amount"] = -sd.Amount;
									}
									else
									{
										nr["Amount"] = sd.Amount;
									}
									splitdt.Rows.Add(nr);
									BudgetScreen.CheckNotify(sd.CatID, sd.SubID, dateTimePicker1.Value);
								}
							}
							splitdt.AcceptChanges();
						}
					}
				}
				
				// Commits new payees and transactions in memory and flags the data as modified;
				// setting DialogResult closes the modal dialog.
				d2.AcceptChanges(); //for any new payees
				dtrans.AcceptChanges();
				Form1.FMain.Modified = true;
				this.DialogResult = DialogResult.OK;
			}
			catch (System.FormatException)
			{
				System.Windows.Forms.MessageBox.Show("Invalid number", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Backspace (char 8) does not set KeyTyped, so deleting text never triggers autocomplete.
		/// </summary>
		private void comboBox3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar != (char)8)
			{
				KeyTyped = true;
			}
		}

		private void comboBox3_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			
		}

		private void comboBox3_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		
		}

		/// <summary>
		/// Autocompletes the typed category. It finds the first item that starts with the text,
		/// appends that item's remaining characters and selects them, so further typing overwrites
		/// them. E.g. typing "fo" with the item "Food" shows "food" with "od" selected; the typed
		/// part is lowercased and loses leading spaces.
		/// </summary>
		private void comboBox3_TextChanged(object sender, System.EventArgs e)
		{
			if (KeyTyped == true)
			{
				string Temp = comboBox3.Text;
				string s;
				s = Temp.TrimStart(' ');
				s = s.ToLower();
				if (s == "")
				{
					return;
				}
				int index = -1;
				string sub = "";
				index = comboBox3.FindString(s);
				if (index != -1)
				{
					string ha = this.comboBox3.Items[index].ToString();
					sub = ha.Substring(s.Length, ha.Length - s.Length);
					comboBox3.BeginUpdate();
					comboBox3.Text = s + sub;
					comboBox3.EndUpdate();
					comboBox3.SelectionStart = s.Length;
					comboBox3.SelectionLength = ha.Length;
				}
				// Cleared so that only the change caused by a key press is completed.
				KeyTyped = false;
			}
		}

		/// <summary>
		/// Handles selection changes in both account lists. Once both hold accounts it compares
		/// their currencies. Equal currencies hide the conversion controls and set the rate to 1.
		/// Different currencies show the controls and take exrate from FExRate.GetRate; when
		/// neither currency is the base, the two rates are divided, e.g. rates of 2 and 3 give 1.5.
		/// </summary>
		private void comboBox4_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			accdata id = comboBox2.SelectedItem as accdata;
			// Returns while either list is empty or holds payee strings, as after LoadPayees,
			// because the as-cast then gives null.
			if(id == null)
				return;
			int c1 = id.Currency;

			id = comboBox4.SelectedItem as accdata;
			if(id == null)
				return;
			int c2 = id.Currency;

			//Same Currency
			if(c1 == c2)
			{
				label9.Visible = false;
				label10.Visible = false;
				label11.Visible = false;
				textBox1.Visible = false;
				button4.Visible = false;
				exrate = 1;
			}
			else
			{
				DataTable currs = Form1.FMain.dataSet1.Tables["Currency"];
				DataRow[] d1 = currs.Select("CurrID="+ c1.ToString());
				DataRow[] d2 = currs.Select("CurrID="+ c2.ToString());

				label9.Text = "Amount in "+ (string)d2[0]["Code"]+ "";
				label8.Text = "Amount in "+ (string)d1[0]["Code"]+ "";

				label9.Visible = true;
				label10.Visible = true;
				label11.Visible = true;
				textBox1.Visible = true;
				button4.Visible = true;

				//check if base is involved
				if(c1 != Form1.FMain.BaseID && c2 != Form1.FMain.BaseID)
				{
					exrate = 0;
					decimal c1temp = exrate = FExRate.GetRate(1, c1);
					decimal c2temp = exrate = FExRate.GetRate(1, c2);
					// If c1's rate is 0 the division is skipped, and exrate keeps c2's rate from
					// the chained assignment above.
					if(c1temp != 0)
					{
						exrate = c2temp / c1temp;
					}
				}
				else if(c1 == Form1.FMain.BaseID)
				{
					exrate = FExRate.GetRate(1, c2);
				}
				else if(c2 == Form1.FMain.BaseID)
				{
					exrate = FExRate.GetRate(0, c1);
				}
				// Only the label is rounded to six places; conversions use the full rate.
				decimal round = Math.Round(exrate, 6);
				label11.Text = round.ToString();
			}
			// This converts the From amount into the To currency. With the same currency the rate
			// is 1. An empty or invalid amount converts as 0, and OK reports it.
			decimal amt;
			decimal.TryParse(textBox5.Text, out amt);
			amt = amt * exrate;
			textBox1.Text = amt.ToString("N");
			
		}

		/// <summary>
		/// Recomputes the converted amount whenever the From amount changes; e.g. 100 at rate 1.5
		/// shows 150.00. An empty box leaves textBox1 unchanged, and an invalid entry shows an
		/// error and converts as 0.
		/// </summary>
		private void textBox5_TextChanged(object sender, System.EventArgs e)
		{
			//Format the second one..
			decimal bigamt = new decimal(0);
			try
			{
				if(textBox5.Text.Trim() == "")
				{
					return;
				}
				bigamt = decimal.Parse(textBox5.Text);
			}
			catch(System.FormatException)
			{
				System.Windows.Forms.MessageBox.Show("Invalid number", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			bigamt = bigamt * exrate;	
			textBox1.Text = bigamt.ToString("N");
		}

		/// <summary>
		/// When the rate dialog returns OK, runs both handlers again so the shown rate and the
		/// converted amount reflect any change.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
		{
			FExRate fe = new FExRate();
			if(fe.ShowDialog() == DialogResult.OK)
			{
				//refresh live
				comboBox4_SelectedIndexChanged(sender, e);
				textBox5_TextChanged(sender, e);
			}
		}

		private void label8_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}
