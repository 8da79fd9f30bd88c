/*
 * Lays out a horizontal strip of ColumnControls inside the inner grid, one per ColumnData from a
 * window of a shared list, and handles drag gestures and column selection. SetData stores the
 * list, start and count, then rebuilds through Initialize, Cleanup and InsertData. InsertColumn
 * and DeleteColumn keep grid definitions, m_columnControls and the list aligned, and renumber
 * Grid.Column afterwards. Dragging raises OnSlideDataView; a click without a drag opens an editor
 * on Cell.SelectedCell. Header clicks drive single, Ctrl and Shift selection, and HorizontalOffset
 * scrolls by collapsing column widths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for ControlSlide.xaml
    /// </summary>
    public partial class ControlSlide : Grid
    {
        /// <summary>
        /// pt1 is the new pointer position and pt2 the previous one, so pt1 minus pt2 is the
        /// movement since the last report.
        /// </summary>
        public delegate void _SlideDataView(object sender, Point pt1, Point pt2);
        public delegate void __OnColumnFreezChange(ColumnControl sender, bool freeze);
        public event _SlideDataView OnSlideDataView;
        /// <summary>
        /// Forwards OnFreezChange from any column in the strip. If that column was selected, the
        /// selection is cleared first.
        /// </summary>
        public event __OnColumnFreezChange OnColumnFreezChange;
        /// <summary>
        /// Single replaces the selection. Selected toggles one column, as a Ctrl-click does.
        /// Extended selects a range from the first selected column, as a Shift-click does.
        /// </summary>
        public enum ColumnSelectionType
        {
            Single,
            Selected,
            Extended
        }

        public enum Direction
        {
            Vertical,
            Horizontal
        }

        private Direction m_slideDirection = Direction.Horizontal;

        private double m_columnWidth = 120;

        /// <summary>
        /// m_dataStartIndex and m_maxDataCount set the window of m_lstData that Initialize shows.
        /// </summary>
        private int m_maxDataCount;

        private int m_dataStartIndex;

        private bool m_bMouseDown;

        /// <summary>
        /// Last pointer position: first the press point, then the point of the latest reported
        /// move.
        /// </summary>
        Point pt = new Point(0, 0);
        private List<ColumnData> m_lstData;
        private List<ColumnControl> m_columnControls = new List<ColumnControl>();
        private List<ColumnData> m_selectedData = new List<ColumnData>();
        private List<ColumnControl> m_selectedColumns = new List<ColumnControl>();

        public ControlSlide()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(ControlMethodView_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(ControlMethodView_MouseLeftButtonUp);
            this.MouseMove += new MouseEventHandler(ControlMethodView_MouseMove);
        }

        public void RefreshDisplay()
        {
            foreach (ColumnControl column in m_columnControls)
            {
                column.RefreshDisplay();
            }
        }

        void ControlMethodView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
            m_bMouseDown = false;
            e.Handled = true;

            // A release with no slide before it counts as a click and opens an edit cell on the
            // static selected cell, if there is one.
            if (!m_slideInitiated)
            {
                if (Cell.SelectedCell != null && Cell.SelectedCell != null)
                {
                    Cell.SelectedCell.CreateEditCell();
                }
            }
            m_dragEndTick = System.Environment.TickCount;
            // Reset so the next press starts out not sliding.
            m_slideInitiated = false;
        }

        void ControlMethodView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the press point and time; moves count as a slide only once they leave the 5
            // px dead zone.
            m_bMouseDown = true;
            pt = e.GetPosition(this);
            m_dragStartTick = System.Environment.TickCount;
            m_slideInitiated = false;
        }

        private bool m_slideInitiated;
        private int m_dragStartTick;
        private int m_dragEndTick;
        private double m_dragRatePixPerMS;


        void ControlMethodView_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves without the left button only clear the pressed flag.
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                m_bMouseDown = false;
                return;
            }

            Point current = e.GetPosition(this);
            
            // If the button is down but no press was recorded here, the current point becomes the
            // new anchor.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && !m_bMouseDown)
            {
                m_dragStartTick = System.Environment.TickCount;
                pt = current;
                m_bMouseDown = true;
            }
            double diffX = current.X - pt.X;
            double diffY = current.Y - pt.Y;

            // Until a slide starts, movement under 5 px on both axes is ignored; after that every
            // move is reported. Starting from (100,50), a move to (103,52) is ignored, but a move
            // to (106,52) starts the slide.
            if (!m_slideInitiated && Math.Abs(diffX) < 5 && Math.Abs(diffY) < 5)
            {
                return;
            }
            if (OnSlideDataView != null)
            {
                OnSlideDataView(this, current, pt);
            }
            m_dragEndTick = System.Environment.TickCount;
            // Horizontal speed since the previous report in pixels per millisecond: 30 px over 15
            // ms gives 2.
            m_dragRatePixPerMS = diffX / (m_dragEndTick - m_dragStartTick);

            m_slideInitiated = true;
            // The anchor and start time move here, so the next report carries only the new
            // movement.
            pt = current;
            e.Handled = true;
            m_dragStartTick = m_dragEndTick;
            
        }

        public double ColumnWidth
        {
            get { return m_columnWidth; }
            set 
            {
                m_columnWidth = value;
                ApplyColumnWidth();
            }
        }

        private void ApplyColumnWidth()
        {
            // Columns whose ActualWidth is 0, such as those collapsed by OnChangeHorizontalOffset,
            // keep their zero width.
            for (int i = 0; i < grid.ColumnDefinitions.Count; i++)
            {
                if (grid.ColumnDefinitions[i].ActualWidth != 0)
                {
                    grid.ColumnDefinitions[i].Width = new GridLength(m_columnWidth);
                }
            }
        }

        /// <summary>
        /// Empties the strip. Each ColumnControl leaves the grid, is added to
        /// ResourceRepository.UnusedColumnControls, and is unhooked and deselected through
        /// OnColumnRemoved. Then every column definition moves to
        /// ResourceRepository.UnusedColumnDefinitions. m_lstData is not touched.
        /// </summary>
        private void Cleanup()
        {
            while (m_columnControls.Count > 0)
            {
                grid.Children.Remove(m_columnControls[0]);
                ResourceRepository.UnusedColumnControls.Add(m_columnControls[0]);
                this.OnColumnRemoved(m_columnControls[0]);
                m_columnControls.RemoveAt(0);
            }
            while (grid.ColumnDefinitions.Count > 0)
            {
                ColumnDefinition col = grid.ColumnDefinitions[0];
                grid.ColumnDefinitions.Remove(col);
                ResourceRepository.UnusedColumnDefinitions.Add(col);
            }
        }

        /// <summary>
        /// Builds columns from the list window into grid positions 0, 1, 2 and so on: with start 3
        /// and count 4, items 3 to 6 fill columns 0 to 3. The list must hold at least start + count
        /// items. Because these items are already in the list, InsertColumn does not add them
        /// again.
        /// </summary>
        public void Initialize()
        {
            Cleanup();
            int maxIndex = m_dataStartIndex + m_maxDataCount;
            int j = 0;
            for (int i = m_dataStartIndex; i < maxIndex; i++)
            {
                ColumnData data = m_lstData[i];
                this.InsertData(j, data);
                j++;
            }
        }

        /// <summary>
        /// insertAt may be 0 up to the current column count, or -1 to append. Larger values or
        /// other negatives return false and change nothing.
        /// </summary>
        public bool InsertData(int insertAt, ColumnData dataToInsert)
        {
            if (grid.ColumnDefinitions.Count < insertAt)
            {
                return false;
            }
            if (insertAt == -1)
            {
                insertAt = grid.ColumnDefinitions.Count;
            }
            else if (insertAt < 0)
            {
                return false;
            }
            
            ColumnControl columnControl = ResourceRepository.GetColumnControl();

            columnControl.Width = m_columnWidth;
            columnControl.HorizontalAlignment = HorizontalAlignment.Right;
            columnControl.SetValue(Grid.RowProperty, 0);
            // HeaderColumn must come before DataSource: the column builds its cells from the
            // header, then hands the data only to cells that exist.
            columnControl.HeaderColumn = m_headerColumn;
            columnControl.DataSource = dataToInsert;
            return InsertColumn(insertAt, columnControl);
        }

        /// <summary>
        /// Adds the column at insertAt in the grid definitions and m_columnControls. Data not
        /// already in m_lstData goes in at m_dataStartIndex + insertAt. Its events are then wired
        /// and Grid.Column is renumbered from insertAt, so inserting at 1 among 3 columns moves old
        /// columns 1 and 2 to 2 and 3. insertAt must lie between 0 and the column count.
        /// </summary>
        public bool InsertColumn(int insertAt, ColumnControl column)
        {
            ColumnDefinition columnDef = ResourceRepository.GetColumnDefinition();
            grid.ColumnDefinitions.Insert(insertAt, columnDef);
            columnDef.Width = new GridLength(m_columnWidth);
            grid.Children.Add(column);
            m_columnControls.Insert(insertAt, column);
            if (m_lstData.IndexOf(column.DataSource) < 0)
            {
                m_lstData.Insert(m_dataStartIndex + insertAt, column.DataSource);
            }
                
            OnColumnAdded(column);
            RepositionColumns(insertAt);
            return true;
        }

        public bool DeleteData(ColumnData dataToDelete)
        {
            // Matches the first column whose DataSource equals the given data; returns false if no
            // column shows it.
            int iIndex = m_columnControls.FindIndex(c => object.Equals(c.DataSource, dataToDelete));
            if (iIndex < 0)
            {
                return false;
            }
            return DeleteColumn(m_columnControls[iIndex]);
        }


        /// <summary>
        /// The column must belong to this strip: its index is read before removal and used to
        /// remove the matching column definition. Its data also leaves the shared list, and columns
        /// from that index onward are renumbered.
        /// </summary>
        public bool DeleteColumn(ColumnControl column)
        {
            int index = m_columnControls.IndexOf(column);
            m_lstData.Remove(column.DataSource);
            m_columnControls.Remove(column);
            grid.Children.Remove(column);
            grid.ColumnDefinitions.RemoveAt(index);

            this.OnColumnRemoved(column);
            RepositionColumns(index);

            return true;
        }

        private void RepositionColumns(int fromIndex)
        {
            // Sets Grid.Column to the list position for each column from fromIndex to the end.
            for (int i = fromIndex; i < grid.ColumnDefinitions.Count; i++)
            {
                m_columnControls[i].SetValue(Grid.ColumnProperty, i);
            }
        }

        private double m_horizontalOffset = 0;

        public List<ColumnData> SelectedData
        {
            get { return m_selectedData; }
            set { m_selectedData = value; }
        }

        public Direction SlideDirection
        {
            get
            {
                return m_slideDirection;
            }
            set
            {
                m_slideDirection = value;
            }
        }

        public HeaderColumn HeaderColumn
        {
            get
            {
                return m_headerColumn;
            }
            set
            {
                m_headerColumn = value;
            }
        }

        public double HorizontalOffset
        {
            get
            {
                return m_horizontalOffset;
            }
            set
            {
                if (m_horizontalOffset != value)
                {
                    m_horizontalOffset = value;
                    OnChangeHorizontalOffset();
                }
            }
        }

        /// <summary>
        /// Width of all columns at ColumnWidth, ignoring any scrolling.
        /// </summary>
        public double DataWidth
        {
            get
            {
                return m_columnWidth * m_columnControls.Count;
            }
        }
        HeaderColumn m_headerColumn;


        /// <summary>
        /// Wires header clicks and freeze changes. OnColumnRemoved undoes both and also drops the
        /// column from the selection.
        /// </summary>
        private void OnColumnAdded(ColumnControl col)
        {
            col.OnHeaderClick += new ColumnControl._OnHeaderClick(col_OnColumnHeaderClick);
            col.OnFreezChange += new ColumnControl.__OnFreezChange(col_OnFreezChange);
        }

        private void OnColumnRemoved(ColumnControl col)
        {
            col.OnHeaderClick -= new ColumnControl._OnHeaderClick(col_OnColumnHeaderClick);
            col.OnFreezChange -= new ColumnControl.__OnFreezChange(col_OnFreezChange);
            SelectColumn(col, false);
        }

        void col_OnFreezChange(ColumnControl sender, bool freeze)
        {
            // The whole selection is cleared if the column whose freeze state changed was part of
            // it.
            if (sender.Selected)
            {
                this.ClearSelection();
            }
            if (OnColumnFreezChange != null)
            {
                OnColumnFreezChange(sender, freeze);
            }
        }

        private void ClearSelection()
        {
            while (m_selectedColumns.Count > 0)
            {
                this.SelectColumn(m_selectedColumns[0], false);
            }
        }

        void col_OnColumnHeaderClick(object sender)
        {
            ColumnControl col = (ColumnControl)sender;
            ColumnSelectionType selType = ColumnSelectionType.Single;
            // Ctrl is checked before Shift, so holding both toggles as a Ctrl-click does.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                selType = ColumnSelectionType.Selected;
            }
            else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                selType = ColumnSelectionType.Extended;
            }
            this.SelectColumn(col, selType);
        }

        /// <summary>
        /// Returns false if col is not in this strip. Except when a Ctrl-click removes col, the
        /// call after the switch ends with col selected.
        /// </summary>
        public bool SelectColumn(ColumnControl col, ColumnSelectionType selectionType)
        {
            int colIndex = m_columnControls.IndexOf(col);
            if (colIndex < 0)
            {
                return false;
            }
            switch (selectionType)
            {
                case ColumnSelectionType.Single:
                    {
                        while (m_selectedColumns.Count > 0)
                        {
                            this.SelectColumn(m_selectedColumns[0], false);
                        }
                        break;
                    }
                case ColumnSelectionType.Extended:
                    {
                        // The anchor is the first entry of m_selectedColumns. All other entries
                        // are dropped, then the columns strictly between anchor and col are added,
                        // and col itself is added after the switch. With the anchor at 2 and a
                        // click at 5, the step is +1, selecting 3, 4 and then 5. With nothing
                        // selected, only col is selected.
                        if (m_selectedColumns.Count > 0)
                        {
                            ColumnControl colSel = m_selectedColumns[0];
                            int colSelIndex = m_columnControls.IndexOf(colSel);
                            int nInc = (colSelIndex < colIndex) ? 1 : -1;
                            while (m_selectedColumns.Count > 1)
                            {
                                this.SelectColumn(m_selectedColumns[1], false);
                            }
                            if (colSelIndex != colIndex)
                            {
                                int i = colSelIndex + nInc;
                                while (i != colIndex)
                                {
                                    this.SelectColumn(m_columnControls[i], true);
                                    i += nInc;
                                }
                            }
                        }
                        break;
                    }
                case ColumnSelectionType.Selected:
                    {
                        // An already selected column is deselected and the method returns;
                        // otherwise control falls through and col is added.
                        if (m_selectedColumns.IndexOf(col) >= 0)
                        {
                            this.SelectColumn(col, false);
                            return true;
                        }
                        break;
                    }
            }
            this.SelectColumn(col, true);
            return true;
        }

        /// <summary>
        /// Keeps m_selectedColumns and m_selectedData aligned and never adds a column twice. The
        /// column's own Selected flag is set in every case.
        /// </summary>
        private void SelectColumn(ColumnControl col, bool select)
        {
            if (select)
            {
                if (m_selectedColumns.IndexOf(col) < 0)
                {
                    m_selectedColumns.Add(col);
                    m_selectedData.Add(col.DataSource);
                }
            }
            else if (m_selectedColumns.IndexOf(col) >= 0)
            {
                m_selectedColumns.Remove(col);
                m_selectedData.Remove(col.DataSource);
            }
            col.Selected = select;
        }

        internal void SetData(List<ColumnData> lstData, int startIndex, int maxDataCount)
        {
            // The list is kept by reference, so InsertColumn and DeleteColumn later change the
            // caller's list.
            m_lstData = lstData;
            m_dataStartIndex = startIndex;
            m_maxDataCount = maxDataCount;
            this.Initialize();
        }

        /// <summary>
        /// Columns fully scrolled past collapse to width 0, the partly scrolled column shrinks by
        /// the remainder, and the rest get ColumnWidth. With width 120 and offset 300, iScroll is 2
        /// and the remainder 60: columns 0 and 1 get 0, column 2 gets 60, and later columns get
        /// 120.
        /// </summary>
        public void OnChangeHorizontalOffset()
        {
            int iScroll = (int)(m_horizontalOffset / m_columnWidth);
            double dbRemain = m_horizontalOffset - iScroll*m_columnWidth;

            for (int i = 0; i < grid.ColumnDefinitions.Count; i++)
            {
                ColumnDefinition col = grid.ColumnDefinitions[i];
                if (iScroll > i)
                {
                    col.Width = new GridLength(0);
                }
                else if (iScroll == i && dbRemain > 0)
                {
                    col.Width = new GridLength(m_columnWidth - dbRemain);
                }
                else if (col.Width.Value != m_columnWidth)
                {
                    col.Width = new GridLength(m_columnWidth);
                }
            }
        }
    }
}
