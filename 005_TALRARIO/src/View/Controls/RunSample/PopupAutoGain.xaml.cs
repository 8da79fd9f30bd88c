/*
 * Popup window that shows auto-gain adjustment progress reported by the state machine controller.
 * It subscribes to the controller's static OnAutoGainAdjustmentProcess event when it loads and
 * unsubscribes when it closes. Each event sets the message label's text and colour. On close it
 * also cleans up the three detector output controls.
 */
using TALRARIO.Controller.StateMachine;
using CommonUtils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TALRARIO.View.Controls.RunSample
{
    /// <summary>
    /// Interaction logic for PopupAutoGain.xaml
    /// </summary>
    public partial class PopupAutoGain : Window
    {
        /// <summary>
        /// Holds the exact delegate instance added to the static event, so Window_Closed can remove
        /// that same one. It stays null if the window closes before loading.
        /// </summary>
        _OnAutoGainAdjustmentProcess m_OnAutoGainAdjustmentProcess;

        public PopupAutoGain()
        {
            InitializeComponent();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (m_OnAutoGainAdjustmentProcess != null)
            {
                // Without this removal, the static event would keep this window reachable and keep
                // calling its handler after close.
                ACA3700StateMachineController.OnAutoGainAdjustmentProcess -= m_OnAutoGainAdjustmentProcess;
            }
            ctlDetectorOutputs1.Cleanup();
            ctlDetectorOutputs2.Cleanup();
            ctlDetectorOutputs3.Cleanup();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_OnAutoGainAdjustmentProcess = new _OnAutoGainAdjustmentProcess(ACA3700StateMachineController_OnAutoGainAdjustmentProcess);
            ACA3700StateMachineController.OnAutoGainAdjustmentProcess += m_OnAutoGainAdjustmentProcess;
        }

        private void ACA3700StateMachineController_OnAutoGainAdjustmentProcess(object sender, AutoGainStatus status, string message)
        {
            if (GenUtil.IsInvokeRequired())
            {
                // Events may arrive on a non-UI thread. The stored delegate is re-invoked
                // synchronously on the window's dispatcher thread, where the check passes and the
                // label is updated, and the raising thread blocks until that finishes.
                Dispatcher.Invoke(m_OnAutoGainAdjustmentProcess, sender, status, message);
                return;
            }
            
            lblErrorMessage.Content = message;
            // Statuses other than Fail, Success and Running change only the text and keep the
            // previous colour.
            switch(status)
            {
                case AutoGainStatus.Fail:
                    lblErrorMessage.Foreground = Brushes.Red;  ;
                    break;

                case AutoGainStatus.Success:
                case AutoGainStatus.Running:
                    lblErrorMessage.Foreground = Brushes.DarkGreen;
                    break;
            }
        }
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {            
        }
    }
}
