using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using Ixmebex.A5Wrapper;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.LicenseInfo;
using NetServer = Ixmebex.HubConfig.NetServer;
using Ixmebex.LodestarCommsPassThrough;
using Ixmebex.LsCommsPage;
using Ixmebex.PcPortHelper;
using Shared.Tests;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client side of the hub against the real hub and the INS unit stand-in on loopback.
    /// </summary>
    [Collection("Hub")]
    public class ClientPortTests
    {
        private readonly HubFixture m_hub;
        /// <summary>
        /// The same singleton the manager fills from hub replies, so the tests read the program's
        /// view of the hub from it.
        /// </summary>
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();

        public ClientPortTests(HubFixture hub)
        {
            m_hub = hub;
        }

        [Fact]
        public void GetConfig_FillsPortAndPipeLists()
        {
            XmlElement reply = null;
            // The callback gets the reply's root element on another thread, hence the wait on
            // reply below.
            m_hub.Manager.GetConfig((cmd, o) => reply = o as XmlElement);

            Assert.True(HubFixture.Wait(() => reply != null, 10000));
            Assert.Equal("InsHub", reply.Name);
            Assert.NotNull(m_config.FindPortFromName("_Manager"));
            Assert.NotNull(m_config.FindPortFromName("_SprintCommands"));
            // The _SprintCmds pipe must send its output to the port the fixture knows as
            // SprintUid.
            Assert.Contains(m_config.m_pipeList, p => p.Name == "_SprintCmds" && p.OutPort == m_hub.SprintUid);
        }

        [Fact]
        public void NewPort_ConfigPort_ConnectPort_NewPipe_EnablePipe()
        {
            // FreePort gives a socket number nothing else holds, so the new server port can listen
            // on it.
            int socket = HubFixture.FreePort();
            m_hub.Manager.NewPort(new NewPortCmdParams { m_sName = "TestServer", m_sFormat = "A5", m_sType = "Server" }, null);
            Assert.True(HubFixture.Wait(() => m_config.FindPortFromName("TestServer") != null, 10000));
            // The uid only exists once the hub has answered NewPort, which is why each step waits
            // for the config to show the previous one.
            ushort uid = m_config.FindPortFromName("TestServer").Uid;

            m_hub.Manager.ConfigPort(new SocketCfg(uid, socket), null);
            m_hub.Manager.ConnectPort(uid, null);
            // Connecting a server port makes the hub listen, which CanConnect detects from
            // outside.
            Assert.True(HubFixture.Wait(() => HubFixture.CanConnect(socket), 10000));

            // The pipe copies 0C05 telegrams from the SPRINT port to the new server; it only
            // counts as set up once it shows Enabled.
            m_hub.Manager.NewPipe(new NewPipeCmdParams { m_sName = "TestPipe", m_nInPort = m_hub.SprintUid, m_nOutPort = uid, m_tag = "0C05" }, null);
            Assert.True(HubFixture.Wait(() => m_config.FindPipeFromName("TestPipe") != null, 10000));
            m_hub.Manager.EnablePipe(m_config.FindPipeFromName("TestPipe").Uid, null);
            Assert.True(HubFixture.Wait(() => m_config.FindPipeFromName("TestPipe").Enabled, 10000));
            Assert.Equal(uid, m_config.FindPipeFromName("TestPipe").OutPort);
        }

        // A reply that is not XML, such as an error text, is not decoded: NWPP and the XML
        // command give false, so no reply is fired with a missing or stale document.
        [Fact]
        public void NewPipeAndXmlCommand_NonXmlReply_NotDecoded()
        {
            Assert.False(new NewPipe_Command(null, null).DecodeReply("Failed - NWPP"));
            Assert.False(new Xml_Command(null, "<InsHub />").DecodeReply("Failed - AllInOne"));
        }

        [Fact]
        public void SaveConfigAs_FileList_SerialList_LoggingSettings()
        {
            XmlElement files = null, serial = null, logging = null;
            // The four commands are queued without waiting for each other. Only the last reply is
            // awaited, so the checks on the file and serial lists rely on the queue having
            // answered those first.
            m_hub.Manager.SaveConfigAs("ClientSaved");
            m_hub.Manager.GetFileList((c, o) => files = o as XmlElement);
            m_hub.Manager.GetSerialList((c, o) => serial = o as XmlElement);
            m_hub.Manager.SendLogging(new LogCfgParams { m_sPeriod = "20" }, (c, o) => logging = o as XmlElement);

            Assert.True(HubFixture.Wait(() => logging != null, 15000));
            Assert.Equal("FileList", files.Name);
            // The saved name must appear in the config's file list.
            Assert.Contains("ClientSaved", m_config.m_saFiles);
            Assert.Equal("SerialList", serial.Name);
            Assert.Equal("LogSettings", logging.Name);
            // The period sent in LogCfgParams comes back as the LogPeriod attribute.
            Assert.Equal("20", logging.GetAttribute("LogPeriod"));
        }

        [Fact]
        public void GetDongleInfo_ReachesLicenceParser_NoKey()
        {
            LicenseDetails details = null;
            SprintLicense.SubscribeToLicenseDetails(d => details = d);

            m_hub.Manager.GetDongleInfo();

            Assert.True(HubFixture.Wait(() => details != null, 10000));
            Assert.False(details.m_bValid);
        }

        [Fact]
        public void UnansweredCommand_IsDroppedAfterRetries()
        {
            // Replies aren't matched to their command: let late replies of earlier commands arrive
            // while nothing waits, so they are dropped.
            XmlElement first = null;
            m_hub.Manager.GetConfig((cmd, o) => first = o as XmlElement);
            Assert.True(HubFixture.Wait(() => first != null, 10000));
            System.Threading.Thread.Sleep(1500);

            bool answered = false;
            // The hub gives no reply to connecting port 0, which no port has.
            m_hub.Manager.ConnectPort(0, (c, o) => answered = true);

            // With no reply, the manager retries and then drops the link; the status leaving
            // Connected within 8 s is the sign, and the callback must never have fired.
            Assert.True(HubFixture.Wait(() => m_hub.Manager.GetStatus() != ConnectionStatus.Connected, 8000));
            Assert.False(answered);

            // The queue goes on once the link is back.
            m_hub.Manager.Connect();
            XmlElement reply = null;
            m_hub.Manager.GetConfig((cmd, o) => reply = o as XmlElement);
            Assert.True(HubFixture.Wait(() => reply != null, 10000));
        }

        [Fact]
        public void LodestarPort_MatchesOkNotOkAndPrompt()
        {
            // Lodestar returns the SPRINT command link only once it is connected.
            ILodestar port = m_hub.Lodestar();
            var lines = new List<string>();
            port.SubscribeToCommandResponse(s => { lock (lines) lines.Add(s); });

            // Three commands: ver answers with the version, bad command answers not ok, and with
            // escape off enter cmd puts the unit into command mode, shown by the SAINTS prompt.
            port.SendCmd("ver");
            port.SendCmd("bad command");
            port.SetEscape(false);
            port.SendCmd("enter cmd");

            // The prompt answers the last command, so once it is seen the earlier replies have
            // arrived too.
            Assert.True(HubFixture.Wait(() => { lock (lines) return lines.Any(l => l.Contains("% SAINTS Command Line")); }, 15000));
            lock (lines)
            {
                Assert.Contains(lines, l => l.Contains("SPRINT VERSION 9.9.9"));
                Assert.Contains(lines, l => l.Contains("not ok"));
            }
            Assert.True(port.IsCommandMode);
            Assert.Contains(m_hub.UnitLines, l => l == "cmd: bad command");
        }

        [Fact]
        public void LodestarTelegramPort_ReceivesUnitTelegrams()
        {
            TelegramWrapper received = null;
            ILodestarTelegramPort telegrams = m_hub.TelegramPort();
            // received ?? tw keeps only the first telegram, so later ones cannot change what is
            // asserted.
            telegrams.SubscribeToTelegrams(tw => received = received ?? tw);

            Assert.True(HubFixture.Wait(() => received != null, 15000));
            Assert.Equal(0x0C05, received.m_tuid.Tag);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, received.m_data);
        }

        [Fact]
        public void LodestarTelegramPort_ReconnectsWhenQuiet()
        {
            ILodestarTelegramPort telegrams = m_hub.TelegramPort();
            // The pipe uid is taken first so that the same pipe can be enabled again below.
            ushort pipe = m_config.FindPipeFromName("TelegramPipe").Uid;
            int count = 0;
            telegrams.SubscribeToTelegrams(tw => count++);
            Assert.True(HubFixture.Wait(() => count > 0, 15000));

            // Disabling the pipe stops the telegrams; the quiet port then counts reconnect
            // attempts and reports how long it has gone without data.
            m_hub.Manager.DisablePipe(pipe, null);
            Assert.True(HubFixture.Wait(() => telegrams.ConnectionRetries > 0, 15000));
            Assert.True(telegrams.HasBeenQuietFor(new System.TimeSpan(0, 0, 1)));

            m_hub.Manager.EnablePipe(pipe, null);
            // count is cleared so that only telegrams after re-enabling count.
            count = 0;
            Assert.True(HubFixture.Wait(() => count > 0 && telegrams.GetStatus() == ConnectionStatus.Connected, 15000));
        }

        [Fact]
        public void AlarmPort_DeliversAlarmLines()
        {
            var cfg = new AlarmPortCfg();
            // The fixture's alarm feed sits at BasePort + 4, the monitor at + 2 and the telegram
            // server at + 5.
            cfg.SetSocketId((uint)m_hub.BasePort + 4);
            var port = new AlarmPort(cfg);
            port.SetPort();
            var lines = new List<string>();
            // Subscribing before Connect means the first alarm line cannot be missed.
            AlarmPort.GetPort().SubscribeToCommandResponse(s => { lock (lines) lines.Add(s); });
            port.Connect();

            Assert.True(HubFixture.Wait(() => { lock (lines) return lines.Contains("ALARM 12 Test alarm"); }, 15000));
        }

        [Fact]
        public void MonitorPort_DeliversRawBytes()
        {
            var port = new MonitorPort(new MonitorPortCfg("127.0.0.1", (uint)m_hub.BasePort + 2), true);
            port.SetPort();
            // The bytes are the hub's A5 telegrams as sent: its port report (tag 3FFD), a leading 0
            // and the count of the hub's ports.
            var parser = new ParseByteStream();
            TelegramWrapper report = null;
            parser.SubscribeToTelegramReceived(tw => report = report ?? tw);
            MonitorPort.GetPort().SubscribeToData((ref byte[] data) => { foreach (byte b in data) parser.ProcessByte(b); return false; });
            port.Connect();

            Assert.True(HubFixture.Wait(() => report != null, 10000));
            Assert.Equal(0x3FFD, report.m_tuid.Tag);
            Assert.Equal(0, report.m_data[0]);
            // The port count is little-endian, with the low byte at index 1 and the high byte at
            // index 2: for 5 ports the bytes are 05 00.
            Assert.Equal(m_config.m_portList.Count, report.m_data[2] << 8 | report.m_data[1]);
        }

        [Fact]
        public void UcMonitor_ConnectedTwice_ShowsEachTelegramOnce()
        {
            using (var uc = new UcMonitor())
            {
                var cfg = new MonitorPortCfg("127.0.0.1", (uint)m_hub.BasePort + 2);
                var shown = new List<TelegramWrapper>();
                uc.SubscribeToSelectedLine(tw => { lock (shown) shown.Add(tw); });
                uc.Connect(cfg, null);
                // Connecting twice with the same config must not leave two feeds behind, or each
                // telegram would be listed twice.
                uc.Connect(cfg, null);

                Assert.True(HubFixture.Pump(() => { lock (shown) return shown.Count > 0; }, 10000));
                // Pump with a condition that is never true just keeps pumping for 500 ms, giving
                // any duplicate time to arrive.
                HubFixture.Pump(() => false, 500);
                lock (shown) Assert.Equal(shown.Count, shown.Distinct().Count());
            }
        }
    
        [Fact]
        public void PortPassThrough_SendsPortPassBothWays()
        {
            // Makes sure the SPRINT command link is up before the pass-through sends its commands.
            m_hub.Lodestar();
            // Creating the pass-through for port 3 sends port pass 0 3 and port pass 3 0 to the
            // unit; disposing it sends port pass 0 3 off.
            using (new PortPassThrough(3))
            {
                Assert.True(HubFixture.Wait(() => m_hub.UnitLines.Contains("cmd: port pass 0 3"), 15000));
                Assert.Contains("cmd: port pass 3 0", m_hub.UnitLines);
            }
            Assert.True(HubFixture.Wait(() => m_hub.UnitLines.Contains("cmd: port pass 0 3 off"), 15000));
        }

        [Fact]
        public void PcPortConfig_CreatesPortWithPipesFromSprint()
        {
            m_hub.Lodestar();
            var pc = new PcPortConfig("PCTEST")
            {
                m_pc = new NetServer(false, false) { IpAddress = IPAddress.Loopback, SocketId = (uint)HubFixture.FreePort() }
            };
            // Asks for the telegram TelegramUid(3, 5) from SPRINT; ConfigurePcPort then creates
            // the PCTEST port and a pipe named PCTESTIn0 whose filter tag is 0x0C05.
            pc.AddTelegram(true, new TelegramUid(3, 5));
            pc.ConfigurePcPort();

            Assert.True(HubFixture.Wait(() => m_config.FindPipeFromName("PCTESTIn0") != null, 15000));
            PipeDrawer pipe = m_config.FindPipeFromName("PCTESTIn0");
            // The pipe runs from the SPRINT port into the new PC port.
            Assert.Equal(m_hub.SprintUid, pipe.InPort);
            Assert.Equal(m_config.FindPortFromName("PCTEST").Uid, pipe.OutPort);
            Assert.Equal(0x0C05, pipe.Filter.Tag);
        }
    }
}
