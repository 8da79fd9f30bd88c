/*
 * Holds the fixed text, lookup keys, sizes and resource paths that the view layer reads, with no
 * methods and no logic of its own. Members come in two kinds: const members are fixed when the
 * code is compiled and are read through the type, while the non-const string fields are filled by
 * LocalizedStrings.GetLocalizedString (or a literal) when an instance is constructed and can only
 * be read through that instance. Because C# copies const values into every assembly that reads
 * them, changing a const takes effect elsewhere only after those assemblies are rebuilt. Many
 * strings are fragments with leading or trailing spaces or line breaks that read as sentences only
 * when joined with other text. Some members share the same value, so comparing by value cannot
 * tell them apart.
 */
using SyviRix;
using System;
using System.Text;

namespace TALRARIO.View
{
    /// <summary>
    /// No constructor is declared, so the default parameterless one runs every field initializer in
    /// declaration order, and each new instance repeats all of the localized lookups. An exception
    /// thrown by any lookup propagates out of the constructor, and no instance is produced.
    /// </summary>
    public class ViewConstants
    {
        #region Constants
        //Left Navigation Tree View Constants
        public const string constComputedAndVirtualChannels = "Computed Channels";
        /// <summary>
        /// The lookup runs once per constructed instance. Afterwards the field is an ordinary
        /// public field that is neither const nor readonly, so any holder of the instance can
        /// overwrite it.
        /// </summary>
        public string constSignalsAndPeakMarking = LocalizedStrings.GetLocalizedString("IDS_METHOD_SIGNAL_PEAK_MARKING");
        public string constCalibrationTable = LocalizedStrings.GetLocalizedString("IDS_METHOD_CALIBRATION_TABLE");
        public const string constCalibration = "Calibration";
        public const string constTimedEvents = "Timed Events";
        public const string constQualityControl = "Quality Control";
        public const string constConfig = "Configuration";

        //Left Navigation Tree View Constants
        public const string ComputedVirtualChannel = "ComputedVirtualChannel";
        public const string SignalPeakMarking = "SignalPeakMarking";
        public const string CalibrationCurveFittings = "CalibrationCurveFittings";
        public const string CalibrationTable = "CalibrationTable";
        public const string TimedEvent = "TimedEvent";
        /// <summary>
        /// The value differs from both the member name and constQualityControl, so code that
        /// compares against one of them will not match the other.
        /// </summary>
        public const string QualityCOntrol = "QualityControlFreqncy";
        /// <summary>
        /// Unlike the other keys in this group, this value contains a space, so it must be matched
        /// with the space included.
        /// </summary>
        public const string ConfigureInstrument = "Configure Instrument";
        public string constMethodSettings = LocalizedStrings.GetLocalizedString("IDS_SETTINGS");

        //Static Strings
        public const string BuildMethod = "Build Method";
        public const string BuildTray = "Build Tray";
        public const string RunSequence = "Run Sequence";
        public const string ViewLogs = "View Logs";
        public const string PerformMaintenance = "Perform Maintenance";
        public string constOpen = LocalizedStrings.GetLocalizedString("IDS_OPEN");
        public string constSave = LocalizedStrings.GetLocalizedString("IDS_SAVE");

        /// <summary>
        /// These titles are plain words. ErrorMsg and WarningMsg below add three trailing dots, so
        /// an exact comparison must use the matching member.
        /// </summary>
        public const string Error = "Error";
        public const string Pause = "Pause";
        public const string Warning = "Warning";
        public const string Information = "Information";
        public const int UpdateInterval = 1000;
        public const string ErrorMsg = "Error...";
        public const string WarningMsg = "Warning...";
        /// <summary>
        /// This value has no trailing dots, whereas LogErrConfirmationMsg holds "Confirmation..."
        /// with dots. The two are different strings.
        /// </summary>
        public const string Confirmation = "Confirmation";
        public const string Default = "Default";

        #region Config Constants
        /// <summary>
        /// This region mixes localized instance fields with literal instance fields. Both kinds
        /// still need an instance to be read, unlike the const members.
        /// </summary>
        public string PumpOFF = LocalizedStrings.GetLocalizedString("IDS_Manual_Pumpoff");
        public string PumpON = LocalizedStrings.GetLocalizedString("IDS_Manual_Pumpon");
        public string Set = LocalizedStrings.GetLocalizedString("IDS_Manual_Set");
        public string SelfTest = LocalizedStrings.GetLocalizedString("IDS_Self_Test");
        /// <summary>
        /// This field is assigned a literal rather than a lookup, so its text never changes with
        /// the loaded language, even though it is an instance field.
        /// </summary>
        public string LeakCheck = "Leak Check";
        public string SystemCleanup = "System Cleanup";
        public string PnTRinse = "P&T Rinse";
        public string ResetSystem = "System Reset";
        #endregion

