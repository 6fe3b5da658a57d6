/*
 * Drives the finance application's account, register, split, transfer, find, copy, move, reconcile
 * and delete-account flows through its own forms inside Ui.Run, then checks the DataSet tables and
 * the texts the windows show. Each test starts from Doc, builds accounts with NewAccount and opens
 * registers with Open. A modal dialog is answered by queuing a handler with Ui.Answer, or a button
 * with Ui.Reply, before the private click handler is run through Call. Ui.Unanswered and
 * Ui.Messages are then checked for leftover answers and for the message boxes that appeared.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using finance;
using GlacialComponents.Controls;
using Xunit;

namespace Finance.Tests
{
	public class AccountsTests
	{
		// Some dialogs are shown modeless here and their OK handler run from the test body, to check one
		// press at a time; a modal one is answered through Ui.Answer, and so is what its answer opens.
		static T F<T>(object o, string name) { return Ui.Field<T>(o, name); }

		/// <summary>
		/// Runs a private or public (object, EventArgs) handler the way a click would, passing a
		/// null sender and EventArgs.Empty.
		/// </summary>
		static void Call(object o, string name)
		{
			MethodInfo m = o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null);
			// The handler's own exception is rethrown in place of the reflection wrapper, so a
			// failing assertion or crash inside the form shows up as itself.
			try { m.Invoke(o, new object[] { null, EventArgs.Empty }); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		/// <summary>
		/// Read from the main form's private home field on every use, so it follows the form's
		/// current Accounts window.
		/// </summary>
		static Home H { get { return F<Home>(Form1.FMain, "home"); } }
		static DataTable T(string name) { return Form1.FMain.dataSet1.Tables[name]; }
		/// <summary>
		/// Takes the first match, so asking for an id with no account throws instead of returning
		/// null.
		/// </summary>
		static DataRow Acc(int id) { return T("Accounts").Select("AccID=" + id)[0]; }
		/// <summary>
		/// Ordered by TransID, so the index follows the order of entry: rows[0] is the first
		/// transaction entered.
		/// </summary>
		static DataRow[] Rows(int id) { return T("Transactions").Select("AccID=" + id, "TransID ASC"); }
		/// <summary>
		/// The position of the EUR row in the Currency table; tests pass it as the currency combo
		/// index and compare it with the account's CIndex.
		/// </summary>
		static int Eur { get { return T("Currency").Rows.IndexOf(T("Currency").Select("Code='EUR'")[0]); } }

		/// <summary>A new document whose EUR is worth 2 USD.</summary>
		static void Doc()
		{
			Ui.NewDoc();
			// With a rate of 2, an account holding -100 EUR is shown as -200 USD in the totals.
			T("Currency").Rows[Eur]["Rate"] = 2m;
		}

		static int NewAccount(string name, int type, int cindex, string start)
		{
			// Queued before the click because the Account dialog is modal; the handler fills the
			// name, type, currency and starting balance and presses OK.
			Ui.Answer<Account>(d =>
			{
				F<TextBox>(d, "textBox1").Text = name;
				F<ComboBox>(d, "comboBox1").SelectedIndex = type;
				F<ComboBox>(d, "comboBox2").SelectedIndex = cindex;
				F<TextBox>(d, "textBox2").Text = start;
				Ui.Ok(d);
			});
			Call(H, "NewAccountClick");
			DataTable a = T("Accounts");
			// Relies on the new account being appended as the last row of Accounts.
			return (int)a.Rows[a.Rows.Count - 1]["AccID"];
		}

		/// <summary>
		/// Compares trimmed text, so padding in the list's first column does not matter; returns
		/// null when no row matches, which the delete test uses.
		/// </summary>
		static GLItem HomeRow(string text)
		{
			foreach (GLItem i in F<GlacialList>(H, "accview").Items)
				if (i.Text.Trim() == text)
					return i;
			return null;
		}

		/// <summary>
		/// Selects every home row whose fifth subitem holds the id and stores it in the private
		/// clickitem field as a click would, then GoToRegister opens that account and the main
		/// form's myreg is returned.
		/// </summary>
		static Register Open(int id)
		{
			foreach (GLItem i in F<GlacialList>(H, "accview").Items)
				if (i.SubItems[4].Text == id.ToString())
				{
					i.Selected = true;
					typeof(Home).GetField("clickitem", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(H, i);
				}
			Call(H, "GoToRegister");
			return Form1.FMain.myreg;
		}

		/// <summary>Enters a withdrawal (0) or deposit (1) through the register's Add.</summary>
		static void Enter(Register r, int type, string payee, string cat, string amount, int days = 0)
		{
			// radioButton3 makes a deposit and radioButton1 a withdrawal; days moves the date, so
			// a positive value gives a future-dated row.
			Ui.Answer<TransDiag>(d =>
			{
				(type == 1 ? d.radioButton3 : d.radioButton1).Checked = true;
				F<ComboBox>(d, "comboBox4").Text = payee;
				F<ComboBox>(d, "comboBox3").Text = cat;
				F<TextBox>(d, "textBox5").Text = amount;
				F<DateTimePicker>(d, "dateTimePicker1").Value = DateTime.Today.AddDays(days);
				Ui.Ok(d);
			});
			Call(r, "NewTransClick");
		}

		static void Transfer(Register r, string to, string amount, Action<TransDiag> check = null)
		{
			Ui.Answer<TransDiag>(d =>
			{
				// radioButton2 turns the entry into a transfer and comboBox4 into a list of
				// accounts, picked by display text; First throws if no account has that name.
				F<RadioButton>(d, "radioButton2").Checked = true;
				ComboBox c = F<ComboBox>(d, "comboBox4");
				c.SelectedItem = c.Items.Cast<object>().First(o => o.ToString() == to);
				F<TextBox>(d, "textBox5").Text = amount;
				// The check runs before OK, so a test can read what the dialog derived, such as
				// the converted amount.
				if (check != null) check(d);
				Ui.Ok(d);
			});
			Call(r, "NewTransClick");
		}

		/// <summary>The Balance dialog as Register's Reconcile fills it.</summary>
		static Balance Reconcile(Register r)
		{
			// The Balance dialog is built and shown modeless here, so its buttons can be pressed
			// one at a time from the test.
			Balance b = new Balance();
			b.Acct = r.CurrentAcct;
			b.theAcctName = r.theAcctName;
			b.myBalance = r.mBalance;
			b.Show();
			return b;
		}

		static void Select(Register r, int index)
		{
			r.Transview.Items[index].Selected = true;
		}

		[Fact]
		public void AccountsInTwoCurrenciesTotalInBaseCurrency()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				int visa = NewAccount("Visa", 1, Eur, "-100");
				Assert.Equal("Visa", Acc(visa)["Name"]);
				Assert.Equal("EUR", Acc(visa)["Code"]);
				Assert.Equal(Eur, Acc(visa)["CIndex"]);
				Assert.Equal("1,000.00 USD", HomeRow("Checking").SubItems[1].Text);
				Assert.Equal("-100.00 EUR", HomeRow("Visa").SubItems[1].Text);
				// Visa is -100 EUR, at 2 USD per EUR that is -200 USD under the credit card
				// heading; the grand total is 1000 - 200 = 800 USD.
				Assert.Equal("Credit Card Accounts", F<GlacialList>(H, "accview").Items[6].Text);
				Assert.Equal("-200.00 USD", F<GlacialList>(H, "accview").Items[8].SubItems[1].Text);
				Assert.Equal("800.00 USD", HomeRow("Grand Total").SubItems[1].Text);

				// Editing the starting balance recomputes the balances and marks the file.
				Form1.FMain.Modified = false;
				HomeRow("Checking").Selected = true;
				// The dialog shows the stored starting balance formatted as 1,000.00; with no
				// transactions, raising it to 1200 makes the ending balance 1200.
				Ui.Answer<Account>(d => { Assert.Equal("1,000.00", F<TextBox>(d, "textBox2").Text); F<TextBox>(d, "textBox2").Text = "1200"; Ui.Ok(d); });
				Call(H, "EditAccountClick");
				Assert.Equal(1200m, Acc(chk)["EndBalance"]);
				Assert.True(Form1.FMain.Modified);

				// An account needs a name and a number.
				Account a = new Account();
				a.IsNew = true;
				a.Show();
				// The first OK has an empty name; the second has a name but "abc" as the number,
				// so each press gives one of the two messages.
				Ui.Ok(a);
				F<TextBox>(a, "textBox1").Text = "X";
				F<TextBox>(a, "textBox2").Text = "abc";
				Ui.Ok(a);
				Assert.Equal(new[] { "Enter a name for the account.", "Invalid number" }, Ui.Messages.ToArray());
				Assert.NotEqual(DialogResult.OK, a.DialogResult);
				a.Close();
				// The refused modeless dialog added no row: only Checking and Visa remain.
				Assert.Equal(2, T("Accounts").Rows.Count);
			});
		}

		[Fact]
		public void WithdrawalDepositEditDeleteKeepBalances()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				Register r = Open(chk);
				// Three entries: a withdrawal of 50, a deposit of 200 today and a deposit of 300
				// five days ahead.
				Enter(r, 0, "Grocer", "Food", "50");
				Enter(r, 1, "Employer", "Salary", "200");
				Enter(r, 1, "Employer", "Salary", "300", 5);
				Assert.Empty(Ui.Unanswered);
				// Each new category takes the type of the transaction that created it, and
				// Employer is stored as a payee once although used twice.
				Assert.Equal(0, T("Category").Select("Name='Food'")[0]["Type"]);
				Assert.Equal(1, T("Category").Select("Name='Salary'")[0]["Type"]);
				Assert.Single(T("Payee").Select("Name='Employer'"));
				DataRow[] rows = Rows(chk);
				Assert.Equal(-50m, rows[0]["Amount"]);
				Assert.Equal("Food", r.Transview.Items[0].SubItems[3].Text);
				// Today's balance leaves out the future deposit, the ending balance does not.
				Assert.Equal(1150m, Acc(chk)["CurrBalance"]);
				// Current balance 1000 - 50 + 200 = 1150; the ending balance adds the future 300
				// for 1450, which is what the home row shows.
				Assert.Equal(1450m, Acc(chk)["EndBalance"]);
				Assert.Equal("1,450.00 USD", HomeRow("Checking").SubItems[1].Text);

				Select(r, 0);
				// Only the amount is changed from 50 to 80; the stored amount keeps the
				// withdrawal's sign and today's balance drops by 30 to 1120.
				Ui.Answer<TransDiag>(d => { F<TextBox>(d, "textBox5").Text = "80"; Ui.Ok(d); });
				Call(r, "Edit");
				Assert.Equal(-80m, Rows(chk)[0]["Amount"]);
				Assert.Equal(1120m, Acc(chk)["CurrBalance"]);

				Select(r, 1);
				// Yes answers the delete confirmation that Delete asks for.
				Ui.Reply(DialogResult.Yes);
				Call(r, "Delete");
				Assert.Equal(2, Rows(chk).Length);
				// Row 1 was the 200 deposit: 1120 - 200 = 920; the remaining future row now
				// carries the running balance 1000 - 80 + 300 = 1220.
				Assert.Equal(920m, Acc(chk)["CurrBalance"]);
				Assert.Equal("1,220.00", r.Transview.Items[1].SubItems[7].Text);
				Assert.Equal("1,220.00 USD", HomeRow("Checking").SubItems[1].Text);
			});
		}

		[Fact]
		public void DemoLimitStillRefusesNewTransactions()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "0");
				// Past the limit, NewTransClick shows the limit message and opens no TransDiag, so
				// no answer is queued.
				Ui.PastDemoLimit(chk);
				Register r = Open(chk);
				Call(r, "NewTransClick");
				Assert.Contains("Sorry! In demo version you cannot have more than 40 transactions per account", Ui.Messages);
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void SplitsStaySplitsAndTakeTheirLinesWhenDeleted()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				Register r = Open(chk);
				// Two plain withdrawals of 10 each leave 980 before the splits.
				Enter(r, 0, "Grocer", "Food", "10");
				Enter(r, 0, "Grocer", "Home", "10");
				int food = (int)T("Category").Select("Name='Food'")[0]["CatID"];
				int home = (int)T("Category").Select("Name='Home'")[0]["CatID"];
				// Each pass enters a new transaction (TransID -1) with a modeless TransDiag;
				// button1 opens the SplitForm, answered with two lines of 15.00 for Food and Home
				// totalling 30, and its button3 closes it.
				for (int n = 0; n < 2; n++)
				{
					TransDiag d = new TransDiag();
					d.AcctName = "Checking";
					d.AccID = chk;
					d.TransID = -1;
					d.Show();
					{
						Ui.Answer<SplitForm>(s =>
						{
							foreach (int cat in new[] { food, home })
							{
								GLItem it = new GLItem();
								for (int k = 0; k < 5; k++) it.SubItems.Add("");
								it.Text = cat == food ? "Food" : "Home";
								it.SubItems[2].Text = "15.00";
								it.SubItems[3].Text = cat.ToString();
								it.SubItems[4].Text = "-1";
								s.splitview.Items.Add(it);
							}
							s.total = 30m;
							F<Button>(s, "button3").PerformClick();
						});
						F<ComboBox>(d, "comboBox4").Text = "Market";
						F<Button>(d, "button1").PerformClick();
						Ui.Ok(d);
						Assert.Equal(DialogResult.OK, d.DialogResult);
					}
					d.Close();
					// The dialog ran outside the register's Add, so the register list is refilled
					// by hand.
					r.RegisterFill();
				}
				Assert.Empty(Ui.Unanswered);
				// The splits are stored without creating a category named Split.
				Assert.Empty(T("Category").Select("Name='Split'"));
				DataRow[] rows = Rows(chk);
				// The rows after the first two are the splits: SubID -5, no CatID, the whole 30 as
				// a withdrawal and two lines each in SplitTable.
				foreach (DataRow s in rows.Skip(2))
				{
					Assert.Equal(-5, s["SubID"]);
					Assert.Equal(DBNull.Value, s["CatID"]);
					Assert.Equal(-30m, s["Amount"]);
					Assert.Equal(2, T("SplitTable").Select("TransID=" + s["TransID"]).Length);
				}
				Assert.Equal("    --SPLIT", r.Transview.Items[3].SubItems[3].Text);
				// 1000 - 10 - 10 - 30 - 30 = 920.
				Assert.Equal(920m, Acc(chk)["EndBalance"]);

				// Deleting the second split removes its two lines with it, leaving 2 lines, and
				// gives back 30: 950.
				object gone = rows[3]["TransID"];
				Select(r, 3);
				Ui.Reply(DialogResult.Yes);
				Call(r, "Delete");
				Assert.Empty(T("SplitTable").Select("TransID=" + gone));
				Assert.Equal(2, T("SplitTable").Select().Length);
				Assert.Equal(950m, Acc(chk)["EndBalance"]);

				// A copy in another account takes copies of the split lines.
				int sav = NewAccount("Savings", 0, 139, "0");
				// Row 2 is the remaining split; Savings is the only other account, so it is item 0
				// of the choice list.
				Select(r, 2);
				Ui.Answer<SingleSel>(s => { s.listBox1.SelectedIndex = 0; Ui.Ok(s); });
				Call(r, "CopyClick");
				// The copy gets its own two lines of -15 each, so SplitTable grows from 2 to 4
				// lines.
				Assert.Equal(new[] { -15m, -15m }, T("SplitTable").Select("TransID=" + Rows(sav)[0]["TransID"]).Select(l => (decimal)l["Amount"]));
				Assert.Equal(4, T("SplitTable").Select().Length);
			});
		}

		[Fact]
		public void TransferBetweenCurrenciesEditDeleteAndBackToPayee()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				int visa = NewAccount("Visa", 1, Eur, "0");
				Register r = Open(chk);
				Enter(r, 0, "Grocer", "Food", "10");
				string converted = null;
				// 100 USD sent to a EUR account at 2 USD per EUR shows 50.00 as the amount
				// received.
				Transfer(r, "Visa", "100", d => converted = F<TextBox>(d, "textBox1").Text);
				Assert.Equal("50.00", converted);
				DataRow out1 = Rows(chk)[1], in1 = Rows(visa)[0];
				Assert.Equal(-100m, out1["Amount"]);
				Assert.Equal(50m, in1["Amount"]);
				// Each half stores the other's TransID in TransLink, which is how edits and
				// deletes reach the other account.
				Assert.Equal(in1["TransID"], out1["TransLink"]);
				Assert.Equal(out1["TransID"], in1["TransLink"]);
				Assert.Equal("Transfer To: Visa", out1["Payee"]);
				Assert.Equal(890m, Acc(chk)["EndBalance"]);
				Assert.Equal("50.00 EUR", HomeRow("Visa").SubItems[1].Text);
				// Checking 1000 - 10 - 100 = 890, plus Visa's 50 EUR as 100 USD: 990.
				Assert.Equal("990.00 USD", HomeRow("Grand Total").SubItems[1].Text);

				Select(r, 1);
				// Editing the outgoing half to 200 makes the incoming half 100 EUR; Checking 1000
				// - 10 - 200 = 790.
				Ui.Answer<TransDiag>(d => { F<TextBox>(d, "textBox5").Text = "200"; Ui.Ok(d); });
				Call(r, "Edit");
				Assert.Equal(-200m, Rows(chk)[1]["Amount"]);
				Assert.Equal(100m, Rows(visa)[0]["Amount"]);
				Assert.Equal(790m, Acc(chk)["EndBalance"]);
				Assert.Equal(100m, Acc(visa)["EndBalance"]);

				Select(r, 1);
				Ui.Reply(DialogResult.Yes);
				// Deleting one half deletes the linked one, so Visa is empty again and Checking
				// returns to 990.
				Call(r, "Delete");
				Assert.Empty(Rows(visa));
				Assert.Equal(0m, Acc(visa)["EndBalance"]);
				Assert.Equal(990m, Acc(chk)["EndBalance"]);

				// Transfer, then back to Payment: the payee list holds payees only, and picking
				// one does not fail; nor does picking an account with the amount emptied.
				Ui.Answer<TransDiag>(d =>
				{
					F<RadioButton>(d, "radioButton2").Checked = true;
					F<TextBox>(d, "textBox5").Text = "";
					// Picking an account while the amount is empty gives a converted amount of
					// 0.00 instead of failing.
					F<ComboBox>(d, "comboBox4").SelectedIndex = 1;
					Assert.Equal("0.00", F<TextBox>(d, "textBox1").Text);
					d.radioButton1.Checked = true;
					ComboBox p = F<ComboBox>(d, "comboBox4");
					// After switching back to a payment, comboBox4 lists payees only, with no
					// account names left from the transfer.
					Assert.Equal(new object[] { "Grocer" }, p.Items.Cast<object>().ToArray());
					p.SelectedIndex = 0;
					F<ComboBox>(d, "comboBox3").Text = "Food";
					F<TextBox>(d, "textBox5").Text = "5";
					Ui.Ok(d);
				});
				Call(r, "NewTransClick");
				Assert.Equal("Grocer", Rows(chk)[1]["Payee"]);
				// The deleted transfer's place in TransID order is taken by this payment: 990 - 5
				// = 985.
				Assert.Equal(985m, Acc(chk)["EndBalance"]);
			});
		}

		[Fact]
		public void FindSearchesEveryRowAndEnds()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				Register r = Open(chk);
				Enter(r, 0, "Alpha", "Food", "1");
				// Opens the find form, kept in the register's private findfrm field; showing stays
				// true until it is closed.
				r.button1_Click_1(null, null);
				FindForm f = F<FindForm>(r, "findfrm");
				Assert.True(f.showing);
				// Five choices of where to look.
				Assert.Equal(5, f.comboBox1.Items.Count);
				F<TextBox>(f, "textBox1").Text = "zzz";
				// Upward on a one-row list with nothing selected: the search ends.
				F<RadioButton>(f, "radioButton1").Checked = true;
				F<Button>(f, "button1").PerformClick();
				// The message text is compared as the form spells it.
				Assert.Equal(new[] { "No more occurences found" }, Ui.Messages.ToArray());

				Enter(r, 0, "Beta", "Food", "1");
				// Adding a row leaves nothing selected, so the next downward search starts at row
				// 0.
				Assert.Empty(r.Transview.SelectedItems);
				// Downward with nothing selected looks at row 0 first.
				F<RadioButton>(f, "radioButton2").Checked = true;
				F<TextBox>(f, "textBox1").Text = "alpha";
				F<Button>(f, "button1").PerformClick();
				Assert.True(r.Transview.Items[0].Selected);
				F<TextBox>(f, "textBox1").Text = "food";
				F<Button>(f, "button1").PerformClick();
				// The search goes on after the selected row, so "food" finds row 1 even though row
				// 0 is also in Food.
				Assert.True(r.Transview.Items[1].Selected);
				// Looking in Payee only does not match the category.
				f.comboBox1.SelectedIndex = 3;
				// With index 3 only the payee is searched; neither Alpha nor Beta contains "food",
				// so a second message appears.
				F<Button>(f, "button1").PerformClick();
				Assert.Equal(2, Ui.Messages.Count);
				f.Close();
				Assert.False(f.showing);
			});
		}

		[Fact]
		public void CopyAndMoveToAnotherAccount()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				int sav = NewAccount("Savings", 0, 139, "0");
				Register r = Open(chk);
				Enter(r, 0, "Grocer", "Food", "50");
				// Checking 1000 - 50 + 20 = 970.
				Enter(r, 1, "Employer", "Salary", "20");

				// OK with nothing picked keeps the dialog open.
				SingleSel none = new SingleSel();
				none.listBox1.Items.Add("Savings");
				none.Show();
				Ui.Ok(none);
				Assert.Contains("Nothing selected", Ui.Messages);
				Assert.NotEqual(DialogResult.OK, none.DialogResult);
				none.Close();

				Select(r, 0);

				// The choice list offers only the other account, Savings.
				Ui.Answer<SingleSel>(s => { Assert.Equal("Savings", s.listBox1.Items[0]); s.listBox1.SelectedIndex = 0; Ui.Ok(s); });
				Call(r, "CopyClick");
				Assert.Equal(-50m, Rows(sav)[0]["Amount"]);
				Assert.Equal(-50m, Acc(sav)["EndBalance"]);
				// A copy leaves Checking unchanged at 970 and puts its own -50 in Savings.
				Assert.Equal(970m, Acc(chk)["EndBalance"]);

				Select(r, 0);
				Ui.Answer<SingleSel>(s => { s.listBox1.SelectedIndex = 0; Ui.Ok(s); });
				// Row 0 is again the -50 withdrawal; moving it takes it out of Checking, 970 + 50
				// = 1020, and Savings now has two -50 rows, -100.
				Call(r, "MoveClick");
				Assert.Single(Rows(chk));
				Assert.Equal(2, Rows(sav).Length);
				Assert.Equal(-100m, Acc(sav)["EndBalance"]);
				Assert.Equal(1020m, Acc(chk)["EndBalance"]);
				Assert.Equal("-100.00 USD", HomeRow("Savings").SubItems[1].Text);
				Assert.Equal("1,020.00 USD", HomeRow("Checking").SubItems[1].Text);
			});
		}

		[Fact]
		public void ReconcileWithAndWithoutDifferenceThenHideReconciled()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				Register r = Open(chk);
				Enter(r, 0, "Grocer", "Food", "50");
				Enter(r, 1, "Employer", "Salary", "100");

				// The statement period comes first; cancelling it stops there.
				Ui.Answer<daterange>(d => d.CancelButton.PerformClick());
				// Cancelling the statement period dialog ends the reconcile before any Balance
				// dialog opens.
				Call(r, "reconcileClick");
				Assert.Empty(Ui.Unanswered);

				// Balances to the cent: no adjustment, every ticked row reconciled.
				Balance b = Reconcile(r);
				F<Button>(b, "checkAllButton").PerformClick();
				// Book balance 1000 - 50 + 100 = 1050 equals the statement, so the difference
				// shown is 0.00; cancelling that Balclude still lets the Balance dialog close with
				// OK.
				F<TextBox>(b, "statementBalanceTextBox").Text = "1050";
				Ui.Answer<Balclude>(c => { Assert.Equal("0.00", c.label2.Text); c.CancelButton.PerformClick(); });
				F<Button>(b, "okButton").PerformClick();
				Assert.Equal(DialogResult.OK, b.DialogResult);
				b.Close();
				r.RegisterFill();
				Assert.Contains("Congratulations, your account Balances perfectly!", Ui.Messages);
				// Every ticked row ends with State 2 and no adjustment row is added.
				Assert.All(Rows(chk), t => Assert.Equal(2, t["State"]));
				Assert.Equal(2, Rows(chk).Length);

				// A difference of 10: No goes back, Yes adds the adjustment.
				Enter(r, 0, "Grocer", "Food", "20");
				b = Reconcile(r);
				F<Button>(b, "checkAllButton").PerformClick();
				// Book balance is now 1050 - 20 = 1030 against a statement of 1020, a difference
				// of 10.
				F<TextBox>(b, "statementBalanceTextBox").Text = "1020";
				Ui.Answer<Balclude>(c => F<Button>(c, "button2").PerformClick());
				F<Button>(b, "okButton").PerformClick();
				Assert.NotEqual(DialogResult.OK, b.DialogResult);
				// After No the Balance dialog stays open and the new -20 row is still the only one
				// below State 2.
				Assert.Equal(1, Rows(chk).Count(t => (int)t["State"] < 2));
				// Answering OK the second time adds a -10 adjustment, already reconciled, bringing
				// the account to 1030 - 10 = 1020.
				Ui.Answer<Balclude>(c => { Assert.Equal("10.00", c.label2.Text); Ui.Ok(c); });
				F<Button>(b, "okButton").PerformClick();
				Assert.Equal(DialogResult.OK, b.DialogResult);
				b.Close();
				r.RegisterFill();
				Assert.Empty(Ui.Unanswered);
				DataRow adj = T("Transactions").Select("Payee='Reconciliation Adjustment'")[0];
				Assert.Equal(-10m, adj["Amount"]);
				Assert.Equal(2, adj["State"]);
				Assert.Equal(1020m, Acc(chk)["EndBalance"]);
				Assert.Equal("1,020.00 USD", HomeRow("Checking").SubItems[1].Text);

				// Hide reconciled: only the open row is left, with the running balance kept.
				Enter(r, 1, "Employer", "Salary", "5");
				// menuItem8 toggles hiding reconciled rows; the shown open row keeps its running
				// balance 1020 + 5 = 1025.
				Call(r, "menuItem8_Click");
				Assert.Equal(1, r.Transview.Items.Count);
				Assert.Equal("1,025.00", r.Transview.Items[0].SubItems[7].Text);
				Call(r, "menuItem8_Click");
				// The second toggle shows all five rows: the three entries, the adjustment and the
				// new deposit.
				Assert.Equal(5, r.Transview.Items.Count);
			});
		}

		[Fact]
		public void DeleteAccountRemovesItsRecords()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				int visa = NewAccount("Visa", 1, Eur, "0");
				Register r = Open(chk);
				Transfer(r, "Visa", "100");
				// Dependent rows are added in every table tied to Checking: a split line on the
				// transfer's outgoing row, a Visa schedule that transfers to Checking, a goal, an
				// investment and its InvTrans row.
				DataRow s = T("SplitTable").NewRow(); s["TransID"] = Rows(chk)[0]["TransID"]; T("SplitTable").Rows.Add(s);
				DataRow sch = T("Schedules").NewRow(); sch["AccID"] = visa; sch["TransAcct"] = chk; T("Schedules").Rows.Add(sch);
				DataRow g = T("SGoals").NewRow(); g["AccID"] = chk; T("SGoals").Rows.Add(g);
				DataRow inv = T("Investments").NewRow(); inv["AccID"] = chk; T("Investments").Rows.Add(inv);
				DataRow it = T("InvTrans").NewRow(); it["AccID"] = chk; it["InvID"] = inv["InvID"]; T("InvTrans").Rows.Add(it);

				HomeRow("Checking").Selected = true;
				// No keeps both accounts.
				Ui.Reply(DialogResult.No);
				Call(H, "DeleteAccountClick");
				Assert.Equal(2, T("Accounts").Rows.Count);

				Ui.Reply(DialogResult.Yes);
				Call(H, "DeleteAccountClick");
				// The open register belonged to the deleted account, so myreg is cleared.
				Assert.Null(Form1.FMain.myreg);
				Assert.Single(T("Accounts").Rows);
				Assert.Null(HomeRow("Checking"));
				foreach (string t in new[] { "Transactions", "Schedules", "SGoals", "Investments", "InvTrans" })
					Assert.Empty(T(t).Select("AccID=" + chk));
				// The schedule is removed although its AccID is Visa, because its TransAcct was
				// Checking.
				Assert.Empty(T("Schedules").Rows);
				Assert.Empty(T("SplitTable").Rows);
				Assert.True(Form1.FMain.Modified);

				// The other account keeps its half of the transfer as a plain deposit, which
				// can then be deleted.
				DataRow left = Rows(visa)[0];
				// Left without its link, the incoming half becomes a plain deposit (Type 1).
				Assert.Equal(1, left["Type"]);
				Assert.Equal(DBNull.Value, left["TransLink"]);
				r = Open(visa);
				Select(r, 0);
				Ui.Reply(DialogResult.Yes);
				Call(r, "Delete");
				Assert.Empty(Rows(visa));
			});
		}

		[Fact]
		public void CopiedTransferHalfIsUnlinkedAndMovingTheOnlyRowLeavesAnEmptyList()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				int sav = NewAccount("Savings", 0, 139, "0");
				int wal = NewAccount("Wallet", 2, 139, "0");
				Register r = Open(chk);
				Transfer(r, "Wallet", "50");
				Select(r, 0);
				// Item 0 puts the copy in Savings, as the next steps show.
				Ui.Answer<SingleSel>(s => { s.listBox1.SelectedIndex = 0; Ui.Ok(s); });
				Call(r, "CopyClick");

				// Deleting the copy in Savings leaves both halves of the transfer.
				r = Open(sav);
				Select(r, 0);
				Ui.Reply(DialogResult.Yes);
				Call(r, "Delete");
				// Deleting the copy leaves Wallet's incoming half at 50.
				Assert.Single(Rows(wal));
				Assert.Equal(50m, Acc(wal)["EndBalance"]);

				// r is now the Savings register; the new row is moved to item 0, Checking, which
				// then holds the transfer half and the moved row, and the Savings list is left
				// empty.
				Enter(r, 0, "Grocer", "Food", "5");
				Select(r, 0);
				Ui.Answer<SingleSel>(s => { s.listBox1.SelectedIndex = 0; Ui.Ok(s); });
				Call(r, "MoveClick");
				Assert.Empty(r.Transview.Items);
				Assert.Equal(2, Rows(chk).Length);

				// Moving a transfer half: the other half names the account it now comes from.
				r = Open(wal);
				Select(r, 0);
				// From Wallet, item 1 is Savings; Checking's half, found by Type 2, then names
				// Savings in TransAcct.
				Ui.Answer<SingleSel>(s => { s.listBox1.SelectedIndex = 1; Ui.Ok(s); });
				Call(r, "MoveClick");
				Assert.Equal(sav, T("Transactions").Select("AccID=" + chk + " AND Type=2")[0]["TransAcct"]);
			});
		}

		[Fact]
		public void FindRestartsOnANewTextAndWrapsUpward()
		{
			Ui.Run(() =>
			{
				Doc();
				int chk = NewAccount("Checking", 0, 139, "1000");
				Register r = Open(chk);
				// Dates two days back, one day back and today keep the rows in the order Alpha,
				// Dining, Alpha.
				Enter(r, 0, "Alpha", "Food", "1", -2);
				Enter(r, 0, "Dining", "Food", "1", -1);
				Enter(r, 0, "Alpha", "Food", "1");
				r.button1_Click_1(null, null);
				FindForm f = F<FindForm>(r, "findfrm");
				F<TextBox>(f, "textBox1").Text = "dining";
				F<Button>(f, "button1").PerformClick();
				Assert.True(r.Transview.Items[1].Selected);
				// A new text searches from the found row, upward to row 0, then wraps to the last row.
				F<RadioButton>(f, "radioButton1").Checked = true;
				F<TextBox>(f, "textBox1").Text = "alpha";
				F<Button>(f, "button1").PerformClick();
				Assert.True(r.Transview.Items[0].Selected);
				F<Button>(f, "button1").PerformClick();
				Assert.True(r.Transview.Items[2].Selected);
				// Wrapping past row 0 to the last row shows no message.
				Assert.Empty(Ui.Messages);
				// Refilled for an account with no rows, it searches none, not from row 2 of the old list.
				Select(r, 0);
				F<RadioButton>(f, "radioButton2").Checked = true;
				F<TextBox>(f, "textBox1").Text = "alph";
				F<Button>(f, "button1").PerformClick();
				Assert.True(r.Transview.Items[2].Selected);
				// Opening a new account with no rows refills the register, so the upward search
				// finds nothing and ends with the message.
				Open(NewAccount("Savings", 0, 139, "0"));
				F<RadioButton>(f, "radioButton1").Checked = true;
				F<Button>(f, "button1").PerformClick();
				Assert.Equal(new[] { "No more occurences found" }, Ui.Messages);
				f.Close();
			});
		}

		[Fact]
		public void EditingTheIncomingLegOfATransferBetweenCurrenciesKeepsBothAmounts()
		{
			Ui.Run(() =>
			{
				Doc();
				// Checking holds EUR at 2 USD per EUR, so sending 100 EUR puts 200 in the USD
				// account.
				int chk = NewAccount("Checking", 0, Eur, "1000");
				int usd = NewAccount("Dollars", 0, 139, "0");
				Transfer(Open(chk), "Dollars", "100");
				Register r = Open(usd);
				Select(r, 0);
				// OK with nothing changed on the incoming half must not recompute either amount.
				Ui.Answer<TransDiag>(d => Ui.Ok(d));
				Call(r, "Edit");
				Assert.Equal(-100m, Rows(chk)[0]["Amount"]);
				Assert.Equal(200m, Rows(usd)[0]["Amount"]);
			});
		}

		[Fact]
		public void SplitOfADepositWithNoIncomeCategoryOpensTheEntry()
		{
			Ui.Run(() =>
			{
				Doc();
				// The split form as TransDiag opens it for a deposit.
				SplitForm s = new SplitForm();
				// theType 1 makes the form act for a deposit; a new document has no income
				// category to choose.
				s.theType = 1;
				s.Show();
				// With no category to choose, OK is refused rather than adding a line without one.
				Ui.Answer<SplitEntry>(e => { e.textBox2.Text = "10"; Ui.Ok(e); if (e.DialogResult != DialogResult.OK) e.CancelButton.PerformClick(); });
				F<Button>(s, "button1").PerformClick();
				// The refusal gives one message and the split list stays empty.
				Assert.Equal(new[] { "No category selected" }, Ui.Messages.ToArray());
				Assert.Empty(Ui.Unanswered);
				Assert.Empty(s.splitview.Items);
				s.Close();
			});
		}
	}
}
