/*
 * Extends DataGrid with single-click editing, edit vetoes supplied by event handlers, column width
 * notifications and helpers that reach rows and cells by index. Adding or removing a column
 * attaches or detaches a width watcher, which raises OnColumnWidthChanged with the column's index.
 * BeginningEdit asks IsCellReadonly and CanChangeCellValue whether to cancel. Releasing the left
 * button focuses the clicked cell, starts an edit and then, through the dispatcher, prepares the
 * editor for its column type. Selection changes raised by the grid itself are mirrored in a
 * private list, which GetSelectedRowIndices maps back to item positions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using System.ComponentModel;
using System.Collections.Specialized;

namespace NorleZa
{
    public class DataGridEx : DataGrid
    {
        /// <summary>
        /// Lets SetFocusToCell be queued on the dispatcher together with its cell argument.
        /// </summary>
        private delegate void SetFocus(DataGridCell cell);

        public delegate bool _IsCellReadonly(object sender, int rowIndex, object columnHeader);
        public event _IsCellReadonly IsCellReadonly;

        public delegate bool _CanChangeCellValue(object sender, int rowIndex, object columnHeader);
        public event _CanChangeCellValue CanChangeCellValue;

        public delegate void _OnColumnWidthChanged(object sender, int index);
        public event _OnColumnWidthChanged OnColumnWidthChanged;

        /// <summary>
        /// Holds the selected items in the order they were selected; OnSelectionChanged keeps it up
        /// to date.
        /// </summary>
        private List<object> m_selectedItems = new List<object>();

        public DataGridEx() : base()
        {
            BeginningEdit += new EventHandler<DataGridBeginningEditEventArgs>(DataGridEx_BeginningEdit);
            CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(DataGridEx_CellEditEnding);
            this.CanUserSortColumns = false;   // use custom sorting
            this.Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(Columns_CollectionChanged);
        }

        void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Watches each column's ActualWidth through the dependency property descriptor. Only
            // Add and Remove attach or detach the watcher; other collection actions leave it as it
            // is.
            PropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(
                 DataGridColumn.ActualWidthProperty, typeof(DataGridColumn));

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (DataGridColumn column in e.NewItems)
                    {
                        dpd.AddValueChanged(column, ColumnWidthPropertyChanged);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (DataGridColumn column in e.OldItems)
                    {
                        dpd.RemoveValueChanged(column, ColumnWidthPropertyChanged);
                    }
                    break;
            }
        }

        private void ColumnWidthPropertyChanged(object sender, EventArgs e)
        {
            if (OnColumnWidthChanged != null)
            {
                DataGridColumn column = sender as DataGridColumn;
                if (column != null)
                {
                    int nIndex = Columns.IndexOf(column);
                    // The sender is the column, not the grid, and the index is the column's
                    // current position in Columns.
                    OnColumnWidthChanged(sender, nIndex);
                }
            }
        }

        void DataGridEx_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
        }

        void DataGridEx_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Either handler can cancel the edit, and the second check cannot undo a cancel from
            // the first. With several subscribers on one event, only the last subscriber's return
            // value counts.
            if (IsCellReadonly != null)
                if (IsCellReadonly(this, e.Row.GetIndex(), e.Column.Header))
                    e.Cancel = true;

            if (CanChangeCellValue != null)
                if (!CanChangeCellValue(this, e.Row.GetIndex(), e.Column.Header))
                    e.Cancel = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            Point pt = e.GetPosition(this);
            DependencyObject hit = InputHitTest(pt) as DependencyObject;
            // Hit elements such as text runs are content elements outside the visual tree, so the
            // loop climbs the logical tree until it reaches a visual element.
            while (hit is ContentElement)
                hit = LogicalTreeHelper.GetParent(hit);
            DataGridCell dgc = FindVisualParent<DataGridCell>(hit as UIElement);
            if (dgc != null && dgc.Focusable)
                dgc.Focus();

            // The cell is focused even on a read-only grid. Editing starts only when the grid is
            // not read-only and BeginEdit succeeds.
            if (IsReadOnly)
                return;
            if (!BeginEdit())
                return;
            if (dgc != null && dgc.Focusable)
            {
                // Queued on the dispatcher so it runs after the current mouse handling has
                // finished, not inside it.
                this.Dispatcher.BeginInvoke(new SetFocus(SetFocusToCell), new object[] { dgc });
            }
        }

        private void SetFocusToCell(DataGridCell cell)
        {
            cell.Focus();
            cell.IsEditing = true;
            // Column types are matched exactly, so a subclass of these column types gets only the
            // focus and the editing flag.
            if (cell.Column.GetType() == typeof(DataGridComboBoxColumn))
            {
                ComboBox cb = cell.Content as ComboBox;
                if (cb != null)
                    cb.IsDropDownOpen = true;
            }
            else if (cell.Column.GetType() == typeof(DataGridTextColumn))
            {
                TextBox textbox = cell.Content as TextBox;
                if (textbox != null)
                    textbox.Focus();
            }
            else if (cell.Column.GetType() == typeof(DataGridTemplateColumn))
            {
            }
            else if (cell.Column.GetType() == typeof(DataGridCheckBoxColumn))
            {
                CheckBox cb = cell.Content as CheckBox;
                if (cb != null)
                {
                    cb.Focus();
                    // Toggles the box on the same click that began the edit; an indeterminate
                    // (null) value stays null.
                    cb.IsChecked = !cb.IsChecked;
                }
            }
        }

        /// <summary>
        /// Starts at the element itself and climbs the visual tree, returning the nearest T, or
        /// null if none is found.
        /// </summary>
        static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }
            return null;
        }

        /// <summary>
        /// Searches depth first: each child and then its whole subtree are checked before the next
        /// sibling. Returns the first T found, or null.
        /// </summary>
        static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public DataGridRow GetSelectedRow()
        {
            // Returns null when the selected item has no generated row, as with a virtualized row
            // scrolled out of view.
            return (DataGridRow)this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem);
        }

        public DataGridRow GetRow(int index)
        {
            DataGridRow row = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(index);
            // A missing row after generation has finished is treated as virtualized. Layout is
            // updated and the item scrolled into view so that a container exists for the retry.
            if (row == null && this.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.UpdateLayout();
                this.ScrollIntoView(this.Items[index]);
                row = (DataGridRow)this.ItemContainerGenerator.ContainerFromIndex(index);
            }
            return row;
        }

        public DataGridCell GetCell(DataGridRow row, int column)
        {
            if (row != null)
            {
                DataGridCell cell = null;
                System.Windows.Controls.Primitives.DataGridCellsPresenter presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);
                // The cells presenter may not exist yet. Scrolling the row and column into view
                // creates it before the second lookup, though a null result is still possible.
                if (presenter == null)
                {
                    this.ScrollIntoView(row, this.Columns[column]);
                    presenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);
                }
                if (presenter != null)
                    cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
                return cell;
            }
            return null;
        }

        /// <summary>
        /// Get Selected Row indices
        /// </summary>
        /// <returns></returns>
        public List<int> GetSelectedRowIndices()
        {
            List<int> lstResult = new List<int>();
            foreach (Object obj in m_selectedItems)
            {
                // Items no longer in the grid give -1 and are skipped. The indices follow
                // selection order, not row order.
                int index = this.Items.IndexOf(obj);
                if (index >= 0)
                    lstResult.Add(index);
            }
            return lstResult;
        }

        public void SelectRow(int position, bool selected)
        {
            // GetRow may scroll to realize the row; a row that still cannot be produced is
            // ignored.
            DataGridRow row = GetRow(position);
            if (row != null)
            {
                row.IsSelected = selected;
            }
        }

        /// <summary>
        /// Do it this way because we can not get row.IsSelected, we do not get the selected row
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up, so events from selectors inside cells, such as combo
            // boxes, are kept out of the list.
            if (e.Source == this)
            {
                foreach (Object obj in e.AddedItems)
                    m_selectedItems.Add(obj);
                foreach (Object obj in e.RemovedItems)
                    m_selectedItems.Remove(obj);
            }
            base.OnSelectionChanged(e);
        }

        public int GetVisibleColumnCount()
        {
            int nVisibleColumnCount = 0;
            foreach (DataGridColumn column in this.Columns)
            {
                // Hidden and collapsed columns are both left out of the count.
                if (column != null && (column.Visibility == System.Windows.Visibility.Visible))
                    ++nVisibleColumnCount;
            }
            return nVisibleColumnCount;
        }
    }
}
