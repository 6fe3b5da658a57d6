/*
 * Report window whose public rep1 list the caller fills; the single button closes it on Enter or
 * Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Lists what a download updated: each item's name and its new value.
	/// </summary>
	public class DReport : Form
	{
		public GlacialComponents.Controls.GlacialList rep1;
		private Button button1;

		public DReport()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			GlacialComponents.Controls.GLColumn columnName=new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn columnValue=new GlacialComponents.Controls.GLColumn();
			rep1=new GlacialComponents.Controls.GlacialList();
			button1=new Button();
			SuspendLayout();

			columnName.Name="Name";
			columnName.Text="Name";
			columnName.Width=200;
			columnValue.Name="Value";
			columnValue.Text="New value";
			columnValue.TextAlignment=ContentAlignment.MiddleRight;
			columnValue.Width=120;
			rep1.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {columnName,columnValue});
			rep1.Location=new Point(8,8);
			rep1.Name="rep1";
			rep1.Size=new Size(344,200);
			rep1.TabIndex=0;

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(277,216);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=1;
			button1.Text="OK";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button1;
			ClientSize=new Size(360,248);
			Controls.Add(rep1);
			Controls.Add(button1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="DReport";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Items updated";
			ResumeLayout(false);
		}
	}
}
