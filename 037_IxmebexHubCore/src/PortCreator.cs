using System;
using Ixmebex.Helpers;
using System.IO;
using System.Xml;
using Ixmebex.HubConfig;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Creator base class for any port configuration.
    /// </summary>
    public abstract class PortCreator
    {
        readonly PortConfig m_portConfig;
        /// <summary>
        /// Set the values of the configuration from the configuration source.
        /// </summary>
        /// <param name="xs">Configuration source</param>
        public abstract void SetConfig(IXmlSave xs);
        /// <summary>
        /// Get the current configuration.
        /// </summary>
        public abstract PortConfig GetConfig();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pc">Configuration for the new port.</param>
        protected PortCreator(PortConfig pc)
        {
            // The configuration object is shared, not copied, with every Port this creator makes.
            m_portConfig = pc;
        }
        /// <summary>
        /// Create the Port that is called from the derived classes.
        /// </summary>
        /// <returns></returns>
        public virtual Port CreatePort()
        {
            // Derived creators must add the connection, the formatter and call InitPort before the
            // port can be used.
            return new Port(m_portConfig);
        }
        /// <summary>
        /// Update the connection from the current port port configuration values.
        /// </summary>
        /// <param name="p">Port required to update</param>
        public void UpdateConnection(Port p)
        {
            // Pushes the current configuration values to a running connection without recreating
            // the port.
            p.m_connection.UpdateConfig( m_portConfig );
        }
        /// <summary>
        /// Convert the current Port Configuration to the XML format and then store this in the 
        /// supplied stream.
        /// </summary>
        /// <param name="s">Destination of the configuration data</param>
        public void CvtCfgToStream(ref Stream s)
        {
            // The configuration is written to a new document under a PortConfiguration root and
            // saved to the given stream.
            XmlDocument doc = new XmlDocument();
            IXmlSave xs = doc.XmlSaveRoot("PortConfiguration");
            // The derived SetConfig fills the node that is written out, so the stream reflects
            // this creator's configuration type.
            SetConfig(xs);
            doc.Save(s);
        }

        /// <summary>
        /// Name of the Port
        /// </summary>
        public string Name
        {
            get { return m_portConfig.Name; }
        }
        /// <summary>
        /// Unique ID of the Port
        /// </summary>
        public ushort Uid
        {
            get { return m_portConfig.Uid; }
        }
        /// <summary>
        /// Is this Port reserved - starts with '_'.
        /// </summary>
        public bool IsReserved
        {
            get
            { return m_portConfig.Name.StartsWith("_") || m_portConfig.Name.Equals("SPRINT"); }
        }
    }
}
