/*
 * Contract for one link in the hub. Callers Open and Close it, push bytes with Write, which takes
 * the buffer by ref, and register DataReceivedEvent listeners plus status and exception callbacks.
 * It also reports received and sent byte counters and the last error, and exposes incoming and
 * outgoing loggers whose flags and path can be changed.
 */
using System;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public interface IConnection
    {
        void AddConnectionStatus(Action<ConnectionStatus> ev);
        void AddExceptionHandler(Action<Exception> ev);
        void AddListener(DataReceivedEvent ev);
        bool Ascii { get; set; }
        void Close();
        int CountListeners();
        void GetCounters(out int receivedBytes, out int sentBytes);
        string GetLastError();
        ConnectionStatus GetStatus();
        bool Logging { get; set; }
        bool NshStream { get; set; }
        void Open();
        void RemoveConnectionStatus(Action<ConnectionStatus> ev);
        void RemoveExceptionHandler(Action<Exception> ev);
        void RemoveListener(DataReceivedEvent ev);
        void SendBreak(int nDuration);
        string ToString();
        void UpdateConfig(IPortConfig sp);
        void UpdateLogFlags(LogFlags lf);
        void Write(ref byte[] data);
        
        ILogging GetIncomingLogger();
        ILogging GetOutgoingLogger();
        void SetLogPath(string sPath);
    }
}
