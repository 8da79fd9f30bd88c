using CommonUtils;
using System;
using System.IO;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Reflection;
using System.Windows.Input;
using SyviRix;
using NorleZa;
using NorleZa.ButtonControls;
using ComboBox = System.Windows.Controls.ComboBox;
using System.Windows.Markup;

namespace ACA3700Launcher
{
    /// <summary>
    /// Interaction logic for Launcher.xaml
    /// </summary>
    public partial class Launcher : Window,IComponentConnector,IStyleConnector
    {
        /// <summary>
        /// AddConfigWindow object refernce
        /// </summary>
        private ACA3700ASLauncher.AddConfigWindow addcnfgWnd;

        /// <summary>
        /// IconDetails object reference
        /// </summary>
        private IconDetails ico;

        /// <summary>
        /// List of PCSettingsConfig
        /// </summary>
        private List<PCSettingsConfig> m_PCSettingsConfig;

        /// <summary>
        /// Image list
        /// </summary>
        private ObservableCollection<IconDetails> ImageList = new ObservableCollection<IconDetails>();

        /// <summary>
        /// Solid colir brush for button border
        /// </summary>
        static SolidColorBrush m_btnBrdr;

        /// <summary>
        /// Solid colour for highlighted button background
        /// </summary>
        static SolidColorBrush m_bthBkHighlight;

        /// <summary>
        /// Button border thickness for highlighted button
        /// </summary>
        static Thickness m_btnBrdrThknsHighlight;

        /// <summary>
        /// Solid colour for normal button background
        /// </summary>
        static SolidColorBrush m_bthBkNormal;

        /// <summary>
        /// Button border thickness for normal button
        /// </summary>
        static Thickness m_btnBrdrThknsNormal;

        /// <summary>
        /// Image source
        /// </summary>
        ImageSource m_iconImageSource;

        /// <summary>
        /// List of combobox pressed
        /// </summary>
        private List<ComboBoxPairs> cbp = new List<ComboBoxPairs>();


