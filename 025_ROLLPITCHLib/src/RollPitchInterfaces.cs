// Interop declarations of the RollPitch ActiveX control that the generated files use but do not hold:
// the coclass interface, the event interface, and the AutoScale and SnailTrail properties that AxRollPitch calls.
namespace ROLLPITCHLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass lets code write new RollPitch() and receive a RollPitchClass object; the Guid is the
    /// interface identity requested from the COM object.
    /// </summary>
    [ComImport, Guid("2FB17D09-E794-4EBE-98EB-D9DE1B7F587D"), CoClass(typeof(RollPitchClass))]
    public interface RollPitch : _DRollPitch, _DRollPitchEvents_Event
    {
    }

    /// <summary>
    /// ComEventInterface pairs the source interface with its provider; FHidden and
    /// ComVisible(false) keep this view out of COM.
    /// </summary>
    [ComEventInterface(typeof(_DRollPitchEvents), typeof(_DRollPitchEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DRollPitchEvents_Event
    {
    }

    public partial interface _DRollPitch
    {
        /// <summary>
        /// AutoScale is an int under dispatch id 1, and its getter and setter carry that same id.
        /// </summary>
        [DispId(1)]
        int AutoScale { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// SnailTrail is an int under id 2, the id the class's SnailTrail also uses.
        /// </summary>
        [DispId(2)]
        int SnailTrail { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
    }

    public partial class RollPitchClass
    {
        /// <summary>
        /// With extern and InternalCall there is no managed body; the runtime routes the call to
        /// the COM object under id 1.
        /// </summary>
        [DispId(1)]
        public virtual extern int AutoScale { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// The class ids must equal the interface ids so that both declarations describe one
        /// member.
        /// </summary>
        [DispId(2)]
        public virtual extern int SnailTrail { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
    }
}