        /// <summary>
        /// Inside this class the simple name System binds to this constant before the namespace is
        /// considered. Any namespace-qualified reference written in this class body therefore needs
        /// the global:: prefix.
        /// </summary>
        public const string System = "System";
        public string Explore_Database = LocalizedStrings.GetLocalizedString("IDS_Explore_Database");
        public string ViewSamples = LocalizedStrings.GetLocalizedString("IDS_View_Sample");
        public string ViewCalibration = LocalizedStrings.GetLocalizedString("IDS_View_Calibration");
        public string Start = LocalizedStrings.GetLocalizedString("IDS_Start");
        public string Run = LocalizedStrings.GetLocalizedString("IDS_Start_Run");
        public string Stop = LocalizedStrings.GetLocalizedString("IDS_Stop");
        public string PauseSequence = LocalizedStrings.GetLocalizedString("IDS_Pause");
        public string ResumeSequence = LocalizedStrings.GetLocalizedString("IDS_RESUME");
        public string ViewDilution = "View Dilution";
        /// <summary>
        /// Six separate lookups are made, one key per channel, so adding a channel means adding
        /// both a field and a key.
        /// </summary>
        public string Channel1 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel1");
        public string Channel2 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel2");
        public string Channel3 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel3");
        public string Channel4 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel4");
        public string Channel5 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel5");
        public string Channel6 = LocalizedStrings.GetLocalizedString("IDS_Run_Channel6");
        public string Summary = LocalizedStrings.GetLocalizedString("IDS_Result_Summary");
        public string PrintResults = LocalizedStrings.GetLocalizedString("IDS_Print_Result");
        public string ExportResults = LocalizedStrings.GetLocalizedString("IDS_Export_Result");
        public string SaveResultsAs = LocalizedStrings.GetLocalizedString("IDS_Save_Result_As");
        public string OpenResults = LocalizedStrings.GetLocalizedString("IDS_Open_Result");
        public string GoToHOME = LocalizedStrings.GetLocalizedString("IDS_Go_Home");
        public string GoToWASH = LocalizedStrings.GetLocalizedString("IDS_Go_Wash");
        public string NeedleUP = LocalizedStrings.GetLocalizedString("IDS_Needle_Up");
        public string NeedleDOWN = LocalizedStrings.GetLocalizedString("IDS_Needle_Down");
        public string MovetoVial = LocalizedStrings.GetLocalizedString("IDS_Move_Vial");

        #region Helper Constants
        /// <summary>
        /// These fixed identifiers carry no spaces and are independent of the language, so they can
        /// serve as stable keys.
        /// </summary>
        public const string TimesnTemps = "TimesnTemps";
        public const string VialMotion = "VialMotion";
        public const string XYRobot = "XYRobot";
        public const string PCSettings = "PCSettings";
        public const string DiagnosticConfig = "DiagnosticConfig";
        public const string PnTsConfig = "PnTsConfig";
        public const string GcConfig = "GcConfig";
        public const string Comm = "Comm";
        /// <summary>
        /// These indices run from 0 to 3 consecutively, four slots in total.
        /// </summary>
        public const int IndexA = 0;
        public const int IndexB = 1;
        public const int IndexC = 2;
        public const int IndexD = 3;
        /// <summary>
        /// The path starts with a backslash, so it reads as a suffix for a folder path that has no
        /// trailing separator. Path.Combine treats such a second argument as rooted and would drop
        /// the first part.
        /// </summary>
        public const string PELSATRALogoPath = "\\Icons\\PELSATRA Logo.ico";
        /// <summary>
        /// The separator and trailing space are part of the value. Appending a value gives, for
        /// example, "P1 : " + "Ready" = "P1 : Ready".
        /// </summary>
        public const string PnT1 = "P1 : ";
        public const string PnT2 = "P2 : ";
        public const double VersionNumWidth = 80;
        public const double HWConnWidth = 48;
        /// <summary>
        /// The regular string uses doubled backslashes, which yields the same single separators as
        /// the verbatim @"" paths further down.
        /// </summary>
        public const string AbortOnlyPath = "\\Bitmaps\\AbortOnly.bmp";
        public const string AbortnHomePath = "\\Bitmaps\\AbortNHome.bmp";
        #endregion

        #region Method Constants
        /// <summary>
        /// Joined as SelectMethodTitleOpen + "Soil" + SelectMethodTitle, these give "Open Soil
        /// Method...". The spaces belong to the fragments, so the middle part needs none.
        /// </summary>
        public const string SelectMethodTitleOpen = "Open ";
        public const string SelectMethodTitle = " Method...";
        /// <summary>
        /// Joined with a page name between them, these read "Method has been changed in Calibration
        /// Page. Do want to save the unsaved data ?".
        /// </summary>
        public const string MethodClosingChangedMsg = "Method has been changed in ";
        public const string MethodClosingUnsavedMsg = " Page. Do want to save the unsaved data ?";
        /// <summary>
        /// The embedded "\n" breaks the line, and the reason text is expected to follow directly
        /// after the trailing spaces.
        /// </summary>
        public const string MethodClosingFailedMsg = "Failed to save data.\nReason-  ";
        public const string MethodSaveMsg = " page. ";
        /// <summary>
        /// The value starts with a line break and has no trailing space, so any text appended after
        /// it needs its own leading space.
        /// </summary>
        public const string MethodSaveNewLineMsg = "\nin";
        /// <summary>
        /// These fragments combine for one or for several items. For example, "A" + LogMsg +
        /// LogSaveMsg + LogErrorMsg gives "A is modified. Do you want to save the change?", while
        /// "A" + LogOKMsg + "B" + LogMsgs + LogSaveMsg + LogErrMsg gives "A and B are modified. Do
        /// you want to save the changes?".
        /// </summary>
        public const string LogOKMsg = " and ";
        public const string LogMsgs = " are";
        public const string LogMsg = " is";
        public const string LogSaveMsg = " modified. Do you want to save the change";
        public const string LogErrMsg = "s?";
        public const string LogErrorMsg = "?";
        public const string LogErrConfirmationMsg = "Confirmation...";
        /// <summary>
        /// This differs from MethodClosingFailedMsg in its spacing and punctuation, so the two
        /// cannot be swapped when matching text.
        /// </summary>
        public const string LogSaveFailedMsg = "Failed to save data. \nReason : ";

        #endregion

