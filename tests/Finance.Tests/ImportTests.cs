/*
 * Exports accounts from one document and imports them into another, comparing the imported data
 * with the original. The helpers build rows directly in the data set of whichever document
 * Form1.FMain points to. Each test runs inside Ui.Run and starts with Ui.NewDoc, so the helpers
 * write into a fresh file. A typical test fills an account, calls parser.Export into a temp file,
 * opens a second document and calls Form1.FMain.Import on a new account. It then checks rows,
 * transfer links, categories and balances, and checks that Ui.Messages (the dialog text collected
 * by Ui) stays empty or holds the expected refusal.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using GlacialComponents.Controls;
using finance;
using Xunit;

namespace Finance.Tests
{
	public class ImportTests
	{
		static string Temp(string ext)
		{
			// The Guid in "N" format gives 32 hex digits with no hyphens, so every call names a
			// new file and tests never share one.
			return Path.Combine(Path.GetTempPath(), "ralnoria-" + Guid.NewGuid().ToString("N") + ext);
		}

		static DataTable Table(string name)
		{
			// The table is looked up on each call, not cached, so after Ui.NewDoc the helpers
			// reach the new document's tables rather than the old ones.
			return Form1.FMain.dataSet1.Tables[name];
		}

		static int Acc(string name, int type, decimal start)
		{
			// All three balances start equal to the start value, and the AccID is read back after
			// Rows.Add, where the table has filled it in.
			DataRow r = Table("Accounts").NewRow();
			r["Name"] = name; r["Type"] = type; r["Currency"] = 140; r["CIndex"] = 139; r["Code"] = "USD";
			r["StartBalance"] = start; r["CurrBalance"] = start; r["EndBalance"] = start;
			Table("Accounts").Rows.Add(r);
			return (int)r["AccID"];
		}

		static DataRow Trans(int acc, int day, decimal amount, string payee, int type, int state)
		{
			DataRow r = Table("Transactions").NewRow();
			r["AccID"] = acc; r["Date"] = new DateTime(2024, 3, day); r["Amount"] = amount; r["Payee"] = payee;
			// Num and Comment come from the day, so day 1 gives Num "101" and Comment "memo 1",
			// the values the first test expects back after import.
			r["Type"] = type; r["State"] = state; r["Num"] = "10" + day; r["Comment"] = "memo " + day;
			Table("Transactions").Rows.Add(r);
			return r;
		}

		static void Link(DataRow from, DataRow to)
		{
			// Each half stores the other's account and TransID, so both sides must already be
			// added to the table, and so have ids, before they are linked.
			from["TransAcct"] = to["AccID"]; to["TransAcct"] = from["AccID"];
			from["TransLink"] = to["TransID"]; to["TransLink"] = from["TransID"];
		}

		static DataRow[] Rows(int acc)
		{
			return Table("Transactions").Select("AccID=" + acc, "Date ASC");
		}

		static decimal End(int acc)
		{
			// Indexing [0] assumes the account exists; a missing AccID throws instead of returning
			// zero.
			return (decimal)Table("Accounts").Select("AccID=" + acc)[0]["EndBalance"];
		}

		[Fact]
		public void BankAccountExportedAndImportedIntoAnotherFile()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int chk = Acc("Checking", 0, 100m), sav = Acc("Savings", 0, 0m);
				int cat = 0, sub = 0, food = 0, fsub = 0;
				// InsertCategory returns the category and subcategory ids through ref, so
				// "Utilities:Power" fills both and "Food" leaves only a category.
				TransDiag.InsertCategory(ref cat, ref sub, "Utilities:Power", 0);
				TransDiag.InsertCategory(ref food, ref fsub, "Food", 0);
				DataRow pay = Trans(chk, 1, -40m, "Power Co", 0, 1);
				pay["CatID"] = cat; pay["SubID"] = sub;
				DataRow split = Trans(chk, 2, -30m, "Market", 0, 2);
				// The test marks the row whose lines live in SplitTable with SubID -5, and expects
				// -5 back after import.
				split["SubID"] = -5;
				// Each line is TransID, CatID, SubID, an empty field, description and amount; -10
				// and -20 add up to the row's -30.
				foreach (object[] l in new object[][] { new object[] { food, fsub, "bread", -10m }, new object[] { cat, sub, "fee", -20m } })
					Table("SplitTable").Rows.Add(split["TransID"], l[0], l[1], "", l[2], l[3]);
				// Type 2 is the outgoing half and type 3 the incoming one, in both directions
				// between the two accounts.
				Link(Trans(chk, 3, -25m, "Transfer To: Savings", 2, 0), Trans(sav, 3, 25m, "Transfer From: Checking", 3, 0));
				Link(Trans(sav, 4, -5m, "Transfer To: Checking", 2, 0), Trans(chk, 4, 5m, "Transfer From: Savings", 3, 0));
				// Checking: 100 - 40 - 30 - 25 + 5 = 10, the value asserted next.
				Form1.FMain.UpdateBalance(chk, 0); Form1.FMain.UpdateBalance(sav, 0);
				Assert.Equal(10m, End(chk));
				string file = Temp(".qif");
				new parser().Export(chk, file);
				// Both halves of a transfer name the other account.
				Assert.Equal(2, Array.FindAll(File.ReadAllLines(file), s => s == "L[Savings]").Length);
				File.AppendAllText(file, Environment.NewLine);	// a trailing blank line, as an editor may leave

				Ui.NewDoc();
				// The target account is named "Main", but "Savings" exists again, so the transfer
				// lines written as [Savings] find the other account by name.
				int chk2 = Acc("Main", 0, 0m), sav2 = Acc("Savings", 0, 0m);
				Assert.True(Form1.FMain.Import(file, chk2));
				Assert.Empty(Ui.Messages);
				DataRow[] rows = Rows(chk2);
				// Rows(chk2) sorts by date, so the four amounts come back in day order: days 1 to
				// 4.
				Assert.Equal(new decimal[] { -40m, -30m, -25m, 5m }, Array.ConvertAll(rows, r => (decimal)r["Amount"]));
				Assert.Equal(new int[] { 1, 2, 0, 0 }, Array.ConvertAll(rows, r => (int)r["State"]));
				Assert.Equal("Power Co", rows[0]["Payee"]);
				Assert.Equal("101", rows[0]["Num"]);
				Assert.Equal("memo 1", rows[0]["Comment"]);
				Assert.Equal("Utilities:Power", parser.GetCatName((int)rows[0]["CatID"], (int)rows[0]["SubID"]));
				Assert.Equal(-5, rows[1]["SubID"]);
				DataRow[] lines = Table("SplitTable").Select("TransID=" + rows[1]["TransID"]);
				Assert.Equal("Food|bread|-10,Utilities:Power|fee|-20", string.Join(",", Array.ConvertAll(lines,
					s => parser.GetCatName((int)s["CatID"], (int)s["SubID"]) + "|" + s["Description"] + "|" + ((decimal)s["Amount"]).ToString("0"))));
				DataRow[] other = Rows(sav2);
				// Types come back as 0, 0, 2, 3: the two plain rows, then the outgoing and
				// incoming transfer halves.
				Assert.Equal(new int[] { 0, 0, 2, 3 }, Array.ConvertAll(rows, r => (int)r["Type"]));
				Assert.Equal(new int[] { 3, 2 }, Array.ConvertAll(other, r => (int)r["Type"]));
				Assert.Equal(new decimal[] { 25m, -5m }, Array.ConvertAll(other, r => (decimal)r["Amount"]));
				// The import links in both directions: Savings' row 0 is the other half of Main's
				// row 2, and Main's row 3 of Savings' row 1.
				Assert.Equal(other[0]["TransID"], rows[2]["TransLink"]);
				Assert.Equal(rows[3]["TransID"], other[1]["TransLink"]);
				Assert.Equal(sav2, rows[3]["TransAcct"]);
				// A category met again is found, not added twice.
				Assert.Equal(2, Table("Category").Rows.Count);
				// Category holds Utilities and Food, and Subcats only Power, the one subcategory
				// used.
				Assert.Equal(1, Table("Subcats").Rows.Count);
				Assert.Equal(10m, End(chk2));
				// Savings receives both other halves: 0 + 25 - 5 = 20.
				Assert.Equal(20m, End(sav2));
			});
		}

		// An investment account as text: its investments, investment transactions, cash rows and balances.
		static string Holdings(int acc)
		{
			// Builds a text snapshot of the account. For each investment transaction it also
			// counts the Transactions rows that match its LinkID.
			string s = "";
			foreach (DataRow r in Table("Investments").Select("AccID=" + acc))
				s += r["Symbol"] + " " + r["Qty"] + " " + r["Price"] + "\n";
			foreach (DataRow r in Table("InvTrans").Select("AccID=" + acc, "Date ASC"))
				s += string.Join(" ", r["Date"], r["Activity"], r["Qty"], r["Price"], r["Commission"], r["Amount"], r["Comment"], r["LinkAcct"],
					Table("Transactions").Select("TransID=" + r["LinkID"]).Length) + "\n";
			foreach (DataRow r in Rows(acc))
				s += string.Join(" ", r["Date"], r["Amount"], r["Payee"], r["Flag"], r["Type"], r["Comment"]) + "\n";
			DataRow a = Table("Accounts").Select("AccID=" + acc)[0];
			return s + a["EndBalance"] + " " + a["Value"];
		}

		[Fact]
		public void InvestmentAccountExportedAndImportedIntoAnotherFile()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int brk = Acc("Broker", 3, 1000m);
				// The first value is null, leaving the key to the table.
				Table("Investments").Rows.Add(null, brk, 0, "ACM", "Acme", 0m, 0);
				Trans(brk, 1, 50m, "Deposit", 1, 0);
				// Buy 10 at 20.00 + 5.00, sell 4 at 25.00 - 5.00, a dividend of 12.00, each through the dialog's OK.
				foreach (string[] e in new[] { new[] { "0", "10", "20", "5" }, new[] { "1", "4", "25", "5" }, new[] { "2", "", "", "12" } })
				{
					StockTrans st = new StockTrans();
					st.AccID = brk;
					st.Show();
					st.comboBox2.SelectedIndex = int.Parse(e[0]);
					st.dateTimePicker1.Value = new DateTime(2024, 3, 2 + int.Parse(e[0]));
					// With no quantity, only the total box (textBox4) is filled in, as for a
					// dividend.
					if (e[1] != "") { st.textBox1.Text = e[1]; st.textBox2.Text = e[2]; st.textBox3.Text = e[3]; }
					else st.textBox4.Text = e[3];
					st.textBox5.Text = "note " + e[0];
					Ui.Ok(st);
					st.Close();
				}
				string before = Holdings(brk);
				// Cash: 1000 + 50 - 205 + 95 + 12 = 952. Value: 952 + 6 shares at the last price
				// 25 = 1102.
				Assert.EndsWith("\n952 1102", before);
				string file = Temp(".qif");
				new parser().Export(brk, file);

				// Into a file whose account holds the investment (found by its symbol), and into one that has none.
				Ui.NewDoc();
				// brk2 already holds ACM, while empty has no investment, so the second import must
				// create one.
				int brk2 = Acc("Broker", 3, 0m), empty = Acc("Other", 3, 0m);
				Table("Investments").Rows.Add(null, brk2, 0, "ACM", "Acme", 0m, 0);
				Assert.True(Form1.FMain.Import(file, brk2));
				Assert.True(Form1.FMain.Import(file, empty));
				Assert.Empty(Ui.Messages);
				Assert.Equal(before, Holdings(brk2));
				// The created investment takes the symbol as its name, and ends with 10 - 4 = 6
				// shares.
				Assert.Single(Table("Investments").Select("AccID=" + empty + " AND Name='ACM' AND Symbol='ACM' AND Qty=6"));
				Assert.Equal(1102m, (decimal)Table("Accounts").Select("AccID=" + empty)[0]["Value"]);
			});
		}

		[Fact]
		public void LiabilityAccountRoundTrips()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				// A liability starts negative; the payment of 50 brings it to -450, and the
				// imported copy must reach the same end balance.
				int loan = Acc("Loan", 4, -500m);
				Trans(loan, 5, 50m, "Bank", 1, 0);
				string file = Temp(".qif");
				new parser().Export(loan, file);
				Assert.Equal("!Type:Oth L", File.ReadAllLines(file)[0]);
				int loan2 = Acc("Loan 2", 4, 0m);
				Assert.True(Form1.FMain.Import(file, loan2));
				Assert.Single(Rows(loan2));
				Assert.Equal(-450m, End(loan2));
			});
		}

		[Fact]
		public void OfxStatementImported()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int chk = Acc("Checking", 0, 10m);
				string file = Temp(".ofx");
				// The first DTPOSTED carries a time part and the second does not; both must come
				// back as plain dates.
				string ofx = "<?xml version=\"1.0\"?><OFX><BANKMSGSRSV1><STMTTRNRS><STMTRS><BANKTRANLIST>"
					+ "<STMTTRN><TRNTYPE>DEBIT</TRNTYPE><DTPOSTED>20240115120000</DTPOSTED><TRNAMT>-12.50</TRNAMT><CHECKNUM>77</CHECKNUM><NAME>Cafe</NAME><MEMO>lunch</MEMO></STMTTRN>"
					+ "<STMTTRN><TRNTYPE>CREDIT</TRNTYPE><DTPOSTED>20240116</DTPOSTED><TRNAMT>100.00</TRNAMT><NAME>Employer</NAME></STMTTRN>"
					+ "</BANKTRANLIST></STMTRS></STMTTRNRS></BANKMSGSRSV1></OFX>";
				File.WriteAllText(file, ofx);
				Assert.True(Form1.FMain.Import(file, chk));
				// The same statement given as text, not as a file, is read as well.
				parser p = new parser();
				// Parsing the text fills p.list only; the table still holds just the two rows
				// added by Import.
				p.OFXParse(ofx, false);
				Assert.Equal(2, p.list.Count);
				DataRow[] rows = Rows(chk);
				Assert.Equal(2, rows.Length);
				Assert.Equal(new DateTime(2024, 1, 15), rows[0]["Date"]);
				// CHECKNUM goes to Num, NAME to Payee and MEMO to Comment; DEBIT gives type 0 and
				// CREDIT type 1.
				Assert.Equal("Cafe|77|lunch|0", rows[0]["Payee"] + "|" + rows[0]["Num"] + "|" + rows[0]["Comment"] + "|" + rows[0]["Type"]);
				Assert.Equal(1, rows[1]["Type"]);
				// 10 - 12.50 + 100 = 97.5.
				Assert.Equal(97.5m, End(chk));
			});
		}

		[Fact]
		public void MalformedFilesAreRefusedAndChangeNothing()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int chk = Acc("Checking", 0, 10m);
				string bad = Temp(".qif"), broken = Temp(".qif"), ofx = Temp(".ofx"), amount = Temp(".ofx");
				// The inputs are an unknown QIF type, a bad amount after a good record, OFX with
				// an unclosed STMTTRN, and OFX with a non-numeric amount.
				File.WriteAllLines(bad, new[] { "!Type:Bogus", "D1/1/2024", "T5", "^" });
				File.WriteAllLines(broken, new[] { "!Type:Bank", "POpening Balance", "T99", "^", "Tlots", "^" });
				File.WriteAllText(ofx, "<OFX><STMTTRN><TRNAMT>5</TRNAMT></OFX>");
				File.WriteAllText(amount, "<OFX><STMTTRN><TRNAMT>lots</TRNAMT></STMTTRN></OFX>");
				foreach (string f in new[] { bad, broken, ofx, amount })
					Assert.False(Form1.FMain.Import(f, chk));
				// Each refusal shows exactly one message. The valid Opening Balance record in the
				// second file leaves no trace, because StartBalance stays 10 and no rows are
				// added.
				Assert.Equal(4, Ui.Messages.Count);
				Assert.Equal("The file is not a QIF file that can be imported.", Ui.Messages[0]);
				Assert.Empty(Rows(chk));
				Assert.Equal(10m, (decimal)Table("Accounts").Select("AccID=" + chk)[0]["StartBalance"]);
			});
		}

		[Fact]
		public void ImportStopsAtTheDemoLimit()
		{
			Ui.Run(() =>
			{
				Ui.NewDoc();
				int chk = Acc("Checking", 0, 0m), sav = Acc("Savings", 0, 0m);
				// Forty rows fill the demo limit for Checking.
				for (int i = 0; i < 40; i++)
					Trans(chk, 1, 1m, "x", 1, 0);
				string file = Temp(".qif");
				File.WriteAllLines(file, new[] { "!Type:Bank", "D3/2/2024", "T2", "PA", "^", "D3/3/2024", "T3", "PB", "^", "D3/3/2024", "T-4", "L[Checking]", "^" });
				Assert.True(Form1.FMain.Import(file, chk));
				// Only the first file row gets in (40 + 2 = 42); the rest are refused with the
				// demo message.
				Assert.Equal(41, Rows(chk).Length);
				Assert.Contains("Sorry! In demo version you cannot have more than 40 transactions per account", Ui.Messages);
				Assert.Equal(42m, End(chk));
				// A transfer into a full account is refused as well.
				Assert.True(Form1.FMain.Import(file, sav));
				// In Savings, A and B are added, but the transfer is dropped because its other
				// half would go into the full Checking account.
				Assert.Equal(2, Rows(sav).Length);
				Assert.Equal(41, Rows(chk).Length);
			});
		}

		[Fact]
		public void ImportRefreshesTheOpenRegister()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int sav = Acc("Savings", 0, 10m);
				f.ShowAccounts();
				Home h = Ui.Field<Home>(f, "home");
				// The Accounts list holds the AccID in column 4; setting the private clickitem and
				// clicking button4 opens that account's register.
				foreach (GLItem i in Ui.Field<GlacialList>(h, "accview").Items)
					if (i.SubItems[4].Text == sav.ToString())
						typeof(Home).GetField("clickitem", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(h, i);
				Ui.Field<Button>(h, "button4").PerformClick();
				Assert.Equal(0, f.myreg.Transview.Items.Count);
				string file = Temp(".ofx");
				File.WriteAllText(file, "<OFX><BANKTRANLIST><STMTTRN><TRNTYPE>CREDIT</TRNTYPE><DTPOSTED>20240116</DTPOSTED><TRNAMT>100.00</TRNAMT><NAME>Employer</NAME></STMTTRN></BANKTRANLIST></OFX>");
				Assert.True(f.Import(file, sav));
				Assert.Equal(1, f.myreg.Transview.Items.Count);
				// 10 + 100 = 110.00. The open register's list and its balance label must update
				// without being reopened.
				Assert.EndsWith("Ending Balance:   110.00", Ui.Field<Label>(f.myreg, "label10").Text);
			});
		}
	}
}
