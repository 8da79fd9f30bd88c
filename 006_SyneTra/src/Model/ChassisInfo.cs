/*
 * Builds the chassis model from one configuration: the chassis type, an enabled flag, and a
 * PICInfo array for the four boards. Each entry takes its board address from the configuration and
 * its upgrade register and value from SyviRix.ACA3700IniConfig. Both detectors share one register
 * and value and differ only in address.
 */
using SyviRix;

namespace SyneTra.Model
{
    public class ChassisInfo
    {
        private ChassisConfig.ChassisType m_chassisType;
        public ChassisConfig.ChassisType ChassisType
        {
            get { return m_chassisType; }
            set { m_chassisType = value; }
        }

        private bool m_isEnabled;
        public bool IsEnabled
        {
            get { return m_isEnabled; }
            set { m_isEnabled = value; }
        }

        private PICInfo[] m_picInfos;
        public PICInfo[] PicInfos
        {
            get { return m_picInfos; }
            set { m_picInfos = value; }
        }

        public ChassisInfo()
        {
        }

        public ChassisInfo(ChassisConfig chassisConfig)
        {
            // A null configuration leaves the type at its default, IsEnabled false and PicInfos
            // null.
            if (chassisConfig == null)
            {
                return;
            }
            this.m_chassisType = chassisConfig.ChassisName;
            // Entries follow main board, detector 1, detector 2, comms order, and
            // DetectorAddresses must hold at least two items; each entry starts with an empty
            // current revision and "n/a" as its new one.
            this.m_picInfos = new PICInfo[]
            {
                new PICInfo(PICInfo.PICName_MainBoard, (ushort)chassisConfig.MainPicAddress,
                    (ushort)SyviRix.ACA3700IniConfig.MainPICUpgradeRegister,
                    (ushort)SyviRix.ACA3700IniConfig.MainPICUpgradeValue, "", "n/a"),
                new PICInfo(PICInfo.PICName_Detector1, (ushort)chassisConfig.DetectorAddresses[0],
                    (ushort)SyviRix.ACA3700IniConfig.DetectorUpgradeRegister,
                    (ushort)SyviRix.ACA3700IniConfig.DetectorUpgradeValue, "", "n/a"),
                new PICInfo(PICInfo.PICName_Detector2, (ushort)chassisConfig.DetectorAddresses[1],
                    (ushort)SyviRix.ACA3700IniConfig.DetectorUpgradeRegister,
                    (ushort)SyviRix.ACA3700IniConfig.DetectorUpgradeValue, "", "n/a"),
                new PICInfo(PICInfo.PICName_Comms, (ushort)chassisConfig.CommAddress,
                    (ushort)SyviRix.ACA3700IniConfig.CommsUpgradeRegister,
                    (ushort)SyviRix.ACA3700IniConfig.CommsUpgradeValue, "", "n/a")
            };
            m_isEnabled = chassisConfig.Enable;
        }
    }
}
