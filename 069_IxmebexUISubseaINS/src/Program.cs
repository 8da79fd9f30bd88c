using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using Ixmebex.UISubseaINS.Properties;

namespace Ixmebex.UISubseaINS
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        // Need the error checking to be very broad here
        // in case of capturing something on application startup
        [STAThread]
        // ReSharper disable once CyclomaticComplexity
        private static void Main(string[] args)
        {
            try
            {
                // Named mutex held for the whole run; a second copy finds it already owned and
                // exits straight away.
                using (new Mutex(true, @"SPRINT", out bool bIsNew))
                {
                    // Don't try start more than one copy of the software!
                    if (!bIsNew) return;

                    // Fixed en-GB culture so resources and number and date formatting do not
                    // depend on the PC's regional settings.
                    Resources.Culture                       = new CultureInfo("en-GB");
                    Thread.CurrentThread.CurrentCulture     = Resources.Culture;
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // "-useExistingHub" anywhere on the command line is passed on to the main
                    // form.
                    Application.Run(new MainForm(args.Contains("-useExistingHub")));
                    // Holds the mutex for two more seconds after the main form closes, so a new
                    // copy cannot start during that time.
                    Thread.Sleep(2000);
                }
            }
            catch (Exception ex)
            {
                // Any hub process left behind is stopped before the failure is logged.
                KillSprintServer();
                // Creating an event log source needs administrator rights, so this call can itself
                // throw on first use.
                if (!EventLog.SourceExists(@"SPRINT.ExceptionLog")) EventLog.CreateEventSource(@"SPRINT.ExceptionLog", @"Application");
                var eventLog = new EventLog {Source = @"SPRINT.ExceptionLog"};
                var message = $"Exception: {ex.Message} \n\nStack: {ex.StackTrace} \n\n Inner Exception: {ex.InnerException?.ToString() ?? "null"}";
                eventLog.WriteEntry(message, EventLogEntryType.Error);
            }
        }

        public static void KillSprintServer()
        {
            // Every running process with this name is killed, not just one started by this
            // application.
            foreach (var proc in Process.GetProcessesByName(@"_SN_SprintHub"))
            {
                try
                {
                    proc.Kill();
                    proc.WaitForExit();
                }
                catch
                { /* It's fine */ }
            }
        }
    }
}
