/*
 * Displays a budget form that lists every stored budget with its budgeted amount, actual total and
 * difference for a period picked in a combo box, plus income, expense and net totals underneath.
 * It also holds static helpers: GetRange turns the period choice into a date span, GetBudget
 * scales a recurring amount to that span, and GetCatTotal sums category transactions, including
 * split parts. CheckNotify reuses GetCatTotal to warn when spending in a budget's own period
 * passes its limit. All of it reads the shared tables in Form1.FMain.dataSet1. The combo box index
 * must be set before FillAmounts runs, because GetBudget, GetRange and the monthly lookup all read
 * it.
 */
#region Using directives

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GlacialComponents.Controls;

#endregion

namespace finance
{
	public class BudgetScreen :  System.Windows.Forms.Form
	{
    private SteepValley.Windows.Forms.XPCaption xpCaption1;
    /// <summary>
    /// Running totals for the list: GB* hold budgeted and GA* hold actual amounts, split into
    /// expense and income. FillAmounts zeroes and fills them, and SHowValues turns them into the
    /// summary labels.
    /// </summary>
    public decimal GAExpense = 0 , GAIncome = 0 , GBExpense = 0 , GBIncome = 0;
    private SteepValley.Windows.Forms.XPGradientPanel xpGradientPanel1;
    private SteepValley.Windows.Forms.XPCaption xpCaption2;
    private System.Windows.Forms.Button button7;
    private System.Windows.Forms.Button button2;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private SteepValley.Windows.Forms.XPGradientPanel xpGradientPanel2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBox1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Label label13;
    private System.Windows.Forms.Label label12;
    private SteepValley.Windows.Forms.XPLine xpLine1;
    private System.Windows.Forms.Label label14;
    private System.Windows.Forms.Label DTotal;
    private System.Windows.Forms.Label ATotal;
    private System.Windows.Forms.Label BTotal;
    private System.Windows.Forms.Label DIncome;
    private System.Windows.Forms.Label DExpense;
    private System.Windows.Forms.Label AIncome;
    private System.Windows.Forms.Label AExpense;
    private System.Windows.Forms.Label BIncome;
    private System.Windows.Forms.Label BExpense;
    /// <summary>
    /// Each budget row uses six cells: name, budget, actual, variance, then BudID and Type in two
    /// hidden zero-width columns. Edit and Delete read those hidden cells back from the selected
    /// row.
    /// </summary>
    private GlacialComponents.Controls.GlacialList wview;
    private System.ComponentModel.Container components;
    /// <summary>
    /// Checks one category or subcategory against its budget row for the period that contains
    /// pDate. It shows a Notify dialog when the magnitude spent in that period is above the limit.
    /// It returns quietly when no budget row matches or notification is switched off.
    /// </summary>
    static public void CheckNotify(int pCatID , int pSubID , DateTime pDate)
    {
      string frequency = "";
      decimal amount = 0;
      DateTime from = DateTime.Today ,  to = DateTime.Today;

      DataTable budgets = Form1.FMain.dataSet1.Tables["Budgets"];
      DataTable cats    = Form1.FMain.dataSet1.Tables["Category"];
      DataTable subs    = Form1.FMain.dataSet1.Tables["Subcats"];


      // Only the first matching budget row is used. If several rows share a CatID and SubID, the
      // others are ignored.
      DataRow [] current = budgets.Select("CatID=" + pCatID.ToString() + 
                                          " AND SubID=" + pSubID.ToString());

      if ( current.Length < 1 )
        return;

      if ( ! (bool) current[0]["Notify"] )
        return;

      decimal limit = 0;
      decimal spent = 0;


      // NotType chooses the limit: 0 uses the separate NotAmount, 1 uses the full budget for the
      // period, and 2 uses 85% of it. Other values fall through to the full budget.
      int NotType = (int) current[0]["NotType"] ;

      if ( (bool) current[0]["Recurring"] )
      {
          amount = (decimal) current[0]["Amount"];
  
      }
      else
      {
          // A non-recurring budget keeps one amount per month in consecutive columns after the
          // first six. Month 1 reads column 6 and month 12 reads column 17.
          amount = (decimal)current[0][5 + pDate.Month];
      }

      if ( NotType == 0 )
      {
          limit = (decimal)current[0]["NotAmount"];
      }
      else
      {
        if ( (bool) current[0]["Recurring"] )
        {
            limit = (decimal) current[0]["Amount"];
  
        }
        else
        {
            limit = (decimal)current[0][5 + pDate.Month];
        }
        if ( NotType == 2)
        {
            // For example, a budget of 200 gives a limit of 170 under NotType 2.
            limit = (decimal) 0.85 * limit;
        }
      
      }

      if ( (bool) current[0]["Recurring"] ) 
      {
        // Builds the inclusive window [from, to] for the budget's frequency around pDate. A
        // frequency outside 0–7 leaves both dates at today and the label empty.
        switch( (int) current[0]["Frequency"])
        {
          case 0:
            frequency = " daily ";
            from = pDate;
            to =pDate;
            break;
          case 1:
            frequency = " weekly ";
            // DayOfWeek counts Sunday as 0, so the week runs Sunday through Saturday. For a
            // Wednesday (3), from is three days earlier and to is six days after that.
            int DOW = (int) pDate.DayOfWeek;
            from = pDate.AddDays( -1 * DOW);
            to = from.AddDays(6);
          break;
          case 2:
            frequency = " every two weeks ";
            // Fortnights are counted from day-of-year multiples of 14, not from any stored start
            // date. For example, day 20 gives 20 % 14 = 6, so the window covers days 14 through
            // 27.
            int doy = pDate.DayOfYear;
            doy = doy%14;
            from = pDate.AddDays( -1 * doy);
            to = from.AddDays(13);
          break;
          case 3:
            frequency = " monthly ";
            from = new DateTime( pDate.Year , pDate.Month , 1);
            to = new DateTime( pDate.Year , pDate.Month , DateTime.DaysInMonth( pDate.Year , pDate.Month ) );
          break; 
          case 4:
            frequency = " every two months ";
            // Pairs months as Jan–Feb, Mar–Apr and so on. For March, even = 1 and ofive = 0,
            // giving 1 March to the end of April. For April, even = 0 and ofive = 1, giving 1
            // March to the end of April.
            int even = pDate.Month %2;
            int ofive = 0;
            if ( even == 0 ) 
              ofive = 1;
            from = new DateTime( pDate.Year , pDate.Month - ofive , 1);
            to = new DateTime( pDate.Year , pDate.Month + even , DateTime.DaysInMonth( pDate.Year , pDate.Month + even ) );
          break;
          case 5:
            frequency = " quarterly ";
            // Shifts back to the first month of the calendar quarter and forward to its last
            // month. Month 2 gives extra = 1 and an adjusted offset of 1, so the window is January
            // to March. Month 3 gives extra = 2 and offset 0, and month 1 gives extra = 0 and
            // offset 2, which land on the same window.
            int ofthree = pDate.Month %3;
            int extra = 0;
            if ( ofthree == 0 )
              extra = 2;
            if ( ofthree == 2)
              extra =1;
            if ( ofthree == 2)
              ofthree =1;
            else
            if ( ofthree == 1)
              ofthree = 2;
            
            from = new DateTime( pDate.Year , pDate.Month - extra , 1);
            to = new DateTime( pDate.Year , pDate.Month + ofthree , DateTime.DaysInMonth( pDate.Year , pDate.Month + ofthree ) );
          break;
          case 6:
            frequency = " half yearly ";
            // Months 1–6 map to January–June, and months 7–12 map to July–December.
            int half = 1;
            if ( pDate.Month > 6 )
              half = 7;
            from = new DateTime( pDate.Year , half , 1);
            to = new DateTime( pDate.Year , half + 5 , DateTime.DaysInMonth( pDate.Year , half + 5 ) );
            break; 
          case 7:
            frequency = " Yearly ";
            from = new DateTime( pDate.Year , 1 , 1);
            to = new DateTime( pDate.Year , 12 , 31);
            break;
        }
      }
      else
      {
        // A non-recurring budget is always checked against the calendar month of pDate, matching
        // the monthly column read above.
        from = new DateTime( pDate.Year , pDate.Month , 1);
        to = new DateTime( pDate.Year , pDate.Month , DateTime.DaysInMonth( pDate.Year , pDate.Month ) );
      }

      // Spending is compared as a magnitude, so an expense stored as a negative amount still
      // counts against a positive limit. The window ends on its last day; GetCatTotal's end is exclusive.
      // A SubID below zero budgets the whole category, so its subcategories count too.
      spent = Math.Abs(GetCatTotal( pCatID , pSubID , from , to.AddDays(1) , pSubID < 0 ));

      if(spent > limit)
      {
        // Builds the display name. The subcategory part is appended only when pSubID is positive.
        string filter = "CatID = " + pCatID.ToString();
        DataRow [] catrow = cats.Select(filter);
        string catname = (string) catrow[0]["Name"];
        if ( pSubID > 0)
        {
          DataRow[] subrow = subs.Select("SubID = " + pSubID.ToString());
          catname = catname + ":" + (string)subrow[0]["Name"];
        }
          
        // The text differs by NotType. Types 0 and 2 quote the stored budget amount, while type 1
        // quotes the limit, which equals that amount.
        Notify dlg = new Notify();
        if ( NotType == 1 )
        {
        dlg.label1.Text = "You've exceeded your budgeted amount for " + catname;
        dlg.label2.Text = "You budgeted " + limit.ToString("N") + " for " +
                          frequency + " but you have spent " + spent.ToString("N");
        }
        if ( NotType == 2 )
        {
          dlg.label1.Text = "You've exceeded 85% of amount budgeted for " + catname;
          dlg.label2.Text = "You budgeted " + amount.ToString("N") + " for " +
            frequency + " but you have spent " + spent.ToString("N");
        }
        if ( NotType == 0 )
        {
          dlg.label1.Text = "You've exceeded your spending limit for " + catname;
          dlg.label2.Text = "You budgeted " + amount.ToString("N") + 
                            " and set a spending limit of " + limit.ToString("N") + frequency +
                            " but you have spent " + spent.ToString("N");
        }
        
        dlg.ShowDialog();
      }

    }

