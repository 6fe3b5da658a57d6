/*
 * Dialog that moves money between an account and a savings goal. The caller sets GoalID, GoalName,
 * AccID and Type before showing it, and For_Load words the form from Type. OK checks the amount
 * against the goal row in SGoals, posts one transaction and adjusts the goal through GUpdate, then
 * commits both tables.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace finance
{
	/// <summary>
	/// Contributes to the goal GoalID (or withdraws from it when Type is 2): posts the amount as a
	/// savings-goal transfer (Flag 10) on the goal's account AccID and changes the goal's saved amount.
	/// </summary>
	public class GoalInOut : Form
	{
		public int GoalID;
		public string GoalName;
		public int AccID;
		/// <summary>
		/// 2 means withdraw; any other value is treated as a contribution.
		/// </summary>
		public int Type;
		private Label label1;
		private Label label2;
		private TextBox textBox1;
		private Label label3;
		private DateTimePicker dateTimePicker1;
		private Button button1;
		private Button button2;

		private Container components;

		public GoalInOut()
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
			label2=new Label();
			textBox1=new TextBox();
			label3=new Label();
			dateTimePicker1=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(8,16);
			label1.Name="label1";
			label1.Size=new Size(288,16);

			label2.Location=new Point(8,49);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.Text="Amount";
			label2.TextAlign=ContentAlignment.MiddleRight;

			textBox1.Location=new Point(88,48);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(208,20);
			textBox1.TabIndex=0;
			textBox1.Text="0.00";
			textBox1.TextAlign=HorizontalAlignment.Right;

			label3.Location=new Point(8,81);
			label3.Name="label3";
			label3.Size=new Size(72,16);
			label3.Text="Date";
			label3.TextAlign=ContentAlignment.MiddleRight;

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(88,80);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(208,20);
			dateTimePicker1.TabIndex=1;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(8,120);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=2;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(88,120);
			button2.Name="button2";
			button2.Size=new Size(75,23);
			button2.TabIndex=3;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(312,152);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dateTimePicker1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="GoalInOut";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Contribute";
			Load+=new EventHandler(For_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		private void For_Load(object sender, EventArgs e)
		{
			Text=Type==2 ? "Withdraw" : "Contribute";
			label1.Text=(Type==2 ? "Withdraw from " : "Contribute to ")+GoalName;
		}

		/// <summary>
		/// Adds amount to the goal's saved amount; the goal is finished (State 1) once it reaches its amount.
		/// </summary>
		public static void GUpdate(int GoalID, decimal amount)
		{
			DataRow g=Form1.FMain.dataSet1.Tables["SGoals"].Select("GoalID="+GoalID)[0];
			// Current moves by the signed amount: 120 + 50 = 170, and with Amount 170 the goal
			// turns finished. A negative amount only lowers Current and leaves State as it is.
			g["Current"]=(decimal)g["Current"]+amount;
			if((decimal)g["Current"]>=(decimal)g["Amount"])
				g["State"]=1;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			decimal amount;
			try
			{
				amount=decimal.Parse(textBox1.Text);
			}
			catch(System.FormatException)
			{
				MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			DataRow g=Form1.FMain.dataSet1.Tables["SGoals"].Select("GoalID="+GoalID)[0];
			// A withdrawal takes at most what has been saved, a contribution at most what is still missing.
			decimal most=Type==2 ? (decimal)g["Current"] : (decimal)g["Amount"]-(decimal)g["Current"];
			// Example: with Amount 500 and Current 120, contributions may go up to 380 and
			// withdrawals up to 120; zero and negatives are refused.
			if(amount<=0 || amount>most)
			{
				MessageBox.Show("Enter an amount greater than zero and not above "+most.ToString("N")+".","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			if(Form1.FMain.DemoFull(AccID))
				return;
			DataTable t=Form1.FMain.dataSet1.Tables["Transactions"];
			// Money going into the goal leaves the account, as in SavCenter.ProcessAuto; a withdrawal brings it back.
			DataRow n=t.NewRow();
			n["Date"]=dateTimePicker1.Value.Date;
			n["Payee"]=GoalName;
			// Contributing 50 posts -50 on the account and adds 50 to Current. Withdrawing posts
			// +50 and subtracts 50, with Type 1 and 0 marking the two directions.
			n["Amount"]=Type==2 ? amount : -amount;
			n["Type"]=Type==2 ? 1 : 0;
			n["TransLink"]=GoalID;
			n["AccID"]=AccID;
			n["Flag"]=10;
			n["Num"]="";
			n["State"]=0;
			t.Rows.Add(n);
			t.AcceptChanges();
			GUpdate(GoalID,Type==2 ? -amount : amount);
			Form1.FMain.dataSet1.Tables["SGoals"].AcceptChanges();
			DialogResult=DialogResult.OK;
		}
	}
}
