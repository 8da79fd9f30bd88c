using System;
using System.Drawing;

namespace Ixmebex.UI
{
    /// <summary>
    /// States that an acoustic path for a project can be in, from the most urgent to least urgent
    /// </summary>
    public enum AcousticPathState : int
    {
        /// <summary>
        /// An attempt to transmit an interrogate is made - normal state.
        /// One of Red, Amber or Green must also be indicated.
        /// </summary>
        Transmit,
        /// <summary>
        /// Reply in last sample has been received, but the quality is doubtful. It could be echoes, a
        /// loss or reduction of Eb/No.
        /// </summary>
        ReceiveRed,
        /// <summary>
        /// Missed reply to a pulse indicating a possible change in state
        /// </summary>
        ReceiveAmber,
        /// <summary>
        /// Reply in last sample has been received.
        /// </summary>
        ReceiveGreen,
        /// <summary>
        /// The SurfaceSinkUnit has picked up something, but the data is probably not from an answer from
        /// the intended RT. This can also indicate that a surface path has just been opened.
        /// </summary>
        ReceiveDeepSkyBlue,
        /// <summary>
        /// Reserved for future use.
        /// </summary>
        Information,
        /// <summary>
        /// Place holder for the number of states available to this enumerator.
        /// Used as an array size to store information on the number of objects found in a given state
        /// </summary>
        MaxStates,
        /// <summary>
        /// The main UI's name for a good (green) range line: ReceiveGreen.
        /// </summary>
        Unit = ReceiveGreen,
        /// <summary>
        /// The main UI's name for a rejected (deep sky blue) range line: ReceiveDeepSkyBlue.
        /// </summary>
        Rejected = ReceiveDeepSkyBlue,
        /// <summary>
        /// The main UI's name for a doubtful (red) range line: ReceiveRed.
        /// </summary>
        Dodgy = ReceiveRed,
    }

    /// <summary>
    /// <para>A collection of bit masks to enable or disable the display of various information boxes
    /// that float above every ObjectType plotted on screen.</para>
    /// <para>Use the bitwise | operator to combine these masks such that information appearing in the
    /// four corners of an object in a display may be combined</para>
    /// <para>e.g. source.enabledInfoBoxes = source.enabledInfoBoxes | InfoBox.TopLeft;</para>
    /// </summary>
    [Flags]
    public enum InfoBox : uint
    {
        /// <summary>
        /// No information boxes
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Bitwise mask of information box that should be displayed in the Top-Left corner
        /// </summary>
        TopLeft = 0x1,
        /// <summary>
        /// Bitwise mask of information box that should be displayed in the Top-Right corner
        /// </summary>
        TopRight = 0x2,
        /// <summary>
        /// Bitwise mask of information box that should be displayed in the Bottom-Left corner
        /// </summary>
        BottomLeft = 0x4,
        /// <summary>
        /// Bitwise mask of information box that should be displayed in the Bottom-Right corner
        /// </summary>
        BottomRight = 0x8,
        /// <summary>
        /// All four information boxes
        /// </summary>
        All = 0xF,
        /// <summary>
        /// The main UI's name for the box that shows the INS quality: BottomRight.
        /// </summary>
        InsQuality = BottomRight
    }

