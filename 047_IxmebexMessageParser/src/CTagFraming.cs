/*
 * Verifies and unwraps a framed packet using a table-driven reflected CRC-16 with polynomial
 * 0xA001 and preset 0xFFFF. The 256-entry table is built on the first CRCCalc call and reused
 * after that. CRCVerify writes 0x55 in place of every body byte equal to the frame's first byte,
 * in the caller's own buffer. It then copies out the bytes between the start byte and the final
 * byte, and accepts them when the CRC over that copy comes to zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Ixmebex.MessageParser
{
    public class CTagFraming
    {
        public const ushort CRC_PRESET = 0xFFFF;
        private const ushort CRC_POLY = 0xA001;
        private const ushort NUM_BITS_PER_BYTE = 8;
        private const ushort NUM_BYTES = 256;
        private const ushort FRAMING_SIZE = 4;
        private const byte END_OF_FRAME = 0x55;
        private const ushort MAX_BUFFER_SIZE = 252;

        private bool m_bInitialized;

        /// <summary>
        /// Runs the bitwise reflected CRC on one byte, starting from zero, to produce that byte's
        /// table entry.
        /// </summary>
        private ushort CRCTableValue(ushort data)
        {
            ushort crc = 0;
            for (short bit = 0; bit < NUM_BITS_PER_BYTE; bit++)
            {
                if ((ushort)((data ^ crc) & 1) == 1)
                {
                    crc = (ushort)((crc >> 1) ^ CRC_POLY);
                }
                else
                {
                    crc >>= 1;
                }
                data >>= 1;
            }
            return crc;
        }

        private void CRCInitializeTable()
        {
            for (ushort value = 0; value < NUM_BYTES; value++)
            {
                m_sTable[value] = CRCTableValue(value);
            }
            m_bInitialized = true;
        }

        private ushort CRCCalc(IReadOnlyList<byte> buffer, ushort length, ushort preset)
        {
            var crc = new CRCValue();
            if (!m_bInitialized)
            {
                CRCInitializeTable();
            }

            crc.mCRC = preset;
            var index = 0;
            while (length-- > 0)
            {
                // The overlay splits the running CRC into its bytes, so this is crc = (crc >> 8) ^
                // table[(byte ^ crc) & 0xFF].
                crc.mCRC = (ushort)(crc.mHigh ^ m_sTable[buffer[index] ^ crc.mLow]);
                index++;
            }
            return crc.mCRC;
        }

        public short CRCVerify(byte[] buffer, ushort length, out byte[] decodedData)
        {
            // Accepts total lengths from 4 to 252 inclusive; anything outside that range gives -1
            // and a null output.
            if (length < FRAMING_SIZE || length > MAX_BUFFER_SIZE)
            {
                decodedData = null;
                return -1;
            }

            // For a total length of 10, the body covers indexes 1 to 8. That is 6 payload bytes
            // plus 2 CRC bytes, and the byte at index 9 is left out.
            length -= 2;
            var frameStart = buffer[0];
            for (ushort index = 1; index <= length; index++)
            {
                if (buffer[index] == frameStart)
                {
                    buffer[index] = END_OF_FRAME;
                }
            }

            var data = new byte[length];
            Buffer.BlockCopy(buffer, 1, data, 0, length);
            // When the two CRC bytes that follow the payload are included, the CRC over the whole
            // copy comes to zero for an intact frame.
            if (CRCCalc(data, length, CRC_PRESET) == 0)
            {
                decodedData = data;
                // The return value is the payload length without the CRC, while decodedData still
                // carries the two CRC bytes at its end.
                return (short)(length - 2);
            }

            decodedData = null;
            return -1;
        }

        private readonly ushort[] m_sTable = new ushort[NUM_BYTES];

        /// <summary>
        /// mLow and mHigh overlay the two bytes of mCRC. mLow is the low-order byte only on
        /// little-endian hardware.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct CRCValue
        {
            [FieldOffset(0)]
            public readonly byte mLow;
            [FieldOffset(1)]
            public readonly byte mHigh;
            [FieldOffset(0)]
            public ushort mCRC;
        }
    }
}
