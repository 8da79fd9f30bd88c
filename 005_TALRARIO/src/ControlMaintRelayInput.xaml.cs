/*
 * Shows the state of one relay input of a chassis as an LED. ChassisIndex selects the chassis and
 * is copied to the LED control whenever it is set. UpdateDisplay reads the current hardware status
 * for that chassis and switches the LED on or off.
 */
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintRelayInput.xaml
    /// </summary>
    public partial class ControlMaintRelayInput : Grid
    {
        int m_chassisIndex = 0;
        public int ChassisIndex
        {
            get { return m_chassisIndex; }
            set { m_chassisIndex = value; OnUpdateChassisIndex(); }
        }

        public ControlMaintRelayInput()
        {
            InitializeComponent();
        }
        public void UpdateDisplay()
        {
            // The index must be valid for ChassisInfo. It defaults to 0 until ChassisIndex is
            // assigned.
            int nIndex = m_chassisIndex;

            HWStatus.StatusChassisInformation chassisInfo =
                CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[nIndex];

            this.RelayInput1.LEDState = GetLedState(chassisInfo.RelayInput.RelayInPut1);
        }

        /// <summary>
        /// Maps false to OFF and true to ON.
        /// </summary>
        private ControlLED1.e_stateLED GetLedState(bool bStateValue)
        {
            if (bStateValue == false) return ControlLED1.e_stateLED.OFF;
            else return ControlLED1.e_stateLED.ON;
        }

        private void OnUpdateChassisIndex()
        {
            RelayInput1.ChassisIndex = m_chassisIndex;
        }
    }
}
