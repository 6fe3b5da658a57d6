/*
 * Two-choice dialog with no code: after OK the caller reads radioButton1, and unchecked means
 * download prices was chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Asks how to update prices: enter the price of one investment, or download prices.
	/// </summary>
	public class DownP : Form
	{
		public RadioButton radioButton1;
		private RadioButton radioButton2;
		private Button button1;
		private Button button2;

		public DownP()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			radioButton1=new RadioButton();
			radioButton2=new RadioButton();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			radioButton1.Checked=true;
			radioButton1.Location=new Point(16,16);
			radioButton1.Name="radioButton1";
			radioButton1.Size=new Size(256,20);
			radioButton1.TabIndex=0;
			radioButton1.TabStop=true;
			radioButton1.Text="Enter the price of one investment";

			radioButton2.Location=new Point(16,40);
			radioButton2.Name="radioButton2";
			radioButton2.Size=new Size(256,20);
			radioButton2.TabIndex=1;
			radioButton2.Text="Download prices";

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,76);
			button1.Name="button1";
			button1.TabIndex=2;
			button1.Text="OK";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,76);
			button2.Name="button2";
			button2.TabIndex=3;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,112);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(radioButton2);
			Controls.Add(radioButton1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="DownP";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Update Price";
			ResumeLayout(false);
		}
	}
}
