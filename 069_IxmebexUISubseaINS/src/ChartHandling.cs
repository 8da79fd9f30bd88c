/*
 * Puts one set of object, shape, range-line, watch-circle, info-box, compass and zoom calls over
 * two alternative chart controls. Whenever the UcNavChartAx chart was given, most methods drive it
 * and narrow uid to int; otherwise they drive the D2DChartCore chart, which takes long ids. The
 * constructor captures the D2D chart's default compass-ring colour, bottom-right text colour and
 * font height, so alarm colours can later be reverted to them. Most setters take a bRefresh flag
 * that, when true, ends the call with Refresh.
 */
using Ixmebex.INSUtilityLib;
using Ixmebex.UI;
using Ixmebex.UIChart;
using SharpDX;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UISubseaINS
{
	internal class ChartHandling
	{
		private readonly UcNavChartAx m_xpChart;

		private readonly D2DChartCore m_w7Chart;

		private readonly Color4 m_w7Chart_DefaultBottomRightTextColor;

		private readonly Color4 m_w7Chart_DefaultCompassBkgndColor;

		private readonly float m_w7Chart_DefaultBottomRightFontHeight = 48f;

		/// <summary>
		/// When xp is given, the constructor returns before reading w7, so the captured defaults
		/// keep their initial values (48f font height, default Color4s). When xp is null, w7 must
		/// be non-null because its colours are read here.
		/// </summary>
		public ChartHandling(UcNavChartAx xp, D2DChartCore w7)
		{
			m_xpChart = xp;
			m_w7Chart = w7;
			if (xp != null)
			{
				return;
			}
			m_w7Chart_DefaultBottomRightTextColor = new Color4((Vector4)m_w7Chart.BottomRightInfoTextDataColor);
			m_w7Chart_DefaultCompassBkgndColor = new Color4((Vector4)m_w7Chart.CompassRingColor);
			m_w7Chart_DefaultBottomRightFontHeight = m_w7Chart.BottomRightInfoTextDataFontHeight;
		}

		/// <summary>
		/// A null or empty path removes the shape instead. On the D2D chart the shape is created
		/// under id uid + 10 (uid 1 uses shape 11), then bound to the object, coloured and made
		/// visible.
		/// </summary>
		public void SetObjectShape(long uid, string sShapePathName, System.Drawing.Color shapeColor, bool bRefresh = false)
		{
			if (string.IsNullOrEmpty(sShapePathName))
			{
				RemoveObjectShape(uid, bRefresh);
				return;
			}
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectShape((int)uid, sShapePathName);
			}
			else
			{
				m_w7Chart.CreateVesselShapeFromDxfFile(uid + 10, sShapePathName, Unit.DistanceMetres);
				m_w7Chart.SetObjectShape(uid, uid + 10, bRefresh);
				m_w7Chart.SetObjectShapeColor(uid, shapeColor, bRefresh);
				m_w7Chart.SetObjectShapeVisible(uid, true, bRefresh);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// On the D2D chart this removes shape id uid + 10, the id SetObjectShape created; on the
		/// xp chart, passing a null path clears the shape.
		/// </summary>
		public void RemoveObjectShape(long uid, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectShape((int)uid, null);
			}
			else
			{
				m_w7Chart.RemoveVesselShape(uid + 10);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Adds the object to the active chart, then applies history length and heading visibility
		/// through the shared setters so both chart types are configured the same way.
		/// </summary>
		public void AddObject(long uid, ObjectType type, string sName, bool bHeadingVisible, int nPositionHistoryLength, double x, double y, bool bShapeVisible = true, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				// The xp chart takes a numeric object type: INS maps to 1, Vessel to 2 and every
				// other type to 7.
				int ipObjectType;
				switch (type)
				{
				case ObjectType.INS:
					ipObjectType = 1;
					break;
				case ObjectType.Vessel:
					ipObjectType = 2;
					break;
				default:
					ipObjectType = 7;
					break;
				}
				m_xpChart.AddObject((int)uid, 0, ipObjectType, sName, x, y);
				m_xpChart.SetObjectCourseMadeGoodVisible((int)uid, bVisible: false);
				m_xpChart.SetObjectSnailTrailFading((int)uid, bFade: false);
				m_xpChart.SetObjectShapeVisible((int)uid, bShapeVisible);
			}
			else
			{
				// Later matches override earlier ones. If m_AidingType were "GPS", the GPS check
				// would replace magenta with grey, and the LBL flag overrides any name colour.
				// Names that match nothing stay transparent.
				System.Drawing.Color shapeColor = System.Drawing.Color.Transparent;
				if (sName == ChartData.m_AidingType)
				{
					shapeColor = System.Drawing.Color.FromArgb(255, 0, 255);
				}
				if (sName == "GPS")
				{
					shapeColor = System.Drawing.Color.FromArgb(192, 192, 192);
				}
				if (sName == "EXT POS")
				{
					shapeColor = System.Drawing.Color.FromArgb(0, 102, 204);
				}
				if (sName == "INS")
				{
					shapeColor = System.Drawing.Color.FromArgb(10, 245, 245);
				}
				if (type.HasFlag(ObjectType.LBL))
				{
					shapeColor = System.Drawing.Color.Red;
				}
				m_w7Chart.AddObject(uid, type, sName, new Point2D(x, y), -1L, bRefresh);
				m_w7Chart.SetObjectMovableByMouse(uid, false, bRefresh);
				// Passes refresh true whatever bRefresh is, so the colour is drawn at once.
				m_w7Chart.SetObjectShapeColor(uid, shapeColor, true);
			}
			SetObjectPositionHistoryLength(uid, nPositionHistoryLength);
			SetObjectHeadingVisible((int)uid, bHeadingVisible);
			if (bRefresh)
			{
				Refresh();
			}
		}

		public void RemoveObject(long uid)
		{
			if (m_xpChart != null)
			{
				m_xpChart.RemoveObject((int)uid);
			}
			else
			{
				m_w7Chart.RemoveObject(uid, true);
			}
		}

		public void RemoveAcousticRangeLine(long uid)
		{
			if (m_xpChart != null)
			{
				m_xpChart.RemoveRangeLine((int)uid);
			}
			else
			{
				m_w7Chart.RemoveStaticPath(uid, true);
			}
		}

		/// <summary>
		/// Rejected takes precedence over dodgy. With neither flag set, the line uses the Unit
		/// state on the D2D chart and the default colour integer on the xp chart.
		/// </summary>
		public void AddAcousticRangeLine(long uid, long objectSrcUID, long objectDestUID, bool isRejected, bool isDodgy)
		{
			int xpLineColor = 45593;
			AcousticPathState w7LineColor = AcousticPathState.Unit;
			if (isRejected)
			{
				xpLineColor = 16760576;
				w7LineColor = AcousticPathState.Rejected;
			}
			else if (isDodgy)
			{
				xpLineColor = 255;
				w7LineColor = AcousticPathState.Dodgy;
			}
			if (m_xpChart != null)
			{
				m_xpChart.AddRangeLine((int)uid, (int)objectSrcUID, (int)objectDestUID, xpLineColor);
			}
			else
			{
				m_w7Chart.AddStaticPath(uid, objectSrcUID, objectDestUID, w7LineColor, 3f, false, false);
			}
		}

		/// <summary>
		/// The xp chart gets a fixed colour and the line style. The D2D chart ignores nLineStyle
		/// and resets the circle's status to Ok each time the radius is set.
		/// </summary>
		public void SetObjectWatchCircleAttributes(long uid, double dRadius, int nLineStyle, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectWatchCircleAttributes((int)uid, dRadius, 5098573, nLineStyle);
			}
			else
			{
				m_w7Chart.SetObjectSingleWatchCircleRadius(uid, dRadius, bRefresh);
				m_w7Chart.SetObjectSingleWatchCircleStatus(uid, WatchStatus.Ok, bRefresh);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		public void SetObjectWatchCircleVisibility(long uid, bool bVisible, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectWatchCircleVisible((int)uid, bVisible);
			}
			else
			{
				m_w7Chart.SetObjectSingleWatchCircleVisibility(uid, bVisible, bRefresh);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		public void SetObjectName(long uid, string sName, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectName((int)uid, sName);
			}
			else
			{
				m_w7Chart.SetObjectName(uid, sName, bRefresh);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		public bool IsCompassRingRed()
		{
			bool bResult;
			if (m_xpChart != null)
			{
				// Compares against the non-breached background value written by
				// SetCompassBkgndColor, so RaiseUiWatchCircleAlarm, which calls this every half
				// second, turns the ring red and back again: the watch circle alarm flashes.
				bResult = m_xpChart.RadarCompassBkgndColour == 5183758;
			}
			else
			{
				// Compares against the default ring colour captured in the constructor, which
				// SetCompassBkgndColor restores for a non-breached status; so true means the ring
				// shows its normal colour.
				Color4 color = new Color4((Vector4)m_w7Chart_DefaultCompassBkgndColor);
				bResult = m_w7Chart.CompassRingColor == color;
			}
			return bResult;
		}

		/// <summary>
		/// Called from AddObject. The D2D call never refreshes, so any redraw comes only through
		/// the bRefresh path.
		/// </summary>
		private void SetObjectHeadingVisible(long uid, bool bVisible, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectHeadingVisible((int)uid, bVisible);
			}
			else
			{
				m_w7Chart.SetObjectHeadingVisible(uid, bVisible, bRefesh: false);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Both charts are updated without an immediate redraw; they redraw only through Refresh
		/// when bRefresh is true.
		/// </summary>
		public void SetObjectHeading(long uid, double dHeading, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectHeading((int)uid, dHeading);
			}
			else
			{
				m_w7Chart.SetObjectPrimaryHeading(uid, dHeading, false);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// As with heading, the D2D position update passes refresh false and relies on the Refresh
		/// call below.
		/// </summary>
		public void SetObjectPosition(long uid, double east, double north, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectPosition((int)uid, east, north);
			}
			else
			{
				m_w7Chart.SetObjectPrimaryPosition(uid, new Point2D(east, north), false);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		public void SetObjectPositionHistoryLength(long uid, int nLength, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectPositionHistoryLength((int)uid, nLength);
			}
			else
			{
				m_w7Chart.SetObjectMaximumHistory(uid, nLength, bRefresh);
			}
			if (bRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// On the xp chart, bRefresh is ignored, and a location with no case here, such as All,
		/// changes nothing. The D2D chart receives the location and flag directly.
		/// </summary>
		public void SetInfoBoxData(InfoBox location, string sData, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				switch (location)
				{
				case InfoBox.TopLeft:
					m_xpChart.InfoTextTopLeftValue = sData;
					break;
				case InfoBox.TopRight:
					m_xpChart.InfoTextTopRightValue = sData;
					break;
				case InfoBox.BottomLeft:
					m_xpChart.InfoTextBottomLeftValue = sData;
					break;
				case InfoBox.BottomRight:
					m_xpChart.InfoTextBottomRightValue = sData;
					break;
				}
			}
			else
			{
				m_w7Chart.SetInfoBoxData(location, sData, bRefresh);
			}
		}

		/// <summary>
		/// Convert.ToInt32 throws OverflowException for a uid outside the int range. On the D2D
		/// chart the uid becomes the pinned object.
		/// </summary>
		public void CentreObject(long uid)
		{
			if (m_xpChart != null)
			{
				m_xpChart.CentreObject = Convert.ToInt32(uid);
			}
			else
			{
				m_w7Chart.PinnedObject = uid;
			}
		}

		/// <summary>
		/// Draws the error ellipse of object 1 from the ChartData values. The charts take them in
		/// different orders: xp gets direction, minor, major; D2D gets minor, major, direction.
		/// When nav quality is invalid, only the xp ellipse is hidden and the D2D ellipse is left
		/// as it was.
		/// </summary>
		public void UpdateNavErrorElipse()
		{
			if (INSStatisticsData.m_bNavQualValid)
			{
				if (m_xpChart != null)
				{
					m_xpChart.SetObjectErrorEllipseAttributes(1, ChartData.m_dirPMajor, ChartData.m_posMinor, ChartData.m_posMajor);
					m_xpChart.SetObjectErrorEllipseVisible(1, bVisible: true);
				}
				else
				{
					m_w7Chart.SetObjectErrorEllipse(1L, ChartData.m_posMinor, ChartData.m_posMajor, ChartData.m_dirPMajor, bRefesh: false);
				}
			}
			else
			{
				m_xpChart?.SetObjectErrorEllipseVisible(1, bVisible: false);
			}
		}

		/// <summary>
		/// Redraws whichever chart is active; every setter with bRefresh true ends by calling this.
		/// </summary>
		public void Refresh()
		{
			if (m_xpChart != null)
			{
				m_xpChart.UpdateSecondarySurface();
			}
			else
			{
				m_w7Chart.RefreshAll();
			}
		}

		/// <summary>
		/// The D2D chart refreshes straight after clearing, while the xp chart resets its snail
		/// trails with no redraw call here.
		/// </summary>
		public void ClearHistory()
		{
			if (m_xpChart != null)
			{
				m_xpChart.ResetSnailTrails();
			}
			else
			{
				m_w7Chart.ResetChartHistory(bRefesh: true);
			}
		}

		public void ZoomToFit()
		{
			if (m_xpChart != null)
			{
				m_xpChart.AutoScaleNow();
			}
			else
			{
				m_w7Chart.ZoomToFit();
			}
		}

		/// <summary>
		/// bRefresh reaches only the D2D call, and no Refresh follows on either chart.
		/// </summary>
		public void SetObjectCRPToCenterMeters(long uid, double x, double y, bool bRefresh = false)
		{
			if (m_xpChart != null)
			{
				m_xpChart.SetObjectCrptoCentre((int)uid, x, y);
			}
			else
			{
				m_w7Chart.SetObjectCrpToCentreMetres(uid, new Point2D(x, y), bRefresh);
			}
		}

		/// <summary>
		/// A breached status uses a fixed alarm colour on both charts. Otherwise, on the D2D chart,
		/// every box gets the bottom-right default captured in the constructor, so all boxes return
		/// to that one colour.
		/// </summary>
		public void SetInfoTextColor(InfoBox location, WatchStatus wStatus)
		{
			if (m_xpChart != null)
			{
				int iColor = (wStatus == WatchStatus.Breached) ? 255 : 45593;
				switch (location)
				{
				case InfoBox.TopLeft:
					m_xpChart.InfoTextTopLeftColour = iColor;
					break;
				case InfoBox.TopRight:
					m_xpChart.InfoTextTopRightColour = iColor;
					break;
				case InfoBox.BottomLeft:
					m_xpChart.InfoTextBottomLeftColour = iColor;
					break;
				case InfoBox.BottomRight:
					m_xpChart.InfoTextBottomRightColour = iColor;
					break;
				case InfoBox.All:
					m_xpChart.InfoTextTopRightColour = iColor;
					m_xpChart.InfoTextTopLeftColour = iColor;
					m_xpChart.InfoTextBottomRightColour = iColor;
					m_xpChart.InfoTextBottomLeftColour = iColor;
					break;
				}
			}
			else
			{
				Color4 color = (wStatus == WatchStatus.Breached) ? new Color4(255f, 0f, 0f, 255f) : m_w7Chart_DefaultBottomRightTextColor;
				switch (location)
				{
				case InfoBox.TopRight:
					m_w7Chart.TopRightInfoTextDataColor = new Color4((Vector4)color);
					break;
				case InfoBox.TopLeft:
					m_w7Chart.TopLeftInfoTextDataColor = new Color4((Vector4)color);
					break;
				case InfoBox.BottomRight:
					m_w7Chart.BottomRightInfoTextDataColor = new Color4((Vector4)color);
					break;
				case InfoBox.BottomLeft:
					m_w7Chart.BottomLeftInfoTextDataColor = new Color4((Vector4)color);
					break;
				case InfoBox.All:
					m_w7Chart.TopRightInfoTextDataColor = new Color4((Vector4)color);
					m_w7Chart.TopLeftInfoTextDataColor = new Color4((Vector4)color);
					m_w7Chart.BottomRightInfoTextDataColor = new Color4((Vector4)color);
					m_w7Chart.BottomLeftInfoTextDataColor = new Color4((Vector4)color);
					break;
				}
			}
		}

		/// <summary>
		/// Only the D2D chart is changed; the xp chart is left alone. A size within 0.1 of zero,
		/// including the default 0f, means the default height: the captured bottom-right height, or
		/// 48f if the constructor returned early.
		/// </summary>
		public void SetInfoTextDataFontSize(InfoBox location, float size = 0f)
		{
			if (m_w7Chart == null)
			{
				return;
			}
			if (Math.Abs(size) < 0.1)
			{
				size = m_w7Chart_DefaultBottomRightFontHeight;
			}
			switch (location)
			{
			case InfoBox.TopRight:
				m_w7Chart.TopRightInfoTextDataFontHeight = size;
				break;
			case InfoBox.TopLeft:
				m_w7Chart.TopLeftInfoTextDataFontHeight = size;
				break;
			case InfoBox.BottomRight:
				m_w7Chart.BottomRightInfoTextDataFontHeight = size;
				break;
			case InfoBox.BottomLeft:
				m_w7Chart.BottomLeftInfoTextDataFontHeight = size;
				break;
			case InfoBox.All:
				m_w7Chart.TopRightInfoTextDataFontHeight = size;
				m_w7Chart.TopLeftInfoTextDataFontHeight = size;
				m_w7Chart.BottomRightInfoTextDataFontHeight = size;
				m_w7Chart.BottomLeftInfoTextDataFontHeight = size;
				break;
			}
		}

		/// <summary>
		/// Breached sets the alarm colour. Any other status restores the xp value that
		/// IsCompassRingRed tests for, or the captured D2D default.
		/// </summary>
		public void SetCompassBkgndColor(WatchStatus wStatus)
		{
			if (m_xpChart != null)
			{
				m_xpChart.RadarCompassBkgndColour = ((wStatus == WatchStatus.Breached) ? 255 : 5183758);
			}
			else
			{
				m_w7Chart.CompassRingColor = ((wStatus != WatchStatus.Breached) ? new Color4((Vector4)m_w7Chart_DefaultCompassBkgndColor) : new Color4((Vector4)new Color4(255f, 0f, 0f, 255f)));
			}
		}

		public void ZoomDeltaChange(float dChange)
		{
			// The radar range is scaled by dChange and clamped to 1 to 8e7. For example, range 500
			// with dChange 0.5 gives 250.
			if (m_xpChart != null)
			{
				double newRange = m_xpChart.RadarRange * (double)dChange;
				if (newRange < 1.0)
				{
					newRange = 1.0;
				}
				else if (newRange > 8E+07)
				{
					newRange = 80000000.0;
				}
				m_xpChart.RadarRange = newRange;
				return;
			}
			// Here dChange scales pixels per unit, the opposite sense to the range scaling above.
			// The range across the shorter client side is clamped to 1 to 8e7, the cell size is
			// rebuilt from it, and the zoom is applied at the centre. For example, with a
			// 600-pixel shorter side, 2 pixels per unit and dChange 1.5, the cell is 3 and the
			// range 200. With 1000 pixels per unit the range would be 0.6, which clamps to 1 and
			// gives a cell of 600.
			float cellsize = m_w7Chart.PixelsPerUnit * dChange;
			float range = 0f;
			range = ((m_w7Chart.ClientRectangle.Width <= m_w7Chart.ClientRectangle.Height) ? ((float)m_w7Chart.ClientRectangle.Width / cellsize) : ((float)m_w7Chart.ClientRectangle.Height / cellsize));
			if (range < 1f)
			{
				range = 1f;
			}
			else if (range > 8E+07f)
			{
				range = 80000000f;
			}
			cellsize = ((m_w7Chart.ClientRectangle.Width <= m_w7Chart.ClientRectangle.Height) ? ((float)m_w7Chart.ClientRectangle.Width / range) : ((float)m_w7Chart.ClientRectangle.Height / range));
			Size size = m_w7Chart.ClientSize;
			System.Drawing.Point centre = new System.Drawing.Point(size.Width / 2, size.Height / 2);
			m_w7Chart.ZoomAtPoint(centre, cellsize);
		}
	}
}
