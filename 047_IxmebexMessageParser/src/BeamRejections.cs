using System;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Bit flags that can be combined, so one beam can report several reasons at once.
    /// </summary>
    [Flags]
    public enum BeamRejections : int
    {
        None = 0,
        SigmaTestFailed = 1,
        // The DVL status message reports this reason in the first flag byte.
        Control = SigmaTestFailed,
        BadOrDisabled = 2,
        TimedOut = 4,
        VelocityChangeUnreasonable = 8,
        CrossCorrelationLow = 16,
        SignalToNoiseLow = 32,
        SignalLevelLow = 64,
        VelocityErrorHigh = 128,
    }
}
