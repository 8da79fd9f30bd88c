/*
 * Holds the run in a paused state until other code clears the static isWait flag, then moves on to
 * Resume.
 */
namespace TALRARIO.Controller.StateMachine
{
    internal class Pause : ACA3700StateBase
    { 
        public Pause(ACA3700StateMachine stateMachine)
            : base(stateMachine)
        {
            State = State.Pause;
            StateDisplayText = "Pause";
        }

        internal override bool Prepare()
        {
            base.Prepare();

            return true;
        }

        internal override bool Run()
        {
            base.Run();

            var ConfigData = OnlineActiveConfig.ConfigData;
            // Clearing LastLoadStartTick makes the next AdvanceSampler wait use the fixed advance
            // time instead of the remaining cycle time.
            ACA3700StateMachineController.LastLoadStartTick = 0;
            // Polls every 100 ms. isWait is set back to true afterwards so that the next pause
            // blocks again.
            while (isWait == true)
            {
                System.Threading.Thread.Sleep(100);
            }
            isWait = true;

            return true;
        }

        internal override State Advance()
        {
            base.Advance();
            return State.Resume;
        }

        #region Functions

        /// <summary>
        /// Shared by every Pause instance: true blocks Run, and false releases it.
        /// </summary>
        public static bool isWait = true;
        #endregion

    }
}
