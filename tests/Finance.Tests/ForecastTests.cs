using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using finance;
using Xunit;

namespace Finance.Tests
{
	public class ForecastTests
	{
		static int Account(Form1 f, string name, decimal balance)
		{
			DataRow r = f.dataSet1.Tables["Accounts"].NewRow();
			r["Name"] = name; r["Type"] = 0; r["Currency"] = 140; r["CIndex"] = 139; r["Code"] = "";
			r["StartBalance"] = balance; r["CurrBalance"] = balance; r["EndBalance"] = balance;
			f.dataSet1.Tables["Accounts"].Rows.Add(r);
			return (int)r["AccID"];
		}

		static DataRow Trans(Form1 f, int acc, int days, string payee, object cat, decimal amount, int type)
		{
			DataRow r = f.dataSet1.Tables["Transactions"].NewRow();
			r["AccID"] = acc; r["Date"] = DateTime.Today.AddDays(days); r["Num"] = ""; r["Payee"] = payee;
			r["CatID"] = cat; r["SubID"] = -1; r["Amount"] = amount; r["Type"] = type; r["State"] = 0; r["Comment"] = "";
			f.dataSet1.Tables["Transactions"].Rows.Add(r);
			return r;
		}

		/// <summary>
		/// Checking (1060, 1000 before today) and Savings (500); today a -30 Food withdrawal and a 100 transfer Checking to Savings;
		/// three -20 Bakery withdrawals over the last 30 days; a monthly -200 Landlord schedule in two days;
		/// a weekly Food budget of 50.
		/// </summary>
		static Form1 Doc()
		{
			Form1 f = Ui.NewDoc();
			f.WithSch = true; f.WithBud = true; f.WithTrend = false;
			int chk = Account(f, "Checking", 1060m);
			int sav = Account(f, "Savings", 500m);
			DataRow c = f.dataSet1.Tables["Category"].NewRow();
			c["Name"] = "Food"; c["Type"] = 0; c["Comment"] = "";
			f.dataSet1.Tables["Category"].Rows.Add(c);
			int food = (int)c["CatID"];
			Trans(f, chk, 0, "Market", food, -30m, 0);
			DataRow o = Trans(f, chk, 0, "Transfer To: Savings", DBNull.Value, -100m, 2);
			DataRow i = Trans(f, sav, 0, "Transfer From: Checking", DBNull.Value, 100m, 3);
			o["TransAcct"] = sav; o["TransLink"] = i["TransID"]; i["TransAcct"] = chk; i["TransLink"] = o["TransID"];
			foreach (int d in new int[] { -31, -16, -1 })
				Trans(f, chk, d, "Bakery", food, -20m, 0);
			DataRow s = f.dataSet1.Tables["Schedules"].NewRow();
			s["AccID"] = chk; s["Date"] = DateTime.Today.AddDays(2); s["Frequency"] = 4; s["Auto"] = false; s["Type"] = 0;
			s["Num"] = ""; s["Payee"] = "Landlord"; s["PayeeID"] = -1; s["CatID"] = food; s["SubID"] = -1;
			s["Amount"] = -200m; s["State"] = 0; s["Comment"] = "";
			f.dataSet1.Tables["Schedules"].Rows.Add(s);
			DataRow b = f.dataSet1.Tables["Budgets"].NewRow();
			b["CatID"] = food; b["SubID"] = -1; b["Type"] = 0; b["Frequency"] = 1; b["Amount"] = 50m;
			for (int m = 6; m < 18; m++)
				b[m] = 0m;
			b["NotAmount"] = 0m; b["Recurring"] = true; b["Notify"] = false; b["NotType"] = 0;
			f.dataSet1.Tables["Budgets"].Rows.Add(b);
			f.dataSet1.AcceptChanges();
			return f;
		}

		static Forecast Open(Form1 f)
		{
			Ui.Field<MenuItem>(f, "menuForecast").PerformClick();
			foreach (Form c in f.MdiChildren)
				if (c is Forecast)
					return (Forecast)c;
			return null;
		}

		static ListView List(Forecast fc)
		{
			return Ui.Field<ListView>(fc, "FList");
		}

