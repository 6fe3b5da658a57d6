/*
 * Builds a document with dollar and euro accounts, income and spending categories, a split
 * transaction and entries from this month and from the previous June, then opens the report viewer
 * from the Reports menu. Rows flattens the viewer's parallel lists into "name|amount" strings for
 * checking. The drawn panel is scanned for red, and a second period choice is checked against last
 * year's entries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using finance;
using Xunit;

namespace Finance.Tests
{
	public class ReportTests
	{
		/// <summary>
		/// Fills a new row from alternating column-name and value arguments, adds it and returns
		/// its first column as an int, used as the new row's ID; an odd argument count throws on
		/// the missing value.
		/// </summary>
		static int Add(DataTable t, params object[] pairs)
		{
			DataRow r = t.NewRow();
			for (int i = 0; i < pairs.Length; i += 2)
				r[(string)pairs[i]] = pairs[i + 1];
			t.Rows.Add(r);
			return (int)r[0];
		}

		static string[] Rows(viewer v)
		{
			// All four lists are read at the same index, so they must be the same length; indented
			// rows get two leading spaces.
			return Enumerable.Range(0, v.Vals.Count).Select(i => ((bool)v.Indents[i] ? "  " : "") + v.deCat.myList[i] + "|" + v.deAmount.myList[i]).ToArray();
		}

		[Fact]
		public void ReportByCategoryThisMonthAndLastYear()
		{
			Ui.Run(() =>
			{
				Form1 f = Ui.NewDoc();
				DataSet ds = f.dataSet1;
				DataTable tr = ds.Tables["Transactions"];
				ds.Tables["Currency"].Select("Code='EUR'")[0]["Rate"] = 2m;
				int usd = Add(ds.Tables["Accounts"], "Name", "Cash", "Type", 0, "Currency", f.BaseID);
				int eur = Add(ds.Tables["Accounts"], "Name", "Euro", "Type", 0, "Currency", 45);
				int salary = Add(ds.Tables["Category"], "Name", "Salary", "Type", 1);
				int food = Add(ds.Tables["Category"], "Name", "Food", "Type", 0);
				Add(ds.Tables["Category"], "Name", "Travel", "Type", 0);
				int groc = Add(ds.Tables["Subcats"], "CatID", food, "Name", "Groceries");
				int dine = Add(ds.Tables["Subcats"], "CatID", food, "Name", "Dining");
				DateTime now = DateTime.Today, last = new DateTime(now.Year - 1, 6, 15);
				Add(tr, "AccID", usd, "Date", now, "CatID", salary, "Amount", 1000m);
				Add(tr, "AccID", eur, "Date", now, "CatID", food, "SubID", dine, "Amount", -10m);
				// No category of its own: its single SplitTable line puts the -30 under Food >
				// Groceries.
				int split = Add(tr, "AccID", usd, "Date", now, "SubID", -5, "Amount", -30m);
				Add(ds.Tables["SplitTable"], "TransID", split, "CatID", food, "SubID", groc, "Amount", -30m);
				Add(tr, "AccID", eur, "Date", last, "CatID", salary, "Amount", 400m);
				Add(tr, "AccID", usd, "Date", last, "CatID", food, "SubID", groc, "Amount", -40m);

				Ui.Field<MenuItem>(f, "menuReports").PerformClick();
				viewer v = f.MdiChildren.OfType<viewer>().Single();
				Assert.Equal("This month", v.comboBox1.Text);
				// Dining shows -20.00 for the -10 entered in the Euro account at the rate of 2 set
				// above; Food adds the split's -30 for -50.00, and Travel, with no entries, gets
				// no row.
				Assert.Equal(new[] { "Income|", "Salary|1,000.00", "Total income|1,000.00", "Spending|",
					"Food|-50.00", "  Dining|-20.00", "  Groceries|-30.00", "Total spending|-50.00" }, Rows(v));
				Assert.Equal(new[] { 6, 0, 6, 6, 0, 0, 0, 6 }, v.Vals.Cast<int>());

				// Drawn: the negative amounts come out red, in brackets.
				Bitmap b = new Bitmap(v.panel2.Width, v.panel2.Height);
				v.panel2.DrawToBitmap(b, new Rectangle(0, 0, b.Width, b.Height));
				bool red = false;
				// Stops at the first strongly red pixel: red above 150, green and blue both under
				// 80.
				for (int x = 0; x < b.Width && !red; x++)
					for (int y = 0; y < b.Height && !red; y++)
					{
						Color c = b.GetPixel(x, y);
						red = c.R > 150 && c.G < 80 && c.B < 80;
					}
				Assert.True(red);

				// With index 8 only last June's entries count: the 400 in the Euro account at rate
				// 2 gives 800.00, and Groceries gives -40.00.
				v.comboBox1.SelectedIndex = 8;
				Assert.Equal(new[] { "Income|", "Salary|800.00", "Total income|800.00", "Spending|",
					"Food|-40.00", "  Groceries|-40.00", "Total spending|-40.00" }, Rows(v));
				v.Close();
			});
		}
	}
}
