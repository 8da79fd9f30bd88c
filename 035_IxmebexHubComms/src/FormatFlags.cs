/*
 * Combinable bit flags for formatting telegrams; the e-prefixed names are aliases that share the
 * same bit values.
 */
using System;

namespace Ixmebex.HubComms
{
    [Flags]
    public enum FormatFlags
    {
        FormatNone = 0x00,
        FormatSkipDuplicates = 0x01,
        FormatStripEmpty = 0x02,
        // names used by the port configuration (036)
        eDefault = FormatNone,
        eStripEmptyFrames = FormatStripEmpty,
        eLocalMux = 0x04,
    }
}
