using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SharpDX;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct2D1;

using DXFEngineModels;

using ColorD2D = SharpDX.Color4;
using AlphaMode = SharpDX.Direct2D1.AlphaMode;
using System.ComponentModel;
using System.Runtime;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        #region Private Members

        /// <summary>
        /// Upper limit on the history points kept for each object.
        /// </summary>
        private int m_nMaximumHistoryForAllObjects
            = 200;

        // Drawing
        private Unit m_Unit = Unit.DistanceMetres;
        private readonly ColorD2D m_BackgroundColor = new ColorD2D(0f, 0f, 0f, 1f);
        private readonly ColorD2D m_BackgroundColorTransparent = new ColorD2D(0f, 0f, 0f, 0.5f);

        private readonly ColorD2D m_BackdropGeometryColor = new ColorD2D(0.1f, 0.75f, 0.20f, 1f);

        private readonly ColorD2D m_MouseCoordTextLabelColor = new ColorD2D(1f, 1f, 1f, 1f);
        private ColorD2D m_TopLeftInfoTextLabelColor = new ColorD2D(0.1f, 0.7f, 0.2f, 1f);
        private readonly ColorD2D m_TopRightInfoTextLabelColor = new ColorD2D(0.1f, 0.7f, 0.2f, 1f);
        private readonly ColorD2D m_BottomLeftInfoTextLabelColor = new ColorD2D(0.1f, 0.7f, 0.2f, 1f);
        private readonly ColorD2D m_BottomRightInfoTextLabelColor = new ColorD2D(0.1f, 0.7f, 0.2f, 1f);

        private ColorD2D m_TopLeftInfoTextDataColor = new ColorD2D(0.2f, 0.9f, 0.2f, 1f);
        private ColorD2D m_TopRightInfoTextDataColor = new ColorD2D(0.2f, 0.9f, 0.2f, 1f);
        private ColorD2D m_BottomLeftInfoTextDataColor = new ColorD2D(0.2f, 0.9f, 0.2f, 1f);
        private ColorD2D m_BottomRightInfoTextDataColor = new ColorD2D(0.2f, 0.9f, 0.2f, 1f);

        private readonly ColorD2D m_ObjectTextColor = new ColorD2D(0.3f, 0.7f, 1f, 1f);

        private readonly ColorD2D m_HighlightColor = new ColorD2D(1f, 1f, 0.3f, 1f);
        private readonly ColorD2D m_PinColor = new ColorD2D(1f, 0.9f, 0.0f, 1f);

        private readonly ColorD2D m_BeaconBodyColor = new ColorD2D(0.886f, 0.255f, 0.224f, 1f);
        private readonly ColorD2D m_BeaconTopBottomColor = new ColorD2D(0.4f, 0.4f, 0.4f, 1f);

        private readonly ColorD2D m_VehicleCRPColor = new ColorD2D(0f, 1f, 1f, 1f);

        private readonly ColorD2D m_WayPointColor = new ColorD2D(1f, 0.3f, 1f, 1f);

        private readonly ColorD2D m_FixPointAcceptedColor = new ColorD2D(0.3f, 0.4f, 1f, 1f);

        private readonly ColorD2D m_FixPointRejectedColor = new ColorD2D(1f, 0.4f, 0.3f, 1f);

        private readonly ColorD2D m_VehicleReferencePointColor = new ColorD2D(0f, 1f, 0.5f, 1f);

        private ColorD2D m_GridLineColor = new ColorD2D(0.0f, 0.4f, 1.0f, 1.0f);
        private ColorD2D m_GridTextColor = new ColorD2D(0.0f, 0.5f, 1.0f, 1.0f);
        private ColorD2D m_CompassRingColor = new ColorD2D(0.0f, 0.5f, 1.0f, 0.5f);
        private readonly ColorD2D m_NorthSymbolColor = new ColorD2D(0.0f, 0.5f, 1.0f, 0.5f);
        private readonly ColorD2D m_NorthRingColor = new ColorD2D(0.0f, 0.5f, 1.0f, 0.3f);
        private ColorD2D m_BannerColor = new ColorD2D(0.7f, 0.0f, 0.0f, 0.3f);

        private readonly ColorD2D m_RangeBearingColor = new ColorD2D(1f, 0.9f, 0f, 1f);

        private readonly ColorD2D m_RegionColor = new ColorD2D(0.3f, 0.9f, 0.3f, 1f);
        private readonly ColorD2D m_HitRegionColor = new ColorD2D(0f, 1f, 0f, 1f);

        private readonly ColorD2D m_RegionFillColor = new ColorD2D(0.3f, 0.9f, 0.3f, 0.3f);
        private readonly ColorD2D m_HitRegionFillColor = new ColorD2D(0f, 1f, 0f, 0.5f);

        private readonly ColorD2D m_RunLineActiveColor = new ColorD2D(0f, 0.7f, 0.7f, 1f);
        private readonly ColorD2D m_RunLineInActiveColor = new ColorD2D(0.4f, 0.4f, 0.4f, 1f);

        private readonly ColorD2D m_WatchCircleNotTriggeredColor = new ColorD2D(0.3f, 1f, 0.5f, 1f);
        private readonly ColorD2D m_WatchCircleNotTriggeredFillColor = new ColorD2D(0f, 0f, 0f, 0f);
        private readonly ColorD2D m_WatchCircleWarningColor = new ColorD2D(1f, 0.5f, 0f, 0.5f);
        private readonly ColorD2D m_WatchCircleAlarmColor = new ColorD2D(1f, 0f, 0f, 0.5f);
        private readonly ColorD2D m_WatchCircleWarningLineColor = new ColorD2D(1f, 0.5f, 0f, 1f);
        private readonly ColorD2D m_WatchCircleAlarmLineColor = new ColorD2D(1f, 0f, 0f, 1f);

        private readonly ColorD2D m_ErrorEllipseColor = new ColorD2D(1f, 1f, 0f, 1f);

        private readonly ColorD2D m_RangeLineTxColor = new ColorD2D(0f, 0.8f, 1f, 1f);
        private readonly ColorD2D m_RangeLineRxNotUsedColor = new ColorD2D(0f, 0.75f, 1f, 1f);
        private readonly ColorD2D m_RangeLineRxGoodColor = new ColorD2D(0f, 1f, 0f, 1f);
        private readonly ColorD2D m_RangeLineRxSoSoColor = new ColorD2D(1f, 0.643f, 0f, 1f);
        private readonly ColorD2D m_RangeLineRxBadColor = new ColorD2D(1f, 0f, 0f, 1f);
        private readonly ColorD2D m_RangeLineInformationColor = new ColorD2D(0.2f, 0.9f, 1f, 1f);

        private string m_TopLeftData = String.Empty;
        private string m_TopRightData = String.Empty;
        private string m_BottomLeftData = String.Empty;
        private string m_BottomRightData = String.Empty;

        private string m_TopLeftLabel = String.Empty;
        private string m_TopRightLabel = String.Empty;
        private string m_BottomLeftLabel = String.Empty;
        private string m_BottomRightLabel = String.Empty;

        private bool m_bHighQualityRendering = true;
        private bool m_bShowBannerMessage = true;
        private bool m_bShowBackdrop = true;
        private bool m_bShowHistory = true;
        private bool m_bShowHeadingArrows = true;
        private bool m_bShowRegions = true;
        private bool m_bShowRangeBearingLines = true;
        private bool m_bShowPulsedAcousticPaths = true;
        private bool m_bShowAcousticPaths = true;
        private bool m_bShowWatchCircles = true;
        private bool m_bShowWayPoints = true;
        private bool m_bShowFixPoints = true;
        private bool m_bShowVehicleReferencePoints = true;
        private bool m_bShowRunLines = true;
        private bool m_bShowInfoText = true;
        private bool m_bShowMiniNorthUpSymbol = true;
        private bool m_bShowAnimatedAcousticPaths = true;
        private bool m_bShowBeaconLabels = true;
        private bool m_bShowWayPointLabels = true;
        private bool m_bShowVehicleReferencePointLabels = true;
        private bool m_bShowCalibratingBeaconAnimation = true;
        private bool m_bShowErrorEllipses = true;
        private bool m_bShowPinSymbol = true;


        // Chart Objects
        private readonly Dictionary<long, ChartObject> m_ChartObjects = new Dictionary<long, ChartObject>();

        private readonly Dictionary<long, Geometry> m_VesselGeometries = new Dictionary<long, Geometry>();
        private readonly List<RunLineTemplate> m_RunLineTemplates = new List<RunLineTemplate>();
        private readonly List<RangeBearingLine> m_RangeBearingLines = new List<RangeBearingLine>();
        private readonly List<PolyRegion> m_Regions = new List<PolyRegion>();

        private readonly List<PulsedAcousticPath> m_PulsedAcousticPaths = new List<PulsedAcousticPath>();
        private readonly List<StaticPath> m_StaticPaths = new List<StaticPath>();

        private ChartOrientation m_ChartOrientation = ChartOrientation.NorthUp;
        private bool m_bAllowPanning = true;

        private RunLineType m_SelectedRunLineType = RunLineType.Circle;
        private double m_SelectedRunLineSpacingMetres = 20.0;
        private int m_SelectedRunLineCount = 8;

        private double m_ErrorEllipseScaleFactor = 10.0;

        private float m_BackdropGeometryLineWidth = 1.0f;
        private string m_Bannermessage = "";
        /// <summary>
        /// -1 means no pin and a free-scrolling chart; every other value is taken as a chart object
        /// ID, whether or not that object exists.
        /// </summary>
        private long m_PinnedObject = -1; // -1 indicates a free-to-scroll chart

        // Screen and Geodesic Pan and Zoom
        // Pixels        
        private float m_PixelsPerMetre = 1.0f; // Indicates Zoom, changes with mouse wheel
        private Vector2 m_ClickDelta = new Vector2(0.0f, 0.0f);

        private Point2D m_MouseCoordinateMetres = new Point2D(0.0, 0.0); // Moved by Pan (Mouse Drag) or World Geodetic Location Pinning of e.g. Ownship
        private Vector2 m_MouseCoordinatePixels = new Vector2(0.0f, 0.0f); // Moved by Pan (Mouse Drag) or World Geodetic Location Pinning of e.g. Ownship
        private Vector2 m_PanPositionPixels = new Vector2(0.0f, 0.0f);
        private Vector2 m_CentrePositionPixels = new Vector2(0.0f, 0.0f);

        // Metres + Backdrop Offset - needed by Region Selector        
        private Point2D m_GlobalOffsetMetres = new Point2D(0.0, 0.0);
        private Point2D m_BackdropGeometryOffset = new Point2D(0.0, 0.0);
        private Point2D m_UserDefinedBackdropOffsetMetres = new Point2D(0.0, 0.0);

        // Backdrop
        private SharpDX.RectangleF m_BackdropGeometryBoundsMetres = new SharpDX.RectangleF(0.0f, 0.0f, 0.0f, 0.0f); //final backdrop with regards to global offset and local backdrop file offset

        // Screen and Geodesic Pan and Zoom
        // Metres
        private Vector2 m_ClientOriginRelMetres = new Vector2(0.0f, 0.0f);
        private Size2F m_ClientSizeMetres = new Size2F(1.0f, 1.0f);

        // Zoom and Zoom To Fit
        // Metres
        private Vector2 m_ZRelPixels = new Vector2(0.0f, 0.0f); // Captured at any Zoom change
        private Vector2 m_ZAbsMetres = new Vector2(0.0f, 0.0f); // Captured at any Zoom change

        // Mouse Actions
        // Metres        
        private Vector2 m_ClickPointPixels = new Vector2(0.0f, 0.0f);
        private Vector2 m_ClientRectOriginAbsMetresOnMouseDown = new Vector2(0.0f, 0.0f);

        // Timer
        private readonly Timer m_RangeLineHouseKeeperTimer = new Timer();
        private readonly Timer m_BeaconAnimationTimer = new Timer();

        // Direct 2D
        private readonly SharpDX.DirectWrite.TextFormat[] m_RingScaleTextFormat = new SharpDX.DirectWrite.TextFormat[10];

        // Control
        private readonly SharpDX.Direct2D1.Geometry[] m_CalibratingBeaconGeometries = new SharpDX.Direct2D1.Geometry[4];

        // DXF Engine
        private readonly DxfEngine m_DxfEngine = new DxfEngine();
        private readonly DxfRender m_DxfRender = new DxfRender();

        private float m_TopLeftInfoTextLabelFontHeight = 18.0f;
        private float m_TopRightInfoTextLabelFontHeight = 18.0f;
        private float m_BottomLeftInfoTextLabelFontHeight = 18.0f;
        private float m_BottomRightInfoTextLabelFontHeight = 18.0f;

        private float m_TopLeftInfoTextDataFontHeight = 48.0f;
        private float m_TopRightInfoTextDataFontHeight = 48.0f;
        private float m_BottomLeftInfoTextDataFontHeight = 48.0f;
        private float m_BottomRightInfoTextDataFontHeight = 48.0f;

        /// <summary>
        /// Span in metres used when fitting the view around a pinned object.
        /// </summary>
        private double m_ZoomToFitDistanceMetresRelativeToPinnedObject = 7500.0;
        /// <summary>
        /// Lower limit on the span when fitting to objects, so a single object or tightly bunched
        /// objects do not zoom in without limit.
        /// </summary>
        private double m_minObjectSpanMetresWhenZoomingToFit = 10.0;
        #endregion

        #region Public methods

        public D2DChartCore()
        {
            CommonConstruct();
        }

        public D2DChartCore(System.ComponentModel.IContainer components)
		{
			// Registering with the designer's container lets the container dispose this control
			// along with the form.
			components.Add(this);
            CommonConstruct();
		}

        /// <summary>
        /// This is a dependency on Libg.Common/GeodesyHelper/Geodesy. In order that D2DChartCore remains as independent as possible, please look to the parent wrapper
        /// form, D2DRegionControl, for a usage example when calling InjectGeodesyInterface. Without this it will not be possible to use startgeodetics.
        /// </summary>
        /// <param name="geodesy"></param>
        public void InjectGeodesyInterface(IGeodesyHelper geodesy)
        {
            m_IGeodesyHelper = geodesy;
        }

        /// <summary>
        /// Users can choose to display acoustic paths as straight lines on the plan view or curved
        /// taking sound speed gradient into account. This property sets this setting.
        /// </summary>
        public bool ShowCurvedAcousticPaths
        {
            get
            {
                return m_bShowCurvedAcousticPaths;
            }
            set
            {
                try
                {
                    m_bShowCurvedAcousticPaths = value;
                    // Each display setter redraws at once, so setting several in a row draws
                    // several frames, once the control is initialised.
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// When displaying even just a few acoutic paths, a lot of screen animation can be produced.        
        /// Sometimes this is best turned off, just displaying steady lines.
        /// </summary>
        public bool ShowAnimatedAcousticPaths
        {
            get
            {
                return m_bShowAnimatedAcousticPaths;
            }
            set
            {
                try
                {
                    m_bShowAnimatedAcousticPaths = value;
                    if (m_bShowAnimatedAcousticPaths)
                    {
                        // Animated paths use short steps on a short timer; steady paths use long
                        // steps on a long timer. Step size and timer interval are switched
                        // together so the animation keeps its pace.
                        PulsedAcousticPath.AnimationPercentStepSize = PulsedAcousticPath.ShortStepSize;
                        m_RangeLineHouseKeeperTimer.Interval = PulsedAcousticPath.ShortIntervalMillisecs;
                    }
                    else
                    {
                        PulsedAcousticPath.AnimationPercentStepSize = PulsedAcousticPath.LongStepSize;
                        m_RangeLineHouseKeeperTimer.Interval = PulsedAcousticPath.LongIntervalMillisecs;
                    }
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Show or hide Beacon Labels on the map display
        /// </summary>
        public bool ShowBeaconLabels
        {
            get
            {
                return m_bShowBeaconLabels;
            }
            set
            {
                try
                {
                    m_bShowBeaconLabels = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Show or hide WayPoint Labels on the map display
        /// </summary>
        public bool ShowWayPointLabels
        {
            get
            {
                return m_bShowWayPointLabels;
            }
            set
            {
                try
                {
                    m_bShowWayPointLabels = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Show or hide Vehicle Reference Point Labels on the map display
        /// </summary>
        public bool ShowVehicleReferencePointLabels
        {
            get
            {
                return m_bShowVehicleReferencePointLabels;
            }
            set
            {
                try
                {
                    m_bShowVehicleReferencePointLabels = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Beacons in calibration mode by definition are changing in position, the program has
        /// "lost trust", and lost certainty in the barely calculated position, an animation in the form of 
        /// ellipses can be turned on or off if desired.
        /// </summary>
        public bool ShowCalibratingBeaconAnimation
        {
            get
            {
                return m_bShowCalibratingBeaconAnimation;
            }
            set
            {
                try
                {
                    m_bShowCalibratingBeaconAnimation = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Displayed ellipses showing loss of navigation accuracy are usefully always on, but hey
        /// if you dont like them they can be turned on or off
        /// </summary>
        public bool ShowErrorEllipses
        {
            get
            {
                return m_bShowErrorEllipses;
            }
            set
            {
                try
                {
                    m_bShowErrorEllipses = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Grid Style used in the map display
        /// </summary>
        public GridStyle GridStyle
        {
            set
            {
                try
                {
                    m_GridStyle = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            get
            {
                return m_GridStyle;
            }
        }

        /// <summary>
        /// The orientation in which the map is displayed
        /// </summary>
        public ChartOrientation ChartOrientation
        {
            set
            {
                try
                {
                    m_ChartOrientation = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            get
            {
                return m_ChartOrientation;
            }
        }

        /// <summary>
        /// Are we Mouse Position Display, Draw Region, Draw Range/Bearing, Pan ... ?
        /// </summary>
        public UIMode InteractionMode
        {
            get
            {
                return m_InteractionMode;
            }
            set
            {
                try
                {
                    m_InteractionMode = value;
                    // Any region still being drawn is thrown away on every mode change, including
                    // setting the same mode again.
                    RemoveCurrentRegion();
                    switch (m_InteractionMode)
                    {
                        case UIMode.Pan:
                            if (AllowPanning)
                            {
                                Cursor = m_HandCursor;
                            }
                            else
                            {
                                Cursor = Cursors.Arrow;
                            }
                            break;
                        case UIMode.MoveObject:
                            Cursor = m_MoveCursor;
                            break;
                        case UIMode.DrawRegion:
                            Cursor = m_CrossCursor;
                            break;
                        case UIMode.DrawRangeBearingLine:
                            Cursor = m_RangeBearingCursor;
                            break;
                        case UIMode.AddWayPoint:
                            Cursor = m_AddWPCursor;
                            break;
                        case UIMode.EditRunLineTemplate:
                            Cursor = m_RunLineCursor;
                            break;
                        case UIMode.MouseCoordinates:
                            Cursor = m_CrossCursor;
                            break;
                    }

                    // The mouse pixel position is parked at -1000,-1000, well outside the client
                    // area, so no mouse coordinate marker is drawn until the mouse moves again.
                    m_MouseCoordinateMetres = new Point2D(0.0, 0.0);
                    m_MouseCoordinatePixels = new Vector2(-1000.0f, -1000.0f);
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
			}
		}

        /// <summary>
        /// remove the current region, it is not yet complete presumably
        /// </summary>
        private void RemoveCurrentRegion()
        {
            if (m_CurrentRegion != null)
            {
                m_CurrentRegion.RemoveGeometries();
                m_CurrentRegion.Region.Clear();
                m_CurrentRegion = null;
            }
        }

        /// <summary>
        /// Choose a run line type
        /// </summary>
        public RunLineType SelectedRunLineType
        {
            get
            {
                return m_SelectedRunLineType;
            }
            set
            {
                try
                {
                    m_SelectedRunLineType = value;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
			}
		}

        /// <summary>
        /// on construction a run line has a prescribed length, in metres - the user can
        /// remove line on map for custom lengths, or this is a fixed length "spacing" to use
        /// </summary>
        public double SelectedRunLineSpacingMetres
        {
            get
            {
                return m_SelectedRunLineSpacingMetres;
            }
            set
            {
                try
                {
                    m_SelectedRunLineSpacingMetres = value;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
			}
		}

        /// <summary>
        /// on construction a run line consists of a certain number of lines, typ. eight, user can
        /// remove line on map for custom, or the number of lines to use on call ups
        /// </summary>
        public int SelectedRunLineCount
        {
            get
            {
                return m_SelectedRunLineCount;
            }
            set
            {
                try
                {
                    m_SelectedRunLineCount = value;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
			}
		}

        /// <summary>
        /// Mouse Position in Metres, with regards to rows/columns/scaling etc. in
        /// the local chart coordinate system.
        /// </summary>
        public Point2D MouseCoordinateMetres
        {
            get
            {
                return m_MouseCoordinateMetres;
            }
        }

        /// <summary>
        /// Mouse Position in Pixels, with regards to the local control!
        /// </summary>
        public Point2D MouseCoordinatePixels
        {
            get
            {
                // Converted from the float vector, so it reads -1000,-1000 straight after a mode
                // change, until the mouse moves.
                return (Point2D)m_MouseCoordinatePixels;
            }
        }

        /// <summary>
        /// pan unless pinned on vehicle if not allowed
        /// </summary>
        public bool AllowPanning
        {
            get
            {
                return m_bAllowPanning;
            }
            set
            {
                try
                {
                    m_bAllowPanning = value;
                    // Re-assigning the current mode re-runs the cursor choice, since the Pan
                    // cursor depends on AllowPanning. It also clears any region being drawn and
                    // resets the mouse coordinates.
                    InteractionMode = m_InteractionMode;
                    // The view is fitted again after the panning rule changes, so the chart does
                    // not stay at an offset that is no longer reachable.
                    ZoomToFit();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Baner message or not
        /// </summary>
        public string Bannermessage
        {
            get
            {
                return m_Bannermessage;
            }
            set
            {
                try
                {
                    m_Bannermessage = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Information label and string, top left
        /// </summary>
        public string TopLeftData
        {
            get
            {
                return m_TopLeftData;
            }
            set
            {
                try
                {
                    m_TopLeftData = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Information label and string, top right
        /// </summary>
        public string TopRightData
        {
            get
            {
                return m_TopRightData;
            }
            set
            {
                try
                {
                    m_TopRightData = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Information label and string, bottom left
        /// </summary>
        public string BottomLeftData
        {
            get
            {
                return m_BottomLeftData;
            }
            set
            {
                try
                {
                    m_BottomLeftData = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Information label and string, bottom right
        /// </summary>
        public string BottomRightData
        {
            get
            {
                return m_BottomRightData;
            }
            set
            {
                try
                {
                    m_BottomRightData = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Top left label
        /// </summary>
        public string TopLeftLabel
        {
            get
            {
                return m_TopLeftLabel;
            }
            set
            {
                try
                {
                    m_TopLeftLabel = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Top right label
        /// </summary>
        public string TopRightLabel
        {
            get
            {
                return m_TopRightLabel;
            }
            set
            {
                try
                {
                    m_TopRightLabel = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Bottom left label
        /// </summary>
        public string BottomLeftLabel
        {
            get
            {
                return m_BottomLeftLabel;
            }
            set
            {
                try
                {
                    m_BottomLeftLabel = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Bottom right label
        /// </summary>
        public string BottomRightLabel
        {
            get
            {
                return m_BottomRightLabel;
            }
            set
            {
                try
                {
                    m_BottomRightLabel = value;
                    RefreshAll();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }        
        
        /// <summary>
        /// Method to pin, ie. set "lock-down", the map display to a particular object, nominally own ship, or to turn
        /// pinning off if -1 is used
        /// </summary>
        public long PinnedObject
        {
            get
            {
                return m_PinnedObject;
            }
            set
            {
                try
                {
                    // Turn on an Object Pin, or turn it off again with -1
                    // Ignoring the request if it already is this object_ID
                    if (value != -1)
                    {
                        // Setting the same ID again is ignored entirely: no recentring, no event
                        // and no refresh.
                        if (m_PinnedObject != value)
                        {
                            // flying off in some random pan direction + translation as is not good
                            if (m_bAllowPanning)
                            {
                                if (m_ChartObjects.ContainsKey(value))
                                {
                                    ChartObject temp = m_ChartObjects[value];
                                    // Pan position is moved to the new pinned object's location
                                    // before the pin changes, so the view recentres on it instead
                                    // of keeping the old pan offset relative to a different
                                    // object. This only happens when panning is allowed; when it
                                    // is not, the pin alone fixes the view.
                                    m_PanPositionPixels = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(temp.PrimaryPositionMetres);
                                    // The client origin in metres is derived from the pan
                                    // position, so it must be recalculated straight after the pan
                                    // pixels change or the two disagree until the next pan or
                                    // zoom.
                                    ReCalculateClientOriginRelMetresFromPanPositionPixels();
                                }
                            }
                            // The pin is stored even when the ID is not in m_ChartObjects, so an
                            // object added later under this ID becomes pinned; listeners then
                            // receive ObjectType.None for it.
                            m_PinnedObject = value;

                            // Inform listeners of the newly pinned object and its type
                            if (PinnedObjectChangedEvent != null)
                            {
                                if (m_ChartObjects.ContainsKey(value))
                                {
                                    PinnedObjectChangedEvent(value, m_ChartObjects[value].ObjectType);
                                }
                                else
                                {
                                    PinnedObjectChangedEvent(value, ObjectType.None);
                                }
                            }
                            RefreshAll();
                        }
                    }
                    else
                    {
                        // Unpinning with -1 raises no PinnedObjectChangedEvent and does not
                        // refresh, so the view keeps its current pan until the next redraw.
                        m_PinnedObject = value;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Return true if the Pinned Chart Object which is e.g. own ship has a valid heading,
        /// which matters for normal rz angular rotation, or heading up plotting in the map.
        /// </summary>
        public bool IsPinnedObjectHeadingValid
        {
            get
            {
                ChartObject pinned_chart_object = GetPinnedChartObject();
                return (pinned_chart_object != null && pinned_chart_object.PrimaryHeadingValid);
            }
        }

        /// <summary>
        /// Pixels per unit - Can be used by external user to calculate unit per pixel
        /// </summary>
        public float PixelsPerUnit
        {
            get
            {
                return m_PixelsPerMetre;
            }
        }

        /// <summary>
        /// Get primary position of chart object (Beacon/Boat etc.)
        /// </summary>
        /// <param name="nID"></param>
        /// <returns></returns>
        public Point2D GetPrimaryPosition(long nID)
        {
            Point2D point = new Point2D(0.0, 0.0);

            // An unknown ID returns 0,0, which cannot be told apart from an object standing at the
            // origin.
            if (m_ChartObjects.ContainsKey(nID))
            {
                ChartObject cob = m_ChartObjects[nID];
                point.X = cob.PrimaryPositionMetres.X;
                point.Y = cob.PrimaryPositionMetres.Y;
            }

            return point;
        }

        /// <summary>
        /// Are the main D2D structures indicated as initialised?
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                // A factory can exist whose native pointer has been released, for example after
                // Dispose. Checking NativePointer stops that from counting as initialised.
                return (m_bIsInitialized && m_D2DFactory != null && m_D2DFactory.NativePointer != IntPtr.Zero);
            }
        }

        /// <summary>
        /// Access the DxfEngine, for model load and backdrop create as so far implemented
        /// </summary>
        public DxfEngine DxfEngine
        {
            get
            {
                return m_DxfEngine;
            }
        }

        /// <summary>
        /// Method to indicate if the user is using a byte-wise bitmap with a memory device context
        /// with direct blitting
        /// </summary>
        private bool UsingCompatibleRenderTarget
        {
            get
            {
                return (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint ||
                        m_RenderMode == RenderModes.BitmapRenderTargetRealTime);
            }
        }

        /// <summary>
        /// The main render target for the UI
        /// </summary>
        private SharpDX.Direct2D1.RenderTarget RenderTarget
        {
            get
            {
                SharpDX.Direct2D1.RenderTarget rt = null;

                try
                {
                    // Reads m_RenderMode and the target under the render lock so it cannot see a
                    // target that SetRenderMode is replacing.
                    lock (m_RenderSyncObject)
                    {
                        switch (m_RenderMode)
                        {
                            case RenderModes.BitmapRenderTargetOnPaint:
                            case RenderModes.BitmapRenderTargetRealTime:
                                rt = m_BitmapRenderTarget;
                                break;

                            case RenderModes.DCRenderTarget:
                                rt = m_DCRenderTarget;
                                break;

                            // Any mode not listed falls back to the window-handle target.
                            default:
                            case RenderModes.HwndRenderTarget:
                                rt = m_HwndRenderTarget;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                // Returns null if the selected target has not been created yet, so callers must
                // check for it.
                return rt;
            }
        }

        #endregion

        #region Private methods
        private void CommonConstruct()
        {
            // Logging
            #region Reader/Writer/Logfile
            WindowsEvent.Initialise("D2DChartCore");
            #endregion

            try
            {
                // License 
                m_Lc = LicenseManager.Validate(typeof(D2DChartCore), this);

                // Default the max range to something sensible but large so that plots from beacons that are a long
                // way away can still be seen as acoustic information does by definition travel over long distances and e.g. run it's line might be further away from vehicle.
                MaxSliderRange = 15000;   

                // Create the context menu's and assign them to the control
                CreateContextMenus();

                // Set control style to user-paint
                SetStyle(ControlStyles.UserPaint, true);
                // Together with UserPaint, AllPaintingInWmPaint stops Windows from erasing the
                // background separately, so Direct2D owns the whole paint and the control does not
                // flicker.
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                UpdateStyles();

                // Create sync object and event                
                m_RenderSyncObject = new object();
                m_KillThreadEvent = new System.Threading.ManualResetEvent(false);

                // Init timer
                m_RangeLineHouseKeeperTimer.Interval = m_bShowAnimatedAcousticPaths ? PulsedAcousticPath.ShortIntervalMillisecs : PulsedAcousticPath.LongIntervalMillisecs;
                m_RangeLineHouseKeeperTimer.Tick += new EventHandler(RangeLineHouseKeeperTimer_Tick);
                m_RangeLineHouseKeeperTimer.Start();

                // for the calibrating beacon alerts on the screen display
                m_BeaconAnimationTimer.Interval = 100;
                m_BeaconAnimationTimer.Tick += new EventHandler(BeaconAnimationTimer_Tick);
                m_BeaconAnimationTimer.Start();

                // Default interaction mode                
                InteractionMode = UIMode.Pan;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// To optimise startup render performance, the initialise method creates the factories etc. and these can
        /// potentially be to the right of a tabcontrol or similar.
        /// </summary>
        public void Initialize()
        {
            try
            {
                lock (m_RenderSyncObject)
                {
                    // Initialisation runs under the render lock so the RenderTarget getter and the
                    // painting code never see half-built factories or targets.
                    m_bIsInitializing = true;
                    CreateFactories();
                    SetRenderMode(m_RenderMode);
                    m_bIsInitializing = false;
                    // m_bIsInitialized is only set after factories and render target are created.
                    // If either throws, it stays false and RefreshAll does nothing.
                    m_bIsInitialized = true;

                    // The interaction mode is applied again here because the refresh from the
                    // constructor's assignment was skipped while the control was uninitialised.
                    InteractionMode = UIMode.Pan;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// call from parent, as Dispose() overriden above closes
        /// factories and (not strictly needed) it would be nice
        /// to explictly at least remove the listener
        /// </summary>
        public void Uninitialise()
        {
            // We want to prevent internal timers from running after form closed down, otherwise invoke
            // calls into a dead gdi handle
            if (m_RangeLineHouseKeeperTimer != null)
            {
                m_RangeLineHouseKeeperTimer.Tick -= RangeLineHouseKeeperTimer_Tick;
            }
            if (m_BeaconAnimationTimer != null)
            {
                m_BeaconAnimationTimer.Tick -= BeaconAnimationTimer_Tick;
            }

        }

        /// <summary>
        /// Refresh everything!
        /// </summary>
        public void RefreshAll()
        {
            try
            {
                if (m_bIsInitialized)
                {
                    // In bitmap render modes the off-screen bitmap has to be redrawn before
                    // invalidating, otherwise the paint would blit the stale image.
                    if (UsingCompatibleRenderTarget)
                    {
                        RefreshCompatibleRenderTarget();
                    }
                    InvalidateClientRectangle();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Clear all chart objects and reset chart to starting state
        /// </summary>
        public void ClearChart()
        {
            try
            {
                m_CursorBeforePan = null;
                m_HoveredObject = null;
                m_MovingObject = null;
                m_CurrentDraggedRangeLine = null;
                // The field is written directly, so PinnedObjectChangedEvent is not raised when
                // the chart is cleared.
                m_PinnedObject = -1;

                foreach (ChartObject cob in m_ChartObjects.Values)
                {
                    // Each object's Direct2D resources are released before the dictionary is
                    // cleared; after Clear they can no longer be reached.
                    cob.DestroyResources();
                }
                m_ChartObjects.Clear();

                foreach (Geometry geo in m_VesselGeometries.Values)
                {
                    // Vessel geometries are native Direct2D objects and must be disposed, not just
                    // dropped from the dictionary.
                    geo.Dispose();
                }
                m_VesselGeometries.Clear();

                // Range/bearing lines, pulsed paths and static paths are only cleared from their
                // lists, with no release step here.
                m_RangeBearingLines.Clear();

                if (m_CurrentRegion != null)
                {
                    m_CurrentRegion.RemoveGeometries();
                }
                m_CurrentRegion = null;

                // Regions give back their geometries before the list is cleared. Run line
                // templates, the backdrop and the corner labels are kept across ClearChart; only
                // the corner data strings are reset.
                foreach (PolyRegion region in m_Regions)
                {
                    region.RemoveGeometries();
                }
                m_Regions.Clear();

                m_PulsedAcousticPaths.Clear();
                m_StaticPaths.Clear();
                m_TopLeftData = String.Empty;
                m_TopRightData = String.Empty;
                m_BottomLeftData = String.Empty;
                m_BottomRightData = String.Empty;

                // Orientation goes back to NorthUp without the property setter, so the single
                // RefreshAll below covers every change.
                m_ChartOrientation = ChartOrientation.NorthUp;

                RefreshAll();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Create vessel shape geometry from  dxf file
        /// </summary>
        /// <param name="shapeUID"></param>
        /// <param name="fileName"></param>
        /// <param name="shapeUnits"></param>
        public void CreateVesselShapeFromDxfFile(long shapeUID, string fileName, Unit shapeUnits)
        {
            try
            {
                // If decoding throws, the catch logs it and leaves any existing shape under this
                // UID unchanged.
                DxfModel dxfModel = this.DxfEngine.DecodeFile(fileName);
                // The units are stamped on the decoded model before the geometry is built, so that
                // step can scale the shape to metres.
                dxfModel.Units = shapeUnits;
                CreateVesselGeometryFromModel(shapeUID, dxfModel);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Create vessel shape geometry from  dxf string
        /// </summary>
        /// <param name="shapeUID"></param>
        /// <param name="fileContent"></param>
        /// <param name="shapeUnits"></param>
        public void CreateVesselShapeFromDxfString(long shapeUID, string fileContent, Unit shapeUnits)
        {
            try
            {
                DxfModel dxfModel = this.DxfEngine.DecodeString(fileContent);
                dxfModel.Units = shapeUnits;
                CreateVesselGeometryFromModel(shapeUID, dxfModel);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Get the vessel shape bounds
        /// </summary>
        /// <param name="shapeUID"></param>
        /// <returns></returns>
        public RawRectangleF GetVesselShapeBoundsMetres(long shapeUID)
        {
            RawRectangleF boundingBox = new RawRectangleF(0.0f, 0.0f, 0.0f, 0.0f);
            try
            {
                if (m_VesselGeometries.ContainsKey(shapeUID))
                {
                    // GetBounds is in the geometry's own coordinates. An unknown UID returns an
                    // all-zero rectangle, not an error.
                    boundingBox = m_VesselGeometries[shapeUID].GetBounds();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return boundingBox;
        }

        /// <summary>
        /// Remove vessel shape geometry
        /// This will allow shapes to be changed/deleted and re-added if UID stays the same
        /// </summary>
        /// <param name="shapeUID"></param>
        public void RemoveVesselShape(long shapeUID)
        {
            try
            {
                if (m_VesselGeometries.ContainsKey(shapeUID))
                {
                    // Objects that use the shape are detached first, so none keeps a reference to
                    // a geometry that is disposed just below. A UID of -1 marks an object with no
                    // scalable shape.
                    foreach (ChartObject cob in m_ChartObjects.Values)
                    {
                        if (cob.ScalableShapeUID == shapeUID)
                        {
                            cob.ScalableShapeUID = -1;
                            cob.ScalableShape = null;
                            cob.ScalableShapeBounds = new SharpDX.RectangleF(0, 0, 0, 0);
                            cob.ScalableShapeRequiredSizeMetres = new SizeD(0, 0);
                        }
                    }
                    // Dispose comes before Remove because the dictionary holds the only reference
                    // shown here; the UID can then be reused by a later Create call.
                    m_VesselGeometries[shapeUID].Dispose();
                    m_VesselGeometries.Remove(shapeUID);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Create chart backdrop geometry from dxf file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="backdropUnits"></param>
        public void CreateBackdropFromDxfFile(string fileName, Unit backdropUnits)
        {
            try
            {
                // The decoded model is kept in a field so the backdrop can be rebuilt from it. If
                // decoding throws, the previous model and backdrop stay as they were.
                m_BackdropDxfModel = this.DxfEngine.DecodeFile(fileName);
                m_BackdropDxfModel.Units = backdropUnits;
                CreateBackdropGeometryFromModel();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Create chart backdrop geometry from dxf string
        /// </summary>
        /// <param name="fileContent"></param>
        /// <param name="backdropUnits"></param>
        public void CreateBackdropFromDxfString(string fileContent, Unit backdropUnits)
        {
            try
            {
                m_BackdropDxfModel = this.DxfEngine.DecodeString(fileContent);
                m_BackdropDxfModel.Units = backdropUnits;
                CreateBackdropGeometryFromModel();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Set the user-defined backdrop offset - This will move the backdrop geometry by specified amount
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="bRefresh"></param>
        public void SetUserDefinedBackdropOffset(Point2D offset, bool bRefresh = true)
        {
            try
            {
                // Only the offset is stored; it is applied at draw time, so no geometry is
                // rebuilt. With bRefresh false, callers can batch changes and refresh once.
                m_UserDefinedBackdropOffsetMetres = offset;
                if (bRefresh)
                {
                    RefreshAll();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Get the user-defined backdrop offset
        /// </summary>
        /// <returns></returns>
        public Point2D GetUserDefinedBackdropOffset()
        {
            return m_UserDefinedBackdropOffsetMetres;
        }

        /// <summary>
        /// Convert metres value to unit-specific value
        /// </summary>
        /// <param name="dMetres"></param>
        /// <returns></returns>
        public double ConvertInternalToDisplayValue(double dMetres)
        {
            // All positions are held internally in metres; m_Unit affects only the values shown to
            // and read from the user.
            return ChartUnits.ConvertInternalToDisplayValue(m_Unit, dMetres);
        }

        /// <summary>
        /// Convert unit-specific value to metres value
        /// </summary>
        /// <param name="dDisplayValue"></param>
        /// <returns></returns>
        public double ConvertDisplayToInternalValue(double dDisplayValue)
        {
            return ChartUnits.ConvertDisplayToInternalValue(m_Unit, dDisplayValue);
        }
        #endregion
    }
}
