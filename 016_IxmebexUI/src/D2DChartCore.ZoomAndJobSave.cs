using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        //This method calculates the extents of all the chart objects and run-line templates. The mid point between these extents 
        //is used as a global offset which is subtracted from all chart coords so all the chart objects are displayed relative to this point.
        //This way large user values (such as UTM eastings) which cause rendering problems in SharpDX can be handled OK.
        private bool CalculateObjectExtents(out Point2D ptCoMin, out Point2D ptCoMax)
        {
            bool bSuccess = false;

            // Start the extents at huge opposite values so that the first accepted object's bounds
            // always replace them. An empty collection therefore leaves min above max.
            ptCoMin = new Point2D(1.7976931348623158e+307, 1.7976931348623158e+307);
            ptCoMax = new Point2D(-1.7976931348623158e+307, -1.7976931348623158e+307);

            int n1 = 0;
            int n2 = 0;

            //This method estimates the extent from the bounding box of each chart object and each run-line template.

            Point2D ptCOMPinned = new Point2D(0.0, 0.0);
            // When an object is pinned, its position is both the pivot for the chart-orientation
            // rotation and the centre of the distance filter below. With no pinned object, both
            // fall back to the origin.
            ChartObject co = GetPinnedChartObject();
            Point2D ptOffset = new Point2D(0.0, 0.0);
            if (co != null)
            {
                ptCOMPinned = co.PrimaryPositionMetres;
                ptOffset = ptCOMPinned;
            }

            //Calculate the heading offset angles.
            double headingOffset = this.GetChartHeading() * Math.PI / 180.0;
            // Stern-up is the bow-up rotation turned by a further half-turn, so it uses the
            // heading minus pi.
            double headingOffsetReciprocal = headingOffset - Math.PI;

            try
            {
                //Calculate all the object extents using the CRP to centre offsets and the object rotation angle.
                foreach (KeyValuePair<long, ChartObject> pair in m_ChartObjects)
                {
                    // Objects whose position is NaN are left out entirely and are not counted in
                    // n1. A NaN would otherwise poison every min and max comparison.
                    if ((!double.IsNaN(pair.Value.PrimaryPositionMetres.X)) && (!double.IsNaN(pair.Value.PrimaryPositionMetres.Y)))
                    {
                        SizeD coSize = new SizeD(0, 0);

                        // Objects without a scalable shape contribute only their point position,
                        // because their size stays zero by zero.
                        if (pair.Value.ScalableShape != null)
                        {
                            coSize = pair.Value.ScalableShapeRequiredSizeMetres;
                        }

                        // Take the object's centre rather than its CRP, because the bounding box
                        // below is built symmetrically about the centre.
                        Point2D ptCO = pair.Value.PrimaryPositionMetres - pair.Value.CrpToCentreMetres;
                        // Shift to the pinned position, rotate about it, then shift back. This
                        // makes the pinned object the fixed point of a bow-up or stern-up view.
                        ptCO -= ptOffset;

                        //rotate the object position about the origin if necessary
                        if (this.ChartOrientation == ChartOrientation.BowUp)
                        {
                            ptCO = RotatePoint(ptCO, headingOffset);
                        }
                        else if (this.ChartOrientation == ChartOrientation.SternUp)
                        {
                            ptCO = RotatePoint(ptCO, headingOffsetReciprocal);
                        }

                        ptCO += ptOffset;

                        double dCOx1 = ptCO.X - (coSize.Width / 2.0);
                        double dCOx2 = (ptCO.X) + (coSize.Width / 2.0);
                        double dCOy1 = ptCO.Y - (coSize.Height / 2.0);
                        double dCOy2 = ptCO.Y + (coSize.Height / 2.0);

                        //For objects with a valid heading we can do heading rotation.
                        if ((pair.Value.PrimaryHeadingValid) && (this.ChartOrientation == ChartOrientation.NorthUp))
                        {
                            // The corners are built about the origin so that the rotation acts on
                            // the box alone. The rotated extents are then added back onto ptCO.
                            double xL = -(coSize.Width / 2.0);
                            double xR = (coSize.Width / 2.0);
                            double yB = -(coSize.Height / 2.0);
                            double yT = (coSize.Height / 2.0);

                            double heading = pair.Value.PrimaryHeading * Math.PI / 180.0;

                            //Rotate the corner points accordingly.
                            List<Point2D> ptRotatedVertices = new List<Point2D> {
                                RotatePoint(new Point2D(xL, yT), heading),
                                RotatePoint(new Point2D(xR, yT), heading),
                                RotatePoint(new Point2D(xL, yB), heading),
                                RotatePoint(new Point2D(xR, yB), heading)
                            };

                            // Take the axis-aligned bounds of the four turned corners. For
                            // example, a 10 by 4 box at a heading of 90 degrees gives bounds of
                            // about 4 by 10.
                            CalculateExtents(ptRotatedVertices, out xL, out xR, out yT, out yB);

                            //Work out the corresponding new extrema.
                            dCOx1 = ptCO.X + xL;
                            dCOx2 = ptCO.X + xR;
                            dCOy1 = ptCO.Y + yB;
                            dCOy2 = ptCO.Y + yT;
                        }

                        //Calculate the distance from the pinned object position to the edges of the object bounding box.
                        double distXLeft = dCOx1 - ptCOMPinned.X;
                        double distXRight = dCOx2 - ptCOMPinned.X;
                        double distYBottom = dCOy1 - ptCOMPinned.Y;
                        double distYTop = dCOy2 - ptCOMPinned.Y;

                        //Only use the object if it's not too far away from the pinned object. This is to avoid ultra large zoom outs 
                        //caused by objects that shouldn't be included in the extents calculations.
                        if ((Math.Abs(distXLeft) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                            (Math.Abs(distXRight) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                            (Math.Abs(distYBottom) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                            (Math.Abs(distYTop) < m_ZoomToFitDistanceMetresRelativeToPinnedObject))
                        {
                            if (dCOx1 < ptCoMin.X) { ptCoMin.X = dCOx1; }
                            if (dCOy1 < ptCoMin.Y) { ptCoMin.Y = dCOy1; }
                            if (dCOx2 > ptCoMax.X) { ptCoMax.X = dCOx2; }
                            if (dCOy2 > ptCoMax.Y) { ptCoMax.Y = dCOy2; }
                        }

                        // This counts every positioned object, whether or not it passed the
                        // distance filter. Success therefore depends only on there being
                        // candidates, not on any of them being accepted.
                        n1++;
                    }
                }

                foreach (RunLineTemplate rt in m_RunLineTemplates)
                {
                    Point2D ptRTLB;
                    Point2D ptRTRT;

                    // Each template reports its own bottom-left and top-right corners, so no
                    // rotation is applied here.
                    rt.GetExtent(this, out ptRTLB, out ptRTRT);

                    //Calculate the distance from the pinned object position to the edges of the run-line bounding box.
                    double distXLeft = ptRTLB.X - ptCOMPinned.X;
                    double distXRight = ptRTRT.X - ptCOMPinned.X;
                    double distYBottom = ptRTLB.Y - ptCOMPinned.Y;
                    double distYTop = ptRTRT.Y - ptCOMPinned.Y;

                    // Run-line templates go through the same distance limit as chart objects.
                    if ((Math.Abs(distXLeft) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                        (Math.Abs(distXRight) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                        (Math.Abs(distYBottom) < m_ZoomToFitDistanceMetresRelativeToPinnedObject) &&
                        (Math.Abs(distYTop) < m_ZoomToFitDistanceMetresRelativeToPinnedObject))
                    {
                        if (ptRTLB.X < ptCoMin.X) { ptCoMin.X = ptRTLB.X; }
                        if (ptRTLB.Y < ptCoMin.Y) { ptCoMin.Y = ptRTLB.Y; }
                        if (ptRTRT.X > ptCoMax.X) { ptCoMax.X = ptRTRT.X; }
                        if (ptRTRT.Y > ptCoMax.Y) { ptCoMax.Y = ptRTRT.Y; }
                    }

                    // Like n1, this counts every template, including those filtered out.
                    n2++;
                }

                // Success needs at least one chart object with a position or at least one
                // template.
                if ((n1 > 0) || (n2 > 0))
                {
                    bSuccess = true;
                }
                else
                {
                    bSuccess = false;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bSuccess;
        }

        public bool CalculateGlobalOffsetMetresFromExtents()
        {
            bool bSuccess = false;

            try
            {
                // The public entry point recentres the view, then rebuilds the backdrop and region
                // geometry. This geometry is held with the global offset removed, so it must be
                // rebuilt after the offset changes and before the refresh.
                bSuccess = CalculateGlobalOffsetMetresFromExtents(out Point2D ptCoMin, out Point2D ptCoMax);
                this.CreateBackdropGeometryFromModel();
                this.CreateRegionGeometryWithGlobalOffsetRemoved();
                this.RefreshAll();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bSuccess;
        }

        public bool CalculateGlobalOffsetMetresFromExtents(out Point2D ptCoMin, out Point2D ptCoMax)
        {
            bool bSuccess = false;

            ptCoMin = new Point2D(0.0, 0.0);
            ptCoMax = new Point2D(0.0, 0.0);

            try
            {
                // Any values written to ptCoMin and ptCoMax by the extents call are handed back to
                // the caller even when it fails.
                if (CalculateObjectExtents(out ptCoMin, out ptCoMax))
                {
                    // The global offset is the midpoint of the extents. For example, a min of
                    // (100, 200) and a max of (300, 600) give (200, 400). Chart coordinates are
                    // later drawn relative to this point, which keeps large values such as
                    // eastings small enough for single-precision rendering.
                    m_GlobalOffsetMetres.X = (ptCoMin.X + ptCoMax.X) / 2.0;
                    m_GlobalOffsetMetres.Y = (ptCoMin.Y + ptCoMax.Y) / 2.0;
                    bSuccess = true;
                }
                else
                {
                    // With nothing to measure, the offset resets to the origin rather than keeping
                    // a stale value.
                    m_GlobalOffsetMetres = new Point2D(0.0, 0.0);
                    bSuccess = false;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bSuccess;
        }

        public void ZoomToFit()
        {
            try
            {
                Point2D ptCoMin = new Point2D(0.0, 0.0);
                Point2D ptCoMax = new Point2D(0.0, 0.0);

                //Calculate the GlobalOffset which is the mid point of the extents of the ChartObjects and the run-line templates.

                if (this.CalculateGlobalOffsetMetresFromExtents(out ptCoMin, out ptCoMax))
                {
                    //If the user is allowed to pan the chart, then we size the zoom based on fitting the entire bounding box 
                    //of all "interesting" objects into the current client area.
                    if (m_bAllowPanning)
                    {
                        double xSpanMetres = ptCoMax.X - ptCoMin.X;
                        double ySpanMetres = ptCoMax.Y - ptCoMin.Y;

                        //Avoid the cases where the span in the X or Y direction is too large or too small.
                        if (xSpanMetres > MaxSliderRange)
                        {
                            xSpanMetres = MaxSliderRange;
                        }
                        else if (xSpanMetres < MinObjectSpanMetresWhenZoomingToFit)
                        {
                            xSpanMetres = MinObjectSpanMetresWhenZoomingToFit;
                        }

                        if (ySpanMetres > MaxSliderRange)
                        {
                            ySpanMetres = MaxSliderRange;
                        }
                        else if (ySpanMetres < MinObjectSpanMetresWhenZoomingToFit)
                        {
                            ySpanMetres = MinObjectSpanMetresWhenZoomingToFit;
                        }

                        //Work out the candidate pixels per unit: given the object XY spans (in metres) and the width and height of the client area in pixels.
                        float pixelXPerMetresCandidate = (float)(this.Width / xSpanMetres);
                        float pixelYPerMetresCandidate = (float)(this.Height / ySpanMetres);

                        //Use whichever is smaller.
                        if (pixelXPerMetresCandidate < pixelYPerMetresCandidate)
                        {
                            m_PixelsPerMetre = pixelXPerMetresCandidate;
                        }
                        else
                        {
                            m_PixelsPerMetre = pixelYPerMetresCandidate;
                        }

                        //Shrink down a bit so as to leave some borders around the edges.
                        m_PixelsPerMetre = m_PixelsPerMetre * 0.8f;

                        //Do this here because we need new pixel per metre value.
                        m_ClientSizeMetres = new Size2F(this.Width / m_PixelsPerMetre, this.Height / m_PixelsPerMetre);

                        //Work out the pinned object position.
                        ChartObject co = GetPinnedChartObject();

                        //NOTE: ptCoMax and ptCoMin don't consider the pinned object so offsetting about the pinned object is necessary.
                        double xOffsetFromObject = 0.0;
                        double yOffsetFromObject = 0.0;

                        if (co != null)
                        {
                            Point2D ptCOMPinned = co.PrimaryPositionMetres;

                            //Calculate the pinned object position relative to the extents.
                            xOffsetFromObject = ptCOMPinned.X - ptCoMax.X;
                            yOffsetFromObject = ptCOMPinned.Y - ptCoMax.Y;
                        }

                        // The origin is set from the offsets above, half the client size and half
                        // the span, so the extents box sits in the middle of the client area. It
                        // is held in metres relative to the pinned object.
                        m_ClientOriginRelMetres = new Vector2((float)(-xOffsetFromObject - (m_ClientSizeMetres.Width + xSpanMetres) / 2.0), (float)(-yOffsetFromObject - (m_ClientSizeMetres.Height + ySpanMetres) / 2.0));
                        // The centre position in pixels is reset to the middle of the control only
                        // in the panning branch.
                        m_CentrePositionPixels = new Vector2((float)(this.Width / 2), (float)(this.Height / 2));
                    }
                    else //if we are not allowed to pan then the chart is always centered on the pinned object.
                    {
                        // Without panning, the pinned object is always the view centre, so the fit
                        // uses the largest one-sided distance from it instead of the full span.
                        Point2D ptCOMPinned = GetPinnedChartObject()?.PrimaryPositionMetres ?? new Point2D(0.0, 0.0);

                        //Pinned object is dead centre so work out how far the extents are from the pinned object and then find the one which is furthest away: call this "the span" (from the pinned object)
                        double distanceXLeft = Math.Abs(ptCoMax.X - ptCOMPinned.X);
                        double distanceXRight = Math.Abs(ptCoMin.X - ptCOMPinned.X);
                        double distanceYBottom = Math.Abs(ptCoMax.Y - ptCOMPinned.Y);
                        double distanceYTop = Math.Abs(ptCoMin.Y - ptCOMPinned.Y);

                        // Each axis takes the greater of its two distances. The view extends that
                        // far both ways from the pinned object.
                        double xSpanMetres = distanceXLeft > distanceXRight ? distanceXLeft : distanceXRight;
                        double ySpanMetres = distanceYBottom > distanceYTop ? distanceYBottom : distanceYTop;

                        //Now we need to find out how many pixels per unit will be required to accommodate the pinned object span.
                        //But we are not allowed to zoom in below (or out above) certain values so check the span range.
                        if (xSpanMetres > MaxSliderRange)
                        {
                            xSpanMetres = MaxSliderRange;
                        }
                        else if (xSpanMetres < MinObjectSpanMetresWhenZoomingToFit)
                        {
                            xSpanMetres = MinObjectSpanMetresWhenZoomingToFit;
                        }

                        if (ySpanMetres > MaxSliderRange)
                        {
                            ySpanMetres = MaxSliderRange;
                        }
                        else if (ySpanMetres < MinObjectSpanMetresWhenZoomingToFit)
                        {
                            ySpanMetres = MinObjectSpanMetresWhenZoomingToFit;
                        }

                        //Work out the candidate pixels per unit: given the span from the pinned object (in metres) and half the width and height of the client area in pixels.
                        double pixelXPerMetresCandidate = ((this.Width / 2.0) / xSpanMetres);
                        double pixelYPerMetresCandidate = ((this.Height / 2.0) / ySpanMetres);

                        //Use whichever is smaller.
                        if (pixelXPerMetresCandidate < pixelYPerMetresCandidate)
                        {
                            m_PixelsPerMetre = (float)pixelXPerMetresCandidate;
                        }
                        else
                        {
                            m_PixelsPerMetre = (float)pixelYPerMetresCandidate;
                        }

                        //Shrink down a bit so as to leave some borders around the edges.
                        m_PixelsPerMetre = m_PixelsPerMetre * 0.8f;

                        //Finally calculate the updated client area in metres based on the new factor.
                        m_ClientSizeMetres = new Size2F(this.Width / m_PixelsPerMetre, this.Height / m_PixelsPerMetre);
                    }

                    //Convert from metres to pixels.
                    ReCalculatePanPositionPixelsFromClientOriginRelMetres();
                    CreateBackdropGeometryFromModel();
                    CreateRegionGeometryWithGlobalOffsetRemoved();
                    RefreshAll();

                    // Listeners are told the zoom centre is the middle of the control, whichever
                    // branch ran.
                    if (this.ZoomChangeEvent != null)
                    {
                        //Raise event with zoom centre at chart centre
                        this.ZoomChangeEvent(new System.Drawing.Point(this.Width / 2, this.Height / 2), m_PixelsPerMetre);
                    }

                    // The display state has changed, so it is marked to be written out.
                    this.DumpRequired = true;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void ZoomAtPoint(System.Drawing.Point clientPoint, float newPixelsPerUnit)
        {
            try
            {
                //Firstly, work out the zoom point relative to the client area (panel area) in pixels.
                m_ZRelPixels = new Vector2(clientPoint.X, this.ClientRectangle.Height - clientPoint.Y);

                //Second, calculate the same point in metres using the old pixels per metres.
                Vector2 zRelMetres = new Vector2(m_ZRelPixels.X / m_PixelsPerMetre, m_ZRelPixels.Y / m_PixelsPerMetre);

                //Additionally, we will need to know this absolute global coordinate to do the reverse calculation.
                m_ZAbsMetres = new Vector2(m_ClientOriginRelMetres.X + zRelMetres.X, m_ClientOriginRelMetres.Y + zRelMetres.Y);

                //Now apply the new zoom settings.
                m_PixelsPerMetre = newPixelsPerUnit;

                //Recalculate the position relative to the same clicked point.
                Vector2 zRelMetres2 = new Vector2(m_ZRelPixels.X / m_PixelsPerMetre, m_ZRelPixels.Y / m_PixelsPerMetre);

                //Work out the client window origin relative to the centre of the view (the point clicked on).
                m_ClientOriginRelMetres.X = m_ZAbsMetres.X - zRelMetres2.X;
                m_ClientOriginRelMetres.Y = m_ZAbsMetres.Y - zRelMetres2.Y;
                m_ClientSizeMetres.Width = this.ClientRectangle.Width / m_PixelsPerMetre;
                m_ClientSizeMetres.Height = this.ClientRectangle.Height / m_PixelsPerMetre;
                // The pixel pan is refreshed from the new origin before redrawing.
                ReCalculatePanPositionPixelsFromClientOriginRelMetres();

                RefreshAll();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Each brush is rebuilt from its stored base colour rather than its current one, so
        /// repeated calls do not compound.
        /// </summary>
        public void SetBrightness(double amountBrighter)
        {
            try
            {
                // The brushes are passed by reference because they may be replaced with new brush
                // objects.
                Utilities.SetBrushBrightness(m_BackdropGeometryColor, ref m_BackdropGeometryBrush, amountBrighter);

                //Main colour set for all text - ensures it's readable.
                Utilities.SetBrushBrightness(m_MouseCoordTextLabelColor, ref m_MouseCoordTextLabelBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_TopLeftInfoTextLabelColor, ref m_TopLeftInfoTextLabelBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_TopRightInfoTextLabelColor, ref m_TopRightInfoTextLabelBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_BottomLeftInfoTextLabelColor, ref m_BottomLeftInfoTextLabelBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_BottomRightInfoTextLabelColor, ref m_BottomRightInfoTextLabelBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_TopLeftInfoTextDataColor, ref m_TopLeftInfoTextDataBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_TopRightInfoTextDataColor, ref m_TopRightInfoTextDataBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_BottomLeftInfoTextDataColor, ref m_BottomLeftInfoTextDataBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_BottomRightInfoTextDataColor, ref m_BottomRightInfoTextDataBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_ObjectTextColor, ref m_ObjectTextBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_HighlightColor, ref m_HighlightBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_PinColor, ref m_PinBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_BeaconBodyColor, ref m_BeaconBodyBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_BeaconTopBottomColor, ref m_BeaconTopBottomBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_VehicleCRPColor, ref m_VehicleCRPBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WayPointColor, ref m_WayPointBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_FixPointAcceptedColor, ref m_FixPointAcceptedBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_FixPointRejectedColor, ref m_FixPointRejectedBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_VehicleReferencePointColor, ref m_VehicleReferencePointBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_GridLineColor, ref m_GridLineBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_GridTextColor, ref m_GridTextBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_CompassRingColor, ref m_CompassRingBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_NorthSymbolColor, ref m_NorthSymbolBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_NorthRingColor, ref m_NorthRingBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_BannerColor, ref m_BannerBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_RangeBearingColor, ref m_RangeBearingBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_RegionColor, ref m_RegionBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_HitRegionColor, ref m_HitRegionBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RegionFillColor, ref m_RegionFillBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_HitRegionFillColor, ref m_HitRegionFillBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_RunLineActiveColor, ref m_RunLineActiveBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RunLineInActiveColor, ref m_RunLineInActiveBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_WatchCircleNotTriggeredColor, ref m_WatchCircleNotTriggeredBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WatchCircleNotTriggeredFillColor, ref m_WatchCircleNotTriggeredFillBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WatchCircleWarningColor, ref m_WatchCircleWarningBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WatchCircleAlarmColor, ref m_WatchCircleAlarmBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WatchCircleWarningLineColor, ref m_WatchCircleWarningLineBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_WatchCircleAlarmLineColor, ref m_WatchCircleAlarmLineBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_ErrorEllipseColor, ref m_ErrorEllipseBrush, amountBrighter);

                Utilities.SetBrushBrightness(m_RangeLineTxColor, ref m_RangeLineTxBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RangeLineRxGoodColor, ref m_RangeLineRxGoodBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RangeLineRxNotUsedColor, ref m_RangeLineRxNotUsedBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RangeLineRxSoSoColor, ref m_RangeLineRxSoSoBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RangeLineRxBadColor, ref m_RangeLineRxBadBrush, amountBrighter);
                Utilities.SetBrushBrightness(m_RangeLineInformationColor, ref m_RangeLineInformationBrush, amountBrighter);

                // Chart objects hold their own brushes, so each one is adjusted as well to keep
                // all drawing in step.
                foreach (KeyValuePair<long, ChartObject> pair in m_ChartObjects)
                {
                    pair.Value.SetBrightness(amountBrighter);
                }

                RefreshAll();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        internal ChartObject GetChartObject(long uid)
        {
            ChartObject co = null;

            try
            {
                // A value of -1 is treated as no object and returns null without a lookup.
                if (uid != -1L)
                {
                    // A missing key also returns null instead of throwing.
                    if (m_ChartObjects.ContainsKey(uid))
                    {
                        co = m_ChartObjects[uid];
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return co;
        }

        public void SaveJobSpecifiXML(ref XmlDocument doc, ref XmlElement element)
        {
            // A null element is skipped silently, so no attributes or child overlays are written.
            if (element == null)
            {
                return;
            }

            try
            {
                XMLHelper.SaveAttribute(ref doc, ref element, "MaximumHistoryForAllObjects", m_nMaximumHistoryForAllObjects);
                XMLHelper.SaveAttribute(ref doc, ref element, "TopLeftLabel", m_TopLeftLabel);
                XMLHelper.SaveAttribute(ref doc, ref element, "TopRightLabel", m_TopRightLabel);
                XMLHelper.SaveAttribute(ref doc, ref element, "BottomLeftLabel", m_BottomLeftLabel);
                XMLHelper.SaveAttribute(ref doc, ref element, "BottomRightLabel", m_BottomRightLabel);

                XMLHelper.SaveAttribute(ref doc, ref element, "HighQualityRendering", this.m_bHighQualityRendering);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowBannerMessage", this.m_bShowBannerMessage);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowBackdrop", this.m_bShowBackdrop);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowHistory", this.m_bShowHistory);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowCourseMadeGoodArrows", this.m_bShowCourseMadeGoodArrows);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowScaleBar", this.m_bShowScaleBar);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowHeadingArrows", this.m_bShowHeadingArrows);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowRangeBearingLines", this.m_bShowRangeBearingLines);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowRangeBearingLargeFont", this.m_bShowRangeBearingLargeFont);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowPulsedAcousticPaths", this.m_bShowPulsedAcousticPaths);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowAcousticPaths", this.m_bShowAcousticPaths);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowWatchCircles", this.m_bShowWatchCircles);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowWayPoints", this.m_bShowWayPoints);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowFixPoints", this.m_bShowFixPoints);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowVehicleReferencePoints", this.m_bShowVehicleReferencePoints);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowRunLines", this.m_bShowRunLines);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowInfoText", this.m_bShowInfoText);

                XMLHelper.SaveAttribute(ref doc, ref element, "ShowPolarGrid", this.m_bShowPolarGrid);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowPolarCompassRing", this.m_bShowPolarCompassRing);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowPolarNSEWAxes", this.m_bShowPolarNSEWAxes);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowMiniNorthUpSymbol", this.m_bShowMiniNorthUpSymbol);

                //Enums are encoded as strings to make them easier to read.
                XMLHelper.SaveEnumAttribute<ChartOrientation>(ref doc, ref element, "m_ChartOrientation", this.m_ChartOrientation);
                XMLHelper.SaveEnumAttribute<GridStyle>(ref doc, ref element, "m_GridStyle", this.m_GridStyle);

                XMLHelper.SaveAttribute(ref doc, ref element, "ShowCurvedAcousticPaths", m_bShowCurvedAcousticPaths);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowAnimatedAcousticPaths", m_bShowAnimatedAcousticPaths);

                XMLHelper.SaveAttribute(ref doc, ref element, "ShowBeaconLabels", m_bShowBeaconLabels);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowWayPointLabels", m_bShowWayPointLabels);
                XMLHelper.SaveAttribute(ref doc, ref element, "ShowVehicleReferencePointLabels", m_bShowVehicleReferencePointLabels);

                XMLHelper.SaveAttribute(ref doc, ref element, "ShowCalibratingBeaconAnimation", m_bShowCalibratingBeaconAnimation);

                XMLHelper.SaveAttribute(ref doc, ref element, "AllowPanning", m_bAllowPanning);

                XMLHelper.SaveEnumAttribute<UIMode>(ref doc, ref element, "InteractionMode", this.m_InteractionMode);

                //Run line spacing values.
                XMLHelper.SaveEnumAttribute<RunLineType>(ref doc, ref element, "SelectedRunLineType", this.m_SelectedRunLineType);
                XMLHelper.SaveAttribute(ref doc, ref element, "SelectedRunLineSpacingMetres", this.m_SelectedRunLineSpacingMetres);
                XMLHelper.SaveAttribute(ref doc, ref element, "SelectedRunLineCount", this.m_SelectedRunLineCount);

                XMLHelper.SaveAttribute(ref doc, ref element, "ErrorEllipseScaleFactor", this.m_ErrorEllipseScaleFactor);

                //We also save the backdrop geometry line width - it's one that users might want to tweak.
                XMLHelper.SaveAttribute(ref doc, ref element, "BackdropGeometryLineWidth", (double)m_BackdropGeometryLineWidth);

                XMLHelper.SaveAttribute(ref doc, ref element, "PinnedObject", this.m_PinnedObject);

                // With no pinned object, the origin is saved as its position.
                Point2D ptPinnedObjectCurrentPositionMetres = this.GetPinnedChartObject()?.PrimaryPositionMetres ?? new Point2D(0.0, 0.0);

                XMLHelper.SavePoint2D(ref doc, ref element, "PinnedObjectPositionMetres", ptPinnedObjectCurrentPositionMetres);

                // The view state is saved in its raw internal form: scale, origin, client size and
                // the last zoom point. This lets a reload restore the same view without
                // recomputing the extents.
                XMLHelper.SaveAttribute(ref doc, ref element, "PixelsPerUnit", (double)this.m_PixelsPerMetre);
                XMLHelper.SavePoint2D(ref doc, ref element, "MouseCoordinateMetres", this.m_MouseCoordinateMetres);
                XMLHelper.SavePoint2F(ref doc, ref element, "MouseCoordinatePixels", this.m_MouseCoordinatePixels);
                XMLHelper.SavePoint2F(ref doc, ref element, "PanPositionPixels", this.m_PanPositionPixels);
                XMLHelper.SavePoint2F(ref doc, ref element, "CentrePositionPixels", this.m_CentrePositionPixels);
                XMLHelper.SavePoint2D(ref doc, ref element, "GlobalOffsetMetres", this.m_GlobalOffsetMetres);
                XMLHelper.SaveRectF(ref doc, ref element, "BackdropGeometryBoundsMetres", this.m_BackdropGeometryBoundsMetres);

                XMLHelper.SavePoint2F(ref doc, ref element, "ClientOriginRelMetres", this.m_ClientOriginRelMetres);
                XMLHelper.SaveSizeF(ref doc, ref element, "ClientSizeMetres", this.m_ClientSizeMetres);
                XMLHelper.SavePoint2F(ref doc, ref element, "ZRelPixels", this.m_ZRelPixels);
                XMLHelper.SavePoint2F(ref doc, ref element, "ZAbsMetres", this.m_ZAbsMetres);

                // Each overlay collection is written as repeated child elements under a fixed tag
                // name, in this order. A reader has to use the same tags.
                foreach (RunLineTemplate rt in m_RunLineTemplates)
                {
                    rt.SaveXML(ref doc, ref element, "RunLineTemplate");
                }

                foreach (RangeBearingLine rb in m_RangeBearingLines)
                {
                    rb.SaveXML(ref doc, ref element, "RangeBearingLine");
                }

                foreach (PolyRegion pr in m_Regions)
                {
                    pr.SaveXML(ref doc, ref element, "Region");
                }

                foreach (StaticPath sp in m_StaticPaths)
                {
                    sp.SaveXML(ref doc, ref element, "StaticPath");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