        #region Method-PeakIntegration Constants
        /// <summary>
        /// OK holds "Ok" with a lower-case k, so an ordinal comparison against "OK" does not match.
        /// </summary>
        public const string Print = "Print";
        public const string Clear = "Clear";
        public const string Add = "Add";
        public const string Export = "Export";
        public const string OK = "Ok";
        public const string Cancel = "Cancel";

        #endregion

        #region Method-Calibration Constants
        /// <summary>
        /// These hold the same text as Print and Export, so comparing the text alone cannot tell a
        /// vial-list action from a peak-integration one.
        /// </summary>
        public const string PrintVialList = "Print";
        public const string ExportVialList = "Export";
        #endregion

        #region Configuration Constants
        /// <summary>
        /// Joined with page names between them, these read "Configuration has been changed in
        /// General, Sound Page(s). Do you want to save the unsaved data ?", with DialogConcatMsg
        /// separating the names.
        /// </summary>
        public const string ConfigClosingChangedMsg = "Configuration has been changed in ";
        public const string ConfigClosingUnsavedMsg = " Page(s). Do you want to save the unsaved data ?";
        public const string ConfigChanged = "Changing the P&T configuration will clear the Active Sequence list.  Click OK to continue.";
        public const string ConfigFailedMsg = "System has failed to save the changes.\nReason: ";
        /// <summary>
        /// This is a bare file name with no folder, so the .NET file APIs resolve it against the
        /// current working directory at the moment of use.
        /// </summary>
        public const string ConfigDiagnosticDebugLogFilePath = "PELSATRA4670AS_DebugLog.txt";
        /// <summary>
        /// The text follows the file-dialog filter format of a description, a pipe, and a wildcard
        /// pattern.
        /// </summary>
        public const string ConfigDiagnosticDebugLogFileFilter = "All Files|*.*";
        public const string AddCommentError = "Comment should not be empty";
        /// <summary>
        /// Joined as AddMsgs + "comment" + AddMsg + "Vial 3", these read "Add comment to Vial 3".
        /// </summary>
        public const string AddMsgs = "Add ";
        public const string AddMsg = " to ";
        /// <summary>
        /// This is a comma followed by one space. string.Join(DialogConcatMsg, names) on three
        /// names gives "A, B, C".
        /// </summary>
        public const string DialogConcatMsg = ", ";
        /// <summary>
        /// These are setting keys that must be spelled exactly. Renaming the member is harmless,
        /// but changing the value alters the key.
        /// </summary>
        public const string PnT1ID = "PnT1ID";
        public const string PnT2ID = "PnT2ID";
        public const string SoilXferConnected1 = "SoilTransferConnected1";
        public const string SoilXferConnected2 = "SoilTransferConnected2";
        /// <summary>
        /// The member name and the value differ, so searching the code by value finds uses that a
        /// search by name misses.
        /// </summary>
        public const string OutOfOrderVials = "HighlightOutOfOrderVials";
        public const string SmartStartEnabled = "IsSmartStartEnabled";
        /// <summary>
        /// This is a verbatim string holding a single quote. Together with the next two fragments,
        /// it wraps two names in quotes around " and ".
        /// </summary>
        public const string ConfigSaveError1 = @"'";
        public const string ConfigSaveError2 = "' and '";
        public const string ConfigSaveError3 = " should not be same";

        #endregion

        #region GridColumnConstants
        // Vial Method manager grid constants
        public const string ColNameMethod = "Method";
        public const string Unknown = "Unknown";
        /// <summary>
        /// This holds the same text as Error, so a string comparison cannot tell which constant
        /// produced it.
        /// </summary>
        public const string LedError = "Error";
        public const int SelectedIndex = -1;
        public const string EmptyMethod = "--";
        #endregion

        #region Hardware related constants

        /// <summary>
        /// These are plain identifier-like keys, matched as exact text. LoopSize has the same value
        /// as SectionInfoLoopSize, so both members produce the same key.
        /// </summary>
        public const string Mode = "Mode";
        public const string MissingVial = "MissingVial";
        public const string LV20InjectionFailure = "LV20InjectionFailure";
        public const string PnTFailure = "PnTFailure";
        public const string PseudoGCStop = "PseudoGCStop";
        public const string PortName = "PortName";
        public const string BaudRate = "BaudRate";
        public const string LookAheadWater = "LookAheadWater";
        public const string LookAheadSoil = "LookAheadSoil";
        public const string SamplePrime = "SamplePrime";
        public const string LoopSize = "LoopSize";
        public const string LV20Pressure = "LV20Pressure";
        public const string RinseTemp = "RinseTemp";
        public const string WaterPosition = "WaterPosition";
        public const string SoilPosition = "SoilPosition";
        public const string RinseWaterPosition = "RinseWaterPosition";
        public const string RinseSoilPosition = "RinseSoilPosition";
        public const string StandbyTemp = "StandbyTemp";
        public const string RinseFill = "RinseFill";
        public const string SampleFill = "SampleFill";
        public const string LoopSettle = "LoopSettle";
        public const string SampleTransfer = "SampleTransfer";
        public const string NeedleFlush = "NeedleFlush";
        public const string PnTDrain = "PnTDrain";
        /// <summary>
        /// Each timing key is the preceding key plus "Time", for example RinseFill becomes
        /// RinseFillTime. Keeping that pattern keeps each pair recognisable.
        /// </summary>
        public const string RinseFillTime = "RinseFillTime";
        public const string SampleFillTime = "SampleFillTime";
        public const string LoopSettleTime = "LoopSettleTime";
        public const string SampleTransferTime = "SampleTransferTime";
        public const string NeedleFlushTime = "NeedleFlushTime";
        public const string PnTDrainTime = "PnTDrainTime";
        public const string WaitMode = "WaitMode";
        public const string SafetyBeep = "SafetyBeep";
        /// <summary>
        /// The sizes are spelled out in words, so these values contain no digits or spaces.
        /// </summary>
        public const string FiveML = "FiveML";
        public const string TenML = "TenML";
        public const string TwentyFiveML = "TwentyFiveML";
        public const string GCReadyPolarity = "GCReadyPolarity";
        //for 3700xlf sysinfo
        public const string RinseWaterTemperature = "RinseWaterTemperature";
        //for 3700xlf sysinfo
        public const string SoilSampleTransferTemp = "SoilSampleTransferTemp";
        //for 3700xlf sysinfo
        public const string SoilOvenTemp = "SoilOvenTemp";
        //for 3700xlf sysinfo
        public const string SoilLiftStationTemp = "SoilLiftStationTemp";
        #endregion

