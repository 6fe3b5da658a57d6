/*
 * Modal dialog for a forecast range. OK closes it with DialogResult.OK only when the end date
 * (dateTimePicker1) falls on a later day than the start date (dateTimePicker2). Both pickers are
 * first cut to midnight, so the caller reads plain dates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Asks for the start and end dates of a custom forecast period.
	/// </summary>
	public class FormEndDate : Form
	{
		public DateTimePicker dateTimePicker1;
		public DateTimePicker dateTimePicker2;
		private Label label1;
		private Label label2;
		private Button button1;
		private Button button2;

		public FormEndDate()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			label2=new Label();
			dateTimePicker1=new DateTimePicker();
			dateTimePicker2=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label2.Location=new Point(16,19);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.TabIndex=0;
			label2.Text="Start date:";

			dateTimePicker2.Format=DateTimePickerFormat.Short;
			dateTimePicker2.Location=new Point(96,16);
			dateTimePicker2.Name="dateTimePicker2";
			dateTimePicker2.Size=new Size(176,20);
			dateTimePicker2.TabIndex=1;

			label1.Location=new Point(16,51);
			label1.Name="label1";
			label1.Size=new Size(72,16);
			label1.TabIndex=2;
			label1.Text="End date:";

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(96,48);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(176,20);
			dateTimePicker1.TabIndex=3;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,84);
			button1.Name="button1";
			button1.TabIndex=4;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,84);
			button2.Name="button2";
			button2.TabIndex=5;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,120);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(dateTimePicker1);
			Controls.Add(label1);
			Controls.Add(dateTimePicker2);
			Controls.Add(label2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="FormEndDate";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Forecast Period";
			ResumeLayout(false);
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// The forecast draws one point per day from the start date up to, not including, the end date.
			if(dateTimePicker1.Value.Date<=dateTimePicker2.Value.Date)
			{
				// Same-day ranges are refused as well, and the dialog stays open.
				MessageBox.Show("The end date must be after the start date.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			dateTimePicker1.Value=dateTimePicker1.Value.Date;
			dateTimePicker2.Value=dateTimePicker2.Value.Date;
			DialogResult=DialogResult.OK;
		}
	}
}
