using static TALRARIO.View.UserPreference;

namespace TALRARIO.Model.Sequence
{
    /// <summary>
    /// One pasted cell of a sample row: the column's result field and the text that was pasted
    /// into it (Sequence.PrepareSampleDataForExternalPaste).
    /// </summary>
    public class ImportSampleModel
    {
        public ResultField ResultField { get; set; }

        public string FieldValue { get; set; }

        public string TempResultName { get; set; }
    }
}
