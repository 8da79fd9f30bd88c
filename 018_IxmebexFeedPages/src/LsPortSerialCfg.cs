using Ixmebex.Helpers;
using Serial = Ixmebex.HubConfig.SerialPortConfig;

namespace Ixmebex.FeedPages
{
	/// <summary>
	/// Simple class to hack on a name field to the SerialConfig class.
	/// </summary>
	public class LsPortSerialCfg : Serial
	{
		/// <summary>
		/// This is the key the settings are saved under. "SerialSprint" is the name LodestarPort
		/// uses to choose a serial connection.
		/// </summary>
		public static string m_configId = "SerialSprintPort";

		public LsPortSerialCfg(string sPort)
			: base(false)
		{
			PortId = sPort;
			SetName("SerialSprint");
		}

		public LsPortSerialCfg(IXmlLoad el) : base(el)
		{
			SetName("SerialSprint");
		}

		public override void SetConfig(IXmlSave xs)
		{
			Save(xs, m_configId);
		}
	}
}
