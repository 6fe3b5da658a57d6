/*
 * Modeless search window that does no searching itself. Find Next passes the chosen column index,
 * the text and the direction to FindNext on the main form's investment register (ireg) or cash
 * register (myreg). Changing the text or column sets that register's restart flag instead. The
 * showing flag tracks whether the window is open: it is set on Load and cleared on Closed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Modeless Find window of a register. Type 1 searches the investment register, 2 the cash register.
	/// Entry 0 of comboBox1 searches all columns; the caller adds one entry per column after it.
	/// </summary>
	public class FindForm : Form
	{
		public bool showing;
		public int Type;
		public ComboBox comboBox1;
		private Label label1;
		private TextBox textBox1;
		private Label label2;
		private GroupBox groupBox1;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private Button button1;
		private Button button2;
		private System.ComponentModel.Container components=null;

		public FindForm()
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
			textBox1=new TextBox();
			label2=new Label();
			comboBox1=new ComboBox();
			groupBox1=new GroupBox();
			radioButton1=new RadioButton();
			radioButton2=new RadioButton();
			button1=new Button();
			button2=new Button();
			groupBox1.SuspendLayout();
			SuspendLayout();

			label1.Location=new Point(16,19);
			label1.Name="label1";
			label1.Size=new Size(64,16);
			label1.TabIndex=0;
			label1.Text="Find what:";

			textBox1.Location=new Point(88,16);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(192,20);
			textBox1.TabIndex=1;
			textBox1.Text="";
			textBox1.TextChanged+=new EventHandler(Restart);

			label2.Location=new Point(16,51);
			label2.Name="label2";
			label2.Size=new Size(64,16);
			label2.TabIndex=2;
			label2.Text="Look in:";

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(new object[] {"All columns"});
			comboBox1.Location=new Point(88,48);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(192,21);
			comboBox1.TabIndex=3;
			comboBox1.SelectedIndexChanged+=new EventHandler(Restart);

			radioButton1.Location=new Point(16,16);
			radioButton1.Name="radioButton1";
			radioButton1.Size=new Size(56,20);
			radioButton1.TabIndex=0;
			radioButton1.Text="&Up";

			radioButton2.Checked=true;
			radioButton2.Location=new Point(88,16);
			radioButton2.Name="radioButton2";
			radioButton2.Size=new Size(64,20);
			radioButton2.TabIndex=1;
			radioButton2.Text="&Down";

			groupBox1.Controls.Add(radioButton1);
			groupBox1.Controls.Add(radioButton2);
			groupBox1.Location=new Point(88,80);
			groupBox1.Name="groupBox1";
			groupBox1.Size=new Size(192,44);
			groupBox1.TabIndex=4;
			groupBox1.TabStop=false;
			groupBox1.Text="Direction";

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(296,14);
			button1.Name="button1";
			button1.Size=new Size(80,23);
			button1.TabIndex=5;
			button1.Text="&Find Next";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(296,46);
			button2.Name="button2";
			button2.Size=new Size(80,23);
			button2.TabIndex=6;
			button2.Text="Close";
			button2.Click+=new EventHandler(button2_Click);

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(392,136);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(groupBox1);
			Controls.Add(comboBox1);
			Controls.Add(label2);
			Controls.Add(textBox1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="FindForm";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Find";
			Load+=new EventHandler(FindForm_Load);
			Closed+=new EventHandler(FindForm_Closed);
			groupBox1.ResumeLayout(false);
			ResumeLayout(false);
		}

		private void FindForm_Load(object sender, EventArgs e)
		{
			// Owning the window to the main form keeps it above that form while both stay usable.
			Owner=Form1.FMain;
			comboBox1.SelectedIndex=0;
			showing=true;
		}

		private void FindForm_Closed(object sender, EventArgs e)
		{
			showing=false;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// An empty search text does nothing, rather than matching every row.
			if(textBox1.Text=="")
				return;
			if(Type==1)
			{
				// The register may not be open, so each call checks for null first; the last
				// argument is true when Up is chosen.
				if(Form1.FMain.ireg!=null)
					Form1.FMain.ireg.FindNext(comboBox1.SelectedIndex,textBox1.Text,radioButton1.Checked);
			}
			else if(Form1.FMain.myreg!=null)
				Form1.FMain.myreg.FindNext(comboBox1.SelectedIndex,textBox1.Text,radioButton1.Checked);
		}

		/// <summary>A new text or field makes the register start its search over from the current row.</summary>
		private void Restart(object sender, EventArgs e)
		{
			if(Type==1)
			{
				if(Form1.FMain.ireg!=null)
					Form1.FMain.ireg.firsttime=true;
			}
			else if(Form1.FMain.myreg!=null)
				Form1.FMain.myreg.findRestart=true;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
