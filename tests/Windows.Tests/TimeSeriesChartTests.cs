using System.Drawing;
using Ixmebex.TimeSeriesLibrary;
using Xunit;

namespace Windows.Tests
{
    /// <summary>
    /// The value-history chart (064 TimeSeriesChart) that the text boxes plot on.
    /// </summary>
    public class TimeSeriesChartTests
    {
        [Fact]
        public void AddSeries_RefusesANameAlreadyUsedInAnotherArea()
        {
            using (var chart = new TimeSeriesChart())
            {
                chart.AddChartArea("Chart Area");
                chart.AddChartArea("Chart Area 1");
                Assert.Equal(TimeSeriesError.Ok, chart.AddSeriesToChartArea("Chart Area", "Depth", Color.Black));
                // Series names are unique in the chart: the second area does not get a "Depth".
                Assert.Equal(TimeSeriesError.SeriesNameAlreadyPresent, chart.AddSeriesToChartArea("Chart Area 1", "Depth", Color.Black));
                Assert.Empty(chart.FindAllSeriesByChartArea("Chart Area 1"));
                Assert.Single(chart.FindAllSeriesByChartArea("Chart Area"));
            }
        }
    }
}
