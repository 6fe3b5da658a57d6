/*
 * Modal picker with no code of its own: OK and Cancel close it by their DialogResult, and one
 * click toggles an item's tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// A check list to pick items from; the caller fills checkedListBox1 and reads what is ticked.
	/// </summary>
	public class AccSel : Form
	{
		public CheckedListBox checkedListBox1;
		private Button button1;
		private Button button2;

		public AccSel()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			checkedListBox1=new CheckedListBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			checkedListBox1.CheckOnClick=true;
			checkedListBox1.Location=new Point(16,16);
			checkedListBox1.Name="checkedListBox1";
			checkedListBox1.Size=new Size(256,184);
			checkedListBox1.TabIndex=0;

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,212);
			button1.Name="button1";
			button1.TabIndex=1;
			button1.Text="OK";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,212);
			button2.Name="button2";
			button2.TabIndex=2;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,248);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(checkedListBox1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="AccSel";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Select Accounts";
			ResumeLayout(false);
		}
	}
}
