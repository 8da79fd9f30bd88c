/*
 * Parameters for a serial port, adding a port identifier and a baud value held as text.
 */
namespace Ixmebex.InsHubCmd
{
	public interface ISerialParams : IPortParams
	{
		string PortId { get; }
		string Baud { get; }
	}
}
