/*
 * Dialog that writes one row of the Accounts table in Form1.FMain.dataSet1. Load binds the
 * currency list to the Currency table and, when editing, copies the row's fields into the
 * controls. OK checks the name and starting balance, writes them back, commits the table and has
 * the main form recompute that account's balances. Type and CIndex are stored as list positions,
 * so the order of the type items and of the Currency rows must stay in step with the stored
 * values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace finance
{
	/// <summary>
	/// Adds a new account (IsNew) or edits the account whose AccID is in theRow.
	/// </summary>
	public class Account : Form
	{
		public bool IsNew;
		public int theRow;
		private Label label1;
		private TextBox textBox1;
		private Label label2;
		private ComboBox comboBox1;
		private Label label3;
		private ComboBox comboBox2;
		private Label label4;
		private TextBox textBox2;
		private Button button1;
		private Button button2;
		private System.ComponentModel.Container components=null;

		public Account()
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
			textBox1=new TextBox();
			label2=new Label();
			comboBox1=new ComboBox();
			label3=new Label();
			comboBox2=new ComboBox();
			label4=new Label();
			textBox2=new TextBox();
			button1=new Button();
			button2=new Button();
			SuspendLayout();

			label1.Location=new Point(16,19);
			label1.Name="label1";
			label1.Size=new Size(96,16);
			label1.TabIndex=0;
			label1.Text="Account name:";

			textBox1.Location=new Point(120,16);
			textBox1.Name="textBox1";
			textBox1.Size=new Size(232,20);
			textBox1.TabIndex=1;
			textBox1.Text="";

			label2.Location=new Point(16,51);
			label2.Name="label2";
			label2.Size=new Size(96,16);
			label2.TabIndex=2;
			label2.Text="Type:";

			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Items.AddRange(new object[] {"Bank","Credit Card","Cash","Investment","Liability"});
			comboBox1.Location=new Point(120,48);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(232,21);
			comboBox1.TabIndex=3;

			label3.Location=new Point(16,83);
			label3.Name="label3";
			label3.Size=new Size(96,16);
			label3.TabIndex=4;
			label3.Text="Currency:";

			comboBox2.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox2.Location=new Point(120,80);
			comboBox2.Name="comboBox2";
			comboBox2.Size=new Size(232,21);
			comboBox2.TabIndex=5;

			label4.Location=new Point(16,115);
			label4.Name="label4";
			label4.Size=new Size(96,16);
			label4.TabIndex=6;
			label4.Text="Starting balance:";

			textBox2.Location=new Point(120,112);
			textBox2.Name="textBox2";
			textBox2.Size=new Size(120,20);
			textBox2.TabIndex=7;
			textBox2.Text="0.00";
			textBox2.TextAlign=HorizontalAlignment.Right;

			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(196,152);
			button1.Name="button1";
			button1.TabIndex=8;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(277,152);
			button2.Name="button2";
			button2.TabIndex=9;
			button2.Text="Cancel";

			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(368,188);
			Controls.Add(button2);
			Controls.Add(button1);
			Controls.Add(textBox2);
			Controls.Add(label4);
			Controls.Add(comboBox2);
			Controls.Add(label3);
			Controls.Add(comboBox1);
			Controls.Add(label2);
			Controls.Add(textBox1);
			Controls.Add(label1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="Account";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Account";
			Load+=new EventHandler(Account_Load);
			ResumeLayout(false);
		}

		private void Account_Load(object sender, EventArgs e)
		{
			comboBox2.DataSource=Form1.FMain.dataSet1.Tables["Currency"];
			comboBox2.DisplayMember="Name";
			comboBox2.ValueMember="CurrID";
			if(IsNew)
			{
				Text="New Account";
				comboBox1.SelectedIndex=0;
				// BaseIndex from the main form gives the starting currency, as a position in the
				// bound Currency list.
				comboBox2.SelectedIndex=Form1.FMain.BaseIndex;
				return;
			}
			Text="Edit Account";
			DataRow r=Form1.FMain.dataSet1.Tables["Accounts"].Select("AccID="+theRow)[0];
			textBox1.Text=(string)r["Name"];
			comboBox1.SelectedIndex=(int)r["Type"];
			// CIndex is a position in the bound Currency list, so it only works after DataSource
			// is set above.
			comboBox2.SelectedIndex=(int)r["CIndex"];
			textBox2.Text=((decimal)r["StartBalance"]).ToString("N");
		}

		private void button1_Click(object sender, EventArgs e)
		{
			if(textBox1.Text.Trim()=="")
			{
				MessageBox.Show("Enter a name for the account.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			decimal start;
			try
			{
				start=decimal.Parse(textBox2.Text);
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid number","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			DataTable dt=Form1.FMain.dataSet1.Tables["Accounts"];
			DataRow r=IsNew ? dt.NewRow() : dt.Select("AccID="+theRow)[0];
			// The selected item is a row view of the Currency table, so the account copies that
			// currency's CurrID and Code along with its list position.
			DataRowView cur=(DataRowView)comboBox2.SelectedItem;
			r["Name"]=textBox1.Text.Trim();
			r["Type"]=comboBox1.SelectedIndex;
			r["Currency"]=cur["CurrID"];
			r["CIndex"]=comboBox2.SelectedIndex;
			r["Code"]=cur["Code"];
			r["StartBalance"]=start;
			if(IsNew)
			{
				// A new account has no transactions yet, so its current and ending balances start
				// equal to the starting balance.
				r["CurrBalance"]=start;
				r["EndBalance"]=start;
				dt.Rows.Add(r);
			}
			dt.AcceptChanges();
			// The balances are recomputed from the new starting balance; this also marks the file modified.
			Form1.FMain.UpdateBalance((int)r["AccID"],0);
			DialogResult=DialogResult.OK;
		}
	}
}
