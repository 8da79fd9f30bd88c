/*
 * Describes a serial framing protocol as a start byte and an end byte pattern. Protocols holds a
 * fixed table of protocols that can be looked up by name.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ComCommunication
{
    public class Protocol
    {
        public ProtocolType Type { get { return m_protocolType; } set { m_protocolType = value; } }
        public string Name { get { return m_strName; } set { m_strName = value; } }
        public byte PacketStart { get { return m_bPacketStart; } set { m_bPacketStart = value; } }
        public byte[] PacketEnd { get { return m_bPacketEnd; } set { m_bPacketEnd = value; } }

        ProtocolType m_protocolType;
        string m_strName;
        byte m_bPacketStart;
        byte[] m_bPacketEnd;

        public Protocol()
        {
        }

        /// <summary>
        /// The first byte becomes PacketStart and the rest become PacketEnd. For example, {0x3a,
        /// 0x0d, 0x0a} gives start 0x3a and end {0x0d, 0x0a}. With one byte or none, PacketEnd
        /// stays null.
        /// </summary>
        public Protocol(ProtocolType eType, string strName, params byte[] arrStartEnd)
        {
            Type = eType;
            Name = strName;
            PacketStart = 0;
            if (arrStartEnd.Length > 0)
            {
                PacketStart = arrStartEnd[0];
            }

            PacketEnd = null;
            int nSize = arrStartEnd.Length - 1;
            if (nSize > 0)
            {
                PacketEnd = new byte[nSize];
                for (int i = 0; i < nSize; ++i)
                {
                    PacketEnd[i] = arrStartEnd[i + 1];
                }
            }
        }

        /// <summary>
        /// Compares the end pattern against the list's tail, from the back. If the list is shorter
        /// than the pattern, only the overlapping bytes are compared. So a lone LF matches a CR LF
        /// pattern, and an empty list returns true.
        /// </summary>
        public bool IsPacketEnd(List<byte> lstBytes)
        {
            byte[] arrEndBytes = PacketEnd;
            int patternLen = arrEndBytes.Length;
            int streamLen = lstBytes.Count;
            for (int i = patternLen - 1, j = streamLen - 1; i >= 0 && j >= 0; --i, --j)
            {
                if (arrEndBytes[i] != lstBytes[j])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class Protocols
    {
        /// <summary>
        /// Only the first entry has an end pattern; the others are built with no bytes or a name
        /// only.
        /// </summary>
        static Protocol[] m_arrProtocols = new Protocol[] {
        new Protocol(ProtocolType.MODBUS_ASCII, "Modbus Ascii", new byte[] { 0x3a, 0x0d, 0x0a }),
        new Protocol(ProtocolType.MODBUS_RTU, "Modbus RTU"),
        new Protocol(ProtocolType.GENERIC_ASCII, "Generic Ascii"),
        new Protocol(ProtocolType.OTHER, "Other")
    };

        public static Protocol[] AllProtocols { get { return m_arrProtocols; } set { m_arrProtocols = value; } }
        /// <summary>
        /// Returns the first entry whose name matches exactly, with case counted, or null if none
        /// matches.
        /// </summary>
        public static Protocol ProtocolFromName(string strName)
        {
            foreach (Protocol protocol in m_arrProtocols)
            {
                if (protocol.Name == strName)
                {
                    return protocol;
                }
            }
            return null;
        }
    }
}
