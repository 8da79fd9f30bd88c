using SyviRix;

namespace TALRARIO.Controller.StateMachine
{
    using RSTReader;
    using System;
    using TALRARIO.Model;
    using TALRARIO.Model.Results;
    using TALRARIO.Model.Sequence;
    using TALRARIO.Controller.PeakClaibration;
    using System.Windows;
    using System.Windows.Documents;
    using System.Xml.Schema;
    using System.Threading;
    using TALRARIO.Controller.Results.ReportClasses;
    using FileDbHandler;

    /// <summary>
    /// After the last sample, either waits for the final peak and sets the pause hardware, or runs
    /// the end-of-run waits before EndOfSeq.
    /// </summary>
    internal class WaitForDetect : ELRITOStateBase
    {
        internal WaitForDetect(ELRITOStateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.WaitForDetect;
            StateDisplayText = "WaitForSequenceEnd";
        }

        /// <summary>
        /// Static, so it keeps its value across runs until some other code resets it.
        /// </summary>
        public static bool IsFirstPeakDetected { get; set; }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {

            base.Run();

            // The pause branch is taken only once a first peak has been seen; a pause before that
            // runs the normal end path.
            if (IsFirstPeakDetected && ELRITOStateMachineController.IsPauseClicked)
            {
                // Waits up to SyncPeakStop seconds in 1 s steps, and leaves early once the last
                // peak is seen or the machine stops running.
                for (int i = 0; i < ELRITOStateMachineController.SyncPeakStop; i++)
                {
                    if (!ELRITOStateMachineController.IsLastPeakDetected && ELRITOStateMachineController.Status == ELRITOStateMachine.SMStatus.Running)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        break;
                    }
                }

                // Reset so the next pause waits for a new last peak.
                ELRITOStateMachineController.IsLastPeakDetected = false;

                for (int i = 0; i < ELRITOPump.Instances.Length; ++i)
                {
                    if (ELRITOStateMachineController.NeedToUseChassis(i))
                    {
                        int pumpSpeed = (int)(ELRITOIniConfig.PausePumpSpeed);
                        // A pause speed of zero means the method's start speed is used instead.
                        if (pumpSpeed == 0)
                        {
                            //If speed is 0 then use Chassis AtStartPumpSpeed
                            pumpSpeed = ((RSTMethodChannelPumpSettings)(OnlineActiveConfig.ConfigData.MethodChassises[i])).AtStartPumpSpeed;
                        }

                        ELRITOPump.Instances[i].SetIsmatecSetSpeed((ushort)pumpSpeed);
                        ELRITOPump.Instances[i].SetIsmatecMacro(
                            ELRITOAutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
                        ELRITOPump.Instances[i].SetIsmatecMacro(
                            ELRITOAutoSamplerAndPump.RegisterIsmatecMacro.PumpForward);
                        ELRITOPump.Instances[i].SetIsmatecMacro(
                            ELRITOAutoSamplerAndPump.RegisterIsmatecMacro.PumpOn);
                    }
                }

                for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
                {
                    var methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[i];
                    if ((((RSTReader.ELRITOMethodData)(methodChannel)).HeaterSettings.IsHeaterEnable))
                    {
                        // The heater and lamp are set to the configured pause states, and only on
                        // channels where they are enabled.
                        HardwareController.EnableDisableHeater(
                            i,
                            ELRITOIniConfig.PauseHeaterState);
                    }
                    if ((((RSTReader.ELRITOMethodData)(methodChannel)).UVLampSettings.IsUVLampEnable))
                    {
                        HardwareController.SetUVLamp(
                            ELRITOIniConfig.PauseUvLampState);
                    }
                }

            }
            else
            {
                InitializeSampler();

                // The default stop type means the run was not stopped; only then do the timed
                // waits run.
                if (ELRITOStateMachineController.SequenceStopType == default(ELRITOStateMachineController.StopType))
                {
                    // The delay comes from the ini file with 5000 as the default; Convert.ToInt32
                    // throws if the entry is not a number.
                    string syncPeakStop = LocalizedStrings.IniReadString("RUNDELAY", "DELAY", "5000");
                    int syncPeakTimeout = Convert.ToInt32(syncPeakStop);

                    // For example, a 3,000 ms sync duration and the 5,000 ms default give 8,000
                    // ms. The value is in milliseconds even though the log says S.
                    int timeInTicks = ELRITOStateMachineController.SyncDuration_ms + syncPeakTimeout;

                    // The sync timing values are cleared before the wait, so the next run starts
                    // fresh and MaxSyncPeakSampleProcessingTime again takes the first SYNC tick.
                    ELRITOStateMachineController.LatestSyncPeakEndTime
                        = ELRITOStateMachineController.MaxSyncPeakSampleProcessingTime
                            = ELRITOStateMachineController.SyncDuration_ms = 0;

                    DebugLog.Add("System has started waiting for N... = " + (timeInTicks).ToString() + " S");

                    Wait(timeInTicks);

                    DebugLog.Add("System has exited waiting for N... = " + (timeInTicks).ToString() + " S");
                }

                // Checked again because a stop during the first wait changes the stop type and
                // skips the pump-at-end wait.
                if (ELRITOStateMachineController.SequenceStopType == default(ELRITOStateMachineController.StopType))
                {
                    // Run pump at End...

                    int timeInTicks = ELRITOStateMachineController.GetAtEndPumpTimeMS();

                    DebugLog.Add("System has started waiting for RunPumpAtEnd... = " + (timeInTicks).ToString() + " MS");

                    Wait(timeInTicks);

                    DebugLog.Add("System has stoped waiting for RunPumpAtEnd... = " + (timeInTicks).ToString() + " MS");
                }
            }

            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            // Uses the same test as Run so the next state matches the branch that was taken.
            if (IsFirstPeakDetected && ELRITOStateMachineController.IsPauseClicked)
            {
                return State.Pause;
            }

            return State.EndOfSeq;
        }
    }
}
