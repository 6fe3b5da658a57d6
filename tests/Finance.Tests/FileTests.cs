/*
 * Tests opening, saving and closing documents on the main form, plus the savings calculator. Each
 * test runs inside Ui.Run. Answers for the dialogs or message boxes it expects are queued with
 * Ui.Answer or Ui.Reply before the call that shows them. The test then checks the form's state and
 * the texts collected in Ui.Messages. Documents go to temp files with random names, then are
 * saved, closed and reopened.
 */
using System;
using System.IO;
using System.Windows.Forms;
using finance;
using Xunit;

namespace Finance.Tests
{
	public class FileTests
	{
		static string TempFile()
		{
			// The GUID in "N" format gives each call its own file name, so tests don't collide on
			// disk.
			return Path.Combine(Path.GetTempPath(), "ralnoria-" + Guid.NewGuid().ToString("N") + ".fin");
		}

		[Fact]
		public void NewSaveReopenWithPassword()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc("secret");
				Assert.Equal("USD", f.BaseCode);
				// BaseIndex is the currency's position in the list, while BaseID (checked after
				// reopening) is its id; for USD these are 139 and 140.
				Assert.Equal(139, f.BaseIndex);
				string file = TempFile();
				f.FileName = file;
				Assert.True(f.Save());
				Assert.True(f.CloseFile());
				Assert.Null(f.dataSet1);

				// The password answer must be queued before OpenFile shows the dialog. A wrong
				// password leaves no document loaded and records the message checked below.
				Ui.Answer<Password>(p => { p.textBox1.Text = "wrong"; Ui.Ok(p); });
				Assert.False(f.OpenFile(file));
				Assert.Null(f.dataSet1);
				Assert.Contains("The password is not correct.", Ui.Messages);

				Ui.Answer<Password>(p => { p.textBox1.Text = "secret"; Ui.Ok(p); });
				Assert.True(f.OpenFile(file));
				Assert.Equal("USD", f.BaseCode);
				Assert.Equal(140, f.BaseID);
				Assert.False(f.Modified);
			});
		}

		[Fact]
		public void NewCancelledLeavesNoFile()
		{
			Ui.Run(() =>
			{
				// Clearing Modified before closing keeps the close from stopping at an
				// unsaved-changes question, like the one UnsavedChangesAreOffered expects.
				Form1 f = Form1.FMain;
				f.Modified = false;
				f.CloseFile();
				Ui.Answer<NewFile>(d => d.CancelButton.PerformClick());
				Assert.False(f.NewDoc());
				Assert.Null(f.dataSet1);
			});
		}

		[Fact]
		public void UnsavedChangesAreOffered()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				f.Modified = true;
				// Cancel at the save question keeps the document open; Yes then saves to FileName
				// before closing, which is why the file exists afterwards.
				Ui.Reply(DialogResult.Cancel);
				Assert.False(f.CloseFile());
				Assert.NotNull(f.dataSet1);
				string file = TempFile();
				f.FileName = file;
				Ui.Reply(DialogResult.Yes);
				Assert.True(f.CloseFile());
				Assert.True(File.Exists(file));
			});
		}

		[Fact]
		public void OptionsAreKeptAfterReopening()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				string file = TempFile();
				f.FileName = file;
				Ui.Answer<NewFile>(d =>
				{
					Assert.False(d.isnew);
					Ui.Field<ComboBox>(d, "comboBox1").SelectedIndex = 50;
					Ui.Field<CheckBox>(d, "checkBox1").Checked = false;
					Ui.Ok(d);
				});
				// File menu item 6 opens the options dialog for the current document (isnew is
				// false). Picking currency index 50 and clearing checkBox1 also turns
				// DisplayBackupPrompt off.
				f.Menu.MenuItems[0].MenuItems[6].PerformClick();
				Assert.False(f.DisplayBackupPrompt);
				Assert.True(f.Save());
				int id = f.BaseID;
				string code = f.BaseCode;
				Assert.NotEqual("USD", code);
				f.CloseFile();

				Assert.True(f.OpenFile(file));
				Assert.Equal(50, f.BaseIndex);
				Assert.Equal(id, f.BaseID);
				Assert.Equal(code, f.BaseCode);
				Ui.Answer<NewFile>(d =>
				{
					Assert.Equal(50, Ui.Field<ComboBox>(d, "comboBox1").SelectedIndex);
					Assert.False(Ui.Field<CheckBox>(d, "checkBox1").Checked);
					d.CancelButton.PerformClick();
				});
				f.Menu.MenuItems[0].MenuItems[6].PerformClick();
				f.DisplayBackupPrompt = true;
			});
		}

		[Fact]
		public void RecentFileReopens()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				string file = TempFile();
				f.FileName = file;
				f.Save();
				f.CloseFile();
				// File menu item 8 holds the recent file, and its text ends with the path. Once
				// that file is deleted, clicking it loads nothing and the path is dropped from the
				// text.
				MenuItem recent = f.Menu.MenuItems[0].MenuItems[8];
				Assert.EndsWith(file, recent.Text);
				recent.PerformClick();
				Assert.Equal(file, f.FileName);

				File.Delete(file);
				f.CloseFile();
				f.Menu.MenuItems[0].MenuItems[8].PerformClick();
				Assert.Null(f.dataSet1);
				Assert.DoesNotContain(file, f.Menu.MenuItems[0].MenuItems[8].Text);
			});
		}

		[Fact]
		public void OtherXmlFileIsRefused()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				string file = TempFile();
				File.WriteAllText(file, "<Settings><Item>1</Item></Settings>");
				Assert.False(f.OpenFile(file));
				// Assert.Single also proves only one message was shown; the document already open
				// stays loaded.
				Assert.StartsWith("The file " + file + " cannot be opened.", Assert.Single(Ui.Messages));
				Assert.NotNull(f.dataSet1);
				File.Delete(file);
			});
		}

		[Fact]
		public void SavingsCalculator()
		{
			Ui.Run(() =>
			{
				Savings s = new Savings();
				s.Show();
				Ui.Field<TextBox>(s, "initialBalanceText").Text = "1000";
				Ui.Field<TextBox>(s, "rateText").Text = "6";
				Ui.Field<TextBox>(s, "monthsText").Text = "12";
				Ui.Field<TextBox>(s, "monthlySavingsText").Text = "100";
				// Starting from 1000 with twelve deposits of 100 gives 2200. The expected total is
				// 2,301.40, so 101.40 of it is interest, spread over 13 schedule rows.
				Assert.Equal("2,301.40", Ui.Field<TextBox>(s, "totalText").Text);
				Assert.Equal("101.40", Ui.Field<TextBox>(s, "totalInterestText").Text);
				Assert.Equal(13, Ui.Field<ListView>(s, "scheduleList").Items.Count);

				// A blank rate adds no message.
				Ui.Field<TextBox>(s, "rateText").Text = "  ";
				Assert.Empty(Ui.Messages);

				// Past the year 9999, then past what an int holds: the schedule of 12 months stays.
				Ui.Field<TextBox>(s, "rateText").Text = "6";
				foreach (string months in new[] { "100000", "99999999999" })
					Ui.Field<TextBox>(s, "monthsText").Text = months;
				Assert.Equal(new[] { "Invalid number", "Invalid number" }, Ui.Messages);
				Assert.Equal(13, Ui.Field<ListView>(s, "scheduleList").Items.Count);
				s.Close();
			});
		}
	}
}
