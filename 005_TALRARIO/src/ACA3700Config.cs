/*
 * Holds the serializable configuration of a 3700 instrument: an RSTMethod subclass that adds a
 * nested block of PC-side settings (debug log switch and path, port name, baud rate) and static
 * drop-list option arrays taken from Enums. Both classes follow one pattern. A default constructor
 * sets starting values, and a copy constructor or CopyFrom copies field by field after the base
 * copy. A SerializationInfo constructor reads back the keys GetObjectData writes, and Dispose
 * releases the nested settings before the base. The outer CopyFrom builds a new settings object
 * rather than sharing the source's one.
 */
using System.Runtime.Serialization;
using System;

using CommonUtils;
using RSTReader;

namespace TALRARIO
{
    [Serializable]
    public class ACA3700Config : RSTMethod
    {
        /// <summary>
        /// Nested settings object, stored inside the outer config and serialized there as a single
        /// value under the key PCSettings.
        /// </summary>
        [Serializable]
        public class PCSettingsConfig : OIC3700Data
        {
            private string m_strDebugLogPath;
            private bool m_bEnableDebugLog;
            private string m_strPortName;
            private int m_nBaudRate;

            #region Properties
            public bool EnableDebugLog
            {
                get
                {
                    return m_bEnableDebugLog;
                }

                set
                {
                    m_bEnableDebugLog = value;
                }
            }
            
            public string DebugLogPath
            {
                get
                {
                    return m_strDebugLogPath;
                }

                set
                {
                    m_strDebugLogPath = value;
                }
            }

            public string PortName
            {
                get
                {
                    return m_strPortName;
                }

                set
                {
                    m_strPortName = value;
                }
            }

            public int BaudRate
            {
                get
                {
                    return m_nBaudRate;
                }

                set
                {
                    m_nBaudRate = value;
                }
            }
            #endregion Properties

            #region Constructors, Destructor and Dispose Method
            /// <summary>
            /// Finalizer path: Dispose(false) runs only unmanaged cleanup, since referenced managed
            /// objects may already be finalized.
            /// </summary>
            ~PCSettingsConfig()
            {
                Dispose(false);
            }
            #endregion Constructors, Destructor and Dispose Method

            #region Constructors and CopyFrom methods

            /// <summary>
            /// These values are what every new ACA3700Config carries, and so what ActiveConfig
            /// falls back to when its config file cannot be read.
            /// </summary>
            public PCSettingsConfig()
            {
                EnableDebugLog = true;
                DebugLogPath = "3700_Debug.txt";
                PortName = "COM1";
                BaudRate = ModelConstants.BaudRate;
            }

            /// <summary>
            /// Runs the base default constructor, then copies every field; copyFrom must not be
            /// null, because CopyFrom reads its properties directly.
            /// </summary>
            public PCSettingsConfig(PCSettingsConfig copyFrom)
            {
                CopyFrom(copyFrom);
            }

            public void CopyFrom(PCSettingsConfig copyFrom)
            {
                // Inherited OIC3700Data state is copied first; the four settings below are a bool,
                // an int and immutable strings, so the two objects share nothing mutable of their
                // own afterwards.
                base.CopyFrom(copyFrom);

                this.EnableDebugLog = copyFrom.EnableDebugLog;
                this.DebugLogPath = copyFrom.DebugLogPath;
                this.PortName = copyFrom.PortName;
                this.BaudRate = copyFrom.BaudRate;
            }

            /// <summary>
            /// The base reads its values first; each key here must match the one GetObjectData
            /// writes, since GetValue throws when a key is absent from the stored data.
            /// </summary>
            public PCSettingsConfig(SerializationInfo info, StreamingContext ctxt)
                : base(info, ctxt)
            {
                EnableDebugLog = (bool)info.GetValue("EnableDebugLog", typeof(bool));
                // The path is stored under the key DebugLog, not DebugLogPath; renaming the key on
                // only one side breaks reading files saved before.
                DebugLogPath = (string)info.GetValue("DebugLog", typeof(string));
                this.PortName = (string)info.GetValue("PortName", typeof(string));
                this.BaudRate = (int)info.GetValue("BaudRate", typeof(int));
            }

            #region GetObjectData
            public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
            {
                base.GetObjectData(sInfo, SC);

                sInfo.AddValue("EnableDebugLog", EnableDebugLog);
                sInfo.AddValue("DebugLog", DebugLogPath);
                sInfo.AddValue("PortName", PortName);
                sInfo.AddValue("BaudRate", BaudRate);
            }
            #endregion GetObjectData
            #endregion Constructors and CopyFrom methods

