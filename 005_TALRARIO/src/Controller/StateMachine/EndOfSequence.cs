/*
 * Finishes a sequence run: after a one-second wait it saves the result data, clears the over-range
 * and dilutor handlers, and then always hands control to Standby.
 */
using SyviRix;
using TALRARIO.Model.Results;

namespace TALRARIO.Controller.StateMachine
{
    internal class EndOfSequence : ACA3700StateBase
    {
        internal EndOfSequence(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.EndOfSeq;
            StateDisplayText = "EndOfSeq";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();

            // The return value of this wait is not checked, so saving and cleanup happen either
            // way.
            Wait(1*1000);
            OnlineActiveResult.Instance.SaveRSTData();
            OverRangeSequenceHandler.Instance.Cleanup();
            DilutorController.Instance.Cleanup();
            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.Standby;
        }
    }
}
