// Interop declarations of the Velocity ActiveX control that the generated file uses but does not hold:
// the coclass interface and the (empty) event interfaces.
namespace VELOCITYLib
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("FE1ECD0E-2716-4F16-98D2-2AEAA841C6F3"), CoClass(typeof(VelocityClass))]
    public interface Velocity : _DVelocity, _DVelocityEvents_Event
    {
    }

    [ComImport, Guid("55352B95-FF59-422B-9DA6-9CBCE3A896B0"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DVelocityEvents
    {
    }

    [ComEventInterface(typeof(_DVelocityEvents), typeof(_DVelocityEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DVelocityEvents_Event
    {
    }
}
