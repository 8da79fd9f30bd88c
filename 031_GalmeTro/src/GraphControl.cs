/*
 * Wraps a plot control and its toolbar into a reusable user control that draws data channels,
 * per-position text and line markers, and filled peak regions with baselines. Two lists carry the
 * state: arrayListAnnotationDetailList holds each marker's text, line and transparent hit
 * rectangle, and arrayListPeakInfoList holds x ranges with baseline values, each drawn as a
 * polygon plus baseline lines. The DisplayMode property drives UpdateDisplayMode, which decides
 * which markers are enabled or draggable and which toolbar buttons are pushed or enabled. Toolbar
 * clicks and mouse events change the mode, highlight peaks, and report to the host through events
 * and through delegates registered by the Set... methods. Axis changes seen in the Invalidated
 * handler are copied to every axis, and the marker rectangles are then resized to cover the new Y
 * range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Iocomp.Classes;
using Iocomp.Delegates;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

namespace GalmeTro
{
    public partial class GraphControl : UserControl
    {
        /// <summary>
        /// Callback types that the host registers through SetZoomWindowSize, SetOnZoomOnClick,
        /// SetOnSetZoomToFit and SetOnSetZoomBoxClick. Each registration is combined with the
        /// earlier ones, so all of them run in order of registration.
        /// </summary>
        public delegate void DelegateOnSetZoomWindowSize(double doubleXAxisValue, double doubleYAxisValue);
        /// <summary>
        /// Receives the data value on the first X axis under a plain click, meaning a click whose
        /// pixel position equals the mouse-down position, in any mode except AddMRB.
        /// </summary>
        public delegate void DelegateOnSetZoomOnClick(double doubleRetentionTime);
        public delegate void DelegateOnSetZoomBox();
        /// <summary>
        /// The toolbar handler passes false when the zoom box button is pressed, and passes
        /// boolIsAnnotationCanMoved from the zoom-to-fit branch.
        /// </summary>
        public delegate void DelegateOnSetZoomBoxClick(bool boolZoonBoxPushState);
        public delegate void DelegateOnSetZoomToFit();

        /// <summary>
        /// Signature of the validator stored by SetAnnotationRepositionValidator. Clear and
        /// ClearAnnotations reset the stored delegate to null.
        /// </summary>
        public delegate bool DelegateCanRepositionAnnotation(double doubleXOldValue, double doubleXNewValue, out double doubleOverlapStartValue);


        /// <summary>
        /// Host answer for the unlock-all button: returning true makes UnlockAll recolour every
        /// marker that is not a manual RB green.
        /// </summary>
        public delegate bool _OnUnlockAll(object sender);
        /// <summary>
        /// Raised by HighlightPeaks(int) with the marker index, after the old highlights are
        /// removed and before new peaks are highlighted; the returned bool is not read.
        /// </summary>
        public delegate bool _OnSelectPeak(int intPeakIndex);
        /// <summary>
        /// Raised after a drag moves a marker rectangle to a new x; a true result recolours that
        /// marker's text and line dark red.
        /// </summary>
        public delegate bool _OnPeakPositionChanged(object sender, string peakId, double newPosition);
        /// <summary>
        /// Raised from a plot click in AddMRB mode with the X value under the pointer. This control
        /// creates no marker at that point; one appears only when AddAnnotation is called.
        /// </summary>
        public delegate void _OnAddManualRB(object sender, double x);
        /// <summary>
        /// Raised when a marker's text or rectangle is clicked in RemoveMRB mode, passing the
        /// stored doubleXValue; nothing is removed from the plot here.
        /// </summary>
        public delegate void _OnRemoveManualRB(object sender, double x);

        public event _OnAddManualRB OnAddManualRB;
        public event _OnRemoveManualRB OnRemoveManualRB;
        

        #region private data members
        /// <summary>
        /// Pixel position of the last mouse-down on the plot. plotGraphControl_MouseClick compares
        /// it with the click position to tell a plain click from a drag, and resets both to 0
        /// afterwards.
        /// </summary>
        private int intXMouseDownPoint = 0;
        private int intYMouseDownPoint = 0;

        private double doubleDifference = 1.0;

        /// <summary>
        /// Last seen Min and Max of the first X and Y axes. The Invalidated handler compares the
        /// live axes against these values to notice zooming or scrolling and then stores the new
        /// values.
        /// </summary>
        private double doubleDisplayXMin = 0;
        private double doubleDisplayXMax = 0;
        private double doubleDisplayYMin = 0;
        private double doubleDisplayYMax = 0;

        /// <summary>
        /// Backing field for EnablePeakEdit; it gates rectangle drag handling, the hand cursor over
        /// markers, the manual RB toggle buttons and the unlock-all button.
        /// </summary>
        private bool m_enablePeakEdit = false;

        /// <summary>
        /// Alias of the designer panel, set in the constructor and exposed through
        /// PanelGraphContainer.
        /// </summary>
        private Panel panelGraphContainerMain;


        /// <summary>
        /// The two marker heights in Y data units. The array AddAnnotation overloads recompute them
        /// from the first Y axis as one quarter and one half of its range above Min, for example
        /// 250 and 500 for a 0 to 1000 axis; AnnotationChangeHight switches a marker between them.
        /// </summary>
        private double doubleYValueHight = 200.0;
        private double doubleYValueIncreasedHight = 400.0;
        /// <summary>
        /// Pixel width of each marker's hit rectangle and also the pixel distance at or below which
        /// IsTwoAnnotationOverlap treats two markers as overlapping.
        /// </summary>
        private readonly double doubleAnnotationrectangleWidthInPixel = 10.0;

        /// <summary>
        /// Fill colour for peaks flagged out of range; it is always paired with a red pen.
        /// </summary>
        private Color colorOutOfRangeErrorColor = Color.FromArgb(255, 160, 150);
        /// <summary>
        /// Panel height captured once in InitializeView, right after the panel is sized to this
        /// control.
        /// </summary>
        private int intInitialPanelGraphContainerHeight;
        /// <summary>
        /// Mouse mode last chosen through the zoom box, select or data cursor buttons.
        /// ToolBarAdapter_Changed writes it back onto the toolbar adapter, so the adapter keeps
        /// returning to this choice.
        /// </summary>
        private PlotDataViewMouseMode MouseMode;
        /// <summary>
        /// Cursor that plotGraphControl_CursorChanged re-applies whenever the plot's cursor
        /// changes, so code that wants a lasting cursor sets this field as well as
        /// PlotControl.Cursor.
        /// </summary>
        private Cursor plotCursor = Cursors.Arrow;

        Color colorNotSelected = Color.Black;
        Color colorSelected = Color.DarkGreen;

        /// <summary>
        /// Current mode. The initialiser says Select, but InitializeView sets None directly without
        /// running UpdateDisplayMode.
        /// </summary>
        private GraphControlDisplayMode displayMode = GraphControlDisplayMode.Select;
        /// <summary>
        /// Marker entries in the order they were added; callers address markers by this index.
        /// HighlightPeaks and SetPeakOutofRange take the previous entry's x as the lower bound of a
        /// marker's interval, so the entries are expected in ascending x order.
        /// </summary>
        private ArrayList arrayListAnnotationDetailList;
        /// <summary>
        /// Peak entries in insertion order. FindPeakIndex and FindPeakInformation stop at the first
        /// entry whose start is at or beyond the query, so the list is expected to be sorted by
        /// start X.
        /// </summary>
        private ArrayList arrayListPeakInfoList;

        /// <summary>
        /// Visibility flags applied to marker text and lines each time UpdateDisplayMode runs;
        /// ShowAnnotationText, ShowAnnotationLine and ShowAnnotation change them.
        /// </summary>
        private bool boolShowAnnotationText = true;
        private bool boolShowAnnotationLine = true;
        /// <summary>
        /// Read by the zoom-to-fit toolbar branch to decide whether OnSetZoomBoxClick is called
        /// with it.
        /// </summary>
        private bool boolIsAnnotationCanMoved = true;

        /// <summary>
        /// Marker whose bounds-changed handler ran last; it becomes null when the sender could not
        /// be matched to any marker.
        /// </summary>
        private AnnotationDetail annotationDetailMovingAnnotation = null;

        /// <summary>
        /// Groups the three plot objects drawn for one marker at an x position: rotated text, a
        /// vertical line, and a transparent fixed-pixel-width rectangle that serves as the mouse
        /// target. Entries made by the axis-name AddAnnotation overload have no rectangle.
        /// </summary>
        private class AnnotationDetail
        {
            /// <summary>
            /// Decides how UpdateDisplayMode treats the marker: only manual RB markers are touched
            /// in RemoveMRB mode, their rectangles are never user-movable, and UnlockAll skips
            /// them.
            /// </summary>
            private bool m_isManualRB = false;
            public PlotAnnotationText annotationText;
            public PlotAnnotationLine annotationLine;
            public PlotAnnotationRectangle annotationRectangle;
            /// <summary>
            /// Current x of the marker; plotAnnotationBoundsChanged updates it when the rectangle
            /// is dragged, and AnnotationChangeHight uses it for overlap checks.
            /// </summary>
            public double doubleXValue;

            //this value is changed when we are trying to sync the annotation
            public double doubleYTopValue;
            //this value is not changing when we are trying to sync the annotation
            public double doubleXOldValue;
            //added to sync the annotation with the peak
            private string m_peakName;

            /// <summary>
            /// Returns or sets the if the AnnotationDetail is a manual RB annotation
            /// </summary>
            public bool IsManualRB
            {
                get { return m_isManualRB; }
                set { m_isManualRB = value; }
            }
            /// <summary>
            /// Returns the peakname of the AnnotationDetail
            /// </summary>
            public string PeakName
            {
                get { return m_peakName; }
                set { m_peakName = value; }
            }
        }

        /// <summary>
        /// One peak: its x range, the x of its maximum, baseline Y at both ends, the channel 0
        /// samples inside the range, and the polygon and lines that draw it.
        /// </summary>
        private class PeakInformation
        {
            //if we hold the mousedown on the peak then this must be true
            public bool boolIsSelected = false;
            //if Max at X is greather/smaller then the selected window size then we are seting this to true
            public bool boolIsOutOfRange = false;
            /// <summary>
            /// Start and end of the range are inclusive: CreatePeakPolygon samples channel 0 points
            /// with start &lt;= x &lt;= end, and FindAnnotationBounds matches x on the same closed
            /// range.
            /// </summary>
            public double doublePeakStartAtX;
            public double doublePeakEndAtX;
            /// <summary>
            /// X of the peak maximum; the highlight and out-of-range methods select peaks by
            /// comparing this value against marker x values.
            /// </summary>
            public double doublePeakMaxAtX;
            public double doubleBaseLineStartValue;
            public double doubleBaseLineEndValue;
            /// <summary>
            /// Filled by CreatePeakPolygon with the x and y of every channel 0 sample inside the
            /// range, stored as boxed doubles; CreatePeakBaseLine reads the first and last entries.
            /// </summary>
            public ArrayList arrayListDataX;
            public ArrayList arrayListDataY;
            /// <summary>
            /// Closed outline running from the baseline start point, through the sampled data
            /// points, to the baseline end point; its Fill visibility is the visible highlight.
            /// </summary>
            public PlotAnnotationPolygon plotAnnotationPolygonPeakRegion;
            /// <summary>
            /// Left and right lines join the first and last sampled point to the baseline ends; the
            /// bottom line is the baseline itself. Left and right stay null when the range holds no
            /// samples.
            /// </summary>
            public PlotAnnotationLine annotationLineBaseLineLeft = null;
            public PlotAnnotationLine annotationLineBaseLineBottom = null;
            public PlotAnnotationLine annotationLineBaseLineRight = null;

            /// <summary>
            /// Repeats the field initialisers, so a new peak starts unselected and in range.
            /// </summary>
            public PeakInformation()
            {
                boolIsOutOfRange = false;
                boolIsSelected = false;
            }

        }
        #endregion

        #region public data members

        /// <summary>
        /// Peaks whose polygon fill is currently shown. RemovePeakHighlight keeps out-of-range
        /// peaks in this list and removes the rest.
        /// </summary>
        List<PeakInformation> arrayListHilightedPeaks;

        /// <summary>
        /// The designer starts the toolbar hidden, so callers set this to true to show it.
        /// </summary>
        public bool ToolBarVisibility
        {
            get { return this.plotToolBarStandardGraphToolBar.Visible; }
            set { this.plotToolBarStandardGraphToolBar.Visible = value; }
        }


        public Panel PanelGraphContainer
        {
            get { return panelGraphContainerMain; }
        }

        public int InitialPanelGraphContainerHeight
        {
            get { return intInitialPanelGraphContainerHeight; }
        }

        /// <summary>
        /// The tooltip setters replace the localized texts assigned in InitializeComponent.
        /// </summary>
        public string SelectToolTip
        {
            set
            {
                btnSelect.ToolTipText = value;
            }
        }

        public string ZoomBoxToolTip
        {
            set
            {
                btnZoomBox.ToolTipText = value;
            }
        }

        public string ZoomToFitToolTip
        {
            set
            {
                btnZoomToFit.ToolTipText = value;
            }
        }

        /// <summary>
        /// UpdateDisplayMode resets btnSelect, btnZoomBox and btnDataCursor Enabled each time it
        /// runs, so a value set here lasts only until the next mode update.
        /// </summary>
        public bool SelectToolbarButtonEnable
        {
            set
            {
                btnSelect.Enabled = value;
            }
        }

        public bool ZoomBoxToolbarButtonEnable
        {
            set
            {
                btnZoomBox.Enabled = value;
            }
        }

        public bool ZoomToFitToolbarButtonEnable
        {
            set
            {
                btnZoomToFit.Enabled = value;
            }
        }

        /// <summary>
        /// Besides storing the flag, the setter shows or hides the unlock-all button and its
        /// separator; the constructor sets false, so both start hidden.
        /// </summary>
        public bool EnablePeakEdit
        {
            get
            {
                return m_enablePeakEdit;
            }
            set
            {
                m_enablePeakEdit = value;
                this.btnUnlockAll.Visible = value;
                this.toolBarButtonSeperator3.Visible = value;
            }
        }

        /// <summary>
        /// Returns the plot control so that external apps can control all the parameters of the Plot.
        /// </summary>
        public Plot PlotControl
        {
            get
            {
                return plotGraphControl;
            }
        }

        /// <summary>
        /// Peak color when peak is selected
        /// </summary>
        public Color PeakFillColor { get; set; }

        /// <summary>
        /// Property to set the Graph Control Mode.
        /// </summary>
        public GraphControlDisplayMode DisplayMode
        {
            // Reads the field without consulting the toolbar; the field is changed by the setter,
            // InitializeView and the toolbar handlers.
            get
            {
                return displayMode;
            }

            // UpdateDisplayMode runs only when the value actually changes; Refresh forces it
            // without a change.
            set
            {
                if (displayMode != value)
                {
                    displayMode = value;
                    UpdateDisplayMode();
                }
            }
        }

        /// <summary>
        /// Host events for peak selection, marker drags and unlock-all; each is checked for null
        /// before it is raised.
        /// </summary>
        public event _OnSelectPeak OnSelectPeak;
        public event _OnPeakPositionChanged OnPeakPositionChanged;
        public event _OnUnlockAll OnUnlockAll;

        #endregion
        /// <summary>
        /// Host delegates, null until the matching Set... method runs. Clear resets all except
        /// OnSetZoomBoxClick, and ClearAnnotations resets only CanRepositionAnnotation and
        /// OnSetZoomWindowSize.
        /// </summary>
        private DelegateCanRepositionAnnotation CanRepositionAnnotation;
        private DelegateOnSetZoomWindowSize OnSetZoomWindowSize;
        private DelegateOnSetZoomOnClick OnSetZoomOnClick;
        private DelegateOnSetZoomToFit OnSetZoomToFit;
        private DelegateOnSetZoomBoxClick OnSetZoomBoxClick;
        
        /// <summary>
        /// Add and remove cursors built once by the static constructor from icon resources and
        /// shared by every instance.
        /// </summary>
        private static Cursor m_cursorAddRB;
        private static Cursor m_cursorRemoveRB;

        /// <summary>
        /// InitializeComponent must run first so the toolbar buttons exist for EnablePeakEdit, and
        /// panelGraphContainerMain must be assigned before InitializeView because that method
        /// resizes it.
        /// </summary>
        public GraphControl()
        {
            InitializeComponent();
            this.EnablePeakEdit = false;
            arrayListAnnotationDetailList = new ArrayList();
            arrayListPeakInfoList = new ArrayList();
            CanRepositionAnnotation = null;
            OnSetZoomToFit = null;
            arrayListHilightedPeaks = new List<PeakInformation>();
            PeakFillColor = Color.Blue;
            this.panelGraphContainerMain = this.panelGraphContainer;
            toolTipButtonControl.SetToolTip(this.buttonSelect, "Select");
            toolTipButtonControl.SetToolTip(this.buttonIdentify, "Identify");
            // Hooks repaint notifications so that axis changes made by the plot itself, such as
            // zooming or scrolling, are copied to the other axes and marker rectangles.
            this.plotGraphControl.Invalidated += new InvalidateEventHandler(plotGraphControl_Invalidated);
            InitializeView();
        }
        /// <summary>
        /// Runs once per process before the first instance is made, so all controls share the same
        /// two cursor objects.
        /// </summary>
        static GraphControl()
        {
            m_cursorRemoveRB = new Cursor(global::GraphControl.Resource.IconRemoveRB.Handle);
            m_cursorAddRB = new Cursor(global::GraphControl.Resource.IconAddRB.Handle);
        }
        /// <summary>
        /// Event handler which gets called when plot will be invalidated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void plotGraphControl_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Detects a change of the first X or Y axis range by comparing with the cached values,
            // then copies that range onto every axis of the same direction through SetXAxisSpan or
            // SetYAxisSpan and resizes marker rectangles. The copy leaves the first axis values
            // unchanged, so the next invalidation finds no difference and the cycle stops. Any
            // exception, such as missing axes, is swallowed.
            bool boolIsXAxisChanged = false;
            bool boolIsYAxisChanged = false;
            try
            {
                if (plotGraphControl.XAxes[0].Min != doubleDisplayXMin)
                {
                    doubleDisplayXMin = plotGraphControl.XAxes[0].Min;
                    boolIsXAxisChanged = true;
                }
                if (plotGraphControl.XAxes[0].Max != doubleDisplayXMax)
                {
                    doubleDisplayXMax = plotGraphControl.XAxes[0].Max;
                    boolIsXAxisChanged = true;
                }
                if (plotGraphControl.YAxes[0].Min != doubleDisplayYMin)
                {
                    doubleDisplayYMin = plotGraphControl.YAxes[0].Min;
                    boolIsYAxisChanged = true;
                }
                if (plotGraphControl.YAxes[0].Max != doubleDisplayYMax)
                {
                    doubleDisplayYMax = plotGraphControl.YAxes[0].Max;
                    boolIsYAxisChanged = true;
                }
                // Example: zooming X from 0..60 to 10..20 updates the cached X min and max, copies
                // Min 10 and Span 10 to every X axis, and then ResizeAnnotations recomputes
                // rectangle heights from the unchanged Y range.
                if (boolIsXAxisChanged || boolIsYAxisChanged)
                {
                    double doubleMin, doubleMax;
                    if (boolIsXAxisChanged)
                    {
                        GetXAxisSpan(out doubleMin, out doubleMax);
                        SetXAxisSpan(doubleMin, doubleMax);
                    }
                    if (boolIsYAxisChanged)
                    {
                        GetYAxisSpan(out doubleMin, out doubleMax);
                        SetYAxisSpan(doubleMin, doubleMax);
                    }
                    ResizeAnnotations();
                }
            }
            catch { }
        }

        private void GraphControl_Load(object sender, EventArgs e)
        {
        }

        #region Initialize
        /// <summary>
        /// Resets the view to its starting state: arrow cursor, mode None without running
        /// UpdateDisplayMode, navigation mouse mode, no channels, panel sized to this control.
        /// Because one try covers all steps, a failure stops the remaining ones silently.
        /// </summary>
        private void InitializeView()
        {
            try
            {
                SetDefaultCursor();
                displayMode = GraphControlDisplayMode.None;
                MouseMode = PlotDataViewMouseMode.Navigation;
                PlotControl.DefaultGridLineColor = Color.LightGray;
                this.PlotControl.Channels.Clear();
                this.panelGraphContainerMain.Size = this.Size;
                this.AutoScroll = false;
                this.intInitialPanelGraphContainerHeight = this.panelGraphContainerMain.Height;
                annotationDetailMovingAnnotation = null;
                if (btnZoomBox != null)
                {
                    btnZoomBox.Pushed = false;
                }
                // Each call adds another handler; only the constructor calls this method, so one
                // handler is attached per control.
                PlotControl.ToolBarAdapter.Changed += new EventHandler(ToolBarAdapter_Changed);
            }
            catch { }
        }

        /// <summary>
        /// Runs when the toolbar adapter reports a change. In the manual RB modes it returns at
        /// once so those modes are not overwritten; otherwise it writes MouseMode back onto the
        /// adapter and maps that mouse mode to a display mode. The local variable shadows the
        /// field, and assigning DisplayMode at the end runs UpdateDisplayMode only if the mode
        /// differs.
        /// </summary>
        private void ToolBarAdapter_Changed(object sender, EventArgs e)
        {
            GraphControlDisplayMode displayMode = DisplayMode;
            //To keep add and remove MBR mode unterrupted
            if (displayMode == GraphControlDisplayMode.AddMRB || displayMode == GraphControlDisplayMode.RemoveMRB)
            {
                return;
            }

            PlotControl.ToolBarAdapter.DataViewMouseMode = MouseMode;

            // Mapping: Pointer gives DataCursor and shows every data cursor, Navigation gives
            // Select, Zoom gives Zoom; any other mouse mode keeps the current display mode.
            switch (PlotControl.ToolBarAdapter.DataViewMouseMode)
            {
                case PlotDataViewMouseMode.Pointer:
                    displayMode = GraphControlDisplayMode.DataCursor;
                    foreach (PlotDataCursorBase item in PlotControl.DataCursors)
                    {
                        item.Visible = true;
                    }
                    break;
                case PlotDataViewMouseMode.Navigation:
                    displayMode = GraphControlDisplayMode.Select;
                    break;
                case PlotDataViewMouseMode.Zoom:
                    displayMode = GraphControlDisplayMode.Zoom;
                    break;
                default:
                    break;
            }
            DisplayMode = displayMode;
        }

        #endregion


        #region public methods

        /// <summary>
        /// Sets the Mouse Pointer to the same as when the user put the control down on.
        /// </summary>
        public void SetDefaultCursor()
        {
            // Setting the cursor raises CursorChanged, whose handler re-applies plotCursor, so the
            // visible result is whatever plotCursor holds.
            this.plotGraphControl.Cursor = System.Windows.Forms.Cursors.Arrow;
        }

        /// <summary>
        /// Get X and Y values from Mouse control.
        /// </summary>
        /// <param name="mouseX"></param>
        /// <param name="mouseY"></param>
        /// <param name="xValue"></param>
        /// <param name="yValue"></param>
        private void MousePointerToXY(int mouseX, int mouseY,
            out double xValue, out double yValue)
        {
            // Converts a pixel position to data values on the first X and Y axes only.
            xValue = this.plotGraphControl.XAxes[0].GetMouseValue(mouseX, mouseY);
            yValue = this.plotGraphControl.YAxes[0].GetMouseValue(mouseX, mouseY);
        }

        /// <summary>
        /// Hides Control.Refresh with new: calls made through this type re-apply the display mode
        /// without repainting, while calls through a Control or UserControl reference still run the
        /// base repaint.
        /// </summary>
        public new void Refresh()
        {
            UpdateDisplayMode();
        }

        /// <summary>
        /// Removes every point of the channel and appends the new arrays; channelIndex is not
        /// range-checked here.
        /// </summary>
        public void RefreshXAndYValues(double[] xValues, double[] yValues, int channelIndex)
        {
            PlotControl.Channels[channelIndex].RemoveRange(0, PlotControl.Channels[channelIndex].Count);
            AddDataArray(channelIndex, xValues, yValues);
        }

        /// <summary>
        /// Derives flags from the current mode and applies them to markers and toolbar buttons.
        /// AddMRB disables every marker rectangle and pushes the insert button; RemoveMRB enables
        /// only manual RB rectangles, not movable, and pushes the remove button; Select and
        /// Identify enable every rectangle and let non-manual ones be dragged; Zoom, DataCursor,
        /// None and AddPeakAnnotation disable them.
        /// </summary>
        private void UpdateDisplayMode()
        {
            GraphControlDisplayMode graphControlMode = displayMode;

            bool boolAnotationVisibility = false;
            bool boolAnotationControlObjectEnable = false;

            bool boolCanUserMoveAnnotation = false;
            bool boolCanShowText = false;
            bool isManualRBMode = false;
            switch (graphControlMode)
            {
                // Only the insert button flag is set, so marker rectangles are disabled and clicks
                // reach the plot, where plotGraphControl_MouseClick raises OnAddManualRB.
                case GraphControlDisplayMode.AddMRB:
                    boolAnotationVisibility = true;
                    break;
                case GraphControlDisplayMode.RemoveMRB:
                    boolAnotationControlObjectEnable = true;
                    isManualRBMode = true;
                    boolCanShowText = true;
                    boolCanUserMoveAnnotation = false;
                    break;
                case GraphControlDisplayMode.Select:
                case GraphControlDisplayMode.Identify:
                    boolAnotationControlObjectEnable = true;
                    boolCanUserMoveAnnotation = true;
                    break;
            }
            //Enable Or Diable Annotation Control Object
            try
            {
                //Enable Or Disable Peak Annotation Objects
                foreach (AnnotationDetail annDetail in arrayListAnnotationDetailList)
                {
                    if (annDetail != null)
                    {
                        // In RemoveMRB mode non-manual markers are skipped and keep whatever state
                        // they had; in every other mode all markers are updated.
                        if (isManualRBMode == false || annDetail.IsManualRB == true)
                        {
                            annDetail.annotationRectangle.Enabled = boolAnotationControlObjectEnable;
                            // Manual RB rectangles are never draggable, whatever the mode.
                            annDetail.annotationRectangle.UserCanMove =
                                ((annDetail.IsManualRB == true) ? false : boolCanUserMoveAnnotation);
                            annDetail.annotationText.Visible = boolShowAnnotationText;
                            annDetail.annotationLine.Visible = boolShowAnnotationLine;
                        }
                    }
                }
            }
            catch { }

            // Image indices 15/16 and 17/18 in imageList1 are the normal and selected pictures of
            // the insert and remove buttons.
            btnInsertMRB.Pushed = boolAnotationVisibility;
            btnRemoveMRB.Pushed = boolCanShowText;

            btnInsertMRB.ImageIndex = (boolAnotationVisibility == true) ? 16 : 15;
            btnRemoveMRB.ImageIndex = (boolCanShowText == true) ? 18 : 17;

            // Example: in RemoveMRB boolCanShowText is true, so select, zoom box and data cursor
            // buttons are disabled until the mode leaves the manual RB modes.
            bool boolEnableOtherButtons = !(boolAnotationVisibility | boolCanShowText);
            btnSelect.Enabled = boolEnableOtherButtons;
            btnZoomBox.Enabled = boolEnableOtherButtons;
            btnDataCursor.Enabled = boolEnableOtherButtons;
        }


        /// <summary>
        /// Applies the manual RB modes to the manual RB annotations and the toolbar buttons.
        /// </summary>
        private void OnManualRBModes()
        {
            bool boolAnotationVisibility = (this.displayMode == GraphControlDisplayMode.RemoveMRB);

            //Enable Or Disable Manual Peak Annotation Objects Only
            try
            {
                foreach (AnnotationDetail annDetail in arrayListAnnotationDetailList)
                {
                    if (annDetail.IsManualRB)
                    {
                        annDetail.annotationRectangle.Enabled = boolAnotationVisibility;
                        annDetail.annotationText.Visible = boolShowAnnotationText;
                        annDetail.annotationLine.Visible = boolShowAnnotationLine;
                    }
                }
            }
            catch { }
            bool boolDataCursorMode = false;
            switch (this.displayMode)
            {
                case GraphControlDisplayMode.AddMRB:
                    boolDataCursorMode = true;
                    this.btnInsertMRB.Pushed = true;
                    this.btnRemoveMRB.Pushed = false;
                    break;
                case GraphControlDisplayMode.RemoveMRB:
                    boolDataCursorMode = true;
                    this.btnInsertMRB.Pushed = false;
                    this.btnRemoveMRB.Pushed = true;
                    break;
                default:
                    this.btnInsertMRB.Pushed = false;
                    this.btnRemoveMRB.Pushed = false;
                    break;
            }

            if (boolDataCursorMode)
            {
                this.btnAxesScroll.Pushed = false;
                this.btnAxesZoom.Pushed = false;
                this.btnSelect.Pushed = false;
                this.btnZoomBox.Pushed = false;
                this.btnDataCursor.Pushed = false;
                foreach (PlotDataCursorBase item in PlotControl.DataCursors)
                {
                    item.Visible = false;
                }
            }
        }

        /// <summary>
        /// Add a data channel
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="channelTitle"></param>
        /// <param name="channelColor"></param>
        /// <returns></returns>
        public int AddChannel(string channelName,
            string channelTitle, Color channelColor)
        {
            // Creates a line trace with marker colour and size set but markers hidden, and appends
            // it; the returned index is what AddDataArray, AddPoint and GetChannel expect.
            int intChannelId = -1;
            PlotChannelTrace channel = new PlotChannelTrace();
            channel.Color = channelColor;
            //this sets the point color to be drawn ,if markers are true
            channel.Markers.Fill.Pen.Color = channelColor;
            channel.Markers.Size = 2; //radius of point

            channel.Markers.Visible = true; //display points on graph.
            channel.Name = channelName; //name of channel
            channel.TitleText = channelTitle; // title = name
            channel.VisibleInLegend = false;
            // This later assignment overrides the true set above, so markers end up hidden.
            channel.Markers.Visible = false;
            //Add channel to control, won't show till plot active
            intChannelId = this.plotGraphControl.Channels.Add(channel);
            return intChannelId;
        }
        /// <summary>
        /// Variant using an XY trace with its line shown and no markers; returns the index given by
        /// Channels.Add.
        /// </summary>
        public int AddChannelTraceXY(string channelName,
            string channelTitle, Color channelColor)
        {
            int intChannelId = -1;
            PlotChannelTraceXY channel = new PlotChannelTraceXY();
            channel.Color = channelColor;
            channel.Name = channelName; //name of channel
            channel.TitleText = channelTitle;
            channel.VisibleInLegend = false;
            channel.Markers.Visible = false;
            channel.Trace.Visible = true;
            intChannelId = this.plotGraphControl.Channels.Add(channel);
            return intChannelId;
        }
        /// <summary>
        /// Add a data channel in a specific position
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="channelTitle"></param>
        /// <param name="channelColor"></param>
        /// <returns></returns>
        public int AddChannel(string channelName,
            string channelTitle, Color channelColor, int intChannelIndex)
        {
            // Inserts at the given position and returns that same position rather than a value
            // reported by the collection.
            PlotChannelTrace channel = new PlotChannelTrace();
            channel.Color = channelColor;
            //this sets the point color to be drawn ,if markers are true
            channel.Markers.Fill.Pen.Color = channelColor;
            channel.Markers.Size = 2; //radius of point

            channel.Markers.Visible = true; //display points on graph.
            channel.Name = channelName; //name of channel
            channel.TitleText = channelTitle; // title = name
            channel.VisibleInLegend = false;
            channel.Markers.Visible = false;
            //Add channel to control, won't show till plot active
            this.plotGraphControl.Channels.Insert(intChannelIndex, channel);
            return intChannelIndex;
        }

        /// <summary>
        /// Adds the points as a channel and put it in the specified position
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="channelTitle"></param>
        /// <param name="channelColor"></param>
        /// <param name="intChannelIndex"></param>
        /// <param name="xValues"></param>
        /// <param name="yValues"></param>
        /// <returns></returns>
        public int AddPointsChannel(string channelName,
            string channelTitle, Color channelColor, int intChannelIndex, double[] xValues, double[] yValues)
        {
            // Creates an XY channel drawn as visible size-3 markers and inserts it before adding
            // the points. yValues must be at least as long as xValues; otherwise indexing throws
            // after the channel is already in the plot.
            PlotChannelTraceXY channel = new PlotChannelTraceXY();
            channel.Color = channelColor;
            channel.Markers.Fill.Pen.Color = channelColor;
            channel.Markers.Size = 3; //radius of point
            channel.Markers.Visible = true; //display points on graph.
            channel.Name = channelName; //name of channel
            channel.TitleText = channelTitle; // title = name
            channel.VisibleInLegend = false;
            this.plotGraphControl.Channels.Insert(intChannelIndex, channel);
            for (int intValueIndex = 0; intValueIndex < xValues.Length; intValueIndex++)
            {
                channel.AddXY(xValues[intValueIndex], yValues[intValueIndex]);
            }
            return intChannelIndex;
        }
        /// <summary>
        /// Same trace as the first AddChannel but bound by name to X and Y axes, such as those
        /// created with AddXAxis and AddYAxis.
        /// </summary>
        public int AddChannel(string channelName,
            string channelTitle, Color channelColor,
            string stringXAxisName, string stringYAxisName)
        {
            int intChannelId = -1;
            PlotChannelTrace channel = new PlotChannelTrace();
            channel.Color = channelColor;
            //this sets the point color to be drawn ,if markers are true
            channel.Markers.Fill.Pen.Color = channelColor;
            channel.Markers.Size = 2; //radius of point

            channel.Markers.Visible = true; //display points on graph.
            channel.Name = channelName; //name of channel
            channel.TitleText = channelTitle; // title = name
            channel.VisibleInLegend = false;
            channel.Markers.Visible = false;
            channel.XAxisName = stringXAxisName;
            channel.YAxisName = stringYAxisName;
            //Add channel to control, won't show till plot active
            intChannelId = this.plotGraphControl.Channels.Add(channel);
            return intChannelId;
        }

        public void SetChannelColor(int intChannelIndex, Color channelColor)
        {
            try
            {
                // An index outside 0..Count-1 is ignored without error.
                if (intChannelIndex >= 0 && plotGraphControl.Channels.Count > intChannelIndex)
                {
                    plotGraphControl.Channels[intChannelIndex].Color = channelColor;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a plot channel from the collection.
        /// </summary>
        /// <param name="channelId">channelId is derived from AddChannel method.</param>
        /// <returns></returns>
        public PlotChannelBase GetChannel(int channelId)
        {
            // Returns null for an index outside the collection or when access throws, never an
            // exception.
            try
            {
                PlotChannelBase myPlotChannel = null;
                if (this.plotGraphControl.Channels != null && plotGraphControl.Channels.Count > 0 &&
                    channelId >= 0 &&
                    channelId < plotGraphControl.Channels.Count)
                {
                    myPlotChannel = plotGraphControl.Channels[channelId];
                }
                return myPlotChannel;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Hides the channel instead of removing it, so the indices of other channels stay valid;
        /// ZoomToFit still includes hidden channels. Refresh here is this class's mode refresh.
        /// </summary>
        public void DeleteChannel(int intChannelIndex)
        {
            try
            {
                if (intChannelIndex >= 0 && plotGraphControl.Channels.Count > intChannelIndex)
                {
                    plotGraphControl.Channels[intChannelIndex].Visible = false;
                    this.Refresh();
                }
            }
            catch { }
        }
        /// <summary>
        /// Convenience overload for an ordinary marker, not a manual RB.
        /// </summary>
        public void AddAnnotation(string strPickID,
            string stringTextName, double doubleX, double doubleY, double bottomY, Color colorAnotation)
        {
            AddAnnotation(strPickID,
                stringTextName, doubleX, doubleY, bottomY, colorAnotation, false);
        }

        /// <summary>
        /// Builds one marker: text rotated 270 degrees at (doubleX, doubleY), a vertical line from
        /// bottomY up to 5 Y units below the text, and a transparent rectangle used as the mouse
        /// target. The rectangle is enabled only for a manual RB marker created while in RemoveMRB
        /// mode; UpdateDisplayMode later sets the enabled and movable state for other modes. Text
        /// and rectangle events are wired so hovering, dragging and clicking reach the handlers
        /// below.
        /// </summary>
        public void AddAnnotation(string strPickID,
            string stringTextName, double doubleX, double doubleY, double bottomY, Color colorAnotation, bool isManualRB)
        {
            bool boolVisibility = false;

            bool boolEnableTheAnnotationRactangle = ((isManualRB == true) && displayMode == GraphControlDisplayMode.RemoveMRB);

            boolVisibility = false;

            //Text
            PlotAnnotationText annotationText = new PlotAnnotationText();
            annotationText.Rotation = 270;
            annotationText.Name = stringTextName;
            annotationText.Text = stringTextName;
            annotationText.X = doubleX;
            annotationText.Y = doubleY;
            annotationText.FixedSize = true;
            annotationText.TextLayout.AlignmentHorizontal.Style = StringAlignment.Far;
            annotationText.Enabled = false;
            annotationText.UserCanMove = boolVisibility;
            annotationText.ForeColor = colorAnotation;
            annotationText.CanFocus = false;

            annotationText.Visible = boolShowAnnotationText;
            annotationText.ContextMenuEnabled = false;
            plotGraphControl.Annotations.Add(annotationText);

            //Straight Line
            PlotAnnotationLine annotationLine = new PlotAnnotationLine();
            annotationLine.Name = stringTextName;
            annotationLine.Point1X = doubleX;
            annotationLine.Point1Y = bottomY;
            annotationLine.Point2X = doubleX;
            // The 5 is in Y data units, so the on-screen gap between line and text changes with
            // the Y zoom.
            annotationLine.Point2Y = annotationText.Y - 5;
            annotationLine.Width = 0; //1 pixel wide

            annotationLine.Enabled = false;
            annotationLine.UserCanMove = false;
            annotationLine.CanFocus = false;

            annotationLine.Pen.Color = colorAnotation;

            annotationLine.Visible = boolShowAnnotationLine;
            annotationLine.ContextMenuEnabled = false;
            double doubleYMax = 0, doubleYMin = 0;
            GetYAxisSpan(out doubleYMin, out doubleYMax);
            // Example: a Y axis from -100 to 400 gives 500, doubled to 1000, so the rectangle
            // extends well beyond the visible range; ResizeAnnotations uses the same formula.
            double doubleYHight = Math.Abs(doubleYMin) + Math.Abs(doubleYMax);
            doubleYHight = doubleYHight * 2;
            //Rectangle
            PlotAnnotationRectangle annotationRectangle = new PlotAnnotationRectangle();
            annotationRectangle.Name = stringTextName;
            annotationRectangle.X = doubleX;
            annotationRectangle.Y = doubleYMax * 0.5;
            // Width is in pixels through UnitTypeWidth, so the hit area stays 10 pixels at any X
            // zoom, while Y and Height stay in data units and must be recomputed when the Y range
            // changes.
            annotationRectangle.Width = doubleAnnotationrectangleWidthInPixel; //fixed width in pixels
            annotationRectangle.UnitTypeWidth = PlotUnitType.Pixel;
            annotationRectangle.Height = doubleYHight;
            annotationRectangle.Enabled = (boolVisibility | boolEnableTheAnnotationRactangle);
            annotationRectangle.UserCanMove = boolVisibility;
            annotationRectangle.CanFocus = false;
            annotationRectangle.Visible = true;
            annotationRectangle.ContextMenuEnabled = false;
            annotationRectangle.Fill.Pen.Color = Color.Transparent;
            annotationRectangle.Fill.Brush.SolidColor = Color.Transparent;
            plotGraphControl.Annotations.Add(annotationRectangle);

            plotGraphControl.Annotations.Add(annotationLine);

            AnnotationDetail annotationDetail = new AnnotationDetail();
            annotationDetail.IsManualRB = isManualRB;
            annotationDetail.PeakName = strPickID;
            annotationDetail.annotationLine = annotationLine;
            annotationDetail.annotationText = annotationText;
            annotationDetail.annotationRectangle = annotationRectangle;
            annotationDetail.doubleXValue = doubleX;
            annotationDetail.doubleXOldValue = doubleX;
            annotationDetail.doubleYTopValue = doubleY;
            // Appended at the end, so the new marker's index equals the previous Count.
            arrayListAnnotationDetailList.Add(annotationDetail);
            annotationText.MouseMove += new System.Windows.Forms.MouseEventHandler(
                plotAnnotationMouseMove);
            annotationText.BoundsChanged += new BoundsChangeEventHandler(
                plotAnnotationBoundsChanged);
            annotationText.Click += new System.Windows.Forms.MouseEventHandler(
                plotAnnotationClick);
            annotationRectangle.MouseMove += new System.Windows.Forms.MouseEventHandler(
                plotAnnotationMouseMove);
            annotationRectangle.BoundsChanged += new BoundsChangeEventHandler(
                plotAnnotationBoundsChanged);
            annotationRectangle.Click += new System.Windows.Forms.MouseEventHandler(
                plotAnnotationClick);
        }
        /// <summary>
        /// Marker bound to named axes: text and a line from Y 0 to 5 units below the text. No
        /// rectangle is made and no events are wired, so these markers cannot be dragged or
        /// clicked, and PeakName and IsManualRB keep their defaults.
        /// </summary>
        public void AddAnnotation(string strPickID,
           string stringTextName, string stringXAxisName, string stringYAxisName, double doubleX, double doubleY, Color colorAnotation)
        {

            bool boolVisibility = true;

            //Text
            PlotAnnotationText annotationText = new PlotAnnotationText();
            annotationText.Rotation = 270;
            annotationText.Name = stringTextName;
            annotationText.Text = stringTextName;
            annotationText.X = doubleX;
            annotationText.Y = doubleY;
            annotationText.FixedSize = true;
            annotationText.TextLayout.AlignmentHorizontal.Style = StringAlignment.Far;
            annotationText.Enabled = false;
            annotationText.UserCanMove = boolVisibility;

            annotationText.ForeColor = colorAnotation;

            annotationText.CanFocus = false;
            annotationText.Visible = boolShowAnnotationText;
            annotationText.XAxisName = stringXAxisName;
            annotationText.YAxisName = stringYAxisName;
            annotationText.ContextMenuEnabled = false;
            plotGraphControl.Annotations.Add(annotationText);

            //Straight Line
            PlotAnnotationLine annotationLine = new PlotAnnotationLine();
            annotationLine.Name = stringTextName;
            annotationLine.Point1X = doubleX;
            annotationLine.Point1Y = 0;
            annotationLine.Point2X = doubleX;
            annotationLine.Point2Y = annotationText.Y - 5;
            annotationLine.Width = 0; //1 pixel wide
            annotationLine.Enabled = false;
            annotationLine.UserCanMove = false;
            annotationLine.CanFocus = false;

            annotationLine.Pen.Color = colorAnotation;

            annotationLine.Visible = boolShowAnnotationLine;
            annotationLine.XAxisName = stringXAxisName;
            annotationLine.YAxisName = stringYAxisName;

            annotationLine.ContextMenuEnabled = false;
            plotGraphControl.Annotations.Add(annotationLine);

            AnnotationDetail annotationDetail = new AnnotationDetail();
            annotationDetail.annotationLine = annotationLine;
            annotationDetail.annotationText = annotationText;
            annotationDetail.doubleXValue = doubleX;
            annotationDetail.doubleXOldValue = doubleX;
            annotationDetail.doubleYTopValue = doubleY;
            arrayListAnnotationDetailList.Add(annotationDetail);
        }

        /// <summary>
        /// Adds a batch of axis-bound markers without removing existing ones. Heights are
        /// recomputed from the first Y axis, and the yValues argument is replaced by the lower
        /// height before use. Every array must have at least pickIDs.Length entries; an exception
        /// stops the batch silently with the earlier markers kept.
        /// </summary>
        public void AddAnnotation(string[] pickIDs, string[] textNames, string stringXAxisName, string stringYAxisName,
            double[] xValues, double yValues, Color[] anotationColors)
        {
            try
            {
                
                int intAnnotationIndex = 0;
                int intNumbAnnotationsToAdd = pickIDs.Length;
                bool hightChanged = false;

                try
                {
                    double doubleYaxisMax = plotGraphControl.YAxes[0].Max;
                    double doubleYaxisMin = plotGraphControl.YAxes[0].Min;
                    // This local shadows the field of the same name, and the overlap test inside
                    // the loop receives this quarter span.
                    double doubleDifference = (doubleYaxisMax - doubleYaxisMin) * 0.25; 
                    doubleYValueHight = doubleDifference + doubleYaxisMin;
                    doubleYValueIncreasedHight = (doubleDifference * 2)  + doubleYaxisMin;
                }
                catch 
                {
                }

                yValues = doubleYValueHight;
                //add annotations
                for (intAnnotationIndex = 0; intAnnotationIndex < intNumbAnnotationsToAdd; intAnnotationIndex++)
                {

                    if (intAnnotationIndex > 0 && intAnnotationIndex != (intNumbAnnotationsToAdd - 1))
                    {
                        double currentX = xValues[intAnnotationIndex];
                        double prevX = xValues[intAnnotationIndex - 1];

                        if (IsTwoAnnotationOverlap(xValues[intAnnotationIndex - 1], xValues[intAnnotationIndex], doubleDifference))
                        {
                            if (!hightChanged)
                            {
                                double doubleChangedHight = doubleYValueIncreasedHight;
                                hightChanged = true;

                            }
                            else
                            {
                                hightChanged = false;
                            }
                        }
                        else
                        {
                            hightChanged = false;
                        }
                    }

                    AddAnnotation(pickIDs[intAnnotationIndex],
                        textNames[intAnnotationIndex],
                        stringXAxisName, stringYAxisName, xValues[intAnnotationIndex], yValues, anotationColors[intAnnotationIndex]);
                }
            }
            catch { }
        }

        /// <summary>
        /// Replaces all markers with a new batch at bottom Y 0. Heights come from the first Y axis;
        /// an interior marker that lies within 10 pixels of its predecessor is raised to the higher
        /// level, unless the predecessor was itself raised. The first and last markers always stay
        /// low. Example: x 10, 10.2, 10.4, 20 with both close pairs overlapping gives low, high,
        /// low, low.
        /// </summary>
        public void AddAnnotation(string[] pickIDs, string[] textNames,
            double[] xValues, double yValues, Color[] anotationColors)
        {
            try
            {
                //remove all before adding new Annotations
                RemoveAllAnotation();

                int intAnnotationIndex = 0;
                int intNumbAnnotationsToAdd = pickIDs.Length;
                bool hightChanged = false;

                double doubleYValueHightIncreased;
                try
                {
                    double max = plotGraphControl.YAxes[0].Max;
                    double min = plotGraphControl.YAxes[0].Min;
                    double quarterSpan = (max - min) * 0.25;
                    // Example: Y from 0 to 800 gives a quarter span of 200, so markers sit at 200
                    // normally and at 400 when raised.
                    doubleYValueHight = quarterSpan + min;
                    doubleYValueIncreasedHight = (quarterSpan * 2) + min;
                }
                catch 
                {
                }

                yValues = doubleYValueHight;
                doubleYValueHightIncreased = yValues;
                //add annotations
                for (intAnnotationIndex = 0; intAnnotationIndex < intNumbAnnotationsToAdd; intAnnotationIndex++)
                {
                    if (intAnnotationIndex > 0 && intAnnotationIndex != (intNumbAnnotationsToAdd - 1))
                    {
                        double currentX = xValues[intAnnotationIndex];
                        double prevX = xValues[intAnnotationIndex - 1];

                        // The overlap test is in pixels: the X distance is converted with the
                        // current axis span and control width and compared with the 10-pixel
                        // rectangle width.
                        if (IsTwoAnnotationOverlap(xValues[intAnnotationIndex - 1], xValues[intAnnotationIndex], doubleDifference))
                        {
                            if (!hightChanged)
                            {
                                doubleYValueHightIncreased = doubleYValueIncreasedHight;
                                hightChanged = true;

                            }
                            else
                            {
                                hightChanged = false;
                            }
                        }
                        else
                        {
                            hightChanged = false;
                        }
                    }


                    AddAnnotation(pickIDs[intAnnotationIndex],
                        textNames[intAnnotationIndex], xValues[intAnnotationIndex], doubleYValueHightIncreased, 0, anotationColors[intAnnotationIndex]);
                    // Resets the height after each add, so a raise applies to exactly one marker.
                    doubleYValueHightIncreased = yValues;
                }
            }
            catch { }
        }


        /// <summary>
        /// Removes each marker's line, text and rectangle from the plot and empties the list; peak
        /// polygons and baseline lines are not touched.
        /// </summary>
        private void RemoveAllAnotation()
        {
            try
            {
                if (arrayListAnnotationDetailList == null || arrayListAnnotationDetailList.Count <= 0)
                {
                    return;
                }
                foreach (AnnotationDetail annDeail in arrayListAnnotationDetailList)
                {
                    if (annDeail != null)
                    {
                        if (annDeail.annotationLine != null)
                        {
                            plotGraphControl.Annotations.Remove(annDeail.annotationLine);
                        }
                        if (annDeail.annotationText != null)
                        {
                            plotGraphControl.Annotations.Remove(annDeail.annotationText);
                        }
                        if (annDeail.annotationRectangle != null)
                        {
                            plotGraphControl.Annotations.Remove(annDeail.annotationRectangle);
                        }
                    }
                }
                arrayListAnnotationDetailList.Clear();
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Maps a plot object raised in an event back to its marker entry. For each entry the
        /// sender's type decides which single part is compared, and continue moves to the next
        /// entry on a mismatch. Returns null when nothing matches.
        /// </summary>
        private AnnotationDetail FindAnnotationDetails(object sender)
        {
            AnnotationDetail annotationDetail = null;
            try
            {
                if (arrayListAnnotationDetailList != null)
                {
                    foreach (AnnotationDetail annDeail in arrayListAnnotationDetailList)
                    {
                        Type annotationType = sender.GetType();
                        if (annotationType == annDeail.annotationText.GetType())
                        {

                            if (annDeail.annotationText.Equals(sender))
                            {
                                annotationDetail = annDeail;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (annotationType == annDeail.annotationLine.GetType())
                        {
                            if (annDeail.annotationLine.Equals(sender))
                            {
                                annotationDetail = annDeail;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        if (annotationType == annDeail.annotationRectangle.GetType())
                        {
                            if (annDeail.annotationRectangle.Equals(sender))
                            {
                                annotationDetail = annDeail;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }
                }
            }
            catch { }

            return annotationDetail;
        }
        /// <summary>
        /// Set the Min Max on X axis for the annotation and returns the annotation index
        /// </summary>
        /// <param name="doubleXValue"></param>
        /// <param name="doublePrevAnnotationXValue"></param>
        /// <param name="doubleNextAnnotationXValue"></param>
        /// <param name="annotationIndex"></param>
        /// <returns></returns>
        private bool FindAnnotationBounds(double doubleXValue, out double doublePrevAnnotationXValue,
            out double doubleNextAnnotationXValue, out int annotationIndex)
        {
            annotationIndex = 0;
            doublePrevAnnotationXValue = 0;
            doubleNextAnnotationXValue = 0;
            for (int intPeakIndex = 0; intPeakIndex < this.arrayListPeakInfoList.Count; intPeakIndex++)
            {
                PeakInformation peakInfo = (PeakInformation)this.arrayListPeakInfoList[intPeakIndex];
                if (peakInfo.doublePeakStartAtX <= doubleXValue &&
                    doubleXValue <= peakInfo.doublePeakEndAtX)
                {
                    doublePrevAnnotationXValue = peakInfo.doublePeakStartAtX;
                    doubleNextAnnotationXValue = peakInfo.doublePeakEndAtX;
                    annotationIndex = intPeakIndex;
                    return true;
                }
            }
            return false;
        }
        #endregion

        public void SetAxesColor(int axesIndex,
            Color xAxisColor, Color yAxisColor)
        {
            // The X and Y collections are checked separately, so an index valid for only one of
            // them colours only that axis.
            if (axesIndex >= 0)
            {
                if (axesIndex < plotGraphControl.XAxes.Count)
                {
                    plotGraphControl.XAxes[axesIndex].Color = xAxisColor;
                }
                if (axesIndex < plotGraphControl.YAxes.Count)
                {
                    plotGraphControl.YAxes[axesIndex].Color = yAxisColor;
                }
            }
        }

        /// <summary>
        /// Set the color of the Data View
        /// </summary>
        /// <param name="viewIndex">index of the data view to set the color off</param>
        /// <param name="color">color to be assigned</param>
        public void SetViewColor(int viewIndex, Color color)
        {
            // Only the upper bound is checked before indexing the data views.
            if (GetDataViewCount() <= viewIndex)
            {
                return;
            }
            plotGraphControl.DataViews[viewIndex].FillInside.Visible = true;
            plotGraphControl.DataViews[viewIndex].FillInside.Brush.SolidColor = color;
        }

        /// <summary>
        /// Find the indedx of the peak if matches
        /// </summary>
        /// <param name="doubleStartX"></param>
        /// <param name="doubleStopX"></param>
        /// <param name="intIndex"></param>
        /// <returns></returns>
        private bool FindPeakIndex(double doubleStartX, double doubleStopX, out int intIndex)
        {
            // Scans for the first peak whose start is at or beyond doubleStartX and reports found
            // only when both start and end match exactly. Example: starts 1, 5, 9 and query (5, 7)
            // with peak 1 ending at 7 gives index 1 and true; query start 6 gives index 2 and
            // false, the position a new peak would take to keep starts ascending.
            bool boolFound = false;
            intIndex = 0;
            PeakInformation peakInfo = null;
            //Find the peak Index to Insert to peak info
            int intPeakInfoCount = this.arrayListPeakInfoList.Count;
            for (intIndex = 0; intIndex < intPeakInfoCount; intIndex++)
            {
                peakInfo = (PeakInformation)this.arrayListPeakInfoList[intIndex];
                if (peakInfo.doublePeakStartAtX >= doubleStartX)
                {
                    break;
                }
            }

            if (intIndex < intPeakInfoCount && peakInfo.doublePeakStartAtX == doubleStartX &&
                peakInfo.doublePeakEndAtX == doubleStopX)
            {
                boolFound = true;
            }
            return boolFound;
        }

        /// <summary>
        /// Find the Peak info which holds the given XValue
        /// </summary>
        /// <param name="doubleXValue"></param>
        /// <param name="peakInfo"></param>
        /// <param name="peakIndex"></param>
        /// <returns></returns>
        private bool FindPeakInformation(double doubleXValue, out PeakInformation peakInfo, out int peakIndex)
        {
            // Finds the first peak starting at or beyond the value, steps back one and checks that
            // peak's closed range. Example: starts 1, 5, 9 and ends 3, 7, 12: x 6 stops at index
            // 2, steps to 1, and 5..7 contains it, so true. X 5 stops at index 1 and steps back to
            // 0, whose range 1..3 does not contain it, so false with peakIndex 0.
            peakInfo = null;
            peakIndex = -1;
            bool boolFound = false;

            int intPeakInfoCount = arrayListPeakInfoList.Count;
            int intIndex = 0;
            for (intIndex = 0;
                 intIndex < intPeakInfoCount;
                 intIndex++)
            {
                if (((PeakInformation)arrayListPeakInfoList[intIndex]).doublePeakStartAtX >= doubleXValue)
                    break;
            }
            intIndex--;
            peakIndex = intIndex;
            if (intIndex >= 0 && intIndex < intPeakInfoCount)
            {
                peakInfo = (PeakInformation)arrayListPeakInfoList[intIndex];

                if (doubleXValue >= peakInfo.doublePeakStartAtX &&
                    doubleXValue <= peakInfo.doublePeakEndAtX)
                {
                    boolFound = true;
                }
            }
            return boolFound;
        }

        /// <summary>
        /// Set the Peak Information
        /// </summary>
        /// <param name="arrayStartX"></param>
        /// <param name="arrayStopX"></param>
        /// <param name="arrayPeakMaxAtXValues"></param>
        /// <param name="arrayBaseLineStartValues"></param>
        /// <param name="arrayBaseLineStopValues"></param>
        public void SetPeakInformation(double[] arrayStartX, double[] arrayStopX,
            double[] arrayPeakMaxAtXValues, double[] arrayBaseLineStartValues,
            double[] arrayBaseLineStopValues)
        {
            // Only the list is cleared here; polygons and lines added for earlier peaks stay in
            // plotGraphControl.Annotations until Clear or ClearAnnotations. All five arrays must
            // be at least as long as arrayStartX.
            this.arrayListPeakInfoList.Clear();
            int intPeakCount = arrayStartX.Length;
            for (int intIndex = 0; intIndex < intPeakCount; intIndex++)
            {
                // Inserting at the running index appends, so list order equals array order.
                AddPeakInformation(intIndex,
                    arrayStartX[intIndex], arrayStopX[intIndex],
                    arrayPeakMaxAtXValues[intIndex], arrayBaseLineStartValues[intIndex],
                    arrayBaseLineStopValues[intIndex]);
            }
        }

        /// <summary>
        /// Add the Peak information in the speciefied position
        /// </summary>
        /// <param name="intPeakIndex"></param>
        /// <param name="doubleStartX"></param>
        /// <param name="doubleStopX"></param>
        public void AddPeakInformation(int intPeakIndex, double doubleStartX,
            double doubleStopX, double doublePeakMaxAtXValues,
            double doubleBaseLineStartValues, double doubleBaseLineStopValues)
        {
            // Positions 0..Count are accepted, Count meaning append; any other index is ignored.
            // Channel 0 must already hold data, because the polygon and baseline lines are built
            // from its samples during this call.
            if (intPeakIndex < 0 || intPeakIndex > arrayListPeakInfoList.Count)
            {
                return;
            }
            PeakInformation peakInfo = new PeakInformation();
            peakInfo.doublePeakStartAtX = doubleStartX;
            peakInfo.doublePeakEndAtX = doubleStopX;
            peakInfo.doublePeakMaxAtX = doublePeakMaxAtXValues;
            peakInfo.doubleBaseLineStartValue = doubleBaseLineStartValues;
            peakInfo.doubleBaseLineEndValue = doubleBaseLineStopValues;
            this.arrayListPeakInfoList.Insert(intPeakIndex, peakInfo);

            PlotAnnotationPolygon channelFilling = CreatePeakPolygon(peakInfo, true);
            if (channelFilling != null)
            {
                this.plotGraphControl.Annotations.Add(channelFilling);
            }
            // CreatePeakBaseLine returns true for any non-null peak; the null checks below cover
            // left and right lines that were not created when the range held no samples.
            if (CreatePeakBaseLine(peakInfo, true))
            {
                if (peakInfo.annotationLineBaseLineBottom != null)
                {
                    this.plotGraphControl.Annotations.Add(peakInfo.annotationLineBaseLineBottom);
                }
                if (peakInfo.annotationLineBaseLineLeft != null)
                {
                    this.plotGraphControl.Annotations.Add(peakInfo.annotationLineBaseLineLeft);
                }
                if (peakInfo.annotationLineBaseLineRight != null)
                {
                    this.plotGraphControl.Annotations.Add(peakInfo.annotationLineBaseLineRight);
                }
            }
        }

        /// <summary>
        /// Identifies the peak as Out  of Range of selected peak
        /// </summary>
        /// <param name="intAnnotationIndex"></param>
        /// <param name="boolOutOfRange"></param>
        public void SetPeakOutofRange(int intAnnotationIndex, bool boolOutOfRange)
        {
            // Flags the peaks belonging to one marker: those whose maximum x lies after the
            // previous marker's original x and at or before this marker's, with 0 as the lower
            // bound for marker 0. Example: marker x values 4 and 10 with index 1 affect peaks with
            // maxima in (4, 10]. The loop returns at the first maximum past the marker, so peaks
            // are expected in ascending maximum order.
            double doubleXMin = 0;
            if (arrayListAnnotationDetailList != null && intAnnotationIndex >= 0 &&
                arrayListAnnotationDetailList.Count > intAnnotationIndex)
            {
                AnnotationDetail annotationDetail = (AnnotationDetail)(arrayListAnnotationDetailList[intAnnotationIndex]);
                if (intAnnotationIndex > 0)
                {
                    doubleXMin = ((AnnotationDetail)(arrayListAnnotationDetailList[intAnnotationIndex - 1])).doubleXOldValue;
                }
                if (arrayListPeakInfoList != null)
                {
                    foreach (PeakInformation peakInfo in arrayListPeakInfoList)
                    {
                        if (peakInfo.doublePeakMaxAtX > doubleXMin)
                        {
                            if (peakInfo.doublePeakMaxAtX > annotationDetail.doubleXOldValue)
                            {
                                return;
                            }
                            else
                            {
                                peakInfo.boolIsOutOfRange = boolOutOfRange;
                                SetPeakOutofRange(peakInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the out of range state of the peak to its fill and to the highlighted peaks.
        /// </summary>
        /// <param name="peakInfo"></param>
        private void SetPeakOutofRange(PeakInformation peakInfo)
        {
            // Recolours the peak, then keeps the highlight list in step: a listed peak that is
            // back in range is dropped, and an unlisted peak that is now out of range has its fill
            // shown and is added.
            if (peakInfo != null)
            {
                SetPeakFillColor(peakInfo);
                if (this.arrayListHilightedPeaks.IndexOf(peakInfo) >= 0)
                {
                    if (peakInfo.boolIsOutOfRange == false)
                    {
                        this.arrayListHilightedPeaks.Remove(peakInfo);
                    }
                }
                else
                {
                    if (peakInfo.boolIsOutOfRange == true)
                    {
                        peakInfo.plotAnnotationPolygonPeakRegion.Fill.Visible = true;
                        this.arrayListHilightedPeaks.Add(peakInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Removes all the Peak Hilights
        /// </summary>
        private void RemovePeakHighlight()
        {
            // Clears selection on every highlighted peak. Out-of-range peaks stay listed and
            // visible with the error colours; the others are hidden and removed, and the index is
            // decremented after RemoveAt so the element that shifts into the slot is not skipped.
            // Errors are shown in a message box.
            try
            {
                if (this.arrayListHilightedPeaks != null)
                {
                    PeakInformation peakInfo;
                    for (int intIndex = 0; intIndex < this.arrayListHilightedPeaks.Count; intIndex++)
                    {
                        peakInfo = arrayListHilightedPeaks[intIndex];
                        peakInfo.boolIsSelected = false;
                        if (peakInfo.boolIsOutOfRange)
                        {
                            peakInfo.plotAnnotationPolygonPeakRegion.Fill.Brush.SolidColor = this.colorOutOfRangeErrorColor;
                            peakInfo.plotAnnotationPolygonPeakRegion.Fill.Pen.Color = Color.Red;
                        }
                        else
                        {
                            peakInfo.plotAnnotationPolygonPeakRegion.Fill.Visible = false;
                            arrayListHilightedPeaks.RemoveAt(intIndex);
                            intIndex--;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Highlights the peaks the matches the given X value.
        /// </summary>
        /// <param name="doubleXValue"></param>
        public void HighlightPeaks(double doubleXValue)
        {
            // Does nothing when the value lies in no peak range; otherwise the peak index found is
            // used as a marker index.
            int intAnnotatioIndex;
            double doublePrevAnnotationXValue, doubleNextAnnotationXValue;

            if (FindAnnotationBounds(doubleXValue, out doublePrevAnnotationXValue, out doubleNextAnnotationXValue, out intAnnotatioIndex))
            {
                HighlightPeaks(intAnnotatioIndex);
            }
        }

        /// <summary>
        /// Highligtes the peak matches the given index.
        /// </summary>
        /// <param name="intAnnotationIndex"></param>
        public void HighlightPeaks(int intAnnotationIndex)
        {
            // Clears old highlights, tells the host, then highlights the peaks whose maximum x
            // lies after the previous marker's original x and at or before this marker's, the same
            // interval SetPeakOutofRange uses.
            if (this.arrayListAnnotationDetailList.Count <= intAnnotationIndex)
            {
                return;
            }
            RemovePeakHighlight();
            if (OnSelectPeak != null)
            {
                OnSelectPeak(intAnnotationIndex);
            }
            double doubleXMin = 0;
            AnnotationDetail annotationDetail = ((AnnotationDetail)(arrayListAnnotationDetailList[intAnnotationIndex]));
            if (intAnnotationIndex > 0)
            {
                doubleXMin = ((AnnotationDetail)(arrayListAnnotationDetailList[intAnnotationIndex - 1])).doubleXOldValue;
            }
            foreach (PeakInformation peakInfo in arrayListPeakInfoList)
            {
                if (peakInfo.doublePeakMaxAtX > doubleXMin)
                {
                    if (peakInfo.doublePeakMaxAtX > annotationDetail.doubleXOldValue)
                    {
                        break;
                    }
                    else
                    {
                        HighlightPeak(peakInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Highlight the peaks within doubleStartXValue and dableEndXValue.
        /// </summary>
        /// <param name="doubleStartXValue"></param>
        /// <param name="doubleEndXValue"></param>
        public void HighlightPeak(double doubleStartXValue, double doubleEndXValue)
        {
            // Highlights peaks with maximum x in the half-open interval (start, end], stopping at
            // the first maximum past the end, after clearing old highlights.
            RemovePeakHighlight();
            foreach (PeakInformation peakInfo in arrayListPeakInfoList)
            {
                if (peakInfo.doublePeakMaxAtX > doubleStartXValue)
                {
                    if (peakInfo.doublePeakMaxAtX > doubleEndXValue)
                    {
                        break;
                    }
                    else
                    {
                        HighlightPeak(peakInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the peak region color to PeakFillColor clor.
        /// </summary>
        /// <param name="peakInfo"></param>
        private void HighlightPeak(PeakInformation peakInfo)
        {
            // Shows the fill in PeakFillColor and marks the peak selected. Out-of-range peaks get
            // a red outline and are listed once; in-range peaks get an outline in PeakFillColor
            // and are added to the list.
            PlotAnnotationPolygon annotationPolygon = FindPeakPolygon(peakInfo);
            if (annotationPolygon != null)
            {
                annotationPolygon.Fill.Brush.SolidColor = PeakFillColor;
                peakInfo.boolIsSelected = true;
                annotationPolygon.Fill.Visible = true;

                if (peakInfo.boolIsOutOfRange == true)
                {
                    annotationPolygon.Fill.Pen.Color = Color.Red;
                    if (this.arrayListHilightedPeaks.IndexOf(peakInfo) < 0)
                    {
                        arrayListHilightedPeaks.Add(peakInfo);
                    }
                }
                else
                {
                    annotationPolygon.Fill.Pen.Color = PeakFillColor;
                    arrayListHilightedPeaks.Add(peakInfo);
                }
            }
        }

        /// <summary>
        /// Highlight the peak of the given index.
        /// </summary>
        /// <param name="intPeakIndex"></param>
        /// <param name="boolRemovePreviousHighlights"></param>
        public void HighlightPeak(int intPeakIndex, bool boolRemovePreviousHighlights)
        {
            // Invalid indices are ignored. Passing false keeps earlier highlights, so several
            // peaks can be highlighted together.
            if (arrayListPeakInfoList == null || intPeakIndex < 0 || intPeakIndex >= this.arrayListPeakInfoList.Count)
            {
                return;
            }
            if (boolRemovePreviousHighlights)
            {
                RemovePeakHighlight();
            }
            HighlightPeak((PeakInformation)arrayListPeakInfoList[intPeakIndex]);
        }

        /// <summary>
        /// Finds the Y values at which we can show the peak do not show Start and End Y as of now
        /// </summary>
        /// <param name="peakInfo"></param>
        /// <param name="doubleStartY"></param>
        /// <param name="doubleEndY"></param>
        /// <returns></returns>
        private bool FindPeakStartEndValues(PeakInformation peakInfo, out double doubleStartY, out double doubleEndY)
        {
            bool boolFound = true;
            doubleStartY = 0;
            doubleEndY = 0;
            return boolFound;
        }

        /// <summary>
        /// Set the Color of the given peak information
        /// </summary>
        /// <param name="peakInfo"></param>
        private void SetPeakFillColor(PeakInformation peakInfo)
        {
            // Out-of-range peaks get a visible fill with red outline and the error colour.
            // In-range peaks get PeakFillColor, and their fill is hidden unless the peak is
            // selected. The polygon must already exist; CreatePeakPolygon assigns it before
            // calling this.
            if (peakInfo != null)
            {
                if (peakInfo.boolIsOutOfRange == true)
                {
                    peakInfo.plotAnnotationPolygonPeakRegion.Fill.Visible = true;
                    peakInfo.plotAnnotationPolygonPeakRegion.Fill.Pen.Color = Color.Red;
                    peakInfo.plotAnnotationPolygonPeakRegion.Fill.Brush.SolidColor = this.colorOutOfRangeErrorColor;
                }
                else
                {
                    peakInfo.plotAnnotationPolygonPeakRegion.Fill.Pen.Color = PeakFillColor;
                    peakInfo.plotAnnotationPolygonPeakRegion.Fill.Brush.SolidColor = PeakFillColor;
                    if (peakInfo.boolIsSelected == false)
                    {
                        peakInfo.plotAnnotationPolygonPeakRegion.Fill.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Creates Peak Polygon
        /// </summary>
        /// <param name="peakInfo"></param>
        /// <param name="boolVisible"></param>
        /// <returns></returns>
        private PlotAnnotationPolygon CreatePeakPolygon(PeakInformation peakInfo, bool boolVisible)
        {
            // Builds the peak outline: the baseline start point, every channel 0 sample with start
            // <= x <= end in channel order, and the baseline end point, also recording the samples
            // in the peak's lists. Example: range 2..4 over samples at x 1..5 gives points (2,
            // base start), (2, y), (3, y), (4, y), (4, base end).
            if (peakInfo == null)
            {
                return null;
            }
            peakInfo.arrayListDataX = new ArrayList();
            peakInfo.arrayListDataY = new ArrayList();
            double doublePeakStartX = peakInfo.doublePeakStartAtX;
            double doublePeakEndX = peakInfo.doublePeakEndAtX;
            double doubleBaseLineStartValue = peakInfo.doubleBaseLineStartValue;
            double doubleBaseLineEndValue = peakInfo.doubleBaseLineEndValue;

            PlotAnnotationPolygon polygon = new PlotAnnotationPolygon();
            polygon.Fill.Visible = boolVisible;
            // Every peak polygon gets the same name, so names cannot tell peaks apart; the peak
            // keeps its own reference instead.
            polygon.Name = "LORRIRIA_Peak_Polygon";

            polygon.Points.Clear();
            polygon.Points.Add(new PointDouble(doublePeakStartX, doubleBaseLineStartValue));
            //Start X,Y
            double doubleXValue, doubleYValue;
            // Reads channel 0 directly, so a channel must exist at index 0 or this throws to the
            // caller.
            for (int intIndex = 0; intIndex < plotGraphControl.Channels[0].Count; intIndex++)
            {
                doubleXValue = plotGraphControl.Channels[0].GetX(intIndex);
                if (doubleXValue >= doublePeakStartX && doubleXValue <= doublePeakEndX)
                {
                    doubleYValue = plotGraphControl.Channels[0].GetY(intIndex);
                    polygon.Points.Add(new PointDouble(doubleXValue, doubleYValue));
                    peakInfo.arrayListDataX.Add(doubleXValue);
                    peakInfo.arrayListDataY.Add(doubleYValue);
                }
            }
            //End X,Y
            polygon.Points.Add(new PointDouble(doublePeakEndX, doubleBaseLineEndValue));
            peakInfo.plotAnnotationPolygonPeakRegion = polygon;
            // Run after the polygon is stored, so the initial visibility requested above is then
            // overridden by the selection and out-of-range state.
            SetPeakFillColor(peakInfo);
            return polygon;
        }

        /// <summary>
        /// Creates the baseline between the two baseline points and, when samples exist, edge lines
        /// from the first and last sample down to those points. All lines take PeakFillColor as it
        /// is now; later changes of that property do not recolour them. The result is true for
        /// every non-null peak.
        /// </summary>
        private bool CreatePeakBaseLine(PeakInformation peakInfo, bool boolVisible)
        {
            if (peakInfo == null)
            {
                return false;
            }
            bool boolSucess = true;
            if (peakInfo.arrayListDataX == null || peakInfo.arrayListDataX.Count <= 0
                || peakInfo.arrayListDataY == null || peakInfo.arrayListDataY.Count <= 0)
            {
                boolSucess = false;
            }
            double doublePeakStartX = peakInfo.doublePeakStartAtX;
            double doublePeakEndX = peakInfo.doublePeakEndAtX;
            double doubleBaseLineStartValue = peakInfo.doubleBaseLineStartValue;
            double doubleBaseLineEndValue = peakInfo.doubleBaseLineEndValue;
            double doubleTempStartX = 0, doubleTempEndX = 0;
            double doubleTempStartY = 0, doubleTempEndY = 0;
            PlotAnnotationLine line1 = null;
            if (boolSucess == true)
            {
                //Start X,Y
                try
                {
                    // Invariant culture keeps the conversion of the boxed doubles independent of
                    // the user's locale settings.
                    doubleTempStartX = Convert.ToDouble(peakInfo.arrayListDataX[0], CultureInfo.InvariantCulture.NumberFormat);
                    doubleTempEndX = Convert.ToDouble(peakInfo.arrayListDataX[peakInfo.arrayListDataX.Count - 1], CultureInfo.InvariantCulture.NumberFormat);

                    doubleTempStartY = Convert.ToDouble(peakInfo.arrayListDataY[0], CultureInfo.InvariantCulture.NumberFormat);
                    doubleTempEndY = Convert.ToDouble(peakInfo.arrayListDataY[peakInfo.arrayListDataY.Count - 1], CultureInfo.InvariantCulture.NumberFormat);

                }
                catch
                {
                    boolSucess = false;
                }
            }
            if (boolSucess == true)
            {
                line1 = new PlotAnnotationLine();
                line1.Point1X = doubleTempStartX;
                line1.Point1Y = doubleTempStartY;

                line1.Point2X = doublePeakStartX;
                line1.Point2Y = doubleBaseLineStartValue;

                line1.Pen.Color = this.PeakFillColor;
                line1.Visible = boolVisible;
                peakInfo.annotationLineBaseLineLeft = line1;
            }
            //End X,Y
            line1 = new PlotAnnotationLine();
            line1.Point1X = doublePeakStartX;
            line1.Point1Y = doubleBaseLineStartValue;

            line1.Point2X = doublePeakEndX;
            line1.Point2Y = doubleBaseLineEndValue;

            line1.Pen.Color = this.PeakFillColor;
            line1.Visible = boolVisible;
            peakInfo.annotationLineBaseLineBottom = line1;
            if (boolSucess == true)
            {
                line1 = new PlotAnnotationLine();
                line1.Point1X = doubleTempEndX;
                line1.Point1Y = doubleTempEndY;

                line1.Point2X = doublePeakEndX;
                line1.Point2Y = doubleBaseLineEndValue;

                line1.Pen.Color = this.PeakFillColor;
                line1.Visible = boolVisible;
                peakInfo.annotationLineBaseLineRight = line1;
            }
            return true;
        }

        /// <summary>
        /// Finds the peak polygon for the given peak information
        /// </summary>
        /// <param name="peakInfo"></param>
        /// <returns></returns>
        private PlotAnnotationPolygon FindPeakPolygon(PeakInformation peakInfo)
        {
            if (peakInfo == null)
            {
                return null;
            }
            return peakInfo.plotAnnotationPolygonPeakRegion;
        }

        /// <summary>
        /// Set Delegate to validate for the annotation is dragged
        /// </summary>
        /// <param name="canRepositionAnnotationdelegate"></param>
        public void SetAnnotationRepositionValidator(DelegateCanRepositionAnnotation canRepositionAnnotationdelegate)
        {
            // Adds the validator to any already stored, so each registration accumulates until
            // Clear or ClearAnnotations. When a multicast delegate with a return value is invoked,
            // the caller sees only the last handler's result.
            if (CanRepositionAnnotation == null)
            {
                CanRepositionAnnotation = new DelegateCanRepositionAnnotation(canRepositionAnnotationdelegate);
            }
            else
            {
                CanRepositionAnnotation += canRepositionAnnotationdelegate;
            }
        }


        /// <summary>
        /// Set the delegate for Zoom Window Size
        /// </summary>
        /// <param name="onSetZoomWindowSize"></param>
        public void SetZoomWindowSize(DelegateOnSetZoomWindowSize onSetZoomWindowSize)
        {
            // Accumulates the zoom window size callback in the same way; Clear and
            // ClearAnnotations reset it.
            if (OnSetZoomWindowSize == null)
            {
                OnSetZoomWindowSize = new DelegateOnSetZoomWindowSize(onSetZoomWindowSize);
            }
            else
            {
                OnSetZoomWindowSize += onSetZoomWindowSize;
            }
        }

        /// <summary>
        /// Accumulates click callbacks; plotGraphControl_MouseClick invokes them with the clicked X
        /// value on a plain click.
        /// </summary>
        public void SetOnZoomOnClick(DelegateOnSetZoomOnClick onSetZoomOnClick)
        {
            if (OnSetZoomOnClick == null)
            {
                OnSetZoomOnClick = new DelegateOnSetZoomOnClick(onSetZoomOnClick);
            }
            else
            {
                OnSetZoomOnClick += onSetZoomOnClick;
            }
        }

        /// <summary>
        /// Accumulates callbacks run after the zoom-to-fit button resizes the axes.
        /// </summary>
        public void SetOnSetZoomToFit(DelegateOnSetZoomToFit onSetZoomToFit)
        {
            if (OnSetZoomToFit == null)
            {
                OnSetZoomToFit = new DelegateOnSetZoomToFit(onSetZoomToFit);
            }
            else
            {
                OnSetZoomToFit += onSetZoomToFit;
            }
        }

        /// <summary>
        /// Accumulates zoom box callbacks; Clear does not reset this one.
        /// </summary>
        public void SetOnSetZoomBoxClick(DelegateOnSetZoomBoxClick onSetZoomBox)
        {
            if (OnSetZoomBoxClick == null)
            {
                OnSetZoomBoxClick = new DelegateOnSetZoomBoxClick(onSetZoomBox);
            }
            else
            {
                OnSetZoomBoxClick += onSetZoomBox;
            }
        }

        /// <summary>
        /// Add an array of Y-values to the channel.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="value"></param>
        public void AddDataArray(int channelId,
            System.Array value)
        {
            // The AddDataArray overloads forward to the channel without checking channelId; the
            // channel decides how the arrays are interpreted.
            plotGraphControl.Channels[channelId].AddDataArray(value);
        }

        /// <summary>
        /// Add X and Y values into the channel as an array
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="xArray"></param>
        /// <param name="yArray"></param>
        public void AddDataArray(int channelId,
            System.Array xArray, System.Array yArray)
        {
            plotGraphControl.Channels[channelId].AddDataArray(xArray, yArray);
        }

        /// <summary>
        /// Add an array of Y-values with a constant Interval.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="interval"></param>
        /// <param name="yArray"></param>
        public void AddDataArray(int channelId,
            double interval, System.Array yArray)
        {
            plotGraphControl.Channels[channelId].AddDataArray(interval, yArray);
        }

        /// <summary>
        /// Add an array of Y-values with a constant Interval used spanning DateTime values.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="startX"></param>
        /// <param name="interval"></param>
        /// <param name="yArray"></param>
        public void AddDataArray(int channelId, DateTime startX,
            double interval, System.Array yArray)
        {
            plotGraphControl.Channels[channelId].AddDataArray(startX, interval, yArray);
        }

        /// <summary>
        /// Add an array of Y-valeus with a constant Interval used, spanning DateTime values.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="startX"></param>
        /// <param name="interval"></param>
        /// <param name="yArray"></param>
        public void AddDataArray(int channelId, DateTime startX,
            TimeSpan interval, System.Array yArray)
        {
            plotGraphControl.Channels[channelId].AddDataArray(
                startX, interval, yArray);
        }

        /// <summary>
        /// Add an array of Y-valeus with a constant Interval used, spanning a double value.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="startX"></param>
        /// <param name="interval"></param>
        /// <param name="yArray"></param>
        public void AddDataArray(int channelId, double startX,
            double interval, System.Array yArray)
        {
            plotGraphControl.Channels[channelId].AddDataArray(
                startX, interval, yArray);
        }

        /// <summary>
        /// Appends one point to the channel; channelId is not checked here.
        /// </summary>
        public void AddPoint(int channelId, double xValue, double yValue)
        {
            plotGraphControl.Channels[channelId].AddXY(xValue, yValue);
        }

        #region Event Handler.

        /// <summary>
        /// Mouse Move Event when user is using plot control
        /// </summary>
        private void plotGraphControl_MouseMove(object sender, MouseEventArgs e)
        {
            // In AddMRB mode shows the add cursor over the plot area and the arrow elsewhere; in
            // other modes it resets to the arrow. plotCursor is updated too, because the
            // CursorChanged handler re-applies it.
            bool boolApplyCursor = false;
            if (this.displayMode == GraphControlDisplayMode.AddMRB)
            {
                if (IsMouseOverPlotArea(sender, e))
                {
                    plotCursor = m_cursorAddRB;
                    this.PlotControl.Cursor = m_cursorAddRB;
                }
                else
                {
                    plotCursor = Cursors.Arrow;
                    this.PlotControl.Cursor = Cursors.Arrow;
                }
            }
            else if (boolApplyCursor == false)
            {

                plotCursor = Cursors.Arrow;
                this.PlotControl.Cursor = Cursors.Arrow;
            }

        }

        private void plotGraphControl_MouseCaptureChanged(object sender, EventArgs e)
        {
            bool boolMatch = sender.Equals(PlotControl);
        }

        /// <summary>
        /// Stored so that MouseClick can tell whether the pointer moved between press and release.
        /// </summary>
        private void plotGraphControl_MouseDown(object sender, MouseEventArgs e)
        {
            intXMouseDownPoint = e.X;
            intYMouseDownPoint = e.Y;
        }

        /// <summary>
        /// A zoom-box drag may change the Y range, so marker rectangles are recomputed to keep
        /// covering it.
        /// </summary>
        private void plotGraphControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (DisplayMode == GraphControlDisplayMode.Zoom)
            {
                ResizeAnnotations();
            }
        }

        /// <summary>
        /// Shows the hand over a marker when peak editing is on or in RemoveMRB mode: over manual
        /// RB markers in RemoveMRB, over other markers otherwise. While the hand is shown,
        /// plotGraphControl_MouseClick skips its click handling.
        /// </summary>
        private void plotAnnotationMouseMove(object sender, MouseEventArgs ergs)
        {
            if (!EnablePeakEdit && displayMode != GraphControlDisplayMode.RemoveMRB)
            {
                return;
            }
            if (displayMode == GraphControlDisplayMode.RemoveMRB)
            {
                //only if remove manual rb mode is on
                AnnotationDetail annotationDetails = FindAnnotationDetails(sender);
                if (annotationDetails != null && annotationDetails.IsManualRB == true)
                {
                    plotCursor = Cursors.Hand;
                    this.plotGraphControl.Cursor = Cursors.Hand;
                }
            }
            else
            {
                AnnotationDetail annotationDetails = FindAnnotationDetails(sender);
                if (annotationDetails != null && annotationDetails.IsManualRB == false)
                {
                    plotCursor = Cursors.Hand;
                    this.plotGraphControl.Cursor = Cursors.Hand;
                }
            }
        }

        //Resize Reference Annotations
        private void plotAnnotationBoundsChanged(object sender, BoundsEventArgs ergs)
        {
            // Handles a marker being dragged while peak editing is on. Only a rectangle sender
            // counts: its Y is reset to half the Y maximum, which cancels any vertical drag, and
            // the text and line follow its new X. When X changed the host is told, and a true
            // answer recolours the marker dark red.
            if (!EnablePeakEdit)
            {
                return;
            }
            //Find whose rectangle is moved
            AnnotationDetail annotationDetails = FindAnnotationDetails(sender);
            if (annotationDetails == null)
            {
                annotationDetailMovingAnnotation = null;
                return;
            }
            bool boolIsChanged = false;
            Type annotationType = sender.GetType();
            // Text and rectangle are the only wired senders; a text sender fails this test, so
            // nothing moves, but it is still recorded as the moving marker.
            if (annotationType != annotationDetails.annotationText.GetType() &&
                annotationType != annotationDetails.annotationLine.GetType() &&
                annotationType == annotationDetails.annotationRectangle.GetType())
            {
                double doubleYMax, doubleYMin;
                GetYAxisSpan(out doubleYMin, out doubleYMax);
                annotationDetails.annotationRectangle.Y = doubleYMax * 0.5;
                annotationDetails.annotationText.X = annotationDetails.annotationRectangle.X;
                annotationDetails.annotationLine.Point1X = annotationDetails.annotationRectangle.X;
                annotationDetails.annotationLine.Point2X = annotationDetails.annotationRectangle.X;
                if (annotationDetails.doubleXValue != annotationDetails.annotationLine.Point1X)
                {
                    annotationDetails.doubleXValue = annotationDetails.annotationLine.Point1X;
                    boolIsChanged = true;
                }
            }
            if (boolIsChanged)
            {
                if (OnPeakPositionChanged != null)
                {
                    if (OnPeakPositionChanged(this, annotationDetails.PeakName, annotationDetails.annotationRectangle.X) == true)
                    {
                        annotationDetails.annotationText.ForeColor = Color.DarkRed;
                        annotationDetails.annotationLine.Pen.Color = Color.DarkRed;
                    }
                }
            }
            annotationDetailMovingAnnotation = annotationDetails;
        }

        /// <summary>
        /// In RemoveMRB mode reports the marker's stored x to the host; this handler itself does
        /// not check IsManualRB.
        /// </summary>
        private void plotAnnotationClick(object sender, MouseEventArgs e)
        {
            AnnotationDetail annotationDetails = FindAnnotationDetails(sender);
            if (annotationDetails == null)
            {
                return;
            }
            else if (this.DisplayMode == GraphControlDisplayMode.RemoveMRB)
            {
                if (OnRemoveManualRB != null)
                {
                    OnRemoveManualRB(this, annotationDetails.doubleXValue);
                }
            }
        }

        /// <summary>
        /// Ignores clicks outside the plot area. In AddMRB mode the host receives the X value and
        /// nothing else happens. Otherwise, when the hand is not shown and the pointer has not
        /// moved since mouse-down, the click-zoom callbacks run and the peak under X is
        /// highlighted. Example: down and up both at (120, 80) count as a click; down at (120, 80)
        /// and up at (121, 80) do not.
        /// </summary>
        private void plotGraphControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (!IsMouseOverPlotArea(sender, e))
            {
                return;
            }

            try
            {
                double doubleXValue = this.plotGraphControl.XAxes[0].GetMouseValue(e.X, e.Y);
                if (this.DisplayMode == GraphControlDisplayMode.AddMRB)
                {
                    if (OnAddManualRB != null)
                    {
                        OnAddManualRB(this, doubleXValue);
                    }
                    return;
                }
                if (this.plotGraphControl.Cursor != Cursors.Hand)
                {
                    if ((intYMouseDownPoint == e.Y) && (intXMouseDownPoint == e.X))
                    {
                        if (OnSetZoomOnClick != null)
                        {
                            OnSetZoomOnClick(doubleXValue);
                        }
                        HighlightPeaks(doubleXValue);
                    }
                    intYMouseDownPoint = 0;
                    intXMouseDownPoint = 0;
                }
            }
            catch { }
        }

        private void plotGraphControl_Click(object sender, EventArgs ergs)
        {

        }

        /// <summary>
        /// Forces the cursor back to plotCursor after any change, so the plot cannot keep a cursor
        /// of its own choosing.
        /// </summary>
        private void plotGraphControl_CursorChanged(object sender, EventArgs e)
        {
            this.plotGraphControl.Cursor = plotCursor;
        }

        #endregion //Event Handler

        /// <summary>
        /// Applies the same range to every X and Y axis; exceptions are swallowed.
        /// </summary>
        public void SetViewRange(int channelId, double xMin, double xMax, double yMin, double yMax)
        {
            try
            {
                SetXAxisSpan(xMin, xMax);
                SetYAxisSpan(yMin, yMax);
            }
            catch
            {
            }
        }


        private void ZoomRectangle(double startPointX,
            double startPointY, double endPointX,
            double endPointY)
        {
        }

        /// <summary>
        /// Shows or hides both manual RB toggle buttons together with their separator.
        /// </summary>
        public void ShowManualRBButtions(bool visibility)
        {
            this.btnInsertMRB.Visible = visibility;
            this.btnRemoveMRB.Visible = visibility;
            this.toolBarButtonSeperator2.Visible = visibility;
        }

        /// <summary>
        /// Returns true if the mouse is over the plotting area.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool IsMouseOverPlotArea(object sender, MouseEventArgs e)
        {
            // Uses the first axes only: the pointer is outside when it is at or below the X axis
            // top edge or at or left of the Y axis right edge. Example: X axis top 350 and Y axis
            // right 60 make (100, 200) inside, while (50, 200) and (100, 360) are outside.
            Rectangle rectXAxis = this.plotGraphControl.XAxes[0].Bounds;
            Rectangle rectYAxis = this.plotGraphControl.YAxes[0].Bounds;
            if (rectXAxis.Top <= e.Y || rectYAxis.Right >= e.X)
            {
                return false;
            }
            {
                return true;
            }
        }

        /// <summary>
        /// Changes only the first Y axis grid colour.
        /// </summary>
        public void ShowHorizontalGridLines(Color colorLine)
        {
            this.PlotControl.YAxes[0].GridLines.Color = colorLine;
        }

        /// <summary>
        /// Recomputes every marker rectangle from the current Y range with the formula
        /// AddAnnotation uses, so the mouse target spans the view after zooming, resizing or zoom
        /// to fit. Example: Y from -100 to 400 gives Y 200 and height 1000.
        /// </summary>
        private void ResizeAnnotations()
        {

            try
            {
                double doublerMin = 0.0;
                double doubleMax = 0.0;
                GetYAxisSpan(out doublerMin, out doubleMax);
                double doubleYHight = Math.Abs(doublerMin) + Math.Abs(doubleMax);
                doubleYHight = doubleYHight * 2;
                if (this.arrayListAnnotationDetailList == null)
                {
                    return;
                }
                foreach (AnnotationDetail annotationDetail in this.arrayListAnnotationDetailList)
                {
                    if (annotationDetail != null)
                    {
                        PlotAnnotationRectangle annotationRactangle = annotationDetail.annotationRectangle;
                        annotationRactangle.Y = doubleMax * 0.5;
                        annotationRactangle.Height = doubleYHight;
                    }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// Returns the control to an empty plot: channels, annotations, labels, lists and most host
        /// delegates are reset. Data views are removed from the highest index down to 1, together
        /// with the X and Y axis at the same index, so the first view and its axes from the
        /// designer remain; going downward keeps the lower indices valid while removing.
        /// </summary>
        public void Clear()
        {
            try
            {
                this.plotGraphControl.Channels.Clear();
                this.plotGraphControl.Annotations.Clear();
                this.plotGraphControl.Labels.Clear();
                this.arrayListAnnotationDetailList = new ArrayList();
                this.arrayListPeakInfoList = new ArrayList();
                this.CanRepositionAnnotation = null;
                this.OnSetZoomWindowSize = null;
                this.OnSetZoomOnClick = null;
                this.OnSetZoomToFit = null;
                this.arrayListHilightedPeaks = new List<PeakInformation>();

                int intDataViewsCount = this.plotGraphControl.DataViews.Count;

                for (int intIndex = intDataViewsCount - 1; intIndex > 0; intIndex--)
                {
                    this.plotGraphControl.XAxes.Remove(intIndex);
                    this.plotGraphControl.YAxes.Remove(intIndex);
                    this.plotGraphControl.DataViews.RemoveAt(intIndex);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Set the new position to the annotation
        /// </summary>
        /// <param name="intAnnIndex"></param>
        /// <param name="doubleValue"></param>
        public void SetAnnotationPosition(int intAnnIndex, double doubleValue)
        {
            // Moves all three parts of the marker and resets both stored x values, then
            // re-evaluates its height against neighbours. A bad index throws inside the try and is
            // ignored.
            try
            {
                AnnotationDetail annotationDetail = (AnnotationDetail)(arrayListAnnotationDetailList[intAnnIndex]);
                annotationDetail.doubleXValue = doubleValue;
                annotationDetail.doubleXOldValue = doubleValue;
                annotationDetail.annotationLine.Point1X = doubleValue;
                annotationDetail.annotationLine.Point2X = doubleValue;
                annotationDetail.annotationText.X = doubleValue;
                annotationDetail.annotationRectangle.X = doubleValue;
                AnnotationChangeHight(intAnnIndex, doubleValue);
            }
            catch { }
        }

        /// <summary>
        /// A bad index is ignored silently.
        /// </summary>
        public void SetAnnotationText(int intAnnIndex, string stringText)
        {
            try
            {
                ((AnnotationDetail)(arrayListAnnotationDetailList[intAnnIndex])).annotationText.Text = stringText;
            }
            catch { }
        }
        /// <summary>
        /// Both hidden buttons just switch the display mode, which runs UpdateDisplayMode when the
        /// mode changes.
        /// </summary>
        private void buttonSelect_Click(object sender, EventArgs e)
        {
            DisplayMode = GraphControlDisplayMode.Select;
        }

        private void buttonIdentify_Click(object sender, EventArgs e)
        {
            DisplayMode = GraphControlDisplayMode.Identify;
        }

        /// <summary>
        /// Takes the union of all channel ranges, hidden channels included, starting from a 0..1
        /// box so the result always contains it, and pads by 5 percent each side. Example: one
        /// channel with X 2..12 and Y 0..50 gives X 0..12 and Y 0..50, padded to -0.6..12.6 and
        /// -2.5..52.5. Without channels nothing changes.
        /// </summary>
        public void ZoomToFit()
        {
            double doubleXMin = 0.0;
            double doubleXMax = 1.0;
            double doubleYMin = 0.0;
            double doubleYMax = 1.0;
            foreach (PlotChannelBase channel in this.plotGraphControl.Channels)
            {
                double doubleX_Min = channel.XMin;
                double doubleX_Max = channel.XMax;
                double doubleY_Min = channel.YMin;
                double doubleY_Max = channel.YMax;

                if (doubleXMin > doubleX_Min)
                {
                    doubleXMin = doubleX_Min;
                }
                if (doubleXMax < doubleX_Max)
                {
                    doubleXMax = doubleX_Max;
                }
                if (doubleYMin > doubleY_Min)
                {
                    doubleYMin = doubleY_Min;
                }
                if (doubleYMax < doubleY_Max)
                {
                    doubleYMax = doubleY_Max;
                }
            }
            //Add five percent around the range.
            double doubleXHight = doubleXMax - doubleXMin;
            double doubleYHight = doubleYMax - doubleYMin;
            double doubleAddToXAxis = doubleXHight * 0.05;
            double doubleAddToYAxis = doubleYHight * 0.05;

            if (this.plotGraphControl.Channels.Count > 0)
            {
                SetViewRange(0, doubleXMin - doubleAddToXAxis, doubleXMax + doubleAddToXAxis, doubleYMin - doubleAddToYAxis, doubleYMax + doubleAddToYAxis);
            }
        }

        /// <summary>
        /// Allows to set the Annotation Text Objects visibility
        /// </summary>
        /// <param name="boolShow">flag to enable/disable annotation Text</param>
        public void ShowAnnotationText(bool boolShow)
        {
            // The flags take effect through the mode refresh; in RemoveMRB mode only manual RB
            // markers are updated.
            boolShowAnnotationText = boolShow;
            this.Refresh();
        }

        /// <summary>
        /// Allows to set the Annotation Line Objects visibility
        /// </summary>
        /// <param name="boolShow">flag to enable/disable annotation Line</param>
        public void ShowAnnotationLine(bool boolShow)
        {
            try
            {
                boolShowAnnotationLine = boolShow;
                this.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Allows to set the Annotation Text and Line Objects visibility
        /// </summary>
        /// <param name="boolShowText">flag to enable/disable annotation Text</param>
        /// <param name="boolShowLine">flag to enable/disable annotation Line</param>
        public void ShowAnnotation(bool boolShowText, bool boolShowLine)
        {
            try
            {
                boolShowAnnotationText = boolShowText;
                boolShowAnnotationLine = boolShowLine;
                this.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Enables the hidden identify button, which designer code keeps invisible.
        /// </summary>
        public bool EnableIdentification
        {
            set
            {
                buttonIdentify.Enabled = value;
            }
        }

        /// <summary>
        /// set the given Min Max values as a X- Axis range
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        public void SetXAxisSpan(int xMin, int xMax)
        {
            // Integer convenience overload converting to double.
            try
            {
                SetXAxisSpan((double)xMin, (double)xMax);
            }
            catch { }
        }

        /// <summary>
        /// Each X axis gets the same Min and a Span of max minus min; a max below min is passed on
        /// as a negative span.
        /// </summary>
        public void SetXAxisSpan(double xMin, double xMax)
        {
            try
            {
                int intXAxesCount = this.plotGraphControl.XAxes.Count;
                for (int intIndex = 0;
                    intIndex < intXAxesCount;
                    intIndex++)
                {
                    plotGraphControl.XAxes[intIndex].Min = xMin;
                    plotGraphControl.XAxes[intIndex].Span = (xMax - xMin);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the X-Axis range
        /// </summary>
        /// <param name="xMin">the minimum X value</param>
        /// <param name="xMax">the maximum X value</param>
        public void GetXAxisSpan(out double xMin, out double xMax)
        {
            // Reads the first X axis only; without axes both outputs stay 0.
            xMin = 0;
            xMax = 0;
            try
            {
                xMin = plotGraphControl.XAxes[0].Min;
                xMax = plotGraphControl.XAxes[0].Span + xMin;
            }
            catch { }
        }

        /// <summary>
        /// set the given Min Max values as a Y- Axis range
        /// </summary>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        public void SetYAxisSpan(int yMin, int yMax)
        {
            try
            {
                SetYAxisSpan((double)yMin, (double)yMax);
            }
            catch { }
        }

        /// <summary>
        /// Each Y axis gets the same Min and Span, mirroring SetXAxisSpan.
        /// </summary>
        public void SetYAxisSpan(double yMin, double yMax)
        {
            try
            {
                int count = plotGraphControl.YAxes.Count;
                int intIndex = 0;
                count = this.plotGraphControl.YAxes.Count;
                for (intIndex = 0; intIndex < count; intIndex++)
                {
                    plotGraphControl.YAxes[intIndex].Min = yMin;
                    plotGraphControl.YAxes[intIndex].Span = (yMax - yMin);
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the Y-Axis range
        /// </summary>
        /// <param name="yMin">the minimum Y value</param>
        /// <param name="yMax">the maximum Y value</param>
        public void GetYAxisSpan(out double yMin, out double yMax)
        {
            // Reads the first Y axis only; without axes both outputs stay 0.
            yMin = 0;
            yMax = 0;
            try
            {
                yMin = plotGraphControl.YAxes[0].Min;
                yMax = plotGraphControl.YAxes[0].Span + yMin;
            }
            catch { }
        }

        /// <summary>
        /// Sets the title of the X and Y Axes
        /// </summary>
        /// <param name="xAxisTitle">the title for the X-Axis</param>
        /// <param name="yAxisTitle">the title for the Y-Axis</param>
        public void SetAxesTitles(string xAxisTitle, string yAxisTitle)
        {
            // The loop runs over the Y axis count and also indexes X axes, so with fewer X axes an
            // exception ends it silently, keeping titles already set.
            try
            {
                int count = plotGraphControl.YAxes.Count;
                int intIndex = 0;
                count = this.plotGraphControl.YAxes.Count;
                for (intIndex = 0; intIndex < count; intIndex++)
                {
                    plotGraphControl.XAxes[intIndex].Title.Text = xAxisTitle;
                    plotGraphControl.YAxes[intIndex].Title.Text = yAxisTitle;

                    plotGraphControl.XAxes[intIndex].Title.MarginSpacing = -0.4;
                    plotGraphControl.XAxes[intIndex].DockMargin = 0;
                    plotGraphControl.YAxes[intIndex].Title.MarginSpacing = 0.0;
                    plotGraphControl.YAxes[intIndex].DockMargin = 0;
                }
            }
            catch { }
        }
        /// <summary>
        /// Set Show Minor Grid visibility
        /// </summary>
        /// <param name="MinorGrid"></param>
        public void ShowMinorGrid(bool MinorGrid)
        {
            // Same pairing by Y axis count as SetAxesTitles.
            try
            {
                int intcount = plotGraphControl.YAxes.Count;
                int intIndex = 0;
                intcount = this.plotGraphControl.YAxes.Count;
                for (intIndex = 0; intIndex < intcount; intIndex++)
                {
                    plotGraphControl.XAxes[intIndex].GridLines.Minor.Visible = MinorGrid;
                    plotGraphControl.YAxes[intIndex].GridLines.Minor.Visible = MinorGrid;
                }
            }
            catch { }
        }

        /// <summary>
        /// Add Data View with the given name
        /// </summary>
        /// <param name="stringDataViewName"></param>
        /// <returns></returns>
        public int AddDataView(string stringDataViewName)
        {
            // Adds a visible view that the user can edit and size with the mouse; returns its
            // index, or 0 on failure, which is also the first view's index.
            try
            {
                PlotDataView dataView = new PlotDataView();
                dataView.Name = stringDataViewName;
                dataView.Visible = true;
                dataView.FillInside.Visible = true;
                dataView.AxesControlMouseStyle = PlotDataViewAxesControlStyle.WidthHeight;
                dataView.ContextMenuEnabled = false;
                dataView.Enabled = true;
                dataView.UserCanEdit = true;
                return this.plotGraphControl.DataViews.Add(dataView);
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Sets the view's title text; GetDateViewName returns its Name, which this does not
        /// change.
        /// </summary>
        public void SetDataViewName(int viewIndex, string viewName)
        {
            this.plotGraphControl.DataViews[viewIndex].TitleText = viewName;
        }
        /// <summary>
        /// Get the count of date views
        /// </summary>
        /// <returns></returns>
        public int GetDataViewCount()
        {
            return plotGraphControl.DataViews.Count;
        }
        public int GetGraphHeight()
        {
            return this.plotGraphControl.Height;
        }
        public void SetGraphHeight(int intHeight)
        {
            try
            {
                this.plotGraphControl.Height = intHeight;
            }
            catch
            {
            }
        }

        public int GetGraphWidth()
        {
            return this.plotGraphControl.Width;
        }

        public void SetGraphWidth(int intWidth)
        {
            try
            {
                this.plotGraphControl.Width = intWidth;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Add Y axis with the given name
        /// </summary>
        /// <param name="stringDataViewName"></param>
        /// <param name="stringYAxisName"></param>
        /// <param name="boolTitleVisible"></param>
        /// <returns></returns>
        public int AddYAxis(string stringDataViewName, string stringYAxisName, Boolean boolTitleVisible)
        {
            // Creates a red Y axis docked to the named data view; channels and markers refer to it
            // by name, and the returned index is its position in YAxes.
            PlotYAxis plotYAxis = new PlotYAxis();
            plotYAxis.DockDataViewName = stringDataViewName;
            plotYAxis.Name = stringYAxisName;
            plotYAxis.Visible = true;
            plotYAxis.Color = Color.Red;
            plotYAxis.Title.TextRotation = PlotAutoRotation.RotateLeft;
            plotYAxis.Title.Visible = boolTitleVisible;
            plotYAxis.TitleText = stringYAxisName;
            plotYAxis.Title.TextLayout.AlignmentHorizontal.Style = StringAlignment.Center;
            plotYAxis.Title.TextLayout.AlignmentVertical.Style = StringAlignment.Center;
            plotYAxis.ContextMenuEnabled = false;
            plotYAxis.DockOrder = 0;
            plotYAxis.Enabled = true;
            plotYAxis.ScaleDisplay.TickMajor.Length = 6;
            plotYAxis.ScaleDisplay.TickMajor.TextMargin = 1;
            plotYAxis.UserCanEdit = true;
            plotYAxis.GridLines.Visible = true;
            return this.plotGraphControl.YAxes.Add(plotYAxis);
        }

        /// <summary>
        /// Add X Axis with the given name
        /// </summary>
        /// <param name="stringDataViewName"></param>
        /// <param name="stringXAxisName"></param>
        /// <param name="boolTitleVisible"></param>
        /// <returns></returns>
        public int AddXAxis(string stringDataViewName, string stringXAxisName, Boolean boolTitleVisible)
        {
            // Forwards with a fixed span of 75 and red as the colour argument.
            int paramLeftXAxisSpan = 75;

            Color paramXAxisColor = Color.Red;
            return AddXAxis(stringDataViewName, stringXAxisName, paramLeftXAxisSpan, paramXAxisColor, boolTitleVisible);
        }

        /// <summary>
        /// Add X Axis with the given attributes
        /// </summary>
        /// <param name="stringDataViewName"></param>
        /// <param name="stringXAxisName"></param>
        /// <param name="doubleSpan"></param>
        /// <param name="colr"></param>
        /// <param name="boolTitleVisible"></param>
        /// <returns></returns>
        public int AddXAxis(string stringDataViewName, string stringXAxisName, double doubleSpan, Color colr, Boolean boolTitleVisible)
        {
            // The span set here holds only until SetXAxisSpan or the Invalidated handler copies
            // the first axis range onto every X axis.
            PlotXAxis xAxis = new PlotXAxis();
            xAxis.DockDataViewName = stringDataViewName;
            xAxis.Color = Color.Brown;
            xAxis.Span = doubleSpan;
            xAxis.Visible = true;
            xAxis.Name = stringXAxisName;
            xAxis.TitleText = stringXAxisName;
            xAxis.Title.Visible = boolTitleVisible;
            xAxis.ContextMenuEnabled = false;
            xAxis.DockOrder = 0;
            xAxis.Enabled = true;
            xAxis.ScaleDisplay.TickMajor.Length = 6;
            xAxis.UserCanEdit = true;
            return this.plotGraphControl.XAxes.Add(xAxis);
        }

        /// <summary>
        /// Hides the view instead of removing it, so other view indices stay valid; returns true
        /// when the index is below the view count.
        /// </summary>
        public bool DeleteDataView(int intDataViewsIndex)
        {
            bool inSucess = false;
            try
            {
                int intDataViewCount = this.plotGraphControl.DataViews.Count;
                if (intDataViewCount > 0 && intDataViewCount > intDataViewsIndex)
                {
                    this.plotGraphControl.DataViews[intDataViewsIndex].Visible = false;
                    inSucess = true;
                }
            }
            catch { }
            return inSucess;
        }

        /// <summary>
        /// Returns the name of the Date view of the given index
        /// </summary>
        /// <param name="intIndex"></param>
        /// <returns></returns>
        public string GetDateViewName(int intIndex)
        {
            // Returns the empty string when the index is not below the view count.
            int intDateViewCount = this.plotGraphControl.DataViews.Count;
            string stringName = "";
            if (intDateViewCount > 0 && intDateViewCount > intIndex)
            {
                stringName = this.plotGraphControl.DataViews[intIndex].Name;
            }
            return stringName;
        }

        /// <summary>
        /// Add Lable in the Plot control
        /// </summary>
        /// <param name="stringDataViewName"></param>
        /// <param name="lableName"></param>
        /// <param name="boolTitleVisible"></param>
        /// <returns></returns>
        public int AddLable(string stringDataViewName, string lableName, Boolean boolTitleVisible)
        {
            // Clears all labels first, so at most one label exists and its index is normally 0.
            plotGraphControl.Labels.Clear();
            PlotLabelBase plotLabel = new PlotLabelBasic();
            plotLabel.DockOrder = 0;
            plotLabel.TitleText = lableName;
            plotLabel.Text = lableName;
            plotLabel.Visible = boolTitleVisible;
            plotLabel.ForeColor = Color.Black;
            plotLabel.DockSide = Iocomp.Types.AlignmentQuadSide.Top;
            plotLabel.DockStyle = PlotDockStyleAll.Top;
            Font font = new Font("Arial", 11, FontStyle.Bold);
            plotLabel.Font = font;
            plotLabel.DockMargin = 0;
            plotLabel.MarginOuter = 0;
            return plotGraphControl.Labels.Add(plotLabel);

        }

        /// <summary>
        /// Get the distance(pixels) between the peaks
        /// </summary>
        /// <param name="doubleStartXValue"></param>
        /// <param name="doubleEndXValue"></param>
        /// <returns></returns>
        public double GetPixcelDistanceBetweenTwoAnnotation(double doubleStartXValue, double doubleEndXValue)
        {
            // Converts an X distance to pixels as control width times distance over the first X
            // axis span. Example: width 800, axis 0..40 and distance 0.4 give 8 pixels. The whole
            // control width is used, not the data view width.
            double doublePrevPointOnGrapph, doubleNextPointsOnGraph;
            GetXAxisSpan(out doublePrevPointOnGrapph, out doubleNextPointsOnGraph);
            double doubleGraphSpliValue = doubleNextPointsOnGraph - doublePrevPointOnGrapph;
            double doublePixelsPerPoint = this.PlotControl.Bounds.Width;
            double doubleDist = doubleEndXValue - doubleStartXValue;
            double doublePixelSpliValue = doublePixelsPerPoint * doubleDist;
            return (doublePixelSpliValue / doubleGraphSpliValue);
        }

        /// <summary>
        /// Returns true if the given two points are close to each other other wise will return false.
        /// </summary>
        /// <param name="doubleStartXValue"></param>
        /// <param name="doubleEndXValue"></param>
        /// <param name="doubleDifference"></param>
        /// <returns></returns>
        public bool IsTwoAnnotationOverlap(double doubleStartXValue, double doubleEndXValue, double doubleDifference)
        {
            // Overlap means at most 10 pixels apart; a negative distance, when the end lies before
            // the start, also counts as overlap.
            if (GetPixcelDistanceBetweenTwoAnnotation(doubleStartXValue, doubleEndXValue) > doubleAnnotationrectangleWidthInPixel)
            {
                return false;
            }
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the Index of the Annotation that matches the given sender object reference.
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        private int GetAnnotationIndex(object sender)
        {
            // Same matching as FindAnnotationDetails, but returns the list index, or -1 when no
            // marker holds the sender.
            bool boolIsFound = false;
            int intIndex = 0;
            if (this.arrayListAnnotationDetailList != null)
            {
                for (intIndex = 0; intIndex < this.arrayListAnnotationDetailList.Count; intIndex++)
                {
                    AnnotationDetail annDeail = (AnnotationDetail)this.arrayListAnnotationDetailList[intIndex];
                    Type annotationType = sender.GetType();
                    if (annotationType == annDeail.annotationText.GetType())
                    {
                        if (annDeail.annotationText.Equals(sender))
                        {
                            boolIsFound = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (annotationType == annDeail.annotationLine.GetType())
                    {
                        if (annDeail.annotationLine.Equals(sender))
                        {
                            boolIsFound = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (annotationType == annDeail.annotationRectangle.GetType())
                    {
                        if (annDeail.annotationRectangle.Equals(sender))
                        {
                            boolIsFound = true;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            if (boolIsFound == false)
            {
                intIndex = -1;
            }
            return intIndex;
        }

        /// <summary>
        /// modifies the annotation hight.
        /// </summary>
        /// <param name="intAnnotationIndex"></param>
        /// <param name="doubleNewXValue"></param>
        private void AnnotationChangeHight(int intAnnotationIndex, double doubleNewXValue)
        {
            // Compares the marker with its neighbours after a move: if it overlaps a neighbour
            // that sits at the same height, it switches to the other level, moving the line top to
            // the new height and the text 5 units above it. Example: levels 200 and 400, previous
            // marker at 200 overlapping and current also at 200 gives current 400. A negative
            // index skips straight to the refresh.
            int intAnnotationCount = 0;
            try
            {
                if (this.arrayListAnnotationDetailList != null)
                {
                    intAnnotationCount = this.arrayListAnnotationDetailList.Count;
                    if (intAnnotationIndex >= 0)
                    {
                        AnnotationDetail currentAnnotationDetail = ((AnnotationDetail)this.arrayListAnnotationDetailList[intAnnotationIndex]);
                        AnnotationDetail prevAnnotationDetail = null, nextAnnotationDetail = null;
                        if (intAnnotationIndex > 0)
                        {
                            prevAnnotationDetail = ((AnnotationDetail)this.arrayListAnnotationDetailList[intAnnotationIndex - 1]);
                        }
                        if (intAnnotationIndex < (intAnnotationCount - 1))
                        {
                            nextAnnotationDetail = ((AnnotationDetail)this.arrayListAnnotationDetailList[intAnnotationIndex + 1]);
                        }
                        // The previous marker is checked first, then the next one, so a check
                        // against the next can undo a switch made against the previous.
                        if (intAnnotationIndex != 0 && prevAnnotationDetail != null &&
                            IsTwoAnnotationOverlap(prevAnnotationDetail.doubleXValue, doubleNewXValue, this.doubleDifference))
                        {
                            if ((prevAnnotationDetail != null && currentAnnotationDetail != null) &&
                                (prevAnnotationDetail.doubleYTopValue == currentAnnotationDetail.doubleYTopValue))
                            {
                                if (prevAnnotationDetail.doubleYTopValue == doubleYValueIncreasedHight)
                                {
                                    currentAnnotationDetail.doubleYTopValue = doubleYValueHight;
                                    currentAnnotationDetail.annotationLine.Point2Y = doubleYValueHight;
                                    currentAnnotationDetail.annotationText.Y = doubleYValueHight + 5;

                                }
                                else
                                {
                                    currentAnnotationDetail.doubleYTopValue = doubleYValueIncreasedHight;
                                    currentAnnotationDetail.annotationLine.Point2Y = doubleYValueIncreasedHight;
                                    currentAnnotationDetail.annotationText.Y = doubleYValueIncreasedHight + 5;
                                }
                            }
                        }
                        //Check over lap with the next
                        if (intAnnotationIndex < (intAnnotationCount - 1) &&
                            IsTwoAnnotationOverlap(doubleNewXValue, nextAnnotationDetail.doubleXValue, this.doubleDifference))
                        {
                            if ((nextAnnotationDetail != null && currentAnnotationDetail != null) &&
                                (currentAnnotationDetail.doubleYTopValue == nextAnnotationDetail.doubleYTopValue))
                            {
                                if (nextAnnotationDetail.doubleYTopValue == doubleYValueIncreasedHight)
                                {
                                    currentAnnotationDetail.doubleYTopValue = doubleYValueHight;
                                    currentAnnotationDetail.annotationLine.Point2Y = doubleYValueHight;
                                    currentAnnotationDetail.annotationText.Y = doubleYValueHight + 5;
                                }
                                else
                                {
                                    currentAnnotationDetail.doubleYTopValue = doubleYValueIncreasedHight;
                                    currentAnnotationDetail.annotationLine.Point2Y = doubleYValueIncreasedHight;
                                    currentAnnotationDetail.annotationText.Y = doubleYValueIncreasedHight + 5;
                                }
                            }
                        }
                    }
                }
                this.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Resolves the sender to its index first; an unmatched sender gives -1, which the index
        /// overload only refreshes.
        /// </summary>
        private void AnnotationChangeHight(object sender, double doubleNewXValue)
        {
            if (this.arrayListAnnotationDetailList != null)
            {
                int intAnnotationIndex = GetAnnotationIndex(sender);
                AnnotationChangeHight(intAnnotationIndex, doubleNewXValue);
            }
        }

        /// <summary>
        /// Like Clear but keeps channels and axes: annotations, labels, the peak and marker lists
        /// and two delegates are reset, and data views above index 0 are removed without touching
        /// axes.
        /// </summary>
        public void ClearAnnotations()
        {
            try
            {
                this.plotGraphControl.Annotations.Clear();
                this.plotGraphControl.Labels.Clear();
                this.arrayListAnnotationDetailList = new ArrayList();
                this.arrayListPeakInfoList = new ArrayList();
                this.CanRepositionAnnotation = null;
                this.OnSetZoomWindowSize = null;
                this.arrayListHilightedPeaks = new List<PeakInformation>();

                int intDataViewsCount = this.plotGraphControl.DataViews.Count;
                try
                {
                    for (int intIndex = intDataViewsCount - 1; intIndex > 0; intIndex--)
                    {
                        this.plotGraphControl.DataViews.RemoveAt(intIndex);
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Renders the plot at its current size into a new bitmap and saves it under the given
        /// name; any failure is rethrown as a new exception whose message starts with a fixed
        /// prefix.
        /// </summary>
        public void SaveImageToFile(string stringFileName)
        {
            try
            {
                var bitmap = new Bitmap(PlotControl.Width, PlotControl.Height);
                var rect = new Rectangle(0, 0, PlotControl.Width, PlotControl.Height);
                PlotControl.DrawToBitmap(bitmap, rect);
                bitmap.Save(stringFileName);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to save image." + ex.Message);
            }
        }

        /// <summary>
        /// Returns a new bitmap owned by the caller, or null when rendering fails.
        /// </summary>
        public Bitmap GetBitmap()
        {
            try
            {
                var bitmap = new Bitmap(PlotControl.Width, PlotControl.Height);
                var rect = new Rectangle(0, 0, PlotControl.Width, PlotControl.Height);
                PlotControl.DrawToBitmap(bitmap, rect);
                return bitmap;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Keeps the container panel as wide as the control when the control is resized.
        /// </summary>
        private void GraphControl_SizeChanged(object sender, EventArgs e)
        {
            this.panelGraphContainer.Width = this.Width;
        }

        /// <summary>
        /// Maps the toolbar adapter's mouse mode to a display mode; used to leave a manual RB mode
        /// for whatever mode the toolbar currently shows, with None for unmapped modes.
        /// </summary>
        private GraphControlDisplayMode GetGraphControlMode()
        {
            GraphControlDisplayMode mode = GraphControlDisplayMode.None;
            switch (this.PlotControl.ToolBarAdapter.DataViewMouseMode)
            {
                case PlotDataViewMouseMode.Navigation:
                    mode = GraphControlDisplayMode.Select;
                    break;
                case PlotDataViewMouseMode.Zoom:
                    mode = GraphControlDisplayMode.Zoom;
                    break;
                case PlotDataViewMouseMode.Pointer:
                    mode = GraphControlDisplayMode.DataCursor;
                    break;
                default:
                    break;
            }
            return mode;
        }
        /// <summary>
        /// Handles every toolbar click. The mode is read at entry, possibly changed by the insert
        /// or remove toggles, and assigned at the end, so that final assignment also undoes the
        /// Zoom mode set by the zoom-to-fit branch. Mode buttons only record MouseMode, which
        /// ToolBarAdapter_Changed copies onto the adapter when it reports a change.
        /// </summary>
        private void plotToolBarStandardGraphToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            GraphControlDisplayMode graphMode = DisplayMode;
            try
            {
                if (e.Button == this.btnInsertMRB)
                {
                    if (this.EnablePeakEdit)
                    {
                        // Toggles: clicking insert while in AddMRB returns to the toolbar's mode,
                        // any other mode enters AddMRB. Without peak editing the click changes
                        // nothing.
                        graphMode = (graphMode == GraphControlDisplayMode.AddMRB) ? GetGraphControlMode() : GraphControlDisplayMode.AddMRB;
                    }
                }
                else if (e.Button == this.btnRemoveMRB)
                {
                    if (this.EnablePeakEdit)
                    {
                        graphMode = (graphMode == GraphControlDisplayMode.RemoveMRB) ? GetGraphControlMode() : GraphControlDisplayMode.RemoveMRB;
                    }
                }
                else if (e.Button == btnZoomToFit)
                {
                    // Fits the axes, notifies the host and recomputes marker rectangles for the
                    // new Y range.
                    this.ZoomToFit();
                    DisplayMode = GraphControlDisplayMode.Zoom;
                    if (OnSetZoomToFit != null)
                    {
                        OnSetZoomToFit();
                    }
                    if (boolIsAnnotationCanMoved == false)
                    { //on zoomToFit we are not giving an option to disable the peak dragging so we need to set that back to earlier state
                        OnSetZoomBoxClick(boolIsAnnotationCanMoved);
                    }
                    this.ResizeAnnotations();
                }
                else if (e.Button == btnUnlockAll)
                {
                    if (this.EnablePeakEdit)
                    {
                        this.UnlockAll();
                    }
                }
                else if (e.Button == this.btnZoomBox)
                {
                    if (OnSetZoomBoxClick != null)
                    {
                        OnSetZoomBoxClick(false);
                    }
                    MouseMode = PlotDataViewMouseMode.Zoom;
                }
                else if (e.Button == this.btnSelect)
                {
                    MouseMode = PlotDataViewMouseMode.Navigation;
                }
                else if (e.Button == this.btnDataCursor)
                {
                    MouseMode = PlotDataViewMouseMode.Pointer;
                }
                else
                {
                    if (e.Button.Name.Equals(this.btnSelect.Name,
                        StringComparison.InvariantCultureIgnoreCase) && OnSetZoomBoxClick != null)
                    {
                        OnSetZoomBoxClick(true);
                    }
                }

            }
            catch
            {
            }
            // Entering a manual RB mode forces navigation and hides data cursors so that plot
            // clicks reach plotGraphControl_MouseClick.
            this.DisplayMode = graphMode;
            if (graphMode == GraphControlDisplayMode.AddMRB ||
                graphMode == GraphControlDisplayMode.RemoveMRB)
            {
                this.plotGraphControl.ToolBarAdapter.DataViewMouseMode = PlotDataViewMouseMode.Navigation;
                foreach (PlotDataCursorBase item in PlotControl.DataCursors) { item.Visible = false; }
            }


        }

        /// <summary>
        /// Marker rectangle heights are in data units and follow the Y range, so they are
        /// recomputed when the plot is resized.
        /// </summary>
        private void plotGraphControl_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                this.ResizeAnnotations();
            }
            catch { }
        }

        private void plotGraphControl_BackColorChanged(object sender, EventArgs e)
        {
            // Copies this control's back colour onto the plot whenever the plot's own colour
            // changes, so the plot always follows the container.
            this.plotGraphControl.BackColor = this.BackColor;
        }

        #region private method

        /// <summary>
        /// Asks the host first; only a true answer recolours every marker that is not a manual RB
        /// green. Without a subscriber nothing happens.
        /// </summary>
        private void UnlockAll()
        {
            if (this.OnUnlockAll != null)
            {
                if (this.OnUnlockAll(this) == true)
                {
                    for (int intIndex = 0; intIndex < this.arrayListAnnotationDetailList.Count; intIndex++)
                    {
                        AnnotationDetail annDetail = ((AnnotationDetail)this.arrayListAnnotationDetailList[intIndex]);
                        if (annDetail != null && annDetail.IsManualRB == false)
                        {
                            annDetail.annotationText.ForeColor = Color.Green;
                            annDetail.annotationLine.Pen.Color = Color.Green;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Modes used by DisplayMode. UpdateDisplayMode has no case for None, Zoom, DataCursor or
        /// AddPeakAnnotation, so in those modes every marker rectangle is disabled.
        /// </summary>
        public enum GraphControlDisplayMode
        {
            None,
            Select,
            Identify,
            Zoom,
            DataCursor,
            AddPeakAnnotation,
            AddMRB,
            RemoveMRB
        }
    }
}
