using System;
using System.Drawing;
using System.Windows.Forms;

namespace finance
{
	public enum bAlignment {alLeft,alCenter,alRight}

	/// <summary>
	/// One element of a report: where it is drawn, its width, font, colour and alignment.
	/// </summary>
	public class Element
	{
		public float x;
		public float y;
		public float length;
		public int WExtra;
		public Font itsFont=new Font("Arial",8);
		public Brush myBrush;
		public Color mColor=Color.Black;
		public bAlignment bAlign=bAlignment.alLeft;

		/// <summary>
		/// Widens the element to the text about to be drawn, so that the frame never cuts it.
		/// </summary>
		public void SetPos(string text)
		{
			int w=TextRenderer.MeasureText(text,itsFont).Width;
			if(w>length+WExtra)
				length=w-WExtra;
		}
	}
}
