/*
 * Lays out a table as a Grid with three kinds of column: a fixed header column in column 0, at
 * most one frozen data column in column 1, and a slider control in the last column that scrolls
 * the other data columns. HeaderCellInfoList must be set before DataSource. Assigning DataSource
 * rebuilds the table through Cleanup and CreateTable, and that uses the header column made when
 * HeaderCellInfoList is set. Freezing moves a ColumnControl out of the slider into its own
 * inserted ColumnDefinition, and unfreezing moves it back to its DataSource position. Both are
 * driven by freeze-change events from the slider and from the frozen column, and column widths are
 * recomputed after each freeze change and each resize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for TableControl.xaml
    /// </summary>
    public partial class TableControl : Grid
    {
        /// <summary>
        /// Width of grid column 0, which holds the header column. The setter writes straight to
        /// ColumnDefinitions[0], so the column definitions declared in XAML must already exist.
        /// </summary>
        double m_HeaderColumnWidth = 180;
        public double HeaderColumnWidth
        {
            get { return m_HeaderColumnWidth; }
            set
            {
                m_HeaderColumnWidth = value;
                ColumnDefinitions[0].Width = new GridLength(m_HeaderColumnWidth);
            }
        }

        /// <summary>
        /// Width shared by the slider's columns and the frozen column. Setting it pushes the value
        /// through ApplyColumnWidth, and FreezeColumn and UpdateColumnWidths read it when they size
        /// a column.
        /// </summary>
        double m_columnWidth = 100;
        public double ColumnWidth
        {
            get { return m_columnWidth; }
            set
            {
                m_columnWidth = value;

                ApplyColumnWidth();
            }
        }

        /// <summary>
        /// Row height for the header column. If the header column does not exist yet,
        /// CreateHeaderColumn applies the stored value when it creates it.
        /// </summary>
        double m_CellHeight = 31.05;
        public double CellHeight
        {
            get { return m_CellHeight; }
            set
            {
                m_CellHeight = value;
                if (m_headerColumn != null)
                {
                    m_headerColumn.CellHeight = m_CellHeight;
                }
            }
        }

        private void ApplyColumnWidth()
        {
            slidControl.ColumnWidth = m_columnWidth;
            // Starts at 1 to skip the header column and stops before the last definition, which
            // holds the slider and gets its width from UpdateColumnWidths.
            for (int i = 1; i < ColumnDefinitions.Count - 1; i++)
            {
                // Columns that are not currently laid out (ActualWidth 0) keep their width.
                if (ColumnDefinitions[i].ActualWidth != 0)
                {
                    ColumnDefinitions[i].Width = new GridLength(m_columnWidth);
                }
            }
        }

        public double HorizontalOffset
        {
            get { return slidControl.HorizontalOffset; }
            set { slidControl.HorizontalOffset = value; }
        }

        /// <summary>
        /// Reads and writes the header column directly, so it throws until HeaderCellInfoList has
        /// been set.
        /// </summary>
        public double VerticalOffset
        {
            get { return m_headerColumn.VerticalOffset; }
            set { m_headerColumn.VerticalOffset = value; }
        }

        /// <summary>
        /// Frozen column controls, which are children of this grid rather than of the slider; the
        /// freeze handler keeps this list to at most one entry.
        /// </summary>
        List<ColumnControl> m_mthCols = new List<ColumnControl> ();

        /// <summary>
        /// Sum of the slider's data width, one ColumnWidth per frozen column and the header width.
        /// For example, slider 400, one frozen column at 100 and header 180 give 680.
        /// </summary>
        public double DataWidth
        {
            get 
            {
                double dataWidth = slidControl.DataWidth;
                dataWidth += (slidControl.ColumnWidth * m_mthCols.Count);
                if (ColumnDefinitions.Count > 0)
                {
                    dataWidth += ColumnDefinitions[0].Width.Value;
                }                                                

                return dataWidth;
            }
        }

        public double DataHeight
        {
            get
            {
                if (m_headerColumn != null)
                {
                    return m_headerColumn.DataHeight;
                }
                return 0;
            }
        }
        List<ColumnData> m_lstOriginalData;
        /// <summary>
        /// Setting the list rebuilds the whole table; InsertData and DeleteData later change this
        /// same list in place.
        /// </summary>
        public List<ColumnData> DataSource
        {
            get { return m_lstOriginalData; }
            set
            {
                m_lstOriginalData = value;
                CreateTable();
            }
        }

        List<HeaderCell.CellInfo> m_headerCellInfoList;
        /// <summary>
        /// The header column is created on the first set only; the cells are applied at the next
        /// CreateTable, that is, the next DataSource assignment.
        /// </summary>
        public List<HeaderCell.CellInfo> HeaderCellInfoList
        {
            get { return m_headerCellInfoList; }
            set
            {
                m_headerCellInfoList = value;
                CreateHeaderColumn();
            }
        }

        public List<ColumnData> SelectedData
        {
            get { return slidControl.SelectedData; }
        }

        public ColumnData FrozenData
        {
            get
            {
                if (m_mthCols.Count == 0)
                {
                    return null;
                }
                return m_mthCols[0].DataSource;
            }
        }

        /// <summary>
        /// Copy of DataSource taken by CreateTable and handed to the slider.
        /// </summary>
        List<ColumnData> m_lstSlidableData;
        HeaderColumn m_headerColumn;

        public delegate void _SlideDataView(object sender, Point pt1, Point pt2);
        public event _SlideDataView OnSlideDataView;

        /// <summary>
        /// Columns before this index in DataSource are ignored by the freeze handler; nothing here
        /// changes it from 0.
        /// </summary>
        int m_startIndex = 0;  //The first column the slider control Slides

        public TableControl()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(ControlMethodView_SizeChanged);
            slidControl.OnSlideDataView += new ControlSlide._SlideDataView(slidControl_OnSlideDataView);
            slidControl.OnColumnFreezChange += new ControlSlide.__OnColumnFreezChange(slidControl_OnColumnFreezChange);
        }

        public void RefreshDisplay()
        {
            foreach (ColumnControl lstColumn in m_mthCols)
            {
                lstColumn.RefreshDisplay();
            }
            slidControl.RefreshDisplay();
        }

        private void MethodView_Loaded(object sender, RoutedEventArgs e)
        {
            slidControl.HorizontalAlignment = HorizontalAlignment.Stretch;
        }

        /// <summary>
        /// Handles freeze changes raised by the slider and by the frozen column, releasing the last
        /// edit cell before any column is moved.
        /// </summary>
        private void slidControl_OnColumnFreezChange(ColumnControl sender, bool freeze)
        {
            Cell.ReleaseLastEditCell();            
            ColumnData columnData = sender.DataSource;
            int index = m_lstOriginalData.IndexOf(columnData);
            // Data missing from DataSource gives index -1, which is below the start index, so it
            // is ignored as well.
            if (m_startIndex > index) //The index of the column has been freezed is out of the allowed range, ignore it
            {
                return;
            }

            if (freeze)
            {
                // Only one column may be frozen, so the current one is put back into the slider
                // before the new one takes its place.
                if (m_mthCols.Count > 0)
                {
                    UnFreezeColumn(m_mthCols[0]);
                }
                FreezeColumn(sender);
            }
            else
            {
                UnFreezeColumn(sender);
            }
            // The number of column definitions changed, so the widths are recomputed.
            UpdateColumnWidths();

        }

        /// <summary>
        /// Moves a frozen control back into the slider at its index in DataSource and removes the
        /// definition at index 1. Does nothing if the control is not frozen or if its data is still
        /// in the slidable list.
        /// </summary>
        private void UnFreezeColumn(ColumnControl columnControl)
        {
            if (m_mthCols.IndexOf(columnControl) >= 0)
            {
                ColumnDefinition colNew = ColumnDefinitions[1];

                ColumnData columnData = columnControl.DataSource;
                int index = m_lstOriginalData.IndexOf(columnData);
                if (m_lstSlidableData.IndexOf(columnControl.DataSource)<0)
                {
                    Children.Remove(columnControl);
                    m_mthCols.Remove(columnControl);
                    slidControl.InsertColumn(index, columnControl);                
                    // Removing a newly created delegate works because delegates compare equal by
                    // target and method.
                    columnControl.OnFreezChange -= new ColumnControl.__OnFreezChange(slidControl_OnColumnFreezChange);
                    ColumnDefinitions.Remove(colNew);

                    columnControl.UpdateCellHeights();
                }
            }
        }

        /// <summary>
        /// Takes frozen controls out of the grid and unsubscribes them without returning them to
        /// the slider; CreateTable then gives the slider fresh data.
        /// </summary>
        private void Cleanup()
        {
            while (m_mthCols.Count > 0)
            {
                Children.Remove(m_mthCols[0]);
                m_mthCols[0].OnFreezChange -= new ColumnControl.__OnFreezChange(slidControl_OnColumnFreezChange);
                m_mthCols.RemoveAt(0);
            }

            // Removes at index 1, so the first definition (header) and the last (slider) remain.
            while (ColumnDefinitions.Count > 2)
            {
                ColumnDefinitions.RemoveAt(1);
            }

        }

        /// <summary>
        /// Inserts a new definition at index 1, between the header and the slider. The control is
        /// then taken out of the slider, placed in that column at ColumnWidth, and subscribed so
        /// that its own unfreeze comes back to the handler.
        /// </summary>
        private void FreezeColumn(ColumnControl columnControl)
        {
            ColumnDefinition newCol = null;

            if (newCol == null)
            {
                newCol = ResourceRepository.GetColumnDefinition();
                ColumnDefinitions.Insert(1, newCol);
                newCol.Width = new GridLength(m_columnWidth);
            }

            slidControl.DeleteColumn(columnControl);
            Children.Add(columnControl);
            m_mthCols.Add(columnControl);

            columnControl.OnFreezChange += new ColumnControl.__OnFreezChange(slidControl_OnColumnFreezChange);
            columnControl.Width = m_columnWidth;
            columnControl.SetValue(Grid.ColumnProperty, 1);
            
            // The slider must move past the inserted definition; CreateTable sets it back to
            // column 1.
            slidControl.SetValue(Grid.ColumnProperty, 2);

            columnControl.UpdateCellHeights();
        }

        private void ControlMethodView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        /// <summary>
        /// Unfreeze the freezed column
        /// </summary>
        public void UnFreezeColumn()
        {
            // Only clears the flag on the frozen data; this method moves no controls or column
            // definitions.
            if (m_mthCols.Count>0)
            {
                m_mthCols[0].DataSource.IsFrozen = false;
            }
        }

        /// <summary>
        /// Change the column widths upon the widht change of the main window
        /// But do not exceed the size of the column if all columns are displayed
        /// </summary>
        private void UpdateColumnWidths()
        {
            // Gives every definition except the last its fixed width, and gives the last (the
            // slider's) whatever is left of ActualWidth. For example, with ActualWidth 500, header
            // 180 and one frozen column at 100, the columns get 180 and 100 and the slider gets
            // 220.
            double tempWidth = 0;

            int colNum = 0;
            for (colNum = 0; colNum < ColumnDefinitions.Count - 1; colNum++)
            {
                double colWidth = (colNum == 0) ? HeaderColumnWidth : ColumnWidth;
                ColumnDefinitions[colNum].Width = new GridLength(colWidth);
                tempWidth += colWidth;
            }
            double restWidth = ActualWidth - tempWidth;
            // When the fixed columns already fill the control, the slider column keeps its
            // previous width.
            if (restWidth > 0)
            {
                ColumnDefinitions[colNum].Width = new GridLength(restWidth);
            }

        }

        /// <summary>
        /// Re-raises the slider's event with the slider's sender unchanged.
        /// </summary>
        private void slidControl_OnSlideDataView(object sender, Point pt1, Point pt2)
        {
            SlideDataView(sender, pt1, pt2);
        }

        /// <summary>
        /// Creates the header column once, adds it in column 0 and copies CellHeight and
        /// HeaderColumnWidth into it; later calls do nothing.
        /// </summary>
        private void CreateHeaderColumn()
        {
            if (m_headerColumn == null)
            {
                m_headerColumn = ResourceRepository.GetHeaderColumn();

                Children.Add(m_headerColumn);

                m_headerColumn.SetValue(Grid.ColumnProperty, 0);
                m_headerColumn.CellHeight = m_CellHeight;
                this.c1.Width = new GridLength(m_HeaderColumnWidth);
            }
        }

        /// <summary>
        /// Clears the frozen column, copies DataSource into a new slidable list, puts the slider
        /// back in column 1 and gives it the header column and all the data. This throws if
        /// HeaderCellInfoList was never set, because the header column and cell list are then null.
        /// </summary>
        private void CreateTable()
        {
            Cleanup();
            Cell.ReleaseLastEditCell();

            m_lstSlidableData = new List<ColumnData>();

            foreach (ColumnData columnData in m_lstOriginalData)
            {
                m_lstSlidableData.Add(columnData);
            }

            slidControl.SetValue(Grid.ColumnProperty, 1);

            m_headerColumn.SetCells(m_headerCellInfoList.ToArray());

            slidControl.HeaderColumn = m_headerColumn;

            slidControl.SetData(m_lstSlidableData, 0, m_lstSlidableData.Count);

        }

        private void SlideDataView(object sender, Point pt1, Point pt2)
        {
            if (OnSlideDataView != null)
            {
                OnSlideDataView(sender, pt1, pt2);
            }
        }

        public void SlideVertically(double diff)
        {
            m_headerColumn.SlideCells(diff);
        }

        public void SlideHorizontally(double diff)
        {
        }

        /// <summary>
        /// Inserts before insertBefore or, when it is null, before the first slidable item (at 0 if
        /// there is none). It updates DataSource first and then the slider. insertBefore must be in
        /// DataSource, otherwise IndexOf gives -1 and List.Insert throws.
        /// </summary>
        public bool InsertData(ColumnData data, ColumnData insertBefore)
        {
            int posToInsert = 0;
            if (insertBefore == null)
            {
                if (m_lstSlidableData.Count > 0)
                {
                    posToInsert = m_lstOriginalData.IndexOf(m_lstSlidableData[0]);
                }
            }
            else
            {
                posToInsert = m_lstOriginalData.IndexOf(insertBefore);
            }

            m_lstOriginalData.Insert(posToInsert, data);

            // The slider lacks the frozen column, so a frozen column before the insert point
            // lowers the slider index by one. For example, DataSource A,B,C with B frozen and X
            // inserted before C: the position is 2 and the list becomes A,B,X,C. B is at 1, which
            // is less than 2, so X goes to slider index 1, between A and C.
            if (m_mthCols.Count > 0 && m_lstOriginalData.IndexOf(m_mthCols[0].DataSource) < posToInsert)
            {
                posToInsert--;
            }
                        
            return slidControl.InsertData(posToInsert, data);
        }

        /// <summary>
        /// DataSource changes only if the slider reports that it deleted the data.
        /// </summary>
        public bool DeleteData(ColumnData data)
        {
            bool result = slidControl.DeleteData(data);
            if (result)
            {
                m_lstOriginalData.Remove(data);
            }
            
            return result;

        }

        public void RefreshColumnWidths()
        {
            slidControl.OnChangeHorizontalOffset();     
         }       

    }

}
