/*
 * Splits a 16-bit value into its high and low bytes and rebuilds it, e.g. 0x1234 gives MSB 0x12
 * and LSB 0x34, and MakeShort(0x12, 0x34) returns 0x1234.
 */
namespace ComCommunication
{
    public static class CommonUtils
    {
        public static byte LSB(ushort sData)
        {
            return (byte)(sData & 0x00ff);
        }
        public static byte MSB(ushort sData)
        {
            return (byte)((sData & 0xff00) >> 8);
        }
        
        public static ushort MakeShort(byte bMSB, byte bLSB)
        {
            int nValLSB = bLSB;
            int nValMSB = bMSB;
            nValMSB = nValMSB << 8;
            return (ushort)(nValLSB | nValMSB);
        }
    }
}
