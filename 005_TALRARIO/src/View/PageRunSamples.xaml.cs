/*
 * Runs the live Run Samples page: it builds six channel graphs, a column of channel buttons on the
 * left and run-control buttons on the right, then streams detector points and detected peaks into
 * those graphs. The constructor and Initialize subscribe handlers to static events from
 * ACA3700StateMachineController, SignalDataAnalyzer, SequenceHandler, OnlineResultsHandler and the
 * online configuration. Each handler first re-enters itself on the UI dispatcher before it touches
 * controls. Signal points are buffered per channel in m_onlineData and peaks in m_channelPeaks, so
 * a graph can be rebuilt whenever its series is replaced. Start, Run, Pause/Resume and Stop clicks
 * go to the state machine controller and DilutorController; the resulting status callbacks enable
 * or disable buttons and lock or unlock the result-file and operator fields.
 */
using SyviRix;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Prism.Events;
using CommonUtils;
using PeakIntegrater;
using RSTReader;
using TALRARIO.Controller;
using TALRARIO.Controller.Results;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using TALRARIO.Properties;
using TALRARIO.View.Controls.Dilution;
using TALRARIO.View.Controls.RunSample;
using NorleZa.ButtonControls;
using NorleZa.EditControls;
using FileDbHandler;


namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for PageRunSamples.xaml
    /// </summary>
    public partial class PageRunSamples : NorleZa.PageControls.PageBase
    {
        #region Private Fields            
        private ViewConstants objViewConstants;
        /// <summary>
        /// Reads the peak measurement mode for one channel from the online configuration on every
        /// call, without caching. Retitling in OnConfigChanged and replicate setup in
        /// SequenceHandler_OnStartRep therefore always see the current setting.
        /// </summary>
        public RSTReader.MeasurePeakBy MeasurePeakBy(int channelIndex)
        {
            return OnlineActiveConfig.ConfigData.GetMeasurePeakBy(channelIndex);
        }

        /// <summary>
        /// Name under which the peak-table column layout for these graphs is loaded in Initialize
        /// and saved again whenever any graph reports a layout change.
        /// </summary>
        const string m_userPreferenceFileName = "RunSamplesChannelTable";
        /// <summary>
        /// Column settings handed to every graph in Initialize;
        /// PageRunSamples_OnUserPreferenceChanged saves this same list.
        /// </summary>
        private List<UserPreference.ResultField> m_resultFields;

        /// <summary>
        /// Storyboard looked up from the page resources in the constructor. It animates the
        /// pause/resume button while a pause or resume is pending, and is stopped when the Pause or
        /// StartSmpl state arrives or when Stop is handled.
        /// </summary>
        System.Windows.Media.Animation.Storyboard pauseResumeButtonAnimation;
        /// <summary>
        /// The button at right-button index 4, captured in AddRightButtons so its animation and
        /// border can be reset from several handlers.
        /// </summary>
        BlockButton pauseResumeButtonControl;

        /// <summary>
        /// Always six graphs, one per detector channel; each graph's array index equals its
        /// ChannelIndex, which AddNewSignalToGraph and UpdateRange rely on.
        /// </summary>
        private ControlChannelGraph[] m_channelGraphs;
        /// <summary>
        /// Set by the first Resume click. While it is set, a further Resume click calls
        /// StopWaitResume instead of resuming again. It is cleared at StartSmpl and by
        /// IntializeBeforeRun.
        /// </summary>
        private bool resumeClicked = false;
        /// <summary>
        /// Upper X-axis bound written by GetXAxisMaxValue and read immediately afterwards by
        /// UpdateRange.
        /// </summary>
        private double doubleScalingMaxValue;
        private bool m_autoScale;
        private const int constIntScalingFactor = 60;
        /// <summary>
        /// Auto-gain busy popup. It is non-null only between the Started and Finished
        /// notifications, so a repeated Started does not open a second popup.
        /// </summary>
        private PopupAutoGain m_dlgShowBusyDialog = null;

        /// <summary>
        /// Held while a channel's buffered series is replaced or appended to, so its X and Y lists
        /// change together and stay the same length.
        /// </summary>
        private object m_dataLock = new object();
        /// <summary>
        /// Live signal buffers, one per channel. X values are running point indices 0, 1, 2 and so
        /// on, assigned in AddNewSignalToGraph.
        /// </summary>
        private ChannelData[] m_onlineData;
        /// <summary>
        /// Peaks received so far in the current run, per channel. RefreshDataInGraphControls uses
        /// them to redraw peaks after a series is replaced. They are emptied on a successful Start.
        /// </summary>
        private List<PeakInfo>[] m_channelPeaks;
        /// <summary>
        /// True once every entry in isFirstPeakDetectedForChannels is true, meaning all tracked
        /// channels have reported at least one peak.
        /// </summary>
        private bool isFirstPeakDetected = false;
        /// <summary>
        /// Per-channel first-peak flags. IntializeAfterRun rebuilds this from
        /// SignalDataAnalyzer.ActiveChannelIndex with every value false, and each peak sets its
        /// channel to true.
        /// </summary>
        private Dictionary<int, bool> isFirstPeakDetectedForChannels = new Dictionary<int, bool>();
        /// <summary>
        /// Setting this re-ranges every graph with forced set. Turning it on zooms each graph to
        /// fit; turning it off snaps each axis to the stepped X span and the current Y min/max.
        /// </summary>
        public bool AutoScale
        {
            get
            {
                return m_autoScale;
            }
            set
            {
                m_autoScale = value;
                UpdateRange(true);
            }
        }

        /// <summary>
        /// Prism event aggregator taken from EventAggregatorProvider; used to receive stop requests
        /// published elsewhere.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Lets the pause button be enabled only once per run, on the first moment every tracked
        /// channel has a peak. IntializeBeforeRun sets it back to true.
        /// </summary>
        private bool isFirstRun = true;
        /// <summary>
        /// Folder scanned for existing result names when the create-result popup opens. It starts
        /// from the saved base path and changes whenever a folder is chosen in
        /// btnBrowseResultPath_Click.
        /// </summary>
        private string m_resultPath = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;

        #endregion

        #region Constructors
        public PageRunSamples()
        {
            // Must run first, because SetLocalizedStrings and Initialize both write to elements
            // declared in the XAML.
            InitializeComponent();
            SetLocalizedStrings();           
            Initialize();
            // Supplies the caption strings that OnRightButton_Click and the state-change handler
            // compare button captions against.
            objViewConstants = new ViewConstants();
            // Auto runs started by the controller get the same flag resets and per-channel peak
            // tracking as a manual Run click.
            ACA3700StateMachineController.OnBeforeAutoRun += IntializeBeforeRun;
            ACA3700StateMachineController.OnAfterAutoRun += IntializeAfterRun;
            // Each handler delegate is kept in a field. The same instance is both subscribed and
            // passed to Dispatcher.Invoke when the handler must run again on the UI thread.
            OnSMStatusChanged = new _OnSMStatusChanged(ACA3700StateMachineController_OnSMStatusChanged);
            OnCurrentSMStateChanged = new _OnStateChanged(ACA3700StateMachineController_OnStateChanged);
            ACA3700StateMachineController.OnSMStatusChanged += OnSMStatusChanged;
            ACA3700StateMachineController.OnStateChanged += OnCurrentSMStateChanged;
            OnAutoGainAdjustmentProcess = new _OnAutoGainAdjustmentProcess(ACA3700StateMachineController_OnAutoGainAdjustmentProcess);
            ACA3700StateMachineController.OnAutoGainAdjustmentProcess += OnAutoGainAdjustmentProcess;
            OnActiveConfigChanged = new _OnActiveConfigChanged(ActiveConfig_OnActiveConfigChanged);
            OnlineActiveConfig.Instance.OnActiveConfigChanged += OnActiveConfigChanged;
            Loaded += PageRunSamples_Loaded;

            pauseResumeButtonAnimation = TryFindResource("ButtonAnimation") as Storyboard;
            _eventAggregator = EventAggregatorProvider.EventAggregator;
            // Stop requests raised through the aggregator by other parts of the UI are handled
            // like a click on this page's Stop button.
            _eventAggregator.GetEvent<StopButtonClickedEvent>().Subscribe(HandleStopButtonClicked);
        }

        private void HandleStopButtonClicked(string message)
        {
            // Index 5 is the Stop button. An external stop request is acted on only while that
            // button is enabled, and UpdateControlButtonsState ties that to the state machine
            // status.
            if(m_RightButtonInfos[5].BlockButtonControl.IsEnabled)
            {
                OnStopSequence ();
            }
        }

        /// <summary>
        /// Fills the fixed labels and button captions from the localization table; called once from
        /// the constructor.
        /// </summary>
        private void SetLocalizedStrings()
        {
            LabelResultFile.Content = LocalizedStrings.GetLocalizedString("IDS_RST_Result_File");
            btnNewResultFile.Content = LocalizedStrings.GetLocalizedString("IDS_RST_New");
            labeloperatorId.Content = LocalizedStrings.GetLocalizedString("IDS_RST_Operator_ID");
            lebelSampleTable.Content = LocalizedStrings.GetLocalizedString("IDS_RST_Sample_Table");
            btnBrowseSequence.Content = LocalizedStrings.GetLocalizedString("IDS_RST_Browse");
            lblNewResultFile.Content = LocalizedStrings.GetLocalizedString("IDS_NEW_RST_FILE");
            lblNewResult.Content = LocalizedStrings.GetLocalizedString("IDS_NEW_RESULT");
            btnOpen.Content = LocalizedStrings.GetLocalizedString("IDS_OPEN");
            lblSelectSampleTable.Content = LocalizedStrings.GetLocalizedString("IDS_SELECT_SAMPLE_TABLE_NAME");
            btnCreate.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_CREATE");
            btnResultBasePath.Content = LocalizedStrings.GetLocalizedString("IDS_RST_Browse");            
            lblResultPath.Content = LocalizedStrings.GetLocalizedString("IDS_Result_Path");
        }

        private _OnSMStatusChanged OnSMStatusChanged = null;
        private void ACA3700StateMachineController_OnSMStatusChanged(object sender, ACA3700StateMachine.SMStatus currentStatus)
        {
            // Status changes can come from a worker thread. In that case the handler re-enters
            // through the dispatcher with the same arguments and returns, so everything below runs
            // on the UI thread.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnSMStatusChanged, new object[] { this, currentStatus });
                return;
            }
            // Start/Run/Pause/Stop enablement is recomputed from the controller status before the
            // status-specific changes below.
            UpdateControlButtonsState();
            bool enabled = true;
            switch (currentStatus)
            {
                // Idle means the run is over. Graphs are zoomed to fit, the result-file and
                // operator fields become editable again, and the operator ID is cleared both on
                // screen and in OnlineActiveResult, so the next run needs a new entry.
                case ACA3700StateMachine.SMStatus.Idle:
                    ZoomToFitAfterRunSucess();
                    this.tbFilePath.IsReadOnly = false;
                    this.tbOperatorID.IsReadOnly = false;
                    this.tbOperatorID.Text = "";
                    OnlineActiveResult.Instance.OperatorID = "";
                    break;
                case ACA3700StateMachine.SMStatus.Running:
                    // A new run starts with empty result tables in every graph.
                    ClearResultsTables();
                    enabled = false;
                    break;
                default:
                    enabled = false;
                    break;
            }
            // New result file, sequence browse and result-folder browse are available only in
            // Idle. Every other status reaches the default branch or the Running case, and both
            // disable them.
            btnNewResultFile.IsEnabled = enabled;
            btnBrowseSequence.IsEnabled = enabled;
            btnResultBasePath.IsEnabled = enabled;
        }

        private _OnStateChanged OnCurrentSMStateChanged = null;
        private void ACA3700StateMachineController_OnStateChanged(object sender, TALRARIO.Controller.StateMachine.State state)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnCurrentSMStateChanged, new object[] { sender, state });
                return;
            }

            // On entering Pause the pending animation stops, the border returns to the
            // right-button default, and the button switches to its Resume caption and becomes
            // clickable.
            if (TALRARIO.Controller.StateMachine.State.Pause == state)
            {
                pauseResumeButtonAnimation.Stop(pauseResumeButtonControl);
                pauseResumeButtonControl.BorderThickness = new Thickness(0, 0.1, 0.2, 0.2);
                UpdatePauseButton(resumeButton);
                m_RightButtonInfos[4].BlockButtonControl.IsEnabled = true;
            }
            if (state == TALRARIO.Controller.StateMachine.State.StartSmpl)
            {
                // At the start of each sample, a button still captioned Resume means the resume
                // has taken effect. resumeClicked is cleared, the animation stops and the caption
                // goes back to Pause.
                if (m_RightButtonInfos[4].BlockButtonControl.Caption == objViewConstants.ResumeSequence)
                {
                    resumeClicked = false;
                    pauseResumeButtonAnimation.Stop(pauseResumeButtonControl);
                    pauseResumeButtonControl.BorderThickness = new Thickness(0, 0.1, 0.2, 0.2);
                    m_RightButtonInfos[4].BlockButtonControl.IsEnabled = true;
                    UpdatePauseButton(pauseButton);
                }
                // Pause is not offered during the last sample of the sequence, even if the block
                // above has just re-enabled it.
                if (ACA3700StateMachineController.IsLastSampleInSequence())
                {
                    m_RightButtonInfos[4].BlockButtonControl.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Pushes each channel's conversion factor, final unit and peak measurement mode from the
        /// active configuration into its graph, then retitles the graph. For example, index 0 with
        /// method name M gets the title "Ch 1: M", and an index at or beyond the MethodChannels
        /// count gets "&lt;not available&gt;". The channel buttons and the visible page are then
        /// re-evaluated.
        /// </summary>
        void OnConfigChanged()
        {
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                ControlChannelGraph control = m_channelGraphs[i];
                control.ConversionFactor = OnlineActiveConfig.Instance.GetConversionFactor(i);
                control.FinalUnit = OnlineActiveConfig.Instance.GetFinalUnit(i);
                control.MeasurePeakBy = MeasurePeakBy(i);
                string title = "Ch " + (i + 1) + ": ";
                if (i < OnlineActiveConfig.ConfigData.MethodChannels.Count)
                    title += OnlineActiveConfig.ConfigData.MethodChannels[i].MethodName;
                else
                    title += "<not available>";
                control.SetTitle(title);
            }
            SetButtonStatesFromConfig();
        }

        private _OnAutoGainAdjustmentProcess OnAutoGainAdjustmentProcess = null;
        /// <summary>
        /// Opens the busy popup, owned by the main window and centred on it, when auto-gain starts,
        /// and closes it when auto-gain finishes. Any other status is ignored.
        /// </summary>
        private void ACA3700StateMachineController_OnAutoGainAdjustmentProcess(object sender, AutoGainStatus status, string message)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnAutoGainAdjustmentProcess, new object[] { this, status, message });
                return;
            }
            switch (status)
            {
                case AutoGainStatus.Started:
                    if (m_dlgShowBusyDialog == null)
                    {
                        m_dlgShowBusyDialog = new PopupAutoGain();
                        m_dlgShowBusyDialog.Topmost = false;
                        m_dlgShowBusyDialog.Owner = Application.Current.MainWindow;
                        m_dlgShowBusyDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        m_dlgShowBusyDialog.Show();
                        m_dlgShowBusyDialog.InvalidateVisual();
                    }
                    break;
                case AutoGainStatus.Finished:
                    if (m_dlgShowBusyDialog != null)
                    {
                        m_dlgShowBusyDialog.Close();
                        m_dlgShowBusyDialog = null;
                    }
                    break;
            }
        }

        private _OnActiveConfigChanged OnActiveConfigChanged = null;
        /// <summary>
        /// Configuration changes are marshalled to the UI thread the same way as the state machine
        /// callbacks and then applied through OnConfigChanged.
        /// </summary>
        private void ActiveConfig_OnActiveConfigChanged(object sender, ACA3700Config configData)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnActiveConfigChanged, new object[] { this, configData });
                return;
            }
            OnConfigChanged();
        }

        /// <summary>
        /// On every load the channel buttons are re-synced with the configuration. A pending
        /// active-method notice flagged on App is shown once and then cleared, so later loads do
        /// not repeat it.
        /// </summary>
        void PageRunSamples_Loaded(object sender, RoutedEventArgs e)
        {
            SetButtonStatesFromConfig();
            if (App.IsActiveMethodNotificationRequiredOnRunSample)
            {
                GenUtil.ShowInformation("Active method changed. You may need to re-calculate sample table and reload.");
                App.IsActiveMethodNotificationRequiredOnRunSample = false;
            }
        }
        #endregion

        #region UI Initialization        
        /// <summary>
        /// Builds the page in an order the later steps depend on. Graphs and both button sets exist
        /// before OnConfigChanged and SetButtonStatesFromConfig touch them. The data buffers exist
        /// before the SignalDataAnalyzer events are subscribed. OnConfigChanged runs last, so
        /// titles and the visible page match the current configuration.
        /// </summary>
        void Initialize()
        {
            GradientStopCollection gsCollectionSource = new GradientStopCollection(new GradientStop[]
            {
                new GradientStop(Colors.LightGray, 0.0),
                new GradientStop(Colors.White, 0.5),
                new GradientStop(Colors.White, 1.0)
            });

            // Vertical gradient for the left panel: light gray at the start fading to white by the
            // middle.
            uniLeftPanel.Background = new LinearGradientBrush(gsCollectionSource, 90);

            m_channelGraphs = new ControlChannelGraph[6];

            string statusReason = "";
            // If loading the saved column layout fails, the reason is only logged, and the graphs
            // receive whatever m_resultFields the call left behind.
            if(!UserPreference.GetUserPreferenceResultTable(m_userPreferenceFileName, out m_resultFields, ref statusReason))
            {
                DebugLog.Add("Error: Failed to load user preference for Run Samples Channels Table. Reason - " + statusReason);
            }

            for (int i = 0; i < 6; i++)
            {
                m_channelGraphs[i] = new ControlChannelGraph();
                m_channelGraphs[i].EnablePeakEdit = false;
                m_channelGraphs[i].ResultFields = m_resultFields;                
                m_channelGraphs[i].ShowPeakTable(true);
                m_channelGraphs[i].ShowToolBar(true);
                m_channelGraphs[i].ShowFullScreenButton(false);
                m_channelGraphs[i].ChannelIndex = i;
                // Each graph occupies the row of gridPages matching its channel; ShowPage later
                // decides which rows are visible.
                m_channelGraphs[i].SetValue(Grid.RowProperty, i);
                // Only enabled detectors get a title here. OnConfigChanged at the end of
                // Initialize titles every graph anyway.
                if (i < OnlineActiveConfig.DetectorSettings.Count && OnlineActiveConfig.DetectorSettings[i].Enabled)
                {
                    m_channelGraphs[i].SetTitle("Ch " + (m_channelGraphs[i].ChannelIndex + 1) + ": " + OnlineActiveConfig.DetectorSettings[i].MethodName);
                }
                m_channelGraphs[i].SetGridType(false);
                gridPages.Children.Add(m_channelGraphs[i]);
                m_channelGraphs[i].OnUserPreferenceChanged += PageRunSamples_OnUserPreferenceChanged;

                //hide all manual R&B buttons
                m_channelGraphs[i].ShowManualRBButtons(false);                
            }

            AddLeftButtons();
            AddRightButtons();

            // The buffers are created before the data events below are subscribed, so a data
            // callback never reads an unset entry.
            m_onlineData = new ChannelData[6];
            m_channelPeaks = new List<PeakInfo>[6];
            for (int i = 0; i < 6; i++)
            {
                m_onlineData[i] = new ChannelData(i);
                m_channelPeaks[i] = new List<PeakInfo>(i);
            }

            OnNewSignalData = new SignalDataAnalyzer._OnNewSignalData(OnlineSignalDataCollector_OnNewSignalData);
            SignalDataAnalyzer.OnNewSignalData += OnNewSignalData;
            OnSignalDataModified = new SignalDataAnalyzer._OnDataModified(SignalDataAnalyzer_OnDataModified);
            SignalDataAnalyzer.OnDataModified += OnSignalDataModified;
            OnNewPeak = new SignalDataAnalyzer._OnNewPeak(SignalDataAnalyzer_OnNewPeak);
            SignalDataAnalyzer.OnNewPeak += OnNewPeak;
            OnStartRep = new _OnStartRep(SequenceHandler_OnStartRep);
            SequenceHandler.OnStartRep += OnStartRep;
            OnPeakInfoAssignedForReplicate = new _OnPeakInfoAssignedForReplicate(ResultsHandler_OnPeakInfoAssignedForReplicate);
            OnlineResultsHandler.Instance.OnPeakInfoAssignedForReplicate += OnPeakInfoAssignedForReplicate;

            UpdateControlButtonsState();
            DisplaySequenceName();
            DisplayResultFileName();

            this.tbFilePath.IsReadOnly = false;
            this.tbOperatorID.IsReadOnly = false;

            OnConfigChanged();
        }

        /// <summary>
        /// A column width or order change in any one graph is saved to the preference file. Every
        /// other graph then refreshes its columns, so all six tables keep the same layout.
        /// </summary>
        private void PageRunSamples_OnUserPreferenceChanged(object sender, int channelIndex)
        {
            string strReason = "";
            if(!UserPreference.SaveUserPreference(m_userPreferenceFileName, m_resultFields, ref strReason))
            {
                DebugLog.Add("ERROR: Failed to save user preference for Run Samples Channels Table. Reason - " + strReason);
            }

            //update other channel's resulttable
            for(int i=0; i< m_channelGraphs.Length; i++)
            {
                if (m_channelGraphs[i].ChannelIndex != channelIndex)
                    m_channelGraphs[i].UpdateColumnWidthOrder();
            }
        }

        /// <summary>
        /// Enables each channel button from its detector setting and chooses the page to show.
        /// Example: if page 2 is showing and channel 2 becomes disabled, page becomes -1 and the
        /// next enabled channel after it is picked. If none follows, the first enabled channel is
        /// used, and if there is none at all the page stays -1 and ShowPage hides the graphs. Page
        /// 6 (All Channels) never matches a channel index, so it is kept as is.
        /// </summary>
        void SetButtonStatesFromConfig()
        {
            int firstVisibleChannel = -1;
            int page = m_currentPage;
            for (int i = 0; i < 6; i++)
            {
                bool enabled = (i < OnlineActiveConfig.DetectorSettings.Count) && OnlineActiveConfig.DetectorSettings[i].Enabled;
                m_LeftButtonInfos[i].BlockButtonControl.IsEnabled = enabled;
                if (m_currentPage == i && enabled == false)
                    page = -1;
                if (enabled && page == -1)
                    page = i;
                if (firstVisibleChannel == -1 && enabled)
                    firstVisibleChannel = i;
            }
            // The last left button, All Channels, is usable only when at least one detector is
            // active.
            m_LeftButtonInfos[m_LeftButtonInfos.Length - 1].BlockButtonControl.IsEnabled = OnlineActiveConfig.Instance.ActiveDetectorCount > 0;

            if (page == -1)
                page = firstVisibleChannel;
            ShowPage(page);
        }

        /// <summary>
        /// The View Sample button (right index 0) is enabled only while an active sequence exists,
        /// and the sequence name box is emptied when none does.
        /// </summary>
        void DisplaySequenceName()
        {
            if (TALRARIO.Model.Sequence.ActiveSequence.Sequence != null)
            {
                this.tbSequence.Text = TALRARIO.Model.Sequence.ActiveSequence.Sequence.SequenceName;                
                this.m_RightButtonInfos[0].BlockButtonControl.IsEnabled = true;
            }
            else
            {
                this.tbSequence.Text = "";
                this.m_RightButtonInfos[0].BlockButtonControl.IsEnabled = false;
            }
        }

        private void DisplayResultFileName()
        {
            tbFilePath.Text = OnlineActiveResult.Instance.ResultFileName;
        }

        private int m_currentPage;
        /// <summary>
        /// Page codes: 0 to 5 show a single channel, 6 stacks every enabled channel, 7 releases all
        /// left buttons and presses View Sample, and any negative value hides the graph grid.
        /// </summary>
        private void ShowPage(int page)
        {
            m_currentPage = page;
            this.gridPages.Visibility = page < 0 ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            if (page == 7)
            {
                for (int i = 0; i < m_LeftButtonInfos.Length; i++)
                {
                    m_LeftButtonInfos[i].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Normal;
                }
                m_RightButtonInfos[0].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Pressed;

            }
            else if (page >= 0 && page < 6)
            {
                // Single-channel view: the chosen graph gets the full height of dockPages with its
                // peak table, and every other graph is collapsed.
                for (int i = 0; i < m_channelGraphs.Length; i++)
                {
                    m_RightButtonInfos[0].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Normal;
                    m_LeftButtonInfos[i].BlockButtonControl.BtnState = (i == page) ? NorleZa.ButtonControls.BlockButton.State.Pressed : NorleZa.ButtonControls.BlockButton.State.Normal;
                    m_channelGraphs[i].Visibility = (i == page) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    m_channelGraphs[i].Height = this.dockPages.ActualHeight;
                    m_channelGraphs[i].ShowPeakTable(true);
                }
            }
            else if (page == 6)
            {
                // All-channels view divides the available height evenly among active detectors.
                // For example, 600 units and 3 active detectors give each visible graph 200, with
                // its peak table hidden.
                int graphCount = OnlineActiveConfig.Instance.ActiveDetectorCount;
                double graphHeight = this.dockPages.ActualHeight / graphCount;
                for (int i = 0; i < m_channelGraphs.Length && i < 6; i++)
                {
                    if (i < OnlineActiveConfig.DetectorSettings.Count && OnlineActiveConfig.DetectorSettings[i].Enabled)
                    {
                        m_LeftButtonInfos[i].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Normal;
                        m_channelGraphs[i].Visibility = System.Windows.Visibility.Visible;
                        m_channelGraphs[i].Height = graphHeight;
                        m_channelGraphs[i].ShowPeakTable(false);
                    }
                    else
                    {
                        m_LeftButtonInfos[i].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Normal;
                        // Because i never equals 6 inside this loop, disabled channels are always
                        // collapsed here.
                        m_channelGraphs[i].Visibility = (i == page) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    }
                }
                // Index 6 is the All Channels button, which stays pressed while this view is
                // shown.
                m_LeftButtonInfos[page].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Pressed;
                m_RightButtonInfos[0].BlockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Normal;
            }
        }

        /// <summary>
        /// Built only once, guarded by the null check. Seven buttons are created: six channels plus
        /// All Channels. Their captions double as identities in OnLeftButton_Click.
        /// </summary>
        void AddLeftButtons()
        {
            if (m_LeftButtonInfos != null)
                return;

            m_LeftButtonInfos = new ButtonInfo[]
            {
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel1"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel1"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel2"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel2"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel3"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel3"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel4"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel4"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel5"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel5"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_Channel6"), LocalizedStrings.GetLocalizedString("IDS_Run_Channel6"), @"\DetectorSignal.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Run_All Channels"), LocalizedStrings.GetLocalizedString("IDS_Run_All Channels"), @"\DetectorSignal_All.PNG")
            };

            string bitmapsPath = SyviRix.GenConfigFile.GetBitmapsPath();

            Thickness marginTicknessNotPress = new Thickness(3, 3, 3, 3);
            for (int i = 0; i < m_LeftButtonInfos.Length; i++)
            {
                ButtonInfo buttonInfo = m_LeftButtonInfos[i];
                BlockButton blockButtonControl = new BlockButton();
                uniLeftPanel.Children.Add(blockButtonControl);
                blockButtonControl.SetValue(Grid.RowProperty, i);
                blockButtonControl.Margin = marginTicknessNotPress;
                blockButtonControl.CornerRadius = new CornerRadius(5);
                blockButtonControl.CaptionFontSize = 13;
                blockButtonControl.Caption = buttonInfo.Caption;
                blockButtonControl.ImagePath = bitmapsPath + buttonInfo.ImagePath;
                blockButtonControl.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                blockButtonControl.BrdrThicknessNormal = new System.Windows.Thickness(0, 0, 0, 0.2);
                buttonInfo.BlockButtonControl = blockButtonControl;

                blockButtonControl.OnMouseLUp += OnLeftButton_Click;
            }
        }

        /// <summary>
        /// Right-button indices used throughout the page: 0 View Sample, 1 View Calibration, 2
        /// Start, 3 Run, 4 Pause/Resume, 5 Stop. The dilution status button is kept separately and
        /// built after the loop.
        /// </summary>
        void AddRightButtons()
        {
            if (m_RightButtonInfos != null)
                return;

            m_RightButtonInfos = new ButtonInfo[]
            {
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_View_Sample"), LocalizedStrings.GetLocalizedString("IDS_View_Sample"), @"\ActiveSequence1.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_View_Calibration"), LocalizedStrings.GetLocalizedString("IDS_View_Calibration"), @"\Calibration.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Start"), LocalizedStrings.GetLocalizedString("IDS_Start"), @"\Start.PNG"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Start_Run"), LocalizedStrings.GetLocalizedString("IDS_Start_Run"), @"\Run.PNG"),
                pauseButton,
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Stop"), LocalizedStrings.GetLocalizedString("IDS_Stop"), @"\Stop.PNG")
            };

            //Dilution
            m_DilutionButtonInfos = new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_RUN_VIEW_DILUTION_STATUS"), LocalizedStrings.GetLocalizedString("IDS_RUN_VIEW_DILUTION_STATUS_TOOLTIP"), @"\DilutionStatus.PNG");

            string bitmapsPath = SyviRix.GenConfigFile.GetBitmapsPath();
            Thickness marginTicknessNotPress = new Thickness(3, 3, 3, 3);
            for (int i = 0; i < m_RightButtonInfos.Length; i++)
            {
                ButtonInfo buttonInfo = m_RightButtonInfos[i];
                BlockButton blockButtonControl = new BlockButton();
                // Rows skip 2: indices 0 and 1 go to rows 0 and 1, and indices 2 to 5 go to rows 3
                // to 6. Row 2 is left for the dilution button. The first two buttons are
                // square-cornered and the run controls rounded.
                blockButtonControl.SetValue(Grid.RowProperty, (i <= 1) ? i : i + 1);
                blockButtonControl.Mode = NorleZa.ButtonControls.BlockButton.StateChangeMode.Auto;
                blockButtonControl.Margin = marginTicknessNotPress;
                blockButtonControl.CornerRadius = new CornerRadius((i <= 1) ? 5 : 25);
                blockButtonControl.CaptionFontSize = 12;
                blockButtonControl.Caption = buttonInfo.Caption;
                blockButtonControl.ImagePath = bitmapsPath + buttonInfo.ImagePath;
                blockButtonControl.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                blockButtonControl.BrdrThicknessNormal = (i <= 1) ? new System.Windows.Thickness(0, 0, 0, 0.2) : new System.Windows.Thickness(0, 0.1, 0.2, 0.2);
                buttonInfo.BlockButtonControl = blockButtonControl;

                blockButtonControl.OnMouseLUp += OnRightButton_Click;

                uniRightPanel.Children.Add(blockButtonControl);
            }

            // Index 4 holds the pauseButton info, whose caption and image UpdatePauseButton later
            // swaps with resumeButton.
            pauseResumeButtonControl = m_RightButtonInfos[4].BlockButtonControl;

            //Dilution
            BlockButton dilutionBlockButtonControl = new BlockButton();
            // Placed in the row the loop left free, between the view buttons and the run controls.
            dilutionBlockButtonControl.SetValue(Grid.RowProperty, 2);
            dilutionBlockButtonControl.Mode = NorleZa.ButtonControls.BlockButton.StateChangeMode.Auto;
            dilutionBlockButtonControl.Margin = marginTicknessNotPress;
            dilutionBlockButtonControl.CornerRadius = new CornerRadius(5);
            dilutionBlockButtonControl.CaptionFontSize = 12;
            dilutionBlockButtonControl.Caption = m_DilutionButtonInfos.Caption;
            dilutionBlockButtonControl.ImagePath = bitmapsPath + m_DilutionButtonInfos.ImagePath;
            dilutionBlockButtonControl.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
            dilutionBlockButtonControl.BrdrThicknessNormal = new Thickness(0, 0, 0, 0.2);
            m_DilutionButtonInfos.BlockButtonControl = dilutionBlockButtonControl;
            // Shares the right-button click handler and is told apart from the others by its
            // caption.
            dilutionBlockButtonControl.OnMouseLUp += OnRightButton_Click;
            uniRightPanel.Children.Add(dilutionBlockButtonControl);
        }

        BlockButton m_currTabButton;
        /// <summary>
        /// Finds the clicked button by caption, so channel captions must be distinct; the first
        /// match decides the page. Afterwards View Calibration (right index 1) is disabled on page
        /// 6, because calibration viewing indexes DetectorSettings with m_currentPage and needs a
        /// single channel.
        /// </summary>
        void OnLeftButton_Click(object sender, string caption)
        {
            if (m_currTabButton != null)
                m_currTabButton.BtnState = BlockButton.State.Normal;

            for (int i = 0; i < m_LeftButtonInfos.Length; i++)
            {
                ButtonInfo buttonInfo = m_LeftButtonInfos[i];
                BlockButton blockButtonControl = buttonInfo.BlockButtonControl;
                if (buttonInfo.Caption == caption && i >= 0 && i < 7)
                {
                    ShowPage(i);
                    blockButtonControl.BtnState = NorleZa.ButtonControls.BlockButton.State.Pressed;
                    m_currTabButton = blockButtonControl;
                    break;
                }
            }

            if (m_currentPage > 5)
            {
                this.m_RightButtonInfos[1].BlockButtonControl.IsEnabled = false;
            }
            else
            {
                this.m_RightButtonInfos[1].BlockButtonControl.IsEnabled = true;
            }
        }

        private ButtonInfo[] m_LeftButtonInfos;

        private ButtonInfo[] m_RightButtonInfos;

        private ButtonInfo m_DilutionButtonInfos;

        /// <summary>
        /// Dispatches on the clicked caption compared against ViewConstants. Captions must
        /// therefore match those constants. The pause/resume button reaches different branches
        /// depending on which caption UpdatePauseButton last set.
        /// </summary>
        void OnRightButton_Click(object sender, string caption)
        {

            if (caption == objViewConstants.ViewSamples)
            {
                WindowViewSampleTable dlg = new WindowViewSampleTable();
                dlg.Owner = Application.Current.MainWindow;
                dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dlg.Sequence = TALRARIO.Model.Sequence.ActiveSequence.Sequence;
                dlg.ShowDialog();
            }
            else if (caption == objViewConstants.ViewCalibration)
            {
                WindowViewCalibration dlgViewCalibration = new WindowViewCalibration();
                dlgViewCalibration.Owner = Application.Current.MainWindow;
                dlgViewCalibration.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                // The calibration shown is the one for the channel currently on screen, taken from
                // m_currentPage.
                dlgViewCalibration.controlChannelCalibration.Method = OnlineActiveConfig.DetectorSettings[m_currentPage];
                dlgViewCalibration.controlChannelCalibration.ChannelCalibrationAna = OnlineCalibrationHandler.Instance.ActiveCalibration.GetCalibAnaSortedSTD(m_currentPage, true);
                dlgViewCalibration.controlChannelCalibration.UpdateValue();
                dlgViewCalibration.ShowDialog();                
            }
            else if (caption == objViewConstants.Start)
            {
                OnStart();
            }
            else if (caption == objViewConstants.Run)
            {
                // A manual run gets the same preparation as an auto run: flags are reset before
                // the run and per-channel first-peak tracking is rebuilt after it starts.
                IntializeBeforeRun();
                OnRun();
                IntializeAfterRun();
            }
            else if (caption.Equals(objViewConstants.Stop))
            {
                OnStopSequence();
            }
            else if(caption == objViewConstants.PauseSequence)
            {
                // The button is disabled and animated until the Pause state arrives through the
                // state-change handler, which switches it to Resume.
                m_RightButtonInfos[4].BlockButtonControl.IsEnabled = false;
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_PAUSE_MESSAGE"));
                pauseResumeButtonAnimation.Begin(pauseResumeButtonControl, true);
                pauseResumeButtonControl.BorderThickness = new Thickness(1);
                OnPause();
            }
            else if(caption == objViewConstants.ResumeSequence)
            {
                // A second Resume click, while the first is still pending, asks the controller to
                // stop waiting for resume.
                if (resumeClicked)
                {
                    ACA3700StateMachineController.StopWaitResume();
                }
                else
                {
                    // If every sample has already been processed there is nothing to resume, so
                    // the click only informs the user and changes nothing.
                    if (SequenceHandler.IsAllSamplesProcessed())
                    {
                        GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_NO_SMPLE_TO_RESUME"));
                        return;
                    }
                       
                    GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_RESUME_MESSAGE"));
                    pauseResumeButtonAnimation.Begin(pauseResumeButtonControl, true);
                    pauseResumeButtonControl.BorderThickness = new Thickness(1);
                    m_RightButtonInfos[4].BlockButtonControl.IsEnabled = false;
                    OnResume();
                    resumeClicked = true;
                }
            }
            //Dilution
            else if (caption == objViewConstants.ViewDilution)
            {
                DilutorController.Instance.ShowDilutionStatusDialog(true);
            }

        }

        /// <summary>
        /// Caption and image pairs swapped into right-button slot 4 by UpdatePauseButton.
        /// </summary>
        private ButtonInfo pauseButton = new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_Pause"), LocalizedStrings.GetLocalizedString("IDS_Pause"), @"\PauseResume_Pause.PNG");
        private ButtonInfo resumeButton = new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_RESUME"), LocalizedStrings.GetLocalizedString("IDS_RESUME"), @"\PauseResume_Resume.PNG");
        /// <summary>
        /// Changes only the caption and image of the existing button. Because clicks are dispatched
        /// by caption, this also switches which branch of OnRightButton_Click the next click takes.
        /// </summary>
        private void UpdatePauseButton(ButtonInfo buttonInfo)
        {
            m_RightButtonInfos[4].BlockButtonControl.Caption = buttonInfo.Caption;
            m_RightButtonInfos[4].BlockButtonControl.ImagePath = SyviRix.GenConfigFile.GetBitmapsPath() + buttonInfo.ImagePath;
        }

        /// <summary>
        /// In Online mode: Idle enables Start only; Ready and Paused enable Run and Stop;
        /// Terminating enables nothing; any other status enables Stop only. Outside Online mode all
        /// four stay disabled.
        /// </summary>
        private void UpdateControlButtonsState()
        {
            bool startEnabled = false;
            bool runEnabled = false;
            bool pauseEnabled = false;
            bool enabled = false;
            if (SyviRix.PCSettingsConfig.ApplicationMode.Online == App.AppMode)
            {
                switch (ACA3700StateMachineController.Status)
                {
                    case ACA3700StateMachine.SMStatus.Terminating:
                        break;
                    case ACA3700StateMachine.SMStatus.Idle:
                        startEnabled = true;                        
                        break;
                    case ACA3700StateMachine.SMStatus.Ready:
                    case ACA3700StateMachine.SMStatus.Paused:
                        runEnabled = true;
                        pauseEnabled = true;                        
                        break;
                    default:
                        pauseEnabled = true;
                        break;
                }
            }
            m_RightButtonInfos[2].BlockButtonControl.IsEnabled = startEnabled;
            m_RightButtonInfos[3].BlockButtonControl.IsEnabled = runEnabled;
            // Slot 4 (Pause/Resume) is always disabled here. It is enabled later by the first-peak
            // logic in SignalDataAnalyzer_OnNewPeak or by the Pause and StartSmpl state handling.
            m_RightButtonInfos[4].BlockButtonControl.IsEnabled = enabled;
            m_RightButtonInfos[5].BlockButtonControl.IsEnabled = pauseEnabled;
        }

        #endregion

        #region State Machine        
        //Events
        private SignalDataAnalyzer._OnNewPeak OnNewPeak = null;
        /// <summary>
        /// The first-peak bookkeeping runs before the thread check, so for a marshalled call it
        /// runs on the calling thread first. When the re-invoked call reaches it again, isFirstRun
        /// is already false, so the pause button enable is queued only once.
        /// </summary>
        private void SignalDataAnalyzer_OnNewPeak(object sender, int channelIndex, PeakInfo peakInfo)
        {
            isFirstPeakDetectedForChannels[channelIndex] = true;
            // Example: the tracked channels are 0 and 2. A peak on 0 leaves 2 false; a later peak
            // on 2 makes All true. If the dictionary starts empty, the first peak on any channel
            // adds its own entry and All is immediately true.
            isFirstPeakDetected = isFirstPeakDetectedForChannels.All(a => a.Value);
            if (isFirstRun & isFirstPeakDetected)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UpdatePauseButton(pauseButton);
                    m_RightButtonInfos[4].BlockButtonControl.IsEnabled = true;
                }));
                ACA3700StateMachineController.IsFirstPeakDetected = true;
                isFirstRun = false;
            }

            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnNewPeak, new object[] { this, channelIndex, peakInfo });
                return;
            }

            // Peaks for channel indices beyond the six graphs are ignored.
            if (channelIndex >= m_channelGraphs.Length)
                return;

            ControlChannelGraph nextGraph = m_channelGraphs[channelIndex];
            if (m_channelPeaks[channelIndex] != null)
                m_channelPeaks[channelIndex].Add(peakInfo);            

            // The sample name comes from the graph's PeakList row at the peak's index. It stays
            // empty when the graph has no row that far yet.
            string sampleName = "";
            int replicateRow = peakInfo.PeakIndex;
            if (nextGraph.PeakList.Count > replicateRow)
            {
                sampleName = nextGraph.PeakList[replicateRow].SeqRow.SampleName;
            }

            nextGraph.DisplayPeak(peakInfo, sampleName, channelIndex);

            nextGraph.UpdateTable();
        }

        private SignalDataAnalyzer._OnDataModified OnSignalDataModified = null;
        /// <summary>
        /// Replaces a channel's entire buffered series with the analyzer's modified data under the
        /// lock, then redraws that one graph, including its stored peaks.
        /// </summary>
        private void SignalDataAnalyzer_OnDataModified(object sender, int channelIndex, List<double> xValues, List<double> yValues)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnSignalDataModified, new object[] { this, channelIndex, xValues, yValues });
                return;
            }
            lock (m_dataLock)
            {
                if (channelIndex >= m_onlineData.Length)
                    return;
                ChannelData channelData = m_onlineData[channelIndex];                
                channelData.YValues.Clear();
                channelData.XValues.Clear();
                channelData.XValues.AddRange(xValues);       
                channelData.YValues.AddRange(yValues);

                RefreshView(channelIndex, false);
            }
        }

        private SignalDataAnalyzer._OnNewSignalData OnNewSignalData = null;
        /// <summary>
        /// Points arriving while the state machine is Idle are dropped before any thread switch, so
        /// nothing is plotted outside a run.
        /// </summary>
        private void OnlineSignalDataCollector_OnNewSignalData(object sender, int channelIndex, int dataIndex, double signalValue)
        {
            if (ACA3700StateMachine.SMStatus.Idle == ACA3700StateMachineController.Status)
                return;
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnNewSignalData, new object[] { this, channelIndex, dataIndex, signalValue });
                return;
            }

            AddNewSignalToGraph(channelIndex, dataIndex, signalValue);
        }

        /// <summary>
        /// Appends one point to the channel buffer and plots it. The X value is the count of points
        /// already stored, so points 0, 1, 2 and so on get X values 0, 1, 2 regardless of time.
        /// </summary>
        private void AddNewSignalToGraph(int channelIndex, int dataIndex, double signalValue)
        {
            double newXValue = 0;
            lock (m_dataLock)
            {
                ChannelData channelData = m_onlineData[channelIndex];
                // A dataIndex already covered by the buffer is skipped as a duplicate. For
                // example, with 3 points stored, dataIndex 2 is ignored and dataIndex 3 is
                // appended at X = 3.
                if (channelData.YValues.Count > dataIndex)
                    return;

                newXValue = channelData.XValues.Count;
                channelData.YValues.Add(signalValue);
                channelData.XValues.Add(newXValue);

                if (channelIndex >= 0 && channelIndex < m_channelGraphs.Length)
                {
                    ControlChannelGraph nextGraph = m_channelGraphs[channelIndex];
                    if (nextGraph != null)
                    {
                        // The graph is drawn only when its ChannelIndex matches the buffer's
                        // channel, so a point never lands on another channel's graph.
                        if (nextGraph.ChannelIndex == channelIndex)
                        {
                            nextGraph.AddPoint(newXValue, signalValue);
                            UpdateRange(nextGraph, false);
                        }
                    }
                }
            }
        }

        private _OnStartRep OnStartRep = null;
        /// <summary>
        /// Each new replicate is announced to all graphs with that channel's current peak
        /// measurement mode. A null row means the sequence has no more rows, and the run is
        /// stopped.
        /// </summary>
        private void SequenceHandler_OnStartRep(object sender, SequenceRow seqRow, int currRep)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnStartRep, new object[] { this, seqRow, currRep });
                return;
            }
            if (seqRow != null)
            {

                for (int i = 0; i < m_channelGraphs.Length; i++)
                {
                    m_channelGraphs[i].SetReplicateInfo(seqRow, currRep, MeasurePeakBy(i));
                }
            }
            else
            {
                StopSequenceRun();
            }

        }

        private _OnPeakInfoAssignedForReplicate OnPeakInfoAssignedForReplicate = null;
        /// <summary>
        /// Only the graph for the reported channel is updated. It receives the peak, the replicate
        /// and sample-channel results looked up from OnlineResultsHandler, and a concentration of
        /// 0.
        /// </summary>
        private void ResultsHandler_OnPeakInfoAssignedForReplicate(object sender, int sampleIndex, int channelIndex, int replicateIndex, ref PeakInfo peakInfo)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnPeakInfoAssignedForReplicate, new object[] { this, sampleIndex, channelIndex, replicateIndex, peakInfo });
                return;
            }
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                if (i == channelIndex)
                {
                    double concentration = 0;
                    ReplicateResult replicateResult = OnlineResultsHandler.Instance.GetReplicateResult(sampleIndex, channelIndex, replicateIndex);
                    SampleChannelResult sampleResult = OnlineResultsHandler.Instance.GetSampleChannelResult(sampleIndex, channelIndex);
                    m_channelGraphs[i].SetPeakInfoForReplicate(sampleIndex, channelIndex, replicateIndex, peakInfo, sampleResult, replicateResult, concentration);
                }
            }
        }

        #endregion

        #region View Update        
        private void UpdateDisplayMode(bool reCreateGraphControls)
        {
            // Index -1 refreshes every channel.
            RefreshView(-1, reCreateGraphControls);
        }
        /// <summary>
        /// Optionally re-creates graph controls, then reloads data into the graph for one channel,
        /// or all graphs when channelIndex is -1.
        /// </summary>
        private void RefreshView(int channelIndex, bool reCreateGraphControls)
        {
            ChannelData[] dataList = null;
            int channelCount = 0;

            GetDataInfo(out dataList, out channelCount);
            if (reCreateGraphControls)
                CreateGraphControls(channelCount);
            RefreshDataInGraphControls(channelIndex, dataList);
        }

        /// <summary>
        /// Always returns the online buffers, so channelCount is six.
        /// </summary>
        private void GetDataInfo(out ChannelData[] dataList, out int channelCount)
        {
            dataList = null;
            channelCount = 0;

            dataList = m_onlineData;
            channelCount = m_onlineData.Length;
        }

        private void CreateGraphControls(int channelCount)
        {
            for (int i = 0; i < channelCount; i++)
            {
                ControlChannelGraph control = new ControlChannelGraph();
                control.ChannelIndex = i;
                control.UpdateLayout();
            }
        }

        /// <summary>
        /// Refreshes data in existing graph control for a given specific chanelIndex
        /// Or all graph controls, if chanelIndex=-1
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="dataList"></param>
        private void RefreshDataInGraphControls(int channelIndex, ChannelData[] dataList)
        {
            if (dataList == null)
                return;

            int controlIndex = 0;
            for (int i = 0; i < dataList.Length; i++)
            {
                ChannelData channelData = dataList[i];
                if (channelIndex < 0 || controlIndex == channelIndex)
                {
                    ControlChannelGraph nextGraph = m_channelGraphs[controlIndex];
                    nextGraph.Clear();
                    nextGraph.AddChannel(channelData, 0);

                    //show peaks again in chart control                    
                    if (controlIndex < m_channelPeaks.Length)
                    {
                        if (m_channelPeaks[controlIndex] != null)
                        {
                            int iManualRB = 0;
                            foreach (PeakInfo peakInfo in m_channelPeaks[controlIndex])
                            {
                                while(iManualRB< nextGraph.PeakList.Count && nextGraph.PeakList[iManualRB].IsManualRB)
                                {
                                    iManualRB++;
                                }
                                ControlChannelGraph.GridRowData gridRowData = nextGraph.PeakList[iManualRB];
                                nextGraph.DisplayPeak(peakInfo, gridRowData.SeqRow.SampleName, channelIndex);
                                iManualRB++;
                            }
                        }
                    }

                    UpdateRange(nextGraph, false);
                }
                controlIndex++;
            }
        }

        #endregion

        #region Range        

        /// <summary>
        /// Re-ranges all six graphs.
        /// </summary>
        void UpdateRange(bool forced)
        {            
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                ControlChannelGraph nextGraph = m_channelGraphs[i];
                UpdateRange(nextGraph, forced);
            }
        }

        /// <summary>
        /// With AutoScale on, the graph simply zooms to fit. Otherwise axes are reset only when
        /// forced or at fixed point counts: 1, 61, 181, 601 and every count of the form 600k+1. At
        /// 1 the X span becomes 0 to 60, at 61 it becomes 0 to 180, at 181 it becomes 0 to 600, at
        /// 601 it becomes 0 to 1200, and at 1201 it becomes 0 to 1800. Y spans the buffered min to
        /// max whenever there is data.
        /// </summary>
        void UpdateRange(ControlChannelGraph nextGraph, bool forced)
        {
            int channelIndex = nextGraph.ChannelIndex;
            #region auto range

            if (AutoScale)
            {
                nextGraph.ZoomToFit();
            }
            else
            {
                if (forced || m_onlineData[channelIndex].XValues.Count == 1 || m_onlineData[channelIndex].XValues.Count == 61 || m_onlineData[channelIndex].XValues.Count == 181 || m_onlineData[channelIndex].XValues.Count == 601 || m_onlineData[channelIndex].XValues.Count % 600 == 1)
                {
                    GetXAxisMaxValue(m_onlineData[channelIndex].XValues.Count);
                    nextGraph.SetXAxisSpan(0, doubleScalingMaxValue);
                    if (m_onlineData[channelIndex].YValues != null && m_onlineData[channelIndex].YValues.Count > 0)
                    {
                        double min = m_onlineData[channelIndex].YValues.Min();
                        double max = m_onlineData[channelIndex].YValues.Max();
                        nextGraph.SetYAxisSpan(min, max);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Picks the X-axis end from the point count using integer division. Counts up to 60 give
        /// 60; 61 to 180 give 180; 181 to 600 give 600. Above 600 the count is rounded up past the
        /// next multiple of 600: 601 gives (1+1)*600 = 1200, and 1300 gives (1+2)*600 = 1800.
        /// </summary>
        private void GetXAxisMaxValue(int intXAxisCount)
        {
            if (intXAxisCount > (int)XAxisScalingValues.FourthAdj)
                doubleScalingMaxValue = (1 + (intXAxisCount / (int)XAxisScalingValues.FourthAdj)) * (int)XAxisScalingValues.FourthAdj;
            else if (intXAxisCount > (int)XAxisScalingValues.ThirdAdj)
                doubleScalingMaxValue = (int)XAxisScalingValues.FourthAdj;
            else if (intXAxisCount > (int)XAxisScalingValues.SecondAdj)
                doubleScalingMaxValue = (int)XAxisScalingValues.ThirdAdj;
            else
                doubleScalingMaxValue = (int)XAxisScalingValues.SecondAdj;
        }
        private enum XAxisScalingValues
        {
            FirstAdj = 0,
            SecondAdj = 60,
            ThirdAdj = 180,
            FourthAdj = 600
        }
        #endregion

        #region State Machine

        /// <summary>
        /// Asks the controller to run and shows its reason on failure. The result tables are
        /// cleared in either case.
        /// </summary>
        private void OnRun()
        {
            FileDbHandler.DebugLog.Add("Run Sample:: Run clicked");
            string strReason = "";
            if (!ACA3700StateMachineController.Run(ref strReason))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_START_RUN") + strReason);
            }
            ClearResultsTables();
        }

        void ClearResultsTables()
        {
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                m_channelGraphs[i].ClearSampleResults();
            }
        }

        /// <summary>
        /// Zoom to fit after the successful sequence run
        /// </summary>
        void ZoomToFitAfterRunSucess()
        {
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                m_channelGraphs[i].ZoomToFit();
            }
        }

        /// <summary>
        /// Locks the file and operator fields and pushes their values into OnlineActiveResult
        /// before starting, so the start uses them. On success the stored peaks from the previous
        /// run are discarded. On failure the fields are unlocked again, and an error is shown only
        /// if the controller gave a reason.
        /// </summary>
        private void OnStart()
        {
            this.tbFilePath.IsReadOnly = true;
            this.tbOperatorID.IsReadOnly = true;
            FileDbHandler.DebugLog.Add("Run Sample:: Start clicked");
            string strReason = "";

            string resultFile = tbFilePath.Text;
            OnlineActiveResult.Instance.ResultFileName = resultFile;
            OnlineActiveResult.Instance.OperatorID = tbOperatorID.Text;

            if (ACA3700StateMachineController.Start(ref strReason))
            {
                for (int i = 0; i < m_channelPeaks.Length; i++)
                    m_channelPeaks[i].Clear();
            }
            else
            {
                if (strReason != "")
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_RUN_INI") + strReason);
                this.tbFilePath.IsReadOnly = false;
                this.tbOperatorID.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Resets the pause/resume button first, even if the stop is then cancelled. A running
        /// dilution needs confirmation to abort. A finished sequence at Idle just reports that it
        /// has stopped; otherwise the user must confirm. Then the dilutor, the over-range handler
        /// and the state machine are stopped, in that order.
        /// </summary>
        private void OnStopSequence()
        {    
            //reset pause button
            pauseResumeButtonAnimation.Stop(pauseResumeButtonControl);
            pauseResumeButtonControl.BorderThickness = new Thickness(0, 0.1, 0.2, 0.2);
            UpdatePauseButton(pauseButton);

            FileDbHandler.DebugLog.Add("Run Sample:: Stop clicked");
            if(DilutorController.Instance.IsDilutionRunning)
            {
                if(MessageBoxResult.No== GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("IDS_CONFIRM_ABORT_DILUTION")))
                {
                    return;
                }                
            }
            if (OnlineResultsHandler.Instance.IsSequenceComplete() && ACA3700StateMachine.SMStatus.Idle== ACA3700StateMachineController.Status)
            {
                //complete
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SEQ_STOPPED"));
            }
            else if (MessageBoxResult.No == GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_SURE_STOP_SEQ")))
            {
                return;
            }
            DilutorController.Instance.StopRun();
            OverRangeSequenceHandler.Instance.OnStopSequence();
            StopSequenceRun();
        }

        private void OnPause()
        {
            // The dilutor is paused before the state machine; OnResume resumes them in the same
            // order.
            m_RightButtonInfos[4].BlockButtonControl.IsEnabled = false;
            ACA3700StateMachineController.IsPauseClicked = true;
            DilutorController.Instance.Pause();
            ACA3700StateMachineController.Pause();
        }

        /// <summary>
        /// Clears the pause flag after both resumes, then re-enables the pause/resume button from a
        /// background task about ten seconds later, dispatched back to the UI thread.
        /// </summary>
        private void OnResume()
        {
            DilutorController.Instance.Resume();
            ACA3700StateMachineController.Resume();
            ACA3700StateMachineController.IsPauseClicked = false;

            Task waitTask = Task.Factory.StartNew(() =>
            {
                for(int i=0; i<10;i++)
                    Thread.Sleep(1000);

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    //Resume
                    this.pauseResumeButtonControl.IsEnabled = true;
                }));
              
            });
        }

        /// <summary>
        /// Requests a manual stop. The file and operator fields are unlocked only if the controller
        /// is then Terminating or Idle. In any other status they stay locked until the Idle status
        /// callback unlocks them.
        /// </summary>
        private void StopSequenceRun()
        {
            string strReason = "";
            if (!ACA3700StateMachineController.Stop(ACA3700StateMachineController.StopType.Manual, ref strReason))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_STOP_RUN") + strReason);
            }

            ACA3700StateMachine.SMStatus status = ACA3700StateMachineController.Status;
            if (status == ACA3700StateMachine.SMStatus.Terminating || status == ACA3700StateMachine.SMStatus.Idle)
            {
                this.tbFilePath.IsReadOnly = false;
                this.tbOperatorID.IsReadOnly = false;
            }            
        }
        #endregion

        private void userControlModeOnline_OnAutoScaleChecked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Lets the user choose the result base folder. An empty saved path first defaults to the
        /// Results folder under the instrument database path. A non-blank OK choice becomes
        /// m_resultPath and is saved.
        /// </summary>
        private void btnBrowseResultPath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbDialog.ShowNewFolderButton = true;

                if (string.IsNullOrEmpty(OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath))
                {
                    OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath = SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Results";
                }

                fbDialog.Description = string.Format("{0}\t{1}\n\n{2}",
                                                        LocalizedStrings.GetLocalizedString("IDS_Result_Path"),
                                                        OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath,
                                                        LocalizedStrings.GetLocalizedString("IDS_Result_Path_Tooltip"));
                fbDialog.SelectedPath = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;

                if (fbDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                if (!string.IsNullOrWhiteSpace(fbDialog.SelectedPath))
                {
                    m_resultPath = fbDialog.SelectedPath;

                    OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath = m_resultPath;
                    OfflineActiveConfig.SaveLastResultDirectoryInfo();
                }
            }
        }

        /// <summary>
        /// Opens the create-result popup with an empty name box and lists the names of results
        /// found in m_resultPath, so one can be picked or a new name typed.
        /// </summary>
        private void btnBrowseResultFile_Click(object sender, RoutedEventArgs e)
        {
            popUpCreateRST.IsOpen = true;
            tbNewRSTFile.Text = "";
            tbNewRSTFile.Focus();
            this.lbResultFileeNames.Items.Clear();
            string[] resultFileNames = null;
            string statusReason = "";
            PageViewResults.GetResultNames(m_resultPath, out resultFileNames, ref statusReason);
            this.tbResultPath.Text =  OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;
            if (resultFileNames != null)
            {
                foreach (string fileName in resultFileNames)
                {
                   
                    string name = GenUtil.GetFileName(fileName);
                   
                    this.lbResultFileeNames.Items.Add(name);
                }
            }

        }

        /// <summary>
        /// Lists stored sequence names in the open-sequence popup and then opens it.
        /// </summary>
        private void btnBrowseSequence_Click(object sender, RoutedEventArgs e)
        {
            this.tbSequenceNames.Items.Clear();
            string[] sequenceNames = null;
            string statusReason = "";
            TALRARIO.Model.Sequence.Sequence.GetSequenceNames(out sequenceNames, ref statusReason);

            if (sequenceNames != null)
            {
                foreach (string fileName in sequenceNames)
                {
                    string name = GenUtil.GetFileName(fileName);
                    this.tbSequenceNames.Items.Add(name);
                }
                // Count minus Count is zero, so the first listed sequence is preselected.
                this.tbSequenceNames.SelectedIndex = this.tbSequenceNames.Items.Count - this.tbSequenceNames.Items.Count;

            }
            this.popUpOpenSequence.IsOpen = true;
            this.tbSequenceNames.Focus();
        }

        private void tbSequenceNames_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.tbSequenceNames.SelectedIndex < 0)
                return;
            OpenSequence();
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenSequence();
        }

        /// <summary>
        /// Requires a selection. The name "ActiveSequence" reuses the current active sequence
        /// without loading; any other name is loaded from storage. The popup closes before
        /// activation, so an activation error is shown with the popup already shut. On success the
        /// name display and result tables are refreshed.
        /// </summary>
        void OpenSequence()
        {
            if (this.tbSequenceNames.SelectedIndex < 0)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SEQ_NAME"));
                return;
            }
            string name = this.tbSequenceNames.Items[tbSequenceNames.SelectedIndex].ToString();

            TALRARIO.Model.Sequence.Sequence seqActive;
            string statusReason = "";
            if (name == "ActiveSequence")
            {
                seqActive = TALRARIO.Model.Sequence.ActiveSequence.Sequence;
            }
            else
            {
                if (!TALRARIO.Model.Sequence.Sequence.LoadSequence(name, out seqActive, ref statusReason))
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_SELECTED_SEQ") + statusReason);
                    return;
                }

            }
            
            this.popUpOpenSequence.IsOpen = false;
            if (!TALRARIO.Model.Sequence.ActiveSequence.SetSequenceAsActive(seqActive, ref statusReason, false))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_LOAD_SEQ") + statusReason);
                return;
            }
            DisplaySequenceName();
            ClearResultsTables();

        }

        /// <summary>
        /// Enter creates the result file from the typed name and Escape closes the popup.
        /// </summary>
        private void popUpCreateRST_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    OnCreateNewResultFile();
                    break;
                case Key.Escape:
                    this.popUpCreateRST.IsOpen = false;
                    break;
            }
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            OnCreateNewResultFile();
        }

        /// <summary>
        /// Rejects an empty name and names with characters not allowed in file names. It makes sure
        /// the Results and RstBackup folders exist under the instrument database path, then hands
        /// the name to the field and to OnlineResultsHandler and closes the popup.
        /// </summary>
        void OnCreateNewResultFile()
        {
            if (tbNewRSTFile.Text == "")
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_VALID_RESULT_FILE"));
                return;
            }

            if (tbNewRSTFile.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_INVALID_CHAR"));
                return;
            }
            if (!Directory.Exists(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Results"))
            {
                Directory.CreateDirectory(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Results");                

            }

            if (!Directory.Exists(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\RstBackup"))
            {
                Directory.CreateDirectory(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\RstBackup");

            }

            string resultFile = tbNewRSTFile.Text;
            this.tbFilePath.Text = resultFile;
            OnlineResultsHandler.Instance.ResultFileName = resultFile;
            this.popUpCreateRST.IsOpen = false;
        }

        private void popUpOpenSequence_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    OpenSequence();
                    break;
                case Key.Escape:
                    this.popUpOpenSequence.IsOpen = false;
                    break;
            }
        }

        /// <summary>
        /// Picking an existing result copies its name into the new-name box; clearing the selection
        /// empties the box.
        /// </summary>
        private void lbResultFileeNames_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 0)
                this.tbNewRSTFile.Text = e.AddedItems[0].ToString();
            else
                this.tbNewRSTFile.Text = string.Empty;
        }

        private void popUpCreateRST_Opened(object sender, EventArgs e)
        {
           
        }

        private void tbFilePath_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        /// <summary>
        /// The name is checked with ".rst" appended, the form it takes as a file, and invalid
        /// characters produce an error message.
        /// </summary>
        private void tbFilePath_LostFocus(object sender, RoutedEventArgs e)
        {
            if ((tbFilePath.Text + ".rst").IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_INVALID_CHAR"));
                e.Handled = true;
            }
        }

        private void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
        /// <summary>
        /// Per-run resets shared by manual and auto runs. The first-peak and pause flags go back to
        /// their start values both here and in the controller.
        /// </summary>
        private void IntializeBeforeRun()
        {
            resumeClicked = false;
            isFirstRun = true;
            isFirstPeakDetected = false;
            ACA3700StateMachineController.IsFirstPeakDetected = false;
            ACA3700StateMachineController.IsPauseClicked = false;
        }

        /// <summary>
        /// Rebuilds first-peak tracking from the channels the analyzer reports as active. For
        /// example, active channels 0 and 2 give {0: false, 2: false}, and the pause button unlocks
        /// once both have reported a peak.
        /// </summary>
        private void IntializeAfterRun()
        {
            //Set peak detection status to false to get update when first peaks are detected in all channels
            isFirstPeakDetectedForChannels = new Dictionary<int ,bool >();
            if (SignalDataAnalyzer.ActiveChannelIndex != null)
            {
                foreach (int index in SignalDataAnalyzer.ActiveChannelIndex)
                {
                    isFirstPeakDetectedForChannels[index] = false;
                }
            }
        }
    }
}
