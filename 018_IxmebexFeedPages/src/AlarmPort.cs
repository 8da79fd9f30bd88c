/*
 * Keeps the endpoint of the alarm link and runs a command/response channel over it. AlarmPortCfg
 * holds the address, socket and name, defaulting to loopback socket 4004, and saves itself under
 * the "AlarmPort" key. AlarmPort opens a ClientStream on that config. Incoming bytes pass through
 * DataHandler into m_parser, and each finished telegram arrives at ReceiveTg, where it is decoded
 * as ASCII and split into lines for the command-response subscribers. Outgoing commands are
 * wrapped in a telegram tagged 0x5B and framed by the base SendTelegram. Hub config updates reach
 * PortCfgHandler, which drops the connection when the endpoint changes.
 */
using System;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using Ixmebex.A5Wrapper;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    public class AlarmPortCfg : NetClient
    {

        public static string m_configId = "AlarmPort";

        public AlarmPortCfg() : base(false)
        {
            Name = "Alarm";
            IpAddress = IPAddress.Loopback;
            SocketId = 4004;
            Init("A5");
        }

        public AlarmPortCfg(Ixmebex.Helpers.IXmlLoad xl) : base(xl)
        {
            // Name is assigned after base(xl) has run, so a loaded config is always named "Alarm",
            // whatever was saved.
            Name = "Alarm";
        }
        /// <summary>
        /// Every instance saves under the same static key, m_configId.
        /// </summary>
        public override void SetConfig(Ixmebex.Helpers.IXmlSave xs)
        {
            Save(xs, m_configId);
        }

  }

    public class AlarmPort : CommandQueue
    {
        readonly AlarmPortCfg m_config = null;

        /// <summary>
        /// The connection must exist before its status and data listeners are attached. The base
        /// constructor has already subscribed ReceiveTg to m_parser by this point.
        /// </summary>
        public AlarmPort(AlarmPortCfg cfg)
        {
            this.m_portName     = "SprintAlarms";
            this.m_config       = cfg;
            this.m_connection   = new ClientStream(m_config);
            this.m_connection.AddConnectionStatus(ConnectionHandler);

            HubConfigMain.GetConfig().SubscribeToAlarmPort(PortCfgHandler);

            m_connection.AddListener(DataHandler);
        }

        ~AlarmPort()
        {
            HubConfigMain.GetConfig().UnsubscribeToAlarmPort(PortCfgHandler);
            m_connection?.RemoveListener(DataHandler);
        }

        public void SubscribeToTelegrams(ParseByteStream.TelegramReceivedEvent ev)
        {
            m_parser.SubscribeToTelegramReceived(ev);
        }

        /// <summary>
        /// One static slot: GetPort returns null until some instance calls SetPort, and after that
        /// it returns the last caller.
        /// </summary>
        private static AlarmPort s_port = null;
        public void SetPort()
        {
            s_port = this;
        }
        public static AlarmPort GetPort()
        {
            return s_port;
        }

        // Command/responses

        private event CommandResponse ProcessResponse;
        public void SubscribeToCommandResponse(CommandResponse e)
        {
            this.ProcessResponse += e;
        }
        public void UnsubscribeFromCommandResponse(CommandResponse e)
        {
            this.ProcessResponse -= e;
        }

        /// <summary>
        /// Empty entries are dropped, so "OK\r\n\r\nDONE\r\n" raises two calls, one with "OK" and
        /// one with "DONE". A message with no CRLF is passed through whole as one line.
        /// </summary>
        private void FireProcessResponse(string sMsg)
        {
            var lines = sMsg.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var l in lines)
            {
                if (ProcessResponse != null)
                {
                    ProcessResponse(l);
                }
            }
        }


        private void PortCfgHandler(NetServer nc)
        {

            GenericPage.s_Report.LogMsg(string.Format("Update {0} Port to {1}:{2}",nc.Name, nc.GetIpAddress(), nc.GetSocketId()));
            try
            {
                // Only a real change of address or socket closes the link before the new values
                // are stored. This method does not reopen the connection. Any exception is logged
                // and not rethrown.
                if (nc.GetSocketId() != m_config.GetSocketId() || !(nc.GetIpAddress().Equals(m_config.GetIpAddress())))
                {
                    this.Disconnect();
                    m_config.SetIpAddress(nc.GetIpAddress());
                    m_config.SetSocketId(nc.GetSocketId());
                }
            }
            catch (Exception e)
            {
                GenericPage.s_Report.LogMsg(e.ToString());
            }
        }

        /// <summary>
        /// Overrides the base handler, which strips CRLFs and parses XML. Here the CRLFs are kept
        /// so the message can be split into lines. If a subscriber throws, the remaining lines of
        /// that telegram are not delivered and the exception is discarded.
        /// </summary>
        protected override void ReceiveTg(TelegramWrapper tg)
        {
            string message = Encoding.ASCII.GetString(tg.m_data);

            if (string.IsNullOrEmpty(message))
                return;

            try
            {
                FireProcessResponse(message);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Left empty because the ReceiveTg override never calls it.
        /// </summary>
        protected override void ProcessMsg(XmlDocument xDoc) { }

#region "Execute"
        public override bool Execute(string sCmd)
        {
            var asc = new ASCIIEncoding();

            return Execute(asc.GetBytes(sCmd));
        }
        /// <summary>
        /// Returns false only when there is no connection. Otherwise it returns true once the
        /// telegram is handed to SendTelegram, which can itself return without writing.
        /// </summary>
        public override bool Execute(byte[] sCmd)
        {
            if (m_connection == null)
            { return false; }

            var tg = new Telegram
            {
                m_packet = sCmd,

                MsgTag = new TelegramUid(0, 0x5B)
            };


            SendTelegram(tg);

            return true;
        }
#endregion

        /// <summary>
        /// Feeds every received byte to m_parser; complete telegrams come back through ReceiveTg.
        /// </summary>
        private bool DataHandler(ref byte[] bData)
        {
            foreach (var b in bData)
            {
                m_parser.ProcessByte(b);
            }
            return false;
        }

    }
}
