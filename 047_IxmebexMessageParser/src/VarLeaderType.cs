/*
 * Fixed byte layout for a variable leader record. It nests a seven-byte DateTimeType and a
 * three-byte TimeType at explicit offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    [StructLayout(LayoutKind.Explicit)]
    public struct VarLeaderType
    {
        [FieldOffset(0)] public UInt16 ID;
        [FieldOffset(2)] public UInt16 EnsembleNumber;
        /// <summary>
        /// Spans offsets 4 to 10; Spare1 then fills byte 11, and BITResult starts at 12.
        /// </summary>
        [FieldOffset(4)] public DateTimeType RecordingTime;
        [FieldOffset(11)] public Byte Spare1;
        [FieldOffset(12)] public UInt16 BITResult;
        [FieldOffset(14)] public UInt16 SpeedOfSound;
        [FieldOffset(16)] public UInt16 Depth;
        [FieldOffset(18)] public UInt16 Heading;
        [FieldOffset(20)] public Int16 Pitch;
        [FieldOffset(22)] public Int16 Roll;
        [FieldOffset(24)] public UInt16 Salinity;
        [FieldOffset(26)] public Int16 Temperature;
        /// <summary>
        /// Occupies 28 to 30, so the one-byte fields after it start at 31.
        /// </summary>
        [FieldOffset(28)] public TimeType MaxTimeBetweenPings;
        [FieldOffset(31)] public Byte HeadingStddev;
        [FieldOffset(32)] public Byte PitchStddev;
        [FieldOffset(33)] public Byte RollStddev;
        /// <summary>
        /// Eight single-byte fields at 34 to 41 close the layout.
        /// </summary>
        [FieldOffset(34)] public Byte VMeas1;
        [FieldOffset(35)] public Byte VMeas2;
        [FieldOffset(36)] public Byte VMeas3;
        [FieldOffset(37)] public Byte VMeas4;
        [FieldOffset(38)] public Byte VMeas5;
        [FieldOffset(39)] public Byte VMeas6;
        [FieldOffset(40)] public Byte VMeas7;
        [FieldOffset(41)] public Byte VMeas8;
    }
}