        // Vial Manager constants
        #region Vial Manager constants

        public const string ColNameReps = "Reps";

        // Sequence DataGrid Constants

        public const string ColBindNameVial = "VialId";
        /// <summary>
        /// This holds the same text as ColNameReps. These bind names are matched as exact text, so
        /// any change in spelling or case breaks the match.
        /// </summary>
        public const string ColBindNameReps = "Reps";
        public const string ColBindNameMethod = "MethodName";

        /// <summary>
        /// The repetition count is stored as the string "1", not as a number, so numeric use
        /// requires parsing.
        /// </summary>
        public const string Reps = "1";
        /// <summary>
        /// The value is exactly six space characters, which string.IsNullOrWhiteSpace treats as
        /// blank.
        /// </summary>
        public const string Space6 = "      ";
        public const string BlankOnly = "B";
        /// <summary>
        /// PauseReps is made of dashes only. MethodReps and MethodCleanup contain curly braces, so
        /// passing either as a format string to string.Format would make the braces be read as
        /// format items and throw a FormatException.
        /// </summary>
        public const string PauseReps = "--------";
        public const string MethodReps = "{Pause} ---------";
        public const string MethodCleanup = "{Cleanup} ---------";
        public const string VialNoInfo = "No Info";
        /// <summary>
        /// Joined as Vial + "12" + Vl, these read "Vial 12: ". Both spaces come from the fragments.
        /// </summary>
        public const string Vial = "Vial ";
        public const string Vl = ": ";

        /// <summary>
        /// Menu entries come in pairs: the Name value is a space-free identifier, and the Header
        /// value is the text shown, so changing one does not change the other.
        /// </summary>
        public const string XYTrayMenuAddName = "optionAppendVialsToList";
        public const string XYTrayMenuAddHeader = "Append Vial(s) to List";
        public const string XYTrayMenuDelName = "optionDeleteVials";
        public const string XYTrayMenuDelHeader = "Delete Vial(s)";
        public const string XYTrayVialRemoved = "Vial Removed";
        public const string XYTrayVialAdded = "Vial Added";
        public const string XYTrayAllVialRemoved = "All Vials Removed";
        public const string XYTrayAllVialAdded = "All Vials Added";
        /// <summary>
        /// This matches XYTrayAllVialRemoved except for the trailing " *", so the two can be told
        /// apart.
        /// </summary>
        public const string XYTrayVialsRemoved = "All Vials Removed *";
        public const string XYTrayVialAppend = "Please select some method for these vials";
        public const string XYTrayVialValidateToAppend = "One or more vials from the selected vials is already added to sequence.";
        public const string XYTrayNoVialToAppend = "No vial is selected for this operation.";
        public const string XYTrayVialDelete = "Are you sure to delete vial(s) from sequence?";
        /// <summary>
        /// The text begins with "\n", so it is meant to be appended after another message and
        /// starts on a new line.
        /// </summary>
        public const string XYTrayVialRemovedRedefined = "\nThese vials will be removed from the sequence and redefined.";

        public const string XYTrayMenuClearName = "menuClearVials";
        public const string XYTrayMenuClearHeader = "Clear Vial(s)";


        /// <summary>
        /// Each option is again a pair of an identifier with an "option" prefix and a display
        /// header, following the same split as the tray menu.
        /// </summary>
        public const string VialMenuOptionCleanup = "optionInsertCleanup";
        public const string VialMenuOptionInsertCleanup = "Insert Cleanup(s)";
        public const string VialMenuOptionBlank = "optionInsertBlanks";
        public const string VialMenuOptionInsertBlank = "Insert Blank(s)";
        public const string VialMenuOptionPause = "optionInsertPauses";
        public const string VialMenuOptionInsertPause = "Insert Pause(s)";
        public const string VialMenuOptionDelete = "optionDeleteSelectedLines";
        public const string VialMenuOptionSelectedDelete = "Delete Selected Line(s)";
        public const string VialMenuOptionDeleteAll = "optionDeleteAllLines";
        public const string VialMenuOptionSelectedDeleteAll = "Delete All Lines";
        public const string VialMenuOptionIncrease = "optionIncreaseReps";
        public const string VialMenuOptionIncreaseReps = "Increase Reps";
        public const string VialMenuOptionDecrease = "optionDecreaseReps";
        public const string VialMenuOptionDecreaseReps = "Decrease Reps";
        public const string VialMenuAutoSort = "optionAutoSortVialList";
        public const string VialMenuAutoSortList = "Auto-Sort Vial List";
        public const string VialMenuOptionUndoChange = "optionUndoChange";
        /// <summary>
        /// The two tab characters separate the label from the shortcut text. The string only shows
        /// the shortcut and does not bind any key by itself.
        /// </summary>
        public const string VialMenuOptionUndo = "Undo Change\t\tCtrl + Z";
        public const string VialMenuOptionRedoChange = "optionRedoChange";
        public const string VialMenuOptionRedo = "Redo Change \t\tCtrl + Y";
        public const string VialMenuPrint = "optionPrintVialList";
        public const string VialMenuPrintList = "Print Vial List...";
        public const string VialMenuExport = "optionExportVialList";
        public const string VialMenuExportList = "Export Vial List...";
        public const string VialMenuExportSequence = "optionExportSequence";
        public const string VialMenuExportSequenceList = "Export Sequence...";
        public const string VialMenuImportSequence = "optionImportSequence";
        public const string VialMenuImportSequenceList = "Import Sequence...";

