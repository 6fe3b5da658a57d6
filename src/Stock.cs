/*
 * Edits one row of the Investments table in Form1.FMain.dataSet1. Stock_Load lists the investment
 * accounts (Accounts with Type 3), and when InvID is set it loads that row and locks its account.
 * button1_Click writes the fields back, adds the row if it is new, and marks the data as modified.
 * The static UpdatePrice and UpdateInv keep the row's Price in step with PriceHistory and need no
 * open form.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Adds or edits an investment (new when InvID is not set): its name, symbol, type and investment account.
	/// Also records prices: UpdatePrice and UpdateInv.
	/// </summary>
	public class Stock : Form
	{
		public int InvID=-1;
		/// <summary>
		/// AccIDs in the same order as comboBox2's items, so an index into one picks the matching
		/// entry of the other.
		/// </summary>
		private ArrayList accids=new ArrayList();
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		public TextBox textBox1;
		public TextBox textBox2;
		public ComboBox comboBox1;
		public ComboBox comboBox2;
		private Button button1;
		private Button button2;

		public Stock()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			label2=new Label();
			label3=new Label();
			label4=new Label();
			textBox1=new TextBox();
			textBox2=new TextBox();
			comboBox1=new ComboBox();
			comboBox2=new ComboBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(8,19);
			label1.Name="label1";
			label1.Size=new Size(72,16);
			label1.Text="Name";
			label1.TextAlign=ContentAlignment.MiddleRight;

			textBox1.Location=new Point(88,16);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(208,20);
			textBox1.TabIndex=0;

			label2.Location=new Point(8,51);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.Text="Symbol";
			label2.TextAlign=ContentAlignment.MiddleRight;

			textBox2.Location=new Point(88,48);
			textBox2.Name="textBox2";
			textBox2.Size=new Size(96,20);
			textBox2.TabIndex=1;

			label3.Location=new Point(8,83);
			label3.Name="label3";
			label3.Size=new Size(72,16);
			label3.Text="Type";
			label3.TextAlign=ContentAlignment.MiddleRight;

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(new object[] {"Stocks","Mutual Fund","Money Market","Index"});
			comboBox1.Location=new Point(88,80);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(208,21);
			comboBox1.TabIndex=2;

			label4.Location=new Point(8,115);
			label4.Name="label4";
			label4.Size=new Size(72,16);
			label4.Text="Account";
			label4.TextAlign=ContentAlignment.MiddleRight;

			comboBox2.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox2.Location=new Point(88,112);
			comboBox2.Name="comboBox2";
			comboBox2.Size=new Size(208,21);
			comboBox2.TabIndex=3;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(140,152);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=4;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(221,152);
			button2.Name="button2";
			button2.Size=new Size(75,23);
			button2.TabIndex=5;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(312,188);
			Controls.Add(label1);
			Controls.Add(textBox1);
			Controls.Add(label2);
			Controls.Add(textBox2);
			Controls.Add(label3);
			Controls.Add(comboBox1);
			Controls.Add(label4);
			Controls.Add(comboBox2);
			Controls.Add(button1);
			Controls.Add(button2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="Stock";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="New Investment";
			Load+=new EventHandler(Stock_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		private void Stock_Load(object sender, EventArgs e)
		{
			foreach(DataRow r in Form1.FMain.dataSet1.Tables["Accounts"].Select("Type=3","Name ASC"))
			{
				comboBox2.Items.Add((string)r["Name"]);
				accids.Add((int)r["AccID"]);
			}
			comboBox1.SelectedIndex=0;
			if(InvID==-1)
			{
				comboBox2.SelectedIndex=accids.Count>0 ? 0 : -1;
				return;
			}
			// An investment keeps its account: its transactions are filed under it.
			DataRow inv=Form1.FMain.dataSet1.Tables["Investments"].Select("InvID="+InvID)[0];
			Text="Edit Investment";
			textBox1.Text=(string)inv["Name"];
			textBox2.Text=inv["Symbol"].ToString();
			// The stored Type is used directly as an index into comboBox1's four entries, so their
			// order must match the stored values.
			comboBox1.SelectedIndex=(int)inv["Type"];
			comboBox2.SelectedIndex=accids.IndexOf((int)inv["AccID"]);
			comboBox2.Enabled=false;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if(textBox1.Text.Trim()=="")
			{
				MessageBox.Show("Please enter a name for the investment.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			if(comboBox2.SelectedIndex<0)
			{
				MessageBox.Show("No investment accounts available!","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			DataTable invs=Form1.FMain.dataSet1.Tables["Investments"];
			DataRow inv;
			if(InvID==-1)
			{
				inv=invs.NewRow();
				inv["AccID"]=accids[comboBox2.SelectedIndex];
				inv["Price"]=0m;
				inv["Qty"]=0;
			}
			else
				inv=invs.Select("InvID="+InvID)[0];
			inv["Name"]=textBox1.Text.Trim();
			inv["Symbol"]=textBox2.Text.Trim().ToUpper();
			inv["Type"]=comboBox1.SelectedIndex;
			if(InvID==-1)
			{
				invs.Rows.Add(inv);
				// InvID is read back only after the row is in the table, so after OK a caller
				// finds the new row's id in the public field.
				InvID=(int)inv["InvID"];
			}
			Form1.FMain.Modified=true;
			DialogResult=DialogResult.OK;
		}

		/// <summary>
		/// Records a price of the investment on a date (Source: the activity that gave it, 0 for a download),
		/// and makes it the current price unless a later price is recorded.
		/// </summary>
		public static void UpdatePrice(decimal price, int invID, DateTime date, int source)
		{
			DataTable prices=Form1.FMain.dataSet1.Tables["PriceHistory"];
			DataRow r=prices.NewRow();
			r["InvID"]=invID;
			r["Date"]=date.Date;
			r["Amount"]=price;
			r["Source"]=source;
			prices.Rows.Add(r);
			DataRow inv=Form1.FMain.dataSet1.Tables["Investments"].Select("InvID="+invID)[0];
			// A price becomes the current Price only if no later-dated price exists for the same
			// investment; a back-dated price goes into the history and leaves Price alone. The
			// filter writes the date as MM/dd/yyyy in the invariant culture, the form DataTable
			// expressions read between # signs.
			if(prices.Select("InvID="+invID+" AND Date>#"+date.Date.ToString("MM/dd/yyyy",CultureInfo.InvariantCulture)+"#").Length==0)
				inv["Price"]=price;
			InvRegister.UpdateBal((int)inv["AccID"]);
		}

		/// <summary>
		/// Sets the current price again from the newest price recorded, after one has been removed.
		/// </summary>
		public static void UpdateInv(int invID)
		{
			DataRow[] rows=Form1.FMain.dataSet1.Tables["PriceHistory"].Select("InvID="+invID,"Date DESC");
			if(rows.Length>0)
				Form1.FMain.dataSet1.Tables["Investments"].Select("InvID="+invID)[0]["Price"]=rows[0]["Amount"];
		}
	}
}
