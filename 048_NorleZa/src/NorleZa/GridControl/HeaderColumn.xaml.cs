/*
 * Stacks header cells one per Grid row and collapses rows from the top to follow a vertical scroll
 * offset. SetCells returns the current rows and cells to ResourceRepository's unused lists, takes
 * new ones from ResourceRepository and places cell i in row i. VerticalOffset recomputes row
 * heights from scratch, while SlideCells spreads a height delta across neighbouring rows; both
 * leave row 0 alone and report each resized row through OnCellHeightChange. m_rowDefinitions and
 * m_cells stay paired index for index, which Cleanup relies on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for HeaderColumn.xaml
    /// </summary>
    public partial class HeaderColumn : Grid
    {
        public HeaderColumn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 작업 시작전에 Set하고 끝나면 꼭 Clear할 것
        /// </summary>
        public List<HeaderCell> Cells { get { return m_cells; } set { m_cells = value; } }

        /// <summary>
        /// Used for rows added later and as the full-row size in DataHeight, SlideCell and
        /// OnChangeVerticalOffset.
        /// </summary>
        public double CellHeight
        {
            get { return m_cellHeight; }
            set
            {
                m_cellHeight = value;
                UpdateCellHeights();
            }
        }

        public double VerticalOffset
        {
            get { return m_verticalOffset; }
            set
            {
                // Assigning the same offset again causes no relayout and no events.
                if (m_verticalOffset != value)
                {
                    m_verticalOffset = value;
                    OnChangeVerticalOffset();
                }
            }
        }
        
        /// <summary>
        /// Height as if no row were collapsed: 5 cells of 37 give 185, whatever the current row
        /// heights.
        /// </summary>
        public double DataHeight { get { return m_cellHeight * m_cells.Count; } }

        public delegate bool _OnCellHeightChange(int cellIndex, double height);
        public event _OnCellHeightChange OnCellHeightChange;

        private double m_verticalOffset;
        private double m_cellHeight = 37;

        private List<RowDefinition> m_rowDefinitions = new List<RowDefinition>();
        private List<HeaderCell> m_cells = new List<HeaderCell>();

        /// <summary>
        /// Clears first, so an empty call still removes every row before returning false.
        /// </summary>
        public bool SetCells(params HeaderCell.CellInfo[] cellInfoList)
        {
            Cleanup();

            if (cellInfoList.Length == 0)
            {
                return false;
            }

            for(int i = 0; i < cellInfoList.Length; ++i)
            {
                AddCell(cellInfoList[i]);
            }

            UpdateCellPositions();
            UpdateCellHeights();

            return true;
        }

        /// <summary>
        /// Sets no Grid.Row, so callers other than SetCells must call UpdateCellPositions
        /// afterwards.
        /// </summary>
        public void AddCell(HeaderCell.CellInfo cellInfo)
        {
            RowDefinition rd = ResourceRepository.GetRowDefinition();
            HeaderCell cell = ResourceRepository.GetHeaderCell();

            this.RowDefinitions.Add(rd);
            this.Children.Add(cell);
            m_rowDefinitions.Add(rd);
            m_cells.Add(cell);
            cell.Info = cellInfo;
            rd.Height = new GridLength(m_cellHeight);
            cell.Height = m_cellHeight;
            // As the row shrinks, the full-height cell keeps its bottom edge on the row's bottom
            // edge.
            cell.VerticalAlignment = VerticalAlignment.Bottom;
        }

        public void UpdateCellPositions()
        {
            for(int i = 0; i < m_cells.Count; ++i)
            {
                m_cells[i].SetValue(Grid.RowProperty, i);
            }
        }

        private void UpdateCellHeights()
        {
            foreach (var cell in m_cells)
            {
            }
        }

        private void Cleanup()
        {
            // Count is read once because both lists shrink each pass; taking index 0 every time
            // empties them in order.
            int count = m_rowDefinitions.Count;
            for (int i = 0; i < count; ++i)
            {
                RowDefinition rd = m_rowDefinitions[0];
                m_rowDefinitions.RemoveAt(0);
                this.RowDefinitions.Remove(rd);
                ResourceRepository.UnusedRowDefinitions.Add(rd);
                
                HeaderCell cell = m_cells[0];
                m_cells.RemoveAt(0);
                this.Children.Remove(cell);
                ResourceRepository.UnusedHeaderCells.Add(cell);
            }
        }

        /// <summary>
        /// Slides the first row after row 0 with positive height, or the last row if all between
        /// are collapsed. With one row the index is 1, out of range, so nothing changes and true is
        /// returned.
        /// </summary>
        public bool SlideCells(double slideDown)
        {
            if (m_rowDefinitions.Count <= 0)
            {
                return false;//error
            }

            int index = 0;
            for(index = 1; index < m_rowDefinitions.Count - 1;  ++index)
            {
                if(m_rowDefinitions[index].Height.Value > 0)
                {
                    break;
                }
            }

            SlideCell(index, slideDown);

            return true;
        }

        /// <summary>
        /// With height 37, a row at 10 sliding by 30 reaches 40, is clamped to 37 and passes 3 to
        /// the row above; sliding by -15 gives -5, so it becomes 0 and passes -5 below. A full row
        /// sliding down defers upward; running past either end returns true.
        /// </summary>
        private bool SlideCell(int index, double slideDown)
        {
            if(index < 0 || index >= m_rowDefinitions.Count)
            {
                return true;
            }

            RowDefinition rowDefinition = m_rowDefinitions[index];
            double currValue = rowDefinition.Height.Value;

            if (slideDown > 0 && currValue == m_cellHeight)
            {
                return SlideCell(index-1, slideDown);
            }

            double newValue = currValue + slideDown;
            double remainingSlideDown = 0;
            int nextIndex = index;
            if(newValue > m_cellHeight)//slide down 20, CurrValue 10, newValue 30
            {
                remainingSlideDown = newValue - m_cellHeight;
                newValue = m_cellHeight;
                nextIndex--;
            }
            else if(newValue < 0)//슬라이드 업 했는데, new Value가 음수가 되는 경우
            {
                remainingSlideDown = newValue;
                newValue = 0;
                nextIndex++;
            }

            rowDefinition.Height = new GridLength(newValue);

            if (OnCellHeightChange != null)
            {
                OnCellHeightChange(index, newValue);
            }

            return remainingSlideDown == 0 || nextIndex == index || SlideCell(nextIndex, remainingSlideDown);
        }

        /// <summary>
        /// With offset 3000 and height 37, index is 81 and sub is 3000 - 2997 = 3, so rows 1 to 81
        /// become 0, row 82 becomes 34, and later rows return to 37; rows already full are skipped
        /// without an event.
        /// </summary>
        private void OnChangeVerticalOffset()
        {
            //3000, 500, hHeight 37
            //80.5 -> 80 : (80 * 37 + 0.5) = 2960.5 : 2999.5
            //81 : 2997
            int index = (int)(m_verticalOffset / m_cellHeight);//80개줄은 삭제했음.
            double sub = m_verticalOffset - (index * m_cellHeight);    

            for (int i = 1; i < RowDefinitions.Count; ++i)
            {
                RowDefinition rd = RowDefinitions[i];

                double height = m_cellHeight;
                if (index >= i)
                {
                    height = 0;
                }
                else if (index + 1 == i && sub > 0)
                {
                    height = m_cellHeight - sub;
                }
                else if (rd.Height.Value == m_cellHeight)
                {
                    continue;
                }

                rd.Height = new GridLength(height);

                if (OnCellHeightChange != null)
                {
                    OnCellHeightChange(i, height);
                }
            }
        }
    }
}
