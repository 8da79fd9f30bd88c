using System;
using System.Threading;
using FileDbHandler;
using RSTReader;
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Sequence;
using TALRARIO.View.Controls.Maintenance.OI_Service;

namespace TALRARIO.Controller
{
    /// <summary>
    /// Runs the autodilutor: holds the dilution jobs (DilutionSequenceHandler) built from the
    /// active sequence and the over-range rows, and works through them on its own thread. Each job
    /// moves the sampler probe to the stock cup, draws the sample with the sample (left) syringe,
    /// dispenses it into the dilution cup, then draws diluent (valve B) with the diluent (right)
    /// syringe and dispenses it (valve A) into the same cup. Without the live instrument
    /// (App.AppMode not Online) no command is sent and each valid job is marked done, as Hardware
    /// does with its register reads and writes.
    /// </summary>
    public class DilutorController
    {
        public enum RunState
        {
            Idle,
            Running,
            Paused,
            Stopping
        }

        /// <summary>Full syringe stroke of the dilutor, in steps (ACA3700AutoDilutor MaxSteps).</summary>
        private const int FullStrokeSteps = 48000;

        /// <summary>Longest wait for the dilutor to finish one syringe move.</summary>
        private const int MoveTimeoutMs = 120000;

        public static event _OnDilutionStatusChanged OnDilutionStatusChanged;

        public static event _ShowDilutionStatus ShowDilutionStatus;

        public static event _ShowDilutionAbortStatusDlg ShowDilutionAbortStatusDlg;

        private static readonly DilutorController m_instance = new DilutorController();
        public static DilutorController Instance => m_instance;

        private readonly DilutionSequenceHandler m_sequenceHandler = new DilutionSequenceHandler();
        private readonly object m_lockRun = new object();
        private ACA3700AutoDilutor m_dilutor;
        private Thread m_runThread;
        private volatile bool m_stopRequested;
        private bool m_initialized;

        private RSTMethodAutoDilutor m_config = new RSTMethodAutoDilutor();
        public RSTMethodAutoDilutor Config => m_config;

        private RunState m_runState = RunState.Idle;
        public RunState DilutionRunState
        {
            get { return m_runState; }
            private set
            {
                if (m_runState == value)
                    return;
                m_runState = value;
                DebugLog.Add("DilutorController: run state " + value);
                OnDilutionStatusChanged?.Invoke(this, value);
            }
        }

        public bool IsDilutionRunning => m_runThread != null && m_runThread.IsAlive;

        private DilutorController()
        {
        }

        /// <summary>
        /// Takes the dilutor settings of the active method (and of every later one), and opens the
        /// dilutor on the PC settings' dilutor port.
        /// </summary>
        public void Init()
        {
            if (m_initialized)
                return;
            m_initialized = true;
            UpdateConfig(OnlineActiveConfig.ConfigData);
            OnlineActiveConfig.Instance.OnActiveConfigChanged += (sender, configData) => UpdateConfig(configData);

            string portName = App.PCSettings != null ? App.PCSettings.DilutorPortName : null;
            if (!string.IsNullOrEmpty(portName) && portName != "None")
            {
                m_dilutor = new ACA3700AutoDilutor(portName);
            }
        }

        private void UpdateConfig(ACA3700Config configData)
        {
            if (configData == null || configData.MethodAutoDilutor == null)
                return;
            m_config = configData.MethodAutoDilutor;
            DilutionSequenceRow.UpdateDilutorConfig(m_config);
        }

        /// <summary>
        /// Opens the dilutor port and runs its start handshake (force: close and open again).
        /// </summary>
        public bool StartDilutor(bool force)
        {
            if (m_dilutor == null || !Config.IsEnabled)
                return false;
            bool initialized = m_dilutor.InitializeDilutor(force);
            if (!initialized)
            {
                DebugLog.Add("DilutorController: dilutor start failed. " + m_dilutor.GetErrorMessage);
            }
            return initialized;
        }

        public void ShutdownDilutor()
        {
            StopRun();
            WaitForDilution();
            if (m_dilutor != null)
            {
                m_dilutor.Stop();
            }
        }

        public void DilutorOnline()
        {
            DebugLog.Add("DilutorController: dilutor online.");
        }

        public void DilutorOffline()
        {
            DebugLog.Add("DilutorController: dilutor offline.");
        }

        public bool AddRowToDilutionSequence(SequenceRow seqRow)
        {
            bool added = m_sequenceHandler.AddRowToDilutionSequence(seqRow);
            if (!added)
            {
                DebugLog.Add("DilutorController: row not added. " + m_sequenceHandler.ErrorMessage);
            }
            return added;
        }

        public bool IsAnyDilutionPending()
        {
            return m_sequenceHandler.IsAnyDilutionPending();
        }

