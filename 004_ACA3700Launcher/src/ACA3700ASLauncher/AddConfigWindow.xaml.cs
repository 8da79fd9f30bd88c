/*
 * Shows a WPF dialog where the user enters an analyzer ID and picks an analyzer serial port and a
 * dilutor port, then writes them into a PCSettingsConfig and adds or updates that instrument
 * through GenConfigFile. Before showing the window, the caller sets ModifyExisting and
 * PCSettingsConfig, because wndConfig_Loaded calls Initialize, which fills the port lists and
 * copies the config into the controls only once. Saving runs SaveData then Save, which validates
 * the input, copies the control values back into the config, sets the application mode and
 * persists. Closing compares the controls with the config and offers to save. While loaded, the
 * window handles GenUtil.OnMessageShow so GenUtil messages appear as DialogMessageBox windows.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports; //SerialPort.GetPortNames()
using System.Windows.Media;
using SyviRix;
using CommonUtils;
using NorleZa;
using NorleZa.ButtonControls;


namespace ACA3700ASLauncher
{
    /// <summary>
    /// Interaction logic for AddConfigWindow.xaml
    /// </summary>
    public partial class AddConfigWindow : Window
    {
        #region Members
        /// <summary>
        /// When true, the ID box is read-only and Save calls UpdateInstrument. When false, Save
        /// calls AddInstrument and then creates a default instrument database.
        /// </summary>
        private bool m_modifyExisting;

        //String List for each Dropping
        List<string> strLstLanguage;
        /// <summary>
        /// Source for the analyzer port combo box: present serial ports followed by "Offline".
        /// </summary>
        List<string> strLstPortNumbers;
        /// <summary>
        /// Source for the dilutor port combo box: present serial ports followed by "None".
        /// </summary>
        List<string> strLstDilPortNumbers;
        List<string> strLstBaudRate;

        private string m_strHeaderTitle;

        /// <summary>
        /// Recreated on every Advanced click.
        /// </summary>
        ACA3700Launcher.AdvancedAddConfigWindow advancedAddConfigWindow;

        /// <summary>
        /// The config this dialog edits: UpdateDisplay reads it into the controls and Save writes
        /// the controls back into it.
        /// </summary>
        private PCSettingsConfig m_PCSettingsConfig;

        #endregion      //Members

        #region Properties

        /// <summary>
        /// Flag to indicate that we modifying an existing instrument settings
        /// </summary>
        public bool ModifyExisting
        {
            get { return m_modifyExisting; }
            set { m_modifyExisting = value; }
        }

        /// <summary>
        /// Assign before the window loads; a later assignment is not shown, since UpdateDisplay
        /// runs only from Initialize.
        /// </summary>
        public PCSettingsConfig PCSettingsConfig
        {
            get { return m_PCSettingsConfig; }
            set { m_PCSettingsConfig = value; }
        }

        public string HeaderTitle
        {
            get { return m_strHeaderTitle; }
            // Also writes txtHeader, which exists once InitializeComponent has run in the
            // constructor.
            set { m_strHeaderTitle = value; txtHeader.Text = value; }
        }

        #endregion      //Properties

        #region Constructor
        public AddConfigWindow()
        {
            InitializeComponent();

            // Set the localized string for the Configure screen
            SetLocalizedStrings();

            // Gives the dialog a config to edit if the caller never assigns one.
            m_PCSettingsConfig = new PCSettingsConfig();

            // hook up the window closing event so we can check for data modification
            this.Closing += new System.ComponentModel.CancelEventHandler(AddConfigWindow_Closing);

            // Loaded and Unloaded form a pair that adds and removes this window's handler on the
            // static GenUtil event, so the handler is attached only while the window is loaded.
            this.Loaded += new RoutedEventHandler(AddConfigWindow_Loaded);
            this.Unloaded += new RoutedEventHandler(AddConfigWindow_Unloaded);

            PrepareTitleBar();
        }

        #endregion      //Contructor

        #region Private Methods

        private void SetLocalizedStrings()
        {
            this.wndConfig.Title = LocalizedStrings.GetLocalizedString("IDS_ANALYZERCONFIG");
            this.lbAnalyzerID.Content = LocalizedStrings.GetLocalizedString("IDS_ANALYZERID");
            this.lbPortNumber.Content = LocalizedStrings.GetLocalizedString("IDS_PORT");
            this.btnCancel.Content = LocalizedStrings.GetLocalizedString("IDS_CANCELCONFIG");
            this.btnAdvance.Content = LocalizedStrings.GetLocalizedString("IDS_ADVANCEDCONFIG");
            this.lbDilPortNumber.Content = LocalizedStrings.GetLocalizedString("IDS_Dilutor_Port");
            this.grpDilutor.Header = LocalizedStrings.GetLocalizedString("IDS_Dilutor");
        }

        private void PrepareTitleBar()
        {
            // With the 90 degree angle the gradient runs top to bottom: silver edges, light gray
            // just inside them and a solid white band from 0.4 to 0.6.
            GradientStopCollection titleGradientStops = new GradientStopCollection
            {
                new GradientStop(Colors.Silver, 0.0),
                new GradientStop(Colors.LightGray, .01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1)
            };

            this.grdHeader.Background = new LinearGradientBrush(titleGradientStops, 90.0);
            this.txtHeader.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190));
            this.txtHeader.FontSize = 17;

            this.imgClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
            this.imgClose.OnClick += new TitleBarButton._OnClick(imgClose_OnClick);            
        }

        void imgClose_OnClick(object sender)
        {
            this.Close();
        }

        void AddConfigWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in AddConfigWindow_Loaded.
            GenUtil.OnMessageShow -= new GenUtil._OnMessageShow(GenUtil_OnMessageShow);
        }

        void AddConfigWindow_Loaded(object sender, RoutedEventArgs e)
        {
            GenUtil.OnMessageShow += new GenUtil._OnMessageShow(GenUtil_OnMessageShow);
        }

        //Added a message window.
        private MessageBoxResult GenUtil_OnMessageShow(Object sender, Window wnd, GenUtil.MessageType eMsgType, string strMsg)
        {
            // The header text is looked up by the message type's name.
            DialogMessageBox msg = new DialogMessageBox()
            {
                BitmapPath = GenConfigFile.GetBitmapsPath(),
                MessageBoxHeader = SyviRix.LocalizedStrings.GetLocalizedMessageHeader(eMsgType.ToString()),
                MessageBoxType = eMsgType,
                Message = strMsg
            };

            // With a null window the dialog is owned by the application's main window, so
            // CenterOwner still has an owner to center on.
            msg.Owner = wnd == null ? Application.Current.MainWindow : wnd;

            msg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            msg.Topmost = true;
            msg.ShowDialog();

            // The button the user pressed goes back to whoever raised OnMessageShow.
            return msg.Result;
        }

        /// <summary>
        /// If nothing changed, the window closes with no prompt. Yes saves and keeps the window
        /// open if saving fails. No closes and discards the edits. Cancel keeps the window open,
        /// and any other result lets it close.
        /// </summary>
        void AddConfigWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // checks for changed data
            if (IsDataChanged() == true)
            {
                MessageBoxResult res = GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_CHANGES_FOUND_SAVE"));
                switch (res)
                {
                    case MessageBoxResult.Yes:
                        // save the data
                        if (SaveData() == false)
                        {
                            e.Cancel = true;        //  stop window from closing
                        }
                        break;
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Cancel:
                        e.Cancel = true;        //  stop window from closing
                        break;
                }

            }
        }

        private void wndConfig_Loaded(object sender, RoutedEventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Builds the combo box sources and then fills the controls from PCSettingsConfig. For a
        /// new instrument it then replaces the port selections with defaults.
        /// </summary>
        private void Initialize()
        {        
            strLstBaudRate = new List<string>();
            strLstPortNumbers = new List<string>();
            strLstLanguage = new List<string>();
            strLstDilPortNumbers = new List<string>();

            strLstBaudRate.Add("9600");
            strLstBaudRate.Add("38400");
            strLstBaudRate.Add("57600");

            // GetPortNames lists only the ports present now. With COM1 and COM3 the list is COM1,
            // COM3, Offline. With no ports it is just Offline, so index 0 below selects Offline.
            strLstPortNumbers = new List<string>(SerialPort.GetPortNames());
            strLstPortNumbers.Add("Offline");


            cbPortNumbers.ItemsSource = strLstPortNumbers;

            strLstDilPortNumbers = new List<string>(SerialPort.GetPortNames());
            strLstDilPortNumbers.Add("None");

            cbDilPortNumbers.ItemsSource = strLstDilPortNumbers;

            tbAnalyzerID.IsReadOnly = this.ModifyExisting;

            // update display
            UpdateDisplay();

            if (this.ModifyExisting == false)
            {
                cbPortNumbers.SelectedIndex = 0;
                cbDilPortNumbers.SelectedIndex = cbDilPortNumbers.Items.Count - 1;
                tbAnalyzerID.Focus();
            }

            this.btnSave.Content = ModifyExisting == true ? LocalizedStrings.GetLocalizedString("IDS_SAVECONFIG") : LocalizedStrings.GetLocalizedString("IDS_ADD");
            this.HeaderTitle = ModifyExisting == true ? LocalizedStrings.GetLocalizedString("IDS_ADD_MODIFY_ANALYZER") : LocalizedStrings.GetLocalizedString("IDS_ADD_NEW_ANALYZER");

        }

        private void UpdateDisplay()
        {
            tbAnalyzerID.Text = PCSettingsConfig.InstrumentID;
            // If the saved port name is no longer in the list (for example, a device was
            // unplugged), the selection stays empty and Save reports the port as missing.
            cbPortNumbers.SelectedItem = PCSettingsConfig.PortName;
            // Writes "None" into the config itself, so an empty dilutor port matches the "None"
            // entry in the combo box.
            if (String.IsNullOrEmpty(PCSettingsConfig.DilutorPortName))
            {
                PCSettingsConfig.DilutorPortName = "None";                
            }
            cbDilPortNumbers.SelectedItem = PCSettingsConfig.DilutorPortName;
        }

        /// <summary>
        /// Save the current information into the PCSettingsConfig property and close the dialog.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            if (SaveData())
            {
                // close dialog
                this.Close();
            }
        }

        /// <summary>
        /// Wraps Save and shows an error or a success message. If Save fails without setting
        /// errMsg, for example when the config file call returns false, errMsg stays "" and the
        /// error shows only the MSG_FAIL_SAV_DATA text.
        /// </summary>
        private bool SaveData()
        {
            String errMsg = "";
            if (Save(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV_DATA") + errMsg);
                return false;
            }

            //if no error
            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_CHANGES_SAVED"));

            return true;
        }

        /// <summary>
        /// The checks run in order: the ID, a selection in both boxes, then distinct ports. Only
        /// after all three pass is any config field changed. The fields are already updated before
        /// the GenConfigFile call, so they keep the new values even when that call returns false.
        /// </summary>
        public bool Save(ref string errMsg)
        {
            if (IsValidInstrumentID() == false)
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_INSTRUMENT_ID_INVALID");
                return false;
            }
            // Both combo boxes are filled from the same port list, so one physical port can be
            // chosen twice. "Offline" and "None" never match each other, so an offline analyzer
            // with no dilutor still passes. Both boxes must have a selection before saving.
            if (cbPortNumbers.SelectedItem == null || cbDilPortNumbers.SelectedItem == null)
            {
                errMsg = LocalizedStrings.GetLocalizedString("IDS_PORT");
                return false;
            }
            if (cbPortNumbers.SelectedItem.ToString().Equals(cbDilPortNumbers.SelectedItem.ToString()))
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_INSTRUMENT_SAME_PORTS");
                return false;
            }

            if (PCSettingsConfig.InstrumentID != tbAnalyzerID.Text.ToString())
            {
                PCSettingsConfig.InstrumentID = tbAnalyzerID.Text.ToString();
            }

            // The language comes from the locale last chosen in LocalizedStrings, not from any
            // control on this dialog.
            if (PCSettingsConfig.Language != SyviRix.LocalizedStrings.LastSelectedLocale)
            {
                PCSettingsConfig.Language = SyviRix.LocalizedStrings.LastSelectedLocale;
            }
            if (PCSettingsConfig.PortName != cbPortNumbers.SelectedItem.ToString())
            {
                PCSettingsConfig.PortName = cbPortNumbers.SelectedItem.ToString();
            }
            if (PCSettingsConfig.DilutorPortName != cbDilPortNumbers.SelectedItem.ToString())
            {
                PCSettingsConfig.DilutorPortName = cbDilPortNumbers.SelectedItem.ToString();
            }


            // Only the exact "Offline" entry gives Offline mode. Every real port gives Online, and
            // the dilutor port plays no part.
            if (PCSettingsConfig.PortName == "Offline")
            {
                PCSettingsConfig.AppMode = PCSettingsConfig.ApplicationMode.Offline;
            }
            else
            {
                PCSettingsConfig.AppMode = PCSettingsConfig.ApplicationMode.Online;
            }

            // Save this data to the config file
            if (ModifyExisting == true)
            {
                // update
                if (GenConfigFile.UpdateInstrument(PCSettingsConfig) == false)
                {
                    return false;
                }
            }
            else
            {
                // add new 
                if (GenConfigFile.AddInstrument(PCSettingsConfig) == false)
                {
                    return false;
                }
                // save the database
                ACA3700DatabasePath.CreateDefaultInstrumentDatabase(PCSettingsConfig.InstrumentID);
            }

            return true;
        }

        /// <summary>
        /// Compares only the analyzer ID and the analyzer port. A changed dilutor port alone
        /// returns false, so closing does not prompt for it. An empty port selection counts as
        /// unchanged. After a successful Save both values match the controls, so the Close in
        /// btnSave_Click passes without a prompt.
        /// </summary>
        public bool IsDataChanged()
        {
            // check for changed data
            if ((PCSettingsConfig.InstrumentID != this.tbAnalyzerID.Text.ToString()) ||
                (this.cbPortNumbers.SelectedItem != null &&
                 PCSettingsConfig.PortName != this.cbPortNumbers.SelectedItem.ToString())
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The ID must be non-empty and contain no space character. "AB 12" fails, while other
        /// whitespace such as a tab is not checked.
        /// </summary>
        public bool IsValidInstrumentID()
        {
            if (this.tbAnalyzerID.Text == string.Empty)
            {
                return false;
            }
            if (this.tbAnalyzerID.Text.IndexOf(' ') >= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Cancel modification and close dialog.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window, so AddConfigWindow_Closing still runs and
            // may offer to save.
            this.DialogResult = false;
        }

        /// <summary>
        /// Display Advanced Add Config Window when clicking Advanced button
        /// </summary>
        private void btnAdvance_Click(object sender, RoutedEventArgs e)
        {
            // Opens an owned modal window with the current ID text and this config's chassis
            // configs. The ID is read from the text box, so an unsaved edit is passed along too.
            advancedAddConfigWindow = new ACA3700Launcher.AdvancedAddConfigWindow();
            advancedAddConfigWindow.tbAnalyzerID.Text = this.tbAnalyzerID.Text;
            advancedAddConfigWindow.ChassisConfig = PCSettingsConfig.ChassisConfigs;
            advancedAddConfigWindow.Owner = this;
            advancedAddConfigWindow.ShowDialog();

        }
        #endregion  // Private Methods

    }
}
