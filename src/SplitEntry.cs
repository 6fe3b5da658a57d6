/*
 * Dialog that enters one split line: a category, a description and an amount. Its input controls
 * are public, so the caller fills the category list and reads the values back after the dialog
 * closes. OK closes the dialog only when a category is selected and the amount parses as a
 * decimal. Otherwise it shows a message and the dialog stays open.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Summary description for SplitEntry.
	/// </summary>
	public class SplitEntry : Form
	{
		private Label label3;
		public TextBox textBox2;
		private Button button3;
		private Button button2;
		public TextBox textBox1;
		private Label label1;
		public ComboBox comboBox1;
		private Label label4;

		private Container components;

		public SplitEntry()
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
			label3 = new Label();
			textBox2 = new TextBox();
			textBox1 = new TextBox();
			label1 = new Label();
			comboBox1 = new ComboBox();
			label4 = new Label();
			button3 = new Button();
			button2 = new Button();
			SuspendLayout();
			
			label3.Location = new Point(0, 91);
			label3.Name = "label3";
			label3.Size = new Size(64, 14);
			label3.TabIndex = 25;
			label3.Text = "Amount";
			label3.TextAlign = ContentAlignment.MiddleRight;

			textBox2.Location = new Point(64, 88);
			textBox2.Name = "textBox2";
			textBox2.Size = new Size(208, 20);
			textBox2.TabIndex = 2;
			textBox2.Text = "0.00";
			textBox2.TextAlign = HorizontalAlignment.Right;

			textBox1.Location = new Point(64, 54);
			textBox1.Name = "textBox1";
			textBox1.Size = new Size(208, 20);
			textBox1.TabIndex = 1;

			label1.Location = new Point(0, 56);
			label1.Name = "label1";
			label1.Size = new Size(64, 14);
			label1.TabIndex = 23;
			label1.Text = "Description";
			label1.TextAlign = ContentAlignment.MiddleRight;

			comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
			comboBox1.Location = new Point(64, 20);
			comboBox1.Name = "comboBox1";
			comboBox1.Size = new Size(209, 21);
			comboBox1.TabIndex = 0;

			label4.Location = new Point(16, 24);
			label4.Name = "label4";
			label4.Size = new Size(56, 14);
			label4.TabIndex = 21;
			label4.Text = "Category";
			
			button3.FlatStyle = FlatStyle.System;
			button3.Location = new Point(2, 136);
			button3.Name = "button3";
			button3.Size = new Size(75, 23);
			button3.TabIndex = 3;
			button3.Text = "OK";
			button3.Click += new EventHandler(button3_Click);

			button2.DialogResult = DialogResult.Cancel;
			button2.FlatStyle = FlatStyle.System;
			button2.Location = new Point(79, 136);
			button2.Name = "button2";
			button2.Size = new Size(75, 23);
			button2.TabIndex = 4;
			button2.Text = "Cancel";
			
			AcceptButton = button3;
			AutoScaleBaseSize = new Size(5, 13);
			CancelButton = button2;
			ClientSize = new Size(304, 160);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label4);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SplitEntry";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Ralnoria";
			Load += new EventHandler(For_Load);
			ResumeLayout(false);
			PerformLayout();

		}

		private void button3_Click(object sender, EventArgs e)
		{
			if(comboBox1.SelectedIndex<0)
			{
				MessageBox.Show("No category selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			try
			{
				// The parsed value is thrown away. The caller reads textBox2.Text itself.
				decimal.Parse(textBox2.Text);
			
				DialogResult = DialogResult.OK;
			}
			catch(System.FormatException)
			{
				MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		private void For_Load(object sender, EventArgs e)
		{
		}
	}
}
