using System;
using System.Collections.Generic;

namespace ComCommunication
{
    public class ProtocolHandler
    {
        static Protocol m_modbusProtocol = new ModbusProtocol();
        public static Protocol ModbusProtocol { get { return m_modbusProtocol; } set { m_modbusProtocol = value; } }

        /// <summary>
        /// With a generic ASCII protocol installed, every byte counts as a packet start.
        /// </summary>
        public static bool IsPacketStart(byte bData, out Protocol protocol)
        {
            protocol = null;
            if (bData == m_modbusProtocol.PacketStart || m_modbusProtocol.Type == ProtocolType.GENERIC_ASCII)
            {
                protocol = m_modbusProtocol;
                return true;
            }
            return false;
        }

        public static bool IsPacketEnd(List<byte> lstBytes)
        {
            return m_modbusProtocol.IsPacketEnd(lstBytes);
        }

        public static void Initialize()
        {
        }

        /// <summary>
        /// Returns null for protocol types without a packet class, so callers that cast or
        /// dereference the result will fail for those types. Returns null as well for bytes that
        /// do not parse as a packet.
        /// </summary>
        public static RequestResponsePacketBase GetPacket(Protocol protocol, bool bIsRequest, List<byte> lstBytes, bool bUseByteCount)
        {
            RequestResponsePacketBase packet = null;
            switch (protocol.Type)
            {
                case ProtocolType.MODBUS_RTU:
                    packet = new ModbusRTUPacket(bIsRequest);
                    break;
                case ProtocolType.MODBUS_ASCII:
                    packet = new ModbusAsciiPacket(bIsRequest);
                    break;
                case ProtocolType.GENERIC_ASCII:
                    packet = new GenericASCIIPacket();
                    break;
            }
            if (packet != null && !packet.FromByteStream(lstBytes ,bUseByteCount))
            {
                packet = null;
            }
            return packet;
        }
    }
}