		/// <summary>The list line of that payee (null when not listed).</summary>
		static ListViewItem Line(Forecast fc, string payee)
		{
			foreach (ListViewItem i in List(fc).Items)
				if (i.SubItems[1].Text.StartsWith(payee))
					return i;
			return null;
		}

		/// <summary>Selects the line of that payee and clicks the button.</summary>
		static void Press(Forecast fc, string payee, string button)
		{
			foreach (ListViewItem i in List(fc).Items)
				i.Selected = i == Line(fc, payee);
			Ui.Field<Button>(fc, button).PerformClick();
		}

		static string Ending(Forecast fc)
		{
			string t = Ui.Field<Label>(fc, "label4").Text;
			return t.Substring(t.IndexOf("Ending Balance:") + 15).Trim();
		}

		/// <summary>Lets the forecast's timers open their dialogs (account picker, custom dates).</summary>
		static void Pump(Func<bool> done)
		{
			for (int n = 0; n < 100 && !done(); n++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done());
		}

		static DataTable FCast(Form1 f)
		{
			return f.dataSet2.Tables[0];
		}

		[Fact]
		public void OneAccountOverEachPeriodWithChartListAndRunningBalance()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				f.dataSet1.Tables["Currency"].Select("CurrID=140")[0]["Type"] = DBNull.Value; // read as 0
				Forecast fc = Open(f);
				Assert.Same(f, fc.MdiParent);
				// Checking, next 7 days: budget -50 today, Market -30, transfer out -100, Landlord -200.
				Assert.Equal("Checking", Ui.Field<ComboBox>(fc, "comboBox1").Text);
				Assert.Equal("(100.00)", Line(fc, "Transfer To: Savings").SubItems[3].Text);
				Assert.Equal("(200.00)", Line(fc, "Landlord").SubItems[3].Text);
				Assert.Equal("620.00", Ending(fc));
				Assert.Equal("620.00", List(fc).Items[List(fc).Items.Count - 1].SubItems[4].Text);
				Assert.Equal(DateTime.Today.AddDays(2).ToShortDateString(), Line(fc, "Landlord").Text);
				SoftwareFX.ChartFX.Lite.Chart chart = Ui.Field<SoftwareFX.ChartFX.Lite.Chart>(fc, "chart2");
				Assert.Equal(7, chart.NValues);
				Assert.Equal(620.0, chart.Value[0, 6]);
				// A click on the Payee header sorts the list on that column.
				typeof(Forecast).GetMethod("FList_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(fc, new object[] { null, new ColumnClickEventArgs(1) });
				Assert.StartsWith("Budget item", List(fc).Items[0].SubItems[1].Text);
				Assert.StartsWith("Transfer", List(fc).Items[List(fc).Items.Count - 1].SubItems[1].Text);
				ComboBox period = Ui.Field<ComboBox>(fc, "comboBox2");
				DateTime t = DateTime.Today;
				DateTime[] ends = { t.AddDays(7), t.AddDays(14), t.AddDays(30), t.AddDays(90), new DateTime(t.Year, 12, 31), t.AddMonths(12) };
				for (int p = 0; p < ends.Length; p++)
				{
					period.SelectedIndex = p;
					Assert.Equal("Cashflow Forecast for  " + t.ToShortDateString() + "  to  " + ends[p].ToShortDateString(), Ui.Field<Label>(fc, "label1").Text);
					Assert.Equal((ends[p] - t).Days, chart.NValues);
				}
				period.SelectedIndex = 7;
				Assert.StartsWith("Cashflow Forecast for  " + new DateTime(t.Year, 1, 1).ToShortDateString(), Ui.Field<Label>(fc, "label1").Text);
				// Custom: the start date is offered as today; an end before the start is refused.
				FormEndDate bad = new FormEndDate();
				bad.Show();
				bad.dateTimePicker2.Value = t.AddDays(1);
				bad.dateTimePicker1.Value = t;
				Ui.Ok(bad);
				Assert.Contains("The end date must be after the start date.", Ui.Messages);
				Assert.True(bad.Visible);
				bad.Close();
				DateTime offered = DateTime.MinValue;
				Ui.Answer<FormEndDate>(d =>
				{
					offered = d.dateTimePicker2.Value;
					d.dateTimePicker2.Value = t.AddDays(1);
					d.dateTimePicker1.Value = t.AddDays(4);
					Ui.Ok(d);
				});
				period.SelectedIndex = 6;
				Pump(() => Ui.Field<Label>(fc, "label1").Text.EndsWith(t.AddDays(4).ToShortDateString()));
				Assert.Equal(t, offered);
				Assert.StartsWith("Cashflow Forecast for  " + t.AddDays(1).ToShortDateString(), Ui.Field<Label>(fc, "label1").Text);
				Assert.Equal(3, chart.NValues);
				Assert.NotNull(Line(fc, "Landlord"));
				Assert.Null(Line(fc, "Market"));
				fc.Close();
			});
		}

		[Fact]
		public void AllAccountsCountEachTransferLegOnceAndCustomSelectionBeyondTenAccounts()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				Forecast fc = Open(f);
				Ui.Field<ComboBox>(fc, "comboBox1").SelectedIndex = 0;
				// 1500 opening, Checking -380, Savings +100 from the transfer.
				Assert.Equal("1,220.00", Ending(fc));
				Assert.Equal("100.00", Line(fc, "Transfer From: Checking").SubItems[3].Text);
				SoftwareFX.ChartFX.Lite.Chart chart = Ui.Field<SoftwareFX.ChartFX.Lite.Chart>(fc, "chart2");
				Assert.Equal(3, chart.NSeries);
				Assert.Equal("Total of Accounts", chart.SerLeg[2]);
				Assert.Equal(1220.0, chart.Value[2, 6]);
				fc.Close();
				// Eleven accounts: the colour table has ten entries.
				for (int n = 1; n <= 9; n++)
					Account(f, "Z" + n, 10m);
				fc = Open(f);
				Ui.Field<ComboBox>(fc, "comboBox1").SelectedIndex = 0;
				chart = Ui.Field<SoftwareFX.ChartFX.Lite.Chart>(fc, "chart2");
				Assert.Equal(12, chart.NSeries);
				bool asked = false;
				Ui.Answer<AccSel>(d =>
				{
					Assert.Equal(11, d.checkedListBox1.Items.Count);
					for (int n = 0; n < 11; n++)
						d.checkedListBox1.SetItemChecked(n, n == 1 || n == 10);
					Ui.Ok(d);
					asked = true;
				});
				Ui.Field<ComboBox>(fc, "comboBox1").SelectedIndex = 1;
				Pump(() => asked && Ui.Field<SoftwareFX.ChartFX.Lite.Chart>(fc, "chart2").NSeries == 3);
				Assert.Equal("Savings", chart.SerLeg[0]);
				Assert.Equal("Z9", chart.SerLeg[1]);
				Assert.Equal("610.00", Ending(fc));
				Assert.Null(Line(fc, "Landlord"));
				fc.Close();
			});
		}

		[Fact]
		public void StartingBalanceIsTheBalanceBeforeTheFirstDay()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int chk = Account(f, "Checking", 1500m);
				// -40 on 31 December of last year and -120 today: the balance today is 1,340.00.
				Trans(f, chk, -DateTime.Today.DayOfYear, "Shop", DBNull.Value, -40m, 0);
				Trans(f, chk, 0, "Market", DBNull.Value, -120m, 0);
				f.UpdateBalance(chk, 0m);
				Forecast fc = Open(f);
				Label totals = Ui.Field<Label>(fc, "label4");
				// Next 7 Days starts from the balance before today and counts today's -120 once.
				Assert.StartsWith("  Starting Balance:    1,460.00", totals.Text);
				Assert.Equal("(120.00)", Line(fc, "Market").SubItems[3].Text);
				Assert.Equal("1,340.00", Ending(fc));
				// Year to Date starts from the balance on 1 January.
				Ui.Field<ComboBox>(fc, "comboBox2").SelectedIndex = 7;
				Assert.StartsWith("  Starting Balance:    1,460.00", totals.Text);
				fc.Close();
			});
		}

		[Fact]
		public void UserEventAddedEditedIntoTransferHiddenDeletedAndKeptOnRefresh()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				DataRow rent = f.dataSet1.Tables["Schedules"].Rows[0];
				rent["CatID"] = DBNull.Value; rent["SubID"] = -5;
				Forecast fc = Open(f);
				DateTime t = DateTime.Today.AddDays(1);
				Ui.Answer<ScheduleDiag>(d =>
				{
					Ui.Field<TextBox>(d, "textBox5").Text = "25";
					Ui.Field<ComboBox>(d, "comboBox1").Text = "Food";
					Ui.Field<ComboBox>(d, "comboBox4").Text = "Cafe";
					Ui.Field<ComboBox>(d, "comboBox5").SelectedIndex = 0;
					Ui.Field<DateTimePicker>(d, "dateTimePicker1").Value = t;
					Ui.Ok(d);
				});
				// The context menu's Add.
				Ui.Field<MenuItem>(fc, "menuItem3").PerformClick();
				Assert.Equal("(25.00)", Line(fc, "Cafe").SubItems[3].Text);
				Assert.Equal("595.00", Ending(fc));
				// Refresh, keeping the events entered, and Customize keep the user event.
				Ui.Reply(DialogResult.No);
				Ui.Field<Button>(fc, "button6").PerformClick();
				Assert.NotNull(Line(fc, "Cafe"));
				Ui.Answer<ForcCustom>(d => Ui.Ok(d));
				Ui.Field<Button>(fc, "button4").PerformClick();
				Assert.NotNull(Line(fc, "Cafe"));
				Assert.Single(FCast(f).Select("Type=2"));
				// Edited into a transfer of 40 to Savings: one new pair of linked legs.
				Ui.Answer<ScheduleDiag>(d =>
				{
					Ui.Field<TextBox>(d, "textBox5").Text = "40";
					Ui.Field<RadioButton>(d, "radioButton2").Checked = true;
					ComboBox to = Ui.Field<ComboBox>(d, "comboBox4");
					for (int i = 0; i < to.Items.Count; i++)
						if (to.Items[i].ToString() == "Savings")
							to.SelectedIndex = i;
					Ui.Ok(d);
				});
				Press(fc, "Cafe", "button5");
				DataRow[] legs = FCast(f).Select("Type=2", "Amount");
				Assert.Equal(2, legs.Length);
				Assert.Equal(-40m, (decimal)legs[0]["Amount"]);
				// The amount typed before Transfer was chosen reaches the other leg too (same currency).
				Assert.Equal(40m, (decimal)legs[1]["Amount"]);
				Assert.Equal(legs[1]["ID"], legs[0]["TheOther"]);
				Assert.Equal(legs[0]["ID"], legs[1]["TheOther"]);
				Assert.Equal("(40.00)", Line(fc, "Transfer to Savings").SubItems[3].Text);
				// Hide greys both legs and leaves them out of the balance.
				Press(fc, "Transfer to Savings", "button3");
				Assert.Equal(Color.Silver, Line(fc, "Transfer to Savings").ForeColor);
				Assert.Equal(2, FCast(f).Select("Type=2 AND State=1").Length);
				Assert.Equal("620.00", Ending(fc));
				Press(fc, "Transfer to Savings", "button3");
				// Delete removes both legs.
				Ui.Reply(DialogResult.Yes);
				Press(fc, "Transfer to Savings", "button2");
				Assert.Empty(FCast(f).Select("Type=2"));
				Assert.Equal("620.00", Ending(fc));
				// A posted row stays hidden, then deleted, through the redraw.
				Press(fc, "Market", "button3");
				Assert.Equal(Color.Silver, Line(fc, "Market").ForeColor);
				Assert.Equal("650.00", Ending(fc));
				Ui.Reply(DialogResult.Yes);
				Press(fc, "Market", "button2");
				Assert.Null(Line(fc, "Market"));
				Assert.Equal("650.00", Ending(fc));
				// A split item saved as it is stays a split and adds no category.
				Ui.Answer<ScheduleDiag>(d => Ui.Ok(d));
				Press(fc, "Landlord", "button5");
				Assert.Empty(Ui.Unanswered);
				Assert.Equal(-5, FCast(f).Select("DumPayee='Landlord'")[0]["SubID"]);
				Assert.Single(f.dataSet1.Tables["Category"].Rows);
				// A posted transfer saved as a withdrawal leaves no leg in Savings.
				Ui.Answer<ScheduleDiag>(d =>
				{
					Ui.Field<RadioButton>(d, "radioButton1").Checked = true;
					Ui.Field<ComboBox>(d, "comboBox1").Text = "Food";
					Ui.Ok(d);
				});
				Press(fc, "Transfer To: Savings", "button5");
				Assert.Empty(Ui.Unanswered);
				Assert.Empty(FCast(f).Select("Payee='Transfer From: Checking'"));
				fc.Close();
			});
		}

		[Fact]
		public void ScheduleTransferBetweenCurrenciesEditedFromItsReceivingLeg()
		{
			Ui.Run(() =>
			{
				// A monthly bill moves 100 dollars from Checking to Euro at 1 USD = 0.5 EUR.
				Form1 f = Ui.NewDoc();
				DataRow eur = f.dataSet1.Tables["Currency"].Select("CurrID=45")[0];
				eur["Rate"] = 0.5m; eur["Type"] = 1;
				int chk = Account(f, "Checking", 0m);
				int euro = Account(f, "Euro", 0m);
				f.dataSet1.Tables["Accounts"].Rows[1]["Currency"] = 45;
				DataRow s = f.dataSet1.Tables["Schedules"].NewRow();
				s["AccID"] = chk; s["TransAcct"] = euro; s["Date"] = DateTime.Today.AddDays(1); s["Frequency"] = 4; s["Auto"] = false; s["Type"] = 2;
				s["Num"] = ""; s["Payee"] = "Checking^Euro"; s["Amount"] = 100m; s["CAmount"] = 50m; s["State"] = 0; s["Comment"] = "";
				f.dataSet1.Tables["Schedules"].Rows.Add(s);
				Forecast fc = Open(f);
				Ui.Field<ComboBox>(fc, "comboBox1").SelectedIndex = 3;
				Assert.Equal("50.00", Line(fc, "Transfer from Checking").SubItems[3].Text);
				// Saved unchanged from the Euro leg, the transfer keeps both amounts.
				Ui.Answer<ScheduleDiag>(d => Ui.Ok(d));
				Press(fc, "Transfer from Checking", "button5");
				Assert.Empty(Ui.Unanswered);
				Assert.Equal(-100m, (decimal)FCast(f).Select("AccID=" + chk)[0]["Amount"]);
				Assert.Equal(50m, (decimal)FCast(f).Select("AccID=" + euro)[0]["Amount"]);
				fc.Close();
			});
		}

		[Fact]
		public void BudgetItemEditedAndSourcesCustomised()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				Forecast fc = Open(f);
				Ui.Answer<ForeBudEdit>(d =>
				{
					Ui.Field<TextBox>(d, "textBox1").Text = "80";
					Ui.Ok(d);
				});
				Press(fc, "Budget item: Food", "button5");
				Assert.Equal("(80.00)", Line(fc, "Budget item: Food").SubItems[3].Text);
				Assert.Equal("590.00", Ending(fc));
				// A payee with a plus sign, and a row with no subcategory, make the same trend.
				DataRow[] bakery = f.dataSet1.Tables["Transactions"].Select("Payee='Bakery'");
				foreach (DataRow r in bakery)
					r["Payee"] = "Bread+Co";
				bakery[0]["SubID"] = DBNull.Value;
				// Trends instead of budgets, no schedules: the bakery's -60 over 30 days gives -60 a month.
				Ui.Answer<ForcCustom>(d =>
				{
					d.checkBox1.Checked = false;
					d.radioButton2.Checked = true;
					Ui.Ok(d);
				});
				Ui.Field<Button>(fc, "button4").PerformClick();
				Assert.False(f.WithSch);
				Assert.False(f.WithBud);
				Assert.True(f.WithTrend);
				Assert.Null(Line(fc, "Landlord"));
				Assert.Null(Line(fc, "Budget item"));
				Assert.Equal("(60.00)", Line(fc, "Trended Item: Food").SubItems[3].Text);
				Assert.Equal("Bread+Co", FCast(f).Select("Type=4")[0]["DumPayee"]);
				Assert.Equal("810.00", Ending(fc));
				fc.Close();
			});
		}
	}
}
