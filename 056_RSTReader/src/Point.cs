using System;

namespace RSTReader
{
    public class Point
    {
        private int m_nRowID = -1;
        private int m_nPeakId = 0;
        private int m_nEnabled = 0;

        // Flag: Has Dispose already been called? 
        bool m_bIsDisposed = false;

        /// <summary>
        /// The row number becomes the numeric suffix of the saved tag.
        /// </summary>
        public Point(int intRowNo)
        {
            RowID = intRowNo;
        }

        public int RowID
        {
            get { return m_nRowID; }
            set { m_nRowID = value; }
        }

        public int PeakId
        {
            get { return m_nPeakId; }
            set { m_nPeakId = value; }
        }

        public int Enabled
        {
            get { return m_nEnabled; }
            set { m_nEnabled = value; }
        }

        /// <summary>
        /// Builds the saved form of this entry. For example, RowID 3, PeakId 12 and Enabled 1 give
        /// tag "pt_3" and line "12,1".
        /// </summary>
        public void GetRSTLine(out string strTag, out string strLine)
        {
            strTag = string.Empty;
            strLine = string.Empty;

            strTag  = "pt_" + RowID.ToString();
            // PeakId comes before Enabled, so swapping them changes the saved format.
            strLine = PeakId.ToString() + "," + Enabled.ToString();
        }

        public void Dispose()
        {
            Dispose(true);

            // Tell the garbage collector not to call the 
            // Finalizer since we've already disposed the object
            // in this method.
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool Disposing)
        {
            if (!m_bIsDisposed)
            {
            }
            // Record that the object has been disposed.
            m_bIsDisposed = true;
        }

        // Finalizes this object, which is implicitly called by .NET's Garbage 
        // Collector.
        ~Point()
        {
            Dispose(false);
        }
    }
}
