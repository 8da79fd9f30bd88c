/*
 * Alarm levels and condition numbers (Default 99, ChecksumError 100, NoChecksumError 101), plus a
 * contract to log text, report bytes and raise alarms on telegrams.
 */
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public enum EAlarmLevel { Error, Warning, Information };
    public enum EUniqueAlarmConditionNumber { Default = 99, ChecksumError, NoChecksumError };   

    public interface IErrorReport
    {
        void LogMsg(string sMsg);
        void Report(byte[] bMsg);
        void SendAlarm(Telegram tg);
    }
}
