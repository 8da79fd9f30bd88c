/*
 * Tests peak finding in OfflineResultsHandler. The first test feeds a synthetic trace straight to
 * CalculatePeaks and checks that peaks beyond the replicates the sequence asks for are dropped.
 * The second test builds an RSTData with a sample table, QC standard rows and raw data, then
 * writes it with RSTFileReader. It loads the file through the handler, which sets up the offline
 * calibration from the standards, and recalculates. It then checks the standards' concentrations
 * and the sample's result against that calibration.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PeakIntegrater;
using RSTReader;
using TALRARIO.Controller;
using TALRARIO.Controller.Results;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Sequence;
using Xunit;

namespace Talrario.Tests
{
    public class PeakTests
    {
        /// <summary>
        /// Reading Root sets up the shared instrument, which the singleton handlers depend on.
        /// </summary>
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
            // The trace has 600 points at 1 s steps, with peaks starting at 100, 220, 340 and 460
            // s.
            for (int i = 0; i < 600; i++)
            {
                double v = 10;
                for (int k = 0; k < 4; k++)
                {
                    int d = i - (100 + k * 120);
                    // Each peak rises 150 a second to 1500 at d = 10, then falls 37.5 a second,
                    // reaching 0 at d = 50. Peak 1 therefore tops out at 230 s, and its area is a
                    // 50 s triangle: 50 × 1500 / 2 = 37500.
                    if (d > 0 && d <= 10) v += 150 * d;
                    else if (d > 10 && d <= 50) v += 1500 - 37.5 * (d - 10);
                }
                x.Add(i);
                y.Add(v);
            }

            // The sample table holds one sample with two replicates, so only two peaks belong to it.
            var sequence = new Sequence();
            // A single row with two replicates means only the first two of the four peaks are
            // kept.
            sequence.AddNewRow().NumReps = 2;
            OfflineResultsHandler handler = OfflineResultsHandler.Instance;
            handler.Sequence = sequence;
            // A cycle time of 120 s matches the spacing of the peaks in the trace.
            handler.TotalCycleTime = 120;
            handler.Initialize();

            var peaks = new List<PeakInfo>();
            Assert.True(handler.CalculatePeaks(0, x, y, false, null, ref peaks));

            Assert.Equal(2, peaks.Count);
            Assert.Equal(230, peaks[1].PeakMaxAtX);
            // The height is measured above the baseline of 10, so the maximum raw value of 1510
            // gives 1500.
            Assert.Equal(1500, peaks[1].PeakHeightActual);
            Assert.Equal(37500, peaks[1].PeakAreaActual);
        }

        [Fact]
        public void RecalculatedResultFileKeepsItsStandardsAndTheSampleConcentration()
        {
            // A run of SYNC, standards of 2, 4 and 8 mg/L and a sample, one peak each (rising 10 s,
            // falling 40 s, every 120 s from 100 s), 1000 counts a mg/L, with the peaks it found.
            string[] types = { "SYNC", "STD1", "STD2", "STD3", "SPL" };
            // At 1000 counts a mg/L, these heights stand for standards of 2, 4 and 8 and a sample
            // of 5.
            double[] heights = { 8000, 2000, 4000, 8000, 5000 };
            var data = new RSTData();
            data.m_SampleTable.Rows = types.Length;
            RSTMethodChannel channel = data.m_Method.MethodChannels[0];
            channel.Enabled = true;
            channel.CartridgeSettings.CycleDuration = 120;
            channel.MethodQualityControl.NumberOfRows = 3;
            data.m_Result.Channels = 1;
            var signal = new ChannelsData1(0) { ChannelIdx = 1 };
            data.m_Result.ChannelsData.Add(signal);
            signal.ResultPeak.nPeaks = types.Length;
            for (int i = 0; i < types.Length; i++)
            {
                // Each row is a backtick-separated record starting with cup 101 + i, name S + i
                // and the sample type. The second argument is i + 1, which is also the number used
                // to fetch the sample's result below.
                data.m_SampleTable.ListSampleTableRow.Add(new SampleTable.SampleTableRow((101 + i) + "`S" + i + "`" + types[i] + "`1`1`1`0`", i + 1));
                var peak = new PeakInfoData(0, i) { ActualHeight = heights[i], CalcHeight = heights[i] };
                // These marks are the apex, start and end of peak i in the raw data built below:
                // 110, 100 and 150 plus 120 × i.
                peak.PeakMarks.AddRange(new double[] { 110 + 120 * i, 100 + 120 * i, 150 + 120 * i });
                signal.ResultPeak.ListPeakInfoData.Add(peak);
                if (i > 0 && i < 4)
                    channel.MethodQualityControl.QCRows.Add(new QualityControlRow("True`" + types[i] + "`0`" + (1 << i) + "`Flag and continue", i));
            }
            for (int t = 0; t < 720; t++)
            {
                // For t ≤ 100 the truncating division gives k = 0 with d ≤ 0, so the t > 100 guard
                // keeps the baseline there. The k < heights.Length guard stops after the fifth
                // peak.
                int k = (t - 100) / 120, d = (t - 100) % 120;
                double v = 10;
                // Peak k rises linearly to heights[k] over 10 s, then falls back to baseline by d
                // = 50.
                if (t > 100 && k < heights.Length && d <= 10) v += heights[k] * d / 10;
                else if (t > 100 && k < heights.Length && d <= 50) v += heights[k] * (50 - d) / 40;
                signal.RawData.AddPoint(v);
            }
            string path = Path.Combine(TestInstrument.Root, "standards.RST");
            Assert.True(RSTFileReader.Write(path, data, path + ".log"));

            OfflineResultsHandler handler = OfflineResultsHandler.Instance;
            string errMsg = "";
            RSTData loaded = null;
            Assert.True(handler.LoadRSTFile(path, ref errMsg, ref loaded), errMsg);
            CalibAna calibration = OfflineCalibrationHandler.Instance.ActiveCalibration.GetCalibAna(0);
            // Loading alone already builds one standard entry for each of the three QC rows.
            Assert.Equal(3, calibration.Stds.Count);

            Assert.True(handler.CalculatePeaks(0));

            calibration = OfflineCalibrationHandler.Instance.ActiveCalibration.GetCalibAna(0);
            // The concentrations are sorted, so the check does not depend on the order the
            // standards are stored in.
            Assert.Equal(new[] { 2.0, 4.0, 8.0 }, calibration.Stds.Select(std => std.AvgConcByHeight).OrderBy(c => c).ToArray());
            // Row 5 is the sample. Its height of 5000 against 1000 counts a mg/L gives 5.
            Assert.Equal(5.0, handler.GetReplicateResult(5, 0, 1).ConcByHeight, 3);
        }
    }
}
