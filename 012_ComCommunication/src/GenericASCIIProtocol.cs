/*
 * Generic ASCII framing: packets start with ':' and end with LF.
 */
using System.Text;

namespace ComCommunication
{
    public class GenericASCIIProtocol : Protocol
    {
        public GenericASCIIProtocol() : base(ProtocolType.GENERIC_ASCII, "Generic Ascii", new byte[] { 0x3a, 0x0a }) { }
    }
}
