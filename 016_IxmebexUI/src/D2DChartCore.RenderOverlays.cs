/*
 * Draws the chart's overlay layers onto a Direct2D render target: polygon regions,
 * range-and-bearing lines with labels, run-line templates, pulsed and static acoustic paths, watch
 * circles, depth-alarm rings and error ellipses. Each plural Render method sets the antialias mode
 * from m_bHighQualityRendering, walks one of the control's collections, resolves endpoints by UID
 * through GetChartObject and hands each item to a singular method that draws it. Model positions
 * in metres become pixels through ModelMetresToLogicalPixels_NoYFlip or a translate-and-scale
 * matrix built from m_ClientOriginRelMetres and m_PixelsPerMetre. Labels and rings anchored at a
 * model point are drawn between a save and a restore of the shared m_DrawingStateBlock, under a
 * transform built from CalculateRotationCorrectionMatrix and a y-flip about the client height. The
 * drawing work sits in try blocks that log through WindowsEvent.Log, so one item's failure does
 * not stop the others from being drawn.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using SharpDX;
using SharpDX.DirectWrite;
using SharpDX.Direct2D1;
using SharpDX.DXGI;

using WicPixelFormat = SharpDX.WIC.PixelFormat;

using Point3D = Ixmebex.Point3D;
using Factory = SharpDX.Direct2D1.Factory;
using System.Runtime.ConstrainedExecution;
using SharpDX.WIC;

using BitmapInterpolationMode = SharpDX.Direct2D1.BitmapInterpolationMode;
using AlphaMode = SharpDX.Direct2D1.AlphaMode;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Draws one polygon region. A closed region is drawn as its cached geometry, outlined and
        /// then filled. An open region is drawn as a polyline with a square marker on each vertex.
        /// Hit regions get thicker strokes, the hit brushes and larger markers.
        /// </summary>
        private void RenderRegion(SharpDX.Direct2D1.RenderTarget renderTarget, PolyRegion polyRegion)
        {
            try
            {
                // These defaults apply to a region that is not hit; the hit branch below replaces
                // all four values together.
                float fLineWidth = 1.0f;
                SharpDX.Direct2D1.Brush brushToUse = m_RegionBrush;
                SharpDX.Direct2D1.Brush fillBrushToUse = m_RegionFillBrush;

                // The marker square spans twice this value on each axis, so a normal vertex gets a
                // 4x4 pixel square and a hit vertex an 8x8 one.
                int squareIndicatorHalfSize = 2;

                // A region with no points draws nothing, not even a marker.
                if (polyRegion.Region.Count > 0)
                {
                    if (polyRegion.IsHit)
                    {
                        fLineWidth = 3.0f;
                        brushToUse = m_HitRegionBrush;
                        fillBrushToUse = m_HitRegionFillBrush;
                        squareIndicatorHalfSize = 4;
                    }

                    // Closed regions use the prebuilt geometry, while open regions are still being
                    // drawn point by point and have only their point list.
                    if (polyRegion.IsClosed)
                    {
                        // A closed region whose geometry has not been built is skipped without
                        // drawing anything.
                        if (polyRegion.GeometryWithGlobalOffsetRemoved != null)
                        {
                            SharpDX.Matrix3x2 translateMatrix = SharpDX.Matrix3x2.Translation(-m_ClientOriginRelMetres.X, -m_ClientOriginRelMetres.Y);
                            SharpDX.Matrix3x2 scaleMatrix = SharpDX.Matrix3x2.Scaling(m_PixelsPerMetre, m_PixelsPerMetre);
                            // Because the translation comes first, a point is first made relative
                            // to the client origin and then scaled. With the origin at (100, 50) m
                            // and 2 pixels per metre, a point at (110, 60) m maps to (20, 20)
                            // pixels.
                            SharpDX.Matrix3x2 matrix = translateMatrix * scaleMatrix;
                            // The transformed geometry is created for each draw and disposed by
                            // the using block. The cached source geometry is left unchanged.
                            using (SharpDX.Direct2D1.TransformedGeometry tempGeom = new SharpDX.Direct2D1.TransformedGeometry(m_D2DFactory, polyRegion.GeometryWithGlobalOffsetRemoved, matrix))
                            {
                                // This mirrors the mode set by the callers; closed regions set it
                                // again right before their geometry is drawn.
                                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;

                                renderTarget.DotsPerInch = new SharpDX.Size2F(0.0f, 0.0f);
                                renderTarget.AntialiasMode = antialiasMode;
                                renderTarget.DrawGeometry(tempGeom, brushToUse, fLineWidth);
                                renderTarget.FillGeometry(tempGeom, fillBrushToUse);
                            }
                        }
                    }
                    else
                    {
                        // The first vertex gets only a marker. Each later vertex gets a line from
                        // the previous vertex and then its own marker, so a single-point region
                        // shows one square.
                        SharpDX.Vector2 fromPoint = ModelMetresToLogicalPixels_NoYFlip(polyRegion.Region[0].Point);
                        // The raw rect takes left, top, right and bottom, as for the markers
                        // below.
                        renderTarget.FillRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(fromPoint.X - squareIndicatorHalfSize, fromPoint.Y - squareIndicatorHalfSize, fromPoint.X + squareIndicatorHalfSize, fromPoint.Y + squareIndicatorHalfSize), brushToUse);
                        // This initial value is only a placeholder; it is overwritten before use
                        // whenever the loop runs.
                        SharpDX.Vector2 toPoint = new SharpDX.Vector2(0.0f, 0.0f);
                        if (polyRegion.Region.Count > 1)
                        {
                            for (int i = 1; i < polyRegion.Region.Count; i++)
                            {
                                PolyPoint pp = polyRegion.Region[i];
                                toPoint = ModelMetresToLogicalPixels_NoYFlip(pp.Point);
                                renderTarget.DrawLine(fromPoint, toPoint, brushToUse, fLineWidth, m_RunLineStrokeStyleSolid);
                                renderTarget.FillRectangle(new SharpDX.Mathematics.Interop.RawRectangleF(toPoint.X - squareIndicatorHalfSize, toPoint.Y - squareIndicatorHalfSize, toPoint.X + squareIndicatorHalfSize, toPoint.Y + squareIndicatorHalfSize), brushToUse);
                                // Carrying the end point forward makes consecutive segments share
                                // vertices, so each point is mapped to pixels once.
                                fromPoint = toPoint;
                            }                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging here keeps one bad region from aborting RenderRegions' loop over the
                // remaining regions.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws one range-and-bearing line. It resolves both ends, computes range, slant range and
        /// bearing, and stores them on the line. It then draws an arrowhead, the line clipped to a
        /// box around the view, an optional range circle and a two-line label centred on the line's
        /// midpoint.
        /// </summary>
        private void RenderRangeBearing(SharpDX.Direct2D1.RenderTarget renderTarget, RangeBearingLine rbl, bool bShowRangeCircle)
        {
            Point3D sourcePoint = null;
            Point3D destinationPoint = null;
            ChartObject sourceObject = GetChartObject(rbl.SourceUID);
            if (sourceObject != null)
            {
                sourcePoint = sourceObject.PrimaryPosition3DMetres;
            } 
            else
            {
                // Without a source object the line has no anchor, so nothing is drawn and the
                // stored range values are left as they were.
                return;
            }

            ChartObject destObject = GetChartObject(rbl.DestinationUID);
            if (destObject != null)
            {
                destinationPoint = destObject.PrimaryPosition3DMetres;
            }
            else if (rbl.DestinationType == ObjectType.RangeBearingLineDragPoint)
            {
                // While the destination end is being dragged, it has no chart object. The drag
                // position is used instead, with the source's Z so both ends share a depth.
                destinationPoint = new Point3D(rbl.DraggedDestinationPositionMetres.X, rbl.DraggedDestinationPositionMetres.Y, sourcePoint.Z);
            }
            else
            {
                // A missing destination that is not a drag point means the line cannot be drawn at
                // all.
                return;
            }

            try
            {
                float lineWidth = 1.5f;
                float arrowSize = 14.0f;

                SharpDX.DirectWrite.TextFormat textFormatToUse = m_bShowRangeBearingLargeFont ? m_RangeBearingTextFormatLarger : m_RangeBearingTextFormat;

                // A hit line is emphasised only by a thicker stroke and a larger arrowhead. The
                // label font does not change.
                if (rbl.IsHit)
                {
                    lineWidth = 3.0f;
                    arrowSize = 20.0f;
                }

                SharpDX.Vector2 pixelStart = ModelMetresToLogicalPixels_NoYFlip(new Point2D(sourcePoint.X, sourcePoint.Y));
                SharpDX.Vector2 pixelEnd = ModelMetresToLogicalPixels_NoYFlip(new Point2D(destinationPoint.X, destinationPoint.Y));
                Point2D pixelDifference = (Point2D)(pixelEnd - pixelStart);
                // This on-screen length in pixels drives the arrow placement, the unit direction
                // and the range-circle radius.
                double pixelDifferenceLength = pixelDifference.Length;

                double range = 0;
                double slantRange = 0;
                double bearing = 0;

                this.CalculateRangeBearing(sourcePoint, destinationPoint, out range, out slantRange, out bearing);

                // The line keeps the values in internal units, taken before the display conversion
                // below, so readers of these properties never see display units.
                rbl.HorizontalRange = range;
                rbl.SlantRange = slantRange;
                rbl.Bearing = bearing;

                // Only the two ranges are converted; the bearing is shown as computed.
                range = ConvertInternalToDisplayValue(range);
                slantRange = ConvertInternalToDisplayValue(slantRange);

                string unitsAsString = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);
                // The label has two lines: slant range, then horizontal range with bearing. Ranges
                // use two decimals and the unit string, and the bearing uses one decimal and a
                // degree sign.
                string label = String.Format("S {0:F2}{1}\r\nH {2:F2}{3}, {4:F1}°", slantRange, unitsAsString, range, unitsAsString, bearing);

                // now create the textblock part of the label to find its size (longwinded because we need a rect to know the size and also need clipping work to be performed)
                SharpDX.RectangleF textRect;

                // The layout is used only to measure the label. The control's width and height
                // serve as its maximum box, so a longer label wraps within it.
                using (SharpDX.DirectWrite.TextLayout textLayout = new SharpDX.DirectWrite.TextLayout(m_DirectWriteFactory, label, textFormatToUse, this.Width, this.Height))
                {
                    // The rect is centred on the origin so that, once the label transform is
                    // applied, the text sits centred on the line's midpoint.
                    textRect = new SharpDX.RectangleF(-textLayout.Metrics.Width / 2.0f, -textLayout.Metrics.Height / 2.0f, textLayout.Metrics.Width, textLayout.Metrics.Height);
                }

                // The arrowhead is pushed past the midpoint label by the arrow size, 4 pixels and
                // half the label's diagonal. For a 14 pixel arrow, an 80x30 label with a diagonal
                // of about 85.4 and a 200 pixel line: 0.55 + (14 + 4 + 42.7) / 200 ≈ 0.85 of the
                // way along.
                float circleCentreAlongLinePercent = 0.55f + (float)((arrowSize + 4 + Math.Sqrt(textRect.Width * textRect.Width + textRect.Height * textRect.Height) / 2.0) / pixelDifferenceLength);
                // On short lines the offset term can exceed the whole length; a 50 pixel line with
                // the same label gives about 1.76. The clamp keeps the arrowhead at the
                // destination rather than beyond it.
                if (circleCentreAlongLinePercent > 1) circleCentreAlongLinePercent = 1.0f;

                SharpDX.Vector2 pixelAlongLine = pixelStart + (pixelEnd - pixelStart) * circleCentreAlongLinePercent;

                // The arrowhead is oriented from the direction of this normalised start-to-end
                // vector.
                SharpDX.Vector2 unitVector = new SharpDX.Vector2( (float)(pixelDifference.X / pixelDifferenceLength), (float)(pixelDifference.Y / pixelDifferenceLength));
                using (SharpDX.Direct2D1.Geometry arrow = CreateArrowHead(unitVector, pixelAlongLine, arrowSize, 50.0f))
                {
                    renderTarget.FillGeometry(arrow, m_RangeBearingBrush);
                }

                // The clip box runs from minus to plus the client size on each axis, twice the
                // client's width and height around the origin.
                SharpDX.Vector2 clipPixelStart = new SharpDX.Vector2(-ClientRectangle.Width, -ClientRectangle.Height);
                SharpDX.Vector2 clipPixelEnd = new SharpDX.Vector2(ClientRectangle.Width, ClientRectangle.Height);
                LiangBarskyClipping clipping = new LiangBarskyClipping(clipPixelStart, clipPixelEnd);
                // The endpoints are moved into the pinned-object space for clipping, the same
                // space the client-sized box is expressed in, and moved back afterwards so the
                // line is drawn in the render target's space.
                pixelStart = PinnedObjectTransform(pixelStart);
                pixelEnd = PinnedObjectTransform(pixelEnd);
                clipping.ClipLine(ref pixelStart, ref pixelEnd);
                pixelStart = PinnedObjectTransformInverse(pixelStart);
                pixelEnd = PinnedObjectTransformInverse(pixelEnd);

                // finally render the line
                renderTarget.DrawLine(pixelStart, pixelEnd, m_RangeBearingBrush, lineWidth, m_RangeBearingStrokeStyle);
                
                // The circle radius is the on-screen length measured before clipping. Only the
                // interactively dragged line is drawn with a circle (see RenderRangeBearingLines).
                if (bShowRangeCircle)
                {
                    // draw range circle
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(pixelStart, (float)pixelDifferenceLength, (float)pixelDifferenceLength), m_RangeBearingBrush, lineWidth, m_RangeBearingStrokeStyle);
                }

                // get mid point of the line and rotate the label accordingly
                Point2D midpoint = new Point2D(sourcePoint.X + destinationPoint.X, sourcePoint.Y + destinationPoint.Y);
                // The midpoint is taken in model metres, not pixels, because
                // CalculateRotationCorrectionMatrix is given a model position.
                midpoint.X /= 2.0;
                midpoint.Y /= 2.0;
                SharpDX.Matrix3x2 rotateMatrix1 = CalculateRotationCorrectionMatrix(midpoint);
                SharpDX.Matrix3x2 scaleMatrix2 = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, ClientRectangle.Height);
                // SharpDX multiplies row vectors, so the leftmost matrix is applied first. The
                // label is flipped in y in its own space, then placed and rotated by the
                // correction matrix, then flipped again with y' = height - y. The two flips
                // cancel, so the text stays upright.
                SharpDX.Matrix3x2 rotateMatrix = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f) * rotateMatrix1 * scaleMatrix2;

                // actual y map also needs to be done at textblock level
                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                // The transform and the ClearType mode set below stay in force only until the
                // matching restore at the end of this block. The state block is shared with the
                // other overlay methods, so these save/restore pairs must not nest.
                renderTarget.Transform = rotateMatrix;

                // need to inflate by 2 else Direct2D will draw the one single black pixel top left or right in the range and bearing box
                textRect.Left -= 2.0f;
                // An 80x30 label gets an 84x34 background, 2 pixels larger on every side.
                textRect.Top -= 2.0f;
                textRect.Right += 2.0f;
                textRect.Bottom += 2.0f;

                // draw a black background
                renderTarget.FillRectangle(textRect, m_BackgroundBrushTransparent);

                // This setting is undone by the RestoreDrawingState call below, along with the
                // transform.
                renderTarget.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Cleartype;

                // another inflate back to original
                textRect.Left += 2.0f;
                // Shrinking the rect back lays the text out in the exact measured rect, so the
                // padding shows only as background.
                textRect.Top += 2.0f;
                textRect.Right -= 2.0f;
                textRect.Bottom -= 2.0f;

                // render the range and bearing text inside the black background box
                renderTarget.DrawText(label, textFormatToUse, textRect, m_RangeBearingBrush, DrawTextOptions.None, SharpDX.Direct2D1.MeasuringMode.Natural);

                // Restoring here returns the identity-space transform that the following overlays
                // draw with.
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws the region being edited and then every stored region. Because the stored regions
        /// come after it, they paint over the current region where they overlap.
        /// </summary>
        private void RenderRegions(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;

                renderTarget.AntialiasMode = antialiasMode;

                if (m_CurrentRegion != null)
                {
                    RenderRegion(renderTarget, m_CurrentRegion);
                }

                foreach (PolyRegion region in m_Regions)
                {
                    RenderRegion(renderTarget, region);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }        
        }

        /// <summary>
        /// Draws the line being dragged, with its range circle, and then the stored lines without
        /// circles. Stored lines that touch an object type hidden by a display flag are skipped.
        /// </summary>
        private void RenderRangeBearingLines(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;
                renderTarget.AntialiasMode = antialiasMode;

                // A UID of -1 marks an unset end, so the dragged line is drawn only once both ends
                // have been assigned.
                if (m_CurrentDraggedRangeLine != null && m_CurrentDraggedRangeLine.SourceUID != -1 && m_CurrentDraggedRangeLine.DestinationUID != -1)
                {
                    RenderRangeBearing(renderTarget, m_CurrentDraggedRangeLine, true);
                }

                foreach (RangeBearingLine rbl in m_RangeBearingLines)
                {
                    // A line is hidden if either end is of a hidden type. For example, with
                    // waypoints hidden, a line from a fix point to a waypoint is skipped.
                    if (m_bShowWayPoints == false && (rbl.SourceType == ObjectType.WayPoint || rbl.DestinationType == ObjectType.WayPoint))
                    {
                        continue;
                    }

                    if (m_bShowFixPoints == false && (rbl.SourceType == ObjectType.FixPoint || rbl.DestinationType == ObjectType.FixPoint))
                    {
                        continue;
                    }

                    if (m_bShowVehicleReferencePoints == false && (rbl.SourceType == ObjectType.VehicleReferencePoint || rbl.DestinationType == ObjectType.VehicleReferencePoint))
                    {
                        continue;
                    }

                    RenderRangeBearing(renderTarget, rbl, false);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }          
        }

        /// <summary>
        /// Draws one run-line template around its centre object. Line and circle elements are
        /// positioned as metre offsets from the centre and coloured by their active and dotted
        /// flags. When asked, it also draws the drag line with an arrowhead and a range-and-bearing
        /// label.
        /// </summary>
        private void RenderRunLineTemplate(SharpDX.Direct2D1.RenderTarget renderTarget, RunLineTemplate runLineTemplate, bool bShowRangeBearingCircle)
        {
            ChartObject centreObject = GetChartObject(runLineTemplate.CentreUID);
            if (centreObject == null)
            {
                // A template whose centre object is missing has no anchor for its element offsets
                // and draws nothing.
                return;
            }

            try
            {
                float lineWidth = 1.5f;
                float regularLineWidth = 1.5f;
                float arrowSize = 14.0f;
                SharpDX.DirectWrite.TextFormat textFormatToUse = m_RangeBearingTextFormat;

                // The outer drag point is stored as an absolute position, while the element
                // positions are offsets added to the centre.
                Point2D centrePointMetres = centreObject.PrimaryPositionMetres;
                Point2D outerPointMetres = runLineTemplate.OuterDragPointMetres;
                SharpDX.Vector2 pixelStart = ModelMetresToLogicalPixels_NoYFlip(centrePointMetres);
                SharpDX.Vector2 pixelEnd = ModelMetresToLogicalPixels_NoYFlip(outerPointMetres);
                SharpDX.Vector2 pixelDifference = pixelEnd - pixelStart;
                float pixelDifferenceLength = pixelDifference.Length();

                foreach (RunLineElement element in runLineTemplate.Elements)
                {
                    // Hit elements are drawn 3 pixels wide instead of 1.5. Dotted elements ignore
                    // this and keep the regular width.
                    float actualLineWidthFioInteriorCircle = regularLineWidth;
                    if (element.IsHit)
                    {
                        actualLineWidthFioInteriorCircle = 3.0f;
                    }

                    if (element is Runline_LineElement)
                    {
                        Runline_LineElement lineElement = element as Runline_LineElement;
                        SharpDX.Vector2 elementFromInMetres = ModelMetresToLogicalPixels_NoYFlip(centrePointMetres + lineElement.FromMetres);
                        SharpDX.Vector2 elementToInMetres = ModelMetresToLogicalPixels_NoYFlip(centrePointMetres + lineElement.ToMetres);
                        SharpDX.Direct2D1.SolidColorBrush brushToUse = null;

                        // A dotted line always uses the inactive brush; a solid line uses the
                        // active brush only when the element is active.
                        if (element.IsDotted)
                        {
                            brushToUse = m_RunLineInActiveBrush;
                        }
                        else
                        {
                            brushToUse = element.IsActive == true ? m_RunLineActiveBrush : m_RunLineInActiveBrush;
                        }

                        // Width and stroke style are chosen together: a dotted element uses the
                        // regular width and the dotted style, and a solid one uses the hit-aware
                        // width and the solid style.
                        renderTarget.DrawLine(elementFromInMetres, elementToInMetres, brushToUse, element.IsDotted ? lineWidth : actualLineWidthFioInteriorCircle, element.IsDotted ? m_RunLineStrokeStyleDotted : m_RunLineStrokeStyleSolid);
                    }
                    else if (element is Runline_CircleElement)
                    {
                        Runline_CircleElement circElement = element as Runline_CircleElement;
                        SharpDX.Vector2 circCentreInMetres = ModelMetresToLogicalPixels_NoYFlip(centrePointMetres + circElement.OffsetMetres);
                        // The radius is the metre radius times the current zoom, for example 10 m
                        // at 4 pixels per metre gives 40 pixels.
                        float circRadiusInPixels = (float)(circElement.RadiusMetres * m_PixelsPerMetre);
                        SharpDX.Direct2D1.SolidColorBrush brushToUse = null;

                        // The circle's brush rule matches the line rule: an active solid circle
                        // uses the active brush, and every other case uses the inactive brush.
                        if (element.IsActive)
                        {
                            brushToUse = element.IsDotted == true ? m_RunLineInActiveBrush : m_RunLineActiveBrush;
                        }
                        else
                        {
                            brushToUse = m_RunLineInActiveBrush;
                        }

                        // Only solid circles with UseFill are filled. An active circle is filled
                        // with the background brush, so it blanks whatever lies beneath it, while
                        // an inactive one is filled with the inactive brush. The outline is drawn
                        // afterwards on top.
                        if (circElement.UseFill && element.IsDotted == false)
                        {
                            renderTarget.FillEllipse(new SharpDX.Direct2D1.Ellipse(circCentreInMetres, circRadiusInPixels, circRadiusInPixels), element.IsActive ? m_BackgroundBrush : m_RunLineInActiveBrush);
                        }

                        renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circCentreInMetres, circRadiusInPixels, circRadiusInPixels), brushToUse, element.IsDotted ? lineWidth : actualLineWidthFioInteriorCircle, element.IsDotted ? m_RunLineStrokeStyleDotted : m_RunLineStrokeStyleSolid);
                    }
                }

                if (bShowRangeBearingCircle)
                {
                    // get line metrics
                    double range = 0;
                    double slantRange = 0;
                    double bearing = 0;

                    // Both points are given a Z of zero, so only the horizontal range is shown.
                    // Unlike RenderRangeBearing, nothing is written back to the template.
                    this.CalculateRangeBearing(new Point3D(centrePointMetres.X, centrePointMetres.Y, 0), new Point3D(outerPointMetres.X, outerPointMetres.Y, 0), out range, out slantRange, out bearing);

                    string unitsAsString = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);

                    // The range is converted to display units, but the bearing is shown as
                    // computed, to one decimal place.
                    range = ConvertInternalToDisplayValue(range);
                    string label = String.Format("{0:F2}{1}\r\n{2:F1}°", range, unitsAsString, bearing);

                    // now create the textblock part of the label to find its size (longwinded because we need a rect to know the size and also need clipping work to be performed)
                    SharpDX.RectangleF textRect;

                    using (SharpDX.DirectWrite.TextLayout textLayout = new SharpDX.DirectWrite.TextLayout(m_DirectWriteFactory, label, textFormatToUse, this.Width, this.Height))
                    {
                        textRect = new SharpDX.RectangleF(-textLayout.Metrics.Width / 2.0f, -textLayout.Metrics.Height / 2.0f, textLayout.Metrics.Width, textLayout.Metrics.Height);
                    }

                    // The arrowhead placement follows the same formula and clamp as in
                    // RenderRangeBearing. This line is not clipped before drawing.
                    float circleCentreAlongLinePercent = 0.55f + (float)((arrowSize + 4 + Math.Sqrt(textRect.Width * textRect.Width + textRect.Height * textRect.Height) / 2.0) / pixelDifferenceLength);
                    if (circleCentreAlongLinePercent > 1) circleCentreAlongLinePercent = 1.0f;

                    SharpDX.Vector2 pixelAlongLine = pixelStart + (pixelEnd - pixelStart) * circleCentreAlongLinePercent;

                    SharpDX.Vector2 unitVector = new SharpDX.Vector2(pixelDifference.X / pixelDifferenceLength, pixelDifference.Y / pixelDifferenceLength);
                    using (SharpDX.Direct2D1.Geometry arrow = CreateArrowHead(unitVector, pixelAlongLine, arrowSize, 50.0f))
                    {
                        renderTarget.FillGeometry(arrow, m_RangeBearingBrush);
                    }


                    // finally render the line
                    renderTarget.DrawLine(pixelStart, pixelEnd, m_RangeBearingBrush, lineWidth, m_RangeBearingStrokeStyle);

                    // get mid point of the line and rotate the label accordingly
                    Point2D midpoint = new Point2D(centrePointMetres.X + outerPointMetres.X, centrePointMetres.Y + outerPointMetres.Y);
                    // The label is anchored at the midpoint in model metres and uses the same
                    // flip-rotate-flip transform as the range-and-bearing label.
                    midpoint.X /= 2.0;
                    midpoint.Y /= 2.0;
                    SharpDX.Matrix3x2 rotateMatrix1 = CalculateRotationCorrectionMatrix(midpoint);
                    SharpDX.Matrix3x2 scaleMatrix2 = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, ClientRectangle.Height);
                    SharpDX.Matrix3x2 rotateMatrix = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f) * rotateMatrix1 * scaleMatrix2;

                    // actual y map also needs to be done at textblock level
                    renderTarget.SaveDrawingState(m_DrawingStateBlock);
                    renderTarget.Transform = rotateMatrix;

                    // need to inflate by 2 else Direct2D will draw the one single black pixel top left or right in the range and bearing box
                    textRect.Left -= 2.0f;
                    textRect.Top -= 2.0f;
                    textRect.Right += 2.0f;
                    textRect.Bottom += 2.0f;

                    // draw a black background
                    renderTarget.FillRectangle(textRect, m_BackgroundBrush);

                    renderTarget.TextAntialiasMode = SharpDX.Direct2D1.TextAntialiasMode.Cleartype;

                    // another inflate back to original
                    textRect.Left += 2.0f;
                    textRect.Top += 2.0f;
                    textRect.Right -= 2.0f;
                    textRect.Bottom -= 2.0f;

                    // render the range and bearing text inside the black background box
                    renderTarget.DrawText(label, textFormatToUse, textRect, m_RangeBearingBrush, DrawTextOptions.None, SharpDX.Direct2D1.MeasuringMode.Natural);

                    // This restores the transform and text antialias mode saved above, before the
                    // next template or overlay is drawn.
                    renderTarget.RestoreDrawingState(m_DrawingStateBlock);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws the template being dragged with its label and then the stored templates without
        /// labels.
        /// </summary>
        private void RenderRunLineTemplates(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;
                renderTarget.AntialiasMode = antialiasMode;

                // The dragged template is drawn only once both its centre and outer drag point
                // have UIDs other than -1.
                if (m_CurrentDraggedRunLineTemplate != null && m_CurrentDraggedRunLineTemplate.CentreUID != -1 && m_CurrentDraggedRunLineTemplate.OuterDragPointUID != -1)
                {
                    RenderRunLineTemplate(renderTarget, m_CurrentDraggedRunLineTemplate, true);
                }

                foreach (RunLineTemplate runLineTemplate in m_RunLineTemplates)
                {
                    // Templates with a missing centre object are skipped here before the call.
                    // RenderRunLineTemplate makes the same check itself.
                    ChartObject centreObject = GetChartObject(runLineTemplate.CentreUID);
                    if (centreObject == null)
                    {
                        continue;
                    }

                    RenderRunLineTemplate(renderTarget, runLineTemplate, false);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws one pulsed acoustic path between two metre positions. It picks a brush from the
        /// path state, then draws a curve or a straight segment depending on
        /// m_bShowCurvedAcousticPaths.
        /// </summary>
        private void RenderPulsedAcousticPath(SharpDX.Direct2D1.RenderTarget renderTarget, Point2D sourceMetres, Point2D destinationMetres, int percentAnimated, AcousticPathState state, float lineWidth, bool bShowArrow)
        {
            try
            {
                SharpDX.Vector2 pixelStart = ModelMetresToLogicalPixels_NoYFlip(sourceMetres);
                SharpDX.Vector2 pixelEnd = ModelMetresToLogicalPixels_NoYFlip(destinationMetres);

                SharpDX.Direct2D1.SolidColorBrush brush = null;
                // Each state maps to its own range-line brush. A value not listed falls back to
                // the transmit brush.
                switch (state)
                {
                    case AcousticPathState.Transmit: brush = m_RangeLineTxBrush; break;
                    case AcousticPathState.ReceiveRed: brush = m_RangeLineRxBadBrush; break;
                    case AcousticPathState.ReceiveAmber: brush = m_RangeLineRxSoSoBrush; break;
                    case AcousticPathState.ReceiveGreen: brush = m_RangeLineRxGoodBrush; break;
                    case AcousticPathState.ReceiveDeepSkyBlue: brush = m_RangeLineRxNotUsedBrush; break;
                    case AcousticPathState.Information: brush = m_RangeLineInformationBrush; break;
                    default: brush = m_RangeLineTxBrush; break;
                }

                if (m_bShowCurvedAcousticPaths)
                {
                    // The curved form ignores percentAnimated, so a pulsed path drawn curved is
                    // not drawn partially.
                    RenderBezierSegment(renderTarget, pixelStart, pixelEnd, 50.0f, brush, lineWidth, bShowArrow);
                }
                else
                {
                    // The straight form passes the animation percentage through to
                    // RenderLineSegment, along with the arrow flag.
                    RenderLineSegment(renderTarget, pixelStart, pixelEnd, percentAnimated, brush, lineWidth, bShowArrow);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws one static path with the same brush mapping and curve choice as a pulsed path.
        /// </summary>
        private void RenderStaticPath(SharpDX.Direct2D1.RenderTarget renderTarget, Point2D sourceMetres, Point2D destinationMetres, AcousticPathState state, float lineWidth, bool bShowArrow)
        {
            try
            {
                SharpDX.Vector2 pixelStart = ModelMetresToLogicalPixels_NoYFlip(sourceMetres);
                SharpDX.Vector2 pixelEnd = ModelMetresToLogicalPixels_NoYFlip(destinationMetres);

                SharpDX.Direct2D1.SolidColorBrush brush = null;
                switch (state)
                {
                    case AcousticPathState.Transmit: brush = m_RangeLineTxBrush; break;
                    case AcousticPathState.ReceiveRed: brush = m_RangeLineRxBadBrush; break;
                    case AcousticPathState.ReceiveAmber: brush = m_RangeLineRxSoSoBrush; break;
                    case AcousticPathState.ReceiveGreen: brush = m_RangeLineRxGoodBrush; break;
                    case AcousticPathState.ReceiveDeepSkyBlue: brush = m_RangeLineRxNotUsedBrush; break;
                    case AcousticPathState.Information: brush = m_RangeLineInformationBrush; break;
                    default: brush = m_RangeLineTxBrush; break;
                }

                if (m_bShowCurvedAcousticPaths)
                {
                    RenderBezierSegment(renderTarget, pixelStart, pixelEnd, 50.0f, brush, lineWidth, bShowArrow);
                }
                else
                {
                    // Where the pulsed version passes its animation percent, this passes a fixed
                    // 100, since a static path has no animation state.
                    RenderLineSegment(renderTarget, pixelStart, pixelEnd, 100, brush, lineWidth, bShowArrow);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws each pulsed path whose source and destination objects can both be found. Paths
        /// with a missing end are silently skipped and are not removed.
        /// </summary>
        private void RenderPulsedAcousticPaths(SharpDX.Direct2D1.RenderTarget renderTarget)
        {           
            try
            {
                foreach (PulsedAcousticPath ap in m_PulsedAcousticPaths)
                {
                    ChartObject sourceObject = GetChartObject(ap.SourceUID);
                    if (sourceObject != null)
                    {
                        ChartObject destObject = GetChartObject(ap.DestinationUID);
                        if (destObject != null)
                        {
                            // cool, we have a path to render
                            RenderPulsedAcousticPath(renderTarget, sourceObject.PrimaryPositionMetres, destObject.PrimaryPositionMetres, ap.PercentAnimated, ap.DisplayState, ap.LineWidth, ap.ShowArrow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws each static path whose two end objects both exist, in the same way as the pulsed
        /// paths but with no animation percentage.
        /// </summary>
        private void RenderStaticPaths(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                foreach (StaticPath ap in m_StaticPaths)
                {
                    ChartObject sourceObject = GetChartObject(ap.SourceUID);
                    if (sourceObject != null)
                    {
                        ChartObject destObject = GetChartObject(ap.DestinationUID);
                        if (destObject != null)
                        {
                            // cool, we have a path to render
                            RenderStaticPath(renderTarget, sourceObject.PrimaryPositionMetres, destObject.PrimaryPositionMetres, ap.DisplayState, ap.LineWidth, ap.ShowArrow);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Tests the circle's bounding square, not the circle itself, against the rectangle grown
        /// by 100 pixels on each side. A circle near a corner can count as visible even when its
        /// outline misses the view, so the test only ever errs towards drawing.
        /// </summary>
        private bool IsCircleCompletelyOutsideRect(System.Drawing.Rectangle rc, SharpDX.Vector2 circleCentre, float circleRadius)
        {
            // Rectangle is a value type, so inflating the parameter leaves the caller's
            // ClientRectangle unchanged. An 800x600 client at (0, 0) becomes (-100, -100) with a
            // size of 1000x800.
            rc.Inflate(100, 100);   // give it a bit of wiggle room so we get a smooth transition as circle enters or leaves screen
            // The int casts truncate toward zero. For a centre of (1200, 300) and a radius of 150,
            // the square spans x from 1050 to 1350, beyond the inflated right edge at 900, so the
            // method returns true.
            System.Drawing.Rectangle circleRect = new System.Drawing.Rectangle(new System.Drawing.Point((int)(circleCentre.X - circleRadius), (int)(circleCentre.Y - circleRadius)), new System.Drawing.Size(2 * (int)circleRadius, 2 * (int)circleRadius));
            if (rc.IntersectsWith(circleRect))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Draws an object's single watch circle if it is enabled and near the view. An untriggered
        /// circle is drawn as an outline only; any other status is filled and outlined with the
        /// alarm brush.
        /// </summary>
        private void RenderSingleWatchCircle(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject sourceObject)
        {
            try
            {
                if (sourceObject.SingleWatchCircleVisible)
                {
                    // The centre is taken through the pinned-object transform so the visibility
                    // test compares it with ClientRectangle in the same space.
                    SharpDX.Vector2 circleCentrePixels = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(sourceObject.PrimaryPositionMetres);
                    // The watch radius in metres becomes pixels at the current zoom, for example
                    // 25 m at 2 pixels per metre gives 50 pixels.
                    float circleRadiusInPixels = (float)(sourceObject.SingleWatchCircleRadiusMetres * m_PixelsPerMetre);
                    if (IsCircleCompletelyOutsideRect(ClientRectangle, circleCentrePixels, circleRadiusInPixels))
                    {
                        return;  // don't render circle that isn't visible
                    }

                    SharpDX.Vector2 actualCircleCentreInPixels = PinnedObjectTransformInverse(circleCentrePixels);    // back inverse transform after drawing actual circle centre
                    // Only NotTriggered counts as calm; every other WatchStatus value takes the
                    // alarm branch.
                    if (sourceObject.SingleWatchCircleStatus == WatchStatus.NotTriggered)
                    {
                        // circle not yet triggered
                        renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(actualCircleCentreInPixels, circleRadiusInPixels, circleRadiusInPixels), m_WatchCircleNotTriggeredBrush, 1.0f, m_WatchCircleStrokeStyle);
                    }
                    else
                    {
                        // circle triggered
                        SharpDX.Direct2D1.Ellipse ellipseToDraw = new SharpDX.Direct2D1.Ellipse(actualCircleCentreInPixels, circleRadiusInPixels, circleRadiusInPixels);
                        // The fill goes first and the outline second, so the edge stays visible on
                        // top of the fill.
                        renderTarget.FillEllipse(ellipseToDraw, m_WatchCircleAlarmBrush);
                        renderTarget.DrawEllipse(ellipseToDraw, m_WatchCircleAlarmBrush, 1.0f, m_WatchCircleStrokeStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws the single and double watch circles for every chart object. Each object's own
        /// flags decide whether anything appears.
        /// </summary>
        private void RenderWatchCircles(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;
                renderTarget.AntialiasMode = antialiasMode;

                foreach (var pair in m_ChartObjects)
                {
                    // The cast with as gives null for a value that is not a ChartObject.
                    ChartObject sourceObject = pair.Value as ChartObject;

                    RenderSingleWatchCircle(renderTarget, sourceObject);
                    RenderDoubleWatchCircle(renderTarget, sourceObject);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws animated rings only for objects with at least one depth alarm. Objects with an
        /// empty alarm list cost nothing here.
        /// </summary>
        private void RenderDepthAlarms(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;
                renderTarget.AntialiasMode = antialiasMode;

                foreach (var pair in m_ChartObjects)
                {
                    ChartObject co = pair.Value as ChartObject;
                    if (co.DepthAlarms.Count > 0)
                    {
                        RenderDepthAlarm(renderTarget, co);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws up to four concentric pulsing rings centred on the object. The rings are drawn at
        /// the origin under a transform that places them at the object's position.
        /// </summary>
        private void RenderDepthAlarm(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            try
            {
                SharpDX.Matrix3x2 rotateMatrix1 = CalculateRotationCorrectionMatrix(co.PrimaryPositionMetres);
                SharpDX.Matrix3x2 scaleMatrix2 = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, ClientRectangle.Height);
                // Unlike the label transform, there is no leading y-flip, since the rings are
                // symmetric about the origin.
                SharpDX.Matrix3x2 rotateMatrix = rotateMatrix1 * scaleMatrix2;
                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = rotateMatrix;

                // The rings are centred at the origin, so the transform alone decides where they
                // appear on screen.
                SharpDX.Vector2 circleCentreInMetres = new SharpDX.Vector2(0, 0);
                // For a non-negative index, the outer value cycles from 50 down to 11 as the index
                // advances and then jumps back. For an index of 45, 45 % 40 = 5 gives 45, then 40,
                // 35 and 30. Each value is passed as both radii of its ellipse.
                float outerMeDiameter = 50 - m_DepthAlarmAnimationIndex % 40;
                float middleMeDiameter = outerMeDiameter - 5;
                float innerMeDiameter = middleMeDiameter - 5;
                float innermostMeDiameter = innerMeDiameter - 5;

                renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circleCentreInMetres, outerMeDiameter, outerMeDiameter), m_RangeLineRxBadBrush, 2.0f);
                // The outer ring is always drawn. The inner rings appear only while larger than
                // GridFontHeight; with a height of 12 and an outer value of 25, the 20 and 15
                // rings are drawn and the 10 ring is not.
                if (middleMeDiameter > GridFontHeight)
                {
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circleCentreInMetres, middleMeDiameter, middleMeDiameter), m_RangeLineRxBadBrush, 2.0f);
                }
                if (innerMeDiameter > GridFontHeight)
                {
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circleCentreInMetres, innerMeDiameter, innerMeDiameter), m_RangeLineRxBadBrush, 2.0f);
                }
                if (innermostMeDiameter > GridFontHeight)
                {
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circleCentreInMetres, innermostMeDiameter, innermostMeDiameter), m_RangeLineRxBadBrush, 2.0f);
                }

                // Restoring here keeps the ring transform from leaking into the next object's
                // alarm or later overlays.
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws one object's error ellipse in outline. The ellipse is rotated about its own centre
        /// by the negated ErrorEllipseTheta, then placed at the object's position by the correction
        /// and y-flip matrices.
        /// </summary>
        private void RenderErrorEllipse(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            try
            {
                SharpDX.Matrix3x2 rotateMatrix1 = CalculateRotationCorrectionMatrix(co.PrimaryPositionMetres);
                SharpDX.Matrix3x2 scaleMatrix2 = new SharpDX.Matrix3x2(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, ClientRectangle.Height);
                // Because the rotation is leftmost, it is applied before the placement, so the
                // ellipse turns about its own centre rather than about the view origin.
                SharpDX.Matrix3x2 rotateMatrix = Matrix3x2RotationDegrees((float)(-co.ErrorEllipseTheta)) * rotateMatrix1 * scaleMatrix2;
                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = rotateMatrix;

                SharpDX.Vector2 circleCentreInMetres = new SharpDX.Vector2(0, 0);
                // Each axis is the scale factor times the metre value times the zoom. A factor of
                // 2, a minor value of 1.5 m and 10 pixels per metre give 30 pixels.
                float minorDiameter = (float)(m_ErrorEllipseScaleFactor * co.ErrorEllipseMinorMetres * m_PixelsPerMetre);
                float majorDiameter = (float)(m_ErrorEllipseScaleFactor * co.ErrorEllipseMajorMetres * m_PixelsPerMetre);
                // The minor value becomes the x radius and the major value the y radius, before
                // the rotation is applied.
                renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(circleCentreInMetres, minorDiameter, majorDiameter), m_ErrorEllipseBrush, 1.0f);
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Draws an error ellipse for every chart object, with no visibility or enable check at
        /// this level.
        /// </summary>
        private void RenderErrorEllipses(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                SharpDX.Direct2D1.AntialiasMode antialiasMode = m_bHighQualityRendering ? SharpDX.Direct2D1.AntialiasMode.PerPrimitive : SharpDX.Direct2D1.AntialiasMode.Aliased;
                renderTarget.AntialiasMode = antialiasMode;

                foreach (var pair in m_ChartObjects)
                {
                    ChartObject co = pair.Value as ChartObject;
                    RenderErrorEllipse(renderTarget, co);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
