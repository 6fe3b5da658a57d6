using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class viewer : Form
	{
		public static decimal mConvert(System.Data.DataRow row)
		{
			return 0;
		}

		public static decimal mConvert(int AccID, decimal amount)
		{
			return 0;
		}

		public static decimal SplitConvert(System.Data.DataRow split, System.Data.DataRow parent)
		{
			return 0;
		}
	}
}
