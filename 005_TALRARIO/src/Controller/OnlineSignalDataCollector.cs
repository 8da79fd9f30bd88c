/*
 * Builds the per-channel collectors once, in the static constructor, and re-raises their sample
 * and state events as this class's static events, passing the collector's sender through
 * unchanged. Subscribers therefore get every channel's data without holding a collector
 * themselves. Start chooses per channel, from the active configuration, whether that collector
 * runs. Stop stops all of them.
 */
using System.Collections.Generic;
using FileDbHandler;

namespace TALRARIO.Controller
{
    /// <summary>
    /// The online detector signal collection: one ChannelSignalDataCollector per detector channel
    /// (six), whose samples and state changes are handed on through the static events that
    /// SignalDataAnalyzer, ControlStatusBar and ControlModeOnline subscribe to.
    /// </summary>
    public static class OnlineSignalDataCollector
    {
        public const int ChannelCount = 6;

        public delegate void _OnNewSignalData(object sender, int channelIndex, double signalValue);

        public delegate void _OnStateChanged(object sender, ChannelSignalDataCollector.SignalDataCollectorState currentState);

        public static event _OnNewSignalData OnNewSignalData;

        public static event _OnStateChanged OnStateChanged;

        private static readonly List<ChannelSignalDataCollector> m_collectors = new List<ChannelSignalDataCollector>();

        /// <summary>
        /// Runs once, before the class is first used, so the collectors and their handlers exist
        /// before Start. The list is never rebuilt, so each handler is attached only once.
        /// </summary>
        static OnlineSignalDataCollector()
        {
            for (int channelIndex = 0; channelIndex < ChannelCount; channelIndex++)
            {
                ChannelSignalDataCollector collector = new ChannelSignalDataCollector(channelIndex);
                collector.OnNewSignalData += Collector_OnNewSignalData;
                collector.OnStateChanged += Collector_OnStateChanged;
                m_collectors.Add(collector);
            }
        }

        public static ChannelSignalDataCollector GetChannelSignalDataCollector(int channelIndex)
        {
            // An index outside the list gives null rather than an exception; for example 6 or -1
            // both return null.
            if (channelIndex < 0 || channelIndex >= m_collectors.Count)
                return null;
            return m_collectors[channelIndex];
        }

        /// <summary>
        /// Starts the collectors of the channels the active configuration enables.
        /// </summary>
        public static void Start()
        {
            foreach (ChannelSignalDataCollector collector in m_collectors)
            {
                // Enabled is worked out again on every Start, so a channel the configuration has
                // since disabled stays stopped.
                collector.Enabled = OnlineActiveConfig.Instance.IsValid(collector.ChannelIndex);
                if (collector.Enabled)
                {
                    DebugLog.Add("OnlineSignalDataCollector: starting channel " + collector.ChannelIndex);
                    collector.Start();
                }
            }
        }

        public static void Stop()
        {
            foreach (ChannelSignalDataCollector collector in m_collectors)
            {
                // Stop is called on every collector, including any that were never started.
                collector.Stop();
            }
        }

        private static void Collector_OnNewSignalData(object sender, int channelIndex, double signalValue)
        {
            // With no subscribers the null-conditional call does nothing, so samples are dropped
            // silently.
            OnNewSignalData?.Invoke(sender, channelIndex, signalValue);
        }

        private static void Collector_OnStateChanged(object sender, ChannelSignalDataCollector.SignalDataCollectorState currentState)
        {
            OnStateChanged?.Invoke(sender, currentState);
        }
    }
}
