// Stand-in for SourceGrid, the grid control of App's MainForm2 and VideoListForm, written from
// those callers only: a scrolling grid of cells with value, image, tooltip and view colours, check
// box cells, rows added, inserted, hidden and selected, column sizing, and linked controls shown over
// their cell. It has no header row, sorting or editing: the callers use none.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
	[Flags]
	public enum AutoSizeMode { None = 0, EnableAutoSize = 1, EnableStretch = 2, EnableAutoSizeView = 4 }

	public enum CellOptimizeMode { ForRows }

	public enum GridSelectionMode { Row }

	public struct Position
	{
		public Position(int row, int column)
		{
			Row = row;
			Column = column;
		}

		public int Row { get; }
		public int Column { get; }
	}

	/// <summary>A control shown over the cell at Position while it is in Grid.LinkedControls.</summary>
	public class LinkedControlValue
	{
		public LinkedControlValue(Control control, Position position)
		{
			Control = control;
			Position = position;
		}

		public Control Control { get; }
		public Position Position { get; }
	}

	/// <summary>
	/// Rows here have no height of their own, and every row is drawn at the grid's fixed RowHeight,
	/// unlike SourceGrid, where each RowInfo has its own Height.
	/// </summary>
	public class RowInfo
	{
		readonly Grid grid;
		internal Cells.Cell[] Items;
		internal bool Visible = true;
		internal bool Selected;

		internal RowInfo(Grid grid, int columns)
		{
			this.grid = grid;
			Items = new Cells.Cell[columns];
		}

		public int Index { get { return grid.Rows.List.IndexOf(this); } }
	}

	public class ColumnInfo
	{
		readonly Grid grid;
		int minimalWidth = 10;
		int maximalWidth = int.MaxValue;
		// BaseWidth is the width before StretchToFit shares out the free space; Width is the one shown.
		internal int BaseWidth = 50;
		internal int Width = 50;

		internal ColumnInfo(Grid grid)
		{
			this.grid = grid;
		}

		public AutoSizeMode AutoSizeMode { get; set; }

		public int MinimalWidth
		{
			get { return minimalWidth; }
			set { minimalWidth = value; SetBaseWidth(BaseWidth); }
		}

		public int MaximalWidth
		{
			get { return maximalWidth; }
			set { maximalWidth = value; SetBaseWidth(BaseWidth); }
		}

		internal void SetBaseWidth(int width)
		{
			BaseWidth = Math.Max(minimalWidth, Math.Min(maximalWidth, width));
			Width = BaseWidth;
			grid.Changed();
		}
	}

	public class RowInfoCollection : IEnumerable<RowInfo>
	{
		readonly Grid grid;
		internal readonly List<RowInfo> List = new List<RowInfo>();

		internal RowInfoCollection(Grid grid)
		{
			this.grid = grid;
		}

		public int Count { get { return List.Count; } }

		/// <summary>Inserts an empty row at index.</summary>
		public void Insert(int index)
		{
			List.Insert(index, new RowInfo(grid, grid.ColumnsCount));
			grid.Changed();
		}

		public void HideRow(int index)
		{
			List[index].Visible = false;
			grid.Changed();
		}

		public IEnumerator<RowInfo> GetEnumerator() { return List.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return List.GetEnumerator(); }
	}

	public class ColumnInfoCollection
	{
		readonly Grid grid;
		internal readonly List<ColumnInfo> List = new List<ColumnInfo>();

		internal ColumnInfoCollection(Grid grid)
		{
			this.grid = grid;
		}

		public ColumnInfo this[int index] { get { return List[index]; } }

		/// <summary>Shares the width left free in the grid among the columns with EnableStretch.</summary>
		public void StretchToFit()
		{
			List<ColumnInfo> stretched = List.FindAll(c => (c.AutoSizeMode & AutoSizeMode.EnableStretch) != 0);
			int free = grid.ViewWidth;
			foreach (ColumnInfo column in List)
			{
				column.Width = column.BaseWidth;
				free -= column.BaseWidth;
			}
			if (free > 0)
				foreach (ColumnInfo column in stretched)
					column.Width = Math.Min(column.MaximalWidth, column.BaseWidth + free / stretched.Count);
			grid.Changed();
		}
	}

	public class RowSelection
	{
		readonly Grid grid;

		internal RowSelection(Grid grid)
		{
			this.grid = grid;
		}

		public void SelectRow(int row, bool select)
		{
			grid.Rows.List[row].Selected = select;
			grid.Invalidate();
		}

		public bool IsSelectedRow(int row)
		{
			return grid.Rows.List[row].Selected;
		}
	}

	public class LinkedControlsList : IEnumerable<LinkedControlValue>
	{
		readonly Grid grid;
		readonly List<LinkedControlValue> list = new List<LinkedControlValue>();

		internal LinkedControlsList(Grid grid)
		{
			this.grid = grid;
		}

		/// <summary>Shows the control over its cell; a control is linked to one cell at a time.</summary>
		public void Add(LinkedControlValue value)
		{
			list.RemoveAll(v => v.Control == value.Control);
			list.Add(value);
			grid.Controls.Add(value.Control);
			grid.Changed();
		}

		public void Remove(LinkedControlValue value)
		{
			if (list.Remove(value))
				grid.Controls.Remove(value.Control);
		}

		public IEnumerator<LinkedControlValue> GetEnumerator() { return list.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
	}

	public class Grid : Panel
	{
		// Fits a 16x16 image.
		const int RowHeight = 20;
		Cells.Cell hovered;

		public Grid()
		{
			Rows = new RowInfoCollection(this);
			Columns = new ColumnInfoCollection(this);
			Selection = new RowSelection(this);
			LinkedControls = new LinkedControlsList(this);
			AutoScroll = true;
			DoubleBuffered = true;
			ResizeRedraw = true;
			BackColor = SystemColors.Window;
		}

		public RowInfoCollection Rows { get; }
		public ColumnInfoCollection Columns { get; }
		public RowSelection Selection { get; }
		public LinkedControlsList LinkedControls { get; }
		public bool AutoStretchColumnsToFitWidth { get; set; }
		/// <summary>
		/// Stored but never read here, so rows keep the order they were added in; in SourceGrid it
		/// lets a click on a column header sort the rows.
		/// </summary>
		public bool EnableSort { get; set; }
		public CellOptimizeMode OptimizeMode { get; set; }
		/// <summary>
		/// Stored but never read: a click here always selects whole rows.
		/// </summary>
		public GridSelectionMode SelectionMode { get; set; }
		public string ToolTipText { get; set; }

		public int RowsCount { get { return Rows.Count; } }

		public int ColumnsCount { get { return Columns.List.Count; } }

		public Cells.Cell this[int row, int column]
		{
			get { return Rows.List[row].Items[column]; }
			set
			{
				value.Grid = this;
				Rows.List[row].Items[column] = value;
				Changed();
			}
		}

		/// <summary>Sets the number of rows and columns, keeping the cells that stay inside.</summary>
		public void Redim(int rows, int columns)
		{
			while (Columns.List.Count < columns)
				Columns.List.Add(new ColumnInfo(this));
			Columns.List.RemoveRange(columns, Columns.List.Count - columns);
			foreach (RowInfo row in Rows.List)
				Array.Resize(ref row.Items, columns);
			while (Rows.List.Count < rows)
				Rows.List.Add(new RowInfo(this, columns));
			Rows.List.RemoveRange(rows, Rows.List.Count - rows);
			Changed();
		}

		/// <summary>Sizes each column with EnableAutoSize to the widest of its shown cells.</summary>
		public void AutoSizeCells()
		{
			for (int column = 0; column < ColumnsCount; column++)
			{
				if ((Columns[column].AutoSizeMode & SourceGrid.AutoSizeMode.EnableAutoSize) == 0)
					continue;
				int width = 0;
				foreach (RowInfo row in Rows.List)
					if (row.Visible && row.Items[column] != null)
						width = Math.Max(width, row.Items[column].Measure(Font));
				Columns[column].SetBaseWidth(width);
			}
		}

		/// <summary>The width the columns can fill, less a vertical scroll bar the rows will need.</summary>
		internal int ViewWidth
		{
			get
			{
				if (!VerticalScroll.Visible && VisibleRows * RowHeight > ClientSize.Height)
					return ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
				return ClientSize.Width;
			}
		}

		int VisibleRows
		{
			get { return Rows.List.FindAll(r => r.Visible).Count; }
		}

		/// <summary>Called after any change of rows, columns or cells: resizes the scroll area,
		/// moves the linked controls over their cells and repaints.</summary>
		internal void Changed()
		{
			int width = 0;
			foreach (ColumnInfo column in Columns.List)
				width += column.Width;
			AutoScrollMinSize = new Size(width, VisibleRows * RowHeight);
			foreach (LinkedControlValue linked in LinkedControls)
			{
				Rectangle bounds = CellBounds(linked.Position);
				linked.Control.Visible = !bounds.IsEmpty;
				if (!bounds.IsEmpty)
					linked.Control.Bounds = Rectangle.Inflate(bounds, -1, -1);
			}
			Invalidate();
		}

		/// <summary>The cell's rectangle in client coordinates, or empty if its row is hidden or gone.</summary>
		Rectangle CellBounds(Position position)
		{
			if (position.Row >= Rows.Count || position.Column >= ColumnsCount || !Rows.List[position.Row].Visible)
				return Rectangle.Empty;
			int y = AutoScrollPosition.Y;
			for (int row = 0; row < position.Row; row++)
				if (Rows.List[row].Visible)
					y += RowHeight;
			int x = AutoScrollPosition.X;
			for (int column = 0; column < position.Column; column++)
				x += Columns[column].Width;
			return new Rectangle(x, y, Columns[position.Column].Width, RowHeight);
		}

		Position? HitTest(Point point)
		{
			int y = AutoScrollPosition.Y;
			for (int row = 0; row < Rows.Count; row++)
			{
				if (!Rows.List[row].Visible)
					continue;
				if (point.Y >= y && point.Y < y + RowHeight)
				{
					int x = AutoScrollPosition.X;
					for (int column = 0; column < ColumnsCount; column++)
					{
						x += Columns[column].Width;
						if (point.X >= AutoScrollPosition.X && point.X < x)
							return new Position(row, column);
					}
					return null;
				}
				y += RowHeight;
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int y = AutoScrollPosition.Y;
			foreach (RowInfo row in Rows.List)
			{
				if (!row.Visible)
					continue;
				int x = AutoScrollPosition.X;
				for (int column = 0; column < ColumnsCount; column++)
				{
					Rectangle bounds = new Rectangle(x, y, Columns[column].Width, RowHeight);
					if (row.Items[column] != null)
						row.Items[column].Paint(e.Graphics, bounds, row.Selected, Font);
					e.Graphics.DrawRectangle(SystemPens.ControlLight, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
					x += bounds.Width;
				}
				y += RowHeight;
			}
		}

		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			if (AutoStretchColumnsToFitWidth)
				Columns.StretchToFit();
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Changed();
		}

		/// <summary>A click selects the row (with Ctrl: adds or removes it) and turns a check box cell.</summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			Position? hit = HitTest(e.Location);
			if (hit == null)
				return;
			RowInfo clicked = Rows.List[hit.Value.Row];
			bool add = (ModifierKeys & Keys.Control) != 0;
			if (!add)
				foreach (RowInfo row in Rows.List)
					row.Selected = false;
			clicked.Selected = !add || !clicked.Selected;
			Cells.CheckBox checkBox = clicked.Items[hit.Value.Column] as Cells.CheckBox;
			if (checkBox != null)
				checkBox.Checked = !(checkBox.Checked ?? false);
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Position? hit = HitTest(e.Location);
			Cells.Cell cell = hit == null ? null : Rows.List[hit.Value.Row].Items[hit.Value.Column];
			if (cell == hovered)
				return;
			if (hovered != null)
				hovered.MouseLeave(this);
			hovered = cell;
			if (cell != null)
				cell.MouseEnter(this, CellBounds(hit.Value));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (hovered != null)
				hovered.MouseLeave(this);
			hovered = null;
		}
	}
}

