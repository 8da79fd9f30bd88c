/*
 * Holds the standard rows of one calibration in one channel as a section of an RST file, and moves
 * them in or out through the RSTSection exchange methods. Reading takes StdCount first, then
 * fetches that many rows under keys Row_000, Row_001 and so on. Each raw string goes into
 * ColumnValues and a parsed CalibrationComponentStandardRow goes into the row list. Writing asks
 * each stored row for its own key and value line and adds that as a new field of the section.
 * Reading appends to both lists, and Initialize empties only the row list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSTReader
{
    public class CalibrationComponentStandard : RSTSection
    {
        #region [ Missing Properties ]
        private int m_nStdCount;
        private int m_channelIndex;
        private int m_calibIndex;
        /// <summary>
        /// Number of Row_ keys that ExchangeData reads or writes; it bounds the row loop in both
        /// directions.
        /// </summary>
        public int StdCount
        {
            get
            {
                return m_nStdCount;
            }
            set
            {
                m_nStdCount = value;
            }
        }
        public List<string> ColumnValues
        {
            get
            {
                return this.listColumnValues;
            }
            set
            {
                this.listColumnValues = value;
            }
        }
        public List<CalibrationComponentStandardRow> ListCalibrationComponentStandardRow
        {
            get
            {
                return this.listCalibrationComponentStandardRow;
            }
            set
            {
                this.listCalibrationComponentStandardRow = value;
            }
        }
        #endregion

        private List<CalibrationComponentStandardRow> listCalibrationComponentStandardRow = new List<CalibrationComponentStandardRow>();
        private List<string> listColumnValues = new List<string>(); //to store the column names temporarily, can not add the columns befor reading and parsing

        //constructor
        public CalibrationComponentStandard(int channelIndex, int calibIndex) : base("[Results.Ch_" + (channelIndex + 1).ToString() + ".Cal_" + calibIndex.ToString() + ".Std]")
        {
            // Runs before the indices are stored, so Initialize cannot rely on them. With
            // channelIndex 0 and calibIndex 1 the section name is [Results.Ch_1.Cal_1.Std]: the
            // channel is shifted to one-based, while the calibration index is used as given.
            Initialize();
            m_channelIndex = channelIndex;
            m_calibIndex = calibIndex;
        }
        public override void Initialize()
        {
            base.Initialize();
            
            // Row count used until the StdCount exchange in ExchangeData replaces it.
            m_nStdCount = 2;

            CommonUtils.GenUtil.ClearList(listCalibrationComponentStandardRow);
        }
        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // StdCount has to be exchanged before the loop, because on reading it decides how many
            // rows are fetched.
            ExchangeData(direction, "StdCount");

            //read each row and parse it using a class of CalibrationComponentStandardRow
            for (int rowIndex = 0; rowIndex < StdCount; rowIndex++)
            {
                try
                {
                    // The format pads to at least three digits: row 7 becomes Row_007, and row
                    // 1000 becomes Row_1000.
                    string key = "Row_" + rowIndex.ToString("000");
                    switch (direction)
                    {
                        case ExchangeDirection.FromRST:
                            string values = (string)GetValue(key, typeof(string));
                            this.ColumnValues.Add(values);
                            // The row is parsed from the raw line and is given its own index.
                            CalibrationComponentStandardRow row = new CalibrationComponentStandardRow(values, rowIndex);
                            this.ListCalibrationComponentStandardRow.Add(row);
                            break;
                        case ExchangeDirection.ToRST:
                            string values2 = "";
                            string key2 = "";
                            // If the list is shorter than StdCount or holds null at this index,
                            // the row is skipped and nothing is written for it.
                            if (this.ListCalibrationComponentStandardRow.ElementAtOrDefault(rowIndex) != null)
                            {
                                // The row supplies the key as well as the value, so the written
                                // key comes from GetRSTLine rather than from the Row_ key built
                                // above.
                                ListCalibrationComponentStandardRow[rowIndex].GetRSTLine(out key2, out values2);
                                RSTField field = new RSTField();
                                field.Key = key2;
                                field.Values.Add(values2);
                                base.RstFields.Add(field);
                            }
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // A failure on one row is logged and the loop goes on, so one bad line does
                    // not stop the remaining rows.
                    this.AddExceptionLogMessage(ex);
                }
            }
        }

        #region [ IDisposable support ]
        /// <summary>
        /// clean-up managed and unmanaged resources
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool Disposing)
        {
            if (!this.IsDisposed)
            {
                if (Disposing)
                {
                    if (this.listColumnValues != null)
                    {
                        this.listColumnValues.Clear();
                    }
                    this.listColumnValues = null;
                    if (this.listCalibrationComponentStandardRow != null)
                    {
                        // Each row is disposed and its slot cleared before the list itself is
                        // dropped.
                        for (int i = 0; i < listCalibrationComponentStandardRow.Count; i++)
                        {
                            if (this.listCalibrationComponentStandardRow != null)
                            {
                                this.listCalibrationComponentStandardRow[i].Dispose();
                                this.listCalibrationComponentStandardRow[i] = null;
                            }
                        }
                        this.listCalibrationComponentStandardRow = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }
        /// <summary>
        /// clean-up resources when finalized by the garbage collector
        /// </summary>
        ~CalibrationComponentStandard()
        {
            // Passes false, so the lists are left alone and only the base clean-up runs.
            Dispose(false);
        }
        #endregion
    }
}
