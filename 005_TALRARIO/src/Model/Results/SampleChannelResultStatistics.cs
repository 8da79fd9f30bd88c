/*
 * Computes the same replicate averages, standard deviations and RSD values as SampleChannelResult,
 * without a channel index, but takes the spread from either the raw responses or the
 * concentrations. AddReplicateResult stores the passed object itself and always recomputes with
 * basedOnConc true. UpdateStatistics(false) uses the concentrations, and it is the only path in
 * this class that rebuilds Flag from the replicates' flags. CopyFrom makes deep copies, Dispose
 * disposes every held replicate, and a finalizer calls Dispose(false). Serialization writes and
 * reads the same keys as SampleChannelResult except "SeqRowId".
 */
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TALRARIO.Model.Results
{
    [Serializable()]
    public class SampleChannelResultStatistics : OIC3700Data
    {
        #region Fields

        private double m_dAvgArea;
        private double m_dAvgHeight;

        private double m_dAvgMassByHeight;
        private double m_dAvgConcByHeight;
        private double m_dStdDevByHeight;
        private double m_dRSDByHeight;

        private double m_dAvgMassByArea;
        private double m_dAvgConcByArea;
        private double m_dStdDevByArea;
        private double m_dRSDByArea;

        /// <summary>
        /// Rebuilt only by UpdateStatistics(false); a true call leaves whatever value it held,
        /// which the setter, CopyFrom or deserialization may have set.
        /// </summary>
        private string m_strFlag;

        /// <summary>
        /// Replicates here may be the callers' own objects, since AddReplicateResult doesn't copy
        /// them; Dispose disposes them all.
        /// </summary>
        private List<ReplicateResult> m_lstReplicateResults = new List<ReplicateResult>();

        #endregion

        #region Properties
        public double AvgArea
        {
            get { return m_dAvgArea; }
            set { m_dAvgArea = value; }
        }

        public double AvgHeight
        {
            get { return m_dAvgHeight; }
            set { m_dAvgHeight = value; }
        }

        public double AvgMassByHeight
        {
            get { return m_dAvgMassByHeight; }
            set { m_dAvgMassByHeight = value; }
        }

        public double AvgConcByHeight
        {
            get { return m_dAvgConcByHeight; }
            set { m_dAvgConcByHeight = value; }
        }

        public double StdDevByHeight
        {
            get { return m_dStdDevByHeight; }
            set { m_dStdDevByHeight = value; }
        }

        public double RSDByHeight
        {
            get { return m_dRSDByHeight; }
            set { m_dRSDByHeight = value; }
        }

        public double AvgMassByArea
        {
            get { return m_dAvgMassByArea; }
            set { m_dAvgMassByArea = value; }
        }

        public double AvgConcByArea
        {
            get { return m_dAvgConcByArea; }
            set { m_dAvgConcByArea = value; }
        }

        public double StdDevByArea
        {
            get { return m_dStdDevByArea; }
            set { m_dStdDevByArea = value; }
        }

        public double RSDByArea
        {
            get { return m_dRSDByArea; }
            set { m_dRSDByArea = value; }
        }

        public List<ReplicateResult> ReplicateResults
        {
            get { return m_lstReplicateResults; }
            set { m_lstReplicateResults = value; }
        }

        public string Flag
        {
            get { return m_strFlag; }
            set { m_strFlag = value; }
        }

        #endregion

        #region Constructor/Destructor
        public SampleChannelResultStatistics()
        {
            Initialize();
        }

        public SampleChannelResultStatistics(SampleChannelResultStatistics src)
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Passes false, so the Disposing branch that disposes the replicates is skipped and only
        /// base.Dispose(false) runs during finalization.
        /// </summary>
        ~SampleChannelResultStatistics()
        {
            Dispose(false);
        }
        #endregion

        #region Public method
        public override void Initialize()
        {
            AvgArea = 0;
            AvgHeight = 0;
            AvgMassByHeight = 0;
            AvgConcByHeight = 0;
            StdDevByHeight = 0;
            RSDByHeight = 0;
            AvgMassByArea = 0;
            AvgConcByArea = 0;
            StdDevByArea = 0;
            RSDByArea = 0;
            Flag = string.Empty;
            // Empties the list without disposing the replicates.
            ReplicateResults.Clear();
        }

        /// <summary>
        /// Each replicate is copied, so this object can be disposed without disposing src's
        /// replicates; the stored statistics are taken as they are.
        /// </summary>
        public void CopyFrom(SampleChannelResultStatistics src)
        {
            AvgArea = src.AvgArea;
            AvgHeight = src.AvgHeight;

            AvgMassByHeight = src.AvgMassByHeight;
            AvgConcByHeight = src.AvgConcByHeight;
            StdDevByHeight = src.StdDevByHeight;
            RSDByHeight = src.RSDByHeight;

            AvgMassByArea = src.AvgMassByArea;
            AvgConcByArea = src.AvgConcByArea;
            StdDevByArea = src.StdDevByArea;
            RSDByArea = src.RSDByArea;
            Flag = src.Flag;

            ReplicateResults.Clear();// Deep copy
            foreach (ReplicateResult repRes in src.ReplicateResults)
            {
                ReplicateResults.Add(new ReplicateResult(repRes));
            }
        }

        /// <summary>
        /// Reads the keys GetObjectData writes; GetValue throws on any missing key. The list is
        /// restored as one value whose items use ReplicateResult's serialization constructor.
        /// </summary>
        public SampleChannelResultStatistics(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            AvgArea = (double)info.GetValue("AvgArea", typeof(double));
            AvgHeight = (double)info.GetValue("AvgHeight", typeof(double));

            AvgMassByHeight = (double)info.GetValue("AvgMassByHeight", typeof(double));
            AvgConcByHeight = (double)info.GetValue("AvgConcByHeight", typeof(double));
            StdDevByHeight = (double)info.GetValue("StdDevByHeight", typeof(double));
            RSDByHeight = (double)info.GetValue("RSDByHeight", typeof(double));

            AvgMassByArea = (double)info.GetValue("AvgMassByArea", typeof(double));
            AvgConcByArea = (double)info.GetValue("AvgConcByArea", typeof(double));
            StdDevByArea = (double)info.GetValue("StdDevByArea", typeof(double));
            RSDByArea = (double)info.GetValue("RSDByArea", typeof(double));

            Flag = (string)info.GetValue("Flag", typeof(string));
            ReplicateResults = (List<ReplicateResult>)info.GetValue("ReplicateResults", typeof(List<ReplicateResult>));
        }

        /// <summary>
        /// Base data is written first, then the fields under the names the serialization
        /// constructor expects.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("AvgArea", AvgArea);
            sInfo.AddValue("AvgHeight", AvgHeight);

            sInfo.AddValue("AvgMassByHeight", AvgMassByHeight);
            sInfo.AddValue("AvgConcByHeight", AvgConcByHeight);
            sInfo.AddValue("StdDevByHeight", StdDevByHeight);
            sInfo.AddValue("RSDByHeight", RSDByHeight);

            sInfo.AddValue("AvgMassByArea", AvgMassByArea);
            sInfo.AddValue("AvgConcByArea", AvgConcByArea);
            sInfo.AddValue("StdDevByArea", StdDevByArea);
            sInfo.AddValue("RSDByArea", RSDByArea);
            sInfo.AddValue("Flag", Flag);

            sInfo.AddValue("ReplicateResults", ReplicateResults);
        }

        /// <summary>
        /// Returns the first replicate with a matching RepNo, or null; the returned object is the
        /// stored one, so edits to it don't refresh the statistics.
        /// </summary>
        public ReplicateResult GetReplicateResult(int nRep)
        {
            for (int i = 0; i < ReplicateResults.Count; ++i)
            {
                if (ReplicateResults[i].RepNo == nRep)
                    return ReplicateResults[i];
            }
            return null;
        }

        public void AddReplicateResult(ReplicateResult repResult)
        {
            // Stores repResult itself rather than a copy: later changes by the caller show up
            // here, and disposing this object disposes the caller's replicate too. Recomputes with
            // basedOnConc true, so Flag is not touched.
            ReplicateResults.Add(repResult);
            UpdateStatistics(true);
        }

        /// <summary>
        /// With basedOnConc true, StdDevByHeight and StdDevByArea and their RSD values come from
        /// the Height and Area sums; with false they come from ConcByHeight and ConcByArea, as in
        /// SampleChannelResult. Example with true and heights 10 and 12: n = 2, sum 22, squares
        /// 244, so sqrt((2·244 − 484)/2) ≈ 1.414 and RSD = 100·1.414/11 ≈ 12.9 percent. Averages
        /// are computed the same way in both cases.
        /// </summary>
        public void UpdateStatistics(bool basedOnConc)
        {
            int nCount = 0;
            double sumArea = 0;
            double sumSqrArea = 0;
            double sumHeight = 0;
            double sumSqrHeight = 0;
            double sumMassByHeight = 0;
            double sumSqrMassByHeight = 0;
            double sumConcByHeight = 0;
            double sumSqrConcByHeight = 0;
            double sumMassByArea = 0;
            double sumSqrMassByArea = 0;
            double sumConcByArea = 0;
            double sumSqrConcByArea = 0;
            string strFlags = "";

            for (int i = 0; i < m_lstReplicateResults.Count; i++)
            {
                sumArea += m_lstReplicateResults[i].Area;
                sumSqrArea += m_lstReplicateResults[i].Area * m_lstReplicateResults[i].Area;
                sumHeight += m_lstReplicateResults[i].Height;
                sumSqrHeight += m_lstReplicateResults[i].Height * m_lstReplicateResults[i].Height;
                sumMassByHeight += m_lstReplicateResults[i].MassByHeight;
                sumSqrMassByHeight += m_lstReplicateResults[i].MassByHeight * m_lstReplicateResults[i].MassByHeight;
                sumConcByHeight += m_lstReplicateResults[i].ConcByHeight;
                sumSqrConcByHeight += m_lstReplicateResults[i].ConcByHeight * m_lstReplicateResults[i].ConcByHeight;
                sumMassByArea += m_lstReplicateResults[i].MassByArea;
                sumSqrMassByArea += m_lstReplicateResults[i].MassByArea * m_lstReplicateResults[i].MassByArea;
                sumConcByArea += m_lstReplicateResults[i].ConcByArea;
                sumSqrConcByArea += m_lstReplicateResults[i].ConcByArea * m_lstReplicateResults[i].ConcByArea;
                nCount++;

                // Flags are joined in list order and empty ones are skipped: flags "X", "" and "Y"
                // give "X, Y".
                if (m_lstReplicateResults[i].Flag != "")
                {
                    // The separator goes in only before the second and later non-empty flags, so
                    // no leading comma appears.
                    if (strFlags != "")
                        strFlags += ", ";
                    strFlags += m_lstReplicateResults[i].Flag;
                }
            }

            // With fewer than two replicates the sums serve as the averages, which equal the
            // single replicate's values, or 0 for an empty list.
            double avgArea = sumArea;
            double avgHeight = sumHeight;
            double avgMassByHeight = sumMassByHeight;
            double avgConcByHeight = sumConcByHeight;
            double avgMassByArea = sumMassByArea;
            double avgConcByArea = sumConcByArea;


            double stdDev = 0;
            double rsd = 0;
            double stdDevByArea = 0;
            double rsdByArea = 0;

            // With fewer than two replicates every standard deviation and RSD stays 0.
            if (nCount > 1)
            {
                avgArea = sumArea / nCount;
                avgHeight = sumHeight / nCount;
                avgMassByHeight = sumMassByHeight / nCount;
                avgConcByHeight = sumConcByHeight / nCount;
                avgMassByArea = sumMassByArea / nCount;
                avgConcByArea = sumConcByArea / nCount;

                if (basedOnConc)
                {
                    stdDev = GetStdDev(nCount, sumHeight, sumSqrHeight);
                    rsd = GetRSD(stdDev, sumHeight, nCount);

                    stdDevByArea = GetStdDev(nCount, sumArea, sumSqrArea);
                    rsdByArea = GetRSD(stdDevByArea, sumArea, nCount);
                }
                else
                {
                    stdDev = GetStdDev(nCount, sumConcByHeight, sumSqrConcByHeight);
                    rsd = GetRSD(stdDev, sumConcByHeight, nCount);
                    stdDevByArea = GetStdDev(nCount, sumConcByArea, sumSqrConcByArea);
                    rsdByArea = GetRSD(stdDevByArea, sumConcByArea, nCount);
                }
            }

            // Flag changes only on a false call; the joined text is dropped when basedOnConc is
            // true.
            if (basedOnConc == false)
                Flag = strFlags;

            AvgArea = avgArea;
            AvgHeight = avgHeight;

            AvgMassByHeight = avgMassByHeight;
            AvgConcByHeight = avgConcByHeight;
            StdDevByHeight = stdDev;
            RSDByHeight = rsd;

            AvgMassByArea = avgMassByArea;
            AvgConcByArea = avgConcByArea;
            StdDevByArea = stdDevByArea;
            RSDByArea = rsdByArea;
        }

        /// <summary>
        /// Sample standard deviation, n·Σx² − (Σx)² over n·(n − 1). A negative numerator from
        /// rounding is clamped to 0 so Sqrt doesn't give NaN, and fewer than two values give 0.
        /// </summary>
        private double GetStdDev(int repCount, double sumVal, double sqrSumVal)
        {
            if (repCount > 1)
            {
                double m = ((double)repCount * sqrSumVal) - (sumVal * sumVal);
                if (m < 0)
                    m = 0;
                return (Math.Sqrt(m / ((double)repCount * (double)(repCount - 1))));
            }
            else
                return (0);
        }

        /// <summary>
        /// Percent RSD, 100·stdDev / mean, with the mean taken as sumConc / repCount; a zero count
        /// or a zero mean gives 0. In basedOnConc true calls, sumConc holds the height or area sum.
        /// </summary>
        private double GetRSD(double stdDev, double sumConc, int repCount)
        {

            if (repCount > 0)
            {
                double avgConc = sumConc / (double)repCount;
                if (avgConc != 0)
                    return (100.0f * stdDev / avgConc);
            }
            return (0);
        }
        #endregion

        /// <summary>
        /// Disposes each non-null replicate and empties the list only when Disposing is true and
        /// IsDisposed is false, then always forwards to the base class.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_lstReplicateResults != null)
                    {
                        for (int i = 0; i < m_lstReplicateResults.Count; i++)
                        {
                            if (m_lstReplicateResults[i] != null)
                                m_lstReplicateResults[i].Dispose();
                        }
                        m_lstReplicateResults.Clear();
                    }
                }
            }
            base.Dispose(Disposing);
        }
    }
}
