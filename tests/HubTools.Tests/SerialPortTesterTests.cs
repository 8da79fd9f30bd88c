/*
 * Runs SerialPortTester.exe under mono as a child process and checks that its output arrives at
 * the far end of a pty pair. socat creates the linked devices COM1 and peer inside a fresh temp
 * folder, which is also the tester's working directory. The tester runs with MONO_IOMAP=all and
 * libptyserial.so preloaded into the mono process. Meanwhile a background thread reads peer until
 * four characters have arrived. The finally block kills socat if it is still running and deletes
 * the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace HubTools.Tests
{
    public class SerialPortTesterTests
    {
        /// <summary>
        /// The tester writes "test" to COM1; a socat pty pair linked as COM1 in its working folder
        /// stands in for the port, and the bytes are read on the other end.
        /// </summary>
        [Fact]
        public void WritesTestToCom1()
        {
            string dir = Path.Combine(Path.GetTempPath(), "SerialPortTester" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            var socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM1 pty,raw,echo=0,link=peer")
            { WorkingDirectory = dir, UseShellExecute = false });
            try
            {
                string peer = Path.Combine(dir, "peer");
                // Waits up to 100 × 50 ms = 5 s for both links; this loop never fails the test
                // itself.
                for (int i = 0; i < 100 && !(File.Exists(peer) && File.Exists(Path.Combine(dir, "COM1"))); i++)
                    Thread.Sleep(50);

                var received = new StringBuilder();
                // The reader opens peer before the tester starts, and stops after four or more
                // characters or an empty read.
                var reader = new Thread(() =>
                {
                    using (var stream = new FileStream(peer, FileMode.Open, FileAccess.Read))
                    {
                        var buffer = new byte[16];
                        while (received.Length < 4)
                        {
                            int n = stream.Read(buffer, 0, buffer.Length);
                            if (n <= 0) break;
                            received.Append(Encoding.ASCII.GetString(buffer, 0, n));
                        }
                    }
                }) { IsBackground = true };
                reader.Start();

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(bin, "SerialPortTester.exe") + "\"")
                { WorkingDirectory = dir, UseShellExecute = false };
                start.EnvironmentVariables["LD_PRELOAD"] = Path.Combine(bin, "libptyserial.so");
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (var tester = Process.Start(start))
                {
                    Assert.True(tester.WaitForExit(30000));
                    Assert.Equal(0, tester.ExitCode);
                }
                // A reader that got fewer than four bytes is still blocked, so the join times out
                // and fails.
                Assert.True(reader.Join(10000));
                Assert.Equal("test", received.ToString());
            }
            finally
            {
                // Kill runs only while socat is alive.
                if (!socat.HasExited) socat.Kill();
                socat.Dispose();
                Directory.Delete(dir, true);
            }
        }
    }
}
