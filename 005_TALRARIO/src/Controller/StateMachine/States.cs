using SyviRix;
using TALRARIO.Model;
using RSTReader;
using System;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    ///  This class performs the start up activities of the sequencer
    ///  PURPOSE: This class performs the startup activities of the sequencer
    ///  EVENTS: None             
    /// </summary>
    internal class StartUp : ACA3700StateBase
    {
        internal StartUp(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.StartUp;
            StateDisplayText = "StartUp";
        }

        /// <summary>
        /// This method prepares the start up state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// This method executes the start up state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            App.SeqStartTime = DateTime.Now.ToString();
            SignalDataAnalyzer.StartAnalysis();

            // ZeroBaselineTime is in seconds; one extra second is added so the wait covers the
            // whole zeroing window, e.g. 10 s configured gives zeroTime 11 and a wait of about
            // 11000 ms.
            int zeroTime = ACA3700IniConfig.ZeroBaselineTime + 1;
            int startTick = Environment.TickCount;
            // Measured immediately after startTick, so timeSpan is near zero and the wait is
            // effectively the full zeroTime; the same elapsed-time pattern as LoadSample is kept
            // here.
            int timeSpan = Environment.TickCount - startTick;
            int timeToWait = zeroTime * 1000 - timeSpan;
            // A false result from Wait aborts startup before the baseline is zeroed, and Run
            // reports failure.
            if (!Wait(timeToWait))
            {
                return false;
            }
            // Called only after the full wait so the analyser has collected zeroTime seconds of
            // signal to zero against.
            SignalDataAnalyzer.ZeroBaseline(zeroTime);

            //start Heater
            bool isAnyUvLampOffAtEnd = true;
            for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
            {
                var defaults = (ACA3700MethodData)OnlineActiveConfig.ConfigData.MethodChannels[i];

                // A heater is started only when it is enabled and also marked to be turned off
                // after the run; an enabled heater without that flag is not touched here.
                if (defaults.HeaterSettings.IsHeaterEnable &&
                    defaults.HeaterSettings.TurnOFFHeaterAfterRun)
                {
                    HardwareController.SetHeaterTemperature(i, defaults.HeaterSettings.HeaterSetPoint);
                    HardwareController.EnableDisableHeater(i, true);
                }

                // Once any enabled lamp is found with IsUVLampOffAtEnd set, the flag stays false
                // for the rest of the loop.
                if (isAnyUvLampOffAtEnd &&
                    defaults.UVLampSettings.IsUVLampEnable &&
                    defaults.UVLampSettings.IsUVLampOffAtEnd)
                {
                    isAnyUvLampOffAtEnd = false;
                }
            }

            // The result of this settling wait is ignored, so Run still returns true if the wait
            // is cut short.
            Wait(5000); // give some delay to hardwares to settle down

            return true;
        }

        /// <summary>
        /// Advance the state for starting up
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();

            //Check If AutoGain is to be calculated, if not then zero the baseline
            bool isAnyGainApplicatble = false;
            for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
            {
                var defaults = OnlineActiveConfig.ConfigData.MethodChannels[i];
                // The loop stops at the first channel needing auto gain; one such channel is
                // enough to route the whole run through AdjustAutoGain.
                if (IsAutoGainApplicatble(defaults))
                {
                    isAnyGainApplicatble = true;
                    break;
                }
            }
            // Without any auto-gain channel the machine goes straight to ZeroBaseline.
            if (isAnyGainApplicatble)
            {
                return State.AdjustAutoGain;
            }
            return State.ZeroBaseline;
        }

        private bool IsAutoGainApplicatble(RSTMethodChannel channelSettings)
        {
            var detectorSettings = channelSettings.DetectorSettings;
            // The cast assumes every method channel is an ACA3700MethodData; any other
            // RSTMethodChannel throws InvalidCastException here.
            var methodData = (ACA3700MethodData)channelSettings;
            // Auto gain applies only to enabled channels with a Normal detector where either the
            // sample or the reference gain is Automatic.
            if (methodData.Enabled &&
                methodData.DetectorType == DetectorTypes.Normal &&
                    (detectorSettings.SampleGain == DetectorGainSettings.GainAuto ||
                        detectorSettings.ReferenceGain == DetectorGainSettings.GainAuto))
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the WaitToStartSample state
    /// EVENTS: None             
    /// </summary>
    internal class WaitToStartSample : ACA3700StateBase
    {
        internal WaitToStartSample(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.WaitToStartSmpl;
            StateDisplayText = "WaitToStartSmpl";
        }

        /// <summary>
        /// This method prepares the WaitToStartSample state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();

            // When a pause is requested and the current sample has finished, the sample is
            // recorded as processed and the sequence is not advanced, so Advance sees the lookup
            // status left from before.
            if (SequenceHandler.IsPauseTriggered
                && SequenceHandler.IsCurrentSampleFinished())
            {
                SequenceHandler.UpdateLastSampleAsProcessed();
                return true;
            }

            // NoMoreRow makes Advance leave the sample loop for WaitForDetect instead of starting
            // another sample.
            if (SequenceHandler.IsAllSamplesProcessed())
            {
                SequenceHandler.SequenceLookupStatus = SequenceLookupStatus.NoMoreRow;
            }
            else
            {
                SequenceHandler.Advance();
            }
            return true;
        }

        /// <summary>
        /// This method executes the WaitToStartSample state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            return true;
        }

        /// <summary>
        /// Advance the state for WaitToStartSample state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            SequenceLookupStatus seqLkupStatus = SequenceHandler.SequenceLookupStatus;
            // Both None and NoMoreRow mean there is no sample to start; the pause timer starts
            // before waiting for detection.
            if (seqLkupStatus == SequenceLookupStatus.None || seqLkupStatus == SequenceLookupStatus.NoMoreRow)
            {
                SignalDataAnalyzer.StartPauseTime();
                return State.WaitForDetect;
            }

            return State.StartSmpl;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the StartSample state
    /// EVENTS: None             
    /// </summary>
    internal class StartSample : ACA3700StateBase
    {
        internal StartSample(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.StartSmpl;
            StateDisplayText = "StartSmpl";
        }

        /// <summary>
        /// This method prepares the StartSample state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// This method executes the StartSample state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            return true;
        }

        /// <summary>
        /// Advance the state for StartSample state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            return State.WaitToStartRep;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the WaitToStartReplicate state
    /// EVENTS: None             
    /// </summary>
    internal class WaitToStartReplicate : ACA3700StateBase
    {
        internal WaitToStartReplicate(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.WaitToStartRep;
            StateDisplayText = "WaitToStartRep";
        }

        /// <summary>
        /// This method prepares the WaitToStartReplicate state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// This method executes the WaitToStartReplicate state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            return true;
        }

        /// <summary>
        /// Advance the state for WaitToStartReplicate state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            return State.StartRep;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the StartReplicate state
    /// EVENTS: None             
    /// </summary>
    internal class StartReplicate : ACA3700StateBase
    {
        internal StartReplicate(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.StartRep;
            StateDisplayText = "StartRep";
        }

        /// <summary>
        /// This method prepares the StartReplicate state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// This method executes the StartReplicate state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            return true;
        }

        /// <summary>
        /// Advance the state for StartReplicate state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            return State.AdvanceSampler;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the LoadSample state
    /// EVENTS: None             
    /// </summary>
    internal class LoadSample : ACA3700StateBase
    {
        internal LoadSample(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.LoadSmpl;
            StateDisplayText = "LoadSmpl";
        }

        /// <summary>
        /// This method prepares the LoadSample state to execute
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            // This tick is the reference point for both the load wait below and the injection wait
            // in InjectSample, so it is taken before the valve opens.
            ACA3700StateMachineController.LastLoadStartTick = Environment.TickCount;
            if (FileDbHandler.DebugLog.EnableLogging)
            {
                FileDbHandler.DebugLog.Add("LoadSample Start Tick = " + ACA3700StateMachineController.LastLoadStartTick.ToString());
            }
            // The FIA valve stays open through Run and is closed in InjectSample.Prepare.
            SetFIAValveState(true);
            return true;
        }

        /// <summary>
        /// This method executes the LoadSample state
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();

            SequenceLookupStatus seqLkupStatus = SequenceHandler.SequenceLookupStatus;
            // With no current sample row the load wait is skipped entirely.
            if (seqLkupStatus == SequenceLookupStatus.None || seqLkupStatus == SequenceLookupStatus.NoMoreRow)
            {
                return true;
            }

            int loadTime = OnlineActiveConfig.Instance.LoadTime;
            int startTick = ACA3700StateMachineController.LastLoadStartTick;
            // Time already spent since Prepare is subtracted, so the total load period from the
            // start tick equals LoadTime; e.g. LoadTime 30 s with 400 ms elapsed gives a 29600 ms
            // wait.
            int timeSpan = Environment.TickCount - startTick;
            int timeToWait = (loadTime * 1000) - timeSpan;

            if (FileDbHandler.DebugLog.EnableLogging)
            {
                FileDbHandler.DebugLog.Add("LoadSample Wait Time (MS) = " + timeToWait.ToString());
            }
            // load time is in sec 
            if (!Wait(timeToWait))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Advance the state for LoadSample state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            return State.InjectSmpl;
        }
    }

    /// <summary>
    /// PURPOSE: This class Prepares and executes the InjectSample state
    /// EVENTS: sample injection             
    /// </summary>
    internal class InjectSample : ACA3700StateBase
    {
        internal InjectSample(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            State = State.InjectSmpl;
            StateDisplayText = "Inject Smpl";
        }

        /// <summary>
        /// Prepares the state to inject
        /// </summary>
        /// <returns>true if successfully prepared</returns>
        internal override bool Prepare()
        {
            base.Prepare();
            // The valve is closed first, then the autosampler must be ready before rinsing.
            SetFIAValveState(false);

            HardwareController.WaitForAutosamplerReady();
            ACA3700AutoSampler.InstancePrimary.Rinse();
            
            return true;
        }

        /// <summary>
        /// This method performs injection
        /// </summary>
        /// <returns>true if successfully executed</returns>
        internal override bool Run()
        {
            base.Run();
            //////Inject
            int injectWaitMs = OnlineActiveConfig.Instance.InjectTime;
            int now = Environment.TickCount;
            // The wait is measured from the load start tick so the whole load-plus-inject cycle
            // lasts TotalCycleTime; e.g. TotalCycleTime 60 s, load started 35000 ms ago gives
            // 25000 ms. If the cycle has already overrun, this is negative.
            injectWaitMs = ((ACA3700StateMachineController.LastLoadStartTick + (OnlineActiveConfig.Instance.TotalCycleTime * 1000)) - now);

            // The advance time is in seconds; e.g. 5 s shortens a 25000 ms wait to 20000 ms,
            // freeing time to move the autosampler for the next replicate.
            if(SequenceHandler.IsAnyReplicatePending())
            {
                // when replicates are running, there is a need to reduce the injection
                // time to reduce the cycle count should be equal or less than the total cycle time
                // so by reducing the Advacne autosampling time the statepoint tick may be reduced
                injectWaitMs -= (ACA3700IniConfig.AdvanceTimeToMoveAutosampler * 1000);
            }

            if (FileDbHandler.DebugLog.EnableLogging)
            {
                FileDbHandler.DebugLog.Add("Inject Wait Time " + injectWaitMs.ToString());
            }

            if(!Wait(injectWaitMs))
            {
                // Logged even when debug logging is disabled, since this failure ends the
                // injection state.
                FileDbHandler.DebugLog.Add("Inject sample Wait fail "+injectWaitMs.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Advance the state for InjectSample state
        /// </summary>
        /// <returns>the next state</returns>
        internal override State Advance()
        {
            base.Advance();
            return State.EndOfRep;
        }
    }
}
