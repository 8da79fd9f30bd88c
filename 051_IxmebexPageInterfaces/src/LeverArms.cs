namespace Ixmebex.PageInterfaces
{
    /// <summary>
    /// Sensor kinds that LeverArmCfg keeps one IMU-frame and one computed record for, plus the
    /// numbered remote points. The callers spell the kinds differently, so each spelling is an
    /// alias of the same value.
    /// </summary>
    public enum LeverArms
    {
        Default = 0,
        Gps = 1,
        Susbl = 2,
        Pressure = 3,
        Dvl = 4,
        Lbl = 5,
        Svs = 6,
        Xpos = 7,

        // Numbered lever-arm ids: GetPublicRemotePoints exposes list entries 0 (CRP), 3 and 4.
        RemotePointA = 3,
        RemotePointB = 4,

        // The system (vehicle) lever arm, used when a reply carries no lever-arm number.
        SYSTEM = Default,
        LodestarPort = Default,
        INS = Svs,
        Speed_of_Sound = Svs,
        GPS = Gps,
        SUSBL = Susbl,
        USBL = Susbl,
        Usbl = Susbl,
        SusblTransponder = Susbl,
        LA_SUSBLTPDR = Susbl,
        PRESS = Pressure,
        PressureSensor = Pressure,
        LA_DEPTH = Pressure,
        DVL = Dvl,
        LBL = Lbl,
        XPOS = Xpos,
        ExternalPos = Xpos,
        ExternalPosition = Xpos,

        // Lever-arm field of a telegram tag: a GGA tagged 4 is a USBL fix (see the UI's GGA handler).
        LS_SUSBLBEACON = 4
    }

    /// <summary>
    /// Which time a USBL fix is taken as valid at: the time in the message (TTAG), the time the
    /// telegram arrived (TOA), or Auto.
    /// </summary>
    public enum TimeOfValiditySource
    {
        Auto,
        UseTimeFromMessage,
        UseTimeOfArrival,

        // The UI replaces the time built from the message's clock fields with the telegram's
        // receive stamp for both of these.
        TPDR = UseTimeOfArrival,
        PCTime = UseTimeOfArrival
    }
}
