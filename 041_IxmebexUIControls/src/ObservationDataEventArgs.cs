using System;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    [Serializable]
    // Observation data EventArgs - used for all observations. Base observation also returns Timestamp. Timestamp cannot be null or badly formed.
    public class ObservationDataEventArgs : EventArgs
    {
        private ObservationSubscriptionSource m_Source;
        private double[] m_Values;
        /// <summary>
        /// Holds MinValue only until a constructor runs; both constructors overwrite it with the
        /// caller's timestamp.
        /// </summary>
        private CommonTime m_TimeStamp = CommonTime.MinValue; // timestamp REQUIRED and cannot be null or badly formed

        public ObservationSubscriptionSource Source => m_Source; // Data is source specific, so include the source with the returned data.

        public double[] Values => m_Values;

        public CommonTime TimeStamp => m_TimeStamp;
        public ObservationDataEventArgs(ObservationSubscriptionSource oss, CommonTime timeStamp, double[] values)
        {
            // The array is kept by reference, so later changes by the caller show through Values.
            m_Source = oss;
            m_TimeStamp = timeStamp;
            m_Values = values;
        }

        public ObservationDataEventArgs(ObservationSubscriptionSource oss, CommonTime timeStamp, double value)
        {
            m_Source = oss;
            // Wraps a single reading in a one-element array so handlers always read Values the
            // same way.
            m_Values = new double[1];
            m_TimeStamp = timeStamp;
            m_Values[0] = value;
        }
    }
}
