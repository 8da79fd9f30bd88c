/*
 * Keeps a receive-only Lodestar telegram connection, a client stream or a UDP stream depending on
 * the configuration type, as a shared instance that NewPort can replace. Incoming bytes go to the
 * inherited parser, and subscribers receive its telegrams; both Execute overloads refuse to send.
 * A static two-second timer watches whichever instance GetPort returns. It disconnects a connected
 * port that got no telegrams since the last tick, and asks a port that is neither connected nor
 * stopped to connect.
 */
using System;
using System.Net;
using System.Timers;
using System.Xml;
using Ixmebex.A5Wrapper;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;
using Timer = System.Timers.Timer;

namespace Ixmebex.FeedPages
{
	public class LodestarTelegramPort : CommandQueue, ILodestarTelegramPort
	{
		static IPortConfig s_portConfig;
		private static ILodestarTelegramPort s_port;
		private static Timer s_timer;

		public void ResetConnection()
		{
			GenericPage.s_Report.LogMsg("TelegramPort: resetting the connection");
			HubConfigMain cfg = HubConfigMain.GetConfig();
			cfg.UnsubscribeToLodestar(PortCfgHandler);

			// Clears the inherited command queue, then moves the data listener to a freshly
			// created connection.
			m_cmdQueue.Clear();

			m_connection?.RemoveListener(DataHandler);
			m_connection = CreateConnection(s_portConfig);
			m_connection.AddConnectionStatus(ConnectionHandler);

			m_connection.AddListener(DataHandler);
		}

		private DateTimeOffset m_dtoLastMessage = DateTimeOffset.UtcNow;

		private LodestarTelegramPort()
		{
			m_portName = "SprintTelegram";
			ResetConnection();
			// The timer is static, so instances made later by NewPort reuse it.
			if (s_timer == null)
			{
				s_timer = new Timer { AutoReset = true, Interval = 2000 };
				s_timer.Elapsed += OnTimer;
				s_timer.Start();
			}
		}

		~LodestarTelegramPort()
		{
			HubConfigMain.GetConfig().UnsubscribeToLodestar(PortCfgHandler);
			m_connection?.RemoveListener(DataHandler);
		}

		// This is executed on the separate thread
		private static void OnTimer(object state, ElapsedEventArgs args)
		{
			// Runs on a timer thread. GetPort here can create the instance if a configuration is
			// set and none exists yet.
			if (GetPort() is LodestarTelegramPort port)
			{
				if (port.GetStatus() == ConnectionStatus.Connected && port.CountOfRecentTelegrams == 0)
				{
					GenericPage.s_Report.LogMsg("TelegramPort connected but quiet - disconnect");
					port.Disconnect();
				}
				else if (port.GetStatus() == ConnectionStatus.Connected)
				{
					port.ConnectionRetries = 0;
				}
				else if (port.GetStatus() != ConnectionStatus.Connected && port.GetStatus() != ConnectionStatus.Stopped)
				{
					++port.ConnectionRetries;
					GenericPage.s_Report.LogMsg($"TelegramPort not connected - try to connect");
					port.Connect();
				}

				// The count is reset each tick. Example: telegrams arrive only before tick N, so
				// tick N+1 finds a zero count and disconnects.
				port.CountOfRecentTelegrams = 0;
			}
		}

		private static Connection CreateConnection(IPortConfig pc)
		{
			if (pc is INetClient client)
			{
				return new ClientStream(client);
			}
			if (pc is IUdpConfig udp)
			{
				return new UdpStream(udp);
			}

			// Any other configuration type gives no connection.
			return null;
		}

		public void SetPort()
		{
			s_port = this;
		}

		/// <summary>
		/// The old instance is disconnected and loses its listener before the replacement is built
		/// from the new configuration; a stub set by SetStubPort is simply dropped.
		/// </summary>
		public static ILodestarTelegramPort NewPort(IPortConfig pCfg)
		{
			s_portConfig = pCfg;
			if (s_port is LodestarTelegramPort old)
			{
				old.Disconnect();
				old.m_connection?.RemoveListener(old.DataHandler);
			}
			s_port = null;
			return GetPort();
		}

		public static ILodestarTelegramPort GetPort()
		{
			if (s_port == null && s_portConfig != null)
				s_port = new LodestarTelegramPort();
			return s_port;
		}

		internal static void SetStubPort(ILodestarTelegramPort iPort)
		{
			s_port = iPort;
		}

		/// <summary>
		/// Rises on each tick spent trying to connect. It returns to zero when a tick finds the
		/// port connected and receiving telegrams.
		/// </summary>
		public int ConnectionRetries { get; private set; }

		private void PortCfgHandler(HubConfig.NetServer nc)
		{
			GenericPage.s_Report.LogMsg($"Update {nc.Name} Port to {nc.GetIpAddress()}:{nc.GetSocketId()}");
			UpdatePortCfg(nc.GetIpAddress(), nc.GetSocketId());
		}

		private void UpdatePortCfg(IPAddress ip, uint nSocket)
		{
			try
			{
				if (s_portConfig is INetClient nc)
				{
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

					GenericPage.s_Report.LogMsg("TelegramPort: configuration updated - disconnecting");
					Disconnect();

					nc.SetIpAddress(ip);
					nc.SetSocketId(nSocket);
				}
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
			// Returning false means the inherited queue can never send through this port.
			GenericPage.s_Report.LogMsg("TelegramPort asked to send unexpected message " + sCmd);
			return false;
		}

		public override bool Execute(byte[] sCmd)
		{
			GenericPage.s_Report.LogMsg($"TelegramPort asked to send unexpected message {sCmd.Length} bytes");
			return false;
		}

		protected override void ReceiveTg(TelegramWrapper tg)
		{
			// Counted for the watchdog timer, which resets it each tick.
			CountOfRecentTelegrams++;
		}

		private bool DataHandler(ref byte[] bData)
		{
			// Stamps raw bytes, so HasBeenQuietFor can be false even when no complete telegram has
			// been parsed.
			m_dtoLastMessage = DateTimeOffset.UtcNow;
			foreach (byte b in bData)
			{
				m_parser.ProcessByte(b);
			}
			return false;
		}

		public override string ToString()
		{
			return s_portConfig.ToString();
		}

		public void SubscribeToTelegrams(ParseByteStream.TelegramReceivedEvent ev)
		{
			m_parser.SubscribeToTelegramReceived(ev);
		}

		public void UnsubscribeToTelegrams(ParseByteStream.TelegramReceivedEvent ev)
		{
			m_parser.UnsubscribeFromTelegramReceived(ev);
		}

		public bool HasBeenQuietFor(TimeSpan duration)
		{
			// Example: last data 5 s ago with a duration of 3 s gives true.
			return DateTimeOffset.UtcNow - m_dtoLastMessage > duration;
		}
		public ConnectionStatus Status => m_connection.GetStatus();
		int CountOfRecentTelegrams { get; set; }
	}
}
