/*
 * Fixed byte layout for a bottom-track record. Every field sits at an explicit offset from the
 * start of the struct, so its memory matches one contiguous block. Per-beam values come in groups
 * of four consecutive fields, suffixed _B1 to _B4.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Offsets are absolute and are not derived from the field before. Widening a field without
    /// moving every later offset makes fields overlap instead of shifting them.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct BottomTrackType
    {
        [FieldOffset(0)] public UInt16 ID;
        [FieldOffset(2)] public UInt16 PingsPerEnsemble;
        [FieldOffset(4)] public UInt16 EnsembleDelay;
        [FieldOffset(6)] public Byte CorrelationMin;
        [FieldOffset(7)] public Byte AmplitudeMin;
        [FieldOffset(8)] public Byte PctGoodMin;
        [FieldOffset(9)] public Byte BTMode;
        [FieldOffset(10)]public UInt16 ErrVelocityMax;
        [FieldOffset(12)]public UInt16 NSearchPings;
        [FieldOffset(14)]public UInt16 NTrackPings;
        [FieldOffset(16)]public UInt16 RangeX;
        [FieldOffset(18)]public UInt16 RangeY;
        [FieldOffset(20)]public UInt16 RangeZ;
        [FieldOffset(22)]public UInt16 RangeE;
        [FieldOffset(24)]public Int16 VelocityX;
        [FieldOffset(26)]public Int16 VelocityY;
        [FieldOffset(28)]public Int16 VelocityZ;
        [FieldOffset(30)]public Int16 VelocityE;
        /// <summary>
        /// One-byte beam groups sit back to back: Correlation at 32 to 35, Amplitude at 36 to 39
        /// and PctGood at 40 to 43.
        /// </summary>
        [FieldOffset(32)]public Byte Correlation_B1;
        [FieldOffset(33)]public Byte Correlation_B2;
        [FieldOffset(34)]public Byte Correlation_B3;
        [FieldOffset(35)]public Byte Correlation_B4;
        [FieldOffset(36)]public Byte Amplitude_B1;
        [FieldOffset(37)]public Byte Amplitude_B2;
        [FieldOffset(38)]public Byte Amplitude_B3;
        [FieldOffset(39)]public Byte Amplitude_B4;
        [FieldOffset(40)]public Byte PctGood_B1;
        [FieldOffset(41)]public Byte PctGood_B2;
        [FieldOffset(42)]public Byte PctGood_B3;
        [FieldOffset(43)]public Byte PctGood_B4;

        /// <summary>
        /// The three UInt16 layer fields take two bytes each, at 44 to 49.
        /// </summary>
        [FieldOffset(44)]public UInt16 RefWaterLayerMin;
        [FieldOffset(46)]public UInt16 RefWaterLayerNear;
        [FieldOffset(48)]public UInt16 RefWaterLayerFar;
        /// <summary>
        /// Each signed per-beam value takes two bytes, so B1 to B4 span offsets 50 to 57.
        /// </summary>
        [FieldOffset(50)]public Int16 RefLayerVel_B1;
        [FieldOffset(52)]public Int16 RefLayerVel_B2;
        [FieldOffset(54)]public Int16 RefLayerVel_B3;
        [FieldOffset(56)]public Int16 RefLayerVel_B4;
        [FieldOffset(58)]public Byte RefCorrelation_B1;
        [FieldOffset(59)]public Byte RefCorrelation_B2;
        [FieldOffset(60)]public Byte RefCorrelation_B3;
        [FieldOffset(61)]public Byte RefCorrelation_B4;
        [FieldOffset(62)]public Byte RefIntensity_B1;
        [FieldOffset(63)]public Byte RefIntensity_B2;
        [FieldOffset(64)]public Byte RefIntensity_B3;
        [FieldOffset(65)]public Byte RefIntensity_B4;
        [FieldOffset(66)]public Byte RefPctGood_B1;
        [FieldOffset(67)]public Byte RefPctGood_B2;
        [FieldOffset(68)]public Byte RefPctGood_B3;
        [FieldOffset(69)]public Byte RefPctGood_B4;
        
        /// <summary>
        /// A UInt16 at 70 and 71 is followed only by single-byte fields through offset 80, the last
        /// byte of the layout.
        /// </summary>
        [FieldOffset(70)]public UInt16 MaxTrackingDepth;
        [FieldOffset(72)]public Byte RefAmplitude_B1;
        [FieldOffset(73)]public Byte RefAmplitude_B2;
        [FieldOffset(74)]public Byte RefAmplitude_B3;
        [FieldOffset(75)]public Byte RefAmplitude_B4;
        [FieldOffset(76)]public Byte Gain;
        [FieldOffset(77)]public Byte RangeMSB_B1;
        [FieldOffset(78)]public Byte RangeMSB_B2;
        [FieldOffset(79)]public Byte RangeMSB_B3;
        [FieldOffset(80)]public Byte RangeMSB_B4;
    }
}
