using System;

namespace Ixmebex.HubComms
{
    [Flags]
    public enum LogFlags
    {
        LogNone = 0x00,
        LogIncoming = 0x01,
        LogOutgoing = 0x02,
        AddTimestamp = 0x04,
        Ascii = 0x08,
        AsA5 = 0x10,
        LogSingleFile = 0x20,
        ViewWrapLines = 0x40,
        NumericLogPrefix = 0x80,
        KeepOpen = 0x200,
    }
}
