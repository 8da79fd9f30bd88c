/*
 * Carries the figures of one replicate: its number, analysis start and end times, peak id, height
 * and area in two forms each, mass and concentration computed by height and by area, and a flag
 * text. Initialize resets every field, and CopyFrom and the copy constructor duplicate a source.
 * GetObjectData writes under the same keys that the serialization constructor reads back.
 * GetResponse and GetCalcConc pick the area or the height figure by MeasurePeakBy mode, and
 * SampleChannelResult averages these figures across replicates.
 */
using CommonUtils;
using RSTReader;
using System;
using System.Runtime.Serialization;

namespace TALRARIO.Model.Results
{
    /// <summary>
    /// Serialized through the custom constructor and GetObjectData below: a key written by one must
    /// be read by the other under the same string, since SerializationInfo.GetValue throws when a
    /// key is absent.
    /// </summary>
    [Serializable()]
    public class ReplicateResult : OIC3700Data
    {
        #region Fields
        private int m_nRepNo;
        private DateTime m_dtAnalysisStartTime;
        private DateTime m_dtAnalysisEndTime;
        /// <summary>
        /// Initialize sets -1 here, not 0, so a reset replicate reports peak id -1 until one is
        /// assigned.
        /// </summary>
        private int m_nPeakId;

        /// <summary>
        /// Kept apart from Height: GetResponse and the averages in SampleChannelResult read Height,
        /// not this value, and the same holds for ActualArea against Area.
        /// </summary>
        private double m_actualHeight;
        private double m_dHeight;
        private double m_actualArea;
        private double m_dArea;
        private double m_dMassByArea;
        private double m_dConcByArea;
        private double m_dMassByHeight;
        private double m_dConcByHeight;

        /// <summary>
        /// Initialize sets it to an empty string; SampleChannelResultStatistics skips empty flags
        /// when it joins replicate flags.
        /// </summary>
        private string m_strFlag;
        #endregion

        #region Properties
        public int RepNo
        {
            get { return m_nRepNo; }
            set { m_nRepNo = value; }
        }

        public DateTime AnalysisStartTime
        {
            get { return m_dtAnalysisStartTime; }
            set { m_dtAnalysisStartTime = value; }
        }

        public DateTime AnalysisEndTime
        {
            get { return m_dtAnalysisEndTime; }
            set { m_dtAnalysisEndTime = value; }
        }

        public int PeakId
        {
            get { return m_nPeakId; }
            set { m_nPeakId = value; }
        }

        public double ActualHeight
        {
            get { return m_actualHeight; }
            set { m_actualHeight = value; }
        }

        public double Height
        {
            get { return m_dHeight; }
            set { m_dHeight = value; }
        }

        public double ActualArea
        {
            get { return m_actualArea; }
            set { m_actualArea = value; }
        }

        public double Area
        {
            get { return m_dArea; }
            set { m_dArea = value; }
        }

        public double MassByHeight
        {
            get { return m_dMassByHeight; }
            set { m_dMassByHeight = value; }
        }

        public double ConcByHeight
        {
            get { return m_dConcByHeight; }
            set { m_dConcByHeight = value; }
        }

        public double MassByArea
        {
            get { return m_dMassByArea; }
            set { m_dMassByArea = value; }
        }

        public double ConcByArea
        {
            get { return m_dConcByArea; }
            set { m_dConcByArea = value; }
        }

        public string Flag
        {
            get { return m_strFlag; }
            set { m_strFlag = value; }
        }
        #endregion

        #region Constructor
        public ReplicateResult()
        {
            Initialize();
        }

        /// <summary>
        /// Skips Initialize because CopyFrom assigns every field of this class; src must not be
        /// null, as its properties are read directly.
        /// </summary>
        public ReplicateResult(ReplicateResult src)
        {
            CopyFrom(src);
        }
        #endregion

        /// <summary>
        /// The base state is reset first, then each field here; new DateTime() is
        /// DateTime.MinValue, so both times start at that value.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            RepNo = 0;
            AnalysisStartTime = new DateTime();
            AnalysisEndTime = new DateTime();
            PeakId = -1;
            ActualHeight = 0;
            Height = 0;
            ActualArea = 0;
            Area = 0;
            MassByHeight = 0;
            ConcByHeight = 0;
            MassByArea = 0;
            ConcByArea = 0;
            Flag = string.Empty;
        }

