using System;
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    // The enums and SimulatorApps below stand again, fuller, in their own files (eKeyType.cs, eProductMapType.cs, SimulatorApps.cs, ...), which every caller uses; this older layout stays out of the build.
#if DDS_OLDER_LAYOUT
    /// <summary>
    /// Members are numbered implicitly from zero and stored as I4 inside the records, so new key
    /// types must only be appended at the end or existing records will decode to the wrong type.
    /// </summary>
    public enum eKeyType { NonSuppliedKeyType, DeNovoKeyType, FourDNavKeyType, FusionKeyType, INSAppKeyType, MetrologyAppKeyType, RangerKeyType, SimpleKeyType, SurveyToolKeyType, SimulatorAppsKeyType, TimedSimpleKeyType }

    /// <summary>
    /// Define product types
    /// </summary>
    public enum eDeNovoProductType { DeNovoLUSBL, DeNovoSubsea, DeNovoAH, DeNovoDPI, DeNovoSubsea6, DeNovoDP, DeNovoSubsea6m, DeNovoControl, DeNovoHPR }
    public enum eProductSimpleType { SimpleTrackInstrument, SimpleRngInstrument }

    public enum eTimedSimpleProductType { TimedSimpleTrackInstrument, TimedSimplePosInstrument, TimedSimpleSolution }
    public enum eProductSurveyToolType { SurveyToolStandardProduct, SurveyToolPCSerial }
    public enum eSurveyToolSubProductType { SoundingNavStandaloneProduct, HeaveProduct }
    public enum e4DNavProductType { FourDNavStandardProduct, FourDNavPCSerial }
    public enum eFusionProductType { FusionLocalGeodesy, FusionEPSGGeodesy, FusionDataManagement, FusionShowReferenceFrames }
    public enum eINSProductType { INSApp, SubseaINSApp, INS_SRPND, INS_ZUPT, INS_ZMD, INS_RSPND }
    public enum eProductMapType
    {
        /// <summary>
        /// eMapMinusOne is pinned to -1 so that eNoProduct starts at zero; inserting or reordering
        /// members shifts every later value, and those values are stored as raw I4 in the product
        /// record.
        /// </summary>
        eMapMinusOne = -1, eNoProduct, eDeNovo, eDeNovoAcoustic, eSimple, eSimulatorApps, eSurveyTool, eFourDNav, eFusion, eINSApp, eSubSeaINSApp, eINS_SRPND, eINS_ZUPT, eINS_ZMD,
        eINS_RSPND, eRanger, eSurveyDataLogger, eMetrology, eTimedSimple
    }

    /// <summary>
    /// Each expired state follows its live counterpart in the same order (eTrial..eCount, then
    /// eTrialExpired..eCountExpired), and the stored integer depends on that position, so new
    /// members belong at the end.
    /// </summary>
    public enum eExpiryType { eNoExpiry, eTrial, eDate, eJob, eCount, eTrialExpired, eDateExpired, eJobExpired, eCountExpired }

    /// <summary>
    /// Every product struct is fixed at 512 bytes with explicit offsets so that it can be overlaid
    /// in Product; the fields sit at the front and the rest of the block stays unused.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512), Serializable]
    public struct SimulatorApps
    {
        // Simulater Apps
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eKeyType SimulatorAppsKeyType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        /// <summary>
        /// The countdown is unsigned, so any code that decrements it must stop at zero, or it wraps
        /// to uint.MaxValue.
        /// </summary>
        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        /// <summary>
        /// The meaning of this value depends on ExpiryType, so it is signed and is only interpreted
        /// together with that field.
        /// </summary>
        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int Status;

    }
