/*
 * Shows a results (RST) file as six channel graph tabs and a summary tab, switched by a side
 * column of block buttons because the tab headers are hidden. Opening a file, saving it, applying
 * sequence edits and recalculating peaks each run on a worker thread; each calls back into small
 * methods that re-invoke themselves on the UI thread through the Dispatcher when IsInvokeRequired
 * reports true. The shared IsBusy flag keeps calculation, sequence handling and Save As from
 * starting while another of them runs. DisplayRSTData builds m_rstDataDirtyCheck from the loaded
 * m_rstData. The two flag methods then compare that snapshot with the current data to decide
 * whether peaks need recalculating and whether printing or exporting must be refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using TALRARIO.Controller;
using TALRARIO.Controller.Results;
using TALRARIO.Model;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using TALRARIO.View.Controls.ViewResults;
using TALRARIO.View.Controls.ViewResults.Summary;

using CommonUtils;
using NorleZa;
using NorleZa.PageControls;

using Microsoft.Win32;
using CydaLor;
using PeakIntegrater;
using FileDbHandler;
using SyviRix;
using RSTReader;

using NorleZa.ButtonControls;



namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for PageViewResults.xaml
    /// </summary>
    public partial class PageViewResults : PageBase
    {
        /// <summary>
        /// Name of the user preference entry for the channel table layout. Initialize reads it into
        /// m_resultFields, and PageViewResults_OnUserPreferenceChanged writes it back whenever any
        /// channel graph reports a change.
        /// </summary>
        const string m_userPreferenceFileName = "ViewResultsChannelTable";
        /// <summary>
        /// Column list loaded once in Initialize and handed to all six channel graphs through
        /// ResultFields. It is the list saved back under m_userPreferenceFileName after a
        /// preference change.
        /// </summary>
        List<UserPreference.ResultField> m_resultFields;

        /// <summary>
        /// Holds one graph per channel, indexed by zero-based channel number. Initialize adds graph
        /// i as tab item i of tabCtrlViewResults, so tab 0 to 5 are channels and the summary lands
        /// at tab 6.
        /// </summary>
        ControlChannelGraph[] m_channelGraphs;
        /// <summary>
        /// Holds eleven entries built once by AddButtons. Indexes 0 to 6 match tab indexes, so
        /// SetActivePage can press button i for tab i. Indexes 7 to 10 are Print, Export, Save As
        /// and Open.
        /// </summary>
        ButtonInfo[] m_ButtonInfos;
        /// <summary>
        /// Holds the channel or summary button that OnButton_Click last marked pressed, so it can
        /// be released when the selected tab moves to another button.
        /// </summary>
        BlockButton m_currTabButton = null;

        /// <summary>
        /// The open and save folders are static, so the last folders used outlive any one instance
        /// of the page. The constructor seeds them from the saved directory info, and they are
        /// updated after each successful file dialog.
        /// </summary>
        static string m_strOpenResultPath;
        public static string OpenResultPath { get { return m_strOpenResultPath; } set { m_strOpenResultPath = value; } }
        static string m_strSaveResultPath;
        public static string SaveResultPath { get { return m_strSaveResultPath; } set { m_strSaveResultPath = value; } }
        /// <summary>
        /// Makes the Loaded handler select the first tab and subscribe to calibration changes only
        /// once, even when the page is loaded again after being unloaded.
        /// </summary>
        bool m_bIsViewResultFirstTimeLoaded = true;



        /// <summary>
        /// Records the tab index selected when the page was last unloaded; it is written by
        /// ConfigDialog_Unloaded.
        /// </summary>
        static int strDefaultSelection = 0;

        public PageViewResults()
        {
            // The XAML elements must exist before Initialize runs, because Initialize styles the
            // panels, fills tabCtrlViewResults and creates m_summaryView, which the later
            // subscription reaches into.
            InitializeComponent();
            Initialize();

            // OnButton_Click compares button captions against the strings held here, so button
            // clicks are only matched once this object has been created.
            objViewConstants = new ViewConstants();

            SetLocalizedStrings();

            // A saved open folder that no longer exists is replaced by the base result folder. The
            // save folder gets the same check later, inside SaveDataAs, just before its dialog
            // opens.
            OpenResultPath = OfflineActiveConfig.LastResultDirectoryInfo.OpenResultPath;
            SaveResultPath = OfflineActiveConfig.LastResultDirectoryInfo.SaveResultPath;
            if (!System.IO.Directory.Exists(OpenResultPath))
                OpenResultPath = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;

            Loaded += new RoutedEventHandler(ConfigDialog_Loaded);
            Unloaded += new RoutedEventHandler(ConfigDialog_Unloaded);

            // Subscribes to the singleton sequence, so edits made in the sequence table (sample
            // type, name and other row properties) reach Sequence_OnSequenceChanged.
            OfflineResultsHandler.Instance.Sequence.OnSequenceChanged += new Model.Sequence._OnSequenceChanged(Sequence_OnSequenceChanged);
            OfflineResultsHandler.Instance.Sequence.CanChangeSequenceRow += new Model.Sequence._CanChangeSequenceRow(Sequence_CanChangeSequenceRow);
            ((ControlMethods)((TabItem)m_summaryView.tabCtrlSummary.Items[1]).Content).OnMeasurePeakByChange += new Controls.ViewResults.Summary._OnMeasurePeakByChange(ctrl_OnMeasurePeakByChange);
            // Created once here and reused: SaveDataAs builds a new Thread from this same start
            // delegate for every save.
            m_tsSaveDataAs = new ParameterizedThreadStart(SaveDataAsProc);

        }

        /// <summary>
        /// Fills the result file label, the calculate button and the operator label from the
        /// localized string table. The block button captions are localized separately in
        /// AddButtons.
        /// </summary>
        void SetLocalizedStrings()
        {
            lblResultFile.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_RST_Result_File");
            btnCalculatePeaks.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Calculate_Peaks");
            lblOperatorID.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_RST_Operator_ID");
        }

        /// <summary>
        /// Raised by the methods tab of the summary view when the peak measure of a channel
        /// changes. The new measure is passed to that channel's graph only. GetControlChannelGraph
        /// returns null for an index outside 0 to 5, and the change is then dropped.
        /// </summary>
        void ctrl_OnMeasurePeakByChange(object sender, int channelIndex, MeasurePeakBy PeakMeasure)
        {
            ControlChannelGraph ChannelGraph = GetControlChannelGraph(channelIndex);
            
            if (ChannelGraph != null)
                ChannelGraph.MeasurePeakBy = PeakMeasure;
        }

        /// <summary>
        /// Returns true for every row, property and value, so this page never vetoes a sequence
        /// edit.
        /// </summary>
        bool Sequence_CanChangeSequenceRow(object sender, int rowIndex, string propertyName, object oldValue, object newValue)
        {

            GenUtil.IsInvokeRequired();

            return true;
        }

        /// <summary>
        /// Only SampleType and SampleName edits are checked against the MS/MSD triplet rules, and
        /// not while LoadingRSTFile is set. When the check fails, the error is shown and
        /// HandleSequenceChanged is not reached, so results are not updated. Every other property
        /// goes straight to HandleSequenceChanged.
        /// </summary>
        void Sequence_OnSequenceChanged(object sender, string propertyName)
        {
            if ((propertyName == "SampleType") || (propertyName == "SampleName"))
            {
                if (OfflineResultsHandler.Instance.LoadingRSTFile == false)
                {
                    string errMsg = string.Empty;
                    if (ValidateSequence(OfflineResultsHandler.Instance.Sequence, out errMsg) == false)
                    {
                        GenUtil.ShowErrorMessage(errMsg);
                        return;
                    }
                }
            }

            HandleSequenceChanged(propertyName);
        }

        /// <summary>
        /// Checks that the row at startSequenceIndex opens a complete triplet. MS must be followed
        /// by MSD and then SampleDuplicate; MS1 by MSD1 and Sample1Duplicate; the 2 and 3 variants
        /// follow the same pattern. Both messages are formatted with the one-based row number. For
        /// example, a start index of 4 is reported as row 5.
        /// </summary>
        bool IsMsMsdSequencePresent(Sequence sequence, SampleType sampleType, int startSequenceIndex, out string errorMsg)
        {
            string errorFirstRow = string.Format(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_FIRST_ROW_INVALID"), startSequenceIndex + 1);
            string errorIncomplete = string.Format(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_INCOMPLETE"), startSequenceIndex + 1);
            errorMsg = string.Empty;

            // A triplet may only start with one of the four opening types. When an MSD or
            // duplicate row is met before its opening row, the first-row error is returned.
            if (sampleType != SampleType.MS
                && sampleType != SampleType.MS1
                && sampleType != SampleType.MS2
                && sampleType != SampleType.MS3)
            {
                errorMsg = errorFirstRow;
                return false;
            }

            // Two rows must follow the start row. With 10 rows, start index 8 fails because 8 + 2
            // = 10 is past the last index, 9, so the incomplete error is given.
            if ((startSequenceIndex + 2) >= sequence.Rows.Count)
            {
                errorMsg = errorIncomplete;
                return false;
            }

            switch (sampleType)
            {
                case SampleType.MS:
                    if ((sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.MSD) &&
                        (sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.SampleDuplicate))
                        return true;
                    errorMsg = errorIncomplete;
                    return false;
                case SampleType.MS1:
                    if ((sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.MSD1) &&
                        (sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.Sample1Duplicate))
                        return true;
                    errorMsg = errorIncomplete;
                    return false;
                case SampleType.MS2:
                    if ((sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.MSD2) &&
                        (sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.Sample2Duplicate))
                        return true;
                    errorMsg = errorIncomplete;
                    return false;
                case SampleType.MS3:
                    if ((sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.MSD3) &&
                        (sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.Sample3Duplicate))
                        return true;
                    errorMsg = errorIncomplete;
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Scans the rows in order. Each row of any of the twelve triplet types goes to
        /// IsMsMsdSequencePresent. On success, i += 2 plus the loop's own i++ skips both partner
        /// rows, so they are never checked as opening rows. For rows [Sample, MS, MSD,
        /// SampleDuplicate, MSD], index 1 passes and the scan resumes at 4, where the lone MSD
        /// fails the first-row check. The first failure returns false with its message; a sequence
        /// without such rows, or with no rows, returns true with an empty message.
        /// </summary>
        bool ValidateSequence(Sequence sequence, out string errMsg)
        {
            errMsg = string.Empty;
            for (int i = 0; i < sequence.Rows.Count; i++)
            {
                if (sequence.Rows[i].SampleType == SampleType.MS
                    || sequence.Rows[i].SampleType == SampleType.MSD
                    || sequence.Rows[i].SampleType == SampleType.SampleDuplicate
                    || sequence.Rows[i].SampleType == SampleType.MS1
                    || sequence.Rows[i].SampleType == SampleType.MSD1
                    || sequence.Rows[i].SampleType == SampleType.Sample1Duplicate
                    || sequence.Rows[i].SampleType == SampleType.MS2
                    || sequence.Rows[i].SampleType == SampleType.MSD2
                    || sequence.Rows[i].SampleType == SampleType.Sample2Duplicate
                    || sequence.Rows[i].SampleType == SampleType.MS3
                    || sequence.Rows[i].SampleType == SampleType.MSD3
                    || sequence.Rows[i].SampleType == SampleType.Sample3Duplicate)
                {
                    if (IsMsMsdSequencePresent(sequence, sequence.Rows[i].SampleType, i, out errMsg))
                    {
                        i += 2;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        void AddButtons()
        {
            // A second call returns early, so the panels never get duplicate buttons.
            if (m_ButtonInfos != null)
                return;

            m_ButtonInfos = new ButtonInfo[]{
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel1"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel1"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel2"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel2"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel3"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel3"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel4"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel4"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel5"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel5"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel6"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Run_Channel6"), @"\DetectorSignal.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Result_Summary"),  SyviRix.LocalizedStrings.GetLocalizedString("IDS_Result_Summary"),  @"\Summary.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Print_Result"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Print_Result"),  @"\PrintVialList.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Export_Result"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Export_Result"), @"\Export.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Save_Result_As"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Save_Result_As"), @"\SaveAs.png"),
                new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Open_Result"), SyviRix.LocalizedStrings.GetLocalizedString("IDS_Open_Result"), @"\Open.bmp"),
            };

            // Each button's image path is this folder joined to the ButtonInfo image name, which
            // already begins with a backslash.
            string iconPath = SyviRix.GenConfigFile.GetBitmapsPath();
            Thickness margin = new Thickness(3, 3, 3, 3);

            for (int i = 0; i < m_ButtonInfos.Length; i++)
            {
                ButtonInfo buttonInfo = m_ButtonInfos[i];

                BlockButton btnCtrl = new BlockButton();

                // The first seven buttons (six channels and the summary) go in the left panel at a
                // grid row equal to their index.
                if (i < 7)
                {
                    uniLeftPanel.Children.Add(btnCtrl);
                    btnCtrl.SetValue(Grid.RowProperty, i);
                }

                // The four action buttons go in the right panel at row i - 5: Print (index 7) at
                // row 2 through Open (index 10) at row 5.
                if (i >= 7)
                {
                    uniRightPanel.Children.Add(btnCtrl);
                    btnCtrl.SetValue(Grid.RowProperty, (i - 5));
                }

                btnCtrl.Margin = margin;
                btnCtrl.CornerRadius = new CornerRadius(5);
                btnCtrl.CaptionFontSize = 10;
                btnCtrl.Caption = buttonInfo.Caption;
                btnCtrl.ImagePath = iconPath + buttonInfo.ImagePath;
                btnCtrl.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                btnCtrl.BrdrThicknessNormal = new Thickness(0, 0, 0, .2);

                // The control is stored back into its ButtonInfo so that SetActivePage, UpdateView
                // and OnResultLoaded can press, enable or disable it by index.
                buttonInfo.BlockButtonControl = btnCtrl;

                btnCtrl.OnMouseLUp += new BlockButton._OnMouseUp(OnButton_Click);

                // The Open Result button is found by comparing its caption and becomes the
                // placement target of the open popup. With StaysOpen false, the popup closes when
                // the user clicks outside it.
                if(Convert.ToString(btnCtrl.Caption)==SyviRix.LocalizedStrings.GetLocalizedString("IDS_Open_Result"))
                {
                    popUpOpenResult.PlacementTarget=btnCtrl;
                    popUpOpenResult.StaysOpen=false;
                }
            }
        }



        void ConfigDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Remembers which tab was showing when the page left the visual tree.
            strDefaultSelection = tabCtrlViewResults.SelectedIndex;
        }

        void ConfigDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // On the first load only, shows channel 1 and subscribes to calibration changes. The
            // delegate is kept in a field so the handler can pass that same instance to
            // Dispatcher.Invoke when it marshals itself.
            if (m_bIsViewResultFirstTimeLoaded)
            {
                SetActivePage(0);
                m_bIsViewResultFirstTimeLoaded = false;

                OnCalibrationChanged = new Controller.CalibrationHandlerBase._OnCalibrationChanged(OfflineCalibrationHandler_OnCalibrationChanged);
                OfflineCalibrationHandler.Instance.OnCalibrationChanged += OnCalibrationChanged;
            }
        }

        /// <summary>
        /// Holds the delegate instance subscribed to calibration changes.
        /// OfflineCalibrationHandler_OnCalibrationChanged passes it to Dispatcher.Invoke to re-run
        /// itself on the UI thread.
        /// </summary>
        Controller.CalibrationHandlerBase._OnCalibrationChanged OnCalibrationChanged;

        void OfflineCalibrationHandler_OnCalibrationChanged(object sender, int channelIndex, CalibAna calibAna)
        {
            // The event may be raised from another thread. The handler then re-invokes itself
            // synchronously through the Dispatcher with the same arguments and returns, so the
            // summary update below runs on the UI thread.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnCalibrationChanged, this, channelIndex, calibAna);
                return;
            }

            // The summary takes the whole active calibration, whichever channel raised the change,
            // then refreshes its controls.
            m_summaryView.Calibration = OfflineCalibrationHandler.Instance.ActiveCalibration;
            m_summaryView.UpdateInformationInControls();
        }

        void Initialize()
        {
            // The gradient runs from light gray at the top to white from the middle down. The same
            // stops are used for both button panels through a 90 degree brush.
            GradientStopCollection gsc = new GradientStopCollection();
            gsc.Add(new GradientStop(Colors.LightGray, 0));// #FFD5CFCF
            gsc.Add(new GradientStop(Colors.White, 0.5));
            gsc.Add(new GradientStop(Colors.White, 1));

            uniLeftPanel.Background = new LinearGradientBrush(gsc, 90);
            uniRightPanel.Background = new LinearGradientBrush(gsc, 90);

            m_channelGraphs = new ControlChannelGraph[6];
            AddButtons();

            // Collapsing every tab item container hides the tab headers, so the block buttons,
            // through SetActivePage, are the only way to change tabs.
            Style ts = new Style();
            ts.Setters.Add(new Setter(Control.VisibilityProperty, Visibility.Collapsed));
            tabCtrlViewResults.ItemContainerStyle = ts;

            string errMsg = "";
            // A failed load is only logged. The graphs then receive whatever m_resultFields holds
            // after the call.
            if (!UserPreference.GetUserPreferenceResultTable(m_userPreferenceFileName, out m_resultFields, ref errMsg))
            {
                DebugLog.Add("Error: Failed to load user preference for View Results Channels Table. Reason - " + errMsg);
            }

            // Adding graph i as tab item i ties the tab index to the zero-based channel index,
            // which SetActivePage, Print and GenerateFields depend on.
            for (int i = 0; i < 6; i++)
            {
                m_channelGraphs[i] = new ControlChannelGraph();
                m_channelGraphs[i].EnablePeakEdit = true;
                m_channelGraphs[i].ResultFields = m_resultFields; ;
                m_channelGraphs[i].ChannelIndex = i;
                m_channelGraphs[i].ShowFullScreenButton(false);
                m_channelGraphs[i].ShowToolBar(true);
                m_channelGraphs[i].ShowPeakTable(true);
                m_channelGraphs[i].SetGridType(true);
                m_channelGraphs[i].ShowManualRBButtons(true);
                tabCtrlViewResults.Items.Add(m_channelGraphs[i]);
                // The graphs raise these events for column changes and peak edits. The four edit
                // events return the results handler's bool to the graph that raised them.
                m_channelGraphs[i].OnUserPreferenceChanged += new ControlChannelGraph._OnUserPreferenceChanged(PageViewResults_OnUserPreferenceChanged);
                m_channelGraphs[i].OnPeakPositionChanged += new ControlChannelGraph._OnPeakPositionChanged(PageViewResults_OnPeakPositionChanged);
                m_channelGraphs[i].OnUnlockAllPeaks += new ControlChannelGraph._OnUnlockAllPeaks(PageViewResults_OnUnlockAllPeaks);
                m_channelGraphs[i].OnAddManualRB += new ControlChannelGraph._OnAddManualRB(PageViewResults_OnAddManualRB);
                m_channelGraphs[i].OnRemoveManualRB += new ControlChannelGraph._OnRemoveManualRB(PageViewResults_OnRemoveManualRB);  
                
            }

            // The delegate is kept in a field so Instance_OnCalculatePeaksProgress can re-invoke
            // it through the Dispatcher when progress arrives off the UI thread.
            OnCalculatePeaksProgress = new OfflineResultsHandler._OnCalculatePeaksProgress(Instance_OnCalculatePeaksProgress);
            OfflineResultsHandler.Instance.OnCalculatePeaksProgress += OnCalculatePeaksProgress;

            // The summary is added after the six graphs, so it becomes tab item 6, as
            // GenerateFields and Print expect.
            m_summaryView = new ControlSummary();
            tabCtrlViewResults.Items.Add(m_summaryView);

            // With false, buttons 0 to 9 are disabled. Open Result (index 10) stays enabled, so
            // opening a file is the only action possible before anything is loaded.
            OnResultLoaded(false);

        }

        /// <summary>
        /// Holds the progress delegate instance. It is subscribed in Initialize and reused for
        /// marshalling.
        /// </summary>
        OfflineResultsHandler._OnCalculatePeaksProgress OnCalculatePeaksProgress;

        void Instance_OnCalculatePeaksProgress(object sender, int channelIndex, OfflineResultsHandler.CalculatePeaksStatus status, double progreePCT)
        {
            // The wait cursor is shown on Started and the arrow on Finished. Progress reports
            // change nothing, and the percentage is not used.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnCalculatePeaksProgress, sender, channelIndex, status, progreePCT);
                return;
            }

            switch (status)
            {
                case OfflineResultsHandler.CalculatePeaksStatus.Started:
                    this.Cursor = Cursors.Wait;
                    break;
                case OfflineResultsHandler.CalculatePeaksStatus.Finished:
                    this.Cursor = Cursors.Arrow;
                    break;
                case OfflineResultsHandler.CalculatePeaksStatus.OnProgress:
                    break;
            }
        }


        /// <summary>
        /// These four handlers forward manual peak edits to the results handler unchanged. The
        /// graph that raised the event receives the handler's bool.
        /// </summary>
        bool PageViewResults_OnRemoveManualRB(object sender, int channelIndex, double x)
        {
            return OfflineResultsHandler.Instance.RemoveManualRB(channelIndex, x);
        }

        bool PageViewResults_OnAddManualRB(object sender, int channelIndex, double x)
        {
            return OfflineResultsHandler.Instance.AddManualRB(channelIndex, x);
        }

        bool PageViewResults_OnUnlockAllPeaks(object sender, int channelIndex)
        {
            return OfflineResultsHandler.Instance.UnlockAllPeaks(channelIndex);
        }

        bool PageViewResults_OnPeakPositionChanged(object sender, int channelIndex, string peakId, double newPosition)
        {
            return OfflineResultsHandler.Instance.SetPeakPositionManually(channelIndex, peakId, newPosition);
        }

        void PageViewResults_OnUserPreferenceChanged(object sender, int channelIndex)
        {
            // The shared column list is saved first. Then every graph except the one that raised
            // the change redraws its column widths and order to match.
            string errMsg = "";
            if (!UserPreference.SaveUserPreference(m_userPreferenceFileName, m_resultFields, ref errMsg))
            {
                DebugLog.Add("ERROR: Failed to save user preference for View Results Channels Table. Reason - " + errMsg);
            }

            // redraw the columns in a single table
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                if (!sender.Equals(m_channelGraphs[i]))
                    m_channelGraphs[i].UpdateColumnWidthOrder();
            }
        }

        /// <summary>
        /// Builds the image path from the application directory's Bitmaps folder. Any exception
        /// from setting ImagePath is caught and ignored, leaving the button's image as it was.
        /// </summary>
        void SetButtonImage(BlockButton btnControl, string imageFileName)
        {
            try
            {
                btnControl.ImagePath = GenUtil.GetAppDirectory() + "\\Bitmaps\\" + imageFileName;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Selects tab pageIndex and presses the button with the same index, setting the other ten
        /// to normal. UpdateView passes -1 when no channel has data; then no tab is selected and
        /// every button is normal.
        /// </summary>
        void SetActivePage(int pageIndex)
        {
            tabCtrlViewResults.SelectedIndex = pageIndex;

            for (int i = 0; i < m_ButtonInfos.Length; i++)
            {
                m_ButtonInfos[i].BlockButtonControl.BtnState = (pageIndex == i) ? BlockButton.State.Pressed : BlockButton.State.Normal;
            }
        }

        int GetActivePage()
        {
            return tabCtrlViewResults.SelectedIndex;
        }

        /// <summary>
        /// Matches the trimmed caption against the ViewConstants strings: channels select tabs 0 to
        /// 5, and the summary selects tab 6. Print and Export first save summary edits, then refuse
        /// to continue if CheckRecalculationFlag finds changes not yet recalculated. This keeps
        /// printed or exported output matching the calculated results.
        /// </summary>
        void OnButton_Click(object sender, string caption)
        {

            if (caption.Trim() == objViewConstants.Channel1)
            {
                SetActivePage(0);
            }
            else if (caption.Trim() == objViewConstants.Channel2)
            {
                SetActivePage(1);
            }
            else if (caption.Trim() == objViewConstants.Channel3)
            {
                SetActivePage(2);
            }
            else if (caption.Trim() == objViewConstants.Channel4)
            {
                SetActivePage(3);
            }
            else if (caption.Trim() == objViewConstants.Channel5)
            {
                SetActivePage(4);
            }
            else if (caption.Trim() == objViewConstants.Channel6)
            {
                SetActivePage(5);
            }
            else if (caption.Trim() == objViewConstants.Summary)
            {
                SetActivePage(6);
            }
            else if (caption.Trim() == objViewConstants.PrintResults)
            {
                string errMsg = "";
                if (!SaveChanges(ref errMsg))
                {
                    GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_CALC_PEAK_REASON") + errMsg);
                    return;
                }

                // The flag is cleared before the check, so only differences found by this call
                // block printing.
                OfflineResultsHandler.Instance.CheckDataModified = false;
                CheckRecalculationFlag();
                if (OfflineResultsHandler.Instance.CheckDataModified)
                {
                    GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_DATA_CHANGED") + errMsg);
                    return;
                }
                OnPrint(DateTime.Now, DateTime.Now);
            }
            else if (caption.Trim()==objViewConstants.ExportResults)
            {
                string errMsg = "";
                if (!SaveChanges(ref errMsg))
                {
                    GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_CALC_PEAK_REASON") + errMsg);
                    return;
                }

                OfflineResultsHandler.Instance.CheckDataModified = false;
                CheckRecalculationFlag();
                if (OfflineResultsHandler.Instance.CheckDataModified)
                {
                    GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_DATA_CHANGED") + errMsg);
                    return;
                }
                DialogExportResultFile dlgExport = new DialogExportResultFile();
                dlgExport.optionSelection.IsGraphApplicable = false;
                dlgExport.optionSelection.ShiftCheckBoxesUp();
                // The final unit is only set from a channel tab's method calibration; on the
                // summary tab the dialog keeps its default.
                if(tabCtrlViewResults.SelectedIndex >= 0 && tabCtrlViewResults.SelectedIndex < 6)
                {
                dlgExport.FinalUnit = OfflineActiveResult.Instance.MethodData.MethodChannels[tabCtrlViewResults.SelectedIndex].MethodCalibration.FinalUnits;
                }
                dlgExport.HeaderTitle = SyviRix.LocalizedStrings.GetLocalizedString("IDS_GBOX_EXPORTOPTION");
                // Channel data options are offered only while a channel tab is selected.
                dlgExport.ShowChannelDataOptions((tabCtrlViewResults.SelectedIndex >= 0 && tabCtrlViewResults.SelectedIndex < 6));
                // Makes sure the Exported Files folder exists under the instrument database path
                // before the export dialog opens.
                CommonUtils.GenUtil.ValidateDirectory(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Exported Files\");
                dlgExport.Owner = Application.Current.MainWindow;
                dlgExport.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dlgExport.ShowDialog();
                if (dlgExport.DialogResult == true)
                {
                    // The shown file name is passed as the result file name, and both dates are
                    // taken as the current time.
                    ExportResults(DateTime.Now, DateTime.Now, tbFilePath.Text,dlgExport);
                }
            }
            else if (caption.Trim() == objViewConstants.SaveResultsAs)
            {
                SaveDataAs();
            }
            else if (caption.Trim() == objViewConstants.OpenResults)
            {
                OpenRSTFile();
            }

            // Whatever button was clicked, the pressed state is then synced with the tab actually
            // selected. After Print or Export, the selected tab is unchanged, so its button stays
            // pressed. When no tab is selected (-1), nothing changes.
            BlockButton currTabButton = (tabCtrlViewResults.SelectedIndex >= 0) ? m_ButtonInfos[tabCtrlViewResults.SelectedIndex].BlockButtonControl : null;
            if (currTabButton != null && currTabButton != m_currTabButton)
            {
                if (m_currTabButton != null)
                    m_currTabButton.BtnState = BlockButton.State.Normal;

                if (currTabButton != null)
                    currTabButton.BtnState = BlockButton.State.Pressed;

                m_currTabButton = currTabButton;
            }
        }

        /// <summary>
        /// Export goes through the same Print path as printing, but writes with an Exporter to the
        /// file and delimiter chosen in the dialog. It returns true only for Success. Any result
        /// other than Success or Failure shows no message.
        /// </summary>
        bool ExportResults(DateTime dtCreatedOn, DateTime dtModifiedOn,string strResultFileName, DialogExportResultFile dlgExport)
        {
            
            Exporter printer = new Exporter(dlgExport.ExportFilePath,dlgExport.Delimeter);
            string errMsg = "";
            // Temporarily disable calibration graph exporting by setting IncludeCalibrationGraph to false.

            OfflineActiveConfig.ExportConfig.IncludeCalibrationGraph = false;
            PrinterResult printerResult = Print(printer, OfflineActiveConfig.ExportConfig, dtCreatedOn, dtModifiedOn, ref errMsg);
            if (printerResult == PrinterResult.Success)
            {
                GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_DATA_EXPORTED"));
            }
            else if (printerResult == PrinterResult.Failure)
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_EXPORT_RESULT") + errMsg);
            }

            return (printerResult == PrinterResult.Success);
        }
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
                // Opens the file dialog directly, without a selection from the result list.
                OpenRSTFile();
        }

        bool OnPrint(DateTime dtCreatedOn, DateTime dtModifiedOn)
        {
            // Printing goes ahead by default, so the summary tab prints with no selection dialog.
            // On a channel tab, the dialog's result decides, and cancelling it returns false
            // without printing.
            bool bDoPrint = true;

            if (tabCtrlViewResults.SelectedIndex >= 0 && tabCtrlViewResults.SelectedIndex < 6)
            {
                DialogPrintSelection dlgPrintSelection = new DialogPrintSelection();
                if(tabCtrlViewResults.SelectedIndex!=6)
                {
                    dlgPrintSelection.FinalUnit = OfflineActiveResult.Instance.MethodData.MethodChannels[tabCtrlViewResults.SelectedIndex].MethodCalibration.FinalUnits;
                }
                dlgPrintSelection.HeaderTitle = SyviRix.LocalizedStrings.GetLocalizedString("IDS_PRINT_OPTION");
                dlgPrintSelection.optionSelection.OptionTitle = SyviRix.LocalizedStrings.GetLocalizedString("IDS_OPTION_SELECT");
                dlgPrintSelection.Owner = Application.Current.MainWindow;
                dlgPrintSelection.WindowStartupLocation = WindowStartupLocation.CenterOwner;

                bDoPrint = dlgPrintSelection.ShowDialog().Value;
            }

            if (bDoPrint)
            {
                // Printing uses PrintResultConfig, while exporting uses ExportConfig. Both go
                // through Print, so the same header and field logic serves paper and file output.
                Printer printer = new Printer();
                printer.Title = SyviRix.LocalizedStrings.GetLocalizedString("IDS_PRINT_FLOWVIEW_RESULT");

                string errMsg = "";
                PrinterResult printerResult = Print(printer, OfflineActiveConfig.PrintResultConfig, dtCreatedOn, dtModifiedOn, ref errMsg);
                if (printerResult == PrinterResult.Success)
                {
                    GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_DATA_PRINTED_SUCCESS"));
                }
                else if (printerResult == PrinterResult.Failure)
                {
                    GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_PRINT_RESULT") + errMsg);
                    DebugLog.Add(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_PRINT_RESULT") + errMsg);
                }

                return (printerResult == PrinterResult.Success);
            }

            return false;
        }

        PrinterResult Print(PrinterExporterBase printer, PrintExportBase config, DateTime dtCreatedOn, DateTime dtModifiedOn, ref string errMsg)
        {

            // Valid indexes are 0 to 6. A negative index, meaning no tab is selected, stops here
            // with the invalid channel message, and nothing is sent to the printer.
            int selectedTabIndex = tabCtrlViewResults.SelectedIndex;
            // selectedTabIndex indexes into the selected tab items which are 6 channels
            // plus the summary at the end for a total of 7 items.
            if (selectedTabIndex < 0 || selectedTabIndex > 6)
            {
                errMsg = SyviRix.LocalizedStrings.GetLocalizedString("MSG_INVALID_CHANNEL_SEL");
                return PrinterResult.Failure;
            }

            // The header must be written before the fields, because the printer collects content
            // in call order before Print produces the output.
            PrepareHeader(selectedTabIndex, config, printer);
            GenerateFields(selectedTabIndex, config, printer);


            return printer.Print(ref errMsg);

        }

        void GenerateFields(int channelIndex, PrintExportBase config, PrinterExporterBase printer)
        {
            // A channel tab prints its peak results first and then its calibration. Index 6, the
            // summary tab, is handed to the summary control, which prints its own content.
            if (channelIndex >= 0 && channelIndex <= 5)
            {
                PrintResults(channelIndex, config, printer);
                PrintCalibration(channelIndex, config, printer);
                return;
            }

            if (channelIndex >= 6)
            {
                ControlSummary summary = (ControlSummary)tabCtrlViewResults.Items[6];
                string errMsg = "";
                summary.Print(printer, ref errMsg);
                return;
            }
        }

        void PrepareHeader(int channelIndex, PrintExportBase config, PrinterExporterBase printer)
        {
            // The header is written from the active result for the selected tab index.
            PrintService.PrintHeader(channelIndex, config, printer, OfflineActiveResult.Instance);
        }

        void PrintResults(int channelIndex, PrintExportBase config, PrinterExporterBase printer)
        {
            // The result table is taken from the channel's graph control, so the printed table
            // follows that graph's content.
            ControlChannelGraph channelGraphControl = GetControlChannelGraph(channelIndex);
            PrintService.PrintResults(channelIndex, channelGraphControl, config, printer);
        }

        void PrintCalibration(int channelIndex, PrintExportBase config, PrinterExporterBase printer)
        {
            PrintCalibration(channelIndex, printer, config.IncludeCalibrationData, config.IncludeCalibrationGraph);
        }


        void PrintCalibration(int channelIndex, PrinterExporterBase printer, bool includeCalibData, bool includeCalibGraph)
        {
            // Nothing is added when the configuration asks for neither calibration data nor a
            // calibration graph.
            if (!includeCalibData && !includeCalibGraph)
                return;

            // The calibration control for the channel is reached through the summary view: its tab
            // 2 holds a nested tab control with one item per channel, picked by channelIndex.
            var calibAnaControl = (ControlChannelCalibration)((TabItem)((ControlCalibrationResults)((TabItem)m_summaryView.tabCtrlSummary.Items[2]).Content).tabCtrlChannelCalibration.Items[channelIndex]).Content;
            // Only a displayed calibration with at least one standard is printed. The method
            // channel passed along comes from the active configuration data, and the bitmap comes
            // from the calibration control.
            if (calibAnaControl.CalibAnaForDisplay != null && calibAnaControl.CalibAnaForDisplay.Stds.Count > 0)
            {


                PrintService.PrintCalibration(channelIndex, OfflineActiveConfig.Instance.ConfigData.MethodChannels[channelIndex], calibAnaControl.CalibAnaForDisplay, calibAnaControl.GetBitmap(), printer, includeCalibData, includeCalibGraph);
            }

        }

        public static bool GetResultNames(string resultsDir, out string[] resultNames, ref string errMsg)
        {
            // On an exception, resultNames stays null, the message goes into errMsg, and false is
            // returned.
            resultNames = null;

            try
            {
                resultNames = GenUtil.GetFileNames(resultsDir, @"*.RST");
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }

            return true;
        }


        public static bool GetResultNames(out string[] resultNames, ref string errMsg)
        {
            // Lists the RST files in the current open folder.
            return GetResultNames(OpenResultPath, out resultNames, ref errMsg);
        }

        private void popUpOpenResult_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void tbResultNames_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double click only opens the file dialog when an item is selected. The selected
            // name itself is not passed on.
            if (tbResultNames.SelectedIndex < 0)
                return;

            OpenRSTFile();
        }

        /// <summary>
        /// Cancelling the dialog returns before any state changes. Otherwise the parent folder is
        /// remembered and saved to config, the page is disabled with a busy dialog, and loading
        /// moves to a worker thread. OnDataLoaded is assigned before the thread starts so
        /// OnDataLoadedProc can marshal itself back.
        /// </summary>
        void OpenRSTFile()
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = OpenResultPath;
            dlg.Filter = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SYS_RESULT_FILE") + " (*.RST)|*.RST";

            if (dlg.ShowDialog().Value == false)
                return;

            OpenResultPath = System.IO.Directory.GetParent(dlg.FileName).FullName;
            OfflineActiveConfig.LastResultDirectoryInfo.OpenResultPath = OpenResultPath;
            OfflineActiveConfig.SaveLastResultDirectoryInfo();

            string fileName = dlg.FileName;
            tbFilePath.Text = GenUtil.GetFileName(dlg.FileName);
            this.IsEnabled = false;
            ShowBusyDialog.Start(SyviRix.LocalizedStrings.GetLocalizedString("Msg_BusyLoadingResult") + GenUtil.GetFileName(fileName) + "." + SyviRix.LocalizedStrings.GetLocalizedString("Msg_PleaseWait"));

            OnDataLoaded = new _OnDataLoaded(OnDataLoadedProc);
            Thread th = new Thread(new ParameterizedThreadStart(LoadRSTFileThread));
            th.Start(fileName);
        }

       

        /// <summary>
        /// Runs on the loading thread. Dispatcher.Invoke is synchronous, so OnDataLoadedProc has
        /// finished, and has built the snapshot in DisplayRSTData, before RecalcultePeaksOnLoad
        /// compares against it. The recalculation runs only when the load succeeded.
        /// </summary>
        void LoadRSTFileThread(object param)
        {
            string fileName = param.ToString();
            LoadRSTFile(fileName); // Load the file in thread
            OnDataLoadedProc(); //Call a delegate to finalize loading on the UI's thread.
            if (m_bResultsLoaded)
                RecalcultePeaksOnLoad();
        }

        _OnDataLoaded OnDataLoaded;
        void OnDataLoadedProc()
        {
            // Called from the loading thread, it re-invokes itself on the UI thread and returns.
            // Everything below runs on the UI thread.
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnDataLoaded);
                return;
            }

            // Only a successful load fills the view and enables the summary, print, export and
            // save buttons. The busy dialog is stopped and the page re-enabled whether or not
            // loading succeeded.
            if (m_bResultsLoaded)
            {
                DisplayRSTData();
                OnResultLoaded(true);
            }

            ShowBusyDialog.Stop();

            m_summaryView.ResetSelection();
            this.IsEnabled = true;
        }

        private void UpdateTabItemSummary()
        {
            // The summary receives both the active calibration and the loaded data.
            if (m_summaryView != null)
            {
                m_summaryView.Calibration = OfflineCalibrationHandler.Instance.ActiveCalibration;
                m_summaryView.RstData = m_rstData;
            }
        }

        /// <summary>
        /// Holds the data from the last load. OfflineResultsHandler.LoadRSTFile fills it through
        /// its ref parameter.
        /// </summary>
        RSTData m_rstData;

        /// <summary>
        /// Built from the sections of m_rstData each time data is displayed. SetRecalculationFlag
        /// and CheckRecalculationFlag compare it with m_rstData and the sequence, and
        /// SetRecalculationFlag copies current values into it when it finds differences.
        /// </summary>
        RSTData m_rstDataDirtyCheck;

        bool LoadRSTFile(string filePath)
        {
            string errMsg = "";
            // m_bResultsLoaded holds the outcome for LoadRSTFileThread and OnDataLoadedProc, which
            // both check it afterwards. On failure, the handler's message is shown.
            m_bResultsLoaded = OfflineResultsHandler.Instance.LoadRSTFile(filePath, ref errMsg, ref m_rstData);

            if (!m_bResultsLoaded)
            {
                GenUtil.ShowErrorMessage(errMsg);
                return m_bResultsLoaded;
            }

            return m_bResultsLoaded;
        }

        void DisplayRSTData()
        {
            // Nothing is shown until a file has loaded data.
            if (m_rstData == null)
                return;
            tbOperatorID.Text = OfflineActiveResult.Instance.OperatorID;
            UpdateMDLLEagacyResults();
            UpdateFinalUnit();

            // Order matters: legacy MDL values are adjusted and units applied before the graphs
            // redraw with -1 (all channels). The summary is refreshed next, and the snapshot is
            // built last.
            UpdateView(-1, false);
            UpdateTabItemSummary(); // Take care of calibration updates
            m_rstDataDirtyCheck = new RSTReader.RSTData(m_rstData.RSTSections);
        }

        void UpdateMDLLEagacyResults()
        {
            // Every channel with an MDLValue of exactly 0 gets EnableMDL turned off and MDLValue
            // set to 1. Channels with any other value are left unchanged.
            for (int i = 0; i < m_rstData.m_Method.MethodChannels.Count; i++)
            {
                if(m_rstData.m_Method.MethodChannels[i].MethodQualityControl.MDLValue == 0.0f)
                {
                    m_rstData.m_Method.MethodChannels[i].MethodQualityControl.EnableMDL = false;
                    m_rstData.m_Method.MethodChannels[i].MethodQualityControl.MDLValue = 1.0f;
                }
            }
        }

        void UpdateFinalUnit()
        {

            // The summary updates its final unit first. Then each of the six graphs takes the
            // final units and conversion factor of the method channel with the same index, so the
            // method data needs at least six channels.
            if (m_summaryView != null)
            {
                m_summaryView.UpdateFInalUnit();
            }

            List<RSTMethodChannel> channels = OfflineActiveResult.Instance.MethodData.MethodChannels;

            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                m_channelGraphs[i].FinalUnit = channels[i].MethodCalibration.FinalUnits;
                m_channelGraphs[i].ConversionFactor = channels[i].MethodCalibration.ConversionFactor;
            }
        }



        void ResetChannelButtons()
        {
            // All six channel buttons are enabled first. UpdateView then disables each one whose
            // channel has no data.
            for (int i = 0; i < 6; i++)
                m_ButtonInfos[i].BlockButtonControl.IsEnabled = true;
        }

        void UpdateView(int channelIndex, bool reCreateGraphControls)
        {
            ResetChannelButtons();

            // A channel button is enabled only when the result holds data for that channel. The
            // first such channel becomes the selected tab, or -1 when none has data. The graphs
            // are then refreshed, with channelIndex -1 meaning every channel.
            List<ChannelsData1> dataRecords = m_rstData.m_Result.ChannelsData;
            int firstChannelId = -1;
            for (int i = 0; i < 6; i++)
            {
                ChannelsData1 cd = m_rstData.m_Result.GetChannelsData(i);
                m_ButtonInfos[i].BlockButtonControl.IsEnabled = cd != null;
                if (firstChannelId < 0 && cd != null)
                    firstChannelId = i;
            }

            SetActivePage(firstChannelId);

            RefreshDataInGraphControls(channelIndex, dataRecords);
        }

        void RefreshDataInGraphControls(int channelIndex, List<ChannelsData1> dataList)
        {
            if (dataList == null)
                return;

            for (int i = 0; i < dataList.Count; i++)
            {
                ChannelsData1 cd = dataList[i];
                // ChannelIdx in the data is one-based, so entry ChannelIdx 3 drives graph 2 and is
                // titled "Ch 3: " plus its method name. Entries with ChannelIdx 0 or less are
                // skipped.
                int channel_id = cd.ChannelIdx - 1;

                if (channel_id >= 0)
                {
                    // A negative channelIndex refreshes every channel that has data; otherwise
                    // only the matching graph is rebuilt.
                    if (channelIndex < 0 || channel_id == channelIndex)
                    {
                        ControlChannelGraph nextGraph = m_channelGraphs[channel_id];

                        // The graph is cleared before its raw data is added. The peak measure is
                        // set before peak info is applied, and the view is zoomed to the new data.
                        nextGraph.Clear();
                        nextGraph.ClearSampleResults();

                        nextGraph.MeasurePeakBy = GetMethod(channel_id).MethodPeakSettings.MeasurePeak;
                        nextGraph.AddChannel(cd.RawData, 0);
                        nextGraph.ZoomToFit();

                        PrepareSequenceRow(nextGraph);

                        SetPeakInfoToChannels(channel_id, nextGraph);
                        nextGraph.SetTitle("Ch " + (channel_id + 1).ToString() + ": " + m_rstData.m_Method.MethodChannels[channel_id].MethodName);

                    }
                }
            }
        }

        void PrepareSequenceRow(ControlChannelGraph nextGraph)
        {
        }

        void SetPeakInfoToChannels(int channelIndex, ControlChannelGraph nextGraph)
        {
            // Manual RB rows are removed before replicate rows are rebuilt and added back after
            // them, so they follow the rebuilt rows.
            m_channelGraphs[channelIndex].RemoveManualRBRows();
            int ndx = 0;
            List<PeakInfo> peaksForChannel = OfflineResultsHandler.Instance.GetPeaks(channelIndex);
            List<SequenceRow> sequenceRows = OfflineResultsHandler.Instance.Sequence.Rows;

            // Samples are walked up to the shorter of the sample result count and the sequence row
            // count, so each sample result is paired with the sequence row at the same index.
            for (int samleIndex = 0; samleIndex < OfflineResultsHandler.Instance.CurrentSequenceResult.SampleResults.Count
                && samleIndex < sequenceRows.Count; samleIndex++)
            {
                SampleResult sampleResult = OfflineResultsHandler.Instance.CurrentSequenceResult.SampleResults[samleIndex];
                SequenceRow seqRow = sequenceRows[samleIndex];
                int numReps = sampleResult.NumReps;
                SampleChannelResult sampleChannelResult = sampleResult.GetSampleChannelResult(channelIndex);
                if (sampleChannelResult != null)
                {
                    // Peaks for the channel come as one flat list consumed in order by ndx across
                    // all samples and replicates. With 2 replicates in sample 1 and 3 in sample 2,
                    // they take peaks 0 to 1 and then 2 to 4. Replicates beyond the list get a
                    // null peak.
                    for (int replicateIndex = 0; replicateIndex < numReps && replicateIndex < sampleChannelResult.ReplicateResults.Count; replicateIndex++)
                    {


                        // The dilution passed for every replicate is 0.
                        double dilution = 0;


                        ReplicateResult replicateResult = sampleChannelResult.ReplicateResults[replicateIndex];

                        PeakInfo pi = null;
                        if (peaksForChannel != null && ndx < peaksForChannel.Count)
                        {
                            pi = peaksForChannel[ndx];
                        }
                        nextGraph.SetReplicateInfo(seqRow, replicateIndex + 1, GetMethod(channelIndex).MethodPeakSettings.MeasurePeak, false);
                        // Sample and replicate numbers are passed one-based, while channelIndex
                        // stays zero-based.
                        nextGraph.SetPeakInfoForReplicate(samleIndex + 1, channelIndex, replicateIndex + 1, pi, sampleChannelResult, replicateResult, dilution, false);
                        ndx++;
                    }
                }
            }
            m_channelGraphs[channelIndex].AddManualRBRows();
            // Peaks are drawn once every replicate row has been set.
            m_channelGraphs[channelIndex].ShowPeaks(channelIndex);
        }

        void ucGraphControlChannel1_OnFullScreen(object sender)
        {
            // Hides the full screen button and shows the toolbar on the graph that raised the
            // event.
            ControlChannelGraph channelGrahpCtrl = (ControlChannelGraph)sender;
            channelGrahpCtrl.ShowFullScreenButton(false);
            channelGrahpCtrl.ShowToolBar(true);
        }

        void SaveDataAs()
        {
            // Refused while a calculation, sequence update or another save is running, since those
            // hold IsBusy.
            if (IsBusy)
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV_RESULT_SYS_BUSY"));
                return;
            }

            string errMsg = "";
            // Summary edits are committed before the dialog opens. A failure stops the save and
            // shows the summary's message.
            if (!m_summaryView.SaveToDataSource(ref errMsg))
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV_RESULT_01") + errMsg);
                return;
            }

            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            // The dialog's own overwrite prompt is off. dlg_FileOk instead rejects any existing
            // file, so Save As only ever writes a new file.
            dlg.OverwritePrompt = false;
            dlg.FileOk += new System.ComponentModel.CancelEventHandler(dlg_FileOk);
            // Check if the default file or latest folder doesn't exist; Reset to default result folder from configuration file
            if (!System.IO.Directory.Exists(SaveResultPath))
                SaveResultPath = OfflineActiveConfig.LastResultDirectoryInfo.BaseResultPath;
            dlg.InitialDirectory = SaveResultPath;

            dlg.Filter = SyviRix.LocalizedStrings.GetLocalizedString("IDS_SYS_RESULT_FILE") + " (*.RST)|*.RST";

            if (dlg.ShowDialog(Application.Current.MainWindow) == false) return;

            string fileName = dlg.FileName;

            // The write runs on a new thread built from the start delegate created in the
            // constructor.
            m_thSaveDataAs = new Thread(m_tsSaveDataAs);
            m_thSaveDataAs.Start(fileName);
        }
        Thread m_thSaveDataAs;
        ParameterizedThreadStart m_tsSaveDataAs;

        void SaveDataAsProc(object param)
        {
            // IsBusy covers the whole save, so CalculatePeaks, HandleSequenceChanged and another
            // SaveDataAs all return early while it is set.
            this.IsBusy = true;
            SaveDataAsProc1(param.ToString());
            this.IsBusy = false;
        }
        void SaveDataAsProc1(string strFilePath)
        {
            // Runs on the save thread. InitializeSaveAs runs on the UI thread to disable the main
            // window and show the busy dialog before the folder is remembered and the file is
            // written.
            if (!InitializeSaveAs())
                return;

            SaveResultPath = System.IO.Directory.GetParent(strFilePath).FullName; // Set result path as Current.
            OfflineActiveConfig.LastResultDirectoryInfo.SaveResultPath = SaveResultPath;
            OfflineActiveConfig.SaveLastResultDirectoryInfo();

            bool bSave = OfflineResultsHandler.Instance.SaveToRSTFile(strFilePath);
            // The UI is restored before the outcome message, and the shown file name changes only
            // when the save succeeded.
            FinalizeSaveAs(bSave, strFilePath);

            if (bSave)
                GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_RESULT_SAVED"));
            else
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV_RESULT_02"));
        }

        bool InitializeSaveAs()
        {
            // Dispatcher.Invoke is synchronous, so the bool returned on the UI thread comes back
            // here. Reaching the end of the UI-thread path always returns true.
            if (GenUtil.IsInvokeRequired())
            {

                _InitializeSaveAs = new DelegateInitializeSaveAs(InitializeSaveAs);
                return (bool)this.Dispatcher.Invoke(_InitializeSaveAs);
            }
            if (Application.Current.MainWindow != null)
                Application.Current.MainWindow.IsEnabled = false;

            // The cursor saved here goes into m_lastCursor, the same field
            // PrepareForCalculatePeaks uses. FinalizeSaveAs restores it.
            m_lastCursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            ShowBusyDialog.Start(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SYS_BUSY_RESULT"));

            return true;
        }

        void FinalizeSaveAs(bool result, string filePath)
        {
            // Re-invokes itself on the UI thread with the same result and path, then returns.
            if (GenUtil.IsInvokeRequired())
            {
                _FinalizeSaveAs = new DelegateFinalizeSaveAs(FinalizeSaveAs);
                this.Dispatcher.Invoke(_FinalizeSaveAs, result, filePath);
                return;
            }

            if (result)
                tbFilePath.Text = GenUtil.GetFileName(filePath);

            if (Application.Current.MainWindow != null)
                Application.Current.MainWindow.IsEnabled = true;
            this.Cursor = m_lastCursor;
            ShowBusyDialog.Stop();
        }

        void dlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            SaveFileDialog dlg = (SaveFileDialog)sender;

            // Setting Cancel on FileOk keeps the dialog open, so the user must pick a name that
            // does not exist yet.
            if (System.IO.File.Exists(dlg.FileName))
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FILE_EXIST_NO_OVR_WRITE"));
                e.Cancel = true;
            }
        }

        void OnResultLoaded(bool loaded)
        {
            // With true, buttons 6 to 9 are enabled: summary, print, export and save as. With
            // false, buttons 0 to 9 are disabled. The Open Result button, the last one, is never
            // touched, and UpdateView decides the channel buttons after a load.
            for (int i = loaded ? 6 : 0; i < m_ButtonInfos.Length - 1; i++)
            {
                ButtonInfo buttonInfo = m_ButtonInfos[i];
                if (buttonInfo != null && buttonInfo.BlockButtonControl != null)
                {
                    buttonInfo.BlockButtonControl.IsEnabled = loaded;
                }

            }
        }


        void PeakByHeight(int channelIndex)
        {
            // The selected tab is stored first because DisplayRSTData selects the first channel
            // with data. It is restored once the view has been rebuilt with the new peak measure.
            int activeTab = tabCtrlViewResults.SelectedIndex;
            GetMethod(channelIndex).MethodPeakSettings.MeasurePeak = MeasurePeakBy.Height;
            DisplayRSTData();
            SetActivePage(activeTab);
        }

        void PeakByArea(int channelIndex)
        {
            int activeTab = tabCtrlViewResults.SelectedIndex;
            GetMethod(channelIndex).MethodPeakSettings.MeasurePeak = MeasurePeakBy.Area;
            DisplayRSTData();
            SetActivePage(activeTab);
        }
        /// <summary>
        /// Each accepted sequence change starts a new thread. The start delegate is created on
        /// first use and reused.
        /// </summary>
        Thread m_thHandleSequenceChanged;
        ParameterizedThreadStart m_tsHandleSequenceChanged;
        void HandleSequenceChanged(string propertyName)
        {
            // A change that arrives while IsBusy is set is dropped rather than queued.
            if (IsBusy)
                return;

            if (m_tsHandleSequenceChanged == null)
                m_tsHandleSequenceChanged = new ParameterizedThreadStart(HandleSequenceChangedProc);
            m_thHandleSequenceChanged = new Thread(m_tsHandleSequenceChanged);
            m_thHandleSequenceChanged.Start(propertyName);
        }

        void HandleSequenceChangedProc(object objPropName)
        {
            // IsBusy is held for the whole update so calculation and Save As cannot start
            // alongside it.
            IsBusy = true;
            string PropName = objPropName.ToString();
            HandleSequenceChangedProc1(PropName);
            IsBusy = false;
        }

        void HandleSequenceChangedProc1(string propertyName)
        {
            // Nothing is done while a file is loading.
            if (OfflineResultsHandler.Instance.LoadingRSTFile)
                return;

            // Only a SampleType change recomputes results. Other properties just refresh the
            // graphs.
            if (propertyName == "SampleType")
            {
                OfflineResultsHandler.Instance.UpdateResults();
            }

            FinalizeSequenceChanged();
        }

        void FinalizeSequenceChanged()
        {
            // Re-invokes itself synchronously on the UI thread and returns.
            if (GenUtil.IsInvokeRequired())
            {
                _FinalizeSequenceChanged = new DelegateFinalizeSequenceChanged(FinalizeSequenceChanged);
                this.Dispatcher.Invoke(_FinalizeSequenceChanged);
                return;
            }

            // Each graph first redisplays its results and table. A second pass over all six
            // channels then reapplies the peak info per replicate, including the manual RB rows.
            for (int i = 0; i < m_channelGraphs.Length; i++)

            {
                if (m_channelGraphs[i] != null)
                {
                    m_channelGraphs[i].DisplayOfflineResults();
                    m_channelGraphs[i].UpdateTable();

                }

            }
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                PrepareSequenceRow(m_channelGraphs[i]);
                SetPeakInfoToChannels(i, m_channelGraphs[i]);
            }

        }

        void ClearResultsTables()
        {
            // Clears the sample result rows of every channel graph.
            for (int i = 0; i < m_channelGraphs.Length; i++)
            {
                m_channelGraphs[i].ClearSampleResults();
            }
        }





        void btnCalculatePeaks_Click(object sender, RoutedEventArgs e)
        {
            string errMsg = string.Empty;
            // The triplet rules are checked before anything else, and nothing runs until a file
            // has loaded.
            if (ValidateSequence(OfflineResultsHandler.Instance.Sequence, out errMsg) == false)
            {
                GenUtil.ShowErrorMessage(errMsg);
                return;
            }

            if (!m_bResultsLoaded)
                return;

            // The wait cursor only covers starting the thread, because CalculatePeaks returns at
            // once. The worker sets its own wait cursor in PrepareForCalculatePeaks.
            Cursor holdCursor = this.Cursor;
            this.Cursor = Cursors.Wait;


            CalculatePeaks();

            this.Cursor = holdCursor;
        }

        Thread m_calculateThread;
        ThreadStart m_calculateThreadStart;
        bool m_isBusy = false;
        /// <summary>
        /// A plain flag set by the worker procs and read by the UI thread before starting new work.
        /// The setter only writes when the value changes and raises nothing.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return m_isBusy;
            }
            set
            {
                if (m_isBusy != value)
                {
                    m_isBusy = value;
                }
            }
        }
        public void SetRecalculationFlag()
        {
            // Compares the snapshot with current data for each channel enabled in the snapshot.
            // Each group found different is copied into the snapshot and sets both
            // ActivateRecalulate and CheckDataModified. The channel loop stops once a channel has
            // been found dirty, but every group of that channel is still checked and synced.
            // Sample rows are then checked the same way, and a manual peak mark forces both flags
            // and is cleared.
            for (int i = 0; ((i < 6) && (OfflineResultsHandler.Instance.ActivateRecalulate == false)); i++)
            {
                if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].Enabled) &&
                    (OfflineResultsHandler.Instance.ActivateRecalulate == false))
                {
                    for (int j = 0; (j < m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.Count); j++)
                    {
                        // Removes QC rows whose sample type text is "RB" from the snapshot.
                        // Stepping j back keeps the scan on the row that shifted into the removed
                        // slot: in [A, RB, RB, B] both RB rows go.
                        if (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].SampleType.ToString() == "RB")
                        {
                            m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.RemoveAt(j);
                            j--;
                        }
                    }
                    // The remaining QC rows are compared by index with the current list on target
                    // concentration, tolerance and Included.
                    for (int j = 0; (j < m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.Count); j++)
                    {
                        if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration) ||
                            (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence) ||
                            (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included))
                        {
                            m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration = m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration;
                            m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence = m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence;
                            m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included = m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included;
                            OfflineResultsHandler.Instance.ActivateRecalulate = true;
                            OfflineResultsHandler.Instance.CheckDataModified = true;
                        }
                    }

                    // Any calibration setting change, including units and conversion factor,
                    // counts as needing recalculation.
                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.FinalUnits !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.FinalUnits) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor))
                    {
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration = m_rstData.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod = m_rstData.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint = m_rstData.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.FinalUnits = m_rstData.m_Method.MethodChannels[i].MethodCalibration.FinalUnits;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits = m_rstData.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor = m_rstData.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor;
                        OfflineResultsHandler.Instance.ActivateRecalulate = true;
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    // Any listed peak detection setting differing from the snapshot marks the data
                    // for recalculation. The whole group is then copied so the next call sees no
                    // difference.
                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames))

                    {
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames;
                        OfflineResultsHandler.Instance.ActivateRecalulate = true;
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    // Smoothing settings are compared as a separate group with the same
                    // copy-and-flag handling.
                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints))
                    {
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints;
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints = m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints;
                        OfflineResultsHandler.Instance.ActivateRecalulate = true;
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    // A change in cartridge methodology also marks the data for recalculation.
                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].CartridgeSettings.Methodology !=
                        m_rstData.m_Method.MethodChannels[i].CartridgeSettings.Methodology))
                    {
                        m_rstDataDirtyCheck.m_Method.MethodChannels[i].CartridgeSettings.Methodology = m_rstData.m_Method.MethodChannels[i].CartridgeSettings.Methodology;
                        OfflineResultsHandler.Instance.ActivateRecalulate = true;
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }
                }
            }

            // Sample table rows are compared by index with the live sequence rows. The type is
            // compared as the string form of the sequence row's sample type. The loop only runs
            // while no earlier difference has been found.
            for (int i = 0; ((i < m_rstData.m_SampleTable.ListSampleTableRow.Count) && (OfflineResultsHandler.Instance.ActivateRecalulate == false)); i++)
            {
                if ((m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].ManualDilution != OfflineResultsHandler.Instance.Sequence.Rows[i].ManualDilution) ||
                    (m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].Type != OfflineResultsHandler.Instance.Sequence.Rows[i].SampleType.ToString()))
                {
                    m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].ManualDilution = OfflineResultsHandler.Instance.Sequence.Rows[i].ManualDilution;
                    m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].Type = OfflineResultsHandler.Instance.Sequence.Rows[i].SampleType.ToString();
                    OfflineResultsHandler.Instance.ActivateRecalulate = true;
                    OfflineResultsHandler.Instance.CheckDataModified = true;
                }
            }

            // A manual peak mark always counts as a change and is cleared once it has been
            // counted.
            if (OfflineResultsHandler.Instance.ManuallyPeakMarked)
            {
                OfflineResultsHandler.Instance.CheckDataModified = true;
                OfflineResultsHandler.Instance.ActivateRecalulate = true;
                OfflineResultsHandler.Instance.ManuallyPeakMarked = false;
            }
        }

        public void CheckRecalculationFlag()
        {
            // Makes the same comparisons as SetRecalculationFlag but only sets CheckDataModified
            // and never copies values into the snapshot. A later SetRecalculationFlag therefore
            // still finds the same differences. Print and Export use the flag to refuse output
            // while changes are not yet recalculated.
            for (int i = 0; ((i < 6) && (OfflineResultsHandler.Instance.CheckDataModified == false)); i++)
            {
                if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].Enabled) &&
                    (OfflineResultsHandler.Instance.CheckDataModified == false))
                {
                    for (int j = 0; (j < m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.Count); j++)
                    {
                        // The same "RB" rows are removed from the snapshot here, with the same
                        // index step-back.
                        if (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].SampleType.ToString() == "RB")
                        {
                            m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.RemoveAt(j);
                            j--;
                        }
                    }
                    for (int j = 0; (j < m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow.Count); j++)
                    {
                        if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].TargetConcentration) ||
                            (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Tollerence) ||
                            (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included !=
                            m_rstData.m_Method.MethodChannels[i].MethodQualityControl.m_lstQCRow[j].Included))
                        {
                            OfflineResultsHandler.Instance.CheckDataModified = true;
                        }
                    }

                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.RecallLatestCalibration) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.CurveFittingMethod) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.IncludeOriginCalibrationPoint) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.FinalUnits !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.FinalUnits) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.CalibrantUnits) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor !=
                        m_rstData.m_Method.MethodChannels[i].MethodCalibration.ConversionFactor))
                    {
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MeasurePeak) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.BaselineValue) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CarryOverCorrectionToAllSamples) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseSlopCountPerSec) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableReturnToBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.ReturnToBaselinePCT) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.EnableD1V) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumReturnToBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.CutoffCounterForEndOfPeak) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.RiseDuration) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.IgnoreSYNCPeaksForTime) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakHeight) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MinimumPeakWidth) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.AdvancedBaseline) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.DisplaySampleNames))
                    {
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.Smoothing) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SmoothingIterations) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.MovingAverageSmoothingPoints) ||
                        (m_rstDataDirtyCheck.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints !=
                        m_rstData.m_Method.MethodChannels[i].MethodPeakSettings.SavitskyGolaySmoothingPoints))
                    {
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }

                    if ((m_rstDataDirtyCheck.m_Method.MethodChannels[i].CartridgeSettings.Methodology !=
                        m_rstData.m_Method.MethodChannels[i].CartridgeSettings.Methodology))
                    {
                        OfflineResultsHandler.Instance.CheckDataModified = true;
                    }
                }
            }

            // This sample row check runs only while ActivateRecalulate is false.
            for (int i = 0; ((i < m_rstData.m_SampleTable.ListSampleTableRow.Count) && (OfflineResultsHandler.Instance.ActivateRecalulate == false)); i++)
            {
                if ((m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].ManualDilution != OfflineResultsHandler.Instance.Sequence.Rows[i].ManualDilution) ||
                    (m_rstDataDirtyCheck.m_SampleTable.ListSampleTableRow[i].Type != OfflineResultsHandler.Instance.Sequence.Rows[i].SampleType.ToString()))
                {
                    OfflineResultsHandler.Instance.CheckDataModified = true;
                }
            }

            // A manual peak mark sets CheckDataModified and is cleared here as well, so a later
            // SetRecalculationFlag no longer sees it.
            if (OfflineResultsHandler.Instance.ManuallyPeakMarked)
            {
                OfflineResultsHandler.Instance.CheckDataModified = true;
                OfflineResultsHandler.Instance.ManuallyPeakMarked = false;
            }
        }

        void CalculatePeaks()
        {
            // Returns without starting a thread while any busy task runs. The start delegate is
            // created once and a new thread is started per request.
            if (IsBusy)
                return;

            if (m_calculateThreadStart == null)
                m_calculateThreadStart = new ThreadStart(CalculatePeaksProc);
            m_calculateThread = new Thread(m_calculateThreadStart);
            m_calculateThread.Start();


        }

        void CalculatePeaksProc()
        {
            // IsBusy is held across the whole calculation, including the UI-thread preparation and
            // finalization it marshals.
            IsBusy = true;
            CalculatePeaksProc1();
            IsBusy = false;
        }

        Cursor m_lastCursor;
        int PrepareForCalculatePeaks()
        {
            // Dispatcher.Invoke is synchronous, so the worker receives the int returned on the UI
            // thread.
            if (GenUtil.IsInvokeRequired())
            {
                _PrepareForCalculatePeaks = PrepareForCalculatePeaks;
                return (int)this.Dispatcher.Invoke(_PrepareForCalculatePeaks);
            }

            string errMsg = "";
            // Summary edits are saved first. A failure returns -1, which makes both callers stop
            // before touching results.
            if (!SaveChanges(ref errMsg))
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_CALC_PEAK_REASON") + errMsg);
                return -1;
            }

            m_lastCursor = this.Cursor;
            this.Cursor = Cursors.Wait;

            UpdateFinalUnit();

            // Returns the selected tab index. When no tab is selected, that is -1, which callers
            // also take as a stop.
            return GetActivePage();
        }

        void FinalizeCalculatePeaks()
        {
            // Re-invokes itself on the UI thread, then restores the cursor saved by
            // PrepareForCalculatePeaks.
            if (GenUtil.IsInvokeRequired())
            {
                _FinalizeCalculatePeaks = FinalizeCalculatePeaks;
                this.Dispatcher.Invoke(_FinalizeCalculatePeaks);
                return;
            }
            this.Cursor = m_lastCursor;
        }

        void CalculatePeaksProc1()
        {
            if (PrepareForCalculatePeaks() < 0)
                return;

            // Results are updated before the flags are compared. When SetRecalculationFlag finds
            // nothing changed, only the cursor is restored and no graph is recalculated.
            OfflineResultsHandler.Instance.UpdateResults();

            SetRecalculationFlag();
            if (OfflineResultsHandler.Instance.ActivateRecalulate == false)
            {
                FinalizeCalculatePeaks();

                return;
            }

            if (OfflineResultsHandler.Instance.ActivateRecalulate == true)
            {
                // The flag is cleared before recalculating, so the next run needs new differences
                // to trigger again.
                OfflineResultsHandler.Instance.ActivateRecalulate = false;
            }

            List<RSTMethodChannel> channels = OfflineActiveResult.Instance.MethodData.MethodChannels;
            for (int i = 0; i < channels.Count; i++)
            {
                // Each enabled method channel recalculates peaks on the graph with the same index,
                // then refreshes its manual RB rows.
                if (channels[i].Enabled)
                {
                    int channelIndex = i;
                    ControlChannelGraph ctlChannel = m_channelGraphs[channelIndex];
                    ctlChannel.RecalculatePeaks(false);
                    ctlChannel.RefreshMRB();
                }
            }

            FinalizeCalculatePeaks();
        }


        bool SaveChanges(ref string errMsg)
        {
            // With no summary view there is nothing to save, and true is returned.
            if (m_summaryView != null)
            {
                if (!m_summaryView.SaveToDataSource(ref errMsg))
                    return false;
            }
            return true;
        }





        ControlChannelGraph GetControlChannelGraph(int channelIndex)
        {
            // Indexes outside 0 to 5 return null instead of reading past the six graphs.
            if (channelIndex < 0 || channelIndex >= 6)
                return null;
            return m_channelGraphs[channelIndex];
        }

        RSTMethodChannel GetMethod(int channelIndex)
        {
            // Returns null outside 0 to 5. Callers such as RefreshDataInGraphControls and
            // SetPeakInfoToChannels read MethodPeakSettings from the result directly.
            if (channelIndex < 0 || channelIndex >= 6)
                return null;
            return OfflineActiveResult.Instance.MethodData.MethodChannels[channelIndex];
        }

        ViewConstants objViewConstants;
        ControlSummary m_summaryView;

        /// <summary>
        /// The signature used to marshal OnDataLoadedProc onto the UI thread.
        /// </summary>
        delegate void _OnDataLoaded();

        /// <summary>
        /// Written by LoadRSTFile on the loading thread and read afterwards by OnDataLoadedProc,
        /// LoadRSTFileThread and btnCalculatePeaks_Click.
        /// </summary>
        bool m_bResultsLoaded = false;


        void RecalcultePeaksOnLoad()
        {
            // Runs on the loading thread after the UI has shown the data. Unlike
            // CalculatePeaksProc1, it recalculates without checking ActivateRecalulate, and only
            // for enabled channels whose Smoothing is not 0, using RecalculatePeaks(true).
            // SetRecalculationFlag still runs, so the snapshot is synced with any differences
            // found.
            if (PrepareForCalculatePeaks() < 0)
                return;

            OfflineResultsHandler.Instance.UpdateResults();

            SetRecalculationFlag();

            List<RSTMethodChannel> channels = OfflineActiveResult.Instance.MethodData.MethodChannels;


            for (int i = 0; i < channels.Count; i++)
            {
                if (channels[i].Enabled && channels[i].MethodPeakSettings.Smoothing != 0)
                {
                    m_channelGraphs[i].RecalculatePeaks(true);
                }
            }

           


            FinalizeCalculatePeaks();
        }

        /// <summary>
        /// Delegate types and fields used to re-invoke InitializeSaveAs, FinalizeSaveAs,
        /// FinalizeSequenceChanged, PrepareForCalculatePeaks and FinalizeCalculatePeaks on the UI
        /// thread. Each field is assigned just before it is passed to Dispatcher.Invoke.
        /// </summary>
        delegate bool DelegateInitializeSaveAs();
        DelegateInitializeSaveAs _InitializeSaveAs;
        delegate void DelegateFinalizeSaveAs(bool result, string filePath);
        DelegateFinalizeSaveAs _FinalizeSaveAs;
        delegate void DelegateFinalizeSequenceChanged();
        DelegateFinalizeSequenceChanged _FinalizeSequenceChanged;
        delegate int DelegatePrepareForCalculatePeaks();
        DelegatePrepareForCalculatePeaks _PrepareForCalculatePeaks;
        delegate void DelegateFinalizeCalculatePeaks();
        DelegateFinalizeCalculatePeaks _FinalizeCalculatePeaks;



    }
}
