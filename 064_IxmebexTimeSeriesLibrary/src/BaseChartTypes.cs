using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms.DataVisualization.Charting;

namespace Ixmebex.TimeSeriesLibrary
{
    /// <summary>
    /// Class for handling toaster events for chart area list.
    /// </summary>
    public class ChartAreaListChangedEvent
    {
        public List<String> ChartAreaList { get; }
        public ChartAreaListChangedEvent(List<String> sList)
        {
            // The list is stored as given, not copied, so later changes by the sender show up in
            // this event.
            ChartAreaList = sList;
        }
    }

    /// <summary>
    /// Class for handling toaster events for series changed event.
    /// </summary>
    public class SeriesListChangedEventForChartArea
    {
        public List<Series> SeriesList { get; }
        public String ChartAreaName { get; }
        public SeriesListChangedEventForChartArea(List<Series> sList, String sChartName)
        {
            SeriesList = sList;
            ChartAreaName = sChartName;
        }
    }

    /// <summary>
    /// Data point which are plotted in diagram.
    /// </summary>
    public class SeriesData
    {
        public object XAxis { get; }
        public Double YAxis { get; }
        public DateTime TOA { get; }
        public Boolean Rejected { get; }
        /// <summary>
        /// Rejected defaults to false, so callers mark only the points they reject.
        /// </summary>
        public SeriesData(object xAxis, Double yAxis, DateTime toa, Boolean bRejected = false)
        {
            XAxis = xAxis;
            YAxis = yAxis;
            Rejected = bRejected;
            TOA = toa;
        }
    }

    /// <summary>
    /// Data structure to store new points from caller. They are parked
    /// here until our timer service picks them.
    /// </summary>
    public class SeriesTagData
    {
        /// <summary>
        /// Queue&lt;T&gt; is not thread-safe; a caller and a timer using it at once need a shared
        /// lock.
        /// </summary>
        public Queue<SeriesData> SeriesQueue { get; }
        public SeriesTagData()
        {
            SeriesQueue = new Queue<SeriesData>();
        }
    }

    /// <summary>
    /// Data structure to keep track of min, nmax;
    /// </summary>
    public class MinMax
    {
        /// <summary>
        /// Starts at Double.MaxValue so the first value compared with Math.Min replaces it; until a
        /// value arrives, MinYValue is greater than MaxYValue.
        /// </summary>
        public Double MinYValue { get; set; } = Double.MaxValue;
        /// <summary>
        /// Double.MinValue is the most negative double, not the smallest positive one, so any first
        /// value is larger and replaces it.
        /// </summary>
        public Double MaxYValue { get; set; } = Double.MinValue;
        public Double MinXValue { get; set; } = Double.MaxValue;
        public Double MaxXValue { get; set; } = Double.MinValue;
    }

    /// <summary>
    /// errorcode while creating new series.
    /// </summary>
    public enum TimeSeriesError
    {
        /// <summary>
        /// Ok is zero, so a default TimeSeriesError value means success.
        /// </summary>
        Ok = 0,
        SeriesNameAlreadyPresent = 1,
        ChartNotAvailable = 2,
        ChartAreaFull = 3
    }
}
