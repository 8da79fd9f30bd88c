/*
 * Builds and decomposes the 3×3 direction cosine matrix for a heading, pitch and roll rotation
 * applied in Z-Y-X order, with roll innermost. Datawell and, through it, INSStatisticsData obtain
 * their attitude matrices here, and DirCos2RPH inverts RPHW2DirCos.
 */
using Ixmebex.DotNetMatrix;
using System;

namespace Ixmebex.INSUtilityLib
{
    public class Euler
    {
        /// <summary>
        /// Wander is added to heading before the trigonometry, so the result equals a matrix built
        /// with heading h + wander. Row 2 (−sin p, sin r·cos p, cos r·cos p) is where the
        /// decomposers read roll and pitch.
        /// </summary>
        public static GeneralMatrix RPHW2DirCos(double r, double p, double h, double wander = 0.0)
        {
            GeneralMatrix m = new GeneralMatrix(3, 3);
            double s0 = Math.Sin(r);
            double c0 = Math.Cos(r);
            double s1 = Math.Sin(p);
            double c1 = Math.Cos(p);
            double s2 = Math.Sin(h + wander);
            double c2 = Math.Cos(h + wander);
            m.SetElement(0, 0, c1 * c2);
            m.SetElement(0, 1, -c0 * s2 + s0 * s1 * c2);
            m.SetElement(0, 2, s0 * s2 + c0 * s1 * c2);
            m.SetElement(1, 0, c1 * s2);
            m.SetElement(1, 1, c0 * c2 + s0 * s1 * s2);
            m.SetElement(1, 2, -s0 * c2 + c0 * s1 * s2);
            m.SetElement(2, 0, -s1);
            m.SetElement(2, 1, s0 * c1);
            m.SetElement(2, 2, c0 * c1);
            return m;
        }

        /// <summary>
        /// Pitch comes from Asin and stays in [−π/2, π/2], roll comes from Atan2 in (−π, π], and
        /// heading is wrapped to [0, 2π). Near ±90° pitch both row-2 roll terms approach zero, so
        /// roll becomes poorly defined.
        /// </summary>
        public static void DirCos2RPH(GeneralMatrix m, out double r, out double p, out double h)
        {
            r = Math.Atan2(m.GetElement(2, 1), m.GetElement(2, 2));
            p = Math.Asin(-m.GetElement(2, 0));
            double head = Math.Atan2(m.GetElement(1, 0), m.GetElement(0, 0));
            if (head < 0.0) head += 2 * Math.PI;
            if (head >= 2 * Math.PI) head -= 2 * Math.PI;
            h = head;
        }
    }
}
