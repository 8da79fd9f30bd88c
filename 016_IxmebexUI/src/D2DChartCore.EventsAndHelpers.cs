/*
 * Handles the chart control's mouse-up, mouse-leave and paint events, and holds the helpers those
 * handlers and the rest of the class rely on. A left-button release finishes the step for the
 * current interaction mode, which may add a waypoint, commit a dragged run line template or
 * range/bearing line, add a region vertex or close the region, or end a move. It then raises
 * UIInteractionCompleteEvent, calls RefreshAll, and passes the event to the base class. Painting
 * and background rendering both depend on the Direct2D targets that SetRenderMode builds, and they
 * share m_RenderSyncObject with it. The helpers convert between model metres and logical pixels
 * through the pinned-object matrix, remove lines that refer to an object, build vessel and
 * backdrop geometry from DXF models, animate with timers, and compute range and bearing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using SharpDX;
using SharpDX.Mathematics;
using SharpDX.Mathematics.Interop;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
using SharpDX.WIC;

using D2DChartCore;
using DxfFileParser;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : System.Windows.Forms.UserControl
    {
        #region Events
        /// <summary>
        /// Works in a Y-up pixel space, then dispatches on the button and InteractionMode. Any
        /// exception is logged and not rethrown, so a failing step never reaches the caller. When
        /// that happens, RefreshAll and base.OnMouseUp are skipped for that event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            try
            {
                // Flips Y so the origin is the bottom-left of the client area. For example, with a
                // height of 400 a click at e.Y = 100 becomes Y = 300. This flipped point is the
                // one that the hit tests and metre conversions below expect.
                Vector2 mouseUpPoint = new Vector2(e.X, (float)this.ClientRectangle.Height - e.Y);
                ClearHitTestState();

                // A middle-button release ends a pan in any mode. It releases mouse capture,
                // clears the anchor values recorded on mouse down, and restores the cursor saved
                // when the pan began.
                if (e.Button == MouseButtons.Middle)
                {
                    Capture = false;
                    m_ClickPointPixels = new Vector2(0, 0);
                    m_ClientRectOriginAbsMetresOnMouseDown = new Vector2(0, 0);

                    m_bPanning = false;
                    // The saved cursor is restored only once and then cleared, so a second middle
                    // release leaves the current cursor alone.
                    if (m_CursorBeforePan != null)
                    {
                        this.Cursor = m_CursorBeforePan;
                        m_CursorBeforePan = null;
                    }

                    if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.Pan);
                }
                else
                if (e.Button == MouseButtons.Left)
                {
                    // In Pan mode the left button ends the pan the same way the middle button
                    // does, but the cursor is not restored here.
                    if (InteractionMode == UIMode.Pan)
                    {
                        Capture = false;
                        m_ClickPointPixels = new Vector2(0, 0);
                        m_ClientRectOriginAbsMetresOnMouseDown = new Vector2(0, 0);

                        m_bPanning = false;
                        if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.Pan);
                    }
                    else
                    if ((InteractionMode == UIMode.AddWayPoint) && m_bShowWayPoints)
                    {
                        // The release point goes through the inverse pinned-object transform
                        // before the metre conversion, so the waypoint lands under the cursor even
                        // when the chart is rotated or panned around a pinned object.
                        Point2D pos = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mouseUpPoint);
                        if (ObjectCreatedEvent != null) ObjectCreatedEvent(ObjectType.WayPoint, pos);
                        if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.AddWayPoint);
                    }
                    else
                    if ((InteractionMode == UIMode.EditRunLineTemplate) && m_bShowRunLines)
                    {
                        // The dragged template is cleared whether or not it was kept. A release
                        // with no valid centre, or over the centre object itself, therefore drops
                        // the template.
                        if (m_CurrentDraggedRunLineTemplate != null)
                        {
                            if (m_CurrentDraggedRunLineTemplate.CentreUID != -1)
                            {
                                // Commits only when the release is not over the template's own
                                // centre object. UpdateTemplateParameters runs first, so the
                                // stored template reflects the final drag position.
                                if ((m_HoveredObject == null) || ((m_HoveredObject != null) && (m_HoveredObject.UID != m_CurrentDraggedRunLineTemplate.CentreUID)))
                                {
                                    m_CurrentDraggedRunLineTemplate.UpdateTemplateParameters(this);                                    
                                    m_RunLineTemplates.Add(m_CurrentDraggedRunLineTemplate);
                                }
                            }                            
                            m_CurrentDraggedRunLineTemplate = null;
                        }
                        if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.EditRunLineTemplate);
                    }
                    else
                    if ((InteractionMode == UIMode.DrawRegion) && m_bShowRegions)
                    {
                        // The raw (unflipped) pixel position is stored next to the metre position
                        // and is reset to an off-screen value in other places.
                        m_MouseCoordinateMetres = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(mouseUpPoint);
                        m_MouseCoordinatePixels = new Vector2(e.X, e.Y);
                        if (m_CurrentRegion == null)
                        {
                            // The first click starts a region with two points at the same spot:
                            // one added with false and one with true. Each later click updates the
                            // last point with false and appends a new one with true.
                            m_CurrentRegion = new PolyRegion(m_D2DFactory);
                            m_CurrentRegion.Add(m_MouseCoordinateMetres, false);
                            m_CurrentRegion.Add(m_MouseCoordinateMetres, true);
                        }
                        else
                        {
                            // Clicking on the region's start point closes it. Otherwise the click
                            // adds a vertex.
                            if (HitTestPolyRegionStartPoint(m_CurrentRegion, mouseUpPoint))
                            {
                                // Drops the point that the previous click appended with true, so
                                // the closed polygon ends at its last fixed vertex. Then it clears
                                // the hit flag and builds both geometries before storing the
                                // region and starting over with null.
                                m_CurrentRegion.Region.RemoveAt(m_CurrentRegion.Region.Count - 1);
                                m_CurrentRegion.IsHit = false;
                                m_CurrentRegion.CreateGeometry();
                                m_CurrentRegion.CreateGeometryWithGlobalOffsetRemoved(m_GlobalOffsetMetres);
                                m_Regions.Add(m_CurrentRegion);
                                m_CurrentRegion = null;
                                if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.DrawRegion);
                            }
                            else
                            {
                                // Turns the point appended by the previous click into a fixed
                                // vertex at this click, then appends a new one with true for the
                                // next segment.
                                m_CurrentRegion.UpdateLastDragPoint(m_MouseCoordinateMetres, false);
                                m_CurrentRegion.Add(m_MouseCoordinateMetres, true);
                            }
                        }
                    }
                    else
                    if ((InteractionMode == UIMode.DrawRangeBearingLine) &&  m_bShowRangeBearingLines)
                    {
                        // The destination comes only from the object under the cursor, and only if
                        // that object is not the line's own source. In every other case the
                        // destination is reset to "none" with UID -1.
                        if (m_CurrentDraggedRangeLine != null)
                        {
                            if ((m_CurrentDraggedRangeLine.SourceUID != -1) && (m_HoveredObject != null) && (m_HoveredObject.UID != m_CurrentDraggedRangeLine.SourceUID))
                            {
                                m_CurrentDraggedRangeLine.DestinationUID = m_HoveredObject.UID;
                                m_CurrentDraggedRangeLine.DestinationType = m_HoveredObject.ObjectType;
                                m_CurrentDraggedRangeLine.DraggedDestinationPositionMetres = m_HoveredObject.PrimaryPositionMetres;
                            }
                            else
                            {
                                m_CurrentDraggedRangeLine.DestinationUID = -1;
                                m_CurrentDraggedRangeLine.DestinationType = ObjectType.None;
                                m_CurrentDraggedRangeLine.DraggedDestinationPositionMetres = new Point2D(0, 0);
                            }

                            // Keeps the line only if both ends are set, the two ends differ, and
                            // the destination is not another line's drag point. Either way, the
                            // dragged line is then discarded.
                            if ((m_CurrentDraggedRangeLine.SourceUID != -1) && (m_CurrentDraggedRangeLine.DestinationUID != -1) &&
                                (m_CurrentDraggedRangeLine.SourceUID != m_CurrentDraggedRangeLine.DestinationUID) && 
                                (m_CurrentDraggedRangeLine.DestinationType != ObjectType.RangeBearingLineDragPoint))
                            {
                                m_RangeBearingLines.Add(m_CurrentDraggedRangeLine);
                            }
                            m_CurrentDraggedRangeLine = null;
                        }
                        if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.DrawRangeBearingLine);
                    }
                    else
                    if (InteractionMode == UIMode.MoveObject)
                    {
                        // Reports which object finished moving, then clears the move state. The
                        // stored cursor position is set to a negative point outside the client
                        // area.
                        if (ObjectFinishedMoveEvent != null) ObjectFinishedMoveEvent(m_MovingObject.UID, m_MovingObject.ObjectType);

                        m_MovingObject = null;
                        m_ClickDelta = new Vector2(0, 0);
                        m_MouseCoordinateMetres = new Point2D(0, 0);
                        m_MouseCoordinatePixels = new Vector2(-1000, -1000);

                        if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.MoveObject);
                    }
                }

                // Redraws once after whichever branch ran, including for buttons that matched no
                // branch.
                RefreshAll();
                base.OnMouseUp(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            try
            {
                // Only the modes listed here clear the stored cursor position when the mouse
                // leaves, and they redraw. Other modes keep the last values.
                if ((InteractionMode == UIMode.MouseCoordinates) || (InteractionMode == UIMode.DrawRegion) || (InteractionMode == UIMode.MoveObject) || (InteractionMode == UIMode.AddWayPoint))
                {
                    m_MouseCoordinateMetres = new Point2D(0, 0);
                    m_MouseCoordinatePixels = new Vector2(-1000, -1000);
                    RefreshAll();
                }

                base.OnMouseLeave(e);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // The control is filled black only while it is uninitialized or in the designer.
                // Otherwise no background is erased, so the GDI fill never paints over the
                // Direct2D output.
                if ((!IsInitialized) || (DesignMode))
                {
                    using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
                    {
                        e.Graphics.FillRectangle(brush, this.ClientRectangle);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Draws a placeholder label until initialization. After that, only the two HDC-based
        /// render modes paint here; the window-target modes render through RenderSceneInBackground
        /// instead.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if ((!IsInitialized) || (DesignMode))
                {
                    using (var brush = new System.Drawing.SolidBrush(System.Drawing.Color.White))
                    {
                        e.Graphics.DrawString("D2DChartCore", this.Font, brush, this.Width / 2f, this.Height / 2f);
                    }
                }
                else
                {
                    // Holds the same lock as SetRenderMode, so the render targets cannot be
                    // disposed and rebuilt while a paint is using them.
                    lock (m_RenderSyncObject)
                    {
                        if ((m_RenderMode == RenderModes.DCRenderTarget) || (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint))
                        {
                            // A null DC target means SetRenderMode has not yet built targets for
                            // this mode, so there is nothing to paint.
                            if (m_DCRenderTarget == null) return;

                            if (m_RenderMode == RenderModes.DCRenderTarget)
                            {
                                try
                                {
                                    // Binds the GDI device context to the whole control area so
                                    // that RenderScene draws straight onto this paint's HDC. The
                                    // HDC must be released after drawing.
                                    m_DCRenderTarget.BindDeviceContext(e.Graphics.GetHdc(), new RawRectangle(0, 0, this.Width, this.Height));
                                }
                                catch { }

                                RenderScene(m_DCRenderTarget);

                                e.Graphics.ReleaseHdc();
                            }
                            else
                            if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)
                            {
                                // In this mode the scene has already been drawn into the bitmap
                                // target. The paint only copies that bitmap 1:1 onto the bound
                                // HDC, using nearest-neighbour sampling because no scaling takes
                                // place.
                                m_DCRenderTarget.BindDeviceContext(e.Graphics.GetHdc(), new RawRectangle(0, 0, this.Width, this.Height));

                                m_DCRenderTarget.BeginDraw();
                                // DC render target is able to use any compatible render target as a source drawing region
                                m_DCRenderTarget.DrawBitmap(m_BitmapRenderTarget.Bitmap, 1.0f, SharpDX.Direct2D1.BitmapInterpolationMode.NearestNeighbor, new SharpDX.RectangleF(0, 0, this.Width, this.Height));
                                m_DCRenderTarget.EndDraw();

                                e.Graphics.ReleaseHdc();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region ObjectManangement
        /// <summary>
        /// Called when an object goes away. It drops every static path, pulsed acoustic path and
        /// range/bearing line that has the UID at either end, and every run line template centred
        /// on it.
        /// </summary>
        private void RemoveAssociatedLinesAndPathsFromObject(long objectUID)
        {
            m_StaticPaths.RemoveAll(sp => (sp.DestinationUID == objectUID) || (sp.SourceUID == objectUID));
            m_PulsedAcousticPaths.RemoveAll(sp => (sp.DestinationUID == objectUID) || (sp.SourceUID == objectUID));
            m_RangeBearingLines.RemoveAll(sp => (sp.DestinationUID == objectUID) || (sp.SourceUID == objectUID));
            m_RunLineTemplates.RemoveAll(sp => (sp.CentreUID == objectUID));
        }
        #endregion
        #region Geometry Objects
        /// <summary>
        /// Builds an untransformed Direct2D geometry from a DXF model and registers it under
        /// shapeUID. Every chart object whose ScalableShapeUID matches then picks it up.
        /// </summary>
        private void CreateVesselGeometryFromModel(long shapeUID, DxfModel model)
        {
            try
            {
                using (Geometry vesselGeometry = m_DxfRender.CreateGeometry(m_D2DFactory, model, 0, 0))
                {
                    // A null geometry or a UID of -1 returns before anything is removed, so the
                    // shape already registered stays in place.
                    if ((vesselGeometry == null) || (shapeUID == -1)) return;
                    // Any shape stored under the same UID is removed first, so the UID then maps
                    // only to the new geometry.
                    RemoveVesselShape(shapeUID);

                    // A zero translation wraps the shape in a TransformedGeometry without moving
                    // it.
                    Matrix3x2 transform = Matrix3x2.Translation(0, 0);
                    TransformedGeometry transformedGeometry = new TransformedGeometry(m_D2DFactory, vesselGeometry, transform);
                    m_VesselGeometries.Add(shapeUID, transformedGeometry);

                    // Existing objects hold a direct reference to their shape, so each one sharing
                    // this UID is repointed to the new entry.
                    foreach (ChartObject o in m_ChartObjects.Values)
                    {
                        if (o.ScalableShapeUID == shapeUID) o.ScalableShape = m_VesselGeometries[shapeUID];
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Rebuilds the backdrop from m_BackdropDxfModel. It removes the old backdrop first, so a
        /// null model or factory leaves the chart with no backdrop.
        /// </summary>
        private void CreateBackdropGeometryFromModel()
        {
            try
            {

                RemoveBackdrop(false);
                if ((m_BackdropDxfModel != null) && (m_D2DFactory != null))
                {
                    // The model's global offset is computed first. The geometry is then built with
                    // that offset subtracted, so its coordinates, and the bounds stored next, are
                    // relative to the offset.
                    m_BackdropGeometryOffset = m_DxfRender.CalculateGeometryGlobalOffset(m_D2DFactory, m_BackdropDxfModel.EntityContainer);
                    m_BackdropGeometry = m_DxfRender.CreateGeometry(m_D2DFactory, m_BackdropDxfModel, -m_BackdropGeometryOffset.X, -m_BackdropGeometryOffset.Y);
                    if (m_BackdropGeometry == null) return;
                    m_BackdropGeometryBoundsMetres = RectangleFFromRawRectangleF(m_BackdropGeometry.GetBounds());
                    // After a new backdrop is built, every region rebuilds its offset-removed
                    // geometry from m_GlobalOffsetMetres.
                    CreateRegionGeometryWithGlobalOffsetRemoved();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Rebuilds every stored region's offset-removed geometry from the current
        /// m_GlobalOffsetMetres. An exception stops the loop and is logged, so regions after the
        /// failing one keep their old geometry.
        /// </summary>
        private void CreateRegionGeometryWithGlobalOffsetRemoved()
        {
            try
            {
                foreach (PolyRegion pr in m_Regions) pr.CreateGeometryWithGlobalOffsetRemoved(m_GlobalOffsetMetres);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region ContextMenus
        /// <summary>
        /// Builds three context menus, each with a single delete item whose Click handler removes
        /// the matching m_Hit* item, recorded from an earlier hit test.
        /// </summary>
        private void CreateContextMenus()
        {
            try
            {
                m_DeleteRangeBearingLineContextMenu = new System.Windows.Forms.ContextMenuStrip();
                m_DeleteRangeBearingLineMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                m_DeleteRangeBearingLineContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_DeleteRangeBearingLineMenuItem });
                m_DeleteRangeBearingLineContextMenu.Name = "m_DeleteRangeBearingLineContextMenu";
                m_DeleteRangeBearingLineContextMenu.Size = new System.Drawing.Size(153, 48);
                m_DeleteRangeBearingLineMenuItem.Name = "m_DeleteRangeBearingLineMenuItem";
                m_DeleteRangeBearingLineMenuItem.Size = new System.Drawing.Size(152, 22);
                m_DeleteRangeBearingLineMenuItem.Text = "Delete Range/Bearing Line";
                m_DeleteRangeBearingLineMenuItem.Click += new System.EventHandler(DeleteRangeBearingMenuItem_Click);

                m_DeleteRunLineTemplateContextMenu = new System.Windows.Forms.ContextMenuStrip();
                m_DeleteRunLineTemplateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                m_DeleteRunLineTemplateContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_DeleteRunLineTemplateMenuItem });
                m_DeleteRunLineTemplateContextMenu.Name = "m_DeleteRunLineTemplateContextMenu";
                m_DeleteRunLineTemplateContextMenu.Size = new System.Drawing.Size(153, 48);
                m_DeleteRunLineTemplateMenuItem.Name = "m_DeleteRunLineTemplateMenuItem";
                m_DeleteRunLineTemplateMenuItem.Size = new System.Drawing.Size(152, 22);
                m_DeleteRunLineTemplateMenuItem.Text = "Delete Run Line Template";
                m_DeleteRunLineTemplateMenuItem.Click += new System.EventHandler(DeleteRunLineTemplateMenuItem_Click);

                m_DeleteRegionContextMenu = new System.Windows.Forms.ContextMenuStrip();
                m_DeleteRegionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
                m_DeleteRegionContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { m_DeleteRegionMenuItem });
                m_DeleteRegionContextMenu.Name = "m_DeleteRegionContextMenu";
                m_DeleteRegionContextMenu.Size = new System.Drawing.Size(153, 48);
                m_DeleteRegionMenuItem.Name = "m_DeleteRegionMenuItem";
                m_DeleteRegionMenuItem.Size = new System.Drawing.Size(152, 22);
                m_DeleteRegionMenuItem.Text = "Delete Region";
                m_DeleteRegionMenuItem.Click += new System.EventHandler(DeleteRegionMenuItem_Click);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Does nothing if no range/bearing line was hit. Otherwise it removes that line, clears
        /// the hit reference so a second click is a no-op, redraws and raises the completion event.
        /// </summary>
        private void DeleteRangeBearingMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_HitRangeBearingLine != null)
                {
                    m_RangeBearingLines.Remove(m_HitRangeBearingLine);
                    m_HitRangeBearingLine = null;
                    RefreshAll();
                    if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.EditRunLineTemplate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Removes the region recorded by the last hit test. The hit reference is then cleared, so
        /// the item cannot delete the same region twice.
        /// </summary>
        private void DeleteRegionMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_HitRegion != null)
                {
                    m_Regions.Remove(m_HitRegion);
                    m_HitRegion = null;
                    RefreshAll();
                    if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.DrawRegion);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Removes the hit run line template, clears the reference, redraws and reports completion
        /// for EditRunLineTemplate.
        /// </summary>
        private void DeleteRunLineTemplateMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (m_HitRunLineTemplate != null)
                {
                    m_RunLineTemplates.Remove(m_HitRunLineTemplate);
                    m_HitRunLineTemplate = null;
                    RefreshAll();
                    if (UIInteractionCompleteEvent != null) UIInteractionCompleteEvent(UIMode.EditRunLineTemplate);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region Timers
        /// <summary>
        /// Advances every pulsed acoustic path by one animation step per tick and removes each path
        /// once it is past 100 percent plus a hold margin. It redraws only if paths exist and are
        /// shown.
        /// </summary>
        private void RangeLineHouseKeeperTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                //Remove old range lines..
                bool bUpdate = false;
                foreach (PulsedAcousticPath prl in m_PulsedAcousticPaths)
                {
                    prl.PercentAnimated += PulsedAcousticPath.AnimationPercentStepSize;
                    bUpdate = true;
                }
                // The hold margin is five steps when animation is shown and one step otherwise.
                // With a step size of 10, for example, paths are removed above 150 or above 110
                // percent.
                int nHoldDelay = (m_bShowAnimatedAcousticPaths) ? PulsedAcousticPath.AnimationPercentStepSize * 5 : PulsedAcousticPath.AnimationPercentStepSize;
                m_PulsedAcousticPaths.RemoveAll(prl => prl.PercentAnimated > (100 + nHoldDelay));

                if (m_bShowPulsedAcousticPaths & bUpdate) RefreshAll();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Drives two animations from one tick. A redraw happens only if at least one of them
        /// advanced.
        /// </summary>
        private void BeaconAnimationTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                bool bUpdate = false;
                if (m_bShowCalibratingBeaconAnimation && m_bAnimatableBeaconExists)
                {
                    ++m_CalibrateBeaconAnimationIndex;
                    // The calibrating-beacon frame wraps back to 0 at
                    // NumberOfBeaconAnimationFrames. With 8 frames, for example, the index cycles
                    // 0 to 7.
                    if (m_CalibrateBeaconAnimationIndex >= NumberOfBeaconAnimationFrames) m_CalibrateBeaconAnimationIndex = 0;
                    bUpdate = true;
                }

                if (m_bActiveDepthAlarmExists)
                {
                    // The depth alarm index moves by 2 on each tick while an active alarm exists,
                    // and it is not wrapped here.
                    m_DepthAlarmAnimationIndex += 2;
                    bUpdate = true;
                }

                if (bUpdate) RefreshAll();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region Panning
        /// <summary>
        /// Keeps the pixel pan in step with the metre client origin, but only while a pinned object
        /// exists. The pan is the negated origin times the scale; for example, with 10 px/m an
        /// origin of (5, -2) gives a pan of (-50, 20).
        /// </summary>
        private void ReCalculatePanPositionPixelsFromClientOriginRelMetres()
        {
            try
            {
                if (GetPinnedChartObject() != null)
                {
                    m_PanPositionPixels = new Vector2((-m_ClientOriginRelMetres.X) * m_PixelsPerMetre, (-m_ClientOriginRelMetres.Y) * m_PixelsPerMetre);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// The inverse of the method above. It divides by m_PixelsPerMetre, so with 10 px/m a pan
        /// of (-50, 20) gives back an origin of (5, -2).
        /// </summary>
        private void ReCalculateClientOriginRelMetresFromPanPositionPixels()
        {
            try
            {
                if (GetPinnedChartObject() != null)
                {
                    m_ClientOriginRelMetres = new Vector2((-m_PanPositionPixels.X) / m_PixelsPerMetre, (-m_PanPositionPixels.Y) / m_PixelsPerMetre);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
        #region RenderingTargetManagemennt
        /// <summary>
        /// Registered as the background handler only in the two window-target modes. SetRenderMode
        /// sets it to null in the DC modes, so this method returns at once in those modes.
        /// </summary>
        private void RenderSceneInBackground()
        {
            // Returns before rendering when the control has no parent or no background handler is
            // registered.
            if ((Parent == null) || (m_BackgroundRenderHandler == null)) return;
            try
            {
                if ((m_RenderMode == RenderModes.HwndRenderTarget) || (m_RenderMode == RenderModes.BitmapRenderTargetRealTime))
                {
                    // Skips drawing while the window is occluded, which avoids rendering a frame
                    // that cannot be seen.
                    if ((m_HwndRenderTarget == null) || (m_HwndRenderTarget.CheckWindowState() == WindowState.Occluded)) return;

                    if (m_RenderMode == RenderModes.HwndRenderTarget)
                    {
                        RenderScene(m_HwndRenderTarget);
                    }
                    else
                    if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)
                    {
                        // In BitmapRenderTargetRealTime mode, the scene already rendered into
                        // m_BitmapRenderTarget is copied to the window target.
                        m_HwndRenderTarget.BeginDraw();
                        if (m_BitmapRenderTarget != null) m_HwndRenderTarget.DrawBitmap(m_BitmapRenderTarget.Bitmap, 1.0f, SharpDX.Direct2D1.BitmapInterpolationMode.NearestNeighbor, new SharpDX.RectangleF(0, 0, this.Width, this.Height));
                        m_HwndRenderTarget.EndDraw();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Draws the full scene into the offscreen bitmap target. The paint or background path then
        /// copies that bitmap to the screen.
        /// </summary>
        private void RefreshCompatibleRenderTarget()
        {
            RenderScene(m_BitmapRenderTarget);
        }
        /// <summary>
        /// Invalidates the whole client area including child controls, which queues a WM_PAINT.
        /// </summary>
        private void InvalidateClientRectangle()
        {
            this.Invalidate(this.ClientRectangle, true);
        }

        /// <summary>
        /// Sets the new render mode. If the control is neither initialized nor initializing, it
        /// only records the mode. Otherwise it disposes all three targets and the scene resources,
        /// builds the targets the mode needs, recreates the resources on the target scenes draw
        /// into, and redraws, all under the render lock.
        /// </summary>
        private void SetRenderMode(RenderModes rm)
        {
            try
            {
                lock (m_RenderSyncObject)
                {
                    m_RenderMode = rm;
                    // The mode is stored before this early return, so a control that is not
                    // initialized picks it up when it later initializes.
                    if ((!IsInitialized) && (!m_bIsInitializing)) return;

                    // Resources are tied to the old target, so they are destroyed before that
                    // target is disposed and are recreated on the new one below.
                    DestroyResources();

                    if (m_DCRenderTarget != null)
                    {
                        m_DCRenderTarget.Dispose();
                        m_DCRenderTarget = null;
                    }

                    if (m_HwndRenderTarget != null)
                    {
                        m_HwndRenderTarget.Dispose();
                        m_HwndRenderTarget = null;
                    }

                    if (m_BitmapRenderTarget != null)
                    {
                        m_BitmapRenderTarget.Dispose();
                        m_BitmapRenderTarget = null;
                    }
                    
                    m_CurrentRenderTarget = null;

                    SharpDX.Size2 size = new Size2(ClientSize.Width, ClientSize.Height);
                    RenderTargetProperties renderProperties = new RenderTargetProperties
                    {
                        PixelFormat = new SharpDX.Direct2D1.PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, SharpDX.Direct2D1.AlphaMode.Ignore),
                        Usage = RenderTargetUsage.GdiCompatible //Nneeded for interop with parent form
                    };

                    // The two DC modes need no window handle, because they bind to the HDC during
                    // OnPaint. In the bitmap variant, scenes draw into a compatible bitmap, and
                    // OnPaint copies that bitmap to the DC target.
                    if ((m_RenderMode == RenderModes.DCRenderTarget) || (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint))
                    {
                        m_DCRenderTarget = new DeviceContextRenderTarget(m_D2DFactory, renderProperties);
                        if (m_RenderMode == RenderModes.BitmapRenderTargetOnPaint)
                        {
                            m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget(m_DCRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new SharpDX.Size2F(ClientSize.Width, ClientSize.Height));
                            m_CurrentRenderTarget = m_BitmapRenderTarget;
                        }
                        else
                        {
                            m_CurrentRenderTarget = m_DCRenderTarget;
                        }
                        // No background renderer exists in DC modes, so RenderSceneInBackground
                        // returns early and drawing happens only in OnPaint.
                        m_BackgroundRenderHandler = null;

                    }
                    else
                    {
                        // The window modes render to the control's own HWND at its current client
                        // size. RetainContents keeps the presented frame between draws.
                        m_HwndRenderTarget = new WindowRenderTarget(m_D2DFactory, renderProperties, SharpDXHelper.SharpDXHelpers.NewHwndRenderTargetProperties(this.Handle, size, PresentOptions.RetainContents));
                        if (m_RenderMode == RenderModes.BitmapRenderTargetRealTime)
                        {
                            m_BitmapRenderTarget = new SharpDX.Direct2D1.BitmapRenderTarget(m_HwndRenderTarget, CompatibleRenderTargetOptions.GdiCompatible, new SharpDX.Size2F(ClientSize.Width, ClientSize.Height));
                            m_CurrentRenderTarget = m_BitmapRenderTarget;
                        }
                        else
                        {
                            m_CurrentRenderTarget = m_HwndRenderTarget;
                        }
                        // Only the window modes register the background renderer.
                        m_BackgroundRenderHandler = new RenderHandler(RenderSceneInBackground);
                    }

                    // Resources go on the target that scenes are drawn into, which is the bitmap
                    // target in both bitmap modes.
                    CreateResources(m_CurrentRenderTarget);
                    RefreshAll();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }        
        #endregion
        #region ModelPixelConversions
        /// <summary>
        /// Maps a screen point to model metres by undoing the pinned-object rotation and pan first,
        /// then applying the plain pixel-to-metre conversion. It returns (0, 0) if either step
        /// throws.
        /// </summary>
        private Point2D LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(Vector2 positionPixels)
        {
            Point2D posMetres = new Point2D(0, 0);
            try
            {
                Vector2 boatRelativePixelsPosition = PinnedObjectTransformInverse(positionPixels);

                posMetres = LogicalPixelsToModelMetres_NoYFlip(boatRelativePixelsPosition);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return posMetres;
        }
        /// <summary>
        /// Uses the inverse of the same matrix that PinnedObjectTransform applies, so the two calls
        /// are exact inverses of each other.
        /// </summary>
        private Vector2 PinnedObjectTransformInverse(Vector2 positionPixels)
        {
            return Matrix3x2.TransformPoint(Matrix3x2.Invert(CalculateChartPinnedObjectRotationAndPanMatrix()), positionPixels);
        }
        /// <summary>
        /// The reverse of the conversion above: plain metre-to-pixel conversion first, then the
        /// pinned-object rotation and pan. It returns (0, 0) on error.
        /// </summary>
        private Vector2 ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(Point2D modelMetres)
        {
            Vector2 pos = new Vector2(0, 0);
            try
            {
                Vector2 datumRelativePixelsPosition = ModelMetresToLogicalPixels_NoYFlip(modelMetres);

                pos = PinnedObjectTransform(datumRelativePixelsPosition);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pos;
        }
        private Vector2 PinnedObjectTransform(Vector2 positionPixels)
        {
            return Matrix3x2.TransformPoint(CalculateChartPinnedObjectRotationAndPanMatrix(), positionPixels);
        }
        /// <summary>
        /// Pixels are divided by the scale, then the client origin and the global offset are added.
        /// For example, at 10 px/m with origin (5, 0) and offset (1000, 2000), the point (50, 30)
        /// px becomes (1010, 2003) m.
        /// </summary>
        private Point2D LogicalPixelsToModelMetres_NoYFlip(Vector2 currentPoint)
        {
            return (new Point2D(((currentPoint.X / m_PixelsPerMetre) + m_ClientOriginRelMetres.X), ((currentPoint.Y / m_PixelsPerMetre) + m_ClientOriginRelMetres.Y))) + m_GlobalOffsetMetres;
        }
        /// <summary>
        /// The exact inverse of the method above: subtract the offset and the origin, then multiply
        /// by the scale. Using the same example, (1010, 2003) m gives (1010 - 1000 - 5) * 10 = 50
        /// px for X.
        /// </summary>
        private Vector2 ModelMetresToLogicalPixels_NoYFlip(Point2D posUnit)
        {
            Point2D offsetAdjusted = posUnit - m_GlobalOffsetMetres;
            return (new Vector2(((-m_ClientOriginRelMetres.X + (float)(offsetAdjusted.X))) * m_PixelsPerMetre, ((-m_ClientOriginRelMetres.Y + (float)(offsetAdjusted.Y))) * m_PixelsPerMetre));
        }
        #endregion
        #region Access
        /// <summary>
        /// Looks up the chart object for the m_PinnedObject key. The pan helpers act only when this
        /// is not null.
        /// </summary>
        private ChartObject GetPinnedChartObject()
        {
            return GetChartObject(m_PinnedObject);
        }
        #endregion
        #region Maths
        /// <summary>
        /// Bearing is measured clockwise from +Y (north) in degrees, within [0, 360), rounded to
        /// 0.1. Horizontal range ignores Z, and slant range includes it.
        /// </summary>
        private void CalculateRangeBearing(Point3D sourceMetres, Point3D destinationMetres, out double horizontalRange, out double slantRange, out double bearing)
        {
            horizontalRange = 0;
            bearing = 0;

            double dx = destinationMetres.X - sourceMetres.X;
            double dy = destinationMetres.Y - sourceMetres.Y;
            double dz = destinationMetres.Z - sourceMetres.Z;
            double angle = System.Math.Atan2(dy, dx);
            angle = angle * 180 / System.Math.PI;
            // Converts the math angle, measured counter-clockwise from +X, into a compass angle.
            // For example, dx = 1, dy = 0 gives 90 (east), and dx = -1, dy = 0 gives 270 (west)
            // after the +360 and modulo.
            angle = 90 - angle;
            bearing = angle + 360;
            // Rounding comes before the modulo, so a value such as 359.96 rounds to 360.0 and then
            // becomes 0 rather than 360.
            bearing = System.Math.Round(bearing, 1);
            bearing = bearing % 360;

            // Both ranges come from the same deltas. For example, deltas of (3, 4, 12) give a
            // horizontal range of 5 and a slant range of 13.
            horizontalRange = System.Math.Sqrt((dx * dx) + (dy * dy));
            slantRange = System.Math.Sqrt((dx * dx) + (dy * dy) + (dz * dz));
        }
        #endregion
        #region Init
        /// <summary>
        /// Creates the three factories used for Direct2D, text and imaging. If creation fails, the
        /// failure is logged and the factories may stay null, which the backdrop builder checks for
        /// m_D2DFactory.
        /// </summary>
        private void CreateFactories()
        {
            try
            {
                // The multi-threaded type makes Direct2D serialise access to the factory and the
                // resources made from it when several threads use them.
                m_D2DFactory = new SharpDX.Direct2D1.Factory(SharpDX.Direct2D1.FactoryType.MultiThreaded);
                // An isolated DirectWrite factory keeps its font cache separate from the
                // process-wide shared factory.
                m_DirectWriteFactory = new SharpDX.DirectWrite.Factory(SharpDX.DirectWrite.FactoryType.Isolated);
                m_ImagingFactory = new ImagingFactory();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
    }
}
