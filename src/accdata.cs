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

		public override string ToString()
		{
			return Text;
		}
	}
}
