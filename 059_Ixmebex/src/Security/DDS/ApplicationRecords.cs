/*
 * Declares product-type enums and fixed-layout 512-byte records for three application products.
 * Each record is mapped byte by byte with explicit offsets so it can be overlaid on the raw record
 * data. Each enum so far has only an Unknown member, marked with a Description attribute. Every
 * record starts with eType at offset 0, and the first two records also put the product type and
 * key type at offsets 4 and 8. The other fields sit four bytes apart, except for HydroPosApp's
 * 64-byte name buffer, which is read out by GetLicencedToString and needs an unsafe build.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Product records read by the security tool that have no file of their own elsewhere. Like
    /// every record they are 512 bytes with eType at offset 0, so they can be overlaid in Product.
    /// </summary>
    public enum eSMARTAppProductType
    {
        [Description("Unknown")]
        UnknownSMARTAppProduct,
    }

    public enum eProteusProductType
    {
        [Description("Unknown")]
        UnknownProteusProduct,
    }

    public enum eHydroPosProductType
    {
        [Description("Unknown")]
        UnknownHydroPosProduct,
    }

    /// <summary>
    /// Size = 512 pads the struct to the full record length, although its last field ends at offset
    /// 32.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct SMARTApps
    {
        /// <summary>
        /// Same offset in all three records, which lets eType be checked through any of them.
        /// </summary>
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eSMARTAppProductType SMARTAppType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType SMARTAppKeyType;

        /// <summary>
        /// Unsigned, so it cannot hold a negative count.
        /// </summary>
        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public int Status;

        /// <summary>
        /// UnmanagedType.Bool marshals as a 4-byte Win32 BOOL, which is why each bool takes a
        /// 4-byte slot.
        /// </summary>
        [FieldOffset(28), MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;
    }

    /// <summary>
    /// Same header as SMARTApps up to offset 8; Version then pushes the expiry fields four bytes
    /// later, so the two records do not line up past offset 12.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Proteus
    {
        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eProteusProductType ProteusType;

        [FieldOffset(8), MarshalAs(UnmanagedType.I4)]
        public eKeyType ProteusKeyType;

        /// <summary>
        /// Version times 100, e.g. 125 is shown as 1.25.
        /// </summary>
        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint Version;

        [FieldOffset(16), MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(20), MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;

        [FieldOffset(24), MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(28), MarshalAs(UnmanagedType.I4)]
        public int Status;

        /// <summary>
        /// The limits from offset 32 to 52 are unsigned 32-bit counts, and the feature flags start
        /// at 56.
        /// </summary>
        [FieldOffset(32), MarshalAs(UnmanagedType.U4)]
        public uint MaxRange;

        [FieldOffset(36), MarshalAs(UnmanagedType.U4)]
        public uint MaxTargets;

        [FieldOffset(40), MarshalAs(UnmanagedType.U4)]
        public uint MaxTcvrNum;

        [FieldOffset(44), MarshalAs(UnmanagedType.U4)]
        public uint MaxVehiclesNum;

        [FieldOffset(48), MarshalAs(UnmanagedType.U4)]
        public uint MaxLodestarNum;

        [FieldOffset(52), MarshalAs(UnmanagedType.U4)]
        public uint MaxDVLNum;

        [FieldOffset(56), MarshalAs(UnmanagedType.Bool)]
        public bool INSUsblPack;

        [FieldOffset(60), MarshalAs(UnmanagedType.Bool)]
        public bool INSLblPack;

        [FieldOffset(64), MarshalAs(UnmanagedType.Bool)]
        public bool LBLPack;

        [FieldOffset(68), MarshalAs(UnmanagedType.Bool)]
        public bool OfficeVariant;

        [FieldOffset(72), MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;

        [FieldOffset(76), MarshalAs(UnmanagedType.Bool)]
        public bool BeaconsTable;

        [FieldOffset(80), MarshalAs(UnmanagedType.Bool)]
        public bool LocationsTable;

        [FieldOffset(84), MarshalAs(UnmanagedType.Bool)]
        public bool AcousticDiagView;

        [FieldOffset(88), MarshalAs(UnmanagedType.Bool)]
        public bool Legacy;

        [FieldOffset(92), MarshalAs(UnmanagedType.Bool)]
        public bool SysTimeSync;

        [FieldOffset(96), MarshalAs(UnmanagedType.Bool)]
        public bool BaselineCalibration;

        [FieldOffset(100), MarshalAs(UnmanagedType.Bool)]
        public bool SLAMCalibration;

        [FieldOffset(104), MarshalAs(UnmanagedType.Bool)]
        public bool SDM;

        [FieldOffset(108), MarshalAs(UnmanagedType.Bool)]
        public bool LBLAiding;

        [FieldOffset(112), MarshalAs(UnmanagedType.Bool)]
        public bool DVLAiding;

        [FieldOffset(116), MarshalAs(UnmanagedType.Bool)]
        public bool USBLAiding;

        [FieldOffset(120), MarshalAs(UnmanagedType.Bool)]
        public bool DepthAiding;

        [FieldOffset(124), MarshalAs(UnmanagedType.Bool)]
        public bool GPSAiding;

        [FieldOffset(128), MarshalAs(UnmanagedType.Bool)]
        public bool ZUPTAiding;

        [FieldOffset(132), MarshalAs(UnmanagedType.Bool)]
        public bool ZMDAiding;

        [FieldOffset(136), MarshalAs(UnmanagedType.Bool)]
        public bool ExtPosAiding;

        [FieldOffset(140), MarshalAs(UnmanagedType.Bool)]
        public bool INS;

        /// <summary>
        /// Last field, occupying bytes 144 to 147; the rest up to 512 is padding.
        /// </summary>
        [FieldOffset(144), MarshalAs(UnmanagedType.Bool)]
        public bool DVL;
    }

    /// <summary>
    /// HydroPos records carry an issue date, a support expiry date (both days from 1 January 2000
    /// in the low 16 bits) and the licensee's name instead of an expiry countdown.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public unsafe struct HydroPosApp
    {
        /// <summary>
        /// Byte length of LicencedTo; it also bounds the scan in GetLicencedToString.
        /// </summary>
        private const int LicencedToLength = 64;

        [FieldOffset(0), MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4), MarshalAs(UnmanagedType.I4)]
        public eHydroPosProductType HydroPosType;

        /// <summary>
        /// Takes the slot where the other two records keep their key type.
        /// </summary>
        [FieldOffset(8), MarshalAs(UnmanagedType.U4)]
        public uint IssueDate;

        [FieldOffset(12), MarshalAs(UnmanagedType.U4)]
        public uint SupportExpiryDate;

        /// <summary>
        /// The licensee's name as ANSI text, zero-terminated unless it fills the field.
        /// </summary>
        [FieldOffset(16)]
        public fixed byte LicencedTo[LicencedToLength];

        /// <summary>
        /// First field after the name buffer, which spans offsets 16 to 79.
        /// </summary>
        [FieldOffset(80), MarshalAs(UnmanagedType.Bool)]
        public bool AcousticAquisition;

        [FieldOffset(84), MarshalAs(UnmanagedType.Bool)]
        public bool Deployment;

        [FieldOffset(88), MarshalAs(UnmanagedType.Bool)]
        public bool Processing;

        [FieldOffset(92), MarshalAs(UnmanagedType.Bool)]
        public bool TcvrOBC12;

        [FieldOffset(96), MarshalAs(UnmanagedType.Bool)]
        public bool TcvrTztMf;

        [FieldOffset(100), MarshalAs(UnmanagedType.Bool)]
        public bool TcvrTztHf;

        [FieldOffset(104), MarshalAs(UnmanagedType.Bool)]
        public bool IxmebexRFiD;

        [FieldOffset(108), MarshalAs(UnmanagedType.Bool)]
        public bool Simulator;

        [FieldOffset(112), MarshalAs(UnmanagedType.Bool)]
        public bool HelmsmanDisplay;

        [FieldOffset(116), MarshalAs(UnmanagedType.Bool)]
        public bool Ranger1Scout;

        [FieldOffset(120), MarshalAs(UnmanagedType.Bool)]
        public bool MiniRanger2Hf;

        [FieldOffset(124), MarshalAs(UnmanagedType.Bool)]
        public bool Ranger2Mf;

        /// <summary>
        /// Copies the name up to the first zero byte, or all 64 bytes if there is none, and decodes
        /// the bytes with the platform's default encoding; for the bytes 'A', 'B', 0 it returns
        /// "AB".
        /// </summary>
        public string GetLicencedToString()
        {
            // Pins the buffer so the pointer stays valid while the bytes are read.
            fixed (byte* pName = LicencedTo)
            {
                int nLength = 0;
                // The length check comes first, so a name that fills all 64 bytes is never read
                // past its end.
                while (nLength < LicencedToLength && pName[nLength] != 0)
                {
                    nLength++;
                }
                // The sbyte* constructor decodes exactly nLength bytes, so an empty name (first
                // byte zero) gives an empty string.
                return new string((sbyte*)pName, 0, nLength);
            }
        }
    }
}
