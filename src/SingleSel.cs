/*
 * A modal picker: the caller fills the public listBox1, shows the dialog and reads listBox1's
 * selection once it returns OK. The OK button, Enter and a double-click all run one handler, which
 * will not close the dialog without a selection. Cancel and Escape close it through CancelButton.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Lets the user pick one entry of listBox1; OK needs a selection.
	/// </summary>
	public class SingleSel : Form
	{
		public ListBox listBox1;
		private Button button1;
		private Button button2;
		private System.ComponentModel.Container components=null;

		public SingleSel()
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
			listBox1=new ListBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			listBox1.Location=new Point(16,16);
			listBox1.Name="listBox1";
			listBox1.Size=new Size(256,160);
			listBox1.TabIndex=0;
			listBox1.DoubleClick+=new EventHandler(button1_Click);

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,188);
			button1.Name="button1";
			button1.TabIndex=1;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,188);
			button2.Name="button2";
			button2.TabIndex=2;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,224);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(listBox1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="SingleSel";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Select";
			ResumeLayout(false);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// -1 means no item is selected, so the dialog stays open after the warning.
			if(listBox1.SelectedIndex==-1)
			{
				MessageBox.Show("Nothing selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			DialogResult=DialogResult.OK;
		}
	}
}
