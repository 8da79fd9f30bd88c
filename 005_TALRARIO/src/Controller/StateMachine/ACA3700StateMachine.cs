/*
 * Runs a measurement sequence as a chain of state objects on its own high-priority thread. Each
 * pass looks up the object for the current State value, calls Prepare, then Run, then asks Advance
 * for the next State, and the loop ends when a state returns State.None. Start, Stop and Pause
 * only change Status, and the run thread reacts to that value at the top of each pass. A separate
 * prepare thread sends the setup to the hardware, runs the pumps and zeroes the baseline before a
 * run. Status changes and state changes are reported through delegates on whichever thread caused
 * them.
 */
using System;
using System.Threading;
using RSTReader;
using SyviRix;
using FileDbHandler;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// This class is the main StateMachine and is responsible to handle all states.
    /// </summary>
    public class ACA3700StateMachine
    {
        /// <summary>
        /// Idle means no run thread is active, and Ready is set by the prepare thread. Pausing asks
        /// the run thread to stop after its current pass, and the thread then confirms with Paused.
        /// Terminating asks the thread to divert to Standby.
        /// </summary>
        public enum SMStatus
        {
            Idle,
            Ready,
            Running,
            Paused,
            Terminating,
            Pausing,
        }

        /// <summary>
        /// Holds one instance per state, which GetState searches on each pass of the run loop.
        /// </summary>
        public ACA3700StateBase[] m_states;
        private SMStatus m_status;
        private ThreadStart m_smThreadSTart;
        private Thread m_smThread;
        /// <summary>
        /// Only the run thread writes this field in the code shown, so other threads read it with
        /// no lock.
        /// </summary>
        private State m_currentState;

        /// <summary>
        /// These are invoked on whichever thread performs the change, so handlers may run on the
        /// run thread or the prepare thread.
        /// </summary>
        internal _OnSMStatusChanged OnSMStatusChanged;
        internal _OnStateChanged OnStateChanged;

        private ThreadStart m_pfsThreadSTart; /// m_prepareForStartThreadSTart
        private Thread m_pfsThread; /// m_prepareForStartThread

        /// <summary>
        /// Get/Set Status
        /// </summary>
        public SMStatus Status
        {
            get { return m_status; }
            set
            {
                // The event fires only on a real change, so setting Running twice raises it once.
                if (m_status != value)
                {
                    m_status = value;
                    if (OnSMStatusChanged != null)
                    {
                        OnSMStatusChanged(this, value);
                    }
                }
            }
        }

        /// <summary>
        /// Get CurrentState
        /// </summary>
        public State CurrentState { get { return m_currentState; } }


        #region Ctor(s)
        public ACA3700StateMachine()
        {
            // GetState matches on each instance's own State property, not on its position here, so
            // the order only matters if two instances report the same State.
            m_states = new ACA3700StateBase[] {new StartUp(this),
                                               new AdjustAutoGain(this),
                                               new ZeroBaseline(this),
                                               new WaitToStartSample(this),
                                               new StartSample(this),
                                               new WaitToStartReplicate(this),
                                               new StartReplicate(this),
                                               new AdvanceSampler(this), 
                                               new LoadSample(this), 
                                               new InjectSample(this),
                                               new EndOfReplicate(this),
                                               new EndOfSample(this),
                                               new WaitForDetect(this),
                                               new EndOfSequence(this), 
                                               new Standby(this),
                                               new Pause(this),
                                               new Resume(this), 
                                               new PrepareOverRangeSample(this)};

            // The delegates are built once, but each start creates a new Thread from them, because
            // a finished Thread cannot be restarted.
            m_smThreadSTart = new ThreadStart(StateMachineThread);
            m_pfsThreadSTart = new ThreadStart(PrepareForStartThread);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Start Sequence
        /// </summary>
        internal bool Start(ref string strErrMsg)
        {
            // Idle and Ready both start a fresh run thread. Paused and Pausing only flip back to
            // Running so the existing thread carries on. Terminating falls to default and returns
            // true with no effect.
            switch (Status)
            {
                case SMStatus.Idle:
                case SMStatus.Ready:
                    {
                        if (Status == SMStatus.Idle)
                        {
                            // From Idle, the controller's checks and preparation run first, and a
                            // failure there returns its message unchanged.
                            if(!ACA3700StateMachineController.Start(ref strErrMsg))
                            {
                                return false;
                            }
                        }

                        // The run thread clears this reference only as its last act, so a non-null
                        // value means an earlier run is still unwinding.
                        if (m_smThread != null)
                        {
                            strErrMsg = LocalizedStrings.GetLocalizedString("MSG_SYS_PERFORM_SEQ_RUN");
                            return false;
                        }                        

                        // Initialize SequenceHandler
                        SequenceHandler.Initialize();
                        // Status must be Running before the thread starts, or the first pass would
                        // see Idle and divert StartUp straight to Standby.
                        Status = SMStatus.Running;
                        m_smThread = new Thread(m_smThreadSTart);
                        m_smThread.Priority = ThreadPriority.Highest;
                        m_smThread.Start();
                    }
                    break;
                case SMStatus.Paused:
                case SMStatus.Pausing:
                    // The run thread is still alive in its sleep loop, and it resumes at the same
                    // m_currentState because paused passes skip all state work.
                    Status = SMStatus.Running;
                    break;
                case SMStatus.Running:
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_SYS_PERFORM_SEQ_RUN");
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// INstruct Autoinjector to stop the run.
        /// If second parameter is true, the function won't return untill state of AI switches to Standby (temenates/stops)
        /// </summary>
        internal bool Stop(bool waitForStandby)
        {
            // Clearing this static flag releases any wait in the Pause state, so a stop is not
            // held up by a pending resume.
            TALRARIO.Controller.StateMachine.Pause.isWait = false;
            switch (Status)
            {
                case SMStatus.Idle:
                case SMStatus.Terminating:
                    return true;
                // From Ready the run thread has not been started by this class, so it drops to
                // Idle at once with nothing to wait for.
                case SMStatus.Ready:
                    Status = SMStatus.Idle;
                    return true;
                default:
                    // The run thread notices Terminating, switches to Standby and then finishes on
                    // its own. Only the end of its loop sets Idle, which is what WaitForStatus
                    // waits for.
                    Status = SMStatus.Terminating;
                    if (waitForStandby)
                    {
                        //Wait untill AI transits successfully into Standby...
                        WaitForStatus(SMStatus.Idle);
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Pause
        /// </summary>
        internal bool Pause(bool waitForPause)
        {
            // Running is the only status that reaches the default branch, so only a running
            // sequence can move to Pausing.
            switch (Status)
            {
                case SMStatus.Paused:
                case SMStatus.Pausing:
                case SMStatus.Idle:
                case SMStatus.Ready:
                case SMStatus.Terminating:
                    return true;
                default:
                    break;
            }

            Status = SMStatus.Pausing;

            if (waitForPause)
            {
                // This blocks until the run thread reaches the top of its loop and turns Pausing
                // into Paused, which can take as long as the current state's Run.
                WaitForStatus(SMStatus.Paused);
            }

            return true;
        }

        /// <summary>
        /// Resume
        /// </summary>
        internal bool Resume(bool waitForResume)
        {
            // Resume only releases the Pause state's wait through this static flag, and it does
            // not change Status.
            TALRARIO.Controller.StateMachine.Pause.isWait = false;

            return true;
        }

        /// <summary>
        /// Exit the resume
        /// </summary>
        internal void StopWaitResume()
        {
            (GetState(State.Resume) as Resume).IsStopWait = true;
        }

        /// <summary>
        /// State machine thread fuction.
        /// </summary>
        private void StateMachineThread()
        {
            // Set State to StartUp
            m_currentState = State.StartUp;

            bool result = true;
            do
            {
                // While Paused the thread polls every 500 ms. The continue still tests the loop
                // condition, so a non-None state keeps it looping.
                if (Status == SMStatus.Paused)
                {
                    Thread.Sleep(500);
                    continue;
                }
                else if (Status == SMStatus.Pausing)
                {
                    // The pause is confirmed here, between states, so a state's Prepare, Run and
                    // Advance are never split by a pause.
                    Status = SMStatus.Paused;
                    continue;
                }
                OnCurrentStateChanged(m_currentState);
                // A stop request overrides whatever state was next, so every stopped run passes
                // through the Standby state before it exits.
                if ((Status == SMStatus.Idle || Status == SMStatus.Terminating) && m_currentState != State.Standby)
                {
                    m_currentState = State.Standby;
                }

                // A null result ends the loop below, and the thread then goes through the same
                // Idle cleanup as a normal finish.
                ACA3700StateBase state = this.GetState(m_currentState);
                if (m_currentState == State.Pause)
                {
                    // If the state is pause, let the user edit the sequence table
                    Model.Sequence.ActiveSequence.CanAddNewRow = true;
                }
                else
                {
                    Model.Sequence.ActiveSequence.CanAddNewRow = false;
                }

                if (state == null)
                {
                    break;
                }

                // A failure in Prepare skips Run, because the && stops short.
                result = state.Prepare();
                result = result && state.Run();

                if (result)
                {
                    // Get thenext state
                    m_currentState = state.Advance();
                }
                else
                {
                    // A failing state jumps to Standby. A failing Standby keeps Standby, so the
                    // loop repeats it until it succeeds.
                    if (m_currentState != State.Standby)
                    {
                        // Somehow previous state is not executed successfully
                        // Go to Standby State
                        m_currentState = State.Standby;
                    }
                }
            } while (m_currentState != State.None);

            // Cleanup is ordered: Idle first, then the thread reference is cleared so a later
            // Start may spawn a new thread, and then listeners are told State.None.
            Status = SMStatus.Idle;
            // This thread reference is no longer required. So setting it to null.
            // This will make sure that a new thread is spawned when Sequence is started.
            m_smThread = null;
            OnCurrentStateChanged(State.None);
            SequenceHandler.OnFinish();
        }

        /// <summary>
        /// Get the state Instance corresponding to State item
        /// </summary>
        private ACA3700StateBase GetState(State state)
        {
            // This is a linear scan that returns the first match, or null if no instance carries
            // that State.
            for (int i = 0; i < m_states.Length; i++)
            {
                if (m_states[i].State == state) return m_states[i];
            }
            return null;
        }

        /// <summary>
        /// Hold on current thread untill state machine is in specific state.
        /// </summary>
        private void WaitForStatus(SMStatus status)
        {
            // This polls once per second with no timeout, so the caller blocks until the status is
            // reached, however long that takes.
            while (Status != status)
            {
                Thread.Sleep(1000);
            }
        }

        private void OnCurrentStateChanged(State state)
        {
            if (OnStateChanged != null)
            {
                OnStateChanged(this, state);
            }
        }

        /// <summary>
        /// Perform steps which are required to start the sequence run.
        /// Caller of this function will not wait for this function to exit.
        /// </summary>
        public void PrepareForStart()
        {
            // Spawn a thread and return.
            m_pfsThread = new Thread(m_pfsThreadSTart);
            // The caller is not joined to this thread, and a second call overwrites the reference
            // while the earlier thread keeps running.
            m_pfsThread.Start();
        }

        private void PrepareForStartThread()
        {
            // Ready tells Start that this preparation has begun, so Start does not repeat the
            // controller checks.
            Status = SMStatus.Ready;

            DebugLog.Add("StateMachine::PrepareForStartThread - Start");

            // The extra second pads the zero-baseline time. For example, ZeroBaselineTime 10 gives
            // 11 s here.
            int baselineTimeSec = ACA3700IniConfig.ZeroBaselineTime + 1;
            int startTicks = Environment.TickCount;
            
            HardwareController.SendConfigToHardware();

            // A failure in the autosampler wait, the rinse or any pump command is only logged, and
            // the preparation carries on to the baseline step.
            try
            {
                // Wait for Syringes of AutoSampler to complete
                HardwareController.WaitForAutosamplerReady();

                Model.ACA3700AutoSampler.InstancePrimary.Rinse();

                // Set Pump config
                for (int i = 0; i < Model.ACA3700Pump.Instances.Length; i++)
                {
                    if(ACA3700StateMachineController.NeedToUseChassis(i))
                    {
                        // Each enabled chassis gets its speed value first, then the speed, forward
                        // and on macros in that order, so the pump starts at the configured speed.
                        Model.ACA3700Pump.Instances[i].SetIsmatecSetSpeed((ushort)OnlineActiveConfig.ConfigData.MethodChassises[i].AtStartPumpSpeed);
                        Model.ACA3700Pump.Instances[i].SetIsmatecMacro(Model.ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
                        Model.ACA3700Pump.Instances[i].SetIsmatecMacro(Model.ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpForward);
                        Model.ACA3700Pump.Instances[i].SetIsmatecMacro(Model.ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpOn);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Add("Exception occurred during Start:: " + ex.Message);
            }

            int pfsTimemS = Environment.TickCount - startTicks;
            // The hardware setup time counts toward the baseline wait. With 11 s and 4000 ms
            // already spent, remainingPfsTimemS is 7000. If setup took over 11000 ms the value is
            // negative and no sleep happens.
            int remainingPfsTimemS = (baselineTimeSec * 1000) - pfsTimemS;

            DebugLog.Add("StateMachine::PrepareForStartThread: BaselineTime: " + baselineTimeSec.ToString() + ", WaitTime: " + remainingPfsTimemS.ToString());

            if (remainingPfsTimemS > 0)
            {
                System.Threading.Thread.Sleep(remainingPfsTimemS);
            }

            DebugLog.Add("StateMachine::PrepareForStartThread: Start Dilution Run");

            // Over-range data left from an earlier run is cleared before the dilution run starts
            // and the baseline is zeroed.
            OverRangeSequenceHandler.Instance.Cleanup();

            DilutorController.Instance.StartRunSequence(true);

            // Zero (initialise) the baseline by taking average value over Zero baseline parameter time
            SignalDataAnalyzer.ZeroBaseline(baselineTimeSec);

            // Wait if syringe is still driving
            HardwareController.WaitForAutosamplerReady();

            DebugLog.Add("StateMachine::PrepareForStartThread - End");
        }
        #endregion
    }
}
