/*
 * Byte-sized tag for a hub report kind: Stats is 0, Port is 1.
 */
namespace Ixmebex.HubComms
{
    public enum HubReportMsg : byte { Stats, Port };
}
