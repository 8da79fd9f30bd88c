/*
 * Declares the COM interop types for a dispatch control that takes roll and pitch values and
 * raises a right-button-down event carrying two integer coordinates. Calls on RollPitchClass go to
 * the COM object by dispatch id. Each handler subscribed through _DRollPitchEvents_EventProvider
 * gets its own sink helper, which is advised on the control's connection point. The control then
 * calls the sink's RightButtonDown, and the sink forwards the call to the stored delegate. The
 * provider's sink list and connection point are only touched while the provider object is locked.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

namespace ROLLPITCHLib
{

    [ComImport, ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl), ComSourceInterfaces("ROLLPITCHLib._DRollPitchEvents\0\0")]
    [Guid("6A793680-31D2-46E7-A14D-95D6F1804186")]
    public partial class RollPitchClass : _DRollPitch, RollPitch, _DRollPitchEvents_Event
    {
        /// <summary>
        /// These members have no managed body; each call is routed to the COM object using the
        /// dispatch id given here.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void UpdateRollPitch(double dRoll, double dPitch);
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Reset();
        /// <summary>
        /// This call takes the same two doubles as UpdateRollPitch but is reached through dispatch
        /// id 5.
        /// </summary>
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void UpdateRollPitchFix(double dRoll, double dPitch);
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("2FB17D09-E794-4EBE-98EB-D9DE1B7F587D")]
    public partial interface _DRollPitch
    {
        /// <summary>
        /// The dispatch ids match those on RollPitchClass, so a call made through this interface
        /// reaches the same member.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UpdateRollPitch(double dRoll, double dPitch);
        [DispId(4)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Reset();
        [DispId(5)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UpdateRollPitchFix(double dRoll, double dPitch);
    }

    /// <summary>
    /// This is the outgoing interface that RollPitchClass names in ComSourceInterfaces; event sinks
    /// implement it.
    /// </summary>
    [ComImport, Guid("CAE25CC1-6E13-4CEE-A3A8-894D73FB931B"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DRollPitchEvents
    {
        [DispId(1)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RightButtonDown(int nX, int nY);
    }

    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DRollPitchEvents_SinkHelper : _DRollPitchEvents
    {

        /// <summary>
        /// The provider sets this only after Advise succeeds, so an event that arrives before then
        /// hits the null check below and is dropped.
        /// </summary>
        public _DRollPitchEvents_RightButtonDownEventHandler m_RightButtonDownDelegate;
        /// <summary>
        /// Advise returns this cookie; remove passes it back to Unadvise to detach this particular
        /// sink.
        /// </summary>
        public int m_dwCookie;
        public void RightButtonDown(int nX, int nY)
        {
            if (m_RightButtonDownDelegate != null)
            {
                m_RightButtonDownDelegate.Invoke(nX, nY);
                return;
            }
            return;
        }

        /// <summary>
        /// Sinks can only be created inside this assembly, by the provider's add accessor.
        /// </summary>
        internal _DRollPitchEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_RightButtonDownDelegate = null;
        }
    }

    [ComVisible(false)]
    public delegate void _DRollPitchEvents_RightButtonDownEventHandler(int nX, int nY);

    internal sealed partial class _DRollPitchEvents_EventProvider : _DRollPitchEvents_Event, IDisposable
    {
        /// <summary>
        /// This comes from the constructor and is read only by Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink per subscribed handler, in the order they were added; it is null before
        /// the first add and again after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Init runs lazily on the first add, and again after the last removal has reset the
        /// connection point. It looks up the connection point by the interface id built from the
        /// byte array.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint connectionPointTemp = null;
            Guid riid = new Guid(new byte[] {

                193,
                92,
                226,
                202,
                19,
                110,
                238,
                76,
                163,
                168,
                137,
                77,
                115,
                251,
                147,
                27

            });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref riid, out connectionPointTemp);
            this.m_ConnectionPoint = (System.Runtime.InteropServices.ComTypes.IConnectionPoint)connectionPointTemp;
            this.m_aEventSinkHelpers = new ArrayList();
            return;
        }

        public event _DRollPitchEvents_RightButtonDownEventHandler RightButtonDown
        {
            add
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_ConnectionPoint == null)
                    {
                        this.Init();
                    }
                    _DRollPitchEvents_SinkHelper sinkHelper = new _DRollPitchEvents_SinkHelper();
                    int cookie = 0;
                    // Advise happens before the delegate is stored, and the cookie it returns is
                    // saved for later removal.
                    this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                    sinkHelper.m_dwCookie = cookie;
                    sinkHelper.m_RightButtonDownDelegate = value;
                    this.m_aEventSinkHelpers.Add(sinkHelper);
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
            // Only the first sink whose delegate equals the handler is detached, so a handler
            // added twice must be removed twice. Removing a handler that was never added changes
            // nothing.
            remove
            {
                Monitor.Enter(this);
                try
                {
                    if (this.m_aEventSinkHelpers != null)
                    {
                        int count = this.m_aEventSinkHelpers.Count;
                        for (int index = 0; index < count; index++)
                        {
                            _DRollPitchEvents_SinkHelper sinkHelper = (_DRollPitchEvents_SinkHelper)this.m_aEventSinkHelpers[index];
                            if ((sinkHelper.m_RightButtonDownDelegate != null) && sinkHelper.m_RightButtonDownDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                                // count was read before RemoveAt, so a value of 1 means the list
                                // is now empty. For example, with one sink, count is 1, the sink
                                // is removed, and the connection point is released and set to
                                // null.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the container is not an
        /// IConnectionPointContainer.
        /// </summary>
        public _DRollPitchEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)container;
            return;
        }

        /// <summary>
        /// This only suppresses finalization; sinks stay advised until their handlers are removed.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            return;
        }
    }

}
