/*
 * Holds one channel's raw signal: sample values appended in order, the peaks found on them, and
 * two baseline values. An instance is built either from a channel index, which first resets every
 * field through Initialize, or by copying another instance. Its fields are saved and restored as
 * named serialization entries. Disposal clears both lists only when called explicitly, not from
 * the finalizer.
 */
using CommonUtils;
using PeakIntegrater;
using System;
using System.Collections.Generic;

namespace TALRARIO.Model
{
    [Serializable]
    public class RawChannelSignalData : OIC3700Data
    {
        #region variables
        private int m_channelIndex;
        private List<double> m_yValues = new List<double>();
        private List<PeakInfo> m_peakInfos = new List<PeakInfo>();

        private double m_baseLineOffset = 0.0;
        private double m_tempBaselineValue = 0.0;
        #endregion

        #region Properties
        public int ChannelIndex { get => m_channelIndex; set => m_channelIndex = value; }
        public List<double> YValues { get => m_yValues; set => m_yValues = value; }
        public List<PeakInfo> PeakInfos { get => m_peakInfos; set => m_peakInfos = value; }
        public double BaseLineOffset { get => m_baseLineOffset; set => m_baseLineOffset = value; }
        public double TempBaselineValue { get => m_tempBaselineValue; set => m_tempBaselineValue = value; }
        #endregion

        #region Constructors/Destructors..etc

        //소멸자
        ~RawChannelSignalData()
        {
            Dispose(false);
        }

        #region 생성자
        /// <summary>
        /// 기본 생성자
        /// </summary>
        public RawChannelSignalData(int channelIndex)
        {
            // Initialize sets the channel index to -1, so it has to run before the assignment
            // below; in the other order the given index would be overwritten.
            Initialize();

            m_channelIndex = channelIndex;
        }
        /// <summary>
        /// 복사 생성자
        /// </summary>
        public RawChannelSignalData(RawChannelSignalData src)
        {
            // The lists already exist from the field initializers, so CopyFrom can clear and
            // refill them. A null source throws as soon as its channel index is read.
            CopyFrom(src);
        }
        #endregion

        #region Initialize
        public override void Initialize()
        {
            m_channelIndex = -1;
            
            m_yValues.Clear();
            m_peakInfos.Clear();

            m_baseLineOffset = 0.0;
            m_tempBaselineValue = 0.0;
        }
        #endregion

        #region CopyFrom
        public void CopyFrom(RawChannelSignalData src)
        {            
            m_channelIndex = src.m_channelIndex;

            // Baseline values are copied, so a copy keeps the source's offset.
            m_baseLineOffset = src.m_baseLineOffset;
            m_tempBaselineValue = src.m_tempBaselineValue;

            // Clearing first makes CopyFrom replace the current contents rather than append to
            // them when it is called on an instance that already holds data.
            m_yValues.Clear();
            m_peakInfos.Clear();

            foreach (var yValue in src.m_yValues)
            {
                m_yValues.Add(yValue);
            }


            // Peak entries are added exactly as the source holds them; no new PeakInfo objects are
            // constructed here.
            foreach (var peakInfo in src.m_peakInfos)
            {
                m_peakInfos.Add(peakInfo);
            }
        }
        #endregion

        #region Serialize
        /// <summary>
        /// 역직렬화 생성자
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public RawChannelSignalData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {
            // Entries are matched by name, and names that match no case are skipped. A name that
            // is absent from the stream leaves its field as it was before this loop, which for the
            // lists means the empty list from the field initializer.
            System.Runtime.Serialization.SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Runtime.Serialization.SerializationEntry entry = enumerator.Current;

                switch (entry.Name)
                {
                    case "ChannelIndex":
                        this.ChannelIndex = (int)entry.Value;
                        break;

                    case "YValues":
                        this.YValues = (List<double>)entry.Value;
                        break;

                    case "PeakInfos":
                        this.PeakInfos = (List<PeakInfo>)entry.Value;
                        break;

                    case "BaseLineOffset":
                        this.BaseLineOffset = (double)entry.Value;
                        break;

                    case "TempBaselineValue":
                        this.TempBaselineValue = (double)entry.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// 직렬화
        /// </summary>
        /// <param name="sInfo"></param>
        /// <param name="SC"></param>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo sInfo, System.Runtime.Serialization.StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("ChannelIndex", this.ChannelIndex);
            sInfo.AddValue("YValues", this.YValues);
            sInfo.AddValue("PeakInfos", this.PeakInfos);
            sInfo.AddValue("BaseLineOffset", this.BaseLineOffset);
            sInfo.AddValue("TempBaselineValue", this.TempBaselineValue);
        }

        #endregion

        public int AddData(double yValue)
        {
            m_yValues.Add(yValue);

            // Returns the position of the new sample. With three samples stored, adding a fourth
            // returns 3.
            return m_yValues.Count - 1;
        }

        public void Clear()
        {
            // Only the samples are removed; the peak list and both baseline values are kept.
            m_yValues.Clear();
        }


        #region CommonApi
        /// <summary>
        /// Free managed resources
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool Disposing)
        {
            if (IsDisposed == false)
            {
                // The lists are cleared only on an explicit dispose, because from the finalizer
                // they may already be awaiting collection. base.Dispose runs in either case.
                if (Disposing == true)
                {
                    if (m_yValues != null)
                    {
                        m_yValues.Clear();
                    }

                    if (m_peakInfos != null)
                    {
                        m_peakInfos.Clear();
                    }
                }
            }

            base.Dispose(Disposing);
        }
        #endregion

        #endregion Constructors/Destructors..etc
    }
}
