/*
 * Connects .NET handlers to the outgoing event interface of a COM object through the standard
 * connection-point mechanism, and suppresses the warning about missing XML documentation for the
 * public members below. The constructor keeps the object as a connection-point container. The
 * first add call runs Init, which looks up one connection point by a fixed interface ID and
 * creates the helper list. Each add_ method advises a new sink helper that carries the handler and
 * its cookie. Each remove_ method unadvises the first helper whose field for that event equals the
 * handler, and releases the connection point once no helpers remain. Every add and remove locks on
 * the instance, because all event kinds share the one connection point and the one list.
 */
#pragma warning disable 1591

namespace NAVCHARTAXLib {
    internal sealed partial class _DNavChartAXEvents_EventProvider :
        _DNavChartAXEvents_Event, System.IDisposable {
        /// <summary>
        /// Set once, by the constructor, from the object passed in. Init reads it each time the
        /// connection point has to be found again, so it must stay valid for the life of this
        /// provider. No method here releases it or sets it to null.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// Holds one sink helper for each successful add call, of any event kind, in the order they
        /// were added. It is null before the first add and again after the last helper is removed.
        /// The remove methods read that null as "nothing subscribed" and return at once.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null means Init has not run yet, or the last helper was removed and the reference was
        /// released. The add methods test only this field to decide whether to call Init, so it
        /// must be set and cleared together with the helper list. Otherwise an add would reach a
        /// null list or a null connection point.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only from an add method while the instance lock is held. It finds the connection
        /// point and then starts an empty helper list. Any earlier list reference is replaced,
        /// which is correct only because the list is nulled whenever the connection point is
        /// released.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            System.Guid IID_IEventDispatch;
            // The sixteen bytes form the interface ID given to FindConnectionPoint. The lookup
            // succeeds only if the COM object exposes a connection point for exactly this ID, so
            // the bytes must not be changed independently of that object.
            IID_IEventDispatch = new System.Guid(new byte[] {
                209, 253, 108, 156, 67, 76, 209, 77, 157, 3, 227, 88, 88, 243, 64, 230});
            // Through the ComTypes signature, a failing result arrives as an exception rather than
            // a return code. When that happens, neither field below is assigned, the caller's
            // finally block still releases the lock, and the next add call tries Init again.
            m_ConnectionPointContainer.FindConnectionPoint(
                    ref IID_IEventDispatch,
                    out pCP);
            // Assigned only after the lookup has returned, so a throwing lookup never leaves this
            // field half set while the list is still null.
            m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint) pCP);
            // Created after the connection point is stored. Together, the two assignments restore
            // the state that the add methods rely on: both fields non-null.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call gives the handler its own sink helper and its own Advise connection, rather
        /// than combining handlers into one delegate. Two handlers mean two helpers and two
        /// cookies. Adding the same handler twice creates two entries, and it then takes two remove
        /// calls to detach both.
        /// </summary>
        public void add_OpenObjectProperties(
                        _DNavChartAXEvents_OpenObjectPropertiesEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            // Records whether the lock was actually taken. The finally block uses it so that it
            // never calls Exit on a lock this thread does not hold.
            bool bInit = false;
            try {
                // Locks on the provider itself. This serializes every add and remove method
                // against the others, since they all read and replace the same two fields.
                System.Threading.Monitor.Enter(this, ref bInit);
                // Lazy start. The connection point is looked up only when the first handler of any
                // kind is added, or the first one after everything was removed.
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                // A fresh helper on every call. Only the delegate field for this event is set
                // below, so the helper's other delegate fields keep their default values.
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                // Hands the helper to the COM source as a sink and receives the cookie for this
                // connection. If Advise throws, the helper is never added to the list, so the list
                // keeps matching the set of advised sinks.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // The cookie is kept on the helper because the remove method passes exactly this
                // value to Unadvise. Without it, the connection could not be ended.
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OpenObjectPropertiesDelegate = handler;
                // The helper is appended only after Advise has succeeded. Its position in the list
                // is the order that the remove methods search in.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                // Exit runs even if Init or Advise throws, so a failed subscription never leaves
                // the instance locked.
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Searches the list from index 0 for the first helper whose OpenObjectProperties field
        /// equals the handler. Helpers created by other add methods have a null field here and are
        /// skipped. At most one helper is removed per call.
        /// </summary>
        public void remove_OpenObjectProperties(
                        _DNavChartAXEvents_OpenObjectPropertiesEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                // A null list means nothing has been added since construction, or the last helper
                // was already removed. The method then returns without touching the connection
                // point.
                if ((m_aEventSinkHelpers != null)) {
                    // The count is read before any removal. This is safe only because the loop
                    // breaks right after RemoveAt, so the stale count is never used to index the
                    // shorter list.
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Delegate equality compares the target and method, or for multicast
                        // delegates the whole invocation list. A different delegate instance for
                        // the same method on the same object still matches. The null check also
                        // means a null handler never matches anything.
                        if (((sinkHelper.m_OpenObjectPropertiesDelegate != null)
                                    && sinkHelper.m_OpenObjectPropertiesDelegate.Equals(handler))) {
                            // The helper leaves the list before Unadvise is called. If Unadvise
                            // throws, the list no longer holds this helper.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The snapshot count includes the helper just removed, so a count
                            // above one means helpers remain, of any event kind. Example: count 3,
                            // match at index 1. The list shrinks to 2 and the connection point is
                            // kept.
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // Here the count was 1, so the list is now empty. The runtime
                                // wrapper's reference is released, and both fields are cleared so
                                // the next add starts over through Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                // Same guarded release as in the add methods. Only a lock that was really taken is
                // exited.
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Adding this after an OpenObjectProperties handler reuses the existing connection point
        /// without calling Init. The new helper goes in at index 1, and each helper keeps its own
        /// cookie.
        /// </summary>
        public void add_OpenRadarProperties(
                        _DNavChartAXEvents_OpenRadarPropertiesEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                // Each Advise call returns its own cookie, and that cookie belongs to this helper
                // alone. Unadvising one helper therefore leaves the others connected.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OpenRadarPropertiesDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Trace: the list holds [ObjectProperties h1, RadarProperties h2]. Calling remove with h2
        /// reads count=2. At index 0 the radar field is null, so it is skipped. Index 1 matches, so
        /// it is removed and its cookie unadvised. Because 2 &gt; 1 the loop breaks, and h1 stays
        /// connected.
        /// </summary>
        public void remove_OpenRadarProperties(
                        _DNavChartAXEvents_OpenRadarPropertiesEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        // Only the radar field of each helper is compared. A handler registered
                        // through a different add method is never removed here, even if it is the
                        // same delegate.
                        if (((sinkHelper.m_OpenRadarPropertiesDelegate != null)
                                    && sinkHelper.m_OpenRadarPropertiesDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// If every handler was removed earlier, both fields are null again. This call then runs
        /// Init, which finds the connection point anew and starts a fresh list before advising this
        /// helper.
        /// </summary>
        public void add_OpenTextProperties(
                        _DNavChartAXEvents_OpenTextPropertiesEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                // Advise is called while the lock is held. Any call the COM source makes back into
                // this provider on the same thread would enter the lock again, since Monitor
                // allows re-entry from the owning thread.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OpenTextPropertiesDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removing a handler that was never added, or was already removed, walks the whole list
        /// without finding a match. It changes nothing and throws nothing.
        /// </summary>
        public void remove_OpenTextProperties(
                        _DNavChartAXEvents_OpenTextPropertiesEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_OpenTextPropertiesDelegate != null)
                                    && sinkHelper.m_OpenTextPropertiesDelegate.Equals(handler))) {
                            // The removal index is the first match. Any later helpers shift down
                            // by one, which does not matter because the loop stops right after
                            // this.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// With a null handler, Advise still runs and the helper is listed with a null delegate
        /// field. No remove call can match that helper later, because the remove methods skip null
        /// fields.
        /// </summary>
        public void add_ChartRangeChanged(
                        _DNavChartAXEvents_ChartRangeChangedEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Setting the delegate after Advise means that, for an instant, the advised helper
                // has no handler in this field. The lock does not cover calls the COM source makes
                // from another thread.
                sinkHelper.m_ChartRangeChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// If the same handler was added twice, each call removes only the earliest helper holding
        /// it. The later one stays advised until a second call.
        /// </summary>
        public void remove_ChartRangeChanged(
                        _DNavChartAXEvents_ChartRangeChangedEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_ChartRangeChangedDelegate != null)
                                    && sinkHelper.m_ChartRangeChangedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // The stored cookie identifies exactly this helper's connection, so
                            // only this sink stops receiving calls from the source.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // ReleaseComObject lowers the runtime wrapper's reference count on
                                // the connection point. The container field is left as it is, so a
                                // later Init can look the connection point up again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Monitor.Enter with a by-ref flag sets the flag only once the lock is held. If Enter
        /// throws before that, the flag stays false and the finally block skips Exit.
        /// </summary>
        public void add_ObjectPositionChanged(
                        _DNavChartAXEvents_ObjectPositionChangedEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The helper in this add method fills only its ObjectPositionChanged field. A
                // helper therefore never carries handlers for two events at once.
                sinkHelper.m_ObjectPositionChangedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Trace with a single subscription: the list is [ObjectPositionChanged h]. Calling remove
        /// with h reads count=1, matches at index 0, removes it and unadvises it. Because 1 is not
        /// greater than 1, the connection point is released and both fields become null.
        /// </summary>
        public void remove_ObjectPositionChanged(
                        _DNavChartAXEvents_ObjectPositionChangedEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_ObjectPositionChangedDelegate != null)
                                    && sinkHelper.m_ObjectPositionChangedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                // Clearing this field is what makes the next add call run Init
                                // instead of using a released reference.
                                m_ConnectionPoint = null;
                                // Cleared together with the connection point, so the remove
                                // methods see a null list and return early. They never reach
                                // Unadvise on a null connection point.
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same subscription path as the other add methods. Subscribing here affects the shared
        /// list and the shared connection point that every event kind on this instance uses.
        /// </summary>
        public void add_MouseWheelMoved(
                        _DNavChartAXEvents_MouseWheelMovedEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_MouseWheelMovedDelegate = handler;
                // The list grows by one on every successful call, with no check for duplicates.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Only the MouseWheelMoved field is compared, so this call cannot detach a handler
        /// registered for any other event, even the same delegate instance.
        /// </summary>
        public void remove_MouseWheelMoved(
                        _DNavChartAXEvents_MouseWheelMovedEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_MouseWheelMovedDelegate != null)
                                    && sinkHelper.m_MouseWheelMovedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // When other helpers remain, the loop stops here. Only one handler is
                            // detached per call, even if several helpers hold an equal delegate.
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Each add call on any event advances the same list. The list's length is the count that
        /// every remove method reads to decide whether the connection point can be released.
        /// </summary>
        public void add_LeftButtonDown(
                        _DNavChartAXEvents_LeftButtonDownEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                // Advise may fail if the connection point refuses another sink. The exception
                // passes out through the finally block, with the list unchanged and the lock
                // released.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_LeftButtonDownDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Trace with mixed events: the list is [LeftButtonDown h, LeftButtonUp g]. Calling remove
        /// with h gives count=2. Index 0 matches, so it is removed and unadvised, and the loop
        /// breaks. g stays subscribed on the same connection point.
        /// </summary>
        public void remove_LeftButtonDown(
                        _DNavChartAXEvents_LeftButtonDownEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_LeftButtonDownDelegate != null)
                                    && sinkHelper.m_LeftButtonDownDelegate.Equals(handler))) {
                            // RemoveAt on the list shifts later entries down by one. No other code
                            // keeps an index into this list, so the shift affects nothing else.
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The same handler object may be passed here and to add_LeftButtonDown. That creates two
        /// independent helpers with separate cookies, each removable only through its own remove
        /// method.
        /// </summary>
        public void add_LeftButtonUp(
                        _DNavChartAXEvents_LeftButtonUpEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_LeftButtonUpDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// A remove call made while another thread is inside an add method waits on the same lock.
        /// It therefore sees either the list before the new helper was appended or the list after.
        /// </summary>
        public void remove_LeftButtonUp(
                        _DNavChartAXEvents_LeftButtonUpEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_LeftButtonUpDelegate != null)
                                    && sinkHelper.m_LeftButtonUpDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // The snapshot count covers helpers of all event kinds, not just
                            // LeftButtonUp. So a single LeftButtonUp handler is kept connected
                            // while any other event still has a handler.
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Handlers are not combined into one delegate. Each add call costs one more Advise
        /// connection on the COM source.
        /// </summary>
        public void add_RightClickOnRadar(
                        _DNavChartAXEvents_RightClickOnRadarEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The helper's cookie and delegate are both set before it enters the list. The
                // remove methods therefore never see a listed helper without its cookie.
                sinkHelper.m_RightClickOnRadarDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Searches by delegate equality in list order. Removal time grows with the number of
        /// handlers of all kinds registered before the match.
        /// </summary>
        public void remove_RightClickOnRadar(
                        _DNavChartAXEvents_RightClickOnRadarEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_RightClickOnRadarDelegate != null)
                                    && sinkHelper.m_RightClickOnRadarDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // Reached when this was the only helper of any kind left. The
                                // connection-point reference is released here, while the COM
                                // object itself stays reachable through the container field.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// After Init has run once, this call only advises and appends. The lookup by interface ID
        /// happens again only after a full release.
        /// </summary>
        public void add_RightClickOnInfoText(
                        _DNavChartAXEvents_RightClickOnInfoTextEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this one delegate field is filled in. The helpers created by the other add
                // methods leave it null, which is what lets each remove method tell its own
                // helpers apart.
                sinkHelper.m_RightClickOnInfoTextDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Returns quietly if the list is null. So remove before any add, or after all handlers are
        /// gone, does nothing.
        /// </summary>
        public void remove_RightClickOnInfoText(
                        _DNavChartAXEvents_RightClickOnInfoTextEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_RightClickOnInfoTextDelegate != null)
                                    && sinkHelper.m_RightClickOnInfoTextDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise uses the connection point held at this moment. This is the
                            // same object the helper was advised on, because the connection point
                            // is only replaced after the list has been emptied.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Follows the shared pattern: lock, initialize if needed, advise one new helper, store its
        /// cookie and handler, append it, unlock.
        /// </summary>
        public void add_RightClickOnCentreObject(
                        _DNavChartAXEvents_RightClickOnCentreObjectEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Assigning a delegate that is multicast keeps it whole. Removal then needs an
                // equal multicast delegate, not one of its parts.
                sinkHelper.m_RightClickOnCentreObjectDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Equality is tested with the stored delegate as the receiver, so passing null as the
        /// handler returns false rather than throwing.
        /// </summary>
        public void remove_RightClickOnCentreObject(
                        _DNavChartAXEvents_RightClickOnCentreObjectEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_RightClickOnCentreObjectDelegate != null)
                                    && sinkHelper.m_RightClickOnCentreObjectDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Example: list length 4, match at index 0. The list drops to 3, the
                            // connection point stays, and the three remaining helpers keep their
                            // cookies.
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Each helper added here stays advised until remove_RightClickOnNonCentreObject is called
        /// with an equal delegate. No other method in the class unadvises it.
        /// </summary>
        public void add_RightClickOnNonCentreObject(
                        _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Storing the handler is the last field set before the append. From the list's
                // point of view, the helper is complete when it is added.
                sinkHelper.m_RightClickOnNonCentreObjectDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The search starts at index 0 on every call. With duplicates, the oldest subscription is
        /// removed first.
        /// </summary>
        public void remove_RightClickOnNonCentreObject(
                        _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_RightClickOnNonCentreObjectDelegate != null)
                                    && sinkHelper.m_RightClickOnNonCentreObjectDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // After the release, the shared list is discarded as well.
                                // Handlers registered later go into a brand-new list.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Can be called often, on any thread. Every call takes the instance lock and performs one
        /// Advise on the COM connection point.
        /// </summary>
        public void add_MouseMoved(
                        _DNavChartAXEvents_MouseMovedEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only the MouseMoved field is set, so this helper is invisible to every remove
                // method except remove_MouseMoved.
                sinkHelper.m_MouseMovedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matching uses Equals, not reference identity. A new delegate built from the same method
        /// and target removes the earlier subscription.
        /// </summary>
        public void remove_MouseMoved(
                        _DNavChartAXEvents_MouseMovedEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_MouseMovedDelegate != null)
                                    && sinkHelper.m_MouseMovedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise is called while the lock is still held, so no add method
                            // can advise a new helper on this connection point at the same moment.
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// If Init throws here, the exception leaves this method with both fields still null. A
        /// later call to any add method repeats the lookup.
        /// </summary>
        public void add_ChartRecentred(
                        _DNavChartAXEvents_ChartRecentredEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The cookie is already stored by this point. So even if only one field is
                // inspected, every listed helper can be unadvised.
                sinkHelper.m_ChartRecentredDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Trace with an empty match: the list is [ChartRecentred a]. Calling remove with b, where
        /// b is not equal to a, reads count=1. Index 0 does not match, the loop ends, and the list,
        /// the connection point and a all stay in place.
        /// </summary>
        public void remove_ChartRecentred(
                        _DNavChartAXEvents_ChartRecentredEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_ChartRecentredDelegate != null)
                                    && sinkHelper.m_ChartRecentredDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                // The break right after the removal keeps the loop from reading
                                // past the shortened list with the old count.
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The subscription lasts until the matching remove call. Dispose on this class does not
        /// end it.
        /// </summary>
        public void add_AddWayPoint(
                        _DNavChartAXEvents_AddWayPointEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The helper carries this handler in its AddWayPoint field. All its other event
                // fields stay null.
                sinkHelper.m_AddWayPointDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The outcome depends on the list's state before the call. It may do nothing, detach one
        /// helper, or detach the last helper and release the connection point.
        /// </summary>
        public void remove_AddWayPoint(
                        _DNavChartAXEvents_AddWayPointEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_AddWayPointDelegate != null)
                                    && sinkHelper.m_AddWayPointDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                // Nulling the field right after the release means no later code on
                                // this instance can use the released reference.
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Uses the same advise-per-handler path, so subscribing to this event also keeps the
        /// shared connection point alive for as long as the handler is registered.
        /// </summary>
        public void add_FailedCreatingDirectDrawObject(
                        _DNavChartAXEvents_FailedCreatingDirectDrawObjectEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Set after the cookie, following the same order as every other add method, so all
                // helpers are built the same way.
                sinkHelper.m_FailedCreatingDirectDrawObjectDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Searches across helpers of every event kind, but the comparison uses only the
        /// FailedCreatingDirectDrawObject field.
        /// </summary>
        public void remove_FailedCreatingDirectDrawObject(
                        _DNavChartAXEvents_FailedCreatingDirectDrawObjectEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedCreatingDirectDrawObjectDelegate != null)
                                    && sinkHelper.m_FailedCreatingDirectDrawObjectDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // Only the connection point is released. The helper objects that
                                // were advised are simply dropped along with the list.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Each call adds exactly one entry to the list when it succeeds, and none when Init or
        /// Advise throws.
        /// </summary>
        public void add_FailedSettingCooperativeLevel(
                        _DNavChartAXEvents_FailedSettingCooperativeLevelEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // This helper can later be found only through the matching remove method, which
                // checks exactly this field.
                sinkHelper.m_FailedSettingCooperativeLevelDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The lock taken here is the same one the add methods use, so removal never sees a helper
        /// that has been advised but not yet stored.
        /// </summary>
        public void remove_FailedSettingCooperativeLevel(
                        _DNavChartAXEvents_FailedSettingCooperativeLevelEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedSettingCooperativeLevelDelegate != null)
                                    && sinkHelper.m_FailedSettingCooperativeLevelDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // Release happens only when the snapshot count was exactly 1,
                                // which means the list held nothing but the helper just removed.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Shares the connection point found by whichever add method ran Init first. The event kind
        /// does not affect which connection point is used.
        /// </summary>
        public void add_FailedCreatingClipper(
                        _DNavChartAXEvents_FailedCreatingClipperEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // One handler per helper. Adding many handlers for this event produces as many
                // helpers and cookies.
                sinkHelper.m_FailedCreatingClipperDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// After a successful match, exactly one Unadvise call is made for that helper's cookie.
        /// </summary>
        public void remove_FailedCreatingClipper(
                        _DNavChartAXEvents_FailedCreatingClipperEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedCreatingClipperDelegate != null)
                                    && sinkHelper.m_FailedCreatingClipperDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // The container field is kept, so the provider stays usable: a
                                // later add looks the connection point up again.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Both the lock and Init behave exactly as in the other add methods. No setup is specific
        /// to this event.
        /// </summary>
        public void add_FailedSettingHWnd(
                        _DNavChartAXEvents_FailedSettingHWndEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The delegate stays referenced by the listed helper, and so stays reachable,
                // until the matching remove call.
                sinkHelper.m_FailedSettingHWndDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Fields for other events are never compared here. A handler added through another add
        /// method stays in place after this call.
        /// </summary>
        public void remove_FailedSettingHWnd(
                        _DNavChartAXEvents_FailedSettingHWndEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedSettingHWndDelegate != null)
                                    && sinkHelper.m_FailedSettingHWndDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // After this step, the list and the connection point are null
                                // together, which is the state the constructor leaves and the
                                // state Init expects to start from.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The list and the connection point are created by Init under the same lock, so no
        /// concurrent add can create a second list.
        /// </summary>
        public void add_FailedCreatingPrimarySurface(
                        _DNavChartAXEvents_FailedCreatingPrimarySurfaceEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Same order as the other add methods: Advise, then the cookie, then the handler,
                // then the append.
                sinkHelper.m_FailedCreatingPrimarySurfaceDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The loop is bounded by the count read before the search. With no match, every helper is
        /// visited once.
        /// </summary>
        public void remove_FailedCreatingPrimarySurface(
                        _DNavChartAXEvents_FailedCreatingPrimarySurfaceEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedCreatingPrimarySurfaceDelegate != null)
                                    && sinkHelper.m_FailedCreatingPrimarySurfaceDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // Reached only on the last removal. If handlers of other events
                                // remain, the branch with count greater than 1 is taken instead.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Each registered handler is tied to its own cookie, which is kept with it on its helper
        /// until removal.
        /// </summary>
        public void add_FailedToSetClipper(
                        _DNavChartAXEvents_FailedToSetClipperEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Only this field marks the helper as a FailedToSetClipper subscription.
                sinkHelper.m_FailedToSetClipperDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The only state this call changes is the list, the connection point and that one helper's
        /// advise connection.
        /// </summary>
        public void remove_FailedToSetClipper(
                        _DNavChartAXEvents_FailedToSetClipperEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedToSetClipperDelegate != null)
                                    && sinkHelper.m_FailedToSetClipperDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // The release happens before the fields are cleared, while the
                                // reference in m_ConnectionPoint is still available.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// When the first add call of all lands here, this method triggers the connection-point
        /// lookup for the whole instance.
        /// </summary>
        public void add_FailedCreatingSecondarySurface(
                        _DNavChartAXEvents_FailedCreatingSecondarySurfaceEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // A helper created here holds a handler only for this event. It appears in the
                // list alongside helpers of every other kind.
                sinkHelper.m_FailedCreatingSecondarySurfaceDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Finds the helper by handler equality rather than by cookie. Callers never see cookies,
        /// so they identify a subscription only by the delegate they passed in.
        /// </summary>
        public void remove_FailedCreatingSecondarySurface(
                        _DNavChartAXEvents_FailedCreatingSecondarySurfaceEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_FailedCreatingSecondarySurfaceDelegate != null)
                                    && sinkHelper.m_FailedCreatingSecondarySurfaceDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // After this release, an add call on any event starts again from
                                // Init.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Like every add method, the lock and the lazy Init come before any change to the list, so
        /// a failure leaves the list as it was.
        /// </summary>
        public void add_LineAdded(
                        _DNavChartAXEvents_LineAddedEventHandler handler) {
            _DNavChartAXEvents_SinkHelper sinkHelper;
            int cookie;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                sinkHelper = new _DNavChartAXEvents_SinkHelper();
                cookie = 0;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // Stored in the LineAdded field. Only remove_LineAdded inspects that field.
                sinkHelper.m_LineAddedDelegate = handler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Behaves like every other remove method: first equal match, unadvise, and release if it
        /// was the last helper.
        /// </summary>
        public void remove_LineAdded(
                        _DNavChartAXEvents_LineAddedEventHandler handler) {
            int count;
            int index;
            _DNavChartAXEvents_SinkHelper sinkHelper;
            bool bInit = false;
            try {
                System.Threading.Monitor.Enter(this, ref bInit);
                if ((m_aEventSinkHelpers != null)) {
                    count = m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1)) {
                        sinkHelper =
                                ((_DNavChartAXEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                        if (((sinkHelper.m_LineAddedDelegate != null)
                                    && sinkHelper.m_LineAddedDelegate.Equals(handler))) {
                            m_aEventSinkHelpers.RemoveAt(index);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1)) {
                                break;
                            }
                            else {
                                // The final release for this instance happens here when a
                                // LineAdded handler was the only one left.
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                                break;
                            }
                        }
                    }
                }
            }
            finally {
                if (bInit) {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the object does not implement the connection-point
        /// container interface. No connection point is looked up here; that waits for the first add
        /// call.
        /// </summary>
        public _DNavChartAXEvents_EventProvider(object a) {
            m_ConnectionPointContainer =
                ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(a));
        }

        /// <summary>
        /// Only tells the runtime not to finalize this instance. It does not unadvise helpers or
        /// release the connection point; those happen only through the remove methods.
        /// </summary>
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
