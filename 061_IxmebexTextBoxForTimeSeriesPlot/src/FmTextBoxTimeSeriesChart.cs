/*
 * Keeps one lazily created chart form, mirrors its chart's area list, and reports closing and
 * history-length changes through static events. The history length is static, so it outlives a
 * closed form, and the constructor copies it into the chart's x-axis limit. Closing raises the
 * event, disposes the form and clears the instance.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.TimeSeriesLibrary;

namespace Ixmebex.TextBoxForTimeSeriesPlot
{
    public partial class FmTextBoxTimeSeriesChart : Form
    {
        private static FmTextBoxTimeSeriesChart s_sForm;
        public delegate void ClosingEventDelegate(object sender, FormClosingEventArgs e);
        public static event ClosingEventDelegate OnTextboxTimeSeriesChartClosing;
        public List<string> m_chartAreaList = new List<string>();

        public delegate void HistoryLengthChangedDelegate(long obj);
        private static long s_nHistoryLengthInSecs = 1200;
        public static event HistoryLengthChangedDelegate OnHistoryLengthChanged;

        private FmTextBoxTimeSeriesChart()
        {
            InitializeComponent();

            m_MainChart.MaxNumberOfXAxisToDisplay = HistoryLengthInSecs;
        }

        public static FmTextBoxTimeSeriesChart GetTextBoxTimeSeriesForm()
        {
            // Builds a new form on the first call or after a close has cleared the instance;
            // otherwise returns the existing one.
            return s_sForm ?? (s_sForm = new FmTextBoxTimeSeriesChart());
        }

        private void m_MainChart__ChartAreaListChanged(object sender, ChartAreaListChangedEvent e)
        {
            // Keeps the list reference the event carries instead of copying its items.
            m_chartAreaList = e.ChartAreaList;
        }

        private void fmTextBoxTimeSeriesChart_FormClosing(object sender, FormClosingEventArgs e)
        {
            OnTextboxTimeSeriesChartClosing?.Invoke(sender, e);

            s_sForm.Dispose();
            s_sForm = null;
        }

        public static long HistoryLengthInSecs
        {
            get { return s_nHistoryLengthInSecs; }
            // The setter does not change an open chart's x-axis limit itself; only listeners of
            // the event can react.
            set
            {
                s_nHistoryLengthInSecs = value;
                OnHistoryLengthChanged?.Invoke(value);
            }
        }
    }
}
