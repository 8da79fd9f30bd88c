/*
 * Shows a labelled indicator whose colour follows an on/off state and whose label text comes from
 * a content choice and a chassis index. Setting LEDState writes GetColour's result into
 * stateLDEllpse.Color. Setting LEDContent or ChassisIndex writes GetContent's result into
 * lblLED.Content, so each setter refreshes only its own part.
 */
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlLED1.xaml
    /// </summary>
    public partial class ControlLED1 : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Zero-based index; GetContent shows it plus one.
        /// </summary>
        int m_chassisIndex;
        public int ChassisIndex
        {
            get
            {
                return m_chassisIndex;
            }
            set
            {
                m_chassisIndex = value;
                // Rebuilds the label so a new index shows at once: with RelayInput1 and index 2
                // the text is the IDS_INPUT string followed by 3.
                OnUpdateChassisId();
            }
        }

        Color onColour = Colors.LightGreen;
        Color offColour = Colors.LightGray;

        public ControlLED1()
        {
            InitializeComponent();
            onColour = Colors.LightGreen;
            offColour = Colors.LightGray;
        }

        public enum e_lblContent
        {
            RelayInput1, Unknown
        }

        e_lblContent contentLED;

        public enum e_stateLED
        {
            None = -1, OFF, ON
        }

        /// <summary>
        /// Starts as None, which GetColour treats the same as OFF.
        /// </summary>
        e_stateLED stateLED = e_stateLED.None;

        public Color OnColour
        {
            get
            {
                return onColour;
            }
            // Only stores the colour; the indicator keeps its current colour until LEDState is set
            // again.
            set
            {
                onColour = value;
            }
        }
        public Color OffColour
        {
            get
            {
                return offColour;
            }
            set
            {
                offColour = value;
            }
        }

        public e_lblContent LEDContent
        {
            get
            {
                return contentLED;
            }
            set
            {
                contentLED = value;
                lblLED.Content = GetContent();
            }
        }
        public e_stateLED LEDState
        {
            get
            {
                return stateLED;
            }
            set
            {
                stateLED = value;
                stateLDEllpse.Color = GetColour();
            }
        }

        Color GetColour()
        {
            switch (stateLED)
            {
                case e_stateLED.OFF:
                // None and any integer value outside the enum fall through here to the off colour.
                default:
                    return offColour;

                case e_stateLED.ON:
                    return onColour;
            }
        }

        private string GetContent()
        {
            switch (contentLED)
            {
                case e_lblContent.RelayInput1:
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_INPUT") + (ChassisIndex + 1).ToString();

                case e_lblContent.Unknown:
                    // Unknown gives a single space, not the IDS_UNKNOWNS text.
                    return " ";

                default:
                    // Reached only by integer values outside the declared members, since both
                    // named members have cases.
                    return SyviRix.LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            }
        }

        private void OnUpdateChassisId()
        {
            lblLED.Content = GetContent();
        }

    }
}
