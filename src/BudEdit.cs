using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class BudEdit : Form
	{
		public int Type;
		public int BudID=-1;
	}
}
