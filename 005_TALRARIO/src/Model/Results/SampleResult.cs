using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TALRARIO.Model.Sequence;
using RSTReader;

namespace TALRARIO.Model.Results
{
    /// <summary>
    /// Sample Result Data Container.
    /// </summary>
    [Serializable]
    public class SampleResult : CommonUtils.OIC3700Data
    {
        /// <summary>
        /// Default type before Initialize runs and whenever a sequence row is assigned, since
        /// OnSequenceRowChanged copies the type from that row.
        /// </summary>
        private RSTReader.SampleType    m_sampleType;
        private string                  m_splName;
        private int                     m_nSeqRowId;
        private DateTime                m_dtAnalysisStartTime;
        private DateTime                m_dtAnalysisEndTime;
        private int                     m_nNumReps;
        /// <summary>
        /// Created at declaration so Initialize can call SequenceRow.Initialize without a null
        /// check. This field is not written by GetObjectData, so a deserialized result keeps the
        /// new default row.
        /// </summary>
        private SequenceRow             m_sequenceRow = new SequenceRow();
        private List<SampleChannelResult> m_sampleChannelResults = new List<SampleChannelResult>();
        
        /// <summary>
        /// Sample Type Retriever / Modifier
        /// </summary>
        public SampleType SampleType
        {
            get
            {
                return m_sampleType;
            }
            set
            {
                m_sampleType = value;
            }
        }
        /// <summary>
        /// Sample Name Retriever / Modifier
        /// </summary>
        public string SplName
        {
            get
            {
                return m_splName;
            }
            set
            {
                m_splName = value;
            }
        }
        /// <summary>
        /// Sequence Index Retriever / Modifier
        /// </summary>
        public int SeqRowId
        {
            get
            {
                return m_nSeqRowId;
            }
            set
            {
                m_nSeqRowId = value;
            }
        }
        /// <summary>
        /// Analysis Start Time Retriever / Modifier
        /// </summary>
        public DateTime AnalysisStartTime
        {
            get
            {
                return m_dtAnalysisStartTime;
            }
            set
            {
                m_dtAnalysisStartTime = value;
            }
        }
        /// <summary>
        /// Analysis End Time Retriever / Modifier
        /// </summary>
        public DateTime AnalysisEndTime
        {
            get
            {
                return m_dtAnalysisEndTime;
            }
            set
            {
                m_dtAnalysisEndTime = value;
            }
        }
        /// <summary>
        /// Number of Replicates Retriever / Modifier
        /// </summary>
        public int NumReps 
        { 
            get
            {
                return m_nNumReps;
            }
            set
            {
                m_nNumReps = value;
            }
        }
        /// <summary>
        /// Associated Sequence Row
        /// </summary>
        public SequenceRow SequenceRow
        {
            get
            {
                return m_sequenceRow;
            }
            set
            {
                m_sequenceRow = value;
                // Assigning a row overwrites SampleType, SplName, SeqRowId and NumReps with the
                // row's values, so set this before any of those when they should differ from the
                // row.
                OnSequenceRowChanged();
            }
        }
        /// <summary>
        /// Sample Channel Results Container Retriever / Modifier
        /// One for each sample channel
        /// </summary>
        public List<SampleChannelResult> SampleChannelResults
        {
            get
            {
                return this.m_sampleChannelResults;
            }
            set
            {
                // Takes the caller's list by reference with no copy, and a null list here makes
                // the lookup and add helpers throw.
                this.m_sampleChannelResults = value;
            }
        }
        /// <summary>
        /// Sample Result Constructor
        /// </summary>
        public SampleResult()
        {
            Initialize();
        }
        /// <summary>
        /// Sample Result Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public SampleResult(SampleResult src)
        {
            // The field initialisers run before this call, so CopyFrom always starts from empty
            // collections.
            CopyFrom(src);
        }
        /// <summary>
        /// Initialize Class Members
        /// </summary>
        public override void Initialize()
        {
            SampleType   = SampleType.SPL;
            SplName      = "";
            SeqRowId     = 0;
            AnalysisStartTime   = new DateTime();
            AnalysisEndTime     = new DateTime();
            NumReps = 0;
            this.SequenceRow.Initialize();
            this.SampleChannelResults.Clear();
        }
        /// <summary>
        /// Copy from Source Sample Result
        /// </summary>
        /// <param name="src">Source Sample Result to Copy</param>
        public void CopyFrom(SampleResult src)
        {
            SampleType  = src.SampleType;
            SplName     = src.SplName;
            SeqRowId    = src.SeqRowId;
            // Rebuilds each time from ticks, so the copy has Kind Unspecified even when the source
            // was Local or Utc.
            AnalysisStartTime   = new DateTime(src.AnalysisStartTime.Ticks);
            AnalysisEndTime     = new DateTime(src.AnalysisEndTime.Ticks);
            NumReps = src.NumReps;
            // Channel results are deep-copied one by one, so the copy shares no channel objects
            // with the source. SequenceRow is not copied and stays the default row.
            this.SampleChannelResults.Clear();
            foreach(SampleChannelResult scr in src.SampleChannelResults)
            {
                this.SampleChannelResults.Add(new SampleChannelResult(scr));
            }
        }

