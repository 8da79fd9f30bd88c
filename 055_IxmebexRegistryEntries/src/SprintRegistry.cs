using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Ixmebex.HubComms;
using Ixmebex.Helper;

namespace Ixmebex.RegistryEntries
{
    public enum SprintRegistryKey
    {
        HubPath = 0,
        ResourcesFileRoot = 1,
        BackupFolder = 2,
        LastConfigFilePathUi = 3,
        UiPath = 4,
        SprintVersion = 5,
        SprintCommandReplyWaitTime = 6
    }

    // Enum to define the registry Level
    public enum RegistryLevel
    {
        CurrentUser = 0,
        Users = 1,
        LocalMachine = 2
    }

    /// <summary>
    /// Collection of functions for manipulating registry entries used by the Ixmebex System
    /// </summary>
    public class SprintRegistry
    {
        /// <summary>
        /// Function to retrieve a registry setting, given a certain registry level and key entry
        /// </summary>
        /// <param name="keyLevel">RegistryLevel enum to describe the wanted Registry Root</param>
        /// <param name="regValueName">Registry setting to request e.g HubPath</param>
        /// <param name="sRegKey">Registry sub key path that the setting is read from</param>
        public static string GetRegistryValue(RegistryLevel keyLevel, string regValueName, string sRegKey)
        {
            try
            {
                RegistryKey rkTmp = null;
                switch (keyLevel)
                {
                    case RegistryLevel.Users:
                        // CreateSubKey opens the key if it exists and creates it otherwise, so a
                        // read can leave a new empty key behind under the chosen root.
                        rkTmp = Registry.Users.CreateSubKey(sRegKey);
                        break;
                    case RegistryLevel.CurrentUser:
                        rkTmp = Registry.CurrentUser.CreateSubKey(sRegKey);
                        break;
                    case RegistryLevel.LocalMachine:
                        // Opened read-only, so a user without admin rights can still read it. A
                        // missing key holds no value, which reads as null like a missing value.
                        rkTmp = Registry.LocalMachine.OpenSubKey(sRegKey);
                        if (rkTmp == null)
                        {
                            return null;
                        }
                        break;

                }

                // An empty string here means no key could be opened or created; null from the
                // catch below means the registry access failed.
                if (rkTmp == null)
                {
                    return string.Empty;
                }

                // Read the value and close the sub key. Die gracefully if things go wrong.
                string val = (string)rkTmp.GetValue(regValueName);
                rkTmp.Close();
                return val;
            }
            catch
            {
                Postman.GetPostman().SendMsg("Failed to access registry for auto start procedure!");
                return null;
            }
        }

        /// <summary>
        /// Helper function to retrieve all values from the Ui and Hub Registry settings
        /// </summary>
        /// <param name="eRegValueKey">Registry setting Key</param>
        public static object GetRegistryValue(SprintRegistryKey eRegValueKey)
        {
            string regValueStr = "";

            switch (eRegValueKey)
            {
                case SprintRegistryKey.BackupFolder:
                    regValueStr = Properties.Settings.Default.BackupFolder;
                    break;
                case SprintRegistryKey.ResourcesFileRoot:
                    regValueStr = Properties.Settings.Default.ResourcesFileRoot;
                    break;
                case SprintRegistryKey.LastConfigFilePathUi:
                    regValueStr = Properties.Settings.Default.LastConfigFilePathUI;
                    break;
                case SprintRegistryKey.HubPath:
                    // A found or chosen hub folder is returned but not saved here, so the lookup
                    // or dialog repeats on each call until SetRegistryValue stores a HubPath.
                    if (string.IsNullOrEmpty(Properties.Settings.Default.HubPath))
                    {
                        string AppDirPath = Path.GetDirectoryName(Application.ExecutablePath);
                        // The hub is first looked for beside the running executable, so the dialog
                        // only appears when it is not there.
                        if (File.Exists(AppDirPath + "\\_SN_SprintHub.exe"))
                        {
                            regValueStr = AppDirPath;
                        }
                        else
                        {

                            OpenFileDialog dialog = new OpenFileDialog
                            {
                                InitialDirectory = AppDirPath,
                                FileName = "_SN_SprintHub.exe",
                                Filter = "Application files (*.exe)|*.exe",
                                FilterIndex = 1,
                                RestoreDirectory = true,
                                Multiselect = false,
                                Title = "Get Hub Application Location"
                            };

                            if (dialog.ShowDialog() == DialogResult.OK)
                            {
                                // Only a chosen file whose name contains the hub executable name
                                // is accepted; any other pick gives an empty path, as a cancelled
                                // dialog does.
                                regValueStr = dialog.FileName.Contains("_SN_SprintHub.exe") ? Path.GetDirectoryName(dialog.FileName) : "";
                            }
                            else
                            {
                                regValueStr = "";
                            }
                        }
                    }
                    else
                    {
                        regValueStr = Properties.Settings.Default.HubPath;
                    }
                    break;
                case SprintRegistryKey.UiPath:
                    // Always taken from the running executable; a UiPath stored through
                    // SetRegistryValue is never read back here.
                    regValueStr = Path.GetDirectoryName(Application.ExecutablePath);
                    break;
                case SprintRegistryKey.SprintVersion:
                    regValueStr = Properties.Settings.Default.SPRINTVersion;
                    break;
                case SprintRegistryKey.SprintCommandReplyWaitTime:
                    // Returned as stored, not as a string, so callers must cast this key to its
                    // own type rather than to string.
                    return Properties.Settings.Default.SprintCommandReplyWaitTime;
            }
            // A key with no case here returns an empty string.
            return regValueStr;
        }

