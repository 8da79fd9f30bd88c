/*
 * Drives the run state machine and single states against the demo instrument. Each test sets
 * static controller flags or ini values, runs one step, and restores the values in finally,
 * because the controller, ini config and sequence handler are shared by all tests. The cases are:
 * a start refused without a result file, the states reached when a stop cuts StartUp short, the
 * autosampler wait when the last load started at a negative tick, and the move to end of sequence
 * when pause is clicked.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SyviRix;
using TALRARIO;
using TALRARIO.Controller.Results;
using TALRARIO.Controller.StateMachine;
using Xunit;

namespace Talrario.Tests
{
    public class StateMachineTests
    {
        public StateMachineTests()
        {
            Assert.NotNull(TestInstrument.Root);
        }

        [Fact]
        public void RunIsRefusedWhileNoResultFileIsNamed()
        {
            // ResultFileName is shared and static, so this empty value stays in place until
            // another test sets a name.
            OnlineResultsHandler.Instance.ResultFileName = "";
            string errMsg = "";

            Assert.False(ACA3700StateMachineController.Start(ref errMsg));
            Assert.Equal(ACA3700StateMachine.SMStatus.Idle, ACA3700StateMachineController.Status);
            Assert.False(ACA3700StateMachineController.ThreadToStartRunRunning);
        }

        [Fact]
        public void StandbyRunsOnceWhenAStopMakesAStateFail()
        {
            App.StartInstrument();
            int zeroTime = ACA3700IniConfig.ZeroBaselineTime;
            var machine = new ACA3700StateMachine();
            var states = new List<State>();
            // State changes may arrive from the machine's own thread, so the list is locked both
            // when it is added to and when it is read.
            machine.OnStateChanged += (sender, state) => { lock (states) states.Add(state); };
            try
            {
                // The stop comes during StartUp's zero-baseline wait, so StartUp's Run fails.
                ACA3700IniConfig.ZeroBaselineTime = 30;
                machine.Status = ACA3700StateMachine.SMStatus.Ready;
                string errMsg = "";
                Assert.True(machine.Start(ref errMsg), errMsg);
                Thread.Sleep(500);
                machine.Stop(true);

                // After the failed StartUp, Standby appears exactly once and is followed by None,
                // so the failure leads to one standby and then no further state.
                lock (states) Assert.Equal(new[] { State.StartUp, State.Standby, State.None }, states.ToArray());
            }
            finally
            {
                ACA3700IniConfig.ZeroBaselineTime = zeroTime;
                App.StopInstrument();
            }
        }

        [Fact]
        public void AdvanceSamplerKeepsTheCyclePaceForALoadStartedAtANegativeTick()
        {
            App.StartInstrument();
            int advanceTime = ACA3700IniConfig.AdvanceTimeToMoveAutosampler;
            try
            {
                // A load started more than a cycle ago, at a negative tick as after 25 days of
                // uptime: no wait is left. The fixed advance time would wait, and a wait on the
                // idle machine fails.
                ACA3700IniConfig.AdvanceTimeToMoveAutosampler = 5;
                SequenceHandler.SequenceLookupStatus = SequenceLookupStatus.InvalidVialPositionInSequenceRow;
                int now = Environment.TickCount;
                // The tick is now - max(now, cycle) - 1000, which is always negative and more than
                // a cycle before now. For example, with now at -5000 and a 60 s cycle, max gives
                // 60000, so the tick is -66000, which is 61 s ago.
                ACA3700StateMachineController.LastLoadStartTick = now - Math.Max(now, OnlineActiveConfig.Instance.TotalCycleTime * 1000) - 1000;

                Assert.True(new AdvanceSampler(new ACA3700StateMachine()).Run());
            }
            finally
            {
                // Restoring the advance time, the tick and the lookup status keeps later tests
                // from seeing this test's values.
                ACA3700IniConfig.AdvanceTimeToMoveAutosampler = advanceTime;
                ACA3700StateMachineController.LastLoadStartTick = 0;
                SequenceHandler.SequenceLookupStatus = SequenceLookupStatus.None;
                App.StopInstrument();
            }
        }

        [Fact]
        public void WaitForDetectEndsTheSequenceWhenPauseIsClickedDuringTheEndWaits()
        {
            App.StartInstrument();
            try
            {
                ACA3700StateMachineController.IsFirstPeakDetected = false;
                ACA3700StateMachineController.IsPauseClicked = false;
                var state = new WaitForDetect(new ACA3700StateMachine());
                Assert.True(state.Run());

                // Advance reads the flags when it is called, so setting both after Run is enough
                // to send the state to EndOfSeq.
                ACA3700StateMachineController.IsFirstPeakDetected = true;
                ACA3700StateMachineController.IsPauseClicked = true;
                Assert.Equal(State.EndOfSeq, state.Advance());
            }
            finally
            {
                ACA3700StateMachineController.IsFirstPeakDetected = false;
                ACA3700StateMachineController.IsPauseClicked = false;
                App.StopInstrument();
            }
        }
    }
}
