/*
 * Keeps a modal wait window open while firmware restarts: once loaded, it starts a worker thread
 * that blocks until the reboot finishes, then closes itself. Closing happens on the window's
 * dispatcher thread, so a caller's ShowDialog returns only after the reboot wait ends.
 */
using System;
using System.Windows;
using System.Threading;

namespace SyneTra.View
{
    /// <summary>
    /// Interaction logic for WaitScreen.xaml
    /// </summary>
    public partial class WaitScreen : Window
    {
        private Thread m_waitingThread;
        public WaitScreen()
        {
            InitializeComponent();
            this.Loaded += WaitScreen_Loaded;
        }

        /// <summary>
        /// Create waiting thread handler on load...
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WaitScreen_Loaded(object sender, RoutedEventArgs e)
        {
            m__WaitingThtread = WaitingThtread;
            ParameterizedThreadStart start = new ParameterizedThreadStart(m__WaitingThtread);
            // The wait runs on its own thread so the UI thread stays free to render this window.
            m_waitingThread = new Thread(start);
            tbMessage.Text = "Upgrade complete. Restarting to the 3700 system…";
            m_waitingThread.Start(this);
        }

        /// <summary>
        /// Thread waiting for FW restart
        /// </summary>
        /// <param name="sender"></param>
        private delegate void __WaitingThtread(Object sender);
        private __WaitingThtread m__WaitingThtread; 
        private void WaitingThtread(Object sender)
        {
            SyneTra.Controller.FWUpgradeController.WaitForFWReboot();

            // The delegate field must be set before CloseWindow runs, because the cross-thread
            // path hands this field to Dispatcher.Invoke.
            m__CloseWindow = CloseWindow;
            CloseWindow(null);
        }

        /// <summary>
        /// Close dialog
        /// </summary>
        /// <param name="sender"></param>
        private delegate void __CloseWindow(Object sender);
        private __CloseWindow m__CloseWindow;
        private void CloseWindow(Object sender)
        {
            if (SyneTra.Controller.FWUpgradeController.IsInvokeRequired() == true)
            {
                // Invoke re-enters CloseWindow on the UI thread; returning here keeps Close from
                // running on the worker thread.
                this.Dispatcher.Invoke(m__CloseWindow, this);
                return;
            }

            Close();
        }
    }
}
