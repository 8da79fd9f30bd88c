/*
 * Serializable plotting samples: PlotPoint holds a CommonTime stamp and renders it as text,
 * XYPlotPoint adds an X and a Y value, and TimePlotPoint adds only a Y value. Each subclass's
 * ToString appends its values to the base text, so the time format is set in one place.
 */
using System;
using Ixmebex.Helpers;

namespace Ixmebex.UIControls
{
    [Serializable]
    public class PlotPoint
    {
        public CommonTime DateTime 
        {
            get { return m_DateTime; }
            set { m_DateTime = value; }
        }
        /// <summary>
        /// Starts at CommonTime.MinValue, but the only constructor overwrites it with the passed
        /// time.
        /// </summary>
        private CommonTime m_DateTime = CommonTime.MinValue;

        public PlotPoint(CommonTime dt)
        {
            DateTime = dt;
        }

        public override string ToString()
        {
            // The same pattern is reused by both subclasses, which prepend this text to their
            // value text.
            return DateTime.ToString("yyyy/MM/dd HH:mm:ss.fff");
        }
    }

    [Serializable]
    public class XYPlotPoint : PlotPoint
    {
        public double XValue 
        {
            get { return m_dXValue; }
            set { m_dXValue = value; }
        }

        public double YValue
        {
            get { return m_dYValue; }
            set { m_dYValue = value; }
        }

        /// <summary>
        /// double.MinValue is only the field default; the constructor always assigns both values.
        /// </summary>
        private double m_dXValue = double.MinValue;
        private double m_dYValue = double.MinValue;

        public XYPlotPoint(CommonTime dt, double xValue, double yValue)
            : base(dt)
        {
            XValue = xValue;
            YValue = yValue;
        }

        public override string ToString()
        {
            // F3 rounds to three decimals, so 1.23456 renders as 1.235 under a culture that uses a
            // dot separator.
            return base.ToString() + ":  X=" + XValue.ToString("F3") + " Y=" + YValue.ToString("F3");
        }

    }

    [Serializable]
    public class TimePlotPoint : PlotPoint
    {
        public double YValue
        {
            get { return m_dYValue; }
            set { m_dYValue = value; }
        }

        private double m_dYValue = double.MinValue;

        public TimePlotPoint(CommonTime dt, double yValue)
            : base(dt)
        {
            YValue = yValue;
        }

        public override string ToString()
        {
            // Produces the time text followed by the Y value alone, since this point has no X.
            return base.ToString() + ":  Y=" + YValue.ToString("F3");
        }

    }

}
