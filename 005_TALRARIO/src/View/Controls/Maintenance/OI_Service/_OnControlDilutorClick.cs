namespace TALRARIO.View.Controls.Maintenance.OI_Service
{
    /// <summary>
    /// Defines event that matches the control dilutor control
    /// </summary>
    public enum ControlDilutorEvent
    {
        /// <summary>
        /// Dilution init event from the View
        /// </summary>
        AD_INIT = 0,
        /// <summary>
        /// Dilution prime event from the View
        /// </summary>
        AD_PRIME = 1,
        /// <summary> Move port_A pos</summary>
        AD_VALVE_POS_A = 2,
        /// <summary> Move port_B pos</summary>
        AD_VALVE_POS_B = 3
    }

    /// <summary>
    /// Defines the dilution shortcut button clickhandler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="dilEvent"></param>
    public delegate void _OnControlDilutorClick(
        object sender,
        ControlDilutorEvent dilEvent);
}
