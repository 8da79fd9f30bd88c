/*
 * Carries a plain text message as a packet. On output each character is truncated to one byte and
 * a single LF is appended. On input every LF byte is dropped, wherever it appears, and parsing
 * always succeeds; bUseByteCount is ignored in both directions.
 */
using System.Collections.Generic;

namespace ComCommunication
{
    public class GenericASCIIPacket : RequestResponsePacketBase
    {
        string m_message;
        public string Message { get { return m_message; } set { m_message = value; } }

        public GenericASCIIPacket()
        {
        }

        public override List<byte> ToByteStream(bool bUseByteCount)
        {
            List<byte> arrByteStream = new List<byte>();

            foreach (char ch in m_message)
            {
                arrByteStream.Add((byte)ch);
            }
            arrByteStream.Add(0x0a);

            return arrByteStream;
        }

        public override bool FromByteStream(List<byte> arrByteStream, bool bUseByteCount)
        {
            m_message = "";
            foreach (byte bData in arrByteStream)
            {
                if (bData != 0x0a)
                {
                    m_message += (char)bData;
                }
            }

            return true;
        }
    }
}
