/*
 * Holds the default column sets for the results, sample, calibration-result and calibration-table
 * grids, and loads, saves and adjusts column preferences kept in named binary .cnfg files. A
 * preference is a list of ResultField objects. Each one is identified by a ResultFieldEnum and
 * carries a visibility flag, title, property name, alignment, precision, display index and width.
 * Loading renumbers the display indices into contiguous ranks. The Get…Table methods then refresh
 * titles from localized strings, and fall back to checked copies of the static defaults when
 * nothing loaded or when no Wt column is present. Update merges a saved channel-table layout with
 * an export/print configuration's check states, while Find, GetColumn and SetColumnStyle tie field
 * lists to WPF DataGrid columns.
 */
using SyviRix;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;

using CommonUtils;

namespace TALRARIO.View
{
    /// <summary>
    /// Every member is static, and the four arrays below are built once by the static constructor
    /// on first use of the class. They are therefore shared process-wide, and a caller that changes
    /// an entry's Checked or DisplayIndex changes what every later fallback copy receives.
    /// </summary>
    [Serializable]
    public static class UserPreference
    {
        /// <summary>
        /// Default results-grid columns: 22 entries, all checked, with DisplayIndex set to array
        /// position (0 to 21) by the loop in the static constructor. GetEnabledFields and
        /// GetUserPreferenceResultTable copy from it.
        /// </summary>
        public static UserPreference.ResultField[] ResultFieldArray;
        /// <summary>
        /// Default sample-grid columns: 14 entries with explicit display indices 0 to 13 and
        /// explicit widths. GetUserPreferenceSampleTable falls back to copies of it.
        /// </summary>
        public static UserPreference.ResultField[] SampleFieldArray;
        /// <summary>
        /// Default calibration-result columns, built only with constructors that leave DisplayIndex
        /// at -1 and Width at -1.0; no loop renumbers them.
        /// </summary>
        public static UserPreference.ResultField[] CalibrationResultFieldArray;
        /// <summary>
        /// Default calibration-table columns: four entries, also left with DisplayIndex -1 and
        /// Width -1.0.
        /// </summary>
        public static UserPreference.ResultField[] CalibrationTableArray;

