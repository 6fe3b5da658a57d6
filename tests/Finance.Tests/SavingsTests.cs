/*
 * Drives the Saving Center end to end: goals are created through SavEnter or inserted straight
 * into SGoals, then contributions and withdrawals go through GoalInOut, either answered behind a
 * Saving Center button or run directly. Each goal transfer is a Transactions row with Flag 10 and
 * TransLink set to the goal's ID, which Transfers reads back in posting order. Reopen saves,
 * closes and reopens the document so that the contributions due on opening are posted. The demo
 * limit of 40 transactions per account is checked both on a single entry and on reopening.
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
	public class SavingsTests
	{
		/// <summary>
		/// Adds an account whose start, current and end balances all equal start, commits it with
		/// AcceptChanges so it is no longer pending as added, and returns the AccID the table
		/// assigned on Add.
		/// </summary>
		static int Account(Form1 f, string name, decimal start)
		{
			DataTable t = f.dataSet1.Tables["Accounts"];
			DataRow r = t.NewRow();
			r["Name"] = name; r["Type"] = 0; r["Currency"] = 140; r["CIndex"] = 139; r["Code"] = "USD";
			r["StartBalance"] = start; r["CurrBalance"] = start; r["EndBalance"] = start;
			t.Rows.Add(r);
			t.AcceptChanges();
			return (int)r["AccID"];
		}

		/// <summary>
		/// Inserts a goal named Car due in a year, with no scheduled amount and Frequency 3; the
		/// finished-goal tests pass state 1, the others leave 0.
		/// </summary>
		static int Goal(Form1 f, int acc, decimal amount, decimal current, int state = 0)
		{
			DataTable t = f.dataSet1.Tables["SGoals"];
			DataRow r = t.NewRow();
			r["Name"] = "Car"; r["AccID"] = acc; r["Amount"] = amount; r["Current"] = current;
			r["Deadline"] = DateTime.Today.AddYears(1); r["SchAmount"] = 0m; r["Frequency"] = 3; r["State"] = state;
			t.Rows.Add(r);
			t.AcceptChanges();
			return (int)r["GoalID"];
		}

		/// <summary>Opens the Saving Center through View > Saving Center.</summary>
		static SavCenter Center(Form1 f)
		{
			Ui.Field<MenuItem>(f, "menuSavCenter").PerformClick();
			// Returns the first Saving Center among the MDI children; if the menu click opened
			// none, the helper throws.
			foreach (Form c in f.MdiChildren)
				if (c is SavCenter)
					return (SavCenter)c;
			throw new Exception("No Saving Center");
		}

		static GlacialList List(SavCenter s)
		{
			return Ui.Field<GlacialList>(s, "glacialList1");
		}

		/// <summary>Selects the row whose text is text, as a click does.</summary>
		static void Select(SavCenter s, string text)
		{
			GlacialList l = List(s);
			// UserSelect is non-public, so it is called through reflection for every row whose
			// text matches; two goals with the same name both get the call.
			for (int i = 0; i < l.Items.Count; i++)
				if (l.Items[i].Text == text)
					typeof(GlacialList).GetMethod("UserSelect", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l, new object[] { i });
		}

		static void Click(SavCenter s, string button)
		{
			Ui.Field<Button>(s, button).PerformClick();
		}

		static void InOut(SavCenter s, string button, string amount)
		{
			// The answer is queued before the click because the button opens GoalInOut itself; it
			// types the amount and presses OK.
			Ui.Answer<GoalInOut>(d => { Ui.Field<TextBox>(d, "textBox1").Text = amount; Ui.Ok(d); });
			Click(s, button);
		}

		/// <summary>GoalInOut filled and its OK run without the Saving Center, for the refusals.</summary>
		static void Direct(int goal, int acc, string amount)
		{
			GoalInOut d = new GoalInOut();
			d.GoalID = goal; d.GoalName = "Car"; d.AccID = acc;
			d.Show();
			Ui.Field<TextBox>(d, "textBox1").Text = amount;
			Ui.Ok(d);
			d.Close();
		}

		// Saves the document to a new file, closes it and opens it again, as a user reopening it; returns the file.
		static string Reopen(Form1 f)
		{
			// A GUID in the name keeps each run's file apart in the temp folder; the caller
			// deletes it afterwards.
			string file = Path.Combine(Path.GetTempPath(), "ralnoria-" + Guid.NewGuid().ToString("N") + ".fin");
			f.FileName = file;
			Assert.True(f.Save());
			Assert.True(f.CloseFile());
			// Callers fetch rows again after this call instead of reusing rows read before it.
			Assert.True(f.OpenFile(file));
			return file;
		}

		static DataRow[] Transfers(Form1 f, int goal)
		{
			// Ordered by TransID, so index 0 is the goal's earliest-posted transfer.
			return f.dataSet1.Tables["Transactions"].Select("Flag=10 AND TransLink=" + goal, "TransID ASC");
		}

		[Fact]
		public void NewGoalWithMonthlyContributions()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				SavCenter s = Center(f);
				Assert.Equal(FormWindowState.Maximized, s.WindowState);
				// A SavEnter confirmed while the document has no account is refused with a message
				// and adds no goal.
				SavEnter e = new SavEnter();
				e.Show();
				Ui.Ok(e);
				Assert.Contains("Create an account for the goal first.", Ui.Messages);
				e.Close();
				Assert.Empty(f.dataSet1.Tables["SGoals"].Rows);

				int acc = Account(f, "Checking", 1000m);
				e = new SavEnter();
				e.Show();
				Ui.Field<TextBox>(e, "textBox1").Text = "Holiday";
				Ui.Field<TextBox>(e, "textBox2").Text = "600";
				Ui.Field<CheckBox>(e, "checkBox1").Checked = true;
				// Automatic contributions are on but no contribution amount is given, so this is
				// refused too.
				Ui.Ok(e);
				Assert.Contains("Enter the goal's name, an amount above what has been saved, and the amount of the automatic contributions.", Ui.Messages);
				e.Close();
				Assert.Empty(f.dataSet1.Tables["SGoals"].Rows);

				DateTime next = DateTime.Today.AddDays(3);
				Ui.Answer<SavEnter>(d =>
				{
					Ui.Field<TextBox>(d, "textBox1").Text = "Holiday";
					Ui.Field<TextBox>(d, "textBox2").Text = "600";
					Ui.Field<CheckBox>(d, "checkBox1").Checked = true;
					Ui.Field<TextBox>(d, "textBox3").Text = "100";
					Ui.Field<ComboBox>(d, "comboBox1").SelectedIndex = 3;
					Ui.Field<DateTimePicker>(d, "dateTimePicker2").Value = next;
					Ui.Ok(d);
				});
				// Cleared first so the assertion below shows that creating the goal marks the
				// document modified.
				f.Modified = false;
				Click(s, "button1");
				DataRow g = f.dataSet1.Tables["SGoals"].Rows[0];
				Assert.Equal("Holiday", g["Name"]);
				Assert.Equal(acc, g["AccID"]);
				Assert.Equal(600m, g["Amount"]);
				Assert.Equal(0m, g["Current"]);
				Assert.Equal(100m, g["SchAmount"]);
				Assert.Equal(3, g["Frequency"]);
				Assert.Equal(next, g["NextDate"]);
				Assert.Equal(0, g["State"]);
				Assert.True(f.Modified);
				// Row 0 is the Active Goals header; the goal follows at row 1.
				Assert.Equal("Active Goals", List(s).Items[0].Text);
				Assert.Equal("Holiday", List(s).Items[1].Text);

				// Editing keeps the account and, without automatic contributions, clears the next date.
				Select(s, "Holiday");
				Ui.Answer<SavEnter>(d =>
				{
					// When editing, the account box is locked and still shows the goal's account.
					Assert.False(d.comboBox3.Enabled);
					Assert.Equal("Checking", d.comboBox3.Text);
					Ui.Field<CheckBox>(d, "checkBox1").Checked = false;
					Ui.Ok(d);
				});
				Click(s, "button2");
				Assert.Equal(DBNull.Value, g["NextDate"]);
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void ContributionAndWithdrawalPostGoalTransfers()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = Account(f, "Checking", 1000m);
				int goal = Goal(f, acc, 500m, 0m);
				// 600 is above the 500 goal with nothing saved yet, so GoalInOut refuses it; the
				// message is checked after the Saving Center opens.
				Direct(goal, acc, "600");
				SavCenter s = Center(f);
				Select(s, "Car");
				Assert.Contains("Enter an amount greater than zero and not above 500.00.", Ui.Messages);
				// button4 contributes: the transfer takes 200 out of Checking and is recorded as
				// -200.
				InOut(s, "button4", "200");
				Select(s, "Car");
				// button3 withdraws 50 back as +50, leaving 200 - 50 = 150 in the goal and 1000 -
				// 200 + 50 = 850 in the account.
				InOut(s, "button3", "50");
				DataRow[] t = Transfers(f, goal);
				Assert.Equal(2, t.Length);
				Assert.Equal(-200m, t[0]["Amount"]);
				Assert.Equal(0, t[0]["Type"]);
				Assert.Equal(50m, t[1]["Amount"]);
				Assert.Equal(acc, t[1]["AccID"]);
				Assert.Equal("Car", t[1]["Payee"]);
				Assert.Equal(150m, f.dataSet1.Tables["SGoals"].Rows[0]["Current"]);
				DataRow a = f.dataSet1.Tables["Accounts"].Rows[0];
				Assert.Equal(850m, a["EndBalance"]);
				Assert.Equal("150.00", List(s).Items[1].SubItems[2].Text);

				// The Accounts window's "Show actual balance" leaves the goal transfers out.
				Home h = Ui.Field<Home>(f, "home");
				GlacialList view = Ui.Field<GlacialList>(h, "accview");
				Func<string> shown = () => { foreach (GLItem i in view.Items) if (i.Text.Trim() == "Checking") return i.SubItems[1].Text; return null; };
				Assert.StartsWith("850.00", shown());
				// Checked, the row shows 1,000.00, the balance without both goal transfers; the
				// box is unchecked again afterwards.
				Ui.Field<CheckBox>(h, "CMBal").Checked = true;
				Assert.StartsWith("1,000.00", shown());
				Ui.Field<CheckBox>(h, "CMBal").Checked = false;
			});
		}

		[Fact]
		public void ProgressFollowsTheSelection()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				Goal(f, Account(f, "Checking", 0m), 400m, 100m);
				SavCenter s = Center(f);
				ProgressBar bar = Ui.Field<ProgressBar>(s, "progressBar1");
				Label label = Ui.Field<Label>(s, "label1");
				Select(s, "Car");
				// 100 saved of 400 gives 25 on the bar and 25.0% in the label.
				Assert.Equal(25, bar.Value);
				Assert.True(bar.Visible && label.Visible);
				Assert.EndsWith("25.0%", label.Text);

				List(s).Items[1].Selected = false;
				// SelectionChanged is non-public, so it is called by reflection with null
				// arguments after the row is deselected; with nothing selected, bar and label both
				// hide.
				typeof(SavCenter).GetMethod("SelectionChanged", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s, new object[] { null, null });
				Assert.False(bar.Visible);
				Assert.False(label.Visible);
			});
		}

		[Fact]
		public void GoalReachingItsAmountIsFinished()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				Goal(f, Account(f, "Checking", 1000m), 500m, 450m);
				SavCenter s = Center(f);
				Select(s, "Car");
				// 450 + 50 reaches the 500 amount, so the goal becomes state 1 and moves under
				// Finished Goals, after a blank row.
				InOut(s, "button4", "50");
				Assert.Equal(1, f.dataSet1.Tables["SGoals"].Rows[0]["State"]);
				GlacialList l = List(s);
				Assert.Equal(new[] { "", "Finished Goals", "Car" }, new[] { l.Items[0].Text, l.Items[1].Text, l.Items[2].Text });
				Assert.Equal("Yeah", l.Items[2].SubItems[5].Text);
				Select(s, "Car");
				// A finished goal's contribute button only shows a message; no GoalInOut answer is
				// queued for it.
				Click(s, "button4");
				Assert.Contains("This savings goal has been completed.", Ui.Messages);
				Assert.Empty(Ui.Unanswered);
			});
		}

		[Fact]
		public void ActiveAndFinishedGoalsDeleted()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = Account(f, "Checking", 1000m);
				int active = Goal(f, acc, 500m, 0m);
				SavCenter s = Center(f);
				Select(s, "Car");
				InOut(s, "button4", "300");
				// A second goal also named Car, already finished at 100 of 100.
				int done = Goal(f, acc, 100m, 100m, 1);
				// Added positionally, so the values follow the Transactions column order; it is a
				// -100 transfer from Checking that Transfers matches for the finished goal.
				f.dataSet1.Tables["Transactions"].Rows.Add(new object[] { null, acc, DateTime.Today, "", "Car", null, null, -1, -100m, 0, 0, null, null, done, 10 });

				Select(s, "Car");
				string shown = null;
				Ui.Answer<SavDelete>(d => { shown = Ui.Field<Label>(d, "label1").Text; Ui.Ok(d); });
				f.Modified = false;
				Click(s, "button7");
				// The delete dialog states the active goal's 300 saved of its 500.
				Assert.Equal("300.00 of 500.00 has been saved for Car.", shown);
				Assert.Empty(f.dataSet1.Tables["SGoals"].Select("GoalID=" + active));
				Assert.Empty(Transfers(f, active));
				// 900 is the 1000 start less the finished goal's 100: the active goal's -300
				// transfer was removed along with the goal.
				Assert.Equal(900m, f.dataSet1.Tables["Accounts"].Rows[0]["EndBalance"]);
				Assert.True(f.Modified);

				Select(s, "Car");
				// The reply is set before the click so that the confirmation shown for the
				// finished goal is answered OK.
				Ui.Reply(DialogResult.OK);
				Click(s, "button7");
				Assert.Contains("Deleting savings goal!", Ui.Messages);
				Assert.Empty(f.dataSet1.Tables["SGoals"].Rows);
				// Both goals are gone and the list keeps no rows, headers included.
				Assert.Empty(List(s).Items);
			});
		}

		[Fact]
		public void ReopeningPostsTheDueContributions()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = Account(f, "Checking", 1000m);
				int goal = Goal(f, acc, 250m, 0m);
				DataRow g = f.dataSet1.Tables["SGoals"].Rows[0];
				g["SchAmount"] = 100m;
				// Two months overdue at 100 per step, with 250 to save.
				g["NextDate"] = DateTime.Today.AddMonths(-2);
				string file = Reopen(f);

				DataRow[] t = Transfers(f, goal);
				// Reopening posts one contribution per month up to today: 100, 100, then only the
				// 50 still missing from 250, which finishes the goal and clears its next date.
				Assert.Equal(new[] { -100m, -100m, -50m }, new[] { (decimal)t[0]["Amount"], (decimal)t[1]["Amount"], (decimal)t[2]["Amount"] });
				Assert.Equal(DateTime.Today.AddMonths(-1), t[1]["Date"]);
				g = f.dataSet1.Tables["SGoals"].Rows[0];
				Assert.Equal(250m, g["Current"]);
				Assert.Equal(1, g["State"]);
				Assert.Equal(DBNull.Value, g["NextDate"]);
				// 750 is 1000 less the 250 posted.
				Assert.Equal(750m, f.dataSet1.Tables["Accounts"].Rows[0]["CurrBalance"]);
				File.Delete(file);
			});
		}

		[Fact]
		public void FullAccountRefusesContribution()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = Account(f, "Checking", 1000m);
				int goal = Goal(f, acc, 500m, 0m);
				// Puts the account past the demo limit before the direct contribution.
				Ui.PastDemoLimit(acc);
				Direct(goal, acc, "10");
				Assert.Contains("Sorry! In demo version you cannot have more than 40 transactions per account", Ui.Messages);
				Assert.Empty(Transfers(f, goal));
				Assert.Equal(0m, f.dataSet1.Tables["SGoals"].Rows[0]["Current"]);
			});
		}

		[Fact]
		public void ReopeningStopsContributionsAtTheDemoLimit()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				int acc = Account(f, "Checking", 1000m);
				int goal = Goal(f, acc, 5000m, 0m);
				DataRow g = f.dataSet1.Tables["SGoals"].Rows[0];
				g["SchAmount"] = 100m;
				// Five monthly contributions are due, yet none is posted into an account past the
				// limit.
				g["NextDate"] = DateTime.Today.AddMonths(-5);
				Ui.PastDemoLimit(acc);
				string file = Reopen(f);
				Assert.Empty(Transfers(f, goal));
				Assert.Contains("Sorry! In demo version you cannot have more than 40 transactions per account", Ui.Messages);
				File.Delete(file);
			});
		}
	}
}
