/*
 * Fields that every port kind shares: a numeric id, plus name, type and format as text.
 */
namespace Ixmebex.InsHubCmd
{
	public interface IPortParams
	{
		ushort Id { get; }
		string Name { get; }
		string Type { get; }
		string Format { get; }
	}
}
