using System;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Bit flags that can be combined, so one beam can report several reasons at once.
    /// </summary>
    [Flags]
    public enum BeamRejections : int
    {
        SigmaTestFailed = 1,
        BadOrDisabled = 2,
        TimedOut = 4,
        VelocityChangeUnreasonable = 8,
        CrossCorrelationLow = 16,
        SignalToNoiseLow = 32,
        SignalLevelLow = 64,
        VelocityErrorHigh = 128,
    }
}
