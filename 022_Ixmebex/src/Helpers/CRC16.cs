namespace Ixmebex.Helpers
{
    /// <summary>
    /// CRC16 used by XModem (CRC-CCITT, polynomial 0x1021, initial value 0, as the XModem-CRC protocol specifies).
    /// </summary>
    public static class CRC16
    {
        public static ushort CRC16_ccitt(byte[] buf, int offset, int len)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + len; i++)
            {
                crc ^= (ushort)(buf[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }
    }
}
