using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// The report window: income and spending by category and subcategory for a period, in the base currency.
	/// </summary>
	public class viewer : Form
	{
		public ComboBox comboBox1;
		public Panel panel2;
		private Panel panel1;
		private Label label1;
		public DataElement deCat;
		public DataElement deAmount;
		// Per row: whether it is a subcategory row, and 6 for heading and total rows (drawn bold).
		public ArrayList Indents=new ArrayList();
		public ArrayList Vals=new ArrayList();

		public viewer()
		{
			InitializeComponent();
			deCat=new DataElement();
			deCat.myList=new ArrayList();
			deCat.Indentable=true;
			deCat.x=8;
			deCat.length=220;
			deAmount=new DataElement();
			deAmount.myList=new ArrayList();
			deAmount.Numeric=true;
			deAmount.CStyle=true;
			deAmount.bAlign=bAlignment.alRight;
			deAmount.x=260;
			deAmount.length=110;
			comboBox1.SelectedIndex=1;
		}

		private void InitializeComponent()
		{
			panel1=new Panel();
			label1=new Label();
			comboBox1=new ComboBox();
			panel2=new Panel();
			panel1.SuspendLayout();
			SuspendLayout();

			panel1.Controls.Add(comboBox1);
			panel1.Controls.Add(label1);
			panel1.Dock=DockStyle.Top;
			panel1.Location=new Point(0,0);
			panel1.Name="panel1";
			panel1.Size=new Size(400,32);
			panel1.TabIndex=0;

			label1.Location=new Point(8,9);
			label1.Name="label1";
			label1.Size=new Size(88,16);
			label1.TabIndex=0;
			label1.Text="Report Period";

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(new object[] {"This week","This month","This year","Next week","Next month","Next year","Last week","Last month","Last year"});
			comboBox1.Location=new Point(104,6);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(208,21);
			comboBox1.TabIndex=1;
			comboBox1.SelectedIndexChanged+=new EventHandler(comboBox1_SelectedIndexChanged);

			panel2.AutoScroll=true;
			panel2.BackColor=Color.White;
			panel2.Dock=DockStyle.Fill;
			panel2.Location=new Point(0,32);
			panel2.Name="panel2";
			panel2.Size=new Size(400,368);
			panel2.TabIndex=2;
			panel2.Paint+=new PaintEventHandler(panel2_Paint);

			AutoScaleBaseSize=new Size(5,13);
			ClientSize=new Size(400,400);
			Controls.Add(panel2);
			Controls.Add(panel1);
			Name="viewer";
			Text="Reports";
			panel1.ResumeLayout(false);
			ResumeLayout(false);
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillReport();
		}

		/// <summary>
		/// Rebuilds the rows for the chosen period: income, then spending, each with its total.
		/// </summary>
		public void FillReport()
		{
			DateTime from=DateTime.Today,to=DateTime.Today;
			BudgetScreen.GetRange(ref from,ref to,comboBox1.SelectedIndex);
			deCat.myList.Clear();
			deAmount.myList.Clear();
			Indents.Clear();
			Vals.Clear();
			AddSection("Income",1,from,to);
			AddSection("Spending",0,from,to);
			panel2.AutoScrollMinSize=new Size(400,16+Vals.Count*(deCat.itsFont.Height+4));
			panel2.Invalidate();
		}

		/// <summary>
		/// Adds the heading, the categories of one Type with their subcategories (those with no amount are left out) and the total.
		/// </summary>
		private void AddSection(string title,int type,DateTime from,DateTime to)
		{
			DataSet ds=Form1.FMain.dataSet1;
			decimal total=0;
			AddRow(title,"",false,6);
			foreach(DataRow cat in ds.Tables["Category"].Select("Type="+type,"Name"))
			{
				int c=(int)cat["CatID"];
				decimal amount=BudgetScreen.GetCatTotal(c,-1,from,to,true);
				if(amount==0)
					continue;
				total+=amount;
				AddRow((string)cat["Name"],amount.ToString("N2"),false,0);
				foreach(DataRow sub in ds.Tables["Subcats"].Select("CatID="+c,"Name"))
				{
					decimal subamount=BudgetScreen.GetCatTotal(c,(int)sub["SubID"],from,to,false);
					if(subamount!=0)
						AddRow((string)sub["Name"],subamount.ToString("N2"),true,0);
				}
			}
			AddRow("Total "+title.ToLower(),total.ToString("N2"),false,6);
		}

		private void AddRow(string name,string amount,bool indent,int val)
		{
			deCat.myList.Add(name);
			deAmount.myList.Add(amount);
			Indents.Add(indent);
			Vals.Add(val);
		}

		private void panel2_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.TranslateTransform(panel2.AutoScrollPosition.X,panel2.AutoScrollPosition.Y);
			for(int i=0;i<Vals.Count;i++)
			{
				deCat.y=deAmount.y=8+i*(deCat.itsFont.Height+4);
				deCat.Draw(e.Graphics,i,(bool)Indents[i],(int)Vals[i]);
				deAmount.Draw(e.Graphics,i,(bool)Indents[i],(int)Vals[i]);
			}
		}

		/// <summary>
		/// An amount in the account's currency, in the base currency.
		/// </summary>
		public static decimal mConvert(int AccID, decimal amount)
		{
			DataRow[] acc=Form1.FMain.dataSet1.Tables["Accounts"].Select("AccID="+AccID);
			int curr=(int)acc[0]["Currency"];
			if(curr==Form1.FMain.BaseID)
				return amount;
			return amount*FExRate.GetRate(0,curr);
		}

		/// <summary>
		/// A transaction's amount in the base currency, with its sign.
		/// </summary>
		public static decimal mConvert(DataRow row)
		{
			return mConvert((int)row["AccID"],(decimal)row["Amount"]);
		}

		/// <summary>
		/// A split line's amount in the base currency, unsigned: the caller adds or subtracts it by its parent's sign.
		/// </summary>
		public static decimal SplitConvert(DataRow split, DataRow parent)
		{
			return Math.Abs(mConvert((int)parent["AccID"],(decimal)split["Amount"]));
		}
	}
}
