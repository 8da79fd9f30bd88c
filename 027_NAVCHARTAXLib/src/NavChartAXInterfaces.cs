// Interop declarations of the NavChartAX ActiveX control that the generated files use but do not hold:
// the coclass interface, the event interface that the class and the provider implement,
// and the properties (DispIds 1 to 49) that AxNavChartAX calls.
namespace NAVCHARTAXLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// CoClass lets code write new NavChartAX() and receive a NavChartAXClass object; the Guid is
    /// the interface identity requested from the COM object.
    /// </summary>
    [ComImport, Guid("CD997A0C-5997-4372-9D1C-2038594E3BB3"), CoClass(typeof(NavChartAXClass))]
    public interface NavChartAX : _DNavChartAX, _DNavChartAXEvents_Event
    {
    }

    /// <summary>
    /// ComEventInterface links the source interface to its provider, which hooks events up; FHidden
    /// and ComVisible(false) keep this managed view out of COM.
    /// </summary>
    [ComEventInterface(typeof(_DNavChartAXEvents), typeof(_DNavChartAXEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DNavChartAXEvents_Event
    {
    }

    public partial interface _DNavChartAX
    {
        /// <summary>
        /// Ids here run from 1 to 49 with no gaps, and each getter and setter repeats its
        /// property's id.
        /// </summary>
        [DispId(1)]
        int CentreObject { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// RangeRingedObject is an int under id 2, the same id as its twin in NavChartAXClass.
        /// </summary>
        [DispId(2)]
        int RangeRingedObject { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
        /// <summary>
        /// ChartOrientation is an int under id 3; the interface gives no named values for it.
        /// </summary>
        [DispId(3)]
        int ChartOrientation { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)] set; }
        /// <summary>
        /// UserDefinedChartAngle is a double under id 4, and the class declaration uses the same
        /// id.
        /// </summary>
        [DispId(4)]
        double UserDefinedChartAngle { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)] set; }
        /// <summary>
        /// RadarRange is a double under id 5, matching the class property's id.
        /// </summary>
        [DispId(5)]
        double RadarRange { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)] set; }
        /// <summary>
        /// DisplayUnits is an int under id 6; the interface does not name its allowed values.
        /// </summary>
        [DispId(6)]
        int DisplayUnits { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)] set; }
        /// <summary>
        /// RangeLinesVisible is a bool under id 7, and in COM interop a bool is marshalled as
        /// VARIANT_BOOL by default.
        /// </summary>
        [DispId(7)]
        bool RangeLinesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)] set; }
        /// <summary>
        /// RadarBkgndColour is an int under id 8, like every colour property in this interface.
        /// </summary>
        [DispId(8)]
        int RadarBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)] set; }
        /// <summary>
        /// RadarLinesColour is an int under id 9, matching the class declaration.
        /// </summary>
        [DispId(9)]
        int RadarLinesColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)] set; }
        /// <summary>
        /// RadarTextColour is an int under id 10, with the same id on both accessors.
        /// </summary>
        [DispId(10)]
        int RadarTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)] set; }
        /// <summary>
        /// PanelBkgndColour is an int under id 11; the class declares the same id.
        /// </summary>
        [DispId(11)]
        int PanelBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)] set; }
        /// <summary>
        /// RadarCompassTextColour is an int under id 12, matching its class twin.
        /// </summary>
        [DispId(12)]
        int RadarCompassTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)] set; }
        /// <summary>
        /// RadarCompassBkgndColour is an int under id 13, with the same id on its getter and
        /// setter.
        /// </summary>
        [DispId(13)]
        int RadarCompassBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] set; }
        /// <summary>
        /// InteractionMode is an int under id 14; the interface does not list its values.
        /// </summary>
        [DispId(14)]
        int InteractionMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)] set; }
        /// <summary>
        /// GraphicsSmoothingMode is an int under id 15, not the System.Drawing enum, so a caller
        /// passes a plain number.
        /// </summary>
        [DispId(15)]
        int GraphicsSmoothingMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)] set; }
        /// <summary>
        /// TextRenderingHint is an int under id 16, likewise a number rather than a managed enum.
        /// </summary>
        [DispId(16)]
        int TextRenderingHint { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)] set; }
        /// <summary>
        /// ErrorEllipseScaleFactor is a double under id 17, matching the class property.
        /// </summary>
        [DispId(17)]
        double ErrorEllipseScaleFactor { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(17)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(17)] set; }
        /// <summary>
        /// PanelDescriptiveTextColour is an int under id 18, with both accessors on that id.
        /// </summary>
        [DispId(18)]
        int PanelDescriptiveTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(18)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(18)] set; }
        /// <summary>
        /// AutoScaleOnVehiclesOnly is a bool under id 19, which marshals as VARIANT_BOOL by
        /// default.
        /// </summary>
        [DispId(19)]
        bool AutoScaleOnVehiclesOnly { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(19)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(19)] set; }
        /// <summary>
        /// WayPointsVisible is a bool under id 20, matching the class declaration.
        /// </summary>
        [DispId(20)]
        bool WayPointsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] set; }
        /// <summary>
        /// FixPointsVisible is a bool under id 21, with the same id on both accessors.
        /// </summary>
        [DispId(21)]
        bool FixPointsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(21)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(21)] set; }
        /// <summary>
        /// ErrorEllipsesVisible is a bool under id 22; the class uses the same id.
        /// </summary>
        [DispId(22)]
        bool ErrorEllipsesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(22)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(22)] set; }
        /// <summary>
        /// OffsetsVisible is a bool under id 23, matching its class twin.
        /// </summary>
        [DispId(23)]
        bool OffsetsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(23)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(23)] set; }
        /// <summary>
        /// WatchCirclesVisible is a bool under id 24, with the same id repeated on getter and
        /// setter.
        /// </summary>
        [DispId(24)]
        bool WatchCirclesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(24)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(24)] set; }
        /// <summary>
        /// DiagnosticMode is a bool under id 25, and the class carries the same id.
        /// </summary>
        [DispId(25)]
        bool DiagnosticMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(25)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(25)] set; }
        /// <summary>
        /// RadarShapesColour is an int under id 26, the same integer form as the other colours.
        /// </summary>
        [DispId(26)]
        int RadarShapesColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(26)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(26)] set; }
        /// <summary>
        /// UseSingleShapeColour is a bool under id 27, matching the class property.
        /// </summary>
        [DispId(27)]
        bool UseSingleShapeColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(27)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(27)] set; }
        /// <summary>
        /// WayLinesVisible is a bool under id 28, with both accessors on that id.
        /// </summary>
        [DispId(28)]
        bool WayLinesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(28)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(28)] set; }
        /// <summary>
        /// CompassRingVisible is a bool under id 29; the class declares the same id.
        /// </summary>
        [DispId(29)]
        bool CompassRingVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(29)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(29)] set; }
        /// <summary>
        /// InfoTextTransparency is a double under id 30, and the interface states no range for it.
        /// </summary>
        [DispId(30)]
        double InfoTextTransparency { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)] set; }
        /// <summary>
        /// CompassRingTransparency is a double under id 31, likewise with no stated range.
        /// </summary>
        [DispId(31)]
        double CompassRingTransparency { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(31)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(31)] set; }
        /// <summary>
        /// InfoTextTopRightVisible is a bool under id 32, the first of four corner flags with ids
        /// 32 to 35.
        /// </summary>
        [DispId(32)]
        bool InfoTextTopRightVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32)] set; }
        /// <summary>
        /// InfoTextTopLeftVisible is a bool under id 33, matching the class declaration.
        /// </summary>
        [DispId(33)]
        bool InfoTextTopLeftVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(33)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(33)] set; }
        /// <summary>
        /// InfoTextBottomRightVisible is a bool under id 34, with the same id on both accessors.
        /// </summary>
        [DispId(34)]
        bool InfoTextBottomRightVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34)] set; }
        /// <summary>
        /// InfoTextBottomLeftVisible is a bool under id 35, the last of the corner flags.
        /// </summary>
        [DispId(35)]
        bool InfoTextBottomLeftVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(35)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(35)] set; }
        /// <summary>
        /// InfoTextTopRightColour is an int under id 36; the corner colours take ids 36 to 39 in
        /// the same corner order as the flags.
        /// </summary>
        [DispId(36)]
        int InfoTextTopRightColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)] set; }
        /// <summary>
        /// InfoTextTopLeftColour is an int under id 37, matching its class twin.
        /// </summary>
        [DispId(37)]
        int InfoTextTopLeftColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(37)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(37)] set; }
        /// <summary>
        /// InfoTextBottomRightColour is an int under id 38, with the same id on getter and setter.
        /// </summary>
        [DispId(38)]
        int InfoTextBottomRightColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(38)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(38)] set; }
        /// <summary>
        /// InfoTextBottomLeftColour is an int under id 39, the last corner colour.
        /// </summary>
        [DispId(39)]
        int InfoTextBottomLeftColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(39)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(39)] set; }
        /// <summary>
        /// InfoTextTopRightLabel is a string under id 40, and in COM interop a string is marshalled
        /// as a BSTR by default.
        /// </summary>
        [DispId(40)]
        string InfoTextTopRightLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(40)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(40)] set; }
        /// <summary>
        /// InfoTextTopLeftLabel is a string under id 41; the labels take ids 40 to 43 in the same
        /// corner order.
        /// </summary>
        [DispId(41)]
        string InfoTextTopLeftLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(41)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(41)] set; }
        /// <summary>
        /// InfoTextBottomRightLabel is a string under id 42, matching the class declaration.
        /// </summary>
        [DispId(42)]
        string InfoTextBottomRightLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(42)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(42)] set; }
        /// <summary>
        /// InfoTextBottomLeftLabel is a string under id 43, the last label.
        /// </summary>
        [DispId(43)]
        string InfoTextBottomLeftLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(43)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(43)] set; }
        /// <summary>
        /// InfoTextTopRightValue is a string under id 44; the values take ids 44 to 47, each in the
        /// same corner order as its label.
        /// </summary>
        [DispId(44)]
        string InfoTextTopRightValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(44)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(44)] set; }
        /// <summary>
        /// InfoTextTopLeftValue is a string under id 45, with both accessors on that id.
        /// </summary>
        [DispId(45)]
        string InfoTextTopLeftValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(45)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(45)] set; }
        /// <summary>
        /// InfoTextBottomRightValue is a string under id 46, matching its class twin.
        /// </summary>
        [DispId(46)]
        string InfoTextBottomRightValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(46)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(46)] set; }
        /// <summary>
        /// InfoTextBottomLeftValue is a string under id 47, the last corner value.
        /// </summary>
        [DispId(47)]
        string InfoTextBottomLeftValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(47)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(47)] set; }
        /// <summary>
        /// GridType is an int under id 48; the interface does not name its values.
        /// </summary>
        [DispId(48)]
        int GridType { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(48)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(48)] set; }
        /// <summary>
        /// MeasurementLineVisible is a bool under id 49, the highest id in this interface.
        /// </summary>
        [DispId(49)]
        bool MeasurementLineVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(49)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(49)] set; }
    }

    public partial class NavChartAXClass
    {
        /// <summary>
        /// Each extern property here has no managed body, because InternalCall leaves the call to
        /// the runtime, which forwards it to the COM object by id.
        /// </summary>
        [DispId(1)]
        public virtual extern int CentreObject { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(1)] set; }
        /// <summary>
        /// RangeRingedObject uses id 2, the same id as the interface declaration, so both name one
        /// member.
        /// </summary>
        [DispId(2)]
        public virtual extern int RangeRingedObject { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(2)] set; }
        /// <summary>
        /// ChartOrientation uses id 3, equal to the interface's id.
        /// </summary>
        [DispId(3)]
        public virtual extern int ChartOrientation { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(3)] set; }
        /// <summary>
        /// UserDefinedChartAngle uses id 4, and its type, double, matches the interface.
        /// </summary>
        [DispId(4)]
        public virtual extern double UserDefinedChartAngle { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(4)] set; }
        /// <summary>
        /// RadarRange uses id 5 and is a double, as in the interface.
        /// </summary>
        [DispId(5)]
        public virtual extern double RadarRange { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5)] set; }
        /// <summary>
        /// DisplayUnits uses id 6 and is an int, matching the interface.
        /// </summary>
        [DispId(6)]
        public virtual extern int DisplayUnits { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(6)] set; }
        /// <summary>
        /// RangeLinesVisible uses id 7, and its bool type matches the interface.
        /// </summary>
        [DispId(7)]
        public virtual extern bool RangeLinesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(7)] set; }
        /// <summary>
        /// RadarBkgndColour uses id 8; the name, type and id all agree with the interface.
        /// </summary>
        [DispId(8)]
        public virtual extern int RadarBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(8)] set; }
        /// <summary>
        /// RadarLinesColour uses id 9, equal to the interface's id.
        /// </summary>
        [DispId(9)]
        public virtual extern int RadarLinesColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(9)] set; }
        /// <summary>
        /// RadarTextColour uses id 10, equal to the interface's id.
        /// </summary>
        [DispId(10)]
        public virtual extern int RadarTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(10)] set; }
        /// <summary>
        /// PanelBkgndColour uses id 11 with an int type, as in the interface.
        /// </summary>
        [DispId(11)]
        public virtual extern int PanelBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(11)] set; }
        /// <summary>
        /// RadarCompassTextColour uses id 12, matching the interface.
        /// </summary>
        [DispId(12)]
        public virtual extern int RadarCompassTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(12)] set; }
        /// <summary>
        /// RadarCompassBkgndColour uses id 13, matching the interface.
        /// </summary>
        [DispId(13)]
        public virtual extern int RadarCompassBkgndColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(13)] set; }
        /// <summary>
        /// InteractionMode uses id 14 and is an int, as declared in the interface.
        /// </summary>
        [DispId(14)]
        public virtual extern int InteractionMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(14)] set; }
        /// <summary>
        /// GraphicsSmoothingMode uses id 15, the same plain int as in the interface.
        /// </summary>
        [DispId(15)]
        public virtual extern int GraphicsSmoothingMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(15)] set; }
        /// <summary>
        /// TextRenderingHint uses id 16, again a plain int.
        /// </summary>
        [DispId(16)]
        public virtual extern int TextRenderingHint { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(16)] set; }
        /// <summary>
        /// ErrorEllipseScaleFactor uses id 17 and is a double, matching the interface.
        /// </summary>
        [DispId(17)]
        public virtual extern double ErrorEllipseScaleFactor { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(17)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(17)] set; }
        /// <summary>
        /// PanelDescriptiveTextColour uses id 18, equal to the interface's id.
        /// </summary>
        [DispId(18)]
        public virtual extern int PanelDescriptiveTextColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(18)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(18)] set; }
        /// <summary>
        /// AutoScaleOnVehiclesOnly uses id 19 and is a bool, as declared in the interface.
        /// </summary>
        [DispId(19)]
        public virtual extern bool AutoScaleOnVehiclesOnly { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(19)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(19)] set; }
        /// <summary>
        /// WayPointsVisible uses id 20, matching the interface.
        /// </summary>
        [DispId(20)]
        public virtual extern bool WayPointsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(20)] set; }
        /// <summary>
        /// FixPointsVisible uses id 21, matching the interface.
        /// </summary>
        [DispId(21)]
        public virtual extern bool FixPointsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(21)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(21)] set; }
        /// <summary>
        /// ErrorEllipsesVisible uses id 22, matching the interface.
        /// </summary>
        [DispId(22)]
        public virtual extern bool ErrorEllipsesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(22)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(22)] set; }
        /// <summary>
        /// OffsetsVisible uses id 23, matching the interface.
        /// </summary>
        [DispId(23)]
        public virtual extern bool OffsetsVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(23)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(23)] set; }
        /// <summary>
        /// WatchCirclesVisible uses id 24, matching the interface.
        /// </summary>
        [DispId(24)]
        public virtual extern bool WatchCirclesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(24)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(24)] set; }
        /// <summary>
        /// DiagnosticMode uses id 25 and is a bool, matching the interface.
        /// </summary>
        [DispId(25)]
        public virtual extern bool DiagnosticMode { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(25)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(25)] set; }
        /// <summary>
        /// RadarShapesColour uses id 26 and is an int, like the other colours.
        /// </summary>
        [DispId(26)]
        public virtual extern int RadarShapesColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(26)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(26)] set; }
        /// <summary>
        /// UseSingleShapeColour uses id 27, matching the interface.
        /// </summary>
        [DispId(27)]
        public virtual extern bool UseSingleShapeColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(27)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(27)] set; }
        /// <summary>
        /// WayLinesVisible uses id 28, matching the interface.
        /// </summary>
        [DispId(28)]
        public virtual extern bool WayLinesVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(28)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(28)] set; }
        /// <summary>
        /// CompassRingVisible uses id 29, matching the interface.
        /// </summary>
        [DispId(29)]
        public virtual extern bool CompassRingVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(29)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(29)] set; }
        /// <summary>
        /// InfoTextTransparency uses id 30 and is a double, as in the interface.
        /// </summary>
        [DispId(30)]
        public virtual extern double InfoTextTransparency { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(30)] set; }
        /// <summary>
        /// CompassRingTransparency uses id 31 and is a double, as in the interface.
        /// </summary>
        [DispId(31)]
        public virtual extern double CompassRingTransparency { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(31)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(31)] set; }
        /// <summary>
        /// InfoTextTopRightVisible uses id 32, the start of the corner flags at 32 to 35.
        /// </summary>
        [DispId(32)]
        public virtual extern bool InfoTextTopRightVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(32)] set; }
        /// <summary>
        /// InfoTextTopLeftVisible uses id 33, matching the interface.
        /// </summary>
        [DispId(33)]
        public virtual extern bool InfoTextTopLeftVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(33)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(33)] set; }
        /// <summary>
        /// InfoTextBottomRightVisible uses id 34, matching the interface.
        /// </summary>
        [DispId(34)]
        public virtual extern bool InfoTextBottomRightVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(34)] set; }
        /// <summary>
        /// InfoTextBottomLeftVisible uses id 35, matching the interface.
        /// </summary>
        [DispId(35)]
        public virtual extern bool InfoTextBottomLeftVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(35)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(35)] set; }
        /// <summary>
        /// InfoTextTopRightColour uses id 36, the start of the corner colours at 36 to 39.
        /// </summary>
        [DispId(36)]
        public virtual extern int InfoTextTopRightColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(36)] set; }
        /// <summary>
        /// InfoTextTopLeftColour uses id 37, matching the interface.
        /// </summary>
        [DispId(37)]
        public virtual extern int InfoTextTopLeftColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(37)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(37)] set; }
        /// <summary>
        /// InfoTextBottomRightColour uses id 38, matching the interface.
        /// </summary>
        [DispId(38)]
        public virtual extern int InfoTextBottomRightColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(38)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(38)] set; }
        /// <summary>
        /// InfoTextBottomLeftColour uses id 39, matching the interface.
        /// </summary>
        [DispId(39)]
        public virtual extern int InfoTextBottomLeftColour { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(39)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(39)] set; }
        /// <summary>
        /// InfoTextTopRightLabel uses id 40 and is a string, the start of the labels at 40 to 43.
        /// </summary>
        [DispId(40)]
        public virtual extern string InfoTextTopRightLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(40)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(40)] set; }
        /// <summary>
        /// InfoTextTopLeftLabel uses id 41, matching the interface.
        /// </summary>
        [DispId(41)]
        public virtual extern string InfoTextTopLeftLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(41)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(41)] set; }
        /// <summary>
        /// InfoTextBottomRightLabel uses id 42, matching the interface.
        /// </summary>
        [DispId(42)]
        public virtual extern string InfoTextBottomRightLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(42)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(42)] set; }
        /// <summary>
        /// InfoTextBottomLeftLabel uses id 43, matching the interface.
        /// </summary>
        [DispId(43)]
        public virtual extern string InfoTextBottomLeftLabel { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(43)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(43)] set; }
        /// <summary>
        /// InfoTextTopRightValue uses id 44, the start of the values at 44 to 47.
        /// </summary>
        [DispId(44)]
        public virtual extern string InfoTextTopRightValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(44)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(44)] set; }
        /// <summary>
        /// InfoTextTopLeftValue uses id 45, matching the interface.
        /// </summary>
        [DispId(45)]
        public virtual extern string InfoTextTopLeftValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(45)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(45)] set; }
        /// <summary>
        /// InfoTextBottomRightValue uses id 46, matching the interface.
        /// </summary>
        [DispId(46)]
        public virtual extern string InfoTextBottomRightValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(46)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(46)] set; }
        /// <summary>
        /// InfoTextBottomLeftValue uses id 47, matching the interface.
        /// </summary>
        [DispId(47)]
        public virtual extern string InfoTextBottomLeftValue { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(47)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(47)] set; }
        /// <summary>
        /// GridType uses id 48 and is an int, as in the interface.
        /// </summary>
        [DispId(48)]
        public virtual extern int GridType { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(48)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(48)] set; }
        /// <summary>
        /// MeasurementLineVisible uses id 49 and is a bool; a property added to one declaration
        /// needs the same id, name and type in the other.
        /// </summary>
        [DispId(49)]
        public virtual extern bool MeasurementLineVisible { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(49)] get; [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(49)] set; }
    }
}
