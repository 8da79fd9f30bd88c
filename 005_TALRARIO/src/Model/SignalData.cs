using TALRARIO.Model;
using PeakIntegrater;
using System;
using System.Collections.Generic;

namespace TALRARIO.Model
{
    /// <summary>
    /// Holds one ChannelSignalData per channel, and a channel's list position equals its
    /// ChannelIndex. Every channelIndex argument indexes the list directly, so a value outside
    /// 0..count-1 throws.
    /// </summary>
    public class SignalData : IDisposable
    {
        // Flag: Has Dispose already been called?
        private bool m_bIsDisposed = false;

        private List<ChannelSignalData> m_signalDataList;
        public List<ChannelSignalData> SignalDataList
        {
            get { return m_signalDataList; }
            set { m_signalDataList = value; }
        }

        #region Constructor/Destructor
        ~SignalData()
        {
            Dispose(false);
        }

        /// <summary>
        /// A channelCount of zero or less gives an empty list.
        /// </summary>
        public SignalData(int channelCount)
        {
            m_signalDataList = new List<ChannelSignalData>();
            for (int i = 0; i < channelCount; i++)
            {
                m_signalDataList.Add(new ChannelSignalData(i));
            }
        }
        #endregion Constructor/Destructor

        #region Methods
        /// <summary>
        /// Returns the new sample's position within that channel, counting from 0.
        /// </summary>
        public int AddData(int channelIndex, double yValue)
        {
            return m_signalDataList[channelIndex].AddData(yValue);
        }

        /// <summary>
        /// Removes samples and peaks but keeps baseline values and each channel's moving-average
        /// cursor.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < m_signalDataList.Count; i++)
            {
                m_signalDataList[i].Clear();
            }
        }

        /// <summary>
        /// Resets only the baseline values; samples and peaks are kept.
        /// </summary>
        public void ClearOffsets()
        {
            for (int i = 0; i < m_signalDataList.Count; i++)
            {
                m_signalDataList[i].BaseLineOffset = 0;
                m_signalDataList[i].TempBaselineValue = 0;
            }
        }

        public bool GetSmoothedValue(int channelIndex, int dataIndex, int windowSize, ref double smoothedValue)
        {
            return m_signalDataList[channelIndex].GetSmoothedValue(dataIndex, windowSize, ref smoothedValue);
        }

        /// <summary>
        /// Setting the cursor to -1 makes the next GetSmoothedValue call return the first sample
        /// again. Call this before smoothing a channel from the start.
        /// </summary>
        public void InitializeMACurrentIndex(int channelIndex)
        {
            m_signalDataList[channelIndex].MovingAverageCurrentIndex = -1;
        }
        #endregion Methods

        // Implement IDisposable.
        // Do not make this method virtual.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Dispose Protected Methods

        // Dispose(bool Disposing) executes in two distinct scenarios.
        // If Disposing equals true,
        // the method has been called directly or indirectly by a user's code.
        // Managed and unmanaged resources can be disposed.
        // If Disposing equals false,
        // the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected void Dispose(Boolean Disposing)
        {

            // If you need thread safety, use a lock around these   
            // operations, as well as in your methods that use the resource.
            if (!m_bIsDisposed)
            {

                if (Disposing == true)
                {
                    if (m_signalDataList != null)
                    {
                        for (int i = 0; i < m_signalDataList.Count; i++)
                        {
                            if (m_signalDataList[i] != null)
                                m_signalDataList[i].Dispose();

                        }
                        // After disposal the list is empty, so any later per-channel call throws.
                        m_signalDataList.Clear();
                    }
                }
            }
            // Indicate that the instance has been disposed.
            m_bIsDisposed = true;

        }
        #endregion

