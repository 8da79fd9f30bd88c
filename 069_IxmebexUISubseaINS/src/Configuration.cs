using System;
using System.Collections.Generic;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.LsCommsPage;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// The program's settings as the main window and the configuration windows use them.
    /// </summary>
    public interface IConfiguration : ISaveSettings
    {
        ManagementPortCfg Management { get; }
        IPortConfig Telegram { get; }
        bool NeedToSendConfiguration { get; }
        void SendConfiguration(Action<string, bool> send);
        void StoreLodestarConfiguration(IEnumerable<string> configuration);
        void Backup(ICustomConfigurations customConfigurations);
        void ExportToFile(string file);
        void ImportSettings(string file, bool sendHubConfiguration = false);
    }

    /// <summary>
    /// The configuration files: the defaults, the user's and the library's, the backups and
    /// sending a loaded configuration to the unit.
    /// </summary>
    public interface ICustomConfigurations
    {
        bool IsReady { get; }
        string CustomPath { get; }
        void CheckDefaultFiles();
        string GetBackupPrefix();
        void SaveConfiguration(IConfiguration settings, string file = null);
        void LoadDefaultConfiguration(IConfiguration settings, bool send);
        bool ImportConfiguration(IConfiguration settings, bool send, bool fromLibrary);
    }

    /// <summary>
    /// Settings that can be written to an XML file.
    /// </summary>
    public interface ISaveSettings
    {
        void SaveXml(string file);
    }

    /// <summary>
    /// The SD card log and output message lists taken from the unit's configuration, and the
    /// filter for commands that need no reply handling.
    /// </summary>
    public interface IOpSysSdConfiguration
    {
        string SdLogs { get; }
        string SdOps { get; }
        void ExtractSdMessages(IEnumerable<string> commands);
        bool ShouldISkipThisMessage(ILodestar cmdPort, string command);
    }

    /// <summary>
    /// A fault reported by a unit connection: the message and the exception behind it.
    /// </summary>
    public class ErrorReportArgs : EventArgs
    {
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// One external position fix as the text panel shows it.
    /// </summary>
    public struct SPosition
    {
        public string CalledFrom;
        public double Lat;
        public double L;
        public string NorthSouth;
        public string EastWest;
        public double North;
        public double East;
        public double Depth;
        public bool DepthValid;
        public double Quality;
        public bool m_bQualityValid;
    }
}
