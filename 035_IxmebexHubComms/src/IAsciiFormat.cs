/*
 * Text-format contract that adds a transmit terminator and a check for terminated input.
 */
namespace Ixmebex.HubComms
{
    public interface IAsciiFormat : IBaseFormat
    {
        string TransmitTerminator { get; set; }

        byte[] GetTerminatingArray();
        bool IsTerminated(byte[] bytes);
    }
}
