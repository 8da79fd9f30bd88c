/*
 * Three one-byte time parts. FixLeaderType and VarLeaderType embed it, and each copy takes exactly
 * three bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    [StructLayout(LayoutKind.Explicit)]
    public struct TimeType
    {
        [FieldOffset(0)] public Byte Minute;
        [FieldOffset(1)] public Byte Second;
        [FieldOffset(2)] public Byte Sec100;
    }
}
