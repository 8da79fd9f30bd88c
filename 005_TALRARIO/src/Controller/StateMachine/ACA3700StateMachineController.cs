/*
 * Acts as the single static entry point to the one state machine it builds in its static
 * constructor, and relays that machine's status and state events to its own static events. Start
 * checks the method and sequence, then PrepareToStartRun launches the machine's prepare thread and
 * a timer thread. After the chassis-1 at-start pump time and any dilution, the timer thread calls
 * Run, which starts the machine. A manual Run or Stop clears the volatile ThreadToStartRunRunning
 * flag to cancel that pending automatic start. It also holds run-wide sync-peak figures, fed by
 * peak events from SignalDataAnalyzer and reset on each Start and Stop.
 */
using TALRARIO.Controller.Results;
using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using CommonUtils;
using System;
using System.Collections.Generic;
using FileDbHandler;
using RSTReader;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using SyviRix;
using PeakIntegrater;


namespace TALRARIO.Controller.StateMachine
{
    public static class ACA3700StateMachineController
    {
        /// <summary>
        /// This is set once and never replaced, so every call in this class acts on the same
        /// machine.
        /// </summary>
        private static ACA3700StateMachine m_stateMachine;

        #region Constructor
        /// <summary>
        /// The subscriptions here are made once per process, so no handler is ever added twice.
        /// </summary>
        static ACA3700StateMachineController()
        {
            m_stateMachine = new ACA3700StateMachine();
            m_stateMachine.OnSMStatusChanged += new _OnSMStatusChanged(ACA3700StateMachine_OnSMStatusChanged);
            m_stateMachine.OnStateChanged += new _OnStateChanged(ACA3700StateMachine_OnStateChanged);

            AdjustAutoGain.OnAutoGainAdjustmentProcess += new _OnAutoGainAdjustmentProcess(InitiateGainAdjustment);

            SignalDataAnalyzer.OnNewPeak += new SignalDataAnalyzer._OnNewPeak(SignalDataAnalyzer_OnNewPeak);            
        }
        #endregion

        #region Delegates and Events
        /// <summary>
        /// These events are raised with a null sender because the class is static.
        /// </summary>
        public static event _OnSMStatusChanged OnSMStatusChanged;
        public static event _OnStateChanged OnStateChanged;
        public static event _OnAutoGainAdjustmentProcess OnAutoGainAdjustmentProcess;
        #endregion

        /// <summary>
        /// This function checks if the given chassis to determine if it needs to be used during the run.
        /// </summary>
        /// <param name="chassisIndex"></param>
        /// <returns></returns>
        public static bool NeedToUseChassis(int chassisIndex)
        {
            // Any index outside 0 to 5, missing settings, or an index beyond the configured
            // chassis count counts as not used. For example, index 2 with two configs returns
            // false.
            if (chassisIndex < 0 || chassisIndex >= 6 || (App.PCSettings == null) || 
                App.PCSettings.ChassisConfigs == null || chassisIndex >= App.PCSettings.ChassisConfigs.Count)
            {
                return false;
            }

            return App.PCSettings.ChassisConfigs[chassisIndex].Enable;
        }

