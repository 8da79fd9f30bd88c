namespace Ixmebex.UID
{
    /// <summary>
    /// The attitude and motion values a telegram can carry (ParseBytes.GetVal, TelegramCfg.m_subTypes).
    /// </summary>
    public enum EObservationSubType
    {
        Unknown = 0,
        Heading,
        Heave,
        Pitch,
        Roll,
        Surge,
        Sway
    }

    /// <summary>
    /// The kind of observation a telegram carries (TelegramCfg.m_eoType).
    /// </summary>
    public enum EObservationType
    {
        Unknown = 0,
        ROTObservation,
        LSQObservation,
        LBLObservation,
        DepthObservation,
        CommsQualityObservation
    }
}
