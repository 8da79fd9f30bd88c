/*
 * Checks that CalibrationHandlerBase.GetConc turns a peak response into a concentration by solving
 * the fitted first- or second-order curve held in CalibAnaStatistics, and that it returns 0 when
 * the linear curve has a zero slope.
 */
using RSTReader;
using TALRARIO.Controller;
using TALRARIO.Model.Calibration;
using Xunit;

namespace Talrario.Tests
{
    public class CalibrationTests
    {
        [Fact]
        public void PeakResponseIsTurnedIntoConcentrationByTheFittedCurve()
        {
            var stats = new CalibAnaStatistics(MeasurePeakBy.Height);
            stats.LinearCoeffs = new double[] { 2.0, 10.0 };
            stats.SecondOrderCoeffs = new double[] { 2.0, 3.0, 0.5 };

            // The coefficients run constant first, so the line is 2 + 10x, and a response of 42
            // gives (42 − 2) / 10 = 4.
            Assert.Equal(4.0, CalibrationHandlerBase.GetConc(stats, 42.0, CurveFitting.FirstOrder, 0), 6);
            // 0.5 x^2 + 3 x + 2 = 22 at x = 4
            Assert.Equal(4.0, CalibrationHandlerBase.GetConc(stats, 22.0, CurveFitting.SecondOrder, 0), 6);

            // With a zero slope, the expected result is 0 rather than the outcome of dividing by
            // zero.
            stats.LinearCoeffs = new double[] { 0.0, 0.0 };
            Assert.Equal(0.0, CalibrationHandlerBase.GetConc(stats, 42.0, CurveFitting.FirstOrder, 0));
        }
    }
}
