/*
 * Releases the control's Direct2D, DirectWrite and cursor resources, and maps a click in logical
 * pixels onto chart objects, poly regions, range-bearing lines and run-line elements. Each hit
 * test converts model metres to pixels with
 * ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip, so every distance is measured in
 * pixels and compared against HitTestTolerance. Items share an IsHit flag: a test clears the flags
 * of its own kind and then sets the flag on whatever it returns. Most methods catch exceptions,
 * log them through WindowsEvent.Log and return whatever result they had built so far, which is
 * often null.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using SharpDX;
using SharpDX.Mathematics.Interop;
using D2D = SharpDX.Direct2D1;
using DXGI = SharpDX.DXGI;
using DW = SharpDX.DirectWrite;
using WIC = SharpDX.WIC;

namespace Ixmebex.UI
{
	public sealed partial class D2DChartCore : UserControl
	{
		/// <summary>
		/// Disposes each held resource and sets its field to null, so a repeat call finds nothing
		/// left to release and a null field marks a resource as gone. One try block covers every
		/// step, so an exception from any Dispose is logged and all the fields after it stay set.
		/// </summary>
		private void DestroyResources()
		{
			try
			{
				if (m_BackdropGeometryBrush != null)
				{
					m_BackdropGeometryBrush.Dispose();
					m_BackdropGeometryBrush = null;
				}
				if (m_MouseCoordTextLabelFormat != null)
				{
					m_MouseCoordTextLabelFormat.Dispose();
					m_MouseCoordTextLabelFormat = null;
				}
				if (m_ObjectTextFormat != null)
				{
					m_ObjectTextFormat.Dispose();
					m_ObjectTextFormat = null;
				}
				if (m_TopLeftInfoTextLabelFormat != null)
				{
					m_TopLeftInfoTextLabelFormat.Dispose();
					m_TopLeftInfoTextLabelFormat = null;
				}
				if (m_TopRightInfoTextLabelFormat != null)
				{
					m_TopRightInfoTextLabelFormat.Dispose();
					m_TopRightInfoTextLabelFormat = null;
				}
				if (m_BottomLeftInfoTextLabelFormat != null)
				{
					m_BottomLeftInfoTextLabelFormat.Dispose();
					m_BottomLeftInfoTextLabelFormat = null;
				}
				if (m_BottomRightInfoTextLabelFormat != null)
				{
					m_BottomRightInfoTextLabelFormat.Dispose();
					m_BottomRightInfoTextLabelFormat = null;
				}
				if (m_TopLeftInfoTextDataFormat != null)
				{
					m_TopLeftInfoTextDataFormat.Dispose();
					m_TopLeftInfoTextDataFormat = null;
				}
				if (m_TopRightInfoTextDataFormat != null)
				{
					m_TopRightInfoTextDataFormat.Dispose();
					m_TopRightInfoTextDataFormat = null;
				}
				if (m_BottomLeftInfoTextDataFormat != null)
				{
					m_BottomLeftInfoTextDataFormat.Dispose();
					m_BottomLeftInfoTextDataFormat = null;
				}
				if (m_BottomRightInfoTextDataFormat != null)
				{
					m_BottomRightInfoTextDataFormat.Dispose();
					m_BottomRightInfoTextDataFormat = null;
				}
				if (m_RangeBearingTextFormat != null)
				{
					m_RangeBearingTextFormat.Dispose();
					m_RangeBearingTextFormat = null;
				}
				if (m_RangeBearingTextFormatLarger != null)
				{
					m_RangeBearingTextFormatLarger.Dispose();
					m_RangeBearingTextFormatLarger = null;
				}
				if (m_GridTextFormat != null)
				{
					m_GridTextFormat.Dispose();
					m_GridTextFormat = null;
				}
				if (m_BannerTextFormat != null)
				{
					m_BannerTextFormat.Dispose();
					m_BannerTextFormat = null;
				}
				// Only the elements of m_RingScaleTextFormat are disposed and cleared; the array
				// itself is kept, and it has to be non-null for this loop to run.
				for (int nPin = 0; nPin < m_RingScaleTextFormat.Length; nPin++)
				{
					if (m_RingScaleTextFormat[nPin] != null)
					{
						m_RingScaleTextFormat[nPin].Dispose();
						m_RingScaleTextFormat[nPin] = null;
					}
				}
				// m_Layer is released after all the text formats and before the cursors and
				// brushes; each block does not depend on any other, so changing the order changes
				// only which fields a thrown exception leaves set.
				if (m_Layer != null)
				{
					m_Layer.Dispose();
					m_Layer = null;
				}
				if (m_HandCursor != null)
				{
					m_HandCursor.Dispose();
					m_HandCursor = null;
				}
				if (m_AddWPCursor != null)
				{
					m_AddWPCursor.Dispose();
					m_AddWPCursor = null;
				}
				if (m_RangeBearingCursor != null)
				{
					m_RangeBearingCursor.Dispose();
					m_RangeBearingCursor = null;
				}
				if (m_RunLineCursor != null)
				{
					m_RunLineCursor.Dispose();
					m_RunLineCursor = null;
				}
				if (m_CrossCursor != null)
				{
					m_CrossCursor.Dispose();
					m_CrossCursor = null;
				}
				if (m_MoveCursor != null)
				{
					m_MoveCursor.Dispose();
					m_MoveCursor = null;
				}
				if (m_BackgroundBitmap != null)
				{
					m_BackgroundBitmap.Dispose();
					m_BackgroundBitmap = null;
				}
				if (m_MouseCoordTextLabelBrush != null)
				{
					m_MouseCoordTextLabelBrush.Dispose();
					m_MouseCoordTextLabelBrush = null;
				}
				if (m_TopLeftInfoTextLabelBrush != null)
				{
					m_TopLeftInfoTextLabelBrush.Dispose();
					m_TopLeftInfoTextLabelBrush = null;
				}
				if (m_TopRightInfoTextLabelBrush != null)
				{
					m_TopRightInfoTextLabelBrush.Dispose();
					m_TopRightInfoTextLabelBrush = null;
				}
				if (m_BottomLeftInfoTextLabelBrush != null)
				{
					m_BottomLeftInfoTextLabelBrush.Dispose();
					m_BottomLeftInfoTextLabelBrush = null;
				}
				if (m_BottomRightInfoTextLabelBrush != null)
				{
					m_BottomRightInfoTextLabelBrush.Dispose();
					m_BottomRightInfoTextLabelBrush = null;
				}
				if (m_TopRightInfoTextDataBrush != null)
				{
					m_TopRightInfoTextDataBrush.Dispose();
					m_TopRightInfoTextDataBrush = null;
				}
				if (m_TopLeftInfoTextDataBrush != null)
				{
					m_TopLeftInfoTextDataBrush.Dispose();
					m_TopLeftInfoTextDataBrush = null;
				}
				if (m_BottomRightInfoTextDataBrush != null)
				{
					m_BottomRightInfoTextDataBrush.Dispose();
					m_BottomRightInfoTextDataBrush = null;
				}
				if (m_BottomLeftInfoTextDataBrush != null)
				{
					m_BottomLeftInfoTextDataBrush.Dispose();
					m_BottomLeftInfoTextDataBrush = null;
				}
				if (m_ObjectTextBrush != null)
				{
					m_ObjectTextBrush.Dispose();
					m_ObjectTextBrush = null;
				}
				if (m_RangeBearingBrush != null)
				{
					m_RangeBearingBrush.Dispose();
					m_RangeBearingBrush = null;
				}
				if (m_RegionBrush != null)
				{
					m_RegionBrush.Dispose();
					m_RegionBrush = null;
				}
				if (m_HitRegionBrush != null)
				{
					m_HitRegionBrush.Dispose();
					m_HitRegionBrush = null;
				}
				if (m_RegionFillBrush != null)
				{
					m_RegionFillBrush.Dispose();
					m_RegionFillBrush = null;
				}
				if (m_HitRegionFillBrush != null)
				{
					m_HitRegionFillBrush.Dispose();
					m_HitRegionFillBrush = null;
				}
				if (m_RunLineActiveBrush != null)
				{
					m_RunLineActiveBrush.Dispose();
					m_RunLineActiveBrush = null;
				}
				if (m_RunLineInActiveBrush != null)
				{
					m_RunLineInActiveBrush.Dispose();
					m_RunLineInActiveBrush = null;
				}
				if (m_WatchCircleNotTriggeredBrush != null)
				{
					m_WatchCircleNotTriggeredBrush.Dispose();
					m_WatchCircleNotTriggeredBrush = null;
				}
				if (m_WatchCircleNotTriggeredFillBrush != null)
				{
					m_WatchCircleNotTriggeredFillBrush.Dispose();
					m_WatchCircleNotTriggeredFillBrush = null;
				}
				if (m_WatchCircleWarningBrush != null)
				{
					m_WatchCircleWarningBrush.Dispose();
					m_WatchCircleWarningBrush = null;
				}
				if (m_WatchCircleAlarmBrush != null)
				{
					m_WatchCircleAlarmBrush.Dispose();
					m_WatchCircleAlarmBrush = null;
				}
				if (m_WatchCircleWarningLineBrush != null)
				{
					m_WatchCircleWarningLineBrush.Dispose();
					m_WatchCircleWarningLineBrush = null;
				}
				if (m_WatchCircleAlarmLineBrush != null)
				{
					m_WatchCircleAlarmLineBrush.Dispose();
					m_WatchCircleAlarmLineBrush = null;
				}
				if (m_ErrorEllipseBrush != null)
				{
					m_ErrorEllipseBrush.Dispose();
					m_ErrorEllipseBrush = null;
				}
				if (m_RangeLineTxBrush != null)
				{
					m_RangeLineTxBrush.Dispose();
					m_RangeLineTxBrush = null;
				}
				if (m_RangeLineRxNotUsedBrush != null)
				{
					m_RangeLineRxNotUsedBrush.Dispose();
					m_RangeLineRxNotUsedBrush = null;
				}
				if (m_RangeLineRxGoodBrush != null)
				{
					m_RangeLineRxGoodBrush.Dispose();
					m_RangeLineRxGoodBrush = null;
				}
				if (m_RangeLineRxSoSoBrush != null)
				{
					m_RangeLineRxSoSoBrush.Dispose();
					m_RangeLineRxSoSoBrush = null;
				}
				if (m_RangeLineRxBadBrush != null)
				{
					m_RangeLineRxBadBrush.Dispose();
					m_RangeLineRxBadBrush = null;
				}
				if (m_RangeLineInformationBrush != null)
				{
					m_RangeLineInformationBrush.Dispose();
					m_RangeLineInformationBrush = null;
				}
				if (m_BackgroundBrush != null)
				{
					m_BackgroundBrush.Dispose();
					m_BackgroundBrush = null;
				}
				if (m_BackgroundBrushTransparent != null)
				{
					m_BackgroundBrushTransparent.Dispose();
					m_BackgroundBrushTransparent = null;
				}
				if (m_HighlightBrush != null)
				{
					m_HighlightBrush.Dispose();
					m_HighlightBrush = null;
				}
				if (m_PinBrush != null)
				{
					m_PinBrush.Dispose();
					m_PinBrush = null;
				}
				if (m_BeaconBodyBrush != null)
				{
					m_BeaconBodyBrush.Dispose();
					m_BeaconBodyBrush = null;
				}
				if (m_BeaconTopBottomBrush != null)
				{
					m_BeaconTopBottomBrush.Dispose();
					m_BeaconTopBottomBrush = null;
				}
				if (m_VehicleCRPBrush != null)
				{
					m_VehicleCRPBrush.Dispose();
					m_VehicleCRPBrush = null;
				}
				if (m_WayPointBrush != null)
				{
					m_WayPointBrush.Dispose();
					m_WayPointBrush = null;
				}
				if (m_FixPointAcceptedBrush != null)
				{
					m_FixPointAcceptedBrush.Dispose();
					m_FixPointAcceptedBrush = null;
				}
				if (m_FixPointRejectedBrush != null)
				{
					m_FixPointRejectedBrush.Dispose();
					m_FixPointRejectedBrush = null;
				}
				if (m_VehicleReferencePointBrush != null)
				{
					m_VehicleReferencePointBrush.Dispose();
					m_VehicleReferencePointBrush = null;
				}
				if (m_GridLineBrush != null)
				{
					m_GridLineBrush.Dispose();
					m_GridLineBrush = null;
				}
				if (m_GridTextBrush != null)
				{
					m_GridTextBrush.Dispose();
					m_GridTextBrush = null;
				}
				if (m_CompassRingBrush != null)
				{
					m_CompassRingBrush.Dispose();
					m_CompassRingBrush = null;
				}
				if (m_NorthSymbolBrush != null)
				{
					m_NorthSymbolBrush.Dispose();
					m_NorthSymbolBrush = null;
				}
				if (m_NorthRingBrush != null)
				{
					m_NorthRingBrush.Dispose();
					m_NorthRingBrush = null;
				}
				if (m_BannerBrush != null)
				{
					m_BannerBrush.Dispose();
					m_BannerBrush = null;
				}

				// Stroke styles follow the brushes; m_HitTestStrokeStyle is among them, and
				// HitTestChartObject passes it to StrokeContainsPoint.
				if (m_RangeBearingStrokeStyle != null)
				{
					m_RangeBearingStrokeStyle.Dispose();
					m_RangeBearingStrokeStyle = null;
				}
				if (m_RunLineStrokeStyleSolid != null)
				{
					m_RunLineStrokeStyleSolid.Dispose();
					m_RunLineStrokeStyleSolid = null;
				}
				if (m_RunLineStrokeStyleDotted != null)
				{
					m_RunLineStrokeStyleDotted.Dispose();
					m_RunLineStrokeStyleDotted = null;
				}
				if (m_WatchCircleStrokeStyle != null)
				{
					m_WatchCircleStrokeStyle.Dispose();
					m_WatchCircleStrokeStyle = null;
				}
				if (m_HitTestStrokeStyle != null)
				{
					m_HitTestStrokeStyle.Dispose();
					m_HitTestStrokeStyle = null;
				}
				if (m_NorthSymbolStrokeStyle != null)
				{
					m_NorthSymbolStrokeStyle.Dispose();
					m_NorthSymbolStrokeStyle = null;
				}

				// Geometry objects, including the shapes for the north symbol and the beacons.
				if (m_NorthSymbolGeometryOutLine != null)
				{
					m_NorthSymbolGeometryOutLine.Dispose();
					m_NorthSymbolGeometryOutLine = null;
				}
				if (m_NorthNGeometryOutLine != null)
				{
					m_NorthNGeometryOutLine.Dispose();
					m_NorthNGeometryOutLine = null;
				}
				if (m_NorthSymbolGeometryFill != null)
				{
					m_NorthSymbolGeometryFill.Dispose();
					m_NorthSymbolGeometryFill = null;
				}
				if (m_MobileBeaconGeometry != null)
				{
					m_MobileBeaconGeometry.Dispose();
					m_MobileBeaconGeometry = null;
				}
				if (m_ReferenceBeaconGeometry != null)
				{
					m_ReferenceBeaconGeometry.Dispose();
					m_ReferenceBeaconGeometry = null;
				}
				// The bound is a fixed four rather than the array length, so
				// m_CalibratingBeaconGeometries must hold at least four slots; a shorter array
				// would throw here and skip the disposal of m_DrawingStateBlock.
				for (int nPin = 0; nPin < 4; nPin++)
				{
					if (m_CalibratingBeaconGeometries[nPin] != null)
					{
						m_CalibratingBeaconGeometries[nPin].Dispose();
						m_CalibratingBeaconGeometries[nPin] = null;
					}
				}

				if (m_DrawingStateBlock != null)
				{
					m_DrawingStateBlock.Dispose();
					m_DrawingStateBlock = null;
				}
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}
		}

		/// <summary>
		/// Clears IsHit on every chart object, every range-bearing line and every element of every
		/// run-line template. It does not reset the IsHit flag on the templates themselves or on
		/// poly regions; ClearPolyRegionHitState handles the regions.
		/// </summary>
		private void ClearHitTestState()
		{
			try
			{
				foreach (ChartObject chartObject in m_ChartObjects.Values)
				{
					chartObject.IsHit = false;
				}
				foreach (RangeBearingLine rangeBearingLine in m_RangeBearingLines)
				{
					rangeBearingLine.IsHit = false;
				}
				foreach (RunLineTemplate runLineTemplate in m_RunLineTemplates)
				{
					foreach (RunLineElement runLineElement in runLineTemplate.Elements)
					{
						runLineElement.IsHit = false;
					}
				}
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}
		}

		/// <summary>
		/// Returns the chart object under a click, or null, in two stages. The first stage picks
		/// the object whose primary position is nearest the click and strictly within
		/// HitTestTolerance. For example, a click at (100,100) and an object at (103,104) are 5
		/// pixels apart, and the object qualifies only if 5 &lt; HitTestTolerance. The second stage
		/// runs only if the first finds nothing; it returns the first object whose scalable shape
		/// has a stroke passing under the click. When the method finishes normally, only the
		/// returned object has IsHit set.
		/// </summary>
		private ChartObject HitTestChartObject(Vector2 clickPointPixels, ObjectType typeToMatch = ObjectType.All)
		{
			double nMinimumDist = double.MaxValue;
			ChartObject chartObjectNearest = null;

			try
			{
				//Method 1: Distance from the click point to the primary position of each object.
				foreach (ChartObject chartObject in m_ChartObjects.Values)
				{
					chartObject.IsHit = false;
				}
				foreach (ChartObject chartObject in m_ChartObjects.Values)
				{
					// typeToMatch is a bit mask: an object is tested only if its ObjectType shares
					// a bit with it, and an object whose type is 0 never matches.
					if ((chartObject.ObjectType & typeToMatch) == 0)
						continue; //Not the object type that we are interested in.

					// These show-flag filters apply only to the first stage; the stroke test below
					// checks only the type mask and whether the object has a shape.
					if (chartObject.ObjectType == ObjectType.WayPoint && m_bShowWayPoints == false)
						continue; //Object is a WP and we aren't showing WPs.
					if (chartObject.ObjectType == ObjectType.FixPoint && m_bShowFixPoints == false)
						continue; //Object is a FP and we aren't showing FPs.
					if (chartObject.ObjectType == ObjectType.VehicleReferencePoint && m_bShowVehicleReferencePoints == false)
						continue; //Object is a VRP and we aren't showing VRPs.

					//Convert the object position from model metres to client pixels
					Vector2 pixelsPositionOfObjectPrimary =
						ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(chartObject.PrimaryPositionMetres);
					Vector2 distVector = clickPointPixels - pixelsPositionOfObjectPrimary;
					double nDist = Math.Sqrt(distVector.X * distVector.X + distVector.Y * distVector.Y);
					// The comparison is strict, so a distance exactly equal to the tolerance
					// misses; on an equal distance the object found first keeps the hit.
					if (nDist < HitTestTolerance)
					{
						if (nDist < nMinimumDist)
						{
							nMinimumDist = nDist;
							chartObjectNearest = chartObject;
						}
					}
				}
				//Method 2: Check if the client point is on the stroke of the ChartObject ScalableShape.
				if (chartObjectNearest == null)
				{
					// The pinned rotation-and-pan matrix is the same for every object, so it is
					// computed once, outside the loop.
					Matrix3x2 chartPinnedTranslationAndRotation = CalculateChartPinnedObjectRotationAndPanMatrix();

					foreach (ChartObject chartObject in m_ChartObjects.Values)
					{
						if ((chartObject.ObjectType & typeToMatch) == 0 || chartObject.ScalableShape == null)
							continue; //Not the object type that we are interested in, or object has no shape to test

						// The shape is defined in the object's own metres. The combined matrix
						// applies four steps from left to right: rotate by 360 minus the heading
						// (only if the heading is valid), move to the object's position relative
						// to the client origin after the global offset is removed, scale by pixels
						// per metre, then apply the pinned rotation and pan. This places the shape
						// in the same pixel space as the click.
						Point2D positionRelMeasurementOrigin = chartObject.PrimaryPositionMetres - m_GlobalOffsetMetres;
						Matrix3x2 objectTransform = Matrix3x2.Identity;
						if (chartObject.PrimaryHeadingValid)
							objectTransform = Matrix3x2RotationDegrees(360f - (float)chartObject.PrimaryHeading);

						Matrix3x2 objectPositionTransform = Matrix3x2.Translation(
							-m_ClientOriginRelMetres.X + (float)positionRelMeasurementOrigin.X,
							-m_ClientOriginRelMetres.Y + (float)positionRelMeasurementOrigin.Y);
						Matrix3x2 modelMetresToLogicalPixelsTransform =
							Matrix3x2.Scaling(m_PixelsPerMetre, m_PixelsPerMetre);
						Matrix3x2 combinedTransform = objectTransform * objectPositionTransform * modelMetresToLogicalPixelsTransform * chartPinnedTranslationAndRotation;
						// Tests the click against a 3-pixel stroke using m_HitTestStrokeStyle,
						// with a flattening tolerance of 0.1. The result is the first match in the
						// enumeration order of m_ChartObjects.Values, not the nearest one.
						if (chartObject.ScalableShape.StrokeContainsPoint((RawVector2)clickPointPixels, 3f, m_HitTestStrokeStyle, (RawMatrix3x2?)(RawMatrix3x2)combinedTransform, 0.1f))
						{
							chartObjectNearest = chartObject;
							break; //Give up on the first one found because we are only concerned with the one that's on top.
						}
					}
				}
				if (chartObjectNearest != null)
					chartObjectNearest.IsHit = true;
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}

			return chartObjectNearest;
		}

		/// <summary>
		/// Resets IsHit only on regions in m_Regions; m_CurrentRegion is reset inside
		/// HitTestPolyRegions instead. Unlike the other methods here, this one has no exception
		/// handler.
		/// </summary>
		private void ClearPolyRegionHitState()
		{
			foreach (PolyRegion polyRegion in m_Regions)
			{
				polyRegion.IsHit = false;
			}
		}

		/// <summary>
		/// Returns the region whose hit distance is smallest, or null, and sets IsHit only on that
		/// region. If regions are hidden, the m_Regions flags are still cleared first and the
		/// method returns null. m_CurrentRegion is tested before the list, and because the
		/// comparison is strict it keeps the hit when a listed region reports the same distance.
		/// </summary>
		private PolyRegion HitTestPolyRegions(Vector2 clickPointPixels)
		{
			PolyRegion polyRegionHit = null;
			try
			{
				foreach (PolyRegion polyRegion in m_Regions)
				{
					polyRegion.IsHit = false;
				}
				if (m_bShowRegions)
				{
					double nMinimumDist = double.MaxValue;

					if (m_CurrentRegion != null)
					{
						m_CurrentRegion.IsHit = false;
						double thisDistance = double.MaxValue;
						// The distance reported by HitTestPolyRegion is the last edge distance it
						// computed, and that value is what ranks one region against another.
						if (HitTestPolyRegion(
								m_CurrentRegion,
								clickPointPixels,
								out thisDistance))
						{
							if (thisDistance < nMinimumDist)
							{
								nMinimumDist = thisDistance;
								polyRegionHit = m_CurrentRegion;
							}
						}
					}

					foreach (PolyRegion polyRegion in m_Regions)
					{
						double thisDistance = double.MaxValue;
						if (HitTestPolyRegion(
								polyRegion,
								clickPointPixels,
								out thisDistance))
						{
							if (thisDistance < nMinimumDist)
							{
								nMinimumDist = thisDistance;
								polyRegionHit = polyRegion;
							}
						}
					}
					if (polyRegionHit != null)
						polyRegionHit.IsHit = true;
				}
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}
			return polyRegionHit;
		}

		/// <summary>
		/// Reports a hit only for a region with at least four points whose first vertex lies
		/// strictly within HitTestTolerance pixels of the click. Nothing is caught here, so a
		/// conversion failure reaches the caller.
		/// </summary>
		private bool HitTestPolyRegionStartPoint(PolyRegion polyRegion, Vector2 clickPointPixels)
		{
			bool bHit = false;
			if (polyRegion.Region.Count >= 4)
			{
				Vector2 pixelsPosition =
					ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[0].Point);
				double nDist = Math.Sqrt(
					(pixelsPosition.X - clickPointPixels.X) * (pixelsPosition.X - clickPointPixels.X)
					+ (pixelsPosition.Y - clickPointPixels.Y) * (pixelsPosition.Y - clickPointPixels.Y));
				if (nDist < HitTestTolerance)
				{
					bHit = true;
				}
			}
			return bHit;
		}

		/// <summary>
		/// A region counts as hit if it is closed and contains the click, or if any edge lies
		/// strictly within tolerance. The edges run through Region[i-1]→Region[i] in order and
		/// finish with the closing edge back to Region[0]. Fewer than three points leaves the hit
		/// false and the distance at double.MaxValue. If the inside test already hit, the closing
		/// edge is skipped and the loop runs to the end, so the distance comes back as that of the
		/// edge from Region[n-2] to Region[n-1].
		/// </summary>
		private bool HitTestPolyRegion(PolyRegion polyRegion, Vector2 clickPointPixels, out double distance)
		{
			distance = double.MaxValue;
			bool bHit = false;

			if (polyRegion.IsClosed)
			{
				bHit = InsidePolygon(polyRegion, clickPointPixels);
			}
			if (polyRegion.Region.Count >= 3)
			{

				Vector2 pixelsPosition1 =
					ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[0].Point);
				Vector2 pixelsPosition2 = new Vector2(0f, 0f);

				// The loop stops at the first edge within tolerance, so the distance returned is
				// that edge's distance, not the smallest edge distance.
				for (int i = 1; i < polyRegion.Region.Count; i++)
				{

					pixelsPosition2 =
						ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[i].Point);

					distance = DistanceFromPointToLine(clickPointPixels, pixelsPosition1, pixelsPosition2);
					if (distance < HitTestTolerance)
					{
						bHit = true;
						break;
					}
					pixelsPosition1 = pixelsPosition2;
				}
				if (bHit == false)
				{
					pixelsPosition2 =
								ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[0].Point);

					distance = DistanceFromPointToLine(clickPointPixels, pixelsPosition1, pixelsPosition2);
					if (distance < HitTestTolerance)
					{
						bHit = true;
					}
				}
			}
			return bHit;
		}

		/// <summary>
		/// Winding-angle test: adds the signed angle that each edge, closing edge included,
		/// subtends at the click point. Around a point inside, the sum is about ±2π; for a point
		/// outside, the angles cancel to about 0, so the test splits at π. For example, for a
		/// square around the point, each of its four edges subtends π/2, giving 2π, so the point is
		/// inside. Polygons with fewer than three points are never inside.
		/// </summary>
		bool InsidePolygon(PolyRegion polyRegion, Point2D mousePointPixels)
		{

			double angle = 0.0;
			int n = polyRegion.Region.Count;
			if (n > 2)
			{
				for (int i = 0; i < n; i++)
				{
					Vector2 p1 = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[i].Point);
					// The index (i + 1) % n wraps the last vertex back to the first, so the
					// polygon is treated as closed whether or not IsClosed is set.
					Vector2 p2 = ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(polyRegion.Region[(i + 1) % n].Point);
					double x1, x2, y1, y2;

					x1 = p1.X - mousePointPixels.X;
					y1 = p1.Y - mousePointPixels.Y;
					x2 = p2.X - mousePointPixels.X;
					y2 = p2.Y - mousePointPixels.Y;

					angle += Angle2D(x1, y1, x2, y2);
				}
				if (Math.Abs(angle) < Math.PI)
					return false;
				else
					return true;
			}
			else
				return false;

		}

		/// <summary>
		/// Returns the signed turn from vector (x1,y1) to vector (x2,y2), folded into the range -π
		/// to π. For example, angles of 170° and -170° give -340°, which folds to +20°, so crossing
		/// the ±180° seam does not count as a near-full turn.
		/// </summary>
		double Angle2D(double x1, double y1, double x2, double y2)
		{

			double theta1 = Math.Atan2(y1, x1);
			double theta2 = Math.Atan2(y2, x2);
			double dtheta = theta2 - theta1;
			while (dtheta > Math.PI)
				dtheta -= (2 * Math.PI);
			while (dtheta < -Math.PI)
				dtheta += (2 * Math.PI);

			return (dtheta);
		}

		/// <summary>
		/// Tests each range-bearing line as the segment between its source and destination objects'
		/// primary positions. The first line strictly within tolerance is returned, which is not
		/// necessarily the nearest. Lines whose source or destination UID does not resolve through
		/// GetChartObject are skipped. All line flags are cleared first, even when lines are
		/// hidden.
		/// </summary>
		private RangeBearingLine HitTestRangeBearing(Vector2 clickPointPixels)
		{
			RangeBearingLine rangeBearingLine = null;

			try
			{
				foreach (RangeBearingLine rangeBearingLineAll in m_RangeBearingLines)
				{
					rangeBearingLineAll.IsHit = false;
				}
				if (m_bShowRangeBearingLines)
				{
					foreach (RangeBearingLine rangeBearingLineIter in m_RangeBearingLines)
					{
						ChartObject objSource = GetChartObject(rangeBearingLineIter.SourceUID);
						if (objSource == null)
							continue;
						ChartObject objDest = GetChartObject(rangeBearingLineIter.DestinationUID);
						if (objDest == null)
							continue;

						Vector2 pixelsPositionSource =
							ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(objSource.PrimaryPositionMetres);
						Vector2 pixelsPositionDest =
							ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(objDest.PrimaryPositionMetres);

						double nDist = DistanceFromPointToLine(clickPointPixels, pixelsPositionSource, pixelsPositionDest);

						if (nDist < HitTestTolerance)
						{
							rangeBearingLine = rangeBearingLineIter;
							rangeBearingLine.IsHit = true;
							break; //Don't bother searching any more
						}
					}
				}
				if (rangeBearingLine != null)
					rangeBearingLine.IsHit = true;
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}

			return rangeBearingLine;
		}

		/// <summary>
		/// Returns the first template, in list order, that has any element within tolerance; within
		/// that template, the nearest element wins. Both that element and its template get IsHit
		/// set. Element geometry is stored as metre offsets from the template's centre object, and
		/// templates whose centre object cannot be found are skipped. When run lines are hidden, no
		/// flags are reset and the method returns null.
		/// </summary>
		private RunLineTemplate HitTestRunLineTemplate(Vector2 clickPointPixels)
		{
			RunLineTemplate runLineTemplateHit = null;
			RunLineElement runLineElementHit = null;
			try
			{
				if (m_bShowRunLines)
				{
					//Reset the hit tests in preparation
					foreach (RunLineTemplate runLineTemplate in m_RunLineTemplates)
					{
						runLineTemplate.IsHit = false;
						foreach (RunLineElement runLineElement in runLineTemplate.Elements)
							runLineElement.IsHit = false;
					}

					double nMinimumDist = double.MaxValue;

					// nMinimumDist is not reset between templates, but the loop stops at the first
					// template that has any hit, so only one template's elements are ever ranked.
					foreach (RunLineTemplate runLineTemplate in m_RunLineTemplates)
					{
						ChartObject runLinePoint = GetChartObject(runLineTemplate.CentreUID);
						if (runLinePoint == null)
							continue;
						Point2D runLinePointPosition = runLinePoint.PrimaryPositionMetres;

						foreach (RunLineElement runLineElement in runLineTemplate.Elements)
						{
							//Runline_LineElement
							if (runLineElement is Runline_LineElement)
							{
								Runline_LineElement runLine_LineElement = runLineElement as Runline_LineElement;

								Vector2 pixelsFrom =
									ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(
									runLinePointPosition + runLine_LineElement.FromMetres);
								Vector2 pixelsTo =
									ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(
									runLinePointPosition + runLine_LineElement.ToMetres);

								double nDist = DistanceFromPointToLine(clickPointPixels, pixelsFrom, pixelsTo);

								if (nDist < HitTestTolerance)
								{
									if (nDist < nMinimumDist)
									{
										nMinimumDist = nDist;
										runLineElementHit = runLineElement;
									}
								}
							}
							//Runline_CircleElement
							else if (runLineElement is Runline_CircleElement)
							{
								Runline_CircleElement runLine_CircleElement = runLineElement as Runline_CircleElement;

								
								// This converted offset position is used as the circle's centre:
								// the code measures from it out to the circumference in the
								// click's direction.
								Point2D pixelsPositionTopLeft =
									ModelMetresToLogicalPixels_WithPinnedObjectTransform_NoYFlip(
									runLinePointPosition + runLine_CircleElement.OffsetMetres);
								double radiusPixels = runLine_CircleElement.RadiusMetres * m_PixelsPerMetre;


								// Measures the click's distance from the circumference, not from
								// the centre. For example, with the centre at (0,0) and a 50-pixel
								// radius, a click at (60,80) gives a unit direction of (0.6,0.8)
								// and a rim point q of (30,40), for a distance of 50. A click at
								// (30,40) gives 0.
								Point2D d = (Point2D)clickPointPixels - pixelsPositionTopLeft;
								Point2D d2 = d / d.Length;
								Point2D q = pixelsPositionTopLeft + (d2 * radiusPixels);

								double nDist = ((Point2D)clickPointPixels - q).Length;

								if (nDist < HitTestTolerance)
								{
									if (nDist < nMinimumDist)
									{
										nMinimumDist = nDist;
										runLineElementHit = runLineElement;
									}
								}
							}
						}
						if (runLineElementHit != null)
						{
							runLineTemplateHit = runLineTemplate;
							runLineElementHit.IsHit = true;
							runLineTemplateHit.IsHit = true;
							break;
						}
					}
				}
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}
			return runLineTemplateHit;
		}

		/// <summary>
		/// Returns the distance from testPoint to the segment AB, not to the infinite line. If A
		/// and B are under 1e-6 apart, it uses the distance to A; a test point on A gives 0.
		/// Otherwise it projects onto AB and picks the distance to A, the perpendicular distance,
		/// or the distance to B. With A=(0,0) and B=(10,0): P=(5,3) gives 3; P=(14,3) lies beyond B
		/// and gives 5; P=(-3,4) lies behind A and gives 5.
		/// </summary>
		private double DistanceFromPointToLine(Point2D testPoint, Point2D linePtA, Point2D linePtB)
		{
			double nDistance = 0.0;
			try
			{
				Point2D lineVector = linePtB - linePtA;
				double nLineLength = lineVector.Length;
				Point2D testVector = testPoint - linePtA;
				double nTestLength = testVector.Length;
				if (nLineLength < 0.000001)
				{
					nDistance = nTestLength;
					return nDistance;
				}

				if (nTestLength < 0.000001)
				{
					nDistance = 0.0;
					return nDistance;
				}
				// The product of two Point2D values is used as a scalar here, so the expression
				// scales lineVector by (test·line)/(line·line), giving the projection of
				// testVector onto the segment's direction.
				Point2D projection = testVector * lineVector / (lineVector * lineVector) * lineVector;

				// A non-positive product means the projection points back past A, so A is the
				// nearest point on the segment.
				if (projection * lineVector <= 0.0)//it is towards the backward of dirLine
				{
					nDistance = nTestLength;
					return nDistance;
				}
				else
				{
					if (projection.Length < nLineLength) // perpendicular distance
					{
						nDistance = (testVector - projection).Length;
					}
					else // beyond the end point
					{
						nDistance = (linePtB - testPoint).Length;
					}
				}
				return nDistance;
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}
			return nDistance;
		}

		/// <summary>
		/// Builds a triangular arrowhead with its tip at arrowPointPixels. The direction, which
		/// should be unit length because it is scaled directly by arrowLengthPixels, is rotated by
		/// plus and minus half the sharpness. The two base corners are then stepped back from the
		/// tip along those rotated directions. For example, direction (1,0), tip (100,50), length
		/// 10 and sharpness 60 rotate the direction by ±30°, giving base corners near (91.34,45)
		/// and (91.34,55). The method returns null if anything throws.
		/// </summary>
		private D2D.Geometry CreateArrowHead(Vector2 directionUnitVectorV, Vector2 arrowPointPixels, float arrowLengthPixels, float arrowSharpnessDegrees)
		{
			D2D.Geometry shapeOutLine = null;
			try
			{
				Matrix3x2 r1 = Matrix3x2RotationDegrees(arrowSharpnessDegrees / 2f);
				//Calculate Left vector
				Vector2 directionThisBackLeftUnit = Matrix3x2.TransformPoint(Matrix3x2RotationDegrees(-arrowSharpnessDegrees / 2.0f), directionUnitVectorV);
				//Calculate Right Unit Vector
				Vector2 directionThisBackRightUnit = Matrix3x2.TransformPoint(r1, directionUnitVectorV);

				Vector2 pointLeft = arrowPointPixels - (directionThisBackLeftUnit * arrowLengthPixels);
				Vector2 pointRight = arrowPointPixels - (directionThisBackRightUnit * arrowLengthPixels);
				shapeOutLine = CreateTriangleGeometry(pointLeft, pointRight, arrowPointPixels);
			}
			catch (Exception eX)
			{
				WindowsEvent.Log(eX);
			}

			return shapeOutLine;
		}

	}
}
