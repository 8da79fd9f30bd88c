/*
 * Logging settings shared by configurations: an on/off switch, a folder path, a file suffix and a
 * period.
 */
namespace Ixmebex.HubComms
{
    public interface ILogging
    {
        bool Logging { get; set; }
        string LogPath { get; set; }
        string LogSuffix { get; set; }
        ushort LogPeriod { get; set; }
    }
}
