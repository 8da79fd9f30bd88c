/*
 * Modbus ASCII framing: packets start with ':' and end with CR LF.
 */
using System.Text;

namespace ComCommunication
{
    public class ModbusProtocol : Protocol
    {
        public ModbusProtocol() : base(ProtocolType.MODBUS_ASCII, "Modbus Ascii", new byte[] { 0x3a, 0x0d, 0x0a }) { }
    }
}
