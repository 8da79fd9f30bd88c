/*
 * Turns the live detector samples of six channels into smoothed, baseline-adjusted traces and
 * finds peaks in them. The static constructor subscribes to OnlineSignalDataCollector. Each
 * incoming sample is stored raw, smoothed according to its channel's peak settings, stored again,
 * offset by the channel baseline and broadcast through OnNewSignalData. While AnalyzerState is
 * Active, the new points are then passed to OnlineResultsHandler, and the peaks it returns are
 * renumbered, stored with the channel and raised through OnNewPeak. ZeroBaseline and ClearData
 * rework the stored traces and re-send them through OnDataModified, and all shared buffers are
 * guarded by one lock object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using FileDbHandler;
using CalibrationCalculator;
using RSTReader;
using SyviRix;
using PeakIntegrater;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using TALRARIO.Controller.Results;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Holds all of its state in static fields, so there is one analyzer per process and every
    /// channel shares the same lock and state.
    /// </summary>
    public static class SignalDataAnalyzer
    {
        #region Events

        /// <summary>
        /// Raised for every sample that survives smoothing, whether or not analysis is active. The
        /// value is the smoothed sample minus the channel baseline, and the index is the one
        /// returned when it was stored.
        /// </summary>
        public delegate void _OnNewSignalData(object sender, int channelIndex, int dataIndex, double signalValue);
        public static event _OnNewSignalData OnNewSignalData;

        /// <summary>
        /// Carries a whole channel's x values and offset-adjusted y values after ZeroBaseline or
        /// ClearData has reworked the stored trace, so listeners can redraw it instead of appending
        /// to it.
        /// </summary>
        public delegate void _OnDataModified(object sender, int channelIndex, List<double> xValues, List<double> yValues);
        public static event _OnDataModified OnDataModified;

        /// <summary>
        /// Raised once per peak found by AnalyzeData, after the peak has been renumbered, stored
        /// and passed to the results handler.
        /// </summary>
        public delegate void _OnNewPeak(object sender, int channelIndex, PeakInfo peakInfo);
        public static event _OnNewPeak OnNewPeak;

        /// <summary>
        /// Only Active lets AnalyzeData run. In Idle and Paused, samples are still stored and
        /// broadcast but no peaks are looked for.
        /// </summary>
        public enum State
        {
            Idle,
            Active,
            Paused,
        }

        public delegate void _OnStateChanged(object sender, State currentState);
        public static event _OnStateChanged OnStateChanged;

        #endregion       

        /// <summary>
        /// Guards both SignalData objects, the calculation buffers and the temporary peak lists
        /// against the collector callback and the public methods. Monitor locks are reentrant, so
        /// the nested locks in ClearData and AnalyzeData do not deadlock.
        /// </summary>
        private static object m_signalDataLock;

        // This stores the incoming RAW signals.
        private static SignalData m_signalData = null;

        // The raw data before smoothing.
        private static SignalData m_rawSignalData = null;

        // To start or pause the analysis.
        private static State m_analyzerState;
        /// <summary>
        /// The setter raises OnStateChanged with a null sender on every assignment, even when the
        /// value does not change.
        /// </summary>
        public static State AnalyzerState
        {
            get
            {
                return m_analyzerState;
            }

            set
            {
                m_analyzerState = value;

                if (OnStateChanged != null)
                {
                    OnStateChanged(null, value);
                }
            }
        }
 
        /// <summary>
        /// Set by StartPauseTime and read by Resume to measure how long the pause lasted. Until
        /// StartPauseTime is called it holds the default DateTime.
        /// </summary>
        private static DateTime pauseStartTime;

        // this is the list of the peaks per channel detected only with the current signals.
        private static List<PeakInfo>[] m_channelPeaks = null;

        // This is for updating the logfiles
        private static FileDbHandler.TextFile m_smoothingLogFile = null;

        // Temporary list for storing the peaks.
        private static List<PeakInfo>[] m_tempPeakList;

        /// <summary>
        /// These buffers grow in AnalyzeData by copying only the points stored since the previous
        /// call. StartAnalysis and ClearData empty them.
        /// </summary>
        private static List<double>[] m_xValuesForCalculation; // To store X values remaining uncalculated
        private static List<double>[] m_yValuesForCalculation; // to store Y values remaining uncalculated        

        /// <summary>
        /// Makes the CSV header row appear once per process, before the first logged line.
        /// </summary>
        private static bool m_isLogHeaderRequired = true;

        // This is to wait for getting the results from all the detectors before calculating the results
        public static Dictionary<int, int> SyncPeakStop { get; set; }

        // This is to get the cycle completion status using cycle time
        public static Dictionary<int, bool> IsLastPeakDetected { get; set; }

        /// <summary>
        /// Runs before first use of the class. The lock object is created before the collector
        /// subscription so that a callback never finds it null, and Initialize then allocates the
        /// data objects. Until that happens, samples are ignored by the null check in the handler.
        /// </summary>
        static SignalDataAnalyzer()
        {
            // These dictionaries start empty. AnalyzeData adds an entry for a channel the first
            // time that channel yields a peak.
            SyncPeakStop = new Dictionary<int, int>();
            IsLastPeakDetected = new Dictionary<int, bool>();

            m_smoothingLogFile = new FileDbHandler.TextFile(ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Logs\\SignalSmoothingLogs.csv");
            
            m_signalDataLock = new object();
          
            OnlineSignalDataCollector.OnNewSignalData += new OnlineSignalDataCollector._OnNewSignalData(OnlineSignalDataCollector_OnNewSignalData);
            
            m_channelPeaks = new List<PeakInfo>[6];

            for (int index = 0; index < 6; index++)
            {
                m_channelPeaks[index] = new List<PeakInfo>();
            }

            Initialize();
        }

        /// <summary>
        /// Runs once per sample delivered by the collector. For example, with no smoothing, a
        /// sample of 5.2 and a stored baseline of 5.0, listeners receive 0.2. With moving-average
        /// smoothing giving 5.1, listeners get 0.1 while the result store still receives 5.2 − 5.0
        /// = 0.2.
        /// </summary>
        private static void OnlineSignalDataCollector_OnNewSignalData(object sender, int channelIndex, double signalValue)
        {
            //Process the data only if the signal data object is initialized

            if (m_signalData != null)
            {
                try
                {
                    // Samples for channels that the active configuration rejects are dropped
                    // before anything is stored.
                    if(!OnlineActiveConfig.Instance.IsValid(channelIndex))
                    { 
                        return; 
                    }

                    double scaledSignalValue = 0.0;
                    double adjustedSignalValue = 0.0;
                    double baselineValue = 0.0;
                    int indexCount = 0;
                    double currentVoltage = 0.0;

                    lock (m_signalDataLock)
                    {
                        // The raw copy is filled first because both smoothing methods read their
                        // window from it. The index it returns is passed to the smoothing call.
                        indexCount = m_rawSignalData.AddData(channelIndex, signalValue);

                        // Do smoothing
                        RSTMethodPeakSettings peakIntegrationSettings = OnlineActiveConfig.DetectorSettings[channelIndex].MethodPeakSettings;
                        switch (peakIntegrationSettings.Smoothing)
                        {
                            case Smoothing.None:
                                scaledSignalValue = signalValue;
                                break;

                            case Smoothing.MovingAverage:
                                int movingAveragePoints = peakIntegrationSettings.MovingAverageSmoothingPoints;
                                
                                // When the smoother returns false, the sample stays in the raw
                                // data only. Nothing is added to the smoothed trace, no event is
                                // raised and no analysis runs. Returning inside the lock releases
                                // it.
                                if (m_rawSignalData.GetSmoothedValue(channelIndex, indexCount, movingAveragePoints, ref scaledSignalValue) == false)
                                {
                                    return;
                                }
                                break;

                            case Smoothing.SavitskyGolay:
                                int sovitskyGolayPoints = peakIntegrationSettings.SavitskyGolaySmoothingPoints;
                                
                                if (m_rawSignalData.GetSovitskySmoothedValue(channelIndex, indexCount, sovitskyGolayPoints, ref scaledSignalValue) == false)
                                {
                                    return;
                                }
                                break;
                        }

                        // From here indexCount refers to the smoothed trace, and that index is
                        // what listeners receive.
                        indexCount = m_signalData.AddData(channelIndex, scaledSignalValue);

                        // A returned index of 0 seeds the channel baseline with this smoothed
                        // value, so the first point sent out is 0.
                        if (indexCount == 0)
                        {
                            m_signalData.SignalDataList[channelIndex].BaseLineOffset = scaledSignalValue;
                        }

                        baselineValue = m_signalData.SignalDataList[channelIndex].BaseLineOffset;

                        // Do base line offset on the detector signal value
                        adjustedSignalValue = (scaledSignalValue - baselineValue);

                        // Audit
                        currentVoltage = signalValue - baselineValue;
                    }

                    // The result store is filled only inside this subscriber check. It gets the
                    // raw sample minus the baseline, while listeners get the smoothed value minus
                    // the baseline.
                    if (OnNewSignalData != null)
                    {
                        // Updating the Data - This is not signal value with detector parameters. Only smoothed, baseline adjusted signals.
                        OnNewSignalData(null, channelIndex, indexCount, adjustedSignalValue);
                        OnlineActiveResult.Instance.AddSignalData(channelIndex, indexCount, currentVoltage); 
                    }

                    // Logging and analysis run outside the lock. AnalyzeData takes the lock again
                    // itself.
                    LogSignalValueComputation(channelIndex, signalValue, scaledSignalValue, baselineValue, adjustedSignalValue);

                    // Analyze this.
                    AnalyzeData(channelIndex);
                }
                catch (Exception ex)
                {
                    // Any exception in storing, smoothing or analysis is logged by its message
                    // only. The sample is then skipped and the collector never sees the error.
                    DebugLog.Add("Error: Exception has occurred in OnlineSignalDataCollector_OnNewSignalData. Desc- " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Replaces every per-channel buffer and both SignalData objects with new empty ones for
        /// six channels, and resets the results handler. It runs from the static constructor and
        /// can be called again to discard all collected data.
        /// </summary>
        public static void Initialize()
        {
            m_xValuesForCalculation = new List<double>[6];
            m_yValuesForCalculation = new List<double>[6];
            m_tempPeakList = new List<PeakInfo>[6];

            m_signalData = new SignalData(6);
            m_rawSignalData = new SignalData(6);

            for (int index = 0; index < 6; index++)
            {
                m_xValuesForCalculation[index] = new List<double>();
                m_yValuesForCalculation[index] = new List<double>();
                m_tempPeakList[index] = new List<PeakInfo>();
            }

            // StartAnalysis also initializes the results handler, so a start that follows this
            // call resets it twice.
            OnlineResultsHandler.Instance.Initialize();
        }

        /// <summary>
        /// To Cleanup the Signal Data
        /// </summary>
        public static void Cleanup()
        {          
        }       

        /// <summary>
        /// To start the process of analyzing the signal data
        /// </summary>
        public static void StartAnalysis()
        {
            // The handlers are reset and given the configured cycle time before any trace is
            // cleared. This way the first sample of the new run meets a prepared results handler.
            OnlineCalibrationHandler.Instance.Initialize();
            OnlineResultsHandler.Instance.Initialize();
            OnlineResultsHandler.Instance.TotalCycleTime = OnlineActiveConfig.Instance.TotalCycleTime;

            lock (m_signalDataLock)
            {
            if (m_signalData != null)
            {
                // Only the stored points are cleared here. Unlike ClearData, offsets are not reset
                // through ClearOffsets.
                m_signalData.Clear();
            }

            if (m_rawSignalData != null)
            {
                m_rawSignalData.Clear();
            }     
                        
            // Every one of the six channels gets a Savitzky-Golay index of -1, and below each
            // moving-average index is reset through the raw data. Both smoothers therefore start
            // over with the new run.
            SovitskyGolay.CurrentIndexes = new Dictionary<int, int> { { 0, -1 }, { 1, -1 }, { 2, -1 }, { 3, -1 }, { 4, -1 }, { 5, -1 } };

            for (int index = 0; index < 6; index++)
            {
                if (index >= 0 && index < m_xValuesForCalculation.Length)
                {
                    m_rawSignalData.InitializeMACurrentIndex(index);
                    // Emptying the calculation buffers lets AnalyzeData copy again from index 0 of
                    // the freshly cleared traces.
                    m_xValuesForCalculation[index].Clear();
                    m_yValuesForCalculation[index].Clear();
                }
            }
            }

            // The state changes last, after every buffer has been cleared, so AnalyzeData never
            // runs on data left over from the previous run.
            AnalyzerState = State.Active;

            LogSignalValueComputation("Analysis started.....");
        }

        /// <summary>
        /// Method to Pause Analysis
        /// </summary>
        public static void PauseAnalysis()
        {
            // Samples keep arriving and being stored while paused. When the state returns to
            // Active, the next AnalyzeData call copies all points gathered during the pause in one
            // pass.
            AnalyzerState = State.Paused;
        }

        /// <summary>
        /// To Stop the analysis.
        /// </summary>
        public static void StopAnalysis()
        {
            // OnStateChanged fires before the results handler is stopped.
            AnalyzerState = State.Idle;

            OnlineResultsHandler.Instance.Stop();
        }

        /// <summary>
        /// Needs ActiveChannelIndex to be set and StartPauseTime to have been called. It does not
        /// change AnalyzerState, so callers set that separately.
        /// </summary>
        public static void Resume()
        {
            for (int index = 0; index < ActiveChannelIndex.Count; index++)
            {
                PeakCalculator currentPeakCalculator = OnlineResultsHandler.Instance.PeakCalculator(ActiveChannelIndex[index]);
                TimeSpan diff = DateTime.Now - pauseStartTime;
                // The fraction of a second is truncated, so a pause of 90.7 seconds is reported as
                // 90.
                int diffInSec = (int)diff.TotalSeconds;
                ChannelSignalData channelData = m_signalData.SignalDataList[ActiveChannelIndex[index]];

                int pauseTime = 0;
                // Adds up the positive PauseTime values of the peaks already stored for the
                // channel. For peaks with pause times of 5, 0 and 12, the total is 17.
                foreach (PeakInfo pi in channelData.PeakInfos)
                {
                    if (pi.PauseTime > 0)
                    {
                        pauseTime += pi.PauseTime;
                    }
                }

                // Each active channel's calculator receives both the length of the current pause
                // and the pause time already booked on its peaks.
                currentPeakCalculator.Resume(diffInSec, pauseTime);
            }             
        }

        public static void StartPauseTime()
        {
            pauseStartTime = DateTime.Now;
        }

        public static void SequenceStop()
        {
            // The keys are copied to a list first, so each value can be rewritten while iterating
            // without touching the dictionary's own key collection.
            var keys = new List<int>(SyncPeakStop.Keys);
            foreach (int detKey in keys)
            {
                SyncPeakStop[detKey] = 0;
            }

            var keys2 = new List<int>(IsLastPeakDetected.Keys);
            foreach (int detKey in keys2)
            {
                IsLastPeakDetected[detKey] = false;
            }

            // Unlike Resume and PauseTriggered, this method tolerates a null ActiveChannelIndex.
            if (ActiveChannelIndex != null)
            {
                for (int index = 0; index < ActiveChannelIndex.Count; index++)
                {
                    OnlineResultsHandler.Instance.PeakCalculator(ActiveChannelIndex[index]).StopWaitingForResume();
                }
            }
        }

        public static List<int> ActiveChannelIndex { get; set; }

        public static void PauseTriggered()
        {
            // ActiveChannelIndex must be set before this is called, otherwise Count throws.
            for (int index = 0; index < ActiveChannelIndex.Count; index++)
            {
                OnlineResultsHandler.Instance.PeakCalculator(ActiveChannelIndex[index]).PauseTriggered();
            }
        }

        /// <summary>
        /// Each channel is handled under its own lock pass, so samples from the collector may be
        /// stored between two channels.
        /// </summary>
        public static void ZeroBaseline(int baseLineTime)
        {
            LogSignalValueComputation("Zero Baseline ..... started");

            for (int channelNo = 0; channelNo < m_signalData.SignalDataList.Count; channelNo++)
            {
                lock (m_signalDataLock)
                {
                    ChannelSignalData channelData = m_signalData.SignalDataList[channelNo];

                    // The baseline offset is calculated before the channel is re-sent, so listeners
                    // receive the values adjusted by it.
                    CalculateBaselineOffset(baseLineTime, ref channelData);
                    // The result store for the channel is emptied before the re-send. Points are
                    // added back only when OnDataModified has a subscriber.
                    OnlineActiveResult.Instance.ClearSignalData(channelNo);

                    if (OnDataModified != null)
                    {
                        List<double> tempXValues = new List<double>();
                        List<double> tempYValues = new List<double>();

                        tempXValues.AddRange(channelData.XValues);

                        double lastXValue = 0.0;

                        if (tempXValues.Count > 0)
                        {
                            lastXValue = tempXValues[tempXValues.Count - 1];
                        }

                        foreach (double signalValue in channelData.YValues)
                        {
                            // Each stored y value is reduced by the new offset. With a baseline
                            // time of 3 and values 2, 4, 6, 8, the offset is 4 and listeners
                            // receive −2, 0, 2, 4.
                            tempYValues.Add(signalValue - channelData.BaseLineOffset);
                            OnlineActiveResult.Instance.AddSignalData(channelNo, lastXValue, signalValue - channelData.BaseLineOffset); 
                        }

                        OnDataModified(null, channelNo, tempXValues, tempYValues);
                    }
                }
            }           

            LogSignalValueComputation("Zero Baseline..... done");
        }

        /// <summary>
        /// Method to calculate the base line offset, by using last N values of the signal data
        /// </summary>
        /// <param name="baselineTime">Number of points to consider for baseline offset calculation</param>
        /// <param name="channelData">The channel data object for which the base line offset should be calculated</param>
        private static void CalculateBaselineOffset(int baselineTime, ref ChannelSignalData channelData)
        {
            // The mean is taken over the first min(baselineTime, count) stored values, starting at
            // index 0. A channel with no values, or a baselineTime of 0 or less, gets an offset of
            // 0.
            string message = "Channel = " + channelData.ChannelIndex.ToString() + "\nSignals:\n";

            List<double> signalValues = channelData.YValues;
            double avgValue = 0.0;
            int valuesConsidered = 0;
            for (int index = 0; index < signalValues.Count && index < baselineTime; index++)
            {
                message += signalValues[index].ToString() + "\n";
                avgValue += signalValues[index];
                valuesConsidered++;
            }
            if (valuesConsidered > 0)
            {
                avgValue = avgValue / valuesConsidered;
            }

            message += "Avg = " + avgValue.ToString() + "\n";

            // New samples and later AnalyzeData passes subtract this offset. Points already copied
            // into the calculation buffers keep the offset that was in force when they were
            // copied.
            channelData.BaseLineOffset = avgValue;

            if (OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog)
            {
                // A new TextFile object for the baseline log is created on each call while debug
                // logging is enabled.
                FileDbHandler.TextFile file = new FileDbHandler.TextFile(SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Logs\\BaselineCalculationLog.txt");
                file.AddLine(message);
            }
        }

        /// <summary>
        /// Clears only the smoothed trace and its offsets. The raw trace and the smoothers'
        /// positions are left as they are.
        /// </summary>
        public static void ClearData()
        {
            lock (m_signalDataLock)
            {
                m_signalData.Clear();

                // Required to be reset the offset.
                m_signalData.ClearOffsets();

                // Clear the values for calculation also.
                for (int index = 0; index < 6; index++)
                {
                    m_xValuesForCalculation[index].Clear();
                    m_yValuesForCalculation[index].Clear();
                }

                for (int channelNo = 0; channelNo < m_signalData.SignalDataList.Count; channelNo++)
                {
                    lock (m_signalDataLock)
                    {
                        ChannelSignalData channelData = m_signalData.SignalDataList[channelNo];

                        // With the offset at 0, the values re-sent below are the stored values
                        // unchanged.
                        channelData.BaseLineOffset = 0.0;

                        if (OnDataModified != null)
                        {
                            List<double> tempXValues = new List<double>();
                            List<double> tempYValues = new List<double>();

                            tempXValues.AddRange(channelData.XValues);

                            foreach (double signalValue in channelData.YValues)
                            {
                                tempYValues.Add(signalValue - channelData.BaseLineOffset);
                            }

                            OnDataModified(null, channelNo, tempXValues, tempYValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is the main method that takes care of calculation whether a peak is found or not, 
        /// and if so, perform the integration
        /// </summary>
        /// <param name="channelIndex">Index of the channel to analyze</param>
        private static void AnalyzeData(int channelIndex)
        {
            // Check if it is in analysing mode.
            if (AnalyzerState != State.Active)
            {
                // Leaving early also leaves the calculation buffers untouched. This lets the next
                // active call catch up on every point stored in the meantime.
                return; // Not analyzing
            }

            RSTMethodPeakSettings peakSettings = OnlineActiveConfig.DetectorSettings[channelIndex].MethodPeakSettings;

            // The temporary list is emptied on every active call, so it only ever holds peaks
            // reported by the current CalculatePeaks call.
            m_tempPeakList[channelIndex].Clear();

            lock (m_signalDataLock)
            {
                ChannelSignalData tempChannelData = m_signalData.SignalDataList[channelIndex];

                for (int index = m_xValuesForCalculation[channelIndex].Count; index < tempChannelData.XValues.Count; index++)
                {
                    m_xValuesForCalculation[channelIndex].Add(tempChannelData.XValues[index]);
                    // Each point is adjusted by the offset current at the moment it is copied.
                    m_yValuesForCalculation[channelIndex].Add(tempChannelData.YValues[index] - tempChannelData.BaseLineOffset);
                }

                int startedRepCount = OnlineResultsHandler.Instance.GetStartedRepCount(channelIndex);
                
                // The calculator is told how many replicates have started, which is the number of
                // peaks it should expect for this channel.
                OnlineResultsHandler.Instance.PeakCalculator(channelIndex).PeakToBeDetected = startedRepCount;
            }

            int reps = OnlineResultsHandler.Instance.GetStartedRepCount(channelIndex);

            lock (m_signalDataLock)
            {
            // The accumulated buffers are passed in full, and peaks come back through the
            // temporary list passed by reference. Processing continues only when the call returns
            // true and the list is not empty.
            if (OnlineResultsHandler.Instance.CalculatePeaks(channelIndex,
                m_xValuesForCalculation[channelIndex],
                m_yValuesForCalculation[channelIndex],
                /*needToCalculateTailing*/ true,
                        null, ref m_tempPeakList[channelIndex], null) == true)
            {
                if (m_tempPeakList[channelIndex] != null && m_tempPeakList[channelIndex].Count > 0)
                {
                    lock (m_signalDataLock)
                    {
                        DebugLog.Add(string.Format("SignalDataAnalyzer::AnalyzeData: m_tempPeakList[{0}].Count: {1}", channelIndex, m_tempPeakList[channelIndex].Count.ToString()));
                        ChannelSignalData channelData = m_signalData.SignalDataList[channelIndex];
                        for (int peakLoop = 0; peakLoop < m_tempPeakList[channelIndex].Count; peakLoop++) 
                        {
                            PeakInfo peakInfo = m_tempPeakList[channelIndex][peakLoop];

                            DebugLog.Add(string.Format("SignalDataAnalyzer::AnalyzeData: peak.PeakIndex:{0} for channel:{1}", peakInfo.PeakIndex.ToString(), channelIndex));

                            // decreaseing peakindex with ignorepeak number count
                            if (OverRangeSequenceHandler.Instance.GetIgnoredPeaksCount(channelIndex) > 0)
                            {
                                // Peaks ignored by the over-range handling are subtracted from the
                                // index. For example, a detected index of 4 with 2 ignored peaks
                                // becomes 2 and is named "3".
                                peakInfo.PeakIndex = peakInfo.PeakIndex - OverRangeSequenceHandler.Instance.GetIgnoredPeaksCount(channelIndex);
                                DebugLog.Add(string.Format("SignalDataAnalyzer::AnalyzeData: peak.PeakIndex changed to :{0} for channel:{1}", peakInfo.PeakIndex.ToString(), channelIndex));
                            }
                            peakInfo.PeakName = (peakInfo.PeakIndex + 1).ToString();

                            // The channel's temporary baseline follows the end baseline of the
                            // latest peak in the list.
                            channelData.TempBaselineValue = peakInfo.BaseLineEndValue;

                            channelData.PeakInfos.Add(peakInfo);
                            // The last-peak flag is set to true only when the stored peak count
                            // equals the started replicate count and no over-range result is
                            // pending. If the counts differ it is set to false. If the counts
                            // match but a result is pending, it is left unchanged.
                            if (OnlineResultsHandler.Instance.GetStartedRepCount(channelIndex) == channelData.PeakInfos.Count)
                            {
                                if (!OverRangeSequenceHandler.Instance.WaitingForResult)
                                {
                                    IsLastPeakDetected[channelIndex] = true;
                                }
                            }
                            else
                            {
                                IsLastPeakDetected[channelIndex] = false;
                            }

                            // The peak is handed over by reference, so the handler's changes to it
                            // are what gets rounded and raised below.
                            OnlineResultsHandler.Instance.SetPeakInfoForReplicate(channelIndex, ref peakInfo, true);

                            // Send in an event that data has been modified.
                            if (OnNewPeak != null)
                            {
                                PeakCalculator peakCalc = OnlineResultsHandler.Instance.PeakCalculator(channelIndex);
                                // The calculator's sync stop time is recorded only when OnNewPeak
                                // has a subscriber. SequenceStop resets these entries to 0.
                                SyncPeakStop[channelIndex] = peakCalc.SyncPeakStopTime;
                                
                                // Area and height are rounded to three decimals, for example
                                // 12.34567 becomes 12.346. The rounded actual values are also
                                // copied into the displayed PeakArea and PeakHeight.
                                peakInfo.PeakAreaActual = Math.Round(peakInfo.PeakAreaActual, 3);
                                peakInfo.PeakArea = peakInfo.PeakAreaActual;

                                peakInfo.PeakHeightActual = Math.Round(peakInfo.PeakHeightActual, 3);
                                peakInfo.PeakHeight = peakInfo.PeakHeightActual;

                                peakInfo.BaseLineStartValue = Math.Round(peakInfo.BaseLineStartValue, 3);
                                peakInfo.BaseLineEndValue = Math.Round(peakInfo.BaseLineEndValue, 3);
                                peakInfo.PeakMaxValue = Math.Round(peakInfo.PeakMaxValue, 3);

                                OnNewPeak(null, channelIndex, peakInfo);
                            }

                        }
                    }
                }
            }
            }
        }

        /// <summary>
        /// For Logging signals/Analysis info.
        /// </summary>
        private static void LogSignalValueComputation(int detectorIndex, double scaledValue, double smoothedValue, double baselineValue, double adjustedSignalValue)
        {
            // Writes one CSV row per sample in the order given by the header. The raw sample goes
            // in the scaled column and the smoothed sample in the smoothed column.
            if (OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog == false)
            {
                return;
            }

            LogSignalValueComputation("" +
                                   detectorIndex.ToString() +
                                   "," + scaledValue.ToString() +
                                   "," + smoothedValue.ToString() +
                                   "," + ((int)baselineValue).ToString() +
                                   "," + adjustedSignalValue.ToString() +
                                   "\n");
        }

        private static void LogSignalValueComputation(string strMsg)
        {
            if (OnlineActiveConfig.ConfigData.PCSettings.EnableDebugLog == false)
            {
                return;
            }

            if (m_isLogHeaderRequired)
            {
                // The header starts with a comma, matching the leading comma added to every row
                // below, so the first CSV column stays empty.
                m_smoothingLogFile.AddLine(", DetectorIndex, Scaled Value, Smoothed Value, Baseline Offset, Baseline Adjusted Value");
                m_isLogHeaderRequired = false;
            }

            m_smoothingLogFile.AddLine("," + strMsg);
        }      
    }
}
