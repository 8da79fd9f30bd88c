/*
 * Holds the literal values shared across the program: instrument identifiers, option texts for
 * selections, configuration and log file names, relative path fragments, register names, record
 * and field keys, message fragments, and serial-port defaults. Every public field is a
 * compile-time constant, so callers read them through the type and never need an instance. Path
 * fragments carry their own backslashes, so callers build full paths by plain string concatenation
 * without adding separators. Message fragments work the same way, joined around a method name to
 * form a full sentence. Dispose only sets a disposed flag and suppresses finalization; no constant
 * depends on it.
 */
using System;
using System.Windows;
namespace TALRARIO
{
    internal class ModelConstants : IDisposable
    {
      
        #region Public Constants

        //pnT Instrument Ids
        public const String PnTIdNone = "None";
        /// <summary>
        /// PnTIdNone has the same text, "None", as None and ValidLookAheadNone, so a string
        /// comparison alone cannot tell which of these lists a "None" value came from.
        /// </summary>
        public const String PnTId1 = "OI-4660 #1";
        public const String PnTId2 = "OI-4660 #2";

        //Other Constants
        public const String ValidModesNormal = "Normal";
        public const String ValidModesSafe = "Safe";

        public const String MissingVialRunAsPseudoSample = "Run as Pseudo-sample";

        //Constant Values for combo
        public const String LV20InjectionFailureLogErrorOnly = "Log Error Only";
        public const String PnTFailureRunPseudoSampleOnThisPnT = "Run Pseudo-samples for this P&T";
        public const String PnTFailureRunRemainingPseudoSampleOnOtherPnT = "Run remaining vials on other P&T";
        public const String ErrorHandlingAbortSequence = "Abort Sequence";

        public const string PseudoGCStopEnabled = "Enabled";
        public const string PseudoGCStopDisabled = "Disabled";

        // Other constants
        public const String ValidSafetyBeepON = "On";
        public const String ValidSafetyBeepOff  = "Off";

        // Values for look ahead checkbox
        public const String ValidLookAheadNone = "None";
        public const String ValidLookAheadMoveVial = "Move Vial";
        public const String MoveVialAndFillLoop = "Move Vial and Fill Loop";

        // Other constants
        public const String validBaudRate1 = "9600";
        /// <summary>
        /// Only the 9600 option has a numeric twin, BaudRate below, which holds the same rate as an
        /// int.
        /// </summary>
        public const String validBaudRate2 = "38400";

        // Config filenames
        public const String ActiveConfigFileName = "ActiveConfig.cnfg";
        /// <summary>
        /// ConfigFilePath and TrafOffsetFilePath have backslashes on both sides, so joining a base
        /// directory, ConfigFilePath and ActiveConfigFileName gives base\Config\ActiveConfig.cnfg
        /// with no extra separator; the .cnfg file names themselves carry none.
        /// </summary>
        public const String ConfigFilePath = @"\Config\";
        public const String TrafOffsetFilePath = @"\Tray\";
        public const String ActiveTrayConfigFileName = "TrayOffsets.cnfg";
        public const String LastDetectorGain = "LastDetectorGain.cnfg";
        public const String ExportConfigName = "ExportConfig.cnfg";
        public const String PrintConfigName = "PrintConfig.cnfg";

        // Other constants
        public const string ModbusAscii = "Modbus ASCII";
        public const string GenericAscii = "Generic ASCII";

        //Register Name constants
        public const String RegStatusMask3700 = "3700 Status Mask";
        public const String RegActualTemperatureZone1 = "Actual Temperature Zone1";
        public const String RegActualTemperatureZone2 = "Actual Temperature Zone2";
        public const String RegActualTemperatureZone3 = "Actual Temperature Zone3";
        public const String RegActualTemperatureZone4 = "Actual Temperature Zone4";
        public const String RegStatusHeaterErrorMask = "Status Heater Error Mask";
        public const String RegRelaysOutput = "Relays Output";
        public const String RegOptoIsolatedInputs = "Opto Isolated Inputs";
        public const String RegStatusValvesUVLamps = "Status Valves and UV Lamps";

        public const String RegInstrumentIDChassisRev = "Intrument ID Chassis Rev";
        public const String RegInstrumentIDDateCode = "Intrument ID Date Code";
        public const String RegInstrumentIDProductCode = "Intrument ID Product Code";
        public const String RegInstrumentIDSerialNumber = "Intrument ID Serial Number";

        public const String RegFirmwareRevision3700 = "Firmware Revision 3700";
        public const String RegPCARevision3700 = "PCA Revision 3700";
        public const String RegSystemMacroCommand3700 = "System Macro Command 3700";
        public const String RegSystemErrorMask = "System Error Mask";

        public const String RegSetpointTemperatureZone1 = "Setpoint Temperature Zone1";
        public const String RegSetpointTemperatureZone2 = "Setpoint Temperature Zone2";
        public const String RegHeaterTimeout = "Heater Timeout";
        public const String RegHeaterEnableDisableMask = "Heater Enable Disable Mask";
        public const String RegSerialNumberPair1 = "Serial Number Pair1";
        public const String RegSerialNumberPair2 = "Serial Number Pair2";
        public const String RegSerialNumberPair3 = "Serial Number Pair3";
        public const String RegSerialNumberPair4 = "Serial Number Pair4";
        public const String RegSerialNumberPair5 = "Serial Number Pair5";
        public const String RegSerialNumberPair6 = "Serial Number Pair6";

        public const String RegBootloadUpgrade = "Bootload Upgrade";
        public const String RegAbortCommand3700 = "Abort Command 3700";

