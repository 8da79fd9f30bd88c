/*
 * Holds the PC-side settings: instrument ID, language, serial port names, baud rate, online or
 * offline mode, and a list of chassis configurations. A new object gets three chassis with
 * distinct addresses, and only the first is enabled. IsValidChassisConfigs checks that no two
 * enabled chassis share an address. Deserialization reads later keys only when the stored version
 * is new enough and fills defaults otherwise. CopyFrom copies into existing chassis objects
 * instead of replacing the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace SyviRix
{
    [Serializable]
    public class PCSettingsConfig : CommonUtils.OIC3700Data
    {
        public enum ApplicationMode
        {
            Online,
            Offline

        };
        private string m_strInstrumentID;
        private string m_strLanguage;
        private string m_strPortName;
        private string m_strDilPortName;
        /// <summary>
        /// The baud rate as a number. The serialization constructor replaces any stored value with
        /// GenCnfgConstants.nBaudRate, which is 57600.
        /// </summary>
        private int m_strBaudRate;
        private ApplicationMode m_eAppMode;

        /// <summary>
        /// Initialized at declaration, so the list exists in every constructor, including the copy
        /// and serialization constructors that skip the parameterless one.
        /// </summary>
        private List<ChassisConfig> m_lstChassisConfigs = new List<ChassisConfig>();

        public string InstrumentID { get { return m_strInstrumentID; } set { m_strInstrumentID = value; } }
        public string Language { get { return m_strLanguage; } set { m_strLanguage = value; } }
        public string PortName { get { return m_strPortName; } set { m_strPortName = value; } }
        public string DilutorPortName { get { return m_strDilPortName; } set { m_strDilPortName = value; } }
        public int BaudRate { get { return m_strBaudRate; } set { m_strBaudRate = value; } }
        public ApplicationMode AppMode { get { return m_eAppMode; } set { m_eAppMode = value; } }

        public List<ChassisConfig> ChassisConfigs { get { return m_lstChassisConfigs; } set { m_lstChassisConfigs = value; } }
        

        //completely new PCSettingsConfig  object if no file dound
        public PCSettingsConfig()
        {
            InstrumentID = "";   // default value
            Language = "English (USA)";
            PortName = "COM1";
            BaudRate = GenCnfgConstants.nBaudRate;
            AppMode = ApplicationMode.Online;
            DilutorPortName = "DilutorPortName";
            // The primary chassis uses the ChassisConfig defaults and is enabled. The two
            // auxiliary chassis below are disabled, and their addresses differ from the primary's
            // and from each other's, so enabling them still passes IsValidChassisConfigs.
            ChassisConfigs.Add(new ChassisConfig());
            ChassisConfig newChassis = new ChassisConfig(false, ChassisConfig.ChassisType.Auxiliary1,@"0x16", @"0x19", @"0x27", @"0x28");
            ChassisConfigs.Add(newChassis);
            newChassis = new ChassisConfig(false, ChassisConfig.ChassisType.Auxiliary2, @"0x17", @"0x1A", @"0x29", @"0x2A");
            ChassisConfigs.Add(newChassis);

        }
        public bool IsValidChassisConfigs()
        {
            return IsValidChassisConfigs(ChassisConfigs);
        }

        /// <summary>
        /// Collects the four addresses of each enabled chassis into one list and reports valid when
        /// no byte repeats. Disabled chassis are skipped, so with the defaults only 0x15, 0x18,
        /// 0x25 and 0x26 are checked and the result is true. Giving an enabled auxiliary chassis
        /// the main PIC address 0x15 as well would make it false. An empty list, or one with no
        /// enabled chassis, is valid.
        /// </summary>
        public static bool IsValidChassisConfigs(List<ChassisConfig> lstChassisConfigs)
        {
            bool bValidConfig = true;
            List<byte> array = new List<byte>();
            for (int i = 0; i < lstChassisConfigs.Count; i++)
            {
                if (lstChassisConfigs[i].Enable)
                {
                    array.Add(lstChassisConfigs[i].MainPicAddress);
                    array.Add(lstChassisConfigs[i].CommAddress);
                    array.Add(lstChassisConfigs[i].DetectorAddresses[0]);
                    array.Add(lstChassisConfigs[i].DetectorAddresses[1]);
                }
            }
            bValidConfig = !CheckforDuplicates(array);
            return bValidConfig;
        }

        /// <summary>
        /// Groups the bytes by value and returns true if any group has more than one member. For
        /// [0x15, 0x18, 0x15] the 0x15 group has two, so the result is true. An empty list gives
        /// false.
        /// </summary>
        public static bool CheckforDuplicates(List<byte> array)
        {
            IEnumerable<byte> resultList;

            resultList = from p in array
                         group p by p into g
                         where g.Count() > 1
                         select g.Key;
            return resultList.Count() > 0;
        }
        
        /// <summary>
        /// Does not run the parameterless constructor, so ChassisConfigs starts empty and CopyFrom
        /// adds a new chassis for each one in the source.
        /// </summary>
        public PCSettingsConfig(PCSettingsConfig copyFrom)
        {
            CopyFrom(copyFrom);
        }
        public void CopyFrom(PCSettingsConfig copyFrom)
        {
            base.CopyFrom(copyFrom);

            InstrumentID = copyFrom.InstrumentID;
            Language = copyFrom.Language;
            PortName = copyFrom.PortName;
            BaudRate = copyFrom.BaudRate;
            AppMode = copyFrom.AppMode;
            DilutorPortName = copyFrom.DilutorPortName;

            // Existing chassis objects are reused and overwritten by index. A new one is added
            // only when this list is shorter, and entries beyond the source's count are left as
            // they were.
            for (int i = 0; i < copyFrom.ChassisConfigs.Count; i++)
            {
                if(ChassisConfigs.Count <= i)
                {
                    ChassisConfigs.Add(new ChassisConfig());
                }
                ChassisConfigs[i].CopyFrom(copyFrom.ChassisConfigs[i]);
            }
        }

        /// <summary>
        /// The parameterless constructor does not run, so AppMode stays Online, the enum's 0 value,
        /// when the stored data is too old to contain it.
        /// </summary>
        public PCSettingsConfig(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
           
            InstrumentID = (string)info.GetValue("InstrumentID", typeof(string));
            // These keys must match GetObjectData, which stores Language under "English (USA)" and
            // PortName under "COM1".
            Language = (string)info.GetValue("English (USA)", typeof(string));
            PortName = (string)info.GetValue("COM1", typeof(string));
            BaudRate = (int)info.GetValue("BaudRate", typeof(int));
            // Data older than DATA_VER_20200529 has no dilutor port key, so None is used instead.
            if (VersionNumberRead >= DATA_VER_20200529)
            {
                DilutorPortName = (string)info.GetValue("DilutorPortName", typeof(string));
            }
            else
            {
                DilutorPortName = "None";
            }
            if (VersionNumberRead >= DATA_VER_20141030)
            {
                AppMode = (ApplicationMode)info.GetValue("AppMode", typeof(ApplicationMode));
            }

            // Older data has no chassis list, so the same three defaults as in the parameterless
            // constructor are built instead.
            if (VersionNumberRead >= DATA_VER_20150330)
            {
                ChassisConfigs = (List<ChassisConfig>)info.GetValue("ChassisConfigs", typeof(List<ChassisConfig>));
            }
            else
            {
                ChassisConfigs.Add(new ChassisConfig());
                ChassisConfigs = new List<ChassisConfig>();
                ChassisConfigs.Add(new ChassisConfig());
                ChassisConfig newChassis = new ChassisConfig(false, ChassisConfig.ChassisType.Auxiliary1, @"0x16", @"0x19", @"0x27", @"0x28");
                ChassisConfigs.Add(newChassis);
                newChassis = new ChassisConfig(false, ChassisConfig.ChassisType.Auxiliary2, @"0x17", @"0x1A", @"0x29", @"0x2A");
                ChassisConfigs.Add(newChassis);
            }

            // Any stored rate, such as 9600, is replaced by 57600.
            if ((BaudRate != GenCnfgConstants.nBaudRate))
            {
                BaudRate = GenCnfgConstants.nBaudRate;
            }
        }
        public override void GetObjectData(SerializationInfo sInfo, StreamingContext SC)
        {
            base.GetObjectData(sInfo, SC);
            sInfo.AddValue("InstrumentID", InstrumentID);
            sInfo.AddValue("English (USA)", Language);
            sInfo.AddValue("COM1", PortName);
            sInfo.AddValue("BaudRate", BaudRate);
            sInfo.AddValue("AppMode", AppMode);
            sInfo.AddValue("DilutorPortName", DilutorPortName);
            sInfo.AddValue("ChassisConfigs", ChassisConfigs);
        }
    }
}
