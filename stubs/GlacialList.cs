// Stand-in for the GlacialList control library (GlacialComponents), written from how src/ uses it.
// Only what src/ relies on: a single-select, owner-drawn list with columns, sub-items, check boxes,
// scroll bars and the two events the program handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GlacialComponents.Controls.Common;

namespace GlacialComponents.Controls.Common
{
	public enum SortTypes { None, InsertionSort, QuickSort, SortString, SortFull }
	public enum ItemComparerTypes { Default, Numeric, Date, DateTime, TypeDateTime }
}

namespace GlacialComponents.Controls
{
	public enum GLGridTypes { gridNormal = 0, gridOnExists, gridNone, gridOutline, gridFocused, None }
	public enum GLGridLines { gridBoth = 0, gridHorizontal = 2 }
	public enum GLChangedTypes { Checked }

	public delegate void GLChangedEventHandler(object sender, GLChangedEventArgs e);

	public class GLClickEventArgs : EventArgs
	{
		internal GLClickEventArgs(int itemIndex) { ItemIndex = itemIndex; }
		public int ItemIndex { get; private set; }
	}

	public class GLChangedEventArgs : EventArgs
	{
		internal GLChangedEventArgs(GLChangedTypes type, GLItem item) { ChangedType = type; Item = item; }
		public GLChangedTypes ChangedType { get; private set; }
		public GLItem Item { get; private set; }
	}

	public class GLSubItem
	{
		string text = "";
		Color foreColor = Color.Empty;
		Font font;
		bool isChecked;
		internal GLItem Owner;

		public string Text { get { return text; } set { text = value ?? ""; Changed(); } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; Changed(); } }
		public Font Font { get { return font; } set { font = value; Changed(); } }

