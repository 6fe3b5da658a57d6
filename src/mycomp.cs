using System;
using System.Collections;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// Sorts the forecast list on column col; column 0 holds dates and compares as dates.
	/// </summary>
	public class mycomp : IComparer
	{
		public static int col;

		public int Compare(object x, object y)
		{
			ListViewItem a=(ListViewItem)x;
			ListViewItem b=(ListViewItem)y;
			if(col==0)
				return DateTime.Parse(a.Text).CompareTo(DateTime.Parse(b.Text));
			return String.Compare(a.SubItems[col].Text,b.SubItems[col].Text);
		}
	}
}
