/*
 * Shared configuration constants: some are key names and others are defaults such as the port,
 * language, baud rate and active config file name.
 */
namespace SyviRix
{
    public class GenCnfgConstants
    {
        public const string CrrntVersionNumber = "CurrentVersionNumber";
        public const string Language = "English (USA)";
        public const string PortName = "COM1";
        public const string BaudRate = "BaudRate";
        /// <summary>
        /// PCSettingsConfig uses this as the default baud rate and resets every deserialized rate
        /// to it.
        /// </summary>
        public const int nBaudRate = 57600;
        public const string InstrumentID = "InstrumentID";
        public const string AppMode = "AppMode";
        public const string DilutorPortName = "DilutorPortName";

        public const string ActiveConfigFileName = "ActiveConfig.cnfg";
        public const string ConfigFilePath = "\\Config\\";
        public const string AppOfflineMode = "Offline";
        public const string DilutorNA = "None";
    }
}
