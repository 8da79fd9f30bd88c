/*
 * Keeps the manual rubber-band points of one channel. An info section, "[ManualRB.Ch_N.Info]",
 * stores only the point count, and one ManualRBInfo section per point, "[ManualRB.Ch_N.RB_M]",
 * holds that point's time, baseline value and time stamp. On reading, the count is read first, and
 * then a point section is created and bound to the shared data source for each index. On writing,
 * the count is taken from the list before it is stored. AddManualRB keeps the list sorted by time
 * and renames the point sections whose position changed.
 */
using System;
using System.Collections.Generic;
using CommonUtils;
using FileDbHandler;

namespace RSTReader
{
    /// <summary>
    /// Manual Rubber Band section of RST File.
    /// </summary>
    public class RSTManualRB : RSTSection
    {
        private int m_dataIndex = 0;
        public int DataIndex
        {
            get { return m_dataIndex; }
            set { m_dataIndex = value; }
        }

        /// <summary>
        /// This count is written to and read from the file, and both AppendSections and the read
        /// loop rely on it, so it must match the list length before either runs.
        /// </summary>
        private int m_nManualRBCount = 0;
        public int ManualRBCount
        {
            get { return m_nManualRBCount; }
            set { m_nManualRBCount = value; }
        }

        #region Result Manual Rubber Band Info
        private List<ManualRBInfo> listManualRBInfoData = new List<ManualRBInfo>();
        public List<ManualRBInfo> ManualRBInfoData
        {
            get { return listManualRBInfoData; }
            set { listManualRBInfoData = value; }
        }
        #endregion Result Manual Rubber Band Info

        /// <summary>
        /// Initialize zeroes the data index, so the index is assigned only after that call.
        /// </summary>
        public RSTManualRB(int dataIndex) :
            base("[ManualRB.Ch_" + (dataIndex + 1) + ".Info]")
        {
            Initialize();
            DataIndex = dataIndex;
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            #region Result -> Manual Rubber Band
            if (direction == ExchangeDirection.ToRST)
            {
                // Syncing the count here makes the stored count equal the number of points
                // actually written.
                ManualRBCount = ManualRBInfoData.Count;
            }
            ExchangeData(direction, "ManualRBCount");

            // On FromRST the count was just read, so this loop builds that many point sections; on
            // ToRST it writes each existing point.
            for(int i = 0; i < ManualRBCount; i++)
            {
                if(direction == ExchangeDirection.FromRST)
                {
                    ManualRBInfo manualRBInfo = new ManualRBInfo(m_dataIndex, i);

                    // The new point section finds its own fields by name in the list this section
                    // was bound to, so SetDataSource must have run on this section first.
                    manualRBInfo.SetDataSource(this.DataSource);
                    ManualRBInfoData.Add(manualRBInfo);
                }
            
                ManualRBInfoData[i].ExchangeData(direction);
            }
            #endregion Result -> Manual Rubber Band
        }

        public override void AppendSections(ref List<RSTSection> sections)
        {
            base.AppendSections(ref sections);

            // Uses ManualRBCount rather than the list length, so points appended through
            // AddManualRB(int) are not included until a ToRST exchange or AddManualRB(int, double,
            // double) updates the count.
            for (int i = 0; i < ManualRBCount; i++)
            {
                ManualRBInfoData[i].AppendSections(ref sections);
            }
        }

        public override void Initialize()
        {
            base.Initialize();

            m_dataIndex = 0;
            m_nManualRBCount = 0;
            ClearData();
        }

        /// <summary>
        /// The count is reset first; the list itself is handed to GenUtil.ClearList.
        /// </summary>
        public void ClearData()
        {
            ManualRBCount = 0;

            GenUtil.ClearList(ManualRBInfoData);
        }

        /// <summary>
        /// Creates a point for this section's data index with the given number and appends it
        /// without changing ManualRBCount.
        /// </summary>
        public ManualRBInfo AddManualRB(int manualRBIndex)
        {
            ManualRBInfo manualRBInfo = new ManualRBInfo(m_dataIndex, manualRBIndex);
            ManualRBInfoData.Add(manualRBInfo);
            return manualRBInfo;
        }

