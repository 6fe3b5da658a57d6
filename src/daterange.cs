using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class daterange : Form
	{
	}
}
