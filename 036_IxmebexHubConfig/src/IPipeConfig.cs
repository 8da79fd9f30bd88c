/*
 * Declares get-only settings for a pipe, namely a name, two ports, a TelegramUid filter, two flags
 * and a ushort Uid.
 */
using System.IO.Pipes;
using System.Net.Sockets;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;

namespace Ixmebex.HubConfig;
public interface IPipeConfig
{
    string Name { get; }
    /// <summary>
    /// Both ports are ushort, so values range from 0 to 65535.
    /// </summary>
    ushort InPort { get; }
    ushort OutPort { get; }
    TelegramUid Filter { get; }
    bool Enabled { get; }
    bool AddTimestamp { get; }
    ushort Uid { get; }
}
