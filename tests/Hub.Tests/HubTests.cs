using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Hub.Tests
{
    /// <summary>
    /// The hub program (019 Program.Main -> 037 Manager -> 034 CommandParser) run as a process on
    /// loopback. Tests run one after the other: each hub owns its ports.
    /// </summary>
    public class HubTests
    {
        // Job 1: the hub reads Hub.xml from its data folder ($HOME/Ixmebex/Hub under Mono) and adds
        // the internal servers it lacks, each on 127.0.0.1:4000+UID (with no Hub.xml at all that
        // gives 4001-4004; here _Manager sits on 14001 so that other hubs on the defaults don't
        // clash).
        [Fact]
        public void Start_ReadsHubXml_AndAddsMissingInternalServers()
        {
            string xml = "<InsHub><Ports><NetServer UID=\"70\" Name=\"_Manager\" Enabled=\"true\" IpAddress=\"127.0.0.1\" SocketId=\"14001\" MaxConnections=\"1\">" +
                         "<Format Format=\"LengthEncodedTelegram\" /></NetServer></Ports></InsHub>";
            using (var hub = new HubProcess(14001, xml))
            {
                hub.Start();
                using (var c = hub.Connect())
                {
                    string cfg = c.Request("GTCF", "<InsHub");
                    Assert.NotNull(cfg);
                    foreach (string name in new[] { "_HubMonitor", "_SprintCommands", "_SprintAlarms" })
                    {
                        Match m = Regex.Match(cfg, $"<NetServer UID=\"(\\d+)\" Name=\"{name}\" Enabled=\"true\"[^>]* IpAddress=\"127.0.0.1\" SocketId=\"(\\d+)\"");
                        Assert.True(m.Success, name);
                        int uid = int.Parse(m.Groups[1].Value), socket = int.Parse(m.Groups[2].Value);
                        Assert.Equal(4000 + uid, socket);
                        Assert.True(HubProcess.IsListening(socket), $"{name} on {socket}");
                    }
                }
            }
        }

        // Job 2: commands on the manager port are answered on the same connection; GTDD reports
        // no key; SVCF saves Hub.xml, which a new start reads back (internal ports still speak A5);
        // EXIT ends the process.
        [Fact]
        public void ManagementCommands_AnsweredOnManagerPort_AndExitEndsHub()
        {
            string home;
            using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
            {
                hub.Start();
                home = hub.Home;
                using (var c = hub.Connect())
                {
                    Assert.NotNull(c.Request("NWPT:NMextra,FMA5,TPServer", "Name=\"extra\""));
                    Assert.Contains("UID=\"5\"", c.Request("GTST:NMextra", "<PortStatus"));
                    Assert.Contains("Valid=\"False\"", c.Request("GTDD", "<GTDD"));
                    Assert.NotNull(c.Request("CNPT:", "<ErrorString"));
                    Assert.NotNull(c.Request("SVCF", "<InsHub"));
                    c.Send("EXIT");
                    Assert.True(hub.WaitForExit(20000), "EXIT did not end the hub");
                }
                string saved = File.ReadAllText(Path.Combine(hub.HubFolder, "Hub.xml"));
                Assert.Contains("Name=\"extra\"", saved);

                using (var again = new HubProcess(14001, home: home))
                {
                    again.Start();
                    using (var c = again.Connect())
                        Assert.Contains("Name=\"extra\"", c.Request("GTCF", "<InsHub"));
                }
            }
        }

        // Job 3: data arriving on a server port goes through an enabled pipe to a client port,
        // is logged when the port's logging is on, and the monitor port sends statistics.
        [Fact]
        public void Routing_ServerPortToClientPort_ThroughPipe()
        {
            var target = new TcpListener(IPAddress.Loopback, 14116);
            target.Start();
            try
            {
                using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
                {
                    hub.Start();
                    using (var c = hub.Connect())
                    {
                        c.Request("NWPT:NMin,FMAscii,TPServer", "Name=\"in\"");
                        c.Request("NWPT:NMout,FMAscii,TPClient", "Name=\"out\"");
                        c.Request("CFPT:ID5,IP127.0.0.1,SK14115", "SocketId=\"14115\"");
                        c.Request("CFPT:ID6,IP127.0.0.1,SK14116", "SocketId=\"14116\"");
                        c.Request("CFPL:ID5,FG 1", "LogIncoming");
                        c.Request("NWPP:NMinout,IN5,OT6,FL3FFF", "Name=\"inout\"");
                        c.Request("ENPP:ID1", "Enabled=\"true\"");
                        c.Request("CNPT:ID5", "Listening");
                        c.Send("CNPT:ID6");

                        using (var outSide = target.AcceptTcpClient())
                        using (var inSide = new TcpClient())
                        {
                            inSide.Connect(IPAddress.Loopback, 14115);
                            System.Threading.Thread.Sleep(300);
                            byte[] line = Encoding.ASCII.GetBytes("$GPZDA,120000.00,13,12,2026,00,00*6F\r\n");
                            inSide.GetStream().Write(line, 0, line.Length);

                            // the ASCII format hands on each terminated piece as it comes
                            outSide.ReceiveTimeout = 5000;
                            var buf = new byte[256];
                            string routed = "";
                            while (!routed.EndsWith("\n"))
                            {
                                int n = outSide.GetStream().Read(buf, 0, buf.Length);
                                Assert.True(n > 0);
                                routed += Encoding.ASCII.GetString(buf, 0, n);
                            }
                            Assert.Equal("$GPZDA,120000.00,13,12,2026,00,00*6F\r\n", routed);
                        }
                        c.Request("LGFL", "<LogFlush");
                        Assert.Contains(Directory.GetFiles(hub.HubFolder, "*.txt", SearchOption.AllDirectories),
                            f => File.ReadAllText(f).Contains("$GPZDA,120000.00"));
                    }
                    using (var monitor = hub.Connect(14002))
                        Assert.NotNull(monitor.WaitFor((tag, text) => tag == 0x3FFD, 5000));
                }
            }
            finally
            {
                target.Stop();
            }
        }

        // A port whose format was changed swaps in the new format's formatter on the next
        // telegram and keeps routing what arrives after it.
        [Fact]
        public void FormatChange_PortKeepsRoutingAfterFormatterSwap()
        {
            var source = new TcpListener(IPAddress.Loopback, 14115);
            var target = new TcpListener(IPAddress.Loopback, 14116);
            source.Start();
            target.Start();
            try
            {
                using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
                {
                    hub.Start();
                    using (var c = hub.Connect())
                    {
                        c.Request("NWPT:NMin,FMAscii,TPClient", "Name=\"in\"");
                        c.Request("NWPT:NMout,FMAscii,TPClient", "Name=\"out\"");
                        c.Request("CFPT:ID5,IP127.0.0.1,SK14115", "SocketId=\"14115\"");
                        c.Request("CFPT:ID6,IP127.0.0.1,SK14116", "SocketId=\"14116\"");
                        c.Request("NWPP:NMinout,IN5,OT6,FL3FFF", "Name=\"inout\"");
                        c.Request("ENPP:ID1", "Enabled=\"true\"");
                        // the port keeps its ASCII formatter until the first telegram shows the change
                        c.Request("CFPT:ID5,FMSfBinary", "SocketId=\"14115\"");
                        c.Send("CNPT:ID6");
                        c.Send("CNPT:ID5");

                        using (var outSide = target.AcceptTcpClient())
                        using (var inSide = source.AcceptTcpClient())
                        {
                            System.Threading.Thread.Sleep(300);
                            outSide.ReceiveTimeout = 5000;
                            foreach (string piece in new[] { "A\r\n", "XY" })
                            {
                                byte[] bytes = Encoding.ASCII.GetBytes(piece);
                                inSide.GetStream().Write(bytes, 0, bytes.Length);
                                var buf = new byte[256];
                                string routed = "";
                                while (routed.Length < piece.Length)
                                {
                                    int n = outSide.GetStream().Read(buf, 0, buf.Length);
                                    Assert.True(n > 0);
                                    routed += Encoding.ASCII.GetString(buf, 0, n);
                                }
                                Assert.Equal(piece, routed);
                            }
                        }
                    }
                }
            }
            finally
            {
                source.Stop();
                target.Stop();
            }
        }

        // CFPT sets the terminators only when TM is given: renaming a byte-stuffed port keeps them.
        [Fact]
        public void ConfigPort_WithoutTerminators_KeepsThem()
        {
            using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
            {
                hub.Start();
                using (var c = hub.Connect())
                {
                    c.Request("NWPT:NMstuffed,FMByteStuffed,TPServer", "Name=\"stuffed\"");
                    Assert.Contains("Terminator=\"16\"", c.Request("CFPT:ID5,TM16", "Name=\"stuffed\""));
                    Assert.Contains("Terminator=\"16\"", c.Request("CFPT:ID5,NMrenamed", "Name=\"renamed\""));
                }
            }
        }

        // A pipe whose source is the manager (InPort 0) is switched and moved on the manager; one
        // whose source port is gone is answered with an error instead of failing the command.
        [Fact]
        public void PipeFromManagerOrMissingPort_DisablesAndReconfigures()
        {
            string xml = HubProcess.InternalPortsXml(14000).Replace("<Ports>", "<Routing>" +
                "<Pipe Name=\"fromManager\" InPort=\"0\" OutPort=\"2\" />" +
                "<Pipe Name=\"fromGone\" InPort=\"7\" OutPort=\"2\" /></Routing><Ports>");
            using (var hub = new HubProcess(14001, xml))
            {
                hub.Start();
                using (var c = hub.Connect())
                {
                    // loaded pipes get new uids in file order: 1 from the manager, 2 from port 7
                    Assert.Contains("Enabled=\"false\"", c.Request("DSPP:ID1", "UID=\"1\""));
                    Assert.Contains("Enabled=\"true\"", c.Request("ENPP:ID1", "UID=\"1\""));
                    Assert.NotNull(c.Request("DSPP:ID2", "UID=\"2\""));
                    Assert.Matches("UID=\"1\"[^>]*OutPort=\"3\"", c.Request("CFPP:ID1,OT3", "<InsHub"));
                    Assert.NotNull(c.Request("CFPP:ID1,FL3FFF", "<InsHub"));
                    Assert.NotNull(c.Request("CFPP:ID2,OT3", "does not produce"));
                    Assert.NotNull(c.Request("CFPP:ID2,FL3FFF", "does not produce"));
                }
            }
        }

        // A command for a port that does not exist, or with an id above 65535, is answered with
        // an error.
        [Fact]
        public void UnknownOrOversizedPortId_IsAnsweredWithError()
        {
            using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
            {
                hub.Start();
                using (var c = hub.Connect())
                {
                    Assert.NotNull(c.Request("RPPT:ID99,NMghost,FMAscii,TPNetServer", "Port 99 does not exist"));
                    Assert.NotNull(c.Request("DSPT:ID70000", "Failed - DSPT"));
                }
            }
        }

        // The A5 stream formatter joins a telegram split over two TCP writes and skips bytes before
        // the frame start.
        [Fact]
        public void ManagerPort_TelegramSplitAcrossWrites_IsAnswered()
        {
            using (var hub = new HubProcess(14001, HubProcess.InternalPortsXml(14000)))
            {
                hub.Start();
                using (var c = hub.Connect())
                {
                    byte[] frame = HubProcess.Client.Frame("GTDD");
                    c.SendRaw(new byte[] { 0x00, 0x11 }.Concat(frame.Take(7)).ToArray());
                    System.Threading.Thread.Sleep(300);
                    c.SendRaw(frame.Skip(7).ToArray());
                    Tuple<ushort, string> reply = c.WaitFor((tag, text) => text.Contains("<GTDD"));
                    Assert.Equal(HubProcess.ManagerTag, reply?.Item1);
                    // The joined telegram is answered as a whole one is.
                    Assert.Equal(c.Request("GTDD", "<GTDD"), reply.Item2);
                }
            }
        }
    }
}
