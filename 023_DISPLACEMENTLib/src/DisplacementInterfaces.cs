// Interop declarations of the Displacement ActiveX control that the generated files use but do not hold:
// the coclass interface, the event interface, and the Heave properties that AxDisplacement calls.
namespace DISPLACEMENTLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass lets code write new Displacement() and receive a DisplacementClass object; the Guid
    /// is the identity the runtime asks the COM object for.
    /// </summary>
    [ComImport, Guid("2EA4520D-01CE-4FEF-941F-B5741A3F39AE"), CoClass(typeof(DisplacementClass))]
    public interface Displacement : _DDisplacement, _DDisplacementEvents_Event
    {
    }

    /// <summary>
    /// ComEventInterface ties the source interface to its event provider; FHidden and
    /// ComVisible(false) keep this managed-only view out of COM.
    /// </summary>
    [ComEventInterface(typeof(_DDisplacementEvents), typeof(_DDisplacementEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DDisplacementEvents_Event
    {
    }

    public partial interface _DDisplacement
    {
        /// <summary>
        /// Heave has dispatch id 1, and both the getter and the setter carry that same id.
        /// </summary>
        [DispId(1)]
        double Heave { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// HeaveSpan has id 2, the value the class's HeaveSpan also carries.
        /// </summary>
        [DispId(2)]
        double HeaveSpan { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
    }

    public partial class DisplacementClass
    {
        /// <summary>
        /// An extern member with InternalCall has no managed body, so the runtime supplies the call
        /// to the COM object under id 1.
        /// </summary>
        [DispId(1)]
        public virtual extern double Heave { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// Each id here equals the interface's, so the class and the interface name the same
        /// member.
        /// </summary>
        [DispId(2)]
        public virtual extern double HeaveSpan { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
    }
}