        public const string DeafultSystemInfo = "----";

        public const string RevCode = "0";

        //Export file
        public const string LogRecordTimeStamp = "TimeStamp";
        public const string LogRecordTexts = "Texts";
        public const string ExportFilePath = "FilePath";
        public const string ExportCsvFormat = "CsvFormat";
        /// <summary>
        /// ExportedFolderName is wrapped in backslashes like ConfigFilePath, whereas Logs below has
        /// only a leading one.
        /// </summary>
        public const string ExportedFolderName = "\\Exported Files\\";
        /// <summary>
        /// Joined in the order Logs, Log1, a name such as run and Log2, these give \Logs\run.log;
        /// Log1 supplies the separator that Logs lacks.
        /// </summary>
        public const string Logs = "\\Logs";
        public const string Log2 = ".log";
        public const string Log1 = "\\";
        public const string LogRecord = "Record";
        public const string LogsRecord = "Logs";
        public const string Element = @"Element";
        public const string Name = "Name";
        public const string AnaMode = "AnaMode";
        public const string SampleVolume = "SampleVolume";
        public const string StirTime = "StirTime";
        public const string SettleTime = "SettleTime";
        /// <summary>
        /// Numeric doubles that share their names with the PreHeatTempC and PreHeatTime key strings
        /// below; the strings are the names, these are the values.
        /// </summary>
        public const double PreHeatTempCVal = 50;
        public const double PreHeatTimeVal = 3;
        public const String AddWaterBeforePurge = "AddWaterBeforePurge";
        public const String PreHeat = "PreHeat";
        public const String PreHeatStir = "PreHeatStir";
        public const String PreHeatTempC = "PreHeatTempC";
        public const String PreHeatTime = "PreHeatTime";
        public const String StirDuringPurge = "StirDuringPurge";

        //Added for importing .mth file
        public const String LastLoadedMethodFilePath = "Value is initialized in Initialize() function";
        public const String MethodAddDel = "...";
        /// <summary>
        /// FileNameExtAll is a wildcard search pattern, while FileNameExt is the bare extension
        /// used for appending or comparing; LoadedMethods already ends in the same .mth.
        /// </summary>
        public const String FileNameExtAll = "*.mth";
        public const String FileNameExt = ".mth";
        public const String SequenceFileNameExt = ".SEQ";
        /// <summary>
        /// Methods and LoadedMethods each start with a backslash and have no trailing one, so
        /// Methods + LoadedMethods gives \Methods\LastLoadedMethods.mth.
        /// </summary>
        public const String Methods = @"\Methods";
        public const String LoadedMethods = @"\LastLoadedMethods.mth";
        public const String DeleteError = "'Default' method can not be deleted.";
        /// <summary>
        /// MethodKeyActive is the single quote that opens a method name: MethodKeyActive + X +
        /// ActiveMethodKeyDelete yields "'X' method is the active method. Active method can not be
        /// deleted.", and the same prefix pairs with MethodKeyCurrentSequence to give "'X' method
        /// is used in currently loaded sequence...".
        /// </summary>
        public const String MethodKeyActive = "'";
        public const String ActiveMethodKeyDelete = "' method is the active method. Active method can not be deleted.";
        public const String MethodKeyCurrentSequence = "' method is used in currently loaded sequence. This method can not be deleted.";

        //Added for Serial port and Async logging to a debug file...
        public const String PortName = "COM1";
        /// <summary>
        /// An int, unlike the string baud rate options above, so it can be used where a numeric
        /// rate is needed without parsing; its value matches validBaudRate1.
        /// </summary>
        public const int BaudRate = 9600;
        public const String DebugLogPath = "OIC4670AS_Debug.txt";
        public const String EnableDebugLog = "EnableDebugLog";
        public const String DebugLog = "OIC4670AS_Debug.txt";
        public const String None = "None";
        public const String CrrntVersionNumber = "CurrentVersionNumber";
        public const string SaveFailed = "Failed to save method";
        public const string LoadFailed = "Failed to load method";

        //RunSequence summary
        public const String TrayDefExt = ".TRAY";
        public const String Sequence = @"\RunSequence";
        public const String ActiveSequence = @"\ActiveSequence.SEQ";
        public const String ActSeq = "Active.seq";
        /// <summary>
        /// Key names grouped under the run sequence summary; AnaModeID has the same text as AnaMode
        /// above, so both resolve to the one key "AnaMode".
        /// </summary>
        public const String RowID = "RowId";
        public const String TrayID = "TrayId";
        public const String VialID = "VialId";
        public const String RepsID = "Reps";
        public const String MethodName = "MethodName";
        public const String AnaModeID = "AnaMode";
        public const String OutOrder = "OutOfOrder";
        public const String Status = "Status";
        public const String RunStatus = @"\RunStatus";
        /// <summary>
        /// RunStatus + RunStatusCookies gives \RunStatus\RunStatusCookies.txt, and SelfTestStatus +
        /// SelfTestStatusCookies gives \SelfTestStatus\SelfTestStatus.txt.
        /// </summary>
        public const String RunStatusCookies = @"\RunStatusCookies.txt";
        public const String SelfTestStatus = @"\SelfTestStatus";
        public const String SelfTestStatusCookies = @"\SelfTestStatus.txt";
        #endregion

        #region IDisposable
        /// <summary>
        /// Becomes true on the first Dispose call and is never reset afterwards.
        /// </summary>
        private Boolean m_bIsDisposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(Boolean Disposing)
        {
            if (!m_bIsDisposed)
            {
                
            }
            m_bIsDisposed = true;
        }
        #endregion
    }
}
