/*
 * A dialog that reads one dataSet2 row, chosen by ForcID, into its fields on Load and writes the
 * fields back on OK. ForcID must be set before the form is shown, because both steps look the row
 * up through Row().
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Edits the forecast row (ForeDat ID=ForcID) made from a budget item: amount, frequency and next date.
	/// The budget itself is left as it is.
	/// </summary>
	public class ForeBudEdit : Form
	{
		/// <summary>
		/// The opener sets this; it is -1 until then.
		/// </summary>
		public int ForcID;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private TextBox textBox1;
		private ComboBox comboBox1;
		private DateTimePicker dateTimePicker1;
		private Button button1;
		private Button button2;

		public ForeBudEdit()
		{
			InitializeComponent();
			ForcID=-1;
		}

		private void InitializeComponent()
		{
			label1=new Label();
			label2=new Label();
			label3=new Label();
			label4=new Label();
			textBox1=new TextBox();
			comboBox1=new ComboBox();
			dateTimePicker1=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(256,16);
			label1.TabIndex=0;

			label2.Location=new Point(16,47);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.TabIndex=1;
			label2.Text="Amount:";

			textBox1.Location=new Point(96,44);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(176,20);
			textBox1.TabIndex=2;
			textBox1.TextAlign=HorizontalAlignment.Right;

			label3.Location=new Point(16,79);
			label3.Name="label3";
			label3.Size=new Size(72,16);
			label3.TabIndex=3;
			label3.Text="Frequency:";

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(new object[] {"Only once","Daily","Weekly","Every two weeks","Monthly","Every two months","Twice a month","Quarterly","Twice a year","Once a year"});
			comboBox1.Location=new Point(96,76);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(176,21);
			comboBox1.TabIndex=4;

			label4.Location=new Point(16,111);
			label4.Name="label4";
			label4.Size=new Size(72,16);
			label4.TabIndex=5;
			label4.Text="Next date:";

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(96,108);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(176,20);
			dateTimePicker1.TabIndex=6;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,144);
			button1.Name="button1";
			button1.TabIndex=7;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,144);
			button2.Name="button2";
			button2.TabIndex=8;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,180);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(dateTimePicker1);
			Controls.Add(label4);
			Controls.Add(comboBox1);
			Controls.Add(label3);
			Controls.Add(textBox1);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="ForeBudEdit";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Budget Item";
			Load+=new EventHandler(ForeBudEdit_Load);
			ResumeLayout(false);
		}

		private DataRow Row()
		{
			// Select returns an array, so indexing [0] throws when no row has this ID.
			return Form1.FMain.dataSet2.Tables[0].Select("ID="+ForcID.ToString())[0];
		}

		private void ForeBudEdit_Load(object sender, EventArgs e)
		{
			DataRow row=Row();
			label1.Text=(string)row["Payee"];
			// Shown unsigned: an amount of -120.5 appears as 120.50 in the N format, and
			// button1_Click puts the sign back from the category.
			textBox1.Text=Math.Abs((decimal)row["Amount"]).ToString("N");
			comboBox1.SelectedIndex=(int)row["Freq"];
			dateTimePicker1.Value=(DateTime)row["Date"];
		}

		private void button1_Click(object sender, EventArgs e)
		{
			decimal amount;
			try
			{
				// Any sign typed is dropped, so -50 and 50 both give 50; only FormatException is
				// caught.
				amount=Math.Abs(decimal.Parse(textBox1.Text));
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid number","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			DataRow row=Row();
			// As when the forecast made the row: amounts of expense categories (Type 0) are negative.
			DataRow[] cat=Form1.FMain.dataSet1.Tables["Category"].Select("CatID="+row["CatID"].ToString());
			if((int)cat[0]["Type"]==0)
				amount=-amount;
			row["Amount"]=amount;
			row["Amount2"]=amount;
			row["Freq"]=comboBox1.SelectedIndex;
			// .Date drops the time of day that the picker holds.
			row["Date"]=dateTimePicker1.Value.Date;
			// The forecast undoes every change not accepted when it redraws.
			row.AcceptChanges();
			DialogResult=DialogResult.OK;
		}
	}
}
