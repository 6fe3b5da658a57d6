/*
 * Shows a small progress dialog that, the first time it is activated or shown, downloads one quote
 * per ID in List from the server named in the QuoteServer app setting. When type is 1 the IDs are
 * investment rows and each price goes to Stock.UpdatePrice; otherwise they are currency rows whose
 * Rate is overwritten. Each quote that parses adds a row to report.rep1, so the caller sets List,
 * report and type before showing the form. Requests run one after another on the UI thread, and
 * the labels are repainted by hand.
 */
using System;

namespace finance
{
    public class Downloader : System.Windows.Forms.Form
    {
        /// <summary>
        /// Receives one row for each quote that parsed, holding the name and the downloaded value.
        /// </summary>
        public DReport report;
        /// <summary>
        /// 1 runs Download for investments; any other value, including the default 0, runs
        /// Download2 for currencies.
        /// </summary>
        public int type;
        public bool first;
        /// <summary>
        /// Holds boxed int IDs, CurrID values for currencies or InvID values for investments; each
        /// is unboxed with (int), so any other boxed type throws InvalidCastException.
        /// </summary>
        public System.Collections.ArrayList List;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.ComponentModel.Container components = null;

        public Downloader()
        {
            // Activated fires every time the form regains focus, and Shown once (Mono raises no
            // Activated without a window manager). This flag makes the download run only once.
            first = true;
            type = 0;
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.closeButton = new System.Windows.Forms.Button();
            this.titleLabel = new System.Windows.Forms.Label();
            this.statusLabel = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.closeButton.Location = new System.Drawing.Point(304, 88);
            this.closeButton.Name = "button1";
            this.closeButton.TabIndex = 0;
            this.closeButton.Text = "Cancel";
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // label1
            // 
            this.titleLabel.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleLabel.Location = new System.Drawing.Point(16, 10);
            this.titleLabel.Name = "label1";
            this.titleLabel.Size = new System.Drawing.Size(288, 24);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "Updating investments...";
            // 
            // label2
            // 
            this.statusLabel.Location = new System.Drawing.Point(16, 43);
            this.statusLabel.Name = "label2";
            this.statusLabel.Size = new System.Drawing.Size(352, 16);
            this.statusLabel.TabIndex = 2;
            // 
            // progressBar1
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 80);
            this.progressBar.Name = "progressBar1";
            this.progressBar.Size = new System.Drawing.Size(280, 23);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 3;
            this.progressBar.Click += new System.EventHandler(this.progressBar_Click);
            // 
            // Downloader
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(384, 120);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.closeButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Downloader";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ralnoria Finance";
            this.Load += new System.EventHandler(this.Downloader_Load);
            this.Activated += new System.EventHandler(this.Downloader_Activated);
            this.Shown += new System.EventHandler(this.Downloader_Activated);
            this.ResumeLayout(false);
        }

