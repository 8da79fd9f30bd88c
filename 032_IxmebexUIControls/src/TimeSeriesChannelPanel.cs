/*
 * Pairs a job tree with a TimeSeriesButtonPanel and passes subscription, graph events and XML
 * persistence through to them. The tree is handed to the button panel here, but this class does
 * not set the panel's GraphContainerWithSlider. It has to be assigned through ButtonPanel before
 * graph events are forwarded.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class TimeSeriesChannelPanel : UserControl
    {
        [Browsable(false)]
        public JobTreeView JobTree
        {
            get { return m_JobTree; }
        }

        [Browsable(false)]
        public TimeSeriesButtonPanel ButtonPanel
        {
            get { return m_TimeSeriesButtonPanel; }
        }

        public TimeSeriesChannelPanel()
        {
            InitializeComponent();

            m_JobTree.ImageSize = ImageProvider.ImageSize.Small;

            // Assigned in the constructor so it is in place before the button panel's Load handler
            // subscribes to the tree's selection event.
            m_TimeSeriesButtonPanel.JobTree = m_JobTree;
        }

        /// <summary>
        /// This enables the Lifetime of the control from the remoting.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            JobTree.Subscribe(iSP);
            ButtonPanel.Subscribe(iSP);
        }

        public void UnSubscribe()
        {
            JobTree.UnSubscribe();
            ButtonPanel.UnSubscribe();
        }

        public void OnGraphAdded(DataObjectUID graphUID)
        {
            ButtonPanel.OnGraphAdded(graphUID);
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
            ButtonPanel.OnGraphRemoved(graphUID);
        }

        public void OnGraphSelected(DataObjectUID graphUID)
        {
            // Raises this panel above its siblings before the buttons are rebuilt for the selected
            // graph.
            BringToFront();
            ButtonPanel.OnGraphSelected(graphUID);
        }

        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
            // A null element returns without calling the button panel.
            if (formElement == null)
                return;

            m_TimeSeriesButtonPanel.SaveXML(ref doc, ref formElement);
        }

        public void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
                return;

            m_TimeSeriesButtonPanel.LoadXML(formElement);
        }
    }
}
