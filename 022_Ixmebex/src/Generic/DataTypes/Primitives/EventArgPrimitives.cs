using System;

namespace Ixmebex.Generic.DataTypes.Primitives
{
    /// <summary>
    /// Enum to describe the firing of event handlers
    /// </summary>
    public enum FireEventPolicy
    {
        /// <summary>
        /// Fires the handler only when the event occurs
        /// </summary>
        OnEvent,
        /// <summary>
        /// Fires the handler when initially registered with an event, and when the
        /// event occurs.
        /// </summary>
        NowAndOnEvent,
    }
}

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Lock timeouts to be used in Locker and LockerResources classes
    /// </summary>
    public static class LockTimeOut
    {
        /// <summary>
        /// Use 33s as the default lock wait time.
        /// </summary>
        public const Int32 Default = 33000;
        /// <summary>
        /// Use -1 for an infinite lock wait time.
        /// </summary>
        public const Int32 Infinite = -1;
    }
}
