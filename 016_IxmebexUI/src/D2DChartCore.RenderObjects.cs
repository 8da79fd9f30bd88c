/*
 * Draws single chart elements onto a Direct2D render target for the chart control: a backdrop
 * geometry, straight and curved path segments with optional arrowheads, fading position histories,
 * each object's type symbol, its scaled outline shape and its text labels. Positions held in
 * metres become pixels in one of two ways: translate-then-scale matrices, or a rotation correction
 * matrix combined with a Y flip about the client height so that model Y grows upward on screen.
 * Each drawing method catches and logs its own exceptions, so one bad element does not abort the
 * rest of the frame. The methods that set a transform end by restoring the render target state
 * from m_DrawingStateBlock, and RenderHistory puts back the brush alpha it changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Media;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DXGI;
using SharpDX.Mathematics.Interop;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        #region Methods

        /// <summary>
        /// Builds a matrix that places a symbol drawn around (0,0) at positionPixels. When an
        /// object is pinned, the matrix also rotates the chart back about that object and moves the
        /// object onto the pan point, or onto the centre when panning is off. Matrix3x2 products
        /// apply left to right, so the steps run: move to positionPixels, subtract the pinned
        /// position, reverse-rotate, add the pinned position back, then shift by (pan − pinned).
        /// Example: if positionPixels equals the pinned position, the reverse rotation acts on
        /// (0,0) and the result sends the origin straight to the pan point.
        /// </summary>
        private Matrix3x2 CalculateGridRotationCorrectionMatrix(Vector2 positionPixels)
        {
            // Stays identity if an exception is thrown before the final assignment, so the caller
            // still gets a usable matrix.
            Matrix3x2 result = Matrix3x2.Identity;

            try
            {
                Matrix3x2 rotateTo_ObjectXY_Origin_SystemXY = Matrix3x2.Translation(positionPixels.X, positionPixels.Y);

                // The centre of rotation is the pinned chart object; if nothing is pinned then only the translation applies.
                ChartObject pinned = GetPinnedChartObject();
                if (pinned != null)
                {
                    // Rotation at pinned object
                    Vector2 pinnedObjectPositionPixels = ModelMetresToLogicalPixels_NoYFlip(pinned.PrimaryPositionMetres);

                    // Moves the pinned object to the origin so the following rotation turns about
                    // it and not about the client origin.
                    Matrix3x2 rotateObjectXYOrigin_To_PinnedObjectXYOrigin = Matrix3x2.Translation(-pinnedObjectPositionPixels.X, -pinnedObjectPositionPixels.Y);
                    Matrix3x2 reverseRotationOfEntireChart = CalculateChartNegativeRotationMatrix();
                    Matrix3x2 rotateCalculatedPositionPixels_To_PinningPixels = Matrix3x2.Translation(pinnedObjectPositionPixels.X, pinnedObjectPositionPixels.Y);

                    // Finished with the pinned object's position pixel coordinates: Now correct to the actual pan or chart centre point
                    Vector2 movePinnedPositionPixels_To_PanPoint;
                    // Adds the pan or centre offset after the pinned position has been re-added,
                    // so the net shift is target − pinned. Example: pinned (100,100) and pan
                    // (200,150) give a shift of (100,50), which lands the pinned object exactly on
                    // the pan point.
                    if (m_bAllowPanning)
                        movePinnedPositionPixels_To_PanPoint = m_PanPositionPixels - pinnedObjectPositionPixels;
                    else
                        movePinnedPositionPixels_To_PanPoint = m_CentrePositionPixels - pinnedObjectPositionPixels;
                    Matrix3x2 movePanPointPixels_To_PinnedPositionPixel = Matrix3x2.Translation(movePinnedPositionPixels_To_PanPoint.X, movePinnedPositionPixels_To_PanPoint.Y);

                    // The rotation transformation = translation to pinned object + reverse rotation + translation to pan/centre position
                    result = rotateTo_ObjectXY_Origin_SystemXY * rotateObjectXYOrigin_To_PinnedObjectXYOrigin * reverseRotationOfEntireChart * rotateCalculatedPositionPixels_To_PinningPixels * movePanPointPixels_To_PinnedPositionPixel;
                }
                else
                    result = rotateTo_ObjectXY_Origin_SystemXY;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return result;
        }

        private void RenderLineSegment(SharpDX.Direct2D1.RenderTarget renderTarget, Vector2 sourcePixels, Vector2 destinationPixels, int percentAnimated, SharpDX.Direct2D1.SolidColorBrush brush, float lineWidth, bool bShowArrow)
        {
            // Draws a straight segment from source towards destination, shortened when animation
            // is on, and can put an arrowhead at the midpoint of the part that is drawn.
            try
            {
                // Arrow path; i.e. acoustic path
                Vector2 difference = destinationPixels - sourcePixels;
                // Normalises the full source-to-destination vector. Its length alone is used only
                // to orient the arrowhead, so the animated shortening does not change the arrow's
                // direction.
                Vector2 differenceUnitVector = difference / (float)Math.Sqrt(difference.X * difference.X + difference.Y * difference.Y);
                Vector2 animatedDestinationPixels = destinationPixels;

                if (m_bShowAnimatedAcousticPaths)
                {
                    // Animation of the out-path. NB. long-baseline outpath percentage can be >100% originally, but cap it at 100% here.
                    if (percentAnimated > 100)
                        percentAnimated = 100;
                    // Interpolates linearly along the segment. Example: source (0,0), destination
                    // (100,40) and 25 % give an end point of (25,10).
                    animatedDestinationPixels = sourcePixels + (destinationPixels - sourcePixels) * (float)percentAnimated / 100;
                }
                renderTarget.DrawLine(sourcePixels, animatedDestinationPixels, brush, lineWidth);

                if (bShowArrow)
                {
                    // Draw the arrowhead on the half-way point of the drawn line.
                    Vector2 halfwaypointPixels = sourcePixels + (animatedDestinationPixels - sourcePixels) * 0.5f;
                    // The arrowhead sits halfway along the drawn portion, so during animation it
                    // moves with the growing line. The geometry is disposed as soon as it has been
                    // filled.
                    using (Geometry arrowHead = CreateArrowHead(differenceUnitVector, halfwaypointPixels, 14, 50))
                        renderTarget.FillGeometry(arrowHead, brush);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Draws a cubic Bézier from source to destination that bows sideways by
        /// deviationFromLinePixels. The optional arrowhead is placed on the curve's exact midpoint.
        /// </summary>
        private void RenderBezierSegment(SharpDX.Direct2D1.RenderTarget renderTarget, Vector2 sourcePixels, Vector2 destinationPixels, float deviationFromLinePixels, SharpDX.Direct2D1.SolidColorBrush brush, float lineWidth, bool bShowArrow)
        {
            try
            {
                // Line
                var difference = destinationPixels - sourcePixels;
                var differenceUnitVector = difference / (float)Math.Sqrt(difference.X * difference.X + difference.Y * difference.Y);

                // Rotates the unit direction by 90° to get the sideways offset direction; the sign
                // of deviationFromLinePixels picks which side the curve bows to.
                var offsetVectorUnitRepresentation = new Vector2(-differenceUnitVector.Y, differenceUnitVector.X);

                var oneThirdPoint = sourcePixels + (1 * difference / 3);
                var twoThirdsPoint = sourcePixels + (2 * difference / 3);

                // Both control points sit at the third points of the chord, pushed out by the same
                // amount. Example: source (0,0), destination (90,0), deviation 10 give control
                // points (30,10) and (60,10).
                var controlPoint1Pixels = oneThirdPoint + (deviationFromLinePixels * offsetVectorUnitRepresentation);
                var controlPoint2Pixels = twoThirdsPoint + (deviationFromLinePixels * offsetVectorUnitRepresentation);

                // Bezier drawing
                using (Geometry segmentBezier = CreateBezierSegment(sourcePixels, controlPoint1Pixels, controlPoint2Pixels, destinationPixels))
                    renderTarget.DrawGeometry(segmentBezier, brush, lineWidth);

                if (bShowArrow)
                {
                    // These averages work out to (P0 + 3·C1 + 3·C2 + P3)/8, the Bézier point at t
                    // = 0.5. In the example above that is (45,7.5).
                    var startupHalfPoint = (oneThirdPoint + controlPoint1Pixels) / 2;
                    var endsideHalfPoint = (twoThirdsPoint + controlPoint2Pixels) / 2;
                    var controlHalfPoint = (controlPoint1Pixels + controlPoint2Pixels) / 2;
                    var startupHalfToControlHalfPoint = (startupHalfPoint + controlHalfPoint) / 2;
                    var endsideHalfToControlHalfPoint = (endsideHalfPoint + controlHalfPoint) / 2;
                    var middleHalfPoint = (startupHalfToControlHalfPoint + endsideHalfToControlHalfPoint) / 2;

                    // Because both control points are offset equally, the curve's tangent at t =
                    // 0.5 runs parallel to the chord, so the chord's unit vector orients the
                    // arrowhead correctly.
                    using (Geometry arrowHead = CreateArrowHead(differenceUnitVector, middleHalfPoint, 14, 50))
                        renderTarget.FillGeometry(arrowHead, brush);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void RenderBackdrop(SharpDX.Direct2D1.RenderTarget renderTarget)
        {
            try
            {
                // Draws only when a renderer and a geometry exist and the geometry's bounds have
                // non-negligible width and height. Otherwise the backdrop is skipped silently.
                if ((m_DxfRender != null) && (m_BackdropGeometry != null) && (Math.Abs(m_BackdropGeometryBoundsMetres.Width) > 0.0000000001) && (Math.Abs(m_BackdropGeometryBoundsMetres.Height) > 0.0000000001))
                {
                    // Applies all offsets in metres before scaling, so they scale with the zoom.
                    // The user offset and the geometry's own offset are added; the client origin
                    // and the global offset are subtracted.
                    Matrix3x2 translate = Matrix3x2.Translation((float)(m_UserDefinedBackdropOffsetMetres.X - m_ClientOriginRelMetres.X - m_GlobalOffsetMetres.X + m_BackdropGeometryOffset.X), (float)(m_UserDefinedBackdropOffsetMetres.Y - m_ClientOriginRelMetres.Y - m_GlobalOffsetMetres.Y + m_BackdropGeometryOffset.Y));
                    Matrix3x2 zoom = Matrix3x2.Scaling(m_PixelsPerMetre, m_PixelsPerMetre);
                    // Translation first, then zoom. Example: a net offset of (5,−3) m at 2 pixels
                    // per metre sends the geometry's (0,0) to (10,−6) pixels. No Y flip is applied
                    // here.
                    Matrix3x2 transform = translate * zoom;
                    // The transformed geometry is a temporary wrapper and is disposed after each
                    // render.
                    using (TransformedGeometry transformedBackdrop = new TransformedGeometry(m_D2DFactory, m_BackdropGeometry, transform))
                    {
                        AntialiasMode antialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                        m_DxfRender.Render(m_D2DFactory, renderTarget, transformedBackdrop, m_BackdropGeometryBrush, m_BackdropGeometryLineWidth, antialiasMode);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // The semi-transparent history
        private void RenderHistory(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            // Only the four moving object types keep a drawable history. Each of them has three
            // state slots, and slot 1 is drawn only when raw acoustic positions are enabled.
            try
            {
                if (co.ObjectType == ObjectType.SurfaceVehicle || co.ObjectType == ObjectType.SubseaVehicle || co.ObjectType == ObjectType.MobileBeacon || co.ObjectType == ObjectType.CalibratingBeacon)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (i != 1 || m_bShowRawAcousticPositions)
                        {
                            AdditionalType at = (AdditionalType)i;
                            // The slot index doubles as the AdditionalType value, so State is
                            // expected to be ordered the same way as that enum.
                            ChartObjectState objectState = co.State[i];

                            // Start off with full alpha on oldest point...
                            float alphaValue = 1.0f;
                            // Alpha falls linearly by 1/Length per point. Example: with Length 4,
                            // the points are drawn at alphas 1, 0.75, 0.5 and 0.25. When Length is
                            // 0, the factor stays at 1.
                            float reductionFactor = 1.0f;
                            if (objectState.Length > 0)
                                reductionFactor = 1.0f / objectState.Length;

                            renderTarget.AntialiasMode = (m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased);
                            Vector2 lastPixelPoint = new Vector2(0, 0);
                            // Prevents the joined-lines style from drawing a line from the (0,0)
                            // placeholder to the first point.
                            bool bIgnoreFirstPoint = true;

                            // Fade the coloured history points
                            for (int j = 0; j < objectState.History.Count; j++)
                            {
                                Point2D hp = new Point2D(objectState.History[j].X, objectState.History[j].Y);
                                // Multiply the brush alpha value below full opacity
                                Color4 brushColour = (Color4)objectState.FillBrush.Color;
                                brushColour.Alpha = alphaValue;
                                objectState.FillBrush.Color = brushColour;

                                Vector2 outPoint = ModelMetresToLogicalPixels_NoYFlip(hp);
                                int multiplier = 4;
                                // The first entry of each slot is emphasised: its marker size
                                // doubles to 8 and it gets an outline circle of radius 8.
                                if (j == 0)
                                {
                                    // The first primary point is skipped; the first A or B point gets an ellipse around it
                                    if (at == 0)
                                        continue;
                                    multiplier = multiplier + 4;
                                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(outPoint, multiplier, multiplier), objectState.FillBrush, 1f);
                                }

                                switch (objectState.RenderStyle)
                                {
                                    case HistoryStyle.Circle:
                                        // The radius is integer half of multiplier: 2 pixels
                                        // normally, 4 for an emphasised first point.
                                        renderTarget.FillEllipse(new SharpDX.Direct2D1.Ellipse(outPoint, multiplier / 2, multiplier / 2), objectState.FillBrush);
                                        break;
                                    case HistoryStyle.Plus:
                                        renderTarget.DrawLine(outPoint + new Vector2(-multiplier, 0), outPoint + new Vector2(multiplier, 0), objectState.FillBrush, 1f);
                                        renderTarget.DrawLine(outPoint + new Vector2(0, -multiplier), outPoint + new Vector2(0, multiplier), objectState.FillBrush, 1f);
                                        break;
                                    case HistoryStyle.Cross: // presently used for Raw acoustic position
                                        renderTarget.DrawLine(outPoint + new Vector2(-multiplier, -multiplier), outPoint + new Vector2(multiplier, multiplier), objectState.FillBrush, 1f);
                                        renderTarget.DrawLine(outPoint + new Vector2(multiplier, -multiplier), outPoint + new Vector2(-multiplier, multiplier), objectState.FillBrush, 1f);
                                        break;
                                    case HistoryStyle.Square:
                                        // The square is centred on the point with a side of twice
                                        // multiplier.
                                        renderTarget.FillRectangle(new SharpDX.RectangleF(outPoint.X - multiplier, outPoint.Y - multiplier, 2 * multiplier, 2 * multiplier), objectState.FillBrush);
                                        break;
                                    case HistoryStyle.JoinedLines:
                                        // Connects each point to the previous one, so N points
                                        // give N−1 lines.
                                        if (bIgnoreFirstPoint)
                                            bIgnoreFirstPoint = false;
                                        else
                                            renderTarget.DrawLine(outPoint, lastPixelPoint, objectState.FillBrush, 1f);
                                        lastPixelPoint = outPoint;
                                        break;
                                }

                                // ...and blended down to minimum alpha on newest point
                                alphaValue = alphaValue - reductionFactor;
                            }

                            // Restore alpha to full
                            Color4 brushColour2 = (Color4)objectState.FillBrush.Color;
                            brushColour2.Alpha = 1.0f;
                            objectState.FillBrush.Color = brushColour2;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Render the symbol that identifies the object type (within the circle of radius default or overridden as needed)
        private void RenderMainPoint(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            // Draws the object's type symbol around its primary position, then adds the beacon
            // icon, the selection ring and the pin marker where they apply. Everything is drawn in
            // local pixel coordinates centred on the object.
            bool isPinnedObject = (GetPinnedChartObject() == co);
            bool isSelected = co.IsHit;
            bool isRejected = co.IsRejected;
            ObjectType objectType = co.ObjectType;
            Point2D hp = co.GetAdditionalPositionMetres(AdditionalType.Primary); // only the 1st set of coordinates will be used for objects that may have [also] an A and B set of coordinates
            SolidColorBrush fillBrush = co.GetAdditionalFillBrush(AdditionalType.Primary);
            // Rejected fix points are drawn with the A fill brush instead of the normal or
            // highlight brush.
            SolidColorBrush rejectedBrush = co.GetAdditionalFillBrush(AdditionalType.A);
            AdditionalType at = AdditionalType.Primary;

            try
            {
                var positionCorrectionMatrix = CalculateRotationCorrectionMatrix(hp);

                // Flips Y and shifts by the client height, so model Y increases upward on screen.
                // It is applied after the position correction.
                var flipMatrix = new Matrix3x2(1, 0, 0, -1, 0, ClientRectangle.Height);
                var finalMatrix = positionCorrectionMatrix * flipMatrix;

                // Replaces the render target's transform; it is reset by the RestoreDrawingState
                // call at the end.
                renderTarget.Transform = finalMatrix;

                var width = 8f;
                var highlightOrFillBrush = isSelected ? m_HighlightBrush : fillBrush;

                switch (objectType)
                {
                    case ObjectType.SurfaceVehicle:
                    case ObjectType.SubseaVehicle:
                        // at is fixed to Primary above, so for vehicles this branch draws an outer
                        // ring of radius 10, an inner ring of radius 6 and a cross of ±6.
                        if (at == AdditionalType.Primary)
                        {
                            renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                            width += 2;
                            var ellipseA = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), width, width);
                            renderTarget.DrawEllipse(ellipseA, highlightOrFillBrush, 2);
                            width -= 4;
                            var ellipseB = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), width, width);
                            renderTarget.DrawEllipse(ellipseB, highlightOrFillBrush, 2);

                            renderTarget.AntialiasMode = AntialiasMode.Aliased;
                            var lineA = new Vector2(-width, 0);
                            var lineB = new Vector2(width, 0);
                            renderTarget.DrawLine(lineA, lineB, highlightOrFillBrush, 1);
                            var lineC = new Vector2(0, -width);
                            var lineD = new Vector2(0, width);
                            renderTarget.DrawLine(lineC, lineD, highlightOrFillBrush, 1);

                        }
                        else if (at == AdditionalType.A)
                        {
                            renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                            var ellipse = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), width, width);
                            renderTarget.DrawEllipse(ellipse, highlightOrFillBrush, 2);
                        }
                        else if (at == AdditionalType.B)
                        {
                            renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                            var ellipse = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), width, width);
                            renderTarget.DrawEllipse(ellipse, highlightOrFillBrush, 2);

                            renderTarget.AntialiasMode = AntialiasMode.Aliased;
                            var lineA = new Vector2(-width, -width);
                            var lineB = new Vector2(width, width);
                            renderTarget.DrawLine(lineA, lineB, highlightOrFillBrush, 1);
                            var lineC = new Vector2(width, -width);
                            var lineD = new Vector2(-width, width);
                            renderTarget.DrawLine(lineC, lineD, highlightOrFillBrush, 1);
                        }
                        break;
                    case ObjectType.MobileBeacon:
                        renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                        renderTarget.FillGeometry(m_MobileBeaconGeometry, highlightOrFillBrush);
                        break;
                    case ObjectType.ArrayBeacon:
                        renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                        renderTarget.FillGeometry(m_ReferenceBeaconGeometry, highlightOrFillBrush);
                        break;
                    case ObjectType.CalibratingBeacon:
                        renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                        // Draws the current frame of the calibrating-beacon animation, selected by
                        // m_CalibrateBeaconAnimationIndex, and only when both flags allow it.
                        // Otherwise only the beacon icon below is drawn.
                        if (m_bShowCalibratingBeaconAnimation && m_bAnimatableBeaconExists)
                            renderTarget.FillGeometry(m_CalibratingBeaconGeometries[m_CalibrateBeaconAnimationIndex], highlightOrFillBrush);
                        break;
                    case ObjectType.WayPoint:
                        renderTarget.AntialiasMode = AntialiasMode.Aliased;
                        renderTarget.DrawLine(new Vector2(-width, 0), new Vector2(width, 0), highlightOrFillBrush, 3);
                        renderTarget.DrawLine(new Vector2(0, -width), new Vector2(0, width), highlightOrFillBrush, 3);
                        break;
                    case ObjectType.FixPoint:
                        renderTarget.AntialiasMode = AntialiasMode.Aliased;
                        renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), 1, 1), isRejected ? rejectedBrush : highlightOrFillBrush, 1);
                        break;
                    case ObjectType.VehicleReferencePoint:
                        renderTarget.AntialiasMode = AntialiasMode.PerPrimitive;
                        // Shortens each diagonal by √2 so its ends lie on the circle of radius 8
                        // drawn next.
                        var diag = (float)(width / Math.Sqrt(2.0));
                        var lineE = new Vector2(-diag, -diag);
                        var lineF = new Vector2(diag, diag);
                        renderTarget.DrawLine(lineE, lineF, highlightOrFillBrush, 2);
                        var lineG = new Vector2(diag, -diag);
                        var lineH = new Vector2(-diag, diag);
                        renderTarget.DrawLine(lineG, lineH, highlightOrFillBrush, 2);
                        var ellipseD = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), width, width);
                        renderTarget.DrawEllipse(ellipseD, highlightOrFillBrush, 2);
                        break;
                }

                switch (objectType)
                {
                    case ObjectType.MobileBeacon:
                    case ObjectType.CalibratingBeacon:
                    case ObjectType.ArrayBeacon:
                        // Offsets the beacon icon sideways by the grid font height. The rectangles
                        // below build it from bottom to top: a 7×3 cap, a 9×22 body, a 7×2 cap and
                        // two single-pixel corner marks on the body.
                        Vector2 textLocationPixels = new Vector2(GridFontHeight, -7); // next to the beacon geometry
                        renderTarget.AntialiasMode = AntialiasMode.Aliased;
                        renderTarget.FillRectangle(new SharpDX.RectangleF(textLocationPixels.X + 1, textLocationPixels.Y - 3, 7, 3), m_BeaconTopBottomBrush);
                        renderTarget.FillRectangle(new SharpDX.RectangleF(textLocationPixels.X, textLocationPixels.Y - 3 - 22, 9, 22), m_BeaconBodyBrush);
                        renderTarget.FillRectangle(new SharpDX.RectangleF(textLocationPixels.X + 1, textLocationPixels.Y - 3 - 22 - 2, 7, 2), m_BeaconTopBottomBrush);
                        renderTarget.FillRectangle(new SharpDX.RectangleF(textLocationPixels.X, textLocationPixels.Y - 3 - 22, 1, 1), m_BeaconTopBottomBrush);
                        renderTarget.FillRectangle(new SharpDX.RectangleF(textLocationPixels.X + 9 - 1, textLocationPixels.Y - 3 - 22, 1, 1), m_BeaconTopBottomBrush);
                        break;
                }

                // Draws a radius-12 ring in the pin brush around a selected object.
                if (isSelected) // only applies when user composes a pick from the HMI
                {
                    renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                    var circleRadius = 12;
                    var circle = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), circleRadius, circleRadius);
                    renderTarget.DrawEllipse(circle, m_PinBrush, 2);
                }

                // The pin marker is the same radius-12 ring with four ticks along the axes, each
                // running from 8 to 24 pixels out.
                if (isPinnedObject && ((int)at == 0) && m_bShowPinSymbol)
                {
                    renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                    var circleRadius = 12;
                    var lineStart = 24;
                    var lineEnd = 8;
                    var circle = new SharpDX.Direct2D1.Ellipse(new Vector2(0, 0), circleRadius, circleRadius);
                    renderTarget.DrawEllipse(circle, m_PinBrush, 2);
                    var lineA = new Vector2(-lineStart, 0);
                    var lineB = new Vector2(-lineEnd, 0);
                    var lineC = new Vector2(lineEnd, 0);
                    var lineD = new Vector2(lineStart, 0);
                    var lineE = new Vector2(0, -lineStart);
                    var lineF = new Vector2(0, -lineEnd);
                    var lineG = new Vector2(0, lineEnd);
                    var lineH = new Vector2(0, lineStart);
                    renderTarget.DrawLine(lineA, lineB, m_PinBrush, 2);
                    renderTarget.DrawLine(lineC, lineD, m_PinBrush, 2);
                    renderTarget.DrawLine(lineE, lineF, m_PinBrush, 2);
                    renderTarget.DrawLine(lineG, lineH, m_PinBrush, 2);
                }

                // Resets the transform and modes to whatever was last saved into
                // m_DrawingStateBlock, so later drawing is not left under this object's transform.
                // This step is skipped when an exception is thrown.
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void RenderScalableShape(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            try
            {
                // Draws the object's outline shape scaled to real-world size in metres, so unlike
                // the symbols it grows and shrinks with the zoom.
                if (co.ScalableShapeVisible && (co.ScalableShape != null))
                {
                    // Works relative to the global offset, the same way the backdrop is
                    // positioned.
                    Point2D iPosition = co.PrimaryPositionMetres - m_GlobalOffsetMetres;

                    // Rotate to move from landscape to portrait orientation...
                    var rotateToPortraitOrientation = Matrix3x2.Identity;
                    // Rotates by 360 − heading degrees only when the heading is valid; otherwise
                    // the shape keeps its defined orientation.
                    if (co.PrimaryHeadingValid)
                        rotateToPortraitOrientation = Matrix3x2RotationDegrees(360.0f - (float)co.PrimaryHeading);

                    // Scale the contained geometry from its own bounding range to the required size in metres

                    // (a) original shape's size in metres
                    SizeD permObjSizeMetres = co.ScalableShapeRequiredSizeMetres;
                    SharpDX.RectangleF shapeDefinedRange = co.ScalableShapeBounds;
                    // Maps the shape's own coordinate range onto the required size. Example:
                    // bounds of 200×100 and a required size of 20×10 m give scale factors of 0.1
                    // and 0.1.
                    float scaleFactorX = (float)(permObjSizeMetres.Width / shapeDefinedRange.Width);
                    float scaleFactorY = (float)(permObjSizeMetres.Height / shapeDefinedRange.Height);
                    var scalingMatrix = Matrix3x2.Scaling(scaleFactorX, scaleFactorY);

                    // (c) position and orient
                    var translateToObjectCentre = Matrix3x2.Translation(-m_ClientOriginRelMetres.X + (float)iPosition.X, -m_ClientOriginRelMetres.Y + (float)iPosition.Y);

                    // shift perm obj relative to object: This correction matrix has to come between scaling and positioning
                    var translateScalableShapeRelativeToItsObject = Matrix3x2.Translation((float)-co.CrpToCentreMetres.X, (float)-co.CrpToCentreMetres.Y);
                    var zoomToPixels = Matrix3x2.Scaling(m_PixelsPerMetre, m_PixelsPerMetre);

                    // Order matters: scale, shift by the CRP-to-centre offset, rotate by heading,
                    // move to the object, then zoom. Because the shift comes before the rotation,
                    // the offset turns with the heading.
                    var transform = scalingMatrix * translateScalableShapeRelativeToItsObject * rotateToPortraitOrientation * translateToObjectCentre * zoomToPixels;
                    using (TransformedGeometry transformedScalableShape = new TransformedGeometry(m_D2DFactory, co.ScalableShape, transform))
                    {
                        AntialiasMode antialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;
                        // A hit object is drawn with the highlight brush at width 3 instead of its
                        // line brush at width 1.
                        m_DxfRender.Render(m_D2DFactory, renderTarget, transformedScalableShape, (co.IsHit ? m_HighlightBrush : co.LineBrush), (co.IsHit ? 3.0f : 1.0f), antialiasMode);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Text labels, including the watch circle labels
        private void RenderNonScalableEntities(SharpDX.Direct2D1.RenderTarget renderTarget, ChartObject co)
        {
            // Returns without drawing for a null or invisible object, and for waypoints, fix
            // points and vehicle reference points whose display flag is off.
            if (co == null)
                return;

            if (co.ObjectType == ObjectType.Invisible)
                return;

            if (co.ObjectType == ObjectType.WayPoint && m_bShowWayPoints == false)
                return;
            if (co.ObjectType == ObjectType.FixPoint && m_bShowFixPoints == false)
                return;
            if (co.ObjectType == ObjectType.VehicleReferencePoint && m_bShowVehicleReferencePoints == false)
                return;

            try
            {
                var positionCorrectionMatrix = CalculateRotationCorrectionMatrix(co.PrimaryPositionMetres);
                var flipAndTranslateMatrix = positionCorrectionMatrix * new Matrix3x2(1, 0, 0, -1, 0, ClientRectangle.Height);
                // The extra Y reflection placed first cancels the later flip for local offsets, so
                // text is not drawn upside down. The object's origin is unchanged by it, so the
                // label is still anchored where the corrected, flipped position puts it.
                var releaseTransform = new Matrix3x2(1, 0, 0, -1, 0, 0) * flipAndTranslateMatrix;

                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = releaseTransform;

                // Places the label 14 pixels right of and 17 above the object's point. The control
                // size is used as the layout box so text is not clipped.
                SharpDX.RectangleF textPositionRect = new SharpDX.RectangleF(14, -17, Width, Height);
                renderTarget.TextAntialiasMode = TextAntialiasMode.Cleartype;

                bool hasName = false;
                // Beacons, waypoints and vehicle reference points are labelled only when their
                // label flag is set; every other type that reaches this point is always labelled.
                switch (co.ObjectType)
                {
                    case ObjectType.MobileBeacon:
                    case ObjectType.CalibratingBeacon:
                    case ObjectType.ArrayBeacon:
                        if (m_bShowBeaconLabels)
                            hasName = true;
                        break;
                    case ObjectType.WayPoint:
                        if (m_bShowWayPointLabels)
                            hasName = true;
                        break;
                    case ObjectType.VehicleReferencePoint:
                        if (m_bShowVehicleReferencePointLabels)
                        {
                            textPositionRect = new SharpDX.RectangleF(-32, -28, Width, Height); // move +y below the watch-circles labels for this point type
                            hasName = true;
                        }
                        break;
                    default:
                        hasName = true;
                        break;
                }

                if (hasName)
                {
                    // Text label
                    renderTarget.DrawText(co.Name, m_ObjectTextFormat, textPositionRect, m_ObjectTextBrush);

                    // Watch-circle labels are drawn only together with the object's name.
                    if (m_bShowWatchCircles)
                    {
                        // 1 DIP == 1 Pixel at 96 DPI: No conversion to points or twips or any other units is required here; this is onscreen not print support.

                        if (co.SingleWatchCircleVisible && (co.SingleWatchCircleLabel != null))
                        {
                            // Puts the label just outside the circle's right edge. Example: a
                            // radius of 50 m at 2 pixels per unit gives x = 103.
                            textPositionRect = new SharpDX.RectangleF((float)(co.SingleWatchCircleRadiusMetres * PixelsPerUnit) + 3, 0, Width, Height);
                            renderTarget.DrawText(co.SingleWatchCircleLabel, m_ObjectTextFormat, textPositionRect, m_ObjectTextBrush);
                        }

                        if (co.DoubleWatchCircleVisible)
                        {
                            if (co.DoubleWatchCircleLabel1 != null)
                            {
                                textPositionRect = new SharpDX.RectangleF((float)(co.DoubleWatchCircleRadius1Metres * PixelsPerUnit) + 3, 0, Width, Height);
                                renderTarget.DrawText(co.DoubleWatchCircleLabel1, m_ObjectTextFormat, textPositionRect, m_ObjectTextBrush);
                            }

                            if (co.DoubleWatchCircleLabel2 != null)
                            {
                                textPositionRect = new SharpDX.RectangleF((float)(co.DoubleWatchCircleRadius2Metres * PixelsPerUnit) + 1, 16, Width, Height); // y=16 is extra to avoid overlap
                                renderTarget.DrawText(co.DoubleWatchCircleLabel2, m_ObjectTextFormat, textPositionRect, m_ObjectTextBrush);
                            }
                        }
                    }
                }

                // Pairs with the SaveDrawingState above, so the text transform and antialias mode
                // do not carry over to the next object.
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

    }
}
