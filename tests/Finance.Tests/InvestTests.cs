using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using finance;
using GlacialComponents.Controls;
using Xunit;

namespace Finance.Tests
{
	public class InvestTests
	{
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		// An investment account with 1000.00 cash, as the Account dialog leaves it.
		static int AddInvAccount(Form1 f)
		{
			DataTable accs = f.dataSet1.Tables["Accounts"];
			DataRow r = accs.NewRow();
			r["Name"] = "Broker"; r["Type"] = 3; r["Currency"] = 140; r["CIndex"] = 139; r["Code"] = "USD";
			r["StartBalance"] = 1000m; r["CurrBalance"] = 1000m; r["EndBalance"] = 1000m; r["Value"] = 1000m;
			accs.Rows.Add(r);
			accs.AcceptChanges();
			return (int)r["AccID"];
		}

		// Opens the account's register from the Accounts window, as a double-click on its row does.
		static InvRegister OpenFromAccounts(Form1 f, int acc)
		{
			f.ShowAccounts();
			Home home = Ui.Field<Home>(f, "home");
			foreach (GLItem it in Ui.Field<GlacialList>(home, "accview").Items)
				if (it.SubItems[4].Text == acc.ToString())
					typeof(Home).GetField("clickitem", Any).SetValue(home, it);
			Ui.Field<Button>(home, "button4").PerformClick();
			return f.ireg;
		}

		static void Click(Form form, string button)
		{
			Ui.Field<Button>(form, button).PerformClick();
		}

		static void Select(InvRegister reg, int row)
		{
			Ui.Field<GlacialList>(reg, "listView1").Items[row].Selected = true;
		}

		// Answers the next StockTrans: activity, quantity, price, commission (or total), days ago.
		static void Enter(int activity, string qty, string price, string comm, int daysAgo)
		{
			Ui.Answer<StockTrans>(d =>
			{
				d.comboBox2.SelectedIndex = activity;
				d.dateTimePicker1.Value = DateTime.Today.AddDays(-daysAgo);
				if (qty != null) { d.textBox1.Text = qty; d.textBox2.Text = price; d.textBox3.Text = comm; }
				else d.textBox4.Text = comm;
				Ui.Ok(d);
			});
		}

		// Makes the investment Acme in the investment account, as the Portfolio's New Investment dialog does.
		static void AddInvestment(string symbol)
		{
			Stock s = new Stock();
			s.Show();
			s.textBox1.Text = "Acme"; s.textBox2.Text = symbol;
			Ui.Ok(s);
		}

		static decimal Acc(Form1 f, int acc, string col)
		{
			return (decimal)f.dataSet1.Tables["Accounts"].Select("AccID=" + acc)[0][col];
		}

		[Fact]
		public void BuySellDividendEnteredEditedDeleted()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = AddInvAccount(f);
				InvRegister reg = OpenFromAccounts(f, acc);
				Assert.NotNull(reg);
				Assert.Equal(-1, reg.Specific);
				DataTable inv = f.dataSet1.Tables["Investments"];
				DataTable cash = f.dataSet1.Tables["Transactions"];
				DataTable it = f.dataSet1.Tables["InvTrans"];

				// A new user makes the investment (as the Portfolio does), then buys 10 at 20.00 + 5.00.
				AddInvestment("acm");
				StockTrans st = new StockTrans();
				st.AccID = acc;
				st.Show();
				Assert.Equal("Acme", st.comboBox1.Text);
				st.dateTimePicker1.Value = DateTime.Today.AddDays(-10);
				st.textBox1.Text = "10"; st.textBox2.Text = "20"; st.textBox3.Text = "5";
				Assert.Equal("205.00", st.textBox4.Text);
				Ui.Ok(st);
				Assert.Equal(DialogResult.OK, st.DialogResult);
				st.Close();
				DataRow acme = inv.Rows[0];
				Assert.Equal(acc, (int)acme["AccID"]);
				Assert.Equal("ACM", acme["Symbol"]);
				Assert.Equal(10, (int)acme["Qty"]);
				Assert.Equal(20m, (decimal)acme["Price"]);
				DataRow buy = it.Rows[0];
				Assert.Equal(205m, (decimal)buy["Amount"]);
				DataRow leg = cash.Select("TransID=" + buy["LinkID"])[0];
				Assert.Equal(9, (int)leg["Flag"]);
				Assert.Equal(-205m, (decimal)leg["Amount"]);
				Assert.Equal(795m, Acc(f, acc, "EndBalance"));
				Assert.Equal(995m, Acc(f, acc, "Value"));

