/*
 * Builds and parses Modbus ASCII frames by reusing the RTU packet layout and replacing its hooks.
 * When sending, the binary frame gets an LRC byte, every byte becomes two upper-case hex
 * characters, and the result is wrapped in ':' and CR LF. When receiving, the framing is stripped,
 * the inherited RemoveRCValue drops the last two characters, which hold the hex-encoded LRC, and
 * the rest is decoded back to bytes.
 */
using System;
using System.IO.Ports;
using System.Collections.Generic;

namespace ComCommunication
{
    public class ModbusAsciiPacket : ModbusRTUPacket
    {
        public ModbusAsciiPacket(bool bIsRequest) : base(bIsRequest)
        {
        }
        public ModbusAsciiPacket(bool bIsRequest, byte nBoardAddress, byte nOpCode, ushort nRegAddress)
            : base(bIsRequest, nBoardAddress, nOpCode, nRegAddress)
        {
        }

        #region Modbus ASCII specific functions
        /// <summary>
        /// Builds a new list rather than editing it, which is why the hook takes the list by
        /// reference.
        /// </summary>
        protected override void ConvertStream(ref List<byte> lstStream)
        {
            lstStream = RTUtoAscii(lstStream);
        }
        protected override void RevConvertStream(ref List<byte> lstStream)
        {
            lstStream = AsciiToRTU(lstStream, 0);
        }
        protected override void AddRCValue(List<byte> lstStream)
        {
            //- add LRC for Modbus ASCII
            byte bLRC = CRCLRC.GetLRC(lstStream.ToArray(), lstStream.Count);
            lstStream.Add(bLRC);
        }
        protected override void AddStreamStartEnd(List<byte> lstStream)
        {
            lstStream.Insert(0, (byte)':');
            lstStream.Add((byte)13);    //- CR
            lstStream.Add((byte)10);    //- LF
        }
        /// <summary>
        /// After the first RemoveAt, nCount is the new length; the last index is removed first so
        /// nCount - 2 still points at the character before it, e.g. ':' 'A' 'B' CR LF leaves 'A'
        /// 'B'.
        /// </summary>
        protected override void RemoveStreamStartEnd(List<byte> lstStream)
        {
            //- First byte contains the start character
            lstStream.RemoveAt(0);

            //- Last 2 bytes contain Carriage Retun , LineFeed
            int nCount = lstStream.Count;
            lstStream.RemoveAt(nCount - 1);
            lstStream.RemoveAt(nCount - 2);
        }
        #endregion Modbus ASCII specific functions

        #region Static functions
        /// <summary>
        /// Parses two characters as one base-16 number, e.g. '1' '2' gives 0x12; a non-hex
        /// character makes Convert.ToByte throw, which FromByteStream catches.
        /// </summary>
        public static byte AsciiToRTU(byte b1, byte b2)
        {
            char ch1 = (char)b1;
            char ch2 = (char)b2;
            String str = "";
            str = str + ch1;
            str = str + ch2;
            return System.Convert.ToByte(str, 16);
        }
        public static List<byte> AsciiToRTU(List<byte> bAsciiBytes, int nStartIndex)
        {
            List<byte> retBytes = new List<byte>();

            int nCount = bAsciiBytes.Count;

            // Only whole pairs are decoded: the end index is rounded down to even, so with a start
            // of 0 an odd trailing character is dropped, e.g. 5 characters yield 2 bytes.
            int nNumBytes = nCount / 2;

            int endindx = nNumBytes * 2;
            int nAsciiIndex = nStartIndex;

            for (; nAsciiIndex < endindx; nAsciiIndex += 2)
            {
                retBytes.Add(AsciiToRTU(bAsciiBytes[nAsciiIndex], bAsciiBytes[nAsciiIndex + 1]));
            }

            return retBytes;
        }
        public static byte[] RTUtoAscii(byte bData)
        {
            // Convert.ToString gives lower-case hex without padding, so the text is upper-cased
            // and padded to two characters, e.g. 0x0A becomes "a", then "0A".
            String strData = System.Convert.ToString(bData, 16);
            strData = strData.ToUpper();
            while (strData.Length < 2)
                strData = "0" + strData;

            byte[] retBytes = new byte[2];
            retBytes[0] = (byte)strData[0];
            retBytes[1] = (byte)strData[1];

            return retBytes;
        }
        public static List<byte> RTUtoAscii(List<byte> bRTUBytes)
        {
            List<byte> retBytes = new List<byte>();
            foreach (byte bData in bRTUBytes)
            {
                byte[] arrBytes = RTUtoAscii(bData);
                foreach (byte bConv in arrBytes)
                {
                    retBytes.Add(bConv);
                }
            }
            return retBytes;
        }
        #endregion Static functions
    }
}
