/*
 * Declares the enumerations that name analysis settings read from and written to RST files:
 * sequence sample types, detector and cup choices, curve fitting and baseline options, hardware
 * and tray setups, and system-wide sizes. It also holds the ExchangeDirection that each section's
 * ExchangeData switches on, and the QC set actions. None of these carries behavior; they only give
 * names to values. Apart from QCSetActions and the SamplerTypes aliases, members take consecutive
 * values from 0 in declaration order, so inserting or reordering members changes the number of
 * every later one.
 */
namespace RSTReader
{
    #region Analog settings data structures

    #region Sequence setup
    /// <summary>
    /// COUNT has value 39 and is not the last member: SPL_M1 through qcMSMSDSample continue from
    /// 40, so COUNT does not give the number of sample types.
    /// </summary>
    public enum SampleType
    {
        SPL,
        SYNC,
        CO,
        COHigh,
        COZero,
        STD1,
        STD2,
        STD3,
        STD4,
        STD5,
        STD6,
        STD7,
        STD8,
        STD9,
        STD10,
        STD11,
        STD12,
        ICV,
        CCV,
        CCV1,
        CCV2,
        CCV3,
        RL,
        CCB,
        EFFCHK,
        LFB,
        MS,
        MSD,
        MB,
        LCS,
        SPK,
        SDUP,
        DUP,
        RB,
        User1,
        User2,
        ICB,
        ZERO,
        ManualRB,
        COUNT,
        SPL_M1,
        MS1,
        MSD1,
        SPL_M2,
        MS2,
        MSD2,
        SPL_M3,
        MS3,
        MSD3,
        SPL_M4,
        MS4,
        MSD4,
        STOCK,
        /// <summary>
        /// From BLA to the end, the names follow ordinal string order, so CHECK10 precedes CHECK2
        /// and the lowercase cal names come last; the numeric values follow this listing, not any
        /// numeric suffix in a name.
        /// </summary>
        BLA,
        BLANK_BASELINE,
        BasophilQC,
        CCVCCB,
        CCVCFB,
        CH,
        CHECK1,
        CHECK10,
        CHECK11,
        CHECK12,
        CHECK13,
        CHECK14,
        CHECK15,
        CHECK16,
        CHECK17,
        CHECK18,
        CHECK19,
        CHECK2,
        CHECK20,
        CHECK21,
        CHECK3,
        CHECK4,
        CHECK5,
        CHECK6,
        CHECK7,
        CHECK8,
        CHECK9,
        CHECK_STD,
        Cal,
        CalibrationVerificationStandardSample,
        CleanSample,
        CorrectionFactor,
        DifferentCalibration,
        DryMassSample,
        DryingSample,
        DsTuneComparitor,
        DuplicateMatrixSpike,
        Duplicated,
        DuplicatedOrQC,
        EP,
        EXMR,
        EXRR,
        EXRR1,
        EXRR2,
        EXSR,
        EXSR2,
        EXT_STD_1,
        EXT_STD_2,
        EXT_STD_3,
        EXT_STD_4,
        FieldBlankMatrixSpike,
        HGBQC,
        HighLowLimit,
        HighQC,
        ISI_STD_1,
        ISI_STD_2,
        ISI_STD_3,
        ISI_STD_4,
        IdleSample,
        KCL,
        KCLMDil,
        LegacyMatrixSpikeBlankEllipse,
        LowQC,
        MDil,
        MSASG,
        MSBlankSample,
        MSDASG,
        MSDSEQUENCE,
        MSSEQUENCE,
        MassSpectrometryBufferACalibration,
        MassSpectrometryComponentCalibSample,
        MassSpectrometryDiluteBufferACalibration,
        MassSpectrometryDiluteComponentCalibSample,
        MassSpectrometryDiluteSample,
        MassSpectrometrySample,
        MatrixSpikeAndMatrixSpikeDuplicate,
        MidQC,
        MonocyteQC,
        NMSASG,
        NMSDASG,
        NMSDSEQUENCE,
        NMSSEQUENCE,
        NonExemptedMassSpectrometryDiluteSample,
        NonExemptedMassSpectrometrySample,
        None,
        OC,
        OPT_PK1,
        OZ,
        PLT,
        PLTMDil,
        PLTMS,
        PlateletQC,
        QC1,
        QC2,
        QSMR,
        QSRR,
        QSRR1,
        QSRR2,
        QSSR,
        QSSR2,
        Qualitycheck,
        RBC,
        RBCMDil,
        RBCMS,
        RBCQC,
        SMSASG,
        SMSDASG,
        SMSDSEQUENCE,
        SMSSEQUENCE,
        STD1RE,
        STD3D,
        STD3RE,
        STD4D,
        STX1,
        SameCalibrationEveryTime,
        SameFlagEveryTime,
        SameRBEveryTime,
        Sample1Duplicate,
        Sample2Duplicate,
        Sample3Duplicate,
        SampleDuplicate,
        Standard,
        StandardMulti,
        StandardSampleNwa,
        StandardSamplePpb,
        StandardSamplePpm,
        TuneComparitor,
        UKNOWN2,
        UNKNOWN1,
        UNKNOWN3,
        UNKNOWN4,
        UNKNOWN5,
        WBC,
        WBCMDil,
        WBCMS,
        WBCQC,
        ZERO_STD,
        Zero_RM,
        calSampleCollect,
        calSampleConstTemp,
        calSampleDetectLevel,
        calSampleHardware,
        calSampleHydrogenLeak,
        calSampleInjector,
        calSampleLeakCheck,
        calSampleLight,
        calSampleMemouse,
        qcMSMSDSample
    }
    #endregion // Sequence setup

