/*
 * Holds up to 15 standards with up to 10 replicate readings each, flattens the enabled readings
 * into paired concentration and height buffers, and fits four curves to them: an ordinary
 * least-squares line, a weighted line through per-standard means, and second- and third-order
 * polynomials solved from normal equations by Gauss-Jordan elimination. Callers create the point
 * objects with InitialiseCalibArray, load rows with AddCalibPts, then call DoAllCurveFits, which
 * must run PrepForCurveFits first because every fit reads concTmp, htsTmp, Hts and NumLevels. Each
 * fit keeps its coefficients, equation string and R2 in its own CalibInfo so the active fit can be
 * switched without refitting. CalcConc then inverts the active linear or second-order curve to
 * turn a height into a concentration. Log text builds up in one static string shared by all
 * instances and is written to LogFilePath only at the end of DoAllCurveFits.
 */
using FileDbHandler;
using System;
using System.Collections.Generic;


namespace CalibrationCalculator
{
    #region "Calibration"


    /// <summary>
    /// Every array field is sized once from the constants below. The setters accept any array, so
    /// code that replaces one must keep it at least that long, because the loops index up to
    /// MAX_STDS, MAX_REPLS or MAX_NUM_TMP.
    /// </summary>
    public class Calibration
    {
        // this value must agree with AnalystOutside's mMaxNumCalibPointLevel constant.
        public const int MAX_STDS = 15;
        /// <summary>
        /// Bounds the second dimension of AllCalibPoints. AddCalibPts writes nReadings replicates
        /// into one row, so nReadings must not exceed 10.
        /// </summary>
        public const int MAX_REPLS = 10;
        /// <summary>
        /// Length of each CalibInfo.Coeffs array. Index i holds the coefficient of X^i, so a cubic
        /// uses all four slots and a line uses only slots 0 and 1.
        /// </summary>
        public const int MAX_COEFFS = 4;
        /// <summary>
        /// concTmp and htsTmp are flattened from every enabled reading, so 15 standards times 10
        /// replicates can reach 150 entries, which this size covers.
        /// </summary>
        public const int MAX_NUM_TMP = MAX_STDS * MAX_REPLS;

        /// <summary>
        /// Capacity of the polynomial-fit sample buffers. It equals MAX_NUM_TMP, so every flattened
        /// reading counted in Hts fits.
        /// </summary>
        private const int N_PTS = MAX_STDS * MAX_REPLS;
        /// <summary>
        /// Sizes the normal-equation matrices. A cubic needs only Poly + 1 = 4 unknowns, so the
        /// rows and columns beyond that stay unused; m_sMatrix has one extra row for the right-hand
        /// side.
        /// </summary>
        private const int N_UNKNOWNS = 6;

        /// <summary>
        /// The logging switch, path and message buffer are static, so every Calibration instance
        /// shares them. Toggling EnableLogging affects all instances, and messages from any
        /// instance append to the same text.
        /// </summary>
        private static bool m_enableLogging = true;
        public static bool EnableLogging
        {
            get { return m_enableLogging; }
            set { m_enableLogging = value; }
        }

        /// <summary>
        /// Read only by CommitLog, so when logging is on it must be set before DoAllCurveFits
        /// finishes.
        /// </summary>
        private static string m_logFilePath = "";
        public static string LogFilePath
        {
            get { return m_logFilePath; }
            set { m_logFilePath = value; }
        }

        /// <summary>
        /// Accumulates newline-separated "caller::message" entries from LogMsg. InitializeLog
        /// clears it at the start of each DoAllCurveFits run and CommitLog writes it out at the
        /// end.
        /// </summary>
        private static string m_logMessage = "";

        // This stuff basically corresponds to the old ExAStd
        private CalibPoint[,] m_cpAllPoints = new CalibPoint[MAX_STDS, MAX_REPLS];
        /// <summary>
        /// Indexed [standard, replicate]. Rows 0..StdsLoaded-1 are in use, and row i has
        /// ReplsLoaded[i] replicates. The entries are null until InitialiseCalibArray fills them.
        /// </summary>
        public CalibPoint[,] AllCalibPoints
        { 
            get { return m_cpAllPoints; }
            set { m_cpAllPoints = value; }
        }

        /// <summary>
        /// Number of rows of AllCalibPoints filled so far. AddCalibPts uses it as the next row
        /// index, so it must be below MAX_STDS before each add.
        /// </summary>
        private int m_nStdsLoaded;
        public int StdsLoaded
        {
            get { return m_nStdsLoaded; }
            set { m_nStdsLoaded = value; }
        }
        
        /// <summary>
        /// AddCalibPts increments this count. PrepForCurveFits recomputes it as the number of
        /// standards with at least one enabled replicate.
        /// </summary>
        private int m_nStdsEnabled;
        public int StdsEnabled
        {
            get { return m_nStdsEnabled; }
            set { m_nStdsEnabled = value; }
        }

        /// <summary>
        /// Replicate count per standard, disabled replicates included. Loops over a row stop at
        /// this count rather than at MAX_REPLS.
        /// </summary>
        private int[] nReplsLoaded = new int[MAX_STDS];
        public int[] ReplsLoaded
        {
            get { return nReplsLoaded; }
            set { nReplsLoaded = value; }
        }

        /// <summary>
        /// UpdateStats sets this to true when any of the four stored fits has valid coefficients.
        /// While it is false, OkToSetActiveFit refuses every order.
        /// </summary>
        private bool m_bCurvesValid;
        public bool CurvesValid
        {
            get { return m_bCurvesValid; }
            set { m_bCurvesValid = value; }
        }

        private bool m_bchanged;
        public bool changed
        {
            get { return m_bchanged; }
            set { m_bchanged = value; }
        }

        /// <summary>
        /// CheckIfZeroStdNeeded sets addedZero and indexZero when it appends a synthetic zero
        /// standard, and uses them on its next call to take that standard back out.
        /// RemoveAllCalibPts resets both. indexZero is -1 when no zero standard is present.
        /// </summary>
        private bool m_baddedZero;
        public bool addedZero
        {
            get { return m_baddedZero; }
            set { m_baddedZero = value; }
        }

        private int m_nindexZero;
        public int indexZero
        {
            get { return m_nindexZero; }
            set { m_nindexZero = value; }
        }

        /// <summary>
        /// new string(char[]) in GetCalibName copies the whole array. With this 256-character
        /// buffer, the result carries the unused '\0' padding after the name.
        /// </summary>
        private char[] m_ccalName = new char[256];
        public char[] calName
        {
            get { return m_ccalName; }
            set { m_ccalName = value; }
        }
        
        private char[] m_chcalPath = new char[512];
        public char[] calPath
        {
            get { return m_chcalPath; }
            set { m_chcalPath = value; }
        }

        /// <summary>
        /// Number of enabled readings that PrepForCurveFits flattened into concTmp and htsTmp. The
        /// fits read only the first Hts entries of those buffers.
        /// </summary>
        private int m_nHts;
        public int Hts
        {
            get { return m_nHts; }
            set { m_nHts = value; }
        }

        /// <summary>
        /// Parallel to htsTmp: entry k of each is one enabled reading, with standards in load order
        /// and replicates in order within each standard.
        /// </summary>
        private double[] m_dconcTmp = new double[MAX_NUM_TMP];
        public double[] concTmp
        {
            get { return m_dconcTmp; }
            set { m_dconcTmp = value; }
        }

        private double[] m_dhtsTmp = new double[MAX_NUM_TMP];
        public double[] htsTmp
        {
            get { return m_dhtsTmp; }
            set { m_dhtsTmp = value; }
        }

        /// <summary>
        /// Number of distinct standards that contribute at least one enabled reading. The fits
        /// require more levels than the polynomial order.
        /// </summary>
        private int m_numLevels;
        public int NumLevels
        {
            get { return m_numLevels; }
            set { m_numLevels = value; }
        }

        private FitMethod m_eactiveFitOrder;
        public FitMethod activeFitOrder
        {
            get { return m_eactiveFitOrder; }
            set { m_eactiveFitOrder = value; }
        }

        /// <summary>
        /// One flag per standard (1 or 0), set by PrepForWtLinearCurveFit. A 1 means the standard
        /// has at least one enabled replicate and contributes one point to the weighted fit.
        /// </summary>
        private int[] m_ngoodStdsForWtLinear = new int[MAX_STDS];
        public int[] GoodStdsForWtLinear
        {
            get { return m_ngoodStdsForWtLinear; }
            set { m_ngoodStdsForWtLinear = value; }
        }

        /// <summary>
        /// Sum of the flags, recomputed in WeightedLinearCurveFit. It sizes the weighted-fit work
        /// arrays.
        /// </summary>
        private int m_nNumGoodStdsForWtLinear;
        public int NumGoodStdsForWtLinear
        {
            get { return m_nNumGoodStdsForWtLinear; }
            set { m_nNumGoodStdsForWtLinear = value; }
        }

        /// <summary>
        /// Scratch space for the enabled heights of one standard. At most MAX_REPLS entries are
        /// used, and it is overwritten for each standard.
        /// </summary>
        private double[] m_tempBuffer = new double[MAX_NUM_TMP];


        // storage for calc'd calib info so we can switch curve fits without re-computing
        private CalibInfo infoLinear = new CalibInfo();
        /// <summary>
        /// Coefficients are stored in forward form Y = c0 + c1 X (+ c2 X^2 + c3 X^3), with height
        /// as Y and concentration as X. CalcConc and CalcConc2 rely on this order when they invert.
        /// </summary>
        public CalibInfo InfoLinear
        {
            get { return infoLinear; }
            set { infoLinear = value; }
        }

