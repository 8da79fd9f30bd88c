/*
 * Watches each replicate result as it arrives and spots sample results whose average peak area or
 * height is above the highest calibration standard. It collects those rows with a rounded dilution
 * factor, plus the "follower" rows after them, and builds an extension sequence with CCV rows
 * mixed in. The constructor subscribes to OnlineResultsHandler's per-replicate event, whose
 * handler updates m_overRangeRows and m_followerRows and rebuilds m_overRangeSequence through
 * AddOverRangeSample. When the last sample is reached, HandleOverRangeSampleDilution pauses signal
 * analysis and has the dilutor process the over-range rows. It then blocks on ResultsEvent until
 * every replicate of the last row has arrived, appends the extension to the active sequence,
 * dilutes again and resumes. All of this state sits in the one instance made by the static
 * constructor, and Cleanup or OnStopSequence resets it.
 */
using SyviRix;
using TALRARIO.Controller.Results;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using CommonUtils;
using FileDbHandler;
using PeakIntegrater;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;

namespace TALRARIO.Controller
{
    /// This class will handle Over Range Auto Dilution
    internal class OverRangeSequenceHandler
    {
        private System.Diagnostics.Stopwatch m_firstSampleInjectAndPeakWatch = new Stopwatch();

        /// <summary>
        /// Manual-reset event that WaitForResult blocks on. The results handler sets it once
        /// IsAllSampleResultsArrived is true, and OnStopSequence sets it to release a waiting
        /// thread. It stays signalled until Reset is called.
        /// </summary>
        private ManualResetEvent m_resultsEvent = new ManualResetEvent(false);
        private static OverRangeSequenceHandler m_instance;

        /// <summary>
        /// True only while WaitForResult is blocked on ResultsEvent; the public setter lets other
        /// code change it too.
        /// </summary>
        private bool m_waitingForResult = false;
        public bool WaitingForResult
        {
            get { return m_waitingForResult; }
            set { m_waitingForResult = value; }
        }

        /// <summary>
        /// Row id of the first row that AddExtendedSequenceToActiveSequence appended in this run,
        /// or -1 before any append; Cleanup and OnStopSequence put it back to -1.
        /// </summary>
        private int m_firstOverRangeSequenceRowId = -1;
        public int FirstOverRangeSequenceRowId
        {
            get { return m_firstOverRangeSequenceRowId; }
            set { m_firstOverRangeSequenceRowId = value; }
        }

        /// <summary>
        /// Set together with FirstOverRangeSequenceRowId on the first successful append. When an
        /// append adds nothing, it takes the active sequence's last row id instead.
        /// </summary>
        private int m_lastOverRangeSequenceRowId = -1;
        public int LastOverRangeSequenceRowId
        {
            private set { m_lastOverRangeSequenceRowId = value; }
            get { return m_lastOverRangeSequenceRowId; }
        }

        /// <summary>
        /// Free dilution-cup positions keyed by tray number 1 to 4.
        /// ResetOverRangeDilutionCupLocation refills the lists and
        /// GetDilutionCupLocationForOverRangeSample pops them from the end.
        /// </summary>
        private Dictionary<int, List<int>> m_availableLocations = new Dictionary<int, List<int>>();

        /// <summary>
        /// Counts started HandleOverRangeSampleDilution cycles. With m_nMaxOverRangeCycles at 1,
        /// over-range detection and processing turn off after the first cycle until Cleanup or
        /// OnStopSequence sets it back to zero.
        /// </summary>
        private int m_overRangeProcessedCount = 0;
        private SequenceRow m_ccvRow;
        private const int m_nMaxOverRangeCycles = 1;

        /// <summary>
        /// Both CCV settings are overwritten by RefreshCCVInfo before every merge, so these initial
        /// values apply only until the first rebuild.
        /// </summary>
        private int m_insertCCVInterval = 1;
        private SampleType m_ccvType = SampleType.CCV1;

        /// SequenceRows which are over-range.
        private List<SequenceRow> m_overRangeRows = new List<SequenceRow>();

        /// Follower rows to be auto-added.
        private List<SequenceRow> m_followerRows = new List<SequenceRow>();

        /// This sequence contains Follower rows and Over Range rows (Reanalysis rows)
        private Sequence m_overRangeSequence = new Sequence();

        /// <summary>
        /// Raised with m_overRangeSequence each time it is rebuilt with rows, and again after
        /// AddExtendedSequenceToActiveSequence has emptied it.
        /// </summary>
        public static event _UpdateOverRangeSamples UpdateOverRangeSamples;

        /// This is a singleton instance.
        public static OverRangeSequenceHandler Instance { get { return m_instance; } }

        private ManualResetEvent ResultsEvent { get => m_resultsEvent; set => m_resultsEvent = value; }
        /// <summary>
        /// Maps channel index to an inner map of sample index to the latest replicate index
        /// received. IsAllSampleResultsArrived reads the inner map by the last row's RowId and
        /// compares the stored value with NumReps.
        /// </summary>
        private Dictionary<int, Dictionary<int, int>> m_SampleChannelResultsIndex = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// Counts ignored peaks per channel index; a channel gets an entry only once
        /// IncrementPeakIgnoreCount has been called for it.
        /// </summary>
        private Dictionary<int, int> m_TotalIgnoredPeaks = new Dictionary<int, int>();
        public Dictionary<int, int> TotalIgnoredPeaks { get => m_TotalIgnoredPeaks; set => m_TotalIgnoredPeaks = value; }
        /// <summary>
        /// Allowed dilution factors in ascending order; FindClosest runs a binary search over them,
        /// so the order must be kept.
        /// </summary>
        private readonly List<double> predefinedDilFactors = new List<double> { 2, 3, 4, 5, 10, 15, 20, 25, 50, 75, 100, 200, 300, 500, 1000 };
        List<System.Timers.Timer> m_timers = new List<System.Timers.Timer>();
        /// <summary>
        /// Row id to the largest raw dilution factor found for that row across all channels.
        /// AddOverRangeSample rounds this value before use.
        /// </summary>
        private Dictionary<int, double> rowDilFactor = new Dictionary<int, double>();
        /// <summary>
        /// Every over-range detection since the last reset. It is not cleared per event, so each
        /// new event merges all earlier entries into rowDilFactor again.
        /// </summary>
        private List<OverRangeResultData> overRangeResultData = new List<OverRangeResultData>();

