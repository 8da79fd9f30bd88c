/*
 * Shows one value from an OIC3700Data record in a WPF control, with the layout and kind of input
 * taken from a FieldInfo. Setting FieldInfo places the control in its parent grid and builds the
 * inner input: a combo box, a TextBoxEx, a check box, a radio button, or no input for label-only
 * fields. Setting DataSource then reads the value with GenUtil.GetData, shows it, and records it
 * as both the initial and the current value. Change handlers mark the field dirty. GetCurrentData,
 * IsDataChanged, SaveToDataSource and ClearDirty read the value back, convert it, write it with
 * GenUtil.SetData and reset the baseline. FieldInfo must be set before DataSource, because loading
 * reads FieldInfo and the inner input.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using TALRARIO;
using CommonUtils;
using NorleZa.EditControls;


namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlEditorSectionField.xaml
    /// </summary>
    public partial class ControlEdtMthField : UserControl
    {
        FieldInfo m_fieldInfo;
        /// <summary>
        /// The inner input currently in gridMain; it is removed before each rebuild, and stays null
        /// when the first build is a Label or None field.
        /// </summary>
        UIElement m_wField;
        OIC3700Data m_objDataSource;
        /// <summary>
        /// Baseline for change detection: the value loaded from the data source, or the current
        /// value adopted by ClearDirty.
        /// </summary>
        object m_objInitialValue;
        object m_objCurrentValue;
        /// <summary>
        /// Can only become true through IsDirty after DataInitialized is set, so the controls can
        /// be filled while loading without marking the field dirty.
        /// </summary>
        bool m_bIsDirty = false;
        bool m_bDataInitialized = false;
        public ControlEdtMthField()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the combo box's selected item, which is the option's display text, whenever
        /// the drop-list selection changes.
        /// </summary>
        public event FieldInfo.__OnDropOptionChanged OnDropOptionChanged;
        public FieldInfo FieldInfo
        {
            get { return m_fieldInfo; }
            // Assigning a FieldInfo repositions this control and rebuilds the inner input; the
            // getter does nothing else.
            set
            {
                m_fieldInfo = value;
                SetInfo();
            }
        }

        public object Caption
        {
            get { return label1.Content; }
            set
            {
                label1.Content = value;
            }
        }

        internal MthFieldEnum FieldType
        {
            get { return m_fieldInfo.FieldType; }
            // Writes through to m_fieldInfo only; the inner input is not rebuilt for the new type.
            set
            {
                if (m_fieldInfo.FieldType != value)
                {
                    m_fieldInfo.FieldType = value;
                }
            }
        }
        public UIElement Field { get => m_wField; set => m_wField = value; }
        public OIC3700Data DataSource
        {
            get { return m_objDataSource; }
            // Assigning a data source loads its value into the input at once, so FieldInfo must
            // already be set.
            set
            {
                m_objDataSource = value;
                UpdateDataDisplay();
            }
        }

        public object InitialValue { get => m_objInitialValue; set => m_objInitialValue = value; }
        public object CurrentValue { get => m_objCurrentValue; set => m_objCurrentValue = value; }
        public bool IsDirty
        {
            get { return m_bIsDirty; }
            // Ignored until the data has been loaded, so change events raised while loading leave
            // the flag false.
            set
            {
                if (DataInitialized) m_bIsDirty = value;
            }
        }
        public bool DataInitialized { get => m_bDataInitialized; set => m_bDataInitialized = value; }

        /// <summary>
        /// Builds the input that FieldType asks for. By default the input sits in column 1, beside
        /// the caption in column 0. Check boxes and radio buttons span both columns and hide label1
        /// because they show their own caption. Label fields get no input and right-align the
        /// caption. None fields drop the padding and shrink column 2 to zero so the caption fills
        /// the row.
        /// </summary>
        private void InitializeField()
        {
            if(m_wField != null) gridMain.Children.Remove(m_wField);
            int nColumn = 1;
            int nColSpan = 1;
            bool bAlignCB_RB_Right = false;

            if (FieldInfo.FieldType == MthFieldEnum.DropList)
            {
                ComboBox cb = new ComboBox();
                // Routes this control's selection events to the FieldInfo's handler.
                this.OnDropOptionChanged += FieldInfo.OnDropOptionChanged;
                cb.SelectionChanged += cb_SelectionChanged;
                m_wField = cb;
                // Must run after m_wField holds the ComboBox, since PopulateOptions checks the
                // type of m_wField.
                PopulateOptions();
            }
            else if (FieldInfo.FieldType == MthFieldEnum.IntegerEditField
                    || FieldInfo.FieldType == MthFieldEnum.DoubleEditField
                    || FieldInfo.FieldType == MthFieldEnum.TextEditField)
            {
                TextBoxEx tb = new TextBoxEx();
                TextBoxEx.TextBoxEditType et = TextBoxEx.TextBoxEditType.Default;
                if (FieldInfo.FieldType == MthFieldEnum.DoubleEditField) et = TextBoxEx.TextBoxEditType.Double;
                else if (FieldInfo.FieldType == MthFieldEnum.IntegerEditField) et = TextBoxEx.TextBoxEditType.Integer;
                tb.EditType = et;
                tb.MinValue = FieldInfo.MinValue;
                tb.MaxValue = FieldInfo.MaxValue;

                tb.TextChanged += tb_TextChanged;
                m_wField = tb;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.CheckBox)
            {
                System.Windows.Controls.CheckBox cb = new System.Windows.Controls.CheckBox();
                cb.Checked += cb_Checked;
                cb.Unchecked += cb_Unchecked;
                // Uses label1's current content. UpdateDataDisplay later replaces it with
                // FieldInfo.Caption.
                cb.Content = Caption;
                m_wField = cb;
                nColumn = 0;
                nColSpan = 2;
                bAlignCB_RB_Right = false;
                label1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.RadioButtonField)
            {
                System.Windows.Controls.RadioButton cb = new System.Windows.Controls.RadioButton();
                cb.Checked += rb_Checked;
                cb.Unchecked += rb_Unchecked;
                cb.Content = FieldInfo.Caption;
                m_wField = cb;
                nColumn = 0;
                nColSpan = 2;
                bAlignCB_RB_Right = false;
                label1.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.Label)
            {
                label1.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.None)
            {
                label1.Padding = new Thickness(0);
                colDef2.Width = new GridLength(0);
            }
            if (m_wField != null)
            {
                // Every input gets the same height of 25, a margin of 3 and the column placement
                // chosen above.
                m_wField.SetValue(HorizontalAlignmentProperty, bAlignCB_RB_Right ? HorizontalAlignment.Center : HorizontalAlignment.Stretch);
                m_wField.SetValue(Grid.ColumnProperty, nColumn);
                m_wField.SetValue(Grid.ColumnSpanProperty, nColSpan);
                m_wField.SetValue(HeightProperty, 25.0);
                m_wField.SetValue(MarginProperty, new Thickness(3));
                gridMain.Children.Add(m_wField);
            }

            // Hides the caption column by giving it zero width.
            if (!FieldInfo.ShowCaption)
            {
                GridLength gl = new GridLength(0);
                colDef1.Width = gl;
            }
        }

        /// <summary>
        /// Check box, radio button and text handlers all just mark the field dirty on a user
        /// change.
        /// </summary>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            IsDirty = true;
        }

        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            IsDirty = true;
        }
        private void rb_Unchecked(object sender, RoutedEventArgs e)
        {
            IsDirty = true;
        }

        private void rb_Checked(object sender, RoutedEventArgs e)
        {
            IsDirty = true;
        }

        private void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Besides marking the field dirty, forwards the selected display text to
        /// OnDropOptionChanged subscribers.
        /// </summary>
        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IsDirty = true;
            ComboBox cb = sender as ComboBox;
            if (OnDropOptionChanged != null)
            {
                OnDropOptionChanged(this, cb.SelectedItem);
            }
        }

        /// <summary>
        /// Populate the combo box items from options
        /// </summary>
        private void PopulateOptions()
        {
            // Adds items in Options order, so a combo index equals an Options index;
            // GetOptionValueAt relies on this.
            DropListOption[] options = FieldInfo.Options;
            if (options == null) return;
            // The type check is exact, so nothing is added unless the input is a ComboBox itself.
            if (typeof(ComboBox) != m_wField.GetType()) return;
            ComboBox cb = (ComboBox)m_wField;
            foreach (var item in options)
            {
                cb.Items.Add(GenUtil.ToText( item.Text));
            }
        }

        /// <summary>
        /// return the value stored in options[nIndex] (.Data)
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns></returns>
        private object GetOptionValueAt(int nIndex)
        {
            // Maps the combo's SelectedIndex back to the option's Data; an index of -1 (no
            // selection) gives null.
            DropListOption[] options = FieldInfo.Options;
            if (nIndex < 0 || options == null) return null;
            if (typeof(ComboBox) != m_wField.GetType()) return null;
            return options[nIndex].Data;
        }
        protected void SetInfo()
        {
            FieldInfo fi = FieldInfo;
            // Sets Row and Col as attached Grid properties, so the parent grid places this
            // control.
            this.SetValue(Grid.RowProperty, fi.Row);
            this.SetValue(Grid.ColumnProperty, fi.Col);
            InitializeField();
        }

        private void UpdateDataDisplay()
        {
            // Loads the data source's value into the input. For example, with option Data values
            // 1, 2 and 3 and a stored value of 2, GetDataIndexInDropList returns 1 and the combo
            // selects Options[1].Text.
            Caption = FieldInfo.Caption ?? "";
            object objData = null;
            string strText = "";
            // None fields read nothing from the data source.
            if (FieldInfo.FieldType != MthFieldEnum.None)
            {
                objData = GenUtil.GetData(DataSource, m_fieldInfo.DataFieldName);
                strText = GenUtil.ToText( objData);
            }
            if (FieldInfo.FieldType == MthFieldEnum.IntegerEditField
                ||FieldInfo.FieldType == MthFieldEnum.DoubleEditField
                ||FieldInfo.FieldType == MthFieldEnum.TextEditField)
            {
                TextBox tb = (TextBox)Field;
                tb.Text = strText;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.DropList)
            {
                int nIndex = GetDataIndexInDropList(objData);
                // If the stored value matches no option, the current selection is left as it is.
                if (nIndex >= 0)
                {
                    strText = m_fieldInfo.Options[nIndex].Text;
                    ComboBox cb = (ComboBox)Field;
                    cb.SelectedItem = strText;
                }
            }
            else if (FieldInfo.FieldType == MthFieldEnum.CheckBox)
            {
                // Check box and radio fields expect the stored value to be a bool.
                bool isChecked = (bool)objData;
                System.Windows.Controls.CheckBox cb = (System.Windows.Controls.CheckBox)Field;
                cb.IsChecked = isChecked;
                cb.Content = FieldInfo.Caption;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.RadioButtonField)
            {
                bool isChecked = (bool)objData;
                System.Windows.Controls.RadioButton cb = (System.Windows.Controls.RadioButton)Field;
                cb.IsChecked = isChecked;
                cb.Content = FieldInfo.Caption;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.Label)
            {
                label1.Content = strText;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.None)
            {
                // For None fields, the caption itself becomes the initial value.
                objData = Caption;
            }
            InitialValue = objData;
            CurrentValue = objData;
            // Set last, so the change events fired by filling the inputs above did not mark the
            // field dirty.
            DataInitialized = true;
        }

        /// <summary>
        /// Compares with Data.Equals, so the types must match as well as the values: a boxed int 2
        /// does not equal a long 2. The first match wins, and -1 means no match.
        /// </summary>
        private int GetDataIndexInDropList(object objData)
        {
            DropListOption[] options = m_fieldInfo.Options;
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i].Data.Equals(objData)) return i;
            }
            return -1;
        }

        /// <summary>
        /// Get current value from UI
        /// </summary>
        /// <returns></returns>
        public object GetCurrentData()
        {
            // A field the user has not touched returns its loaded value without reading the input.
            if (!IsDirty) return InitialValue;
            object objData = null;
            if (FieldInfo.FieldType == MthFieldEnum.IntegerEditField 
                || FieldInfo.FieldType == MthFieldEnum.DoubleEditField
                || FieldInfo.FieldType == MthFieldEnum.TextEditField)
            {
                TextBox tb = (TextBox)Field;
                objData = tb.Text;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.DropList)
            {
                ComboBox cb = (ComboBox)Field;
                int nSelIndex = cb.SelectedIndex;
                objData = GetOptionValueAt(nSelIndex);
            }
            else if (FieldInfo.FieldType == MthFieldEnum.CheckBox)
            {
                System.Windows.Controls.CheckBox cb = (System.Windows.Controls.CheckBox)Field;
                objData = cb.IsChecked;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.RadioButtonField)
            {
                System.Windows.Controls.RadioButton rb = (System.Windows.Controls.RadioButton)Field;
                objData = rb.IsChecked;
            }
            else if (FieldInfo.FieldType == MthFieldEnum.None||FieldInfo.FieldType == MthFieldEnum.Label) return objData;

            try
            {
                // Converts to the type of the initial value. For example, an initial int 5 with
                // text "12" gives 12, while "abc" throws and gives null. A null InitialValue also
                // ends in the catch, so null always means the value could not be used.
                objData = Convert.ChangeType(objData, InitialValue.GetType());
            }
            catch (Exception)
            {
                objData = null;
            }
            return objData;
        }

        /// <summary>
        /// Whether user has changed data in this control.
        /// </summary>
        /// <returns></returns>
        public bool IsDataChanged()
        {
            // None and Label fields never report changes.
            if (FieldInfo.FieldType == MthFieldEnum.None || FieldInfo.FieldType == MthFieldEnum.Label ) return false;

            if (!IsDirty) return false;

            object objNew = GetCurrentData();
            // An unconvertible value counts as unchanged here; SaveToDataSource is what reports
            // it.
            if (objNew == null) return false;

            // Compares the converted value, so the text "05" against an initial int 5 converts to
            // 5 and counts as unchanged.
            return !objNew.Equals(InitialValue);
        }

        /// <summary>
        /// Save data to data source.
        /// </summary>
        /// <returns></returns>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            // Nothing to save for these types, so this counts as success.
            if (FieldInfo.FieldType == MthFieldEnum.None || FieldInfo.FieldType == MthFieldEnum.Label) return true;

            if (!IsDirty) return true;

            object objNew = GetCurrentData();
            if (objNew == null)
            {
                // Appends this field's caption with no separator, lets the caller collect the
                // failing fields, and leaves the data source untouched.
                strErrMsg += FieldInfo.Caption;
                return false;
            }

            // Records the saved value as current. InitialValue and the dirty flag stay as they are
            // until ClearDirty runs.
            GenUtil.SetData(DataSource, FieldInfo.DataFieldName, objNew);
            CurrentValue = objNew;
            return true;
        }

        /// <summary>
        /// Clear the dirty flag.
        /// </summary>
        public void ClearDirty()
        {
            // Makes the last saved or validated value the new baseline. When that value is null,
            // the baseline and the dirty flag are kept.
            object objCur = CurrentValue;
            if (objCur == null) return;
            InitialValue = objCur;
            IsDirty = false;
        }

        public bool ValidateData()
        {
            // Stores the converted value as CurrentValue, even when it is null. Returns false when
            // the input cannot be converted to the initial value's type.
            m_objCurrentValue = GetCurrentData();
            if (m_objCurrentValue == null) return false;

            return true;
        }
    }
}
