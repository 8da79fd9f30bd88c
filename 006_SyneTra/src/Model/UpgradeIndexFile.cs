/*
 * Fills an UpgradeInfo from its INI index file. LoadData points the shared path at
 * upgradeInfo.IniFilePath, reads the firmware revision, compatible PCA revisions and hex path from
 * each of four board sections, and then reads the version path and name. The typed IniReadValue
 * overloads wrap the profile calls and all read from that shared path, so they read the right file
 * only after LoadData has set it. A string that cannot be read leaves the caller's variable as it
 * was rather than raising an error.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace SyneTra.Model
{
    /// <summary>
    /// Reads one upgrade's settings from its INI index file through the profile (INI) calls.
    /// </summary>
    public static class UpgradeIndexFile
    {
        /// <summary>
        /// Shared by every IniReadValue overload and replaced on each LoadData call.
        /// </summary>
        private static string path = "";

        #region "Ini file functions"

        // The profile calls go to SyviRix.IniFile, the managed replacement of the Win32 API.
        private static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            return SyviRix.IniFile.WritePrivateProfileString(section, key, val, filePath);
        }

        private static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size,
                                                string filePath)
        {
            return SyviRix.IniFile.GetPrivateProfileString(section, key, def, retVal, size, filePath);
        }

        private static uint GetPrivateProfileInt(string section, string key, int def, string filePath)
        {
            return SyviRix.IniFile.GetPrivateProfileInt(section, key, def, filePath);
        }

        #endregion

        #region"Ini function"

        /// <summary>
        /// A zero return from the profile call yields false and leaves strValue as it was;
        /// otherwise the buffer's text, bounded by its 255-character size, is copied out.
        /// </summary>
        private static bool IniReadValue(string Section, string Key, ref string strValue)
        {
            StringBuilder stringBuilder = new StringBuilder(255);
            if (GetPrivateProfileString(Section, Key, "", stringBuilder, 255, path) == 0)
            {
                return false;
            }
            strValue = stringBuilder.ToString();
            return true;
        }

        /// <summary>
        /// The caller's current Value is passed as the default, and the unsigned result is cast
        /// back to int.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref int Value)
        {
            uint retValue = GetPrivateProfileInt(Section, Key, Value, path);
            Value = (int)retValue;
        }

        /// <summary>
        /// Parses with the invariant culture, so "2.5" gives 2.5 whatever the system locale; a
        /// failed read leaves strValue empty, the parse throws, and the catch keeps Value
        /// unchanged.
        /// </summary>
        private static void IniReadValue(string Section, string Key, ref double Value)
        {
            string strValue = "";
            try
            {
                IniReadValue(Section, Key, ref strValue);
                Value = Convert.ToDouble(strValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                return;
            }
        }

        #endregion

        public static void LoadData(ref UpgradeInfo upgradeInfo)
        {
            string strValue = "";
            string fwRev = "";
            string compatPCARev = "";
            string hexFilePath = "";
            PICUpgradeInfo picInfo;
            List<PICUpgradeInfo> picInfos = new List<PICUpgradeInfo>();
            path = upgradeInfo.IniFilePath;

            //---------- Main Board ----------
            IniReadValue("3700MainPIC", "FW_Revision", ref fwRev);
            IniReadValue("3700MainPIC", "Compatible_PCA_Revisions", ref compatPCARev);
            IniReadValue("3700MainPIC", "HexPath", ref hexFilePath);

            picInfo = new PICUpgradeInfo();
            picInfo.BoardName = PICInfo.PICName_MainBoard;
            picInfo.FwRevNew = fwRev;
            // The whole Compatible_PCA_Revisions text becomes a single list entry; it is not
            // split.
            picInfo.CompatiblePCARevs.Add(compatPCARev);
            picInfo.HexFilePath = hexFilePath;
            picInfos.Add(picInfo);

            //---------- Detector 1 ----------
            fwRev = "";
            compatPCARev = "";
            hexFilePath = "";
            // The resets just above are needed because a key missing from this section leaves its
            // local untouched, so detector 1 would otherwise inherit the main board's value.
            IniReadValue("3700Detector1", "FW_Revision", ref fwRev);
            IniReadValue("3700Detector1", "Compatible_PCA_Revisions", ref compatPCARev);
            IniReadValue("3700Detector1", "HexPath", ref hexFilePath);

            picInfo = new PICUpgradeInfo();
            // BoardName takes the PICInfo constants so FindPICUpgradeInfo can find this entry by
            // the same names.
            picInfo.BoardName = PICInfo.PICName_Detector1;
            picInfo.FwRevNew = fwRev;
            picInfo.CompatiblePCARevs.Add(compatPCARev);
            picInfo.HexFilePath = hexFilePath;
            picInfos.Add(picInfo);

            //---------- Detector 2 ----------
            fwRev = "";
            compatPCARev = "";
            hexFilePath = "";
            IniReadValue("3700Detector2", "FW_Revision", ref fwRev);
            IniReadValue("3700Detector2", "Compatible_PCA_Revisions", ref compatPCARev);
            IniReadValue("3700Detector2", "HexPath", ref hexFilePath);

            picInfo = new PICUpgradeInfo();
            picInfo.BoardName = PICInfo.PICName_Detector2;
            picInfo.FwRevNew = fwRev;
            picInfo.CompatiblePCARevs.Add(compatPCARev);
            picInfo.HexFilePath = hexFilePath;
            picInfos.Add(picInfo);

            //---------- Comms PIC ----------
            fwRev = "";
            compatPCARev = "";
            hexFilePath = "";
            IniReadValue("3700Comms", "FW_Revision", ref fwRev);
            IniReadValue("3700Comms", "Compatible_PCA_Revisions", ref compatPCARev);
            IniReadValue("3700Comms", "HexPath", ref hexFilePath);

            picInfo = new PICUpgradeInfo();
            picInfo.BoardName = PICInfo.PICName_Comms;
            picInfo.FwRevNew = fwRev;
            picInfo.CompatiblePCARevs.Add(compatPCARev);
            picInfo.HexFilePath = hexFilePath;
            picInfos.Add(picInfo);

            //---------- version section ----------
            if (IniReadValue("Version", "Path", ref strValue))
            {
                // HexFilesPath and UpgradeRev change only when their key reads successfully;
                // otherwise they keep earlier values.
                upgradeInfo.HexFilesPath = strValue;
            }
            if (IniReadValue("Version", "Name", ref strValue))
            {
                upgradeInfo.UpgradeRev = strValue;
            }
            if (picInfos.Count > 0)
            {
                // Replaces any earlier PicInfos list with the four entries built above, in main,
                // detector 1, detector 2, comms order.
                upgradeInfo.PicInfos = picInfos;
            }
        }
    }
}
