/*
 * Shows the stored method settings for one chassis of an RST method in a WPF user control.
 * Assigning PrimaryChasis runs SetDataSource, which clears every control, fills the pump fields
 * from that chassis's MethodChassises entry, and fills heater, valve, UV lamp, cartridge and
 * detector fields from the chassis's two method channels. It then calls EnableDisableFields to
 * relabel and enable detector fields by detector type. ChassisId must be set before PrimaryChasis,
 * because the PrimaryChasis setter reads it at once and changing ChassisId alone does not redraw
 * anything.
 */
using static TALRARIO.ACA3700Config;
using RSTReader;
using System.Windows.Controls;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasis.xaml
    /// </summary>
    public partial class ControlPrimaryChasis : UserControl
    {
        /// <summary>
        /// Chassis whose data is shown. Cast to int, it indexes MethodChassises and picks the pair
        /// of channels.
        /// </summary>
        Chassis m_chassisId;
        /// <summary>
        /// Setting this does not refresh the controls; only assigning PrimaryChasis does.
        /// </summary>
        public Chassis ChassisId { get => m_chassisId; set => m_chassisId = value; }

        private RSTMethod m_mtdPrimaryChasis;
        /// <summary>
        /// Every assignment, even of the same object, clears and refills all controls through
        /// SetDataSource.
        /// </summary>
        public RSTMethod PrimaryChasis { get => m_mtdPrimaryChasis; set { m_mtdPrimaryChasis = value; SetDataSource(); } }

        public ControlPrimaryChasis()
        {
            this.InitializeComponent();
        }

        private void SetDataSource()
        {
            // A null method returns before clearing, so whatever the previous method put on screen
            // stays visible.
            if (m_mtdPrimaryChasis == null) return;
            // Clearing first keeps each combo box at one item, because the detector section below
            // adds one item per fill.
            ClearAllControls();

            #region Pump Settings
            // Each pump line has its own empty catch, so a failing lookup (for example an index
            // beyond MethodChassises) leaves just that text box blank and the rest still fill. The
            // sections below have no such guard, so their exceptions leave the setter.
            try { tbDuringAnalysisPump.Text = PrimaryChasis.MethodChassises[(int)ChassisId].AtStartPumpSpeed.ToString(); } catch { }
            try { tbRunPumpAtStartForTime.Text = PrimaryChasis.MethodChassises[(int)ChassisId].AtStartPumpTime.ToString(); } catch { }
            try { tbAfterAnalysisPump.Text = PrimaryChasis.MethodChassises[(int)ChassisId].AtEndPumpSpeed.ToString(); } catch { }
            try { tbRunPumpWaitTime.Text = PrimaryChasis.MethodChassises[(int)ChassisId].RunPumpAtEndWaitingTime.ToString(); } catch { }
            #endregion

            #region Heater, Valve and UV Lamp settings
            // Chassis n owns channels 2n and 2n+1; for example, a chassis value of 1 maps to
            // channels 2 and 3. EnableDisableFields repeats this arithmetic and must stay in step
            // with it.
            int iChanToUseFor1stDetector = ((int)ChassisId * 2);
            int iChanToUseFor2ndDetector = ((int)ChassisId * 2) + 1;

            // No bounds check: MethodChannels needs at least 2n+2 entries, or the indexer throws
            // and the rest of the form stays cleared.
            RSTMethodChannel methodForChanToUseFor1stDetector = PrimaryChasis.MethodChannels[iChanToUseFor1stDetector];
            RSTMethodChannel methodForChanToUseFor2ndDetector = PrimaryChasis.MethodChannels[iChanToUseFor2ndDetector];

            // The same local is reused for the second channel's heater below, so each assignment
            // must come before that channel's controls are filled.
            RSTMethodChannelHeaterSettings heaterSettings = methodForChanToUseFor1stDetector.HeaterSettings;
            chkEnableHeater1.IsChecked = heaterSettings.IsHeaterEnable;
            txtHeater1Temp.Text = heaterSettings.HeaterSetPoint.ToString();
            cbTTurnOFFHeateratendofrun1.IsChecked = heaterSettings.TurnOFFHeaterAfterRun;

            heaterSettings = methodForChanToUseFor2ndDetector.HeaterSettings;
            chkEnableHeater2.IsChecked = heaterSettings.IsHeaterEnable;
            txtHeater2Temp.Text = heaterSettings.HeaterSetPoint.ToString();
            cbTTurnOFFHeateratendofrun2.IsChecked = heaterSettings.TurnOFFHeaterAfterRun;

            RSTMethodChannelValveSettings valveSettings = methodForChanToUseFor1stDetector.ValveSettings;
            chkUseValve1.IsChecked = valveSettings.IsValveEnabled;
            txtValve1LoadTime.Text = valveSettings.LoadTime.ToString();

            valveSettings = methodForChanToUseFor2ndDetector.ValveSettings;
            chkUseValve2.IsChecked = valveSettings.IsValveEnabled;
            txtValve2LoadTime.Text = valveSettings.LoadTime.ToString();

            RSTMethodChannelUVLampSettings UVLampSettings = methodForChanToUseFor1stDetector.UVLampSettings;
            chkEnableUVLamp1.IsChecked = UVLampSettings.IsUVLampEnable;
            chkUVLamp1IsOffAtEnd.IsChecked = UVLampSettings.IsUVLampOffAtEnd;

            UVLampSettings = methodForChanToUseFor2ndDetector.UVLampSettings;
            chkEnableUVLamp2.IsChecked = UVLampSettings.IsUVLampEnable;
            chkUVLamp2IsOffAtEnd.IsChecked = UVLampSettings.IsUVLampOffAtEnd;

            #endregion


            #region Cartridge Settings
            // The channel enable box comes from the channel's own Enabled flag, and the channel
            // name comes from the channel's MethodName rather than from the cartridge settings.
            RSTMethodChannelCartridgeSettings PELSATRACartridge1Settings = methodForChanToUseFor1stDetector.CartridgeSettings;
            cbEnableChannel1.IsChecked = methodForChanToUseFor1stDetector.Enabled;
            tbTotalTimeChannel1.Text = PELSATRACartridge1Settings.CycleDuration.ToString();
            tbChannelNameChannel1.Text = methodForChanToUseFor1stDetector.MethodName;
            tbMethodologyChannel1.Text = PELSATRACartridge1Settings.Methodology;

            RSTMethodChannelCartridgeSettings PELSATRACartridge2Settings = methodForChanToUseFor2ndDetector.CartridgeSettings;
            cbEnableChannel2.IsChecked = methodForChanToUseFor2ndDetector.Enabled;
            tbTotalTimeChannel2.Text = PELSATRACartridge2Settings.CycleDuration.ToString();
            tbChannelNameChannel2.Text = methodForChanToUseFor2ndDetector.MethodName;
            tbMethodologyChannel2.Text = PELSATRACartridge2Settings.Methodology;
            #endregion

            // Called before the detector controls are filled. That order works because it reads
            // only DetectorType from the method, not the contents of the controls.
            EnableDisableFields();

            #region Detector Settings

            RSTMethodChannelDetectorSettings detectorSettings = methodForChanToUseFor1stDetector.DetectorSettings;            
            // Each combo box gets just the current value as text, and SelectedIndex 0 shows it, so
            // the box displays one stored value instead of a list of options.
            cmbDetectorModeDetector1.Items.Add(Enums.ToString(methodForChanToUseFor1stDetector.DetectorType));
            cmbDetectorModeDetector1.SelectedIndex = 0;            
            tbCellPotentialDetector1.Text = detectorSettings.CellPotential.ToString();
            cmbSampleGainDetector1.Items.Add(Enums.ToString(detectorSettings.SampleGain));
            cmbSampleGainDetector1.SelectedIndex = 0;            
            cmbReferenceGainDetector1.Items.Add(Enums.ToString(detectorSettings.ReferenceGain));
            cmbReferenceGainDetector1.SelectedIndex = 0;            
            cmbPolarityDetector1.Items.Add(Enums.ToString(methodForChanToUseFor1stDetector.SignalPolarity));
            cmbPolarityDetector1.SelectedIndex = 0;            
            tbSourceIntensityDetector1.Text = detectorSettings.SourceIntensity.ToString();
            

            detectorSettings = methodForChanToUseFor2ndDetector.DetectorSettings;
            cmbDetectorModeDetector2.Items.Add(Enums.ToString(methodForChanToUseFor2ndDetector.DetectorType));
            cmbDetectorModeDetector2.SelectedIndex = 0;
            tbCellPotentialDetector2.Text = detectorSettings.CellPotential.ToString();
            cmbSampleGainDetector2.Items.Add(Enums.ToString(detectorSettings.SampleGain));
            cmbSampleGainDetector2.SelectedIndex = 0;            
            cmbReferenceGainDetector2.Items.Add(Enums.ToString(detectorSettings.ReferenceGain));
            cmbReferenceGainDetector2.SelectedIndex = 0;            
            cmbPolarityDetector2.Items.Add(Enums.ToString(methodForChanToUseFor2ndDetector.SignalPolarity));
            cmbPolarityDetector2.SelectedIndex = 0;            
            tbSourceIntensityDetector2.Text = detectorSettings.SourceIntensity.ToString();
            #endregion
        }

        /// <summary>
        /// Applies the same rule to each of the two channels. Pulsed_Amperometric disables the cell
        /// potential label and box and enables reference gain and source intensity. Every other
        /// type does the opposite, and the cell potential label reads "Excitation Voltage" for
        /// Coulometric and "Applied Potential" otherwise.
        /// </summary>
        private void EnableDisableFields()
        {
            // One flag serves both detectors; it is set back to true before the second switch.
            bool bCellPotEnabled = true;

            int iChanToUseFor1stDetector = ((int)ChassisId * 2);
            int iChanToUseFor2ndDetector = ((int)ChassisId * 2) + 1;

            RSTMethodChannel methodForChanToUseFor1stDetector = PrimaryChasis.MethodChannels[iChanToUseFor1stDetector];
            RSTMethodChannel methodForChanToUseFor2ndDetector = PrimaryChasis.MethodChannels[iChanToUseFor2ndDetector];

            RSTMethodChannelDetectorSettings detectorSettings1 = methodForChanToUseFor1stDetector.DetectorSettings;
            RSTMethodChannelDetectorSettings detectorSettings2 = methodForChanToUseFor2ndDetector.DetectorSettings;

            switch (methodForChanToUseFor1stDetector.DetectorType)
            {
                // This case leaves the label's Content unchanged, so it keeps the text from the
                // XAML or from an earlier fill while being greyed out.
                case DetectorTypes.Pulsed_Amperometric:
                    {
                        bCellPotEnabled = false;
                        break;
                    }

                case DetectorTypes.Coulometric:
                    {
                        lblCellPotModeDetector1.Content = "Excitation Voltage";
                        break;
                    }

                default:
                    {
                        lblCellPotModeDetector1.Content = "Applied Potential";
                        break;
                    }
            }

            // The cell potential pair and the reference gain/source intensity group are always
            // enabled opposite to each other.
            lblCellPotModeDetector1.IsEnabled = bCellPotEnabled;
            tbCellPotentialDetector1.IsEnabled = bCellPotEnabled;

            cmbReferenceGainDetector1.IsEnabled = !bCellPotEnabled;
            lblRefGainDetector1.IsEnabled = !bCellPotEnabled;
            lblSourceIntensityDetector1.IsEnabled = !bCellPotEnabled;
            tbSourceIntensityDetector1.IsEnabled = !bCellPotEnabled;



            // Needed because the first switch may have left the flag false; without it, a
            // non-pulsed second detector would inherit the first one's state.
            bCellPotEnabled = true;
            switch (methodForChanToUseFor2ndDetector.DetectorType)
            {
                case DetectorTypes.Pulsed_Amperometric:
                    {
                        bCellPotEnabled = false;
                        break;
                    }

                case DetectorTypes.Coulometric:
                    {
                        lblCellPotModeDetector2.Content = "Excitation Voltage";
                        break;
                    }

                default:
                    {
                        lblCellPotModeDetector2.Content = "Applied Potential";
                        break;
                    }
            }

            lblCellPotModeDetector2.IsEnabled = bCellPotEnabled;
            tbCellPotentialDetector2.IsEnabled = bCellPotEnabled;

            cmbReferenceGainDetector2.IsEnabled = !bCellPotEnabled;
            lblRefGainDetector2.IsEnabled = !bCellPotEnabled;
            lblSourceIntensityDetector2.IsEnabled = !bCellPotEnabled;
            tbSourceIntensityDetector2.IsEnabled = !bCellPotEnabled;
        }

        /// <summary>
        /// Resets texts to empty and checkboxes to unchecked before each fill. The heater turn-off
        /// and UV lamp off-at-end checkboxes are not touched here; SetDataSource sets them on every
        /// non-null fill.
        /// </summary>
        private void ClearAllControls()
        {
            #region Pump Settings
            tbDuringAnalysisPump.Text = "";
            tbRunPumpAtStartForTime.Text = "";
            tbAfterAnalysisPump.Text = "";
            tbRunPumpWaitTime.Text = "";
            #endregion

            #region Heater, Valve and UV Lamp settings
            chkEnableHeater1.IsChecked = false;
            txtHeater1Temp.Text = "";

            chkEnableHeater2.IsChecked = false;
            txtHeater2Temp.Text = "";

            chkUseValve1.IsChecked = false;
            txtValve1LoadTime.Text = "";

            chkUseValve2.IsChecked = false;
            txtValve2LoadTime.Text = "";

            chkEnableUVLamp1.IsChecked = false;
            chkEnableUVLamp2.IsChecked = false;
            #endregion

            #region Cartridge Settings
            cbEnableChannel1.IsChecked = false;
            tbTotalTimeChannel1.Text = "";
            tbChannelNameChannel1.Text = "";
            tbMethodologyChannel1.Text = "";

            cbEnableChannel2.IsChecked = false;
            tbTotalTimeChannel2.Text = "";
            tbChannelNameChannel2.Text = "";
            tbMethodologyChannel2.Text = "";
            #endregion

            #region Detector Settings
            // Removes an item only when the box holds exactly one. SetDataSource adds one item
            // after each clear, so the count alternates between 0 and 1 here.
            if (cmbDetectorModeDetector1.Items.Count == 1) { cmbDetectorModeDetector1.Items.RemoveAt(0); }

            tbCellPotentialDetector1.Text = "";

            if (cmbSampleGainDetector1.Items.Count == 1) { cmbSampleGainDetector1.Items.RemoveAt(0); }
            if (cmbReferenceGainDetector1.Items.Count == 1) { cmbReferenceGainDetector1.Items.RemoveAt(0); }
            if (cmbPolarityDetector1.Items.Count == 1) { cmbPolarityDetector1.Items.RemoveAt(0); }

            tbSourceIntensityDetector1.Text = "";

            // The second detector's combo boxes follow the same single-item rule as the first's.
            if (cmbDetectorModeDetector2.Items.Count == 1) { cmbDetectorModeDetector2.Items.RemoveAt(0); }

            tbCellPotentialDetector2.Text = "";

            if (cmbSampleGainDetector2.Items.Count == 1) { cmbSampleGainDetector2.Items.RemoveAt(0); }
            if (cmbReferenceGainDetector2.Items.Count == 1) { cmbReferenceGainDetector2.Items.RemoveAt(0); }
            if (cmbPolarityDetector2.Items.Count == 1) { cmbPolarityDetector2.Items.RemoveAt(0); }
 
            // Enabled states set by EnableDisableFields are not reset here; the next fill sets
            // them again.
            tbSourceIntensityDetector2.Text = "";
            #endregion
        }
    }
}
