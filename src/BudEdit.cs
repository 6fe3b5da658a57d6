/*
 * Edits one Budgets row in Form1.FMain.dataSet1 through a category picker, a recurring amount,
 * twelve monthly boxes and notification settings. Load lists the categories of Type with their
 * subcategories as yawdata items and, when BudID is set, copies that row into the controls. The
 * radio buttons decide which amount controls are enabled. OK parses every number, finds or creates
 * the category, then writes and commits the row. Type and BudID must be set before the form is
 * shown, because Load reads both.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Creates (BudID -1) or edits a row of Budgets for a category or subcategory of the budget's Type
	/// (0 expenditure, 1 income): a recurring Amount per Frequency (0 daily .. 7 yearly) or twelve monthly
	/// amounts (ordinals 6..17), and the overspend notice (NotType 0 NotAmount, 1 the budget, 2 85% of it).
	/// </summary>
	public class BudEdit : Form
	{
		public int Type;
		public int BudID;
		private Label label1;
		private ComboBox comboBox1;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private Label label2;
		private TextBox textBox1;
		private Label label3;
		private ComboBox comboBox2;
		/// <summary>
		/// Index 0 is January. InitializeComponent lays the boxes out three per row, with month i
		/// in column i%3 and row i/3, so May (i=4) sits at x 190, y 150.
		/// </summary>
		private TextBox[] months;
		private CheckBox checkBox1;
		private ComboBox comboBox3;
		private Label label4;
		private TextBox textBox2;
		private Button button1;
		private Button button2;

		public BudEdit()
		{
			InitializeComponent();
			// Set after InitializeComponent to mark a new budget; the caller overwrites it to edit
			// an existing row.
			BudID=-1;
		}

		private void InitializeComponent()
		{
			label1=new Label();
			comboBox1=new ComboBox();
			radioButton1=new RadioButton();
			radioButton2=new RadioButton();
			label2=new Label();
			textBox1=new TextBox();
			label3=new Label();
			comboBox2=new ComboBox();
			months=new TextBox[12];
			checkBox1=new CheckBox();
			comboBox3=new ComboBox();
			label4=new Label();
			textBox2=new TextBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,16);
			label1.Name="label1";
			label1.Size=new Size(64,16);
			label1.TabIndex=0;
			label1.Text="Category:";

			comboBox1.Location=new Point(88,12);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(288,21);
			comboBox1.TabIndex=1;

			radioButton1.Checked=true;
			radioButton1.Location=new Point(16,44);
			radioButton1.Name="radioButton1";
			radioButton1.Size=new Size(360,20);
			radioButton1.TabIndex=2;
			radioButton1.Text="The same amount every period";
			radioButton1.CheckedChanged+=new EventHandler(radioButton1_CheckedChanged);

			label2.Location=new Point(32,72);
			label2.Name="label2";
			label2.Size=new Size(52,16);
			label2.TabIndex=3;
			label2.Text="Amount:";

			textBox1.Location=new Point(88,68);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(96,20);
			textBox1.TabIndex=4;
			textBox1.Text="0.00";
			textBox1.TextAlign=HorizontalAlignment.Right;

			label3.Location=new Point(200,72);
			label3.Name="label3";
			label3.Size=new Size(40,16);
			label3.TabIndex=5;
			label3.Text="Every:";

			comboBox2.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox2.Items.AddRange(new object[] {"Day","Week","Two weeks","Month","Two months","Quarter","Half year","Year"});
			comboBox2.Location=new Point(248,68);
			comboBox2.Name="comboBox2";
			comboBox2.Size=new Size(128,21);
			comboBox2.TabIndex=6;
			comboBox2.SelectedIndex=3;

			radioButton2.Location=new Point(16,100);
			radioButton2.Name="radioButton2";
			radioButton2.Size=new Size(360,20);
			radioButton2.TabIndex=7;
			radioButton2.Text="A different amount each month";

			for(int i=0;i<12;i++)
			{
				Label l=new Label();
				l.Location=new Point(32+i%3*120,128+i/3*26);
				l.Size=new Size(36,16);
				l.Text=new DateTime(2000,i+1,1).ToString("MMM")+":";
				months[i]=new TextBox();
				months[i].Enabled=false;
				months[i].Location=new Point(70+i%3*120,124+i/3*26);
				months[i].Name="month"+(i+1).ToString();
				months[i].Size=new Size(70,20);
				months[i].TabIndex=8+i;
				months[i].Text="0.00";
				months[i].TextAlign=HorizontalAlignment.Right;
				Controls.Add(months[i]);
				Controls.Add(l);
			}

			checkBox1.Location=new Point(16,236);
			checkBox1.Name="checkBox1";
			checkBox1.Size=new Size(160,20);
			checkBox1.TabIndex=20;
			checkBox1.Text="Notify me when I exceed";

			comboBox3.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox3.Items.AddRange(new object[] {"this limit","the budgeted amount","85% of the budgeted amount"});
			comboBox3.Location=new Point(184,234);
			comboBox3.Name="comboBox3";
			comboBox3.Size=new Size(192,21);
			comboBox3.TabIndex=21;
			comboBox3.SelectedIndex=1;

			label4.Location=new Point(32,268);
			label4.Name="label4";
			label4.Size=new Size(52,16);
			label4.TabIndex=22;
			label4.Text="Limit:";

			textBox2.Location=new Point(88,264);
			textBox2.Name="textBox2";
			textBox2.Size=new Size(96,20);
			textBox2.TabIndex=23;
			textBox2.Text="0.00";
			textBox2.TextAlign=HorizontalAlignment.Right;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(220,300);
			button1.Name="button1";
			button1.TabIndex=24;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(301,300);
			button2.Name="button2";
			button2.TabIndex=25;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(392,336);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(textBox2);
			Controls.Add(label4);
			Controls.Add(comboBox3);
			Controls.Add(checkBox1);
			Controls.Add(radioButton2);
			Controls.Add(comboBox2);
			Controls.Add(label3);
			Controls.Add(textBox1);
			Controls.Add(label2);
			Controls.Add(radioButton1);
			Controls.Add(comboBox1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="BudEdit";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Budget";
			Load+=new EventHandler(BudEdit_Load);
			ResumeLayout(false);
		}

		private void BudEdit_Load(object sender, EventArgs e)
		{
			// Each category of the budget's type is followed by its subcategories; SubID -1 is the whole category.
			DataRow[] cats=Form1.FMain.dataSet1.Tables["Category"].Select("Type="+Type.ToString(),"Name ASC");
			foreach(DataRow c in cats)
			{
				yawdata d=new yawdata();
				d.Text=((string)c["Name"]).Trim();
				d.CatID=(int)c["CatID"];
				d.SubID=-1;
				comboBox1.Items.Add(d);
				foreach(DataRow s in Form1.FMain.dataSet1.Tables["Subcats"].Select("CatID="+d.CatID.ToString(),"Name ASC"))
				{
					yawdata ds=new yawdata();
					ds.Text=d.Text+" : "+((string)s["Name"]).Trim();
					ds.CatID=d.CatID;
					ds.SubID=(int)s["SubID"];
					comboBox1.Items.Add(ds);
				}
			}
			if(BudID==-1)
				return;
			DataRow row=Form1.FMain.dataSet1.Tables["Budgets"].Select("BudID="+BudID.ToString())[0];
			// If no item has the row's CatID and SubID, the selection stays empty.
			foreach(yawdata d in comboBox1.Items)
				if(d.CatID==(int)row["CatID"] && d.SubID==(int)row["SubID"])
					comboBox1.SelectedItem=d;
			// Checking radioButton2 unchecks radioButton1, which fires radioButton1_CheckedChanged
			// and enables the month boxes. When Recurring is true nothing changes, and the default
			// enabled state already fits.
			radioButton2.Checked=!(bool)row["Recurring"];
			textBox1.Text=((decimal)row["Amount"]).ToString("N");
			comboBox2.SelectedIndex=(int)row["Frequency"];
			for(int i=0;i<12;i++)
				months[i].Text=((decimal)row[6+i]).ToString("N");
			checkBox1.Checked=(bool)row["Notify"];
			comboBox3.SelectedIndex=(int)row["NotType"];
			textBox2.Text=((decimal)row["NotAmount"]).ToString("N");
		}

		private void radioButton1_CheckedChanged(object sender, EventArgs e)
		{
			// Only radioButton1 has a handler, but the two buttons share a container, so checking
			// either one changes radioButton1.Checked and lands here.
			textBox1.Enabled=comboBox2.Enabled=radioButton1.Checked;
			foreach(TextBox t in months)
				t.Enabled=!radioButton1.Checked;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			string text=comboBox1.Text.Trim();
			if(text=="")
			{
				MessageBox.Show("No category selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			decimal amount,limit;
			decimal[] m=new decimal[12];
			try
			{
				amount=decimal.Parse(textBox1.Text);
				limit=decimal.Parse(textBox2.Text);
				// Both amounts and all twelve months are parsed whichever mode is chosen, so a bad
				// month box blocks OK even for a recurring budget.
				for(int i=0;i<12;i++)
					m[i]=decimal.Parse(months[i].Text);
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid number","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// Text that matches no entry is a new category ("Cat : Sub" also makes the subcategory), as in TransDiag.
			int CatID=0,SubID=-1;
			// Exact but case-insensitive match on the item text, so typing "food : dining" reuses
			// an existing "Food : Dining" entry.
			int index=comboBox1.FindStringExact(text);
			if(index==-1)
				TransDiag.InsertCategory(ref CatID,ref SubID,text,Type);
			else
			{
				CatID=((yawdata)comboBox1.Items[index]).CatID;
				SubID=((yawdata)comboBox1.Items[index]).SubID;
			}
			DataTable bud=Form1.FMain.dataSet1.Tables["Budgets"];
			DataRow row=BudID==-1 ? bud.NewRow() : bud.Select("BudID="+BudID.ToString())[0];
			row["CatID"]=CatID;
			row["SubID"]=SubID;
			row["Type"]=Type;
			// Amount, Frequency and the monthly values are all stored in either mode; Recurring
			// records which of them applies.
			row["Recurring"]=radioButton1.Checked;
			row["Amount"]=amount;
			row["Frequency"]=comboBox2.SelectedIndex;
			for(int i=0;i<12;i++)
				row[6+i]=m[i];
			row["Notify"]=checkBox1.Checked;
			row["NotType"]=comboBox3.SelectedIndex;
			row["NotAmount"]=limit;
			if(BudID==-1)
				bud.Rows.Add(row);
			bud.AcceptChanges();
			DialogResult=DialogResult.OK;
		}
	}
}
