/*
 * Two plain data holders: IntervalInfo pairs a span in seconds and a date-time format string with
 * an array of MMG entries, and each MMG holds an integer major and minor gap; neither type checks
 * or derives any value.
 */
namespace Ixmebex.UIControls
{
    public class IntervalInfo
    {
        public IntervalInfo(int spanSecs, string dateTimeFormat, MMG[] intervals)
        {
            TimeSpanSeconds = spanSecs;
            DateTimeFormat = dateTimeFormat;
            // The array reference is kept as given, so later changes to its elements by the caller
            // show through here, and null is accepted.
            AvailableIntervals = intervals;
        }

        public int TimeSpanSeconds
        {
            get;
            set;
        }

        public string DateTimeFormat
        {
            get;
            set;
        }

        public MMG[] AvailableIntervals
        {
            get;
            set;
        }
    }

    public class MMG
    {
        public MMG(int majorGap, int minorGap)
        {
            MajorGap = majorGap;
            MinorGap = minorGap;
        }

        public int MajorGap
        {
            get;
            set;
        }

        public int MinorGap
        {
            get;
            set;
        }
    }
}