    /// <summary>
    /// Sets a half-open span [from, to) for the period list's index. to is the first day after the
    /// period, and weeks start on Sunday. For an index outside 0–8, from becomes today and to keeps
    /// whatever value the caller passed in.
    /// </summary>
    static public void GetRange(ref DateTime from, ref DateTime to, int Index)
    {
      int DOW;

      from = DateTime.Today;

      switch(Index)
      {
        case 0:  //This week
          DOW = (int) DateTime.Today.DayOfWeek;
          // Steps back to Sunday. For a Thursday (4), from moves back four days, and to lands on
          // the following Sunday.
          from = from.AddDays( - DOW);
          to = from.AddDays(7);
          break;
        case 1:   // This month
          to = from.AddMonths(1);
          to = new DateTime( to.Year , to.Month , 1);
          from = new DateTime( from.Year , from.Month , 1);
          break;
        case 2: // This year
          to = new DateTime( from.Year + 1 , 1 , 1);
          from = new DateTime( from.Year , 1 , 1);
          break;
        case 3: // Next week
          from = from.AddDays(7);
          DOW = (int) DateTime.Today.DayOfWeek;
          from = from.AddDays( - DOW);
          to = from.AddDays(7);
          break;
        case 4: // Next month
          // Moves a month ahead first, then snaps to day 1. For 31 January, AddMonths gives the
          // last day of February, so the result is still 1 February.
          from = from.AddMonths(1);
          from = new DateTime( from.Year , from.Month , 1);
          to = from.AddMonths(1);
          to = new DateTime( to.Year , to.Month , 1);
          break;
        case 5: // Next year
          from = from.AddYears(1);
          to = new DateTime( from.Year + 1 , 1 , 1);
          from = new DateTime( from.Year , 1 , 1);
          break;
        case 6:  // Last week
          from = from.AddDays( -7 );
          DOW = (int) DateTime.Today.DayOfWeek;
          from = from.AddDays( - DOW);
          to = from.AddDays(7);
          break;
        case 7:   // Last month
          from = from.AddMonths(-1);
          from = new DateTime( from.Year , from.Month , 1);
          to = from.AddMonths(1);
          to = new DateTime( to.Year , to.Month , 1);
          break;
        case 8: // last year
          from = from.AddYears(-1);
          to = new DateTime( from.Year + 1 , 1 , 1);
          from = new DateTime( from.Year , 1 , 1);
          break;
      }  // End of switch

    }  // End of function GetRange



