/*
 * Exercises the scheduled bills window: schedules are entered through ScheduleDiag, either shown
 * modeless and filled directly or answered when a Schedule button opens it. They are then entered,
 * skipped, edited and deleted from the list. Doc sets up a dollar Checking account and a Euro
 * account, so transfers convert at the euro rate. Press selects only the rows matching a
 * transaction text before clicking, so each button acts on that one schedule. The last test saves,
 * closes and reopens the file to show which due schedules are posted on opening.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using finance;
using GlacialComponents.Controls;
using Xunit;

namespace Finance.Tests
{
	public class ScheduleTests
	{
		/// <summary>
		/// Adds the account without AcceptChanges and returns the AccID assigned on Add; in Doc's
		/// document Checking gets 1 and Euro 2, which the transfer assertions depend on.
		/// </summary>
		static int Account(Form1 f, string name, int currency, int cindex)
		{
			DataRow r = f.dataSet1.Tables["Accounts"].NewRow();
			r["Name"] = name; r["Type"] = 0; r["Currency"] = currency; r["CIndex"] = cindex; r["Code"] = "";
			r["StartBalance"] = 0m; r["CurrBalance"] = 0m; r["EndBalance"] = 0m;
			f.dataSet1.Tables["Accounts"].Rows.Add(r);
			return (int)r["AccID"];
		}

		static int Category(Form1 f, string name, int type)
		{
			DataRow r = f.dataSet1.Tables["Category"].NewRow();
			r["Name"] = name; r["Type"] = type; r["Comment"] = "";
			f.dataSet1.Tables["Category"].Rows.Add(r);
			return (int)r["CatID"];
		}

		/// <summary>A document with a dollar account and a euro account (1 USD = 0.5 EUR).</summary>
		static Form1 Doc()
		{
			Form1 f = Ui.NewDoc();
			DataRow eur = f.dataSet1.Tables["Currency"].Select("CurrID=45")[0];
			eur["Rate"] = 0.5m; eur["Type"] = 1;
			Account(f, "Checking", 140, 139);
			Account(f, "Euro", 45, 44);
			return f;
		}

		static Schedule Bills(Form1 f)
		{
			Ui.Field<MenuItem>(f, "menuBills").PerformClick();
			Schedule s = null;
			// Returns the last Schedule among the MDI children, or null if the menu opened none.
			foreach (Form c in f.MdiChildren)
				if (c is Schedule)
					s = (Schedule)c;
			return s;
		}

		static GlacialList List(Schedule s)
		{
			return Ui.Field<GlacialList>(s, "schview");
		}

		static GLItem Row(Schedule s, string transaction)
		{
			// Matched on the transaction text column; null lets tests assert that a row has left
			// the list.
			foreach (GLItem i in List(s).Items)
				if (i.SubItems[1].Text == transaction)
					return i;
			return null;
		}

		/// <summary>Selects the list row of that transaction text and clicks the button.</summary>
		static void Press(Schedule s, string transaction, string button)
		{
			// Every other row is deselected, so the button acts only on the matching schedule.
			foreach (GLItem i in List(s).Items)
				i.Selected = i.SubItems[1].Text == transaction;
			Ui.Field<Button>(s, button).PerformClick();
		}

		static void Pick(ComboBox c, string name)
		{
			// The last item whose text equals name is selected; with no match the selection is
			// left as it was.
			for (int i = 0; i < c.Items.Count; i++)
				if (c.Items[i].ToString() == name)
					c.SelectedIndex = i;
		}

		/// <summary>Fills a ScheduleDiag and clicks OK: radio (1 withdrawal, 2 transfer, 3 deposit), account, category, To account or payee.</summary>
		static void Fill(ScheduleDiag d, int radio, string account, string category, string other, string amount, int freq, DateTime date, bool auto = false, Action<ScheduleDiag> more = null)
		{
			// The amount is typed before the radio button and the accounts are set, so the dialog
			// has to recompute any converted amount when the accounts change afterwards.
			Ui.Field<TextBox>(d, "textBox5").Text = amount;
			Ui.Field<RadioButton>(d, "radioButton" + radio).Checked = true;
			Pick(Ui.Field<ComboBox>(d, "comboBox3"), account);
			// A transfer picks its To account from the list; the other kinds type the category and
			// payee as free text.
			if (radio == 2)
				Pick(Ui.Field<ComboBox>(d, "comboBox4"), other);
			else
			{
				Ui.Field<ComboBox>(d, "comboBox1").Text = category;
				Ui.Field<ComboBox>(d, "comboBox4").Text = other;
			}
			Ui.Field<ComboBox>(d, "comboBox5").SelectedIndex = freq;
			Ui.Field<DateTimePicker>(d, "dateTimePicker1").Value = date;
			Ui.Field<CheckBox>(d, "cAuto").Checked = auto;
			// more runs last, just before OK, so it can press dialog buttons after the fields
			// above are set.
			if (more != null)
				more(d);
			Ui.Ok(d);
		}

		/// <summary>Answers the next ScheduleDiag the code opens, as Fill does.</summary>
		static void Answer(int radio, string account, string category, string other, string amount, int freq, DateTime date, bool auto = false)
		{
			Ui.Answer<ScheduleDiag>(d => Fill(d, radio, account, category, other, amount, freq, date, auto));
		}

		static void SplitLine(SplitForm sf, string category, int catid, string text, decimal amount)
		{
			GLItem item = new GLItem();
			// Five subitems are appended first so that subitems 1 to 4 can be written; the
			// category ID goes in subitem 3.
			for (int n = 0; n < 5; n++)
				item.SubItems.Add("");
			item.Text = category; item.SubItems[1].Text = text; item.SubItems[2].Text = amount.ToString();
			item.SubItems[3].Text = catid.ToString(); item.SubItems[4].Text = "-1";
			sf.splitview.Items.Add(item);
			// Keeps the form's total equal to the sum of its lines, 60 + 40 = 100 here.
			sf.total += amount;
		}

		[Fact]
		public void MonthlyWithdrawalWithSplitIsListedPostedAndAdvanced()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				int food = Category(f, "Food", 0);
				int rent = Category(f, "Rent", 0);
				// The dialog is shown modeless here, so that its Split dialog can be answered.
				ScheduleDiag sd = new ScheduleDiag();
				sd.Show();
				DateTime due = DateTime.Today.AddDays(-3);
				// Amount 0 and no category: the split answered below supplies the 100 and its
				// categories; frequency index 4 is shown as Monthly.
				Fill(sd, 1, "Checking", "", "Market", "0", 4, due, false, d =>
				{
					// Queued before button4 opens the SplitForm; the SplitForm's button3 then
					// closes it with the two lines.
					Ui.Answer<SplitForm>(sf =>
					{
						SplitLine(sf, "Food", food, "bread", 60m);
						SplitLine(sf, "Rent", rent, "flat", 40m);
						Ui.Field<Button>(sf, "button3").PerformClick();
					});
					Ui.Field<Button>(d, "button4").PerformClick();
				});
				Assert.Equal(DialogResult.OK, sd.DialogResult);
				sd.Close();
				// The split adds no category of its own.
				Assert.Equal(2, f.dataSet1.Tables["Category"].Rows.Count);
				Schedule s = Bills(f);
				Assert.Equal(FormWindowState.Maximized, s.WindowState);
				Assert.Same(f, s.MdiParent);
				// Frequency index 2 is shown as Weekly; this deposit is five days ahead, so it is
				// listed as upcoming.
				Answer(3, "Checking", "Salary", "Employer", "500", 2, DateTime.Today.AddDays(5));
				Ui.Field<Button>(s, "button1").PerformClick();
				Assert.Empty(Ui.Unanswered);

				// Overdue first, then upcoming, each under its header, with frequency and amount.
				GlacialList list = List(s);
				Assert.Equal("Overdue Bills and Deposits", list.Items[0].SubItems[1].Text);
				Assert.Equal("Withdrawal from Checking", list.Items[1].SubItems[1].Text);
				Assert.Equal("Upcoming Bills and Deposits", list.Items[3].SubItems[1].Text);
				Assert.Equal("Deposit to Checking", list.Items[4].SubItems[1].Text);
				Assert.Equal(new[] { due.ToShortDateString(), "Market", "Monthly", 100m.ToString("N") },
					new[] { list.Items[1].Text, list.Items[1].SubItems[2].Text, list.Items[1].SubItems[3].Text, list.Items[1].SubItems[4].Text });
				Assert.Equal("Weekly", list.Items[4].SubItems[3].Text);

				// Entering the overdue bill posts it on its due date with the split total of -100,
				// writes one SplitTable line per split line with negated amounts, and moves the
				// schedule one month on.
				Press(s, "Withdrawal from Checking", "button3");
				DataRow t = f.dataSet1.Tables["Transactions"].Select("Type=0")[0];
				Assert.Equal(-100m, (decimal)t["Amount"]);
				Assert.Equal(-5, (int)t["SubID"]);
				Assert.Equal(due, (DateTime)t["Date"]);
				DataRow[] lines = f.dataSet1.Tables["SplitTable"].Select("TransID=" + t["TransID"], "Amount ASC");
				Assert.Equal(new[] { -60m, -40m }, new[] { (decimal)lines[0]["Amount"], (decimal)lines[1]["Amount"] });
				Assert.Equal(food, (int)lines[0]["CatID"]);
				Assert.Equal(-100m, (decimal)f.dataSet1.Tables["Accounts"].Select("Name='Checking'")[0]["CurrBalance"]);
				Assert.Equal(due.AddMonths(1), (DateTime)f.dataSet1.Tables["Schedules"].Select("Type=0")[0]["Date"]);
				Assert.Equal(2, f.dataSet1.Tables["Schsplit"].Rows.Count);
				Assert.True(f.Modified);
				Assert.Equal(due.AddMonths(1).ToShortDateString(), Row(s, "Withdrawal from Checking").Text);

				Press(s, "Deposit to Checking", "button3");
				Assert.Equal(500m, (decimal)f.dataSet1.Tables["Transactions"].Select("Type=1")[0]["Amount"]);
				// 400 is the bill's -100 plus the deposit's 500.
				Assert.Equal(400m, (decimal)f.dataSet1.Tables["Accounts"].Select("Name='Checking'")[0]["EndBalance"]);

				// Saved as a transfer, the split bill keeps none of its split lines.
				Answer(2, "Checking", null, "Euro", "100", 4, DateTime.Today);
				Press(s, "Withdrawal from Checking", "button2");
				Assert.NotNull(Row(s, "Transfer from Checking to Euro"));
				Assert.Empty(f.dataSet1.Tables["Schsplit"].Select());
			});
		}

		[Fact]
		public void OneOffBillDisappearsSkipAdvancesDeleteRemoves()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				Schedule s = Bills(f);
				// Frequency 0 shows as Once; the deposit below uses index 9 and is two days ahead.
				Answer(1, "Checking", "Power", "Utility", "80", 0, DateTime.Today);
				Ui.Field<Button>(s, "button1").PerformClick();
				Answer(3, "Euro", "Gift", "Aunt", "20", 9, DateTime.Today.AddDays(2));
				Ui.Field<Button>(s, "button1").PerformClick();
				Assert.Equal("Once", Row(s, "Withdrawal from Checking").SubItems[3].Text);

				// Once entered, the one-off schedule is removed, leaving only the deposit.
				Press(s, "Withdrawal from Checking", "button3");
				Assert.Equal(-80m, (decimal)f.dataSet1.Tables["Transactions"].Rows[0]["Amount"]);
				Assert.Null(Row(s, "Withdrawal from Checking"));
				Assert.Single(f.dataSet1.Tables["Schedules"].Rows);

				// button4 skips: the date moves one year on and no transaction is posted.
				Press(s, "Deposit to Euro", "button4");
				Assert.Equal(DateTime.Today.AddDays(2).AddYears(1), (DateTime)f.dataSet1.Tables["Schedules"].Rows[0]["Date"]);
				Assert.Single(f.dataSet1.Tables["Transactions"].Rows);

				// Yes is queued to answer the delete confirmation.
				Ui.Reply(DialogResult.Yes);
				Press(s, "Deposit to Euro", "button7");
				Assert.Empty(f.dataSet1.Tables["Schedules"].Rows);
				Assert.Equal(0, List(s).Items.Count);
			});
		}

		[Fact]
		public void TransferBetweenCurrenciesPostsConvertedAndEditsIntoWithdrawal()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				Schedule s = Bills(f);
				// The amount is typed while Withdrawal is chosen, before the accounts: the converted
				// amount must follow the accounts chosen afterwards.
				Answer(2, "Checking", null, "Euro", "100", 4, DateTime.Today);
				Ui.Field<Button>(s, "button1").PerformClick();
				DataRow sch = f.dataSet1.Tables["Schedules"].Rows[0];
				// 100 dollars at 0.5 euro per dollar gives 50.
				Assert.Equal(50m, (decimal)sch["CAmount"]);
				Assert.Equal("Transfer from Checking to Euro", List(s).Items[0].SubItems[1].Text);

				Press(s, "Transfer from Checking to Euro", "button3");
				DataTable trans = f.dataSet1.Tables["Transactions"];
				// Entering posts a pair, Type 2 out of Checking and Type 3 into Euro, each linking
				// to the other's TransID and naming the other account in TransAcct.
				DataRow o = trans.Select("Type=2")[0], i = trans.Select("Type=3")[0];
				Assert.Equal(new object[] { -100m, "Transfer To: Euro", i["TransID"], 2 }, new[] { o["Amount"], o["Payee"], o["TransLink"], o["TransAcct"] });
				Assert.Equal(new object[] { 50m, "Transfer From: Checking", o["TransID"], 1 }, new[] { i["Amount"], i["Payee"], i["TransLink"], i["TransAcct"] });
				Assert.Equal(50m, (decimal)f.dataSet1.Tables["Accounts"].Select("Name='Euro'")[0]["CurrBalance"]);

				// Editing the transfer into a withdrawal clears TransAcct and stores the 7 as -7.
				Answer(1, "Checking", "Fees", "Bank", "7", 4, DateTime.Today);
				Press(s, "Transfer from Checking to Euro", "button2");
				sch = f.dataSet1.Tables["Schedules"].Rows[0];
				Assert.Equal(DBNull.Value, sch["TransAcct"]);
				Assert.Equal(-7m, (decimal)sch["Amount"]);
				Assert.NotNull(Row(s, "Withdrawal from Checking"));
			});
		}

		[Fact]
		public void ReopeningPostsDueAutomaticSchedulesWithinTheDemoLimit()
		{
			Ui.Run(() =>
			{
				Form1 f = Doc();
				int full = Account(f, "Full", 140, 139);
				DataTable trans = f.dataSet1.Tables["Transactions"];
				// 41 transactions put this account past the demo limit of 40.
				for (int n = 0; n < 41; n++)
				{
					DataRow t = trans.NewRow();
					t["AccID"] = full; t["Amount"] = 1m; t["Date"] = DateTime.Today.AddYears(-1); t["Type"] = 1;
					trans.Rows.Add(t);
				}
				Schedule s = Bills(f);
				// Automatic, monthly, first due two months ago.
				Answer(1, "Checking", "Phone", "Telco", "30", 4, DateTime.Today.AddMonths(-2), true);
				Ui.Field<Button>(s, "button1").PerformClick();
				// Not automatic, so reopening posts nothing for it.
				Answer(1, "Checking", "Gym", "Club", "10", 4, DateTime.Today.AddMonths(-1));
				Ui.Field<Button>(s, "button1").PerformClick();
				// Automatic, but into the full account.
				Answer(1, "Full", "Phone", "Telco", "5", 4, DateTime.Today, true);
				Ui.Field<Button>(s, "button1").PerformClick();

				// Entering into a full account is refused as Register refuses it.
				Press(s, "Withdrawal from Full", "button3");
				string limit = "Sorry! In demo version you cannot have more than 40 transactions per account";
				Assert.Equal(new[] { limit }, Ui.Messages.ToArray());
				Assert.Equal(41, trans.Select("AccID=" + full).Length);

				string file = Path.Combine(Path.GetTempPath(), "ralnoria-" + Guid.NewGuid().ToString("N") + ".fin");
				f.FileName = file;
				Assert.True(f.Save());
				Assert.True(f.CloseFile());
				// Cleared so that only the messages raised while opening are checked below.
				Ui.Messages.Clear();
				Assert.True(f.OpenFile(file));
				trans = f.dataSet1.Tables["Transactions"];
				// AccID 1 is Checking; the Full account's Telco schedule is left out.
				DataRow[] phone = trans.Select("Payee='Telco' AND AccID=1", "Date ASC");
				// Three monthly Telco payments are due by today: two months ago, one month ago and
				// today; the schedule then stands three months past its first date.
				Assert.Equal(3, phone.Length);
				Assert.Empty(trans.Select("Payee='Club'"));
				Assert.Equal(DateTime.Today.AddMonths(-2).AddMonths(1).AddMonths(1).AddMonths(1),
					(DateTime)f.dataSet1.Tables["Schedules"].Select("Payee='Telco' AND AccID=1")[0]["Date"]);
				// The only message on opening is the limit refusal for the full account's
				// schedule.
				Assert.Equal(new[] { limit }, Ui.Messages.ToArray());
				// -90 is three payments of 30.
				Assert.Equal(-90m, (decimal)f.dataSet1.Tables["Accounts"].Select("AccID=1")[0]["CurrBalance"]);
				Assert.True(f.Modified);
				f.Modified = false;
				File.Delete(file);
			});
		}
	}
}
