using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Diagnostics;
using System.Timers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.Helpers;
using Ixmebex.ThreadSafe_Libraries;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// <para>The Port object is the core of the Manager. One object is created
    /// for each port and manages everything required for the port to function. The
    /// Port object is controlled by the Manager. It manages three main components.
    /// Within the Port object is a number of Pipes. The Pipes manage the filtering and rating control
    /// of the data passing through the Hub.</para>
    /// <para>Data from the Connection arrives and is then passed to the Pipes for this
    /// Port. Each pipe is filtered for the data it is expecting. Some data is 'Get' data and is
    /// and some is 'Tell' data. A pipe can pass or restrict both types of data. </para>
    /// <para>The Connection is the communications stream that the port will communicate across.
    /// These can be a TCP/IP socket or a Serial Port.</para>
    /// <para>The StreamFormatter determines how the data is composed/decoded from the Connection. The data can be 
    /// Telegrams, which is the data stream used in the Lodestar product, or NMEA. If NMEA is chosen the 
    /// Hub will convert the byte stream read on the Connection into Telegrams using the NMEA definitions provided.</para>
    /// <para>The Manager object provides a global read only access to the Port collection allowing
    /// a Port to query the configuration of another port to manage filtering.</para>
    /// 
    /// </summary>
    public class Port : IPort, IPipe, IPlughole
    {
        private readonly PortConfig m_config;
        private System.Timers.Timer m_tmRetry; 
        /// <summary>
        /// Concurrent because pipes can be added or removed while received telegrams are being
        /// routed.
        /// </summary>
        private readonly ConcurrentDictionary<ushort, Pipe> m_lsPipes = new ConcurrentDictionary<ushort, Pipe>();

        public Connection m_connection;
        public StreamFormatter m_streamFormatter;
        public HubPortReport m_portReport = new HubPortReport();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="config">Configuration object for the port. This is setup from the Config.xml file</param>
        public Port( PortConfig config)
        {
            m_config = config;
            m_portReport.m_id = m_config.Uid;
        }

        /// <summary>
        /// Must be called after the formatter is assigned; it reads the formatter and creates the
        /// retry timer used by ConnectionUpdated.
        /// </summary>
        public void InitPort()
        {
            // Formatters that yield raw bytes have no tags of their own, so the report is told
            // tags are forced from the pipes.
            m_portReport.m_bForceTags = !m_streamFormatter.SupportsTelegrams();
            // The timer does not repeat on its own: it is stopped on elapse and restarted only on
            // the next failure.
            m_tmRetry = new Timer(10 * 1000); // 10 seconds.
            m_tmRetry.Elapsed += m_tmRetry_Elapsed;
        }

        private void m_tmRetry_Elapsed(object sender, ElapsedEventArgs e)
        {
            Manager.LogMessage(String.Format("Retry Elapsed - trying to connect to {0}", m_connection));
            // Stopped first so only one reconnect attempt runs per failure.
            m_tmRetry.Stop();
            // Closing before reopening resets a connection left in a failed state.
            m_connection.Close();
            m_connection.Open();
        }

        /// <summary>
        /// Determine if the port is enabled for communication. If it is not then all this does is
        /// log telegrams and does not pass them on.
        /// </summary>
        /// <returns>Enabled state of the port</returns>
        public bool IsEnabled()
        {
            return m_config.Enabled;
        }
        /// <summary>
        /// The unique ID that identify this port.
        /// </summary>
        public ushort Uid
        {
            get { return m_config.Uid; }
        }
        /// <summary>
        /// Remove all pipes that have been added to this port
        /// </summary>
        public void ClearPipes()
        {
            m_lsPipes.Clear();
        }

        /// <summary>
        /// Send a Telegram down this connection to its destination.
        /// </summary>
        /// <param name="data">Ixmebex Telegram</param>
        public void Send(Telegram data)
        {
            // Sending on a port with no formatter is silently dropped.
            if (m_streamFormatter == null) return;           // Nothing to send to?

            // Check the connection being sent to is consistent with the Formatter
            if (!m_streamFormatter.IsFormat(m_config.GetFormat()))
            {
                // This port config has been changed and this port has NOT been restarted
                // For the moment just close the current stream formatter and create the new one
                m_streamFormatter.Disconnect();
                m_streamFormatter = HubConfigMain.CreateFormatter(m_config, m_connection);
                if (m_bSubscribed)
                    m_streamFormatter.SubscribeToTelegrams(TelegramReceived);
            }

            // The octet count is taken before sending, so it includes telegrams the formatter may
            // fail to send.
            m_portReport.m_tx += data.m_packet.Length;      // Count octets sent in report
            m_streamFormatter.SendTelegram(data);
        }

        /// <summary>
        /// When the alarm is triggered the data in the circular buffer is dump to the port
        /// and does not pass through the pipelines. This avoids any filtering in the buffer
        /// so that all data is dumped and makes the diagnostics much easier.
        /// </summary>
        public int AlarmTrigger
        {
            get { return m_streamFormatter.m_nAlarmTriggerRecv; }
            set { m_streamFormatter.m_nAlarmTriggerRecv = value; }
        }

        /// <summary>
        /// Create the Connection and the StreamFormatter and subscribe to received Telegrams.
        /// </summary>
        public void Connect()
        {
            // The flag stops a second Connect from subscribing the same handlers twice and
            // delivering each telegram twice.
            if (!m_bSubscribed)
            {
                m_streamFormatter.SubscribeToTelegrams(TelegramReceived);
                m_connection.AddConnectionStatus(ConnectionUpdated);
                m_bSubscribed = true;
            }

            m_connection.Open();
            // Connecting marks the configuration as enabled.
            m_config.Enabled = true;

            // So that the report has access to the logger for this port's connection
            m_portReport.m_inLog = m_connection.GetIncomingLogger() as IFileLogger;
            m_portReport.m_outLog = m_connection.GetOutgoingLogger() as IFileLogger;
        }

        bool m_bSubscribed = false;
        /// <summary>
        /// Close the Connection and unsubscribe from Telegrams.
        /// </summary>
        public void Disconnect(bool bEnabled = false)
        {
            // Clearing the flag lets the next Connect subscribe again.
            m_bSubscribed = false;
            m_tmRetry?.Stop();
            m_streamFormatter.UnsubscribeToTelegrams(TelegramReceived);
            m_connection.Close();
            m_connection.RemoveConnectionStatus(ConnectionUpdated);
            // The port stays enabled only if it already was and the caller asked to keep it; the
            // default turns it off.
            m_config.Enabled = m_config.Enabled && bEnabled;
        }

        public void ConnectionUpdated(ConnectionStatus conn)
        {
            m_portReport.SetConnection(conn);
            // Only a failure starts the reconnect timer; all other states just update the report.
            if (conn != ConnectionStatus.ConnectionFailed)
                return;
            Manager.LogMessage("Connection Failed - start a timer to reconnect");
            var packageVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            // Frame 2 is two calls up from this handler, to log where the failure was raised.
            var trace = new StackFrame(2, true);
            var file = trace.GetFileName();
            var line = trace.GetFileLineNumber().ToString();
            var method = trace.GetMethod().ToString();
            Manager.LogMessage(string.Format("  |  {0,10} $ {1,10} $ {2,10} $ {3,10}", packageVersion, file, method, line));
            // The retry timer makes one reconnect attempt after 10 seconds.
            m_tmRetry.Start();
        }

        /// <summary>
        /// Process the incoming telegrams
        /// </summary>
        /// <param name="tg"></param>
        public void TelegramReceived(Telegram tg)
        {
            try
            {
                // Ensure the formatter is of the correct type. 
                // If not then on the next read it will work...
                if (!m_streamFormatter.IsFormat(m_config.GetFormat()))
                {
                    m_streamFormatter.Disconnect();
                    m_streamFormatter = HubConfigMain.CreateFormatter(m_config, m_connection);
                    if (m_bSubscribed)
                        m_streamFormatter.SubscribeToTelegrams(TelegramReceived);
                }

                if (m_streamFormatter.SupportsTelegrams())
                {     // This formatter returns telegrams, such as Telegram and NMEA
                    // A pipe takes the telegram when its filter matches everything or equals the
                    // telegram's tag.
                    foreach (Pipe pipe in m_lsPipes.Values.Where(pipe=>pipe.GetTag().Equals( TelegramUid.Filter_All()) || tg.MsgTag.Equals(pipe.GetTag())))
                        pipe.Send(ref tg);

                    // The telegram is counted once per arrival, whether or not any pipe took it.
                    m_portReport.RxTelegram(tg.m_packet.Length, tg.MsgTag);
                }
                else
                {     // This formatter does not support telegrams - it returns a byte[] array
                    // Raw data has no tag, so every pipe receives it, stamped with that pipe's own
                    // tag.
                    foreach (Pipe pipe in m_lsPipes.Values)
                    {
                        // Overwrite the Ixmebex Tag with the pipe's Tag.
                        tg.MsgTag = pipe.GetTag();
                        // Counted once per pipe here, so one arrival with three pipes adds three
                        // times to the received totals.
                        m_portReport.RxTelegram(tg.m_packet.Length, tg.MsgTag);
                        pipe.Send(ref tg);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so one bad telegram does not stop reception.
                Manager.LogMessage(String.Format("Telegram received {0} : {1}", m_config.Name, e));
            }
        }
        #region IPort Members
        /// <summary>
        /// Query if this is a reserved port - one that starts with '_'
        /// </summary>
        public bool IsReserved
        {
            // Names starting with '_' and the name SPRINT are both treated as reserved.
            get { return m_config.Name.StartsWith("_") || m_config.Name == "SPRINT"; }
        }

        public string GetName()
        {
            return m_config.Name;
        }
        /// <summary>
        /// Get the statistics for the current port. This set of data is part of the
        /// Hub Statistics telegram.
        /// </summary>
        /// <returns>Array of bytes</returns>
        public byte[] GetStats()
        {
            // The connection state is refreshed just before the statistics are built.
            m_portReport.SetConnection(m_connection.GetStatus());
            List<byte> data = new List<byte>();
            data.AddRange(m_portReport.GetStats(m_lsPipes.Count));
            // The pipe count is sent as 16 bits, followed by four octets per pipe.
            data.AddRange(HelperFunctions.ConvertToBytes((Int16)m_lsPipes.Count));
            foreach(Pipe p in m_lsPipes.Values)
            {
                // Each pipe resets its octet count when read, so statistics must be requested only
                // by the reporting cycle.
                data.AddRange(p.GetStats());
            }
            return data.ToArray();
        }

        /// <summary>
        /// Get the status of the port
        /// </summary>
        /// <param name="xs"></param>
        public void GetStatus(IXmlSave xs)
        {
            
            // Values are written under a PortStatus child, not into the node passed in.
            xs = xs.GetChild("PortStatus");

            xs.Save("UID", m_config.Uid);
            xs.Save("Connection", m_connection.GetStatus().ToString());
            int nIn = 0, nOut = 0;
            m_connection.GetCounters( out nIn, out nOut);
            xs.Save("BpsRead", nIn);
            xs.Save("BpsSent", nOut);
        }
        /// <summary>
        /// Copy the loggging settings from one port to another.
        /// </summary>
        /// <param name="p"></param>
        public void CopyLogSettings(Port p)
        {
            m_config.SetLogFlags(p.m_config.GetLogFlags());
            m_config.SetLogging(p.m_config.GetLogging());
            m_config.SetLogPath(p.m_config.GetLogPath());
            m_config.SetLogPeriod(p.m_config.GetLogPeriod());
            m_config.SetLogSuffix(p.m_config.GetLogSuffix());
            // The connection is given the other port's configuration directly, not this port's
            // updated one.
            m_connection.UpdateConfig(p.m_config);
        }
        /// <summary>
        /// Add a pipe to the port so that it will forward the Telegram content to the destination described.
        /// </summary>
        /// <param name="pSend">Destination of the filtered Telegrams</param>
        /// <param name="cfg">Instructions on what to filter and what to use as the Tag</param>
        /// <param name="nId"></param>
        /// <returns>true if added, false if there is a conflict.</returns>
        public bool AddPipe(IPlughole pSend, PipeConfig cfg, ushort nId)
        {
            // A pipe with the same filter and the same destination is refused, so the same data is
            // not delivered twice.
            bool dup = m_lsPipes.Values.Any(pipe => Equals(pipe.GetTag(), cfg.Filter) && pipe.Destination == pSend.Uid);
            if (dup)
                return false;
            Pipe lpp = new Pipe(pSend, cfg, nId);
            m_lsPipes.Add(lpp.UID, lpp);
            return true;
        }

        public bool RemovePipe(ushort nId)
        {
            return m_lsPipes.Remove(nId);
        }

        public bool DisablePipe(ushort nId)
        {
            // A missing pipe ID still returns true, so callers cannot tell an unknown ID from
            // success.
            if (!m_lsPipes.TryGetValue(nId, out var pipe)) return true;
            pipe.Disable();

            return true;
        }

        public bool EnablePipe(ushort nId)
        {
            // As with disabling, an unknown ID returns true.
            if (!m_lsPipes.TryGetValue(nId, out var pipe)) return true;
            pipe.Enable();

            return true;
        }

        public bool HasPipe(ushort nId)
        {
            return m_lsPipes.ContainsKey(nId);
        }
        #endregion IPort Members
    }
}
