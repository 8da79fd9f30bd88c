using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommonUtils;
using TALRARIO.View;

namespace TALRARIO.Model
{
    /// <summary>
    /// Settings shared by the print (PrintResultConfig) and export (ExportResultsConfig) options:
    /// which sections and sample kinds to include and which result columns to write. They are
    /// bound to OptionSelectionForExportPrint and stored with the instrument (OfflineActiveConfig).
    /// </summary>
    [Serializable]
    public class PrintExportBase : OIC3700Data
    {
        public bool IncludeHeader { get; set; }
        public bool IncludePeakGraph { get; set; }
        public bool IncludePeakData { get; set; }
        public bool IncludeCalibrationGraph { get; set; }
        public bool IncludeCalibrationData { get; set; }
        public bool IncludeUnknowns { get; set; }
        public bool IncludeCalibrants { get; set; }
        public bool IncludeBlankBaseline { get; set; }
        public bool IncludeQC { get; set; }
        public bool IncludeMethod { get; set; }
        public bool IncludeOperator { get; set; }
        public bool IncludeSegmentedGraph { get; set; }

        public List<UserPreference.ResultField> ExportPrintResultFieldArray { get; set; }

        public PrintExportBase()
        {
            Initialize();
        }

        /// <summary>
        /// Every section and sample kind included, the segmented graph left out, and every
        /// default result column.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            IncludeHeader = true;
            IncludePeakGraph = true;
            IncludePeakData = true;
            IncludeCalibrationGraph = true;
            IncludeCalibrationData = true;
            IncludeUnknowns = true;
            IncludeCalibrants = true;
            IncludeBlankBaseline = true;
            IncludeQC = true;
            IncludeMethod = true;
            IncludeOperator = true;
            IncludeSegmentedGraph = false;
            ExportPrintResultFieldArray = new List<UserPreference.ResultField>();
            PrepareListOfFields();
        }

        /// <summary>
        /// Rebuilds the column list from the default result columns, keeping the checked state of
        /// the columns already in the list, so columns added since the file was saved show up.
        /// </summary>
        public void PrepareListOfFields()
        {
            if (UserPreference.ResultFieldArray == null)
                return;
            List<UserPreference.ResultField> saved = ExportPrintResultFieldArray ?? new List<UserPreference.ResultField>();
            List<UserPreference.ResultField> fields = new List<UserPreference.ResultField>();
            foreach (UserPreference.ResultField defaultField in UserPreference.ResultFieldArray)
            {
                UserPreference.ResultField field = new UserPreference.ResultField(defaultField);
                UserPreference.ResultField savedField;
                if (UserPreference.Find(saved, defaultField.ResultFieldEnum, out savedField) >= 0 && savedField != null)
                {
                    field.Checked = savedField.Checked;
                }
                fields.Add(field);
            }
            ExportPrintResultFieldArray = fields;
        }

        public void CopyFrom(PrintExportBase copyFrom)
        {
            base.CopyFrom(copyFrom);
            if (copyFrom == null)
                return;
            IncludeHeader = copyFrom.IncludeHeader;
            IncludePeakGraph = copyFrom.IncludePeakGraph;
            IncludePeakData = copyFrom.IncludePeakData;
            IncludeCalibrationGraph = copyFrom.IncludeCalibrationGraph;
            IncludeCalibrationData = copyFrom.IncludeCalibrationData;
            IncludeUnknowns = copyFrom.IncludeUnknowns;
            IncludeCalibrants = copyFrom.IncludeCalibrants;
            IncludeBlankBaseline = copyFrom.IncludeBlankBaseline;
            IncludeQC = copyFrom.IncludeQC;
            IncludeMethod = copyFrom.IncludeMethod;
            IncludeOperator = copyFrom.IncludeOperator;
            IncludeSegmentedGraph = copyFrom.IncludeSegmentedGraph;
            ExportPrintResultFieldArray = new List<UserPreference.ResultField>();
            if (copyFrom.ExportPrintResultFieldArray != null)
            {
                foreach (UserPreference.ResultField field in copyFrom.ExportPrintResultFieldArray)
                    ExportPrintResultFieldArray.Add(new UserPreference.ResultField(field));
            }
        }

        public PrintExportBase(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            IncludeHeader = info.GetBoolean("IncludeHeader");
            IncludePeakGraph = info.GetBoolean("IncludePeakGraph");
            IncludePeakData = info.GetBoolean("IncludePeakData");
            IncludeCalibrationGraph = info.GetBoolean("IncludeCalibrationGraph");
            IncludeCalibrationData = info.GetBoolean("IncludeCalibrationData");
            IncludeUnknowns = info.GetBoolean("IncludeUnknowns");
            IncludeCalibrants = info.GetBoolean("IncludeCalibrants");
            IncludeBlankBaseline = info.GetBoolean("IncludeBlankBaseline");
            IncludeQC = info.GetBoolean("IncludeQC");
            IncludeMethod = info.GetBoolean("IncludeMethod");
            IncludeOperator = info.GetBoolean("IncludeOperator");
            IncludeSegmentedGraph = info.GetBoolean("IncludeSegmentedGraph");
            ExportPrintResultFieldArray = (List<UserPreference.ResultField>)info.GetValue("ExportPrintResultFieldArray", typeof(List<UserPreference.ResultField>));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("IncludeHeader", IncludeHeader);
            sInfo.AddValue("IncludePeakGraph", IncludePeakGraph);
            sInfo.AddValue("IncludePeakData", IncludePeakData);
            sInfo.AddValue("IncludeCalibrationGraph", IncludeCalibrationGraph);
            sInfo.AddValue("IncludeCalibrationData", IncludeCalibrationData);
            sInfo.AddValue("IncludeUnknowns", IncludeUnknowns);
            sInfo.AddValue("IncludeCalibrants", IncludeCalibrants);
            sInfo.AddValue("IncludeBlankBaseline", IncludeBlankBaseline);
            sInfo.AddValue("IncludeQC", IncludeQC);
            sInfo.AddValue("IncludeMethod", IncludeMethod);
            sInfo.AddValue("IncludeOperator", IncludeOperator);
            sInfo.AddValue("IncludeSegmentedGraph", IncludeSegmentedGraph);
            sInfo.AddValue("ExportPrintResultFieldArray", ExportPrintResultFieldArray);
        }
    }
}
