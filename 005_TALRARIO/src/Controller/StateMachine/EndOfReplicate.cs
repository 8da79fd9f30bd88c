/*
 * Marks the end of one replicate: preparing and running do nothing beyond the base class, and the
 * state machine always moves on to the end-of-sample state.
 */
namespace TALRARIO.Controller.StateMachine
{
    internal class EndOfReplicate : ACA3700StateBase
    {
        internal EndOfReplicate(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.EndOfRep;
            StateDisplayText = "EndOfRep";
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
            return State.EndOfSmpl;
        }
    }
}
