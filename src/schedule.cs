/*
 * Lists the scheduled bills, deposits and transfers from the main form's shared Schedules table,
 * and lets the user add, edit, delete, skip or enter the selected one. PopulateRegister rebuilds
 * the list from the table. Each action handler reads the schedule id from the hidden sixth column
 * of the selected row, changes the data directly, through a dialog or through the main form, and
 * then refreshes the list. Header and spacer rows carry an empty id, so every handler uses that
 * empty id to reject them.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using GlacialComponents.Controls;

namespace finance
{
	/// <summary>
	/// Summary description for schedule.
	/// </summary>
	public class Schedule : System.Windows.Forms.Form
	{
		private SteepValley.Windows.Forms.XPGradientPanel xpGradientPanel1;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button3;
		private SteepValley.Windows.Forms.XPCaption xpCaption1;
		private System.Windows.Forms.Button button4;
		private GlacialComponents.Controls.GlacialList schview;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Clears the list and refills it from Schedules sorted by ascending date, so overdue rows
		/// come first. 'first' is true while rows are in the overdue group. Before the first row
		/// dated before today, a red bold Overdue header is added. When a row dated today or later
		/// follows that group, a blank spacer and a bold Upcoming header go in before it. Example:
		/// with rows due yesterday and today, the list is the Overdue header, yesterday's row, the
		/// spacer, the Upcoming header, then today's row. If no row is overdue, no headers are
		/// added.
		/// </summary>
		void PopulateRegister()
		{
			schview.Items.Clear();

			DataTable regt = Form1.FMain.dataSet1.Tables["Schedules"];
			DataRow[] scht = regt.Select("","Date ASC");
			bool first = false;
			foreach(DataRow rw in scht)
			{
				DateTime dt = (DateTime)rw["Date"];
				// Dropping the time of day means a row due later today counts as upcoming, not
				// overdue.
				dt = dt.Date;
				int freq = (int)rw["Frequency"];
				GlacialComponents.Controls.GLItem item = new GLItem();
				// Adds six sub-items to match the six columns; index 5 is the hidden column that
				// holds the schedule id.
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				if(dt < DateTime.Today && first == false)
				{
					item.SubItems[5].Text = "";
					item.SubItems[1].Text = "Overdue Bills and Deposits";
					item.ForeColor = Color.Red;
					item.Font = new Font(schview.Font, FontStyle.Bold);
					schview.Items.Add(item);
					// The header row is already added, so a fresh item is started for the schedule
					// row itself.
					item = new GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					first = true;
				}
				if(first == true && dt >= DateTime.Today)
				{
					item = new GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[5].Text = "";
					schview.Items.Add(item);

					item = new GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems[5].Text = "";
					item.SubItems[1].Text = "Upcoming Bills and Deposits";
					item.Font = new Font(schview.Font, FontStyle.Bold);
					schview.Items.Add(item);

					item = new GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					first = false;
				}
				item.Text = dt.ToShortDateString();
				string sTmp="";
				// Frequency codes 0 to 9 map to labels; any other code leaves the Frequency cell
				// empty.
				switch(freq)
				{
					case 0:
						sTmp = "Once";
						break;
					case 1:
						sTmp = "Daily";
						break;
					case 2:
						sTmp = "Weekly";
						break;
					case 3:
						sTmp = "Every 2 weeks";
						break;
					case 4:
						sTmp = "Monthly";
						break;
					case 5:
						sTmp = "Every 2 months";
						break;
					case 6:
						sTmp = "Twice a month";
						break;
					case 7:
						sTmp = "Quarterly";
						break;
					case 8:
						sTmp = "Every 6 months";
						break;
					case 9:
						sTmp = "Yearly";
						break;
				}
				item.SubItems[3].Text = sTmp;
				int trtyp = (int)rw["Type"];
				int acid = (int)rw["AccID"];
				DataRow[] acrw = Form1.FMain.dataSet1.Tables["Accounts"].Select("AccID='" + acid.ToString() + "'");
				// Type 0 is a withdrawal and 1 a deposit; any other value is a transfer from AccID
				// to the TransAcct account.
				if(trtyp == 0)//withdrawal
					sTmp = "Withdrawal from " + (string)acrw[0]["Name"];
				else if(trtyp == 1)//deposit
					sTmp = "Deposit to " + (string)acrw[0]["Name"];
				else
				{
					acid = (int)rw["TransAcct"];
					DataRow[] accrw = Form1.FMain.dataSet1.Tables["Accounts"].Select("AccID='" + acid.ToString() + "'");
					sTmp = "Transfer from " + (string)acrw[0]["Name"] + " to " + (string)accrw[0]["Name"];
				}
				item.SubItems[1].Text = sTmp;
				// Only withdrawals and deposits show a payee; transfers leave the Payee cell
				// blank.
				if(trtyp < 2)
				{
					item.SubItems[2].Text = (string)rw["Payee"];
				}
				decimal amt = (decimal)rw["Amount"];
				// The amount is shown without its sign, since the Transaction text already gives
				// the direction; -1234.5 shows as 1,234.50 under a US culture.
				if(amt<0)amt=-amt;
				item.SubItems[4].Text = amt.ToString("N");
				
				int schid = (int)rw["SchID"];
				// The handlers below parse this id to find the schedule row again.
				item.SubItems[5].Text = schid.ToString();

				schview.Items.Add(item);
			}
		}
		public Schedule()
		{
			// The list is filled on Load, not here.
			InitializeComponent();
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
			GlacialComponents.Controls.GLColumn column1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn column2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn column3 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn column4 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn column5 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn column6 = new GlacialComponents.Controls.GLColumn();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Schedule));
			this.xpGradientPanel1 = new SteepValley.Windows.Forms.XPGradientPanel();
			this.button4 = new System.Windows.Forms.Button();
			this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
			this.button3 = new System.Windows.Forms.Button();
			this.button7 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.schview = new GlacialComponents.Controls.GlacialList();
			this.xpGradientPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// xpGradientPanel1
			// 
			this.xpGradientPanel1.BackColor = System.Drawing.Color.Transparent;
			this.xpGradientPanel1.Controls.Add(this.button4);
			this.xpGradientPanel1.Controls.Add(this.xpCaption1);
			this.xpGradientPanel1.Controls.Add(this.button3);
			this.xpGradientPanel1.Controls.Add(this.button7);
			this.xpGradientPanel1.Controls.Add(this.button2);
			this.xpGradientPanel1.Controls.Add(this.button1);
			this.xpGradientPanel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.xpGradientPanel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(55)), ((System.Byte)(145)));
			this.xpGradientPanel1.Location = new System.Drawing.Point(0, 0);
			this.xpGradientPanel1.Name = "xpGradientPanel1";
			this.xpGradientPanel1.Size = new System.Drawing.Size(144, 266);
			this.xpGradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
			this.xpGradientPanel1.TabIndex = 0;
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(16, 108);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(109, 23);
			this.button4.TabIndex = 10;
			this.button4.Text = "Skip Occurrence";
			this.button4.Click += new System.EventHandler(this.Handleskip);
			// 
			// xpCaption1
			// 
			this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
			this.xpCaption1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
			this.xpCaption1.Location = new System.Drawing.Point(0, 0);
			this.xpCaption1.Name = "xpCaption1";
			this.xpCaption1.Size = new System.Drawing.Size(144, 40);
			this.xpCaption1.TabIndex = 9;
			this.xpCaption1.Text = "xpCaption1";
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(16, 79);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(109, 23);
			this.button3.TabIndex = 8;
			this.button3.Text = "Enter into Register";
			this.button3.Click += new System.EventHandler(this.HandleEnter);
			// 
			// button7
			// 
			this.button7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button7.Location = new System.Drawing.Point(16, 200);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(109, 23);
			this.button7.TabIndex = 7;
			this.button7.Text = "Delete";
			this.button7.Click += new System.EventHandler(this.HandleDelete);
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(16, 168);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(109, 23);
			this.button2.TabIndex = 6;
			this.button2.Text = "Edit...";
			this.button2.Click += new System.EventHandler(this.HandleEdit);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(16, 136);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(109, 23);
			this.button1.TabIndex = 5;
			this.button1.Text = "New...";
			this.button1.Click += new System.EventHandler(this.HandleNew);
			// 
			// schview
			// 
			this.schview.AutoHeight = false;
			this.schview.BackColor = System.Drawing.SystemColors.Window;
			column1.Name = "Column1";
			column1.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column1.Text = "Due";
			column2.Name = "Column2";
			column2.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column2.Text = "Transaction";
			column2.Width = 200;
			column3.Name = "Column3";
			column3.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column3.Text = "Payee";
			column3.Width = 150;
			column4.Name = "Column4";
			column4.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column4.Text = "Frequency";
			column5.Name = "Column5";
			column5.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column5.Text = "Amount";
			column5.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			column6.Name = "Column6";
			column6.SortType = GlacialComponents.Controls.Common.SortTypes.InsertionSort;
			column6.Text = "Market Value";
			column6.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			column6.Visible = false;
			column6.Width = 0;
			this.schview.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																						column1,
																						column2,
																						column3,
																						column4,
																						column5,
																						column6});
			this.schview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.schview.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.schview.GridLines = GlacialComponents.Controls.GLGridLines.gridBoth;
			this.schview.GridTypes = GlacialComponents.Controls.GLGridTypes.gridFocused;
			this.schview.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			this.schview.ImageList = null;
			this.schview.ItemHeight = 27;
			this.schview.ItemWordWrap = true;
			this.schview.Location = new System.Drawing.Point(144, 0);
			this.schview.Name = "schview";
			this.schview.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			this.schview.SelectionColor = System.Drawing.SystemColors.Highlight;
			this.schview.Size = new System.Drawing.Size(608, 266);
			this.schview.TabIndex = 3;
			this.schview.Text = "glacialList1";
			this.schview.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			this.schview.Click += new System.EventHandler(this.HandleClick);
			// 
			// Schedule
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(752, 266);
			this.Controls.Add(this.schview);
			this.Controls.Add(this.xpGradientPanel1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Schedule";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Schedule";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.HandleLoad);
			this.xpGradientPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void HandleNew(object sender, System.EventArgs e)
		{
			ScheduleDiag sd = new ScheduleDiag();
			// The list is rebuilt only when the dialog returns OK.
			if(sd.ShowDialog() == DialogResult.OK)
			    PopulateRegister();
		}

		private void HandleLoad(object sender, System.EventArgs e)
		{
			xpCaption1.Text = DateTime.Today.ToString("MMMM d, yyyy");
			PopulateRegister();
		}

		private void HandleClick(object sender, System.EventArgs e)
		{
		
		}

		private void HandleDelete(object sender, System.EventArgs e)
		{
			// Rejects the action when nothing is selected, and again when the selected row is a
			// header or spacer with an empty id.
			if(schview.SelectedItems.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GLItem item = (GLItem)schview.SelectedItems[0];
			if(item.SubItems[5].Text == "")
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			if(System.Windows.Forms.MessageBox.Show("Are you sure you want to delete the selected schedule?","Ralnoria",MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.Yes)
			{
				int schid = int.Parse(item.SubItems[5].Text);
				DataTable scht = Form1.FMain.dataSet1.Tables["Schedules"];
				DataRow[] rws = scht.Select("SchID='"+schid.ToString()+"'");
				// Calling AcceptChanges right after Delete removes the row from the table for
				// good, rather than leaving it marked as deleted.
				rws[0].Delete();
				scht.AcceptChanges();
				PopulateRegister();
				Form1.FMain.Modified = true;
			}


		}

		private void HandleEdit(object sender, System.EventArgs e)
		{
			if(schview.SelectedItems.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GLItem item = (GLItem)schview.SelectedItems[0];
			if(item.SubItems[5].Text == "")
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			ScheduleDiag sd = new ScheduleDiag();
			// Setting SchID before the dialog opens makes it work on the existing schedule.
			sd.SchID = int.Parse(item.SubItems[5].Text);
			if(sd.ShowDialog() == DialogResult.OK)
				PopulateRegister();
		}

		private void Handleskip(object sender, System.EventArgs e)
		{
			if(schview.SelectedItems.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GLItem item = (GLItem)schview.SelectedItems[0];
			if(item.SubItems[5].Text == "")
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			int schid = int.Parse(item.SubItems[5].Text);
			DataTable scht = Form1.FMain.dataSet1.Tables["Schedules"];
			DataRow[] rws = scht.Select("SchID='"+schid.ToString()+"'");

			// Modified is set before the branch, so both the delete path and the reschedule path
			// mark the data as changed.
			int sfreq = (int)rws[0]["Frequency"];
			Form1.FMain.Modified = true;
			// A one-time schedule has no next occurrence, so skipping it deletes it.
			if(sfreq == 0)
			{
				rws[0].Delete();
				scht.AcceptChanges();
				PopulateRegister();
				return;
			}
			DateTime dt = (DateTime)rws[0]["Date"];
			// Moves the date forward by one period of the schedule's frequency.
			dt = Form1.GetNextSchedule(dt,sfreq);
			rws[0]["Date"] = dt;
			// Only this row's date text is updated; the list is not re-sorted or regrouped until
			// the next PopulateRegister.
			item.Text = dt.ToShortDateString();
		}

		private void HandleEnter(object sender, System.EventArgs e)
		{
			if(schview.SelectedItems.Count == 0)
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GLItem item = (GLItem)schview.SelectedItems[0];
			if(item.SubItems[5].Text == "")
			{
				System.Windows.Forms.MessageBox.Show("No schedule has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			int schid = int.Parse(item.SubItems[5].Text);
			// The main form applies the schedule to the register; the list is then rebuilt,
			// because that can change or remove the schedule row.
			Form1.FMain.ProcessSchedule(schid);
			PopulateRegister();
		}
	}
}
