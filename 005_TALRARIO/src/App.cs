using System;
using FileDbHandler;
using SyviRix;
using TALRARIO.Controller;

namespace TALRARIO
{
    /// <summary>
    /// The running instrument: the instrument id the launcher passes (TALRARIO.exe &lt;instrumentId&gt;),
    /// its PC settings (050 GenConfig) and the mode (Online = the live instrument on its serial
    /// port, Offline = demo without hardware), plus the run state the pages share.
    /// Start loads them and starts the hardware side; TalrarioApplication (App.xaml) calls it and
    /// opens the main window. This class holds no WPF type so the instrument logic that reads it
    /// also runs without a display.
    /// </summary>
    public static class App
    {
        public static string[] m_Args = new string[0];

        public static string InstrumentId { get; private set; } = string.Empty;

        public static PCSettingsConfig PCSettings { get; private set; }

        public static PCSettingsConfig.ApplicationMode AppMode { get; set; } = PCSettingsConfig.ApplicationMode.Offline;

        /// <summary>Start time of the sequence run, as text (States, ActiveResultBase).</summary>
        public static string SeqStartTime { get; set; }

        public static bool IsActiveMethodModified { get; set; }

        public static bool IsActiveMethodNotificationRequiredOnRunSample { get; set; }

        /// <summary>The WPF application object (null when no WPF application runs).</summary>
        public static System.Windows.Application Current => System.Windows.Application.Current;

        /// <summary>
        /// Takes the instrument id from the first argument and loads that instrument's PC
        /// settings and mode. False (with the reason) when no id was given or the instrument is
        /// not in the launcher's list.
        /// </summary>
        public static bool LoadInstrument(string[] args, out string errorMessage)
        {
            errorMessage = string.Empty;
            m_Args = args ?? new string[0];
            if (m_Args.Length == 0 || string.IsNullOrEmpty(m_Args[0]))
            {
                errorMessage = "Please use the launcher to start the instrument program.";
                return false;
            }

            PCSettingsConfig pcSettings = GenConfigFile.GetInstrument(m_Args[0]);
            if (pcSettings == null)
            {
                errorMessage = "Instrument " + m_Args[0] + " is not configured.";
                return false;
            }

            PCSettings = pcSettings;
            InstrumentId = string.IsNullOrEmpty(pcSettings.InstrumentID) ? m_Args[0] : pcSettings.InstrumentID;
            AppMode = pcSettings.AppMode;
            return true;
        }

        /// <summary>
        /// Starts the instrument side: the active configuration, the hardware controller (serial
        /// link, dilutor, status poller with power-up in Online mode) and the detector signal
        /// collection.
        /// </summary>
        public static void StartInstrument()
        {
            DebugLog.Add("App: instrument " + InstrumentId + " starting in " + AppMode + " mode.");
            HardwareController.Initialize();
            OnlineSignalDataCollector.Start();
        }

        /// <summary>
        /// Stops what StartInstrument started.
        /// </summary>
        public static void StopInstrument()
        {
            OnlineSignalDataCollector.Stop();
            HardwareController.Cleanup();
        }
    }
}
