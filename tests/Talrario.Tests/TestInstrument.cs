using System;
using System.Collections.Generic;
using System.IO;
using SyviRix;
using TALRARIO;
using CommonUtils;
using Xunit;

// The instrument classes are static: the tests share one instrument and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrario.Tests
{
    // Points the common data folder (%ProgramData%) at a fresh temporary folder, lays the data
    // shipped beside the programs under its database root as an installer does, registers one
    // demo-mode (Offline) instrument in the launcher's list with its database copied from the
    // Default folder as the launcher does, loads the localization table as the programs do and
    // loads the instrument the way TALRARIO.exe <instrumentId> does, before any instrument class
    // reads App.
    internal static class TestInstrument
    {
        public const string Id = "T1";

        private static readonly Lazy<string> m_root = new Lazy<string>(Create);

        public static string Root { get { return m_root.Value; } }

        public static string DatabasePath { get { return ACA3700DatabasePath.GetInstrumentDatabasePath(Id); } }

        private static string Create()
        {
            string root = Path.Combine(Path.GetTempPath(), "TalrarioTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            Environment.SetEnvironmentVariable("ProgramData", root);
            EventHandler removeRoot = (sender, e) => { if (Directory.Exists(root)) Directory.Delete(root, true); };
            AppDomain.CurrentDomain.ProcessExit += removeRoot;

            GenUtil.CopyFolder(Path.Combine(GenUtil.GetAppDirectory(), "Database"), GenConfigFile.GetDatabasePath());
            if (LocalizedStrings.GetLocalizedHashTableData() == null)
                throw new InvalidOperationException("LocalizationACA3700.csv not read");

            var settings = new PCSettingsConfig { InstrumentID = Id, PortName = "/dev/null", AppMode = PCSettingsConfig.ApplicationMode.Offline };
            GenConfigFile.SaveToFile(new List<PCSettingsConfig> { settings });
            ACA3700DatabasePath.CreateDefaultInstrumentDatabase(Id);

            string errorMessage;
            if (!App.LoadInstrument(new[] { Id }, out errorMessage))
                throw new InvalidOperationException(errorMessage);
            return root;
        }
    }
}
