/*
 * Draws the chart overlays onto a Direct2D render target: a north symbol, heading and
 * course-made-good arrows for each chart object, text in the four corners, a coordinate box beside
 * the mouse, and a labelled metric grid. Most methods save the caller's drawing state into the
 * shared m_DrawingStateBlock, switch to an identity transform so they can draw in plain pixels,
 * and restore the state before returning. The grid method instead draws in the target's current
 * transform and swaps in its own transform only around each label. Positions go from model metres
 * to pixels through ModelMetresToLogicalPixels_NoYFlip. Each method catches exceptions and passes
 * them to WindowsEvent.Log, so a failing overlay does not propagate to the render loop.
 */
using System;
using System.Windows;
using System.Windows.Forms;

using Ixmebex.UI;

using SharpDX;
using SharpDX.DXGI;

using D2DBitmap = SharpDX.Direct2D1.Bitmap;
using GISBitmap = System.Drawing.Bitmap;

using SharpDX.Mathematics.Interop;

using DXGIFactory = SharpDX.DXGI.Factory;
using D2DFactory = SharpDX.Direct2D1.Factory;
using SharpDX.Direct2D1;

namespace Ixmebex.UI
{
    public sealed partial class D2DChartCore : UserControl
    {
        #region Rendering functions...
        /// <summary>
        /// Draws a fixed-size symbol centred horizontally, 60 px below the top edge. The 'N' stays
        /// upright, while the arrow outline and fill turn with the chart rotation. A ring is drawn
        /// around the anchor point.
        /// </summary>
        private void RenderNorthSymbol( RenderTarget renderTarget )
        {
            try
            {
                // The shared state block keeps the caller's transform, and it is restored at the
                // end of the try. Save and restore must stay paired, because other methods reuse
                // the same block.
                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = Matrix3x2.Identity;

                // Anchor point for symbol is located at hard right of 'N'...

                // 'N' at top of window...
                Vector2 symbolHomeAnchorPoint = new Vector2((float)(Width / 2), 60);
                // Negates Y with no offset, mirroring each stored geometry vertically before any
                // other step is applied.
                Matrix3x2 flipTransformMatrix = new Matrix3x2(1, 0, 0, -1, 0, 0);

                // The rotation is applied only to the arrow and ellipse matrix below. This is how
                // the arrow follows the chart orientation while the letter does not.
                Matrix3x2 chartPositiveRotationMatrix = CalculateChartPositiveRotationMatrix();

                Matrix3x2 translationToSymbolHome = Matrix3x2.Translation(symbolHomeAnchorPoint.X, symbolHomeAnchorPoint.Y);

                Matrix3x2 shrinkTransformMatrix = Matrix3x2.Scaling(0.2f, 0.2f);

                // SharpDX multiplies row vectors, so the left-hand matrix is applied first. For
                // example, a geometry point (0, 100) is flipped to (0, -100), shrunk to (0, -20),
                // then moved to (Width/2, 40).
                Matrix3x2 NSymbolTransformMatrix = flipTransformMatrix * shrinkTransformMatrix * translationToSymbolHome;
                Matrix3x2 arrowAndEllipseTransformMatrix = flipTransformMatrix * chartPositiveRotationMatrix * shrinkTransformMatrix * translationToSymbolHome;

                // Each TransformedGeometry wraps the stored geometry for this one frame. The using
                // block disposes it as soon as it has been drawn.
                using ( Geometry transformedNOutline = new TransformedGeometry( m_D2DFactory , m_NorthNGeometryOutLine , NSymbolTransformMatrix ) )
                {
                    renderTarget.DrawGeometry( transformedNOutline , m_NorthSymbolBrush , 3.0f , m_NorthSymbolStrokeStyle );
                }

                using ( Geometry transformedArrowOutline = new TransformedGeometry( m_D2DFactory , m_NorthSymbolGeometryOutLine , arrowAndEllipseTransformMatrix ) )
                using ( Geometry transformedArrowFill = new TransformedGeometry( m_D2DFactory , m_NorthSymbolGeometryFill , arrowAndEllipseTransformMatrix ) )
                {
                    renderTarget.DrawGeometry( transformedArrowOutline , m_NorthSymbolBrush , 1.0f , m_NorthSymbolStrokeStyle );
                    renderTarget.FillGeometry( transformedArrowFill , m_NorthSymbolBrush );
                }

                // The ring is drawn straight at the anchor with 50 px radii. It is therefore not
                // affected by the 0.2 shrink or by the rotation.
                renderTarget.DrawEllipse( new Ellipse( symbolHomeAnchorPoint , 50f , 50f ) , m_NorthRingBrush , 7.0f );

                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }
        /// <summary>
        /// Has two independent try blocks. The per-set heading arrows come first and the
        /// course-made-good arrow second, so an exception in the first still lets the second draw.
        /// </summary>
        private void RenderHeadingArrow( RenderTarget renderTarget , ChartObject sourceObject )
        {
            try
            {
                // The object's own flag and the global flag must both be set.
                if ( sourceObject.HeadingVisible && m_bShowHeadingArrows )
                {
                    // Walks every state set up to MaxSets. Each set that has a valid heading gets
                    // its own semi-transparent arrow.
                    for ( int index = 0 ; index < (int)AdditionalType.MaxSets ; index++ )
                    {
                        // If we're not showing raw acoustics pins, don't render raw head arrows...
                        if ( index == (int)AdditionalType.RawAcoustic && !m_bShowRawAcousticPositions ) continue;

                        ChartObjectState renderObject = sourceObject.State[index];

                        if ( renderObject.HeadingValid )
                        {
                            // The arrow starts from this set's own position, not from the object's
                            // primary position.
                            Vector2 headOfArrow = ModelMetresToLogicalPixels_NoYFlip( renderObject.CurrentPosition2D );

                            // Convert map-based angle to Cartesian...
                            double angle = 90 - renderObject.Heading;

                            // (u, v) is the unit direction vector. Heading 0 gives angle 90 and
                            // (0, 1); heading 90 gives angle 0 and (1, 0).
                            float u = (float)Math.Cos( angle * Math.PI / 180 );
                            float v = (float)Math.Sin( angle * Math.PI / 180 );

                            // Width and Height are integers, so this is integer division. An
                            // 800x600 control gives 60. A 95 px side gives 9, which is then raised
                            // to the minimum of 10.
                            float arrowSize = this.Width > this.Height ? this.Height / 10 : this.Width / 10;
                            if ( arrowSize < 10 )
                            {
                                arrowSize = 10;
                            }

                            // Move the arrow head away from the track ball so we can clearly see which way the head points...

                            const float arrowTaperLength = 25;

                            // With arrowSize 60, the point passed to CreateArrowHead lies 85 px
                            // from the object along the heading.
                            float initialOffset = arrowSize + arrowTaperLength;

                            Vector2 arrowHead = headOfArrow + new Vector2( u * initialOffset , v * initialOffset );
                            // The shaft starts 9 px out, so the track ball at the object's
                            // position stays uncovered.
                            Vector2 leftOfTipOfCone = headOfArrow + new Vector2( u * 9 , v * 9 );

                            // Was overlapping east/west ordinate grid...
                            arrowSize += 2;

                            // After the +2, the shaft in the 60 px example ends 62 px out.
                            Vector2 leftOfTipofShaft = headOfArrow + new Vector2( u * arrowSize , v * arrowSize );

                            Vector2 normalisedDirectionVector = new Vector2( u , v );
                            // The brush is shared with the object's other drawing. Its alpha is
                            // lowered to 0.5 only for the arrow, then set back to 1.0 below.
                            Color4 color4 = renderObject.FillBrush.Color;
                            color4.Alpha = 0.5F;
                            renderObject.FillBrush.Color = color4;

                            // The arrow head geometry is built fresh for each set and disposed
                            // right after it is filled.
                            using ( Geometry arrowHeadGeometry = CreateArrowHead( normalisedDirectionVector , arrowHead , arrowTaperLength , 50 ) )
                            {
                                renderTarget.FillGeometry( arrowHeadGeometry , renderObject.FillBrush );
                            }

                            // The shaft is 7 px thick and uses the same half-transparent brush as
                            // the head.
                            renderTarget.DrawLine( leftOfTipOfCone , leftOfTipofShaft , renderObject.FillBrush , 7.0f );

                            // The brush is set back to fully opaque, whatever alpha it had before
                            // the arrow was drawn.
                            color4.Alpha = 1.0F;
                            renderObject.FillBrush.Color = color4;
                        }
                    }
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }

            // Now do the CMG...
            try
            {
                // Visibility, validity and the global switch must all hold. Only one
                // course-made-good arrow is drawn per object, and it starts from
                // PrimaryPositionMetres.
                if ( sourceObject.CourseMadeGoodVisible && sourceObject.CourseMadeGoodValid && m_bShowCourseMadeGoodArrows )
                {
                    Vector2 headOfArrow = ModelMetresToLogicalPixels_NoYFlip( sourceObject.PrimaryPositionMetres );

                    // Convert map-based angle to Cartesian...
                    double angle = 90 - sourceObject.CourseMadeGood;

                    float u = (float)Math.Cos( angle * Math.PI / 180 );
                    float v = (float)Math.Sin( angle * Math.PI / 180 );

                    // This arrow is longer: an eighth of the smaller side, with a minimum of 15.
                    // An 800x600 control gives 75, which puts the head point 100 px out and the
                    // shaft from 9 to 77 px.
                    float arrowSize = this.Width > this.Height ? this.Height / 8 : this.Width / 8;

                    if ( arrowSize < 15 )
                    {
                        arrowSize = 15;
                    }

                    // Shift arm head 25 pixels...
                    const float arrowTaperLength = 25;

                    float initialOffset = arrowSize + arrowTaperLength;

                    Vector2 arrowHead = headOfArrow + new Vector2( u * initialOffset , v * initialOffset );
                    Vector2 leftOfTipOfCone = headOfArrow + new Vector2( u * 9 , v * 9 );

                    // Was overlapping east/west ordinate grid...
                    arrowSize += 2;

                    Vector2 leftOfTipofShaft = headOfArrow + new Vector2( u * arrowSize , v * arrowSize );

                    Vector2 normalisedDirectionVector = new Vector2( u , v );

                    using ( Geometry arrowHeadGeometry = CreateArrowHead( normalisedDirectionVector , arrowHead , arrowTaperLength , 50 ) )
                    {
                        // This head is outlined at 1 px, not filled, and it uses the opaque
                        // primary brush. That sets it apart from the half-transparent heading
                        // arrows.
                        renderTarget.DrawGeometry( arrowHeadGeometry , sourceObject.PrimaryFillBrush , 1.0F );
                    }

                    // 2.0E+000F is simply 2 px, a thinner shaft than the heading arrow's 7 px.
                    renderTarget.DrawLine( leftOfTipOfCone , leftOfTipofShaft , sourceObject.PrimaryFillBrush , 2.0E+000F );
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }
        /// <summary>
        /// Sets the antialias mode once, then draws the arrows for every chart object. The mode
        /// stays set on the target after this returns.
        /// </summary>
        private void RenderHeadingArrows( RenderTarget renderTarget )
        {
            try
            {
                // PerPrimitive smooths the arrow edges in high-quality mode; Aliased draws faster
                // with jagged edges.
                renderTarget.AntialiasMode = m_bHighQualityRendering ? AntialiasMode.PerPrimitive : AntialiasMode.Aliased;

                // RenderHeadingArrow catches its own exceptions, so one bad object does not stop
                // the objects after it.
                foreach ( ChartObject renderObject in m_ChartObjects.Values )
                {
                    RenderHeadingArrow( renderTarget , renderObject );
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }
        /// <summary>
        /// Draws up to four data strings in the corners, each with a label. Top labels go just
        /// below their data and bottom labels just above it. Every data string is measured before
        /// any label is placed, because label positions depend on the data sizes.
        /// </summary>
        private void RenderInfoText( RenderTarget renderTarget )
        {
            try
            {

                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = Matrix3x2.Identity;

                renderTarget.TextAntialiasMode = TextAntialiasMode.Cleartype;

                // The sizes start at zero, so an empty data string lets its label sit right
                // against the margin.
                Size2F TopLeftDataTextFormatLayoutSize = new Size2F(0, 0);
                Size2F TopRightDataTextFormatLayoutSize = new Size2F(0, 0);
                Size2F BottomLeftDataTextFormatLayoutSize = new Size2F(0, 0);
                Size2F BottomRightDataTextFormatLayoutSize = new Size2F(0, 0);

                Size2F TopRightDataTextLabelFormatLayoutSize = new Size2F(0, 0);
                Size2F BottomLeftTextLabelFormatLayoutSize = new Size2F(0, 0);
                Size2F BottomRightTextLabelFormatLayoutSize = new Size2F(0, 0);

                if ( !string.IsNullOrEmpty( TopLeftData ) )
                {
                    // The layout is used only to measure the text, with the control's size as the
                    // limit. It is disposed before DrawText, which lays the text out again.
                    using ( SharpDX.DirectWrite.TextLayout TopLeftDataTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , TopLeftData , m_TopLeftInfoTextDataFormat , Width , Height ) )
                    {
                        TopLeftDataTextFormatLayoutSize = new Size2F( TopLeftDataTextFormatLayout.Metrics.Width , TopLeftDataTextFormatLayout.Metrics.Height );
                    }

                    // The top-left text needs no measuring for itself; it starts at the margin on
                    // both axes.
                    RectangleF rectangle = new RectangleF( InfoTextMargin , InfoTextMargin , Width , Height );

                    renderTarget.DrawText( TopLeftData , m_TopLeftInfoTextDataFormat , rectangle , m_TopLeftInfoTextDataBrush );
                }

                if ( !string.IsNullOrEmpty( TopRightData ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout TopRightDataTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , TopRightData , m_TopRightInfoTextDataFormat , Width , Height ) )
                    {
                        TopRightDataTextFormatLayoutSize = new Size2F( TopRightDataTextFormatLayout.Metrics.Width , TopRightDataTextFormatLayout.Metrics.Height );
                    }

                    // Right-aligns the text using its measured width. With Width 800 and text 120
                    // wide, x is 680 minus InfoTextMargin.
                    RectangleF rectangle = new RectangleF( Width - TopRightDataTextFormatLayoutSize.Width - InfoTextMargin , InfoTextMargin , Width , Height );

                    renderTarget.DrawText( TopRightData , m_TopRightInfoTextDataFormat , rectangle , m_TopRightInfoTextDataBrush );
                }

                if ( !string.IsNullOrEmpty( BottomLeftData ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout BottomLeftDataTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , BottomLeftData , m_BottomLeftInfoTextDataFormat , Width , Height ) )
                    {
                        BottomLeftDataTextFormatLayoutSize = new Size2F( BottomLeftDataTextFormatLayout.Metrics.Width , BottomLeftDataTextFormatLayout.Metrics.Height );
                    }

                    // Bottom-aligns the text, so its top sits at Height minus the text height
                    // minus the margin.
                    RectangleF rectangle = new RectangleF( InfoTextMargin , Height - BottomLeftDataTextFormatLayoutSize.Height - InfoTextMargin , Width , Height );

                    renderTarget.DrawText( BottomLeftData , m_BottomLeftInfoTextDataFormat , rectangle , m_BottomLeftInfoTextDataBrush );
                }

                if ( !string.IsNullOrEmpty( BottomRightData ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout BottomRightDataTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , BottomRightData , m_BottomRightInfoTextDataFormat , Width , Height ) )
                    {
                        BottomRightDataTextFormatLayoutSize = new Size2F( BottomRightDataTextFormatLayout.Metrics.Width , BottomRightDataTextFormatLayout.Metrics.Height );
                    }

                    RectangleF rectangle = new RectangleF( Width - BottomRightDataTextFormatLayoutSize.Width - InfoTextMargin , Height - BottomRightDataTextFormatLayoutSize.Height - InfoTextMargin , Width , Height );

                    renderTarget.DrawText( BottomRightData , m_BottomRightInfoTextDataFormat , rectangle , m_BottomRightInfoTextDataBrush );
                }

                // The top-left label is not measured, because its position depends only on the
                // data height above it.
                if ( !string.IsNullOrEmpty( TopLeftLabel ) )
                {
                    RectangleF rectangle = new RectangleF( InfoTextMargin , InfoTextMargin + TopLeftDataTextFormatLayoutSize.Height , Width , Height );

                    renderTarget.DrawText( TopLeftLabel , m_TopLeftInfoTextLabelFormat , rectangle , m_TopLeftInfoTextLabelBrush );
                }

                if ( !string.IsNullOrEmpty( TopRightLabel ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout TopRightLabelTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , TopRightLabel , m_TopRightInfoTextLabelFormat , Width , Height ) )
                    {
                        TopRightDataTextLabelFormatLayoutSize = new Size2F( TopRightLabelTextFormatLayout.Metrics.Width , TopRightLabelTextFormatLayout.Metrics.Height );
                    }

                    // The label is right-aligned on its own width and placed under the top-right
                    // data, using that data's height.
                    RectangleF rectangle = new RectangleF( Width - TopRightDataTextLabelFormatLayoutSize.Width - InfoTextMargin , InfoTextMargin + TopRightDataTextFormatLayoutSize.Height , Width , Height );

                    renderTarget.DrawText( TopRightLabel , m_TopRightInfoTextLabelFormat , rectangle , m_TopRightInfoTextLabelBrush );
                }

                if ( !string.IsNullOrEmpty( BottomLeftLabel ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout BottomLeftLabelTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , BottomLeftLabel , m_BottomLeftInfoTextLabelFormat , Width , Height ) )
                    {
                        BottomLeftTextLabelFormatLayoutSize = new Size2F( BottomLeftLabelTextFormatLayout.Metrics.Width , BottomLeftLabelTextFormatLayout.Metrics.Height );
                    }

                    // The label is stacked above the bottom-left data. With Height 600, data 20
                    // high and label 16 high, y is 564 minus InfoTextMargin.
                    RectangleF rectangle = new RectangleF( InfoTextMargin , Height - BottomLeftDataTextFormatLayoutSize.Height - InfoTextMargin - BottomLeftTextLabelFormatLayoutSize.Height , Width , Height );

                    renderTarget.DrawText( BottomLeftLabel , m_BottomLeftInfoTextLabelFormat , rectangle , m_BottomLeftInfoTextLabelBrush );
                }

                if ( !string.IsNullOrEmpty( BottomRightLabel ) )
                {
                    using ( SharpDX.DirectWrite.TextLayout BottomRightLabelTextFormatLayout = new SharpDX.DirectWrite.TextLayout( m_DirectWriteFactory , BottomRightLabel , m_BottomRightInfoTextLabelFormat , Width , Height ) )
                    {
                        BottomRightTextLabelFormatLayoutSize = new Size2F( BottomRightLabelTextFormatLayout.Metrics.Width , BottomRightLabelTextFormatLayout.Metrics.Height );
                    }

                    // Same stacking as bottom-left, but right-aligned on the label's own width.
                    RectangleF rectangle = new RectangleF( Width - BottomRightTextLabelFormatLayoutSize.Width - InfoTextMargin , Height - BottomRightDataTextFormatLayoutSize.Height - InfoTextMargin - BottomRightTextLabelFormatLayoutSize.Height , Width , Height );

                    renderTarget.DrawText( BottomRightLabel , m_BottomRightInfoTextLabelFormat , rectangle , m_BottomRightInfoTextLabelBrush );
                }

                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }

        /// <summary>
        /// Draws a boxed readout of the mouse position next to the cursor. The box flips to the
        /// other side of the cursor when it would run off the bottom or right edge. The drawing
        /// state is restored in finally, which also undoes the antialias change made below.
        /// </summary>
        private void RenderMouseCoordinates( RenderTarget renderTarget )
        {
            try
            {
                renderTarget.SaveDrawingState(m_DrawingStateBlock);
                renderTarget.Transform = Matrix3x2.Identity;
                renderTarget.TextAntialiasMode = TextAntialiasMode.Cleartype;

                // The X and Y values are shown with the same sign as the converted internal
                // values.
                double e = ConvertInternalToDisplayValue(MouseCoordinateMetres.X);
                double n = ConvertInternalToDisplayValue(MouseCoordinateMetres.Y);

                // The unit symbol is used only in the X/Y branch.
                string symbol = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);

                string Easting = "";
                string Latitude = "";

                string formattedCoordinates;

                // Latitude and longitude are shown only when the unit is LatLong and a geodesy
                // helper is set. Otherwise it falls back to X/Y with the unit symbol. The helper
                // receives the raw metre coordinates, not the converted display values.
                if (m_Unit == Unit.LatLong && m_IGeodesyHelper != null)
                {
                    m_IGeodesyHelper.ConvertGridToLatLong(MouseCoordinateMetres.X, MouseCoordinateMetres.Y, out Easting, out Latitude);

                    // Latitude first...
                    formattedCoordinates = "Lat  = " + Latitude + "\r\n" + "Long = " + Easting;
                }
                else
                {
                    // F1 keeps one decimal place, so 1234.56 becomes "1234.6".
                    formattedCoordinates = "X = " + e.ToString("F1") + symbol + "\r\n" + "Y = " + n.ToString("F1") + symbol;
                }

                using (SharpDX.DirectWrite.TextLayout textLayout = new SharpDX.DirectWrite.TextLayout(m_DirectWriteFactory, formattedCoordinates, m_MouseCoordTextLabelFormat, Width /*Infinity*/, Height /*Infinity*/))
                {
                    // Adds 6 px to the measured text size, which gives 3 px of padding on each
                    // side to match the 3 px inset below.
                    int boxWidth = (int)Math.Ceiling(textLayout.Metrics.Width) + 6;
                    int boxHeight = (int)Math.Ceiling(textLayout.Metrics.Height) + 6;

                    // By default the box's top-left corner sits 16 px right of and 16 px below the
                    // cursor.
                    Vector2 offsetFromMouseCursor = new Vector2(16, 16);

                    // Before displaying text box, need to check if it will fit on display - if it won't shift it left, or up (or both) to accomodate it...

                    // Check bottom right corner...
                    if (Height - m_MouseCoordinatePixels.Y < 16 + boxHeight)
                    {
                        // The box moves above the cursor, ending 16 px over it. Height 600, cursor
                        // Y 580 and boxHeight 40 give 20 < 56, so the box spans y 524 to 564.
                        offsetFromMouseCursor.Y = -16 - boxHeight;
                    }

                    // Check left of text won't go off display...
                    if (Width - MouseCoordinatePixels.X < textLayout.Metrics.Width)
                    {
                        // The box moves left so that its right edge touches the cursor X. This
                        // test compares against the unpadded text width.
                        offsetFromMouseCursor.X = -boxWidth;
                    }

                    RectangleF textBox = new RectangleF(m_MouseCoordinatePixels.X + offsetFromMouseCursor.X, m_MouseCoordinatePixels.Y + offsetFromMouseCursor.Y, boxWidth, boxHeight);

                    // Aliased mode keeps the 1 px border crisp. The finally restore puts back the
                    // caller's mode.
                    renderTarget.AntialiasMode = AntialiasMode.Aliased;
                    // Fill first, then border, then text, so the text lands on an opaque
                    // background that hides the chart behind it.
                    renderTarget.FillRectangle( textBox , m_BackgroundBrush );
                    renderTarget.DrawRectangle(textBox, m_MouseCoordTextLabelBrush, 1.0f, null);

                    // Moves only the left and top edges in by 3 px; the box's other edges stay
                    // where they were.
                    textBox.Left += 3;
                    textBox.Top += 3;

                    renderTarget.DrawText(formattedCoordinates, m_MouseCoordTextLabelFormat, textBox, m_MouseCoordTextLabelBrush);
                }
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
            finally
            {
                renderTarget.RestoreDrawingState(m_DrawingStateBlock);
            }
        }
        /// <summary>
        /// Draws a metric grid in the target's current transform, with spacing chosen from the view
        /// size. Lines are drawn faintly, value labels run along the left and bottom edges, and
        /// small crosses mark the intersections. Grid positions are snapped to multiples of the
        /// spacing in global coordinates, so lines stay at the same model values as the view pans.
        /// </summary>
        private void RenderAbsoluteGridLines(RenderTarget renderTarget)
        {
            try
            {
                string symbol = ChartUnits.GetSpecificDisplayUnitAsString(m_Unit);

                // Aims for about six cells across the smaller side. With 800x600 and 2 pixels per
                // metre, this gives 600/6 = 100 px, or 50 m.
                double objectSpacingMetres = (Width > Height ? Height / 6 : Width / 6) / m_PixelsPerMetre;

                double temp = Math.Log10( objectSpacingMetres );

                temp = Math.Floor(temp);

                double gridSpacingMetres = Math.Pow(10, temp);
                // Rounds to one significant digit. 50 stays 50, 37 becomes 40 and 96 becomes 100.
                // Math.Round rounds halves to even, so 25 becomes 20.
                double gridSpacingInMetres = Math.Round(objectSpacingMetres / gridSpacingMetres) * gridSpacingMetres;

                // verticalFlipMatrix maps y to ClientRectangle.Height - y. horizontalFlipMatrix
                // only negates Y, with no offset.
                Matrix3x2 verticalFlipMatrix = new Matrix3x2(1, 0, 0, -1, 0, ClientRectangle.Height);
                Matrix3x2 horizontalFlipMatrix = new Matrix3x2(1, 0, 0, -1, 0, 0);

                // The screen corners are mapped back to model metres. topLeft anchors the grid
                // start and the row labels; bottomRight gives the model Y used for the column
                // labels.
                Point2D topLeft = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(new Vector2(0, 0));
                Point2D bottomRight = LogicalPixelsToModelMetres_WithPinnedObjectTransformInverse_NoYFlip(new Vector2(Width, Height));
                Point2D globalOffsetMetres = m_GlobalOffsetMetres;

                // The cast to long truncates toward zero. With a 50 m spacing, an offset of 1234
                // gives 1200 and -1234 gives -1200.
                Point2D globalOrigin = new Point2D(gridSpacingInMetres * (long)(globalOffsetMetres.X / gridSpacingInMetres), gridSpacingInMetres * (long)(globalOffsetMetres.Y / gridSpacingInMetres));
                // Steps back from the global origin by whole spacings toward topLeft. With
                // globalOrigin.X 1200 and topLeft.X 1030, 170/50 truncates to 3, giving 1050. The
                // lines therefore start near the corner and stay on the global lattice.
                Point2D displayOrigin = globalOrigin - new Point2D(gridSpacingInMetres * (long)((globalOrigin.X - topLeft.X) / gridSpacingInMetres), gridSpacingInMetres * (long)((globalOrigin.Y - topLeft.Y) / gridSpacingInMetres));

                // Gives half the line count each way. 400 m across at 50 m spacing is 8 cells,
                // times 1.5 gives 12. The loops then run from -12 to 11 around displayOrigin.
                int iNrGridLinesHorizontal = (int)(1.5 * Math.Ceiling(Width / m_PixelsPerMetre / gridSpacingInMetres));
                int iNrGridLinesVertical = (int)(1.5 * Math.Ceiling(Height / m_PixelsPerMetre / gridSpacingInMetres));

                // Draw horizontal lines...
                m_GridLineBrush.Opacity = 0.15F;

                // Each horizontal line spans the full ±horizontal count of spacings. The loop
                // index picks the line's Y offset.
                for (int i = -iNrGridLinesVertical; i < iNrGridLinesVertical; i++)
                {
                    Point2D left = displayOrigin + new Point2D(-iNrGridLinesHorizontal * gridSpacingInMetres, i * gridSpacingInMetres);
                    Point2D right = displayOrigin + new Point2D(iNrGridLinesHorizontal * gridSpacingInMetres, i * gridSpacingInMetres);

                    Vector2 leftPixel = ModelMetresToLogicalPixels_NoYFlip(left);
                    Vector2 rightPixel = ModelMetresToLogicalPixels_NoYFlip(right);

                    renderTarget.DrawLine(leftPixel, rightPixel, m_GridLineBrush, 0.5F);
                }

                // Draw Vertical lines...
                for (int i = -iNrGridLinesHorizontal; i < iNrGridLinesHorizontal; i++)
                {
                    Point2D bottom = displayOrigin + new Point2D(i * gridSpacingInMetres, -iNrGridLinesVertical * gridSpacingInMetres);
                    Point2D top = displayOrigin + new Point2D(i * gridSpacingInMetres, iNrGridLinesVertical * gridSpacingInMetres);

                    Vector2 bottomPixel = ModelMetresToLogicalPixels_NoYFlip(bottom);
                    Vector2 topPixel = ModelMetresToLogicalPixels_NoYFlip(top);

                    renderTarget.DrawLine(bottomPixel, topPixel, m_GridLineBrush, 0.5F);
                }

                // Brush opacity goes back to 1.0 so the intersection crosses below are fully
                // opaque.
                m_GridLineBrush.Opacity = 1.0F;

                // Draw E and N values..
                double minEasting = 0;
                // minEasting and minNorthing are pixel limits, measured from the label widths.
                // They keep crosses out of the label strips.
                double minNorthing = 0;

                // ax is one cell in from displayOrigin. Its labels are formatted only to measure
                // typical label widths.
                Point2D ax = displayOrigin + new Point2D(1 * gridSpacingInMetres, 1 * gridSpacingInMetres);

                double axDisp = ConvertInternalToDisplayValue(ax.Y);
                string bottomMinLabel, leftMinLabel;

                // Decimal places follow the spacing: none at 1 or more, one at 0.1 or more,
                // otherwise two.
                if (Math.Abs(gridSpacingInMetres) >= 1)
                {
                    bottomMinLabel = string.Format("{0:F0}{1}", axDisp, symbol);
                }
                else if (Math.Abs(gridSpacingInMetres) >= 0.1)
                {
                    bottomMinLabel = string.Format("{0:F1}{1}", axDisp, symbol);
                }
                else
                {
                    bottomMinLabel = string.Format("{0:F2}{1}", axDisp, symbol);
                }

                double axDisp2 = ConvertInternalToDisplayValue(ax.X);

                if (Math.Abs(gridSpacingInMetres) >= 1)
                {
                    leftMinLabel = string.Format("{0:F0}{1}", axDisp2, symbol);
                }
                else if (Math.Abs(gridSpacingInMetres) >= 0.1)
                {
                    leftMinLabel = string.Format("{0:F1}{1}", axDisp2, symbol);
                }
                else
                {
                    leftMinLabel = string.Format("{0:F2}{1}", axDisp2, symbol);
                }

                using (SharpDX.DirectWrite.TextLayout leftMinLabelLayout = new SharpDX.DirectWrite.TextLayout(m_DirectWriteFactory, leftMinLabel, m_GridTextFormat, Width /*Infinity*/, Height /*Infinity*/))
                {
                    // M32 is the Y translation of the current transform. The limit is that
                    // translation minus the label width minus 5 px.
                    minEasting = renderTarget.Transform.M32 - leftMinLabelLayout.Metrics.Width - 5;
                }

                using (SharpDX.DirectWrite.TextLayout bottomMinLabelLayout = new SharpDX.DirectWrite.TextLayout(m_DirectWriteFactory, bottomMinLabel, m_GridTextFormat, Width /* Infinity */, Height /* Infinity */))
                {
                    // M31 is the X translation. The limit is its negation plus the bottom label
                    // width plus 5 px.
                    minNorthing = -renderTarget.Transform.M31 + bottomMinLabelLayout.Metrics.Width + 5;
                }

                // Visits every intersection. Column j == 0 draws each row's label, row i == 0
                // draws each column's label, and every point gets a cross.
                for (int i = -iNrGridLinesVertical; i < iNrGridLinesVertical; i++)
                {
                    for (int j = -iNrGridLinesHorizontal; j < iNrGridLinesHorizontal; j++)
                    {
                        Point2D pos = displayOrigin + new Point2D(j * gridSpacingInMetres, i * gridSpacingInMetres);

                        Vector2 pixelPos = ModelMetresToLogicalPixels_NoYFlip(pos);

                        if (j == 0)
                        {
                            axDisp = ConvertInternalToDisplayValue(pos.Y);

                            string bottomLabel;

                            if (Math.Abs(gridSpacingInMetres) >= 1)
                            {
                                bottomLabel = string.Format("{0:F0}{1}", axDisp, symbol);
                            }
                            else if (Math.Abs(gridSpacingInMetres) >= 0.1)
                            {
                                bottomLabel = string.Format("{0:F1}{1}", axDisp, symbol);
                            }
                            else
                            {
                                bottomLabel = string.Format("{0:F2}{1}", axDisp, symbol);
                            }

                            // Row labels are anchored at the left screen edge in model X, at this
                            // row's model Y.
                            Point2D txtPos = new Point2D(topLeft.X, pos.Y);
                            Matrix3x2 gridRotationCorrectionMatrix = CalculateGridRotationCorrectionMatrix(txtPos);

                            // Applied in order: the Y negation, the correction computed for the
                            // label position, then the flip to client coordinates.
                            Matrix3x2 transform = horizontalFlipMatrix * gridRotationCorrectionMatrix * verticalFlipMatrix;

                            // Saving and restoring around each label puts the grid transform back
                            // before the next ModelMetresToLogicalPixels_NoYFlip call and the next
                            // cross. The shared block is safe to reuse because each save is
                            // restored before the next one.
                            renderTarget.SaveDrawingState(m_DrawingStateBlock);
                            renderTarget.Transform = transform;

                            // Offsets the text 7 px along X and -7 px along Y from the label's
                            // origin in the label transform.
                            RectangleF rectangle = new RectangleF(7, -7 , Width , Height );

                            renderTarget.DrawText(bottomLabel, m_GridTextFormat, rectangle, m_GridTextBrush);

                            renderTarget.RestoreDrawingState(m_DrawingStateBlock);
                        }

                        if (i == 0)
                        {
                            axDisp2 = ConvertInternalToDisplayValue(pos.X);

                            string leftLabel;

                            if (Math.Abs(gridSpacingInMetres) >= 1)
                            {
                                leftLabel = string.Format("{0:F0}{1}", axDisp2, symbol);
                            }
                            else if (Math.Abs(gridSpacingInMetres) >= 0.1)
                            {
                                leftLabel = string.Format("{0:F1}{1}", axDisp2, symbol);
                            }
                            else
                            {
                                leftLabel = string.Format("{0:F2}{1}", axDisp2, symbol);
                            }

                            // Column labels are anchored at the bottom screen edge in model Y, at
                            // this column's model X.
                            Point2D txtPos = new Point2D(pos.X, bottomRight.Y);

                            Matrix3x2 gridRotationCorrectionMatrix = CalculateGridRotationCorrectionMatrix(txtPos);

                            // The extra 90 degree rotation is applied first, so column labels run
                            // vertically.
                            Matrix3x2 transform = Matrix3x2RotationDegrees(90) * horizontalFlipMatrix * gridRotationCorrectionMatrix * verticalFlipMatrix;

                            renderTarget.SaveDrawingState(m_DrawingStateBlock);
                            renderTarget.Transform = transform;

                            RectangleF rectangle = new RectangleF( 7 , -7 , Width , Height );

                            renderTarget.DrawText(leftLabel, m_GridTextFormat, rectangle, m_GridTextBrush);

                            renderTarget.RestoreDrawingState(m_DrawingStateBlock);
                        }

                        // Each arm of the cross extends 5 px from the intersection, making a 10 px
                        // cross.
                        Vector2 left = pixelPos;
                        Vector2 right = pixelPos;
                        Vector2 bottom = pixelPos;
                        Vector2 top = pixelPos;

                        left.X -= 5;
                        right.X += 5;
                        bottom.Y -= 5;
                        top.Y += 5;

                        // && binds before ||. In NorthUp, a cross is drawn only when left.X is
                        // beyond minNorthing and top.Y is below minEasting. In any other
                        // orientation, every cross is drawn.
                        if (left.X > minNorthing && top.Y < minEasting || this.ChartOrientation != ChartOrientation.NorthUp)
                        {
                            renderTarget.DrawLine( left, right , m_GridLineBrush, 1.0f );
                            renderTarget.DrawLine( bottom, top, m_GridLineBrush, 1.0f );
                        }
                    }
                } // End of for line...
            }
            catch ( Exception exception )
            {
                WindowsEvent.Log( exception );
            }
        }
        #endregion
    }
}
