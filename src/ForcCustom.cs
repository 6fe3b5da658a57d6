/*
 * A fixed dialog whose public check box and radio buttons let its opener set and read the
 * forecast's sources; OK and Cancel close it through their DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Chooses the sources of the forecast: schedules, and either budgets or trends.
	/// </summary>
	public class ForcCustom : Form
	{
		public CheckBox checkBox1;
		public RadioButton radioButton1;
		public RadioButton radioButton2;
		private GroupBox groupBox1;
		private Button button1;
		private Button button2;

		public ForcCustom()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			checkBox1=new CheckBox();
			groupBox1=new GroupBox();
			radioButton1=new RadioButton();
			radioButton2=new RadioButton();
			button1=new Button();
			button2=new Button();
			groupBox1.SuspendLayout();
			SuspendLayout();

			checkBox1.Location=new Point(16,16);
			checkBox1.Name="checkBox1";
			checkBox1.Size=new Size(256,20);
			checkBox1.TabIndex=0;
			checkBox1.Text="Include scheduled bills and deposits";

			radioButton1.Location=new Point(12,20);
			radioButton1.Name="radioButton1";
			radioButton1.Size=new Size(232,20);
			radioButton1.TabIndex=0;
			radioButton1.Text="Use budgets";

			radioButton2.Location=new Point(12,44);
			radioButton2.Name="radioButton2";
			radioButton2.Size=new Size(232,20);
			radioButton2.TabIndex=1;
			radioButton2.Text="Use trends of the last year's transactions";

			groupBox1.Controls.Add(radioButton1);
			groupBox1.Controls.Add(radioButton2);
			groupBox1.Location=new Point(16,44);
			groupBox1.Name="groupBox1";
			groupBox1.Size=new Size(256,76);
			groupBox1.TabIndex=1;
			groupBox1.TabStop=false;
			groupBox1.Text="Everyday income and spending";

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,136);
			button1.Name="button1";
			button1.TabIndex=2;
			button1.Text="OK";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,136);
			button2.Name="button2";
			button2.TabIndex=3;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,172);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(groupBox1);
			Controls.Add(checkBox1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="ForcCustom";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Customize Forecast";
			groupBox1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
