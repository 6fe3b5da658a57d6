using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;
using LORRITEC;

namespace finance
{
	/// <summary>
	/// The main window. An MDI container whose dataSet1 is the open file, saved as XML with its schema.
	/// </summary>
	public class Form1 : Form
	{
		public static Form1 FMain;
		public const string KeyName="Software\\Ralnoria\\Finance\\2006";
		public DataSet dataSet1;
		public DataSet dataSet2;
		public bool Modified;
		public bool DisplayBackupPrompt;
		public int BaseID;
		public int BaseIndex;
		public string BaseCode;
		public string FileName;
		public DateTime LastTransDate=DateTime.Today;
		public bool BalanceChanged;
		public bool WithSch=true;
		public bool WithBud=true;
		public bool WithTrend;
		public Register myreg;
		public InvRegister ireg;
		public OpenFileDialog openFileDialog1;
		public OpenFileDialog openFileDialog2;
		public SaveFileDialog saveFileDialog1;
		public OpenFileDialog openFileDialog3;
		public SaveFileDialog saveFileDialog2;
		private MruMenuInline mruMenu;
		private MainMenu mainMenu1;
		private MenuItem menuFile;
		private MenuItem menuNew;
		private MenuItem menuOpen;
		private MenuItem menuClose;
		private MenuItem menuSave;
		private MenuItem menuSaveAs;
		private MenuItem menuItem1;
		private MenuItem menuOptions;
		private MenuItem menuItem2;
		private MenuItem menuRecent;
		private MenuItem menuItem3;
		private MenuItem menuBackup;
		private MenuItem menuRestore;
		private MenuItem menuExport;
		private MenuItem menuImport;
		private MenuItem menuItem4;
		private MenuItem menuExit;
		private MenuItem menuView;
		private MenuItem menuAccounts;
		private MenuItem menuBudget;
		private MenuItem menuRates;
		private MenuItem menuBills;
		private MenuItem menuReports;
		private MenuItem menuSavCenter;
		private MenuItem menuPortfolio;
		private MenuItem menuForecast;
		private Home home;
		private MenuItem menuTools;
		private MenuItem menuSavings;
		private System.ComponentModel.Container components=null;

