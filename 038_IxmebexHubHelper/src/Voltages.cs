namespace Ixmebex.HubHelper {
    /// <summary>
    ///     Hub power settings when in supply mode.
    /// </summary>
    public enum Voltages
    {
        /// <summary>
        ///     Zero.
        /// </summary>
        Zero     = 0,
        /// <summary>
        ///     24 V Nominal setting if the hub is in supply mode.
        /// </summary>
        TwentyFour = 24,
        /// <summary>
        ///     48 V Nominal setting if the hub is in supply mode.
        /// </summary>
        FortyEight = 48
    }
}
