/*
 * Shows a job's UID tree in a WinForms TreeView and lets the user add or delete reference frames
 * and devices from per-node context menus. Subscribe installs the image list, registers with an
 * IUISubscriptionProxy for tree-changed and job-state notifications, and then syncs with the
 * current job state. Both notifications reach ReBuildTreeView on the UI thread. It merges incoming
 * subtrees into m_JobUIDTree and rebuilds the view only when the view's top level no longer
 * matches. Menu handlers read the node selected by the mouse-down handler and send create or
 * delete requests to the proxy; they do not edit the view. Selection changes go out through
 * NodeSelectedEvent, and expand or collapse state is written back to the UID nodes so that
 * rebuilds restore it.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmebex.Helpers;

using Ixmebex.UID;

namespace Ixmebex.UIControls
{
	/// <summary>
	/// A user control that wraps the designer-created m_TreeView. Public members either route to
	/// that inner tree view or to the subscription proxy handed over in Subscribe.
	/// </summary>
	public class JobTreeView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Handlers receive the selected JobTreeNode, or null when the selection is cleared or is
		/// not a JobTreeNode.
		/// </summary>
		public delegate void NodeChangedHandler(JobTreeNode node);
		/// <summary>
		/// Raised from m_TreeView_AfterSelect through OnNodeSelected, so programmatic selection by
		/// SetSelectedNode or ReBuildTreeView fires it too.
		/// </summary>
		public event NodeChangedHandler NodeSelectedEvent;

        #region Member variables
        /// <summary>
        /// Set by Subscribe and used by every add and delete menu handler; it stays null until
        /// Subscribe is called with a non-null proxy.
        /// </summary>
        private IUISubscriptionProxy m_IUISubscriptionProxy = null;
        /// <summary>
        /// Gates JobUIDTreeChangedHandler: tree updates that arrive while this is false are
        /// ignored, and the next load rebuilds from the proxy's full tree instead.
        /// </summary>
        private bool m_bJobLoaded = false;
        /// <summary>
        /// The first non-empty tree passed to ReBuildTreeView becomes this field. Later trees are
        /// merged into it with MergeSubTree, and it is not replaced anywhere in this class.
        /// IsTODPresent, IsPANPresent, IsLastSurfaceVessel and the image lookup for observation
        /// nodes all query it.
        /// </summary>
        private BaseUIDTree m_JobUIDTree = null;
        #endregion

        #region Public properties
        /// <summary>
        /// The font is routed to the inner tree view, so setting Font on this control changes the
        /// node text rather than the UserControl's own base font.
        /// </summary>
        public override Font Font
        {
            get { return m_TreeView.Font; }
            set { m_TreeView.Font = value; }
        }

        /// <summary>
        /// Read in CreateTreeViewNode each time a node is built. Changing it affects only nodes
        /// created by the next rebuild, not the nodes already shown.
        /// </summary>
        private bool m_bShowJobEditingContextMenu = true;
        public bool ShowJobEditingContextMenu
        {
            get { return m_bShowJobEditingContextMenu; }
            set { m_bShowJobEditingContextMenu = value; }
        }

        /// <summary>
        /// Read in AddNodesToTree during a rebuild, so toggling it takes effect at the next rebuild
        /// that actually recreates the nodes.
        /// </summary>
        private bool m_bShowObservationNodes = true;
        public bool ShowObservationNodes
        {
            get { return m_bShowObservationNodes; }
            set { m_bShowObservationNodes = value; }
        }

        /// <summary>
        /// Used only by SetTreeViewImageList, which runs inside Subscribe, so this must be set
        /// before Subscribe for it to change the icon size.
        /// </summary>
        ImageProvider.ImageSize m_ImageSize = ImageProvider.ImageSize.Medium;
        public ImageProvider.ImageSize ImageSize
        {
            get { return m_ImageSize; }
            set { m_ImageSize = value; }
        }

        public bool HideSelection
        {
            get { return m_TreeView.HideSelection; }
            set { m_TreeView.HideSelection = value; }
        }

        /// <summary>
        /// Exposes the inner tree view's list. SetTreeViewImageList replaces that list, so callers
        /// should read this again after Subscribe.
        /// </summary>
        [Browsable(false)]
        public ImageList ImageList
        {
            get { return m_TreeView.ImageList; }
        }

        /// <summary>
        /// Null when nothing is selected or when the selected node is a plain TreeNode rather than
        /// a JobTreeNode.
        /// </summary>
        [Browsable(false)]
        public JobTreeNode SelectedJobTreeNode
        {
            get
            {
                JobTreeNode selectedNode = null;
                if (m_TreeView.SelectedNode != null)
                {
                    if (m_TreeView.SelectedNode is JobTreeNode)
                    {
                        selectedNode = m_TreeView.SelectedNode as JobTreeNode;
                    }
                }
                return selectedNode;
            }
        }
        #endregion

        #region Constructor/Destructor
        /// <summary>
        /// MouseDown and AfterSelect are hooked here. AfterExpand and AfterCollapse are hooked
        /// inside InitializeComponent, so all four handlers are live once construction finishes.
        /// </summary>
        public JobTreeView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            m_TreeView.MouseDown += new MouseEventHandler(m_TreeView_MouseDown);
            m_TreeView.AfterSelect += new TreeViewEventHandler(m_TreeView_AfterSelect);
        }

        /// <summary>
        /// Returning null from InitializeLifetimeService gives a remoting reference to this object
        /// no lease expiry.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion

        #region Node Selection
        /// <summary>
        /// Turns every selection change into a NodeSelectedEvent call. The early return keeps a
        /// JobTreeNode selection from also sending the trailing null.
        /// </summary>
        private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_TreeView.SelectedNode != null)
            {
                if (m_TreeView.SelectedNode is JobTreeNode)
                {
                    JobTreeNode jobTreeNode = m_TreeView.SelectedNode as JobTreeNode;
                    OnNodeSelected(jobTreeNode);
                    return;
                }
            }
            OnNodeSelected(null);
        }

        /// <summary>
        /// Selects whatever node is under the pointer on any mouse button. A right-click therefore
        /// makes the clicked node the selection that the context-menu handlers then read through
        /// GetSelectedNode. A click on empty space leaves the selection unchanged.
        /// </summary>
        private void m_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode selectedNode = m_TreeView.GetNodeAt(e.Location);
            if (selectedNode != null)
            {
                m_TreeView.SelectedNode = selectedNode;
            }
        }
        #endregion

        #region Node Expansion handling
        /// <summary>
        /// Copies the expanded state back into the UID node so that NodeShouldBeExpanded restores
        /// it after the tree is rebuilt. The cast expects every node in the view to be a
        /// JobTreeNode.
        /// </summary>
        private void m_TreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            JobTreeNode node = e.Node as JobTreeNode;
            node.BaseUIDNode.Expanded = true;
        }

        /// <summary>
        /// Mirror of m_TreeView_AfterExpand; it clears the stored flag so a rebuild leaves this
        /// node collapsed, unless it is one of the always-expanded root kinds.
        /// </summary>
        private void m_TreeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            JobTreeNode node = e.Node as JobTreeNode;
            node.BaseUIDNode.Expanded = false;
        }
        #endregion

        #region Event Handlers - Preferences IUISubscriptionProxy
        /// <summary>
        /// On a call from another thread, the handler reposts itself with the same sender and tree
        /// through FormHelper.BeginInvoke and returns at once. The reposted call then runs the body
        /// on the control's thread, so ReBuildTreeView never touches m_TreeView off that thread.
        /// </summary>
        public void JobUIDTreeChangedHandler(object sender, BaseUIDTree tree)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler), new object[] { sender, tree });
                return;
            }

            // The incoming tree may be only a subtree; ReBuildTreeView merges it into the stored
            // tree rather than replacing it.
            if (m_bJobLoaded == true)
            {
                ReBuildTreeView(tree);
            }
        }

        /// <summary>
        /// Marshalled the same way as JobUIDTreeChangedHandler. Subscribe also calls it directly to
        /// sync with whatever state the proxy already has.
        /// </summary>
        public void JobStateChangedHandler(object sender, bool bJobLoaded)
        {
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new JobStateChangedDelegate(JobStateChangedHandler), new object[] { sender, bJobLoaded });
                return;
            }

            // The flag is stored before the rebuild. A true value asks the proxy for the complete
            // tree, and that tree then goes through the same merge path as partial updates. A
            // false value only stops later updates and leaves the current nodes on screen.
            m_bJobLoaded = bJobLoaded;
            if (m_bJobLoaded == true && m_IUISubscriptionProxy != null)
            {
                ReBuildTreeView(m_IUISubscriptionProxy.GetJobUIDTree());
            }
        }
        #endregion

        #region Add Menu
        /// <summary>
        /// Top-level creation: the null parent asks the proxy for a new frame of the given type
        /// that is not placed under the selected node. The view does not change here; it updates
        /// only when the proxy raises the tree-changed notification. Failures are logged by
        /// WindowsEvent.Log and not rethrown.
        /// </summary>
        private void addRigMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(RigReferenceFrameUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addROVMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
              	m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(ROVReferenceFrameUID));
            }
           catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addShipMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
				m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(ShipReferenceFrameUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addStructureMenuItem_Click(object sender, EventArgs e)
        {
			try
			{
				m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(StructureReferenceFrameUID));
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
        }

        /// <summary>
        /// Reached from the mobile-objects menu, so the beacon is created with a null parent. The
        /// vessel menu's Add Beacon instead goes to addBeaconToVesselMenuItem_Click, which passes
        /// the selected frame.
        /// </summary>
        private void addMobileBeaconMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                m_IUISubscriptionProxy.CreateReferenceFrame(null, typeof(BeaconDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Routed through DeleteSelectedVehicle rather than DeleteSelectedVehicleDevice so that the
        /// last-surface-vessel check applies.
        /// </summary>
        private void deleteVesselMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicle();
        }

        private void addBeaconToVesselMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The selected node becomes the parent of the new device; the as cast yields null
                // if the selected UID is not a ReferenceFrameUID. The remaining vessel-menu add
                // handlers follow the same pattern with a different device type.
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(BeaconDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addPositionerMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(PositionDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addHeadingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(HeadingDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addPitchRollMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(PitchRollDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addTransceiverMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(TransceiverDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addControllerMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(NavControllerDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void addTODMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Only one TOD device is allowed in the merged job tree. A second request shows a
                // modal message and returns before the proxy is called.
                if (IsTODPresent() == true)
                {
                    MessageForm.ShowDialog("You can not add another TOD instrument to the system.", MessageBoxButtons.OK, false,
                                            FormStartPosition.CenterScreen, new Point(), new Size());

                    return;
                }

                ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

                m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(TODDeviceUID));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

		private void addPANToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The same one-per-tree rule as the TOD handler, applied to PAN devices through
				// IsPANPresent.
				if (IsPANPresent() == true)
				{
					MessageForm.ShowDialog("You can not add another PAN instrument to the system.", MessageBoxButtons.OK, false,
						FormStartPosition.CenterScreen, new Point(), new Size());

					return;
				}

				ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;

				m_IUISubscriptionProxy.CreateReferenceFrame(selectedVesselRF, typeof(PANDeviceUID));
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}
		#endregion

		#region Delete Menu
		/// <summary>
		/// Every per-device Delete item below shares DeleteSelectedVehicleDevice, which deletes the
		/// selected frame without the surface-vessel check.
		/// </summary>
		private void deleteBeaconMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deleteHeadingMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deleteNavControllerMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deletePitchRollMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deletePositionerMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deleteTransceiverMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

        private void deleteTODMenuItem_Click(object sender, EventArgs e)
        {
            DeleteSelectedVehicleDevice();
        }

		private void deletePANMenuItem_Click(object sender, EventArgs e)
		{
			DeleteSelectedVehicleDevice();
        }
        #endregion

        #region Event raisers
        /// <summary>
        /// Checks for subscribers first because invoking an event with no handlers would
        /// dereference null.
        /// </summary>
        private void OnNodeSelected(JobTreeNode node)
        {
            if (NodeSelectedEvent != null)
            {
                NodeSelectedEvent(node);
            }
        }
        #endregion

        #region TreeView Updating - Notify Subscriptions
        /// <summary>
        /// The image list is built even when iSP is null. In that case nothing is subscribed and no
        /// tree is loaded. With a proxy, both notifications are registered before the immediate
        /// JobStateChangedHandler call. A loaded job is therefore drawn straight away, and later
        /// changes are not missed.
        /// </summary>
        public void Subscribe(IUISubscriptionProxy iSP)
        {
            SetTreeViewImageList();

            m_IUISubscriptionProxy = iSP;
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.SubscribeTo_JobUIDTreeChanged(new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler));
            }

            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.SubscribeTo_JobStateChanged(new JobStateChangedDelegate(JobStateChangedHandler));
				// Passes the proxy's current state through the normal handler, so a job that is
				// already loaded is rebuilt immediately from GetJobUIDTree.
				JobStateChangedHandler(this, m_IUISubscriptionProxy.IsJobLoaded());
			}
		}

        /// <summary>
        /// Passes fresh delegate instances that wrap the same handlers; .NET delegates with the
        /// same target and method compare equal to the ones given in Subscribe. The proxy reference
        /// itself is kept.
        /// </summary>
        public void UnSubscribe()
        {
            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.UnSubscribeTo_JobUIDTreeChanged(new JobUIDTreeChangedDelegate(JobUIDTreeChangedHandler));
            }

            if (m_IUISubscriptionProxy != null)
            {
                m_IUISubscriptionProxy.UnSubscribeTo_JobStateChanged(new JobStateChangedDelegate(JobStateChangedHandler));
            }
        }
        #endregion

        #region Handle MarkerUID Node Selection
        /// <summary>
        /// Recolours every node in the view. Nodes whose image index is at or above JobImageCount
        /// are skipped, which keeps cloaked nodes in the gray that GetImageAndColour gave them.
        /// </summary>
        public void SetTreeNodeTextColors(Color textColor)
        {
            SetTreeNodeTextColors(m_TreeView.Nodes, textColor);
        }
        #endregion

        #region Handle World Node Selection
        /// <summary>
        /// Looks the UID up across the whole view. When it is not found, the selection becomes
        /// null, and AfterSelect then reports null to NodeSelectedEvent.
        /// </summary>
        public void SetSelectedNode(BaseUID rfUID)
        {
            JobTreeNode node = FindTreeViewNodeByUID(rfUID);
            m_TreeView.SelectedNode = node;
        }
        #endregion

        #region Handle Building the TreeView
        /// <summary>
        /// Returns the UID behind the selected JobTreeNode, or null when nothing suitable is
        /// selected. Every add and delete handler uses it to find its target.
        /// </summary>
        public BaseUID GetSelectedNode()
        {
            BaseUID selectedUID = null;
            JobTreeNode selectedTreeNode = m_TreeView.SelectedNode as JobTreeNode;
            if (selectedTreeNode != null && selectedTreeNode.BaseUIDNode.TreeNodeUID != null)
            {
                selectedUID = selectedTreeNode.BaseUIDNode.TreeNodeUID;
            }

            return selectedUID;
        }

        /// <summary>
        /// Returns without change for a null tree or root. The selected UID is captured first
        /// because Nodes.Clear discards the JobTreeNodes, so the selection can only be restored by
        /// UID afterwards. Top-level children are added here without the ShowObservationNodes
        /// filter, which applies from the second level down in AddNodesToTree.
        /// </summary>
        private void ReBuildTreeView(BaseUIDTree subTree)
        {
            if (subTree == null || subTree.Root == null)
            {
                return;
            }

            //  Remember the selected node
            BaseUID selectedNodeUID = null;
            if (m_TreeView.SelectedNode != null)
            {
                JobTreeNode selectedJobTreeNode = m_TreeView.SelectedNode as JobTreeNode;
                if (selectedJobTreeNode != null)
                {
                    selectedNodeUID = selectedJobTreeNode.BaseUIDNode.TreeNodeUID;
                }
            }

            // The comparison below runs against the merged tree, not the incoming subtree. A merge
            // that changes nothing leaves the view, and its selection and scroll state, untouched.
            if (m_JobUIDTree == null)
            {
                m_JobUIDTree = subTree;
            }
            else
            {
                m_JobUIDTree.MergeSubTree(subTree);
            }

            if (IsTreeViewSameAsJobUIDTree() == false)
            {
                //  Create the tree view
                m_TreeView.BeginUpdate();
                m_TreeView.Nodes.Clear();
                foreach (BaseUIDNode childNode in m_JobUIDTree.Root.ChildUIDNodes)
                {
                    JobTreeNode treeViewChildNode = CreateTreeViewNode(childNode);
                    m_TreeView.Nodes.Add(treeViewChildNode);
                    AddNodesToTree(treeViewChildNode, childNode.ChildUIDNodes);
                    if (NodeShouldBeExpanded(childNode) == true)
                    {
                        treeViewChildNode.Expand();
                    }
                }
                m_TreeView.EndUpdate();

                //  Reselect if we can
                if (selectedNodeUID != null)
                {
                    JobTreeNode node = FindTreeViewNodeByUID(selectedNodeUID);
                    m_TreeView.SelectedNode = node;
                }
                else
                {
                    m_TreeView.SelectedNode = null;
                }
            }
        }

        /// <summary>
        /// Compares only the top-level lists, by count and then pairwise by index with
        /// CompletelyEquals; any depth beyond that depends on CompletelyEquals. For example, 3 view
        /// nodes against 4 UID children gives false at once, without calling CompletelyEquals.
        /// </summary>
        private bool IsTreeViewSameAsJobUIDTree()
        {
            bool bSame = true;

            int treeViewNodeCount = m_TreeView.Nodes.Count;
            int jobUIDNodeCount = m_JobUIDTree.Root.ChildUIDNodes.Count;
            if (treeViewNodeCount == jobUIDNodeCount)
            {
                for (int index = 0; index < treeViewNodeCount; index++)
                {
                    JobTreeNode treeViewChildNode = m_TreeView.Nodes[index] as JobTreeNode;
                    BaseUIDNode uidChildNode = m_JobUIDTree.Root.ChildUIDNodes[index];
                    if (treeViewChildNode.CompletelyEquals(uidChildNode) == false)
                    {
                        bSame = false;
                        break;
                    }
                }
            }
            else
            {
                bSame = false;
            }

            return bSame;
        }

        /// <summary>
        /// Builds depth-first: each child is added, then its own children are added recursively,
        /// then expansion is applied. A skipped observation node drops its whole subtree. A null
        /// parent ends that branch.
        /// </summary>
        private void AddNodesToTree(TreeNode parentTreeViewNode, List<BaseUIDNode> childUIDNodes)
        {
            if (parentTreeViewNode == null)
            {
                return;
            }

            foreach (BaseUIDNode childUIDNode in childUIDNodes)
            {
                if (m_bShowObservationNodes == false && (childUIDNode is ObservationGroupUIDNode || childUIDNode is ObservationUIDNode))
                {
                    continue;
                }

                JobTreeNode childTreeViewNode = CreateTreeViewNode(childUIDNode);
                parentTreeViewNode.Nodes.Add(childTreeViewNode);
                AddNodesToTree(childTreeViewNode, childUIDNode.ChildUIDNodes);
                if(NodeShouldBeExpanded(childUIDNode) == true)
                {
                    childTreeViewNode.Expand();
                }
            }
        }

        /// <summary>
        /// The root, tracker-root, arrays-root and mobiles-root kinds are always expanded whatever
        /// their stored flag says; other nodes follow the Expanded value that the expand and
        /// collapse handlers keep.
        /// </summary>
        private bool NodeShouldBeExpanded(BaseUIDNode parent)
        {
            bool bResult = parent.Expanded;
            if (parent != null)
            {
                if (parent is RootUIDNode || parent is TrackerRootUIDNode 
                    || parent is ArraysRootUIDNode || parent is MobilesRootUIDNode)
                {
                    bResult = true;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Normal and selected image indices are set to the same value, so a node's icon does not
        /// change when it is selected. The context menu is attached per node here, so a node keeps
        /// the menu it was built with until the next rebuild.
        /// </summary>
        private JobTreeNode CreateTreeViewNode(BaseUIDNode uidNode)
        {
            JobTreeNode jobTreeNode = new JobTreeNode();
            jobTreeNode.BaseUIDNode = uidNode;
            jobTreeNode.Label = uidNode.Name;
            Color foreColor = m_TreeView.ForeColor;
            int nSelectedandNormalImageIndex = 0;
            GetImageAndColour(uidNode, out nSelectedandNormalImageIndex, out foreColor);
            jobTreeNode.ForeColor = foreColor;
            jobTreeNode.ImageIndex = jobTreeNode.SelectedImageIndex = nSelectedandNormalImageIndex;
            if (m_bShowJobEditingContextMenu == true)
            {
                jobTreeNode.ContextMenuStrip = GetJobEditingContextMenu(uidNode);
            }

            return jobTreeNode;
        }

        private JobTreeNode FindTreeViewNodeByUID(BaseUID uidToFind)
        {
            return FindTreeViewNodeByUID(m_TreeView.Nodes, uidToFind);
        }

        /// <summary>
        /// Preorder depth-first search comparing TreeNodeUID with the == operator; the first match
        /// wins. The foreach casts every node to JobTreeNode, so a plain TreeNode anywhere in the
        /// view would throw InvalidCastException.
        /// </summary>
        private JobTreeNode FindTreeViewNodeByUID(TreeNodeCollection treeNodes, BaseUID uidToFind)
        {
            JobTreeNode foundNode = null;
            foreach (JobTreeNode childNode in treeNodes)
            {
                if (childNode.BaseUIDNode.TreeNodeUID == uidToFind)
                {
                    foundNode = childNode;
                    break;
                }
                else
                {
                    JobTreeNode node = FindTreeViewNodeByUID(childNode.Nodes, uidToFind);
                    if (node != null)
                    {
                        foundNode = node;
                        break;
                    }
                }
            }
            return foundNode;
        }

        private void SetTreeNodeTextColors(TreeNodeCollection treeNodes, Color textColor)
        {
            foreach (TreeNode childNode in treeNodes)
            {
                //  Do not set those images we use coloured data traces on
                if (childNode.ImageIndex < ImageProvider.JobImageCount)
                {
                    childNode.ForeColor = textColor;
                }

                SetTreeNodeTextColors(childNode.Nodes, textColor);
            }
        }

        /// <summary>
        /// Queries the merged m_JobUIDTree rather than the visible nodes, so hidden observation
        /// branches do not affect the result.
        /// </summary>
        private bool IsTODPresent()
        {
            List<BaseUIDNode> foundNodes = m_JobUIDTree.FindNodesByTreeUIDType(typeof(TODDeviceUID));
            if (foundNodes.Count > 0)
            {
                return true;
            }

            return false;
        }

        private bool IsPANPresent()
        {
            List<BaseUIDNode> foundNodes = m_JobUIDTree.FindNodesByTreeUIDType(typeof(PANDeviceUID));
            if (foundNodes.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rig and ship frames are counted together as surface vessels. Deleting a rig with 1 rig
        /// and 0 ships gives 1 + 0 = 1, so it returns true and the delete is refused. With 1 rig
        /// and 1 ship the total is 2 and deletion proceeds. Any other frame type returns false.
        /// </summary>
        private bool IsLastSurfaceVessel(ReferenceFrameUID surfaceVesselUID)
        {
            List<BaseUIDNode> foundNodes = m_JobUIDTree.FindNodesByTreeUIDType(typeof(RigReferenceFrameUID));
            List<BaseUIDNode> foundShipNodes = m_JobUIDTree.FindNodesByTreeUIDType(typeof(ShipReferenceFrameUID));

            if (surfaceVesselUID is RigReferenceFrameUID)
            {
                if(foundNodes.Count + foundShipNodes.Count == 1)
                {
                    return true;
                }
            }
            else if (surfaceVesselUID is ShipReferenceFrameUID)
            {
                if (foundNodes.Count + foundShipNodes.Count == 1)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Handle Deletion of VehicleDevices
        /// <summary>
        /// Only rig and ship deletions can be blocked; ROV and structure frames reach the proxy
        /// directly. A selection that is not a ReferenceFrameUID does nothing.
        /// </summary>
        private void DeleteSelectedVehicle()
        {
            ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;
            if (selectedVesselRF != null)
            {
                if (IsLastSurfaceVessel(selectedVesselRF) == true)
                {
                    MessageForm.ShowDialog("The system must contain at least one surface vessel.", MessageBoxButtons.OK, false,
                                            FormStartPosition.CenterScreen, new Point(), new Size()); ;
                    return;
                }

                m_IUISubscriptionProxy.DeleteReferenceFrame(selectedVesselRF);
            }
        }

        /// <summary>
        /// No vessel rule applies here. The selected frame, a device in every menu that routes
        /// here, is passed straight to the proxy.
        /// </summary>
        private void DeleteSelectedVehicleDevice()
        {
            ReferenceFrameUID selectedVesselRF = GetSelectedNode() as ReferenceFrameUID;
            if (selectedVesselRF != null)
            {
                m_IUISubscriptionProxy.DeleteReferenceFrame(selectedVesselRF);
            }
        }
        #endregion

        #region Create ContextMenu depending on UIDNode
        /// <summary>
        /// Context menu strips are shared: every node of a kind references the same instance, and
        /// the handlers find their target through the selection, not through the menu. Rig, ship,
        /// ROV and structure frames share the vessel menu. World frames, tracker roots, observation
        /// nodes and any unmatched type get null, so no menu appears.
        /// </summary>
        private ContextMenuStrip GetJobEditingContextMenu(BaseUIDNode uidNode)
        {
            ContextMenuStrip contextMenuStrip = null;
            if (uidNode == null)
            {
                return contextMenuStrip;
            }

            if (uidNode is MobilesRootUIDNode)
            {
                contextMenuStrip = m_MobileObjectsContextMenu;
            }
            else if (uidNode is ArraysRootUIDNode)
            {
                contextMenuStrip = m_ArraysContextMenu;
            }
			else if (uidNode is TrackerRootUIDNode)
			{
				contextMenuStrip = null;
			}
			else if (uidNode is ReferenceFrameUIDNode)
            {
                ReferenceFrameUID rfUID = uidNode.TreeNodeUID as ReferenceFrameUID;
                if (rfUID is WorldReferenceFrameUID)
                {
                    contextMenuStrip = null;
                }
                else if (rfUID is ArrayReferenceFrameUID)
                {
                    contextMenuStrip = m_ArrayContextMenu;
                }
                else if (rfUID is RigReferenceFrameUID)
                {
                    contextMenuStrip = m_VesselContextMenu;
                }
                else if (rfUID is ShipReferenceFrameUID)
                {
                    contextMenuStrip = m_VesselContextMenu;
                }
				else if (rfUID is ROVReferenceFrameUID)
				{
					contextMenuStrip = m_VesselContextMenu;
				}
				else if (rfUID is StructureReferenceFrameUID)
				{
					contextMenuStrip = m_VesselContextMenu;
				}
				else if (rfUID is BeaconDeviceUID)
                {
                    contextMenuStrip = m_BeaconContextMenu;
                }
                else if (rfUID is TransceiverDeviceUID)
                {
                    contextMenuStrip = m_TransceiverContextMenu;
                }
                else if (rfUID is PositionDeviceUID)
                {
                    contextMenuStrip = m_PositionerContextMenu;
                }
                else if (rfUID is PitchRollDeviceUID)
                {
                    contextMenuStrip = m_PitchRollContextMenu;
                }
                else if (rfUID is HeadingDeviceUID)
                {
                    contextMenuStrip = m_HeadingContextMenu;
                }
                else if (rfUID is NavControllerDeviceUID)
                {
                    contextMenuStrip = m_NavControllerContextMenu;
                }
                else if (rfUID is TODDeviceUID)
                {
                    contextMenuStrip = m_TODContextMenu;
                }
                else if (rfUID is PANDeviceUID)
                {
                    contextMenuStrip = m_PANContextMenu;
                }
            }
            else if (uidNode is ObservationGroupUIDNode)
            {
                contextMenuStrip = null;
            }
            else if (uidNode is ObservationUIDNode)
            {
                contextMenuStrip = null;
            }

            return contextMenuStrip;
        }
		#endregion

		#region Images and Colours
		/// <summary>
		/// Defaults to image index 0 in the tree's fore colour; the three root kinds return early
		/// and are never drawn as cloaked. For a cloaked node the index is shifted by JobImageCount
		/// and the text turns gray. With an image type worth 3, a cloaked frame gets 3 +
		/// JobImageCount and a cloaked observation group gets 93 + JobImageCount.
		/// </summary>
		private void GetImageAndColour(BaseUIDNode uidNode, out int imageIndex, out Color nodeTextColor)
        {
            nodeTextColor = m_TreeView.ForeColor;
            imageIndex = 0;

            if (uidNode is MobilesRootUIDNode)
            {
                imageIndex = (int)ImageProvider.ImageType.Mobiles;
                return;
            }
            else if (uidNode is ArraysRootUIDNode)
            {
                imageIndex = (int)ImageProvider.ImageType.Arrays;
                return;
            }
			else if (uidNode is TrackerRootUIDNode)
			{
				imageIndex = (int)ImageProvider.ImageType.Tracker;
				return;
			}
			else if (uidNode is ReferenceFrameUIDNode)
            {
                ReferenceFrameUID rfUID = uidNode.TreeNodeUID as ReferenceFrameUID;
                imageIndex = (int)GetImageTypeForReferenceFrameUID(rfUID);
				if (uidNode.Cloaked)
				{
					imageIndex += ImageProvider.JobImageCount;
					nodeTextColor = Color.Gray;
				}
            }
            else if (uidNode is ObservationGroupUIDNode)
            {
                int groupImageOffset = 90; // 2 (for 2D) * 45 (number of standard images) = 90
                // A group's icon comes from the reference frame that owns it, read through
                // ParentTreeNodeUID without a tree lookup.
                ReferenceFrameUID rfUID = uidNode.ParentTreeNodeUID as ReferenceFrameUID;
                imageIndex = groupImageOffset + (int)GetImageTypeForReferenceFrameUID(rfUID);
				if (uidNode.Cloaked)
				{
					imageIndex += ImageProvider.JobImageCount;
					nodeTextColor = Color.Gray;
				}
			}
            else if (uidNode is ObservationUIDNode)
            {
                int groupImageOffset = 90; // 2 (for 2D) * 45 (number of standard images) = 90
                ReferenceFrameUID rfUID = null;
                // An observation may sit under a group or directly under a frame, so the parent is
                // looked up in the merged tree to find the owning frame. Any other parent leaves
                // rfUID null, and GetImageTypeForReferenceFrameUID maps null to Unknown.
                BaseUIDNode parentTreeNode = m_JobUIDTree.FindNodeByTreeUID(uidNode.ParentTreeNodeUID);
                if (parentTreeNode is ObservationGroupUIDNode)
				{
					rfUID = parentTreeNode.ParentTreeNodeUID as ReferenceFrameUID;
				}
				else if (parentTreeNode is ReferenceFrameUIDNode)
				{
					rfUID = parentTreeNode.TreeNodeUID as ReferenceFrameUID;
				}
				else
				{
					rfUID = null;
				}
                imageIndex = groupImageOffset + (int)GetImageTypeForReferenceFrameUID(rfUID);
				if (uidNode.Cloaked)
				{
					imageIndex += ImageProvider.JobImageCount;
					nodeTextColor = Color.Gray;
				}
			}
		}

		/// <summary>
		/// The type tests run in order and the first match wins. A class deriving from one tested
		/// earlier would therefore take the earlier image. Null, and any type not listed, gives
		/// Unknown.
		/// </summary>
		private ImageProvider.ImageType GetImageTypeForReferenceFrameUID(ReferenceFrameUID rfUID)
        {
            ImageProvider.ImageType imageType = ImageProvider.ImageType.Unknown;
            if (rfUID is WorldReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Overall;
            }
            else if (rfUID is ArrayReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Array;
            }
            else if (rfUID is RigReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Rig;
            }
            else if (rfUID is ShipReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.Ship;
            }
            else if (rfUID is ROVReferenceFrameUID)
            {
                imageType = ImageProvider.ImageType.ROV;
            }
			else if (rfUID is StructureReferenceFrameUID)
			{
				imageType = ImageProvider.ImageType.Structure;
			}
			else if (rfUID is BeaconDeviceUID)
            {
                imageType = ImageProvider.ImageType.Beacon;
            }
			else if (rfUID is TransceiverDeviceUID)
			{
				imageType = ImageProvider.ImageType.Transceiver;
			}
			else if (rfUID is PositionDeviceUID)
            {
                imageType = ImageProvider.ImageType.Position;
            }
            else if (rfUID is PitchRollDeviceUID)
            {
                imageType = ImageProvider.ImageType.PitchRoll;
            }
            else if (rfUID is HeadingDeviceUID)
            {
                imageType = ImageProvider.ImageType.Heading;
            }
            else if (rfUID is TODDeviceUID)
            {
                imageType = ImageProvider.ImageType.TOD;
            }
            else if (rfUID is NavControllerDeviceUID)
            {
                imageType = ImageProvider.ImageType.NAV;
            }
            else if (rfUID is PANDeviceUID)
            {
                imageType = ImageProvider.ImageType.PAN;
            }
			else if (rfUID is INSDeviceUID)
			{
				imageType = ImageProvider.ImageType.INS;
			}
			else if (rfUID is DepthDeviceUID)
			{
				imageType = ImageProvider.ImageType.Depth;
			}
			else
            {
                imageType = ImageProvider.ImageType.Unknown;
            }

            return imageType;
        }

        /// <summary>
        /// Creates a new list on every call and copies in the main images at the chosen size with
        /// 32-bit colour. Two composite runs follow, each placing a tiny job icon at the top left
        /// of a data-trace image. The first uses the trace flag false for indices below
        /// JobImageCount, and the second uses true for JobImageCount up to 89. The tiny list must
        /// therefore hold at least 90 images, or the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetTreeViewImageList()
        {
            ImageList mainImageList = ImageProvider.GetJobImageList(m_ImageSize);
            m_TreeView.ImageList = new ImageList();
            m_TreeView.ImageList.Images.Clear();

            m_TreeView.ImageList.ImageSize = mainImageList.ImageSize;
            m_TreeView.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            foreach (Image image in mainImageList.Images)
            {
                m_TreeView.ImageList.Images.Add(image);
            }

			ImageList miniJobImageList = ImageProvider.GetJobImageList(ImageProvider.ImageSize.Tiny);
            for (int index = 0; index < ImageProvider.JobImageCount; index++)
            {
                Image trackedImage = miniJobImageList.Images[index];
                Image newImage = ImageProvider.AddImageBToToTopLeftOfImageA(ImageProvider.GetDataTraceImage(m_ImageSize, false), trackedImage, 0.75f);
                m_TreeView.ImageList.Images.Add(newImage);
            }

            for (int index = ImageProvider.JobImageCount; index < 90; index++)
            {
                Image tracedImage = miniJobImageList.Images[index];
                Image newImage = ImageProvider.AddImageBToToTopLeftOfImageA(ImageProvider.GetDataTraceImage(m_ImageSize, true), tracedImage, 0.75f);
                m_TreeView.ImageList.Images.Add(newImage);
            }

            // Row height follows the icons: 32-pixel images give 36-pixel rows, which matches the
            // designer default.
            m_TreeView.ItemHeight = m_TreeView.ImageList.ImageSize.Height + 4;
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Owns the context menu strips created in InitializeComponent, so disposing it disposes
        /// them too.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Protected, unlike the other designer fields, so derived controls can reach the inner
        /// tree view directly.
        /// </summary>
        protected System.Windows.Forms.TreeView m_TreeView;
        private System.Windows.Forms.ContextMenuStrip m_ArraysContextMenu;
        private System.Windows.Forms.ContextMenuStrip m_NavControllerContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteNavControllerMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_BeaconContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteBeaconMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_TODContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteTODMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_PitchRollContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deletePitchRollMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_VesselContextMenu;
        private System.Windows.Forms.ToolStripMenuItem addNavControllerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addTransceiverMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addPositionerMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addPitchRollMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addHeadingMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addBeaconToVesselMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addTODToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem deleteVesselMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_ArrayContextMenu;
        private System.Windows.Forms.ContextMenuStrip m_TransceiverContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteTransceiverMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_MobileObjectsContextMenu;
        private System.Windows.Forms.ToolStripMenuItem addRigMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addShipMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addROVMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addStructureMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem addMobileBeaconMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_PositionerContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deletePositionerMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_HeadingContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteHeadingMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addPANToolStripMenuItem;
        private System.Windows.Forms.ContextMenuStrip m_PANContextMenu;
        private System.Windows.Forms.ToolStripMenuItem deletePANMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose. The base call then
			// disposes child controls, including m_TreeView.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.m_TreeView = new System.Windows.Forms.TreeView();
            this.m_ArraysContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_NavControllerContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteNavControllerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_BeaconContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TODContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTODMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PitchRollContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePitchRollMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_VesselContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addNavControllerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTransceiverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addPositionerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addPitchRollMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addHeadingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addTODToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addPANToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addBeaconToVesselMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteVesselMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ArrayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_TransceiverContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteTransceiverMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_MobileObjectsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addRigMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addShipMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addROVMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addStructureMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.addMobileBeaconMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PositionerContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePositionerMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HeadingContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteHeadingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PANContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deletePANMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_NavControllerContextMenu.SuspendLayout();
            this.m_BeaconContextMenu.SuspendLayout();
            this.m_TODContextMenu.SuspendLayout();
            this.m_PitchRollContextMenu.SuspendLayout();
            this.m_VesselContextMenu.SuspendLayout();
            this.m_TransceiverContextMenu.SuspendLayout();
            this.m_MobileObjectsContextMenu.SuspendLayout();
            this.m_PositionerContextMenu.SuspendLayout();
            this.m_HeadingContextMenu.SuspendLayout();
            this.m_PANContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TreeView
            // 
            this.m_TreeView.BackColor = System.Drawing.Color.Black;
            this.m_TreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_TreeView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TreeView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TreeView.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TreeView.HideSelection = false;
            this.m_TreeView.ItemHeight = 36;
            this.m_TreeView.LineColor = System.Drawing.Color.SteelBlue;
            this.m_TreeView.Location = new System.Drawing.Point(0, 0);
            this.m_TreeView.Name = "m_TreeView";
            this.m_TreeView.Size = new System.Drawing.Size(320, 358);
            this.m_TreeView.TabIndex = 2;
            this.m_TreeView.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.m_TreeView_AfterCollapse);
            this.m_TreeView.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.m_TreeView_AfterExpand);
            // 
            // m_ArraysContextMenu
            // 
            this.m_ArraysContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ArraysContextMenu.Name = "m_ArraysContextMenu";
            this.m_ArraysContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // m_NavControllerContextMenu
            // 
            this.m_NavControllerContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_NavControllerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteNavControllerMenuItem});
            this.m_NavControllerContextMenu.Name = "m_NSHContextMenu";
            this.m_NavControllerContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deleteNavControllerMenuItem
            // 
            this.deleteNavControllerMenuItem.Name = "deleteNavControllerMenuItem";
            this.deleteNavControllerMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deleteNavControllerMenuItem.Text = "Delete";
            this.deleteNavControllerMenuItem.Click += new System.EventHandler(this.deleteNavControllerMenuItem_Click);
            // 
            // m_BeaconContextMenu
            // 
            this.m_BeaconContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_BeaconContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteBeaconMenuItem});
            this.m_BeaconContextMenu.Name = "m_BeaconContextMenu";
            this.m_BeaconContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deleteBeaconMenuItem
            // 
            this.deleteBeaconMenuItem.Name = "deleteBeaconMenuItem";
            this.deleteBeaconMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deleteBeaconMenuItem.Text = "Delete";
            this.deleteBeaconMenuItem.Click += new System.EventHandler(this.deleteBeaconMenuItem_Click);
            // 
            // m_TODContextMenu
            // 
            this.m_TODContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_TODContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTODMenuItem});
            this.m_TODContextMenu.Name = "m_HeadingContextMenu";
            this.m_TODContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deleteTODMenuItem
            // 
            this.deleteTODMenuItem.Name = "deleteTODMenuItem";
            this.deleteTODMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deleteTODMenuItem.Text = "Delete";
            this.deleteTODMenuItem.Click += new System.EventHandler(this.deleteTODMenuItem_Click);
            // 
            // m_PitchRollContextMenu
            // 
            this.m_PitchRollContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PitchRollContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePitchRollMenuItem});
            this.m_PitchRollContextMenu.Name = "m_PitchRollContextMenu";
            this.m_PitchRollContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deletePitchRollMenuItem
            // 
            this.deletePitchRollMenuItem.Name = "deletePitchRollMenuItem";
            this.deletePitchRollMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deletePitchRollMenuItem.Text = "Delete";
            this.deletePitchRollMenuItem.Click += new System.EventHandler(this.deletePitchRollMenuItem_Click);
            // 
            // m_VesselContextMenu
            // 
            this.m_VesselContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_VesselContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNavControllerMenuItem,
            this.addTransceiverMenuItem,
            this.addPositionerMenuItem,
            this.addPitchRollMenuItem,
            this.addHeadingMenuItem,
            this.addTODToolStripMenuItem,
            this.addPANToolStripMenuItem,
            this.toolStripSeparator1,
            this.addBeaconToVesselMenuItem,
            this.toolStripSeparator4,
            this.deleteVesselMenuItem});
            this.m_VesselContextMenu.Name = "m_VesselContextMenu";
            this.m_VesselContextMenu.Size = new System.Drawing.Size(210, 232);
            // 
            // addNavControllerMenuItem
            // 
            this.addNavControllerMenuItem.Name = "addNavControllerMenuItem";
            this.addNavControllerMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addNavControllerMenuItem.Text = "Add NSH";
            this.addNavControllerMenuItem.Click += new System.EventHandler(this.addControllerMenuItem_Click);
            // 
            // addTransceiverMenuItem
            // 
            this.addTransceiverMenuItem.Name = "addTransceiverMenuItem";
            this.addTransceiverMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addTransceiverMenuItem.Text = "Add Transceiver";
            this.addTransceiverMenuItem.Click += new System.EventHandler(this.addTransceiverMenuItem_Click);
            // 
            // addPositionerMenuItem
            // 
            this.addPositionerMenuItem.Name = "addPositionerMenuItem";
            this.addPositionerMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addPositionerMenuItem.Text = "Add GPS";
            this.addPositionerMenuItem.Click += new System.EventHandler(this.addPositionerMenuItem_Click);
            // 
            // addPitchRollMenuItem
            // 
            this.addPitchRollMenuItem.Name = "addPitchRollMenuItem";
            this.addPitchRollMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addPitchRollMenuItem.Text = "Add Attitude";
            this.addPitchRollMenuItem.Click += new System.EventHandler(this.addPitchRollMenuItem_Click);
            // 
            // addHeadingMenuItem
            // 
            this.addHeadingMenuItem.Name = "addHeadingMenuItem";
            this.addHeadingMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addHeadingMenuItem.Text = "Add Heading";
            this.addHeadingMenuItem.Click += new System.EventHandler(this.addHeadingMenuItem_Click);
            // 
            // addTODToolStripMenuItem
            // 
            this.addTODToolStripMenuItem.Name = "addTODToolStripMenuItem";
            this.addTODToolStripMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addTODToolStripMenuItem.Text = "Add TOD";
            this.addTODToolStripMenuItem.Click += new System.EventHandler(this.addTODMenuItem_Click);
            // 
            // addPANToolStripMenuItem
            // 
            this.addPANToolStripMenuItem.Name = "addPANToolStripMenuItem";
            this.addPANToolStripMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addPANToolStripMenuItem.Text = "Add PAN";
            this.addPANToolStripMenuItem.Click += new System.EventHandler(this.addPANToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(206, 6);
            // 
            // addBeaconToVesselMenuItem
            // 
            this.addBeaconToVesselMenuItem.Name = "addBeaconToVesselMenuItem";
            this.addBeaconToVesselMenuItem.Size = new System.Drawing.Size(209, 24);
            this.addBeaconToVesselMenuItem.Text = "Add Beacon";
            this.addBeaconToVesselMenuItem.Click += new System.EventHandler(this.addBeaconToVesselMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(206, 6);
            // 
            // deleteVesselMenuItem
            // 
            this.deleteVesselMenuItem.Name = "deleteVesselMenuItem";
            this.deleteVesselMenuItem.Size = new System.Drawing.Size(209, 24);
            this.deleteVesselMenuItem.Text = "Delete";
            this.deleteVesselMenuItem.Click += new System.EventHandler(this.deleteVesselMenuItem_Click);
            // 
            // m_ArrayContextMenu
            // 
            this.m_ArrayContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_ArrayContextMenu.Name = "m_ArrayContextMenu";
            this.m_ArrayContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // m_TransceiverContextMenu
            // 
            this.m_TransceiverContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_TransceiverContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteTransceiverMenuItem});
            this.m_TransceiverContextMenu.Name = "m_TransceiverContextMenu";
            this.m_TransceiverContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deleteTransceiverMenuItem
            // 
            this.deleteTransceiverMenuItem.Name = "deleteTransceiverMenuItem";
            this.deleteTransceiverMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deleteTransceiverMenuItem.Text = "Delete";
            this.deleteTransceiverMenuItem.Click += new System.EventHandler(this.deleteTransceiverMenuItem_Click);
            // 
            // m_MobileObjectsContextMenu
            // 
            this.m_MobileObjectsContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_MobileObjectsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addRigMenuItem,
            this.addShipMenuItem,
            this.addROVMenuItem,
            this.addStructureMenuItem,
            this.toolStripMenuItem1,
            this.addMobileBeaconMenuItem});
            this.m_MobileObjectsContextMenu.Name = "m_AddVesselContextMenu";
            this.m_MobileObjectsContextMenu.Size = new System.Drawing.Size(193, 130);
            // 
            // addRigMenuItem
            // 
            this.addRigMenuItem.Name = "addRigMenuItem";
            this.addRigMenuItem.Size = new System.Drawing.Size(192, 24);
            this.addRigMenuItem.Text = "Add Rig";
            this.addRigMenuItem.Click += new System.EventHandler(this.addRigMenuItem_Click);
            // 
            // addShipMenuItem
            // 
            this.addShipMenuItem.Name = "addShipMenuItem";
            this.addShipMenuItem.Size = new System.Drawing.Size(192, 24);
            this.addShipMenuItem.Text = "Add Ship";
            this.addShipMenuItem.Click += new System.EventHandler(this.addShipMenuItem_Click);
            // 
            // addROVMenuItem
            // 
            this.addROVMenuItem.Name = "addROVMenuItem";
            this.addROVMenuItem.Size = new System.Drawing.Size(192, 24);
            this.addROVMenuItem.Text = "Add ROV";
            this.addROVMenuItem.Click += new System.EventHandler(this.addROVMenuItem_Click);
            // 
            // addStructureMenuItem
            // 
            this.addStructureMenuItem.Name = "addStructureMenuItem";
            this.addStructureMenuItem.Size = new System.Drawing.Size(192, 24);
            this.addStructureMenuItem.Text = "Add Structure";
            this.addStructureMenuItem.Click += new System.EventHandler(this.addStructureMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(189, 6);
            // 
            // addMobileBeaconMenuItem
            // 
            this.addMobileBeaconMenuItem.Name = "addMobileBeaconMenuItem";
            this.addMobileBeaconMenuItem.Size = new System.Drawing.Size(192, 24);
            this.addMobileBeaconMenuItem.Text = "Add Beacon";
            this.addMobileBeaconMenuItem.Click += new System.EventHandler(this.addMobileBeaconMenuItem_Click);
            // 
            // m_PositionerContextMenu
            // 
            this.m_PositionerContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PositionerContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePositionerMenuItem});
            this.m_PositionerContextMenu.Name = "m_PositionerContextMenu";
            this.m_PositionerContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deletePositionerMenuItem
            // 
            this.deletePositionerMenuItem.Name = "deletePositionerMenuItem";
            this.deletePositionerMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deletePositionerMenuItem.Text = "Delete";
            this.deletePositionerMenuItem.Click += new System.EventHandler(this.deletePositionerMenuItem_Click);
            // 
            // m_HeadingContextMenu
            // 
            this.m_HeadingContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_HeadingContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteHeadingMenuItem});
            this.m_HeadingContextMenu.Name = "m_HeadingContextMenu";
            this.m_HeadingContextMenu.Size = new System.Drawing.Size(139, 28);
            // 
            // deleteHeadingMenuItem
            // 
            this.deleteHeadingMenuItem.Name = "deleteHeadingMenuItem";
            this.deleteHeadingMenuItem.Size = new System.Drawing.Size(138, 24);
            this.deleteHeadingMenuItem.Text = "Delete";
            this.deleteHeadingMenuItem.Click += new System.EventHandler(this.deleteHeadingMenuItem_Click);
            // 
            // m_PANContextMenu
            // 
            this.m_PANContextMenu.Font = new System.Drawing.Font("Tahoma", 12F);
            this.m_PANContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deletePANMenuItem});
            this.m_PANContextMenu.Name = "m_HeadingContextMenu";
            this.m_PANContextMenu.Size = new System.Drawing.Size(153, 50);
            // 
            // deletePANMenuItem
            // 
            this.deletePANMenuItem.Name = "deletePANMenuItem";
            this.deletePANMenuItem.Size = new System.Drawing.Size(152, 24);
            this.deletePANMenuItem.Text = "Delete";
            this.deletePANMenuItem.Click += new System.EventHandler(this.deletePANMenuItem_Click);
            // 
            // JobTreeView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_TreeView);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "JobTreeView";
            this.Size = new System.Drawing.Size(320, 358);
            this.m_NavControllerContextMenu.ResumeLayout(false);
            this.m_BeaconContextMenu.ResumeLayout(false);
            this.m_TODContextMenu.ResumeLayout(false);
            this.m_PitchRollContextMenu.ResumeLayout(false);
            this.m_VesselContextMenu.ResumeLayout(false);
            this.m_TransceiverContextMenu.ResumeLayout(false);
            this.m_MobileObjectsContextMenu.ResumeLayout(false);
            this.m_PositionerContextMenu.ResumeLayout(false);
            this.m_HeadingContextMenu.ResumeLayout(false);
            this.m_PANContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
