using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class SingleSel : Form
	{
		public ListBox listBox1=new ListBox();
	}
}
