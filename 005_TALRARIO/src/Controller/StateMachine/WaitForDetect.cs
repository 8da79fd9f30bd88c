/*
 * Ends the sampling part of a run in one of two ways. When the first peak has been detected and
 * pause was clicked, Run waits for the last sync peak. It then puts pumps, heaters and the UV lamp
 * into their configured pause settings, and Advance goes to Pause. Otherwise the sampler is
 * reinitialized, and while no stop type is set the state waits for the sync peaks to finish, then
 * for the end-of-run pump time. Advance then goes to EndOfSeq.
 */
using SyviRix;

namespace TALRARIO.Controller.StateMachine
{
    using RSTReader;
    using System;
    using TALRARIO.Model;
    using TALRARIO.Model.Results;
    using TALRARIO.Model.Sequence;
    using System.Windows;
    using System.Windows.Documents;
    using System.Xml.Schema;
    using System.Threading;
    using FileDbHandler;

    internal class WaitForDetect : ACA3700StateBase
    {
        internal WaitForDetect(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.WaitForDetect;
            StateDisplayText = "WaitForSequenceEnd";
        }

        /// <summary>
        /// Static flag that, together with IsPauseClicked, selects the pause branch.
        /// </summary>
        public static bool IsFirstPeakDetected { get; set; }

        /// <summary>
        /// Set by Run and read by Advance, so both follow the same branch.
        /// </summary>
        private bool m_isPauseBranch;

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {

            base.Run();

            m_isPauseBranch = IsFirstPeakDetected && ACA3700StateMachineController.IsPauseClicked;
            if (m_isPauseBranch)
            {
                // Polls once per second for up to SyncPeakStop seconds, leaving early once the
                // last peak is detected or the state machine stops running. For example, a
                // SyncPeakStop of 30 waits at most about 30 s.
                for (int i = 0; i < ACA3700StateMachineController.SyncPeakStop; i++)
                {
                    if (!ACA3700StateMachineController.IsLastPeakDetected && ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Running)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }
                    else
                    {
                        break;
                    }
                }

                // Cleared so that the next pause waits for a new last-peak detection.
                ACA3700StateMachineController.IsLastPeakDetected = false;

                for (int i = 0; i < ACA3700Pump.Instances.Length; ++i)
                {
                    if (ACA3700StateMachineController.NeedToUseChassis(i))
                    {
                        // Pumps get the pause speed from the ini configuration, then the speed,
                        // forward and on macros in that order.
                        int pumpSpeed = ACA3700IniConfig.PausePumpSpeed;
                        if (pumpSpeed == 0)
                        {
                            //If speed is 0 then use Chassis AtStartPumpSpeed
                            pumpSpeed = OnlineActiveConfig.ConfigData.MethodChassises[i].AtStartPumpSpeed;
                        }

                        ACA3700Pump.Instances[i].SetIsmatecSetSpeed((ushort)pumpSpeed);
                        ACA3700Pump.Instances[i].SetIsmatecMacro(
                            ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
                        ACA3700Pump.Instances[i].SetIsmatecMacro(
                            ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpForward);
                        ACA3700Pump.Instances[i].SetIsmatecMacro(
                            ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpOn);
                    }
                }

                for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
                {
                    var methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[i];
                    if ((methodChannel.HeaterSettings.IsHeaterEnable))
                    {
                        // Enabled heaters and the UV lamp take the on/off states configured for
                        // pause rather than simply being switched off.
                        HardwareController.EnableDisableHeater(
                            i,
                            ACA3700IniConfig.PauseHeaterState);
                    }
                    if ((methodChannel.UVLampSettings.IsUVLampEnable))
                    {
                        HardwareController.SetUVLamp(
                            ACA3700IniConfig.PauseUvLampState);
                    }
                }

            }
            else
            {
                InitializeSampler();

                // The waits run only while SequenceStopType still has its default value. It is
                // read again before the second wait, so a stop set during the first wait skips the
                // pump-at-end wait.
                if (ACA3700StateMachineController.SequenceStopType == default(ACA3700StateMachineController.StopType))
                {
                    // The extra delay comes from the RUNDELAY/DELAY ini entry, with "5000" passed
                    // as the default, and a non-numeric value makes Convert.ToInt32 throw. For
                    // example, a SyncDuration_ms of 20000 plus 5000 gives a 25000 ms wait.
                    string syncPeakStop = LocalizedStrings.IniReadString("RUNDELAY", "DELAY", "5000");
                    int syncPeakTimeout = Convert.ToInt32(syncPeakStop);

                    int timeInTicks = ACA3700StateMachineController.SyncDuration_ms + syncPeakTimeout;

                    // The sync timing fields are zeroed after their value has been used and before
                    // waiting, so timing for the next run starts from zero.
                    ACA3700StateMachineController.LatestSyncPeakEndTime
                        = ACA3700StateMachineController.MaxSyncPeakSampleProcessingTime
                            = ACA3700StateMachineController.SyncDuration_ms = 0;

                    DebugLog.Add("System has started waiting for N... = " + (timeInTicks).ToString() + " S");

                    Wait(timeInTicks);

                    DebugLog.Add("System has exited waiting for N... = " + (timeInTicks).ToString() + " S");
                }

                if (ACA3700StateMachineController.SequenceStopType == default(ACA3700StateMachineController.StopType))
                {
                    // Run pump at End...

                    int timeInTicks = ACA3700StateMachineController.GetAtEndPumpTimeMS();

                    // The at-end pump time from the controller is in milliseconds and is waited
                    // out in full.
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
            // Uses the branch Run took, so a pause clicked during the end waits still ends the run.
            if (m_isPauseBranch)
            {
                return State.Pause;
            }

            return State.EndOfSeq;
        }
    }
}
