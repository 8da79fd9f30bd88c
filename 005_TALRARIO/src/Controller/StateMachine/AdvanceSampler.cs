/*
 * Moves the primary autosampler to the next sample position during a run, then holds until the
 * next load should start. Run reads the lookup result that SequenceHandler.Advance stored. A found
 * vial gets its tray XY position plus a per-vial correction, and the handler's needle depth. A
 * vial that cannot be located or is invalid gets a rinse instead. No row at all ends the step at
 * once. The hold is either a fixed advance time or what is left of the cycle since the last load,
 * and Advance always leads to LoadSmpl.
 */
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using System;
using System.Diagnostics;

namespace TALRARIO.Controller.StateMachine
{
    internal class AdvanceSampler : ACA3700StateBase
    {
        internal AdvanceSampler( ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.AdvanceSampler;
            StateDisplayText = LocalizedStrings.GetLocalizedString("MSG_ADVANCE_SAMPLER");
        }

        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        internal override bool Run()
        {
            base.Run();
            // The status and CurrentVialInfo come from SequenceHandler.Advance, which must run
            // before this state. None and NoMoreRow return true before any move or wait.
            switch (SequenceHandler.SequenceLookupStatus)
            {
                case SequenceLookupStatus.None:
                case SequenceLookupStatus.NoMoreRow:
                    return true;
                case SequenceLookupStatus.VialPositionNoFoundInVialMap:
                case SequenceLookupStatus.InvalidVialPositionInSequenceRow:
                    // A position that cannot be resolved still lets the run go on: the needle is
                    // rinsed and the normal wait below still applies.
                    ACA3700AutoSampler.InstancePrimary.Rinse();
                    break;
                case SequenceLookupStatus.VialFound:
                    {
                        // VialFound with no stored position counts as a failed step, so Run
                        // returns false without moving or waiting.
                        if (SequenceHandler.CurrentVialInfo == null)
                        {
                            return false;
                        }
                        int xPosition = SequenceHandler.CurrentVialInfo.XPos;
                        int yPosition = SequenceHandler.CurrentVialInfo.YPos;

                        int xCorrection = 0;
                        int yCorrection = 0;

                        // For SYNC rows the controller keeps the smallest tick count seen in
                        // MaxSyncPeakSampleProcessingTime, with zero meaning nothing has been
                        // recorded yet.
                        if (ActiveSequence.CurrentSequenceRow.SampleType.ToString() == "SYNC")
                        {
                            Trace.WriteLine("\nAdvanceSampler The current vialPosition: " +
                                ActiveSequence.CurrentSequenceRow.VialPosition.ToString() + " The sampleType is: " +
                                ActiveSequence.CurrentSequenceRow.SampleType.ToString() + " Current TickCount: " +
                                Environment.TickCount.ToString());

                            if (ACA3700StateMachineController.MaxSyncPeakSampleProcessingTime == 0)
                            {
                                ACA3700StateMachineController.MaxSyncPeakSampleProcessingTime = Environment.TickCount;
                            }
                            else
                            {
                                if (ACA3700StateMachineController.MaxSyncPeakSampleProcessingTime > Environment.TickCount)
                                {
                                    ACA3700StateMachineController.MaxSyncPeakSampleProcessingTime = Environment.TickCount;
                                }
                            }
                        }

                        // Per-vial offsets are added to the tray position; for example, XPos 1200
                        // with an xCorrection of -15 moves the needle to 1185.
                        OnlineActiveConfig.Instance.GetVialXYCorrectionValues(
                                        ActiveSequence.CurrentSequenceRow.VialPosition,
                                        ref xCorrection,
                                        ref yCorrection);

                        xPosition = xPosition + xCorrection;
                        yPosition = yPosition + yCorrection;

                        // Wait till ACA3700AutoSampler is ready
                        HardwareController.WaitForAutosamplerReady();

                        ACA3700AutoSampler.InstancePrimary.GotoPosition(xPosition, yPosition, SequenceHandler.SampleNeedleDepth);

                        break;
                    }
            }

            // With no recorded load start (Pause sets LastLoadStartTick to zero), the wait is
            // AdvanceTimeToMoveAutosampler seconds. Otherwise it is the rest of the cycle; for
            // example, a TotalCycleTime of 60 s with 45000 ms elapsed since the last load gives
            // 60000 - 45000 = 15000 ms.
            int nextAutoSamplerMoveTime = 1000 * ACA3700IniConfig.AdvanceTimeToMoveAutosampler;

            int numberOfMillisecondsElapsed = 0;

            if (ACA3700StateMachineController.LastLoadStartTick != 0)
            {
                numberOfMillisecondsElapsed = Environment.TickCount - ACA3700StateMachineController.LastLoadStartTick;

                nextAutoSamplerMoveTime = OnlineActiveConfig.Instance.TotalCycleTime * 1000 - numberOfMillisecondsElapsed;
            }

            // A false result from Wait makes the whole step fail.
            if (!Wait(nextAutoSamplerMoveTime))
            {
                return false;
            }

            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.LoadSmpl;
        }

        #region Functions
        #endregion
    }
}
