/*
 * Represents one calibration standard row and converts it to and from a single backtick-separated
 * text line. The parsing constructor reads the name, type, concentration and replicate count, then
 * one height|area column per replicate, then an optional analysis start time. GetRSTLine writes
 * the fields back in the same order with a "Row_" tag, using invariant culture for numbers so the
 * written text parses again. Dispose clears and nulls both result lists, so the row cannot be
 * written out after disposal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;


namespace RSTReader
{
    public class CalibrationComponentStandardRow
    {
        #region Data Members

        /// <summary>
        /// Height and area results are parallel lists where index i is replicate i; GetRSTLine
        /// reads the area list by the height list's index, so the area list must be at least as
        /// long.
        /// </summary>
        private List<double> m_doublelistResultConcByHeight = new List<double>();
        private List<double> m_doublelistResultConcByArea = new List<double>();

        private int m_nRowID;
        private string m_strStdName;
        private string m_stdType;
        private double m_dStdConc;
        private int m_nNoOfReplicate;
        private DateTime m_AnalysisStartTime;

        /// <summary>
        /// Set by Dispose(bool) so the list cleanup runs at most once.
        /// </summary>
        private bool m_bIsDisposed;
        #endregion

        #region Properties

        public int RowID
        {
            get { return m_nRowID; }
            set
            {
                m_nRowID = value;
            }
        }
        public string StdName
        {
            get { return m_strStdName; }
            set
            {
                m_strStdName = value;
            }
        }
        public string StdType
        {
            get { return m_stdType; }
            set
            {
                m_stdType = value;
            }
        }

        public double StdConc
        {
            get { return m_dStdConc; }
            set
            {
                m_dStdConc = value;
            }
        }

        public int NoOfReplicate
        {
            get { return m_nNoOfReplicate; }
            set
            {
                m_nNoOfReplicate = value;
            }
        }

        public List<double> ListResultConcByHeight
        {
            get { return m_doublelistResultConcByHeight; }
            set
            {
                m_doublelistResultConcByHeight = value;
            }
        }

        public List<double> ListResultConcByArea
        {
            get
            {
                return m_doublelistResultConcByArea;
            }
            set
            {
                m_doublelistResultConcByArea = value;
            }
        }

        public DateTime AnalysisStartTime
        {
            set
            {
                m_AnalysisStartTime = value;
            }
            get
            {
                return m_AnalysisStartTime;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves both result lists empty, the text fields null, and AnalysisStartTime at its
        /// default value.
        /// </summary>
        public CalibrationComponentStandardRow(int RowNum)
        {
            RowID = RowNum;
        }

        /// <summary>
        /// stringLine = StdName ` StdType ` StdConc ` NoOfReplicate ` Height|Area ... ` AnalysisStartTime
        /// </summary>
        /// <param name="stringLine"></param>
        /// <param name="intRowNo"></param>
        public CalibrationComponentStandardRow(string stringLine, int intRowNo)
        {
            try
            {
                RowID = intRowNo;

                // No split limit is used, so a backtick inside the name or type would shift every
                // later field.
                string[] arrstringTemp = stringLine.Split(new char[] { '`' });
                int nLen = arrstringTemp.Length;

                StdName = Convert.ToString(arrstringTemp[0]);
                StdType = Convert.ToString(arrstringTemp[1]);
                StdConc = Convert.ToDouble(arrstringTemp[2], CultureInfo.InvariantCulture);
                // Unlike the other numbers, the replicate count is converted with the current
                // culture.
                NoOfReplicate = Convert.ToInt32(arrstringTemp[3]);

                // With NoOfReplicate 3, result columns are indexes 4, 5 and 6, and the end index
                // is 7; a line with fewer fields than that throws IndexOutOfRangeException.
                int nResultColumnEnd = NoOfReplicate + 4;
                for (int intColIndex = 4; intColIndex < nResultColumnEnd; intColIndex++)
                {
                    string[] arrHeightArea = arrstringTemp[intColIndex].Split(new char[] { '|' });

                    ListResultConcByHeight.Add(Convert.ToDouble(arrHeightArea[0], CultureInfo.InvariantCulture));

                    // An area is taken only when the column has exactly two parts, so "1.5" and
                    // "1|2|3" both store area 0.0, which keeps the two lists the same length.
                    if (arrHeightArea.Length == 2)
                    {
                        ListResultConcByArea.Add(Convert.ToDouble(arrHeightArea[1], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        ListResultConcByArea.Add(0.0);
                    }
                }
                // The start time is read only when a field follows the results; otherwise the
                // property keeps its default value.
                if (nResultColumnEnd < nLen)
                {
                    // The format allows one-digit month, day, hour and minute, needs two-digit
                    // seconds, and ends with an AM/PM designator.
                    DateTime analysisStartTime = DateTime.ParseExact(arrstringTemp[nResultColumnEnd], "M/d/yyyy h:m:ss tt", CultureInfo.InvariantCulture);
                    AnalysisStartTime = analysisStartTime;
                }
            }
            catch (Exception ex)
            {
                // Any conversion or indexing failure during parsing reaches the caller as an
                // exception.
                throw ex;
            }
        }

        #endregion

        #region Public Method

        public void GetRSTLine(out string strTag, out string strLine)
        {
            strTag = string.Empty;
            strLine = string.Empty;

            // The row ID is zero-padded to three digits, so RowID 7 gives "Row_007", while IDs
            // above 999 print all their digits.
            strTag = "Row_" + RowID.ToString("000");

            strLine = StdName + "`" + StdType + "`" + StdConc.ToString(CultureInfo.InvariantCulture)
                + "`" + NoOfReplicate.ToString();

            // The number of result columns written follows the height list's count, not
            // NoOfReplicate, so the two can disagree if the list was changed.
            for (int indexResults = 0; indexResults < this.ListResultConcByHeight.Count; indexResults++)
            {
                strLine = strLine + "`" + ListResultConcByHeight[indexResults].ToString(CultureInfo.InvariantCulture) + "|" +
                    ListResultConcByArea[indexResults].ToString(CultureInfo.InvariantCulture);
            }
            // The time is written even for a row parsed without one, so the default value is
            // written and then read back as a real start time.
            strLine = strLine + "`" + AnalysisStartTime.ToString("M/d/yyyy h:m:ss tt", CultureInfo.InvariantCulture);
        }
        #endregion
        #region Dispose

        /// <summary>
        /// The implementation of Dispose pattern.
        /// </summary>
        public void Dispose()
        {
            //Do not change this code.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// A different implementation of the Dispose pattern.
        /// </summary>
        public void Dispose(bool Disposing)
        {
            if (!m_bIsDisposed)
            {
                // The lists are released only on the Dispose() path; the finalizer's false call
                // just marks the row disposed.
                if (Disposing)
                {
                    if (m_doublelistResultConcByHeight != null)
                    {
                        m_doublelistResultConcByHeight.Clear();
                        m_doublelistResultConcByHeight = null;
                    }
                    if (m_doublelistResultConcByArea != null)
                    {
                        m_doublelistResultConcByArea.Clear();
                        m_doublelistResultConcByArea = null;
                    }
                }
            }
            // This is set on every call, so later calls do nothing.
            m_bIsDisposed = true;
        }
        ~CalibrationComponentStandardRow()
        {
            //Do not change this code. Put cleanup code in Dispose(bool Disposing) above.
            Dispose(false);
        }
        #endregion
    }
}
