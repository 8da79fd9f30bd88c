/*
 * A WPF user control holding play, pause, stop and fast-forward buttons for an online
 * data-collection run, plus an auto-scale check box. It listens to two static events. The online
 * collector's state changes decide which of play, stop and pause are visible. The state machine
 * controller's status shows fast-forward only while that status is Running. Both handlers may be
 * called off the UI thread, so they re-invoke themselves on the control's dispatcher through
 * stored delegates. Clicks and check-box changes are not acted on here: each is re-raised as one
 * of the control's own events for the host to handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Controller.StateMachine;
using CommonUtils;

namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for ControlModeOnline.xaml
    /// </summary>
    public partial class ControlModeOnline : UserControl
    {
        /// <summary>
        /// Matches UpdateButtonDisplay's signature so the method can hand itself to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void _UpdateButtonDisplay(ChannelSignalDataCollector.SignalDataCollectorState currentState);
        private _UpdateButtonDisplay m_UpdateButtonDisplay;
        /// <summary>
        /// One instance serves both as the handler registered with the controller and as the
        /// delegate re-invoked on the dispatcher.
        /// </summary>
        private _OnSMStatusChanged OnSMStatusChanged;

        public event EventHandler OnPlayClicked;

        public event EventHandler OnFastForwardClick;

        public event EventHandler OnStopClick;

        public event EventHandler OnPauseClick;

        public event EventHandler OnAutoScaleChecked;

        public bool IsAutoScaleChecked
        {
            // IsChecked is a nullable bool, so reading Value throws if the check box is ever in
            // the indeterminate (null) state.
            get { return checkBoxAutoScale.IsChecked.Value; }
            set { checkBoxAutoScale.IsChecked = value; }
        }
        
        public ControlModeOnline()
        {
            InitializeComponent();
            m_UpdateButtonDisplay = new _UpdateButtonDisplay(UpdateButtonDisplay);

            // new Uri needs an absolute path here, so a relative bitmaps path from the config
            // makes this constructor throw.
            imagePlay.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\Video_Play.PNG"));
            imageStop.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\Video_Stop.PNG"));
            imagePause.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\Video_Pause.PNG"));
            imageFastForward.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\" + "imageFastForward.PNG"));

            // Starts in the Idle layout, with only Play shown, until the collector reports a
            // state.
            UpdateButtonDisplay(ChannelSignalDataCollector.SignalDataCollectorState.Idle);
            OnlineSignalDataCollector.OnStateChanged += OnlineSignalDataCollector_OnStateChanged;
            OnSMStatusChanged = new _OnSMStatusChanged(ACA3700StateMachineController_OnSMStatusChanged);
            ACA3700StateMachineController.OnSMStatusChanged += OnSMStatusChanged;
        }

        private void ACA3700StateMachineController_OnSMStatusChanged(object sender,
            ACA3700StateMachine.SMStatus currentStatus)
        {
            // Off the UI thread, the same handler runs again synchronously on the dispatcher with
            // the same status, and that second call takes the else branch.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnSMStatusChanged, this, currentStatus);
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the button's space, so the other buttons do not
                // shift. Running shows fast-forward; any other status hides it.
                btnFastForward.Visibility = currentStatus == ACA3700StateMachine.SMStatus.Running ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private void OnlineSignalDataCollector_OnStateChanged(object sender, ChannelSignalDataCollector.SignalDataCollectorState currentState)
        {
            UpdateButtonDisplay(currentState);
        }

        private void UpdateButtonDisplay(ChannelSignalDataCollector.SignalDataCollectorState currentState)
        {
            // Same marshalling as the status handler: the stored delegate re-enters this method on
            // the UI thread.
            if (GenUtil.IsInvokeRequired())
                this.Dispatcher.Invoke(m_UpdateButtonDisplay, currentState);
            else
            {
                // Paused shows Play and Stop so the run can resume or end; Running swaps Play for
                // Pause. A state not listed leaves the current visibility unchanged.
                switch (currentState)
                {
                    case ChannelSignalDataCollector.SignalDataCollectorState.Idle:
                        btnPlay.Visibility = Visibility.Visible;
                        btnStop.Visibility = Visibility.Hidden;
                        btnPause.Visibility = Visibility.Hidden;
                        break;
                    case ChannelSignalDataCollector.SignalDataCollectorState.Paused:
                        btnPlay.Visibility = Visibility.Visible;
                        btnStop.Visibility = Visibility.Visible;
                        btnPause.Visibility = Visibility.Hidden;
                        break;
                    case ChannelSignalDataCollector.SignalDataCollectorState.Running:
                        btnPlay.Visibility = Visibility.Hidden;
                        btnStop.Visibility = Visibility.Visible;
                        btnPause.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber, a click does nothing.
            if (OnPlayClicked != null)
                OnPlayClicked(this, new EventArgs());
        }

        private void btnFastForward_Click(object sender, RoutedEventArgs e)
        {
            if (OnFastForwardClick != null)
            {
                OnFastForwardClick(this, new EventArgs());
            }
        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (OnStopClick != null)
                OnStopClick(this, new EventArgs());
        }

        private void btnPause_Click(object sender, RoutedEventArgs e)
        {
            if (OnPauseClick != null)
                OnPauseClick(this, new EventArgs());
        }

        /// <summary>
        /// Checking and unchecking both raise the same OnAutoScaleChecked event.
        /// </summary>
        private void checkBoxAutoScale_Checked(object sender, RoutedEventArgs e)
        {
            OnAutoScale(true);
        }

        private void checkBoxAutoScale_Unchecked(object sender, RoutedEventArgs e)
        {
            OnAutoScale(false);
        }

        /// <summary>
        /// Subscribers get plain EventArgs and learn the new setting by reading IsAutoScaleChecked.
        /// </summary>
        private void OnAutoScale(bool enable)
        {
            if (OnAutoScaleChecked != null)
                OnAutoScaleChecked(this, new EventArgs());

        }
    }
}
