/*
 * Closes out a sample with no work of its own, then picks the next state. That is over-range
 * sample preparation when the over-range handler reports it is needed, and otherwise waiting to
 * start the next sample.
 */
namespace TALRARIO.Controller.StateMachine
{
    internal class EndOfSample : ACA3700StateBase
    {
        internal EndOfSample(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.EndOfSmpl;
            StateDisplayText = "EndOfSmpl";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();

            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            if (OverRangeSequenceHandler.Instance.IsOverRangeProcessingNeeded())
                return State.PrepareOverRangeSample;

            return State.WaitToStartSmpl;
        }
    }
}
