using Ixmebex.UID;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Tree node whose label is its display text, its key in the parent's Nodes collection and its
    /// tooltip, and which carries a linked BaseUIDNode.
    /// </summary>
    public class JobTreeNode : TreeNode
    {
        #region Public Properties

        public BaseUIDNode BaseUIDNode { get; set; }

        public string Label
        {
            get { return this.Text; }
            set
            {
                Text = value;
                // Name is the key used by Nodes lookups, so relabelling a node also changes its
                // key.
                Name = value;    //e.g. for keyed lookup in Nodes
                ToolTipText = value;
            }
        }
        #endregion


        #region Constructors/ Destructors
        public JobTreeNode()
        {
            BaseUIDNode = null;
        }
        #endregion

        #region Operations
        /// <summary>
        /// Recursive implementation that compares all nodes under this one
        /// </summary>
        /// <param name="node">The node to compare this node and its children with</param>
        /// <returns>True if this node and all nodes under it match</returns>
        public bool CompletelyEquals(BaseUIDNode node)
        {
            bool complete = true;
            // Both the label and the linked BaseUIDNode must match before children are compared.
            // BaseUIDNode is dereferenced here, so it must be set before this call.
            if (Label == node.Name && BaseUIDNode.CompletelyEquals(node))
            {
                int myChildNodes = this.Nodes.Count;
                int itsChildNodes = node.ChildUIDNodes.Count;
                // A differing child count fails at once. Otherwise children are paired by index,
                // so order matters.
                if (myChildNodes == itsChildNodes)
                {
                    for (int i = 0; i < myChildNodes; i++)
                    {
                        // A child that is not a JobTreeNode becomes null here and is then
                        // dereferenced.
                        JobTreeNode childNode = this.Nodes[i] as JobTreeNode;
                        BaseUIDNode childUID = node.ChildUIDNodes[i];
                        if (!childNode.CompletelyEquals(childUID))
                        {
                            complete = false;
                            break;
                        }
                    }
                }
                else
                {
                    complete = false;
                }
            }
            else
            {
                complete = false;
            }
            return complete;

        }
        #endregion
    }
}