    /// <summary>
    /// Returns the signed total of transactions in category CatID dated from 'from' up to but not
    /// including 'to'. When ignore is false, only rows with the matching SubID count. Plain
    /// transactions go through viewer.mConvert. Split transactions are found by their SubID of -5,
    /// and their split rows for this category are added through viewer.SplitConvert.
    /// </summary>
    static public decimal GetCatTotal ( int CatID, int SubID , DateTime from , DateTime to , bool ignore)
    {
      decimal total = 0;
      DataTable transactions = Form1.FMain.dataSet1.Tables["Transactions"];
      DataTable sptable      = Form1.FMain.dataSet1.Tables["SplitTable"];
      string filter = "CatID=" + CatID.ToString("");
      if ( ! ignore )
        filter = filter + " AND SubID=" + SubID.ToString("");

      // Dates go into the Select expression as short-date strings in quotes, so the comparison
      // depends on how DataTable parses that text.
      filter = filter + " AND Date>='" + from.ToShortDateString() + 
                            "' AND Date<'" + to.ToShortDateString() + "'";

      DataRow [] rows = transactions.Select(filter);
      foreach ( DataRow row in rows )
      {
        total = total + viewer.mConvert( row );
      }

      // This second pass looks at every split parent in the date range, whatever its category. The
      // category filter is applied to the split rows instead.
      filter = "SubID='-5'";
      filter = filter + " AND Date>='" + from.ToShortDateString() + 
        "' AND Date<'" + to.ToShortDateString() + "'";

      rows = transactions.Select(filter);
      foreach ( DataRow row in rows )
      {
        bool isneg = false;
        // Each split part takes the sign of its parent: parts of a negative transaction are
        // subtracted and the rest are added.
        if ( (decimal) row["Amount"] < 0 )
          isneg = true;

        string  spfilter = "TransID=" + ((int) row["TransID"]).ToString() + " AND CatID=" + CatID.ToString("");
        if ( ! ignore)
          spfilter = spfilter + " AND SubID=" + SubID.ToString();
        DataRow [] sprows = sptable.Select(spfilter);
        foreach ( DataRow sprow in sprows)
        {
          if ( ! isneg )
            total = total + viewer.SplitConvert(sprow , row);
          else
            total = total - viewer.SplitConvert(sprow , row);
        }
      }

      return total;
    }

    /// <summary>
    /// Returns the category name, with " : subcategory" added when SubID is zero or more. rerun is
    /// true when a subcategory was given, or when a whole-category budget's category has more than
    /// one subcategory row.
    /// </summary>
    static private string GetName(int CatID , int SubID , ref bool rerun)
    {
      rerun = false;
      DataTable cattable = Form1.FMain.dataSet1.Tables["Category"];
      DataTable subtable = Form1.FMain.dataSet1.Tables["SubCats"];

      DataRow [] cat = cattable.Select("CatID='" + CatID.ToString() +  "'");
      string name = (string) cat[0]["Name"];
      if ( SubID > -1)
      {
        DataRow [] sub = subtable.Select("SubID='" + SubID.ToString() + "'");
        name = name + " : " + (string) sub[0]["Name"];
        rerun = true;
      }
      else
      {
        DataRow [] subs = subtable.Select("CatID='" + CatID.ToString() + "'");
        if ( subs.Length > 1 )
          rerun = true;
      }
      return name;
    }

