using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace HubTools.Tests
{
    public class LogCleanerTests
    {
        /// <summary>
        /// The cleaner, started as the hub starts it, reads BaseLogPath and MaxLogSize (MB) from
        /// the hub's Hub.xml in the default data folder (under Mono $HOME/Ixmebex/Hub) and deletes
        /// the oldest log files beyond that size, keeping the newest ones.
        /// </summary>
        [Fact]
        public void DeletesOldestLogsOverTheLimit()
        {
            string home = Path.Combine(Path.GetTempPath(), "LogCleaner" + Guid.NewGuid().ToString("N"));
            string logs = Path.Combine(home, "logs");
            Directory.CreateDirectory(Path.Combine(home, "Ixmebex", "Hub"));
            Directory.CreateDirectory(logs);
            try
            {
                // 10 KB limit: the two newest 6 KB files are kept (the second passes the limit),
                // the two older files are deleted.
                DateTime now = DateTime.UtcNow;
                string[] names = { "newest.log", "second.log", "third.log", "oldest.log" };
                for (int i = 0; i < names.Length; i++)
                {
                    string file = Path.Combine(logs, names[i]);
                    File.WriteAllBytes(file, new byte[i < 2 ? 6144 : 1024]);
                    File.SetLastWriteTimeUtc(file, now.AddHours(-i));
                }
                File.WriteAllText(Path.Combine(home, "Ixmebex", "Hub", "Hub.xml"),
                    "<InsHub><Hub BaseLogPath=\"" + logs + "\" MaxLogSize=\"0.01\" LogPeriod=\"10\" /></InsHub>");

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "_SN_SprintLogCleaner.exe") + "\"")
                { UseShellExecute = false, RedirectStandardInput = true };
                start.EnvironmentVariables["HOME"] = home;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (var cleaner = Process.Start(start))
                {
                    cleaner.StandardInput.Close();
                    Assert.True(cleaner.WaitForExit(30000));
                    Assert.Equal(0, cleaner.ExitCode);
                }

                Assert.True(File.Exists(Path.Combine(logs, "newest.log")));
                Assert.True(File.Exists(Path.Combine(logs, "second.log")));
                Assert.False(File.Exists(Path.Combine(logs, "third.log")));
                Assert.False(File.Exists(Path.Combine(logs, "oldest.log")));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
