/*
 * Builds the maintenance panel for one chassis: it localizes the group box headers, sets up the
 * two FIA valve sub-controls, and keeps every child control pointed at the same chassis. Assigning
 * ChassisIndex pushes the index into each child, and each chassis gets its own pair of valve
 * channels. UpdateDisplay is called from outside to have the valve, misc, system-info, relay,
 * heated-zone and detector children redraw from the current hardware status. Each time the control
 * is loaded, it reads the tray offset data into its own field.
 */
using SyviRix;
using TALRARIO.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlChassis.xaml
    /// </summary>
    public partial class ControlChassis : Grid
    {
        /// <summary>
        /// Zero-based chassis position; the OI maintenance screen assigns 0, 1 and 2 to its primary
        /// and two auxiliary chassis tabs.
        /// </summary>
        private int m_chassisIndex;
        /// <summary>
        /// Passed by ref to OnlineActiveConfig.GetOffsetData on load, so that call can replace the
        /// instance held here.
        /// </summary>
        private TrayOffsetConfig m_trayOffsetConfig;
        /// <summary>
        /// The setter re-points every child control on each assignment, even when the value is
        /// unchanged, so set it before calling UpdateDisplay or the children read another chassis's
        /// status.
        /// </summary>
        public int ChassisIndex
        {
            get
            {
                return m_chassisIndex;
            }
            set
            {
                m_chassisIndex = value;
                this.OnChassisIndexChanged();
            }
        }

        public TrayOffsetConfig TrayOffsetConfig
        {
            get { return m_trayOffsetConfig; }
            set { m_trayOffsetConfig = value; }
        }

        public ControlChassis()
        {

            InitializeComponent();

            SetLocalizedStrings();

            GradientStop[] myGradientStopCollection = new GradientStop[]
            {
                new GradientStop{Color = Colors.LightGray,Offset = 0},
                new GradientStop{Color = Colors.White, Offset=0.5},
                new GradientStop{Color=Colors.White, Offset=1.0}
            };


            // The Loaded handler runs on every load, not just the first, so the offsets are read
            // again each time the panel is shown.
            this.Loaded += new RoutedEventHandler(DialogMaintenance_Loaded);
            this.Unloaded += new RoutedEventHandler(DialogMaintenance_Unloaded);

            // The first valve's LED shows channel 1 content. The second valve shows channel 2 and
            // also hides its inject and load labels.
            this.cntrlMaintValve1.ledTransfer.LEDContent = ControlLEDWithButton.e_btnContent.FIAValvesChannel1;


            this.cntrlMaintValve2.ledTransfer.LEDContent = ControlLEDWithButton.e_btnContent.FIAValvesChannel2;
            this.cntrlMaintValve2.lblInject.Visibility = Visibility.Collapsed;
            this.cntrlMaintValve2.lblLoad.Visibility = Visibility.Collapsed;
        }

        private void SetLocalizedStrings()
        {
            gbSystemInfo.Header = LocalizedStrings.GetLocalizedString("IDS_System_Info");
            gbValve1.Header = LocalizedStrings.GetLocalizedString("IDS_Fia_Valves");
            gbHeatedZones.Header = LocalizedStrings.GetLocalizedString("IDS_Heated_Zones");
            gbDetector.Header = LocalizedStrings.GetLocalizedString("IDS_Detectors");
            gbRawDetectorsOutput.Header = LocalizedStrings.GetLocalizedString("IDS_Raw_Detector_Output");
            gbRelayOutput.Header = LocalizedStrings.GetLocalizedString("IDS_Relay_output");
            gbRelayInput.Header = LocalizedStrings.GetLocalizedString("IDS_Relay_Inputs");
            gbMisc.Header = LocalizedStrings.GetLocalizedString("IDS_Lamp");
            GrpBxManualPumpControl.Header = LocalizedStrings.GetLocalizedString("IDS_Mannual_Control");
            GrpBxDilutorControl.Header = LocalizedStrings.GetLocalizedString("IDS_Dilutor");
        }


        private void cntrlSendCommand_OnSendClick(object sender, string strCommand, ref string strResponse)
        {
            // Sends the typed command text to the hardware, and the reply comes back through the
            // ref string for the command control to show.
            HardwareController.SendModbusPacketCommandText(strCommand, ref strResponse);
        }

        private void DialogMaintenance_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void DialogMaintenance_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // Any exception is caught and dropped so that loading still finishes. In that case
                // the field keeps whatever value it held before.
                OnlineActiveConfig.GetOffsetData(ref m_trayOffsetConfig);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Called once per chassis by ControlOIMaintenance.UpdateDisplay. Each child reads the
        /// status for the ChassisIndex it was last given.
        /// </summary>
        public void UpdateDisplay()
        {
            this.cntrlMaintValve1.UpdateDisplay();
            this.cntrlMaintValve2.UpdateDisplay();
            this.cntrlMaintMisc.UpdateDisplay();
            this.cntrlMaintSystemInformation.UpdateDisplay();
            this.cntrlMaintRelayOutput.UpdateDisplay();
            this.cntrlMaintRelayInput.UpdateDisplay();
            this.cntrlmaintHeatedZones.UpdateDisplay();
            this.cntrlMaintDetector.UpdateDisplay();
            
        }

        private void OnChassisIndexChanged()
        {
            this.cntrlMaintSystemInformation.ChassisIndex = ChassisIndex;
            this.cntrlMaintDetector.ChassisIndex = ChassisIndex;
            this.cntrlmaintHeatedZones.ChassisIndex = ChassisIndex;
            this.cntrlRawDetectorsOutputs.ChassisIndex = ChassisIndex;
            // Each chassis owns two consecutive valve channels: chassis 0 gets 0 and 1, and
            // chassis 2 gets 4 and 5. Valve 2's channel is derived from valve 1's, so valve 1 must
            // be set first.
            this.cntrlMaintValve1.ChannelIndex = 2*ChassisIndex;
            this.cntrlMaintValve2.ChannelIndex = this.cntrlMaintValve1.ChannelIndex + 1;
            this.cntrlMaintRelayOutput.ChassisIndex = ChassisIndex;
            this.cntrlMaintRelayInput.ChassisIndex = ChassisIndex;
            this.cntrlMaintMisc.ChassisIndex = ChassisIndex;
            this.controlManualPump1.ChassisIndex = ChassisIndex;
        }

    }
}
