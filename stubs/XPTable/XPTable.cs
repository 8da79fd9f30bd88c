// Stand-in for the XPTable table control (outside code that no registry serves). Only the members
// that 030 (file dialogs), 018 (UcMonitor) and 065 (UcTerminal) call: a table model of rows and
// cells, a column model, plain drawing of header, rows and grid, row selection by mouse with the
// SelectionChanged event, CellDoubleClick, and sorting by a column (with a column's Comparer type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Renderers;

namespace XPTable.Models
{
    public enum GridLines { None, Both }
    public enum GridLineStyle { Solid, Dot = 2 }    // the values of DashStyle
    public enum ImageSizeMode { Normal }
    public enum SelectionStyle { Grid }

    public class Cell
    {
        public Cell() { }
        public Cell(string text) { Text = text; }
        public string Text { get; set; } = string.Empty;
        public object Data { get; set; }
        public Image Image { get; set; }
        public ImageSizeMode ImageSizeMode { get; set; }
        public bool Editable { get; set; } = true;
        public bool WordWrap { get; set; }
    }

    public class CellCollection : List<Cell> { }

    public class Row
    {
        public CellCollection Cells { get; } = new CellCollection();
        public Color ForeColor { get; set; } = Color.Empty;
    }

    public class RowCollection : List<Row>
    {
        internal TableModel Owner;
        public new void Add(Row row) { base.Add(row); Owner?.OnRowsChanged(); }
        public new void RemoveAt(int index) { base.RemoveAt(index); Owner?.OnRowsChanged(); }
        public new void Clear() { base.Clear(); Owner?.OnRowsChanged(); }
    }

    public class TableModel : Component
    {
        private readonly List<int> m_Selected = new List<int>();

        public TableModel() { Rows = new RowCollection { Owner = this }; }
        public RowCollection Rows { get; }
        public int RowHeight { get; set; } = 20;
        public event SelectionEventHandler SelectionChanged;
        internal event EventHandler Changed;

        /// <summary>Indices of the selected rows.</summary>
        public int[] SelectedIndicies => m_Selected.ToArray();

