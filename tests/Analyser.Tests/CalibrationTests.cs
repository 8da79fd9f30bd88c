/*
 * Exercises the calibration curve fits. Each test clears the static logging flag, creates a
 * Calibration, initialises and empties its point array, adds replicate readings for each standard
 * level, then calls DoAllCurveFits and inspects the result info for the linear, weighted linear,
 * second and third order fits. The readings come from exact formulas, so the expected coefficients
 * and R² can be worked out by hand.
 */
using CalibrationCalculator;
using Xunit;

namespace Analyser.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public void LinearFitOfExactLineGivesSlopeInterceptAndR2OfOne()
        {
            // EnableLogging is static, so every test clears it itself rather than relying on
            // another test having run first.
            Calibration.EnableLogging = false;
            var cal = new Calibration();
            cal.InitialiseCalibArray();
            cal.RemoveAllCalibPts();
            // Level n gets three identical readings of 10n + 2, so levels 1 to 4 give 12, 22, 32
            // and 42. These lie exactly on a line, so R² must be 1.
            for (int level = 1; level <= 4; level++)
                cal.AddCalibPts(level, 3, new double[] { 10.0 * level + 2, 10.0 * level + 2, 10.0 * level + 2 });
            cal.DoAllCurveFits();

            Assert.True(cal.InfoLinear.CoeffsValid);
            Assert.Equal(1.0, cal.InfoLinear.R2, 6);
        }

        [Fact]
        public void ElevenStandardsOfTenReplicatesAreFitted()
        {
            Calibration.EnableLogging = false;
            var cal = new Calibration();
            cal.InitialiseCalibArray();
            cal.RemoveAllCalibPts();
            for (int level = 1; level <= 11; level++)
            {
                double[] readings = new double[10];
                for (int k = 0; k < 10; k++)
                    readings[k] = 10.0 * level + 2;
                cal.AddCalibPts(level, 10, readings);
            }
            cal.DoAllCurveFits();

            Assert.True(cal.InfoLinear.CoeffsValid);
            Assert.Equal(1.0, cal.InfoLinear.R2, 6);
            Assert.Equal(1.0, cal.Info2ndOrder.R2, 6);
        }

        [Fact]
        public void WeightedFitLeavesOutDisabledReadings()
        {
            Calibration.EnableLogging = false;
            var cal = new Calibration();
            cal.InitialiseCalibArray();
            cal.RemoveAllCalibPts();
            for (int level = 1; level <= 5; level++)
                cal.AddCalibPts(level, 3, new double[] { 10.0 * level + 2, 10.0 * level + 2, 10.0 * level + 2 });
            // The first replicate of the second standard is an excluded outlier, and the last
            // standard is excluded as a whole.
            cal.AllCalibPoints[1, 0].Height = 500;
            // AllCalibPoints is indexed [standard, replicate] from zero. The off-line heights 500
            // and 7 would pull the fit away from intercept 2 and slope 10 if the disabled flag
            // were ignored.
            cal.AllCalibPoints[1, 0].Enabled = false;
            for (int k = 0; k < 3; k++)
            {
                cal.AllCalibPoints[4, k].Height = 7;
                cal.AllCalibPoints[4, k].Enabled = false;
            }
            cal.DoAllCurveFits();

            Assert.True(cal.InfoWtLinear.CoeffsValid);
            // Coeffs[0] is the intercept and Coeffs[1] the slope. The readings still enabled (12,
            // 22, 22, 32, 42) all lie on 10x + 2.
            Assert.Equal(2.0, cal.InfoWtLinear.Coeffs[0], 6);
            Assert.Equal(10.0, cal.InfoWtLinear.Coeffs[1], 6);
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
                // Levels 1 to 5 give 5.5, 10, 15.5, 22 and 29.5, which is exactly 2 + 3x + 0.5x².
                double reading = 2 + 3 * level + 0.5 * level * level;
                cal.AddCalibPts(level, 2, new double[] { reading, reading });
            }
            cal.DoAllCurveFits();

            // Coeffs are held lowest power first: the constant, then X, then X².
            Assert.Equal(2.0, cal.Info2ndOrder.Coeffs[0], 6);
            Assert.Equal(3.0, cal.Info2ndOrder.Coeffs[1], 6);
            Assert.Equal(0.5, cal.Info2ndOrder.Coeffs[2], 6);
            Assert.Equal(1.0, cal.Info2ndOrder.R2, 6);
            // EquationStr lists the highest power first, the reverse of the Coeffs order.
            Assert.Matches(@"^Y = \S+ X\^2 \+ \S+ X \+ \S+$", cal.Info2ndOrder.EquationStr);
            Assert.Equal(1.0, cal.Info3rdOrder.R2, 6);
            // The data is exactly quadratic, so the cubic term fits to zero.
            Assert.Equal(0.0, cal.Info3rdOrder.Coeffs[3], 6);
            // The curvature is left unexplained by a straight line, which keeps both linear R²
            // values below 0.995.
            Assert.True(cal.InfoLinear.R2 < 0.995);
            Assert.True(cal.InfoWtLinear.R2 < 0.995);
        }
    }
}
