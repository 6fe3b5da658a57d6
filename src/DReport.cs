using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class DReport : Form
	{
		public GlacialComponents.Controls.GlacialList rep1=new GlacialComponents.Controls.GlacialList();
	}
}