#endif

    /// <summary>
    /// Unlike the smaller records, this one fills offsets up to 276 of its 512 bytes, so new flags
    /// must go past the last used offset to keep stored records readable.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct DeNovo
    {
        // DeNovo Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public int Version;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eDeNovoProductType DeNovoType;

        [FieldOffset(12), MarshalAs(UnmanagedType.I4)]
        public eKeyType DeNovoKeyType;

        [FieldOffset(16), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        /// <summary>
        /// Each bool is marshalled as a 4-byte Win32 BOOL, which is why flags advance in steps of
        /// four rather than one.
        /// </summary>
        [FieldOffset(20), MarshalAs(UnmanagedType.Bool)]
        public bool LUSBL;

        [FieldOffset(24), MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;

        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool DualRedundant;

        [FieldOffset(32), MarshalAs(UnmanagedType.Bool)]
        public bool MRAMS;

        [FieldOffset(36), MarshalAs(UnmanagedType.Bool)]
        public bool Geodesy;

        [FieldOffset(40), MarshalAs(UnmanagedType.Bool)]
        public bool RemoteUI;

        [FieldOffset(44), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(48), MarshalAs(UnmanagedType.I4)]
        public int Status;

        [FieldOffset(52), MarshalAs(UnmanagedType.Bool)]
        public bool ThirdPartyAttitude;

        [FieldOffset(56), MarshalAs(UnmanagedType.Bool)]
        public bool DPINS;

        [FieldOffset(60), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(64), MarshalAs(UnmanagedType.Bool)]
        public bool Survey;

        [FieldOffset(68), MarshalAs(UnmanagedType.Bool)]
        public bool RiserProfiling;

        [FieldOffset(72), MarshalAs(UnmanagedType.Bool)]
        public bool SubseaINS;

        [FieldOffset(76), MarshalAs(UnmanagedType.Bool)]
        public bool Replay;

        [FieldOffset(80), MarshalAs(UnmanagedType.Bool)]
        public bool Reprocess;

        [FieldOffset(84), MarshalAs(UnmanagedType.Bool)]
        public bool LBL;

        [FieldOffset(88), MarshalAs(UnmanagedType.Bool)]
        public bool MultiUser;

        [FieldOffset(92), MarshalAs(UnmanagedType.Bool)]
        public bool RawData;

        [FieldOffset(96), MarshalAs(UnmanagedType.Bool)]
        public bool HPRBcn;

        [FieldOffset(100), MarshalAs(UnmanagedType.Bool)]
        public bool PCSerialPorts;

        /// <summary>
        /// MaxRange and MaxTargets are unsigned 4-byte limits; a value read through another product
        /// view at these offsets has no meaning as a limit.
        /// </summary>
        [FieldOffset(104), MarshalAs(UnmanagedType.U4)]
        public uint MaxRange;

        [FieldOffset(108), MarshalAs(UnmanagedType.U4)]
        public uint MaxTargets;

        [FieldOffset(112), MarshalAs(UnmanagedType.Bool)]
        public bool C6Beacon;

        [FieldOffset(116), MarshalAs(UnmanagedType.Bool)]
        public bool C5Beacon;

        [FieldOffset(120), MarshalAs(UnmanagedType.Bool)]
        public bool DPT6Beacon;

        [FieldOffset(124), MarshalAs(UnmanagedType.Bool)]
        public bool DPTBeacon;

        [FieldOffset(128), MarshalAs(UnmanagedType.Bool)]
        public bool DPT6iBeacon;

        [FieldOffset(132), MarshalAs(UnmanagedType.Bool)]
        public bool DPTiBeacon;

        [FieldOffset(136), MarshalAs(UnmanagedType.Bool)]
        public bool GC6Beacon;

        [FieldOffset(140), MarshalAs(UnmanagedType.Bool)]
        public bool GC5Beacon;

        [FieldOffset(144), MarshalAs(UnmanagedType.Bool)]
        public bool WSM6Beacon;

        [FieldOffset(148), MarshalAs(UnmanagedType.Bool)]
        public bool WSM6PlusBeacon;

        [FieldOffset(152), MarshalAs(UnmanagedType.Bool)]
        public bool WSMBeacon;

        [FieldOffset(156), MarshalAs(UnmanagedType.Bool)]
        public bool WMTBeacon;

        [FieldOffset(160), MarshalAs(UnmanagedType.Bool)]
        public bool PVTBeacon;

        [FieldOffset(164), MarshalAs(UnmanagedType.Bool)]
        public bool NanoBeacon;

        [FieldOffset(168), MarshalAs(UnmanagedType.Bool)]
        public bool SSTBeacon;

        [FieldOffset(172), MarshalAs(UnmanagedType.Bool)]
        public bool OBCBeacon;

        [FieldOffset(176), MarshalAs(UnmanagedType.Bool)]
        public bool PGTBeacon;

        [FieldOffset(180), MarshalAs(UnmanagedType.Bool)]
        public bool AODCBeacon;

        [FieldOffset(184), MarshalAs(UnmanagedType.Bool)]
        public bool ChartBackdrops;

        [FieldOffset(188), MarshalAs(UnmanagedType.Bool)]
        public bool BPTBeacon;

        [FieldOffset(192), MarshalAs(UnmanagedType.Bool)]
        public bool AvTrak2Beacon;

        [FieldOffset(196), MarshalAs(UnmanagedType.Bool)]
        public bool AvTrak6Beacon;

        [FieldOffset(200), MarshalAs(UnmanagedType.Bool)]
        public bool USBL;

        [FieldOffset(204), MarshalAs(UnmanagedType.Bool)]
        public bool RovNav6Beacon;

        [FieldOffset(208), MarshalAs(UnmanagedType.Bool)]
        public bool RovNav5Beacon;

        [FieldOffset(212), MarshalAs(UnmanagedType.Bool)]
        public bool LMFBand;

        [FieldOffset(216), MarshalAs(UnmanagedType.Bool)]
        public bool MFBand;

        [FieldOffset(220), MarshalAs(UnmanagedType.Bool)]
        public bool HFBand;

        [FieldOffset(224), MarshalAs(UnmanagedType.Bool)]
        public bool OBC;

        [FieldOffset(228), MarshalAs(UnmanagedType.Bool)]
        public bool LockJobInTracking;

        [FieldOffset(232), MarshalAs(UnmanagedType.U4)]
        public uint MaxVehicleNum;

        [FieldOffset(236), MarshalAs(UnmanagedType.U4)]
        public uint MaxTcvrNum;

        [FieldOffset(240), MarshalAs(UnmanagedType.Bool)]
        public bool SingleJobOnly;                      // Can only track beacons in one job at a time

        [FieldOffset(244), MarshalAs(UnmanagedType.Bool)]
        public bool DP;                                 // DP Module

        [FieldOffset(248), MarshalAs(UnmanagedType.Bool)]
        public bool ShowReferenceFrames;                // Show reference Frame 

        [FieldOffset(252), MarshalAs(UnmanagedType.Bool)]
        public bool WRTBeacon;

        [FieldOffset(256), MarshalAs(UnmanagedType.Bool)]
        public bool PGT6Beacon;

        [FieldOffset(260), MarshalAs(UnmanagedType.Bool)]
        public bool C6MegaBeacon;

        [FieldOffset(264), MarshalAs(UnmanagedType.Bool)]
        public bool SST2Beacon;

        [FieldOffset(268), MarshalAs(UnmanagedType.Bool)]
        public bool TelemetryTracking;

        // changes for D06N-144179 and D06N-144192
        [FieldOffset( 272), MarshalAs(UnmanagedType.Bool)] 
        public bool DPFixedFlag;

        // Flags read by the security tool, after the last used offset (272)
        [FieldOffset(276), MarshalAs(UnmanagedType.Bool)]
        public bool RemoteControl;

        [FieldOffset(280), MarshalAs(UnmanagedType.Bool)]
        public bool ExtendedRangePack;

        [FieldOffset(284), MarshalAs(UnmanagedType.Bool)]
        public bool RoboticsPack;

        [FieldOffset(288), MarshalAs(UnmanagedType.Bool)]
        public bool PanPort;

        [FieldOffset(292), MarshalAs(UnmanagedType.Bool)]
        public bool RemoteMonitoring;

        [FieldOffset(296), MarshalAs(UnmanagedType.Bool)]
        public bool UDP;

        [FieldOffset(300), MarshalAs(UnmanagedType.Bool)]
        public bool DeploymentMachine;

        [FieldOffset(304), MarshalAs(UnmanagedType.Bool)]
        public bool AverageFixTool;

        [FieldOffset(308), MarshalAs(UnmanagedType.Bool)]
        public bool VehicleRefPoints;

        [FieldOffset(312), MarshalAs(UnmanagedType.Bool)]
        public bool CIS;

        [FieldOffset(316), MarshalAs(UnmanagedType.Bool)]
        public bool SST6Beacon;

        [FieldOffset(320), MarshalAs(UnmanagedType.Bool)]
        public bool LRTBeacon;

        [FieldOffset(324), MarshalAs(UnmanagedType.Bool)]
        public bool Avtrack6NanoBeacon;

        [FieldOffset(328), MarshalAs(UnmanagedType.Bool)]
        public bool DMBeacon;

        [FieldOffset(332), MarshalAs(UnmanagedType.Bool)]
        public bool Release6Beacon;

        [FieldOffset(336), MarshalAs(UnmanagedType.Bool)]
        public bool SixGOemModem;

        [FieldOffset(340), MarshalAs(UnmanagedType.Bool)]
        public bool Nano6Beacon;

        [FieldOffset(344), MarshalAs(UnmanagedType.Bool)]
        public bool OfficeVariant;
    }

    // TimedSimple, Simple and SurveyTool stand again, fuller, in their own files; this older layout stays out of the build.
#if DDS_OLDER_LAYOUT
    /// <summary>
    /// The field order here differs from SimulatorApps: ExpiryType sits at 16 rather than 8, so the
    /// same offset holds different fields depending on the product view.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512), Serializable]
    public struct TimedSimple
    {
        // TimedSimple Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eTimedSimpleProductType TimedSimpleType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType TimedSimpleKeyType;

        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }

    [StructLayout(LayoutKind.Explicit, Size = 512), Serializable]
    public struct Simple
    {
        // Simple Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eProductSimpleType SimpleType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType SimpleKeyType;

        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }

    /// <summary>
    /// This record carries an extra SubProductType at offset 8, which pushes the key type to 12 and
    /// leaves ExpiryType at 24, after ExpiryInfo.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512), Serializable]
    public struct SurveyTool
    {
        // Survey Tool Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eProductSurveyToolType ProductType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eSurveyToolSubProductType SubProductType;

        [FieldOffset(12), MarshalAs(UnmanagedType.I4)]
        public eKeyType SurveyKeyType;

        [FieldOffset(16), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(28), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }
#endif


    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct FourDNav
    {
        // 4DNav Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public e4DNavProductType e4DNavType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType FourDNavKeyType;

        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }


    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Fusion
    {
        // Fusion Product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eFusionProductType FusionType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType FusionKeyType;

        /// <summary>
        /// Version is unsigned here but signed in DeNovo, so comparisons must go through the view
        /// that matches eType.
        /// </summary>
        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint Version;

        [FieldOffset(16), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(20), MarshalAs(UnmanagedType.Bool)]
        public bool BlueMarble;

        [FieldOffset(24), MarshalAs(UnmanagedType.Bool)]
        public bool DVL;

        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool PSONRNG;

        [FieldOffset(32), MarshalAs(UnmanagedType.Bool)]
        public bool INS;

        [FieldOffset(36), MarshalAs(UnmanagedType.Bool)]
        public bool MaxRangeUnlimited;

        [FieldOffset(40), MarshalAs(UnmanagedType.Bool)]
        public bool Diagnostics;

        /// <summary>
        /// This slot is still part of the layout; removing it would shift ExpiryInfo and every
        /// later field.
        /// </summary>
        [FieldOffset(44), MarshalAs(UnmanagedType.Bool)]
        public bool NotUsed;

        [FieldOffset(48), MarshalAs(UnmanagedType.Bool)]
        public bool SimMode;

        [FieldOffset(52), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(56), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(60), MarshalAs(UnmanagedType.I4)]
        public int Status;

        /// <summary>
        /// This flag comes after Status at offset 64 so that the earlier offsets stay unchanged.
        /// </summary>
        [FieldOffset(64), MarshalAs(UnmanagedType.Bool)]
        public bool EPSGGeodesy;
    }

    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct INSApp
    {
        // INS Application product
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eINSProductType INSAppType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType INSAppKeyType;

        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !! 

        [FieldOffset(20), MarshalAs(UnmanagedType.Bool)]
        public bool USBL;

        [FieldOffset(24), MarshalAs(UnmanagedType.Bool)]
        public bool LBL;

        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool GPS;

        [FieldOffset(32), MarshalAs(UnmanagedType.Bool)]
        public bool ExtPosition;                            // SRS

        [FieldOffset(36), MarshalAs(UnmanagedType.Bool)]
        public bool DVL;

        [FieldOffset(40), MarshalAs(UnmanagedType.Bool)]
        public bool Pressure;

        [FieldOffset(44), MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;

        [FieldOffset(48), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(52), MarshalAs(UnmanagedType.I4)]
        public int Status;

        [FieldOffset(56), MarshalAs(UnmanagedType.Bool)]
        public bool ZUPT;

        [FieldOffset(60), MarshalAs(UnmanagedType.Bool)]
        public bool ZMD;

        [FieldOffset(64), MarshalAs(UnmanagedType.Bool)]
        public bool Metrology;

        /// <summary>
        /// Sensor is a 4-byte unsigned value that follows the flag block and ends the used area at
        /// byte 72.
        /// </summary>
        [FieldOffset(68), MarshalAs(UnmanagedType.U4)]
        public uint Sensor;

    }

    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct MetrologyApp
    {
        // Metrology Application
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        /// <summary>
        /// The enum type of this field is declared outside this file, but it is still stored as a
        /// 4-byte integer like the other product types.
        /// </summary>
        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eMetrologyProductType MetrologyAppType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType MetrologyAppKeyType;

        [FieldOffset(12), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(16), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!

        [FieldOffset(24), MarshalAs(UnmanagedType.Bool)]
        public bool Planning;

        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool DataCollection;

        [FieldOffset(32), MarshalAs(UnmanagedType.Bool)]
        public bool ViewData;

        [FieldOffset(36), MarshalAs(UnmanagedType.Bool)]
        public bool Calculation;

        [FieldOffset(40), MarshalAs(UnmanagedType.Bool)]
        public bool Reporting;

        [FieldOffset(44), MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;

        [FieldOffset(48), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }

    /// <summary>
    /// Here the key type and expiry fields come after the feature flags, at 44 and above, unlike
    /// the other records where they appear near the start.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Ranger
    {
        // For SonaRanger
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;
        /// <summary>
        /// The transponder limit is unsigned, so a zero value is stored as zero and never as a
        /// negative.
        /// </summary>
        [FieldOffset(4), MarshalAs(UnmanagedType.U4)]
        public uint MaxTrackTpdr;
        [FieldOffset(8), MarshalAs(UnmanagedType.Bool)]
        public bool MFTcvrs;
        [FieldOffset(12), MarshalAs(UnmanagedType.Bool)]
        public bool ScoutTcvrs;
        [FieldOffset(16), MarshalAs(UnmanagedType.Bool)]
        public bool HPRChannels;
        [FieldOffset(20), MarshalAs(UnmanagedType.Bool)]
        public bool MFSonChannels;
        [FieldOffset(24), MarshalAs(UnmanagedType.Bool)]
        public bool HFSonChannels;
        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool Compatts;
        [FieldOffset(32), MarshalAs(UnmanagedType.Bool)]
        public bool PingStacking;
        [FieldOffset(36), MarshalAs(UnmanagedType.Bool)]
        public bool RgrDiagnostics;
        [FieldOffset(40), MarshalAs(UnmanagedType.Bool)]
        public bool RgrMaxRangeUnlimited;
        [FieldOffset(44), MarshalAs(UnmanagedType.I4)]
        public eKeyType RgrKeyType;
        [FieldOffset(48), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;
        [FieldOffset(52), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;       // Info in Job SetupJob Info ListView for Trial and Job Expiry, Days, Results in result for DateExpiry, Counts left for Count Expiry !!
        [FieldOffset(56), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;
        [FieldOffset(60), MarshalAs(UnmanagedType.I4)]
        public int Status;
    }

    /// <summary>
    /// Every product record is overlaid at offset zero in one 512-byte block, so writing through
    /// one view changes the bytes every other view reads. Only the view whose eType matches the
    /// stored map type gives meaningful fields; the rest reinterpret the same bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Product
    {
        /// <summary>
        /// All overlaid structs start with eType at offset 0, so the map type can be read through
        /// any member before choosing which view to use.
        /// </summary>
        [FieldOffset(0)] public SimulatorApps SimulatorProduct;
        [FieldOffset(0)] public Fusion FusionProduct;
        [FieldOffset(0)] public INSApp INSAppsProduct;
        [FieldOffset(0)] public Ranger RangerProduct;
        [FieldOffset(0)] public Simple SimpleProduct;
        [FieldOffset(0)] public SurveyTool SurveyProduct;
        [FieldOffset(0)] public FourDNav FourDNavProduct;
        [FieldOffset(0)] public MetrologyApp MetrologyProduct;
        [FieldOffset(0)] public TimedSimple TimedSimpleProduct;
        [FieldOffset(0)] public DeNovo DeNovoProduct;
        [FieldOffset(0)] public SMARTApps SMARTProduct;
        [FieldOffset(0)] public Proteus ProteusProduct;
        [FieldOffset(0)] public HydroPosApp HydroPosProduct;
    }
}
