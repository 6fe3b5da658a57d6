/*
 * Prompt whose masked textBox1 is public, so the caller reads the typed password after OK; the
 * dialog checks nothing itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Asks for the password of a file that has one.
	/// </summary>
	public class Password : Form
	{
		public TextBox textBox1;
		private Label label1;
		private Button button1;
		private Button button2;

		public Password()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			textBox1=new TextBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(256,16);
			label1.TabIndex=0;
			label1.Text="This file is protected. Enter its password:";

			textBox1.Location=new Point(16,40);
			textBox1.Name="textBox1";
			textBox1.PasswordChar='*';
			textBox1.Size=new Size(256,20);
			textBox1.TabIndex=1;
			textBox1.Text="";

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
			Controls.Add(textBox1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="Password";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Password";
			ResumeLayout(false);
		}
	}
}
