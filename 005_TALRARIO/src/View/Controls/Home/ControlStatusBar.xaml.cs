/*
 * Keeps a home-screen status bar in step with the instrument. It subscribes to events from the
 * state machine controller, sequence handler, active sequence and dilutor controller, and writes
 * each reported value into a label. Every handler follows one pattern: when raised off the UI
 * thread it re-raises itself synchronously through the Dispatcher, using the delegate stored in a
 * matching field, and returns. The second pass, now on the UI thread, updates the label. The
 * localized string table must load first, since a failed load stops construction before any
 * subscription is made.
 */
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model.Sequence;
using CommonUtils;
using System.Windows;
using System.Windows.Controls;


namespace TALRARIO.View.Controls.Home
{
    /// <summary>
    /// Interaction logic for ControlStatusBar.xaml
    /// </summary>
    public partial class ControlStatusBar : UserControl
    {
        /// <summary>
        /// Each handler is wrapped once in a delegate field, and that same instance is both added
        /// to the event and passed to Dispatcher.Invoke for the UI-thread second pass.
        /// </summary>
        TALRARIO.Controller.StateMachine._OnSMStatusChanged OnSMStatusChanged;
        TALRARIO.Controller.StateMachine._OnStateChanged OnCurrentSMStateChanged;
        OnlineSignalDataCollector._OnStateChanged OnSignalPollerStateChanged;
        TALRARIO.Controller.StateMachine._OnStartRep OnStartRep;
        TALRARIO.Model.Sequence._OnActiveSequenceChanged OnActiveSequenceChanged;

        public ControlStatusBar()
        {
            InitializeComponent();
            // The table is loaded here and stored on LocalizedStrings, so SetLocalizedStrings and
            // every handler below read from it.
            LocalizedStrings.LocalizedHashTable = LocalizedStrings.GetLocalizedHashTableData();
            if (LocalizedStrings.LocalizedHashTable == null)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_LOCAL_FILE_OPEN"));
                // Returning here leaves the control with its XAML label text and no event
                // subscriptions, so it never updates afterwards.
                return;
            }
            SetLocalizedStrings();

            OnSMStatusChanged = new TALRARIO.Controller.StateMachine._OnSMStatusChanged(ACA3700StateMachineController_OnSMStatusChanged);
            ACA3700StateMachineController.OnSMStatusChanged += OnSMStatusChanged;

            OnSignalPollerStateChanged = new OnlineSignalDataCollector._OnStateChanged(OnlineSignalDataCollector_OnStateChanged);
            OnlineSignalDataCollector.OnStateChanged += OnSignalPollerStateChanged;

            OnStartRep = new TALRARIO.Controller.StateMachine._OnStartRep(SequenceHandler_OnStartRep);
            SequenceHandler.OnStartRep += OnStartRep;

            OnCurrentSMStateChanged = new TALRARIO.Controller.StateMachine._OnStateChanged(ACA3700StateMachineController_OnStateChanged);
            ACA3700StateMachineController.OnStateChanged += OnCurrentSMStateChanged;

            OnActiveSequenceChanged = new TALRARIO.Model.Sequence._OnActiveSequenceChanged(ActiveSequence_OnActiveSequenceChanged);
            ActiveSequence.OnActiveSequenceChanged += OnActiveSequenceChanged;

            OnDilutionStatusChanged = new TALRARIO.Controller._OnDilutionStatusChanged(DilutorController_OnDilutionStatusChanged);
            DilutorController.OnDilutionStatusChanged += OnDilutionStatusChanged;

            ShowDilutionStatus = new TALRARIO.Controller._ShowDilutionStatus(DilutorController_ShowDilutionStatus);
            DilutorController.ShowDilutionStatus += ShowDilutionStatus;

            // This picks up a sequence that is already active when the control is built;
            // ActiveSequence_OnActiveSequenceChanged keeps the label current from then on.
            if (ActiveSequence.Sequence != null)
            {
                lblActvSeq.Content = ActiveSequence.Sequence.SequenceName;
            }

            // The dilution labels start hidden until DilutorController_ShowDilutionStatus reports
            // true. Hidden, unlike Collapsed, keeps their layout space, so other labels don't
            // shift when they appear.
            labelDilutionState.Visibility = Visibility.Hidden;
            lblDilState.Visibility = Visibility.Hidden;
        }

