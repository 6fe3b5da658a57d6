/*
 * Lets the user view and edit each currency's exchange rate against the base currency, using the
 * shared Currency table. On load, each row becomes a list item, in name order, that holds both
 * directions of its rate. Subitem 4 holds the Type, which says which direction is stored.
 * Selecting an item or switching the combo shows one direction in the text box, and leaving the
 * box writes that value and its reciprocal into the selected item. OK copies every item back into
 * the table by position, and GetRate gives a currency's rate in either direction.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
namespace finance
{
	public class FExRate : System.Windows.Forms.Form
	{
		public System.Data.DataSet dset;
		/// <summary>
		/// Stays true until the first load ends, so that setting the combo index there skips the
		/// combo handler.
		/// </summary>
		bool firstchange=true;
		/// <summary>
		/// Item whose subitems the combo handler reads: the first item after a load, the clicked
		/// one after a selection.
		/// </summary>
		GlacialComponents.Controls.GLItem it;
		/// <summary>
		/// Base currency name up to its first '(', used in both combo captions.
		/// </summary>
		private string basecurr="";

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Button button3;
		private GlacialComponents.Controls.GlacialList CList;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FExRate()
		{
			InitializeComponent();
			basecurr="";
			firstchange=true;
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
			GlacialComponents.Controls.GLColumn col1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col3 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col4 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col5 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col6 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn col7 = new GlacialComponents.Controls.GLColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.button3 = new System.Windows.Forms.Button();
			this.CList = new GlacialComponents.Controls.GlacialList();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 248);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 31;
			this.label1.Text = "Exchange rate:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(104, 248);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(104, 20);
			this.textBox1.TabIndex = 1;
			this.textBox1.Text = "0.00";
			this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(8, 296);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(88, 296);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(80, 23);
			this.button2.TabIndex = 4;
			this.button2.Text = "Cancel";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(20, 220);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(168, 16);
			this.label3.TabIndex = 29;
			this.label3.Text = "US Dollar (USD)";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBox1
			// 
			this.comboBox1.BackColor = System.Drawing.SystemColors.Window;
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.ItemHeight = 13;
			this.comboBox1.Location = new System.Drawing.Point(216, 248);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(224, 21);
			this.comboBox1.TabIndex = 2;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged2);
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(184, 295);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(248, 23);
			this.button3.TabIndex = 5;
			this.button3.Text = "Download Exchange Rates";
			this.button3.Click += new System.EventHandler(this.button3_Click);
			// 
			// CList
			// 
			this.CList.AutoHeight = false;
			this.CList.BackColor = System.Drawing.SystemColors.Window;
			col1.Name = "Column1";
			col1.Text = "Country/Region";
			col1.Width = 250;
			col2.Name = "Column2";
			col2.Text = "Symbol";
			col2.Width = 70;
			col3.Name = "Column3";
			col3.Text = "Exchange Rate";
			col3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			col4.Name = "Column4";
			col4.Text = "Column";
			col4.Visible = false;
			col4.Width = 0;
			col5.Name = "Column5";
			col5.Text = "Column";
			col5.Visible = false;
			col5.Width = 0;
			col6.Name = "Column6";
			col6.Text = "Column";
			col6.Visible = false;
			col6.Width = 0;
			col7.Name = "Column7";
			col7.Text = "Column";
			col7.Visible = false;
			col7.Width = 0;
			this.CList.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																					  col1,
																					  col2,
																					  col3,
																					  col4,
																					  col5,
																					  col6,
																					  col7});
			this.CList.Dock = System.Windows.Forms.DockStyle.Top;
			this.CList.GridTypes = ((GlacialComponents.Controls.GLGridTypes)(0));
			this.CList.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
			this.CList.ImageList = null;
			this.CList.ItemHeight = 25;
			this.CList.ItemWordWrap = true;
			this.CList.Location = new System.Drawing.Point(0, 0);
			this.CList.Name = "CList";
			this.CList.SelectedTextColor = System.Drawing.SystemColors.HighlightText;
			this.CList.SelectionColor = System.Drawing.SystemColors.Highlight;
			this.CList.Size = new System.Drawing.Size(450, 208);
			this.CList.TabIndex = 0;
			this.CList.Text = "glacialList1";
			this.CList.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
			this.CList.SelectedIndexChanged += new GlacialComponents.Controls.GlacialList.ClickedEventHandler(this.CList_SelectedIndexChanged);
			this.CList.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CList_KeyPress);
			// 
			// FExRate
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(450, 328);
			this.Controls.Add(this.CList);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.comboBox1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FExRate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Exchange Rate";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CList_KeyPress);
			this.Load += new System.EventHandler(this.FExRate_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Expects at least one currency and a row whose CurrID is FMain.BaseID, since rows[0] and
		/// Items[0] are read unchecked. The combo index becomes (Type+1)%2, so Type 1 picks index 0
		/// and Type 0 picks index 1. The text box then shows the stored rate.
		/// </summary>
		private void FExRate_Load(object sender, System.EventArgs e)
		{
			this.CList.Items.Clear();
			dset=Form1.FMain.dataSet1;
			DataTable tbl=dset.Tables["Currency"];
			DataRow[] rows=tbl.Select("","Name ASC");
			decimal rate=0;
			int type=0;
			foreach (DataRow row in rows)
			{
				rate=(decimal)row["Rate"];
				decimal opprate=0;
				type=0;
				if (row["Type"]==System.Convert.DBNull)
				{
					type=0;
				}
				else
				{
					type=(int)row["Type"];
				}
				// The reverse-direction rate, rounded to 5 places: column 2 of Type 1 rows, column 5
				// of Type 0 rows.
				if (rate!=0)
				{
					// For a rate of 0.8 this gives 1.25; a rate of 0 leaves opprate at 0.
					opprate=(decimal)System.Math.Pow((double)rate,-1);
				}
				opprate=System.Math.Round(opprate,5);
				GlacialComponents.Controls.GLItem item=new GlacialComponents.Controls.GLItem();
				item.Text=(string)row["Name"];
				item.SubItems.Add((string)row["Code"]);
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems.Add("");
				item.SubItems[1].Text=(string)row["Code"];
				// Subitem 2 always ends up with the base-per-currency direction and subitem 5 with
				// the other, whichever of them Type stores.
				if (type==0)
				{
					item.SubItems[2].Text=rate.ToString();
					item.SubItems[4].Text=type.ToString();
					item.SubItems[5].Text=opprate.ToString();
				}
				else
				{
					item.SubItems[2].Text=opprate.ToString();
					item.SubItems[4].Text=type.ToString();
					item.SubItems[5].Text=rate.ToString();
				}
				item.SubItems[3].Text=((int)row["CurrID"]).ToString();
				this.CList.Items.Add(item);
			}
			int basecurrID=Form1.FMain.BaseID;
			rows=tbl.Select("CurrID="+basecurrID.ToString());
			
			basecurr=(string)rows[0]["Name"];
			string tmp=basecurr;
			string[] arr=tmp.Split('(');
			basecurr=arr[0];
			string EURO=this.CList.Items[0].Text;
			string etmp=EURO;
			arr=etmp.Split('(');
			this.label3.Text=arr[0];
				
			this.it=this.CList.Items[0];

			this.comboBox1.Items.Clear();
			this.comboBox1.Items.Add(this.label3.Text+" per "+basecurr);
			this.comboBox1.Items.Add(basecurr+" per "+this.label3.Text);

			int selindex=int.Parse(this.CList.Items[0].SubItems[4].Text);
			this.comboBox1.SelectedIndex=(selindex+1)%2;
			
			rate=decimal.Parse(this.CList.Items[0].SubItems[2].Text);
			if (selindex==1)
			{
				rate=decimal.Parse(this.CList.Items[0].SubItems[5].Text);
			}
			
			this.textBox1.Text=rate.ToString();
			this.CList.Items[0].Selected=true;
			this.firstchange=false;
		}

		/// <summary>
		/// Shows the other direction for it without touching Type: index 0 shows subitem 5, index 1
		/// subitem 2. The Type only changes when the text box is left.
		/// </summary>
		private void comboBox1_SelectedIndexChanged2(object sender, System.EventArgs e)
		{
			if (firstchange)
			{
				return;
			}
			GlacialComponents.Controls.GLItem item=this.it;
			int selindex=int.Parse(item.SubItems[4].Text);
			if (this.comboBox1.SelectedIndex==0)
			{
				this.textBox1.Text=item.SubItems[5].Text;
			}
			else
			{
				this.textBox1.Text=item.SubItems[2].Text;
			}
		}

		/// <summary>
		/// Commits the text box first. Then it walks the rows in the load's name order and writes
		/// each item's Type and stored rate back by position, so the list must still match the
		/// table row for row.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			textBox1_Leave(this,e);
			dset=Form1.FMain.dataSet1;
			DataTable tbl=dset.Tables["Currency"];
			DataRow[] rows=tbl.Select("","Name ASC");
			int x=0;
			int type=0;
			foreach (DataRow row in rows)
			{
				type=int.Parse(this.CList.Items[x].SubItems[4].Text);
				row["type"]=type;	
				if (type==0)
				{
					row["rate"]=decimal.Parse(this.CList.Items[x].SubItems[2].Text);
				}
				else
				{
					row["rate"]=decimal.Parse(this.CList.Items[x].SubItems[5].Text);
				}
				x++;
			}
			tbl.AcceptChanges();
			Form1.FMain.Modified=true;
			this.DialogResult=DialogResult.OK;
		}
		/// <summary>
		/// The stored rate is returned when style equals the row's Type, otherwise its unrounded
		/// reciprocal, with 0 staying 0. For example, a stored 0.8 of Type 0 asked for with style 1
		/// gives 1.25.
		/// </summary>
		public static decimal GetRate(int style,int id)
		{
			DataTable tbl=Form1.FMain.dataSet1.Tables["Currency"];
			DataRow[] rows=tbl.Select("CurrID="+id.ToString());
			decimal rate=(decimal)rows[0]["Rate"];
			// A null Type is read as 0, as in the load.
			int type=rows[0]["Type"]==System.Convert.DBNull ? 0 : (int)rows[0]["Type"];
			if (style==type)
			{
				return rate;
			}
			else
			{
				if (rate!=0)
				{
					rate=((decimal)1)/rate;
				}
				return rate;
			}			
		}

		/// <summary>
		/// Index 0 stores the absolute value in subitem 5 with Type 1, index 1 in subitem 2 with
		/// Type 0, and the other slot gets the reciprocal rounded to 7 places. For example, 0.8
		/// under index 0 gives 1.25 in subitem 2.
		/// </summary>
		private void textBox1_Leave(object sender, System.EventArgs e)
		{
			// Leaving the box blank, or an invalid number after its message, changes nothing, so the
			// item keeps its previous rate.
			if (this.textBox1.Text.Trim()=="") return;
			decimal value=0;
			try
			{
				value=decimal.Parse(this.textBox1.Text);
			}
			catch(FormatException)
			{
				MessageBox.Show("Invalid number","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			value=System.Math.Abs(value);
			GlacialComponents.Controls.GLItem si=(GlacialComponents.Controls.GLItem)this.CList.SelectedItems[0];
			if (this.comboBox1.SelectedIndex==0)
			{
				si.SubItems[4].Text="1";
				si.SubItems[5].Text=value.ToString();
				if (value!=0)
				{
					value=((decimal)1)/value;
				}
				value=System.Math.Round(value,7);
				si.SubItems[2].Text=value.ToString();
			}
			else
			{
				si.SubItems[4].Text="0";
				si.SubItems[2].Text=value.ToString();
				if (value!=0)
				{
					value=((decimal)1)/value;
				}
				value=System.Math.Round(value,7);
				si.SubItems[5].Text=value.ToString();
			}
		}

		/// <summary>
		/// Selects the first item whose name starts with the typed character, ignoring case, and
		/// scrolls it into view.
		/// </summary>
		private void CList_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			for (int i=0;i<CList.Items.Count;i++)
			{
				GlacialComponents.Controls.GLItem item=CList.Items[i];
				string s=item.Text;
				s=s.ToLower();
				string si="";
				si+=e.KeyChar;
				si=si.ToLower();
				if (s.StartsWith(si))
				{
					item.Selected=true;
					CList.Items[i].Selected=true;
					CList.EnsureVisible(i);
					return;
				}
			}
		}

		/// <summary>
		/// Reloads after ExRates; firstchange is already false here, so setting the combo index
		/// runs its handler on the new first item.
		/// </summary>
		private void button3_Click(object sender, System.EventArgs e)
		{
			Form1.FMain.ExRates();
			FExRate_Load(sender,e);
		}

		/// <summary>
		/// it must be set before the combo index, because setting that index fires the combo
		/// handler, which reads it. The flipped Type picks the same direction as the load does.
		/// </summary>
		private void CList_SelectedIndexChanged(object sender, GlacialComponents.Controls.GLClickEventArgs e)
		{
			it=this.CList.Items[e.ItemIndex];

			string EURO=CList.Items[e.ItemIndex].Text;
			string etmp=EURO;
			string[] arr=etmp.Split('(');
			this.label3.Text=arr[0];

			this.comboBox1.Items.Clear();
			this.comboBox1.Items.Add(this.label3.Text+" per "+basecurr);
			this.comboBox1.Items.Add(basecurr+" per "+this.label3.Text);

			int selindex=int.Parse(CList.Items[e.ItemIndex].SubItems[4].Text);
			
			decimal rate=decimal.Parse(CList.Items[e.ItemIndex].SubItems[2].Text);
			if (selindex==1)
			{
				rate=decimal.Parse(CList.Items[e.ItemIndex].SubItems[5].Text);
			}
			
			this.textBox1.Text=rate.ToString();
			if (selindex==1) selindex=0; else selindex=1;
			this.comboBox1.SelectedIndex=selindex;
		}

	}
}
