/*
 * Dialog that creates or edits a row of SGoals. For_Load fills the account list and sets defaults
 * (Monthly, a deadline a year ahead, next date today); when GoalID is set, it overwrites them from
 * the goal row. AutoChanged enables the three contribution fields only while the checkbox is
 * ticked. OK parses and checks the input, writes every field, adds the row if it is new and
 * commits the table.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace finance
{
	/// <summary>
	/// Enters a new savings goal, or edits the goal GoalID: its name, amount, deadline, account and
	/// automatic contributions. Frequency is stored one below the schedule codes (0 Daily .. 8 Yearly).
	/// </summary>
	public class SavEnter : Form
	{
		/// <summary>
		/// Saved amount a new goal starts with; it is ignored when editing.
		/// </summary>
		public decimal conAmount;
		/// <summary>
		/// -1 means a new goal; any other value must name an existing row.
		/// </summary>
		public int GoalID=-1;
		private Label label1;
		private TextBox textBox1;
		private Label label2;
		private TextBox textBox2;
		private Label label3;
		private DateTimePicker dateTimePicker1;
		private Label label4;
		public ComboBox comboBox3;
		private CheckBox checkBox1;
		private Label label5;
		private TextBox textBox3;
		private Label label6;
		private ComboBox comboBox1;
		private Label label7;
		private DateTimePicker dateTimePicker2;
		private Button button1;
		private Button button2;

		private Container components;

		public SavEnter()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			label1=new Label();
			textBox1=new TextBox();
			label2=new Label();
			textBox2=new TextBox();
			label3=new Label();
			dateTimePicker1=new DateTimePicker();
			label4=new Label();
			comboBox3=new ComboBox();
			checkBox1=new CheckBox();
			label5=new Label();
			textBox3=new TextBox();
			label6=new Label();
			comboBox1=new ComboBox();
			label7=new Label();
			dateTimePicker2=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(8,17);
			label1.Name="label1";
			label1.Size=new Size(72,16);
			label1.Text="Goal";
			label1.TextAlign=ContentAlignment.MiddleRight;

			textBox1.Location=new Point(88,16);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(208,20);
			textBox1.TabIndex=0;

			label2.Location=new Point(8,49);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.Text="Amount";
			label2.TextAlign=ContentAlignment.MiddleRight;

			textBox2.Location=new Point(88,48);
			textBox2.Name="textBox2";
			textBox2.Size=new Size(208,20);
			textBox2.TabIndex=1;
			textBox2.Text="0.00";
			textBox2.TextAlign=HorizontalAlignment.Right;

			label3.Location=new Point(8,81);
			label3.Name="label3";
			label3.Size=new Size(72,16);
			label3.Text="Deadline";
			label3.TextAlign=ContentAlignment.MiddleRight;

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(88,80);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(208,20);
			dateTimePicker1.TabIndex=2;

			label4.Location=new Point(8,113);
			label4.Name="label4";
			label4.Size=new Size(72,16);
			label4.Text="Account";
			label4.TextAlign=ContentAlignment.MiddleRight;

			comboBox3.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox3.Location=new Point(88,112);
			comboBox3.Name="comboBox3";
			comboBox3.Size=new Size(208,21);
			comboBox3.TabIndex=3;

			checkBox1.FlatStyle=FlatStyle.System;
			checkBox1.Location=new Point(16,144);
			checkBox1.Name="checkBox1";
			checkBox1.Size=new Size(280,24);
			checkBox1.TabIndex=4;
			checkBox1.Text="Automatic contributions";
			checkBox1.CheckedChanged+=new EventHandler(AutoChanged);

			label5.Location=new Point(8,177);
			label5.Name="label5";
			label5.Size=new Size(72,16);
			label5.Text="Amount";
			label5.TextAlign=ContentAlignment.MiddleRight;

			textBox3.Enabled=false;
			textBox3.Location=new Point(88,176);
			textBox3.Name="textBox3";
			textBox3.Size=new Size(208,20);
			textBox3.TabIndex=5;
			textBox3.Text="0.00";
			textBox3.TextAlign=HorizontalAlignment.Right;

			label6.Location=new Point(8,209);
			label6.Name="label6";
			label6.Size=new Size(72,16);
			label6.Text="Frequency";
			label6.TextAlign=ContentAlignment.MiddleRight;

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Enabled=false;
			comboBox1.Items.AddRange(new object[] {"Daily","Weekly","Every 2 weeks","Monthly","Every 2 months","Twice a month","Quarterly","Every 6 months","Yearly"});
			comboBox1.Location=new Point(88,208);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(208,21);
			comboBox1.TabIndex=6;

			label7.Location=new Point(8,241);
			label7.Name="label7";
			label7.Size=new Size(72,16);
			label7.Text="Next date";
			label7.TextAlign=ContentAlignment.MiddleRight;

			dateTimePicker2.Enabled=false;
			dateTimePicker2.Format=DateTimePickerFormat.Short;
			dateTimePicker2.Location=new Point(88,240);
			dateTimePicker2.Name="dateTimePicker2";
			dateTimePicker2.Size=new Size(208,20);
			dateTimePicker2.TabIndex=7;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(8,280);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=8;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(88,280);
			button2.Name="button2";
			button2.Size=new Size(75,23);
			button2.TabIndex=9;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(312,312);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dateTimePicker1);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboBox3);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.dateTimePicker2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="SavEnter";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Savings Goal";
			Load+=new EventHandler(For_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		private void For_Load(object sender, EventArgs e)
		{
			foreach(DataRow r in Form1.FMain.dataSet1.Tables["Accounts"].Select("","Name ASC"))
			{
				accdata acc=new accdata();
				acc.Text=(string)r["Name"];
				acc.AccID=(int)r["AccID"];
				acc.Currency=(int)r["Currency"];
				comboBox3.Items.Add(acc);
			}
			if(comboBox3.Items.Count>0)
				comboBox3.SelectedIndex=0;
			comboBox1.SelectedIndex=3;
			dateTimePicker1.Value=DateTime.Today.AddYears(1);
			dateTimePicker2.Value=DateTime.Today;
			if(GoalID==-1)
				return;
			DataRow g=Form1.FMain.dataSet1.Tables["SGoals"].Select("GoalID="+GoalID)[0];
			textBox1.Text=(string)g["Name"];
			textBox2.Text=((decimal)g["Amount"]).ToString("N");
			dateTimePicker1.Value=(DateTime)g["Deadline"];
			// Selects the account whose AccID matches the goal; if none matches, the first account
			// stays selected.
			foreach(accdata acc in comboBox3.Items)
				if(acc.AccID==(int)g["AccID"])
					comboBox3.SelectedItem=acc;
			textBox3.Text=((decimal)g["SchAmount"]).ToString("N");
			comboBox1.SelectedIndex=(int)g["Frequency"];
			// A null NextDate means no automatic contributions; ticking the box here fires
			// AutoChanged, which enables the fields.
			checkBox1.Checked=g["NextDate"]!=Convert.DBNull;
			if(checkBox1.Checked)
				dateTimePicker2.Value=(DateTime)g["NextDate"];
		}

		private void AutoChanged(object sender, EventArgs e)
		{
			textBox3.Enabled=checkBox1.Checked;
			comboBox1.Enabled=checkBox1.Checked;
			dateTimePicker2.Enabled=checkBox1.Checked;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			decimal amount, sch;
			try
			{
				amount=decimal.Parse(textBox2.Text);
				// Both boxes are parsed even with automatic contributions off, so an invalid
				// textBox3 still blocks OK.
				sch=decimal.Parse(textBox3.Text);
			}
			catch(System.FormatException)
			{
				MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if(comboBox3.SelectedItem==null)
			{
				MessageBox.Show("Create an account for the goal first.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
			DataRow g;
			if(GoalID==-1)
			{
				g=dt.NewRow();
				g["Current"]=conAmount;
				// Current and AccID are set only on a new row, so editing keeps the saved amount
				// and the original account.
				g["AccID"]=((accdata)comboBox3.SelectedItem).AccID;
			}
			else
				g=dt.Select("GoalID="+GoalID)[0];
			// The goal must still be short of its amount, and automatic contributions need an amount.
			if(textBox1.Text.Trim()=="" || amount<=(decimal)g["Current"] || (checkBox1.Checked && sch<=0))
			{
				// The amount must exceed Current: with 120 saved, 120 is refused and 120.01
				// accepted. A refused new row was never added, so the table is untouched.
				MessageBox.Show("Enter the goal's name, an amount above what has been saved, and the amount of the automatic contributions.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			g["Name"]=textBox1.Text.Trim();
			g["Amount"]=amount;
			g["Deadline"]=dateTimePicker1.Value.Date;
			g["SchAmount"]=sch;
			g["Frequency"]=comboBox1.SelectedIndex;
			g["NextDate"]=checkBox1.Checked ? (object)dateTimePicker2.Value.Date : Convert.DBNull;
			// State 0 marks the goal unfinished, which holds because Amount now exceeds Current.
			g["State"]=0;
			if(GoalID==-1)
				dt.Rows.Add(g);
			dt.AcceptChanges();
			Form1.FMain.Modified=true;
			DialogResult=DialogResult.OK;
		}
	}
}
