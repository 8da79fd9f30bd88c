// Interop declarations of the RealAttitude ActiveX control that the generated files use but do not hold:
// the coclass interface, the (empty) event interfaces, and the ModelType property that AxRealAttitude calls.
namespace REALATTITUDELib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("79B36786-0925-4393-B0FD-0E6223EAFDDD"), CoClass(typeof(RealAttitudeClass))]
    public interface RealAttitude : _DRealAttitude, _DRealAttitudeEvents_Event
    {
    }

    [ComImport, Guid("B39E6E61-0F27-4AF9-B0D7-EBA69482F946"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DRealAttitudeEvents
    {
    }

    [ComEventInterface(typeof(_DRealAttitudeEvents), typeof(_DRealAttitudeEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DRealAttitudeEvents_Event
    {
    }

    public partial interface _DRealAttitude
    {
        [DispId(1)]
        int ModelType { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
    }

    public partial class RealAttitudeClass
    {
        [DispId(1)]
        public virtual extern int ModelType { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
    }
}