        public int GetSafeRowIdToModifyDilutionSequence()
        {
            return m_sequenceHandler.GetSafeRowIdToModifyDilutionSequence();
        }

        /// <summary>
        /// Starts working through the dilution jobs. With refreshSequence the jobs are first
        /// (re)built from the rows of the active sequence that carry a dilution factor.
        /// </summary>
        public void StartRunSequence(bool refreshSequence)
        {
            if (!Config.IsEnabled)
            {
                DebugLog.Add("DilutorController::StartRunSequence: dilutor is not enabled.");
                return;
            }
            lock (m_lockRun)
            {
                if (refreshSequence && !m_sequenceHandler.PrepareDilutionTable(ActiveSequence.Sequence, IsDilutionRunning))
                {
                    DebugLog.Add("DilutorController::StartRunSequence: " + m_sequenceHandler.ErrorMessage);
                    return;
                }
                if (IsDilutionRunning || !m_sequenceHandler.IsAnyDilutionPending())
                    return;

                m_stopRequested = false;
                DilutionRunState = RunState.Running;
                m_runThread = new Thread(RunSequenceThread);
                m_runThread.IsBackground = true;
                m_runThread.Start();
            }
        }

        /// <summary>
        /// Blocks until the dilution thread has finished its jobs (or was stopped).
        /// </summary>
        public void WaitForDilution()
        {
            Thread runThread = m_runThread;
            if (runThread != null && runThread != Thread.CurrentThread)
            {
                runThread.Join();
            }
        }

        public void Pause()
        {
            if (DilutionRunState == RunState.Running)
                DilutionRunState = RunState.Paused;
        }

        public void Resume()
        {
            if (DilutionRunState == RunState.Paused)
                DilutionRunState = RunState.Running;
        }

        /// <summary>
        /// Stops after the syringe move in progress; the jobs not yet done are cancelled and the
        /// operator is shown the abort cleanup countdown of the dilutor settings.
        /// </summary>
        public void StopRun()
        {
            if (!IsDilutionRunning)
                return;
            m_stopRequested = true;
            DilutionRunState = RunState.Stopping;
            if (m_dilutor != null && App.AppMode == PCSettingsConfig.ApplicationMode.Online)
            {
                m_dilutor.Halt();
            }
            ShowDilutionAbortStatusDlg?.Invoke(this, LocalizedStrings.GetLocalizedString("IDS_DIL_ABORT_HEADER"), Config.DilutionAbortCleanupTime);
        }

        /// <summary>
        /// End of the sequence: the finished job list is dropped.
        /// </summary>
        public void Cleanup()
        {
            WaitForDilution();
            m_sequenceHandler.Cleanup();
            DilutionRunState = RunState.Idle;
        }

        public void ShowDilutionStatusDialog(bool bShow)
        {
            ShowDilutionStatus?.Invoke(this, bShow);
        }

