/*
 * Shows the rows of a Sequence in an editable WPF data grid and keeps their dilution values
 * consistent while they are edited. Setting UserPreferenceFileName loads the column definitions
 * and rebuilds every grid column from them. Setting Sequence rebinds the grid and attaches a
 * validator that the sequence calls before a row property changes. An edit then passes through
 * BeginningEdit, which saves the row's ManualDilution, the sequence validator, and CellEditEnding,
 * which runs per-column checks and recomputes ManualDilution for STD rows whose DilFactor holds
 * another row's vial position. Column reorders and width changes write the preferences back, and
 * printing reads cell text in display order.
 */
using SyviRix;
using TALRARIO.Model.Sequence;
using CommonUtils;
using FileDbHandler;
using NorleZa;
using CydaLor;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Interaction logic for ControlSampleTable.xaml
    /// </summary>
    public partial class ControlSampleTable : UserControl
    {
        #region | Members |
        /// <summary>
        /// Backing field for Sequence. It is assigned only in ChangeDataSource, so attaching and
        /// detaching the validator stay paired with it.
        /// </summary>
        private Sequence m_sequence;

        /// <summary>
        /// Items for the Type combo column. The setter pushes them into that column through
        /// PopulateSampleType.
        /// </summary>
        private DropListOption[] m_arrSampleTypeOptions;

        /// <summary>
        /// File path passed to UserPreference both when column definitions are loaded and when they
        /// are saved.
        /// </summary>
        private string m_userPreferenceFileName;

        // CanChangeSequenceRow
        private _CanChangeSequenceRow CanChangeSequenceRow;

        /// <summary>
        /// Cup type choices shared by every instance. The static constructor fills it once, and
        /// every CupType combo column uses it as its ItemsSource.
        /// </summary>
        static List<DropListOption> m_lstVialsOptions = new List<DropListOption>();

        // ManualDilution of the edited row as it was when the cell edit began
        private string m_mdilBeforeEdit = string.Empty;
        #endregion

        #region | Fields |
        /// <summary>
        /// Assigning this reloads the column definitions from the named file and rebuilds all grid
        /// columns, even when the same name is assigned again.
        /// </summary>
        public string UserPreferenceFileName
        {
            get
            {
                return m_userPreferenceFileName;
            }
            set
            {
                m_userPreferenceFileName = value;
                OnUserPreferenceUpdated();
            }
        }

        /// <summary>
        /// Static event, so any instance's grid selection change reaches every subscriber. The grid
        /// is passed as the sender.
        /// </summary>
        public static event _OnActiveDatagridSelectionChanged OnActiveDatagridSelectionChanged;
        /// <summary>
        /// Checked through dgvGrid_CanChangeCellValue. When it has no subscriber, every cell change
        /// is allowed.
        /// </summary>
        public event DataGridEx._CanChangeCellValue CanChangeCellValue;

        /// <summary>
        /// The setter goes through ChangeDataSource, so the grid is rebound and the validator is
        /// moved to the new sequence.
        /// </summary>
        public Sequence Sequence
        {
            get
            {
                return m_sequence;
            }
            set
            {
                ChangeDataSource(value);
            }
        }

        /// <summary>
        /// Replaces the bound sequence. The validator is detached from the old sequence, and it is
        /// attached to the new one only when the new one differs from the old by Equals.
        /// </summary>
        private void ChangeDataSource(Sequence sequence)
        {
            bool hookFirstTime = true;

            if (m_sequence != null)
            {
                // The same sequence assigned again already carries the handler. Adding it a second
                // time would make each row change run validation twice.
                if (m_sequence.Equals(sequence))
                    hookFirstTime = false;
                else
                    m_sequence.CanChangeSequenceRow -= CanChangeSequenceRow; // Unsubscribe old sequence event
            }

            m_sequence = sequence;
            // Rebinds the grid before the validator is attached, whether or not the sequence
            // changed.
            PopulateUserControl();

            // Subscribe sequence event
            if (m_sequence != null && hookFirstTime)
                m_sequence.CanChangeSequenceRow += CanChangeSequenceRow;
        }

        /// <summary>
        /// Validator the sequence calls before a row property changes, where a false return rejects
        /// the change. It checks forbidden characters in text fields, number formats for
        /// ManualDilution and DilFactor, and on a SampleType change it rewrites ManualDilution on
        /// the rows that depend on the switched row.
        /// </summary>
        private bool m_sequence_CanChangeSequenceRow(object sender, int rowIndex, string propertyName,
            object oldValue, object newValue)
        {
            // Null when the new value is not a string, in which case the character and number
            // checks below are skipped.
            var newStrValue = newValue as string;
            switch (propertyName)
            {
                case "SampleId":
                case "Comments":
                case "SampleName":
                case "LimsId":
                case "BatchId":
                case "User1":
                case "User2":
                case "User3":
                case "DilFactor":
                    // DilFactor is also free text at this point, so a cup number typed with a
                    // backtick or an equals sign is rejected here before its number check.
                    if (newStrValue != null)
                    {
                        if (newStrValue.Contains('`')
                            || newStrValue.Contains('='))
                        {
                            // Shows the localized message and vetoes the change, so the row keeps
                            // its old value.
                            GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_VALUE_NOT_CONTAIN_CHAR"));
                            return false;
                        }
                    }

                    break;
            }

            // Changing the value in the sample tray scrolled changes values with each letter added
            // need to check if text box is not empty then do validation
            if (propertyName.Equals("ManualDilution"))
            {
                // An empty ManualDilution is accepted at once so the cell can be cleared.
                // Otherwise the value must parse as a double in the current culture, for example
                // "2.5", or the change is refused.
                if (!string.IsNullOrEmpty(newStrValue))
                {
                    double dil = 0;
                    if (!double.TryParse(newStrValue, out dil))
                        return false;
                }
                else // if the string is empty or whitespace return true then empty textbox can be handled
                    return true;
            }

            // A non-empty DilFactor must parse as an int. For example "905" passes and "9a" is
            // refused.
            if (propertyName.Equals("DilFactor") && !string.IsNullOrEmpty(newStrValue))
            {
                int newVialNum = 0;
                if (!int.TryParse(newStrValue, out newVialNum))
                    return false;
            }

            // Fix special case when switching sample type from or to STD samples
            if (propertyName.Equals("SampleType") && !oldValue.ToString().Equals(newValue.ToString()))
            {
                // Target concentrations come from the first enabled method channel.
                // Enumerable.First throws when no channel is enabled.
                RSTMethodChannel methodRef = OnlineActiveConfig.ConfigData.MethodChannels.First(m => m.Enabled);

                // Handle old and new are std no need to reset ADIL and MDIL but update
                if (oldValue.ToString().StartsWith("STD") && newValue.ToString().StartsWith("STD"))
                {
                    // STD to STD: every STD row whose DilFactor equals this row's vial position is
                    // recomputed with the new type's target as the numerator. For example, with
                    // rows pointing at vial 905, each one gets the new type's target divided by
                    // its own type's target.
                    foreach (var changeRow in
                        Sequence.Rows.FindAll(r => r.DilFactor == Sequence.Rows[rowIndex].VialPosition.ToString() && Enums.IsSTDSample(r.SampleType)))
                    {
                        changeRow.ManualDilution = GetAutoCalcDilutionFactor(changeRow, methodRef, newValue.ToString());
                    }

                    // The switched row may itself point at another cup. If so, its own
                    // ManualDilution is recomputed with the new type as the denominator.
                    if (!string.IsNullOrEmpty(Sequence.Rows[rowIndex].DilFactor))
                    {
                        Sequence.Rows[rowIndex].ManualDilution = GetAutoCalcDilutionFactorSameRow(Sequence.Rows[rowIndex],
                            methodRef, newValue.ToString());
                    }
                }
                // Row being switched to control and have ADIL then update rows with MDIL of ADIL number
                else if (oldValue.ToString().StartsWith("STD") && !newValue.ToString().StartsWith("STD"))
                {
                    // Clear ADIL and MDIL from switched row
                    Sequence.Rows[rowIndex].ManualDilution = string.Empty;
                    // The row stops being STD, so its DilFactor is cleared along with its
                    // ManualDilution.
                    Sequence.Rows[rowIndex].DilFactor = string.Empty;
                    // Column 7 is addressed by its index in the Columns collection, which follows
                    // the order of the preference list.
                    System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(rowIndex);
                    // Vial positions 901 to 912 keep the cup cell disabled, and any other position
                    // re-enables it.
                    if (Sequence.Rows[rowIndex].VialPosition > 900 &&
                        Sequence.Rows[rowIndex].VialPosition <= 912)
                        dgvGrid.GetCell(row, 7).IsEnabled = false;
                    else
                        dgvGrid.GetCell(row, 7).IsEnabled = true;

                    // Clear all rows with ADIL and update MDIL
                    List<SequenceRow> lstRows = Sequence.Rows.FindAll(r => r.DilFactor == Sequence.Rows[rowIndex].VialPosition.ToString()
                    && Enums.IsSTDSample(r.SampleType));
                    // Holds the ratio as text with one decimal, for example "5.0".
                    string dilFactor = string.Empty;
                    if (lstRows != null && lstRows.Count > 0)
                    {
                        foreach (var changeRow in lstRows)
                        {
                            // The denominator is the target concentration of the dependent row's
                            // own sample type.
                            double targetConc = methodRef.MethodQualityControl.QCRows.
                                FirstOrDefault(q => q.SampleType == changeRow.SampleType).TargetConcentration;
                            if (targetConc > 0)
                            {
                                // These rows were chosen because they point at the switched row's
                                // vial, and the switched row is excluded by RowId. So only another
                                // row sharing that vial position can serve as the STD source.
                                var stdRow = Sequence.Rows.FirstOrDefault(c => c.VialPosition.ToString().Equals(changeRow.DilFactor)
                                       && c.RowId != Sequence.Rows[rowIndex].RowId);
                                if (stdRow != null && Enums.IsSTDSample(stdRow.SampleType))
                                {
                                    dilFactor = (methodRef.MethodQualityControl.QCRows.
                                FirstOrDefault(q => q.SampleType == stdRow.SampleType).TargetConcentration / targetConc).
                                ToString("F1");
                                }
                                else
                                {
                                    // Without an STD source, STX1's target is the numerator. For
                                    // example, an STX1 target of 100 and a row target of 20 give
                                    // "5.0".
                                    dilFactor = (methodRef.MethodQualityControl.QCRows.
                                FirstOrDefault(q => q.SampleType == SampleType.STX1).TargetConcentration / targetConc).
                                ToString("F1");
                                }
                            }


                            // Dependent rows get the new text. The switched row's own values were
                            // cleared above.
                            changeRow.ManualDilution = dilFactor;
                        }
                    }
                }
                // Row being switch from control to standard and the sample type STD has ADIL update all rows 
                // with that ADIL
                else if (!oldValue.ToString().StartsWith("STD") && newValue.ToString().StartsWith("STD"))
                {
                    // Clear ADIL from switched row
                    Sequence.Rows[rowIndex].DilFactor = string.Empty;

                    // Update MDIL
                    foreach (var changeRow in
                        Sequence.Rows.FindAll(r => r.DilFactor == Sequence.Rows[rowIndex].VialPosition.ToString() && Enums.IsSTDSample(r.SampleType)))
                    {
                        // A missing QC entry gives 0 through the null-conditional and coalesce
                        // operators, instead of throwing.
                        double rowTarget = methodRef.MethodQualityControl.QCRows.
                            FirstOrDefault(q => q.SampleType == changeRow.SampleType)?.TargetConcentration ?? 0;
                        // The QC entry is matched by comparing the enum's name to the new type's
                        // string.
                        double newTarget = methodRef.MethodQualityControl.QCRows.
                            FirstOrDefault(q => q.SampleType.ToString().Equals(newValue.ToString()))?.TargetConcentration ?? 0;
                        // For example, a new target of 50 over a row target of 25 gives "2.0". A
                        // zero or missing target gives "0.0".
                        changeRow.ManualDilution = (rowTarget > 0 && newTarget / rowTarget > 0) ?
                            (newTarget / rowTarget).ToString("F1") : "0.0";
                    }
                }

                // A SampleType change is never rejected here. Only the dependent rows are
                // rewritten.
                return true;
            }

            return true;
        }
        /// <summary>
        /// Passes straight through to the grid's own read-only flag.
        /// </summary>
        public bool IsReadOnly
        {
            get { return dgvGrid.IsReadOnly; }
            set
            {
                dgvGrid.IsReadOnly = value;
            }
        }
        /// <summary>
        /// The setter also updates the Type column when the columns already exist. Otherwise
        /// InitializeColumns picks the value up later.
        /// </summary>
        public DropListOption[] SampleTypeOptions
        {
            get
            {
                return m_arrSampleTypeOptions;
            }
            set
            {
                m_arrSampleTypeOptions = value;
                //Populate columns only if the columns are inserted
                PopulateSampleType();
            }
        }


        /// <summary>
        /// Casts the integers 0 to 4 to CupTypes and pairs each value with a localized label built
        /// from its enum name.
        /// </summary>
        static ControlSampleTable()
        {
            for (int i = 0; i < 5; i++)
            {
                CupTypes cupType = (CupTypes)i;
                m_lstVialsOptions.Add(new DropListOption(cupType, LocalizedStrings.GetLocalizedCoMboBox(cupType.ToString())));
            }
        }
        #endregion

        /// <summary>
        /// Column definitions in the order they were loaded. The width handler assumes that entry i
        /// matches dgvGrid.Columns[i]. Each preference load replaces the list.
        /// </summary>
        List<UserPreference.ResultField> m_columnInfo = new List<UserPreference.ResultField>();

        #region | Constructor(s) |
        /// <summary>
        /// Localizes the three header labels, creates the validator delegate, and hooks the grid's
        /// custom and editing events.
        /// </summary>
        public ControlSampleTable()
        {
            InitializeComponent();

            tbSmplTblTray.Text = LocalizedStrings.GetLocalizedString("IDS_TRAY_TXTBOX_SMPL_TBL");
            tbCreateOnTray.Text = LocalizedStrings.GetLocalizedString("IDS_TRAY_TXTBOX_CREATE_ON");
            tbLstModOnTray.Text = LocalizedStrings.GetLocalizedString("IDS_TRAY_TXTBOX_LST_MOD_ON");

            // Created before any Sequence can be assigned, because ChangeDataSource adds and
            // removes this field. Using one stored delegate keeps the add and remove symmetric.
            CanChangeSequenceRow = new _CanChangeSequenceRow(m_sequence_CanChangeSequenceRow);

            dgvGrid.IsCellReadonly += dgvGrid_IsCellReadonly;
            dgvGrid.CanChangeCellValue += dgvGrid_CanChangeCellValue;
            dgvGrid.OnColumnWidthChanged += dgvGrid_OnColumnWidthChanged;
            dgvGrid.CellEditEnding += new EventHandler<DataGridCellEditEndingEventArgs>(dgvGrid_CellEditEnding);
            dgvGrid.BeginningEdit += dgvGrid_BeginningEdit;
        }

        /// <summary>
        /// Saves the row's ManualDilution when a cell edit starts. CellEditEnding restores this
        /// value when MDIL is blanked on a row that has a DilFactor.
        /// </summary>
        private void dgvGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            int index = e.Row.GetIndex();
            // Skips row indices outside Sequence.Rows, such as the grid's new-item row.
            if (Sequence != null && index >= 0 && index < Sequence.Rows.Count)
                m_mdilBeforeEdit = Sequence.Rows[index].ManualDilution;
        }

        /// <summary>
        /// Sets which cells are enabled after rows are generated. STD rows with a DilFactor get
        /// cells 5 and 7 disabled. Rows at vial positions 901 to 912 are forced to DIL_RACK with
        /// cell 7 disabled.
        /// </summary>
        private void UpdateAutoDilView()
        {
            for (int i = 0; i < Sequence.Rows.Count; i++)
            {
                if (Enums.IsSTDSample(Sequence.Rows[i].SampleType) &&
                    !Sequence.Rows[i].DilFactor.Equals(string.Empty))
                {
                    // GetRow can return null for a row that has no container yet, so those rows
                    // are skipped.
                    System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(i);
                    if (row != null)
                    {
                        System.Windows.Controls.DataGridCell cellMDIL = dgvGrid.GetCell(row, 5);
                        if (cellMDIL != null)
                            cellMDIL.IsEnabled = false;

                        System.Windows.Controls.DataGridCell cellCup = dgvGrid.GetCell(row, 7);
                        if (cellCup != null)
                            cellCup.IsEnabled = false;
                    }
                }
                if (Sequence.Rows[i].VialPosition > 900 &&
                                    Sequence.Rows[i].VialPosition <= 912)
                {
                    System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(i);
                    // Writes to the model, not only the view, so a dil-rack position always ends
                    // up with the DIL_RACK cup type.
                    Sequence.Rows[i].CupType = CupTypes.DIL_RACK;
                    System.Windows.Controls.DataGridCell cellCup = dgvGrid.GetCell(row, 7);
                    if (cellCup != null)
                        cellCup.IsEnabled = false;
                }


            }
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Cleanup
        /// </summary>
        //--------------------------------------------------------------------------------
        public void Cleanup()
        {
            // Detaches the validator so the sequence stops calling into this control. Call this
            // when the control is discarded.
            if (m_sequence != null)
                m_sequence.CanChangeSequenceRow -= CanChangeSequenceRow;
        }
        #endregion

        /// <summary>
        /// Validates a finished cell edit. Text containing a backtick or an equals sign is refused
        /// first, and combo box edits pass without further checks. Text cells are then dispatched
        /// by comparing the column header with the localized MDIL, ADIL and cup titles.
        /// </summary>
        private void dgvGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            ComboBox comboBox = null;
            TextBox textbox = e.EditingElement as TextBox;
            
            // do validation for editing
            if (textbox == null) // check what column cell is being edited
            {
                // An editor that is neither a TextBox nor a ComboBox is not validated at all.
                comboBox = e.EditingElement as ComboBox;
                if (comboBox == null)
                    return;
            }
            else // sample ID comments manual dilution (sometimes used instead of sample ID)
            {
                string editingVal = textbox.Text;
                if (editingVal.Contains('`')
                    || editingVal.Contains('='))
                {
                    // Cancelling keeps the cell in edit mode. The text is emptied and focus
                    // returned so the user must retype.
                    e.Cancel = true;
                    textbox.Text = string.Empty;
                    textbox.Focus();
                    return;
                }
            }

            // Do following validation is ty editing cell is a combobox
            if (comboBox != null)
            {
                // Combo box cells need no further validation
            }
            else
            {
                // MANUAL DIL
                if (e.Column.Header.ToString().Equals(LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL")))
                {
                    // Assumes the grid row index is the same as the index into Sequence.Rows.
                    SequenceRow editedRow = Sequence.Rows[e.Row.GetIndex()];
                    if (!string.IsNullOrEmpty(textbox.Text))
                    {
                        double result = 0;
                        // A non-numeric MDIL is cleared and the edit stays open.
                        if (!double.TryParse(textbox.Text, out result))
                        {
                            e.Cancel = true;
                            textbox.Text = string.Empty;
                            textbox.Focus();
                        }
                        else if (editedRow.SampleType == SampleType.SPL && string.IsNullOrEmpty(editedRow.DilFactor))
                        {
                            // An SPL row without a DilFactor accepts 0.001 to 100000 inclusive.
                            // For example 0.0005 is refused and 250 is kept.
                            if (result < 0.001 || result > 100000)
                            {
                                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_DIL_FACTOR_INVALID_1"));
                                e.Cancel = true;
                                textbox.Text = string.Empty;
                                textbox.Focus();
                            }
                        }
                        else if (editedRow.SampleType == SampleType.SPL && !string.IsNullOrEmpty(editedRow.DilFactor)
                            && (result < 1.5 || result > 1000))
                        {
                            // An SPL row with a DilFactor narrows the range to 1.5 to 1000. For
                            // example 1.2 is refused.
                            GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_DIL_FACTOR_INVALID_2"));
                            e.Cancel = true;
                            textbox.Text = string.Empty;
                            textbox.Focus();
                        }
                    }
                    else if (string.IsNullOrEmpty(textbox.Text) && !string.IsNullOrEmpty(editedRow.DilFactor))
                    {
                        // since the ADIL label is being editing and was deleted, save value before change and update UI then 
                        // set new saved value
                        e.Cancel = true;
                        // The MDIL of a row that has a DilFactor may not be blanked, so the value
                        // saved in BeginningEdit is put back into both the model and the editor.
                        editedRow.ManualDilution = m_mdilBeforeEdit;
                        textbox.Text = m_mdilBeforeEdit;
                        textbox.Focus();
                    }
                }

                // Added new ADIL value
                if (e.Column.Header.ToString().Equals(LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL")))
                {
                    string error = string.Empty;
                    // The helper validates the cup number and may rewrite ManualDilution and cell
                    // enable states. On failure its message is shown and the cell is reopened
                    // empty.
                    if (!UpdateGridUIOnADILCupChange(textbox, e.Row.GetIndex(), out error))
                    {
                        GenUtil.ShowErrorMessage(error);
                        e.Cancel = true;
                        textbox.Text = string.Empty;
                        textbox.Focus();
                    }
                }

                // Cup
                if (e.Column.Header.ToString().Equals(LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP")))
                {
                    // Skips the grid's new-item row, which has no SequenceRow.
                    if (e.Row.GetIndex() > Sequence.Rows.Count - 1)
                        return;
                    SequenceRow editedRow = Sequence.Rows[e.Row.GetIndex()];
                    if (!string.IsNullOrEmpty(textbox.Text))
                    {
                        int result = 0;
                        bool parseValue = int.TryParse(textbox.Text, out result);

                        // 901 to 912 counts as the dil rack. A value that does not parse falls to
                        // the else branch.
                        if (parseValue && result > 900 && result <= 912)
                        {
                            System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(e.Row.GetIndex());

                            if (editedRow.SampleType == SampleType.SPL && !string.IsNullOrEmpty(editedRow.DilFactor))
                            {
                                // An SPL row with a DilFactor may not sit in the dil rack. The cup
                                // goes back to SAMPLING_CUP_1 and the cup cell is re-enabled.
                                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_ADIL_INVALID"));
                                e.Cancel = true;
                                textbox.Text = string.Empty;
                                textbox.Focus();
                                editedRow.CupType = CupTypes.SAMPLING_CUP_1;
                                dgvGrid.GetCell(row, 7).IsEnabled = true;
                                return;
                            }
                            else
                                editedRow.CupType = CupTypes.DIL_RACK;


                            // Once placed in the rack, the cup type is locked.
                            dgvGrid.GetCell(row, 7).IsEnabled = false;
                        }
                        else
                        {
                            System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(e.Row.GetIndex());
                            // A position outside the rack re-enables the cup cell before its range
                            // is checked.
                            dgvGrid.GetCell(row, 7).IsEnabled = true;

                            // Accepted numbers are 101 to 190, 201 to 290, 301 to 390, 401 to 490,
                            // 0 and 900. For example 305 passes and 195 is refused.
                            if (parseValue)
                            {
                                if (!(result >= 101 && result <= 190))
                                {
                                    if (!(result >= 201 && result <= 290))
                                    {
                                        if (!(result >= 301 && result <= 390))
                                        {
                                            if (!(result >= 401 && result <= 490))
                                            {
                                                if (result != 0)
                                                {
                                                    if (result != 900)
                                                    {
                                                        GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_CUP_NO_INVALID"));
                                                        e.Cancel = true;
                                                        textbox.Text = string.Empty;
                                                        textbox.Focus();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }                               
                        }                            
                    }

                    // Only an STD row's cup change can alter which rows other STD rows point at,
                    // so recalculation is skipped for other types.
                    if (!Enums.IsSTDSample(editedRow.SampleType))
                        return;

                    RSTMethodChannel methodRef = OnlineActiveConfig.ConfigData.MethodChannels.First(m => m.Enabled);

                    // Every STD row with a DilFactor is recomputed, because the moved cup may now
                    // match, or stop matching, another row's DilFactor.
                    foreach (var changeRow in
                        Sequence.Rows.FindAll(r => r.DilFactor != string.Empty && Enums.IsSTDSample(r.SampleType)))
                    {
                        changeRow.ManualDilution = GetAutoCalcDilutionFactor(changeRow, methodRef);
                    }
                }
            }
        }

        /// <summary>
        /// Validates an ADIL cup number typed for the row at index and adjusts the row to match. A
        /// number goes through IfValidAudoDilCupNumber, with 0 refused for SPL. Non-SPL rows get
        /// ManualDilution recomputed and MDIL locked, SPL rows get an MDIL of at least 1.5, and
        /// clearing the text unlocks the cells. The message is returned through error.
        /// </summary>
        private bool UpdateGridUIOnADILCupChange(TextBox tb, int index, out string error)
        {
            error = string.Empty;
            // These dil rack values should not be allowed as they are already used for cleanning lines
            if (!string.IsNullOrEmpty(tb.Text))
            {
                int result = 0;
                SequenceRow sequenceRow = Sequence.Rows[index];
                // Non-numeric text is refused. A number must pass the position rules unless it is
                // 0.
                if (!int.TryParse(tb.Text, out result) || (!IfValidAudoDilCupNumber(result, index) && result != 0))
                {
                    error = LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_ADIL_INVALID");
                    return false;
                }

                if (result == 0 && sequenceRow.SampleType == SampleType.SPL)
                {
                    error = LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_ADIL_INVALID");
                    return false;
                }

                if (sequenceRow.SampleType != SampleType.SPL)
                {
                    RSTMethodChannel methodRef = OnlineActiveConfig.ConfigData.MethodChannels.First(m => m.Enabled);
                    // ManualDilution is recomputed before the consistency checks below read it
                    // back.
                    sequenceRow.ManualDilution = GetAutoCalcDilutionFactor(sequenceRow, methodRef);

                    // A real cup with a zero ratio means no positive target was found, so the
                    // ADIL_ZERO message is returned.
                    if (((Convert.ToDouble(sequenceRow.ManualDilution) == 0 && result != 0)))
                    {
                        error = LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_ADIL_ZERO");
                        return false;
                    }
                        
                    // Cup 0 is only consistent with a zero ratio. A non-zero ratio with cup 0 is
                    // refused.
                    if (((Convert.ToDouble(sequenceRow.ManualDilution) != 0 && result == 0)))
                    {
                        error = LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_ADIL_INVALID");
                        return false;
                    }    
                    
                        System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(index);
                    // Column 5 is locked because its value is now derived.
                    dgvGrid.GetCell(row, 5).IsEnabled = false;
                }
                else if (sequenceRow.SampleType == SampleType.SPL)
                {
                    // An SPL row gets an MDIL of at least 1.5. Empty, unparsable or smaller values
                    // become "1.5", so "1.2" becomes "1.5" and "3" is kept.
                    if (string.IsNullOrEmpty(sequenceRow.ManualDilution))
                        sequenceRow.ManualDilution = "1.5";
                    else
                    {
                        double mdil = 0;
                        if (!double.TryParse(sequenceRow.ManualDilution, out mdil) || mdil < 1.5)
                            sequenceRow.ManualDilution = "1.5";
                    }
                }
            }
            else
            {
                SequenceRow sequenceRow = Sequence.Rows[index];

                // Clearing ADIL also clears the derived MDIL and unlocks it. The cup cell then
                // follows the 901 to 912 rack rule.
                sequenceRow.ManualDilution = string.Empty;
                System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(index);
                dgvGrid.GetCell(row, 5).IsEnabled = true;

                if (sequenceRow.VialPosition > 900 &&
                    sequenceRow.VialPosition <= 912)
                {                    
                    dgvGrid.GetCell(row, 7).IsEnabled = false;
                }
                else
                    dgvGrid.GetCell(row, 7).IsEnabled = true;
            }

            return true;
        }

        /// <summary>
        /// Works out a row's ratio while its type changes to stdRowType. The new type's target is
        /// the denominator. The numerator is the target of the row at the row's DilFactor vial when
        /// that row is STD, otherwise STX1's target. For example 100 over 20 gives "5.0", and a
        /// zero or negative result gives "0.0".
        /// </summary>
        private string GetAutoCalcDilutionFactorSameRow(SequenceRow row, RSTMethodChannel methodRef, string stdRowType = "")
        {
            double dilFactor = 0;
            double enetered = methodRef.MethodQualityControl.QCRows.
                FirstOrDefault(q => q.SampleType.ToString().Equals(stdRowType)).TargetConcentration;
            if (enetered > 0)
            {
                // Takes the first row at that vial position and then checks that it is STD.
                SequenceRow stdRow = Sequence.Rows.FirstOrDefault(c => c.VialPosition.ToString().Equals(row.DilFactor));
                if (stdRow != null && Enums.IsSTDSample(stdRow.SampleType))
                {
                    dilFactor = (methodRef.MethodQualityControl.QCRows.
                                   FirstOrDefault(q => q.SampleType == stdRow.SampleType).TargetConcentration / enetered);
                }
                else
                {
                    dilFactor = (methodRef.MethodQualityControl.QCRows.
                                   FirstOrDefault(q => q.SampleType == SampleType.STX1).TargetConcentration / enetered);
                }

            }


            if (dilFactor <= 0)
                return "0.0";

            return dilFactor.ToString("F1");
        }

        // if stdrowtype is empty then we need to use current stdrow type of cup provided or default x1
        // otherwise we are optimizing for which value is needed as rows can be updated while a change of one std row occurs
        public string GetAutoCalcDilutionFactor(SequenceRow row, RSTMethodChannel methodRef, string stdRowType = "")
        {
            double dilFactor = 0;
            try
            {
                // TargetConcentration is read through ?., so a type with no QC entry fails the
                // pattern and the result stays "0.0".
                if (methodRef.MethodQualityControl.QCRows.
                                    FirstOrDefault(q => q.SampleType == row.SampleType)?.TargetConcentration is double enetered 
                    && enetered > 0)
                {
                    // Only STD rows at the vial named by DilFactor are considered.
                    SequenceRow stdRow = Sequence.Rows.FirstOrDefault(c => c.VialPosition.ToString().Equals(row.DilFactor)
                    && Enums.IsSTDSample(c.SampleType));
                    if (stdRow != null && Enums.IsSTDSample(stdRow.SampleType))
                    {

                        // With no override, the referenced row's own type supplies the numerator.
                        if (string.IsNullOrEmpty(stdRowType) &&
                            methodRef.MethodQualityControl.QCRows.
                                FirstOrDefault(q => q.SampleType == stdRow.SampleType) is QualityControlRow q1 &&
                                q1.TargetConcentration is double d1)
                        {
                            dilFactor = (d1 / enetered);
                        }
                        else if (methodRef.MethodQualityControl.QCRows.
                                FirstOrDefault(q => q.SampleType.ToString().Equals(stdRowType)) is QualityControlRow q2 &&
                                 q2.TargetConcentration is double d2)
                        {
                            dilFactor = (d2 / enetered);
                        }

                    }
                    else if (methodRef.MethodQualityControl.QCRows.
                                   FirstOrDefault(q => q.SampleType == SampleType.STX1) is QualityControlRow q3 &&
                                    q3.TargetConcentration is double d3)
                        dilFactor = (d3 / enetered);
                }

                // A zero or negative ratio is reported as "0.0".
                if (dilFactor <= 0)
                    return "0.0";
            }

            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The value computed so far is still
                // formatted and returned.
                DebugLog.Add($"Exception in GetAutoCalcDilutionFactor. Error:{ex.Message}");
            }


            return dilFactor.ToString("F1");
        }

        /// <summary>
        /// Decides whether a cup number is allowed as ADIL for the row. STD rows accept 901 to 912,
        /// accept 101 to 490 only when their own vial is in 101 to 490, and accept 0 only when
        /// ManualDilution parses to 0. SPL rows on vials 101 to 490 accept 101 to 490 or 901 to
        /// 912. For example, an STD row at vial 150 may use 905, but one at vial 905 may not use
        /// 150.
        /// </summary>
        private bool IfValidAudoDilCupNumber(int number, int sequenceRowIndex)
        {
            SequenceRow row = Sequence.Rows[sequenceRowIndex];
            if (Enums.IsSTDSample(row.SampleType))
            {
                // IF TRAY
                if (number > 900 && number <= 912)
                    return true;
                else if (number > 100 && number <= 490
                    && row.VialPosition > 100 && row.VialPosition <= 490)
                    return true;
                else if (number == 0 && !string.IsNullOrEmpty(row.ManualDilution) && Convert.ToDouble(row.ManualDilution) == 0)
                    return true;
            }
            else if (row.SampleType == SampleType.SPL &&
                (row.VialPosition > 100 && row.VialPosition <= 490))
            {
                // TRAY and clean tips
                if ((number > 100 && number <= 490)
                    || (number > 900 && number <= 912))
                    return true;

            }
            
            return false;
        }

        /// <summary>
        /// Loads the column list from the preference file, discarding any error text, and then
        /// rebuilds the grid columns.
        /// </summary>
        private void OnUserPreferenceUpdated()
        {
            string error = "";
            UserPreference.GetUserPreferenceSampleTable(UserPreferenceFileName,
                out m_columnInfo, ref error);
            
            InitializeColumns();
        }

        /// <summary>
        /// Columns are added in preference-list order, so the collection index of each column
        /// matches its entry in m_columnInfo.
        /// </summary>
        private void InitializeColumns()
        {
            dgvGrid.Columns.Clear();
            for (int i = 0; i < m_columnInfo.Count; i++)
            {
                DataGridColumn column = CreateColumns(m_columnInfo[i]);
                column.Width = DataGridLength.Auto;
                dgvGrid.Columns.Add(column);
            }
            // Reapplied because the Type column was just recreated.
            PopulateSampleType();
        }

        /// <summary>
        /// Builds one grid column for a preference entry. Type and CupType become combo columns
        /// that bind the row property to DropListOption's Data and show its Text. Every other field
        /// becomes a text column formatted in the current culture. A stored display index or a
        /// positive width is applied when present.
        /// </summary>
        private DataGridColumn CreateColumns(UserPreference.ResultField resultField)
        {
            // Create column
            UserPreference.ResultFieldEnum resultFieldEnum = resultField.ResultFieldEnum;
            if (resultFieldEnum == UserPreference.ResultFieldEnum.Type ||
                resultFieldEnum == UserPreference.ResultFieldEnum.CupType)
            {
                var comboColumn = new DataGridComboBoxColumn();
                comboColumn.SelectedValuePath = "Data";
                comboColumn.DisplayMemberPath = "Text";
                Binding binding = new Binding(resultField.PropertyName);
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                comboColumn.SelectedValueBinding = binding;

                // Cup columns use the shared static list. The Type column takes whatever
                // sample-type options are set now, and PopulateSampleType later replaces them.
                if (resultField.ResultFieldEnum == UserPreference.ResultFieldEnum.CupType)
                    comboColumn.ItemsSource = m_lstVialsOptions;
                else
                    comboColumn.ItemsSource = m_arrSampleTypeOptions;
                comboColumn.Header = LocalizedStrings.GetLocalizedColumnHeader(resultField.FieldTitle);

                if (resultField.DisplayIndex >= 0)
                    comboColumn.DisplayIndex = resultField.DisplayIndex;
                if (resultField.Width > 0)
                    comboColumn.Width = new DataGridLength(resultField.Width);

                return comboColumn;
            }
            else
            {
                var column = new DataGridTextColumn();
                column.Header = LocalizedStrings.GetLocalizedColumnHeader(resultField.FieldTitle);
                Binding binding = new Binding(resultField.PropertyName);
                binding.ConverterCulture = CultureInfo.CurrentCulture;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                column.Binding = binding;
                if (resultField.DisplayIndex >= 0)
                    column.DisplayIndex = resultField.DisplayIndex;

                if (resultField.Width > 0)
                    column.Width = new DataGridLength(resultField.Width);

                // Near keeps the default style. Center maps to centred text and any other
                // alignment maps to right.
                if (resultField.DefaultAlignment != System.Drawing.StringAlignment.Near)
                {
                    HorizontalAlignment alignment = resultField.DefaultAlignment ==
                        System.Drawing.StringAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Right;
                    Style style = null;
                    // The new style is based on the column's existing element style, so its
                    // setters are kept and only the alignment is added.
                    style = new Style(column.ElementStyle.TargetType, column.ElementStyle);
                    Setter setter = new Setter(HorizontalAlignmentProperty, alignment);
                    style.Setters.Add(setter);
                    column.ElementStyle = style;
                }

                return column;
            }
        }

        /// <summary>
        /// Returns the position in m_columnInfo of the entry whose DisplayIndex equals i, or
        /// m_columnInfo.Count when no entry matches.
        /// </summary>
        private int GetDisplayIndex(int i)
        {
            int j;
            for (j = 0; j < m_columnInfo.Count; j++)
            {
                if (m_columnInfo[j].DisplayIndex == i)
                    break;
            }
            return j;
        }

        /// <summary>
        /// Puts the current sample-type options into the Type combo column. Nothing happens when no
        /// column info is loaded or no such combo column exists.
        /// </summary>
        public void PopulateSampleType()
        {
            if (m_columnInfo == null)
                return;
            // Populate column lookup and cell templated column information
            var c = UserPreference.GetColumn(dgvGrid, m_columnInfo, UserPreference.ResultFieldEnum.Type)
                as DataGridComboBoxColumn;
            if (c != null)
                c.ItemsSource = SampleTypeOptions;
        }

        /// <summary>
        /// Forwards the grid's query to the public event, allowing the change when nothing is
        /// subscribed.
        /// </summary>
        private bool dgvGrid_CanChangeCellValue(object sender, int rowIndex, dynamic columnHeader)
        {
            if (CanChangeCellValue == null)
                return true;
            else
                return CanChangeCellValue.Invoke(sender, rowIndex, columnHeader);
        }

        /// <summary>
        /// Tells the grid whether a cell may be edited. Processed or Processing rows and QC1 or QC2
        /// rows are fully read-only. ADIL is editable only for STD and SPL types, MDIL only for
        /// SPL, and every other column is editable.
        /// </summary>
        private bool dgvGrid_IsCellReadonly(object sender, int rowIndex, dynamic columnHeader)
        {
            SequenceRow row = Sequence.Rows[rowIndex];
            if ((row.Status == SequenceRow.RowStatus.Processed || row.Status == SequenceRow.RowStatus.Processing) ||
                row.SampleType == SampleType.QC1 || row.SampleType == SampleType.QC2)
            {
                return true;
            }

            if (columnHeader.Equals(LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL")))
            {
                if (IsAllowedAutoDilSampleType(row.SampleType))
                    return false;
                else
                {
                    // The query has a side effect: the row's DilFactor is cleared whenever the
                    // ADIL cell is checked on a type that may not have one.
                    row.DilFactor = string.Empty;
                    return true;
                }
            }
            else if (columnHeader.Equals(LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL")))
            {
                if(row.SampleType != SampleType.SPL)
                    return true;
                else
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Returns true for STD sample types and for SPL, and false for every other type.
        /// </summary>
        private bool IsAllowedAutoDilSampleType(SampleType smplType)
        {
            // if type is std or unk it is good
            if (Enums.IsSTDSample(smplType))
            {
                return true;
            }
            else if (smplType == SampleType.SPL)
            {
                return true;
            }

            return false;
        }

        #region | Methods |
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Populate samples, sample choice, dilution factors, auto dilution factors
        /// </summary>
        //--------------------------------------------------------------------------------
        public void PopulateUserControl()
        {
            // Unbinds first, so a null sequence or null Rows leaves an empty grid.
            DataContext = null;
            dgvGrid.ItemsSource = null;

            if (Sequence == null || Sequence.Rows == null)
                return;

            DataContext = Sequence;
            try
            {

                // Exceptions raised while binding are caught and discarded.
                dgvGrid.ItemsSource = Sequence.Rows;
            }
            catch
            { }
        }

        public void CommitEdit()
        {
            // Commits the whole current row and leaves edit mode.
            dgvGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        public void CancelEdit()
        {
            // Cancels the pending edit in the grid.
            dgvGrid.CancelEdit();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Populate row number
        /// </summary>
        //--------------------------------------------------------------------------------
        private void dgvGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row header shows RowId with two spaces of padding on each side.
            int i = e.Row.GetIndex();
            e.Row.Header = "  " + Sequence.Rows[i].RowId.ToString() + "  ";
            // Enable states can only be set once cells exist, so UpdateAutoDilView runs when the
            // last row loads and some row has a DilFactor. For example, with 10 rows it runs on
            // index 9.
            if (Sequence.Rows.Any(r => r.DilFactor != string.Empty) && e.Row.GetIndex() == Sequence.Rows.Count - 1)
                UpdateAutoDilView();
        }

        #endregion

        #region | Properties |

        public void GetSelectedRows(ref List<int> lstPosition)
        {
            // Replaces the caller's list with the grid's selected row indices.
            lstPosition = dgvGrid.GetSelectedRowIndices();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// gets the selected column name.
        /// returns the column name in string
        /// </summary>
        //--------------------------------------------------------------------------------
        public string GetSelectedColumnName(ref string ColumnDisplayText)
        {
            // Returns the current column's trimmed SortMemberPath as its name and passes its
            // header text out through the ref parameter.
            ColumnDisplayText = dgvGrid.CurrentColumn.Header.ToString();
            return dgvGrid.CurrentColumn.SortMemberPath.Trim();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// gets the selected row number
        /// </summary>
        //--------------------------------------------------------------------------------
        public int GetSelectedRowNumber()
        {
            // Follows DataGrid.SelectedIndex, which is -1 when nothing is selected.
            return dgvGrid.SelectedIndex;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// sets the selected rows
        /// </summary>
        //--------------------------------------------------------------------------------
        public void SetSelectedRows(List<int> lstSelectionPosition, int moveFactor)
        {
            // if there is nothing to select, just return
            if (lstSelectionPosition.Count == 0)
                return;

            // Each index is shifted by moveFactor, so [2, 5] with 1 selects rows 3 and 6. Rows
            // that are already selected stay selected.
            for (int i = 0; i < lstSelectionPosition.Count; i++)
            {
                dgvGrid.GetRow(lstSelectionPosition[i] + moveFactor).IsSelected = true;
            }
        }

        private void dgvGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Raises the static event only when the added or removed items are SequenceRow
            // objects, so items of other types are ignored.
            if (e.AddedItems.Count > 0 && e.AddedItems[0].GetType() == typeof(SequenceRow) ||
                e.RemovedItems.Count > 0 && e.RemovedItems[0].GetType() == typeof(SequenceRow))
            {
                if (OnActiveDatagridSelectionChanged != null)
                    OnActiveDatagridSelectionChanged(sender, e);
            }
        }

        public void MakeReadOnlyRows(List<int> lstReadOnlyRows)
        {
            // if there is nothing to select, just return
            if (lstReadOnlyRows.Count == 0)
                return;

            // Disables the row containers at the given indices, which blocks input to those rows.
            for (int i = 0; i < lstReadOnlyRows.Count; i++)
                dgvGrid.GetRow(lstReadOnlyRows[i]).IsEnabled = false;
        }

        public void ClearSelection()
        {
            // Setting the index to -1 clears the selection.
            dgvGrid.SelectedIndex = -1;

        }


        #endregion

        #region | Event Handlers |
        /// <summary>
        /// Copies each column's new DisplayIndex into the first preference entry whose FieldTitle
        /// equals its header text, and then saves.
        /// </summary>
        private void dgvGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            foreach (DataGridColumn column in dgvGrid.Columns)
            {
                for (int i = 0; i < m_columnInfo.Count; i++)
                    if (column.Header.ToString().Equals(m_columnInfo[i].FieldTitle))
                    {
                        m_columnInfo[i].DisplayIndex = column.DisplayIndex;
                        break;
                    }
            }
            SaveUserPreference();
        }
        //--------------------------------------------------------------------------------
        /// <summary>
        /// On column width changed
        /// </summary>
        //--------------------------------------------------------------------------------
        private void dgvGrid_OnColumnWidthChanged(object sender, int index)
        {
            // Matches columns to preference entries by position and stops at the shorter of the
            // two lists, then saves the actual widths.
            for (int i = 0; i < m_columnInfo.Count && i < dgvGrid.Columns.Count; i++)
            {
                DataGridColumn column = dgvGrid.Columns[i];
                m_columnInfo[i].Width = column.ActualWidth;
            }
            SaveUserPreference();
        }
        #endregion

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Save user preference (column)
        /// </summary>
        //--------------------------------------------------------------------------------
        private void SaveUserPreference()
        {
            // The error text from saving is not used.
            string error = "";
            UserPreference.SaveUserPreference(m_userPreferenceFileName,
                m_columnInfo, ref error);
        }

        /// <summary>
        /// Fills a new printer through ExportData and prints only when the export succeeds.
        /// </summary>
        public PrinterResult PrintSampleTable(ref string errMsg)
        {
            Printer printer = new Printer();
            printer.Title = LocalizedStrings.GetLocalizedString("MSG_FLOW_VIEW");

            if (!ExportData(printer, ref errMsg))
                return PrinterResult.Failure;
            else
                return printer.Print(ref errMsg);
        }

        //-----------------------------------------------------------------------------------------
        /// <summary>
        /// populate the datagrid info (data source) to the printer
        /// </summary>
        //-----------------------------------------------------------------------------------------
        public bool ExportData(PrinterExporterBase printer, ref string errMsg)
        {
            // Adds a single section whose header lists the sequence name, creation time and
            // last-modified time, each on its own line.
            printer.Sections.Add(new PrinterExporterSection());
            string headerTitle = LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_") + Sequence.SequenceName + "\n";
            headerTitle += LocalizedStrings.GetLocalizedString("MSG_CREATE_ON") + Sequence.CreatedOn.ToString() + "\n" +
                LocalizedStrings.GetLocalizedString("MSG_LST_MOD_ON") + Sequence.LastModifiedOn.ToString();
            headerTitle += "\n";
            printer.SetSectionHeader(headerTitle);

            // Headers must be in place before any rows. The first row that fails stops the export
            // with a localized message.
            if (!PrepareSampleTableHeader(ref printer))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_FAILED_PRINT_COL_HEAD");
                return false;
            }
            for (int i = 0; i < Sequence.Rows.Count; i++)
            {
                if (!GenerateFieldsForSpecificRow(i, ref printer))
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_FAIL_PRINT_ROW");
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Adds one printer header for each visible column, in display order. The fails when a
        /// column index has no column or a header has no matching preference entry.
        /// </summary>
        private bool PrepareSampleTableHeader(ref PrinterExporterBase printer) // take UserPreferenceOrderColumn and insert corresponding header name with corresponding the type to the printer
        {
            for (int i = 0; i < dgvGrid.Columns.Count; i++)
            {
                // display index refers to the index coming from the grid not the excel sheet being created
                DataGridColumn column = dgvGrid.ColumnFromDisplayIndex(i); // we need to get the columns here playing with displayindex now

                if (column == null)
                    return false;

                if (column.Visibility == Visibility.Visible)
                {
                    if (UserPreference.Find(m_columnInfo, column.Header.ToString(), out UserPreference.ResultField resultField) < 0
                        || resultField == null)
                        return false;

                    // The printed title is localized again from FieldTitle, and the alignment
                    // comes from the preference entry.
                    ColumnInfo ci = new ColumnInfo(
                                LocalizedStrings.GetLocalizedColumnHeader(resultField.FieldTitle),
                                resultField.DefaultAlignment);
                    printer.Headers.Add(ci);
                }
            }
            return true;
        }


        /// <summary>
        /// Reads one row's visible cells in display order and adds them as a single printer line.
        /// </summary>
        private bool GenerateFieldsForSpecificRow(int rowIndex, ref PrinterExporterBase printer)
        {
            // select the row based on the visual order from the sequence rows. GetRow will give us the row based on default ordering
            System.Windows.Controls.DataGridRow row = dgvGrid.GetRow(rowIndex);

            // A missing row or cell container fails the whole export.
            if (row == null)
                return false;

            // Sized to the visible column count, with j advancing once for each visible column
            // filled.
            string[] fields = new string[dgvGrid.GetVisibleColumnCount()];
            int j = 0;
            for (int i = 0; i < dgvGrid.Columns.Count; i++)
            {
                DataGridColumn column = dgvGrid.ColumnFromDisplayIndex(i);
                if (column == null)
                    continue;

                if (column.Visibility == Visibility.Visible)
                {
                    // GetCell takes the collection index, so the display-order column is mapped
                    // back to it.
                    int originalIndex = dgvGrid.Columns.IndexOf(column);
                    System.Windows.Controls.DataGridCell cell = dgvGrid.GetCell(row, originalIndex);
                    if (cell == null)
                        return false;

                    // Text columns show a TextBlock and combo columns show a ComboBox. Any other
                    // content prints as an empty string.
                    if (cell.Content is TextBlock cellTextBlock)
                        fields[j] = cellTextBlock.Text;
                    else if (cell.Content is ComboBox cellComboBox)
                        fields[j] = cellComboBox.Text;
                    else
                        fields[j] = "";
                    j++;
                }
            }
            printer.AddLine(fields);
            return true;
        }

        private void dgvGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the grid handles the key, so turning off row deletion
            // here stops Delete from removing rows. The flag is not set back in the shown code.
            if (e.Key == Key.Delete)
                dgvGrid.CanUserDeleteRows = false;
        }

    }
}
