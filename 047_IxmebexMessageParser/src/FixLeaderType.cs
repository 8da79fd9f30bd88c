/*
 * Fixed byte layout for a leader record. It nests VersionType and TimeType as inline byte groups,
 * so the whole struct stays one contiguous block. Each nested type's size decides where the next
 * field begins.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    [StructLayout(LayoutKind.Explicit)]
    public struct FixLeaderType
    {
        [FieldOffset(0)] public UInt16 ID;
        /// <summary>
        /// VersionType is two bytes, filling offsets 2 and 3 before Configuration at 4.
        /// </summary>
        [FieldOffset(2)] public VersionType CPUFirmware;
        [FieldOffset(4)] public UInt16 Configuration;
        [FieldOffset(6)] public Byte DummyDataFlag;
        [FieldOffset(7)] public Byte Lag; 
        [FieldOffset(8)] public Byte NBeams; 
        [FieldOffset(9)] public Byte NBins; 
        [FieldOffset(10)] public UInt16 PingsPerEnsemble;
        [FieldOffset(12)] public UInt16 BinLength; 
        [FieldOffset(14)] public UInt16 BlankAfterTransmit; 
        [FieldOffset(16)] public Byte ProfilingMode;
        [FieldOffset(17)] public Byte PctCorrelationLow; 
        [FieldOffset(18)] public Byte NCodeRepetitions; 
        [FieldOffset(19)] public Byte PctGoodMin; 
        [FieldOffset(20)] public UInt16 ErrVelocityMax; 
        /// <summary>
        /// TimeType is three bytes and occupies 22 to 24. That is why CoordSystemParms starts at
        /// the odd offset 25.
        /// </summary>
        [FieldOffset(22)] public TimeType TimeBetweenPings; 
        [FieldOffset(25)] public Byte CoordSystemParms; 
        [FieldOffset(26)] public Int16 HeadingAlignment; 
        [FieldOffset(28)] public Int16 HeadingBias; 
        [FieldOffset(30)] public Byte SensorSource;
        [FieldOffset(31)] public Byte AvailableSensors;
        [FieldOffset(32)] public UInt16 DistanceToBin1Middle;
        [FieldOffset(34)] public UInt16 TransmitLength;
    }
}
