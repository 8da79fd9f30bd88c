/*
 * Displays the six-port valve position of one channel as a fill LED and a transfer LED-button.
 * ChannelIndex is a global channel number with two channels per chassis. UpdateDisplay splits it
 * into a chassis index and a channel within that chassis, then reads the matching FIAValve entry
 * from the shared CurrentHWStatus snapshot. Setting ChannelIndex also copies it onto the transfer
 * button's AddlData. ShowHeader collapses or shows the Inject and Load column labels.
 */
using System.Windows;
using System.Windows.Controls;
using SyviRix;
using static TALRARIO.HWStatus.StatusChassisInformation;
using static TALRARIO.HWStatus;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintValves.xaml
    /// </summary>
    public partial class ControlMaintValves : Grid
    {
        /// <summary>
        /// -1 marks that no channel has been assigned yet. ChannelIndex must be set before
        /// UpdateDisplay is called.
        /// </summary>
        private int m_channelIndex = -1;

        public int ChannelIndex { 
            get { return m_channelIndex;} 
            set 
            {
                m_channelIndex = value; 
                SetAddlDataToChildren();
            } 
        }

        public bool ShowHeader 
        { 
            // Reports only the Inject label's visibility. The setter keeps both labels in step.
            get {  return lblInject.Visibility == Visibility.Visible; } 
            set
            {
                lblInject.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                lblLoad.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            }
         }
        public ControlMaintValves()
        {
            InitializeComponent();
            SetLocalizedStrings();
        }

        private void SetLocalizedStrings()
        {
            lblInject.Content = LocalizedStrings.GetLocalizedString("IDS_Inject");
            lblLoad.Content = LocalizedStrings.GetLocalizedString("IDS_Load");
        }

        public void UpdateDisplay()
        {
            // Integer division splits the global index. For example, channel 5 gives chassis 2 and
            // channel 5 - 4 = 1 within it.
            int iChasisId = m_channelIndex / 2;
            int channelId = m_channelIndex - (2 * iChasisId);
            HWStatus.FIAValves valves = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[iChasisId].Valves.FIAValve[channelId];
            // The two LEDs show opposite states: fill is ON when SixPortValves is false, and
            // transfer is ON when it is true.
            ledFill.LEDState = (valves.SixPortValves ? ControlLED1.e_stateLED.OFF : ControlLED1.e_stateLED.ON);
            ledTransfer.LEDState = (valves.SixPortValves ? ControlLEDWithButton.e_btnLEDState.ON : ControlLEDWithButton.e_btnLEDState.OFF);
        }

        /// <summary>
        /// Maps true to ON and false to OFF for the plain LED type. The next helper does the same
        /// for the LED-button type.
        /// </summary>
        private ControlLED1.e_stateLED GetLedState(bool bStateValue)
        {
            return (!bStateValue ? ControlLED1.e_stateLED.OFF : ControlLED1.e_stateLED.ON);
        }

        private ControlLEDWithButton.e_btnLEDState GetLedbtnState(bool bStateValue)
        {
            return (!bStateValue ? ControlLEDWithButton.e_btnLEDState.OFF : ControlLEDWithButton.e_btnLEDState.ON);
        }

        #region Helper routines
        private void SetAddlDataToChildren()
        {
            // Only the transfer button gets the channel index, because the fill indicator is a
            // plain LED.
            ledTransfer.AddlData = m_channelIndex;
        }
        #endregion
    }
}