        private void RunSequenceThread()
        {
            ShowDilutionStatus?.Invoke(this, true);
            try
            {
                DilutionSequenceRow row;
                while ((row = m_sequenceHandler.GetNextSequence()) != null)
                {
                    while (DilutionRunState == RunState.Paused && !m_stopRequested)
                    {
                        Thread.Sleep(200);
                    }
                    if (m_stopRequested)
                    {
                        row.State = DilutionSequenceRow.SequenceRunState.Cancelled;
                        continue;
                    }
                    PerformDilution(row);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("DilutorController::RunSequenceThread: " + ex.Message);
            }
            finally
            {
                DilutionRunState = RunState.Idle;
                ShowDilutionStatus?.Invoke(this, false);
            }
        }

        /// <summary>
        /// One dilution job. A job the current dilutor settings can't perform fails with its
        /// validation errors.
        /// </summary>
        private void PerformDilution(DilutionSequenceRow row)
        {
            if (!row.CanPerformDilution())
            {
                row.State = DilutionSequenceRow.SequenceRunState.Failed;
                row.ErrorMessage = string.Join(", ", row.ValidationErrors);
                DebugLog.Add("DilutorController: dilution failed. " + row.ErrorMessage);
                return;
            }

            row.State = DilutionSequenceRow.SequenceRunState.InProgress;
            row.PercentageOfCompletion = 0;
            DebugLog.Add("DilutorController: diluting " + row.ToString());

            double totalVolume = Config.DilutionVolume(row.DilutionCupSize);
            double sampleVolume = totalVolume / row.DilutionFactor;
            double diluentVolume = totalVolume - sampleVolume;
            int sampleSteps = VolumeToSteps(sampleVolume, (int)Config.SampleSyringe);
            int diluentSteps = VolumeToSteps(diluentVolume, (int)Config.DiluentSyringe);

            bool done = true;
            if (App.AppMode == PCSettingsConfig.ApplicationMode.Online)
            {
                done = m_dilutor != null && StartDilutor(false)
                    && TransferSample(row, sampleSteps)
                    && Step(row, 50)
                    && AddDiluent(diluentSteps)
                    && Step(row, 90);
                ACA3700AutoSampler.InstancePrimary.GotoWash();
            }

            if (m_stopRequested)
            {
                row.State = DilutionSequenceRow.SequenceRunState.Cancelled;
            }
            else if (done)
            {
                row.PercentageOfCompletion = 100;
                row.State = DilutionSequenceRow.SequenceRunState.Succeeded;
            }
            else
            {
                row.State = DilutionSequenceRow.SequenceRunState.Failed;
                row.ErrorMessage = m_dilutor != null ? m_dilutor.GetErrorMessage : "No dilutor port";
                DebugLog.Add("DilutorController: dilution failed. " + row.ErrorMessage);
            }
        }

        private bool Step(DilutionSequenceRow row, uint percentage)
        {
            row.PercentageOfCompletion = percentage;
            return !m_stopRequested;
        }

        /// <summary>
        /// Steps for a volume on a syringe: a full stroke holds the syringe's size in µl.
        /// </summary>
        internal static int VolumeToSteps(double volume, int syringeSize)
        {
            if (syringeSize <= 0 || volume <= 0)
                return 0;
            return (int)Math.Round(Math.Min(volume / syringeSize, 1.0) * FullStrokeSteps);
        }

        private bool TransferSample(DilutionSequenceRow row, int sampleSteps)
        {
            ACA3700AutoSampler sampler = ACA3700AutoSampler.InstancePrimary;
            m_dilutor.SetValvePositionA();
            return sampler.MoveToVial(row.StockCupLocation)
                && sampler.SetDepth((ushort)row.NeedleDepth)
                && SyringeMove(() => m_dilutor.SyringeLeft(0, sampleSteps, Config.SampleSyringeAspirateSpeed))
                && sampler.MoveToVial(row.DilutionCupLocation)
                && sampler.SetDepth((ushort)row.NeedleDepth)
                && SyringeMove(() => m_dilutor.SyringeLeft(1, sampleSteps, Config.SampleSyringeDispenseSpeed));
        }

        private bool AddDiluent(int diluentSteps)
        {
            m_dilutor.SetValvePositionB();
            if (!SyringeMove(() => m_dilutor.SyringeRight(0, diluentSteps, Config.DiluentSyringeAspirateSpeed)))
                return false;
            m_dilutor.SetValvePositionA();
            return SyringeMove(() => m_dilutor.SyringeRight(1, diluentSteps, Config.DiluentSyringeDispenseSpeed));
        }

        /// <summary>
        /// Sends one syringe command and waits until the dilutor no longer reports busy ('1').
        /// </summary>
        private bool SyringeMove(Func<bool> move)
        {
            if (m_stopRequested || !move())
                return false;
            DateTime until = DateTime.Now.AddMilliseconds(MoveTimeoutMs);
            while (m_dilutor.GetBusyStatus() == '1')
            {
                if (DateTime.Now > until)
                    return false;
                Thread.Sleep(200);
            }
            return !m_stopRequested;
        }

        /// <summary>
        /// The maintenance page's dilutor buttons (ControlDilutor.OnControlDilutorClick, which the
        /// main window hands on here).
        /// </summary>
        public void ControlDilutor_OnControlDilutorClick(object sender, ControlDilutorEvent dilEvent)
        {
            if (m_dilutor == null || IsDilutionRunning)
                return;
            switch (dilEvent)
            {
                case ControlDilutorEvent.AD_INIT:
                    StartDilutor(true);
                    break;
                case ControlDilutorEvent.AD_PRIME:
                    if (StartDilutor(false))
                    {
                        // Fill both syringes from the diluent reservoir and empty them through the probe.
                        m_dilutor.SetValvePositionB();
                        SyringeMove(() => m_dilutor.SyringeLeft(2, FullStrokeSteps, Config.SampleSyringeAspirateSpeed));
                        SyringeMove(() => m_dilutor.SyringeRight(2, FullStrokeSteps, Config.DiluentSyringeAspirateSpeed));
                        m_dilutor.SetValvePositionA();
                        SyringeMove(() => m_dilutor.SyringeLeft(2, 0, Config.SampleSyringeDispenseSpeed));
                        SyringeMove(() => m_dilutor.SyringeRight(2, 0, Config.DiluentSyringeDispenseSpeed));
                    }
                    break;
                case ControlDilutorEvent.AD_VALVE_POS_A:
                    if (StartDilutor(false))
                        m_dilutor.SetValvePositionA();
                    break;
                case ControlDilutorEvent.AD_VALVE_POS_B:
                    if (StartDilutor(false))
                        m_dilutor.SetValvePositionB();
                    break;
            }
        }
    }
}
