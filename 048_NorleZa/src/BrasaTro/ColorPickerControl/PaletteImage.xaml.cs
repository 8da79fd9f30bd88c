/*
 * Acts as a color-picking image. Pressing or dragging with the left button reads the single pixel
 * under the pointer from the bitmap Source, stores it as SelectedColor and marks the spot with a
 * small white ring. The mouse handlers pass positions to UpdateCurrentColor, and OnRender draws
 * the point it stores. The SelectedColor setter reports each real change through
 * OnSelectedColorChanged.
 */
using System.Windows;
using System.Windows.Threading;
using CommonUtils;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BrasaTro.ColorPickerControl
{
    /// <summary>
    /// Interaction logic for PaletteImage.xaml
    /// </summary>
    public partial class PaletteImage : System.Windows.Controls.Image
    {
        public delegate void _OnSelectedColorChanged(object sender, System.Windows.Media.Color oldColor, System.Windows.Media.Color newColor);
        public event _OnSelectedColorChanged OnSelectedColorChanged;

        private Color m_selectedColor;
        public Color SelectedColor
        {
            set
            {
                // Assigning an equal color does nothing, so the event fires only on a real change,
                // and only after the new value is stored.
                if (m_selectedColor != value)
                {
                    Color oldClr = m_selectedColor;
                    m_selectedColor = value;
                    if (OnSelectedColorChanged != null)
                    {
                        OnSelectedColorChanged(this, oldClr, m_selectedColor);
                    }
                    if (!m_initialized)
                    {
                        m_initialized = true;
                        UpdateCurrentColor(m_selectedColor);
                    }
                }
            }
            get { return m_selectedColor; }
        }

        /// <summary>
        /// A reused four-byte buffer for one pixel, plus a one-by-one crop rectangle whose X and Y
        /// move to the chosen point.
        /// </summary>
        private byte[] m_colorComponents = new byte[4];
        private Int32Rect m_selPixelRect = new Int32Rect(0, 0, 1, 1);
        private Point m_selPoint;

        /// <summary>
        /// These are static, so every palette shares one white one-unit pen for its selection ring.
        /// </summary>
        private static System.Windows.Media.SolidColorBrush m_selBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);
        private static System.Windows.Media.Pen m_selPen = new System.Windows.Media.Pen(m_selBrush, 1);

        private bool m_initialized = false;

        public PaletteImage()
        {
            InitializeComponent();
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(PaletteImage_MouseLeftButtonDown);
            this.MouseMove += new System.Windows.Input.MouseEventHandler(PaletteImage_MouseMove);
        }

        void PaletteImage_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Dragging picks colors only while the left button is held.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                UpdateCurrentColor(e.GetPosition(this));
        }

        void PaletteImage_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            UpdateCurrentColor(e.GetPosition(this));
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            base.OnRender(dc);
            // Draws a transparent ring with a radius of 3 over the image, centred on the last
            // accepted point.
            dc.DrawEllipse(System.Windows.Media.Brushes.Transparent, m_selPen, m_selPoint, 3, 3);
        }


        public void HighlightColor(System.Windows.Media.Color color)
        {
            m_selPoint = new Point(100, 100);
        }

        private void UpdateCurrentColor(System.Windows.Point point)
        {
            // Sizes are truncated to integers, so on an image 200.6 wide, X = 200.3 is rejected.
            // Points outside the image leave both the ring and the color unchanged.
            if (point.X < 0 || point.Y < 0 || point.X >= (int)this.ActualWidth || point.Y >= (int)this.ActualHeight)
                return;
            m_selPoint = point;
            if (Source == null)
                return;
            // The control position is used directly as a pixel coordinate in the bitmap.
            m_selPixelRect.X = (int)point.X;
            m_selPixelRect.Y = (int)point.Y;
            System.Windows.Media.Imaging.CroppedBitmap cbitmap = new System.Windows.Media.Imaging.CroppedBitmap(Source as BitmapSource, m_selPixelRect);
            if (cbitmap == null)
                return;
            // A stride of 4 fits the single pixel. The bytes are read as blue, green, red, alpha,
            // so the buffer [10, 20, 30, 255] gives A=255, R=30, G=20, B=10.
            cbitmap.CopyPixels(m_colorComponents, 4, 0);
            SelectedColor = System.Windows.Media.Color.FromArgb(m_colorComponents[3], m_colorComponents[2], m_colorComponents[1], m_colorComponents[0]);
            // Requests a redraw so that OnRender moves the ring.
            this.InvalidateVisual();
        }

        private void UpdateCurrentColor(System.Windows.Media.Color color)
        {
        }
    }
}
