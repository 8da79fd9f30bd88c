using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ixmebex.TextBoxForTimeSeriesPlot
{
    /// <summary> Textbox that accepts a time series plot feature when the number at this Textbox property "Data" (double?) is changed.
    ///           Time series plot features 
    ///           1. Right-click the textbox will show "Show on a Chart Area" when "EnableTimeSeriesPlot = true".
    ///              When selected, 1 new series will be created under Chart Series List.
    ///           2. Min and Max for the y-axis is determined by the ChartArea(control)'s YMin and YMax
    ///           3. Number of data displayed for x-axis is determined by the ChartArea(control)'s XMin and XMax
    ///           4. X-axis Time format is "dd-MM-yy HH:mm:ss".
    ///              If want to change the axis format, please do it in property of the method OnAddSeriesToChartArea(chart,area,series);
    ///             Chart X-axis length may be changed using a slide bar in the form "FmTextBoxTimeSeriesChart".
    ///            "FmTextBoxTimeSeriesChart" will be automatically opened when one click on "Show on Chart Area".
    ///            This x-axis length change will affect all added Chart Area.
    ///           5. Right-click a chart area will show "Remove Time Series plot" when "EnableTimeSeriesPlot = true". 
    ///              When selected, 1 series assigned to textbox will be removed from Chart Series List.
    ///           6. Use logging name format for tooltip which displays raw data and time (util time) when the curser is 
    ///           hovering over the line/point.
    ///           7. Once Added to chart, user can right click on the chart area to change different settings. Please refer to
    ///           type "DateTimeCustomLabelsAnnotatedChart"
    /// </summary> 
    public class TextBoxExtForTimeSeriesPlot : TextBox
    {
        private bool m_bAddedToChart;
        private string m_sSeriesName = string.Empty;
        private string m_sChartName = string.Empty;

        #region Constructor
        public TextBoxExtForTimeSeriesPlot() : base()
        {
            FormatString = "F2";
            Data = null;
            SeriesName = "";
            EnableTimeSeriesPlot = true;

            // Both events are static on the form type, so every instance subscribes here; Dispose
            // must unsubscribe or the form type keeps this control reachable and keeps calling it.
            FmTextBoxTimeSeriesChart.OnTextboxTimeSeriesChartClosing += new FmTextBoxTimeSeriesChart.ClosingEventDelegate(fm_OnTextboxTimeSeriesChartClosing);
            FmTextBoxTimeSeriesChart.OnHistoryLengthChanged += new FmTextBoxTimeSeriesChart.HistoryLengthChangedDelegate(TimeSeriesHistoryLengthChangedByUser);
        }
        #endregion
        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Series Name to be displayed on the Chart")]
        [DefaultValue("")]
        public string SeriesName { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Format String for the Value property")]
        [DefaultValue("F2")]
        public string FormatString { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Format String for the Value property")]
        [DefaultValue(true)]
        public bool EnableTimeSeriesPlot { get; set; }

        private object m_data;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Value (double or null) will be used to plot time series and displayed on TextBox using FormatString")]
        [DefaultValue(null)]
        public object Data
        {
            get { return m_data; }
            set
            {
                // When plotting is disabled the setter still updates Text and Data, but adds
                // nothing to the chart.

                if (value != null)
                {
                    try
                    {
                        // Unboxing requires a boxed double exactly; a boxed int or float throws
                        // here, the catch swallows it, and the text stays unchanged while m_data
                        // still takes the new value.
                        double d = (double)value;
                        if (m_bAddedToChart && EnableTimeSeriesPlot)
                        {
                            FmTextBoxTimeSeriesChart fm = FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm();
                            // Each accepted value is stamped with the UTC time it was set, not a
                            // time carried by the value.
                            fm.m_MainChart.AddDataToSeries(m_sChartName, m_sSeriesName, DateTime.UtcNow, d, false);
                            fm.m_MainChart.StartPlotting(2000);
                        }
                        Text = d.ToString(FormatString);
                    }
                    catch (Exception) { }
                }
                else
                    Text = string.Empty;

                // Stored after the display update, and stored even when the cast above failed.
                m_data = value;
            }
        }
        #endregion

        #region Protected/private Methods
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right) // only when user clicks on the textbox
            {
                ContextMenuStrip ctMenu = new ContextMenuStrip();

                if (EnableTimeSeriesPlot)
                {
                    if (!m_bAddedToChart)
                    {
                        // 1. Obtain Existing Chart Area List from FmTextBoxTimeSeriesChart to list a new chart area option
                        ToolStripMenuItem newChartArea = null;
                        FmTextBoxTimeSeriesChart fm = FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm();
                        // "Show on New Chart Area" is offered only while the area count is below
                        // the chart's limit.
                        if (fm.m_chartAreaList.Count < fm.m_MainChart.MaxNumberOfChartAreas)
                        {
                            newChartArea = new ToolStripMenuItem("Show on New Chart Area");
                            newChartArea.Click += new EventHandler(mnuItem_Click);
                            newChartArea.Enabled = true;
                        }

                        // 2. List up all existing chart area
                        List<ToolStripMenuItem> existChartArea = new List<ToolStripMenuItem>();
                        foreach (string areaName in fm.m_chartAreaList)
                        {
                            // An existing area is offered only if it still has room for another
                            // series.
                            if (fm.m_MainChart.FindAllSeriesByChartArea(areaName).Count < fm.m_MainChart.MaxNumberOfSeriesPerChartArea)
                            {
                                ToolStripMenuItem item = new ToolStripMenuItem("Show on " + areaName);
                                item.Click += new EventHandler(mnuItem_Click);
                                item.Enabled = true;
                                existChartArea.Add(item);
                            }
                        }

                        // 3. None of them Listed, the maximum number allowed already reached
                        if (newChartArea != null)
                            ctMenu.Items.AddRange(new ToolStripItem[] { newChartArea });
                        if (existChartArea.Count > 0)
                            ctMenu.Items.AddRange(existChartArea.ToArray<ToolStripItem>());

                        // An empty menu means both limits are reached, so a disabled placeholder
                        // is shown instead.
                        if (ctMenu.Items.Count == 0)
                        {
                            ToolStripMenuItem reachMaxNumber = new ToolStripMenuItem("Chart Area Full");
                            reachMaxNumber.Enabled = false;
                            ctMenu.Items.AddRange(new ToolStripItem[] { reachMaxNumber });
                        }
                    }
                    else
                    {
                        // 4. Add a menu option for removing time series plot
                        ToolStripMenuItem removeMenu = new ToolStripMenuItem("Remove Time Series plot");
                        removeMenu.Click += new EventHandler(mnuRemoveSeries_Click);
                        removeMenu.Enabled = true;
                        ctMenu.Items.AddRange(new ToolStripItem[] { removeMenu });
                    }
                }

                // The menu is rebuilt on every right-click and assigned before base.OnMouseDown,
                // so it reflects the current added/not-added state and the current area list.
                // Mono's TextBox has an edit menu of its own (ContextMenu), which shows in place of the strip.
                ContextMenu = null;
                ContextMenuStrip = ctMenu;
            }
            base.OnMouseDown(e);
        }

        private void mnuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem mnuItemSender = (ToolStripMenuItem)sender;
            // Strips the 8-character "Show on " prefix, leaving the area name. For "Show on New
            // Chart Area" this leaves "New Chart Area", which step 2 then replaces with a
            // generated name, so both menu texts must keep that prefix.
            m_sChartName = mnuItemSender.Text.Remove(0, 8);

            // 1. Get if the FmTextBoxTimeSeriesChart is already open, then add a series to chart can update accordingly
            FmTextBoxTimeSeriesChart fm = FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm();

            // 2. Check if adding to a new chart area, then create one
            if (m_sChartName.Contains("New Chart Area"))
            {
                m_sChartName = fm.m_MainChart.GetNewChartAreaName();
                fm.m_MainChart.AddChartArea(m_sChartName, "F3");
            }

            // 3. Add series to chart form "FmTextBoxTimeSeriesChart"
            m_sSeriesName = (string.IsNullOrEmpty(SeriesName)) ? fm.m_MainChart.GetNewSeriesName() : SeriesName;
            fm.m_MainChart.AddSeriesToChartArea(m_sChartName, m_sSeriesName, Color.Black, SeriesChartType.FastLine);

            // 4. Update flag that shows current state
            m_bAddedToChart = true;

            // 5. Open Chart Form window or Update it if already opened
            if (fm.Visible)
                fm.BringToFront();
            else
                fm.Show();
        }

        private void mnuRemoveSeries_Click(object sender, EventArgs e)
        {
            RemoveTimeSeriesPlot();
        }

        private void fm_OnTextboxTimeSeriesChartClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the chart form drops this control's series, so the next right-click offers
            // the add options again.
            if (m_bAddedToChart) 
                RemoveTimeSeriesPlot();
        }

        private void TimeSeriesHistoryLengthChangedByUser(long dHistoryLengthInSecs) 
        {
            // The history-length event may be raised off the UI thread; the call is marshalled
            // back before the chart is touched.
            if (this.InvokeRequired)
                this.Invoke(new Action<long>(TimeSeriesHistoryLengthChangedByUser), dHistoryLengthInSecs);
            else
                FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm().m_MainChart.MaxNumberOfXAxisToDisplay = dHistoryLengthInSecs;
        }

        private void RemoveTimeSeriesPlot() 
        {
            FmTextBoxTimeSeriesChart fm = FmTextBoxTimeSeriesChart.GetTextBoxTimeSeriesForm();
            fm.m_MainChart.DeleteSeriesFromChartArea(m_sSeriesName, m_sChartName);
            // An area is deleted once its last series is removed, so empty areas never stay in the
            // list.
            if (fm.m_MainChart.FindAllSeriesByChartArea(m_sChartName).Count == 0) 
                fm.m_MainChart.DeleteChartArea(m_sChartName);
            m_bAddedToChart = false;
            // Names are cleared so a later add starts with a fresh area and series choice.
            m_sSeriesName = string.Empty;
            m_sChartName = string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            // Removes this control's series first, so a disposed textbox leaves no orphan series
            // or empty chart area behind.
            if (m_bAddedToChart){
                RemoveTimeSeriesPlot();
            }
            // Removing a new delegate instance works because delegate equality compares target and
            // method, so it matches the one added in the constructor.
            FmTextBoxTimeSeriesChart.OnTextboxTimeSeriesChartClosing -= new FmTextBoxTimeSeriesChart.ClosingEventDelegate(fm_OnTextboxTimeSeriesChartClosing);
            FmTextBoxTimeSeriesChart.OnHistoryLengthChanged -= new FmTextBoxTimeSeriesChart.HistoryLengthChangedDelegate(TimeSeriesHistoryLengthChangedByUser);
            base.Dispose(disposing);
        }
        #endregion
    }
}
