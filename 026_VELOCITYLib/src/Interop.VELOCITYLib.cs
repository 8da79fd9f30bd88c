/*
 * Declares the COM interop types for a Velocity control. VelocityClass is an imported COM class
 * whose extern UpdateVelocity and Reset calls go to the COM object and are matched to the
 * _DVelocity interface by DispId. For events, the provider wraps the object's
 * IConnectionPointContainer. Init looks up the event connection point and creates the list that
 * holds sink helpers, and each helper carries the cookie for its subscription.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace VELOCITYLib
{
    /// <summary>
    /// The helper class to support the _DVelocityEvents events. Use this to siphen out the natural like C# events
    /// out of the interop source.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _DVelocityEvents_SinkHelper : _DVelocityEvents
    {
        /// <summary>
        /// A helper starts unsubscribed, with the cookie at zero.
        /// </summary>
        internal _DVelocityEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }

        /// <summary>
        /// Holds the COM connection cookie returned when this sink is advised, which identifies the
        /// subscription when it is later removed.
        /// </summary>
        public int m_dwCookie;
    }

    /// <summary>
    /// The event provider class for the _DVelocityEvents events.
    /// </summary>
    internal sealed partial class _DVelocityEvents_EventProvider : _DVelocityEvents_Event, IDisposable
    {
        /// <summary>
        /// Throws InvalidCastException at construction if the container does not implement
        /// IConnectionPointContainer.
        /// </summary>
        public _DVelocityEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        private void Init()
        {
            IConnectionPoint tmp;
            // Builds the event interface's identifier from a fixed 16-byte array and passes it by
            // reference to FindConnectionPoint.
            Guid g = new Guid(new byte[] { 149, 43, 53, 85, 89, 255, 43, 66, 157, 166, 156, 188, 227, 168, 150, 176 });
            // Fills tmp with the connection point for that interface identifier.
            m_ConnectionPointContainer.FindConnectionPoint(ref g, out tmp);
            m_ConnectionPoint = (IConnectionPoint)tmp;
            // The sink list exists only after Init runs, so sinks can be stored only after that
            // call.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        private IConnectionPointContainer m_ConnectionPointContainer;
        private IConnectionPoint m_ConnectionPoint;

        // System.Collections.ArrayList, to store multiple sinks.
        private System.Collections.ArrayList m_aEventSinkHelpers;
    }

    /// <summary>
    /// The COM component Velocity
    /// </summary>
    [Guid("CAF982BB-3A2F-4D3E-9D28-A6D4C964D68B")]
    [ComSourceInterfaces("VELOCITYLib._DVelocityEvents\0\0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    public class VelocityClass : _DVelocity, VELOCITYLib.Velocity, VELOCITYLib._DVelocityEvents_Event
    {
        // Methods:
        [DispId(0x00000006)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern  void UpdateVelocity(
            [In] double dX, 
            [In] double dY);

        /// <summary>
        /// Each extern method is dispatched by its DispId, which must match the DispId on the same
        /// method in _DVelocity.
        /// </summary>
        [DispId(0x00000007)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern  void Reset();
    }

    #region _DVelocity
    /// <summary>
    /// Uses an IDispatch-only interface, so calls bind by DispId rather than by vtable slot.
    /// </summary>
    [Guid("FE1ECD0E-2716-4F16-98D2-2AEAA841C6F3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DVelocity
    {
        // Methods:
        [DispId(0x00000006)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UpdateVelocity(
            [In] double dX, 
            [In] double dY);

        [DispId(0x00000007)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Reset();
    }
    #endregion _DVelocity
}