    #region Collection parameters
    public enum DetectorTypes
    {
        Photometric,
        Amperometric,
        ISE,
        AnD,
        Amperometric_Dual,
        Coulometric,
        ECD,
        FlameIonization,
        LORRIRIA,
        Normal,
        Polargraphic_Dual,
        Pulsed_Amperometric,
        UV_NewPF
    }
    public enum CupTypes
    {
        Cup1,
        Cup2,
        Cup3,
        Cup4,
        STOCK,
        DIL_RACK,
        Quench,
        SAMPLING_CUP_1,
        ST_DIL_CUP_TYP01,
        Standard
    }
    #endregion // Collection parameters

    #region Analysis controller parameters
    /// <summary>
    /// Values run from FirstOrder 0 to WeightedLinear 3, so a CurveFitting value is not the
    /// polynomial order itself: SecondOrder is 1.
    /// </summary>
    public enum CurveFitting
    {
        FirstOrder,
        SecondOrder,
        ThirdOrder,
        WeightedLinear,
    }
    public enum Smoothing
    {
        None,
        MovingAverage,
        Olympic,
        SavitskyGolay,
    }
    public enum SignalPolarity
    {
        Normal,
        Inverted,
    }
    public enum MeasurePeakBy
    {
        Height,
        Area,
    }

    public enum AdvancedBaselineOptions
    {
        SyncPeakStartAsBaseline,
        AlternativePeakMarking,
        LinearMethod,
        StaticMethod
    }

    #endregion // Analysis controller parameters

    #region Hardware configuration
    /// <summary>
    /// Only the first nine names have their own values (None 0 through ATS_8 8); the aliases below
    /// add names, not values, so ACA3150_60 stays 5.
    /// </summary>
    public enum SamplerTypes
    {
        None,
        Sampler3090,
        Sampler3180,
        Sampler3360,
        Sampler3360Plus,
        ACA3150_60,
        ACA3650_10_mL,
        ACA3650_22_mL,
        ATS_8,
        // Other names of the four samplers above (their radio buttons, tray files oi3090,
        // oi3180, oi3360 and oi3360plus, and one, two, four and four trays).
        AUTOSAMPLER_CETAC3090 = Sampler3090,
        OI3090 = Sampler3090,
        SamplerTypeOneTry = Sampler3090,
        Standard = Sampler3090,
        AUTOSAMPLER_CETAC3180HDX = Sampler3180,
        OIAS3180 = Sampler3180,
        SamplerTypeTwoTry = Sampler3180,
        Two_Tray = Sampler3180,
        AUTOSAMPLER_CETAC3300SX = Sampler3360,
        OIAS3360 = Sampler3360,
        ACA3360 = Sampler3360,
        SamplerTypeFourTry = Sampler3360,
        Standard_4_Tray = Sampler3360,
        AUTOSAMPLER_CETAC3360PLUS = Sampler3360Plus,
        OIAS3360Plus = Sampler3360Plus,
        SamplerTypeOneOfFour = Sampler3360Plus,
        Four_Tray = Sampler3360Plus
    }
    public enum TraySamplePositions
    {
        Standard90pos,
        Standard60pos,
        Eighty,
        OUTER
    }
    public enum CupTypesnDepths
    {
        Diameter13mm_Height100mm_Depth150mm,
        Diameter12mm_Height25mm_Depth110mm,
        Diameter12mm_Height40mm_Depth118mm,
        Diameter16mm_Height100mm_Depth150mm,
        Cup12x30,
        DILUENT_CUPS_12ML,
        DILUENT_CUPS_2ML,
        DILUENT_CUPS_4ML,
        DILUENT_CUPS_8ML
    }

    /// <summary>
    /// The numeric value is the position, not the gain: GainAuto 0, Gain1 1, Gain2 2, Gain4 3, so
    /// Gain8 is 4 and Gain128 is 8; map explicitly when a multiplier is needed.
    /// </summary>
    public enum DetectorGainSettings
    {
        GainAuto,
        Gain1,
        Gain2,
        Gain4,
        Gain8,
        Gain16,
        Gain32,
        Gain64,
        Gain128,
        ANN,
        OFF
    }
    public enum NeedlePosAtTheEndOfSequence
    {
        FIA,
        SFA,
        GoToHome,
        GoToRinse,
        RapidRinseOff,
        present
    }
    #endregion // Hardware configuration

    #region SystemWideParameters
    public enum TrayStandardPosition
    {
        position10,
        position12,
        FourPosition,
        ThreePosition
    }

    public enum enSTOCKcupSizes
    {
        size30ml,
        size50ml
    }
    #endregion // SystemWideParameters

    /// <summary>
    /// FromRST reads values from a section into properties and ToRST builds fields from properties.
    /// FromRST is 0, so it is the default value of an unset field of this type.
    /// </summary>
    public enum ExchangeDirection
    {
        FromRST,
        ToRST
    }
    #endregion // Analog settings data structure
    /// <summary>
    /// The only enum with explicit values: NA is -1, so default(QCSetActions) is FlagAndContinue
    /// (0), not NA, and a field meant to start as NA has to be set to it.
    /// </summary>
    public enum QCSetActions
    {
        NA = -1,
        FlagAndContinue = 0,
        StopRun = 1
    }
}
