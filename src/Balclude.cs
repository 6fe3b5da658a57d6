using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class Balclude : Form
	{
		public Label label2=new Label();
	}
}