namespace SourceGrid.Cells
{
	public class Cell
	{
		static readonly StringFormat Format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter };
		readonly List<Controllers.ToolTipText> controllers = new List<Controllers.ToolTipText>();
		object value;
		Image image;
		Views.Cell view;
		internal Grid Grid;

		public Cell(object value)
		{
			this.value = value;
		}

		public object Value
		{
			get { return value; }
			set { this.value = value; Refresh(); }
		}

		public Image Image
		{
			get { return image; }
			set { image = value; Refresh(); }
		}

		public string ToolTipText { get; set; }

		/// <summary>The colours of the cell; null draws it in the window's colours.</summary>
		public Views.Cell View
		{
			get { return view; }
			set { view = value; Refresh(); }
		}

		public void AddController(Controllers.ToolTipText controller)
		{
			controllers.Add(controller);
		}

		void Refresh()
		{
			if (Grid != null)
				Grid.Invalidate();
		}

		internal void MouseEnter(Grid grid, Rectangle bounds)
		{
			foreach (Controllers.ToolTipText controller in controllers)
				controller.Show(grid, this, bounds);
		}

		internal void MouseLeave(Grid grid)
		{
			foreach (Controllers.ToolTipText controller in controllers)
				controller.Hide(grid);
		}

		internal virtual int Measure(Font font)
		{
			return (image != null ? 18 : 0) + TextRenderer.MeasureText(Convert.ToString(value), font).Width + 6;
		}

