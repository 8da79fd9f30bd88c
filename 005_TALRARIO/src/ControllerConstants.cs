/*
 * Holds the fixed display texts and small limits for the instrument controller. These are the
 * names of system, LV20 (listed under IDEX) and XYZ macros, a second set of XYZ position names,
 * leak-check prompts, and symbols for pass, fail and paging. The const members are compile-time
 * constants, so their values are copied into any code that refers to them. The four static strings
 * at the end are ordinary fields that can be reassigned at run time.
 */
namespace TALRARIO
{
    /// <summary>
    /// With no access modifier the class is internal to its assembly, and it has no instance
    /// members, only constants and static fields.
    /// </summary>
    class ControllerConstants
    { 
        #region System Command Constants
        /// <summary>
        /// The system macro texts are all distinct within this region, so each string identifies
        /// exactly one system macro.
        /// </summary>
        public const string SystemMacroLeakCheck = "Leak Check";
        public const string SystemMacroSelfTest = "Self Test";
        public const string SystemMacroCleanup = "System Cleanup";
        public const string SystemMacroCleanupPTRinse = "System Cleanup P&T Rinse";
        public const string SystemMacroInitialize = "Initialize System & Goto Standby";

        public const string SystemMacroFillWaterStation = "Fill Loop From Water Station";
        public const string SystemMacroFillRinseHOT = "Fill Loop From Rinse HOT";
        public const string SystemMacroFillRinseCOLD = "Fill Loop From Rinse COLD";

        /// <summary>
        /// These four inject texts name the LV20 by letter and differ from the LV20 region's own
        /// "Inject A" to "Inject D" texts, so the two sets never compare equal.
        /// </summary>
        public const string SystemMacroInjectLV20A = "Inject LV20 A";
        public const string SystemMacroInjectLV20B = "Inject LV20 B";
        public const string SystemMacroInjectLV20C = "Inject LV20 C";
        public const string SystemMacroInjectLV20D = "Inject LV20 D";

        public const string SystemMacroXferLoopPnT1 = "Xfer Loop P&T1";
        public const string SystemMacroXferLoopPnT2 = "Xfer Loop P&T2";
        public const string SystemMacroXferWaterNeedle = "Xfer Loop Water Needle";
        public const string SystemMacroXferSoilNeedle = "Xfer Loop Soil Needle";

        public const string SystemMacroDrainPnT1 = "Drain P&T1";
        public const string SystemMacroDrainPnT2 = "Drain P&T2";

        public const string SystemMacroFlushPnT1Gas = "Flush P&T1 Gas";
        public const string SystemMacroFlushPnT2Gas = "Flush P&T2 Gas";
        public const string SystemMacroFlushWaterNeedleGas = "Flush Water Needle Gas";
        public const string SystemMacroFlushSoilNeedleGas = "Flush Soil Needle Gas";
        public const string SystemMacroFlushWasteLinesGas = "Flush Waste Lines Gas";

        public const string SystemMacroSafeCheck = "Safe Check";
        #endregion

        #region IDEX Command Constants
        /// <summary>
        /// Per-channel inject and prime texts cover A to D, and three texts follow for whole-unit
        /// actions: vent all, pressurize and inject all.
        /// </summary>
        public const string LV20MacroInjectA = "Inject A";
        public const string LV20MacroInjectB = "Inject B";
        public const string LV20MacroInjectC = "Inject C";
        public const string LV20MacroInjectD = "Inject D";

        public const string LV20MacroPrimeA = "Prime A";
        public const string LV20MacroPrimeB = "Prime B";
        public const string LV20MacroPrimeC = "Prime C";
        public const string LV20MacroPrimeD = "Prime D";
        public const string LV20MacroVentAll = "Vent All";
        public const string LV20MacroPressurize = "Pressurize";
        public const string LV20MacroInjectAll = "Inject All";
        #endregion

        #region XYZ Command Constants
        public const string XYZMacroHome = "Home";
        public const string XYZMacroMoveVialToWaterPosition = "Move Vial To Water Position";
        public const string XYZMacroReturnVialFromWaterPosition = "Return Vial From Water Position";
        public const string XYZMacroMoveVialToSoilPosition = "Move Vial To Soil Position";
        public const string XYZMacroReturnVialFromSoilPosition = "Return Vial From Soil Position";
        public const string XYZMacroGoToWaterReadyPosition = "Go To Water Ready Position";
        public const string XYZMacroGoToSoilReadyPosition = "Go To Soil Ready Position";
        public const string XYZMacroGoToVial = "Go To Vial";
        public const string XYZMacroGoToWaterPosition = "Go To Water Position";
        public const string XYZMacroGoToSoilPosition = "Go To Soil Position";
        public const string XYZMacroCalibrateHome = "Calibrate Home";
        public const string XYZMacroTestALLPositions = "Test ALL Positions";
        public const string XYZMacroTestRunCorner = "Test Run Corner";
        public const string XYZMacroSpare = "Spare";
        #endregion

        #region XYZ Command Constants For Available Positions

        /// <summary>
        /// These five position names hold exactly the same text as XYZMacroGoToVial, the two
        /// ready-position macros and the water and soil position macros above, so comparing by
        /// value cannot tell the two sets apart.
        /// </summary>
        public const string XYZPositionMacroGoToVial = "Go To Vial";
        public const string XYZPositionMacroGoToWaterReady = "Go To Water Ready Position";
        public const string XYZPositionMacroGoToWater = "Go To Water Position";
        public const string XYZPositionMacroGoToSoilReady = "Go To Soil Ready Position";
        public const string XYZPositionMacroGoToSoil = "Go To Soil Position";

        #endregion


        /// <summary>
        /// Placeholder text of four dashes, shown in place of a value that is not known.
        /// </summary>
        public const string Unknown = "----";
        /// <summary>
        /// Being const, a changed limit takes effect only in code rebuilt against this class.
        /// </summary>
        public const int MaxUndoLimit = 10;
        /// <summary>
        /// StartLeakCheck1 ends with "set to " and StartLeakCheck2 begins with " psi.", so they
        /// read as one prompt with a pressure number placed between them, e.g. "...set to 40 psi."
        /// Two \n in a row give a blank line.
        /// </summary>
        public const string StartLeakCheck1 = "Attach tubing assembly to Pressure Sensor Port on front of 4100 main tower. \n\nVerify N2 Regulator is set to ";
        public const string StartLeakCheck2 = " psi. \n\nClick Start to begin Leak Check.";
        /// <summary>
        /// Both the end and cancel messages close by asking to turn the He flow valve on and
        /// reconnect the lines; only the end message also asks to remove the leak-check fittings.
        /// </summary>
        public const string EndLeakCheck = "Test Completed successfully.\n\nRemove ALL Leak Check fittings and attachments.\nTurn He Flow Valve to ON position. \n\nReconnect all lines.";
        public const string CancelLeakCheck = "Test has been canceled. \n\nTurn He Flow Valve to ON position. \n\nReconnect all lines.";
        /// <summary>
        /// U+2714 is a heavy check mark and U+2718 a heavy ballot X; unlike the constants above,
        /// these are plain static fields.
        /// </summary>
        public static string strPass = "\u2714";
        public static string strFailed = "\u2718";
        public static string strPrev = "<";
        public static string strNext = ">";

    }
}
