using System;

namespace TALRARIO.Controller.SelfTest
{
    /// <summary>
    /// Enum defining self-test enumerator
    /// </summary>
    public enum SelfTestStatus
    {
        /// <summary>Idle Status</summary>
        Idle,

        /// <summary>Paused Status</summary>
        Paused,

        /// <summary>Running Status</summary>
        Running,

        /// <summary>Stopping Status</summary>
        Stopping
    }
}