            /// <summary>
            /// Holds no resources of its own, so both branches are empty and the call only passes
            /// Disposing on to the base.
            /// </summary>
            protected override void Dispose(bool Disposing)
            {
                // Dispose of unmanaged resources.
                if (!IsDisposed)
                {
                    // Dispose of managed resources.
                }

                base.Dispose(Disposing);
            }
        }

        /// <summary>
        /// Count is the last member, so its value, 3, equals the number of chassis names before it.
        /// </summary>
        public enum Chassis
        {
            Primary,
            Aux1,
            Aux2,
            Count
        }

        private PCSettingsConfig m_stPCSettingsConfig;

        #region Properties
        /// <summary>
        /// These static properties return whatever Enums holds, so the options do not vary per
        /// configuration instance.
        /// </summary>
        public static DropListOption[] DetectorMode
        {
            get
            {
                return Enums.DetectorMode;
            }
        }

        public static DropListOption[] DetectorGainSetting
        {
            get
            {
                return Enums.DetectorGainSetting;
            }
        }

        public static DropListOption[] TraySamplerOption
        {
            get
            {
                return Enums.TraySamplerOption;
            }
        }

        static public DropListOption[] StandardPositionOptions
        {
            get
            {
                return Enums.StandardPositionOptions;
            }
        }

        static public DropListOption[] CupType
        {
            get
            {
                return Enums.CupType;
            }
        }

        static public DropListOption[] CupTypenDeth
        {
            get
            {
                return Enums.CupTypenDeth;
            }
        }

        static public DropListOption[] ArrPumpMode
        {
            get
            {
                return Enums.ArrPumpMode;
            }
        }

        static public DropListOption[] STOCKcupSizes
        {
            get
            {
                return Enums.STOCKcupSizes;
            }
        }

        public PCSettingsConfig PCSettings
        {
            get
            {
                return m_stPCSettingsConfig;
            }
            set
            {
                m_stPCSettingsConfig = value;
            }
        }

        /// <summary>
        /// Another name for the inherited Primary member; ActiveConfig reads cup type needle depths
        /// through it.
        /// </summary>
        public MethodPrimary SamplerSettings
        {
            get
            {
                return Primary;
            }
            set
            {
                Primary = value;
            }
        }
        #endregion Properties

        #region Constructors, Destructor and Dispose Method
        public ACA3700Config()
        {           
            PCSettings = new PCSettingsConfig();
        }

        /// <summary>
        /// The default constructor does not run here, so PCSettings is assigned only inside
        /// CopyFrom, which skips the assignment when copyFrom is null.
        /// </summary>
        public ACA3700Config(ACA3700Config copyFrom)
        : base(copyFrom)
        {
            CopyFrom(copyFrom);
        }
        #endregion Constructors, Destructor and Dispose Method

        public void CopyFrom(ACA3700Config copyFrom)
        {
            base.CopyFrom(copyFrom);

            if (copyFrom != null)
            {
                // A new PCSettingsConfig is built from the source's settings so later edits to one
                // configuration do not reach the other; the source's PCSettings must not be null.
                this.PCSettings = new PCSettingsConfig(copyFrom.PCSettings);
            }
        }

        #region Constructors and CopyFrom methods
        /// <summary>
        /// Reads the nested settings back as one object under the key PCSettings, the key
        /// GetObjectData writes.
        /// </summary>
        public ACA3700Config(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
        {
            PCSettings = (PCSettingsConfig)info.GetValue("PCSettings", typeof(PCSettingsConfig));
        }
        #endregion Constructors and CopyFrom methods

        protected override void Dispose(bool Disposing)
        {
            // Dispose of unmanaged resources.
            if (!IsDisposed)
            {
                // Dispose of managed resources.
                if (Disposing && this.m_stPCSettingsConfig != null)
                {
                    m_stPCSettingsConfig.Dispose();
                    m_stPCSettingsConfig = null;
                }
            }

            base.Dispose(Disposing);
        }

        #region GetObjectData
        /// <summary>
        /// The nested settings go in as a single value, so the formatter writes their fields
        /// through PCSettingsConfig.GetObjectData.
        /// </summary>
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("PCSettings", PCSettings);
        }
        #endregion GetObjectData
    }
}
