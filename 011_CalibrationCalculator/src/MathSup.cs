/*
 * Provides helpers that act on the first nElem entries of double arrays, where a null array makes
 * a function return zero or do nothing. vStdDev chains the others: it copies the input to scratch,
 * subtracts the mean, squares in place, sums, and divides by nElem - 1. Apart from vSet, the loops
 * rely on nElem fitting every array passed.
 */
namespace CalibrationCalculator
{
    using System;

    public static class MathSup
    {
        // Constants
        public const double EPSILON = 1e-8;

        // Statistics on vectors
        public static double vMean(double[] vec, int nElem)
        {
            if (vec == null) return 0.0d;

            // A non-positive count returns zero instead of dividing by it.
            if (nElem > 0)
                return vSum(vec, nElem) / nElem;
            else
                return 0.0d;
        }
        public static double vSum(double[] vec, int nElem)
        {
            int i;
            double res = 0.0d;

            if (vec == null) return res;

            for (i = 0; i < nElem; ++i)
                res += vec[i];

            return res;
        }
        public static void vSet(double[] vec, int nElem, double scal)
        {
            vSet(vec, 0, nElem, scal);
        }
        public static void vSet(double[] vec, int start, int nElem, double scal)
        {
            if (vec == null) return;
            // Stops at the array end, so an oversized count or start writes nothing past Length.
            for (int i = 0; i < nElem && start < vec.Length; ++i)
                vec[start++] = scal;
        }
        public static double vStdDev(double[] vec, int nElem)
        {
            double StdDev = 0.0d;
            double MeanVal;

            if (vec != null)
            {
                double[] dev = new double[nElem];
                if (dev == null) return StdDev;
                vCopy(vec, nElem, dev);
                MeanVal = vMean(dev, nElem);
                vsSub(dev, nElem, MeanVal);
                // Passing dev as both inputs and output squares each deviation in place.
                vMul(dev, nElem, dev, nElem, dev);
                double variance = vSum(dev, nElem);
                // Sample form: {2,4,6} gives deviations {-2,0,2}, squares summing to 8, then 8/2 =
                // 4 and a result of 2; a single element returns 0.
                if (nElem > 1)
                    StdDev = Math.Sqrt(variance / (nElem - 1));
            }
            return StdDev;
        }
        public static void vCopy(double[] v, int nElem, double[] dv)
        {
            if (v == null || dv == null) return;
            for (int i = 0; i < nElem; ++i)
                dv[i] = v[i];
        }
        public static void vsSub(double[] v, int nElem, double val)
        {
            if (v == null) return;
            for (int i = 0; i < nElem; ++i)
                v[i] -= val;
        }
        public static void vMul(double[] v1, int nElem1, double[] v2, int nElem2, double[] vResult)
        {
            int nMinEl;

            if (v1 == null || v2 == null) return;

            // Only the shorter count is multiplied; vResult must hold that many.
            nMinEl = Math.Min(nElem1, nElem2);
            if (vResult == null) return;
            for (int i = 0; i < nMinEl; ++i)
                vResult[i] = v1[i] * v2[i];
        }
    }
}
