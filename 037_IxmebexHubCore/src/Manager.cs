/*
 * Builds the hub's live ports and pipes from the Settings object, then answers text commands that
 * reach it as telegrams, replying through its own list of outgoing pipes. Initialise loads the
 * settings and rebuilds the port list. Ports named "_Manager", "_HubMonitor", "_SprintCommands"
 * and "_SprintAlarms" get connection handlers, and pipes are wired where port number 0 stands for
 * the manager itself, followed by the default SPRINT routes. A command telegram arrives at Send,
 * CommandParser turns it into a call on one of the public command methods, and those methods
 * either return a reply string or push an XML document out through PipeSend and return an empty
 * string. Two timers run alongside: an hourly launcher for an external log cleaner and a
 * one-second statistics report that runs while the monitor connection is up. Initialise must run
 * before any command, because m_settings and m_lsPipes are first set there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubCmdParser;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.WeltaVio;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Singleton that owns the hub ports and pipes, and that answers the
    /// configuration commands passed in from the higher application.
    /// </summary>
    public class Manager : IPlughole, IErrorReport, IManager, IPort
    {
        /// <summary>
        /// Created on the first call to GetManager and cleared again by the finalizer.
        /// </summary>
        private static Manager s_manager;
        /// <summary>
        /// Assigned in Initialise; nearly every command method dereferences it without a null
        /// check, so a command that arrives before Initialise throws NullReferenceException.
        /// </summary>
        private Settings m_settings;
        /// <summary>
        /// Pipes that leave the manager, filled through AddPipe. Initialise replaces it with a
        /// fresh list, so a reload drops the old manager pipes.
        /// </summary>
        private LockingList<Pipe> m_lsPipes;
        /// <summary>
        /// Set by ExitApp and polled by Run, which then stops every port.
        /// </summary>
        private bool m_bQuit;
        /// <summary>
        /// The "_HubMonitor" port; Report quietly drops statistics while this is null.
        /// </summary>
        private IPlughole m_hubMonitorPort;
        /// <summary>
        /// The "_SprintAlarms" port; SendAlarm uses the null-conditional operator, so alarms vanish
        /// while it is unset.
        /// </summary>
        private IPlughole m_alarmPort;
        /// <summary>
        /// Log for the manager's own messages, written by LogMsg with a UTC timestamp prefix.
        /// </summary>
        private IFileLogger m_logger;
        /// <summary>
        /// One-second statistics timer; it is created disabled and only started by a Connected
        /// status on the monitor port or by MonitorHub(true).
        /// </summary>
        private readonly System.Timers.Timer m_tmHubReport;
        private readonly System.Timers.Timer m_tmLogCleaner;
        /// <summary>
        /// Gate for re-arming m_tmHubReport at the end of each tick; clearing it ends the chain of
        /// ticks after the current one.
        /// </summary>
        private bool m_bHubReports;
        /// <summary>
        /// Licence dongle reader; unprompted status changes arrive in LicenseEventHandler,
        /// requested ones through GetDongleInfo.
        /// </summary>
        private readonly SMS m_dongleInfo;
        private readonly CommandParser m_parser;
        /// <summary>
        /// Live Port objects, kept in step with the port configs in m_settings by the command
        /// methods.
        /// </summary>
        private LockingList<Port> m_portList = new LockingList<Port>();

        /// telegram ids routed from the SPRINT port to the telegram port
        private static readonly int[,] s_sprintTelegramsIn =
        {
            { 0, 172 }, { 0, 174 }, { 0, 175 }, { 0, 176 }, { 0, 177 }, { 0, 180 }, { 0, 170 }, { 0, 235 },
            { 0, 179 }, { 0, 208 }, { 0, 152 }, { 0, 143 }, { 0, 144 }, { 0, 145 }, { 0, 41 }, { 0, 233 },
            { 0, 168 }, { 0, 146 }, { 0, 147 }, { 0, 148 }, { 0, 158 }, { 0, 159 }, { 0, 166 }, { 7, 213 },
            { 0, 214 }, { 0, 217 }, { 7, 120 }, { 0, 64 }, { 4, 64 }, { 0, 40 }, { 0, 248 }, { 0, 207 },
            { 0, 205 }, { 0, 167 }, { 0, 160 }, { 0, 163 }, { 0, 110 }, { 0, 221 }, { 0, 220 }, { 1, 221 },
            { 1, 220 }, { 2, 221 }, { 2, 220 }, { 3, 221 }, { 3, 220 }, { 4, 221 }, { 4, 220 }, { 15, 221 },
            { 15, 220 }
        };

        /// telegram ids routed both ways between the SPRINT port and the telegram port
        private static readonly int[,] s_sprintTelegramsBoth =
        {
            { 0, 222 }, { 1, 222 }, { 2, 222 }, { 3, 222 }, { 4, 222 }, { 15, 222 }
        };

        /// further telegram ids routed from the SPRINT port to the telegram port
        private static readonly int[,] s_sprintTelegramsInExtra =
        {
            { 0, 140 }, { 0, 141 }, { 0, 227 }
        };

        /// <summary>
        /// Registers this instance as the error sink for FileWriter and HubConfigMain before
        /// anything else runs, so failures during the rest of construction already reach this
        /// object.
        /// </summary>
        private Manager()
        {
            FileWriter.m_errorLogging = this;
            HubConfigMain.Reporter = this;
            // Starts with a log period of 60; ConfigureManagerPort may later replace it with the
            // period of the "_Manager" port's incoming logger.
            m_logger = new FileWriter { FileType = EFileType.Log, Logging = true, LogPeriod = 60, LogSuffix = "Manager" };
            m_parser = new CommandParser(this);
            // The report timer fires every 1000 ms once enabled, but each tick stops it and
            // restarts it only while m_bHubReports is set.
            m_tmHubReport = new System.Timers.Timer(1000);
            m_tmHubReport.Elapsed += m_tmHubReport_Elapsed;
            m_tmHubReport.Enabled = false;
            // 3600000 ms is one hour; this timer is enabled straight away, unlike the report
            // timer.
            m_tmLogCleaner = new System.Timers.Timer(3600000);
            m_tmLogCleaner.Elapsed += m_tmLogCleaner_Elapsed;
            m_tmLogCleaner.Enabled = true;
            // The dongle subscription stays active for the life of the instance; the finalizer
            // removes it.
            m_dongleInfo = new SMS(Ixmebex.Security.DDS.eProductMapType.Sprint, 2);
            m_dongleInfo.SubscribeTo_SMSRaisedEvent(new SMSRaisedEvent(LicenseEventHandler));
        }

        /// <summary>
        /// starts the external log cleaner once an hour
        /// </summary>
        private void m_tmLogCleaner_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping first keeps a slow launch from overlapping the next tick; the finally block
            // restarts the timer even when the launch fails.
            m_tmLogCleaner.Stop();
            LogMessage("Log Cleaner Started");
            Process cleaner = new Process();
            // The cleaner executable is expected beside the application, in the AppDomain base
            // directory.
            cleaner.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + "\\_SN_SprintLogCleaner.exe";
            cleaner.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            try
            {
                // Process.Start returns once the process is launched and does not wait for it, so
                // "Log Cleaner Finished" below marks the end of the launch attempt, not of the
                // cleaning.
                cleaner.Start();
            }
            catch (Exception ex)
            {
                // A failed launch is both raised as an error-level alarm and written to the
                // manager log, with the attempted path and the exception text.
                string sMsg = string.Format("Log Cleaner Path Used = {0} Failed to start Log Cleaner {1}", cleaner.StartInfo.FileName, ex);
                FileWriter.SendAlarm(EAlarmLevel.Error, 1, sMsg);
                LogMessage(sMsg);
            }
            finally
            {
                LogMessage("Log Cleaner Finished");
                m_tmLogCleaner.Start();
            }
        }

        /// <summary>
        /// sends the statistics of all ports to the hub monitor
        /// </summary>
        private void m_tmHubReport_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Builds one binary report: a leading 0 byte, the port count converted from a short,
            // then each port's GetStats bytes in list order. With three ports that is 1 byte, the
            // two-byte count of 3, then the three stat blocks.
            m_tmHubReport.Stop();
            List<byte> report = new List<byte> { 0 };
            report.AddRange(HelperFunctions.ConvertToBytes((short)m_portList.Count));
            m_portList.ForEach(port => report.AddRange(port.GetStats()));
            Report(report.ToArray());
            // MonitorHub(false) or a Listening status on the monitor clears the flag, so the timer
            // is not re-armed and the reports stop after this tick.
            if (m_bHubReports)
            {
                m_tmHubReport.Start();
            }
        }

        /// <summary>
        /// While s_manager refers to this instance the object stays reachable, so this cleanup can
        /// only run once nothing holds it, for example at process shutdown.
        /// </summary>
        ~Manager()
        {
            m_logger = null;
            // Undoes the constructor's subscription and closes the dongle reader before the
            // instance is dropped.
            m_dongleInfo?.UnSubscribeTo_SMSRaiseEvent(new SMSRaisedEvent(LicenseEventHandler));
            m_dongleInfo?.Close();
            m_portList?.Clear();
            m_portList = null;
            m_settings = null;
            s_manager = null;
        }

        /// <summary>
        /// Links the "_Manager" port both ways with configless pipes of id 0: the port pipes into
        /// this manager, so command telegrams reach Send, and the manager pipes into the port, so
        /// replies from PipeSend go back out.
        /// </summary>
        private void ConfigureManagerPort(Port port)
        {
            port.AddPipe(this, null, 0);
            AddPipe(port, null, 0);
            ConnectToHandler(port, ConnectionHandler);
            ILogging incoming = port.m_connection.GetIncomingLogger();
            // An incoming log period of 10 leaves the manager logger at the 60 from the
            // constructor; any other period, say 30, is copied onto the manager logger.
            if (incoming.LogPeriod != 10)
            {
                ((ILogging)m_logger).LogPeriod = incoming.LogPeriod;
            }
        }

        private void ConfigureMonitorPort(Port port)
        {
            // Remembered so that Report and ConnectionHandlerMonitor can reach the monitor port.
            m_hubMonitorPort = port;
            ConnectToHandler(port, ConnectionHandlerMonitor);
        }

        /// <summary>
        /// Connects the port only if it is not already enabled, then always registers the status
        /// handler, so the handler is added whether or not this call did the connecting.
        /// </summary>
        private static void ConnectToHandler(Port port, Action<ConnectionStatus> actConnectionHandler)
        {
            if (!port.IsEnabled())
            {
                port.Connect();
            }
            port.m_connection.AddConnectionStatus(actConnectionHandler);
        }

        private void ConfigureAlarmPort(Port port)
        {
            // Remembered so that SendAlarm can forward alarm telegrams to this port.
            m_alarmPort = port;
            ConnectToHandler(port, ConnectionHandler);
        }

        private void ConfigureManagementPorts(Port port)
        {
            // Ports with any other name are left unconnected here; Start connects those that are
            // enabled.
            switch (port.GetName())
            {
                case "_Manager":
                    ConfigureManagerPort(port);
                    break;
                case "_HubMonitor":
                    ConfigureMonitorPort(port);
                    break;
                case "_SprintCommands":
                    ConnectToHandler(port, ConnectionHandler);
                    break;
                case "_SprintAlarms":
                    ConfigureAlarmPort(port);
                    break;
            }
        }

        /// <summary>
        /// Mirrors ConfigureManagementPorts: each management port loses exactly the handler it was
        /// given, so the two switches must list the same names.
        /// </summary>
        private void RemoveManagementHandlers(Port port)
        {
            switch (port.GetName())
            {
                case "_Manager":
                case "_SprintCommands":
                case "_SprintAlarms":
                    port.m_connection.RemoveConnectionStatus(ConnectionHandler);
                    break;
                case "_HubMonitor":
                    port.m_connection.RemoveConnectionStatus(ConnectionHandlerMonitor);
                    break;
            }
        }

        /// <summary>
        /// loads the settings and builds the ports and pipes from them
        /// </summary>
        /// <param name="sIniFile">the settings file, or empty to keep the current one</param>
        public void Initialise(string sIniFile)
        {
            // An empty or null name keeps whatever settings are already loaded, so LoadCfg can
            // pass a path while other callers can just re-read the current file.
            if (!string.IsNullOrEmpty(sIniFile))
            {
                Settings.InitSettings(sIniFile);
            }
            m_settings = Settings.GetSettings();
            // Must come before InitialisePorts, because ConfigureManagerPort calls AddPipe, which
            // adds to this list.
            m_lsPipes = new LockingList<Pipe>();
            // False clears every port and rebuilds them all, reserved ones included.
            InitialisePorts(false);
            InitialisePipes();
        }

        /// <summary>
        /// With exceptReserved set, reserved ports stay live and their creators are skipped, so
        /// they are neither lost nor created twice; otherwise the whole list is rebuilt from the
        /// settings.
        /// </summary>
        private void InitialisePorts(bool exceptReserved)
        {
            if (exceptReserved)
            {
                // Ports are removed here without being disconnected; ResetToReserved disconnects
                // them before this runs.
                m_portList.RemoveAll(port => !port.IsReserved);
            }
            else
            {
                m_portList.Clear();
            }
            m_settings.m_portList.ForEach(creator =>
            {
                if (exceptReserved && creator.IsReserved)
                {
                    return;
                }
                Port port = creator.CreatePort();
                m_portList.Add(port);
                // Each new port is checked against the management names, so a reloaded "_Manager"
                // port is linked to the manager again.
                ConfigureManagementPorts(port);
            });
        }

        private void InitialisePipes()
        {
            m_settings.m_pipeList.ForEach(pipe =>
            {
                // A port number of 0 in a pipe config stands for the manager itself, on the source
                // side as well as the target side.
                IPort source = pipe.InPort != 0 ? FindInPort(pipe.InPort) : this;
                IPlughole target = pipe.OutPort != 0 ? FindOutPort(pipe.OutPort) : this;
                // A missing port on either side, or a source that rejects the pipe, is only
                // logged; the pipe config itself stays in the settings.
                if (source != null && target != null && source.AddPipe(target, pipe, 0))
                {
                    LogMessage(string.Format("Connected {0} to {1}", pipe.InPort, pipe.OutPort));
                    return;
                }
                LogMessage(string.Format("Failed to connect with {0}, invalid port {1}", pipe.InPort, pipe.OutPort));
            });
            // Defaults are added after the configured pipes, so CheckDefaultPipe finds any
            // configured pipe of the same name and leaves it as it is.
            CheckDefaultPipes();
        }

        /// <summary>
        /// creates the pipes that the SPRINT ports always need
        /// </summary>
        protected void CheckDefaultPipes()
        {
            // The first six defaults link SPRINT with the command and alarm management ports; each
            // is created only if both ports exist and no pipe already has that name.
            CheckDefaultPipe("_SprintCmds", "_SprintCommands", "SPRINT", new TelegramUid((ushort)0, false));
            CheckDefaultPipe("_SprintResp", "SPRINT", "_SprintCommands", new TelegramUid((ushort)0, false));
            CheckDefaultPipe("_SprintAlarmAck", "_SprintAlarms", "SPRINT", new TelegramUid("005B"));
            CheckDefaultPipe("_SprintAlarmIn", "SPRINT", "_SprintAlarms", new TelegramUid("005A"));
            CheckDefaultPipe("_SprintTextIn", "SPRINT", "_SprintAlarms", new TelegramUid("005C"));
            CheckDefaultPipe("_SprintAlarmAckIn", "SPRINT", "_SprintAlarms", new TelegramUid("005B"));

            // One counter runs through all three loops so the "_SprintTelegramsIn" names never
            // repeat: the 49 pairs of the first table give In0 to In48, the 6 two-way pairs give
            // In49 to In54, and the 3 extra pairs give In55 to In57.
            int nIn = 0;
            for (int i = 0; i < s_sprintTelegramsIn.GetLength(0); i++, nIn++)
            {
                // Each row's first column becomes the byte part and its second column the ushort
                // part of the pipe's TelegramUid filter.
                CheckDefaultPipe("_SprintTelegramsIn" + nIn, "SPRINT", "_SprintTelegrams",
                    new TelegramUid((byte)s_sprintTelegramsIn[i, 0], (ushort)s_sprintTelegramsIn[i, 1]));
            }
            for (int i = 0; i < s_sprintTelegramsBoth.GetLength(0); i++, nIn++)
            {
                CheckDefaultPipe("_SprintTelegramsIn" + nIn, "SPRINT", "_SprintTelegrams",
                    new TelegramUid((byte)s_sprintTelegramsBoth[i, 0], (ushort)s_sprintTelegramsBoth[i, 1]));
                // The outgoing names use the loop index rather than nIn, so they run from Out0 to
                // Out5 and mirror the incoming pipe of the same pair.
                CheckDefaultPipe("_SprintTelegramsOut" + i, "_SprintTelegrams", "SPRINT",
                    new TelegramUid((byte)s_sprintTelegramsBoth[i, 0], (ushort)s_sprintTelegramsBoth[i, 1]));
            }
            for (int i = 0; i < s_sprintTelegramsInExtra.GetLength(0); i++, nIn++)
            {
                CheckDefaultPipe("_SprintTelegramsIn" + nIn, "SPRINT", "_SprintTelegrams",
                    new TelegramUid((byte)s_sprintTelegramsInExtra[i, 0], (ushort)s_sprintTelegramsInExtra[i, 1]));
            }
        }

        /// <summary>
        /// creates and enables a pipe if it does not exist yet and both ports exist
        /// </summary>
        protected void CheckDefaultPipe(string name, string inport, string outport, TelegramUid filter)
        {
            // An existing pipe of this name wins, so a default that has been edited or disabled
            // keeps its settings across reloads.
            ushort pipeId = m_settings.GetPipeFromString(name);
            if (pipeId > 0)
            {
                return;
            }
            ushort inId = m_settings.GetPortFromString(inport);
            ushort outId = m_settings.GetPortFromString(outport);
            // A missing port means no pipe, for example when the configuration has no "SPRINT"
            // port.
            if (inId == 0 || outId == 0)
            {
                return;
            }
            pipeId = NewPipe(name, inId, outId, filter);
            if (pipeId > 0)
            {
                // Enabled with bSend false, so creating a default pipe sends nothing to the higher
                // application.
                EnablePipe(pipeId, false);
            }
        }

        /// <summary>
        /// A pipe id counts as taken if any live port already carries a pipe with it, even when the
        /// settings no longer list that pipe.
        /// </summary>
        private bool DoesPipeAlreadyExist(ushort uid)
        {
            foreach (Port port in m_portList)
            {
                if (port.HasPipe(uid))
                {
                    return true;
                }
            }
            return false;
        }

        protected ushort NewPipe(string name, ushort inport, ushort outport, TelegramUid filter)
        {
            // Returns 0 when the settings refuse to create the config; callers such as
            // CheckDefaultPipe treat 0 as "no pipe".
            PipeConfig pipe = m_settings.NewPipe(name, inport, outport, filter);
            if (pipe == null)
            {
                return 0;
            }
            // While the settings hand out an id already attached to a live port, that config is
            // removed and a new one requested.
            while (DoesPipeAlreadyExist(pipe.Uid))
            {
                m_settings.RemovePipe(pipe.Uid);
                pipe = m_settings.NewPipe(name, inport, outport, filter);
            }
            IPort source = FindInPort(pipe.InPort);
            // With no live source port the method returns 0, and the config created above is left
            // in the settings.
            if (source == null)
            {
                return 0;
            }
            // The target is not checked for null before it is handed to AddPipe below.
            IPlughole target = FindOutPort(pipe.OutPort);
            pipe.Enabled = true;
            source.AddPipe(target, pipe, pipe.Uid);
            return pipe.Uid;
        }

        /// <summary>
        /// Shared by the "_Manager", "_SprintCommands" and "_SprintAlarms" ports. On Error or
        /// Disconnected it looks up the ports with ids 1, 2 and 3 and logs each one whose current
        /// status matches the event; other statuses are ignored.
        /// </summary>
        protected void ConnectionHandler(ConnectionStatus conn)
        {
            switch (conn)
            {
                case ConnectionStatus.Error:
                case ConnectionStatus.Disconnected:
                    for (ushort id = 1; id < 4; id++)
                    {
                        Port port = FindPort(id);
                        if (port != null && port.m_connection.GetStatus() == conn)
                        {
                            LogMessage(string.Format("{0}: {1}", port.GetName(), conn));
                        }
                    }
                    break;
                case ConnectionStatus.Listening:
                case ConnectionStatus.Connected:
                    break;
                default:
                    // Any status outside the four handled ones throws back into whichever
                    // connection raised it.
                    throw new ArgumentOutOfRangeException("conn", conn, null);
            }
        }

        /// <summary>
        /// Status handler for the monitor port only; it also switches the statistics timer with the
        /// connection state.
        /// </summary>
        protected void ConnectionHandlerMonitor(ConnectionStatus conn)
        {
            switch (conn)
            {
                case ConnectionStatus.Error:
                case ConnectionStatus.Disconnected:
                    Port monitor = m_hubMonitorPort as Port;
                    if (monitor == null)
                    {
                        return;
                    }
                    // The handler is removed while the port is disconnected and reconnected, so
                    // status events raised by that cycle do not call it again, and it is added
                    // back afterwards.
                    monitor.m_connection.RemoveConnectionStatus(ConnectionHandlerMonitor);
                    monitor.Disconnect(false);
                    monitor.Connect();
                    monitor.m_connection.AddConnectionStatus(ConnectionHandlerMonitor);
                    break;
                case ConnectionStatus.Listening:
                    // Listening means nobody is attached to the monitor yet, so reports stop until
                    // a Connected status arrives.
                    m_bHubReports = false;
                    m_tmHubReport.Stop();
                    break;
                case ConnectionStatus.Connected:
                    m_bHubReports = true;
                    m_tmHubReport.Start();
                    break;
                default:
                    throw new ArgumentOutOfRangeException("conn", conn, null);
            }
        }

        /// <summary>
        /// Static entry points for code that has no reference to the manager; each call creates the
        /// singleton if it does not exist yet.
        /// </summary>
        public static void HubMonitor(byte[] bMsg)
        {
            GetManager().Report(bMsg);
        }

        public static void LogMessage(string sMsg)
        {
            GetManager().LogMsg(sMsg);
        }

        /// <summary>
        /// singleton access
        /// </summary>
        public static Manager GetManager()
        {
            // The first call constructs the instance, which also starts the hourly log-cleaner
            // timer and opens the dongle reader.
            return s_manager ?? (s_manager = new Manager());
        }

        /// <summary>
        /// runs until the exit command is received
        /// </summary>
        public void Run()
        {
            // Blocks the calling thread; m_bQuit is checked only every 10 seconds, so ExitApp
            // takes effect up to ten seconds later, followed by Stop.
            Start();
            while (!m_bQuit)
            {
                Thread.Sleep(10000);
            }
            Stop();
        }

        /// <summary>
        /// Only ports that are enabled and currently Disconnected are connected; ports in Error,
        /// Listening or Connected are left untouched.
        /// </summary>
        public void Start()
        {
            m_portList.ForEach(port =>
            {
                if (port.IsEnabled() && port.m_connection.GetStatus() == ConnectionStatus.Disconnected)
                {
                    port.Connect();
                }
            });
        }

        public void Stop()
        {
            // Handlers are removed before the disconnect, so a Disconnected status raised during
            // shutdown does not reach ConnectionHandlerMonitor, which would reconnect the monitor
            // port.
            m_portList.ForEachWithoutLock(port =>
            {
                RemoveManagementHandlers(port);
                DisconnectPort(port.Uid, true);
            });
            // Only the port list is cleared; the manager's own pipes stay in m_lsPipes until the
            // next Initialise replaces them.
            m_portList.Clear();
        }

        /// <summary>
        /// disconnects and removes every port that is not reserved
        /// </summary>
        public void ResetToReserved()
        {
            // Same sequence as Stop, but reserved ports keep their handlers and connections.
            m_portList.ForEachWithoutLock(port =>
            {
                if (port.IsReserved)
                {
                    return;
                }
                RemoveManagementHandlers(port);
                DisconnectPort(port.Uid, true);
            });
            // The same predicate as InitialisePorts(true), so the later rebuild adds back only the
            // ports removed here.
            m_portList.RemoveAll(port => !port.IsReserved);
        }

        /// <summary>
        /// Both finders run the same uid search; the two return types let callers pass the same
        /// Port as a pipe source (IPort) or a pipe target (IPlughole).
        /// </summary>
        private IPort FindInPort(ushort tag)
        {
            return m_portList.Find(port => port.Uid == tag);
        }

        private IPlughole FindOutPort(ushort tag)
        {
            return m_portList.Find(port => port.Uid == tag);
        }

        /// <summary>
        /// receives a command telegram, processes it and passes on the reply
        /// </summary>
        public void Send(Telegram tg)
        {
            // The whole packet is decoded as ASCII text, so any byte above 127 reaches the parser
            // as '?'.
            string sCmd = Encoding.ASCII.GetString(tg.m_packet);
            LogMsg("Received: " + sCmd);
            HubParser_Command command = m_parser.ProcessCmd(sCmd);
            bool bSend = true;
            // A null command forwards the original telegram unchanged; a command with an empty
            // reply sends nothing, which is how the methods that already pushed their own XML
            // avoid a second message.
            if (command != null)
            {
                string sReply = command.CreateReply();
                bSend = !string.IsNullOrEmpty(sReply);
                if (bSend)
                {
                    // Only the packet is replaced, so the reply keeps the tag of the incoming
                    // command telegram.
                    tg.m_packet = Encoding.ASCII.GetBytes(sReply);
                }
            }
            if (bSend)
            {
                PipeSend(tg);
            }
        }

        public void PipeSend(Telegram tg)
        {
            // The telegram is passed by reference, so if a pipe reassigns it, the pipes after it
            // in the list receive the new telegram.
            m_lsPipes?.ForEach(pipe => pipe.Send(ref tg));
        }

        public ushort Uid
        {
            // The manager always answers to uid 1 when it acts as a port.
            get { return 1; }
        }

        public void LogMsg(string sMsg)
        {
            // UTC time with hundredths of a second, for example "2020/01/31 14:05:09.27 " followed
            // by the message.
            string sTime = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss.ff ");
            m_logger.WriteLn(sTime + sMsg);
        }

        public void Report(byte[] bMsg)
        {
            if (m_hubMonitorPort == null)
            {
                return;
            }
            // Statistics and other monitor messages are tagged with the monitor filter, so pipes
            // on the monitor side can tell them from manager replies.
            Telegram tg = new Telegram { MsgTag = TelegramUid.Filter_Monitor(), m_packet = bMsg };
            m_hubMonitorPort.Send(tg);
        }

        public void SendAlarm(Telegram tg)
        {
            // Alarms are dropped while no "_SprintAlarms" port is configured.
            m_alarmPort?.Send(tg);
        }

        /// <summary>
        /// These setters only store the value in the settings and return an empty string, so Send
        /// forwards no reply.
        /// </summary>
        public string SetLogPath(string sPath)
        {
            m_settings.SetLogPath(sPath);
            return "";
        }

        public string SetLogPeriod(string sP)
        {
            m_settings.SetLogPeriod(sP);
            return "";
        }

        public string SetLogSize(string sSize)
        {
            m_settings.SetLogSize(sSize);
            return "";
        }

        public string GetLogSettings()
        {
            // The error string is returned only when no settings are loaded; otherwise the XML
            // goes out through PipeSend and the caller gets "".
            string sRet = ReturnString("LogSettings does not exist");
            if (m_settings == null)
            {
                return sRet;
            }
            // StreamToByte closes this stream once it has been read.
            Stream stream = new MemoryStream();
            XmlDocument doc = new XmlDocument();
            IXmlSave root = XmlSupport.XmlSaveRoot(doc, "LogSettings");
            root.Save("BaseLogPath", m_settings.GetLogPath());
            root.Save("MaxLogSize", m_settings.GetLogSize());
            root.Save("LogPeriod", m_settings.GetLogPeriod());
            doc.Save(stream);
            PipeSend(CopyStream(stream));
            sRet = "";
            return sRet;
        }

        public string Flush()
        {
            // Each name returned by GenericWriter.Flush is written as the Name of a File child
            // under a "LogFlush" root.
            string[] files = GenericWriter.Flush();
            Stream stream = new MemoryStream();
            XmlDocument doc = new XmlDocument();
            IXmlSave root = XmlSupport.XmlSaveRoot(doc, "LogFlush");
            foreach (string sFile in files)
            {
                root.GetChild("File").Save("Name", sFile);
            }
            doc.Save(stream);
            PipeSend(CopyStream(stream));
            return "";
        }

        public string GetLogFile(ushort nId)
        {
            // Ids of 0 and unknown ids return the same error string.
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            Port port = FindPort(nId);
            if (port == null)
            {
                return sRet;
            }
            Connection connection = port.m_connection;
            // A port without a connection still returns "" even though nothing is sent.
            if (connection != null)
            {
                Stream stream = new MemoryStream();
                XmlDocument doc = new XmlDocument();
                IXmlSave root = XmlSupport.XmlSaveRoot(doc, "GetLogFile");
                root.Save("Id", nId);
                IXmlSave inFile = root.GetChild("InFile");
                // A logger that is not an IFileLogger makes the null-conditional produce a null
                // name instead of throwing.
                IFileLogger logger = connection.GetIncomingLogger() as IFileLogger;
                inFile.Save("Name", logger?.Name);
                IXmlSave outFile = root.GetChild("OutFile");
                logger = connection.GetOutgoingLogger() as IFileLogger;
                outFile.Save("Name", logger?.Name);
                doc.Save(stream);
                PipeSend(CopyStream(stream));
            }
            sRet = "";
            return sRet;
        }

        private void LicenseEventHandler(ProductInfo dProductInfo, bool bValid)
        {
            // Unprompted dongle changes are forwarded in the same "GTDD" document as a requested
            // status.
            SendDongleStatus(dProductInfo, bValid);
        }

        public string GetDongleInfo()
        {
            ProductInfo info = new ProductInfo();
            // Fills info in place; the return value is reported as the "Valid" attribute.
            bool bValid = m_dongleInfo.RequestDDSStatusUpdate(ref info);
            SendDongleStatus(info, bValid);
            return "";
        }

        /// <summary>
        /// sends the licence dongle state to the higher application
        /// </summary>
        private void SendDongleStatus(ProductInfo info, bool bValid)
        {
            // Writes the validity flag and the ProductInfo fields as attributes of one "GTDD"
            // element and pushes it through the manager's pipes.
            Stream stream = new MemoryStream();
            XmlDocument doc = new XmlDocument();
            IXmlSave root = XmlSupport.XmlSaveRoot(doc, "GTDD");
            root.Save("Valid", bValid.ToString());
            root.Save("Expires", info.m_sExpires);
            root.Save("ExpiresInfo", info.m_sExpiresInfo);
            root.Save("ExpiresType", info.m_sExpiresType);
            root.Save("AidingEnabled", info.m_nAidingEnabled);
            root.Save("ReplyMsg", info.m_sErrMsg);
            root.Save("DongleTampered", info.m_bDongleTampered.ToString());
            root.Save("SensorType", info.m_sensorType);
            doc.Save(stream);
            PipeSend(CopyStream(stream));
        }

        /// <summary>
        /// This method and the other ConfigPort methods below change only the stored PortConfig;
        /// UpdatePortConfig is the method here that feeds a stored config into a live port.
        /// </summary>
        public string ConfigPortLogSuffix(ushort nId, string sSuffix)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            // For a ushort, "<= 0" is true only for 0, which is treated as "no such port".
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            cfg.SetLogSuffix(sSuffix);
            sRet = "";
            return sRet;
        }

        public string ConfigPortLogPeriod(ushort nId, string sPeriod)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            // Convert.ToUInt16 throws on text that is not a number or does not fit, for example
            // "70000", and the exception goes back to the caller.
            cfg.SetLogPeriod(Convert.ToUInt16(sPeriod));
            sRet = "";
            return sRet;
        }

        public string ConfigPortFlags(ushort nId, string sFlags)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            cfg.SetLogFlags(cfg.ConvertLogFlags(sFlags));
            sRet = "";
            return sRet;
        }

        /// <summary>
        /// Takes a comma-separated list of byte values; items that do not parse are skipped, so
        /// "13,10,x" gives {13, 10}, and a list with no valid item leaves the terminators
        /// unchanged.
        /// </summary>
        public string ConfigFormatTerminators(ushort nId, string sList)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            IBaseFormat format = cfg.GetIFormat();
            List<byte> terminators = new List<byte>();
            foreach (string sItem in sList.Split(','))
            {
                byte value;
                if (byte.TryParse(sItem, out value))
                {
                    terminators.Add(value);
                }
            }
            if (terminators.Count > 0)
            {
                format.SetTerminators(terminators.ToArray());
            }
            sRet = "";
            return sRet;
        }

        public string ConfigFormatFlags(ushort nId, string sFlags)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            FormatFlags flags;
            // Enum.TryParse accepts flag names or numeric text; a string it rejects gets the same
            // error string as a missing port.
            if (cfg == null || !Enum.TryParse(sFlags, out flags))
            {
                return sRet;
            }
            cfg.SetFormatFlags(flags);
            sRet = "";
            return sRet;
        }

        /// <summary>
        /// Order matters: non-reserved ports are disconnected and dropped first, the new XML is
        /// loaded, the dropped ports and all pipes are rebuilt from it, the result is saved to the
        /// current file and the ports are started.
        /// </summary>
        private void ResetConfiguration(IXmlLoad xl)
        {
            ResetToReserved();
            m_settings.LoadXml(xl);
            InitialisePorts(true);
            InitialisePipes();
            m_settings.SaveXml(null);
            Start();
        }

        /// <summary>
        /// creates a port together with its pipes from a single xml command
        /// </summary>
        public string LoadCommandFromXml(IXmlLoad xl)
        {
            // Only an "AllInOne" element is handled; any other element is ignored and "" is
            // returned.
            if (xl.Name == "AllInOne")
            {
                // Ids not held by any live port are released before the new port is created.
                PortConfig.FreeUnusedUids(m_portList.Select(p => p.Uid).ToArray());
                Tuple<ushort, PortCreator> created = m_settings.CreatePort(xl);
                if (created != null)
                {
                    // A positive first item names an existing port that the new one replaces, so
                    // that port and its pipes are deleted first.
                    if (created.Item1 > 0)
                    {
                        DeletePort(created.Item1);
                    }
                    Port port = created.Item2.CreatePort();
                    // If a live port already has the new uid, the method stops here and the newly
                    // created Port is not added.
                    if (FindPort(port.Uid) != null)
                    {
                        return "";
                    }
                    m_portList.Add(port);
                    foreach (PipeConfig pipe in m_settings.CreatePipes(port.Uid, xl))
                    {
                        IPort source = FindInPort(pipe.InPort);
                        IPlughole target = FindOutPort(pipe.OutPort);
                        // The source found for each pipe is used without a null check.
                        source.AddPipe(target, pipe, pipe.Uid);
                        EnablePipe(pipe.Uid, false);
                    }
                    // Connects the new port without sending its status.
                    ConnectPort(port.Uid, false);
                }
            }
            return "";
        }

        public string LoadConfigurationFromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external references in the document are not fetched while it
            // is parsed.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            IXmlLoad xl = XmlSupport.XmlLoad(doc.DocumentElement);
            // A document without "Ports" changes nothing and just returns the current file name.
            if (!xl.Contains("Ports"))
            {
                return m_settings.GetFileName();
            }
            ResetConfiguration(xl);
            return m_settings.GetFileName();
        }

        public string LoadCfg(string newFile)
        {
            // A bare name is in the folder of the current configuration, where SaveCfg(name) writes.
            newFile = Path.Combine(Path.GetDirectoryName(m_settings.GetFileName()), newFile);
            // Stop clears the port list, Initialise rebuilds ports and pipes from the new file,
            // then Start connects the enabled ports.
            Stop();
            Initialise(newFile);
            Start();
            return m_settings.GetFileName();
        }

        public string GetCfg()
        {
            // The settings write their whole document into the stream, which goes out as one
            // manager telegram.
            Stream stream = new MemoryStream();
            m_settings.GetDoc(ref stream);
            PipeSend(CopyStream(stream));
            return "";
        }

        public string GetStatus()
        {
            Stream stream = new MemoryStream();
            XmlDocument doc = new XmlDocument();
            IXmlSave xs = XmlSupport.XmlSaveRoot(doc, "HubStatus");
            // Every live port adds its status to the same "HubStatus" root, so the higher
            // application gets one document for all ports.
            m_portList.ForEach(port => port.GetStatus(xs));
            doc.Save(stream);
            PipeSend(CopyStream(stream));
            return "";
        }

        public string GetStatus(ushort nId)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            Port port = FindPort(nId);
            if (port == null)
            {
                return sRet;
            }
            SendPortStatus(port);
            sRet = "";
            return sRet;
        }

        public string SaveCfg()
        {
            m_settings.SaveXml(null);
            return GetCfg();
        }

        public string SaveCfg(string newFile)
        {
            // ".xml" is appended to the given name, so "site2" is saved as "site2.xml".
            m_settings.SaveXml(newFile + ".xml");
            return GetCfg();
        }

        public string MonitorHub(bool bOn)
        {
            // Sets the same flag that the timer handler checks, so a Connected monitor is not
            // required to start reports by command.
            m_bHubReports = bOn;
            if (bOn)
            {
                m_tmHubReport.Start();
            }
            else
            {
                m_tmHubReport.Stop();
            }
            // Reports the timer's Enabled state after the change, e.g. Status="True" after
            // MonitorHub(true).
            return string.Format("<HubMonitoring Status=\"{0}\" />", m_tmHubReport.Enabled);
        }

        public string ListFiles()
        {
            // Names are listed without folder or extension, each followed by a comma, so two files
            // give Names="a,b,".
            string sNames = m_settings.ListFiles().Aggregate("", (current, s) => current + Path.GetFileNameWithoutExtension(s) + ",");
            return "<FileList Names=\"" + sNames + "\" />";
        }

        public string ExitApp()
        {
            // Only sets the flag; Run notices it on its next check and then calls Stop.
            m_bQuit = true;
            return "";
        }

        public string NewPort(string name, string type, string format)
        {
            // A name that already exists returns the full configuration rather than an error
            // string.
            if (m_settings.GetPortFromString(name) != 0)
            {
                return GetCfg();
            }
            string sError;
            PortCreator creator = m_settings.NewPort(name, type, format, out sError);
            if (creator != null)
            {
                Port port = creator.CreatePort();
                m_portList.Add(port);
                // The port named "_RestoreSprintPort" gets incoming and outgoing logging with its
                // own suffix.
                if (creator.Name == "_RestoreSprintPort")
                {
                    PortConfig cfg = m_settings.GetPortCfg(creator.Uid);
                    cfg.SetLogging(true);
                    cfg.SetLogSuffix("_RestoreSprint");
                    cfg.SetLogFlags(LogFlags.Incoming | LogFlags.Outgoing);
                }
                // A new "SPRINT" port gets timestamped incoming logging and the same command and
                // alarm pipes that CheckDefaultPipes creates, added only for the management ports
                // that exist.
                if (creator.Name == "SPRINT")
                {
                    PortConfig cfg = m_settings.GetPortCfg(creator.Uid);
                    cfg.SetLogging(true);
                    cfg.SetLogSuffix("Sprint");
                    cfg.SetLogPeriod(15);
                    cfg.SetLogFlags(LogFlags.Incoming | LogFlags.TimeStamp);
                    ushort nCommands = m_settings.GetPortFromString("_SprintCommands");
                    if (nCommands > 0)
                    {
                        AddSprintPipe("_SprintCmds", nCommands, creator.Uid, "0000");
                        AddSprintPipe("_SprintResp", creator.Uid, nCommands, "0000");
                    }
                    ushort nAlarms = m_settings.GetPortFromString("_SprintAlarms");
                    if (nAlarms > 0)
                    {
                        AddSprintPipe("_SprintAlarmAck", nAlarms, creator.Uid, "005B");
                        AddSprintPipe("_SprintAlarmIn", creator.Uid, nAlarms, "005A");
                        AddSprintPipe("_SprintTextIn", creator.Uid, nAlarms, "005C");
                        AddSprintPipe("_SprintAlarmAckIn", creator.Uid, nAlarms, "005B");
                    }
                }
            }
            return GetCfg();
        }

        /// <summary>
        /// creates a pipe for a new SPRINT port and enables it quietly
        /// </summary>
        private void AddSprintPipe(string name, ushort input, ushort output, string sFilter)
        {
            // Created with bSend false, so nothing is sent. The id is then looked up by name, so
            // if a pipe with this name already existed, that pipe is enabled instead.
            NewPipe(name, input, output, sFilter, false);
            ushort pipeId = m_settings.GetPipeFromString(name);
            if (pipeId > 0)
            {
                EnablePipe(pipeId, false);
            }
        }

        /// <summary>
        /// replaces a port with one of the new parameters, moving its pipes across
        /// </summary>
        public string ReplacePort(IPortParams portParams)
        {
            string sRet = "";
            // An id of 0 skips the settings and returns the "does not exist" error.
            PortCreator creator = portParams.Id > 0 ? m_settings.ReplacePort(portParams) : null;
            if (creator == null)
            {
                sRet = ReturnString(string.Format("Port {0} does not exist", portParams.Id));
            }
            else
            {
                Port newPort = creator.CreatePort();
                Port oldPort = FindPort(portParams.Id);
                if (oldPort != null && newPort != null)
                {
                    // The old port is disconnected and its log settings copied before any pipe
                    // moves onto the new port.
                    DisconnectPort(oldPort.Uid, false);
                    newPort.CopyLogSettings(oldPort);
                    foreach (ushort pipeId in m_settings.ListPipesFromPort(portParams.Id))
                    {
                        PipeConfig pipe = m_settings.GetPipeCfg(pipeId);
                        // Pipes leaving the port are attached to the new port; pipes arriving at
                        // it are detached from their source and re-attached with the new port as
                        // their target, keeping the same pipe id.
                        if (pipe.InPort == portParams.Id)
                        {
                            IPlughole target = FindOutPort(pipe.OutPort);
                            newPort.AddPipe(target, pipe, pipeId);
                        }
                        else
                        {
                            IPort source = FindInPort(pipe.InPort);
                            if (source != null)
                            {
                                source.RemovePipe(pipeId);
                                source.AddPipe(newPort, pipe, pipeId);
                            }
                        }
                    }
                    // The old Port object leaves the live list only after every pipe has been
                    // moved.
                    m_portList.Remove(oldPort);
                    m_portList.Add(newPort);
                }

                // The type-specific parameters below are written to the stored config even when no
                // live port was replaced above.
                IPAddress address;
                ISerialParams serial = portParams as ISerialParams;
                if (serial != null)
                {
                    SerialPortConfig serialCfg = m_settings.GetPortCfg(portParams.Id) as SerialPortConfig;
                    if (serialCfg != null)
                    {
                        serialCfg.PortId = serial.PortId;
                        serialCfg.BaudRate = serial.Baud;
                    }
                    else
                    {
                        // A serial parameter set for a port whose stored config is not serial
                        // gives this error.
                        sRet = ReturnString("Failed to create port");
                    }
                }

                INetParams net = portParams as INetParams;
                if (net != null)
                {
                    PortConfig cfg = m_settings.GetPortCfg(portParams.Id);
                    // The Server flag decides whether the stored config is read as a NetServer or
                    // a NetClient; a mismatch gives null and the error below.
                    NetConfigBase netCfg = net.Server ? (NetConfigBase)(cfg as NetServer) : cfg as NetClient;
                    uint socket;
                    if (netCfg != null && IPAddress.TryParse(net.Address, out address) && uint.TryParse(net.Socket, out socket))
                    {
                        netCfg.IpAddress = address;
                        netCfg.SocketId = socket;
                    }
                    else
                    {
                        sRet = ReturnString("Invalid parameters " + net.Address + ":" + net.Socket);
                    }
                }

                IUdpParams udp = portParams as IUdpParams;
                if (udp != null)
                {
                    UdpConfig udpCfg = m_settings.GetPortCfg(portParams.Id) as UdpConfig;
                    int sendPort, receivePort;
                    // UDP parameters that do not parse are skipped without an error string.
                    if (udpCfg != null && IPAddress.TryParse(udp.Address, out address) &&
                        int.TryParse(udp.SendPort, out sendPort) && int.TryParse(udp.ReceivePort, out receivePort))
                    {
                        udpCfg.Address = address;
                        udpCfg.SendPort = sendPort;
                        udpCfg.ReceivePort = receivePort;
                    }
                }
            }
            // Success returns the whole configuration; the first error found is returned instead.
            if (string.IsNullOrEmpty(sRet))
            {
                sRet = GetCfg();
            }
            return sRet;
        }

        public string GetPort(string name)
        {
            string sRet = ReturnString("Port " + name + " does not exist");
            ushort nId = m_settings.GetPortFromString(name);
            if (nId <= 0)
            {
                return sRet;
            }
            // Both GetPort overloads end in SendPortConfig, which sends the config and returns "".
            return SendPortConfig(nId, sRet);
        }

        public string GetPort(ushort uId)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", uId));
            if (uId <= 0)
            {
                return sRet;
            }
            return SendPortConfig(uId, sRet);
        }

        /// <summary>
        /// sends the configuration of a port, or returns the error if it has none
        /// </summary>
        private string SendPortConfig(ushort nId, string sError)
        {
            Stream stream = new MemoryStream();
            PortCreator creator = m_settings.GetPortCreator(nId);
            if (creator == null)
            {
                return sError;
            }
            // The port creator writes its own config into the stream.
            creator.CvtCfgToStream(ref stream);
            PipeSend(CopyStream(stream));
            return "";
        }

        public string DeletePort(ushort nId)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            // The config is removed first; if no live port has its uid, the method returns the
            // error string even though the config is already gone.
            PortCreator creator = m_settings.RemovePort(nId);
            if (creator != null)
            {
                Port port = FindPort(creator.Uid);
                if (port != null)
                {
                    DisconnectPort(port.Uid, false);
                    // ToArray copies the ids first, so deleting pipes does not change the sequence
                    // being enumerated.
                    foreach (ushort pipeId in m_settings.ListPipesFromPort(nId).ToArray())
                    {
                        DeletePipe(pipeId);
                    }
                    m_settings.RemovePort(port.Uid);
                    m_portList.Remove(port);
                    // On success the reply is the whole updated configuration.
                    sRet = GetCfg();
                }
            }
            return sRet;
        }

        public string ListSerialPorts()
        {
            // The port names are joined with commas, e.g. Com="COM1,COM3".
            string sList = string.Join(",", Serialport.GetPortNames());
            return "<SerialList Com=\"" + sList + "\" />";
        }

        public string ConfigPortName(ushort nId, string name)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            cfg.Name = name;
            sRet = "";
            return sRet;
        }

        public string ConfigPortPortId(ushort nId, string portId)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            // Serial-only settings return the "does not exist" error for a port whose config is
            // not a SerialPortConfig.
            SerialPortConfig cfg = m_settings.GetPortCfg(nId) as SerialPortConfig;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.PortId = portId;
            sRet = "";
            return sRet;
        }

        public string ConfigPortBaud(ushort nId, string baud)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            SerialPortConfig cfg = m_settings.GetPortCfg(nId) as SerialPortConfig;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.BaudRate = baud;
            sRet = "";
            return sRet;
        }

        public string ConfigPortData(ushort nId, string data)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            SerialPortConfig cfg = m_settings.GetPortCfg(nId) as SerialPortConfig;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.DataBits = data;
            sRet = "";
            return sRet;
        }

        public string ConfigPortStop(ushort nId, string stop)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            SerialPortConfig cfg = m_settings.GetPortCfg(nId) as SerialPortConfig;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.StopBits = stop;
            sRet = "";
            return sRet;
        }

        public string ConfigPortParity(ushort nId, string parity)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            SerialPortConfig cfg = m_settings.GetPortCfg(nId) as SerialPortConfig;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.Parity = parity;
            sRet = "";
            return sRet;
        }

        public string ConfigPortIpAddress(ushort nId, string ipAddress)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            // Network configs take precedence; only a non-network config is tried as UDP.
            NetConfigBase netCfg = cfg as NetConfigBase;
            UdpConfig udpCfg = cfg as UdpConfig;
            if (netCfg == null && udpCfg == null)
            {
                return sRet;
            }
            IPAddress address;
            if (IPAddress.TryParse(ipAddress, out address))
            {
                if (netCfg != null)
                {
                    netCfg.IpAddress = address;
                }
                else
                {
                    udpCfg.Address = address;
                }
                sRet = "";
            }
            else
            {
                // A valid port with an unparsable address gets its own error string naming the bad
                // text.
                sRet = ReturnString("Unrecognized IP address format '" + ipAddress + "'");
            }
            return sRet;
        }

        public string ConfigPortSocket(ushort nId, string socket)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            NetConfigBase netCfg = cfg as NetConfigBase;
            UdpConfig udpCfg = cfg as UdpConfig;
            if (netCfg == null && udpCfg == null)
            {
                return sRet;
            }
            // For a UDP port the "socket" is its send port; Convert throws on text that is not a
            // number.
            if (netCfg != null)
            {
                netCfg.SocketId = Convert.ToUInt32(socket);
            }
            else
            {
                udpCfg.SendPort = Convert.ToInt32(socket);
            }
            sRet = "";
            return sRet;
        }

        public string ConfigPortUdpReceiver(ushort nId, string socket)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            UdpConfig cfg = m_settings.GetPortCfg(nId) as UdpConfig;
            if (cfg == null)
            {
                return sRet;
            }
            // Convert.ToInt32 throws on text that is not a number.
            cfg.ReceivePort = Convert.ToInt32(socket);
            sRet = "";
            return sRet;
        }

        public string ConfigPortRetry(ushort nId, bool retry)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            // Only a client-side network config has a retry flag; any other port type returns the
            // error.
            NetClient cfg = m_settings.GetPortCfg(nId) as NetClient;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.Retry = retry;
            sRet = "";
            return sRet;
        }

        public string ConfigPortMaxConnections(ushort nId, ushort nMaxConnections)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            // Only a server-side network config has a connection limit.
            NetServer cfg = m_settings.GetPortCfg(nId) as NetServer;
            if (cfg == null)
            {
                return sRet;
            }
            cfg.MaxConnections = nMaxConnections;
            sRet = "";
            return sRet;
        }

        public string ConfigPortTerminators(ushort nId, string sTerminators)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            // An empty list is ignored unless the port is byte-stuffed, where it is applied and
            // clears the terminators; "13:10" sets {13, 10}.
            if (!string.IsNullOrEmpty(sTerminators) || cfg.GetFormat() == StreamFormat.ByteStuffed)
            {
                byte[] terminators = ConvertTerminators(sTerminators);
                cfg.GetIFormat().SetTerminators(terminators);
            }
            sRet = "";
            return sRet;
        }

        public string ConfigPortFilter(ushort id, string filter)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", id));
            if (id <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(id);
            if (cfg == null)
            {
                return sRet;
            }
            // Same rule as the terminators: an empty filter is applied only to a byte-stuffed
            // port.
            if (!string.IsNullOrEmpty(filter) || cfg.GetFormat() == StreamFormat.ByteStuffed)
            {
                cfg.GetIFormat().SetFilter(filter);
            }
            // Replies with the port's full configuration instead of an empty string.
            return SendPortConfig(id, sRet);
        }

        public string ConfigPortFormat(ushort nId, string sFormat)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            PortConfig cfg = m_settings.GetPortCfg(nId);
            if (cfg == null)
            {
                return sRet;
            }
            // Unknown format names fall back to Ascii in ConvertFormat.
            cfg.SetFormat(ConvertFormat(sFormat));
            sRet = "";
            return sRet;
        }

        public string MonitorPort(ushort nId)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            Port port = FindPort(nId);
            if (port == null)
            {
                return sRet;
            }
            // Does the same as GetStatus(ushort): one "PortStatus" document for the port.
            SendPortStatus(port);
            sRet = "";
            return sRet;
        }

        public string ConnectPort(ushort nId, bool sendState)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            Port port = FindPort(nId);
            if (port == null)
            {
                return sRet;
            }
            // A port in Error is disconnected first so that the next check can find it
            // Disconnected and connect it again; ports that are Listening or Connected are left as
            // they are.
            if (port.m_connection.GetStatus() == ConnectionStatus.Error)
            {
                port.Disconnect(false);
            }
            if (port.m_connection.GetStatus() == ConnectionStatus.Disconnected)
            {
                port.Connect();
            }
            if (sendState)
            {
                SendPortStatus(port);
            }
            sRet = "";
            return sRet;
        }

        public string DisconnectPort(ushort nId, bool bEnabledInHubXML = false)
        {
            string sRet = ReturnString(string.Format("Port {0} does not exist", nId));
            if (nId <= 0)
            {
                return sRet;
            }
            Port port = FindPort(nId);
            if (port == null)
            {
                return sRet;
            }
            // Stop and ResetToReserved pass true; the command path and the other callers here pass
            // false.
            port.Disconnect(bEnabledInHubXML);
            // Every disconnect, including each one during Stop, sends the port's status through
            // the manager's pipes.
            SendPortStatus(port);
            sRet = "";
            return sRet;
        }

        /// <summary>
        /// sends the status of a single port to the higher application
        /// </summary>
        private void SendPortStatus(Port port)
        {
            Stream stream = new MemoryStream();
            XmlDocument doc = new XmlDocument();
            IXmlSave root = XmlSupport.XmlSaveRoot(doc, "PortStatus");
            // The port writes its own status under the "PortStatus" root.
            port.GetStatus(root);
            doc.Save(stream);
            PipeSend(CopyStream(stream));
        }

        public ushort PortNameToId(string sName)
        {
            return m_settings.GetPortFromString(sName);
        }

        public ushort PipeNameToId(string sName)
        {
            return m_settings.GetPipeFromString(sName);
        }

        public void UpdatePortConfig(ushort nId, bool bDisconnect)
        {
            if (nId <= 0)
            {
                return;
            }
            // Looks up the stored creator first, so an id with no config does nothing even if a
            // live port has it.
            PortCreator creator = m_settings.GetPortCreator(nId);
            if (creator == null)
            {
                return;
            }
            Port port = FindPort(creator.Uid);
            if (port != null && bDisconnect)
            {
                // Disconnecting is optional; the creator then applies the stored config to the
                // live port.
                port.Disconnect(false);
            }
            if (port != null)
            {
                creator.UpdateConnection(port);
            }
        }

        private static string ReturnString(string sError)
        {
            // Wraps a message as an XML element, e.g. "Port 7 does not exist" becomes <ErrorString
            // Error="Port 7 does not exist" />.
            return "<ErrorString Error=\"" + sError + "\" />";
        }

        private static string PipeError(string sName)
        {
            return ReturnString("Pipe " + sName + " does not exist");
        }

        public string NewPipe(string name, ushort input, ushort output, string sFilter)
        {
            // The public command form always sends the new pipe's config when it succeeds.
            return NewPipe(name, input, output, sFilter, true);
        }

        public string NewPipe(string name, ushort input, ushort output, string sFilter, bool bSend)
        {
            string sRet = "";
            // Pipe names must be unique; a taken name returns an error instead of creating a
            // second pipe.
            if (m_settings.GetPipeFromString(name) != 0)
            {
                sRet = ReturnString("Pipe " + name + " already exists");
            }
            else
            {
                PipeConfig pipe = m_settings.NewPipe(name, input, output, new TelegramUid(sFilter));
                if (pipe == null)
                {
                    // A refused config returns "" with no error string.
                    return sRet;
                }
                IPort source = FindInPort(pipe.InPort);
                if (source == null)
                {
                    // The config created above stays in the settings when its source port is
                    // missing.
                    return ReturnString(string.Format("Port {0} not found", pipe.InPort));
                }
                IPlughole target = FindOutPort(pipe.OutPort);
                // A false from AddPipe means the source rejected the pipe's filter, reported as
                // the message-type error.
                if (source.AddPipe(target, pipe, pipe.Uid))
                {
                    if (bSend)
                    {
                        // GetPipe pushes the config through the manager's pipes and returns "".
                        sRet = GetPipe(pipe.Uid);
                    }
                }
                else
                {
                    sRet = ReturnString("The source port does not produce this message type");
                }
            }
            return sRet;
        }

        public string GetPipe(ushort uId)
        {
            // The error text uses the numeric id as the pipe name, e.g. "Pipe 12 does not exist".
            string sRet = PipeError(uId.ToString());
            if (uId <= 0)
            {
                return sRet;
            }
            Stream stream = new MemoryStream();
            PipeConfig pipe = m_settings.GetPipeCfg(uId);
            if (pipe == null)
            {
                return sRet;
            }
            pipe.CvtCfgToStream(ref stream);
            PipeSend(CopyStream(stream));
            sRet = "";
            return sRet;
        }

        public string DeletePipe(ushort nId)
        {
            string sRet = PipeError(nId.ToString());
            // The config is removed from the settings first, then the pipe is detached from its
            // live source port if that port exists.
            PipeConfig pipe = m_settings.RemovePipe(nId);
            if (pipe == null)
            {
                return sRet;
            }
            FindInPort(pipe.InPort)?.RemovePipe(pipe.Uid);
            // Success returns a small element naming the deleted id rather than the whole
            // configuration.
            sRet = string.Format("<DeletePipe UID=\"{0}\"/>", nId);
            return sRet;
        }

        public string DeletePipes(string pipeList)
        {
            // Ids are comma-separated; items that do not parse and unknown ids are skipped, so
            // "4,x,9" deletes pipes 4 and 9 if they exist.
            foreach (string sId in pipeList.Split(','))
            {
                ushort nId;
                if (ushort.TryParse(sId, out nId))
                {
                    PipeConfig pipe = m_settings.RemovePipe(nId);
                    if (pipe != null)
                    {
                        FindInPort(pipe.InPort)?.RemovePipe(pipe.Uid);
                    }
                }
            }
            return GetCfg();
        }

        public string DisablePipe(ushort nId)
        {
            // The pipe config itself is not changed here; its current state is sent back after the
            // live pipe is disabled.
            string sRet = PipeError(nId.ToString());
            PipeConfig pipe = m_settings.GetPipeCfg(nId);
            if (pipe == null)
            {
                return sRet;
            }
            // A port number of 0 stands for the manager itself; a missing port has nothing to disable.
            (pipe.InPort != 0 ? FindInPort(pipe.InPort) : this)?.DisablePipe(nId);
            Stream stream = new MemoryStream();
            pipe.CvtCfgToStream(ref stream);
            PipeSend(CopyStream(stream));
            sRet = "";
            return sRet;
        }

        public string EnablePipe(ushort nId)
        {
            return EnablePipe(nId, true);
        }

        public string EnablePipe(ushort nId, bool bSend)
        {
            // Unknown ids return the error string; a known id whose source port is missing still
            // returns "".
            string sRet = PipeError(nId.ToString());
            PipeConfig pipe = m_settings.GetPipeCfg(nId);
            if (pipe != null)
            {
                (pipe.InPort != 0 ? FindInPort(pipe.InPort) : this)?.EnablePipe(nId);
                if (bSend)
                {
                    Stream stream = new MemoryStream();
                    pipe.CvtCfgToStream(ref stream);
                    PipeSend(CopyStream(stream));
                }
                sRet = "";
            }
            return sRet;
        }

        public string ConfigPipeName(ushort nId, string name)
        {
            string sRet;
            // A taken name is refused even when it belongs to the pipe being renamed.
            if (m_settings.GetPipeFromString(name) != 0)
            {
                sRet = ReturnString("Pipe " + name + " already exists");
            }
            else
            {
                PipeConfig pipe = m_settings.GetPipeCfg(nId);
                // An unknown pipe id still returns an empty string.
                if (pipe != null)
                {
                    pipe.Name = name;
                }
                sRet = "";
            }
            return sRet;
        }

        public string ConfigPipeIn(ushort nId, ushort inport)
        {
            string sRet = "";
            PipeConfig pipe = m_settings.GetPipeCfg(nId);
            if (pipe == null)
            {
                return sRet;
            }
            // The pipe is detached from its old source before the in-port changes, so it is never
            // attached to two sources.
            FindInPort(pipe.InPort)?.RemovePipe(pipe.Uid);
            pipe.InPort = inport;
            // This lookup uses only the port list, so an in-port of 0 finds no source and returns
            // the error string, unlike ConfigPipeOut and ConfigPipeFilter.
            IPort source = FindInPort(pipe.InPort);
            IPlughole target = FindOutPort(pipe.OutPort);
            bool bAdded = source != null && source.AddPipe(target, pipe, pipe.Uid);
            sRet = bAdded ? "" : ReturnString("The source port does not produce this message type");
            return sRet;
        }

        public string ConfigPipeOut(ushort nId, ushort outport)
        {
            string sRet = "";
            PipeConfig pipe = m_settings.GetPipeCfg(nId);
            if (pipe == null)
            {
                return sRet;
            }
            IPort source = pipe.InPort != 0 ? FindInPort(pipe.InPort) : this;
            // Detaches the pipe before the out-port changes; if the re-attach fails, the config
            // keeps the new out-port and the error string is returned.
            source?.RemovePipe(pipe.Uid);
            pipe.OutPort = outport;
            IPlughole target = FindOutPort(pipe.OutPort);
            sRet = source != null && source.AddPipe(target, pipe, pipe.Uid) ? "" : ReturnString("The source port does not produce this message type");
            return sRet;
        }

        public string ConfigPipeFilter(ushort nId, string sFilter)
        {
            string sRet = "";
            PipeConfig pipe = m_settings.GetPipeCfg(nId);
            if (pipe == null)
            {
                return sRet;
            }
            IPort source = pipe.InPort != 0 ? FindInPort(pipe.InPort) : this;
            // Detached and re-attached so the source sees the new filter; a source that rejects it
            // returns the message-type error.
            source?.RemovePipe(pipe.Uid);
            pipe.Filter = new TelegramUid(sFilter);
            IPlughole target = FindOutPort(pipe.OutPort);
            sRet = source != null && source.AddPipe(target, pipe, pipe.Uid) ? "" : ReturnString("The source port does not produce this message type");
            return sRet;
        }

        /// <summary>
        /// reads the whole stream from the start and closes it
        /// </summary>
        private static byte[] StreamToByte(Stream s)
        {
            // Rewinds first, because XmlDocument.Save leaves the position at the end of what it
            // wrote.
            s.Position = 0;
            byte[] buffer = new byte[s.Length];
            int remaining = buffer.Length;
            int offset = 0;
            // Stream.Read may return fewer bytes than asked, so it loops until the buffer is full
            // or a read returns 0.
            while (remaining > 0)
            {
                int read = s.Read(buffer, offset, remaining);
                if (read == 0)
                {
                    break;
                }
                offset += read;
                remaining -= read;
            }
            // Closes the stream, so each stream passed to CopyStream can be used only once.
            s.Close();
            return buffer;
        }

        private static Telegram CopyStream(Stream s)
        {
            // Every XML reply from the manager goes out tagged with the manager filter.
            return new Telegram { MsgTag = TelegramUid.Filter_Manager(), m_packet = StreamToByte(s) };
        }

        private Port FindPort(ushort uId)
        {
            // Same uid search as FindInPort and FindOutPort, but returns the concrete Port so
            // callers can reach its connection.
            return m_portList.Find(p => p.Uid == uId);
        }

        /// <summary>
        /// converts a ':' separated list of byte values
        /// </summary>
        private static byte[] ConvertTerminators(string sTerminators)
        {
            // Splits on ':' rather than the commas used by ConfigFormatTerminators; items that do
            // not parse as a byte (0 to 255) are dropped, so "13:300:10" gives {13, 10}.
            List<byte> terminators = new List<byte>();
            foreach (string sItem in sTerminators.Split(':'))
            {
                byte value;
                if (byte.TryParse(sItem, out value))
                {
                    terminators.Add(value);
                }
            }
            return terminators.ToArray();
        }

        private static StreamFormat ConvertFormat(string sFormat)
        {
            // Matching ignores case, e.g. "nshAscii" gives NshAscii; every other name, "ASCII"
            // included, falls through to Ascii.
            switch (sFormat.ToUpper())
            {
                case "BYTESTUFFED":
                    return StreamFormat.ByteStuffed;
                case "A5":
                    return StreamFormat.A5;
                case "MULTIPLEX":
                    return StreamFormat.Multiplex;
                case "SFBINARY":
                    return StreamFormat.SfBinary;
                case "NSH":
                    return StreamFormat.Nsh;
                case "NSHASCII":
                    return StreamFormat.NshAscii;
                case "NSHLSSTUFFED":
                    return StreamFormat.NshLsStuffed;
                case "NSHMULTIPLEX":
                    return StreamFormat.NshMultiplex;
                default:
                    return StreamFormat.Ascii;
            }
        }

        public bool AddPipe(IPlughole pipe, PipeConfig cfg, ushort nId)
        {
            // Always accepts the pipe, whatever its filter; m_lsPipes must already exist, which
            // Initialise ensures.
            m_lsPipes.Add(new Pipe(pipe, cfg, nId));
            return true;
        }

        public bool RemovePipe(ushort nId)
        {
            // Returns whatever the list's Remove reports for the pipe found, or for null when no
            // pipe has that id.
            Pipe pipe = m_lsPipes.Find(p => p.UID == nId);
            return m_lsPipes.Remove(pipe);
        }

        /// <summary>
        /// Implemented explicitly because the public command DisablePipe(ushort) has the same
        /// signature with a string result; the calls through IPort in DisablePipe and EnablePipe
        /// reach these versions.
        /// </summary>
        bool IPort.DisablePipe(ushort nId)
        {
            m_lsPipes.Find(p => p.UID == nId)?.Disable();
            return true;
        }

        bool IPort.EnablePipe(ushort nId)
        {
            // An unknown id is ignored and still returns true.
            m_lsPipes.Find(p => p.UID == nId)?.Enable();
            return true;
        }
    }
}
