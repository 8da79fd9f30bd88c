/*
 * Wraps a peak-settings control in a dialog whose buttons and Closing handler decide whether edits
 * are saved before the window closes.
 */
using System.Windows;

using SyviRix;
using CommonUtils;

namespace TALRARIO.View.Controls {
    /// <summary>
    /// Interaction logic for DialogPeakDetectionSettings.xaml
    /// </summary>
    public partial class DialogPeakDetectionSettings : Window {
        public DialogPeakDetectionSettings() {
            InitializeComponent();
            this.Closing += DialogPeakDetectionSettings_Closing;
        }

        /// <summary>
        /// Asks only when the control reports changes; if the user answers Yes but Save fails, the
        /// close is cancelled so the edits stay open.
        /// </summary>
        private void DialogPeakDetectionSettings_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            if (ctrlPeakSettings.IsDataChanged()) {
                if (GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_PEAK_SETTINGS_CHANGED")) == MessageBoxResult.Yes) {
                    if (!ctrlPeakSettings.Save()) {
                        e.Cancel = true;
                        return;
                    }
                }
            }
            e.Cancel = false;
        }

        private void btnReset_Click(object sender, RoutedEventArgs e) {
            ctrlPeakSettings.Reset();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e) {
            if (ctrlPeakSettings.IsDataChanged()) {
                ctrlPeakSettings.Save();
            }
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e) {
            // Setting DialogResult closes a modally shown window, so the Closing handler still
            // asks about unsaved changes.
            DialogResult = false;
        }
    }
}
