/*
 * Describes a fixed 512-byte record for marshalling: a product-map type code at offset 0, then
 * thirteen on/off flags, one for each product in eSimpleProductType and in the same order.
 */
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Explicit layout puts each field at its FieldOffset whatever its declaration order. Bytes 56
    /// to 511 hold no field but still count toward the 512-byte size.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 512)]
    public struct Simple
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I4)]
        public eProductMapType eType;

        /// <summary>
        /// UnmanagedType.Bool marshals as a 4-byte value, which is why each flag moves the offset
        /// on by four.
        /// </summary>
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool GdtSim;

        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool RayTrace;

        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Casius;

        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool MonTpdrLogger;

        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool HptTerminal;

        [FieldOffset(24)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool ArrayPlanningTool;

        [FieldOffset(28)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool DataAnalysisTool;

        [FieldOffset(32)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Tsunami;

        [FieldOffset(36)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool GdtSimAdv;

        [FieldOffset(40)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool HiPAPBoxinTool;

        [FieldOffset(44)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool SensorViewApp;

        [FieldOffset(48)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool SE46WhiteListing;

        [FieldOffset(52)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool Casius2;
    }
}
