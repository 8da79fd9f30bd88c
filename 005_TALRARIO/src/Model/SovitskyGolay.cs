using System;
using System.Collections.Generic;

namespace TALRARIO
{
    /// <summary>
    /// Savitzky-Golay smoothing (quadratic fit over an odd window of points) of the detector
    /// signal: a whole list (offline results) or sample by sample per channel as the online
    /// signal arrives (CurrentIndexes holds each channel's last smoothed index, -1 at the start
    /// of a run).
    /// </summary>
    public static class SovitskyGolay
    {
        public static Dictionary<int, int> CurrentIndexes { get; set; } = new Dictionary<int, int>();

        /// <summary>
        /// Convolution weights of the quadratic fit for a window of 2m+1 points:
        /// w(i) = (3(3m²+3m-1) - 15 i²) / ((2m+1)(4m²+4m-3)), i = -m..m.
        /// </summary>
        public static double[] GetCoefficients(int windowSize)
        {
            int m = (windowSize - 1) / 2;
            double[] weights = new double[2 * m + 1];
            double norm = (2.0 * m + 1) * (4.0 * m * m + 4.0 * m - 3);
            for (int i = -m; i <= m; i++)
            {
                weights[i + m] = (3.0 * (3.0 * m * m + 3.0 * m - 1) - 15.0 * i * i) / norm;
            }
            return weights;
        }

        private static double Smooth(IList<double> values, int centre, double[] weights)
        {
            int m = weights.Length / 2;
            double sum = 0;
            for (int i = -m; i <= m; i++)
            {
                sum += weights[i + m] * values[centre + i];
            }
            return sum;
        }

        /// <summary>
        /// The smoothed list; points without a full window on both sides (the first and last m)
        /// and windows under 5 points are kept as they are.
        /// </summary>
        public static List<double> GetSmoothedValue(List<double> values, int windowSize)
        {
            List<double> smoothed = new List<double>(values);
            if (windowSize < 5)
                return smoothed;
            double[] weights = GetCoefficients(windowSize);
            int m = weights.Length / 2;
            for (int centre = m; centre < values.Count - m; centre++)
            {
                smoothed[centre] = Smooth(values, centre, weights);
            }
            return smoothed;
        }

        /// <summary>
        /// Next smoothed point of a channel: the first m samples come back as they are, later
        /// ones once m samples after them have arrived. False while the window isn't full yet.
        /// </summary>
        public static bool GetSmoothedValue(List<double> values, int dataIndex, int windowSize, int channelIndex, ref double smoothedValue)
        {
            smoothedValue = 0;
            if (values.Count == 0)
                return false;
            int currentIndex;
            if (!CurrentIndexes.TryGetValue(channelIndex, out currentIndex))
                currentIndex = -1;

            int m = windowSize < 5 ? 0 : (windowSize - 1) / 2;
            int next = currentIndex + 1;
            if (next >= values.Count)
                return false;
            if (next < m || m == 0)
            {
                smoothedValue = values[next];
            }
            else
            {
                if (next + m >= values.Count)
                    return false;
                smoothedValue = Smooth(values, next, GetCoefficients(windowSize));
            }
            CurrentIndexes[channelIndex] = next;
            return true;
        }
    }
}