		public Form1()
		{
			FMain=this;
			InitializeComponent();
			dataSet2=new DataSet();
			dataSet2.ReadXmlSchema(Path.Combine(AppDir,"ForeDat.xsd"));

			RegistryKey key=Registry.CurrentUser.CreateSubKey(KeyName);
			DisplayBackupPrompt=(string)key.GetValue("DisplayBP","True")=="True";
			key.Close();
			mruMenu=new MruMenuInline(menuRecent,new MruMenu.ClickedHandler(OnMruFile),KeyName);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			mainMenu1=new MainMenu();
			menuFile=new MenuItem();
			menuNew=new MenuItem();
			menuOpen=new MenuItem();
			menuClose=new MenuItem();
			menuSave=new MenuItem();
			menuSaveAs=new MenuItem();
			menuItem1=new MenuItem();
			menuOptions=new MenuItem();
			menuItem2=new MenuItem();
			menuRecent=new MenuItem();
			menuItem3=new MenuItem();
			menuBackup=new MenuItem();
			menuRestore=new MenuItem();
			menuExport=new MenuItem();
			menuImport=new MenuItem();
			menuItem4=new MenuItem();
			menuExit=new MenuItem();
			menuView=new MenuItem();
			menuAccounts=new MenuItem();
			menuBudget=new MenuItem();
			menuRates=new MenuItem();
			menuBills=new MenuItem();
			menuReports=new MenuItem();
			menuSavCenter=new MenuItem();
			menuPortfolio=new MenuItem();
			menuForecast=new MenuItem();
			menuTools=new MenuItem();
			menuSavings=new MenuItem();
			openFileDialog1=new OpenFileDialog();
			openFileDialog2=new OpenFileDialog();
			saveFileDialog1=new SaveFileDialog();
			openFileDialog3=new OpenFileDialog();
			saveFileDialog2=new SaveFileDialog();

			mainMenu1.MenuItems.AddRange(new MenuItem[] {menuFile,menuView,menuTools});

			menuFile.Index=0;
			menuFile.MenuItems.AddRange(new MenuItem[] {menuNew,menuOpen,menuClose,menuSave,menuSaveAs,menuItem1,menuOptions,menuItem2,menuRecent,menuItem3,menuBackup,menuRestore,menuExport,menuImport,menuItem4,menuExit});
			menuFile.Text="&File";
			menuFile.Popup+=new EventHandler(FilePopup);

			menuNew.Index=0;
			menuNew.Shortcut=Shortcut.CtrlN;
			menuNew.Text="&New...";
			menuNew.Click+=new EventHandler(NewClick);

			menuOpen.Index=1;
			menuOpen.Shortcut=Shortcut.CtrlO;
			menuOpen.Text="&Open...";
			menuOpen.Click+=new EventHandler(OpenClick);

			menuClose.Index=2;
			menuClose.Text="&Close";
			menuClose.Click+=new EventHandler(CloseClick);

			menuSave.Index=3;
			menuSave.Shortcut=Shortcut.CtrlS;
			menuSave.Text="&Save";
			menuSave.Click+=new EventHandler(SaveClick);

			menuSaveAs.Index=4;
			menuSaveAs.Text="Save &As...";
			menuSaveAs.Click+=new EventHandler(SaveAsClick);

			menuItem1.Index=5;
			menuItem1.Text="-";

			menuOptions.Index=6;
			menuOptions.Text="O&ptions...";
			menuOptions.Click+=new EventHandler(OptionsClick);

			menuItem2.Index=7;
			menuItem2.Text="-";

			menuRecent.Index=8;
			menuRecent.Text="Recent Files";

			menuItem3.Index=9;
			menuItem3.Text="-";

			menuBackup.Index=10;
			menuBackup.Text="&Backup";
			menuBackup.Click+=new EventHandler(BackupClick);

			menuRestore.Index=11;
			menuRestore.Text="&Restore...";
			menuRestore.Click+=new EventHandler(RestoreClick);

			menuExport.Index=12;
			menuExport.Text="&Export...";
			menuExport.Click+=new EventHandler(ExportClick);

			menuImport.Index=13;
			menuImport.Text="&Import...";
			menuImport.Click+=new EventHandler(ImportClick);

			menuItem4.Index=14;
			menuItem4.Text="-";

			menuExit.Index=15;
			menuExit.Text="E&xit";
			menuExit.Click+=new EventHandler(ExitClick);

			menuView.Index=1;
			menuView.MenuItems.AddRange(new MenuItem[] {menuAccounts,menuBudget,menuRates,menuPortfolio,menuBills,menuSavCenter,menuReports,menuForecast});
			menuView.Text="&View";
			menuView.Popup+=new EventHandler(ViewPopup);

			menuAccounts.Index=0;
			menuAccounts.Text="&Accounts";
			menuAccounts.Click+=new EventHandler(AccountsClick);

			menuBudget.Index=1;
			menuBudget.Text="&Budget";
			menuBudget.Click+=new EventHandler(BudgetClick);

			menuRates.Index=2;
			menuRates.Text="&Exchange Rates...";
			menuRates.Click+=new EventHandler(RatesClick);

			menuPortfolio.Index=3;
			menuPortfolio.Text="&Portfolio";
			menuPortfolio.Click+=new EventHandler(PortfolioClick);

			menuBills.Index=4;
			menuBills.Text="B&ills";
			menuBills.Click+=new EventHandler(BillsClick);

			menuSavCenter.Index=5;
			menuSavCenter.Text="&Saving Center";
			menuSavCenter.Click+=new EventHandler(SavCenterClick);

			menuReports.Index=6;
			menuReports.Text="&Reports";
			menuReports.Click+=new EventHandler(ReportsClick);

			menuForecast.Index=7;
			menuForecast.Text="&Forecast";
			menuForecast.Click+=new EventHandler(ForecastClick);

			menuTools.Index=2;
			menuTools.MenuItems.AddRange(new MenuItem[] {menuSavings});
			menuTools.Text="&Tools";

			menuSavings.Index=0;
			menuSavings.Text="&Savings Calculator...";
			menuSavings.Click+=new EventHandler(SavingsClick);

			openFileDialog1.Filter="Finance files (*.fin)|*.fin|All files (*.*)|*.*";
			saveFileDialog1.Filter="Finance files (*.fin)|*.fin|All files (*.*)|*.*";
			saveFileDialog1.DefaultExt="fin";
			openFileDialog2.Filter="Backup files (*.bak)|*.bak|All files (*.*)|*.*";
			openFileDialog3.Filter="QIF and OFX files (*.qif;*.ofx)|*.qif;*.ofx|All files (*.*)|*.*";
			saveFileDialog2.Filter="QIF files (*.qif)|*.qif|All files (*.*)|*.*";
			saveFileDialog2.DefaultExt="qif";

			AutoScaleBaseSize=new Size(5,13);
			ClientSize=new Size(792,553);
			IsMdiContainer=true;
			Menu=mainMenu1;
			Name="Form1";
			StartPosition=FormStartPosition.CenterScreen;
			Text="Ralnoria Finance";
			WindowState=FormWindowState.Maximized;
			Closing+=new CancelEventHandler(Form1_Closing);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}

