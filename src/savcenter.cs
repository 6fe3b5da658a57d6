/*
 * Shows the savings goals held in the shared SGoals table and lets the user add, edit, contribute
 * to, withdraw from and delete them. UpdateList rebuilds the grid from that table. It puts active
 * goals (State 0) and finished goals (State 1) under bold header rows and keeps each goal's id and
 * a finished marker in hidden columns. Each button handler reads those hidden columns from the
 * first selected row and rejects header and spacer rows by their empty id. It then opens the
 * matching dialog and rebuilds the list when the dialog returns OK. ProcessAuto is static and
 * works on the tables directly, posting scheduled contributions that have come due as
 * transactions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace finance
{
	public class SavCenter : System.Windows.Forms.Form
	{
		private SteepValley.Windows.Forms.XPGradientPanel xpGradientPanel1;
		private SteepValley.Windows.Forms.XPCaption xpCaption1;
		private System.Windows.Forms.Button button7;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		/// <summary>
		/// Columns 4 and 5 are hidden with zero width; each row gets six subitems so the handlers
		/// can read the goal id from SubItems[4] and the finished marker from SubItems[5].
		/// </summary>
		private GlacialComponents.Controls.GlacialList glacialList1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only builds the controls; the grid is filled later by the Load handler.
		/// </summary>
		public SavCenter()
		{
			//
			// Required for Windows Form Designer support
			//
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
            GlacialComponents.Controls.GLColumn column0 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn column1 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn column2 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn column3 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn column4 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLColumn column5 = new GlacialComponents.Controls.GLColumn();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SavCenter));
            this.xpGradientPanel1 = new SteepValley.Windows.Forms.XPGradientPanel();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
            this.button7 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.glacialList1 = new GlacialComponents.Controls.GlacialList();
            this.xpGradientPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // xpGradientPanel1
            // 
            this.xpGradientPanel1.BackColor = System.Drawing.Color.Transparent;
            this.xpGradientPanel1.Controls.Add(this.button3);
            this.xpGradientPanel1.Controls.Add(this.button4);
            this.xpGradientPanel1.Controls.Add(this.xpCaption1);
            this.xpGradientPanel1.Controls.Add(this.button7);
            this.xpGradientPanel1.Controls.Add(this.button2);
            this.xpGradientPanel1.Controls.Add(this.button1);
            this.xpGradientPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.xpGradientPanel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(55)), ((System.Byte)(145)));
            this.xpGradientPanel1.Location = new System.Drawing.Point(0, 0);
            this.xpGradientPanel1.Name = "xpGradientPanel1";
            this.xpGradientPanel1.Size = new System.Drawing.Size(144, 266);
            this.xpGradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
            this.xpGradientPanel1.TabIndex = 2;
            // 
            // button3
            // 
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button3.Location = new System.Drawing.Point(15, 240);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(109, 23);
            this.button3.TabIndex = 10;
            this.button3.Text = "Withdraw...";
            this.button3.Click += new System.EventHandler(this.WithdrawClick);
            // 
            // button4
            // 
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button4.Location = new System.Drawing.Point(15, 208);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(109, 23);
            this.button4.TabIndex = 9;
            this.button4.Text = "Contribute...";
            this.button4.Click += new System.EventHandler(this.ContributeClick);
            // 
            // xpCaption1
            // 
            this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
            this.xpCaption1.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold);
            this.xpCaption1.Location = new System.Drawing.Point(0, 0);
            this.xpCaption1.Name = "xpCaption1";
            this.xpCaption1.Size = new System.Drawing.Size(144, 40);
            this.xpCaption1.TabIndex = 8;
            this.xpCaption1.Text = "Saving Center";
            // 
            // button7
            // 
            this.button7.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button7.Location = new System.Drawing.Point(16, 176);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(109, 23);
            this.button7.TabIndex = 7;
            this.button7.Text = "Delete...";
            this.button7.Click += new System.EventHandler(this.DeleteClick);
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(16, 144);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(109, 23);
            this.button2.TabIndex = 6;
            this.button2.Text = "Edit...";
            this.button2.Click += new System.EventHandler(this.EditClick);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(16, 112);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(109, 23);
            this.button1.TabIndex = 5;
            this.button1.Text = "New...";
            this.button1.Click += new System.EventHandler(this.NewClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.progressBar1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(144, 210);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(360, 56);
            this.panel1.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(25, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(287, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "Progress";
            this.label1.Visible = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(24, 24);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(296, 23);
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Value = 50;
            this.progressBar1.Visible = false;
            // 
            // glacialList1
            // 
            this.glacialList1.AutoHeight = false;
            this.glacialList1.BackColor = System.Drawing.SystemColors.Window;
            column0.Name = "Column1";
            column0.Text = "Goal";
            column0.Width = 200;
            column1.Name = "Column2";
            column1.SortType = GlacialComponents.Controls.Common.SortTypes.SortFull;
            column1.Text = "Goal Amount";
            column2.Name = "Completed";
            column2.SortType = GlacialComponents.Controls.Common.SortTypes.SortFull;
            column2.Text = "Completed";
            column3.ItemComparerType = GlacialComponents.Controls.Common.ItemComparerTypes.TypeDateTime;
            column3.Name = "Column4";
            column3.Text = "Deadline";
            column3.Width = 200;
            column4.Name = "Column5";
            column4.SortType = GlacialComponents.Controls.Common.SortTypes.SortFull;
            column4.Text = "Amount";
            column4.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            column4.Visible = false;
            column4.Width = 0;
            column5.Name = "Column9";
            column5.Text = "Column";
            column5.Visible = false;
            column5.Width = 0;
            this.glacialList1.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            column0,
            column1,
            column2,
            column3,
            column4,
            column5});
            this.glacialList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.glacialList1.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.glacialList1.GridLines = GlacialComponents.Controls.GLGridLines.gridBoth;
            this.glacialList1.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOutline;
            this.glacialList1.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
            this.glacialList1.ImageList = null;
            this.glacialList1.ItemHeight = 27;
            this.glacialList1.ItemWordWrap = true;
            this.glacialList1.Location = new System.Drawing.Point(144, 0);
            this.glacialList1.Name = "SList";
            this.glacialList1.SelectedTextColor = System.Drawing.Color.Black;
            this.glacialList1.SelectionColor = System.Drawing.Color.Khaki;
            this.glacialList1.Size = new System.Drawing.Size(360, 210);
            this.glacialList1.TabIndex = 7;
            this.glacialList1.Text = "glacialList1";
            this.glacialList1.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
            this.glacialList1.SelectedIndexChanged += new GlacialComponents.Controls.GlacialList.ClickedEventHandler(this.SelectionChanged);
            // 
            // SavCenter
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(504, 266);
            this.Controls.Add(this.glacialList1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.xpGradientPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SavCenter";
            this.Text = "Saving Center";
            this.Load += new System.EventHandler(this.SavCenter_Load);
            this.xpGradientPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion
		/// <summary>
		/// Opens the goal dialog with conAmount reset to zero and refreshes the grid only when it
		/// returns OK.
		/// </summary>
		private void NewClick(object sender, System.EventArgs e)
		{
			SavEnter form=new SavEnter();
			form.conAmount=0;
			if (form.ShowDialog()==DialogResult.OK)
			{
				UpdateList();
			}
		}
		/// <summary>
		/// Posts one transaction per due schedule date for each active goal and advances the goal's
		/// NextDate as it goes. Goals with no NextDate post nothing but still get their account
		/// balance recalculated.
		/// </summary>
		public static void ProcessAuto()
		{
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];

			
			DataRow[] dr=dt.Select("State=0");
			if (dr.Length>0)
			{
				DateTime next;
				decimal remain;
				decimal con;
				DataTable t; 
				DataRow n;
				DateTime now;
				foreach (DataRow r in dr)
				{
					if(r["NextDate"]!=Convert.DBNull)
					{
					next=(DateTime)r["NextDate"];
					// Catches up on every date up to today, but never past the deadline or the demo limit.
					while (next<=DateTime.Today.Date && next<=(DateTime)r["Deadline"] && !Form1.FMain.DemoFull((int)r["AccID"]))
					{
					// The contribution is capped at what is still missing: Amount 1000, Current
					// 950 and SchAmount 100 give remain 50 and con 50.
					remain=(decimal)r["Amount"]-(decimal)r["Current"];
					con=(decimal)r["SchAmount"];
					if (con>remain)
					{
						con=remain;
					}
					t=Form1.FMain.dataSet1.Tables["Transactions"];
					n=t.NewRow();
					n["Date"]=next;
					n["Payee"]=(string)r["Name"];
					// The amount is stored negated and tied to the goal through TransLink, with
					// Flag 10 and State 0.
					n["Amount"]=-con;
					n["Type"]=0;
					n["TransLink"]=(int)r["GoalID"];
					n["AccID"]=(int)r["AccID"];
					n["Flag"]=10;
					n["Num"]="";
					n["State"]=0;
					t.Rows.Add(n);
					t.AcceptChanges();

					// GUpdate gets the positive, capped amount before NextDate is advanced.
					GoalInOut.GUpdate((int)r["GoalID"],con);
					// The step starts from the stored NextDate, not from today, so several missed
					// dates are each posted in turn; Frequency is offset by one before it is
					// passed in.
					now=Form1.GetNextSchedule((DateTime)r["NextDate"],(int)r["Frequency"]+1);
					// A next date past the deadline ends the schedule: NextDate becomes DBNull, so
					// later runs skip this goal.
					if (now.Date>(DateTime)r["Deadline"])
					{
						r["NextDate"]=Convert.DBNull;
						next=now;
						break;
					}
					
					r["NextDate"]=now;
					next=now;
					// Remaining is recomputed from the row after GUpdate; at zero or below,
					// NextDate is cleared and no further contributions are posted.
					remain=(decimal)r["Amount"]-(decimal)r["Current"];
					if (remain ==0 || remain<0)
					{
						r["NextDate"]=Convert.DBNull;
						next=now;
						break;
					}
					}
					}
					// Runs once for every active goal, whether or not anything was posted for it.
					Form1.FMain.UpdateBalance((int)r["AccID"],0);
				}
			}
			// Commits the NextDate changes made to SGoals rows.
			dt.AcceptChanges();
		}
		/// <summary>
		/// Hides the progress display because clearing the items drops the selection it described.
		/// </summary>
		private void UpdateList()
		{
			
			glacialList1.Items.Clear();
			progressBar1.Visible=false;
			label1.Visible=false;
			
			GlacialComponents.Controls.GLItem item;
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
			// Pass 0 lists active goals and pass 1 lists finished goals. An empty active set skips
			// its header, and an empty finished set ends the loop before its header is added.
			for (int state=0;state<2;state++)
			{
					DataRow[] dr=dt.Select("State="+state.ToString());
				if (state==0)
				{
					if(dr.Length<=0)
						continue;
					
					item=new GlacialComponents.Controls.GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.Font=new Font(glacialList1.Font,FontStyle.Bold);
					item.Text="Active Goals";
									
					glacialList1.Items.Add(item);
				}
				if (state==1)
				{
					if(dr.Length<=0)
						break;
					// A blank spacer row separates the two groups. It and the header rows leave
					// SubItems[4] empty, which every handler treats as no selection.
					item=new GlacialComponents.Controls.GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					glacialList1.Items.Add(item);
					item=new GlacialComponents.Controls.GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.Font=new Font(glacialList1.Font,FontStyle.Bold);
					item.Text="Finished Goals";
					item.ForeColor=Color.DarkSlateBlue;
									
					glacialList1.Items.Add(item);
				}
				foreach (DataRow r in dr)
				{
					item=new GlacialComponents.Controls.GLItem();
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.SubItems.Add("");
					item.Text=(string)r["Name"];

					// Amount and Current are shown in the N format; SelectionChanged parses these
					// strings back to compute progress.
					item.SubItems[1].Text=((decimal)r["Amount"]).ToString("N");
					decimal percent=(decimal)r["Amount"];
					decimal done=(decimal)r["Current"];
					if (percent !=0)
					{
						percent=done/percent*100;
					}
					percent=Math.Round(percent,1);
					item.SubItems[2].Text=done.ToString("N");

					item.SubItems[3].Text=((DateTime)r["Deadline"]).ToShortDateString();
					item.SubItems[4].Text=((int)r["GoalID"]).ToString();
					if (state==1)
					{
						// Any non-empty text here marks the goal as finished for the button
						// handlers.
						item.SubItems[5].Text="Yeah";
					}
					glacialList1.Items.Add(item);
				}
			}
		}
		/// <summary>
		/// Edits an active goal; header rows and finished goals are refused with a warning.
		/// </summary>
		private void EditClick(object sender, System.EventArgs e)
		{
			// edit
			if (glacialList1.SelectedItems.Count==0)
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string id=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[4].Text;
			
			if (id=="")
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string del=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[5].Text;
			if (del!="")
			{
				MessageBox.Show("This savings goal has been completed.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			SavEnter form=new SavEnter();
			// comboBox3 is disabled only on edit; NewClick leaves it enabled.
			form.comboBox3.Enabled=false;
			form.GoalID=int.Parse(id);
			if (form.ShowDialog()==DialogResult.OK)
			{
				UpdateList();
			}
		}

		private void SavCenter_Load(object sender, System.EventArgs e)
		{
			UpdateList();

		}

		/// <summary>
		/// Passes the selected active goal's id to GoalInOut, along with its name and account
		/// looked up in SGoals. On OK it recalculates that account's balance and rebuilds the grid.
		/// </summary>
		private void ContributeClick(object sender, System.EventArgs e)
		{
			if (glacialList1.SelectedItems.Count==0)
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string id=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[4].Text;
			
			if (id=="")
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string del=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[5].Text;
			if (del!="")
			{
				MessageBox.Show("This savings goal has been completed.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GoalInOut form =new GoalInOut();
			int gID=form.GoalID=int.Parse(id);
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
			DataRow[] dr=dt.Select("GoalID="+gID.ToString());
			form.GoalName=(string)dr[0]["Name"];
			form.AccID=(int)dr[0]["AccID"];
			if (form.ShowDialog()==DialogResult.OK)
			{
				Form1.FMain.UpdateBalance(form.AccID,0);
				UpdateList();
			}
			// Set even when the dialog is cancelled.
			Form1.FMain.Modified=true;
		}

		private void WithdrawClick(object sender, System.EventArgs e)
		{
			if (glacialList1.SelectedItems.Count==0)
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string id=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[4].Text;
			
			if (id=="")
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string del=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[5].Text;
			if (del!="")
			{
				MessageBox.Show("This savings goal has been completed.","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GoalInOut form =new GoalInOut();
			int gID=form.GoalID=int.Parse(id);
			DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
			DataRow[] dr=dt.Select("GoalID="+gID.ToString());
			form.GoalName=(string)dr[0]["Name"];
			form.AccID=(int)dr[0]["AccID"];
			// Type 2 is the only setting that differs from ContributeClick.
			form.Type=2;
			if (form.ShowDialog()==DialogResult.OK)
			{
				Form1.FMain.UpdateBalance(form.AccID,0);
				UpdateList();
			}
			Form1.FMain.Modified=true;
		}

		private void DeleteClick(object sender, System.EventArgs e)
		{
			if (glacialList1.SelectedItems.Count==0)
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string id=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[4].Text;
			
			if (id=="")
			{
				MessageBox.Show("No savings goal has been selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			string del=((GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0]).SubItems[5].Text;
			if (del!="")
			{
				// Finished goals are removed straight from SGoals after an OK/Cancel confirmation,
				// without the SavDelete dialog.
				if(MessageBox.Show("Deleting savings goal!","Ralnoria",MessageBoxButtons.OKCancel,MessageBoxIcon.Warning)==DialogResult.OK)
				{
					DataTable dt=Form1.FMain.dataSet1.Tables["SGoals"];
					DataRow[] dr=dt.Select("GoalID="+id);
					dr[0].Delete();
					dt.AcceptChanges();
					Form1.FMain.Modified=true;
					UpdateList();
				}
				return;
			}

			// Active goals go through SavDelete instead, and the grid is rebuilt only if it
			// returns OK.
			SavDelete form=new SavDelete();
			form.GoalID=int.Parse(id);
			if (form.ShowDialog()==DialogResult.OK)
			{
				UpdateList();
			}
		}

		/// <summary>
		/// Shows the selected goal's completion percentage below the grid. With nothing selected,
		/// the bar and label are hidden; for header or spacer rows they keep their previous state.
		/// </summary>
		private void SelectionChanged(object sender, GlacialComponents.Controls.GLClickEventArgs e)
		{
		
			if (glacialList1.SelectedItems.Count==0)
			{
				progressBar1.Visible=false;
				label1.Visible=false;
				return;
			}
			GlacialComponents.Controls.GLItem item=(GlacialComponents.Controls.GLItem)glacialList1.Items.SelectedItems[0];
			string id=item.SubItems[4].Text;
			if (id=="")
				return;
			decimal per=0;
			// Example: Completed 250.00 and Goal Amount 1,000.00 give 250 / 1000 * 100 = 25.0, so
			// the bar shows 25. A Goal Amount of zero leaves the percentage at 0 instead of
			// dividing by zero.
			decimal done=decimal.Parse(item.SubItems[2].Text);
			per=decimal.Parse(item.SubItems[1].Text);
			if (per !=0)
			{
				per=done/per*100;
			}
			per=Math.Round(per,1);
			progressBar1.Value=(int)per;
			label1.Text="Progess:           "+per.ToString()+"%";
			progressBar1.Visible=true;
			label1.Visible=true;
		}
	}
}
