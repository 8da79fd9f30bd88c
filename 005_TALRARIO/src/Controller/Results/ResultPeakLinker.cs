/*
 * Tracks, for one channel, which sequence row and replicate the next detected peak belongs to.
 * StartOperation puts the position at row 1, replicate 1 and sets the state to Running.
 * AdvanceForNextReplicate steps through the replicates of each row, using the results handler's
 * sample result to learn the replicate count. It moves to the next row after the last replicate
 * and stops when results are missing or the rows run out.
 */
using TALRARIO.Model.Config;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using FileDbHandler;
using PeakIntegrater;
using RSTReader;
using System;
using System.Linq;
using System.Windows;

namespace TALRARIO.Controller.Results
{
    public class ResultPeakLinker
    {
        int m_nChannelIndex;
        LinkerState m_state;
        int m_MonitoringSampleId;
        int m_MonitoringReplicateId;
        public int MonitoringSampleId { get => m_MonitoringSampleId; set => m_MonitoringSampleId = value; }
        public int MonitoringReplicateId { get => m_MonitoringReplicateId; set => m_MonitoringReplicateId = value; }
        internal LinkerState State { get => m_state; set => m_state = value; }
        public int ChannelIndex
        {
            get => m_nChannelIndex;
        }
        ResultsHandlerBase m_ResultsHandler;
        /// <summary>
        /// None after construction and after stopping, Running after StartOperation; Idle is not
        /// assigned in this class.
        /// </summary>
        internal enum LinkerState
        {
            None,
            Idle,
            Running
        }
        public ResultPeakLinker(int nChannelIndex, ResultsHandlerBase resultsHandler)
        {
            m_nChannelIndex = nChannelIndex;
            m_ResultsHandler = resultsHandler;
            Initialize();
        }

        private void SignalDataAnalyzer_OnNewPeak(object sender, int channelIndex, PeakInfo peakInfo)
        {
        }

        private void Initialize()
        {
            m_state = LinkerState.None;
        }
        private void Cleanup()
        {
        }

        public void StartOperation()
        {
            MonitoringSampleId = 1; //sequence id starts with 1
            MonitoringReplicateId = 1; // replicate id starts with 1
            State = LinkerState.Running;
        }
        public void StopOperation()
        {
            State = LinkerState.None;
        }

        /// <summary>
        /// With NumReps 3, replicate 2 becomes 3; replicate 3 resets to 0, the row advances, and
        /// the increment below makes it replicate 1 of the next row.
        /// </summary>
        private void AdvanceForNextReplicate()
        {
            SampleResult sampleresult = m_ResultsHandler.GetSampleResult(MonitoringSampleId, m_nChannelIndex);
            // No sample result for this row and channel means no position to advance from, so
            // tracking stops.
            if(sampleresult == null)
            {
                StopOperation();
                DebugLog.Add("Peak Linker:: Spl Info not found for Channel - " + m_nChannelIndex.ToString() + " Seq Row" + MonitoringSampleId.ToString());
                return;
            }
            if(sampleresult.NumReps <= MonitoringReplicateId)
            {
                MonitoringReplicateId = 0;
                MonitoringSampleId = MonitoringSampleId + 1;
            }
            MonitoringReplicateId = MonitoringReplicateId + 1;

            // Rows are numbered from 1, so a row id above the row count is past the end; the id is
            // left there and the state becomes None.
            if(MonitoringSampleId > ActiveSequence.Sequence.Rows.Count)
            {
                DebugLog.Add("No more sample/reps left to process. All peaks are detected for channel " + ChannelIndex);
                StopOperation();
            }

        }
    }
}
