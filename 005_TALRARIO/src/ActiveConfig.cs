/*
 * Holds the running instrument configuration as one ACA3700Config and gives callers read access to
 * it: channel list, cycle, load and inject times, needle depth, and per-channel method values
 * forwarded to the config. Data enters either through SetData, which copies into the held object
 * and raises OnActiveConfigChanged, or through LoadFromFile, which replaces the object with the
 * file's content or defaults. Initialize checks the instrument database folders, then calls an
 * overridable debug-log hook, with Initializing set while it runs.
 */
using System;
using System.Collections.Generic;
using FileDbHandler;
using SyviRix;
using RSTReader;

namespace TALRARIO
{
    public class ActiveConfig
    {
        #region Data Members
        private ACA3700Config m_ConfigData = new ACA3700Config();

        /// <summary>
        /// Static although exposed through an instance property, so the flag is shared by every
        /// ActiveConfig and starts true before any Initialize call.
        /// </summary>
        static private bool m_bInitializing = true;
        #endregion Data Members

        #region Event declarations
        public event _OnActiveConfigChanged OnActiveConfigChanged;
        #endregion Event declarations

        #region Properties
        public ACA3700Config ConfigData
        {
            get
            {
                return m_ConfigData;
            }
            set
            {
                m_ConfigData = value;
            }
        }

        public bool Initializing
        {
            get
            {
                return m_bInitializing;
            }
            set
            {
                m_bInitializing = value;
            }
        }
        #endregion Properties

        /// <summary>
        /// Protected, so instances come only from subclasses.
        /// </summary>
        protected ActiveConfig()
        {
        }

        /// <summary>
        /// Copies into the existing object instead of replacing it, so code already holding
        /// ConfigData sees the new values; the event then gets a null sender and that same object.
        /// Returns true in every case.
        /// </summary>
        public bool SetData(ACA3700Config configData)
        {
            m_ConfigData.CopyFrom(configData);
            if (OnActiveConfigChanged != null)
            {
                OnActiveConfigChanged(null, m_ConfigData);
            }

            return true;
        }
        
        protected bool LoadFromFile(string filePath)
        {
            return LoadFromFile(filePath, ref m_ConfigData);
        }

        /// <summary>
        /// A failed load, an empty data list or a null first entry falls back to a new default
        /// config, and the method returns true in every case. Unlike SetData, this replaces the
        /// object the ref points to and raises no event.
        /// </summary>
        protected bool LoadFromFile(string filePath, ref ACA3700Config configData)
        {
            BinaryData binData = new BinaryData(filePath);
            string szError = string.Empty;
            bool result = true;

            if (false == binData.Load(ref szError))
            {
                result = false;
            }
            else if (binData.DataList.Count <= 0)
            {
                result = false;
            }
            else
            {
                configData = ((ACA3700Config)binData.DataList[0]);
            }

            if ((false == result) || (null == configData))
            {
                configData = new ACA3700Config();
            }

            //Fill channel Indices.
            for (int ch = 0; ch < configData.MethodChannels.Count; ++ch)
            {
                // Each channel's index is reset to its list position, so with three channels they
                // become 0, 1 and 2 whatever the file held.
                configData.MethodChannels[ch].ChannelIndex = ch;
            }
            
            return true;
        }
        
        /// <summary>
        /// Writes the whole held config through BinaryData and returns Save's result; the error
        /// text is not passed back.
        /// </summary>
        public bool SaveToFile(string filePath)
        {
            BinaryData binData = new BinaryData(filePath, m_ConfigData);
            string szError = string.Empty;

            return binData.Save(ref szError);
        }

        #region Initializing
        /// <summary>
        /// Folders are checked before the debug-log hook runs; a subclass that overrides Initialize
        /// gets none of these steps unless it calls the base.
        /// </summary>
        public virtual void Initialize()
        {
            Initializing = true;
            ValidateDirectory();
            InitializeDebugLogEnablbe();
            Initializing = false;
        }

        public virtual void InitializeDebugLogEnablbe()
        {

        }