		/// <summary>
		/// The folder that holds the program and the files shipped with it.
		/// </summary>
		public static string AppDir
		{
			get { return Path.GetDirectoryName(typeof(Form1).Assembly.Location); }
		}

		/// <summary>
		/// Encodes the file's password. It is its own inverse, so the same call decodes it.
		/// </summary>
		public static string Encrypt(string text)
		{
			char[] c=text.ToCharArray();
			for(int i=0;i<c.Length;i++)
				if(c[i]>='!' && c[i]<='~')
					c[i]=(char)('!'+(c[i]-'!'+47)%94);
			return new string(c);
		}

		private void FilePopup(object sender, EventArgs e)
		{
			bool open=dataSet1!=null;
			menuClose.Enabled=open;
			menuSave.Enabled=open;
			menuSaveAs.Enabled=open;
			menuOptions.Enabled=open;
			menuExport.Enabled=open;
			menuImport.Enabled=open;
			menuBackup.Enabled=FileName!=null;
			menuRestore.Enabled=FileName!=null;
			// Beside a maximized MDI child Mono shows a copy of this menu: its items take the state set above.
			foreach(MenuItem m in ((MenuItem)sender).MenuItems)
				foreach(MenuItem o in menuFile.MenuItems)
					if(m.Text==o.Text)
						m.Enabled=o.Enabled;
			// The copy is made once: its recent files are replaced by those listed now.
			if(sender!=menuFile)
			{
				Menu.MenuItemCollection shown=((MenuItem)sender).MenuItems;
				int first=menuItem2.Index+1;	// the recent files stand between menuItem2 and menuItem3
				while(shown[first].Text!="-")
					shown.RemoveAt(first);
				for(int i=first;i<menuItem3.Index;i++)
					shown.Add(i,menuFile.MenuItems[i].CloneMenu());
			}
		}

		private void ViewPopup(object sender, EventArgs e)
		{
			foreach(MenuItem m in ((MenuItem)sender).MenuItems)
				m.Enabled=dataSet1!=null;
		}

		/// <summary>
		/// Starts a document from the shipped template, then asks for its currency, password and backup prompt.
		/// </summary>
		public bool NewDoc()
		{
			if(!CloseFile())
				return false;
			dataSet1=new DataSet();
			dataSet1.ReadXml(Path.Combine(AppDir,"Template.xml"),XmlReadMode.ReadSchema);
			NewFile nf=new NewFile();
			if(nf.ShowDialog(this)!=DialogResult.OK)
			{
				dataSet1=null;
				return false;
			}
			FileName=null;
			Modified=true;
			ShowDoc();
			return true;
		}

