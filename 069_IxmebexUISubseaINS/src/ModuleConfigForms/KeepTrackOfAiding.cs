using System.Collections.Generic;
using System.Linq;
using Ixmebex.LsCommsPage;
using Ixmebex.SystemPage;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// Enables aiding sources on the unit ("INS USE + X") and keeps track of the ones asked for
    /// until the unit's INS USE reply (SystemCfg.InsUse) shows them in use.
    /// </summary>
    public class KeepTrackOfAiding
    {
        private readonly ILodestar m_port;
        private readonly List<string> m_pending = new List<string>();

        /// <summary>The main window's aid keys and the unit's INS USE words for them.</summary>
        public static readonly Dictionary<string, string> AidTokens = new Dictionary<string, string>
        {
            { "GPS", "GPS" },
            { "DVL", "DVL" },
            { "Depth", "PRESS" },
            { "LBL", "LBL" },
            { "USBL", "SUSBL" },
            { "ExternalPosition", "XPOS" },
            { "ZeroVelocityUpdate", "ZUPT" },
            { "ZeroMeanDepth", "ZMD" },
        };

        public KeepTrackOfAiding(ILodestar port)
        {
            m_port = port;
        }

        /// <summary>
        /// Enables the aid with this key. Zero velocity aiding is only enabled after the user
        /// confirms, so for it this returns false (the caller asks and sends) unless it is
        /// already in use. Unknown keys send nothing.
        /// </summary>
        public bool SetAiding(string key)
        {
            if (!AidTokens.TryGetValue(key, out var token))
                return false;
            if (IsInUse(token))
                return true;
            if (token == "ZUPT")
                return false;
            m_port.SendCmd("INS USE + " + token, false);
            if (!m_pending.Contains(token))
                m_pending.Add(token);
            m_port.SendCmd("ins use", false);
            return true;
        }

        /// <summary>
        /// Called with each status check: drops the aids the unit now reports in use and asks
        /// again for the INS USE list while some are still outstanding.
        /// </summary>
        public void CheckAiding()
        {
            m_pending.RemoveAll(IsInUse);
            if (m_pending.Any())
                m_port.SendCmd("ins use", false);
        }

        internal static bool IsInUse(string token)
        {
            var use = SystemCfg.GetCfg().InsUse ?? "";
            return use.ToUpper().Split(' ').Contains(token);
        }
    }
}
