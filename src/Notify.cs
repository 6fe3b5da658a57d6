using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class Notify : Form
	{
		public Label label1=new Label();
		public Label label2=new Label();
	}
}
