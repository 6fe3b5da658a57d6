// Stand-in for the ChartFX Lite charting control (SoftwareFX.ChartFX.Lite), written from how src/ uses it
// (Forecast.cs). It keeps the chart's data and settings and hands the drawing to ZedGraph.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZedGraph;

namespace SoftwareFX.ChartFX.Lite
{
	public enum Gallery { Lines, Area }
	public enum MarkerShape { None }
	public enum COD { Values }
	[Flags] public enum ClearDataFlag { Values = 1, Legend = 2 }

	// Series is the index of the series hit (-1 for none); Point is then a valid point index.
	public class MouseEventArgsX : MouseEventArgs
	{
		internal MouseEventArgsX(MouseEventArgs e, int series, int point)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { Series = series; Point = point; }
		public int Series { get; private set; }
		public int Point { get; private set; }
	}

	public delegate void MouseEventHandlerX(object sender, MouseEventArgsX e);

	public class ValueCollection
	{
		readonly Chart chart;
		internal ValueCollection(Chart chart) { this.chart = chart; }
		public double this[int series, int point]
		{
			get { return chart.Data[series, point]; }
			set
			{
				if (series >= chart.NSeries || point >= chart.NValues)
					chart.SetSize(Math.Max(series + 1, chart.NSeries), Math.Max(point + 1, chart.NValues));
				chart.Data[series, point] = value;
			}
		}
	}

	public class SeriesAttributes
	{
		readonly Chart chart;
		Gallery? gallery;
		internal SeriesAttributes(Chart chart, Color color) { this.chart = chart; Color = color; }
		public Gallery Gallery { get { return gallery ?? chart.Gallery; } set { gallery = value; } }
		public Color Color { get; set; }
	}

	public class SeriesCollection
	{
		static readonly Color[] Palette = { Color.RoyalBlue, Color.Firebrick, Color.ForestGreen, Color.DarkOrange,
			Color.MediumPurple, Color.Teal, Color.Goldenrod, Color.DeepPink, Color.SaddleBrown, Color.SlateGray,
			Color.Olive, Color.SteelBlue };
		readonly List<SeriesAttributes> list = new List<SeriesAttributes>();
		readonly Chart chart;
		internal SeriesCollection(Chart chart) { this.chart = chart; }
		public SeriesAttributes this[int index]
		{
			get
			{
				while (list.Count <= index) list.Add(new SeriesAttributes(chart, Palette[list.Count % Palette.Length]));
				return list[index];
			}
		}
	}

	public class LabelCollection
	{
		readonly List<string> list = new List<string>();
		public string this[int index]
		{
			get { return index < list.Count ? list[index] : ""; }
			set { while (list.Count <= index) list.Add(""); list[index] = value ?? ""; }
		}
		internal void Clear() { list.Clear(); }
	}

	public class ValueFormat
	{
		public string CustomFormat { get; set; }
	}

	public class Axis
	{
		internal Axis() { LabelsFormat = new ValueFormat(); }
		public ValueFormat LabelsFormat { get; private set; }
	}

	public class Chart : Control
	{
		internal double[,] Data = new double[0, 0];
		GraphPane pane;
		bool border = true, serLegBox;
		Color insideColor = Color.White;
		int lineWidth = 1;

