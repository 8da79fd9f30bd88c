using System.Net;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.LsCommsPage;
using Shared.Tests;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The program's links that only the client tests use, on top of the shared hub fixture.
    /// </summary>
    public static class ClientLinks
    {
        /// <summary>
        /// The program's SPRINT command link (LodestarPort.GetPort), which the fixture connects
        /// to the hub's _SprintCommands.
        /// </summary>
        public static ILodestar Lodestar(this HubFixture hub)
        {
            ILodestar port = LodestarPort.GetPort();
            Assert.True(HubFixture.Wait(() => port.GetStatus() == ConnectionStatus.Connected, 10000));
            return port;
        }

        /// <summary>
        /// The program's telegram link (LodestarTelegramPort), connected to a hub server
        /// "_SprintTelegrams" that a pipe feeds with the unit's 0C05 telegrams.
        /// </summary>
        public static ILodestarTelegramPort TelegramPort(this HubFixture hub)
        {
            lock (hub)
            {
                if (LodestarTelegramPort.GetPort() == null)
                {
                    HubConfigMain cfg = HubConfigMain.GetConfig();
                    hub.Manager.NewPort(new NewPortCmdParams { m_sName = "_SprintTelegrams", m_sFormat = "A5", m_sType = "Server" }, null);
                    Assert.True(HubFixture.Wait(() => cfg.FindPortFromName("_SprintTelegrams") != null, 10000));
                    ushort uid = cfg.FindPortFromName("_SprintTelegrams").Uid;
                    hub.Manager.ConfigPort(new SocketCfg(uid, hub.BasePort + 5), null);
                    hub.Manager.ConnectPort(uid, null);
                    hub.Manager.NewPipe(new NewPipeCmdParams { m_sName = "TelegramPipe", m_nInPort = hub.SprintUid, m_nOutPort = uid, m_tag = "0C05" }, null);
                    Assert.True(HubFixture.Wait(() => cfg.FindPipeFromName("TelegramPipe") != null, 10000));
                    hub.Manager.EnablePipe(cfg.FindPipeFromName("TelegramPipe").Uid, null);

                    ILodestarTelegramPort port = LodestarTelegramPort.NewPort(new LodestarTelegramPortCfg(IPAddress.Loopback, (uint)hub.BasePort + 5));
                    port.SetPort();
                    port.Connect();
                }
            }
            return LodestarTelegramPort.GetPort();
        }
    }
}
