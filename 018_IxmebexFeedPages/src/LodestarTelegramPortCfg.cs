/*
 * Network client configuration named "SprintTelegram", a name LodestarPort also maps to a client
 * stream; it defaults to loopback port 4005 and saves under "SprintTelegramPort".
 */
using System.Net;
using Ixmebex.Helpers;

namespace Ixmebex.FeedPages
{
	public class LodestarTelegramPortCfg : HubConfig.NetClient
	{
		public const string m_configId = "SprintTelegramPort";

		public LodestarTelegramPortCfg()
			: base(false)
		{
			IpAddress = IPAddress.Loopback;
			SocketId = 4005;
			Init("A5");
			SetName("SprintTelegram");
		}

		public LodestarTelegramPortCfg(IPAddress pIp, uint nSocket) : base(false)
		{
			IpAddress = pIp;
			SocketId = nSocket;
			SetName("SprintTelegram");
		}

		public LodestarTelegramPortCfg(IXmlLoad el) : base(el)
		{
			SetName("SprintTelegram");
		}

		public override void SetConfig(IXmlSave el)
		{
			Save(el, m_configId);
		}
	}
}
