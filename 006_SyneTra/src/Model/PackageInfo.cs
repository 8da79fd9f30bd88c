/*
 * Holds one upgrade package: its revision, the path of its INI file and the list of UpgradeInfo
 * entries it offers, which stays null until assigned.
 */
using System.Collections.Generic;

namespace SyneTra.Model
{
    public class PackageInfo
    {
        private string m_packageRev;
        public string PackageRev
        {
            get { return m_packageRev; }
            set { m_packageRev = value; }
        }

        private string m_iniFilePath;
        public string IniFilePath
        {
            get { return m_iniFilePath; }
            set { m_iniFilePath = value; }
        }

        private List<UpgradeInfo> m_upgradeInfos;
        public List<UpgradeInfo> UpgradeInfos
        {
            get { return m_upgradeInfos; }
            set { m_upgradeInfos = value; }
        }
    }
}
