/*
 * Lays out a 512-byte survey-tool record with seven 4-byte fields in its first 28 bytes: map type,
 * tool type, key type, expiry countdown, expiry info, expiry type and status. It has exactly the
 * same layout as TimedSimple.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct SurveyTool
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.I4)]
        public eSurveyToolType SurveyToolType;

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.I4)]
        public eKeyType SurveyToolKeyType;

        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.U4)]
        public System.UInt32 ExpiryCountDown;

        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ExpiryInfo;

        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.I4)]
        public eExpiryType ExpiryType;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 Status;
    }
}
