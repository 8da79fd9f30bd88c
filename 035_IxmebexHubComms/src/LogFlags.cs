/*
 * Combinable bit flags that choose what a port logs and how. Several names alias the same bit; for
 * example, LogIncoming, Incoming and LOG_RX_MSGS are all 0x01.
 */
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
        // names used by the hub core (037)
        Incoming = LogIncoming,
        Outgoing = LogOutgoing,
        TimeStamp = AddTimestamp,
        // names used by the port configuration (036)
        NONE = LogNone,
        LOG_RX_MSGS = LogIncoming,
        LOG_TX_MSGS = LogOutgoing,
        /// <summary>
        /// 0x100 fills the gap below KeepOpen (0x200), so each named bit from 0x01 to 0x4000 is
        /// distinct apart from the aliases.
        /// </summary>
        LOG_STATUS_MSGS = 0x100,
        LOG_REMOTE = 0x400,
        LOG_RAW_LOGGER = 0x800,
        LOG_HEADING = 0x1000,
        LOG_YCxp2LBL = 0x2000,
        LOG_DATE_SUFFIX = 0x4000,
    }
}
