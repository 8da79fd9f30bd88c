/*
 * Extends one board's upgrade description with what is needed to reach and identify the board on a
 * chassis: its address, the register and value that start its upgrade, its current firmware and
 * PCA revisions and whether it answered. The four name constants are the BoardName keys that
 * UpgradeIndexFile and FindPICUpgradeInfo match on.
 */
namespace SyneTra.Model
{
    public class PICInfo : PICUpgradeInfo
    {
        /// <summary>
        /// These texts are compared with == against BoardName, so case and spacing count.
        /// </summary>
        public const string PICName_MainBoard = "Main PIC";
        public const string PICName_Detector1 = "Detector 1";
        public const string PICName_Detector2 = "Detector 2";
        public const string PICName_Comms = "3700 Comms";

        private ushort m_boardAddress;
        public ushort BoardAddress
        {
            get { return m_boardAddress; }
            set { m_boardAddress = value; }
        }

        private ushort m_upgradeRegAddress;
        public ushort UpgradeRegAddress
        {
            get { return m_upgradeRegAddress; }
            set { m_upgradeRegAddress = value; }
        }

        private ushort m_upgradeRegValue;
        public ushort UpgradeRegValue
        {
            get { return m_upgradeRegValue; }
            set { m_upgradeRegValue = value; }
        }

        private string m_fwRevCurrent;
        public string FwRevCurrent
        {
            get { return m_fwRevCurrent; }
            set { m_fwRevCurrent = value; }
        }

        private string m_PCARev;
        public string PCARev
        {
            get { return m_PCARev; }
            set { m_PCARev = value; }
        }

        private bool m_PICConnected;
        public bool PICConnected
        {
            get { return m_PICConnected; }
            set { m_PICConnected = value; }
        }

        public PICInfo()
        {
        }

        /// <summary>
        /// Sets BoardName and FwRevNew on the base class; PCARev stays null and PICConnected false
        /// until set.
        /// </summary>
        public PICInfo(string name, ushort boardAddr, ushort upgradeRegAddr, ushort upgradeRegVal, string fwRevCurr, string fwRevNew)
        {
            this.BoardName = name;
            this.BoardAddress = boardAddr;
            this.UpgradeRegAddress = upgradeRegAddr;
            this.UpgradeRegValue = upgradeRegVal;
            this.FwRevCurrent = fwRevCurr;
            this.FwRevNew = fwRevNew;
        }
    }
}
