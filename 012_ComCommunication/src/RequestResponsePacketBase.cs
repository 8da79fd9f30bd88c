/*
 * Base for packets that carry a board address and an opcode. The default conversions return null
 * and false, so a packet that does not override FromByteStream is always treated as unparsed by
 * ProtocolHandler.GetPacket.
 */
using System.Collections.Generic;

namespace ComCommunication
{
    public class RequestResponsePacketBase
    {
        byte m_nBoardAddress;
        public byte BoardAddress { get { return m_nBoardAddress; } set { m_nBoardAddress = value; } }
        byte m_nOpCode;
        public byte OpCode { get { return m_nOpCode; } set { m_nOpCode = value; } }

        public RequestResponsePacketBase()
        {
        }

        public RequestResponsePacketBase(byte bBoardAddr, byte bOpCode)
        {
            BoardAddress = bBoardAddr;
            OpCode = bOpCode;
        }

        public virtual List<byte> ToByteStream(bool bUseByteCount)
        {
            return null;
        }

        public virtual bool FromByteStream(List<byte> arrByteStream, bool bUseByteCount)
        {
            return false;
        }
    }
}
