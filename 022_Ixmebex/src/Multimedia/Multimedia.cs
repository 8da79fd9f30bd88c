using System.Runtime.InteropServices;

namespace Multimedia
{
    public enum TimerMode
    {
        OneShot = 0,  // Event fires once.
        Periodic = 1,  // Event fires continuously.
    } // TimerMode

    #region Structures

    /// <summary>
    /// Sequential layout marshals the two ints as 8 bytes, in the declared order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TimerCaps
    {
        public int periodMin;
        public int periodMax;
    } // TimerCaps
    #endregion

} // Multimedia namspace
