/*
 * Represents the [Sample Table] section of an RST file: a header with signature, version, name,
 * dates and row and column counts, followed by rows keyed Row_001, Row_002 and so on. Each row's
 * value is one backtick-separated line that the nested SampleTableRow parses into typed fields and
 * rebuilds with GetRSTLine. ExchangeData exchanges the header first, so Rows is known before the
 * row loop. Reading appends both the raw line and its parsed row. Writing asks each row for its
 * key and line and adds them as new RSTFields.
 */
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace RSTReader
{
    public class SampleTable : RSTSection
    {
        #region Local Variables
        String m_strSignature;
        int m_nVersion;
        int m_nSoftwareRevision;
        int m_nRows;
        int m_nColumns;
        String m_strSampleTableName;
        String m_strCreatedOn;
        String m_strLastModifiedOn;
        /// <summary>
        /// Raw text of each row as read, kept alongside the parsed rows; it is not used when
        /// writing.
        /// </summary>
        List<String> listColumnValues = new List<string>();
        /// <summary>
        /// Parsed rows in file order; on write, element i-1 supplies row i, so the list needs at
        /// least Rows entries.
        /// </summary>
        public List<SampleTableRow> listSampleTableRow = new List<SampleTableRow>();
        #endregion

        #region Public Properties
        public String Signature
        {
            get { return m_strSignature; }
            set { m_strSignature = value; }
        }
        public int Version
        {
            get { return m_nVersion; }
            set { m_nVersion = value; }
        }
        public int SoftwareRevision
        {
            get { return m_nSoftwareRevision; }
            set { m_nSoftwareRevision = value; }
        }
        public String SampleTableName
        {
            get { return m_strSampleTableName; }
            set { m_strSampleTableName = value; }
        }
        public String CreatedOn
        {
            get { return m_strCreatedOn; }
            set { m_strCreatedOn = value; }
        }
        public String LastModifiedOn
        {
            get { return m_strLastModifiedOn; }
            set { m_strLastModifiedOn = value; }
        }
        /// <summary>
        /// Drives the row loop in ExchangeData; Columns is only exchanged and is never checked
        /// against the number of cells in a row.
        /// </summary>
        public int Rows
        {
            get { return m_nRows; }
            set { m_nRows = value; }
        }
        public int Columns
        {
            get { return m_nColumns; }
            set { m_nColumns = value; }
        }

        public List<String> ColumnValues
        {
            get { return listColumnValues; }
            set { listColumnValues = value; }
        }

        public List<SampleTableRow> ListSampleTableRow
        {
            get { return listSampleTableRow; }
            set { listSampleTableRow = value; }
        }
        #endregion Public Properties

        #region Constructor
        public SampleTable()
            : base("[Sample Table]")
        {

        }
        #endregion

        /// <summary>
        /// Calls the base reset first, then clears the header and both lists; ExchangeData appends
        /// when reading, so this is needed before reading into a table that is reused.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_strSignature = "";
            m_nVersion = 0;
            m_nSoftwareRevision = 0;
            m_nRows = 0;
            m_nColumns = 0;
            m_strSampleTableName = "";
            m_strCreatedOn = "";
            m_strLastModifiedOn = "";
            GenUtil.ClearList<String>(listColumnValues);
            GenUtil.ClearList<SampleTableRow>(listSampleTableRow);
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            ExchangeData(direction, "Signature");
            ExchangeData(direction, "Version");
            ExchangeData(direction, "SoftwareRevision");
            ExchangeData(direction, "SampleTableName");
            ExchangeData(direction, "CreatedOn");
            ExchangeData(direction, "LastModifiedOn");
            ExchangeData(direction, "Rows");
            ExchangeData(direction, "Columns");

            // Row numbers start at 1 and are padded to at least three digits: i = 7 gives Row_007
            // and i = 1234 gives Row_1234. Each row has its own try, so a bad row is logged and
            // the loop goes on.
            for (int i = 1; i <= Rows; i++)
            {
                try
                {
                    String strTag = "Row_" + i.ToString("000");
                    if (direction == ExchangeDirection.FromRST)
                    {
                        String Temp = (String)GetValue(strTag, typeof(String));
                        // The raw text is added before the row is parsed, so if SampleTableRow
                        // throws, the text stays in ColumnValues but no row is added, and the two
                        // lists can differ in length.
                        ColumnValues.Add(Temp);
                        SampleTableRow row = new SampleTableRow(Temp, i);
                        ListSampleTableRow.Add(row);
                    }
                    else
                    {
                        String strValue = "";
                        // The list index starts at 0 while tags start at 1; GetRSTLine replaces
                        // strTag with a key built from the row's RowID, so the written key follows
                        // RowID rather than i.
                        ListSampleTableRow[i - 1].GetRSTLine(out strTag, out strValue);
                        RSTField field = new RSTField();
                        field.Key = strTag;
                        field.Values.Add(strValue);
                        RstFields.Add(field);
                    }
                }
                catch (Exception ex)
                {
                    AddExceptionLogMessage(ex);
                }
            }
        }

        /// <summary>
        /// Managed cleanup runs only once and only from an explicit dispose: each row is disposed
        /// and both lists are set to null, so the list properties return null afterwards. The base
        /// implementation is called on every path.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (listColumnValues != null)
                    {
                        listColumnValues.Clear();
                        listColumnValues = null;
                    }
                    if (listSampleTableRow != null)
                    {
                        for (int i = 0; i < listSampleTableRow.Count; i++)
                        {
                            if (listSampleTableRow[i] != null)
                            {
                                listSampleTableRow[i].Dispose();
                                listSampleTableRow[i] = null;
                            }
                        }
                        listSampleTableRow = null;
                    }
                }
            }
            // Call base class implementation.
            base.Dispose(Disposing);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) leaves the lists alone and only calls the base
        /// implementation.
        /// </summary>
        ~SampleTable()
        {
            Dispose(false);
        }

        /// <summary>
        /// One sample row: the constructor splits a backtick-separated line into typed fields, and
        /// GetRSTLine joins them back in the same column order.
        /// </summary>
        public class SampleTableRow
        {
            #region enum
            /// <summary>
            /// Each value is the cell index in the split line; the constructor and GetRSTLine both
            /// depend on this order, so a change here must be matched in GetRSTLine's
            /// concatenation.
            /// </summary>
            public enum SampleTableColumn
            {
                Cup = 0,
                Name = 1,
                Type = 2,
                Reps = 3,
                ADil = 4,
                WeightFactor = 5,
                CupType = 6,
                Comment = 7,
                SplId = 8,
                MDil = 9,
                LimsId = 10,
                BatchId = 11,
                User1 = 12,
                User2 = 13,
                User3 = 14,
                Wt = 15
            }
            #endregion
            #region Local Variables
            int m_nRowID;
            int m_nCup;
            String m_strName;
            String m_strType;
            int m_nReps;
            /// <summary>
            /// Dilution values are kept as text exactly as read, so no number formatting happens to
            /// them on read or write.
            /// </summary>
            String m_nDil;
            int m_nWeightFactor;
            int m_nCupType;
            String m_nComment;
            String m_strSampleId;
            String m_dManualDilution;
            String m_strLimsId;
            String m_strBatchId;
            String m_strUser1;
            String m_strUser2;
            String m_strUser3;
            double m_dWt;
            bool m_bIsDisposed;
            #endregion
            #region Public Properties
            public int RowID
            {
                get { return m_nRowID; }
                set { m_nRowID = value; }
            }
            public int Cup
            {
                get { return m_nCup; }
                set { m_nCup = value; }
            }
            public String Name
            {
                get { return m_strName; }
                set { m_strName = value; }
            }
            public String Type
            {
                get { return m_strType; }
                set { m_strType = value; }
            }
            public int Reps
            {
                get { return m_nReps; }
                set { m_nReps = value; }
            }
            public String Dil
            {
                get { return m_nDil; }
                set { m_nDil = value; }
            }
            public int WeightFactor
            {
                get { return m_nWeightFactor; }
                set { m_nWeightFactor = value; }
            }
            public int CupType
            {
                get { return m_nCupType; }
                set { m_nCupType = value; }
            }
            public String Comment
            {
                get { return m_nComment; }
                set { m_nComment = value; }
            }
            public String SampleId
            {
                get { return m_strSampleId; }
                set { m_strSampleId = value; }
            }
            public String ManualDilution
            {
                get { return m_dManualDilution; }
                set { m_dManualDilution = value; }
            }
            public String LimsId
            {
                get { return m_strLimsId; }
                set { m_strLimsId = value; }
            }
            public String BatchId
            {
                get { return m_strBatchId; }
                set { m_strBatchId = value; }
            }
            public String User1
            {
                get { return m_strUser1; }
                set { m_strUser1 = value; }
            }
            public String User2
            {
                get { return m_strUser2; }
                set { m_strUser2 = value; }
            }
            public String User3
            {
                get { return m_strUser3; }
                set { m_strUser3 = value; }
            }
            public double Wt
            {
                get { return m_dWt; }
                set { m_dWt = value; }
            }
            #endregion
            #region Constructor
            /// <summary>
            /// Creates a row with only its number set; every other field keeps its default until
            /// assigned.
            /// </summary>
            public SampleTableRow(int RowNum)
            {
                RowID = RowNum;
            }

            /// <summary>
            /// Cells 0 to 7 are required: a line with fewer than eight throws
            /// IndexOutOfRangeException, and a non-integer in Cup, Reps, WeightFactor or CupType
            /// throws from Convert.ToInt32. Any exception propagates to the caller, where
            /// ExchangeData logs it.
            /// </summary>
            public SampleTableRow(String stringLine, int intRowNo)
            {
                try
                {
                    RowID = intRowNo;
                    String[] strCells = stringLine.Split('`');

                    Cup = Convert.ToInt32(strCells[(int)SampleTableColumn.Cup]);
                    Name = Convert.ToString(strCells[(int)SampleTableColumn.Name]);
                    Type = Convert.ToString(strCells[(int)SampleTableColumn.Type]);
                    Reps = Convert.ToInt32(strCells[(int)SampleTableColumn.Reps]);
                    Dil = Convert.ToString(strCells[(int)SampleTableColumn.ADil], CultureInfo.InvariantCulture);
                    WeightFactor = Convert.ToInt32(strCells[(int)SampleTableColumn.WeightFactor]);
                    CupType = Convert.ToInt32(strCells[(int)SampleTableColumn.CupType]);
                    Comment = Convert.ToString(strCells[(int)SampleTableColumn.Comment]);

                    // A ninth cell commits the line to cells 8 through 14, so a line with 9 to 14
                    // cells throws here; a line with exactly 8 cells leaves SampleId through User3
                    // null.
                    if (strCells.Length > (int)SampleTableColumn.SplId)
                    {
                        SampleId = Convert.ToString(strCells[(int)SampleTableColumn.SplId]);
                        ManualDilution = Convert.ToString(strCells[(int)SampleTableColumn.MDil], CultureInfo.InvariantCulture);
                        LimsId = Convert.ToString(strCells[(int)SampleTableColumn.LimsId]);
                        BatchId = Convert.ToString(strCells[(int)SampleTableColumn.BatchId]);
                        User1 = Convert.ToString(strCells[(int)SampleTableColumn.User1]);
                        User2 = Convert.ToString(strCells[(int)SampleTableColumn.User2]);
                        User3 = Convert.ToString(strCells[(int)SampleTableColumn.User3]);
                    }

                    // Wt needs a sixteenth cell and is parsed with invariant culture, so its
                    // decimal separator must be a point; without that cell Wt keeps its default of
                    // 0.
                    if (strCells.Length > (int)SampleTableColumn.Wt)
                    {
                        Wt = Convert.ToDouble(strCells[(int)SampleTableColumn.Wt], CultureInfo.InvariantCulture);
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            #endregion

            /// <summary>
            /// Always writes all sixteen cells, so a row read from an eight-cell line comes back
            /// longer, and null strings concatenate as empty. For RowID 5 the key is Row_005, the
            /// same tag the reader looks up. A backtick inside any text value would split into
            /// extra cells when read back.
            /// </summary>
            public void GetRSTLine(out String strTag, out String strLine)
            {
                strTag = String.Empty;
                strLine = String.Empty;
                strTag = "Row_" + RowID.ToString("000");
                strLine = Cup.ToString() + "`"
                    + Name + "`"
                    + Type + "`"
                    + Reps.ToString() + "`"
                    + Dil + "`"
                    + WeightFactor.ToString() + "`"
                    + CupType.ToString() + "`"
                    + Comment + "`"
                    + SampleId + "`"
                    + ManualDilution + "`"
                    + LimsId + "`"
                    + BatchId + "`"
                    + User1 + "`"
                    + User2 + "`"
                    + User3 + "`"
                    + Wt.ToString(CultureInfo.InvariantCulture);
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Holds no resources; it only records that disposal happened, so repeat calls change
            /// nothing.
            /// </summary>
            protected virtual void Dispose(Boolean Disposing)
            {
                if (!m_bIsDisposed)
                {


                }
                m_bIsDisposed = true;
            }
            ~SampleTableRow()
            {
                Dispose(false);
            }
        }
    }

}
