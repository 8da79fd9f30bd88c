/*
 * Shows a two-position heater or UV indicator with a caption. HeaterUvEnabled colors the upper
 * light green for on, or the lower light red for off, and greys the other. While IsActive is true,
 * the background opacity follows the mouse and a left button release raises OnLedClick with the
 * caption text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using SyviRix;

namespace TALRARIO
{
    public partial class ControlHeaterUVLED : Border
    {
        public delegate void _OnLedClick(object sender, string strLedText);
        public event _OnLedClick OnLedClick;
        public bool IsActive
        {
            get { return m_isActive; }
            set { m_isActive = value; }
        }

        /// <summary>
        /// The default of true means a new control shows the "on" colors once this property is
        /// first set.
        /// </summary>
        public bool HeaterUvEnabled
        {
            get { return m_bHeaterUvEnabled; }
            set
            {
                m_bHeaterUvEnabled = value;
                SetOnOffLed();
            }
        }

        public string LEDText
        {
            get { return m_strLEDText; }
            set
            {
                m_strLEDText = value;
                // The caption is also the value passed to OnLedClick.
                txtblckText.Text = m_strLEDText;
            }
        }

        public bool ShowOnOff
        {
            get { return m_bShowOn; }
            set
            {
                m_bShowOn = value;
                DisplayOnOffText();
            }
        }

        private bool m_isActive;
        private double m_opacityNormal;
        private double m_opacityHighlighted = 0.6;
        private double m_opacityPressed = 0.8;
        private string m_strLEDText;
        private bool m_bShowOn;

        private bool m_bHeaterUvEnabled = true;

        public ControlHeaterUVLED()
        {
            InitializeComponent();

            Background = new SolidColorBrush(Colors.LightYellow);
            // m_opacityNormal is never assigned, so the background starts fully transparent.
            Background.Opacity = m_opacityNormal;
        }

        private void DisplayOnOffText()
        {
            // With ShowOnOff false the lower label is collapsed; with true the upper label is
            // collapsed.
            if (! m_bShowOn)
            {
                lblLower.Visibility = Visibility.Collapsed;
            }
            else
            {
                lblUpper.Visibility = Visibility.Collapsed;
            }
        }

        private void SetOnOffLed()
        {
            Color clrOn = Colors.Green;
            Color clrOff = Colors.Red;
            Color clrHidden = Colors.LightGray;

            // Exactly one light is colored at a time; the other is set to light gray.
            if (HeaterUvEnabled)
            {
                ledUpper.Color = clrOn;
                ledLower.Color = clrHidden;
            }
            else
            {
                ledUpper.Color = clrHidden;
                ledLower.Color = clrOff;
            }
        }

        private void stckMain_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // After release the highlight stays, since the pointer is still over the control.
                Background.Opacity = m_opacityHighlighted;
                if (OnLedClick != null)
                {
                    OnLedClick(this, m_strLEDText);
                }
            }
        }

        private void stckMain_MouseEnter(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                Background.Opacity = m_opacityHighlighted;
            }
        }

        private void stckMain_MouseLeave(object sender, MouseEventArgs e)
        {
            if (IsActive)
            {
                Background.Opacity = m_opacityNormal;
            }
        }

        private void stckMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsActive)
            {
                // Pressed uses 0.8, darker than the 0.6 hover highlight.
                Background.Opacity = m_opacityPressed;
            }
        }
    }
}
