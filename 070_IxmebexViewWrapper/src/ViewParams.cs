/*
 * Holds a pipe's id, source port name and filter tag, taken from its config, and formats them as a
 * readable label; IViewParams declares a setter for six motion values.
 */
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;
namespace Ixmebex.ViewWrapper
{
	internal class PipeDetails
	{
		public ushort m_nId;
		public string m_sSrc;
		public TelegramUid m_tcTag;
		public override string ToString()
		{
			string result = "Unset";
			// The label stays "Unset" unless a tag exists and the source name is non-empty.
			if ((object)m_tcTag != null && !string.IsNullOrEmpty(m_sSrc))
			{
				result = string.Format("{0},{1} from {2}", LeverArmCfg.FindLeverArmFromId(m_tcTag.LeverArm), TelegramCfg.FindTelegramFromId(m_tcTag.MsgType), m_sSrc);
			}
			return result;
		}
		public PipeDetails(IPipeConfig pc)
		{
			m_nId = pc.Uid;
			// The source name comes from looking up the pipe's input port in the main hub config.
			IPortConfig portConfig = Ixmebex.FeedPages.HubConfigMain.GetConfig().FindPortFromId(pc.InPort);
			m_sSrc = portConfig.Name;
			m_tcTag = pc.Filter;
		}
	}
}
namespace Ixmebex.ViewWrapper
{
	public interface IViewParams
	{
		void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway);
	}
}