        public void AddManualRB(int channelIndex, double x, double y)
        {
            // The point is built with number 0; the renumbering loop below gives it its real
            // position and section name.
            ManualRBInfo manualRBInfo = new ManualRBInfo(channelIndex, 0);
            manualRBInfo.Time = x;
            manualRBInfo.BaselineValue = y;
            manualRBInfo.TimeStamp = DateTime.Now;
            int i = 0;
            // Finds the first point with a later time. A point with an equal time lands after the
            // existing ones because the test is strict. For stored times 1.0 and 3.0 and x = 2.0,
            // i ends at 1.
            for (i = 0; i < this.listManualRBInfoData.Count; i++)
            {
                if (x < this.listManualRBInfoData[i].Time)
                    break;
            }

            if (i < this.listManualRBInfoData.Count)
            {
                this.listManualRBInfoData.Insert(i, manualRBInfo);
            }
            else
            {
                this.listManualRBInfoData.Add(manualRBInfo);
            }

            ManualRBCount = this.listManualRBInfoData.Count;

            // Renumbers from the insertion point to the end. In the example, the new point becomes
            // RB_1 and the old 3.0 point becomes RB_2, while the 1.0 point keeps RB_0.
            // UpdateSection also empties each renamed point's fields until the next ToRST
            // exchange.
            for( ; i < this.listManualRBInfoData.Count; i++)
            {
                this.listManualRBInfoData[i].MRBIndex = i;
                this.listManualRBInfoData[i].UpdateSection();
            }
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    // Each point is disposed and its slot nulled before the list itself is
                    // dropped.
                    if (this.ManualRBInfoData != null)
                    {
                        for (int index = 0; index < this.ManualRBInfoData.Count; index++)
                        {
                            if (this.ManualRBInfoData[index] != null)
                            {
                                this.ManualRBInfoData[index].Dispose();
                                this.ManualRBInfoData[index] = null;
                            }
                        }

                        this.ManualRBInfoData = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }

        ~RSTManualRB()
        {
            this.Dispose(false);
        }
    }

    /// <summary>
    /// Manual Rubber Band Information of RST File.
    /// </summary>
    public class ManualRBInfo : RSTSection
    {
        /// <summary>
        /// Used only to build this point's section name; it is not exchanged with the file.
        /// </summary>
        private int m_channelIndex = 0;
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }

        /// <summary>
        /// Position of the point in its channel's list, shown as the RB number in the section name.
        /// </summary>
        private int m_mRBIndex;
        public int MRBIndex
        {
            get { return m_mRBIndex; }
            set { m_mRBIndex = value; }
        }

        private double m_dBaselineValue = 0.0;
        public double BaselineValue
        {
            get { return m_dBaselineValue; }
            set { m_dBaselineValue = value; }
        }

        private double m_dTime = 0.0;
        public double Time
        {
            get { return m_dTime; }
            set { m_dTime = value; }
        }

        private DateTime m_timeStamp = DateTime.Now;
        public DateTime TimeStamp
        {
            get { return m_timeStamp; }
            set { m_timeStamp = value; }
        }

        /// <summary>
        /// Channel index 0 and point 2 give "[ManualRB.Ch_1.RB_2]": the channel is shown one-based,
        /// and the point number as given. Initialize runs first, and the indices are set
        /// afterwards.
        /// </summary>
        public ManualRBInfo(int channelIndex, int mRBIndex) :
            base("[ManualRB.Ch_" + (channelIndex + 1) + ".RB_" + mRBIndex + "]")
        {
            Initialize();
            m_channelIndex = channelIndex;
            m_mRBIndex = mRBIndex;
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);

            // Each field is named after its property; on reading, a missing or unreadable
            // TimeStamp becomes the current time.
            ExchangeData(direction, "Time");
            ExchangeData(direction, "BaselineValue");
            ExchangeData(direction, "TimeStamp");
        }

        /// <summary>
        /// Leaves ChannelIndex, MRBIndex and the section name unchanged.
        /// </summary>
        public override void Initialize()
        {
            m_dBaselineValue = 0.0;
            m_dTime = 0.0;
            TimeStamp = DateTime.Now;
        }

        public void UpdateSection()
        {
            // Rebuilds the name from the current indices and clears the fields, so MRBIndex must
            // be changed before this call, as AddManualRB does.
            this.Initialize("[ManualRB.Ch_" + (m_channelIndex + 1).ToString() + ".RB_" + m_mRBIndex.ToString() + "]");
        }

        protected override void Dispose(bool Disposing)
        {
            if (!this.IsDisposed)
            {
                if (Disposing)
                {
                }
            }
            base.Dispose(Disposing);
        }

        ~ManualRBInfo()
        {
            Dispose(false);
        }
    }
}
