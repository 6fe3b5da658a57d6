/*
 * Read-only dialog that titles itself with the investment's name on load. It lists every
 * PriceHistory row for InvID, oldest first, as a short date and an N-formatted price.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Lists the recorded prices of the investment InvID by date.
	/// </summary>
	public class History : Form
	{
		public int InvID;
		public ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private Button button1;

		public History()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			listView1=new ListView();
			columnHeader1=new ColumnHeader();
			columnHeader2=new ColumnHeader();
			button1=new Button();
			SuspendLayout();

			columnHeader1.Text="Date";
			columnHeader1.Width=120;
			columnHeader2.Text="Price";
			columnHeader2.TextAlign=HorizontalAlignment.Right;
			columnHeader2.Width=120;

			listView1.Columns.AddRange(new ColumnHeader[] {columnHeader1,columnHeader2});
			listView1.FullRowSelect=true;
			listView1.Location=new Point(16,16);
			listView1.Name="listView1";
			listView1.Size=new Size(256,200);
			listView1.TabIndex=0;
			listView1.View=View.Details;

			button1.DialogResult=DialogResult.OK;
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(197,228);
			button1.Name="button1";
			button1.TabIndex=1;
			button1.Text="OK";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button1;
			ClientSize=new Size(288,264);
			Controls.Add(button1);
			Controls.Add(listView1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="History";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Price History";
			Load+=new EventHandler(History_Load);
			ResumeLayout(false);
		}

		private void History_Load(object sender, EventArgs e)
		{
			// The Investments row for InvID must exist, or ir[0] throws.
			DataRow[] ir=Form1.FMain.dataSet1.Tables["Investments"].Select("InvID="+InvID);
			Text="Price History - "+ir[0]["Name"];
			foreach(DataRow r in Form1.FMain.dataSet1.Tables["PriceHistory"].Select("InvID="+InvID,"Date ASC"))
			{
				ListViewItem li=new ListViewItem(((DateTime)r["Date"]).ToShortDateString());
				li.SubItems.Add(((decimal)r["Amount"]).ToString("N"));
				listView1.Items.Add(li);
			}
		}
	}
}
