using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class Stock : Form
	{
		public int InvID=-1;

		public static void UpdatePrice(decimal price, int invID, DateTime date, int source)
		{
		}

		public static void UpdateInv(int invID)
		{
		}
	}
}
