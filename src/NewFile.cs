/*
 * Dialog for a finance file's options: the base currency, the password and the backup prompt. On
 * load it binds the currency list to the main form's Currency table. For an existing file it also
 * selects the stored currency and fills both password boxes. On OK it checks that the passwords
 * match and writes the password and currency to the AppDat table. It then updates the main form's
 * base-currency fields, marks the data modified and saves the backup-prompt choice to the
 * registry.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;

namespace finance
{
	/// <summary>
	/// Summary description for NewFile.
	/// </summary>
	public class NewFile : Form
	{
		/// <summary>
		/// Set to true by the constructor. It must be set to false before the form loads to edit
		/// existing settings instead of new ones.
		/// </summary>
		public bool isnew;
		private Button button1;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private Label label1;
		private ComboBox comboBox1;
		private Label label2;
		private TextBox textBox1;
		private Button button2;
		private Label label3;
		private TextBox textBox2;
		private TabPage tabPage3;
		private CheckBox checkBox1;
		
		private System.ComponentModel.Container components;

		public NewFile()
		{
			InitializeComponent();
			isnew=true;
		}
		

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			button1=new Button();
			tabControl1=new TabControl();
			tabPage1=new TabPage();
			comboBox1=new ComboBox();
			label1=new Label();
			tabPage2=new TabPage();
			textBox2=new TextBox();
			label3=new Label();
			textBox1=new TextBox();
			label2=new Label();
			button2=new Button();
			tabPage3=new TabPage();
			checkBox1=new CheckBox();
			tabControl1.SuspendLayout();
			tabPage1.SuspendLayout();
			tabPage2.SuspendLayout();
			tabPage3.SuspendLayout();
			SuspendLayout();
			
			button1.FlatStyle=FlatStyle.System;
			button1.Location=new Point(8,256);
			button1.Name="button1";
			button1.TabIndex=0;
			button1.Text="OK";
			button1.Click+=new EventHandler(button1_Click);

			tabControl1.Controls.Add(this.tabPage1);
			tabControl1.Controls.Add(this.tabPage2);
			tabControl1.Controls.Add(this.tabPage3);
			tabControl1.Dock=DockStyle.Top;
			tabControl1.Location=new Point(0,0);
			tabControl1.Name="tabControl1";
			tabControl1.SelectedIndex=0;
			tabControl1.Size=new Size(450,248);
			tabControl1.TabIndex=1;
			
			tabPage1.Controls.Add(this.comboBox1);
			tabPage1.Controls.Add(this.label1);
			tabPage1.Location=new Point(4,22);
			tabPage1.Name="tabPage1";
			tabPage1.Size=new Size(442,222);
			tabPage1.TabIndex=0;
			tabPage1.Text="Currency";
			
			comboBox1.DropDownStyle=ComboBoxStyle.DropDownList;
			comboBox1.Location=new Point(24,80);
			comboBox1.Name="comboBox1";
			comboBox1.Size=new Size(288,21);
			comboBox1.TabIndex=1;

			label1.Location=new Point(24,24);
			label1.Name="label1";
			label1.Size=new Size(296,32);
			label1.TabIndex=0;
			label1.Text="Select the currency that you use regularly. This would be your base currency.";
			
			tabPage2.Controls.Add(this.textBox2);
			tabPage2.Controls.Add(this.label3);
			tabPage2.Controls.Add(this.textBox1);
			tabPage2.Controls.Add(this.label2);
			tabPage2.Location=new Point(4,22);
			tabPage2.Name="tabPage2";
			tabPage2.Size=new Size(442,222);
			tabPage2.TabIndex=1;
			tabPage2.Text="Password";
			
			textBox2.Location=new Point(32,96);
			textBox2.Name="textBox2";
			textBox2.PasswordChar='*';
			textBox2.Size=new Size(184,20);
			textBox2.TabIndex=3;
			textBox2.Text="";

			label3.Location=new Point(32,80);
			label3.Name="label3";
			label3.Size=new Size(288,16);
			label3.TabIndex=2;
			label3.Text="Confirm password";
			
			textBox1.Location=new Point(32,48);
			textBox1.Name="textBox1";
			textBox1.PasswordChar='*';
			textBox1.Size=new Size(184,20);
			textBox1.TabIndex=1;
			textBox1.Text="";

			label2.Location=new Point(24,24);
			label2.Name="label2";
			label2.Size=new Size(320,23);
			label2.TabIndex=0;
			label2.Text="Enter the password that you would use to protect this file";

			button2.DialogResult=DialogResult.Cancel;
			button2.FlatStyle=FlatStyle.System;
			button2.Location=new Point(88,256);
			button2.Name="button2";
			button2.TabIndex=2;
			button2.Text="Cancel";
			
			tabPage3.Controls.Add(this.checkBox1);
			tabPage3.Location=new Point(4,22);
			tabPage3.Name="tabPage3";
			tabPage3.Size=new Size(442,222);
			tabPage3.TabIndex=2;
			tabPage3.Text="Backup";
			
			checkBox1.FlatStyle=FlatStyle.System;
			checkBox1.Location=new Point(56,64);
			checkBox1.Name="checkBox1";
			checkBox1.Size=new Size(296,24);
			checkBox1.TabIndex=0;
			checkBox1.Text="Display backup prompt on exit.";
			
			AcceptButton=button1;
			AutoScaleBaseSize=new Size(5,13);
			CancelButton=button2;
			ClientSize=new Size(450,288);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.button1);
			FormBorderStyle=FormBorderStyle.FixedDialog;
			MaximizeBox=false;
			MinimizeBox=false;
			Name="NewFile";
			ShowInTaskbar=false;
			StartPosition=FormStartPosition.CenterParent;
			Text="Finance options";
			Load+=new EventHandler(For_Load);
			tabControl1.ResumeLayout(false);
			tabPage1.ResumeLayout(false);
			tabPage2.ResumeLayout(false);
			tabPage3.ResumeLayout(false);
			ResumeLayout(false);
		}
		private void For_Load(object sender, EventArgs e)
		{
			DataSet d=Form1.FMain.dataSet1;
			comboBox1.DataSource=d.Tables["Currency"];
			comboBox1.DisplayMember="Name";
			comboBox1.ValueMember="CurrID";

			checkBox1.Checked=Form1.FMain.DisplayBackupPrompt;

			if(isnew)
			{
				comboBox1.SelectedIndex=139;
			}
			else
			{
				comboBox1.SelectedIndex=Form1.FMain.BaseIndex;

				DataTable dt=Form1.FMain.dataSet1.Tables["AppDat"];
				// AppDat row 1 holds the password. Copying it into the confirm box lets an
				// unchanged password pass the match check on OK.
				textBox1.Text=Form1.Encrypt((string)dt.Rows[1]["DataStr"]);
				textBox2.Text=textBox1.Text;
			}

		}
		private void button1_Click(object sender, EventArgs e)
		{
			// The check runs before trimming, so "abc " in both boxes matches and "abc" is stored.
			if(textBox2.Text!=textBox1.Text)
			{
				MessageBox.Show("The passwords you have typed do not match!","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);

				return;
			}

			textBox1.Text=textBox1.Text.Trim();

			DataTable dt=Form1.FMain.dataSet1.Tables["AppDat"];
			dt.Rows[1]["DataStr"]=Form1.Encrypt(textBox1.Text);
			dt.Rows[0]["DataStr"]=comboBox1.Text;
			string line=comboBox1.Text;
			// The display text must be in the form "Name (CODE)". For example, "Euro (EUR)" splits
			// to "EUR)", and dropping the last character gives "EUR".
			string[] words=line.Split('(');
			words[1]=words[1].Remove(words[1].Length-1,1);
			Form1.FMain.BaseCode=words[1];
			Form1.FMain.BaseIndex=comboBox1.SelectedIndex;
			Form1.FMain.BaseID=(int)comboBox1.SelectedValue;
			// AppDat row 0 keeps the currency text, its list index in DataNum and its CurrID in
			// Extra.
			dt.Rows[0]["DataNum"]=comboBox1.SelectedIndex;
			dt.Rows[0]["Extra"]=comboBox1.SelectedValue;
			
			DialogResult=DialogResult.OK;

			Form1.FMain.Modified=true;

			// Commits the row edits so they no longer count as pending changes.
			dt.AcceptChanges();

			Form1.FMain.DisplayBackupPrompt=checkBox1.Checked;
			// The key is opened for writing. If it does not exist, the choice is kept only in
			// memory.
			RegistryKey mask=Registry.CurrentUser.OpenSubKey("Software\\Ralnoria\\Finance\\2006\\",true);
			if(mask!=null)
			{
				mask.SetValue("DisplayBP",Form1.FMain.DisplayBackupPrompt);
				mask.Close();
			}

		}
	}
}