				Enter(1, "4", "25", "5", 5);	// sell 4 at 25.00 - 5.00: +95.00
				Click(reg, "button3");
				Enter(2, null, null, "12", 2);	// dividend: +12.00, no shares
				Click(reg, "button3");
				Assert.Equal(6, (int)acme["Qty"]);
				Assert.Equal(25m, (decimal)acme["Price"]);
				Assert.Equal(902m, Acc(f, acc, "EndBalance"));
				Assert.Equal(902m + 6 * 25m, Acc(f, acc, "Value"));
				Assert.Equal(3, cash.Rows.Count);

				// Edit the buy to 20 shares: same id, the cash side follows.
				f.Modified = false;
				int buyId = (int)buy["ITransID"];
				Select(reg, 0);
				Ui.Answer<StockTrans>(d => { Assert.Equal("10", d.textBox1.Text); d.textBox1.Text = "20"; Ui.Ok(d); });
				Click(reg, "button5");
				Assert.True(f.Modified);
				Assert.Equal(405m, (decimal)it.Select("ITransID=" + buyId)[0]["Amount"]);
				Assert.Equal(16, (int)acme["Qty"]);
				Assert.Equal(3, cash.Rows.Count);
				Assert.Equal(702m, Acc(f, acc, "EndBalance"));

				// Delete the sell: its cash leg and price go, the price falls back to the buy's.
				f.Modified = false;
				Select(reg, 1);
				Ui.Reply(DialogResult.Yes);
				Click(reg, "button4");
				Assert.True(f.Modified);
				Assert.Equal(2, it.Rows.Count);
				Assert.Equal(2, cash.Rows.Count);
				Assert.Equal(20, (int)acme["Qty"]);
				Assert.Equal(20m, (decimal)acme["Price"]);
				Assert.Equal(607m, Acc(f, acc, "EndBalance"));
				Assert.Equal(607m, Acc(f, acc, "CurrBalance"));
				Assert.Equal(1007m, Acc(f, acc, "Value"));

				// The cash register of the same account shows the two cash legs.
				Click(reg, "button2");
				Assert.Equal(acc, f.myreg.CurrentAcct);
				Assert.Equal(2, f.myreg.Transview.Items.Count);
				Assert.Equal("Payment", f.myreg.Transview.Columns[5].Text);
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void BuyPaidFromCashAccountExportedImportedDeleted()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int chk = AddInvAccount(f), acc = AddInvAccount(f);
				DataRow c = f.dataSet1.Tables["Accounts"].Select("AccID=" + chk)[0];
				c["Name"] = "Checking"; c["Type"] = 0;
				InvRegister reg = OpenFromAccounts(f, acc);
				AddInvestment("acm");
				Ui.Answer<StockTrans>(d => { d.textBox1.Text = "10"; d.textBox2.Text = "20"; d.comboBox3.SelectedIndex = d.comboBox3.Items.IndexOf("Checking"); Ui.Ok(d); });
				Click(reg, "button3");
				Assert.Equal(800m, Acc(f, chk, "EndBalance"));
				Assert.Equal(1000m, Acc(f, acc, "EndBalance"));
				Assert.Equal(1200m, Acc(f, acc, "Value"));
				Select(reg, 0);
				Ui.Answer<StockTrans>(d => { Assert.Equal("Checking", d.comboBox3.Text); Ui.Ok(d); });
				Click(reg, "button5");
				string file = Path.GetTempFileName(), bank = Path.GetTempFileName();
				new parser().Export(acc, file);
				new parser().Export(chk, bank);
				Assert.Contains("NBuyX", File.ReadAllLines(file));
				Assert.Contains("L|[Checking]", File.ReadAllLines(file));
				Assert.Contains("T-200.00", File.ReadAllLines(bank));

				Select(reg, 0);
				Ui.Reply(DialogResult.Yes);
				Click(reg, "button4");
				Assert.Equal(1000m, Acc(f, chk, "EndBalance"));
				Assert.Equal(1000m, Acc(f, acc, "EndBalance"));
				Assert.Equal(1000m, Acc(f, acc, "Value"));

				// Imported into the same account, the buy's cash comes out of Checking again.
				Assert.True(f.Import(file, acc));
				Assert.Equal(800m, Acc(f, chk, "EndBalance"));
				Assert.Equal(1000m, Acc(f, acc, "EndBalance"));
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void DemoLimitAndBadFiguresRefused()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = AddInvAccount(f);
				InvRegister reg = OpenFromAccounts(f, acc);
				// No investment yet, then a quantity that is not a number: nothing is saved.
				StockTrans st = new StockTrans();
				st.AccID = acc;
				st.Show();
				Ui.Ok(st);
				Assert.Contains("Please choose an investment.", Ui.Messages);
				st.Close();
				AddInvestment("");
				st = new StockTrans();
				st.AccID = acc;
				st.Show();
				st.textBox1.Text = "ten";
				Ui.Ok(st);
				Assert.Contains("Invalid number", Ui.Messages);
				Assert.Equal(0, f.dataSet1.Tables["InvTrans"].Rows.Count);
				st.Close();

