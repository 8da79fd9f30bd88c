/*
 * Keeps a per-channel calibration from measured standards, fits calibration curves to it, converts
 * peak area or height back into concentration, and streams detector signal values on background
 * threads. A result passes through AddResult, which stores it as a replicate of a standard for its
 * channel. AddResult then calls compute_regression for height and for area, writes the CSV log,
 * and, depending on the handler's flags, saves the calibration file and raises
 * OnCalibrationChanged. The online and offline handlers differ in which configuration they use and
 * in those flags; only the online one reloads the stored calibration on Initialize.
 * ChannelSignalDataCollector runs a reader thread and a dispatcher thread that share a locked
 * buffer and a generation counter.
 */
using System.Numerics;
using System.Collections.Generic;
using System;

using RSTReader;
using FileDbHandler;
using TALRARIO.Model.Calibration;
using CalibrationCalculator;
using CommonUtils;
using TALRARIO.Model.Results;
using TALRARIO.Model;
using SyviRix;
using System.Linq;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Holds one Model.Calibration.Calibration for one configuration and one CalibrationCalculator
    /// instance, which every regression reuses after resetting it. The constructor calls the
    /// virtual Initialize, so a derived override runs before the derived constructor body.
    /// </summary>
    public class CalibrationHandlerBase
    {
        /// <summary>
        /// Source of the method settings that compute_regression, SaveResultLog and
        /// AddZeroStandardIfRequired read through the ActiveConfig property.
        /// </summary>
        ActiveConfig m_activeConfig;
        /// <summary>
        /// Replaced outright by LoadCalibration when a file loads, so code holding the old
        /// reference keeps the old object.
        /// </summary>
        Model.Calibration.Calibration m_activeCalibration = new Model.Calibration.Calibration();
        /// <summary>
        /// A single fitter reused for every channel and mode; compute_regression clears its points
        /// before adding new ones, so calls must not overlap.
        /// </summary>
        CalibrationCalculator.Calibration calibCalculator = new CalibrationCalculator.Calibration();
        /// <summary>
        /// CSV log under the instrument's Logs folder, written only when the configuration's
        /// PCSettings.EnableDebugLog is true.
        /// </summary>
        TextFile m_calibrationLogFile;

        /// <summary>
        /// When true, AddResult raises OnCalibrationChanged for the channel it updated.
        /// </summary>
        public bool AutoNotifyCalChange
        {
            get { return m_autoNotifyCalChange; }
            set { m_autoNotifyCalChange = value; }
        }
        private bool m_autoNotifyCalChange = true;

        /// <summary>
        /// When true, AddResult writes the whole calibration to the ActiveCalibration file after
        /// every result.
        /// </summary>
        public bool AutoSaveCalibration
        {
            get { return m_autoSaveCalibration; }
            set { m_autoSaveCalibration = value; }
        }
        private bool m_autoSaveCalibration = true;

        /// <summary>
        /// Raised with the sender, the channel index and that channel's CalibAna, which may be null
        /// on the single-channel path.
        /// </summary>
        public event _OnCalibrationChanged OnCalibrationChanged;

        public Model.Calibration.Calibration ActiveCalibration
        {
            get { return m_activeCalibration; }
            set { m_activeCalibration = value; }
        }

        /// <summary>
        /// Exposes the configuration data, not the ActiveConfig wrapper held in the field.
        /// </summary>
        public ACA3700Config ActiveConfig
        {
            get { return m_activeConfig.ConfigData; }
        }

        /// <summary>
        /// Builds the log path as the instrument database path plus \Logs\ plus logFileName, then
        /// runs Initialize.
        /// </summary>
        protected CalibrationHandlerBase(string logFileName, ActiveConfig activeMethod, bool autoSaveCalib, bool autoNotifyCalChange)
        {
            m_activeConfig = activeMethod;
            m_autoSaveCalibration = autoSaveCalib;
            m_autoNotifyCalChange = autoNotifyCalChange;
            var debugLogPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Logs\\" + logFileName;
            m_calibrationLogFile = new TextFile(debugLogPath);
            // Virtual call: for a derived handler this runs its override, which may load files and
            // add zero standards, before the derived constructor body runs.
            Initialize();
        }

        /// <summary>
        /// The null check matters because ActiveCalibration has a public setter.
        /// </summary>
        public virtual void Initialize()
        {
            if (ActiveCalibration != null)
            {
                ActiveCalibration.ClearCOHeights();
            }
        }

        /// <summary>
        /// Returns the load result of the file itself. On success, the first object in the file's
        /// DataList is cast and assigned through ref, so the caller's variable points to the
        /// deserialized instance.
        /// </summary>
        private bool LoadCalibrationProc(string strFileName, ref Model.Calibration.Calibration mthData)
        {
            BinaryData mthFile = new BinaryData(strFileName);
            string strErrMsg = string.Empty;
            bool loaded = mthFile.Load(ref strErrMsg);
            if (loaded)
            {
                try
                {
                    mthData = (Model.Calibration.Calibration)mthFile.DataList[0];
                }
                catch { }
            }
            if (!loaded)
            {
                DebugLog.Add("ERROR: Failed to load calibration - " + strFileName);
            }
            return loaded;
        }

        /// <summary>
        /// Resets the current calibration first, so a failed load leaves an initialized, empty
        /// calibration in place.
        /// </summary>
        public bool LoadCalibration(string methodName)
        {
            string mthFileName = GetCalibrationFilePath(methodName);
            m_activeCalibration.Initialize();
            // Passing the field by ref means a successful load replaces m_activeCalibration
            // itself.
            return LoadCalibrationProc(mthFileName, ref m_activeCalibration);
        }

        /// <summary>
        /// Writes the given calibration as the single object of a BinaryData file. The name is
        /// fixed, so every save goes to ActiveCalibration.acal.
        /// </summary>
        private bool Save(Model.Calibration.Calibration calData)
        {
            String methodName = "ActiveCalibration";
            string mthFileName = GetCalibrationFilePath(methodName);

            BinaryData mthFile = new BinaryData(mthFileName, new object[] { calData });
            string strErrMsg = string.Empty;
            bool saved = mthFile.Save(ref strErrMsg);
            if (!saved)
            {
                DebugLog.Add("ERROR: Failed to save calibration - " + mthFileName);
            }
            else
            {
                FileDbHandler.DebugLog.Add("Successful saving in calibration - " + mthFileName);
            }
            return saved;
        }

        /// <summary>
        /// Sets the calibration's MethodName and then writes through the private overload, so the
        /// file written is still ActiveCalibration.acal.
        /// </summary>
        public bool Save(string mthName, Model.Calibration.Calibration calData, bool bNewMth)
        {
            calData.MethodName = mthName;
            string filePath = GetCalibrationFilePath(mthName);
            return Save(calData);
        }

        /// <summary>
        /// Refreshes the method names from the current configuration before writing, so the saved
        /// file matches the active method settings.
        /// </summary>
        public bool Save()
        {
            ActiveCalibration.UpdateMethodNames(m_activeConfig.ConfigData);
            return Save(ActiveCalibration);
        }
        public string GetCalibDirectory()
        {
            string strMethodPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Calibrations";
            return strMethodPath;
        }

        /// <summary>
        /// For example, the name ActiveCalibration becomes &lt;instrument database
        /// path&gt;\Calibrations\ActiveCalibration.acal.
        /// </summary>
        public string GetCalibrationFilePath(string methodName)
        {
            return GetCalibDirectory()  + "\\" + methodName + ".acal";
        }

        /// <summary>
        /// Overload that always recomputes the regressions.
        /// </summary>
        public void AddResult(int channelIndex, SampleType splType, string splName, ReplicateResult replResult)
        {
            AddResult(channelIndex, splType, splName, replResult, true);
        }

        /// <summary>
        /// Stores one replicate under its channel and standard. Each channel has one CalibAna, each
        /// sample type one standard, and each RepNo one replicate, so re-adding an existing RepNo
        /// overwrites it rather than duplicating it.
        /// </summary>
        public void AddResult(int channelIndex, SampleType splType, string splName, ReplicateResult replResult, bool computeRegression)
        {
            // Linear search by ChannelIndex. A channel seen for the first time gets a new CalibAna
            // appended below.
            CalibAna calibAna = null;
            for (int i = 0; i < ActiveCalibration.CalibAnas.Count; ++i)
            {
                if (channelIndex == ActiveCalibration.CalibAnas[i].ChannelIndex)
                {
                    calibAna = ActiveCalibration.CalibAnas[i];
                    break;
                }
            }

            if (calibAna == null)
            {
                calibAna = new CalibAna();
                calibAna.ChannelIndex = channelIndex;
                ActiveCalibration.CalibAnas.Add(calibAna);
            }

            // Looks up the standard whose concentration is 0.0. It is removed only when it is the
            // ZERO_STD kind and the incoming result is a different sample type with ConcByHeight
            // of 0, so a measured blank replaces the zero standard added by
            // AddZeroStandardIfRequired.
            var zeroStd = calibAna.GetStandard(0.0);
            if ((replResult.ConcByHeight == 0) && (splType != SampleType.ZERO_STD) && (zeroStd != null) && (zeroStd.SampleType == SampleType.ZERO_STD))
            {
                calibAna.Stds.Remove(zeroStd);
            }

            // Standards are keyed by sample type; name and start time are taken from the first
            // result that creates the standard.
            var std = calibAna.GetStandard(splType);

            if (std == null)
            {
                std = new CalibAnaStandard();
                std.StdName = splName;
                std.SampleType = splType;
                std.AnalysisStartTime = replResult.AnalysisStartTime;
                calibAna.Stds.Add(std);
            }

            // Replicates are matched by RepNo. A new replicate is copied from the input, and an
            // existing one is overwritten with CopyFrom, after which the standard's start time and
            // statistics are refreshed.
            var replicate = std.GetReplicateResult(replResult.RepNo);
            if (replicate == null)
            {
                replicate = new ReplicateResult(replResult);
                std.AddReplicateResult(replicate);
            }
            else
            {
                replicate.CopyFrom(replResult);
                std.AnalysisStartTime = replicate.AnalysisStartTime;
                std.UpdateStatistics(true);
            }
            // Both modes are fitted because concentration can later be requested by height or by
            // area. Passing false lets a caller add several results and fit once at the end.
            if (computeRegression)
            {
                compute_regression(MeasurePeakBy.Height, channelIndex);
                compute_regression(MeasurePeakBy.Area, channelIndex);
                SaveResultLog();
            }
            // Runs after the regression, so the saved file and the notification carry the new
            // statistics.
            if (AutoSaveCalibration) Save();
            if (AutoNotifyCalChange) TriggerOnCalibrationChanged(channelIndex, calibAna);
        }

        /// <summary>
        /// Refits one channel for one measurement mode and writes the results into that mode's
        /// statistics object. Each standard with replicates becomes one calibration point: its
        /// AvgConcByArea is the concentration, and its replicates' areas or heights are the
        /// responses.
        /// </summary>
        private void compute_regression(MeasurePeakBy mode, int channelIndex)
        {
            if (ActiveConfig.PCSettings.EnableDebugLog)
            {
                m_calibrationLogFile.AddLine("Computing regression by " + mode.ToString() + "For Channel " + channelIndex.ToString());
            }
            // The calculator is reset before the null check, so an unknown channel leaves it empty
            // and changes no statistics.
            var calibAna = m_activeCalibration.GetCalibAna(channelIndex);
            calibCalculator.InitialiseCalibArray();
            calibCalculator.RemoveAllCalibPts();
            // Set when any standard averages to a concentration of 0, which keeps the synthetic
            // origin point from being added a second time.
            bool zeroStdExists = false;
            if (calibAna == null)
            {
                if (DebugLog.EnableLogging) DebugLog.Add("Calib Ana not found while computing calibration");
                return;
            }
            int peakCntStandards = calibAna.Stds.Count;
            {
                for (int indStd = 0; indStd < peakCntStandards; indStd++)
                {
                    // Standards without replicates contribute no point at all.
                    int nReps = calibAna.Stds[indStd].ReplicateResults.Count;
                    if (nReps > 0)
                    {
                        double[] xConc = new double[nReps];
                        // The concentration for the point comes from AvgConcByArea in both modes;
                        // only the response values switch between Area and Height.
                        double avgConc = calibAna.Stds[indStd].AvgConcByArea;
                        if (avgConc == 0) zeroStdExists = true;
                        for (int indRep = 0; indRep < nReps; indRep++)
                        {
                            double conc = calibAna.Stds[indStd].ReplicateResults[indRep].ConcByArea;
                            double areaHeight = calibAna.Stds[indStd].ReplicateResults[indRep].Area;
                            if (mode == MeasurePeakBy.Height)
                            {
                                conc = calibAna.Stds[indStd].ReplicateResults[indRep].ConcByHeight;
                                areaHeight = calibAna.Stds[indStd].ReplicateResults[indRep].Height;
                            }
                            // Only the response is stored per replicate; the conc value read
                            // alongside it is not passed to the calculator.
                            xConc[indRep] = areaHeight;
                        }
                        // One call per standard: the concentration, the number of replicates, and
                        // the array of their responses.
                        calibCalculator.AddCalibPts(avgConc, nReps, xConc);
                    }
                }
            }
            // The cast assumes MethodChannels holds ACA3700MethodData at this channel index.
            if (!zeroStdExists 
                && ActiveConfig.MethodChannels[channelIndex].MethodCalibration.IncludeOriginCalibrationPoint)
            {
                // Adds the origin as a point at concentration 0 with three zero responses, the
                // same shape as the three replicates of a zero standard.
                if (ActiveConfig.PCSettings.EnableDebugLog)
                {
                    m_calibrationLogFile.AddLine("A ZERO standard added to calculate regression");
                }
                // If the origin with zero is to be included add the origin calibration point
                calibCalculator.AddCalibPts(0,3, new double[] { 0,0,0 });
            }
            // Computes the linear, weighted linear, second order and third order fits in one pass.
            // Their coefficients are read back below.
            calibCalculator.DoAllCurveFits();
            // Returns without storing anything if the channel has no statistics object for this
            // mode, although the fits have already run.
            var calibStats = calibAna.GetStatistics(mode);
            if (calibStats == null)
            {
                DebugLog.Add("Calib Statistics not found while computing calibration");
                return;
            }
            // The fit is response = Coeffs[0] + Coeffs[1] * conc, so conc = response * RF +
            // Offset, with RF = 1 / Coeffs[1] and Offset = -Coeffs[0] / Coeffs[1]. For example,
            // Coeffs of 2 and 4 give RF 0.25 and Offset -0.5, and a response of 10 gives 2. For
            // any method other than FirstOrder, RF and Offset come from the weighted fit.
            if (ActiveConfig.MethodChannels[channelIndex].MethodCalibration.CurveFittingMethod == CurveFitting.FirstOrder)
            {
                calibStats.RF = 1 / calibCalculator.InfoLinear.Coeffs[1];
                calibStats.Offset = -calibCalculator.InfoLinear.Coeffs[0] / calibCalculator.InfoLinear.Coeffs[1];
            }
            else
            {
                calibStats.RF = 1 / calibCalculator.InfoWtLinear.Coeffs[1];
                calibStats.Offset = -calibCalculator.InfoWtLinear.Coeffs[0] / calibCalculator.InfoWtLinear.Coeffs[1];
            }
            // The statistics arrays store coefficients in ascending power order, followed by R2:
            // linear and weighted use 2+1 slots, second order 3+1, and third order 4+1.
            Array.Copy(calibCalculator.InfoLinear.Coeffs, calibStats.LinearCoeffs, 2);
            Array.Copy(calibCalculator.InfoWtLinear.Coeffs, calibStats.WeightedCoeffs, 2);
            Array.Copy(calibCalculator.Info2ndOrder.Coeffs, calibStats.SecondOrderCoeffs, 3);
            Array.Copy(calibCalculator.Info3rdOrder.Coeffs, calibStats.ThirdOrderCoeffs, 4);
            // Copy R2
            calibStats.LinearCoeffs[2] = calibCalculator.InfoLinear.R2;
            // R2 goes in the slot after the last coefficient, matching the indexes that
            // SaveResultLog reads.
            calibStats.WeightedCoeffs[2] = calibCalculator.InfoWtLinear.R2;
            calibStats.SecondOrderCoeffs[3] = calibCalculator.Info2ndOrder.R2;
            calibStats.ThirdOrderCoeffs[4] = calibCalculator.Info3rdOrder.R2;
            // Multi-line log entry for the channel and mode, written only when the debug log is
            // enabled.
            if (ActiveConfig.PCSettings.EnableDebugLog)
            {
                var log = "Channel Index = " + channelIndex.ToString() + "  " + mode.ToString(); ;
                log += "\nLinear" + "\nRF = " + calibStats.RF.ToString() + ", Offset = " + calibStats.Offset.ToString()
                        + ", R2 = " + calibStats.LinearCoeffs[2].ToString();
                log += "\nWeighted Linear" + "\na  =" + calibStats.WeightedCoeffs[0].ToString()
                        + ",b = " + calibStats.WeightedCoeffs[1].ToString()
                        + ", R2 = " + calibStats.WeightedCoeffs[2].ToString();
                log += "\nSecond Order" + "\na = " + calibStats.SecondOrderCoeffs[0].ToString()
                        + ",b =" + calibStats.SecondOrderCoeffs[1].ToString()
                        + "c =" + calibStats.SecondOrderCoeffs[2].ToString()
                        + ", R2 = " + calibStats.SecondOrderCoeffs[3].ToString();
                log += "\nThird Order" + "\na = " + calibStats.ThirdOrderCoeffs[0].ToString()
                        + ",b =" + calibStats.ThirdOrderCoeffs[1].ToString()
                        + "c =" + calibStats.ThirdOrderCoeffs[2].ToString()
                        + "d =" + calibStats.ThirdOrderCoeffs[3].ToString()
                        + ", R2 = " + calibStats.ThirdOrderCoeffs[4].ToString();
                log += "\nComputing regression" + mode.ToString() + "... End";

                m_calibrationLogFile.AddLine(log);
            }
        }

        /// <summary>
        /// Returns 0 when no CalibAna has this channel index. Otherwise it takes that channel's
        /// statistics for the mode and delegates to the fit method configured for the channel.
        /// </summary>
        public double GetConc(int channelIndex, double areaHeight, MeasurePeakBy mode, double stdConc)
        {
            for (int i = 0; i < ActiveCalibration.CalibAnas.Count; ++i)
            {
                if (ActiveCalibration.CalibAnas[i].ChannelIndex == channelIndex)
                {
                    var calibStatistics = ActiveCalibration.CalibAnas[i].GetStatistics(mode);
                    return GetConc(channelIndex, calibStatistics, areaHeight, stdConc);
                }
            }
            return 0;
        }

        /// <summary>
        /// Inverts the stored fit for one response value. Any exception inside is logged and the
        /// result stays 0. A stdConc of -1 means no expected concentration, which only the third
        /// order solver uses.
        /// </summary>
        public static double GetConc(CalibAnaStatistics calibStatistics, double areaHeight, CurveFitting fitOrder, double stdConc)
        {
            double concByCalibration = 0;

            try
            {
                switch (fitOrder)
                {
                    // Both coefficients at 0 marks a fit that was never computed, and the result
                    // is 0 rather than a division by zero.
                    case CurveFitting.FirstOrder:
                        {
                            if (calibStatistics.LinearCoeffs[0] == 0 && calibStatistics.LinearCoeffs[1] == 0)
                                concByCalibration = 0;
                            else
                                concByCalibration = (areaHeight - calibStatistics.LinearCoeffs[0]) / calibStatistics.LinearCoeffs[1];
                        }
                        break;
                    // Same inversion as the linear case, using the weighted coefficients.
                    case CurveFitting.WeightedLinear:
                        {
                            if (calibStatistics.WeightedCoeffs[0] == 0 && calibStatistics.WeightedCoeffs[1] == 0)
                            {
                                concByCalibration = 0;
                            }
                            else
                            {
                                concByCalibration = (areaHeight - calibStatistics.WeightedCoeffs[0]) / calibStatistics.WeightedCoeffs[1];
                            }
                        }
                        break;
                    case CurveFitting.SecondOrder:
                        // Coefficients are passed highest power first, so the solver solves
                        // SecondOrderCoeffs[2]*x² + [1]*x + [0] = areaHeight.
                        concByCalibration = SolveQuadForm(calibStatistics.SecondOrderCoeffs[2],
                                                            calibStatistics.SecondOrderCoeffs[1],
                                                            calibStatistics.SecondOrderCoeffs[0],
                                                            areaHeight);
                        break;
                    case CurveFitting.ThirdOrder:
                        // Passes the cubic coefficients highest power first, along with stdConc,
                        // which lets the solver pick among several real roots.
                        concByCalibration = SolveCubicForm(calibStatistics.ThirdOrderCoeffs[3],
                                                            calibStatistics.ThirdOrderCoeffs[2],
                                                            calibStatistics.ThirdOrderCoeffs[1],
                                                            calibStatistics.ThirdOrderCoeffs[0],
                                                            areaHeight,
                                                            stdConc);
                        break;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception occurred in CalibrationHandlerBase:: " + ex.Message);
            }
            return concByCalibration;
        }

        /// <summary>
        /// Solves a*x² + b*x + c = areaHeight by moving areaHeight into c. It returns a single
        /// value: the root with +sqrt when there are two, the repeated root when there is one, and
        /// the real part -b/(2a) when the roots are complex.
        /// </summary>
        public static double SolveQuadForm(double a, double b, double c, double areaHeight)
        {
            double x = 0;
            // Example: a=1, b=2, c=1 and areaHeight 9 give c=-8 and a determinant of 4+32=36, so
            // x=(-2+6)/2=2, and 1*4+2*2+1=9 checks out.
            c = c - areaHeight;
            // With both a and b at 0, no x can be solved for and 0 is returned.
            if (a == 0 && b == 0)
            {
                x = 0;
            }
            else if (a == 0 && b != 0)
            {
                x = -1 * (c / b);
            }
            else
            {
                double determinant = (Math.Pow(b, 2)) - (4 * a * c);
                if (determinant > 0)
                {
                    x = -1 * b;
                    x += Math.Sqrt(determinant);
                    x = x / (2 * a);
                }
                else if (determinant == 0)
                {
                    x = b / (2 * a);
                    x = -1 * x;
                }
                else if (determinant < 0)
                {
                    x = -b / (2 * a);
                }
            }
            return x;
        }

        // solves equation of the form ax3 + bx2 + cx + d = areaHeight
        public static double SolveCubicForm(double a, double b, double c, double d, double areaHeight, double stdConc)
        {
            Complex x12 = new Complex(0, 0);
            // Moves the response to the left side so the roots are the concentrations that produce
            // areaHeight.
            d -= areaHeight;

            if (a != 0)
            {
                if (b == 0 && c == 0)
                {
                    x12 = -Complex.Pow(d, 0) / Complex.Pow(a, 0);
                }
                else
                {
                    // Dividing by a makes the cubic monic, which the q, r and discriminant
                    // formulas below require.
                    b /= a;
                    c /= a;
                    d /= a;
                    double disc, q, r, dum1, s, t, term1, r13;

                    q = (3.0 * c - (b * b)) / 9.0;
                    r = -(27.0 * d) + b * (9.0 * c - 2.0 * (b * b));
                    r /= 54.0;
                    // A positive value means one real root; a negative value means three distinct
                    // real roots, solved with the trigonometric form.
                    disc = q * q * q + r * r;    // The discriminant
                    double addAtEnd = b / 3.0;

                    // s and t are real cube roots of r ± sqrt(disc); the sign is handled by hand
                    // because Math.Pow returns NaN for a negative base with a fractional exponent.
                    if (disc > 0) // One real root and two complex roots
                    {
                        s = r + Math.Sqrt(disc);
                        s = (s < 0) ? -Math.Pow(-s, (1.0 / 3.0)) : Math.Pow(s, (1.0 / 3.0));   // Cube root
                        t = r - Math.Sqrt(disc);
                        t = (t < 0) ? -Math.Pow(-t, (1.0 / 3.0)) : Math.Pow(t, (1.0 / 3.0));   // Cube root
                        double root1 = -addAtEnd + s + t;
                        // root2 is the real part -(b/3) - (s+t)/2 of the complex pair, offered as
                        // a candidate next to the real root.
                        addAtEnd += (s + t) / 2.0;
                        double root2 = -addAtEnd;
                        // When an expected concentration is given, the candidate closest to it
                        // wins. -1 is the sentinel for none, in which case the real root is
                        // returned.
                        if (stdConc != -1)
                        {
                            return (new double[] { root1, root2 }).OrderBy(x => Math.Abs(x - stdConc)).First();
                        }
                        else
                        {
                            return root1;
                        }
                    }
                    else if (disc == 0) // All roots real, at least two are equal.
                    {
                        return 0;
                    }
                    else
                    {
                        // Trigonometric method: with q negated, the roots are -b/3 +
                        // 2*sqrt(q)*cos((θ + 2kπ)/3), where θ = acos(r / sqrt(q³)). For
                        // x³-6x²+11x-6 = 0, q=1/3, r=0 and θ=π/2, giving root1=3, root2=1 and
                        // root3=2.
                        q = -q;
                        dum1 = q * q * q;
                        dum1 = Math.Acos(r / Math.Sqrt(dum1));
                        term1 = 2.0 * Math.Sqrt(q);
                        double root1 = -addAtEnd + term1 * Math.Cos(dum1 / 3.0);
                        double root2 = -addAtEnd + term1 * Math.Cos((dum1 + 2.0 * Math.PI) / 3.0);
                        double root3 = -addAtEnd + term1 * Math.Cos((dum1 + 4.0 * Math.PI) / 3.0);
                        // With stdConc 1.1, the example above returns 1. Without an expected
                        // concentration it returns root3, which is 2 in that example.
                        if (stdConc != -1)
                        {
                            return (new double[] { root1, root2, root3 }).OrderBy(x => Math.Abs(x - stdConc)).First();
                        }
                        else
                        {
                            return root3;
                        }
                    }
                }
            }
            else if (a == 0 && b != 0)
            {
                // With a at 0 this is the quadratic b*x² + c*x + d = 0. The complex square root
                // keeps a negative discriminant from producing NaN, and the real part is returned
                // at the end.
                x12 = ((Complex.Sqrt(Complex.Pow(c, 2) - (4 * b * d)) - c) / (2 * b));
            }
            else if (a == 0 && b == 0 && c != 0)
            {
                // Linear case c*x + d = 0. When a, b and c are all 0, the initial 0 is returned.
                x12 = -1 * (d / c);
            }
            return x12.Real;
        }

        /// <summary>
        /// Looks up the fit method for the channel from the configuration. Any exception, for
        /// example from the lookup, gives 0.
        /// </summary>
        public double GetConc(int channelIndex, CalibAnaStatistics calibStatistics, double areaHeight, double stdConc)
        {
            try
            {
                return GetConc(calibStatistics, areaHeight, ActiveConfig.GetCurveFitting(channelIndex), stdConc);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Appends a CSV report of every channel's replicates and fitted coefficients to the
        /// calibration log. It does nothing unless the configuration's debug log is enabled.
        /// </summary>
        public void SaveResultLog()
        {
            if (!ActiveConfig.PCSettings.EnableDebugLog)
                return; // if the debug log if disabled - exit
            // Header order: per-replicate columns first, then for the summary rows R2 followed by
            // coefficients, height block then area block.
            string str = "Channel Index, Std Id, Rep, Height, Area, Conc, Regression Method, R2_Height , Coeff 1_Height, Coeff 2_Height, Coeff 3_Height, R2_Area, Coeff 1_Area, Coeff 2_Area, Coeff 3_Area";
            for (int i = 0; i < m_activeCalibration.CalibAnas.Count; ++i)
            {
                var channelIndex = m_activeCalibration.CalibAnas[i].ChannelIndex;
                var linearByHeight = m_activeCalibration.CalibAnas[i].GetStatistics(MeasurePeakBy.Height);
                var linearByArea = m_activeCalibration.CalibAnas[i].GetStatistics(MeasurePeakBy.Area);
                // One row per replicate, with the sample type standing in the Std Id column and
                // ConcByArea as the concentration.
                for (int j = 0; j < m_activeCalibration.CalibAnas[i].Stds.Count; ++j)
                {
                    var std = m_activeCalibration.CalibAnas[i].Stds[j];
                    for (int k = 0; k < std.ReplicateResults.Count; ++k)
                    {
                        var repl = std.ReplicateResults[k];
                        str += "\n" + channelIndex.ToString() + "," + std.SampleType.ToString() + "," + repl.RepNo.ToString() + ","
                            + repl.Height.ToString() + "," + repl.Area.ToString() + "," + repl.ConcByArea.ToString();
                    }
                }
                // Summary rows are indented past the seven replicate columns. Each starts with R2,
                // the last slot of its array, and then lists the coefficients in ascending power
                // order.
                str += "\n , , , , , , Linear, " + linearByHeight.LinearCoeffs[2].ToString() + ", " + linearByHeight.LinearCoeffs[0].ToString() + ", " + linearByHeight.LinearCoeffs[1].ToString()
                        + ",," + linearByArea.LinearCoeffs[2].ToString() + ", " + linearByArea.LinearCoeffs[0].ToString() + ", " + linearByArea.LinearCoeffs[1].ToString();

                str += "\n , , , , , , Weighted Linear, " + linearByHeight.WeightedCoeffs[2].ToString() + ", " + linearByHeight.WeightedCoeffs[0].ToString() + ", " + linearByHeight.WeightedCoeffs[1].ToString()
                        + ",," + linearByArea.WeightedCoeffs[2].ToString() + ", " + linearByArea.WeightedCoeffs[0].ToString() + ", " + linearByArea.WeightedCoeffs[1].ToString();

                str += "\n , , , , , , Second Order, " + linearByHeight.SecondOrderCoeffs[3].ToString() + ", " + linearByHeight.SecondOrderCoeffs[0].ToString() + ", " + linearByHeight.SecondOrderCoeffs[1].ToString() + "," + linearByHeight.SecondOrderCoeffs[2].ToString()
                        + "," + linearByArea.SecondOrderCoeffs[3].ToString() + ", " + linearByArea.SecondOrderCoeffs[0].ToString() + ", " + linearByArea.SecondOrderCoeffs[1].ToString() + ", " + linearByArea.SecondOrderCoeffs[2].ToString();

                str += "\n , , , , , , Third Order, "
                       + linearByHeight.ThirdOrderCoeffs[4].ToString() + ", " + linearByHeight.ThirdOrderCoeffs[0].ToString() + ", " + linearByHeight.ThirdOrderCoeffs[1].ToString() + "," + linearByHeight.ThirdOrderCoeffs[2].ToString() + "," + linearByHeight.ThirdOrderCoeffs[3].ToString()
                       + "," + linearByArea.ThirdOrderCoeffs[4].ToString() + ", " + linearByArea.ThirdOrderCoeffs[0].ToString() + ", " + linearByArea.ThirdOrderCoeffs[1].ToString() + ", " + linearByArea.ThirdOrderCoeffs[2].ToString() + ", " + linearByArea.ThirdOrderCoeffs[3].ToString();
                m_calibrationLogFile.AddLine(str);
            }
        }

        /// <summary>
        /// Creates the Calibrations folder if it is missing, and ignores any error from the check
        /// or the create.
        /// </summary>
        protected void ValidateFolder()
        {
            string calibPath = GetCalibDirectory();
            try
            {
                if (!System.IO.Directory.Exists(calibPath))
                {
                    System.IO.Directory.CreateDirectory(calibPath);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Raises the event once per CalibAna currently held, in list order, and not at all when
        /// there are no subscribers.
        /// </summary>
        public void TriggerOnCalibrationChanged()
        {
            if (OnCalibrationChanged != null)
            {
                for (int i = 0; i < m_activeCalibration.CalibAnas.Count; ++i)
                {
                    var channelIndex = m_activeCalibration.CalibAnas[i].ChannelIndex;
                    var calibChannelData = m_activeCalibration.CalibAnas[i];
                    TriggerOnCalibrationChanged(channelIndex, calibChannelData);
                }
            }
        }

        public void TriggerOnCalibrationChanged(int channelIndex)
        {
            if (OnCalibrationChanged != null)
            {
                // GetCalibAna may find nothing, in which case subscribers receive a null CalibAna
                // for that channel.
                var calibChannelData = m_activeCalibration.GetCalibAna(channelIndex);
                TriggerOnCalibrationChanged(channelIndex, calibChannelData);
            }
        }

        public void TriggerOnCalibrationChanged(int channelIndex, CalibAna calibAna)
        {
            if (OnCalibrationChanged != null)
            {
                OnCalibrationChanged.Invoke(this, channelIndex, calibAna);
            }
        }

        // This is more of a utility function - it is required to make sure that 
        // that the zero std is added
        public void AddZeroStandardIfRequired()
        {
            // Covers channel indexes 0 to 5, bounded also by the number of method channels
            // configured.
            var channelMethods = this.ActiveConfig.MethodChannels;
            for (int channelIndex = 0;
                 ((channelIndex < 6) && (channelIndex < channelMethods.Count));
                 ++channelIndex)
            {
                var mthdCh = channelMethods[channelIndex];
                if (mthdCh == null)
                    continue; // Do nothing if the channel method is not valid
                if (mthdCh.MethodCalibration.IncludeOriginCalibrationPoint)
                {
                    // Three zero replicates, RepNo 1 to 3. Because AddResult overwrites by RepNo,
                    // repeated calls refresh the same three replicates instead of adding more.
                    // Each call refits, and may save and notify.
                    for (int indRep = 0; indRep < 3; ++indRep)
                    {
                        ReplicateResult replResult = new ReplicateResult();
                        replResult.RepNo = indRep + 1;
                        AddResult(channelIndex, SampleType.ZERO_STD, "Zero Std", replResult);
                    }
                }
            }
        }

        /// <summary>
        /// Signature of OnCalibrationChanged: sender, channel index, and that channel's calibration
        /// data, which may be null.
        /// </summary>
        public delegate void _OnCalibrationChanged(object sender, int channelIndex, CalibAna calibAna);
    }

    /// <summary>
    /// Handler for calibrations built away from the live instrument: it does not auto-save or
    /// auto-notify, and it does not load the stored calibration file.
    /// </summary>
    public class OfflineCalibrationHandler : CalibrationHandlerBase
    {
        private static OfflineCalibrationHandler m_instance;
        public static OfflineCalibrationHandler Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }

        /// <summary>
        /// The static constructor creates the single instance the first time the type is used; the
        /// public setter allows it to be replaced.
        /// </summary>
        static OfflineCalibrationHandler()
        {
            m_instance = new OfflineCalibrationHandler();
        }

        /// <summary>
        /// Uses the offline configuration, with auto-save and auto-notify both off.
        /// </summary>
        private OfflineCalibrationHandler()
            : base("OfflineCalibrationLog.csv", OfflineActiveConfig.Instance, false, false)
        {
            // do nothing
        }

        /// <summary>
        /// Clears the CO heights and then re-adds zero standards where the method asks for an
        /// origin point.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            AddZeroStandardIfRequired();
        }
    }

    /// <summary>
    /// Handler for the live instrument: it saves after every result, notifies subscribers, and
    /// restores the stored ActiveCalibration file on Initialize.
    /// </summary>
    public class OnlineCalibrationHandler : CalibrationHandlerBase
    {
        private static OnlineCalibrationHandler m_instance;
        public static OnlineCalibrationHandler Instance
        {
            get { return m_instance; }
            set { m_instance = value; }
        }

        static OnlineCalibrationHandler()
        {
            m_instance = new OnlineCalibrationHandler();
        }

        /// <summary>
        /// Uses the online configuration, with auto-save and auto-notify both on. The base
        /// constructor has already run Initialize, which loads the file, before ValidateFolder
        /// ensures the folder exists.
        /// </summary>
        private OnlineCalibrationHandler()
            : base("OnlineCalibrationLog.csv", OnlineActiveConfig.Instance, true, true)
        {
            ValidateFolder();
        }

        /// <summary>
        /// Reruns the whole Initialize sequence, which reloads the stored calibration and reapplies
        /// the per-channel reset rules.
        /// </summary>
        private void Instance_OnActiveMethodChanged(object sender, ACA3700MethodData newMethodData)
        {
            Initialize();
        }

        /// <summary>
        /// Order matters. It first resets the calibration and loads the saved ActiveCalibration
        /// file. It then clears the CO heights and wipes every channel that should not recall its
        /// last calibration. Zero standards are added last, so they also go into channels that were
        /// just wiped.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            string activeCalibName = "ActiveCalibration";
            ActiveCalibration.Initialize();
            ActiveCalibration.MethodName = activeCalibName;
            // A failed load is only logged, so startup continues with the freshly initialized,
            // empty calibration.
            if (!LoadCalibration(activeCalibName))
            {
                DebugLog.Add("ERROR: Failed to load active calibration - " + activeCalibName);
            }
            ActiveCalibration.ClearCOHeights();
            for (int i = 0; i < 6; i++)
            {
                bool resetChannel = true;
                // A channel keeps its loaded data only when its configuration is valid and asks to
                // recall the latest calibration; any other of the six channels is reinitialized.
                if (ActiveConfig.IsValid(i) && ActiveConfig.GetRecallLatestCalibration(i))
                {
                    resetChannel = false;
                }
                if (resetChannel)
                {
                    var calibAna = ActiveCalibration.GetCalibAna(i);
                    if (calibAna != null)
                    {
                        calibAna.Initialize();
                    }
                }
            }
            AddZeroStandardIfRequired();
        }
    }

    /// <summary>
    /// Reads detector signal for one channel on one thread and hands values out one at a time on
    /// another, with a shared buffer between them. Start, Pause and Stop only change State and the
    /// generation; the threads check these at the top of each loop.
    /// </summary>
    public class ChannelSignalDataCollector
    {
        /// <summary>
        /// Replaced on each fresh Start. Older threads are not joined; they exit on their own once
        /// their generation is stale or State is Idle.
        /// </summary>
        System.Threading.Thread threadDataCollector;
        System.Threading.Thread threadDataDispatcher;
        /// <summary>
        /// Guards m_signalDataBuffer and the generation increment in Start, so a buffer cleared for
        /// a new run cannot receive data from an earlier run.
        /// </summary>
        private object signalDataBufferLock;
        /// <summary>
        /// Incremented by each fresh Start; each thread captures its value at start and stops when
        /// it no longer matches. Volatile, so the loop checks see the latest value.
        /// </summary>
        private volatile int m_runGeneration;

        public event _OnStateChanged OnStateChanged;
        public event _OnNewSignalData OnNewSignalData;

        int m_channelIndex;

        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set { m_channelIndex = value; }
        }

        /// <summary>
        /// The setter raises OnStateChanged synchronously on the thread that changes the state.
        /// </summary>
        internal SignalDataCollectorState State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                if (OnStateChanged != null)
                    OnStateChanged.Invoke(this, m_state);
            }
        }
        SignalDataCollectorState m_state;

        /// <summary>
        /// Producer-consumer queue: the collector appends to the end, and the dispatcher removes
        /// index 0.
        /// </summary>
        List<double> m_signalDataBuffer;

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }
        private bool m_enabled = false;

        public ChannelSignalDataCollector(int channelIndex)
        {
            signalDataBufferLock = new object();
            m_channelIndex = channelIndex;
            // Assigned before the buffer exists, so an OnStateChanged handler subscribed here
            // would see Idle; none can subscribe yet inside the constructor.
            State = SignalDataCollectorState.Idle;
            m_signalDataBuffer = new List<double>();
            Initialize();
        }

        public void Initialize()
        {
            State = SignalDataCollectorState.Idle;
        }

        public void Cleanup()
        {
            Stop();
        }

        /// <summary>
        /// Starting from Paused only resumes the existing threads, and Running is a no-op. Only
        /// from Idle does it bump the generation, clear the buffer and start two new threads that
        /// carry that generation.
        /// </summary>
        public bool Start()
        {
            if (State == SignalDataCollectorState.Paused)
            {
                State = SignalDataCollectorState.Running;
                return true;
            }
            else if (State == SignalDataCollectorState.Running)
            {
                return true;
            }
            int generation;
            lock (signalDataBufferLock)
            {
                // Incrementing inside the lock makes any older collector drop the data it has in
                // flight, because it checks the generation under the same lock before appending.
                generation = ++m_runGeneration;
                m_signalDataBuffer.Clear();
            }
            // State is set to Running before the threads start, so their loop condition is true on
            // the first check.
            State = SignalDataCollectorState.Running;
            threadDataCollector = new System.Threading.Thread(this.DataCollectorThread);
            threadDataDispatcher = new System.Threading.Thread(this.DataDispatcherThread);
            threadDataCollector.Start(generation);
            threadDataDispatcher.Start(generation);
            return true;
        }

        /// <summary>
        /// Both threads keep running but sleep 500 ms per loop until State changes.
        /// </summary>
        public bool Pause()
        {
            State = SignalDataCollectorState.Paused;
            return true;
        }

        /// <summary>
        /// The threads stop on their next loop check, after any sleep or detector read in progress
        /// has finished.
        /// </summary>
        public bool Stop()
        {
            State = SignalDataCollectorState.Idle;
            return true;
        }

        /// <summary>
        /// Reads a block of signal values from the detector and appends it to the buffer, aiming
        /// for one read every 3 seconds. A failed read is logged and retried after 500 ms.
        /// </summary>
        void DataCollectorThread(object param)
        {
            double fullScanTimeInSeconds = 3; // its a full scan every 3 seconds
            int numberOfMinutesForSignal = 7;
            // Example: a read that takes 1200 ms leads to a sleep of 1800 ms, and a read longer
            // than 3000 ms leads to no sleep.
            int maxMillisecondsForFullScans = (int)(fullScanTimeInSeconds * 1000);
            List<double> tempSignalDataList = new List<double>();
            DebugLog.Add("Starting thread to read detector signal for channel = " + m_channelIndex);
            // The generation passed by Start identifies which run this thread belongs to.
            int generation = (int)param;
            while (State != SignalDataCollectorState.Idle && generation == m_runGeneration)
            {
                System.Diagnostics.Stopwatch scanDuration = System.Diagnostics.Stopwatch.StartNew();
                if (State == SignalDataCollectorState.Paused)
                {
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                tempSignalDataList.Clear();
                // The list is cleared before each call, so each loop appends only the values from
                // this read.
                if (!LORROLIO3700Detector.ReadSignalData(ChannelIndex, numberOfMinutesForSignal, ref tempSignalDataList))
                {
                    DebugLog.Add("Failed to read detector signal data");
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                lock (signalDataBufferLock)
                {
                    // Checked again under the lock because a restart can occur while the read is
                    // in progress.
                    if (generation == m_runGeneration)
                        m_signalDataBuffer.AddRange(tempSignalDataList);
                }
                scanDuration.Stop();
                if (maxMillisecondsForFullScans > scanDuration.ElapsedMilliseconds)
                    System.Threading.Thread.Sleep(maxMillisecondsForFullScans - (Convert.ToInt32(scanDuration.ElapsedMilliseconds, System.Globalization.CultureInfo.InvariantCulture)));
            }
            DebugLog.Add("Stoping thread to read detector signal for channel = " + m_channelIndex);
        }

        public void ClearSignalDataBuffer()
        {
            lock (signalDataBufferLock)
            {
                m_signalDataBuffer.Clear();
            }
        }

        /// <summary>
        /// Takes the oldest buffered value about once per second and raises OnNewSignalData with it
        /// on this worker thread, so subscribers must marshal to any UI thread themselves.
        /// </summary>
        void DataDispatcherThread(object param)
        {
            double signalData = 0.0;
            int generation = (int)param;
            while (State != SignalDataCollectorState.Idle && generation == m_runGeneration)
            {
                System.Diagnostics.Stopwatch scanDuration = System.Diagnostics.Stopwatch.StartNew();
                if (State == SignalDataCollectorState.Paused)
                {
                    System.Threading.Thread.Sleep(500);
                    continue;
                }
                signalData = 0.0;
                lock (signalDataBufferLock)
                {
                    // An empty buffer or a stale generation leads to a 500 ms wait and another
                    // try; the continue leaves the lock.
                    if (m_signalDataBuffer.Count <= 0 || generation != m_runGeneration)
                    {
                        System.Threading.Thread.Sleep(500);
                        continue;
                    }
                    // Values are removed in arrival order, one per loop.
                    signalData = m_signalDataBuffer[0];
                    m_signalDataBuffer.RemoveAt(0);
                }
                // Invoked outside the lock so a slow handler does not block the collector. The
                // handler's time counts toward the 1000 ms period.
                if (OnNewSignalData != null)
                    OnNewSignalData.Invoke(this, ChannelIndex, signalData);
                scanDuration.Stop();
                int waitDuration = 1000;
                if (waitDuration > scanDuration.ElapsedMilliseconds)
                    System.Threading.Thread.Sleep((int)(waitDuration - scanDuration.ElapsedMilliseconds));
            }
        }

        /// <summary>
        /// Idle ends both worker loops, Paused makes them sleep, and Running lets them read and
        /// dispatch.
        /// </summary>
        public enum SignalDataCollectorState
        {
            Idle, //stop the thread
            Running,
            Paused
        }

        /// <summary>
        /// Raised from the State setter on whatever thread changes the state.
        /// </summary>
        public delegate void _OnStateChanged(object sender, SignalDataCollectorState currentState);
        /// <summary>
        /// Raised from the dispatcher thread with one buffered detector value for the channel.
        /// </summary>
        public delegate void _OnNewSignalData(object sender, int channelIndex, double signalValue);
    }
}
