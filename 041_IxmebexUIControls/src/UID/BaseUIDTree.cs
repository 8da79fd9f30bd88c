// Ixmebex.UID: the job model tree (nodes keyed by UID), which 042 JobTreeView shows and 070
// ChartSubscriptionProxy builds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UID
{
    /// <summary>
    /// One node of the job tree. It names its own UID and its parent's; the tree links the nodes
    /// into ChildUIDNodes when it is built.
    /// </summary>
    [Serializable]
    public class BaseUIDNode
    {
        public string Name { get; set; } = string.Empty;
        public BaseUID TreeNodeUID { get; set; }
        public BaseUID ParentTreeNodeUID { get; set; }
        public List<BaseUIDNode> ChildUIDNodes { get; } = new List<BaseUIDNode>();
        public bool Expanded { get; set; }
        public bool Cloaked { get; set; }

        /// <summary>Compares this node alone (kind, name, UIDs, cloaking), not its children.</summary>
        public virtual bool CompletelyEquals(BaseUIDNode node)
        {
            return node != null && node.GetType() == GetType() && node.Name == Name
                && node.TreeNodeUID == TreeNodeUID && node.ParentTreeNodeUID == ParentTreeNodeUID
                && node.Cloaked == Cloaked;
        }

        /// <summary>Copies this node's own fields (not its children) into newNode, creating it when null.</summary>
        public virtual void DeepCopy(ref BaseUIDNode newNode)
        {
            if (newNode == null)
            {
                newNode = (BaseUIDNode)Activator.CreateInstance(GetType());
            }
            newNode.Name = Name;
            newNode.TreeNodeUID = TreeNodeUID;
            newNode.ParentTreeNodeUID = ParentTreeNodeUID;
            newNode.Expanded = Expanded;
            newNode.Cloaked = Cloaked;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable] public class RootUIDNode : BaseUIDNode { }
    [Serializable] public class TrackerRootUIDNode : BaseUIDNode { }
    [Serializable] public class ArraysRootUIDNode : BaseUIDNode { }
    [Serializable] public class MobilesRootUIDNode : BaseUIDNode { }
    [Serializable] public class ReferenceFrameUIDNode : BaseUIDNode { }
    [Serializable] public class ObservationGroupUIDNode : BaseUIDNode { }

    /// <summary>An observation that a frame (SourceUID) delivers.</summary>
    [Serializable]
    public class ObservationUIDNode : BaseUIDNode
    {
        public ReferenceFrameUID SourceUID { get; set; }
        public EObservationType ObservationType { get; set; }
        public EObservationSubType ObservationSubType { get; set; }

        public override bool CompletelyEquals(BaseUIDNode node)
        {
            ObservationUIDNode other = node as ObservationUIDNode;
            return base.CompletelyEquals(node) && other.SourceUID == SourceUID
                && other.ObservationType == ObservationType && other.ObservationSubType == ObservationSubType;
        }

        public override void DeepCopy(ref BaseUIDNode newNode)
        {
            base.DeepCopy(ref newNode);
            ObservationUIDNode copy = newNode as ObservationUIDNode;
            if (copy != null)
            {
                copy.SourceUID = SourceUID;
                copy.ObservationType = ObservationType;
                copy.ObservationSubType = ObservationSubType;
            }
        }
    }

    /// <summary>
    /// The job tree: a flat set of nodes that BuildTree links under the root (the node without a
    /// parent), each node's children sorted by name.
    /// </summary>
    [Serializable]
    public class BaseUIDTree
    {
        private readonly List<BaseUIDNode> m_Nodes = new List<BaseUIDNode>();

        public BaseUIDNode Root { get; private set; }

        /// <summary>When false, BuildTree must be called after adding nodes.</summary>
        public bool BuildTreeAsNodesAreAdded { get; set; } = true;

        public void Clear()
        {
            m_Nodes.Clear();
            Root = null;
        }

        public BaseUIDNode AddNode(Type nodeType, BaseUID uid, BaseUID parentUID, string name)
        {
            BaseUIDNode node = (BaseUIDNode)Activator.CreateInstance(nodeType);
            node.TreeNodeUID = uid;
            node.ParentTreeNodeUID = parentUID;
            node.Name = name;
            AddNode(node);
            return node;
        }

        public void AttachChildToParent(BaseUIDNode child, BaseUIDNode parent)
        {
            if (child == null || parent == null)
            {
                throw new ArgumentNullException(child == null ? nameof(child) : nameof(parent));
            }
            child.ParentTreeNodeUID = parent.TreeNodeUID;
            AddNode(child);
        }

        /// <summary>
        /// UIDs need only be unique among siblings (070 keys observation fields by their subtype
        /// under each message); lookups by UID return the first node added.
        /// </summary>
        private void AddNode(BaseUIDNode node)
        {
            m_Nodes.Add(node);
            if (BuildTreeAsNodesAreAdded)
            {
                BuildTree();
            }
        }

        /// <summary>Links every node under its parent and sorts each node's children by name.</summary>
        public void BuildTree()
        {
            Root = m_Nodes.FirstOrDefault(n => n.ParentTreeNodeUID == null);
            foreach (BaseUIDNode node in m_Nodes)
            {
                node.ChildUIDNodes.Clear();
            }
            foreach (BaseUIDNode node in m_Nodes)
            {
                if (node == Root || node.ParentTreeNodeUID == null)
                {
                    continue;
                }
                BaseUIDNode parent = FindNodeByTreeUID(node.ParentTreeNodeUID);
                if (parent != null && parent != node)
                {
                    parent.ChildUIDNodes.Add(node);
                }
            }
            foreach (BaseUIDNode node in m_Nodes)
            {
                node.ChildUIDNodes.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.CurrentCulture));
            }
        }

        public BaseUIDNode FindNodeByTreeUID(BaseUID uid)
        {
            if (uid == null)
            {
                return null;
            }
            return m_Nodes.FirstOrDefault(n => n.TreeNodeUID == uid);
        }

        /// <summary>All nodes whose UID is of the given kind (or derives from it).</summary>
        public List<BaseUIDNode> FindNodesByTreeUIDType(Type uidType)
        {
            return m_Nodes.Where(n => n.TreeNodeUID != null && uidType.IsInstanceOfType(n.TreeNodeUID)).ToList();
        }

        /// <summary>A copy of every node; the copies are linked afresh.</summary>
        public BaseUIDTree DeepCopy()
        {
            BaseUIDTree copy = new BaseUIDTree { BuildTreeAsNodesAreAdded = false };
            foreach (BaseUIDNode node in m_Nodes)
            {
                BaseUIDNode newNode = null;
                node.DeepCopy(ref newNode);
                copy.m_Nodes.Add(newNode);
            }
            copy.BuildTree();
            copy.BuildTreeAsNodesAreAdded = BuildTreeAsNodesAreAdded;
            return copy;
        }

        /// <summary>
        /// Replaces the branch headed by subTree's root (the whole tree when the roots match, or
        /// when this tree is empty) with the nodes of subTree. Nodes that stay keep their expansion
        /// state.
        /// </summary>
        public void MergeSubTree(BaseUIDTree subTree)
        {
            if (subTree == null || subTree.Root == null)
            {
                return;
            }
            Dictionary<BaseUID, bool> expanded = new Dictionary<BaseUID, bool>();
            foreach (BaseUIDNode node in m_Nodes.Where(n => n.TreeNodeUID != null))
            {
                expanded[node.TreeNodeUID] = node.Expanded;
            }

            BaseUIDNode branchHead = FindNodeByTreeUID(subTree.Root.TreeNodeUID);
            if (Root == null || branchHead == null || branchHead == Root)
            {
                m_Nodes.Clear();
            }
            else
            {
                List<BaseUIDNode> branch = new List<BaseUIDNode>();
                CollectBranch(branchHead, branch);
                m_Nodes.RemoveAll(branch.Contains);
            }

            foreach (BaseUIDNode node in subTree.m_Nodes)
            {
                BaseUIDNode newNode = null;
                node.DeepCopy(ref newNode);
                bool wasExpanded;
                if (newNode.TreeNodeUID != null && expanded.TryGetValue(newNode.TreeNodeUID, out wasExpanded))
                {
                    newNode.Expanded = wasExpanded;
                }
                m_Nodes.Add(newNode);
            }
            BuildTree();
        }

        private static void CollectBranch(BaseUIDNode head, List<BaseUIDNode> branch)
        {
            branch.Add(head);
            foreach (BaseUIDNode child in head.ChildUIDNodes)
            {
                CollectBranch(child, branch);
            }
        }
    }
}