        public const string PnTUsed = "PnTUsed";

        /// <summary>
        /// The quoted word 'Blanks' matches the value of the Blank constant.
        /// </summary>
        public const string InsertBlankError = "Please select a 'Blanks' method to insert blanks.";
        
        /// <summary>
        /// The question has no trailing space, and DeleteSequence begins with a space, so a count
        /// placed between them needs a leading space, as in "selected" + " 3" + " line(s) from this
        /// sequence?".
        /// </summary>
        public const string DeleteSelectedLines = "Are you sure you wish to delete the selected";

        public const string DeleteSequence = " line(s) from this sequence?";

        public const string DeleteLineSequence = "Are you sure you wish to delete all line(s) from this sequence?";

        /// <summary>
        /// The "\n" splits the prompt over two lines.
        /// </summary>
        public const string AutoSort = "All Blanks and Cleanups will be moved to the top of the Vial List.\nClick OK to continue.";

        public const string SaveFileTitle = "Save Tray";
        /// <summary>
        /// Joined around an extension, FileFilter + ".ext" + Filter + ".ext" gives "Tray Files
        /// (*.ext)|*.ext", which fits the description|pattern dialog filter form.
        /// </summary>
        public const string FileFilter = "Tray Files (*";
        public const string Filter = ")|*";

        public const string ExportFailed = "Failed to export the sequence";

        public const string OpenFileTitle = "Open Tray";

        public const string AddRowSequence = "Vials are currently defined in the Vial List which will be overwritten.  Do you wish to continue?";

        public const string ImportFailed = "Failed to import the sequence";

        /// <summary>
        /// This holds the same text as RunLogInformation.
        /// </summary>
        public const string InfoNotAvailable = "This feature is not available in this version";

        /// <summary>
        /// The member names say Method, but the values say State, for example VialMethodDispText
        /// holds "StateDispText". Match by value, not by name.
        /// </summary>
        public const string VialMethodColText = "State";
        public const string VialIdDispText = "VialIdDispText";
        public const string VialPnTDispText = "VialPnTDispText";
        public const string VialRepsDispText = "RepsDispText";
        public const string VialMthDispText = "VialMthDispText";
        public const string VialMethodDispText = "StateDispText";

        //Vials Currently Running
        public const double VialCurrentlyRunningColWidth = 40;
        /// <summary>
        /// These are numeric layout values kept as doubles, unlike the int values below them.
        /// </summary>
        public const double VialCurrentlyRunningTotalColWidth = 50;
        public const int VialCurrentlyRunningListViewHeight = 25;
        /// <summary>
        /// Two rows by five columns gives ten cells.
        /// </summary>
        public const int VialsCurrentlyRunningRows = 2;
        public const int VialsCurrentlyRunningCols = 5;

        #endregion

        #region System Pressure and rinse water temperature constants
        /// <summary>
        /// This is the text "0.0", not a number, so numeric use requires parsing.
        /// </summary>
        public const string AddDataRow = "0.0";
        /// <summary>
        /// The @ prefix changes nothing here because the text has no backslashes.
        /// </summary>
        public const string SystemPressureRow = @"System Pressure (psi) :";
        /// <summary>
        /// The degree sign is a non-ASCII character, so it relies on the source file's encoding
        /// being read correctly by the compiler.
        /// </summary>
        public const string SystemRinseWaterRow = "Rinse Water Temp (°C) :";
        public const string SystemLV20PressureRow = @"LV20 Pressure (psi) :";
        public const double FirstColWidth = 130;
        #endregion

