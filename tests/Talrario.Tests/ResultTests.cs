using RSTReader;
using TALRARIO.Model.Results;
using Xunit;

namespace Talrario.Tests
{
    public class ResultTests
    {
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
            Assert.Equal(110.0, channel.GetReplicateResult(2).Height);
        }
    }
}
