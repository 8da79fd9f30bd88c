/*
 * Displays one data column of the grid as a vertical stack of Cell controls, one row per cell of
 * the assigned HeaderColumn, and tracks whether the column is selected and frozen. Assigning
 * HeaderColumn builds the rows and cells. DataSource must be assigned after that, because it only
 * hands the ColumnData to cells that already exist. Freezing stays in step with the ColumnData:
 * the Freez setter writes IsFrozen, and the data source's OnFrozenColumnChange handler copies
 * IsFrozen back into Freez. Header-cell clicks and freeze changes are raised again as
 * OnHeaderClick and OnFreezChange for the container that owns the column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using NorleZa.GridControl;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for ColumnControl.xaml
    /// </summary>
    public partial class ColumnControl : Grid
    {
        public delegate void _OnHeaderClick(object sender);
        public delegate void __OnFreezChange(ColumnControl sender, bool freeze);
        /// <summary>
        /// Raised with this ColumnControl as sender, not the clicked cell, whenever a header-type
        /// cell wired up in CreateCells reports a click.
        /// </summary>
        public event _OnHeaderClick OnHeaderClick;
        /// <summary>
        /// Raised from UpdateState after each real change of Freez, carrying the new frozen value.
        /// </summary>
        public event __OnFreezChange OnFreezChange;
        private bool m_bFreez;
        /// <summary>
        /// Shared by all instances and created once in the static constructor: m_freezBk tints
        /// frozen columns and m_unfreezBk is transparent.
        /// </summary>
        static System.Windows.Media.Brush m_freezBk;
        static System.Windows.Media.Brush m_unfreezBk;
        private HeaderColumn m_headerColumn;
        private ColumnData m_dataSource;
        /// <summary>
        /// Rows and cells this control added to itself, kept so Cleanup removes exactly these and
        /// passes the cells to ResourceRepository.UnusedCells.
        /// </summary>
        private List<RowDefinition> m_rowDefs = new List<RowDefinition>();
        private List<Cell> m_cells = new List<Cell>();
        private System.Windows.Controls.ContextMenu m_contextMenu;
        private bool m_selected;

        public bool Selected
        {
            get { return m_selected; }
            // Setting the same value does nothing; a change repaints the background and copies the
            // flag to the first cell.
            set 
            {
                if (m_selected != value)
                {
                    m_selected = value;
                    OnSelectedChanged();
                }
            }
        }

        public bool Freez
        {
            get { return m_bFreez; }
            set 
            {
                // The equality check ends the round trip when the OnFrozenColumnChange handler
                // assigns Freez the value it already holds.
                if (m_bFreez != value)
                {
                    m_bFreez = value;
                    if (m_dataSource != null)
                    {
                        m_dataSource.IsFrozen = value;
                    }
                    // Listeners are notified before the background is repainted.
                    UpdateState();
                    UpdateFreezeDisplay();
                }
            }
        }

        static ColumnControl()
        {
            m_freezBk = null;
            m_unfreezBk = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            System.Windows.Media.Color cFore = System.Windows.Media.Colors.Khaki;

            // An alpha of 80 out of 255 makes the khaki tint about 31% opaque.
            cFore.A = 80;
            m_freezBk = new System.Windows.Media.SolidColorBrush(cFore);
        }

        public ColumnControl()
        {
            InitializeComponent();
            Freez = false;
            if (m_contextMenu == null)
            {
                // Builds a one-item menu; the handlers below look the item up as Items[0].
                m_contextMenu = new System.Windows.Controls.ContextMenu();
                MenuItem item = new MenuItem();
                item.Header = "Freeze";
                item.Name = "Freez";
                m_contextMenu.Items.Add(item);
            }
            MenuItem mi = (MenuItem)m_contextMenu.Items[0];
            // The Preview handler toggles the freeze state on the data source when the item is
            // released.
            mi.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(mi1_PreviewMouseLeftButtonUp);
            mi.MouseLeftButtonUp += new MouseButtonEventHandler(mi_MouseLeftButtonUp);
            // A right-click anywhere on the column opens the menu.
            this.MouseRightButtonUp += new MouseButtonEventHandler(ControlMethodColumn_MouseRightButtonUp);
        }

        private void OnSelectedChanged()
        {
            // Both this method and UpdateFreezeDisplay write Background, so whichever state
            // changed last sets the colour. Only the first cell, in the top row, gets the Selected
            // flag.
            this.Background= Selected ? Cell.SelectedBGBrush : Cell.DefaultBGBrush;
            m_cells[0].Selected = Selected;
        }

        private void UpdateFreezeDisplay()
        {
            this.Background = Freez ? m_freezBk : m_unfreezBk;
        }

        /// <summary>
        /// Flips IsFrozen on the ColumnData, not Freez itself. The control's Freez follows only
        /// when the data source raises OnFrozenColumnChange. Requires DataSource to be set.
        /// </summary>
        void mi1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_dataSource.IsFrozen = !m_dataSource.IsFrozen;
        }

        void mi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The item is relabelled from the current Freez value before the menu opens, so a frozen
        /// column offers Unfreeze. The menu is shifted 10 px right and 17 px down.
        /// </summary>
        void ControlMethodColumn_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ((MenuItem)m_contextMenu.Items[0]).Header = Freez ? "Unfreeze" : "Freeze";
            m_contextMenu.IsOpen = true;
            m_contextMenu.HasDropShadow = true;
            m_contextMenu.VerticalOffset = 17;
            m_contextMenu.HorizontalOffset = 10;
        }
        private void MethodColumn_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UpdateState()
        {
            if (OnFreezChange != null)
            {
                OnFreezChange(this, Freez);
            }
        }

        /// <summary>
        /// Takes cells from the front until none remain. Each cell's click handler is removed
        /// before the cell leaves the visual children and is added to
        /// ResourceRepository.UnusedCells. Then only the recorded row definitions are removed.
        /// </summary>
        private void Cleanup()
        {
            while (m_cells.Count > 0)
            {
                Cell cell = m_cells[0];
                cell.OnHeaderClick -= new Cell._OnHeaderClick(cell_OnHeaderClick);
                this.Children.Remove(cell);
                m_cells.Remove(cell);
                ResourceRepository.UnusedCells.Add(cell);
            }
            foreach (RowDefinition rowDef in m_rowDefs)
            {
                this.RowDefinitions.Remove(rowDef);
            }
            m_rowDefs.Clear();


        }
        /// <summary>
        /// Rebuilds the column from scratch. For header cell i it takes a row definition and a cell
        /// from ResourceRepository, puts the cell in row i at the header's CellHeight, and binds it
        /// to that header cell. Header-type cells are wired to raise OnHeaderClick; the other cells
        /// get a 0.5 bisque border. m_headerColumn must be non-null.
        /// </summary>
        private void CreateCells()
        {
            Cleanup();
            for (int i = 0; i < m_headerColumn.Cells.Count; i++)
            {
                HeaderCell headerCell = m_headerColumn.Cells[i];
                
                RowDefinition rowDefinition = ResourceRepository.GetRowDefinition();

                RowDefinitions.Add(rowDefinition);
                m_rowDefs.Add(rowDefinition);

                Cell cell = ResourceRepository.GetCell();
                cell.Height = m_headerColumn.CellHeight;
                this.Children.Add(cell);
                cell.SetValue(Grid.RowProperty, i);
                
                m_cells.Add(cell);
                cell.HeaderCell = headerCell;
                rowDefinition.Height = new System.Windows.GridLength(m_headerColumn.CellHeight);
                cell.HorizontalAlignment = HorizontalAlignment.Stretch;
                cell.VerticalAlignment = VerticalAlignment.Bottom;

                if (headerCell.Info.CellType == HeaderCell.CellType.Header)
                {
                    cell.OnHeaderClick += new Cell._OnHeaderClick(cell_OnHeaderClick);
                }
                else
                {
                    cell.BorderBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Bisque);
                    cell.BorderThickness = new Thickness(0.5);
                    
                }
            }
        }

        public HeaderColumn HeaderColumn
        {
            get
            {
                return m_headerColumn;
            }
            // The height-change subscription is made before the cells are rebuilt. A DataSource
            // that is already assigned is not passed to the new cells, so assign DataSource
            // afterwards.
            set
            {
                m_headerColumn = value;
                LinkHeaderColumn();
                CreateCells();
            }
        }

        public void RefreshDisplay()
        {
            foreach (Cell cell in m_cells)
            {
                cell.RefreshDisplay();
            }
        }

        /// <summary>
        /// The sending cell is dropped; subscribers receive this column instead.
        /// </summary>
        private void cell_OnHeaderClick(object sender)
        {
            if (OnHeaderClick != null)
            {
                OnHeaderClick(this);
            }
        }

        public ColumnData DataSource
        {
            get
            {
                return m_dataSource;
            }
            // The value must be non-null, because UpdateDataSourceToCells subscribes to its
            // events.
            set
            {
                m_dataSource = value;
                UpdateDataSourceToCells();
            }
        }
        private void UpdateDataSourceToCells()
        {
            // Every existing cell gets the same ColumnData.
            foreach (Cell cell in m_cells)
            {
                cell.DataSource = m_dataSource;
            }
            m_dataSource.OnDataChange += new ColumnData._OnDataChange(m_dataSource_OnDataChange);
            m_dataSource.OnFrozenColumnChange += new ColumnData._OnFrozenColumnChange(m_dataSource_OnFrozenColumnChange);
        }

        void m_dataSource_OnFrozenColumnChange(object sender)
        {
            // Freez repaints and raises OnFreezChange only if this value differs from the current
            // one.
            Freez = m_dataSource.IsFrozen;
        }

        void m_dataSource_OnDataChange(object sender)
        {
            // Reflects the data source's Changed flag on the first cell; assumes the cells have
            // been built.
            m_cells[0].Modified = m_dataSource.Changed;
        }

        /// <summary>
        /// Sets the height of each row to the height of the matching row
        /// of the HeaderColumn.
        /// </summary>
        public void UpdateCellHeights()
        {
            // Rows are matched by index, only up to the smaller of the two row counts, so any
            // extra rows keep their height.
            if (this.HeaderColumn != null)
            {
                for (int i = 0; i < this.HeaderColumn.RowDefinitions.Count; i++)
                {
                    if (i < this.RowDefinitions.Count)
                    {
                        this.RowDefinitions[i].Height = new System.Windows.GridLength(this.HeaderColumn.RowDefinitions[i].Height.Value);
                    }
                }
            }
        }

        private void LinkHeaderColumn()
        {
            // Nothing is subscribed for a null HeaderColumn.
            if (m_headerColumn != null)
            {
                m_headerColumn.OnCellHeightChange += new HeaderColumn._OnCellHeightChange(m_headerColumn_OnCellHeightChange);
            }
        }

        bool m_headerColumn_OnCellHeightChange(int cellIndex, double height)
        {
            // Resizes only the row at cellIndex, which must be a valid index into m_rowDefs; the
            // handler always returns true.
            m_rowDefs[cellIndex].Height = new System.Windows.GridLength(height);
            RearrangeCells();
            return true;
        }

        private void RearrangeCells()
        {
        }


    }
}
