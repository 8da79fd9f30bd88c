/*
 * Holds the results for one peak: x positions of its start, end, maximum and lowest point,
 * baseline values, height and area, concentrations derived from each, averaged and "actual"
 * variants, plus timing, flags, marking type, temperature and pause time. Every member is a plain
 * get/set pair except Temperature, which filters what it stores. The default constructor fills
 * sentinel defaults through Initialize. The copy constructor and CopyFrom take every field from
 * another instance instead.
 */
using System;

namespace PeakIntegrater
{
    public class PeakInfo
    {
        private PeakEndCriteria m_PeakEndCriteria;
        private string m_peakName;
        private int m_peakIndex;
        private DateTime m_startTime;
        private DateTime m_endTime;

        /// <summary>
        /// Initialize sets these x positions, and the lowest-signal position below, to -1, so a
        /// reader can tell a position that was never assigned from a real one at zero or above.
        /// </summary>
        private double m_peakStartX;
        private double m_peakEndX;
        private double m_peakMaxAtX;
        /// <summary>
        /// Starts at Double.MinValue rather than 0, so any sample, even a negative one, compares
        /// greater the first time a maximum is checked against it.
        /// </summary>
        private double m_peakMaxValue;
        private double m_lowestSignalAtX;

        private double m_baseLineStartValue;
        private double m_baseLineEndValue;
        private double m_lowestSignal;

        private double m_peakHeight;
        private double m_peakArea;

        private double m_peakConcByHeight;
        private double m_peakConcByArea;

        private double m_peakHeightActual;
        private double m_peakAreaActual;

        private double m_peakHeightAvg;
        private double m_peakAreaAvg;

        private double m_peakConcAvgByHeight;
        private double m_peakConcAvgByArea;

        private string m_Flags;

        private Marking m_MarkingType;

        /// <summary>
        /// Holds either text that parsed to a nonzero number or string.Empty; only the Temperature
        /// setter and Initialize or CopyFrom write it.
        /// </summary>
        string m_temperature;
        int pauseTime;

        public Marking MarkingType
        {
            get { return m_MarkingType; }
            set { m_MarkingType = value; }
        }

        public PeakEndCriteria PeakEndCriteria
        {
            get { return m_PeakEndCriteria; }
            set { m_PeakEndCriteria = value; }
        }

        public string PeakName
        {
            get { return m_peakName; }
            set { m_peakName = value; }
        }

        public int PeakIndex
        {
            get { return m_peakIndex; }
            set { m_peakIndex = value; }
        }

        public DateTime StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public DateTime EndTime
        {
            get { return m_endTime; }
            set { m_endTime = value; }
        }

        public double PeakStartX
        {
            get { return m_peakStartX; }
            set { m_peakStartX = value; }
        }

        public double PeakEndX
        {
            get { return m_peakEndX; }
            set { m_peakEndX = value; }
        }

        public double PeakMaxAtX
        {
            get { return m_peakMaxAtX; }
            set { m_peakMaxAtX = value; }
        }

        public double LowestSignalAtX
        {
            get { return m_lowestSignalAtX; }
            set { m_lowestSignalAtX = value; }
        }

        public double PeakMaxValue
        {
            get { return m_peakMaxValue; }
            set { m_peakMaxValue = value; }
        }

        public double BaseLineStartValue
        {
            get { return m_baseLineStartValue; }
            set { m_baseLineStartValue = value; }
        }

        public double BaseLineEndValue
        {
            get { return m_baseLineEndValue; }
            set { m_baseLineEndValue = value; }
        }

        public double LowestSignal
        {
            get { return m_lowestSignal; }
            set { m_lowestSignal = value; }
        }

        public double PeakHeight
        {
            get { return m_peakHeight; }
            set { m_peakHeight = value; }
        }

        public double PeakArea
        {
            get { return m_peakArea; }
            set { m_peakArea = value; }
        }
        public double PeakConcByHeight
        {
            get { return m_peakConcByHeight; }
            set { m_peakConcByHeight = value; }
        }
        public double PeakConcByArea
        {
            get { return m_peakConcByArea; }
            set { m_peakConcByArea = value; }
        }


        
        public double PeakHeightAvg
        {
            get { return m_peakHeightAvg; }
            set { m_peakHeightAvg = value; }
        }

        public double PeakAreaAvg
        {
            get { return m_peakAreaAvg; }
            set { m_peakAreaAvg = value; }
        }

        public double PeakConcAvgByHeight
        {
            get { return m_peakConcAvgByHeight; }
            set { m_peakConcAvgByHeight = value; }
        }
        public double PeakConcAvgByArea
        {
            get { return m_peakConcAvgByArea; }
            set { m_peakConcAvgByArea = value; }
        }

        public string Flags
        {
            get { return m_Flags; }
            set { m_Flags = value; }
        }
        public double PeakHeightActual
        {
            get { return m_peakHeightActual; }
            set { m_peakHeightActual = value; }
        }

        public double PeakAreaActual
        {
            get { return m_peakAreaActual; }
            set { m_peakAreaActual = value; }
        }

