using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Timer = System.Windows.Forms.Timer;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// Runs the startup splash on its own thread and keeps it up until the local hub manager
    /// reports a connection, or for at most 30 seconds.
    /// </summary>
    public class SplashSwirl
    {
        private readonly ManualResetEvent m_doneEvent;
        private Timer                     m_timerToClose;
        private SocketClient              m_managerClient;
        private Splash                    m_spl;
        private ConnectionStatus          m_bManagerConnected = ConnectionStatus.DisConnected;
        

        /// <summary>
        /// Construct the splash screen connection
        /// </summary>
        /// <param name="doneEvent">Event set once the splash screen has closed</param>
        public SplashSwirl(WaitHandle doneEvent)
        {
            // The cast throws InvalidCastException unless the handle passed in is a
            // ManualResetEvent.
            m_doneEvent = (ManualResetEvent) doneEvent;
        }

        /// <summary>
        /// The thread's callback method to be called when the thread starts.
        /// This method will only be called during startup of the application.
        /// It connects to the local manager and keeps the splash screen
        /// displayed until that connection has been made.
        /// </summary>
        /// <param name="threadContext">int value for the splash screen timer interval</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Need to pass dispose control to parent calling method")]
        public void ThreadPoolCallbackOnlyForStartup(Object threadContext)
        {
            m_spl = new Splash(false);

            // threadContext must be a boxed Int32; it sets how often, in milliseconds, the
            // connection state is checked.
            Int32 iCloseTime = (Int32) threadContext;
            m_timerToClose = new Timer
            {
                Interval = iCloseTime,
                Tag      = m_spl
            };
            m_timerToClose.Tick += OnCloseTimer_Tick;

            // The local hub manager listens on loopback port 4001.
            m_managerClient = new SocketClient(System.Net.IPAddress.Loopback, 4001);
            m_managerClient.Init();
            ((NetworkClientBase) m_managerClient).SubscribeToConnectionStatus(ConnectionUpdate);

            // The timer is started before ShowDialog because ShowDialog blocks until the splash is
            // closed.
            m_spl.StartSplashScreenMode();
            m_spl.StatusText = "Initialising...";

            m_timerToClose.Start();
            // ShowDialog runs a message loop on this thread, which is what lets the Windows Forms
            // timer tick here.
            m_spl.ShowDialog();

            // Cleanup and the signal run only after the dialog has closed, so a waiting caller
            // never sees the event set while the splash is still showing.
            m_timerToClose.Stop();
            m_timerToClose.Dispose();
            m_spl.Dispose();
            m_doneEvent.Set();
        }



        private void ConnectionUpdate(ConnectionStatus conn)
        {
            // Only records the status; the decision is made on the next timer tick.
            m_bManagerConnected = conn;
        }

        private void OnCloseTimer_Tick(System.Object sender, EventArgs e)
        {
            var tmr = sender as Timer;
            if (tmr == null) return;

            // The timer is stopped while the tick is handled so ticks cannot pile up during a
            // reconnect attempt.
            tmr.Stop();

            ConnectionStatus status = m_bManagerConnected;
            switch (status)
            {
                case ConnectionStatus.Connected:
                    EndSplashScreen(tmr.Tag as Splash);
                    break;

                case ConnectionStatus.ConnectionFailed:
                    // A failed or dropped connection is retried on each tick until it connects or
                    // the 30 second limit runs out.
                    m_managerClient.Open();
                    break;

                case ConnectionStatus.DisConnected:
                    m_managerClient.Open();
                    break;

                case ConnectionStatus.Open:
                    // do nothing
                    break;

                default:
                    // should never get here - all values of ConnectionStatus enum are attended to 
                    Debug.WriteLine("ConnectionStatus enum has been updated - need to add new cases to switch statement");
                    // do nothing
                    break;
            }


            // Make sure the splash screen does not hang around for ever
            if (DateTime.UtcNow - m_spl.SplashScreenStart > new TimeSpan(0, 0, 30))
            {
                // The splash closes after 30 seconds even when the manager never connects, so
                // startup carries on without it.
                EndSplashScreen(m_spl);
            }
            else
            {
                // Otherwise, try again
                if (status != ConnectionStatus.Connected)
                {
                    // The timer is restarted only while unconnected; once connected,
                    // EndSplashScreen has already closed the splash.
                    tmr.Start();
                }
            }
        }

        /// <summary>
        /// Unsubscribes before closing the client so a late status change cannot reach this object
        /// after the splash has gone.
        /// </summary>
        private void EndSplashScreen(Splash splash)
        {
            ((NetworkClientBase) m_managerClient).UnsubscribeToConnectionStatus(ConnectionUpdate);
            ((NetworkClientBase) m_managerClient).Close();

            // Short pause after closing the socket before the dialog is closed.
            System.Threading.Thread.Sleep(100);

            if (splash != null) splash.Close();
        }
    }
}
