using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class BudIntro : Form
	{
		public RadioButton radioButton1=new RadioButton();
	}
}
