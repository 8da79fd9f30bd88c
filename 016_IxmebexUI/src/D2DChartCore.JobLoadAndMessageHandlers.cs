/*
 * Handles the chart control's job XML loading and its window and mouse events. The loader reads
 * display flags and labels from one element. It restores zoom and pan state only when a saved
 * pinned object still exists, then rebuilds run line templates, range/bearing lines, regions and
 * static paths from the child elements. The resize, wheel and mouse handlers turn client pixels,
 * with Y flipped so it grows upward, into model metres using m_PixelsPerMetre and
 * m_ClientOriginRelMetres. Each mode of InteractionMode has its own branch for hovering, dragging,
 * drawing or moving. Disposal and resizing take m_RenderSyncObject before touching render targets,
 * factories or the background render handler.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
using SharpDX;
using SharpDX.Direct2D1;
using Color = SharpDX.Color;
using FontFactory = SharpDX.DirectWrite.Factory;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        #region C-XML Loader

        /// <summary>
        /// Returns true only when the PinnedObject attribute names a UID already present in
        /// m_ChartObjects, because only then is the saved view state (zoom, pan, offsets) applied.
        /// Display flags and the child collections are loaded either way. A null element returns
        /// false before any field changes. An exception in the attribute block is logged, and the
        /// child collections are still rebuilt; bIsValid keeps whatever value it reached.
        /// </summary>
        public bool LoadJobSpecificXML(XmlElement element, bool bSupportsRadarChartOnly, bool bLogEventIfAttributeNotPresent)
        {
            if (element == null)
                return false;

            bool bIsValid = false;

            try
            {
                // Every attribute read passes a fallback value and the caller's flag, which
                // decides whether an absent attribute gets logged.
                MaximumHistoryForAllObjects = XMLHelper.LoadAttribute(element, "MaximumHistoryForAllObjects", 200, bLogEventIfAttributeNotPresent);

                m_TopLeftLabel = XMLHelper.LoadAttribute(element, "TopLeftLabel", string.Empty, bLogEventIfAttributeNotPresent);
                m_TopRightLabel = XMLHelper.LoadAttribute(element, "TopRightLabel", string.Empty, bLogEventIfAttributeNotPresent);
                m_BottomLeftLabel = XMLHelper.LoadAttribute(element, "BottomLeftLabel", string.Empty, bLogEventIfAttributeNotPresent);
                m_BottomRightLabel = XMLHelper.LoadAttribute(element, "BottomRightLabel", string.Empty, bLogEventIfAttributeNotPresent);

                m_bHighQualityRendering = XMLHelper.LoadAttribute(element, "HighQualityRendering", true, bLogEventIfAttributeNotPresent);
                m_bShowBackdrop = XMLHelper.LoadAttribute(element, "ShowBackdrop", true, bLogEventIfAttributeNotPresent);
                m_bShowHistory = XMLHelper.LoadAttribute(element, "ShowHistory", true, bLogEventIfAttributeNotPresent);
                m_bShowCourseMadeGoodArrows = XMLHelper.LoadAttribute(element, "ShowCourseMadeGoodArrows", false, bLogEventIfAttributeNotPresent);
                m_bShowScaleBar = XMLHelper.LoadAttribute(element, "ShowScaleBar", false, bLogEventIfAttributeNotPresent);
                m_bShowHeadingArrows = XMLHelper.LoadAttribute(element, "ShowHeadingArrows", true, bLogEventIfAttributeNotPresent);
                m_bShowRangeBearingLines = XMLHelper.LoadAttribute(element, "ShowRangeBearingLines", true, bLogEventIfAttributeNotPresent);
                m_bShowRangeBearingLargeFont = XMLHelper.LoadAttribute(element, "ShowRangeBearingLargeFont", false, bLogEventIfAttributeNotPresent);
                m_bShowPulsedAcousticPaths = XMLHelper.LoadAttribute(element, "ShowPulsedAcousticPaths", true, bLogEventIfAttributeNotPresent);
                m_bShowAcousticPaths = XMLHelper.LoadAttribute(element, "ShowAcousticPaths", false, bLogEventIfAttributeNotPresent);
                m_bShowWatchCircles = XMLHelper.LoadAttribute(element, "ShowWatchCircles", true, bLogEventIfAttributeNotPresent);
                m_bShowWayPoints = XMLHelper.LoadAttribute(element, "ShowWayPoints", true, bLogEventIfAttributeNotPresent);
                m_bShowFixPoints = XMLHelper.LoadAttribute(element, "ShowFixPoints", true, bLogEventIfAttributeNotPresent);
                m_bShowVehicleReferencePoints = XMLHelper.LoadAttribute(element, "ShowVehicleReferencePoints", true, bLogEventIfAttributeNotPresent);
                m_bShowRunLines = XMLHelper.LoadAttribute(element, "ShowRunLines", true, bLogEventIfAttributeNotPresent);
                m_bShowInfoText = XMLHelper.LoadAttribute(element, "ShowInfoText", true, bLogEventIfAttributeNotPresent);

                m_bShowPolarGrid = XMLHelper.LoadAttribute(element, "ShowPolarGrid", false, bLogEventIfAttributeNotPresent);
                m_bShowPolarCompassRing = XMLHelper.LoadAttribute(element, "ShowPolarCompassRing", false, bLogEventIfAttributeNotPresent);
                m_bShowPolarNSEWAxes = XMLHelper.LoadAttribute(element, "ShowPolarNSEWAxes", false, bLogEventIfAttributeNotPresent);
                m_bShowMiniNorthUpSymbol = XMLHelper.LoadAttribute(element, "ShowMiniNorthUpSymbol", true, bLogEventIfAttributeNotPresent);

                // These two attribute names keep the m_ prefix, so saved XML must use exactly
                // "m_ChartOrientation" and "m_GridStyle" for the values to be picked up.
                m_ChartOrientation = XMLHelper.LoadEnumAttribute(element, "m_ChartOrientation", ChartOrientation.NorthUp, bLogEventIfAttributeNotPresent);
                m_GridStyle = XMLHelper.LoadEnumAttribute(element, "m_GridStyle", GridStyle.None, bLogEventIfAttributeNotPresent);
                m_bShowCurvedAcousticPaths = XMLHelper.LoadAttribute(element, "ShowCurvedAcousticPaths", false, bLogEventIfAttributeNotPresent);
                m_bShowAnimatedAcousticPaths = XMLHelper.LoadAttribute(element, "ShowAnimatedAcousticPaths", true, bLogEventIfAttributeNotPresent);
                m_bShowBeaconLabels = XMLHelper.LoadAttribute(element, "ShowBeaconLabels", true, bLogEventIfAttributeNotPresent);
                m_bShowWayPointLabels = XMLHelper.LoadAttribute(element, "ShowWayPointLabels", true, bLogEventIfAttributeNotPresent);
                m_bShowVehicleReferencePointLabels = XMLHelper.LoadAttribute(element, "ShowVehicleReferencePointLabels", true, bLogEventIfAttributeNotPresent);
                m_bShowCalibratingBeaconAnimation = XMLHelper.LoadAttribute(element, "ShowCalibratingBeaconAnimation", true, bLogEventIfAttributeNotPresent);

                m_bAllowPanning = XMLHelper.LoadAttribute(element, "AllowPanning", true, bLogEventIfAttributeNotPresent);
                // The interaction mode is never read from XML; every load puts the chart back into
                // Pan mode.
                m_InteractionMode = UIMode.Pan;

                m_SelectedRunLineType = XMLHelper.LoadEnumAttribute(element, "SelectedRunLineType", RunLineType.Circle, bLogEventIfAttributeNotPresent);
                m_SelectedRunLineSpacingMetres = XMLHelper.LoadAttribute(element, "SelectedRunLineSpacingMetres", 20.0, bLogEventIfAttributeNotPresent);
                m_SelectedRunLineCount = XMLHelper.LoadAttribute(element, "SelectedRunLineCount", 12, bLogEventIfAttributeNotPresent);

                m_ErrorEllipseScaleFactor = XMLHelper.LoadAttribute(element, "ErrorEllipseScaleFactor", 10.0, bLogEventIfAttributeNotPresent);
                m_BackdropGeometryLineWidth = (float) XMLHelper.LoadAttribute(element, "BackdropGeometryLineWidth", 1.0, bLogEventIfAttributeNotPresent);
                // -1 is the fallback for an absent attribute and is treated as "nothing pinned",
                // so view state is then left as it was before the call.
                long nPinnedObject = XMLHelper.LoadAttribute(element, "PinnedObject", -1L, bLogEventIfAttributeNotPresent);
                if (nPinnedObject != -1 && m_ChartObjects.ContainsKey(nPinnedObject))
                {
                    m_PinnedObject = nPinnedObject;

                    Point2D pinnedOffset = XMLHelper.LoadPoint2D(element, "PinnedObjectPositionMetres", new Point2D(0.0, 0.0), bLogEventIfAttributeNotPresent);
                    // The pinned object's position is replaced by the saved offset only if it
                    // currently has a position. GetPinnedChartObject is called a second time for
                    // the assignment.
                    if (GetPinnedChartObject()?.PrimaryPositionMetres != null)
                        GetPinnedChartObject().PrimaryPositionMetres = pinnedOffset;

                    // Zoom, mouse, pan, centre, offset, backdrop bounds, client size and Z values
                    // are restored together, so the view comes back as saved around the pinned
                    // object. Any that are missing fall back to zero (or 1.0 for pixels per unit).
                    m_PixelsPerMetre = (float) XMLHelper.LoadAttribute(element, "PixelsPerUnit", 1.0, bLogEventIfAttributeNotPresent);
                    m_MouseCoordinateMetres = XMLHelper.LoadPoint2D(element, "MouseCoordinateMetres", new Point2D(0.0, 0.0), bLogEventIfAttributeNotPresent);
                    m_MouseCoordinatePixels = XMLHelper.LoadPoint2F(element, "MouseCoordinatePixels", new Vector2(0, 0), bLogEventIfAttributeNotPresent);
                    m_PanPositionPixels = XMLHelper.LoadPoint2F(element, "PanPositionPixels", new Vector2(0, 0), bLogEventIfAttributeNotPresent);
                    m_CentrePositionPixels = XMLHelper.LoadPoint2F(element, "CentrePositionPixels", new Vector2(0, 0), bLogEventIfAttributeNotPresent);

                    m_GlobalOffsetMetres = XMLHelper.LoadPoint2D(element, "GlobalOffsetMetres", new Point2D(0.0, 0.0), bLogEventIfAttributeNotPresent);
                    m_BackdropGeometryBoundsMetres = XMLHelper.LoadRectF(element, "BackdropGeometryBoundsMetres", new SharpDX.RectangleF(0.0f, 0.0f, 0.0f, 0.0f), bLogEventIfAttributeNotPresent);
                    m_ClientOriginRelMetres = XMLHelper.LoadPoint2F(element, "ClientOriginRelMetres", new Vector2(0, 0), bLogEventIfAttributeNotPresent);
                    m_ClientSizeMetres = XMLHelper.LoadSizeF(element, "ClientSizeMetres", new Size2F(0, 0), bLogEventIfAttributeNotPresent);
                    m_ZRelPixels = XMLHelper.LoadPoint2F(element, "ZRelPixels", new Vector2(0, 0), bLogEventIfAttributeNotPresent);
                    m_ZAbsMetres = XMLHelper.LoadPoint2F(element, "ZAbsMetres", new Vector2(0, 0), bLogEventIfAttributeNotPresent);

                    bIsValid = true;
                }

                // Radar-only charts override whatever the XML said. Panning is disabled, the polar
                // grid, compass ring and NSEW axes are forced on, the mini north-up symbol is
                // hidden and the grid style becomes None. Because this runs after loading, these
                // values always win.
                if (bSupportsRadarChartOnly)
                {
                    m_bAllowPanning = false;

                    m_bShowPolarGrid = true;
                    m_bShowPolarCompassRing = true;
                    m_bShowPolarNSEWAxes = true;
                    m_bShowMiniNorthUpSymbol = false;

                    m_GridStyle = GridStyle.None;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }


            // Kept in its own try so that a failed attribute load still clears and reloads the
            // child collections.
            try
            {
                // Existing static paths, pulsed paths, range lines, run line templates and regions
                // are dropped, so reloading does not duplicate them. Regions give back their
                // geometries first.
                m_StaticPaths.Clear();
                m_PulsedAcousticPaths.Clear();
                m_RangeBearingLines.Clear();
                m_RunLineTemplates.Clear();
                foreach (PolyRegion region in m_Regions)
                {
                    // Each region's RemoveGeometries runs before the list is cleared, because
                    // afterwards the regions can no longer be reached to release them.
                    region.RemoveGeometries();
                }
                m_Regions.Clear();

                // Children are matched by exact, case-sensitive element name. Names other than the
                // four handled here are ignored.
                foreach (XmlElement childElement in element.ChildNodes)
                {
                    if (childElement.Name == "RunLineTemplate")
                    {
                        RunLineTemplate runLine = new RunLineTemplate();

                        // Each child gets its own try, so one bad element is traced and skipped
                        // while the rest still load. An object is added only after its LoadXML
                        // returns without throwing.
                        try
                        {
                            runLine.LoadXML(childElement, bLogEventIfAttributeNotPresent);
                            m_RunLineTemplates.Add(runLine);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Exception Loading D2DChartCore: \r\n" + ex);
                        }
                    }
                    else if (childElement.Name == "RangeBearingLine")
                    {
                        RangeBearingLine runLine = new RangeBearingLine();

                        try
                        {
                            runLine.LoadXML(childElement, bLogEventIfAttributeNotPresent);
                            m_RangeBearingLines.Add(runLine);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Exception Loading D2DChartCore: \r\n" + ex);
                        }
                    }
                    else if (childElement.Name == "Region")
                    {
                        // Regions are built on the chart's Direct2D factory, so m_D2DFactory must
                        // exist before loading; Dispose sets it to null.
                        PolyRegion regionObject = new PolyRegion(m_D2DFactory);

                        try
                        {
                            regionObject.LoadXML(childElement, bLogEventIfAttributeNotPresent);
                            m_Regions.Add(regionObject);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Exception Loading D2DChartCore: \r\n" + ex);
                        }
                    }
                    else if (childElement.Name == "StaticPath")
                    {
                        StaticPath staticPath = new StaticPath();

                        try
                        {
                            staticPath.LoadXML(childElement, bLogEventIfAttributeNotPresent);
                            m_StaticPaths.Add(staticPath);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine("Exception Loading D2DChartCore: \r\n" + ex);
                        }
                    }
                }

                // One refresh after all collections are rebuilt, so the loaded state is drawn in a
                // single pass.
                RefreshAll();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return bIsValid;
        }

        #endregion


        #region Windows Message Handlers

        /// <summary>
        /// For message number 0x0002, m_KillThreadEvent is signalled before base handling, so
        /// whatever waits on that event is released while the window is being handled. All
        /// messages, this one included, still go to the base WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0002)
            {
                // Possibility of host form not closing on X
                if (m_KillThreadEvent != null)
                    m_KillThreadEvent.Set();
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// When the control is detached (Parent becomes null), the background render handler is
        /// dropped under the render lock, so it is not replaced while a render holding the same
        /// lock is using it. Reattaching does not restore it here.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            if (m_RenderSyncObject != null)
            {
                lock (m_RenderSyncObject)
                {
                    if (Parent == null)
                        m_BackgroundRenderHandler = null;
                }
            }

            base.OnParentChanged(e);
        }


        /// <summary>
        /// m_bDisposed makes a second call with disposing true skip the managed teardown.
        /// base.Dispose runs on every call, including when disposing is false. Exceptions are
        /// logged rather than rethrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && !m_bDisposed)
                {
                    // m_Lc is disposed outside the render lock. Everything after it is done under
                    // m_RenderSyncObject, so teardown cannot interleave with other code that takes
                    // the same lock.
                    if (m_Lc != null)
                    {
                        m_Lc.Dispose();
                        m_Lc = null;
                    }

                    lock (m_RenderSyncObject)
                    {
                        // The handler is cleared first, inside the lock, so nothing can reach it
                        // through this field once teardown begins.
                        m_BackgroundRenderHandler = null;

                        // Resources made from a render target are released before the factories
                        // and targets that produced them.
                        DestroyResources();

                        m_D2DFactory?.Dispose();
                        m_D2DFactory = null;

                        m_DirectWriteFactory?.Dispose();
                        m_DirectWriteFactory = null;

                        m_ImagingFactory?.Dispose();
                        m_ImagingFactory = null;

                        m_DCRenderTarget?.Dispose();
                        m_DCRenderTarget = null;

                        m_BitmapRenderTarget?.Dispose();
                        m_BitmapRenderTarget = null;

                        m_HwndRenderTarget?.Dispose();
                        m_HwndRenderTarget = null;

                        // No need to dispose again as it's just one of the above renders targets
                        m_CurrentRenderTarget = null;

                        m_bDisposed = true;
                    }
                }
                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// m_CentrePositionPixels is recomputed on every resize, even before a render target
        /// exists. The rest runs under the render lock and only when RenderTarget is non-null.
        /// Integer division is used, so a 801-pixel width gives a centre X of 400.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                m_CentrePositionPixels = new Vector2(ClientRectangle.Width / 2, ClientRectangle.Height / 2);

                lock (m_RenderSyncObject)
                {
                    if (RenderTarget != null)
                    {
                        // The shorter side fixes the scale, so the metres shown across it stay the
                        // same and the longer side shows more. Example: 800x600 with
                        // m_ClientSizeMetres.Height 60 gives 10 pixels per metre and a width of 80
                        // metres.
                        if (ClientRectangle.Width > ClientRectangle.Height)
                        {
                            //this.ClientRectangle.Height is the scaling unit
                            m_PixelsPerMetre = ClientRectangle.Height / m_ClientSizeMetres.Height;
                            m_ClientSizeMetres.Width = ClientRectangle.Width / m_PixelsPerMetre;
                        }
                        else
                        {
                            //this.ClientRectangle.Width is the scaling unit
                            m_PixelsPerMetre = ClientRectangle.Width / m_ClientSizeMetres.Width;
                            m_ClientSizeMetres.Height = ClientRectangle.Height / m_PixelsPerMetre;
                        }

                        // The pan position in pixels depends on m_PixelsPerMetre, so it is
                        // recomputed after the scale changes and before drawing.
                        ReCalculatePanPositionPixelsFromClientOriginRelMetres();

                        Size2 newSize = new Size2(ClientSize.Width, ClientSize.Height);

                        // A window render target can be resized in place, but a bitmap target has
                        // a fixed size and is rebuilt below.
                        if (m_HwndRenderTarget != null)
                            m_HwndRenderTarget.Resize(newSize);

                        // In either bitmap mode, resources are destroyed and recreated around
                        // replacing the bitmap target, because Direct2D resources belong to the
                        // target that created them. The on-paint mode builds the bitmap from the
                        // DC target and the real-time mode builds it from the window target.
                        if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)
                        {
                            DestroyResources();

                            m_BitmapRenderTarget?.Dispose();
                            m_BitmapRenderTarget = new BitmapRenderTarget(m_DCRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F(ClientSize.Width, ClientSize.Height));
                            m_CurrentRenderTarget = m_BitmapRenderTarget;

                            CreateResources(m_CurrentRenderTarget);
                        }
                        else if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)
                        {
                            DestroyResources();

                            m_BitmapRenderTarget?.Dispose();
                            m_BitmapRenderTarget = new BitmapRenderTarget(m_HwndRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new Size2F(ClientSize.Width, ClientSize.Height));
                            m_CurrentRenderTarget = m_BitmapRenderTarget;

                            CreateResources(m_CurrentRenderTarget);
                        }

                        RefreshAll();
                    }
                }

                base.OnResize(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// One standard wheel notch (Delta 120) scales pixels per metre by 1.1, and -120 scales it
        /// by 0.9. The result is converted to metres across the short side, clamped to the range 1
        /// to MaxSliderRange, and converted back. Example: 600-pixel short side, 10 pixels per
        /// metre, one notch up gives 11, which is 54.5 metres, inside the range, so 11 is kept.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            try
            {
                float sensitivity = e.Delta * 0.1f / 120;
                float scalar = 1.0f + sensitivity;
                float newPixelsPerMetre = m_PixelsPerMetre * scalar;
                float newZoom = 1;

                if (ClientRectangle.Width > ClientRectangle.Height)
                {
                    //this.ClientRectangle.Height is the scaling unit
                    newZoom = ClientRectangle.Height / newPixelsPerMetre;
                }
                else
                {
                    //this.ClientRectangle.Width is the scaling unit
                    newZoom = ClientRectangle.Width / newPixelsPerMetre;
                }

                if (newZoom < 1)
                    newZoom = 1;
                else if (newZoom > MaxSliderRange)
                    newZoom = MaxSliderRange;

                if (ClientRectangle.Width > ClientRectangle.Height)
                {
                    //this.ClientRectangle.Height is the scaling unit
                    newPixelsPerMetre = ClientRectangle.Height / newZoom;
                }
                else
                {
                    //this.ClientRectangle.Width is the scaling unit
                    newPixelsPerMetre = ClientRectangle.Width / newZoom;
                }

                // The zoom is applied around the cursor location. ZoomChangeEvent then reports the
                // same point and the clamped scale to listeners.
                ZoomAtPoint(e.Location, newPixelsPerMetre);

                ZoomChangeEvent?.Invoke(e.Location, newPixelsPerMetre);

                base.OnMouseWheel(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            try
            {
                // Y is flipped so that it grows upward. On a 600-pixel-high client, e.Y 100
                // becomes 500. Every hit test in this file uses these flipped coordinates.
                m_ClickPointPixels = new Vector2(e.X, ClientRectangle.Height - e.Y);

                if (e.Button == MouseButtons.Left)
                {
                    // Double-click can pin vehicle reference points as well, but not fix points.
                    // Setting PinnedObject goes through the property rather than the field.
                    ChartObject hitObject = HitTestChartObject(m_ClickPointPixels, ObjectType.SurfaceVehicle | ObjectType.SubseaVehicle | ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint | ObjectType.VehicleReferencePoint);
                    if (hitObject != null)
                        PinnedObject = hitObject.UID;
                }

                base.OnMouseDoubleClick(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            try
            {
                // The click point and the client origin at mouse-down are the fixed references
                // that OnMouseMove measures a pan drag from.
                m_ClickPointPixels = new Vector2(e.X, ClientRectangle.Height - e.Y);
                m_ClientRectOriginAbsMetresOnMouseDown = m_ClientOriginRelMetres;

                // A middle-button pan captures the mouse so moves outside the control still
                // arrive. The cursor in use is kept in m_CursorBeforePan before the hand cursor is
                // shown.
                if (e.Button == MouseButtons.Middle && m_bAllowPanning)
                {
                    m_bPanning = true;
                    Capture = true;

                    m_CursorBeforePan = Cursor;
                    Cursor = m_HandCursor;
                }
                else if (e.Button == MouseButtons.Left)
                {
                    // Here the hit test only decides whether to repaint; the hit object itself is
                    // not kept.
                    ChartObject hitObject = HitTestChartObject(m_ClickPointPixels, ObjectType.SurfaceVehicle | ObjectType.SubseaVehicle | ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint);
                    if (hitObject != null)
                        RefreshAll();


                    // Each mode runs only when its matching layer or permission is on. The first
                    // matching branch is the only one taken. Most branches clear region hit state
                    // and repaint so old highlights go away.
                    if (InteractionMode == UIMode.Pan && m_bAllowPanning)
                    {
                        ClearPolyRegionHitState();
                        RefreshAll();

                        m_bPanning = true;
                        Capture = true;
                    }
                    else if (InteractionMode == UIMode.AddWayPoint && m_bShowWayPoints)
                    {
                        ClearPolyRegionHitState();
                        RefreshAll();
                    }
                    else if (InteractionMode == UIMode.EditRunLineTemplate && m_bShowRunLines)
                    {
                        ClearPolyRegionHitState();
                        RefreshAll();

                        // Pressing on a hovered object starts a new template centred on it, but
                        // only if no template is already being dragged. Otherwise a press on a
                        // template flips IsActive on every element of it that reports a hit.
                        if (m_HoveredObject != null)
                        {
                            if (m_CurrentDraggedRunLineTemplate == null)
                                m_CurrentDraggedRunLineTemplate = new RunLineTemplate(m_HoveredObject.UID, 0, m_HoveredObject.PrimaryPositionMetres, SelectedRunLineType, SelectedRunLineSpacingMetres, SelectedRunLineCount);
                        }
                        else
                        {
                            // Toggle hit elements
                            RunLineTemplate runLine = HitTestRunLineTemplate(m_ClickPointPixels);
                            if (runLine != null && runLine.IsHit)
                            {
                                foreach (RunLineElement element in runLine.Elements)
                                {
                                    if (element.IsHit)
                                        element.IsActive = !element.IsActive;
                                }
                            }
                        }
                    }
                    else if (InteractionMode == UIMode.DrawRegion && m_bShowRegions)
                    {
                        // The press position is stored both in model metres, through the inverse
                        // pinned-object transform, and in raw unflipped pixels.
                        m_MouseCoordinateMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(m_ClickPointPixels);
                        m_MouseCoordinatePixels = new Vector2(e.X, e.Y);

                        ClearPolyRegionHitState();
                        RefreshAll();
                    }
                    else if (InteractionMode == UIMode.DrawRangeBearingLine && m_bShowRangeBearingLines)
                    {
                        ClearPolyRegionHitState();
                        RefreshAll();

                        // A new range/bearing line starts at the hovered object. Its destination
                        // type is the drag point, which OnMouseMove checks before moving the free
                        // end.
                        if (m_HoveredObject != null && m_CurrentDraggedRangeLine == null)
                            m_CurrentDraggedRangeLine = new RangeBearingLine(m_HoveredObject.UID, m_HoveredObject.ObjectType, 0, ObjectType.RangeBearingLineDragPoint, m_HoveredObject.PrimaryPositionMetres);
                    }
                    else if (InteractionMode == UIMode.MoveObject && m_HoveredObject != null && m_HoveredObject != GetPinnedChartObject())
                    {
                        m_MovingObject = m_HoveredObject;
                        Vector2 relativePosPixels = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(m_MovingObject.PrimaryPositionMetres);
                        // The offset between the press and the object's own pixel position is
                        // stored so the object does not jump to the cursor. Example: object at
                        // (100,200) pressed at (104,197) gives delta (4,-3). A later cursor at
                        // (150,250) places the object at (146,253).
                        m_ClickDelta = m_ClickPointPixels - relativePosPixels;
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The screen point uses the raw e.Y, because PointToScreen expects ordinary
                    // client coordinates with Y pointing down.
                    System.Drawing.Point contextMenuScreenPosition = PointToScreen(new System.Drawing.Point(e.X, e.Y));

                    // Right-click checks in a fixed order: chart objects, including fix points,
                    // then range/bearing lines, then run line templates, then regions. Only the
                    // first hit is acted on. A hit on a line, template or region is kept in its
                    // m_Hit field for the delete menu that is shown.
                    ChartObject hitObject = HitTestChartObject(m_ClickPointPixels, ObjectType.SurfaceVehicle | ObjectType.SubseaVehicle | ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint | ObjectType.FixPoint);
                    if (hitObject != null)
                    {
                        RefreshAll();

                        ContextMenuEvent?.Invoke(hitObject.UID, hitObject.ObjectType, hitObject.PrimaryPositionMetres, contextMenuScreenPosition);
                    }
                    else
                    {
                        m_HitRangeBearingLine = HitTestRangeBearing(m_ClickPointPixels);
                        if (m_HitRangeBearingLine != null)
                        {
                            ClearPolyRegionHitState();
                            RefreshAll();

                            m_DeleteRangeBearingLineContextMenu.Show(contextMenuScreenPosition);
                        }
                        else
                        {
                            m_HitRunLineTemplate = HitTestRunLineTemplate(m_ClickPointPixels);
                            if (m_HitRunLineTemplate != null)
                            {
                                ClearPolyRegionHitState();
                                RefreshAll();

                                m_DeleteRunLineTemplateContextMenu.Show(contextMenuScreenPosition);
                            }
                            else
                            {
                                m_HitRegion = HitTestPolyRegions(m_ClickPointPixels);
                                if (m_HitRegion != null)
                                {
                                    RefreshAll();

                                    m_DeleteRegionContextMenu.Show(contextMenuScreenPosition);
                                }
                                else
                                {
                                    ClearPolyRegionHitState();
                                    RefreshAll();

                                    // With nothing hit, listeners still get a context menu
                                    // request, using UID -1, ObjectType.None and a zero position.
                                    ContextMenuEvent?.Invoke(-1, ObjectType.None, new Point2D(0, 0), contextMenuScreenPosition);
                                }
                            }
                        }
                    }
                }

                base.OnMouseDown(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                Vector2 mousePosPixels = new Vector2(e.X, ClientRectangle.Height - e.Y);

                // Coordinate mode comes before all others, so panning is not handled while it is
                // active.
                if (InteractionMode == UIMode.MouseCoordinates)
                {
                    m_MouseCoordinateMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mousePosPixels);
                    m_MouseCoordinatePixels = new Vector2(e.X, e.Y);

                    RefreshAll();
                }
                else
                {
                    // Panning needs m_bPanning, set in OnMouseDown, with the left or middle button
                    // still held. The new origin is the origin at mouse-down minus the drag
                    // converted to metres, so the content follows the cursor. Example: 10 pixels
                    // per metre and a 50-pixel drag to the right moves origin X from 20 to 15.
                    if (m_bPanning && (e.Button == MouseButtons.Middle || e.Button == MouseButtons.Left) && m_bAllowPanning)
                    {
                        SizeF dragOffsetPixels = new SizeF(mousePosPixels.X - m_ClickPointPixels.X, mousePosPixels.Y - m_ClickPointPixels.Y);
                        SizeF dragOffsetMetres = new SizeF(dragOffsetPixels.Width / m_PixelsPerMetre, dragOffsetPixels.Height / m_PixelsPerMetre);

                        m_ClientOriginRelMetres.X = m_ClientRectOriginAbsMetresOnMouseDown.X - dragOffsetMetres.Width;
                        m_ClientOriginRelMetres.Y = m_ClientRectOriginAbsMetresOnMouseDown.Y - dragOffsetMetres.Height;
                        ReCalculatePanPositionPixelsFromClientOriginRelMetres();

                        RefreshAll();
                    }
                    else if (InteractionMode == UIMode.AddWayPoint && m_bShowWayPoints)
                    {
                        m_MouseCoordinateMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mousePosPixels);
                        m_MouseCoordinatePixels = new Vector2(e.X, e.Y);

                        RefreshAll();
                    }
                    else if (InteractionMode == UIMode.EditRunLineTemplate && m_bShowRunLines)
                    {
                        bool bRefreshNeeded = false;

                        // Only beacons and way points can be hovered as run line centres.
                        // m_HoveredObject is updated, and a repaint asked for, only when the
                        // hovered object changes.
                        ChartObject hoveredObject = HitTestChartObject(mousePosPixels, ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint);
                        if (m_HoveredObject != hoveredObject)
                        {
                            m_HoveredObject = hoveredObject;
                            bRefreshNeeded = true;
                        }

                        // The outer drag point follows the cursor only when both centre and outer
                        // UIDs are set (not -1). UpdateTemplateParameters then recomputes the
                        // template from this chart.
                        if (m_CurrentDraggedRunLineTemplate != null && m_CurrentDraggedRunLineTemplate.CentreUID != -1 && m_CurrentDraggedRunLineTemplate.OuterDragPointUID != -1)
                        {
                            Point2D mouseMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mousePosPixels);

                            m_CurrentDraggedRunLineTemplate.OuterDragPointMetres = mouseMetres;
                            m_CurrentDraggedRunLineTemplate.UpdateTemplateParameters(this);

                            bRefreshNeeded = true;
                        }

                        if (bRefreshNeeded)
                            RefreshAll();
                    }
                    else if (InteractionMode == UIMode.DrawRegion && m_bShowRegions)
                    {
                        m_MouseCoordinateMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mousePosPixels);
                        m_MouseCoordinatePixels = new Vector2(e.X, e.Y);

                        // IsHit is set from whether the cursor is over the region's start point.
                        // The region's last point follows the cursor in metres.
                        if (m_CurrentRegion != null)
                        {
                            bool bIsOriginHit = HitTestPolyRegionStartPoint(m_CurrentRegion, mousePosPixels);
                            m_CurrentRegion.IsHit = bIsOriginHit;

                            m_CurrentRegion.UpdateLastDragPoint(m_MouseCoordinateMetres, true);
                        }

                        RefreshAll();
                    }
                    else if (InteractionMode == UIMode.DrawRangeBearingLine && m_bShowRangeBearingLines)
                    {
                        bool bRefreshNeeded = false;

                        ChartObject hoveredObject = HitTestChartObject(mousePosPixels, ObjectType.SurfaceVehicle | ObjectType.SubseaVehicle | ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint | ObjectType.VehicleReferencePoint);
                        if (m_HoveredObject != hoveredObject)
                        {
                            m_HoveredObject = hoveredObject;
                            bRefreshNeeded = true;
                        }

                        // The free end follows the cursor only while the line has a source and its
                        // destination is still the drag point type.
                        if (m_CurrentDraggedRangeLine != null && m_CurrentDraggedRangeLine.SourceUID != -1 && m_CurrentDraggedRangeLine.DestinationType == ObjectType.RangeBearingLineDragPoint)
                        {
                            Point2D mouseMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mousePosPixels);

                            m_CurrentDraggedRangeLine.DraggedDestinationPositionMetres = mouseMetres;

                            bRefreshNeeded = true;
                        }

                        if (bRefreshNeeded)
                            RefreshAll();
                    }
                    else if (InteractionMode == UIMode.MoveObject)
                    {
                        bool bRefreshNeeded = false;

                        // Move any select beacon
                        if (m_MovingObject == null)
                        {
                            ChartObject hitObject = HitTestChartObject(mousePosPixels, ObjectType.SurfaceVehicle | ObjectType.SubseaVehicle | ObjectType.MobileBeacon | ObjectType.CalibratingBeacon | ObjectType.ArrayBeacon | ObjectType.WayPoint);
                            if (hitObject != null)
                            {
                                if (hitObject.MovableByMouse)
                                {
                                    m_HoveredObject = hitObject;
                                    bRefreshNeeded = true;
                                }
                            }
                            else
                            {
                                m_HoveredObject = null;
                                bRefreshNeeded = true;
                            }
                        }
                        else
                        {
                            // Moves happen only while the left button is held. The guard compares
                            // the hovered object, not the moving one, with the pinned object.
                            if (e.Button == MouseButtons.Left && m_HoveredObject != GetPinnedChartObject())
                            {
                                Vector2 posPixels = mousePosPixels - m_ClickDelta;
                                Point2D posMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(posPixels);

                                // The position is set without a history update, so dragging leaves
                                // no history trail. ObjectMovedEvent reports each intermediate
                                // position.
                                m_MovingObject.SetPrimaryPositionMetres_WithoutHistoryUpdate(posMetres);

                                m_MouseCoordinateMetres = posMetres;
                                m_MouseCoordinatePixels = new Vector2(e.X, e.Y);

                                ObjectMovedEvent?.Invoke(m_MovingObject.UID, m_MovingObject.ObjectType, posMetres);

                                bRefreshNeeded = true;
                            }
                        }

                        if (bRefreshNeeded)
                            RefreshAll();
                    }
                }

                base.OnMouseMove(e);
            }
            catch (Exception ex)
            {
                // On failure, capture, the click references and the panning flag are reset, so the
                // control is not left stuck mid-drag.
                Capture = false;
                m_ClickPointPixels = new Vector2(0, 0);
                m_ClientRectOriginAbsMetresOnMouseDown = new Vector2(0, 0);
                m_bPanning = false;

                WindowsEvent.Log(ex);
            }
        }

        #endregion
    }
}