        /// <summary>
        /// The delegate instance is kept in a field so that the object subscribed to the results
        /// handler stays reachable as a known reference.
        /// </summary>
        private _OnPeakInfoAssignedForReplicate OnPeakInfoAssignedForReplicate;

        static OverRangeSequenceHandler()
        {
            // Runs once before the class is first used, so the config that the constructor reads
            // must already be loaded by then.
            m_instance = new OverRangeSequenceHandler();
        }

        private OverRangeSequenceHandler()
        {
            // Subscribes before the cup pool is built; from this point on, every replicate result
            // on any channel passes through ResultsHandler_OnPeakInfoAssignedForReplicate.
            OnPeakInfoAssignedForReplicate = new _OnPeakInfoAssignedForReplicate(ResultsHandler_OnPeakInfoAssignedForReplicate);
            OnlineResultsHandler.Instance.OnPeakInfoAssignedForReplicate += OnPeakInfoAssignedForReplicate;
            ResetOverRangeDilutionCupLocation();
            DebugLog.Add("OverRangeSequenceHandler: 1");
        }

        internal class OverRangeResultData
        {
            public int rowId;
            public int channelIndex = -1;
            public double concentration;
            public double dilFactor;

            public OverRangeResultData(int rowid, int channelindex, double conc, double dil)
            {
                rowId = rowid;
                channelIndex = channelindex;
                concentration = conc;
                dilFactor = dil;
            }
        }

        /// <summary>
        /// Returns 0 for a channel that has never been counted, rather than throwing.
        /// </summary>
        internal int GetIgnoredPeaksCount(int channelIndex)
        {
            if (TotalIgnoredPeaks.ContainsKey(channelIndex))
                return TotalIgnoredPeaks[channelIndex];
            return 0;
        }

        internal void IncrementPeakIgnoreCount(int channelIndex)
        {
            if (TotalIgnoredPeaks.ContainsKey(channelIndex))
                TotalIgnoredPeaks[channelIndex]++;
            else
                TotalIgnoredPeaks.Add(channelIndex, 1);
        }

        /// <summary>
        /// Rebuilds the cup pool for four trays from the config. Example: the second tray option (i
        /// = 1) not set to Eighty gives limit 90 and a base of 200 + 90 = 290. With
        /// MaxOverRangeDilutionsPerTray at 3 the list is [290, 289, 288], and with Eighty it is
        /// [260, 259, 258]. Cups are taken from the list end, so 288 goes first. A maximum of zero
        /// or less leaves every list empty.
        /// </summary>
        private void ResetOverRangeDilutionCupLocation()
        {
            m_availableLocations.Clear();
            int maxOverRangeDilutions = OnlineActiveConfig.ConfigData.MethodAutoDilutor.MaxOverRangeDilutionsPerTray;
            DebugLog.Add("ResetOverRangeDilutionCupLocation: maxOverRangeDilutions:" + maxOverRangeDilutions);

            for (int i = 0; i < 4; i++)
            {
                // Indexes TraySamplerOption from 0 to 3, so that config array needs at least four
                // entries.
                TraySamplePositions option = OnlineActiveConfig.ConfigData.Primary.TraySamplerOption[i];
                int limit = 90;
                if (option == TraySamplePositions.Eighty)
                    limit = 60;

                int traynum = (i + 1) * 100;
                traynum = traynum + limit;

                List<int> locations = new List<int>();
                for (int j = 0; j < maxOverRangeDilutions; j++)
                {
                    locations.Add(traynum - j);                    
                }

                m_availableLocations.Add(i + 1, locations);
            }

            foreach (KeyValuePair<int, List<int>> keyValuePair in m_availableLocations)
            {
                foreach (int loc in keyValuePair.Value)
                {
                    DebugLog.Add("PopulateOverRangeDilutionCupLocation: Cup Locations. TrayNum:" + keyValuePair.Key + ", Position:" + loc);
                } 
            }
        }

        /// <summary>
        /// Works out the tray as vialPosition / 100 and pops the last free cup there. For example,
        /// vial 215 means tray 2. It returns -1 when that tray has no cups left, or when the tray
        /// number is not a key: vial 57 gives tray 0, and the lookup exception is caught and
        /// logged.
        /// </summary>
        private int GetDilutionCupLocationForOverRangeSample(int vialPosition)
        {
            try
            {
                int trayNum = vialPosition / 100;
                List<int> locations = m_availableLocations[trayNum];
                if (locations.Count > 0)
                {
                    int location = locations[locations.Count - 1];
                    locations.RemoveAt(locations.Count - 1);
                    DebugLog.Add($"GetDilutionCupLocationForOverRangeSample: Return {location} for VialPosition {vialPosition}");
                    return location;
                }
            }
            catch (Exception e)
            {
                DebugLog.Add("GetDilutionCupLocationForOverRangeSample: Exception:" + e.Message + e.InnerException);
            }
            return -1;
        }

        /// <summary>
        /// True only when the dilutor and at least one channel's auto-dilution are on and fewer
        /// than m_nMaxOverRangeCycles cycles have run.
        /// </summary>
        private bool IsOverRangeProcessingEnabled()
        {
            bool isProcessingEnabled = IsOverRangeDilutionAndDilutorEnabled();
            if (isProcessingEnabled)
            {
                if (m_overRangeProcessedCount >= m_nMaxOverRangeCycles)
                {
                    isProcessingEnabled = false;
                }
            }
            return isProcessingEnabled;
        }

        /// <summary>
        /// Checks whether the dilutor is enabled and auto dilution is enabled for any enabled channel.
        /// </summary>
        /// <returns></returns>
        private bool IsOverRangeDilutionAndDilutorEnabled()
        {
            // Check if dilutor and diluting are enabled.
            if (!DilutorController.Instance.Config.IsEnabled)
            {
                DebugLog.Add("DilutorController::IsOverRangeDilutionEnabled: Return false as dilutor is not enabled.");
                return false;
            }

            // Check if Auto dilution is enabled for any of the enabled channel... 
            bool isAutoDilutingEnabled = false;
            // Stops at the first channel that is both enabled and has EnableAutoDil set; any
            // single such channel is enough.
            foreach (var methodChannel in OnlineActiveConfig.ConfigData.MethodChannels)
            {
                if (methodChannel.Enabled && methodChannel.AutoDilSettings.EnableAutoDil)
                {
                    isAutoDilutingEnabled = true;
                    break;
                }
            }

            if (!isAutoDilutingEnabled)
                DebugLog.Add("DilutorController::IsOverRangeDilutionEnabled: Return false as over-range dilution is not enabled.");

            return isAutoDilutingEnabled;
        }

