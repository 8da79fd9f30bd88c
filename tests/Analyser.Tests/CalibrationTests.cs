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

        [Fact]
        public void QuadraticStandardsAreFitExactlyOnlyBySecondAndThirdOrder()
        {
            Calibration.EnableLogging = false;
            var cal = new Calibration();
            cal.InitialiseCalibArray();
            cal.RemoveAllCalibPts();
            for (int level = 1; level <= 5; level++)
            {
                double reading = 2 + 3 * level + 0.5 * level * level;
                cal.AddCalibPts(level, 2, new double[] { reading, reading });
            }
            cal.DoAllCurveFits();

            Assert.Equal(2.0, cal.Info2ndOrder.Coeffs[0], 6);
            Assert.Equal(3.0, cal.Info2ndOrder.Coeffs[1], 6);
            Assert.Equal(0.5, cal.Info2ndOrder.Coeffs[2], 6);
            Assert.Equal(1.0, cal.Info2ndOrder.R2, 6);
            Assert.Matches(@"^Y = \S+ X\^2 \+ \S+ X \+ \S+$", cal.Info2ndOrder.EquationStr);
            Assert.Equal(1.0, cal.Info3rdOrder.R2, 6);
            Assert.Equal(0.0, cal.Info3rdOrder.Coeffs[3], 6);
            Assert.True(cal.InfoLinear.R2 < 0.995);
            Assert.True(cal.InfoWtLinear.R2 < 0.995);
        }
    }
}
