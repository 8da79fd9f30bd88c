/*
 * Checks the result model. SampleChannelResult averages replicate responses and concentrations and
 * computes an RSD. A calibration set as active on OfflineCalibrationHandler is written by
 * OfflineActiveResult into an RSTData, and after a write and read each standard replicate has
 * become one calibration point.
 */
using System.IO;
using RSTReader;
using TALRARIO.Controller;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Results;
using Xunit;

namespace Talrario.Tests
{
    public class ResultTests
    {
        /// <summary>
        /// The area is always ten times the height, so the area average must be ten times the
        /// height average.
        /// </summary>
        private static ReplicateResult Replicate(int repNo, double height, double conc)
        {
            return new ReplicateResult { RepNo = repNo, Height = height, Area = 10 * height, ConcByHeight = conc, ConcByArea = conc };
        }

        [Fact]
        public void ReplicatesGiveTheChannelAverageAndRSD()
        {
            var channel = new SampleChannelResult();
            channel.AddReplicateResult(Replicate(1, 100, 9.0), true);
            channel.AddReplicateResult(Replicate(2, 110, 10.0), true);
            channel.AddReplicateResult(Replicate(3, 120, 11.0), true);

            Assert.Equal(110.0, channel.GetAvgResponse(MeasurePeakBy.Height), 9);
            Assert.Equal(1100.0, channel.GetAvgResponse(MeasurePeakBy.Area), 9);
            Assert.Equal(10.0, channel.GetAvgCalcConc(MeasurePeakBy.Height), 9);
            // standard deviation 1 around an average of 10
            Assert.Equal(10.0, channel.GetRSD(MeasurePeakBy.Height), 6);
            // The lookup is by replicate number, not by list position.
            Assert.Equal(110.0, channel.GetReplicateResult(2).Height);
        }

        [Fact]
        public void ResultFileHoldsOneCalibrationPointPerStandardReplicate()
        {
            Assert.NotNull(TestInstrument.Root);
            // Channel 1 calibrated with two standards of two replicates each.
            var calibration = new Calibration();
            var channelCalibration = new CalibAna();
            for (int s = 0; s < 2; s++)
            {
                var standard = new CalibAnaStandard();
                // Each replicate gets its own PeakId, from 0 to 3 across both standards.
                standard.ReplicateResults.Add(new ReplicateResult { RepNo = 1, PeakId = 2 * s });
                standard.ReplicateResults.Add(new ReplicateResult { RepNo = 2, PeakId = 2 * s + 1 });
                channelCalibration.Stds.Add(standard);
            }
            calibration.CalibAnas.Add(channelCalibration);
            var data = new RSTData();
            data.m_Result.Channels = 1;
            data.m_Result.ChannelsData.Add(new ChannelsData1(0) { ChannelIdx = 1 });

            // The active calibration belongs to a shared singleton. It is swapped in only for
            // SetCalibration and restored in finally, so later tests see the previous one.
            Calibration previous = OfflineCalibrationHandler.Instance.ActiveCalibration;
            OfflineCalibrationHandler.Instance.ActiveCalibration = calibration;
            try
            {
                OfflineActiveResult.Instance.RSTData = data;
                OfflineActiveResult.Instance.SetCalibration();
            }
            finally
            {
                OfflineCalibrationHandler.Instance.ActiveCalibration = previous;
            }
            string path = Path.Combine(TestInstrument.Root, "calibrated.RST");
            Assert.True(RSTFileReader.Write(path, data, path + ".log"));

            RSTData loaded;
            Assert.True(RSTFileReader.Read(path, out loaded));
            CalibrationComponent component = loaded.m_Result.GetChannelsData(0).Calibration.ListCalibrationComponent[1];
            // Two standards of two replicates each make 4 points.
            Assert.Equal(4, component.NumPts);
            Assert.Equal(4, component.ListOfPoints.Count);
        }
    }
}
