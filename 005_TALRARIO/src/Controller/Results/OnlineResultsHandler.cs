/*
 * Records sample and replicate result entries as a sequence runs and saves the results to an RST
 * file on a background thread. The constructor subscribes to the sequence's start-of-replicate
 * event and starts a loop that polls a shared pending-save flag. Peak updates set that flag; the
 * loop clears it, writes the sample table and saves the RST data. Initialize must run before
 * results arrive, because it pushes the active configuration and calibration into the RST and
 * saves it once. CleanUp clears the run flag so the loop exits on its next pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RSTReader;
using System.Windows;
using PeakIntegrater;
using TALRARIO.Controller.StateMachine;
using FileDbHandler;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using SyviRix;

namespace TALRARIO.Controller.Results
{
    public class OnlineResultsHandler : ResultsHandlerBase
    {

        Thread m_autoSaveThread;
        ThreadStart m_autoSaveThreadStart;

        /// <summary>
        /// Volatile because these flags are written on caller threads and read by the auto-save
        /// loop, which must see each new value on its next pass.
        /// </summary>
        volatile bool m_autoSaveRequired;
        volatile bool m_keepAutoSaveThreadRunning;
        public bool AutoSaveRequired { get => m_autoSaveRequired; set => m_autoSaveRequired = value; }
        public bool KeepAutoSaveThreadRunning { get => m_keepAutoSaveThreadRunning; set => m_keepAutoSaveThreadRunning = value; }

        public OnlineResultsHandler() : base(HandlerMode.Online)
        {
            SequenceHandler.OnStartRep += SequenceHandler_OnStartRep;  

            m_autoSaveThreadStart = new ThreadStart(AutoSaveThread);
            m_autoSaveThread = new Thread(m_autoSaveThreadStart);

            AutoSaveRequired = false;
            KeepAutoSaveThreadRunning = true;

            // The thread starts as soon as a handler is constructed; the static instance below
            // creates one on first use of the class.
            m_autoSaveThread.Start();
        }

        private void SequenceHandler_OnStartRep(object sender, SequenceRow seqRow, int currRep)
        {
            // A missing row or a replicate number of zero or less records nothing.
            if(seqRow == null || currRep <= 0)
            {
                return;
            }

            // The sample and its per-channel entries are created only on the first replicate, and
            // later replicates only add replicate entries: a row with 3 replicates and channels 0
            // and 2 enabled gets one sample with two channel results, then 3 × 2 replicate
            // results.
            if (currRep == 1)
            {
                SampleResult smplRes = new SampleResult();
                smplRes.SequenceRow = seqRow;
                smplRes.AnalysisStartTime = DateTime.Now;

                for(int channelIndex = 0; channelIndex < ActiveConfig.MethodChannels.Count; channelIndex++)
                {
                    if (ActiveConfig.MethodChannels[channelIndex].Enabled)
                    {
                        SampleChannelResult chanRes = new SampleChannelResult();
                        // Stores the position in MethodChannels, so disabled channels leave gaps
                        // in the stored indices.
                        chanRes.ChannelIndex = channelIndex;
                        smplRes.AddSampleChannelResult(chanRes);
                    }
                }
                m_currentSequenceResult.AddSampleResult(smplRes);
                NotifyOnResultChanged(ResultChangeType.SampleChanged, ResultChangeParam.Added);

                // Start runs only on the first replicate of the row whose RowId is 1.
                if (seqRow.RowId == 1)
                    Start();

            }

            for(int chanel = 0; chanel <ActiveConfig.MethodChannels.Count; chanel++)
            {
                if (ActiveConfig.MethodChannels[chanel].Enabled)
                {
                    ReplicateResult reslt = new ReplicateResult();
                    reslt.AnalysisStartTime = DateTime.Now;
                    reslt.RepNo = currRep;
                    m_currentSequenceResult.AddReplicateResult(seqRow.RowId, chanel, reslt);

                    NotifyOnResultChanged(ResultChangeType.ReplicateChanged, ResultChangeParam.Added);
                }
            }
        }

        public override bool SetPeakInfoForReplicate(int channelIndex, ref PeakInfo peakInfo, bool IsOnline)
        {
            // Forwards true as the online flag whatever IsOnline holds, then marks a save as
            // pending so the background loop writes the new peak.
            bool retVal = base.SetPeakInfoForReplicate(channelIndex, ref peakInfo, true);
            AutoSaveRequired = true;
            return retVal;
        }

        public override void Initialize()
        {
            // Six fixed settings slots are updated; a slot with no settings is skipped.
            for(int i = 0; i < 6; i++)
            {
                RSTMethodPeakSettings mthPeakStngs = ActiveConfig.GetPeakSettings(i);
                if (mthPeakStngs != null)
                {
                    mthPeakStngs.SyncPeakStartTollerence = ACA3700IniConfig.SyncPeakStartTollerence;
                }
            }
            //Call base class Initialize and set the RST with Active configuration

            base.Initialize();
            Sequence = ActiveSequence.Sequence;

            // Config and the previous calibration go into the RST before the first save, so the
            // saved file starts with them.
            ActiveResult.SetConfigToRST(ActiveConfig);
            ActiveResult.SetOldCalibrationToRST(CalibrationHandler.ActiveCalibration);
            if (ActiveResult.SaveRSTData() == false)
                DebugLog.Add("ERROR: Failed to save RST file");

        }

        public override void CleanUp()
        {
            base.CleanUp();
            KeepAutoSaveThreadRunning = false;
            // Waits one poll interval of the auto-save loop so it can see the cleared flag before
            // shutdown goes on.
            Thread.Sleep(2000);
        }

        public List<int> GetActiveChannelIndex { get => GetActiveChannelIndex(); }
        private static OnlineResultsHandler m_instance = new OnlineResultsHandler();
        public static OnlineResultsHandler Instance { get => m_instance; set => m_instance = value; }
       
        private void AutoSaveThread()
        {
            while (KeepAutoSaveThreadRunning)
            { 
                if (AutoSaveRequired == false)
                {
                    // With nothing pending the loop polls every 2 s, so a save may start up to
                    // about 2 s after a peak is set.
                    Thread.Sleep(2000);
                }
                else
                {
                    // The flag is cleared before saving, so a peak set during the save triggers
                    // another save on the next pass.
                    AutoSaveRequired = false;

                    ActiveResult.SetSampleTable(ActiveSequence.Sequence);
                    ActiveResult.SaveRSTData();

                }
            }
        }
    }
}
