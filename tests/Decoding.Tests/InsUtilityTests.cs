using System;
using Ixmebex.INSUtilityLib;
using Ixmebex.LeverArmsPage;
using Ixmebex.LodestarTime;
using Ixmebex.PageInterfaces;
using Xunit;

namespace Decoding.Tests
{
    public class InsUtilityTests
    {
        private const double Deg2Rad = Math.PI / 180.0;

        [Fact]
        public void NavStoreInterpolatesAndExtrapolates()
        {
            var t0 = new DateTime(2030, 1, 1, 0, 0, 0);
            INSStatisticsData.AddNavData(t0, 100.0, 200.0, 10.0);
            INSStatisticsData.AddNavData(t0.AddSeconds(10), 110.0, 180.0, 20.0);

            var mid = INSStatisticsData.InterpolateNav(t0.AddSeconds(4));
            Assert.Equal(104.0, mid.East, 9);
            Assert.Equal(192.0, mid.North, 9);
            Assert.Equal(14.0, mid.Depth, 9);

            // Past the newest sample the same rate carries on.
            var after = INSStatisticsData.InterpolateNav(t0.AddSeconds(13));
            Assert.Equal(113.0, after.East, 9);
            Assert.Equal(174.0, after.North, 9);
        }

        [Fact]
        public void AttitudeInterpolationCrossesNorthAndMovesFixToReferencePoint()
        {
            var t0 = new DateTime(2031, 1, 1, 0, 0, 0);
            // Heading 350 deg then 10 deg: blending the direction cosines passes through north,
            // not through 180.
            INSStatisticsData.AddAhrsAttitude(t0, 350 * Deg2Rad, 0, 0);
            INSStatisticsData.AddAhrsAttitude(t0.AddSeconds(10), 350 * Deg2Rad, 0, 0);
            INSStatisticsData.AddAhrsAttitude(t0.AddSeconds(20), 10 * Deg2Rad, 0, 0);
            var mid = INSStatisticsData.InterpolateAhrs(t0.AddSeconds(15));
            var heading = mid.Heading > Math.PI ? mid.Heading - 2 * Math.PI : mid.Heading;
            Assert.Equal(0.0, heading, 6);
            Assert.Null(INSStatisticsData.InterpolateAhrs(t0.AddSeconds(-1)));

            // GPS antenna 10 m forward of the reference point, heading north: the fix moves 10 m
            // south. The lever arm comes from the unit's reply.
            LeverArmCfg.CheckInitialisation();
            Parser.GetCfg();
            Assert.True(LodestarCfg.ParseLine("GPS LA 10 0 0 IMU"));
            INSStatisticsData.AddAhrsAttitude(t0.AddSeconds(30), 0, 0, 0);
            INSStatisticsData.AddAhrsAttitude(t0.AddSeconds(40), 0, 0, 0);
            INSStatisticsData.GetXposatCrp("GPS", 50.0, 1.0, 0.0, t0.AddSeconds(35), out var lat, out var lon, out var depth);
            INSStatisticsData.ConvertDegToMeters_WGS84(lat - 50.0, lon - 1.0, 50.0, 0.0, out var north, out var east);
            Assert.Equal(-10.0, north, 6);
            Assert.Equal(0.0, east, 9);
            Assert.Equal(0.0, depth, 9);

            // An unknown source is returned unchanged.
            INSStatisticsData.GetXposatCrp("DVL", 50.0, 1.0, 5.0, t0.AddSeconds(35), out lat, out lon, out depth);
            Assert.Equal((50.0, 1.0, 5.0), (lat, lon, depth));
        }

        [Fact]
        public void Wgs84AndGgaConversions()
        {
            // One degree at 45 deg: the meridian and prime vertical radii of curvature there.
            INSStatisticsData.ConvertDegToMeters_WGS84(1.0, 1.0, 45.0, 0.0, out var north, out var east);
            Assert.InRange(north, 111131.0, 111132.5);
            Assert.InRange(east, 78846.0, 78847.5);
            // Depth shrinks both radii.
            INSStatisticsData.ConvertDegToMeters_WGS84(1.0, 1.0, 45.0, 1000.0, out var northDeep, out _);
            Assert.Equal(1000.0 * Deg2Rad, north - northDeep, 6);

            Assert.Equal(48.1173, INSStatisticsData.GGAHelper("4807.038", true), 4);
            Assert.Equal(11.516666, INSStatisticsData.GGAHelper("01131.000", false), 5);
        }

        [Fact]
        public void UnitTimeConvertsSystemTimeToUtc()
        {
            var epoch = new DateTime(1970, 1, 1);
            var utc = (long)(new DateTime(2030, 6, 1, 12, 0, 0) - epoch).TotalMilliseconds * 1000;
            const long sys = 5_000_000;
            LSTime.TimeObj.TimeSysIn(utc, sys);

            Assert.True(LSTime.TimeObj.m_bInitialised);
            // A telegram stamped 1.5 s of system time later is 1.5 s later in UTC.
            Assert.Equal(new DateTime(2030, 6, 1, 12, 0, 1, 500), LSTime.TimeObj.GetTeleTime(sys + 1_500_000));
            Assert.Equal(DateTime.MinValue, LSTime.TimeObj.GetTeleTime(0));
            Assert.Equal(new DateTime(2001, 9, 9, 1, 46, 40), LSTime.GetDateTimeFromSeconds(1_000_000_000));
            Assert.Equal(new DateTime(2030, 6, 1), LSTime.GetDateTimeFromMicroSecs(utc).Date);
            // The current unit time follows the unit's clock, not the PC's.
            var lsNow = LSTime.GetDateTimeFromMicroSecs(LSTime.TimeObj.GetCurrentLSTime());
            Assert.InRange((lsNow - new DateTime(2030, 6, 1, 12, 0, 0)).TotalSeconds, -1, 5);
        }
    }
}
