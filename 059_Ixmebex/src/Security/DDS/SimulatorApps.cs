/*
 * Lays out a 512-byte simulator product record. The first 28 bytes hold the product-map type, the
 * simulator product, the key type, expiry data and a status word. After them come twenty-seven
 * 4-byte flags from offset 28 to 132, grouped as frames, transceivers, beacons, telegrams and a
 * few tool switches.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// The declared size stays 512 even though the last field ends at byte 136, so the struct
    /// always marshals as a 512-byte block.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct SimulatorApps
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.I4)]
        public eSimProductType SIMAppType;

        /// <summary>
        /// Typed as eKeyType, whose zero value is eUnknownKey, so a zero-filled record reports an
        /// unknown key.
        /// </summary>
        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.I4)]
        public eKeyType SIMAppKeyType;

        /// <summary>
        /// This is an unsigned 32-bit value, so it cannot go below zero. Decrementing it past zero
        /// in unchecked managed code wraps to 4294967295.
        /// </summary>
        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 ExpiryCountDown;

        /// <summary>
        /// Here ExpiryType sits at offset 16 and ExpiryInfo at 20, the reverse of SurveyTool and
        /// TimedSimple. Code that copies between these structs must therefore match fields by name,
        /// not by offset.
        /// </summary>
        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ExpiryInfo;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 Status;

        /// <summary>
        /// From here on each flag is a 4-byte Win32 BOOL, so the offsets step by four. A new flag
        /// added after Engineering would go at offset 136.
        /// </summary>
        [FieldOffset(28)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean ArrayFrame;

        [FieldOffset(32)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean MobileFrame;

        [FieldOffset(36)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean VesselFrame;

        [FieldOffset(40)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrHPT;

        [FieldOffset(44)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrHPTModem;

        [FieldOffset(48)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrAvTrak6;

        [FieldOffset(52)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrDunker6;

        [FieldOffset(56)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrDunker6Modem;

        [FieldOffset(60)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TcvrRovNav6;

        [FieldOffset(64)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconC6;

        [FieldOffset(68)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconAMT;

        [FieldOffset(72)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconDPT;

        [FieldOffset(76)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconGC6;

        [FieldOffset(80)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconWMT;

        [FieldOffset(84)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconWSM6Plus;

        [FieldOffset(88)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconAODC;

        [FieldOffset(92)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconHPR300;

        [FieldOffset(96)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconHPR400;

        [FieldOffset(100)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconSST;

        [FieldOffset(104)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean BeaconWSM6;

        [FieldOffset(108)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TelegramAttitude;

        [FieldOffset(112)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TelegramGNSS;

        [FieldOffset(116)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean TelegramHeading;

        [FieldOffset(120)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean Noise;

        [FieldOffset(124)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean Environment;

        [FieldOffset(128)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean ToolsManualCmd;

        [FieldOffset(132)]
        [MarshalAs(UnmanagedType.Bool)]
        public Boolean Engineering;
    }
}