        /// <summary>
        /// The getter returns the stored text unchanged, not a number; callers that need a value
        /// must parse it themselves.
        /// </summary>
        public string Temperature
        {
            get { return m_temperature; }
            set {
                double result = 0;
                try
                {
                    // TryParse reports bad or null text by returning false and leaving result at
                    // 0, using current-culture number rules, so "21.5" may fail where the decimal
                    // separator is a comma.
                    double.TryParse(value, out result);
                }
                catch
                {

                }
                // Zero decides the case: "21.5" is kept as typed, "abc" fails to parse and is
                // stored as empty, and "0" or "0.0" parse to 0 and are also stored as empty, so a
                // true zero temperature cannot be kept.
                if (result != 0)
                {
                    m_temperature = value;
                }
                else
                {
                    m_temperature = string.Empty;
                }

            }
        }

        public int PauseTime
        {
            get { return pauseTime; }
            set { pauseTime = value; }
        }

        /// <summary>
        /// Routes through Initialize so a fresh instance has the same defaults as one that is reset
        /// later.
        /// </summary>
        public PeakInfo()
        {
            Initialize();
        }

        /// <summary>
        /// Skips Initialize because CopyFrom assigns every field itself; a null src throws on its
        /// first field access.
        /// </summary>
        public PeakInfo(PeakInfo src)
        {
            CopyFrom(src);
        }
        /// <summary>
        /// Public, so an existing instance can be reset in place. StartTime and EndTime come from
        /// two separate DateTime.Now reads in local time and may differ by a few ticks. Numeric
        /// results drop to 0, and MarkingType returns to Automatic.
        /// </summary>
        public void Initialize()
        {
            m_PeakEndCriteria = PeakEndCriteria.None;
            m_peakName = "";
            m_peakIndex = -1;
            m_startTime = DateTime.Now;
            m_endTime = DateTime.Now;

            m_peakStartX = -1;
            m_peakEndX = -1;
            m_peakMaxAtX = -1;
            m_lowestSignalAtX = -1;
            m_peakMaxValue = Double.MinValue;

            m_baseLineStartValue = 0;
            m_baseLineEndValue = 0;
            m_lowestSignal = 0;
            m_peakHeight = 0;
            m_peakArea = 0;

            m_peakConcByHeight = 0;
            m_peakConcByArea = 0;

            m_peakHeightAvg = 0;
            m_peakAreaAvg = 0;

            m_peakConcAvgByHeight = 0;
            m_peakConcAvgByArea = 0;

            m_peakHeightActual = 0;
            m_peakAreaActual = 0;

            m_MarkingType = Marking.Automatic;

            // Goes through the Flags property, which stores the value directly, so this is the
            // same as setting m_Flags.
            Flags = "";

            m_temperature = string.Empty;

            pauseTime = 0; 

        }

        /// <summary>
        /// Assigns field by field rather than sharing src, so later changes to either instance's
        /// fields do not affect the other. Strings are immutable, so sharing their references here
        /// is harmless.
        /// </summary>
        public void CopyFrom(PeakInfo src)
        {
            m_PeakEndCriteria = src.m_PeakEndCriteria ;
            m_peakName = src.m_peakName ;
            m_peakIndex = src.m_peakIndex ;
            // Rebuilding from year through millisecond keeps the clock time but drops any ticks
            // below one millisecond and returns DateTimeKind.Unspecified. For example, a source at
            // 10:00:00.0125 becomes 10:00:00.012. A copy may therefore not compare equal to its
            // source.
            m_startTime = new DateTime(src.m_startTime.Year, src.m_startTime.Month, src.m_startTime.Day, src.m_startTime.Hour, src.m_startTime.Minute, src.m_startTime.Second, src.m_startTime.Millisecond); 
            m_endTime = new DateTime(src.m_endTime.Year, src.m_endTime.Month, src.m_endTime.Day, src.m_endTime.Hour, src.m_endTime.Minute, src.m_endTime.Second, src.m_endTime.Millisecond); 

            m_peakStartX = src.m_peakStartX ;
            m_peakEndX = src.m_peakEndX ;
            m_peakMaxAtX = src.m_peakMaxAtX ;
            m_lowestSignalAtX = src.m_lowestSignalAtX ;
            m_peakMaxValue = src.m_peakMaxValue ;

            m_baseLineStartValue = src.m_baseLineStartValue ;
            m_baseLineEndValue = src.m_baseLineEndValue ;
            m_lowestSignal = src.m_lowestSignal ;
            m_peakHeight = src.m_peakHeight ;
            m_peakArea = src.m_peakArea ;

            m_peakConcByHeight = src.m_peakConcByHeight ;
            m_peakConcByArea = src.m_peakConcByArea ;

            m_peakHeightAvg = src.m_peakHeightAvg ;
            m_peakAreaAvg = src.m_peakAreaAvg ;

            m_peakConcAvgByHeight = src.m_peakConcAvgByHeight ;
            m_peakConcAvgByArea = src.m_peakConcAvgByArea ;

            m_peakHeightActual = src.m_peakHeightActual ;
            m_peakAreaActual = src.m_peakAreaActual ;

            m_Flags = src.m_Flags ;

            m_MarkingType = src.m_MarkingType ;

            // Copied as stored, so the filtering done by the Temperature setter is not repeated
            // here.
            m_temperature = src.m_temperature;
            pauseTime = src.pauseTime;

        }

    }
}
