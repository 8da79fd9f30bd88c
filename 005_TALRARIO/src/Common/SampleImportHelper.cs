/*
 * Turns a raw import grid, whose row 0 holds column headers and whose later rows hold sample
 * values, into a colour-coded preview grid and then into a list of SequenceRow objects. The
 * constructor does all the work: it builds preview columns from the user's saved sample-table
 * layout, adds blank rows, and fills each cell by matching preview column titles against the input
 * header row, validating the value and substituting defaults. Cells are shaded yellow for
 * defaulted or generated values, light green for truncated text and red for invalid values, whose
 * rows are tagged so GetSampleListToImport leaves them out. The preview control and a few flags
 * set while filling are shared state, so the properties and GetSampleListToImport only give
 * meaningful results after construction.
 */
using SyviRix;
using TALRARIO.Common;
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TALRARIO.Model;
using System.Runtime.CompilerServices;
using TALRARIO.Model.Sequence;
using RSTReader;
using FileDbHandler;

namespace TALRARIO.Common
{
    /// <summary>
    /// Each instance owns one preview control, filled once by the constructor; nothing here
    /// rebuilds it afterwards.
    /// </summary>
    internal class SampleImportHelper
    {
        /// <summary>
        /// Created with the helper and handed out as the same instance by
        /// GetPopulatedPreviewControl.
        /// </summary>
        private UserControlGridPreviewSample userControlGridPreviewSample = new UserControlGridPreviewSample();
        /// <summary>
        /// Column layout read from the user preference store and then sorted by DisplayIndex; each
        /// entry supplies one preview column's Name (from ResultFieldEnum) and header title (from
        /// FieldTitle).
        /// </summary>
        private List<View.UserPreference.ResultField> m_columnInfo = new List<View.UserPreference.ResultField>();
        /// <summary>
        /// Set by ValidateInputValue when a SampleName exceeds 25 characters; reset at the start of
        /// ParseAndGeneratePreview.
        /// </summary>
        private bool flagValueTrancated;
        /// <summary>
        /// Set when any cell fails validation; the constructor checks it once, after the whole
        /// preview is filled.
        /// </summary>
        private bool ErrorFieldFlag;
        /// <summary>
        /// Sum of the preview column widths, accumulated as the columns are added.
        /// </summary>
        private int totalWidth;

        /// <summary>
        /// True when at least one sample name in the preview was cut to 25 characters.
        /// </summary>
        public bool SampleValueTrancated
        {
            get { return flagValueTrancated; }
        }

        /// <summary>
        /// Combined column width computed in InitializePreviewGrid; zero when the preference layout
        /// has no columns.
        /// </summary>
        public int TotalWidth
        {
            get { return totalWidth; }
        }

