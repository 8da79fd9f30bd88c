namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Provides velocity and profile data.
    /// </summary>
    public interface IDvlData
    {
        /// <summary>
        /// System timestamp for the ensemble.
        /// </summary>
        System.DateTime Timestamp { get; }

        /// <summary>
        /// VX, VY, VZ.
        /// Broken out to y-axis, x-axis and z-axis.
        /// </summary>
        float[] Velocity { get; }

        /// <summary>
        /// B1, B2, B3, B4.
        /// </summary>
        float[] BottomRange { get; }
    }

    /// <summary>
    /// Provides velocity and profile diagnostics.
    /// </summary>
    public interface IDvlPdx : IDvlData
    {
        /// <summary>
        /// PD4 field 103 (ASCII coding) or ADCP field 2.
        /// </summary>
        byte SystemConfiguration { get; }
    }

    /// <summary>
    /// Array properties hold per-beam values next to the shared velocity and range arrays.
    /// </summary>
    public interface IDvlASONDV : IDvlData
    {
        byte StatusMode { get; }
        float[] XC { get; }
        float[] SL { get; }
        float[] SNR { get; }
        float[] Bve { get; }
        /// <summary>
        /// BeamDisabled flags beams whose values in the other arrays are not to be used.
        /// </summary>
        bool[] BeamDisabled { get; }
    }
}
