/*
 * Routes each received line to every Terminal subscriber, then to the registered configuration
 * handlers, stopping at the first whose ParseMsg accepts it and keeping that handler's
 * description. Handlers join through Add, which GenericCfg.Initialise calls, and the list is
 * locked while it is added to or searched.
 */
using System.Collections.Generic;

namespace Ixmebex.PageInterfaces
{
    public static class LodestarCfg
    {
        public static bool m_ahrsType = false;
        public static string m_version = "v2.00";
        private static List<GenericCfg> s_cfgList;
        public static string m_sDescription = "";

        private static event GenericPage.ReceiveLine Terminal;

        public static void SubscribeToReceiveLine(GenericPage.ReceiveLine ev) { Terminal += ev; }
        public static void UnsubscribeToReceiveLine(GenericPage.ReceiveLine ev) { Terminal -= ev; }
        public static bool ParseLine(string sCmd)
        {
            bool bRet = false;

            // Subscribers see every line, even before any handler has registered.
            Terminal?.Invoke(sCmd);
            if (s_cfgList == null)
                return false;
            lock (s_cfgList)
            {
                foreach (var item in s_cfgList)
                {
                    if (item.ParseMsg(sCmd))
                    {
                        m_sDescription = item.ToString(); // update reporting
                        bRet = true;
                        break;
                    }
                }
            }
            return bRet;
        }

        public static void Add(GenericCfg gc)
        {
            if (s_cfgList == null)
                s_cfgList = new List<GenericCfg>();
            lock (s_cfgList)
                s_cfgList.Add(gc);
        }

    }
}
