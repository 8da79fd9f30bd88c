namespace TALRARIO.Controller.Results
{
    /// <summary>
    /// Defines the result handler mode.
    /// </summary>
    public enum HandlerMode
    {
        /// <summary> online.</summary>
        Online,

        /// <summary> offline.</summary>
        Offline
    }
}
