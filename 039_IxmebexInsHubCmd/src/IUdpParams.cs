/*
 * Parameters for a UDP port: one address with separate send and receive port values.
 */
namespace Ixmebex.InsHubCmd
{
	public interface IUdpParams : IPortParams
	{
		string Address { get; }
		string SendPort { get; }
		string ReceivePort { get; }
	}
}
