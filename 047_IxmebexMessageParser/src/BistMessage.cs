/*
 * Read-only contracts for a record with a time, a firmware version split into four 16-bit parts,
 * and a BistImu value.
 */
using System;
using Ixmebex.LodestarTime;

namespace Ixmebex.MessageParser
{
    public interface IBist
    {
        DateTime Time { get; }

        IBistFirmware FirmwareVersion { get; }

        BistImu Imu { get; }
    }

    public interface IBistFirmware
    {
        ushort Major { get; }

        ushort Minor { get; }

        ushort Interim { get; }

        ushort Build { get; }
    }
}
