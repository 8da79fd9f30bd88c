/*
 * Maintenance panel for the heated zones of one chassis. Its three heater rows (two sample
 * channels and PCA ambient) are loaded from the shared CurrentHWStatus snapshot and refreshed by
 * UpdateDisplay. Enable toggles go straight to HardwareController. The Set button first checks
 * every edited set point, then raises the static OnSetHeaterTemperature event for each heater.
 * Heaters are addressed globally as ChassisIndex*2 plus the heater id, so ChassisIndex has to be
 * assigned before the user acts.
 */
using System.Windows;
using System.Windows.Controls;
using SyviRix;
using CommonUtils;
using static TALRARIO.HWStatus;

using static TALRARIO.HWStatus.StatusHeatedZones;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintHeatedZone.xaml
    /// </summary>
    public partial class ControlMaintHeatedZone : Grid
    {
        /// <summary>
        /// Fixed order of the three heater rows, filled in the constructor and walked by the
        /// refresh, validation and send loops.
        /// </summary>
        private ControlMaintHeatedZoneLED[] m_arrHeaters;
        private int m_chassisIndex;

        /// <summary>
        /// The setter also rewrites the two channel captions, so assigning it after construction
        /// replaces the localized channel names.
        /// </summary>
        public int ChassisIndex 
        { 
            get { return m_chassisIndex;} 
            set 
            {   
                m_chassisIndex = value; 
                OnChassisIdChanged();
            }
        }

        public ControlMaintHeatedZone()
        {
            InitializeComponent();
            SetLocalizedStrings();

            m_arrHeaters = new ControlMaintHeatedZoneLED[] { heaterSample1, heaterSample2, heaterPCAAmbient };

            // m_chassisIndex still holds its default 0 here, so the initial desired temperatures
            // come from chassis 0 whatever ChassisIndex is set to later.
            var heaterInfoes = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[m_chassisIndex].HeatedZones.HeaterInfoes;
            foreach (var controlHeater in m_arrHeaters)
            {
                // HeaterId doubles as the index into HeaterInfoes, which therefore needs at least
                // as many entries as the largest id plus one.
                LoadInitialDesiredTemperature(controlHeater, heaterInfoes[(int)(controlHeater.HeaterId)]);
                controlHeater.OnHeaterEnableDisable += ControlMaintHeatedZoneLED_OnHeaterEnableDisable;
            }
        }

        private void SetLocalizedStrings()
        {
            labelEnableZone.Content = LocalizedStrings.GetLocalizedString("IDS_Enable_Zone");
            labelError.Content = LocalizedStrings.GetLocalizedString("IDS_Error");
            labelActual.Content = LocalizedStrings.GetLocalizedString("IDS_Actual");
            labelDesired.Content = LocalizedStrings.GetLocalizedString("IDS_Desired");

            heaterSample1.Caption = LocalizedStrings.GetLocalizedString("IDS_Channel1");
            heaterSample2.Caption = LocalizedStrings.GetLocalizedString("IDS_Channel2");
            heaterPCAAmbient.Caption = LocalizedStrings.GetLocalizedString("IDS_PCA_Ambient");

            btnSetNow.Content = LocalizedStrings.GetLocalizedString("IDS_Set");
        }

        void LoadInitialDesiredTemperature(ControlMaintHeatedZoneLED ctrlHeater, HeaterInfo heaterInfo)
        {
            ctrlHeater.TemperatureSetValue = heaterInfo.DesiredTemperature;
        }

        /// <summary>
        /// Re-reads the snapshot for the current ChassisIndex on each call and pushes each heater's
        /// values into its row.
        /// </summary>
        public void UpdateDisplay()
        {
            var heaterInfoes = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[m_chassisIndex].HeatedZones.HeaterInfoes;
            foreach (var controlHeater in m_arrHeaters)
            {
                UpdateHeater(controlHeater, heaterInfoes[(int)(controlHeater.HeaterId)]);
            }
        }

        /// <summary>
        /// Runs on every refresh; TemperatureSetValue replaces a typed but unsent set point only
        /// when the controller's value has changed. Error shows yellow, otherwise green.
        /// </summary>
        private void UpdateHeater(ControlMaintHeatedZoneLED ctrlHeater, HeaterInfo heaterInfo)
        {
            ctrlHeater.IsHeaterEnabled = heaterInfo.Enabled;
            ctrlHeater.TemperatureActualValue = heaterInfo.ActualTemperature;
            ctrlHeater.TemperatureSetValue = heaterInfo.DesiredTemperature;
            // LEDState is ON exactly when the controller reports an error for this heater, and OFF
            // otherwise.
            ctrlHeater.LEDState = (heaterInfo.Error) ? ControlMaintHeatedZoneLED.e_stateLED.ON : ControlMaintHeatedZoneLED.e_stateLED.OFF;
        }

        #region Events
        /// <summary>
        /// Handlers receive the global heater index and the new set point, and return whether the
        /// write succeeded.
        /// </summary>
        public delegate bool _OnSetHeaterTemperature(object sender, int eHeaterId, double dTemperatureSetValue);
        /// <summary>
        /// The event is static, so every instance of this panel raises it to the same subscribers.
        /// </summary>
        public static event _OnSetHeaterTemperature OnSetHeaterTemperature;

        private void ControlMaintHeatedZoneLED_OnHeaterEnableDisable(object sender, HeaterId eHeaterId, bool bDesiredState)
        {
            // Example: ChassisIndex 1 with heater id 1 addresses heater 3.
            HardwareController.EnableDisableHeater((ChassisIndex*2) + (int)eHeaterId, bDesiredState);
        }

        private void btnSetNow_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the click does nothing, not even validation.
            if(OnSetHeaterTemperature == null)
            {
                return;
            }

            bool isSuccess = true;
            // Only edited rows are checked. The first invalid or out-of-range value shows an error
            // naming that row and stops the loop, so nothing is sent.
            foreach(var controlHeater in m_arrHeaters)
            {
                if (controlHeater.IsSetValueChanged)
                {
                    if (!controlHeater.IsSetValueValid || !controlHeater.IsTemperatureSetValueInRange)
                    {
                        CommonMessageBoxPosition.CenterMessageBoxToParent(Application.Current.MainWindow);
                        MessageBox.Show(LocalizedStrings.GetLocalizedString("MSG_VAL_OF_") + controlHeater.Caption + LocalizedStrings.GetLocalizedString("MSG_WITHIN_"),
                         LocalizedStrings.GetLocalizedString("IDS_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                        isSuccess = false;
                        break;
                    }
                }
            }

            if (isSuccess)
            {
                // Once validation passes, all three heaters are sent, edited or not. Sending stops
                // at the first handler that returns false, and the remaining heaters are skipped.
                foreach (var controlHeater in m_arrHeaters)
                {
                    // With several subscribers, the bool comes from the last handler invoked.
                    isSuccess = OnSetHeaterTemperature(this, (ChassisIndex * 2) + (int)controlHeater.HeaterId, controlHeater.TemperatureSetValue); 
                    if (!isSuccess)   
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true without sending when the row is unedited, false when the value is invalid,
        /// and otherwise the handler's result. Unlike the click path, it does not test the range.
        /// </summary>
        private bool SetHeaterTemperature(ControlMaintHeatedZoneLED ctrlHeater)
        {
            if (!ctrlHeater.IsSetValueChanged)
            {
                return true;
            }

            if (!ctrlHeater.IsSetValueValid)
            {
                return false;
            }

            return OnSetHeaterTemperature(this, (ChassisIndex * 2) + (int)ctrlHeater.HeaterId, ctrlHeater.TemperatureSetValue);
        }

        #endregion

        #region Helper routines

        void OnChassisIdChanged()
        {
            // Channels are numbered from 1, two per chassis. For example, ChassisIndex 1 gives
            // captions CH3 and CH4. The PCA ambient caption is left as it was.
            int iChassisIndex = 1 + 2 * ChassisIndex;
            heaterSample1.Caption = LocalizedStrings.GetLocalizedString("IDS_CH") + iChassisIndex.ToString() ;
            iChassisIndex += 1;
            heaterSample2.Caption = LocalizedStrings.GetLocalizedString("IDS_CH") + iChassisIndex.ToString();
        }
        #endregion
    }
}
