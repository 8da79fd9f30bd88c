using System.Collections.Generic;
using System.Linq;
using TALRARIO;
using TALRARIO.Model;
using TALRARIO.Controller.Results;
using Xunit;

namespace Talrario.Tests
{
    public class SmoothingTests
    {
        [Fact]
        public void SavitzkyGolayKeepsAQuadraticSignalAndFlattensASpike()
        {
            // Online, point by point on channel 2: a quadratic passes unchanged, once its window is full.
            var signal = new SignalData(6);
            SovitskyGolay.CurrentIndexes = new Dictionary<int, int> { { 2, -1 } };
            var smoothed = new List<double>();
            for (int i = 0; i < 12; i++)
            {
                int index = signal.AddData(2, 0.5 * i * i + i);
                double value = 0;
                if (signal.GetSovitskySmoothedValue(2, index, 5, ref value))
                    smoothed.Add(value);
            }
            Assert.Equal(10, smoothed.Count);
            for (int i = 0; i < smoothed.Count; i++)
                Assert.Equal(0.5 * i * i + i, smoothed[i], 9);

            // Offline, a whole trace: a single spike is spread out, the edges stay as they are.
            var trace = Enumerable.Repeat(1.0, 11).ToList();
            trace[5] = 36.0;
            List<double> result = SovitskyGolay.GetSmoothedValue(trace, 5);
            Assert.Equal(1.0, result[0]);
            Assert.True(result[5] < 25.0);
            Assert.True(result[4] > 1.0);
            Assert.Equal(trace.Sum(), result.Sum(), 6);
        }

        [Fact]
        public void MovingAverageWithAnEvenNumberOfPointsSmoothesTheWholeTrace()
        {
            // Four points: each inner value is the mean of the one before it and the two after.
            var trace = new List<double> { 1, 2, 3, 4, 5, 6 };
            List<double> result = OfflineResultsHandler.GetSmoothedData(trace, 4);
            Assert.Equal(new[] { 1.0, 2.5, 3.5, 4.5, 5.0, 6.0 }, result);
        }
    }
}
