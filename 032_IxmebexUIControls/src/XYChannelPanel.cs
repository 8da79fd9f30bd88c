/*
 * A panel whose subscription, graph add and remove, and XML save and load members all have empty
 * bodies. Its only behaviour is bringing itself forward when a graph is selected.
 */
using System.Windows.Forms;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.UID;



namespace Ixmebex.UIControls
{
    public partial class XYChannelPanel : UserControl
    {
        public XYChannelPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null lease keeps the panel alive indefinitely under .NET Remoting.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region IUIBase Members

        public void Subscribe(IUISubscriptionProxy iSP)
        {
        }

        public void UnSubscribe()
        {
        }

        #endregion


        public void OnGraphAdded(DataObjectUID graphUID)
        {
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
        }

        public void OnGraphSelected(DataObjectUID graphUID)
        {
            // Moves the panel to the front of its parent's z-order, whichever graph was selected.
            BringToFront();
        }

        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
        }

        public void LoadXML(XmlElement formElement)
        {
        }
    }
}