        /// <summary>
        /// Holds nothing of its own to release, so the Disposing branch is empty and the call only
        /// forwards to the base class.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {

                }
            }
            base.Dispose(Disposing);
        }

        public void CopyFrom(ReplicateResult src)
        {
            base.CopyFrom(src);
            RepNo = src.RepNo;
            // Rebuilding from Ticks gives a DateTime of Kind Unspecified, whatever Kind the source
            // value had.
            AnalysisStartTime = new DateTime(src.AnalysisStartTime.Ticks);
            AnalysisEndTime = new DateTime(src.AnalysisEndTime.Ticks);
            PeakId = src.PeakId;
            ActualHeight = src.ActualHeight;
            Height = src.Height;
            ActualArea = src.ActualArea;
            Area = src.Area;
            MassByHeight = src.MassByHeight;
            ConcByHeight = src.ConcByHeight;
            MassByArea = src.MassByArea;
            ConcByArea = src.ConcByArea;
            Flag = src.Flag;
        }

        /// <summary>
        /// Reads each key written by GetObjectData and unboxes it with a cast; a missing key makes
        /// GetValue throw, so a stream lacking any of these fields can't be read.
        /// </summary>
        public ReplicateResult(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            RepNo = (int)info.GetValue("RepNo", typeof(int));
            AnalysisStartTime = (DateTime)info.GetValue("AnalysisStartTime", typeof(DateTime));
            AnalysisEndTime = (DateTime)info.GetValue("AnalysisEndTime", typeof(DateTime));
            PeakId = (int)info.GetValue("PeakId", typeof(int));
            ActualHeight = (double)info.GetValue("ActualHeight", typeof(double));
            Height = (double)info.GetValue("Height", typeof(double));
            ActualArea = (double)info.GetValue("ActualArea", typeof(double));
            Area = (double)info.GetValue("Area", typeof(double));
            MassByHeight = (double)info.GetValue("MassByHeight", typeof(double));
            ConcByHeight = (double)info.GetValue("ConcByHeight", typeof(double));
            MassByArea = (double)info.GetValue("MassByArea", typeof(double));
            ConcByArea = (double)info.GetValue("ConcByArea", typeof(double));
            Flag = (string)info.GetValue("Flag", typeof(string));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Base data goes in first, matching the base(info, ctxt) call the serialization
            // constructor makes before reading these keys.
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("RepNo", RepNo);
            sInfo.AddValue("AnalysisStartTime", AnalysisStartTime);
            sInfo.AddValue("AnalysisEndTime", AnalysisEndTime);
            sInfo.AddValue("PeakId", PeakId);
            sInfo.AddValue("ActualHeight", ActualHeight);
            sInfo.AddValue("Height", Height);
            sInfo.AddValue("ActualArea", ActualArea);
            sInfo.AddValue("Area", Area);
            sInfo.AddValue("MassByHeight", MassByHeight);
            sInfo.AddValue("ConcByHeight", ConcByHeight);
            sInfo.AddValue("MassByArea", MassByArea);
            sInfo.AddValue("ConcByArea", ConcByArea);
            sInfo.AddValue("Flag", Flag);
        }

        /*-------------------------------------------------------
         *  Replicate result response or calc conc by results measure at peak mode(height|area)
         *-------------------------------------------------------*/
        public double GetResponse(MeasurePeakBy mode)
        {
            // Only MeasurePeakBy.Area selects Area; every other mode falls through to Height.
            if (mode == MeasurePeakBy.Area)
                return this.Area;
            else
                return this.Height;
        }
        public double GetCalcConc(MeasurePeakBy mode)
        {
            // Same choice as GetResponse, but on the concentrations: Area gives ConcByArea and any
            // other mode gives ConcByHeight.
            if (mode == MeasurePeakBy.Area)
                return this.ConcByArea;
            else
                return this.ConcByHeight;
        }
    }
}
