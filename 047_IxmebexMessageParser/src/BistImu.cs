/*
 * Flag set for IMU built-in self-test results, one bit per failure or status condition, combined
 * with bitwise OR into a single 64-bit value.
 */
using System;

namespace Ixmebex.MessageParser
{
    [Flags]
    public enum BistImu : ulong
    {
        ImuNoGo = 1ul,
        IsaNotOk = 2ul,
        FwNotStarted = 4ul,
        GyroPwrNotOk = 8ul,
        XGyroProblem = 16ul,
        YGyroProblem = 32ul,
        ZGyroProblem = 64ul,
        ExtPwrNotOk = 128ul,
        BatteryNotOk = 256ul,
        RtcNotOk = 512ul,
        XAccelSensorTempNotOk = 1024ul,
        YAccelSensorTempNotOk = 2048ul,
        ZAccelSensorTempNotOk = 4096ul,
        XAccelCaseTempNotOk = 8192ul,
        YAccelCaseTempNotOk = 16384ul,
        ZAccelCaseTempNotOk = 32768ul,
        AccelRangeNotOk = 65536ul,
        AhrsResultNotOk = 131072ul,
        IsaTestModeEnabled = 262144ul,
        /// <summary>
        /// Values jump from bit 18 to bit 32, so the last four flags sit in the upper half and are
        /// lost if the value is cast to a 32-bit type.
        /// </summary>
        ShutdownReq = 4294967296ul,
        CurrentFlashNotUsed = 8589934592ul,
        PicNotAuth = 17179869184ul,
        OutputRestricted = 34359738368ul,
    }
}
