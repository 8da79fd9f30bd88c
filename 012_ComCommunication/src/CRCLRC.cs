using System.Collections.Generic;

namespace ComCommunication
{
    /// <summary>
    /// Redundancy checks for the Modbus frames: LRC for Modbus ASCII, CRC-16 for Modbus RTU.
    /// </summary>
    public static class CRCLRC
    {
        static readonly ushort[] m_arrCrcTable = BuildCrcTable();

        static ushort[] BuildCrcTable()
        {
            ushort[] table = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                ushort crc = (ushort)i;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = ((crc & 1) != 0) ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
                table[i] = crc;
            }
            return table;
        }

        /// <summary>
        /// Two's complement of the 8-bit sum of the bytes.
        /// </summary>
        public static byte GetLRC(byte[] arrBytes, int nCount)
        {
            byte bSum = 0;
            for (int i = 0; i < nCount; i++)
            {
                bSum += arrBytes[i];
            }
            return (byte)(-bSum);
        }

        public static byte GetLRC(byte[] arrBytes)
        {
            return GetLRC(arrBytes, arrBytes.Length);
        }

        /// <summary>
        /// CRC-16 (Modbus) of the first nCount bytes, returned with its bytes swapped so that the
        /// high byte of the result is the one sent first (the CRC's low byte).
        /// </summary>
        public static ushort GetCRCFast(List<byte> lstBytes, int nCount)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < nCount; i++)
            {
                crc = (ushort)((crc >> 8) ^ m_arrCrcTable[(crc ^ lstBytes[i]) & 0xFF]);
            }
            return CommonUtils.MakeShort(CommonUtils.LSB(crc), CommonUtils.MSB(crc));
        }
    }
}
