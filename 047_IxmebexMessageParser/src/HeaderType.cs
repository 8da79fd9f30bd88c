/*
 * Reads a PD0 ensemble header: ID at byte 0, data source at byte 1, checksum offset at bytes 2 and
 * 3, a spare byte at 4, and the section count at 5. That count gives the number of two-byte
 * section offsets that follow.
 */
using System;
using Ixmebex.CustomExtension;

namespace Ixmebex.MessageParser
{
    #region Header Data
    public class HeaderType
    {
        public byte ID { get; }
        public byte DataSource { get; }
        public ushort ChecksumOffset { get; }
        public byte Spare { get; }
        public byte NDataTypes { get; }
        public ushort[] Offset { get; }

        public HeaderType(byte[] inBuffer)
        {
            ID = inBuffer[0];
            DataSource = inBuffer[1];
            ChecksumOffset = System.Convert.ToUInt16(BitConverterExtension.ToExtUInt64(inBuffer, inBuffer, 2, 2));
            Spare = inBuffer[4];
            NDataTypes = inBuffer[5];
            Offset = new ushort[NDataTypes];
            for (int i = 0; i < NDataTypes; ++i)
            {
                // Offset i is read from byte 6 + 2i, so three sections use bytes 6, 8 and 10.
                Offset[i] = System.Convert.ToUInt16(BitConverterExtension.ToExtUInt64(inBuffer, inBuffer, 2, (uint)(6 + i * 2)));    // offset
            }
        }
    }
    #endregion
}
