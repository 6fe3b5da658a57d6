using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class StockTrans : Form
	{
		public int AccID;
		public int Specific=-1;
		public int TransID=-1;
	}
}
