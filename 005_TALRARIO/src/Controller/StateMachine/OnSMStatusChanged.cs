using static TALRARIO.Controller.StateMachine.ACA3700StateMachine;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// OnStateChanged Event handler.
    /// </summary>
    /// <param name="sender">caller.</param>
    /// <param name="currentStatus">status of state machine.</param>
    public delegate void _OnSMStatusChanged(object sender, SMStatus currentStatus);
}