    /// <summary>
    /// Scales a recurring Amount that repeats every freq to the length of the chosen period. It
    /// returns 0 for an unknown freq. For example, a weekly 100 in a 30-day month view gives 100 ×
    /// 30 / 7 ≈ 428.57.
    /// </summary>
    static public decimal GetBudget(decimal Amount , int view , int freq)
    {
      decimal result = 0;
      int days , DOY;
      DateTime val;

      // days is the length of the month being viewed: next month for index 4, last month for index
      // 7, and the current month otherwise.
      days = DateTime.DaysInMonth( DateTime.Today.Year , DateTime.Today.Month);
      val = DateTime.Today;
      if ( view == 4)
      {
        val = val.AddMonths(1);
        days = DateTime.DaysInMonth( val.Year , val.Month);
      }
      if ( view == 7 )
      {
        val = val.AddMonths(-1);
        days = DateTime.DaysInMonth( val.Year , val.Month);
      }


      // DOY follows the current year even when the view is next or last year.
      DOY = 365;
      if ( DateTime.IsLeapYear( DateTime.Today.Year ) )
        DOY = DOY + 1;

      // The list is ordered week, month, year three times over, so index mod 3 gives the span: 0
      // for week, 1 for month, 2 for year.
      view = view % 3;
      switch ( view )
      {
        case 0:  // Week
          switch ( freq ) 
          {
            case 0 :   // Daily
              result = Amount * 7;
              break;
            case 1:    // Weekly
              result = Amount;
              break;
            case 2:    // Every two weeks
              result = Amount / 2;
              break;
            case 3:    // Monthly
              // Spreads the yearly total over 52 weeks. For example, 12 monthly payments of 520
              // become 120 a week.
              result = Amount * (decimal) 12 / (decimal) 52;
              break;
            case 4:    // Every two months
              result = Amount * (decimal) 6 / (decimal) 52 ;
              break; 
            case 5:    // Every three months
              result = Amount * (decimal) 4 / (decimal) 52 ;
              break; 
            case 6:    // Every six months
              result = Amount  / (decimal) 26;
              break;
            case 7:    // Yearly
              result = Amount  / (decimal) 52;
              break;
            default:
             break;
          }
          break;
        case 1:  // Month
          switch ( freq ) 
          {
            case 0 :   // Daily
              result = Amount * (decimal) days ;
              break;
            case 1:    // Weekly
              result = Amount * (decimal) days / (decimal) 7;
              break;
            case 2:    // Every two weeks
              result = Amount * (decimal) days / (decimal) 14;
              break;
            case 3:    // Monthly
              result = Amount;
              break;
            case 4:    // Every two months
              // Prorates by day: six payments a year, divided by the days in the year, times the
              // days in the month. For example, 300 every two months in a 30-day month of a
              // 365-day year gives about 147.95.
              result = Amount * (decimal) 6 / (decimal) DOY * (decimal) days;
              break; 
            case 5:    // Every three months
              result = Amount * (decimal) 4 / (decimal) DOY * (decimal) days ;
              break; 
            case 6:    // Every six months
              result = Amount * 2 * (decimal) days / (decimal) DOY;
              break;
            case 7:    // Yearly
              result = Amount * (decimal) days / (decimal) DOY;
              break;
            default:
              break;
          }
          break;
        case 2:  //Year
          switch ( freq ) 
          {
            case 0 :   // Daily
              result = Amount * (decimal) DOY;
              break;
            case 1:    // Weekly
              result = Amount * (decimal) DOY / (decimal) 7;
              break;
            case 2:    // Every two weeks
              result = Amount * (decimal) DOY / (decimal) 14;
              break;
            case 3:    // Monthly
              result = Amount * (decimal) 12;
              break;
            case 4:    // Every two months
              result = Amount * (decimal) 6;
              break; 
            case 5:    // Every three months
              result = Amount * (decimal) 4;
              break; 
            case 6:    // Every six months
              result = Amount * (decimal) 2;
              break;
            case 7:    // Yearly
              result = Amount;
              break;
            default:
              break;
          }
          break;
      }

      return result;
    }

    /// <summary>
    /// Rebuilds the list for the selected period, then refreshes the summary labels. Rows are
    /// grouped by Type, with type 0 shown as expenditure and anything else as income. Header and
    /// blank rows leave the hidden BudID cell empty.
    /// </summary>
    private void FillAmounts()
    {
      GBExpense=0;
      GBIncome=0;
      GAExpense=0;
      GAIncome=0;

      wview.Items.Clear();
      // Every item gets five empty sub-items up front, because the code later writes to
      // SubItems[1] through [5] by index.
      GLItem item = new GLItem();
      item.Text = "";
      item.SubItems.Add("");
      item.SubItems.Add("");
      item.SubItems.Add("");
      item.SubItems.Add("");
      item.SubItems.Add("");
      wview.Items.Add(item);

      decimal variance = 0 , GActual=0;
      decimal Budget = 0;
      DataTable bud = Form1.FMain.dataSet1.Tables["Budgets"];
      // An empty filter selects every row. Sorting by Type first lets the loop add one header each
      // time the type changes.
      DataRow [] rows = bud.Select("", "Type ASC,CatID ASC,SubID ASC");
      int lasttype = -1;
      bool dummy = false;
      foreach(DataRow row in rows)
      {
        int type = (int) row["Type"];
        if ( type != lasttype )
        {
          item = new GLItem();
          item.Text = "";
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          wview.Items.Add(item);
          item = new GLItem();
          item.Text = "";
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          item.SubItems.Add("");
          if ( type == 0)
            item.Text = "Expenditure Budgets";
          else
            item.Text = "Income Budget";
          item.ForeColor = Color.DarkBlue;
          item.Font = new Font( wview.Font , FontStyle.Bold);
          wview.Items.Add(item);
          lasttype = type;
        }

        int c = (int) row["CatID"];
        int s = (int) row["SubID"];
        string est = GetName(c , s, ref dummy);
        decimal amt = (decimal) row["Amount"];
        int freq = (int) row["Frequency"];

        if ( (bool) row["Recurring"] )
        {
          Budget = GetBudget( amt , comboBox1.SelectedIndex , freq);
        }
        else
        {
          Budget = 0;
          // val is the period index plus one. Multiples of 3 are the year views, 2/5/8 are this,
          // next and last month, and 1/4/7 are the week views.
          int val = comboBox1.SelectedIndex + 1;
          if ( val%3 == 0)
          {
            // A year view adds all twelve monthly columns of the row, whichever year is selected.
            for ( int i = 0 ; i < 12 ; i++ )
            {
              Budget = Budget + (decimal) row[ 6 + i];
            }
          }
          else
          if ( val == 2)
            Budget = Budget + (decimal) row[5 + DateTime.Today.Month];
          else
          if ( val == 5)
            Budget = Budget + (decimal) row[5 + DateTime.Today.AddMonths(1).Month];
          else
          if ( val == 8)
            Budget = Budget + (decimal) row[5 + DateTime.Today.AddMonths(-1).Month];
          else
          {
            // A week view starts at today, a week ahead, or a week back. It then splits seven days
            // between this month's and next month's column.
            DateTime frm = DateTime.Today;
            if (val == 4)
              frm = frm.AddDays(7);
            else
            if ( val == 7)
              frm = frm.AddDays(-7);

            int DOM = frm.Day;
            int DIM = DateTime.DaysInMonth( frm.Year , frm.Month);
            // For example, on day 28 of a 30-day month, 2 days fall in this month and 28 + 7 − 30
            // = 5 in the next. Both shares are divided by this month's length of 30.
            int this_month = Math.Min( 7 , DIM - DOM );
            int next_month = DOM + 7 - DIM;
            if ( next_month < 0 )
              next_month = 0;
            decimal this_amt =  (decimal) row[5 + frm.Month]/(decimal) DIM*(decimal) this_month;
            decimal next_amt =  (decimal) row[5 + frm.AddMonths(1).Month]/(decimal) DIM*(decimal) next_month;
            Budget = Budget + this_amt + next_amt;
          }


        }
        DateTime from = DateTime.Today;
        DateTime to = DateTime.Today;

        // Actuals use the same period index as the budget. GetRange returns an exclusive end date,
        // which matches what GetCatTotal expects.
        GetRange ( ref from , ref to , comboBox1.SelectedIndex);

        // A budget with SubID below zero covers the whole category, subcategories included.
        GActual = GetCatTotal( c , s , from , to , s < 0 );
        item = new GLItem();
        item.Text = "   " + est;
        item.SubItems.Add("");
        item.SubItems.Add("");
        item.SubItems.Add("");
        item.SubItems.Add("");
        item.SubItems.Add("");

        item.SubItems[1].Text = Budget.ToString("N");
        // Actuals are shown as magnitudes, so a negative expense total still compares with a
        // positive budget in the variance.
        GActual = Math.Abs( GActual );
        item.SubItems[2].Text = GActual.ToString("N");
        variance = Budget - GActual;
        if ( type == 0 )
        {
          GBExpense = GBExpense + Budget;
          GAExpense = GAExpense + GActual;
        }
        else
        {
          GBIncome = GBIncome + Budget;
          GAIncome = GAIncome + GActual;
        }
        item.SubItems[3].Text = variance.ToString("N");
        if ( variance < 0 )
          item.SubItems[3].ForeColor = Color.Red;
        // These two hidden cells are what EditBudget and DeleteBudget parse to find the budget row
        // and its type.
        item.SubItems[4].Text = ((int) row["BudID"]).ToString();
        item.SubItems[5].Text = type.ToString();

        wview.Items.Add(item);

      }// End of for each row in bud  

      SHowValues();
    }

