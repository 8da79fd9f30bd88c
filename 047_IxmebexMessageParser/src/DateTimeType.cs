/*
 * Seven one-byte date and time parts at offsets 0 to 6. VarLeaderType embeds it at offset 4, where
 * it spans bytes 4 to 10.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    [StructLayout(LayoutKind.Explicit)]
    public struct DateTimeType
    {
        [FieldOffset(0)] public Byte Year;
        [FieldOffset(1)] public Byte Month;
        [FieldOffset(2)] public Byte Day;
        [FieldOffset(3)] public Byte Hour;
        [FieldOffset(4)] public Byte Minute;
        [FieldOffset(5)] public Byte Second;
        [FieldOffset(6)] public Byte Sec100;
    }
}