        /// <summary>
        /// Checks only the last row of the active sequence. Every enabled channel must have an
        /// entry for that row's RowId whose stored replicate index equals NumReps. Any enabled
        /// channel without such an entry gives false, and so does having no enabled channel at all.
        /// </summary>
        private bool IsAllSampleResultsArrived()
        {
            var sequenceRow = ActiveSequence.Sequence.Rows[ActiveSequence.Sequence.Rows.Count - 1];
            var methodChannels = OnlineActiveConfig.ConfigData.MethodChannels;
            bool atleatOneChannelEnabled = false;

            foreach (var mch in methodChannels)
            {
                if (mch.Enabled)
                {
                    if (m_SampleChannelResultsIndex.ContainsKey(mch.ChannelIndex))
                    {
                        var sampelChannelResultIndx = m_SampleChannelResultsIndex[mch.ChannelIndex];

                        if (sampelChannelResultIndx.ContainsKey(sequenceRow.RowId))
                        {
                            if (sampelChannelResultIndx[sequenceRow.RowId] == sequenceRow.NumReps)
                            {
                                atleatOneChannelEnabled = true;
                                continue;

                            }
                            else
                            {
                                return false;
                            }
                            
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return atleatOneChannelEnabled;
        }

        /// <summary>
        /// Runs the over-range check before recording the replicate. So when this replicate
        /// completes the last row, the row's over-range data is already merged by the time
        /// ResultsEvent releases the waiting thread.
        /// </summary>
        private void ResultsHandler_OnPeakInfoAssignedForReplicate(object sender, int sampleIndex, int channelIndex, int replicateIndex, ref PeakInfo peakInfo)
        {
            DebugLog.Add("ResultsHandler_OnPeakInfoAssignedForReplicate: Received result for Row:" + sampleIndex + ", channel:" + channelIndex + ", Rep:" + replicateIndex);

            HandlePeakInfoAssignedForReplicate(sampleIndex, channelIndex, replicateIndex, ref peakInfo);

            if (m_SampleChannelResultsIndex.ContainsKey(channelIndex))
            {
                // Overwrites the value with the newest replicate index, so it holds the last index
                // seen, not a count of replicates.
                m_SampleChannelResultsIndex[channelIndex][sampleIndex] = replicateIndex;
            }
            else
            {
                var innerDictionary = new Dictionary<int, int>();
                innerDictionary[sampleIndex] = replicateIndex;
                m_SampleChannelResultsIndex.Add(channelIndex, innerDictionary);
            }
            if (IsAllSampleResultsArrived())
            {
                DebugLog.Add("ResultsHandler_OnPeakInfoAssignedForReplicate: IsAllSampleResultsArrived() returned true. ResultsEvent.Set()");
                ResultsEvent.Set();
            }
        }


        /// <summary>
        /// This is called at the arrival of sample channel result 
        /// It checks if the sample channe result is Over-range and acts accordingly.
        /// Prepares a list of over range samples and the dilutionFactor but not updating the sequence. 
        /// </summary>
        private void HandlePeakInfoAssignedForReplicate(int sampleIndex, int channelIndex, int replicateIndex, ref PeakInfo peakInfo)
        {
            // Every failure in this path is caught and logged at the end, so a bad result never
            // reaches the results handler that raised the event.
            try
            {
                if (!IsOverRangeProcessingEnabled()) { return; }

                MeasurePeakBy measurePeakBy = MeasurePeakBy.Height;
                RSTMethodChannelAutoDilSettings adilSettings = null;
                // Reads the method channel by position, using channelIndex. A channel that is
                // disabled or lacks auto-dilution leaves adilSettings null, and the method
                // returns.
                var mch = OnlineActiveConfig.ConfigData.MethodChannels[channelIndex];
                    if (mch != null && mch.Enabled && mch.AutoDilSettings.EnableAutoDil)
                    {
                        measurePeakBy = mch.MethodPeakSettings.MeasurePeak;
                        adilSettings = mch.AutoDilSettings;
                        
                    }

                if (adilSettings == null)
                {
                    DebugLog.Add("DilutorController::HandlePeakInfoAssignedForReplicate: No A-DIL settings. return.");
                    return;
                }

                var sampleResult = OnlineResultsHandler.Instance.CurrentSequenceResult.GetSampleResult(sampleIndex);
                // Only SPL rows are checked; standards, blanks and check samples are never treated
                // as over-range.
                if (sampleResult.SampleType != SampleType.SPL)
                    return;

                // Recomputes the highest standard value for this channel on every event. When no
                // standard is found it stays 0 and the next check returns.
                UpdateStdConcentrationValue(channelIndex, measurePeakBy);

                if (m_highestAreaHeight == 0)
                {
                    DebugLog.Add("HandlePeakInfoAssignedForReplicate: m_highestAvgAreaHeight is 0 returning ...");
                    return;
                }

                var resultInfo = sampleResult.GetSampleChannelResult(channelIndex);
                double AreaHeight = resultInfo.GetAvgAreaHeight(measurePeakBy);
                // The limit is the highest standard's area or height raised by OverRangeThreshold
                // / 100 of itself. Only an average strictly above it counts as over-range.
                var avgOverRangeThreshold = m_highestAreaHeight + m_highestAreaHeight * (adilSettings.OverRangeThreshold / 100);
                if (AreaHeight > avgOverRangeThreshold)
                {
                    // Find out dilution factor to be used for the sample.
                    double dilFactor = Math.Round((AreaHeight) / (m_highestAreaHeight / 2));
                    var over_range_deviation = GetOverRangeDeviation(AreaHeight);

                    //Updates the FLAGS column of results
                    try
                    {
                        // The deviation text goes into the channel result flag and the replicate
                        // flag, and is appended to peakInfo.Flags. Since peakInfo is passed by
                        // ref, the raiser's peak info carries the flag. A failure here is only
                        // logged, and the detection below is still recorded.
                        var repResult = resultInfo.GetReplicateResult(replicateIndex);
                        over_range_deviation = string.Format(LocalizedStrings.GetLocalizedString("IDS_OVER_RANGE_PERCENTAGE"), over_range_deviation);
                        string sampleID = resultInfo.Flag = repResult.Flag = over_range_deviation;
                        peakInfo.Flags += sampleID;
                    }
                    catch (Exception Ex)
                    {
                        DebugLog.Add("DilutorController::Update FLAG Failed " + Ex.Message);
                    }
                    // Stores the average area or height in the concentration field. It is keyed by
                    // the sample's SeqRowId, which AddOverRangeSample treats as a 1-based row
                    // position.
                    var overRangeResult = new OverRangeResultData(sampleResult.SeqRowId, channelIndex, AreaHeight, dilFactor);
                    overRangeResultData.Add(overRangeResult);
                }
                // Replays all stored detections on every event. rowDilFactor keeps the largest
                // factor per row, so two channels on one row needing 4 and 12 leave 12.
                if (overRangeResultData.Count != 0)
                {
                    foreach (var res in overRangeResultData) //contains all the channels result at the same sample row.
                    {
                        DebugLog.Add($"DilutorController::HandlePeakInfoAssignedForReplicate: Over-range sample found in Row:{res.rowId} Conc:{res.concentration} Dilfactor:{res.dilFactor}");

                        if (rowDilFactor.ContainsKey(res.rowId))
                        {
                            if (rowDilFactor[res.rowId] < res.dilFactor)
                                rowDilFactor[res.rowId] = res.dilFactor;//highest dilfactor among channel is used.
                        }
                        else
                        {
                            rowDilFactor.Add(res.rowId, res.dilFactor);
                        }
                    }
                    foreach (KeyValuePair<int, double> keyValuePair in rowDilFactor)
                    {
                        // Rounds to the nearest allowed factor; raw 7 becomes 5 and raw 12 becomes
                        // 10. The current channel's auto-dilution settings are passed for every
                        // row.
                        var rounded = FindClosest(predefinedDilFactors.ToArray(), keyValuePair.Value);
                        AddOverRangeSample(keyValuePair.Key, rounded, adilSettings);
                    }

                }
            }
            catch (Exception e)
            {
                DebugLog.Add("Exception in DilutorController::HandlePeakInfoAssignedForReplicate. Error:" + e.Message + e.InnerException);
            }

        }

        /// <summary>
        /// Percent above the highest standard as text with two decimals; highest 1000 and sample
        /// 1250 give "25.00%". It reads m_highestAreaHeight, so UpdateStdConcentrationValue must
        /// run first.
        /// </summary>
        private string GetOverRangeDeviation(double AreaHeight)
        {
            if (AreaHeight != 0)
                return (((AreaHeight - m_highestAreaHeight) / m_highestAreaHeight) * 100).ToString("F2") + "%";
            else
                return "-";
        }
        private double m_highestStdConcentration = 0.0;
        private double m_highestAreaHeight = 0.0;
        /// <summary>
        /// Finds the highest standard response for a channel in one of two ways. With the latest
        /// calibration recalled, it uses the active calibration's standards, by height or area as
        /// measurePeakBy says, and the highest target concentration among included standard QC
        /// rows. Otherwise it scans the standard sample results of the current sequence. Both
        /// values start at zero on each call.
        /// </summary>
        private void UpdateStdConcentrationValue(int channelIndex, MeasurePeakBy measurePeakBy)
        {
            m_highestStdConcentration = 0.0;
            m_highestAreaHeight = 0.0;
            if (OnlineActiveConfig.Instance.GetRecallLatestCalibration(channelIndex))
            {
                CalibAna channelCalibAna = OnlineResultsHandler.Instance.CalibrationHandler.ActiveCalibration.GetCalibAna(channelIndex);
                if (channelCalibAna != null)
                {
                    for (int j = 0; j < channelCalibAna.Stds.Count; j++)
                    {
                        CalibAnaStandard calibAna = channelCalibAna.Stds[j];
                        double avgAreaHeight = (measurePeakBy == MeasurePeakBy.Height) ? calibAna.AvgHeight : calibAna.AvgArea;
                        if (avgAreaHeight > m_highestAreaHeight)
                            m_highestAreaHeight = avgAreaHeight;
                        DebugLog.Add("m_highestAreaHeight : " + m_highestAreaHeight);
                    }
                }
                RSTMethodChannel channel = OnlineActiveConfig.ConfigData.GetRSTMethodChannel(channelIndex);
                if (channel != null)
                {
                    //to find the highest concentration.
                    foreach (var qcRow in channel.MethodQualityControl.QCRows)
                    {
                        if (qcRow.Included && qcRow.IsStandard)
                        {
                            if (qcRow.TargetConcentration > m_highestStdConcentration)
                                m_highestStdConcentration = qcRow.TargetConcentration;
                            DebugLog.Add($"qcRow.TargetConcentration = " + qcRow.TargetConcentration);
                        }
                    }
                    DebugLog.Add($"Exiting UpdateStdConcentrationValue() with qcRow.TargetConcentration = " + m_highestStdConcentration);
                }
            }
            else //RG mode, we check the highest concentration present in the sequence.
            {
                foreach (var sampleResult in OnlineResultsHandler.Instance.CurrentSequenceResult.SampleResults)
                {
                    DebugLog.Add("In UpdateStdConcentrationValue() ");
                    var resultInfo = sampleResult.GetSampleChannelResult(channelIndex);
                    var avgConc = resultInfo.GetAvgCalcConc(measurePeakBy);
                    if (Enums.IsSTDSample(sampleResult.SampleType) && avgConc > m_highestStdConcentration)
                        m_highestStdConcentration = avgConc;

                    double avgAreaHeight = resultInfo.GetAvgAreaHeight(measurePeakBy);
                    if (Enums.IsSTDSample(sampleResult.SampleType) && avgAreaHeight > m_highestAreaHeight)
                        m_highestAreaHeight = avgAreaHeight;

                    DebugLog.Add("UpdateStdConcentrationValue(): m_highestAreaHeight " + m_highestAreaHeight);
                }
            }
        }
        /// <summary>
        /// Binary search over an ascending array that returns the nearest element. Values at or
        /// below the first element clamp to it and values at or above the last clamp to it, so 1
        /// gives 2 and 1500 gives 1000. Example with target 7: mid 7 holds 20, and 7 is not above
        /// 15, so the right bound moves. Mid 3 holds 5, and 7 lies below 10, so GetClosest(5, 10,
        /// 7) returns 5.
        /// </summary>
        private double FindClosest(double[] arr, double target)
        {
            int n = arr.Length;

            // Corner cases 
            if (target <= arr[0])
                return arr[0];
            if (target >= arr[n - 1])
                return arr[n - 1];

            // Doing binary search 
            int i = 0, j = n, mid = 0;
            while (i < j)
            {
                mid = (i + j) / 2;

                if (arr[mid] == target)
                    return arr[mid];

                /* If target is less than array element,
                   then search in left */
                if (target < arr[mid])
                {
                    // If target is greater than previous
                    // to mid, return closest of two 
                    if (mid > 0 && target > arr[mid - 1])
                    {
                        return GetClosest(arr[mid - 1],
                                          arr[mid], target);
                    }

                    /* Repeat for left half */
                    j = mid;
                }

                // If target is greater than mid 
                else
                {
                    if (mid < n - 1 && target < arr[mid + 1])
                    {
                        return GetClosest(arr[mid],
                                          arr[mid + 1], target);
                    }

                    // update i 
                    i = mid + 1;
                }
            }
            // Reached only when the loop ends without a return; it falls back to the last element
            // probed.
            return arr[mid];
        }

        // Method to compare which one is the more close.
        // We find the closest by taking the difference
        // between the target and both values. It assumes
        // that val2 is greater than val1 and target 
        // lies between these two. 
        private double GetClosest(double val1, double val2, double target)
        {
            // A target exactly halfway picks the larger value; for example, 7.5 between 5 and 10
            // gives 10.
            if (target - val1 >= val2 - target)
                return val2;
            else
                return val1;
        }

        /// <summary>
        /// Three outcomes. If the row is already queued by RowId, its ManualDilution is raised when
        /// the new factor is larger. If a queued row shares its name, reps and sample type, that
        /// row's dilution is raised instead and no new row is made. Otherwise a copy is queued with
        /// a cup position and its followers. The first lookup depends on the copy keeping the
        /// source row's RowId.
        /// </summary>
        private void AddOverRangeSample(int overRangeRowId, double dilFactor, RSTMethodChannelAutoDilSettings adilSettings)
        {
            try
            {
                SequenceRow overRangeRow = null;

                // Check if we already have this row as over-range row
                for (int i = 0; i < m_overRangeRows.Count; ++i)
                {
                    if (m_overRangeRows[i].RowId == overRangeRowId)
                    {
                        overRangeRow = m_overRangeRows[i];
                        break;
                    }
                }

                if (overRangeRow == null)
                {
                    // Treats the row id as a 1-based position in the active sequence, so row id 5
                    // reads Rows[4].
                    var row = TALRARIO.Model.Sequence.ActiveSequence.Sequence.Rows[overRangeRowId - 1];
                    // Check if we have already processed this row in a previous cycle... 

                    foreach (var rwr in m_overRangeRows)
                    {
                        if (rwr.SampleName == row.SampleName
                            && rwr.NumReps == row.NumReps
                            && rwr.SampleType == row.SampleType)
                        {
                            // ManualDilution is stored as text and parsed here. Text that is not a
                            // number throws, and the catch below logs it.
                            if (Convert.ToDouble(rwr.ManualDilution) < dilFactor)
                            {
                                DebugLog.Add("AddOverRangeSample:1 Updating RowId:" + rwr.RowId + ", Dil from " + rwr.ManualDilution + " to " + dilFactor);
                                rwr.ManualDilution = dilFactor.ToString();
                            }
                            return;
                        }
                    }

                    // We are processing this row for the first time.
                    //   we need to reanalyze this row... so create this row from the original row
                    SequenceRow copiedOverRangeRow = new SequenceRow(row);

                    // Add ManualDilution (+dilFactor)
                    copiedOverRangeRow.ManualDilution = dilFactor.ToString();

                    // DilFactor contains the vial position from where the sample is picked.
                    copiedOverRangeRow.DilFactor = row.VialPosition.ToString();

                    //  VialPosition contains the position to which the sample needs to be moved by auto dilutor.
                    copiedOverRangeRow.VialPosition = GetDilutionCupLocationForOverRangeSample(row.VialPosition);

                    // Comment houses the information on why this row is added...
                    copiedOverRangeRow.Comments = string.Format("Auto Dilution for Over-range sample {0} at Row {1}",
                        row.SampleName, row.RowId);

                    // No free cup on the source tray means an error is shown and the row is not
                    // queued; its followers are not added either.
                    if (copiedOverRangeRow.VialPosition < 0)
                    {
                        GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("IDS_DIL_CTRL_NO_MORE_DIL_ROWS_AVAILABLE"));
                        DebugLog.Add("AddOverRangeSample: Error:" + LocalizedStrings.GetLocalizedString("IDS_DIL_CTRL_NO_MORE_DIL_ROWS_AVAILABLE"));
                        return;
                    }
                    DebugLog.Add(String.Format("AddOverRangeSample: Adding : {0} with RowId:{1} to m_overRangeRows", copiedOverRangeRow.SampleName, copiedOverRangeRow.RowId));


                    // Any queued follower that matches this sample by name, reps and type is
                    // dropped, since the sample now runs as an over-range row. The i-- keeps the
                    // index on the element that moved into the removed slot.
                    m_overRangeRows.Add(copiedOverRangeRow);

                    // Remove this row from follower rows... 
                    for (int i = 0; i < m_followerRows.Count; ++i)
                    {
                        // Operator can add several samples with the same name from the sequence... For that to work,
                        // following check is added...
                        if (m_followerRows[i].SampleName == row.SampleName
                            && m_followerRows[i].NumReps == row.NumReps
                            && m_followerRows[i].SampleType == row.SampleType)
                        {
                            DebugLog.Add(String.Format("AddOverRangeSample: Removed : {0} with RowId:{1} from follower as it is a over-range sample", row.SampleName, row.RowId));
                            m_followerRows.RemoveAt(i);
                            i--;
                        }
                    }

                    // Add followers...
                    int followerRowId = overRangeRowId + 1;
                    if (ActiveSequence.Sequence.Rows.Count >= followerRowId)
                    {
                        int followersPeakCount = adilSettings.ReRunFollowersPeakCount;

                        do
                        {
                            var followersRow = ActiveSequence.Sequence.Rows[followerRowId - 1];
                            DebugLog.Add("AddOverRangeSample: followersPeakCount:" + followersPeakCount + ", Follower Row:" + followersRow.RowId + ", Reps:" + followersRow.NumReps + ", followerRowId:" + followerRowId);
                            if (followersRow.SampleType != SampleType.BLA)
                                AddFollowers(followersRow);

                            DebugLog.Add("AddOverRangeSample: after reducing.. followersPeakCount:" + followersPeakCount + ", followerRowId:" + followerRowId);
                            followersPeakCount = followersPeakCount - followersRow.NumReps;
                            followerRowId++;

                            if (followersPeakCount <= 0)
                            { break; }

                        } while (ActiveSequence.Sequence.Rows.Count >= followerRowId);
                    }
                }
                else
                {
                    // The row is already queued, so only its dilution can go up; a smaller factor
                    // leaves it unchanged.
                    DebugLog.Add("AddOverRangeSample: ");
                    if (Convert.ToDouble(overRangeRow.ManualDilution) < dilFactor)
                    {
                        DebugLog.Add("AddOverRangeSample: Updating RowId:" + overRangeRowId + ", Dil from " + overRangeRow.ManualDilution + " to " + dilFactor);
                        overRangeRow.ManualDilution = dilFactor.ToString();
                    }
                }
                DebugLog.Add("AddOverRangeSample: m_overRangeRows:" + m_overRangeRows.Count + ", m_followerRows:" + m_followerRows.Count);
                // Rebuilds the whole extension sequence after each change, so subscribers always
                // get the full current set.
                UpdateOverRangeSequence();
            }
            catch (Exception e)
            {
                DebugLog.Add("AddOverRangeSample: Exception2. Error:" + e.Message + e.InnerException);
            }
        }

        /// <summary>
        /// Retrieves the CCV type and interval and prepares the CCV row to be inserted.
        /// </summary>
        private void RefreshCCVInfo()
        {
            // The last enabled auto-dilution channel in config order decides the CCV type and
            // interval.
            string strCCV = "CCV1";

            foreach (var channel in OnlineActiveConfig.ConfigData.MethodChannels)
            {
                if (channel.Enabled && channel.AutoDilSettings.EnableAutoDil)
                {
                    strCCV = channel.AutoDilSettings.InsertCCVType;
                    m_insertCCVInterval = channel.AutoDilSettings.InsertCCVDilSmplCount;
                }
            }

            m_ccvType = ACA3700MethodData.ToSampleType(strCCV);

            // Copies the first active sequence row of that CCV type as a single-replicate
            // template. If no such row exists, m_ccvRow keeps its earlier value, which is null
            // until a match has been found, and no CCV rows are inserted then.
            foreach (var seqRow in ActiveSequence.Sequence.Rows)
            {
                if (seqRow.SampleType == m_ccvType)
                {
                    m_ccvRow = new SequenceRow();
                    m_ccvRow.CopyFrom(seqRow);
                    m_ccvRow.NumReps = 1;
                    m_ccvRow.Comments = "Auto added " + m_ccvType + " Row for Over-Range Dilution.";

                    break;
                }
            }
        }

        /// <summary>
        /// Queues a copy so the follower's comment can be changed without touching the active
        /// sequence row.
        /// </summary>
        private void AddFollowers(SequenceRow followersRow)
        {
            DebugLog.Add("AddFollowers: Adding as Follower " + followersRow.SampleName);
            SequenceRow row = new SequenceRow(followersRow);
            row.Comments = "Follower for " + followersRow.SampleName + " at Row " + followersRow.RowId;
            m_followerRows.Add(row);
        }

        /// <summary>
        /// Builds the extension with all followers first, then all over-range rows, each copied.
        /// When both lists are empty it returns after clearing, without raising
        /// UpdateOverRangeSamples.
        /// </summary>
        private void UpdateOverRangeSequence()
        {
            m_overRangeSequence.Rows.Clear();

            Sequence workSheet = new Sequence();

            // First add Follower rows all sequence rows from the follower rows

            foreach (SequenceRow followerRow in m_followerRows)
            {
                SequenceRow row = new SequenceRow(followerRow);
                workSheet.Rows.Add(row);
            }

            // Add all over-range rows...
            foreach (SequenceRow overRangeRow in m_overRangeRows)
            {
                SequenceRow row = new SequenceRow(overRangeRow);
                workSheet.Rows.Add(row);
            }

            if (workSheet.Rows.Count == 0)
                return;

            RefreshCCVInfo();

            #region Merge it all to form over-range sequence

            // Looks back at most m_insertCCVInterval rows from the end of the active sequence for
            // the latest CCV row; ccvRowId stays 0 when none is found in that window.
            int inserCCVSampleCountLeft = m_insertCCVInterval;
            int activeSequenceRowCount = ActiveSequence.Sequence.Rows.Count;
            int index = activeSequenceRowCount - 1;
            int ccvRowId = 0;
            while (inserCCVSampleCountLeft > 0 && index >= 0)
            {
                if (ActiveSequence.Sequence.Rows[index].SampleType == m_ccvType)
                {
                    ccvRowId = ActiveSequence.Sequence.Rows[index].RowId;
                    break;
                }
                --inserCCVSampleCountLeft;
                --index;
            }

            int noOfSamplesRanSinceLastCCV = ActiveSequence.Sequence.Rows[activeSequenceRowCount - 1].RowId - ccvRowId;

            // Example: interval 5, last row id 20 and a CCV at id 18 give 2 samples since the CCV,
            // so currCount is 3. Three rows are added, a CCV goes before the fourth, and after
            // that interval + 1 rows separate CCVs. With no CCV in the window, currCount is 0 and
            // a CCV leads the extension.
            int currCount = 0;
            if (ccvRowId != 0)
                currCount = m_insertCCVInterval - noOfSamplesRanSinceLastCCV;

            foreach (var row in workSheet.Rows)
            {
                if (currCount == 0 && m_ccvRow != null)
                {
                    var ccvRow = new SequenceRow(m_ccvRow);
                    m_overRangeSequence.Rows.Add(ccvRow);
                }

                m_overRangeSequence.Rows.Add(row);

                if (currCount == 0)
                {
                    currCount = m_insertCCVInterval;
                    continue;
                }
                --currCount;
            }
            // Makes sure the extension ends on a CCV whenever a CCV template exists.
            if (m_overRangeSequence.Rows[m_overRangeSequence.Rows.Count - 1].SampleType != m_ccvType && m_ccvRow != null)
            {
                var ccvRow = new SequenceRow(m_ccvRow);
                m_overRangeSequence.Rows.Add(ccvRow);
            }
            #endregion



            // Adjust row ids...
            int maxRowId = ActiveSequence.Sequence.Rows[ActiveSequence.Sequence.Rows.Count - 1].RowId;
            for (int i = 0; i < m_overRangeSequence.Rows.Count; ++i)
            {
                m_overRangeSequence.Rows[i].RowId = ++maxRowId;
            }

            UpdateOverRangeStatus();
        }

        private void UpdateOverRangeStatus()
        {
            UpdateOverRangeSamples?.Invoke(this, m_overRangeSequence);
        }

        /// <summary>
        /// Rebuilds the extension, then appends each row as a new blank sample and copies its
        /// fields; RowId is not copied. Sequence.CanAddNewRow is read before the loop and written
        /// back to ActiveSequence.CanAddNewRow afterwards. A row that fails to add is reported and
        /// skipped. The queued lists are emptied at the end, and subscribers then receive the empty
        /// sequence.
        /// </summary>
        public void AddExtendedSequenceToActiveSequence()
        {
            DebugLog.Add("AddExtendedSequenceToActiveSequence: m_overRangeRows Count:" + m_overRangeRows.Count);
            DebugLog.Add("AddExtendedSequenceToActiveSequence: m_followerRows Count:" + m_followerRows.Count);
            UpdateOverRangeSequence();
            DebugLog.Add("AddExtendedSequenceToActiveSequence: m_overRangeSequence.Rows Count:" + m_overRangeSequence.Rows.Count);

            List<int> rowIdList = new List<int>();

            int originalRepCount = ActiveSequence.Sequence.GetTotalReplicateCount();
            bool originalValueCanAddNewRow = Sequence.CanAddNewRow;
            ActiveSequence.CanAddNewRow = true;
            foreach (var row in m_overRangeSequence.Rows)
            {
                if (!ActiveSequence.AddSample())
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
                    DebugLog.Add("AddExtendedSequenceToActiveSequence: Error adding new sample");
                    continue;
                }

                var addedRow = ActiveSequence.Sequence.Rows[ActiveSequence.Sequence.Rows.Count - 1];
                rowIdList.Add(addedRow.RowId);

                addedRow.BatchId = row.BatchId;
                addedRow.Comments = row.Comments;
                addedRow.CupType = row.CupType;
                addedRow.DilFactor = row.DilFactor;
                addedRow.ManualDilution = row.ManualDilution;
                addedRow.NumReps = row.NumReps;
                addedRow.SampleId = row.SampleId;
                addedRow.SampleName = row.SampleName;
                addedRow.SampleType = row.SampleType;
                addedRow.VialPosition = row.VialPosition;
                addedRow.Wt = row.Wt;
                addedRow.GroupId = row.GroupId;
                addedRow.LimsId = row.LimsId;
                addedRow.User1 = row.User1;
                addedRow.User2 = row.User2;
                addedRow.User3 = row.User3;

                DebugLog.Add("AddExtendedSequenceToActiveSequence: Added over-range to Active Sequence at " + addedRow.RowId);
            }

            // Restore to original value...
            ActiveSequence.CanAddNewRow = originalValueCanAddNewRow;

            // Counts only the replicates added by this call. The old total is passed as the start
            // offset, so result storage grows for the new replicates.
            int newTotalRepCount = ActiveSequence.Sequence.GetTotalReplicateCount()
                                    - originalRepCount;

            TALRARIO.Model.Results.OnlineActiveResult.Instance.AddRepInfo(originalRepCount, newTotalRepCount);
            // Only the first successful append in a run sets FirstOverRangeSequenceRowId; later
            // appends leave both ids unchanged unless nothing was added.
            if (FirstOverRangeSequenceRowId == -1 && rowIdList.Count != 0)
            {
                FirstOverRangeSequenceRowId = rowIdList.ElementAt(0);
                LastOverRangeSequenceRowId = rowIdList[rowIdList.Count - 1];
            }
            else if (rowIdList.Count == 0)
            {
                LastOverRangeSequenceRowId = ActiveSequence.Sequence.Rows[ActiveSequence.Sequence.Rows.Count - 1].RowId;
            }
            m_followerRows.Clear();
            m_overRangeRows.Clear();
            m_overRangeSequence.Rows.Clear();
            UpdateOverRangeStatus();
        }

        /// <summary>
        /// Returns the handler to its starting state. It rebuilds the cup pool, resets ResultsEvent
        /// to unsignalled and restores the active sequence saved before the extension.
        /// </summary>
        public void Cleanup()
        {
            m_canPerformDilutionForOverRangeSample = false;
            m_canPerformDilutionForOverRangeSample = false;
            m_overRangeProcessedCount = 0;
            m_SampleChannelResultsIndex.Clear();
            m_overRangeRows.Clear();
            m_overRangeSequence.Rows.Clear();
            m_followerRows.Clear();
            WaitingForResult = false;
            m_TotalIgnoredPeaks.Clear();
            m_firstSampleInjectAndPeakWatch.Stop();
            m_firstSampleInjectAndPeakWatch.Reset();
            FirstOverRangeSequenceRowId = -1;
            LastOverRangeSequenceRowId = -1;
            m_timers.Clear();
            ResetOverRangeDilutionCupLocation();
            rowDilFactor.Clear();
            overRangeResultData.Clear();
            ResetResultEvent();
            ResetActiveSequence();
        }

        /// <summary>
        /// When a backup exists, it clears the read-only rows and makes the backup the active
        /// sequence again. A failure is only logged, and the backup is dropped in both cases.
        /// </summary>
        private void ResetActiveSequence()
        {
            if (m_activeSeqWithoutExtendedRows != null)
            {
                string errMessage = string.Empty;
                ActiveSequence.ReadOnlyRows.Clear();
                if (!ActiveSequence.SetSequenceAsActive(m_activeSeqWithoutExtendedRows, ref errMessage, true))
                {
                    DebugLog.Add("OverRangeSequenceHandler::ResetActiveSequence: " +
                        LocalizedStrings.GetLocalizedString("MSG_FAIL_LOAD_SEQ") + errMessage);
                }
            }
            m_activeSeqWithoutExtendedRows = null;
        }

        /// <summary>
        /// Reset the event so that we wait until all results related to newly added extended samples come in.
        /// </summary>
        private void ResetResultEvent()
        {
            ResultsEvent.Reset();
        }

        /// <summary>
        /// Signals ResultsEvent first so that a thread blocked in WaitForResult wakes up;
        /// HandleOverRangeSampleDilution then sees the stopped state and returns. Unlike Cleanup,
        /// it leaves the event signalled.
        /// </summary>
        internal void OnStopSequence()
        {
            ResultsEvent.Set();
            m_canPerformDilutionForOverRangeSample = false;
            m_canPerformDilutionForOverRangeSample = false;
            m_overRangeProcessedCount = 0;
            m_SampleChannelResultsIndex.Clear();
            m_overRangeRows.Clear();
            m_overRangeSequence.Rows.Clear();
            m_followerRows.Clear();
            WaitingForResult = false;
            m_TotalIgnoredPeaks.Clear();
            m_firstSampleInjectAndPeakWatch.Stop();
            m_firstSampleInjectAndPeakWatch.Reset();
            FirstOverRangeSequenceRowId = -1;
            LastOverRangeSequenceRowId = -1;
            m_timers.Clear();
            rowDilFactor.Clear();
            overRangeResultData.Clear();
            ResetOverRangeDilutionCupLocation();
            ResetActiveSequence();
        }

        private void WaitForResult()
        {
            // WaitOne(0) checks the state without blocking. A signal left from earlier, such as
            // one from OnStopSequence, is logged and cleared, so the blocking wait below needs a
            // new Set.
            bool currentState = ResultsEvent.WaitOne(0);
            DebugLog.Add("WaitForResult: ResultsEvent current state: " + currentState);

            WaitingForResult = true;
            if (currentState)
            {
                DebugLog.Add("WaitForResult: Logical Warning. ResultsEvent should be in non signalled state.");
                ResultsEvent.Reset();
            }

            // Blocks the calling thread with no timeout until the results handler or
            // OnStopSequence sets the event.
            ResultsEvent.WaitOne();

            WaitingForResult = false;
        }

        /// <summary>
        /// Gates PerformOverRangeDilution. It is true only from the start of
        /// HandleOverRangeSampleDilution until the second dilution has finished.
        /// </summary>
        private bool m_canPerformDilutionForOverRangeSample = false;

        /// <summary>
        /// Queues every over-range row with the dilutor, then starts a run without refreshing its
        /// sequence.
        /// </summary>
        private void PerformOverRangeDilution()
        {
            if (m_canPerformDilutionForOverRangeSample && m_overRangeRows.Count != 0)
            {
                for (int i = 0; i < m_overRangeRows.Count; ++i)
                {
                    DilutorController.Instance.AddRowToDilutionSequence(m_overRangeRows[i]);
                }
                StartDilution(false);
            }
        }

        /// <summary>
        /// Starts a dilutor run only when work is pending and no run is already going;
        /// refreshSequence is passed straight through to StartRunSequence.
        /// </summary>
        private static void StartDilution(bool refreshSequence)
        {
            if (DilutorController.Instance.IsAnyDilutionPending())
            {
                DebugLog.Add("PerformOverRangeDilution: Added OverRange sample for dilution.");

                if (!DilutorController.Instance.IsDilutionRunning)
                    DilutorController.Instance.StartRunSequence(refreshSequence);
            }
        }

        /// <summary>
        /// Both conditions must hold: the current sample is the last one in the sequence and
        /// over-range processing is still enabled.
        /// </summary>
        public bool IsOverRangeProcessingNeeded()
        {
            return StateMachine.SequenceHandler.IsLastSampleInSequence()
                && IsOverRangeProcessingEnabled();
        }

        public void HandleOverRangeSampleDilution()
        {
            if (!IsOverRangeProcessingNeeded()) { return; }

            try
            {
                // The cycle is counted before any work, so even a cycle that throws or is stopped
                // turns off further over-range processing until a reset.
                m_overRangeProcessedCount++;

                m_canPerformDilutionForOverRangeSample = true;

                // Pause SignalDataAnalyzer...
                SignalDataAnalyzer.PauseTriggered();
                // Signal analysis is paused before dilution and resumed only at the normal end of
                // this method.
                SignalDataAnalyzer.StartPauseTime();

                // Start dilution...
                PerformOverRangeDilution();

                // Wait for all results ...
                DebugLog.Add("OverRangeSequenceHandler: Wait for all results");
                // Blocks until every enabled channel has reported all replicates of the last row,
                // or until the sequence is stopped.
                WaitForResult();

                // A stop releases the wait through OnStopSequence; this check keeps the handler
                // from extending a sequence that is ending.
                if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Terminating ||
                                ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Idle)
                {
                    DebugLog.Add("OverRangeSequenceHandler: Sequence stopped. Return.");
                    return;
                }

                DebugLog.Add("OverRangeSequenceHandler: Finished waiting for results.");

                // Wait for auto dilution...
                DilutorController.Instance.WaitForDilution();

                int index = ActiveSequence.Sequence.Rows.Count;

                // The backup is taken before the extension is appended, so ResetActiveSequence can
                // later restore the sequence without the added rows.
                BackupCurrentActiveSequence();
                DebugLog.Add("OverRangeSequenceHandler: Active Sequence Row Count before over range sequence addition : " + ActiveSequence.Sequence.Rows.Count);

                AddExtendedSequenceToActiveSequence();
                DebugLog.Add("OverRangeSequenceHandler: Active Sequence Row Count after over range sequence addition : " + ActiveSequence.Sequence.Rows.Count);

                index = ActiveSequence.Sequence.Rows.Count;

                // Runs the dilutor again with a sequence refresh, now that the extension rows are
                // in the active sequence.
                StartDilution(true);

                System.Threading.Thread.Sleep(2000);
                // Wait for auto dilution...
                DilutorController.Instance.WaitForDilution();

                // Clears the gate once both dilution passes are done.
                m_canPerformDilutionForOverRangeSample = false;

                // Wait for sometime before resuming sequence...
                System.Threading.Thread.Sleep(ACA3700IniConfig.WaitTimeResume * 1000);

                // Resume
                SignalDataAnalyzer.Resume();
            }
            catch (Exception e)
            {
                // Any failure is only logged; the method returns without resuming signal analysis.
                DebugLog.Add("OverRangeSequenceHandler: Exception in HandleOverRangeSampleDilution. Error:" + e.Message);
                return;
            }
        }

        private Sequence m_activeSeqWithoutExtendedRows = null;
        /// <summary>
        /// Saves a copy of the active sequence with CurrentRow set to 0 and every row marked
        /// NotAssigned, so a restored sequence starts as not yet run.
        /// </summary>
        private void BackupCurrentActiveSequence()
        {
            m_activeSeqWithoutExtendedRows = new Sequence(ActiveSequence.Sequence);
            m_activeSeqWithoutExtendedRows.CurrentRow = 0;

            foreach (var row in m_activeSeqWithoutExtendedRows.Rows)
            {
                row.Status = SequenceRow.RowStatus.NotAssigned;
            }
        }
    }
}
