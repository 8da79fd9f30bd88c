/*
 * Network client configuration named "Management". It defaults to loopback port 4001 and saves its
 * settings under "ManagementPort".
 */
using System.Net;
using Ixmebex.Helpers;

namespace Ixmebex.FeedPages
{
	public class ManagementPortCfg : HubConfig.NetClient
	{
		private const string m_name = "Management";

		public static string m_configId = "ManagementPort";

		public ManagementPortCfg()
			: base(false)
		{
			IpAddress = IPAddress.Loopback;
			SocketId = 4001;
			Init("A5");
			SetName(m_name);
		}

		public ManagementPortCfg(IXmlLoad el) : base(el)
		{
			SetName(m_name);
		}

		public override void SetConfig(IXmlSave el)
		{
			Save(el, m_configId);
		}
	}
}