        /// <summary>
        /// Function to set the string value in the Ui and Hub Registry settings
        /// </summary>
        /// <param name="eRegValueKey">Registry setting Key</param>
        /// <param name="sVal">Value to set the Key to</param>
        public static void SetRegistryValue(SprintRegistryKey eRegValueKey, string sVal)
        {
            switch (eRegValueKey)
            {
                case SprintRegistryKey.BackupFolder:
                    Properties.Settings.Default.BackupFolder = sVal;
                    break;
                case SprintRegistryKey.ResourcesFileRoot:
                    Properties.Settings.Default.ResourcesFileRoot = sVal;
                    break;
                case SprintRegistryKey.LastConfigFilePathUi:
                    Properties.Settings.Default.LastConfigFilePathUI = sVal;
                    break;
                case SprintRegistryKey.HubPath:
                    Properties.Settings.Default.HubPath = sVal;
                    break;
                case SprintRegistryKey.UiPath:
                    Properties.Settings.Default.UIPath = sVal;
                    break;
                case SprintRegistryKey.SprintVersion:
                    Properties.Settings.Default.SPRINTVersion = sVal;
                    break;
            }
            // Saves even when the key has no case, so the uint wait time passed to this overload
            // is never stored but a save still happens.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Function to set the numeric value in the Ui and Hub Registry settings
        /// </summary>
        /// <param name="eRegValueKey">Registry setting Key</param>
        /// <param name="sVal">Value to set the Key to</param>
        public static void SetRegistryValue(SprintRegistryKey eRegValueKey, uint sVal)
        {
            switch (eRegValueKey)
            {
                case SprintRegistryKey.SprintCommandReplyWaitTime:
                    Properties.Settings.Default.SprintCommandReplyWaitTime = sVal;
                    break;
            }
            // Only the wait time is stored through this overload; other keys just trigger a save
            // of the current settings.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Retrieve Resources Directory: If directory doesn't exist from previous run, create and save to registry
        /// </summary>
        public static string GetResourcesFileRoot()
        {
            // A stored path that is empty or no longer exists on disk is replaced by a newly
            // created Resources folder, which is saved so later runs reuse it.
            string resourcesFilesDir = FileWriter.ParseForAllUserProfile((string)GetRegistryValue(SprintRegistryKey.ResourcesFileRoot), @"SPRINT");
            if (string.IsNullOrEmpty(resourcesFilesDir))
            {
                resourcesFilesDir = FileWriter.CreateSubDirectory(@"\Resources", @"SPRINT");
                SetRegistryValue(SprintRegistryKey.ResourcesFileRoot, resourcesFilesDir);
            }
            else
                if (Directory.Exists(resourcesFilesDir) == false)
            {
                resourcesFilesDir = FileWriter.CreateSubDirectory(@"\Resources", @"SPRINT");
                SetRegistryValue(SprintRegistryKey.ResourcesFileRoot, resourcesFilesDir);
            }
            return resourcesFilesDir;
        }

        /// <summary>
        /// Returns every line of the file in order, including empty ones; a missing or zero-length
        /// file gives an empty list rather than an error.
        /// </summary>
        public static List<string> ExtractConfigFile(string filepath)
        {
            List<string> configList = new List<string>();

            // FileInfo does not require the file to exist; Length is only read after File.Exists,
            // since reading it for a missing file throws.
            FileInfo fi = new FileInfo(filepath);

            // Open the file if it exists and that there something in it!
            if ((File.Exists(filepath)) && (fi.Length > 0))
            {

                // FileMode.Open throws if the file was removed between the check and this call.
                FileStream fs = new FileStream(filepath, FileMode.Open);

                // Open a stream to the file
                StreamReader sr = new StreamReader(fs);

                // Read until the file is exhausted
                while (!sr.EndOfStream)
                {
                    // ReadLine drops the line terminators, so a trailing newline adds no extra
                    // empty entry.
                    configList.Add(sr.ReadLine());
                }

                // close the stream
                sr.Close();
                fs.Close();
            }

            return configList;
        }
    }
}
