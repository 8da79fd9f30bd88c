/*
 * Builds a synthetic 600-sample detector trace with four peaks one cycle (120 samples) apart and
 * runs PeakCalculator over it, after Initialize has given it the cycle length. The tests check the
 * located start, top, end, baseline, height and area of the peaks, how a peak too small to measure
 * is marked, and what happens when the trace is cut short.
 */
using System.Collections.Generic;
using PeakIntegrater;
using RSTReader;
using Xunit;

namespace Analyser.Tests
{
    public class PeakTests
    {
        private const int CycleSec = 120;

        public PeakTests()
        {
            Assert.NotNull(TestData.Root);
        }

        // Baseline 10 with one peak per cycle starting at 100, 220, ...: 10 samples rising by
        // 150 to a height of 1500, then 40 samples falling back. The peak at 340 is scaled by scale3.
        private static void MakeTrace(double scale3, List<double> x, List<double> y)
        {
            for (int i = 0; i < 600; i++)
            {
                double v = 10;
                for (int k = 0; k < 4; k++)
                {
                    double scale = (k == 2) ? scale3 : 1.0;
                    int d = i - (100 + k * CycleSec);
                    // Peak k starts at 100 + 120k, so at 100, 220, 340 and 460. For d = 1 to 10
                    // the rise adds 150 to 1500. For d = 11 to 50 the fall adds 1500 − 37.5(d −
                    // 10), which reaches 0 at d = 50. The heights above baseline therefore sum to
                    // 8250 + 29250 = 37500, the expected area.
                    if (d > 0 && d <= 10) v += scale * 150 * d;
                    else if (d > 10 && d <= 50) v += scale * (1500 - 37.5 * (d - 10));
                }
                x.Add(i);
                y.Add(v);
            }
        }

        private static List<PeakInfo> FindPeaks(double scale3, int sampleCount = 600)
        {
            var x = new List<double>();
            var y = new List<double>();
            MakeTrace(scale3, x, y);
            // Trims the trace to sampleCount samples; the default of 600 removes nothing.
            x.RemoveRange(sampleCount, x.Count - sampleCount);
            y.RemoveRange(sampleCount, y.Count - sampleCount);
            var calculator = new PeakCalculator(0, "P1");
            calculator.Initialize(CycleSec);
            var peaks = new List<PeakInfo>();
            Assert.True(calculator.CalculatePeaks(new RSTMethodPeakSettings(0), x, y, false, false, 0, ref peaks, null));
            return peaks;
        }

        [Fact]
        public void PeaksAreFoundWithStartTopEndBaselineHeightAndArea()
        {
            List<PeakInfo> peaks = FindPeaks(1.0);

            Assert.Equal(4, peaks.Count);
            PeakInfo peak = peaks[1];
            Assert.Equal(1, peak.PeakIndex);
            // Peak 1 starts at 220, tops at 230 (d = 10) and ends at 270, where the fall reaches
            // the baseline.
            Assert.Equal(220, peak.PeakStartX);
            Assert.Equal(230, peak.PeakMaxAtX);
            Assert.Equal(270, peak.PeakEndX);
            Assert.Equal(10, peak.BaseLineStartValue);
            Assert.Equal(10, peak.BaseLineEndValue);
            Assert.Equal(1500, peak.PeakHeightActual);
            Assert.Equal(37500, peak.PeakAreaActual);
            // The first (sync) peak's start is moved back over the flat baseline.
            Assert.Equal(95, peaks[0].PeakStartX);
        }

        [Fact]
        public void PeakBelowMinimumHeightIsMarkedAroundThePredictedTop()
        {
            // A scale of 0.1 makes the third peak only 150 above the baseline.
            List<PeakInfo> peaks = FindPeaks(0.1);

            Assert.Equal(4, peaks.Count);
            // 350 is one cycle after the previous top at 230. The start and end are marked one
            // sample either side of it.
            Assert.Equal(350, peaks[2].PeakMaxAtX);
            Assert.Equal(349, peaks[2].PeakStartX);
            Assert.Equal(351, peaks[2].PeakEndX);
            // The cycle after it is still found in full.
            Assert.Equal(470, peaks[3].PeakMaxAtX);
            Assert.Equal(1500, peaks[3].PeakHeightActual);
        }

        [Fact]
        public void LastPeakIsFoundWhenTheTraceEndsSoonAfterIt()
        {
            // The trace ends 30 samples after the last peak's end at 510.
            List<PeakInfo> peaks = FindPeaks(1.0, 540);

            // With 540 samples the trace covers indices 0 to 539.
            Assert.Equal(4, peaks.Count);
            Assert.Equal(470, peaks[3].PeakMaxAtX);
        }
    }
}