        /// <summary>
        /// Runs once, before first use of any static member. The preference directory is passed to
        /// GenUtil.ValidateDirectory before any table is built. Titles are looked up through
        /// LocalizedStrings at this moment and are not refreshed later by this class; only lists
        /// loaded by the Get…Table methods get their titles looked up again.
        /// </summary>
        static UserPreference()
        {
            GenUtil.ValidateDirectory(ACA3700DatabasePath.UserPreferenceDatabasePath);
            // Entries built with these shorter constructors get DisplayIndex -1 and Width -1.0
            // from ColumnPreference. The computed columns (PeakResponse, CalcConc, AvgResponse,
            // AvgCalcConc, PercentageRSD) have an empty PropertyName and a precision of 1 or 4;
            // all other entries have precision 0.
            UserPreference.ResultFieldArray = new UserPreference.ResultField[]
            {
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Peak, LocalizedStrings.GetLocalizedString("IDS_USRPREF_PEAK"), UserPreference.ClassId.PeakInfo, "PeakName", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Cup, LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP"), UserPreference.ClassId.SequenceRow, "VialPosition", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.SplID, LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID"), UserPreference.ClassId.SequenceRow, "SampleId"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.SampleName, LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM"), UserPreference.ClassId.SequenceRow, "SampleName"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Rep, LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO"), UserPreference.ClassId.ReplicateResult, "RepNo", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Type, LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP"), UserPreference.ClassId.SequenceRow, "SampleType"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.MDil, LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL"), UserPreference.ClassId.SequenceRow, "ManualDilution", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.ADil, LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL"), UserPreference.ClassId.SequenceRow, "DilFactor", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Wt, LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT"), UserPreference.ClassId.SequenceRow, "Wt", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.PeakResponse, LocalizedStrings.GetLocalizedString("IDS_USERPREF_PEAK_RESP"), UserPreference.ClassId.ReplicateResult, "", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalcConc, LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_CONC"), UserPreference.ClassId.ReplicateResult, "", StringAlignment.Far, 4),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.AvgResponse, LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_RES"), UserPreference.ClassId.ChannelResult, "", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.AvgCalcConc, LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_CALC_CONC"), UserPreference.ClassId.ChannelResult, "", StringAlignment.Far, 4),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.PercentageRSD, LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD"), UserPreference.ClassId.ChannelResult, "", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Flags, LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS"), UserPreference.ClassId.ReplicateResult, "Flag"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.LIMSID, LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID"), UserPreference.ClassId.SequenceRow, "LimsId"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.BatchId, LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID"), UserPreference.ClassId.SequenceRow, "BatchId"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.User1, LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1"), UserPreference.ClassId.SequenceRow, "User1"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.User2, LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2"), UserPreference.ClassId.SequenceRow, "User2"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.User3, LocalizedStrings.GetLocalizedString("IDS_USERPREF_DT_TIME"), UserPreference.ClassId.ReplicateResult, "AnalysisStartTime"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Comment, LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT"), UserPreference.ClassId.SequenceRow, "Comments"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Temperature, LocalizedStrings.GetLocalizedString("IDS_USERPREF_TEMPERATURE"), UserPreference.ClassId.SequenceRow, "Temperature")
            };
            // Replaces the -1 display indices with positions: Peak gets 0, Cup 1, and Temperature
            // 21. Sorting by DisplayIndex therefore reproduces this array order, and default
            // copies carry a usable order. Width stays -1.0.
            for (int index = 0; index < UserPreference.ResultFieldArray.Count<UserPreference.ResultField>(); ++index)
                UserPreference.ResultFieldArray[index].DisplayIndex = index;
            // Unlike ResultFieldArray, each entry here passes its display index and width
            // directly. Rep binds to NumReps rather than RepNo, and the list has no Peak,
            // computed-result, User3 or Temperature entries.
            UserPreference.SampleFieldArray = new UserPreference.ResultField[14]
            {
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Cup, LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP"), UserPreference.ClassId.SequenceRow, "VialPosition", 0, 40.0, StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.SplID, LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID"), UserPreference.ClassId.SequenceRow, "SampleId", 1, 80.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.SampleName, LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM"), UserPreference.ClassId.SequenceRow, "SampleName", 2, 90.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Rep, LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO"), UserPreference.ClassId.ReplicateResult, "NumReps", 3, 50.0, StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Type, LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP"), UserPreference.ClassId.SequenceRow, "SampleType", 4, 50.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.MDil, LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL"), UserPreference.ClassId.SequenceRow, "ManualDilution", 5, 50.0, StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.ADil, LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL"), UserPreference.ClassId.SequenceRow, "DilFactor", 6, 50.0, StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CupType, LocalizedStrings.GetLocalizedString("IDS_USERPREF_VIAL"), UserPreference.ClassId.SequenceRow, "CupType", 7, 50.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.LIMSID, LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID"), UserPreference.ClassId.SequenceRow, "LimsId", 8, 50.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.BatchId, LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID"), UserPreference.ClassId.SequenceRow, "BatchId", 9, 60.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.User1, LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1"), UserPreference.ClassId.SequenceRow, "User1", 10, 60.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.User2, LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2"), UserPreference.ClassId.SequenceRow, "User2", 11, 60.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Wt, LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT"), UserPreference.ClassId.SequenceRow, "Wt", 12, 60.0),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Comment, LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT"), UserPreference.ClassId.SequenceRow, "Comments", 13, 70.0)
            };
            // Twelve entries. The RE tolerance column uses ResultFieldEnum.Comment, so Find with
            // Comment on this array returns that entry. The last two pass StringAlignment.Near
            // explicitly, which is the same alignment the shorter overloads use.
            UserPreference.CalibrationResultFieldArray = new UserPreference.ResultField[]
            {
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationName, LocalizedStrings.GetLocalizedString("IDS_USERPREF_NM"), UserPreference.ClassId.Calibration, "StdName"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationType, LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP"), UserPreference.ClassId.Calibration, "SampleType"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationStdConc, LocalizedStrings.GetLocalizedString("IDS_USERPREF_STD_CONC"), UserPreference.ClassId.Calibration, "AvgConcByHeight", StringAlignment.Far, 4),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationAvgHeight, LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_HT"), UserPreference.ClassId.Calibration, "AvgHeight", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationAvgArea, LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_AREA"), UserPreference.ClassId.Calibration, "AvgArea", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationCalcAvgConc, LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_AVG_CONC"), UserPreference.ClassId.Calibration, "ConcInFinalUnit", StringAlignment.Far, 4),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationPersentageRSDHeight, LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD"), UserPreference.ClassId.Calibration, "RSDByHeight", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationPersentageRSDArea, LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD"), UserPreference.ClassId.Calibration, "RSDByArea", StringAlignment.Far, 1),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationRE, LocalizedStrings.GetLocalizedString("IDS_RE_PERCENTAGE"), UserPreference.ClassId.Calibration, "RelativeError", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.Comment, LocalizedStrings.GetLocalizedString("IDS_RE_TOL"), UserPreference.ClassId.Calibration, "RETolerance", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationFlags, LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS"), UserPreference.ClassId.Calibration, "Flag", StringAlignment.Near),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationDateTime, LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALIB_DT_TIME"), UserPreference.ClassId.Calibration, "AnalysisStartTime", StringAlignment.Near)
            };
            // The two analyte columns are right-aligned (Far); the name and type columns take the
            // Near default.
            UserPreference.CalibrationTableArray = new UserPreference.ResultField[4]
            {
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationTableName, LocalizedStrings.GetLocalizedString("IDS_USERPREF_NM"), UserPreference.ClassId.CalibrationTable, "Name"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationTableType, LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP"), UserPreference.ClassId.CalibrationTable, "Type1"),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationTableAnalyte1, LocalizedStrings.GetLocalizedString("IDS_USERPREF_SMPL1"), UserPreference.ClassId.CalibrationTable, "Analyte1", StringAlignment.Far),
                new UserPreference.ResultField(true, UserPreference.ResultFieldEnum.CalibrationTableAnalyte2, LocalizedStrings.GetLocalizedString("IDS_USERPREF_SMPL2"), UserPreference.ClassId.CalibrationTable, "Analyte2", StringAlignment.Far)
            };
        }

        /// <summary>
        /// Builds a fresh list holding a copy of every ResultFieldArray entry whose Checked is
        /// true, in array order. The result is drawn from the in-memory defaults alone. The copy
        /// constructor creates new objects, so editing the returned entries leaves the static array
        /// unchanged.
        /// </summary>
        public static void GetEnabledFields(string fileName, out List<UserPreference.ResultField> lstFields)
        {
            lstFields = new List<UserPreference.ResultField>();
            lstFields.Clear();
            for (int index = 0; index < UserPreference.ResultFieldArray.Length; ++index)
            {
                // Unchecked defaults are skipped. With the table as the static constructor builds
                // it (all checked), the list has all 22 entries.
                if (UserPreference.ResultFieldArray[index].Checked)
                    lstFields.Add(new UserPreference.ResultField(UserPreference.ResultFieldArray[index]));
            }
        }

        /// <summary>
        /// Sets a DataGrid text column's cell alignment from the field's DefaultAlignment. Center
        /// gives Center, Far gives Right, and Near or any other value keeps Left. For example, the
        /// Cup column, built with Far, ends up right-aligned.
        /// </summary>
        public static void SetColumnStyle(DataGridTextColumn column, UserPreference.ResultField field)
        {
            HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left;
            switch (field.DefaultAlignment)
            {
                case StringAlignment.Center:
                    horizontalAlignment = HorizontalAlignment.Center;
                    break;
                case StringAlignment.Far:
                    horizontalAlignment = HorizontalAlignment.Right;
                    break;
            }
            // A WPF Style that is already in use is sealed and rejects new setters. So a new Style
            // is built on the existing one (same TargetType, BasedOn it), which keeps its setters;
            // when the column has no style yet, a bare Style is used.
            Style style = column.ElementStyle == null ? new Style() : new Style(column.ElementStyle.TargetType, column.ElementStyle);
            style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, horizontalAlignment));
            // The new style replaces ElementStyle. Calling this again chains another derived
            // style, and its setter takes precedence over the earlier one.
            column.ElementStyle = style;
        }

        /// <summary>
        /// Linear search by ResultFieldEnum. Returns the zero-based position of the first match and
        /// sets field to that same object, not a copy. An empty list or no match gives -1 with
        /// field null, and with duplicate enums only the first is found. For example, on
        /// ResultFieldArray as built, looking up Rep returns 4 (Peak 0, Cup 1, SplID 2, SampleName
        /// 3). A null list throws when enumerated.
        /// </summary>
        public static int Find(IEnumerable<UserPreference.ResultField> fieldList, UserPreference.ResultFieldEnum fieldId, out UserPreference.ResultField field)
        {
            field = null;
            // Positions are counted by hand because IEnumerable has no indexer; for a List or
            // array the count equals the element's index.
            int index = 0;
            foreach (UserPreference.ResultField entry in fieldList)
            {
                if (entry.ResultFieldEnum == fieldId)
                {
                    field = entry;
                    return index;
                }
                ++index;
            }
            return -1;
        }

        /// <summary>
        /// Matches by displayed header rather than by enum. Each entry's FieldTitle goes through
        /// LocalizedStrings.GetLocalizedColumnHeader, then both sides are trimmed and compared
        /// exactly, case-sensitive. So a grid header " Cup" matches an entry whose header text
        /// comes out as "Cup". fieldTitle must not be null, since Trim is called on it for each
        /// entry.
        /// </summary>
        public static int Find(IEnumerable<UserPreference.ResultField> fieldList, string fieldTitle, out UserPreference.ResultField field)
        {
            field = null;
            int index = 0;
            foreach (UserPreference.ResultField entry in fieldList)
            {
                if (LocalizedStrings.GetLocalizedColumnHeader(entry.FieldTitle).Trim() == fieldTitle.Trim())
                {
                    field = entry;
                    return index;
                }
                ++index;
            }
            return -1;
        }

        /// <summary>
        /// Builds &lt;UserPreferenceDatabasePath&gt;\&lt;fileName&gt;.cnfg; for example,
        /// "ViewResultsChannelTable" gives ...\ViewResultsChannelTable.cnfg. fileName is inserted
        /// as given, so it must be a bare name without the extension.
        /// </summary>
        private static string ToFilePath(string fileName)
        {
            return ACA3700DatabasePath.UserPreferenceDatabasePath + "\\" + fileName + ".cnfg";
        }

        /// <summary>
        /// Stores the whole list as the single element of the BinaryData payload.
        /// LoadUserPreference reads it back from DataList[0], so the two must keep this one-element
        /// layout. The return value and errMsg come from BinaryData.Save.
        /// </summary>
        public static bool SaveUserPreference(string fileName, List<UserPreference.ResultField> fields, ref string errMsg)
        {
            FileDbHandler.BinaryData binaryData = new FileDbHandler.BinaryData(UserPreference.ToFilePath(fileName), new object[] { fields });
            return binaryData.Save(ref errMsg);
        }

        /// <summary>
        /// Reads a saved list and renumbers its DisplayIndex values into contiguous ranks 0..n-1,
        /// leaving the list itself in stored order. Example: stored indices 5, -1, 2 sort to -1, 2,
        /// 5, so the three entries get 2, 0, 1. The method returns the BinaryData.Load flag, which
        /// can be true while fields is null if the stored element was null.
        /// </summary>
        public static bool LoadUserPreference(string fileName, out List<UserPreference.ResultField> fields, ref string errMsg)
        {
            fields = null;
            FileDbHandler.BinaryData binaryData = new FileDbHandler.BinaryData(UserPreference.ToFilePath(fileName));
            bool loaded = binaryData.Load(ref errMsg);
            if (loaded)
                fields = (List<UserPreference.ResultField>)binaryData.DataList[0];
            // fields is null both when loading failed and when the stored element itself was null;
            // either way only the log line is written.
            if (fields != null)
            {
                // A second list of the same objects is sorted, so fields keeps its stored order
                // while each rank is read from the sorted list.
                List<UserPreference.ResultField> sortedFields = new List<UserPreference.ResultField>();
                for (int index = 0; index < fields.Count<UserPreference.ResultField>(); ++index)
                    sortedFields.Add(fields[index]);
                UserPreference.SortByDisplayIndex(ref sortedFields);
                // Each sorted position is matched back to fields by ResultFieldEnum, and the first
                // entry with that enum receives the rank.
                for (int index1 = 0; index1 < sortedFields.Count<UserPreference.ResultField>(); ++index1)
                {
                    for (int index2 = 0; index2 < fields.Count<UserPreference.ResultField>(); ++index2)
                    {
                        if (sortedFields[index1].ResultFieldEnum == fields[index2].ResultFieldEnum)
                        {
                            // Only changed indices are logged, as in "Cup - Old index = 5, new
                            // index = 2".
                            if (fields[index2].DisplayIndex != index1)
                                FileDbHandler.DebugLog.Add(fields[index2].FieldTitle + " - Old index = " + fields[index2].DisplayIndex.ToString() + ", new index = " + index1.ToString());
                            fields[index2].DisplayIndex = index1;
                            break;
                        }
                    }
                }
            }
            else
                FileDbHandler.DebugLog.Add("No user preference available for " + fileName);
            // Reports whether the file loaded, not whether any fields came back.
            return loaded;
        }

        /// <summary>
        /// Loads a named results-grid layout and refreshes its titles. It falls back to checked
        /// copies of ResultFieldArray when the file did not load, or when no loaded column has a
        /// PropertyName containing "Wt". The return value is still the load flag, so true can come
        /// back together with default fields when the Wt test substituted them.
        /// </summary>
        public static bool GetUserPreferenceResultTable(string fileName, out List<UserPreference.ResultField> fields, ref string errMsg)
        {
            bool userPreference = UserPreference.LoadUserPreference(fileName, out fields, ref errMsg);
            // Saved titles are whatever text was stored, so each listed enum's title is looked up
            // again by its string id. Enums without a branch here (CupType, the calibration ones)
            // keep their saved title. The null test in the loop condition covers the null list
            // left by a failed load.
            for (int index = 0; fields != null && index < fields.Count<UserPreference.ResultField>(); ++index)
            {
                if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Peak)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_PEAK");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Cup)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SplID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SampleName)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Rep)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Type)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.MDil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.ADil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Wt)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.PeakResponse)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_PEAK_RESP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.CalcConc)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_CONC");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.AvgResponse)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_RES");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.AvgCalcConc)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_CALC_CONC");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.PercentageRSD)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Flags)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.LIMSID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.BatchId)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User1)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User2)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User3)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_DT_TIME");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Comment)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Temperature)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TEMPERATURE");
            }
            // The Wt test is a substring match on PropertyName, so any property name containing
            // "Wt" counts. A layout with no such column is replaced by the defaults as a whole,
            // not merged with them.
            if (userPreference)
            {
                bool hasWtField = false;
                for (int index = 0; index < fields.Count<UserPreference.ResultField>(); ++index)
                {
                    if (fields[index].PropertyName.Contains("Wt"))
                    {
                        hasWtField = true;
                        break;
                    }
                }
                if (!hasWtField)
                    UserPreference.Copy(UserPreference.ResultFieldArray, out fields);
            }
            else
                UserPreference.Copy(UserPreference.ResultFieldArray, out fields);
            // When this is false the defaults were used because nothing loaded, and errMsg holds
            // whatever Load wrote.
            return userPreference;
        }

        /// <summary>
        /// Same flow as GetUserPreferenceResultTable, but the fallback copies SampleFieldArray,
        /// whose defaults carry widths and display indices 0 to 13. Here CupType takes its title
        /// from the id IDS_Cup_Type, and User3 from the id User3.
        /// </summary>
        public static bool GetUserPreferenceSampleTable(string fileName, out List<UserPreference.ResultField> fields, ref string errMsg)
        {
            bool userPreference = UserPreference.LoadUserPreference(fileName, out fields, ref errMsg);
            // Titles are refreshed per enum as in the results version. Peak, the computed result
            // columns and Temperature have no branch here and keep their saved titles.
            for (int index = 0; fields != null && index < fields.Count<UserPreference.ResultField>(); ++index)
            {
                if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Cup)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SplID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SampleName)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Rep)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Type)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.MDil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.ADil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.CupType)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_Cup_Type");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.LIMSID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.BatchId)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User1)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User2)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User3)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("User3");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Wt)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Comment)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT");
            }
            // Same fallback rule: a loaded list with no Wt property is replaced by the sample
            // defaults, not merged with them.
            if (userPreference)
            {
                bool hasWtField = false;
                for (int index = 0; index < fields.Count<UserPreference.ResultField>(); ++index)
                {
                    if (fields[index].PropertyName.Contains("Wt"))
                    {
                        hasWtField = true;
                        break;
                    }
                }
                if (!hasWtField)
                    UserPreference.Copy(UserPreference.SampleFieldArray, out fields);
            }
            else
                UserPreference.Copy(UserPreference.SampleFieldArray, out fields);
            return userPreference;
        }

        /// <summary>
        /// Produces a new list of independent copies of only the checked source entries, in source
        /// order. DisplayIndex and Width are kept through the ColumnPreference copy constructor. An
        /// empty or all-unchecked source yields an empty list.
        /// </summary>
        private static void Copy(IEnumerable<UserPreference.ResultField> srcFields, out List<UserPreference.ResultField> destFields)
        {
            destFields = new List<UserPreference.ResultField>();
            foreach (UserPreference.ResultField srcField in srcFields)
            {
                if (srcField.Checked)
                    destFields.Add(new UserPreference.ResultField(srcField));
            }
        }

        /// <summary>
        /// Resolves a DataGrid column for an enum in two steps. Find gives the field's current
        /// FieldTitle, then the first column whose Header.ToString() equals that title exactly is
        /// returned. There is no trimming or localisation here, so titles must already match the
        /// headers as displayed. Returns null when the enum is absent or no header matches, and
        /// every column must have a non-null Header.
        /// </summary>
        public static DataGridColumn GetColumn(DataGrid dataGrid, IEnumerable<UserPreference.ResultField> fieldList, UserPreference.ResultFieldEnum fieldId)
        {
            UserPreference.ResultField field = null;
            if (UserPreference.Find(fieldList, fieldId, out field) < 0)
                return null;
            string fieldTitle = field.FieldTitle;
            foreach (DataGridColumn column in dataGrid.Columns)
            {
                if (column.Header.ToString() == fieldTitle)
                    return column;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the export/print column list from the saved results channel-table layout. The
        /// order comes from that layout, Checked comes from the config's current list matched by
        /// enum, and layout entries missing from that list become unchecked. Example: config has
        /// Cup checked and Peak unchecked, saved order is Peak, Cup, Temperature, so the result is
        /// Peak off, Cup on, Temperature off. Config entries absent from the saved layout are
        /// dropped.
        /// </summary>
        public static void Update(TALRARIO.Model.PrintExportBase config)
        {
            List<UserPreference.ResultField> fields = null;
            string errMsg = "";
            // The layout is always read from the file named ViewResultsChannelTable. A failed load
            // leaves config untouched, and its error text stays in this local.
            bool userPreference = UserPreference.LoadUserPreference("ViewResultsChannelTable", out fields, ref errMsg);
            // Titles are refreshed exactly as in GetUserPreferenceResultTable before the layout is
            // merged.
            for (int index = 0; fields != null && index < fields.Count<UserPreference.ResultField>(); ++index)
            {
                if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Peak)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_PEAK");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Cup)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SplID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.SampleName)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Rep)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Type)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.MDil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.ADil)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Wt)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.PeakResponse)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_PEAK_RESP");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.CalcConc)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_CALC_CONC");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.AvgResponse)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_RES");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.AvgCalcConc)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_AVG_CALC_CONC");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.PercentageRSD)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_RSD");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Flags)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_FLAGS");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.LIMSID)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.BatchId)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User1)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User2)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.User3)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_DT_TIME");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Comment)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT");
                else if (fields[index].ResultFieldEnum == UserPreference.ResultFieldEnum.Temperature)
                    fields[index].FieldTitle = LocalizedStrings.GetLocalizedString("IDS_USERPREF_TEMPERATURE");
            }
            // Nothing changes when loading failed or the layout is empty, so config keeps its
            // previous list.
            if (!userPreference || fields == null || fields.Count<UserPreference.ResultField>() <= 0)
                return;
            // After LoadUserPreference the indices are ranks 0..n-1, so this puts the entries into
            // displayed order.
            UserPreference.SortByDisplayIndex(ref fields);
            List<UserPreference.ResultField> resultFieldList = config.ExportPrintResultFieldArray;
            for (int index = 0; index < fields.Count<UserPreference.ResultField>(); ++index)
            {
                string fieldTitle = fields[index].FieldTitle;
                // Each title is converted to column-header form with GetLocalizedColumnHeader, the
                // same conversion the title overload of Find applies.
                fields[index].FieldTitle = LocalizedStrings.GetLocalizedColumnHeader(fieldTitle);
                UserPreference.ResultField field = null;
                if (UserPreference.Find(resultFieldList, fields[index].ResultFieldEnum, out field) < 0)
                    fields[index].Checked = false;
                else if (field == null)
                    fields[index].Checked = false;
                else
                    fields[index].Checked = field.Checked;
            }
            // config now references this list of loaded objects. Its previous list is replaced,
            // not disposed here.
            config.ExportPrintResultFieldArray = fields;
        }

        /// <summary>
        /// Sorts in place by ascending DisplayIndex. The first smallest remaining entry is removed
        /// and reinserted at the current position, and the entries it skipped shift right in their
        /// existing order. Equal indices therefore keep their relative order: 3a, -1, 3b, 0 becomes
        /// -1, 0, 3a, 3b. A null or empty list returns at once, and the list object itself is never
        /// replaced.
        /// </summary>
        public static void SortByDisplayIndex(ref List<UserPreference.ResultField> fields)
        {
            if (fields == null || fields.Count <= 0)
                return;
            for (int index1 = 0; index1 < fields.Count<UserPreference.ResultField>(); ++index1)
            {
                int minIndex = index1;
                for (int index3 = index1 + 1; index3 < fields.Count<UserPreference.ResultField>(); ++index3)
                {
                    // The strict comparison keeps the earlier entry on ties, which is what makes
                    // the sort keep equal entries in order.
                    if (fields[minIndex].DisplayIndex > fields[index3].DisplayIndex)
                        minIndex = index3;
                }
                if (index1 != minIndex)
                {
                    UserPreference.ResultField field = fields[minIndex];
                    fields.RemoveAt(minIndex);
                    fields.Insert(index1, field);
                }
            }
        }

        /// <summary>
        /// Empties the list from the front, taking each entry out before calling its Dispose, so
        /// the list never holds an entry that has already been disposed. Null entries are removed
        /// without a call. The list must not be null.
        /// </summary>
        public static void Dispose(List<UserPreference.ResultField> fields)
        {
            while (fields.Count > 0)
            {
                UserPreference.ResultField resultField = fields[0];
                fields.RemoveAt(0);
                if (resultField != null)
                    resultField.Dispose();
            }
        }

        /// <summary>
        /// Paired with PropertyName in each default entry; None is what the two shortest
        /// ResultField constructors assign. The value is written through GetObjectData, so changing
        /// existing members affects data already saved.
        /// </summary>
        public enum ClassId
        {
            None,
            SequenceRow,
            ChannelResult,
            ReplicateResult,
            PeakInfo,
            Calibration,
            CalibrationTable,
        }

        /// <summary>
        /// The identity of a column. Find, GetColumn, the renumbering in LoadUserPreference and the
        /// merge in Update all match on it, and it is written with each saved field. Members take
        /// implicit values from their position, so inserting one before existing members shifts the
        /// numbers of all that follow.
        /// </summary>
        public enum ResultFieldEnum
        {
            RowID,
            Peak,
            Cup,
            SplID,
            SampleName,
            Rep,
            Type,
            MDil,
            ADil,
            Wt,
            PeakResponse,
            CalcConc,
            AvgResponse,
            AvgCalcConc,
            PercentageRSD,
            Flags,
            BatchId,
            LIMSID,
            User1,
            User2,
            User3,
            Comment,
            CupType,
            CalibrationName,
            CalibrationType,
            CalibrationStdConc,
            CalibrationAvgHeight,
            CalibrationAvgArea,
            CalibrationCalcAvgConc,
            CalibrationPersentageRSDHeight,
            CalibrationPersentageRSDArea,
            CalibrationFlags,
            CalibrationDateTime,
            CalibrationRE,
            CalibrationTableName,
            CalibrationTableType,
            CalibrationTableAnalyte1,
            CalibrationTableAnalyte2,
            Temperature,
            AmbientTemperature,
        }

        /// <summary>
        /// One column's preference: visibility, title, property name with its paired ClassId,
        /// alignment and precision, on top of ColumnPreference's enum, display index and width. It
        /// is serialized member by member through GetObjectData and the SerializationInfo
        /// constructor.
        /// </summary>
        [Serializable]
        public class ResultField : UserPreference.ColumnPreference
        {
            /// <summary>
            /// Backing fields for the six properties below; the serialization methods write and
            /// read all six by name.
            /// </summary>
            private bool m_checked;
            private string m_fieldTitle;
            private UserPreference.ClassId m_classId;
            private string m_propertyName;
            private StringAlignment m_defaultAlignment;
            private int m_defaultPrecision;

            /// <summary>
            /// Whether the column is shown. Copy and GetEnabledFields keep only entries with this
            /// set, and Update overwrites it from the export configuration.
            /// </summary>
            public bool Checked
            {
                get
                {
                    return this.m_checked;
                }
                set
                {
                    this.m_checked = value;
                }
            }

            /// <summary>
            /// Display text. GetColumn compares it exactly with DataGrid headers, and the title
            /// overload of Find compares it after GetLocalizedColumnHeader and trimming. The
            /// Get…Table methods and Update overwrite it after loading.
            /// </summary>
            public string FieldTitle
            {
                get
                {
                    return this.m_fieldTitle;
                }
                set
                {
                    this.m_fieldTitle = value;
                }
            }

            public UserPreference.ClassId ClassId
            {
                get
                {
                    return this.m_classId;
                }
                set
                {
                    this.m_classId = value;
                }
            }

            /// <summary>
            /// Empty for the computed result columns in the defaults; the Get…Table fallback
            /// searches it for the substring Wt.
            /// </summary>
            public string PropertyName
            {
                get
                {
                    return this.m_propertyName;
                }
                set
                {
                    this.m_propertyName = value;
                }
            }

            /// <summary>
            /// Near, Center or Far; SetColumnStyle maps these to Left, Center and Right.
            /// </summary>
            public StringAlignment DefaultAlignment
            {
                get
                {
                    return this.m_defaultAlignment;
                }
                set
                {
                    this.m_defaultAlignment = value;
                }
            }

            /// <summary>
            /// 1 or 4 for the numeric result and calibration defaults, otherwise 0.
            /// </summary>
            public int DefaultPrecision
            {
                get
                {
                    return this.m_defaultPrecision;
                }
                set
                {
                    this.m_defaultPrecision = value;
                }
            }

            /// <summary>
            /// Copy constructor: the base sets id, index and width, then CopyFrom calls
            /// base.CopyFrom(OIC3700Data) and copies the ResultField members.
            /// </summary>
            public ResultField(UserPreference.ResultField src)
                : base(src)
            {
                this.CopyFrom(src);
            }

            /// <summary>
            /// Shortest overload: ClassId None, empty PropertyName, Near alignment and precision 0,
            /// with the base leaving DisplayIndex at -1 and Width at -1.0.
            /// </summary>
            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName)
                : base(fieldEnum)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, UserPreference.ClassId.None, "", StringAlignment.Near, 0);
            }

            /// <summary>
            /// Adds class and property name; alignment stays Near, precision 0, and index and width
            /// stay -1.
            /// </summary>
            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName)
                : base(fieldEnum)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, StringAlignment.Near, 0);
            }

            /// <summary>
            /// This overload and the one that also takes an alignment are the only ones that set
            /// DisplayIndex and Width directly; SampleFieldArray uses both.
            /// </summary>
            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, int displayIndex, double width)
                : base(fieldEnum, displayIndex, width)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, StringAlignment.Near, 0);
            }

            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, StringAlignment defaultAlignment)
                : base(fieldEnum)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, defaultAlignment, 0);
            }

            /// <summary>
            /// Used for the numeric defaults such as CalcConc, which is built with Far alignment
            /// and precision 4.
            /// </summary>
            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, StringAlignment defaultAlignment, int defaultPrecision)
                : base(fieldEnum)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, defaultAlignment, defaultPrecision);
            }

            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, int displayIndex, double width, StringAlignment defaultAlignment)
                : base(fieldEnum, displayIndex, width)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, defaultAlignment, 0);
            }

            /// <summary>
            /// Precision without alignment, so alignment stays Near. A call chooses between this
            /// and the alignment overload by whether its sixth argument is an int or a
            /// StringAlignment.
            /// </summary>
            public ResultField(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, int defaultPrecision)
                : base(fieldEnum)
            {
                this.Initialize(isChecked, fieldEnum, fieldName, classId, propertyName, StringAlignment.Near, defaultPrecision);
            }

            /// <summary>
            /// Shared body of the value constructors. It sets only ResultField's own members,
            /// because the base constructor has already set the enum, index and width.
            /// </summary>
            private void Initialize(bool isChecked, UserPreference.ResultFieldEnum fieldEnum, string fieldName, UserPreference.ClassId classId, string propertyName, StringAlignment defaultAlignment, int defaultPrecision)
            {
                this.Checked = isChecked;
                this.FieldTitle = fieldName;
                this.ClassId = classId;
                this.PropertyName = propertyName;
                this.DefaultAlignment = defaultAlignment;
                this.DefaultPrecision = defaultPrecision;
            }

            /// <summary>
            /// Runs on garbage collection and passes false to Dispose; the override below only
            /// forwards to the base.
            /// </summary>
            ~ResultField()
            {
                this.Dispose(false);
            }

            /// <summary>
            /// Copies the six ResultField values from src after base.CopyFrom; src must not be
            /// null. The enum, DisplayIndex and Width are set by the ColumnPreference copy
            /// constructor, not here.
            /// </summary>
            public void CopyFrom(UserPreference.ResultField src)
            {
                base.CopyFrom(src);
                this.Checked = src.Checked;
                this.FieldTitle = src.FieldTitle;
                this.ClassId = src.ClassId;
                this.PropertyName = src.PropertyName;
                this.DefaultAlignment = src.DefaultAlignment;
                this.DefaultPrecision = src.DefaultPrecision;
            }

            /// <summary>
            /// Deserialization constructor. The base reads its data first, then the six values are
            /// read by the same names GetObjectData writes. GetValue throws when a name is missing,
            /// so renaming a key or changing its type stops previously serialized data from reading
            /// back.
            /// </summary>
            public ResultField(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
                this.Checked = (bool)info.GetValue("Checked", typeof(bool));
                this.FieldTitle = (string)info.GetValue("FieldTitle", typeof(string));
                this.ClassId = (UserPreference.ClassId)info.GetValue("ClassId", typeof(UserPreference.ClassId));
                this.PropertyName = (string)info.GetValue("PropertyName", typeof(string));
                this.DefaultAlignment = (StringAlignment)info.GetValue("DefaultAlignment", typeof(StringAlignment));
                this.DefaultPrecision = (int)info.GetValue("DefaultPrecision", typeof(int));
            }

            /// <summary>
            /// Writes the base values first, then the six named values; names and types must stay
            /// in step with the constructor above.
            /// </summary>
            public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
            {
                base.GetObjectData(sInfo, SC);
                sInfo.AddValue("Checked", this.Checked);
                sInfo.AddValue("FieldTitle", this.FieldTitle);
                sInfo.AddValue("ClassId", this.ClassId);
                sInfo.AddValue("PropertyName", this.PropertyName);
                sInfo.AddValue("DefaultAlignment", this.DefaultAlignment);
                sInfo.AddValue("DefaultPrecision", this.DefaultPrecision);
            }

            /// <summary>
            /// ResultField holds nothing of its own to release, so this only forwards to the base.
            /// </summary>
            protected override void Dispose(bool Disposing)
            {
                base.Dispose(Disposing);
            }
        }

        /// <summary>
        /// Base for a column's identity and layout: the ResultFieldEnum plus DisplayIndex and
        /// Width, which are -1 and -1.0 when not supplied. SortByDisplayIndex orders by
        /// DisplayIndex, so entries still at -1 sort first.
        /// </summary>
        [Serializable]
        public class ColumnPreference : OIC3700Data
        {
            private UserPreference.ResultFieldEnum m_resultFieldEnum;

            public UserPreference.ResultFieldEnum ResultFieldEnum
            {
                get
                {
                    return this.m_resultFieldEnum;
                }
                set
                {
                    this.m_resultFieldEnum = value;
                }
            }

            /// <summary>
            /// -1 when no position was supplied; after LoadUserPreference it holds a 0-based rank.
            /// </summary>
            public int DisplayIndex { get; set; }

            /// <summary>
            /// -1.0 when no width was supplied; within this class only SampleFieldArray supplies
            /// real widths.
            /// </summary>
            public double Width { get; set; }

            public ColumnPreference(UserPreference.ResultFieldEnum columnEnum)
            {
                this.Initialize(columnEnum, -1, -1.0);
            }

            public ColumnPreference(UserPreference.ResultFieldEnum columnEnum, int columnDisplayIndex, double columnWidth)
            {
                this.Initialize(columnEnum, columnDisplayIndex, columnWidth);
            }

            /// <summary>
            /// Copy constructor built on the private CopyFrom below; ResultField's copy constructor
            /// relies on it for the enum, index and width.
            /// </summary>
            public ColumnPreference(UserPreference.ColumnPreference src)
            {
                this.CopyFrom(src);
            }

            /// <summary>
            /// Private, so the base.CopyFrom call inside ResultField.CopyFrom does not reach this
            /// method.
            /// </summary>
            private void CopyFrom(UserPreference.ColumnPreference src)
            {
                this.ResultFieldEnum = src.ResultFieldEnum;
                this.DisplayIndex = src.DisplayIndex;
                this.Width = src.Width;
            }

            private void Initialize(UserPreference.ResultFieldEnum columnEnum, int columnDisplayIndex, double columnWidth)
            {
                this.ResultFieldEnum = columnEnum;
                this.DisplayIndex = columnDisplayIndex;
                this.Width = columnWidth;
            }

            /// <summary>
            /// Reads the base data first, then the three named values that GetObjectData below
            /// writes.
            /// </summary>
            public ColumnPreference(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
                this.ResultFieldEnum = (UserPreference.ResultFieldEnum)info.GetValue("ResultFieldEnum", typeof(UserPreference.ResultFieldEnum));
                this.DisplayIndex = (int)info.GetValue("DisplayIndex", typeof(int));
                this.Width = (double)info.GetValue("Width", typeof(double));
            }

            /// <summary>
            /// Writes the base values first, then the enum, index and width under the names the
            /// constructor above reads.
            /// </summary>
            public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
            {
                base.GetObjectData(sInfo, SC);
                sInfo.AddValue("ResultFieldEnum", this.ResultFieldEnum);
                sInfo.AddValue("DisplayIndex", this.DisplayIndex);
                sInfo.AddValue("Width", this.Width);
            }

            protected override void Dispose(bool Disposing)
            {
                base.Dispose(Disposing);
            }

        }
    }
}
