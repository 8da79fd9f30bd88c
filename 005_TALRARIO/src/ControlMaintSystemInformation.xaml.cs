/*
 * Shows maintenance information for one chassis: firmware and board revision labels, a software
 * revision date and four system status LEDs. Setting ChassisIndex runs OnChassisIndexChanged,
 * which reads that index's chassis record and comm board entry from CurrentHWStatus and fills the
 * revision labels. It also hides the software date and autosampler rows for any index other than
 * 0. UpdateDisplay reads the same chassis record again and maps its System flags to LED states
 * through GetLedState.
 */
using SyviRix;
using TALRARIO.Model;
using static TALRARIO.HWStatus;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintSystemInformation.xaml
    /// </summary>
    public partial class ControlMaintSystemInformation : System.Windows.Controls.Grid
    {
        /// <summary>
        /// the chassis index
        /// </summary>
        int m_chassisIndex;
        /// <summary>
        /// the chasses index
        /// </summary>
        public int ChassisIndex
        {
            get { return m_chassisIndex; }
            // The setter has no equality check, so assigning the current value again still rereads
            // the hardware status and refreshes every revision label.
            set
            {
                m_chassisIndex = value;
                OnChassisIndexChanged();
            }
        }
        /// <summary>
        /// constructor
        /// </summary>
        public ControlMaintSystemInformation()
        {
            InitializeComponent();
            SetLocalizedStrings();
            //load the software revision dates
            SWRevDAte.Content = SoftwareRevision.GetFWRevDate();
        }
  
        /// <summary>
        /// set the localized strings
        /// </summary>
        private void SetLocalizedStrings()
        {
            labelFw.Content = LocalizedStrings.GetLocalizedString("IDS_Fw_Rev");
            labelPCARev.Content = LocalizedStrings.GetLocalizedString("IDS_PCA_Rev");
            labelMainPc.Content = LocalizedStrings.GetLocalizedString("IDS_MAIN_PIC");
            labelCommsPic.Content = LocalizedStrings.GetLocalizedString("IDS_COMMS_PIC");
            LabelPump.Content = LocalizedStrings.GetLocalizedString("IDS_PUMP");
            lblAS.Content = LocalizedStrings.GetLocalizedString("IDS_AUTO_SAMPLER");
            lblSWRev.Content = LocalizedStrings.GetLocalizedString("IDS_SW_REV_DATE");

            // The pump and autosampler board revision labels get the localized not-applicable text
            // here, and nothing else in this class sets their content.
            lblPumpPrimaryPCARev.Content = LocalizedStrings.GetLocalizedString("IDS_NA");   //Not Applicable
            lblAutoSamplerPCARev.Content = LocalizedStrings.GetLocalizedString("IDS_NA");
        }
        /// <summary>
        /// update all of the display items
        /// </summary>
        public void UpdateDisplay()
        {
            // If no chassis record exists for the index, the LEDs keep whatever state they last
            // showed.
            StatusChassisInformation chassisInfo = CurrentHWStatus.GetChassisInfo(m_chassisIndex);
            if (chassisInfo != null)
            {
                ledSystemReady.LEDState = GetLedState(chassisInfo.System.IsSystemReady);
                ledSystemError.LEDState = GetLedState(chassisInfo.System.IsSystemError);
                ledSystemBusy.LEDState = GetLedState(chassisInfo.System.IsMacroBusy);
                ledSystemReset.LEDState = GetLedState(chassisInfo.System.IsResetOccurred);
            }
        }
        private void OnChassisIndexChanged()
        {
            // The main PIC revisions come from the chassis record and are skipped when it is null,
            // while the comm board entry below is read by indexing CommBoardInfo with ChassisIndex
            // whether or not a chassis record was found.
            StatusChassisInformation chassisInfo = CurrentHWStatus.GetChassisInfo(m_chassisIndex);
            if (chassisInfo != null)
            {
                FWRev4670.Content = chassisInfo.FWRevMainPIC.ToString();
                PCARev4670.Content = (chassisInfo.PCARevMainPIC).ToString();
            }
            lblPumpPrimaryFWRev.Content = CurrentHWStatus.HWStatus.CommBoardInfo[ChassisIndex].IsmatecVersion;
            ComPicPrimaryFWRev.Content = CurrentHWStatus.HWStatus.CommBoardInfo[ChassisIndex].FirmwareRev;
            ComPicPrimaryPCARev.Content = CurrentHWStatus.HWStatus.CommBoardInfo[ChassisIndex].PCARev;
            lblAutoSamplerFWRev.Content = CurrentHWStatus.HWStatus.CommBoardInfo[ChassisIndex].CetacVersion;

            //sw rev are only used for the main column 
            if (ChassisIndex != 0)
            {
                // Only this branch changes the visibility of these five elements, so once an index
                // other than 0 has been set they stay collapsed for this instance.
                lblSWRev.Visibility = Visibility.Collapsed;
                SWRevDAte.Visibility = Visibility.Collapsed;
                lblAS.Visibility = Visibility.Collapsed;
                lblAutoSamplerFWRev.Visibility = Visibility.Collapsed;
                lblAutoSamplerPCARev.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// get the led state for the UI
        /// </summary>
        /// <param name="bStateValue">true value is ON state. False is OFF state</param>
        /// <returns>the led status representing the state</returns>
        private ControlLED.e_stateLED GetLedState(bool bStateValue)
        {
            // Maps a status flag to the two-state LED value; for example, IsSystemError true gives
            // ON and false gives OFF, and no other LED state is produced here.
            if (bStateValue == false)
            {
                return ControlLED.e_stateLED.OFF;
            }
            else
            {
                return ControlLED.e_stateLED.ON;
            }
        }

        private void ledSystemReset_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