		public Chart()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw, true);
			BackColor = Color.White;
			Value = new ValueCollection(this);
			Series = new SeriesCollection(this);
			SerLeg = new LabelCollection();
			Legend = new LabelCollection();
			AxisY = new Axis();
		}

		public new event MouseEventHandlerX MouseDown;
		public new event MouseEventHandlerX DoubleClick;

		public int NSeries { get { return Data.GetLength(0); } set { SetSize(value, NValues); } }
		public int NValues { get { return Data.GetLength(1); } set { SetSize(NSeries, value); } }
		public Gallery Gallery { get; set; }
		/// <summary>
		/// MarkerShape is only stored here: every curve is drawn without point markers whatever its
		/// value, whereas ChartFX draws a marker at each point in the shape this property names.
		/// </summary>
		public MarkerShape MarkerShape { get; set; }
		public int LineWidth { get { return lineWidth; } set { lineWidth = value; Invalidate(); } }
		public Color InsideColor { get { return insideColor; } set { insideColor = value; Invalidate(); } }
		public bool Border { get { return border; } set { border = value; Invalidate(); } }
		public bool SerLegBox { get { return serLegBox; } set { serLegBox = value; Invalidate(); } }
		/// <summary>
		/// ToolBar is only stored: this stub never shows a toolbar, while ChartFX shows its chart
		/// toolbar above the chart when this is true.
		/// </summary>
		public bool ToolBar { get; set; }
		public ValueCollection Value { get; private set; }
		public SeriesCollection Series { get; private set; }
		public LabelCollection SerLeg { get; private set; }
		public LabelCollection Legend { get; private set; }
		public Axis AxisY { get; private set; }

		internal void SetSize(int nSeries, int nPoints)
		{
			double[,] d = new double[Math.Max(0, nSeries), Math.Max(0, nPoints)];
			for (int s = 0; s < Math.Min(nSeries, NSeries); s++)
				for (int p = 0; p < Math.Min(nPoints, NValues); p++)
					d[s, p] = Data[s, p];
			Data = d;
			Invalidate();
		}

		public void OpenData(COD what, int nSeries, int nPoints) { SetSize(nSeries, nPoints); }
		public void CloseData(COD what) { Invalidate(); }
		public void RecalcScale() { Invalidate(); }

		public void ClearData(ClearDataFlag what)
		{
			if ((what & ClearDataFlag.Values) != 0) Data = new double[0, 0];
			if ((what & ClearDataFlag.Legend) != 0) Legend.Clear();
			Invalidate();
		}

		GraphPane BuildPane()
		{
			GraphPane p = new GraphPane(ClientRectangle, "", "", "");
			p.IsFontsScaled = false;
			p.IsPenWidthScaled = false;
			p.Title.IsVisible = false;
			p.Margin.All = 2;
			p.Margin.Top = 6;
			p.Border.IsVisible = border;
			p.Fill = new Fill(BackColor);
			p.Chart.Fill = new Fill(insideColor);
			p.Legend.IsVisible = serLegBox;
			p.Legend.Position = LegendPos.Right;
			p.Legend.FontSpec.Size = 8;
			p.Legend.Gap = 0.2f;
			foreach (ZedGraph.Axis a in new ZedGraph.Axis[] { p.XAxis, p.YAxis })
			{
				a.Title.IsVisible = false;
				a.Scale.FontSpec.Size = 8;
				a.MajorTic.IsOpposite = a.MinorTic.IsOpposite = false;
				a.MinorTic.IsOutside = a.MinorTic.IsInside = false;
			}
			p.YAxis.MajorGrid.IsVisible = true;
			p.YAxis.MajorGrid.Color = Color.LightGray;
			p.YAxis.Scale.MagAuto = false;
			p.YAxis.ScaleFormatEvent += (gp, axis, val, index) => val.ToString(AxisY.LabelsFormat.CustomFormat ?? "#,##0.##");

			int n = NValues;
			string[] labels = new string[n];
			for (int i = 0; i < n; i++) labels[i] = Legend[i];
			p.XAxis.Type = AxisType.Text;
			p.XAxis.Scale.TextLabels = labels;
			// Thin the point labels: about one per 40 pixels of width.
			int step = Math.Max(1, (int)Math.Ceiling(n / Math.Max(1.0, (Width - (serLegBox ? 140 : 60)) / 40.0)));
			p.XAxis.Scale.MajorStepAuto = p.XAxis.Scale.MinorStepAuto = false;
			p.XAxis.Scale.MajorStep = p.XAxis.Scale.MinorStep = step;

			for (int s = 0; s < NSeries; s++)
			{
				double[] xs = new double[n], ys = new double[n];
				for (int i = 0; i < n; i++) { xs[i] = i + 1; ys[i] = Data[s, i]; }
				LineItem li = p.AddCurve(SerLeg[s], xs, ys, Series[s].Color, SymbolType.None);
				li.Line.Width = lineWidth;
				if (Series[s].Gallery == Gallery.Area) li.Line.Fill = new Fill(Series[s].Color);
			}
			return p;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (Width > 0 && Height > 0)
			{
				pane = BuildPane();
				pane.AxisChange(e.Graphics);
				pane.Draw(e.Graphics);
			}
			base.OnPaint(e);
		}

		// Point: the nearest point for x. Series: the top-most series whose line passes near (x, y),
		// or whose filled area contains it; -1 when none does or there is no data.
		MouseEventArgsX HitTest(MouseEventArgs e)
		{
			int n = NValues, series = -1, point = 0;
			if (pane != null && n > 0 && NSeries > 0 && pane.Chart.Rect.Contains(e.X, e.Y))
			{
				double x, y;
				pane.ReverseTransform(new PointF(e.X, e.Y), out x, out y);
				point = Math.Max(0, Math.Min(n - 1, (int)Math.Round(x) - 1));
				double min = pane.YAxis.Scale.Min, max = pane.YAxis.Scale.Max;
				float baseY = pane.GeneralTransform(point + 1, Math.Max(min, Math.Min(max, 0)), CoordType.AxisXYScale).Y;
				for (int s = 0; s < NSeries && series < 0; s++)
				{
					float py = pane.GeneralTransform(point + 1, Data[s, point], CoordType.AxisXYScale).Y;
					bool nearLine = Math.Abs(e.Y - py) <= lineWidth / 2 + 4;
					bool inArea = Series[s].Gallery == Gallery.Area && e.Y >= Math.Min(py, baseY) && e.Y <= Math.Max(py, baseY);
					if (nearLine || inArea) series = s;
				}
			}
			return new MouseEventArgsX(e, series, series < 0 ? 0 : point);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (MouseDown != null) MouseDown(this, HitTest(e));
		}

		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			if (DoubleClick != null) DoubleClick(this, HitTest(e));
		}
	}
}
