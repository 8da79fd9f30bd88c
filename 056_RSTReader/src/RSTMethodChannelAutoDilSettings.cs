/*
 * Holds one method channel's auto dilution settings and carries them through the same paths as the
 * other method sections: defaults from Initialize, copying, .NET binary serialization, and the
 * named exchange in ExchangeData. Each of the six fields is handled by name in every path with no
 * special conversion. A new field therefore has to be added in five places: Initialize, CopyFrom,
 * GetObjectData, the serialization constructor and ExchangeData. The section name comes from the
 * zero-based channel index and changes only through UpdateSectionName.
 */
using System;
using System.Runtime.Serialization;

namespace RSTReader
{
    /// <summary>
    /// Auto dilution settings of one method channel: when an over range sample is diluted and
    /// rerun, and which check standard is inserted between the dilutions.
    /// </summary>
    [Serializable]
    public class RSTMethodChannelAutoDilSettings : RSTSection
    {
        private bool m_bEnableAutoDil;
        private bool m_bAutoCalcDilFactor;
        private double m_dOverRangeThreshold;
        private int m_nReRunFollowersPeakCount;
        private int m_nInsertCCVDilSmplCount;
        private string m_strInsertCCVType;

        public bool EnableAutoDil { get { return m_bEnableAutoDil; } set { m_bEnableAutoDil = value; } }
        public bool AutoCalcDilFactor { get { return m_bAutoCalcDilFactor; } set { m_bAutoCalcDilFactor = value; } }
        // Percent above the highest standard response that counts as over range.
        public double OverRangeThreshold { get { return m_dOverRangeThreshold; } set { m_dOverRangeThreshold = value; } }
        public int ReRunFollowersPeakCount { get { return m_nReRunFollowersPeakCount; } set { m_nReRunFollowersPeakCount = value; } }
        public int InsertCCVDilSmplCount { get { return m_nInsertCCVDilSmplCount; } set { m_nInsertCCVDilSmplCount = value; } }
        // Sample type name of the inserted check standard (CCV, CCVCCB, CCVCFB).
        public string InsertCCVType { get { return m_strInsertCCVType; } set { m_strInsertCCVType = value; } }

        /// <summary>
        /// Runs Initialize after naming the section, so auto dilution starts disabled.
        /// </summary>
        public RSTMethodChannelAutoDilSettings(int channelIndex)
            : base(GetSectionName(channelIndex))
        {
            Initialize();
        }

        /// <summary>
        /// Copies the source's section name and then every field through CopyFrom, without running
        /// Initialize.
        /// </summary>
        public RSTMethodChannelAutoDilSettings(RSTMethodChannelAutoDilSettings src)
            : base(src.SectionName)
        {
            CopyFrom(src);
        }

        public RSTMethodChannelAutoDilSettings(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            // Keys must match those written in GetObjectData; GetInt32 and GetDouble convert the
            // stored values to these types.
            EnableAutoDil = info.GetBoolean("EnableAutoDil");
            AutoCalcDilFactor = info.GetBoolean("AutoCalcDilFactor");
            OverRangeThreshold = info.GetDouble("OverRangeThreshold");
            ReRunFollowersPeakCount = info.GetInt32("ReRunFollowersPeakCount");
            InsertCCVDilSmplCount = info.GetInt32("InsertCCVDilSmplCount");
            InsertCCVType = info.GetString("InsertCCVType");
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("EnableAutoDil", EnableAutoDil);
            sInfo.AddValue("AutoCalcDilFactor", AutoCalcDilFactor);
            sInfo.AddValue("OverRangeThreshold", OverRangeThreshold);
            sInfo.AddValue("ReRunFollowersPeakCount", ReRunFollowersPeakCount);
            sInfo.AddValue("InsertCCVDilSmplCount", InsertCCVDilSmplCount);
            sInfo.AddValue("InsertCCVType", InsertCCVType);
        }

        public static string GetSectionName(int channelIndex)
        {
            // Channel index 0 gives [Method.Channel_1.AutoDil]; the one-based number matches the
            // calibration section of the same channel.
            return "[Method.Channel_" + (channelIndex + 1).ToString() + ".AutoDil]";
        }

        public void UpdateSectionName(int channelIndex)
        {
            // Renames the section after the channel's index changes; the other fields are
            // untouched.
            SectionName = GetSectionName(channelIndex);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_bEnableAutoDil = false;
            m_bAutoCalcDilFactor = false;
            // All counts and the threshold start at zero, and the check standard type is an empty
            // string rather than null.
            m_dOverRangeThreshold = 0;
            m_nReRunFollowersPeakCount = 0;
            m_nInsertCCVDilSmplCount = 0;
            m_strInsertCCVType = "";
        }

        public void CopyFrom(RSTMethodChannelAutoDilSettings src)
        {
            base.CopyFrom(src);
            EnableAutoDil = src.EnableAutoDil;
            AutoCalcDilFactor = src.AutoCalcDilFactor;
            OverRangeThreshold = src.OverRangeThreshold;
            ReRunFollowersPeakCount = src.ReRunFollowersPeakCount;
            InsertCCVDilSmplCount = src.InsertCCVDilSmplCount;
            InsertCCVType = src.InsertCCVType;
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            // Base data is exchanged first, then the six properties in a fixed order by name.
            ExchangeData(direction, "EnableAutoDil");
            ExchangeData(direction, "AutoCalcDilFactor");
            ExchangeData(direction, "OverRangeThreshold");
            ExchangeData(direction, "ReRunFollowersPeakCount");
            ExchangeData(direction, "InsertCCVDilSmplCount");
            ExchangeData(direction, "InsertCCVType");
        }
    }
}
