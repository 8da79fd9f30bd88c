/*
 * Defines the monitor link's network settings and a client connection that a watchdog restarts
 * when data stops. MonitorPortCfg is a network client setting that defaults to loopback port 4002,
 * can be given an address and socket, or can be loaded from XML, and is saved under the
 * "MonitorPort" id. MonitorPort wraps a ClientStream built from that setting but does not open it
 * itself. In hub mode, incoming data refreshes a shared timestamp, and hub configuration updates
 * move the port to a new address. A 5-second timer checks that timestamp against the port
 * registered by SetPort, closing a silent connection or reopening a closed one.
 */
using System;
using System.Net;
using System.Threading;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
using Ixmebex.Helpers;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    public class MonitorPortCfg : NetClient
    {
        /// <summary>
        /// This is public and mutable, and SetConfig uses it as the element id for Save.
        /// </summary>
        public static string m_configId = "MonitorPort";
        private const string m_name = "Monitor";

        #region Constructors
        public MonitorPortCfg()
           : base(false)
        {
            IpAddress = IPAddress.Loopback;
            SocketId  = 4002;
            // Only this constructor calls Init; the other two do not.
            Init("A5");
            SetName(m_name);
        }

        public MonitorPortCfg(string pAddr, uint nSock)
           : base(false)
        {
            // IPAddress.Parse throws on text that is not a valid address, and on null.
            IpAddress = IPAddress.Parse(pAddr);
            SocketId  = nSock;
            SetName(m_name);
        }

        public MonitorPortCfg(IXmlLoad el)
           :base(el)
        {
            SetName(m_name);
        }

        public override void SetConfig(IXmlSave xs)
        {
            Save(xs, m_configId);
        }
        #endregion
    }

    public class MonitorPort
    {
        protected MonitorPortCfg m_config;
        protected Connection m_connection;
 
        /// <summary>
        /// Every instance creates its own timer, which first fires after 5 seconds and then every 5
        /// seconds. Because the callback is static and acts only on GetPort(), several instances
        /// make OnTimer run several times per period.
        /// </summary>
        private readonly Timer m_timer = new Timer(OnTimer, null, 5000, 5000);
        protected        bool  m_bHub;
        /// <summary>
        /// This timestamp is shared by all instances. It is set at type initialisation, on any
        /// received data (hub mode only), and after each timer action.
        /// </summary>
        private static DateTimeOffset s_time = DateTimeOffset.UtcNow;
        private static MonitorPort s_monitorPort;

        /// <summary>
        /// If no data has arrived for 5 seconds or more, a connected link is closed. Otherwise, if
        /// the link is not connected, an open is attempted. The timestamp is then reset, so the
        /// next action comes at least 5 seconds later. Each data gap therefore alternates between
        /// close and reconnect. Nothing is done until SetPort has registered a port.
        /// </summary>
        private static void OnTimer(object state)
        {
            if (DateTimeOffset.UtcNow - s_time < new TimeSpan(0, 0, 5) || GetPort() == null)
                return;
            if (GetPort().GetStatus() == ConnectionStatus.Connected)
            {
                GetPort().Disconnect();
            }
            else
            {
                GetPort().Connect();
            }
            s_time = DateTimeOffset.UtcNow;
        }

        #region Constructors
        public MonitorPort(MonitorPortCfg cfg, bool bHub)
        {
            m_config = cfg;
            m_connection = new ClientStream(m_config);
            m_connection.AddConnectionStatus(ConnectionHandler);
            m_bHub = bHub;
            // Without hub mode no data listener is added, so s_time is refreshed only by OnTimer
            // itself.
            if (!bHub) return;
            HubConfigMain.GetConfig().SubscribeToMonitor(PortCfgHandler);
            m_connection.AddListener(OnDataReceived);
        }

        ~MonitorPort()
        {
            if (!m_bHub) return;
            HubConfigMain.GetConfig().UnsubscribeToMonitor(PortCfgHandler);
            m_connection.RemoveListener(OnDataReceived);
        }
        #endregion

        #region Methods

        public void SetPort()
        {
            // The watchdog acts only on the instance registered here.
            s_monitorPort = this;
        }

        public static MonitorPort GetPort()
        {
            return s_monitorPort;
        }

        public void SubscribeToData(DataReceivedEvent ev)
        {
            m_connection.AddListener(ev);
        }

        public void UnsubscribeToData(DataReceivedEvent ev)
        {
            m_connection.RemoveListener(ev);
        }

        public void SubscribeToConnection(Action<ConnectionStatus> ev)
        {
            m_connection.AddConnectionStatus(ev);
        }

        public void UnsubscribeToConnection(Action<ConnectionStatus> ev)
        {
            m_connection.RemoveConnectionStatus(ev);
        }

        protected void ConnectionHandler(ConnectionStatus conn)
        {
            GenericPage.s_Report.LogMsg(string.Format("Monitor Port: {0}", conn));
        }

        public ConnectionStatus GetStatus()
        {
            return m_connection.GetStatus();
        }

        public void Connect()
        {
            GenericPage.s_Report.LogMsg("Trying to connect to " + m_config.GetName());
            m_connection.Open();
        }

        public void Disconnect()
        {
            GenericPage.s_Report.LogMsg("Closing " + m_config.GetName() + " connection");
            m_connection.Close();
        }

        private static bool OnDataReceived(ref byte[] data)
        {
            // Any data at all, whatever its content, counts as activity for the watchdog.
            s_time = DateTimeOffset.UtcNow;
            return true;
        }
        #endregion

        private void PortCfgHandler(NetServer nc)
        {
            GenericPage.s_Report.LogMsg(string.Format("Update {0} Port to {1}:{2}", nc.Name, 
                nc.GetIpAddress(), nc.GetSocketId()));
            try
            {
                // Settings are changed only when the socket or the address differs. Otherwise the
                // port is left untouched.
                if (nc.GetSocketId() == m_config.GetSocketId() &&
                    nc.GetIpAddress().Equals(m_config.GetIpAddress()))
                {
                    // nothing has changed
                    return;
                }
                // The link is closed but not reopened here. Reconnection is left to OnTimer, which
                // calls Connect on the registered port once 5 seconds pass without data.
                Disconnect();
                m_config.SetIpAddress(nc.GetIpAddress());
                m_config.SetSocketId(nc.GetSocketId());
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so a failure after Disconnect leaves the port
                // closed, possibly with only part of the new settings applied.
                GenericPage.s_Report.LogMsg(e.ToString());
            }
        }
    }
}
