/*
 * Checks and sets up the launch before any window is shown. The first command-line argument names
 * an instrument whose PC settings are loaded. A named system mutex built from that instrument's
 * port name lets only one process per port run. If any step fails, a localized error is shown and
 * the app exits with code -1. On exit the mutex is released and disposed.
 */
using SyviRix;
using System.Linq;
using System.Windows;

namespace SyneTra
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Raw startup arguments. LoadInstrument reads the first one as the instrument id.
        /// </summary>
        public static string[] m_Args;

        private static PCSettingsConfig m_pcSettings = null;
        public static PCSettingsConfig PCSettings => m_pcSettings;

        private static string m_instrumentId;
        public static string InstrumentId => m_instrumentId;

        //Prevent second 3700 Flow View program from launching
        private static System.Threading.Mutex appLock = null;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            bool bRet = true;
            string failmsg = "";
            // Loaded first so the failure message at the end can be localized even when the
            // arguments are missing.
            LocalizedStrings.LocalizedHashTable = LocalizedStrings.GetLocalizedHashTableData();

            //if no arg, return
            if (e.Args.Length == 0)
            {
                bRet = false;
                failmsg = "Please use Flow View Launcher to start Upgrader.";
            }

            //store the args
            if (bRet)
            {
                m_Args = e.Args;
                // A false result leaves failmsg empty, so only the localized prefix is shown.
                bRet = LoadInstrument();
            }

            //prevent second planel app from launching
            if (bRet)
            {
                // If creating the mutex throws, the exception is swallowed, bRet stays true and
                // startup goes on.
                try
                {
                    bool fcreated;
                    var mname = "3700 Flow View-" + m_pcSettings.PortName;
                    appLock = new System.Threading.Mutex(false, mname, out fcreated);
                    // fcreated is false when another process already holds a mutex with this name.
                    if (!fcreated)
                    {
                        bRet = false;
                        failmsg = "3700 Flow View program is running.";
                    }
                }
                catch { }
            }

            // do our logic shutdown
            if (!bRet)
            {
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_UNABLE_LAUNCH_3700") + failmsg);
                Shutdown(-1);
                return;
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // Any exception here is ignored, including when appLock is still null because startup
            // failed earlier.
            try
            {
                appLock.ReleaseMutex();
                appLock.Dispose();
            }
            catch { }
        }

        //Load Instrument (connected pc settings)
        bool LoadInstrument()
        {
            //setup PC Instrument settings
            m_instrumentId = "<Not Assigned>";
            if (m_Args.Length != 0)
            {
                m_instrumentId = m_Args[0];
                // If the lookup returns null, the id stays the raw argument and the method returns
                // false.
                m_pcSettings = GenConfigFile.GetInstrument(m_instrumentId);
                if (m_pcSettings != null)
                    m_instrumentId = m_pcSettings.InstrumentID;
            }
            return (m_pcSettings != null);
        }
    }
}
