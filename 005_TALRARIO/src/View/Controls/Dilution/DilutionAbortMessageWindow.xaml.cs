/*
 * Shows a modal, always-on-top countdown window when the dilutor controller reports an aborted
 * dilution, and keeps it open until the cleanup time runs out. Each window hooks the controller
 * event in its constructor, and the handler builds a fresh window per report, removes that
 * window's own subscription, starts a one-second timer and blocks in ShowDialog. Timer ticks are
 * marshalled to the UI thread, where they redraw the message with the remaining seconds and close
 * the window at zero. OnClosing refuses to close while the shared canClose flag is false.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using SyviRix;
using System.Windows.Media;

namespace TALRARIO.View.Controls.Dilution
{
    /// <summary>
    /// Interaction logic for DilutionAbortMessageWindow.xaml
    /// </summary>
    public partial class DilutionAbortMessageWindow : Window
    {
        private TALRARIO.Controller._ShowDilutionAbortStatusDlg ShowDilutionAbortStatusDlg;
        private static DilutionAbortMessageWindow m_instance;
        /// <summary>
        /// Lazily created on first access; unlike per-abort windows, this instance is marked
        /// closable at once.
        /// </summary>
        public static DilutionAbortMessageWindow Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new DilutionAbortMessageWindow();
                    m_instance.canClose = true;
                }
                return m_instance;
            }
        }
        /// <summary>
        /// Seconds left in the countdown; the handler overwrites it per abort window.
        /// </summary>
        private int cleanupTime = 30;
        private string message = string.Empty;

        private System.Timers.Timer aTimer = new System.Timers.Timer();
        /// <summary>
        /// Defaults to false, so per-abort windows cannot be closed by the user until the timer
        /// sets it.
        /// </summary>
        private bool canClose;
        public DilutionAbortMessageWindow()
        {
            InitializeComponent();
            SetLocalizedStrings();
            GradientStopCollection ButtonStopCollection = new GradientStopCollection()
            {
                   new GradientStop(Colors.Silver, 0.0),
                   new GradientStop(Colors.LightGray, 0.01),
                   new GradientStop(Colors.White, 0.4),
                   new GradientStop(Colors.White, 0.6),
                   new GradientStop(Colors.LightGray, 0.95),
                   new GradientStop(Colors.Silver, 1.0),
            };
            grdHeader.Background = new LinearGradientBrush(ButtonStopCollection, 90);
            txtHeader.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
            txtHeader.FontSize = 17;
            ShowDilutionAbortStatusDlg = new TALRARIO.Controller._ShowDilutionAbortStatusDlg(DilutorController_ShowDilutionAbortStatusDlg);
            // Every instance subscribes here; the handler unsubscribes each per-abort window it
            // creates, so one controller event runs the handler only for the other instances.
            Controller.DilutorController.ShowDilutionAbortStatusDlg += ShowDilutionAbortStatusDlg;
        }

        private void SetLocalizedStrings()
        {
            txtHeader.Text = LocalizedStrings.GetLocalizedString("IDS_DIL_ABORT_HEADER");
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Setting Cancel explicitly in both branches overrides whatever the base handler or
            // another handler left in it.
            if (canClose)
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void imgClose_OnClick(object sender)
        {
        }
        private void grdHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state is checked first.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void DilutorController_ShowDilutionAbortStatusDlg(object sender, string msg, int cleanTime)
        {
            // Calls from a non-UI thread are re-raised on the dispatcher through the same delegate
            // and handled there synchronously.
            if (CommonUtils.GenUtil.IsInvokeRequired())
            {
                Dispatcher.Invoke(ShowDilutionAbortStatusDlg, this, msg, cleanTime);
                return;
            }

            // A zero cleanup time shows no window at all; negative values still show one, which
            // closes on the first tick.
            if (cleanTime == 0)
            {
                return;
            }

            TALRARIO.View.Controls.Dilution.DilutionAbortMessageWindow m_abortMsgWindow = new View.Controls.Dilution.DilutionAbortMessageWindow();
            Controller.DilutorController.ShowDilutionAbortStatusDlg -= m_abortMsgWindow.ShowDilutionAbortStatusDlg;
            
            m_abortMsgWindow.Topmost = true;
            m_abortMsgWindow.Owner = Application.Current.MainWindow;
            m_abortMsgWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_abortMsgWindow.message = msg;
            m_abortMsgWindow.cleanupTime= cleanTime;
            m_abortMsgWindow.textBoxDilutionAbortStatus.Text = msg;

            m_abortMsgWindow.aTimer.Elapsed += new ElapsedEventHandler(m_abortMsgWindow.OnTimedEvent);
            m_abortMsgWindow.aTimer.Interval = 1000;
            m_abortMsgWindow.aTimer.Enabled = true;

            // Blocks this handler until the countdown closes the window.
            m_abortMsgWindow.ShowDialog();
        }

        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // Timers.Timer fires on a thread-pool thread, so all UI and field work runs on the
            // dispatcher.
            Dispatcher.Invoke(() =>
            {
                try
                {
                    // The shown value precedes the decrement: with cleanupTime 3, ticks show 3, 2,
                    // 1 and the third tick closes the window, about three seconds after showing.
                    string text = (message + "\n" + string.Format(LocalizedStrings.GetLocalizedString("IDS_DIL_ABORT_CLEANUP_IN_PROGRESS"), cleanupTime.ToString()));
                    textBoxDilutionAbortStatus.Text = text;
                    cleanupTime--;
                    if (cleanupTime <= 0)
                    {
                        canClose = true;
                        aTimer.Stop();
                        Close();
                    }
                }
                catch (Exception)
                {
                    canClose = true;
                    aTimer.Stop();
                    Close();
                }
            });
        }

    }
}
