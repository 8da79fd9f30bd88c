/*
 * Converts between a stored attitude whose roll relates to the Euler roll r' by sin(roll) =
 * sin(r')·cos(pitch), and the 3×3 direction cosine matrix built by Euler.RPHW2DirCos.
 * Datawell2DirCos turns the stored roll into the Euler roll before building the matrix.
 * DirCos2DataWell reads matrix element (2,1), which equals that same product, so a round trip
 * through both returns the stored roll. DirCos2DataWellRange180 instead reads back the Euler roll
 * and uses a signed heading.
 */
using Ixmebex.DotNetMatrix;
using System;

namespace Ixmebex.INSUtilityLib
{
    public class Datawell
    {
        public static GeneralMatrix Datawell2DirCos(double r, double p, double h, double wander = 0.0)
        {

            double cp = Math.Cos(p);
            double sr = Math.Sin(r);
            var ratio = 0.0;
            // Near ±90° pitch the division is replaced by the sign of sin(r), so ratio becomes ±1
            // or 0 and Asin gives ±90° or 0. Example: r = 30°, p = 60° gives 0.5/0.5 = 1, so the
            // Euler roll is 90°.
            if (Math.Abs(cp) < 0.0001)
            {
                if (sr > 0.0)
                    ratio = 1.0;
                else if (sr < 0.0) ratio = -1.0;
                else ratio = 0.0;
            }
            else
                ratio = sr / cp;

            r = Math.Asin(ratio);
            return Euler.RPHW2DirCos(r, p, h, wander);
        }
        /// <summary>
        /// Performs the same roll conversion as Datawell2DirCos and returns only the resulting
        /// Euler roll; pitch and heading serve only as inputs.
        /// </summary>
        public static double DataWell2Euler(double r, double p, double h)
        {
            double cp = Math.Cos(p);
            double sr = Math.Sin(r);
            var ratio = 0.0;
            if (Math.Abs(cp) < 0.0001)
            {
                if (sr > 0.0)
                    ratio = 1.0;
                else if (sr < 0.0) ratio = -1.0;
                else ratio = 0.0;
            }
            else
                ratio = sr / cp;

            r = Math.Asin(ratio);
            return r;
        }

        public static void DirCos2DataWell(GeneralMatrix m, AttitudeElement el)
        {
            // Element (2,1) is sin(roll)·cos(pitch) in the Euler matrix, so Asin recovers the
            // stored roll rather than the Euler roll.
            el.Roll = Math.Asin(m.GetElement(2, 1));
            el.Pitch = Math.Asin(-m.GetElement(2, 0));
            double head = Math.Atan2(m.GetElement(1, 0), m.GetElement(0, 0));
            // Wraps heading into [0, 2π).
            if (head < 0) head += 2 * Math.PI;
            if (head >= 2 * Math.PI) head -= 2 * Math.PI;
            el.Heading = head;
        }

        public static void DirCos2DataWellRange180(GeneralMatrix m, out double r, out double p, out double h)
        {
            // Roll here is the Euler roll from Atan2 of row 2, and heading is kept in [−π, π);
            // because Atan2 returns (−π, π], only exactly π is moved to −π.
            r = Math.Atan2(m.GetElement(2, 1), m.GetElement(2, 2));
            p = Math.Asin(-m.GetElement(2, 0));
            double head = Math.Atan2(m.GetElement(1, 0), m.GetElement(0, 0));
            if (head < -Math.PI)
            {
                head += 2 * Math.PI;
            }

            if (head >= Math.PI)
            {
                head -= 2 * Math.PI;
            }
            h = head;
        }
    }
}