        /// <summary>
        /// this flags decides whether we can process over range sample.
        /// status is True if all channels have detected the last peak.
        /// </summary>
        public static bool IsLastPeakDetected
        {
            set
            {
                // Copying the keys first lets the loop write through the indexer without
                // enumerating the dictionary it is changing.
                foreach (int chID in new List<int>(SignalDataAnalyzer.IsLastPeakDetected.Keys))
                {
                    SignalDataAnalyzer.IsLastPeakDetected[chID] = value;
                }
            }

            get
            {
                // This is true only when every channel has reported its last peak, and an empty
                // dictionary also yields true.
                foreach (var item in SignalDataAnalyzer.IsLastPeakDetected)
                {
                    if (item.Value == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }        

        /// <summary>
        /// Max sync peak end time.
        /// </summary>
        private static int m_maxSyncPeakEndTime = 0;

        /// <summary>
        /// Row count.
        /// </summary>
        private static int m_rowCount = 0;

        /// <summary>
        /// Max sync peak val.
        /// </summary>
        private static int m_MaxSyncPeakVal = 0;

        /// <summary>
        /// Peak analysis use this counter as a clock tick value to avoid delay for pcb100b serial.
        /// </summary>
        private static int m_MaxSyncPeakSampleProcessingTime = 0;
        /// <summary>
        /// Latest Sync peak end time
        /// </summary>
        private static int m_LatestSyncPeakEndTime = 0;       

        /// <summary>
        /// Sync Duration
        /// </summary>
        private static int m_SyncDuration_ms = 0;

        /// <summary>
        /// Start and Stop reset this value to zero. OnNewPeak subtracts it from the tick count to
        /// get SyncDuration_ms.
        /// </summary>
        public static int MaxSyncPeakSampleProcessingTime
        {
            get { return m_MaxSyncPeakSampleProcessingTime; }
            set { m_MaxSyncPeakSampleProcessingTime = value; }
        }

        public static int SyncDuration_ms
        {
            get { return m_SyncDuration_ms; }
            set { m_SyncDuration_ms = value; }
        }

        public static int LatestSyncPeakEndTime
        {
            get
            {
                return m_LatestSyncPeakEndTime;
            }
            set
            {
                m_LatestSyncPeakEndTime = value;
            }
        }

        public static int MaxSyncPeakEndTime
        {
            get
            {
                return m_maxSyncPeakEndTime;
            }
            set
            {
                m_maxSyncPeakEndTime = value;
            }
        }

        public static bool IsPauseClicked { get; set; }

        /// <summary>
        /// OnNewPeak replaces this reference with SignalDataAnalyzer.SyncPeakStop on every peak,
        /// and SyncPeakStop reads from it.
        /// </summary>
        private static Dictionary<int,int> syncPeakStops = new Dictionary<int, int>();
        /// <summary>
        /// This returns the largest value, with 0 as the floor. For example, {1:1200, 3:1500} gives
        /// 1500, and an empty or all-negative set gives 0.
        /// </summary>
        public static int SyncPeakStop
        {
            get
            {
                int maxValue = 0;
                foreach(var item in syncPeakStops)
                {
                    if(item.Value > maxValue)
                    {
                        maxValue = item.Value;
                    }
                }
                return maxValue;
            }
        }

        /// <summary>
        /// Max sync peak val.
        /// </summary>
        public static int MaxSyncPeakVal
        {
            get
            {
                return m_MaxSyncPeakVal;
            }
            set
            {
                m_MaxSyncPeakVal = value;
            }
        }

        /// <summary>
        /// Row count.
        /// </summary>
        public static int rowCount
        {
            get
            {
                return m_rowCount;
            }
            set
            {
                m_rowCount = value;
            }
        }

        /// <summary>
        /// Types of sequence stop reasons
        /// </summary>
        private static StopType m_sequenceStopType = StopType.Normal;

        /// <summary>
        /// Flag indicating the state of the first peak detection
        /// </summary>
        private static bool isFirstPeakDetected;

        public enum StopType
        {
            Normal,
            Auto,
            Manual
        }


        /// <summary>
        /// Get/Set the sequence stop reason
        /// </summary>
        public static StopType SequenceStopType
        {
            get { return m_sequenceStopType; }
            set { m_sequenceStopType = value; }
        }

        public static int LastLoadStartTick { get; set; }
        /// <summary>
        /// The field is volatile because the timer thread polls it while UI or run calls clear it
        /// from other threads.
        /// </summary>
        private static volatile bool m_ThreadToStartRunRunning = false;
        private static ThreadStart m_thThreadToStartRun;

        /// <summary>
        /// The getter relies on the static constructor having created the machine. The setter goes
        /// through the machine's setter, so a real change raises the status events.
        /// </summary>
        public static ACA3700StateMachine.SMStatus Status
        {
            get
            {
                return m_stateMachine.Status;
            }
            set
            {
                if (m_stateMachine != null)
                {
                    m_stateMachine.Status = value;
                }
            }
        }

        /// <summary>
        /// Update the IsFirstPeakDetected status
        /// </summary>
        public static bool IsFirstPeakDetected
        {
            get
            {
                return isFirstPeakDetected;
            }
            set
            {
                isFirstPeakDetected = value;
                // The same flag is mirrored into the WaitForDetect state so both places read the
                // same value.
                WaitForDetect.IsFirstPeakDetected = value;
            }
        }
        /// <summary>
        /// Only the peak with index 0 is used here. Its maximum time and value are kept, truncated
        /// to int.
        /// </summary>
        private static void SignalDataAnalyzer_OnNewPeak(object sender, int channelIndex, PeakInfo peakInfo)
        {
            syncPeakStops = SignalDataAnalyzer.SyncPeakStop;

            if (peakInfo != null && peakInfo.PeakIndex == 0)
            {
                MaxSyncPeakEndTime = (int)peakInfo.PeakMaxAtX;
                MaxSyncPeakVal = (int)peakInfo.PeakMaxValue;

                Trace.WriteLine("\nACA3700StateMachineController -> PeakStartTime: " + peakInfo.PeakStartX + " PeakEndTime: " + peakInfo.PeakEndX +
                    " Channel Index: " + channelIndex + " Current Duration: " + SyncDuration_ms);

                // Duration is restarted only when a peak ends later than any seen so far. For
                // example, a TickCount of 50000 with a processing time of 42000 gives 8000 ms.
                if (LatestSyncPeakEndTime < peakInfo.PeakEndX)
                {
                    LatestSyncPeakEndTime = (int)peakInfo.PeakEndX;
                    SyncDuration_ms = Environment.TickCount - MaxSyncPeakSampleProcessingTime;
                }
            }
        }

        #region Private Methods
        private static void ACA3700StateMachine_OnStateChanged(object sender, State state)
        {
            if (OnStateChanged != null)
            {
                OnStateChanged(null, state);
            }
        }

        private static void ACA3700StateMachine_OnSMStatusChanged(object sender, ACA3700StateMachine.SMStatus currentStatus)
        {
            if (OnSMStatusChanged != null)
            {
                // This passes the machine's status read at relay time, not the value given to the
                // handler.
                OnSMStatusChanged(null, Status);
            }
        }

        private static void InitiateGainAdjustment(object sender, AutoGainStatus status, string message)
        {
            if (OnAutoGainAdjustmentProcess != null)
            {
                OnAutoGainAdjustmentProcess(sender, status, message);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Start the Sequence
        /// </summary>
        public static bool Start(ref string errMsg)
        {
            // Counters are reset before any check, so even a refused start clears the previous
            // run's figures.
            MaxSyncPeakEndTime = 0;
            ACA3700StateMachineController.rowCount = 0;
            MaxSyncPeakVal = 0;
            LatestSyncPeakEndTime = MaxSyncPeakSampleProcessingTime = SyncDuration_ms = 0;

            if (!SequenceHandler.CanRunSequence(ref errMsg))
            {
                return false;
            }

            if (!CheckPreRunSanity(ref errMsg))
            {
                return false;
            }

            // Preparation is only launched from Idle. Any other status returns a localized "not
            // idle" message.
            if (Status == ACA3700StateMachine.SMStatus.Idle)
            {
                // Currently state machine thread is not running.
                // So prepare to start run finally

                #region Invoke PrepareToStart
                PrepareToStartRun();
                #endregion
            }
            else
            {
                errMsg = LocalizedStrings.GetLocalizedString("SYS_NOT_IDLE_STATE");
                return false;
            }
           
            return true;
        }

        /// <summary>
        /// Autoinjector Prepares and starts the Sequence Run.
        /// </summary>
        public static bool Run(ref string strErrMsg)
        {
            SignalDataAnalyzer.ActiveChannelIndex = OnlineResultsHandler.Instance.GetActiveChannelIndex;
            // Arms the Pause state's wait flag for this run. Stop and Resume clear it.
            TALRARIO.Controller.StateMachine.Pause.isWait = true;
            OnlineResultsHandler.Instance.AutoSaveRequired = true;

            SequenceStopType = StopType.Normal;
            // Clearing this cancels a pending automatic start. If Run was called by the timer
            // thread itself, that thread has already passed its check.
            ThreadToStartRunRunning = false;

            LastLoadStartTick = 0;

            // A running dilution blocks the start and only shows an information message, so
            // strErrMsg stays unchanged.
            if (DilutorController.Instance.IsDilutionRunning)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_DIL_STATE_MACHINE_DIL_IN_PROGRESS"));
                return false;
            }

            var result = m_stateMachine.Start(ref strErrMsg);

            return (result);
        }

        /// <summary>
        /// Stop the wait period of the resume state.
        /// </summary>
        public static void StopWaitResume()
        {
            m_stateMachine.StopWaitResume();
        }

        /// <summary>
        /// Instructs Autoinjector to stop the Sequence Run.
        /// </summary>
        public static bool Stop(ACA3700StateMachineController.StopType type, ref string strErrMsg)
        {
            if (type == ACA3700StateMachineController.StopType.Manual)
            {
                // Only a manual stop tells the signal analyzer that the sequence stopped, while
                // every stop type stops analysis below.
                SignalDataAnalyzer.SequenceStop();
            }
            SequenceStopType = type;
            ThreadToStartRunRunning = false;
            
            LatestSyncPeakEndTime = MaxSyncPeakSampleProcessingTime = SyncDuration_ms = 0;

            // The machine is asked to terminate without waiting for Idle. The shown Stop returns
            // true on every path, so analysis and result handling always stop here.
            bool result = m_stateMachine.Stop(false);
            if(result)
            {
                // Stop peak analysis and online results processing
                SignalDataAnalyzer.StopAnalysis();
                OnlineResultsHandler.Instance.Stop();                
            }

            return result;
        }

        /// <summary>
        /// This does not change the machine's Status. It records the current sample and notifies
        /// the analyzer, and always returns true.
        /// </summary>
        public static bool Pause()
        {
            SequenceHandler.SetCurrentSampleOnPause();
            SignalDataAnalyzer.PauseTriggered();            

            return true;
        }

        public static bool Resume()
        {
            return m_stateMachine.Resume(false);
        }

        public static bool IsLastSampleInSequence()
        {
            return SequenceHandler.IsLastSampleInSequence();
        }

        /// <summary>
        /// This function performs all operations that are needed to prepare start the Sequence Run.
        /// </summary>
        public static bool PrepareToStartRun()
        {
            // The prepare thread runs alongside the buffer clearing and the timer thread, and
            // nothing here waits for it.
            m_stateMachine.PrepareForStart();

            // Clear signal data buffers...
            for (int chIndex = 0; chIndex < 6; chIndex++)
            {
                var collector = OnlineSignalDataCollector.GetChannelSignalDataCollector(chIndex);
                if (collector != null)
                {
                    collector.ClearSignalDataBuffer();
                }
            }

            // If a timer thread is already waiting, no second one is created, so only one
            // automatic Run can be pending.
            if (!m_ThreadToStartRunRunning)
            {
                m_thThreadToStartRun = new ThreadStart(ThreadToStartRun);
                Thread threadToStartRun = new Thread(m_thThreadToStartRun);
                threadToStartRun.Start();
            }

            return true;
        }

        public static bool ThreadToStartRunRunning
        {
            get { return m_ThreadToStartRunRunning; }
            set { m_ThreadToStartRunRunning = value; }
        }

        public static void ThreadToStartRun()
        {
            ThreadToStartRunRunning = true;
            // This reads chassis 1's time once. A time of 00:01:30 gives 90000 ms, about 180 polls
            // of 500 ms.
            int atStartPumpTimeMS = GetAtStartPumpTimeMS();            

            int startTicks = Environment.TickCount;
            DebugLog.Add("Starting thread to start Sequence Run after " + atStartPumpTimeMS.ToString() + " MS...");
            // The loop ends early if another thread clears the flag, which is how Run or Stop
            // cancel the automatic start.
            while (ThreadToStartRunRunning)
            {
                int wait = Environment.TickCount - startTicks;                
                if (wait >= atStartPumpTimeMS)
                {
                    break;
                }

                System.Threading.Thread.Sleep(500);
            }

            DebugLog.Add("ThreadToStartRun: Wait if dilution is running");
            // Wait if the diluter is still running
            DilutorController.Instance.WaitForDilution();
            DebugLog.Add("ThreadToStartRun: Finished waiting for dilution state.");

            // The flag is checked again because an operator's Run or Stop may have cleared it
            // during the dilution wait.
            if (ThreadToStartRunRunning)
            {
                // It is still possible that operator thread and this thread gets activated at the same time. 
                // So double check that the operator input is not detected

                DebugLog.Add("Timeout occurred... Attempting to start sequence run now.");
                string strError = "";

                // OnBeforeAutoRun and OnAfterAutoRun fire only around this automatic Run, and
                // OnAfterAutoRun fires even when Run fails.
                OnBeforeAutoRun?.Invoke();

                if (!Run(ref strError))
                {
                    DebugLog.Add("Failed to start Run internally. Reason: " + strError);
                }

                OnAfterAutoRun?.Invoke();
            }
            else
            {
                DebugLog.Add("Opertor's input detected... Not attempting to start sequence run. Thread terminated.");
            }

            // Clearing the flag here lets a later PrepareToStartRun create a new timer thread.
            ThreadToStartRunRunning = false;
        }

        public static int GetAtStartPumpTimeMS()
        {
            int atStartPumpTimeMS = 0;

            int chIndex = 0;
            // Get chassis-1 timeout
            if (chIndex < OnlineActiveConfig.ConfigData.MethodChassises.Count)
            {
                DateTime dtAtStartPumpTime = OnlineActiveConfig.ConfigData.MethodChassises[chIndex].AtStartPumpTime;
                // Only the hour, minute and second of the DateTime are used, and its date and
                // milliseconds are ignored. For example, 01:02:03 gives ((1*60+2)*60+3)*1000 =
                // 3723000 ms. An empty chassis list gives 0, so the timer thread does not wait.
                atStartPumpTimeMS = ((((dtAtStartPumpTime.Hour * 60) + dtAtStartPumpTime.Minute) * 60) + dtAtStartPumpTime.Second) * 1000;
            }

            return atStartPumpTimeMS;
        }

        public static int GetAtEndPumpTimeMS()
        {
            int runPumpAtEndWaitingTime = 0;

            int chIndex = 0;
            // Get chassis-1 timeout
            if (chIndex < OnlineActiveConfig.ConfigData.MethodChassises.Count)
            {
                DateTime dtRunPumpAtEndWaitingTime = OnlineActiveConfig.ConfigData.MethodChassises[chIndex].RunPumpAtEndWaitingTime;
                // Uses the same hour, minute and second conversion as the at-start time, taken
                // from chassis 1's end waiting time.
                runPumpAtEndWaitingTime = ((((dtRunPumpAtEndWaitingTime.Hour * 60) + dtRunPumpAtEndWaitingTime.Minute) * 60) + dtRunPumpAtEndWaitingTime.Second) * 1000;
            }

            return runPumpAtEndWaitingTime;
        }

        /// <summary>
        /// This function performs basic sanity checks before starting the Sequence Run.
        /// </summary>
        /// <returns></returns>
        private static bool CheckPreRunSanity(ref string errMsg)
        {
            // The active method must be saved, and a modified active sequence is refused, each
            // with a localized message.
            if (!MethodHandler.CheckActiveMethodSaved(ref errMsg))
            {
                return false;
            }

            // Check whether active sequence is dirty state or not.
            if (ActiveSequence.IsDirty)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_ACTIVE_SAMPLE_TBL_MODIFIED_RELOAD");
                return false;
            }

            return true;
        }
        #endregion


        /// <summary>
        /// Both events are raised only by ThreadToStartRun, on the timer thread.
        /// </summary>
        public static event System.Action OnBeforeAutoRun;
        public static event System.Action OnAfterAutoRun;
    }
}
