/*
 * Enters or edits one investment transaction in the shared data set. StockTrans_Load fills the
 * cash-account list and the investments of AccID (or only Specific), then loads the existing row
 * when TransID is set. Figures_Changed enables the fields the chosen activity uses and recomputes
 * the total. button1_Click parses and checks the figures and passes them to Save, which also
 * updates quantity, price, cash and balances.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Enters or edits an investment transaction (new when TransID is not set). Saving is the inverse of
	/// InvRegister.DeleteTrans: the InvTrans row, the investment's quantity, a price and the linked cash row.
	/// </summary>
	public class StockTrans : Form
	{
		/// <summary>
		/// The investment account the transaction belongs to. Set it before showing the dialog:
		/// Load filters the investments by it and preselects it as the cash account.
		/// </summary>
		public int AccID;
		/// <summary>
		/// -1 lists every investment of AccID; any other value offers and preselects only that
		/// InvID.
		/// </summary>
		public int Specific=-1;
		public int TransID=-1;
		/// <summary>
		/// invids and accids hold ids in the same order as the items of comboBox1 and comboBox3.
		/// </summary>
		private ArrayList invids=new ArrayList();
		private ArrayList accids=new ArrayList();
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		private Label label6;
		private Label label7;
		private Label label8;
		private Label label9;
		public DateTimePicker dateTimePicker1;
		public ComboBox comboBox1;
		public ComboBox comboBox2;
		public ComboBox comboBox3;
		public TextBox textBox1;
		public TextBox textBox2;
		public TextBox textBox3;
		public TextBox textBox4;
		public TextBox textBox5;
		private Button button1;
		private Button button2;

		public StockTrans()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			label1=new Label();
			label2=new Label();
			label3=new Label();
			label4=new Label();
			label5=new Label();
			label6=new Label();
			label7=new Label();
			label8=new Label();
			label9=new Label();
			dateTimePicker1=new DateTimePicker();
			comboBox1=new ComboBox();
			comboBox2=new ComboBox();
			comboBox3=new ComboBox();
			textBox1=new TextBox();
			textBox2=new TextBox();
			textBox3=new TextBox();
			textBox4=new TextBox();
			textBox5=new TextBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(8,19);
			label1.Name="label1";
			label1.Size=new Size(72,16);
			label1.Text="Date";
			label1.TextAlign=ContentAlignment.MiddleRight;

			dateTimePicker1.Format=DateTimePickerFormat.Short;
			dateTimePicker1.Location=new Point(88,16);
			dateTimePicker1.Name="dateTimePicker1";
			dateTimePicker1.Size=new Size(112,20);
			dateTimePicker1.TabIndex=0;

			label2.Location=new Point(8,51);
			label2.Name="label2";
			label2.Size=new Size(72,16);
			label2.Text="Investment";
			label2.TextAlign=ContentAlignment.MiddleRight;

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Location=new Point(88,48);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(176,21);
			comboBox1.TabIndex=1;

			label3.Location=new Point(8,83);
			label3.Name="label3";
			label3.Size=new Size(72,16);
			label3.Text="Activity";
			label3.TextAlign=ContentAlignment.MiddleRight;

			comboBox2.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox2.Items.AddRange(new object[] {"Buy","Sell","Dividend","Reinvest Dividend","Add shares","Remove shares",
				"Other Income","Other Expense","Interest","Reinvest Interest"});
			comboBox2.Location=new Point(88,80);
			comboBox2.Name="comboBox2";
			comboBox2.Size=new Size(176,21);
			comboBox2.TabIndex=3;
			comboBox2.SelectedIndexChanged+=new EventHandler(Figures_Changed);

			label4.Location=new Point(8,115);
			label4.Name="label4";
			label4.Size=new Size(72,16);
			label4.Text="Quantity";
			label4.TextAlign=ContentAlignment.MiddleRight;

			textBox1.Location=new Point(88,112);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(112,20);
			textBox1.TabIndex=4;
			textBox1.Text="0";
			textBox1.TextAlign=HorizontalAlignment.Right;
			textBox1.TextChanged+=new EventHandler(Figures_Changed);

			label5.Location=new Point(8,147);
			label5.Name="label5";
			label5.Size=new Size(72,16);
			label5.Text="Price";
			label5.TextAlign=ContentAlignment.MiddleRight;

			textBox2.Location=new Point(88,144);
			textBox2.Name="textBox2";
			textBox2.Size=new Size(112,20);
			textBox2.TabIndex=5;
			textBox2.Text="0.00";
			textBox2.TextAlign=HorizontalAlignment.Right;
			textBox2.TextChanged+=new EventHandler(Figures_Changed);

			label6.Location=new Point(8,179);
			label6.Name="label6";
			label6.Size=new Size(72,16);
			label6.Text="Commission";
			label6.TextAlign=ContentAlignment.MiddleRight;

			textBox3.Location=new Point(88,176);
			textBox3.Name="textBox3";
			textBox3.Size=new Size(112,20);
			textBox3.TabIndex=6;
			textBox3.Text="0.00";
			textBox3.TextAlign=HorizontalAlignment.Right;
			textBox3.TextChanged+=new EventHandler(Figures_Changed);

			label7.Location=new Point(8,211);
			label7.Name="label7";
			label7.Size=new Size(72,16);
			label7.Text="Total";
			label7.TextAlign=ContentAlignment.MiddleRight;

			textBox4.Location=new Point(88,208);
			textBox4.Name="textBox4";
			textBox4.Size=new Size(112,20);
			textBox4.TabIndex=7;
			textBox4.Text="0.00";
			textBox4.TextAlign=HorizontalAlignment.Right;

			label8.Location=new Point(8,243);
			label8.Name="label8";
			label8.Size=new Size(72,16);
			label8.Text="Comment";
			label8.TextAlign=ContentAlignment.MiddleRight;

			textBox5.Location=new Point(88,240);
			textBox5.Name="textBox5";
			textBox5.Size=new Size(228,20);
			textBox5.TabIndex=8;

			label9.Location=new Point(8,275);
			label9.Name="label9";
			label9.Size=new Size(72,16);
			label9.Text="Cash account";
			label9.TextAlign=ContentAlignment.MiddleRight;

			comboBox3.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox3.Location=new Point(88,272);
			comboBox3.Name="comboBox3";
			comboBox3.Size=new Size(228,21);
			comboBox3.TabIndex=9;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(160,312);
			button1.Name="button1";
			button1.Size=new Size(75,23);
			button1.TabIndex=10;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(241,312);
			button2.Name="button2";
			button2.Size=new Size(75,23);
			button2.TabIndex=11;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(332,348);
			Controls.Add(label1);
			Controls.Add(dateTimePicker1);
			Controls.Add(label2);
			Controls.Add(comboBox1);
			Controls.Add(label3);
			Controls.Add(comboBox2);
			Controls.Add(label4);
			Controls.Add(textBox1);
			Controls.Add(label5);
			Controls.Add(textBox2);
			Controls.Add(label6);
			Controls.Add(textBox3);
			Controls.Add(label7);
			Controls.Add(textBox4);
			Controls.Add(label8);
			Controls.Add(textBox5);
			Controls.Add(label9);
			Controls.Add(comboBox3);
			Controls.Add(button1);
			Controls.Add(button2);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="StockTrans";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Investment Transaction";
			Load+=new EventHandler(StockTrans_Load);
			ResumeLayout(false);
			PerformLayout();
		}

		// Activities with a quantity, with a price, and with cash paid (-1) or received (+1).
		static bool HasQty(int a) { return a!=2 && a!=6 && a!=7 && a!=8; }
		/// <summary>
		/// Remove shares (5) keeps a quantity but takes no price, so no price is recorded for it.
		/// </summary>
		static bool HasPrice(int a) { return HasQty(a) && a!=5; }
		static int Cash(int a)
		{
			switch(a)
			{
				case 0: case 7: return -1;		// Buy, Other Expense
				case 1: case 2: case 6: case 8: return 1;	// Sell, Dividend, Other Income, Interest
				default: return 0;				// reinvested, added or removed shares move no cash
			}
		}

		private void FillInvestments(int select)
		{
			comboBox1.Items.Clear();
			invids.Clear();
			string filter="AccID="+AccID+(Specific==-1 ? "" : " AND InvID="+Specific);
			foreach(DataRow r in Form1.FMain.dataSet1.Tables["Investments"].Select(filter,"Name ASC"))
			{
				comboBox1.Items.Add((string)r["Name"]);
				invids.Add((int)r["InvID"]);
			}
			// Selects the requested id if it is listed, otherwise the first entry, otherwise -1
			// when the account has no investments; OK then refuses to save.
			comboBox1.SelectedIndex=invids.Contains(select) ? invids.IndexOf(select) : (invids.Count>0 ? 0 : -1);
		}

		private void StockTrans_Load(object sender, EventArgs e)
		{
			// Setting the activity fires Figures_Changed, which enables the right fields before
			// any figures are loaded.
			comboBox2.SelectedIndex=0;
			// The account that pays or receives the cash: the investment account unless another is chosen.
			foreach(DataRow a in Form1.FMain.dataSet1.Tables["Accounts"].Select("","Name ASC"))
			{
				comboBox3.Items.Add((string)a["Name"]);
				accids.Add((int)a["AccID"]);
			}
			comboBox3.SelectedIndex=accids.IndexOf(AccID);
			if(TransID==-1)
			{
				FillInvestments(Specific);
				return;
			}
			DataRow r=Form1.FMain.dataSet1.Tables["InvTrans"].Select("ITransID="+TransID)[0];
			FillInvestments((int)r["InvID"]);
			dateTimePicker1.Value=(DateTime)r["Date"];
			comboBox2.SelectedIndex=(int)r["Activity"];
			textBox1.Text=r["Qty"].ToString();
			textBox2.Text=((decimal)r["Price"]).ToString("N");
			textBox3.Text=r["Commission"]==DBNull.Value ? "0.00" : ((decimal)r["Commission"]).ToString("N");
			textBox4.Text=((decimal)r["Amount"]).ToString("N");
			textBox5.Text=r["Comment"].ToString();
			if(r["LinkAcct"]!=DBNull.Value)
				comboBox3.SelectedIndex=accids.IndexOf((int)r["LinkAcct"]);
		}

		// Shows only the figures the activity takes, and the total of quantity, price and commission.
		private void Figures_Changed(object sender, EventArgs e)
		{
			int a=comboBox2.SelectedIndex;
			textBox1.Enabled=HasQty(a);
			textBox2.Enabled=HasPrice(a);
			textBox3.Enabled=a==0 || a==1;
			textBox4.Enabled=!HasQty(a);
			comboBox3.Enabled=Cash(a)!=0;
			decimal total;
			// The Total box is overwritten only for activities with a quantity, and only when the
			// figures parse; otherwise it keeps what was typed. For example, quantity 10, price
			// 2.50 and commission 1.00 give 26.00 for a Buy and 24.00 for a Sell.
			if(HasQty(a) && (total=Total(a))>=0)
				textBox4.Text=total.ToString("N");
		}

		// Quantity times price, with the commission added to a cost or taken off a sale; -1 when a figure is not a number.
		private decimal Total(int a)
		{
			try
			{
				if(a==5)
					return 0;
				decimal total=int.Parse(textBox1.Text)*decimal.Parse(textBox2.Text);
				decimal comm=(a==0 || a==1) ? decimal.Parse(textBox3.Text) : 0;
				return a==1 ? total-comm : total+comm;
			}
			catch(FormatException)
			{
				return -1;
			}
		}

		private void button1_Click(object sender, EventArgs e)
		{
			int a=comboBox2.SelectedIndex;
			if(comboBox1.SelectedIndex<0)
			{
				MessageBox.Show("Please choose an investment.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return;
			}
			// Activities with a quantity take the computed total; the others take the typed Total,
			// parsed below.
			decimal amount=HasQty(a) ? Total(a) : -1;
			int qty=0;
			decimal price=0, comm=0;
			try
			{
				if(HasQty(a))
					qty=int.Parse(textBox1.Text);
				if(HasPrice(a))
					price=decimal.Parse(textBox2.Text);
				if(a==0 || a==1)
					comm=decimal.Parse(textBox3.Text);
				if(!HasQty(a))
					amount=decimal.Parse(textBox4.Text);
			}
			catch(FormatException)
			{
				amount=-1;
			}
			// A -1 from Total, or a parse failure, reaches this check as a negative amount.
			if(amount<0 || qty<0 || price<0)
			{
				MessageBox.Show("Invalid number","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// The demo limit holds in another account that takes the cash row, as it does in the investment account.
			int cash=(int)accids[comboBox3.SelectedIndex];
			if(Cash(a)!=0 && cash!=AccID && Form1.FMain.DemoFull(cash))
				return;

			Save((int)invids[comboBox1.SelectedIndex],dateTimePicker1.Value.Date,a,qty,price,comm,amount,textBox5.Text,cash);
			DialogResult=DialogResult.OK;
		}

		/// <summary>
		/// Writes the investment transaction (a new one, or TransID's in place of the old): the InvTrans row, the
		/// linked Flag 9 cash row of an activity that moves cash (in account cash), the investment's quantity and price, the balances.
		/// </summary>
		public void Save(int invID, DateTime date, int a, int qty, decimal price, decimal comm, decimal amount, string comment, int cash)
		{
			DataSet ds=Form1.FMain.dataSet1;
			DataTable invtrans=ds.Tables["InvTrans"];
			DataTable trans=ds.Tables["Transactions"];
			DataRow inv=ds.Tables["Investments"].Select("InvID="+invID)[0];
			// An edit takes the old transaction out everywhere, then enters it again under the same id.
			if(TransID!=-1)
				InvRegister.DeleteTrans(TransID);
			DataRow r=invtrans.NewRow();
			if(TransID!=-1)
				r["ITransID"]=TransID;
			r["AccID"]=AccID;
			r["InvID"]=invID;
			r["Date"]=date;
			r["Activity"]=a;
			r["Qty"]=qty;
			r["Price"]=price;
			r["Commission"]=comm;
			r["Amount"]=amount;
			r["Comment"]=comment;
			if(Cash(a)!=0)
			{
				DataRow c=trans.NewRow();
				c["AccID"]=cash;
				c["Date"]=date;
				c["Num"]="";
				c["Payee"]=comboBox2.Items[a]+": "+inv["Name"];
				// The cash row's sign follows Cash(a). A Buy of 26.00 books -26.00 in the cash
				// account with Type 0; a Dividend of 5.00 books +5.00 with Type 1.
				c["Amount"]=Cash(a)*amount;
				c["Type"]=Cash(a)<0 ? 0 : 1;
				c["State"]=0;
				c["Comment"]=comment;
				c["Flag"]=9;
				trans.Rows.Add(c);
				// The cash row's TransID is read into LinkID only after the row is added, which
				// ties the investment row to its cash row.
				trans.AcceptChanges();
				r["LinkAcct"]=cash;
				r["LinkID"]=c["TransID"];
			}
			invtrans.Rows.Add(r);
			invtrans.AcceptChanges();

			// Sell and Remove shares take shares away, every other activity adds its quantity.
			inv["Qty"]=(int)inv["Qty"]+(a==1 || a==5 ? -qty : qty);
			if(HasPrice(a))
				Stock.UpdatePrice(price,invID,date,a);
			if(Cash(a)!=0)
				Form1.FMain.UpdateBalance(cash,Cash(a)*amount);
			InvRegister.UpdateBal(AccID);
			InvRegister.UpdateBal(cash);
			Form1.FMain.Modified=true;
		}
	}
}
