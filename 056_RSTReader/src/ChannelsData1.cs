/*
 * Groups one channel's result sections under a "[Results.Ch_N]" section and drives them as a unit.
 * The constructor creates the five child sections for the same index. SetDataSource, ExchangeData,
 * AppendSections and Dispose then act on this section first and on the children in a fixed order:
 * raw data format, raw data, peak, manual rubber band, calibration. SetDataSource must run before
 * a FromRST exchange, because that call binds each child to the fields of its like-named section
 * in the shared list.
 */
using System;
using System.Collections.Generic;

namespace RSTReader
{
    public class ChannelsData1 : RSTSection
    {
        #region RawData Format Section
        private RawDataFormat m_RawDataFormat;
        public RawDataFormat RawDataFormat
        {
            get { return m_RawDataFormat; }
            set { m_RawDataFormat = value; }
        }
        #endregion RawData Format Section

        #region RawData Section
        private ChannelData m_RawData;
        public ChannelData RawData
        {
            get { return m_RawData; }
            set { m_RawData = value; }
        }
        #endregion RawData Section

        /// <summary>
        /// Stored in the file under the field name "ChannelIdx" and set independently of DataIndex.
        /// </summary>
        private int m_nChannelIdx;
        public int ChannelIdx { get { return m_nChannelIdx; } set { m_nChannelIdx = value; } }

        #region Index
        /// <summary>
        /// Holds the index given to the constructor; AddManualRB passes it as the channel index of
        /// new rubber-band points.
        /// </summary>
        private int m_channelIndex;
        public int DataIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }
        #endregion Index

        #region Result -> Peak
        private ResultPeak m_resultPeak;
        public ResultPeak ResultPeak
        {
            get { return m_resultPeak; }
            set { m_resultPeak = value; }
        }
        #endregion Result -> Peak

        #region Result -> Manual Rubber Band
        private RSTManualRB m_manualRB;
        public RSTManualRB ManualRB
        {
            get { return m_manualRB; }
            set { m_manualRB = value; }
        }
        #endregion Result -> Manual Rubber Band

        #region Result Calibration
        private RSTResultsCalibration m_Calibration;
        public RSTResultsCalibration Calibration
        {
            get { return m_Calibration; }
            set { m_Calibration = value; }
        }
        #endregion Result Calibration

        /// <summary>
        /// Data index 0 names this section "[Results.Ch_1]", and every child is built for the same
        /// index, so each child's name also uses Ch_1.
        /// </summary>
        public ChannelsData1(int dataIndex) :
            base("[Results.Ch_" + (dataIndex + 1) + "]")
        {
            DataIndex = dataIndex;

            m_RawDataFormat = new RawDataFormat(dataIndex);
            m_RawData = new ChannelData(dataIndex);
            m_resultPeak = new ResultPeak(dataIndex);
            m_Calibration = new RSTResultsCalibration(dataIndex);
            m_manualRB = new RSTManualRB(dataIndex);
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            // On ToRST the base call clears this section's own fields, so ChannelIdx is the only
            // field this section then writes for itself; each child manages its own field list.
            base.ExchangeData(direction);

            ExchangeData(direction, "ChannelIdx");

            m_RawDataFormat.ExchangeData(direction);

            m_RawData.ExchangeData(direction);

            m_resultPeak.ExchangeData(direction);

            m_manualRB.ExchangeData(direction);

            m_Calibration.ExchangeData(direction);
        }

        /// <summary>
        /// The list receives this section first and then the children's sections, in the same order
        /// that ExchangeData uses.
        /// </summary>
        public override void AppendSections(ref List<RSTSection> sections)
        {
            base.AppendSections(ref sections);

            this.m_RawDataFormat.AppendSections(ref sections);

            this.m_RawData.AppendSections(ref sections);

            this.m_resultPeak.AppendSections(ref sections);

            this.m_manualRB.AppendSections(ref sections);

            this.m_Calibration.AppendSections(ref sections);
        }

        public override void Initialize()
        {
            // Both indices go to 0, so a later AddManualRB targets channel index 0 until DataIndex
            // is set again.
            m_nChannelIdx = 0;
            m_channelIndex = 0;

            // Each child is reset through its own Initialize; the null checks cover children
            // already released by Dispose.
            if (m_RawDataFormat != null)
            {
                m_RawDataFormat.Initialize();
            }
            if (m_RawData != null)
            {
                m_RawData.Initialize();
            }
            if (m_resultPeak != null)
            {
                m_resultPeak.Initialize();
            }
            if (m_manualRB != null)
            {
                m_manualRB.Initialize();
            }
            if (m_Calibration != null)
            {
                m_Calibration.Initialize();
            }
        }

        public override void SetDataSource(List<RSTSection> sectionList)
        {
            // The same list object goes to every child; each one looks up its own section name in
            // it and shares that section's field list.
            base.SetDataSource(sectionList);

            this.m_RawDataFormat.SetDataSource(sectionList);
            this.m_RawData.SetDataSource(sectionList);
            this.m_resultPeak.SetDataSource(sectionList);
            this.m_manualRB.SetDataSource(sectionList);
            this.m_Calibration.SetDataSource(sectionList);
        }

        public void AddManualRB(double x, double y)
        {
            // The point is inserted by time into the manual rubber-band list;
            // RSTManualRB.AddManualRB handles the ordering and renaming.
            ManualRB.AddManualRB(this.DataIndex, x, y);
        }

        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    // Each child is disposed and its reference dropped; the base call afterwards
                    // releases this section's own fields and data source.
                    if(m_RawDataFormat != null)
                    {
                        m_RawDataFormat.Dispose();
                        this.m_RawDataFormat = null;
                    }
                    if(m_RawData != null)
                    {
                        m_RawData.Dispose();
                        m_RawData = null;
                    }
                    if(m_resultPeak != null)
                    {
                        m_resultPeak.Dispose();
                        this.m_resultPeak = null;
                    }
                    if(m_manualRB != null)
                    {
                        m_manualRB.Dispose();
                        this.m_manualRB = null;
                    }
                    if(m_Calibration != null)
                    {
                        m_Calibration.Dispose();
                        this.m_Calibration = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }

        ~ChannelsData1()
        {
            this.Dispose(false);
        }
    }
}
