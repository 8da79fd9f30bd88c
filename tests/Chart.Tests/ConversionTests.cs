/*
 * Checks two groups of chart helpers by their numbers: unit conversion between display values and
 * the metres kept internally, and colour-space conversion. Each unit case converts both ways and
 * checks the unit symbol. The colour tests trace brightening, RGB to HSL and back, and the luma
 * weighting of RGB to YUV.
 */
using System.Drawing;
using Ixmebex.UI;
using Xunit;

namespace Chart.Tests
{
    public class ChartUnitsTests
    {
        [Theory]
        [InlineData(Unit.DistanceMetres, 12.5, 12.5, "m")]
        [InlineData(Unit.DistanceUSSurveyFeet, 3937.0, 1200.0, "usft")]
        [InlineData(Unit.DistanceInternationalFeet, 10.0, 3.048, "ft")]
        [InlineData(Unit.DistanceMilliMetres, 1500.0, 1.5, "mm")]
        // Latitude/longitude is shown through the geodesy helper; grid values stay in metres.
        [InlineData(Unit.LatLong, 7.0, 7.0, "m")]
        public void DisplayAndInternalValuesConvertBothWays(Unit unit, double display, double metres, string symbol)
        {
            // Compared to 9 decimal places: 3937 US survey feet are 1200 m, 10 international feet
            // are 3.048 m and 1500 mm are 1.5 m.
            Assert.Equal(metres, ChartUnits.ConvertDisplayToInternalValue(unit, display), 9);
            Assert.Equal(display, ChartUnits.ConvertInternalToDisplayValue(unit, metres), 9);
            Assert.Equal(symbol, ChartUnits.GetSpecificDisplayUnitAsString(unit));
        }
    }

    public class ColorSpaceTests
    {
        [Fact]
        public void GetBrightenedColor_RaisesLuminanceAndKeepsAlpha()
        {
            // Pure red has luminance 0.5; adding 0.25 gives 0.75, which maps back to (255, 128,
            // 128), with alpha 128 kept.
            Color brighter = Utilities.GetBrightenedColor(Color.FromArgb(128, 255, 0, 0), 0.25);

            Assert.Equal(Color.FromArgb(128, 255, 128, 128).ToArgb(), brighter.ToArgb());
            // Luminance is clamped: far brighter is white, far darker is black.
            Assert.Equal(Color.White.ToArgb(), Utilities.GetBrightenedColor(Color.FromArgb(51, 153, 102), 0.8).ToArgb());
            // (51, 153, 102) has luminance 0.4: plus 0.8 gives 1.2, clamped to 1 (white), and
            // minus 0.8 gives -0.4, clamped to 0 (black).
            Assert.Equal(Color.Black.ToArgb(), Utilities.GetBrightenedColor(Color.FromArgb(51, 153, 102), -0.8).ToArgb());
        }

        [Theory]
        [InlineData(200, 40, 90, 341.25, 0.6667, 0.4706)]
        [InlineData(51, 153, 102, 150.0, 0.5, 0.4)]
        [InlineData(20, 60, 220, 228.0, 0.8333, 0.4706)]
        [InlineData(128, 128, 128, 0.0, 0.0, 0.502)]
        public void RGBtoHSL_AndBack(int r, int g, int b, double hue, double saturation, double luminance)
        {
            // For (51, 153, 102): max 0.6, min 0.2, so L = 0.4 and S = 0.4 / 0.8 = 0.5; green is
            // the maximum, so hue = 60 * (0.4 - 0.2) / 0.4 + 120 = 150. Grey has no saturation and
            // hue 0.
            HSL hsl = ColorSpace.RGBtoHSL(Color.FromArgb(r, g, b));

            Assert.Equal(hue, hsl.Hue, 2);
            Assert.Equal(saturation, hsl.Saturation, 3);
            Assert.Equal(luminance, hsl.Luminance, 3);

            RGB rgb = ColorSpace.HSLtoRGB(hsl);
            // The round trip must give back the exact integer channels, so rounding in HSLtoRGB
            // has to undo the conversion.
            Assert.Equal(new[] { r, g, b }, new[] { rgb.Red, rgb.Green, rgb.Blue });
        }

        [Fact]
        public void RGBtoYUV_GivesWeightedLuma()
        {
            // The luma weights sum to 1, so white gives Y = 1 and black Y = 0.
            Assert.Equal(1.0, ColorSpace.RGBtoYUV(Color.White).Y, 6);
            Assert.Equal(0.0, ColorSpace.RGBtoYUV(Color.Black).Y, 6);
            // Green weighs more than red, red more than blue.
            Assert.Equal(0.587, ColorSpace.RGBtoYUV(Color.FromArgb(0, 255, 0)).Y, 6);
            Assert.Equal(0.299, ColorSpace.RGBtoYUV(Color.FromArgb(255, 0, 0)).Y, 6);
            // Pure blue gives the largest U, 0.436.
            Assert.Equal(0.436, ColorSpace.RGBtoYUV(Color.FromArgb(0, 0, 255)).U, 6);
        }
    }
}
