/*
 * Describes the firmware on offer in one upgrade. PICUpgradeInfo holds a board's name, new
 * firmware revision, compatible PCA revisions, hex file path and hex lines. UpgradeInfo groups
 * those entries for one upgrade revision together with its INI and hex paths, and
 * FindPICUpgradeInfo looks up a board's entry by name.
 */
using System.Collections.Generic;

namespace SyneTra.Model
{
    public class PICUpgradeInfo
    {
        private UpgradeType m_upgradeType;
        public UpgradeType UpgradeType
        {
            get { return m_upgradeType; }
            set { m_upgradeType = value; }
        }

        private string m_boardName;
        public string BoardName
        {
            get { return m_boardName; }
            set { m_boardName = value; }
        }

        private string m_fwRevNew;
        public string FwRevNew
        {
            get { return m_fwRevNew; }
            set { m_fwRevNew = value; }
        }

        /// <summary>
        /// Both lists start empty rather than null, so callers such as UpgradeIndexFile.LoadData
        /// can Add without a check.
        /// </summary>
        private List<string> m_compatiblePCARevs = new List<string>();
        public List<string> CompatiblePCARevs
        {
            get { return m_compatiblePCARevs; }
            set { m_compatiblePCARevs = value; }
        }

        private string m_hexFilePath;
        public string HexFilePath
        {
            get { return m_hexFilePath; }
            set { m_hexFilePath = value; }
        }

        private List<string> m_hexLines = new List<string>();
        public List<string> HexLines
        {
            get { return m_hexLines; }
            set { m_hexLines = value; }
        }

    }

    public class UpgradeInfo
    {
        private string m_upgradeRev;
        public string UpgradeRev
        {
            get { return m_upgradeRev; }
            set { m_upgradeRev = value; }
        }

        private string m_iniFilePath;
        public string IniFilePath
        {
            get { return m_iniFilePath; }
            set { m_iniFilePath = value; }
        }

        private string m_hexFilesPath;
        public string HexFilesPath
        {
            get { return m_hexFilesPath; }
            set { m_hexFilesPath = value; }
        }

        /// <summary>
        /// Null until assigned; UpgradeIndexFile.LoadData sets it.
        /// </summary>
        private List<PICUpgradeInfo> m_picInfos;
        public List<PICUpgradeInfo> PicInfos
        {
            get { return m_picInfos; }
            set { m_picInfos = value; }
        }
        #region "Public methods"
        
        /// <summary>
        /// Linear search using case-sensitive, ordinal == on BoardName; returns the first match, or
        /// null when PicInfos is null or nothing matches, so "detector 1" does not find "Detector
        /// 1".
        /// </summary>
        public PICUpgradeInfo FindPICUpgradeInfo(string boardName)
        {
            if (m_picInfos == null)
            {
                return null;
            }
            for (int i = 0; i < m_picInfos.Count; i++)
            {
                if (m_picInfos[i].BoardName == boardName)
                {
                    return m_picInfos[i];
                }
            }
            return null;
        }

        #endregion
    }
}
