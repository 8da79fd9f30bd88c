/*
 * Drives a text command channel to a Lodestar device through a client or serial stream, picked by
 * the name of the static port configuration, as one lazily created shared instance. Commands go
 * into the inherited queue. The command timer sends them one at a time and holds the next until a
 * reply line is recognised or the registry wait time passes. ReceiveTg buffers telegram data as
 * ASCII and splits it into CRLF-terminated lines. Each line updates the acknowledgement and mode
 * flags, then goes with any parsed descriptions to command-response subscribers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Xml;
using Ixmebex.A5Wrapper;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;
using Ixmebex.LsCommsPage;
using Timer = System.Timers.Timer;
using Ixmebex.RegistryEntries;

namespace Ixmebex.FeedPages
{
	public class LodestarPort : CommandQueue, ILodestar
	{
		#region member data

		/// <summary>
		/// This class only ever clears this flag, when a queued command contains "ins rst".
		/// </summary>
		public bool SlamModeDetected { get; set; }
		/// <summary>
		/// True lets the timer send the next queued command; false means a sent command is still
		/// waiting for a reply. The constructor starts it true.
		/// </summary>
		bool IsCommandAcknowledge { get; set; }
		private const RegexOptions m_regularOptions = RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled
													  | RegexOptions.Singleline | RegexOptions.CultureInvariant;

		/// <summary>
		/// SetCommandMode and SetEscape set this as soon as the bytes are sent or queued, so it can
		/// run ahead of the device. Reply lines with the SAINTS mode markers also update it.
		/// </summary>
		protected bool m_bInCommandMode;

		/// <summary>
		/// GetPort can only create the instance once this is set; ResetConnection and ToString read
		/// it.
		/// </summary>
		public static IPortConfig m_portConfig;
		private static ILodestar s_port;

		#endregion

		#region constructor/destructor

		/// <summary>
		/// Unsubscribing before subscribing keeps PortCfgHandler from being registered twice on
		/// repeated calls. The data listener moves from the old connection to the new one, so only
		/// one connection feeds the parser.
		/// </summary>
		public void ResetConnection()
		{
			HubConfigMain cfg = HubConfigMain.GetConfig();
			cfg.UnsubscribeToLodestar(PortCfgHandler);

			m_connection?.RemoveListener(DataHandler);
			m_connection = CreateConnection(m_portConfig);
			m_connection.AddConnectionStatus(ConnectionHandler);

			cfg.SubscribeToLodestar(PortCfgHandler);
			m_connection.AddListener(DataHandler);
		}

		protected LodestarPort()
		{
			m_portName = "SprintCmd";
			IsCommandAcknowledge = true;
			ResetConnection();
		}

		~LodestarPort()
		{
			HubConfigMain.GetConfig().UnsubscribeToLodestar(PortCfgHandler);
			m_connection?.RemoveListener(DataHandler);
		}

		/// <summary>
		/// Returns null for any configuration name other than the three cases, or when a stream
		/// constructor throws; the exception is logged.
		/// </summary>
		private static Connection CreateConnection(IPortConfig pc)
		{
			Connection conn = null;
			try
			{
				switch (pc.Name)
				{
					case "SPRINT":
						conn = new ClientStream(pc as INetClient);
						break;
					case "SerialSprint":
						conn = new SerialStream(pc as ISerialConfig);
						break;
					case "SprintTelegram":
						// Regular Sprint connection, but receive telegrams instead of commands
						conn = new ClientStream(pc as INetClient);
						break;
				}
			}
			catch (Exception ex)
			{
				GenericPage.s_Report.LogMsg(ex.ToString());
			}
			return conn;
		}

		internal static void SetStubLodestar(ILodestar iLodestar)
		{
			s_port = iLodestar;
		}

		/// <summary>
		/// Returns null while no configuration is set. Once created, the same instance is returned
		/// even if m_portConfig changes later, unless SetStubLodestar replaces it.
		/// </summary>
		public static ILodestar GetPort()
		{
			if (s_port == null && m_portConfig != null)
				s_port = new LodestarPort();

			return s_port;
		}

        #endregion

        #region ILodestar Members

		#region Events

		static private event GenericPage.PropertyChangedHandler ValuesChangedEvent;

		#endregion

		#region Events Control

		public static void SubscribeToValuesChanged(GenericPage.PropertyChangedHandler ev)
		{
			ValuesChangedEvent += ev;
		}

		public static void UnsubscribeToValuesChanged(GenericPage.PropertyChangedHandler ev)
		{
			ValuesChangedEvent -= ev;
		}

		#endregion

		#region Fire Events

		// ReSharper disable once InconsistentNaming
		// ReSharper disable once UnusedMember.Global
		protected static void FireValuesChanged()
		{
			ValuesChangedEvent?.Invoke();
		}

		#endregion

		#region ILodestar Members

		/// <summary>
		/// Every motion value is zero here; derived classes can override them.
		/// </summary>
		public virtual double Heading => 0.0;
		public virtual double Roll => 0.0;
		public virtual double Pitch => 0.0;
		public virtual double Surge => 0.0;
		public virtual double Sway => 0.0;
		public virtual double Heave => 0.0;

		event Action<string> ProcessResponseHandler;

		public void SubscribeToCommandResponse(Action<string> e)
		{
			ProcessResponseHandler += e;
		}

		public void UnsubscribeFromCommandResponse(Action<string> e)
		{
			if (ProcessResponseHandler != null)
				ProcessResponseHandler -= e;
		}

		void FireProcessResponse(string sMsg)
		{
			// Find the long description of the command response (if it was a Lodestar command)
			foreach (var line in sMsg.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(LodestarCfg.ParseLine))
			{
				// Because Where runs lazily, m_sDescription is read right after ParseLine accepts
				// this line and before the next line is parsed.
				FireMsgDescription(LodestarCfg.m_sDescription);
			}

			// Subscribers get the whole reply text, whether or not any line produced a
			// description.
			ProcessResponseHandler?.Invoke(sMsg);
		}
		#endregion
		#endregion

		#region private methods

		void PortCfgHandler(HubConfig.NetServer nc)
		{
			GenericPage.s_Report.LogMsg($"Update {nc.Name} Port to {nc.GetIpAddress()}:{nc.GetSocketId()}");
			UpdatePortCfg(nc.GetIpAddress(), nc.GetSocketId());
		}

		/// <summary>
		/// Acts only on a network client configuration. If the address or socket differs, the port
		/// is disconnected before the shared configuration takes the new values; if both match, it
		/// returns with nothing logged.
		/// </summary>
		public void UpdatePortCfg(System.Net.IPAddress ip, uint nSocket)
		{
			try
			{
				if (!(m_portConfig is INetClient nc))
					return;

				if (nSocket != nc.GetSocketId())
				{
					GenericPage.s_Report.LogMsg("Sockets are different");
				}

				if (!ip.Equals(nc.GetIpAddress()))
				{
					GenericPage.s_Report.LogMsg("IPAddress is different");
				}

				if (nSocket == nc.GetSocketId() && ip.Equals(nc.GetIpAddress()))
					return;

				Disconnect();
				nc.SetIpAddress(ip);
				nc.SetSocketId(nSocket);
			}
			catch (Exception ex)
			{
				GenericPage.s_Report.LogMsg(ex.ToString());
			}
		}

		protected override void ProcessMsg(XmlDocument xDoc)
		{
		}

		public override bool Execute(string sCmd)
		{
			if (m_connection == null)
				return false;

			// "nop" sends nothing but returns true. The timer then treats it as sent and waits for
			// a reply or the wait time before the next command.
			if (sCmd == "nop")
				return true;
			// Characters outside ASCII do not survive Encoding.ASCII; the bytes are tagged as a
			// Sprint command telegram.
			Telegram tg = new Telegram() { m_packet = Encoding.ASCII.GetBytes(sCmd), MsgTag = TelegramUid.Filter_SprintCommand() };
			SendTelegram(tg);
			return true;
		}

		public override bool Execute(byte[] sCmd)
		{
			if (m_connection == null)
				return false;
			Telegram tg = new Telegram() { m_packet = sCmd, MsgTag = TelegramUid.Filter_SprintCommand() };
			SendTelegram(tg);
			return true;
		}

		public virtual void SetCommandMode(bool bSendNow)
		{
			// With bSendNow the bytes go out at once, ahead of anything queued; otherwise they
			// wait their turn in the queue.
			if (bSendNow)
				Execute(m_cBCmd);
			else
				AddCommand(new BinarySend(m_connection, m_cBCmd, "Command Mode"), false);
			m_bInCommandMode = true;
		}

		public virtual void SetEscape(bool bSendNow)
		{
			if (bSendNow)
				Execute(m_cBEsc);
			else
				AddCommand(new BinarySend(m_connection, m_cBEsc, "Escape"), false);
			m_bInCommandMode = false;
		}

		public bool IsCommandMode => m_bInCommandMode;

		readonly byte[] m_cBCmd = { 0x00, 0x10, (byte)'c', (byte)'m', (byte)'d' };
		readonly byte[] m_cBEsc = { 0x1B, 0x0d, 0x0a };
		readonly Regex m_acknowledgeParser = new Regex(@"(?<Acknowledge>(ok))", m_regularOptions);
		readonly Regex m_notAcknowledgeParser = new Regex(@"(?<NotAcknowledge>(not ok))", m_regularOptions);
		readonly Regex m_saintsCommandLineModeParser = new Regex(@"(?<SaintsMode>(% SAINTS Command Line))", m_regularOptions);
		readonly Regex m_leavingCommandLineModeParser = new Regex(@"(?<LeavingSaintsMode>(% Leaving SAINTS Command Mode))", m_regularOptions);
		readonly Regex m_bootLoaderModeParser = new Regex(@"(?<BootloaderMode>(LODESTAR:/>)|(\? - ERROR))", m_regularOptions);

		string m_sBuffer = "";

		private string m_lastCommand = "";
		private DateTime m_commandSentTime = DateTime.UtcNow;

		/// <summary>
		/// A command equal to the last one, ignoring case, is dropped only when the queue holds
		/// more than one entry. The stored copy is trimmed, so "cmd info " does not match a stored
		/// "cmd info". The escape goes out at once, bypassing the queue, and the command is queued
		/// behind what is already waiting.
		/// </summary>
		public void SendEscapeAndCommand(string command)
		{
			if (m_connection == null)
				return;

			// Don't send the command if the last one was the same and there's been no response
			// e.g., don't spam "cmd info" when Lodestar is not configured.
			// ... except if the queue is long; if there's something ahead of it, reissue the request
			if (m_lastCommand.Equals(command, StringComparison.InvariantCultureIgnoreCase) && m_cmdQueue.Count > 1)
				return;

			Execute(m_cBEsc);

			AddCommand(new LodestarCmd(m_connection, command), false);
			m_lastCommand = command.Trim();
		}

		public virtual void SendCmd(string sCmd, bool immediate = false)
		{
			if (m_connection == null)
				return;

			// Don't send the command if the last one was the same and there's been no response
			// e.g., don't spam "cmd info" when Lodestar is not configured.
			// ... except if the queue is long; if there's something ahead of it, reissue the request

			if (m_lastCommand.Equals(sCmd, StringComparison.InvariantCultureIgnoreCase) && m_cmdQueue.Count > 1)
				return;

			// An immediate send skips the queue, leaves m_lastCommand unchanged and does not clear
			// SlamModeDetected.
			if (immediate)
			{
				Execute(sCmd);
				return;
			}

			// The check ignores case, so "INS RST" also clears the flag.
			if (sCmd.ToLower().Contains("ins rst"))
				SlamModeDetected = false;

			AddCommand(new LodestarCmd(m_connection, sCmd), false);
			m_lastCommand = sCmd.Trim();
		}

		protected override void m_tmCmd_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping first keeps a slow pass from overlapping the next tick. The timer restarts
			// even when disconnected, so queued commands simply wait for a connection.
			m_tmCmd.Stop();

			if (m_connection != null)
			{
				if (m_connection.GetStatus() == ConnectionStatus.Connected)
				{
					if (!IsCommandAcknowledge)
					{
						TimeSpan timewaited = DateTime.UtcNow - m_commandSentTime;
						// Example: with a registry wait of 500 ms, a command sent at 10.000 s and
						// still unanswered on a tick at 10.600 s counts as acknowledged, so the
						// queue moves on instead of stalling.
						if (timewaited.TotalMilliseconds > (uint)SprintRegistry.GetRegistryValue(SprintRegistryKey.SprintCommandReplyWaitTime))
						{
							IsCommandAcknowledge = true;
						}
					}

					// Nothing is dequeued while a reply is pending, so at most one command goes
					// out per tick.
					InsHub_Command command = (IsCommandAcknowledge == true) ? DequeueCommand() : null;
					if (command != null)
					{
						FireCurrentCommandInQueueState(command.ToString());
						bool result;
						if (command.IsBinary())
						{
							result = Execute(command.CreateBinary());
						}
						else
						{
							result = Execute(command.CreateCommand());
						}
						// A failed send leaves the flag true, so that command is dropped and the
						// next tick sends the one after it. A successful send starts the reply
						// wait clock.
						IsCommandAcknowledge = !result;
						if (IsCommandAcknowledge == false)
						{
							m_commandSentTime = DateTime.UtcNow;
						}
						FireQueueState(m_cmdQueue.Count);
					}
					CheckDisconnect();
				}
			}
			m_tmCmd.Start();
		}

		protected override void ReceiveTg(TelegramWrapper tg)
		{
			// Data builds up across telegrams, so a reply split over several telegrams is handled
			// once its CRLF arrives.
			m_sBuffer += Encoding.ASCII.GetString(tg.m_data);
			int nPos = 0;

			// Only one leading CRLF is dropped per telegram, so an empty line there is not
			// reported.
			if (m_sBuffer.StartsWith("\r\n"))
			{
				m_sBuffer = m_sBuffer.Remove(0, nPos + 2);
			}

			// Example: a buffer of "ok\r\nAB" yields the line "ok\r\n" with its CRLF kept, and
			// "AB" stays for the next telegram.
			while (m_sBuffer.Contains("\r\n"))
			{
				nPos = m_sBuffer.IndexOf("\r\n", StringComparison.Ordinal);
				if (nPos >= 0)
				{
					string sCommandReply = m_sBuffer.Substring(0, nPos + 2);
					m_sBuffer = m_sBuffer.Remove(0, nPos + 2);
					ProcessAcknowledgeReply(sCommandReply);
					FireProcessResponse(sCommandReply);
				}
			}
		}

		/// <summary>
		/// Match the beginning of a command response to see if it's a near-immediate response
		/// to the last command. For certain commands (like Saints Mode), we would get the hanging
		/// response instead. This essentially duplicates %info equivalent 
		/// </summary>
		/// <param name="sReply">The buffer of what was received from Sprint</param>
		void ProcessAcknowledgeReply(string sReply)
		{
			// Each match is a case-insensitive substring test, and only the first matching branch
			// applies. A line with "ok" anywhere in it is an acknowledgement before the SAINTS
			// markers are checked, and a line matching nothing leaves both flags as they are.
			if ((m_bootLoaderModeParser.Match(sReply).Length != 0))
			{
				IsCommandAcknowledge = true;
			}

			else if ((m_notAcknowledgeParser.Match(sReply).Length != 0))
			{
				IsCommandAcknowledge = true;
			}
			else if ((m_acknowledgeParser.Match(sReply).Length != 0))
			{
				IsCommandAcknowledge = true;
			}
			else if ((m_saintsCommandLineModeParser.Match(sReply).Length != 0))
			{
				m_bInCommandMode = true;
				IsCommandAcknowledge = true;
			}
			else if ((m_leavingCommandLineModeParser.Match(sReply).Length != 0))
			{
				m_bInCommandMode = false;
				IsCommandAcknowledge = true;
			}
		}

		protected virtual bool DataHandler(ref byte[] bData)
		{
			// Every received byte goes to the inherited parser.
			foreach (byte b in bData)
			{
				m_parser.ProcessByte(b);
			}
			return false;
		}

		#endregion


		public override string ToString()
		{
			return m_portConfig.ToString();
		}

		// will be derived for serial port
		public virtual bool IsSocketPort()
		{
			// True for the "SPRINT" and "SprintTelegram" configurations, whose connections are
			// client streams; false for "SerialSprint".
			return m_connection is ClientStream;
		}
	}
}
