/*
 * Turns detected peaks into replicate results and flags for the current sequence result, one
 * channel index at a time from 0 to 5. A peak is matched to its sample, channel and replicate by
 * counting replicates along the sequence rows. Its height and area are then carry-over corrected
 * and converted to concentrations through the calibration handler. After that, QC, over-range,
 * spike/dilution and MDL checks run, and listeners are notified. The constructor binds either the
 * online or the offline singletons and builds one peak calculator, log file and peak linker per
 * channel. Initialize must run before peaks arrive, and Start/Stop drive the linkers.
 * CalculatePeaks integrates the raw signal and applies the static or linear baseline rules, using
 * per-channel fixed-baseline state that persists between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TALRARIO.Controller.StateMachine;
using TALRARIO.Model.Results;
using PeakIntegrater;
using RSTReader;
using FileDbHandler;
using SyviRix;

namespace TALRARIO.Controller.Results
{
    /// <summary>
    /// Kind of change reported through OnResultChanged. Within this class only ReplicateChanged is
    /// raised, from SetPeakInfoForReplicate.
    /// </summary>
    public enum ResultChangeType
    {
        PropertyChanged,
        SequenceChanged,
        SampleChanged,
        BlockChanged,
        ReplicateChanged,
        ReplResultSeqSubrowChanged,
        ReplResultErrorInfoChanged,
        RepResultIncludeStatusChanged,
        RepResultAdjHeightAreaChanged,
        ClearAll,
		ClearSample ,
        ClearBlock,
        ClearRep,
        SampleChannelChanged,
    }

    /// <summary>
    /// Qualifier passed with a ResultChangeType; this class only sends Updated.
    /// </summary>
    public enum ResultChangeParam
    {
        NotAvailable,
        PropertyNames,
        BlockFromPeak,
        BlockToPeak,
        Updated,
        Added,
        Removed,
    }

    /// <summary>
    /// Receives the peak by ref and is raised before the peak is added to the active result, so any
    /// change a handler makes to pInfo is what AddPeakData stores.
    /// </summary>
    public delegate void _OnPeakInfoAssignedForReplicate(object sender, int seqRowIndex, int channelIndex, int repNo, ref PeakInfo pInfo);

    /// <summary>
    /// Chooses which singleton config, active result and calibration handler the constructor binds.
    /// Invalid, or any value without a case, leaves all three null and the log base name empty.
    /// </summary>
    public enum HandlerMode { 
        Invalid = -1,
        Online = 0,
        Offline = 1,
    };
    /// <summary>
    /// The sender argument is null whenever NotifyOnResultChanged raises it.
    /// </summary>
    public delegate void _OnResultChanged(object sender, ResultChangeType changeType, ResultChangeParam changeParam);

    public class ResultsHandlerBase
    {
        /// <summary>
        /// The constructor overwrites this default with its mode argument.
        /// </summary>
        private HandlerMode m_HandlerMode = HandlerMode.Online;
        public HandlerMode HandlerMode 
        {
            get => m_HandlerMode;
            set => m_HandlerMode = value;
        }

        protected ActiveConfig m_activeConfig;

        private TALRARIO.Model.Results.ActiveResultBase m_activeResult;

        /// <summary>
        /// Its Rows must line up by index with CurrentSequenceResult.SampleResults, because
        /// GetResultsForPeak copies the row and sample type at the same index into each sample
        /// result.
        /// </summary>
        protected TALRARIO.Model.Sequence.Sequence m_sequence = new TALRARIO.Model.Sequence.Sequence();

        public TALRARIO.Model.Sequence.Sequence Sequence
        {
            get => m_sequence;
            set => m_sequence = value;
        }

        /// <summary>
        /// Fixed baseline value for each channel index 0–5. CalculatePeaks carries it between calls
        /// and Initialize resets it to 0.
        /// </summary>
        private double[] m_peakBaselineFixedValues = new double[6];

        /// <summary>
        /// Whether a fixed baseline is active per channel. Once CalculatePeaks sets an entry to
        /// true, it stays true until Initialize clears it.
        /// </summary>
        private bool[] m_useFixedBaseline = new bool[6];

        /// <summary>
        /// Passed to every peak calculator's Initialize, so it must be set before Initialize is
        /// called.
        /// </summary>
        private int m_totalCycleTime = 0;

        public int TotalCycleTime
        {
            get => m_totalCycleTime;
            set => m_totalCycleTime = value;
        }

        private CalibrationHandlerBase m_calibrationHandler;

        /// <summary>
        /// One CSV log per channel, written only through AddLogMessage.
        /// </summary>
        private FileDbHandler.TextFile[] m_resultLogFile;

        private void OnEndReplicate(int nChannelIndex)
        {
        }


        private int m_nChannelCount;
        public int ChannelCount
        {
            get => m_nChannelCount; 
            set => m_nChannelCount = value; 
        }

        public TALRARIO.Model.Results.SequenceResult CurrentSequenceResult
        {
            get => m_currentSequenceResult;
            set => m_currentSequenceResult = value;
        }

        /// <summary>
        /// One linker per channel, each built with its channel index and this handler. They are
        /// started and stopped together, and IsSequenceComplete polls their State.
        /// </summary>
        private ResultPeakLinker[] m_resultPeakLinkers;

        public ACA3700Config ActiveConfig
        {
            get { return m_activeConfig.ConfigData; }
        }


        public string ResultFileName
        {
            get { return m_activeResult.ResultFileName; }
            set { m_activeResult.ResultFileName = value; }
        }

        public string OperatorID
        {
            get { return m_activeResult.OperatorID; }
            set { m_activeResult.OperatorID = value; }
        }


        public bool[] UseFixedBaseline
        {
            get => m_useFixedBaseline;
            set => m_useFixedBaseline = value;
        }

        public double[] PeakBaselineFixedValues
        {
            get => m_peakBaselineFixedValues;
            set => m_peakBaselineFixedValues = value;
        }

        protected SequenceResult m_currentSequenceResult = new SequenceResult();

        public ActiveResultBase ActiveResult
        {
            get => m_activeResult;
            set => m_activeResult = value;
        }

        public CalibrationHandlerBase CalibrationHandler
        {
            get => m_calibrationHandler;
            set => m_calibrationHandler = value;
        }

        public event _OnResultChanged OnResultChanged;
        public event _OnPeakInfoAssignedForReplicate OnPeakInfoAssignedForReplicate;

        /// <summary>
        /// List index equals channel index because the constructor adds the calculators in order 0
        /// to 5.
        /// </summary>
        private List<PeakCalculator> m_peakCalculators = new List<PeakCalculator>();

        /// <summary>
        /// Constructor to create a valid object with all arrays initialized
        /// </summary>
        public ResultsHandlerBase(HandlerMode mode)
        {
            HandlerMode = mode;
            string strLogFileNameBase = "";
            // Online and Offline each pick their own singletons and log base name. Any other mode
            // falls to default and binds nothing, which leaves the log base name empty.
            switch (mode)
            {
                default:
                    break;
                case HandlerMode.Online:
                    strLogFileNameBase = "OnlineSampleResults";
                    m_activeConfig = OnlineActiveConfig.Instance;
                    m_activeResult = TALRARIO.Model.Results.OnlineActiveResult.Instance;
                    m_calibrationHandler = OnlineCalibrationHandler.Instance;
                    break;
                case HandlerMode.Offline:
                    strLogFileNameBase = "OfflineSampleResults";
                    m_activeConfig = OfflineActiveConfig.Instance;
                    m_activeResult = TALRARIO.Model.Results.OfflineActiveResult.Instance;
                    m_calibrationHandler = OfflineCalibrationHandler.Instance;
                    break;
            }
            
            // Builds the six per-channel objects. For example, channel 0 in online mode logs to
            // "<instrument db path>\Logs\OnlineSampleResults_1.csv", because the file number is
            // the channel index plus 1.
            m_resultLogFile = new TextFile[6];
            for(int loop = 0; loop < 6; loop++)
            {
                m_peakCalculators.Add(new PeakCalculator(loop, App.InstrumentId));
                m_peakCalculators[loop].DebugLogFileName = strLogFileNameBase + "_PeakCalculation_";

                string fileName = SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + @"\Logs\" + strLogFileNameBase + "_" + (loop + 1).ToString() + ".csv";
                m_resultLogFile[loop] = new TextFile(fileName);
            }

            m_currentSequenceResult = new SequenceResult();

            // The linkers are created last, after the calculators, logs and sequence result exist
            // on this handler.
            m_resultPeakLinkers = new ResultPeakLinker[6];
            for(int loop = 0; loop < 6; loop++)
            {
                m_resultPeakLinkers[loop] = new ResultPeakLinker(loop, this);
            }
        }

        /// <summary>
        /// Adds up, over every sample in the current sequence, how many replicate results exist for
        /// one channel. Samples with no result for that channel are skipped; with replicate counts
        /// 2, 2 and 0 the result is 4. A null sample list returns 0. On an exception the message is
        /// logged and the partial sum so far is returned.
        /// </summary>
        public int GetStartedRepCount(int channelIndex)
        {
            int result = 0;
            try
            {
                var sampleResults = m_currentSequenceResult.SampleResults;
                if (sampleResults == null)
                    return 0;

                foreach (var sr in sampleResults)
                {
                    var cr = sr.GetSampleChannelResult(channelIndex);
                    if (cr != null)
                        result += cr.ReplicateResults.Count;
				}
            }
            catch (Exception ex) 
            {
                FileDbHandler.DebugLog.Add("ResultsHandlerBase::GetStartedRepCount() has exception - " + ex.Message);
            }
            return result;
        }

        

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        protected void NotifyOnResultChanged(ResultChangeType changeType, ResultChangeParam changeParam)
        {
            if(OnResultChanged != null)
            {
                OnResultChanged(null, changeType, changeParam);
            }
        }

        #region Result Retreive
        public SampleResult GetSampleResult(int seqRowIndex, int nChannelIndex)
        {
            return m_currentSequenceResult.GetSampleResult(seqRowIndex);
        }

        public SampleChannelResult GetSampleChannelResult(int seqRowIndex, int nChannelIndex)
        {
            return m_currentSequenceResult.GetSampleChannelResult(seqRowIndex, nChannelIndex);
        }

        public ReplicateResult GetReplicateResult(int seqRowId, int nChannelIndex, int nRep)
        {
            return m_currentSequenceResult.GetReplicateResult(seqRowId, nChannelIndex, nRep);
        }

        #endregion

        #region Operation Routines

        /// <summary>
        /// Order matters here. The active result is reset first, then the fixed baselines and the
        /// sequence result. Next the enabled channels, the sample table and the calibration are
        /// pushed into the active result, and last each calculator is re-initialized with
        /// TotalCycleTime.
        /// </summary>
        public virtual void Initialize()
        {
            m_activeResult.Initialize();

            // Both baseline arrays have length 6, so the length of one bounds the loop for both.
            for (int i = 0; i < m_peakBaselineFixedValues.Length; i++)
            {
                m_useFixedBaseline[i] = false;
                m_peakBaselineFixedValues[i] = 0;
            }

            m_currentSequenceResult.Initialize();
            SetNumChannelsToRST();
            SetSampleTableToRSTData();
            SetCalibrationToRSTData();

            for (int i = 0; i < 6; i++)
            {
                if (i < m_peakCalculators.Count) //check range
                {
                    m_peakCalculators[i].Initialize(TotalCycleTime);
                }
            }
        }

        /// <summary>
        /// Cleanup only stops the linkers; calculators and logs stay as they are.
        /// </summary>
        public virtual void CleanUp()
        {
            Stop();
        }

        private bool m_IsRunning = false;
        public bool IsRunning
        {
            get => m_IsRunning;
            set => m_IsRunning = value; 
        }

        /// <summary>
        /// The banner and CSV header go out only when DebugLog.EnableLogging is on. AddLogMessage
        /// additionally requires PCSettings.EnableDebugLog, so both switches must be set for the
        /// header to reach the files.
        /// </summary>
        public void Start()
        {
            if (FileDbHandler.DebugLog.EnableLogging == true)
            {
                for (int i = 0; i < 6; i++)
                {
                    // The header columns follow LogResult's field order. LogResult rows begin with
                    // an empty field, which sits under "Log Time".
                    AddLogMessage(i, "\r\n_______________________________________________________________\r\n"
                        + "                A new Sequence started.\r\n"
                        + "                Sequence Name : " + TALRARIO.Model.Sequence.ActiveSequence.Sequence.SequenceName + "\r\n"
        +
    "_______________________________________________________________\r\n" +
    "Log Time,Seq Row, Spl Type, Num Reps, Channel Index, Rep, Peak Id, Height, Area, HLC Avg, LHC Avg, Adj Height, Adj Area, Conc by Height, Conc by Area");

                }
            }

            // IsRunning is set only after every linker has started.
            for (int i = 0; i < m_resultPeakLinkers.Length; i++)
            {
                m_resultPeakLinkers[i].StartOperation();
            }
            IsRunning = true;
        }

        /// <summary>
        /// Stops each linker, then clears IsRunning; CleanUp routes here.
        /// </summary>
        public void Stop()
        {
            foreach (ResultPeakLinker prLinker in m_resultPeakLinkers)
            {
                prLinker.StopOperation();
            }
            IsRunning = false;
        }
        #endregion

        #region Checks
        /// <summary>
        /// Only the QC-type samples listed below are checked; every other type returns without
        /// changes. The method channel's QC row for the sample type must exist and be included. The
        /// replicate's concentration, by area or by height according to the method, is then
        /// compared with the target band.
        /// </summary>
        public void CheckForQualityControl(RSTMethodChannel mth, SampleResult splResult, ref SampleChannelResult channelResult, ref ReplicateResult replResult)
        {
            switch (splResult.SampleType)
            {
                case SampleType.SameRBEveryTime:
                case SampleType.SameCalibrationEveryTime:
                case SampleType.SameFlagEveryTime:
                case SampleType.DifferentCalibration:
                case SampleType.WBCQC:
                case SampleType.RBCQC:
                case SampleType.BasophilQC:
                case SampleType.MonocyteQC:
                case SampleType.PlateletQC:
                case SampleType.HGBQC:
                case SampleType.CorrectionFactor:
                case SampleType.LowQC:
                case SampleType.MidQC:
                case SampleType.HighQC:
                    break;

                default:
                    return;
            }

            QualityControlRow qcrow = mth.GetQualityControlRow(splResult.SampleType);

            if (qcrow == null) return;

            if (!qcrow.Included) return;

            double tollerence = qcrow.Tollerence;
            double conc = qcrow.TargetConcentration;

            double dif;

            // A zero target treats the tolerance as an absolute band, so a tolerance of -2 gives
            // limits -2 to 2. Otherwise the tolerance is a percentage of the target, so a target
            // of 10 with tolerance 5 gives dif 0.5 and limits 9.5 to 10.5.
            if (conc == 0)
            {
                dif = tollerence < 0 ? tollerence * -1 : tollerence;
            }
            else
            {
                dif = conc * (tollerence / 100);
            }

            double upperLimit = conc + dif;
            double lowerLimit = conc - dif;

            double actual = 0;

            if (mth.MethodPeakSettings.MeasurePeak == MeasurePeakBy.Area)
            {
                actual = replResult.ConcByArea;
            }
            else
            {
                actual = replResult.ConcByHeight;
            }

            // "QC Fail" replaces the existing replicate and channel flags rather than appending to
            // them. The over-range check, which runs afterwards, appends to it.
            if (actual < lowerLimit || actual > upperLimit)
            {
                replResult.Flag = "QC Fail";
                channelResult.Flag = "QC Fail";

                if (qcrow.Action == QCSetActions.StopRun)
                {
                    string strOutReason = "";
                    if(DebugLog.EnableLogging == true)
                    {
                        DebugLog.Add(string.Format("Sequence stop internaly due to QC fail. Actual concentration = {0}, Lowerlimit = {1}, Upperlimit = {2}",
                            actual, lowerLimit, upperLimit));
                    }

                    // In offline mode a StopRun action only flags the result; only online mode
                    // asks the state machine for an automatic stop.
                    if (HandlerMode == HandlerMode.Online)
                    {
                        if (ACA3700StateMachineController.Stop(ACA3700StateMachineController.StopType.Auto, ref strOutReason) == false)
                        {
                            DebugLog.Add("Failed to Stop Run internally. Reason: " + strOutReason);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds "ND" when the concentration is below the MDL and strips it otherwise. A null
        /// current flag throws in the strip branch.
        /// </summary>
        private string UpdateNonDetectedFlag(double conc, double mdlValue, string currentFlag)
        {
            // Below the MDL the flag gains "ND" once. For example, "QC Fail" becomes "QC Fail,
            // ND", and a flag that already contains "ND" is returned unchanged.
            if (conc < mdlValue)
            {
                if (!string.IsNullOrEmpty(currentFlag))
                {
                    if (!currentFlag.Contains("ND"))
                    {
                        return string.Format("{0}, {1}", currentFlag, "ND");
                    }
                    else
                    {
                        return currentFlag;
                    }
                }
                else
                {
                    // A null or empty flag becomes "ND" alone.
                    if (currentFlag == null || !currentFlag.Contains("ND"))
                    {
                        currentFlag = "ND";
                        return currentFlag;
                    }
                }
            }
            else 
            {
                // At or above the MDL, "ND," is removed first and then any remaining "ND". So "ND,
                // QC Fail" becomes " QC Fail" with its leading space kept.
                currentFlag = currentFlag.Replace("ND,", string.Empty);
                currentFlag = currentFlag.Replace("ND", string.Empty);
            }
            return currentFlag;
        }

        /// <summary>
        /// Compares the channel's average concentration, not the single replicate, with the MDL.
        /// The updated flag starts from the replicate's flag and is written to both replicate and
        /// channel. If the measure mode is neither Area nor Height, nothing changes.
        /// </summary>
        public void CheckForNonDetetcedSample(RSTMethodChannel mth, SampleResult splResult, ref SampleChannelResult channelResult, ref ReplicateResult replResult)
        {
            if (mth.MethodQualityControl.EnableMDL)
            {
                if (mth.MethodPeakSettings.MeasurePeak == MeasurePeakBy.Area)
                {
                    replResult.Flag = channelResult.Flag = UpdateNonDetectedFlag(channelResult.AvgConcByArea, mth.MethodQualityControl.MDLValue, replResult.Flag);
                }
                if (mth.MethodPeakSettings.MeasurePeak == MeasurePeakBy.Height)
                {
                    replResult.Flag = channelResult.Flag = UpdateNonDetectedFlag(channelResult.AvgConcByHeight, mth.MethodQualityControl.MDLValue, replResult.Flag);
                }
            }
        }

        /// <summary>
        /// Applies only to SPL, KCL, WBC, RBC and PLT samples. It needs over-range checking enabled
        /// and a calibration for the channel, and otherwise returns without touching the flags.
        /// </summary>
        public void CheckForOverRangeSample(RSTMethodChannel mth, SampleResult splResult, ref SampleChannelResult channelResult, ref ReplicateResult replResult)
        {
            if (!(splResult.SampleType == SampleType.SPL ||
                splResult.SampleType == SampleType.KCL ||
                splResult.SampleType == SampleType.WBC ||
                splResult.SampleType == SampleType.RBC ||
                splResult.SampleType == SampleType.PLT))
            {
                return;
            }

            if (!mth.MethodQualityControl.EnableOverRangeSample) return;

            TALRARIO.Model.Calibration.CalibAna calib = m_calibrationHandler.ActiveCalibration.GetCalibAna(channelResult.ChannelIndex);
            if (calib == null) return;

            double minRangeHLC = 0.0;
            double maxRangeHLC = 0.0;
            calib.GetCalibrantRange(ref minRangeHLC, ref maxRangeHLC);

            bool BelowOverRange = true;
            string flag = replResult.Flag;
            double MDil = 1.0;
            if (splResult.SequenceRow != null &&
                !string.IsNullOrEmpty(splResult.SequenceRow.ManualDilution))
            {
                MDil = Convert.ToDouble(splResult.SequenceRow.ManualDilution);
            }

            // GetCalibrantRange fills minRangeHLC with the highest calibrant concentration by
            // height and maxRangeHLC with the highest by area, so height mode compares against
            // minRangeHLC and area mode against maxRangeHLC.
            double maxAcceptableValue = minRangeHLC;
            double actualValue = replResult.ConcByHeight;
            double actualResponse = 0;
            string overrangeDeviationMessage;
            if (mth.MethodPeakSettings.MeasurePeak == MeasurePeakBy.Area)
            {
                maxAcceptableValue = maxRangeHLC;
                actualValue = replResult.ConcByArea;
            }

            // The message gives the excess as a percentage of the calibrated maximum. With a
            // maximum of 50 and an actual value of 60 it reads "Rep OOR (20.00%)".
            if (actualValue > maxAcceptableValue)
            {
                overrangeDeviationMessage = string.Format("Rep OOR ({0:F2}%)", ((actualValue - maxAcceptableValue) / maxAcceptableValue) * 100);
                BelowOverRange = false;
                // A non-empty flag without an OOR message gets the message appended. An empty flag
                // becomes the message. A flag that already holds a different OOR text is replaced
                // by the new message alone.
                if (!string.IsNullOrEmpty(flag) && !flag.Contains("Rep OOR"))
                {
                    flag = string.Format("{0}, {1}", flag, overrangeDeviationMessage);
                }
                else if(!flag.Contains("Rep OOR"))
                {
                    flag = overrangeDeviationMessage;
                }
                else if (flag.Contains("Rep OOR") && flag != overrangeDeviationMessage)
                {
                    flag = overrangeDeviationMessage;
                }


                actualResponse = actualValue;
            }

            // The flags change only when the value is over range. Both replicate and channel then
            // receive the same text.
            if (!BelowOverRange)
            {
                replResult.Flag = flag;
                channelResult.Flag = flag;

                if (mth.MethodQualityControl.OverRangeSampleAction == QCSetActions.StopRun)
                {
                    string strOutReason = "";
                    if (DebugLog.EnableLogging == true)
                    {
                        DebugLog.Add(string.Format("Sequence stop internaly due to " + flag + ". Actual response = {0}, Max Cal Response = {1}",
                            actualResponse, maxAcceptableValue));
                    }

                    if (HandlerMode == HandlerMode.Online &&
                        ACA3700StateMachineController.Stop(ACA3700StateMachineController.StopType.Auto, ref strOutReason) == false)
                    {
                        DebugLog.Add("Failed to Stop Run internally. Reason: " + strOutReason);   			
                    }
                }
            }
        }

        #endregion

        #region set result information

        /// <summary>
        /// Fills in the replicate matched to peakInfo.PeakIndex: raw and corrected height/area,
        /// concentrations and flags. The peak is updated from the result, listeners and the active
        /// result are informed, and the row is logged. It returns false, changing nothing, when any
        /// level of the match is missing. IsOnline only chooses where the MDL check reads its
        /// method channel.
        /// </summary>
        public virtual bool SetPeakInfoForReplicate(int channelIndex, ref PeakInfo peakInfo, bool IsOnline)
        {
            SampleResult splResult;
            SampleChannelResult splChResult;
            ReplicateResult repResult;

            bool updateStatistics = false;

            if (!GetResultsForPeak(channelIndex, peakInfo.PeakIndex, out splResult, out splChResult, out repResult))
                return false;

            if (splResult == null)
            {
                DebugLog.Add("Spl result not found");
                return false;
            }

            if (splChResult == null)
            {
                DebugLog.Add("Spl Channel result not found");
                return false;
            }

            if (repResult == null)
            {
                DebugLog.Add("ERROR: Replicate is not found in Result Handler for channel =" + channelIndex +
                        ", Peak =" + peakInfo.PeakName);
                return false;
            }       

            // The channel flag is rebuilt from replicate flags, so clearing it on the first
            // replicate stops a sample's flags from carrying over from an earlier analysis.
            if (repResult.RepNo == 1)
            {
                splChResult.Flag = "";
            }

            repResult.PeakId = peakInfo.PeakIndex;
            repResult.AnalysisEndTime = DateTime.Now;
            // Actual* keep the integrator's raw values. Height/Area start as copies and may later
            // be replaced with carry-over-corrected values.
            repResult.ActualHeight = peakInfo.PeakHeightActual;
            repResult.ActualArea = peakInfo.PeakAreaActual;
            repResult.Height = repResult.ActualHeight;
            repResult.Area = repResult.ActualArea;
            repResult.Flag = peakInfo.Flags;

            TALRARIO.Model.Calibration.Calibration activeCalib = m_calibrationHandler.ActiveCalibration;

            // These calibration averages default to 0 and are used only in the result log row.
            double hlcAvg = 0;
            double lhcAvg = 0;
            TALRARIO.Model.Calibration.CalibAna calibAna = activeCalib.GetCalibAna(channelIndex);
            if (calibAna != null)
            {
                var stat = calibAna.GetStatistics(MeasurePeakBy.Height);
                if (stat != null)
                {
                    hlcAvg = stat.HLC_Avg;
                    lhcAvg = stat.LHC_Avg;
                }
            }


            // Standards and CO samples skip the QC and over-range checks. A standard with an
            // included QC row takes its target as the concentration and feeds the calibration. A
            // standard without such a row falls through to the normal calibration-based
            // concentration.
            bool bUpdateConc = true;
            switch (splResult.SampleType)
            {
                case SampleType.STD1:
                case SampleType.STD2:
                case SampleType.STD3:
                case SampleType.STD4:
                case SampleType.STD5:
                case SampleType.STD6:
                case SampleType.STD7:
                case SampleType.STD8:
                case SampleType.STD9:
                case SampleType.STD10:
                case SampleType.STD11:
                case SampleType.STD12:
                    UpdateCOCorrectedHeightArea(channelIndex, peakInfo.PeakIndex);
                    var qcrow = m_activeConfig.GetQCRow(splResult.SampleType, channelIndex);
                    if (qcrow != null && qcrow.Included)
                    {
                        // Height and area concentrations, and both masses, all become the QC
                        // target. So a standard with target 5 records 5 everywhere before being
                        // handed to the calibration handler.
                        repResult.ConcByHeight = qcrow.TargetConcentration;
                        repResult.MassByHeight = repResult.ConcByHeight;

                        repResult.ConcByArea = repResult.ConcByHeight;
                        repResult.MassByArea = repResult.ConcByArea;

                        m_calibrationHandler.AddResult(channelIndex, splResult.SampleType, splResult.SplName, repResult);

                        updateStatistics = false;
                        bUpdateConc = false;
                    }

                    break;

                // CO samples record their uncorrected height, still equal to ActualHeight here,
                // into the channel's calibration. The calibration entry is created and added first
                // if the channel has none.
                case SampleType.CO:
                case SampleType.COZero:

                    calibAna = activeCalib.GetCalibAna(channelIndex);
                    if (calibAna == null)
                    {
                        calibAna = new Model.Calibration.CalibAna();
                        calibAna.ChannelIndex = channelIndex;

                        m_calibrationHandler.ActiveCalibration.AddCalibAna(calibAna);
                    }

                    if (splResult.SampleType == SampleType.CO)
                    {
                        calibAna.AddCOHighHeight(repResult.RepNo, repResult.Height);
                    }
                    else if (splResult.SampleType == SampleType.COZero)
                    {
                        calibAna.AddCOZeroHeight(repResult.RepNo, repResult.Height);
                    }
                    else
                    {
                        // display error

                        AddLogMessage(channelIndex, "ERROR: Invalid Sample Type CO");
                    }

                    // CO total statistics calculation
                    if (repResult.RepNo == splResult.NumReps)
                    {
                        splChResult.UpdateStatistics();
                    }

                    // On the last row of a block the first replicate gets the HLC average appended
                    // and later replicates get the LHC average, for example "HLC_Avg:1.2345%". The
                    // resulting replicate flag is then copied to the channel and the peak.
                    if (m_sequence.IsEndBlock(splResult.SeqRowId))
                    {
                        var stat = calibAna.GetStatistics(MeasurePeakBy.Height);
                        if (stat != null)
                        {
                            if (repResult.RepNo == 1)
                            {
                                if (string.IsNullOrEmpty(repResult.Flag))
                                {
                                    repResult.Flag = "HLC_Avg:" + stat.HLC_Avg.ToString("F4") + "%";
                                }
                                else
                                {
                                    repResult.Flag = repResult.Flag + ", " +
                                        "HLC_Avg:" + stat.HLC_Avg.ToString("F4") + "%";
                                }
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(repResult.Flag))
                                {
                                    repResult.Flag = "LHC_Avg:" + stat.LHC_Avg.ToString("F4") + "%";
                                }
                                else
                                {
                                    repResult.Flag = repResult.Flag + ", " +
                                        "LHC_Avg:" + stat.LHC_Avg.ToString("F4") + "%";
                                }
                            }
                        }
                    }
                    splChResult.Flag = repResult.Flag;
                    peakInfo.Flags = repResult.Flag;
                    
                    updateStatistics = false;
                    bUpdateConc = false;
                    break;

                // All other sample types get calibrated concentrations followed by the QC and
                // over-range checks.
                default:
                    updateStatistics = true;
                    bUpdateConc = true;
                    break;
            }

            if (bUpdateConc)
            {
                // Carry-over correction runs first so that the concentrations below are computed
                // from the corrected Height and Area.
                UpdateCOCorrectedHeightArea(channelIndex, peakInfo.PeakIndex);

                // A sample named exactly "Baseline" passes 0.0 to GetConc; every other sample
                // passes -1.
                double staticBLPoint = -1;
                if(splResult.SplName == "Baseline")
                {
                    staticBLPoint = 0.0;
                }
                repResult.ConcByHeight = m_calibrationHandler.GetConc(channelIndex, repResult.Height, MeasurePeakBy.Height, staticBLPoint);
                repResult.ConcByArea = m_calibrationHandler.GetConc(channelIndex, repResult.Area, MeasurePeakBy.Area,staticBLPoint);
                
                switch(splResult.SequenceRow?.SampleType.ToString())
                {
                    default:
                        FileDbHandler.DebugLog.Add("Error: M-Dil is not multiplied as Sequence Row reference is invalid. Only SPL is used //20160615 in-165");
                        break;
                    case "SPL":

                        if (string.IsNullOrEmpty(splResult.SequenceRow.ManualDilution))
                            break;

                            double dMdil = Convert.ToDouble(splResult.SequenceRow.ManualDilution);
                        if (dMdil <= 1)
                            break;

                        // This is done only for SPL
                        double originalConc = 0;
                        // Only the concentration for the method's measure mode is multiplied. With
                        // 2.5 by area and a dilution of 4, ConcByArea becomes 10. The undiluted
                        // 2.5, times the conversion factor, is recorded in the flag with the final
                        // units.
                        if (m_activeConfig.ConfigData.GetRSTMethodChannel(channelIndex).MethodPeakSettings.MeasurePeak == MeasurePeakBy.Area)
                        {
                            originalConc = repResult.ConcByArea;
                            repResult.ConcByArea = repResult.ConcByArea * Convert.ToDouble(dMdil);
                        }
                        else 
                        {
                            originalConc = repResult.ConcByHeight;
                            repResult.ConcByHeight = repResult.ConcByHeight * Convert.ToDouble(dMdil);
                        }
                        double convFactor = m_activeConfig.ConfigData.MethodChannels[channelIndex].MethodCalibration.ConversionFactor;
                        originalConc *= convFactor;
                        string final = m_activeConfig.ConfigData.MethodChannels[channelIndex].MethodCalibration.FinalUnits;

                        if (string.IsNullOrEmpty(repResult.Flag))
                        {
                            repResult.Flag = SyviRix.LocalizedStrings.GetLocalizedString("IDS_ORIG_CONC") + ": " + originalConc.ToString("F4") + " " + final;
                            break;
                        }
                        
                        if (!repResult.Flag.Contains(SyviRix.LocalizedStrings.GetLocalizedString("IDS_ORIG_CONC")))
                        {
                            repResult.Flag = repResult.Flag + ", " + SyviRix.LocalizedStrings.GetLocalizedString("IDS_ORIG_CONC") + ": " + originalConc.ToString("F4") + " " + final;
                            break;
                        }

                        // When the flag already holds the original-concentration label, everything
                        // after the first colon in the whole flag is replaced by the new value and
                        // units.
                        if (repResult.Flag.Contains(SyviRix.LocalizedStrings.GetLocalizedString("IDS_ORIG_CONC")))
                        {
                            // value exists in the flag
                            // It needs to be replaced
                            string oriFlag = repResult.Flag;
                            int separatorIndex = oriFlag.IndexOf(':');
                            string newBase = separatorIndex >= 0 ? oriFlag.Substring(0, separatorIndex).Trim() : oriFlag;

                            repResult.Flag = newBase + ": " + originalConc.ToString("F4") + " " + final;
                            break;
                        }
                        break;
                }
            }

            // Statistics are refreshed after the concentrations so the channel averages include
            // this replicate. The MDL check further down compares against those averages.
            if (splChResult != null)
            {
                AddLogMessage(channelIndex, "Calculating statistics...");

                splChResult.UpdateStatistics();
            }

            // Spike and dilution samples are compared with a reference sample that comes earlier
            // in the sequence. This is only done on the last replicate and only when the method
            // has an included QC row for this sample type.
            if (splResult.SampleType == SampleType.MDil || splResult.SampleType == SampleType.MS ||
                splResult.SampleType == SampleType.EP || splResult.SampleType == SampleType.KCLMDil ||
                splResult.SampleType == SampleType.WBCMS || splResult.SampleType == SampleType.WBCMDil ||
                splResult.SampleType == SampleType.RBCMS || splResult.SampleType == SampleType.RBCMDil ||
                splResult.SampleType == SampleType.PLTMS || splResult.SampleType == SampleType.PLTMDil)
            {
                // we need to find the SPL value.
                // that exists above this spl value
                // If not found, no need of updation

                var spl = GetSPLResultForMSMSD(splResult);
                if (spl != null)
                {
                    var chSPLRes = spl.GetSampleChannelResult(channelIndex);
                    
                    string Mreplicate_Conc = string.Empty;
                    if (repResult.RepNo == splResult.NumReps)
                    {
                        double diffpercentage = 0;
                        var qcRow = m_activeConfig.ConfigData.GetRSTMethodChannel(channelIndex).MethodQualityControl.QCRows.FirstOrDefault(p => (p.SampleType == splResult.SampleType) && p.Included == true);
                        
                        if (qcRow != null)
                        {
                            double M_ConcByArea_Avg = 0;
                            double M_ConcByHeight_Avg = 0;
                            for (int i = 0; i < splChResult.ReplicateResults.Count; i++)
                            {
                                M_ConcByArea_Avg += splChResult.ReplicateResults[i].ConcByArea;
                                M_ConcByHeight_Avg += splChResult.ReplicateResults[i].ConcByHeight;
                            }
                            // Averages every replicate result of this channel for the spiked
                            // sample before subtracting the reference sample's channel average.
                            M_ConcByArea_Avg = M_ConcByArea_Avg / splChResult.ReplicateResults.Count;
                            M_ConcByHeight_Avg = M_ConcByHeight_Avg / splChResult.ReplicateResults.Count;
                            

                            // The percentage is |(spike average − reference average − target) /
                            // target| × 100. With averages 15 and 5 and a target of 10 it is 0%. A
                            // target of 0 leaves both the percentage at 0 and the difference text
                            // empty, which produces the pass label.
                            if (qcRow != null && qcRow.TargetConcentration != 0)
                            {
                                if (m_activeConfig.ConfigData.GetRSTMethodChannel(channelIndex).MethodPeakSettings.MeasurePeak == MeasurePeakBy.Area)
                                {
                                    diffpercentage = Math.Abs(((M_ConcByArea_Avg - chSPLRes.AvgConcByArea) - qcRow.TargetConcentration) / qcRow.TargetConcentration * 100);
                                    Mreplicate_Conc = Math.Round((M_ConcByArea_Avg - chSPLRes.AvgConcByArea), 3).ToString();
                                }
                                    
                                else
                                {
                                    diffpercentage = Math.Abs(((M_ConcByHeight_Avg - chSPLRes.AvgConcByHeight) - qcRow.TargetConcentration) / qcRow.TargetConcentration * 100);
                                    Mreplicate_Conc = Math.Round((M_ConcByHeight_Avg - chSPLRes.AvgConcByHeight), 3).ToString();
                                }
                                    
                            }

                            // The flag reads like "MS: 10 : 0% (<pass text>)" and is appended to
                            // any existing replicate flag, then copied to the channel.
                            if (diffpercentage <= qcRow.Tollerence)
                            {
                                Mreplicate_Conc = splResult.SampleType.ToString() + ": " + Mreplicate_Conc + " : " + Math.Round(diffpercentage, 1) + "% (" + SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_PASS") + ")";
                            }
                            else
                            {
                                Mreplicate_Conc = splResult.SampleType.ToString() + ": " + Mreplicate_Conc + " : " + Math.Round(diffpercentage, 1) + "% (" + SyviRix.LocalizedStrings.GetLocalizedString("IDS_SELFTEST_FAIL") + ")";
                            }
                                
                            

                            if(!string.IsNullOrEmpty(repResult.Flag))
                                repResult.Flag = string.Format("{0}, {1}",repResult.Flag, Mreplicate_Conc);
                            else
                                repResult.Flag = Mreplicate_Conc;

                            splChResult.Flag = repResult.Flag;
                        }
                    }                        
                }
            }

            // QC runs before the over-range check, so the "QC Fail" it writes can then get an OOR
            // message appended.
            if (updateStatistics)
            {
                var mth = m_activeConfig.ConfigData.GetRSTMethodChannel(channelIndex);
                CheckForQualityControl(mth, splResult, ref splChResult, ref repResult);
                CheckForOverRangeSample(mth, splResult, ref splChResult, ref repResult);
            }

            // The MDL check runs on the last replicate of every type except ZERO and the
            // standards. Online results read the method channel from the active config; offline
            // results read it from the offline result's stored method.
            if (repResult.RepNo == splResult.NumReps && IsSampleTypeAllowedForMDLComparison(splResult.SampleType))
            {
                RSTMethodChannel mthch = null;
                if (IsOnline)
                {
                    mthch = this.m_activeConfig.ConfigData.GetRSTMethodChannel(channelIndex);
                }
                else
                {
                    mthch = TALRARIO.Model.Results.OfflineActiveResult.Instance.RSTData.m_Method.MethodChannels[channelIndex];
                }

                if (mthch.MethodQualityControl.EnableMDL)
                {
                    CheckForNonDetetcedSample(mthch, splResult, ref splChResult, ref repResult);
                }
            }


            // The peak is given the corrected values and times so that handlers and AddPeakData
            // see what the replicate holds.
            peakInfo.PeakHeight = repResult.Height;
            peakInfo.PeakArea = repResult.Area;
            peakInfo.StartTime = repResult.AnalysisStartTime;
            peakInfo.EndTime = repResult.AnalysisEndTime;
            if (peakInfo.MarkingType == Marking.Manual)
            {
                // repResult.Flag may be null or empty when a peak is manually marked.
                if (repResult.Flag == null || !repResult.Flag.Contains("Manually Edited"))
                {
                    if (!string.IsNullOrEmpty(repResult.Flag))
                    {
                        repResult.Flag = string.Format("{0}, Manually Edited", repResult.Flag);
                    }
                    else
                    {
                        repResult.Flag = "Manually Edited";
                    }
                }
            }
            
            peakInfo.Flags = repResult.Flag;
            
            // Raised before AddPeakData, so any change a handler makes to peakInfo through ref is
            // stored. Logging and the change notification follow.
            if (OnPeakInfoAssignedForReplicate != null)
            {
                OnPeakInfoAssignedForReplicate(null, splResult.SeqRowId, channelIndex, repResult.RepNo, ref peakInfo);
            }

            m_activeResult.AddPeakData(channelIndex, peakInfo, repResult.ConcByHeight, splChResult.AvgConcByHeight, repResult.ConcByArea, splChResult.AvgConcByArea,
                repResult.Flag);
            
            LogResult(splResult, splChResult, repResult, hlcAvg, lhcAvg);
            NotifyOnResultChanged(ResultChangeType.ReplicateChanged, ResultChangeParam.Updated);
            return true;
        }

        /// <summary>
        /// Finds the reference sample for a spike or dilution among the earlier sequence rows.
        /// FirstOrDefault returns the earliest match, not the nearest one: with SPL rows 1 and 4
        /// and an MS at row 6, row 1 is used. MDil and MS also require the same sample name, while
        /// the other families match on type alone. Any other sample type returns null.
        /// </summary>
        private SampleResult GetSPLResultForMSMSD(SampleResult splResult)
        {
            SampleResult sResult = null;
            if (splResult.SampleType == SampleType.MDil || splResult.SampleType == SampleType.MS)
                sResult = m_currentSequenceResult.SampleResults.FirstOrDefault(p => p.SampleType == SampleType.SPL &&
            p.SplName == splResult.SplName && p.SeqRowId < splResult.SeqRowId);
            else if (splResult.SampleType == SampleType.EP || splResult.SampleType == SampleType.KCLMDil)
                sResult = m_currentSequenceResult.SampleResults.FirstOrDefault(p => p.SampleType == SampleType.KCL
                && p.SeqRowId < splResult.SeqRowId);
            else if (splResult.SampleType == SampleType.WBCMS || splResult.SampleType == SampleType.WBCMDil)
                sResult = m_currentSequenceResult.SampleResults.FirstOrDefault(p => p.SampleType == SampleType.WBC
                && p.SeqRowId < splResult.SeqRowId);
            else if (splResult.SampleType == SampleType.RBCMS || splResult.SampleType == SampleType.RBCMDil)
                sResult = m_currentSequenceResult.SampleResults.FirstOrDefault(p => p.SampleType == SampleType.RBC
                && p.SeqRowId < splResult.SeqRowId);
            else if (splResult.SampleType == SampleType.PLTMS || splResult.SampleType == SampleType.PLTMDil)
                sResult = m_currentSequenceResult.SampleResults.FirstOrDefault(p => p.SampleType == SampleType.PLT
                && p.SeqRowId < splResult.SeqRowId);

            return sResult;
        }

        /// <summary>
        /// ZERO and the standards STD1–STD12 are excluded from the MDL comparison; every other type
        /// is allowed.
        /// </summary>
        private bool IsSampleTypeAllowedForMDLComparison(SampleType sampleType)
        {
            switch(sampleType)
            {
                case SampleType.ZERO:
                case SampleType.STD1:
                case SampleType.STD2:
                case SampleType.STD3:
                case SampleType.STD4:
                case SampleType.STD5:
                case SampleType.STD6:
                case SampleType.STD7:
                case SampleType.STD8:
                case SampleType.STD9:
                case SampleType.STD10:
                case SampleType.STD11:
                case SampleType.STD12:
                    return false;

                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds Height and Area for the replicate at currentPeakIndex. They are first reset to
        /// the actual values, then corrected using the previous peak's actual values when
        /// correction to all samples is enabled. Statistics are refreshed after each change. It
        /// returns false only when a peak lookup fails.
        /// </summary>
        public virtual bool UpdateCOCorrectedHeightArea(int channelIndex, int currentPeakIndex)
        {
            SampleResult splResult;
            SampleChannelResult splChResult;
            ReplicateResult repResult;

            if (!GetResultsForPeak(channelIndex, currentPeakIndex, out splResult, out splChResult,
                out repResult))
            {
                return false;
            }

            if (splResult == null)
            {
                DebugLog.Add("Spl result not found");
                return false;
            }

            if (splChResult == null)
            {
                DebugLog.Add("Spl Channel result not found");
                return false;
            }

            if (repResult == null)
            {
                DebugLog.Add("ERROR: Replicate is not found in Result Handler for channel =" + channelIndex);
                return false;
            }

            repResult.Height = repResult.ActualHeight;
            repResult.Area = repResult.ActualArea;
            splChResult.UpdateStatistics();


            SampleResult splResultPrev;
            SampleChannelResult splChResultPrev;
            ReplicateResult repResultPrev;

            // Calibration and CO samples keep their raw values.
            switch (splResult.SampleType)
            {
                case SampleType.Cal:
                case SampleType.CO:
                case SampleType.COZero:
                    return true;
                default:
                    break;
            }
            
            // A first peak has no earlier peak to correct against.
            if (currentPeakIndex <= 0)
                return true;


            // Previous result is needed
            if (!GetResultsForPeak(channelIndex, currentPeakIndex - 1, out splResultPrev, out splChResultPrev,
                out repResultPrev))
            {
                return false;
            }

            if (repResultPrev != null)
            {
                TALRARIO.Model.Calibration.CalibAna calibAna = m_calibrationHandler.ActiveCalibration.GetCalibAna(channelIndex);
                if (calibAna != null)
                {
                    RSTMethodPeakSettings peakData = m_activeConfig.ConfigData.GetPeakSettings(channelIndex);

                    if (peakData != null && peakData.CarryOverCorrectionToAllSamples)
                    {
                        // The calibration derives the corrected value from this peak's actual
                        // value and the previous peak's actual value, for height and for area
                        // separately.
                        repResult.Height = calibAna.GetCOCorrectedValue(repResult.ActualHeight, repResultPrev.ActualHeight);
                        repResult.Area = calibAna.GetCOCorrectedValue(repResult.ActualArea, repResultPrev.ActualArea);
                    }
                    else // Use the un-corrected value
                    {
                        repResult.Height = repResult.ActualHeight;
                        repResult.Area = repResult.ActualArea;
                    }

                    // Now update the new statistic
                    splChResult.UpdateStatistics();
                }
                else
                {
                    // Reached when the channel has no calibration. The raw and adjusted values,
                    // which are equal after the reset above, are only logged.
                    DebugLog.Add("No previous data found.\t" +
                        "Actual height:"
                        + repResult.ActualHeight.ToString()
                        + "\tAdjusted height:"
                        + repResult.Height.ToString()
                        );

                    DebugLog.Add("No previous data found.\t" +
                        "Actual area:"
                        + repResult.ActualArea.ToString()
                        + "\tAdjusted area:"
                        + repResult.Area.ToString()
                        );
                }
            }

            return true;
        }
        #endregion

        #region Logging
        /// <summary>
        /// Writes to a channel's CSV only when PCSettings.EnableDebugLog is on. An index outside
        /// 0–5 goes to the global debug log instead.
        /// </summary>
        private void AddLogMessage(int channelIndex, string message)
        {
            if (!ActiveConfig.PCSettings.EnableDebugLog)
                return;

            if (channelIndex < 0 || channelIndex >= 6)
            {
                DebugLog.Add("Invalid channel index " + channelIndex + ": [MSG] - " + message);
                return;
            }

            m_resultLogFile[channelIndex].AddLine(message);
        }

        /// <summary>
        /// Writes one CSV row per replicate with the channel number 1-based. When RepNo reaches
        /// NumReps, a second line with the channel's average height, area and concentration by
        /// height follows.
        /// </summary>
        private void LogResult(SampleResult splResult, SampleChannelResult channelResult, ReplicateResult replResult
            , double hlcAvg, double lhcAvg)
        {
            if (!ActiveConfig.PCSettings.EnableDebugLog)
                return;

            string strMsg = "," + splResult.SeqRowId + ","
                        + splResult.SampleType + ","
                        + splResult.NumReps + ","
                        + (channelResult.ChannelIndex + 1) + ","
                        + replResult.RepNo + ","
                        + replResult.PeakId + ","
                        + replResult.ActualHeight + ","
                        + replResult.ActualArea + ","
                        + hlcAvg + "," + lhcAvg + ","
                        + replResult.Height + ","
                        + replResult.Area + ","
                        + replResult.ConcByHeight + ","
                        + replResult.ConcByArea;


            if (replResult.RepNo >= splResult.NumReps)
            {
                strMsg += "\n," + splResult.SeqRowId + ","
                + splResult.NumReps + ","
                + (channelResult.ChannelIndex + 1) + ",Avg,,"
                + channelResult.AvgHeight + ","
                + channelResult.AvgArea + ","
                + channelResult.AvgConcByHeight;
            }
            AddLogMessage(channelResult.ChannelIndex, strMsg);
        }

        /// <summary>
        /// The sequence counts as complete when no linker is in the Running state; any other state
        /// counts as finished.
        /// </summary>
        public bool IsSequenceComplete()
        {
            bool bComplete = true;

            for (int i = 0; i < 6; i++)
            {
                if (m_resultPeakLinkers[i].State == ResultPeakLinker.LinkerState.Running)
                {
                    bComplete = false;
                    break;
                }
            }
            return bComplete;
        }
        #endregion

        #region RST Updates
        private void SetCalibrationToRSTData()
        {
            m_activeResult.SetCalibration();
        }

        private void SetSampleTableToRSTData()
        {
            m_activeResult.SetSampleTable(TALRARIO.Model.Sequence.ActiveSequence.Sequence);
        }

        /// <summary>
        /// Collects the enabled channel indices in ascending order into an array of
        /// ActiveDetectorCount entries. With channels 0 and 2 enabled and a count of 2 this gives
        /// [0, 2]. Slots left unfilled stay 0.
        /// </summary>
        private void SetNumChannelsToRST()
        {
            int[] m_ChannelIndex = new int[this.ActiveConfig.ActiveDetectorCount];
            
            int cnt = 0;
            for (int i = 0; i < 6; i++)
            {
                if (i >= this.ActiveConfig.MethodChannels.Count)
                {
                    continue;
                }

                if (this.ActiveConfig.MethodChannels[i].Enabled)
                {
                    // for now ch order is assigned by their index
                    m_ChannelIndex[cnt++] = i;
                }
            }

            m_activeResult.SetChannelIndices(m_ChannelIndex);
        }

        /// <summary>
        /// Returns the enabled channel indices, ascending, from the first six method channels.
        /// </summary>
        protected List<int> GetActiveChannelIndex()
        {
            List<int> lstRet = new List<int>();
            int[] m_ChannelIndex = new int[this.ActiveConfig.ActiveDetectorCount];

            int cnt = 0;
            for (int i = 0; i < 6; i++)
            {
                if (i >= this.ActiveConfig.MethodChannels.Count)
                {
                    continue;
                }

                if (this.ActiveConfig.MethodChannels[i].Enabled)
                {
                    // for now ch order is assigned by their index
                    m_ChannelIndex[cnt++] = i;
                    lstRet.Add(i);
                }
            }

            return lstRet;
        }
        #endregion

        #region Request/Check for Peak Result

        /// <summary>
        /// Falls back to SPL when the peak cannot be matched to a sample.
        /// </summary>
        public SampleType GetSplTypeForPeak(int channelIndex, int peakIndex)
        {
            SampleResult sl;
            SampleChannelResult ch;
            ReplicateResult rep;

            if (GetResultsForPeak(channelIndex, peakIndex, out sl, out ch, out rep))
            {
                if (sl != null)
                {
                    return sl.SampleType;
                }
                else
                {
                    return SampleType.SPL;
                }
            }
            else
                return SampleType.SPL;
        }

        /// <summary>
        /// Peak indices count replicates continuously over the whole sequence. With NumReps 3, 2
        /// and 3, peaks 0–2 belong to sample 0 and 3–4 to sample 1, so peak 4 is sample 1,
        /// replicate 2. Every sample visited gets its SequenceRow and SampleType refreshed from the
        /// sequence row at the same index. On a false return the out values may be partly filled.
        /// </summary>
        public bool GetResultsForPeak(int channelIndex, int peakIndex, out SampleResult splResult, out SampleChannelResult splChResult, out ReplicateResult repResult)
        {
            splResult = null;
            splChResult = null;
            repResult = null; 

            int nTotalCalcRepCount = 0;

            for(int i = 0 ; i < CurrentSequenceResult.SampleResults.Count; i++)
            {
                CurrentSequenceResult.SampleResults[i].SequenceRow = this.Sequence.Rows[i];
                splResult = CurrentSequenceResult.SampleResults[i];
                if (splResult == null)
                    return false;

                if (this.m_sequence != null)
                {
                    if (i < this.m_sequence.Rows.Count)
                    {
                        splResult.SampleType = this.m_sequence.Rows[i].SampleType;
                    }
                }

                // Skips whole samples until the peak index falls inside this sample's replicate
                // range.
                int nNextSamplTotalCount = nTotalCalcRepCount + splResult.NumReps;
                if (peakIndex >= nNextSamplTotalCount)
                {
                    nTotalCalcRepCount = nNextSamplTotalCount;
                    continue;
                }

                // needed replicate is found
                splChResult = splResult.GetSampleChannelResult(channelIndex);
                if (splChResult == null)
                {
                    return false;
                }

                // A match is only found if the replicate already exists in the channel's replicate
                // list. Replicates are fetched by 1-based number.
                for (int nRep = 0; nRep < splChResult.ReplicateResults.Count; nRep++)
                {
                    if (nTotalCalcRepCount == peakIndex)
                    {
                        repResult = splChResult.GetReplicateResult(nRep + 1);
                        return true;
                    }

                    nTotalCalcRepCount++;
                }
            }

            return false;
        }
        #endregion

        #region Peak routines
        /// <summary>
        /// Returns null for an index outside the calculator list and logs the error.
        /// </summary>
        public PeakIntegrater.PeakCalculator PeakCalculator(int channelIndex)
        {
            if (channelIndex < 0 || channelIndex >= m_peakCalculators.Count)
            {
                FileDbHandler.DebugLog.Add("ERROR: Channel index is not valid (" + channelIndex + "), Max Detector Count = " + 6);
                return null;
            }

            return m_peakCalculators[channelIndex];
        }

        /// <summary>
        /// Integrates peaks with the method's peak settings and the stored fixed baseline value,
        /// then post-processes each output peak. Under the static baseline method, a fixed baseline
        /// is taken from STD3 or ZERO peaks or from manual baseline entries. The peak's height and
        /// area are then recomputed, and the value is kept for later calls. Under the linear method
        /// the end baseline is flattened to the start value.
        /// </summary>
        public bool CalculatePeaks(int channelIndex, List<double> xValues, List<double> yValues,
        bool enableDebug,
        List<PeakIntegrater.PeakInfo> peakListRef, ref List<PeakIntegrater.PeakInfo> peakListOut, Dictionary<int, int> PauseTimeList = null)
        {
            if (channelIndex < 0 || channelIndex >= 6)
            {
                return false;
            }

            PeakIntegrater.PeakCalculator pCalc = PeakCalculator(channelIndex);
            if(pCalc == null)
                return false;

            RSTMethodPeakSettings peakSettings = ActiveResult.MethodData.GetPeakSettings(channelIndex);

            bool useFixedBaseline = UseFixedBaseline[channelIndex];
            double fixedBaselineValue = PeakBaselineFixedValues[channelIndex];


            // Peaks whose index reaches the sequence's total replicate count cannot be matched to
            // a replicate, so they are dropped below.
            int sequenceTotalReplicateCount = m_sequence.GetTotalReplicateCount();
            pCalc.CalculatePeaks(peakSettings, xValues, yValues,
            enableDebug,
            false, fixedBaselineValue,
            peakListRef, ref peakListOut, PauseTimeList);


            int fixedBLPeakIndex = -1;
            // Local to this call, so the limit set by an STD3 peak does not carry over into the
            // next call.
            double lastPeakX = 0;
            var rawData = ActiveResult.RSTData.m_Result.GetChannelsData(channelIndex);
            for (int i = 0; i < peakListOut.Count; i++)
            {
                PeakInfo peakInfo = peakListOut[i];
                // removed noise beyond sequence's replicate counts
                if (peakInfo.PeakIndex >= sequenceTotalReplicateCount)
                {
                    peakListOut.Remove(peakInfo);
                    i--;
                }

                // Unmatched peaks come back as SPL, so they take the manual-baseline branch.
                SampleType splType = GetSplTypeForPeak(channelIndex, peakInfo.PeakIndex);
                
                if (peakSettings.AdvancedBaseline == AdvancedBaselineOptions.StaticMethod)
                {
                    // An STD3 peak always sets the baseline to its lowest signal and records its
                    // maximum position. Manual baseline entries at or before that position are no
                    // longer used.
                    if (splType == SampleType.STD3)
                    {
                        useFixedBaseline = true;

                        fixedBaselineValue = peakInfo.LowestSignal;
                        lastPeakX = peakInfo.PeakMaxAtX;
                    }
                    else if (!useFixedBaseline && splType == SampleType.ZERO)
                    {
                        useFixedBaseline = true;

                        fixedBaselineValue = peakInfo.BaseLineStartValue;
                    }
                    else if (rawData != null)
                    {
                        if (rawData.ManualRB.ManualRBInfoData.Count > 0)
                        {
                            //check if there is any valid BL after that peak 
                            for (int fixedInfoIndex = (rawData.ManualRB.ManualRBInfoData.Count - 1); fixedInfoIndex >= 0; fixedInfoIndex--)
                            {
                                if (rawData.ManualRB.ManualRBInfoData[fixedInfoIndex].Time < peakInfo.PeakStartX)
                                {
                                    if (fixedBLPeakIndex != fixedInfoIndex)    //this is a new fixed BL which is not used yet
                                    {
                                        if (rawData.ManualRB.ManualRBInfoData[fixedInfoIndex].Time <= lastPeakX)
                                            break;
                                        fixedBLPeakIndex = fixedInfoIndex;

                                        useFixedBaseline = true;
                                        fixedBaselineValue = rawData.ManualRB.ManualRBInfoData[fixedInfoIndex].BaselineValue;

                                        break;
                                    }
                                    break;  //if it is not a new FixedBL

                                }
                            }
                        }
                    }

                    //recalculation
                    if (useFixedBaseline == true)
                    {
                        peakInfo.BaseLineStartValue = fixedBaselineValue;
                        peakInfo.BaseLineEndValue = fixedBaselineValue;
                        PeakIntegrater.PeakCalculator.CalculatePeakHeightArea(xValues, yValues, ref peakInfo);

                        // Stored per channel, so the next CalculatePeaks call starts with this
                        // baseline active.
                        UseFixedBaseline[channelIndex] = useFixedBaseline;
                        PeakBaselineFixedValues[channelIndex] = fixedBaselineValue;
                    }
                }

                // The linear method only copies the start baseline to the end; height and area are
                // not recomputed here.
                if (peakSettings.AdvancedBaseline == AdvancedBaselineOptions.LinearMethod)
                {
                    peakInfo.BaseLineEndValue = peakInfo.BaseLineStartValue;
                }
            }

            return true;
        }


        #endregion
    }
}