        private void Downloader_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Requests each currency as the base currency code followed by that currency's Code and
        /// "=X", and stores the second comma field of the reply as its Rate.
        /// </summary>
        public void Download2()
        {
			titleLabel.Text = "Updating currencies";
			// Downloads block the UI thread, so the form is repainted here and the status label
			// after each change; otherwise new text would not show until the loop ends.
			this.Update();
			System.Data.DataTable tc = Form1.FMain.dataSet1.Tables["Currency"];
            // With Step 1 each ID advances the bar by one. An empty List skips the loop and goes
            // straight to the finished state.
            progressBar.Maximum = List.Count;
            int c;
            System.Data.DataRow[] dr;
            int cID;
            string sParam;
            System.Net.HttpWebRequest wrq;
            System.Net.HttpWebResponse res;
            System.IO.StreamReader sr;
            decimal dd = new decimal(0);
            string str;
            string[] sa;
            // Base code and currency code are joined with no separator, so a base "USD" and a Code
            // "EUR" give the symbol USDEUR=X.
            string url = System.Configuration.ConfigurationManager.AppSettings["QuoteServer"] + "d/quotes.txt?s=" + Form1.FMain.BaseCode;
			try
			{
				for(c=0;c<List.Count;c++)
				{
                    GlacialComponents.Controls.GLItem liv = new GlacialComponents.Controls.GLItem();
                    cID = (int)List[c];
					// Only the first matching row is read, so every ID in List must exist in the
					// table.
					dr = tc.Select("CurrID=" + cID.ToString());
					sParam = url;
					sParam = sParam + (string)dr[0]["Code"];
					sParam = sParam + "=X";
					sParam = sParam + "&f=sl1&e=.txt";
					liv.Text = (string)dr[0]["Name"];
					statusLabel.Text = liv.Text ;
					statusLabel.Update();
					wrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sParam);
					res = (System.Net.HttpWebResponse)wrq.GetResponse();
					sr = new System.IO.StreamReader(res.GetResponseStream(), System.Text.Encoding.ASCII);
					str = sr.ReadLine();
					sr.Close();
					sa = str.Split(',');
					// A reply with fewer fields, or with no number for the rate (an unavailable
					// quote), changes nothing and adds no report row, but the progress bar still
					// advances. The service writes numbers with a decimal point in any locale.
					if(sa.Length > 1 && decimal.TryParse(sa[1], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dd))
					{
						dr[0]["Rate"] = dd;
                        dr[0]["Type"] = 1;
						liv.SubItems[1].Text = dd.ToString();
                        report.rep1.Items.Add(liv);
					}
					progressBar.PerformStep();
				}
			}
			catch(System.Net.WebException ex)
			{
                System.Windows.Forms.MessageBox.Show(ex.Message, "Ralnoria Finance");
                this.Close();
			}
            // Commits the edits so the rows count as unchanged, and Modified tells the main form
            // its data changed; this runs even when no quote parsed.
            tc.AcceptChanges();
            Form1.FMain.Modified = true;
			progressBar.Visible = false;
			titleLabel.Visible = false;
			closeButton.Text = "Finished";
			statusLabel.Text = "Download completed";
        }
	

        /// <summary>
        /// Follows the same flow as Download2 but keyed by InvID, sending each investment's Symbol
        /// and reading the price from the third comma field.
        /// </summary>
        public void Download()
        {
            this.Update();
            System.Data.DataTable tc = Form1.FMain.dataSet1.Tables["Investments"];
            System.Data.DataRow[] dr;
            System.Net.HttpWebRequest wrq;
            System.Net.HttpWebResponse res;
            System.IO.StreamReader sr;
            decimal dd = new decimal(0);
            progressBar.Maximum = List.Count;
            System.DateTime dt;
            string str;
            string[] sa;
            string url = System.Configuration.ConfigurationManager.AppSettings["QuoteServer"] + "d/quotes.txt?s=";
            try
            {
                for (int c = 0; c < List.Count; c++)
                {
                    GlacialComponents.Controls.GLItem liv = new GlacialComponents.Controls.GLItem();
                    int iID = (int)List[c];
                    dr = tc.Select("InvID=" + iID.ToString());
                    string sParam = url;
                    sParam = sParam + (string)dr[0]["Symbol"];
                    sParam = sParam + "&f=sd1l1&e=.txt";
					liv.Text = (string)dr[0]["Name"];
					statusLabel.Text = liv.Text;
					statusLabel.Update();
                    wrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sParam);
                    res = (System.Net.HttpWebResponse)wrq.GetResponse();
                    sr = new System.IO.StreamReader(res.GetResponseStream(), System.Text.Encoding.ASCII);
                    str = sr.ReadLine();
                    sr.Close();
                    sa = str.Split(',');
                    // A price field that is not a number (an unavailable quote) is skipped. The
                    // service writes numbers with a decimal point in any locale.
                    if (sa.Length > 2 && decimal.TryParse(sa[2], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dd))
                    {
                        dt = System.DateTime.Today;
                        Stock.UpdatePrice(dd, iID, dt, 0);
                        // "N" formats with group separators and two decimals in the current
                        // culture, unlike the plain ToString used for currency rates.
                        liv.SubItems[1].Text = dd.ToString("N");
                        report.rep1.Items.Add(liv);
                    }
                    progressBar.PerformStep();
                }
            }
            catch (System.Net.WebException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Ralnoria Finance");
                this.Close();
            }
            tc.AcceptChanges();
            Form1.FMain.Modified = true;
			progressBar.Visible = false;
			titleLabel.Visible = false;
			closeButton.Text = "Finished";
			statusLabel.Text = "Download completed";
        }
		
        /// <summary>
        /// A caption of exactly "OK" gives DialogResult.OK and any other caption gives Cancel; on a
        /// modal form, setting DialogResult closes it.
        /// </summary>
        void closeButton_Click(object sender, System.EventArgs e)
        {
            if (closeButton.Text == "OK")
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                return;
            }
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;	
        }

        /// <summary>
        /// Handles both Activated and Shown; whichever arrives first starts the download, and later
        /// activations return at once.
        /// </summary>
        void Downloader_Activated(object sender, System.EventArgs e)
        {
            if (!first)
                return;
            first = false;
            if (type == 1)
                this.Download();
            else
                this.Download2();
        }

        void progressBar_Click(object sender, System.EventArgs e)
        {
        }
    }
}
