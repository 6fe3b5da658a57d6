/*
 * A plain holder of an amount, category and subcategory ids, and two texts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public class splitdata
	{
		public decimal Amount;
		public int CatID;
		public int SubID;
		public string Text;
		public string description;
	}
}
