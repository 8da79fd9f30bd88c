/*
 * Holds one channel's calibration results for a section of an RST file and moves them in both
 * directions through the inherited section machinery. Each coefficient set exists twice: as a
 * comma-separated string property, whose name is what ExchangeData passes to the base class, and
 * as a fixed-length Double array used in code. ExchangeData keeps the two in step. When writing
 * (ToRST) the arrays are turned into strings before the named exchange. When reading (FromRST) the
 * strings are parsed into the arrays after it. Calibration points follow as pt_N entries, and
 * their count comes from NumPts.
 */
using CommonUtils;
using static CommonUtils.GenUtil;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RSTReader
{
    public class CalibrationComponent : RSTSection
    {
        #region Local Variables
        private int m_nFitOrder;
        private bool m_bLogarithmic;
        private bool m_bStatic;
        private int m_nNumberOfPoints;
        private String m_strLinearCoeffByHeight;
        private String m_strWeightedCoeffByHeight;
        private String m_strSecondOrderCoeffByHeight;
        private String m_strThirdOrderCoeffByHeight;
        /// <summary>
        /// The array lengths fix how many numbers each set carries: GetCSVLine writes exactly this
        /// many values and ParseCSVLine fills exactly this many, so the linear and weighted sets
        /// hold 3, second order 4 and third order 5.
        /// </summary>
        private Double[] m_dLinearCoeffByHeight = new Double[3];
        private Double[] m_dWeightedCoeffByHeight = new Double[3];
        private Double[] m_dSecondOrderCoeffByHeight = new Double[4];
        private Double[] m_dThirdOrderCoeffByHeight = new Double[5];
        /// <summary>
        /// Exchanged directly under the name HLCAVG, with no CSV conversion; LHCAVG below works the
        /// same way for the area side.
        /// </summary>
        private Double m_dHLCAVG;
        private String m_strLinearCoeffByArea;
        private String m_strWeightedCoeffByArea;
        private String m_strSecondOrderCoeffByArea;
        private String m_strThirdOrderCoeffByArea;
        /// <summary>
        /// Same lengths as the height arrays above; the area sets go through the same CSV
        /// conversion in ExchangeData.
        /// </summary>
        private Double[] m_dLinearCoeffByArea = new Double[3];
        private Double[] m_dWeightedCoeffByArea = new Double[3];
        private Double[] m_dSecondOrderCoeffByArea = new Double[4];
        private Double[] m_dThirdOrderCoeffByArea = new Double[5];
        private Double m_dLHCAVG;
        /// <summary>
        /// Stored by the constructor after Initialize has run; the section name is built from the
        /// constructor arguments, not from these fields.
        /// </summary>
        private int m_channelIndex, m_calibIndex;
        /// <summary>
        /// Raw text of each pt_N entry, appended while reading; nothing in ExchangeData turns these
        /// strings into Point objects.
        /// </summary>
        private List<String> lstOfPoints = new List<String>();
        /// <summary>
        /// Point objects used only when writing: entry i supplies the key and text of the i-th
        /// point through GetRSTLine, so the list needs at least NumPts entries.
        /// </summary>
        private List<Point> lstOfPoint = new List<Point>();
        #endregion

        #region Public Properties
        /// <summary>
        /// String forms of the coefficient sets; their names are the literals passed to
        /// ExchangeData, so a rename here has to be matched there. Their array counterparts differ
        /// only by the missing s, as in LinearCoeffByHeight.
        /// </summary>
        public String LinearCoeffsByHeight
        {
            get { return m_strLinearCoeffByHeight; }
            set { m_strLinearCoeffByHeight = value; }
        }
        public String WeightedCoeffsByHeight
        {
            get { return m_strWeightedCoeffByHeight; }
            set { m_strWeightedCoeffByHeight = value; }
        }
        public String SecondOrderCoeffsByHeight
        {
            get { return m_strSecondOrderCoeffByHeight; }
            set { m_strSecondOrderCoeffByHeight = value; }
        }
        public String ThirdOrderCoeffsByHeight
        {
            get { return m_strThirdOrderCoeffByHeight; }
            set { m_strThirdOrderCoeffByHeight = value; }
        }
        /// <summary>
        /// Numeric forms; a setter can swap in an array of another length, which then changes how
        /// many values are written and parsed for that set.
        /// </summary>
        public Double[] LinearCoeffByHeight
        {
            get { return m_dLinearCoeffByHeight; }
            set { m_dLinearCoeffByHeight = value; }
        }
        public Double[] WeightedCoeffByHeight
        {
            get { return m_dWeightedCoeffByHeight; }
            set { m_dWeightedCoeffByHeight = value; }
        }
        public Double[] SecondOrderCoeffByHeight
        {
            get { return m_dSecondOrderCoeffByHeight; }
            set { m_dSecondOrderCoeffByHeight = value; }
        }
        public Double[] ThirdOrderCoeffByHeight
        {
            get { return m_dThirdOrderCoeffByHeight; }
            set { m_dThirdOrderCoeffByHeight = value; }
        }
        public Double HLCAVG
        {
            get { return m_dHLCAVG; }
            set { m_dHLCAVG = value; }
        }
        public String LinearCoeffsByArea
        {
            get { return m_strLinearCoeffByArea; }
            set { m_strLinearCoeffByArea = value; }
        }
        public String WeightedCoeffsByArea
        {
            get { return m_strWeightedCoeffByArea; }
            set { m_strWeightedCoeffByArea = value; }
        }
        public String SecondOrderCoeffsByArea
        {
            get { return m_strSecondOrderCoeffByArea; }
            set { m_strSecondOrderCoeffByArea = value; }
        }
        public String ThirdOrderCoeffsByArea
        {
            get { return m_strThirdOrderCoeffByArea; }
            set { m_strThirdOrderCoeffByArea = value; }
        }
        public Double[] LinearCoeffByArea
        {
            get { return m_dLinearCoeffByArea; }
            set { m_dLinearCoeffByArea = value; }
        }
        public Double[] WeightedCoeffByArea
        {
            get { return m_dWeightedCoeffByArea; }
            set { m_dWeightedCoeffByArea = value; }
        }
        public Double[] SecondOrderCoeffByArea
        {
            get { return m_dSecondOrderCoeffByArea; }
            set { m_dSecondOrderCoeffByArea = value; }
        }
        public Double[] ThirdOrderCoeffByArea
        {
            get { return m_dThirdOrderCoeffByArea; }
            set { m_dThirdOrderCoeffByArea = value; }
        }
        public Double LHCAVG
        {
            get { return m_dLHCAVG; }
            set { m_dLHCAVG = value; }
        }

        public int FitOrder
        {
            get { return m_nFitOrder; }
            set { m_nFitOrder = value; }
        }
        public bool Logarithmic
        {
            get { return m_bLogarithmic; }
            set { m_bLogarithmic = value; }
        }
        public bool Static
        {
            get { return m_bStatic; }
            set { m_bStatic = value; }
        }
        /// <summary>
        /// Controls the point loop in ExchangeData; when reading, NumPts is exchanged before that
        /// loop runs, so the count comes from the section itself.
        /// </summary>
        public int NumPts
        {
            get { return m_nNumberOfPoints; }
            set { m_nNumberOfPoints = value; }
        }
        public List<String> ListOfPoints
        {
            get { return lstOfPoints; }
            set { lstOfPoints = value; }
        }
        public List<Point> ListOfPoint
        {
            get { return lstOfPoint; }
            set { lstOfPoint = value; }
        }

        #endregion Public Properties
        #region Constructor
        /// <summary>
        /// The section name shifts the channel by one but not the calibration index: channelIndex 0
        /// and calibIndex 2 give [Results.Ch_1.Cal_2]. Initialize runs before the indices are
        /// stored because it resets both to 0; swapping the order would lose them.
        /// </summary>
        public CalibrationComponent(int channelIndex, int calibIndex)
            : base("[Results.Ch_" + (channelIndex + 1) + ".Cal_" + calibIndex + "]")
        {
            Initialize();
            m_channelIndex = channelIndex;
            m_calibIndex = calibIndex;
        }

        /// <summary>
        /// Joins the values with commas using invariant culture, so a decimal point never collides
        /// with the comma separator in locales that write decimal commas. For {1.5, 0, -2} the
        /// result is "1.5,0,-2"; an empty array gives an empty string.
        /// </summary>
        private String GetCSVLine(Double[] values)
        {
            String strTemp = "";
            for (int i = 0; i < values.Length; i++)
            {
                if (i > 0)
                {
                    strTemp += ",";
                }
                strTemp += values[i].ToString(CultureInfo.InvariantCulture);
            }
            return strTemp;
        }
        /// <summary>
        /// Fills the caller's array in place rather than returning a new one, so the array's length
        /// decides how many tokens are used: "1.5,2" into a 4-slot array gives {1.5, 2, 0, 0}, and
        /// tokens past the length are ignored. A null line throws on Split.
        /// </summary>
        private void ParseCSVLine(String csvLine, Double[] values)
        {
            String[] strTmps = csvLine.Split(',');
            for (int i = 0; i < values.Length; i++)
            {
                if (i < strTmps.Length)
                    values[i] = ToDouble(strTmps[i]);
                else
                    values[i] = 0;
            }
            Array.Clear(strTmps, 0, strTmps.Length);
        }

        public override void ExchangeData(ExchangeDirection direction)
        {
            base.ExchangeData(direction);
            // Refresh the string forms from the arrays before they are exchanged, so what is
            // written reflects the current numeric values.
            if (direction == ExchangeDirection.ToRST)
            {
                this.LinearCoeffsByHeight = this.GetCSVLine(this.LinearCoeffByHeight);
                this.WeightedCoeffsByHeight = this.GetCSVLine(this.WeightedCoeffByHeight);
                this.SecondOrderCoeffsByHeight = this.GetCSVLine(this.SecondOrderCoeffByHeight);
                this.ThirdOrderCoeffsByHeight = this.GetCSVLine(this.ThirdOrderCoeffByHeight);

                this.LinearCoeffsByArea = this.GetCSVLine(this.LinearCoeffByArea);
                this.WeightedCoeffsByArea = this.GetCSVLine(this.WeightedCoeffByArea);
                this.SecondOrderCoeffsByArea = this.GetCSVLine(this.SecondOrderCoeffByArea);
                this.ThirdOrderCoeffsByArea = this.GetCSVLine(this.ThirdOrderCoeffByArea);
            }

            // Each call passes a property name to the base class for the given direction; the
            // averages, FitOrder, Logarithmic, Static and NumPts are exchanged as they are, with
            // no CSV step.
            ExchangeData(direction, "LinearCoeffsByHeight");
            ExchangeData(direction, "WeightedCoeffsByHeight");
            ExchangeData(direction, "SecondOrderCoeffsByHeight");
            ExchangeData(direction, "ThirdOrderCoeffsByHeight");
            ExchangeData(direction, "HLCAVG");

            ExchangeData(direction, "LHCAVG");
            ExchangeData(direction, "LinearCoeffsByArea");
            ExchangeData(direction, "WeightedCoeffsByArea");
            ExchangeData(direction, "SecondOrderCoeffsByArea");
            ExchangeData(direction, "ThirdOrderCoeffsByArea");

            ExchangeData(direction, "FitOrder");
            ExchangeData(direction, "Logarithmic");
            ExchangeData(direction, "Static");
            ExchangeData(direction, "NumPts");
            // Parsing runs after the named exchange so the string properties already hold the text
            // read from the section.
            if (direction == ExchangeDirection.FromRST)
            {
                // The empty catch discards any exception; because the calls run in sequence, a
                // failure on one set leaves every later set unparsed, keeping whatever those
                // arrays held before.
                try
                {
                    this.ParseCSVLine(this.LinearCoeffsByHeight, this.LinearCoeffByHeight);
                    this.ParseCSVLine(this.WeightedCoeffsByHeight, this.WeightedCoeffByHeight);
                    this.ParseCSVLine(this.SecondOrderCoeffsByHeight, this.SecondOrderCoeffByHeight);
                    this.ParseCSVLine(this.ThirdOrderCoeffsByHeight, this.ThirdOrderCoeffByHeight);
                    this.ParseCSVLine(this.LinearCoeffsByArea, this.LinearCoeffByArea);
                    this.ParseCSVLine(this.WeightedCoeffsByArea, this.WeightedCoeffByArea);
                    this.ParseCSVLine(this.SecondOrderCoeffsByArea, this.SecondOrderCoeffByArea);
                    this.ParseCSVLine(this.ThirdOrderCoeffsByArea, this.ThirdOrderCoeffByArea);
                }
                catch { }
            }

            // Points are numbered from 0 (pt_0, pt_1, and so on); with NumPts 0 the loop does
            // nothing. Each point has its own try, so one bad entry is logged and the rest still
            // run.
            for (int i = 0; i < NumPts; i++)
            {
                try
                {
                    String strTag = "pt_" + i.ToString();
                    if (direction == ExchangeDirection.FromRST)
                    {
                        // Appends rather than replaces, so reading into the same object twice
                        // without Initialize accumulates duplicate entries.
                        String Temp = (String)GetValue(strTag, typeof(String));
                        lstOfPoints.Add(Temp);
                    }
                    else
                    {
                        // The pt_N tag built above is overwritten by GetRSTLine's out parameter,
                        // so the written key comes from the Point, not from i.
                        String strValue = "";
                        // An index at or past lstOfPoint.Count throws ArgumentOutOfRangeException,
                        // which the catch below logs before moving on to the next index.
                        lstOfPoint[i].GetRSTLine(out strTag, out strValue);
                        RSTField field = new RSTField();
                        field.Key = strTag;
                        field.Values.Add(strValue);
                        RstFields.Add(field);
                    }
                }
                catch (Exception ex)
                {
                    AddExceptionLogMessage(ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Resets the string forms to empty, the scalar settings and both averages to zero or
        /// false, the indices to 0, and empties lstOfPoints, leaving the object ready for a fresh
        /// read.
        /// </summary>
        public override void Initialize()
        {
            m_strLinearCoeffByHeight = "";
            m_dLinearCoeffByHeight.Initialize();
            m_strWeightedCoeffByHeight = "";
            m_dWeightedCoeffByHeight.Initialize();
            m_strSecondOrderCoeffByHeight = "";
            m_dSecondOrderCoeffByHeight.Initialize();
            m_strThirdOrderCoeffByHeight = "";
            m_dThirdOrderCoeffByHeight.Initialize();
            m_nFitOrder = 0;

            m_strLinearCoeffByArea = "";
            m_dLinearCoeffByArea.Initialize();
            m_strWeightedCoeffByArea = "";
            m_dWeightedCoeffByArea.Initialize();
            m_strSecondOrderCoeffByArea = "";
            m_dSecondOrderCoeffByArea.Initialize();
            m_strThirdOrderCoeffByArea = "";
            m_dThirdOrderCoeffByArea.Initialize();
            m_bLogarithmic = false;
            m_bStatic = false;
            m_nNumberOfPoints = 0;
            lstOfPoints.Clear();
            m_channelIndex = 0;
            m_calibIndex = 0;
            m_dHLCAVG = 0;
            m_dLHCAVG = 0;
            ClearList<Point>(lstOfPoint);

        }
        /// <summary>
        /// Managed cleanup runs only on an explicit Dispose(true) and only once: the arrays are
        /// zeroed and dropped, each Point is disposed, and the lists are set to null, so the
        /// properties return null afterwards. The base implementation is called on every path,
        /// including from the finalizer.
        /// </summary>
        protected override void Dispose(bool Disposing)
        {
            if (!IsDisposed)
            {
                if (Disposing)
                {
                    if (m_dLinearCoeffByHeight != null)
                    {
                        Array.Clear(m_dLinearCoeffByHeight, 0, m_dLinearCoeffByHeight.Length);
                        m_dLinearCoeffByHeight = null;
                    }
                    if (m_dWeightedCoeffByHeight != null)
                    {
                        Array.Clear(m_dWeightedCoeffByHeight, 0, m_dWeightedCoeffByHeight.Length);
                        m_dWeightedCoeffByHeight = null;
                    }
                    if (m_dSecondOrderCoeffByHeight != null)
                    {
                        Array.Clear(m_dSecondOrderCoeffByHeight, 0, m_dSecondOrderCoeffByHeight.Length);
                        m_dSecondOrderCoeffByHeight = null;
                    }
                    if (m_dThirdOrderCoeffByHeight != null)
                    {
                        Array.Clear(m_dThirdOrderCoeffByHeight, 0, m_dThirdOrderCoeffByHeight.Length);
                        m_dThirdOrderCoeffByHeight = null;
                    }

                    if (m_dLinearCoeffByArea != null)
                    {
                        Array.Clear(m_dLinearCoeffByArea, 0, m_dLinearCoeffByArea.Length);
                        m_dLinearCoeffByArea = null;
                    }
                    if (m_dWeightedCoeffByArea != null)
                    {
                        Array.Clear(m_dWeightedCoeffByArea, 0, m_dWeightedCoeffByArea.Length);
                        m_dWeightedCoeffByArea = null;
                    }
                    if (m_dSecondOrderCoeffByArea != null)
                    {
                        Array.Clear(m_dSecondOrderCoeffByArea, 0, m_dSecondOrderCoeffByArea.Length);
                        m_dSecondOrderCoeffByArea = null;
                    }
                    if (m_dThirdOrderCoeffByArea != null)
                    {
                        Array.Clear(m_dThirdOrderCoeffByArea, 0, m_dThirdOrderCoeffByArea.Length);
                        m_dThirdOrderCoeffByArea = null;
                    }

                    if (lstOfPoints != null)
                    {
                        lstOfPoints.Clear();
                        lstOfPoints = null;
                    }
                    if (lstOfPoint != null)
                    {
                        for (int i = 0; i < lstOfPoint.Count; i++)
                        {
                            if (lstOfPoint[i] != null)
                            {
                                lstOfPoint[i].Dispose();
                                lstOfPoint[i] = null;
                            }
                        }
                        lstOfPoint = null;
                    }

                }
            }
            // Call base class implementation.
            base.Dispose(Disposing);
        }

        /// <summary>
        /// Finalizer path: Dispose(false) skips the managed cleanup above and goes straight to the
        /// base class.
        /// </summary>
        ~CalibrationComponent()
        {
            Dispose(false);
        }
    }
}
