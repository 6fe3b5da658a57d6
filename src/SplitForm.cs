/*
 * Dialog for splitting one transaction into lines, each with a category or subcategory, a
 * description and an amount, with a running total shown in label2. Add and Edit open a SplitEntry
 * dialog whose combo box populateCategories fills from the Category and Subcats tables of
 * Form1.FMain.dataSet1. The chosen entry's CatID and SubID go into hidden columns 3 and 4 of
 * splitview. Add, Edit and Delete each adjust total by the amounts they add or remove. theType and
 * total are public, so they can be set before Load writes the starting total.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Data;

using GlacialComponents.Controls;

namespace finance
{
	/// <summary>
	/// Summary description for SplitForm.
	/// </summary>
	public class SplitForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only categories whose Type column equals this value's text are offered.
		/// </summary>
		public int					theType;
		/// <summary>
		/// Running sum of the amount column, kept in step by adding or subtracting parsed amounts
		/// rather than by re-summing the list.
		/// </summary>
		public decimal				total;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button5;
		private System.Windows.Forms.Label label2;
		public GlacialComponents.Controls.GlacialList splitview;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Each category is followed by its subcategories, both sorted by name; for example
		/// category "Food" with subcategory "Lunch" gives "Food" then "Food : Lunch".
		/// </summary>
		private void populateCategories(ComboBox c,int TransType)
		{
			c.Items.Clear();
			DataRow[] myCatRows = Form1.FMain.dataSet1.Tables["Category"].Select("Type='"+TransType.ToString()+"'","Name ASC");
			foreach(DataRow m in myCatRows)
			{
				string s=(string)m["Name"];

				yawdata yd;

				yd = new yawdata();
				yd.Text=s;
				yd.CatID=(int)m["CatID"];
				// SubID -1 marks the whole category rather than one subcategory, and Edit matches
				// on it like any other id.
				yd.SubID=-1;
				c.Items.Add(yd);

				// now add the Subcategories
				DataRow[] mySubcatRows = Form1.FMain.dataSet1.Tables["Subcats"].Select("CatID='"+yd.CatID.ToString()+"'","Name ASC");
				foreach (DataRow mysubcat in mySubcatRows)
				{
					yd = new yawdata();
					yd.CatID=(int)m["CatID"];
					yd.SubID=(int)mysubcat["SubID"];
					yd.Text=s+" : "+(string)mysubcat["Name"];
					c.Items.Add(yd);
				}
			}
		}
		public SplitForm()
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
			GlacialComponents.Controls.GLColumn Column1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column3 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column4 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column5 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column6 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn Column7 = new GlacialComponents.Controls.GLColumn();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button4 = new System.Windows.Forms.Button();
			this.button5 = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.splitview = new GlacialComponents.Controls.GlacialList();
			this.SuspendLayout();
			// 
			// button1 - add
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(467,23);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(72,23);
			this.button1.TabIndex = 21;
			this.button1.Text = "Add";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2 - cancel
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(467,151);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(72,23);
			this.button2.TabIndex = 22;
			this.button2.Text = "Cancel";
			// 
			// button3 - OK
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(467,119);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(72,23);
			this.button3.TabIndex = 23;
			this.button3.Text = "OK";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// button4 = delete
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button4.Location = new System.Drawing.Point(467,87);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(72,23);
			this.button4.TabIndex = 24;
			this.button4.Text = "Delete";
			this.button4.Click += new System.EventHandler(this.button4_Click);
			// 
			// button5
			// 
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button5.Location = new System.Drawing.Point(467,55);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(72,23);
			this.button5.TabIndex = 25;
			this.button5.Text = "Edit";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(347,240);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100,16);
			this.label2.TabIndex = 26;
			this.label2.Text = "Total:  0.00";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// splitview
			// 
			this.splitview.AutoHeight = false;
			this.splitview.BackColor = System.Drawing.SystemColors.Window;
			Column1.Name = "Column1";
			Column1.Text = "Category";
			Column1.Width = 160;
			Column2.Name = "Column2";
			Column2.Text = "Description";
			Column2.Width = 160;
			Column3.Name = "Column3";
			Column3.Text = "Amount";
			Column3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			Column3.Width = 140;
			Column4.Name = "Column4";
			Column4.Text = "Column";
			Column4.Visible = false;
			Column4.Width = 0;
			Column5.Name = "Column5";
			Column5.Text = "Column";
			Column5.Visible = false;
			Column5.Width = 0;
			Column6.Name = "Column6";
			Column6.Text = "Column";
			Column6.Visible = false;
			Column6.Width = 0;
			Column7.Name = "Column7";
			Column7.Text = "Column";
			Column7.Visible = false;
			Column7.Width = 0;
			this.splitview.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																						  Column1,
																						  Column2,
																						  Column3,
																						  Column4,
																						  Column5,
																						  Column6,
																						  Column7});
			this.splitview.GridTypes = GlacialComponents.Controls.GLGridTypes.None;
			this.splitview.HeaderHeight = 27;
			this.splitview.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			this.splitview.ImageList = null;
			this.splitview.ItemHeight = 27;
			this.splitview.ItemWordWrap = true;
			this.splitview.Location = new System.Drawing.Point(0,-1);
			this.splitview.Name = "splitview";
			this.splitview.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			this.splitview.SelectionColor = System.Drawing.SystemColors.Highlight;
			this.splitview.Size = new System.Drawing.Size(465,233);
			this.splitview.TabIndex = 27;
			this.splitview.Text = "glacialList1";
			this.splitview.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			this.splitview.Click += new System.EventHandler(this.splitview_Click);
			// 
			// SplitForm
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5,13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(546,272);
			this.Controls.Add(this.splitview);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplitForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Split Transaction";
			this.Load += new System.EventHandler(this.SplitForm_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			SplitEntry sp = new SplitEntry();

			populateCategories(sp.comboBox1,theType);
			// Preselects the first entry so the dialog starts with a category chosen.
			if (sp.comboBox1.Items.Count>0)
				sp.comboBox1.SelectedIndex=0;

			if (sp.ShowDialog() == DialogResult.OK)
			{
				GLItem item = new GLItem();

				item.Text = sp.comboBox1.Text;
				item.SubItems[1].Text = sp.textBox1.Text;
				item.SubItems[2].Text = sp.textBox2.Text;
				yawdata yd = (yawdata)sp.comboBox1.SelectedItem;
				// The ids are kept as text in hidden columns so Edit can later find the matching
				// combo entry.
				item.SubItems[3].Text = yd.CatID.ToString();
				item.SubItems[4].Text = yd.SubID.ToString();
				
				splitview.Items.Add(item);

				// decimal.Parse uses the current culture and throws if the amount text is not a
				// number.
				total += decimal.Parse(sp.textBox2.Text);
				label2.Text = "Total: " + total.ToString("N");
				
				splitview.Focus();
				splitview.Show();

			}
			sp.Dispose();
			splitview.Update();
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			if (splitview.SelectedItems.Count == 0)
			{
				MessageBox.Show("No category selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			GLItem item = (GLItem)splitview.SelectedItems[0];

			if (MessageBox.Show("This would delete the selected category.Do you want to continue?","Ralnoria", 
				MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}

			// The amount is read from the item before it is removed from the list.
			total -= decimal.Parse(item.SubItems[2].Text);
			label2.Text = "Total: " + total.ToString("N");

			splitview.Items.Remove(item);

			splitview.Focus();
			splitview.Show();
			splitview.Update();
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			if (splitview.SelectedItems.Count == 0)
			{
				MessageBox.Show("No category selected","Ralnoria",MessageBoxButtons.OK,MessageBoxIcon.Warning);
				return;
			}
			// Assume no multiselect

			GLItem item = (GLItem)splitview.SelectedItems[0];

			SplitEntry sp = new SplitEntry();

			populateCategories(sp.comboBox1,theType);

			// Finds the entry whose ids match the stored ones by comparing their text forms; if
			// none matches, no entry is selected.
			for (int x=0;x<sp.comboBox1.Items.Count;x++)
			{
				yawdata yd = (yawdata)sp.comboBox1.Items[x];
				if (item.SubItems[3].Text == yd.CatID.ToString() && item.SubItems[4].Text == yd.SubID.ToString())
				{
					sp.comboBox1.SelectedIndex=x;
					break;
				}
			}
			sp.textBox1.Text = item.SubItems[1].Text;
			sp.textBox2.Text= item.SubItems[2].Text;

			if (sp.ShowDialog() == DialogResult.OK)
			{
				// The old amount is taken out before the item is overwritten; for example total
				// 100 with a line of 30 edited to 45 gives 100 - 30 + 45 = 115.
				total -= decimal.Parse(item.SubItems[2].Text);

				item.Text = sp.comboBox1.Text;
				item.SubItems[1].Text = sp.textBox1.Text;
				item.SubItems[2].Text = sp.textBox2.Text;
				yawdata yd = (yawdata)sp.comboBox1.SelectedItem;
				item.SubItems[3].Text = yd.CatID.ToString();
				item.SubItems[4].Text = yd.SubID.ToString();
				
				total += decimal.Parse(sp.textBox2.Text);
				label2.Text = "Total: " + total.ToString("N");

				splitview.Update();
			}
			sp.Dispose();
			splitview.Focus();
			splitview.Show();
			splitview.Update();
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal form and returns OK to the caller.
			DialogResult = DialogResult.OK;
		}

		private void SplitForm_Load(object sender, System.EventArgs e)
		{
			label2.Text = "Total:  " + total.ToString("N");
		}

		private void splitview_Click(object sender, System.EventArgs e)
		{
		
		}
	}

	/// <summary>
	/// Combo box entry; ToString returns Text so the combo box shows the category or "Category :
	/// Subcategory" label.
	/// </summary>
	internal class yawdata
	{
		public string Text;
		public int CatID;
		public int SubID;
		public override string ToString()
		{
			return Text;
		}
	}
}
