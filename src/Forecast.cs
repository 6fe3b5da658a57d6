/*
 * Builds and shows a day-by-day cash flow forecast for one account or a chosen set of accounts, as
 * a chart and a list with a running balance. Forecast rows live in FCast, the first table of
 * dataSet2. ForeHelper fills it from schedules, budgets and trends, print adds the posted
 * transactions for the range, and user events are kept across rebuilds. bgen sets the range and
 * opens the chart, someagain walks each day for each account, and udata lists the rows due that
 * day and advances their dates. finishit then rolls those advances back with RejectChanges and
 * writes the running balances, and every control handler ends by calling one() or all() to redraw.
 */
namespace finance {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Runtime.InteropServices;
    using System.Timers;
    using System.Windows.Forms;
    using SteepValley.Windows.Forms;

    public class Forecast : Form {

        private System.ComponentModel.Container components;
        /// <summary>
        /// Lays out three docked areas. panel1 at the top holds the account and period combo boxes
        /// and Refresh, ForecastList at the bottom holds the list and its buttons, and
        /// ForecastGraph fills the rest with chart2, with a splitter between the last two.
        /// comboBox1 starts with two fixed items; Form2_Load appends one per account, so item i+2
        /// is accs[i]. Both timers get SynchronizingObject = this, so their Elapsed handlers run on
        /// the form's thread and can show dialogs.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Forecast));
            this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
            this.chart1 = new SoftwareFX.ChartFX.Lite.Chart();
            this.ForecastGraph = new System.Windows.Forms.Panel();
            this.chart2 = new SoftwareFX.ChartFX.Lite.Chart();
            this.label5 = new System.Windows.Forms.Label();
            this.ForecastList = new System.Windows.Forms.Panel();
            this.button5 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.FList = new System.Windows.Forms.ListView();
            this.Date = new System.Windows.Forms.ColumnHeader();
            this.Payee = new System.Windows.Forms.ColumnHeader();
            this.Account = new System.Windows.Forms.ColumnHeader();
            this.Amount = new System.Windows.Forms.ColumnHeader();
            this.Balance = new System.Windows.Forms.ColumnHeader();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.xpCaption2 = new SteepValley.Windows.Forms.XPCaption();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button6 = new System.Windows.Forms.Button();
            this.xpCaption3 = new SteepValley.Windows.Forms.XPCaption();
            this.comboBox2 = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.forcgeneric = new System.Timers.Timer();
            this.forcgeneric2 = new System.Timers.Timer();
            this.ForecastGraph.SuspendLayout();
            this.ForecastList.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.forcgeneric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.forcgeneric2)).BeginInit();
            this.SuspendLayout();
            this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
            this.xpCaption1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xpCaption1.Location = new System.Drawing.Point(0, 0);
            this.xpCaption1.Name = "xpCaption1";
            this.xpCaption1.Size = new System.Drawing.Size(344, 20);
            this.xpCaption1.TabIndex = 0;
            this.xpCaption1.Text = "Forecast Center";
            this.chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart1.Location = new System.Drawing.Point(0, 0);
            this.chart1.Name = "chart1";
            this.chart1.NSeries = 0;
            this.chart1.NValues = 0;
            this.chart1.Size = new System.Drawing.Size(344, 334);
            this.chart1.TabIndex = 0;
            this.ForecastGraph.Controls.Add(this.chart2);
            this.ForecastGraph.Controls.Add(this.label5);
            this.ForecastGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ForecastGraph.Location = new System.Drawing.Point(0, 88);
            this.ForecastGraph.Name = "panel1";
            this.ForecastGraph.Size = new System.Drawing.Size(656, 94);
            this.ForecastGraph.TabIndex = 7;
            this.chart2.BackColor = System.Drawing.Color.FloralWhite;
            this.chart2.Border = false;
            this.chart2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chart2.Gallery = SoftwareFX.ChartFX.Lite.Gallery.Lines;
            this.chart2.InsideColor = System.Drawing.Color.FloralWhite;
            this.chart2.LineWidth = 6;
            this.chart2.Location = new System.Drawing.Point(0, 0);
            this.chart2.MarkerShape = SoftwareFX.ChartFX.Lite.MarkerShape.None;
            this.chart2.Name = "chart2";
            this.chart2.NSeries = 1;
            this.chart2.SerLegBox = true;
            this.chart2.Size = new System.Drawing.Size(656, 78);
            this.chart2.TabIndex = 1;
            this.chart2.DoubleClick += new SoftwareFX.ChartFX.Lite.MouseEventHandlerX(this.chart2_DoubleClick);
            this.chart2.MouseDown += new SoftwareFX.ChartFX.Lite.MouseEventHandlerX(this.chart2_MouseDown);
            this.label5.BackColor = System.Drawing.Color.FloralWhite;
            this.label5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label5.ForeColor = System.Drawing.Color.DarkGreen;
            this.label5.Location = new System.Drawing.Point(0, 78);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(656, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "Forecast Transactions";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ForecastList.AutoScroll = true;
            this.ForecastList.AutoScrollMinSize = new System.Drawing.Size(0, 152);
            this.ForecastList.Controls.Add(this.button5);
            this.ForecastList.Controls.Add(this.button4);
            this.ForecastList.Controls.Add(this.label4);
            this.ForecastList.Controls.Add(this.FList);
            this.ForecastList.Controls.Add(this.button3);
            this.ForecastList.Controls.Add(this.button2);
            this.ForecastList.Controls.Add(this.button1);
            this.ForecastList.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ForecastList.Location = new System.Drawing.Point(0, 182);
            this.ForecastList.Name = "panel2";
            this.ForecastList.Size = new System.Drawing.Size(656, 152);
            this.ForecastList.TabIndex = 8;
            this.button5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button5.Location = new System.Drawing.Point(200, 127);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 14;
            this.button5.Text = "Edit...";
            this.button5.Click += new System.EventHandler(this.ForeEdit);
            this.button4.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.button4.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button4.Location = new System.Drawing.Point(287, 127);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(78, 24);
            this.button4.TabIndex = 13;
            this.button4.Text = "Customize...";
            this.button4.Click += new System.EventHandler(this.ForeCustom);
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right);
            this.label4.BackColor = System.Drawing.SystemColors.Control;
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.WindowText;
            this.label4.Location = new System.Drawing.Point(0, 104);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(656, 20);
            this.label4.TabIndex = 8;
            this.label4.Text = "Ending Balance";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.FList.BackColor = System.Drawing.Color.FloralWhite;
            this.FList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     this.Date,
                                                                                     this.Payee,
                                                                                     this.Account,
                                                                                     this.Amount,
                                                                                     this.Balance});
            this.FList.ContextMenu = this.contextMenu1;
            this.FList.FullRowSelect = true;
            this.FList.GridLines = true;
            this.FList.Location = new System.Drawing.Point(0, 2);
            this.FList.MultiSelect = false;
            this.FList.Name = "FList";
            this.FList.Size = new System.Drawing.Size(656, 95);
            this.FList.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.FList.TabIndex = 12;
            this.FList.UseCompatibleStateImageBehavior = false;
            this.FList.View = System.Windows.Forms.View.Details;
            this.FList.SelectedIndexChanged += new System.EventHandler(this.FList_SelectedIndexChanged);
            this.FList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.FList_ColumnClick);
            this.Date.Text = "Date";
            this.Date.Width = 100;
            this.Payee.Text = "Payee";
            this.Payee.Width = 240;
            this.Account.Text = "Account";
            this.Account.Width = 100;
            this.Amount.Text = "Amount";
            this.Amount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Amount.Width = 100;
            this.Balance.Text = "Balance";
            this.Balance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Balance.Width = 100;
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItem3,
                                                                                          this.menuItem4,
                                                                                          this.menuItem5,
                                                                                          this.menuItem6,
                                                                                          this.menuItem7,
                                                                                          this.menuItem8});
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "&Add...";
            this.menuItem3.Click += new System.EventHandler(this.ForeAdd);
            this.menuItem4.Index = 1;
            this.menuItem4.Text = "&Edit...";
            this.menuItem4.Click += new System.EventHandler(this.ForeEdit);
            this.menuItem5.Index = 2;
            this.menuItem5.Text = "&Hide/Unhide";
            this.menuItem5.Click += new System.EventHandler(this.Hide_Click);
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "&Delete...";
            this.menuItem6.Click += new System.EventHandler(this.Delete_Click);
            this.menuItem7.Index = 4;
            this.menuItem7.Text = "-";
            this.menuItem8.Index = 5;
            this.menuItem8.Text = "&Customize...";
            this.menuItem8.Click += new System.EventHandler(this.ForeCustom);
            this.button3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button3.Location = new System.Drawing.Point(368, 127);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.TabIndex = 11;
            this.button3.Text = "Hide/Unhide";
            this.button3.Click += new System.EventHandler(this.Hide_Click);
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(114, 127);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 10;
            this.button2.Text = "Delete...";
            this.button2.Click += new System.EventHandler(this.Delete_Click);
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(30, 127);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 9;
            this.button1.Text = "Add...";
            this.button1.Click += new System.EventHandler(this.ForeAdd);
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 176);
            this.splitter1.MinSize = 140;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(656, 6);
            this.splitter1.TabIndex = 9;
            this.splitter1.TabStop = false;
            this.xpCaption2.Dock = System.Windows.Forms.DockStyle.Top;
            this.xpCaption2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.xpCaption2.Location = new System.Drawing.Point(0, 0);
            this.xpCaption2.Name = "xpCaption2";
            this.xpCaption2.Size = new System.Drawing.Size(656, 20);
            this.xpCaption2.TabIndex = 0;
            this.xpCaption2.Text = "Forecast Center";
            this.panel1.BackColor = System.Drawing.Color.FloralWhite;
            this.panel1.Controls.Add(this.button6);
            this.panel1.Controls.Add(this.xpCaption3);
            this.panel1.Controls.Add(this.comboBox2);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel3";
            this.panel1.Size = new System.Drawing.Size(656, 88);
            this.panel1.TabIndex = 10;
            this.button6.BackColor = System.Drawing.SystemColors.Control;
            this.button6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button6.Location = new System.Drawing.Point(464, 37);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(152, 24);
            this.button6.TabIndex = 14;
            this.button6.Text = "Refresh";
            this.button6.UseVisualStyleBackColor = false;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            this.xpCaption3.Dock = System.Windows.Forms.DockStyle.Top;
            this.xpCaption3.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.xpCaption3.Location = new System.Drawing.Point(0, 0);
            this.xpCaption3.Name = "xpCaption3";
            this.xpCaption3.Size = new System.Drawing.Size(656, 25);
            this.xpCaption3.TabIndex = 13;
            this.xpCaption3.Text = "Forecast Center";
            this.comboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox2.Items.AddRange(new object[] {
                                                           "Next 7 Days",
                                                           "Next 14 Days",
                                                           "Next 30 Days",
                                                           "Next 90 Days",
                                                           "Till End of current year",
                                                           "Next 12 months",
                                                           "Custom...",
                                                           "Year to Date"});
            this.comboBox2.Location = new System.Drawing.Point(308, 40);
            this.comboBox2.Name = "comboBox2";
            this.comboBox2.Size = new System.Drawing.Size(130, 21);
            this.comboBox2.TabIndex = 11;
            this.comboBox2.SelectedIndexChanged += new System.EventHandler(this.TimePeriodChange);
            this.label3.BackColor = System.Drawing.Color.FloralWhite;
            this.label3.Location = new System.Drawing.Point(240, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(84, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Time Period:";
            this.comboBox1.CausesValidation = false;
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Items.AddRange(new object[] {
                                                           "All Day-To-Day accounts",
                                                           "Custom Accounts..."});
            this.comboBox1.Location = new System.Drawing.Point(70, 40);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(162, 21);
            this.comboBox1.TabIndex = 9;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.AccounsChange);
            this.label2.BackColor = System.Drawing.Color.FloralWhite;
            this.label2.Location = new System.Drawing.Point(16, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Account:";
            this.label1.BackColor = System.Drawing.Color.FloralWhite;
            this.label1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.DarkGreen;
            this.label1.Location = new System.Drawing.Point(0, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(656, 20);
            this.label1.TabIndex = 7;
            this.label1.Text = "Cash flow for June 2005";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.forcgeneric.Interval = 5;
            this.forcgeneric.SynchronizingObject = this;
            this.forcgeneric.Elapsed += new System.Timers.ElapsedEventHandler(this.ProgAll);
            this.forcgeneric2.Interval = 5;
            this.forcgeneric2.SynchronizingObject = this;
            this.forcgeneric2.Elapsed += new System.Timers.ElapsedEventHandler(this.ForcHelper);
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(656, 334);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.ForecastGraph);
            this.Controls.Add(this.ForecastList);
            this.Controls.Add(this.panel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Forecast";
            this.Text = "Forecast Cashflow";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.ForecastGraph.ResumeLayout(false);
            this.ForecastList.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.forcgeneric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.forcgeneric2)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private int lg;
        /// <summary>
        /// True while all() draws, when amounts and balances go through mconvert into the base
        /// currency; one() sets it false and shows the account's own currency.
        /// </summary>
        private bool timeperiod;
        /// <summary>
        /// Position in accs of the account being processed. someagain, udata and mconvert all read
        /// it, so it must be set before any of them runs.
        /// </summary>
        public int index;
        private Color[] C9;
        /// <summary>
        /// Date of each chart point: entry d is sdate plus d days. chart2_MouseDown maps a clicked
        /// point back to a date through it.
        /// </summary>
        private DateTime[] dat;
        /// <summary>
        /// Next chart series to fill. someagain writes its account at this series and then advances
        /// it, and all() puts the total after the last account.
        /// </summary>
        private int len;
        /// <summary>
        /// FCast rows of the current account dated on or before the day being walked; someagain
        /// sets it for each day and udata consumes it.
        /// </summary>
        private DataRow[] rows;
        private accdata[] accs;
        /// <summary>
        /// Length of the forecast, edate minus sdate. Its whole Days give the number of points, so
        /// edate itself gets no point.
        /// </summary>
        private TimeSpan day;
        private DateTime edate;
        private DateTime sdate;
        /// <summary>
        /// Trend history keyed by payee+CatID+SubID+AccID+Type; ProgHelp fills it and ForeHelper
        /// reads it.
        /// </summary>
        private Hashtable bud1;
        private SortedList bud2;
        /// <summary>
        /// Sum of the opening balances of the drawn accounts; finishit then carries it forward as
        /// the running balance.
        /// </summary>
        private decimal sd;
        /// <summary>
        /// Set true at the end of the first Form2_Load. Until then the combo box handlers do not
        /// redraw through one().
        /// </summary>
        private bool b;
        private DataTable FCast;
        /// <summary>
        /// One-year window, ending yesterday, from which trends are learned.
        /// </summary>
        private DateTime defsd;
        private DateTime defed;
        /// <summary>
        /// Per-day sum of the closing balances of all drawn accounts, which feeds the total series.
        /// </summary>
        private decimal[] total;
        private XPCaption xpCaption1;
        private SoftwareFX.ChartFX.Lite.Chart chart1;
        private Panel ForecastGraph;
        private Panel ForecastList;
        private SoftwareFX.ChartFX.Lite.Chart chart2;
        private Label label1;
        private Label label2;
        private ComboBox comboBox1;
        private ComboBox comboBox2;
        private Label label3;
        private XPCaption xpCaption2;
        private Splitter splitter1;
        private FormEndDate FEday;
        /// <summary>
        /// True when sdate and edate come from the custom dialog or from Year to Date, so bgen
        /// keeps them instead of deriving them from comboBox2.
        /// </summary>
        private bool eday;
        /// <summary>
        /// Range and active-account key of the last print() run, or null to force the posted rows
        /// to be rebuilt.
        /// </summary>
        private string printed;
        private Panel panel1;
        private Label label4;
        private Button button3;
        private Button button2;
        private Button button1;
        private ColumnHeader Date;
        private ColumnHeader Payee;
        private ColumnHeader Account;
        private ColumnHeader Amount;
        private Button button5;
        private Button button4;
        private ListView FList;
        private ColumnHeader Balance;
        private XPCaption xpCaption3;
        /// <summary>
        /// Fires on the form's thread after Custom Accounts... is chosen, to show the account
        /// picker; forcgeneric2 does the same for the custom date dialog.
        /// </summary>
        private System.Timers.Timer forcgeneric;
        private System.Timers.Timer forcgeneric2;
        private Label label5;
        private Button button6;
        private ContextMenu contextMenu1;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuItem5;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        private MenuItem menuItem8;

        /// <summary>
        /// Both custom dates start at today. The trend window is computed once here and stays fixed
        /// while the form is open.
        /// </summary>
        public Forecast() {
            InitializeComponent();
            b = false;
            FEday = new FormEndDate();
            eday = false;
            FEday.dateTimePicker1.Value = DateTime.Today;
            FEday.dateTimePicker2.Value = DateTime.Today;
            bud1 = new Hashtable();
            DateTime bd2 = DateTime.Today.AddDays(-1);
            defsd = bd2.AddYears(-1);
            defed = bd2;
        }
        private bool Equal(int bd3) {
            return false;
        }
        private void forcsetgeneric2() {
            DataTable bd2 = Form1.FMain.dataSet1.Tables["Budget"];
            DataRow[] bd4 = bd2.Select();
            foreach (DataRow bd3 in bd4) {
                bud2.Add((int)bd3["BudID"], DateTime.Today);
            }
        }
        /// <summary>
        /// Collects trend history between defsd and defed for every account in accs, active or not.
        /// Each qualifying transaction is merged into bud1 under its key: the first one creates the
        /// TrendData and the rest go through Set.
        /// </summary>
        private void ProgHelp() {
            DataTable bd1 = Form1.FMain.dataSet1.Tables["Transactions"];
            foreach (accdata acc1 in accs) {
                // Rows come in date order, so the first row seen for a key carries its earliest
                // date.
                DataRow[] data9 = bd1.Select("AccID=" + acc1.AccID.ToString() + " AND Date>='" + defsd.ToShortDateString() + "' AND Date<='" + defed.ToShortDateString() + "'", "Date ASC");
                foreach (DataRow timet2 in data9) {
                    // Types above 1 include the transfer legs, which are not trended.
                    if ((int)timet2["Type"] > 1) {
                        continue;
                    }
                    // Split parents, marked by SubID -5, and uncategorized rows have no category
                    // to key on and are left out.
                    if (timet2["SubID"] != System.Convert.DBNull) {
                        if ((int)timet2["SubID"] == -5) {
                            continue;
                        }
                    }
                    if (timet2["CatID"] == System.Convert.DBNull) {
                        continue;
                    }
                    // Key layout payee+CatID+SubID+AccID+Type. The trend step splits on '+' and
                    // reads the parts by position, so the order must stay the same. A row with no
                    // SubID counts as SubID -1, no subcategory.
                    string history1 = (string)timet2["Payee"] + "+" + ((int)timet2["CatID"]).ToString() + "+" + (timet2["SubID"] == System.Convert.DBNull ? -1 : (int)timet2["SubID"]).ToString() + "+" + acc1.AccID.ToString() + "+" + ((int)timet2["Type"]).ToString();
                    if (!bud1.Contains(history1)) {
                        TrendData trend1 = new TrendData();
                        trend1.StartDate = (DateTime)timet2["Date"];
                        trend1.EndDate = (DateTime)timet2["Date"];
                        trend1.Amount = (decimal)timet2["Amount"];
                        bud1.Add(history1, trend1);
                    } else {
                        ((TrendData)bud1[history1]).Set((DateTime)timet2["Date"], (decimal)timet2["Amount"]);
                    }
                }
            }
        }
        /// <summary>
        /// Adds to FCast the rows of the sources switched on in the customize dialog: schedules,
        /// budgets and trends. Callers first delete the rows being replaced; user events stay.
        /// Row Type marks the source: 0 schedule, 1 budget, 2 user-entered event, 3 posted
        /// transaction, 4 trend.
        /// </summary>
        private void ForeHelper() {
            // The trend map is rebuilt from scratch on each call.
            bud1.Clear();
            DataTable bd3 = Form1.FMain.dataSet1.Tables["Budgets"];
            DataTable category = Form1.FMain.dataSet1.Tables["Category"];
            DataTable subcats = Form1.FMain.dataSet1.Tables["Subcats"];
            FCast = Form1.FMain.dataSet2.Tables[0];
            // Accepting first makes the callers' deletions final, so the RejectChanges in finishit
            // cannot bring those rows back.
            FCast.AcceptChanges();
            // The callers deleted the posted rows too: print() makes them again.
            printed = null;
            if (Form1.FMain.WithSch) {
                DataTable sched = Form1.FMain.dataSet1.Tables["Schedules"];
                // index follows acc0 so that mconvert inside the loop converts with this account's
                // rate.
                index = -1;
                foreach (accdata acc0 in accs) {
                    index++;
                    DataRow[] data10 = sched.Select("AccID=" + acc0.AccID.ToString());
                    foreach (DataRow testrow in data10) {
                        decimal m10;
                        string history = "";
                        int cat = -1;
                        if (testrow["CatID"] != System.Convert.DBNull) {
                            cat = (int)testrow["CatID"];
                        }
                        int subc = -1;
                        if (testrow["SubID"] != System.Convert.DBNull) {
                            subc = (int)testrow["SubID"];
                        }
                        // The bracketed label is Category or Category:Subcategory. A split with no
                        // category shows Split--, and anything else shows an empty pair of
                        // brackets.
                        if (cat > 0) {
                            DataRow[] cats = category.Select("CatID=" + cat.ToString());
                            history = history + (string)cats[0]["name"];
                            if (subc > 0) {
                                cats = subcats.Select("SubID=" + subc.ToString());
                                history = history + ":" + (string)cats[0]["name"];
                            }
                        } else if (subc == -5) {
                            history = "Split--";
                        }
                        DataRow newrow = FCast.NewRow();
                        newrow["Freq"] = testrow["Frequency"];
                        newrow["TransType"] = testrow["Type"];
                        newrow["AccID"] = acc0.AccID;
                        string newpayee = (string)testrow["Payee"];
                        newrow["Payee"] = (string)testrow["Payee"] + "   ---- [" + history + "]";
                        m10 = 0;
                        // A plain schedule keeps its amount. A transfer leaves this account, so
                        // its amount is negated here and the receiving leg is added below.
                        if (testrow["TransAcct"] == System.Convert.DBNull) {
                            m10 = (decimal)testrow["Amount"];
                        } else {
                            string[] p10 = newpayee.Split('^');
                            // A payee of the form A^B becomes "Transfer from A to B"; a payee
                            // without a '^' is left as it is.
                            if (newpayee.IndexOf('^') > -1 && p10.Length > 1) {
                                newpayee = "Transfer from " + p10[0] + " to " + p10[1];
                            }
                            newrow["Payee"] = newpayee;
                            if ((int)testrow["AccID"] == acc0.AccID) {
                                m10 = -(decimal)testrow["Amount"];
                            }
                        }
                        newrow["Amount"] = m10;
                        if (testrow["CatID"] != System.Convert.DBNull) {
                            newrow["CatID"] = (int)testrow["CatID"];
                        }
                        if (testrow["SubID"] != System.Convert.DBNull) {
                            newrow["SubID"] = (int)testrow["SubID"];
                        }
                        newrow["DumPayee"] = testrow["Payee"];
                        // Amount2 holds the amount in the base currency, converted with the
                        // current account's rate.
                        newrow["Amount2"] = mconvert(m10);
                        newrow["State"] = 0;
                        newrow["Type"] = 0;
                        newrow["Date"] = testrow["Date"];
                        FCast.Rows.Add(newrow);
                        // The receiving leg is added as a second row and linked both ways through
                        // TheOther, so that Hide and Delete act on both legs.
                        if (testrow["TransAcct"] != System.Convert.DBNull) {
                            DataRow otherrow = FCast.NewRow();
                            otherrow["TheOther"] = newrow["ID"];
                            otherrow["Freq"] = testrow["Frequency"];
                            otherrow["TransType"] = testrow["Type"];
                            otherrow["AccID"] = (int)testrow["TransAcct"];
                            otherrow["Payee"] = newpayee;
                            // The receiving account gets CAmount, in its own currency, as a posted
                            // schedule gives it.
                            otherrow["Amount"] = (decimal)testrow["CAmount"];
                            if (testrow["CatID"] != System.Convert.DBNull) {
                                otherrow["CatID"] = (int)testrow["CatID"];
                            }
                            if (testrow["SubID"] != System.Convert.DBNull) {
                                otherrow["SubID"] = (int)testrow["SubID"];
                            }
                            otherrow["DumPayee"] = testrow["Payee"];
                            otherrow["Amount2"] = mconvert(-m10);
                            otherrow["State"] = 0;
                            otherrow["Type"] = 0;
                            otherrow["Date"] = testrow["Date"];
                            FCast.Rows.Add(otherrow);
                            newrow["TheOther"] = otherrow["ID"];
                        }
                    }
                }
            }
            if (Form1.FMain.WithBud) {
                // Budget rows have no account of their own. They go to the first account in accs
                // whose currency is the base one, or to AccID -1 when there is none.
                int baseacc = -1;
                for (int acc = 0; acc < accs.GetLength(0); acc++) {
                    if (accs[acc].Currency == Form1.FMain.BaseID) {
                        baseacc = accs[acc].AccID;
                        break;
                    }
                }
                DataRow[] budrows = bd3.Select();
                for (int i = 0; i < budrows.Length; i++) {
                    string history = "";
                    DataRow[] cat = category.Select("CatID=" + ((int)budrows[i]["CatID"]).ToString());
                    decimal trans = (decimal)budrows[i]["Amount"];
                    bool negate = false;
                    // Amounts of categories of Type 0 are negated, both the recurring amount and
                    // the monthly ones.
                    if ((int)cat[0]["Type"] == 0) {
                        negate = true;
                        trans = -trans;
                    }
                    history = history + (string)cat[0]["name"];
                    int id = (int)budrows[i]["SubID"];
                    if (id > 0) {
                        cat = subcats.Select("SubID=" + id.ToString());
                        history = history + ":" + (string)cat[0]["name"];
                    }
                    // Budget frequency codes are shifted onto schedule codes, skipping one value:
                    // 0 becomes 1, 4 becomes 5, and 5 becomes 7.
                    int frq = (int)budrows[i]["Frequency"] + 1;
                    if (frq > 5) {
                        frq++;
                    }
                    // A recurring budget becomes a single row, dated today, that repeats at that
                    // frequency.
                    if ((bool)budrows[i]["Recurring"]) {
                        DataRow row = FCast.NewRow();
                        row["Freq"] = frq;
                        row["CatID"] = budrows[i]["CatID"];
                        row["SubID"] = budrows[i]["SubID"];
                        row["DumPayee"] = history;
                        row["AccID"] = baseacc;
                        row["Payee"] = "Budget item: " + history;
                        row["Amount"] = trans;
                        row["Amount2"] = trans;
                        row["State"] = 0;
                        row["Type"] = 1;
                        row["Date"] = DateTime.Today;
                        FCast.Rows.Add(row);
                        continue;
                    }
                    // Otherwise columns 6 to 17 hold the twelve monthly amounts, with column j as
                    // month j-5, so column 6 is January and column 17 is December. Each nonzero
                    // month becomes a row dated the first of that month this year, with IsMonthBud
                    // set; udata lists such a row only on days of that month.
                    for (int j = 6; j < 18; j++) {
                        if ((decimal)budrows[i][j] != 0) {
                            decimal m1 = (decimal)budrows[i][j];
                            if (negate) {
                                m1 = -m1;
                            }
                            DataRow row = FCast.NewRow();
                            row["Freq"] = 9;
                            row["CatID"] = budrows[i]["CatID"];
                            row["SubID"] = budrows[i]["SubID"];
                            row["DumPayee"] = history;
                            row["AccID"] = baseacc;
                            row["Payee"] = "Budget item: " + history;
                            row["Amount"] = m1;
                            row["Amount2"] = m1;
                            row["State"] = 0;
                            row["Type"] = 1;
                            row["Date"] = new DateTime(DateTime.Today.Year, j - 5, 1);
                            row["IsMonthBud"] = true;
                            FCast.Rows.Add(row);
                        }
                    }
                }
            }
            if (Form1.FMain.WithTrend) {
                ProgHelp();
                foreach (string s1 in bud1.Keys) {
                    // A key needs a TrendData Count of at least three before it is trended.
                    if (((TrendData)bud1[s1]).Count >= 3) {
                        // The four numbers are read from the end, since a payee may hold a '+'.
                        string[] parta = s1.Split('+');
                        int n = parta.Length;
                        // The payee is rejoined from every part before the last four, restoring
                        // any '+' it contained.
                        string payee = String.Join("+", parta, 0, n - 4);
                        int cat = int.Parse(parta[n - 4]);
                        int acct = int.Parse(parta[n - 2]);
                        int type = int.Parse(parta[n - 1]);
                        string history = "";
                        DataRow[] cat9 = category.Select("CatID=" + cat.ToString());
                        history = history + (string)cat9[0]["name"];
                        int subcat = int.Parse(parta[n - 3]);
                        if (subcat > 0) {
                            cat9 = subcats.Select("SubID=" + subcat.ToString());
                            history = history + ":" + (string)cat9[0]["name"];
                        }
                        // The trended amount is a 30-day estimate: Amount divided by Days, times
                        // 30, rounded to cents. For example, Amount 600 over 180 days gives
                        // 3.333... per day, 99.99999... for 30 days, and 100.00 after rounding.
                        // With Days 0, Amount is multiplied by 30 as it is.
                        decimal m11 = ((TrendData)bud1[s1]).Amount;
                        int days = ((TrendData)bud1[s1]).Days();
                        if (days > 0) {
                            m11 = m11 / days;
                        }
                        m11 = m11 * 30;
                        m11 = Math.Round(m11, 2);
                        DataRow trendrow = FCast.NewRow();
                        trendrow["Freq"] = 4;
                        trendrow["CatID"] = cat;
                        trendrow["SubID"] = subcat;
                        trendrow["DumPayee"] = payee;
                        trendrow["AccID"] = acct;
                        trendrow["Payee"] = "Trended Item: " + history;
                        trendrow["Amount"] = m11;
                        // The trend's account comes from its key, so conversion goes by that AccID
                        // rather than through index.
                        trendrow["Amount2"] = viewer.mConvert(acct, m11);
                        trendrow["TransType"] = type;
                        trendrow["State"] = 0;
                        trendrow["Type"] = 4;
                        trendrow["Date"] = DateTime.Today;
                        FCast.Rows.Add(trendrow);
                    }
                }
            }
            // Accepting leaves every generated row Unchanged, which is the state finishit rolls
            // back to.
            FCast.AcceptChanges();
        }
        /// <summary>
        /// Lists every row in rows that is due on day bd3 and returns the sum of the amounts that
        /// are not hidden. After each row is listed, its Date moves to the next occurrence after
        /// bd3 through Form1.GetNextSchedule, so the next day's Select finds it again only when it
        /// recurs. These edits are temporary: finishit undoes them with RejectChanges.
        /// </summary>
        private decimal udata(DateTime bd3) {
            decimal budvall = 0;
            string data1 = this.accs[index].Text;
            string data6 = bd3.ToShortDateString();
            foreach (DataRow testrow in rows) {
                // On days before today only posted transactions and trends (Types 3 and 4) count.
                // Schedules, budgets and events are neither listed nor advanced, so they stay due
                // until the first day from today on. With Year to Date every point is before
                // today, so only posted rows show.
                if ((int)testrow["Type"] < 3) {
                    if (bd3 < DateTime.Today) {
                        continue;
                    }
                }
                int month = ((DateTime)testrow["Date"]).Month;
                bool mbud = (bool)testrow["IsMonthBud"];
                // A monthly budget row is listed only on days of its own month; its date is still
                // advanced below.
                if (mbud) {
                    if (bd3.Month != month) {
                        continue;
                    }
                }
                myListItem item1 = new myListItem();
                // Hidden rows (State 1) are shown in silver and left out of the sum, and finishit
                // leaves the dashes in their balance column.
                if ((int)testrow["State"] == 1) {
                    item1.ForeColor = Color.Silver;
                    item1.UseItemStyleForSubItems = true;
                } else {
                    item1.UseItemStyleForSubItems = false;
                }
                item1.ID = (int)testrow["ID"];
                item1.Text = data6;
                item1.SubItems.Add((string)testrow["Payee"]);
                item1.SubItems.Add(data1);
                decimal m1 = 0;
                // all() shows base-currency amounts, while one() shows the account's own currency.
                if (timeperiod) {
                    m1 = mconvert((decimal)testrow["Amount"]);
                } else {
                    m1 = (decimal)testrow["Amount"];
                }
                if ((int)testrow["State"] != 1) {
                    budvall = budvall + m1;
                }
                item1.SubItems.Add(m1.ToString("N"));
                // Placeholder for the running balance, which finishit fills in list order.
                item1.SubItems.Add("--------");
                FList.Items.Add(item1);
                DateTime d1 = Form1.GetNextSchedule(bd3, (int)testrow["Freq"]);
                testrow["Date"] = d1;
                // Freq 0 rows occur once, so they are deleted. The Select in someagain uses
                // CurrentRows, which leaves deleted rows out.
                if ((int)testrow["Freq"] == 0) {
                    testrow.Delete();
                }
            }
            return budvall;
        }
        /// <summary>
        /// Converts an amount of accs[index] into the base currency. The currency's Rate multiplies
        /// the amount when the currency Type is 0 and divides it otherwise: with Rate 2, 10 becomes
        /// 20 for Type 0 and 5 for any other Type. A Rate of 0 is not inverted and gives 0.
        /// </summary>
        private decimal mconvert(decimal day9) {
            accdata acc0 = accs[index];
            if (acc0.Currency == Form1.FMain.BaseID) {
                return day9;
            }
            decimal rate = acc0.Rate;
            int type = acc0.Type;
            if (type != 0 && rate != 0) {
                rate = 1 / rate;
            }
            return day9 * rate;
        }
        /// <summary>
        /// Adds one account's daily closing balances to the chart series at position len and to the
        /// per-day totals. It also adds the account's opening balance, its balance before sdate, to
        /// sd, the combined starting balance.
        /// </summary>
        private void someagain() {
            // The opening balance is the account's StartBalance plus every transaction dated
            // before sdate; Compute returns DBNull when there are none.
            decimal budbal = accs[index].Balance;
            // The rows dated from sdate on are listed by print(); those before it make the opening balance.
            object before = Form1.FMain.dataSet1.Tables["Transactions"].Compute("Sum(Amount)", "AccID=" + accs[index].AccID.ToString() + " AND Date<'" + sdate.ToShortDateString() + "'");
            if (before != System.Convert.DBNull) budbal += (decimal)before;
            if (timeperiod) {
                budbal = mconvert(budbal);
            }
            sd = sd + budbal;
            DateTime g9 = sdate;
            // Each day's balance is the previous day's balance plus the rows due that day, so the
            // chart shows each day's closing balance.
            for (int i = 0; i < day.Days; i++) {
                string z9 = "AND '" + g9.ToShortDateString() + "'>=Date";
                // Rows dated on or before the day. Their dates are advanced as they are listed, so
                // each row is picked up again only on its next occurrence.
                rows = FCast.Select("AccID=" + accs[index].AccID.ToString() + z9, "", DataViewRowState.CurrentRows);
                budbal = budbal + udata(g9);
                total[i] = total[i] + budbal;
                chart2.Value[len, i] = (double)budbal;
                g9 = g9.AddDays(1);
            }
            len++;
        }
        /// <summary>
        /// Draws every active account as its own line, plus a Total of Accounts line, with all
        /// amounts in the base currency. bgen must run first, since it opens the chart with one
        /// series per active account plus one and allocates total. Each someagain call then fills
        /// series len, and only the first ten series get a color from C9.
        /// </summary>
        private void all() {
            timeperiod = true;
            bgen();
            chart2.SerLegBox = true;
            chart2.ToolBar = true;
            day = edate - sdate;
            FList.BeginUpdate();
            this.lg = 0;
            int j = 0;
            for (; j < accs.GetLength(0); j++) {
                if (!accs[j].Active) {
                    continue;
                }
                chart2.Series[len].Gallery = SoftwareFX.ChartFX.Lite.Gallery.Lines;
                chart2.SerLeg[len] = accs[j].Text;
                if (len < 10) {
                    chart2.Series[len].Color = C9[len];
                }
                index = j;
                someagain();
            }
            DateTime day9 = sdate.AddDays(-1);
            if (len < 10) {
                chart2.Series[len].Color = C9[len];
            }
            chart2.Series[len].Gallery = SoftwareFX.ChartFX.Lite.Gallery.Lines;
            chart2.SerLeg[len] = "Total of Accounts";
            TimeSpan day6 = (edate - sdate);
            // The total series is written after all accounts, from the per-day sums that someagain
            // built.
            for (int i = 0; i < day6.Days; i++) {
                day9 = day9.AddDays(1);
                chart2.Value[len, i] = (double)total[i];
            }
            // CloseData commits the values written since the OpenData call in bgen.
            chart2.CloseData(SoftwareFX.ChartFX.Lite.COD.Values);
            finishit();
        }
        /// <summary>
        /// Ends a redraw. It rolls FCast back to the state accepted before udata moved dates and
        /// deleted one-off rows. It then walks the list from the starting balance in sd, adding
        /// each amount that is not hidden and writing the running balance. Negative amounts and
        /// balances are shown red in parentheses, so -12.5 appears as (12.50).
        /// </summary>
        private void finishit() {
            label1.Text = "Cashflow Forecast for  " + sdate.ToShortDateString() + "  to  " + edate.ToShortDateString();
            // Without this, the advanced dates and deleted one-off rows would stay in FCast, and
            // the next redraw would start from them.
            FCast.RejectChanges();
            label4.Text = "  Starting Balance:    " + sd.ToString("N");
            for (int i9 = 0; i9 < FList.Items.Count; i9++) {
                if (FList.Items[i9].ForeColor == Color.Silver) {
                    continue;
                }
                // Amounts are read back from the text that udata wrote with the N format.
                decimal m9 = decimal.Parse(FList.Items[i9].SubItems[3].Text);
                sd += m9;
                if (m9 < 0) {
                    FList.Items[i9].SubItems[3].ForeColor = Color.Red;
                    FList.Items[i9].SubItems[3].Text = "(" + Math.Abs(m9).ToString("N") + ")";
                }
                string m1 = sd.ToString("N");
                decimal abs1;
                if (sd < 0) {
                    abs1 = Math.Abs(sd);
                    m1 = "(" + abs1.ToString("N") + ")";
                    FList.Items[i9].SubItems[4].ForeColor = Color.Red;
                }
                FList.Items[i9].SubItems[4].Text = m1;
            }
            label4.Text = label4.Text + new String(' ', 50) +
                    "Ending Balance:    " + sd.ToString("N");
            // Resets the wait cursor that bgen set.
            this.ParentForm.Cursor = Cursors.Default;
            FList.EndUpdate();
            chart2.AxisY.LabelsFormat.CustomFormat = "###,###,###,###,###.00";
            chart2.RecalcScale();
        }
        /// <summary>
        /// Resets the list, the starting balance and the series counter, fixes the range, and sizes
        /// the per-day arrays and the chart to the number of points. It then refreshes the posted
        /// rows through print. With eday false the range starts today and its end comes from
        /// comboBox2: Next 7 Days gives edate today+7 and seven points, today through today+6, and
        /// Till End of current year ends on 31 December.
        /// </summary>
        private void bgen() {
            len = 0;
            this.ParentForm.Cursor = Cursors.WaitCursor;
            // Resets mycomp's sort column to 0, the Date column.
            mycomp.col = 0;
            sd = 0;
            FList.Items.Clear();
            DateTime time = edate;
            if (!eday) {
                sdate = DateTime.Today;
                time = sdate;
                switch (comboBox2.SelectedIndex) {
                    case 0:
                        time = time.AddDays(7);
                        break;
                    case 1:
                        time = time.AddDays(14);
                        break;
                    case 2:
                        time = time.AddDays(30);
                        break;
                    case 3:
                        time = time.AddDays(90);
                        break;
                    case 4:
                        time = new DateTime(time.Year, 12, 31);
                        break;
                    case 5:
                        time = time.AddMonths(12);
                        break;
                    case 6:
                        time = edate;
                        break;
                }
                edate = time;
            }
            // With eday true, time is the edate set by the custom dialog or by Year to Date.
            TimeSpan e6 = (time - sdate);
            total = new decimal[e6.Days];
            dat = new DateTime[e6.Days];
            chart2.ClearData(SoftwareFX.ChartFX.Lite.ClearDataFlag.Legend);
            // all() needs one series per active account plus one for the total; one() needs a
            // single series.
            if (timeperiod) {
                int max = 0;
                for (int i = 0; i < accs.GetLength(0); i++) {
                    if (accs[i].Active) {
                        max++;
                    }
                }
                chart2.OpenData(SoftwareFX.ChartFX.Lite.COD.Values,
                                max + 1, e6.Days); //+1 for the total series
            }
            else {
                chart2.OpenData(SoftwareFX.ChartFX.Lite.COD.Values,
                                1, e6.Days);
            }
            DateTime day = sdate;
            for (int d = 0; d < e6.Days; d++) {
                // Point labels are month/day, without the year.
                chart2.Legend[d] = day.Month.ToString() + "/" +
                                   day.Day.ToString();
                dat[d] = day;
                day = day.AddDays(1);
                total[d] = 0;
            }
            print();
        }
        /// <summary>
        /// Draws the account at comboBox1.SelectedIndex - 2, the offset of the two fixed items, as
        /// one area series in its own currency. Its color is picked at random from the first nine
        /// entries of C9, since NextDouble()*9 truncates to 0 through 8.
        /// </summary>
        private void one() {
            timeperiod = false;
            index = this.comboBox1.SelectedIndex - 2;
            bgen();
            chart2.Series[0].Gallery = SoftwareFX.ChartFX.Lite.Gallery.Area;
            chart2.SerLegBox = true;
            Random rand = new Random();
            int randcolor = (int)(rand.NextDouble() * 9);
            chart2.Series[0].Color = C9[randcolor];
            chart2.SerLeg[0] = accs[index].Text;
            chart2.ToolBar = true;
            day = edate - sdate;
            FList.BeginUpdate();
            someagain();
            chart2.CloseData(SoftwareFX.ChartFX.Lite.COD.Values);
            finishit();
        }
        private void chart2_Click(object sender, System.EventArgs e) {
            Pen pen = new Pen(Color.DarkGreen, 5);
            Graphics graphics = chart2.CreateGraphics();
            graphics.DrawLine(pen, 0, 0, 100, 100);
            chart2.Update();
        }
        /// <summary>
        /// Replaces the posted-transaction rows (Type 3) with the actual transactions in the range
        /// for each active account. For the same range and accounts as the last call it keeps them,
        /// so that a posted row hidden, deleted or edited stays so when the list is redrawn.
        /// </summary>
        private void print() {
            ArrayList done = new ArrayList();
            DataTable trans = Form1.FMain.dataSet1.Tables["Transactions"];
            // The key changes with the range or with the set of active accounts. ForeHelper sets
            // printed to null to force a rebuild.
            string key = sdate.ToString() + edate.ToString();
            foreach (accdata acc in accs) {
                if (acc.Active) {
                    key = key + "+" + acc.AccID.ToString();
                }
            }
            if (key == printed) {
                return;
            }
            printed = key;
            // Old posted rows are marked deleted before the new ones are added; they leave the
            // table at the AcceptChanges below.
            DataRow[] oldrows = FCast.Select("Type=3");
            foreach (DataRow oldrow in oldrows) {
                oldrow.Delete();
            }
            foreach (accdata acc in accs) {
                if (!acc.Active) {
                    continue;
                }
                // Both ends of the range are included.
                string filter = "AccID=" + acc.AccID.ToString() + " AND Date>='" + sdate.ToShortDateString() + "' AND Date<='" + edate.ToShortDateString() + "'";
                DataRow[] found = trans.Select(filter);
                foreach (DataRow transrow in found) {
                    // Transaction Types 2 (out) and 3 (in) are the legs of a transfer. Both legs
                    // are added together as a pair linked through TheOther.
                    if ((int)transrow["Type"] < 2) {
                        decimal amount = (decimal)transrow["Amount"];
                        DataRow newrow = FCast.NewRow();
                        newrow["AccID"] = acc.AccID;
                        newrow["CatID"] = transrow["CatID"];
                        newrow["SubID"] = transrow["SubID"];
                        newrow["DumPayee"] = transrow["Payee"];
                        newrow["Payee"] = transrow["Payee"];
                        newrow["Amount"] = amount;
                        newrow["Amount2"] = viewer.mConvert(acc.AccID, amount);
                        newrow["Date"] = transrow["Date"];
                        newrow["TransType"] = (int)transrow["Type"];
                        newrow["Type"] = 3;
                        newrow["State"] = 0;
                        newrow["Freq"] = 0;
                        FCast.Rows.Add(newrow);
                    } else if (!done.Contains((int)transrow["TransID"])) {
                        done.Add((int)transrow["TransID"]);
                        done.Add((int)transrow["TransLink"]);
                        decimal amount = (decimal)transrow["Amount"];
                        // The other leg is looked up by TransLink and is added even when its
                        // account is not active.
                        DataRow[] link = trans.Select("TransID=" + ((int)transrow["TransLink"]).ToString());
                        decimal linkamount = (decimal)link[0]["Amount"];
                        DataRow firstrow = FCast.NewRow();
                        firstrow["AccID"] = acc.AccID;
                        firstrow["CatID"] = transrow["CatID"];
                        firstrow["SubID"] = transrow["SubID"];
                        firstrow["DumPayee"] = transrow["Payee"];
                        firstrow["Payee"] = transrow["Payee"];
                        // Both legs keep their stored sign.
                        firstrow["Amount"] = amount;
                        firstrow["Amount2"] = viewer.mConvert(acc.AccID, amount);
                        firstrow["Date"] = transrow["Date"];
                        firstrow["TransType"] = 2;
                        firstrow["Type"] = 3;
                        firstrow["State"] = 0;
                        firstrow["Freq"] = 0;
                        FCast.Rows.Add(firstrow);
                        DataRow secondrow = FCast.NewRow();
                        // The second leg keeps its own account, amount and date.
                        secondrow["AccID"] = link[0]["AccID"];
                        secondrow["CatID"] = link[0]["CatID"];
                        secondrow["SubID"] = link[0]["SubID"];
                        secondrow["DumPayee"] = link[0]["Payee"];
                        secondrow["Payee"] = link[0]["Payee"];
                        secondrow["Amount"] = linkamount;
                        secondrow["Amount2"] = viewer.mConvert((int)link[0]["AccID"], linkamount);
                        secondrow["Date"] = link[0]["Date"];
                        secondrow["TransType"] = 2;
                        secondrow["Type"] = 3;
                        secondrow["State"] = 0;
                        secondrow["Freq"] = 0;
                        secondrow["TheOther"] = firstrow["ID"];
                        FCast.Rows.Add(secondrow);
                        firstrow["TheOther"] = secondrow["ID"];
                    }
                }
                // Accepting here makes the new rows part of the state that finishit rolls back to.
                FCast.AcceptChanges();
            }
        }
        /// <summary>
        /// Builds accs from the accounts of Types 0, 1 and 2 in name order, appending each name to
        /// comboBox1 so that item i+2 is accs[i], and fills FCast through ForeHelper. Setting
        /// comboBox1 to item 2 while b is still false draws nothing. b is then set, and choosing
        /// the first period in comboBox2 fires TimePeriodChange, which draws the first account
        /// through one().
        /// </summary>
        private void Form2_Load(object sender, EventArgs e) {
            // The list is sorted by mycomp, whose column bgen resets on each redraw.
            FList.ListViewItemSorter = new mycomp();
            // Ten series colors; any series past the tenth keeps the chart's own color.
            C9 = new Color[10];
            C9[0] = Color.DarkOrange;
            C9[1] = Color.Gold;
            C9[2] = Color.OrangeRed;
            C9[3] = Color.SteelBlue;
            C9[4] = Color.Olive;
            C9[5] = Color.Turquoise;
            C9[6] = Color.SteelBlue;
            C9[7] = Color.CornflowerBlue;
            C9[8] = Color.Chocolate;
            C9[9] = Color.DarkSeaGreen;
            chart2.LineWidth = 3;
            chart2.ToolBar = true;
            DataTable bd1 = Form1.FMain.dataSet1.Tables["Accounts"];
            DataRow[] bd3 = bd1.Select("Type=0 OR TYPE=2 or type=1", "Name ASC");
            accs = new accdata[bd3.Length];
            int counter = 0;
            DataTable currency = Form1.FMain.dataSet1.Tables["Currency"];
            foreach (DataRow datarow in bd3) {
                comboBox1.Items.Add((string)datarow["Name"]);
                accs[counter] = new accdata();
                string name = (string)datarow["Name"];
                decimal balance = (decimal)datarow["StartBalance"];
                accs[counter].Balance = balance;
                accs[counter].AccID = (int)datarow["AccID"];
                accs[counter].Text = name;
                accs[counter].Currency = (int)datarow["Currency"];
                DataRow[] rows = currency.Select("CurrID=" +
                                    accs[counter].Currency.ToString());
                // The rate and currency Type are copied so that mconvert needs no further lookup.
                accs[counter].Rate = (decimal)rows[0]["Rate"];
                // A null Type is read as 0, as in FExRate.
                accs[counter].Type = rows[0]["Type"] == System.Convert.DBNull ? 0 : (int)rows[0]["Type"];
                accs[counter].Active = false;
                counter++;
            }
            if (accs.Length > 0) {
                // The first account starts active, matching comboBox1 item 2, which is chosen
                // below.
                accs[0].Active = true;
            }
            // Any rows left in the table, user events included, are cleared before ForeHelper
            // refills it.
            Form1.FMain.dataSet2.Tables[0].Clear();
            ForeHelper();
            if (b && this.comboBox1.SelectedIndex != 0) {
                if (this.comboBox1.SelectedIndex != 1) {
                    one();
                }
            }
            // With no accounts, the form selects the all-accounts item and leaves the chart
            // without a legend.
            if (bd3.Length == 0) {
                this.comboBox1.SelectedIndex = 0;
                chart2.ClearData(SoftwareFX.ChartFX.Lite.ClearDataFlag.Legend);
                return;
            }
            chart2.ClearData(SoftwareFX.ChartFX.Lite.ClearDataFlag.Values);
            this.comboBox1.SelectedIndex = 2;
            b = true;
            comboBox2.SelectedIndex = 0;
        }
        /// <summary>
        /// Item 0 makes every account active and draws them all. Item 1 starts forcgeneric, whose
        /// tick shows the account picker. Any later item, once b is set, makes just its own account
        /// active and draws it alone.
        /// </summary>
        private void AccounsChange(object sender, System.EventArgs e) {
            if (b && this.comboBox1.SelectedIndex != 0) {
                if (this.comboBox1.SelectedIndex != 1) {
                    for (int i = 0; i < accs.GetLength(0); i++) {
                        accs[i].Active = false;
                    }
                    accs[comboBox1.SelectedIndex - 2].Active = true;
                    one();
                }
            }
            if (comboBox1.SelectedIndex == 0) {
                for (int q = 0; q < accs.GetLength(0); q++) {
                    accs[q].Active = true;
                }
                all();
            }
            else if (comboBox1.SelectedIndex == 1) {
                forcgeneric.Enabled = true;
            }
        }
        /// <summary>
        /// Item 6 starts forcgeneric2, whose tick asks for the dates. Item 7 runs from 1 January of
        /// this year to today, giving points up to yesterday. The other items clear eday, so bgen
        /// derives the range from the item. The redraw depends on comboBox1: a single account above
        /// item 1, every account at item 0, and the accounts last picked at item 1.
        /// </summary>
        private void TimePeriodChange(object sender, System.EventArgs e) {
            if (comboBox2.SelectedIndex == 6) {
                forcgeneric2.Enabled = true;
                eday = true;
            } else if (comboBox2.SelectedIndex == 7) {
                sdate = new DateTime(DateTime.Today.Year, 1, 1);
                edate = DateTime.Today;
                eday = true;
                if (this.comboBox1.SelectedIndex > 1) {
                    one();
                } else {
                    all();
                }
            } else {
                eday = false;
                if (b && this.comboBox1.SelectedIndex != 0 && this.comboBox1.SelectedIndex != 1) {
                    one();
                }
                if( (this.comboBox1.SelectedIndex == 0)) {
                    for (int i = 0; i < accs.GetLength(0); i++)
                    {
                        accs[i].Active = true;
                    }
                    all();
                }
                else if (this.comboBox1.SelectedIndex == 1) {
                    all();
                }
            }
        }
        /// <summary>
        /// Opens ScheduleDiag to add a user event: Type 2 with ForcID -1 asks for a new row. The
        /// forecast is redrawn only on OK.
        /// </summary>
        private void ForeAdd(Object sender, System.EventArgs eventArgs) {
            ScheduleDiag sd = new ScheduleDiag();
            sd.Mode = 1;
            sd.Type = 2;
            sd.TheState = 0;
            sd.ForcID = -1;
            if (sd.ShowDialog() == DialogResult.OK) {
                if (comboBox1.SelectedIndex > 1)
                    one();
                else all();
            }
            sd.Dispose();
        }
        private void Delete_Click(Object sender, System.EventArgs eventArgs) {
            if (FList.SelectedItems.Count == 0) {
                MessageBox.Show("No forecast transaction has been selected",
                                "", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }
            // Only Yes deletes; No and Cancel both leave the row in place.
            if (MessageBox.Show("Are you sure you want to delete the selected forecast series?", "",
                                MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Only the first selected item counts, and FList allows just one selection.
            myListItem item = (myListItem)FList.SelectedItems[0];
            DataRow[] rows = FCast.Select("ID=" + item.ID.ToString());
            // A transfer's two legs are deleted together, so that neither points at a missing row.
            if (rows[0]["TheOther"] != System.Convert.DBNull)
                FCast.Select("ID=" + rows[0]["TheOther"].ToString())[0].Delete();
            rows[0].Delete();
            // The deletion is accepted at once, so the RejectChanges in finishit will not restore
            // the row.
            FCast.AcceptChanges();
            if (comboBox1.SelectedIndex > 1) one();
            else all();
        }
        private void Hide_Click(Object sender, System.EventArgs eventArgs) {
            if (FList.SelectedItems.Count == 0) {
                MessageBox.Show("No forecast transaction has been selected",
                                "", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }
            myListItem item = (myListItem)FList.SelectedItems[0];
            DataRow[] rows = FCast.Select("ID=" + item.ID.ToString());
            // State toggles between 0 and 1, and any other value is left as it is. A transfer's
            // other leg is toggled the same way, based on its own state.
            int state = (int)rows[0]["State"];
            if (state == 1)
                rows[0]["State"] = 0;
            else if (state == 0)
                rows[0]["State"] = 1;
            if (rows[0]["TheOther"] != System.Convert.DBNull) {
                int other = (int)rows[0]["TheOther"];
                rows = FCast.Select("ID=" + other.ToString());
                state = (int)rows[0]["State"];
                if (state == 1)
                    rows[0]["State"] = 0;
                else if (state == 0)
                    rows[0]["State"] = 1;
            }
            // Accepted so that the new state survives the RejectChanges in finishit.
            FCast.AcceptChanges();
            // The redraw rebuilds the list, so the selection is restored by position rather than
            // by item.
            int d = item.Index;
            if (comboBox1.SelectedIndex > 1) one();
            else all();
            FList.Items[d].Selected = true;
            FList.Items[d].EnsureVisible();
        }
        private void ForeEdit(Object sender, System.EventArgs eventArgs) {
            if (FList.SelectedItems.Count == 0) {
                MessageBox.Show("No forecast transaction has been selected",
                                "", MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }
            myListItem item = (myListItem)FList.SelectedItems[0];
            DataRow[] rows = FCast.Select("ID=" + item.ID.ToString());
            int type = (int)rows[0]["Type"];
            int state = (int)rows[0]["State"];
            // Schedules, events, posted rows and trends open ScheduleDiag with their own Type and
            // state, and budget rows (Type 1) open ForeBudEdit. Either way, the forecast is
            // redrawn only on OK.
            if (type == 0 || type == 2 || type == 3 || type == 4) {
                ScheduleDiag sc = new ScheduleDiag();
                sc.Mode = 1;
                sc.Type = type;
                sc.TheState = state;
                sc.ForcID = item.ID;
                if (sc.ShowDialog() == DialogResult.OK) {
                    if (comboBox1.SelectedIndex > 1)
                        one();
                    else all();
                }
                sc.Dispose();
            }
            else if (type == 1) {
                ForeBudEdit b = new ForeBudEdit();
                b.ForcID = item.ID;
                if (b.ShowDialog() == DialogResult.OK) {
                    if (comboBox1.SelectedIndex > 1) one();
                    else all();
                }
                b.Dispose();
            }
        }
        /// <summary>
        /// Rebuilds the generated rows. When user events exist, Yes drops them along with
        /// everything else, No keeps only them, and Cancel stops. ForeHelper then adds schedules,
        /// budgets and trends again, and the forecast is redrawn.
        /// </summary>
        private void button6_Click(object sender, System.EventArgs e) {
            DataRow[] events = FCast.Select("Type=2");
            if (events.Length == 0) {
                // Rows.Clear removes the rows outright, leaving no deleted rows for RejectChanges
                // to restore.
                FCast.Rows.Clear();
            } else {
                DialogResult answer = MessageBox.Show("Do you want the events you've entered to be deleted?", "",
                                                      MessageBoxButtons.YesNoCancel,
                                                      MessageBoxIcon.Question);
                if (answer == DialogResult.Cancel)
                    return;
                if (answer == DialogResult.Yes) {
                    FCast.Rows.Clear();
                } else {
                    events = FCast.Select("Type<>2");
                    foreach (DataRow eventrow in events) {
                        eventrow.Delete();
                    }
                }
            }
            FCast.AcceptChanges();
            ForeHelper();
            if (comboBox1.SelectedIndex > 1) one();
            else all();
        }
        private void FList_ColumnClick(Object sender,
                                       System.Windows.Forms.ColumnClickEventArgs eventArgs) {
            // Column 4 holds running balances and is not sortable.
            if (eventArgs.Column == 4) return;
            mycomp.col = eventArgs.Column;
            FList.Sort();
        }
        /// <summary>
        /// Stores the chosen sources in Form1.FMain and drops every row except user events. It then
        /// rebuilds through ForeHelper and redraws through TimePeriodChange, which picks the right
        /// range and account mode.
        /// </summary>
        private void ForeCustom(Object sender, System.EventArgs eventArgs) {
            ForcCustom forc = new ForcCustom();
            forc.checkBox1.Checked = Form1.FMain.WithSch;
            forc.radioButton1.Checked = Form1.FMain.WithBud;
            forc.radioButton2.Checked = Form1.FMain.WithTrend;
            if (forc.ShowDialog() == DialogResult.OK) {
                Form1.FMain.WithSch = forc.checkBox1.Checked;
                Form1.FMain.WithBud = forc.radioButton1.Checked;
                Form1.FMain.WithTrend = forc.radioButton2.Checked;
                DataRow[] drows = FCast.Select("Type<>2");
                foreach (DataRow bd6 in drows) {
                    bd6.Delete();
                }
                FCast.AcceptChanges();
                ForeHelper();
                TimePeriodChange(sender, eventArgs);
            }
            forc.Dispose();
        }
        /// <summary>
        /// Runs on a forcgeneric tick; turning the timer off first makes it show the picker only
        /// once per start. The dialog lists all accounts with the active ones checked. OK with
        /// nothing checked goes back to the first single account, or to item 1 when there are no
        /// accounts; otherwise the checked names mark the active accounts and all() draws them.
        /// </summary>
        private void progall(System.Object sender,
                             System.EventArgs e) {
            if (forcgeneric.Enabled == false)
                return;
            forcgeneric.Enabled = false;
            AccSel f = new AccSel();
            for (int i = 0; i < accs.GetLength(0); i++) {
                CheckState c = CheckState.Unchecked;
                if (accs[i].Active) {
                    c = CheckState.Checked;
                }
                f.checkedListBox1.Items.Add(accs[i].Text, c);
            }
            // An SEHException from the dialog is caught and ignored, and the picker is disposed in
            // every case.
            try {
                if (f.ShowDialog() == DialogResult.OK) {
                    if (f.checkedListBox1.CheckedItems.Count == 0) {
                        if (comboBox1.Items.Count > 2)
                            comboBox1.SelectedIndex = 2;
                        else comboBox1.SelectedIndex = 1;
                        return;
                    }
                    for (int j = 0; j < accs.GetLength(0); j++) {
                        accs[j].Active = false;
                    }
                    for (int y = 0; y < f.checkedListBox1.CheckedItems.Count; y++) {
                        // Matching is by name, so two accounts with the same name are both made
                        // active.
                        for (int z = 0; z < accs.GetLength(0); z++) {
                            if (f.checkedListBox1.CheckedItems[y].ToString() ==
                                accs[z].Text) {
                                accs[z].Active = true;
                            }
                        }
                    }
                    all();
                }
            } catch (SEHException) {
            } finally {
                f.Dispose();
            }
        }
        /// <summary>
        /// Timer adapter: Elapsed supplies ElapsedEventArgs, which progall takes as EventArgs.
        /// </summary>
        private void ProgAll(object sender, ElapsedEventArgs e) {
            progall(sender, e);
        }
        /// <summary>
        /// Runs on a forcgeneric2 tick and turns the timer off so that the dialog opens once.
        /// dateTimePicker1 gives the end date and dateTimePicker2 the start. On Cancel nothing is
        /// redrawn and eday stays true.
        /// </summary>
        private void ForcHelper(object sender, ElapsedEventArgs e) {
            if (forcgeneric2.Enabled == false)
                return;
            forcgeneric2.Enabled = false;
            if (FEday.ShowDialog() == DialogResult.OK) {
                edate = FEday.dateTimePicker1.Value;
                sdate = FEday.dateTimePicker2.Value;
                if (this.comboBox1.SelectedIndex == 0) {
                    for (int i = 0; i < accs.GetLength(0); i++) {
                        accs[i].Active = true;
                    }
                    all();
                } else if (this.comboBox1.SelectedIndex == 1) {
                    all();
                } else {
                    one();
                }
            }
        }
        private void chart2_Paint(object sender,
                                  System.Windows.Forms.PaintEventArgs e) {
        }
        private void chart2_DoubleClick(object sender, SoftwareFX.ChartFX.Lite.MouseEventArgsX e) {
        }
        private void chart2_MouseDown(object sender, SoftwareFX.ChartFX.Lite.MouseEventArgsX e) {
            // A click off the series gives a negative Series and does nothing.
            if (e.Series < 0) {
                return;
            }
            // The clicked point's date comes from dat, and the first list item dated on or after
            // it is selected. The list text was written with ToShortDateString, so DateTime.Parse
            // reads it back under the same culture.
            DateTime time = dat[e.Point];
            foreach (myListItem data4 in FList.Items) {
                DateTime data5 = DateTime.Parse(data4.Text);
                if (data5 >= time) {
                    data4.EnsureVisible();
                    data4.Selected = true;
                    break;
                }
            }
        }
        private void FList_SelectedIndexChanged(object sender,
                                                System.EventArgs e) {
        }
    }
}
