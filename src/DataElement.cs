/*
 * Draws one entry of a string list as text on a Graphics surface. Numeric entries that are
 * negative are drawn in red, and can be shown in parentheses. The text is placed in a frame that
 * can be indented, aligned left, right or centre, or drawn bold.
 */
namespace finance {
	
	
	
	public class DataElement : Element {
		public System.Collections.ArrayList myList;
		public bool Numeric;
		public int type;
		public bool CStyle;
		public bool Indentable;
		public DataElement() {
			Indentable = false;
			CStyle = false;
			type = 0;
			Numeric = false;
		}
		/// <summary>
		/// A val of 6 draws bold Arial at the frame's corner and ignores the alignment; any other
		/// value uses the element's font inside the frame.
		/// </summary>
		public virtual void Draw(System.Drawing.Graphics g, int index, bool Indent, int val) {
			// Adds 8 pixels of width per point above 8, so a 10pt font adds 16; below 8pt the
			// frame shrinks.
			WExtra = ((int)itsFont.SizeInPoints - 8) * 8;
			string tmp = ((string) myList[index]);
			myBrush = new System.Drawing.SolidBrush(mColor);
			decimal fnum;
			// decimal.Parse throws on non-blank text that isn't a number.
			if (Numeric && tmp.Trim() != "" && type == 0) {
				fnum = decimal.Parse(tmp);
				if (fnum < 0m) {
					myBrush.Dispose();
					myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
					// For example, -1234.5 becomes (1,234.50) under an en-US culture.
					if (CStyle) {
						fnum = System.Math.Abs(fnum);
						tmp = "(" + fnum.ToString("N") + ")";
					}
				}
			}
			SetPos(tmp);
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			if (bAlign == bAlignment.alRight) { stringFormat.Alignment = System.Drawing.StringAlignment.Far; } 
			else if (bAlign == bAlignment.alCenter) { stringFormat.Alignment = System.Drawing.StringAlignment.Center; } 
			else { stringFormat.Alignment = System.Drawing.StringAlignment.Near; }
			System.Drawing.RectangleF rFrame;
			// An indented frame shifts right by three times the font size.
			if (!Indentable || (Indentable && !Indent)) { rFrame = new System.Drawing.RectangleF(x, y, length + WExtra, (int)itsFont.Height); } 
			else { rFrame = new System.Drawing.RectangleF(x + (itsFont.Size * 3), y, length + WExtra, (int)itsFont.Height); }
			if (val == 6) {
				System.Drawing.Font tmpfont = new System.Drawing.Font("Arial", itsFont.Size, System.Drawing.FontStyle.Bold);
				g.DrawString(tmp, tmpfont, myBrush, rFrame.X, rFrame.Y);
				tmpfont.Dispose();
			} else {
				g.DrawString(tmp, itsFont, myBrush, rFrame, stringFormat);
			}
			myBrush.Dispose();
			stringFormat.Dispose();
		}
	}
}
