using Ixmebex.HubConfig;
using Ixmebex.Helpers;
using Ixmebex.HubComms;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Port Configuration Creator class for COM port
    /// </summary>
    class SerialPortCreator : PortCreator
    {
        readonly SerialPortConfig m_portConfig;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pc"></param>
        public SerialPortCreator(SerialPortConfig pc) : base(pc)
        {
            m_portConfig = pc;
        }
        /// <summary>
        /// Create the Serial Port that will be used.
        /// </summary>
        /// <returns></returns>
        public override Port CreatePort()
        {
            // The base Port shares this configuration instance with the creator.
            Port p = base.CreatePort();
            // The serial connection is created first, since the formatter is built around it.
            p.m_connection = new SerialStream(m_portConfig);
            p.m_streamFormatter = HubConfigMain.CreateFormatter(m_portConfig, p.m_connection);
            // InitPort depends on the formatter and must come after it is set.
            p.InitPort();
            return p;
        }

        /// <summary>
        /// Set the parameters of this Serial Port from the stream XML format.
        /// </summary>
        /// <param name="xs">The XML format stream</param>
        public override void SetConfig(IXmlSave xs)
        {
            // Updates the shared configuration object in place, so existing ports see the change.
            m_portConfig.SetConfig(xs);
        }
        /// <summary>
        /// Get the current parameters for the Serial Port configuration .
        /// 
        /// </summary>
        /// <returns></returns>
        public override PortConfig GetConfig()
        {
            // The live instance is returned, not a copy.
            return m_portConfig;
        }
    }
}
