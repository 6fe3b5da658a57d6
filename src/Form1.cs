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
		public Register myreg;
		public InvRegister ireg;
		public OpenFileDialog openFileDialog1;
		public OpenFileDialog openFileDialog2;
		public SaveFileDialog saveFileDialog1;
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
		private MenuItem menuItem4;
		private MenuItem menuExit;
		private MenuItem menuView;
		private MenuItem menuAccounts;
		private MenuItem menuBudget;
		private MenuItem menuRates;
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
			menuItem4=new MenuItem();
			menuExit=new MenuItem();
			menuView=new MenuItem();
			menuAccounts=new MenuItem();
			menuBudget=new MenuItem();
			menuRates=new MenuItem();
			menuTools=new MenuItem();
			menuSavings=new MenuItem();
			openFileDialog1=new OpenFileDialog();
			openFileDialog2=new OpenFileDialog();
			saveFileDialog1=new SaveFileDialog();

			mainMenu1.MenuItems.AddRange(new MenuItem[] {menuFile,menuView,menuTools});

			menuFile.Index=0;
			menuFile.MenuItems.AddRange(new MenuItem[] {menuNew,menuOpen,menuClose,menuSave,menuSaveAs,menuItem1,menuOptions,menuItem2,menuRecent,menuItem3,menuBackup,menuRestore,menuItem4,menuExit});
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

			menuItem4.Index=12;
			menuItem4.Text="-";

			menuExit.Index=13;
			menuExit.Text="E&xit";
			menuExit.Click+=new EventHandler(ExitClick);

			menuView.Index=1;
			menuView.MenuItems.AddRange(new MenuItem[] {menuAccounts,menuBudget,menuRates});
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
			menuBackup.Enabled=FileName!=null;
			menuRestore.Enabled=FileName!=null;
		}

		private void ViewPopup(object sender, EventArgs e)
		{
			foreach(MenuItem m in menuView.MenuItems)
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
			try
			{
				d.ReadXml(path,XmlReadMode.ReadSchema);
			}
			catch(Exception ex)
			{
				MessageBox.Show("The file "+path+" cannot be opened.\n"+ex.Message,"Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return false;
			}
			string pw=Encrypt((string)d.Tables["AppDat"].Rows[1]["DataStr"]);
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
				home.BringToFront();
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

		private void BackupClick(object sender, EventArgs e)
		{
			if(Modified && MessageBox.Show("The backup is made from the saved file. Save your changes first?","Ralnoria",MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
				Save();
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

		private void AccountsClick(object sender, EventArgs e)
		{
			ShowAccounts();
		}

		private void BudgetClick(object sender, EventArgs e)
		{
			BudgetScreen b=new BudgetScreen();
			b.MdiParent=this;
			b.Show();
		}

		private void RatesClick(object sender, EventArgs e)
		{
			FExRate f=new FExRate();
			if(f.ShowDialog(this)==DialogResult.OK && home!=null && !home.IsDisposed)
				home.Fill();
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
