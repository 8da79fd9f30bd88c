using System;
using System.Collections.Generic;
using System.IO;
using SyviRix;
using TALRARIO;
using TALRARIO.Model.Sequence;
using Xunit;

// The instrument classes are static: the tests share one instrument and run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talrario.Tests
{
    // Points the common data folder (%ProgramData%) at a fresh temporary folder, registers one
    // demo-mode (Offline) instrument in the launcher's list and loads it the way TALRARIO.exe
    // <instrumentId> does, before any instrument class reads App.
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

            // The English texts the sample import matches its column marks against.
            LocalizedStrings.LocalizedHashTable = new System.Collections.Hashtable
            {
                { "IDS_USRPREF_CUP", "Cup" }, { "IDS_USERPREF_SPLNM", "SampleName" }, { "IDS_USERPREF_REPNO", "Rep" },
                { "IDS_USERPREF_TYP", "Type" }, { "IDS_Cup_Type", "CupType" }, { "IDS_USERPREF_VIAL", "CupType" }, { "IDS_CUP1", "Cup1" },
            };

            var settings = new PCSettingsConfig { InstrumentID = Id, PortName = "/dev/null", AppMode = PCSettingsConfig.ApplicationMode.Offline };
            GenConfigFile.SaveToFile(new List<PCSettingsConfig> { settings });
            foreach (string folder in new[] { "Config", "Logs", "Methods", "Sequence", "Calibrations" })
                Directory.CreateDirectory(ACA3700DatabasePath.GetInstrumentDatabasePath(Id) + "\\" + folder);

            string errorMessage;
            if (!App.LoadInstrument(new[] { Id }, out errorMessage))
                throw new InvalidOperationException(errorMessage);
            // An empty active sample table, as a new instrument database holds.
            string errMsg = "";
            if (!Sequence.SaveActiveSequence(new Sequence(), ref errMsg))
                throw new InvalidOperationException(errMsg);
            return root;
        }
    }
}