    /// <summary>
    /// <para>A collection of bit masks to enable or disable the display of various types of object in
    /// positional charts, i.e. BeaconCharts, TrackCharts and ObjectPlotChart components</para>
    /// <para>Use the bitwise | operator to combine these masks such that information appearing in the
    /// four corners of an object in a display may be combined</para>
    /// <para>e.g. source.enabledObjects = source.enabledObjects | ObjectType.Drawings | ObjectType.Beacons;</para>
    /// </summary>
    [Flags]
    public enum ObjectType : uint
    {
        /// <summary>
        /// Bitwise mask with no objects enabled
        /// </summary>
        None = 0x0, // 000000000000000  No Visible Objects
        /// <summary>
        /// Bitwise mask with surface vehicles enabled
        /// </summary>
        SurfaceVehicle = 0x1, // 000000000000001
        /// <summary>
        /// Bitwise mask with underwater (or subsea) vehicles enabled
        /// </summary>
        SubseaVehicle = 0x2, // 000000000000010
        /// <summary>
        /// Bitwise mask with mobile beacons enabled
        /// </summary>
        MobileBeacon = 0x4, // 000000000000100
        /// <summary>
        /// Bitwise mask with Calibrating Beacons enabled
        /// </summary>
        CalibratingBeacon = 0x8, // 000000000001000
        /// <summary>
        /// Bitwise mask with Array Beacons enabled
        /// </summary>
        ArrayBeacon = 0x10, // 000000000010000
        /// <summary>
        /// Bitwise mask with waypoints enabled
        /// </summary>
        WayPoint = 0x20, // 000000000100000
        /// <summary>
        /// Bitwise mask with reference points enabled
        /// </summary>
        VehicleReferencePoint = 0x40, // 000000001000000
        /// <summary>
        /// Bitwise mask with the drag points for range-bearing lines enabled
        /// </summary>
        RangeBearingLineDragPoint = 0x80, // 000000010000000
        /// <summary>
        /// Bitwise mask with the drag points for run lines enabled
        /// </summary>
        RunLineDragPoint = 0x100, // 000000100000000
        /// <summary>
        /// Bitwise mask with the drag points for regions enabled
        /// </summary>
        RegionDragPoint = 0x200, // 000001000000000
        /// <summary>
        /// Bitwise mask with fix points enabled
        /// </summary>
        FixPoint = 0x400, // 000010000000000
        /// <summary>
        /// Bitwise mask with all types of beacon except avionics types enabled
        /// </summary>
        Beacon = MobileBeacon | CalibratingBeacon | ArrayBeacon, // 000000000011100
        /// <summary>
        /// Bitwise flag to hide objects
        /// </summary>
        Invisible = 0x80000000,
        /// <summary>
        /// Bitwise mask with all objects enabled
        /// </summary>
        All = 0xFFFF,
        /// <summary>
        /// The main UI's name for the INS-carrying subsea vehicle: SubseaVehicle.
        /// </summary>
        INS = SubseaVehicle,
        /// <summary>
        /// The main UI's name for the surface vessel: SurfaceVehicle.
        /// </summary>
        Vessel = SurfaceVehicle,
        /// <summary>
        /// The main UI's name for a long-baseline (array) beacon: ArrayBeacon.
        /// </summary>
        LBL = ArrayBeacon
    }

    /// <summary>
    /// Enumerator to indicate which units the clickable swatch (colour palette) button defines.
    /// Currently only relevant to the <see cref="RangeBearingLines.Line">RangeBearingLine</see>
    /// </summary>
    public enum Unit : int
    {
        /// <summary>
        /// Unitless - or something has gone wrong.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// British, German, Chinese, Canadian etc. metres
        /// </summary>
        DistanceMetres = 100,
        /// <summary>
        /// US Survey Feet
        /// </summary>
        DistanceUSSurveyFeet,
        /// <summary>
        /// What you think they are
        /// </summary>
        DistanceMilliMetres,
        /// <summary>
        /// Tourist feet
        /// </summary>
        DistanceInternationalFeet,
        /// <summary>
        /// Latitude and longitude
        /// </summary>
        LatLong
    }

    /// <summary>
    /// Enumerator to define what UI mode has been selected by the user.
    /// This enumerator serves no real purpose in the D2DChartCore library,
    /// but may have use in other D2DChartCore derived classes.
    /// </summary>
    public enum UIMode : int
    {
        /// <summary>
        /// Default mode, simply panning around the chart using the mouse.
        /// </summary>
        Pan,
        /// <summary>
        /// Drawing a <see cref="RangeBearingLines.Line">RangeBearingLine</see>
        /// </summary>
        DrawRangeBearingLine,
        /// <summary>
        /// Dropping a waypoint
        /// </summary>
        AddWayPoint,
        /// <summary>
        /// Editing a <see cref="RenderObject.TemplateRunLine">Run Line Template</see>
        /// </summary>
        EditRunLineTemplate,
        /// <summary>
        /// Moving an object around - usually beacons and waypoints.
        /// </summary>
        MoveObject,
        /// <summary>
        /// Reporting mouse position under a different UI Mode
        /// </summary>
        MouseCoordinates,
        /// <summary>
        /// Drawing a <see cref="Polygon">Region</see>
        /// </summary>
        DrawRegion
    }

