/*
 * Serial port settings on top of the port configuration: port id, baud rate, data bits, stop bits,
 * parity and break duration, each read and written as a string.
 */
namespace Ixmebex.HubComms
{
    public interface ISerialConfig : IPortConfig
    {
        string GetPortId();
        void SetPortId(string s);
        string GetBaudRate();
        void SetBaudRate(string s);
        string GetDataBits();
        void SetDataBits(string s);
        string GetStopBits();
        void SetStopBits(string s);
        string GetParity();
        void SetParity(string s);
        string GetBreakDuration();
        void SetBreakDuration(string s);
    }
}