        #region Method page constants
        public const double MethodAnaSplitterDistance=100;
        /// <summary>
        /// Joined as MethodLoadFailed + "M1" + MethodLoadFailedFor + "Soils", these read "Failed to
        /// load method 'M1' for Soils".
        /// </summary>
        public const string MethodLoadFailed = "Failed to load method '";
        public const string MethodLoadFailedFor = "' for ";
        public const double CreatePanelMinHeight = 20;
        public const int CreatePanelHeightPixel = 5;
        public const int CreatePanelHeightStar = 1;
        /// <summary>
        /// These names have no spaces, unlike the column headers that follow.
        /// </summary>
        public const string CreateListsMethodName = "listviewMethodNames";
        public const string CreateListsMethodDetails = "listviewMethodDetails";
        public const string ColFieldHeader = "Fields";
        public const string ColValueHeader = "Values";
        public const double SplitterHeight = 5;
        /// <summary>
        /// The labels end in a colon. AddWaterPurge and AddWaterBeforePurgeTime hold identical
        /// text.
        /// </summary>
        public const string MethodLoopSize = "Loop Size (mL):";
        public const string LV20A = "LV20 A (uL):";
        public const string LV20B = "LV20 B (uL):";
        public const string LV20C = "LV20 C (uL):";
        public const string LV20D = "LV20 D (uL):";
        public const string StirSampling = "Stir Before Sampling:";
        public const string StirTime = "Stir Time (min):";
        public const string SettleTime = "Settle (sec):";
        public const string AddWaterPurge = "Add Water Before Purge:";
        public const string PreHeat = "Preheat:";
        public const string PreHeatStir = "Preheat Stir:";
        public const string PreHeatTemp = "Preheat Temp (°C):";
        public const string PreHeatTime = "Preheat Time (min):";
        public const string StirPurge = "Stir During Purge:";
        public const string PurgeTime = "Purge Time(min):";
        public const string DesorbTime = "Desorb Time(min):";
        public const string XferSweepTime = "XferSweep Time(min):";
        public const string AddWaterBeforePurgeTime = "Add Water Before Purge:";
        public const string NeedleRinses = "# Needle Rinses:";
        public const string PnTRinses = "# P&T Rinses:";
        public const string HotnCold = "Hot/Cold :";
        /// <summary>
        /// Water holds the plural "Waters", while WaterB further down holds "Water", so the two are
        /// not interchangeable.
        /// </summary>
        public const string Water = "Waters";
        public const string Soil = "Soils";
        public const string Blank = "Blanks";
        public const string Cleanup = "Cleanup";

        #endregion
        #region Configurable method editor Constants


        /// <summary>
        /// These section keys are exact text. Some differ from their display labels, for example
        /// SectionPreHeatTemp holds "PreHeatTempC" and SectionInfoSamA holds "SAM_A".
        /// </summary>
        public const string SectionInfoLoopSize = "LoopSize";
        public const string SectionInfoSamA = "SAM_A";
        public const string SectionInfoSamB = "SAM_B";
        public const string SectionInfoSamC = "SAM_C";
        public const string SectionInfoSamD = "SAM_D";
        public const string SectionStirTime = "StirTime";
        public const string SectionSettleTime = "SettleTime";
        public const string SectionPurgeTime = "PurgeTime";
        public const string SectionDesorbTime = "DesorbTime";
        public const string SectionXferSweepTime = "XferSweepTime";
        public const string SectionAddWaterBeforePurgeTime = "AddWaterBeforePurgeTime";
        public const string SectionNeedleRinses = "NeedleRinses";
        public const string SectionHotnCold = "HotnCold";
        public const string SectionPnTRinses = "PnTRinses";
        /// <summary>
        /// This key lacks the "Time" suffix that SectionAddWaterBeforePurgeTime carries, so the two
        /// keys are distinct.
        /// </summary>
        public const string SectionWaterPurge = "AddWaterBeforePurge";
        public const string SectionPreHeat = "PreHeat";
        public const string SectionPreHeatTemp = "PreHeatTempC";
        public const string SectionPreHeatStir = "PreHeatStir";
        public const string SectionPreHeatTime = "PreHeatTime";
        public const string SectionPreStirPurge = "StirDuringPurge";

        #endregion

        #region Configurable Method File Editor Constants

        // helper class constants
        public const string EditorMethodAnaSave = "Method Name should not be blank"; 
        /// <summary>
        /// The "\n" splits the message into two lines.
        /// </summary>
        public const string EditorDuplicateMethod = "Can not save the method.\nMethod name already exists.";
        public const string EditorMethodSaveFailed = "Failed to save data to Method file.";
        /// <summary>
        /// The leading space lets the message follow a name directly, as in "Soil1" +
        /// EditorMethodSaved = "Soil1 has been saved successfully.".
        /// </summary>
        public const string EditorMethodSaved = " has been saved successfully.";
        public const string EditorMethodUnSaved = "Unsaved copy of a method is loaded.\nDo you want to save the method?";
        /// <summary>
        /// Joined as EditorMethodDelete + "Soil1" + EditorMethodDel, these read "Are you sure, you
        /// want to delete method Soil1 ?".
        /// </summary>
        public const string EditorMethodDelete = "Are you sure, you want to delete method ";
        public const string EditorMethodDel = " ?";
        /// <summary>
        /// This holds the same text as EditorMethodAnaSave.
        /// </summary>
        public const string EditorMethodBlank = "Method Name should not be blank";
        public const string EditorMethodDeleteFailed = "Failed to delete the Method file.";
        public const string EditorMethodOpenFailed = "Failed to open method";

        public const string EditorMethodPrint = "This feature is in WIP.";

        /// <summary>
        /// These button names are space-free identifiers, distinct from the Open and Save display
        /// texts held in constOpen and constSave.
        /// </summary>
        public const string EditorMethodOpen = "btnOpen";

        public const string EditorMethodSave = "btnSave";

        public const string EditorMethodSaveAs = "btnSaveAs";

        public const string EditorMethodAnaPrint = "btnPrint";

        public const string EditorMethodAnaDelete = "btnDelete";

        //Conf Method Doc Constants

        public const double EditorSectionFieldHeight = 20.1;

        /// <summary>
        /// The section layout sizes are doubles.
        /// </summary>
        public const double EditorSectionThickness = 5;

        /// <summary>
        /// The caption suffix is a space followed by a colon. The @ prefix has no effect on this
        /// text.
        /// </summary>
        public const string EditorSectionFieldCaption = @" :";

        /// <summary>
        /// Constant concatenation is folded when the code is compiled. Joined with a field name and
        /// the next fragment, this gives "\n'Purge Time' has some invalid value.".
        /// </summary>
        public const string EditorSectionFieldSaveNewLine =  "\n" + "'";

