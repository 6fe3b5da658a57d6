/*
 * Savings calculator dialog that rebuilds a month-by-month schedule whenever the initial balance,
 * annual rate, month count, monthly deposit or start date changes. Each month the deposit is added
 * first and interest is then earned on the new balance, so a deposit earns interest in the month
 * it is made.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	public class Savings : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView scheduleList;
		private System.Windows.Forms.ColumnHeader monthColumn;
		private System.Windows.Forms.ColumnHeader dateColumn;
        private System.Windows.Forms.ColumnHeader paymentColumn;
        private System.Windows.Forms.ColumnHeader interestColumn;
		private System.Windows.Forms.ColumnHeader totalColumn;
		private System.Windows.Forms.GroupBox inputGroup;
		private System.Windows.Forms.TextBox monthsText;
		private System.Windows.Forms.Label scheduleLabel;
		private System.Windows.Forms.TextBox totalInterestText;
		private System.Windows.Forms.TextBox totalText;
		private System.Windows.Forms.Label totalInterestLabel;
		private System.Windows.Forms.Label totalLabel;
        private System.Windows.Forms.Label monthsLabel;		
        private System.Windows.Forms.Label rateLabel;
		private System.Windows.Forms.TextBox rateText;
		private System.Windows.Forms.Label initialBalanceLabel;		
		private System.Windows.Forms.TextBox initialBalanceText;
		private System.Windows.Forms.Label monthlySavingsLabel;
		private System.Windows.Forms.TextBox monthlySavingsText;
		private System.Windows.Forms.DateTimePicker startDatePicker;
		private System.Windows.Forms.Label startDateLabel;
		private System.Windows.Forms.Button okButton;
		private System.ComponentModel.Container components = null;

		public Savings()
		{
			InitializeComponent();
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
            this.scheduleList = new System.Windows.Forms.ListView();
            this.monthColumn = new System.Windows.Forms.ColumnHeader();
            this.dateColumn = new System.Windows.Forms.ColumnHeader();
            this.paymentColumn = new System.Windows.Forms.ColumnHeader();
            this.interestColumn = new System.Windows.Forms.ColumnHeader();
            this.totalColumn = new System.Windows.Forms.ColumnHeader();
            this.inputGroup = new System.Windows.Forms.GroupBox();
            this.startDateLabel = new System.Windows.Forms.Label();
            this.startDatePicker = new System.Windows.Forms.DateTimePicker();
            this.rateText = new System.Windows.Forms.TextBox();
            this.monthlySavingsLabel = new System.Windows.Forms.Label();
            this.monthlySavingsText = new System.Windows.Forms.TextBox();
            this.monthsText = new System.Windows.Forms.TextBox();
            this.scheduleLabel = new System.Windows.Forms.Label();
            this.totalInterestText = new System.Windows.Forms.TextBox();
            this.totalText = new System.Windows.Forms.TextBox();
            this.totalInterestLabel = new System.Windows.Forms.Label();
            this.totalLabel = new System.Windows.Forms.Label();
            this.monthsLabel = new System.Windows.Forms.Label();
            this.rateLabel = new System.Windows.Forms.Label();
            this.initialBalanceLabel = new System.Windows.Forms.Label();
            this.initialBalanceText = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.inputGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.scheduleList.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.scheduleList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.scheduleList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.monthColumn,
            this.dateColumn,
            this.paymentColumn,
            this.interestColumn,
            this.totalColumn});
            this.scheduleList.Dock = System.Windows.Forms.DockStyle.Top;
            this.scheduleList.FullRowSelect = true;
            this.scheduleList.GridLines = true;
            this.scheduleList.Location = new System.Drawing.Point(0, 160);
            this.scheduleList.MultiSelect = false;
            this.scheduleList.Name = "listView1";
            this.scheduleList.Size = new System.Drawing.Size(474, 224);
            this.scheduleList.TabIndex = 4;
            this.scheduleList.UseCompatibleStateImageBehavior = false;
            this.scheduleList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.monthColumn.Text = "Month";
            this.monthColumn.Width = 45;
            // 
            // columnHeader2
            // 
            this.dateColumn.Text = "Date";
            this.dateColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.dateColumn.Width = 89;
            // 
            // columnHeader3
            // 
            this.paymentColumn.Text = "Payment";
            this.paymentColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.paymentColumn.Width = 92;
            // 
            // columnHeader4
            // 
            this.interestColumn.Text = "Interest";
            this.interestColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.interestColumn.Width = 92;
            // 
            // columnHeader5
            // 
            this.totalColumn.Text = "Total";
            this.totalColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.totalColumn.Width = 94;
            // 
            // groupBox1
            // 
            this.inputGroup.Controls.Add(this.startDateLabel);
            this.inputGroup.Controls.Add(this.startDatePicker);
            this.inputGroup.Controls.Add(this.rateText);
            this.inputGroup.Controls.Add(this.monthlySavingsLabel);
            this.inputGroup.Controls.Add(this.monthlySavingsText);
            this.inputGroup.Controls.Add(this.monthsText);
            this.inputGroup.Controls.Add(this.scheduleLabel);
            this.inputGroup.Controls.Add(this.totalInterestText);
            this.inputGroup.Controls.Add(this.totalText);
            this.inputGroup.Controls.Add(this.totalInterestLabel);
            this.inputGroup.Controls.Add(this.totalLabel);
            this.inputGroup.Controls.Add(this.monthsLabel);
            this.inputGroup.Controls.Add(this.rateLabel);
            this.inputGroup.Controls.Add(this.initialBalanceLabel);
            this.inputGroup.Controls.Add(this.initialBalanceText);
            this.inputGroup.Dock = System.Windows.Forms.DockStyle.Top;
            this.inputGroup.Location = new System.Drawing.Point(0, 0);
            this.inputGroup.Name = "groupBox1";
            this.inputGroup.Size = new System.Drawing.Size(474, 160);
            this.inputGroup.TabIndex = 3;
            this.inputGroup.TabStop = false;
            // 
            // label7
            // 
            this.startDateLabel.Location = new System.Drawing.Point(248, 80);
            this.startDateLabel.Name = "label7";
            this.startDateLabel.Size = new System.Drawing.Size(96, 23);
            this.startDateLabel.TabIndex = 34;
            this.startDateLabel.Text = "Start Date";
            this.startDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dateTimePicker1
            // 
            this.startDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startDatePicker.Location = new System.Drawing.Point(352, 80);
            this.startDatePicker.Name = "dateTimePicker1";
            this.startDatePicker.Size = new System.Drawing.Size(104, 20);
            this.startDatePicker.TabIndex = 4;
            this.startDatePicker.ValueChanged += new System.EventHandler(this.Recalculate);
            // 
            // textBox1
            // 
            this.rateText.Location = new System.Drawing.Point(352, 16);
            this.rateText.Name = "textBox1";
            this.rateText.Size = new System.Drawing.Size(100, 20);
            this.rateText.TabIndex = 1;
            this.rateText.Text = "0";
            this.rateText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rateText.TextChanged += new System.EventHandler(this.Recalculate);
            // 
            // label6
            // 
            this.monthlySavingsLabel.Location = new System.Drawing.Point(248, 46);
            this.monthlySavingsLabel.Name = "label6";
            this.monthlySavingsLabel.Size = new System.Drawing.Size(96, 23);
            this.monthlySavingsLabel.TabIndex = 32;
            this.monthlySavingsLabel.Text = "Monthly Savings";
            this.monthlySavingsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBox6
            // 
            this.monthlySavingsText.Location = new System.Drawing.Point(352, 48);
            this.monthlySavingsText.Name = "textBox6";
            this.monthlySavingsText.Size = new System.Drawing.Size(104, 20);
            this.monthlySavingsText.TabIndex = 3;
            this.monthlySavingsText.Text = "0.00";
            this.monthlySavingsText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.monthlySavingsText.TextChanged += new System.EventHandler(this.Recalculate);
            // 
            // textBox2
            // 
            this.monthsText.Location = new System.Drawing.Point(97, 48);
            this.monthsText.Name = "textBox2";
            this.monthsText.Size = new System.Drawing.Size(120, 20);
            this.monthsText.TabIndex = 2;
            this.monthsText.Text = "0";
            this.monthsText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.monthsText.TextChanged += new System.EventHandler(this.Recalculate);
            // 
            // label5
            // 
            this.scheduleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.scheduleLabel.Location = new System.Drawing.Point(8, 138);
            this.scheduleLabel.Name = "label5";
            this.scheduleLabel.Size = new System.Drawing.Size(100, 15);
            this.scheduleLabel.TabIndex = 30;
            this.scheduleLabel.Text = "Schedule";
            // 
            // textBox4
            // 
            this.totalInterestText.BackColor = System.Drawing.SystemColors.Control;
            this.totalInterestText.Location = new System.Drawing.Point(97, 104);
            this.totalInterestText.Name = "textBox4";
            this.totalInterestText.ReadOnly = true;
            this.totalInterestText.Size = new System.Drawing.Size(120, 20);
            this.totalInterestText.TabIndex = 28;
            this.totalInterestText.Text = "0.00";
            this.totalInterestText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // textBox3
            // 
            this.totalText.BackColor = System.Drawing.SystemColors.Control;
            this.totalText.Location = new System.Drawing.Point(97, 77);
            this.totalText.Name = "textBox3";
            this.totalText.ReadOnly = true;
            this.totalText.Size = new System.Drawing.Size(120, 20);
            this.totalText.TabIndex = 26;
            this.totalText.Text = "0.00";
            this.totalText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label4
            // 
            this.totalInterestLabel.Location = new System.Drawing.Point(8, 106);
            this.totalInterestLabel.Name = "label4";
            this.totalInterestLabel.Size = new System.Drawing.Size(112, 16);
            this.totalInterestLabel.TabIndex = 29;
            this.totalInterestLabel.Text = "Total Interest";
            this.totalInterestLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.totalLabel.Location = new System.Drawing.Point(8, 80);
            this.totalLabel.Name = "label3";
            this.totalLabel.Size = new System.Drawing.Size(112, 16);
            this.totalLabel.TabIndex = 27;
            this.totalLabel.Text = "Total";
            this.totalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.monthsLabel.Location = new System.Drawing.Point(8, 51);
            this.monthsLabel.Name = "label2";
            this.monthsLabel.Size = new System.Drawing.Size(104, 16);
            this.monthsLabel.TabIndex = 25;
            this.monthsLabel.Text = "Number of months";
            this.monthsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.rateLabel.Location = new System.Drawing.Point(240, 16);
            this.rateLabel.Name = "label1";
            this.rateLabel.Size = new System.Drawing.Size(114, 16);
            this.rateLabel.TabIndex = 23;
            this.rateLabel.Text = "Annual interest rate%";
            this.rateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.initialBalanceLabel.Location = new System.Drawing.Point(8, 14);
            this.initialBalanceLabel.Name = "label8";
            this.initialBalanceLabel.Size = new System.Drawing.Size(80, 23);
            this.initialBalanceLabel.TabIndex = 21;
            this.initialBalanceLabel.Text = "Initial Balance";
            this.initialBalanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox5
            // 
            this.initialBalanceText.Location = new System.Drawing.Point(97, 16);
            this.initialBalanceText.Name = "textBox5";
            this.initialBalanceText.Size = new System.Drawing.Size(119, 20);
            this.initialBalanceText.TabIndex = 0;
            this.initialBalanceText.Text = "0.00";
            this.initialBalanceText.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.initialBalanceText.TextChanged += new System.EventHandler(this.Recalculate);
            // 
            // button1
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(392, 392);
            this.okButton.Name = "button1";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.TabIndex = 5;
            this.okButton.Text = "OK";
            // 
            // Savings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(474, 424);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.scheduleList);
            this.Controls.Add(this.inputGroup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Savings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Savings Calculator";
            this.inputGroup.ResumeLayout(false);
            this.inputGroup.PerformLayout();
            this.ResumeLayout(false);

        }
		
		/// <summary>
		/// With 1000 initial, 100 deposit and 12% the monthly rate is 0.01: month 1 gives 1100,
		/// interest 11, balance 1111; month 2 gives 1211, interest 12.11, balance 1223.11.
		/// </summary>
		void Recalculate(object sender, System.EventArgs e)
		{
			// A blank field, as while retyping, returns without a message and leaves the old
			// schedule and totals shown.
			if (monthlySavingsText.Text.Trim() == "" || initialBalanceText.Text.Trim() == "" || rateText.Text.Trim() == "" || monthsText.Text.Trim() == "")
				return;
			try
			{
				// All four values are parsed, and the last date checked, before the list is cleared.
				// A bad or too large number therefore leaves the previous schedule in place.
				double initial = double.Parse(initialBalanceText.Text);
				// The percent is divided by 12 months and by 100, so 6 becomes 0.005 a month; all
				// parsing uses the current culture.
				float rate = float.Parse(rateText.Text) / 1200f;
				int months = int.Parse(monthsText.Text);
				// AddMonths throws ArgumentOutOfRangeException if the last date passes the
				// DateTime range; negative counts, which add no rows, are clamped to 0.
				startDatePicker.Value.AddMonths(Math.Max(months, 0));
				double deposit = double.Parse(monthlySavingsText.Text);
				int c;
				DateTime date;
			    System.Windows.Forms.ListViewItem item;
			    int i;
				scheduleList.Items.Clear();
				scheduleList.BeginUpdate();
				double amount = initial;
				double total = 0;
				date = startDatePicker.Value;
				// The first row, marked "-", shows the initial balance at the start date, with
				// payment and interest blank.
				System.Windows.Forms.ListViewItem startItem = new System.Windows.Forms.ListViewItem("-");
				startItem.SubItems.Add(date.ToShortDateString());
				startItem.SubItems.Add("");		
				startItem.SubItems.Add("");
				startItem.SubItems.Add(amount.ToString("n"));
				scheduleList.Items.Add(startItem);
				for(c=0;c<months;c++)
				{
					// Each date builds on the previous one, so a clamped day stays clamped: 31
					// January gives 28 or 29 February, then the same day in March.
					date = date.AddMonths(1);
					amount += deposit;
					double interest = rate * amount;
					total += interest;
					amount += interest;
					i = c + 1;
					item = new System.Windows.Forms.ListViewItem(i.ToString());
					item.SubItems.Add(date.ToShortDateString());
					item.SubItems.Add(deposit.ToString("n"));
					item.SubItems.Add(interest.ToString("n"));
					item.SubItems.Add(amount.ToString("n"));
					scheduleList.Items.Add(item);
				}
				scheduleList.EndUpdate();
                // With zero months no row is added, total interest is 0 and Total equals the
                // initial balance.
                totalInterestText.Text = total.ToString("N");
                totalText.Text = amount.ToString("N");

            }
			catch(System.Exception ex) when (ex is System.FormatException || ex is System.OverflowException || ex is System.ArgumentOutOfRangeException)
			{
                System.Windows.Forms.MessageBox.Show("Invalid number", "Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
	
}