        /// <summary>
        /// The full preview is built here, so validation errors reach the user during construction;
        /// the error message appears at most once, however many cells are red.
        /// </summary>
        public SampleImportHelper(DataGridView previewInput)
        {
            CreateGridColumnsAndPopulateValues(previewInput);
            if (ErrorFieldFlag)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("IDS_ERROR_FIELD"));
            }
        }

        /// <summary>
        /// Only sets colours and docking; it returns the same control each time, so repeated calls
        /// reapply the same styling.
        /// </summary>
        public UserControlGridPreviewSample GetPopulatedPreviewControl()
        {
            userControlGridPreviewSample.BackColor = Color.White;
            userControlGridPreviewSample.dataGridViewSamples.BackgroundColor = Color.White;
            userControlGridPreviewSample.dataGridViewSamples.Dock = DockStyle.Fill;
            userControlGridPreviewSample.Dock = DockStyle.Fill;
            return userControlGridPreviewSample;
        }

        /// <summary>
        /// Reads the saved layout for "BuildSampleTable" and recreates every preview column.
        /// DataSource is set to null first, because the rows of a data-bound DataGridView cannot be
        /// cleared directly.
        /// </summary>
        private void InitializePreviewGrid()
        {
            string errDescription = string.Empty;
            View.UserPreference.GetUserPreferenceSampleTable("BuildSampleTable", out m_columnInfo, ref errDescription);
            userControlGridPreviewSample.dataGridViewSamples.DataSource = null;
            userControlGridPreviewSample.dataGridViewSamples.Rows.Clear();
            userControlGridPreviewSample.dataGridViewSamples.Columns.Clear();
            userControlGridPreviewSample.dataGridViewSamples.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            userControlGridPreviewSample.dataGridViewSamples.ReadOnly = true;
            userControlGridPreviewSample.dataGridViewSamples.RowHeadersVisible = false;
            userControlGridPreviewSample.dataGridViewSamples.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
            userControlGridPreviewSample.dataGridViewSamples.ColumnHeadersVisible = true;
            userControlGridPreviewSample.dataGridViewSamples.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // OrderBy is stable, so fields with equal DisplayIndex keep the order the preferences
            // returned them in.
            m_columnInfo = m_columnInfo.OrderBy(o => o.DisplayIndex).ToList();

            for (int i = 0; i < m_columnInfo.Count; i++)
            {
                // Column Name comes from the enum value and HeaderText from the display title;
                // ParseAndGeneratePreview switches on Name but matches the input grid by
                // HeaderText.
                userControlGridPreviewSample.dataGridViewSamples.Columns.Add(m_columnInfo[i].ResultFieldEnum.ToString(), m_columnInfo[i].FieldTitle);
                totalWidth = totalWidth + userControlGridPreviewSample.dataGridViewSamples.Columns[i].Width;
            }
        }
        /// <summary>
        /// Input row 0 holds the headers, so data starts at input row 1. For example, an input of 5
        /// rows (header plus 4) gets 3 added preview rows, and the fill loops then use j from 0 to
        /// 3 to read input rows 1 to 4. An input of 2 rows or fewer adds no rows.
        /// </summary>
        private void CreateGridColumnsAndPopulateValues(DataGridView inputGrid)
        {
            InitializePreviewGrid();
            for (int i = 0; i < inputGrid.RowCount - 2; i++)
            {
                DataGridViewRow row = new DataGridViewRow();
                // CreateCells shapes the row to the preview grid's current columns, so this must
                // run after InitializePreviewGrid has added them.
                row.CreateCells(userControlGridPreviewSample.dataGridViewSamples);
                userControlGridPreviewSample.dataGridViewSamples.Rows.Add(row);
            }
            // Filling must follow row creation, because ParseAndGeneratePreview writes cells by
            // row index.
            ParseAndGeneratePreview(inputGrid);
        }

        /// <summary>
        /// Result of checking one cell: OK keeps the input value, Default substitutes the column
        /// default, Warning marks truncation and Error marks an invalid value.
        /// </summary>
        private enum ValueStatus { OK, Error, Warning, Default };
        /// <summary>
        /// Walks each preview column once and, within a column, every input data row, with preview
        /// row j always matching input row j + 1. There are three paths: the Comment column is
        /// merged from all input Comment columns, a column whose title appears in the input header
        /// row is validated cell by cell, and any other column is filled with generated or default
        /// values.
        /// </summary>
        private void ParseAndGeneratePreview(DataGridView inputGrid)
        {
            flagValueTrancated = false;
            // Running cup number for the Cup column. An explicit number resets it, and each blank
            // Cup takes the next one; for example, Cup cells "105", "", "" become 105, 106 and
            // 107.
            int cupCounter = 0;
            bool isDefaultCup = false;
            for (int i = 0; i < userControlGridPreviewSample.dataGridViewSamples.Columns.Count; i++)
            {
                if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "Comment")
                {
                    // This loop runs to RowCount - 1, one more than the preview rows created in
                    // CreateGridColumnsAndPopulateValues, so the last pass fills the preview
                    // grid's own new-row placeholder, which GetSampleListToImport skips.
                    for (int j = 0; j < (inputGrid.RowCount - 1); j++)
                    {
                        // GetMergedCommentSampleField takes the input row number, hence j + 1 to
                        // step past the header row.
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = GetMergedCommentSampleField(inputGrid, j + 1);
                    }
                    continue;
                }

                // -1 when no input header cell matches the column title.
                int inputCoumnIndex = GetColumnIndexByHeaderText(inputGrid, userControlGridPreviewSample.dataGridViewSamples.Columns[i].HeaderText);
                if (inputCoumnIndex >= 0)
                {
                    string errorMessage = string.Empty;
                    for (int j = 0; j < (inputGrid.RowCount - 1); j++)
                    {
                        errorMessage = string.Empty;
                        string value = string.Empty;
                        // A null cell outside the Cup column leaves value empty, so
                        // ValidateInputValue returns Default and the column default is shown.
                        // A null Cup cell is treated as blank and advances cupCounter.
                        if (inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value != null
                            || userControlGridPreviewSample.dataGridViewSamples.Columns[i].HeaderText == "Cup")
                        {
                            value = Convert.ToString(inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value);
                            if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].HeaderText == "Cup")
                            {
                                if (!string.IsNullOrEmpty(value))
                                {
                                    int parsedCup;
                                    // Text that is not an integer is left unchanged and then fails
                                    // the Cup range check, so "A1" becomes a red error cell
                                    // without changing cupCounter.
                                    if (Int32.TryParse(value, out parsedCup))
                                    {
                                        cupCounter = parsedCup;
                                        value = cupCounter.ToString();
                                    }
                                }
                                else
                                {
                                    cupCounter++;
                                    value = cupCounter.ToString();
                                    isDefaultCup = true;
                                }
                            }
                        }

                        // Outside the Cup column, value is the cell's raw text, so OK means that
                        // text passed the column's rule.
                        ValueStatus inputValueStatus = ValidateInputValue(value, userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name, out errorMessage);
                        if (inputValueStatus == ValueStatus.OK)
                        {
                            // A generated cup number is written as text and shaded yellow, so the
                            // user can see it was not in the file.
                            if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].HeaderText == "Cup" && isDefaultCup == true)
                            {
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = value;
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Yellow;
                            }
                            else
                            {
                                // The original cell object is copied here, not the converted
                                // string.
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value;
                            }
                        }
                        else if (inputValueStatus == ValueStatus.Default)
                        {
                            // Empty input becomes the column default; for example, a blank Type
                            // gives "SPL", a blank Rep "1" and a blank Wt "0". Columns without a
                            // default, such as SampleName, get an empty string that is still
                            // shaded yellow.
                            userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = GetDefaultValueForSampleField(userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name);
                            userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Yellow;
                        }
                        else if (inputValueStatus == ValueStatus.Warning)
                        {
                            // Only SampleName reaches this branch, because Comment columns are
                            // handled before validation and ValidateInputValue returns Warning
                            // only for longer texts. A 30-character name, for example, shows its
                            // first 25 characters.
                            if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "SampleName" ||
                                userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name != "Comment")
                            {
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value.ToString().Substring(0, 25);
                            }
                            else
                            {
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value;
                            }
                            userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.LightGreen;
                        }
                        else
                        {
                            if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "SampleName"
                                || userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "Comment")
                            {
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value.ToString().Substring(0, 25);
                            }
                            else
                            {
                                userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = inputGrid.Rows[j + 1].Cells[inputCoumnIndex].Value;
                            }
                            // The red row is tagged "Error", and GetSampleListToImport skips any
                            // row with a non-null Tag, so one bad cell drops the whole sample from
                            // the import.
                            userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Red;
                            userControlGridPreviewSample.dataGridViewSamples.Rows[j].Tag = "Error";
                            ErrorFieldFlag = true;
                            
                        }
                    }
                    continue;
                }

                // The column title is absent from the input header row, so every row gets
                // generated or default values.
                for (int j = 0; j < (inputGrid.RowCount - 1); j++)
                {
                    if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "Cup")
                    {
                        // Cups are numbered from 101 by row, so preview row 2 gets 103; 101 is
                        // also the low end of the Cup range ValidateInputValue accepts.
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = 101 + j;
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Yellow;
                    }
                    if (userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name == "CupType")
                    {
                        // The enum value stays only if no default applies; the default check below
                        // replaces it with the localized name of the configured cup type.
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = CupTypes.Cup1;
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Yellow;
                    }
                    // Columns whose default is empty, such as SampleName, MDil or ADil, keep what
                    // they already hold: null, or the generated Cup number.
                    if (GetDefaultValueForSampleField(userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name) != string.Empty)
                    {
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Value = GetDefaultValueForSampleField(userControlGridPreviewSample.dataGridViewSamples.Columns[i].Name);
                        userControlGridPreviewSample.dataGridViewSamples.Rows[j].Cells[i].Style.BackColor = Color.Yellow;
                    }
                }
            }
            // Re-applies the read-only state set in InitializePreviewGrid after filling.
            userControlGridPreviewSample.dataGridViewSamples.ReadOnly = true;
        }

        /// <summary>
        /// Compares each cell of input row 0 with the trimmed title and returns the first matching
        /// column index, or -1. The match is exact and case-sensitive, and only the title is
        /// trimmed, so a header cell with surrounding spaces never matches.
        /// </summary>
        private int GetColumnIndexByHeaderText(DataGridView gridToSearch, string headerText)
        {
            int cellNumber = -1;
            for (int i = 0; i < gridToSearch.Columns.Count; i++)
            {
                if (gridToSearch.Rows[0].Cells[i].Value != null && gridToSearch.Rows[0].Cells[i].Value.ToString() == headerText.Trim())
                {
                    return i;
                }
            }
            return cellNumber;
        }

        /// <summary>
        /// Supplies the value written for blank or absent fields; an empty string means no default,
        /// and the fill code checks for that.
        /// </summary>
        private string GetDefaultValueForSampleField(string fieldName)
        {
            switch (fieldName)
            {
                case "Type":
                    return "SPL";
                case "Rep":
                    return "1";
                case "MDil":
                case "ADil":
                    return "";
                case "CupType":
                    // The CupType default follows the sampler setting in the active configuration
                    // and is returned as the localized name, so it passes ValidateVialField and
                    // ParseCupTypeValue.
                    switch (OnlineActiveConfig.ConfigData.SamplerSettings.CupType)
                    {
                        case CupTypes.Cup1:
                            return LocalizedStrings.GetLocalizedString("IDS_CUP1");
                        case CupTypes.Cup2:
                            return LocalizedStrings.GetLocalizedString("IDS_CUP2");
                        case CupTypes.Cup3:
                            return LocalizedStrings.GetLocalizedString("IDS_CUP3");
                        case CupTypes.Cup4:
                            return LocalizedStrings.GetLocalizedString("IDS_CUP4");
                        case CupTypes.STOCK:
                            return LocalizedStrings.GetLocalizedString("IDS_STOCK");
                    }
                    // Reached only when the configured cup type is none of the five listed
                    // members.
                    return "Cup1";
                case "Wt":
                        return "0";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Accepts only the five localized cup names, matched exactly; an enum member name such as
        /// "Cup1" passes only if it equals the localized text.
        /// </summary>
        private bool ValidateVialField(string value)
        {
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP1"))
                return true;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP2"))
                return true;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP3"))
                return true;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP4"))
                return true;
            if (value == LocalizedStrings.GetLocalizedString("IDS_STOCK"))
                return true;

            return false;
        }

        /// <summary>
        /// Localized names are checked first. Enum.Parse throws ArgumentException for text that
        /// names no member, and numeric text such as "2" parses to whichever member has that value.
        /// </summary>
        private CupTypes ParseCupTypeValue(string value)
        {
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP1"))
                return CupTypes.Cup1;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP2"))
                return CupTypes.Cup2;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP3"))
                return CupTypes.Cup3;
            if (value == LocalizedStrings.GetLocalizedString("IDS_CUP4"))
                return CupTypes.Cup4;
            if (value == LocalizedStrings.GetLocalizedString("IDS_STOCK"))
                return CupTypes.STOCK;

            return (CupTypes)Enum.Parse(typeof(CupTypes), value, true);
        }

        /// <summary>
        /// Joins, in column order with ";", the non-empty values from every input column whose
        /// header is "Comment"; for example, Comment cells "a", "", "b" give "a;b". Row 0 is the
        /// header row, so a rowNumber below 1 returns an empty string.
        /// </summary>
        private string GetMergedCommentSampleField(DataGridView soureGridView, int rowNumber)
        {
            if (rowNumber < 1)
                return string.Empty;
            string commentColumnValue = string.Empty;
            for (int i = 0; i < soureGridView.Columns.Count; i++)
            {
                if (soureGridView.Rows[0].Cells[i].Value != null && soureGridView.Rows[0].Cells[i].Value.ToString() == "Comment")
                {
                    if (soureGridView.Rows[rowNumber].Cells[i].Value != null && soureGridView.Rows[rowNumber].Cells[i].Value.ToString() != string.Empty)
                    {
                        if (!string.IsNullOrEmpty(commentColumnValue))
                        {
                            commentColumnValue = commentColumnValue + @";" + soureGridView.Rows[rowNumber].Cells[i].Value.ToString();
                        }
                        else
                        {
                            commentColumnValue = soureGridView.Rows[rowNumber].Cells[i].Value.ToString();
                        }
                    }
                }
            }
            return commentColumnValue;
        }

        /// <summary>
        /// Only rows without an error Tag are turned into SequenceRows. Each cell is converted by
        /// its column name. Any exception from a conversion ends the loop with an error message, and
        /// the rows gathered so far are returned.
        /// </summary>
        public List<SequenceRow> GetSampleListToImport()
        {
            List<SequenceRow> Samplelist = new List<SequenceRow>();
            SequenceRow sequenceRow = null;
            try
            {
                for (int i = 0; i < userControlGridPreviewSample.dataGridViewSamples.Rows.Count; i++)
                {
                    //ignore error rows and the grid's new-row placeholder
                    if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Tag != null
                        || userControlGridPreviewSample.dataGridViewSamples.Rows[i].IsNewRow)
                        continue;

                    // A fresh SequenceRow is made for each sample; properties for columns that are
                    // not in the preview keep the values SequenceRow starts with.
                    sequenceRow = new SequenceRow();
                    for (int j = 0; j < userControlGridPreviewSample.dataGridViewSamples.ColumnCount; j++)
                    {
                        switch (userControlGridPreviewSample.dataGridViewSamples.Columns[j].Name)
                        {
                            case "Cup":
                                // Convert.ToInt32 works on the cell text; a null cell or
                                // non-integer text throws here, which sends control to the catch.
                                sequenceRow.VialPosition = Convert.ToInt32(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                break;
                            case "SampleName":
                                sequenceRow.SampleName = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "Rep":
                                sequenceRow.NumReps = Convert.ToInt32(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                break;
                            case "Type":
                                sequenceRow.SampleType = Enums.ToSampleType(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                break;
                            case "CupType":
                                // Localized display names map to their CupTypes members; other
                                // text is parsed case-insensitively as a member name.
                                sequenceRow.CupType = ParseCupTypeValue(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                break;
                            case "MDil":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                {
                                    // Convert.ToString on a null object gives an empty string, so
                                    // ManualDilution becomes "" rather than null.
                                    sequenceRow.ManualDilution = Convert.ToString(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value);
                                }
                                else
                                {
                                    sequenceRow.ManualDilution = Convert.ToString(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                }
                               
                                break;
                            case "ADil":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                {
                                    sequenceRow.DilFactor = string.Empty;
                                }
                                else
                                {
                                    sequenceRow.DilFactor = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                }
                                break;
                            case "SplID":
                                // Inside the column loop, continue moves on to the next column
                                // just as break does, so a null cell leaves SampleId unset.
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.SampleId = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "LIMSID":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.LimsId = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "BatchId":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.BatchId = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "User1":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.User1 = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "User2":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.User2 = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "Comment":
                                if (userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value == null)
                                    continue;
                                sequenceRow.Comments = userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString();
                                break;
                            case "Wt":
                                // Wt is parsed as a double from the text; validated cells are
                                // whole numbers from 0 to 10000, and the default is "0".
                                sequenceRow.Wt = Convert.ToDouble(userControlGridPreviewSample.dataGridViewSamples.Rows[i].Cells[j].Value.ToString());
                                break;

                            default:
                                break;
                        }
                    }
                    // The row is added only after all its columns are converted, so a row that
                    // throws partway through is not in the result.
                    Samplelist.Add(sequenceRow);
                }

            }
            catch (Exception ex)
            {
                // The log text refers to a LIMS import, while the user sees the generic
                // error-field message.
                DebugLog.Add("Failed parsing LIMS import file error :" + ex.Message);
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("IDS_ERROR_FIELD"));
            }
            return Samplelist;
        }

        /// <summary>
        /// Exact, case-sensitive match against the accepted sample type codes: "SPL" passes, while
        /// "spl" and " SPL" fail, and "EFF CHK" must include its single space.
        /// </summary>
        private bool ValidateTypes(string typeString)
        {
            switch (typeString)
            {
                case "SYNC":
                case "STD1":
                case "CCV1":
                case "MSD1":
                case "STD2":
                case "CCV2":
                case "MSD2":
                case "STD3":
                case "CCV3":
                case "MSD3":
                case "STD4":
                case "MSD4":
                case "STD5":
                case "STD6":
                case "STD7":
                case "STD8":
                case "STD9":
                case "SDUP":
                case "CO":
                case "RL":
                case "MS":
                case "MB":
                case "RB":
                case "COHigh":
                case "COZero":
                case "SPL_M1":
                case "SPL_M2":
                case "SPL_M3":
                case "SPL_M4":
                case "STD10":
                case "STD11":
                case "User1":
                case "STD12":
                case "User2":

                case "ICV":
                case "CCV":
                case "CCB":
                case "LFB":
                case "ICB":
                case "MSD":
                case "LCS":
                case "SPK":
                case "DUP":
                case "SPL":
                case "MS1":
                case "MS2":
                case "MS3":
                case "MS4":
                case "EFF CHK":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Inclusive range check on a whole number. With 101 and 912, "912" passes, while "913" and
        /// "101.5" fail, and empty or null text fails to parse.
        /// </summary>
        private bool ValidateIntegerNumberTypes(string valueString, int minValue, int maxValue)
        {
            try
            {
                Int32 value = 0;
                if (Int32.TryParse(valueString, out value))
                {
                    if (value >= minValue && value <= maxValue)
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Inclusive range check after Double.TryParse with the current culture's number format.
        /// With 0.001 and 10000 in a culture that uses "." as the decimal separator, "2.5" passes
        /// and "0" fails.
        /// </summary>
        private bool ValidateDoubleNumberTypes(string valueString, double minValue, double maxValue)
        {
            try
            {
                double value = 0;
                if (Double.TryParse(valueString, out value))
                {
                    if (value >= minValue && value <= maxValue)
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Classifies one cell's text by column Name. Empty text returns Default before any column
        /// rule, so blanks never count as errors, and unlisted column names are always OK.
        /// </summary>
        private ValueStatus ValidateInputValue(string value, string columnName, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(value))
            {
                errorMessage = LocalizedStrings.GetLocalizedString("IDS_TOOLTIP_DEFAULT_VALUE");
                return ValueStatus.Default;
            }

            switch (columnName)
            {
                case "SampleName":
                    // A name of 26 or more characters is a Warning, not an Error; the preview
                    // shows it truncated and sets SampleValueTrancated.
                    if (value.Length > 25)
                    {
                        errorMessage = String.Format(LocalizedStrings.GetLocalizedString("IDS_TOOLTIP_TRUNC_VALUE"), value);
                        flagValueTrancated = true;
                        return ValueStatus.Warning;
                    }
                    return ValueStatus.OK;

                case "Comment":
                    // Unlike SampleName, a long Comment does not set flagValueTrancated.
                    if (value.Length > 25)
                    {
                        errorMessage = String.Format(LocalizedStrings.GetLocalizedString("IDS_TOOLTIP_TRUNC_VALUE"), value);
                        return ValueStatus.Warning;
                    }

                    return ValueStatus.OK;

                case "Type":
                    if (!ValidateTypes(value))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "Cup":
                    // Cup positions from 101 through 912 inclusive are accepted.
                    if (!ValidateIntegerNumberTypes(value, 101, 912))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "CupType":
                    if (!ValidateVialField(value))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "Rep":
                    // Rep must be a whole number from 1 to 10.
                    if (!ValidateIntegerNumberTypes(value, 1, 10))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "MDil":
                    if (value == "")
                        return ValueStatus.OK;
                    // MDil accepts decimals from 0.001 to 10000.
                    if (!ValidateDoubleNumberTypes(value, 0.001, 10000d))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "ADil":
                    if (value == "")
                        return ValueStatus.OK;
                    // ADil uses the same whole-number range, 101 to 912, as Cup.
                    if (!ValidateIntegerNumberTypes(value, 101, 912))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;

                case "Wt":
                    // Wt must be a whole number from 0 to 10000 here, so "2.5" is an Error even
                    // though GetSampleListToImport reads Wt as a double.
                    if (!ValidateIntegerNumberTypes(value, 0, 10000))
                    {
                        errorMessage = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                        return ValueStatus.Error;
                    }
                    return ValueStatus.OK;
                default:
                    return ValueStatus.OK;
            }
        }
    }
}
