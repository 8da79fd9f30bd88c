/*
 * Exposes a port's name and number, a flag, and a string conversion.
 */
using System.IO.Ports;

namespace Ixmebex.SystemPage
{
    public interface ISystemPort
    { 
        string PortName { get; }
        int PortNumber { get; }
        bool IsOurPortSerial { get; }
        string ConvertOurPort();
    }
}
