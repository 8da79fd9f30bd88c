using System;
using System.Linq;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace Ixmebex.GeodesyLib
{
    /// <summary>
    /// Ellipsoids the positions are given on. The unit (Sprint) reports its positions on WGS84.
    /// </summary>
    public enum Ellipsoids
    {
        WGS84,
        Sprint = WGS84
    }

    /// <summary>
    /// Latitude/longitude to UTM conversion, done by the ProjNET package.
    /// </summary>
    public static class GeodesyLib
    {
        private const string LatitudeBands = "CDEFGHJKLMNPQRSTUVWXX";

        /// <summary>
        /// The UTM zone of a position as zone number and latitude band, e.g. "31U", with the
        /// Norway and Svalbard exceptions.
        /// </summary>
        public static string GetUTMZone(double lat, double lon)
        {
            int zone = (int)Math.Floor((lon + 180.0) / 6.0) + 1;
            if (zone > 60) zone = 60;
            if (lat >= 56.0 && lat < 64.0 && lon >= 3.0 && lon < 12.0) zone = 32;
            if (lat >= 72.0 && lat < 84.0)
            {
                if (lon >= 0.0 && lon < 9.0) zone = 31;
                else if (lon >= 9.0 && lon < 21.0) zone = 33;
                else if (lon >= 21.0 && lon < 33.0) zone = 35;
                else if (lon >= 33.0 && lon < 42.0) zone = 37;
            }
            int band = (int)Math.Floor((Math.Max(-80.0, Math.Min(lat, 84.0)) + 80.0) / 8.0);
            return zone.ToString() + LatitudeBands[Math.Min(band, LatitudeBands.Length - 1)];
        }

        /// <summary>
        /// Projects a position into the given UTM zone (as GetUTMZone writes it); the band letter
        /// N to X is the northern hemisphere.
        /// </summary>
        public static void ConvertLLtoUTM(Ellipsoids ellipsoid, double lat, double lon,
            out double northing, out double easting, string utmZone)
        {
            int zone = int.Parse(new string(utmZone.TakeWhile(char.IsDigit).ToArray()));
            char band = char.ToUpperInvariant(utmZone[utmZone.Length - 1]);
            bool north = char.IsDigit(band) ? lat >= 0.0 : band >= 'N';

            var transform = new CoordinateTransformationFactory().CreateFromCoordinateSystems(
                GeographicCoordinateSystem.WGS84, ProjectedCoordinateSystem.WGS84_UTM(zone, north));
            (easting, northing) = transform.MathTransform.Transform(lon, lat);
        }
    }
}