        internal void Select(int[] rows)
        {
            m_Selected.Clear();
            m_Selected.AddRange(rows);
            SelectionChanged?.Invoke(this, new SelectionEventArgs(m_Selected.ToArray()));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void OnRowsChanged()
        {
            m_Selected.RemoveAll(i => i >= Rows.Count);
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public abstract class Column : Component
    {
        public string Text { get; set; } = string.Empty;
        public int Width { get; set; } = 75;
        /// <summary>An IComparer type with a (TableModel, int column, SortOrder) constructor.</summary>
        public Type Comparer { get; set; }
        public bool Editable { get; set; } = true;
        public bool IsTextTrimmed { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public bool Sortable { get; set; } = true;
    }

    public class TextColumn : Column { }
    public class ImageColumn : Column { }

    public class ColumnCollection : List<Column> { }

    public class ColumnModel : Component
    {
        public ColumnCollection Columns { get; } = new ColumnCollection();
        public int HeaderHeight { get; set; } = 20;
    }

    /// <summary>Binds data source columns; the stand-in keeps no data source.</summary>
    public class DataSourceColumnBinder { }

    /// <summary>The default order of a column: its cells' Data when comparable, else their Text.</summary>
    internal class TextComparer : IComparer
    {
        public int Compare(object a, object b)
        {
            Cell ca = a as Cell, cb = b as Cell;
            if (ca?.Data is IComparable && cb?.Data != null && ca.Data.GetType() == cb.Data.GetType())
            {
                return ((IComparable)ca.Data).CompareTo(cb.Data);
            }
            return string.Compare(ca?.Text, cb?.Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Has no scroll bars, no column header clicks and no in-place cell editors, unlike XPTable's
    /// table, which has all three. Rows scroll only by the mouse wheel and EnsureVisible. Sort runs
    /// only when called, whatever HeaderStyle says. The Editable flags of cells and columns change
    /// nothing.
    /// </summary>
    public class Table : Control, ISupportInitialize
    {
        private TableModel m_TableModel;
        private ColumnModel m_ColumnModel;
        private int m_TopRow;
        private int m_SortedColumn = -1;

        public Table()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
        }

        public TableModel TableModel
        {
            get { return m_TableModel; }
            set
            {
                if (m_TableModel != null) m_TableModel.Changed -= OnModelChanged;
                m_TableModel = value;
                if (m_TableModel != null) m_TableModel.Changed += OnModelChanged;
                Invalidate();
            }
        }

        public ColumnModel ColumnModel { get { return m_ColumnModel; } set { m_ColumnModel = value; Invalidate(); } }
        public GridLines GridLines { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public Color GridColor { get; set; } = SystemColors.Control;
        public Font HeaderFont { get; set; } = Control.DefaultFont;
        public Color SortedColumnBackColor { get; set; } = Color.Transparent;
        public string NoItemsText { get; set; } = string.Empty;
        public bool HideSelection { get; set; }
        public bool FullRowSelect { get; set; }
        public bool EnableToolTips { get; set; }
        public bool EnableWordWrap { get; set; }
        public bool MultiSelect { get; set; }
        public bool GridLinesContrainedToData { get; set; }
        public BorderStyle BorderStyle { get; set; }
        public Color BorderColor { get; set; } = Color.Black;
        public Color UnfocusedBorderColor { get; set; } = Color.Black;
        public ColumnHeaderStyle HeaderStyle { get; set; } = ColumnHeaderStyle.Clickable;
        public SelectionStyle SelectionStyle { get; set; }
        public string DataMember { get; set; }
        public DataSourceColumnBinder DataSourceColumnBinder { get; set; }
        public DragDropRenderer DragDropRenderer { get; set; }

        public event CellMouseEventHandler CellDoubleClick;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Sorts the rows by a column; its Comparer type decides the order when set.</summary>
        public void Sort(int column, SortOrder sortOrder, bool stable)
        {
            if (m_TableModel == null || m_ColumnModel == null || column < 0 || column >= m_ColumnModel.Columns.Count)
            {
                return;
            }
            Type comparerType = m_ColumnModel.Columns[column].Comparer;
            IComparer comparer = comparerType != null
                ? (IComparer)Activator.CreateInstance(comparerType, m_TableModel, column, sortOrder)
                : new TextComparer();
            List<Row> rows = new List<Row>(m_TableModel.Rows);
            List<KeyValuePair<int, Row>> indexed = new List<KeyValuePair<int, Row>>();
            for (int i = 0; i < rows.Count; i++) indexed.Add(new KeyValuePair<int, Row>(i, rows[i]));
            // The stable argument is ignored: ties fall back to each row's earlier index, so equal
            // rows keep their order whichever value is passed.
            indexed.Sort((a, b) =>
            {
                int result = comparer.Compare(CellOf(a.Value, column), CellOf(b.Value, column));
                if (sortOrder == SortOrder.Descending) result = -result;
                return result != 0 ? result : a.Key.CompareTo(b.Key);
            });
            m_TableModel.Rows.Clear();
            foreach (var pair in indexed) m_TableModel.Rows.Add(pair.Value);
            m_SortedColumn = column;
            Invalidate();
        }

        /// <summary>Scrolls so that the row is shown.</summary>
        public void EnsureVisible(int row, int column)
        {
            int visibleRows = Math.Max(1, (ClientSize.Height - HeaderHeight) / Math.Max(1, RowHeight));
            if (row < m_TopRow) m_TopRow = Math.Max(0, row);
            else if (row >= m_TopRow + visibleRows) m_TopRow = row - visibleRows + 1;
            Invalidate();
        }

        private static Cell CellOf(Row row, int column)
        {
            return column < row.Cells.Count ? row.Cells[column] : null;
        }

        private int HeaderHeight => m_ColumnModel?.HeaderHeight ?? 0;
        private int RowHeight => m_TableModel?.RowHeight ?? 20;

        private void OnModelChanged(object sender, EventArgs e)
        {
            m_TopRow = Math.Min(m_TopRow, Math.Max(0, (m_TableModel?.Rows.Count ?? 0) - 1));
            Invalidate();
        }

        /// <summary>The row and column under a client point, or -1.</summary>
        private void HitTest(Point p, out int row, out int column)
        {
            row = -1;
            column = -1;
            if (m_TableModel == null || p.Y < HeaderHeight) return;
            int r = m_TopRow + (p.Y - HeaderHeight) / Math.Max(1, RowHeight);
            if (r < m_TableModel.Rows.Count) row = r;
            int x = 0;
            for (int c = 0; m_ColumnModel != null && c < m_ColumnModel.Columns.Count; c++)
            {
                x += m_ColumnModel.Columns[c].Width;
                if (p.X < x) { column = c; break; }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            int row, column;
            HitTest(e.Location, out row, out column);
            if (row >= 0 && m_TableModel != null)
            {
                // A click always selects just the clicked row, whatever MultiSelect says and
                // whether Ctrl or Shift is held, whereas XPTable extends the selection with Ctrl
                // and Shift when MultiSelect is set.
                m_TableModel.Select(new[] { row });
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, column;
            HitTest(e.Location, out row, out column);
            if (row >= 0 && column >= 0)
            {
                CellDoubleClick?.Invoke(this, new CellMouseEventArgs(row, column, e));
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            int count = m_TableModel?.Rows.Count ?? 0;
            m_TopRow = Math.Max(0, Math.Min(Math.Max(0, count - 1), m_TopRow - Math.Sign(e.Delta) * 3));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            using (Pen gridPen = new Pen(GridColor) { DashStyle = (System.Drawing.Drawing2D.DashStyle)GridLineStyle })
            using (Brush fore = new SolidBrush(ForeColor))
            {
                int x = 0;
                List<Column> columns = m_ColumnModel != null ? new List<Column>(m_ColumnModel.Columns) : new List<Column>();
                foreach (Column column in columns)
                {
                    Rectangle header = new Rectangle(x, 0, column.Width, HeaderHeight);
                    g.FillRectangle(SystemBrushes.Control, header);
                    g.DrawRectangle(SystemPens.ControlDark, header);
                    g.DrawString(column.Text, HeaderFont, SystemBrushes.ControlText, header);
                    x += column.Width;
                }
                int rowCount = m_TableModel?.Rows.Count ?? 0;
                if (rowCount == 0 && !string.IsNullOrEmpty(NoItemsText))
                {
                    g.DrawString(NoItemsText, Font, fore, new PointF(4, HeaderHeight + 4));
                }
                int[] selected = m_TableModel?.SelectedIndicies ?? new int[0];
                int y = HeaderHeight;
                for (int r = m_TopRow; r < rowCount && y < ClientSize.Height; r++, y += RowHeight)
                {
                    Row row = m_TableModel.Rows[r];
                    if (Array.IndexOf(selected, r) >= 0 && (Focused || !HideSelection))
                    {
                        g.FillRectangle(SystemBrushes.Highlight, 0, y, Math.Max(x, ClientSize.Width), RowHeight);
                    }
                    int cx = 0;
                    for (int c = 0; c < columns.Count; c++)
                    {
                        Rectangle cellRect = new Rectangle(cx, y, columns[c].Width, RowHeight);
                        if (c == m_SortedColumn && SortedColumnBackColor.A > 0)
                        {
                            using (Brush b = new SolidBrush(SortedColumnBackColor)) g.FillRectangle(b, cellRect);
                        }
                        Cell cell = CellOf(row, c);
                        int textX = cellRect.X + 2;
                        if (cell?.Image != null)
                        {
                            g.DrawImage(cell.Image, cellRect.X + 1, cellRect.Y + 1, Math.Min(cell.Image.Width, RowHeight - 2), Math.Min(cell.Image.Height, RowHeight - 2));
                            textX += RowHeight;
                        }
                        if (cell != null)
                        {
                            using (Brush b = new SolidBrush(row.ForeColor.IsEmpty ? ForeColor : row.ForeColor))
                                g.DrawString(cell.Text, Font, b, new RectangleF(textX, cellRect.Y + 2, cellRect.Right - textX, cellRect.Height - 2));
                        }
                        if (GridLines == GridLines.Both) g.DrawLine(gridPen, cellRect.Right - 1, cellRect.Top, cellRect.Right - 1, cellRect.Bottom);
                        cx += columns[c].Width;
                    }
                    if (GridLines == GridLines.Both) g.DrawLine(gridPen, 0, y + RowHeight - 1, cx, y + RowHeight - 1);
                }
                if (BorderStyle != BorderStyle.None)
                {
                    using (Pen border = new Pen(Focused ? BorderColor : UnfocusedBorderColor)) g.DrawRectangle(border, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
        }
    }
}

namespace XPTable.Events
{
    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(int[] newSelectedIndicies)
        {
            NewSelectedIndicies = newSelectedIndicies;
        }
        public int[] NewSelectedIndicies { get; }
    }

    public class CellMouseEventArgs : MouseEventArgs
    {
        public CellMouseEventArgs(int row, int column, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Row = row;
            Column = column;
        }
        public int Row { get; }
        public int Column { get; }
    }
}

namespace XPTable.Renderers
{
    /// <summary>Draws the drag and drop marker; the stand-in table does no drag and drop.</summary>
    public class DragDropRenderer
    {
        public Color ForeColor { get; set; } = Color.Red;
    }
}

namespace XPTable.Editors
{
    internal class NamespaceMarker { }
}
