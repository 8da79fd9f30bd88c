/*
 * A Windows Forms user control that wraps one Chart so callers can build stacked chart areas, each
 * holding a capped number of series, and feed them points that are buffered and then drawn in
 * batches. Callers add areas with AddChartArea, attach series with AddSeriesToChartArea, push
 * values through AddDataToSeries and start the timer with StartPlotting. Each series keeps its
 * pending points in a queue held in its Tag, and each area keeps running Y extremes in a MinMax
 * held in its Tag. On every timer tick the queues are drained into chart points, points too old
 * compared with the newest arrival are trimmed, and the axes are rescaled. A right-click menu
 * offers copy, save, maximise, restore and per-series hide or show, acting on the area and series
 * remembered at mouse-down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ixmebex.TimeSeriesLibrary
{
    /// <summary>
    /// State shared across the methods below is m_MainChart, the plot timer, the area and series
    /// remembered from the last right-click, and the flag that says whether an area is maximised.
    /// </summary>
    public class TimeSeriesChart : System.Windows.Forms.UserControl
    {
        #region Public properties
        /// <summary>
        /// AddChartArea and AddSeriesToChartArea read this when they run, so changing it later does
        /// not alter areas or series that already exist. When true, each area gets a Legend with
        /// the same name as the area.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Each chart area has its own set of legends")]
        [DefaultValue(true)]
        public bool ShowInternalLegends { get; set; } = true;
        #endregion Public properties

        #region Public fields
        /// <summary>
        /// AddSeriesToChartArea searches this palette in order when it is passed Color.Black, which
        /// is not in the list, and takes the first colour not yet used in the target area.
        /// </summary>
        public System.Drawing.Color[] m_colorSetList = new System.Drawing.Color[]
        {
            Color.Green, Color.Blue, Color.DeepSkyBlue, Color.HotPink, Color.DarkOliveGreen,
            Color.Brown, Color.SandyBrown, Color.Magenta, Color.Lime, Color.Gold
        };
        #endregion Public fields

        #region Constructors
        public TimeSeriesChart()
        {
            // Must run first, because the ShowContextMenuStrip assignment below subscribes to
            // m_MainChart.MouseDown, and m_MainChart is created here.
            InitializeComponent();
            MaxNumberOfChartAreas = 4;
            MaxNumberOfSeriesPerChartArea = 4;
            UseXAxisAsDateTime = true;
            // Assigning true runs the setter, which attaches the right-click handler.
            ShowContextMenuStrip = true;
            // The plot tick compares this value against seconds, so 300 keeps about five minutes
            // of points behind the newest arrival.
            MaxNumberOfXAxisToDisplay = 300;
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// AddChartArea refuses a new area when the current area count equals this value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Maximum number of ChartAreas to display on the screen")]
        [DefaultValue(4)]
        public int MaxNumberOfChartAreas { get; set; }

        /// <summary>
        /// AddSeriesToChartArea refuses a new series once the target area already holds this many
        /// series.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Maximum number of Series per ChartArea")]
        [DefaultValue(4)]
        public int MaxNumberOfSeriesPerChartArea { get; set; }

        /// <summary>
        /// Read when areas and series are created and on every plot tick. It selects second-based
        /// cursor steps, the "T" time label format, the time tooltip, and whether DateTime X values
        /// are turned into OLE Automation dates.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("If true, X Axis is configured to accept as DateTime")]
        [DefaultValue(true)]
        public bool UseXAxisAsDateTime { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Displays Context Menu Strip for chart")]
        [DefaultValue(true)]
        public bool ShowContextMenuStrip
        {
            // Returns the last value assigned; it does not query the event subscription.
            get { return m_showContextMenuStrip; }
            set
            {
                // The setter does not compare with the current value, so every assignment of true
                // adds one subscription and every assignment of false removes one.
                if (value)
                {
                    m_MainChart.MouseDown += ChartArea_MouseDown;
                }
                else
                {
                    m_MainChart.MouseDown -= ChartArea_MouseDown;
                }
                m_showContextMenuStrip = value;
            }
        }
        /// <summary>
        /// Starts true so that it matches the constructor, which assigns true once.
        /// </summary>
        private bool m_showContextMenuStrip = true;

        /// <summary>
        /// To be used with real-time chart. When queue is used to plot points, the timespan of
        /// the queue needs to be restricted to ensure older data is cleared.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Maximum number of points/seconds to display")]
        [DefaultValue(300)]
        public long MaxNumberOfXAxisToDisplay { get; set; }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Event raised when ChartAreas list changes
        /// </summary>
        [Description("Event raised when ChartAreas list changes")]
        public event ChartAreaListChanged ChartAreaListChange;

        /// <summary>
        /// Returns a new unique ChartArea name based on the names present in chart
        /// </summary>
        /// <returns></returns>
        public string GetNewChartAreaName()
        {
            //do not want duplicate names for chart area and series
            int i = 1;
            // The names tried are "Chart Area", then "Chart Area 1", "Chart Area 2" and so on,
            // until FindByName returns null. With "Chart Area" and "Chart Area 1" present, the
            // result is "Chart Area 2". Only area names are checked.
            string sChartAreaName = "Chart Area";
            ChartArea chart = null;
            do
            {
                chart = m_MainChart.ChartAreas.FindByName(sChartAreaName);
                if (chart != null)
                {
                    sChartAreaName = "Chart Area " + i.ToString();
                    i++;
                }
            }
            while (chart != null);
            return sChartAreaName;
        }

        /// <summary>
        /// Returns a new unique series name across all chart areas in chart
        /// </summary>
        /// <returns></returns>
        public string GetNewSeriesName()
        {
            int i = 1;
            // Same counting scheme as GetNewChartAreaName. m_MainChart.Series holds the series of
            // every area, so the result is unique across the whole chart.
            string sSeriesName = "Series";
            Series series = null;
            do
            {
                series = m_MainChart.Series.FindByName(sSeriesName);
                if (series != null)
                {
                    sSeriesName = "Series " + i.ToString();
                    i++;
                }
            }
            while (series != null);
            return sSeriesName;
        }

        /// <summary>
        /// Adds a ChartArea with the given name. If more than one chart area is added, then it will 
        /// be stacked from top to bottom.
        /// </summary>
        /// <param name="sName"></param>
        /// <param name="yAxisFormat"></param>
        /// <returns></returns>
        public TimeSeriesError AddChartArea(string sName, string yAxisFormat = "F3")
        {
            // Only an error code is returned, and the name actually used may differ from sName.
            // Subscribers to ChartAreaListChange see the final list of names.
            TimeSeriesError err = TimeSeriesError.Ok;
            ChartArea chartArea = null;
            //ChartArea with same name cannot be added.
            int i = 1;
            // The requested name gets a space and a counter until it is free: asking for "Temp"
            // when "Temp" and "Temp 1" exist yields "Temp 2". This final name is used for the
            // area, its legend and its Y axis title.
            string sChartAreaName = sName;
            ChartArea chart = null;
            do
            {
                chart = m_MainChart.ChartAreas.FindByName(sChartAreaName);
                if (chart != null)
                {
                    sChartAreaName = sName + " " + i.ToString();
                    i++;
                }
            }
            while (chart != null);
            //Add only when the max number of chart areas has not been reached.
            if (m_MainChart.ChartAreas.Count != MaxNumberOfChartAreas)
            {
                // When the count equals MaxNumberOfChartAreas nothing is created, every setup step
                // below is skipped, and no event fires.
                chartArea = new ChartArea(sChartAreaName);
            }
            else
            {
                err = TimeSeriesError.ChartAreaFull;
            }
            if (chartArea != null)
            {
                //ChartArea settings
                chartArea.BorderColor = Color.Black;
                chartArea.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;

                // User cursors with selection let a drag on the X axis select a range, and
                // Zoomable lets that selection zoom the view.
                chartArea.CursorX.IsUserEnabled = true;
                chartArea.CursorX.IsUserSelectionEnabled = true;
                chartArea.CursorX.SelectionColor = SystemColors.Highlight;
                chartArea.CursorX.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.NotSet;
                chartArea.AxisX.ScaleView.Zoomable = true;
                // NaN lets the chart choose the scroll step. The minimum of 1 means one second
                // when the X axis is a DateTime.
                chartArea.AxisX.ScaleView.SmallScrollSize = Double.NaN;
                chartArea.AxisX.ScaleView.SmallScrollMinSize = 1;
                if (this.UseXAxisAsDateTime)
                {
                    chartArea.AxisX.ScaleView.SmallScrollMinSizeType = DateTimeIntervalType.Seconds;
                }

                chartArea.CursorY.IsUserEnabled = true;
                chartArea.CursorY.IsUserSelectionEnabled = true;
                chartArea.CursorY.SelectionColor = SystemColors.Highlight;
                chartArea.CursorY.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.NotSet;
                chartArea.AxisY.ScaleView.Zoomable = true;

                // The X cursor snaps in steps of 1, counted in seconds for DateTime axes and in
                // plain units otherwise.
                chartArea.CursorX.AutoScroll = true;
                chartArea.CursorY.AutoScroll = true;
                chartArea.CursorX.Interval = 1;
                chartArea.CursorX.IntervalType = this.UseXAxisAsDateTime ? DateTimeIntervalType.Seconds : DateTimeIntervalType.Number;
                chartArea.CursorX.IntervalOffset = 1;
                chartArea.CursorX.IntervalOffsetType = this.UseXAxisAsDateTime ? DateTimeIntervalType.Seconds : DateTimeIntervalType.Number;
                // "T" is the standard long-time pattern, so X labels show only the time of day.
                chartArea.AxisX.LabelStyle.Format = this.UseXAxisAsDateTime ? "T" : "";

                // Starting step for the Y cursor. The plot tick later changes it to 0.1% of each
                // new minimum Y value.
                chartArea.CursorY.Interval = 0.01;
                chartArea.CursorY.IntervalType = DateTimeIntervalType.Auto;
                chartArea.CursorY.IntervalOffset = 0.01;
                chartArea.CursorY.IntervalOffsetType = DateTimeIntervalType.Auto;
                chartArea.AxisY.LabelStyle.Format = yAxisFormat;
                chartArea.Visible = true;

                // Areas are laid out automatically and stacked top to bottom in the order they
                // were added.
                chartArea.Position.Auto = true;
                // Every area after the first is aligned vertically with whichever area sits at
                // index 0, sharing its axes view and cursor, so zooming or moving the cursor
                // carries over between areas. The first area has no alignment target.
                if (this.m_MainChart.ChartAreas.Count != 0)
                {
                    m_MainChart.ChartAreas[0].InnerPlotPosition.Auto = true;
                    chartArea.InnerPlotPosition.Auto = true;
                    chartArea.AlignmentOrientation = AreaAlignmentOrientations.Vertical;
                    chartArea.AlignWithChartArea = m_MainChart.ChartAreas[0].Name;
                    chartArea.AlignmentStyle = AreaAlignmentStyles.AxesView | AreaAlignmentStyles.Cursor;
                }

                if (ShowInternalLegends)
                {
                    // The legend has the same name as the area, so AddSeriesToChartArea and
                    // DeleteChartArea can find it by area name.
                    m_MainChart.Legends.Add(new Legend(sChartAreaName));
                    m_MainChart.Legends[sChartAreaName].LegendStyle = LegendStyle.Table;
                    m_MainChart.Legends[sChartAreaName].TableStyle = LegendTableStyle.Wide;
                    m_MainChart.Legends[sChartAreaName].Docking = Docking.Left;
                    m_MainChart.Legends[sChartAreaName].Alignment = StringAlignment.Near;
                    m_MainChart.Legends[sChartAreaName].BackColor = Color.Transparent;
                    m_MainChart.Legends[sChartAreaName].ForeColor = Color.White;
                }

                chartArea.AxisY.Title = sChartAreaName;
                // The plot tick keeps this area's lowest and highest Y values here. Nothing in
                // this file resets it.
                chartArea.Tag = new MinMax();
                // Turned off so the Y scale fits the data range instead of always including zero.
                chartArea.AxisY.IsStartedFromZero = false;

                chartArea.AxisX.LineColor = Color.White;
                chartArea.AxisX.MajorGrid.LineColor = Color.White;
                chartArea.AxisX.MinorGrid.LineColor = Color.White;
                chartArea.AxisX.LabelStyle.ForeColor = Color.White;
                chartArea.AxisX.TitleForeColor = Color.White;
                chartArea.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;


                chartArea.AxisY.LineColor = Color.White;
                chartArea.AxisY.MajorGrid.LineColor = Color.White;
                chartArea.AxisY.MinorGrid.LineColor = Color.White;
                chartArea.AxisY.LabelStyle.ForeColor = Color.White;
                chartArea.AxisY.TitleForeColor = Color.White;
                chartArea.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;

                chartArea.BackColor = Color.Transparent;
                // Added last, so the count check and the index-0 alignment above were measured
                // against the areas that existed before this one.
                m_MainChart.ChartAreas.Add(chartArea);
            }

            if (err == TimeSeriesError.Ok)
            {
                // Fires only when an area was actually added.
                FireChartAreaListChanged();
            }
            return err;
        }

        /// <summary>
        /// Contains compares this Legend object against the collection. The method returns false
        /// and changes nothing when the object is already present.
        /// </summary>
        public bool AddLegend(Legend legend)
        {
            bool bRetVal = false;
            if (m_MainChart.Legends.Contains(legend))
            {
                return bRetVal;
            }
            m_MainChart.Legends.Add(legend);
            bRetVal = true;
            return bRetVal;
        }
        /// <summary>
        /// Returns false, and raises no event, when there are no areas or no area has this name.
        /// </summary>
        public bool DeleteChartArea(string sName)
        {
            bool bRetVal = true;
            if (m_MainChart.ChartAreas.Count != 0)
            {
                ChartArea chartArea = m_MainChart.ChartAreas.FindByName(sName);
                // Must be read before removal, because afterwards index 0 holds a different area.
                bool bRebuild = (m_MainChart.ChartAreas[0].Name == sName);
                if (chartArea != null)
                {
                    // Series are removed first, which clears their queues and fires
                    // SeriesListChangedForChart with an empty list for this area.
                    this.DeleteAllSeriesFromChartArea(chartArea.Name);
                    m_MainChart.ChartAreas.Remove(chartArea);
                    // When the first area was deleted and more than one area remains, every later
                    // area is aligned to the new first area.
                    if (m_MainChart.ChartAreas.Count > 1 & bRebuild)
                    {
                        //If the first item is deleted, realign the first item to the next chart area.
                        for (int i = 1; i < m_MainChart.ChartAreas.Count; i++)
                        {
                            m_MainChart.ChartAreas[i].AlignWithChartArea = m_MainChart.ChartAreas[0].Name;
                        }
                    }
                    // Removes the legend AddChartArea created under the same name.
                    m_MainChart.Legends.Remove(m_MainChart.Legends.FindByName(sName));
                }
                else
                {
                    bRetVal = false;
                }
            }
            else
            {
                bRetVal = false;
            }
            if (bRetVal)
            {
                FireChartAreaListChanged();
            }
            return bRetVal;
        }
        /// <summary>
        /// If the ChartAreaListChange event is subscribed by the parent container,
        /// this method is called to fire the event for the parent containers 
        /// to handle it as required.
        /// </summary>
        private void FireChartAreaListChanged()
        {
            // Takes a snapshot of the area names in their current stacking order.
            List<string> lstChartAreaNames = m_MainChart.ChartAreas.Select(c => c.Name).ToList();
            ChartAreaListChange?.Invoke(this, new ChartAreaListChangedEvent(lstChartAreaNames));
        }

        /// <summary>
        /// Event raised when Series changed for ChartArea
        /// </summary>
        [Description("Event raised when Series changed for ChartArea")]
        public event SeriesListChangedForChartArea SeriesListChangedForChart;

        /// <summary>
        /// Adds a series to the provided chart area.
        /// </summary>
        /// <param name="sChartAreaName"></param>
        /// <param name="sSeriesName"></param>
        /// <param name="dpColor"></param>
        /// <param name="chartType"></param>
        /// <returns></returns>
        public TimeSeriesError AddSeriesToChartArea(string sChartAreaName, string sSeriesName, System.Drawing.Color dpColor,
            SeriesChartType chartType = SeriesChartType.FastLine)
        {
            // Calling with a name already in this area reuses that Series and applies type,
            // colour, style, tag and legend again. Because the count includes that series, a full
            // area still answers ChartAreaFull.
            TimeSeriesError err = TimeSeriesError.Ok;
            // FindSeries matches both area and name, so a series with this name in a different
            // area is not found here.
            Series series = FindSeries(sChartAreaName, sSeriesName);
            ChartArea chart = m_MainChart.ChartAreas.FindByName(sChartAreaName);
            if (chart != null)
            {
                //Add only when the max number of series in the chart area has not been reached.
                List<Series> lstSeriesByChartArea = FindAllSeriesByChartArea(chart.Name);
                // Series names must be unique across the whole chart, so a name already used in
                // another area is refused.
                if (series == null && m_MainChart.Series.FindByName(sSeriesName) != null)
                {
                    // Series names must be unique in m_MainChart.Series, so a name already used in
                    // another area is refused.
                    err = TimeSeriesError.SeriesNameAlreadyPresent;
                }
                else if (lstSeriesByChartArea.Count < MaxNumberOfSeriesPerChartArea)
                {
                    if (series == null)
                    {
                        // The name is free in every area, as GetNewSeriesName gives.
                        series = m_MainChart.Series.Add(sSeriesName);
                    }
                    // Setting ChartArea is what places the series in this area;
                    // FindAllSeriesByChartArea later matches on it.
                    series.ChartArea = chart.Name;
                    series.ChartType = chartType;
                    // Example: if the area already holds Green and Blue series, the loop skips
                    // both and picks DeepSkyBlue.
                    if (dpColor == Color.Black)
                    {
                        int i = 0;
                        for (i = 0; i < m_colorSetList.Length; i++)
                        {
                            if (!lstSeriesByChartArea.Any(se => se.Color == m_colorSetList[i]))
                            {
                                series.Color = m_colorSetList[i];
                                break;
                            }
                        }
                        // Reached only when all ten palette colours are in use. With 12 series in
                        // the area the index is 12 % 10 = 2, which gives DeepSkyBlue.
                        if (i >= m_colorSetList.Length)
                        {
                            series.Color = m_colorSetList[lstSeriesByChartArea.Count % m_colorSetList.Length];
                        }
                    }
                    else
                    {
                        series.Color = dpColor;
                    }

                    // Empty points are drawn in the series colour with zero width.
                    series.EmptyPointStyle.Color = series.Color;
                    series.EmptyPointStyle.BorderWidth = 0;
                    series.EmptyPointStyle.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dash;
                    series.EmptyPointStyle.MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.None;
                    series.BorderWidth = 2;

                    // Time tells the chart to read X values as times when DateTime X is on.
                    series.XValueType = this.UseXAxisAsDateTime ? ChartValueType.Time : ChartValueType.Auto;

                    // A fresh tag replaces any earlier one, so points queued in an earlier tag for
                    // a reused series are no longer reached by the plot tick.
                    series.Tag = new SeriesTagData();
                    if (ShowInternalLegends)
                    {
                        // Needs a legend with the same name as the area, which AddChartArea
                        // creates only when ShowInternalLegends was true at that time.
                        m_MainChart.Legends[chart.Name].DockedToChartArea = chart.Name;
                        series.Legend = chart.Name;
                        series.LegendText = sSeriesName;
                    }
                    else
                    {
                        series.IsVisibleInLegend = false;
                    }
                    // #VALX and #VALY are chart keywords for the point's X and Y values. For time
                    // axes, X is shown down to milliseconds.
                    series.ToolTip = this.UseXAxisAsDateTime ? "(#VALX{HH:mm:ss.fff},#VALY{G})" : "(#VALX{G},#VALY{G})";
                    // Raised only after the series is fully configured, so handlers see its final
                    // colour and type.
                    FireSeriesListChangedForChartArea(chart.Name);
                }
                else
                {
                    err = TimeSeriesError.ChartAreaFull;
                }
            }
            else
            {
                err = TimeSeriesError.ChartNotAvailable;
            }
            return err;
        }

        /// <summary>
        /// Deletes series from chart area.
        /// </summary>
        /// <param name="sSeriesName"></param>
        /// <param name="sChartAreaName"></param>
        /// <returns></returns>
        public bool DeleteSeriesFromChartArea(string sSeriesName, string sChartAreaName)
        {
            // Returns true when the area exists but holds no such series, and still raises the
            // event. Returns false when the area is missing or Remove reports failure.
            bool bRetVal = true;
            if (m_MainChart.ChartAreas.FindByName(sChartAreaName) != null)
            {
                Series series = FindSeries(sChartAreaName, sSeriesName);
                if (series != null)
                {
                    ((SeriesTagData)series.Tag).SeriesQueue.Clear();
                    bRetVal = m_MainChart.Series.Remove(series);
                }
                FireSeriesListChangedForChartArea(sChartAreaName);
            }
            else
            {
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Used by DeleteChartArea while the area still exists, so the event it raises carries the
        /// area name and an empty list.
        /// </summary>
        private void DeleteAllSeriesFromChartArea(string sChartAreaName)
        {
            // ToList makes a separate list, so removing series from m_MainChart.Series inside the
            // loop does not disturb the loop.
            List<Series> lstSeries = FindAllSeriesByChartArea(sChartAreaName);
            foreach (Series se in lstSeries)
            {
                ((SeriesTagData)se.Tag).SeriesQueue.Clear();
                m_MainChart.Series.Remove(se);
            }
            FireSeriesListChangedForChartArea(sChartAreaName);
        }

        public List<Series> FindAllSeriesByChartArea(string sChartAreaName)
        {
            // Matches on each series' ChartArea name and returns a new list that callers may
            // modify freely.
            return m_MainChart.Series.Where(si => si.ChartArea == sChartAreaName).ToList();
        }

        /// <summary>
        /// If the SeriesListChangedForChart event is subscribed by the parent container,
        /// this method is called to fire the event for the parent containers 
        /// to handle it as required.
        /// </summary>
        private void FireSeriesListChangedForChartArea(string sChartAreaName)
        {
            // Handlers receive the series of the area as they stand after the change.
            SeriesListChangedForChart?.Invoke(this, new SeriesListChangedEventForChartArea(FindAllSeriesByChartArea(sChartAreaName), sChartAreaName));
        }

        /// <summary>
        /// Checks whether the provided series name already exists in the chart area.
        /// </summary>
        /// <param name="chartName"></param>
        /// <param name="sSeriesName"></param>
        /// <returns></returns>
        public bool IsSeriesNameExists(string chartName, string sSeriesName)
        {
            // Checks the pair of area and name, unlike AddSeriesToChartArea, which also refuses a
            // name used in another area.
            if ((m_MainChart == null) || m_MainChart.Series.Count == 0)
            {
                return false;
            }
            return m_MainChart.Series.Any(series => series.ChartArea == chartName && series.Name == sSeriesName);
        }

        /// <summary>
        /// Finds the series with the provided name in the chart
        /// </summary>
        /// <param name="chartName"></param>
        /// <param name="seriesName"></param>
        /// <returns></returns>
        private Series FindSeries(string chartName, string seriesName)
        {
            // Returns null when the name exists only in another area.
            return m_MainChart.Series.FirstOrDefault(s => s.ChartArea == chartName && s.Name == seriesName);
        }

        /// <summary>
        /// Add points to the series' queue which is polled by the timer.
        /// </summary>
        /// <param name="sChartName"></param>
        /// <param name="sSeriesName"></param>
        /// <param name="xAxis"></param>
        /// <param name="yAxis"></param>
        /// <param name="bRejected"></param>
        public void AddDataToSeries(string sChartName, string sSeriesName, object xAxis, double yAxis, bool bRejected = false)
        {
            // An unknown pair of area and series, or a null xAxis, is ignored silently. Nothing is
            // drawn here; the point waits in the series queue until the next plot tick.
            Queue<SeriesData> SeriesQueue = ((SeriesTagData)FindSeries(sChartName, sSeriesName)?.Tag)?.SeriesQueue;
            if (SeriesQueue == null || xAxis == null)
            {
                return;
            }

            SeriesData seData;
            // TOA is the time the tick trims against. For DateTime X values it is the X value
            // itself; for any other X it is the arrival time in UTC.
            if (xAxis is DateTime)
            {
                seData = new SeriesData(xAxis, yAxis, (DateTime)xAxis, bRejected);
            }
            else
            {
                seData = new SeriesData(xAxis, yAxis, DateTime.UtcNow, bRejected);
            }
            SeriesQueue.Enqueue(seData);
        }

        /// <summary>
        /// Starts the timer which plots all the points in the series
        /// </summary>
        /// <param name="timerInterval"></param>
        public void StartPlotting(int timerInterval = 2000)
        {
            // A call while the timer is running is ignored, so a new interval takes effect only
            // after StopPlotting. The default of 2000 ms replaces the designer's 500.
            if (m_SeriesPlotTimer.Enabled)
            {
                return;
            }
            m_SeriesPlotTimer.Interval = timerInterval;
            m_SeriesPlotTimer.Start();
        }

        /// <summary>
        /// Stops the timer which plots the points.
        /// </summary>
        public void StopPlotting()
        {
            // Points already queued stay in their queues and are drawn after the next
            // StartPlotting.
            m_SeriesPlotTimer.Stop();
        }
        #endregion Public Methods

        #region Private Methods

        #region Private fields
        /// <summary>
        /// Set by ChartArea_MouseDown. The copy, save, maximise and restore handlers read it to
        /// know which area the menu was opened on.
        /// </summary>
        private ChartArea m_mouseDownChartArea = null;
        /// <summary>
        /// Series whose legend item was right-clicked; mnuSeriesHide_Click disables it.
        /// </summary>
        private Series m_mouseDownSeries = null;
        /// <summary>
        /// Chooses whether Maximise or Restore is enabled in the next menu.
        /// </summary>
        private bool m_bChartAreaMaximise = false;
        #endregion Private fields
        /// <summary>
        /// Timer to plot the points in one go rather than plotting them individually.
        /// The plotting is done by
        /// 1. Suspending SeriesCollections and MainChart layout
        /// 2. Looping through all the series and removing the points that have expired  
        ///    MaxNumberOfXAxisToDisplay.
        /// 3. Plotting from the queue of points, keeping track of min and max values
        /// 4. Recalculate the scale of each axis and then resume series and chart layouts.
        /// </summary>
        private void m_SeriesPlotTimer_Tick(object sender, System.EventArgs e)
        {
            // Suspending updates lets every point added below cause a single redraw. The two
            // suspends are undone in reverse order at the end.
            m_MainChart.Series.SuspendUpdates();
            m_MainChart.SuspendLayout();
            // Walks every series of every area and empties each queue completely on every tick.
            foreach (Series series in m_MainChart.Series)
            {
                Queue<SeriesData> seriesQueue = ((SeriesTagData)series.Tag).SeriesQueue;
                while (seriesQueue.Count != 0)
                {
                    SeriesData seriesData = seriesQueue.Dequeue();
                    DataPoint pt;
                    if (UseXAxisAsDateTime && (seriesData.XAxis is DateTime))
                    {
                        pt = new DataPoint(((DateTime)seriesData.XAxis).ToOADate(), seriesData.YAxis);
                    }
                    else
                    {
                        pt = new DataPoint(Convert.ToDouble(seriesData.XAxis), seriesData.YAxis);
                    }
                    // A NaN Y is never added to the series and skips the min/max and marker steps,
                    // but the trimming below still runs.
                    if (Double.IsNaN(seriesData.YAxis))
                    {
                        pt.IsEmpty = true;
                    }
                    else
                    {
                        series.Points.Add(pt);
                    }
                    if (series.Points.Count > 0)
                    {
                        // Removes points from the front while they lie more than
                        // MaxNumberOfXAxisToDisplay seconds before this point's TOA. With TOA
                        // 12:05:00 and a limit of 300, a point at 12:00:00 (300 s) is kept and one
                        // at 11:59:59 (301 s) is removed. The loop stops at the first point inside
                        // the window, so it relies on points being in increasing X order.
                        TimeSpan diff = seriesData.TOA - DateTime.FromOADate(series.Points[0].XValue);
                        while (diff.TotalSeconds > MaxNumberOfXAxisToDisplay)
                        {
                            series.Points.RemoveAt(0);
                            if (series.Points.Count <= 0)
                            {
                                break;
                            }
                            diff = seriesData.TOA - DateTime.FromOADate(series.Points[0].XValue);
                        }
                    }

                    // Looks up the area by the name stored on the series.
                    ChartArea chart = m_MainChart.ChartAreas[series.ChartArea];
                    MinMax minMax = chart.Tag as MinMax;
                    if (minMax != null && !Double.IsNaN(seriesData.YAxis))
                    {
                        // Each new minimum sets the Y cursor step and the minimum scroll size to
                        // 0.1% of its magnitude. A minimum of -250 gives 0.25, and a minimum of 0
                        // gives 0.
                        if (minMax.MinYValue > seriesData.YAxis)
                        {
                            chart.CursorY.Interval = Math.Abs(seriesData.YAxis) * 0.001;
                            chart.CursorY.IntervalOffset = Math.Abs(seriesData.YAxis) * 0.001;
                            chart.AxisY.ScaleView.SmallScrollSize = Double.NaN;
                            chart.AxisY.ScaleView.SmallScrollMinSize = Math.Abs(seriesData.YAxis) * 0.001;
                            minMax.MinYValue = seriesData.YAxis;
                        }
                        if (minMax.MaxYValue < seriesData.YAxis)
                        {
                            minMax.MaxYValue = seriesData.YAxis;
                        }
                    }

                    // The point just added is the last one, because NaN values were excluded.
                    // Rejected values get a red cross marker.
                    if (seriesData.Rejected && !Double.IsNaN(seriesData.YAxis) && series.Points.Count > 0)
                    {
                        series.Points[series.Points.Count - 1].MarkerSize = 8;
                        series.Points[series.Points.Count - 1].MarkerStyle = System.Windows.Forms.DataVisualization.Charting.MarkerStyle.Cross;
                        series.Points[series.Points.Count - 1].MarkerColor = Color.Red;
                        series.Points[series.Points.Count - 1].MarkerBorderColor = Color.Black;
                        series.Points[series.Points.Count - 1].MarkerBorderWidth = 1;
                    }
                }
            }
            // Recalculate the scale of the Axis
            foreach (ChartArea chart in m_MainChart.ChartAreas)
            {
                // Runs once per area after all points are in, rather than once per point.
                chart.RecalculateAxesScale();
            }
            m_MainChart.ResumeLayout();
            m_MainChart.Series.ResumeUpdates();
            // Forces a repaint now that updates have resumed.
            m_MainChart.Invalidate();
        }

        /// <summary>
        /// Axis hits show the axis name and scrollbar parts show fixed text. For any other element,
        /// e.Text is left unchanged, so a series keeps the ToolTip set in AddSeriesToChartArea.
        /// </summary>
        private void m_MainChart_GetToolTipText(object sender, ToolTipEventArgs e)
        {
            switch (e.HitTestResult.ChartElementType)
            {
                case ChartElementType.Axis:
                    e.Text = e.HitTestResult.Axis.Name;
                    break;
                case ChartElementType.ScrollBarLargeDecrement:
                    e.Text = "A scrollbar large decrement button";
                    break;
                case ChartElementType.ScrollBarLargeIncrement:
                    e.Text = "A scrollbar large increment button";
                    break;
                case ChartElementType.ScrollBarSmallDecrement:
                    e.Text = "A scrollbar small decrement button";
                    break;
                case ChartElementType.ScrollBarSmallIncrement:
                    e.Text = "A scrollbar small increment button";
                    break;
                case ChartElementType.ScrollBarThumbTracker:
                    e.Text = "A scrollbar tracking thumb";
                    break;
                case ChartElementType.ScrollBarZoomReset:
                    e.Text = "The ZoomReset button of a scrollbar";
                    break;
            }
        }

        /// <summary>
        /// Does nothing when the click hit no chart element or was not a right-click.
        /// </summary>
        private void ChartArea_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Check to see if the user right-clicked on an element of the chart. 
            var theResult = m_MainChart.HitTest(e.X, e.Y);
            ChartArea chartArea;
            if (theResult?.Object != null)
            {
                chartArea = theResult.ChartArea;
            }
            else
            {
                return;
            }
            if (e.Button != System.Windows.Forms.MouseButtons.Right)
            {
                return;
            }

            //first identify if the right click was on the legend, if so handle only the series click
            if (theResult.Object is LegendItem theLegend)
            {
                System.Windows.Forms.ContextMenuStrip mnuSeries = new System.Windows.Forms.ContextMenuStrip(); ;
                var mnuSeriesHide = new System.Windows.Forms.ToolStripMenuItem("Hide");
                // Looked up by the series name taken from the legend item and stored for
                // mnuSeriesHide_Click.
                m_mouseDownSeries = m_MainChart.Series[theLegend.SeriesName];
                mnuSeriesHide.Click += mnuSeriesHide_Click;

                mnuSeries.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuSeriesHide });
                mnuSeries.Show(System.Windows.Forms.Control.MousePosition);
            }
            if (chartArea == null)
            {
                return;
            }

            // Remembered before the menu opens, because the click handlers run later and read this
            // field.
            m_mouseDownChartArea = chartArea;
            System.Windows.Forms.ContextMenuStrip mnuChartArea = new System.Windows.Forms.ContextMenuStrip();
            var mnuItemMaximise = new System.Windows.Forms.ToolStripMenuItem("Maximise");
            var mnuItemRestore = new System.Windows.Forms.ToolStripMenuItem("Restore");
            var mnuItemCopyChart = new System.Windows.Forms.ToolStripMenuItem("Copy Chart");
            var mnuItemSaveChart = new System.Windows.Forms.ToolStripMenuItem("Save Chart");
            var mnuItemCopyAll = new System.Windows.Forms.ToolStripMenuItem("Copy All");
            var mnuItemSaveAll = new System.Windows.Forms.ToolStripMenuItem("Save All");

            mnuItemMaximise.Click += mnuItemMaximise_Click;
            mnuItemCopyChart.Click += mnuItemCopy_Click;
            mnuItemSaveChart.Click += mnuItemSave_Click;
            mnuItemRestore.Click += mnuItemRestore_Click; ;
            mnuItemCopyAll.Click += mnuItemCopyAll_Click;
            mnuItemSaveAll.Click += mnuItemSaveAll_Click; ;

            // Adds one item per series in this area. Its text is the name plus "~Hide" for an
            // enabled series or "~Show" for a disabled one, and tm_Click splits this text on '~'.
            List<System.Windows.Forms.ToolStripMenuItem> lstMnu = FindAllSeriesByChartArea(chartArea.Name)
                .Select(
                    s => s.Enabled ? new System.Windows.Forms.ToolStripMenuItem($"{s.Name}~Hide") :
                    new System.Windows.Forms.ToolStripMenuItem($"{s.Name}~Show")).ToList();
            foreach (var toolStripMenuItem in lstMnu)
            {
                toolStripMenuItem.Click += tm_Click;
            }

            // Only one of Maximise and Restore is usable at a time, according to the saved flag.
            if (m_bChartAreaMaximise)
            {
                mnuItemRestore.Enabled = true;
                mnuItemMaximise.Enabled = false;
            }
            else
            {
                mnuItemRestore.Enabled = false;
                mnuItemMaximise.Enabled = true;
            }
            mnuChartArea.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { mnuItemCopyChart, mnuItemSaveChart, mnuItemCopyAll, mnuItemSaveAll,
                            mnuItemMaximise,mnuItemRestore });
            mnuChartArea.Items.AddRange(lstMnu.ToArray());
            // Opens at the cursor's screen position, because Control.MousePosition is in screen
            // coordinates.
            mnuChartArea.Show(System.Windows.Forms.Control.MousePosition);
        }

        private void mnuSeriesHide_Click(object sender, EventArgs e)
        {
            //hide series
            var theMenuItem = (System.Windows.Forms.ToolStripMenuItem)sender;
            if (theMenuItem != null)
            {
                // A disabled series is hidden, and the next area menu lists it with "~Show".
                m_mouseDownSeries.Enabled = false;
            }
        }

        private void tm_Click(object sender, EventArgs e)
        {
            var theMenuItem = (System.Windows.Forms.ToolStripMenuItem)sender;
            if (theMenuItem == null)
            {
                return;
            }
            // Example: "Series 2~Hide" splits into "Series 2" and "Hide", so Enabled becomes
            // false; "~Show" sets it to true.
            string[] sValue = theMenuItem.Text.Split(new char[] { '~' });
            m_MainChart.Series[sValue[0]].Enabled = sValue[1].ToLower() != "hide";
        }

        private void mnuItemSaveAll_Click(object sender, EventArgs e)
        {
            // FilterIndex is 1-based, so 2 preselects JPEG.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|EMF (*.emf)|*.emf|PNG (*.png)|*.png|SVG (*.svg)|*.svg|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif",
                FilterIndex = 2,
                RestoreDirectory = true
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The format follows the file name's ending, and Bmp is used when no listed ending
                // matches. This saves the whole chart, with no cropping.
                ChartImageFormat imageFormat = ChartImageFormat.Bmp;
                if (saveFileDialog.FileName.EndsWith("bmp")) { imageFormat = ChartImageFormat.Bmp; }
                else if (saveFileDialog.FileName.EndsWith("jpg")) { imageFormat = ChartImageFormat.Jpeg; }
                else if (saveFileDialog.FileName.EndsWith("emf")) { imageFormat = ChartImageFormat.Emf; }
                else if (saveFileDialog.FileName.EndsWith("gif")) { imageFormat = ChartImageFormat.Gif; }
                else if (saveFileDialog.FileName.EndsWith("png")) { imageFormat = ChartImageFormat.Png; }
                else if (saveFileDialog.FileName.EndsWith("tif")) { imageFormat = ChartImageFormat.Tiff; }
                m_MainChart.SaveImage(saveFileDialog.FileName, imageFormat);
            }
        }

        private void mnuItemCopyAll_Click(object sender, EventArgs e)
        {
            //Copy the image to memory stream
            MemoryStream ms = new MemoryStream();
            // The whole chart is rendered as BMP into memory and placed on the clipboard; both
            // objects are disposed after SetImage.
            m_MainChart.SaveImage(ms, System.Drawing.Imaging.ImageFormat.Bmp);

            //Add the image to the clipboard
            Bitmap bitmap = new Bitmap(ms);
            System.Windows.Forms.Clipboard.SetImage(bitmap);
            bitmap.Dispose();
            ms.Dispose();
        }

        private void mnuItemSave_Click(object sender, EventArgs e)
        {
            // Saves only the area remembered at mouse-down, cropped out of a full-chart rendering.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = "Bitmap (*.bmp)|*.bmp|JPEG (*.jpg)|*.jpg|EMF (*.emf)|*.emf|PNG (*.png)|*.png|GIF (*.gif)|*.gif|TIFF (*.tif)|*.tif",
                FilterIndex = 2,
                RestoreDirectory = true
            };
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.Drawing.Imaging.ImageFormat imageFormat = System.Drawing.Imaging.ImageFormat.Bmp;
                if (saveFileDialog.FileName.EndsWith("bmp")) { imageFormat = System.Drawing.Imaging.ImageFormat.Bmp; }
                else if (saveFileDialog.FileName.EndsWith("jpg")) { imageFormat = System.Drawing.Imaging.ImageFormat.Jpeg; }
                else if (saveFileDialog.FileName.EndsWith("emf")) { imageFormat = System.Drawing.Imaging.ImageFormat.Emf; }
                else if (saveFileDialog.FileName.EndsWith("gif")) { imageFormat = System.Drawing.Imaging.ImageFormat.Gif; }
                else if (saveFileDialog.FileName.EndsWith("png")) { imageFormat = System.Drawing.Imaging.ImageFormat.Png; }
                else if (saveFileDialog.FileName.EndsWith("tif")) { imageFormat = System.Drawing.Imaging.ImageFormat.Tiff; }

                //Stream the chart
                MemoryStream ms = new MemoryStream();
                m_MainChart.SaveImage(ms, System.Drawing.Imaging.ImageFormat.Bmp);

                //Crop the chart area and save it to the file
                using (Image image = Image.FromStream(ms))
                {
                    // Area positions are percentages of the chart size. For an 861x460 chart and
                    // an area at X=3, Y=50, W=94, H=45: nX=26, nY=230, nWidth=(94+2)% of 861=827
                    // (never more than 861), nHeight=207. The extra 2% widens the crop slightly to
                    // the right.
                    int nX = Convert.ToInt32(m_mouseDownChartArea.Position.X * m_MainChart.Size.Width / 100.0);
                    int nY = Convert.ToInt32(m_mouseDownChartArea.Position.Y * m_MainChart.Size.Height / 100.0);
                    int nWidth = Convert.ToInt32((m_mouseDownChartArea.Position.Width + 2.0f) * m_MainChart.Size.Width / 100.0);
                    nWidth = nWidth > m_MainChart.Size.Width ? m_MainChart.Size.Width : nWidth;
                    int nHeight = Convert.ToInt32(m_mouseDownChartArea.Position.Height * m_MainChart.Size.Height / 100.0);
                    Bitmap bitmap = new Bitmap(nWidth, nHeight);
                    Rectangle resizedCropped = new Rectangle(0, 0, nWidth, nHeight);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        //Draw the image with the new source & target rect
                        g.DrawImage(image, resizedCropped, nX, nY, nWidth, nHeight, GraphicsUnit.Pixel);
                    }
                    // Only the cropped bitmap is written, in the format picked from the file name.
                    bitmap.Save(saveFileDialog.FileName, imageFormat);
                    bitmap.Dispose();
                }
                ms.Dispose();
            }
        }

        /// <summary>
        /// Same crop as mnuItemSave_Click, but the result is placed on the clipboard.
        /// </summary>
        private void mnuItemCopy_Click(object sender, EventArgs e)
        {
            //Copy the image to memory stream
            MemoryStream ms = new MemoryStream();
            m_MainChart.SaveImage(ms, System.Drawing.Imaging.ImageFormat.Bmp);

            //Add the image to the clipboard
            using (Image image = Image.FromStream(ms))
            {
                int nX = Convert.ToInt32(m_mouseDownChartArea.Position.X * m_MainChart.Size.Width / 100.0);
                int nY = Convert.ToInt32(m_mouseDownChartArea.Position.Y * m_MainChart.Size.Height / 100.0);
                int nWidth = Convert.ToInt32((m_mouseDownChartArea.Position.Width + 2.0f) * m_MainChart.Size.Width / 100.0);
                nWidth = nWidth > m_MainChart.Size.Width ? m_MainChart.Size.Width : nWidth;
                int nHeight = Convert.ToInt32(m_mouseDownChartArea.Position.Height * m_MainChart.Size.Height / 100.0);
                Bitmap bitmap = new Bitmap(nWidth, nHeight);
                Rectangle resizedCropped = new Rectangle(0, 0, nWidth, nHeight);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    //Draw the image with the new source & target rect
                    g.DrawImage(image, resizedCropped, nX, nY, nWidth, nHeight, GraphicsUnit.Pixel);
                }
                System.Windows.Forms.Clipboard.SetImage(bitmap);
                bitmap.Dispose();
            }
            ms.Dispose();
        }

        /// <summary>
        /// Hides every area except the one that was clicked and raises ChartAreaMaximised with its
        /// name.
        /// </summary>
        private void mnuItemMaximise_Click(object sender, EventArgs e)
        {
            foreach (ChartArea item in m_MainChart.ChartAreas)
            {
                if (!Object.Equals(item, m_mouseDownChartArea))
                {
                    item.Visible = false;
                }
                else
                {
                    ChartAreaMaximised?.Invoke(item.Name);
                }
            }
            m_bChartAreaMaximise = true;
        }

        /// <summary>
        /// Handlers receive the name of the area that was maximised or restored.
        /// </summary>
        [Description("Event raised when a ChartArea is maximised")]
        public event Action<string> ChartAreaMaximised;
        [Description("Event raised when a ChartArea is restored")]
        public event Action<string> ChartAreaRestored;

        /// <summary>
        /// Makes every area other than the clicked one visible again and raises ChartAreaRestored
        /// with the clicked area's name.
        /// </summary>
        private void mnuItemRestore_Click(object sender, EventArgs e)
        {
            foreach (ChartArea item in m_MainChart.ChartAreas)
            {
                if (!Object.Equals(item, m_mouseDownChartArea))
                {
                    item.Visible = true;
                }
                else
                {
                    ChartAreaRestored?.Invoke(item.Name);
                }
            }
            m_bChartAreaMaximise = false;
        }
        #endregion Private Methods

        #region Handlers
        /// <summary>
        /// The components container was passed to the plot timer's constructor, so disposing the
        /// container disposes the timer as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Owns the plot timer, which was created with this container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Docked to fill the control and holds every area, series and legend.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Chart m_MainChart;
        /// <summary>
        /// Ticks on the UI thread and drains all series queues; the interval is set by
        /// StartPlotting.
        /// </summary>
        private System.Windows.Forms.Timer m_SeriesPlotTimer;
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_MainChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.m_SeriesPlotTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_MainChart)).BeginInit();
            this.SuspendLayout();
            // 
            // m_MainChart
            // 
            this.m_MainChart.AntiAliasing = System.Windows.Forms.DataVisualization.Charting.AntiAliasingStyles.None;
            this.m_MainChart.BackColor = System.Drawing.Color.Black;
            this.m_MainChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_MainChart.Location = new System.Drawing.Point(0, 0);
            this.m_MainChart.Name = "m_MainChart";
            this.m_MainChart.Size = new System.Drawing.Size(861, 460);
            this.m_MainChart.TabIndex = 0;
            this.m_MainChart.Text = "chart1";
            this.m_MainChart.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.m_MainChart_GetToolTipText);
            // 
            // m_SeriesPlotTimer
            // 
            this.m_SeriesPlotTimer.Interval = 500;
            this.m_SeriesPlotTimer.Tick += new System.EventHandler(this.m_SeriesPlotTimer_Tick);
            // 
            // TimeSeriesChart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_MainChart);
            this.Name = "TimeSeriesChart";
            this.Size = new System.Drawing.Size(861, 460);
            ((System.ComponentModel.ISupportInitialize)(this.m_MainChart)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Nested inside the control, so code outside refers to it as
        /// TimeSeriesChart.ChartAreaListChanged.
        /// </summary>
        public delegate void ChartAreaListChanged(object sender, ChartAreaListChangedEvent e);
        /// <summary>
        /// Nested delegate for SeriesListChangedForChart. Its event argument carries the area name
        /// and that area's current series.
        /// </summary>
        public delegate void SeriesListChangedForChartArea(object sender, SeriesListChangedEventForChartArea e);
    }
}
