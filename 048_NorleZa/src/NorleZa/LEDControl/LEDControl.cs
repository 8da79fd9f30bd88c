/*
 * A round status lamp: a 16-pixel ellipse with a dim grey outline is the control's content, and
 * the Color dependency property, gray by default, repaints its fill through OnColorChanged.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace NorleZa.LEDControl
{
    /// <summary>
    /// A round status lamp; Color fills it (the state colour chosen by the owner).
    /// </summary>
    public class LEDControl : UserControl
    {
        /// <summary>
        /// The default Colors.Gray matches the ellipse's initial Fill, because WPF does not run the
        /// change callback for a default value.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Color), typeof(LEDControl), new PropertyMetadata(Colors.Gray, OnColorChanged));

        private readonly Ellipse m_ellipse;

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public LEDControl()
        {
            m_ellipse = new Ellipse()
            {
                Width = 16,
                Height = 16,
                Stroke = Brushes.DimGray,
                StrokeThickness = 1,
                Fill = new SolidColorBrush(Colors.Gray)
            };
            Content = m_ellipse;
        }

        /// <summary>
        /// Each change gives the ellipse a new brush rather than altering the old one.
        /// </summary>
        private static void OnColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LEDControl)d).m_ellipse.Fill = new SolidColorBrush((Color)e.NewValue);
        }
    }
}
