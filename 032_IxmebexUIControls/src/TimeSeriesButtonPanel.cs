/*
 * Keeps a column of per-Y-axis button groups in step with the active graph, and lets the user add
 * the job tree's selected observation to that graph or remove channels from it. PopulateButtons
 * rebuilds one TimeSeriesButtonGroup per Y axis whenever a graph is added, removed or selected,
 * and those graph paths then re-run the enable check so the new add buttons match the tree
 * selection. CanAddTimeSeriesChannel is the gate for both add handlers and for the enable state.
 * Removal goes through a popup form whose result arrives in the PopupClosed handler. JobTree and
 * GraphContainerWithSlider must be set before these calls, since the handlers dereference them
 * directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Iocomp.Classes;
using Iocomp.Instrumentation.WF45.Plot;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class TimeSeriesButtonPanel : UserControl
    {
        private const int ButtonWidth = 80;
        private const int ButtonHeight = 42;

        [Browsable(false)]
        public JobTreeView JobTree { get; set; }

        [Browsable(false)]
        public GraphContainerWithSlider GraphContainerWithSlider { get; set; }

        /// <summary>
        /// Holds the proxy passed to Subscribe; it is null until then.
        /// </summary>
        private IUISubscriptionProxy m_IUISubscriptionProxy = null;

        /// <summary>
        /// Shows the remove-channel form as a popup and reports its close or cancel through the two
        /// events wired in the constructor.
        /// </summary>
        PopupWindowHelper m_PopupHelper;

        public TimeSeriesButtonPanel()
        {
            InitializeComponent();

            // Starts disabled until a tree selection passes CanAddTimeSeriesChannel.
            m_AddToNewYAxisButton.Enabled = false;

            m_PopupHelper = new PopupWindowHelper();
            m_PopupHelper.PopupClosed += new PopupClosedEventHandler(m_PopupHelper_PopupClosed);
            m_PopupHelper.PopupCancel += new PopupCancelEventHandler(m_PopupHelper_PopupCancel);
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_IUISubscriptionProxy = iSP;
        }

        public void UnSubscribe()
        {
        }

        public void OnGraphAdded(DataObjectUID graphUID)
        {
            // Rebuild first so that the enable pass below also reaches the add buttons of the
            // newly created groups.
            PopulateButtons();

            JobTreeNode node = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(node);
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
            PopulateButtons();

            JobTreeNode node = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(node);
        }

        public void OnGraphSelected(DataObjectUID graphUID)
        {
            PopulateButtons();

            JobTreeNode node = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(node);
        }

        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {            
        }

        public void LoadXML(XmlElement formElement)
        {
            // A null element leaves the current buttons untouched.
            if (formElement == null)
                return;

            PopulateButtons();
        }
        
        /// <summary>
        /// This enables the Lifetime of the control from the remoting.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void TimeSeriesButtonPanel_Load(object sender, EventArgs e)
        {
            // The tree subscription is made at load rather than in the constructor because the
            // owner assigns JobTree after construction; if it is still null at load, no selection
            // updates arrive.
            if (JobTree != null)
                JobTree.NodeSelectedEvent += new JobTreeView.NodeChangedHandler(JobTree_NodeSelectedEventHandler);
        }

        /// <summary>
        /// Enables or disables every add button from the current tree selection and active graph;
        /// the node argument is not consulted, because the tree is read again.
        /// </summary>
        void JobTree_NodeSelectedEventHandler(JobTreeNode node)
        {
            Graph graph;
            ObservationUIDNode obsNode;

            if (CanAddTimeSeriesChannel(out graph, out obsNode))
            {
                SetAddToButtonStates(true);
            }
            else
            {
                SetAddToButtonStates(false);
            }
        }

        /// <summary>
        /// Runs the same enable pass as the tree handler; the reference frame uid argument is not
        /// used.
        /// </summary>
        void m_FrameOfReferenceCombo_Click(ReferenceFrameUID uid)
        {
            Graph graph;
            ObservationUIDNode obsNode;

            if (CanAddTimeSeriesChannel(out graph, out obsNode))
            {
                SetAddToButtonStates(true);
            }
            else
            {
                SetAddToButtonStates(false);
            }
        }

        /// <summary>
        /// Adds the selected observation as a channel on a new stacking Y axis, then rebuilds the
        /// groups so the new axis gets its own buttons.
        /// </summary>
        private void AddToNewYAxisButton_Click(object sender, EventArgs e)
        {
            Graph graph;
            ObservationUIDNode obsNode;

            if (CanAddTimeSeriesChannel(out graph, out obsNode))
            {
                ReferenceFrameUID referenceFrameUID = null;
                if (obsNode.ObservationType == EObservationType.DepthObservation || obsNode.ObservationType == EObservationType.CommsQualityObservation)
                    referenceFrameUID = null;

                // The subscription source is built from the tree node's source, type and subtype,
                // with no reference frame.
                var observationSubscriptionSource = new ObservationSubscriptionSource(obsNode.SourceUID,
                                                                                      obsNode.ObservationType,
                                                                                      obsNode.ObservationSubType, referenceFrameUID);
                graph.AddTimeChannelToNewStackingYAxis(observationSubscriptionSource);

                PopulateButtons();
            }
        }

        /// <summary>
        /// Adds the selected observation to the Y axis of the group whose add button was clicked.
        /// </summary>
        private void AddChannelButton_Click(object sender, EventArgs e)
        {
            Graph graph;
            ObservationUIDNode obsNode;

            if (CanAddTimeSeriesChannel(out graph, out obsNode))
            {
                ReferenceFrameUID referenceFrameUID = null;
                if (obsNode.ObservationType == EObservationType.DepthObservation)
                    referenceFrameUID = null;

                var observationSubscriptionSource = new ObservationSubscriptionSource(obsNode.SourceUID,
                                                                                      obsNode.ObservationType,
                                                                                      obsNode.ObservationSubType, referenceFrameUID);
                // The sender's Tag is the owning group, set in that group's constructor, and it
                // supplies the target axis name.
                var button = (sender as SimpleButton);
                var buttonPanel = button.Tag as TimeSeriesButtonGroup;
                graph.AddTimeChannelToExistingYAxis(observationSubscriptionSource, buttonPanel.YAxisName);
            }
        }

        /// <summary>
        /// Opens the remove form as a popup for the clicked group's axis; if there is no active
        /// graph, no popup appears.
        /// </summary>
        private void RemoveChannelButton_Click(object sender, EventArgs e)
        {
            Graph graph = GraphContainerWithSlider.ActiveGraph;
            if (graph == null)
                return;

            TimeSeriesButtonGroup btnpanel = (sender as SimpleButton).Tag as TimeSeriesButtonGroup;

            RemoveChannelForm rForm = new RemoveChannelForm();

            Size popSize = rForm.ClientSize;

            // Screen position just below the button: its top-left corner in screen coordinates,
            // moved down by its height.
            Point pos = btnpanel.RemoveChannelButton.PointToScreen(new Point(0, 0));
            pos.Y += btnpanel.RemoveChannelButton.Height;

            // Keeps the below-button position if the popup plus a 10-pixel margin fits inside the
            // working area of the screen holding that point; otherwise moves it above the button.
            // Example: button top 900, height 40, popup 200 high, working bottom 1040; 940 + 200 +
            // 10 = 1150 exceeds 1040, so Y becomes 940 - 40 - 200 = 700 and the popup ends at the
            // button's top. If no screen contains the point, it stays below.
            foreach (Screen screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains(pos))
                {
                    if ((pos.Y + popSize.Height + 10) <= screen.WorkingArea.Bottom)
                        break;

                    pos.Y -= btnpanel.RemoveChannelButton.Height;
                    pos.Y -= popSize.Height;
                    break;
                }
            }
            rForm.YAxisName = btnpanel.YAxisName;
            // The form receives the axis name and that axis's current observations to list.
            rForm.GraphObservationsForThisYAxis = graph.GetGraphObservationsForYAxis(btnpanel.YAxisName);

            m_PopupHelper.ShowPopup(this, rForm, pos);
        }

        /// <summary>
        /// Applies the choice made in the remove form. A GraphObservation removes that one channel,
        /// and the groups are rebuilt only when RemoveChannel reports success. A string is passed
        /// to RemoveAllChannels and the groups are always rebuilt. No selection does nothing.
        /// </summary>
        void m_PopupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
        {
            Graph graph = GraphContainerWithSlider.ActiveGraph;
            if (graph == null)
                return;

            RemoveChannelForm rForm = e.Popup as RemoveChannelForm;
            if (rForm.SelectedItem != null)
            {
                if (rForm.SelectedItem is GraphObservation)
                {
                    if (graph.RemoveChannel(rForm.SelectedItem as GraphObservation))
                    {
                        PopulateButtons();
                    }
                }
                else if (rForm.SelectedItem is string)
                {
                    graph.RemoveAllChannels(rForm.SelectedItem as string);
                    PopulateButtons();
                }
            }
        }

        void m_PopupHelper_PopupCancel(object sender, PopupCancelEventArgs e)
        {
        }

        /// <summary>
        /// Enables or disables the new-axis button and every group's add button together; remove
        /// buttons keep their state. The loop casts each child, so the distribute panel must hold
        /// only TimeSeriesButtonGroup controls, which PopulateButtons ensures.
        /// </summary>
        private void SetAddToButtonStates(bool state)
        {
            m_AddToNewYAxisButton.Enabled = state;

            foreach (TimeSeriesButtonGroup tsbgrp in m_DistributePanel.Controls)
            {
                tsbgrp.AddChannelButton.Enabled = state;
            }
        }

        /// <summary>
        /// Checks, in order, for an active graph, that the graph is a time series, that a tree node
        /// is selected, that the node wraps an ObservationUIDNode, and that its type is neither
        /// comms quality nor depth; the first failed check returns false.
        /// </summary>
        private bool CanAddTimeSeriesChannel(out Graph activeGraph, out ObservationUIDNode obsUIDNode)
        {
            // Both outputs are cleared first so they are assigned on every return; activeGraph can
            // still be non-null when the result is false, for example for a graph that is not a
            // time series.
            activeGraph = null;
            obsUIDNode = null;

            activeGraph = GraphContainerWithSlider.ActiveGraph;
            if (activeGraph == null)
                return false;

            if (!activeGraph.IsTimeSeries)
                return false;

            JobTreeNode selectedNode = JobTree.SelectedJobTreeNode;
            if (selectedNode == null)
                return false;

            obsUIDNode = selectedNode.BaseUIDNode as ObservationUIDNode;

            if (obsUIDNode == null)
                return false;

            if (obsUIDNode.ObservationType == EObservationType.CommsQualityObservation || obsUIDNode.ObservationType == EObservationType.DepthObservation)
                return false;

            return true;
        }

        /// <summary>
        /// Clears the panel and adds one group per Y axis of the active graph, in YAxes order, each
        /// named after its axis; with no active graph the panel stays empty. Because the panel
        /// flows bottom-up, the first axis ends up lowest.
        /// </summary>
        private void PopulateButtons()
        {
            m_DistributePanel.Controls.Clear();

            Graph activeGraph = GraphContainerWithSlider.ActiveGraph;

            if (activeGraph != null)
            {
                foreach (PlotYAxis yAxis in activeGraph.YAxes)
                {
                    TimeSeriesButtonGroup buttonGroup = new TimeSeriesButtonGroup();
                    buttonGroup.YAxisName = yAxis.Name;
                    // Every group's buttons share these two handlers, which tell the groups apart
                    // through the button Tag.
                    buttonGroup.AddChannelButton.Click += new SimpleButton.SimpleButtonDelegate(AddChannelButton_Click);
                    buttonGroup.RemoveChannelButton.Click += new SimpleButton.SimpleButtonDelegate(RemoveChannelButton_Click);
                    m_DistributePanel.Controls.Add(buttonGroup);
                }
            }
        }
    }
}
