using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class FindForm : Form
	{
		public bool showing;
		public int Type;
		public ComboBox comboBox1=new ComboBox();
	}
}
