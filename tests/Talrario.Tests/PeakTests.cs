using System.Collections.Generic;
using PeakIntegrater;
using TALRARIO.Controller.Results;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class PeakTests
    {
        public PeakTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void PeaksAreIntegratedAndThoseBeyondTheSampleTableAreDropped()
        {
            // Baseline 10, a peak every 120 s from 100 s: 10 s rising to 1500, 40 s falling back.
            var x = new List<double>();
            var y = new List<double>();
            for (int i = 0; i < 600; i++)
            {
                double v = 10;
                for (int k = 0; k < 4; k++)
                {
                    int d = i - (100 + k * 120);
                    if (d > 0 && d <= 10) v += 150 * d;
                    else if (d > 10 && d <= 50) v += 1500 - 37.5 * (d - 10);
                }
                x.Add(i);
                y.Add(v);
            }

            // The sample table holds one sample with two replicates, so only two peaks belong to it.
            var sequence = new Sequence();
            sequence.AddNewRow().NumReps = 2;
            OfflineResultsHandler handler = OfflineResultsHandler.Instance;
            handler.Sequence = sequence;
            handler.TotalCycleTime = 120;
            handler.Initialize();

            var peaks = new List<PeakInfo>();
            Assert.True(handler.CalculatePeaks(0, x, y, false, null, ref peaks));

            Assert.Equal(2, peaks.Count);
            Assert.Equal(230, peaks[1].PeakMaxAtX);
            Assert.Equal(1500, peaks[1].PeakHeightActual);
            Assert.Equal(37500, peaks[1].PeakAreaActual);
        }
    }
}
