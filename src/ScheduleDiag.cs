/*
 * Lets the user create or edit one scheduled bill (Mode 0, stored in dataSet1 "Schedules" with
 * split lines in "Schsplit") or one forecast item (Mode 1, stored in dataSet2 "ForeDat") as a
 * withdrawal, deposit or transfer. The caller sets Mode, SchID or ForcID, Type and TheState before
 * showing the form, because the Load handler reads them to choose between blank defaults and
 * filling the controls from an existing row. The radio-button handlers refill the account, payee
 * and category lists as the transaction kind changes. The Split dialog fills SplitTable, and the
 * exchange-rate handlers keep ISO and the converted amount in textBox1 in step with textBox5. The
 * OK handler checks the input, deletes any row being replaced, writes new rows and calls
 * AcceptChanges on the tables it edited.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using GlacialComponents.Controls;
using GlacialComponents;
namespace finance
{
	public class ScheduleDiag : System.Windows.Forms.Form
	{
	//0: Schedules 1: Forecast
	public int Mode;
 
	//0:Debit 1:Credit 2:Transfer
	//3: Liability Forecast 4: Trending items 5:Splits
	public int Type;
	/// <summary>
	/// Key of the schedule being edited; -1 means a new schedule, in both Load and OK.
	/// </summary>
	public int SchID;
	/// <summary>
	/// Copied unchanged into the State column of every forecast row that OK writes.
	/// </summary>
	public int TheState;
	/// <summary>
	/// ID of the ForeDat row being edited; -1 means a new forecast item.
	/// </summary>
	public int ForcID;
	/// <summary>
	/// ID of the other ForeDat row of a forecast transfer. Load sets it, and OK deletes that row
	/// together with the edited one, so the pair is replaced as a whole.
	/// </summary>
	public int TheOther;
	/// <summary>
	/// Split lines of the current schedule, read from Schsplit at load or rebuilt by the Split
	/// dialog; OK writes them back only while split is true.
	/// </summary>
	splitdata[] SplitTable;
	private System.Windows.Forms.Button button3;
	private System.Windows.Forms.Button button2;
	private System.Windows.Forms.Button button1;
	private System.Windows.Forms.TextBox textBox3;
	private System.Windows.Forms.Label label5;
	private System.Windows.Forms.Label label4;
	private System.Windows.Forms.Button button4;
	private System.Windows.Forms.ComboBox comboBox1;
	private System.Windows.Forms.Label label3;
	private System.Windows.Forms.Label label2;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.RadioButton radioButton3;
	private System.Windows.Forms.RadioButton radioButton2;
	private System.Windows.Forms.RadioButton radioButton1;
	private System.Windows.Forms.ComboBox comboBox3;
	private System.Windows.Forms.ComboBox comboBox4;
	private System.Windows.Forms.Label label8;
	private System.Windows.Forms.Label label6;
	private System.Windows.Forms.TextBox textBox5;
	private System.Windows.Forms.DateTimePicker dateTimePicker1;
	private System.Windows.Forms.Label label7;
	private System.Windows.Forms.ComboBox comboBox5;
	private System.Windows.Forms.CheckBox cAuto;
 
	/// <summary>
	/// True while the category box stands for a split rather than one category; picking a real
	/// category clears it, and choosing Transfer clears it too.
	/// </summary>
	bool split;
	/// <summary>
	/// Set by KeyPress and cleared by TextChanged, so that auto-completion runs only for typed
	/// characters and not when code sets the text.
	/// </summary>
	bool Keypressed;
	/// <summary>
	/// True only while Transfer is checked; the currency handler does nothing otherwise.
	/// </summary>
	bool transfer;
	/// <summary>
	/// Multiplier taking textBox5 to textBox1. It is 1 when both transfer accounts share a currency
	/// and stays 0 from the constructor until a transfer sets it.
	/// </summary>
	decimal ISO; //Exchange rate
	private System.Windows.Forms.Label label9;
	private System.Windows.Forms.TextBox textBox1;
	private System.Windows.Forms.Label label11;
	private System.Windows.Forms.Label label10;
	private System.Windows.Forms.Button button5;
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

		/// <summary>
		/// The -1 defaults for SchID and ForcID make Load show a blank entry unless the caller
		/// overwrites them before the form is shown.
		/// </summary>
		public ScheduleDiag()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			SchID=-1;
			transfer =false;
			split=false;
			Keypressed=false;
			ISO=0;
			Mode=0; //Schedules
			ForcID=-1;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.textBox3 = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.button4 = new System.Windows.Forms.Button();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.comboBox3 = new System.Windows.Forms.ComboBox();
			this.comboBox4 = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.textBox5 = new System.Windows.Forms.TextBox();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.label7 = new System.Windows.Forms.Label();
			this.comboBox5 = new System.Windows.Forms.ComboBox();
			this.cAuto = new System.Windows.Forms.CheckBox();
			this.label9 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.button5 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(176, 232);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(75, 24);
			this.button3.TabIndex = 15;
			this.button3.Text = "Help";
			this.button3.Visible = false;
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(96, 232);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 24);
			this.button2.TabIndex = 14;
			this.button2.Text = "Cancel";
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(16, 232);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 24);
			this.button1.TabIndex = 13;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBox3
			// 
			this.textBox3.Location = new System.Drawing.Point(101, 208);
			this.textBox3.Name = "textBox3";
			this.textBox3.Size = new System.Drawing.Size(304, 20);
			this.textBox3.TabIndex = 12;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(40, 208);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(56, 16);
			this.label5.TabIndex = 43;
			this.label5.Text = "Comment";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(38, 122);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(64, 16);
			this.label4.TabIndex = 41;
			this.label4.Text = "Category";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(357, 119);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(51, 23);
			this.button4.TabIndex = 8;
			this.button4.Text = "Split...";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// comboBox1
			// 
			this.comboBox1.Location = new System.Drawing.Point(104, 120);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(248, 21);
			this.comboBox1.TabIndex = 7;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			this.comboBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBox1_KeyPress);
			this.comboBox1.TextChanged += new System.EventHandler(this.comboBox1_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(52, 92);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 16);
			this.label3.TabIndex = 37;
			this.label3.Text = "Payee";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(40, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(48, 16);
			this.label2.TabIndex = 36;
			this.label2.Text = "Type";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(51, 67);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 16);
			this.label1.TabIndex = 35;
			this.label1.Text = "Account";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// radioButton3
			// 
			this.radioButton3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton3.Location = new System.Drawing.Point(192, 40);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(63, 16);
			this.radioButton3.TabIndex = 3;
			this.radioButton3.Text = "Deposit";
			this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton3_CheckedChanged);
			// 
			// radioButton2
			// 
			this.radioButton2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton2.Location = new System.Drawing.Point(272, 40);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(80, 16);
			this.radioButton2.TabIndex = 4;
			this.radioButton2.Text = "Transfer";
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
			// 
			// radioButton1
			// 
			this.radioButton1.Checked = true;
			this.radioButton1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.radioButton1.Location = new System.Drawing.Point(104, 40);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(80, 16);
			this.radioButton1.TabIndex = 22;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = "Withdrawal";
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
			// 
			// comboBox3
			// 
			this.comboBox3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox3.Location = new System.Drawing.Point(104, 64);
			this.comboBox3.Name = "comboBox3";
			this.comboBox3.Size = new System.Drawing.Size(304, 21);
			this.comboBox3.TabIndex = 5;
			this.comboBox3.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
			// 
			// comboBox4
			// 
			this.comboBox4.Location = new System.Drawing.Point(104, 88);
			this.comboBox4.Name = "comboBox4";
			this.comboBox4.Size = new System.Drawing.Size(304, 21);
			this.comboBox4.TabIndex = 6;
			this.comboBox4.SelectedIndexChanged += new System.EventHandler(this.comboBox3_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(8, 157);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(112, 16);
			this.label8.TabIndex = 49;
			this.label8.Text = "Amount";
			this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(240, 11);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(61, 16);
			this.label6.TabIndex = 48;
			this.label6.Text = "Next Date";
			// 
			// textBox5
			// 
			this.textBox5.Location = new System.Drawing.Point(125, 155);
			this.textBox5.Name = "textBox5";
			this.textBox5.Size = new System.Drawing.Size(100, 20);
			this.textBox5.TabIndex = 9;
			this.textBox5.Text = "0.00";
			this.textBox5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox5.TextChanged += new System.EventHandler(this.textBox5_TextChanged);
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dateTimePicker1.Location = new System.Drawing.Point(301, 9);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(104, 20);
			this.dateTimePicker1.TabIndex = 1;
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(24, 11);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(72, 16);
			this.label7.TabIndex = 51;
			this.label7.Text = "Frequency";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBox5
			// 
			this.comboBox5.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox5.Items.AddRange(new object[] {
														   "Only once",
														   "Daily",
														   "Weekly",
														   "Every two weeks",
														   "Monthly",
														   "Every two months",
														   "Twice a month",
														   "Quarterly",
														   "Twice a year",
														   "Once a year"});
			this.comboBox5.Location = new System.Drawing.Point(104, 8);
			this.comboBox5.Name = "comboBox5";
			this.comboBox5.Size = new System.Drawing.Size(120, 21);
			this.comboBox5.TabIndex = 0;
			// 
			// cAuto
			// 
			this.cAuto.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cAuto.Location = new System.Drawing.Point(256, 176);
			this.cAuto.Name = "checkBox1";
			this.cAuto.Size = new System.Drawing.Size(168, 24);
			this.cAuto.TabIndex = 11;
			this.cAuto.Text = "Enter bill automatically";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(8, 184);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(112, 16);
			this.label9.TabIndex = 54;
			this.label9.Text = "Amount";
			this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label9.Visible = false;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(125, 184);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(100, 20);
			this.textBox1.TabIndex = 10;
			this.textBox1.Text = "0.00";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox1.Visible = false;
			// 
			// label11
			// 
			this.label11.Location = new System.Drawing.Point(328, 152);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(100, 23);
			this.label11.TabIndex = 56;
			this.label11.Text = "label11";
			this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.label11.Visible = false;
			// 
			// label10
			// 
			this.label10.Location = new System.Drawing.Point(236, 152);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(88, 23);
			this.label10.TabIndex = 55;
			this.label10.Text = "Exchange Rate:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label10.Visible = false;
			// 
			// button5
			// 
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button5.Location = new System.Drawing.Point(258, 232);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(110, 23);
			this.button5.TabIndex = 16;
			this.button5.Text = "Exchange Rate...";
			this.button5.Visible = false;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// ScheduleDiag
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(442, 264);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.cAuto);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.comboBox5);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.textBox5);
			this.Controls.Add(this.textBox3);
			this.Controls.Add(this.dateTimePicker1);
			this.Controls.Add(this.comboBox4);
			this.Controls.Add(this.comboBox3);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.radioButton3);
			this.Controls.Add(this.radioButton2);
			this.Controls.Add(this.radioButton1);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScheduleDiag";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Schedules";
			this.Load += new System.EventHandler(this.ScheduleDiag_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
 
 /// <summary>
 /// Reloads the account lists from the Accounts table sorted by name. comboBox3 is always refilled;
 /// comboBox4 only when all is true, which the Transfer handler uses so that comboBox4 also lists
 /// accounts. Each list gets its own accdata object per row.
 /// </summary>
 void UpdateAccounts(bool all)
 {
  DataTable tab=Form1.FMain.dataSet1.Tables["Accounts"];
  DataRow[] rs=tab.Select("","Name ASC");
  if(all==true)
  {
   comboBox4.Items.Clear();
  }
  comboBox3.Items.Clear();
  foreach(DataRow rrw in rs)
  {
   accdata acc=new accdata();
   acc.Text=(string)rrw["Name"];
   acc.AccID=(int)(rrw["AccID"]);
   acc.Currency=(int)rrw["Currency"];
   if(all==true)
    comboBox4.Items.Add(acc);
   acc=new accdata();
   acc.Text=(string)rrw["Name"];
   acc.AccID=(int)(rrw["AccID"]);
   acc.Currency=(int)rrw["Currency"];
   comboBox3.Items.Add(acc);
   // Set on every pass, so once at least one account exists the first account is selected; later
   // code that knows the stored account reselects it.
   comboBox3.SelectedIndex=0;
  }
 }
 void FillPayees()
 {
  DataTable tab=Form1.FMain.dataSet1.Tables["Payee"];
  // DropDown lets the user type a payee that is not listed; OK adds such a name to the Payee
  // table.
  comboBox4.DropDownStyle=ComboBoxStyle.DropDown; 
  // PayeeID > -1 keeps payees with a negative ID out of the list. The list is cleared first, so that
  // no account items of a transfer, nor payees of an earlier call, stay in it.
  comboBox4.Items.Clear();
  DataRow[] rs=tab.Select("PayeeID>-1","Name ASC");
  foreach(DataRow rrw in rs)
  {
   comboBox4.Items.Add((string)rrw["Name"]);
  }
 }
 /// <summary>
 /// Fills the category box with categories of the given Type, 0 for withdrawals and 1 for deposits
 /// as used by the callers. Each category comes first with SubID -1, followed by its subcategories
 /// shown as "Category : Sub". Load finds an entry by matching this CatID and SubID pair.
 /// </summary>
 void FillCategories(int ttype)
 {
  comboBox1.Items.Clear(); 
  DataTable cat=Form1.FMain.dataSet1.Tables["Category"];
  DataRow[] rs=cat.Select("Type='"+ttype.ToString()+"'","Name ASC");
  foreach(DataRow r in rs)
  {
   string catn=(string)r["Name"];
   yawdata dd=new yawdata();
   dd.Text=catn;
   dd.CatID=(int)r["CatID"];
   dd.SubID=-1;
   comboBox1.Items.Add(dd);
   DataTable sub=Form1.FMain.dataSet1.Tables["Subcats"];
   // A yawdata object is created for each subcategory, and its CatID is copied from the parent
   // row.
   DataRow[] rr=sub.Select("CatID='"+dd.CatID.ToString()+"'","Name ASC");
   foreach(DataRow rw in rr)
   {
    dd=new yawdata();
    dd.CatID=(int)r["CatID"];
    dd.SubID=(int)rw["SubID"];
    
    dd.Text=catn+" : "+(string)rw["Name"];
    comboBox1.Items.Add(dd);
   }
  }
 }
 /// <summary>
 /// Mode and the two IDs pick one of four paths: a blank schedule, a stored schedule, a blank
 /// forecast or a stored forecast. Stored amounts are signed, so they are shown with Math.Abs, and
 /// the sign returns from the radio buttons at OK.
 /// </summary>
 private void ScheduleDiag_Load(object sender, System.EventArgs e)
 {
  if(Mode==0) //Schedules
  {
   if(SchID==-1) //Empty
   {
    //Blank schedule, frequency 'Monthly'
    comboBox5.SelectedIndex=4;
    dateTimePicker1.Value=System.DateTime.Today;
    FillCategories(0);
    FillPayees();
    UpdateAccounts(false);
   }
   else
   {
    DataTable tab=Form1.FMain.dataSet1.Tables["Schedules"];
    DataRow[] rs=tab.Select("SchID='"+SchID.ToString()+"'");
    // Only the first matching row is used; SchID is expected to select exactly one schedule.
    dateTimePicker1.Value=(System.DateTime)rs[0]["Date"];
   
    textBox5.Text=Math.Abs((decimal)rs[0]["Amount"]).ToString();
    textBox3.Text=(string)rs[0]["Comment"];
    cAuto.Checked=(bool)(rs[0]["Auto"]);
    comboBox5.SelectedIndex=(int)rs[0]["Frequency"];
    int type=(int)rs[0]["Type"];
    if(type>1) //Transfer
    {
     label1.Text="From"; //Change 'Account' 'From'
     label3.Text="To"; //Change 'Payee' to 'To'
     comboBox4.DataSource=null;
     comboBox4.DropDownStyle=ComboBoxStyle.DropDownList;
     button1.Enabled=true;
     // This must come before the two loops below. Its CheckedChanged handler calls
     // UpdateAccounts(true), which puts the accounts into comboBox4 so that TransAcct can be found
     // there.
     radioButton2.Checked=true;
     int ID=(int)(rs[0]["TransAcct"]);
     for(int i=0;i<comboBox4.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox4.Items[i];
      if(ID==acc.AccID)
      {
       comboBox4.SelectedIndex=i;
       break;
      }
     }
     int ID2=(int)(rs[0]["AccID"]);
     for(int i=0;i<comboBox3.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox3.Items[i];
      if(ID2==acc.AccID)
      {
       comboBox3.SelectedIndex=i;
       break;
      }
     }
     // Recomputes the converted amount from the amount just loaded and the current rate.
     textBox5_TextChanged(sender,e);
    }
    else
    {
     if(type==0) 
     {
      // radioButton1 starts checked, so setting it again may raise no CheckedChanged; the
      // categories are therefore filled directly.
      radioButton1.Checked=true;
      FillCategories(0);  //type==0, so withdrawal, so fill
                          //the combobox with withdrawal categories
     }
     else if(type==1) 
     {
      radioButton3.Checked=true;
      FillCategories(1);
     }

     //Get cat ID and Subcat ID
     int CatID=0;
     // A split schedule stores a null CatID, so CatID stays 0 in that case.
     if(rs[0]["CatID"]!=System.Convert.DBNull)
      CatID=(int)rs[0]["CatID"];
     int SubC=(int)rs[0]["SubID"];
     // SubID -5 marks a split. The category box shows a label instead of an entry, and the stored
     // split lines are loaded into SplitTable so the Split dialog and OK can reuse them.
     if(SubC==-5) //split
     {
      comboBox1.Text="SPLIT";
      split=true;
      DataTable tabsplit=Form1.FMain.dataSet1.Tables["Schsplit"];
      int theid=(int)rs[0]["SchID"];
      DataRow[] rf=tabsplit.Select("SchID='"+SchID.ToString()+"'");
      SplitTable=new splitdata[rf.Length];
      int xx=0;
      foreach(DataRow dr in rf)
      {
       splitdata s=new splitdata();
       s.Amount=(decimal)dr["Amount"];
       SplitTable.SetValue(s,xx);
       SplitTable[xx].CatID=(int)dr["CatID"];
       SplitTable[xx].SubID=(int)dr["SubID"];
       SplitTable[xx].Text=(string)dr["Text"];
       SplitTable[xx].description=(string)dr["description"];
       xx++;
      }
     }
     else //Find Category Index, display as selected
      for(int i=0;i<comboBox1.Items.Count;i++)
      {
       // The category is selected only when both CatID and SubID match. A row with no subcategory
       // matches the entry whose SubID is -1.
       yawdata dt=(yawdata)comboBox1.Items[i];
       if(CatID==dt.CatID && SubC==dt.SubID)
       {
        comboBox1.SelectedIndex=i;
        break;
       }
      }
     FillPayees();
     // The payee is set as text, so a name missing from the list is still shown.
     comboBox4.Text=(string)rs[0]["Payee"]; //Fill comboboxes as appropriate
     int ID2=(int)(rs[0]["AccID"]);
     // UpdateAccounts selects the first account, and the loop below then moves the selection to
     // the stored AccID.
     UpdateAccounts(false);
     for(int i=0;i<comboBox3.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox3.Items[i];
      if(ID2==acc.AccID)
      {
       comboBox3.SelectedIndex=i;
       break;
      }
     }
    }
   }
  }
  else
  {
   //Different view for forecast
   cAuto.Visible=false;
   // A forecast item has no automatic entry, no split and no comment, so those controls are
   // hidden.
   button4.Visible=false;
   label5.Visible=false;
   label6.Text="Start Date";
   textBox3.Visible=false;
   if(ForcID==-1)
   {
    //Blank schedule, frequency 'Monthly'
    comboBox5.SelectedIndex=4;
    dateTimePicker1.Value=System.DateTime.Today;
    FillCategories(0);
    FillPayees();
    UpdateAccounts(false);
   }
   else
   {
    DataTable dtx=Form1.FMain.dataSet2.Tables["ForeDat"];
    // ForeDat rows are keyed by ID, which is compared as a number here, unlike the quoted SchID
    // filter.
    DataRow[] rs=dtx.Select("ID="+ForcID.ToString());
    dateTimePicker1.Value=(System.DateTime) rs[0]["Date"];
   
    textBox5.Text=Math.Abs((decimal)rs[0]["Amount"]).ToString();
    comboBox5.SelectedIndex=(int)rs[0]["Freq"];
    int type=(int)rs[0]["TransType"];
    if(type>1 && rs[0]["TheOther"]!=System.Convert.DBNull) //Transfer
    {
     label1.Text="From"; //Change 'Account' 'From'
     label3.Text="To"; //Change 'Payee' to 'To'
     comboBox4.DataSource=null;
     comboBox4.DropDownStyle=ComboBoxStyle.DropDownList;
     button1.Enabled=true;
     radioButton2.Checked=true;
     
     // The comboBox3 account is always the leg with the negative amount. For example, rows A
     // (account 1, -50) and B (account 2, +50) give account 1 in comboBox3, account 2 in comboBox4
     // and 50 in the amount box, whether A or B is being edited.
     TheOther=(int)rs[0]["TheOther"]; //Look for other transaction
     DataRow[] rw=dtx.Select("ID="+TheOther.ToString());
     int ID=(int)rw[0]["AccID"]; //To account
     if((decimal)rw[0]["Amount"]<0) ID=(int)rs[0]["AccID"]; //To account
     // The amount shown is that of the "From" row, which OK saves as the first amount.
     if((decimal)rw[0]["Amount"]<0) textBox5.Text=Math.Abs((decimal)rw[0]["Amount"]).ToString();
     for(int i=0;i<comboBox4.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox4.Items[i];
      if(ID==acc.AccID)
      {
       comboBox4.SelectedIndex=i;
       break;
      }
     }
     int ID2=(int)rs[0]["AccID"]; //From account
     if((decimal)rw[0]["Amount"]<0) ID2=(int)rw[0]["AccID"];
     for(int i=0;i<comboBox3.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox3.Items[i];
      if(ID2==acc.AccID)
      {
       comboBox3.SelectedIndex=i;
       break;
      }
     }
     textBox5_TextChanged(sender,e);
    }
    else
    {
     if(type==0) 
     {
      radioButton1.Checked=true;
      FillCategories(0);
     }
     else if(type==1) 
     {
      radioButton3.Checked=true;
      FillCategories(1);
     }

     //Get cat ID and Subcat ID
     int CatID=0,SubID=-16;
     if(rs[0]["CatID"]!=System.Convert.DBNull)
      CatID=(int)rs[0]["CatID"];
     if(rs[0]["SubID"]!=System.Convert.DBNull)
      SubID=(int)rs[0]["SubID"];
     // The leading spaces go away when OK trims the text, and the existing comment there turns the
     // item back into a split.
     if(SubID==-5) 
      comboBox1.Text="   ---Split";

     for(int i=0;i<comboBox1.Items.Count;i++)
     {
      yawdata dt=(yawdata)comboBox1.Items[i];
      if(CatID==dt.CatID && SubID==dt.SubID)
      {
       comboBox1.SelectedIndex=i;
       break;
      }
     }
     FillPayees();
     // DumPayee holds the bare payee, since the Payee column may carry the category text added by
     // OK.
     comboBox4.Text=(string)rs[0]["DumPayee"]; //Fill comboboxes as appropriate
     int ID2=(int)(rs[0]["AccID"]);
     UpdateAccounts(false);
     for(int i=0;i<comboBox3.Items.Count;i++)
     {
      accdata acc=(accdata)comboBox3.Items[i];
      if(ID2==acc.AccID)
      {
       comboBox3.SelectedIndex=i;
       break;
      }
     }
    }
   }
  }
 }
 /// <summary>
 /// Saves the entry, then sets DialogResult to OK, which closes the form. Each failed check shows a
 /// message and returns, which leaves the form open with nothing written. A FormatException from
 /// parsing either amount box is caught and reported the same way.
 /// </summary>
 private void button1_Click(object sender, System.EventArgs e)
 {
 
  int type=0,status=0;
  if(Mode==0) //Schedules
  {
   try
   {
    DataTable tab=Form1.FMain.dataSet1.Tables["Payee"];
    DataTable trans=Form1.FMain.dataSet1.Tables["Schedules"];
    decimal amount=Math.Abs(decimal.Parse(textBox5.Text));
    // textBox1 is parsed even while hidden. It then holds the formatted product of textBox5 and
    // ISO, or its initial "0.00".
    decimal amount2=Math.Abs(decimal.Parse(textBox1.Text));
    if(radioButton2.Checked) //Transfer
    {
     if(comboBox4.SelectedItem==null || comboBox3.SelectedItem==null)
     {
      MessageBox.Show("One or more  accounts not selected?",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     // Both lists hold the same accounts in the same order during a transfer, so equal indexes
     // mean the same account.
     if(comboBox3.SelectedIndex==comboBox4.SelectedIndex)
     {
      MessageBox.Show("You can't transfer from one account to itself?",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     type=2;
     accdata from=(accdata)comboBox4.SelectedItem;
     accdata to=(accdata)comboBox3.SelectedItem;
     if(SchID!=-1)
     {
      // An edited schedule is deleted and written again as a new row, so the transfer gets a new
      // SchID.
      DataRow[] rr=trans.Select("SchID='"+SchID.ToString()+"'");
      rr[0].Delete();
      // A split bill saved as a transfer loses its split lines, which a later bill given this SchID
      // would otherwise take as its own.
      foreach(DataRow l in Form1.FMain.dataSet1.Tables["Schsplit"].Select("SchID='"+SchID.ToString()+"'")) l.Delete();
     }
     DataRow newdr=trans.NewRow();
     newdr["AccID"]=to.AccID;
     newdr["TransAcct"]=from.AccID;
     // AccID comes from comboBox3 and TransAcct from comboBox4, which is how Load puts them back
     // into the same boxes.
     newdr["Payee"]=comboBox3.Text+"^"+comboBox4.Text;
     newdr["Amount"]=amount;
     newdr["CAmount"]=amount2;
     newdr["Date"]=dateTimePicker1.Value;
     newdr["Type"]=2;
     newdr["Num"]="";
     newdr["Comment"]=textBox3.Text;
     newdr["State"]=status;
     newdr["Auto"]=cAuto.Checked;
     newdr["Frequency"]=comboBox5.SelectedIndex;
     trans.Rows.Add(newdr);
    }
    else
    {
     if(comboBox1.Text.Trim()=="" && !split)
     {
      MessageBox.Show("No category selected",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     int cat=0; int sub=0;
     // The category is looked up by exact text. A typed name that matches no entry gives -1.
     int IndexAt=comboBox1.FindStringExact(comboBox1.Text.Trim());
     if(comboBox3.SelectedIndex==-1)
     {
      MessageBox.Show("No account selected",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     if(radioButton1.Checked) //Debit transaction
     {
   
      type=0;
      // Withdrawals are stored as negative amounts. For example, "12.50" is saved as -12.50 with
      // Type 0.
      amount=-amount;
     }
     else if(radioButton3.Checked)
     {
      type=1;
     }
     // Category text that matches no entry exactly is inserted as a new category of the current
     // type, unless a split overrides it. cat and sub are filled through ref.
     if(IndexAt==-1 && !split)
     {
      string name=comboBox1.Text.Trim();
      TransDiag.InsertCategory(ref cat,ref sub,name,type);
     }
     DataRow rw;
     comboBox4.Text=comboBox4.Text.Trim();
     // Single quotes are doubled so that a payee name containing one can be used inside the Select
     // filter.
     DataRow[] check=tab.Select("Name ='"+comboBox4.Text.Replace("'","''")+"'");
     int PID=-1;
     // A new payee name is added to the Payee table and its PayeeID is used. An empty name gives
     // -1, as does an existing payee with a null PayeeID.
     if(check.Length==0 && comboBox4.Text!="")
     {
      rw=tab.NewRow();
      rw["Name"]=comboBox4.Text;
      rw["Address"]="";
      rw["Notes"]="";
      rw["Phone"]="";
      tab.Rows.Add(rw);
      PID=(int)rw["PayeeID"];
     }
     else if(check.Length==0)
     {
      PID=-1;
     }
     else if(check[0]["PayeeID"] != System.Convert.DBNull)
     {
      PID=(int)check[0]["PayeeID"];
     }else PID=-1;
     if(split)
     {
      cat=-1;
      sub=-5; //split
     }
     else if(!split && IndexAt!=-1) 
     {
      yawdata res=(yawdata)comboBox1.Items[IndexAt];
      cat=res.CatID;
      sub=res.SubID;
     }
     
     accdata to=(accdata) comboBox3.SelectedItem;
     // An existing schedule keeps its row and SchID. Its old split lines are deleted first, so
     // that OK writes the current SplitTable in their place.
     if(SchID==-1)
     {
      rw=trans.NewRow();
     }
     else
     {
      DataRow[] rr=trans.Select("SchID='"+SchID.ToString()+"'");
      DataTable sp=Form1.FMain.dataSet1.Tables["schsplit"];
      int thisid=(int)rr[0]["SchID"];
      DataRow[] rose=sp.Select("SchID='"+thisid.ToString()+"'");
      foreach(DataRow rows in rose) rows.Delete();
      rw=rr[0];
     }
     
     
     rw["AccID"]=to.AccID;
     if(split)
     {
      rw["SubID"]=-5;
       rw["CatID"]=System.Convert.DBNull;
     }
     else
     {
      rw["CatID"]=cat;
      rw["SubID"]=sub;
     }
     rw["PayeeID"]=PID;
     rw["TransAcct"]=System.Convert.DBNull;
     rw["Payee"]=comboBox4.Text;
     rw["Amount"]=amount;
     rw["Date"]=dateTimePicker1.Value;
     rw["Type"]=type;
     rw["Num"]="";
     rw["Comment"]=textBox3.Text;
     rw["State"]=status;
     rw["Auto"]=cAuto.Checked;
     rw["Frequency"]=comboBox5.SelectedIndex;
     // Only a new row needs adding; an existing row was changed in place.
     if(SchID==-1)
      trans.Rows.Add(rw);
     
     if(split)
     {
      DataTable tb=Form1.FMain.dataSet1.Tables["Schsplit"];
      // SchID is read from the row after it has been added, so that the new split lines point at
      // this schedule.
      int theid=(int)rw["SchID"];
      if(SplitTable!=null)
      {
       foreach(splitdata sp in SplitTable)
       {
        DataRow r=tb.NewRow();
        r["Description"]=sp.description;
        r["CatID"]=sp.CatID;
        r["SubID"]=sp.SubID;
        r["SchID"]=theid;
        r["Text"]=sp.Text;
        r["Amount"]=sp.Amount;
        tb.Rows.Add(r);
       }
      }
     }
    }
    // Commits the deletes and additions in these tables, so deleted rows leave them; the Modified
    // flag then tells the main form that there are unsaved changes.
    trans.AcceptChanges();
    tab.AcceptChanges();

    Form1.FMain.Modified=true;
    DialogResult=DialogResult.OK;
   }
   catch(FormatException )
   {
    MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
   }
  }
  else //Forecast
  {
   try
   {
    DataTable tab=Form1.FMain.dataSet1.Tables["Payee"];
    DataTable trans=Form1.FMain.dataSet2.Tables["ForeDat"];
    decimal amount=Math.Abs(decimal.Parse(textBox5.Text));
    decimal amount2=Math.Abs(decimal.Parse(textBox1.Text));

    if(radioButton2.Checked) //Transfer
    {
     if(comboBox4.SelectedItem==null || comboBox3.SelectedItem==null)
     {
      MessageBox.Show("One or more  accounts not selected?",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     if(comboBox3.SelectedIndex==comboBox4.SelectedIndex)
     {
      MessageBox.Show("You can't transfer from one account to itself?",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     type=2;
     accdata from=(accdata)comboBox4.SelectedItem;
     accdata to=(accdata)comboBox3.SelectedItem;
     string sel="'Transfer to "+comboBox4.Text.Replace("'","''")+"'";
     trans.Select("AccID="+to.AccID.ToString()+
      " AND Payee="+sel+" And Freq="+comboBox5.SelectedIndex.ToString());
     // An edited transfer is replaced by deleting both of its rows; the Length check allows for
     // the other row being gone already.
     if(ForcID!=-1)
     {
      DataRow[] rr=trans.Select("ID="+ForcID.ToString());
      rr[0].Delete();
      rr=trans.Select("ID="+TheOther.ToString());
      if(rr.Length>0) rr[0].Delete();
     }

     DataRow newdr=trans.NewRow();
     newdr["AccID"]=to.AccID;
     newdr["CatID"]=-10; newdr["SubID"]=-10; //fake out
     newdr["Payee"]="Transfer to "+comboBox4.Text;
     // The comboBox3 leg is written as a negative amount, which Load uses to tell the two legs
     // apart.
     newdr["Amount"]=-amount;
     newdr["Amount2"]=viewer.mConvert(to.AccID,-amount);
     newdr["Date"]=dateTimePicker1.Value;
     newdr["TransType"]=type;
     newdr["Type"]=Type; 
     newdr["State"]=TheState;
     newdr["Freq"]=comboBox5.SelectedIndex;
     trans.Rows.Add(newdr); //Credit / debit

     DataRow newdr2=trans.NewRow();
     newdr2["AccID"]=from.AccID;
     newdr2["CatID"]=-10; newdr2["SubID"]=-10; //Fake out
     newdr2["Payee"]="Transfer from "+comboBox3.Text;
     // The comboBox4 leg gets the converted amount from textBox1, so each side is in its own
     // account's currency.
     newdr2["Amount"]=amount2;
     newdr2["Amount2"]=viewer.mConvert(from.AccID,amount2);
     newdr2["Date"]=dateTimePicker1.Value;
     newdr2["Type"]=Type;
     newdr2["TransType"]=2;
     newdr2["State"]=TheState;
     newdr2["Freq"]=comboBox5.SelectedIndex;
     // The two rows point at each other through TheOther, so editing either one finds its pair at
     // Load.
     newdr2["TheOther"]=newdr["ID"];
     trans.Rows.Add(newdr2);
     newdr["TheOther"]=newdr2["ID"];
    }
    else
    {
     if(comboBox1.Text.Trim()=="")
     {
      MessageBox.Show("No category selected",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     int cat=0; int sub=0;
     int IndexAt=comboBox1.FindStringExact(comboBox1.Text.Trim());
     if(comboBox3.SelectedIndex==-1)
     {
      MessageBox.Show("No account selected",
       "Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
      return;
     }
     if(radioButton1.Checked) //Debit transaction
     {
      type=0;
      amount=-amount;
     }
     else if(radioButton3.Checked)
     {
      type=1;
     }
     accdata to=(accdata) comboBox3.SelectedItem;
     // A split item whose category box still shows the split label set at load stays a split.
     split=comboBox1.Text.Trim()=="---Split";

     //normal CATEGORY transaction
     string select="'"+comboBox4.Text.Replace("'","''")+"   ---- ["+comboBox1.Text.Replace("'","''")+"]'";
     trans.Select("AccID="+to.AccID.ToString()+
      " AND Payee="+select+" And Freq="+comboBox5.SelectedIndex.ToString());
     if(IndexAt==-1 && !split)
     {
      string name=comboBox1.Text.Trim();
      TransDiag.InsertCategory(ref cat,ref sub,name,type);
     }
     // A new payee name is added to the Payee table, but a forecast row keeps only the text, in
     // Payee and DumPayee.
     DataRow[] rps=tab.Select("Name ='"+comboBox4.Text.Replace("'","''")+"'");
     if(rps.Length==0 && comboBox4.Text!="")
     {
      DataRow r2=tab.NewRow();
      r2["Name"]=comboBox4.Text;
      r2["Address"]="";
      r2["Notes"]="";
      r2["Phone"]="";
      tab.Rows.Add(r2);
     }

     if(split)
     {
      cat=-1;
      sub=-5; //split
     }
     else if(IndexAt!=-1) 
     {
      yawdata res=(yawdata)comboBox1.Items[IndexAt];
      cat=res.CatID;
      sub=res.SubID;
     }

     // The old row and any transfer partner are deleted, and a new row is written in their place.
     if(ForcID!=-1) //Remove existing transaction first
     {
      DataRow[] rr=trans.Select("ID="+ForcID.ToString());
      rr[0].Delete();
      // A transfer saved as a withdrawal or deposit loses its other leg as well.
      rr=trans.Select("ID="+TheOther.ToString());
      if(rr.Length>0) rr[0].Delete();
     }
     DataRow newdr=trans.NewRow();

     newdr["AccID"]=to.AccID;
     newdr["CatID"]=cat;
     newdr["SubID"]=sub;
     
     // The Payee text depends on the kind of forecast list in Type. For example, with Type 0,
     // payee "Rent" and category "Housing" it becomes "Rent   ---- [Housing]". Other Type values
     // leave Payee unset.
     switch(Type)
     {
      case(0): newdr["Payee"]=comboBox4.Text+"   ---- ["+comboBox1.Text+"]";
       break;
      case(4): newdr["Payee"]="Trended item: "+comboBox1.Text;
       break;
      case(3): newdr["Payee"]=comboBox4.Text;
       break;
      case(2): newdr["Payee"]=comboBox4.Text+"   ---- ["+comboBox1.Text+"]";
       break;
     }
     
     newdr["DumPayee"]=comboBox4.Text;
     newdr["Amount"]=amount;
     newdr["Date"]=dateTimePicker1.Value;
     newdr["TransType"]=type;
     newdr["Type"]=Type;
     newdr["State"]=TheState;
     newdr["Freq"]=comboBox5.SelectedIndex;
     trans.Rows.Add(newdr); //Credit / debit
    }
    
    // Commits the changes to ForeDat and to the Payee table; unlike the schedule path, the
    // Modified flag is not set here.
    trans.AcceptChanges();
    tab.AcceptChanges();
   
    DialogResult=DialogResult.OK;
   }
   catch(FormatException )
   {
    MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
   }
  }  
 }
 /// <summary>
 /// Checking Transfer turns the payee box into a second account list and disables the category and
 /// Split controls. Unchecking it brings back the payee list and a single account list.
 /// </summary>
 private void radioButton2_CheckedChanged(object sender, System.EventArgs e)
 {
  if(radioButton2.Checked)
  {
   label1.Text="From";
   label3.Text="To";
   comboBox3.Enabled=true;
   comboBox3.DropDownStyle=ComboBoxStyle.DropDownList;
   comboBox1.Enabled=false;
   comboBox4.DataSource=null;
   comboBox4.DropDownStyle=ComboBoxStyle.DropDownList;
   transfer=true;
   UpdateAccounts(true);
   button4.Enabled=false;
   split=false;
   // Selects the first account in the second list, so that it has a selection before OK checks for
   // one.
   comboBox4.SelectedIndex=0;
  }
  else
  {
   transfer=false;
   comboBox3.Enabled=false;
   comboBox3.DropDownStyle=ComboBoxStyle.Simple;
   UpdateAccounts(false);
   comboBox4.DropDownStyle=ComboBoxStyle.DropDown;
   label1.Text="Account";
   label3.Text="Payee";
   comboBox1.Enabled=true;
   button4.Enabled=true;
   FillPayees();
   button1.Enabled=true;
  }
 }
 /// <summary>
 /// Refills the category list with withdrawal categories and clears the category text typed for the
 /// previous kind.
 /// </summary>
 private void radioButton1_CheckedChanged(object sender, System.EventArgs e)
 {
  if(radioButton1.Checked==true)
  {
   comboBox1.Text="";
   comboBox3.Enabled=true;
   FillCategories(0);
  }
 }

 /// <summary>
 /// Refills the category list with deposit categories, in the same way as for withdrawals.
 /// </summary>
 private void radioButton3_CheckedChanged(object sender, System.EventArgs e)
 {
  if(radioButton3.Checked==true)
  {
   comboBox1.Text="";
   comboBox3.Enabled=true;
   FillCategories(1);
  }
 }

 /// <summary>
 /// Opens the split editor with the current SplitTable and its total. The type is withdrawal unless
 /// Withdrawal is unchecked, so Deposit and Transfer both pass 1. If the dialog is cancelled,
 /// SplitTable and the amount stay as they were.
 /// </summary>
 private void button4_Click(object sender, System.EventArgs e)
 {
  SplitForm es=new SplitForm();
  decimal total=0;
  if(SplitTable!=null)
   foreach(splitdata sp in SplitTable)
   {
    // Each row has five columns: the item text, then description, amount, CatID and SubID. The
    // rebuild below reads them back in this order.
    GLItem item=new GLItem();
    item.SubItems.Add("");
    item.SubItems.Add("");
    item.SubItems.Add("");
    item.SubItems.Add("");
    item.SubItems.Add("");
    item.Text=sp.Text;
    item.SubItems[1].Text=sp.description;
    item.SubItems[2].Text=sp.Amount.ToString("N");
    total+=sp.Amount;
    item.SubItems[3].Text=sp.CatID.ToString();
    item.SubItems[4].Text=sp.SubID.ToString();
    es.splitview.Items.Add(item);
   }
  es.total=total;
 
  if(radioButton1.Checked)
  {
   es.theType=0; //Withdrawal
  }
  else 
   es.theType=1; //Deposit
    
  if(es.ShowDialog()==DialogResult.OK)
  {
   decimal total2=es.total;
   textBox5.Text=total2.ToString("N");
   split=true;
   // This text matches no category entry, so the selection is left at -1 and
   // comboBox1_SelectedIndexChanged does not clear split.
   comboBox1.Text="Split";

   // The table is rebuilt from the list rows, so lines removed in the dialog are dropped.
   SplitTable=new splitdata[es.splitview.Items.Count];
   int count=0;
   foreach(GLItem item in es.splitview.Items)
   {
    decimal d=decimal.Parse(item.SubItems[2].Text);
    splitdata ss=new splitdata();
    ss.Amount=d;
    SplitTable.SetValue(ss,count);
    SplitTable[count].CatID=int.Parse(item.SubItems[3].Text);
    SplitTable[count].SubID=int.Parse(item.SubItems[4].Text);
    SplitTable[count].Text=item.Text;
    SplitTable[count].description=item.SubItems[1].Text;
    count++;
   }
  }

 }

 /// <summary>
 /// Auto-completes the category box while the user types. For example, typing "fo" with an entry
 /// "Food" sets the text to "food" and selects "od", so the next keystroke replaces the suggested
 /// rest. The typed part is lower-cased, and leading spaces are dropped before the search.
 /// </summary>
 private void comboBox1_TextChanged(object sender, System.EventArgs e)
 {
  if(Keypressed) //Check if key pressed
  {
   //if yes, do the auto-completion
  
   string combox=comboBox1.Text;
   string test=combox.TrimStart(' ');
   test=test.ToLower();
  
   if(test=="") return;
   int found=-1;
   string s;
   // FindString searches for the first entry that starts with the text, ignoring case.
   found=comboBox1.FindString(test);
   string set="";
   if(found!=-1)
   {
    s=comboBox1.Items[found].ToString();
    set=s.Substring(test.Length,s.Length-test.Length);
    comboBox1.BeginUpdate();
    comboBox1.Text=test+set;
    comboBox1.EndUpdate();
    comboBox1.SelectionStart=test.Length;
    comboBox1.SelectionLength=s.Length;
   }
   Keypressed=false;
  }
 }
 /// <summary>
 /// Backspace (8) does not set the flag, so deleting characters does not complete the text again.
 /// </summary>
 private void comboBox1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
 {
  //set flag to indicate auto
  if((int)e.KeyChar!=8)
  Keypressed=true;
 }

 /// <summary>
 /// After the rates are edited in the exchange-rate dialog, the rate and the converted amount are
 /// computed again.
 /// </summary>
 private void button5_Click(object sender, System.EventArgs e)
 {
  FExRate f=new FExRate();
  if(f.ShowDialog()==DialogResult.OK)
  {
   comboBox3_SelectedIndexChanged(sender,e);
   textBox5_TextChanged(sender,e);
  }
 }
 /// <summary>
 /// Also handles comboBox4, so a change to either account recomputes ISO. It returns early unless
 /// Transfer is checked and both accounts are selected.
 /// </summary>
 private void comboBox3_SelectedIndexChanged(object sender, System.EventArgs e)
 {
  //If transferring, show exchange rate inputs
  if(!transfer) return;
  accdata acc=(accdata)comboBox3.SelectedItem;
  if(acc==null)return;
  int Code1=acc.Currency;
  acc=(accdata)comboBox4.SelectedItem;
  if(acc==null)return;
  int Code2=acc.Currency;
  // With the same currency on both sides, the second amount box is hidden and ISO is 1, so
  // textBox1 equals textBox5.
  if(Code1==Code2) //Same code, no conversion
  {
   label9.Visible=false;
   label10.Visible=false;
   label11.Visible=false;
   textBox1.Visible=false;
   button5.Visible=false;
   ISO=1;
   textBox5_TextChanged(sender,e);
   return;
  }
  DataTable cur=Form1.FMain.dataSet1.Tables["Currency"];
  DataRow[] r1=cur.Select("CurrID="+Code1.ToString());
  DataRow[] r2=cur.Select("CurrID="+Code2.ToString());
  // textBox5 is in the comboBox3 account's currency and textBox1 in the comboBox4 account's
  // currency.
  label9.Text="Amount in "+(string)r2[0]["Code"]+"";
  label8.Text="Amount in "+(string)r1[0]["Code"]+"";
  label9.Visible=true;
  label10.Visible=true;
  label11.Visible=true;
  textBox1.Visible=true;
  button5.Visible=true;
  // When neither currency is the base currency, the rate is the ratio of the two GetRate(1, ...)
  // results. For example, factors 2 and 3 give ISO 1.5, and 100 becomes 150.00. The division is
  // skipped when factor1 is 0.
  if(Code1!=Form1.FMain.BaseID && Code2!=Form1.FMain.BaseID)
  {
   ISO=0;
   decimal factor1=ISO=FExRate.GetRate(1,Code1); //From currency
   decimal factor2=ISO=FExRate.GetRate(1,Code2); //To currency -- to convert to
   if(factor1!=0)
    ISO=factor2/factor1;
  }
  else if(Code1==Form1.FMain.BaseID)
  {
   ISO=FExRate.GetRate(1,Code2);
  }
  else if(Code2==Form1.FMain.BaseID)
  {
   ISO=FExRate.GetRate(0,Code1);
  }
  // Only the displayed rate is rounded to six places; the unrounded ISO is used for the amount.
  decimal ISOrate=Math.Round(ISO,6);
  label11.Text=ISOrate.ToString();
  // As in TransDiag, the converted amount follows the accounts chosen.
  textBox5_TextChanged(sender,e);
 }
 
 /// <summary>
 /// Keeps textBox1 equal to textBox5 times ISO, formatted with group separators. Outside a transfer
 /// ISO is 0 unless a transfer set it, so textBox1 reads 0.00. Text that does not parse shows a
 /// message and gives 0.00.
 /// </summary>
 private void textBox5_TextChanged(object sender, System.EventArgs e)
 {
  decimal val=0;
  try
  {
   // Empty text leaves the converted amount as it is, as in TransDiag; OK reports it.
   if(textBox5.Text.Trim()=="")
    return;
   val=decimal.Parse(textBox5.Text);
  }
  catch(FormatException )
  {
   MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Stop);
  }
  val*=ISO;
  textBox1.Text=val.ToString("N");
 }
/// <summary>
/// Picking a real category ends split mode. Code that sets the text to a split label leaves the
/// index at -1, so split stays set.
/// </summary>
private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
{
 if(comboBox1.SelectedIndex!=-1) split=false;
}
}
}
