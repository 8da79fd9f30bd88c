/*
 * Displays one property of a record as an editable grid cell, reading and writing the value
 * through a ColumnData source keyed by the HeaderCell's property name. Setting HeaderCell and
 * DataSource each triggers LoadData, which formats the value by cell type into an inner Label, or
 * into a column-header button for Header cells, and sets the dummy, modified and read-only looks.
 * Double-clicking swaps the Label for an editor chosen by cell type. Only one cell can edit at a
 * time, because the editor, the editing cell and the selected cell are static fields shared by
 * every Cell. Return, a click on another cell, a closed drop-down or a picked color saves through
 * SaveData, while Escape discards the edit.
 */
using BrasaTro.ColorPickerControl;
using NorleZa.EditControls;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace NorleZa.GridControl
{
    /// <summary>
    /// The panel's single child is normally the Label. While editing it holds the shared edit
    /// control instead, and Header cells hold a DataGridColumnHeader that wraps the Label.
    /// </summary>
    public class Cell : DockPanel
    {
        public delegate void _OnCellModified(object sender);
        /// <summary>
        /// Raised with the cell as sender, only when Modified is set to true, which includes the
        /// calls from LoadData and SaveData.
        /// </summary>
        public event _OnCellModified OnCellModified;

        public delegate void _OnHeaderClick(object sender);
        /// <summary>
        /// Raised when a Header cell's column-header button is clicked.
        /// </summary>
        public event _OnHeaderClick OnHeaderClick;

        /// <summary>
        /// Field initializers run before the static constructor, so this copy of the warning color
        /// already exists when the constructor lowers its alpha to 140 and builds ModifiedBGBrush
        /// from it.
        /// </summary>
        static Color ModifiedColor = GenUtil.WarningColor; 
        public static Brush DefaultBGBrush;
        public static Brush SelectedBGBrush;
        public static Brush ModifiedBGBrush;

        /// <summary>
        /// Banded brush built once in the static constructor and shared by every read-only cell.
        /// </summary>
        private static Brush m_readonlyBk = null;

        /// <summary>
        /// Header background used while the cell is modified; it is built on first need and kept,
        /// and the hover handlers recolor its third stop.
        /// </summary>
        private System.Windows.Media.LinearGradientBrush m_lgBrshHeader;
        /// <summary>
        /// The one editor currently shown, owned by m_lastEditCell; both are null when no cell is
        /// editing.
        /// </summary>
        private static UIElement m_editControl = null;
        private Label m_textBlock;
        private System.Windows.Controls.Primitives.DataGridColumnHeader m_GridColHeader;
        /// <summary>
        /// The cell currently showing m_editControl; ReleaseLastEditCell clears it.
        /// </summary>
        static private Cell m_lastEditCell = null;
        /// <summary>
        /// Created on the first Color value and then kept; while it is set, Content reads the color
        /// back from its fill instead of from the Label.
        /// </summary>
        private System.Windows.Shapes.Rectangle rectangle;

        /// <summary>
        /// Selection shared by all cells: set on mouse down, and cleared after a drop-down or a
        /// color pick finishes.
        /// </summary>
        private static Cell m_selectedCell = null;
        private bool m_modified = false;
        private bool m_isDummyCell = false;
        private bool m_readOnly = false;
        private bool m_selected = false;
        private ColumnControl m_containerColumn = null;
        /// <summary>
        /// Items of the drop-down editor, rebuilt each time a DropList cell starts editing.
        /// </summary>
        private List<string> comboList;

        private HeaderCell m_headerCell = null;
        private ColumnData m_dataSource = null;

        public ColumnControl ContainerColumn
        {
            get { return m_containerColumn; }
            set { m_containerColumn = value; }
        }

        /// <summary>
        /// Only stores the flag; no colors change here.
        /// </summary>
        public bool Selected
        {
            get { return m_selected; }
            set
            {
                if (m_selected != value)
                {
                    m_selected = value;
                }
            }
        }

        /// <summary>
        /// A dummy cell has no value in its data source, so it gets dark gray at alpha 80 of 255 to
        /// read as empty.
        /// </summary>
        public bool IsDummyCell
        {
            get { return m_isDummyCell; }
            set
            {
                m_isDummyCell = value;
                if (m_isDummyCell)
                {
                    Color color = Colors.DarkGray;
                    color.A = 80;
                    this.Background = new SolidColorBrush(color);
                }
                else
                {
                    this.Background = new SolidColorBrush(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// True paints the modified color and raises OnCellModified. False only clears the header
        /// background for Header cells, or the cell background otherwise, and raises nothing.
        /// </summary>
        public bool Modified
        {
            get { return m_modified; }
            set
            {
                m_modified = value;
                if (m_modified)
                {
                    this.Background = ModifiedBGBrush;
                    if (m_GridColHeader != null)
                    {
                        // The gradient keeps the modified color up to 0.8 and fades to light gray
                        // at 1. The mouse handlers recolor that last stop, which is index 2.
                        if (m_lgBrshHeader == null)
                        {
                            GradientStopCollection gsc = new GradientStopCollection()
                            { new GradientStop((ModifiedBGBrush as SolidColorBrush).Color, 0),
                              new GradientStop((ModifiedBGBrush as SolidColorBrush).Color, 0.8),
                              new GradientStop(Colors.LightGray,1)};
                            m_lgBrshHeader = new LinearGradientBrush(gsc, 90);
                        }
                        m_GridColHeader.Background = m_lgBrshHeader;
                    }
                    if (OnCellModified != null)
                    {
                        OnCellModified(this);
                    }
                }
                else
                {
                    if (m_GridColHeader != null)
                    {
                        m_GridColHeader.Background = null;
                    }
                    else
                    {
                        this.Background = null;
                    }
                }
                
            }
        }

        /// <summary>
        /// Setting true shows the banded read-only brush; setting false leaves the background as it
        /// is. CreateEditCell opens no editor while this is true.
        /// </summary>
        public bool ReadOnly
        {
            get { return m_readOnly; }
            set 
            { 
                m_readOnly = value;
                if (m_readOnly)
                {
                    this.Background = m_readonlyBk;
                }
            }
        }

        /// <summary>
        /// Builds the brushes shared by every cell, once per application.
        /// </summary>
        static Cell()
        {
            ModifiedColor.A = 140;

            DefaultBGBrush = new SolidColorBrush(Colors.Transparent);
            SelectedBGBrush = new SolidColorBrush(Colors.LightBlue);
            ModifiedBGBrush = new SolidColorBrush(ModifiedColor);

            Color c = Colors.Gray;
            c.A = 40;
            List<GradientStop> list = new List<GradientStop>();
            double interval = 0.1;
            // The body adds 0.1 a second time, so each pass lays a gray stop and a transparent one
            // 0.1 after it: gray at 0, clear at 0.1, gray at 0.2, and so on. The result is
            // alternating bands along the 90 degree gradient.
            for (double i = 0; i < 1; i += interval)
            {
                list.Add(new GradientStop(c, i));
                i += interval;
                list.Add(new GradientStop(Colors.Transparent, i));
            }
            m_readonlyBk = new LinearGradientBrush(new GradientStopCollection(list), 90);
        }

        /// <summary>
        /// The Label fills the cell, with its text left-aligned and vertically centered. The
        /// double-click is attached to the Label, not the panel, so it only fires while the Label
        /// is shown.
        /// </summary>
        public Cell()
        {
            m_textBlock = new Label();
            this.Children.Add(m_textBlock);
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.VerticalAlignment = VerticalAlignment.Stretch;

            m_textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
            m_textBlock.VerticalAlignment = VerticalAlignment.Stretch;
            m_textBlock.HorizontalContentAlignment = HorizontalAlignment.Left;
            m_textBlock.VerticalContentAlignment = VerticalAlignment.Center;
            m_textBlock.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(Cell_MouseDoubleClick);

            comboList = new List<string>();

            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Cell_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(Cell_MouseLeftButtonUp);
        }

        void OnSelectedChange()
        {
        }

        void Cell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Clicking a different cell first saves and closes any open edit, then makes this the
        /// selected cell. Clicking the cell being edited keeps its editor open.
        /// </summary>
        void Cell_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_lastEditCell != this)
            {
                ReleaseLastEditCell();
            }
            m_selectedCell = this;
        }

        /// <summary>
        /// Saves and closes any open edit before this cell's editor is built.
        /// </summary>
        void Cell_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ReleaseLastEditCell();
            CreateEditCell();
        }

        /// <summary>
        /// Closes the open edit and saves its value.
        /// </summary>
        public static void ReleaseLastEditCell()
        {
            ReleaseLastEditCell(true);
        }

        /// <summary>
        /// Does nothing when no cell is editing. With needToSaveData, the editor's value is read
        /// according to the editing cell's type and passed to SaveData.
        /// </summary>
        public static void ReleaseLastEditCell(bool needToSaveData)
        {
            if (m_lastEditCell != null)
            {
                if (needToSaveData)
                {
                    object text = null;

                    switch (m_lastEditCell.HeaderCell.Info.CellType)
                    {
                        case HeaderCell.CellType.DropList:
                            text = ((ComboBox)m_editControl).SelectedItem.ToString();
                            break;
                        case HeaderCell.CellType.Color:
                            text = ((ControlColorPicker)m_editControl).SelectedColor;
                            break;
                        case HeaderCell.CellType.TextEdit:
                        default:
                            text = ((TextBox)m_editControl).Text;
                            break;
                    }

                    // The display takes the value only when SaveData succeeds. For a Color cell,
                    // SaveData sets the content to an empty string, and this assignment puts the
                    // Color back so the swatch shows again.
                    if (m_lastEditCell.SaveData(text))
                    {
                        m_lastEditCell.Content = text;
                    }
                }
                m_lastEditCell.Children.Remove(m_editControl);
                m_lastEditCell.Children.Add(m_lastEditCell.m_textBlock);

                m_lastEditCell.m_textBlock.HorizontalContentAlignment = HorizontalAlignment.Left;
                m_lastEditCell.m_textBlock.VerticalContentAlignment = VerticalAlignment.Center;
                // The KeyDown handler is removed before the statics are cleared, because
                // OnReleaseEditCell reaches the editor through m_editControl.
                m_lastEditCell.OnReleaseEditCell();
                m_editControl = null;
                m_lastEditCell = null;
            }
        }

        /// <summary>
        /// Hooks Return and Escape on the editor. OnReleaseEditCell can remove the handler with a
        /// new delegate because delegates for the same method on the same instance compare equal.
        /// </summary>
        void OnCreateEditCell()
        {
            m_editControl.KeyDown += new System.Windows.Input.KeyEventHandler(m_editControl_KeyDown);
        }

        void OnReleaseEditCell()
        {
            m_editControl.KeyDown -= new System.Windows.Input.KeyEventHandler(m_editControl_KeyDown);
        }

        /// <summary>
        /// Return saves and closes the editor. Escape closes it without saving, so the Label keeps
        /// the value it had before editing.
        /// </summary>
        void m_editControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                    ReleaseLastEditCell(true);
                    break;
                case System.Windows.Input.Key.Escape:
                    ReleaseLastEditCell(false);
                    break;
            }
        }

        /// <summary>
        /// Opens this cell's editor. An editor open on another cell is saved and closed first,
        /// which also sets m_editControl to null, so a new editor is built below. Dummy, read-only
        /// and Header cells get no editor.
        /// </summary>
        public void CreateEditCell()
        {
            if (m_lastEditCell == this)
            {
                return;
            }

            ReleaseLastEditCell(true);

            if (IsDummyCell || ReadOnly)
            {
                return;
            }

            if (m_editControl == null)
            {
                var tempHC = HeaderCell.Info;
                switch (tempHC.CellType)
                {
                    case HeaderCell.CellType.Header:
                        return;
                    case HeaderCell.CellType.DropList:
                        ComboBox cb = new ComboBox();
                        // Options come from the header's GetOptions callback. When the current
                        // text is not among them it is put first and selected: options A and B
                        // with content C give C, A, B at index 0.
                        comboList.Clear();
                        if (tempHC.GetOptions != null)
                        {
                            string[] list = tempHC.GetOptions.Invoke(tempHC);
                            foreach (var l in list)
                            {
                                comboList.Add(l);
                            }
                        }
                        int index = comboList.IndexOf(this.Content.ToString());
                        if (index < 0)
                        {
                            comboList.Insert(0, this.Content.ToString());
                            index = 0;
                        }
                        cb.ItemsSource = comboList;
                        cb.SelectedIndex = index;

                        m_editControl = cb;
                        // The list opens at once, and closing it commits through
                        // cb_DropDownClosed.
                        cb.IsDropDownOpen = true;
                        cb.DropDownClosed += new EventHandler(cb_DropDownClosed);
                        break;
                    case HeaderCell.CellType.Color:
                        // The picker starts at the cell's current Color, which must be a Color
                        // here, and opens its popup. Choosing a color commits through
                        // colorPicker_OnColorChange.
                        m_editControl = new ControlColorPicker()
                        {
                            SelectedColor = (Color)this.Content
                        };
                        (m_editControl as ControlColorPicker).OnColorChange += new ControlColorPicker._OnColorChange(colorPicker_OnColorChange);
                        (m_editControl as ControlColorPicker).myPopUp.IsOpen = true;
                        break;
                    case HeaderCell.CellType.IntegerEdit:
                    case HeaderCell.CellType.DoubleEdit:
                        
                        // Integer and double editors carry the header's minimum and maximum. The
                        // text starts fully selected, so typing replaces it.
                        m_editControl = new TextBoxEx()
                        {
                            EditType = ToEditType(tempHC.CellType),
                            Text = this.Content.ToString()
                        };
                        (m_editControl as TextBoxEx).SelectAll();
                        (m_editControl as TextBoxEx).MinValue = tempHC.Minvalue;
                        (m_editControl as TextBoxEx).MaxValue = tempHC.MaxValue;
                        break;
                    // Every other type, MinuteEdit included, gets a plain TextBoxEx whose edit
                    // mode comes from ToEditType.
                    default:
                        m_editControl = new TextBoxEx()
                        {
                            EditType = ToEditType(tempHC.CellType),
                            Text = this.Content.ToString()
                        };
                        (m_editControl as TextBoxEx).SelectAll();
                        break;
                }
            }
            // This cell is registered before the swap so that ReleaseLastEditCell can later find
            // it and restore its Label.
            m_lastEditCell = this;
            this.Children.Remove(m_textBlock);
            this.Children.Add(m_editControl);
            m_textBlock.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            m_textBlock.VerticalContentAlignment = VerticalAlignment.Stretch;

            // Focus moves to the editor before its KeyDown handler is attached.
            this.FocusEditControl();
            this.OnCreateEditCell();
        }

        /// <summary>
        /// A picked color saves and closes the edit, then clears the selection.
        /// </summary>
        void colorPicker_OnColorChange(object sender)
        {
            ReleaseLastEditCell();
            m_selectedCell = null;
        }

        /// <summary>
        /// Closing the drop-down saves the selected item, whether the user chose one or just
        /// dismissed the list.
        /// </summary>
        void cb_DropDownClosed(object sender, EventArgs e)
        {
            ReleaseLastEditCell();
            m_selectedCell = null;
        }

        /// <summary>
        /// Maps cell types to TextBoxEx edit modes. Any type not listed, such as TextEdit, gets
        /// Default.
        /// </summary>
        private TextBoxEx.TextBoxEditType ToEditType(HeaderCell.CellType cellType)
        {
            switch (cellType)
            {
                case HeaderCell.CellType.IntegerEdit:
                    return TextBoxEx.TextBoxEditType.Integer;
                case HeaderCell.CellType.DoubleEdit:
                    return TextBoxEx.TextBoxEditType.Double;
                case HeaderCell.CellType.MinuteEdit:
                    return TextBoxEx.TextBoxEditType.Minute;
                default:
                    return TextBoxEx.TextBoxEditType.Default;
            }
        }

        void m_textBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ReleaseLastEditCell();
        }

        /// <summary>
        /// Does nothing when no editor is open.
        /// </summary>
        public void FocusEditControl()
        {
            if (m_editControl != null)
            {
                m_editControl.Focus();
            }
        }

        public void RefreshDisplay()
        {
            LoadData();
        }

        /// <summary>
        /// Returns until both the header and the data source are set, so the two setters can be
        /// assigned in either order. A null value, which ColumnData.GetData also returns for a
        /// failed read, makes the cell a dummy with empty content. Otherwise the text is formatted
        /// by cell type, and Modified reflects whether this property differs from the original.
        /// </summary>
        private void LoadData()
        {
            if ((m_headerCell == null) || (m_dataSource == null))
            {
                return;
            }
            
            var data = m_dataSource.GetData(m_headerCell.Info.PropertyName);
            this.IsDummyCell = data == null;

            if (this.IsDummyCell)
            {
                this.Content = "";
                return;
            }

            bool isChanged = m_dataSource.IsChanged(m_headerCell.Info.PropertyName);
            this.Modified = isChanged;
            object text = null;
            switch (m_headerCell.Info.CellType)
            {
                // The first load moves the Label inside a column-header button; later loads only
                // clear that button's background before Modified is applied again.
                case HeaderCell.CellType.Header:
                    if (m_GridColHeader == null)
                    {
                        m_GridColHeader = new System.Windows.Controls.Primitives.DataGridColumnHeader();
                        m_GridColHeader.HorizontalAlignment = HorizontalAlignment.Stretch;
                        m_GridColHeader.VerticalAlignment = VerticalAlignment.Stretch;
                        m_GridColHeader.HorizontalContentAlignment = HorizontalAlignment.Center;
                        m_GridColHeader.VerticalContentAlignment = VerticalAlignment.Center;
                        this.Children.Remove(m_textBlock);
                        this.Children.Add(m_GridColHeader);
                        m_GridColHeader.Content = m_textBlock;
                        m_GridColHeader.Click += new RoutedEventHandler(m_GridColHeader_Click);
                        m_GridColHeader.MouseEnter += new System.Windows.Input.MouseEventHandler(m_GridColHeader_MouseEnter);
                        m_GridColHeader.MouseLeave += new System.Windows.Input.MouseEventHandler(m_GridColHeader_MouseLeave);
                    }
                    else
                    {
                        m_GridColHeader.Background = null;
                    }
                    text = data;
                    // A Header cell's Modified follows the whole record, changed or new, and
                    // overrides the per-property value set above.
                    Modified = m_dataSource.Changed || m_dataSource.NewData;
                    break;
                case HeaderCell.CellType.DropList:
                    // The header's ToText callback turns the stored value into display text;
                    // SaveData uses ToData for the reverse.
                    text = m_headerCell.Info.ToText(m_headerCell.Info, data);
                    break;
                case HeaderCell.CellType.Color:
                    text = data;
                    break;
                case HeaderCell.CellType.DoubleEdit:
                    // One decimal place, so 3.14159 shows as 3.1.
                    text = String.Format("{0:0.0}", data);
                    break;
                case HeaderCell.CellType.MinuteEdit:
                    // The minute value is stored as decimal minutes but shown as minutes.seconds.
                    // For example, 2.5 becomes 2 minutes and 30 seconds and shows as "2.30".
                    double time = (double)data;
                    int minutes = (int)time;
                    double seconds = (time - minutes) * 60;
                    double shownTime = minutes + seconds / 100;
                    text = string.Format("{0:0.00}", shownTime);
                    break;
                default:
                    // Dates show as year, abbreviated month, day, hours and minutes. Other values
                    // go to Content unchanged.
                    if (data.GetType() == typeof(DateTime))
                    {
                        text = ((DateTime)data).ToString("yyyy-MMM-dd HH:mm");
                    }
                    else
                    {
                        text = data;
                    }
                    break;
            }
            // A Color value becomes a swatch through the Content setter.
            this.Content = text;
            // Read-only comes from either the record or the header, but a Header cell is never
            // read-only.
            this.ReadOnly = (m_dataSource.ReadOnly || m_headerCell.Info.ReadOnly) && m_headerCell.Info.CellType != HeaderCell.CellType.Header;
        }

        /// <summary>
        /// Restores the light gray end when the mouse leaves. The brush exists here because these
        /// handlers are attached only once the header exists, and Modified builds the brush
        /// whenever a header exists.
        /// </summary>
        void m_GridColHeader_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Modified)
            {
                m_lgBrshHeader.GradientStops[2].Color = Colors.LightGray;
            }
        }

        /// <summary>
        /// Turns the faded end of a modified header orange while the mouse is over it.
        /// </summary>
        void m_GridColHeader_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (Modified)
            {
                m_lgBrshHeader.GradientStops[2].Color = Colors.Orange;
            }
        }

        void m_GridColHeader_Click(object sender, RoutedEventArgs e)
        {
            if (OnHeaderClick != null)
            {
                OnHeaderClick.Invoke(this);
            }
        }

        /// <summary>
        /// Converts the edited value to the property's type, writes it to the data source and
        /// refreshes Modified. It returns false when either link is missing or anything throws. A
        /// throw during conversion leaves both the display and the source untouched.
        /// </summary>
        private bool SaveData(object dataText)
        {
            if ((m_headerCell == null) || (m_dataSource == null))
            {
                return false;
            }
            try
            {
                string newText = dataText.ToString();
                object newData = null;
                switch (m_headerCell.Info.CellType)
                {
                    case HeaderCell.CellType.DropList:
                        newData = m_headerCell.Info.ToData(m_headerCell.Info, dataText.ToString());
                        break;
                    case HeaderCell.CellType.Color:
                        newData = Convert.ChangeType(dataText, typeof(Color));
                        newText = "";
                        break;
                    case HeaderCell.CellType.IntegerEdit:
                        newData = Convert.ToInt32(dataText);
                        break;
                    case HeaderCell.CellType.DoubleEdit:
                        newData = Convert.ToDouble(dataText, CultureInfo.CurrentCulture);
                        break;
                    case HeaderCell.CellType.MinuteEdit:
                        // Reverses the minutes.seconds display: 2.30 gives 2 minutes and 30
                        // seconds, which is stored as 2 + 30 / 60 = 2.5.
                        double shownTime = Convert.ToDouble(dataText, CultureInfo.CurrentCulture);
                        int minutes = (int)shownTime;
                        double seconds = (shownTime - minutes) * 100;
                        newData = minutes + seconds / 60;
                        break;
                    default:
                        // Only DateTime properties are parsed; any other property receives the
                        // edited object as it is.
                        if (GenUtil.GetDataType(m_dataSource, m_headerCell.Info.PropertyName) == typeof(DateTime))
                        {
                            newData = Convert.ToDateTime(newText);
                        }
                        else
                        {
                            newData = dataText;
                        }
                        break;
                }
                // The display is updated before the write to the source.
                Content = newText;
                m_dataSource.SetData(m_headerCell.Info.PropertyName, newData);
                Modified = m_dataSource.IsChanged(m_headerCell.Info.PropertyName);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A Label treats an underscore as an access-key marker. The setter therefore doubles each
        /// underscore and the getter halves them again: a_b is stored as a__b, shown as a_b, and
        /// read back as a_b.
        /// </summary>
        public object Content
        {
            get
            {
                if (rectangle == null)
                {
                    if (m_textBlock.Content.GetType() == typeof(string))
                    {
                        string text = m_textBlock.Content as string;
                        if (text.IndexOf("_") >= 0)
                        {
                            text = text.Replace("__", "_");
                            return text;
                        }
                    }
                    return m_textBlock.Content;                    
                }
                else
                {
                    // While a swatch exists, the value read back is its fill color.
                    return (rectangle.Fill as SolidColorBrush).Color;
                }
            }
            set
            {
                // A Color shows as a 90 by 20 rounded rectangle inside the Label, and the same
                // rectangle is reused for later Color values.
                if (value.GetType() == typeof(Color))
                {
                    if (rectangle == null)
                    {
                        rectangle = new System.Windows.Shapes.Rectangle();
                        rectangle.RadiusX = 10;
                        rectangle.RadiusY = 10;
                    }
                    rectangle.Fill = new SolidColorBrush((Color)value);
                    m_textBlock.Content = rectangle;
                    rectangle.Width = 90;
                    rectangle.Height = 20;

                }
                else
                {
                    try
                    {
                        if (value.GetType() == typeof(string))
                        {
                            string text = value as string;
                            if (text.IndexOf("_") >= 0)
                            {
                                text = text.Replace("_", "__");
                            }
                            m_textBlock.Content = text;
                        }
                        else
                        {
                            m_textBlock.Content = value;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Assigning a header reloads the display.
        /// </summary>
        public HeaderCell HeaderCell
        {
            get { return m_headerCell; }
            set { m_headerCell = value; LoadData(); }
        }

        /// <summary>
        /// Forwards to the inner Label.
        /// </summary>
        public Brush BorderBrush
        {
            get
            {
                return m_textBlock.BorderBrush;
            }
            set
            {
                m_textBlock.BorderBrush = value;
            }
        }

        public Thickness BorderThickness
        {
            get
            {
                return m_textBlock.BorderThickness;
            }
            set
            {
                m_textBlock.BorderThickness = value;
            }
        }

        /// <summary>
        /// Assigning a source reloads the display; LoadData waits until the header is set as well.
        /// </summary>
        public ColumnData DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; LoadData(); }
        }

        /// <summary>
        /// Shared by all cells.
        /// </summary>
        public static Cell SelectedCell
        {
            get { return Cell.m_selectedCell; }
            set { Cell.m_selectedCell = value; }
        }
    }
}
