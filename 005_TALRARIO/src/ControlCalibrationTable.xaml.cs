/*
 * A WPF user control that edits a method's calibration and quality-control settings: a grid of QC
 * rows, plus overrange-sample, MDL, RSE tolerance and recall-latest-calibration controls.
 * Assigning DataSource normalizes the method's QC row list, renumbers the rows, binds the grid and
 * side controls to the data, and hands the method to the calibration info sub-control. Grid edits
 * and the MDL and RSE text boxes write straight into the data, while SaveToDataSource copies the
 * recall checkbox and the overrange action back. Cell editability comes from CanEditCell, and
 * InitializeColumns greys out the action cells of the locked sample types.
 */
using SyviRix;
using TALRARIO;
using TALRARIO.Controller;
using CommonUtils;
using NorleZa;
using NorleZa.EditControls;
using CydaLor;
using RSTReader;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlCalibrationTable.xaml
    /// </summary>
    public partial class ControlCalibrationTable : UserControl, IPrintable
    {
        /// <summary>
        /// Method being edited. Only SaveToDataSource checks it for null; the other members read it
        /// directly, so it is expected to be assigned before the user interacts with the control.
        /// </summary>
        private ACA3700MethodData m_dataSource;

        // Readonly and IsHitTestVisible is for all parts of the control that responds to clicking events.
        // It needs both so that the checkbox and combobox can work generally and in the scheduler GUI.
        // In the scheduler GUI, IsReadonly has different effects on some different combobox so the individual 
        // IsHitTestVisible is also used for those combobox.  
        private bool m_bIsReadOnly;

        /// <summary>
        /// Target concentration for the MS blank row, both when that row is created and when an
        /// existing one has zero concentration and is not included.
        /// </summary>
        private const double _mSBlankSampleConc = 1000;

        // Range of sample types whose QC settings are locked in the table.
        private const int FirstLockedSampleType = 5;
        /// <summary>
        /// Inclusive bounds, so twelve sample types (5 through 16) are locked; CanEditCell and the
        /// trigger loop in InitializeColumns both use this range.
        /// </summary>
        private const int LastLockedSampleType = 16;

        /// <summary>
        /// InitializeComponent must run first, because InitializeColumns and the header setup below
        /// use the columns declared in XAML.
        /// </summary>
        public ControlCalibrationTable()
        {
            InitializeComponent();
            InitializeColumns();

            // Setup column header, depending on localization
            hdrchkColumn.Header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_CHKBOX");
            colType.Header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_TYPE");
            colTargetConcentration.Header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_CONC");
            colQCTolerance.Header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCTOL");
            colAction.Header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCACT");

            // Static labels
            cbEnableOverrangeSpl.Content = LocalizedStrings.GetLocalizedString("IDS_OVR_RNG_SMPL");
            chkbRecallLatestCalibration.Content = LocalizedStrings.GetLocalizedString("IDS_RECALL_CALIB_RUN_SEQ");
            lbRSETolValue.Content = LocalizedStrings.GetLocalizedString("IDS_RSE_TOL");

            // Keeps the concentration column header in step with the calibrant units chosen in the
            // info sub-control.
            ucCalibrationInfo.OnDataChanged += new OnDataChanged(ucCalibrationInfo_OnDataChanged);

            // DataGridEx asks this delegate, cell by cell, whether the cell is read-only.
            dataGridCalibration.IsCellReadonly += new DataGridEx._IsCellReadonly(dataGridCalibration_IsCellReadonly);

            // Items are added in QCSetActionOptions order, so SelectedIndex is a position in that
            // array; SetDataSource and SaveToDataSource both rely on this.
            PopulateComboBoxItem();

            // Event handlers for cell focus and keyboard handling (disable back key while in cell).
            this.dataGridCalibration.GotFocus += myDataGridMain_OnFocus;
            this.dataGridCalibration.KeyDown += myDataGridMain_KeyDown;

            // Basic editing mode doesn't allow user to modify concentration amount, to fix this make it false
            dataGridCalibration.IsReadOnly = false;

            dataGridCalibration.PreviewKeyDown += DataGridCalibration_PreviewKeyDown;
        }

        /// <summary>
        /// Marking Enter as handled in the preview phase stops the grid's own Enter behaviour and
        /// moves focus to the element below instead, typically the same column in the next row.
        /// </summary>
        private void DataGridCalibration_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            UIElement uie = e.OriginalSource as UIElement;

            if (e.Key == Key.Return && uie != null)
            {
                e.Handled = true;
                uie.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
            }
        }

        private bool dataGridCalibration_IsCellReadonly(object sender, int rowIndex, object columnHeader)
        {
            return !CanEditCell(rowIndex, columnHeader);
        }

        /// <summary>
        /// Matches columns by their localized header text, so it only works with the headers set in
        /// the constructor; the concentration header gains a units suffix and therefore falls into
        /// the first branch. Columns other than QC action and QC tolerance are always editable.
        /// Tolerance is editable on an included row. Otherwise the cell is editable only if its
        /// sample type lies outside the locked range: tolerance on a non-included type-7 row
        /// returns false, and on a type-3 row true. rowIndex indexes QCRows directly, which matches
        /// the grid because the list is its ItemsSource.
        /// </summary>
        private bool CanEditCell(int rowIndex, object columnHeader)
        {
            if((columnHeader.ToString() != LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCACT")) &&
               (columnHeader.ToString() != LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCTOL")))
            {
                return true;
            }

            if (columnHeader.ToString() == LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_QCTOL"))
            {
                if (DataSource.MethodQualityControl.QCRows[rowIndex].Included)
                {
                    return true;
                }
            }

            SampleType sampleType = DataSource.MethodQualityControl.QCRows[rowIndex].SampleType;
            if ((int)sampleType >= FirstLockedSampleType && (int)sampleType <= LastLockedSampleType)
            {
                DataGridRow datagridRow = this.dataGridCalibration.GetRow(rowIndex);
                DataGridCell cell = this.dataGridCalibration.GetCell(datagridRow, (int)CalTableColumnIndex.QCTolerance);
                return false;
            }
            return true;
        }

        void ucCalibrationInfo_OnDataChanged(object sender, string fieldName, object value)
        {
            // Exact literal field name sent by the info sub-control; any other field is ignored.
            if (fieldName == "Calibrant Units")
            {
                UpdateColumnHeader(value.ToString());
            }
        }

        /// <summary>
        /// The header becomes the localized concentration label followed by the units in
        /// parentheses, e.g. the label plus "(ppm)" for units "ppm".
        /// </summary>
        private void UpdateColumnHeader(string calibrantUnit)
        {
            DataGridColumn dataGridTextColumn = dataGridCalibration.Columns[(int)CalTableColumnIndex.TargetConc];
            if (dataGridTextColumn == null)
            {
                return;
            }
            var header = LocalizedStrings.GetLocalizedString("IDS_DBGRID_HDR_CONC") + "(" + calibrantUnit + ")";
            dataGridTextColumn.Header = header;
        }

        /// <summary>
        /// Two slots, filled by PopulateActionOptions by index and used as the QC action column's
        /// items.
        /// </summary>
        private DropListOption[] m_arrQCSetActionOptions = new DropListOption[2];

        /// <summary>
        /// The setter stores the array and then refills every slot from QCSetActionOptions, so any
        /// texts supplied by the caller are overwritten with localized copies.
        /// </summary>
        public DropListOption[] SetActionOptions
        {
            get { return m_arrQCSetActionOptions; }
            set
            {
                m_arrQCSetActionOptions = value;
                PopulateActionOptions();
            }
        }

        public bool NewMSMSDAdded { get; set; } = false;

        private void SetDataSource()
        {
            // Commits any pending cell edit before the list is changed and rebound.
            dataGridCalibration.CommitEdit();
            // Dry-mass and MS/MSD rows are removed every time a method is loaded, so they never
            // show in the table.
            DataSource.MethodQualityControl.QCRows.RemoveAll(delegate (QualityControlRow s) { return s.SampleType == SampleType.DryMassSample;});
            DataSource.MethodQualityControl.QCRows.RemoveAll(delegate (QualityControlRow s) { return s.SampleType == SampleType.qcMSMSDSample; });

            // Ensures each of these twelve built-in sample types has a row; types that already
            // have one are left untouched.
            AddNewMethodTypes(SampleType.calSampleCollect);
            AddNewMethodTypes(SampleType.calSampleMemouse);
            AddNewMethodTypes(SampleType.calSampleInjector);
            AddNewMethodTypes(SampleType.calSampleConstTemp);
            AddNewMethodTypes(SampleType.calSampleLeakCheck);
            AddNewMethodTypes(SampleType.calSampleDetectLevel);
            AddNewMethodTypes(SampleType.calSampleHardware);
            AddNewMethodTypes(SampleType.calSampleLight);
            AddNewMethodTypes(SampleType.calSampleHydrogenLeak);
            AddNewMethodTypes(SampleType.IdleSample);
            AddNewMethodTypes(SampleType.CleanSample);
            AddNewMethodTypes(SampleType.DryingSample);

            // An existing MS blank row gets the default concentration only when it is both zero
            // and not included; a new one is appended with that concentration and the
            // flag-and-continue action.
            if (DataSource.MethodQualityControl.QCRows.Any((QualityControlRow s) => s.SampleType == SampleType.MSBlankSample))
            {
                QualityControlRow qcRow = DataSource.MethodQualityControl.QCRows.First((QualityControlRow s) => s.SampleType == SampleType.MSBlankSample);
                if (qcRow.TargetConcentration == 0 && !qcRow.Included)
                {
                    qcRow.TargetConcentration = _mSBlankSampleConc;
                }

            }
            else
            {
                QualityControlRow exST4QCRow = new QualityControlRow(DataSource.MethodQualityControl.QCRows.Count + 1);
                if (exST4QCRow != null)
                {
                    exST4QCRow.SampleType = SampleType.MSBlankSample;
                    exST4QCRow.TargetConcentration = _mSBlankSampleConc;
                    exST4QCRow.Action = QCSetActions.FlagAndContinue;
                }
                DataSource.MethodQualityControl.QCRows.Add(exST4QCRow);
            }

            // Removals and appends leave row IDs out of sequence, e.g. 1, 2, 4; renumbering makes
            // them 1, 2, 3 in list order.
            ReIndexQCRowIDs();

            // Binding the list itself keeps grid row indexes equal to list indexes.
            this.dataGridCalibration.ItemsSource = DataSource.MethodQualityControl.QCRows;

            cbEnableOverrangeSpl.DataContext = DataSource.MethodQualityControl;
            chkMDL.DataContext = DataSource.MethodQualityControl;
            tbMDLValue.DataContext = DataSource.MethodQualityControl;
            tbRSETolValue.DataContext = DataSource.MethodQualityControl;

            // Converts the stored action into its position in QCSetActionOptions, matching the
            // combobox item order.
            cbOverrangeSplAction.SelectedIndex = DropListOption.IndexOf(DataSource.MethodQualityControl.OverRangeSampleAction, ACA3700MethodData.QCSetActionOptions);
            chkbRecallLatestCalibration.IsChecked = DataSource.MethodCalibration.RecallLatestCalibration;

            ucCalibrationInfo.DataSource = DataSource;
            UpdateColumnHeader(DataSource.MethodCalibration.CalibrantUnits);
        }
        /// <summary>
        /// Appends a row of the given type only when none exists, so repeated calls add at most one
        /// row per type. New rows get concentration 0, tolerance 10 and flag-and-continue.
        /// </summary>
        private void AddNewMethodTypes(SampleType newType)
        {
            if (!(DataSource.MethodQualityControl.QCRows.Any((QualityControlRow s) => s.SampleType == newType)))
            {
                QualityControlRow newQCRow = new QualityControlRow(DataSource.MethodQualityControl.QCRows.Count + 1);
                if (newQCRow != null)
                {
                    newQCRow.SampleType = newType;
                    newQCRow.TargetConcentration = 0;
                    newQCRow.Tollerence = 10;
                    newQCRow.Action = QCSetActions.FlagAndContinue;
                    DataSource.MethodQualityControl.QCRows.Add(newQCRow);
                }
            }
        }

        private void ReIndexQCRowIDs()
        {
            int index = 1;
            foreach (QualityControlRow qcRow in DataSource.MethodQualityControl.QCRows)
            {
                qcRow.RowID = index++;
            }
        }

        /// <summary>
        /// One localized item per QC action option, in array order.
        /// </summary>
        private void PopulateComboBoxItem()
        {
            foreach (DropListOption qcActionOption in ACA3700MethodData.QCSetActionOptions)
            {
                string strValue = LocalizedStrings.GetLocalizedCoMboBox(qcActionOption.Text);
                cbOverrangeSplAction.Items.Add(strValue);
            }
        }
        #region IControl
        /// <summary>
        /// GetCellContent returns the element shown in the cell, whose parent is the DataGridCell;
        /// null comes back when no content is generated for that item.
        /// </summary>
        public DataGridCell GetDataGridCell(DataGridCellInfo cellInfo)
        {
            FrameworkElement fElement = cellInfo.Column.GetCellContent(cellInfo.Item);
            if (fElement != null)
                return (DataGridCell)fElement.Parent;
            return null;
        }

        /// <summary>
        /// Puts the focused cell into edit mode and toggles its checkbox, if any.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myDataGridMain_OnFocus(object sender, RoutedEventArgs e)
        {
            // Focus on the Type column does nothing, nor does focus on display columns above 2
            // (tolerance and action) in the first twelve rows (indexes 0 to 11); e.g. row 5 at
            // display index 4 returns, while row 12 at index 3 enters edit mode.
            DataGridEx dg = (DataGridEx)sender;
            DataGridCell cell = this.GetDataGridCell(dg.CurrentCell);
            CheckBox cb;

            if (cell != null)
            {
                int _iCellindex = cell.Column.DisplayIndex;
                if (_iCellindex == (int)CalTableColumnIndex.Type ||
                    (DataGridRow.GetRowContainingElement(cell).GetIndex() <= 11 && _iCellindex > 2))
                {
                    return;
                }

                cell.IsEditing = true;
                cb = FindVisualChild<CheckBox>(cell);
                if (cb != null)
                {
                    cb.Focus();
                    // Negating a bool? leaves a null state null.
                    cb.IsChecked = !cb.IsChecked;
                }
            }
        }

        //Add keyboard event to disable backspace
        private void myDataGridMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter refocuses the cell and Backspace is swallowed; any other key activates the
            // editor found in the current cell.
            DataGridEx dg = (DataGridEx)sender;
            DataGridCell cell = this.GetDataGridCell(dg.CurrentCell);
            TextBox tb;
            CheckBox cb;
            if (e.Key == Key.Return)
            {
                cell.Focus();
                return;
            }
            if (e.Key == Key.Back)
            {
                // Don't want to do anything on backspace.
                e.Handled = true;
                return;
            }
            if (cell != null)
            {
                tb = FindVisualChild<TextBox>(cell);
                if (tb != null)
                {
                    // Selecting all only when the box was not yet focused makes the first typed
                    // key replace the value, while later keys edit normally.
                    if (!tb.IsFocused)
                    {
                        tb.SelectAll();
                    }
                    tb.Focus();
                }
                cb = FindVisualChild<CheckBox>(cell);
                if (cb != null)
                {
                    cb.Focus();
                    cb.IsChecked = !cb.IsChecked;
                }
                if (FindVisualChild<ComboBox>(cell) != null)
                {
                    // The dropdown opens only when the combobox is the cell's direct content, even
                    // though the search above looks deeper.
                    ComboBox cmb = (cell.Content as ComboBox);
                    if (cmb != null)
                    {
                        cmb.Focus();
                        cmb.IsDropDownOpen = true;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its subtree is searched before the next
        /// sibling, so the first match in that order is returned, or null if none.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T)
                    return (T)child;
                else
                {
                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Each assignment reruns SetDataSource, which immediately reads the method's members, so
        /// the value is expected to be non-null.
        /// </summary>
        public ACA3700MethodData DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                SetDataSource();
            }
        }
        public bool IsReadonly
        {
            get { return m_bIsReadOnly; }
            set
            {
                m_bIsReadOnly = value;
                OnReadonlyChanged();
            }
        }

        /// <summary>
        /// Only the action combobox column is made read-only here; other grid cells stay governed
        /// by CanEditCell.
        /// </summary>
        private void OnReadonlyChanged()
        {
            ucCalibrationInfo.IsReadOnly = m_bIsReadOnly;
            cbOverrangeSplAction.IsHitTestVisible = !m_bIsReadOnly;
            chkbRecallLatestCalibration.IsHitTestVisible = !m_bIsReadOnly;
            DataGridComboBoxColumn dataGridComboBoxColumn = dataGridCalibration.Columns[(int)CalTableColumnIndex.QCAction] as DataGridComboBoxColumn;
            if (dataGridComboBoxColumn != null)
            {
                dataGridComboBoxColumn.IsReadOnly = m_bIsReadOnly;
            }
        }

        /// <summary>
        /// Builds one data trigger per locked sample type, twelve in all. A matching row's action
        /// cell gets a WhiteSmoke background and LightGray text, which matches CanEditCell locking
        /// that column.
        /// </summary>
        private void InitializeColumns()
        {
            // Type
            colType.ItemsSource = ACA3700MethodData.BuildMethodCalibrationTableSampleType;

            // QC Action
            PopulateActionOptions();
            colAction.ItemsSource = SetActionOptions;
            Style cellForegroundStyle = new Style(typeof(DataGridCell));

            for (int st = FirstLockedSampleType; st <= LastLockedSampleType; ++st)
            {
                DataTrigger trigger = new DataTrigger();
                Binding disColABinding = new Binding("SampleType");
                disColABinding.Mode = BindingMode.TwoWay;
                disColABinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                trigger.Binding = disColABinding;
                // The enum member's name, matched against the row's bound SampleType value.
                trigger.Value = ((SampleType)st).ToString();
                trigger.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.WhiteSmoke));
                trigger.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.LightGray));
                cellForegroundStyle.Triggers.Add(trigger);
            }
            colAction.CellStyle = cellForegroundStyle;
        }

        /// <summary>
        /// Each slot gets a new DropListOption, so localizing its text leaves the shared
        /// QCSetActionOptions entries unchanged.
        /// </summary>
        private void PopulateActionOptions()
        {
            string[] items = new string[ACA3700MethodData.QCSetActionOptions.Length];
            for (int i = 0; i < ACA3700MethodData.QCSetActionOptions.Length; ++i)
            {
                DropListOption option = new DropListOption(ACA3700MethodData.QCSetActionOptions[i].Data, ACA3700MethodData.QCSetActionOptions[i].Text);
                SetActionOptions.SetValue(option, i);
                items[i] = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                SetActionOptions[i].Text = items[i];
            }
        }

        public bool SaveToDataSource(ref string errMsg)
        {
            // With no method loaded there is nothing to save, and the call reports success.
            if (m_dataSource == null)
            {
                return true;
            }
            DataSource.MethodCalibration.RecallLatestCalibration = chkbRecallLatestCalibration.IsChecked.Value;
            // Maps combobox positions 0 and 1 to the option texts, which ValueOf then looks up in
            // QCSetActionOptions to get the enum value. Grid values need no copying because the
            // grid edits QCRows directly.
            int index = cbOverrangeSplAction.SelectedIndex;
            string str = "";
            if (index == 0)
                str = "Flag and continue";
            else if (index == 1)
                str = "Stop Run";
            DataSource.MethodQualityControl.OverRangeSampleAction = (QCSetActions) DropListOption.ValueOf(str, (ACA3700MethodData.QCSetActionOptions));

            ucCalibrationInfo.SaveToDataSource(ref errMsg);
            return true;
        }

        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            // Prints from the loaded method data, not from the on-screen controls.
            TALRARIO.Controller.PrintService.PrintCalibrationTable(printer, DataSource);
            return true;
        }
        #endregion

        #region events
        /// <summary>
        /// The overrange action can be chosen only while overrange handling is checked.
        /// </summary>
        private void cbEnableOverrangeSpl_Checked(object sender, RoutedEventArgs e)
        {
            cbOverrangeSplAction.IsEnabled = true;
        }

        private void cbEnableOverrangeSpl_Unchecked(object sender, RoutedEventArgs e)
        {
            cbOverrangeSplAction.IsEnabled = false;
        }

        /// <summary>
        /// The MDL value box is enabled only while the MDL checkbox is checked.
        /// </summary>
        private void cbchkMDL_Checked(object sender, RoutedEventArgs e)
        {
            this.tbMDLValue.IsEnabled = true;
        }

        private void cbchkMDL_Unchecked(object sender, RoutedEventArgs e)
        {
            this.tbMDLValue.IsEnabled = false;
        }
        /// <summary>
        /// After the first Delete key press, the grid stops letting users delete rows; nothing
        /// shown here turns it back on.
        /// </summary>
        private void dataGridCalibration_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                dataGridCalibration.CanUserDeleteRows = false;
            }
        }

        private void textBoxvalue_OnFocus(object sender, RoutedEventArgs e)
        {
            TextBoxEx textBoxEx = sender as TextBoxEx;
            if (textBoxEx != null)
            {
                textBoxEx.SelectAll();
            }

        }

        /// <summary>
        /// Parses with the current culture. On failure MDLValue is left unchanged, e.g. "abc" keeps
        /// the old value and "2.5" stores 2.5.
        /// </summary>
        private void tbMDLValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            float value = 1;
            if (float.TryParse(tbMDLValue.Text.ToString(), out value))
            {
                DataSource.MethodQualityControl.MDLValue = value;
            }            
        }

        /// <summary>
        /// Same parse-or-keep rule as the MDL box, applied to the RSE tolerance.
        /// </summary>
        private void tbRSETolValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            float value = 1;
            if (float.TryParse(tbRSETolValue.Text.ToString(), out value))
            {
                DataSource.MethodQualityControl.RSETolValue = value;
            }
        }

        #endregion

        #region Private class
        /// <summary>
        /// Specify the column index used in the datagrid.
        /// </summary>
        private enum CalTableColumnIndex : int
        {
            /// <summary>
            /// Order must match the grid's column order, since these values index Columns and are
            /// compared with DisplayIndex.
            /// </summary>
            Enabled,
            Type,
            TargetConc,
            QCTolerance,
            QCAction,
        }
        #endregion

    }

}
