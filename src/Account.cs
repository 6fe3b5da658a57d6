using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class Account : Form
	{
		public bool IsNew;
		public int theRow;
	}
}
