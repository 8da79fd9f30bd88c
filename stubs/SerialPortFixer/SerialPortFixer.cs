// Stand-in for SerialPortFixer, an outside helper that no registry serves (written here from its
// callers: 035 Serialport.Open and the SerialPortTester). Execute(portName) clears the port's
// abort-on-error state: with the Win32 DCB flag fAbortOnError set, every read and write fails
// after a line error until the error is cleared. Where the platform has that state (Windows,
// kernel32) it clears the flag and any pending error; where it has not (Mono on Linux and other
// Unix systems, whose serial ports have no such flag) it does nothing.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Ixmebex.SerialPortTester
{
    public static class SerialPortFixer
    {
        private const uint GenericReadWrite = 0x80000000 | 0x40000000;
        private const uint OpenExisting = 3;
        /// <summary>
        /// fAbortOnError is bit 14 of the DCB's bit-field word.
        /// </summary>
        private const uint AbortOnErrorFlag = 1u << 14;

        [StructLayout(LayoutKind.Sequential)]
        private struct DCB
        {
            public uint DCBlength;
            public uint BaudRate;
            public uint Flags;
            public ushort wReserved;
            public ushort XonLim;
            public ushort XoffLim;
            public byte ByteSize;
            public byte Parity;
            public byte StopBits;
            public byte XonChar;
            public byte XoffChar;
            public byte ErrorChar;
            public byte EofChar;
            public byte EvtChar;
            public ushort wReserved1;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode,
            IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetCommState(SafeFileHandle hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetCommState(SafeFileHandle hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool ClearCommError(SafeFileHandle hFile, out uint lpErrors, IntPtr lpStat);

        public static void Execute(string portName)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            using (SafeFileHandle handle = CreateFile(@"\\.\" + portName, GenericReadWrite, 0, IntPtr.Zero, OpenExisting, 0, IntPtr.Zero))
            {
                if (handle.IsInvalid)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                DCB dcb = new DCB { DCBlength = (uint)Marshal.SizeOf(typeof(DCB)) };
                if (!GetCommState(handle, ref dcb))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                dcb.Flags &= ~AbortOnErrorFlag;
                if (!SetCommState(handle, ref dcb))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                ClearCommError(handle, out uint errors, IntPtr.Zero);
            }
        }
    }
}
