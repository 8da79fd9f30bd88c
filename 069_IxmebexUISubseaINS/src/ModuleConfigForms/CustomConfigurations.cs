using System;
using System.IO;
using System.Windows.Forms;
using Ixmebex.LsCommsPage;
using Ixmebex.RegistryEntries;
using Ixmebex.UISubseaINS;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// The configuration files: user configurations and backups live in the backup folder
    /// (registry BackupFolder, else "Configurations" under the resources folder), the library
    /// and the default configuration (DefaultSPRINT.xml) in the resources folder. Saving writes
    /// the settings (hub ports, telegrams, statuses and the unit's setting commands) to the
    /// given file or SPRINT.xml in the user folder; loading imports a file, which the settings
    /// send on to the hub and the unit.
    /// </summary>
    public class CustomConfigurations : ICustomConfigurations
    {
        public const string DefaultFileName = "DefaultSPRINT.xml";
        public const string CurrentFileName = "SPRINT.xml";

        public bool IsReady { get; private set; }

        public string CustomPath
        {
            get
            {
                var folder = SprintRegistry.GetRegistryValue(SprintRegistryKey.BackupFolder) as string;
                return string.IsNullOrEmpty(folder) ? Path.Combine(LibraryPath, "Configurations") : folder;
            }
        }

        public static string LibraryPath => SprintRegistry.GetResourcesFileRoot();

        /// <summary>Backups are written to the user folder under the name "Backup_yyyyMMdd_HH.mm_SPRINT.xml".</summary>
        public string GetBackupPrefix() => "Backup_";

        /// <summary>Makes sure the configuration folders exist; the program is then ready to save.</summary>
        public void CheckDefaultFiles()
        {
            Directory.CreateDirectory(CustomPath);
            Directory.CreateDirectory(LibraryPath);
            IsReady = true;
        }

        /// <summary>Writes the settings to file, or else to SPRINT.xml in the user folder.</summary>
        public void SaveConfiguration(IConfiguration settings, string file = null)
        {
            if (settings == null)
                return;
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(CustomPath, CurrentFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            settings.ExportToFile(file);
        }

        public void LoadDefaultConfiguration(IConfiguration settings, bool sendHubConfiguration)
        {
            string file = Path.Combine(LibraryPath, DefaultFileName);
            if (!File.Exists(file))
            {
                MessageBox.Show("Default configuration not found: " + file, "Load Default Configuration",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            settings.ImportSettings(file, sendHubConfiguration);
        }

        /// <summary>Asks for a file in the library or the user folder and loads it. False when cancelled.</summary>
        public bool ImportConfiguration(IConfiguration settings, bool sendHubConfiguration, bool fromLibrary)
        {
            using (var dlg = new OpenFileDialog
            {
                Filter = "SPRINT configuration (*.xml)|*.xml",
                InitialDirectory = fromLibrary ? LibraryPath : CustomPath,
                Title = fromLibrary ? "Load Library Configuration" : "Load User Configuration"
            })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return false;
                settings.ImportSettings(dlg.FileName, sendHubConfiguration);
                return true;
            }
        }

        /// <summary>
        /// Sends the SD card logging and output message lists of the stored configuration to the
        /// unit again ("log sd msg + ...", "op sd msg + ...").
        /// </summary>
        public static void SendSDCommandsToLodestar(ILodestar port)
        {
            var sd = OpSysSdParser.GetConfiguration();
            if (port == null)
                return;
            if (!string.IsNullOrWhiteSpace(sd.SdLogs))
                port.SendCmd("log sd msg + " + sd.SdLogs.Trim(), false);
            if (!string.IsNullOrWhiteSpace(sd.SdOps))
                port.SendCmd("op sd msg + " + sd.SdOps.Trim(), false);
        }
    }
}
