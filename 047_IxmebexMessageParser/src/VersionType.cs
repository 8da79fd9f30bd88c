/*
 * Two one-byte parts; FixLeaderType places it at offset 2 as CPUFirmware.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    [StructLayout(LayoutKind.Explicit)]
    public struct VersionType
    {
        [FieldOffset(0)] public Byte Version;
        [FieldOffset(1)] public Byte Revision;
    }
}
