/*
 * Finds and integrates a train of repeating peaks in one channel's sampled signal, moving forward
 * one sample at a time. CalculatePeaks walks the samples not yet seen and calls FindPeak once per
 * sample. Until the first peak is accepted, FindPeak runs sync-peak detection, which uses rise
 * slope, rise duration, height and a one-cycle end search. After that, each peak is predicted one
 * CycleTimeSec after the previous one, using the sync peak's start-to-max and max-to-stop offsets
 * as a template. All progress sits in one PeakDetectionParams instance, so later calls with a
 * longer list resume where the last one stopped, and Initialize restarts detection. Optional
 * reference peaks can override the maximum for their index. Pause bookkeeping shifts the
 * predictions, and debug lines are appended to a per-channel log file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using RSTReader;
using CommonUtils;
using System.Diagnostics;

using SyviRix;

namespace PeakIntegrater
{
    /// <summary>
    /// Holds the detection state for one channel's signal between calls. Sample indices serve as
    /// times throughout: CycleTimeSec and the sync offsets are added directly to indices.
    /// </summary>
    public class PeakCalculator
    {
        /// <summary>
        /// Compared with PeakCount after each emitted peak while a pause is armed. When the two are
        /// equal, isPaused is set, and FindPeak then only advances through samples without
        /// analysing them.
        /// </summary>
        public int PeakToBeDetected { get; set; }



        /// <summary>
        /// Appears only in the log file name, as the "_Ch" suffix.
        /// </summary>
        private int m_channelIndex;

        /// <summary>
        /// Replaced on every CalculatePeaks call. FindPeak and the detection methods read it, so
        /// CalculatePeaks has to run before any of them is called directly.
        /// </summary>
        private RSTMethodPeakSettings m_peakSettings;
        /// <summary>
        /// Optional list of reference peaks, looked up by list position as the peak index. It may
        /// be null.
        /// </summary>
        private List<PeakInfo> m_peakListRef;

        /// <summary>
        /// Used by LogPeakSettings to build the instrument's log directory, so it has to be set
        /// before anything is logged.
        /// </summary>
        private string m_strInstrumentId = "";

        /// <summary>
        /// Expected spacing, in sample indices, between successive peak maxima. It also caps how
        /// far a sync peak end and a fine-tuned end may lie.
        /// </summary>
        public int CycleTimeSec { get { return m_cycleTimeSec; } set { m_cycleTimeSec = value; } }
        /// <summary>
        /// Copied from TimeSyncPeakStop only when FindPeak returns with a sync peak in its output
        /// list.
        /// </summary>
        public int SyncPeakStopTime { get; set; }
        /// <summary>
        /// Counts every peak that CalculatePeaks emits. Initialize leaves it alone, and only
        /// StopWaitingForResume resets it.
        /// </summary>
        public int PeakCount { get; set; }
     
        /// <summary>
        /// Default cycle length used by the constructor. Callers can change it through
        /// Initialize(int) or CycleTimeSec.
        /// </summary>
        private int m_cycleTimeSec = 180;
        /// <summary>
        /// Every piece of per-signal detection progress lives here, including the analysis
        /// position, flags, predictions and the current and last peaks.
        /// </summary>
        private PeakDetectionParams m_params = new PeakDetectionParams();
        /// <summary>
        /// Scratch list that FindPeak fills for a single sample. CalculatePeaks copies its entries
        /// out and clears it before the next sample.
        /// </summary>
        private List<PeakInfo> m_tempPeakListOut = new List<PeakInfo>();
        /// <summary>
        /// On by default, so each LogPeakSettings call opens and appends to the log file unless a
        /// caller turns logging off.
        /// </summary>
        private bool m_enableDebugLogging = true;
        public string DebugLogFileName { get { return m_debugLogFileName; } set { m_debugLogFileName = value; } }
        public bool EnableDebugLogging { get { return m_enableDebugLogging; } set { m_enableDebugLogging = value; } }
        private string m_debugLogFileName = "PeakCalculationLog";
        /// <summary>
        /// Set by PauseTriggered. It has an effect only once PeakCount reaches PeakToBeDetected.
        /// </summary>
        private bool pauseTriggered = false;
        /// <summary>
        /// While true, FindPeak still advances the sample index but returns before any detection
        /// work.
        /// </summary>
        private bool isPaused = false;
        private int pausedTime = 0;
        /// <summary>
        /// Pause seconds waiting to be attached to the next emitted peak's PauseTime. That peak's
        /// loop pass sets it back to zero.
        /// </summary>
        private int pauseTimeForPeak = 0;
        /// <summary>
        /// Wall-clock moment when the pause began. Resume() subtracts it from timerEndTime to get
        /// the paused seconds.
        /// </summary>
        private DateTime timerStartTime = new DateTime();
        private DateTime timerEndTime = new DateTime();

        /// <summary>
        /// WaitResume reads its elapsed whole seconds, and StopWaitingForResume stops it if it is
        /// running.
        /// </summary>
        private Stopwatch timer = new Stopwatch();

        /// <summary>
        /// Snapshot of one analysed sample. An Index of -1 means no sample has been analysed yet,
        /// which makes CalculatePeaks start at sample 0.
        /// </summary>
        private class DataPoint
        {
            private int m_nIndex;
            private double m_x;
            private double m_y;
            private double m_slope;

            public int Index { get { return m_nIndex; } set { m_nIndex = value; } }
            public double X { get { return m_x; } set { m_x = value; } }
            public double Y { get { return m_y; } set { m_y = value; } }
            public double Slope { get { return m_slope; } set { m_slope = value; } }
            public DataPoint()
            {
                Initialize();
            }
            /// <summary>
            /// FindPeak uses this copy to push history entries, so later changes to
            /// CurrentDataToAnalyze do not alter entries already stored.
            /// </summary>
            public DataPoint(DataPoint src)
            {
                CopyFrom(src);
            }
            public void CopyFrom(DataPoint src)
            {
                m_nIndex = src.m_nIndex;
                m_x = src.m_x;
                m_y = src.m_y;
                m_slope = src.m_slope;
            }
            /// <summary>
            /// Index -1 places the point before the first sample, so the next FindPeak call
            /// analyses index 0.
            /// </summary>
            public void Initialize()
            {
                m_nIndex = -1;
                m_x = 0;
                m_y = 0;
                m_slope = 0;
            }
        }
        /// <summary>
        /// Mutable detection state. Times are sample indices, and -1 means not known yet. The sync
        /// fields hold the first accepted peak's start, max and stop. The MaxToStart and MaxToStop
        /// spans derived from them become the width template for every later peak.
        /// </summary>
        private class PeakDetectionParams
        {
            private int m_timeSyncPeakMax = -1;
            private int m_timeSyncPeakStart = -1;
            private int m_timeSyncPeakStop = -1;
            private int m_timeSyncPeakMaxToStart = 0;
            private int m_timeSyncPeakMaxToStop = 0;

            /// <summary>
            /// Start and max positions of the most recent peak. UpdateNextPeakParams adds one cycle
            /// to them to get the Next predictions.
            /// </summary>
            private int m_timePeakStartLatest = -1;
            private int m_timePeakMaxLatest = -1;

            private int m_timePeakStartNext = -1;
            private int m_timePeakMaxNext = -1;
            /// <summary>
            /// Inclusive sample window searched for the next peak's maximum.
            /// UpdateParamsForOverlappedPeaks may raise its lower bound.
            /// </summary>
            private int m_timePeakMaxNextWindowMin = -1;
            private int m_timePeakMaxNextWindowMax = -1;

            /// <summary>
            /// Running baseline value. CalculatePeaks seeds it from the settings at sample 0, and
            /// later peak starts and ends overwrite it.
            /// </summary>
            private double m_dCurrBaseLineValue = 0;

            /// <summary>
            /// Snapshots of the samples analysed so far, oldest first. Sync peak handling trims the
            /// tail of this list to rewind the analysis position back to a peak's end.
            /// </summary>
            private List<DataPoint> m_dataPointsAnalyzed = new List<DataPoint>();
            private DataPoint m_CurrentDataToAnalyze = new DataPoint();
            private PeakInfo m_lastPeakInfo = new PeakInfo();
            private PeakInfo m_currPeakInfo = new PeakInfo();

            public int TimeSyncPeakMax { get { return m_timeSyncPeakMax; } set { m_timeSyncPeakMax = value; } }
            public int TimeSyncPeakStart { get { return m_timeSyncPeakStart; } set { m_timeSyncPeakStart = value; } }
            public int TimeSyncPeakStop { get { return m_timeSyncPeakStop; } set { m_timeSyncPeakStop = value; } }
            public int TimeSyncPeakMaxToStart { get { return m_timeSyncPeakMaxToStart; } set { m_timeSyncPeakMaxToStart = value; } }
            public int TimeSyncPeakMaxToStop { get { return m_timeSyncPeakMaxToStop; } set { m_timeSyncPeakMaxToStop = value; } }
            public int TimePeakStartLatest { get { return m_timePeakStartLatest; } set { m_timePeakStartLatest = value; } }
            public int TimePeakMaxLatest { get { return m_timePeakMaxLatest; } set { m_timePeakMaxLatest = value; } }
            public int TimePeakStartNext { get { return m_timePeakStartNext; } set { m_timePeakStartNext = value; } }
            public int TimePeakMaxNext { get { return m_timePeakMaxNext; } set { m_timePeakMaxNext = value; } }
            public int TimePeakMaxNextWindowMin { get { return m_timePeakMaxNextWindowMin; } set { m_timePeakMaxNextWindowMin = value; } }
            public int TimePeakMaxNextWindowMax { get { return m_timePeakMaxNextWindowMax; } set { m_timePeakMaxNextWindowMax = value; } }
            /// <summary>
            /// Stays -1 until a sync peak is accepted. FindPeak uses a negative value to pick sync
            /// mode, and each accepted peak adds one.
            /// </summary>
            public int LastPeakIndex { get { return m_nLastPeakIndex; } set { m_nLastPeakIndex = value; } }
            public double CurrBaseLineValue { get { return m_dCurrBaseLineValue; } set { m_dCurrBaseLineValue = value; } }
            public List<DataPoint> DataPointsAnalyzed { get { return m_dataPointsAnalyzed; } set { m_dataPointsAnalyzed = value; } }
            public DataPoint CurrentDataToAnalyze { get { return m_CurrentDataToAnalyze; } set { m_CurrentDataToAnalyze = value; } }
            public PeakInfo LastPeakInfo { get { return m_lastPeakInfo; } set { m_lastPeakInfo = value; } }
            public PeakInfo CurrPeakInfo { get { return m_currPeakInfo; } set { m_currPeakInfo = value; } }

            private bool m_bPeakStartFound = false;
            private bool m_bPeakStartAdjusted = false;
            private bool m_bPeakMaxFound = false;
            private bool m_bPeakEndFound = false;
            /// <summary>
            /// Number of consecutive sample-to-sample rises of at least the rise slope. Any smaller
            /// step resets it to zero.
            /// </summary>
            private int m_nPeakStartRiseCount = 0;
            private int m_nPeakEndFallCount = 0;
            private int m_nD1VNotFallingCount = 0;
            private int m_nPeakEndIndexByD1V = 0;

            public bool PeakStartFound { get { return m_bPeakStartFound; } set { m_bPeakStartFound = value; } }
            public bool PeakStartAdjusted { get { return m_bPeakStartAdjusted; } set { m_bPeakStartAdjusted = value; } }
            public bool PeakMaxFound { get { return m_bPeakMaxFound; } set { m_bPeakMaxFound = value; } }
            public bool PeakEndFound { get { return m_bPeakEndFound; } set { m_bPeakEndFound = value; } }
            public int PeakStartRiseCount { get { return m_nPeakStartRiseCount; } set { m_nPeakStartRiseCount = value; } }
            public int PeakEndFallCount { get { return m_nPeakEndFallCount; } set { m_nPeakEndFallCount = value; } }
            public int D1VNotFallingCount { get { return m_nD1VNotFallingCount; } set { m_nD1VNotFallingCount = value; } }
            public int PeakEndIndexByD1V { get { return m_nPeakEndIndexByD1V; } set { m_nPeakEndIndexByD1V = value; } }

            private PeakEndCriteria m_peakEndCriteria = PeakEndCriteria.None;
            public PeakEndCriteria PeakEndCriteria { get { return m_peakEndCriteria; } set { m_peakEndCriteria = value; } }

            /// <summary>
            /// Negative until the first peak is accepted. Its property sits higher up with the
            /// other position properties.
            /// </summary>
            private int m_nLastPeakIndex = -1;

            public PeakDetectionParams()
            {
                Initialize();
            }
            /// <summary>
            /// Resets every value in place, clearing the existing list and reinitialising the
            /// existing DataPoint and PeakInfo objects rather than replacing them.
            /// </summary>
            public void Initialize()
            {
                m_timeSyncPeakMax = -1;
                m_timeSyncPeakStart = -1;
                m_timeSyncPeakStop = -1;
                m_timeSyncPeakMaxToStart = 0;
                m_timeSyncPeakMaxToStop = 0;
                m_timePeakStartLatest = -1;
                m_timePeakMaxLatest = -1;
                m_timePeakStartNext = -1;
                m_timePeakMaxNext = -1;
                m_timePeakMaxNextWindowMin = -1;
                m_timePeakMaxNextWindowMax = -1;
                m_dCurrBaseLineValue = 0;
                m_bPeakStartFound = false;
                m_bPeakStartAdjusted = false;
                m_bPeakMaxFound = false;
                m_bPeakEndFound = false;
                m_nPeakStartRiseCount = 0;
                m_nPeakEndFallCount = 0;
                D1VNotFallingCount = 0;
                PeakEndIndexByD1V = -1;
                m_peakEndCriteria = PeakEndCriteria.None;
                LastPeakIndex = -1;
                m_dataPointsAnalyzed.Clear();
                CurrentDataToAnalyze.Initialize();
                m_lastPeakInfo.Initialize();
                m_currPeakInfo.Initialize();

            }
        }
        public int ChannelIndex { get { return m_channelIndex; } set { m_channelIndex = value; } }

        public string InstrumentId { get { return m_strInstrumentId; } set { m_strInstrumentId = value; } }


        /// <summary>
        /// InstrumentId is assigned before Initialize runs, because Initialize logs and the log
        /// path is built from InstrumentId.
        /// </summary>
        public PeakCalculator(int channelIndex, string strInstrumentId)
        {
            ChannelIndex = channelIndex;
            InstrumentId = strInstrumentId;
            Initialize(m_cycleTimeSec);
        }
        /// <summary>
        /// Restarts detection so the next CalculatePeaks call begins at sample 0 in sync mode.
        /// PeakCount and the pause fields keep their values.
        /// </summary>
        public void Initialize(int cycleTimeSec)
        {
            CycleTimeSec = cycleTimeSec;

            m_params.Initialize();
            m_tempPeakListOut.Clear();

            if (EnableDebugLogging)
            {
                LogPeakSettings("System is prepared for Peak Detection", false);
            }
        }

        /// <summary>
        /// Setting stopSequence makes WaitResume's sleep loop exit at its next one-second check.
        /// The method also clears the peak counter and all pause state, so no pending pause time
        /// reaches later peaks.
        /// </summary>
        public void StopWaitingForResume()
        {
            this.stopSequence = true;
            this.PeakCount = 0;
            this.pauseTriggered = false;
            this.isPaused = false;
            this.pauseTimeForPeak = 0;
            this.pausedTime = 0;
            if (timer.IsRunning)
            {
                timer.Stop();
            }
        }
        /// <summary>
        /// Same as the main overload, with no reference peaks, so every peak is found
        /// automatically.
        /// </summary>
        public bool CalculatePeaks(RSTMethodPeakSettings peakSettings, List<double> xValues, List<double> yValues, bool addLogMsg, bool useFixedBaseline, double fixedBaselineValue, ref List<PeakInfo> peaksOut, Dictionary<int, int> pauseTimeList)
        {
            return CalculatePeaks(peakSettings, xValues, yValues, addLogMsg, useFixedBaseline, fixedBaselineValue, null, ref peaksOut, pauseTimeList);
        }
        /// <summary>
        /// Returns false only when either list is empty, and true otherwise, even if no peak was
        /// found. peaksOut is cleared first, so it holds only the peaks finished during this call.
        /// xValues and yValues are read at the same positions and are expected to have the same
        /// length.
        /// </summary>
        public bool CalculatePeaks(RSTMethodPeakSettings peakSettings, List<double> xValues, List<double> yValues, bool addLogMsg, bool useFixedBaseline, double fixedBaselineValue, List<PeakInfo> peaksRef, ref List<PeakInfo> peaksOut, Dictionary<int, int> pauseTimeList)
        {
            m_peakSettings = peakSettings;
            peaksOut.Clear();
            m_peakListRef = peaksRef;

            if (xValues.Count <= 0 || yValues.Count <= 0)
                return false;

            // Resumes from the sample after the last one analysed, so repeated calls with a
            // growing list only process new samples. The last three samples are never analysed
            // here, which leaves room for the seven-point derivative window. A sync peak end
            // rewinds the index, and the loop follows it so the rewound samples are analysed too.
            int nLastRewindIndex = -1;
            for (int i = m_params.CurrentDataToAnalyze.Index + 1; i < (yValues.Count - 3); i = m_params.CurrentDataToAnalyze.Index + 1)
            {
                // True only on the first sample after Initialize. The baseline is seeded from the
                // settings, and the settings block plus the CSV header row are logged once.
                if (i == 0)
                {
                    m_params.CurrBaseLineValue = peakSettings.BaselineValue;

                    if (EnableDebugLogging && addLogMsg)
                    {
                        // Renders each boolean setting's text form as Enabled or Disabled for the
                        // log.
                        var strUseReturnToBaseline = m_peakSettings.EnableReturnToBaseline.ToString().ToLower().Equals("true") ? "Enabled" : "Disabled";
                        var strUseReturnToNoise = m_peakSettings.EnableReturnToNoise.ToString().ToLower().Equals("true") ? "Enabled" : "Disabled";
                        var strUseD1V = m_peakSettings.EnableD1V.ToString().ToLower().Equals("true") ? "Enabled" : "Disabled";
                        var strMsg = "Noise-Peak-to-Peak : " + m_peakSettings.NoisePeakToPeak
                            + System.Environment.NewLine + "Peak Start Minimum : " + m_peakSettings.PeakStartMinimum
                            + System.Environment.NewLine + "Peak Max Window Start : " + m_peakSettings.PeakMaxWindowStart
                            + System.Environment.NewLine + "Peak Max Window End : " + m_peakSettings.PeakMaxWindowEnd
                            + System.Environment.NewLine + "Use Return To Baseline : " + strUseReturnToBaseline
                            + System.Environment.NewLine + "Return To Baseline(%) : " + m_peakSettings.ReturnToBaselinePCT
                            + System.Environment.NewLine + "Use Return To Noise : " + strUseReturnToNoise
                            + System.Environment.NewLine + "Return To Noise Multiplier : " + m_peakSettings.ReturnToNoiseMultiplier
                            + System.Environment.NewLine + "Use D1V : " + strUseD1V
                            + System.Environment.NewLine + "Minimum Return To Baseline : " + m_peakSettings.MinimumReturnToBaseline
                            + System.Environment.NewLine + "Cutoff Counter Value For End Of Peak : " + m_peakSettings.CutoffCounterForEndOfPeak
                            + System.Environment.NewLine + "Rise Slope (count/s) : " + m_peakSettings.RiseSlopCountPerSec.ToString("0.0")
                            + System.Environment.NewLine + "Fall Slope (count/s) : " + m_peakSettings.FallSlopCountPerSec.ToString("0.0")
                            + System.Environment.NewLine + "Rise Duration (s) : " + m_peakSettings.RiseDuration.ToString("0.0")
                            + System.Environment.NewLine + "Fall Duration (s) : " + m_peakSettings.FallDuration.ToString("0.0")
                            + System.Environment.NewLine + "Baseline Value : " + m_peakSettings.BaselineValue.ToString("0.0");
                        LogPeakSettings(strMsg, false);
                        LogPeakSettings(string.Empty, true);
                    }
                }

                // FindPeak moves the analysis position forward by exactly one sample. When it
                // finishes a sync peak, it can also move the position back to that peak's end.
                if (FindPeak(xValues, yValues, addLogMsg, useFixedBaseline, fixedBaselineValue, ref m_tempPeakListOut))
                {
                    foreach (var each in m_tempPeakListOut)
                    {
                        // Only the first peak emitted after a pause carries the paused seconds.
                        // Every later peak gets zero.
                        each.PauseTime = pauseTimeForPeak;
                        pauseTimeForPeak = 0;
                        PeakCount++;
                        // The log line reads the signal at PeakStartX and PeakEndX as indices, so
                        // both must lie inside yValues.
                        if (each.PeakIndex >= 0)
                        {
                            var peakInfo = "\nPeakIndex: " + each.PeakIndex.ToString() + " StartBaselineIndex: " + each.PeakStartX + " EndBaselineIndex :" + each.PeakEndX
                                        + " StartBaselineValue :" + yValues[(int)each.PeakStartX].ToString() + " EndBaselineValue :" + yValues[(int)each.PeakEndX].ToString() +
                                            " PeakMaxHeight :" + each.PeakHeightActual.ToString() ;
                            LogPeakSettings(peakInfo, false);
                        }
                        

                        if (pauseTriggered)
                        {
                            // An armed pause takes effect when the running count equals the
                            // target. From then on, FindPeak skips analysis until Resume is
                            // called.
                            if (PeakCount == this.PeakToBeDetected)
                            {
                                timerStartTime = DateTime.Now;
                                this.isPaused = true;
                            }
                        }

                        peaksOut.Add(each);

                        // pauseTimeList is keyed by one-based peak number. Example: the peak with
                        // PeakIndex 2 gives key 3. With entries {1:10, 3:30, 5:50}, the earlier
                        // pauses add up to 10 (only key 1 is below 3), pauseTime is 30, and the
                        // predictions shift through UpdatePeakParams(30, 10).
                        int outputCount = each.PeakIndex + 1;
                        if (pauseTimeList != null && pauseTimeList.ContainsKey(outputCount))
                        {
                            int pauseTimeOfPreviousPeaks = 0;
                            foreach (var pair in pauseTimeList)
                            {
                                if (pair.Key < outputCount)
                                {
                                    pauseTimeOfPreviousPeaks += pauseTimeList[pair.Key];
                                }
                            }
                            int pauseTime = pauseTimeList[outputCount];
                            UpdatePeakParams(pauseTime, pauseTimeOfPreviousPeaks);
                            // Held here so that the next peak emitted, not this one, records the
                            // 30 seconds.
                            pauseTimeForPeak = pauseTime;
                        }
                    }
                }
                // Cleared after every sample so that no peak is emitted twice.
                m_tempPeakListOut.Clear();

                // A rewind that lands no further than the previous one would analyse the same
                // samples again and again, so the call stops there.
                if (m_params.CurrentDataToAnalyze.Index < i)
                {
                    if (m_params.CurrentDataToAnalyze.Index <= nLastRewindIndex)
                        break;
                    nLastRewindIndex = m_params.CurrentDataToAnalyze.Index;
                }
            }

            return true;
        }
        /// <summary>
        /// Shifts the predicted start, max, max window and latest positions by one common offset,
        /// diff. When CalculatePeaks calls this, FindPeak has already set LastPeakInfo.PeakIndex to
        /// one past the peak just emitted. Example: cycle 180, LastPeakInfo.PeakIndex 2, earlier
        /// pauses 10, TimePeakStartLatest 200, pauseTime 30, TimeSyncPeakStart 20. The delay is 360
        /// + 10 - 200 = 170, and diff is 30 + 20 - 180 + 170 = 40, so all predictions move 40
        /// samples later.
        /// </summary>
        private void UpdatePeakParams(int pauseTime, int pauseTimeOfPreviousPeaks)
        {
            string Peak = string.Format("Cycle Time : {0}, PeakIndex :{1}, pauseTimeOfPreviousPeaks : {2},TimePeakStartLatest : {3}, TimeSyncPeakStart : {4}", this.CycleTimeSec, this.m_params.LastPeakInfo.PeakIndex, pauseTimeOfPreviousPeaks, this.m_params.TimePeakStartLatest, this.m_params.TimeSyncPeakStart);
            LogPeakSettings(System.Environment.NewLine +Peak+ System.Environment.NewLine, false);

            int timeDelayPrevprev = ((m_params.LastPeakInfo.PeakIndex * CycleTimeSec) + pauseTimeOfPreviousPeaks) - m_params.TimePeakStartLatest;
            int diff = (pauseTime + this.m_params.TimeSyncPeakStart) - CycleTimeSec + timeDelayPrevprev;
            this.m_params.TimePeakStartNext = m_params.TimePeakStartNext + diff;

            this.m_params.TimePeakMaxNext = m_params.TimePeakMaxNext + diff;

            // Half the minimum width sets the window. Example: with predicted max 500 and width
            // 15, the minimum truncates 492.5 to 492 and the maximum gives 508.
            double tmpDiff = this.m_peakSettings.MinimumPeakWidth / 2.0;
            this.m_params.TimePeakMaxNextWindowMin = (int)(this.m_params.TimePeakMaxNext - tmpDiff);
            this.m_params.TimePeakMaxNextWindowMax = (int)(0.5 + this.m_params.TimePeakMaxNext
                + tmpDiff);
            this.m_params.TimePeakMaxLatest = this.m_params.TimePeakMaxLatest + diff;
            this.m_params.TimePeakStartLatest = m_params.TimePeakStartLatest + diff;
        }
        /// <summary>
        /// Stores the previously analysed sample in the history, then advances by one and reads
        /// that sample's X and Y. The caller must keep the new index inside both lists. After the
        /// mode-specific search, it clears the per-peak flags whenever a peak end was reached. It
        /// returns the mode method's result, or true when analysis was skipped.
        /// </summary>
        public bool FindPeak(List<double> xValues, List<double> yValues, bool addLogMsg, bool useFixedBaseline, double fixedBaselineValue, ref List<PeakInfo> peaksOut)
        {
            // An index of -1 means nothing has been analysed yet, so there is nothing to store.
            if (m_params.CurrentDataToAnalyze.Index >= 0)
            {
                m_params.DataPointsAnalyzed.Add(new DataPoint(m_params.CurrentDataToAnalyze));
            }

            int nCurrIndex = m_params.CurrentDataToAnalyze.Index + 1;
            m_params.CurrentDataToAnalyze.Index = nCurrIndex;
            m_params.CurrentDataToAnalyze.X = xValues[nCurrIndex];
            m_params.CurrentDataToAnalyze.Y = yValues[nCurrIndex];

            // The index still advances while paused, so the paused samples are never analysed,
            // even after Resume.
            if (isPaused)
                return true;

            bool bSyncPeak = m_params.LastPeakIndex < 0;
            // Early samples, up to IgnoreSYNCPeaksForTime, are ignored only while no sync peak has
            // been accepted.
            if (bSyncPeak && nCurrIndex < m_peakSettings.IgnoreSYNCPeaksForTime)
                return true;

            bool bRet = true;
            if (bSyncPeak)
            {
                bRet = FindSyncPeak(xValues, yValues, addLogMsg, ref peaksOut);
                if (peaksOut != null && peaksOut.Count > 0)
                {
                    SyncPeakStopTime = m_params.TimeSyncPeakStop;
                }
            }
            else
            {
                bRet = FindNonSyncPeak(xValues, yValues, addLogMsg, useFixedBaseline, fixedBaselineValue, ref peaksOut);
            }

            // Reached after both an accepted peak and a forced end. The cleared current peak is
            // numbered one past LastPeakIndex and copied into LastPeakInfo, so the next peak's
            // search starts from clean flags.
            if (m_params.PeakEndFound)
            {
                m_params.CurrPeakInfo.PeakIndex = m_params.LastPeakIndex + 1;
                m_params.LastPeakInfo.CopyFrom(m_params.CurrPeakInfo);
                m_params.CurrPeakInfo.Initialize();
                m_params.PeakStartFound = false;
                m_params.PeakMaxFound = false;
                m_params.PeakEndFound = false;
                m_params.PeakEndIndexByD1V = -1;
                m_params.PeakStartRiseCount = 0;
                m_params.D1VNotFallingCount = 0;
                m_params.PeakEndCriteria = PeakEndCriteria.None;
                m_params.PeakEndFallCount = 0;
            }
            return bRet;
        }
        /// <summary>
        /// Paused seconds are measured by wall clock and truncated to whole seconds. They are
        /// attached to the next peak only. This overload leaves the predicted positions unchanged,
        /// so detection continues on the previous schedule.
        /// </summary>
        public void Resume()
        {
            stopSequence = false;

            if (this.isPaused)
            {
                timerEndTime = DateTime.Now;
                TimeSpan disconnectedDuration = timerEndTime - timerStartTime;
                pausedTime = (int)disconnectedDuration.TotalSeconds;
                pauseTimeForPeak = pausedTime;
            }

            this.isPaused = false;
            this.pauseTriggered = false;
        }
        /// <summary>
        /// Set by StopWaitingForResume to end WaitResume's loop early. Every resume path clears it.
        /// </summary>
        bool stopSequence = false;
        /// <summary>
        /// Applies caller-supplied pause durations to the predictions through UpdatePeakParams
        /// before analysis restarts.
        /// </summary>
        public void Resume(int pauseTime, int pauseTimeOfPreviousPeaks)
        {
            this.pauseTriggered = false;
            stopSequence = false;
            pauseTimeForPeak = pauseTime;
            UpdatePeakParams(pauseTime, pauseTimeOfPreviousPeaks);
            this.isPaused = false;
        }
        /// <summary>
        /// Blocks the calling thread in one-second sleeps, up to TimeSyncPeakStart times, unless
        /// stopSequence becomes set. A non-positive count means no wait. Elapsed milliseconds are
        /// divided as integers, so 2500 ms becomes 2 seconds.
        /// </summary>
        private void WaitResume()
        {
            stopSequence = false;
            pausedTime = (int)timer.ElapsedMilliseconds / 1000;
            pauseTimeForPeak = pausedTime;
            for (int i = 0; i < m_params.TimeSyncPeakStart; i++)
            {
                if (stopSequence == true)
                    break;
                Thread.Sleep(1000);
            }
            this.isPaused = false;
            this.pauseTriggered = false;
        }
        /// <summary>
        /// Only arms the pause. CalculatePeaks sets isPaused once PeakCount reaches
        /// PeakToBeDetected.
        /// </summary>
        public void PauseTriggered()
        {
            pauseTriggered = true;
        }
        /// <summary>
        /// Works only when the current peak ended by the D1V criterion, and returns false
        /// otherwise. It averages the samples within D1V_K positions on either side of
        /// PeakEndIndexByD1V and skips positions outside the list. The baseline changes only if at
        /// least two samples were averaged. The method still returns true when it does not change.
        /// </summary>
        public bool AdjustBaselineForNextPeak(List<double> xValues, List<double> yValues)
        {
            if (m_params.CurrPeakInfo.PeakEndCriteria != PeakEndCriteria.D1V)
            {
                return false;
            }

            double dSumY = 0;
            int nCount = 0;
            int nEndKmin = m_params.PeakEndIndexByD1V - ACA3700IniConfig.D1V_K;
            int nEndKmax = m_params.PeakEndIndexByD1V + ACA3700IniConfig.D1V_K;
            for (int nEndKIndex = nEndKmin; nEndKIndex <= nEndKmax; nEndKIndex++)
            {
                if (nEndKIndex < 0 || nEndKIndex >= yValues.Count)
                    continue;
                dSumY += yValues[nEndKIndex];
                nCount++;
            }

            if (nCount > 1)
            {
                dSumY /= (double)nCount;
                m_params.CurrBaseLineValue = dSumY;
            }
            return true;
        }
        /// <summary>
        /// Moves the last peak's end to the lowest sample after it, in one of two cases. The first
        /// is when a new peak has started but not ended: the end moves to the lowest point before
        /// the new start, and the last peak's start is re-walked. The second is when the data has
        /// advanced at least 10 samples past the last end: the end moves to the lowest point before
        /// the current sample. Otherwise it returns false. The ties-to-earliest minimum comes from
        /// the strict less-than comparison.
        /// </summary>
        public bool FineTuneLastPeak(List<double> xValues, List<double> yValues)
        {
            bool bRet = true;

            if (m_params.PeakStartFound == true && m_params.PeakEndFound == false)
            {
                int nCurrPeakStartX = (int)m_params.CurrPeakInfo.PeakStartX;
                int nLastPeakEndX = (int)m_params.LastPeakInfo.PeakEndX;


                double dMin = yValues[nLastPeakEndX];
                int nNewEnd = nLastPeakEndX;
                for (int i = nLastPeakEndX; i <= nCurrPeakStartX; i++)
                {
                    if (yValues[i] < dMin)
                    {
                        dMin = yValues[i];
                        nNewEnd = i;
                    }
                }
                m_params.LastPeakInfo.PeakEndX = nNewEnd;
                m_params.LastPeakInfo.BaseLineEndValue = dMin;

                // find the start
                int nStartX = (int)m_params.LastPeakInfo.PeakStartX;
                // Steps left while the earlier sample is not higher, for at most
                // SyncPeakStartTollerence steps. It stops at the first point whose predecessor is
                // higher, or at index 0.
                for (int i = 0; (i < ACA3700IniConfig.SyncPeakStartTollerence && nStartX > 0); nStartX--, i++)
                {
                    if (yValues[nStartX] < yValues[nStartX - 1])
                    {
                        break;
                    }
                }
                m_params.LastPeakInfo.PeakStartX = nStartX;
                m_params.LastPeakInfo.BaseLineStartValue = yValues[nStartX];
            }
            else if (((m_params.CurrentDataToAnalyze.Index - (int)m_params.LastPeakInfo.PeakEndX) >= 10))
            {
                int nCurrIndex = m_params.CurrentDataToAnalyze.Index;
                int nLastPeakEndX = (int)m_params.LastPeakInfo.PeakEndX;

                double dMin = yValues[nLastPeakEndX];
                int nNewEnd = nLastPeakEndX;
                for (int i = nLastPeakEndX; i <= nCurrIndex; i++)
                {
                    if (yValues[i] < dMin)
                    {
                        dMin = yValues[i];
                        nNewEnd = i;
                    }
                }
                m_params.LastPeakInfo.PeakEndX = nNewEnd;
                m_params.LastPeakInfo.BaseLineEndValue = dMin;
            }
            else
            {
                bRet = false;
            }

            // Caps the end at one cycle after the maximum. Example: a max at 100 with cycle 180
            // turns an end at 290 into 279, and the end value is re-read there.
            if (m_params.LastPeakInfo.PeakEndX >= (m_params.LastPeakInfo.PeakMaxAtX + CycleTimeSec))
            {
                m_params.LastPeakInfo.PeakEndX = m_params.LastPeakInfo.PeakMaxAtX + CycleTimeSec - 1;
                m_params.LastPeakInfo.BaseLineEndValue = yValues[(int)m_params.LastPeakInfo.PeakEndX];
            }
            return bRet;
        }
        /// <summary>
        /// Walks the sync peak's start left for at most SyncPeakStartTollerence steps. It stops
        /// where the previous sample is higher or the current sample is negative. A negative stop
        /// point whose magnitude exceeds its right neighbour's moves one step right: y[s] = -3 and
        /// y[s+1] = -1 give s+1. Height is then recomputed from the new baseline.
        /// </summary>
        private void UpdatePeakStart(List<double> xValues, List<double> yValues)
        {
            int nPeakStart = (int)m_params.CurrPeakInfo.PeakStartX;
            for (int i = 0; (i < m_peakSettings.SyncPeakStartTollerence && nPeakStart > 0); nPeakStart--, i++)
            {
                if ((yValues[nPeakStart] < yValues[nPeakStart - 1]) || yValues[nPeakStart] < 0)
                {
                    if (yValues[nPeakStart] < 0 && Math.Abs(yValues[nPeakStart]) > Math.Abs(yValues[nPeakStart + 1]))
                    {
                        nPeakStart++;
                    }
                    break;
                }
            }
            m_params.PeakStartAdjusted = true;
            m_params.CurrPeakInfo.PeakStartX = nPeakStart;
            m_params.CurrPeakInfo.BaseLineStartValue = yValues[nPeakStart];
            m_params.CurrPeakInfo.PeakHeightActual = (m_params.CurrPeakInfo.PeakMaxValue - m_params.CurrPeakInfo.BaseLineStartValue);
        }
        /// <summary>
        /// Writes height and area for LastPeakInfo.
        /// </summary>
        private void CalculatePeakHeightArea(List<double> xValues, List<double> yValues)
        {
            PeakInfo oCurrentPeak = m_params.LastPeakInfo;
            CalculatePeakHeightArea(xValues, yValues, ref oCurrentPeak);
        }
        /// <summary>
        /// Height is the maximum minus the start baseline. Area is the per-sample sum of y minus
        /// the start baseline from PeakStartX to PeakEndX inclusive, with no X spacing, and
        /// negative indices are skipped. Example: baseline 2 and samples 2, 5, 9, 4, 2 give area 0
        /// + 3 + 7 + 2 + 0 = 12, and a max of 9 gives height 7. Samples below the baseline reduce
        /// the area.
        /// </summary>
        public static void CalculatePeakHeightArea(List<double> xValues, List<double> yValues, ref PeakInfo peakInfo)
        {
            PeakInfo oCurrentPeak = peakInfo;
            double dStartBaseLine = oCurrentPeak.BaseLineStartValue;
            double dPeakMax = oCurrentPeak.PeakMaxValue;
            double dPeakHeight = dPeakMax - dStartBaseLine;
            double dPeakArea = 0;

            oCurrentPeak.PeakHeightActual = dPeakHeight;
            for (int i = (int)oCurrentPeak.PeakStartX; i <= (int)oCurrentPeak.PeakEndX; i++)
            {
                if (i < 0)
                    continue;

                dPeakArea += (yValues[i] - dStartBaseLine);
            }
            oCurrentPeak.PeakAreaActual = dPeakArea;
        }

        /// <summary>
        /// Returns false while the sync peak is still being built, and true once a candidate is
        /// accepted or discarded. With no reference, or an automatic one, the start comes from the
        /// rise test. The maximum is tracked while samples keep exceeding it, and the first sample
        /// that does not triggers one start adjustment. A manual reference fixes the maximum and
        /// walks back for the start. Both paths then wait for CheckForSYNCPeakEnd.
        /// </summary>
        public bool FindSyncPeak(List<double> xValues, List<double> yValues, bool addLogMsg, ref List<PeakInfo> peaks)
        {
            int nCurrIndex = m_params.CurrentDataToAnalyze.Index;
            double currBaseLineValue = m_params.CurrBaseLineValue;
            PeakInfo refPeakInfo = FindReferencePeak(0);

            if(refPeakInfo == null || refPeakInfo.MarkingType == Marking.Automatic)
            {
                if (!m_params.PeakStartFound)
                {
                    CheckForSYNCPeakStart(xValues, yValues, nCurrIndex, addLogMsg);
                }

                if (m_params.PeakStartFound)
                {
                    if (m_params.PeakStartAdjusted == false || m_params.PeakMaxFound == false)
                    {
                        // A sample above the stored maximum means the peak is still rising, so the
                        // method returns and waits for the next sample.
                        if (this.m_params.CurrPeakInfo.PeakMaxValue < yValues[nCurrIndex])
                        {
                            CheckForPeakMax(xValues, yValues, nCurrIndex, addLogMsg);
                            return false;
                        }
                        else
                        {
                            UpdatePeakStart(xValues, yValues);
                        }
                    }
                }
                else
                {
                    return false;
                }

                if (this.m_params.CurrPeakInfo.PeakHeightActual >= m_peakSettings.MinimumPeakHeight && m_params.PeakStartFound == true && m_params.PeakMaxFound == true && m_params.PeakStartAdjusted == true
                && m_params.CurrPeakInfo.PeakHeightActual >= m_peakSettings.MinimumPeakHeight)
                {
                    // Find Peak End
                    if (CheckForSYNCPeakEnd(xValues, yValues, nCurrIndex, addLogMsg) == false)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // the manually marked maximum has not been reached yet
                if (nCurrIndex < refPeakInfo.PeakMaxAtX)
                {
                    return false;
                }


                if (!m_params.PeakMaxFound)
                {
                    m_params.CurrPeakInfo.PeakMaxAtX = refPeakInfo.PeakMaxAtX;
                    m_params.CurrPeakInfo.PeakMaxValue = yValues[(int)m_params.CurrPeakInfo.PeakMaxAtX];
                    m_params.PeakMaxFound = true;
                    m_params.CurrPeakInfo.MarkingType = Marking.Manual;
                }

                if (!m_params.PeakStartAdjusted)
                {
                    // Average of every sample before the marked maximum, used as the level a
                    // rising step must stay within to end the backward walk.
                    double avg = FindAverage(yValues, 0, (int)(refPeakInfo.PeakMaxAtX - 1));
                    double min = m_params.CurrPeakInfo.PeakMaxValue;
                    int minIndex = (int)refPeakInfo.PeakMaxAtX;

                    // Walks left from the maximum and keeps each sample as the running start. It
                    // stops at the first sample that is higher than the running value but not
                    // above the average. Example: average 5 and values 8, 6, 4, 3, 4 going left
                    // give a start at the 3.
                    for (int i = (int)(refPeakInfo.PeakMaxAtX - 1); i >= 0; i--)
                    {
                        if ((yValues[i] > min) && (yValues[i] <= avg))
                            break;

                        minIndex = i;
                        min = yValues[minIndex];
                    }

                    m_params.CurrPeakInfo.PeakStartX = minIndex;
                    m_params.CurrPeakInfo.BaseLineStartValue = min;
                    m_params.PeakStartFound = true;
                    m_params.PeakStartAdjusted = true;
                    m_params.CurrPeakInfo.PeakHeightActual = (m_params.CurrPeakInfo.PeakMaxValue - m_params.CurrPeakInfo.BaseLineStartValue);
                }

                if (this.m_params.CurrPeakInfo.PeakHeightActual >= m_peakSettings.MinimumPeakHeight && m_params.PeakStartFound == true && m_params.PeakMaxFound == true && m_params.PeakStartAdjusted == true
                    && m_params.CurrPeakInfo.PeakHeightActual >= m_peakSettings.MinimumPeakHeight)
                {
                    // Find Peak End
                    if (CheckForSYNCPeakEnd(xValues, yValues, nCurrIndex, addLogMsg) == false)
                    {
                        return false;
                    }

                }
            }


            if (m_params.PeakEndFound == false)
            {
                return false;
            }

            // check if the found peak meets the minimum peak height and minimum width 
            if ((xValues[(int)m_params.CurrPeakInfo.PeakEndX] - xValues[(int)m_params.CurrPeakInfo.PeakStartX]) >= m_peakSettings.MinimumPeakWidth
                && this.m_params.CurrPeakInfo.PeakHeightActual >= m_peakSettings.MinimumPeakHeight)
            {
                // The sync peak's positions are stored as truncated indices and later serve as the
                // template for every following peak.
                m_params.TimeSyncPeakStart = (int)m_params.CurrPeakInfo.PeakStartX;
                m_params.TimeSyncPeakMax = (int)m_params.CurrPeakInfo.PeakMaxAtX;
                m_params.TimeSyncPeakStop = (int)m_params.CurrPeakInfo.PeakEndX;

                // The first accepted sync peak gets index 0 and name "1".
                m_params.LastPeakIndex++;

                m_params.CurrPeakInfo.PeakIndex = m_params.LastPeakIndex;
                m_params.CurrPeakInfo.PeakName = (m_params.CurrPeakInfo.PeakIndex + 1).ToString();

                m_params.LastPeakInfo.CopyFrom(m_params.CurrPeakInfo);
                CalculatePeakHeightArea(xValues, yValues);

                peaks.Add(new PeakInfo(m_params.LastPeakInfo));

                // Drops history entries whose X lies beyond the peak end and moves the analysis
                // position back to the newest remaining one. The next FindPeak calls, now in
                // non-sync mode, therefore revisit the samples after the end.
                while (m_params.DataPointsAnalyzed.Count > 0)
                {
                    DataPoint latestData = m_params.DataPointsAnalyzed[m_params.DataPointsAnalyzed.Count - 1];
                    if (latestData.X <= m_params.LastPeakInfo.PeakEndX)
                    {
                        m_params.CurrentDataToAnalyze.CopyFrom(latestData);
                        break;
                    }
                    m_params.DataPointsAnalyzed.Remove(latestData);
                }
                m_params.CurrPeakInfo.Initialize();

                // Template spans: with start 20, max 50 and stop 200, the peak rises for 30
                // samples and falls for 150.
                m_params.TimeSyncPeakMaxToStart = m_params.TimeSyncPeakMax - m_params.TimeSyncPeakStart;
                m_params.TimeSyncPeakMaxToStop = m_params.TimeSyncPeakStop - m_params.TimeSyncPeakMax;
                m_params.TimePeakStartLatest = m_params.TimeSyncPeakStart;
                m_params.TimePeakMaxLatest = m_params.TimeSyncPeakMax;

                // Predicts the second peak one cycle after the sync peak.
                UpdateNextPeakParams();

                if (EnableDebugLogging)
                {
                    var strLogData = "Sync Peak Found " + Environment.NewLine + "Sync Peak: TimeSyncPeakMax = " + m_params.TimeSyncPeakMax + Environment.NewLine
                            + "Sync Peak: TimeSyncPeakStart = " + m_params.TimeSyncPeakStart + Environment.NewLine
                            + "Sync Peak: TimeSyncPeakStop = " + m_params.TimeSyncPeakStop + Environment.NewLine
                            + "Sync Peak: TimeSyncPeakMaxToStart = " + m_params.TimeSyncPeakMaxToStart + Environment.NewLine
                            + "Sync Peak: TimeSyncPeakMaxToStop = " + m_params.TimeSyncPeakMaxToStop + Environment.NewLine
                            + "Sync Peak: TimePeakStartLatest = " + m_params.TimePeakStartLatest + Environment.NewLine
                            + "Sync Peak: TimePeakMaxLatest = " + m_params.TimePeakMaxLatest;
                    LogPeakSettings(strLogData, false);
                }
            }
            else
            {
                // Mark invalid peak
                m_params.CurrPeakInfo.Initialize();
                // After a discarded candidate, the history is not rewound, so the sync search
                // simply continues from the next sample.
                m_params.PeakStartFound = false;
                m_params.PeakMaxFound = false;
                m_params.PeakStartAdjusted = false;
                m_params.PeakEndFound = false;
                m_params.PeakStartRiseCount = 0;
            }
            return true;
        }
        /// <summary>
        /// Waits, returning true, until the current index reaches the predicted max plus the sync
        /// max-to-stop span. Example: predicted max 560 and span 40 mean nothing happens before
        /// index 600. The whole peak is then resolved in one pass: the maximum, the start searched
        /// backward over the max-to-start span, the end searched forward over the max-to-stop span,
        /// the area, the emission and the next prediction.
        /// </summary>
        public bool FindNonSyncPeak(List<double> xValues, List<double> yValues, bool addLogMsg, bool useFixedBaseline, double fixedBaselineValue, ref List<PeakInfo> peaks)
        {
            int nCurrIndex = m_params.CurrentDataToAnalyze.Index;
            double currBaseLineValue = m_params.CurrBaseLineValue;

            if (nCurrIndex < (m_params.TimePeakMaxNext + m_params.TimeSyncPeakMaxToStop)) 
                return true;
            UpdateParamsForOverlappedPeaks(xValues, yValues);

         
            int peakIndex = m_params.LastPeakIndex + 1;
            PeakInfo refPeakInfo = FindReferencePeak(peakIndex);

            if (refPeakInfo == null || refPeakInfo.MarkingType == Marking.Automatic)
            {
                // Returns -1 only when the window starts past the end of the data, and that case
                // returns false so the same search is retried on the next sample.
                m_params.CurrPeakInfo.PeakMaxAtX = FindMaxIndex(xValues, yValues, m_params.TimePeakMaxNextWindowMin, m_params.TimePeakMaxNextWindowMax, addLogMsg);
                if (m_params.CurrPeakInfo.PeakMaxAtX < 0)
                {
                    return false;
                }
            }
            else
            {
                // Until the manually marked maximum is reached, this returns false, and the next
                // sample retries.
                if ((int)refPeakInfo.PeakMaxAtX > nCurrIndex)
                {
                    return false;
                }


                m_params.CurrPeakInfo.PeakMaxAtX = (int)refPeakInfo.PeakMaxAtX;
                m_params.CurrPeakInfo.MarkingType = Marking.Manual;
            }


            m_params.PeakMaxFound = true;
            m_params.CurrPeakInfo.PeakMaxValue = yValues[(int)m_params.CurrPeakInfo.PeakMaxAtX];
            m_params.CurrPeakInfo.PeakStartX = FindMinIndex(xValues, yValues, (int)m_params.CurrPeakInfo.PeakMaxAtX, m_params.TimeSyncPeakMaxToStart, false, addLogMsg);

            if (m_params.CurrPeakInfo.PeakStartX < 0)
            {

                return false;
            }

            m_params.PeakStartFound = true;
            // With useFixedBaseline, the start and end baselines, and so the height and area, are
            // measured from the given constant instead of the signal.
            m_params.CurrPeakInfo.BaseLineStartValue = useFixedBaseline ? fixedBaselineValue : yValues[(int)m_params.CurrPeakInfo.PeakStartX];
            m_params.CurrBaseLineValue = m_params.CurrPeakInfo.BaseLineStartValue;
            // A peak too short above its baseline is collapsed to three samples around the
            // predicted maximum (or the manual one). Example: a prediction of 560 gives start 559
            // and end 561. PeakEndFound is set here, so the forward search below only records the
            // lowest signal.
            if ((m_params.CurrPeakInfo.PeakMaxValue - m_params.CurrPeakInfo.BaseLineStartValue) < this.m_peakSettings.MinimumPeakHeight)
            {
                if (refPeakInfo == null || refPeakInfo.MarkingType == Marking.Automatic)
                {
                    m_params.CurrPeakInfo.PeakMaxAtX = m_params.TimePeakMaxNext;
                }
                m_params.CurrPeakInfo.PeakStartX = m_params.CurrPeakInfo.PeakMaxAtX - 1;
                m_params.CurrPeakInfo.BaseLineStartValue = useFixedBaseline ? fixedBaselineValue : yValues[(int)m_params.CurrPeakInfo.PeakStartX];
                m_params.CurrBaseLineValue = m_params.CurrPeakInfo.BaseLineStartValue;


                m_params.CurrPeakInfo.PeakEndX = m_params.CurrPeakInfo.PeakMaxAtX + 1;
                m_params.PeakEndFound = true;
            }

            // The lowest point in the max-to-stop span after the maximum is stored on the peak
            // whether or not it becomes the end.
            int lowestSignalAtX = FindMinIndex(xValues, yValues, (int)m_params.CurrPeakInfo.PeakMaxAtX, m_params.TimeSyncPeakMaxToStop, true, addLogMsg);

            if (lowestSignalAtX >= 0)
            {
                m_params.CurrPeakInfo.LowestSignalAtX = lowestSignalAtX;
                m_params.CurrPeakInfo.LowestSignal = yValues[lowestSignalAtX];
            }

            if (!m_params.PeakEndFound)
            {
                m_params.CurrPeakInfo.PeakEndX = lowestSignalAtX;

                if (m_params.CurrPeakInfo.PeakEndX < 0)
                    return false;
                m_params.PeakEndFound = true;
            }

            m_params.CurrPeakInfo.BaseLineEndValue = useFixedBaseline ? fixedBaselineValue : yValues[(int)m_params.CurrPeakInfo.PeakEndX];
            m_params.LastPeakInfo.CopyFrom(m_params.CurrPeakInfo);
            // Numbered before emission, so the second peak overall gets index 1 and name "2".
            m_params.LastPeakIndex++;
            m_params.LastPeakInfo.PeakIndex = m_params.LastPeakIndex;
            CalculatePeakHeightArea(xValues, yValues);

            if (m_params.LastPeakInfo.PeakIndex >= 0)
            {
                m_params.LastPeakInfo.PeakIndex = m_params.LastPeakIndex;


                m_params.LastPeakInfo.PeakName = (m_params.LastPeakInfo.PeakIndex+1).ToString();
                peaks.Add(new PeakInfo(m_params.LastPeakInfo));

                if (EnableDebugLogging)
                {
                    var strLogData = "Non Sync Peak - " + m_params.LastPeakInfo.PeakName + " (" + m_params.LastPeakInfo.PeakMaxAtX.ToString() + ", " + m_params.LastPeakInfo.PeakStartX.ToString() + ", " + m_params.LastPeakInfo.PeakEndX.ToString();
                    LogPeakSettings(strLogData, false);
                }
                // Width here counts samples inclusively, while the sync acceptance test uses the X
                // difference between end and start.
                double peakWidth = m_params.LastPeakInfo.PeakEndX - m_params.LastPeakInfo.PeakStartX + 1;
                double peakHeight = m_params.LastPeakInfo.PeakHeightActual;
                if (m_params.LastPeakInfo.PeakIndex >= 1)
                {
                    if (peakWidth < m_peakSettings.MinimumPeakWidth || peakHeight < m_peakSettings.MinimumPeakHeight)
                    {
                        // For an automatic peak that fails width or height, the schedule advances
                        // exactly one cycle from the previous latest max, ignoring the found
                        // maximum. A manual peak always re-anchors the schedule at its own
                        // maximum.
                        if(refPeakInfo == null || refPeakInfo.MarkingType == Marking.Automatic)
                        {
                            m_params.TimePeakMaxLatest += this.CycleTimeSec;
                        }
                        else
                        {
                            m_params.TimePeakMaxLatest = (int)m_params.LastPeakInfo.PeakMaxAtX;
                        }
                    }
                    else
                    {
                        m_params.TimePeakMaxLatest = (int)m_params.LastPeakInfo.PeakMaxAtX;
                    }
                }
                else
                {
                    m_params.TimePeakMaxLatest = (int)m_params.LastPeakInfo.PeakMaxAtX;
                }
                // The start prediction is rebuilt from the max using the sync template, so start
                // and max stay the same distance apart from peak to peak.
                m_params.TimePeakStartLatest = m_params.TimePeakMaxLatest - m_params.TimeSyncPeakMaxToStart;
                // Both peak records are cleared after emission. FindPeak then copies the cleared
                // current peak into LastPeakInfo with the next index.
                m_params.LastPeakInfo.Initialize();
                m_params.CurrPeakInfo.Initialize();
                UpdateNextPeakParams();
            }

            return true;
        }

        /// <summary>
        /// Looks up by list position. It returns null when no list was given or the list is too
        /// short, and the callers treat null as automatic.
        /// </summary>
        private PeakInfo FindReferencePeak(int peakIndex)
        {
            if (m_peakListRef != null && m_peakListRef.Count > peakIndex)
                return m_peakListRef[peakIndex];
            else
                return null;
        }
        /// <summary>
        /// Applies when the predicted start sample is higher than the predicted max sample, as when
        /// the previous peak's tail is still falling. The window's lower bound then moves to the
        /// lowest sample between them, which keeps the higher tail samples before that minimum out
        /// of the max search.
        /// </summary>
        private void UpdateParamsForOverlappedPeaks(List<double> xValues, List<double> yValues)
        {
            if (m_params.TimePeakStartNext >= 0 &&
            m_params.TimePeakStartNext < xValues.Count &&
            m_params.TimePeakMaxNext < yValues.Count &&
            yValues[m_params.TimePeakStartNext] > yValues[m_params.TimePeakMaxNext])
            {
                int peakMaxWinStartIndex = FindMinIndex(xValues, yValues, m_params.TimePeakStartNext, m_params.TimePeakMaxNext - m_params.TimePeakStartNext, true, true);
                if (peakMaxWinStartIndex >= 0)
                {
                    m_params.TimePeakMaxNextWindowMin = peakMaxWinStartIndex;

                    if (EnableDebugLogging)
                    {
                        LogPeakSettings("TimePeakMaxNextWindowMin is re-calculated to " + m_params.TimePeakMaxNextWindowMin, false);
                    }
                }
            }
        }
        /// <summary>
        /// Counts consecutive sample-to-sample rises of at least RiseSlopCountPerSec. The first
        /// rise marks the previous sample as the start, and a smaller step clears both. Example:
        /// slope 5, duration 3 and y = 10, 12, 18, 25, 33 give counts 0, 1, 2, 3, so the start is
        /// found at index 4 with start index 1 and baseline 12.
        /// </summary>
        public bool CheckForSYNCPeakStart(List<double> xValues, List<double> yValues, int currIndex, bool addLogMsg)
        {
            if (currIndex <= 0)
                return false;

            if ((yValues[currIndex] - yValues[currIndex - 1]) >= m_peakSettings.RiseSlopCountPerSec)
            {
                m_params.PeakStartRiseCount++;
                if (m_params.PeakStartRiseCount == 1)
                {
                    m_params.CurrPeakInfo.PeakStartX = currIndex - 1;
                }
            }
            else
            {
                m_params.PeakStartRiseCount = 0;
                m_params.CurrPeakInfo.PeakStartX = -1;
            }

            if (m_params.PeakStartRiseCount >= m_peakSettings.RiseDuration)
            {
                m_params.PeakStartFound = true;
                m_params.CurrPeakInfo.BaseLineStartValue = (yValues[(int)m_params.CurrPeakInfo.PeakStartX]);

            }

            if (EnableDebugLogging && m_params.PeakStartFound == true)
            {
                LogPeakSettings("Peak Start Found at " + m_params.CurrPeakInfo.PeakStartX, false);
            }
            return m_params.PeakStartFound;
        }

        /// <summary>
        /// Scans span neighbours of startIndex in the chosen direction and skips positions outside
        /// the list. It returns startIndex when no neighbour is lower or span is zero or negative.
        /// The strict comparison makes the nearest minimum win on ties. Example: forward from 10
        /// with span 3 and y = 5, 4, 4, 6 returns 11. startIndex must itself be a valid index
        /// whenever any neighbour is in range.
        /// </summary>
        public int FindMinIndex(List<double> xValues, List<double> yValues, int startIndex, int span, bool forward, bool addLogMsg)
        {
            int nMinIndex = startIndex;
            int nStop = forward == true ? startIndex + 1 : startIndex - 1;

            for (int i = 0; i < span; i++)
            {
                if (nStop >= 0 && nStop < yValues.Count && yValues[nStop] < yValues[nMinIndex])
                {
                    nMinIndex = nStop;
                }

                if (forward)
                {
                    nStop++;
                }
                else
                {
                    nStop--;
                }
            }
            return nMinIndex;
        }
        /// <summary>
        /// The first maximum must clear MinimumPeakHeight above the start baseline. After that, any
        /// sample that rises from its predecessor moves the maximum.
        /// </summary>
        public bool CheckForPeakMax(List<double> xValues, List<double> yValues, int currIndex, bool addLogMsg)
        {
            if (currIndex <= 0)
                return false;

            if (!m_params.PeakMaxFound)
            {
                if ((yValues[currIndex] - m_params.CurrPeakInfo.BaseLineStartValue) >= m_peakSettings.MinimumPeakHeight)
                {
                    m_params.PeakMaxFound = true;
                    m_params.CurrPeakInfo.PeakMaxAtX = currIndex;
                    m_params.CurrPeakInfo.PeakMaxValue = yValues[currIndex];


                    if (EnableDebugLogging)
                    {
                        LogPeakSettings("Possible Peak Max Found at " + currIndex + ", Value = " + m_params.CurrPeakInfo.PeakMaxValue, false);
                    }
                }
            }
            else
            {
                if ((yValues[currIndex] - yValues[currIndex - 1]) > 0)
                {
                    m_params.CurrPeakInfo.PeakMaxAtX = currIndex;
                    m_params.CurrPeakInfo.PeakMaxValue = yValues[currIndex];

                    if (EnableDebugLogging)
                    {
                        LogPeakSettings("Revised Peak Max at " + currIndex + ", Value = " + m_params.CurrPeakInfo.PeakMaxValue, false);
                    }
                }
            }
            return m_params.PeakMaxFound;
        }


        /// <summary>
        /// Searches the inclusive window, cut off at the end of the data, and returns the first
        /// highest sample. The result is -1 only when the window starts past the data. An empty
        /// window (stop below start) returns the start index.
        /// </summary>
        public int FindMaxIndex(List<double> xValues, List<double> yValues, int peakMaxWinStartIndex, int peakMaxWinStopIndex, bool addLogMsg)
        {
            int nMaxIndex = peakMaxWinStartIndex;

            if (peakMaxWinStartIndex >= yValues.Count)
                return -1;

            int nStop = peakMaxWinStopIndex;
            for (int i = peakMaxWinStartIndex; (i <= nStop && i < yValues.Count); i++)
            {
                if (yValues[i] > yValues[nMaxIndex])
                {
                    nMaxIndex = i;
                }
            }
            return nMaxIndex;
        }

        /// <summary>
        /// Does nothing until the sample one full cycle after the start. It then takes the lowest
        /// sample after the maximum within what is left of that cycle. Example: start 20, max 50
        /// and cycle 180 give a search at index 200 over samples 51 to 200. The end baseline copies
        /// the start baseline, and the history is rewound to the end.
        /// </summary>
        public bool CheckForSYNCPeakEnd(List<double> xValues, List<double> yValues, int currIndex, bool addLogMsg)
        {
            if (currIndex <= 0)
                return false;

            if (m_params.CurrPeakInfo.PeakStartX + m_cycleTimeSec <= currIndex)
            {
                double dPeakMax = m_params.CurrPeakInfo.PeakMaxValue;
                double dBaseLineStart = m_params.CurrPeakInfo.BaseLineStartValue;
                int nMaxMin = (int)(m_params.CurrPeakInfo.PeakStartX + m_cycleTimeSec - m_params.CurrPeakInfo.PeakMaxAtX);
                int minIndex = FindMinIndex(xValues, yValues, (int)m_params.CurrPeakInfo.PeakMaxAtX, nMaxMin, true, false);

                if (minIndex < 0 || minIndex >= yValues.Count)
                    return false;

                m_params.CurrPeakInfo.PeakEndX = (double)minIndex;
                m_params.CurrPeakInfo.BaseLineEndValue = (double)m_params.CurrPeakInfo.BaseLineStartValue;
                m_params.PeakEndFound = true;
                m_params.CurrBaseLineValue = m_params.CurrPeakInfo.BaseLineStartValue;

                while (m_params.DataPointsAnalyzed.Count > 0)
                {
                    DataPoint latestData = m_params.DataPointsAnalyzed[m_params.DataPointsAnalyzed.Count - 1];
                    if (latestData.X <= m_params.CurrPeakInfo.PeakEndX)
                    {
                        m_params.CurrentDataToAnalyze.CopyFrom(latestData);
                        break;
                    }
                    m_params.DataPointsAnalyzed.Remove(latestData);
                }
            }
            return m_params.PeakEndFound;
        }

        /// <summary>
        /// Averages an inclusive range but stops at the first position outside the list, so a
        /// negative start returns 0. With one sample it returns that sample, and with none it
        /// returns 0.
        /// </summary>
        private double FindAverage(List<double> yValues, int startIndex, int endIndex)
        {
            double dSumY = 0;
            int nCount = 0;
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (i >= yValues.Count || i < 0)
                    break;
                dSumY += yValues[i];
                nCount++;
            }

            if (nCount > 1)
            {
                dSumY /= (double)nCount;
                return dSumY;
            }
            return dSumY;
        }


        /// <summary>
        /// Appends one line, or the fixed CSV header when boolHeader is true, to
        /// Logs\DebugLogFileName_ChN.txt under the instrument database path. FileMode.Append
        /// creates the file if it does not exist. The file is opened and closed for every message.
        /// There is no catch, so an I/O exception reaches the caller after the stream is closed.
        /// </summary>
        private void LogPeakSettings(string strPeakSettings, bool boolHeader)
        {
            if (!EnableDebugLogging)
                return;
            FileStream fs = null;

            try
            {
                CommonUtils.GenUtil.ValidateDirectory(ACA3700DatabasePath.GetInstrumentDatabasePath(InstrumentId) + @"\Logs");
                fs = File.Open(ACA3700DatabasePath.GetInstrumentDatabasePath(InstrumentId) + @"\Logs\" + DebugLogFileName + "_Ch" + ChannelIndex.ToString() + ".txt", FileMode.Append);

                if (boolHeader)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes("Ch, PeakId, PeakStartX, PeakStartY, PeakMaxAtX, PeakMaxAtY, PeakEndX, PeakEndY, PeakEndMethod" + "\n");
                    fs.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(strPeakSettings + "\n");
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }


        /// <summary>
        /// Seven-point least-squares slope with weights -3 to 3 over their sum of squares, 28. It
        /// returns false within three samples of either end. Example: y = 2x gives 2 × 28 / 28 = 2.
        /// </summary>
        private bool ComputeDerivative(List<double> yValues, int x, out double dy)
        {
            dy = 0;

            if (x < 3 || (x + 3) >= yValues.Count)
                return false;

            dy = ((-3 * yValues[x - 3]) - (2 * yValues[x - 2]) - yValues[x - 1] +
                  yValues[x + 1] + (2 * yValues[x + 2]) + (3 * yValues[x + 3])) / 28.0;

            return true;
        }
        /// <summary>
        /// Predicts the next peak one cycle after the latest one. Example: latest max 320, cycle
        /// 180 and minimum width 20 give a predicted max of 500 and a window of 490 to 510.
        /// </summary>
        private void UpdateNextPeakParams()
        {
            m_params.TimePeakStartNext = m_params.TimePeakStartLatest + CycleTimeSec;
            m_params.TimePeakMaxNext = m_params.TimePeakMaxLatest + CycleTimeSec;

            double diff = m_peakSettings.MinimumPeakWidth / 2.0;
            m_params.TimePeakMaxNextWindowMin = (int)(m_params.TimePeakMaxNext - diff);
            m_params.TimePeakMaxNextWindowMax = (int)(0.5 + m_params.TimePeakMaxNext
                + diff);

            if (EnableDebugLogging)
            {
                var strLogData = "Next Peak is expected at- (" + m_params.TimePeakMaxNextWindowMin + ", " + m_params.TimePeakMaxNext + ", " + m_params.TimePeakMaxNextWindowMax + ")";
                LogPeakSettings(strLogData, false);
            }
        }
    }
}
