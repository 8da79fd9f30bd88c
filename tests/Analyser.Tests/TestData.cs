/*
 * Root is built on first access and then reused for the rest of the process. The Lazy wrapper
 * makes concurrent first reads from test classes running in parallel share one folder. The folder
 * is deleted when the process exits or the domain unloads.
 */
using System;
using System.IO;

namespace Analyser.Tests
{
    // Points the common data folder (%ProgramData%) at a fresh temporary folder before the
    // configuration classes read it, and lays the language INI and table there.
    internal static class TestData
    {
        private static readonly Lazy<string> m_root = new Lazy<string>(Create);

        public static string Root { get { return m_root.Value; } }

        private static string Create()
        {
            string root = Path.Combine(Path.GetTempPath(), "AnalyserTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("ProgramData", root);
            // Both events may fire, so the existence check stops the second call from failing on a
            // folder that is already gone.
            EventHandler removeRoot = (sender, e) => { if (Directory.Exists(root)) Directory.Delete(root, true); };
            AppDomain.CurrentDomain.ProcessExit += removeRoot;
            AppDomain.CurrentDomain.DomainUnload += removeRoot;

            string general = Path.Combine(root, "SynoRio", "FlowView", "Database", "Common", "General Config");
            Directory.CreateDirectory(general);
            // LANGUAGE=de-DE is the locale the localization tests expect.
            File.WriteAllText(Path.Combine(general, "AppACA3700.ini"), "[LOCALE]\r\nLANGUAGE=de-DE\r\n");
            File.WriteAllText(Path.Combine(general, "LocalizationACA3700.csv"),
                "Index,Key,en-US,de-DE\r\n1,IDS_ERROR,Error,Fehler\r\n2,MSG_TWO_LINES,a\\nb,x\\ny\r\n");
            return root;
        }
    }
}