        public bool GetSovitskySmoothedValue(int channelIndex, int dataIndex, int iteration, ref double smoothedValue)
        {
            return m_signalDataList[channelIndex].GetSovitskySmoothedValue(dataIndex, iteration, channelIndex, ref smoothedValue);
        }
    }

    public class ChannelSignalData : IDisposable
    {
        #region Private Members
        private int m_channelIndex;
        private List<double> m_xValues;
        private List<double> m_yValues;
        private List<PeakInfo> m_peakInfos = null;
        private double m_baseLineOffset;
        private double m_tempBaselineValue;

        // Flag: Has Dispose already been called?
        private bool m_bIsDisposed = false;
        #endregion Private Members

        #region Properties
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }

        public List<double> XValues
        {
            get { return m_xValues; }
            set { m_xValues = value; }
        }

        public List<double> YValues
        {
            get { return m_yValues; }
            set { m_yValues = value; }
        }

        public List<PeakInfo> PeakInfos
        {
            get { return m_peakInfos; }
            set { m_peakInfos = value; }
        }

        public double BaseLineOffset
        {
            get { return m_baseLineOffset; }
            set { m_baseLineOffset = value; }
        }

        public double TempBaselineValue
        {
            get { return m_tempBaselineValue; }
            set { m_tempBaselineValue = value; }
        }
        #endregion Propoerties

        #region Constructor/Destructor
        ~ChannelSignalData()
        {
            Dispose(false);
        }

        private int movingAverageCurrentIndex = -1;

        public ChannelSignalData(int channelIndex)
        {
            m_channelIndex = channelIndex;
            m_xValues = new List<double>();
            m_yValues = new List<double>();
            m_peakInfos = new List<PeakInfo>();
            BaseLineOffset = 0;
            TempBaselineValue = 0;
        }
        #endregion Constructor/Destructor

        #region Methods
        /// <summary>
        /// X is the count read before it is added, so XValues holds 0, 1, 2, … and both lists keep
        /// equal length. The third call stores x = 2 and returns 2.
        /// </summary>
        public int AddData(double yValue)
        {
            m_yValues.Add(yValue);
            double xValue = (double)m_xValues.Count;
            m_xValues.Add(xValue);

            return m_yValues.Count - 1;
        }

        /// <summary>
        /// Leaves the baseline values and the moving-average cursor untouched.
        /// </summary>
        public void Clear()
        {
            m_yValues.Clear();
            m_xValues.Clear();
            m_peakInfos.Clear();
        }
        #endregion Methods

        // Implement IDisposable.
        // Do not make this method virtual.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Dispose Protected Methods
        // Dispose(bool Disposing) executes in two distinct scenarios.
        // If Disposing equals true,
        // the method has been called directly or indirectly by a user's code.
        // Managed and unmanaged resources can be disposed.
        // If Disposing equals false,
        // the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        protected void Dispose(Boolean Disposing)
        {

            // If you need thread safety, use a lock around these   
            // operations, as well as in your methods that use the resource.
            if (!m_bIsDisposed)
            {

                if (Disposing == true)
                {
                    if (m_peakInfos != null)
                        m_peakInfos.Clear();
                    if (m_xValues != null)
                        m_xValues.Clear();
                    if (m_yValues != null)
                        m_yValues.Clear();
                }
            }
            // Indicate that the instance has been disposed.
            m_bIsDisposed = true;
        }
        #endregion Dispose Protected Methods

        public int MovingAverageCurrentIndex
        {
            get
            {
                return movingAverageCurrentIndex;
            }
            set
            {
                movingAverageCurrentIndex = value;
            }
        }

        /// <summary>
        /// Each successful call moves the MovingAverageCurrentIndex cursor forward by one sample.
        /// With window 5 and seven samples, the calls return y0, then y1, then the averages of
        /// y0–y4, y1–y5 and y2–y6, and the sixth call returns false.
        /// </summary>
        public bool GetSmoothedValue(int dataIndex, int windowSize, ref double smoothedValue)
        {
            // A false return leaves the output at 0.
            smoothedValue = 0;

            // This is the number of samples on each side of the centre; a window of 5 gives 2.
            int frontLength = (windowSize - 1) / 2;

            if (m_yValues.Count == 0)
                return false;

            // The first frontLength samples have no full window behind them, so they are returned
            // unsmoothed.
            if (movingAverageCurrentIndex  + 1 < frontLength)
            {
                movingAverageCurrentIndex++;
                smoothedValue =  m_yValues[movingAverageCurrentIndex];
                return true;
            }

            // The samples ahead of the centre have not arrived yet. The cursor is not advanced, so
            // a later call retries the same position once more data is added.
            if (movingAverageCurrentIndex + windowSize - frontLength >= m_yValues.Count)
                return false;

            int startIndex = movingAverageCurrentIndex + 1;
            double totalValue = 0;
            for (int i = 0; i < windowSize; i++)
            {
                totalValue += m_yValues[startIndex - frontLength];
                startIndex++;
            }

            movingAverageCurrentIndex++;
            smoothedValue = totalValue / windowSize;
            return true;
        }

        public bool GetSovitskySmoothedValue(int dataIndex, int iteration, int channelIndex, ref double smoothedValue)
        {
            return SovitskyGolay.GetSmoothedValue(YValues, dataIndex, iteration,  channelIndex, ref smoothedValue);
        }
    }
}
