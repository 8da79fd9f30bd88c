/*
 * Declares the enumerations and marshalled structures that describe product keys: key kinds,
 * expiry kinds, product map entries and per-product feature sets. FourDNav, INSApp and Fusion use
 * explicit layouts with a fixed 512-byte size and 4-byte fields, so each field's place in the
 * binary block is set by its FieldOffset alone, not by declaration order. DK2InfoStruct uses the
 * default sequential layout. IProductDetails is the contract for getting, setting and removing a
 * Product with an instance number and client reference.
 */
#region Using Directives

using System;
using Ixmebex.Generic.Common;
using Ixmebex.Generic.Common.Communications;
using Ixmebex.Generic.Common.Communications.CommsProto;
using System.Net.Sockets;
using Ixmebex.Generic.Common.Communications.FileCommunications;
using Ixmebex.Generic.Common.Communications.Common;
using Ixmebex.Generic.Common.DataTypes;
using Ixmebex.Generic.Common.DataTypes.Primitives;
using System.Runtime.InteropServices;
#endregion
namespace Ixmebex.Security
{
#region SECURITY ENUMS
    /// <summary>
    /// Implicit values run on from 0: NORMAL 0, DEMO 1, PERMANENT 2, BASIC 3, ADVANCED 4, UNDEFINED
    /// 5; inserting a member shifts every later value.
    /// </summary>
    public enum eKeyType
    {   // single and dual layer
        NORMAL = 0,
        DEMO,
        PERMANENT,   
        // dual layer only
        BASIC,
        ADVANCED,
        UNDEFINED
    };

    /// <summary>
    /// Values 0 to 4 in declaration order.
    /// </summary>
    public enum eExpiryType { NONE = 0, SEPARATE_FLAGS, DAYS, HOURS, MINUTES};

    /// <summary>
    /// Implicit values follow the previous member, so COMPASSPLUS is 10 and NTRACKER_FUSION_BASIC
    /// 11, while INS_BASIC is set to 7; declaration order is not value order.
    /// </summary>
    public enum eProductMapType
    {
        EMPTY = 0,
        NTRACKER_BASIC = 9,
        COMPASSPLUS,
        NTRACKER_FUSION_BASIC,
        INS_BASIC = 7,
        UNDEFINED = -1
    };

    /// <summary>
    /// Starts at 1, so UNLIMITEDRANGE is 2, SIMULATION 3 and CALANDIAGNOSTICS 4.
    /// </summary>
    public enum e4DNavProductType
    {
        STANDARD = 1,       // mandatory bit
        UNLIMITEDRANGE,
        SIMULATION,
        CALANDIAGNOSTICS
    };


    /// <summary>
    /// Values 0 to 6; from BLUEMARBLE on they follow the order of the bool flags in Fusion starting
    /// at BlueMarble.
    /// </summary>
    public enum eFusionProductType
    {
        STANDARD = 0,       // mandatory bit
        BLUEMARBLE,
        DVL, 
        PSONRNG, 
        INS, 
        MAXRANGE, 
        DIAGNOSTICS       
    };

    /// <summary>
    /// Values 0 to 12 in declaration order, e.g. ZUPT is 8 and CALNDIAG 12.
    /// </summary>
    public enum eINSProductType
    {
        STANDARD = 0,       // mandatory bit
        USBL,
        LBL, 
        GPS, 
        EXTPOSITION, 
        DVL, 
        PRESSURE, 
        ENGINEERING, 
        ZUPT, 
        ZMD, 
        METROLOGY, 
        SENSOR, 
        CALNDIAG
    };

#endregion

#region SECURITY VERSION 4 STRUCTS

    /// <summary>
    /// Marshals as a 512-byte block of which only the first 28 bytes are mapped, each field 4 bytes
    /// wide.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct FourDNav
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.I4)]
        public e4DNavProductType e4DNavType;

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.I4)]
        public eKeyType FourDNavKeyType;


        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;

        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.I4)]
        public int Status;        
    }

    /// <summary>
    /// The first 20 bytes match FourDNav; after that come the feature flags, with ExpiryType at 48
    /// instead of 20. The fields cover the first 72 of 512 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct INSApp
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.I4)]
        public eINSProductType INSAppType;

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.I4)]
        public eKeyType INSAppKeyType;


        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;

        /// <summary>
        /// UnmanagedType.Bool is the 4-byte Win32 BOOL, which is why each flag takes its own 4-byte
        /// slot.
        /// </summary>
        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool USBL;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool LBL;

        [FieldOffset(28)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool GPS;

        [FieldOffset(32)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool ExtPosition;

        [FieldOffset(36)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool DVL;

        [FieldOffset(40)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Pressure;

        [FieldOffset(44)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Engineering;

        [FieldOffset(48)]
        [MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(52)]
        [MarshalAs(UnmanagedType.I4)]
        public int Status;

        [FieldOffset(56)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool ZUPT;

        [FieldOffset(60)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool ZMD;

        [FieldOffset(64)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Metrology;

        [FieldOffset(68)]
        [MarshalAs(UnmanagedType.U4)]
        public uint Sensor;      
    }

    /// <summary>
    /// Version at offset 12 moves ExpiryCountDown to 16 and ExpiryInfo, ExpiryType and Status to
    /// 52, 56 and 60, so past offset 8 this layout differs from FourDNav and INSApp. The fields
    /// cover the first 68 of 512 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Fusion
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.I4)]
        public eFusionProductType FusionType;

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.I4)]
        public eKeyType FusionKeyType;


        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.U4)]
        public uint Version;


        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.U4)]
        public uint ExpiryCountDown;

        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool BlueMarble;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool DVL;

        [FieldOffset(28)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool PSONRNG;

        [FieldOffset(32)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool INS;
        
        [FieldOffset(36)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool MaxRangeUnlimited;

        [FieldOffset(40)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Diagnostics;

        [FieldOffset(44)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool NotUsed;

        [FieldOffset(48)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool SimMode;

        [FieldOffset(52)]
        [MarshalAs(UnmanagedType.I4)]
        public int ExpiryInfo;

        [FieldOffset(56)]
        [MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(60)]
        [MarshalAs(UnmanagedType.I4)]
        public int Status;

        [FieldOffset(64)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool EPSGGeodesy;
    }
    #endregion

    #region SECURITY V3 STRUCTS

    #region PSONIX DLL STRUCT
    /// <summary>
    /// With no StructLayout attribute it marshals sequentially with default packing.
    /// </summary>
    [Serializable()]
    public struct DK2InfoStruct
    {
        public int Size;
        /// <summary>
        /// Marshalled inline as exactly 3 bytes, not as a pointer to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] DUSN;
        public byte Rollover;
        public byte Version;
        public ushort Handle;
        /// <summary>
        /// A bool field without MarshalAs marshals as a 4-byte BOOL.
        /// </summary>
        public bool bRemote;
    }
    #endregion

    #endregion

    public interface IProductDetails
    {
        // Functions
        void SetProduct(Product activeproduct, bool bNewProduct = false, string sClientRef = "");       
        Product GetProduct();
        void SetInstance(int nInstance);
        int GetInstance();        
        void RemoveProduct(string sClientRef, int nInstance);
        void ClearNewProductsList();

        // Properties
        bool Modified { get; set; }
        eProductMapType ProductMapType { get; }
        int Instance { get; set; }
        bool CountdownAvailable { get; set; }
        bool RemoteUpdate { get; set; }
        string ClientRef { get; set; }        
    }
}
