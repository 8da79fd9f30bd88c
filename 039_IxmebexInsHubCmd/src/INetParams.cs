/*
 * Parameters for a network port: an address and a socket, added to the shared port fields.
 */
namespace Ixmebex.InsHubCmd
{
	public interface INetParams : IPortParams
	{
		string Address { get; }
		string Socket { get; }
	}
}
