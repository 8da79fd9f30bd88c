/*
 * Sets up a monitor server port that mirrors another hub port's traffic. CreatePortandPipes gives
 * the monitor an address and builds its pipes, either from the snooped port's own pipes or from
 * two filters on the SPRINT port. AllInOne writes the port and pipes into one XML document without
 * UID attributes. It sends that to the management port unless an existing monitor already
 * serializes to the same text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.FeedPages;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;

namespace Ixmebex.CommsMonitor
{
    internal class SnoopPort
    {
        private readonly IHubAccess m_hubAccess;
        private readonly IManagementPort m_manager;
        private readonly IPortConfig m_pc;
        private readonly string m_snoopedPortName;
        private readonly byte m_portToSnoop;
        private readonly bool m_isLsPort;

        public SnoopPort(string snoopedPortName, bool isLsPort, ushort portToSnoop, IHubAccess hubAccess, IManagementPort manager)
        {
            m_isLsPort = isLsPort;
            // Port numbers above 4 become 15, so 7 gives 15 while 3 stays 3. The value is used
            // only by the LS pipe filters.
            m_portToSnoop = (byte) (portToSnoop <= 4 ? portToSnoop : 15);
            m_snoopedPortName = snoopedPortName;
            ServerName = m_snoopedPortName + "_Monitor";
            m_hubAccess = hubAccess;
            m_manager = manager;

            m_pc = new NetServer(false, false) { Name = ServerName };
        }

        public string ServerName { get; }

        /// <summary>
        /// Returns false if the snooped port is missing or the existing monitor already matches.
        /// Returns true once a configuration has been sent, and commandResp gets its reply.
        /// </summary>
        public bool CreatePortandPipes(InsHub_Command.ReplyHandler commandResp)
        {
            NetConfigBase oldPc = m_hubAccess.FindPortFromName(ServerName) as NetConfigBase;
            IPortConfig pc = m_hubAccess.FindPortFromName(m_snoopedPortName);
            NetConfigBase newPc = m_pc as NetConfigBase;

            if (pc == null)
            {
                return false;
            }

            // An earlier monitor's address and socket are reused. A first monitor gets loopback
            // and a socket of Uid plus 4100, so Uid 5 gives 4105.
            if (oldPc != null && newPc != null)
            {
                newPc.IpAddress = oldPc.IpAddress;
                newPc.SocketId = oldPc.SocketId;
            }
            else if (newPc != null)
            {
                newPc.IpAddress = System.Net.IPAddress.Loopback;
                newPc.SocketId = newPc.Uid + 4100u;
            }

            var pipes = m_isLsPort ? PrepareLsPipes() : PreparePipes(pc.Uid);

            return AllInOne(oldPc, m_pc, StreamFormat.eSPRINT, new byte[0], null, pipes, commandResp);
        }

        private Tuple<string, ushort, ushort>[] PreparePipes(ushort id)
        {
            var pipes = new List<PipeConfig>(m_hubAccess.GetPipesFromPort(id, false));
            int counter = 0;
            // ToArray enumerates the query once and counter increments for each element, so pipes
            // are named ServerName_0, ServerName_1 and so on, in GetPipesFromPort order.
            return pipes.Select(tg => new { tg, name = GetPipeName(counter++) }).Select(e =>
                new Tuple<string, ushort, ushort>(e.name, e.tg.InPort, e.tg.Filter.Tag)).ToArray();
        }

        private Tuple<string, ushort, ushort>[] PrepareLsPipes()
        {
            // LS traffic is taken from the SPRINT port, through two pipes that filter telegrams
            // 220 and 221 of the snooped port number.
            var sprint = m_hubAccess.FindPortFromName("SPRINT");
            var lsFilter = new TelegramUid(m_portToSnoop, (ushort) 220);
            var lswFilter = new TelegramUid(m_portToSnoop, (ushort) 221);

            return new[]
            {
                new Tuple<string, ushort, ushort>(GetPipeName(0), sprint.Uid, lsFilter.Tag),
                new Tuple<string, ushort, ushort>(GetPipeName(1), sprint.Uid, lswFilter.Tag)
            };
        }

        private string GetPipeName(int counter)
        {
            return $"{ServerName}_{counter}";
        }

        private bool AllInOne(IPortConfig pc, IPortConfig newPc, StreamFormat format, byte[] terminators, string filter, Tuple<string,ushort,ushort>[] pipes, InsHub_Command.ReplyHandler ev)
        {
            IBaseFormat oldFormat = newPc.GetIFormat();
            newPc.SetFormat(format);
            (newPc as PortConfig)?.m_baseFormat.SetTerminators(terminators);
            oldFormat.SetFilter(filter);

            var doc = new System.Xml.XmlDocument();
            var x = XmlSupport.XmlSaveRoot(doc, "AllInOne");
            newPc.SetConfig(x);
            newPc.Name = ServerName;

            // Pipes are written under the port's Pipes child, so a single XML string carries the
            // port and all its pipes.
            x = x.GetChild("Pipes");
            if (pipes != null)
            {
                foreach (var p in pipes)
                {
                    var pipe = new PipeConfig(p.Item1, p.Item2, 0, new TelegramUid(p.Item3, false))
                    {
                        Enabled = true
                    };
                    pipe.SetConfig(x);
                }
            }

            var newConfig = StripUID(doc.InnerXml);

            // When there is no existing monitor there is nothing to compare against, so the
            // configuration is sent directly.
            if (pc == null)
            {
                m_manager.ConfigurePortAndPipes(newConfig, ev);
                return true;
            }

            doc = new System.Xml.XmlDocument();
            x = XmlSupport.XmlSaveRoot(doc, "AllInOne");
            pc.SetConfig(x);
            // The existing port and its current pipes are serialized the same way, so the two
            // strings can be compared as text.
            var currentPipes = m_hubAccess.GetPipesFromPort(pc.Uid, true);
            x = x.GetChild("Pipes");
            foreach (var p in currentPipes)
            {
                p.SetConfig(x);
            }

            // Identical text means nothing has changed, so no configuration is sent and ev is
            // never passed on.
            if (ConfigurationMatches(StripUID(doc.InnerXml), ReplaceDummyPipeEndpoint(newConfig, pc.Uid)))
            {
                return false;
            }

            m_manager.ConfigurePortAndPipes(newConfig, ev);
            return true;
        }

        /// <summary>
        /// Rewrites every InPort="0" and OutPort="0" to id. This lets pipes built with 0 compare
        /// equal to stored pipes that carry the existing port's Uid.
        /// </summary>
        private static string ReplaceDummyPipeEndpoint(string config, ushort id)
        {
            return config.
                Replace("InPort=\"0\"", $"InPort=\"{id}\"").
                Replace("OutPort=\"0\"", $"OutPort=\"{id}\"");
        }

        /// <summary>
        /// The search for the closing quote starts 5 characters after UID, which skips past UID=",
        /// so UID="12" is removed whole. The loop repeats until no UID text remains.
        /// </summary>
        private static string StripUID(string x)
        {
            while (x.Contains("UID"))
            {
                var pfix = x.IndexOf("UID", StringComparison.Ordinal);
                var sfix = x.IndexOf("\"", pfix + 5, StringComparison.Ordinal) + 1;
                x = x.Remove(pfix, sfix - pfix);
            }
            return x;
        }

        /// <summary>
        /// This is an ordinal comparison of the whole string, so any difference in attribute order
        /// or spacing counts as a mismatch.
        /// </summary>
        private static bool ConfigurationMatches(string current, string intended)
        {
            return current.Equals(intended);
        }
    }
}
