/*
 * Bridges a given source port and this device's configured port through the Lodestar link, in both
 * directions. Parsed pass-through messages are queued by the parser, drained on a background
 * thread and raised as an event. Outgoing bytes go out as telegrams tagged with a sensor id taken
 * from the destination port. Dispose reverses the constructor's listener, thread and both port
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixmebex.MessageParser;
using Ixmebex.ThreadSafe_Libraries;
using Ixmebex.PageInterfaces;
using Ixmebex.LsCommsPage;
using Ixmebex.SystemPage;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;

namespace Ixmebex.LodestarCommsPassThrough
{
    public class PortPassThrough : BlockingCollectionReceiveThread<PassThroughMessagedParsedData>, IDisposable
    {
        public event PortPassThroughDecodedEvent OnNewDataReceived;

        private ushort SourcePort { get; }
        private ushort DestinationPort { get; }

        private readonly ILodestar m_lsPort;
        private readonly ILodestarTelegramPort m_lsTelegramPort;
        private readonly byte m_nSensorIdForWriting;

        public PortPassThrough(ushort nSourcePort) :
        base($"Pass Through Thread {nSourcePort}")
        {
            SystemCfg sCfg = SystemCfg.GetCfg();

            ushort nThisPort = Convert.ToUInt16(sCfg.m_sThisPort);

            SourcePort = nSourcePort;
            DestinationPort = nThisPort;

            m_lsPort = LodestarPort.GetPort();

            m_lsTelegramPort = LodestarTelegramPort.GetPort();

            // Must follow the DestinationPort assignment, since GetSensorId reads it.
            m_nSensorIdForWriting = GetSensorId();

            StartDataServiceThread();

            // The port pair given here matches the pair Dispose removes, because DestinationPort
            // equals nThisPort.
            PassThroughBin_Parser.AddDataListener(BlockingCollectionReceivedQueue, nSourcePort, nThisPort); 

            // One command per direction sets up the two-way pass-through.
            m_lsPort.SendCmd($"port pass {SourcePort} {DestinationPort}", false);
            m_lsPort.SendCmd($"port pass {DestinationPort} {SourcePort}", false);
        }

        protected override void ProcessReceivedData(PassThroughMessagedParsedData dataReceived)
        {
            OnNewDataReceived?.Invoke(this, dataReceived);
        }

        private byte GetSensorId()
        {
            // Ports 0 to 4 keep their own number, so port 3 gives 3; port 10 gives 0x0F.
            return DestinationPort <= 4 ? Convert.ToByte(DestinationPort) : (byte)0x0F;
        }

        public void SendData(byte[] dataBytes)
        {
            // Without a telegram port the data is dropped silently.
            if (m_lsTelegramPort == null)
                return;

            Telegram tlg = new Telegram();
            List<byte> oPayload = new List<byte>();
            // Each ushort adds two bytes in the platform's byte order, so the payload length is 4
            // plus the data length.
            oPayload.AddRange(BitConverter.GetBytes(DestinationPort));
            oPayload.AddRange(BitConverter.GetBytes(SourcePort));
            oPayload.AddRange(dataBytes);
            tlg.m_packet = oPayload.ToArray();
            tlg.MsgTag = new TelegramUid(m_nSensorIdForWriting, 0xDE);
            m_lsTelegramPort.SendTelegram(tlg);
        }

        public void Dispose()
        {
            // Unregistering first stops new items from being queued before the thread stops.
            PassThroughBin_Parser.RemoveDataListener(BlockingCollectionReceivedQueue, SourcePort, DestinationPort);
            StopDataServiceThread();
            m_lsPort.SendCmd($"port pass {SourcePort} {DestinationPort} off", false);
            m_lsPort.SendCmd($"port pass {DestinationPort} {SourcePort} off", false);
        }
    }
    public delegate void PortPassThroughDecodedEvent(object sender, PassThroughMessagedParsedData passThroughData);
}