        public const string EditorSectionFieldSave = "' has some invalid value.";
        #endregion

        #region GC Information constants
        /// <summary>
        /// These gas labels end in a colon, in the same style as the status labels below.
        /// </summary>
        public const string Nitrogen = "Nitrogen:";
        public const string Helium = "Helium:";
        #endregion

        #region System Status constants
        public const string Busy = "Busy";

        public const string Ready = "Ready";

        public const string GCReady = "GC Ready:";

        public const string PurgeReady = "Purge Ready:";

        public const string DesorbReady = "Desorb Ready:";

        /// <summary>
        /// This holds the same text as SystemReset.
        /// </summary>
        public const string Reset = "Reset";

        public const string XYCalibrated = "XY Calibrated";

        public const string AtHome = "At Home";

        public const string GripError = "Grip Error";

        public const string XAxisError = "X-Axis Error";

        public const string YAxisError = "Y-Axis Error";

        public const string XEncoderError = "X-Encoder Error";

        public const string YEncoderError = "Y-Encoder Error";

        public const string MacroBusy = "Macro Busy";

        public const string AbortOccurred = "Abort Occurred";

        public const string PressureError = "Pressure Error";

        public const string AtPosition = "At Position";

        public const string SixPortValveConnected = "Six Port Connected";

        public const string SystemReset = "Reset";

        /// <summary>
        /// The value is "Vial" with no trailing space, whereas Vial holds "Vial " with one.
        /// </summary>
        public const string VialInLift = "Vial";

        public const string AxisError = "Axis Error";

        /// <summary>
        /// Despite the name, the value is one space, not an empty string, so string.IsNullOrEmpty
        /// returns false for it.
        /// </summary>
        public const string Empty = " ";

        public const string WaterVials = "Water Vials:";

        public const string SoilVials = "Soil Vials:";

        public const string GripFlow = "Grip Flow (ml/min):";

        public const string TrayTemp = "Tray Temp (°C):";

        #endregion
        #region Maintenance Constants

        public const double TemperatureSetValue = -1;
        public const string PCATemp = "PCA Temp (°C):";
        /// <summary>
        /// Subtracting the start from a code in this range gives 0 for 65 and 3 for 68, the same
        /// four-step span as IndexA through IndexD.
        /// </summary>
        public const int MaintLV20ChannelItemsStart = 65; //Character A
        public const int MaintLV20ChannelItemsEnd = 68; //Character D

        /// <summary>
        /// Like the other maintenance labels, this ends in a colon.
        /// </summary>
        public const string CurrentPosition = "Current Position:";

        public const string ClearStatus = "Clear Status:";

        public const string Abort = "Abort:";

        public const string GoToWaterPosition = "Go To Water Position";

        public const string GoToSoilPosition = "Go To Soil Position";

        public const string GoToHome = "Go To Home";

        public const string Stirrer = "Stirrer";

        public const string PurgeStart = "Purge Start";

        public const string DesorbStart = "Desorb Start";

        public const string AMPSDrain = "AMPS Drain";

        public const string GCStart = "GC Start";

        public const string GCStop = "GC Stop";

        public const string Sample = "Sample";

        public const string Rinse = "Rinse";

        public const string Rotate = "Rotate";

        public const string Home = "Home";

        /// <summary>
        /// The B suffix separates these from Water and Soil above, which hold the plural forms.
        /// </summary>
        public const string WaterB = "Water";

        public const string SoilB = "Soil";

        public const string Go = "Go";

        /// <summary>
        /// The button sizes are ints, while most other layout sizes in this class are doubles.
        /// </summary>
        public const int RelaysBtnWidth = 70;

        public const int SampleLiftBtnWidth = 120;

        public const int DefaultBtnWidth = 60;

        public const int RotateBtnWidth = 147;

        public const int UserSampleLiftBtnHeight = 33;

        public const int UserSampleLiftBtnWidth = 120;

        public const int DefaultBtnHeight = 22;

        /// <summary>
        /// The verbatim strings give single backslashes, the same result as the doubled backslashes
        /// in the earlier paths.
        /// </summary>
        public const string MainConnOK = @"\Bitmaps\HW_CONN_OK.bmp";

        public const string MainConnError = @"\Bitmaps\HW_CONN_ERROR.bmp";

        public const string MainConnDisabled = @"\Bitmaps\HW_CONN_DISABLED.bmp";

        public const string XYZRobotRotateOn = @"\Bitmaps\ROTATE.bmp";

        public const string XYZRobotRotateOff = @"\Bitmaps\Gripper_Released.bmp";

        public const string XYZRobotUpArrow = @"\Bitmaps\ARROW_UP.bmp";

        public const string XYZRobotDownArrow = @"\Bitmaps\ARROW_DOWN.bmp";

        /// <summary>
        /// This name differs from XYZRobotUpArrow only in case, so on a case-insensitive file
        /// system both refer to the same file.
        /// </summary>
        public const string RunLogSortUpArrow = @"\Bitmaps\Arrow_Up.bmp";

        public const string RunLogSortDownArrow= @"\Bitmaps\Arrow_Down.bmp"; 

        #endregion

        #region Run Logs Constants

