/*
 * Three-way dialog with no logic: each button closes it with its own DialogResult (Yes, No or
 * Cancel). The caller writes the difference into the public label2 before showing it. Enter picks
 * Yes and Escape picks Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Shown at the end of a reconciliation with the difference in label2. Yes adds an adjustment
	/// transaction for it, No goes back to the reconciliation, Cancel finishes without an adjustment.
	/// </summary>
	public class Balclude : Form
	{
		public Label label2;
		private Label label1;
		private Label label3;
		private Button button1;
		private Button button2;
		private Button button3;
		private System.ComponentModel.Container components=null;

		public Balclude()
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
			label3=new Label();
			button1=new Button();
			button2=new Button();
			button3=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(168,16);
			label1.TabIndex=0;
			label1.Text="The unreconciled difference is:";

			label2.Font=new Font(Font,FontStyle.Bold);
			label2.Location=new Point(184,16);
			label2.Name="label2";
			label2.Size=new Size(120,16);
			label2.TabIndex=1;
			label2.Text="0.00";

			label3.Location=new Point(16,40);
			label3.Name="label3";
			label3.Size=new Size(320,48);
			label3.TabIndex=2;
			label3.Text="Yes: add a reconciliation adjustment for it and finish.\nNo: go back to the reconciliation.\nCancel: finish without an adjustment.";

			button1.DialogResult=DialogResult.Yes;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(97,100);
			button1.Name="button1";
			button1.TabIndex=3;
			button1.Text="&Yes";

			button2.DialogResult=DialogResult.No;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(178,100);
			button2.Name="button2";
			button2.TabIndex=4;
			button2.Text="&No";

			button3.DialogResult=DialogResult.Cancel;
			button3.FlatStyle=FlatStyle.System;
			button3.Location=new Point(259,100);
			button3.Name="button3";
			button3.TabIndex=5;
			button3.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button3;
			ClientSize=new Size(352,136);
			Controls.Add(button3);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(label3);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="Balclude";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Reconciliation";
			ResumeLayout(false);
		}
	}
}
