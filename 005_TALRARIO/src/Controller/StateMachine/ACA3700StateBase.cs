using TALRARIO.Controller.Results;
using System;
using System.Threading;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// Base for every state in the machine. The machine thread calls Prepare, then Run, then
    /// Advance, and leaves for Standby if Prepare or Run returns false. Each method here logs a
    /// debug line and succeeds.
    /// </summary>
    public class ACA3700StateBase
    {
        State m_eState = State.Standby;
        string m_strStateDisplayText = "";

        #region Ctor(s)
        internal ACA3700StateBase(ACA3700StateMachine stateMachine)
        {
            m_stateMachine = stateMachine;
        }
        #endregion

        #region Properties
        private ACA3700StateMachine m_stateMachine;

        /// <summary>
        /// StateManager instance
        /// </summary>
        public ACA3700StateMachine SM { get { return m_stateMachine; } }
        /// <summary>
        /// state attribute required for state quering
        /// </summary>
        public State State { get { return m_eState; } set { m_eState = value; } }
        /// <summary>
        /// state description
        /// </summary>
        public string StateDisplayText { get { return m_strStateDisplayText; } set { m_strStateDisplayText = value; } }
        #endregion

        #region Methods
        internal virtual bool Prepare()
        {
            AddLogMsg("State :: " + m_strStateDisplayText + " (Prepare)");
            return true;
        }

        internal virtual bool Run()
        {
            AddLogMsg("State :: " + m_strStateDisplayText + " (Run)");
            return true;
        }

        internal virtual State Advance()
        {
            AddLogMsg("State :: " + m_strStateDisplayText + " (Advance)");
            // Standby ends the machine loop, so any state that does not override Advance stops the
            // run after one pass.
            return State.Standby;
        }

        private void AddLogMsg(string strMsg)
        {
            FileDbHandler.DebugLog.Add(strMsg);
        }

        #endregion

        #region Derived Methods
        /// <summary>
        /// Make the current state wait.
        /// </summary>
        /// <param name="waitTimeMS"></param>
        /// <returns></returns>
        protected bool Wait(int waitTimeMS)
        {
            // A zero or negative time, or a wait that has already been cancelled, returns at once
            // as success.
            if (waitTimeMS <= 0)
            {
                return true;
            }
            if (IsStopWait)
            {
                return true;
            }
            int waitStartTimeTicks = Environment.TickCount;
            // The ticks are compared as differences, so a wrap of Environment.TickCount does not
            // end the wait early. For example, a 2000 ms wait exits once the elapsed time reaches
            // 2000, even across the wrap.
            int waitEndTimeTicks = waitStartTimeTicks + waitTimeMS;
            int currentWaitTicks = waitStartTimeTicks;
            const int WAIT_INTERVAL = 50; // 50 ms
            while (currentWaitTicks - waitStartTimeTicks < waitTimeMS && !IsStopWait)
            {
                // For the last stretch under 50 ms the loop polls the tick count without sleeping.
                // This keeps it from overshooting by up to a full interval, but it spins the CPU
                // and skips the status check.
                if (waitEndTimeTicks - currentWaitTicks < WAIT_INTERVAL)
                {
                    currentWaitTicks = Environment.TickCount;
                    continue;
                }
                System.Threading.Thread.Sleep(WAIT_INTERVAL);
                // Returns false when a stop is requested during the wait, so the caller can
                // abandon its work. IsStopWait instead ends the wait with true.
                if (SM.Status == ACA3700StateMachine.SMStatus.Idle || SM.Status == ACA3700StateMachine.SMStatus.Terminating)
                {
                    return false;
                }
                currentWaitTicks = Environment.TickCount;
            }
            return true;
        }

        public bool IsStopWait { get; set; }

        /// <summary>
        /// Set FIA (or Chassis) valve
        /// </summary>
        /// <param name="bValeState">
        /// true - Loading
        /// false - Postion
        /// </param>
        /// <returns>
        /// true - Success
        /// false - Fail
        /// </returns>
        protected bool SetFIAValveState(bool bValeState)
        {
            var methodChannels = OnlineActiveConfig.ConfigData.MethodChannels;

            //We have no method to discover which chassis is the FIA. All chassises have Valves. 
            bool bSet = false;
            bool bAllSet = true;
            // Chassis indices 0 to 5 are assumed to exist in MethodChannels. The result is true
            // only if every enabled valve was set. If no valve is
            // enabled, the result is false.
            for (int i = 0; i < 6; i++) //to handle all chassis
            {
                var emFlowPathSettingAtChannel = methodChannels[i].ValveSettings;
                
                if (emFlowPathSettingAtChannel.IsValveEnabled)
                {
                    bSet = HardwareController.SetValveState(i, bValeState);
                    bAllSet &= bSet;
                }
            }

            return bSet && bAllSet;
        }

        /// <summary>
        /// Initialize Primary Sampler in State Machine
        /// </summary>
        protected void InitializeSampler()
        {
            // Any other needle position at the end of the sequence leaves the sampler where it is.
            switch (OnlineActiveConfig.ConfigData.SamplerSettings.PumpMode)
            {
                case RSTReader.NeedlePosAtTheEndOfSequence.GoToHome:
                    Model.ACA3700AutoSampler.InstancePrimary.GotoHome();
                    break; 

                case RSTReader.NeedlePosAtTheEndOfSequence.GoToRinse:
                    Model.ACA3700AutoSampler.InstancePrimary.Rinse();
                    break;                
            }
        }

        public bool NeedToUseChassis(int chassisIndex)
        {
            return ACA3700StateMachineController.NeedToUseChassis(chassisIndex);
        }

        #endregion
    }
}