				Ui.PastDemoLimit(acc);
				Ui.Messages.Clear();
				Click(reg, "button3");
				Assert.Equal(new[] { "Sorry! In demo version you cannot have more than 40 transactions per account" }, Ui.Messages);
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void OneRowFound()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = AddInvAccount(f);
				InvRegister reg = OpenFromAccounts(f, acc);
				AddInvestment("");
				Enter(4, "1", "1", "0", 0);	// add shares: no cash leg
				Click(reg, "button3");
				GlacialList list = Ui.Field<GlacialList>(reg, "listView1");
				FieldInfo first = typeof(InvRegister).GetField("firsttime", Any);

				// Row 0 is found when nothing is selected.
				first.SetValue(reg, true);
				reg.FindNext(2, "acme", false);
				Assert.True(list.Items[0].Selected);
				Assert.Empty(Ui.Messages);

				// An upward search on a one-row list with nothing selected ends.
				list.Items[0].Selected = false;
				first.SetValue(reg, true);
				reg.FindNext(0, "zzz", true);
				Assert.Equal(new[] { "No more occurences found" }, Ui.Messages);
			});
		}

		[Fact]
		public void FindRestartsOnANewTextAndWrapsUpward()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				InvRegister reg = OpenFromAccounts(f, AddInvAccount(f));
				AddInvestment("");
				Enter(4, "2", "1", "0", 3); Click(reg, "button3");
				Enter(5, "1", "1", "0", 2); Click(reg, "button3");
				Enter(4, "1", "1", "0", 1); Click(reg, "button3");
				GlacialList list = Ui.Field<GlacialList>(reg, "listView1");
				reg.button1_Click(null, null);
				FindForm find = Ui.Field<FindForm>(reg, "findform");
				Ui.Field<TextBox>(find, "textBox1").Text = "remove";
				Click(find, "button1");
				Assert.True(list.Items[1].Selected);
				// A new text searches from the found row, upward to row 0, then wraps to the last row.
				Ui.Field<RadioButton>(find, "radioButton1").Checked = true;
				Ui.Field<TextBox>(find, "textBox1").Text = "add";
				Click(find, "button1");
				Assert.True(list.Items[0].Selected);
				Click(find, "button1");
				Assert.True(list.Items[2].Selected);
				Assert.Empty(Ui.Messages);
				Select(reg, 0);
				Ui.Field<TextBox>(find, "textBox1").Text = "Add";
				Click(find, "button1");
				Assert.True(list.Items[2].Selected);
				// The window refilled for an account with no rows searches none, not from row 2 of the old list.
				OpenFromAccounts(f, AddInvAccount(f));
				Click(find, "button1");
				Assert.Equal(new[] { "No more occurences found" }, Ui.Messages);
				find.Close();
			});
		}

		[Fact]
		public void BackupRestoreAndExitPrompt()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				string file = Path.Combine(Path.GetTempPath(), "ralnoria-" + Guid.NewGuid().ToString("N") + ".fin");
				string bak = Path.ChangeExtension(file, ".bak");
				f.FileName = file;
				AddInvAccount(f);
				Assert.True(f.Save());
				// Beside the maximized Accounts window Mono shows a copy of the File menu: Backup is enabled there too.
				MenuItem shown = Ui.Field<MenuItem>(f, "menuFile").CloneMenu();
				foreach (MenuItem m in shown.MenuItems)
					m.Enabled = false;
				typeof(Form1).GetMethod("FilePopup", Any).Invoke(f, new object[] { shown, EventArgs.Empty });
				foreach (MenuItem m in shown.MenuItems)
					if (m.Text == "&Backup" || m.Text == "&Restore...")
						Assert.True(m.Enabled);
				Ui.Field<MenuItem>(f, "menuBackup").PerformClick();
				Assert.True(File.Exists(bak));
				Assert.Contains("Your file has been backed up to " + bak, Ui.Messages);

				AddInvAccount(f);
				Assert.True(f.Save());
				Ui.Answer<restore>(r =>
				{
					Assert.Equal(bak, r.label1.Text);
					Assert.StartsWith("Modified: ", r.label2.Text);
					Ui.Ok(r);
				});
				Ui.Field<MenuItem>(f, "menuRestore").PerformClick();
				Assert.Equal(file, f.FileName);
				Assert.Equal(1, f.dataSet1.Tables["Accounts"].Rows.Count);

				// Exit offers a backup when the prompt is on.
				File.Delete(bak);
				f.DisplayBackupPrompt = true;
				Ui.Reply(DialogResult.Yes);
				CancelEventArgs e = new CancelEventArgs();
				typeof(Form1).GetMethod("Form1_Closing", Any).Invoke(f, new object[] { f, e });
				Assert.False(e.Cancel);
				Assert.True(File.Exists(bak));
				Assert.Contains("Do you want to back up your file now?", Ui.Messages);
			});
		}
	}
}