        /// <summary>
        /// These column headers are display text. RunLogAddColsVial holds the same value as
        /// ColNameVial.
        /// </summary>
        public const string RunLogAddColsDate = "Date";
        public const string RunLogAddColsTime = "Time";
        public const string RunLogAddColsDescription = "Description";
        public const string RunLogAddColsComment = "Comment";
        public const string RunLogAddColsNewValue = "New(Value)";
        public const string RunLogAddColsOldValue = "Old(Value)";
        public const string RunLogAddColsFieldValue = "FieldName";
        public const string RunLogAddColsMethodValue = "MethodName";
        public const string RunLogAddColsVial = "Vial#";
        public const string RunLogAddColsPnT = "P&T";
        public const string RunLogAddColsMethod = "Method";
        /// <summary>
        /// This is a prefix, so appending an index gives, for example, "Column_3".
        /// </summary>
        public const string RunLogAddCols = "Column_";
        public const string RunLogListEmptyClear = "List is already empty. Nothing to clear.";
        public const string RunLogConfirm = "Confirm...";
        /// <summary>
        /// The leading space lets a list name come first, as in "Run Log will be cleared.  Do you
        /// wish to continue?", which keeps the two spaces after the period.
        /// </summary>
        public const string RunLogListClear = " will be cleared.  Do you wish to continue?";
        public const string RunLogInformation = "This feature is not available in this version";

        /// <summary>
        /// A total of 400 divided by a column width of 90 fits four whole columns, with 40 left
        /// over.
        /// </summary>
        public const int RunLogTotalWidth = 400;
        public const double RunLogColWidth = 90;

        #endregion

        #region Station Status Constants

        /// <summary>
        /// The row labels end in " :".
        /// </summary>
        public const string StationStatusRowTime = "Time (min) :";
        public const string StationStatusRowState = "State :";
        public const string StationStatusRowRep = "Rep :";
        public const double StationStatusCreateRowHeight = 105;
        #endregion

        #region  Control Valves Constants

        /// <summary>
        /// These bitmap paths follow the same backslash-prefixed verbatim form as the earlier
        /// bitmap paths.
        /// </summary>
        public const string ControlValvesON = @"\Bitmaps\Valve_ON.bmp";

        public const string ControlValvesOff = @"\Bitmaps\Valve_OFF.bmp";

        public const string ControlValves2WayON = @"\Bitmaps\Valve_1_ON.bmp";

        public const string ControlValves2WayOff = @"\Bitmaps\Valve_1_OFF.bmp";

        /// <summary>
        /// The leading spaces are part of the value, so trimmed or unpadded text will not compare
        /// equal to these labels.
        /// </summary>
        public const string ControlValvesWaterSoilSelect = "    Wtr/Soil";

        public const string ControlValvesWaterNeedleFlush = "Wtr-Ndl Flush";

        public const string ControlValvesRinseHotCold = "Rns Hot/Cold";

        public const string ControlValvesRinseWater = "    Rns/Wtr";

        public const string ControlValvesSoilInjectPurge = "Soil Inj/Prg";

        public const string ControlValvesSoilXferSwp = "Soil Xfer Swp";

        public const string ControlValvesLoopXferGas = "Loop-Xfer Gas";

        public const string ControlValvesWaste = "      Waste";

        public const string ControlValvesPnTSelect1 = "      P&T 1";

        public const string ControlValvesSoilXferIso = " Soil Xfer Iso";

        public const string ControlValvesRemote1 = "    Remote 1";

        public const string ControlValvesPnTSelect2 = "      P&T 2";

        public const string ControlValvesRemote2 = "    Remote 2";

        #endregion

        #region Explorer Constants

        /// <summary>
        /// This holds the same text as RunLogAddColsVial.
        /// </summary>
        public const string ColNameVial = "Vial#";

        public const string ColNamePnT = "P&T#";

        public const string ColNameMth = "Method";

        /// <summary>
        /// These sizes are ints, unlike the double widths used elsewhere in this class.
        /// </summary>
        public const int NewColWidth = 110;

        public const int NewgColHeight = 60;

        public const string ColField = "Field";

        public const string ColValue = "Value";

        #endregion

        #region Run Message Constants

        /// <summary>
        /// These section titles are const literals and are not localized.
        /// </summary>
        public const string PnTConnections = "P&T";
        public const string GC = "GC";
        public const string ErrorHandling = "Error Handling";
        public const string LookAheadProcessing = "Look-Ahead Processing";
        public const string SequenceEditing = "Sequence Editing";
        public const string SmartStart = "Smart Start";
        public const string GeneralSettings = "General Settings";
        public const string LiftPositions = "Lift Positions";
        public const string XYZRobotArm = "XYZ Robot Arm";
        public const string SoilHeater = "Soil Heater";
        public const string LoopsTime = "Loop-Based time settings (sec)";
        public const string StandByTemperature = "Standby Temperature (°C)";
        public const string SampleProcessing = "Sample Processing";
        public const string Sound = "Sound";
        public const string Communications = "Communications";

        #endregion

        #region Diagnostics Constants

        /// <summary>
        /// These names differ only in their final digit, running from 1 to 5.
        /// </summary>
        public const string Section1 = "Section1";
        public const string Section2 = "Section2";
        public const string Section3 = "Section3";
        public const string Section4 = "Section4";
        public const string Section5 = "Section5";
        /// <summary>
        /// These are the temperature station labels. Their text has no colon, unlike the status
        /// labels.
        /// </summary>
        public const string SampleXfer = "Sample Xfer";
        public const string RinseWater = "Rinse Water";
        public const string SoilOven = "Soil Oven";
        public const string SoilStation = "Soil Station";
        public const string PCAAmbient = "PCA Ambient";
        public const string SampleTray = "Sample Tray";





        #endregion

        #region Font Constants
        /// <summary>
        /// The default font is given as a face name and a size.
        /// </summary>
        public const double DefaultFontSize = 10;
        public const string DefaultFontFace = "Arial";
        #endregion
        #endregion
    }
}
