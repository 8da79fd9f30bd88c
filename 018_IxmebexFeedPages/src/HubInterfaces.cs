using System;
using Ixmebex.A5Wrapper;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;

namespace Ixmebex.FeedPages
{
    /// <summary>
    /// What every hub port offers (CommandQueue): status, connection and the command queue.
    /// </summary>
    public interface ICommandQueue
    {
        ConnectionStatus GetStatus();
        void Connect();
        bool IsBusy();
    }

    /// <summary>
    /// The hub management link (ManagementPort): each request is queued and its reply goes to the
    /// handler given, when there is one.
    /// </summary>
    public interface IManagementPort : ICommandQueue
    {
        void CfgPortLogging(PortLoggingCfg pParams, InsHub_Command.ReplyHandler ev);
        void CfgPortFilter(PortFilterCfg pParams, InsHub_Command.ReplyHandler ev);
        void GetConfig(InsHub_Command.ReplyHandler ev);
        void GetSerialList(InsHub_Command.ReplyHandler ev);
        void GetFileList(InsHub_Command.ReplyHandler ev);
        void SaveConfig();
        void SaveConfigAs(string sFile);
        void SendConfig(string configuration);
        void LoadConfig(string sFile);
        void NewPort(NewPortCmdParams pParams, InsHub_Command.ReplyHandler ev);
        void ReplacePort(ReplacePortCmdParams pParams, InsHub_Command.ReplyHandler ev);
        void ConfigPort(CfgParamsBase pParams, InsHub_Command.ReplyHandler ev);
        void ConfigurePortAndPipes(string cfg, InsHub_Command.ReplyHandler ev);
        void DeletePort(ushort nId, InsHub_Command.ReplyHandler ev);
        void ConnectPort(ushort nId, InsHub_Command.ReplyHandler ev);
        void DisconnectPort(ushort nId, InsHub_Command.ReplyHandler ev);
        void EnablePipe(ushort nId, InsHub_Command.ReplyHandler ev);
        void DisablePipe(ushort nId, InsHub_Command.ReplyHandler ev);
        void NewPipe(NewPipeCmdParams pParams, InsHub_Command.ReplyHandler ev);
        void ConfigPipe(CfgParamsBase pParams, InsHub_Command.ReplyHandler ev);
        void DeletePipe(ushort nId, InsHub_Command.ReplyHandler ev);
    }

    /// <summary>
    /// The telegram stream from the unit (LodestarTelegramPort).
    /// </summary>
    public interface ILodestarTelegramPort
    {
        void Connect();
        void Disconnect();
        ConnectionStatus GetStatus();
        int ConnectionRetries { get; }
        bool HasBeenQuietFor(TimeSpan duration);
        void ResetConnection();
        void SendTelegram(Telegram telegram);
        void SetPort();
        void SubscribeToTelegrams(ParseByteStream.TelegramReceivedEvent ev);
        void UnsubscribeToTelegrams(ParseByteStream.TelegramReceivedEvent ev);
    }

    /// <summary>
    /// Read access to the hub's port and pipe lists as the UI last received them (HubConfigMain).
    /// </summary>
    public interface IHubAccess
    {
        IPortConfig FindPortFromName(string sName);
        PipeDrawer[] GetPipesFromPort(ushort nPort, bool bInto);
    }
}
