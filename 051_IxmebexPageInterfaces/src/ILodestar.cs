using System;
using Ixmebex.HubHelper;

namespace Ixmebex.LsCommsPage
{
    /// <summary>
    /// The command link to the unit (the SPRINT port), as the pages and forms use it.
    /// LodestarPort implements it.
    /// </summary>
    public interface ILodestar
    {
        bool SlamModeDetected { get; set; }
        bool IsCommandMode { get; }

        void SendCmd(string sCmd, bool immediate = false);
        void SendEscapeAndCommand(string command);
        void SendTelegram(Telegram telegram);
        void SetCommandMode(bool bSendNow);
        void SetEscape(bool bSendNow);
        bool IsSocketPort();

        void Connect();
        void ResetConnection();
        void Disconnect();
        ConnectionStatus GetStatus();

        void SubscribeToCommandResponse(Action<string> e);
        void UnsubscribeFromCommandResponse(Action<string> e);
        void SubscribeToQueueState(Action<int> ev);
        void UnsubscribeToQueueState(Action<int> ev);
        void SubscribeToCurrentCommandInQueue(Action<string> ev);
        void UnsubscribeToCurrentCommandInQueue(Action<string> ev);
    }

    /// <summary>
    /// A configuration page shown inside a host form, which drives its Apply/Reset/Cancel buttons.
    /// </summary>
    public interface IWrappedPage
    {
        void Apply();
        void Reset();
        void CancelChanges();
        bool IsApplyValid();
        bool IsResetValid();
        bool ShowSidePage();
    }
}
