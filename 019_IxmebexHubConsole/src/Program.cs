/*
 * Runs one hub process per machine session: it takes a named mutex, quits if another process
 * already created it, and otherwise initialises and runs the manager. Any exception that escapes
 * is written to the Windows Application event log.
 */
using System;
using System.Diagnostics;
using Ixmebex.HubCore;
using System.Threading;

namespace Ixmebex.HubConsole
{
    public class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                bool isSprintExecuteRunning = false;
                // The out flag is true only when this call created the mutex, so this process owns
                // it; disposal releases it after Run returns.
                using (var Mutex = new Mutex(true, "HUB", out isSprintExecuteRunning))
                {
                    if (!isSprintExecuteRunning)
                    {
                        // Another instance holds the mutex, so this one exits without logging.
                        return;
                    }

                    Manager manager = Manager.GetManager();
                    manager.Initialise(null);
                    manager.Run();
                }
            }
            catch (Exception ex)
            {
                // Registers the log source on the first failure so WriteEntry can use it.
                if (!EventLog.SourceExists("SPRINT.ExceptionLog"))
                {
                    EventLog.CreateEventSource("SPRINT.ExceptionLog", "Application");

                }

                var log = new EventLog();
                log.Source = "SPRINT.ExceptionLog";

                string exceptionString = String.Format("Exception: {0} \n\nStack: {1} \n\n Inner Exception: {2}", ex.Message, ex.StackTrace, ex.InnerException);
                log.WriteEntry(exceptionString, EventLogEntryType.Error);
            }
        }

    }
}
