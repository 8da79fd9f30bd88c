/*
 * Holds one channel's method settings as an RST section that owns eight sub-sections, and passes
 * each whole-channel operation on to them. Initialise, exchange with the RST data, data source,
 * section listing, dirty flag and dispose each run first on this section through the base class
 * and then on each sub-section, in the fixed order that SubSections yields, skipping any that are
 * null. The channel index sets the section name of this section and of its sub-sections, so
 * changing it goes through UpdateSectionName. The constructors create the sub-sections before
 * Initialize runs; the serialization constructor takes them from the stream instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using CommonUtils;

namespace RSTReader
{
    /// <summary>
    /// Method settings of one channel: its name, detector type and polarity, and the cartridge,
    /// valve, heater, UV lamp, peak marking, quality control, calibration and auto dilution
    /// sections. Stored in a method file and in the method part of an RST file.
    /// </summary>
    [Serializable]
    public class ACA3700MethodData : RSTSection
    {
        #region Fields

        private int m_nChannelIndex;
        private bool m_bEnabled;
        private string m_strMethodName;
        private DetectorTypes m_eDetectorType;
        private SignalPolarity m_eSignalPolarity;

        /// <summary>
        /// CreateMembers creates these eight sections and SubSections lists them in the same order;
        /// a new section has to be added to both, or initialise, exchange, dirty tracking and
        /// dispose will pass it by.
        /// </summary>
        private RSTMethodChannelCartridgeSettings m_cartridgeSettings;
        private RSTMethodChannelValveSettings m_valveSettings;
        private RSTMethodChannelHeaterSettings m_heaterSettings;
        private RSTMethodChannelUVLampSettings m_uvLampSettings;
        private RSTMethodPeakSettings m_peakSettings;
        private RSTMethodQualityControl m_qualityControl;
        private RSTMethodCalibration m_calibration;
        private RSTMethodChannelAutoDilSettings m_autoDilSettings;

        #endregion

        #region Option lists

        /// <summary>
        /// Each option list returns the Enums array of the same kind as it stands.
        /// </summary>
        public static DropListOption[] SampleTypeOptions { get { return Enums.SampleTypeOptionsAll; } }
        public static DropListOption[] SampleTypeOptionsRunSampleTable { get { return Enums.SampleTypeOptionsRunSampleTable; } }
        public static DropListOption[] SampleTypeOptionsBuildSample { get { return Enums.SampleTypeOptionsBuildSample; } }
        public static DropListOption[] BuildMethodCalibrationTableSampleType { get { return Enums.SampleTypeForCalibrationTable; } }
        public static DropListOption[] QCSetActionOptions { get { return Enums.QCSetActionOptions; } }
        public static DropListOption[] CurveFittingOptions { get { return Enums.CurveFittingOptions; } }
        public static DropListOption[] MeasurePeakOptions { get { return Enums.MeasurePeakOptions; } }
        public static DropListOption[] AdvancedBaselineDropOptions { get { return Enums.AdvancedBaseline; } }

        /// <summary>
        /// Delegates the text-to-sample-type conversion to Enums.
        /// </summary>
        public static SampleType ToSampleType(string text)
        {
            return Enums.ToSampleType(text);
        }

        #endregion

        #region Properties

        /// <summary>
        /// These setters only store the value; they neither mark the channel dirty nor rename
        /// sections, so a new ChannelIndex set here leaves the section names as they were.
        /// </summary>
        public int ChannelIndex { get { return m_nChannelIndex; } set { m_nChannelIndex = value; } }
        public bool Enabled { get { return m_bEnabled; } set { m_bEnabled = value; } }
        public string MethodName { get { return m_strMethodName; } set { m_strMethodName = value; } }
        public DetectorTypes DetectorType { get { return m_eDetectorType; } set { m_eDetectorType = value; } }
        public SignalPolarity SignalPolarity { get { return m_eSignalPolarity; } set { m_eSignalPolarity = value; } }

        public RSTMethodChannelCartridgeSettings CartridgeSettings { get { return m_cartridgeSettings; } set { m_cartridgeSettings = value; } }
        public RSTMethodChannelValveSettings ValveSettings { get { return m_valveSettings; } set { m_valveSettings = value; } }
        public RSTMethodChannelHeaterSettings HeaterSettings { get { return m_heaterSettings; } set { m_heaterSettings = value; } }
        public RSTMethodChannelUVLampSettings UVLampSettings { get { return m_uvLampSettings; } set { m_uvLampSettings = value; } }
        public RSTMethodPeakSettings MethodPeakSettings { get { return m_peakSettings; } set { m_peakSettings = value; } }
        public RSTMethodQualityControl MethodQualityControl { get { return m_qualityControl; } set { m_qualityControl = value; } }
        public RSTMethodCalibration MethodCalibration { get { return m_calibration; } set { m_calibration = value; } }
        public RSTMethodChannelAutoDilSettings AutoDilSettings { get { return m_autoDilSettings; } set { m_autoDilSettings = value; } }

        /// <summary>
        /// Dirty when this channel or any of its sections changed; clearing it clears them all.
        /// </summary>
        public override bool IsDirty
        {
            // Returns at the first dirty flag found, checking this section's own flag before those
            // of the sub-sections.
            get
            {
                if (base.IsDirty)
                {
                    return true;
                }
                foreach (OIC3700Data section in SubSections())
                {
                    if (section.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
            // Setting true marks only this section's own flag; the sub-sections keep theirs.
            set
            {
                base.IsDirty = value;
                if (!value)
                {
                    foreach (OIC3700Data section in SubSections())
                    {
                        section.IsDirty = false;
                    }
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Uses channel 0, so the section name is "[Method.Channel_1]".
        /// </summary>
        public ACA3700MethodData()
            : this(0)
        {
        }

        public ACA3700MethodData(int channelIndex)
            : base(GetSectionName(channelIndex))
        {
            // CreateMembers must come before Initialize, which resets the sub-sections through
            // SubSections and would skip any that are still null.
            CreateMembers(channelIndex);
            Initialize();
            m_nChannelIndex = channelIndex;
        }

        /// <summary>
        /// Makes the members only: the derived copy constructor (RSTMethodChannel) copies the values once
        /// its own members exist, since CopyFrom calls the overridden UpdateSectionName.
        /// </summary>
        public ACA3700MethodData(ACA3700MethodData src)
            : base(src.SectionName)
        {
            CreateMembers(src.ChannelIndex);
            Initialize();
            m_nChannelIndex = src.ChannelIndex;
        }

        /// <summary>
        /// Values are read under the same keys that GetObjectData writes, so a key added to one
        /// must be added to the other. The sub-sections come from the stream, so CreateMembers and
        /// Initialize are not called here.
        /// </summary>
        public ACA3700MethodData(SerializationInfo info, StreamingContext ctxt)
            : base(info, ctxt)
        {
            ChannelIndex = info.GetInt32("ChannelIndex");
            Enabled = info.GetBoolean("Enabled");
            MethodName = info.GetString("MethodName");
            DetectorType = (DetectorTypes)info.GetValue("DetectorType", typeof(DetectorTypes));
            SignalPolarity = (SignalPolarity)info.GetValue("SignalPolarity", typeof(SignalPolarity));
            CartridgeSettings = (RSTMethodChannelCartridgeSettings)info.GetValue("CartridgeSettings", typeof(RSTMethodChannelCartridgeSettings));
            ValveSettings = (RSTMethodChannelValveSettings)info.GetValue("ValveSettings", typeof(RSTMethodChannelValveSettings));
            HeaterSettings = (RSTMethodChannelHeaterSettings)info.GetValue("HeaterSettings", typeof(RSTMethodChannelHeaterSettings));
            UVLampSettings = (RSTMethodChannelUVLampSettings)info.GetValue("UVLampSettings", typeof(RSTMethodChannelUVLampSettings));
            MethodPeakSettings = (RSTMethodPeakSettings)info.GetValue("MethodPeakSettings", typeof(RSTMethodPeakSettings));
            MethodQualityControl = (RSTMethodQualityControl)info.GetValue("MethodQualityControl", typeof(RSTMethodQualityControl));
            MethodCalibration = (RSTMethodCalibration)info.GetValue("MethodCalibration", typeof(RSTMethodCalibration));
            AutoDilSettings = (RSTMethodChannelAutoDilSettings)info.GetValue("AutoDilSettings", typeof(RSTMethodChannelAutoDilSettings));
        }

        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            // Base data is written first, then this channel's fields and sub-section objects, each
            // by key.
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("ChannelIndex", ChannelIndex);
            sInfo.AddValue("Enabled", Enabled);
            sInfo.AddValue("MethodName", MethodName);
            sInfo.AddValue("DetectorType", DetectorType);
            sInfo.AddValue("SignalPolarity", SignalPolarity);
            sInfo.AddValue("CartridgeSettings", CartridgeSettings);
            sInfo.AddValue("ValveSettings", ValveSettings);
            sInfo.AddValue("HeaterSettings", HeaterSettings);
            sInfo.AddValue("UVLampSettings", UVLampSettings);
            sInfo.AddValue("MethodPeakSettings", MethodPeakSettings);
            sInfo.AddValue("MethodQualityControl", MethodQualityControl);
            sInfo.AddValue("MethodCalibration", MethodCalibration);
            sInfo.AddValue("AutoDilSettings", AutoDilSettings);
        }

        #endregion

        #region Exported Members

        public static string GetSectionName(int channelIndex)
        {
            // The number in the name is one-based: channel index 0 gives "[Method.Channel_1]",
            // index 2 gives "[Method.Channel_3]".
            return "[Method.Channel_" + (channelIndex + 1).ToString() + "]";
        }

        /// <summary>
        /// Moves this channel and all its sections to another channel index.
        /// </summary>
        public virtual void UpdateSectionName(int channelIndex)
        {
            // Every sub-section is renamed with the same index so its section stays tied to this
            // channel; only the peak settings also have their ChannelIndex assigned here, before
            // their rename.
            ChannelIndex = channelIndex;
            SectionName = GetSectionName(channelIndex);
            CartridgeSettings.UpdateSectionName(channelIndex);
            ValveSettings.UpdateSectionName(channelIndex);
            HeaterSettings.UpdateSectionName(channelIndex);
            UVLampSettings.UpdateSectionName(channelIndex);
            MethodPeakSettings.ChannelIndex = channelIndex;
            MethodPeakSettings.UpdateSectionName(channelIndex);
            MethodQualityControl.UpdateSectionName(channelIndex);
            MethodCalibration.UpdateSectionName(channelIndex);
            AutoDilSettings.UpdateSectionName(channelIndex);
        }

        // The quality control row of the sample type, or null.
        public QualityControlRow GetQualityControlRow(SampleType sampleType)
        {
            // Delegates to the quality control section.
            return MethodQualityControl.GetQualityControlRow(sampleType);
        }

        /// <summary>
        /// Checks what the user entered; errorMsg names the first problem found.
        /// </summary>
        public bool Validate(out string errorMsg)
        {
            errorMsg = string.Empty;
            // A name that is null, empty or only spaces fails; for example "  " trims to length 0.
            if (string.IsNullOrEmpty(MethodName) || MethodName.Trim().Length == 0)
            {
                errorMsg = "the method name is empty.";
                return false;
            }
            // Checked only once the name passes; for example a factor of 0 fails and 0.5 passes.
            if (MethodCalibration.ConversionFactor <= 0)
            {
                errorMsg = "the conversion factor must be greater than 0.";
                return false;
            }
            return true;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Channel defaults: disabled, no name, photometric detector, normal polarity.
            m_bEnabled = false;
            m_strMethodName = "";
            m_eDetectorType = DetectorTypes.Photometric;
            m_eSignalPolarity = SignalPolarity.Normal;
            // Each sub-section resets itself too; the constructors call this after CreateMembers,
            // so all eight are present then.
            foreach (RSTSection section in SubSections())
            {
                section.Initialize();
            }
        }

        public void CopyFrom(ACA3700MethodData src)
        {
            // The base data and the plain values are copied directly.
            base.CopyFrom(src);
            ChannelIndex = src.ChannelIndex;
            Enabled = src.Enabled;
            MethodName = src.MethodName;
            DetectorType = src.DetectorType;
            SignalPolarity = src.SignalPolarity;
            // Each sub-section is built anew from the source's, so the copy and the source do not
            // hold the same section objects.
            CartridgeSettings = new RSTMethodChannelCartridgeSettings(src.CartridgeSettings);
            ValveSettings = new RSTMethodChannelValveSettings(src.ValveSettings);
            HeaterSettings = new RSTMethodChannelHeaterSettings(src.HeaterSettings);
            UVLampSettings = new RSTMethodChannelUVLampSettings(src.UVLampSettings);
            MethodPeakSettings = new RSTMethodPeakSettings(src.MethodPeakSettings);
            // Quality control is created from the index and then filled by CopyFrom, instead of
            // through a copy constructor.
            MethodQualityControl = new RSTMethodQualityControl(src.ChannelIndex);
            MethodQualityControl.CopyFrom(src.MethodQualityControl);
            MethodCalibration = new RSTMethodCalibration(src.MethodCalibration);
            AutoDilSettings = new RSTMethodChannelAutoDilSettings(src.AutoDilSettings);
            // The copy constructors of some sections do not carry the section name.
            UpdateSectionName(src.ChannelIndex);
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            ExchangeData(direction, "Enabled");
            ExchangeData(direction, "MethodName");
            // ToRST writes the detector type and polarity as text through Enums.ToString; the
            // other direction parses that text back into the enums.
            if (direction == ExchangeDirection.ToRST)
            {
                SetValue("DetectorType", (object)Enums.ToString(DetectorType));
                SetValue("SignalPolarity", (object)Enums.ToString(SignalPolarity));
            }
            else
            {
                // An empty or null value keeps the current setting instead of resetting it.
                string s = (string)GetValue("DetectorType", typeof(string));
                if (!string.IsNullOrEmpty(s))
                {
                    DetectorType = Enums.ToDetectorTypes(s);
                }
                s = (string)GetValue("SignalPolarity", typeof(string));
                if (!string.IsNullOrEmpty(s))
                {
                    SignalPolarity = Enums.ToSignalPolarity(s);
                }
            }

            // Sub-sections exchange after this section's own keys, in SubSections order.
            foreach (RSTSection section in SubSections())
            {
                section.ExchangeData(direction);
            }
        }

        public override void SetDataSource(List<RSTSection> sectionList)
        {
            // Every sub-section gets the same section list as this section.
            base.SetDataSource(sectionList);
            foreach (RSTSection section in SubSections())
            {
                section.SetDataSource(sectionList);
            }
        }

        public override void AppendSections(ref List<RSTSection> sections)
        {
            // This section goes into the list before its sub-sections, which follow in SubSections
            // order: cartridge, valve, heater, UV lamp, peak, quality control, calibration, auto
            // dilution.
            base.AppendSections(ref sections);
            foreach (RSTSection section in SubSections())
            {
                section.AppendSections(ref sections);
            }
        }

        #endregion

        #region Private Members

        private void CreateMembers(int channelIndex)
        {
            // Every section is created with the channel's index, so its section name follows this
            // channel from the start.
            m_cartridgeSettings = new RSTMethodChannelCartridgeSettings(channelIndex);
            m_valveSettings = new RSTMethodChannelValveSettings(channelIndex);
            m_heaterSettings = new RSTMethodChannelHeaterSettings(channelIndex);
            m_uvLampSettings = new RSTMethodChannelUVLampSettings(channelIndex);
            m_peakSettings = new RSTMethodPeakSettings(channelIndex);
            m_qualityControl = new RSTMethodQualityControl(channelIndex);
            m_calibration = new RSTMethodCalibration(channelIndex);
            m_autoDilSettings = new RSTMethodChannelAutoDilSettings(channelIndex);
        }

        // The sections held by this channel, skipping any not yet created.
        private IEnumerable<RSTSection> SubSections()
        {
            // This array's order sets the order of every loop over the sub-sections; the null
            // check lets those loops run when a section was never set, for example after
            // deserializing a null value.
            RSTSection[] sections = new RSTSection[] { m_cartridgeSettings, m_valveSettings, m_heaterSettings, m_uvLampSettings,
                m_peakSettings, m_qualityControl, m_calibration, m_autoDilSettings };
            foreach (RSTSection section in sections)
            {
                if (section != null)
                {
                    yield return section;
                }
            }
        }

        protected override void Dispose(bool Disposing)
        {
            // Sub-sections are disposed only on an explicit dispose that has not already run; the
            // base Dispose runs in every case.
            if (!IsDisposed && Disposing)
            {
                foreach (RSTSection section in SubSections())
                {
                    section.Dispose();
                }
            }
            base.Dispose(Disposing);
        }

        #endregion
    }
}