		internal virtual void Paint(Graphics graphics, Rectangle bounds, bool selected, Font font)
		{
			Color fore = PaintBackground(graphics, bounds, selected);
			int x = bounds.X + 2;
			if (image != null)
			{
				graphics.DrawImage(image, x, bounds.Y + (bounds.Height - 16) / 2, 16, 16);
				x += 18;
			}
			using (Brush brush = new SolidBrush(fore))
				graphics.DrawString(Convert.ToString(value), font, brush, new RectangleF(x, bounds.Y, bounds.Right - x, bounds.Height), Format);
		}

		/// <summary>Fills the cell in its view's colours (a selected row without a view in the
		/// highlight colours, with one framed) and returns the colour for its text.</summary>
		internal Color PaintBackground(Graphics graphics, Rectangle bounds, bool selected)
		{
			Color back = view != null ? view.BackColor : selected ? SystemColors.Highlight : SystemColors.Window;
			using (Brush brush = new SolidBrush(back))
				graphics.FillRectangle(brush, bounds);
			if (selected && view != null)
				ControlPaint.DrawFocusRectangle(graphics, Rectangle.Inflate(bounds, -2, -2));
			return view != null ? view.ForeColor : selected ? SystemColors.HighlightText : SystemColors.WindowText;
		}
	}

	public class CheckBox : Cell
	{
		/// <summary>The callers give no caption; none is drawn.</summary>
		public CheckBox(string caption, bool? checkValue) : base(checkValue)
		{
		}

		public bool? Checked
		{
			get { return (bool?)Value; }
			set { Value = value; }
		}

		internal override int Measure(Font font)
		{
			return 20;
		}

		internal override void Paint(Graphics graphics, Rectangle bounds, bool selected, Font font)
		{
			PaintBackground(graphics, bounds, selected);
			Rectangle box = new Rectangle(bounds.X + (bounds.Width - 13) / 2, bounds.Y + (bounds.Height - 13) / 2, 13, 13);
			ControlPaint.DrawCheckBox(graphics, box, Checked == true ? ButtonState.Checked : ButtonState.Normal);
		}
	}
}

namespace SourceGrid.Cells.Views
{
	public class Cell
	{
		public Color BackColor { get; set; } = SystemColors.Window;
		public Color ForeColor { get; set; } = SystemColors.WindowText;
	}
}

namespace SourceGrid.Cells.Controllers
{
	/// <summary>Shows a cell's ToolTipText while the mouse is over the cell.</summary>
	public class ToolTipText
	{
		readonly ToolTip toolTip = new ToolTip();

		public bool IsBalloon
		{
			get { return toolTip.IsBalloon; }
			set { toolTip.IsBalloon = value; }
		}

		internal void Show(Grid grid, Cell cell, Rectangle bounds)
		{
			if (!string.IsNullOrEmpty(cell.ToolTipText))
				toolTip.Show(cell.ToolTipText, grid, bounds.Left, bounds.Bottom);
		}

		internal void Hide(Grid grid)
		{
			toolTip.Hide(grid);
		}
	}
}
