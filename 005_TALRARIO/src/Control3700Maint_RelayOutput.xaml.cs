/*
 * Shows the two relay-output LEDs of one chassis. Setting ChassisIndex gives each LED its global
 * relay number, and UpdateDisplay reads that chassis's relay flags from the current hardware
 * status and switches each LED on or off.
 */
using System.Windows;
using System.Windows.Controls;
using static TALRARIO.HWStatus;

namespace TALRARIO
{
    public partial class ControlMaintRelayOutput : Grid
    {
        private int m_chassisIndex;

        public int ChassisIndex
        {
            get { return m_chassisIndex; }
            set
            {
                m_chassisIndex = value;
                this.OnChassisIdChanged();
            }
        }

        public ControlMaintRelayOutput()
        {
            this.InitializeComponent();
        }

        public void UpdateDisplay()
        {
			// ChassisIndex is used directly as the array index, so it must be within the range of
			// ChassisInfo.
			var chassisInfo = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[this.ChassisIndex];
            this.Relay1.LEDState = GetLedbtnState(chassisInfo.RelayOutput.RelayOutPut1);
            this.Relay2.LEDState = GetLedbtnState(chassisInfo.RelayOutput.RelayOutPut2);
        }

        private ControlLEDWithButton.e_btnLEDState GetLedbtnState(bool bStateValue)
        {
            if (bStateValue == false)
            {
                return ControlLEDWithButton.e_btnLEDState.OFF;
            }
            return ControlLEDWithButton.e_btnLEDState.ON;
        }

        private void OnChassisIdChanged()
        {
            // Two relays per chassis, numbered across chassis: chassis 1 gives relays 2 and 3.
            this.Relay1.AddlData = 2*m_chassisIndex;
            this.Relay2.AddlData = this.Relay1.AddlData + 1;
        }
    }
}
