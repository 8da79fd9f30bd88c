/*
 * Maintenance panel for the dilutor with four buttons: initialise, prime, and 4-port valve
 * positions A and B. The buttons are enabled only while the dilutor controller's configuration is
 * enabled, and that state is refreshed at construction and on every online active-config change.
 * Every click passes through the same gate: Offline application mode, enabled configuration, and
 * no dilution running, paused or stopping. Only then does the click raise the shared static
 * OnControlDilutorClick event with its ControlDilutorEvent code. The control sends no command
 * itself; subscribers to the static event carry out the action.
 */
using TALRARIO.Controller;
using SyviRix;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TALRARIO.View.Controls.Maintenance.OI_Service
{
    public partial class ControlDilutor : UserControl
    {
        /// <summary>
        /// Static, so one subscription receives clicks from every ControlDilutor instance; it is
        /// always raised with a null sender, so handlers cannot use sender to tell instances apart.
        /// </summary>
        public static event _OnControlDilutorClick OnControlDilutorClick;

        public ControlDilutor()
        {
            this.InitializeComponent();
            // Subscribing to the singleton config keeps the button states in step with later
            // config changes; the initial state is applied right after by UpdateButtonStatus.
            OnlineActiveConfig.Instance.OnActiveConfigChanged += ConfigChanged; 
            UpdateButtonStatus();
            btn4PortValvePositionA.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_VAL_A");
            btn4PortValvePositionB.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_VAL_B");
            btnInitDilutor.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_INIT");
            btnPrime.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_PRIME");
        }
        /// <summary>
        /// Gives all four buttons the same enabled state, read directly from
        /// DilutorController.Instance.Config.IsEnabled at call time.
        /// </summary>
        private void UpdateButtonStatus()
        {
            var units = DilutorController.Instance.Config.IsEnabled;


            if (units)
            {
                btnInitDilutor.IsEnabled = true;
                btnPrime.IsEnabled = true;
                btn4PortValvePositionA.IsEnabled = true;
                btn4PortValvePositionB.IsEnabled = true;
            }
            else
            {
                btnInitDilutor.IsEnabled = false;
                btnPrime.IsEnabled = false;
                btn4PortValvePositionA.IsEnabled = false;
                btn4PortValvePositionB.IsEnabled = false;

            }

        }
        private void ConfigChanged(object sender, ACA3700Config configData)
        {
            UpdateButtonStatus();
        }

        private void btnInitDilutor_Click(object sender, RoutedEventArgs e)
        {
            // Outside Offline mode the click is ignored with no message shown.
            if (App.AppMode != PCSettingsConfig.ApplicationMode.Offline) return;

            // Guards against a click while the dilutor config is disabled; like the mode check, it
            // returns silently.
            if (!DilutorController.Instance.Config.IsEnabled)
            {
                return;
            }
            // IsDilutionRunning or a Running, Paused or Stopping run state each counts as busy;
            // any one of them blocks the init, shows the init-specific not-idle message and skips
            // the event.
            if (DilutorController.Instance.IsDilutionRunning
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Running
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Paused
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Stopping)
            {
                CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_DIL_NOT_IDLE_NO_INIT"));
                return;
            }
            OnControlDilutorClick?.Invoke(null, ControlDilutorEvent.AD_INIT);
        }


        private void btnPrime_Click(object sender, RoutedEventArgs e)
        {
            if (App.AppMode != PCSettingsConfig.ApplicationMode.Offline) return;

            if (!DilutorController.Instance.Config.IsEnabled)
            {
                return;
            }

            // Same busy test as init, but reported with the prime-specific message key.
            if ( DilutorController.Instance.IsDilutionRunning
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Running
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Paused
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Stopping)
            {
                CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_DIL_NOT_IDLE_NO_PRIME"));
                return;
            }
            OnControlDilutorClick?.Invoke(null, ControlDilutorEvent.AD_PRIME);

        }

        private void btn4PortValvePositionA_Click(object sender, RoutedEventArgs e)
        {
            if (App.AppMode != PCSettingsConfig.ApplicationMode.Offline) return;

            if (!DilutorController.Instance.Config.IsEnabled)
            {
                return;
            }

            // Valve A and valve B share the generic not-idle message key, whereas init and prime
            // each have their own.
            if (DilutorController.Instance.IsDilutionRunning
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Running
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Paused
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Stopping)
            {
                CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_DIL_NOT_IDLE"));
                return;
            }
            OnControlDilutorClick?.Invoke(null, ControlDilutorEvent.AD_VALVE_POS_A);

        }

        private void btn4PortValvePositionB_Click(object sender, RoutedEventArgs e)
        {
            if (App.AppMode != PCSettingsConfig.ApplicationMode.Offline) return;

            if (!DilutorController.Instance.Config.IsEnabled)
            {
                return;
            }

            if (DilutorController.Instance.IsDilutionRunning
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Running
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Paused
                || DilutorController.Instance.DilutionRunState == DilutorController.RunState.Stopping)
            {
                CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_DIL_MAINT_DIL_NOT_IDLE"));
                return;
            }

            // Reached only after all three guards pass; valve B differs from valve A only in the
            // event code.
            OnControlDilutorClick?.Invoke(null, ControlDilutorEvent.AD_VALVE_POS_B);
        }
      
    }
}
