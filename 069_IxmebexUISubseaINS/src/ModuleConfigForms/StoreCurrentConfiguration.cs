using System;
using System.Collections.Generic;
using System.Linq;
using Ixmebex.ALogPage;
using Ixmebex.GyroCompass;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using Ixmebex.TimePage;
using Ixmebex.UISubseaINS;

namespace Ixmebex.ModuleConfigForms
{
    public interface IStoreCurrentConfiguration
    {
        /// <summary>The unit's setting lines, as it reported them (the commands that set them again).</summary>
        IEnumerable<string> Configuration { get; }
        void SendCommands();
        void SubscribeToConfigurationCollected(Action<IStoreCurrentConfiguration> ev);
        void UnsubscribeToConfigurationCollected(Action<IStoreCurrentConfiguration> ev);
    }

    /// <summary>
    /// Collects the unit's current configuration: sends the query commands of the setting parsers
    /// (lever arms and sensors, time, comms, analogue outputs, gyro compass, aiding in use),
    /// keeps every setting line the unit replies with, and when the command queue has emptied
    /// tells its subscribers. Lines marked computed ("//") are not settings and are left out.
    /// </summary>
    public class StoreCurrentConfiguration : IStoreCurrentConfiguration
    {
        private readonly ILodestar m_port;
        private readonly List<string> m_lines = new List<string>();
        private event Action<IStoreCurrentConfiguration> ConfigurationCollected;
        private bool m_bCollecting;

        public StoreCurrentConfiguration(ILodestar port)
        {
            m_port = port;
        }

        public IEnumerable<string> Configuration
        {
            get { lock (m_lines) return m_lines.ToList(); }
        }

        public void SubscribeToConfigurationCollected(Action<IStoreCurrentConfiguration> ev) { ConfigurationCollected += ev; }
        public void UnsubscribeToConfigurationCollected(Action<IStoreCurrentConfiguration> ev) { ConfigurationCollected -= ev; }

        public void SendCommands()
        {
            if (m_port == null)
                return;
            lock (m_lines) m_lines.Clear();
            m_bCollecting = true;
            LodestarCfg.SubscribeToReceiveLine(OnLine);
            m_port.SubscribeToQueueState(OnQueueState);

            CommCfg.CheckInitialisation();
            GenericCfg[] parsers =
            {
                LeverArmsPage.Parser.GetCfg(), TimeCfg.GetCfg(), NetParser.GetCfg(), AlogCfg.GetCfg(), GyroCompassCfg.GetCfg()
            };
            foreach (var parser in parsers)
                parser.SendCommands(m_port.SendCmd);
            // The serial ports, inputs and triggers (CommCfg's own queries).
            foreach (var query in new[] { "op", "in", "trig" })
                m_port.SendCmd(query, false);
            m_port.SendCmd("ins use", false);
        }

        private void OnLine(string line)
        {
            if (!m_bCollecting)
                return;
            line = line.Trim();
            if (line.Length == 0 || line.Contains("//") || line.EndsWith(">") || line.StartsWith("%"))
                return;
            lock (m_lines)
            {
                if (!m_lines.Contains(line))
                    m_lines.Add(line);
            }
        }

        private void OnQueueState(int count)
        {
            if (count != 0 || !m_bCollecting)
                return;
            m_bCollecting = false;
            LodestarCfg.UnsubscribeToReceiveLine(OnLine);
            m_port.UnsubscribeToQueueState(OnQueueState);
            OpSysSdParser.GetConfiguration().ExtractSdMessages(Configuration);
            ConfigurationCollected?.Invoke(this);
        }
    }
}
