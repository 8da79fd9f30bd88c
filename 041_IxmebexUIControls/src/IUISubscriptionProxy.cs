using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    // Interface and static class definitions for subscription and unsubscription mechansim. Interface implementation passed to Subscriber and Unsubscriber controls when created.

    public interface IUISubscriptionProxy
    {
        // Return _single_ reference frame name.
        string GetReferenceFrameName(ReferenceFrameUID uid);

        // Return parent name!
        string GetReferenceFrameParentName(ReferenceFrameUID uid);

        // Return parent UID
        ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid);

        // Returns the entire UID tree
        BaseUIDTree GetJobUIDTree();

        // Returns true if there is a loaded Job
        bool IsJobLoaded();

        // Creates new reference frame - parent is specified
        ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType);
        /// <summary>
        /// Implementations decide what happens to children of the deleted frame.
        /// </summary>
        void DeleteReferenceFrame(ReferenceFrameUID uid);

        // SUBSCRIPTIONS
        // Subscribe to job state changed  - loaded or unloaded
        void SubscribeTo_JobStateChanged(JobStateChangedDelegate del);
        /// <summary>
        /// Pass the same delegate instance used to subscribe so the matching registration can be
        /// removed.
        /// </summary>
        void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del);

        // Subscribe to Job state changed - UID tree is updated in this job
        void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del);
        void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del);

        // Subscribe to when we update the Positioning tree
        void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del);
        void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del);

        // Observation specific
        void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi, double dMaxDataRateHertz);
        /// <summary>
        /// The source is matched by value through ObservationSubscriptionSource.Equals, so a fresh
        /// instance with the same four fields identifies the same subscription.
        /// </summary>
        void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oi);
    }

    // "Standard" type defintitions
    // Standard delegate defintions
    public delegate void JobStateChangedDelegate(object sender, bool bLoaded);
    public delegate void JobUIDTreeChangedDelegate(object sender, BaseUIDTree tree);
    public delegate void ObservationDataDelegate(object sender, ObservationDataEventArgs ea);
    /// <summary>
    /// Each inner list is one branch of reference frames in the positioning tree.
    /// </summary>
    public delegate void PositioningTreeChangedDelegate(object sender, List<List<ReferenceFrameUID>> positioningTree);
}
