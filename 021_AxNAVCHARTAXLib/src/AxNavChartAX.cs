/*
 * Hosts a COM chart control inside Windows Forms and forwards each property access and method call
 * to the typed interface held in ocx. AxHost creates the control from the class ID.
 * AttachInterfaces then casts the live object into ocx, and CreateSink subscribes a multicaster to
 * the control's event interface; DetachSink later drops that subscription. While ocx is null,
 * every member throws InvalidActiveXStateException naming itself and the kind of access. Values
 * cross unchanged in both directions, with no validation or caching, and control events reach the
 * public .NET events through the internal RaiseOn methods.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace AxNAVCHARTAXLib
{
    /// <summary>
    /// AxHost reads the class ID from ClsidAttribute to create the COM object, and the constructor
    /// passes the same GUID text without braces; the two must stay identical so the wrapper creates
    /// the class it describes. DesignTimeVisible lets the control appear in the designer and
    /// toolbox. DefaultEvent makes a designer double-click add a handler for OpenObjectProperties.
    /// </summary>
    [AxHost.ClsidAttribute("{6fd92fdb-984a-4597-bce0-7407c82d3d61}")]
    [DesignTimeVisible(true)]
    [DefaultEvent("OpenObjectProperties")]
    public class AxNavChartAX : AxHost
    {
        /// <summary>
        /// Typed interface to the running control, which every property and method here goes
        /// through. It is null from construction until AttachInterfaces assigns it, and it stays
        /// null if that cast fails, which is why each member checks it before use.
        /// </summary>
        private NAVCHARTAXLib._DNavChartAX ocx;
        /// <summary>
        /// Only records the class ID with the base class. AxHost creates the COM object itself
        /// later, so ocx is still null when this constructor returns, and any member used at that
        /// point throws.
        /// </summary>
        public AxNavChartAX() : base( "6fd92fdb-984a-4597-bce0-7407c82d3d61")
        {
        }

        /// <summary>
        /// DispId records the dispatch identifier of the matching member on the control's
        /// interface. DesignerSerializationVisibility.Hidden stops the Windows Forms designer from
        /// persisting the value, so a value entered at design time is not saved into the form's
        /// initialisation code; like every property here, set it from code once the control is
        /// live.
        /// </summary>
        [DispId(0x1)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CentreObject
        {
            get
            {
                // Guards against use before AttachInterfaces has supplied ocx. The exception
                // carries the member name and PropertyGet, so a stack trace shows which read came
                // too early.
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CentreObject", ActiveXInvokeKind.PropertyGet);
                }
                // Reads straight from the control on every call. The wrapper keeps no copy, so the
                // result always reflects the control's own current state.
                return ocx.CentreObject;
            }
            set
            {
                if ((ocx == null))
                {
                    // Same guard as the getter, but tagged PropertySet, so a caller can tell a
                    // premature write from a premature read.
                    throw new AxHost.InvalidActiveXStateException("CentreObject", ActiveXInvokeKind.PropertySet);
                }
                // The value is handed over unchecked, and any rules on its range or meaning belong
                // to the control. A failure HRESULT the control returns is turned into an
                // exception by the interop layer and propagates out of this setter.
                ocx.CentreObject = value;
            }
        }

        /// <summary>
        /// Like every property here, it is virtual so a derived wrapper can add checks or logging.
        /// An override that reaches ocx directly instead of calling the base member must repeat the
        /// null guard, because the field is empty before AttachInterfaces.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x2)]
        public virtual int RangeRingedObject
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RangeRingedObject", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RangeRingedObject;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RangeRingedObject", ActiveXInvokeKind.PropertySet);
                }
                ocx.RangeRingedObject = value;
            }
        }

        /// <summary>
        /// ChartOrientation is exchanged as a bare int code. The wrapper defines no enumeration or
        /// allowed range, so the valid codes are whatever the control accepts.
        /// </summary>
        [DispId(0x3)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ChartOrientation
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ChartOrientation", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ChartOrientation;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ChartOrientation", ActiveXInvokeKind.PropertySet);
                }
                ocx.ChartOrientation = value;
            }
        }

        /// <summary>
        /// A double passed through untouched: the wrapper neither normalises nor rounds it. An
        /// angle such as 370 reaches the control as 370, not 10, and any wrapping is left to the
        /// control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x4)]
        public virtual double UserDefinedChartAngle
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UserDefinedChartAngle", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.UserDefinedChartAngle;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UserDefinedChartAngle", ActiveXInvokeKind.PropertySet);
                }
                ocx.UserDefinedChartAngle = value;
            }
        }

        /// <summary>
        /// RadarRange goes across as given, including zero or negative values. The wrapper rejects
        /// nothing, so a caller that needs a positive range has to check it before assigning.
        /// </summary>
        [DispId(0x5)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double RadarRange
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarRange", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarRange;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarRange", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarRange = value;
            }
        }

        /// <summary>
        /// Because nothing is cached, reading DisplayUnits straight after setting it returns what
        /// the control stored. That can differ from the assigned int if the control substitutes
        /// another value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x6)]
        public virtual int DisplayUnits
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DisplayUnits", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DisplayUnits;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DisplayUnits", ActiveXInvokeKind.PropertySet);
                }
                ocx.DisplayUnits = value;
            }
        }

        /// <summary>
        /// Chart-wide flag for range lines. Per-line visibility is set separately through
        /// SetRangeLineVisible, and the wrapper forwards the two independently without combining
        /// them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x7)]
        public virtual bool RangeLinesVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RangeLinesVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RangeLinesVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RangeLinesVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.RangeLinesVisible = value;
            }
        }

        /// <summary>
        /// Colours here are plain ints with no conversion to or from System.Drawing.Color, so the
        /// caller must supply the integer encoding the control expects. The getter's this.ocx
        /// reaches the same field as the unqualified ocx used elsewhere.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x8)]
        public virtual int RadarBkgndColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarBkgndColour", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.RadarBkgndColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarBkgndColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarBkgndColour = value;
            }
        }

        /// <summary>
        /// Another int colour forwarded verbatim. A read returns the control's stored integer, not
        /// a Color object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x9)]
        public virtual int RadarLinesColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarLinesColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarLinesColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarLinesColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarLinesColour = value;
            }
        }

        /// <summary>
        /// Text colour for the radar area, exchanged as an int under the same rules as the other
        /// colour properties.
        /// </summary>
        [DispId(0xa)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RadarTextColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarTextColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarTextColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarTextColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarTextColour = value;
            }
        }

        /// <summary>
        /// Panel background colour as an int. The wrapper keeps no default of its own, so until it
        /// is set the getter returns whatever the control starts with.
        /// </summary>
        [DispId(0xb)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int PanelBkgndColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PanelBkgndColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PanelBkgndColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PanelBkgndColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.PanelBkgndColour = value;
            }
        }

        /// <summary>
        /// Compass text colour at dispatch identifier 0xc. Like its neighbours, it can be read or
        /// written only while ocx is attached.
        /// </summary>
        [DispId(0xc)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int RadarCompassTextColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarCompassTextColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarCompassTextColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarCompassTextColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarCompassTextColour = value;
            }
        }

        /// <summary>
        /// Compass background colour. Text and background colours are separate interop calls, so
        /// each one is sent to the control as soon as its own setter runs, with no batching between
        /// them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0xd)]
        public virtual int RadarCompassBkgndColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarCompassBkgndColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarCompassBkgndColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarCompassBkgndColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarCompassBkgndColour = value;
            }
        }

        /// <summary>
        /// InteractionMode is a raw int code. The wrapper offers no constants for it, so callers
        /// pass the numeric codes the control defines.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0xe)]
        public virtual int InteractionMode
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InteractionMode", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InteractionMode;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InteractionMode", ActiveXInvokeKind.PropertySet);
                }
                ocx.InteractionMode = value;
            }
        }

        /// <summary>
        /// Takes an int, not the System.Drawing.Drawing2D.SmoothingMode enum. A caller casting that
        /// enum to int passes its numeric value, and the wrapper does no mapping between the two.
        /// </summary>
        [DispId(0xf)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int GraphicsSmoothingMode
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GraphicsSmoothingMode", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.GraphicsSmoothingMode;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GraphicsSmoothingMode", ActiveXInvokeKind.PropertySet);
                }
                ocx.GraphicsSmoothingMode = value;
            }
        }

        /// <summary>
        /// Shares its name with the System.Drawing.Text.TextRenderingHint type but is an int
        /// property. Inside this class the bare name refers to the property, so code here that
        /// needs the enum type would have to qualify it.
        /// </summary>
        [DispId(0x10)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int TextRenderingHint
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TextRenderingHint", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.TextRenderingHint;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("TextRenderingHint", ActiveXInvokeKind.PropertySet);
                }
                ocx.TextRenderingHint = value;
            }
        }

        /// <summary>
        /// Chart-wide double, separate from the per-object ellipse values passed to
        /// SetObjectErrorEllipseAttributes. The wrapper neither stores nor combines them, and any
        /// scaling is left to the control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x11)]
        public virtual double ErrorEllipseScaleFactor
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorEllipseScaleFactor", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ErrorEllipseScaleFactor;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorEllipseScaleFactor", ActiveXInvokeKind.PropertySet);
                }
                ocx.ErrorEllipseScaleFactor = value;
            }
        }

        /// <summary>
        /// Descriptive-text colour for the panel, sent as an int in the same encoding as the other
        /// colour properties.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x12)]
        public virtual int PanelDescriptiveTextColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PanelDescriptiveTextColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PanelDescriptiveTextColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("PanelDescriptiveTextColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.PanelDescriptiveTextColour = value;
            }
        }

        /// <summary>
        /// Boolean forwarded as is. AutoScaleNow is a separate method, and nothing in the wrapper
        /// calls it when this flag changes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x13)]
        public virtual bool AutoScaleOnVehiclesOnly
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AutoScaleOnVehiclesOnly", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.AutoScaleOnVehiclesOnly;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("AutoScaleOnVehiclesOnly", ActiveXInvokeKind.PropertySet);
                }
                ocx.AutoScaleOnVehiclesOnly = value;
            }
        }

        /// <summary>
        /// Global toggle for way points, passed as a bool. Changing it issues one interop call and
        /// touches no per-object state in the wrapper.
        /// </summary>
        [DispId(0x14)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool WayPointsVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WayPointsVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.WayPointsVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WayPointsVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.WayPointsVisible = value;
            }
        }

        /// <summary>
        /// Fix-point visibility flag. Each read asks the control again, so frequent reads in a
        /// timer or paint loop each cross into COM.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x15)]
        public virtual bool FixPointsVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FixPointsVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.FixPointsVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("FixPointsVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.FixPointsVisible = value;
            }
        }

        /// <summary>
        /// Chart-wide switch for error ellipses, distinct from SetObjectErrorEllipseVisible, which
        /// takes an object UID. The wrapper forwards each to the control separately.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x16)]
        public virtual bool ErrorEllipsesVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorEllipsesVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ErrorEllipsesVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorEllipsesVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.ErrorEllipsesVisible = value;
            }
        }

        /// <summary>
        /// Offsets visibility flag, forwarded as a bool with no bookkeeping of its own in the
        /// wrapper.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x17)]
        public virtual bool OffsetsVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OffsetsVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.OffsetsVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("OffsetsVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.OffsetsVisible = value;
            }
        }

        /// <summary>
        /// Global watch-circle switch. Per-object visibility and the radius, colour and style go
        /// through SetObjectWatchCircleVisible and SetObjectWatchCircleAttributes.
        /// </summary>
        [DispId(0x18)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool WatchCirclesVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WatchCirclesVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.WatchCirclesVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WatchCirclesVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.WatchCirclesVisible = value;
            }
        }

        /// <summary>
        /// DiagnosticMode is a plain bool on the control. The wrapper adds no diagnostics of its
        /// own when it is true.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x19)]
        public virtual bool DiagnosticMode
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagnosticMode", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DiagnosticMode;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("DiagnosticMode", ActiveXInvokeKind.PropertySet);
                }
                ocx.DiagnosticMode = value;
            }
        }

        /// <summary>
        /// Single colour for radar shapes. How it interacts with UseSingleShapeColour is up to the
        /// control, and that flag is set by its own separate call.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x1a)]
        public virtual int RadarShapesColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarShapesColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.RadarShapesColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("RadarShapesColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.RadarShapesColour = value;
            }
        }

        /// <summary>
        /// Bool that the wrapper sends independently of RadarShapesColour; setting one never
        /// changes the other on the .NET side.
        /// </summary>
        [DispId(0x1b)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool UseSingleShapeColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UseSingleShapeColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.UseSingleShapeColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("UseSingleShapeColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.UseSingleShapeColour = value;
            }
        }

        /// <summary>
        /// Visibility of way lines added through AddWayLine. It is one bool for the whole chart,
        /// with no per-line argument.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x1c)]
        public virtual bool WayLinesVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WayLinesVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.WayLinesVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("WayLinesVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.WayLinesVisible = value;
            }
        }

        /// <summary>
        /// Turns the compass ring on or off. Its transparency is a separate double property,
        /// CompassRingTransparency.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x1d)]
        public virtual bool CompassRingVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CompassRingVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CompassRingVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CompassRingVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.CompassRingVisible = value;
            }
        }

        /// <summary>
        /// Transparency for the info text, a double passed without clamping. The wrapper does not
        /// catch a value outside whatever range the control uses.
        /// </summary>
        [DispId(0x1e)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double InfoTextTransparency
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTransparency", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTransparency;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTransparency", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTransparency = value;
            }
        }

        /// <summary>
        /// Compass ring transparency, forwarded without clamping or rounding, in the same way as
        /// InfoTextTransparency.
        /// </summary>
        [DispId(0x1f)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double CompassRingTransparency
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CompassRingTransparency", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CompassRingTransparency;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("CompassRingTransparency", ActiveXInvokeKind.PropertySet);
                }
                ocx.CompassRingTransparency = value;
            }
        }

        /// <summary>
        /// The four corner info-text blocks each have a visibility, colour, label and value
        /// property, sixteen members following one pattern. This is the top-right visibility flag.
        /// </summary>
        [DispId(0x20)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InfoTextTopRightVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopRightVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopRightVisible = value;
            }
        }

        /// <summary>
        /// Top-left corner visibility. Each corner flag is a separate interop call that changes
        /// nothing else in the wrapper.
        /// </summary>
        [DispId(0x21)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool InfoTextTopLeftVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopLeftVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopLeftVisible = value;
            }
        }

        /// <summary>
        /// Bottom-right visibility at dispatch identifier 0x22. Within each group of four corner
        /// members, the identifiers run top-right, top-left, bottom-right, bottom-left.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x22)]
        public virtual bool InfoTextBottomRightVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomRightVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomRightVisible = value;
            }
        }

        /// <summary>
        /// Bottom-left visibility, the last of the four corner flags.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x23)]
        public virtual bool InfoTextBottomLeftVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomLeftVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomLeftVisible = value;
            }
        }

        /// <summary>
        /// Top-right info-text colour as an int. The getter's this.ocx is the same field the setter
        /// uses without the qualifier.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x24)]
        public virtual int InfoTextTopRightColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightColour", ActiveXInvokeKind.PropertyGet);
                }
                return this.ocx.InfoTextTopRightColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopRightColour = value;
            }
        }

        /// <summary>
        /// Top-left info-text colour, in the same int encoding as the other colour properties.
        /// </summary>
        [DispId(0x25)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int InfoTextTopLeftColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopLeftColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopLeftColour = value;
            }
        }

        /// <summary>
        /// Bottom-right info-text colour. It is set independently of the label and value text,
        /// which go through the string properties further down.
        /// </summary>
        [DispId(0x26)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int InfoTextBottomRightColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomRightColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomRightColour = value;
            }
        }

        /// <summary>
        /// Bottom-left info-text colour, the last of the corner colours at dispatch identifier
        /// 0x27.
        /// </summary>
        [DispId(0x27)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int InfoTextBottomLeftColour
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftColour", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomLeftColour;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftColour", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomLeftColour = value;
            }
        }

        /// <summary>
        /// The dispatch identifier is written in decimal here, but 40 equals 0x28, so it continues
        /// the sequence between 0x27 above and 0x29 below. The label is a string forwarded
        /// unchanged.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(40)]
        public virtual string InfoTextTopRightLabel
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightLabel", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopRightLabel;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightLabel", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopRightLabel = value;
            }
        }

        /// <summary>
        /// Top-left label text, passed to the control as given. The wrapper does no trimming or
        /// length checks.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x29)]
        public virtual string InfoTextTopLeftLabel
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftLabel", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopLeftLabel;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftLabel", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopLeftLabel = value;
            }
        }

        /// <summary>
        /// Bottom-right label. Labels and values are separate strings, so updating one needs no
        /// call to the other.
        /// </summary>
        [DispId(0x2a)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string InfoTextBottomRightLabel
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightLabel", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomRightLabel;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightLabel", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomRightLabel = value;
            }
        }

        /// <summary>
        /// Bottom-left label, closing the label group at 0x2b.
        /// </summary>
        [DispId(0x2b)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string InfoTextBottomLeftLabel
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftLabel", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomLeftLabel;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftLabel", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomLeftLabel = value;
            }
        }

        /// <summary>
        /// Top-right value text. Like the labels, it is a string the wrapper neither formats nor
        /// parses, so the caller must turn numbers into text.
        /// </summary>
        [DispId(0x2c)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string InfoTextTopRightValue
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightValue", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopRightValue;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopRightValue", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopRightValue = value;
            }
        }

        /// <summary>
        /// Top-left value string, forwarded on every set. Assigning the same text twice still makes
        /// two interop calls.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x2d)]
        public virtual string InfoTextTopLeftValue
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftValue", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextTopLeftValue;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextTopLeftValue", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextTopLeftValue = value;
            }
        }

        /// <summary>
        /// Bottom-right value string, with the same pass-through behaviour as the other value
        /// strings.
        /// </summary>
        [DispId(0x2e)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string InfoTextBottomRightValue
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightValue", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomRightValue;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomRightValue", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomRightValue = value;
            }
        }

        /// <summary>
        /// Bottom-left value string, the last of the sixteen corner members.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x2f)]
        public virtual string InfoTextBottomLeftValue
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftValue", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.InfoTextBottomLeftValue;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("InfoTextBottomLeftValue", ActiveXInvokeKind.PropertySet);
                }
                ocx.InfoTextBottomLeftValue = value;
            }
        }

        /// <summary>
        /// GridType is a bare int code chosen by the caller. The wrapper supplies no enumeration
        /// for it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DispId(0x30)]
        public virtual int GridType
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GridType", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.GridType;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("GridType", ActiveXInvokeKind.PropertySet);
                }
                ocx.GridType = value;
            }
        }

        /// <summary>
        /// Measurement line visibility, the final property. Its dispatch identifier 0x31 ends the
        /// run that starts at 0x1 with CentreObject.
        /// </summary>
        [DispId(0x31)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool MeasurementLineVisible
        {
            get
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MeasurementLineVisible", ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MeasurementLineVisible;
            }
            set
            {
                if ((ocx == null))
                {
                    throw new AxHost.InvalidActiveXStateException("MeasurementLineVisible", ActiveXInvokeKind.PropertySet);
                }
                ocx.MeasurementLineVisible = value;
            }
        }

        /// <summary>
        /// Public events a form subscribes to; each fires only through its internal RaiseOn method
        /// below. Events typed with the delegates named after the control's event interface carry
        /// an event-specific argument object. The ones declared as EventHandler carry plain
        /// EventArgs.
        /// </summary>
        public event _DNavChartAXEvents_OpenObjectPropertiesEventHandler OpenObjectProperties;
        public event EventHandler OpenRadarProperties;
        public event _DNavChartAXEvents_ChartRangeChangedEventHandler ChartRangeChanged;
        public event EventHandler OpenTextProperties;
        public event _DNavChartAXEvents_ObjectPositionChangedEventHandler ObjectPositionChanged;
        public event _DNavChartAXEvents_MouseWheelMovedEventHandler MouseWheelMoved;
        public event _DNavChartAXEvents_LeftButtonDownEventHandler LeftButtonDown;
        public event _DNavChartAXEvents_LeftButtonUpEventHandler LeftButtonUp;
        public event _DNavChartAXEvents_RightClickOnRadarEventHandler RightClickOnRadar;
        public event _DNavChartAXEvents_RightClickOnInfoTextEventHandler RightClickOnInfoText;
        public event _DNavChartAXEvents_RightClickOnCentreObjectEventHandler RightClickOnCentreObject;
        public event _DNavChartAXEvents_RightClickOnNonCentreObjectEventHandler RightClickOnNonCentreObject;
        public event _DNavChartAXEvents_MouseMovedEventHandler MouseMoved;
        public event EventHandler ChartRecentred;
        public event _DNavChartAXEvents_AddWayPointEventHandler AddWayPoint;
        /// <summary>
        /// The seven Failed events carry nothing beyond plain EventArgs, so a handler learns only
        /// which of them fired, not why.
        /// </summary>
        public event EventHandler FailedCreatingDirectDrawObject;
        public event EventHandler FailedSettingCooperativeLevel;
        public event EventHandler FailedCreatingClipper;
        public event EventHandler FailedSettingHWnd;
        public event EventHandler FailedCreatingPrimarySurface;
        public event EventHandler FailedToSetClipper;
        public event EventHandler FailedCreatingSecondarySurface;
        /// <summary>
        /// LineAdded uses a typed argument object, unlike the failure events above it.
        /// </summary>
        public event _DNavChartAXEvents_LineAddedEventHandler LineAdded;

        /// <summary>
        /// Per-object calls identify their target by the int nUID and report through a bool from
        /// the control. Here the heading comes back through the ref parameter: the caller's current
        /// value goes in, and the control may overwrite it. The wrapper neither resets it nor
        /// checks the result, so after a false return it holds whatever the control left there.
        /// </summary>
        public virtual bool GetObjectHeading(int nUID, ref double pHeading)
        {
            if ((ocx == null))
            {
                // Methods tag the guard exception with MethodInvoke, which separates them from
                // property reads and writes in the error.
                throw new AxHost.InvalidActiveXStateException("GetObjectHeading", ActiveXInvokeKind.MethodInvoke);
            }
            // The control's result is stored and returned unchanged; the wrapper adds no logging
            // or translation of a false result.
            bool bRet = ocx.GetObjectHeading(nUID, ref pHeading);
            return bRet;
        }

        /// <summary>
        /// Writes one history entry by index. The wrapper does no bounds check against the length
        /// set with SetObjectPositionHistoryLength, so any handling of an out-of-range index is
        /// left to the control.
        /// </summary>
        public virtual bool SetObjectPositionHistory(int nUID, int nHistoryIndex, double dHistoryPositionX, double dHistoryPositionY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectPositionHistory", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectPositionHistory(nUID, nHistoryIndex, dHistoryPositionX, dHistoryPositionY);
            return bRet;
        }

        /// <summary>
        /// Reads one history entry into the two ref doubles in a single interop call, so X and Y
        /// are returned together rather than through two separate requests.
        /// </summary>
        public virtual bool GetObjectPositionHistory(int nUID, int nHistoryIndex, ref double pdHistoryPositionX, ref double pdHistoryPositionY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectPositionHistory", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectPositionHistory(nUID, nHistoryIndex, ref pdHistoryPositionX, ref pdHistoryPositionY);
            return bRet;
        }

        /// <summary>
        /// The length comes back through pnLength. A caller can read it first and then request
        /// entries by index; the index base is defined by the control.
        /// </summary>
        public virtual bool GetObjectPositionHistoryLength(int nUID, ref int pnLength)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectPositionHistoryLength", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectPositionHistoryLength(nUID, ref pnLength);
            return bRet;
        }

        /// <summary>
        /// Sets how many history entries the control keeps for one object. An nLength of zero or
        /// below is forwarded without a check.
        /// </summary>
        public virtual bool SetObjectPositionHistoryLength(int nUID, int nLength)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectPositionHistoryLength", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectPositionHistoryLength(nUID, nLength);
            return bRet;
        }

        /// <summary>
        /// Asks the control to rescale immediately and returns its bool outcome. It takes no
        /// arguments, so the control alone decides which objects the scaling considers.
        /// </summary>
        public virtual bool AutoScaleNow()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AutoScaleNow", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.AutoScaleNow();
            return bRet;
        }

        /// <summary>
        /// Creates a range line with its own UID between a source and a destination object UID, in
        /// the given int colour. The control decides whether a repeated UID replaces the line or
        /// fails.
        /// </summary>
        public virtual bool AddRangeLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AddRangeLine", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.AddRangeLine(nUID, nObjectSourceUID, nObjectDestUID, nColour);
            return bRet;
        }

        /// <summary>
        /// Removes one range line by its UID, the same value that was passed to AddRangeLine.
        /// </summary>
        public virtual bool RemoveRangeLine(int nUID)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveRangeLine", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveRangeLine(nUID);
            return bRet;
        }

        /// <summary>
        /// Clears every range line in one call. Way lines have their own RemoveAllWayLines call.
        /// </summary>
        public virtual bool RemoveAllRangeLines()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveAllRangeLines", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveAllRangeLines();
            return bRet;
        }

        /// <summary>
        /// Per-line visibility, separate from the chart-wide RangeLinesVisible property.
        /// </summary>
        public virtual bool SetRangeLineVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetRangeLineVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetRangeLineVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// The control writes one range line's visibility into the ref bool.
        /// </summary>
        public virtual bool GetRangeLineVisible(int nUID, ref bool pnVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetRangeLineVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetRangeLineVisible(nUID, ref pnVisible);
            return bRet;
        }

        /// <summary>
        /// Recolours an existing range line by UID, with an int colour in the same encoding as
        /// AddRangeLine's nColour.
        /// </summary>
        public virtual bool SetRangeLineColour(int nUID, int nColour)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetRangeLineColour", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetRangeLineColour(nUID, nColour);
            return bRet;
        }

        /// <summary>
        /// Reads one range line's colour into the ref int.
        /// </summary>
        public virtual bool GetRangeLineColour(int nUID, ref int pnColour)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetRangeLineColour", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetRangeLineColour(nUID, ref pnColour);
            return bRet;
        }

        /// <summary>
        /// Takes the same line UID, endpoints and colour as AddRangeLine, plus a duration in
        /// milliseconds forwarded as an int. The wrapper returns when the interop call returns and
        /// keeps no timer of its own.
        /// </summary>
        public virtual bool PulseRangeLine(int nUID, int nObjectSourcdUID, int nObjectDestUID, int nColour, int nMilliseconds)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("PulseRangeLine", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.PulseRangeLine(nUID, nObjectSourcdUID, nObjectDestUID, nColour, nMilliseconds);
            return bRet;
        }

        /// <summary>
        /// Adds a way line between two object UIDs. Beyond AddRangeLine's arguments it takes an int
        /// style code, whose values the control defines.
        /// </summary>
        public virtual bool AddWayLine(int nUID, int nObjectSourceUID, int nObjectDestUID, int nColour, int nStyle)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AddWayLine", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.AddWayLine(nUID, nObjectSourceUID, nObjectDestUID, nColour, nStyle);
            return bRet;
        }

        /// <summary>
        /// Removes one way line by the UID that was given to AddWayLine.
        /// </summary>
        public virtual bool RemoveWayLine(int nUID)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveWayLine", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveWayLine(nUID);
            return bRet;
        }

        /// <summary>
        /// Drops all way lines in one call and returns the control's bool.
        /// </summary>
        public virtual bool RemoveAllWayLines()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveAllWayLines", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveAllWayLines();
            return bRet;
        }

        /// <summary>
        /// Unlike most methods here, it returns an int rather than a success flag; the meaning of
        /// the result, including what signals a miss, is defined by the control. The coordinates
        /// are passed as given with no conversion, so the caller must supply the coordinate space
        /// the control expects.
        /// </summary>
        public virtual int HitTestScreen(int nScreenCoordX, int nScreenCoordY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("HitTestScreen", ActiveXInvokeKind.MethodInvoke);
            }
            int nRet = ocx.HitTestScreen(nScreenCoordX, nScreenCoordY);
            return nRet;
        }

        /// <summary>
        /// Returns nothing, so the only failure a caller can see is an exception: either the
        /// wrapper's own when ocx is null, or one from the interop call.
        /// </summary>
        public virtual void UpdateSecondarySurface()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("UpdateSecondarySurface", ActiveXInvokeKind.MethodInvoke);
            }
            ocx.UpdateSecondarySurface();
        }

        /// <summary>
        /// Reads name visibility for one object through the ref bool. The matching setter is
        /// SetObjectNameVisible, near the end of the method list.
        /// </summary>
        public virtual bool GetObjectNameVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectNameVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectNameVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Sets an object's display name. The string is forwarded without trimming or length
        /// checks.
        /// </summary>
        public virtual bool SetObjectName(int nUID, string sName)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectName", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectName(nUID, sName);
            return bRet;
        }

        /// <summary>
        /// The ref string goes in with the caller's current value and comes back with whatever the
        /// control puts there.
        /// </summary>
        public virtual bool GetObjectName(int nUID, ref string psName)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectName", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectName(nUID, ref psName);
            return bRet;
        }

        /// <summary>
        /// Per-object error ellipse switch, distinct from the chart-wide ErrorEllipsesVisible
        /// property.
        /// </summary>
        public virtual bool SetObjectErrorEllipseVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectErrorEllipseVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectErrorEllipseVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads that per-object switch back into the ref bool.
        /// </summary>
        public virtual bool GetObjectErrorEllipseVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectErrorEllipseVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectErrorEllipseVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Arguments go in the order theta, minor, major. All three are doubles, so swapping minor
        /// and major compiles without complaint, and only the control's handling reveals the
        /// mistake.
        /// </summary>
        public virtual bool SetObjectErrorEllipseAttributes(int nUID, double dTheta, double dMinor, double dMajor)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectErrorEllipseAttributes", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectErrorEllipseAttributes(nUID, dTheta, dMinor, dMajor);
            return bRet;
        }

        /// <summary>
        /// Returns the three ellipse values through ref doubles, in the same theta, minor, major
        /// order as the setter.
        /// </summary>
        public virtual bool GetObjectErrorEllipseAttributes(int nUID, ref double pdTheta, ref double pdMinor, ref double pdMajor)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectErrorEllipseAttributes", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectErrorEllipseAttributes(nUID, ref pdTheta, ref pdMinor, ref pdMajor);
            return bRet;
        }

        /// <summary>
        /// Sets the current position of one object, separate from the indexed entries written by
        /// SetObjectPositionHistory.
        /// </summary>
        public virtual bool SetObjectPosition(int nUID, double dPositionX, double dPositionY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectPosition", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectPosition(nUID, dPositionX, dPositionY);
            return bRet;
        }

        /// <summary>
        /// Reads the current position into two ref doubles in one interop call.
        /// </summary>
        public virtual bool GetObjectPosition(int nUID, ref double pnPositionX, ref double pnPositionY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectPosition", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectPosition(nUID, ref pnPositionX, ref pnPositionY);
            return bRet;
        }

        /// <summary>
        /// Returns the control's bool directly, here an answer about validity rather than a success
        /// flag. A false result alone does not say whether the UID exists.
        /// </summary>
        public virtual bool IsObjectPositionValid(int nUID)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("IsObjectPositionValid", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.IsObjectPositionValid(nUID);
            return bRet;
        }

        /// <summary>
        /// Sends two double offsets for one object, with no unit conversion or sign check on the
        /// way.
        /// </summary>
        public virtual bool SetObjectCRPtoCentre(int nUID, double dOffsetX, double dOffsetY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectCRPtoCentre", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectCRPtoCentre(nUID, dOffsetX, dOffsetY);
            return bRet;
        }

        /// <summary>
        /// Reads those offsets back into the ref doubles.
        /// </summary>
        public virtual bool GetObjectCRPtoCentre(int nUID, ref double pnOffsetX, ref double pnOffsetY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectCRPtoCentre", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectCRPtoCentre(nUID, ref pnOffsetX, ref pnOffsetY);
            return bRet;
        }

        /// <summary>
        /// Turns snail-trail fading on or off for one object.
        /// </summary>
        public virtual bool SetObjectSnailTrailFading(int nUID, bool bFade)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectSnailTrailFading", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectSnailTrailFading(nUID, bFade);
            return bRet;
        }

        /// <summary>
        /// Reads the fading flag into the ref bool.
        /// </summary>
        public virtual bool GetObjectSnailTrailFading(int nUID, ref bool pFading)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectSnailTrailFading", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectSnailTrailFading(nUID, ref pFading);
            return bRet;
        }

        /// <summary>
        /// Shows or hides one object's snail trail, independently of the fading flag.
        /// </summary>
        public virtual bool SetObjectSnailTrailVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectSnailTrailVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectSnailTrailVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads per-object trail visibility into the ref bool.
        /// </summary>
        public virtual bool GetObjectSnailTrailVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectSnailTrailVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectSnailTrailVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Takes no UID, so it applies to the chart as a whole rather than to one object. It
        /// returns the control's bool.
        /// </summary>
        public virtual bool ResetSnailTrails()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("ResetSnailTrails", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.ResetSnailTrails();
            return bRet;
        }

        /// <summary>
        /// Course made good has three separate per-object settings, visibility, a validity flag and
        /// the course value, each set by its own call.
        /// </summary>
        public virtual bool SetObjectCourseMadeGoodVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectCourseMadeGoodVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectCourseMadeGoodVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads the course-made-good visibility for one object.
        /// </summary>
        public virtual bool GetObjectCourseMadeGoodVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectCourseMadeGoodVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectCourseMadeGoodVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Marks the course value valid or not. The wrapper does not tie this to
        /// SetObjectCourseMadeGood, so callers set each as needed.
        /// </summary>
        public virtual bool SetObjectCourseMadeGoodValid(int nUID, bool bValid)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectCourseMadeGoodValid", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectCourseMadeGoodValid(nUID, bValid);
            return bRet;
        }

        /// <summary>
        /// Reads the validity flag into the ref bool.
        /// </summary>
        public virtual bool GetObjectCourseMadeGoodValid(int nUID, ref bool pValid)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectCourseMadeGoodValid", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectCourseMadeGoodValid(nUID, ref pValid);
            return bRet;
        }

        /// <summary>
        /// Course value as a double, forwarded without normalising; for example, 400 is sent as
        /// 400.
        /// </summary>
        public virtual bool SetObjectCourseMadeGood(int nUID, double dCourse)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectCourseMadeGood", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectCourseMadeGood(nUID, dCourse);
            return bRet;
        }

        /// <summary>
        /// Reads the stored course into the ref double.
        /// </summary>
        public virtual bool GetObjectCourseMadeGood(int nUID, ref double pCourse)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectCourseMadeGood", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectCourseMadeGood(nUID, ref pCourse);
            return bRet;
        }

        /// <summary>
        /// Heading, like course made good, has separate valid, visible and value calls.
        /// GetObjectHeading, near the top of the method list, reads the value set by
        /// SetObjectHeading.
        /// </summary>
        public virtual bool SetObjectHeadingValid(int nUID, bool bValid)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectHeadingValid", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectHeadingValid(nUID, bValid);
            return bRet;
        }

        /// <summary>
        /// Reads the heading validity flag.
        /// </summary>
        public virtual bool GetObjectHeadingValid(int nUID, ref bool pValid)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectHeadingValid", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectHeadingValid(nUID, ref pValid);
            return bRet;
        }

        /// <summary>
        /// Shows or hides one object's heading.
        /// </summary>
        public virtual bool SetObjectHeadingVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectHeadingVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectHeadingVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads heading visibility into the ref bool.
        /// </summary>
        public virtual bool GetObjectHeadingVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectHeadingVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectHeadingVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Sends a heading double unchanged, with no normalising of the angle.
        /// </summary>
        public virtual bool SetObjectHeading(int nUID, double dHeading)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectHeading", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectHeading(nUID, dHeading);
            return bRet;
        }

        /// <summary>
        /// Adds an object under the UID that every later per-object call uses, with a parent UID,
        /// an int type code, a name and a starting position. The wrapper checks none of these, so
        /// handling of duplicate or unknown UIDs is left to the control.
        /// </summary>
        public virtual bool AddObject(int nUID, int nParentUID, int nType, string sName, double dPositionX, double dPositionY)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("AddObject", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.AddObject(nUID, nParentUID, nType, sName, dPositionX, dPositionY);
            return bRet;
        }

        /// <summary>
        /// Removes one object by UID. The wrapper does not touch range or way lines that refer to
        /// it.
        /// </summary>
        public virtual bool RemoveObject(int nUID)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveObject", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveObject(nUID);
            return bRet;
        }

        /// <summary>
        /// Clears every object in one call.
        /// </summary>
        public virtual bool RemoveAllObjects()
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("RemoveAllObjects", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.RemoveAllObjects();
            return bRet;
        }

        /// <summary>
        /// Reads the object's int type code, the kind of value AddObject takes, into the ref int.
        /// </summary>
        public virtual bool GetObjectType(int nUID, ref int pType)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectType", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectType(nUID, ref pType);
            return bRet;
        }

        /// <summary>
        /// Although its parameter is named pMovable, this setter takes the flag by value; only the
        /// getter below uses ref.
        /// </summary>
        public virtual bool SetObjectMoveable(int nUID, bool pMovable)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectMoveable", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectMoveable(nUID, pMovable);
            return bRet;
        }

        /// <summary>
        /// Reads whether the object can be moved into the ref bool.
        /// </summary>
        public virtual bool GetObjectMoveable(int nUID, ref bool pMovable)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectMoveable", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectMoveable(nUID, ref pMovable);
            return bRet;
        }

        /// <summary>
        /// Passes a path string to the control. The wrapper does not check that anything exists at
        /// that path.
        /// </summary>
        public virtual bool SetObjectShape(int nUID, string szShapePathName)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectShape", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectShape(nUID, szShapePathName);
            return bRet;
        }

        /// <summary>
        /// Per-object watch circle visibility, separate from the chart-wide WatchCirclesVisible.
        /// </summary>
        public virtual bool SetObjectWatchCircleVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectWatchCircleVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectWatchCircleVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads that per-object flag back.
        /// </summary>
        public virtual bool GetObjectWatchCircleVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectWatchCircleVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectWatchCircleVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// The radius is a double, and the colour and line style are int codes, sent in that order.
        /// </summary>
        public virtual bool SetObjectWatchCircleAttributes(int nUID, double dRadius, int nColour, int nLineStyle)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectWatchCircleAttributes", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectWatchCircleAttributes(nUID, dRadius, nColour, nLineStyle);
            return bRet;
        }

        /// <summary>
        /// Fills radius, colour and style through three ref parameters in one call.
        /// </summary>
        public virtual bool GetObjectWatchCircleAttributes(int nUID, ref double pdRadius, ref int pnColour, ref int pnLineStyle)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectWatchCircleAttributes", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectWatchCircleAttributes(nUID, ref pdRadius, ref pnColour, ref pnLineStyle);
            return bRet;
        }

        /// <summary>
        /// Shows or hides the shape drawn for one object.
        /// </summary>
        public virtual bool SetObjectShapeVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectShapeVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectShapeVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Reads shape visibility into the ref bool.
        /// </summary>
        public virtual bool GetObjectShapeVisible(int nUID, ref bool pVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("GetObjectShapeVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.GetObjectShapeVisible(nUID, ref pVisible);
            return bRet;
        }

        /// <summary>
        /// Setter paired with GetObjectNameVisible, which sits earlier in the method list.
        /// </summary>
        public virtual bool SetObjectNameVisible(int nUID, bool bVisible)
        {
            if ((ocx == null))
            {
                throw new AxHost.InvalidActiveXStateException("SetObjectNameVisible", ActiveXInvokeKind.MethodInvoke);
            }
            bool bRet = ocx.SetObjectNameVisible(nUID, bVisible);
            return bRet;
        }

        /// <summary>
        /// Sink object handed to ConnectionPointCookie. It is kept in a field so this wrapper holds
        /// a reference to it for as long as the connection lasts.
        /// </summary>
        private AxNavChartAXEventMulticaster eventMulticaster;
        /// <summary>
        /// Handle for the event connection. It is null until CreateSink succeeds and is the only
        /// thing DetachSink uses.
        /// </summary>
        private ConnectionPointCookie cookie;

        /// <summary>
        /// AxHost calls this to hook up control events after ocx is available. The multicaster is
        /// built first because the cookie needs it as the sink; ConnectionPointCookie then attaches
        /// it to the control's event interface. If either step throws, the exception is caught and
        /// discarded, so the wrapper keeps working but none of its events fire.
        /// </summary>
        protected override void CreateSink()
        {
            try
            {
                eventMulticaster = new AxNavChartAXEventMulticaster(this);
                cookie = new ConnectionPointCookie(ocx, eventMulticaster,
                                                    typeof(NAVCHARTAXLib._DNavChartAXEvents));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Disconnects the event sink. If CreateSink never produced a cookie, the null access
        /// throws and is caught here, so detaching does nothing in that case.
        /// </summary>
        protected override void DetachSink()
        {
            try
            {
                cookie.Disconnect();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// AxHost calls this once the COM object exists. GetOcx returns it, and the cast gives the
        /// typed interface every member uses. A failed cast is caught and leaves ocx null, so later
        /// calls throw InvalidActiveXStateException rather than InvalidCastException.
        /// </summary>
        protected override void AttachInterfaces()
        {
            try
            {
                ocx = (NAVCHARTAXLib._DNavChartAX)GetOcx();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Fires OpenObjectProperties if any handler is attached, passing the sender and arguments
        /// through unchanged. It is internal, so only code inside this assembly can raise the
        /// public events.
        /// </summary>
        internal void RaiseOnOpenObjectProperties(object sender, _DNavChartAXEvents_OpenObjectPropertiesEvent e)
        {
            if (OpenObjectProperties != null){OpenObjectProperties(sender, e);}
        }

        /// <summary>
        /// Raises OpenRadarProperties with plain EventArgs; with no subscribers the call does
        /// nothing.
        /// </summary>
        internal void RaiseOnOpenRadarProperties(object sender, System.EventArgs e)
        {
            if (OpenRadarProperties != null){OpenRadarProperties(sender, e);}
        }

        /// <summary>
        /// Raises OpenTextProperties under the same null check.
        /// </summary>
        internal void RaiseOnOpenTextProperties(object sender, System.EventArgs e)
        {
            if (OpenTextProperties != null){OpenTextProperties(sender, e);}
        }

        /// <summary>
        /// Forwards ChartRangeChanged with its typed argument object as received.
        /// </summary>
        internal void RaiseOnChartRangeChanged(object sender, _DNavChartAXEvents_ChartRangeChangedEvent e)
        {
            if (ChartRangeChanged != null){ChartRangeChanged(sender, e);}
        }

        /// <summary>
        /// Forwards ObjectPositionChanged with the sender it was given rather than substituting
        /// this wrapper.
        /// </summary>
        internal void RaiseOnObjectPositionChanged(object sender, _DNavChartAXEvents_ObjectPositionChangedEvent e)
        {
            if (ObjectPositionChanged != null){ObjectPositionChanged(sender, e);}
        }

        /// <summary>
        /// Forwards MouseWheelMoved; the wrapper does not inspect or alter the argument object.
        /// </summary>
        internal void RaiseOnMouseWheelMoved(object sender, _DNavChartAXEvents_MouseWheelMovedEvent e)
        {
            if (MouseWheelMoved != null){MouseWheelMoved(sender, e);}
        }

        /// <summary>
        /// Forwards LeftButtonDown to any subscribers.
        /// </summary>
        internal void RaiseOnLeftButtonDown(object sender, _DNavChartAXEvents_LeftButtonDownEvent e)
        {
            if (LeftButtonDown != null){LeftButtonDown(sender, e);}
        }

        /// <summary>
        /// Forwards LeftButtonUp to any subscribers.
        /// </summary>
        internal void RaiseOnLeftButtonUp(object sender, _DNavChartAXEvents_LeftButtonUpEvent e)
        {
            if (LeftButtonUp != null){LeftButtonUp(sender, e);}
        }

        /// <summary>
        /// Forwards RightClickOnRadar.
        /// </summary>
        internal void RaiseOnRightClickOnRadar(object sender, _DNavChartAXEvents_RightClickOnRadarEvent e)
        {
            if (RightClickOnRadar != null){RightClickOnRadar(sender, e);}
        }

        /// <summary>
        /// Forwards RightClickOnInfoText.
        /// </summary>
        internal void RaiseOnRightClickOnInfoText(object sender, _DNavChartAXEvents_RightClickOnInfoTextEvent e)
        {
            if (RightClickOnInfoText != null){RightClickOnInfoText(sender, e);}
        }

        /// <summary>
        /// Forwards RightClickOnCentreObject, which has its own event separate from clicks on other
        /// objects.
        /// </summary>
        internal void RaiseOnRightClickOnCentreObject(object sender, _DNavChartAXEvents_RightClickOnCentreObjectEvent e)
        {
            if (RightClickOnCentreObject != null){RightClickOnCentreObject(sender, e);}
        }

        /// <summary>
        /// Forwards RightClickOnNonCentreObject.
        /// </summary>
        internal void RaiseOnRightClickOnNonCentreObject(object sender, _DNavChartAXEvents_RightClickOnNonCentreObjectEvent e)
        {
            if (RightClickOnNonCentreObject != null){RightClickOnNonCentreObject(sender,e);}
        }

        /// <summary>
        /// Forwards MouseMoved. Handlers run inside this call, so slow ones delay its return.
        /// </summary>
        internal void RaiseOnMouseMoved(object sender, _DNavChartAXEvents_MouseMovedEvent e)
        {
            if (MouseMoved != null){MouseMoved(sender, e);}
        }

        /// <summary>
        /// Raises ChartRecentred with plain EventArgs.
        /// </summary>
        internal void RaiseOnChartRecentred(object sender, System.EventArgs e)
        {
            if (ChartRecentred != null){ChartRecentred(sender, e);}
        }

        /// <summary>
        /// Forwards AddWayPoint with its typed argument object.
        /// </summary>
        internal void RaiseOnAddWayPoint(object sender, _DNavChartAXEvents_AddWayPointEvent e)
        {
            if (AddWayPoint != null){AddWayPoint(sender, e);}
        }

        /// <summary>
        /// First of the seven failure raisers; each passes plain EventArgs and does nothing without
        /// subscribers.
        /// </summary>
        internal void RaiseOnFailedCreatingDirectDrawObject(object sender, System.EventArgs e)
        {
            if (FailedCreatingDirectDrawObject != null){FailedCreatingDirectDrawObject(sender, e);}
        }

        /// <summary>
        /// Raises FailedSettingCooperativeLevel.
        /// </summary>
        internal void RaiseOnFailedSettingCooperativeLevel(object sender, System.EventArgs e)
        {
            if (FailedSettingCooperativeLevel != null){FailedSettingCooperativeLevel(sender, e);}
        }

        /// <summary>
        /// Raises FailedCreatingClipper.
        /// </summary>
        internal void RaiseOnFailedCreatingClipper(object sender, System.EventArgs e)
        {
            if (FailedCreatingClipper != null){FailedCreatingClipper(sender, e);}
        }

        /// <summary>
        /// Raises FailedSettingHWnd.
        /// </summary>
        internal void RaiseOnFailedSettingHWnd(object sender, System.EventArgs e)
        {
            if (FailedSettingHWnd != null){FailedSettingHWnd(sender, e);}
        }

        /// <summary>
        /// Raises FailedCreatingPrimarySurface.
        /// </summary>
        internal void RaiseOnFailedCreatingPrimarySurface(object sender, System.EventArgs e)
        {
            if (FailedCreatingPrimarySurface != null){FailedCreatingPrimarySurface(sender, e);}
        }

        /// <summary>
        /// Raises FailedToSetClipper.
        /// </summary>
        internal void RaiseOnFailedToSetClipper(object sender, System.EventArgs e)
        {
            if (FailedToSetClipper != null){FailedToSetClipper(sender, e);}
        }

        /// <summary>
        /// Raises FailedCreatingSecondarySurface, the last of the failure events.
        /// </summary>
        internal void RaiseOnFailedCreatingSecondarySurface(object sender, System.EventArgs e)
        {
            if (FailedCreatingSecondarySurface != null){FailedCreatingSecondarySurface(sender, e);}
        }

        /// <summary>
        /// Forwards LineAdded with its typed argument object, the last event the wrapper exposes.
        /// </summary>
        internal void RaiseOnLineAdded(object sender, _DNavChartAXEvents_LineAddedEvent e)
        {
            if (LineAdded != null){LineAdded(sender, e);}
        }
    }
}
