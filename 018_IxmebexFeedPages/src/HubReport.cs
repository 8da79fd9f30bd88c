/*
 * Applies a hub's port status XML to the matching port report, held in a shared singleton that
 * GetReport creates on demand. ProcessPortStatus parses the PortStatus child into a PortStatus
 * object, drops it if the UID is zero or matches no port, then copies the read and sent rates,
 * maps the state text to a status code and calls UpdatePort.
 */
using Ixmebex.Helpers;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;

namespace Ixmebex.FeedPages
{
    // .========================================.
    // | Hub Report                             |
    // '========================================'
    public class HubReport : Ixmebex.HubComms.HubReport
    {
        // Public methods.
        public static HubReport GetReport()
        {
            // The shared m_report may hold some other HubReport type, so it is replaced with this
            // subclass to keep the cast below valid.
            if (!(m_report is HubReport))
                m_report = new HubReport();
            return (HubReport)m_report;
        }
        // Protected constructor.
        protected HubReport()
        {
        }
        // Process port status.
        public void ProcessPortStatus(IXmlLoad xl)
        {
            IXmlLoad xlPort;
            // With no PortStatus child, nothing changes.
            if (!xl.TryGetChild("PortStatus", out xlPort))
                return;
            PortStatus ps = new PortStatus(xlPort);
            if (!ps.IsValid)
                return;
            HubPortReport pr = FindPort(ps.m_nUid);
            if (pr == null)
                return;
            pr.m_rx = ps.m_nRead;
            pr.m_tx = ps.m_nSent;

            pr.m_nConnectionStatus = ConvertConnectionStatus(ps.m_sState);
            UpdatePort(pr);
        }
        /// <summary>
        /// Any text other than the three states, including empty, gives 0, for example "Connecting"
        /// gives 2.
        /// </summary>
        protected byte ConvertConnectionStatus(string sConn)
        {
            byte n = 0;
            switch (sConn)
            {
                case "Failed": n = 1; break;
                case "Connected": n = 3; break;
                case "Connecting": n = 2; break;
            }
            return n;
        }
    }
    // .--------------------------------.
    // | Port Status                    |
    // '--------------------------------'
    public class PortStatus
    {
        // Construction from XmlLoad.
        public PortStatus(IXmlLoad xl)
        {
            // A missing UID loads as 0, which IsValid rejects.
            m_nUid = xl.Load("UID", (ushort)0);
            m_sName = xl.Load("Name", "");
            m_sState = xl.Load("Connection", "");
            m_nRead = xl.Load("BpsRead", 0);
            m_nSent = xl.Load("BpsSent", 0);
        }
        public bool IsValid
        {
            get { return m_nUid > 0; }
        }
        public ushort m_nUid;
        public string m_sName;
        public string m_sState;
        public int m_nRead;
        public int m_nSent;
    }
}
