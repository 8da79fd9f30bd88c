/*
 * Loads a saved RST result file into the offline results view, lets the user edit its peaks, and
 * recalculates results from them. LoadRSTFile reads the file and checks its version, then
 * SetRSTData resets the handler and calibration state and copies the file's method into
 * ActiveConfig. SetRSTData then rebuilds the sequence from the sample table, pulls per-channel
 * peak lists into m_channelPeaks, and builds sample, channel and replicate results plus QC
 * calibration entries. The editing methods change m_channelPeaks or the stored channel data in
 * place. CalculatePeaks and RecalculatePeaks re-integrate one channel from its raw signal, and
 * UpdateResults re-derives results and calibration from the current peaks. SaveToRSTFile writes
 * the current sequence back into the file data and saves it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PeakInfo = PeakIntegrater.PeakInfo;
using Marking = PeakIntegrater.Marking;

using CommonUtils;
using FileDbHandler;
using TALRARIO;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using TALRARIO.Model.Calibration;
using TALRARIO.Model.Sequence;
using TALRARIO.Controller.Results;
using RSTReader;
using SyviRix;
using TALRARIO.Controller.StateMachine;

namespace TALRARIO.Controller.Results
{
	public partial class OfflineResultsHandler : ResultsHandlerBase
	{
		#region Members
		/// <summary>
		/// True only while LoadRSTFile runs; that method clears it again on each of its return
		/// paths.
		/// </summary>
		private bool m_loadingRSTFile = false;
		#endregion
		#region Methods and Properties
		public bool LoadingRSTFile
		{
			get { return m_loadingRSTFile; }
			set { m_loadingRSTFile = value; }
		}
		#endregion
		#region PeaksFromRST
        /// <summary>
        /// One peak list per channel, indexed by zero-based channel. It is null until SetRSTData
        /// fills it through GetPeaksFromRST, and RecalculatePeaks replaces single entries in place.
        /// </summary>
        private List<PeakInfo>[] m_channelPeaks = null;
        public List<PeakInfo> GetPeaks(int chIdx)
        {
            // Returns null rather than throwing for a negative or too large index, or before any
            // file has been loaded, so callers must check the result.
            if (chIdx < 0 || m_channelPeaks == null || chIdx >= m_channelPeaks.Length)
            {
                return null;
            }
            return m_channelPeaks[chIdx];
        }
        #endregion
        #region Initialize
        /// <summary>
        /// Resets the base state, then the offline result, calibration handler and sequence result
        /// singletons, and empties the per-channel calibration analyses so channels from an earlier
        /// file do not carry over.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            
            OfflineActiveResult.Instance.Initialize();
            OfflineCalibrationHandler.Instance.Initialize();
            CurrentSequenceResult.Initialize();
            OfflineCalibrationHandler.Instance.ActiveCalibration.CalibAnas.Clear();
        }
		#endregion 
        #region FromRST
        public void PeaksFromRST()
        {
        }
        public void UpdatePeaksInRST()
        {
        }
        /// <summary>
        /// Adds one sequence row per sample-table row, in file order. If either date fails to
        /// parse, the remaining date is not read either and both keep whatever Initialize left. An
        /// unparsable sample type leaves the type AddNewRow gave the row, and the remaining fields
        /// are still copied.
        /// </summary>
        private void LoadSequenceFromRST(RSTReader.RSTData rstData, ref TALRARIO.Model.Sequence.Sequence sequence)
        {
            sequence.Initialize();
            sequence.SequenceName = rstData.m_SampleTable.SampleTableName;
            try
            {
                sequence.CreatedOn = DateTime.Parse(rstData.m_SampleTable.CreatedOn);
                sequence.LastModifiedOn = DateTime.Parse(rstData.m_SampleTable.LastModifiedOn);
            }
            catch { }

            for (int i = 0; i < rstData.m_SampleTable.ListSampleTableRow.Count; i++)
            {
                var seqRow = sequence.AddNewRow();
                seqRow.RowId = rstData.m_SampleTable.ListSampleTableRow[i].RowID;
                seqRow.CupType = (CupTypes)rstData.m_SampleTable.ListSampleTableRow[i].CupType; // configurable carrier positions instead of binary cup/vial
                seqRow.VialPosition = rstData.m_SampleTable.ListSampleTableRow[i].Cup;
                seqRow.SampleName = rstData.m_SampleTable.ListSampleTableRow[i].Name;
                try
                {
                    seqRow.SampleType = (SampleType)Enum.Parse(typeof(SampleType), rstData.m_SampleTable.ListSampleTableRow[i].Type);

                    //changed for FRS. duplicated/QC check is set as 'Unknown + 1 special sample type' (switching US 110420 from 'Unknown' is accepted)
                    if (seqRow.SampleType == SampleType.Duplicated)
                    {
                         seqRow.SampleType = SampleType.DuplicatedOrQC;
                        // A Duplicated row also turns a Standard row directly before it into
                        // StandardMulti.
                        if (sequence.Rows[i - 1].SampleType == SampleType.Standard)
                            sequence.Rows[i - 1].SampleType = SampleType.StandardMulti;
                    }

                    //changed for FRS. duplicated/QC check is set as 'Unknown + 1 special sample type' (switching US 110420 from 'Unknown' is accepted)
                    if (seqRow.SampleType == SampleType.Qualitycheck)
                         seqRow.SampleType = SampleType.HighLowLimit;
                }
                catch { }
                seqRow.NumReps = rstData.m_SampleTable.ListSampleTableRow[i].Reps;
                // The dilution factor is kept as text in the sequence row.
                seqRow.DilFactor = rstData.m_SampleTable.ListSampleTableRow[i].Dil.ToString();
                seqRow.Comments = rstData.m_SampleTable.ListSampleTableRow[i].Comment;
                // Only sample tables with a version above 0x64 carry the IDs, manual dilution and
                // user fields, and only those above 0x67 carry the weight. Older tables leave
                // these at their row defaults.
                if (rstData.m_SampleTable.Version > 0x64)
                {
                    seqRow.SampleId = rstData.m_SampleTable.ListSampleTableRow[i].SampleId;
                    seqRow.ManualDilution = rstData.m_SampleTable.ListSampleTableRow[i].ManualDilution;
                    seqRow.LimsId = rstData.m_SampleTable.ListSampleTableRow[i].LimsId;
                    seqRow.BatchId = rstData.m_SampleTable.ListSampleTableRow[i].BatchId;
                    seqRow.User1 = rstData.m_SampleTable.ListSampleTableRow[i].User1;
                    seqRow.User2 = rstData.m_SampleTable.ListSampleTableRow[i].User2;
                    seqRow.User3 = rstData.m_SampleTable.ListSampleTableRow[i].User3;
                }
                if (rstData.m_SampleTable.Version > 0x67)
                {
                    seqRow.Wt = rstData.m_SampleTable.ListSampleTableRow[i].Wt;
                }
            }
        }
        private void LoadCalibrationTable()
        {
            var rstData = m_activeResult.RSTData;
        }
        /// <summary>
        /// Builds one SampleResult per sample-table row, with one channel result per channel entry
        /// and one replicate per rep inside it. Each replicate is filled from the next unused peak
        /// of that channel. Needs Sequence and m_channelPeaks to be loaded first, as SetRSTData
        /// arranges.
        /// </summary>
        private void LoadResultsFromRST()
        {
            var handler = OfflineCalibrationHandler.Instance;
            var calibration = handler.ActiveCalibration;
            RSTReader.RSTData rstData = m_activeResult.RSTData;
            // A file that reports no channels yields no results at all.
            if (rstData.m_Result.Channels <= 0)
            {
                return;
            }

            //Note that calibration table doesn't have cal history from the second channels. Only first channel is this case
            if (OfflineCalibrationHandler.Instance.ActiveCalibration != null)
            {
                // For every channel entry whose method channel does not recall the latest
                // calibration, the calibration analyses are emptied and the handler is
                // reinitialized.
                for (int i = 0; i < rstData.m_Result.Channels; i++)
                {
                    if (i < rstData.m_Result.ChannelsData.Count)
                    {
                        var iChIdx = rstData.m_Result.ChannelsData[i].ChannelIdx - 1;
                        if (iChIdx >= 0 && ActiveConfig.MethodChannels.Count > iChIdx && !ActiveConfig.MethodChannels[iChIdx].MethodCalibration.RecallLatestCalibration)
                        {
                            handler.ActiveCalibration.CalibAnas.Clear();
                            handler.Initialize();
                        }
                    }
                }
            }
            
            // Counts, per channel entry position i (not per channel index), how many peaks have
            // been handed out so far, because peaks are consumed in order across rows. Example: if
            // row 1 has 2 reps it takes peaks 0 and 1, and if row 2 has 3 reps it takes peaks 2, 3
            // and 4.
            int[] iChPeakCounts = new int[rstData.m_Result.Channels];
            for (int i = 0; i < rstData.m_Result.Channels; i++)
                iChPeakCounts[i] = 0;

            for (int row = 0; row < rstData.m_SampleTable.Rows; row++)
            {
                if (row < rstData.m_SampleTable.ListSampleTableRow.Count)
                {
                    // Relies on LoadSequenceFromRST having made one sequence row per sample-table
                    // row, so both lists share the index.
                    SequenceRow seqRow = Sequence.Rows[row];
                    SampleResult sampleResult = new SampleResult();
                    sampleResult.NumReps = rstData.m_SampleTable.ListSampleTableRow[row].Reps;
                    sampleResult.SampleType = seqRow.SampleType;
                    sampleResult.SplName = seqRow.SampleName;
                    // Sequence row IDs on results are one-based.
                    sampleResult.SeqRowId = row + 1;
                    sampleResult.SequenceRow.CopyFrom(seqRow);

                    CurrentSequenceResult.AddSampleResult(sampleResult);
                    for (int i = 0; i < rstData.m_Result.Channels; i++)
                    {
                        if (i < rstData.m_Result.ChannelsData.Count)
                        {
                            // The file stores one-based channel numbers, so channel 1 maps to slot
                            // 0.
                            int chIdx = rstData.m_Result.ChannelsData[i].ChannelIdx - 1;
                            // On the first row only, this makes sure the calibration has an
                            // analysis entry for each channel present in the file.
                            if (row == 0)
                            {
                                CalibAna calibAna = calibration.GetCalibAna(chIdx);
                                if (calibAna == null)
                                {
                                    calibAna = new CalibAna();
                                    calibAna.ChannelIndex = chIdx;
                                    calibration.CalibAnas.Add(calibAna);
                                }
                            }
                            var chResult = new SampleChannelResult();
                            chResult.ChannelIndex = chIdx;
                            for (int rep = 0; rep < rstData.m_SampleTable.ListSampleTableRow[row].Reps; rep++)
                            {
                                ReplicateResult repResult = new ReplicateResult();
                                repResult.RepNo = rep + 1;
                                // PeakId records the peak's position in this channel's peak list.
                                repResult.PeakId = iChPeakCounts[i];

                                PeakInfo peak;
                                try
                                {
                                    // If the channel has no peak at this position, or the lookup
                                    // throws (for example on a missing peak list), the replicate
                                    // is dropped without advancing the counter.
                                    if (iChPeakCounts[i] >= 0 && iChPeakCounts[i] < m_channelPeaks[chIdx].Count)
                                    {
                                        peak = m_channelPeaks[chIdx][iChPeakCounts[i]];

                                        // Manually marked peaks get "Manually Edited" appended to
                                        // their flags, and the Contains check keeps a later pass
                                        // from adding it twice.
                                        if ((peak.MarkingType == Marking.Manual) &&
                                            (!peak.Flags.Contains("Manually Edited")))
                                        {
                                            if (!string.IsNullOrEmpty(peak.Flags))
                                            {
                                                peak.Flags = String.Format("{0}, Manually Edited", peak.Flags);
                                            }
                                            else
                                            {
                                                peak.Flags = "Manually Edited";
                                            }
                                        }

                                        repResult.ActualHeight = peak.PeakHeightActual;
                                        repResult.Height = peak.PeakHeight;

                                        repResult.ActualArea = peak.PeakAreaActual;
                                        repResult.Area = peak.PeakArea;

                                        repResult.ConcByHeight = peak.PeakConcByHeight;
                                        repResult.ConcByArea = peak.PeakConcByArea;
                                        repResult.Flag = peak.Flags;
                                        // The channel flag ends up holding the flags of the last
                                        // replicate that found a peak.
                                        chResult.Flag = peak.Flags;
                                        repResult.AnalysisStartTime = peak.StartTime;
                                        repResult.AnalysisEndTime = peak.EndTime;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                catch
                                {
                                    continue;
                                }
                                // The sample's analysis times come from its first replicate.
                                if (rep == 0)
                                {
                                    sampleResult.AnalysisStartTime = repResult.AnalysisStartTime;
                                    sampleResult.AnalysisEndTime = repResult.AnalysisEndTime;
                                }

                                var replicate = repResult;

                                // Sample types whose numeric value lies from 5 to 16 use this
                                // channel's QC row. Their concentrations and masses are replaced
                                // by the target concentration. When the row is included, the
                                // replicate is added to the calibration, and the last argument is
                                // true for the final rep, e.g. rep 3 of 3.
                                if ((int)sampleResult.SampleType >= 5 && (int)sampleResult.SampleType <= 16)
                                {
                                    RSTReader.QualityControlRow settings = ActiveConfig.GetQCRow(sampleResult.SampleType, chIdx);
                                    if (settings != null)
                                    {
                                        replicate.ConcByArea = settings.TargetConcentration;
                                        replicate.MassByArea = replicate.ConcByArea;
                                        replicate.ConcByHeight = replicate.ConcByArea;
                                        replicate.MassByHeight = replicate.ConcByArea;
                                        if (settings.Included)
                                        {
                                            handler.AddResult(chIdx, sampleResult.SampleType, sampleResult.SplName, replicate, (repResult.RepNo >= sampleResult.NumReps));
                                        }
                                    }
                                }
                                chResult.AddReplicateResult(repResult, false);
                                iChPeakCounts[i]++;
                            }
                            // Statistics are computed once, after all replicates of the channel
                            // have been added.
                            chResult.UpdateStatistics();
                            sampleResult.AddSampleChannelResult(chResult);
                        }
                    }
                }
            }
        }

        private void LoadQCDataFromRST()
        {
        }
        #endregion



        #region ResultsEdit
        /// <summary>
        /// Loads an already read file into the handler. The method is copied into ActiveConfig
        /// before results are built because LoadResultsFromRST reads its channel settings and QC
        /// rows. The sequence and peaks must also be loaded before LoadResultsFromRST runs.
        /// </summary>
        public void SetRSTData(RSTData rstData)
        {
            Initialize();
            // If any method channel recalls the latest calibration, the calibration is emptied and
            // the handler reinitialized, once for each such channel.
            foreach (var methodChannel in ActiveConfig.MethodChannels)
            {
                if ((methodChannel != null) && (methodChannel.MethodCalibration.RecallLatestCalibration))
                {
                    OfflineCalibrationHandler.Instance.ActiveCalibration.CalibAnas.Clear();
                    OfflineCalibrationHandler.Instance.Initialize();
                }
            }
            
            CurrentSequenceResult.Initialize();
            m_activeResult.RSTData = rstData;
            this.ActiveConfig.CopyFrom(rstData.m_Method);


            // A failure while reading peak settings does not stop the load.
            try
            {
                LoadPeakSettingsFromRST(rstData);
            }
            catch
            { }

            LoadCalibrationTable();
            Sequence.Initialize();
            LoadSequenceFromRST(rstData,ref m_sequence);
            var calibration = CalibrationHandler.ActiveCalibration;
            ActiveResult.GetOldCalibrationFromRST(ref calibration, this.ActiveConfig);
            
            // Replaces the whole per-channel peak array with the file's peaks.
            m_activeResult.GetPeaksFromRST(out m_channelPeaks);
            LoadResultsFromRST();

            //added for maintain the calibration result when open RST file
            ActiveResult.GetCalibrationResultFromRST(1, this.ActiveConfig);

            LoadQCDataFromRST();
        }
		private void LoadPeakSettingsFromRST(RSTData rstData)
		{
		}
		/// <summary>
		/// Re-derives one channel's results from its current peaks. It first marks manual peaks,
		/// resets that channel's calibration analysis and clears the file's stored result peaks for
		/// the channel. It then reapplies every peak through SetPeakInfoForReplicate and finally
		/// notifies calibration listeners.
		/// </summary>
		public void UpdateResults(int channelIndex)
		{
            // channelPeaks holds only the given channel's peaks.
            List<PeakInfo> channelPeaks = this.m_channelPeaks[channelIndex];
            foreach (PeakInfo peak in channelPeaks)
            {
                if ((peak.MarkingType == Marking.Manual) &&
                    (!peak.Flags.Contains("Manually Edited")))
                {
                    if (!string.IsNullOrEmpty(peak.Flags))
                    {
                        peak.Flags = String.Format("{0}, Manually Edited", peak.Flags);
                    }
                    else
                    {
                        peak.Flags = "Manually Edited";
                    }
                }
            }
			var calibAna = OfflineCalibrationHandler.Instance.ActiveCalibration.GetCalibAna(channelIndex);
			calibAna.Initialize();
			OfflineCalibrationHandler.Instance.Initialize();

            var channelData = OfflineActiveResult.Instance.RSTData.m_Result.GetChannelsData(channelIndex);
			if (channelData != null)
			{
				channelData.ResultPeak.ClearData();
			}
			// When the channel recalls the latest calibration, the calibration stored in the file
			// is loaded into the freshly reset analysis before the peaks are applied.
			if (this.ActiveConfig.GetRecallLatestCalibration(channelIndex))
			{
				ActiveResult.GetOldCalibrationFromRST(channelIndex, this.ActiveConfig, ref calibAna);
			}
			for (int i = 0; i < channelPeaks.Count; i++)
			{
				// While the state machine reports Running, the loop sleeps 1 ms on every tenth
				// peak (i = 0, 10, 20 and so on), which gives the processor to other threads
				// during long channels.
				if (ACA3700StateMachineController.Status == StateMachine.ACA3700StateMachine.SMStatus.Running)
				{
					if ((i % 10) == 0)
					{
						System.Threading.Thread.Sleep(1);
					}
				}
				PeakInfo peak = channelPeaks[i];
				SetPeakInfoForReplicate(channelIndex, ref peak, false);
			}
            
			OfflineCalibrationHandler.Instance.TriggerOnCalibrationChanged(channelIndex);
        }

        /// <summary>
        /// Any manually marked peak counts as locked.
        /// </summary>
        private bool IsLockedPeaksExist(int channelIndex)
        {
            List<PeakInfo> channelPeaks = GetPeaks(channelIndex);
            for (int i = 0; i < channelPeaks.Count; i++)
            {
                if (channelPeaks[i].MarkingType == Marking.Manual) return true;
            }
            return false;
        }

        /// <summary>
        /// Progress states passed to OnCalculatePeaksProgress. RecalculatePeaks raises only Started
        /// and Finished, each with progress 0.
        /// </summary>
        public enum CalculatePeaksStatus
        {
            Idle = 0,
            Started = 1,
            OnProgress = 2,
            Finished = 3
        }
        public delegate void _OnCalculatePeaksProgress(object sender, int channelIndex, CalculatePeaksStatus status, double progreePCT);
        public event _OnCalculatePeaksProgress OnCalculatePeaksProgress;
        /// <summary>
        /// The event is raised only when a handler is attached.
        /// </summary>
        private void NotifyPeakCalculationProgress(int channelIndex, CalculatePeaksStatus status, double progressPCT)
        {
            if (null != OnCalculatePeaksProgress)
                OnCalculatePeaksProgress(this, channelIndex, status, progressPCT);
        }
        /// <summary>
        /// Lets the UI ask the user whether locked peaks should be recalculated too.
        /// </summary>
        public delegate PeakMarkingOption _GetPeakMarkingOptionFromUser(object sender);
        public event _GetPeakMarkingOptionFromUser GetPeakMarkingOptionFromUser;
        public enum PeakMarkingOption
        {
            AllPeaks = 0,
            UnlockedPeaksOnly = 1,
            Cancel = 2,
        }

		/// <summary>
		/// Recalculates one channel, first copying the result's method data into ActiveConfig so
		/// the peak settings come from it. Locked peaks during an RST load are kept without asking;
		/// otherwise the user is asked. A Cancel answer returns false without changing anything.
		/// </summary>
		public bool CalculatePeaks(int channelIndex, bool bIsFromRSTLoad=false)
        {
            ActiveConfig.CopyFrom(ActiveResult.MethodData);

            PeakMarkingOption peakMarkingOption = PeakMarkingOption.AllPeaks;
            //Need to prompt for LockedPeaks situation only if peaks are to be recalculated at any time except while loading RST
            if (IsLockedPeaksExist(channelIndex))
            {
                if (bIsFromRSTLoad)
                {
                    peakMarkingOption = PeakMarkingOption.UnlockedPeaksOnly;
                }
                else
                {
                    peakMarkingOption = GetPeakMarkingOptionFromUser(this);
                }
            }

            if (PeakMarkingOption.Cancel == peakMarkingOption)
            {
                return false;
            }
            return RecalculatePeaks(channelIndex, ActiveConfig.GetPeakSettings(channelIndex), peakMarkingOption);
        }

        /// <summary>
        /// Re-integrates one channel from the raw signal stored in the file, using the given
        /// smoothing settings. Flags and, for AllPeaks, temperatures are carried over from the
        /// previous peaks. UpdateResults then rebuilds the channel's results. Returns false, after
        /// showing an error, when no calculator or no signal is available.
        /// </summary>
        public bool RecalculatePeaks(int channelIndex, RSTMethodPeakSettings peakSettings, PeakMarkingOption peakMarkingOption)
        {
            NotifyPeakCalculationProgress(channelIndex, CalculatePeaksStatus.Started, 0);

            List<PeakInfo> lockedPeaks = null;
            // UnlockedPeaksOnly moves every existing peak, in order, into lockedPeaks and leaves
            // the channel list empty. As a result, the temperatures and flags gathered below are
            // empty in this mode.
            if (peakMarkingOption == PeakMarkingOption.UnlockedPeaksOnly)
            {
                lockedPeaks = new List<PeakInfo>();
                while (m_channelPeaks[channelIndex].Count > 0)
                {
                    lockedPeaks.Add(m_channelPeaks[channelIndex][0]);
                    m_channelPeaks[channelIndex].RemoveAt(0);
                }
            }

            var peakCalculator = PeakCalculator(channelIndex);
            if (null == peakCalculator)
            {
                NotifyPeakCalculationProgress(channelIndex, CalculatePeaksStatus.Finished, 0);
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_CALC_PEAK_ERR"));
                return false;
            }
            peakCalculator.Initialize(OfflineActiveConfig.Instance.TotalCycleTime);
            peakCalculator.EnableDebugLogging = ActiveConfig.PCSettings.EnableDebugLog;

            // Any fixed baseline set for this channel is switched off before recalculating.
            UseFixedBaseline[channelIndex] = false;
            PeakBaselineFixedValues[channelIndex] = 0;

            //take rawdata from RST
            var rawData = OfflineActiveResult.Instance.RSTData.m_Result.GetChannelsData(channelIndex);
            if (null == rawData)
            {
                NotifyPeakCalculationProgress(channelIndex, CalculatePeaksStatus.Finished, 0);
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_CALC_PEAK_NO_SIGNAL") + (channelIndex + 1));
                return false;
            }

            // Maps each stored result peak's position to its pause time, keeping only positive
            // pauses.
            Dictionary<int, int> pauseDic = new Dictionary<int, int>();
            List<PeakInfoData> peaks = rawData.ResultPeak.ListPeakInfoData;
            for (int i = 0; i < peaks.Count; i++)
            {
                if (peaks[i].PauseTime > 0)
                {
                    pauseDic[i] = peaks[i].PauseTime;
                }
            }
            List<double> timePointList = rawData.RawData.XValues;
            List<double> rawDataList = rawData.RawData.YValues;
            List<double> smoothedDataList = rawDataList;
            // With no smoothing selected, the raw list itself is used.
            if (peakSettings.Smoothing == Smoothing.MovingAverage)
            {
                smoothedDataList = GetSmoothedData(rawDataList, peakSettings.MovingAverageSmoothingPoints);
            }
            else if (peakSettings.Smoothing == Smoothing.SavitskyGolay)
            {
                smoothedDataList = SovitskyGolay.GetSmoothedValue(rawDataList, peakSettings.SavitskyGolaySmoothingPoints);
            }

            // Temperatures are saved by position and restored below only in AllPeaks mode, up to
            // the shorter of the old and new counts.
            List<string> tempList = new List<string>(m_channelPeaks[channelIndex].Count);
            for (int i = 0; i < m_channelPeaks[channelIndex].Count; i++)
            {
                tempList.Add(m_channelPeaks[channelIndex][i].Temperature);
            }

            // Keep peak flags from before recalculation in a dictionary, to be (re)set after recalc.
            Dictionary<int, string> peakFlagDic = new Dictionary<int, string>();
            foreach (PeakInfo peak in m_channelPeaks[channelIndex])
            {
                // Flags containing "QC Fail" are not carried over.
                if (!peak.Flags.Contains("QC Fail"))
                {
                    peakFlagDic.Add(peak.PeakIndex, peak.Flags);
                }
            }

            CalculatePeaks(
                channelIndex,
                timePointList,
                smoothedDataList,
                true,
                lockedPeaks,
                ref m_channelPeaks[channelIndex],
                pauseDic);

            //Reset the peak flags after recalc.
            foreach (KeyValuePair<int, string> kvp in peakFlagDic)
            {
                int iPeakIndex = kvp.Key;
                string strPeakFlag = kvp.Value;
                // Saved flags are appended to whatever the recalculation set, matched by PeakIndex
                // used as a list position. Example: with 4 new peaks, a saved entry for PeakIndex
                // 5 is dropped.
                if (iPeakIndex < m_channelPeaks[channelIndex].Count)
                    m_channelPeaks[channelIndex][iPeakIndex].Flags += strPeakFlag;
            }

            if (peakMarkingOption == PeakMarkingOption.AllPeaks)
            {
                for (int i = 0; i < Math.Min(m_channelPeaks[channelIndex].Count, tempList.Count); i++)
                {
                    m_channelPeaks[channelIndex][i].Temperature = tempList[i];
                }
            }

            // A failure while updating results is only logged: Finished is still raised and the
            // method returns true.
            try
            {
                UpdateResults(channelIndex);
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception during recalculation: " + ex.Message);
            }
            NotifyPeakCalculationProgress(channelIndex, CalculatePeaksStatus.Finished, 0);
            return true;
        }

        /// <summary>
        /// Centered moving average. Points too close to either end to fill a full window are copied
        /// unchanged, and a null input gives an empty list.
        /// </summary>
        public static List<double> GetSmoothedData(List<double> input, int smoothingNumber)
        {
            List<double> output = new List<double>();
            if (input == null)
                return output;

            // Example: smoothingNumber 5 gives dataPoints 2, so the first 2 and last 2 points are
            // copied and point i becomes the mean of i-2 to i+2. With 4, dataPoints is 1 and the
            // window runs from i-1 to i+2.
            int dataPoints = (smoothingNumber - 1) / 2;
            for (int i = 0; i < input.Count; ++i)
            {
                double average = 0;
                // for begin and the end
                if (i < dataPoints || i >= (input.Count - (smoothingNumber - 1 - dataPoints)))
                {
                    output.Add(input[i]);
                    continue;
                }
                for (int j = 0; j < smoothingNumber; ++j)
                {
                    average += input[j + i - dataPoints];
                }
                output.Add(average / smoothingNumber);
            }

            return output;
        }

        /// <summary>
        /// Updates every channel that has a non-empty peak list, and always returns true.
        /// </summary>
        public bool UpdateResults()
        {
            for (int i = 0; i < m_channelPeaks.Length; i++)
            {
                if ((m_channelPeaks[i] != null) && (m_channelPeaks[i].Count > 0))
                {
                    UpdateResults(i);
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the current sequence and file name into the loaded file data before saving. The
        /// folder is remembered only when the save succeeds.
        /// </summary>
        public bool SaveToRSTFile(string fileName)
        {
            var result = OfflineActiveResult.Instance;
            result.ResultFileName = GenUtil.GetFileName(fileName);
            result.RSTData.m_RSTFileHeader.Name = result.ResultFileName;
            result.SetSampleTable(Sequence);
            var res = result.SaveRSTData(fileName);

            if (res == true)
            {
                // Save Directory for Further Path
                DirectoryInfo dir = Directory.GetParent(fileName); 
                if (dir != null)
                {
                    OfflineActiveResult.Instance.ActiveDirectoryPath = dir.FullName;
                }
            }
            return res;
        }

        /// <summary>
        /// Reads the file, rejects incompatible versions, and then loads it through SetRSTData.
        /// errMsg is set only on failure, and rstData receives whatever the reader produced.
        /// </summary>
        public bool LoadRSTFile(string filePath, ref string errMsg, ref RSTData rstData)
        {
            LoadingRSTFile = true;

            // Clear previously loaded rst data
            ActiveResult.Initialize();

            if (!RSTFileReader.Read(filePath, out rstData))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_FAIL_LOAD_RST");
                LoadingRSTFile = false;
                return false;
            }
            if (!SoftwareRevision.CheckCompatability(rstData.m_RSTFileHeader.Version))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_FLOWVIEW_EARLY_VER_REQD");
                LoadingRSTFile = false;
                return false;
            }

            // Files without an instrument ID take the current instrument's ID.
            if (String.IsNullOrEmpty(rstData.m_RSTFileHeader.InstrumentID))
            {
                rstData.m_RSTFileHeader.InstrumentID = App.InstrumentId;
            }

            SetRSTData(rstData);

            LoadingRSTFile = false;

            // Assign Rst Location, UNC or Normal          
            DirectoryInfo dir = Directory.GetParent(filePath);          
            if (dir != null)         
            {         
                OfflineActiveResult.Instance.ActiveDirectoryPath = dir.FullName;         
            }
            return true;
        }

        /// <summary>
        /// Change Peak Position from View Results
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="peakId"></param>
        /// <param name="newPosition"></param>
        /// <returns></returns>
        public bool SetPeakPositionManually(int channelIndex, string peakId, double newPosition)
        {
            PeakInfo peak = FindPeak(channelIndex, peakId);
            if (peak == null)
            {
                return false;
            }
            // Adding 0.5 before truncating rounds positive positions to the nearest point, e.g.
            // 12.6 gives 13.1, which becomes 13. A result equal to the current truncated position
            // counts as no change.
            newPosition += 0.5;
            if ((int)(peak.PeakMaxAtX) == (int)(newPosition))
            {
                return false; // No change in position
            }


            // Add Logging
            if (DebugLog.EnableLogging)
            {
                DebugLog.Add("View Results->Peak ( Ch"+channelIndex+", P"+peakId+" ) Changed :: " + peak.PeakMaxAtX + " >> " +newPosition);
            }


            // The new position is stored rounded, and the peak becomes locked.
            peak.PeakMaxAtX = (int)newPosition;

            peak.MarkingType = Marking.Manual; // positioning peak marker changes its peak height - occurs only in Unlocked Peaks
            m_peakMarkedManually = true;// for pop-up which prevents going back to run screen if manual peak marking without doing recalculation

            return true;
        }
        /// <summary>
        /// Sets every peak of the channel to automatic marking, so IsLockedPeaksExist is false
        /// afterwards and CalculatePeaks will not prompt.
        /// </summary>
        public bool UnlockAllPeaks(int channelIndex)
        {
            List<PeakInfo> channelPeaks = this.GetPeaks(channelIndex);
            if (channelPeaks == null)
            {
                return false;
            }
            for (int i = 0; i < channelPeaks.Count; i++)
            {
                channelPeaks[i].MarkingType = Marking.Automatic;
            }
            return true;
        }

        public bool CalibratePeaks(int channelIndex)
        {
            return true;
        }


        /// <summary>
        /// Find the Peak Info corresponding to the supplied Channel Index and peak ID
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="peakId"></param>
        /// <returns></returns>
        private PeakInfo FindPeak(int channelIndex, string peakId)
        {
            // Returns the first peak whose PeakName equals peakId, or null when there is none or
            // the channel has no list.
            var channelPeaks = GetPeaks(channelIndex);
            if (channelPeaks == null)
            {
                return null;
            }

            for (int i = 0; i < channelPeaks.Count; i++)
            {
                if (channelPeaks[i].PeakName == peakId)
                {
                    return channelPeaks[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a manual baseline point at the truncated x. Its value is taken from the signal
        /// smoothed the same way as in RecalculatePeaks, so the point lies on the curve the peaks
        /// are calculated from. Out-of-range positions are rejected.
        /// </summary>
        public bool AddManualRB(int channelIndex, double x)
        {
            List<PeakInfo> channelPeaks = this.GetPeaks(channelIndex);
            if (channelPeaks == null)
            {
                return false;
            }
            ChannelsData1 channelData = ActiveResult.RSTData.m_Result.GetChannelsData(channelIndex);
            if (channelData == null)
            {
                return false;
            }
            
            int pos = (int)x;
            if (pos < 0 || pos >= channelData.RawData.YValues.Count)
            {
                return false;
            }
            
            List<double> dataList = channelData.RawData.YValues;

            var peakSettings = this.ActiveConfig.GetPeakSettings(channelIndex);

            List<double> newList = dataList;
            if (peakSettings.Smoothing == Smoothing.MovingAverage)
            {
                newList = GetSmoothedData(dataList, peakSettings.MovingAverageSmoothingPoints);
            }
            else if (peakSettings.Smoothing == Smoothing.SavitskyGolay)
            {
                newList = SovitskyGolay.GetSmoothedValue(dataList, peakSettings.SavitskyGolaySmoothingPoints);
            }
            double value = newList[pos];
            channelData.AddManualRB(pos, value);
            return true;
        }

        /// <summary>
        /// Removes the first manual baseline point whose truncated time equals the truncated x,
        /// e.g. x 41.8 removes the point at time 41.2. Only one point is removed even if several
        /// match.
        /// </summary>
        public bool RemoveManualRB(int channelIndex, double x)
        {
            ChannelsData1 channelData = ActiveResult.RSTData.m_Result.GetChannelsData(channelIndex);
            if (channelData == null)
            {
                return false;
            }
            int xInt = (int)x;

            for (int i = 0; i < channelData.ManualRB.ManualRBInfoData.Count; i++)
            {
                if (xInt == (int)channelData.ManualRB.ManualRBInfoData[i].Time)
                {
                    channelData.ManualRB.ManualRBInfoData.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
