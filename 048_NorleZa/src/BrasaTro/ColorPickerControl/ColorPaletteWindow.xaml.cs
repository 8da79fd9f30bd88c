/*
 * A modal color-picker dialog: the caller sets CurrentColor, the user picks a color on the palette
 * image (myImage) and then a lighter or darker variant on a vertical gradient bar by dragging a
 * triangular marker, and OK copies the result back into CurrentColor. On Loaded and on every
 * palette pick, the picked color goes into NewColor and the bar is rebuilt as white, that color,
 * black. Rebuilding also puts the marker at mid-height, which samples the bar and writes NewColor
 * again. NewColor's setter refreshes the A/R/G/B text boxes and the new-color swatch, so every
 * color change ends there. GetColorAtPoint and dist turn a point into an offset along the bar's
 * gradient and interpolate between its stops.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using NorleZa;
using System.Windows.Interop;

namespace BrasaTro.ColorPickerControl
{	
    /// <summary>
	/// Interaction logic for ColorPaletteWindow.xaml
	/// </summary>
    public partial class ColorPaletteWindow : Window
    {
        /// <summary>
        /// Backing field for CurrentColor; it is only written through the property, so the palette
        /// and the current-color swatch are updated on each change.
        /// </summary>
        private Color m_currentColor;
        /// <summary>
        /// The color at the time of starting the Wizard, as passed from the window that called this dialog.
        /// </summary>
        public Color CurrentColor
        {
            get { return m_currentColor; }
            // OnCurrentColorChanged touches myImage and rectCurrColor, which exist only after
            // InitializeComponent, so callers must assign this after the constructor has run.
            set 
            {
                m_currentColor = value;
                OnCurrentColorChanged();
            }
        }

        private Color m_newColor;
        /// <summary>
        /// The color at the moment of closing the Wizard.
        /// </summary>
        public Color NewColor
        {
            get { return m_newColor; }
            // Every assignment rewrites the four text boxes and the new-color swatch, including
            // the many assignments made while the marker is dragged.
            set { m_newColor = value;
                  ShowColorComponents();
                }
        }
        /// <summary>
        /// One brush is reused for every update of the new-color swatch; only its Color changes.
        /// </summary>
        private SolidColorBrush m_newColorBrush = new SolidColorBrush();

        private void OnCurrentColorChanged()
        {
            myImage.SelectedColor = m_currentColor;
            rectCurrColor.Background = new SolidColorBrush(m_currentColor);
        }

        /// <summary>
        /// Position of the button press relative to the pressed shape, recorded on mouse down.
        /// </summary>
        private Point clickV;
        private Shape selectedShape;

        public ColorPaletteWindow()
        {
            InitializeComponent();
            //new for custom color
            myPoly.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(myPoly_MouseLeftButtonDown);
            myPoly.MouseMove += new System.Windows.Input.MouseEventHandler(myPoly_MouseMove);
            myPoly.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(myPoly_MouseLeftButtonUp);
            this.Loaded += new RoutedEventHandler(ColorPaletteWindow_Loaded);
            myImage.OnSelectedColorChanged += new PaletteImage._OnSelectedColorChanged(myImage_OnSelectedColorChanged);
            tbR.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            tbG.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            tbB.TextChanged += new TextChangedEventHandler(tb_TextChanged);

        }

        void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// SetABar reads colorCanvas.ActualHeight, which has a value only after layout, so this
        /// setup runs on Loaded rather than in the constructor; copying CurrentColor into NewColor
        /// first makes the caller's color the bar's middle stop.
        /// </summary>
        private void ColorPaletteWindow_Loaded(object sender, RoutedEventArgs e)
        {
            myImage.Source = GetImageSource(NorleZa.Properties.Resources.map_saturation);
            NewColor = CurrentColor;
            SetABar();
        }
        /// <summary>
        /// Occurs when another color is selected (by releasing left mouse button).
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="oldColor">The old color.</param>
        /// <param name="newColor">The new color.</param>
        void myImage_OnSelectedColorChanged(object sender, Color oldColor, Color newColor)
        {
            // Rebuilding the bar around the new color also moves the marker back to mid-height and
            // re-samples NewColor from the bar.
            NewColor = newColor;
            SetABar();
            
        }

        /// <summary>
        /// Converts bitmap to WPF ImageSource that can be displayed inside Image control
        /// using proper DPI level.
        /// </summary>
        /// <param name="bitmap">The bitmap to be converted..</param>
        /// <returns>The converted image.</returns>
        private ImageSource GetImageSource(System.Drawing.Bitmap bitmap)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                // Save leaves the stream positioned at its end; rewinding lets BitmapImage read
                // the PNG from the start.
                stream.Position = 0;

                BitmapImage bk = new BitmapImage();
                bk.BeginInit();
                bk.StreamSource = stream;
                // OnLoad makes the image read the whole stream during EndInit, so it stays usable
                // after the using block disposes the stream.
                bk.CacheOption = BitmapCacheOption.OnLoad;
                bk.EndInit();

                return bk;
            }
        }

        void myPoly_MouseMove(object sender, MouseEventArgs e)
        {
            // The capture taken on button down keeps these events coming while the pointer is
            // outside the small triangle, so the marker follows the pointer along the bar.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Polygon s = sender as Polygon;
                m_endPoint = e.GetPosition(s);
                //det new color here
                SetSlidePosition(m_endPoint.Y);
                m_startPoint = m_endPoint;
                SetSlidePosition(m_endPoint.Y);
            }
        }

        private bool SetSlidePosition(double y)
        {
            // Positions above or below the canvas are ignored, leaving the marker at its last
            // accepted height and NewColor unchanged.
            if (y < 0 || y > colorCanvas.ActualHeight)
            {
                return false;
            }

            // A left-pointing triangle: base at x 300 from y-10 to y+10, tip at (290, y);
            // UpdateColor reads the tip as Points[1], so the order of these three points matters.
            PointCollection p = new PointCollection();
            //draw triangle with 3 points

            p.Add(new Point(300, y - 10)); p.Add(new Point(290, y)); p.Add(new Point(300, y + 10));
            myPoly.Points = p;
            UpdateColor();
            return true;
        }

        #region event
        void myPoly_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            selectedShape = sender as Shape;
            clickV = e.GetPosition(selectedShape);
            // Capture sends later move and up events to the polygon until the button-up handler
            // releases it.
            myPoly.CaptureMouse();
            m_startPoint = clickV;

        }

        void myPoly_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            myPoly.ReleaseMouseCapture();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the color components in WPF control.
        /// </summary>
        private void ShowColorComponents()
        {
            tbA.Text = m_newColor.A.ToString();
            tbR.Text = m_newColor.R.ToString();
            tbG.Text = m_newColor.G.ToString();
            tbB.Text = m_newColor.B.ToString();

            // Only the shared brush's Color changes; assigning it again keeps the swatch bound to
            // that brush.
            m_newColorBrush.Color = m_newColor;
            rectNewColor.Background = m_newColorBrush;
        }
        #endregion

        #region Event of Save and Cancel button
        /// <summary>
        /// Handles the OK button click.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Assigning CurrentColor pushes the chosen color into the palette and the current
            // swatch; setting DialogResult on a window opened with ShowDialog closes it and
            // returns true to the caller.
            CurrentColor = NewColor;
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CurrentColor keeps the value the caller set, so the caller can ignore NewColor on
            // false.
            DialogResult = false;
            
        }
        #endregion
        //choose color by silde section
        Point m_startPoint, m_endPoint;
        /// <summary>
        /// Builds the bar: white at offset 0, the picked color at 0.5, black at 1, using the
        /// brush's default start (0,0) and end (1,1) points.
        /// </summary>
        private void SetABar()
        {
            Color colActiveColor = Color.FromArgb(0, m_newColor.R, m_newColor.G, m_newColor.B);

            GradientStop gsShadeStop1 = new GradientStop(Colors.White, 0);
            GradientStop gsShadeStop2 = new GradientStop(m_newColor, 0.5);
            GradientStop gsShadeStop3 = new GradientStop(Colors.Black, 1);

            GradientStopCollection gsGroup = new GradientStopCollection()
                        {
                            gsShadeStop1,gsShadeStop2,gsShadeStop3
                        };

            System.Windows.Media.LinearGradientBrush grdBrush2 = new System.Windows.Media.LinearGradientBrush(gsGroup);
            sldColorBar.Fill = grdBrush2;
            // Resetting the marker runs SetSlidePosition and UpdateColor, so NewColor is
            // re-sampled from the new bar at its middle.
            SetSlidePosition(colorCanvas.ActualHeight * 0.5);
        }

        private void UpdateColor()
        {
            PointCollection p = myPoly.Points;
            // Points[1] is the triangle's tip; nothing is sampled until SetSlidePosition has drawn
            // all three points.
            if (p.Count < 3) return;

            double y = p[1].Y;

            // Samples the bar at the tip's height with a fixed X of 280.
            NewColor = GetColorAtPoint(sldColorBar, new Point(280, y));

        }
        /// <summary>
        /// Projects thePoint onto the line from the brush's start point to its end point, both
        /// scaled by the rectangle's actual size, turns the signed distance along that line divided
        /// by its length into a gradient offset, and interpolates between the stops on either side.
        /// </summary>
        private Color GetColorAtPoint(System.Windows.Shapes.Rectangle theRec, System.Windows.Point thePoint)
        {
            var theBrush = (LinearGradientBrush)theRec.Fill;

            var theRecSpan = new System.Windows.Vector(theRec.ActualWidth, theRec.ActualHeight);

            double theA, theB, thePointX, thePointY, theBStartX, theBStartY;
            double theBEndX, theBEndY, theIntersectionY, theIntersectionX, theAngle;

            thePointX = thePoint.X;
            thePointY = thePoint.Y;

            theBStartX = theBrush.StartPoint.X * theRecSpan.X;
            theBStartY = theBrush.StartPoint.Y * theRecSpan.Y;
            var startPoint = new System.Windows.Point(theBStartX, theBStartY);

            theBEndX = theBrush.EndPoint.X * theRecSpan.X;
            theBEndY = theBrush.EndPoint.Y * theRecSpan.Y;
            var endPoint = new System.Windows.Point(theBEndX, theBEndY);
            System.Windows.Point intersectionPoint = new System.Windows.Point();
            // For a horizontal gradient line the projection keeps the point's X; for a vertical
            // one it keeps the point's Y.
            if (theBEndY == theBStartY)
                intersectionPoint = new System.Windows.Point(thePointX, theBStartY);
            else
                if (theBEndX == theBStartX)
                    intersectionPoint = new System.Windows.Point(theBStartX, thePointY);
                
                else
                {
                    // Intersects the gradient line y = A·x + B with the perpendicular through the
                    // point, slope -1/A. Example: start (0,0), end (100,100), point (100,0): A =
                    // 1, B = 0, X = (0 + 100 - 0) / 2 = 50, Y = 50, giving dist1 70.71, dist2
                    // 141.42 and offset 0.5.
                    theA = (theBEndY - theBStartY) / (theBEndX - theBStartX);
                    var theCPA = -1 / theA;
                    var theCPB = theBStartY - theA * theBStartX;

                    theIntersectionX = (thePointY - theCPA * thePointX - theCPB) / (theA - theCPA);
                    theIntersectionY = theA * theIntersectionX + theCPB;
                    intersectionPoint = new System.Windows.Point(theIntersectionX, theIntersectionY);
                }

            var dist1 = dist(intersectionPoint, startPoint, endPoint);
            var dist2 = dist(endPoint, startPoint, endPoint);

            theAngle = dist1 / dist2;

            // Offsets before the start (negative distance) or past the end are clamped to the
            // first or last stop's offset.
            var maxOffSet = theBrush.GradientStops.Max(n => n.Offset);
            if (theAngle > maxOffSet) theAngle = maxOffSet;

            var minOffSet = theBrush.GradientStops.Min(n => n.Offset);
            if (theAngle < minOffSet) theAngle = minOffSet;

            // When the offset equals a stop's offset, both picks are that stop and amt stays 0, so
            // the division below is skipped.
            var colorPrev = theBrush.GradientStops.Where(n => n.Offset <= theAngle).OrderBy(n => n.Offset).Last();
            var colorNext = theBrush.GradientStops.Where(n => n.Offset >= theAngle).OrderBy(n => n.Offset).First();

            float amt = 0;
            if (colorPrev.Offset != colorNext.Offset)
                amt = (float)((theAngle - colorPrev.Offset) / (colorNext.Offset - colorPrev.Offset));

            Color theColor = new Color();

            // Example for the byte branch with SetABar's stops and red 200 in the middle stop:
            // offset 0.75 gives prev 0.5, next 1, amt 0.5, and R = (0 - 200) * 0.5 + 200 = 100.
            if (theBrush.ColorInterpolationMode == ColorInterpolationMode.ScRgbLinearInterpolation)
            {
                float a = ((colorNext.Color.ScA - colorPrev.Color.ScA) * amt) + colorPrev.Color.ScA;
                float r = ((colorNext.Color.ScR - colorPrev.Color.ScR) * amt) + colorPrev.Color.ScR;
                float g = ((colorNext.Color.ScG - colorPrev.Color.ScG) * amt) + colorPrev.Color.ScG;
                float b = ((colorNext.Color.ScB - colorPrev.Color.ScB) * amt) + colorPrev.Color.ScB;

                theColor = System.Windows.Media.Color.FromScRgb(a, r, g, b);
            }
            else
            {
                byte a = (byte)(((colorNext.Color.A - colorPrev.Color.A) * amt) + colorPrev.Color.A);
                byte r = (byte)(((colorNext.Color.R - colorPrev.Color.R) * amt) + colorPrev.Color.R);
                byte g = (byte)(((colorNext.Color.G - colorPrev.Color.G) * amt) + colorPrev.Color.G);
                byte b = (byte)(((colorNext.Color.B - colorPrev.Color.B) * amt) + colorPrev.Color.B);

                theColor = System.Windows.Media.Color.FromArgb(a, r, g, b);
            }
            return theColor;
        }
        /// <summary>
        /// Euclidean distance from po to px, negated when px lies on the opposite side of po from
        /// pf, compared by Y, or by X when px and po share a Y; this gives GetColorAtPoint a signed
        /// position along the gradient line.
        /// </summary>
        private double dist(System.Windows.Point px, System.Windows.Point po, System.Windows.Point pf)
        {
            double d = Math.Sqrt((px.Y - po.Y) * (px.Y - po.Y) + (px.X - po.X) * (px.X - po.X));
            if (px.Y < po.Y && pf.Y > po.Y || px.Y > po.Y && pf.Y < po.Y || (px.Y == po.Y && px.X < po.X && pf.X > po.X)
                || (px.Y == po.Y && px.X > po.X && pf.X < po.X))
            {
                d = -d;
            }
            return d;
        }
    }

}
