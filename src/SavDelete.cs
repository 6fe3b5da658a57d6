/*
 * Confirmation dialog for deleting savings goal GoalID, where For_Load shows saved versus target
 * from the SGoals row. OK deletes every Flag 10 transaction linked to the goal through TransLink,
 * then the goal itself. It commits both tables, calls UpdateBalance for the goal's account and
 * marks the file modified.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace finance
{
	/// <summary>
	/// Deletes the active goal GoalID after showing what has been saved: the goal and its savings-goal
	/// transfers (Flag 10) go, so the saved money counts in its account again.
	/// </summary>
	public class SavDelete : Form
	{
		public int GoalID;
		private Label label1;
		private Label label2;
		private Button button1;
		private Button button2;

		private Container components;

		public SavDelete()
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
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(296,32);

			label2.Location=new Point(16,56);
			label2.Name="label2";
			label2.Size=new Size(296,32);
			label2.Text="Deleting the goal also deletes its savings goal transfers, so the saved amount returns to the account.";

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(8,104);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=0;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(88,104);
			button2.Name="button2";
			button2.Size=new Size(75,23);
			button2.TabIndex=1;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(328,136);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.button2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="SavDelete";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Delete Savings Goal";
			Load+=new EventHandler(For_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		private void For_Load(object sender, EventArgs e)
		{
			DataRow g=Form1.FMain.dataSet1.Tables["SGoals"].Select("GoalID="+GoalID)[0];
			label1.Text=((decimal)g["Current"]).ToString("N")+" of "+((decimal)g["Amount"]).ToString("N")+" has been saved for "+(string)g["Name"]+".";
		}

		private void button1_Click(object sender, EventArgs e)
		{
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
			DataRow g=dt.Select("GoalID="+GoalID)[0];
			// The account is read before g.Delete, because a deleted row's fields can no longer be
			// read.
			int acc=(int)g["AccID"];
			DataTable t=Form1.FMain.dataSet1.Tables["Transactions"];
			foreach(DataRow r in t.Select("Flag=10 AND TransLink="+GoalID))
				r.Delete();
			// AcceptChanges removes the deleted rows at once, so RejectChanges cannot bring them
			// back.
			t.AcceptChanges();
			g.Delete();
			dt.AcceptChanges();
			Form1.FMain.UpdateBalance(acc,0);
			Form1.FMain.Modified=true;
			DialogResult=DialogResult.OK;
		}
	}
}