    /// <summary>
    /// Fills the summary labels from the running totals, so FillAmounts must finish accumulating
    /// first.
    /// </summary>
    private void SHowValues()
    {
      decimal variance;

      BIncome.Text   =   GBIncome.ToString("N");
      BExpense.Text  =   GBExpense.ToString("N");
      AIncome.Text   =   GAIncome.ToString("N");
      AExpense.Text  =   GAExpense.ToString("N");
      variance  = GBIncome - GAIncome;
      DIncome.Text = variance.ToString("N");
      variance  = GBExpense - GAExpense;
      DExpense.Text = variance.ToString("N");
      // Net figures are income minus expense. The bottom difference is budgeted net minus actual
      // net.
      decimal baltotal = GAIncome - GAExpense;
      decimal budtotal = GBIncome - GBExpense;
      ATotal.Text = baltotal.ToString("N");
      BTotal.Text = budtotal.ToString("N");
      variance = budtotal - baltotal;
      DTotal.Text = variance.ToString("N");
    }

    public BudgetScreen()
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
      // The components container may be null because the designer code never creates it.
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BudgetScreen));
      GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn glColumn3 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn glColumn4 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn glColumn5 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn glColumn6 = new GlacialComponents.Controls.GLColumn();
      this.xpCaption1 = new SteepValley.Windows.Forms.XPCaption();
      this.xpGradientPanel1 = new SteepValley.Windows.Forms.XPGradientPanel();
      this.xpCaption2 = new SteepValley.Windows.Forms.XPCaption();
      this.button7 = new System.Windows.Forms.Button();
      this.button2 = new System.Windows.Forms.Button();
      this.button1 = new System.Windows.Forms.Button();
      this.panel1 = new System.Windows.Forms.Panel();
      this.comboBox1 = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.xpGradientPanel2 = new SteepValley.Windows.Forms.XPGradientPanel();
      this.label3 = new System.Windows.Forms.Label();
      this.label14 = new System.Windows.Forms.Label();
      this.BTotal = new System.Windows.Forms.Label();
      this.ATotal = new System.Windows.Forms.Label();
      this.DTotal = new System.Windows.Forms.Label();
      this.xpLine1 = new SteepValley.Windows.Forms.XPLine();
      this.label13 = new System.Windows.Forms.Label();
      this.label12 = new System.Windows.Forms.Label();
      this.BIncome = new System.Windows.Forms.Label();
      this.BExpense = new System.Windows.Forms.Label();
      this.AExpense = new System.Windows.Forms.Label();
      this.AIncome = new System.Windows.Forms.Label();
      this.DExpense = new System.Windows.Forms.Label();
      this.DIncome = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.wview = new GlacialComponents.Controls.GlacialList();
      this.xpGradientPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.xpGradientPanel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // xpCaption1
      // 
      this.xpCaption1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("xpCaption1.BackgroundImage")));
      this.xpCaption1.Dock = System.Windows.Forms.DockStyle.Top;
      this.xpCaption1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
      this.xpCaption1.Location = new System.Drawing.Point(0, 0);
      this.xpCaption1.Name = "xpCaption1";
      this.xpCaption1.Size = new System.Drawing.Size(728, 32);
      this.xpCaption1.TabIndex = 1;
      this.xpCaption1.Text = "      Budget";
      // 
      // xpGradientPanel1
      // 
      this.xpGradientPanel1.BackColor = System.Drawing.Color.DarkRed;
      this.xpGradientPanel1.Controls.Add(this.xpCaption2);
      this.xpGradientPanel1.Controls.Add(this.button7);
      this.xpGradientPanel1.Controls.Add(this.button2);
      this.xpGradientPanel1.Controls.Add(this.button1);
      this.xpGradientPanel1.Dock = System.Windows.Forms.DockStyle.Left;
      this.xpGradientPanel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(55)), ((System.Byte)(145)));
      this.xpGradientPanel1.Location = new System.Drawing.Point(0, 32);
      this.xpGradientPanel1.Name = "xpGradientPanel1";
      this.xpGradientPanel1.Size = new System.Drawing.Size(144, 374);
      this.xpGradientPanel1.StartColor = System.Drawing.Color.LightSteelBlue;
      this.xpGradientPanel1.TabIndex = 2;
      this.xpGradientPanel1.Paint += new System.Windows.Forms.PaintEventHandler(this.xpGradientPanel1_Paint);
      // 
      // xpCaption2
      // 
      this.xpCaption2.Dock = System.Windows.Forms.DockStyle.Top;
      this.xpCaption2.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
      this.xpCaption2.Location = new System.Drawing.Point(0, 0);
      this.xpCaption2.Name = "xpCaption2";
      this.xpCaption2.Size = new System.Drawing.Size(144, 32);
      this.xpCaption2.TabIndex = 8;
      this.xpCaption2.Text = "xpCaption1";
      // 
      // button7
      // 
      this.button7.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.button7.Location = new System.Drawing.Point(16, 176);
      this.button7.Name = "button7";
      this.button7.Size = new System.Drawing.Size(109, 23);
      this.button7.TabIndex = 7;
      this.button7.Text = "Delete";
      this.button7.Click += new System.EventHandler(this.DeleteBudget);
      // 
      // button2
      // 
      this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.button2.Location = new System.Drawing.Point(16, 144);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(109, 23);
      this.button2.TabIndex = 6;
      this.button2.Text = "Edit...";
      this.button2.Click += new System.EventHandler(this.EditBudget);
      // 
      // button1
      // 
      this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.button1.Location = new System.Drawing.Point(16, 112);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(109, 23);
      this.button1.TabIndex = 5;
      this.button1.Text = "New...";
      this.button1.Click += new System.EventHandler(this.NewBudget);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.comboBox1);
      this.panel1.Controls.Add(this.label1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(144, 32);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(584, 32);
      this.panel1.TabIndex = 3;
      // 
      // comboBox1
      // 
      this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBox1.Items.AddRange(new object[] {
                                                   "This week",
                                                   "This month",
                                                   "This year",
                                                   "Next week",
                                                   "Next month",
                                                   "Next year",
                                                   "Last week",
                                                   "last month",
                                                   "Last year"});
      this.comboBox1.Location = new System.Drawing.Point(104, 6);
      this.comboBox1.Name = "comboBox1";
      this.comboBox1.Size = new System.Drawing.Size(208, 21);
      this.comboBox1.TabIndex = 1;
      this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(100, 16);
      this.label1.TabIndex = 0;
      this.label1.Text = "Budget Period";
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.xpGradientPanel2);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel2.Location = new System.Drawing.Point(144, 286);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(584, 120);
      this.panel2.TabIndex = 4;
      // 
      // xpGradientPanel2
      // 
      this.xpGradientPanel2.Controls.Add(this.label3);
      this.xpGradientPanel2.Controls.Add(this.label14);
      this.xpGradientPanel2.Controls.Add(this.BTotal);
      this.xpGradientPanel2.Controls.Add(this.ATotal);
      this.xpGradientPanel2.Controls.Add(this.DTotal);
      this.xpGradientPanel2.Controls.Add(this.xpLine1);
      this.xpGradientPanel2.Controls.Add(this.label13);
      this.xpGradientPanel2.Controls.Add(this.label12);
      this.xpGradientPanel2.Controls.Add(this.BIncome);
      this.xpGradientPanel2.Controls.Add(this.BExpense);
      this.xpGradientPanel2.Controls.Add(this.AExpense);
      this.xpGradientPanel2.Controls.Add(this.AIncome);
      this.xpGradientPanel2.Controls.Add(this.DExpense);
      this.xpGradientPanel2.Controls.Add(this.DIncome);
      this.xpGradientPanel2.Controls.Add(this.label5);
      this.xpGradientPanel2.Controls.Add(this.label4);
      this.xpGradientPanel2.Controls.Add(this.label2);
      this.xpGradientPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.xpGradientPanel2.EndColor = System.Drawing.Color.White;
      this.xpGradientPanel2.Location = new System.Drawing.Point(0, 0);
      this.xpGradientPanel2.Name = "xpGradientPanel2";
      this.xpGradientPanel2.Size = new System.Drawing.Size(584, 120);
      this.xpGradientPanel2.StartColor = System.Drawing.Color.MistyRose;
      this.xpGradientPanel2.TabIndex = 0;
      this.xpGradientPanel2.WatermarkSize = new System.Drawing.Size(250, 150);
      // 
      // label3
      // 
      this.label3.BackColor = System.Drawing.Color.Transparent;
      this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label3.Location = new System.Drawing.Point(184, 22);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(96, 16);
      this.label3.TabIndex = 1;
      this.label3.Text = "Budget";
      this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // label14
      // 
      this.label14.BackColor = System.Drawing.Color.Transparent;
      this.label14.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label14.Location = new System.Drawing.Point(48, 89);
      this.label14.Name = "label14";
      this.label14.Size = new System.Drawing.Size(96, 16);
      this.label14.TabIndex = 16;
      this.label14.Text = "Total";
      // 
      // BTotal
      // 
      this.BTotal.BackColor = System.Drawing.Color.Transparent;
      this.BTotal.Location = new System.Drawing.Point(152, 89);
      this.BTotal.Name = "BTotal";
      this.BTotal.Size = new System.Drawing.Size(104, 16);
      this.BTotal.TabIndex = 15;
      this.BTotal.Text = "0.00";
      this.BTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // ATotal
      // 
      this.ATotal.BackColor = System.Drawing.Color.Transparent;
      this.ATotal.Location = new System.Drawing.Point(264, 89);
      this.ATotal.Name = "ATotal";
      this.ATotal.Size = new System.Drawing.Size(112, 16);
      this.ATotal.TabIndex = 14;
      this.ATotal.Text = "0.00";
      this.ATotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // DTotal
      // 
      this.DTotal.BackColor = System.Drawing.Color.Transparent;
      this.DTotal.Location = new System.Drawing.Point(376, 89);
      this.DTotal.Name = "DTotal";
      this.DTotal.Size = new System.Drawing.Size(112, 16);
      this.DTotal.TabIndex = 13;
      this.DTotal.Text = "0.00";
      this.DTotal.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // xpLine1
      // 
      this.xpLine1.BackColor = System.Drawing.Color.IndianRed;
      this.xpLine1.LineColor = System.Drawing.Color.Transparent;
      this.xpLine1.Location = new System.Drawing.Point(144, 79);
      this.xpLine1.Name = "xpLine1";
      this.xpLine1.ShadowColor = System.Drawing.Color.Transparent;
      this.xpLine1.ShadowOffsetX = 0;
      this.xpLine1.ShadowOffsetY = 0;
      this.xpLine1.Size = new System.Drawing.Size(344, 8);
      this.xpLine1.TabIndex = 12;
      // 
      // label13
      // 
      this.label13.BackColor = System.Drawing.Color.Transparent;
      this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label13.Location = new System.Drawing.Point(41, 60);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(103, 16);
      this.label13.TabIndex = 11;
      this.label13.Text = "Total Expenditure";
      // 
      // label12
      // 
      this.label12.BackColor = System.Drawing.Color.Transparent;
      this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label12.Location = new System.Drawing.Point(41, 40);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(88, 16);
      this.label12.TabIndex = 10;
      this.label12.Text = "Total Income";
      // 
      // BIncome
      // 
      this.BIncome.BackColor = System.Drawing.Color.Transparent;
      this.BIncome.Location = new System.Drawing.Point(152, 40);
      this.BIncome.Name = "BIncome";
      this.BIncome.Size = new System.Drawing.Size(104, 16);
      this.BIncome.TabIndex = 9;
      this.BIncome.Text = "0.00";
      this.BIncome.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // BExpense
      // 
      this.BExpense.BackColor = System.Drawing.Color.Transparent;
      this.BExpense.Location = new System.Drawing.Point(152, 60);
      this.BExpense.Name = "BExpense";
      this.BExpense.Size = new System.Drawing.Size(104, 16);
      this.BExpense.TabIndex = 8;
      this.BExpense.Text = "0.00";
      this.BExpense.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // AExpense
      // 
      this.AExpense.BackColor = System.Drawing.Color.Transparent;
      this.AExpense.Location = new System.Drawing.Point(264, 60);
      this.AExpense.Name = "AExpense";
      this.AExpense.Size = new System.Drawing.Size(112, 16);
      this.AExpense.TabIndex = 7;
      this.AExpense.Text = "0.00";
      this.AExpense.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // AIncome
      // 
      this.AIncome.BackColor = System.Drawing.Color.Transparent;
      this.AIncome.Location = new System.Drawing.Point(264, 40);
      this.AIncome.Name = "AIncome";
      this.AIncome.Size = new System.Drawing.Size(112, 16);
      this.AIncome.TabIndex = 6;
      this.AIncome.Text = "0.00";
      this.AIncome.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // DExpense
      // 
      this.DExpense.BackColor = System.Drawing.Color.Transparent;
      this.DExpense.Location = new System.Drawing.Point(376, 60);
      this.DExpense.Name = "DExpense";
      this.DExpense.Size = new System.Drawing.Size(112, 16);
      this.DExpense.TabIndex = 5;
      this.DExpense.Text = "0.00";
      this.DExpense.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // DIncome
      // 
      this.DIncome.BackColor = System.Drawing.Color.Transparent;
      this.DIncome.Location = new System.Drawing.Point(376, 40);
      this.DIncome.Name = "DIncome";
      this.DIncome.Size = new System.Drawing.Size(112, 16);
      this.DIncome.TabIndex = 4;
      this.DIncome.Text = "0.00";
      this.DIncome.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // label5
      // 
      this.label5.BackColor = System.Drawing.Color.Transparent;
      this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label5.Location = new System.Drawing.Point(400, 22);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(112, 16);
      this.label5.TabIndex = 3;
      this.label5.Text = "Difference";
      this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // label4
      // 
      this.label4.BackColor = System.Drawing.Color.Transparent;
      this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label4.Location = new System.Drawing.Point(288, 22);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(104, 16);
      this.label4.TabIndex = 2;
      this.label4.Text = "Actual";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // label2
      // 
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Dock = System.Windows.Forms.DockStyle.Top;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.label2.Location = new System.Drawing.Point(0, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(584, 16);
      this.label2.TabIndex = 0;
      this.label2.Text = "                            BUDGET SUMMARY FOR:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.label2.Click += new System.EventHandler(this.label2_Click);
      // 
      // wview
      // 
      this.wview.AutoHeight = false;
      this.wview.BackColor = System.Drawing.SystemColors.Window;
      glColumn1.Name = "Column1";
      glColumn1.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn1.Text = "Due";
      glColumn1.Width = 350;
      glColumn2.Name = "Column2";
      glColumn2.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn2.Text = "Transaction";
      glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
      glColumn2.Width = 150;
      glColumn3.Name = "Column3";
      glColumn3.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn3.Text = "Payee";
      glColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
      glColumn3.Width = 150;
      glColumn4.Name = "Column4";
      glColumn4.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn4.Text = "Frequency";
      glColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
      glColumn4.Width = 150;
      glColumn5.Name = "Column5";
      glColumn5.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn5.Text = "Amount";
      glColumn5.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
      glColumn5.Visible = false;
      glColumn5.Width = 0;
      glColumn6.Name = "Column6";
      glColumn6.SortType = GlacialComponents.Controls.Common.SortTypes.SortString;
      glColumn6.Text = "Market Value";
      glColumn6.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
      glColumn6.Visible = false;
      glColumn6.Width = 0;
      this.wview.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
                                                                               glColumn1,
                                                                               glColumn2,
                                                                               glColumn3,
                                                                               glColumn4,
                                                                               glColumn5,
                                                                               glColumn6});
      this.wview.Dock = System.Windows.Forms.DockStyle.Fill;
      this.wview.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.wview.GridLines = GlacialComponents.Controls.GLGridLines.gridHorizontal;
      this.wview.GridTypes = GlacialComponents.Controls.GLGridTypes.gridNormal;
      this.wview.HeaderHeight = 0;
      this.wview.HeaderVisible = false;
      this.wview.HotTrackingColor = System.Drawing.SystemColors.HotTrack;
      this.wview.ImageList = null;
      this.wview.ItemHeight = 27;
      this.wview.ItemWordWrap = true;
      this.wview.Location = new System.Drawing.Point(144, 64);
      this.wview.Name = "wview";
      this.wview.SelectedTextColor = System.Drawing.Color.Black;
      this.wview.SelectionColor = System.Drawing.Color.Khaki;
      this.wview.Size = new System.Drawing.Size(584, 222);
      this.wview.TabIndex = 7;
      this.wview.Text = "glacialList1";
      this.wview.UnfocusedSelectionColor = System.Drawing.SystemColors.Highlight;
      // 
      // BudgetScreen
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(728, 406);
      this.Controls.Add(this.wview);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.xpGradientPanel1);
      this.Controls.Add(this.xpCaption1);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "BudgetScreen";
      this.Text = "Budget";
      this.Load += new System.EventHandler(this.BudgetScreen_Load);
      this.xpGradientPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.xpGradientPanel2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Setting SelectedIndex raises SelectedIndexChanged, and that handler also calls FillAmounts.
    /// The index has to be set before any fill, because the period calculations read it.
    /// </summary>
    private void BudgetScreen_Load(object sender, System.EventArgs e)
    {
      xpCaption2.Text = DateTime.Today.ToString("MMMM d, yyyy");
      comboBox1.SelectedIndex = 1;
      FillAmounts();
    }

    private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      label2.Text = "BUDGET SUMMARY";
      FillAmounts();
    }

    private void NewBudget(object sender, System.EventArgs e)
    {
      BudIntro purpose = new BudIntro();
      // The intro dialog only picks the budget kind. Cancelling it stops before any edit form
      // opens.
      if (purpose.ShowDialog() != DialogResult.OK )
        return;

      BudEdit ed = new BudEdit();
      // The first radio button maps to Type 0, which FillAmounts shows under the expenditure
      // header.
      if ( purpose.radioButton1.Checked )
        ed.Type = 0;
      else
        ed.Type = 1;

      if ( ed.ShowDialog() == DialogResult.OK)
      {
        FillAmounts();
        Form1.FMain.Modified = true;
      }
    }

    private void DeleteBudget(object sender, System.EventArgs e)
    {
      if ( wview.SelectedItems.Count < 1)
      {
        MessageBox.Show("No budget category has been selected","Ralnoria",
          MessageBoxButtons.OK,MessageBoxIcon.Warning);
        return;
      }

      GLItem item = (GLItem) wview.SelectedItems[0];
      // Header and blank rows have an empty BudID cell, so selecting one of them is treated as no
      // selection.
      if (item.SubItems[4].Text == "")
      {
        MessageBox.Show("No budget category has been selected","Ralnoria",
          MessageBoxButtons.OK,MessageBoxIcon.Warning);
        return;
      }
      if ( MessageBox.Show("Are you sure you want to delete the selected Budget Category?" ,"Ralnoria",
                   MessageBoxButtons.YesNo , MessageBoxIcon.Question) != DialogResult.Yes)
        return;

      int budid = Int32.Parse(item.SubItems[4].Text);

      DataTable bud = Form1.FMain.dataSet1.Tables["Budgets"];
      DataRow [] row = bud.Select("BudID='" + budid.ToString() + "'");
      // AcceptChanges commits the deletion, which removes the row from the table at once instead
      // of leaving it marked as deleted. The Modified flag set below is what records that the data
      // changed.
      row[0].Delete();
      bud.AcceptChanges();
      FillAmounts();

      Form1.FMain.Modified = true;
    }


    private void EditBudget(object sender, System.EventArgs e)
    {
      if ( wview.SelectedItems.Count < 1)
      {
        MessageBox.Show("No budget category has been selected","Ralnoria",
          MessageBoxButtons.OK,MessageBoxIcon.Warning);
        return;
      }

      GLItem item = (GLItem) wview.SelectedItems[0];
      if (item.SubItems[4].Text == "")
      {
        MessageBox.Show("No budget category has been selected","Ralnoria",
          MessageBoxButtons.OK,MessageBoxIcon.Warning);
        return;
      }

      int budid = Int32.Parse(item.SubItems[4].Text);

      BudEdit ed = new BudEdit();
      // Passing BudID tells BudEdit which row to edit. Type comes from the hidden cell of the
      // selected row.
      ed.BudID = budid;
      int type = Int32.Parse(item.SubItems[5].Text);
      ed.Type = type;

      if ( ed.ShowDialog() == DialogResult.OK)
      {
        FillAmounts();
        Form1.FMain.Modified = true;
      }

    }

    private void label2_Click(object sender, System.EventArgs e)
    {
    
    }

    private void xpGradientPanel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
    
    }
	}
}
