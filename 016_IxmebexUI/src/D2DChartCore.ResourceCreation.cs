/*
 * Builds every drawing resource the chart uses and stores each one in a field for the drawing
 * code. These resources are brushes, text formats, an offscreen layer, mouse cursors, beacon and
 * north-symbol geometries, and stroke styles. Brushes and the layer are tied to the render target
 * passed in. Text formats come from the DirectWrite factory field, and the state block and stroke
 * styles come from the Direct2D factory field. The geometries come from helper methods. All steps
 * run inside one try block, so the first failure stops the rest and the fields after it keep
 * whatever they held before.
 */
using System;
using System.Windows.Forms;

using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;

using Factory = SharpDX.Direct2D1.Factory;
using FontStretch = SharpDX.DirectWrite.FontStretch;
using FontStyle = SharpDX.DirectWrite.FontStyle;
using FontWeight = SharpDX.DirectWrite.FontWeight;

using SharpDXHelper;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        #region Friendly Code

        #region Routines

        #region Graphics (Private) : Routines for creating resources will be device-dependent

        /// <summary>
        /// Needs m_D2DFactory and m_DirectWriteFactory to be created first. It also needs
        /// m_RingScaleTextFormat allocated and m_CalibratingBeaconGeometries to have at least four
        /// slots. Each assignment replaces the field's current reference with a new object.
        /// </summary>
        void CreateResources(RenderTarget renderTarget)
        {
            // On a first call, a throw part way through leaves the later fields null, so drawing
            // code that runs afterwards may find some resources missing.
            try
            {
                // The drawing state block is made from the factory rather than the render target,
                // so it does not depend on the device the way the brushes below do.
                m_DrawingStateBlock = new DrawingStateBlock(m_D2DFactory);
                // A SolidColorBrush takes its colour when it is constructed. Changing a colour
                // field later has no effect on drawing until this method runs again and rebuilds
                // the brush.
                m_BackgroundBrush = new SolidColorBrush(renderTarget, m_BackgroundColor);
                // Kept separate from the opaque background brush so the same background can also
                // be painted with the transparent colour field.
                m_BackgroundBrushTransparent = new SolidColorBrush(renderTarget, m_BackgroundColorTransparent);
                m_BackdropGeometryBrush = new SolidColorBrush(renderTarget, m_BackdropGeometryColor);
                m_MouseCoordTextLabelBrush = new SolidColorBrush(renderTarget, m_MouseCoordTextLabelColor);
                m_TopLeftInfoTextLabelBrush = new SolidColorBrush(renderTarget, m_TopLeftInfoTextLabelColor);
                m_TopRightInfoTextLabelBrush = new SolidColorBrush(renderTarget, m_TopRightInfoTextLabelColor);
                m_BottomLeftInfoTextLabelBrush = new SolidColorBrush(renderTarget, m_BottomLeftInfoTextLabelColor);
                m_BottomRightInfoTextLabelBrush = new SolidColorBrush(renderTarget, m_BottomRightInfoTextLabelColor);
                m_TopRightInfoTextDataBrush = new SolidColorBrush(renderTarget, m_TopRightInfoTextDataColor);
                m_TopLeftInfoTextDataBrush = new SolidColorBrush(renderTarget, m_TopLeftInfoTextDataColor);
                m_BottomRightInfoTextDataBrush = new SolidColorBrush(renderTarget, m_BottomRightInfoTextDataColor);
                m_BottomLeftInfoTextDataBrush = new SolidColorBrush(renderTarget, m_BottomLeftInfoTextDataColor);
                m_ObjectTextBrush = new SolidColorBrush(renderTarget, m_ObjectTextColor);
                m_HighlightBrush = new SolidColorBrush(renderTarget, m_HighlightColor);
                m_PinBrush = new SolidColorBrush(renderTarget, m_PinColor);
                m_BeaconBodyBrush = new SolidColorBrush(renderTarget, m_BeaconBodyColor);
                m_BeaconTopBottomBrush = new SolidColorBrush(renderTarget, m_BeaconTopBottomColor);
                m_VehicleCRPBrush = new SolidColorBrush(renderTarget, m_VehicleCRPColor);
                m_WayPointBrush = new SolidColorBrush(renderTarget, m_WayPointColor);
                m_FixPointAcceptedBrush = new SolidColorBrush(renderTarget, m_FixPointAcceptedColor);
                m_FixPointRejectedBrush = new SolidColorBrush(renderTarget, m_FixPointRejectedColor);
                m_VehicleReferencePointBrush = new SolidColorBrush(renderTarget, m_VehicleReferencePointColor);
                m_GridLineBrush = new SolidColorBrush(renderTarget, m_GridLineColor);
                m_GridTextBrush = new SolidColorBrush(renderTarget, m_GridTextColor);
                m_CompassRingBrush = new SolidColorBrush(renderTarget, m_CompassRingColor);
                m_NorthSymbolBrush = new SolidColorBrush(renderTarget, m_NorthSymbolColor);
                m_NorthRingBrush = new SolidColorBrush(renderTarget, m_NorthRingColor);
                m_BannerBrush = new SolidColorBrush(renderTarget, m_BannerColor);

                // The range-bearing brush has its own colour; lines drawn with it use
                // m_RangeBearingStrokeStyle, built below.
                m_RangeBearingBrush = new SolidColorBrush(renderTarget, m_RangeBearingColor);

                // The region and hit-region brushes are kept as separate colours so the two cases
                // can be drawn differently.
                m_RegionBrush = new SolidColorBrush(renderTarget, m_RegionColor);
                m_HitRegionBrush = new SolidColorBrush(renderTarget, m_HitRegionColor);

                // Fill brushes are separate from the outline brushes above, so a region's edge and
                // interior can take different colours.
                m_RegionFillBrush = new SolidColorBrush(renderTarget, m_RegionFillColor);
                m_HitRegionFillBrush = new SolidColorBrush(renderTarget, m_HitRegionFillColor);

                // Run lines get one brush per state. The matching stroke styles are the solid and
                // dashed ones created near the end.
                m_RunLineActiveBrush = new SolidColorBrush(renderTarget, m_RunLineActiveColor);
                m_RunLineInActiveBrush = new SolidColorBrush(renderTarget, m_RunLineInActiveColor);

                // The watch circle has brushes for each state. The not-triggered state has both an
                // outline brush and a fill brush, while the warning and alarm states each have
                // separate line brushes.
                m_WatchCircleNotTriggeredBrush = new SolidColorBrush(renderTarget, m_WatchCircleNotTriggeredColor);
                m_WatchCircleNotTriggeredFillBrush = new SolidColorBrush(renderTarget, m_WatchCircleNotTriggeredFillColor);
                m_WatchCircleWarningBrush = new SolidColorBrush(renderTarget, m_WatchCircleWarningColor);
                m_WatchCircleAlarmBrush = new SolidColorBrush(renderTarget, m_WatchCircleAlarmColor);
                m_WatchCircleWarningLineBrush = new SolidColorBrush(renderTarget, m_WatchCircleWarningLineColor);
                m_WatchCircleAlarmLineBrush = new SolidColorBrush(renderTarget, m_WatchCircleAlarmLineColor);

                // The error ellipse brush is created, like every other brush, from the colour
                // field as it stands at this call.
                m_ErrorEllipseBrush = new SolidColorBrush(renderTarget, m_ErrorEllipseColor);

                // One brush for the transmit line and one for each receive-line grade, plus one
                // for information text, so each grade can be recoloured on its own.
                m_RangeLineTxBrush = new SolidColorBrush(renderTarget, m_RangeLineTxColor);
                m_RangeLineRxNotUsedBrush = new SolidColorBrush(renderTarget, m_RangeLineRxNotUsedColor);
                m_RangeLineRxGoodBrush = new SolidColorBrush(renderTarget, m_RangeLineRxGoodColor);
                m_RangeLineRxSoSoBrush = new SolidColorBrush(renderTarget, m_RangeLineRxSoSoColor);
                m_RangeLineRxBadBrush = new SolidColorBrush(renderTarget, m_RangeLineRxBadColor);
                m_RangeLineInformationBrush = new SolidColorBrush(renderTarget, m_RangeLineInformationColor);

                // Text formats come from the DirectWrite factory and do not depend on the render
                // target. The font size is in device-independent units and is fixed once the
                // format is built.
                m_MouseCoordTextLabelFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, MouseCoordFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                // The object text format uses ObjectFontHeight, a member rather than a field, the
                // same way the mouse format uses MouseCoordFontHeight.
                m_ObjectTextFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, ObjectFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                // Each corner label format reads its own font-height field, so the corners can be
                // sized independently.
                m_TopLeftInfoTextLabelFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, m_TopLeftInfoTextLabelFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_TopRightInfoTextLabelFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, m_TopRightInfoTextLabelFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_BottomLeftInfoTextLabelFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, m_BottomLeftInfoTextLabelFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_BottomRightInfoTextLabelFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, m_BottomRightInfoTextLabelFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_TopLeftInfoTextDataFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Bold, FontStyle.Normal, FontStretch.Normal, m_TopLeftInfoTextDataFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_TopRightInfoTextDataFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Bold, FontStyle.Normal, FontStretch.Normal, m_TopRightInfoTextDataFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_BottomLeftInfoTextDataFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Bold, FontStyle.Normal, FontStretch.Normal, m_BottomLeftInfoTextDataFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_BottomRightInfoTextDataFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, m_BottomRightInfoTextDataFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                m_RangeBearingTextFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, RangeBearingFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                // CompassRose added-drawings - Graphic primitives.
                m_RangeBearingTextFormatLarger = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, RangeBearingFontHeightLarger)
                {
                    TextAlignment = TextAlignment.Leading
                };

                // Builds one format per array slot, with the font size growing by one per slot.
                // For example, with a length of 4 the sizes are 13, 14, 15 and 16.
                for (int i = 0; i < m_RingScaleTextFormat.Length; i++)
                {
                    // Slot i holds size 13 + i, so code that picks a ring-scale format by index
                    // also picks its size.
                    m_RingScaleTextFormat[i] = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, 13 + i)
                    {
                        TextAlignment = TextAlignment.Leading
                    };
                }

                // The grid text format uses GridFontHeight and leading alignment, like the other
                // formats here.
                m_GridTextFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, GridFontHeight)
                {
                    TextAlignment = TextAlignment.Leading
                };

                // This is the only format here with centred alignment; every other one is leading.
                m_BannerTextFormat = new TextFormat(m_DirectWriteFactory, "Arial", FontWeight.Normal, FontStyle.Normal, FontStretch.Normal, BannerFontHeight)
                {
                    TextAlignment = TextAlignment.Center
                };

                // The layer is sized from the control's Width and Height at the time of this call.
                // If the control is resized later, the layer keeps this size until the method runs
                // again.
                m_Layer = new Layer(renderTarget, new Size2F((float)Width, (float)Height));

                // Load custom mouse cursure
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.Hand.cur"))
                    if (stream != null) m_HandCursor = new System.Windows.Forms.Cursor(stream);
                // A resource that is not found returns a null stream, so the matching cursor field
                // is left as it was and nothing is thrown. The using block disposes the stream
                // once the cursor has been built.
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.AddWP24x24.cur"))
                    if (stream != null) m_AddWPCursor = new System.Windows.Forms.Cursor(stream);
                // The range-bearing cursor loads the same way, from its own embedded resource
                // name.
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.RangeBearing24x24.cur"))
                    if (stream != null) m_RangeBearingCursor = new System.Windows.Forms.Cursor(stream);
                // The run-line cursor loads the same way as the others; a missing resource leaves
                // m_RunLineCursor unchanged.
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.RunLine24x24.cur"))
                    if (stream != null) m_RunLineCursor = new System.Windows.Forms.Cursor(stream);
                // The cross cursor also loads only when its manifest resource stream exists.
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.Cross24x24.cur"))
                    if (stream != null) m_CrossCursor = new System.Windows.Forms.Cursor(stream);
                // The move cursor is the last one loaded; a missing resource again leaves its
                // field unchanged.
                using (var stream = GetType().Assembly.GetManifestResourceStream("Ixmebex.UI.Move24x24.cur"))
                    if (stream != null) m_MoveCursor = new System.Windows.Forms.Cursor(stream);

                // The north symbol has separate outline and fill geometries so it can be stroked
                // and filled as two steps.
                m_NorthSymbolGeometryOutLine = CreateNorthSymbolGeometryOutline();
                m_NorthSymbolGeometryFill = CreateNorthSymbolGeometryFill();
                m_NorthNGeometryOutLine = CreateNorthNGeometryOutline();

                // The mobile and reference beacon geometries each come from their own creator
                // method.
                m_MobileBeaconGeometry = CreateMobileBeaconGeometry();
                m_ReferenceBeaconGeometry = CreateReferenceBeaconGeometry();

                // Beacons of all kinds of rotating lines
                m_CalibratingBeaconGeometries[0] = CreateCalibrating_00_BeaconGeometry();
                // Slots 0 to 3 hold the four calibrating geometries in the order 00, 45, 90, 135
                // of the creator names. Code that reads the array by index depends on this order.
                m_CalibratingBeaconGeometries[1] = CreateCalibrating_45_BeaconGeometry();
                m_CalibratingBeaconGeometries[2] = CreateCalibrating_90_BeaconGeometry();
                m_CalibratingBeaconGeometries[3] = CreateCalibrating_135_BeaconGeometry();

                // The same properties variable is reused, but each StrokeStyle is created right
                // after its properties are set. Reassigning the variable therefore leaves earlier
                // styles unaffected. The range-bearing style uses the Dot dash style.
                var strokeStyleProps = SharpDXHelpers.NewStrokeStyleProperties(CapStyle.Flat, CapStyle.Flat, CapStyle.Square, LineJoin.Miter, 1.5f, DashStyle.Dot, 0f);
                m_RangeBearingStrokeStyle = new StrokeStyle(m_D2DFactory, strokeStyleProps);
                // The solid run-line style differs from the range-bearing one only in its dash
                // style.
                strokeStyleProps = SharpDXHelpers.NewStrokeStyleProperties(CapStyle.Flat, CapStyle.Flat, CapStyle.Square, LineJoin.Miter, 1.5f, DashStyle.Solid, 0f);
                m_RunLineStrokeStyleSolid = new StrokeStyle(m_D2DFactory, strokeStyleProps);
                // The field named Dotted is given the Dash dash style.
                strokeStyleProps = SharpDXHelpers.NewStrokeStyleProperties(CapStyle.Flat, CapStyle.Flat, CapStyle.Square, LineJoin.Miter, 1.5f, DashStyle.Dash, 0f);
                m_RunLineStrokeStyleDotted = new StrokeStyle(m_D2DFactory, strokeStyleProps);
                // These are the same settings as m_RunLineStrokeStyleDotted, but built as a
                // separate StrokeStyle object for the watch circle.
                strokeStyleProps = SharpDXHelpers.NewStrokeStyleProperties(CapStyle.Flat, CapStyle.Flat, CapStyle.Square, LineJoin.Miter, 1.5f, DashStyle.Dash, 0f);
                m_WatchCircleStrokeStyle = new StrokeStyle(m_D2DFactory, strokeStyleProps);

                // Built from default StrokeStyleProperties values instead of the helper, unlike
                // the other styles.
                m_HitTestStrokeStyle = new StrokeStyle(m_D2DFactory, new StrokeStyleProperties());
                // The north symbol uses a Bevel line join, where the other helper-built styles use
                // Miter.
                strokeStyleProps = SharpDXHelpers.NewStrokeStyleProperties(CapStyle.Flat, CapStyle.Flat, CapStyle.Square, LineJoin.Bevel, 1.5f, DashStyle.Solid, 0f);
                m_NorthSymbolStrokeStyle = new StrokeStyle(m_D2DFactory, strokeStyleProps);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller carries on with whatever
                // resources were created before the failure.
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
