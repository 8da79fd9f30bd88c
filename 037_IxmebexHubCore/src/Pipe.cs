using System;
using System.Collections.Generic;
using Ixmebex.HubHelper;
using Ixmebex.HubConfig;
using Ixmebex.Helpers;

namespace Ixmebex.HubCore
{
    /// <summary>
    /// Pipe within the mechanism of the Hub.
    /// </summary>
    public class Pipe
    {
        readonly IPlughole m_send;          // interface to the destination of this pipe
        readonly PipeConfig m_pCfg;         // configuration that created this pipe

        /// <summary>
        /// Unique ID of this pipe.
        /// </summary>
        public ushort UID { get; }

        /// <summary>
        /// Number of octets sent down this pipe since last statistics sent. Reset every statistics update.
        /// </summary>
        public int m_tx;

        /// <summary>
        /// Pipes start enabled unless a configuration says otherwise.
        /// </summary>
        bool m_bEnabled = true;

        /// <summary>
        /// String representation of the pipe
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("Pipe {0}, enabled {1}, Tag {2}", UID, m_bEnabled, GetTag());
        }

        /// <summary>
        /// Constructor for a pipe
        /// </summary>
        /// <param name="pSend">Destination for all of the telegram passing down this pipe</param>
        /// <param name="nId">Unique ID for this pipe.</param>
        public Pipe(IPlughole pSend, ushort nId)
        {
            m_send = pSend;
            UID = nId;
        }

        /// <summary>
        /// Constructor for the pipe from a configuration
        /// </summary>
        /// <param name="pSend">Destination for all of the telegram passing down this pipe</param>
        /// <param name="cfg">Configuration for this pipe</param>
        /// <param name="nId">Unique ID for this pipe</param>
        public Pipe(IPlughole pSend, PipeConfig cfg, ushort nId)
        {
            m_send = pSend;
            m_pCfg = cfg;
            // With no configuration the caller's ID is used and the pipe stays enabled; otherwise
            // the configured Uid replaces nId.
            if(m_pCfg == null)
            {
                UID = nId;
                return;
            }
            UID = m_pCfg.Uid;
            m_bEnabled = m_pCfg.Enabled;
        }

        /// <summary>
        /// Get an object that represents the filter and timestamp to be applied to the telegrams passing down this pipe.
        /// </summary>
        /// <returns>A TelegramUid object</returns>
        public TelegramUid GetTag()
        {
            // A pipe without configuration carries the manager filter tag instead of a configured
            // filter.
            if(m_pCfg != null)
                return new TelegramUid((m_pCfg.Filter).Tag, m_pCfg.AddTimestamp);
            return TelegramUid.Filter_Manager();
        }

        /// <summary>
        /// ID of the destination that this pipe ends at.
        /// </summary>
        public ushort Destination { get { return m_send.Uid; } }

        /// <summary>
        /// Enable a pipe
        /// </summary>
        public void Enable()
        {
            m_bEnabled = true;
            // The enabled state is mirrored into the configuration so it is kept when the
            // configuration is saved.
            if (m_pCfg != null)
                m_pCfg.Enabled = true;
        }

        /// <summary>
        /// Disable a pipe
        /// </summary>
        public void Disable()
        {
            m_bEnabled = false;
            if (m_pCfg != null)
                m_pCfg.Enabled = false;
        }
        /// <summary>
        /// Send a telegram down the pipe to its destination.
        /// </summary>
        /// <param name="t">Telegram to send</param>
        public void Send(ref Telegram t)
        {
            // A disabled pipe or one with no destination drops the telegram and does not count its
            // octets.
            if (!m_bEnabled || m_send == null) return;
            // Only octets actually forwarded are counted; the count is cleared by GetStats.
            m_tx += t.m_packet.Length;
            m_send.Send(t);
        }

        /// <summary>
        /// Get the statistics of the pipe as an array of octets. This is used as part of an overall statistics packet.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<byte> GetStats()
        {
            List<byte> s = new List<byte>();
            // Each entry is four octets: UID then count, each as 16 bits.
            s.AddRange(HelperFunctions.ConvertToBytes((short)UID));
            // The count is cut to 16 bits, so above 32767 octets between reports it wraps, for
            // example 40000 becomes -25536.
            s.AddRange(HelperFunctions.ConvertToBytes((short)m_tx));
            // Reading the statistics resets the counter, so each report covers only the interval
            // since the last one.
            m_tx = 0;
            return s.ToArray();
        }
    }
}