    /// <summary>
    /// Enumerator allowing selection of the graphics rendering mode for
    /// the D2DChartCore.CustomRenderPanel control
    /// </summary>
    public enum RenderModes : int
    {
        /// <summary>
        /// Uses a DeviceContext (<see cref="SharpDX.Direct2D1.RenderTarget">RenderTarget</see>)
        /// to render the entire chart as-and-when requested, not updating the display in real time.
        /// </summary>
        DCRenderTarget,
        /// <summary>
        /// Creates a (<see cref="SharpDX.Direct2D1.BitmapRenderTarget">BitmapRenderTarget</see>)
        /// to render static information onto a display, a new bitmap is created on a Paint event.
        /// Then copies this bitmap, overlays dynamic content and then displays the result as-and-when
        /// requested. Not updating the display in real time with dynamic data.
        /// </summary>
        BitmapRenderTargetOnPaint,
        /// <summary>
        /// Creates a (<see cref="SharpDX.Direct2D1.BitmapRenderTarget">BitmapRenderTarget</see>)
        /// to render static information onto a display, a new bitmap is created on a Paint event.
        /// Then copies this bitmap, overlays dynamic content and then displays the result as-and-when
        /// requested, updating static information in real time as data becomes available.
        /// </summary>
        BitmapRenderTargetRealTime,
        /// <summary>
        /// Deprecated - No longer used.
        /// </summary>
        HwndRenderTarget
    }
    /// <summary>
    /// Enumerator to define styles of grid available to a <see cref="IxmebexUI.Grid.Native">Grid</see> in a
    /// BeaconChart or TrackPlot
    /// </summary>
    public enum GridStyle : int
    {
        /// <summary>
        /// Enumerator to indicate no grid is displayed
        /// </summary>
        None = 0,
        /// <summary>
        /// Enumerator to indicate grid is a single grid and is at absolute locations required by the user
        /// </summary>
        Absolute = 1,
        /// <summary>
        /// Enumerator to indicate grid is an origin based grid and moves as the programmer moves the
        /// origin of the chart
        /// </summary>
        Relative = 2
    }
    /// <summary>
    /// Orientation of the chart
    /// </summary>
    public enum ChartOrientation  : int
    {
        /// <summary>
        /// No chart orientation selected
        /// </summary>
        None = 0,
        /// <summary>
        /// North Up
        /// </summary>
        NorthUp = 1,
        /// <summary>
        /// Bow Up
        /// </summary>
        BowUp = 2,
        /// <summary>
        /// Stern Up
        /// </summary>
        SternUp = 3
    }
    
    /// <summary>
    /// Enumerator to determine the number of history points in each object history to store
    /// </summary>
    public enum AdditionalType : int
    {
        /// <summary>
        /// Used for Acoustic Histories, which are the default, but lots of info in a few points, or Sensor
        /// Histories
        /// </summary>
        Primary = 0,
        /// <summary>
        /// 1/10 of Primary, and for Sensor Histories
        /// </summary>
        A = 1,
        /// <summary>
        /// An even smaller 1/100 of Primary, and for Sensor Histories
        /// </summary>
        B = 2,
        /// <summary>
        /// Enumeration for Acoustic Histories that contain the filtered locations of objects, which are the default histories
        /// </summary>
        FilteredAcoustic = 0,
        /// <summary>
        /// Enumeration for Acoustic Histories that contain the unfiltered locations of objects, for advanced users who want to see more
        /// </summary>
        RawAcoustic = 1,
        /// <summary>
        /// Enumeration for Sensor Histories that are the default.
        /// </summary>
        INS = 2,
        /// <summary>
        /// The maximum number of histories.
        /// </summary>
        MaxSets = 3,
        /// <summary>
        /// Data in objects primary history are good and in GPS, used for Sensor Histories
        /// </summary>
        Accepted = 0,
        /// <summary>
        /// Data in objects primary history are bad or in INS, used for Sensor Histories
        /// </summary>
        Rejected = 1
    }
    
    /// <summary>
    /// Enumeration to determine the shape of the history of a <see cref="RenderObject">RenderObject</see>
    /// </summary>
    public enum HistoryStyle : int
    {
        /// <summary>
        /// Default, circular history on a TrackPlot
        /// </summary>
        Circle = 0,
        /// <summary>
        /// Like a surveyor's plus sign, useful for sensor histories where a black outline is useful to show both sensors if close together
        /// </summary>
        Plus = 1,
        /// <summary>
        /// Like an x, drawn as two interlocking lines, to distinguish from a plus
        /// </summary>
        Cross = 2,
        /// <summary>
        /// Square history points
        /// </summary>
        Square = 3,
        /// <summary>
        /// Previous points are joined, looking similar to a snail trail.
        /// </summary>
        JoinedLines = 4
    }

    /// <summary>
    /// Enumerator to determine the type of pattern to draw by a
    /// <see cref="RenderObject.RunLine">RunLine</see>
    /// </summary>
    public enum RunLineType  : int
    {
        /// <summary>
        /// No run line is selected
        /// </summary>
        None = 0,
        /// <summary>
        /// A circular run line pattern is drawn
        /// </summary>
        Circle=1,
        /// <summary>
        /// Parallel straight lines are drawn - tram lines
        /// </summary>
        TramLines=2,
        /// <summary>
        /// Boustrophedonic (oxen turning) lines are drawn - so called as the lines
        /// look like that of an athlete performing a Lawn Mower Manouevre
        /// </summary>
        LawnMower=3,
        /// <summary>
        /// Runlines drawn in four cardinal points - North, South, East and West.
        /// </summary>
        Cardinal = 4
    }

