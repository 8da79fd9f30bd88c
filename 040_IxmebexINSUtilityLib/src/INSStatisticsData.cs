/*
 * Keeps process-wide static navigation state: public fields for position, velocity, attitude,
 * quality and bias values, plus two rolling buffers holding up to 100 attitude and position
 * samples. Callers append samples with AddAhrsAttitude and AddNavData. InterpolateAhrs and
 * InterpolateNav then select a bracketing pair through the Find methods and blend it linearly,
 * extrapolating past either end. GetXposatCrp uses the interpolated attitude to shift a geographic
 * position by a configured lever arm. The remaining helpers scale degrees to metres and parse
 * degree-minute coordinate text.
 */
using Ixmebex.DotNetMatrix;
using Ixmebex.HubHelper;
using Ixmebex.PageInterfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.INSUtilityLib
{
    public class INSStatisticsData
    {
        /// <summary>
        /// None of this class's methods read or write these public fields; they are shared, mutable
        /// state for all callers.
        /// </summary>
        public static double m_insLat = 0;
        public static double m_insNorth = 0;
        public static string m_insNs = "N";
        public static double m_insLong = 0;
        public static double m_insEast = 0;
        public static string m_insEw = "W";
        public static double m_insDepth = 0;
        public static double m_insAltitude = 0;
        public static double m_insVelNorth = 0;
        public static double m_insVelEast = 0;
        public static double m_insVelDown = 0;
        public static double m_insHeading = 0;
        public static double m_insPitch = 0;
        public static double m_insRoll = 0;
        public static double m_insVelbFwd = 0;
        public static double m_insVelbStbd = 0;
        public static double m_insVelbDown = 0;
        public static double m_1Drms = 0;
        public static double m_semiMajor = 0;
        public static double m_semiMinor = 0;
        public static double m_qualDirPMaj = 0;
        public static double m_qualDepth = 0;
        public static double m_velMajorMinor = 0;
        public static double m_qualVelDown = 0;
        public static double m_qualHeading = 0;
        public static double m_qualLevNe = 0;
        public static double m_biasGyroX = 0;
        public static double m_biasGyroY = 0;
        public static double m_biasGyroZ = 0;
        public static double m_biasAccX = 0;
        public static double m_biasAccY = 0;
        public static double m_biasAccZ = 0;
        public static double m_dvlScaleFactorErr = 0;
        public static double m_dvlMAAplhaErr = 0;
        public static double m_dvlMABetaErr = 0;
        public static double m_dvlMAGammaErr = 0;
        public static double m_stdBiasGyroX = 0;
        public static double m_stdBiasGyroY = 0;
        public static double m_stdBiasGyroZ = 0;
        public static double m_stdBiasAccX = 0;
        public static double m_stdBiasAccY = 0;
        public static double m_stdBiasAccZ = 0;
        public static double m_dvlStdScaleFactorErr = 0;
        public static double m_dvlStdMAAplhaErr = 0;
        public static double m_dvlStdMABetaErr = 0;
        public static double m_dvlStdMAGammaErr = 0;
        public static bool m_bNavValid = false;
        public static bool m_bNavQualValid = false;

        public static DateTime m_insNavUTCTOV;

        public static readonly double Rad2Deg = (180.0 / Math.PI);
        public static readonly double Deg2Rad = (Math.PI / 180.0);

        private const double m_wgs84A = 6378137.0;			           // semi-major axis
        private const double m_wgs84E2 = 6.69437999014E-3;	    // 1st eccentricity squared

        /// <summary>
        /// Samples are stored in arrival order, and the Find methods assume TOV increases along
        /// each list.
        /// </summary>
        private static readonly LockingList<AttitudeElement> s_ahrsList = new LockingList<AttitudeElement>();
        private static readonly LockingList<NavElement> s_navList = new LockingList<NavElement>();

        public static void AddAhrsAttitude(DateTime tov, double nHeading, double nRoll, double nPitch)
        {
            // When the buffer already holds 100 samples, the oldest is removed before appending,
            // so adds through this method keep a sliding window of at most 100.
            if (s_ahrsList.Count == 100)
                s_ahrsList.RemoveAt(0);

            AttitudeElement av = new AttitudeElement
            {
                TOV = tov,
                Heading = nHeading,
                Roll = nRoll,
                Pitch = nPitch
            };

            s_ahrsList.Add(av);
        }

        public static void AddNavData(DateTime tov, double east, double north, double depth)
        {
            // Uses the same 100-sample sliding window as the attitude buffer.
            if (s_navList.Count == 100)
            {
                s_navList.RemoveAt(0);
            }

            var navItem = new NavElement
            {
                TOV = tov,
                East = east,
                North = north,
                Depth = depth
            };

            s_navList.Add(navItem);
        }

        /// <summary>
        /// Returns null when the buffer is empty. Otherwise it blends the pair chosen by
        /// FindNavForInterpolation linearly by elapsed time.
        /// </summary>
        public static NavElement InterpolateNav(DateTime tt)
        {
            NavElement position;

            FindNavForInterpolation(tt, out var y0, out var y1);

            if (y0 == null || y1 == null) return null;

            // A single bracketing sample, or the earlier of two with equal times, is returned as-is
            // with the requested time.
            if (y0 == y1 || y0.TOV == y1.TOV)
            {
                position = new NavElement
                {
                    TOV = tt,
                    East = y0.East,
                    North = y0.North,
                    Depth = y0.Depth
                };
            }
            else
            {
                NavElement y;

                // ww is the fraction of the y0→y1 interval that has elapsed at tt; both spans are
                // converted to seconds so that the units cancel.
                var timeDifference0T = TimeSpan.FromTicks(tt.Ticks - y0.TOV.Ticks);
                var timeDifference01 = TimeSpan.FromTicks(y1.TOV.Ticks - y0.TOV.Ticks);
                var ww = timeDifference0T.TotalSeconds / timeDifference01.TotalSeconds;
                // Every branch yields y0 + ww·(y1 − y0): for ww ≥ 1 the base moves to y1 and ww
                // drops by one, and ww < 0 extrapolates backwards. Example: y0 North 100 at 20 s,
                // y1 North 200 at 30 s and tt 35 s give ww 1.5, so the base is y1 with ww 0.5 and
                // North is 250.
                if (ww >= 0.0)
                {
                    if (ww >= 1.0)
                    {
                        y = y1;
                        ww--;
                    }
                    else
                        y = y0;
                }
                else
                    y = y0;

                position = new NavElement
                {
                    North = (y.North + (ww * (y1.North - y0.North))),
                    East = (y.East + (ww * (y1.East - y0.East))),
                    Depth = (y.Depth + (ww * (y1.Depth - y0.Depth)))
                };
            }

            return position;
        }

        /// <summary>
        /// Converts both bracketing samples to direction cosine matrices, blends the nine elements
        /// linearly and reads the angles back. Because heading enters only through sin and cos, a
        /// heading crossing 0/2π does not jump. Returns null when no sample is at or before tt.
        /// </summary>
        public static AttitudeElement InterpolateAhrs(DateTime tt)
        {
            AttitudeElement ahrsAtt;

            FindAhrsForInterpolation(tt, out AttitudeElement y0, out AttitudeElement y1);

            if (y0 == null || y1 == null)
                return null;

            // Equal times include the case where the Find step returned one sample for both ends,
            // so its angles are copied with the requested time.
            if (y0.TOV == y1.TOV)
            {
                ahrsAtt = new AttitudeElement
                {
                    TOV = tt,
                    Roll = y0.Roll,
                    Pitch = y0.Pitch,
                    Heading = y0.Heading
                };
            }
            else
            {
                GeneralMatrix y;
                GeneralMatrix m_0 = Datawell.Datawell2DirCos(y0.Roll, y0.Pitch, y0.Heading, 0);
                GeneralMatrix m_1 = Datawell.Datawell2DirCos(y1.Roll, y1.Pitch, y1.Heading, 0);


                var timeDifference0T = TimeSpan.FromTicks(tt.Ticks - y0.TOV.Ticks);
                var timeDifference01 = TimeSpan.FromTicks(y1.TOV.Ticks - y0.TOV.Ticks);
                // Uses the same weight and rebasing as InterpolateNav. Example: ww 0.25 places
                // each matrix element a quarter of the way from m_0 to m_1.
                var ww = timeDifference0T.TotalSeconds / timeDifference01.TotalSeconds;
                if (ww >= 0.0)
                {
                    if (ww >= 1.0)
                    {
                        y = m_1;
                        ww--;
                    }
                    else
                        y = m_0;
                }
                else
                    y = m_0;

                GeneralMatrix mA = new GeneralMatrix(3, 3, 0);

                for (int i = 0; i < mA.RowDimension; i++)
                {
                    for (int j = 0; j < mA.ColumnDimension; j++)
                    {
                        // An element-wise blend is generally not an exact rotation matrix;
                        // DirCos2DataWell reads only elements (2,1), (2,0), (1,0) and (0,0) from
                        // it.
                        mA.SetElement(i, j, y.GetElement(i, j) + (ww * (m_1.GetElement(i, j) - m_0.GetElement(i, j))));
                    }
                }
                ahrsAtt = new AttitudeElement
                {
                    TOV = tt
                };
                Datawell.DirCos2DataWell(mA, ahrsAtt);

                m_0.Dispose();
                m_1.Dispose();
                y.Dispose();
                mA.Dispose();
            }

            return ahrsAtt;
        }

        /// <summary>
        /// Returns the most recently appended sample, or null when the buffer is empty.
        /// </summary>
        public static AttitudeElement GetLatestAhrsAttitude()
        {
            AttitudeElement av = null;

            if (s_ahrsList.Count > 0)
            {
                av = s_ahrsList[s_ahrsList.Count - 1];
            }

            return av;
        }

        /// <summary>
        /// Counts the samples with TOV ≤ tt while p1 tracks the last such sample and p0 the one
        /// before it.
        /// </summary>
        public static void FindNavForInterpolation(DateTime tt, out NavElement y0, out NavElement y1)
        {
            y1 = null;
            y0 = null;

            if (s_navList.Count == 0)
                return;

            var p0 = s_navList[0];
            var p1 = p0;

            int nIndex = 0;

            s_navList.ForEach(
                (nav) =>
                {
                    if (nav.TOV > tt)
                        return;

                    nIndex++;
                    p0 = p1;
                    p1 = nav;
                }
            );

            // If every sample is at or before tt, the last two are returned, so InterpolateNav
            // extrapolates forward; a one-sample list returns that sample twice. Otherwise y1 is
            // the element at index nIndex, which is the first later sample when the list is
            // time-ordered. Example: times 10, 20, 30 and tt 25 give nIndex 2, y0 at 20 and y1 at
            // 30. With no sample ≤ tt, both outputs are the first sample.
            if (nIndex == s_navList.Count())
            {
                y0 = p0;
                y1 = p1;
            }

            else
            {
                y0 = p1;
                y1 = s_navList[nIndex];
            }
        }

        /// <summary>
        /// Takes the last sample in list order with TOV ≤ tt; if there is none, both outputs stay
        /// null, so InterpolateAhrs returns null for times before the buffer.
        /// </summary>
        public static void FindAhrsForInterpolation(DateTime tt, out AttitudeElement y0, out AttitudeElement y1)
        {
            AttitudeElement tempSection = null;
            y1 = null;
            y0 = null;

            s_ahrsList.ForEach(
                (ahrs) =>
                {
                    if (ahrs.TOV <= tt)
                        tempSection = ahrs;
                }
            );

            if (tempSection == null)
                return;

            y1 = tempSection;
            int nDex = s_ahrsList.IndexOf(y1);

            // The match's index chooses the pair. Index 0 is tested first, so a one-sample list
            // lands there, and that case pairs the sample with itself. The last index pairs it
            // with its predecessor for forward extrapolation, and any other index pairs it with
            // the next sample. Example: times 10, 20, 30 and tt 25 give index 1, so y0 is at 20
            // and y1 at 30.
            switch (nDex)
            {
                case 0:
                    y0 = tempSection;
                    break;
                case var value when value == (s_ahrsList.Count - 1):
                    y0 = s_ahrsList[nDex - 1];
                    break;
                default:
                    y0 = tempSection;
                    y1 = s_ahrsList[nDex + 1];
                    break;
            }
        }

        /// <summary>
        /// Shifts a position by the lever arm configured for the named source, rotated by the
        /// attitude interpolated at dateTime. x is latitude and y longitude in degrees, and the
        /// outputs use the same units. An unmatched source string, a null lever configuration, or
        /// no attitude at that time returns the inputs unchanged.
        /// </summary>
        public static void GetXposatCrp(string p, double x, double y, double dDepth, DateTime dateTime, out double x_2, out double y_2, out double dDepth_2)
        {
            // Angles go to radians so that the metre offsets computed below can be added as radian
            // increments.
            var m_position = new GeneralMatrix(new List<double>() { x * Deg2Rad, y * Deg2Rad, dDepth }, 3);
            GeneralMatrix m_xPosAtStern = null;

            LeverArmCfg leverCfg = null;
            switch (p)
            {
                case "USBL":
                    leverCfg = LeverArmCfg.GetLeverArmInUse(LeverArms.Usbl);
                    break;
                case "GPS":
                    leverCfg = LeverArmCfg.GetLeverArmInUse(LeverArms.Gps);
                    break;
                case "ExternalPosition":
                    leverCfg = LeverArmCfg.GetLeverArmInUse(LeverArms.ExternalPosition);
                    break;
                default:
                    break;
            }

            if (leverCfg != null)
            {
                var mLever = new GeneralMatrix(new List<double>(leverCfg.LeverArm), 3);

                AttitudeElement ahrsAtt = INSStatisticsData.InterpolateAhrs(dateTime);

                if (ahrsAtt != null)
                {
                    var mDataWell = Datawell.Datawell2DirCos(ahrsAtt.Roll, ahrsAtt.Pitch, ahrsAtt.Heading, 0);

                    // The lever arm is negated and rotated by the attitude matrix. Element 0 of
                    // the result becomes a latitude change, element 1 a longitude change, and
                    // element 2 is added to depth.
                    var negMLever = ((GeneralMatrix.Identity(3, 3, -1.0) * mLever));
                    var mPosition = (mDataWell * negMLever);

                    double sin_phi = Math.Sin(m_position.GetElement(0, 0));
                    double sin2_phi = sin_phi * sin_phi;

                    // den1 = 1 − e²·sin²φ sets both radii for this latitude, and each radius is
                    // reduced by depth. The east offset is also divided by cos φ, which turns
                    // metres along the parallel into a longitude change.
                    double den1 = 1.0 - (m_wgs84E2 * sin2_phi);

                    var re = 6335439.327292829;

                    double effWgsMajRadius = re / (den1 * Math.Sqrt(den1)) - dDepth;
                    double effWgsMinRadius = m_wgs84A / Math.Sqrt(den1) - dDepth;

                    double ddPhi = mPosition.GetElement(0, 0) / effWgsMajRadius;
                    double ddLam =
                        mPosition.GetElement(1, 0) /
                        (effWgsMinRadius *
                        Math.Cos(m_position.GetElement(0, 0)));

                    // The third element is added unscaled, so the vertical offset changes depth
                    // directly in metres.
                    var XPos = new GeneralMatrix(new List<double>() { ddPhi, ddLam, mPosition.GetElement(2, 0) }, 3);

                    m_xPosAtStern = (m_position + XPos);
                    XPos.Dispose();
                    mPosition.Dispose();
                    negMLever.Dispose();
                    mDataWell.Dispose();
                }
                mLever.Dispose();
            }

            if (m_xPosAtStern == null)
            {
                x_2 = x;
                y_2 = y;
                dDepth_2 = dDepth;
            }
            else
            {
                x_2 = m_xPosAtStern.GetElement(0, 0) * Rad2Deg;
                y_2 = m_xPosAtStern.GetElement(1, 0) * Rad2Deg;
                dDepth_2 = m_xPosAtStern.GetElement(2, 0);
                m_xPosAtStern.Dispose();
            }
            m_position.Dispose();
        }

        /// <summary>
        /// Multiplies latitude and longitude, converted to radians, by radii evaluated at meanLat
        /// and reduced by depth; these are the same radii GetXposatCrp uses. Passing differences of
        /// angles gives metre offsets between points.
        /// </summary>
        public static void ConvertDegToMeters_WGS84(double latIn, double longIn, double meanLat, double depth, out double northings, out double eastings)
        {
            meanLat *= Deg2Rad;

            latIn *= Deg2Rad;
            longIn *= Deg2Rad;

            var sin = Math.Sin(meanLat);
            var sin2 = (sin * sin);
            var den = (1 - (m_wgs84E2 * sin2));
            var repiz = (6335439.327292829 / (den * Math.Sqrt(den))) - depth;
            var rniz = ((m_wgs84A) / Math.Sqrt(den)) - depth;

            northings = latIn * repiz;
            eastings = longIn * (rniz * Math.Cos(meanLat));
        }

        public static double GGAHelper(string raw, bool latitude)
        {
            double dd = 0, fMin = 0, fSec = 0;

            if (latitude == true)
            {
                dd = Convert.ToDouble(raw.Substring(0, 2));
                fMin = (Convert.ToDouble(raw.Substring(2, 2)) * (1.0 / 60));
                fSec = (Convert.ToDouble(raw.Substring(4)) * (1.0 / 60));
            }
            else
            {
                dd = Convert.ToDouble(raw.Substring(0, 3));
                fMin = (Convert.ToDouble(raw.Substring(3, 2)) * (1.0 / 60));
                fSec = (Convert.ToDouble(raw.Substring(5)) * (1.0 / 60));
            }

            return dd + fMin + fSec;
        }
    }
}