		// Raises the list's ItemChangedEvent once per real change, and only while the row is in a list.
		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				Changed();
				if (Owner != null && Owner.List != null) Owner.List.RaiseItemChanged(Owner);
			}
		}

		void Changed() { if (Owner != null && Owner.List != null) Owner.List.Invalidate(); }
	}

	public class GLSubItemCollection
	{
		readonly List<GLSubItem> list = new List<GLSubItem>();
		readonly GLItem owner;
		internal GLSubItemCollection(GLItem owner) { this.owner = owner; }

		// Indexing past the end creates the missing (empty) sub-items, as the callers expect.
		public GLSubItem this[int index]
		{
			get
			{
				while (list.Count <= index) Add(new GLSubItem());
				return list[index];
			}
		}

		public GLSubItem Add(string text)
		{
			GLSubItem s = new GLSubItem();
			s.Text = text;
			Add(s);
			return s;
		}

		public int Add(GLSubItem item)
		{
			item.Owner = owner;
			list.Add(item);
			if (owner.List != null) owner.List.Invalidate();
			return list.Count - 1;
		}

		internal int Count { get { return list.Count; } }
		internal GLSubItem Get(int index) { return index < list.Count ? list[index] : null; }
	}

	public class GLItem
	{
		Color foreColor = Color.Empty;
		Font font;
		bool selected;
		internal GlacialList List;

		public GLItem() { SubItems = new GLSubItemCollection(this); }

		public GLSubItemCollection SubItems { get; private set; }
		public string Text { get { return SubItems[0].Text; } set { SubItems[0].Text = value; } }
		public bool Checked { get { return SubItems[0].Checked; } set { SubItems[0].Checked = value; } }
		public Color ForeColor { get { return foreColor; } set { foreColor = value; Repaint(); } }
		public Font Font { get { return font; } set { font = value; Repaint(); } }

		// Single select: selecting a row in a list deselects every other row of that list.
		public bool Selected
		{
			get { return selected; }
			set
			{
				if (value && List != null)
					foreach (GLItem other in List.Items)
						other.selected = false;
				selected = value;
				Repaint();
			}
		}

		internal void SetSelectedFlag(bool value) { selected = value; }
		void Repaint() { if (List != null) List.Invalidate(); }
	}

	public class GLItemCollection : IEnumerable
	{
		internal List<GLItem> List = new List<GLItem>();
		readonly GlacialList owner;
		internal GLItemCollection(GlacialList owner) { this.owner = owner; }

		public GLItem this[int index] { get { return List[index]; } }
		public int Count { get { return List.Count; } }

		public int Add(GLItem item)
		{
			item.List = owner;
			List.Add(item);
			owner.ItemsChanged();
			return List.Count - 1;
		}

		public void Remove(GLItem item)
		{
			if (!List.Remove(item)) return;
			item.List = null;
			item.SetSelectedFlag(false);
			owner.ItemsChanged();
		}

		public void Clear()
		{
			foreach (GLItem item in List) { item.List = null; item.SetSelectedFlag(false); }
			List.Clear();
			owner.ItemsChanged();
		}

		public ArrayList SelectedItems
		{
			get { return new ArrayList(List.Where(i => i.Selected).ToArray()); }
		}

		public ArrayList SelectedIndicies
		{
			get
			{
				ArrayList result = new ArrayList();
				for (int i = 0; i < List.Count; i++)
					if (List[i].Selected) result.Add(i);
				return result;
			}
		}

		public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
	}

	public class GLColumn
	{
		string text = "";
		int width = 100;
		bool visible = true;
		ContentAlignment alignment = ContentAlignment.MiddleLeft;
		bool checkBoxes;
		internal GlacialList List;
		internal bool Ascending;

		public string Name { get; set; }
		public string Text { get { return text; } set { text = value ?? ""; Changed(); } }
		public int Width { get { return width; } set { width = value; Changed(); } }
		public bool Visible { get { return visible; } set { visible = value; Changed(); } }
		public ContentAlignment TextAlignment { get { return alignment; } set { alignment = value; Changed(); } }
		public bool CheckBoxes { get { return checkBoxes; } set { checkBoxes = value; Changed(); } }
		public SortTypes SortType { get; set; }
		public ItemComparerTypes ItemComparerType { get; set; }

		// Stable sort of the owning list on this column, toggling ascending/descending.
		public void Sort() { if (List != null) List.SortOn(this); }

		internal bool Shown { get { return visible && width > 0; } }
		void Changed() { if (List != null) List.ItemsChanged(); }
	}

	public class GLColumnCollection
	{
		internal List<GLColumn> List = new List<GLColumn>();
		readonly GlacialList owner;
		internal GLColumnCollection(GlacialList owner) { this.owner = owner; }

		public GLColumn this[int index] { get { return List[index]; } }
		public GLColumn this[string name] { get { return List.FirstOrDefault(c => c.Name == name); } }

		public void AddRange(GLColumn[] columns)
		{
			foreach (GLColumn c in columns) { c.List = owner; List.Add(c); }
			owner.ItemsChanged();
		}
	}

	public class GlacialList : Control
	{
		public delegate void ClickedEventHandler(object sender, GLClickEventArgs e);
		public event ClickedEventHandler SelectedIndexChanged;
		/// <summary>
		/// In this stub the event is raised only when a check box changes, always with
		/// GLChangedTypes.Checked, whereas GlacialList also reports other kinds of item changes
		/// through it.
		/// </summary>
		public event GLChangedEventHandler ItemChangedEvent;

		const int BoxSize = 13, BoxPad = 2;
		readonly VScrollBar vbar = new VScrollBar();
		readonly HScrollBar hbar = new HScrollBar();
		int itemHeight = 18, headerHeight = 22;
		bool headerVisible = true;
		bool layoutDirty = true;
		GLItem focusedItem;

		public GlacialList()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.StandardClick
				| ControlStyles.StandardDoubleClick, true);
			TabStop = true;
			BackColor = SystemColors.Window;
			Columns = new GLColumnCollection(this);
			Items = new GLItemCollection(this);
			vbar.Visible = hbar.Visible = false;
			vbar.ValueChanged += delegate { Invalidate(); };
			hbar.ValueChanged += delegate { Invalidate(); };
			Controls.Add(vbar);
			Controls.Add(hbar);
		}

		public GLColumnCollection Columns { get; private set; }
		public GLItemCollection Items { get; private set; }
		public ArrayList SelectedItems { get { return Items.SelectedItems; } }
		public ArrayList SelectedIndicies { get { return Items.SelectedIndicies; } }

		public bool AutoHeight { get; set; }
		public GLGridTypes GridTypes { get; set; }
		public GLGridLines GridLines { get; set; }
		/// <summary>
		/// Only stored: this stub draws no hover highlight, while GlacialList uses this color for
		/// the row under the mouse when hot tracking is on.
		/// </summary>
		public Color HotTrackingColor { get; set; }
		/// <summary>
		/// Only stored: this stub never draws images from the list, whereas GlacialList draws the
		/// image a sub-item selects from it beside that sub-item's text.
		/// </summary>
		public ImageList ImageList { get; set; }
		public bool ItemWordWrap { get; set; }
		public Color SelectedTextColor { get; set; } = SystemColors.HighlightText;
		public Color SelectionColor { get; set; } = SystemColors.Highlight;
		public Color UnfocusedSelectionColor { get; set; } = SystemColors.Highlight;
		public bool AlternatingColors { get; set; }
		public Color AlternateBackground { get; set; } = Color.WhiteSmoke;
		public int ItemHeight { get { return itemHeight; } set { itemHeight = Math.Max(1, value); ItemsChanged(); } }
		public int HeaderHeight { get { return headerHeight; } set { headerHeight = value; ItemsChanged(); } }
		public bool HeaderVisible { get { return headerVisible; } set { headerVisible = value; ItemsChanged(); } }

		int HeaderH { get { return headerVisible ? Math.Max(0, headerHeight) : 0; } }
		int TotalWidth { get { return Columns.List.Where(c => c.Shown).Sum(c => c.Width); } }
		int XOffset { get { return hbar.Visible ? hbar.Value : 0; } }
		int TopRow { get { return vbar.Visible ? vbar.Value : 0; } }

		// The area under the header and beside the scroll bars, where rows are drawn.
		Rectangle DataArea
		{
			get
			{
				int w = ClientSize.Width - (vbar.Visible ? vbar.Width : 0);
				int h = ClientSize.Height - HeaderH - (hbar.Visible ? hbar.Height : 0);
				return new Rectangle(0, HeaderH, Math.Max(0, w), Math.Max(0, h));
			}
		}

		int FullRows { get { return Math.Max(1, DataArea.Height / itemHeight); } }

		internal void ItemsChanged() { layoutDirty = true; Invalidate(); }

		internal void RaiseItemChanged(GLItem item)
		{
			if (ItemChangedEvent != null) ItemChangedEvent(this, new GLChangedEventArgs(GLChangedTypes.Checked, item));
		}

		void UpdateScrollBars()
		{
			layoutDirty = false;
			int w = ClientSize.Width, h = ClientSize.Height, total = TotalWidth;
			bool hv = false, vv = false;
			for (int pass = 0; pass < 2; pass++)
			{
				hv = total > w - (vv ? vbar.Width : 0);
				vv = Items.Count * itemHeight > h - HeaderH - (hv ? hbar.Height : 0);
			}
			vbar.Bounds = new Rectangle(w - vbar.Width, 0, vbar.Width, Math.Max(0, h - (hv ? hbar.Height : 0)));
			hbar.Bounds = new Rectangle(0, h - hbar.Height, Math.Max(0, w - (vv ? vbar.Width : 0)), hbar.Height);
			vbar.Visible = vv;
			hbar.Visible = hv;
			int rows = FullRows;
			vbar.Maximum = Math.Max(0, Items.Count - 1);
			vbar.LargeChange = rows;
			vbar.Value = Math.Max(0, Math.Min(vbar.Value, Items.Count - rows));
			int page = Math.Max(1, DataArea.Width);
			hbar.Maximum = Math.Max(0, total - 1);
			hbar.LargeChange = page;
			hbar.SmallChange = 20;
			hbar.Value = Math.Max(0, Math.Min(hbar.Value, total - page));
		}

		void SyncLayout() { if (layoutDirty) UpdateScrollBars(); }

		protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); UpdateScrollBars(); }

		public void EnsureVisible(int index)
		{
			SyncLayout();
			if (index < 0 || index >= Items.Count || !vbar.Visible) return;
			int rows = FullRows, top = vbar.Value;
			if (index < top) top = index;
			else if (index >= top + rows) top = index - rows + 1;
			vbar.Value = Math.Max(0, Math.Min(top, Items.Count - rows));
		}

		public GLItem GetItemAt(int x, int y)
		{
			SyncLayout();
			Rectangle area = DataArea;
			if (!area.Contains(x, y)) return null;
			int row = TopRow + (y - area.Top) / itemHeight;
			return row < Items.Count ? Items[row] : null;
		}

		// Returns the index of the column under x (client coordinates) and its left edge, or -1.
		int ColumnAt(int x, out int left)
		{
			left = -XOffset;
			for (int i = 0; i < Columns.List.Count; i++)
			{
				GLColumn c = Columns.List[i];
				if (!c.Shown) continue;
				if (x >= left && x < left + c.Width) return i;
				left += c.Width;
			}
			return -1;
		}

		internal void SortOn(GLColumn column)
		{
			int index = Columns.List.IndexOf(column);
			if (index < 0) return;
			column.Ascending = !column.Ascending;
			Comparer<string> cmp = Comparer<string>.Create((a, b) => CompareText(a, b, column.ItemComparerType));
			Func<GLItem, string> key = item => { GLSubItem s = item.SubItems.Get(index); return s == null ? "" : s.Text; };
			// The stub sorts the same way for every SortType other than None, with a stable LINQ
			// ordering by each row's cell text, whereas GlacialList picks the sorting method by
			// the column's SortType.
			Items.List = (column.Ascending ? Items.List.OrderBy(key, cmp) : Items.List.OrderByDescending(key, cmp)).ToList();
			Invalidate();
		}

		static int CompareText(string a, string b, ItemComparerTypes type)
		{
			if (type == ItemComparerTypes.Date || type == ItemComparerTypes.DateTime || type == ItemComparerTypes.TypeDateTime)
			{
				DateTime da, db;
				bool oka = DateTime.TryParse(a, out da), okb = DateTime.TryParse(b, out db);
				if (oka && okb) return da.CompareTo(db);
				if (oka != okb) return oka ? 1 : -1;
			}
			else
			{
				decimal na, nb;
				NumberStyles ns = NumberStyles.Any;
				bool oka = decimal.TryParse(a, ns, CultureInfo.CurrentCulture, out na);
				bool okb = decimal.TryParse(b, ns, CultureInfo.CurrentCulture, out nb);
				if (oka && okb) return na.CompareTo(nb);
				if (type == ItemComparerTypes.Numeric && oka != okb) return oka ? 1 : -1;
			}
			return string.CompareOrdinal(a, b);
		}

		// Selection by mouse: select, scroll to it, then tell the listeners.
		void UserSelect(int index)
		{
			GLItem item = Items[index];
			bool changed = item != focusedItem || !item.Selected;
			item.Selected = true;
			focusedItem = item;
			EnsureVisible(index);
			if (changed && SelectedIndexChanged != null) SelectedIndexChanged(this, new GLClickEventArgs(index));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			SyncLayout();
			if (e.Button == MouseButtons.Left)
			{
				int left;
				int col = ColumnAt(e.X, out left);
				if (e.Y < HeaderH)
				{
					if (col >= 0 && Columns[col].SortType != SortTypes.None) Columns[col].Sort();
				}
				else
				{
					GLItem item = GetItemAt(e.X, e.Y);
					if (item != null)
					{
						UserSelect(Items.List.IndexOf(item));
						if (col >= 0 && Columns[col].CheckBoxes && e.X >= left + BoxPad && e.X < left + BoxPad + BoxSize)
						{
							GLSubItem s = item.SubItems[col];
							s.Checked = !s.Checked;
						}
					}
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
		protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }

		static StringFormat Format(ContentAlignment a, bool wrap)
		{
			StringFormat f = new StringFormat();
			string n = a.ToString();
			f.Alignment = n.EndsWith("Left") ? StringAlignment.Near : n.EndsWith("Right") ? StringAlignment.Far : StringAlignment.Center;
			f.LineAlignment = n.StartsWith("Top") ? StringAlignment.Near : n.StartsWith("Bottom") ? StringAlignment.Far : StringAlignment.Center;
			if (!wrap) f.FormatFlags = StringFormatFlags.NoWrap;
			f.Trimming = StringTrimming.EllipsisCharacter;
			return f;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			SyncLayout();
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			Rectangle area = DataArea;
			List<GLColumn> cols = Columns.List;
			int x0 = -XOffset, right = x0 + TotalWidth;
			bool grid = GridTypes != GLGridTypes.gridNone && GridTypes != GLGridTypes.None;
			int lastRow = Math.Min(Items.Count, TopRow + area.Height / itemHeight + 1);
			int gridBottom = GridTypes == GLGridTypes.gridOnExists ? area.Top + (lastRow - TopRow) * itemHeight : area.Bottom;

			g.SetClip(area);
			for (int r = TopRow; r < lastRow; r++)
			{
				GLItem item = Items[r];
				int y = area.Top + (r - TopRow) * itemHeight;
				Rectangle row = new Rectangle(x0, y, Math.Max(right, area.Right) - x0, itemHeight);
				if (item.Selected)
					using (Brush b = new SolidBrush(Focused ? SelectionColor : UnfocusedSelectionColor)) g.FillRectangle(b, row);
				else if (AlternatingColors && r % 2 == 1)
					using (Brush b = new SolidBrush(AlternateBackground)) g.FillRectangle(b, row);
				int x = x0;
				for (int c = 0; c < cols.Count; c++)
				{
					if (!cols[c].Shown) continue;
					Rectangle cell = new Rectangle(x, y, cols[c].Width, itemHeight);
					x += cols[c].Width;
					GLSubItem s = item.SubItems.Get(c);
					Rectangle textRect = Rectangle.Inflate(cell, -2, 0);
					if (cols[c].CheckBoxes)
					{
						Rectangle box = new Rectangle(cell.X + BoxPad, y + (itemHeight - BoxSize) / 2, BoxSize, BoxSize);
						ControlPaint.DrawCheckBox(g, box, s != null && s.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
						textRect = new Rectangle(box.Right + 2, y, Math.Max(0, cell.Right - box.Right - 4), itemHeight);
					}
					if (s == null || s.Text.Length == 0) continue;
					Color color = item.Selected ? SelectedTextColor
						: s.ForeColor != Color.Empty ? s.ForeColor : item.ForeColor != Color.Empty ? item.ForeColor : ForeColor;
					using (Brush b = new SolidBrush(color))
					using (StringFormat f = Format(cols[c].TextAlignment, ItemWordWrap))
						g.DrawString(s.Text, s.Font ?? item.Font ?? Font, b, textRect, f);
				}
			}
			if (grid)
				using (Pen p = new Pen(SystemColors.ControlLight))
				{
					int gridRight = GridTypes == GLGridTypes.gridOnExists ? right : Math.Max(right, area.Right);
					for (int y = area.Top + itemHeight - 1; y < gridBottom; y += itemHeight)
						g.DrawLine(p, x0, y, gridRight, y);
					if (GridLines == GLGridLines.gridBoth)
					{
						int x = x0;
						foreach (GLColumn c in cols.Where(c => c.Shown))
						{
							x += c.Width;
							g.DrawLine(p, x - 1, area.Top, x - 1, gridBottom - 1);
						}
					}
				}
			g.ResetClip();

			if (HeaderH > 0)
			{
				g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, HeaderH);
				int x = x0;
				foreach (GLColumn c in cols.Where(c => c.Shown))
				{
					Rectangle cell = new Rectangle(x, 0, c.Width, HeaderH);
					x += c.Width;
					ControlPaint.DrawBorder3D(g, cell, Border3DStyle.RaisedInner);
					using (Brush b = new SolidBrush(ForeColor))
					using (StringFormat f = Format(c.TextAlignment, false))
						g.DrawString(c.Text, Font, b, Rectangle.Inflate(cell, -3, 0), f);
				}
			}
			base.OnPaint(e);
		}
	}
}
