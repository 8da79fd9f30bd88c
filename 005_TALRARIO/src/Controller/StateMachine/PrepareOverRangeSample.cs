using TALRARIO.Controller.Results;
using System;
using System.Windows;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// This state is responsible to PrepareOverRangeSample.
    /// </summary>
    internal class PrepareOverRangeSample : ACA3700StateBase
    {
        /// <summary>
        /// Duh! Ctor.
        /// </summary>
        /// <param name="stateMachine"></param>
        internal PrepareOverRangeSample(ACA3700StateMachine stateMachine) : base(stateMachine)
        {
            this.State = State.PrepareOverRangeSample;
            base.StateDisplayText = "PrepareOverRangeSample";
        }

        /// <summary>
        /// check if it's needed to wait for this state
        /// </summary>
        /// <returns></returns>
        internal override bool Prepare()
        {
            base.Prepare();
            return true;
        }

        /// <summary>
        /// Main Run() handler for this state which is calls every time in a loop.
        /// </summary>
        /// <returns></returns>
        internal override bool Run()
        {
            // This state does no work in Run. The over-range handling happens in Advance, so
            // returning true here is what lets the loop reach it.
            base.Run();
            return true;
        }

        /// <summary>
        /// Handle Over Range Sample Dilution
        /// </summary>
        /// <returns>next state</returns>
        internal override State Advance()
        {
            // The base call only writes the Advance log entry. Dilution for the over-range sample
            // is set up before the sample cycle restarts at WaitToStartSmpl.
            base.Advance();
            OverRangeSequenceHandler.Instance.HandleOverRangeSampleDilution();

            return State.WaitToStartSmpl;
        }
    }
}
