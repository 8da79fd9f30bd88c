/*
 * Network client configuration named "SPRINT", the name LodestarPort maps to a client stream; it
 * defaults to loopback port 4003 and saves under "SprintPort".
 */
using System.Net;
using Ixmebex.Helpers;

namespace Ixmebex.FeedPages
{
	public class LodestarPortCfg : HubConfig.NetClient
	{
		public static string m_configId = "SprintPort";

		public LodestarPortCfg()
			: base(false)
		{
			IpAddress = IPAddress.Loopback;
			SocketId = 4003;
			Init("A5");
			SetName("SPRINT");
		}

		public LodestarPortCfg(IXmlLoad el) : base(el)
		{
			SetName("SPRINT");
		}

		public LodestarPortCfg(IPAddress pIp, uint nSocket) : base(false)
		{
			IpAddress = pIp;
			SocketId = nSocket;
			SetName("SPRINT");
		}

		public override void SetConfig(IXmlSave el)
		{
			Save(el, m_configId);
		}
	}
}
