/*
 * Serializable value type with default sequential layout for dongle details read from native code;
 * the marshaller copies DUSN inline as exactly three bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Information read from a dongle.
    /// </summary>
    [Serializable]
    public struct DK2InfoStruct
    {
        public int Size;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] DUSN;

        public byte Rollover;

        public byte Version;

        public ushort Handle;

        public bool bRemote;
    }
}
