using Ixmebex.HubCore;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.Helpers;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Configuration Creator for a TCP Client socket
    /// </summary>
    class NetClientCreator : PortCreator
    {
        readonly NetClient m_netClient;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pc">Port Configuration for a TCP Client Port</param>
        public NetClientCreator(NetClient pc) : base(pc)
        {
            m_netClient = pc;
        }

        /// <summary>
        /// Create a TCP client port based on the current state of the port configuration properties
        /// </summary>
        /// <returns></returns>
        public override Port CreatePort()
        {
            // The base creates a Port holding the same configuration object, so later edits to it
            // are seen by the port.
            Port p = base.CreatePort();
            // The connection must exist before the formatter is created, because the formatter is
            // built around it.
            p.m_connection = new ClientStream(m_netClient);
            p.m_streamFormatter = HubConfigMain.CreateFormatter(m_netClient, p.m_connection);
            // InitPort reads the formatter, so it has to run after the formatter is assigned.
            p.InitPort();
            return p;
        }

        /// <summary>
        /// Set the configuration with the specified configuration properties
        /// </summary>
        /// <param name="xs"></param>
        public override void SetConfig(IXmlSave xs)
        {
            // This writes into the shared configuration object, so a port already created from it
            // sees the new values.
            m_netClient.SetConfig(xs);
        }
        /// <summary>
        /// Get the current values of the port configuration
        /// </summary>
        /// <returns></returns>
        public override PortConfig GetConfig()
        {
            // The same instance is returned, not a copy; changes made by callers reach the created
            // ports.
            return m_netClient;
        }
    }
}
