using System;
using System.Windows.Forms;

namespace finance
{
	/// <summary>
	/// A line of the forecast list; ID is the ForeDat row it shows.
	/// </summary>
	public class myListItem : ListViewItem
	{
		public int ID;
	}
}
