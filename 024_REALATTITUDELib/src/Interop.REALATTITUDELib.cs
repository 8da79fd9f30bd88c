/*
 * Declares managed bindings for a COM attitude component, whose methods take roll, pitch, yaw,
 * heading, quaternion, heave and rotation-matrix values. RealAttitudeClass forwards each call
 * through the runtime to the underlying COM object. _DRealAttitude is the matching dispatch
 * interface, with the same dispatch IDs from 2 to 8. The event provider casts a COM object to
 * IConnectionPointContainer and, once Init runs, looks up one connection point by GUID and starts
 * an empty list for sink helpers.
 */
namespace REALATTITUDELib {


    
    /// <summary>
    /// TypeLibType 16 is the Hidden type-library flag, and ClassInterfaceType.None gives the sink
    /// no automatic class interface, so COM sees only the event interface it implements.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(16)))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DRealAttitudeEvents_SinkHelper : _DRealAttitudeEvents {
        
        /// <summary>
        /// Starts at 0 in the constructor; COM connection points use such a cookie to tell one
        /// Advise registration from another when it is later passed to Unadvise.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// The constructor is internal, so only this assembly can create a sink.
        /// </summary>
        internal _DRealAttitudeEvents_SinkHelper() {
            this.m_dwCookie = 0;
        }
    }
    
    /// <summary>
    /// The connection point and sink list stay null until Init runs, so anything that uses them
    /// must call Init first.
    /// </summary>
    internal sealed class _DRealAttitudeEvents_EventProvider : _DRealAttitudeEvents_Event, System.IDisposable {
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        
        private System.Collections.ArrayList m_aEventSinkHelpers;
        
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        
        /// <summary>
        /// Init needs m_ConnectionPointContainer to be non-null already, so it can only work on an
        /// instance built by the constructor from a valid container.
        /// </summary>
        private void Init() {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint pCP = null;
            // The sixteen bytes form the GUID of the event interface whose connection point is
            // requested; the Guid is kept in a local because FindConnectionPoint takes it by ref.
            System.Guid tmp = new System.Guid(new byte[] { 97, 110, 158, 179, 39, 15, 249, 74, 176, 215, 235, 166, 148, 130, 249, 70 });
            // The container returns the connection point for that interface through pCP.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp, out pCP);
            this.m_ConnectionPoint = ((System.Runtime.InteropServices.ComTypes.IConnectionPoint)(pCP));
            // Any earlier sink list is replaced with an empty one, so calling Init again drops the
            // record of sinks added before.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        
        /// <summary>
        /// Only stores the object, without looking anything up; an object that is not an
        /// IConnectionPointContainer makes the cast throw InvalidCastException, while null is
        /// stored as is.
        /// </summary>
        public _DRealAttitudeEvents_EventProvider(object pUnkCP) {
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(pUnkCP));
        }
        
        /// <summary>
        /// Dispose only suppresses finalization; it neither releases the connection point nor
        /// clears the sink list.
        /// </summary>
        public void Dispose() {
            System.GC.SuppressFinalize(this);
        }
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("D117A972-60F6-471C-AFCE-578BE5CFF0A8")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(38)))]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(((short)(0)))]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("REALATTITUDELib._DRealAttitudeEvents\0\0")]
    public partial class RealAttitudeClass : _DRealAttitude, RealAttitude, _DRealAttitudeEvents_Event {
        
        /// <summary>
        /// The runtime routes each extern InternalCall method on this COM-imported class to the COM
        /// object by its DispId, so every ID must match the one on the same member of
        /// _DRealAttitude.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(2)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateRollPitch(double dRoll, double dPitch);
        
        [System.Runtime.InteropServices.DispIdAttribute(((int)(3)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateYaw(double dYaw);
        
        [System.Runtime.InteropServices.DispIdAttribute(((int)(4)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateQuaternion(double q0, double q1, double q2, double q3);
        
        /// <summary>
        /// Heave is passed as three floats, while most other update methods take doubles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(5)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateHeave(float fX, float fY, float fZ);
        
        /// <summary>
        /// The nine floats are passed in the order a through i under dispatch ID 6.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(6)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateRotMatrix(float a, float b, float c, float d, float e, float f, float g, float h, float i);
        
        /// <summary>
        /// The offset is a single float, unlike the double values used for heading in
        /// UpdateRollPitchHeading.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(((int)(7)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void SetHeadingOffset(float fHeadingOffsetDegs);
        
        [System.Runtime.InteropServices.DispIdAttribute(((int)(8)))]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        public virtual extern void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading);
    }
    
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4112)))]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(((short)(2)))]
    [System.Runtime.InteropServices.GuidAttribute("79B36786-0925-4393-B0FD-0E6223EAFDDD")]
    public partial interface _DRealAttitude {
        
        /// <summary>
        /// InterfaceType 2 declares this as a pure IDispatch interface, so calls are bound by these
        /// DispIds rather than by vtable slot; TypeLibType 4112 combines the Dispatchable and
        /// Hidden flags.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateRollPitch(double dRoll, double dPitch);
        
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateYaw(double dYaw);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateQuaternion(double q0, double q1, double q2, double q3);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateHeave(float fX, float fY, float fZ);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateRotMatrix(float a, float b, float c, float d, float e, float f, float g, float h, float i);
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void SetHeadingOffset(float fHeadingOffsetDegs);
        
        /// <summary>
        /// Dispatch ID 8 takes heading as a third double; it is the only method here that sets
        /// roll, pitch and heading in one call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading);
    }
}
