using static TALRARIO.Controller.StateMachine.ACA3700StateMachine;

namespace TALRARIO.Controller.StateMachine
{
    /// <summary>
    /// Defines enumerator for AutoGain
    /// </summary>
    public enum AutoGainStatus
    {
        /// <summary> none.</summary>
        None,

        /// <summary> started.</summary>
        Started,

        /// <summary> running.</summary>
        Running,

        /// <summary> success.</summary>
        Success,

        /// <summary> fail.</summary>
        Fail,

        /// <summary> finished.</summary>
        Finished
    }

    /// <summary>
    /// Auto gain adjustment process event handler.
    /// </summary>
    /// <param name="sender">caller.</param>
    /// <param name="status">status of auto gain adjustment.</param>
    /// <param name="message">status message.</param>
    public delegate void _OnAutoGainAdjustmentProcess(object sender, AutoGainStatus status, string message);
}
