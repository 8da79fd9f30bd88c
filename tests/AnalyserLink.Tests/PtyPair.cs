/*
 * Starts socat with two linked ptys whose link files sit in a private temporary folder, then waits
 * for both links to appear. Dispose kills socat and deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace AnalyserLink.Tests
{
    /// <summary>
    /// A socat pty pair: the program under test opens PortA, the responder (or the test) PortB.
    /// </summary>
    public sealed class PtyPair : IDisposable
    {
        readonly Process m_socat;
        readonly string m_dir;
        public string PortA { get; }
        public string PortB { get; }

        public PtyPair()
        {
            m_dir = Path.Combine(Path.GetTempPath(), "ptypair_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_dir);
            PortA = Path.Combine(m_dir, "ttyA");
            PortB = Path.Combine(m_dir, "ttyB");
            m_socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + PortA + " pty,raw,echo=0,link=" + PortB) { UseShellExecute = false });
            // Waits up to 100 × 50 ms, about five seconds. If the links never appear it does not
            // throw, so the failure only shows when a port is opened.
            for (int i = 0; i < 100 && !(File.Exists(PortA) && File.Exists(PortB)); i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            // Errors are swallowed so that Dispose still runs to the end if socat has already
            // exited.
            try { m_socat.Kill(); m_socat.WaitForExit(2000); } catch { }
            // Directory.Delete is recursive and also removes the two link files.
            try { Directory.Delete(m_dir, true); } catch { }
        }
    }
}