		/// <summary>
		/// Reads a file, asking for its password when it has one, and makes it the open document.
		/// </summary>
		public bool OpenFile(string path)
		{
			DataSet d=new DataSet();
			string pw;
			try
			{
				d.ReadXml(path,XmlReadMode.ReadSchema);
				pw=Encrypt((string)d.Tables["AppDat"].Rows[1]["DataStr"]);
			}
			catch(Exception ex)
			{
				MessageBox.Show("The file "+path+" cannot be opened.\n"+ex.Message,"Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
			if(pw!="")
			{
				Password p=new Password();
				p.Text="Password for "+Path.GetFileName(path);
				if(p.ShowDialog(this)!=DialogResult.OK)
					return false;
				if(p.textBox1.Text!=pw)
				{
					MessageBox.Show("The password is not correct.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return false;
				}
			}
			if(!CloseFile())
				return false;
			dataSet1=d;
			DataRow r=d.Tables["AppDat"].Rows[0];
			BaseIndex=Convert.ToInt32(r["DataNum"]);
			BaseID=Convert.ToInt32(r["Extra"]);
			string s=(string)r["DataStr"];
			BaseCode=s.Substring(s.LastIndexOf('(')+1).TrimEnd(')');
			FileName=path;
			Modified=false;
			mruMenu.AddFile(path);
			ShowDoc();
			// Schedules marked "Enter bill automatically" are posted until their date is in the future.
			int posted=d.Tables["Transactions"].Rows.Count;
			foreach(DataRow sch in d.Tables["Schedules"].Select("Auto=true"))
				while(sch.RowState!=DataRowState.Detached && ((DateTime)sch["Date"]).Date<=DateTime.Today && ProcessSchedule((int)sch["SchID"]));
			SavCenter.ProcessAuto();
			// The balances are recomputed on the way; the file has changed only if something was posted.
			Modified=d.Tables["Transactions"].Rows.Count!=posted;
			return true;
		}

		private void ShowDoc()
		{
			Text="Ralnoria Finance - "+(FileName==null ? "Untitled" : Path.GetFileName(FileName));
			ShowAccounts();
		}

		/// <summary>
		/// Shows the Accounts window, opening it when it is not open.
		/// </summary>
		public void ShowAccounts()
		{
			if(home==null || home.IsDisposed)
			{
				home=new Home();
				home.MdiParent=this;
				home.WindowState=FormWindowState.Maximized;
				home.Show();
			}
			else
			{
				home.Fill();
				// Under Mono a maximized MDI child must be activated before it is maximized again.
				home.Activate();
				home.WindowState=FormWindowState.Maximized;
			}
			BalanceChanged=false;
		}

		/// <summary>
		/// Recomputes the account's balances from its rows: CurrBalance from those dated today or earlier,
		/// EndBalance from all of them. Amount is not needed for that; callers pass the change they made.
		/// </summary>
		public void UpdateBalance(int AccID, decimal Amount)
		{
			DataRow[] rows=dataSet1.Tables["Accounts"].Select("AccID="+AccID);
			if(rows.Length==0)
				return;
			DataTable trans=dataSet1.Tables["Transactions"];
			decimal start=rows[0]["StartBalance"]==DBNull.Value ? 0 : (decimal)rows[0]["StartBalance"];
			string tomorrow=DateTime.Today.AddDays(1).ToString("MM/dd/yyyy",CultureInfo.InvariantCulture);
			object today=trans.Compute("Sum(Amount)","AccID="+AccID+" AND Date<#"+tomorrow+"#");
			object all=trans.Compute("Sum(Amount)","AccID="+AccID);
			rows[0]["CurrBalance"]=start+(today==DBNull.Value ? 0 : (decimal)today);
			rows[0]["EndBalance"]=start+(all==DBNull.Value ? 0 : (decimal)all);
			dataSet1.Tables["Accounts"].AcceptChanges();
			Modified=true;
			BalanceChanged=true;
			if(home!=null && !home.IsDisposed)
			{
				home.Fill();
				BalanceChanged=false;
			}
		}

		/// <summary>
		/// Downloads the rates of the accounts' currencies other than the base one, then reports what changed.
		/// </summary>
		public void ExRates()
		{
			ArrayList list=new ArrayList();
			foreach(DataRow r in dataSet1.Tables["Accounts"].Rows)
				if((int)r["Currency"]!=BaseID && !list.Contains(r["Currency"]))
					list.Add(r["Currency"]);
			Downloader d=new Downloader();
			d.List=list;
			d.report=new DReport();
			d.type=0;
			Cursor=Cursors.WaitCursor;
			d.ShowDialog(this);
			Cursor=Cursors.Default;
			if(d.report.rep1.Items.Count>0)
				d.report.ShowDialog(this);
			else
				MessageBox.Show("No item updated!","Ralnoria");
		}

		/// <summary>
		/// The date after date on which a schedule of frequency freq falls due (0 once: the same date).
		/// </summary>
		public static DateTime GetNextSchedule(DateTime date, int freq)
		{
			switch(freq)
			{
				case 0: return date;
				case 1: return date.AddDays(1);
				case 2: return date.AddDays(7);
				case 3: return date.AddDays(14);
				case 5: return date.AddMonths(2);
				case 6: return date.AddDays(15);
				case 7: return date.AddMonths(3);
				case 8: return date.AddMonths(6);
				case 9: return date.AddYears(1);
				default: return date.AddMonths(1);
			}
		}

		/// <summary>
		/// The demo limit that Register and InvRegister keep: true, with their message, when the account
		/// already has more than 40 transactions.
		/// </summary>
		public bool DemoFull(int AccID)
		{
			if(dataSet1.Tables["Transactions"].Select("AccID="+AccID).Length<=40)
				return false;
			MessageBox.Show("Sorry! In demo version you cannot have more than 40 transactions per account");
			return true;
		}

		/// <summary>
		/// Posts one occurrence of a schedule into Transactions as TransDiag writes them, then moves the
		/// schedule to its next date, or deletes a one-off schedule and its split lines. False when refused.
		/// </summary>
		public bool ProcessSchedule(int SchID)
		{
			DataTable trans=dataSet1.Tables["Transactions"];
			DataRow s=dataSet1.Tables["Schedules"].Select("SchID="+SchID)[0];
			int acc=(int)s["AccID"];
			int type=(int)s["Type"];
			if(DemoFull(acc) || (type>1 && DemoFull((int)s["TransAcct"])))
				return false;
			DateTime date=(DateTime)s["Date"];
			DataRow r=trans.NewRow();
			r["AccID"]=acc;
			r["Date"]=date;
			r["Num"]=s["Num"];
			r["Comment"]=s["Comment"];
			r["State"]=s["State"];
			if(type>1)
			{
				// A transfer: the From row takes the amount out, the To row puts CAmount, in its own currency, in.
				int to=(int)s["TransAcct"];
				DataTable accts=dataSet1.Tables["Accounts"];
				r["TransAcct"]=to;
				r["Payee"]="Transfer To: "+accts.Select("AccID="+to)[0]["Name"];
				r["Amount"]=-(decimal)s["Amount"];
				r["Type"]=2;
				trans.Rows.Add(r);
				DataRow r2=trans.NewRow();
				r2["AccID"]=to;
				r2["Date"]=date;
				r2["Num"]=s["Num"];
				r2["Comment"]=s["Comment"];
				r2["State"]=s["State"];
				r2["TransAcct"]=acc;
				r2["TransLink"]=r["TransID"];
				r2["Payee"]="Transfer From: "+accts.Select("AccID="+acc)[0]["Name"];
				r2["Amount"]=(decimal)s["CAmount"];
				r2["Type"]=3;
				trans.Rows.Add(r2);
				r["TransLink"]=r2["TransID"];
				UpdateBalance(to,(decimal)r2["Amount"]);
			}
			else
			{
				r["CatID"]=s["CatID"];
				r["SubID"]=s["SubID"];
				r["PayeeID"]=s["PayeeID"];
				r["Payee"]=s["Payee"];
				r["Amount"]=s["Amount"];
				r["Type"]=type;
				trans.Rows.Add(r);
				if((int)s["SubID"]!=-5)
					BudgetScreen.CheckNotify((int)s["CatID"],(int)s["SubID"],date);
				// Split lines are stored unsigned in Schsplit but negative for a withdrawal in SplitTable.
				foreach(DataRow l in dataSet1.Tables["Schsplit"].Select("SchID="+SchID))
				{
					DataRow nr=dataSet1.Tables["SplitTable"].NewRow();
					nr["TransID"]=r["TransID"];
					nr["CatID"]=l["CatID"];
					nr["SubID"]=l["SubID"];
					nr["Text"]=l["Text"];
					nr["Description"]=l["Description"];
					nr["Amount"]=type==0 ? -(decimal)l["Amount"] : (decimal)l["Amount"];
					dataSet1.Tables["SplitTable"].Rows.Add(nr);
					BudgetScreen.CheckNotify((int)l["CatID"],(int)l["SubID"],date);
				}
			}
			UpdateBalance(acc,(decimal)r["Amount"]);
			if((int)s["Frequency"]==0)
			{
				foreach(DataRow l in dataSet1.Tables["Schsplit"].Select("SchID="+SchID))
					l.Delete();
				s.Delete();
			}
			else
				s["Date"]=GetNextSchedule(date,(int)s["Frequency"]);
			dataSet1.AcceptChanges();
			Modified=true;
			if(myreg!=null && !myreg.IsDisposed)
				myreg.RegisterFill();
			return true;
		}

		/// <summary>
		/// Copies a file, as last saved, to its backup file beside it, and gives the backup's name.
		/// </summary>
		public static string Backup(string file)
		{
			string bak=Path.ChangeExtension(file,".bak");
			File.Copy(file,bak,true);
			return bak;
		}

		/// <summary>
		/// Offers to save unsaved changes, then closes the document and its windows. False when the user cancels.
		/// </summary>
		public bool CloseFile()
		{
			if(dataSet1==null)
				return true;
			if(Modified)
			{
				DialogResult r=MessageBox.Show("Do you want to save the changes to your file?","Ralnoria",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
				if(r==DialogResult.Cancel || (r==DialogResult.Yes && !Save()))
					return false;
			}
			foreach(Form f in MdiChildren)
				f.Close();
			dataSet1=null;
			FileName=null;
			Modified=false;
			Text="Ralnoria Finance";
			return true;
		}

		public bool Save()
		{
			if(FileName==null)
				return SaveAs();
			dataSet1.WriteXml(FileName,XmlWriteMode.WriteSchema);
			Modified=false;
			mruMenu.AddFile(FileName);
			ShowDoc();
			return true;
		}

		private bool SaveAs()
		{
			if(saveFileDialog1.ShowDialog(this)!=DialogResult.OK)
				return false;
			FileName=saveFileDialog1.FileName;
			return Save();
		}

		private void NewClick(object sender, EventArgs e)
		{
			NewDoc();
		}

		private void OpenClick(object sender, EventArgs e)
		{
			if(openFileDialog1.ShowDialog(this)==DialogResult.OK)
				OpenFile(openFileDialog1.FileName);
		}

		private void OnMruFile(int number, string filename)
		{
			if(!File.Exists(filename))
			{
				MessageBox.Show("The file "+filename+" no longer exists.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				mruMenu.RemoveFile(filename);
				return;
			}
			OpenFile(filename);
		}

		private void CloseClick(object sender, EventArgs e)
		{
			CloseFile();
		}

		private void SaveClick(object sender, EventArgs e)
		{
			Save();
		}

		private void SaveAsClick(object sender, EventArgs e)
		{
			SaveAs();
		}

		private void OptionsClick(object sender, EventArgs e)
		{
			NewFile nf=new NewFile();
			nf.isnew=false;
			nf.ShowDialog(this);
		}

		/// <summary>
		/// Asks for one of the document's accounts, or -1 when none is chosen.
		/// </summary>
		private int PickAccount()
		{
			DataRow[] rows=dataSet1.Tables["Accounts"].Select("","Name ASC");
			SingleSel ssel=new SingleSel();
			ssel.Text="Select Account";
			foreach(DataRow r in rows)
				ssel.listBox1.Items.Add((string)r["Name"]);
			if(ssel.ShowDialog(this)!=DialogResult.OK)
				return -1;
			return (int)rows[ssel.listBox1.SelectedIndex]["AccID"];
		}

		private void ExportClick(object sender, EventArgs e)
		{
			int acc=PickAccount();
			if(acc!=-1 && saveFileDialog2.ShowDialog(this)==DialogResult.OK)
				new parser().Export(acc,saveFileDialog2.FileName);
		}

		private void ImportClick(object sender, EventArgs e)
		{
			if(openFileDialog3.ShowDialog(this)!=DialogResult.OK)
				return;
			int acc=PickAccount();
			if(acc!=-1)
				Import(openFileDialog3.FileName,acc);
		}

		/// <summary>
		/// Reads a .qif or .ofx file and adds its records to the account: the opening balance sets its
		/// StartBalance, "[Account]" makes a transfer pair, "Cat:Sub" finds or adds the category, S/E/$
		/// lines make a split, an investment record (Activity set) in an investment account is saved as StockTrans
		/// saves one, with its investment found by name or symbol, or added, and its cash in the account that "|[Account]"
		/// names. A file that cannot be read changes nothing.
		/// </summary>
		public bool Import(string path, int AccID)
		{
			parser p=new parser();
			if((path.ToLower().EndsWith(".ofx") ? p.OFXParse(path,true) : p.QifParse(path))==-1 || p.Error)
			{
				if(!p.Error)
					MessageBox.Show("The file is not a QIF file that can be imported.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				return false;
			}
			DataTable trans=dataSet1.Tables["Transactions"];
			DataRow acc=parser.GetRow("Accounts","AccID="+AccID);
			foreach(Ptrans t in p.list)
			{
				if(t.First && t.Payee=="Opening Balance")
				{
					acc["StartBalance"]=t.TAmount;
					continue;
				}
				string link=t.Category.Substring(t.Category.IndexOf('|')+1);	// an investment record's "Category|[Account]" names the cash account
				DataRow to=link.StartsWith("[") ? parser.GetRow("Accounts","Name='"+link.Trim('[',']').Replace("'","''")+"'") : null;
				if(DemoFull(AccID) || to!=null && DemoFull((int)to["AccID"]))
					break;
				if(t.Activity!=-1 && (int)acc["Type"]==3)
				{
					string n=t.SecName.Replace("'","''");
					DataRow inv=parser.GetRow("Investments","AccID="+AccID+" AND (Name='"+n+"' OR Symbol='"+n+"')");
					if(inv==null)
					{
						inv=dataSet1.Tables["Investments"].NewRow();
						inv["AccID"]=AccID;
						inv["Name"]=inv["Symbol"]=t.SecName;
						inv["Type"]=inv["Qty"]=0;
						inv["Price"]=0m;
						dataSet1.Tables["Investments"].Rows.Add(inv);
					}
					StockTrans st=new StockTrans();
					st.AccID=AccID;
					st.Save((int)inv["InvID"],t.date,t.Activity,t.Qty,t.SharePrice,t.Comm,t.TAmount,t.Memo,to!=null ? (int)to["AccID"] : AccID);
					continue;
				}
				int sub;
				DataRow r=ImportRow(t,AccID,t.TAmount,t.Payee,to!=null ? (t.TAmount<0 ? 2 : 3) : (t.TAmount<0 ? 0 : 1));
				if(to!=null)
				{
					DataRow r2=ImportRow(t,(int)to["AccID"],-t.TAmount,(t.TAmount<0 ? "Transfer From: " : "Transfer To: ")+acc["Name"],t.TAmount<0 ? 3 : 2);
					r["TransAcct"]=r2["AccID"];
					r2["TransAcct"]=AccID;
					r["TransLink"]=r2["TransID"];
					r2["TransLink"]=r["TransID"];
				}
				else if(t.SplitC.Count>0)
				{
					r["SubID"]=-5;
					for(int i=0;i<t.SplitC.Count;i++)
					{
						DataRow s=dataSet1.Tables["SplitTable"].NewRow();
						s["TransID"]=r["TransID"];
						s["Text"]=t.SplitC[i];
						s["Description"]=i<t.SplitD.Count ? t.SplitD[i] : "";
						s["Amount"]=t.SplitA[i];
						s["CatID"]=ImportCategory((string)t.SplitC[i],(decimal)t.SplitA[i]<0 ? 0 : 1,out sub);
						s["SubID"]=sub;
						dataSet1.Tables["SplitTable"].Rows.Add(s);
					}
				}
				else if(t.Category!="" && !t.Category.StartsWith("["))
				{
					r["CatID"]=ImportCategory(t.Category,(int)r["Type"],out sub);
					r["SubID"]=sub;
				}
			}
			dataSet1.AcceptChanges();
			foreach(DataRow a in dataSet1.Tables["Accounts"].Select())
				UpdateBalance((int)a["AccID"],0);
			if(myreg!=null && !myreg.IsDisposed)
				myreg.RegisterFill();
			return true;
		}

		/// <summary>
		/// Adds one imported Transactions row, with its payee found in or added to the Payee table.
		/// </summary>
		private DataRow ImportRow(Ptrans t, int AccID, decimal amount, string payee, int type)
		{
			DataTable payees=dataSet1.Tables["Payee"];
			DataRow py=parser.GetRow("Payee","Name='"+payee.Replace("'","''")+"'");
			if(py==null && payee!="" && type<2)
			{
				py=payees.NewRow();
				py["Name"]=payee;
				py["Address"]=py["Notes"]=py["Phone"]="";
				payees.Rows.Add(py);
			}
			DataRow r=dataSet1.Tables["Transactions"].NewRow();
			r["AccID"]=AccID;
			r["Date"]=t.date;
			r["Amount"]=amount;
			r["Num"]=t.CheckNum;
			r["Payee"]=payee;
			r["PayeeID"]=py==null ? -1 : py["PayeeID"];
			r["Comment"]=t.Memo;
			r["State"]=t.Cleared;
			r["Type"]=type;
			dataSet1.Tables["Transactions"].Rows.Add(r);
			return r;
		}

		/// <summary>
		/// The CatID of "Category" or "Category:Subcategory", found by name or added through
		/// TransDiag.InsertCategory; SubID is -1 for the category alone.
		/// </summary>
		private int ImportCategory(string text, int type, out int SubID)
		{
			int CatID=-1;
			int i=text.IndexOf(':');
			DataRow c=parser.GetRow("Category","Name='"+(i<0 ? text : text.Substring(0,i)).Trim().Replace("'","''")+"'");
			DataRow s=c==null || i<0 ? null : parser.GetRow("Subcats","CatID="+c["CatID"]+" AND Name='"+text.Substring(i+1).Trim().Replace("'","''")+"'");
			SubID=s==null ? -1 : (int)s["SubID"];
			if(c!=null && (i<0 || s!=null))
				return (int)c["CatID"];
			TransDiag.InsertCategory(ref CatID,ref SubID,text.Trim(),type);
			return CatID;
		}

		private void BackupClick(object sender, EventArgs e)
		{
			MessageBox.Show("Your file has been backed up to "+Backup(FileName),"Ralnoria");
		}

		/// <summary>
		/// Puts a backup, the default one or one browsed for, in place of the open file and opens it.
		/// </summary>
		private void RestoreClick(object sender, EventArgs e)
		{
			restore r=new restore();
			r.Str=Path.ChangeExtension(FileName,".bak");
			r.label1.Text=r.Str;
			r.label2.Text=File.Exists(r.Str) ? "Modified: "+File.GetLastWriteTime(r.Str) : "Modified: no backup yet";
			if(r.ShowDialog(this)!=DialogResult.OK)
				return;
			if(!File.Exists(r.Str))
			{
				MessageBox.Show("The backup file "+r.Str+" does not exist.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string file=FileName;
			Modified=false;
			CloseFile();
			File.Copy(r.Str,file,true);
			OpenFile(file);
		}

		/// <summary>
		/// Opens a window inside the main one, maximized like the Accounts window.
		/// </summary>
		private void ShowChild(Form f)
		{
			f.MdiParent=this;
			f.WindowState=FormWindowState.Maximized;
			f.Show();
		}

		private void AccountsClick(object sender, EventArgs e)
		{
			ShowAccounts();
		}

		private void BudgetClick(object sender, EventArgs e)
		{
			ShowChild(new BudgetScreen());
		}

		private void ReportsClick(object sender, EventArgs e)
		{
			ShowChild(new viewer());
		}

		private void RatesClick(object sender, EventArgs e)
		{
			FExRate f=new FExRate();
			// A download in the dialog stores its rates at once, so the Accounts window is refilled after Cancel too.
			f.ShowDialog(this);
			if(home!=null && !home.IsDisposed)
				home.Fill();
		}

		private void BillsClick(object sender, EventArgs e)
		{
			ShowChild(new Schedule());
		}

		private void SavCenterClick(object sender, EventArgs e)
		{
			ShowChild(new SavCenter());
		}

		private void PortfolioClick(object sender, EventArgs e)
		{
			ShowChild(new Portfolio());
		}

		private void ForecastClick(object sender, EventArgs e)
		{
			ShowChild(new Forecast());
		}

		private void ExitClick(object sender, EventArgs e)
		{
			Close();
		}

		private void Form1_Closing(object sender, CancelEventArgs e)
		{
			string file=FileName;
			if(!CloseFile())
				e.Cancel=true;
			else if(file!=null && DisplayBackupPrompt && MessageBox.Show("Do you want to back up your file now?","Ralnoria",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
				Backup(file);
		}

		private void SavingsClick(object sender, EventArgs e)
		{
			Savings s=new Savings();
			s.ShowDialog(this);
		}
	}
}
