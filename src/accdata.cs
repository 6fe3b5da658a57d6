/*
 * One account's id, currency, rate, type, balance and active flag, kept together. ToString returns
 * Text, so a control that displays objects through ToString shows that text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class accdata
	{
		public string Text;
		public int AccID;
		public int Currency;
		public decimal Rate;
		public int Type;
		public decimal Balance;
		public bool Active;

		public override string ToString()
		{
			return Text;
		}
	}
}
