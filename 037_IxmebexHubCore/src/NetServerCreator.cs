using Ixmebex.HubCore;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.Helpers;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Configuration Creator for Server port.
    /// </summary>
    class NetServerCreator : PortCreator
    {
        readonly NetServer m_netServerConfig;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pc">Configuration of a server port.</param>
        public NetServerCreator(NetServer pc) : base(pc)
        {
            m_netServerConfig = pc;
        }
        /// <summary>
        /// Create a Server Port based on the configuration properties.
        /// </summary>
        /// <returns></returns>
        public override Port CreatePort()
        {
            // The base returns a Port bound to the same configuration instance held here.
            Port p = base.CreatePort();
            // The connection must be set before the formatter, which is created around it.
            p.m_connection = new ServerStream(m_netServerConfig);
            p.m_streamFormatter = HubConfigMain.CreateFormatter(m_netServerConfig, p.m_connection);
            // InitPort needs the formatter, so it runs last before the port is handed out.
            p.InitPort();
            return p;
        }
        /// <summary>
        /// Set this configuration based in the values of the IXmlSave interface.
        /// </summary>
        /// <param name="xs"></param>
        public override void SetConfig(IXmlSave xs)
        {
            // This updates the shared configuration object in place, so existing ports see the
            // change.
            m_netServerConfig.SetConfig(xs);
        }
        /// <summary>
        /// Get the current values of this configuration.
        /// </summary>
        /// <returns></returns>
        public override PortConfig GetConfig()
        {
            // Returns the live instance; callers edit the configuration a port uses.
            return m_netServerConfig;
        }
    }
}
