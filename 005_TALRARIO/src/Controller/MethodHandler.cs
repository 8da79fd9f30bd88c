using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonUtils;
using FileDbHandler;
using RSTReader;
using SyviRix;

namespace TALRARIO
{
    /// <summary>
    /// The method files of the instrument: one BinaryData file per method,
    /// &lt;InstrumentDB&gt;\Methods\&lt;name&gt;.mth, holding an ACA3700MethodData, plus
    /// LastLoadedMethods.mth (the method last shown in Build Method and whether it had unsaved
    /// edits). Loads methods into the active configuration's channels by name.
    /// </summary>
    public static class MethodHandler
    {
        private static ACA3700MethodData m_lastLoadedMethod;

        public static bool LastLoadedMethodDirty { get; set; }

        public static string MethodsPath => ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + ModelConstants.Methods;

        private static string LastLoadedFilePath => MethodsPath + ModelConstants.LoadedMethods;

        public static string GetMthdNameToFilePath(string methodName)
        {
            return MethodsPath + "\\" + methodName + ModelConstants.FileNameExt;
        }

        /// <summary>
        /// Names of the stored methods, sorted; null when the Methods folder doesn't exist.
        /// </summary>
        public static string[] GetMthdNameList()
        {
            if (!Directory.Exists(MethodsPath))
                return null;
            string lastLoadedFileName = Path.GetFileName(LastLoadedFilePath);
            return Directory.GetFiles(MethodsPath, ModelConstants.FileNameExtAll)
                .Where(f => !string.Equals(Path.GetFileName(f), lastLoadedFileName, StringComparison.OrdinalIgnoreCase))
                .Select(f => Path.GetFileNameWithoutExtension(f))
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }

        public static void GetMthdNameList(ref List<string> methodNames)
        {
            methodNames = new List<string>(GetMthdNameList() ?? new string[0]);
        }

        public static bool LoadMethod(string methodName, ref ACA3700MethodData methodData)
        {
            if (string.IsNullOrEmpty(methodName))
                return false;
            BinaryData binData = new BinaryData(GetMthdNameToFilePath(methodName));
            string errMsg = "";
            if (!binData.Load(ref errMsg) || binData.DataList.Count == 0 || !(binData.DataList[0] is ACA3700MethodData))
            {
                DebugLog.Add("MethodHandler::LoadMethod " + methodName + ": " + errMsg);
                return false;
            }
            if (methodData == null)
                methodData = new ACA3700MethodData();
            methodData.CopyFrom((ACA3700MethodData)binData.DataList[0]);
            methodData.MethodName = methodName;
            return true;
        }

        /// <summary>
        /// Writes the method under its name. A new method (saveAsNew) doesn't overwrite a stored
        /// method of the same name.
        /// </summary>
        public static bool Save(string methodName, ACA3700MethodData methodData, bool saveAsNew)
        {
            if (string.IsNullOrEmpty(methodName) || methodData == null)
                return false;
            string filePath = GetMthdNameToFilePath(methodName);
            if (saveAsNew && File.Exists(filePath))
                return false;
            GenUtil.ValidateDirectory(MethodsPath);
            methodData.MethodName = methodName;
            string errMsg = "";
            if (!new BinaryData(filePath, methodData).Save(ref errMsg))
            {
                DebugLog.Add("MethodHandler::Save " + methodName + ": " + errMsg);
                return false;
            }
            methodData.IsDirty = false;
            LastLoadedMethodDirty = false;
            return true;
        }

        /// <summary>
        /// The active method (one a channel of the active configuration uses) can't be deleted.
        /// </summary>
        public static bool DeleteMethod(string methodName)
        {
            if (string.IsNullOrEmpty(methodName) || IsMethodActive(methodName))
                return false;
            string filePath = GetMthdNameToFilePath(methodName);
            if (!File.Exists(filePath))
                return false;
            File.Delete(filePath);
            return true;
        }

        public static bool IsMethodActive(string methodName)
        {
            if (string.IsNullOrEmpty(methodName))
                return false;
            return OnlineActiveConfig.ConfigData.MethodChannels.Any(c => c.Enabled && c.MethodName == methodName);
        }

        /// <summary>
        /// A running sequence runs the active configuration's methods.
        /// </summary>
        public static bool IsMethodInUse(string methodName)
        {
            return IsMethodActive(methodName);
        }

        public static void SetLastLoadedMethod(ACA3700MethodData methodData)
        {
            m_lastLoadedMethod = methodData;
            if (methodData == null)
                return;
            LastLoadedMethodDirty = methodData.IsDirty;
            GenUtil.ValidateDirectory(MethodsPath);
            string errMsg = "";
            new BinaryData(LastLoadedFilePath, methodData.MethodName ?? "", LastLoadedMethodDirty).Save(ref errMsg);
        }

        /// <summary>
        /// Name of the method last shown in Build Method ("" for none) and whether it had unsaved
        /// edits.
        /// </summary>
        public static string GetLastLoadedMethodName(out bool isDirty)
        {
            isDirty = false;
            BinaryData binData = new BinaryData(LastLoadedFilePath);
            string errMsg = "";
            if (!File.Exists(LastLoadedFilePath) || !binData.Load(ref errMsg) || binData.DataList.Count < 2)
                return "";
            isDirty = (bool)binData.DataList[1];
            return (string)binData.DataList[0];
        }

        /// <summary>
        /// The stored method written most recently, or "" when there is none.
        /// </summary>
        public static string GetLastUsedMethod()
        {
            string[] names = GetMthdNameList();
            if (names == null || names.Length == 0)
                return "";
            return names.OrderByDescending(n => File.GetLastWriteTime(GetMthdNameToFilePath(n))).First();
        }

        /// <summary>
        /// Reloads the channel's method from its file, keeping the channel's index and enable
        /// state. A channel without a method name keeps its data.
        /// </summary>
        public static bool UpdateMethodInConfig(ref RSTMethodChannel channel)
        {
            if (channel == null || string.IsNullOrEmpty(channel.MethodName))
                return true;
            ACA3700MethodData methodData = new ACA3700MethodData();
            if (!LoadMethod(channel.MethodName, ref methodData))
                return false;
            int channelIndex = channel.ChannelIndex;
            bool enabled = channel.Enabled;
            methodData.ChannelIndex = channelIndex;
            methodData.Enabled = enabled;
            channel.CopyFrom(methodData);
            return true;
        }

        public static bool UpdateMethodsInConfig(ACA3700Config configData)
        {
            bool success = true;
            for (int i = 0; i < configData.MethodChannels.Count; i++)
            {
                RSTMethodChannel channel = configData.MethodChannels[i];
                success &= UpdateMethodInConfig(ref channel);
            }
            return success;
        }

        /// <summary>
        /// A run needs the active methods saved: refused while the method open in Build Method is
        /// an active one with unsaved edits.
        /// </summary>
        public static bool CheckActiveMethodSaved(ref string errMsg)
        {
            if (m_lastLoadedMethod != null && LastLoadedMethodDirty && IsMethodActive(m_lastLoadedMethod.MethodName))
            {
                errMsg = LocalizedStrings.GetLocalizedString("IDS_METHOD_QUOTE") + m_lastLoadedMethod.MethodName + "' " + LocalizedStrings.GetLocalizedString("MSG_METHOD_SAVE_FAIL");
                return false;
            }
            return true;
        }
    }
}
