/*
 * Holds the peak-marking settings for one channel as an RSTSection whose section name is built
 * from the zero-based channel index. Each property setter stores a new value and raises
 * OnPropertyChanged only when the value differs from the stored one. Values enter an instance in
 * four ways: Initialize writes defaults, CopyFrom copies another instance, the serialization
 * constructor reads named entries gated by the stored data version, and ExchangeData moves a
 * listed subset of properties to or from the RST section by name. GetObjectData writes the entry
 * names that the serialization constructor reads, so the two must change together.
 */
using System;
using System.Runtime.Serialization;


namespace RSTReader
{
    /// <summary>
    /// Persisted values are the named entries that GetObjectData writes and that the
    /// (SerializationInfo, StreamingContext) constructor reads back. A new field has to be added to
    /// both methods to survive a round trip.
    /// </summary>
    [Serializable]
    public class RSTMethodPeakSettings : RSTSection
    {
        #region Private Members
        /// <summary>
        /// Zero-based channel index. GetSectionName adds one when it builds the section name. The
        /// parameterless constructor leaves it at -1.
        /// </summary>
        private int							m_nChannelIndex;
        private MeasurePeakBy				m_nMeasurePeak;
        private AdvancedBaselineOptions		m_nAdvancedBaseline;
		/// <summary>
		/// When deserializing, this is assigned only if the stored data version is at least
		/// DATA_VER_20141007.
		/// </summary>
		private int							m_nSyncPeakStartTollerence;
        private Smoothing					m_nSmoothing;
        private int							m_nMovingAverageSmoothingPoints;
        private int							m_nSavitskyGolaySmoothingPoints;
		private int							m_nSmoothingIterations;
        private bool						m_bCarryOverCorrectionToAllSamples;
		/// <summary>
		/// When deserializing, this is assigned only if the stored data version is at least
		/// DATA_VER_20231107.
		/// </summary>
		private bool						m_bDisplaySampleNames;
		/// <summary>
		/// The double-valued settings are compared with != in their setters.
		/// </summary>
		private double                      m_riseSlopCountPerSec;
		private double                      m_fallSlopCountPerSec;
		private double                      m_riseDuration;
		private double                      m_fallDuration;
		private int                         m_nIgnoreSYNCPeaksForTime;
		private int                         m_noisePeakToPeak;
		private int                         m_peakStartMinimum;
		private int                         m_peakMaxWindowStart;
		private int                         m_peakMaxWindowEnd;
		private bool                        m_enableReturnToBaseline;
		private int                         m_returnToBaselinePCT;
		private bool                        m_enableReturnToNoise;
		private int                         m_returnToNoiseMultiplier;
		private bool                        m_enableD1V;
		private int                         m_minimumReturnToBaseline;
		private int                         m_cutoffCounterForEndOfPeak;
		private double                      m_minimumPeakHeight;
		private double                      m_minimumPeakWidth;
		private double                      m_baselineValue;

        #endregion


        #region Public Properties

