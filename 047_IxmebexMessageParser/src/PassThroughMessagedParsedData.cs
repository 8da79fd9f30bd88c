/*
 * Pairs a decoded TelegramParser with its TelegramWrapper and the source and destination ports,
 * all fixed by the constructor, behind IMessageParsedData.
 */
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class PassThroughMessagedParsedData : IMessageParsedData
    {
        public ushort SourcePort { get; private set; }

        public ushort DestinationPort { get; private set; }

        public TelegramParser ParsedData { get; }

        public TelegramWrapper ProtocolParsedData { get; }

        public PassThroughMessagedParsedData(TelegramParser parsedData, TelegramWrapper protocolParsedData, ushort nSourcePort, ushort nDestinationPort)
        {
            SourcePort = nSourcePort;
            DestinationPort = nDestinationPort;
            ParsedData = parsedData;
            ProtocolParsedData = protocolParsedData;
        }
    }
}
