/*
 * Lets the user reconcile one account against a bank statement. On load, the account's
 * transactions with State below 2 are split by the sign of Amount into a withdrawals list and a
 * deposits list. Checking or unchecking an item moves its amount out of or back into the uncleared
 * totals, and UpdateTotals recomputes the difference. OK may add an adjustment row, then MarkEach
 * sets every checked transaction's State to 2.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using GlacialComponents.Controls;
namespace finance
{
	public class Balance : System.Windows.Forms.Form
	{
		/// <summary>
		/// Account id matched against AccID in both load queries; written to AccID on any
		/// adjustment row.
		/// </summary>
		public int Acct;
		public string theAcctName;
		/// <summary>
		/// Running totals of unchecked withdrawals and deposits; myBalance is not assigned in this
		/// class but is read as the register balance.
		/// </summary>
		public decimal UWithdrawals,UDeposits,myBalance;
		
		/// <summary>
		/// Finds each checked item's row through the TransID held in the hidden fifth column, sets
		/// its State to 2 so later loads skip it, then commits all pending table changes.
		/// </summary>
		public void MarkEach()
		{
			System.Data.DataTable reg = Form1.FMain.dataSet1.Tables["Transactions"];
			int s=0;
			foreach(GLItem item in withdrawalsList.Items)
			{
				if(item.SubItems[0].Checked==true)
				{
					s=int.Parse(item.SubItems[4].Text);
					System.Data.DataRow[] r = reg.Select("TransID="+"'"+s.ToString()+"'"); //select the transaction
					r[0]["State"]=2;
				}
			}
			foreach(GLItem item in depositsList.Items)
			{
				if(item.SubItems[0].Checked==true)
				{
					s=int.Parse(item.SubItems[4].Text);
					System.Data.DataRow[] r = reg.Select("TransID="+"'"+s.ToString()+"'"); //select the transaction
					r[0]["State"]=2;
				}
			}
			reg.AcceptChanges();
		}
		
		/// <summary>
		/// The difference is statement + deposits in transit − uncleared withdrawals − register;
		/// for example 1000 + 200 − 50 − 1150 = 0.
		/// </summary>
		public void UpdateTotals()
		{
			unclearedWithdrawalsValueLabel.Text=UWithdrawals.ToString("N");
			depositsInTransitValueLabel.Text=UDeposits.ToString("N");
			registerBalanceValueLabel.Text=myBalance.ToString("N");
			decimal m=0;
			try{m=decimal.Parse(statementBalanceTextBox.Text);}
			catch(System.FormatException)
			{
				MessageBox.Show("Invalid number","Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				// Setting Text raises TextChanged, which runs UpdateTotals again with the reset
				// value, while this call goes on with m still 0.
				statementBalanceTextBox.Text="0.00";
			}
			m+=UDeposits-UWithdrawals-myBalance;
			differenceValueLabel.Text=m.ToString("N");
		}

		public Balance()
		{

			InitializeComponent();

			// Totals start at zero because Balance_Load adds to them with +=.
			UDeposits=UWithdrawals=0;

		}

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

		private void InitializeComponent()
		{
			GLColumn wNumColumn = new GLColumn ();
			GLColumn wDateColumn = new GLColumn ();
			GLColumn wPayeeColumn = new GLColumn ();
			GLColumn wAmountColumn = new GLColumn ();
			GLColumn wIdColumn = new GLColumn ();
			GLColumn dNumColumn = new GLColumn ();
			GLColumn dDateColumn = new GLColumn ();
			GLColumn dPayeeColumn = new GLColumn ();
			GLColumn dAmountColumn = new GLColumn ();
			GLColumn dIdColumn = new GLColumn ();
			checkAllButton = new System.Windows.Forms.Button();
			uncheckAllButton = new System.Windows.Forms.Button();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			newButton = new System.Windows.Forms.Button();
			statementBalanceTextBox = new System.Windows.Forms.TextBox();
			statementBalanceLabel = new System.Windows.Forms.Label();
			unclearedWithdrawalsValueLabel = new System.Windows.Forms.Label();
			depositsInTransitValueLabel = new System.Windows.Forms.Label();
			registerBalanceValueLabel = new System.Windows.Forms.Label();
			separatorLine = new SteepValley.Windows.Forms.XPLine();
			differenceValueLabel = new System.Windows.Forms.Label();
			differenceLabel = new System.Windows.Forms.Label();
			registerBalanceLabel = new System.Windows.Forms.Label();
			depositsInTransitLabel = new System.Windows.Forms.Label();
			unclearedWithdrawalsLabel = new System.Windows.Forms.Label();
			withdrawalsPane = new SteepValley.Windows.Forms.XPCaptionPane();
			withdrawalsList = new GlacialComponents.Controls.GlacialList ();
			depositsPane = new SteepValley.Windows.Forms.XPCaptionPane();
			depositsList = new GlacialComponents.Controls.GlacialList ();
			withdrawalsPane.SuspendLayout();
			depositsPane.SuspendLayout();
			SuspendLayout();
			// 
			// checkAllButton
			// 
			checkAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			checkAllButton.Location = new System.Drawing.Point(168, 403);
			checkAllButton.Name = "button1";
			checkAllButton.Size = new System.Drawing.Size(75, 23);
			checkAllButton.TabIndex = 5;
			checkAllButton.Text = "Check All";
			checkAllButton.Click += new EventHandler (checkAllButton_Click);
			// 
			// uncheckAllButton
			// 
			uncheckAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			uncheckAllButton.Location = new System.Drawing.Point(247, 403);
			uncheckAllButton.Name = "button2";
			uncheckAllButton.Size = new System.Drawing.Size(75, 23);
			uncheckAllButton.TabIndex = 6;
			uncheckAllButton.Text = "Uncheck all";
			uncheckAllButton.Click += new EventHandler (uncheckAllButton_Click);
			// 
			// okButton
			// 
			okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			okButton.Location = new System.Drawing.Point(11, 403);
			okButton.Name = "button3";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 3;
			okButton.Text = "OK";
			okButton.Click += new EventHandler (okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			cancelButton.Location = new System.Drawing.Point(89, 403);
			cancelButton.Name = "button4";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 4;
			cancelButton.Text = "Cancel";
			// 
			// newButton
			// 
			newButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			newButton.Location = new System.Drawing.Point(327, 402);
			newButton.Name = "button5";
			newButton.Size = new System.Drawing.Size(75, 23);
			newButton.TabIndex = 7;
			newButton.Text = "New...";
			newButton.Visible = false;
			newButton.Click += new EventHandler (newButton_Click);
			// 
			// statementBalanceTextBox
			// 
			statementBalanceTextBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			statementBalanceTextBox.Location = new System.Drawing.Point(460, 272);
			statementBalanceTextBox.Name = "textBox1";
			statementBalanceTextBox.Size = new System.Drawing.Size(100, 20);
			statementBalanceTextBox.TabIndex = 2;
			statementBalanceTextBox.Text = "0.00";
			statementBalanceTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			statementBalanceTextBox.TextChanged += new EventHandler (statementBalanceTextBox_TextChanged);
			// 
			// statementBalanceLabel
			// 
			statementBalanceLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			statementBalanceLabel.Location = new System.Drawing.Point(315, 275);
			statementBalanceLabel.Name = "label1";
			statementBalanceLabel.Size = new System.Drawing.Size(143, 16);
			statementBalanceLabel.TabIndex = 9;
			statementBalanceLabel.Text = "Statement Ending  Balance";
			statementBalanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// unclearedWithdrawalsValueLabel
			// 
			unclearedWithdrawalsValueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			unclearedWithdrawalsValueLabel.Location = new System.Drawing.Point(464, 296);
			unclearedWithdrawalsValueLabel.Name = "label2";
			unclearedWithdrawalsValueLabel.Size = new System.Drawing.Size(100, 16);
			unclearedWithdrawalsValueLabel.TabIndex = 10;
			unclearedWithdrawalsValueLabel.Text = "0.00";
			unclearedWithdrawalsValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// depositsInTransitValueLabel
			// 
			depositsInTransitValueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			depositsInTransitValueLabel.Location = new System.Drawing.Point(464, 312);
			depositsInTransitValueLabel.Name = "label3";
			depositsInTransitValueLabel.Size = new System.Drawing.Size(100, 16);
			depositsInTransitValueLabel.TabIndex = 11;
			depositsInTransitValueLabel.Text = "0.00";
			depositsInTransitValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// registerBalanceValueLabel
			// 
			registerBalanceValueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			registerBalanceValueLabel.Location = new System.Drawing.Point(464, 328);
			registerBalanceValueLabel.Name = "label4";
			registerBalanceValueLabel.Size = new System.Drawing.Size(100, 16);
			registerBalanceValueLabel.TabIndex = 12;
			registerBalanceValueLabel.Text = "0.00";
			registerBalanceValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// separatorLine
			// 
			separatorLine.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			separatorLine.BackColor = System.Drawing.SystemColors.Control;
			separatorLine.Location = new System.Drawing.Point(304, 348);
			separatorLine.Name = "xpLine1";
			separatorLine.Size = new System.Drawing.Size(256, 8);
			separatorLine.TabIndex = 13;
			// 
			// differenceValueLabel
			// 
			differenceValueLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			differenceValueLabel.Location = new System.Drawing.Point(464, 360);
			differenceValueLabel.Name = "label5";
			differenceValueLabel.Size = new System.Drawing.Size(100, 16);
			differenceValueLabel.TabIndex = 14;
			differenceValueLabel.Text = "0.00";
			differenceValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// differenceLabel
			// 
			differenceLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			differenceLabel.Location = new System.Drawing.Point(312, 360);
			differenceLabel.Name = "label6";
			differenceLabel.Size = new System.Drawing.Size(136, 16);
			differenceLabel.TabIndex = 18;
			differenceLabel.Text = "Unreconciled difference=";
			differenceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// registerBalanceLabel
			// 
			registerBalanceLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			registerBalanceLabel.Location = new System.Drawing.Point(344, 328);
			registerBalanceLabel.Name = "label7";
			registerBalanceLabel.Size = new System.Drawing.Size(110, 16);
			registerBalanceLabel.TabIndex = 17;
			registerBalanceLabel.Text = "Register Balance -";
			registerBalanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// depositsInTransitLabel
			// 
			depositsInTransitLabel.Location = new System.Drawing.Point(343, 312);
			depositsInTransitLabel.Name = "label8";
			depositsInTransitLabel.Size = new System.Drawing.Size(110, 16);
			depositsInTransitLabel.TabIndex = 16;
			depositsInTransitLabel.Text = "Deposits in Transit +";
			depositsInTransitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// unclearedWithdrawalsLabel
			// 
			unclearedWithdrawalsLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			unclearedWithdrawalsLabel.Location = new System.Drawing.Point(320, 296);
			unclearedWithdrawalsLabel.Name = "label9";
			unclearedWithdrawalsLabel.Size = new System.Drawing.Size(128, 16);
			unclearedWithdrawalsLabel.TabIndex = 15;
			unclearedWithdrawalsLabel.Text = "Uncleared Withdrawals -";
			unclearedWithdrawalsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// withdrawalsPane
			// 
			withdrawalsPane.CaptionControl.Dock = System.Windows.Forms.DockStyle.Top;
			withdrawalsPane.CaptionControl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			withdrawalsPane.CaptionControl.Location = new System.Drawing.Point(1, 1);
			withdrawalsPane.CaptionControl.Name = "caption";
			withdrawalsPane.CaptionControl.Size = new System.Drawing.Size(568, 20);
			withdrawalsPane.CaptionControl.TabIndex = 0;
			withdrawalsPane.CaptionControl.Text = "Checks/withdrawals";
			withdrawalsPane.CaptionText = "Checks/withdrawals";
			withdrawalsPane.Controls.Add(withdrawalsList);
			withdrawalsPane.Dock = System.Windows.Forms.DockStyle.Top;
			withdrawalsPane.Location = new System.Drawing.Point(0, 0);
			withdrawalsPane.Name = "xpCaptionPane1";
			withdrawalsPane.Padding = new System.Windows.Forms.Padding(1);
			withdrawalsPane.Size = new System.Drawing.Size(570, 120);
			withdrawalsPane.TabIndex = 19;
			// 
			// withdrawalsList
			// 
			withdrawalsList.AutoHeight = false;
			withdrawalsList.BackColor = System.Drawing.SystemColors.Window;
			wNumColumn.CheckBoxes = true;
			wNumColumn.Name = "Column1";
			wNumColumn.Text = "Num";
			wDateColumn.Name = "Column5";
			wDateColumn.Text = "Date";
			wPayeeColumn.Name = "Column2";
			wPayeeColumn.Text = "Payee";
			wPayeeColumn.Width = 240;
			wAmountColumn.Name = "Column4";
			wAmountColumn.Text = "Amount";
			wAmountColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			wIdColumn.Name = "Column7";
			wIdColumn.Text = "Column";
			wIdColumn.Visible = false;
			wIdColumn.Width = 0;
			 
			withdrawalsList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
						wNumColumn,
						wDateColumn,
						wPayeeColumn,
						wAmountColumn,
						wIdColumn});
			withdrawalsList.Dock = System.Windows.Forms.DockStyle.Fill;
			withdrawalsList.GridTypes = ((GlacialComponents.Controls.GLGridTypes)(0));
			withdrawalsList.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			withdrawalsList.ImageList = null;
			withdrawalsList.ItemHeight = 27;
			withdrawalsList.Location = new System.Drawing.Point(1, 21);
			withdrawalsList.Name = "wview";
			withdrawalsList.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			withdrawalsList.SelectionColor = System.Drawing.SystemColors.Highlight;
			withdrawalsList.Size = new System.Drawing.Size(568, 98);
			withdrawalsList.TabIndex = 0;
			withdrawalsList.Text = "glacialList1";
			withdrawalsList.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			withdrawalsList.ItemChangedEvent += new GlacialComponents.Controls.GLChangedEventHandler (withdrawalsList_ItemChanged);
			// 
			// depositsPane
			// 
			depositsPane.CaptionControl.Dock = System.Windows.Forms.DockStyle.Top;
			depositsPane.CaptionControl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			depositsPane.CaptionControl.Location = new System.Drawing.Point(1, 1);
			depositsPane.CaptionControl.Name = "caption";
			depositsPane.CaptionControl.Size = new System.Drawing.Size(568, 20);
			depositsPane.CaptionControl.TabIndex = 0;
			depositsPane.CaptionControl.Text = "Deposits";
			depositsPane.CaptionText = "Deposits";
			depositsPane.Controls.Add(depositsList);
			depositsPane.Dock = System.Windows.Forms.DockStyle.Top;
			depositsPane.Location = new System.Drawing.Point(0, 120);
			depositsPane.Name = "xpCaptionPane2";
			depositsPane.Padding = new System.Windows.Forms.Padding(1);
			depositsPane.Size = new System.Drawing.Size(570, 144);
			depositsPane.TabIndex = 20;
			// 
			// depositsList
			// 
			depositsList.AutoHeight = false;
			depositsList.BackColor = System.Drawing.SystemColors.Window;
			dNumColumn.CheckBoxes = true;
			dNumColumn.Name = "Column1";
			dNumColumn.Text = "Num";
			dDateColumn.Name = "Column6";
			dDateColumn.Text = "Date";
			dPayeeColumn.Name = "Column2";
			dPayeeColumn.Text = "Payee";
			dPayeeColumn.Width = 240;
			dAmountColumn.Name = "Column4";
			dAmountColumn.Text = "Amount";
			dAmountColumn.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			dIdColumn.Name = "Column8";
			dIdColumn.Text = "Column";
			dIdColumn.Visible = false;
			dIdColumn.Width = 0;
			depositsList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
						dNumColumn,
						dDateColumn,
						dPayeeColumn,
						dAmountColumn,
						dIdColumn});
			depositsList.Dock = System.Windows.Forms.DockStyle.Fill;
			depositsList.GridTypes = ((GlacialComponents.Controls.GLGridTypes)(0));
			depositsList.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			depositsList.ImageList = null;
			depositsList.ItemHeight = 27;
			depositsList.ItemWordWrap = true;
			depositsList.Location = new System.Drawing.Point(1, 21);
			depositsList.Name = "dview";
			depositsList.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			depositsList.SelectionColor = System.Drawing.SystemColors.Highlight;
			depositsList.Size = new System.Drawing.Size(568, 122);
			depositsList.TabIndex = 1;
			depositsList.Text = "glacialList2";
			depositsList.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			depositsList.ItemChangedEvent += new GlacialComponents.Controls.GLChangedEventHandler (depositsList_ItemChanged);
			// 
			// Balance
			// 
			AcceptButton = okButton;
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			CancelButton = cancelButton;
			ClientSize = new System.Drawing.Size(570, 432);
			Controls.Add(depositsPane);
			Controls.Add(withdrawalsPane);
			Controls.Add(differenceLabel);
			Controls.Add(registerBalanceLabel);
			Controls.Add(depositsInTransitLabel);
			Controls.Add(unclearedWithdrawalsLabel);
			Controls.Add(differenceValueLabel);
			Controls.Add(separatorLine);
			Controls.Add(registerBalanceValueLabel);
			Controls.Add(depositsInTransitValueLabel);
			Controls.Add(unclearedWithdrawalsValueLabel);
			Controls.Add(statementBalanceLabel);
			Controls.Add(statementBalanceTextBox);
			Controls.Add(newButton);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			Controls.Add(uncheckAllButton);
			Controls.Add(checkAllButton);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Balance";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Balance Account";
			Load += new EventHandler (Balance_Load);
			withdrawalsPane.ResumeLayout(false);
			depositsPane.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();

		}

		private void Balance_Load(object sender, EventArgs e)
		{
			DataTable reg = Form1.FMain.dataSet1.Tables["Transactions"];
			// Rows whose FLAG is 10 are skipped; rows with Amount of zero or less are withdrawals,
			// sorted by date.
			DataRow[] ra = reg.Select("AccID="+"'"+Acct.ToString()+"' AND State<'2' AND Amount<='0' AND FLAG<>10","Date ASC");
			foreach(DataRow row in ra)
			{
				GLItem r = new GLItem();
				decimal m=(decimal)row["Amount"];
				m=Math.Abs(m);
				int state=(int)row["State"];
				// Items already in State 1 start checked and stay out of the uncleared total, so a
				// later uncheck can add them back.
				if(state==1)
				{
					r.SubItems[0].Checked=true;
				}
				else
				{
					UWithdrawals+=m;
				}
				r.Text=(string)row["Num"];
				DateTime dt=(DateTime)row["Date"];
				r.SubItems[1].Text=dt.ToShortDateString();
				r.SubItems[2].Text=(string)row["Payee"];
				r.SubItems[3].Text=m.ToString("N");
				int id=(int)row["TransID"];
				// The hidden column holds TransID, which MarkEach uses to find the row again.
				r.SubItems[4].Text=id.ToString();
				withdrawalsList.Items.Add(r);
			}
			ra = reg.Select("AccID="+"'"+Acct.ToString()+"' AND State<'2' AND Amount>'0' AND FLAG<>10","Date ASC");
			foreach(DataRow row in ra)
			{
				GLItem r = new GLItem();
				decimal m=(decimal)row["Amount"];
				m=Math.Abs(m);
				int state=(int)row["State"];
				if(state==1)
				{
					r.Checked=true;
				}
				else
				{
					UDeposits+=m;
				}
				r.Text=(string)row["Num"];
				DateTime dt=(DateTime)row["Date"];
				r.SubItems[1].Text=dt.ToShortDateString();
				r.SubItems[2].Text=(string)row["Payee"];
				r.SubItems[3].Text=m.ToString("N");
				int id=(int)row["TransID"];
				r.SubItems[4].Text=id.ToString();
				depositsList.Items.Add(r);
			}
			UpdateTotals();
		}


		private void newButton_Click(object sender, EventArgs e)
		{
			TransDiag td = new TransDiag();
			td.AcctName=theAcctName;
			td.TransID=-1;
			td.ShowDialog();
		}

		/// <summary>
		/// Amounts come back from the "N" text; checking an item subtracts it from the uncleared
		/// total and unchecking adds it back. For example, checking a 25.00 item lowers
		/// UWithdrawals by 25.
		/// </summary>
		private void withdrawalsList_ItemChanged(object sender, GLChangedEventArgs e)
		{
			if(e.ChangedType==GLChangedTypes.Checked)
			{
				decimal m=decimal.Parse(e.Item.SubItems[3].Text);
				if(e.Item.SubItems[0].Checked)m=-m;
				UWithdrawals+=m;
				UpdateTotals();
			}
		}

		private void statementBalanceTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateTotals();
		}
		
		
		private void depositsList_ItemChanged(object sender, GLChangedEventArgs e)
		{
			if(e.ChangedType==GLChangedTypes.Checked)
			{
				decimal m=decimal.Parse(e.Item.SubItems[3].Text);
				if(e.Item.SubItems[0].Checked)m=-m;
				UDeposits+=m;
				UpdateTotals();
			}
		}

		/// <summary>
		/// Each change to Checked is expected to raise ItemChangedEvent, which updates the totals
		/// one item at a time.
		/// </summary>
		private void checkAllButton_Click(object sender, EventArgs e)
		{
			foreach(GLItem item in withdrawalsList.Items)
				item.SubItems[0].Checked=true;
			foreach(GLItem item in depositsList.Items)
				item.SubItems[0].Checked=true;
		}

		private void uncheckAllButton_Click(object sender, EventArgs e)
		{
			foreach(GLItem item in withdrawalsList.Items)
				item.SubItems[0].Checked=false;
			foreach(GLItem item in depositsList.Items)
				item.SubItems[0].Checked=false;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			// Parses the formatted difference label, so it uses the value as shown, rounded to two
			// places.
			decimal m=decimal.Parse(differenceValueLabel.Text);
			if(m==0)
			{
				MessageBox.Show("Congratulations, your account Balances perfectly!","Ralnoria",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Exclamation);
			}
			// The dialog is shown even when the difference is zero, with its absolute value.
			Balclude b1= new Balclude();
			b1.label2.Text=Math.Abs(m).ToString("N");
			DialogResult res= b1.ShowDialog();
			// No returns while the form stays open. Yes books the signed difference as a State 2
			// row. Any other result skips the row but still marks the checked items.
			if(res==DialogResult.No)return;
			if(res==DialogResult.Yes)
			{
				System.Data.DataTable reg = Form1.FMain.dataSet1.Tables["Transactions"];
				DataRow row =  reg.NewRow();
				row["Date"]=DateTime.Today;
				row["State"]=2;
				row["Payee"]="Reconciliation Adjustment";
				row["Amount"]=m;
				row["AccID"]=Acct;
				row["Num"]="";
				row["Comment"]="";
				// A negative difference gets Type 0 and any other difference gets Type 1.
				if(m<0)row["Type"]=0; else row["Type"]=1;
				reg.Rows.Add(row);
			}
			// Marking comes after the row is added, so the AcceptChanges in MarkEach also commits
			// the new row.
			MarkEach();
			DialogResult=DialogResult.OK;
		}

				
		private System.Windows.Forms.Button checkAllButton;
		private System.Windows.Forms.Button uncheckAllButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button newButton;
		private System.Windows.Forms.TextBox statementBalanceTextBox;
		private System.Windows.Forms.Label statementBalanceLabel;
		private System.Windows.Forms.Label unclearedWithdrawalsValueLabel;
		private System.Windows.Forms.Label depositsInTransitValueLabel;
		private System.Windows.Forms.Label registerBalanceValueLabel;
		private SteepValley.Windows.Forms.XPLine separatorLine;
		private System.Windows.Forms.Label differenceValueLabel;
		private System.Windows.Forms.Label differenceLabel;
		private System.Windows.Forms.Label registerBalanceLabel;
		private System.Windows.Forms.Label depositsInTransitLabel;
		private System.Windows.Forms.Label unclearedWithdrawalsLabel;
		private SteepValley.Windows.Forms.XPCaptionPane withdrawalsPane;
		private SteepValley.Windows.Forms.XPCaptionPane depositsPane;
		private GlacialComponents.Controls.GlacialList withdrawalsList;
		private GlacialComponents.Controls.GlacialList depositsList;
		private System.ComponentModel.Container components = null;
	}
}
