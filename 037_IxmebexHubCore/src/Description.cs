/*
 * Declares the contracts for telegram routing: an endpoint with a ushort Uid that accepts
 * telegrams, a pipe that sends telegrams, and a port that adds, removes, enables and disables
 * pipes by ushort id.
 */
using System.Collections.Concurrent;
using Core=Ixmebex.HubCore;
using Config = Ixmebex.HubConfig;
using Helper=Ixmebex.HubHelper;
using Comms=Ixmebex.HubComms;

namespace Ixmebex.HubCore
{
    public interface IPlughole
    {
        void Send(Ixmebex.HubHelper.Telegram telegram);
        ushort Uid { get; }
    }

    public interface IPipe
    {
        void Send(Helper.Telegram data);
    }

    public interface IPort
    {
        bool AddPipe(IPlughole pipe, Config.PipeConfig cfg, ushort nId);
        bool RemovePipe(ushort nId);
        bool DisablePipe(ushort nId);
        bool EnablePipe(ushort nId);
    }
}