        private CalibInfo info2ndOrder = new CalibInfo();
        public CalibInfo Info2ndOrder
        {
            get { return info2ndOrder; }
            set { info2ndOrder = value; }
        }

        private CalibInfo info3rdOrder = new CalibInfo();
        public CalibInfo Info3rdOrder
        {
            get { return info3rdOrder; }
            set { info3rdOrder = value; }
        }

        private CalibInfo infoWtLinear = new CalibInfo();
        public CalibInfo InfoWtLinear
        {
            get { return infoWtLinear; }
            set { infoWtLinear = value; }
        }

        /// <summary>
        /// Working result for StandardCurveFit. InvertMatrix sets its CoeffsValid, and the whole
        /// record is then copied into info2ndOrder or info3rdOrder.
        /// </summary>
        private CalibInfo currentCalInfo = new CalibInfo();

        // storage for the polynomial (least squares) curve fit
        private int m_nNumofpts;
        public int Numofpts
        {
            get { return m_nNumofpts; }
            set { m_nNumofpts = value; }
        }

        /// <summary>
        /// Polynomial order for the current StandardCurveFit call. FillSMatrix, InvertMatrix
        /// (through Poly + 1) and ComputeErrorEstimates all read it, so it must be set before any
        /// of them runs.
        /// </summary>
        private int m_npoly;
        public int Poly
        {
            get { return m_npoly; }
            set { m_npoly = value; }
        }

        /// <summary>
        /// R2 of the last polynomial fit. ComputeErrorEstimates writes it and StandardCurveFit
        /// copies it into currentCalInfo.
        /// </summary>
        private double RR;
        private double[] m_xValues = new double[N_PTS];
        private double[] m_yValues = new double[N_PTS];
        private double[] m_weights = new double[N_PTS];
        /// <summary>
        /// Augmented normal-equation matrix. Rows and columns 0..Poly hold the sums of x^(row+col),
        /// and row Poly+1 holds the right-hand-side sums of y·x^col. Elimination works on columns,
        /// so after InvertMatrix the last row holds the solved coefficients.
        /// </summary>
        private double[,] m_sMatrix = new double[N_UNKNOWNS + 1, N_UNKNOWNS];
        /// <summary>
        /// Starts as the identity and receives the same column operations as m_sMatrix, so it ends
        /// as the inverse of the normal matrix. Its diagonal feeds the coefficient error estimates.
        /// </summary>
        private double[,] m_tMatrix = new double[N_UNKNOWNS, N_UNKNOWNS];
        private double[] m_polyCoeffs = new double[N_UNKNOWNS];
        /// <summary>
        /// Standard error of each polynomial coefficient: stdError times the square root of the
        /// matching diagonal entry of the inverse matrix.
        /// </summary>
        private double[] m_coeffErrors = new double[N_UNKNOWNS];


        #region "Constructor"

        /// <summary>
        /// Leaves the AllCalibPoints entries null. InitialiseCalibArray must run before
        /// AddCalibPts, RemoveAllCalibPts or the fits touch them.
        /// </summary>
        public Calibration()
        {
            StdsLoaded = 0;
            StdsEnabled = 0;

            ReplsLoaded.Initialize(); // this is not a DOUBLE but an INT;
            CurvesValid = false;
            changed = false;
            activeFitOrder = FitMethod.None;

            addedZero = false;
            indexZero = -1;

            calName.Initialize();
            calPath.Initialize();

            Hts = 0;

            concTmp.Initialize();  // zero-out all the elements
            htsTmp.Initialize();
            NumLevels = 0;

            // This replaces the None assigned above, so a new object reports FirstOrder even
            // before any fit exists.
            activeFitOrder = FitMethod.FirstOrder;

            GoodStdsForWtLinear.Initialize();

            NumGoodStdsForWtLinear = 0;
        }
        #endregion

        /// <summary>
        /// Creates a fresh CalibPoint in every one of the 150 slots, dropping any stored points.
        /// RemoveAllCalibPts instead resets the existing objects in place.
        /// </summary>
        public void InitialiseCalibArray()
        {
            // Checking with PDS calibration samples order
            for (int i = 0; i < MAX_STDS; i++)
            {
                for (int j = 0; j < MAX_REPLS; j++)
                {
                    AllCalibPoints[i,j] = new CalibPoint();
                }
            }
        }

        #region "internal calculations and curve-fit methods"


        /// <summary>
        /// Returns R2 = 1 - SSres/SStot for the line Y = coeffs[0] + coeffs[1]·conc over the first
        /// nHts pairs. Example: heights 2 and 4 at conc 1 and 2 with coeffs {0, 2} give zero
        /// residual and SStot 2, so R2 = 1. When all heights equal their mean, SStot is below
        /// EPSILON and R2 is reported as 1.
        /// </summary>
        double EvaluatePolyLinear(double[] coeffs, double[] conc, double[] hts, int nHts)
        {
            //! separate function for linear fit because we don't weight linear curves

            int i;
            double meanHt;
            double[] calcHts;
            double SSResidual;
            double SSHeight;
            double r2;

            meanHt = MathSup.vMean(hts, nHts);

            calcHts = new double[nHts];

            if (calcHts == null)
            {
                return 0.0;
            }

            SSResidual = 0.0;
            SSHeight = 0.0;

            for (i = 0; i < nHts; i++)
            {
                calcHts[i] = conc[i] * coeffs[1] + coeffs[0];
                double temp = calcHts[i] - hts[i];
                SSResidual += temp * temp;
                temp = hts[i] - meanHt;
                SSHeight += temp * temp;
            }

            if (Math.Abs(SSHeight) > MathSup.EPSILON)
            {
                r2 = 1.0 - (SSResidual / SSHeight);
            }
            else
            {
                r2 = 1.0;
            }

            return r2;
        }

        /// <summary>
        /// Weighted R2 of the line over all nHts flattened readings. Each good standard gets one
        /// weight, OneOverSSquared[k] divided by its mean, repeated for each of its enabled
        /// replicates. The weighted mean height and the weighted sums of squared residuals and
        /// deviations then give R2 = 1 - top/bottom.
        /// </summary>
        double EvaluatePolyWtLinear(double[] coeffs, double[] conc, double[] hts, int nHts, double[] OneOverSSquared, double meanOneOverSSquared)
        {
            int i;
            double top = 0.0;
            double bottom = 0.0;
            double meanHt = 0.0;
            double totalWgt = 0.0;
            string fName = "EvaluatePolyWtLinear";

            double[] calcHts = new double[nHts];

            if (calcHts == null)
            {
                return 0.0;
            }

            // to hold calcWgts
            double[] calcWgts = new double[nHts];

            if (calcWgts == null)
            {
                return 0.0;
            }

            if (EnableLogging == true)
            {
                LogMsg("just alloc'ed " + nHts.ToString() + " doubles for 2 arrays", fName);
            }

            int start = 0;
            int numRepsEnabled = 0;
            int badRepCount = 0;
            for (i = 0; i < StdsLoaded; i++)
            {
                if (GoodStdsForWtLinear[i] != 0)
                {
                    // A zero mean would divide by zero. Replacing it with 1e-8 keeps w finite.
                    if (meanOneOverSSquared == 0)
                    {
                        meanOneOverSSquared = 0.00000001;
                    }

                    double w = OneOverSSquared[badRepCount] / meanOneOverSSquared;

                    if (EnableLogging == true)
                    {
                        LogMsg("computed wt " + badRepCount.ToString() + " as " + w.ToString(), fName);
                    }

                    badRepCount++;

                    // The standard's weight is written NumRepsEnabled(i) times starting at start.
                    // This fills calcWgts in the same standard-then-replicate order that
                    // PrepForCurveFits used for concTmp and htsTmp.
                    numRepsEnabled = this.NumRepsEnabled(i);

                    if (EnableLogging == true)
                    {
                        LogMsg("std " + i.ToString() + " has " + numRepsEnabled.ToString() + " enabled reps", fName);
                    }

                    MathSup.vSet(calcWgts, start, numRepsEnabled, w);
                    start += numRepsEnabled;

                    if (EnableLogging == true)
                    {
                        LogMsg("now start = " + start.ToString(), fName);
                    }
                }
            }

            if (EnableLogging == true)
            {
                LogMsg("computing meanHt and sum of wgts for " + nHts.ToString() + " hts and wgts", fName);
            }

            // find the mean of the ht wts and w
            for (i = 0; i < nHts; i++)
            {
                meanHt += calcWgts[i] * hts[i];
                totalWgt += calcWgts[i];
            }

            // Example: two readings of weight 2 with heights 10 and 12, plus one of weight 0.5
            // with height 20, give (20 + 24 + 10) / 4.5 = 12.
            meanHt /= totalWgt;

            // now compute top and bottom of R2
            if (EnableLogging == true)
            {
                LogMsg("computing top and bottom", fName);
            }

            for (i = 0; i < nHts; i++)
            {
                calcHts[i] = conc[i] * coeffs[1] + coeffs[0];
                double temp = calcHts[i] - hts[i];
                top += calcWgts[i] * temp * temp;
                temp = hts[i] - meanHt;
                bottom += calcWgts[i] * temp * temp;
            }

            double r2;
            // A zero weighted spread means every height equals the weighted mean. R2 is then
            // reported as 1 instead of dividing by nearly zero.
            if (Math.Abs(bottom) > MathSup.EPSILON)
            {
                r2 = 1.0 - (top / bottom);
            }
            else
            {
                r2 = 1.0;
            }

            if (EnableLogging == true)
            {
                LogMsg("cleaning up now", fName);
                LogMsg("done cleaning up, r2 = " + r2.ToString(), fName);
            }

            return r2;
        }

