/*
 * A fixed dialog with two short-format date pickers, preset to the period from one month before
 * today up to today. OK and Cancel close it only through the DialogResult values set on the
 * buttons.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Asks for the statement period before an account is reconciled.
	/// </summary>
	public class daterange : Form
	{
		private DateTimePicker dateTimePicker1;
		private DateTimePicker dateTimePicker2;
		private Label label1;
		private Label label2;
		private Button button1;
		private Button button2;
		private System.ComponentModel.Container components=null;

		public daterange()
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
			dateTimePicker1=new DateTimePicker();
			label2=new Label();
			dateTimePicker2=new DateTimePicker();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,19);
			label1.Name="label1";
			label1.Size=new Size(96,16);
			label1.TabIndex=0;
			label1.Text="Statement from:";

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(120,16);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(152,20);
			dateTimePicker1.TabIndex=1;
			dateTimePicker1.Value=DateTime.Today.AddMonths(-1);

			label2.Location=new Point(16,51);
			label2.Name="label2";
			label2.Size=new Size(96,16);
			label2.TabIndex=2;
			label2.Text="Statement to:";

			dateTimePicker2.Format=DateTimePickerFormat.Short;
			dateTimePicker2.Location=new Point(120,48);
			dateTimePicker2.Name="dateTimePicker2";
			dateTimePicker2.Size=new Size(152,20);
			dateTimePicker2.TabIndex=3;
			dateTimePicker2.Value=DateTime.Today;

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(116,88);
			button1.Name="button1";
			button1.TabIndex=4;
			button1.Text="OK";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(197,88);
			button2.Name="button2";
			button2.TabIndex=5;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(288,124);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(dateTimePicker2);
			Controls.Add(label2);
			Controls.Add(dateTimePicker1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="daterange";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Reconcile";
			ResumeLayout(false);
		}
	}
}
