/*
 * A settings panel that edits two debug-logging options of a PCSettingsConfig object: whether
 * logging is on, and the log file name. Assigning DataSource copies the object's values into a
 * checkbox and a text box. The text box filter rejects characters that are invalid in file names
 * by restoring the last accepted text. IsDataChanged compares the controls with the bound object,
 * and Save writes them back, applies the active online configuration to the file and calibration
 * loggers, and saves that configuration to file. DataSource must be set before IsDataChanged or
 * Save runs, because both read it.
 */
using SyviRix;
using CommonUtils;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlConfigPCSettings.xaml
    /// </summary>
    public partial class ControlConfigPCSettings : UserControl
    {
        private ACA3700Config.PCSettingsConfig m_DataSource;
        /// <summary>
        /// Last text that passed the file-name filter; it is put back into the text box when an
        /// invalid character is typed.
        /// </summary>
        string debugLogName = string.Empty;
        public ControlConfigPCSettings()
        {
            InitializeComponent();
            SetLocalizedStrings();
            btnSave.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Save.png";
            txtbxCnfgDiagnosticsDebugPath.TextChanged += TxtbxCnfgDiagnosticsDebugPath_TextChanged;
        }

        private void TxtbxCnfgDiagnosticsDebugPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A file name with a path separator, such as "run\log.txt", is rejected because '\' is
            // an invalid file-name character, so the name cannot point into a subfolder of the
            // Logs folder used by Save.
            if (txtbxCnfgDiagnosticsDebugPath.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("IDS_INVALID_LOG_NAME"));
                // Setting Text raises TextChanged again; the restored text passed the filter
                // before, so that second pass takes the else branch.
                txtbxCnfgDiagnosticsDebugPath.Text = debugLogName;
                txtbxCnfgDiagnosticsDebugPath.SelectAll();
            }
            else
            {
                debugLogName = txtbxCnfgDiagnosticsDebugPath.Text;
            }

        }

        /// <summary>
        /// Set all localized strings
        /// </summary>
        private void SetLocalizedStrings()
        {
            chkbxCnfgDiagnosticDebugPath.Content = LocalizedStrings.GetLocalizedString("IDS_Enable_Log");
        }

        public ACA3700Config.PCSettingsConfig DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                // The setter refreshes the controls at once, so a null value fails inside
                // UpdateDisplay.
                UpdateDisplay();
            }
        }

        private void UpdateDisplay()
        {
            chkbxCnfgDiagnosticDebugPath.IsChecked = m_DataSource.EnableDebugLog;
            txtbxCnfgDiagnosticsDebugPath.Text = m_DataSource.DebugLogPath;
            // Syncs the filter's fallback with the loaded value, so a later invalid edit reverts
            // to the loaded name rather than to an empty string.
            debugLogName = txtbxCnfgDiagnosticsDebugPath.Text;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Whether any data has changed?
        /// </summary>
        public bool IsDataChanged()
        {
            // Either a checkbox or a text difference counts as a change; the text comparison is
            // exact and case-sensitive.
            if ((m_DataSource.EnableDebugLog != chkbxCnfgDiagnosticDebugPath.IsChecked.Value) ||
                (m_DataSource.DebugLogPath != txtbxCnfgDiagnosticsDebugPath.Text))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Save Data.
        /// </summary>
        public bool Save()
        {
            m_DataSource.EnableDebugLog = chkbxCnfgDiagnosticDebugPath.IsChecked.Value;
            m_DataSource.DebugLogPath = txtbxCnfgDiagnosticsDebugPath.Text;

            // The logger settings below are read from the active online configuration, not from
            // m_DataSource.
            ACA3700Config.PCSettingsConfig config = OnlineActiveConfig.ConfigData.PCSettings;
            FileDbHandler.DebugLog.EnableLogging = config.EnableDebugLog;
            // Example: with an instrument database path of D:\Db and a DebugLogPath of debug.txt,
            // the log file becomes D:\Db\Logs\debug.txt.
            FileDbHandler.DebugLog.FilePath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\"
                                                +"Logs\\"+ config.DebugLogPath;
            CalibrationCalculator.Calibration.EnableLogging = config.EnableDebugLog;
            OnlineActiveConfig.Instance.SaveToFile();
            // Returns true on every path; a failure would surface as an exception, not as false.
            return true;
        }

        private void BlockButton_OnMouseLUp(object sender, string caption)
        {
            // Saves only when the controls differ from the bound object, so an unchanged panel
            // does not rewrite the configuration file.
            if (IsDataChanged() == true)
            {
                Save();
            }
        }
    }
}