        #region ISerializable interface implementation
        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="ctxt">Streaming Context</param>
        public SampleResult(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            this.SampleType     = (SampleType)info.GetValue("SampleType", typeof(SampleType));
            this.SplName        = (string)info.GetValue("SplName", typeof(string));
            this.SeqRowId       = (int)info.GetValue("SeqRowId", typeof(int));
            this.AnalysisStartTime = (DateTime)info.GetValue("AnalysisStartTime", typeof(DateTime));
            this.AnalysisEndTime    = (DateTime)info.GetValue("AnalysisEndTime", typeof(DateTime));
            this.NumReps            = (int)info.GetValue("NumReps", typeof(int));  
            // Replaces the initialiser's list with the deserialized one. The SequenceRow field is
            // not restored here.
            this.SampleChannelResults = (List<SampleChannelResult>)info.GetValue("SampleChannelResults", typeof(List<SampleChannelResult>));
        }
        /// <summary>
        /// Serialize Object
        /// </summary>
        /// <param name="sInfo">Serialization Information</param>
        /// <param name="SC">Streaming Context</param>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("SampleType", this.SampleType);
            sInfo.AddValue("SplName", this.SplName);
            sInfo.AddValue("SeqRowId", this.SeqRowId);
            sInfo.AddValue("AnalysisStartTime", this.AnalysisStartTime);
            sInfo.AddValue("AnalysisEndTime", this.AnalysisEndTime);
            sInfo.AddValue("NumReps", this.NumReps);
            sInfo.AddValue("SampleChannelResults", this.SampleChannelResults);
        }
        #endregion ISerializable interface implementation
        /// <summary>
        /// On Sequence Row Changed
        /// </summary>
        private void OnSequenceRowChanged()
        {
            // Keeps the cached row fields matching the new row. A null row throws here.
            SampleType  = m_sequenceRow.SampleType;
            SplName     = m_sequenceRow.SampleName;
            SeqRowId    = m_sequenceRow.RowId;
            NumReps     = m_sequenceRow.NumReps;
        }
        /// <summary>
        /// Returns the Sample Channel Result at the given Channel Index
        /// </summary>
        /// <param name="nChannelIndex">Sample Channel Index</param>
        /// <returns>Sample Channel Result</returns>
        public SampleChannelResult GetSampleChannelResult(int nChannelIndex)
        {
            // Linear scan that returns the first match, so with duplicate channel indexes the
            // later entries are never found. Returns null when none match.
            for (int a = 0; a < m_sampleChannelResults.Count; a++)
            {
                if (m_sampleChannelResults[a].ChannelIndex == nChannelIndex)
                {
                    return m_sampleChannelResults[a];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the Replicate Result at the Given ChannelIndex and Replicate Number
        /// </summary>
        /// <param name="nChannelIndex">Sample Channel Index</param>
        /// <param name="nRepNo">Replicate Number</param>
        /// <returns>Replicate Result</returns>
        public ReplicateResult GetReplicateResult(int nChannelIndex, int nRepNo)
        {
            SampleChannelResult sampleChannelResult = GetSampleChannelResult(nChannelIndex);
            if (sampleChannelResult != null)
            {
                // Null when either the channel or the replicate is missing.
                return sampleChannelResult.GetReplicateResult(nRepNo);
            }
            return null;
        }
        /// <summary>
        /// Sample Result Destructor
        /// </summary>
        ~SampleResult()
        {
            Dispose(false);
        }
        /// <summary>
        /// Dispose of Sample Result
        /// </summary>
        /// <param name="Disposing">Disposing or finalizing?</param>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_sequenceRow != null)
                    {
                        // The row is owned by this result and disposed with it, so do not share
                        // one SequenceRow between results.
                        m_sequenceRow.Dispose();
                        m_sequenceRow = null;
                    }
                    if (m_sampleChannelResults != null)
                    {
                        for (int a = 0; a < m_sampleChannelResults.Count; a++)
                        {
                            if (m_sampleChannelResults[a] != null)
                            {
                                m_sampleChannelResults[a].Dispose();
                            }
                        }
                        m_sampleChannelResults.Clear();
                    }
                }
            }
            base.Dispose(Disposing);
        }
        /// <summary>
        /// Add Sample Channel Result to End of Sample Channel Results Container.
        /// </summary>
        /// <param name="sampleChannelResult">Sample Channel Result to Add</param>
        public void AddSampleChannelResult(SampleChannelResult sampleChannelResult)
        {
            // Stores a copy, so later changes to the caller's object do not reach this list, and
            // the caller keeps ownership of its original.
            m_sampleChannelResults.Add(new SampleChannelResult(sampleChannelResult));
        }
        /// <summary>
        /// Add Replicate Result to Sample Channel Result at Given Channel Index
        /// </summary>
        /// <param name="nChannelIndex">Sample Channel Index</param>
        /// <param name="repResult">Replicate Result to Add</param>
        public void AddReplicateResult(int nChannelIndex, ReplicateResult repResult)
        {
            SampleChannelResult sampleChannelResult = GetSampleChannelResult(nChannelIndex);
            if (sampleChannelResult != null)
            {
                // Does nothing silently when no channel has this index.
                sampleChannelResult.AddReplicateResult(repResult);
            }
        }
    }
}
