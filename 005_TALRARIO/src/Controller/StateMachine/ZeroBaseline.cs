/*
 * Zeroes the detector baseline before sampling. After a 5 s settle it starts signal analysis and
 * lets it run for the configured zero time plus one second. It then tells the analyzer to zero
 * over that many seconds, settles another 5 s and moves to WaitToStartSmpl.
 */
using SyviRix;
using TALRARIO.Model.Results;
using TALRARIO.Model.Sequence;
using System;

namespace TALRARIO.Controller.StateMachine
{
    internal class ZeroBaseline : ACA3700StateBase
    {
        internal ZeroBaseline(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.ZeroBaseline;
            StateDisplayText = "ZeroBaseline";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();

            Wait(5000);
            SignalDataAnalyzer.StartAnalysis();
            // elapsed is measured right after start, so the wait is close to the full time: a
            // ZeroBaselineTime of 10 gives 11 s, about 11000 ms. A failed wait ends the step with
            // false.
            int zeroTimeInSeconds = ACA3700IniConfig.ZeroBaselineTime + 1;
            int start = Environment.TickCount;
            int elapsed = Environment.TickCount - start;
            int milliSeconds = zeroTimeInSeconds * 1000 - elapsed;
            if (milliSeconds > 0)
                if (!Wait(milliSeconds))
                    return false;

            SignalDataAnalyzer.ZeroBaseline(zeroTimeInSeconds);

            Wait(5000);
            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.WaitToStartSmpl;
        }
    }
}
