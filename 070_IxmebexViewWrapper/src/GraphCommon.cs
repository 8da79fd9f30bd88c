/*
 * Builds and serves a UID tree of lever arms, telegrams and their observation subtypes, and passes
 * observation values on to subscribers; the proxy derives from MarshalByRefObject so it can be
 * used over .NET Remoting. AddTelegram grows the tree under a single root and announces each
 * change with a deep copy of the tree. FireObservation routes a value for a telegram and subtype
 * to the delegates registered through SubscribeTo_Observation, which are kept per source in a
 * dictionary guarded by one lock. Several reference-frame members of the interface return fixed
 * values or throw. ChartCfg keeps a static list of chart settings that is written to and read back
 * from XML, and VwMain.LogMsg forwards log text to the shared report when one is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.ViewWrapper;
using System.Xml;

using Ixmebex.UID;

using Ixmebex.PageInterfaces;
using Ixmebex.HubHelper;
using Ixmebex.FeedPages;
using Ixmebex.HubConfig;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;

using System.Windows.Forms;

namespace Ixmebex.ViewWrapper
{
    /// <summary>
    /// Remotable proxy that owns the message tree and the observation subscription table. Only the
    /// subscription table is guarded by m_lock; the tree is changed by AddTelegram without locking.
    /// </summary>
    public class ChartSubscriptionProxy : MarshalByRefObject, IUISubscriptionProxy
    {
        /// <summary>
        /// UID of the root node added in the constructor; lever arm nodes are attached under
        /// m_messageTree.Root.
        /// </summary>
        private readonly ReferenceFrameUID m_rootRfUID = new ReferenceFrameUID();
        /// <summary>
        /// Tree of root, lever arm, telegram and observation nodes. GetJobUIDTree returns this
        /// instance, while FireJobUIDTreeChanged sends a deep copy of it.
        /// </summary>
        private readonly BaseUIDTree m_messageTree = new BaseUIDTree();

        /// <summary>
        /// Guards m_observationsSubscribedTo and the lists and delegates inside it across
        /// subscribe, unsubscribe and fire calls.
        /// </summary>
        private readonly object m_lock = new object();

        /// <summary>
        /// Maps a source-UID key to the subscriptions for that source, one entry per distinct
        /// ObservationSubscriptionSource. It is created lazily on the first subscribe, so null
        /// means nobody has subscribed yet. It is never set back to null, though keys are removed
        /// when their last handler leaves.
        /// </summary>
        private Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>> m_observationsSubscribedTo = null;
        /// <summary>
        /// Returned by GetPositioningTree; nothing in this class adds to it, so callers get an
        /// empty list.
        /// </summary>
        private readonly List<HashSet<ReferenceFrameUID>> m_posTreeList = new List<HashSet<ReferenceFrameUID>>();

        public ChartSubscriptionProxy()
            : base()
        {
            // The tree is cleared and the root added with automatic building switched off, then
            // BuildTree runs once, so the root exists before any AddTelegram call.
            m_messageTree.Clear();
            m_messageTree.BuildTreeAsNodesAreAdded = false; // Don't build tree when adding each node as is is expensive to each addition.
            m_messageTree.AddNode(typeof(RootUIDNode), m_rootRfUID, null, "Root");
            m_messageTree.BuildTree();
        }

        /// <summary>
        /// Add telegram type to the tree.
        /// </summary>
        /// <param name="telegramId"></param>
        public void AddTelegram(TelegramUid telegramId)
        {
            VwMain.LogMsg(String.Format($"Adding telegram {telegramId}"));
            // Unknown telegram types leave the tree and subscribers untouched; only the log line
            // above records the attempt.
            TelegramCfg cfg = TelegramCfg.FindTelegramFromId(telegramId.MsgType);
            if (cfg == null)
            {
                return;
            }

            try
            {
                // Add the LeverArm as the parent of the telegram
                LeverArmNode laNode = m_messageTree.FindNodeByTreeUID(new ReferenceFrameUID(telegramId.LeverArm)) as LeverArmNode;
                // Lever arms are shared. The first telegram on a lever arm creates its node under
                // the root, and later telegrams on the same lever arm reuse the node found here.
                if (laNode == null)
                {
                    laNode = new LeverArmNode(telegramId.LeverArm);
                    // The lever arm's configured name labels the node. An exception here,
                    // including one from the lookup, lands in the outer catch, so the telegram is
                    // not added and no change event fires.
                    var leverArmConfig = LeverArmCfg.FindLeverArmFromId(telegramId.LeverArm);
                    laNode.Name = leverArmConfig.Name;

                    try
                    {
                        m_messageTree.AttachChildToParent(laNode, m_messageTree.Root);
                    }
                    catch (Exception e)
                    {
                        VwMain.LogMsg(String.Format($"Failed to add SiD {laNode.Name}, {e}"));
                    }
                }

                // Now the telegram
                TelegramNode parent = new TelegramNode(telegramId.MsgType) { Name = cfg.m_sName };

                // If this attach fails, the failure is logged and the subfields below are still
                // attached to this telegram node.
                try
                {
                    m_messageTree.AttachChildToParent(parent, laNode);
                }
                catch (Exception e)
                {
                    VwMain.LogMsg(String.Format($"Failed to add MiD {parent.Name}, {e}"));
                }

                // Get the subfields that make up the message
                var allSubFields = cfg.m_subTypes;
                // A telegram with no subtypes still gets its node, just no observation children.
                if ((allSubFields != null) && (allSubFields.Count > 0))
                {
                    foreach (EObservationSubType eSubType in allSubFields)
                    {
                        VwMain.LogMsg(String.Format($"Adding subtypes {eSubType}"));

                        // Each observation node takes its UID from the numeric value of its
                        // subtype. SourceUID is the telegram node's UID when that UID is a
                        // ReferenceFrameUID; the as cast gives null otherwise.
                        ObservationUIDNode child = new ObservationUIDNode()
                        {
                            SourceUID = (parent.TreeNodeUID as ReferenceFrameUID),
                            ObservationType = cfg.m_eoType,
                            ObservationSubType = eSubType,
                            Name = eSubType.ToString(),
                            TreeNodeUID = new ObservationUID((long)eSubType)
                        };

                        // A failed attach for one subtype is logged and the loop moves on to the
                        // next subtype.
                        try
                        {
                            m_messageTree.AttachChildToParent(child, parent);
                        }
                        catch (Exception e)
                        {
                            VwMain.LogMsg(String.Format($"Failed to add Field {child.Name}, {e}"));
                        }
                    }
                }

                // Rebuild the tree to force sorting
                m_messageTree.BuildTree();

                // Subscribers are told only after the rebuild, so the copy they receive is the
                // sorted tree with every node attached above.
                FireJobUIDTreeChanged();
            }
            catch (Exception err)
            {
                // Any exception not caught by the inner handlers ends the call here. It is logged,
                // and the tree is neither rebuilt nor announced.
                VwMain.LogMsg(err.ToString());
            }
        }

        // Important Each derived class shall have this function so that .Net Remoting knows that
        // This object 'm_uiSubscriptionProxy' shal never expire or get disconnected until the program terminates!
        // The calls to InitializeLifetimeService() in both client and server suppress the
        // deactivation of client - A object that've leased a remotable Type MyRemoteObject.
        public override object InitializeLifetimeService()
        {
            return null;
        }

        // For now these will not be implemeneted as there is only one Reference Frame.

        #region Reference Frame related functions: CreateReferenceFrame, DeleteReferenceFrame, GetReferenceFrameName

        // Create a UInd structure between [ParentUID, MyRefFrame, [ChildrenOfMyRef]]
        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, System.Type refFrameType)
        {
            // Only logs the request; callers always get null and no node is added to the tree.
            GenericPage.s_Report.LogMsg($"CreateReferenceFrame {parentUID}, {refFrameType}");

            // RefFrameType is one of RovReferenceFrame/BoatReferenceFrame/TgcReferenceFrame
            return null;    // For now return a nil ReferenceFrameUID
        }

        public void DeleteReferenceFrame(ReferenceFrameUID uid)
        {
            // Deleting frames is not supported; every call throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the proxy's own tree instance, not the deep copy that FireJobUIDTreeChanged
        /// sends.
        /// </summary>
        public BaseUIDTree GetJobUIDTree()
        {
            return m_messageTree;
        }

        #endregion

        public List<HashSet<ReferenceFrameUID>> GetPositioningTree()
        {
            return m_posTreeList;
        }

        // For now this will not be implemeneted as there is only one Reference Frame.
        public string GetReferenceFrameName(ReferenceFrameUID uid)
        {
            // Looks the UID up in the message tree and returns the node's name. A null UID or an
            // unknown node gives an empty string, and the log line below then omits the name.
            string sName = string.Empty;
            if (uid != null)
            {
                BaseUIDNode node = m_messageTree.FindNodeByTreeUID(uid);
                if (node != null)
                {
                    sName = node.Name;
                }
            }

            GenericPage.s_Report.LogMsg(string.IsNullOrEmpty(sName) ? $"Requesting name for UID {uid}" : $"Requesting name for UID {uid}:{sName}");
            return sName;
        }
        // For now this will not be implemeneted as there is only one Reference Frame.
        public string GetReferenceFrameParentName(ReferenceFrameUID uid)
        {
            string sName = string.Empty;
            if (uid != null)
            {
                BaseUIDNode node = m_messageTree.FindNodeByTreeUID(uid);
                if ((node != null) && (node.ParentTreeNodeUID != null))
                {
                    // The parent is found by a second lookup with the node's ParentTreeNodeUID. A
                    // node without a parent UID yields an empty name.
                    node = m_messageTree.FindNodeByTreeUID(node.ParentTreeNodeUID);
                    sName = node.Name;
                }
            }

            GenericPage.s_Report.LogMsg(string.IsNullOrEmpty(sName) ? $"Requesting name for parent UID {uid}" : $"Requesting name for parent UID {uid}:{sName}");
            return sName;
        }
        public ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid)
        {
            ReferenceFrameUID retUID = null;
            if (uid == null)
            {
                return null;
            }
            // Only the low 16 bits of the UID value are used as the pipe id; for example, a value
            // of 65537 becomes pipe 1.
            ushort pipeUid = (ushort)uid.Value;
            // The parent comes from the hub configuration rather than the tree. If no
            // configuration is loaded or no pipe has that id, the result stays null; otherwise it
            // is a new UID built from the pipe's OutPort.
            var pipe = HubConfigMain.GetConfig()?.FindPipeFromId(pipeUid);
            if (pipe != null)
            {
                retUID = new ReferenceFrameUID(pipe.OutPort);
            }

            return retUID;
        }

        public bool IsJobLoaded()
        {
            // Always reports a loaded job.
            return true;
        }

        #region Subscribe to various events.
        //---------------------------------  Event related function ------------------------------------
        // For now this will not be implemeneted as there is only one Reference Frame.
        // Faked as if there is one model. We want to receive the event to know when the config is loaded.
        private event JobStateChangedDelegate JobStateChangeEv;
        public void SubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            JobStateChangeEv += del;
        }
        //For our purpose, we will only need to subscribe to one event. Some cases, it might not even be ever used..
        public void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            JobStateChangeEv -= del;
        }

        protected void FireJobStateChanged(bool bLoaded)
        {
            JobStateChangeEv?.Invoke(this, bLoaded);
        }

        private event JobUIDTreeChangedDelegate JobUIDTreeChangedEv;
        public void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            JobUIDTreeChangedEv += del;
        }
        public void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            JobUIDTreeChangedEv -= del;
        }

        protected void FireJobUIDTreeChanged()
        {
            if (JobUIDTreeChangedEv == null)
            {
                return; // No one has subscribed to the event
            }

            BaseUIDTree baseUIDTree = m_messageTree.DeepCopy(); // Have to send new instance as sending 'this' would not notify remote caller.
            JobUIDTreeChangedEv(this, baseUIDTree);
        }

        public void SubscribeTo_Observation(ObservationDataDelegate del,
                                            ObservationSubscriptionSource oss, double dMaxDataRateHertz)
        {
            GenericPage.s_Report.LogMsg($"Subscribe to observation from {oss.ObservationSourceUID}: {oss.ObservationType}:{oss.ObservationSubType}");

            try
            {
                // Double-checked creation. The outer test skips the lock once the dictionary
                // exists, and the repeated test inside the lock stops two first subscribers from
                // each creating a dictionary and losing one's entries.
                if (m_observationsSubscribedTo == null)
                {
                    lock (m_lock)
                    {
                        if (m_observationsSubscribedTo == null)
                        {
                            m_observationsSubscribedTo =
                                new Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>>();
                        }
                    }
                }

                lock (m_lock)
                {
                    // The key holds only the source UID, so every observation type and subtype
                    // from one source shares this dictionary slot.
                    ObservationSubscriptionKey oKey = new ObservationSubscriptionKey(oss.ObservationSourceUID);
                    if (m_observationsSubscribedTo.ContainsKey(oKey))
                    {
                        List<ObservationSubscriptionSourceAndItsDelegate> oValues = m_observationsSubscribedTo[oKey];
                        if (oValues != null && oValues.Count > 0)
                        {
                            // Within the slot, an entry must match oss as a whole through Equals,
                            // so a different subtype from the same source gets its own entry. A
                            // match whose delegate is null counts as no match, and a fresh entry
                            // is appended instead.
                            ObservationSubscriptionSourceAndItsDelegate sourceAndItsDelegate =
                                oValues.FirstOrDefault(o => object.Equals(o.ObservationSubscriptionSource, oss));
                            if ((sourceAndItsDelegate != null) && sourceAndItsDelegate.IsValid())
                            {
                                sourceAndItsDelegate.m_observationDataEvent += del;
                            }
                            else
                            {
                                sourceAndItsDelegate = new ObservationSubscriptionSourceAndItsDelegate()
                                { ObservationSubscriptionSource = oss };
                                sourceAndItsDelegate.m_observationDataEvent += del;
                                m_observationsSubscribedTo[oKey].Add(sourceAndItsDelegate);
                            }
                        }
                    }
                    else
                    {
                        // Doesn't contains this event.

                        // Add this event.
                        var sourceAndItsDelegate = new ObservationSubscriptionSourceAndItsDelegate()
                        { ObservationSubscriptionSource = oss };
                        sourceAndItsDelegate.m_observationDataEvent += del;
                        List<ObservationSubscriptionSourceAndItsDelegate> oValues =
                            new List<ObservationSubscriptionSourceAndItsDelegate>() { sourceAndItsDelegate };
                        // A source seen for the first time gets a new single-entry list.
                        m_observationsSubscribedTo.Add(oKey, oValues);
                    }
                }

                // Config-changed listeners are told after every call that gets this far, outside
                // the lock, including when del was merged into an existing entry. An exception
                // inside the block is logged instead and skips this notification.
                FireConfigChanged();
            }
            catch (Exception e)
            {
                GenericPage.s_Report.LogMsg(e.ToString());
            }
        }

        // This is an event specific to here. The IUISubscriptionProvier does not have this event specified.
        private event GenericPage.PropertyChangedHandler ConfigChanged;
        public void SubscribeToConfigChanged(GenericPage.PropertyChangedHandler ev)
        {
            ConfigChanged += ev;
        }
        public void UnsubscribeToConfigChanged(GenericPage.PropertyChangedHandler ev)
        {
            ConfigChanged -= ev;
        }

        private void FireConfigChanged()
        {
            ConfigChanged?.Invoke();
        }


        public void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss)
        {
            // There is nothing to remove before the first subscribe. The null test can run outside
            // the lock because the dictionary, once created, is never set back to null.
            if (m_observationsSubscribedTo == null)
            {
                return;
            }

            lock (m_lock)
            {
                ObservationSubscriptionKey oKey = new ObservationSubscriptionKey(oss.ObservationSourceUID);
                if (m_observationsSubscribedTo.ContainsKey(oKey))
                {
                    List<ObservationSubscriptionSourceAndItsDelegate> oValues = m_observationsSubscribedTo[oKey];
                    if (oValues != null && oValues.Count > 0)
                    {
                        ObservationSubscriptionSourceAndItsDelegate sourceAndItsDelegate =
                            oValues.FirstOrDefault(o => object.Equals(o.ObservationSubscriptionSource, oss));
                        // Only a valid entry matching oss through Equals is changed. A del that
                        // was never registered leaves the delegate as it was, since removing an
                        // absent handler has no effect.
                        if ((sourceAndItsDelegate != null) && sourceAndItsDelegate.IsValid())
                        {
                            sourceAndItsDelegate.m_observationDataEvent -= del;

                            // When the last handler is gone the entry is dropped, and when a
                            // source's last entry is dropped its key goes too, so no key is left
                            // holding an empty list.
                            if ((sourceAndItsDelegate.m_observationDataEvent == null) ||
                                (sourceAndItsDelegate.m_observationDataEvent.GetInvocationList().Length == 0))
                            {
                                // Remove finds the entry through
                                // ObservationSubscriptionSourceAndItsDelegate.Equals, which
                                // compares only the source.
                                m_observationsSubscribedTo[oKey].Remove(sourceAndItsDelegate);

                                if (m_observationsSubscribedTo[oKey].Count == 0)
                                {
                                    m_observationsSubscribedTo.Remove(oKey);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void FireObservation(TelegramUid telegram, EObservationSubType valueType, double dValue)
        {
            if (m_observationsSubscribedTo == null)
            {
                return;
            }

            // The key is built from the telegram's message type, so only subscribers whose source
            // UID compares equal to ReferenceFrameUID(MsgType) are found. The lever arm plays no
            // part in the match.
            var key = new ObservationSubscriptionKey((new ReferenceFrameUID(telegram.MsgType)));
            lock (m_lock)
            {
                if (!m_observationsSubscribedTo.ContainsKey(key))
                {
                    return; // Nah, no one is interested in this observation.
                }
                List<ObservationSubscriptionSourceAndItsDelegate> oValues = m_observationsSubscribedTo[key];
                if ((oValues == null) || (oValues.Count <= 0))
                {
                    return; // No one interested in this observation.
                }

                // Only the subtype is compared here, and only the first matching entry is invoked.
                // Two entries for this key with the same subtype but, for example, different
                // observation types would not both receive the value.
                ObservationSubscriptionSourceAndItsDelegate sourceAndItsDelegate = oValues.FirstOrDefault(o => o.ObservationSubscriptionSource.ObservationSubType == valueType);
                if ((sourceAndItsDelegate == null) || !sourceAndItsDelegate.IsValid())
                {
                    return; // No one interested in this.
                }

                try
                {
                    // Values carry the UTC time of this call, not a time taken from the telegram.
                    CommonTime now = new CommonTime(System.DateTime.UtcNow);
                    ObservationDataEventArgs obeva = new ObservationDataEventArgs(sourceAndItsDelegate.ObservationSubscriptionSource, now, dValue);
                    // Handlers run while m_lock is held, so subscribe and unsubscribe calls from
                    // other threads wait until they return. A thrown exception stops the remaining
                    // handlers of this multicast delegate and is logged below.
                    sourceAndItsDelegate.m_observationDataEvent.Invoke(this, obeva);
                }
                catch (Exception e)
                {
                    VwMain.LogMsg(e.ToString());
                }
            }
        }

        // For now this will not be implemeneted as there is no positioning in this instnace.
        private event PositioningTreeChangedDelegate PositioningTreeChangedEvent;
        public void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            PositioningTreeChangedEvent += del;
        }

        public void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            PositioningTreeChangedEvent -= del;
        }

        protected void FirePositioningChanged()
        {
            // Raised with null in place of tree data.
            PositioningTreeChangedEvent?.Invoke(this, null);
        }
        #endregion
    }

    /// <summary>
    /// Dictionary key for observation subscriptions. Type and subtype are fixed to Unknown and
    /// ignored by Equals and GetHashCode, so two keys match when their source and with-respect-to
    /// UIDs match.
    /// </summary>
    internal class ObservationSubscriptionKey : ObservationSubscriptionSource
    {
        public ObservationSubscriptionKey(ReferenceFrameUID sourceUID, ReferenceFrameUID withRespectToUID) :
 base(sourceUID, EObservationType.Unknown, EObservationSubType.Unknown, withRespectToUID)
        {
        }

        public ObservationSubscriptionKey(ReferenceFrameUID sourceUID) :
 base(sourceUID, EObservationType.Unknown, EObservationSubType.Unknown, null)
        {
        }

        /// <summary>
        /// Any object that is not a key, including null or a plain ObservationSubscriptionSource,
        /// compares unequal. The UIDs are compared with the == operator of their type.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // If parameter is null return false.
            if (!(obj is ObservationSubscriptionKey))
            {
                return false;
            }

            ObservationSubscriptionKey p = (ObservationSubscriptionKey)obj;

            // Return true if the fields match:
            return (ObservationSourceUID == p.ObservationSourceUID) && (WithRespectToUID == p.WithRespectToUID);
        }

        /// <summary>
        /// XOR of the two UID hashes, where a null UID contributes nothing; a key with both UIDs
        /// null hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            if (this.ObservationSourceUID != null)
            {
                result = this.ObservationSourceUID.GetHashCode();
            }
            if (this.WithRespectToUID != null)
            {
                result ^= this.WithRespectToUID.GetHashCode();
            }

            return result;
        }
    }

    /// <summary>
    /// One subscription entry: the source it was made for, and the multicast delegate of every
    /// handler registered for that exact source.
    /// </summary>
    internal class ObservationSubscriptionSourceAndItsDelegate
    {
        public ObservationSubscriptionSource ObservationSubscriptionSource
        {
            get;
            set;
        }

        public ObservationDataDelegate m_observationDataEvent;
        public ObservationSubscriptionSourceAndItsDelegate()
        {
            ObservationSubscriptionSource = null;
            m_observationDataEvent = null;
        }

        /// <summary>
        /// An entry counts as live only with both a source and at least one handler; subscribe and
        /// fire treat a non-live entry as absent.
        /// </summary>
        public bool IsValid()
        {
            return (ObservationSubscriptionSource != null) && (m_observationDataEvent != null);
        }

        /// <summary>
        /// Equality rests on the source alone, and List.Remove in UnSubscribeTo_Observation uses it
        /// to find the entry.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // If parameter is null return false.
            if (!(obj is ObservationSubscriptionSourceAndItsDelegate))
            {
                return false;
            }

            ObservationSubscriptionSourceAndItsDelegate p = (ObservationSubscriptionSourceAndItsDelegate)obj;

            return this.ObservationSubscriptionSource == p.ObservationSubscriptionSource;
        }

        /// <summary>
        /// Combines the source hash and the delegate hash by XOR, with 0 for any part that is null.
        /// </summary>
        public override int GetHashCode()
        {
            int result = 0;
            if (this.ObservationSubscriptionSource != null)
            {
                result = this.ObservationSubscriptionSource.GetHashCode();
            }
            if (this.m_observationDataEvent != null)
            {
                result ^= this.m_observationDataEvent.GetHashCode();
            }

            return result;
        }
    }
    /// <summary>
    /// Tree node for one telegram type, whose UID is a DeviceUID built from the type number. The
    /// parameterless constructor sets type 0 and assigns no TreeNodeUID.
    /// </summary>
    [Serializable]
    public class TelegramNode : ReferenceFrameUIDNode
    {
        public UInt16 TelegramType
        {
            get;
            set;
        }

        public TelegramNode()
        {
            this.TelegramType = 0;
        }

        public TelegramNode(UInt16 tType)
        {
            this.TelegramType = tType;
            this.TreeNodeUID = new DeviceUID(tType);
        }

        /// <summary>
        /// The base comparison runs first. A TelegramNode must then also match TelegramType, while
        /// a node of another class is judged by the base result alone.
        /// </summary>
        public override bool CompletelyEquals(BaseUIDNode node)
        {
            bool result = base.CompletelyEquals(node);
            TelegramNode sRfNode = node as TelegramNode;
            if (!result)
            {
                return false;
            }

            if ((sRfNode != null) && (this.TelegramType != sRfNode.TelegramType))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// When no target is supplied, a TelegramNode with the same type is created, so the copy
        /// keeps its concrete class before base.DeepCopy fills it.
        /// </summary>
        public override void DeepCopy(ref BaseUIDNode newNode)
        {
            if (newNode == null)
            {
                newNode = new TelegramNode(this.TelegramType);
            }
            base.DeepCopy(ref newNode);
        }
    }

    //////////////////////////////////////////////////////////////////////////////////////////////////////
    // LeverArmNode
    //
    // this class defines a method of organising groups of LeverArmNode objects in the UID tree : most correctly
    // thinks of a LeverArm as containing several structural reference frames . i.e. the tree
    // hirearchy is : OBSERVATIONS reference SOURCE REFERENCE FRAMES reference LEVER ARMs
    //
    [Serializable]
    public class LeverArmNode : ReferenceFrameUIDNode
    {
        public byte LeverArm
        {
            get;
            set;
        }

        public LeverArmNode()
        {
            this.LeverArm = 0;
        }

        public LeverArmNode(byte tType)
        {
            this.LeverArm = tType;
            // The node UID is a StructureReferenceFrameUID built from the lever arm byte.
            this.TreeNodeUID = new StructureReferenceFrameUID(tType);
        }

        /// <summary>
        /// Same rule as TelegramNode: base equality first, then LeverArm when the other node is a
        /// LeverArmNode.
        /// </summary>
        public override bool CompletelyEquals(BaseUIDNode node)
        {
            bool result = base.CompletelyEquals(node);
            LeverArmNode sRfNode = node as LeverArmNode;
            if (!result)
            {
                return false;
            }

            if ((sRfNode != null) && (this.LeverArm != sRfNode.LeverArm))
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Creates a LeverArmNode with the same lever arm when no target is given, then lets the
        /// base fill it.
        /// </summary>
        public override void DeepCopy(ref BaseUIDNode newNode)
        {
            if (newNode == null)
            {
                newNode = new LeverArmNode(this.LeverArm);
            }
            base.DeepCopy(ref newNode);
        }

    }

    /// <summary>
    /// Chart configuration held in one static list of id and graph pairs. SetConfigList writes it
    /// under the m_configListId child, one m_configId child per chart, and LoadConfig reads it back
    /// from the m_configId array of the element it is given.
    /// </summary>
    public class ChartCfg
    {
        public static List<ChartCfg> GetList()
        {
            // Created on first use, so callers never see null.
            return s_chartList ?? (s_chartList = new List<ChartCfg>());
        }

        /// <summary>
        /// The list child is fetched once, and each chart writes its own child into it in list
        /// order.
        /// </summary>
        public static void SetConfigList(IXmlSave xs)
        {
            xs = xs.GetChild(m_configListId);
            foreach (ChartCfg t in GetList())
            {
                t.SetConfig(xs);
            }
        }
        public static void LoadConfig(IXmlLoad xl)
        {
            // An existing list is emptied before the charts of this configuration are read.
            if (s_chartList != null)
            {
                s_chartList.Clear();
            }

            // Clearing rather than replacing keeps the same list instance, so a list obtained
            // earlier from GetList sees the reloaded charts.
            s_chartList = GetList();
            foreach (IXmlLoad t in xl.GetArray(m_configId))
            {
                s_chartList.Add(new ChartCfg(t));
            }
        }

        /// <summary>
        /// Returns the first chart with this id, or null. AddChart accepts duplicate ids, so a
        /// later chart with the same id is never returned here.
        /// </summary>
        public static ChartCfg FindChartFromId(ushort nId)
        {
            return GetList().FirstOrDefault(t => t.m_nId == nId);
        }

        public XmlElement XmlConfiguration
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes the id, then passes SaveGraph to SaveXmlElement to write the graph under a new
        /// m_configId child.
        /// </summary>
        public void SetConfig(IXmlSave xs)
        {
            xs = xs.GetChild(m_configId);
            xs.Save("Id", m_nId);
            xs.SaveXmlElement(SaveGraph);
        }

        /// <summary>
        /// Without a graph nothing is written to the element, but the element is still kept as
        /// XmlConfiguration.
        /// </summary>
        private void SaveGraph(XmlDocument doc, XmlElement el)
        {
            m_graph?.SaveXML(ref doc, ref el);
            XmlConfiguration = el;
        }

        /// <summary>
        /// Charts read from configuration have no GraphTool, so m_graph stays null. Id defaults to
        /// 0 when it is absent.
        /// </summary>
        public ChartCfg(IXmlLoad xl)
        {
            m_nId = (ushort)xl.Load("Id", 0);
            // The element holds the graph layout that SaveGraph wrote.
            XmlConfiguration = (xl as XmlSupport)?.Element;
        }

        private ChartCfg(ushort nId, GraphTool gt)
        {
            m_nId = nId;
            m_graph = gt;
        }

        /// <summary>
        /// Adds to the shared list without checking for an existing id and returns the new entry.
        /// </summary>
        public static ChartCfg AddChart(ushort nId, GraphTool gt)
        {
            ChartCfg msg = new ChartCfg(nId, gt);
            GetList().Add(msg);
            return msg;
        }

        /// <summary>
        /// Element names; these are public and writable, so changing them alters both saving and
        /// loading.
        /// </summary>
        public static string m_configListId = "ViewMap";
        public static string m_configId = "View";

        private static List<ChartCfg> s_chartList;
        public ushort m_nId;
        public GraphTool m_graph;
    }

    public partial class VwMain
    {
        /// <summary>
        /// Log text is dropped while no report is set.
        /// </summary>
        public static void LogMsg(string sMsg)
        {
            if (GenericPage.s_Report != null)
            {
                GenericPage.s_Report.LogMsg(sMsg);
            }
        }
    }
}
