namespace RSTReader
{
    #region Analog settings data structures

    #region Sequence setup
    /// <summary>
    /// The order sets each member's integer value. Inserting or reordering entries changes the
    /// numbers of every member after it, wherever those numbers are stored.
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
    }
    #endregion // Sequence setup

    #region Collection parameters
    public enum DetectorTypes
    {
        Photometric,
        Amperometric,
        ISE,
        AnD,
    }
    public enum CupTypes
    {
        Cup1,
        Cup2,
        Cup3,
        Cup4,
        STOCK,
    }
    #endregion // Collection parameters

    #region Analysis controller parameters
    /// <summary>
    /// The four fits line up with the four coefficient sets kept per peak measure in
    /// CalibrationComponent.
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
    }

    #endregion // Analysis controller parameters

    #region Hardware configuration
    public enum SamplerTypes
    {
        None,
        Sampler3090,
        Sampler3180,
        Sampler3360,
        Sampler3360Plus,
    }
    public enum TraySamplePositions
    {
        Standard90pos,
        Standard60pos,
    }
    public enum CupTypesnDepths
    {
        Diameter13mm_Height100mm_Depth150mm,
        Diameter12mm_Height25mm_Depth110mm,
        Diameter12mm_Height40mm_Depth118mm,
        Diameter16mm_Height100mm_Depth150mm
    }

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
        Gain128
    }
    public enum NeedlePosAtTheEndOfSequence
    {
        FIA,
        SFA
    }
    #endregion // Hardware configuration

    #region SystemWideParameters
    public enum TrayStandardPosition
    {
        position10,
        position12
    }

    public enum enSTOCKcupSizes
    {
        size30ml,
        size50ml
    }
    #endregion // SystemWideParameters

    /// <summary>
    /// Each section's ExchangeData uses this value to decide between reading fields from the file
    /// and writing them to it.
    /// </summary>
    public enum ExchangeDirection
    {
        FromRST,
        ToRST
    }
    #endregion // Analog settings data structure
    /// <summary>
    /// NA is set to -1 so that it stays apart from the two real actions, 0 and 1.
    /// </summary>
    public enum QCSetActions
    {
        NA = -1,
        FlagAndContinue = 0,
        StopRun = 1
    }
}
