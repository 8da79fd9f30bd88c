/*
 * Stands in for the subscription proxy a control is given. It answers reference-frame lookups from
 * its own BaseUIDTree and records frame creations and observation subscriptions instead of acting
 * on them. Through FireTreeChanged and Fire, a test pushes tree changes and observation values to
 * whatever the control subscribed.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.UIControls;

namespace UIControls.Tests
{
    /// <summary>
    /// The subscription proxy the tests hand to the controls (the program hands them its own,
    /// e.g. 070's ChartSubscriptionProxy): it holds a job tree and records the subscriptions.
    /// </summary>
    internal class TestProxy : IUISubscriptionProxy
    {
        public BaseUIDTree Tree = new BaseUIDTree();
        public readonly List<Type> CreatedFrames = new List<Type>();
        public readonly List<KeyValuePair<ObservationSubscriptionSource, ObservationDataDelegate>> Observations = new List<KeyValuePair<ObservationSubscriptionSource, ObservationDataDelegate>>();
        private JobUIDTreeChangedDelegate m_TreeChanged;

        /// <summary>
        /// Each lookup yields an empty string, or null for the UID, when the node or its parent is
        /// not in Tree.
        /// </summary>
        public string GetReferenceFrameName(ReferenceFrameUID uid) => Tree.FindNodeByTreeUID(uid)?.Name ?? string.Empty;
        public string GetReferenceFrameParentName(ReferenceFrameUID uid) => Tree.FindNodeByTreeUID(Tree.FindNodeByTreeUID(uid)?.ParentTreeNodeUID)?.Name ?? string.Empty;
        public ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid) => Tree.FindNodeByTreeUID(uid)?.ParentTreeNodeUID as ReferenceFrameUID;
        public BaseUIDTree GetJobUIDTree() => Tree;
        public bool IsJobLoaded() => true;

        /// <summary>
        /// Only the requested type is recorded. No frame is made, so callers get null back.
        /// </summary>
        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType)
        {
            CreatedFrames.Add(refFrameType);
            return null;
        }

        /// <summary>
        /// Job state and positioning subscriptions are accepted and ignored. Only tree changes and
        /// observations can be fired.
        /// </summary>
        public void DeleteReferenceFrame(ReferenceFrameUID uid) { }
        public void SubscribeTo_JobStateChanged(JobStateChangedDelegate del) { }
        public void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del) { }
        public void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del) => m_TreeChanged += del;
        public void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del) => m_TreeChanged -= del;
        public void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del) { }
        public void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del) { }

        public void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi, double dMaxDataRateHertz)
        {
            Observations.Add(new KeyValuePair<ObservationSubscriptionSource, ObservationDataDelegate>(oi, del));
        }

        public void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi)
        {
            // Removes only the entries matching both the source and the delegate, so other
            // subscribers to the same source stay.
            Observations.RemoveAll(o => o.Key.Equals(oi) && o.Value == del);
        }

        public void FireTreeChanged(BaseUIDTree tree) => m_TreeChanged?.Invoke(this, tree);

        /// <summary>Sends one value to every subscriber of the source (as the hub link does).</summary>
        public void Fire(ObservationSubscriptionSource source, DateTime time, double value)
        {
            // The list is copied first, so a handler that subscribes or unsubscribes during the
            // call does not break the loop.
            foreach (var o in Observations.ToArray())
            {
                if (o.Key.Equals(source))
                {
                    o.Value(this, new ObservationDataEventArgs(o.Key, new CommonTime(time), value));
                }
            }
        }
    }
}