        /// <summary>
        /// Every property below follows the same pattern: return the field, and on set write the
        /// field and raise OnPropertyChanged with the property's own name, but only when the new
        /// value differs. Initialize sets this property to true.
        /// </summary>
        public bool EnableReturnToBaseline
        {
            get { return m_enableReturnToBaseline; }
            set
            {
                // CopyFrom, the serialization constructor and the reading branch of ExchangeData
                // all assign through setters like this one. Because of this check, only values
                // that actually change raise a notification, and assigning the same value twice
                // raises nothing.
                if (m_enableReturnToBaseline != value)
                {
                    m_enableReturnToBaseline = value;
                    OnPropertyChanged("EnableReturnToBaseline");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 99. ExchangeData moves it under its property name.
        /// </summary>
        public int ReturnToBaselinePCT
        {
            get { return m_returnToBaselinePCT; }
            set
            {
                if (m_returnToBaselinePCT != value)
                {
                    m_returnToBaselinePCT = value;
                    OnPropertyChanged("ReturnToBaselinePCT");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to true. It appears in CopyFrom and serialization but not in the
        /// ExchangeData name list.
        /// </summary>
        public bool EnableReturnToNoise
        {
            get { return m_enableReturnToNoise; }
            set
            {
                if (m_enableReturnToNoise != value)
                {
                    m_enableReturnToNoise = value;
                    OnPropertyChanged("EnableReturnToNoise");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 15. Like EnableReturnToNoise, it is not in the ExchangeData name
        /// list.
        /// </summary>
        public int ReturnToNoiseMultiplier
        {
            get { return m_returnToNoiseMultiplier; }
            set
            {
                if (m_returnToNoiseMultiplier != value)
                {
                    m_returnToNoiseMultiplier = value;
                    OnPropertyChanged("ReturnToNoiseMultiplier");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to true.
        /// </summary>
        public bool EnableD1V
        {
            get { return m_enableD1V; }
            set
            {
                if (m_enableD1V != value)
                {
                    m_enableD1V = value;
                    OnPropertyChanged("EnableD1V");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 90.
        /// </summary>
        public int MinimumReturnToBaseline
        {
            get { return m_minimumReturnToBaseline; }
            set
            {
                if (m_minimumReturnToBaseline != value)
                {
                    m_minimumReturnToBaseline = value;
                    OnPropertyChanged("MinimumReturnToBaseline");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 4.
        /// </summary>
        public int CutoffCounterForEndOfPeak
        {
            get { return m_cutoffCounterForEndOfPeak; }
            set
            {
                if (m_cutoffCounterForEndOfPeak != value)
                {
                    m_cutoffCounterForEndOfPeak = value;
                    OnPropertyChanged("CutoffCounterForEndOfPeak");
                }
            }
        }

        #region PrivateParams

        /// <summary>
        /// ExchangeData stores this as a string under the key "AdvancedBaselineOption", not under
        /// the property name, and converts it with the Enums helpers. Initialize sets
        /// SyncPeakStartAsBaseline.
        /// </summary>
        public AdvancedBaselineOptions AdvancedBaseline
        {
            get { return m_nAdvancedBaseline; }
            set
            {
                if (m_nAdvancedBaseline != value)
                {
                    m_nAdvancedBaseline = value;
                    OnPropertyChanged("AdvancedBaseline");
                }
            }
        }

        #endregion

        #region CommandLine

        /// <summary>
        /// The setter only changes the index. SectionName keeps its old text until
        /// UpdateSectionName is called with the new index.
        /// </summary>
        public int ChannelIndex
        {
            get { return m_nChannelIndex; }
            set
            {
                if (m_nChannelIndex != value)
                {
                    m_nChannelIndex = value;
                    OnPropertyChanged("ChannelIndex");
                }
            }
        }

        /// <summary>
        /// ExchangeData stores this as a string under the key "MeasurePeakBy". Initialize sets
        /// Height.
        /// </summary>
        public MeasurePeakBy MeasurePeak
        {
            get { return m_nMeasurePeak; }
            set
            {
                if (m_nMeasurePeak != value)
                {
                    m_nMeasurePeak = value;
                    OnPropertyChanged("MeasurePeak");
                }
            }
        }

        #endregion

        #region Smoothing

		#region Version 3

		/// <summary>
		/// Initialize sets this to 5. Serialized data older than DATA_VER_20141007 has no entry for
		/// it, so the serialization constructor skips the read in that case.
		/// </summary>
		public int SyncPeakStartTollerence
		{
			get { return m_nSyncPeakStartTollerence; }
			set
			{
				if (m_nSyncPeakStartTollerence != value)
				{
					m_nSyncPeakStartTollerence = value;
					OnPropertyChanged("SyncPeakStartTollerence");
				}
			}
		}

		#endregion

		/// <summary>
		/// The property has the same name as its enum type. ExchangeData stores it as a string
		/// under the key "Smoothing". Initialize sets MovingAverage.
		/// </summary>
		public Smoothing Smoothing
        {
            get { return m_nSmoothing; }
            set
            {
                if (m_nSmoothing != value)
                {
                    m_nSmoothing = value;
                    OnPropertyChanged("Smoothing");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 5.
        /// </summary>
        public int MovingAverageSmoothingPoints
        {
            get { return m_nMovingAverageSmoothingPoints; }
            set
            {
                if (m_nMovingAverageSmoothingPoints != value)
                {
                    m_nMovingAverageSmoothingPoints = value;
                    OnPropertyChanged("MovingAverageSmoothingPoints");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 5.
        /// </summary>
        public int SavitskyGolaySmoothingPoints
        {
            get { return m_nSavitskyGolaySmoothingPoints; }
            set
            {
                if (m_nSavitskyGolaySmoothingPoints != value)
                {
                    m_nSavitskyGolaySmoothingPoints = value;
                    OnPropertyChanged("SavitskyGolaySmoothingPoints");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 1.
        /// </summary>
        public int SmoothingIterations
        {
            get { return m_nSmoothingIterations; }
            set
            {
                if (m_nSmoothingIterations != value)
                {
                    m_nSmoothingIterations = value;
                    OnPropertyChanged("SmoothingIterations");
                }
            }
        }

        #endregion

        #region Peak Output Parameters

        /// <summary>
        /// Initialize sets this to false.
        /// </summary>
        public bool CarryOverCorrectionToAllSamples
        {
            get { return m_bCarryOverCorrectionToAllSamples; }
            set
            {
                if (m_bCarryOverCorrectionToAllSamples != value)
                {
                    m_bCarryOverCorrectionToAllSamples = value;
                    OnPropertyChanged("CarryOverCorrectionToAllSamples");
                }
            }
        }

        #endregion

        /// <summary>
        /// Initialize sets this to false. The serialization constructor reads it only from data at
        /// version DATA_VER_20231107 or later.
        /// </summary>
        public bool DisplaySampleNames
        {
            get { return m_bDisplaySampleNames; }
            set
            {
                if (m_bDisplaySampleNames != value)
                {
                    m_bDisplaySampleNames = value;
                    OnPropertyChanged("DisplaySampleNames");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 100. Because the setter uses != on a double, assigning NaN
        /// always raises a notification, since NaN never equals itself.
        /// </summary>
        public double RiseSlopCountPerSec
        {
            get { return m_riseSlopCountPerSec; }
            set
            {
                if (m_riseSlopCountPerSec != value)
                {
                    m_riseSlopCountPerSec = value;
                    OnPropertyChanged("RiseSlopCountPerSec");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 200. This value travels through CopyFrom and serialization only;
        /// ExchangeData does not list it.
        /// </summary>
        public double FallSlopCountPerSec
        {
            get { return m_fallSlopCountPerSec; }
            set
            {
                if (m_fallSlopCountPerSec != value)
                {
                    m_fallSlopCountPerSec = value;
                    OnPropertyChanged("FallSlopCountPerSec");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 5.
        /// </summary>
        public double RiseDuration
        {
            get { return m_riseDuration; }
            set
            {
                if (m_riseDuration != value)
                {
                    m_riseDuration = value;
                    OnPropertyChanged("RiseDuration");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 3. ExchangeData does not list it.
        /// </summary>
        public double FallDuration
        {
            get { return m_fallDuration; }
            set
            {
                if (m_fallDuration != value)
                {
                    m_fallDuration = value;
                    OnPropertyChanged("FallDuration");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 60.
        /// </summary>
        public int IgnoreSYNCPeaksForTime
        {
            get { return m_nIgnoreSYNCPeaksForTime; }
            set
            {
                if (m_nIgnoreSYNCPeaksForTime != value)
                {
                    m_nIgnoreSYNCPeaksForTime = value;
                    OnPropertyChanged("IgnoreSYNCPeaksForTime");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 1.
        /// </summary>
        public int NoisePeakToPeak
        {
            get { return m_noisePeakToPeak; }
            set
            {
                if (m_noisePeakToPeak != value)
                {
                    m_noisePeakToPeak = value;
                    OnPropertyChanged("NoisePeakToPeak");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 5. ExchangeData does not list it.
        /// </summary>
        public int PeakStartMinimum
        {
            get { return m_peakStartMinimum; }
            set
            {
                if (m_peakStartMinimum != value)
                {
                    m_peakStartMinimum = value;
                    OnPropertyChanged("PeakStartMinimum");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 10, and PeakMaxWindowEnd to 90. Neither is in the ExchangeData
        /// name list.
        /// </summary>
        public int PeakMaxWindowStart
        {
            get { return m_peakMaxWindowStart; }
            set
            {
                if (m_peakMaxWindowStart != value)
                {
                    m_peakMaxWindowStart = value;
                    OnPropertyChanged("PeakMaxWindowStart");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 90.
        /// </summary>
        public int PeakMaxWindowEnd
        {
            get { return m_peakMaxWindowEnd; }
            set
            {
                if (m_peakMaxWindowEnd != value)
                {
                    m_peakMaxWindowEnd = value;
                    OnPropertyChanged("PeakMaxWindowEnd");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 250.
        /// </summary>
        public double MinimumPeakHeight
        {
            get { return m_minimumPeakHeight; }
            set
            {
                if (m_minimumPeakHeight != value)
                {
                    m_minimumPeakHeight = value;
                    OnPropertyChanged("MinimumPeakHeight");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 40.
        /// </summary>
        public double MinimumPeakWidth
        {
            get { return m_minimumPeakWidth; }
            set
            {
                if (m_minimumPeakWidth != value)
                {
                    m_minimumPeakWidth = value;
                    OnPropertyChanged("MinimumPeakWidth");
                }
            }
        }

        /// <summary>
        /// Initialize sets this to 0. ExchangeData does not list it.
        /// </summary>
        public double BaselineValue
        {
            get { return m_baselineValue; }
            set
            {
                if (m_baselineValue != value)
                {
                    m_baselineValue = value;
                    OnPropertyChanged("BaselineValue");
                }
            }
        }

        #endregion
        #region Constructors
        /// <summary>
        /// Sets the channel index to -1 and does not call Initialize itself, so the other settings
        /// keep whatever the fields hold after construction.
        /// </summary>
        public RSTMethodPeakSettings()
        {
            m_nChannelIndex = -1;
        }

        /// <summary>
        /// The section name is computed from channelIndex before the body runs, because the base
        /// constructor argument is evaluated first. Initialize runs last, so it sees the index
        /// already stored.
        /// </summary>
        public RSTMethodPeakSettings(int channelIndex) : base(GetSectionName(channelIndex))
        {
            m_nChannelIndex = channelIndex;
            Initialize();
        }

        /// <summary>
        /// Recomputes only SectionName from the index passed in and leaves ChannelIndex unchanged.
        /// Passing ChannelIndex keeps the two in step.
        /// </summary>
        public void UpdateSectionName(int channelIndex)
        {
            SectionName = GetSectionName(channelIndex);
        }

        /// <summary>
        /// The stored index is zero-based and the name shows it plus one. For example, channelIndex
        /// 0 gives "[Method.Channel_1.PeakMarking]" and channelIndex 2 gives
        /// "[Method.Channel_3.PeakMarking]". An index of -1 gives "Channel_0".
        /// </summary>
        public static string GetSectionName(int channelIndex)
        {
            return "[Method.Channel_" + (channelIndex + 1).ToString() + ".PeakMarking]";
        }
        /// <summary>
        /// Calls the parameterless base constructor, so no section name is derived from the
        /// source's channel. CopyFrom copies ChannelIndex but does not touch SectionName, so
        /// UpdateSectionName(ChannelIndex) is how to give the copy a channel-based name. A null
        /// source throws NullReferenceException on the first property read in CopyFrom.
        /// </summary>
        public RSTMethodPeakSettings(RSTMethodPeakSettings copyFrom) : base()
        {
            CopyFrom(copyFrom);
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Copies every setting property by property through the setters, so listeners are notified
        /// only for values that differ between the two instances. SectionName and any state held by
        /// the base class are not copied here. Copying an instance onto itself changes nothing and
        /// raises no notifications.
        /// </summary>
        public void CopyFrom(RSTMethodPeakSettings copyFrom)
        {
            this.ChannelIndex                   = copyFrom.ChannelIndex;
            this.MeasurePeak                    = copyFrom.MeasurePeak;
            this.AdvancedBaseline               = copyFrom.AdvancedBaseline;
            this.RiseSlopCountPerSec            = copyFrom.RiseSlopCountPerSec;
            this.FallSlopCountPerSec            = copyFrom.FallSlopCountPerSec;
            this.RiseDuration                   = copyFrom.RiseDuration;
            this.FallDuration                   = copyFrom.FallDuration;
            this.NoisePeakToPeak                = copyFrom.NoisePeakToPeak;
            this.PeakStartMinimum               = copyFrom.PeakStartMinimum;
            this.PeakMaxWindowStart             = copyFrom.PeakMaxWindowStart;
            this.PeakMaxWindowEnd               = copyFrom.PeakMaxWindowEnd;
            this.EnableReturnToBaseline         = copyFrom.EnableReturnToBaseline;
            this.ReturnToBaselinePCT            = copyFrom.ReturnToBaselinePCT;
            this.EnableReturnToNoise            = copyFrom.EnableReturnToNoise;
            this.ReturnToNoiseMultiplier        = copyFrom.ReturnToNoiseMultiplier;
            this.EnableD1V                      = copyFrom.EnableD1V;
            this.MinimumReturnToBaseline        = copyFrom.MinimumReturnToBaseline;
            this.CutoffCounterForEndOfPeak      = copyFrom.CutoffCounterForEndOfPeak;
            this.MinimumPeakHeight              = copyFrom.MinimumPeakHeight;
            this.MinimumPeakWidth               = copyFrom.MinimumPeakWidth;
            this.IgnoreSYNCPeaksForTime         = copyFrom.IgnoreSYNCPeaksForTime;
            this.BaselineValue                  = copyFrom.BaselineValue;
            this.SyncPeakStartTollerence		= copyFrom.SyncPeakStartTollerence;



            ChannelIndex = copyFrom.ChannelIndex;
            // Each setter touches only its own field, so the order of these assignments has no
            // effect on the result.
            Smoothing = copyFrom.Smoothing;
			MovingAverageSmoothingPoints = copyFrom.MovingAverageSmoothingPoints;
			SavitskyGolaySmoothingPoints = copyFrom.SavitskyGolaySmoothingPoints;
			SmoothingIterations = copyFrom.SmoothingIterations;
			CarryOverCorrectionToAllSamples = copyFrom.CarryOverCorrectionToAllSamples;
			DisplaySampleNames = copyFrom.DisplaySampleNames;
        }

        /// <summary>
        /// Restores the default settings. The first group is written straight to the fields, so
        /// those assignments raise no property-change notifications even when the value changes.
        /// ChannelIndex is not reset here.
        /// </summary>
        public override void Initialize()
        {
            m_riseSlopCountPerSec               = 100;
            m_fallSlopCountPerSec               = 200;
            m_riseDuration                      = 5;
            m_fallDuration                      = 3;
            m_noisePeakToPeak                   = 1;
            m_peakStartMinimum                  = 5;
            m_peakMaxWindowStart                = 10;
            m_peakMaxWindowEnd                  = 90;
            m_enableReturnToBaseline            = true;
            m_returnToBaselinePCT               = 99;
            m_enableReturnToNoise               = true;
            m_returnToNoiseMultiplier           = 15;
            m_enableD1V                         = true;
            m_minimumReturnToBaseline           = 90;
            m_cutoffCounterForEndOfPeak         = 4;
            m_minimumPeakHeight                 = 250;
            m_minimumPeakWidth                  = 40;
            m_baselineValue                     = 0;
            m_nAdvancedBaseline                 = AdvancedBaselineOptions.SyncPeakStartAsBaseline;
            m_nMeasurePeak                      = MeasurePeakBy.Height;
            m_nIgnoreSYNCPeaksForTime           = 60;

			// From here on the defaults go through the property setters. Each of these raises
			// OnPropertyChanged when the current value differs from the default.
			SyncPeakStartTollerence             = 5;

            Smoothing                           = Smoothing.MovingAverage;
            MovingAverageSmoothingPoints        = 5;
            SavitskyGolaySmoothingPoints        = 5;
			SmoothingIterations                 = 1;
            CarryOverCorrectionToAllSamples     = false;
			DisplaySampleNames                  = false;
        }

        #endregion

        #region ISerialiser

        /// <summary>
        /// Rebuilds an instance from the named entries that GetObjectData wrote. The entries are
        /// looked up by name, so reading them in a different order than they were written does not
        /// matter. The base constructor runs first, which is why VersionNumberRead is already
        /// available for the version checks below.
        /// </summary>
        public RSTMethodPeakSettings(SerializationInfo info, StreamingContext ctxt) : base (info, ctxt)
        {
            ChannelIndex = (int)info.GetValue("ChannelIndex", typeof(int));
            MeasurePeak = (MeasurePeakBy)info.GetValue("MeasurePeak", typeof(MeasurePeakBy));
            AdvancedBaseline = (AdvancedBaselineOptions)info.GetValue("AdvancedBaseline", typeof(AdvancedBaselineOptions));
            RiseSlopCountPerSec = (double)info.GetValue("RiseSlopCountPerSec", typeof(double));
            FallSlopCountPerSec = (double)info.GetValue("FallSlopCountPerSec", typeof(double));
            RiseDuration = (double)info.GetValue("RiseDuration", typeof(double));
            FallDuration = (double)info.GetValue("FallDuration", typeof(double));
            NoisePeakToPeak = (int)info.GetValue("NoisePeakToPeak", typeof(int));
            PeakStartMinimum = (int)info.GetValue("PeakStartMinimum", typeof(int));
            PeakMaxWindowStart = (int)info.GetValue("PeakMaxWindowStart", typeof(int));
            PeakMaxWindowEnd = (int)info.GetValue("PeakMaxWindowEnd", typeof(int));
            EnableReturnToBaseline = (bool)info.GetValue("EnableReturnToBaseline", typeof(bool));
            ReturnToBaselinePCT = (int)info.GetValue("ReturnToBaselinePCT", typeof(int));
            EnableReturnToNoise = (bool)info.GetValue("EnableReturnToNoise", typeof(bool));
            ReturnToNoiseMultiplier = (int)info.GetValue("ReturnToNoiseMultiplier", typeof(int));
            EnableD1V = (bool)info.GetValue("EnableD1V", typeof(bool));
            MinimumReturnToBaseline = (int)info.GetValue("MinimumReturnToBaseline", typeof(int));
            CutoffCounterForEndOfPeak = (int)info.GetValue("CutoffCounterForEndOfPeak", typeof(int));
            MinimumPeakHeight = (double)info.GetValue("MinimumPeakHeight", typeof(double));
            MinimumPeakWidth = (double)info.GetValue("MinimumPeakWidth", typeof(double));
            IgnoreSYNCPeaksForTime = (int)info.GetValue("IgnoreSYNCPeaksForTime", typeof(int));
            BaselineValue = (double)info.GetValue("BaselineValue", typeof(double));

			// SerializationInfo.GetValue throws SerializationException when the named entry is
			// absent. Data written before this version lacks the entry, so the read is skipped and
			// the field is left as it stands after the base constructor.
			if (VersionNumberRead >= DATA_VER_20141007)
			{
				SyncPeakStartTollerence = (int)info.GetValue("SyncPeakStartTollerence", typeof(int));
			}

			// These five entries are read unconditionally, so every stored version this
			// constructor accepts must contain them.
			Smoothing = (Smoothing)info.GetValue("Smoothing", typeof(Smoothing));
			MovingAverageSmoothingPoints = (int)info.GetValue("MovingAverageSmoothingPoints", typeof(int));
			SavitskyGolaySmoothingPoints = (int)info.GetValue("SavitskyGolaySmoothingPoints", typeof(int));
			SmoothingIterations = (int)info.GetValue("SmoothingIterations", typeof(int));
			CarryOverCorrectionToAllSamples = (bool)info.GetValue("CarryOverCorrectionToAllSamples", typeof(bool));

			// DisplaySampleNames exists only in data from this version on. Older data leaves the
			// field as it stands after the base constructor.
			if (VersionNumberRead >= DATA_VER_20231107)
			{
				DisplaySampleNames = (bool)info.GetValue("DisplaySampleNames", typeof(bool));
			}
        }

        /// <summary>
        /// Lets the base class write its entries first, then adds one entry per setting under the
        /// property name. Both version-gated entries are always written, so newly saved data always
        /// passes the checks in the serialization constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);

            sInfo.AddValue("ChannelIndex", ChannelIndex);
            sInfo.AddValue("MeasurePeak", MeasurePeak);
            sInfo.AddValue("AdvancedBaseline", AdvancedBaseline);
            sInfo.AddValue("RiseSlopCountPerSec", RiseSlopCountPerSec);
            sInfo.AddValue("FallSlopCountPerSec", FallSlopCountPerSec);
            sInfo.AddValue("RiseDuration", RiseDuration);
            sInfo.AddValue("FallDuration", FallDuration);
            sInfo.AddValue("NoisePeakToPeak", NoisePeakToPeak);
            sInfo.AddValue("PeakStartMinimum", PeakStartMinimum);
            sInfo.AddValue("PeakMaxWindowStart", PeakMaxWindowStart);
            sInfo.AddValue("PeakMaxWindowEnd", PeakMaxWindowEnd);
            sInfo.AddValue("EnableReturnToBaseline", EnableReturnToBaseline);
            sInfo.AddValue("ReturnToBaselinePCT", ReturnToBaselinePCT);
            sInfo.AddValue("EnableReturnToNoise", EnableReturnToNoise);
            sInfo.AddValue("ReturnToNoiseMultiplier", ReturnToNoiseMultiplier);
            sInfo.AddValue("EnableD1V", EnableD1V);
            sInfo.AddValue("MinimumReturnToBaseline", MinimumReturnToBaseline);
            sInfo.AddValue("CutoffCounterForEndOfPeak", CutoffCounterForEndOfPeak);
            sInfo.AddValue("MinimumPeakHeight", MinimumPeakHeight);
            sInfo.AddValue("MinimumPeakWidth", MinimumPeakWidth);
            sInfo.AddValue("IgnoreSYNCPeaksForTime", IgnoreSYNCPeaksForTime);
            sInfo.AddValue("BaselineValue", BaselineValue);
            sInfo.AddValue("SyncPeakStartTollerence", SyncPeakStartTollerence);

            sInfo.AddValue("Smoothing", Smoothing);
			sInfo.AddValue("MovingAverageSmoothingPoints", MovingAverageSmoothingPoints);
			sInfo.AddValue("SavitskyGolaySmoothingPoints", SavitskyGolaySmoothingPoints);
			sInfo.AddValue("SmoothingIterations", SmoothingIterations);
			sInfo.AddValue("CarryOverCorrectionToAllSamples", CarryOverCorrectionToAllSamples);
			sInfo.AddValue("DisplaySampleNames", DisplaySampleNames);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Holds no resources of its own. Both the disposing and finalizer paths are passed on to
        /// the base implementation.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
            }

            base.Dispose(Disposing);
        }

        

        #endregion

        #region IDataExchange Implementation

        /// <summary>
        /// The base exchange runs first. Each following call moves one property by name in the
        /// given direction, and the names match this class's property names exactly. Only the
        /// properties listed here take this path, so a new setting is not exchanged unless its name
        /// is added. The three enum-valued settings are converted to and from strings separately
        /// below.
        /// </summary>
        public override void ExchangeData(ExchangeDirection direction)
        {
			base.ExchangeData(direction);

			ExchangeData(direction, "SyncPeakStartTollerence");

			ExchangeData(direction, "MovingAverageSmoothingPoints");
			ExchangeData(direction, "SavitskyGolaySmoothingPoints");
			ExchangeData(direction, "SmoothingIterations");
			ExchangeData(direction, "CarryOverCorrectionToAllSamples");
			ExchangeData(direction, "DisplaySampleNames");
			ExchangeData(direction, "RiseSlopCountPerSec");
			ExchangeData(direction, "RiseDuration");
			ExchangeData(direction, "IgnoreSYNCPeaksForTime");
			ExchangeData(direction, "NoisePeakToPeak");
			ExchangeData(direction, "MinimumPeakHeight");
			ExchangeData(direction, "MinimumPeakWidth");
			ExchangeData(direction, "EnableReturnToBaseline");
			ExchangeData(direction, "ReturnToBaselinePCT");
			ExchangeData(direction, "EnableD1V");
			ExchangeData(direction, "MinimumReturnToBaseline");
			ExchangeData(direction, "CutoffCounterForEndOfPeak");

			// When writing, each enum is turned into text with Enums.ToString and stored with
			// SetValue. Two of the keys differ from the property names: AdvancedBaseline uses
			// "AdvancedBaselineOption" and MeasurePeak uses "MeasurePeakBy".
			if (direction == ExchangeDirection.ToRST)
            {
                string s = Enums.ToString(AdvancedBaseline);
                SetValue("AdvancedBaselineOption", (object)s);

                s = Enums.ToString(MeasurePeak);
                SetValue("MeasurePeakBy", (object)s);

                s = Enums.ToString(Smoothing);
                SetValue("Smoothing", (object)s);
            }
            else
            {
                // Each stored string is read back under the same key used for writing and parsed
                // with the matching Enums converter. The result is assigned through the setter, so
                // a notification follows only when the parsed value differs from the current one.
                string s = "";
                s = (string)GetValue("AdvancedBaselineOption", typeof(string));
                AdvancedBaseline = Enums.ToAdvancedBaselineOptions(s);

                s = (string)GetValue("MeasurePeakBy", typeof(string));
                MeasurePeak = Enums.ToMeasurePeakBy(s);

                s = (string)GetValue("Smoothing", typeof(string));
                Smoothing = Enums.ToSmoothing(s);
            }
        }

        #endregion
    }
}