        /// <summary>
        /// Constructor
        /// </summary>
        public Launcher()
        {
            InitializeComponent();
            // The config file path must be set before any GenConfigFile load or save, which first
            // happens in the Loaded handler.
            GenConfigFile.m_filePath = ACA3700DatabasePath.CommonDatabasePath + @"\General Config\GenConfig.cnfg";
            GradientStopCollection titleGradientstops = new GradientStopCollection()
            {
                new GradientStop(Colors.Silver,  0.0),
                new GradientStop(Colors.LightGray, 0.01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1.0),
            };
            TitleBar.Background = new LinearGradientBrush(titleGradientstops, 90);

            GradientStopCollection MainPaneGradientstops = new GradientStopCollection()
            {
                new GradientStop( Colors.LightGray, 0.0),
                new GradientStop( Colors.White, 0.5),
                new GradientStop( Colors.White, 1.0),             
            };

            leftPanel.Background = new LinearGradientBrush(MainPaneGradientstops, 90);
            rightPanel.Background = new LinearGradientBrush(MainPaneGradientstops, 90);

            // Restoring a saved position can fail, for example when the settings are missing, and
            // that must not stop the window from opening.
            try
            {
                this.Left = Properties.Settings.Default.WindowLeft;
                this.Top  = Properties.Settings.Default.WindowTop;
             
            }
            catch { }

            this.Closing+= new System.ComponentModel.CancelEventHandler(Window2_Closing);
            GenUtil.OnMessageShow += GenUtil_OnMessageShow;
            //Button click
            btnAdd.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);
            btnDel.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);
            btnMod.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);
            btnHelp.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);
            btnTrng.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);
            btnUpgrd.OnMouseLDown += new BlockButton._OnMouseDown(OnButton_Click);

        }

        /// <summary>
        /// This method use to set localized strins
        /// </summary>
        private void SetLocalizedStrings()
        {
            labelLanguage.Content = LocalizedStrings.GetLocalizedString("IDS_Language");
            btnAdd.Caption = LocalizedStrings.GetLocalizedString("IDS_ADD");
            btnDel.Caption = LocalizedStrings.GetLocalizedString("IDS_DELETE");
            btnMod.Caption = LocalizedStrings.GetLocalizedString("IDS_MODIFY");
            btnHelp.Caption = LocalizedStrings.GetLocalizedString("IDS_HELP");
            btnTrng.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAINING");
            btnUpgrd.Caption = LocalizedStrings.GetLocalizedString("IDS_UPGRADE");
        }

        /// <summary>
        /// Populate the language combo box
        /// </summary>
        private void PopulateLanguageComboBox()
        {
            LangcomboBox1.Items.Clear(); //clear the exsisting items

            string[] languages = LocalizedStrings.GetLanguagesString().Split('|');

            int iLength = languages.Length;

            List<String> LanguageList = new List<String>();
            //parse for the "|" and ":" string to form the languages list
            for (int i = 0; i <= iLength - 1; i++)
            {
                // Each entry must have the form locale:language. An entry with no ':' throws
                // IndexOutOfRangeException here.
                string[] myStringArray = languages[i].Split(':');
                string strKey = myStringArray[0];// locale
                string strVal = myStringArray[1];// language

                // cbp is never cleared here, unlike the combo box Items. A second call would
                // append duplicate pairs.
                cbp.Add(new ComboBoxPairs(strKey, strVal));

            }

            LangcomboBox1.DisplayMemberPath = "_Value";
            LangcomboBox1.SelectedValuePath = "_Key";

            // Setting ItemsSource while Items holds entries throws, which is why Items is cleared
            // first.
            LangcomboBox1.ItemsSource = cbp;
            // Setting the selected value raises SelectionChanged, which writes the same locale
            // back to the INI file.
            LangcomboBox1.SelectedValue = LocalizedStrings.LastSelectedLocale;

        }

        /// <summary>
        /// Initializes the <see cref="Launcher"/> class.
        /// </summary>
        static Launcher()
        {
            m_btnBrdr = new SolidColorBrush(Colors.Orange);
            m_bthBkHighlight = new SolidColorBrush(Colors.Beige);
            m_bthBkNormal = new SolidColorBrush(Colors.Transparent);
            m_btnBrdrThknsHighlight = new Thickness(2.0);
            m_btnBrdrThknsNormal = new Thickness(0.0);
        }

        /// <summary>
        /// Method to store the dialog width and hieght on closing
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Even argument</param>
        void Window2_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Failing to save the position is ignored so that the window still closes.
            try
            {
                Properties.Settings.Default.WindowLeft = this.Left;
                Properties.Settings.Default.WindowTop = this.Top ;
                Properties.Settings.Default.Save();

            }
            catch
            {
            }

        }

      
        /// <summary>
        /// Button Add Click event handler
        /// </summary>
        private void OnAdd()
        {
            EditInstrument(false);
        }

        /// <summary>
        /// Button Modify Click event handler
        /// </summary>
        private void OnModify()
        {
            EditInstrument(true);
        }

        /// <summary>
        /// Button Delete Clicked event handler
        /// </summary>
        private void Ondelete()
        {
            if (myLstBx.SelectedIndex == -1)
            {
                
                CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_NO_INSTR_SELECTED"));
                return;
            }
            // The selected index is used directly as an index into m_PCSettingsConfig. This only
            // holds because ReloadData adds list items in the same order as that list.
            if (false == GenConfigFile.RemoveInstrument(m_PCSettingsConfig[myLstBx.SelectedIndex]))
            {
                CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_REMOVE_INSTRUMENT"));
                return;
            }
            CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_INSTRUMENT_REMOVED"));
            ReloadData();

        }

        /// <summary>
        /// Button close click event handler
        /// </summary>
        /// <param name="sender">Sender object</param>

        void btnClose_OnClick(object sender)
        {
            Close();
        }

        /// <summary>
        /// Method to edit instrument
        /// </summary>
        /// <param name="modify">Modify falg</param>
        private void EditInstrument(bool modify)
        {
            if (modify && myLstBx.SelectedIndex == -1)
            {
                   CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_NO_INSTR_SELECTED_CONFIG"));
                return;
            }

            addcnfgWnd = new ACA3700ASLauncher.AddConfigWindow();
            addcnfgWnd.Owner = this;
            addcnfgWnd.ModifyExisting = modify;
            if (modify)
            {
                // The modify dialog gets the config entry at the selected index; list order
                // matches m_PCSettingsConfig.
                addcnfgWnd.PCSettingsConfig = m_PCSettingsConfig[myLstBx.SelectedIndex];
            }
            addcnfgWnd.ShowDialog();
            // The list is reloaded after every dialog close, whether or not anything was saved, so
            // it always shows the file's current contents.
            ReloadData();
        }

        /// <summary>
        /// Window loaded event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Routed event argument</param>

        private void myWindow2_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = GenConfigFile.GetBitmapsPath();
                m_iconImageSource = new BitmapImage(new Uri(path + @"\" + "3700 - System.png"));
                LocalizedStrings.LocalizedHashTable = LocalizedStrings.GetLocalizedHashTableData();

                // If the localized strings cannot be loaded, the method returns before setting
                // captions, the language list, the images or the icon. ReloadData is skipped too,
                // so the list stays empty.
                if (LocalizedStrings.LocalizedHashTable == null)
                {
                    CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_LOCAL_FILE_OPEN"));
                    return;
                }

                LocalizedStrings.LastSelectedLocale = LocalizedStrings.GetLastSelectedLocale();
                SetLocalizedStrings();
                PopulateLanguageComboBox(); //populate the language combo box

                titleLogo.ImagePath = path + @"\" + "PELSATRA Logo.png";
                titleLogo.Caption = "FlowView";
                titleLogo.CaptionFontSize = 22;
                titleLogo.TagLine = "FlowSolution 3700 Analyzer Launcher";
                titleLogo.TagFontSize = 11;
                titleLogo.FontColor = Color.FromRgb(11, 86, 151);
                titleLogo.TagLineColor = Color.FromRgb(0, 174, 239);
                this.Title = "Flow Solution 3700 Analyzer Launcher";

                btnClose.ImagePath = path + @"\" + "close.png";               
                btnAdd.ImagePath = path + @"\" + "add.png";
                btnDel.ImagePath = path + @"\" + "remove.bmp";
                btnMod.ImagePath = path + @"\" + "config.bmp";
                btnHelp.ImagePath = path + @"\" + "IconHelp.gif";
                btnTrng.ImagePath = path + @"\" + "IconPlay.bmp";
                btnUpgrd.ImagePath = path + @"\" + "UpgradeIcon.bmp";

                path += @"\" + "PELSATRA Logo.ico";

                // The first frame of the .ico is used as the window icon.
                BitmapFrame icon = new IconBitmapDecoder(new Uri(path, UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default).Frames[0];
                this.Icon = icon;
                // This runs inside the try, so a failure here is silently ignored and ReloadData
                // below still runs.
                UpdateTemperatureFieldToConfigFiles();
            }
            catch
            {
            }
            // This sits outside the try so the instrument list is still filled when loading images
            // or icons fails.
            ReloadData();

        }

        /// <summary>
        /// Update temperature field to config file
        /// </summary>
        private void UpdateTemperatureFieldToConfigFiles()
        {
            // A single field instance is added to both layout files.
            TALRARIO.View.UserPreference.ResultField temperatureResultField = new TALRARIO.View.UserPreference.ResultField(true,
            TALRARIO.View.UserPreference.ResultFieldEnum.Temperature, "Temperature");
            temperatureResultField.DisplayIndex = 21;
            temperatureResultField.ClassId = TALRARIO.View.UserPreference.ClassId.SequenceRow;
            temperatureResultField.DefaultAlignment = System.Drawing.StringAlignment.Far;
            temperatureResultField.Width = 60;
            temperatureResultField.PropertyName = "Temperature";

            FileDbHandler.BinaryData viewChannelConfigBinaryFile = new FileDbHandler.BinaryData(ACA3700DatabasePath.CommonDatabasePath + "\\UserPreference\\ViewResultsChannelTable.cnfg");
            String strError = String.Empty;
            viewChannelConfigBinaryFile.Load(ref strError);

            // DataList is expected to be a List<object> whose first element is the list of result
            // fields. An empty or differently shaped file throws here, and the caller's catch
            // swallows it.
            TALRARIO.View.UserPreference.ResultField existingTemperatureField = ((List<TALRARIO.View.UserPreference.ResultField>)viewChannelConfigBinaryFile.DataList[0]).
                FirstOrDefault(o => o.PropertyName == "Temperature");

            // The temperature column is added only when the saved layout has exactly 21 fields and
            // none of them has the property name "Temperature". This makes the step run at most
            // once per file; a layout of any other length is left as it is. The new field takes
            // display index 21, the slot just after the existing 21 entries.
            if (((List<TALRARIO.View.UserPreference.ResultField>)viewChannelConfigBinaryFile.DataList[0]).Count == 21 && existingTemperatureField == null)
            {
                ((List<TALRARIO.View.UserPreference.ResultField>)viewChannelConfigBinaryFile.DataList[0]).Add(temperatureResultField);
                viewChannelConfigBinaryFile.Save(ref strError);
            }

            FileDbHandler.BinaryData runSamplesChannelConfigBinaryFile = new FileDbHandler.BinaryData(ACA3700DatabasePath.CommonDatabasePath + "\\UserPreference\\RunSamplesChannelTable.cnfg");
            strError = String.Empty;
            runSamplesChannelConfigBinaryFile.Load(ref strError);

            existingTemperatureField = null;
            // The same check is done for the run-samples layout, independently of the view layout,
            // so either file can be upgraded alone.
            existingTemperatureField = ((List<TALRARIO.View.UserPreference.ResultField>)runSamplesChannelConfigBinaryFile.DataList[0]).
                FirstOrDefault(o => o.PropertyName == "Temperature");

            if (((List<TALRARIO.View.UserPreference.ResultField>)runSamplesChannelConfigBinaryFile.DataList[0]).Count == 21 && existingTemperatureField == null)
            {
                ((List<TALRARIO.View.UserPreference.ResultField>)runSamplesChannelConfigBinaryFile.DataList[0]).Add(temperatureResultField);
                runSamplesChannelConfigBinaryFile.Save(ref strError);
            }
        }

        /// <summary>
        /// Get Application Directory
        /// </summary>
        /// <returns></returns>
        public static string GetAppPath()
        {
            string appPath = Assembly.GetExecutingAssembly().Location;

            return appPath;
        }

        /// <summary>
        /// Get application directory
        /// </summary>
        /// <returns></returns>
        public static string GetAppDirectory()
        {
            string path = GetAppPath();

            // Everything before the last backslash of the assembly location is returned. With no
            // backslash the result is empty, and the exe paths built from it become relative.
            int nIndex = path.LastIndexOf("\\");
            if (nIndex >= 0)
            {
                return path.Substring(0, nIndex);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Quote a value so that it is passed as a single command line argument
        /// </summary>
        /// <param name="value">Argument value</param>
        /// <returns>Quoted argument</returns>
        private static string QuoteArgument(string value)
        {
            // A null value gives back null, not an empty quoted string.
            if (value == null)
                return null;

            // Any run of backslashes that comes right before a quote is doubled, and the quote
            // itself is escaped. Under the usual Windows argument rules the backslashes then come
            // through as typed and the quote stays inside the argument. For example a\"b becomes
            // a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Backslashes at the end of the value are doubled so that they do not escape the
            // closing quote added below. For example C:\dir\ becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Reload data
        /// </summary>
        private void ReloadData()
        {
            // Both collections are cleared before reloading so that list indexes line up with the
            // newly loaded m_PCSettingsConfig.
            ImageList.Clear();
            myLstBx.Items.Clear();
            GenConfigFile.LoadFromFile(out m_PCSettingsConfig);
            foreach (PCSettingsConfig inst in m_PCSettingsConfig)
            {
                AddInstrumentInList(inst);
            }
        }

        /// <summary>
        /// Method to add instrument in list 
        /// </summary>
        /// <param name="instrument">PCSetting object</param>
        private void AddInstrumentInList(PCSettingsConfig instrument)
        {
            ico = new IconDetails(instrument.InstrumentID,
                                            m_iconImageSource,
                                            instrument.PortName,
                                            instrument.BaudRate);
            ImageList.Add(ico);
            myLstBx.Items.Add(ico);
        }

        /// <summary>
        /// image mouse left clicked event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Mouse button argument</param>
        private void imgIcon_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Mouse enter event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Mouse event argument</param>
        private void brdr_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border brdr = (Border)sender;
            brdr.BorderBrush = m_btnBrdr;
            brdr.Background = m_bthBkHighlight;
            brdr.BorderThickness = m_btnBrdrThknsHighlight;
        }

        /// <summary>
        /// Mouse leave event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Mouse event argument</param>
        private void brdr_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border brdr = (Border)sender;
            brdr.BorderThickness = m_btnBrdrThknsNormal;
            brdr.Background = m_bthBkNormal;
        }

        /// <summary>
        /// item in the list box double click event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Mouse button argument</param>
        private void myLstBx_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string strAppPath = GetAppDirectory() + "\\TALRARIO.exe";

                // The no-selection check happens before Process.Start, so only launch failures
                // reach the catch.
                if (myLstBx.SelectedIndex < 0)//No item selected in the list box
                {
                    CommonUtils.CommonMessageBoxPosition.CenterMessageBoxToParent(Application.Current.MainWindow);
                    System.Windows.MessageBox.Show(LocalizedStrings.GetLocalizedString("MSG_NO_INSTRU_SEL_PLS_SEL"), LocalizedStrings.GetLocalizedString("MSG_LAUNCH_INSTRUMENT"), MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                // The instrument ID is passed as a single quoted argument, so an ID with spaces or
                // quotes still reaches TALRARIO.exe as one argument.
                System.Diagnostics.Process.Start(strAppPath, QuoteArgument(m_PCSettingsConfig[myLstBx.SelectedIndex].InstrumentID));
            }
            catch (Exception)
            {
                CommonUtils.CommonMessageBoxPosition.CenterMessageBoxToParent(Application.Current.MainWindow);
                System.Windows.MessageBox.Show(LocalizedStrings.GetLocalizedString("MSG_FAIL_LAUNCH_INSTRUMENT"), LocalizedStrings.GetLocalizedString("IDS_Error"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Image mouse left clicked event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Mouse button argument</param>
        private void imgIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the icon image launches the instrument, the same as a double-click
            // on the list.
            if (e.ClickCount == 2)
                myLstBx_MouseDoubleClick(sender, e);
        }

        /// <summary>
        /// Window mouse left clicked event handler
        /// </summary>

        private void Window2_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
           // The window has no system title bar (WindowStyle None), so dragging anywhere with the
           // left button moves it.
           if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Window mouse left button released event handler
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Input event argument</param>
        private void Window2_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// Button upgradation clicked event handler
        /// </summary>
        private void OnUpgrade()
        {
            if (myLstBx.SelectedIndex < 0)
            {
                  CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_INSTRUMENT"));
                return;
            }

            try
            {
                // The upgrader gets the instrument ID quoted the same way as the main analyzer.
                System.Diagnostics.Process.Start(GetAppDirectory() + "\\SyneTra.exe",
                       QuoteArgument(m_PCSettingsConfig[myLstBx.SelectedIndex].InstrumentID));
            }
            catch
            {
                CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_TO_UPGRADER_APP"));
            }
        }

        /// <summary>
        /// Button Training click event handler
        /// </summary>
        private void OnTraining()
        {
            ACA3700ASLauncher.DialogTraining objDialogTraining = new ACA3700ASLauncher.DialogTraining();
            objDialogTraining.ShowDialog();
        }

        /// <summary>
        /// Button Help clicked event handler
        /// </summary>
        private void OnHelp()
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                // The manual path uses the locale saved in the INI file, so each language gets its
                // own Help subfolder.
                string strPath = GenConfigFile.GetCommonDataPath() + "\\Help\\"+ LocalizedStrings.GetLastSelectedLocale() +"\\ACA3700_Users_Manual.pdf";
                p.StartInfo = new System.Diagnostics.ProcessStartInfo(strPath);
                p.Start();

            }
            catch (Exception ex)
            {
                CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_TO_HELP") + ex.Message);
            }
        }

        /// <summary>
        /// Reports logs clicked event handler
        /// </summary>
        private void OnReportsLogs()
        {
        }

        /// <summary>
        /// Security auditing
        /// </summary>
        private void OnSecurityAuditing()
        {

        }

        /// <summary>
        /// Button backup data clicked event handler
        /// </summary>
        private void OnBackupData()
        {

        }

        /// <summary>
        /// Window On Button Click Event
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="caption">Object caption</param>
        private void OnButton_Click(object sender, String caption)
        {
            string btnName = "";
            // The exact runtime type is compared, so subclasses of BlockButton or ButtonControl
            // fall through to an empty name and nothing happens.
            if (sender.GetType() == typeof(BlockButton))
            {
                btnName = ((BlockButton)sender).Name;
            }
            else if (sender.GetType() == typeof(ButtonControl))
            {
                btnName = ((ButtonControl)sender).Name;
            }
           
            // Dispatch goes by the x:Name of the control. Renaming a button in XAML without
            // changing the matching case silently disables it.
            switch (btnName)
            {
                case "btnAdd":
                    OnAdd();
                    break;
                case "btnDel":
                    Ondelete();
                    break;
                case "btnMod":
                    OnModify();
                    break;
                case "btnHelp":
                    OnHelp();
                    break;
                case "btnTrng":
                    OnTraining();
                    break;
                case "btnUpgrd":
                    OnUpgrade();
                    break;
                case "btnReportsLogs":
                    OnReportsLogs();
                    break;
                case "btnSecurityAuditing":
                    OnSecurityAuditing();
                    break;
                case "btnBackupData":
                    OnBackupData();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Get message show 
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="wnd">Window argument</param>
        /// <param name="eMsgType">Message type argument</param>
        /// <param name="strMsg">Message strings</param>
        /// <returns></returns>
        private MessageBoxResult GenUtil_OnMessageShow(object sender, Window wnd, GenUtil.MessageType eMsgType, string strMsg)
        {
            DialogMessageBox messageBox = new DialogMessageBox();
            messageBox.BitmapPath = GenConfigFile.GetBitmapsPath();
            messageBox.MessageBoxHeader = LocalizedStrings.GetLocalizedMessageHeader(eMsgType.ToString());
            messageBox.MessageBoxType = eMsgType;
            messageBox.Message = strMsg;
            messageBox.Owner = (wnd == null) ? Application.Current.MainWindow : wnd;
            messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            messageBox.Topmost = true;
            messageBox.ShowDialog();
            return messageBox.Result;
        }

        /// <summary>
        /// On changing locale
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Selection argument</param>
       
        private void LangcomboBox1_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // This throws if the selection becomes null, for example when the item source is
            // reset.
            ComboBoxPairs cbpselect = LangcomboBox1.SelectedItem as ComboBoxPairs;
            string strKey = cbpselect._Key;
            string strVal = cbpselect._Value;

            // The choice is written to the INI file so it is used on the next start. Captions
            // already shown are not refreshed.
            LocalizedStrings.IniWriteValue("LOCALE", "LANGUAGE", strKey);//write to File

            LocalizedStrings.LastSelectedLocale = strKey;
        }

	}

    /// <summary>
    /// Icon details
    /// </summary>
    class IconDetails
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public System.Windows.Media.ImageSource Image
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the port.
        /// </summary>
        /// <value>
        /// The name of the port.
        /// </value>
        public string PortName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the baud rate.
        /// </summary>
        /// <value>
        /// The baud rate.
        /// </value>
        public int BaudRate
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconDetails"/> class.
        /// </summary>
        public IconDetails()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconDetails"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="image">The image.</param>
        /// <param name="portName">Name of the port.</param>
        /// <param name="baudRate">The baud rate.</param>
        public IconDetails(String title, ImageSource image, string portName, int baudRate)
        {
            Title = title;
            Image = image;
            PortName = portName;
            BaudRate = baudRate;
        }
    }

    /// <summary>
    /// Combo box pairs
    /// </summary>
    public class ComboBoxPairs
    {
        /// <summary>
        /// Gets or sets the _ key.
        /// </summary>
        /// <value>
        /// The _ key.
        /// </value>
        public string _Key
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the _ value.
        /// </summary>
        /// <value>
        /// The _ value.
        /// </value>
        public string _Value
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboBoxPairs"/> class.
        /// </summary>
        /// <param name="_key">The _key.</param>
        /// <param name="_value">The _value.</param>
        public ComboBoxPairs(String _key, String _value)
        {
            _Key = _key;
            _Value = _value;
        }
    }


}
