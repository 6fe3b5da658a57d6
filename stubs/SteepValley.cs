// Stand-in for the SteepValley XP control library (XPCommonControls), written from how src/ uses it.
// Plain panels and labels that paint their gradient or caption simply and host child controls.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SteepValley.Windows.Forms
{
	static class GradientFill
	{
		internal static void Draw(Graphics g, Rectangle r, Color from, Color to, LinearGradientMode mode)
		{
			if (r.Width <= 0 || r.Height <= 0) return;
			using (LinearGradientBrush b = new LinearGradientBrush(r, from, to, mode)) g.FillRectangle(b, r);
		}
	}

	// A panel filled with a diagonal gradient from StartColor to EndColor.
	public class XPGradientPanel : Panel
	{
		Color startColor = SystemColors.InactiveCaptionText, endColor = SystemColors.InactiveCaption;

		public XPGradientPanel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		public Color StartColor { get { return startColor; } set { startColor = value; Invalidate(); } }
		public Color EndColor { get { return endColor; } set { endColor = value; Invalidate(); } }
		public Size WatermarkSize { get; set; } = new Size(150, 150);

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			GradientFill.Draw(e.Graphics, ClientRectangle, startColor, endColor, LinearGradientMode.ForwardDiagonal);
		}
	}

	// A caption bar: blue vertical gradient with the Text in white, bold.
	public class XPCaption : UserControl
	{
		public XPCaption()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
			Font = new Font("Arial", 9F, FontStyle.Bold);
			ForeColor = Color.White;
			Size = new Size(150, 20);
		}

		protected override void OnTextChanged(System.EventArgs e) { Invalidate(); base.OnTextChanged(e); }

		protected override void OnPaint(PaintEventArgs e)
		{
			GradientFill.Draw(e.Graphics, ClientRectangle, Color.FromArgb(90, 135, 215), Color.FromArgb(3, 55, 145), LinearGradientMode.Vertical);
			Rectangle r = new Rectangle(4, 0, Width - 4, Height);
			TextRenderer.DrawText(e.Graphics, Text, Font, r, ForeColor,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			base.OnPaint(e);
		}
	}

	// A horizontal line at half height, with a shadow line offset below it, over the BackColor.
	public class XPLine : UserControl
	{
		Color lineColor = SystemColors.ControlDark, shadowColor = SystemColors.ControlLight;
		int shadowX = 1, shadowY = 1;

		public XPLine()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
		}

		public Color LineColor { get { return lineColor; } set { lineColor = value; Invalidate(); } }
		public Color ShadowColor { get { return shadowColor; } set { shadowColor = value; Invalidate(); } }
		public int ShadowOffsetX { get { return shadowX; } set { shadowX = value; Invalidate(); } }
		public int ShadowOffsetY { get { return shadowY; } set { shadowY = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			int y = Height / 2;
			using (Pen p = new Pen(shadowColor)) e.Graphics.DrawLine(p, shadowX, y + shadowY, Width - 1, y + shadowY);
			using (Pen p = new Pen(lineColor)) e.Graphics.DrawLine(p, 0, y, Width - 1 - shadowX, y);
			base.OnPaint(e);
		}
	}

	// A bordered pane with a caption on top; the controls added to it fill the rest.
	public class XPCaptionPane : Panel
	{
		readonly XPCaption caption = new XPCaption();

		public XPCaptionPane()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
			caption.Dock = DockStyle.Top;
			caption.Name = "caption";
			Padding = new Padding(1);
			Controls.Add(caption);
		}

		public XPCaption CaptionControl { get { return caption; } }
		public string CaptionText { get { return caption.Text; } set { caption.Text = value; } }

		// Docking runs from the last child to the first: keep the caption last so it takes the top first.
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control != caption) caption.SendToBack();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
		}
	}
}

namespace SteepValley.Windows.Forms.ThemedControls
{
	public enum ThemeStyle { Silver, Office2k3Style }

	public class TaskPanelFormat
	{
		Color top, bottom;
		internal Control Owner;
		internal TaskPanelFormat(Color top, Color bottom) { this.top = top; this.bottom = bottom; }
		public Color TopColor { get { return top; } set { top = value; if (Owner != null) Owner.Invalidate(); } }
		public Color BottomColor { get { return bottom; } set { bottom = value; if (Owner != null) Owner.Invalidate(); } }
	}

	// A panel filled with a vertical gradient from ThemeFormat.TopColor to ThemeFormat.BottomColor.
	public class XPTaskPanel : Panel
	{
		TaskPanelFormat format;

		public XPTaskPanel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw
				| ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
			AutoScroll = true;
			DockPadding.All = 8;
			format = new TaskPanelFormat(SystemColors.ControlLight, SystemColors.ControlLight);
			format.Owner = this;
		}

		// Both callers set the colours through ThemeFormat just after the theme.
		public ThemeStyle Theme { get; set; }

		public TaskPanelFormat ThemeFormat { get { return format; } }

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			GradientFill.Draw(e.Graphics, ClientRectangle, format.TopColor, format.BottomColor, LinearGradientMode.Vertical);
		}
	}
}
