/*
 * Border-based title bar button that shows an image and gives feedback by changing the thickness
 * of its outer border and of an inner border, plus image opacity. The static constructor builds
 * thickness values and brushes shared by every instance. The mouse handlers pick a normal, hover
 * or pressed pair and apply it through SetBorderThickness. OnClick is raised when the left button
 * goes down, not when it is released.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NorleZa.GridControl;

namespace NorleZa.ButtonControls
{
    /// <summary>
    /// Interaction logic for TitleBarButton.xaml
    /// </summary>
    public partial class TitleBarButton : Border
    {
        #region Fields
        #region private
        private string m_imagePath;
        /// <summary>
        /// Static, so all buttons share one set of values, built once in the static constructor.
        /// </summary>
        private static Thickness m_normalOuterBrdr;
        private static Thickness m_normalInnerBrdr;
        private static Thickness m_hiOuterBrdr;
        private static Thickness m_hiInnerBrdr;
        private static Thickness m_pressedOuterBrdr;
        private static Thickness m_pressedInnerBrdr;
        private static Brush m_normalBrush;
        private static Brush m_hiBrush;
        #endregion
        #endregion

        #region Properties
        #region public
        public string ImagePath
        {
            get
            {
                return m_imagePath;
            }
            set
            {
                m_imagePath = value;
                LoadImage();
            }
        }
        #endregion
        #endregion

        #region Delegates
        #region public
        public delegate void _OnClick(object sender);
        #endregion
        #endregion

        #region Events
        #region public

        public event _OnClick OnClick;
        #endregion
        #endregion

        #region Constructor
        static TitleBarButton()
        {
            m_normalOuterBrdr = new Thickness(0);
            m_normalInnerBrdr = new Thickness(0);
            m_hiOuterBrdr = new Thickness(0.5, 0, 0, 0);
            m_hiInnerBrdr = new Thickness(0, 0, 0.5, 0);
            // Thicker left and top edges push the content right and down, giving the pressed look.
            m_pressedOuterBrdr = new Thickness(2, 1.5, 0, 0);
            m_pressedInnerBrdr = new Thickness(0, 0, 0.5, 0);

            //normal brush
            m_normalBrush = new SolidColorBrush(Colors.Transparent);

            //hi brush, gradient
            GradientStopCollection colorCollection = new GradientStopCollection();

            GradientStop stop = new GradientStop(Colors.Yellow, 0);
            colorCollection.Add(stop);
            stop = new GradientStop(Colors.Transparent, 0.4);
            colorCollection.Add(stop);
            stop = new GradientStop(Colors.Transparent, 0.7);
            colorCollection.Add(stop);
            stop = new GradientStop(Colors.Yellow, 1);
            colorCollection.Add(stop);

            // Yellow at both ends and transparent between offsets 0.4 and 0.7, laid along a
            // 45-degree axis.
            m_hiBrush = new LinearGradientBrush(colorCollection, 45);
        }

        public TitleBarButton()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        #region private / protected
        private void LoadImage()
        {
            try
            {
                // Any exception from loading leaves the image as it was, and the 0.7 resting
                // opacity is then not applied.
                imgCtrl.Source = GenUtil.ToImageSource(m_imagePath);
                // 0.7 is the resting opacity; hover raises it to 1.0 and leaving restores 0.7.
                imgCtrl.Opacity = 0.7;
            }
            catch { }

        }

        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            SetBorderThickness(m_hiOuterBrdr, m_hiInnerBrdr);
            imgCtrl.Opacity = 1.0;
        }
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            SetBorderThickness(m_normalOuterBrdr, m_normalInnerBrdr);
            imgCtrl.Opacity = 0.7;
        }
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetBorderThickness(m_pressedOuterBrdr, m_pressedInnerBrdr);

            // Raised on press, before any button-up arrives.
            if (OnClick != null)
            {
                OnClick(this);
            }

            // Marks the routed event handled so parent elements do not also react to this press.
            e.Handled = true;

        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Back to the hover pair, since the pointer is still over the button on release.
            SetBorderThickness(m_hiOuterBrdr, m_hiInnerBrdr);
        }

        private void SetBorderThickness(Thickness outerThickness, Thickness innerThickness)
        {
            // Outer thickness goes on this Border and inner thickness on the nested brdrInner, so
            // both change together.
            this.BorderThickness = outerThickness;
            this.brdrInner.BorderThickness = innerThickness;
        }
        #endregion
        #endregion
    }
}
