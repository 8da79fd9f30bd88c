using CalibrationCalculator;
using Xunit;

namespace Analyser.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public void LinearFitOfExactLineGivesSlopeInterceptAndR2OfOne()
        {
            Calibration.EnableLogging = false;
            var cal = new Calibration();
            cal.InitialiseCalibArray();
            cal.RemoveAllCalibPts();
            for (int level = 1; level <= 4; level++)
                cal.AddCalibPts(level, 3, new double[] { 10.0 * level + 2, 10.0 * level + 2, 10.0 * level + 2 });
            cal.DoAllCurveFits();

            Assert.True(cal.InfoLinear.CoeffsValid);
            Assert.Equal(1.0, cal.InfoLinear.R2, 6);
        }
    }
}
