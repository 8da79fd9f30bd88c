/*
 * Builds a vertical scroll bar from a Grid that hosts a VSliderControl and four buttons. Two
 * buttons move the position back and two move it forward, each press stepping by StepLength or
 * FastStepLength. MaxValue, CurrentValue and ButtonLength pass straight through to the slider, and
 * the slider's position-change event is re-raised with this control as sender. The background is a
 * translucent gradient whose opacity drops while the mouse is over the bar.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;

namespace NorleZa.GridControl
{
    /// <summary>
    /// Interaction logic for VScrollBarEx.xaml
    /// </summary>
    public partial class VScrollBarEx : Grid
    {
        /// <summary>
        /// Amount that one press of the normal up or down button moves CurrentValue.
        /// </summary>
        double m_stepLength = 10;
        public double StepLength
        {
            get { return m_stepLength; }
            set { m_stepLength = value; }
        }

        /// <summary>
        /// Amount the fast buttons move CurrentValue; with the defaults, a fast up press from 50
        /// gives 30.
        /// </summary>
        double m_fastStepLength = 20;
        public double FastStepLength
        {
            get { return m_fastStepLength; }
            set { m_fastStepLength = value; }
        }

        public double MaxValue
        {
            get { return slideControl.MaxValue; }
            set { slideControl.MaxValue = value; }
        }

        public double CurrentValue
        {
            get { return slideControl.CurrentValue; }
            set { slideControl.CurrentValue = value; }
        }

        public double ButtonLength
        {
            get { return slideControl.ButtonLength; }
            set { slideControl.ButtonLength = value; }
        }

        /// <summary>
        /// Stops run dark at both edges to white in the middle; with angle 0 in the constructor,
        /// the gradient runs across the bar horizontally.
        /// </summary>
        private GradientStopCollection m_barStopCollection = new GradientStopCollection(new GradientStop[] 
                                                                 { new GradientStop(Colors.DarkGray, 0.0),
                                                                 new GradientStop(Colors.LightGray, 0.1),
                                                                 new GradientStop(Colors.White, 0.5),
                                                                 new GradientStop(Colors.White, 0.7),
                                                                 new GradientStop(Colors.LightGray, 0.9),                                                                
                                                                 new GradientStop(Colors.Silver, 0.95),                                                                
                                                                 new GradientStop(Colors.Black, 1.0) });

        private Brush m_backBrush;
        public delegate void _OnCurrentPositionChanged(object sender, double oldPosition, double newPosition);
        public event _OnCurrentPositionChanged OnCurrentPositionChanged;

        public VScrollBarEx()
        {
            InitializeComponent();

            // The brush is kept in a field so the mouse handlers can change its opacity: 0.7
            // normally and 0.5 while the mouse is over the bar.
            m_backBrush = new LinearGradientBrush(m_barStopCollection, 0);
            m_backBrush.Opacity = 0.7;
            Background = m_backBrush;
            slideControl.OnCurrentPositionChanged += new VSliderControl._OnCurrentPositionChanged(slideControl_OnCurrentPositionChanged);
            MouseEnter += new MouseEventHandler(ScrollBarEx_MouseEnter);
            MouseLeave += new MouseEventHandler(ScrollBarEx_MouseLeave);
        }

        private void ScrollBarEx_MouseLeave(object sender, MouseEventArgs e)
        {
            m_backBrush.Opacity = 0.7;
        }

        private void ScrollBarEx_MouseEnter(object sender, MouseEventArgs e)
        {
            m_backBrush.Opacity = 0.5;
        }

        /// <summary>
        /// Substitutes this control as sender, so subscribers see the scroll bar rather than the
        /// inner slider.
        /// </summary>
        private void slideControl_OnCurrentPositionChanged(object sender, double oldPosition, double newPosition)
        {
            if (OnCurrentPositionChanged != null)
            {
                OnCurrentPositionChanged(this, oldPosition, newPosition);
            }
        }

        /// <summary>
        /// Each press changes the value once, with no repeat while held; any limit on the value is
        /// left to the slider.
        /// </summary>
        private void upFastButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue -= m_fastStepLength;
        }

        private void upButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue -= m_stepLength;
        }

        private void downButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue += m_stepLength;
        }

        private void downFastButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            slideControl.CurrentValue += m_fastStepLength;
        }


    }





}
