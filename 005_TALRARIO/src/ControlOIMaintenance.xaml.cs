/*
 * Hosts the whole maintenance screen: a tab for the primary chassis and one for each of the two
 * auxiliary chassis, plus shared command, diagnostics, autosampler and tray-offset groups. The
 * constructor collects the three chassis controls, numbers them 0 to 2, and enables the auxiliary
 * tabs according to the PC settings. On load it reads the tray offsets and binds the diagnostics
 * and tray-offset controls to their data. UpdateDisplay refreshes the autosampler and then each
 * chassis, and picking an auxiliary tab hides the shared groups.
 */
using SyviRix;
using TALRARIO.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlOIMaintenance.xaml
    /// </summary>
    public partial class ControlOIMaintenance : Grid
    {

        private TrayOffsetConfig m_trayOffsetConfig;
        /// <summary>
        /// The array order defines each chassis's index and so its valve and relay numbering.
        /// </summary>
        private ControlChassis[] m_chassisControls = null;

        public TrayOffsetConfig TrayOffsetConfig
        {
            get { return m_trayOffsetConfig; }
            set { m_trayOffsetConfig = value; }
        }

        public ControlOIMaintenance()
        {

            InitializeComponent();

            SetLocalizedStrings();

            GradientStopCollection myGradientStopCollection = new GradientStopCollection
            {
                new GradientStop{Color = Colors.LightGray,Offset = 0},
                new GradientStop{Color = Colors.White, Offset=0.5},
                new GradientStop{Color=Colors.White, Offset=1.0}
            };

            // At 90 degrees the gradient runs vertically: light gray at the top, turning white by
            // the midpoint and staying white to the bottom.
            cntrlMaintSystemMacros.Background = new LinearGradientBrush(myGradientStopCollection, 90);

            this.Loaded += new RoutedEventHandler(DialogMaintenance_Loaded);
            this.Unloaded += new RoutedEventHandler(DialogMaintenance_Unloaded);

            // Command-box sends go straight to the hardware, and the reply is returned through the
            // ref argument.
            cntrlSendCommand.OnSendClick += new ControlSendCommand._OnSendClick(cntrlSendCommand_OnSendClick);

            // The order primary, aux1, aux2 matches the tab order and becomes indices 0, 1 and 2.
            // That makes their valve channels 0–1, 2–3 and 4–5.
            m_chassisControls = new ControlChassis[3] { ctlPrimaryChassis, ctlAux1, ctlAux2 };
            for(int i = 0; i < m_chassisControls.Length; ++i)
            {
                m_chassisControls[i].ChassisIndex = i;
            }
            // Reads App.PCSettings only here at construction, so later changes to the settings do
            // not change which tabs are enabled.
            this.HideAuxChasisInMaintScreen();
        }



        private void SetLocalizedStrings()
        {
            tabItemPrimaryChassis.Header = LocalizedStrings.GetLocalizedString("IDS_Primary_Chassis");
            tabItemAux1.Header = LocalizedStrings.GetLocalizedString("IDS_Aux1");
            tabItemAux2.Header = LocalizedStrings.GetLocalizedString("IDS_Aux2");

            gbCommand.Header = LocalizedStrings.GetLocalizedString("IDS_Command");
            gbDiagnostics.Header = LocalizedStrings.GetLocalizedString("IDS_Diagnostics");
            gbAutoSampler.Header = LocalizedStrings.GetLocalizedString("IDS_AUTO_SAMPLER");
            gbAutoSamplerTrayOffset.Header = LocalizedStrings.GetLocalizedString("IDS_Tryoffset_Correction");
        }


        private void cntrlSendCommand_OnSendClick(object sender, string strCommand, ref string strResponse)
        {
            HardwareController.SendModbusPacketCommandText(strCommand, ref strResponse);
        }

        private void DialogMaintenance_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void DialogMaintenance_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                // The same offset instance that is loaded here is handed to the correction
                // control. If any step throws, the exception is swallowed and the remaining data
                // sources stay unset.
                OnlineActiveConfig.GetOffsetData(ref m_trayOffsetConfig);
                cntrlMaintDiagnostics.DataSource = OnlineActiveConfig.ConfigData.PCSettings;
                ucASTrayOffsetCorrection.DataSource = m_trayOffsetConfig;


            }
            catch
            {
            }
        }

        public void UpdateDisplay()
        {
            cntrlMaintAutoSampler.UpdateDisplay();
            // The array is always filled in the constructor, so the loop visits all three chassis,
            // including the disabled ones.
            foreach (var chassis in m_chassisControls)
            {
                chassis.UpdateDisplay();
            }

        }

        public void HideAuxChasisInMaintScreen()
        {
            // Disabled tabs stay visible but cannot be selected. The ChassisType value is
            // converted to an int and used as the index into ChassisConfigs.
            tabItemAux1.IsEnabled = App.PCSettings.ChassisConfigs[Convert.ToInt32(ChassisConfig.ChassisType.Auxiliary1)].Enable;
            tabItemAux2.IsEnabled = App.PCSettings.ChassisConfigs[Convert.ToInt32(ChassisConfig.ChassisType.Auxiliary2)].Enable;
        }


        /// <summary>
        /// Takes any visibility. Hidden keeps the groups' layout space, while Collapsed would let
        /// other content close the gap.
        /// </summary>
        public void HideControlsForAuxChassis(Visibility visibilityState)
        {
            gbCommand.Visibility = visibilityState;
            gbDiagnostics.Visibility = visibilityState;
            gbAutoSampler.Visibility = visibilityState;
            gbAutoSamplerTrayOffset.Visibility = visibilityState;

        }

        private void tabControlChassis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 is the primary chassis, and -1 (nothing selected) is treated the same way.
            // Any auxiliary tab hides the shared groups.
            if (this.tabControlChassis.SelectedIndex == 0 || this.tabControlChassis.SelectedIndex <= 0)
            {
                this.HideControlsForAuxChassis(Visibility.Visible);
            }
            else
            {
                this.HideControlsForAuxChassis(Visibility.Hidden);
            }

            var ctrl = (ControlChassis)((TabItem)tabControlChassis.SelectedItem).Content;
        }
    }
}