        private void SetLocalizedStrings()
        {
            lblStateMachin.Content = LocalizedStrings.GetLocalizedString("IDS_STATE_MACHINE");
            labelVial.Content = LocalizedStrings.GetLocalizedString("IDS_VIAL");
            labelReps.Content = LocalizedStrings.GetLocalizedString("IDS_REP");
            LabelState.Content = LocalizedStrings.GetLocalizedString("IDS_STATE");
            labelActiveSampleTable.Content = LocalizedStrings.GetLocalizedString("IDS_ACTIVE_SAMPLE_TABLE");
            // These are placeholder texts for the status and state labels until the first matching
            // event arrives.
            lblSMStatus.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_IDLE");
            lblCurrState.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_NONE");
        }



        private void ActiveSequence_OnActiveSequenceChanged(object sender, TALRARIO.Model.Sequence.Sequence currentSequence)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnActiveSequenceChanged, this, currentSequence);
                return;
            }
            // A null sequence means none is active, and it is shown with the localized none text.
            lblActvSeq.Content = (currentSequence != null) ? currentSequence.SequenceName : LocalizedStrings.GetLocalizedString("IDS_STRING_NONE");
        }

        private void ACA3700StateMachineController_OnSMStatusChanged(object sender, ACA3700StateMachine.SMStatus currentStatus)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnSMStatusChanged, this, currentStatus);
                return;
            }
            else
            {
                // The enum member name is used as the lookup key, so each status needs a matching
                // entry in the localized table.
                lblSMStatus.Content = LocalizedStrings.GetLocalizedColumnHeader(currentStatus.ToString());
            }
        }
        /// <summary>
        /// Handles the onStartrep
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="seqRow"></param>
        private void SequenceHandler_OnStartRep(object sender, SequenceRow seqRow, int currRep)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnStartRep, this, seqRow, currRep);
                return;
            }
            else
            {

                if (seqRow != null)
                {
                    lblVialNo.Content = (seqRow.VialPosition).ToString();
                    // Shows the current rep over the total; for example, currRep 2 with NumReps 5
                    // gives "2/ 5".
                    lblReps.Content = currRep + "/ " + (seqRow.NumReps).ToString();
                }
                else
                {
                    // A null row clears both the vial and rep labels to the none text.
                    lblVialNo.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_NONE");
                    lblReps.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_NONE");
                }
            }
        }

        private void OnlineSignalDataCollector_OnStateChanged(object sender, TALRARIO.Controller.ChannelSignalDataCollector.SignalDataCollectorState currentState)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnSignalPollerStateChanged, this, currentState);
                return;
            }
        }

        private void ACA3700StateMachineController_OnStateChanged(object sender, TALRARIO.Controller.StateMachine.State state)
        {
            if (GenUtil.IsInvokeRequired())
            {
                // Unlike the other handlers, this one forwards the original sender rather than
                // this; the label update doesn't use the sender either way.
                this.Dispatcher.Invoke(OnCurrentSMStateChanged, sender, state);
                return;
            }
            lblCurrState.Content = LocalizedStrings.GetLocalizedColumnHeader(state.ToString());
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // App.InstrumentId is read at load time, not at construction, and this class never
            // refreshes it afterwards.
            lblInstrumentId.Content = App.InstrumentId;
        }

        TALRARIO.Controller._OnDilutionStatusChanged OnDilutionStatusChanged;

        TALRARIO.Controller._ShowDilutionStatus ShowDilutionStatus;

        /// <summary>
        /// Handles the OnDilutionStatusChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="currentState"></param>
        private void DilutorController_OnDilutionStatusChanged(object sender, DilutorController.RunState currentState)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnDilutionStatusChanged, this, currentState);
                return;
            }
            else
            {
                // Shows the raw enum name of the run state, not a localized string.
                lblDilState.Content = currentState.ToString();
            }

        }

        private void DilutorController_ShowDilutionStatus(object sender, bool bShow)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(ShowDilutionStatus, this, bShow);
                return;
            }
            else
            {
                // Both labels always change together, so the caption and the value are never shown
                // apart.
                if (bShow)
                {
                    labelDilutionState.Visibility = Visibility.Visible;
                    lblDilState.Visibility = Visibility.Visible;
                }
                else
                {
                    labelDilutionState.Visibility = Visibility.Hidden;
                    lblDilState.Visibility = Visibility.Hidden;
                }
            }

        }


    }
}