        private void ValidateDirectory()
        {
            // Passes the instrument database folder, then its Config and Tray subfolders, to
            // GenUtil.ValidateDirectory.
            string instrumentDBpath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId);
            CommonUtils.GenUtil.ValidateDirectory(instrumentDBpath);
            CommonUtils.GenUtil.ValidateDirectory(instrumentDBpath + "\\Config\\");
            CommonUtils.GenUtil.ValidateDirectory(instrumentDBpath + "\\Tray\\");
        }
        #endregion Initializing

        #region Data Getter Methods
        public List<RSTMethodChannel> DetectorSettings
        {
            get
            {
                return m_ConfigData.MethodChannels;
            }
            set
            {
                m_ConfigData.MethodChannels = value;
            }
        }

        public int ActiveDetectorCount
        {
            get
            {
                return ConfigData.ActiveDetectorCount;
            }
        }

        public int TotalCycleTime
        {
            get
            {
                return GetTotalCycleTime();
            }
        }

        public int LoadTime
        {
            get
            {
                return GetLoadTime();
            }
        }

        /// <summary>
        /// The two maxima are taken independently, possibly from different channels: enabled
        /// channels with cycle durations 120 and 90 and load times 30 and 45 give 120 - 45 = 75.
        /// </summary>
        public int InjectTime
        {
            get
            {
                return TotalCycleTime - LoadTime;
            }
        }

        /// <summary>
        /// Indexes the list by the enum's integer value, so the list order must follow CupTypes and
        /// the value must lie within the list.
        /// </summary>
        public int GetNeedleDepth(CupTypes cupType)
        {
            return (ConfigData.SamplerSettings.CupTypesnDepthsConfigs[(int)cupType]).NeedleDepth;
        }

        /// <summary>
        /// Takes the largest CycleDuration among enabled channels; disabled channels are ignored,
        /// and with none enabled the result is 0.
        /// </summary>
        private int GetTotalCycleTime()
        {
            int time = 0;
            for (int i = 0; i < ConfigData.MethodChannels.Count; ++i)
            {
                if (ConfigData.MethodChannels[i].Enabled &&
                    ConfigData.MethodChannels[i].CartridgeSettings.CycleDuration > time)
                {
                    time = ConfigData.MethodChannels[i].CartridgeSettings.CycleDuration;
                }
            }

            return time;
        }

        /// <summary>
        /// Same scan as GetTotalCycleTime, but over each enabled channel's valve LoadTime.
        /// </summary>
        private int GetLoadTime()
        {
            int time = 0;
            for (int i = 0; i < ConfigData.MethodChannels.Count; ++i)
            {
                if (ConfigData.MethodChannels[i].Enabled &&
                    ConfigData.MethodChannels[i].ValveSettings.LoadTime > time)
                {
                    time = ConfigData.MethodChannels[i].ValveSettings.LoadTime;
                }
            }

            return time;
        }

        /// <summary>
        /// These getters pass the channel index unchanged to the held config.
        /// </summary>
        public MeasurePeakBy GetMeasurePeakBy(int channelIndex)
        {
            return ConfigData.GetMeasurePeakBy(channelIndex);
        }

        public string GetCalibrantUnit(int channelIndex)
        {
            return ConfigData.GetCalibrantUnit(channelIndex);
        }

        public string GetFinalUnit(int channelIndex)
        {
            return ConfigData.GetFinalUnit(channelIndex);
        }

        public double GetConversionFactor(int channelIndex)
        {
            return ConfigData.GetConversionFactor(channelIndex);
        }

        public CurveFitting GetCurveFitting(int channelIndex)
        {
            return ConfigData.GetCurveFitting(channelIndex);
        }

        public string GetMethodName(int channelIndex)
        {
            return ConfigData.GetMethodName(channelIndex);
        }

        public double GetStdConcentration(SampleType sampleType, int channelIndex)
        {
            return ConfigData.GetStdConcentration(sampleType, channelIndex);
        }

        public QualityControlRow GetQCRow(SampleType sampleType, int channelIndex)
        {
            return ConfigData.GetQCRow(sampleType, channelIndex);
        }

        public bool GetRecallLatestCalibration(int channelIndex)
        {
            return ConfigData.GetRecallLatestCalibration(channelIndex);
        }

        public bool IsValid(int channelIndex)
        {
            return ConfigData.IsValid(channelIndex);
        }
        #endregion Data Getter Methods
    }
}
