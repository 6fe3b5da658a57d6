/*
 * Drives the Portfolio window against a small document built by Open: two investment accounts in
 * different currencies, three holdings, one buy with its cash leg, and a price history. Open
 * writes rows straight into the data set, accepts them, recomputes balances and opens View >
 * Portfolio. Each test then picks a row through Pick and clicks a button. Replies to the dialogs
 * that button opens are queued beforehand through Ui.Answer or Ui.Reply. Ui.Messages and
 * Ui.Unanswered then show which messages appeared and whether any queued answer was never used.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using finance;
using GlacialComponents.Controls;
using Xunit;

namespace Finance.Tests
{
	public class PortfolioTests
	{
		/// <summary>
		/// Two investment accounts: "Broker USD" (cash 500, MSFT stock bought 10 at 25 with its cash leg,
		/// priced 28 then 30; VFIAX fund 4 at 100) and "Broker EUR" (SAP stock 5 at 20, EUR at 2 USD).
		/// Opens View > Portfolio.
		/// </summary>
		static Portfolio Open(out Form1 main)
		{
			main = Ui.NewDoc();
			DataSet ds = main.dataSet1;
			DataRow eur = ds.Tables["Currency"].Select("Code='EUR'")[0];
			// EUR is set to rate 2, so every EUR amount counts double in totals given in the base
			// currency.
			eur["Rate"] = 2m;
			eur["Type"] = 0;
			// Broker USD uses the base currency row at main.BaseIndex, while Broker EUR starts
			// with no cash.
			int usd = Acc(ds, "Broker USD", ds.Tables["Currency"].Rows[main.BaseIndex], 500m), eu = Acc(ds, "Broker EUR", eur, 0m);
			int msft = Inv(ds, usd, 0, "MSFT", "Microsoft", 30m, 10);
			Inv(ds, usd, 1, "VFIAX", "Vanguard 500", 100m, 4);
			Inv(ds, eu, 0, "SAP", "SAP", 20m, 5);
			DateTime d = DateTime.Today.AddDays(-2);
			// The row is added from values for its first columns: a null id, the account and the
			// date. The remaining fields are set afterwards.
			DataRow cash = ds.Tables["Transactions"].Rows.Add(null, usd, d);
			cash["Amount"] = -250m; cash["Payee"] = "Buy Microsoft"; cash["Type"] = 0; cash["Flag"] = 9; cash["State"] = 0;
			DataRow it = ds.Tables["InvTrans"].NewRow();
			it["AccID"] = usd; it["InvID"] = msft; it["Date"] = d; it["Activity"] = 0; it["Qty"] = 10;
			// LinkID ties the buy to its cash leg, which later tests expect to vanish with the
			// holding.
			it["Price"] = 25m; it["Amount"] = 250m; it["LinkID"] = cash["TransID"];
			ds.Tables["InvTrans"].Rows.Add(it);
			Price(ds, msft, d, 25m);
			Price(ds, msft, d.AddDays(1), 28m);
			Price(ds, msft, d.AddDays(2), 30m);
			// Changes are accepted before the balances are computed.
			ds.AcceptChanges();
			main.UpdateBalance(usd, 0);
			main.UpdateBalance(eu, 0);
			// Broker USD cash is 500 - 250 = 250, and its value is 250 + 10 × 30 + 4 × 100 = 950.
			InvRegister.UpdateBal(usd);
			InvRegister.UpdateBal(eu);
			Ui.Field<MenuItem>(main, "menuPortfolio").PerformClick();
			return (Portfolio)Array.Find(main.MdiChildren, f => f is Portfolio);
		}

		static int Acc(DataSet ds, string name, DataRow curr, decimal start)
		{
			DataRow r = ds.Tables["Accounts"].NewRow();
			r["Name"] = name; r["Type"] = 3; r["StartBalance"] = start; r["Currency"] = curr["CurrID"];
			// CIndex is the position of the currency row within the Currency table, not its
			// CurrID.
			r["CIndex"] = ds.Tables["Currency"].Rows.IndexOf(curr); r["Code"] = curr["Code"];
			ds.Tables["Accounts"].Rows.Add(r);
			return (int)r["AccID"];
		}

		static int Inv(DataSet ds, int acc, int type, string sym, string name, decimal price, int qty)
		{
			DataRow r = ds.Tables["Investments"].NewRow();
			// Price is the holding's current price. Type 0 lists under Stocks and type 1 under
			// Mutual Fund in the by-type view.
			r["AccID"] = acc; r["Type"] = type; r["Symbol"] = sym; r["Name"] = name; r["Price"] = price; r["Qty"] = qty;
			ds.Tables["Investments"].Rows.Add(r);
			return (int)r["InvID"];
		}

		static void Price(DataSet ds, int inv, DateTime date, decimal amount)
		{
			DataRow r = ds.Tables["PriceHistory"].NewRow();
			r["InvID"] = inv; r["Date"] = date; r["Amount"] = amount; r["Source"] = 0;
			ds.Tables["PriceHistory"].Rows.Add(r);
		}

		static GlacialList List(Portfolio p) { return Ui.Field<GlacialList>(p, "PList"); }

		/// <summary>The cells of each row, joined by "|".</summary>
		static string[] Rows(Portfolio p)
		{
			GlacialList l = List(p);
			string[] s = new string[l.Items.Count];
			for (int i = 0; i < s.Length; i++)
			{
				// Seven columns per row. MSFT's last two are 10 × 30 = 300 and 300 - 250 (its buy)
				// = 50.
				string[] c = new string[7];
				for (int j = 0; j < 7; j++) c[j] = l.Items[i].SubItems[j].Text;
				s[i] = string.Join("|", c);
			}
			return s;
		}

		/// <summary>Clicks and selects the holding row with this symbol.</summary>
		static GLItem Pick(Portfolio p, string symbol)
		{
			foreach (GLItem i in List(p).Items)
				i.Selected = i.Text == symbol;
			GLItem item = null;
			foreach (GLItem i in List(p).Items)
				if (i.Text == symbol) item = i;
			// The matching row is also stored in the private _current field; if no row matches,
			// null is stored.
			typeof(Portfolio).GetField("_current", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, item);
			return item;
		}

		static void Click(Portfolio p, string button)
		{
			Ui.Field<Button>(p, button).PerformClick();
		}

		[Fact]
		public void GroupedByAccountAndByTypeWithTotalsInBaseCurrency()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				Assert.Same(main, p.MdiParent);
				Assert.Equal(FormWindowState.Maximized, p.WindowState);
				// Broker EUR's subtotal stays in euros (5 × 20 = 100.00), but the grand total
				// converts it: 100 × 2 + 700 = 900 and 100 × 2 + 450 = 650.
				Assert.Equal(new[] {
					"||||||", "|Broker EUR|||||",
					"SAP|SAP|20.00|0.000|5|100.00|100.00",
					"|Sub Total:||||100.00|100.00",
					"||||||", "|Broker USD|||||",
					"MSFT|Microsoft|30.00|2.000|10|300.00|50.00",
					"VFIAX|Vanguard 500|100.00|0.000|4|400.00|400.00",
					"|Sub Total:||||700.00|450.00",
					"||||||", "|Grand Total:||||900.00 USD|650.00 USD" }, Rows(p));

				// Index 1 groups by type. Both subtotals are then in USD: Stocks 300 + 200 = 500
				// and 50 + 200 = 250.
				Ui.Field<ComboBox>(p, "comboBox1").SelectedIndex = 1;
				Assert.Equal(new[] {
					"||||||", "|Stocks|||||",
					"MSFT|Microsoft|30.00|2.000|10|300.00|50.00",
					"SAP|SAP|20.00|0.000|5|100.00|100.00",
					"|Sub Total:||||500.00 USD|250.00 USD",
					"||||||", "|Mutual Fund|||||",
					"VFIAX|Vanguard 500|100.00|0.000|4|400.00|400.00",
					"|Sub Total:||||400.00 USD|400.00 USD",
					"||||||", "|Grand Total:||||900.00 USD|650.00 USD" }, Rows(p));
			});
		}

		[Fact]
		public void DeleteRemovesTheCashLegAndRecomputesTheValue()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				DataSet ds = main.dataSet1;
				DataRow acc = ds.Tables["Accounts"].Select("Name='Broker USD'")[0];
				// 250 cash + 300 MSFT + 400 VFIAX.
				Assert.Equal(250m + 300m + 400m, (decimal)acc["Value"]);

				Pick(p, "MSFT");
				Ui.Reply(DialogResult.Yes);
				// button7 deletes the picked holding once the confirmation is answered Yes.
				Click(p, "button7");
				Assert.Empty(ds.Tables["Investments"].Select("Symbol='MSFT'"));
				Assert.Equal(0, ds.Tables["InvTrans"].Rows.Count);
				// The Flag 9 cash leg is gone with its amount, so the cash register cannot trip on it.
				Assert.Empty(ds.Tables["Transactions"].Select("Flag=9"));
				Assert.Empty(ds.Tables["PriceHistory"].Select("Amount=25"));
				Assert.Equal(500m, (decimal)acc["EndBalance"]);
				// Without the -250 leg, cash returns to 500 and the value loses MSFT's 300: 500 +
				// 400.
				Assert.Equal(500m + 400m, (decimal)acc["Value"]);
				Assert.DoesNotContain(Rows(p), r => r.StartsWith("MSFT|"));

				// A header row is no holding: nothing is asked and nothing goes.
				foreach (GLItem i in List(p).Items) i.Selected = i.SubItems[1].Text == "Broker USD";
				Click(p, "button7");
				Assert.Equal("No investment has been selected!", Ui.Messages[Ui.Messages.Count - 1]);
				// VFIAX and SAP remain.
				Assert.Equal(2, ds.Tables["Investments"].Rows.Count);
			});
		}

		[Fact]
		public void PriceHistoryByDate()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				Pick(p, "MSFT");
				string[] seen = null;
				Ui.Answer<History>(h =>
				{
					Assert.Equal("Price History - Microsoft", h.Text);
					seen = new string[h.listView1.Items.Count];
					for (int i = 0; i < seen.Length; i++)
						seen[i] = h.listView1.Items[i].Text + " " + h.listView1.Items[i].SubItems[1].Text;
					Ui.Ok(h);
				});
				Click(p, "button3");
				DateTime d = DateTime.Today;
				Assert.Equal(new[] {
					d.AddDays(-2).ToShortDateString() + " 25.00",
					d.AddDays(-1).ToShortDateString() + " 28.00",
					d.ToShortDateString() + " 30.00" }, seen);
			});
		}

		[Fact]
		public void RegisterOpensForTheClickedHolding()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				DataRow inv = main.dataSet1.Tables["Investments"].Select("Symbol='VFIAX'")[0];
				Pick(p, "VFIAX");
				// button4 opens the investment register filtered to the holding: Specific gets its
				// InvID.
				Click(p, "button4");
				InvRegister r = main.ireg;
				Assert.NotNull(r);
				Assert.Same(main, r.MdiParent);
				Assert.Equal((int)inv["AccID"], r.CurrentAcct);
				Assert.Equal((int)inv["InvID"], r.Specific);
				Assert.Equal("Broker USD", r.theAcctName);
				// VFIAX has no investment transactions, so its register list is empty.
				Assert.Equal(0, Ui.Field<GlacialList>(r, "listView1").Items.Count);

				// The same window is reused for the next holding, and lists its transactions only.
				Pick(p, "MSFT");
				Click(p, "button4");
				Assert.Same(r, main.ireg);
				// MSFT has one, its buy.
				Assert.Equal(1, Ui.Field<GlacialList>(r, "listView1").Items.Count);
			});
		}

		[Fact]
		public void NewNeedsAnInvestmentAccount()
		{
			Ui.Run(() =>
			{
				Form1 main = Ui.NewDoc();
				// A new document has no accounts, so New in the Portfolio is refused before any
				// dialog opens.
				Ui.Field<MenuItem>(main, "menuPortfolio").PerformClick();
				Portfolio p = (Portfolio)Array.Find(main.MdiChildren, f => f is Portfolio);
				Click(p, "button1");
				Assert.Equal(new[] { "No investment accounts available!" }, Ui.Messages.ToArray());
				Assert.Empty(Ui.Unanswered);
			});
		}
			[Fact]
		public void NewAndEditInvestment()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				Ui.Answer<Stock>(s =>
				{
					// The symbol is typed in lower case and listed upper case as INTC.
					s.textBox1.Text = "Intel"; s.textBox2.Text = "intc"; s.comboBox1.SelectedIndex = 2;
					s.comboBox2.SelectedIndex = s.comboBox2.Items.IndexOf("Broker USD");
					Ui.Ok(s);
				});
				Click(p, "button1");
				Assert.Contains("INTC|Intel|0.00|0.000|0|0.00|0.00", Rows(p));
				Assert.Equal("Broker USD", main.dataSet1.Tables["Accounts"].Select("AccID=" + main.dataSet1.Tables["Investments"].Select("Symbol='INTC'")[0]["AccID"])[0]["Name"]);

				Pick(p, "INTC");
				string name = null;
				Ui.Answer<Stock>(s => { name = s.textBox1.Text; s.textBox1.Text = "Intel Corp"; s.comboBox1.SelectedIndex = 0; Ui.Ok(s); });
				Click(p, "button2");
				Assert.Equal("Intel", name);
				Ui.Field<ComboBox>(p, "comboBox1").SelectedIndex = 1;
				string[] rows = Rows(p);
				int i = Array.IndexOf(rows, "INTC|Intel Corp|0.00|0.000|0|0.00|0.00");
				// After the edit to type 0, the by-type view lists Intel Corp between the Stocks
				// and Mutual Fund headers.
				Assert.True(i > 0 && Array.IndexOf(rows, "|Stocks|||||") < i && i < Array.IndexOf(rows, "|Mutual Fund|||||"));
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void PriceEnteredByHand()
		{
			Ui.Run(() =>
			{
				Form1 main;
				Portfolio p = Open(out main);
				main.Modified = false;
				// No holding selected: the investment must be picked, and the price must be a number.
				FUpdatePrice f = new FUpdatePrice();
				f.Show();
				Assert.Equal(-1, f.comboBox1.SelectedIndex);
				f.textBox1.Text = "22.50";
				Ui.Ok(f);
				f.comboBox1.SelectedIndex = f.comboBox1.Items.IndexOf("SAP (SAP)");
				f.textBox1.Text = "22,5x";
				Ui.Ok(f);
				f.Close();
				// Both OKs are refused with one message each, and the document stays unmodified.
				Assert.Equal(new[] { "No investment has been selected!", "Invalid number" }, Ui.Messages.ToArray());
				Assert.False(main.Modified);

				Pick(p, "SAP");
				string chosen = null;
				// button5 first shows DownP; OK with its default choice leads to the price dialog,
				// which comes up with SAP already chosen.
				Ui.Answer<DownP>(d => Ui.Ok(d));
				Ui.Answer<FUpdatePrice>(u =>
				{
					chosen = u.comboBox1.Text;
					u.textBox1.Text = "22.50";
					u.dateTimePicker1.Value = DateTime.Today.AddDays(-1);
					Ui.Ok(u);
				});
				Click(p, "button5");
				Assert.Equal("SAP (SAP)", chosen);
				// 22.50 × 5 = 112.50. The change column stays 0.000, and the value minus cost
				// equals the value because SAP has no buy.
				Assert.Contains("SAP|SAP|22.50|0.000|5|112.50|112.50", Rows(p));
				DataRow h = main.dataSet1.Tables["PriceHistory"].Select("Amount=22.50")[0];
				Assert.Equal(DateTime.Today.AddDays(-1), (DateTime)h["Date"]);
				// Broker EUR has no cash, so its value is just the holding, 112.50, counted in the
				// account's own euros.
				Assert.Equal(112.50m, (decimal)main.dataSet1.Tables["Accounts"].Select("Name='Broker EUR'")[0]["Value"]);
				Assert.True(main.Modified);

				Assert.Empty(Ui.Unanswered);
			});
		}

		/// <summary>Closes the downloader once it has run the download on being shown.</summary>
		static void Fetch(Downloader d)
		{
			// first being false means the downloader has already run its download when shown.
			Assert.False(d.first);
			Ui.Field<Button>(d, "closeButton").PerformClick();
		}

		[Fact]
		public void PricesDownloadedWithReport()
		{
			// Ui.QuoteServer starts a separate process that answers with one quote line for MSFT;
			// the finally block kills it even when the test fails.
			System.Diagnostics.Process server = Ui.QuoteServer("\"MSFT\",\"1/15/2010\",30.10\n");
			try
			{
				Ui.Run(() =>
				{
					Form1 main;
					Portfolio p = Open(out main);
					string[] offered = null, report = null;
					string title = null;
					// radioButton2 chooses the download instead of entering a price by hand.
					Ui.Answer<DownP>(d => { Ui.Field<RadioButton>(d, "radioButton2").Checked = true; Ui.Ok(d); });
					Ui.Answer<AccSel>(a =>
					{
						title = a.Text;
						offered = new string[a.checkedListBox1.Items.Count];
						for (int i = 0; i < offered.Length; i++)
							offered[i] = a.checkedListBox1.Items[i] + (a.checkedListBox1.GetItemChecked(i) ? " +" : "");
						// Item 2, VFIAX, is unticked, leaving MSFT and SAP to be fetched.
						a.checkedListBox1.SetItemChecked(2, false);
						Ui.Ok(a);
					});
					Ui.Answer<Downloader>(Fetch);
					Ui.Answer<DReport>(r =>
					{
						report = new string[r.rep1.Items.Count];
						for (int i = 0; i < report.Length; i++)
							report[i] = r.rep1.Items[i].Text + " " + r.rep1.Items[i].SubItems[1].Text;
						Ui.Ok(r);
					});
					Click(p, "button5");
					Assert.Equal("Select Investments to Download", title);
					Assert.Equal(new[] { "Microsoft (MSFT) +", "SAP (SAP) +", "Vanguard 500 (VFIAX) +" }, offered);
					Assert.Empty(Ui.Messages);
					// SAP is unknown to the service, VFIAX was not ticked.
					Assert.Equal(new[] { "Microsoft 30.10" }, report);
					string m = Array.Find(Rows(p), r => r.StartsWith("MSFT|"));
					Assert.StartsWith("MSFT|Microsoft|30.10|", m);
					// 10 × 30.10 = 301.00, and 301 - 250 = 51.00.
					Assert.EndsWith("|10|301.00|51.00", m);
					Assert.Equal(20m, (decimal)main.dataSet1.Tables["Investments"].Select("Symbol='SAP'")[0]["Price"]);
					Assert.Equal(100m, (decimal)main.dataSet1.Tables["Investments"].Select("Symbol='VFIAX'")[0]["Price"]);

					// Nothing the service knows: no report, a message.
					Ui.Answer<DownP>(d => { Ui.Field<RadioButton>(d, "radioButton2").Checked = true; Ui.Ok(d); });
					// Only SAP stays ticked, and the server knows no quote for it.
					Ui.Answer<AccSel>(a => { a.checkedListBox1.SetItemChecked(0, false); a.checkedListBox1.SetItemChecked(2, false); Ui.Ok(a); });
					Ui.Answer<Downloader>(Fetch);
					Click(p, "button5");
					Assert.Equal(new[] { "No item updated!" }, Ui.Messages.ToArray());
					Assert.Empty(Ui.Unanswered);
				});
			}
			finally
			{
				server.Kill();
			}
		}
	}
}
