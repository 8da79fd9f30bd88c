/*
 * Aggregates one channel's replicates. It holds its own copies of ReplicateResult objects and
 * derives from them averages of area, height, mass and concentration, plus the standard deviation
 * and RSD of the concentrations, each by height and by area. AddReplicateResult copies the input
 * and by default calls UpdateStatistics right away. Edits made straight to ReplicateResults, or to
 * a replicate returned by GetReplicateResult, leave the stored averages stale until
 * UpdateStatistics runs again. Serialization stores ChannelIndex under the key "SeqRowId" and the
 * replicate list as one value; Dispose disposes every held replicate.
 */
using CommonUtils;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace TALRARIO.Model.Results
{
    [Serializable()]
    public class SampleChannelResult : OIC3700Data
    {
        #region Fields
        /// <summary>
        /// Each constructor shown overwrites this -1: Initialize sets 0, while CopyFrom and the
        /// serialization constructor take the source value.
        /// </summary>
        private int m_nChannelIndex = -1;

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

        private string m_strFlag;

        /// <summary>
        /// Created with the object so that Initialize and CopyFrom can Clear it; its replicates are
        /// disposed by Dispose.
        /// </summary>
        private List<ReplicateResult> m_lstReplicateResults = new List<ReplicateResult>();

        #endregion

        #region Properties
        public int ChannelIndex
        {
            get { return m_nChannelIndex; }
            set { m_nChannelIndex = value; }
        }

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

        /// <summary>
        /// The setter stores the given list itself, not a copy, so that list is shared with the
        /// caller and its items are disposed when this object is.
        /// </summary>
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
        public SampleChannelResult()
        {
            Initialize();
        }

        public SampleChannelResult(SampleChannelResult src)
        {
            CopyFrom(src);
        }
        #endregion

        #region Public method
        /// <summary>
        /// Zeros every statistic and empties the list; it runs from the default constructor, which
        /// is why ChannelIndex starts at 0.
        /// </summary>
        public override void Initialize()
        {
            ChannelIndex = 0;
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
            // Removes the replicates without disposing them; only Dispose calls Dispose on each
            // one.
            ReplicateResults.Clear();
        }

        /// <summary>
        /// Statistics are copied as stored, not recomputed, so the copy matches src even when src's
        /// figures are stale; src must not be null.
        /// </summary>
        public void CopyFrom(SampleChannelResult src)
        {
            ChannelIndex = src.ChannelIndex;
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
        /// Reads the keys GetObjectData writes; ChannelIndex comes from "SeqRowId", so renaming
        /// that key on either side breaks reading saved data. The list is restored as one object,
        /// each item through ReplicateResult's serialization constructor.
        /// </summary>
        public SampleChannelResult(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            ChannelIndex = (int)info.GetValue("SeqRowId", typeof(int));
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

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("SeqRowId", ChannelIndex);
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
        /// Linear search by RepNo: if several replicates share a number the first one wins, and no
        /// match gives null. The stored instance is returned, not a copy, so changing it alters
        /// this channel without refreshing its statistics.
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

        /// <summary>
        /// Shorthand that stores a copy and recomputes the statistics at once.
        /// </summary>
        public void AddReplicateResult(ReplicateResult repResult)
        {
            AddReplicateResult(repResult, true);
        }

        /// <summary>
        /// The replicate is copied, so later edits to repResult don't reach this channel; passing
        /// false lets a caller add several replicates and call UpdateStatistics once at the end.
        /// </summary>
        public void AddReplicateResult(ReplicateResult repResult, bool updateStatistics)
        {
            ReplicateResults.Add(new ReplicateResult(repResult));
            if (updateStatistics)
                UpdateStatistics();
        }

        /// <summary>
        /// One pass sums each figure and its square, then averages and derives the spread. Worked
        /// example with ConcByHeight values 2 and 4: n = 2, sum 6, sum of squares 20, so
        /// AvgConcByHeight = 3. GetStdDev gives sqrt((2·20 − 36)/(2·1)) = sqrt(2) ≈ 1.414, and
        /// GetRSD gives 100·1.414/3 ≈ 47.1 percent.
        /// </summary>
        public void UpdateStatistics()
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
            }

            // Averages start as the plain sums: with one replicate the sum is that replicate's
            // value, and with none it is 0, so no division by a count below 2 happens.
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

            // Standard deviation and RSD need at least two replicates; otherwise they stay 0. Only
            // the concentration sums feed them here, in both the height and the area branch.
            if (nCount > 1)
            {
                avgArea = sumArea / nCount;
                avgHeight = sumHeight / nCount;
                avgMassByHeight = sumMassByHeight / nCount;
                avgConcByHeight = sumConcByHeight / nCount;
                avgMassByArea = sumMassByArea / nCount;
                avgConcByArea = sumConcByArea / nCount;

                stdDev = GetStdDev(nCount, sumConcByHeight, sumSqrConcByHeight);
                rsd = GetRSD(stdDev, sumConcByHeight, nCount);
                stdDevByArea = GetStdDev(nCount, sumConcByArea, sumSqrConcByArea);
                rsdByArea = GetRSD(stdDevByArea, sumConcByArea, nCount);
            }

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
        /// Sample standard deviation from running sums: sqrt((n·Σx² − (Σx)²) / (n·(n − 1))).
        /// Rounding can make the numerator slightly negative when all values are equal, so it is
        /// clamped to 0 to keep Sqrt from returning NaN; for 5, 5, 5 the numerator is 3·75 − 225 =
        /// 0, giving 0.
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
        /// Relative standard deviation in percent, 100·stdDev / mean, with the mean rebuilt from
        /// sumConc. A count of 0, or a mean of exactly 0, returns 0 instead of dividing by zero.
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
        /// Disposes each non-null replicate, then clears the list; a call with Disposing false
        /// leaves the replicates alone. Replicates added through AddReplicateResult are copies, so
        /// callers' own objects stay usable, but a list set through ReplicateResults is disposed
        /// with this object.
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

        /*-------------------------------------------------------
         *  Average result response or calc conc by results measure at peak mode(height|area)
         *-------------------------------------------------------*/
        public double GetAvgResponse(MeasurePeakBy mode)
        {
            // Only MeasurePeakBy.Area selects AvgArea; any other mode gives AvgHeight.
            // GetAvgAreaHeight returns exactly the same values.
            if (mode == MeasurePeakBy.Area)
                return this.AvgArea;
            else
                return this.AvgHeight;
        }
        public double GetAvgCalcConc(MeasurePeakBy mode)
        {
            // Area mode gives AvgConcByArea; any other mode gives AvgConcByHeight.
            if (mode == MeasurePeakBy.Area)
                return this.AvgConcByArea;
            else
                return this.AvgConcByHeight;
        }
        public double GetAvgAreaHeight(MeasurePeakBy mode)
        {
            if (mode == MeasurePeakBy.Area)
                return this.AvgArea;
            else
                return this.AvgHeight;
        }
        public double GetRSD(MeasurePeakBy mode)
        {
            // Public overload by mode; it returns the stored RSD for area or height and computes
            // nothing, unlike the private GetRSD.
            if (mode == MeasurePeakBy.Area)
                return this.RSDByArea;
            else
                return this.RSDByHeight;
        }
    }
}
