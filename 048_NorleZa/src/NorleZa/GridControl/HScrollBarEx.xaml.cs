/*
 * Builds a horizontal scroll bar from an inner slider and step buttons on a shaded background.
 * Range, position, direction and thumb length pass straight to the slider. The two step sizes are
 * kept here and applied by the four buttons, which shift the slider's current value. Position
 * changes from the slider are re-raised by this control, and hovering lightens the background.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace NorleZa.GridControl
{
    /// <summary>
    /// HScrollBarEx.xaml 的交互逻辑
    /// </summary>
    public partial class HScrollBarEx : Grid
    {
        /// <summary>
        /// Carries the previous and new slider position; subscribers receive this control as sender
        /// rather than the inner slider.
        /// </summary>
        public delegate void _OnCurrentPositionChanged(object sender, double oldPosition, double newPosition);
        public event _OnCurrentPositionChanged OnCurrentPositionChanged;

        public double StepLength
        {
            set
            {
                m_stepLength = value;
            }
            get { return m_stepLength; }
        }
        public double FastStepLength
        {
            set
            {
                m_fastStepLength = value;
            }
            get { return m_fastStepLength; }
        }
        public HSliderControl.Direction SlideDirection
        {
            set { slideControl.SlideDirection = value; }
            get { return slideControl.SlideDirection; }
        }
        public double MaxValue
        {
            set { slideControl.MaxValue = value; }
            get { return slideControl.MaxValue; }
        }
        public double CurrentValue
        {
            set { slideControl.CurrentValue = value; }
            get { return slideControl.CurrentValue; }
        }

        public double ButtonLength
        {
            set { slideControl.ButtonLength = value; }
            get { return slideControl.ButtonLength; }
        }
        /// <summary>
        /// Defaults: a normal button press moves 10 units, a fast one 20.
        /// </summary>
        private double m_stepLength = 10.0;
        private double m_fastStepLength = 20.0;

        /// <summary>
        /// With the 90-degree angle below this bands vertically, with dark edges and a white band
        /// from 0.5 to 0.7 of the height.
        /// </summary>
        private GradientStopCollection m_barStopCollection = new GradientStopCollection(new GradientStop[]{
                new GradientStop(Colors.DarkGray, 0.0),
                new GradientStop(Colors.LightGray, 0.1),
                new GradientStop(Colors.White, 0.5),
                new GradientStop(Colors.White, 0.7),
                new GradientStop(Colors.LightGray, 0.9),
                new GradientStop(Colors.Silver, 0.95),
                new GradientStop(Colors.Black, 1.0),
            });

        private Brush m_backBrush = null;

        public HScrollBarEx()
        {
            InitializeComponent();

            // The brush is kept in a field so the hover handlers change the opacity of the same
            // instance used as Background.
            m_backBrush = new LinearGradientBrush(m_barStopCollection, 90.0);
            m_backBrush.Opacity = 0.7;
            this.Background = m_backBrush;

            slideControl.OnCurrentPositionChanged += new HSliderControl._OnCurrentPositionChanged(slideControl_OnCurrentPositionChanged);
            this.MouseEnter += new MouseEventHandler(ScrollBarEx_MouseEnter);
            this.MouseLeave += new MouseEventHandler(ScrollBarEx_MouseLeave);
        }

        void ScrollBarEx_MouseLeave(object sender, MouseEventArgs e)
        {
            m_backBrush.Opacity = 0.7;
        }

        void ScrollBarEx_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering drops opacity from 0.7 to 0.5, and leaving restores it.
            m_backBrush.Opacity = 0.5;
        }

        void slideControl_OnCurrentPositionChanged(object sender, double oldPosition, double newPosition)
        {
            // The null check skips raising when nothing has subscribed.
            if (OnCurrentPositionChanged != null)
                OnCurrentPositionChanged(this, oldPosition, newPosition);
        }

        /// <summary>
        /// Preview handlers act on press in the tunnelling phase, before the button's own handling.
        /// Left buttons subtract and right buttons add the step, e.g. CurrentValue 50 becomes 30
        /// after a fast-left press.
        /// </summary>
        private void leftFastButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue -= m_fastStepLength;
        }

        private void leftButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue -= m_stepLength;
        }

        private void rightButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue += m_stepLength;
        }

        private void rightFastButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue += m_fastStepLength;
        }
    }
}
