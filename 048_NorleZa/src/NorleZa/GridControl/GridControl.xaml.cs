/*
 * Hosts a table view beside a vertical and a horizontal scroll bar and keeps them in step. Data
 * and layout properties pass straight through to the table. Setters that change the content extent
 * recompute the scroll ranges through UpdateScrollRange, and so do the table's own size changes.
 * Moving a bar writes the table's offset, and a drag reported by the table moves the bars.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace NorleZa.GridControl
{
    /// <summary>
    /// GridControl.xaml 的交互逻辑
    /// </summary>
    public partial class GridControl : Grid
    {
        /// <summary>
        /// Replacing the data changes the content extent, so the scroll ranges are recomputed right
        /// after the table receives it.
        /// </summary>
        public List<ColumnData> DataSource
        {
            set
            {
                table.DataSource = value;
                UpdateScrollRange();
            }
            get { return table.DataSource; } 
        }

        public List<HeaderCell.CellInfo> HeaderCellInfoList
        {
            set
            {
                table.HeaderCellInfoList = value;
                UpdateScrollRange();
            }
            get { return table.HeaderCellInfoList; }
        }

        public List<ColumnData> SelectedData
        {
            get { return table.SelectedData; }
        }

        public ColumnData FrozenData
        {
            get { return table.FrozenData; }
        }

        public double HeaderColumnWidth
        {
            get { return table.HeaderColumnWidth; }
            set { table.HeaderColumnWidth = value; }
        }
        public double ColumnWidth
        {
            get {  return table.ColumnWidth; }
            set 
            { 
                // Column width feeds the table's data width, so the horizontal range is recomputed
                // after the table takes the new value.
                table.ColumnWidth = value;
                UpdateScrollRange();
            }
        }


        public double CellHeight
        {
            get { return table.CellHeight; }
            set { table.CellHeight = value; }
        }

        public GridControl()
        {
            InitializeComponent();

            this.Loaded += GridControl_Loaded;
            this.SizeChanged += GridControl_SizeChanged;

            defHScrollBar.ValueChanged += defHScrollBar_ValueChanged;
            vScrollBar.ValueChanged += vScrollBar_ValueChanged;

            table.OnSlideDataView += table_OnSlideDataView;
            table.SizeChanged += table_SizeChanged;
        }

        /// <summary>
        /// Starts both bars at the origin and makes one arrow click step one cell height vertically
        /// or one column width horizontally, using the table's values at load time.
        /// </summary>
        private void GridControl_Loaded(object sender, RoutedEventArgs e)
        {
            defHScrollBar.Value = 0;
            vScrollBar.Value = 0;

            vScrollBar.SmallChange = CellHeight;
            defHScrollBar.SmallChange = ColumnWidth;
        }

        private void table_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateScrollRange();
        }

        public void RefreshDisplay()
        {
            table.RefreshDisplay();
        }

        private void slidControl_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// Shared by all instances: column 1 and row 1 hold the bars, which these lengths either
        /// show at 20 units or collapse to nothing.
        /// </summary>
        private static GridLength ms_scrollBarThickness = new GridLength(20);
        private static GridLength ms_scrollBarThicknessHidden = new GridLength(0);
        // These methods are limited to only 2 columns in GridControl.xaml
        public void UpdateScrollRange()
        {
            // A bar is hidden when the content fits the first cell, e.g. DataHeight 300 inside a
            // row 0 height of 400 sets the vertical bar's column width to 0.
            ColumnDefinitions[1].Width = (table.DataHeight < RowDefinitions[0].ActualHeight) ? ms_scrollBarThicknessHidden : ms_scrollBarThickness;
            RowDefinitions[1].Height = (table.DataWidth < ColumnDefinitions[0].ActualWidth) ? ms_scrollBarThicknessHidden : ms_scrollBarThickness;

            // Maximum is content size minus viewport, so the value is the offset of the first
            // visible edge: DataWidth 800 in a 500-wide column gives Maximum 300 and ViewportSize
            // 500.
            double maxValue = table.DataWidth;
            defHScrollBar.Minimum = 0;
            if (ColumnDefinitions.Count > 0)
            {
                defHScrollBar.ViewportSize = ColumnDefinitions[0].ActualWidth;
                maxValue -= ColumnDefinitions[0].ActualWidth;
            }
            defHScrollBar.Maximum = maxValue;

            vScrollBar.Minimum = 0;
            maxValue = table.DataHeight;
            if (RowDefinitions.Count > 0)
            {
                vScrollBar.ViewportSize = RowDefinitions[0].ActualHeight;
                maxValue -= RowDefinitions[0].ActualHeight;
            }
            vScrollBar.Maximum = maxValue;

            // A page click moves by one visible area.
            vScrollBar.LargeChange = vScrollBar.ViewportSize;
            defHScrollBar.LargeChange = defHScrollBar.ViewportSize;
        }


        private void vScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            table.VerticalOffset = vScrollBar.Value;
        }


        private void defHScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            table.HorizontalOffset = defHScrollBar.Value;
        }

        /// <summary>
        /// Setting a bar's Value raises ValueChanged, which pushes the offset into the table. E.g.
        /// pt1.X 100 and pt2.X 130 give a delta of -30, so the horizontal value grows by 30.
        /// </summary>
        private void table_OnSlideDataView(object sender, Point pt1, Point pt2)
        {
            double deltaVal;

            deltaVal = pt1.X - pt2.X;
            defHScrollBar.Value = defHScrollBar.Value - deltaVal;

            deltaVal = pt1.Y - pt2.Y;

            vScrollBar.Value = vScrollBar.Value - deltaVal;
        }

        private void GridControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        public void SlideLeft()
        {
        }
        public void SlideRight()
        {
 
        }

        public void UnFreezeColumn()
        {
            table.UnFreezeColumn();
        }

        public bool DeleteData(ColumnData data)
        {
            return table.DeleteData(data);
        }

        public bool InsertData(ColumnData data, ColumnData insertBefore)
        {
            // Only a successful insert refreshes column widths and then the scroll range, so the
            // range reads the refreshed data width.
            bool ret = table.InsertData(data, insertBefore);
            if (ret)
            {
                table.RefreshColumnWidths();
                UpdateScrollRange();
            }
            return ret;
        }
    }
}
