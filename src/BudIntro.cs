/*
 * Dialog with no code of its own: OK and Cancel close it by their DialogResult, and the caller
 * reads the public radioButton1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Asks which kind of budget to create: radioButton1 checked is an expenditure budget, otherwise income.
	/// </summary>
	public class BudIntro : Form
	{
		public RadioButton radioButton1;
		private RadioButton radioButton2;
		private Label label1;
		private Button button1;
		private Button button2;

		public BudIntro()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			radioButton1=new RadioButton();
			radioButton2=new RadioButton();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(256,16);
			label1.TabIndex=0;
			label1.Text="What do you want to budget?";

			radioButton1.Checked=true;
			radioButton1.Location=new Point(24,40);
			radioButton1.Name="radioButton1";
			radioButton1.Size=new Size(248,20);
			radioButton1.TabIndex=1;
			radioButton1.Text="Expenditure: spending in a category";

			radioButton2.Location=new Point(24,64);
			radioButton2.Name="radioButton2";
			radioButton2.Size=new Size(248,20);
			radioButton2.TabIndex=2;
			radioButton2.Text="Income: money coming in from a category";

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,100);
			button1.Name="button1";
			button1.TabIndex=3;
			button1.Text="OK";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,100);
			button2.Name="button2";
			button2.TabIndex=4;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,136);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(radioButton2);
			Controls.Add(radioButton1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="BudIntro";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="New Budget";
			ResumeLayout(false);
		}
	}
}
