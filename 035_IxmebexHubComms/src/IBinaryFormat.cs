/*
 * Binary-format contract that adds size and delay limits to the shared format settings.
 */
namespace Ixmebex.HubComms
{
    public interface IBinaryFormat : IBaseFormat
    {
        int MaxSize { get; set; }
        int MaxDelay { get; set; }
    }
}
