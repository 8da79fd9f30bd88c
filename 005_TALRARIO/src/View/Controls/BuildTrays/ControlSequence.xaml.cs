/*
 * Code-behind for a Grid that hosts controlSampleTable and edits the Sequence it shows. Setting
 * the Sequence property wraps every row in a ColumnData, binds the table to the sequence and makes
 * the grid editable. Each edit command checks its preconditions: a loaded sequence, a name other
 * than "ActiveSequence" for add and insert, and a selected row for copy, delete and move. It then
 * calls the matching Sequence operation, rebinds the table and restores the selection. Save checks
 * each row and then the MS/MSD row triplets before it stamps the time and saves. OverwriteSample
 * writes clipboard lines down one column, and the converter methods map sample and cup types
 * between stored data and display text.
 */
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using CommonUtils;
using NorleZa.GridControl;
using PeakIntegrater;
using RSTReader;
using Iocomp.Instrumentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

#pragma warning disable S1104

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Code behind for the control to manipulate the Sequence
    /// </summary>
    /// //S2437 : (UI/TALRARIO) ControlSequence.xaml.cs - Events argument Unused, Assigned
    public partial class ControlSequence : Grid
    {
        /// <summary>
        /// Backing field for the Sequence property; a null value means no sample table is loaded,
        /// and most commands refuse to run in that state.
        /// </summary>
        Sequence m_sequence = null;
        /// <summary>
        /// One ColumnData wrapper per row of the current sequence, in row order. OnDataChaged
        /// clears and rebuilds it each time the Sequence property is set.
        /// </summary>
        private List<ColumnData> m_lstSequenceRows = new List<ColumnData>();
        /// <summary>
        /// Assigned by reference, not copied, so after that assignment both fields point to one
        /// list.
        /// </summary>
        private List<ColumnData> m_lstDisplaySequenceRows = new List<ColumnData>();

        /// <summary>
        /// Gets or sets the sequence.
        /// </summary>
        /// <value>
        /// The sequence.
        /// </value>
        public Sequence Sequence
        {
            get
            {
                return m_sequence;
            }
            set
            {
                // Every assignment, including null, runs OnDataChaged, so the table is rebound at
                // once. DeleteSequence relies on this when it assigns twice in a row.
                m_sequence = value;
                OnDataChaged();
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ControlSequence"/> class.
        /// </summary>
        public ControlSequence()
        {
            this.InitializeComponent();
            String[] items = new String[ACA3700MethodData.SampleTypeOptions.Length];
            // The build-sample option array is handed to the table first, and the loop below then
            // rewrites the Text of its entries with the localized combo-box strings, so the table
            // shows translated labels.
            controlSampleTable.SampleTypeOptions = ACA3700MethodData.SampleTypeOptionsBuildSample;
            for (int i = 0; i < ACA3700MethodData.SampleTypeOptionsBuildSample.Length; i++)
            {
                DropListOption val = ACA3700MethodData.SampleTypeOptionsBuildSample[i];
                items[i] = LocalizedStrings.GetLocalizedCoMboBox(val.Text);
                controlSampleTable.SampleTypeOptions[i].Text = items[i];
            }
            // The handler is attached to the event on the SequenceRow type itself, not to one row,
            // so status changes from any SequenceRow reach this control.
            SequenceRow.OnRowStatusChanged += new SequenceRow._OnRowStatusChanged(this.ActiveSequenceRow_OnRowStatusChanged);
            // Names the preference file the table uses, so this table's user layout settings are
            // kept apart from other sample tables.
            controlSampleTable.UserPreferenceFileName = "BuildSampleTable";
        }

        /// <summary>
        /// Set_s the data member for all rows.
        /// </summary>
        /// <param name="rowData">The row data.</param>
        private void ActiveSequenceRow_OnRowStatusChanged(object sender, SequenceRow rowData)
        {
            //Should not be 'ActiveSequence' for SelfTest window
            if ((m_sequence != null) && ((m_sequence.SequenceName == "ActiveSequence")))
            {
                for (int position = 0; position < m_lstSequenceRows.Count; position++)
                {
                    int rowId = ((SequenceRow)(m_lstSequenceRows[position].OriginalData)).RowId;
                    int actrowId = rowData.RowId;
                }
            }
        }

        /// <summary>
        /// Prints the sample table.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        /// <returns></returns>
        public CydaLor.PrinterResult PrintSampleTable(ref String errMsg)
        {
            // Passes straight to the hosted table, which fills errMsg and returns the printer
            // result.
            return controlSampleTable.PrintSampleTable(ref errMsg);
        }

        /// <summary>
        /// Called when [data chaged].
        /// </summary>
        private void OnDataChaged()
        {
            // The wrapper list is emptied before anything else, so with a null sequence it stays
            // empty and holds no rows from the previous sequence.
            m_lstSequenceRows.Clear();
            // The table is bound even when m_sequence is null, which clears what it shows.
            this.controlSampleTable.Sequence = m_sequence;
            // The grid is made editable on every rebind. Read-only limits for the active sequence
            // come from the name checks in the command methods, not from this flag.
            this.controlSampleTable.dgvGrid.IsReadOnly = false;

            if (m_sequence != null)
            {
                // Each row gets its own ColumnData in the same order as Sequence.Rows, so list
                // index n matches row index n.
                foreach (SequenceRow sqRow in m_sequence.Rows)
                {
                    m_lstSequenceRows.Add(new ColumnData(sqRow));
                }
            }
        }

        private Boolean GetVialsToDisplay()
        {
            if ((m_sequence != null) && (m_sequence.SequenceName == "ActiveSequence"))
            {
                for (Int32 i = 0; i < m_lstSequenceRows.Count; i++)
                {
                    if ((m_lstSequenceRows[i] != null))
                    {
                        m_lstSequenceRows[i].ReadOnly = true;
                    }
                }
            }

            m_lstDisplaySequenceRows = m_lstSequenceRows;
            return true;
        }

        /// <summary>
        /// Sample_s the type_ get options.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <returns></returns>
        public String[] SampleType_GetOptions(HeaderCell.CellInfo cellInfo)
        {
            // The array has one entry per SampleTypeOptions item, in the same order, and holds
            // only the Text of each option. cellInfo is not used.
            String[] items = new String[ACA3700MethodData.SampleTypeOptions.Length];
            for (int i = 0; i < ACA3700MethodData.SampleTypeOptions.Length; i++)
            {
                DropListOption val = ACA3700MethodData.SampleTypeOptions[i];
                items[i] = val.Text;
            }
            return items;
        }

        /// <summary>
        /// Sample_s the type_ to text.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public String SampleType_ToText(HeaderCell.CellInfo cellInfo, Object data)
        {
            // Linear search on the option's Data with Equals. The first match wins, and an unknown
            // value gives an empty string rather than null.
            foreach (DropListOption sampleType in ACA3700MethodData.SampleTypeOptions)
            {
                if (sampleType.Data.Equals(data))
                {
                    return sampleType.Text;
                }
            }

            // No option matched, so the cell shows blank text.
            return "";
        }

        /// <summary>
        /// Sample_s the type_ to data.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public Object SampleType_ToData(HeaderCell.CellInfo cellInfo, String text)
        {
            // Reverse of SampleType_ToText. The display text must match an option's Text exactly,
            // case included, with no trimming.
            foreach (DropListOption sampleType in ACA3700MethodData.SampleTypeOptions)
            {
                if (sampleType.Text == text)
                {
                    return sampleType.Data;
                }
            }

            // Null tells the caller that the text matched no sample type option.
            return null;
        }

        /// <summary>
        /// Cup_s the type_ get options.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <returns></returns>
        public String[] CupType_GetOptions(HeaderCell.CellInfo cellInfo)
        {
            // Same pattern as SampleType_GetOptions, but built from ACA3700Config.CupType.
            String[] items = new String[ACA3700Config.CupType.Length];
            for (int i = 0; i < ACA3700Config.CupType.Length; i++)
            {
                DropListOption val = ACA3700Config.CupType[i];
                items[i] = val.Text;
            }
            return items;
        }

        /// <summary>
        /// Cup_s the type_ to text.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public String CupType_ToText(HeaderCell.CellInfo cellInfo, Object data)
        {
            // Finds the cup option whose Data equals the stored value. With no match the result is
            // an empty string.
            foreach (DropListOption cupType in ACA3700Config.CupType)
            {
                if (cupType.Data.Equals(data))
                {
                    return cupType.Text;
                }
            }

            return "";
        }

        /// <summary>
        /// Cup_s the type_ to data.
        /// </summary>
        /// <param name="cellInfo">The cell info.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public Object CupType_ToData(HeaderCell.CellInfo cellInfo, String text)
        {
            // Exact, case-sensitive match of display text to a cup option. Null means no option
            // carries that text.
            foreach (DropListOption cupType in ACA3700Config.CupType)
            {
                if (cupType.Text == text)
                {
                    return cupType.Data;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the new row.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean AddNewRow(ref String errMsg)
        {
            // Both guards leave errMsg set to a localized message and return false without
            // touching the sequence or the grid.
            if (m_sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOADED");
                return false;
            }
            // Sequence name "ActiveSequence" marks the table that cannot be modified here, so
            // adding rows is refused for it.
            if (m_sequence.SequenceName == "ActiveSequence")
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOD_ACTIVE_SMPL_NOT_ALLOWED");
                return false;
            }
            // After the model changes, pending grid edits are committed and the table is rebound
            // so it shows the new row count.
            Sequence.AddNewRow();
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            // Selects the last row. For example, if the sequence holds 4 rows after the add,
            // SelectedIndex becomes 3.
            controlSampleTable.dgvGrid.SelectedIndex = controlSampleTable.Sequence.Rows.Count - 1;
            return true;
        }

        /// <summary>
        /// Adds the new imported row.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        /// <param name="sampleList">The sample list.</param>
        public Boolean AddNewImportedRow( ref String errMsg, SequenceRow sampleList)
        {
            // Same guards and messages as AddNewRow.
            if (m_sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOADED");
                return false;
            }
            if (m_sequence.SequenceName == "ActiveSequence")
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOD_ACTIVE_SMPL_NOT_ALLOWED");
                return false;
            }
            // Unlike AddNewRow, the row content comes from the caller's SequenceRow, which the
            // model adds through its import path.
            Sequence.AddNewImportedRow(sampleList);
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            // As in AddNewRow, the last row is selected after the table is rebound.
            controlSampleTable.dgvGrid.SelectedIndex = controlSampleTable.Sequence.Rows.Count - 1;
            return true;
        }

        /// <summary>
        /// Edits the selected rows.
        /// </summary>
        /// <returns></returns>
        public Boolean EditSelectedRows()
        {
            return true;
        }

        /// <summary>
        /// Inserts the sample.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean InsertSample(ref String errMsg)
        {
            // The null-sequence message differs from the one AddNewRow uses, because it refers to
            // inserting.
            if (m_sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOADED_INSERT");
                return false;
            }
            // Inserting into the sequence named "ActiveSequence" is refused with its own localized
            // message.
            if (m_sequence.SequenceName == "ActiveSequence")
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOD_ACTIVE_SEQ_NOT_ALLOWED");
                return false;
            }
            // GetSelectedRows fills this list through the ref argument, so it starts as null.
            List<Int32> rows = null;
            controlSampleTable.GetSelectedRows(ref rows);
            // With no selected row there is no insert point, so the call becomes an append through
            // AddNewRow, which makes its own checks and selection. It returns true when that
            // succeeds.
            if (controlSampleTable.dgvGrid.SelectedIndex < 0)
            {
                if (AddNewRow(ref errMsg))
                    return true;
            }
            else
            {
                // With a selection, the model inserts new rows at the selected indices.
                Sequence.InsertNewRow(rows);
            }
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            // Offset 0 puts the selection back on the same indices, which now point at the
            // inserted rows.
            controlSampleTable.SetSelectedRows(rows, 0);
            return true;
        }

        /// <summary>
        /// Sets the defult sample if sampleis empty.
        /// </summary>
        /// <param name="RowInsertion">The row insertion.</param>
        public void SetDefultSampleIfSampleisEmpty(ref SequenceRow RowInsertion)
        {
            // Passes through to the model. The ref parameter lets the model replace the caller's
            // row object as well as change it.
            Sequence.SetDefultSampleIfSampleRowisEmpty(ref RowInsertion);
        }

        /// <summary>
        /// Copies the sample.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean CopySample(ref String errMsg)
        {
            // Copy needs at least one selected row. Otherwise errMsg gets the localized "no sample
            // selected" text.
            if (controlSampleTable.dgvGrid.SelectedIndex < 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_SELECTED_FOR_COPY");
                return false;
            }
            List<Int32> rows = null;
            controlSampleTable.GetSelectedRows(ref rows);
            // The selected indices go to the model, which keeps the copied rows for a later
            // PasteSample. The table is not rebound here.
            Sequence.CopySample(rows);
            return true;
        }

        /// <summary>
        /// Pastes the sample.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>

        public Boolean PasteSample(ref String errMsg)
        {
            // Only a loaded sequence is required. Pasting is not checked against the
            // "ActiveSequence" name here.
            if (m_sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOADED");
                return false;
            }
            List<Int32> selectedRow = null;
            controlSampleTable.GetSelectedRows(ref selectedRow);

            // The current selection, possibly empty, tells the model where to paste the rows saved
            // by CopySample.
            Sequence.PasteCopiedRow(selectedRow);
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;

            // The new selection comes from Sequence.SelectedRows, which the model sets during the
            // paste, not from the selection taken before it.
            controlSampleTable.SetSelectedRows(Sequence.SelectedRows, 0);

            return true;
        }

        /// <summary>
        /// Overwrites the sample.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean OverwriteSample(ref String errMsg)
        {
            // The whole clipboard text is trimmed and then split on newlines, giving one value per
            // target row. An empty clipboard still yields one element, an empty string: validated
            // columns reject it, while free-text columns write it into the start row.
            string[] values = Clipboard.GetText().Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None);

            int valueCounter = 0;
            string columnName = string.Empty;
            // The pasted values start at this row and go down one row per value.
            int startRow = controlSampleTable.GetSelectedRowNumber();
            // With no selected row nothing is written and the method still returns true. Invalid
            // data is reported by throwing an exception, and errMsg is never set.
            if (startRow >= 0)
            {
                // The switch uses the column key returned by the call. columnName is filled
                // through the ref argument and is used only in the exception messages.
                string selectedColumn = controlSampleTable.GetSelectedColumnName(ref columnName);
                switch (selectedColumn)
                {
                    case ("SampleType"):
                        // Every value is checked before any row is written, so a bad line anywhere
                        // in the clipboard leaves the column unchanged.
                        if (values.Any(val => val == string.Empty))
                        {
                            throw new Exception(columnName + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
                        }
                        // Sample type text is matched against the enum names ignoring case. Cup type
                        // text below is matched trimmed but with case kept.
                        if (values.Any(val => Sequence.FindSampleTypeName(val) == null))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " :" + " " + columnName);
                        }
                        // Writing stops at whichever runs out first, rows or values. For example,
                        // 3 lines pasted at row 5 of a 7-row table fill rows 5 and 6 and drop the
                        // third line.
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            // The value is trimmed and parsed ignoring case. The check above has
                            // already proved that every value names a sample type.
                            Enum.TryParse(values[valueCounter].Trim(), true, out SampleType sampleType);
                            controlSampleTable.Sequence.Rows[i].SampleType = sampleType;

                            valueCounter++;
                            // valueCounter moves one step per row written. The loop stops once
                            // every clipboard line has been used.
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;

                    case ("CupType"):
                        if (values.Any(val => val == string.Empty))
                        {
                            throw new Exception(columnName + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
                        }
                        if (values.Any(val => !Enum.IsDefined(typeof(CupTypes), val.Trim())))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " :" + " " + columnName);
                        }
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            Enum.TryParse(values[valueCounter], out CupTypes cupType);
                            controlSampleTable.Sequence.Rows[i].CupType = cupType;

                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("VialPosition"):
                        if (values.Any(val => val == string.Empty))
                        {
                            throw new Exception(columnName + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
                        }
                        // Each line must parse as an Int32. For example "12" passes, while "12a",
                        // or "9999999999" which overflows Int32, throws before any row changes.
                        if (values.Any(val => !int.TryParse(val, out int resultValue)))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " :" + " " + columnName);
                        }
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            // Convert.ToInt32 cannot fail here because every value already passed
                            // int.TryParse. The NumReps case uses the same two steps.
                            controlSampleTable.Sequence.Rows[i].VialPosition = Convert.ToInt32(values[valueCounter]);
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("NumReps"):
                        if (values.Any(val => val == string.Empty))
                        {
                            throw new Exception(columnName + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
                        }
                        if (values.Any(val => !int.TryParse(val, out int resultValue)))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " :" + " " + columnName);
                        }
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].NumReps = Convert.ToInt32(values[valueCounter]);
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    // Free-text columns from here on (SampleId, Comments, LimsId, BatchId and
                    // User1 to User3) are written with no checks at all, so empty lines are stored
                    // as empty strings.
                    case ("SampleId"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].SampleId = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("SampleName"):
                        if (values.Any(val => val == string.Empty))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_BLANK"));
                        }
                        // These sample-name limits (not blank, at most 25 characters, no '=' or
                        // '`') are the same rules Save applies to every row.
                        if (values.Any(val => val.Length > 25))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_MORE_25_CHAR"));
                        }
                        if (values.Any(val => val.Contains("=") || val.Contains("`")))
                        {
                            throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NM_NOT_CONTAIN_CHAR"));
                        }
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].SampleName = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("Comments"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].Comments = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("LimsId"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].LimsId = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("BatchId"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].BatchId = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("User1"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].User1 = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("User2"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].User2 = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                    case ("User3"):
                        for (int i = startRow; i < controlSampleTable.Sequence.Rows.Count; i++)
                        {
                            controlSampleTable.Sequence.Rows[i].User3 = values[valueCounter];
                            valueCounter++;
                            if (valueCounter >= values.Length)
                            {
                                break;
                            }
                        }
                        break;
                }
            }
            return true;
        }


        /// <summary>
        /// Deletes the selected rows.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean DeleteSelectedRows(ref String errMsg)
        {
            // Delete works only with a selection. Otherwise errMsg gets the localized message and
            // the sequence is untouched.
            if (controlSampleTable.dgvGrid.SelectedIndex < 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_SELECTED_FOR_DEL");
                return false;
            }
            List<Int32> rows = null;
            controlSampleTable.GetSelectedRows(ref rows);
            // Indices are sorted ascending before they go to the model, whatever order the grid
            // returned them in.
            rows.Sort();

            Sequence.DeleteSelectedRows(rows);
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            return true;
        }

        /// <summary>
        /// Moves the selected rows upwards.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean MoveSelectedRowsUpWards(ref String errMsg)
        {
            if (controlSampleTable.dgvGrid.SelectedIndex < 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_SELECTED_FOR_MOV");
                return false;
            }
            List<Int32> rows = null;
            controlSampleTable.GetSelectedRows(ref rows);
            rows.Sort();
            // Moving up is refused when the grid has at most one item or the lowest selected index
            // is already 0. For example, a selection {0, 3} cannot move, while {2, 4} can.
            if ((controlSampleTable.dgvGrid.Items.Count <= 1) || (rows[0] <= 0))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOVE_NOT_ALLOW");
                return false;
            }
            Sequence.MoveUpSamplePosition(rows);
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            // Passes -1, the direction the rows moved, so that in the example above the selection
            // goes from {2, 4} to {1, 3} and stays on the moved rows.
            controlSampleTable.SetSelectedRows(rows, -1);
            return true;
        }

        /// <summary>
        /// Moves the selected rows downwards.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        public Boolean MoveSelectedRowsDownWards(ref String errMsg)
        {
            if (controlSampleTable.dgvGrid.SelectedIndex < 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_SELECTED_FOR_MOV");
                return false;
            }
            List<Int32> rows = null;
            controlSampleTable.GetSelectedRows(ref rows);
            rows.Sort();
            // After sorting, the last entry is the highest selected index. If it is the grid's
            // last item, for example 6 in a 7-item grid, the block cannot move down.
            if ((controlSampleTable.dgvGrid.Items.Count <= 1) || (rows[rows.Count - 1] == controlSampleTable.dgvGrid.Items.Count - 1))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOVE_NOT_ALLOW");
                return false;
            }
            Sequence.MoveDownSamplePosition(rows);
            controlSampleTable.CommitEdit();
            this.controlSampleTable.Sequence = Sequence;
            // Passes +1, the direction the rows moved, so the selection follows the rows down one
            // place.
            controlSampleTable.SetSelectedRows(rows, 1);
            return true;
        }

        /// <summary>
        /// Saves the specified error MSG.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        /// <returns></returns>
        public Boolean Save(ref String errMsg)
        {
            // The checks run in a fixed order: a sequence must be loaded, it must hold rows, and
            // it must not be the "ActiveSequence". Each failure sets errMsg and returns false.
            if (Sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOAD");
                return false;
            }
            if (Sequence.Rows.Count == 0)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_ADDED");
                return false;
            }
            if (Sequence.SequenceName == "ActiveSequence")
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_MOD_ACT_SMPL_TBL_NOT_ALLOW");
                return false;
            }

            // The first failing row ends the save with one message. Inside a row, the else-if
            // chain reports only the first failed rule: blank name, name over 25 characters, '='
            // or '`' in the name, NumReps outside 1 to 10, or Comments longer than 60.
            foreach (SequenceRow sqnRow in Sequence.Rows)
            {
                if (sqnRow.SampleName.Trim() == string.Empty)
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_BLANK");
                    return false;
                }
                else if (sqnRow.SampleName.Length > 25)
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_MORE_25_CHAR");
                    return false;
                }
                else if (sqnRow.SampleName.Contains("=") || sqnRow.SampleName.Contains("`"))
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_SMPL_NM_NOT_CONTAIN_CHAR");
                    return false;
                }
                else if (sqnRow.NumReps <= 0 || sqnRow.NumReps > 10)
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_NUM_REPS_1TO10");
                    return false;
                }
                else if (sqnRow.Comments.Length > 60)
                {
                    errMsg = LocalizedStrings.GetLocalizedString("MSG_COMMENT_NOT_MORE_25");
                    return false;
                }

                // CupType shouldnt have Quench Type as Enabled
                if (sqnRow.CupType == CupTypes.Quench && Enumerable.Range(900, 13).Contains(sqnRow.VialPosition) == false && sqnRow.CupType == CupTypes.Quench && sqnRow.VialPosition != 0)
                {
                    // A Quench cup passes only at VialPosition 0 or 900 through 912, which is the
                    // 13 values of Enumerable.Range(900, 13). For example 905 passes and 913
                    // fails; the message gets the row's RowId.
                    errMsg = string.Format(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_INVALID_CUP_TYPE"), sqnRow.RowId);
                    return false;
                }

                
                // A dilution factor needs a manual dilution value as well. A row with DilFactor
                // set and ManualDilution empty is rejected and its RowId is put into the message.
                if (!String.IsNullOrEmpty(sqnRow.DilFactor) && String.IsNullOrEmpty(sqnRow.ManualDilution))
                {
                    errMsg = string.Format(LocalizedStrings.GetLocalizedString("MSG_SMPL_TAB_INVALID_DIL_FACTOR"), sqnRow.RowId);
                    return false;
                }
                          
                
                // Any further dilution rules live in DilutionHelper, which writes its own message
                // into errMsg when it fails.
                if (!DilutionHelper.ValidateDilutionSequence(sqnRow, ref errMsg))
                {
                    return false;
                }
            }

            // The cross-row MS/MSD triplet check runs only after every row has passed the
            // single-row checks.
            if (!ValidateSequence(Sequence, out errMsg))
            {
                return false;
            }

            //Update the last modified on
            Sequence.LastModifiedOn = DateTime.Now;
            // The timestamp is set only after all checks pass, so a rejected save leaves
            // LastModifiedOn as it was. The model's return value and errMsg go back to the caller.
            return Sequence.SaveSequence(Sequence, ref errMsg);
        }

        /// <summary>
        /// Checks that the row at startSequenceIndex starts a complete MS/MSD triplet and that the
        /// next two rows have the matching follow-up types. It returns true on a match. Otherwise
        /// errorMsg holds one of two localized messages, each formatted with the 1-based row
        /// number.
        /// </summary>
        private Boolean IsMsMsdSequencePresent(Sequence sequence, SampleType sampleType, int startSequenceIndex, out string errorMsg)
        {
            // Both messages are formatted up front with startSequenceIndex + 1, so index 3 is
            // reported as row 4.
            var sequence_check_invalid = String.Format(LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_FIRST_ROW_INVALID"),
                                              startSequenceIndex + 1);
            var sequence_incomplete = String.Format(LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_INCOMPLETE"),
                          startSequenceIndex + 1);

            errorMsg = String.Empty;
            // Only MSSEQUENCE, MSASG, MSDSEQUENCE and MSDASG can start a triplet. Any other type
            // found at a start position is reported as an invalid first row.
            switch (sampleType)
            {
                case SampleType.MSSEQUENCE:
                case SampleType.MSASG:
                case SampleType.MSDSEQUENCE:
                case SampleType.MSDASG:
                    break;
                default:
                    errorMsg = sequence_check_invalid;
                    return false;
            }
          

          
            // Two more rows must exist after the start. For example, a start at index 3 needs at
            // least 6 rows, since indices 4 and 5 must be present.
            if (startSequenceIndex + 2 >= sequence.Rows.Count)
            {
                errorMsg = sequence_incomplete;
                return false;
            }


            // The pairs are: MSSEQUENCE then NMSDSEQUENCE and SMSDSEQUENCE, MSASG then NMSDASG and
            // SMSDASG, MSDSEQUENCE then NMSSEQUENCE and SMSSEQUENCE, and MSDASG then NMSASG and
            // SMSASG.
            switch (sampleType)
            {
                case SampleType.MSSEQUENCE:
                    if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.NMSDSEQUENCE &&
                        sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.SMSDSEQUENCE)
                    {
                        return true;
                    }
                    break;
                case SampleType.MSASG:

                    if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.NMSDASG &&
                        sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.SMSDASG)
                    {
                        return true;
                    }
                    break;
                case SampleType.MSDSEQUENCE:

                    if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.NMSSEQUENCE &&
                        sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.SMSSEQUENCE)
                    {
                        return true;
                    }
                    break;
                case SampleType.MSDASG:

                    if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.NMSASG &&
                        sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.SMSASG)
                    {
                        return true;
                    }
                    break;
                default:
                    return true;
            }
            // Reached when the start type was valid but the following two rows did not match, so
            // the triplet counts as incomplete.
            errorMsg = sequence_incomplete;
            return false;
        }
        /// <summary>
        /// Scans the rows from the top. Any of the twelve MS/MSD types is treated as the start of a
        /// triplet and checked by IsMsMsdSequencePresent. The first failure ends the scan, and
        /// errMsg holds that call's message.
        /// </summary>
        private Boolean ValidateSequence(Sequence sequence, out string errMsg)
        {
            errMsg = string.Empty;
            for (int sequenceIndex = 0; sequenceIndex < sequence.Rows.Count; sequenceIndex++)
            {
                // A follow-up type such as NMSDSEQUENCE met here, outside a triplet that was
                // already checked, is taken as a start position and fails as an invalid first row.
                if (sequence.Rows[sequenceIndex].SampleType == SampleType.MSSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.NMSDSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.SMSDSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.MSASG ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.NMSDASG ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.SMSDASG ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.MSDSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.NMSSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.SMSSEQUENCE ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.MSDASG ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.NMSASG ||
                    sequence.Rows[sequenceIndex].SampleType == SampleType.SMSASG)

                {
                    if (IsMsMsdSequencePresent(sequence, sequence.Rows[sequenceIndex].SampleType, sequenceIndex, out errMsg))
                    {
                        // Adding 2, plus the loop's own increment, moves the scan past the whole
                        // triplet. For example, rows [Sample, MSSEQUENCE, NMSDSEQUENCE,
                        // SMSDSEQUENCE, NMSASG] check index 1 and then go straight to index 4,
                        // where NMSASG fails as an invalid first row and is reported as row 5.
                        sequenceIndex = sequenceIndex + 2;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // Also reached when the sequence contains no MS/MSD rows at all.
            return true;
        }
        /// <summary>
        /// Deletes the sequence.
        /// </summary>
        /// <param name="errMsg">The error MSG.</param>
        /// <returns></returns>
        public Boolean DeleteSequence(ref String errMsg)
        {
            Boolean bRetVal = false;
            if (Sequence == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_NO_SMPL_TBL_LOAD");
                return false;
            }
            // The name of the loaded sequence is passed to the model's delete. On failure errMsg
            // carries the model's message and the control keeps its sequence.
            bRetVal = Sequence.DeleteSequence(Sequence.SequenceName, ref errMsg);
            if (bRetVal == true)
            {
                // Each assignment runs OnDataChaged. The first clears the table, and the second
                // binds a new, empty Sequence, so later commands find a non-null sequence.
                Sequence = null;
                Sequence = new Sequence();
            }

            return bRetVal;
        }

        /// <summary>
        /// Clear the sample table selection
        /// </summary>
        public void ClearSelection()
        {
            // Only the grid selection changes. The sequence data stays the same.
            controlSampleTable.ClearSelection();
        }
    }
}
