/*
 * Draws the chart's Direct2D scene each frame and holds setters that change per-object
 * watch-circle and depth-alarm state. RenderScene opens the draw and clears to the background
 * colour. It then sets a transform that applies the pinned-object rotation and pan and flips Y,
 * and calls each layer renderer in painting order, so later layers cover earlier ones. Renderers
 * that draw text or screen-fixed items save the drawing state in m_DrawingStateBlock, replace the
 * transform and restore it, so the next layer sees the scene transform again. The public setters
 * change a ChartObject in m_ChartObjects and call RefreshAll unless told not to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using SharpDX.DirectWrite;
using SharpDX;
using SharpDX.DXGI;
using System.Collections.Concurrent;
using static Ixmebex.UI.ChartEnumeratedTypes;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {

        /// <summary>
        /// Draws up to five concentric distance rings centred on the pinned object, each labelled
        /// with its radius in display units. The largest ring is the 1-2-5 series value just below
        /// the half-extent of the control's larger side, and each further ring steps one place down
        /// the series. Rings of 40 pixels or less are skipped but still count towards the five.
        /// </summary>
        void RenderRingScales(RenderTarget renderTarget, ChartObject pinnedObject)
        {
            if (pinnedObject == null)
                return;

            try
            {
                // Half the larger side converted to metres; e.g. an 800 x 600 control at 2 pixels
                // per metre gives 800 / 2 / 2 = 200 m.
                double maxDistance = ((this.Width < this.Height) ? this.Height : this.Width) / 2.0 / m_PixelsPerMetre;//the furthest a ring could be away from the centre
                string displayUnits = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);

                //work out how many rings to show.
                //When zoomed out a long way you should only be seeing 2 or 3 rings, but you need
                //to see some rings above and some below the current level, with a distribution depending
                //on how zoomed out you are
                //e.g. 
                //1,2,5
                //10,20,50
                //100,200,500

                int[] factorList = { 1, 2, 5 };
                // For each factor, find the first factor × 10^k, starting at 1 mm, that exceeds
                // maxDistance, then keep the smallest of the three. With maxDistance 200 the
                // candidates are 1000, 2000 (2 × 100 is not above 200) and 500, so factor 5 at
                // index 2 with multiple 100 wins.
                double radiusToCheck = double.MaxValue;
                int multipleIndex = 0;
                double multiple = 0.001;

                for (int i = 0; i < factorList.Length; i++)
                {
                    double realMultiple = 0.001;
                    double calcRadius = 0;

                    // The fifteen steps bound the search, so a candidate never goes past factor ×
                    // 10^11 metres.
                    for (int j = 0; j < 15; j++)
                    {
                        calcRadius = factorList[i] * realMultiple;
                        if (calcRadius > maxDistance)
                            break;
                        realMultiple *= 10;
                    }

                    if (calcRadius < radiusToCheck)
                    {
                        radiusToCheck = calcRadius;
                        multipleIndex = i;
                        multiple = realMultiple;
                    }
                }

                // Stepping one place down the series gives the largest ring that fits; in the
                // example 500 becomes index 1 with multiple 100, i.e. 200 m.
                multipleIndex--;

                // Below factor 1 the series wraps to factor 5 in the next lower decade, e.g. 1000
                // m steps down to 5 × 100 = 500 m.
                if (multipleIndex < 0)
                {
                    multipleIndex = 2;
                    multiple /= 10;
                }

                Point2D objectPosition = pinnedObject.PrimaryPositionMetres;//
                // Ring centre in logical pixels without the Y flip; the scene transform set in
                // RenderScene supplies the flip for the ellipse.
                SharpDX.Vector2 systemCentrePositionPixels = ModelMetresToLogicalPixels_NoYFlip(objectPosition);//from the system centre in pixels

                //draw progressively bigger rings starting at the smallest radius we should show
                const int numberOfRingsToShow = 5;

                for (int i = 0; i < numberOfRingsToShow; i++)
                {
                    // Continuing the 200 m example at 2 pixels per metre, the five rings are 200,
                    // 100, 50, 20 and 10 m, i.e. 400, 200, 100, 40 and 20 pixels, so only the
                    // first three are drawn.
                    float radius = (float)(factorList[multipleIndex] * multiple * m_PixelsPerMetre);//the internal unit is metres - this is the Screen Pixels version of the radius

                    // Rings this small are neither drawn nor labelled, yet multipleIndex still
                    // steps below, so the loop always ends after five series values.
                    if (radius > 40)
                    {
                        //render arc
                        renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(systemCentrePositionPixels, radius, radius), m_GridLineBrush, 1.0f);

                        // Upper clamp for the wanted font size: 12 plus one for each entry in
                        // m_RingScaleTextFormat after the first.
                        float indexF = 12 + (float)m_RingScaleTextFormat.Length - 1;
                        // Larger rings ask for larger text; the value is clamped to the range 12
                        // to indexF and is also reused as the gap between ring and label.
                        float rawIndex = radius / GridFontHeight;

                        if (rawIndex < 12)
                            rawIndex = 12;
                        else if (rawIndex > indexF)
                            rawIndex = indexF;

                        float fontSize = rawIndex;
                        TextFormat format = m_RingScaleTextFormat[0];

                        // Picks the format whose FontSize is nearest the wanted size; on a tie the
                        // earlier entry stays, because only a strictly smaller difference replaces
                        // it.
                        double minDiff = double.MaxValue;
                        for (int j = 0; j < m_RingScaleTextFormat.Length; j++)
                        {
                            double diff = Math.Abs(m_RingScaleTextFormat[j].FontSize - fontSize);
                            if (diff < minDiff)
                            {
                                minDiff = diff;
                                format = m_RingScaleTextFormat[j];
                            }
                        }

                        //render number
                        double rawWorldValue = factorList[multipleIndex] * multiple;
                        // Converted from the internal metres to the selected display unit before
                        // formatting.
                        double worldValue = ConvertInternalToDisplayValue(rawWorldValue);
                        string numberStr;

                        // Decimal places grow as the value shrinks so small rings keep their
                        // significant digits, e.g. 0.05 prints with two decimals and 250 with
                        // none.
                        if (worldValue >= 1)
                            numberStr = string.Format("{0:F0} {1}", worldValue, displayUnits);
                        else if (worldValue >= 0.1)
                            numberStr = string.Format("{0:F1} {1}", worldValue, displayUnits);
                        else if (worldValue >= 0.01)
                            numberStr = string.Format("{0:F2} {1}", worldValue, displayUnits);
                        else if (worldValue >= 0.001)
                            numberStr = string.Format("{0:F3} {1}", worldValue, displayUnits);
                        else if (worldValue >= 0.0001)
                            numberStr = string.Format("{0:F4} {1}", worldValue, displayUnits);
                        else
                            numberStr = string.Format("{0:F5} {1}", worldValue, displayUnits);
                        SharpDX.Vector2 textPosition = new SharpDX.Vector2(0.0f, 0.0f);

                        // The layout exists only to measure the label; its width centres the text
                        // on the ring, and it is disposed straight after.
                        using (TextLayout layout = new TextLayout(m_DirectWriteFactory, numberStr, format, this.Width, this.Height))
                        {
                            // The label is offset from the ring centre along +Y by the radius plus
                            // the font-size gap plus 2 pixels, in the same unflipped space as the
                            // ring.
                            textPosition = new SharpDX.Vector2(systemCentrePositionPixels.X - layout.Metrics.Width / 2, systemCentrePositionPixels.Y + radius + rawIndex + 2);
                        }

                        //transform to move from the top of the text
                        SharpDX.Matrix3x2 textRectTranslation = SharpDX.Matrix3x2.Translation(textPosition.X, textPosition.Y);

                        SharpDX.Vector2 panCentreToRingCentre;

                        // With panning enabled the offset is taken from the pan position,
                        // otherwise from the fixed centre position.
                        if (m_bAllowPanning)
                        {
                            panCentreToRingCentre = m_PanPositionPixels - systemCentrePositionPixels;
                        }
                        else
                        {
                            panCentreToRingCentre = m_CentrePositionPixels - systemCentrePositionPixels;
                        }
                        SharpDX.Matrix3x2 ringCentreTextZeroPositionTranslation = SharpDX.Matrix3x2.Translation(panCentreToRingCentre.X, panCentreToRingCentre.Y);

                        //transform to un-mirror
                        SharpDX.Matrix3x2 flipYMatrix = new SharpDX.Matrix3x2(1, 0, 0, -1, 0, this.ClientRectangle.Height);//do this flip OUTSIDE the transformation stack
                        SharpDX.Matrix3x2 mirrorYMatrix = new SharpDX.Matrix3x2(1, 0, 0, -1, 0, 0);

                        // SharpDX multiplies row vectors, so the steps apply left to right: mirror
                        // the glyphs, move to the label position, add the pan-to-ring offset, then
                        // flip across the client height. The two Y flips cancel on the glyphs, so
                        // the text reads upright.
                        SharpDX.Matrix3x2 textRectTransform = mirrorYMatrix * textRectTranslation * ringCentreTextZeroPositionTranslation * flipYMatrix;

                        // The transform set next replaces the scene transform instead of composing
                        // with it, so the label carries no chart rotation; restoring the saved
                        // state brings the scene transform back for the next ring.
                        renderTarget.SaveDrawingState(m_DrawingStateBlock);

                        renderTarget.Transform = textRectTransform;

                        renderTarget.DrawText(numberStr, format, new SharpDX.RectangleF(0.0f, 0.0f, this.Width, this.Height), m_GridTextBrush);

                        renderTarget.RestoreDrawingState(m_DrawingStateBlock);
                    }
                    // Step one place down the 1-2-5 series for the next, smaller ring.
                    multipleIndex--;
                    if (multipleIndex < 0)
                    {
                        multipleIndex = factorList.Length - 1;
                        multiple /= 10;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Draws a thick compass ring centred on the pinned object, with 16 tick marks across the
        /// band and N, S, W and E letters at the four quarter points.
        /// </summary>
        void RenderMainCompassRing(RenderTarget renderTarget, ChartObject pinnedObject)
        {
            if (pinnedObject == null)
                return;

            try
            {
                float minDimension = (this.Width > this.Height) ? this.Height : this.Width;
                float radius = minDimension / 2;

                Point2D objectPosition = pinnedObject.PrimaryPositionMetres;//
                Vector2 systemCentrePositionPixels = ModelMetresToLogicalPixels_NoYFlip(objectPosition);//from the system centre in pixels

                // The stroke is one thirtieth of the smaller side, and the radius is pulled in by
                // half of it so the stroke's outer edge lies at half the smaller side; a 600-pixel
                // side gives a 20-pixel stroke on a 290-pixel radius.
                float strokeWidth = minDimension / 30;
                float halfStrokeWidth = strokeWidth / 2.0f;

                radius -= halfStrokeWidth;

                renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(systemCentrePositionPixels, radius, radius), m_CompassRingBrush, strokeWidth);

                //draw lines
                int numberOfLines = 16;
                for (int i = 0; i < numberOfLines; i++)
                {
                    // Ticks fall every 22.5 degrees; Sin feeds X and Cos feeds Y, so angle 0
                    // points along +Y and angles turn towards +X.
                    double angle = (2 * Math.PI) * i / (double)numberOfLines;

                    // Each tick spans exactly the stroke band, from its outer edge to its inner
                    // edge.
                    SharpDX.Vector2 pointOuter = systemCentrePositionPixels + new SharpDX.Vector2((float)((radius + halfStrokeWidth) * Math.Sin(angle)), (float)((radius + halfStrokeWidth) * Math.Cos(angle)));
                    SharpDX.Vector2 pointInner = systemCentrePositionPixels + new SharpDX.Vector2((float)((radius - halfStrokeWidth) * Math.Sin(angle)), (float)((radius - halfStrokeWidth) * Math.Cos(angle)));

                    renderTarget.DrawLine(pointOuter, pointInner, m_GridLineBrush, 2.0f);
                }

                //render text
                TextFormat format = m_RingScaleTextFormat[0];

                // The letters use the format whose FontSize is closest to the stroke width, so
                // their height matches the ring band.
                double diff = double.MaxValue;
                for (int i = 0; i < m_RingScaleTextFormat.Length; i++)
                {
                    double d = Math.Abs(m_RingScaleTextFormat[i].FontSize - strokeWidth);
                    if (d < diff)
                    {
                        diff = d;
                        format = m_RingScaleTextFormat[i];
                    }
                }

                // "M" is measured as a wide reference glyph so all four letters share one set of
                // offsets.
                using (TextLayout layout = new TextLayout(m_DirectWriteFactory, "M", format, this.Width, this.Height))
                {
                    // N and S sit at +radius and -radius along Y, W and E at -radius and +radius
                    // along X, each shifted by the measured glyph size.
                    SharpDX.Vector2 textPositionN = new SharpDX.Vector2(systemCentrePositionPixels.X - (layout.Metrics.Width + 1), (systemCentrePositionPixels.Y + radius) + layout.Metrics.Height / 2);
                    SharpDX.Vector2 textPositionS = new SharpDX.Vector2(systemCentrePositionPixels.X - (layout.Metrics.Width + 1), (systemCentrePositionPixels.Y - radius) + layout.Metrics.Height / 2);
                    SharpDX.Vector2 textPositionW = new SharpDX.Vector2((systemCentrePositionPixels.X - radius) - layout.Metrics.Width / 2, (systemCentrePositionPixels.Y) + layout.Metrics.Height);
                    SharpDX.Vector2 textPositionE = new SharpDX.Vector2((systemCentrePositionPixels.X + radius) - layout.Metrics.Width / 2, (systemCentrePositionPixels.Y) + layout.Metrics.Height);
                    //transform to move from the top of the text
                    SharpDX.Matrix3x2 rotationCorrectionMatrixN = CalculateGridRotationCorrectionMatrix(textPositionN);
                    SharpDX.Matrix3x2 rotationCorrectionMatrixS = CalculateGridRotationCorrectionMatrix(textPositionS);
                    SharpDX.Matrix3x2 rotationCorrectionMatrixW = CalculateGridRotationCorrectionMatrix(textPositionW);
                    SharpDX.Matrix3x2 rotationCorrectionMatrixE = CalculateGridRotationCorrectionMatrix(textPositionE);
                    //transform to un-mirror
                    SharpDX.Matrix3x2 flipYMatrix = new SharpDX.Matrix3x2(1, 0, 0, -1, 0, this.ClientRectangle.Height);//do this flip OUTSIDE the transformation stack
                    SharpDX.Matrix3x2 mirrorYMatrix = new SharpDX.Matrix3x2(1, 0, 0, -1, 0, 0);
                    // Each letter gets the mirror, its own matrix from
                    // CalculateGridRotationCorrectionMatrix, then the client-height flip, applied
                    // in that order.
                    SharpDX.Matrix3x2 textRectTransformN = mirrorYMatrix * rotationCorrectionMatrixN * flipYMatrix;
                    SharpDX.Matrix3x2 textRectTransformS = mirrorYMatrix * rotationCorrectionMatrixS * flipYMatrix;
                    SharpDX.Matrix3x2 textRectTransformW = mirrorYMatrix * rotationCorrectionMatrixW * flipYMatrix;
                    SharpDX.Matrix3x2 textRectTransformE = mirrorYMatrix * rotationCorrectionMatrixE * flipYMatrix;

                    // The letter transforms replace the scene transform, so the state is saved
                    // once here and restored after all four letters.
                    renderTarget.SaveDrawingState(m_DrawingStateBlock);

                    renderTarget.Transform = textRectTransformN;
                    renderTarget.DrawText("N", format, new SharpDX.RectangleF(0.0f, 0.0f, this.Width, this.Height), m_GridTextBrush);
                    renderTarget.Transform = textRectTransformS;
                    renderTarget.DrawText("S", format, new SharpDX.RectangleF(0.0f, 0.0f, this.Width, this.Height), m_GridTextBrush);
                    renderTarget.Transform = textRectTransformW;
                    renderTarget.DrawText("W", format, new SharpDX.RectangleF(0.0f, 0.0f, this.Width, this.Height), m_GridTextBrush);
                    renderTarget.Transform = textRectTransformE;
                    renderTarget.DrawText("E", format, new SharpDX.RectangleF(0.0f, 0.0f, this.Width, this.Height), m_GridTextBrush);

                    renderTarget.RestoreDrawingState(m_DrawingStateBlock);
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Draws a horizontal and a vertical line through the pinned object's position, each
        /// reaching half the smaller side in both directions.
        /// </summary>
        void RenderMainCompassAxes(RenderTarget renderTarget, ChartObject pinnedObject)
        {
            if (pinnedObject == null)
                return;

            try
            {
                float radius = ((this.Width > this.Height) ? this.Height : this.Width) / 2.0f;

                Point2D objectPosition = pinnedObject.PrimaryPositionMetres;//
                Vector2 systemCentrePositionPixels = ModelMetresToLogicalPixels_NoYFlip(objectPosition);//from the system centre in pixels

                renderTarget.DrawLine(systemCentrePositionPixels + new Vector2(-radius, 0), systemCentrePositionPixels + new Vector2(radius, 0), m_GridLineBrush, 1.0f);//x axis
                renderTarget.DrawLine(systemCentrePositionPixels + new Vector2(0, -radius), systemCentrePositionPixels + new Vector2(0, radius), m_GridLineBrush, 1.0f);//y axis
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Draws the distance rings always, then the axes and the compass ring when their flags are
        /// set, so the compass ring covers the other two. Returns at once without a pinned object.
        /// </summary>
        void RenderPolarGrid(RenderTarget renderTarget, ChartObject pinnedObject)
        {
            if (pinnedObject == null)
                return;

            try
            {
                RenderRingScales(renderTarget, pinnedObject);

                if (m_bShowPolarNSEWAxes == true)
                {
                    RenderMainCompassAxes(renderTarget, pinnedObject);
                }

                if (m_bShowPolarCompassRing == true)
                {
                    RenderMainCompassRing(renderTarget, pinnedObject);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// A grid is drawn only in NorthUp orientation and only for the Absolute style; every other
        /// style or orientation leaves the grid empty.
        /// </summary>
        void RenderGrid(RenderTarget renderTarget)
        {
            try
            {
                if (ChartOrientation == ChartOrientation.NorthUp)
                {
                    switch (m_GridStyle)
                    {
                        case GridStyle.None: { break; }
                        case GridStyle.Absolute:
                            {
                                RenderAbsoluteGridLines(renderTarget);
                                break;
                            }
                        default: { break; }
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Draws the banner message rotated by -45 degrees about the control's centre position.
        /// Returns before saving state when there is no message.
        /// </summary>
        void RenderBanner(RenderTarget renderTarget)
        {
            if (string.IsNullOrEmpty(m_Bannermessage) == true)
                return;

            try
            {
                renderTarget.SaveDrawingState(m_DrawingStateBlock);

                renderTarget.Transform = Matrix3x2RotationDegrees(-45.0f, m_CentrePositionPixels);

                using (TextLayout layout = new TextLayout(m_DirectWriteFactory, m_Bannermessage, m_BannerTextFormat, this.Width, this.Height))
                {
                    // The left edge sits two thirds of the text width left of the centre and the
                    // top half its height above, and the rectangle is sized to the whole control.
                    SharpDX.RectangleF bannerRect = new SharpDX.RectangleF((float)(m_CentrePositionPixels.X - (layout.Metrics.Width * 2 / 3)), (float)(m_CentrePositionPixels.Y - layout.Metrics.Height / 2), this.Width, this.Height);
                    renderTarget.DrawText(m_Bannermessage, m_BannerTextFormat, bannerRect, m_BannerBrush);
                }
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Paints one full frame. Regions, banner, backdrop and north symbol go down first, then
        /// run lines, grid, scale bar, polar grid, error ellipses, watch circles and depth alarms.
        /// Heading arrows, paths, range-bearing lines, fix points, per-object content, info text
        /// and mouse coordinates follow. Each later layer covers earlier ones.
        /// </summary>
        void RenderScene(RenderTarget renderTarget)
        {
            if (renderTarget == null)
                return;

            try
            {
                renderTarget.BeginDraw();

                renderTarget.Clear(m_BackgroundColor);
                //system rotation
                //get horizontal rotated
                Matrix3x2 transform_invertY;
                {
                    // Maps y to ClientRectangle.Height - y, so model +Y points up on screen and
                    // the origin sits at the bottom-left.
                    float M11 = 1, M12 = 0, M21 = 0, M22 = -1, M31 = 0, M32 = ClientRectangle.Height;
                    Matrix3x2 matrix = new Matrix3x2(M11, M12,
                        M21, M22,
                        M31, M32);//horizontal transform
                    // Combined with the pinned-object rotation and pan, which SharpDX's row-vector
                    // order applies before this flip.
                    transform_invertY = matrix;
                }

                //get rotation per object
                Matrix3x2 finalTransform = CalculateChartPinnedObjectRotationAndPanMatrix() * transform_invertY;

                //set system matrix transform
                renderTarget.Transform = finalTransform;

                // Fetched once and passed to the polar grid, whose layers return early when it is
                // null.
                ChartObject pinnedObject = GetPinnedChartObject();

                RenderRegions(renderTarget);

                if (m_bShowBannerMessage == true)
                {
                    RenderBanner(renderTarget);
                }

                if (m_bShowBackdrop == true)
                {
                    RenderBackdrop(renderTarget);
                }

                if (m_bShowMiniNorthUpSymbol == true)
                {
                    RenderNorthSymbol(renderTarget);
                }

                if (m_bShowRunLines == true)
                {
                    RenderRunLineTemplates(renderTarget);
                }

                RenderGrid(renderTarget);

                if (m_bShowScaleBar == true)
                {
                    RenderScaleBar(renderTarget);
                }

                if (m_bShowPolarGrid == true)
                {
                    RenderPolarGrid(renderTarget, pinnedObject);
                }

                if (m_bShowErrorEllipses == true)
                {
                    RenderErrorEllipses(renderTarget);
                }

                if (m_bShowWatchCircles == true)
                {
                    RenderWatchCircles(renderTarget);
                }

                // m_bActiveDepthAlarmExists is kept current by SetObjectDepthAlarmStatus.
                if (m_bActiveDepthAlarmExists == true)
                {
                    RenderDepthAlarms(renderTarget);
                }
                RenderHeadingArrows(renderTarget);

                if (m_bShowAcousticPaths == true)
                {
                    RenderStaticPaths(renderTarget);
                }

                if (m_bShowPulsedAcousticPaths == true)
                {
                    RenderPulsedAcousticPaths(renderTarget);
                }

                if (m_bShowRangeBearingLines == true)
                {
                    RenderRangeBearingLines(renderTarget);
                }

                // Fix points are drawn in their own pass before the other objects and skipped in
                // the main loop, so they lie beneath everything drawn per object.
                if (m_bShowFixPoints == true)
                {
                    foreach (ChartObject searchObj in m_ChartObjects.Values)
                    {
                        if (searchObj != null && searchObj.ObjectType == ObjectType.FixPoint)
                        {
                            RenderMainPoint(renderTarget, searchObj);
                        }
                    }
                }

                // For each visible object the scalable shape comes first, then history, then the
                // main point, then non-scalable entities on top. Null and invisible objects are
                // skipped, as are waypoints and vehicle reference points when their show flags are
                // off.
                foreach (ChartObject searchObj in m_ChartObjects.Values)
                {
                    if (searchObj == null || searchObj.ObjectType == ObjectType.Invisible)
                        continue;

                    if (searchObj.ObjectType == ObjectType.WayPoint && m_bShowWayPoints == false)
                        continue;

                    if (searchObj.ObjectType == ObjectType.FixPoint)
                        continue;

                    if (searchObj.ObjectType == ObjectType.VehicleReferencePoint && m_bShowVehicleReferencePoints== false)
                        continue;

                    RenderScalableShape(renderTarget, searchObj);

                    if (m_bShowHistory == true)
                    {
                        RenderHistory(renderTarget, searchObj);
                    }

                    RenderMainPoint(renderTarget, searchObj);

                    RenderNonScalableEntities(renderTarget, searchObj);
                }

                if (m_bShowInfoText == true)
                {
                    RenderInfoText(renderTarget);
                }

                {
                    // Mouse coordinates come last so they sit above all chart content, but only in
                    // these four interaction modes.
                    if (InteractionMode == UIMode.MouseCoordinates
                        || InteractionMode == UIMode.MoveObject
                        || InteractionMode == UIMode.AddWayPoint
                        || InteractionMode == UIMode.DrawRegion)
                    {
                        RenderMouseCoordinates(renderTarget);
                    }
                }

                long tag1, tag2;
                { 
                    // TryEndDraw returns its result instead of throwing, and the tags are not
                    // used. A lost device reports RecreateTarget, so the targets and their
                    // resources are built again for the current mode.
                    if (renderTarget.TryEndDraw(out tag1, out tag2) == SharpDX.Direct2D1.ResultCode.RecreateTarget)
                        SetRenderMode(m_RenderMode);
                    DumpMembers();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            // Outside the try, so the flag is cleared whether or not the frame threw; the early
            // return on a null target leaves it unchanged.
            DumpRequired = false;
        }

        /// <summary>
        /// Escape (character 27) abandons the region being drawn: it removes it, clears the polygon
        /// hit state and redraws. The base call still runs, so KeyPress handlers see every key.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (e.KeyChar == 27)//escape
            {
                RemoveCurrentRegion();
                ClearPolyRegionHitState();
                RefreshAll();
            }

            base.OnKeyPress(e);
        }

        private void DumpMembers()
        {
            try
            {
                if (DumpRequired == true)
                {
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        //use on objects that are being monitored so the display knows to render the depth monitor
        public bool SetObjectDepthAlarmStatus(long monitoredObjectUid, long depthAlarmUid, bool bAlarmState, bool bRefesh = true)
        {
            // Returns true only when the alarm set changed. Removing an absent id or adding one
            // already present returns false and skips the refresh.
            bool bSuccessfulAmend = false;

            if (m_ChartObjects.ContainsKey(monitoredObjectUid) == true)
            {
                ChartObject monitoredObject = m_ChartObjects[monitoredObjectUid];

                if (monitoredObject.DepthAlarms.Contains(depthAlarmUid) == true && bAlarmState == false)
                {
                    monitoredObject.DepthAlarms.Remove(depthAlarmUid);
                    bSuccessfulAmend = true;
                }
                else if (monitoredObject.DepthAlarms.Contains(depthAlarmUid) == false & bAlarmState == true)
                {
                    monitoredObject.DepthAlarms.Add(depthAlarmUid);
                    bSuccessfulAmend = true;
                }

                // Recomputed whenever the object exists, even with no change, so the flag
                // RenderScene checks for the depth-alarm layer follows the current alarms. An
                // unknown uid returns false without touching it.
                m_bActiveDepthAlarmExists = DoChartObjectsHaveAtLeastOneActiveDepthAlarm();

                if (bRefesh == true & bSuccessfulAmend == true)
                    RefreshAll();
            }

            return bSuccessfulAmend;
        }

        /// <summary>
        /// Stores both labels and returns true when the uid exists, false otherwise. Passing
        /// bRefesh false lets a caller batch several changes before one RefreshAll. There is no try
        /// here, so exceptions reach the caller.
        /// </summary>
        public bool SetObjectDoubleWatchCircleLabels(long uid, string label1, string label2, bool bRefesh = true)
        {
            bool bSuccessfulAmend = false;

            if (m_ChartObjects.ContainsKey(uid) == true)
            {
                ChartObject monitoredObject = m_ChartObjects[uid];
                monitoredObject.DoubleWatchCircleLabel1 = label1;
                monitoredObject.DoubleWatchCircleLabel2 = label2;

                if (bRefesh == true)
                    RefreshAll();

                bSuccessfulAmend = true;

            }

            return bSuccessfulAmend;
        }

        /// <summary>
        /// Radii are stored in metres as given; RenderDoubleWatchCircle sorts them, so either order
        /// works.
        /// </summary>
        public bool SetObjectDoubleWatchCircleRadius(long uid, double radius1Metres, double radius2Metres, bool bRefesh = true)
        {
            bool bSuccessfulAmend = false;

            if (m_ChartObjects.ContainsKey(uid) == true)
            {
                ChartObject monitoredObject = m_ChartObjects[uid];
                monitoredObject.DoubleWatchCircleRadius1Metres = radius1Metres;
                monitoredObject.DoubleWatchCircleRadius2Metres = radius2Metres;

                if (bRefesh == true)
                    RefreshAll();

                bSuccessfulAmend = true;

            }

            return bSuccessfulAmend;
        }

        /// <summary>
        /// Same pattern as the other setters but inside a try: an exception is logged and the
        /// method returns false.
        /// </summary>
        public bool SetObjectDoubleWatchCircleVisibility(long uid, bool bVisible, bool bRefresh = true)
        {
            bool bSuccessfulAmend = false;

            try
            {
                if (m_ChartObjects.ContainsKey(uid) == true)
                {
                    m_ChartObjects[uid].DoubleWatchCircleVisible = bVisible;

                    if (bRefresh == true)
                        RefreshAll();

                    bSuccessfulAmend = true;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return bSuccessfulAmend;
        }

        /// <summary>
        /// The inner and outer statuses choose the fill and line brushes RenderDoubleWatchCircle
        /// uses for each zone.
        /// </summary>
        public bool SetObjectDoubleWatchCircleStatus(long uid, WatchStatus wsInnerStatus, WatchStatus wsOuterStatus, bool bRefesh = true)
        {
            bool bSuccessfulAmend = false;

            try
            {
                if (m_ChartObjects.ContainsKey(uid) == true)
                {
                    ChartObject monitoredObject = m_ChartObjects[uid];
                    monitoredObject.DoubleWatchCircleInnerStatus = wsInnerStatus;
                    monitoredObject.DoubleWatchCircleOuterStatus = wsOuterStatus;

                    if (bRefesh == true)
                        RefreshAll();

                    bSuccessfulAmend = true;
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return bSuccessfulAmend;
        }

        /// <summary>
        /// Draws a two-zone watch circle around the object, an outer ring band and an inner disc,
        /// each filled and outlined according to its own WatchStatus. Nothing is drawn while
        /// DoubleWatchCircleVisible is false.
        /// </summary>
        void RenderDoubleWatchCircle(RenderTarget renderTarget, ChartObject sourceObject)
        {
            try
            {
                if (sourceObject.DoubleWatchCircleVisible == true)
                {
                    // Position after the pinned-object transform, used for the on-screen test; the
                    // drawing uses the inverse computed below.
                    Vector2 rebasedPosition = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(sourceObject.PrimaryPositionMetres);

                    float radiusInner = 0;
                    float radiusOuterScreenPixels = 0;

                    // The smaller radius becomes the inner one whatever order was stored; equal
                    // radii fall to the else branch with both the same.
                    if (sourceObject.DoubleWatchCircleRadius1Metres < sourceObject.DoubleWatchCircleRadius2Metres)
                    {
                        radiusInner = (float)(sourceObject.DoubleWatchCircleRadius1Metres * m_PixelsPerMetre);
                        radiusOuterScreenPixels = (float)(sourceObject.DoubleWatchCircleRadius2Metres * m_PixelsPerMetre);
                    }
                    else
                    {
                        radiusOuterScreenPixels = (float)(sourceObject.DoubleWatchCircleRadius1Metres * m_PixelsPerMetre);
                        radiusInner = (float)(sourceObject.DoubleWatchCircleRadius2Metres * m_PixelsPerMetre);
                    }

                    //do not render if out of bounds - note: positions of (0,0) are perfectly valid
                    if (IsCircleCompletelyOutsideRect(ClientRectangle, rebasedPosition, radiusOuterScreenPixels) == true
                        && IsCircleCompletelyOutsideRect(ClientRectangle, rebasedPosition, radiusInner) == true)
                        return;

                    // Drawing is skipped only when both circles lie fully outside the client area.
                    // The pinned transform is undone here because the scene transform on the
                    // target already applies it.
                    Vector2 unmirroredPosition = PinnedObjectTransformInverse(rebasedPosition);

                    SharpDX.Direct2D1.SolidColorBrush fillBrushInner = m_WatchCircleNotTriggeredFillBrush;
                    SharpDX.Direct2D1.SolidColorBrush lineBrushInner = m_WatchCircleNotTriggeredBrush;
                    SharpDX.Direct2D1.SolidColorBrush fillBrushOuter = m_WatchCircleNotTriggeredFillBrush;
                    SharpDX.Direct2D1.SolidColorBrush lineBrushOuter = m_WatchCircleNotTriggeredBrush;

                    // Warning and Alarm colour both fill and line, while the NotTriggered variants
                    // keep the normal fill and colour only the outline. A status outside these
                    // cases keeps the not-triggered brushes set above.
                    switch (sourceObject.DoubleWatchCircleInnerStatus)
                    {
                        case WatchStatus.NotTriggered:
                            {
                                fillBrushInner = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushInner = m_WatchCircleNotTriggeredBrush;
                                break;
                            }
                        case WatchStatus.Warning:
                            {
                                fillBrushInner = m_WatchCircleWarningBrush;
                                lineBrushInner = m_WatchCircleWarningBrush;
                                break;
                            }
                        case WatchStatus.Alarm:
                            {
                                fillBrushInner = m_WatchCircleAlarmBrush;
                                lineBrushInner = m_WatchCircleAlarmBrush;
                                break;
                            }
                        case WatchStatus.NotTriggeredWarning:
                            {
                                fillBrushInner = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushInner = m_WatchCircleWarningLineBrush;
                                break;
                            }
                        case WatchStatus.NotTriggeredAlarm:
                            {
                                fillBrushInner = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushInner = m_WatchCircleAlarmLineBrush;
                                break;
                            }
                    }

                    switch (sourceObject.DoubleWatchCircleOuterStatus)
                    {
                        case WatchStatus.NotTriggered:
                            {
                                fillBrushOuter = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushOuter = m_WatchCircleNotTriggeredBrush;
                                break;
                            }
                        case WatchStatus.Warning:
                            {
                                fillBrushOuter = m_WatchCircleWarningBrush;
                                lineBrushOuter = m_WatchCircleWarningBrush;
                                break;
                            }
                        case WatchStatus.Alarm:
                            {
                                fillBrushOuter = m_WatchCircleAlarmBrush;
                                lineBrushOuter = m_WatchCircleAlarmBrush;
                                break;
                            }
                        case WatchStatus.NotTriggeredWarning:
                            {
                                fillBrushOuter = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushOuter = m_WatchCircleWarningLineBrush;
                                break;
                            }
                        case WatchStatus.NotTriggeredAlarm:
                            {
                                fillBrushOuter = m_WatchCircleNotTriggeredFillBrush;
                                lineBrushOuter = m_WatchCircleAlarmLineBrush;
                                break;
                            }
                    }

                    // The band is one stroke as wide as the gap between radii, centred midway, so
                    // it covers exactly inner to outer; e.g. inner 40 px and outer 100 px give a
                    // 60-pixel stroke on a 70-pixel radius. A gap of 1 pixel or less is raised to
                    // 1.
                    float ringFillStrokeWidth = (radiusOuterScreenPixels - radiusInner);
                    if (ringFillStrokeWidth <= 1)
                        ringFillStrokeWidth = 1;

                    float halfWidth = ringFillStrokeWidth / 2.0f;
                    float fillCircleRadius = radiusOuterScreenPixels - halfWidth;
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(unmirroredPosition, fillCircleRadius, fillCircleRadius), fillBrushOuter, ringFillStrokeWidth);
                    // The inner disc is filled after the band, and both outlines are drawn last at
                    // 1 pixel with the watch-circle stroke style so they stay visible over the
                    // fills.
                    renderTarget.FillEllipse(new SharpDX.Direct2D1.Ellipse(unmirroredPosition, radiusInner, radiusInner), fillBrushInner);

                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(unmirroredPosition, radiusOuterScreenPixels, radiusOuterScreenPixels), lineBrushOuter, 1.0f, m_WatchCircleStrokeStyle);
                    renderTarget.DrawEllipse(new SharpDX.Direct2D1.Ellipse(unmirroredPosition, radiusInner, radiusInner), lineBrushInner, 1.0f, m_WatchCircleStrokeStyle);
                }

            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Draws a horizontal scale bar at the bottom centre of the control in plain screen pixels,
        /// with alternating filled segments and a label giving its length in display units.
        /// </summary>
        void RenderScaleBar(RenderTarget renderTarget)
        {
            //this is only called in North Up mode so no need to worry about pinned objects
            try
            {
                renderTarget.SaveDrawingState(m_DrawingStateBlock);

                // The identity transform places the bar in client pixels regardless of chart
                // rotation, pan or Y flip, and aliased mode keeps the 1-pixel lines sharp.
                // RestoreDrawingState puts both back.
                renderTarget.AntialiasMode = AntialiasMode.Aliased;
                renderTarget.Transform = Matrix3x2.Identity;

                Vector2 barPosition = new Vector2(this.Width / 2, this.Height - 20);
                double scaleBarPixelLength = 600.0;//we'll be appoximately within or 1/3 of this
                double hPadding = 160;

                // The 600-pixel budget shrinks to leave 160 pixels on each side; an 800-pixel-wide
                // control gets 480. Below 320 pixels the budget is zero or negative, so the 1 mm
                // candidate wins and the bar appears only if that exceeds GridFontHeight.
                if (this.Width - 2.0 * hPadding < scaleBarPixelLength)
                {
                    scaleBarPixelLength = (this.Width - 2.0 * hPadding);
                }

                // Half the budget in metres; the bar takes the smallest 1-2-5 value above it,
                // without the step down the rings use.
                double maxDistanceMetres = scaleBarPixelLength / 2.0 / m_PixelsPerMetre;
                string displayUnits = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);

                //work out the bar length from the same 1,2,5 series used for the rings
                //e.g. 
                //1,2,5
                //10,20,50
                //100,200,500

                int[] factorList = { 1, 2, 5 };
                double radiusToCheck = double.MaxValue;
                int multipleIndex = 0;
                double multiple = 0.001;

                // For example a 600-pixel budget at 2 pixels per metre gives 150 m; the candidates
                // are 1000, 200 and 500, so 200 m is chosen and the bar is 400 pixels long.
                for (int i = 0; i < factorList.Length; i++)
                {
                    double realMultiple = 0.001;
                    double calcRadius = 0;

                    for (int j = 0; j < 15; j++)
                    {
                        calcRadius = factorList[i] * realMultiple;
                        if (calcRadius > maxDistanceMetres)
                            break;
                        realMultiple *= 10;
                    }

                    if (calcRadius < radiusToCheck)
                    {
                        radiusToCheck = calcRadius;
                        multipleIndex = i;
                        multiple = realMultiple;
                    }
                }

                // Despite its name this is the full bar length in pixels; halfWidth puts half on
                // each side of the centre.
                float radius = (float)(factorList[multipleIndex] * multiple * m_PixelsPerMetre);

                // A bar no longer than the grid font height is not drawn at all, label included.
                if (radius > GridFontHeight)
                {
                    int capHeight = 5;
                    float halfWidth = radius / 2.0f;

                    //draw length
                    renderTarget.DrawLine(new SharpDX.Vector2(barPosition.X - halfWidth, barPosition.Y), new SharpDX.Vector2(barPosition.X + halfWidth, barPosition.Y), m_GridLineBrush, 1.0f);
                    // Two parallel lines capHeight apart outline the bar; the end caps run from
                    // the lower line to 2 pixels beyond capHeight above the upper one.
                    renderTarget.DrawLine(new SharpDX.Vector2(barPosition.X - halfWidth, barPosition.Y + capHeight), new SharpDX.Vector2(barPosition.X + halfWidth, barPosition.Y + capHeight), m_GridLineBrush, 1.0f);
                    //draw end caps
                    renderTarget.DrawLine(new SharpDX.Vector2(barPosition.X - halfWidth, barPosition.Y + capHeight), new SharpDX.Vector2(barPosition.X - halfWidth, barPosition.Y - capHeight - 2), m_GridLineBrush, 1.0f);
                    renderTarget.DrawLine(new SharpDX.Vector2(barPosition.X + halfWidth, barPosition.Y + capHeight), new SharpDX.Vector2(barPosition.X + halfWidth, barPosition.Y - capHeight - 2), m_GridLineBrush, 1.0f);

                    int baseNumber = factorList[multipleIndex];
                    // Divisions follow the chosen factor: 2 or 5 for factors 2 and 5, 2 for factor
                    // 1, and 10 once the bar is longer than 300 pixels.
                    int numberOfDivisions = baseNumber;

                    if (radius > 300)
                        numberOfDivisions = 10;
                    else if (baseNumber == 1)
                        numberOfDivisions = 2;

                    // Every second division from the second onwards is filled between the two
                    // lines, e.g. with 5 divisions the 2nd and 4th.
                    float subRingWidth = radius / numberOfDivisions;
                    //alternate dashes
                    for (int i = 1; i < numberOfDivisions; i += 2)
                    {
                        float extraPixelXPos = (i) * subRingWidth;
                        SharpDX.RectangleF dashRect = new SharpDX.RectangleF(barPosition.X - halfWidth + extraPixelXPos, barPosition.Y, subRingWidth, capHeight);
                        renderTarget.FillRectangle(dashRect, m_GridLineBrush);
                    }

                    //render number
                    float fontSize = 12;
                    // The label uses the format nearest 12 points whatever the bar size.
                    TextFormat format = m_RingScaleTextFormat[0];

                    double diff = double.MaxValue;
                    for (int i = 0; i < m_RingScaleTextFormat.Length; i++)
                    {
                        double d = Math.Abs(m_RingScaleTextFormat[i].FontSize - fontSize);
                        if (d < diff)
                        {
                            diff = d;
                            format = m_RingScaleTextFormat[i];
                        }
                    }

                    //render number
                    double rawWorldValue = factorList[multipleIndex] * multiple;
                    double worldValue = ConvertInternalToDisplayValue(rawWorldValue);
                    string numberStr;

                    if (worldValue >= 1)
                        numberStr = string.Format("{0:F0} {1}", worldValue, displayUnits);
                    else if (worldValue >= 0.1)
                        numberStr = string.Format("{0:F1} {1}", worldValue, displayUnits);
                    else if (worldValue >= 0.01)
                        numberStr = string.Format("{0:F2} {1}", worldValue, displayUnits);
                    else if (worldValue >= 0.001)
                        numberStr = string.Format("{0:F3} {1}", worldValue, displayUnits);
                    else if (worldValue >= 0.0001)
                        numberStr = string.Format("{0:F4} {1}", worldValue, displayUnits);
                    else
                        numberStr = string.Format("{0:F5} {1}", worldValue, displayUnits);

                    SharpDX.Vector2 textPosition = new SharpDX.Vector2(0.0f, 0.0f);

                    using (TextLayout layout = new TextLayout(m_DirectWriteFactory, numberStr, format, this.Width, this.Height))
                    {
                        // The label is centred on the bar and sits fontSize + 3 pixels above it,
                        // in a rectangle as wide as the measured text and fontSize + 2 high.
                        textPosition = new SharpDX.Vector2(barPosition.X - layout.Metrics.Width / 2, barPosition.Y - fontSize - 3);

                        SharpDX.RectangleF numberRect = new SharpDX.RectangleF(textPosition.X, textPosition.Y, layout.Metrics.Width, fontSize + 2);

                        renderTarget.DrawText(numberStr, format, numberRect, m_GridLineBrush);
                    }

                }

                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
    }
}
