using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RSTReader;

namespace TALRARIO.Model.Results
{
    /// <summary>
    /// Run Level Result Container
    /// </summary>
    [Serializable]
    public class SequenceResult : CommonUtils.OIC3700Data
    {
        private string    m_strSequenceName;
        private DateTime  m_dtAnalysisStartTime;
        private DateTime  m_dtAnalysisEndTime;
        private int       m_nNumChannels;
        private List<SampleResult> m_lstSampleResults = new List<SampleResult>();
        /// <summary>
        /// Created in every constructor except the copy constructor, where it is copied or left
        /// null.
        /// </summary>
        LORROLIO3700RSTFile    m_rstData;

        /// <summary>
        /// Sequence Name Retriever / Modifier
        /// </summary>
        public string SequenceName
        {
            get
            {
                return m_strSequenceName;
            }
            set
            {
                m_strSequenceName = value;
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
        /// Number of Channels Retriever / Modifier
        /// </summary>
        public int NumChannels
        {
            get
            {
                return m_nNumChannels;
            }
            set
            {
                m_nNumChannels = value;
            }
        }
        /// <summary>
        /// Sample Results Container Retriever / Modifier
        /// </summary>
        public List<SampleResult> SampleResults
        {
            get
            {
                return m_lstSampleResults;
            }
            set
            {
                m_lstSampleResults = value;
            }
        }
        /// <summary>
        /// RST Data Retriever / Modifier
        /// </summary>
        public LORROLIO3700RSTFile RstData
        {
            get
            {
                return m_rstData;
            }
            set
            {
                this.m_rstData = value;
            }
        }

        /// <summary>
        /// Run Level Result Constructor
        /// </summary>
        public SequenceResult()
        {
            Initialize();
            // Initialize already sets NumChannels to 1. The RST file is created after Initialize,
            // so Initialize's ClearData is skipped on this first pass.
            NumChannels = 1;
            m_rstData = new LORROLIO3700RSTFile(1);
        }
        /// <summary>
        /// Parameterized Run Level Result Constructor
        /// </summary>
        /// <param name="numChannels"></param>
        public SequenceResult(int numChannels)
        {
            Initialize();
            NumChannels = numChannels;
            // The RST file is sized to the channel count given here. Changing NumChannels later
            // does not resize it.
            this.m_rstData = new LORROLIO3700RSTFile(numChannels);
        }
        /// <summary>
        /// Run Level Result Copy Constructor
        /// </summary>
        /// <param name="src"></param>
        public SequenceResult(SequenceResult src)
        {
            CopyFrom(src);
        }
        /// <summary>
        /// Initialize Run Level Result Class Members
        /// </summary>
        public override void Initialize()
        {
            this.NumChannels    = 1;
            SequenceName        = "";
            // Sets both times to the current time at construction, unlike SampleResult, which uses
            // the default DateTime.
            AnalysisStartTime   = DateTime.Now;
            AnalysisEndTime     = DateTime.Now;
            this.SampleResults.Clear();
            if (this.m_rstData != null)
            {
                this.m_rstData.ClearData();
            }
        }
        /// <summary>
        /// Copy from Source Run Level Result
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(SequenceResult src)
        {
            // SampleResults is not copied, so a copied run has an empty sample list.
            this.NumChannels = src.NumChannels;
            SequenceName    = src.SequenceName;
            AnalysisStartTime   = new DateTime(src.AnalysisStartTime.Ticks);
            AnalysisEndTime     = new DateTime(src.AnalysisEndTime.Ticks);
            if (src.RstData != null)
            {
                // Deep copy when there is a source file, otherwise null. Callers of RstData must
                // handle null.
                this.m_rstData = new LORROLIO3700RSTFile(src.RstData);
            }
            else
            {
                this.m_rstData = null;
            }
        }

        #region ISerializable interface implementation
        /// <summary>
        /// Serialization Constructor
        /// </summary>
        /// <param name="info">Serialization Information</param>
        /// <param name="ctxt">Streaming Context</param>
        public SequenceResult(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
            this.NumChannels    = (int)info.GetValue("NumChannels", typeof(int));
            SequenceName        = (string)info.GetValue("SequenceName", typeof(string));
            AnalysisStartTime   = (DateTime)info.GetValue("AnalysisStartTime", typeof(DateTime));
            AnalysisEndTime     = (DateTime)info.GetValue("AnalysisEndTime", typeof(DateTime));
            this.SampleResults  = (List<SampleResult>)info.GetValue("SampleResults", typeof(List<SampleResult>));
            // May come back null when the run was saved with no RST data, as CopyFrom allows.
            this.RstData        = (LORROLIO3700RSTFile)info.GetValue("RstData", typeof(LORROLIO3700RSTFile));
        }
        /// <summary>
        /// Serialize Object
        /// </summary>
        /// <param name="sInfo">Serialization Information</param>
        /// <param name="SC">Streaming Context</param>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("NumChannels", this.NumChannels);
            sInfo.AddValue("SequenceName", this.SequenceName);
            sInfo.AddValue("AnalysisStartTime", this.AnalysisStartTime);
            sInfo.AddValue("AnalysisEndTime", this.AnalysisEndTime);
            sInfo.AddValue("SampleResults", this.SampleResults);
            sInfo.AddValue("RstData", this.RstData);
        }
        #endregion ISerializable interface implementation
        /// <summary>
        /// Returns the Sample Result at the Given Sequence Row Index
        /// </summary>
        /// <param name="nSeqRowId">Sequence Row Index</param>
        /// <returns>Sample Result</returns>
        public SampleResult GetSampleResult(int nSeqRowId)
        {
            for (int a = 0; a < m_lstSampleResults.Count; a++)
            {
                // Returns the first row with this id, or null. Duplicate ids hide the later rows.
                if (m_lstSampleResults[a].SeqRowId == nSeqRowId)
                {
                    return m_lstSampleResults[a];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the Sample Result with the Given Sample Type
        /// </summary>
        /// <param name="splType">Sample Result to Search for</param>
        /// <returns>Sample Result</returns>
        public SampleResult GetSampleResult(SampleType splType)
        {
            for (int a = 0; a < m_lstSampleResults.Count; a++)
            {
                // Returns only the first sample of the given type, such as the first of several
                // standards, or null when there is none.
                if (m_lstSampleResults[a].SampleType == splType)
                {
                    return m_lstSampleResults[a];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the Sample Channel Result at the Given Sequence Row Index and Channel Index
        /// </summary>
        /// <param name="nSeqRowId">Sequence Row Index</param>
        /// <param name="nChannelIndex">Channel Index</param>
        /// <returns>Sample Channel Result</returns>
        public SampleChannelResult GetSampleChannelResult(int nSeqRowId, int nChannelIndex)
        {
            SampleResult sampleResult = GetSampleResult(nSeqRowId);
            if (sampleResult != null)
            {
                return sampleResult.GetSampleChannelResult(nChannelIndex);
            }
            return null;
        }
        /// <summary>
        /// Returns the Sample Channel Result with the Given Sample Type and Channel Index
        /// </summary>
        /// <param name="splType">Sample Type</param>
        /// <param name="nChannelIndex">Channel Index</param>
        /// <returns></returns>
        public SampleChannelResult GetSampleChannelResult(SampleType splType, int nChannelIndex)
        {
            SampleResult sampleResult = GetSampleResult(splType);
            if (sampleResult != null)
            {
                return sampleResult.GetSampleChannelResult(nChannelIndex);
            }
            return null;
        }
        /// <summary>
        /// Returns the Replicate Result at the Given Sequence Row Index, Channel Index and Replicate Number
        /// </summary>
        /// <param name="nSeqRowId">Sequence Row Index</param>
        /// <param name="nChannelIndex">Channel Index</param>
        /// <param name="nRepNo">Replicate Number</param>
        /// <returns>Replicate Result</returns>
        public ReplicateResult GetReplicateResult(int nSeqRowId, int nChannelIndex, int nRepNo)
        {
            SampleResult sampleResult = GetSampleResult(nSeqRowId);
            if (sampleResult != null)
            {
                return sampleResult.GetReplicateResult(nChannelIndex, nRepNo);
            }
            return null;
        }
        /// <summary>
        /// Add Sample Result to End of Sequence Result Container
        /// </summary>
        /// <param name="sampleResult">Sample Result to Add</param>
        public void AddSampleResult(SampleResult sampleResult)
        {
            // Stores the caller's object itself with no copy, unlike
            // SampleResult.AddSampleChannelResult. Dispose on this run then disposes that object.
            m_lstSampleResults.Add(sampleResult);
        }
        /// <summary>
        /// Add Sample Channel Result to Sample Result at the given Sequence Row Index
        /// </summary>
        /// <param name="seqRowIndex">Sequence Row Index</param>
        /// <param name="sampleChannelResult">Sample Channel Result to Add</param>
        public void AddSampleChannelResult(int seqRowIndex, SampleChannelResult sampleChannelResult)
        {
            SampleResult sampleResult = GetSampleResult(seqRowIndex);
            if (sampleResult != null)
            {
                // Does nothing silently when no sample has this row id.
                sampleResult.AddSampleChannelResult(sampleChannelResult);
            }
        }
        /// <summary>
        /// Add Replicate Result to Sample Channel Result with the Given Sequence Row Index, Channel Index
        /// </summary>
        /// <param name="seqRowId">Sequence Row Index</param>
        /// <param name="nChannelIndex">Channel Index</param>
        /// <param name="repResult">Replicate Result to Add</param>
        public void AddReplicateResult(int seqRowId, int nChannelIndex, ReplicateResult repResult)
        {
            SampleResult sampleResult = GetSampleResult(seqRowId);
            if (sampleResult != null)
            {
                // Does nothing silently when the row or the channel is missing.
                sampleResult.AddReplicateResult(nChannelIndex, repResult);
            }
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="Disposing">Disposing or Finalizing</param>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_lstSampleResults != null)
                    {
                        for (int a = 0; a < m_lstSampleResults.Count; a++)
                        {
                            if (m_lstSampleResults[a] != null)
                            {
                                // Each sample is owned by the run and disposed with it.
                                m_lstSampleResults[a].Dispose();
                            }
                        }
                        m_lstSampleResults.Clear();
                    }
                    if (m_rstData != null)
                    {
                        m_rstData.Dispose();
                        m_rstData = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }
    }
}