    /// <summary>
    /// Enumerator to indicate which XML sections to read (or write) when using the library
    /// to save or load state-information for charts (beacon and track) to (or from) XML files.
    /// </summary>
    [Flags]
    public enum XMLLoadType : uint
    {
        /// <summary>
        /// Data to read or write to/from the 'Chart' section of an XML data file is specified, but nothing will be written
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Data to read or write to/from the 'JobSpecificSettings' section of an XML
        /// data file is specified
        /// </summary>
        JobSpecificSettings = 0x1,
        /// <summary>
        /// Data to read or write to/from the 'NonJobSpecificSettings' section of an
        /// XML data file is specified
        /// </summary>
        NonJobSpecificSettings = 0x2,
        /// <summary>
        /// Data to read or write all sections of an XML file is
        /// specified
        /// </summary>
        All = JobSpecificSettings | NonJobSpecificSettings
    }

    /// <summary>
    /// Interface on the CustomD2DControl that allows data transfer from the D2DChartCore
    /// library to an application that is dependent on the D2DChartCore library. This 
    /// interface provides mechanism for converting Eastings and Northings provided by internal
    /// parts of the D2DChartCore library, into Lat/long (Geographical) coordinates understood
    /// by an application.
    /// </summary>
    public interface IGeodesyHelper
    {
        /// <summary>
        /// <para>Notification to the application's code of an event transfer from the
        /// D2DChartCore library. Passes the Eastings and Northings of a local geographic
        /// (UTM) coordinate system, that should ideally be converted by the application
        /// into Geographic, or Lat/long coordinates.</para>
        /// <para>The Longitude and Latitude outputs expect to be formatted {Dir}{Deg} {Min}.{MinDecs} (including space) where:</para>
        /// <para>Dir is 'N' or 'S' for Latitude and 'E' or 'W' for Longitude</para>
        /// <para>Deg is 2 digits for Latitude, and 3 digits for Longitude ('Leading Zeros' as stated by OpenNMEA)</para>
        /// <para>Min is 2 digits</para>
        /// <para>MinDecs is 4 digits</para>
        /// </summary>
        /// <param name="dEasting"></param>
        /// <param name="dNorthing"></param>
        /// <param name="dLongitude"></param>
        /// <param name="dLatitude"></param>
        void ConvertGridToLatLong(double dEasting, double dNorthing, out string dLongitude, out string dLatitude);
    }

    /// <summary>
    /// Enumerator used in TrackPlot Chart that provides on-screen notification that an alert has been triggered in a vehicle's LISTEN window
    /// </summary>
    public enum WatchStatus : int
    {
        /// <summary>
        /// Default state, no LISTEN window will be shown either in the TrackPlot or on a float-over DataStructures.VehicleDataStructure
        /// using this enumerator.
        /// </summary>
        NotTriggered = 0,
        /// <summary>
        /// LISTEN window triggered at the warning level - large amber circle centred on the vehicle.
        /// </summary>
        Warning = 1,
        /// <summary>
        /// LISTEN window triggered at the alarm level - large red circle centred on the vehicle.
        /// </summary>
        Alarm = 2,
        /// <summary>
        /// LISTEN window defined but not triggered at the warning level - small amber circle centred on the vehicle
        /// </summary>
        NotTriggeredWarning = 3,
        /// <summary>
        /// LISTEN window defined but not triggered at the alarm level - small red circle centred on the vehicle
        /// </summary>
        NotTriggeredAlarm = 4,
        /// <summary>
        /// The main UI's name for a watch circle that is not triggered: NotTriggered.
        /// </summary>
        Ok = NotTriggered,
        /// <summary>
        /// The main UI's other name for NotTriggered.
        /// </summary>
        Normal = NotTriggered,
        /// <summary>
        /// The main UI's name for a triggered alarm: Alarm.
        /// </summary>
        Breached = Alarm
    }

    /// <summary>
    /// Internal to this assembly, so code outside it cannot name this enumeration. Each direction
    /// has two names for the same value, so DESC and DESCENDING compare equal, as do ASC and
    /// ASCENDING. Descending is zero, which makes it the value of a default or uninitialised eOrder
    /// field.
    /// </summary>
    enum eOrder : int
    {
        /// <summary>
        /// Zero carries the descending meaning. A field of this type that is never assigned
        /// therefore reads as DESC, not ASC.
        /// </summary>
        DESC = 0,
        /// <summary>
        /// This is an alias of DESC with the same underlying value 0. Enum.GetName, ToString and a
        /// switch cannot tell the two apart, so at most one of them can appear as a case label in a
        /// switch.
        /// </summary>
        DESCENDING = 0,
        /// <summary>
        /// The value 1 means ascending. Any value other than 0 or 1 can still be cast into this
        /// type, and it then matches none of these names.
        /// </summary>
        ASC = 1,
        /// <summary>
        /// This is an alias of ASC with the value 1. Parsing either "ASC" or "ASCENDING" with
        /// Enum.Parse gives the same value, and that value can be written back out under either
        /// name.
        /// </summary>
        ASCENDING = 1
    }
}
