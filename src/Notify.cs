/*
 * Message dialog whose two public labels start empty for the caller to fill, label1 in bold above
 * label2; OK closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Tells the user that spending in a budgeted category has passed its limit (BudgetScreen.CheckNotify).
	/// </summary>
	public class Notify : Form
	{
		public Label label1;
		public Label label2;
		private Button button1;

		public Notify()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			label2=new Label();
			button1=new Button();
			SuspendLayout();

			label1.Font=new Font(Font,FontStyle.Bold);
			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(336,32);
			label1.TabIndex=0;
			label1.Text="";

			label2.Location=new Point(16,56);
			label2.Name="label2";
			label2.Size=new Size(336,48);
			label2.TabIndex=1;
			label2.Text="";

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(277,112);
			button1.Name="button1";
			button1.TabIndex=2;
			button1.Text="OK";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button1;
			ClientSize=new Size(368,148);
			Controls.Add(button1);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="Notify";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Budget";
			ResumeLayout(false);
		}
	}
}
