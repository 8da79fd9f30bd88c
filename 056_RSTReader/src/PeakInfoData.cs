/*
 * Holds the results for one detected peak of one channel as an RST section, and converts them
 * between typed values and the text fields the section stores. Several results are stored as pairs
 * in one field, such as calculated and average height. Writing first joins each pair into a
 * "first, second" string and the peak mark times into a comma list, then exchanges every field by
 * name. Reading runs the same named exchanges, then splits those strings back into the double
 * properties and the PeakMarks list. Initialize resets every value and is run from the constructor
 * before the indices are stored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RSTReader
{
    /// <summary>
    /// Represents the information of a detected chromatography peak according to LabSolutions Data Transfer Log Manager
    /// </summary>
    public class PeakInfoData : RSTSection
    {
        #region [ Missing Properties ]
        private int m_channelIndex;     //0 : based
        private int m_peakIndex;        //0 : based
        private DateTime m_startTime;
        /// <summary>
        /// Backs PeakMarks; it is filled from strPeakMarks on reading and joined into it on
        /// writing.
        /// </summary>
        private List<double> m_DoublePeakMark = new List<double>();
        private int m_nError;
        private string m_strBLOver;
        private double m_dActualHeight;
        private double m_dActualArea;
        /// <summary>
        /// Each pair field holds two invariant-culture numbers, written as "first, second"; the
        /// matching double fields below hold the parsed halves.
        /// </summary>
        private string m_strCalcHeightandAvgHeight;
        private string m_strCalcAreaandAvgArea;
        private string m_strCalcConcandAvgConcByHeight;
        private string m_strCalcConcandAvgConcByArea;
        private string m_strFlags;
        private double m_dRSD;
        /// <summary>
        /// Comma-joined text of m_DoublePeakMark as it is stored in the section, with no spaces,
        /// e.g. 1.5,2,3.25.
        /// </summary>
        private string strPeakMarks;
        private double m_dCalcHeight;
        private double m_dAvgHeight;
        private double m_dCalcArea;
        private double m_dAvgArea;
        private double m_dCalcConcByHeight;
        private double m_dCalcConcByArea;
        private double m_dAvgConcByHeight;
        private double m_dAvgConcByArea;
        /// <summary>
        /// Start and end baseline joined as "start, end" and parsed into the two fields that
        /// follow.
        /// </summary>
        private string m_strBaselineValue;
        private double m_dBaselineStartValue;
        private double m_dBaselineEndValue;
        private string m_PeakMarking;
        private double m_temp;
        private double m_ambientTemp;
        private int pauseTime;
        /// <summary>
        /// Exchanged last and inside a catch; an exception from that exchange is discarded, so
        /// after a failed read StartTime keeps the time Initialize set.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return m_startTime;
            }
            set
            {
                m_startTime = value;
            }
        }
        public double AvgConcByHeight
        {
            get
            {
                return m_dAvgConcByHeight;
            }
            set
            {
                m_dAvgConcByHeight = value;
            }
        }
        public double AvgConcByArea
        {
            get
            {
                return m_dAvgConcByArea;
            }
            set
            {
                m_dAvgConcByArea = value;
            }
        }
        public double ActualHeight
        {
            get
            {
                return m_dActualHeight;
            }
            set
            {
                m_dActualHeight = value;
            }
        }
        public double ActualArea
        {
            get
            {
                return m_dActualArea;
            }
            set
            {
                m_dActualArea = value;
            }
        }
        /// <summary>
        /// Text form of CalcHeight and AvgHeight. ExchangeData rebuilds it from those on writing
        /// and parses them from it on reading, so the doubles are what count.
        /// </summary>
        public string CalcHeightandAvgHeight
        {
            get
            {
                return m_strCalcHeightandAvgHeight;
            }
            set
            {
                m_strCalcHeightandAvgHeight = value;
            }
        }
        public string CalcAreaandAvgArea
        {
            get
            {
                return m_strCalcAreaandAvgArea;
            }
            set
            {
                m_strCalcAreaandAvgArea = value;
            }
        }
        public string CalcConcandAvgConcByHeight
        {
            get
            {
                return m_strCalcConcandAvgConcByHeight;
            }
            set
            {
                m_strCalcConcandAvgConcByHeight = value;
            }
        }
        public string CalcConcandAvgConcByArea
        {
            get
            {
                return m_strCalcConcandAvgConcByArea;
            }
            set
            {
                m_strCalcConcandAvgConcByArea = value;
            }
        }
        public string Flags
        {
            get
            {
                return m_strFlags;
            }
            set
            {
                m_strFlags = value;
            }
        }
        public double RSD
        {
            get
            {
                return m_dRSD;
            }
            set
            {
                m_dRSD = value;
            }
        }
        public double CalcHeight
        {
            get
            {
                return m_dCalcHeight;
            }
            set
            {
                m_dCalcHeight = value;
            }
        }
        public double AvgHeight
        {
            get
            {
                return m_dAvgHeight;
            }
            set
            {
                m_dAvgHeight = value;
            }
        }
        public double CalcArea
        {
            get
            {
                return m_dCalcArea;
            }
            set
            {
                m_dCalcArea = value;
            }
        }
        public double AvgArea
        {
            get
            {
                return m_dAvgArea;
            }
            set
            {
                m_dAvgArea = value;
            }
        }
        public double CalcConcByHeight
        {
            get
            {
                return m_dCalcConcByHeight;
            }
            set
            {
                m_dCalcConcByHeight = value;
            }
        }
        public double CalcConcByArea
        {
            get
            {
                return m_dCalcConcByArea;
            }
            set
            {
                m_dCalcConcByArea = value;
            }
        }
        /// <summary>
        /// PeakMark entry being stored in the Header.RST as per Naming Convention
        /// </summary>
        public string PeakMark
        {
            get
            {
                return strPeakMarks;
            }
            set
            {
                strPeakMarks = value;
            }
        }
        /// <summary>
        /// The List contains the time wchich will be shown while drawing the chromatogram, Type is List for easier populating
        /// </summary>
        public List<double> PeakMarks
        {
            get
            {
                return m_DoublePeakMark;
            }
            set
            {
                m_DoublePeakMark = value;
            }
        }
        public int Error
        {
            get
            {
                return m_nError;
            }
            set
            {
                m_nError = value;
            }
        }
        public string BLOver
        {
            get
            {
                return m_strBLOver;
            }
            set
            {
                m_strBLOver = value;
            }
        }
        public string BaselineValue
        {
            get
            {
                return m_strBaselineValue;
            }
            set
            {
                m_strBaselineValue = value;
            }
        }
        public double BaselineStartValue
        {
            get
            {
                return m_dBaselineStartValue;
            }
            set
            {
                m_dBaselineStartValue = value;
            }
        }
        public double BaselineEndValue
        {
            get
            {
                return m_dBaselineEndValue;
            }
            set
            {
                m_dBaselineEndValue = value;
            }
        }
        public string Marking
        {
            get
            {
                return m_PeakMarking;
            }
            set
            {
                m_PeakMarking = value;
            }
        }
        public double Temperature
        {
            get
            {
                return m_temp;
            }
            set
            {
                m_temp = value;
            }
        }
        public int PauseTime
        {
            get
            {
                return pauseTime;
            }
            set
            {
                pauseTime = value;
            }
        }
        public double AmbientTemperature
        {
            get
            {
                return m_ambientTemp;
            }
            set
            {
                m_ambientTemp = value;
            }
        }
        #endregion
        
        /// <summary>
        /// With channelIndex 0 and peakIndex 3 the section name is [Results.Ch_1.Peak_3]; only the
        /// channel is shifted to one-based.
        /// </summary>
        public PeakInfoData(int channelIndex, int peakIndex) : base("[Results.Ch_" + (channelIndex + 1).ToString() + ".Peak_" + peakIndex.ToString() + "]")
        {
            // Initialize zeroes both indices, so they have to be assigned after it, as here.
            Initialize();
            m_channelIndex = channelIndex;
            m_peakIndex = peakIndex;
        }
        
        public override void ExchangeData(ExchangeDirection direction)
        {
            // The base exchange runs first in both directions, before any field of this section.
            base.ExchangeData(direction);
            #region [ Missing DataExchange ]
            // Before writing, every pair string is rebuilt from the current doubles, so values set
            // through the double properties are what reach the file. For CalcHeight 12.5 and
            // AvgHeight 12.25 the field becomes "12.5, 12.25". Invariant culture keeps the decimal
            // point a dot, so the comma stays the only separator.
            if (direction == ExchangeDirection.ToRST)
            {
                //storing the concatenated values, e.g. in m_strCalcHeightandAvgHeight
                this.CalcHeightandAvgHeight = this.CalcHeight.ToString(CultureInfo.InvariantCulture) + ", " + this.AvgHeight.ToString(CultureInfo.InvariantCulture);
                this.CalcAreaandAvgArea = this.CalcArea.ToString(CultureInfo.InvariantCulture) + ", " + this.AvgArea.ToString(CultureInfo.InvariantCulture);
                this.CalcConcandAvgConcByHeight = this.CalcConcByHeight.ToString(CultureInfo.InvariantCulture) + ", " + this.AvgConcByHeight.ToString(CultureInfo.InvariantCulture);
                this.CalcConcandAvgConcByArea = this.CalcConcByArea.ToString(CultureInfo.InvariantCulture) + ", " + this.AvgConcByArea.ToString(CultureInfo.InvariantCulture);
                this.BaselineValue = this.BaselineStartValue.ToString(CultureInfo.InvariantCulture) + ", " + this.BaselineEndValue.ToString(CultureInfo.InvariantCulture);
                // All marks but the last get a trailing comma, then the last is appended without
                // one: [1.5, 2, 3.25] gives 1.5,2,3.25. A single mark gives just that number, and
                // an empty list leaves the empty string. j is declared outside the loop because
                // its final value indexes the last mark.
                int j = 0;
                this.PeakMark = string.Empty;
                for (j = 0; j < this.PeakMarks.Count - 1; j++)
                {
                    this.PeakMark = this.PeakMark + this.PeakMarks[j].ToString(CultureInfo.InvariantCulture) + ",";
                }
                if (this.PeakMarks.Count > 0)
                {
                    this.PeakMark = this.PeakMark + this.PeakMarks[j].ToString(CultureInfo.InvariantCulture);
                }
            }

            // Each name is exchanged as a field of this section in either direction; the pair
            // strings are exchanged as text and only split afterwards.
            base.ExchangeData(direction, "Error");
            base.ExchangeData(direction, "BLOver");
            base.ExchangeData(direction, "ActualHeight");
            base.ExchangeData(direction, "ActualArea");
            base.ExchangeData(direction, "CalcHeightandAvgHeight");
            base.ExchangeData(direction, "CalcAreaandAvgArea");
            base.ExchangeData(direction, "CalcConcandAvgConcByHeight");
            base.ExchangeData(direction, "CalcConcandAvgConcByArea");
            // Runs only when the by-height string is null after its own exchange. Initialize sets
            // it to an empty string, and on writing it was just rebuilt, so this block can only
            // take effect on reading.
            if (this.m_strCalcConcandAvgConcByHeight == null)
            {
                // Exchanges again, passing CalcConcandAvgConc as well as
                // CalcConcandAvgConcByHeight.
                base.ExchangeData(direction, "CalcConcandAvgConc", "CalcConcandAvgConcByHeight");
                // Whatever ends up in the by-height string is copied to the by-area string, so
                // both concentration pairs parse from the same text.
                this.m_strCalcConcandAvgConcByArea = this.m_strCalcConcandAvgConcByHeight;
            }
            base.ExchangeData(direction, "BaselineValue");
            base.ExchangeData(direction, "RSD");
            base.ExchangeData(direction, "Flags");
            base.ExchangeData(direction, "PeakMark");
            base.ExchangeData(direction, "Marking");
            base.ExchangeData(direction, "Temperature");
            base.ExchangeData(direction, "PauseTime");
            base.ExchangeData(direction, "AmbientTemperature");
            try
            {
                // Any exception here is discarded, and execution goes on to the parsing below.
                base.ExchangeData(direction, "StartTime");
            }
            catch { /*may not be available for older versions, hence can pass on catching the excpetion*/ }

            // After reading, each pair string is split at its comma and both halves are parsed
            // with invariant culture; the second half is trimmed of the space that writing puts
            // after the comma.
            if (direction == ExchangeDirection.FromRST)
            {
                //splitting the values and storing them accordingly

                try
                {

                    // "12.5, 12.25" splits into "12.5" and " 12.25", giving CalcHeight 12.5 and
                    // AvgHeight 12.25. A string without a number before a comma, such as the empty
                    // default, throws here and ends the parsing, while values parsed before that
                    // point keep their new values.
                    string[] strsplit = this.CalcHeightandAvgHeight.Split(',');
                    this.CalcHeight = Convert.ToDouble(strsplit[0], CultureInfo.InvariantCulture);
                    this.AvgHeight = Convert.ToDouble(strsplit[1].Trim(), CultureInfo.InvariantCulture);
                    Array.Clear(strsplit, 0, strsplit.Length);
                    strsplit = this.CalcAreaandAvgArea.Split(',');
                    this.CalcArea = Convert.ToDouble(strsplit[0], CultureInfo.InvariantCulture);
                    this.AvgArea = Convert.ToDouble(strsplit[1].Trim(), CultureInfo.InvariantCulture);
                    try
                    {
                        Array.Clear(strsplit, 0, strsplit.Length);
                        strsplit = this.CalcConcandAvgConcByHeight.Split(',');
                        this.CalcConcByHeight = Convert.ToDouble(strsplit[0], CultureInfo.InvariantCulture);
                        this.AvgConcByHeight = Convert.ToDouble(strsplit[1].Trim(), CultureInfo.InvariantCulture);
                        Array.Clear(strsplit, 0, strsplit.Length);

                        strsplit = this.CalcConcandAvgConcByArea.Split(',');
                        this.CalcConcByArea = Convert.ToDouble(strsplit[0], CultureInfo.InvariantCulture);
                        this.AvgConcByArea = Convert.ToDouble(strsplit[1].Trim(), CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        // The rethrow passes the failure to the outer catch, which rethrows it to
                        // the caller, so a bad pair field ends the read with an exception.
                        throw ex;
                    }
                    Array.Clear(strsplit, 0, strsplit.Length);
                    // The baseline pair is parsed last, so it stays unparsed when any earlier pair
                    // fails.
                    strsplit = this.BaselineValue.Split(',');
                    this.BaselineStartValue = Convert.ToDouble(strsplit[0], CultureInfo.InvariantCulture);
                    this.BaselineEndValue = Convert.ToDouble(strsplit[1].Trim(), CultureInfo.InvariantCulture);

                }
                catch (Exception ex2)
                {
                    throw ex2;
                }

                // Peak marks are optional: a null or empty string leaves the list as it is.
                if (!string.IsNullOrEmpty(this.strPeakMarks))
                {
                    string[] peakmarks = this.strPeakMarks.Split(',');
                    for (int k = 0; k < peakmarks.Length; k++)
                    {
                        // Marks are appended to what the list already holds; Initialize is what
                        // empties it.
                        this.m_DoublePeakMark.Add(Convert.ToDouble(peakmarks[k], CultureInfo.InvariantCulture));
                    }
                }


            }
            #endregion
        }

        /// <summary>
        /// Sets every stored value to zero or an empty string and empties the PeakMarks list,
        /// except StartTime, which becomes the current local time.
        /// </summary>
        public override void Initialize()
        {
            m_channelIndex = 0;
            m_peakIndex = 0;
            m_startTime = DateTime.Now;
            this.m_DoublePeakMark.Clear();
            m_nError = 0;
            m_strBLOver = "";
            m_dActualArea = 0.0;
            m_dActualHeight = 0.0;
            m_strCalcHeightandAvgHeight = "";
            m_strCalcAreaandAvgArea = "";
            m_strCalcConcandAvgConcByHeight = "";
            m_strCalcConcandAvgConcByArea = "";
            m_strFlags = "";
            m_dRSD = 0.0;
            m_dCalcHeight = 0.0;
            m_dAvgHeight = 0.0;
            m_dCalcArea = 0.0;
            m_dAvgArea = 0.0;
            m_dCalcConcByHeight = 0.0;
            m_dCalcConcByArea = 0.0;
            m_dAvgConcByHeight = 0.0;
            m_dAvgConcByArea = 0.0;
            m_dBaselineStartValue = 0.0;
            m_dBaselineEndValue = 0.0;
            m_strBaselineValue = "";
            m_PeakMarking = "";
            m_ambientTemp = 0.0;
            m_temp = 0.0;
            pauseTime = 0;
        }

        #region [ IDisposable support ]
        /// <summary>
        /// clean-up managed and unmanaged resources
        /// </summary>
        /// <param name="Disposing"></param>
        protected override void Dispose(bool Disposing)
        {
            if (!this.IsDisposed)
            {
                if (Disposing)
                {
                    // The peak mark list is cleared and dropped only on explicit disposal, while
                    // the base clean-up below runs in every case, even when already disposed.
                    if (this.m_DoublePeakMark != null)
                    {
                        this.m_DoublePeakMark.Clear();
                        this.m_DoublePeakMark = null;
                    }
                }
            }
            base.Dispose(Disposing);
        }
        /// <summary>
        /// clean-up resources when finalized by the garbage collector
        /// </summary>
        ~PeakInfoData()
        {
            // Passes false, so the list is left to the garbage collector and only the base
            // clean-up runs.
            Dispose(false);
        }
        #endregion
    }
}