        #region "Calibration private routines."
        /// <summary>
        /// Counts the enabled replicates among the first ReplsLoaded[whichStd] slots of a row.
        /// Disabled slots and slots beyond the loaded count are not counted.
        /// </summary>
        private int NumRepsEnabled(int whichStd)
        {
            int count = 0; // assume zero enabled reps is WRONG

            int howMany = ReplsLoaded[whichStd];

            for (int i = 0; i < howMany; i++)
            {
                if (AllCalibPoints[whichStd, i].Enabled)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Reduces each standard to one point for the weighted fit: conc[i], the mean of its
        /// enabled heights in meanHts[i], and a spread in sDevHts[i]. The first pass averages the
        /// relative standard deviation (sd/mean) over standards with three or more enabled
        /// replicates. The second pass uses the real sd for those standards and estimates sd as
        /// mean × that average for standards with one or two replicates. Standards with no enabled
        /// replicate stay flagged 0, and their outputs are not written.
        /// </summary>
        private bool PrepForWtLinearCurveFit(double[] conc, double[] meanHts, double[] sDevHts)
        {
            int numEnabledReps = 0;
            int j = 0;
            double meanPctRsD = 1.0;
            int countPctRsD = 0;
            bool bRetval = true;
            // on out, conc[i] = aCalPt[i,0].Conc, meanHts[i] = MathSup.vMean(y at i,0...nReadings-1);
            //  sDevHts[i] = MathSup.vStdDev(y at i,0...nReadings-1)
            // on out, some EXTRAS because we have to augment since we need 3 reps PER STD:
            // GoodStdsForWtLinear[i] = TRUE or FALSE; computed in WTLinearCurveFit(void) and used in this->EvaluatePolyWtLinear(...)

            // step 1: fill all the data buffers and compute the mean % RsD. Set Good If >= 3 replicates
            for (int i = 0; i < MAX_STDS; i++)
            {
                // Clears all 15 flags so no value from an earlier call survives.
                GoodStdsForWtLinear[i] = 0;
            }

            for (int i = 0; i < StdsLoaded; i++)
            {
                // get count of calcd and num good
                // find avgconc and avght and sDev
                numEnabledReps = 0;

                for (j = 0; j < ReplsLoaded[i]; j++)
                {
                    if (AllCalibPoints[i,j].Enabled)
                    {
                        numEnabledReps++;
                    }
                }

                // Only standards with three or more enabled replicates feed the average relative
                // standard deviation in this pass.
                if (numEnabledReps >= 3)
                {
                    // now find mean
                    int start = 0;

                    for (int k = 0; k < ReplsLoaded[i]; k++)
                    {
                        // Collects only the heights of the enabled replicates.
                        if (AllCalibPoints[i,k].Enabled)
                        {
                            m_tempBuffer[start] = AllCalibPoints[i,k].Height;
                            start++;
                        }
                    }

                    meanHts[i] = MathSup.vMean(m_tempBuffer, numEnabledReps);
                    sDevHts[i] = MathSup.vStdDev(m_tempBuffer, numEnabledReps);

                    if (meanHts[i] != 0.0)
                    {
                        // Running mean of sd/mean: with count earlier ratios averaging meanPctRsD,
                        // a new ratio r gives (r + count·mean)/(count + 1). Example: ratios 0.02
                        // then 0.04 give 0.02, then (0.04 + 1·0.02)/2 = 0.03. The starting 1.0 is
                        // multiplied by count 0, so it survives only when no standard qualifies;
                        // estimated spreads then equal the mean height.
                        meanPctRsD = ((sDevHts[i] / meanHts[i]) + (countPctRsD * meanPctRsD)) / (countPctRsD + 1);
                        countPctRsD++;
                    }
                }
            }

            // now copy into buffers, using meanPctRsD for any point with 2 rather than 3 reps, and
            // considering ALL points good
            for (int i = 0; i < StdsLoaded; i++)
            {
                GoodStdsForWtLinear[i] = 0;     // bad by default

                numEnabledReps = 0;
                for (j = 0; j < ReplsLoaded[i]; j++)
                {
                    if (AllCalibPoints[i,j].Enabled)
                    {
                        numEnabledReps++;
                    }
                }

                if (numEnabledReps >= 3)
                {
                    // here we got 3 good reps, so use sDev
                    // now find mean
                    int start = 0;

                    for (int k = 0; k < ReplsLoaded[i]; k++)
                    {
                        if (AllCalibPoints[i,k].Enabled)
                        {
                            m_tempBuffer[start] = AllCalibPoints[i,k].Height;
                            start++;
                        }
                    }

                    meanHts[i] = MathSup.vMean(m_tempBuffer, numEnabledReps);
                    double temp = MathSup.vStdDev(m_tempBuffer, numEnabledReps);

                    // A zero sd (all replicate heights equal) would become an infinite weight
                    // later. It is replaced by the average-RSD estimate, or by 0.001 when the mean
                    // height is also zero.
                    if (temp > 0)
                    {
                        sDevHts[i] = temp;
                    }
                    else if (meanHts[i] != 0.0)  // can compute meanPctRsD, which cannot be 0...
                    {
                        sDevHts[i] = (meanHts[i] * meanPctRsD);
                    }
                    else
                    {
                        sDevHts[i] = 0.001;
                    }

                    // no matter what, it's good
                    GoodStdsForWtLinear[i] = 1;

                    // last concentration should be valid
                    conc[i] = AllCalibPoints[i, numEnabledReps - 1].Conc;
                }
                else if (numEnabledReps > 0)
                {
                    // flag it good
                    GoodStdsForWtLinear[i] = 1;
                    // AddCalibPts stores the same Conc in every replicate of a row, so reading
                    // index numEnabledReps - 1, which lies within the loaded replicates, returns
                    // the standard's concentration.
                    conc[i] = AllCalibPoints[i, numEnabledReps - 1].Conc; // it's valid only for this std

                    // here we got LESS THAN 3 good reps AND NOT 0, so use mean rsd
                    // now find mean
                    int start = 0;

                    for (int k = 0; k < ReplsLoaded[i]; k++)
                    {
                        if (AllCalibPoints[i, k].Enabled)
                        {
                            m_tempBuffer[start] = AllCalibPoints[i, k].Height;
                            start++;
                        }
                    }

                    // With fewer than three replicates the spread is estimated from the average
                    // RSD. For example, a mean height of 50 and an average RSD of 0.03 give sd
                    // 1.5.
                    meanHts[i] = MathSup.vMean(m_tempBuffer, numEnabledReps);
                    if (meanHts[i] != 0.0)
                    {
                        sDevHts[i] = (meanHts[i] * meanPctRsD);
                    }
                    else
                    {
                        sDevHts[i] = 0.001;
                    }
                }
            }

            // bRetval is never changed, so this method always returns true.
            return bRetval;
        }

        /// <summary>
        /// Formats the forward line with height as Y and concentration as X, using default double
        /// formatting. The ref parameters are only read; nothing is written back to them.
        /// </summary>
        private void Build1stOrderString(ref string str, ref double slope, ref double intercept)
        {
            str = "Y = " + slope.ToString() + " X + " + intercept.ToString();
        }

        /// <summary>
        /// Writes the coefficients highest power first. StandardCurveFit casts its int order to
        /// FitMethod, which works because SecondOrder and ThirdOrder have the values 2 and 3. Any
        /// other order yields the unavailable text.
        /// </summary>
        private void Build2ndOr3rdOrderString(FitMethod fitOrder, ref string str, double[] coeffs)
        {
            if (fitOrder == FitMethod.SecondOrder)
            {
                str = "Y = " + coeffs[2].ToString() + " X^2 + " + coeffs[1].ToString() + " X + " + coeffs[0].ToString();
            }
            else if (fitOrder == FitMethod.ThirdOrder)
            {
                str = "Y = " + coeffs[3].ToString() + " X^3 + " + coeffs[2].ToString() + " X^2 + " + coeffs[1].ToString() + " X + " + coeffs[0].ToString();
            }
            else
            {
                str = " ** unavailable ** ";
            }
        }
    #endregion
    #region "External interface"
        /// <summary>
        /// Add more calibration points ordered by conc levels
        /// </summary>
        /// <param name="conc"></param>
        /// <param name="nReadings"></param>
        /// <param name="readings"></param>
        public void AddCalibPts(double conc, int nReadings, double[] readings)
        {
            // Fills the next free row: every replicate gets the same concentration and starts
            // enabled. Preconditions: StdsLoaded < MAX_STDS, nReadings <= MAX_REPLS, readings
            // holds at least nReadings values, and the row's CalibPoint objects already exist.
            // Slots beyond nReadings in the row keep their old contents.
            for (int j = 0; j < nReadings; j++)
            {
                AllCalibPoints[StdsLoaded, j].Conc = conc;
                AllCalibPoints[StdsLoaded, j].Height = readings[j];
                AllCalibPoints[StdsLoaded, j].Enabled = true;
            }

            // The counters advance only after the row is written, so afterwards StdsLoaded - 1 is
            // the row just added. CheckIfZeroStdNeeded uses this to record indexZero.
            ReplsLoaded[StdsLoaded] = nReadings;
            this.StdsLoaded++;
            this.StdsEnabled++;

            if (EnableLogging == true)
            {
                LogMsg("nReadings = " + nReadings.ToString() + 
                       ", nStdsLoaded = " + StdsLoaded.ToString() + 
                       ", nStdsEnabled =" + StdsEnabled.ToString() , "Cal::AddCalibPts");
            }
        }

        /// <summary>
        /// Resets every slot in place rather than replacing objects, so CalibPoint references taken
        /// earlier through GetCalibPoint see the cleared values. It then calls PrepForCurveFits so
        /// the flattened buffers, Hts and NumLevels read as empty.
        /// </summary>
        public void RemoveAllCalibPts()
        {
            if (EnableLogging == true)
            {
                LogMsg("removing all " + MAX_STDS.ToString() + " cal points", "Cal::RemoveAllCalibPts");
            }

            for (int i = 0; i < MAX_STDS; i++)
            {
                for (int j = 0; j < MAX_REPLS; j++)
                {
                    AllCalibPoints[i, j].Conc = 0.0;
                    AllCalibPoints[i, j].Height = 0;
                    AllCalibPoints[i, j].Enabled = false;
                }

                ReplsLoaded[i] = 0;
            }

            StdsLoaded = 0;
            StdsEnabled = 0;

            addedZero = false;
            indexZero = -1;

            this.PrepForCurveFits();
        }
        #endregion
        #region "private internal methods"
        /// <summary>
        /// Flattens the enabled readings into concTmp and htsTmp in load order, skipping disabled
        /// ones. It recounts NumLevels and StdsEnabled as the standards with at least one enabled
        /// reading. Example: standard 0 with replicates enabled, disabled, enabled and standard 1
        /// with all three disabled give Hts = 2, NumLevels = 1, StdsEnabled = 1.
        /// </summary>
        private void PrepForCurveFits()
        {
            int pos = 0;

            // on out, concTemp = all the calibration concentrations. htsTemp = all the calibration heights
            // on out, nHts = TOTAL number of height-conc pairs, numLevels = number of levels 

            for (int i = 0; i < MAX_NUM_TMP; i++)
            {
                // Zeroing the whole buffer makes the entries past Hts read 0 rather than leftovers
                // from an earlier load.
                concTmp[i] = 0.0;
                htsTmp[i] = 0.0;
            }

            // Sort order: From concentration 0.0 to M0 ...then repetition
            NumLevels = 0;
            int lastStd = -1;
            this.StdsEnabled = 0;

            for (int i = 0; i < StdsLoaded; i++)
            {
                int nReadings = ReplsLoaded[i];

                for (int j = 0; j < nReadings; j++)
                {
                    CalibPoint calPt = AllCalibPoints[i,j];

                    if (calPt.Enabled == true)
                    {
                        concTmp[pos] = calPt.Conc;
                        htsTmp[pos] = calPt.Height;
                        pos++;

                        // lastStd makes each standard count once, however many of its replicates
                        // are enabled. It changes only on the first enabled reading of a new row.
                        if (i != lastStd)
                        {
                            lastStd = i;
                            NumLevels++;
                            StdsEnabled++;
                        }
                    }
                }
            }

            this.Hts = pos; //! nHts = total number counted

        }

        /// <summary>
        /// When exactly one standard has enabled readings and its concentration is non-zero,
        /// appends a synthetic standard at concentration 0 with a single height of 0. This gives
        /// the linear fits the second standard they require. A zero standard recorded by an earlier
        /// call is first disabled and the counters decremented, so repeated calls do not stack
        /// extra rows.
        /// </summary>
        private void CheckIfZeroStdNeeded()
        {
            int cntRdgs;              //count of readings, >2?0 indicates a valid standard
            int numStds;            //count stds, need to add 0 if only 1
            int lastStd;              //used to count stds
            int nReadings;

            double conc = 0.0;      // curve conc

            cntRdgs = 0;
            lastStd = -1;
            numStds = 0;

            if (addedZero == true)
            {
                addedZero = false;
                AllCalibPoints[indexZero, 0].Conc = 0.0;
                AllCalibPoints[indexZero, 0].Height = 0.0;
                AllCalibPoints[indexZero, 0].Enabled = false;
                this.StdsLoaded--;
                this.StdsEnabled--;
            }

            for (int i = 0; i < StdsLoaded; i++)
            {
                nReadings = this.ReplsLoaded[i];

                for (int j = 0; j < nReadings; j++)
                {
                    CalibPoint calPt = AllCalibPoints[i,j];

                    if (calPt.Enabled == true)
                    {
                        cntRdgs++;
                        // conc keeps the concentration of the last enabled reading. This is the
                        // single standard's concentration whenever numStds ends at 1.
                        conc = calPt.Conc;
                        if (i != lastStd)
                        {
                            lastStd = i;
                            numStds++;
                        }
                    }
                }
            }


            if ((numStds == 1) && ((Math.Abs(conc) > MathSup.EPSILON) && (addedZero == false)))
            {
                double[] zeroX = new double[1];
                // zeroX is a fresh array, so its one height is 0.0. AddCalibPts puts it in row
                // StdsLoaded and then advances StdsLoaded, so the new row is StdsLoaded - 1.
                this.AddCalibPts(0.0, 1, zeroX);
                indexZero = StdsLoaded - 1;   // array coordinate
                addedZero = true;
            }
        }

        private void GetCalibName(ref string str)
        {
            str = new string(calName);
        }

        /// <summary>
        /// Replaces the buffer with one exactly as long as str, so GetCalibName afterwards returns
        /// str unchanged.
        /// </summary>
        private void SetCalibName(ref string str)
        {
            // This isn't the presentation form, nonetheless, this function could be eliminated
            calName = str.ToCharArray();
        }
        #endregion

        #region "Calibration curve calculations"
        /// <summary>
        /// Runs the fits in a fixed order after a single PrepForCurveFits. Only
        /// WeightedLinearCurveFit also reads AllCalibPoints directly, through its prep step.
        /// UpdateStats is not called here, so CurvesValid and activeFitOrder are left as they were.
        /// </summary>
        public void DoAllCurveFits()
        {
            // Check if log is enable here and allocate file descriptor
            InitializeLog();

            string fName = "DoAllCurveFits";

            if (EnableLogging == true)
            {
                LogMsg("about to call PrepForCurveFits", fName);
            }

            this.PrepForCurveFits();

            if (EnableLogging == true)
            {
                LogMsg("about to do Linear", fName);
            }

            this.LinearCurveFit();

            if (EnableLogging == true)
            {
                LogMsg("about to do WtLinear", fName);
            }

            this.WeightedLinearCurveFit();

            // LogMsg checks EnableLogging itself, so this unguarded call adds nothing when logging
            // is off. The outer checks elsewhere only skip building the message.
            LogMsg("about to do 2ndOrder", fName);
            this.StandardCurveFit(2);

            if (EnableLogging == true)
            {
                LogMsg("about to do 3rdOrder", fName);
            }
            this.StandardCurveFit(3);

            if (EnableLogging == true)
            {
                LogMsg("done with DoAllCurveFits", fName);
            }

            // Commit the log into a log file
            CommitLog();
        }

        /// <summary>
        /// Ordinary least squares over every enabled reading, with concentration as x and height as
        /// y: slope = Σ(x-mx)(y-my) / Σ(x-mx)², intercept = my - slope·mx. Example: pairs (1,3),
        /// (2,5), (3,7) give mx 2, my 5, sums 4 and 2, so slope 2 and intercept 1, and the equation
        /// is "Y = 2 X + 1". The string lists only feed the log table.
        /// </summary>
        bool LinearCurveFit()
        {
            // The record is reset first, so any early return leaves it marked invalid with zero
            // coefficients and R2.
            infoLinear.CoeffsValid = false;
            infoLinear.EquationStr = ("** unavailable **");
            infoLinear.R2 = 0.0;

            List<string> vectorX = new List<string>();
            List<string> vectorY = new List<string>();
            List<string> vectorDeltaX = new List<string>();
            List<string> vectorDeltaY = new List<string>();
            List<string> vectorDeltaXbydeltaY = new List<string>();
            List<string> vectorDeltaXbydeltaX = new List<string>();
            
            string meanX = "";
            string meanY = "";
            string sumXY = "";
            string sumYX = "";
            string slopeStr = "";
            string interceptStr = "";
            string rfStr = "";
            string offSet = "";

            for (int i = 0; i < MAX_COEFFS; i++)
            {
                infoLinear.Coeffs[i] = 0.0;
            }

            // Needs at least two loaded standards, a loaded replicate in each of the first two,
            // and more than one level with enabled readings. NumLevels comes from the last
            // PrepForCurveFits.
            if (StdsLoaded < 2 || ReplsLoaded[0] < 1 || ReplsLoaded[1] < 1 || NumLevels <= 1)
            {
                return false;
            }

            double[] concBuf = null;
            double[] hbuf = null;

            concBuf = new double[Hts];
            hbuf = new double[Hts];

            if (Hts == 0 || concBuf == null || hbuf == null)
            {
                return false;
            }

            for (int i = 0; i < Hts; i++)
            {
                concBuf[i] = concTmp[i];
                hbuf[i] = htsTmp[i];

                // Saving values for later calculation.
                vectorX.Add(concTmp[i].ToString());
                vectorY.Add(htsTmp[i].ToString());

            }

            double[] cmdc = new double[Hts];
            double[] hmdh = new double[Hts];

            if (cmdc == null || hmdh == null)
            {
                return false;
            }

            double meanConc = MathSup.vMean(concBuf, Hts);
            double meanHts = MathSup.vMean(hbuf, Hts);

            meanX = meanConc.ToString();
            meanY = meanHts.ToString();

            for (int i = 0; i < Hts; i++)
            {
                double c2mdc = concBuf[i] - meanConc;
                double h2mdh = hbuf[i] - meanHts;

                // cmdc collects (x-mx)(y-my) and hmdh collects (x-mx)². Their sums, ca and ha, are
                // the slope's numerator and denominator.
                cmdc[i] = c2mdc * h2mdh;
                hmdh[i] = c2mdc * c2mdc;

                // Saving values for later calculation.
                vectorDeltaX.Add(c2mdc.ToString());
                vectorDeltaY.Add(h2mdh.ToString());
                vectorDeltaXbydeltaY.Add(cmdc[i].ToString());
                vectorDeltaXbydeltaX.Add(hmdh[i].ToString());

            }

            double ca = MathSup.vSum(cmdc, Hts);
            double ha = MathSup.vSum(hmdh, Hts);

            sumXY = ca.ToString();
            sumYX = ha.ToString();

            double slp = 0.0;
            double inter = 0.0;

            // If all enabled readings share one concentration, ha is within EPSILON of zero. Slope
            // and intercept then stay 0 and CoeffsValid stays false, but the equation string and
            // R2 are still filled in.
            if (Math.Abs(ha) > MathSup.EPSILON)
            {
                slp = ca / ha;
                inter = meanHts - (slp * meanConc);
                infoLinear.CoeffsValid = true;
            }

            slopeStr = slp.ToString();
            interceptStr = inter.ToString();

            string str = "";

            Build1stOrderString(ref str, ref slp, ref inter);

            infoLinear.EquationStr = str;

            // here we reduce by a degree...
            for (int i = 2; i < MAX_COEFFS; i++)
            {
                infoLinear.Coeffs[i] = 0.0;
            }

            infoLinear.Coeffs[0] = inter;
            infoLinear.Coeffs[1] = slp;

            // R2 is computed from the forward coefficients, before the temporary inversion below.
            infoLinear.R2 = EvaluatePolyLinear(infoLinear.Coeffs, concBuf, hbuf, Hts);

            // here we invert so that RF and ConcAtZero are available, too
            infoLinear.Coeffs[0] = (-inter / slp);
            // The inverse form x = (1/slope)·y - intercept/slope gives the response factor and the
            // concentration at zero height. These values go only into rfStr and offSet for the
            // log. Example: Y = 2X + 1 gives RF 0.5 and offset -0.5.
            infoLinear.Coeffs[1] = (1.0 / slp);

            rfStr = infoLinear.Coeffs[1].ToString();
            offSet = infoLinear.Coeffs[0].ToString();

            // The forward coefficients must be restored, because CalcConc and CalcConc2 compute
            // (ht - Coeffs[0]) / Coeffs[1].
            infoLinear.Coeffs[1] = slp;
            infoLinear.Coeffs[0] = inter;

            // The log table is comma-separated with one row per reading, followed by the sums,
            // slope, intercept, RF, offset and equation.
            if (EnableLogging == true)
            {
                // Building log file containing linear regression calculation.
                string regLog = "\r\nLinear Regression Computation=>\r\n"
                                        + "___________,_____________,________________,________________,_______________,________________,_________________,_______________\r\n"
                                        + "Conc (X),Height (Y),mX,mY,X-mX,Y-mY,(X-mX)*(Y-mY),(X-mX)*(Y-mX)\r\n"
                                        + "___________,_____________,________________,________________,_______________,________________,_________________,_______________\r\n";

                for (int i = 0; i < vectorX.Count; i++)
                {
                    regLog += vectorX[i].ToString() + "," +
                              vectorY[i].ToString() + "," +
                              meanX + "," +
                              meanY + "," +
                              vectorDeltaX[i].ToString() + "," +
                              vectorDeltaY[i].ToString() + "," +
                              vectorDeltaXbydeltaY[i].ToString() + "," +
                              vectorDeltaXbydeltaX[i].ToString() + "\n";
                }

                regLog += "___________,_____________,________________,________________,_______________,________________,_________________,_______________\n\n";
                regLog += ",SUM[(X-mX)*(Y-mY)],," + sumXY + "\n";
                regLog += "Slope=,--------------------,=,--------------------,=," + slopeStr + "\n";
                regLog += ",SUM[(X-mX)*(Y-mY)],," + sumYX + "\n\n";
                regLog += "Intercept=,mY-(Slope * mX),=," + meanY + " - (" + slopeStr + " * " + meanX + " ),=," + interceptStr + "\n\n\n";
                regLog += "RF=,1/Slope,=," + rfStr + "\n";
                regLog += "Offset=,'-Intercept/Slope',=," + offSet + "\n\n\n";
                regLog += "Eqn String =," + str + "\n\n";
                regLog += "___________,_____________,________________,________________,_____END_______,________________,_________________,_______________\n\n";
                LogMsg(regLog, "Linear Regression");
            }

            return infoLinear.CoeffsValid;
        }


        /// <summary>
        /// Fits a line through one point per good standard (its concentration and mean height).
        /// Each point is weighted by its 1/s² divided by the mean 1/s² over the good standards. The
        /// fit is then scored with EvaluatePolyWtLinear against all individual readings. With n
        /// good standards and w the weight: slope = (Σw·x·y - n·mean(w·x)·mean(w·y)) / (Σw·x² -
        /// n·mean(w·x)²).
        /// </summary>
        bool WeightedLinearCurveFit()
        {
            infoWtLinear.CoeffsValid = false;
            infoWtLinear.EquationStr = ("** unavailable **");
            infoWtLinear.R2 = 0.0;

            for (int i = 0; i < MAX_COEFFS; i++)
            {
                infoWtLinear.Coeffs[i] = 0.0;
            }

            bool bOK = true;

            double[] concBuf = null;
            double[] hbuf = null;

            // The per-standard buffers are sized by StdsLoaded, and PrepForWtLinearCurveFit writes
            // only indices below StdsLoaded.
            double[] conc2 = new double[StdsLoaded];
            string fName = "WeightedLinearCurveFit";

            if (conc2 == null)
            {
                return false;
            }

            if (EnableLogging == true)
            {
                LogMsg("just alloc'ed " + StdsLoaded.ToString() + " doubles for conc2", fName);
            }

            double[] meanHts = new double[StdsLoaded];
            double[] sDevHts = new double[StdsLoaded];

            if (meanHts == null || sDevHts == null)
            {
                bOK = false;
            }
            else if (EnableLogging == true)
            {
                LogMsg("just alloc'ed " + StdsLoaded.ToString() + " doubles for meanHts and sDevHts", fName);
            }

            if (bOK == true)
            {
                if (EnableLogging == true)
                {
                    LogMsg("about to prep for WtLinear", fName);
                }

                // Fills conc2, meanHts and sDevHts per loaded standard and sets the
                // GoodStdsForWtLinear flags that the loop below sums.
                bOK = this.PrepForWtLinearCurveFit(conc2, meanHts, sDevHts);

                if (EnableLogging == true)
                {
                    LogMsg("done with prep for WtLinear", fName);
                }
            }

            // here we want to use an alternative set of concentrations from the standards
            NumGoodStdsForWtLinear = 0;
            for( int i = 0; i < StdsLoaded; i++)
            {
                NumGoodStdsForWtLinear += GoodStdsForWtLinear[i];
            }

            if (EnableLogging == true)
            {
                LogMsg("there are " + NumGoodStdsForWtLinear.ToString() + " good stds for wt linear", fName);
            }

            // Sized to the number of good standards: one slot per point of the weighted fit.
            double[] xArray = new double[NumGoodStdsForWtLinear];
            double[] yArray = new double[NumGoodStdsForWtLinear];
            double[] xyArray = new double[NumGoodStdsForWtLinear];
            double[] x2Array = new double[NumGoodStdsForWtLinear];
            double meanweight;
            double[] rsdsqw = new double[NumGoodStdsForWtLinear];

            if (xArray == null || yArray == null || xyArray == null || x2Array == null)
            {
                bOK = false;
            }
            else if (EnableLogging == true)
            {
                LogMsg("just alloc'ed " + NumGoodStdsForWtLinear.ToString() + " doubles for FOUR arrays", fName);
            }

            if (rsdsqw == null)
            {
                bOK = false;
            }
            else if (EnableLogging == true)
            {
                LogMsg("just alloc'ed " + NumGoodStdsForWtLinear.ToString() + " doubles for 1/s-sq", fName);
            }

            if (bOK == true)
            {
                int pos = 0;

                // now compute 1/meanRsdSq and scale all those by it:
                for (int i = 0; i < StdsLoaded; i++)
                {
                    if (GoodStdsForWtLinear[i] != 0)
                    {
                        if (EnableLogging == true)
                        {
                            LogMsg("std " + i.ToString() + " is good for figuring 1/s-sq", fName);
                        }

                        double variance = sDevHts[i] * sDevHts[i];

                        // A zero spread is replaced by 1e-8 so that 1/variance stays finite. That
                        // standard then carries a weight near 1e8 before scaling.
                        if (variance == 0)
                        {
                            if (EnableLogging == true)
                            {
                                LogMsg("sDevHts[ %d ] is ZERO", fName);
                            }

                            variance = 0.00000001;
                        }

                        // rsdsqw is filled in good-standard order, so slot k refers to the k-th
                        // standard whose flag is set. The scaling loop below and
                        // EvaluatePolyWtLinear walk the flags in the same order.
                        rsdsqw[pos++] = (1 / variance);
                    }
                }

                // now compute the mean of those.
                meanweight = MathSup.vMean(rsdsqw, NumGoodStdsForWtLinear);

                if (EnableLogging == true)
                {
                    LogMsg("mean 1/s-sq is done", fName);
                }

                pos = 0; //! reset
                for (int i = 0; i < StdsLoaded; i++)
                {
                    if (GoodStdsForWtLinear[i] != 0)
                    {
                        if (EnableLogging == true)
                        {
                            LogMsg("begin computing values for std " + i.ToString(), fName);
                        }

                        // Example: two good standards with sd 1 and 2 have 1/s² of 1 and 0.25,
                        // mean 0.625, so their scalars are 1.6 and 0.4. The scalars always average
                        // 1.
                        double scalar = (rsdsqw[pos]) / meanweight;
                        xArray[pos] = scalar * conc2[i];
                        yArray[pos] = scalar * meanHts[i];
                        xyArray[pos] = scalar * conc2[i] * meanHts[i];
                        x2Array[pos] = scalar * conc2[i] * conc2[i];
                        pos++;
                    }
                }

                if (EnableLogging == true)
                {
                    LogMsg("about to compute meanWgtX and Y", fName);
                }

                double meanWgtX = MathSup.vMean(xArray, NumGoodStdsForWtLinear);
                double meanWgtY = MathSup.vMean(yArray, NumGoodStdsForWtLinear);

                if (EnableLogging == true)
                {
                    LogMsg("about to compute f1 and top", fName);
                }

                // Uses the count of good standards, which matches the count of weighted terms.
                double f1 = (NumGoodStdsForWtLinear) * meanWgtX * meanWgtY;
                double top = MathSup.vSum(xyArray, NumGoodStdsForWtLinear) - f1;

                if (EnableLogging == true)
                {
                    LogMsg("about to compute f2 and bottom", fName);
                }

                double f2 = (NumGoodStdsForWtLinear) * meanWgtX * meanWgtX;
                double bottom = (MathSup.vSum(x2Array, NumGoodStdsForWtLinear)) - f2;

                double slope = 0.0;
                double intercept = 0.0;

                // When bottom is exactly 0, slope and intercept stay 0 and CoeffsValid stays
                // false. The equation string and R2 below are still produced.
                if (Math.Abs(bottom) != 0)
                {
                    if (EnableLogging == true)
                    {
                        LogMsg("about to compute slope and intercept", fName);
                    }

                    slope = top / bottom;
                    intercept = meanWgtY - (slope * meanWgtX);
                    infoWtLinear.CoeffsValid = true;
                }

                if (EnableLogging == true)
                {
                    LogMsg("about to build string", fName);
                }

                string str = "";
                Build1stOrderString(ref str, ref slope, ref intercept);

                infoWtLinear.EquationStr = str;

                for (int i = 2; i < MAX_COEFFS; i++)
                {
                    infoWtLinear.Coeffs[i] = 0.0;
                }

                infoWtLinear.Coeffs[0] = intercept;
                infoWtLinear.Coeffs[1] = slope;

                if (EnableLogging == true)
                {
                    LogMsg("about to fill conc and hts, nHts = " + Hts.ToString(), fName);
                }

                // The R2 check uses every enabled reading, not the per-standard means. Hts,
                // concTmp and htsTmp from the last PrepForCurveFits must therefore describe the
                // same readings as the flags.
                concBuf = new double[Hts];
                hbuf = new double[Hts];

                if (Hts == 0 || concBuf == null || hbuf == null)
                {
                    return false;
                }

                for (int i = 0; i < Hts; i++)
                {
                    concBuf[i] = concTmp[i];
                    hbuf[i] = htsTmp[i];
                }

                if (EnableLogging == true)
                {
                    LogMsg("about to compute R2, nHts = " + Hts.ToString(), fName);
                }

                infoWtLinear.R2 = EvaluatePolyWtLinear(infoWtLinear.Coeffs, concBuf, hbuf, Hts, rsdsqw, meanweight);

                if (EnableLogging == true)
                {
                    LogMsg("done with R2", fName);
                }

                // here we invert so that RF and ConcAtZero are available, too
                infoWtLinear.Coeffs[0] = (-intercept / slope);
                // As in LinearCurveFit, the inverse coefficients are formed only into tempStr1 and
                // tempStr2, and the forward intercept and slope are put back.
                infoWtLinear.Coeffs[1] = (1 / slope);

                string tempStr1 = infoWtLinear.Coeffs[1].ToString();
                string tempStr2 = infoWtLinear.Coeffs[0].ToString();

                infoWtLinear.Coeffs[0] = intercept;
                infoWtLinear.Coeffs[1] = slope;
            }

            if (EnableLogging == true)
            {
                LogMsg("deleting arrays", fName);
                LogMsg("done deleting arrays", fName);
            }

            return infoWtLinear.CoeffsValid;
        }

        /// <summary>
        /// With bSetActiveFit, picks the highest valid fit in the order third, second, weighted
        /// linear, linear. Without it, only CurvesValid is refreshed. When no fit is valid,
        /// activeFitOrder is forced to None either way.
        /// </summary>
        private void UpdateStats(bool bSetActiveFit)
        {
            CurvesValid = (infoLinear.CoeffsValid || infoWtLinear.CoeffsValid ||
                info2ndOrder.CoeffsValid || info3rdOrder.CoeffsValid);

            if (!CurvesValid)
            {
                activeFitOrder = FitMethod.None;
                return;
            }

            if (bSetActiveFit == true)
            {
                if (info3rdOrder.CoeffsValid)
                {
                    activeFitOrder = FitMethod.ThirdOrder;
                }
                else if (info2ndOrder.CoeffsValid)
                {
                    activeFitOrder = FitMethod.SecondOrder;
                }
                else if (infoWtLinear.CoeffsValid)
                {
                    activeFitOrder = FitMethod.WeightedLinear; // for compatibility w/ oldversions
                }
                else if (infoLinear.CoeffsValid)
                {
                    activeFitOrder = FitMethod.FirstOrder;
                }
            }
        }

        /// <summary>
        /// In the calling convention allMeans[] must be Standards.. Conversion from std to tr2 and tr3 then allocated
        /// </summary>
        /// <param name="allMeans"></param>
        private void GetAllMeans(double[] allMeans)
        {
            // allMeans must hold at least StdsLoaded entries. After PrepForCurveFits refills the
            // flattened buffers, each standard's enabled heights are copied to the front of htsTmp
            // for averaging. On return, htsTmp may no longer pair with concTmp, so
            // PrepForCurveFits has to run again before a fit reads them.
            int numEnabledReps = 0;

            // call PrepForCurveFits to populate our local buffers with the conc/ht pairs
            PrepForCurveFits();

            for (int i = 0; i < StdsLoaded; i++)
            {
                numEnabledReps = 0;
                for (int j = 0; j < ReplsLoaded[i]; j++)
                {
                    if (this.AllCalibPoints[i,j].Enabled)
                    {
                        htsTmp[numEnabledReps] = this.AllCalibPoints[i,j].Height;
                        numEnabledReps++;
                    }
                }

                // A standard with no enabled replicate gets a mean of 0.
                if (numEnabledReps > 0)
                {
                    allMeans[i] = MathSup.vMean(htsTmp, numEnabledReps);
                }
                else
                {
                    allMeans[i]= 0.0;
                }
            }
        }

        /// <summary>
        /// number of calibration readings
        /// </summary>
        /// <returns></returns>
        private int NumPts()
        {
            return this.Hts;
        }

        /// <summary>
        /// number of standards loaded into the calibration
        /// </summary>
        /// <returns></returns>
        private int NumStds()
        {
            return this.StdsLoaded;
        }
    
        /// <summary>
        /// # of reps per standard
        /// </summary>
        /// <param name="std"></param>
        /// <returns></returns>
        private int NumReps(int std)
        {
            // std is not range-checked; valid indices run from 0 to MAX_STDS - 1.
            return ReplsLoaded[std];
        }

        /// <summary>
        /// number of standards currently enabled -- used for good std checks, too
        /// </summary>
        /// <returns></returns>
        private int NumEnabledStds()
        {
            return StdsEnabled;
        }

        /// <summary>
        /// Hands the caller the stored point of a standard and replicate.
        /// </summary>
        private void GetCalibPoint(out CalibPoint calPt, int whichStd, int whichRepl)
        {
            // on out, calPt->... contains conc, ht, etc.
            // on out, all of the existing values are counted, even if disabled
            calPt = AllCalibPoints[whichStd,whichRepl];
        }

        /// <summary>
        /// The change takes effect only at the next PrepForCurveFits or fit run. The flattened
        /// buffers and the stored fits are not updated here.
        /// </summary>
        private void SetPointEnabled(int whichStd, int whichRepl, bool enabled)
        {
            // sets a calib pt's enabled-state
            AllCalibPoints[whichStd,whichRepl].Enabled = enabled;
        }

        /// <summary>
        /// Inverts a stored fit for the given order number without touching activeFitOrder. Third
        /// order and any number outside 1-4 return 0.
        /// </summary>
        private double CalcConc2(int nOrder, double ht)
        {
            // main server function:
            // order == 1 for linear, 2, for second-order, 3 for third order curve fit, 4 for weighted linear
            double calcConc = 0.0;
            switch (nOrder)
            {
                case 1:
                    if ((InfoLinear.Coeffs[0] == 0.0) && InfoLinear.Coeffs[1] == 0.0)
                    {
                        calcConc = 0.0;
                    }
                    else
                    {
                        // Inverts Y = c0 + c1·X. For Y = 2X + 1, a height of 7 gives (7 - 1)/2 =
                        // 3.
                        calcConc = (ht - InfoLinear.Coeffs[0]) / InfoLinear.Coeffs[1];
                    }
                    break;
                case 2:
                    // Discriminant of c2·X² + c1·X + (c0 - ht) = 0. A negative value means the
                    // parabola never reaches this height, and the result is 0. The result is also
                    // 0 when c1 and c2 are both zero.
                    double sqt = (info2ndOrder.Coeffs[1] * info2ndOrder.Coeffs[1]) - 4 * (info2ndOrder.Coeffs[2] * (info2ndOrder.Coeffs[0] - ht));
                    if ((sqt < 0) || (info2ndOrder.Coeffs[2] == 0.0 && info2ndOrder.Coeffs[1] == 0))
                    {
                        calcConc = 0.0;
                    }
                    else if (info2ndOrder.Coeffs[2] == 0.0 && info2ndOrder.Coeffs[1] != 0.0)
                    {
                        // could be wtLinear
                        calcConc = (ht - info2ndOrder.Coeffs[0]) / info2ndOrder.Coeffs[1];
                    }
                    else
                    {
                        // Only the + root is taken: X = (-c1 + √disc) / (2·c2). Example: c = {0,
                        // 1, 1} (Y = X² + X) and height 6 give disc 1 + 24 = 25, so X = (-1 + 5)/2
                        // = 2.
                        calcConc = (-info2ndOrder.Coeffs[1]);
                        calcConc += Math.Sqrt(sqt);
                        calcConc /= (2.0 * info2ndOrder.Coeffs[2]);
                    }
                    break;
                case 3:
                    calcConc = 0.0;
                    break;
                case 4:
                    if ((infoWtLinear.Coeffs[0] == 0.0) && infoWtLinear.Coeffs[1] == 0.0)
                    {
                        calcConc = 0.0;
                    }
                    else
                    {
                        calcConc = (ht - infoWtLinear.Coeffs[0]) / infoWtLinear.Coeffs[1];
                    }
                    break;
            }
            return calcConc;
        }

        /// <summary>
        /// Selects the fit by the enum instead of a number, but otherwise each branch repeats the
        /// matching case of CalcConc2. None and ThirdOrder return 0.
        /// </summary>
        private double CalcConc(double ht)
        {
            // main server function:
            //! --uses activeFitOrder as set (BIG NOTE!)
            //! BIG NOTE: SET activeFitOrder BEFORE YOU CALL THIS!!!!
            double calcConc = 0.0;
            switch (activeFitOrder)
            {
                case FitMethod.FirstOrder:
                    // Both coefficients being zero marks a fit that produced no values, since
                    // every fit clears Coeffs first. The method returns 0 instead of dividing by
                    // zero.
                    if ((infoLinear.Coeffs[0] == 0.0) && infoLinear.Coeffs[1] == 0.0)
                    {
                        calcConc = 0.0;
                    }
                    else
                    {
                        calcConc = (ht - InfoLinear.Coeffs[0]) / InfoLinear.Coeffs[1];
                    }
                    break;
                case FitMethod.WeightedLinear:
                    if ((infoWtLinear.Coeffs[0] == 0.0) && infoWtLinear.Coeffs[1] == 0.0)
                    {
                        calcConc = 0.0;
                    }
                    else
                    {
                        calcConc = (ht - infoWtLinear.Coeffs[0]) / infoWtLinear.Coeffs[1];
                    }
                    break;
                case FitMethod.SecondOrder:
                    double sqt = (info2ndOrder.Coeffs[1] * info2ndOrder.Coeffs[1]) - 4 * (info2ndOrder.Coeffs[2] * (info2ndOrder.Coeffs[0] - ht));
                    if ((sqt < 0) || (info2ndOrder.Coeffs[2] == 0.0 && info2ndOrder.Coeffs[1] == 0))
                    {
                        calcConc = 0.0;
                    }
                    else if (info2ndOrder.Coeffs[2] == 0.0 && info2ndOrder.Coeffs[1] != 0.0)
                    {
                        // could be wtLinear
                        calcConc = (ht - info2ndOrder.Coeffs[0]) / info2ndOrder.Coeffs[1];
                    }
                    else
                    {
                        calcConc = (-info2ndOrder.Coeffs[1]);
                        calcConc += Math.Sqrt(sqt);
                        calcConc /= (2.0 * info2ndOrder.Coeffs[2]);
                    }
                    break;
                case FitMethod.ThirdOrder:
                    calcConc = 0.0;
                    break;
            }
            return calcConc;
        }

        /// <summary>
        /// Maps 1-4 to the same numbering CalcConc2 uses; any other value clears the selection to
        /// None. It does not check validity; OkToSetActiveFit does that.
        /// </summary>
        private  void SetActiveFitOrder(int newOrder)
        {
            switch (newOrder)
            {
                default:
                    activeFitOrder = FitMethod.None;
                    break;
                case 1:
                    activeFitOrder = FitMethod.FirstOrder;
                    break;
                case 2:
                    activeFitOrder = FitMethod.SecondOrder;
                    break;
                case 3:
                    activeFitOrder = FitMethod.ThirdOrder;
                    break;
                case 4:
                    activeFitOrder = FitMethod.WeightedLinear;
                    break;
            }
        }

        /// <summary>
        /// Reverse of SetActiveFitOrder. None maps to 0.
        /// </summary>
        private int GetActiveFitOrder()
        {
            int rval = 0;

            switch (activeFitOrder)
            {
                case FitMethod.FirstOrder:
                    rval = 1;
                    break;
                case FitMethod.SecondOrder:
                    rval = 2;
                    break;
                case FitMethod.ThirdOrder:
                    rval = 3;
                    break;
                case FitMethod.WeightedLinear:
                    rval = 4;
                    break;
            }

            return rval;
        }

        /// <summary>
        /// Returns false for every order while CurvesValid is false, which lasts until UpdateStats
        /// runs with a valid fit. Otherwise it reports the requested fit's CoeffsValid, and false
        /// for numbers outside 1-4.
        /// </summary>
        private bool OkToSetActiveFit(int n)
        {
            if (CurvesValid == false)
            {
                return false;
            }

            bool rval = false;

            switch (n)
            {
                default:
                    break;
                case 1:
                    rval = infoLinear.CoeffsValid;
                    break;
                case 2:
                    rval = info2ndOrder.CoeffsValid;
                    break;
                case 3:
                    rval = info3rdOrder.CoeffsValid;
                    break;
                case 4:
                    rval = infoWtLinear.CoeffsValid;
                    break;
            }
            return rval;
        }
#endregion

        #region "Polynomial curve fit"
        /// <summary>
        /// Least-squares polynomial of the given order through every enabled reading. The steps
        /// are: copy the pairs, set unit weights, build the normal equations, eliminate, then
        /// derive the coefficients, R2 and coefficient errors. The result is copied into
        /// info2ndOrder or info3rdOrder; for any other order it is stored nowhere. The return value
        /// says only whether the fit section ran, separately from the CoeffsValid set by
        /// InvertMatrix.
        /// </summary>
        private bool StandardCurveFit(int fitOrder)
        {
            currentCalInfo.CoeffsValid = false;
            currentCalInfo.EquationStr = "** unavailable **";
            currentCalInfo.R2 = 0.0;

            for (int i = 0; i < MAX_COEFFS; i++)
            {
                currentCalInfo.Coeffs[i] = 0.0;
            }

            Poly = fitOrder;
            // Hts is at most N_PTS, which is the size of m_xValues and m_yValues.
            Numofpts = Hts;

            bool bFitted = false;

            // we need more points and more levels than the order of the polynomial
            if (Numofpts > Poly && NumLevels > fitOrder)
            {
                // Example: a cubic needs at least 4 readings from at least 4 standards with
                // enabled readings. Three standards with many replicates each still leave
                // info3rdOrder invalid.
                for (int i = 0; i < Numofpts; i++)
                {
                    m_xValues[i] = concTmp[i];
                    m_yValues[i] = htsTmp[i];
                }

                ComputeWeights();
                FillSMatrix(Numofpts);
                InvertMatrix(Poly + 1);
                ComputeErrorEstimates(Numofpts);

                string str = currentCalInfo.EquationStr;
                Build2ndOr3rdOrderString((FitMethod)fitOrder, ref str, m_polyCoeffs);
                currentCalInfo.EquationStr = str;

                // Only Poly + 1 slots are copied. The rest keep the zero set at the top, so a
                // quadratic has Coeffs[3] = 0.
                for (int i = 0; i < Poly + 1; i++)
                {
                    currentCalInfo.Coeffs[i] = m_polyCoeffs[i];
                }

                currentCalInfo.R2 = RR;
                bFitted = true;
            }

            // keep the result for the requested order
            CalibInfo target = null;

            if (fitOrder == 2)
            {
                target = info2ndOrder;
            }
            else if (fitOrder == 3)
            {
                target = info3rdOrder;
            }

            if (target != null)
            {
                target.CoeffsValid = currentCalInfo.CoeffsValid;
                target.EquationStr = currentCalInfo.EquationStr;
                target.R2 = currentCalInfo.R2;

                for (int i = 0; i < MAX_COEFFS; i++)
                {
                    target.Coeffs[i] = currentCalInfo.Coeffs[i];
                }
            }

            return bFitted;
        }

        /// <summary>
        /// With unit weights, the sums in FillSMatrix are plain power sums, and sumXPowers[0]
        /// equals the number of readings.
        /// </summary>
        private void ComputeWeights()
        {
            // all points are weighted equally
            for (int i = 0; i < Numofpts; i++)
            {
                m_weights[i] = 1.0;
            }
        }

        /// <summary>
        /// Builds the normal equations for Y = Σ a_k X^k. Entry (row, col) is Σ w·x^(row+col), so
        /// power sums up to 2·Poly are needed. Example: a quadratic over x = 0, 1, 2 has sums 3, 3,
        /// 5, 9, 17, and row 0 reads 3, 3, 5.
        /// </summary>
        private void FillSMatrix(int n)
        {
            // sums of the weighted powers of x, and of y times the powers of x
            double[] sumXPowers = new double[2 * N_UNKNOWNS + 1];
            double[] sumYXPowers = new double[N_UNKNOWNS];

            for (int i = 0; i < n; i++)
            {
                sumXPowers[0] += m_weights[i];
                sumYXPowers[0] += m_weights[i] * m_yValues[i];

                for (int k = 1; k < 2 * Poly + 1; k++)
                {
                    sumXPowers[k] += m_weights[i] * Math.Pow(m_xValues[i], k);
                }

                for (int k = 1; k < Poly + 1; k++)
                {
                    sumYXPowers[k] += m_weights[i] * m_yValues[i] * Math.Pow(m_xValues[i], k);
                }
            }

            // Clears the rows and columns used for this order, because the matrix is reused across
            // calls and InvertMatrix changes it in place.
            for (int row = 0; row < Poly + 2; row++)
            {
                for (int col = 0; col < Poly + 1; col++)
                {
                    m_sMatrix[row, col] = 0.0;
                }
            }

            // normal equations, the last row holds the right hand side
            for (int row = 0; row < Poly + 1; row++)
            {
                for (int col = 0; col < Poly + 1; col++)
                {
                    m_sMatrix[row, col] = sumXPowers[row + col];
                }
            }

            for (int col = 0; col < Poly + 1; col++)
            {
                m_sMatrix[Poly + 1, col] = sumYXPowers[col];
            }
        }

        /// <summary>
        /// Gauss-Jordan elimination on columns. For each pivot i, every column is divided by its
        /// row-i entry, then column i is subtracted from every other column with a nonzero row-i
        /// entry; m_tMatrix gets the same operations. The normal matrix is symmetric, so these
        /// column operations solve the same system that row operations would. At the end, the last
        /// row of m_sMatrix holds the coefficients and m_tMatrix holds the inverse.
        /// </summary>
        private void InvertMatrix(int unknowns)
        {
            const int maxTries = 20;

            // start with the identity matrix
            for (int row = 0; row < unknowns; row++)
            {
                for (int col = 0; col < unknowns; col++)
                {
                    m_tMatrix[row, col] = (row == col) ? 1.0 : 0.0;
                }
            }

            for (int i = 0; i < unknowns; i++)
            {
                // A zero pivot triggers a column swap, applied to both matrices. When no usable
                // column is found, the fit is marked invalid and elimination stops.
                if (m_sMatrix[i, i] == 0.0)
                {
                    // look for a column to swap with
                    int swapCol;
                    int tries = 0;

                    do
                    {
                        swapCol = i + 1;
                        tries++;
                    }
                    while (tries < maxTries && m_sMatrix[i, swapCol] == 0.0 && swapCol < unknowns);

                    if (swapCol > unknowns - 1 || tries >= maxTries)
                    {
                        currentCalInfo.CoeffsValid = false;
                        return;
                    }

                    for (int k = 0; k < unknowns + 1; k++)
                    {
                        double temp = m_sMatrix[k, i];
                        m_sMatrix[k, i] = m_sMatrix[k, swapCol];
                        m_sMatrix[k, swapCol] = temp;
                    }

                    for (int k = 0; k < unknowns; k++)
                    {
                        double temp = m_tMatrix[k, i];
                        m_tMatrix[k, i] = m_tMatrix[k, swapCol];
                        m_tMatrix[k, swapCol] = temp;
                    }
                }

                // scale every column by its entry in row i
                for (int col = 0; col < unknowns; col++)
                {
                    // After this scaling, row i holds 1 in every column whose entry was nonzero.
                    // That lets the next loop clear row i with a plain subtraction instead of a
                    // scaled one.
                    double divisor = m_sMatrix[i, col];

                    if (divisor != 0.0)
                    {
                        for (int k = 0; k < unknowns + 1; k++)
                        {
                            m_sMatrix[k, col] = m_sMatrix[k, col] / divisor;
                        }

                        for (int k = 0; k < unknowns; k++)
                        {
                            m_tMatrix[k, col] = m_tMatrix[k, col] / divisor;
                        }
                    }
                }

                // eliminate row i from the other columns
                for (int col = 0; col < unknowns; col++)
                {
                    if (col != i && m_sMatrix[i, col] != 0.0)
                    {
                        for (int k = 0; k < unknowns + 1; k++)
                        {
                            m_sMatrix[k, col] = m_sMatrix[k, col] - m_sMatrix[k, i];
                        }

                        for (int k = 0; k < unknowns; k++)
                        {
                            m_tMatrix[k, col] = m_tMatrix[k, col] - m_tMatrix[k, i];
                        }
                    }
                }
            }

            // normalize the diagonal
            for (int col = 0; col < unknowns; col++)
            {
                // Elimination leaves a factor on each diagonal entry. Dividing each column by it
                // turns the top block into the identity, so the last row becomes the coefficients.
                double divisor = m_sMatrix[col, col];

                for (int k = 0; k < unknowns + 1; k++)
                {
                    m_sMatrix[k, col] = m_sMatrix[k, col] / divisor;
                }

                for (int k = 0; k < unknowns; k++)
                {
                    m_tMatrix[k, col] = m_tMatrix[k, col] / divisor;
                }
            }

            // Reached only when every pivot was found. This is the CoeffsValid that
            // StandardCurveFit copies into the stored fit.
            currentCalInfo.CoeffsValid = true;
        }

        /// <summary>
        /// Reads the coefficients from the last row of the reduced matrix, then computes R2 = 1 -
        /// SSres/SStot, where SStot uses the mean of the fitted values. For a least-squares fit
        /// with a constant term, that mean equals the mean of the heights.
        /// </summary>
        private void ComputeErrorEstimates(int n)
        {
            double meanFit = 0.0;

            for (int i = 0; i < Poly + 1; i++)
            {
                m_polyCoeffs[i] = m_sMatrix[Poly + 1, i];
            }

            for (int i = 0; i < n; i++)
            {
                double fit = m_polyCoeffs[0];

                for (int k = 1; k < Poly + 1; k++)
                {
                    fit += m_polyCoeffs[k] * Math.Pow(m_xValues[i], k);
                }

                meanFit += fit / n;
            }

            double ssResidual = 0.0;
            double ssTotal = 0.0;
            double variance = 0.0;

            for (int i = 0; i < n; i++)
            {
                double fit = m_polyCoeffs[0];

                for (int k = 1; k < Poly + 1; k++)
                {
                    fit += m_polyCoeffs[k] * Math.Pow(m_xValues[i], k);
                }

                ssResidual += (fit - m_yValues[i]) * (fit - m_yValues[i]);
                ssTotal += (m_yValues[i] - meanFit) * (m_yValues[i] - meanFit);
                variance += Math.Pow(m_yValues[i] - fit, 2.0);
            }

            RR = 1.0 - ssResidual / ssTotal;

            // Residual variance uses n - Poly - 1 degrees of freedom; for example, 10 readings and
            // a quadratic divide by 7. Each coefficient's error is then the square root of this
            // variance times the square root of the matching inverse-matrix diagonal.
            variance /= n - Poly - 1;
            double stdError = Math.Sqrt(variance);

            for (int i = 0; i < Poly + 1; i++)
            {
                m_coeffErrors[i] = stdError * Math.Sqrt(m_tMatrix[i, i]);
            }
        }
        #endregion

        #region Logging methods
        /// <summary>
        /// Empties the shared log text at the start of each DoAllCurveFits run, so messages from an
        /// earlier run are not written again.
        /// </summary>
        private static void InitializeLog()
        {
            // Safe current state from last computations
            if (m_logMessage.Length > 0)
                m_logMessage.Remove(0);

            m_logMessage = "";
        }

        /// <summary>
        /// Writes the whole accumulated text with one AddLine call to a TextFile on LogFilePath,
        /// and only when logging is on. The buffer is not cleared here; it stays until the next
        /// InitializeLog.
        /// </summary>
        private static void CommitLog()
        {
            if(EnableLogging == true)
            {
                // Record log here
                TextFile textFile = new TextFile(LogFilePath);
                textFile.AddLine(m_logMessage);
            }
        }

        /// <summary>
        /// Each entry is prefixed with a line break and "caller::", so the committed text begins
        /// with a line break. strC names the calling routine in the output.
        /// </summary>
        private static void LogMsg(string strMessage, string strC)
        {

            if(EnableLogging == true)
            {
                m_logMessage = m_logMessage + "\n" + strC + "::" + strMessage;
            }
        }
        #endregion
    #endregion
    }
    #endregion
}
