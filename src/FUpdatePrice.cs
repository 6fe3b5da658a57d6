using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Enters the price of one investment on a date. InvID preselects the investment; -1 selects none.
	/// </summary>
	public class FUpdatePrice : Form
	{
		public int InvID=-1;
		private ArrayList ids=new ArrayList();
		private Label label1;
		public ComboBox comboBox1;
		private Label label2;
		public TextBox textBox1;
		private Label label3;
		public DateTimePicker dateTimePicker1;
		private Button button1;
		private Button button2;

		public FUpdatePrice()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			comboBox1=new ComboBox();
			label2=new Label();
			textBox1=new TextBox();
			label3=new Label();
			dateTimePicker1=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(8,19);
			label1.Name="label1";
			label1.Size=new Size(64,13);
			label1.TabIndex=0;
			label1.Text="Investment";
			label1.TextAlign=ContentAlignment.MiddleRight;

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Location=new Point(80,16);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(200,21);
			comboBox1.TabIndex=1;

			label2.Location=new Point(8,51);
			label2.Name="label2";
			label2.Size=new Size(64,13);
			label2.TabIndex=2;
			label2.Text="Price";
			label2.TextAlign=ContentAlignment.MiddleRight;

			textBox1.Location=new Point(80,48);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(200,20);
			textBox1.TabIndex=3;
			textBox1.Text="";
			textBox1.TextAlign=HorizontalAlignment.Right;

			label3.Location=new Point(8,83);
			label3.Name="label3";
			label3.Size=new Size(64,13);
			label3.TabIndex=4;
			label3.Text="Date";
			label3.TextAlign=ContentAlignment.MiddleRight;

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(80,80);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(200,20);
			dateTimePicker1.TabIndex=5;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(124,116);
			button1.Name="button1";
			button1.TabIndex=6;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(205,116);
			button2.Name="button2";
			button2.TabIndex=7;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(296,152);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(dateTimePicker1);
			Controls.Add(label3);
			Controls.Add(textBox1);
			Controls.Add(label2);
			Controls.Add(comboBox1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="FUpdatePrice";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Update Price";
			Load+=new EventHandler(FUpdatePrice_Load);
			ResumeLayout(false);
		}

		private void FUpdatePrice_Load(object sender, EventArgs e)
		{
			foreach(DataRow r in Form1.FMain.dataSet1.Tables["Investments"].Select("","Name Asc"))
			{
				ids.Add((int)r["InvID"]);
				comboBox1.Items.Add((string)r["Name"]+" ("+r["Symbol"]+")");
			}
			comboBox1.SelectedIndex=ids.IndexOf(InvID);
			dateTimePicker1.Value=DateTime.Today;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if(comboBox1.SelectedIndex<0)
			{
				MessageBox.Show("No investment has been selected!","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			decimal price;
			try
			{
				price=decimal.Parse(textBox1.Text);
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid number","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			Stock.UpdatePrice(price,(int)ids[comboBox1.SelectedIndex],dateTimePicker1.Value.Date,0);
			Form1.FMain.Modified=true;
			DialogResult=DialogResult.OK;
		}
	}
}
