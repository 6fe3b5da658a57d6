/*
 * Checks the budget screen, budget notices and exchange-rate editing and download of the finance
 * application, mostly by writing Accounts, Category, Transactions, SplitTable and Budgets rows
 * straight into the main form's DataSet and reading what BudgetScreen, its static helpers and the
 * rate dialogs compute from them. Acc, Cat, Trans and Budget build rows in the shapes the
 * application's dialogs write, so each expected total can be worked out by hand from the amounts
 * given. Dialogs opened from menus are answered through Ui.Answer before the menu item is clicked,
 * and the download test reads from a process started by Ui.QuoteServer and killed afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using finance;
using GlacialComponents.Controls;
using Xunit;

namespace Finance.Tests
{
	public class BudgetTests
	{
		static DataTable T(string name) { return Form1.FMain.dataSet1.Tables[name]; }

		/// <summary>
		/// Adds an account straight to the table with CIndex one below the currency id passed and
		/// all three balances equal to the start balance; returns the AccID the table assigns.
		/// </summary>
		static int Acc(string name, int curr, string code, decimal balance)
		{
			DataRow r = T("Accounts").NewRow();
			r["Name"] = name; r["Type"] = 0; r["Currency"] = curr; r["CIndex"] = curr - 1; r["Code"] = code;
			r["StartBalance"] = balance; r["CurrBalance"] = balance; r["EndBalance"] = balance;
			T("Accounts").Rows.Add(r);
			return (int)r["AccID"];
		}

		/// <summary>
		/// InsertCategory fills the category id and, for a "Parent:Child" name, the subcategory id
		/// through its ref arguments; sub starts at -1.
		/// </summary>
		static int Cat(string name, int type, out int sub)
		{
			int c = 0; sub = -1;
			TransDiag.InsertCategory(ref c, ref sub, name, type);
			return c;
		}

		// A row as TransDiag writes it; SubID -5 with lines (CatID, amount) in SplitTable.
		static void Trans(int acc, DateTime date, decimal amount, int cat, int sub, params object[] lines)
		{
			DataRow r = T("Transactions").NewRow();
			r["AccID"] = acc; r["Date"] = date; r["Amount"] = amount; r["Type"] = amount < 0 ? 0 : 1;
			r["State"] = 0; r["Num"] = ""; r["Comment"] = ""; r["Payee"] = ""; r["PayeeID"] = -1;
			// A split keeps CatID unset and SubID -5; its lines come as pairs of CatID and amount,
			// e.g. food, -30m, other, -40m.
			if (lines.Length > 0) r["SubID"] = -5; else { r["CatID"] = cat; r["SubID"] = sub; }
			T("Transactions").Rows.Add(r);
			// SplitTable rows are given in column order: TransID, CatID, -1, two empty strings and
			// the amount.
			for (int i = 0; i < lines.Length; i += 2)
				T("SplitTable").Rows.Add(new object[] { r["TransID"], lines[i], -1, "", "", lines[i + 1] });
		}

		/// <summary>
		/// The twelve monthly amounts go to columns 6 to 17; null gives zeros, as a recurring
		/// budget has.
		/// </summary>
		static void Budget(int type, int cat, int sub, bool recurring, decimal amount, int freq, decimal[] months, bool notify = false, int notType = 1, decimal notAmount = 0)
		{
			DataRow r = T("Budgets").NewRow();
			r["CatID"] = cat; r["SubID"] = sub; r["Type"] = type; r["Recurring"] = recurring; r["Amount"] = amount;
			r["Frequency"] = freq; r["Notify"] = notify; r["NotType"] = notType; r["NotAmount"] = notAmount;
			for (int i = 0; i < 12; i++) r[6 + i] = months == null ? 0m : months[i];
			T("Budgets").Rows.Add(r);
		}

		static BudgetScreen OpenScreen(Form1 f)
		{
			// The menu item opens the screen as an MDI child, taken back from ActiveMdiChild.
			Ui.Field<MenuItem>(f, "menuBudget").PerformClick();
			return (BudgetScreen)f.ActiveMdiChild;
		}

		static GLItem Line(BudgetScreen s, string name)
		{
			foreach (GLItem it in Ui.Field<GlacialList>(s, "wview").Items)
				if (it.Text.Trim() == name) return it;
			// Throws instead of returning null, so a missing line fails with its name.
			throw new Exception("no line " + name);
		}

		/// <summary>
		/// Uses the current culture's N format, the same as the screen's texts.
		/// </summary>
		static string N(decimal d) { return d.ToString("N"); }

		[Fact]
		public void NewAndEditExpenditureAndIncomeBudgets()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				BudgetScreen s = OpenScreen(f);
				Button add = Ui.Field<Button>(s, "button1");
				Ui.Answer<BudIntro>(d => Ui.Ok(d));
				Ui.Answer<BudEdit>(d =>
				{
					Ui.Field<ComboBox>(d, "comboBox1").Text = "Food : Groceries";
					Ui.Field<TextBox>(d, "textBox1").Text = "300";
					// Combo index 1 is stored as Frequency 1 and, with notify checked, comboBox3
					// index 2 as NotType 2.
					Ui.Field<ComboBox>(d, "comboBox2").SelectedIndex = 1;
					Ui.Field<CheckBox>(d, "checkBox1").Checked = true;
					Ui.Field<ComboBox>(d, "comboBox3").SelectedIndex = 2;
					Ui.Ok(d);
				});
				add.PerformClick();
				Ui.Answer<BudIntro>(d => { Ui.Field<RadioButton>(d, "radioButton2").Checked = true; Ui.Ok(d); });
				Ui.Answer<BudEdit>(d =>
				{
					Ui.Field<ComboBox>(d, "comboBox1").Text = "Salary";
					// radioButton2 makes the budget non-recurring, with monthly amounts 100 to
					// 1200.
					Ui.Field<RadioButton>(d, "radioButton2").Checked = true;
					TextBox[] m = Ui.Field<TextBox[]>(d, "months");
					for (int i = 0; i < 12; i++) m[i].Text = ((i + 1) * 100).ToString();
					Ui.Ok(d);
				});
				add.PerformClick();
				Assert.Empty(Ui.Unanswered);
				Assert.True(f.Modified);

				// Sorted by Type, so the expense budget is rows[0] and the income budget rows[1].
				DataRow[] rows = T("Budgets").Select("", "Type ASC");
				Assert.Equal(2, rows.Length);
				DataRow food = T("Category").Select("Name='Food'")[0];
				Assert.Equal(0, (int)food["Type"]);
				Assert.Equal(food["CatID"], rows[0]["CatID"]);
				Assert.Equal(T("Subcats").Select("Name='Groceries'")[0]["SubID"], rows[0]["SubID"]);
				Assert.True((bool)rows[0]["Recurring"]);
				Assert.Equal(300m, rows[0]["Amount"]);
				Assert.Equal(1, rows[0]["Frequency"]);
				Assert.True((bool)rows[0]["Notify"]);
				Assert.Equal(2, rows[0]["NotType"]);
				Assert.Equal(1, rows[1]["Type"]);
				Assert.Equal(-1, rows[1]["SubID"]);
				Assert.False((bool)rows[1]["Recurring"]);
				for (int i = 0; i < 12; i++) Assert.Equal((decimal)((i + 1) * 100), rows[1][6 + i]);
				Assert.Equal(1, T("Category").Select("Name='Salary'")[0]["Type"]);

				// Edit: the dialog shows the row, and OK changes it in place.
				Line(s, "Food : Groceries").Selected = true;
				Ui.Answer<BudEdit>(d =>
				{
					Assert.Equal("Food : Groceries", Ui.Field<ComboBox>(d, "comboBox1").Text);
					Assert.Equal(N(300), Ui.Field<TextBox>(d, "textBox1").Text);
					Ui.Field<TextBox>(d, "textBox1").Text = "250";
					Ui.Ok(d);
				});
				Ui.Field<Button>(s, "button2").PerformClick();
				Assert.Equal(250m, T("Budgets").Select("Type=0")[0]["Amount"]);
				Assert.Equal(2, T("Budgets").Rows.Count);
				// The screen shows the frequency 1 amount scaled by the days of this month over 7,
				// e.g. 250 × 31 / 7 = 1,107.14 in a 31-day month.
				Assert.Equal(N(250m * DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month) / 7), Line(s, "Food : Groceries").SubItems[1].Text);
				s.Close();
			});
		}

		[Fact]
		public void ScreenShowsBudgetActualVarianceAndTotalsPerPeriod()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int sub;
				int usd = Acc("Bank", 140, "USD", 0), eur = Acc("Euro", 45, "EUR", 0);
				T("Currency").Select("CurrID=45")[0]["Rate"] = 2m; // 2 USD per EUR
				int food = Cat("Food", 0, out sub), other = Cat("Other", 0, out sub), rent = Cat("Rent", 0, out sub), pay = Cat("Salary", 1, out sub), groceries;
				Cat("Food:Groceries", 0, out groceries);
				decimal[] byMonth = new decimal[12], flat = new decimal[12];
				for (int i = 0; i < 12; i++) { byMonth[i] = (i + 1) * 100; flat[i] = 3100; }
				Budget(0, food, -1, true, 300, 3, null);
				Budget(0, rent, -1, false, 0, 3, flat);
				Budget(1, pay, -1, false, 0, 3, byMonth);
				DateTime today = DateTime.Today;
				Trans(usd, today, -50, food, -1);
				Trans(eur, today, -20, food, groceries); // the Food budget (SubID -1) covers its subcategories
				// A -70 split: 30 to Food and 40 to Other.
				Trans(usd, today, -70, 0, 0, food, -30m, other, -40m);
				Trans(usd, today.AddYears(-1), -100, 0, 0, food, -100m); // outside every period but last year
				Trans(usd, today, 1000, pay, -1);

				BudgetScreen s = OpenScreen(f);
				GLItem fl = Line(s, "Food");
				// Food actual is 50 + 20 EUR × 2 + 30 from the split = 120, variance 300 - 120 =
				// 180; the Other line and last year's split are left out.
				Assert.Equal(new[] { N(300), N(120), N(180) }, new[] { fl.SubItems[1].Text, fl.SubItems[2].Text, fl.SubItems[3].Text });
				GLItem sl = Line(s, "Salary");
				Assert.Equal(new[] { N(byMonth[today.Month - 1]), N(1000) }, new[] { sl.SubItems[1].Text, sl.SubItems[2].Text });
				decimal bExp = 300 + 3100, bInc = byMonth[today.Month - 1];
				string[] totals = { "BExpense", "AExpense", "DExpense", "BIncome", "AIncome", "DIncome", "BTotal", "ATotal", "DTotal" };
				// Budgeted expense 300 + 3100 = 3400; actual expense is 120 because Other has no
				// budget; the actual total is 1000 - 120 = 880.
				decimal[] want = { bExp, 120, bExp - 120, bInc, 1000, bInc - 1000, bInc - bExp, 880, bInc - bExp - 880 };
				for (int i = 0; i < totals.Length; i++)
					Assert.Equal(totals[i] + " " + N(want[i]), totals[i] + " " + Ui.Field<Label>(s, totals[i]).Text);

				ComboBox period = Ui.Field<ComboBox>(s, "comboBox1");
				period.SelectedIndex = 4; // next month, January when it is December
				Assert.Equal(N(byMonth[today.AddMonths(1).Month - 1]), Line(s, "Salary").SubItems[1].Text);
				period.SelectedIndex = 7; // last month
				Assert.Equal(N(byMonth[today.AddMonths(-1).Month - 1]), Line(s, "Salary").SubItems[1].Text);
				period.SelectedIndex = 8; // last year: the old split only
				Assert.Equal(N(100), Line(s, "Food").SubItems[2].Text);
				period.SelectedIndex = 2;
				// Index 2 covers the year: Salary 100 + 200 + ... + 1200 = 7800 and Food 300 × 12
				// = 3600.
				Assert.Equal(N(7800), Line(s, "Salary").SubItems[1].Text);
				Assert.Equal(N(3600), Line(s, "Food").SubItems[1].Text);
				for (int v = 0; v < 9; v += 3)
				{
					period.SelectedIndex = v; // a week's share of a monthly amount is 7 days of it
					DateTime d = today.AddDays(v == 3 ? 7 : v == 6 ? -7 : 0);
					// For Rent in a 31-day month 3100 / 31 × 7 = 700; the next and last week use
					// the month of the date seven days away.
					Assert.Equal(N(3100m / DateTime.DaysInMonth(d.Year, d.Month) * 7), Line(s, "Rent").SubItems[1].Text);
				}
				s.Close();
			});
		}

		[Fact]
		public void RangesCountTheirLastDay()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int sub, acc = Acc("Bank", 140, "USD", 0), fuel = Cat("Fuel", 0, out sub);
				// sat is the Saturday ending the current week, dec31 the last day of this year.
				DateTime sat = DateTime.Today.AddDays(6 - (int)DateTime.Today.DayOfWeek), dec31 = new DateTime(DateTime.Today.Year, 12, 31);
				Trans(acc, sat, -7, fuel, -1);
				Trans(acc, dec31, -3, fuel, -1);
				DateTime from = DateTime.Today, to = from;
				// GetRange overwrites from and to through ref with period 0's range.
				BudgetScreen.GetRange(ref from, ref to, 0);
				// If this Saturday is also Dec 31, both rows fall on it and the week holds -10;
				// otherwise only -7.
				Assert.Equal(sat == dec31 ? -10m : -7m, BudgetScreen.GetCatTotal(fuel, -1, from, to, false));
				BudgetScreen.GetRange(ref from, ref to, 2);
				// The year's range includes Dec 31 itself, so its -3 is counted.
				Assert.Equal(-10m, BudgetScreen.GetCatTotal(fuel, -1, from, to, false));
			});
		}

		[Fact]
		public void TransactionOverNotifyingBudgetShowsNotice()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int sub, acc = Acc("Bank", 140, "USD", 500), food = Cat("Food", 0, out sub), fuel = Cat("Fuel", 0, out sub), gas;
				Cat("Fuel:Gas", 0, out gas);
				// A recurring daily budget of 20 with notify type 1.
				Budget(0, food, -1, true, 20, 0, null, true, 1); // daily 20
				string notice = null;
				// The answer sets DialogResult directly, which closes the modal notice.
				Ui.Answer<Notify>(n => { notice = n.label1.Text + " / " + n.label2.Text; n.DialogResult = DialogResult.OK; });
				TransDiag t = new TransDiag();
				t.AccID = acc; t.TransID = -1; t.AcctName = "Bank";
				t.Show();
				Ui.Field<DateTimePicker>(t, "dateTimePicker1").Value = DateTime.Today;
				Ui.Field<TextBox>(t, "textBox5").Text = "25";
				Ui.Field<ComboBox>(t, "comboBox3").Text = "Food";
				// Saving 25 against the daily 20 stores the row and shows the notice; the double
				// space is in the text as the application builds it.
				Ui.Ok(t);
				Assert.Equal(1, T("Transactions").Rows.Count);
				Assert.Equal("You've exceeded your budgeted amount for Food /" +
					" You budgeted 20.00 for  daily  but you have spent 25.00", notice);

				// Monthly limit of 50 (NotType 0) for the whole of Fuel, passed by spending in its subcategory on the
				// month's last day; no notice below it.
				DateTime last = new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month));
				// Fuel has a monthly budget of 80 with notify type 0 and a limit of 50.
				Budget(0, fuel, -1, true, 80, 3, null, true, 0, 50);
				Trans(acc, last, -40, fuel, -1);
				BudgetScreen.CheckNotify(fuel, -1, last);
				Assert.Empty(Ui.Unanswered);
				Trans(acc, last, -20, fuel, gas);
				Ui.Answer<Notify>(n => { notice = n.label1.Text; n.DialogResult = DialogResult.OK; });
				// 40 + 20 spent in Gas = 60 passes the 50 limit, because the Fuel budget with
				// SubID -1 counts its subcategory.
				BudgetScreen.CheckNotify(fuel, -1, last);
				Assert.Equal("You've exceeded your spending limit for Fuel", notice);
				t.Close();
			});
		}

		static void EditRate(Form1 f, string code, int direction, string expectShown, string rate)
		{
			Ui.Answer<FExRate>(d =>
			{
				GlacialList list = Ui.Field<GlacialList>(d, "CList");
				int i = 0;
				while (list.Items[i].SubItems[1].Text != code) i++;
				// The private UserSelect selects the row as a user click would, so the dialog's
				// own selection handling runs.
				typeof(GlacialList).GetMethod("UserSelect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { i });
				Ui.Field<ComboBox>(d, "comboBox1").SelectedIndex = direction;
				Assert.Equal(expectShown, Ui.Field<TextBox>(d, "textBox1").Text);
				// null keeps the shown value and presses OK with it.
				if (rate != null) Ui.Field<TextBox>(d, "textBox1").Text = rate;
				Ui.Ok(d);
			});
			Ui.Field<MenuItem>(f, "menuRates").PerformClick();
			Assert.Empty(Ui.Unanswered);
		}

		[Fact]
		public void RatesEditedBothWaysAndAccountTotalsFollow()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				Acc("Bank", 140, "USD", 100);
				Acc("Euro", 45, "EUR", 100);
				T("Currency").Select("CurrID=45")[0]["Type"] = DBNull.Value; // read as 0, as the dialog reads it
				f.ShowAccounts();
				Label total = Ui.Field<Label>(Ui.Field<Home>(f, "home"), "label1");
				// 100 USD + 100 EUR at rate 1 = 200 USD.
				Assert.Equal("200.00 USD", total.Text);
				f.Modified = false;
				EditRate(f, "EUR", 1, "1", "1.25"); // USD per EUR
				Assert.Equal(1.25m, FExRate.GetRate(0, 45));
				Assert.True(f.Modified);
				// 100 + 100 × 1.25 = 225 USD.
				Assert.Equal("225.00 USD", total.Text);
				EditRate(f, "EUR", 0, "0.8", null); // switching direction shows the reverse rate and keeps the value
				Assert.Equal(1, T("Currency").Select("CurrID=45")[0]["Type"]);
				Assert.Equal(1.25m, FExRate.GetRate(0, 45));
				// 0.5 EUR per USD is 2 USD per EUR: 100 + 200 = 300.
				EditRate(f, "EUR", 0, "0.8", "0.5"); // EUR per USD
				Assert.Equal(2m, FExRate.GetRate(0, 45));
				Assert.Equal("300.00 USD", total.Text);
				EditRate(f, "EUR", 0, "0.5", "abc"); // refused: the rate stays
				Assert.Equal(new[] { "Invalid number" }, Ui.Messages.ToArray());
				Assert.Equal(2m, FExRate.GetRate(0, 45));
			});
		}

		[Fact]
		public void RatesDownloadedFromTheStandIn()
		{
			// Answers with rates for EUR 0.5, GBP 0.8 and N/A for JPY.
			Process server = Ui.QuoteServer("\"USDEUR=X\",0.5\n\"USDGBP=X\",0.8\n\"USDJPY=X\",N/A\n");
			try
			{
				Ui.Run(() =>
				{
					Form1 f = Ui.NewDoc();
					Acc("Bank", 140, "USD", 100);
					Acc("Euro", 45, "EUR", 100);
					Acc("Pound", 139, "GBP", 100);
					Acc("Afghani", 1, "AFN", 100); // unknown to the service: unchanged
					Acc("Yen", 66, "JPY", 0); // no rate from the service: unchanged
					f.ShowAccounts();
					int updated = -1;
					CultureInfo was = Thread.CurrentThread.CurrentCulture, de = new CultureInfo("de-DE");
					Thread.CurrentThread.CurrentCulture = de; // the service's "0.5" is a half in any locale
					Ui.Answer<Downloader>(d =>
					{
						Assert.False(d.first);
						// The report lists one item for each rate changed.
						updated = d.report.rep1.Items.Count;
						d.DialogResult = DialogResult.Cancel;
					});
					Ui.Answer<DReport>(r => r.DialogResult = DialogResult.OK);
					Home home = Ui.Field<Home>(f, "home");
					try { typeof(Home).GetMethod("DownloadRatesClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(home, new object[] { null, null }); }
					finally { Thread.CurrentThread.CurrentCulture = was; }
					Assert.Empty(Ui.Messages);
					Assert.Empty(Ui.Unanswered);
					Assert.Equal(2, updated);
					Assert.Equal(2m, FExRate.GetRate(0, 45));
					Assert.Equal(0.8m, FExRate.GetRate(1, 139));
					Assert.Equal(1m, FExRate.GetRate(0, 1));
					Assert.Equal(1m, FExRate.GetRate(0, 66));
					// 100 USD + 100 EUR × 2 + 100 GBP / 0.8 + 100 AFN at 1 + 0 JPY = 525,
					// formatted in de-DE while that culture was set.
					Assert.Equal(525m.ToString("N", de) + " USD", Ui.Field<Label>(home, "label1").Text);

					// From View > Exchange Rates...: the download is stored at once, so Cancel still refills the Accounts window.
					T("Currency").Select("CurrID=45")[0]["Rate"] = 1m;
					// With EUR back at 1 the total is 525 - 100 = 425.
					home.Fill();
					Assert.Equal("425.00 USD", Ui.Field<Label>(home, "label1").Text);
					// button3 downloads again; cancelling the rate dialog afterwards still leaves
					// the total at 525.
					Ui.Answer<FExRate>(d => { Ui.Field<Button>(d, "button3").PerformClick(); d.DialogResult = DialogResult.Cancel; });
					Ui.Answer<Downloader>(d => d.DialogResult = DialogResult.Cancel);
					Ui.Answer<DReport>(r => r.DialogResult = DialogResult.OK);
					Ui.Field<MenuItem>(f, "menuRates").PerformClick();
					Assert.Empty(Ui.Unanswered);
					Assert.Equal("525.00 USD", Ui.Field<Label>(home, "label1").Text);
				});
			}
			finally
			{
				// In finally, so the quote process ends even when the test fails.
				server.Kill();
			}
		}
	}
}
