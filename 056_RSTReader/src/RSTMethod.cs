/*
 * Gathers a whole method under the "[Method]" section: a list of channels, a list of chassis pump
 * settings, an auto dilutor and the sampler settings in MethodPrimary. Most operations, such as
 * Initialize, CopyFrom, ExchangeData, AppendSections, IsDirty and Dispose, do this section's own
 * work first and then pass the call to the children. On a read, the Channels and Chassises counts
 * taken from the section rebuild both lists before the children read their own data. On a write,
 * those counts are first set from the list sizes. The getters taking a channel index return a
 * fixed fallback when the index is outside the channel list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RSTReader
{
    /// <summary>
    /// The whole method of an instrument run: the method channels, the chassis pump settings, the
    /// auto dilutor and the sampler settings. It is the method part of an RST file and the base
    /// of the active configuration.
    /// </summary>
    [Serializable]
    public class RSTMethod : RSTSection
    {
        /// <summary>
        /// Numbers of channels and chassis built by the default constructor; a read replaces both
        /// lists with as many items as the counts in the section give.
        /// </summary>
        public const int DefaultChannelCount = 6;
        public const int DefaultChassisCount = 3;

        private string m_strMethodName;
        private int m_nChannels;
        private int m_nChassises;
        /// <summary>
        /// Both lists are created by field initializers, so they exist in every constructor,
        /// including the deserialization one, before anything replaces them.
        /// </summary>
        private List<RSTMethodChannel> m_lstMethodChannels = new List<RSTMethodChannel>();
        private List<RSTMethodChannelPumpSettings> m_lstMethodChassises = new List<RSTMethodChannelPumpSettings>();
        private RSTMethodAutoDilutor m_methodAutoDilutor;
        private MethodPrimary m_primary;

        public string MethodName { get { return m_strMethodName; } set { m_strMethodName = value; } }
        // Number of channel sections in the file; kept equal to MethodChannels.Count when written.
        public int Channels { get { return m_nChannels; } set { m_nChannels = value; } }
        public int Chassises { get { return m_nChassises; } set { m_nChassises = value; } }
        public List<RSTMethodChannel> MethodChannels { get { return m_lstMethodChannels; } set { m_lstMethodChannels = value; } }
        public List<RSTMethodChannelPumpSettings> MethodChassises { get { return m_lstMethodChassises; } set { m_lstMethodChassises = value; } }
        public RSTMethodAutoDilutor MethodAutoDilutor { get { return m_methodAutoDilutor; } set { m_methodAutoDilutor = value; } }
        public MethodPrimary Primary { get { return m_primary; } set { m_primary = value; } }

        // Number of enabled channels.
        public int ActiveDetectorCount
        {
            get
            {
                // Counts by walking the list at each call: with six channels of which three are
                // enabled, the result is 3.
                int count = 0;
                foreach (RSTMethodChannel channel in m_lstMethodChannels)
                {
                    if (channel.Enabled)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Reports dirty when this section or any child is dirty. Setting true marks only this
        /// section, which is enough for the getter to return true; setting false also clears every
        /// child.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                // The dilutor and primary are read without a null check, so both must be set; the
                // constructors set them directly or from the stream.
                if (base.IsDirty || m_methodAutoDilutor.IsDirty || m_primary.IsDirty)
                {
                    return true;
                }
                foreach (RSTMethodChannel channel in m_lstMethodChannels)
                {
                    if (channel.IsDirty) return true;
                }
                foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises)
                {
                    if (chassis.IsDirty) return true;
                }
                return false;
            }
            set
            {
                base.IsDirty = value;
                if (!value)
                {
                    m_methodAutoDilutor.IsDirty = false;
                    m_primary.IsDirty = false;
                    foreach (RSTMethodChannel channel in m_lstMethodChannels) channel.IsDirty = false;
                    foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises) chassis.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// The dilutor and primary are created before Initialize so it can reset them. The default
        /// items are added after Initialize, so they are not passed through Initialize here.
        /// </summary>
        public RSTMethod()
            : base("[Method]")
        {
            m_methodAutoDilutor = new RSTMethodAutoDilutor();
            m_primary = new MethodPrimary();
            Initialize();
            CreateDefaultItems();
        }

        /// <summary>
        /// Builds the defaults first, then CopyFrom replaces the default channel and chassis lists
        /// with copies of the source's items.
        /// </summary>
        public RSTMethod(RSTMethod src)
            : this()
        {
            CopyFrom(src);
        }

        /// <summary>
        /// Channels and Chassises are not stored in the stream; ExchangeData sets them from the
        /// list sizes before it writes them.
        /// </summary>
        public RSTMethod(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            MethodName = info.GetString("MethodName");
            MethodChannels = (List<RSTMethodChannel>)info.GetValue("MethodChannels", typeof(List<RSTMethodChannel>));
            MethodChassises = (List<RSTMethodChannelPumpSettings>)info.GetValue("MethodChassises", typeof(List<RSTMethodChannelPumpSettings>));
            MethodAutoDilutor = (RSTMethodAutoDilutor)info.GetValue("MethodAutoDilutor", typeof(RSTMethodAutoDilutor));
            Primary = (MethodPrimary)info.GetValue("Primary", typeof(MethodPrimary));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("MethodName", MethodName);
            sInfo.AddValue("MethodChannels", MethodChannels);
            sInfo.AddValue("MethodChassises", MethodChassises);
            sInfo.AddValue("MethodAutoDilutor", MethodAutoDilutor);
            sInfo.AddValue("Primary", Primary);
        }

        /// <summary>
        /// Resets the name and both counts and reinitializes each child in place; the list lengths
        /// stay as they were. The null checks let this run when a child has not been created.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            m_strMethodName = "";
            m_nChannels = 0;
            m_nChassises = 0;
            if (m_methodAutoDilutor != null)
            {
                m_methodAutoDilutor.Initialize();
            }
            if (m_primary != null)
            {
                m_primary.Initialize();
            }
            foreach (RSTMethodChannel channel in m_lstMethodChannels)
            {
                channel.Initialize();
            }
            foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises)
            {
                chassis.Initialize();
            }
        }

        // Copies every item; the channel and chassis lists are rebuilt from the source.
        public void CopyFrom(RSTMethod src)
        {
            base.CopyFrom(src);
            MethodName = src.MethodName;
            // Each source item is rebuilt with its copy constructor, so the two methods share no
            // channel or chassis objects. The counts are not copied; a write recomputes them.
            m_lstMethodChannels.Clear();
            foreach (RSTMethodChannel channel in src.MethodChannels)
            {
                m_lstMethodChannels.Add(new RSTMethodChannel(channel));
            }
            m_lstMethodChassises.Clear();
            foreach (RSTMethodChannelPumpSettings chassis in src.MethodChassises)
            {
                m_lstMethodChassises.Add(new RSTMethodChannelPumpSettings(chassis));
            }
            // The dilutor and primary are copied into the existing objects rather than replaced.
            MethodAutoDilutor.CopyFrom(src.MethodAutoDilutor);
            Primary.CopyFrom(src.Primary);
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            if (direction == ExchangeDirection.ToRST)
            {
                // Setting the counts before the field exchange makes the written section match the
                // lists: four channels in the list give "Channels" a value of 4.
                Channels = m_lstMethodChannels.Count;
                Chassises = m_lstMethodChassises.Count;
            }
            ExchangeData(direction, "MethodName");
            // On a read, these two fields load the counts that decide how many items the loops
            // below create.
            ExchangeData(direction, "Channels");
            ExchangeData(direction, "Chassises");

            if (direction == ExchangeDirection.FromRST)
            {
                // The counts read from the file decide how many items are read.
                m_lstMethodChannels.Clear();
                for (int i = 0; i < Channels; i++)
                {
                    // Channel i is built with its index and given the section name for that index.
                    // It gets this method's own section list as its data source, because
                    // SetDataSource here does not reach the channels.
                    RSTMethodChannel channel = new RSTMethodChannel(i);
                    channel.UpdateSectionName(i);
                    channel.SetDataSource(DataSource);
                    m_lstMethodChannels.Add(channel);
                }
                m_lstMethodChassises.Clear();
                for (int i = 0; i < Chassises; i++)
                {
                    // Each chassis gets its index and the same section list the method reads from.
                    RSTMethodChannelPumpSettings chassis = new RSTMethodChannelPumpSettings(i);
                    chassis.SetDataSource(DataSource);
                    m_lstMethodChassises.Add(chassis);
                }
            }

            // The children exchange only after the lists exist, so on a read each new item fills
            // itself from the section list it was just given.
            foreach (RSTMethodChannel channel in m_lstMethodChannels)
            {
                channel.ExchangeData(direction);
            }
            foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises)
            {
                chassis.ExchangeData(direction);
            }
            m_methodAutoDilutor.ExchangeData(direction);
            m_primary.ExchangeData(direction);
        }

        /// <summary>
        /// Passes the section list only to the dilutor and primary; channels and chassis receive it
        /// when a read rebuilds them in ExchangeData.
        /// </summary>
        public override void SetDataSource(List<RSTSection> sectionList)
        {
            base.SetDataSource(sectionList);
            m_methodAutoDilutor.SetDataSource(sectionList);
            m_primary.SetDataSource(sectionList);
        }

        /// <summary>
        /// Adds the sections in a fixed order: this one first, then the channels and chassis in
        /// list order, then the dilutor, and the primary last.
        /// </summary>
        public override void AppendSections(ref List<RSTSection> sections)
        {
            base.AppendSections(ref sections);
            foreach (RSTMethodChannel channel in m_lstMethodChannels)
            {
                channel.AppendSections(ref sections);
            }
            foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises)
            {
                chassis.AppendSections(ref sections);
            }
            m_methodAutoDilutor.AppendSections(ref sections);
            m_primary.AppendSections(ref sections);
        }

        #region Channel getters

        // The channel settings, or null when the index is out of range.
        public RSTMethodChannel GetRSTMethodChannel(int channelIndex)
        {
            // Every getter below goes through this check, so a negative index or one past the list
            // end gives that getter's fallback instead of throwing.
            if (channelIndex < 0 || channelIndex >= m_lstMethodChannels.Count)
            {
                return null;
            }
            return m_lstMethodChannels[channelIndex];
        }

        // True when the channel exists and is enabled.
        public bool IsValid(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            return channel != null && channel.Enabled;
        }

        public RSTMethodPeakSettings GetPeakSettings(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            return (channel != null) ? channel.MethodPeakSettings : null;
        }

        public MeasurePeakBy GetMeasurePeakBy(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            // For an existing channel, the peak settings are read without a null check; a missing
            // channel gives Height.
            return (channel != null) ? channel.MethodPeakSettings.MeasurePeak : MeasurePeakBy.Height;
        }

        public string GetCalibrantUnit(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            return (channel != null) ? channel.MethodCalibration.CalibrantUnits : "";
        }

        public string GetFinalUnit(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            // A missing channel gives an empty unit, the same fallback as the calibrant unit.
            return (channel != null) ? channel.MethodCalibration.FinalUnits : "";
        }

        public double GetConversionFactor(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            // A missing channel gives a factor of 1.0.
            return (channel != null) ? channel.MethodCalibration.ConversionFactor : 1.0;
        }

        public CurveFitting GetCurveFitting(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            return (channel != null) ? channel.MethodCalibration.CurveFittingMethod : CurveFitting.FirstOrder;
        }

        public bool GetRecallLatestCalibration(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            // The && stops at a missing channel, so false is returned without touching the
            // calibration.
            return (channel != null) && channel.MethodCalibration.RecallLatestCalibration;
        }

        public string GetMethodName(int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            // Unlike the unit getters, a missing channel gives null rather than an empty string.
            return (channel != null) ? channel.MethodName : null;
        }

        public QualityControlRow GetQCRow(SampleType sampleType, int channelIndex)
        {
            RSTMethodChannel channel = GetRSTMethodChannel(channelIndex);
            return (channel != null) ? channel.GetQualityControlRow(sampleType) : null;
        }

        // Target concentration of the standard in the channel's quality control table, or 0.
        public double GetStdConcentration(SampleType sampleType, int channelIndex)
        {
            // Also gives 0 when the channel exists but GetQCRow finds no row for that sample type.
            QualityControlRow row = GetQCRow(sampleType, channelIndex);
            return (row != null) ? row.TargetConcentration : 0;
        }

        #endregion

        /// <summary>
        /// Adds to the lists without clearing them, so it expects both to be empty; channel i and
        /// chassis i are given index i.
        /// </summary>
        private void CreateDefaultItems()
        {
            for (int i = 0; i < DefaultChannelCount; i++)
            {
                m_lstMethodChannels.Add(new RSTMethodChannel(i));
            }
            for (int i = 0; i < DefaultChassisCount; i++)
            {
                m_lstMethodChassises.Add(new RSTMethodChannelPumpSettings(i));
            }
        }

        /// <summary>
        /// Children are disposed only on the first call with Disposing true; the base Dispose runs
        /// in every case.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed && Disposing)
            {
                foreach (RSTMethodChannel channel in m_lstMethodChannels) channel.Dispose();
                foreach (RSTMethodChannelPumpSettings chassis in m_lstMethodChassises) chassis.Dispose();
                m_methodAutoDilutor.Dispose();
                m_primary.Dispose();
            }
            base.Dispose(Disposing);
        }
    }
}
