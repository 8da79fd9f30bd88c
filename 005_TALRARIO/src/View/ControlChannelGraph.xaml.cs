/*
 * Shows one channel's detector signal in a plot (`plot`) next to a peak table (`dgTable`) and
 * keeps the two in step, in both directions. The table rows are GridRowData objects owned by
 * GridData. Each row turns its source objects (peak info, sequence row, channel result, replicate
 * result) into one string per configured ResultField, and column i binds to FieldValues[i]. A peak
 * recalculation runs RecalculatePeaks, then OfflineResultsHandler, then ReloadData. ReloadData in
 * turn calls DisplayOfflineResults, SetPeaks and ShowPeaks, which attach results, redraw the
 * annotations and rebind the table. Manual RB add and remove run on a worker thread guarded by
 * IsBusy and marshal UI work back through the Dispatcher. Column widths and order pass both ways
 * between the DataGrid and the shared ResultField list, with a flag that stops the write-back from
 * feeding itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Windows;

using static TALRARIO.View.UserPreference;
using TALRARIO.Controller;
using TALRARIO.Controller.Results;
using TALRARIO.Model;
using SyviRix;
using GalmeTro;
using RSTReader;
using CommonUtils;
using TALRARIO.Controller.StateMachine;

namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for ControlChannelGraph.xaml
    /// </summary>
    public partial class ControlChannelGraph : UserControl
    {
        #region properties

        /// <summary>
        /// Raised after a column is resized or reordered, once the widths and display indices have
        /// been copied into the shared ResultField objects. It carries ChannelIndex so the listener
        /// knows which channel's preferences changed.
        /// </summary>
        public delegate void _OnUserPreferenceChanged(object sender, int channelIndex);
        public event _OnUserPreferenceChanged OnUserPreferenceChanged;
        /// <summary>
        /// The list is held by reference: GridData.Fields and every row's FieldInfos point at this
        /// same list. Title, width and display-index changes made by this control are therefore
        /// visible to whoever assigned it.
        /// </summary>
        List<UserPreference.ResultField> m_resultFieldsShared = null;
        public  List<UserPreference.ResultField> ResultFields
        {
            get
            {
                return m_resultFieldsShared;
            }
            set
            {
                 
                m_resultFieldsShared = value;
                // Assigning a list rebuilds every DataGrid column from it, re-renders the existing
                // rows and then reapplies the stored widths and display order.
                InitializeColumns();
            }
        }

        public bool EnablePeakEdit
        {
            get
            {
                return plot.EnablePeakEdit;
            }
            set
            {
                plot.EnablePeakEdit = value;
            }
        }

        /// <summary>
        /// Starts at Height. The setter pushes the value into GridData, which copies it into every
        /// row (each row re-renders) and retitles the response columns as height or area.
        /// </summary>
        RSTReader.MeasurePeakBy m_measurePeakBy = RSTReader.MeasurePeakBy.Height;
        public RSTReader.MeasurePeakBy MeasurePeakBy
        {
            get
            {
                return m_measurePeakBy;
            }
            set
            {
                m_measurePeakBy = value;
                m_gridData.MeasurePeakBy = m_measurePeakBy;
            }
        }
        /// <summary>
        /// Kept apart from GridData's own default unit. The setter retitles the
        /// calculated-concentration columns with the unit in parentheses, so "ppb" produces the
        /// IDS_CAL text followed by "(ppb)".
        /// </summary>
        string m_finalUnit = "ppb";
        public string FinalUnit
        {
            get
            {
                return m_finalUnit;
            }
            set
            {
                m_finalUnit = value;
                m_gridData.FinalUnit = m_finalUnit;
            }
        }
        /// <summary>
        /// Multiplies calculated concentrations, but the setter does not touch existing rows. The
        /// value only reaches a row when DisplayOfflineResults, SetPeaks, SetReplicateInfo or
        /// SetPeakInfoForReplicate copy it in.
        /// </summary>
        double m_conversionFactor = 1.0;
        public double ConversionFactor
        {
            get
            {
                return m_conversionFactor;
            }
            set
            {
                m_conversionFactor = value;
            }
        }

        #endregion

        #region Events

        public delegate void _OnFullScreen(object sender);
        public event _OnFullScreen OnFullScreen;
        /// <summary>
        /// The handler's return value tells the plot whether the moved peak position was accepted;
        /// it is passed back through plot_OnPeakPositionChanged.
        /// </summary>
        public delegate bool _OnPeakPositionChanged(object sender, int channelIndex, string peakId, double newPosition);
        public event _OnPeakPositionChanged OnPeakPositionChanged;
        public delegate bool _OnUnlockAllPeaks(object sender, int channelIndex);
        public event _OnUnlockAllPeaks OnUnlockAllPeaks;

        #endregion

        #region public interface

        /// <summary>
        /// The title is used as the plot label, and GetTableData splits it on ':' to fill the
        /// channel result and channel name columns, so exports need it to contain at least one
        /// colon.
        /// </summary>
        string m_title = null;
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        RSTMethodPeakSettings m_peakSettings = null;
        public RSTReader.RSTMethodPeakSettings PeakSettings
        {
            set
            {
                m_peakSettings = value;
            }
            get 
            { 
                return m_peakSettings; 
            }
        }

        /// <summary>
        /// Setting the index also reloads m_peakSettings for that channel from PeakSettingsHandler.
        /// Set it before ReloadData, which reads m_peakSettings.MeasurePeak.
        /// </summary>
        int m_channelIndex = 0;
        public int ChannelIndex
        {
            get
            {
                return m_channelIndex;
            }
            set
            {
                m_channelIndex = value;
                m_peakSettings = PeakSettingsHandler.GetPeakSettings(m_channelIndex);
            }
        }

        /// <summary>
        /// Returns GridData's own row list, not a copy. The DataGrid is bound to this same list, so
        /// edits show only after UpdateTable rebinds it.
        /// </summary>
        public List<GridRowData> PeakList
        {
            get
            {
                return m_gridData.RowData;
            }
        }

        public List<ResultField> ColumnInfos
        {
            get
            {
                return m_gridData.Fields;
            }
        }

        /// <summary>
        /// x positions of manual RB points added through this control. RefreshMRB replays them, and
        /// RemoveManualRBRows empties the list.
        /// </summary>
        readonly List<double> listX = new List<double>();
        RSTReader.ChannelData m_channelData = null;
        public RSTReader.ChannelData ChannelData
        {
            get
            {
                return m_channelData;
            }
            set
            {
                m_channelData = value;
            }
        }

        #endregion

        /// <summary>
        /// Signal of the channel last passed to AddChannel. RecalculatePeaks replaces m_yValues
        /// with the curve it draws, and DisplayPeak indexes m_yValues with peak x positions, so
        /// those positions act as sample indices.
        /// </summary>
        List<double> m_xValues = null;
        List<double> m_yValues = null;
        /// <summary>
        /// Indexed by the source number the plot returns from AddChannel, so only source numbers 0
        /// to 4 have a color here.
        /// </summary>
        readonly System.Drawing.Color[] m_colors = new System.Drawing.Color[] { System.Drawing.Color.Red,
            System.Drawing.Color.DarkBlue, 
            System.Drawing.Color.DarkGreen, 
            System.Drawing.Color.Orange,  
            System.Drawing.Color.DarkMagenta };

        public ControlChannelGraph()
        {
            InitializeComponent();
            // The plot's toolbar starts hidden; ShowToolBar turns it back on.
            ShowToolBar(false);
            
            plot.PeakFillColor = System.Drawing.Color.Violet;
            dgTable.SelectionChanged += dgTable_SelectionChanged;
            m_gridData = new GridData();
            plot.SetAxesTitles(LocalizedStrings.GetLocalizedString("IDS_TIME"), LocalizedStrings.GetLocalizedString("IDS_DETECTOR_SIGNAL"));
            plot.OnSelectPeak += plot_OnSelectPeak;
            plot.OnPeakPositionChanged += plot_OnPeakPositionChanged;
            
            plot.OnUnlockAll += plot_OnUnlockAll;
            plot.OnAddManualRB += plot_OnAddManualRB;
            plot.OnRemoveManualRB += plot_OnRemoveManualRB;

            dgTable.OnColumnWidthChanged += dgTable_OnColumnWidthChanged;
            dgTable.ColumnReordered += new EventHandler<DataGridColumnEventArgs>(dgTable_ColumnReordered);
            m_gridData.OnColumnHeaderChanged += m_gridData_OnColumnHeaderChanged;
            // Row style with data triggers on each row's Marking value: GC rows get a white
            // background, Back rows light goldenrod yellow, and other values keep the default.
            System.Windows.Style failedStyle = new System.Windows.Style(typeof(DataGridRow));
            DataTrigger trigger_fail_result = new DataTrigger();
            trigger_fail_result.Binding = new System.Windows.Data.Binding("Marking");
            trigger_fail_result.Value = PeakIntegrater.Marking.GC;
            trigger_fail_result.Setters.Add(new Setter(DataGridRow.BackgroundProperty, new SolidColorBrush(Colors.White)));
            failedStyle.Triggers.Add(trigger_fail_result);

            trigger_fail_result = new DataTrigger();
            trigger_fail_result.Binding = new System.Windows.Data.Binding("Marking");
            trigger_fail_result.Value = PeakIntegrater.Marking.Back;
            trigger_fail_result.Setters.Add(new Setter(DataGridRow.BackgroundProperty, new SolidColorBrush(Colors.LightGoldenrodYellow)));
            failedStyle.Triggers.Add(trigger_fail_result);

            dgTable.RowStyle = failedStyle;
            // Select mode is the starting mode. PrepareForOperation saves whatever mode is active
            // and FinalizeOperation restores it.
            plot.DisplayMode = GalmeTro.GraphControl.GraphControlDisplayMode.Select;
            // Thread entry points are built once and reused for every manual RB add or remove.
            tsAddMRB = new ParameterizedThreadStart(AddManualRB);
            tsRemoveMRB = new ParameterizedThreadStart(RemoveManualRB);

            // Stored as delegates so PrepareForOperation and FinalizeOperation can re-invoke
            // themselves on the UI dispatcher when a worker thread calls them.
            _PrepareForOperation = PrepareForOperation;
            _FinalizeOperation = FinalizeOperation;
        }
        #region Manual RB

        System.Threading.ParameterizedThreadStart tsAddMRB;
        System.Threading.ParameterizedThreadStart tsRemoveMRB;
        /// <summary>
        /// Holds the most recently started worker; each new operation overwrites it.
        /// </summary>
        System.Threading.Thread m_thThread = null;
        public delegate bool _OnAddManualRB(object sender, int channelIndex, double x);
        public event _OnAddManualRB OnAddManualRB;

        /// <summary>
        /// Runs when the plot reports a manual RB click at x. It is ignored while an earlier
        /// operation has IsBusy set; otherwise x is boxed and handed to a new thread running
        /// AddManualRB.
        /// </summary>
        private void plot_OnAddManualRB(object sender, double x)
        {
            if (IsBusy)
            {
                return;
            }
            m_thThread = new Thread(tsAddMRB);
            m_thThread.Start(x);
        }
        public delegate bool _OnRemoveManualRB(object sender, int channelIndex, double x);
        public event _OnRemoveManualRB OnRemoveManualRB;

        /// <summary>
        /// Same pattern as the add handler, but the new thread runs RemoveManualRB.
        /// </summary>
        private void plot_OnRemoveManualRB(object sender, double x)
        {
            if (IsBusy)
            {
                return;
            }
            m_thThread = new Thread(tsRemoveMRB);
            m_thThread.Start(x);
        }

        /// <summary>
        /// Worker-thread body. It shows the busy dialog through the dispatcher and records x in
        /// listX before the subscriber is asked, whatever the subscriber returns. It then
        /// recalculates peaks on the UI thread, with the worker blocking on Dispatcher.Invoke, only
        /// when the subscriber returns true. With no subscriber, only IsBusy is toggled.
        /// </summary>
        private void AddManualRB(object objX)
        {
            IsBusy = true;
            // Unboxing requires the thread argument to be a boxed double, which is what
            // plot_OnAddManualRB passes.
            double x = (double)objX;
            if (OnAddManualRB != null)
            {
                PrepareForOperation(LocalizedStrings.GetLocalizedString("IDS_PLZ_WAIT_SYSTEM_INSERT_RB"));
                listX.Add(x);
                if (OnAddManualRB(this, ChannelIndex, x))
                {
                    Dispatcher.Invoke(new Action(() => RecalculatePeaks(false)));
                }
                FinalizeOperation();
            }
            IsBusy = false;
        }

        /// <summary>
        /// Mirror of AddManualRB. The subscriber is asked even when x is not in listX; listX
        /// shrinks only on an exact double match with a stored position.
        /// </summary>
        private void RemoveManualRB(object objX)
        {
            IsBusy = true;
            double x = (double)objX;
            if (OnRemoveManualRB != null)
            {
                PrepareForOperation(LocalizedStrings.GetLocalizedString("IDS_PLZ_WAIT_SYSTEM_REMOVE_RB"));
                if (listX.Contains(x))
                {
                    listX.Remove(x);
                }
                if (OnRemoveManualRB(this, ChannelIndex, x))
                {
                    Dispatcher.Invoke(new Action(() => RecalculatePeaks(false)));
                }
                FinalizeOperation();
            }   
            IsBusy = false;
        }
        public bool IsBusy
        {
            get { return m_isBusy; }
            set { m_isBusy = value; }
        }
        private delegate void DelegatePrepareForOperation(string msg);
        DelegatePrepareForOperation _PrepareForOperation;
        /// <summary>
        /// On the UI thread it shows the busy dialog with msg and saves the plot's display mode.
        /// From any other thread it re-dispatches itself synchronously, so the worker waits until
        /// the dialog is up.
        /// </summary>
        private void PrepareForOperation(string msg)
        {
            if (!GenUtil.IsInvokeRequired())
            {
                NorleZa.ShowBusyDialog.Start(msg);
                m_lastDispMode = plot.DisplayMode;
            }
            else
            {
                Dispatcher.Invoke(_PrepareForOperation, new object[] { msg });
            }
        }

        private delegate void DelegateFinalizeOperation();
        DelegateFinalizeOperation _FinalizeOperation;
        /// <summary>
        /// Restores the display mode saved by PrepareForOperation and closes the busy dialog.
        /// Called without a preceding PrepareForOperation, it would restore m_lastDispMode's
        /// default value.
        /// </summary>
        private void FinalizeOperation()
        {
            if (!GenUtil.IsInvokeRequired())
            {
                plot.DisplayMode = m_lastDispMode;
                NorleZa.ShowBusyDialog.Stop();
            }
            else
            {
                Dispatcher.Invoke(_FinalizeOperation);
            }
        }
        #endregion
        #region Column widths and order

        /// <summary>
        /// Matches by display position, not column identity: the column whose DisplayIndex equals
        /// the field's DisplayIndex receives the new title. If no column has that position, no
        /// header changes.
        /// </summary>
        void m_gridData_OnColumnHeaderChanged(object sender, UserPreference.ResultField fieldInfo)
        {
            //update xaml grid column header
            for (int i = 0; i < dgTable.Columns.Count; i++)
            {
                if (dgTable.Columns[i].DisplayIndex == fieldInfo.DisplayIndex)
                {
                    dgTable.Columns[i].Header = fieldInfo.FieldTitle;
                    break;
                }
            }
        }
        private void dgTable_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {
            OnUserPreference();
        }

        private void dgTable_OnColumnWidthChanged(object sender, int index)
        {
            OnUserPreference();
        }
        /// <summary>
        /// Copies each column's actual width and display position back into its ResultField,
        /// finding the field from the header text through GridData's title table. Columns whose
        /// header matches no title are skipped. It returns early while UpdateColumnWidthOrder is
        /// applying stored values, because setting DisplayIndex there raises ColumnReordered.
        /// </summary>
        private void OnUserPreference()
        {
            if (m_updatingColumnWidthOrder)
            {
                return;
            }
            List<UserPreference.ResultField> infos = m_gridData.Fields;
            foreach (DataGridColumn dgColumn in dgTable.Columns)
            {
                if (dgColumn == null)
                {
                    continue;
                }
                int index = -1;
                // Lookup is by header text against the titles GridData currently holds; a header
                // with no matching title gives null and the column is left out.
                UserPreference.ResultField info = m_gridData.GetField(dgColumn.Header.ToString(), ref index);
                if (info == null)
                {
                    continue;
                }                
                info.Width = dgColumn.ActualWidth;
                info.DisplayIndex = dgColumn.DisplayIndex;
            }
            // Listeners are notified only after every column has been written back, so they see a
            // complete set of widths and indices.
            if (OnUserPreferenceChanged != null)
            {
                OnUserPreferenceChanged(this, ChannelIndex);
            }
        }
        private volatile bool m_updatingColumnWidthOrder = false;
        /// <summary>
        /// For each display position i, finds the first field whose DisplayIndex is i and takes the
        /// column at that field's list position k. InitializeColumns creates columns in field
        /// order, so column k belongs to field k. Example: if field 3 stores DisplayIndex 0, column
        /// 3 is moved to position 0. Negative indices and widths of zero or less keep the column's
        /// current value.
        /// </summary>
        public void UpdateColumnWidthOrder()
        {
            m_updatingColumnWidthOrder = true;
            List<UserPreference.ResultField> fields = m_gridData.Fields;
            for (int i = 0; i < dgTable.Columns.Count; i++)
            {
                int k = 0;
                for (k = 0; k < fields.Count; k++)
                {
                    if (fields[k].DisplayIndex == i)
                    {
                        break;
                    }
                }
                if (k >= fields.Count)
                {
                    continue;
                }
                DataGridColumn dgColumn = dgTable.Columns[k];
                if (dgColumn == null)
                {
                    continue;
                }
                int index = -1;
                UserPreference.ResultField resultField = m_gridData.GetField(dgColumn.Header.ToString(), ref index);
                if (resultField == null)
                {
                    continue;
                }
                if (resultField.DisplayIndex != i)
                {
                    // The field found by header text should be the one found by position; a
                    // mismatch is only logged, and that field's own stored values are still
                    // applied.
                    FileDbHandler.DebugLog.Add("[ERROR] - ControlChannelGraph:: Field index is invalid for " + resultField.FieldTitle);
                }
                if (resultField.DisplayIndex >= 0)
                {
                    dgColumn.DisplayIndex = resultField.DisplayIndex;
                }
                if (resultField.Width > 0)
                {
                    dgColumn.Width = resultField.Width;
                }
            }
            m_updatingColumnWidthOrder = false;
        }

        /// <summary>
        /// Hands the shared list to GridData, which rebuilds its title table and re-renders rows,
        /// then creates one text column per field in list order. Column i binds to FieldValues[i],
        /// so field order and row value order must stay identical. Sorting is turned off so the
        /// visible row order stays the list order that selection sync relies on.
        /// </summary>
        private void InitializeColumns()
        {           
            m_gridData.Fields = m_resultFieldsShared;
            dgTable.Columns.Clear();
                      
            List<UserPreference.ResultField> fields = m_gridData.Fields;
            for (int i = 0; i < fields.Count; i++)
            {                
                DataGridTextColumn bCol = new DataGridTextColumn();
                string header = fields[i].FieldTitle;
                string locHeader = LocalizedStrings.GetLocalizedColumnHeader(header);
                // The header is the localized form of FieldTitle, while header lookups in
                // OnUserPreference and UpdateColumnWidthOrder go through GridData's title table.
                bCol.Header = LocalizedStrings.GetLocalizedColumnHeader(header);
                System.Windows.Data.Binding abinding = null;
                abinding = new System.Windows.Data.Binding("FieldValues[" + i.ToString() + "]");
                bCol.Binding = abinding;
                bCol.CanUserSort = false;
                dgTable.Columns.Add(bCol);
                System.Windows.HorizontalAlignment hAlignment = System.Windows.HorizontalAlignment.Left;
                // Center maps to Center and Far to Right; Near and any other value keep Left.
                switch (fields[i].DefaultAlignment)
                {
                    case System.Drawing.StringAlignment.Center:
                        hAlignment = System.Windows.HorizontalAlignment.Center;
                        break;
                    case System.Drawing.StringAlignment.Far:
                        hAlignment = System.Windows.HorizontalAlignment.Right;
                        break;
                }
                System.Windows.Style cellStyle;
                // When the column already has an element style, the new style is based on it so
                // its setters are kept; otherwise it starts empty.
                if (bCol.ElementStyle == null)
                {
                    cellStyle = new System.Windows.Style();
                }
                else
                {
                    cellStyle = new System.Windows.Style(bCol.ElementStyle.TargetType, bCol.ElementStyle);
                }
                cellStyle.Setters.Add(new Setter(System.Windows.FrameworkElement.HorizontalAlignmentProperty, hAlignment));
                bCol.ElementStyle = cellStyle;
            }
            // Reapplies stored widths and order now that the columns exist; the flag it sets keeps
            // the resulting reorder events from writing back.
            UpdateColumnWidthOrder();
        }
        #endregion
        #region Graph and table sync
        /// <summary>
        /// The table's row index is passed straight to the plot as the peak index to highlight;
        /// SelectedIndex is -1 when the selection is cleared.
        /// </summary>
        private void dgTable_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            plot.HighlightPeak(dgTable.SelectedIndex, true);
        }

        /// <summary>
        /// Selects and scrolls to the row at the plot's peak index. Indices outside the table are
        /// ignored, and the method returns true in every case.
        /// </summary>
        private bool plot_OnSelectPeak(int intPeakIndex)
        {
            if (intPeakIndex >= 0 && intPeakIndex < dgTable.Items.Count)
            {
                dgTable.SelectedIndex = intPeakIndex;
                dgTable.ScrollIntoView(dgTable.SelectedItem);
            }
            return true;
        }

        /// <summary>
        /// Refuses the drag (returns false) when peak editing is off or nobody subscribes;
        /// otherwise the subscriber's answer goes back to the plot.
        /// </summary>
        private bool plot_OnPeakPositionChanged(object sender, string peakId, double newPosition)
        {
            if (!EnablePeakEdit)
            {
                return false;
            }
            if (OnPeakPositionChanged != null)
            {
                return OnPeakPositionChanged(this, ChannelIndex, peakId, newPosition);
            }
            return false;
        }

        /// <summary>
        /// Returns false with no subscriber, otherwise whatever the subscriber returns for this
        /// channel.
        /// </summary>
        private bool plot_OnUnlockAll(object sender)
        {
            if (OnUnlockAllPeaks != null)
            {
                return OnUnlockAllPeaks(this, ChannelIndex);
            }
            return false;
        }

        #endregion

        GalmeTro.GraphControl.GraphControlDisplayMode m_lastDispMode;
        /// <summary>
        /// Clears the plot, then re-adds the current title label.
        /// </summary>
        public void Clear()
        {
            plot.Clear();
            SetTitle(Title);
        }

        /// <summary>
        /// Drops all rows, including manual RB rows, and rebinds so the grid shows the empty list.
        /// </summary>
        public void ClearSampleResults()
        {
            m_gridData.Clear();
            UpdateTable();
        }
        public void ZoomToFit()
        {
            plot.ZoomToFit();
        }
        public void SetXAxisSpan(double xMin, double xMax)
        {
            plot.SetXAxisSpan(xMin, xMax);
        }

        public void SetYAxisSpan(double yMin, double yMax)
        {
            plot.SetYAxisSpan(yMin, yMax);
        }
        public void ShowFullScreenButton(bool bShow)
        {
        }
        public void ShowToolBar(bool bShowToolGrid)
        {
            plot.ToolBarVisibility = bShowToolGrid;
        }
        /// <summary>
        /// The plot row takes the remaining height (star sizing); the table row is fixed at 200
        /// pixels when shown and 0 pixels when hidden.
        /// </summary>
        public void ShowPeakTable(bool bShowToolGrid)
        {
            dgTable.Visibility = bShowToolGrid ? Visibility.Visible : Visibility.Collapsed;
            if (bShowToolGrid)
            {
                outerGrid.RowDefinitions[0].SetValue(RowDefinition.HeightProperty, new GridLength(100.0, GridUnitType.Star));
                outerGrid.RowDefinitions[1].SetValue(RowDefinition.HeightProperty, new GridLength(200.0, GridUnitType.Pixel));
            }
            else
            {
                outerGrid.RowDefinitions[0].SetValue(RowDefinition.HeightProperty, new GridLength(100.0, GridUnitType.Star));
                outerGrid.RowDefinitions[1].SetValue(RowDefinition.HeightProperty, new GridLength(0.0, GridUnitType.Pixel));
            }
        }
        /// <summary>
        /// Appends a point to source 0. Any exception from the plot is swallowed, so a rejected
        /// point is simply lost.
        /// </summary>
        public void AddPoint(double x, double y)
        {
            try
            {
                plot.AddPoint(0, x, y);
            }
            catch
            {
            }
        }

        /// <summary>
        /// dataViewIndex arrives zero-based and is made one-based. If the plot has no view at that
        /// position yet, a view named "View" plus the number is created with time and signal axes,
        /// and the index becomes AddDataView's return value. Example: entry 0 becomes 1, and with
        /// no views yet "View1" is created. The channel's lists replace m_xValues and m_yValues, so
        /// later peak work uses the last channel added.
        /// </summary>
        public void AddChannel(RSTReader.ChannelData channelData, int dataViewIndex)
        {
            dataViewIndex++;
            int nScources;
            double[] arrX;
            double[] arrY;

            if (plot.GetDataViewCount() <= dataViewIndex - 1)
            {
                string viewName = "View" + dataViewIndex.ToString();
                dataViewIndex = plot.AddDataView(viewName);
                plot.AddXAxis(viewName, LocalizedStrings.GetLocalizedString("IDS_TIME"), true);
                plot.AddYAxis(viewName, LocalizedStrings.GetLocalizedString("IDS_DETECTOR_SIGNAL"), true);
            }

            // Yellow is only a placeholder; the returned source number picks the real color from
            // m_colors on the next line.
            nScources = plot.AddChannel("ACATestChannel", channelData.ChannelName, System.Drawing.Color.Yellow);
            plot.SetChannelColor(nScources, m_colors[nScources]);

            List<double> ylist = channelData.YValues;            
            arrX = channelData.XValues.ToArray();
            arrY = ylist.ToArray();
            plot.AddDataArray(nScources, arrX, arrY);
            
            plot.SetDataViewName(dataViewIndex - 1, channelData.ChannelName);
            // Axis names are set on the channel itself only for view numbers above 1.
            if (dataViewIndex > 1)
            {
                var chart = plot.GetChannel(nScources);
                chart.XAxisName = LocalizedStrings.GetLocalizedString("IDS_TIME");
                chart.YAxisName = LocalizedStrings.GetLocalizedString("IDS_DETECTOR_SIGNAL");
            }
            m_xValues = channelData.XValues;
            m_yValues = channelData.YValues;
        }
        private delegate void DelegateReloadData();
        DelegateReloadData _ReloadData;
        GridData m_gridData = null;
        bool m_isBusy = false;

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (OnFullScreen != null)
            {
                OnFullScreen(this);
            }
        }

        /// <summary>
        /// Replays recorded manual RB points by calling the remove subscriber for each one and then
        /// the add subscriber for each, using a copy of listX. Both events are raised without a
        /// null check, so subscribers must exist. The handlers' results are ignored, and only
        /// ReloadData runs afterwards, not RecalculatePeaks. With an empty listX nothing happens.
        /// </summary>
        public void RefreshMRB()
        {
            List<double> listTempx = new List<double>(listX);
            if (listTempx.Count == 0)
            {
                return;
            }
            foreach (double x in listX)
            {
                OnRemoveManualRB(this, ChannelIndex, x);
            }
            foreach (double x in listTempx)
            {
                OnAddManualRB(this, ChannelIndex, x);
            }
            ReloadData();
        }

        /// <summary>
        /// Does nothing until AddChannel has supplied data. It reloads the peak settings from the
        /// offline method, has OfflineResultsHandler recalculate this channel's peaks, and redraws
        /// source 0 with raw or smoothed values. m_yValues is set to the drawn curve, so
        /// DisplayPeak reads peak heights from the same smoothed data. ReloadData then refreshes
        /// the table and annotations.
        /// </summary>
        public void RecalculatePeaks(bool bIsFromRSTLoad = false)
        {
            if (m_xValues == null || m_yValues == null)
            {
                return;
            }
            m_peakSettings = Model.Results.OfflineActiveResult.Instance.MethodData.GetPeakSettings(ChannelIndex);
            OfflineResultsHandler.Instance.CalculatePeaks(ChannelIndex, bIsFromRSTLoad);
            RSTReader.ChannelsData1 result = Model.Results.OfflineActiveResult.Instance.RSTData.m_Result.GetChannelsData(ChannelIndex);
            if (result != null)
            {
                List<double> listYValuesNew = result.RawData.YValues;
                // MovingAverage and SavitskyGolay each use their own point count from the
                // settings; any other smoothing setting leaves the raw y values.
                if (m_peakSettings.Smoothing == Smoothing.MovingAverage)
                {
                    listYValuesNew = OfflineResultsHandler.GetSmoothedData(result.RawData.YValues, m_peakSettings.MovingAverageSmoothingPoints);
                }
                else if (m_peakSettings.Smoothing == Smoothing.SavitskyGolay)
                {
                    listYValuesNew = SovitskyGolay.GetSmoothedValue(result.RawData.YValues, m_peakSettings.SavitskyGolaySmoothingPoints);
                }
                m_yValues = listYValuesNew;
                plot.RefreshXAndYValues(result.RawData.XValues.ToArray(), listYValuesNew.ToArray(), 0);
            }
            ReloadData();
        }

        /// <summary>
        /// Re-dispatches itself synchronously when called off the UI thread. The order matters.
        /// MeasurePeakBy is set first so rows render in the current mode, and DisplayOfflineResults
        /// rebuilds manual RB rows and attaches results. SetPeaks then needs those RB rows in place
        /// to skip them, and ShowPeaks draws from the finished rows.
        /// </summary>
        public void ReloadData()
        {
            if (GenUtil.IsInvokeRequired())
            {
                _ReloadData = ReloadData;
                Dispatcher.Invoke(_ReloadData);
                return;
            }
            List<PeakIntegrater.PeakInfo> peakList = OfflineResultsHandler.Instance.GetPeaks(ChannelIndex);
            MeasurePeakBy = m_peakSettings.MeasurePeak;
            DisplayOfflineResults();
            SetPeaks(peakList);
            ShowPeaks(ChannelIndex);
        }

        /// <summary>
        /// For each sample in the current sequence result and each of its replicates for this
        /// channel, finds the existing row by sequence row id and replicate number and attaches the
        /// replicate result. Missing rows are skipped, not created. Manual RB rows are removed
        /// first and re-inserted at the end. Any exception is swallowed, which can leave rows half
        /// updated.
        /// </summary>
        public void DisplayOfflineResults()
        {
            try
            {
                RemoveManualRBRows();

                List<Model.Results.SampleResult> sampResults = OfflineResultsHandler.Instance.CurrentSequenceResult.SampleResults;
                for (int i = 0; i < sampResults.Count; i++)
                {
                    Model.Results.SampleResult sampResult = sampResults[i];
                    Model.Results.SampleChannelResult channelResult = sampResult.GetSampleChannelResult(m_channelIndex);
                    for (int j = 0; j < channelResult.ReplicateResults.Count; j++)
                    {
                        Model.Results.ReplicateResult repResult = channelResult.ReplicateResults[j];
                        GridRowData rowData = GetRowData(sampResult.SeqRowId, repResult.RepNo);
                        if (rowData == null)
                        {
                            continue;
                        }
                        rowData.ConversionFactor = ConversionFactor;
                        // Averages are attached only to the row of the last replicate: with
                        // NumReps 3, only replicate 3 shows the channel result columns.
                        if (repResult.RepNo == sampResult.NumReps)
                        {
                            rowData.ChannelResult = channelResult;
                        }
                        rowData.ReplResult = repResult;
                    }
                }

                AddManualRBRows();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Removes every manual RB row from the grid data. It also empties listX, so RefreshMRB has
        /// nothing to replay until AddManualRB records new positions.
        /// </summary>
        public void RemoveManualRBRows()
        {
            try
            {
                for (int i = 0; i < m_gridData.RowData.Count; i++)
                {
                    if (m_gridData.RowData[i].IsManualRB)
                    {
                        m_gridData.RowData.RemoveAt(i);
                        // Stepping back keeps the row that shifted into slot i from being skipped
                        // after RemoveAt.
                        i--;
                    }
                }
                listX.Clear();
            }
            catch { 
            }


        }
        /// <summary>
        /// Inserts one row per manual RB entry stored in this channel's RST result. Each row goes
        /// before the first non-RB row whose peak info is null or whose PeakMaxAtX is at or after
        /// the entry's time, or at the end when no such row exists. Example: non-RB peaks at 10 and
        /// 20 and an entry at 15 put the RB row at index 1. Exceptions are swallowed.
        /// </summary>
        public void AddManualRBRows()
        {
            try
            {
                RSTReader.ChannelsData1 result = Model.Results.OfflineActiveResult.Instance.RSTData.m_Result.GetChannelsData(ChannelIndex);
                if (result != null && result.ManualRB.ManualRBInfoData.Count > 0)
                {
                    for (int i = 0; i < result.ManualRB.ManualRBInfoData.Count; i++)
                    {
                        ManualRBInfo mrb = result.ManualRB.ManualRBInfoData[i];
                        int j = 0;
                        for (j = 0; j < m_gridData.RowData.Count; j++)
                        {
                            if (m_gridData.RowData[j].IsManualRB == false)
                            {
                                if (m_gridData.RowData[j].PeakInfo == null || m_gridData.RowData[j].PeakInfo.PeakMaxAtX >= mrb.Time)
                                {
                                    break;
                                }
                            }
                        }
                        GridRowData gridRowData = null;
                        if (j >= m_gridData.RowData.Count)
                        {
                            gridRowData = m_gridData.AddNewRow();
                        }
                        else
                        {
                            gridRowData = m_gridData.InsertNewRow(j);
                        }
                        // The x, baseline and timestamp are set before IsManualRB, because setting
                        // IsManualRB renders the row's fixed RB text and needs the baseline and
                        // timestamp already in place.
                        gridRowData.ManualRBX = mrb.Time;
                        gridRowData.ManualRBY = mrb.BaselineValue;
                        gridRowData.ManualRBTimeStamp = mrb.TimeStamp;
                        gridRowData.IsManualRB = true;
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Walks peakList and the rows together, skipping manual RB rows, so the i-th peak lands in
        /// the i-th non-RB row; no rows are created here. Example: rows [P, RB, P, P] with two
        /// peaks give rows 0 and 2 the peaks, and row 3 is cleared. Leftover non-RB rows lose their
        /// peak, channel and replicate results. Errors are logged and the rest of the work is
        /// skipped.
        /// </summary>
        public void SetPeaks(List<PeakIntegrater.PeakInfo> peakList)
        {
            try
            {
                //1. fill info from peakList
                int peakRow = 0;
                for (int i = 0; i < peakList.Count; i++)
                {
                    GridRowData gridRowData = null;
                    //1.1 find peak row
                    if (peakRow < PeakList.Count)
                    {
                        for (; peakRow < PeakList.Count; peakRow++)
                        {
                            if (PeakList[peakRow].IsManualRB == false)
                            {
                                break;
                            }
                        }
                        gridRowData = PeakList[peakRow];
                    }
                    if (gridRowData != null)
                    {
                        gridRowData.ConversionFactor = ConversionFactor;
                        gridRowData.PeakInfo = peakList[i];
                    }
                    peakRow++;
                }
                //3. fill remaining peak rows as empty
                for (; peakRow < PeakList.Count; peakRow++)
                {
                    if (PeakList[peakRow].IsManualRB == false)
                    {
                        PeakList[peakRow].PeakInfo = null;
                        PeakList[peakRow].ChannelResult = null;
                        PeakList[peakRow].ReplResult = null;
                    }
                }
            }
            catch (System.Exception ex)
            {
                FileDbHandler.DebugLog.Add("ControlChannelGraph::SetPeaks() has error - " + ex.Message);
            }
        }
        /// <summary>
        /// Rebuilds every annotation: it clears them, re-adds the title, draws each row, then
        /// rebinds the table and refreshes the plot. channelIndex decides which peak settings
        /// DisplayPeak uses.
        /// </summary>
        public void ShowPeaks(int channelIndex)
        {
            if (PeakList == null)
            {
                return;
            }            
            plot.ClearAnnotations();
            SetTitle(Title);
            for (int i = 0; i < PeakList.Count; i++)
            {
                DisplayPeak(PeakList[i], channelIndex);
            }
            UpdateTable();
            plot.Refresh();
        }


        /// <summary>
        /// Setting the source to null first makes the grid re-read the same list object, which
        /// raises no change notifications of its own.
        /// </summary>
        public void UpdateTable()
        {
            dgTable.ItemsSource = null;
            dgTable.ItemsSource = PeakList;
        }
        /// <summary>
        /// Non-RB rows are drawn only when they have a sequence row. RB rows get a magenta "M-RB"
        /// marker at ManualRBX, with its y argument midway between the highest signal value and the
        /// baseline. Example: a maximum of 100 and a baseline of 20 give 60, and the baseline 20 is
        /// passed as well.
        /// </summary>
        public void DisplayPeak(GridRowData gridRowData, int channelIndex)
        {
            if (!gridRowData.IsManualRB)
            {
                if (gridRowData.SeqRow != null)
                {
                    DisplayPeak(gridRowData.PeakInfo, gridRowData.SeqRow.SampleName, channelIndex);
                }
                return;
            }
            double y = m_yValues.Max();
            plot.AddAnnotation("M-RB", "M-RB", gridRowData.ManualRBX, (y + gridRowData.ManualRBY) / 2, gridRowData.ManualRBY, System.Drawing.Color.Magenta, true);
        }
        /// <summary>
        /// Draws one peak's region and label. Peaks are skipped when the start is negative, the end
        /// is at or beyond the number of signal values, or the start lies after the end. The
        /// label's y is the signal at the truncated max position. Its base is the straight baseline
        /// under the max, interpolated between the start and end baseline values.
        /// </summary>
        public void DisplayPeak(PeakIntegrater.PeakInfo peakInfo,string Sample_Name, int channelIndex)
        {
            if (peakInfo == null)
            {
                return;
            }
            RSTReader.RSTMethodPeakSettings peakSettings = null;
            // While the state machine is not Idle, settings come from the online detector
            // configuration indexed by the channelIndex argument; otherwise they come from the
            // offline method for the ChannelIndex property.
            if ((ACA3700StateMachineController.Status != ACA3700StateMachine.SMStatus.Idle))
            {
                peakSettings = OnlineActiveConfig.DetectorSettings[channelIndex].MethodPeakSettings;
            }
            else
            {
                peakSettings = Model.Results.OfflineActiveResult.Instance.MethodData.GetPeakSettings(ChannelIndex);
            }
            System.Double x1 = peakInfo.PeakStartX;
            System.Double x2 = peakInfo.PeakEndX;
            System.Double xmax = peakInfo.PeakMaxAtX;
            if ((int)x1 < 0 || x2 >= m_yValues.Count || x1 > x2)
            {
                return;
            }

            plot.AddPeakInformation(peakInfo.PeakIndex, x1, x2, xmax, peakInfo.BaseLineStartValue, peakInfo.BaseLineEndValue);
            double dBase1 = peakInfo.BaseLineStartValue;
            double dBase2 = peakInfo.BaseLineEndValue;
            int h = (int)xmax;
            double pp = m_yValues[h];
            //y base line estimate
            double c = dBase1 + (xmax - x1) * (dBase2 - dBase1) / (x2 - x1);
            System.Drawing.Color color = System.Drawing.Color.Green;
            // Back-marked peaks are labeled dark red and all others green.
            if (peakInfo.MarkingType == PeakIntegrater.Marking.Back)
            {
                color = System.Drawing.Color.DarkRed;
            }
            string annotation="";
            // With DisplaySampleNames on, the label is the peak name followed by a space and the
            // sample name.
            if (peakSettings.DisplaySampleNames)
            {              
              annotation = peakInfo.PeakName + " " + Sample_Name;
            }
            else
            {
               annotation = peakInfo.PeakName;
            }
            plot.AddAnnotation(peakInfo.PeakName, annotation, xmax, pp, c, color);
        }
        public void SetReplicateInfo(Model.Sequence.SequenceRow seqRow, int currRep, MeasurePeakBy measurePeakBy)
        {
            SetReplicateInfo(seqRow, currRep, measurePeakBy, true);
        }
        /// <summary>
        /// Finds the row for this sequence row and replicate and appends a new one when missing, so
        /// calling it once per replicate builds the table in run order. Setting MeasurePeakBy and
        /// SeqRow each re-render parts of the row. Pass false for updateTableDisplay to batch
        /// several calls before one UpdateTable.
        /// </summary>
        public void SetReplicateInfo(Model.Sequence.SequenceRow seqRow, int currRep, MeasurePeakBy measurePeakBy, bool updateTableDisplay)
        {            
            if (seqRow == null)
            {
                return;
            }
            GridRowData rowData = GetRowData(seqRow.RowId, currRep);
            if (rowData == null)
            {
                rowData = m_gridData.AddNewRow();
            }
            rowData.ConversionFactor = ConversionFactor;
            rowData.MeasurePeakBy = measurePeakBy;
            rowData.SeqRow = seqRow;
            rowData.RepId = currRep;  
            if (updateTableDisplay)
            {
                UpdateTable();
            }
        }
        public void SetPeakInfoForReplicate(int sampleId, int channelIndex, int replicateId, PeakIntegrater.PeakInfo peakInfo, Model.Results.SampleChannelResult channelResult, Model.Results.ReplicateResult replResult, double carryOverPCT)
        {
            SetPeakInfoForReplicate(sampleId, channelIndex, replicateId, peakInfo, channelResult, replResult, carryOverPCT, true);
        }
        /// <summary>
        /// Updates only an existing row; with no row for sampleId and replicateId nothing happens.
        /// The channel result, which holds the averages, is attached only once replicateId reaches
        /// the sequence row's NumReps.
        /// </summary>
        public void SetPeakInfoForReplicate(int sampleId, int channelIndex, int replicateId, PeakIntegrater.PeakInfo peakInfo, Model.Results.SampleChannelResult channelResult, Model.Results.ReplicateResult replResult, double carryOverPCT, bool updateTableDisplay)
        {
            GridRowData rowData = GetRowData(sampleId, replicateId);
            if (rowData != null)
            {
                rowData.ConversionFactor = ConversionFactor;
                rowData.PeakInfo = peakInfo;
                if (rowData.SeqRow.NumReps <= replicateId)
                {
                    rowData.ChannelResult = channelResult;
                }
                rowData.ReplResult = replResult;      
                if (updateTableDisplay)
                {
                    UpdateTable();
                }   
            }
        }
        GridRowData GetRowData(int sampleId, int replicateId)
        {
            // Returns the first row whose sequence row id and replicate match, or null.
            return m_gridData.GetRowData(sampleId, replicateId);
        }
        /// <summary>
        /// Stores the title and adds it to the plot as a label.
        /// </summary>
        public void SetTitle(string title)
        {
            Title = title;
            plot.AddLable(title, title, true);
        }
        public void SetGridType(bool bMajorMinor)
        {
            plot.ShowMinorGrid(bMajorMinor);
        }
        public System.Drawing.Bitmap GetBitmap()
        {
            return plot.GetBitmap();
        }

        /// <summary>
        /// Builds the print or export table. Headers are the checked fields, in config order, that
        /// also exist in the grid, followed by two trailing columns for channel result and channel
        /// name. Colindex records each header's position in FieldValues. Manual RB rows are always
        /// included. Other rows are dropped when they lack a sequence row or their sample type's
        /// group is excluded by config. The method returns true once it completes.
        /// </summary>
        public bool GetTableData(Model.PrintExportBase config, out List<string> lstHeaders, out List<List<string>> lstTableData, out List<System.Drawing.StringAlignment> lstAlignments, bool isPrinter)
        {
            List<UserPreference.ResultField> lstFields = config.ExportPrintResultFieldArray;
            lstHeaders = new List<string>();
            lstAlignments = new List<System.Drawing.StringAlignment>();
            //Get the Header text and it Columnindex for accessing the corresponding data.
            List<Int32> Colindex = new List<Int32>();
            int fieldIndex = -1;
            string title;
            for (int i = 0; i < lstFields.Count; i++)
            {
                if (!lstFields[i].Checked) continue;
                // fieldIndex receives the field's position in the grid's field list, which is also
                // its position in each row's FieldValues.
                UserPreference.ResultField resultField = m_gridData.GetField(lstFields[i].ResultFieldEnum, ref fieldIndex);
                if (resultField == null) continue;
                title = lstFields[i].FieldTitle;
                lstAlignments.Add(resultField.DefaultAlignment);
                lstHeaders.Add(title);
                Colindex.Add(fieldIndex);
            }
            //channel result header
            lstAlignments.Add(System.Drawing.StringAlignment.Near);
            lstHeaders.Add(LocalizedStrings.GetLocalizedString("IDS_PRINT_CHANNEL_RESULT"));
            //channel name header
            lstAlignments.Add(System.Drawing.StringAlignment.Near);
            lstHeaders.Add(LocalizedStrings.GetLocalizedString("IDS_PRINT_CHANNEL_NAME"));

            //Get Table Data
            lstTableData = new List<List<string>>();
            int Cols = Colindex.Count;
            int Rows = m_gridData.RowData.Count;
            for (int iRow = 0; iRow < Rows; iRow++)
            {
                // Calibrant standards, blank baseline, check and QC types, and unknowns are each
                // gated by their own config flag; sample types not listed are never filtered.
                bool filter = false;
                if (!PeakList[iRow].IsManualRB)
                {
                    if (PeakList[iRow].SeqRow == null)
                    {
                        continue;
                    }
                    //Check if filter is required
                    switch (PeakList[iRow].SeqRow.SampleType)
                    {
                        case RSTReader.SampleType.EXT_STD_1:
                        case RSTReader.SampleType.EXT_STD_2:
                        case RSTReader.SampleType.EXT_STD_3:
                        case RSTReader.SampleType.EXT_STD_4:
                        case RSTReader.SampleType.STD1:
                        case RSTReader.SampleType.STD2:
                        case RSTReader.SampleType.STD3:
                        case RSTReader.SampleType.STD4:
                        case RSTReader.SampleType.ISI_STD_1:
                        case RSTReader.SampleType.ISI_STD_2:
                        case RSTReader.SampleType.ISI_STD_3:
                        case RSTReader.SampleType.ISI_STD_4:
                            filter = !config.IncludeCalibrants;
                            break;
                        case RSTReader.SampleType.BLANK_BASELINE:
                            filter = !config.IncludeBlankBaseline;
                            break;
                         case RSTReader.SampleType.CHECK_STD:
                        case RSTReader.SampleType.CHECK1:
                        case RSTReader.SampleType.CHECK2:
                        case RSTReader.SampleType.CHECK3:
                        case RSTReader.SampleType.CHECK4:
                        case RSTReader.SampleType.CHECK5:
                        case RSTReader.SampleType.CHECK6:
                        case RSTReader.SampleType.CHECK7:
                        case RSTReader.SampleType.CHECK8:
                        case RSTReader.SampleType.CHECK9:
                        case RSTReader.SampleType.CHECK10:
                        case RSTReader.SampleType.CHECK11:
                        case RSTReader.SampleType.CHECK12:
                        case RSTReader.SampleType.CHECK13:
                        case RSTReader.SampleType.CHECK14:
                        case RSTReader.SampleType.CHECK15:
                        case RSTReader.SampleType.CHECK16:
                        case RSTReader.SampleType.CHECK17:
                        case RSTReader.SampleType.CHECK18:
                        case RSTReader.SampleType.CHECK19:
                        case RSTReader.SampleType.CHECK20:
                        case RSTReader.SampleType.CHECK21:
                        case RSTReader.SampleType.OPT_PK1:
                            filter = !config.IncludeQC;
                            break;
                        case RSTReader.SampleType.UNKNOWN1:
                        case RSTReader.SampleType.UKNOWN2:
                        case RSTReader.SampleType.UNKNOWN3:
                        case RSTReader.SampleType.UNKNOWN4:
                        case RSTReader.SampleType.UNKNOWN5:
                            filter = !config.IncludeUnknowns;
                            break;
                    }
                    if (filter)
                    {
                        continue;
                    }
                }
                GridRowData row = m_gridData.RowData[iRow];
                List<string> lstValues = new List<string>();
                // These quote edits are written into the row's own FieldValues, so the on-screen
                // table shows them too until the row re-renders.
                if (!isPrinter)
                {
                    for (int i = 0; i < row.FieldValues.Count; i++)
                    {
                        // For export, a value containing a comma but no double quote is wrapped in
                        // double quotes, so 1,5 becomes "1,5".
                        if (row.FieldValues[i].Contains(",") && !row.FieldValues[i].Contains('"'))
                        {
                            row.FieldValues[i] = string.Format("{0}{1}{2}", '"', row.FieldValues[i], '"');
                        }
                    }
                }
                else
                {

                    for (int i = 0; i < row.FieldValues.Count; i++)
                    {
                        // For printing, a value containing both a comma and a double quote has
                        // each double quote replaced by the '\0' character.
                        if (row.FieldValues[i].Contains(",") && row.FieldValues[i].Contains('"'))
                        {
                            row.FieldValues[i] = row.FieldValues[i].Replace('"','\0');
                        }
                    }
                }
                //For fields
                for (int jCol = 0; jCol < Cols; jCol++)
                {
                    int ind = Colindex[jCol];
                    string val = row.FieldValues[ind];
                    lstValues.Add(val);
                }
                //for channel result and channel name
                String[] resultname = this.Title.Split(':');
                lstValues.Insert(Cols, resultname[0]);
                lstValues.Insert(Cols+1, resultname[1]);
                lstTableData.Add(lstValues);
            }
            return true;
        }


        /// <summary>
        /// Shows or hides the plot's manual RB buttons.
        /// </summary>
        public void ShowManualRBButtons(bool show)
        {
            plot.ShowManualRBButtions(show);
        }
        #region Property classes
        /// <summary>
        /// GridRowData used as DataSource for grid controls
        /// </summary>
        public class GridRowData
        {
            /// <summary>
            /// One table row. It is either a peak row rendered from up to four source objects, or a
            /// manual RB row with fixed text. FieldValues holds one string per entry of FieldInfos,
            /// in the same order, and the source property setters refresh only the fields that
            /// belong to that source.
            /// </summary>
            bool m_isManualRB = false;
            double m_manualRBX;
            public double ManualRBX
            {
                get
                {
                    return m_manualRBX;
                }
                set
                {
                    m_manualRBX = value;
                }
            }
             double m_manualRBY;
            public double ManualRBY
            {
                get
                {
                    return m_manualRBY;
                }
                set
                {
                    m_manualRBY = value;
                }
            }
             /// <summary>
             /// Starts at the time of construction; AddManualRBRows overwrites it with the stored
             /// manual RB timestamp.
             /// </summary>
             DateTime m_manualRBTimeStamp = DateTime.Now;
            public DateTime ManualRBTimeStamp
            {
                get
                {
                    return m_manualRBTimeStamp;
                }
                set
                {
                    m_manualRBTimeStamp = value;
                }
            }
            /// <summary>
            /// Setting true replaces FieldValues with the RB text. Setting false only clears the
            /// flag and leaves the old text until another Update call.
            /// </summary>
            public bool IsManualRB
            {
                get
                {
                    return m_isManualRB;
                }
                set
                {
                    m_isManualRB = value;
                    OnManualRB();
                }
            }
            List<string> m_fieldValues = new List<string>();
            public List<string> FieldValues
            {
                get
                {
                    return m_fieldValues;
                }
                set
                {
                    m_fieldValues = value;
                }
            }
            /// <summary>
            /// Assigning the field list re-renders every value: the RB text for RB rows, otherwise
            /// all four sources.
            /// </summary>
            List<UserPreference.ResultField> m_fieldInfos = null;
            public List<UserPreference.ResultField> FieldInfos
            {
                get
                {
                    return m_fieldInfos;
                }
                set
                {
                    m_fieldInfos = value;
                    UpdateAll();
                }
            }
            int m_seqRowId = 0;
            public int SeqRowId
            {
                get
                {
                    return m_seqRowId;
                }
                set
                {
                    m_seqRowId = value;
                }
            }

            int m_nRepId = 0;
            public int RepId
            {
                get
                {
                    return m_nRepId;
                }
                set
                {
                    m_nRepId = value;
                }
            }
            /// <summary>
            /// Changing the measure mode re-renders all fields, because response and concentration
            /// values depend on it.
            /// </summary>
            RSTReader.MeasurePeakBy m_MeasurePeakBy;
            public RSTReader.MeasurePeakBy MeasurePeakBy
            {
                get
                {
                    return m_MeasurePeakBy;
                }
                set
                {
                    m_MeasurePeakBy = value;
                    UpdateAll();
                }
            }

            /// <summary>
            /// Does not re-render; the factor is used the next time Update computes a
            /// concentration.
            /// </summary>
            double m_conversionFactor = 1.0;
            public double ConversionFactor
            {
                get
                {
                    return m_conversionFactor;
                }
                set
                {
                    m_conversionFactor = value;
                }
            }

            /// <summary>
            /// Each source setter re-renders only the fields whose ClassId names that source.
            /// </summary>
            Model.Sequence.SequenceRow m_seqRow = null;
            public Model.Sequence.SequenceRow SeqRow
            {
                get
                {
                    return m_seqRow;
                }
                set
                {
                    m_seqRow = value;
                    Update(ClassId.SequenceRow);
                }
            }
            PeakIntegrater.PeakInfo m_peakInfo = null;
            public PeakIntegrater.PeakInfo PeakInfo
            {
                get
                {
                    return m_peakInfo;
                }
                set
                {
                    m_peakInfo = value;
                    Update(ClassId.PeakInfo);
                }
            }
            Model.Results.SampleChannelResult m_channelResult = null;
            public Model.Results.SampleChannelResult ChannelResult
            {
                get
                {
                    return m_channelResult;
                }
                set
                {
                    m_channelResult = value;
                    Update(ClassId.ChannelResult);
                }
            }
            Model.Results.ReplicateResult m_replResult = null;
            public Model.Results.ReplicateResult ReplResult
            {
                get
                {
                    return m_replResult;
                }
                set
                {
                    m_replResult = value;
                    Update(ClassId.ReplicateResult);
                }
            }

            public GridRowData()
            {
            }

            public void UpdateAll()
            {
                if (m_isManualRB)
                {
                    OnManualRB();
                }
                else
                {
                    Update(ClassId.PeakInfo); Update(ClassId.SequenceRow); Update(ClassId.ChannelResult); Update(ClassId.ReplicateResult);
                }
            }
            /// <summary>
            /// Walks every field. Fields of the given class get a freshly computed string; other
            /// fields only get an empty placeholder when the list is still too short, so positions
            /// stay aligned with the columns. Example: on a fresh row with five fields where fields
            /// 1 and 3 belong to PeakInfo, Update(PeakInfo) produces ["", v1, "", v3, ""]. Nothing
            /// happens until FieldInfos is set.
            /// </summary>
            public void Update(UserPreference.ClassId classId)
            {
                if (m_fieldInfos == null)
                {
                    return;
                }
                for (int i = 0; i < m_fieldInfos.Count; i++)
                {
                    UserPreference.ResultField fieldInfo = m_fieldInfos[i];
                    string val = "";
                    if (fieldInfo.ClassId == classId)
                    {
                        object srcObj = GetDataSource(classId);
                        if (srcObj != null)
                        {
                            // Fields with a property name read that property from the source
                            // object through GenUtil.GetData; a null value shows as an empty
                            // string.
                            if (fieldInfo.PropertyName != "")
                            {
                                object objVal = GenUtil.GetData(srcObj, fieldInfo.PropertyName);
                                if (objVal != null)
                                {
                                    val = objVal.ToString();
                                }
                            }
                            else //specific cases
                            {
                                // Calculated fields with no property name. Responses come from the
                                // replicate result or the channel averages for the current
                                // MeasurePeakBy, and concentrations are multiplied by
                                // ConversionFactor. The number is formatted with DefaultPrecision
                                // decimals, so precision 2 turns 1.234 into "1.23". Fields not
                                // listed show 0 at that precision.
                                double dVal = 0.0;
                                switch (fieldInfo.ResultFieldEnum)
                                {
                                    case ResultFieldEnum.PeakResponse:
                                        if (ReplResult != null)
                                        {
                                            dVal = ReplResult.GetResponse(MeasurePeakBy);
                                        }
                                        break;
                                    case ResultFieldEnum.CalcConc:
                                        if (ReplResult != null)
                                        {
                                            dVal = ConversionFactor * ReplResult.GetCalcConc(MeasurePeakBy);
                                        }
                                        break;
                                    case ResultFieldEnum.AvgResponse:
                                        if (m_channelResult != null)
                                        {
                                            dVal = m_channelResult.GetAvgResponse(MeasurePeakBy);
                                        }
                                        break;
                                    case ResultFieldEnum.AvgCalcConc:
                                        if (m_channelResult != null)
                                        {
                                            dVal = ConversionFactor * m_channelResult.GetAvgCalcConc(MeasurePeakBy);
                                        }
                                        break;
                                    case ResultFieldEnum.PercentageRSD:
                                        if (m_channelResult != null)
                                        {
                                            dVal = m_channelResult.GetRSD(MeasurePeakBy);
                                        }
                                        break;
                                }
                                string format = "F" + fieldInfo.DefaultPrecision.ToString();
                                val = dVal.ToString(format);
                            }
                        }
                        else if (fieldInfo.ResultFieldEnum == ResultFieldEnum.Rep)
                        {
                            val = m_nRepId.ToString();
                        }
                        if (i >= m_fieldValues.Count)
                        {
                            m_fieldValues.Add(val);
                        }
                        else
                        {
                            m_fieldValues[i] = val;
                        }
                    }
                    else
                    {
                        if (i >= m_fieldValues.Count)
                        {
                            m_fieldValues.Add(val);
                        }
                    }
                }
            }
            /// <summary>
            /// Maps a ClassId to the source object this row holds for it; any other ClassId has no
            /// source.
            /// </summary>
            private object GetDataSource(UserPreference.ClassId classId)
            {
                switch (classId)
                {
                    case ClassId.PeakInfo:
                        return m_peakInfo;
                    case ClassId.SequenceRow:
                        return m_seqRow;
                    case ClassId.ChannelResult:
                        return m_channelResult;
                    case ClassId.ReplicateResult:
                        return m_replResult;
                    default:
                        return null;
                }
            }


            /// <summary>
            /// Rebuilds FieldValues from scratch with one fixed value per field for RB rows; fields
            /// not listed get an empty string. Response columns show the baseline value with one
            /// decimal, so 12.345 becomes "12.3". User3 shows the timestamp.
            /// </summary>
            void OnManualRB()
            {
                if (m_isManualRB == false)
                {
                    return;
                }
                if (m_fieldInfos == null)
                {
                    return;
                }
                m_fieldValues.Clear();
                for (int i = 0; i < m_fieldInfos.Count; i++)
                {
                    string val = "";
                    switch (m_fieldInfos[i].ResultFieldEnum)
                    {
                        case ResultFieldEnum.Peak:
                            val = "RB";
                            break;
                        case ResultFieldEnum.Cup:
                        case ResultFieldEnum.Rep:
                        case ResultFieldEnum.MDil:
                        case ResultFieldEnum.ADil:
                        case ResultFieldEnum.Wt:
                        case ResultFieldEnum.CalcConc:
                        case ResultFieldEnum.AvgCalcConc:
                            val = "-";
                            break;
                        case ResultFieldEnum.SplID:
                        case ResultFieldEnum.Type:
                            val = "RB-M";
                            break;
                        case ResultFieldEnum.SampleName:
                            val = "Manual RB";
                            break;
                        case ResultFieldEnum.PeakResponse:
                        case ResultFieldEnum.AvgResponse:
                            val = m_manualRBY.ToString("F1");
                            break;
                        case ResultFieldEnum.User3:
                            val = m_manualRBTimeStamp.ToString();
                            break;

                    }
                    m_fieldValues.Add(val);
                }
            }
        }
        /// <summary>
        /// Owns the shared field list and the row list. m_fieldTitleInfos maps each field's enum to
        /// its current title, and the control uses it to find the field behind a column header.
        /// </summary>
        public class GridData
        {
            public delegate void _OnColumnHeaderChanged(object sender, UserPreference.ResultField fieldInfo);
            public event _OnColumnHeaderChanged OnColumnHeaderChanged;
            /// <summary>
            /// GridData's own starting unit; the titles only change when FinalUnit is assigned.
            /// </summary>
            string m_finalUnit = "ppm";
            public string FinalUnit
            {
                get
                {
                    return m_finalUnit;
                }
                set
                {
                    m_finalUnit = value;
                    OnFinalUnitChanged();
                }
            }
            RSTReader.MeasurePeakBy m_measurePeakBy = RSTReader.MeasurePeakBy.Height;
            public RSTReader.MeasurePeakBy MeasurePeakBy
            {
                get
                {
                    return m_measurePeakBy;
                }
                set
                {
                    m_measurePeakBy = value;
                    OnMeasurePeakByChanged();
                }
            }
            List<UserPreference.ResultField> m_fields = new List<UserPreference.ResultField>();
            public List<UserPreference.ResultField> Fields
            {
                get
                {
                    return m_fields;
                }
                // Assigning goes through Initialize, which rebuilds the title table and re-renders
                // every existing row with the new list.
                set
                {
                    Initialize(value);
                }
            }
            List<GridRowData> m_rowData = new List<GridRowData>();
            public List<GridRowData> RowData
            {
                get
                {
                    return m_rowData;
                }
                set
                {
                    m_rowData = value;
                }
            }
            List<CommonUtils.DropListOption> m_fieldTitleInfos = new List<CommonUtils.DropListOption>();
            public GridData()
            {
            }
            /// <summary>
            /// Rebuilds the enum-to-title table in field order and gives every existing row the new
            /// list, which re-renders each row.
            /// </summary>
            public void Initialize(List<UserPreference.ResultField> srcfields)
            {
                m_fields = srcfields;
                m_fieldTitleInfos.Clear();
                for (int i = 0; i < srcfields.Count; i++)
                {
                    m_fieldTitleInfos.Add(new CommonUtils.DropListOption(srcfields[i].ResultFieldEnum, srcfields[i].FieldTitle));
                }
                for (int i = 0; i < m_rowData.Count; i++)
                {
                    m_rowData[i].FieldInfos = m_fields;
                }
                
            }
            /// <summary>
            /// Rewrites the calculated and average concentration titles with the unit in
            /// parentheses.
            /// </summary>
            public void OnFinalUnitChanged()
            {
                string calcConcStr = LocalizedStrings.GetLocalizedString("IDS_CAL") + "(" + FinalUnit + ")";
                string avgCalcConcStr = LocalizedStrings.GetLocalizedString("IDS_AVG_CAL") + "(" + FinalUnit + ")";
                SetColumnTitle(ResultFieldEnum.CalcConc, calcConcStr);
                SetColumnTitle(ResultFieldEnum.AvgCalcConc, avgCalcConcStr);
            }

            /// <summary>
            /// Copies the mode into every row, each of which re-renders, then retitles the response
            /// and average-response columns as height or area.
            /// </summary>
            void OnMeasurePeakByChanged()
            {
                for (int i = 0; i < RowData.Count; i++)
                {
                    RowData[i].MeasurePeakBy = m_measurePeakBy;
                }
                SetColumnTitle(ResultFieldEnum.PeakResponse, m_measurePeakBy == MeasurePeakBy.Height ? LocalizedStrings.GetLocalizedString("IDS_PEAK_HEIGHT") : LocalizedStrings.GetLocalizedString("IDS_PEAK_AREA"));
                SetColumnTitle(ResultFieldEnum.AvgResponse, m_measurePeakBy == MeasurePeakBy.Height ? LocalizedStrings.GetLocalizedString("IDS_AVG_HT") : LocalizedStrings.GetLocalizedString("IDS_AVG_AREA"));
            }

            /// <summary>
            /// Changes the shared ResultField title, keeps the title table in step so header
            /// lookups still succeed, and asks the control to rename the matching column. A field
            /// absent from the list leaves everything unchanged.
            /// </summary>
            private void SetColumnTitle(ResultFieldEnum field, string title)
            {
                int index = -1;
                UserPreference.ResultField resultField = GetField(field, ref index);
                if (resultField != null)
                {
                    resultField.FieldTitle = title;
                    //update drop list option.
                    CommonUtils.DropListOption opt = CommonUtils.DropListOption.Find(m_fieldTitleInfos, field);
                    if (opt != null)
                    {
                        opt.Text = title;
                    }
                    if (OnColumnHeaderChanged != null)
                    {
                        OnColumnHeaderChanged(this, resultField);
                    }
                }
            }

            public void Clear()
            {
                m_rowData.Clear();
            }
            /// <summary>
            /// Rows without a sequence row, such as manual RB rows, never match.
            /// </summary>
            public GridRowData GetRowData(int sampleId, int replicateId)
            {
                for (int i = 0; i < m_rowData.Count; i++)
                {
                    if (m_rowData[i].SeqRow != null && m_rowData[i].SeqRow.RowId == sampleId && m_rowData[i].RepId == replicateId)
                    {
                        return m_rowData[i];
                    }
                }
                return null;
            }
            public GridRowData AddNewRow()
            {
                return InsertNewRow(-1);
            }
            /// <summary>
            /// A negative or out-of-range index appends the row. FieldInfos is set first, so the
            /// new row already has one value per field when it joins the list.
            /// </summary>
            public GridRowData InsertNewRow(int index)
            {
                GridRowData rowData = new GridRowData();
                rowData.FieldInfos = m_fields;
                
                if (index < 0 || index >= m_rowData.Count)
                {
                    m_rowData.Add(rowData);
                }
                else
                {
                    m_rowData.Insert(index, rowData);
                }
                return rowData;
            }
            /// <summary>
            /// Returns the first field with this enum and its position through index, or null with
            /// index -1.
            /// </summary>
            public UserPreference.ResultField GetField(ResultFieldEnum fieldEnum, ref int index)
            {
                index = -1;
                for (int i = 0; i < m_fields.Count; i++)
                {
                    if (m_fields[i].ResultFieldEnum == fieldEnum)
                    {
                        index = i;
                        return m_fields[i];
                    }
                }
                return null;
            }
            /// <summary>
            /// Translates a title to its enum through the title table. An unknown title returns
            /// null and leaves index as the caller passed it.
            /// </summary>
            public UserPreference.ResultField GetField(string fieldTitle, ref int index)
            {
                object fieldEnum = CommonUtils.DropListOption.ValueOf(fieldTitle, m_fieldTitleInfos);
                if (fieldEnum == null)
                {
                    return null;
                }
                ResultFieldEnum fld = (ResultFieldEnum)fieldEnum;
                return GetField(fld, ref index);
            }
            /// <summary>
            /// Returns the title currently recorded for the enum in the title table.
            /// </summary>
            public string GetHeader(ResultFieldEnum fieldEnum)
            {
                return CommonUtils.DropListOption.TextOf(fieldEnum, m_fieldTitleInfos);
            }
        }
        #endregion


    }
}
