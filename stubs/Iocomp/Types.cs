// Stand-in for the Iocomp plotting library (outside code that no registry serves): the enums,
// value types and delegates that 031 (GraphControl) and 032 (Graph) name.
using System;

namespace Iocomp
{
    internal class NamespaceMarker { }
}

namespace Iocomp.Instrumentation.WF45.Plot
{
    internal class NamespaceMarker { }
}

namespace Iocomp.Types
{
    public enum PlotDataViewMouseMode { Pointer, Navigation, Zoom }
    /// <summary>The command of a toolbar button; a button that sets none resumes tracking.</summary>
    public enum PlotToolBarCommandStyle
    {
        TrackingResumeAll, Separator, TrackingPause, TrackingZoomIn, TrackingZoomOut, AxesScroll, AxesZoom,
        ZoomOut, ZoomIn, ZoomAxesSelection, Select, ZoomBox, DataCursor, DataCursorPointer, DataCursorTool,
        Edit, Copy, Save, Print, PrintPreview, PrinterSetup,
    }
    public enum PlotDataViewAxesControlStyle { None, WidthHeight }
    public enum PlotPenStyle { Solid, Dash }
    public enum PlotBrushStyle { Solid }
    public enum PlotMarkerStyle { Circle, Star5 }
    public enum PlotTrackingStyle { ShowMinimum, ShowRight }
    public enum PlotTrackingAlignFirstStyle { None, RightFixed }
    public enum PrecisionStyle { FixedDecimalPoints, SignificantDigits, Precision2Digits }
    public enum TextFormatDoubleStyle { Number, DateTimeFormat }
    public enum ScaleGeneratorStyle { Auto, Fixed }
    public enum TextRotation { X000, AzimuthVerticalCenter }
    public enum PlotDataCursorMultipleStyle { SingleChannel, EveryChannel }
    public enum BorderStyleControl { None }
    public enum AlignmentQuadSide { Top }
    public enum PlotUnitType { Pixel, Value }
    public enum PlotAutoRotation { None, RotateLeft }
    public enum PlotDockStyleAll { Top }

    /// <summary>A point of double coordinates, in axis units.</summary>
    public struct PointDouble
    {
        public PointDouble(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }
}

namespace Iocomp.Delegates
{
    public delegate void BoundsChangeEventHandler(object sender, Iocomp.Classes.BoundsEventArgs e);
}
