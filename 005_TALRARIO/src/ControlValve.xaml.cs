/*
 * Draws a clickable valve from an outer and an inner border. While IsActive is true, mouse events
 * move a private state between Normal, Highlighted and Pressed, which changes only the opacity of
 * the outer border's light-yellow background. A left-button release raises OnValveClick with
 * ChannelIndex. ValveEnabled colors both borders black when true and gray when false.
 */
using SyviRix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlValve.xaml
    /// </summary>
    public partial class ControlValve : Grid
    {
        public delegate void _OnValveClick(object sender, int channelIndex);
        public event _OnValveClick OnValveClick;

        private enum State
        {
            Normal,
            Highlighted,
            Pressed
        }

        private int m_channelIndex;
        /// <summary>
        /// Only stored by this control and passed back in OnValveClick; the parent assigns it.
        /// </summary>
        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }

        private bool m_isActive;
        /// <summary>
        /// When false, every mouse handler does nothing and no click is raised; changing it does
        /// not reset the current state.
        /// </summary>
        public bool IsActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }

        /// <summary>
        /// Defaults to true, but the setter is not run at construction, so the borders keep their
        /// markup colors until ValveEnabled is set or the mouse leaves while active.
        /// </summary>
        private bool m_bValveEnabled = true;
        public bool ValveEnabled
        {
            get { return m_bValveEnabled; }
            set 
            { 
                m_bValveEnabled = value;
                SetValveColor();
            }
        }

        /// <summary>
        /// Never assigned, so it stays 0 and the background is fully transparent in the Normal
        /// state, against 0.6 when highlighted and 0.8 when pressed.
        /// </summary>
        private double m_opacityNormal;
        private double m_opacityHighlighted = 0.6;
        private double m_opacityPressed = 0.8;

        private Color m_clrOuterValveColor;
        public Color OuterValveColor
        {
            get { return m_clrOuterValveColor; }
            set 
            { 
                m_clrOuterValveColor = value;
                // Each assignment creates a new brush, so the color can be changed at any time.
                brdrOuter.BorderBrush = new SolidColorBrush(m_clrOuterValveColor);
            }
        }

        private Color m_clrInnerValveColor;
        public Color InnerValveColor
        {
            get { return m_clrInnerValveColor; }
            set 
            { 
                m_clrInnerValveColor = value;
                brdrInner.BorderBrush = new SolidColorBrush(m_clrInnerValveColor);
            }
        }

        private double m_dOuterValveThickness;
        public double OuterValveThickness
        {
            get { return m_dOuterValveThickness; }
            set
            {
                m_dOuterValveThickness = value;
                brdrOuter.BorderThickness = new Thickness(m_dOuterValveThickness);
            }
        }

        private double m_dInnerValveThickness;
        public double InnerValveThickness
        {
            get { return m_dInnerValveThickness; }
            set
            {
                m_dInnerValveThickness = value;
                brdrInner.BorderThickness = new Thickness(m_dInnerValveThickness);
            }
        }

        private State m_stateValve;
        /// <summary>
        /// Assigning applies the matching opacity at once through UpdateValveState.
        /// </summary>
        private State ValveState
        {
            get { return m_stateValve; }
            set 
            { 
                m_stateValve = value;
                UpdateValveState();
            }
        }

        private Color m_clrValveHighlightedColor;
        public Color ValveHighlightedColor
        {
            get { return m_clrValveHighlightedColor; }
            set { m_clrValveHighlightedColor = value; }
        }

        private Color m_clrValvePressedColor;
        public Color ValvePressedColor
        {
            get { return m_clrValvePressedColor; }
            set { m_clrValvePressedColor = value; }
        }

        public ControlValve()
        {
            this.InitializeComponent();
            m_clrValveHighlightedColor = System.Windows.Media.Colors.DarkGray;
            m_clrValvePressedColor = System.Windows.Media.Colors.LightGray;
            // Set before the first state change, because UpdateValveState writes Opacity on this
            // background and needs a brush to exist.
            brdrOuter.Background = new SolidColorBrush(System.Windows.Media.Colors.LightYellow);
            ValveState = State.Normal;
        }

        private void SetValveColor()
        {
            // Enabled valves are drawn black and disabled ones gray on both borders.
            System.Windows.Media.Color clr = m_bValveEnabled ? System.Windows.Media.Colors.Black : System.Windows.Media.Colors.Gray;
            OuterValveColor = clr;
            InnerValveColor = clr;
        }

        private void UpdateValveState()
        {
            switch (ValveState)
            {
                case State.Normal:
                    brdrOuter.Background.Opacity = m_opacityNormal;
                    break;
                case State.Highlighted:
                    brdrOuter.Background.Opacity = m_opacityHighlighted;
                    break;
                case State.Pressed:
                    brdrOuter.Background.Opacity = m_opacityPressed;
                    break;
            }
        }

        private void grdMain_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                ValveState = State.Highlighted;
            }
        }

        private void grdMain_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                ValveState = State.Normal;
                // Leaving also reapplies the enabled or disabled border colors.
                SetValveColor();
            }
        }

        private void grdMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                ValveState = State.Pressed;
            }
        }

        private void grdMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // The state returns to Highlighted because the pointer is still over the valve.
                // The click is raised on any left-button release over the grid while active, even
                // if the press began elsewhere.
                ValveState = State.Highlighted;
                OnValveClick?.Invoke(this, ChannelIndex);
            }
        }
    }

}
