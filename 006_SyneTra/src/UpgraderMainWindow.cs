#region     Using directives
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SyviRix;
using SyneTra.Controller;
using SyneTra.Model;
using SyneTra.View;
using CommonUtils;
using NorleZa;
using NorleZa.ButtonControls;
using NorleZa.LogoControl;
using System.Windows.Controls;
using System.Reflection;

#endregion     Using directives



namespace SyneTra
{
    /// <summary>
    /// Main window of the firmware upgrader. Lets the user select an
    /// upgrade package and shows the upgrade status of each PIC.
    /// </summary>
    public partial class UpgraderMainWindow : Window
    {
        /// <summary>
        /// Cleared by UpdatePICInfoDisplay when the controller reports upgrades are not allowed;
        /// the Open button's click and hover handlers then do nothing.
        /// </summary>
        bool m_upgradeAllowed = true;
        /// <summary>
        /// Holds a ChassisType value bound two-way to the combo's SelectedValue; 0 is the default
        /// enum value until the user picks a chassis.
        /// </summary>
        private ChassisConfig.ChassisType m_comboSelection = 0;
        public ChassisConfig.ChassisType ComboSelection { get { return m_comboSelection; } set { m_comboSelection = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public UpgraderMainWindow()
        {
            InitializeComponent();
            
            GradientStopCollection gsc = new GradientStopCollection(new GradientStop[] {
                new GradientStop(Colors.Silver, 0.0),
                new GradientStop(Colors.LightGray, 0.01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1.0) });

            // The same stops run vertically on the title bar (90 degrees) and horizontally on the
            // left panel (0 degrees).
            TitleBar.Background = new LinearGradientBrush(gsc, 90);
            // Options are built before DataContext is set, so the SelectedValue binding resolves
            // against an already filled list.
            comboBoxChannelSelector.ItemsSource = GetUpgraderChasisComboOptions();
            comboBoxChannelSelector.DataContext = this;
            ComboSelection = 0;
            // Kept disabled until a package has been opened and confirmed in the Available
            // Upgrades window.
            comboBoxChannelSelector.IsEnabled = false;
            leftPanel.Background = new LinearGradientBrush(gsc, 0);

            // window setting
            Left = Properties.Settings.Default.WindowLeft;
            Top = Properties.Settings.Default.WindowTop;

            Closing += UpgraderMainWindow_Closing;
            // Static events hold a reference to this window for the life of the process; nothing
            // here unsubscribes them.
            FWUpgradeController.OnUpgradeStatus += FWUpgradeController_OnUpgradeStatus;
            GenUtil.OnMessageShow += GenUtil_OnMessageShow;
        }

        /// <summary>
        /// Set all display strings for this form.
        /// </summary>
        private void SetLocalizedStrings()
        {
            TextPackage.Text = LocalizedStrings.GetLocalizedString("IDS_PKG");
            textUpgradePkg.Text = LocalizedStrings.GetLocalizedString("IDS_UPGRADEPKG");
        }

        /// <summary>
        /// Retrieve Upgrader combo options from config
        /// </summary>
        /// <returns> A list of dropdown options </returns>
        private List<DropListOption> GetUpgraderChasisComboOptions()
        {
            List<DropListOption> options = new List<DropListOption>();
            // Only chassis configs marked Enable become options, so the list can be empty and
            // leave nothing to select.
            for (int i = 0; i < App.PCSettings.ChassisConfigs.Count; i++)
            {
                if (App.PCSettings.ChassisConfigs[i].Enable)
                {
                    // The option value is the chassis name, and its display text is looked up in
                    // the upgrader chassis combo table.
                    options.Add(new DropListOption(App.PCSettings.ChassisConfigs[i].ChassisName, DropListOption.TextOf(App.PCSettings.ChassisConfigs[i].ChassisName, GenConfigFile.ArrUpgraderChasisCombo)));
                }
            }

            return options;
        }

        /// <summary>
        /// Display a message in a message box
        /// </summary>
        /// <param name="sender"> sender (not used) </param>
        /// <param name="wnd"> parent window (not used) </param>
        /// <param name="eMsgType"> A MessageType UI flag to show pre-formatted messages </param>
        /// <param name="strMsg"> string to display </param>
        /// <returns> </returns>
        private MessageBoxResult GenUtil_OnMessageShow(Object sender, Window wnd, GenUtil.MessageType eMsgType, string strMsg)
        {
            DialogMessageBox dlg = new DialogMessageBox();
            dlg.MessageBoxType = eMsgType;
            dlg.Message = strMsg;
            // Owned by the application's main window rather than the wnd argument, so every
            // message centres over that window.
            dlg.Owner = Application.Current.MainWindow;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dlg.ShowDialog();

            return dlg.Result;
        }

        /// <summary>
        /// Menthod will save the current coordinates, when the dialog is being closed.
        /// </summary>
        /// <param name="sender"> sender of the message </param>
        /// <param name="e"> event </param>
        private void UpgraderMainWindow_Closing(object sender, CancelEventArgs e)
        {
            // The position is saved before the busy check, so it is stored even when the close is
            // then cancelled.
            Properties.Settings.Default.WindowLeft = Left;
            Properties.Settings.Default.WindowTop = Top;
            Properties.Settings.Default.Save();
            
            // prevent closing if upgrading..
            if (FWUpgradeController.Busy)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_CANNOT_CLOSE_UPGRADER"));
                // Cancelling keeps the window open while FWUpgradeController reports Busy, so an
                // upgrade in progress is not cut off by closing the app.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Execute methods on loading of Upgrader MainWindow.
        /// </summary>
        /// <param name="sender"> sender of the message </param>
        /// <param name="e"> event </param>
        private void upgrdrWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Deal with needed parameters
            try
            {
                // Any failure while loading images, the icon or the title is swallowed, so a
                // missing bitmap leaves the default look instead of stopping the load.
                string strLogoPath = GenConfigFile.GetBitmapsPath();
                this.Title = LocalizedStrings.GetLocalizedString("IDS_UPGRADE_TITLE");

                titleLogo.ImagePath = strLogoPath + "\\OIC Logo.png";
                titleLogo.Caption = "FlowView";
                titleLogo.CaptionFontSize = 22;
                titleLogo.TagLine = this.Title;
                titleLogo.TagFontSize = 11;
                titleLogo.FontColor = Color.FromRgb(11, 86, 151);
                titleLogo.TagLineColor = Color.FromRgb(0, 174, 239);

                btnClose.ImagePath = strLogoPath + "\\close.png";

                btnOpen.Source = new BitmapImage(new Uri(strLogoPath + "\\Open.png"));

                // load icon
                IconBitmapDecoder ibd = new IconBitmapDecoder(new Uri(GenConfigFile.GetIconsPath() + "\\OIC Logo.ico", UriKind.RelativeOrAbsolute), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                // Only the first frame of the .ico is used as the window icon.
                this.Icon = ibd.Frames[0];
            }
            catch {	}

            // Runs outside the try block, so the PIC grid is filled even if branding failed.
            UpdatePICInfoDisplay();            
        }

        /// <summary>
        /// Updates the UI Grid for PIC data and statuses.
        /// </summary>
        private void UpdatePICInfoDisplay()
        {
            // Get new PICInfos for each channel
            PICInfo[] infos = FWUpgradeController.PicInfos;

            // Init Grid size
            uniGrid.Columns = 1;
            // One row per PIC; rows are resized on every call, and surplus children from an
            // earlier, longer list are removed after the loop.
            uniGrid.Rows = infos.Length;

            for (int i = 0; i < infos.Length; i++)
            {
                UserControlRightArrow control = null;
                // Existing child controls are reused by index and only missing ones are created; a
                // child that is not a UserControlRightArrow is skipped.
                if (i < uniGrid.Children.Count)
                {
                    control = uniGrid.Children[i] as UserControlRightArrow;
                }
                else
                {
                    control = new UserControlRightArrow();
                }
                
                if (control != null)
                {
                    control.VerticalAlignment = VerticalAlignment.Center;
                    control.PicInfo = infos[i];                    
                }

                // Adding only when the index passes the current count keeps children in the same
                // order as infos.
                if (i >= uniGrid.Children.Count)
                {
                    uniGrid.Children.Add(control);
                }
            }

            if (uniGrid.Children.Count > infos.Length)
            {
                uniGrid.Children.RemoveRange(infos.Length, uniGrid.Children.Count - infos.Length);
            }

            // Refreshed each time the PIC list changes, so a chassis selection can turn the Open
            // button on or off.
            m_upgradeAllowed = FWUpgradeController.UpgradeAllowed;
        }

        /// <summary>
        /// deal with upgrading status when upgrading is in progress and, if needed, get a dialog going to wait until restart
        /// </summary>
        /// <param name="sender"> sender of the event </param>
        /// <param name="picInfo"> PIC number </param>
        /// <param name="status"> upgrade status </param>
        /// <param name="data"> normally null </param>
        private void FWUpgradeController_OnUpgradeStatus(Object sender, PICInfo picInfo,
            SyneTra.Model.UpgradeStatus status, Object data)
        {
            // Only RestartingFW matters here; all other statuses are shown by the per-PIC
            // controls.
            if (status == UpgradeStatus.RestartingFW)
            {
                // The delegate is assigned before the call so that ShowBusyDialog can marshal
                // itself onto the UI thread.
                m__ShowBusyDialog = ShowBusyDialog;
                ShowBusyDialog(null);
            }
        }

        /// <summary>
        /// Show busy dialog after restarting the firmware...
        /// </summary>
        /// <param name="sender"> sender of the event </param>
        private delegate void __ShowBusyDialog(Object sender);
        private __ShowBusyDialog m__ShowBusyDialog; 
        private void ShowBusyDialog(Object sender)
        {
            if (FWUpgradeController.IsInvokeRequired() == true)
            {
                // A blocking Invoke holds the controller's thread until the wait dialog closes,
                // that is, until the firmware has rebooted.
                this.Dispatcher.Invoke(m__ShowBusyDialog, this);
                return;
            }

            WaitScreen dlgWait = new WaitScreen();
            dlgWait.Owner = this;
            dlgWait.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Modal: the main window stays blocked while the device restarts.
            dlgWait.ShowDialog();
        }


        /// <summary>
        /// Returns the application path. 
        /// </summary>
        /// <returns></returns>
        public static string GetAppPath()
        {  
            return Assembly.GetExecutingAssembly().Location;
        }


        /// <summary>
        /// Returns the application directory.
        /// </summary>
        /// <returns></returns>
        public static string GetAppDirectory()
        {
            string strPath = GetAppPath();
            // For "C:\\App\\x.exe" the index points at the last backslash and the result is
            // "C:\\App"; a path with no backslash gives an empty string.
            int nIndex = strPath.LastIndexOf("\\");   // \\ is from fully pathed name
            if (nIndex >= 0)
            {
                return strPath.Substring(0, nIndex);
            }
            return string.Empty;
        }
        #region Event handler

        /// <summary>
        /// Routed event to move the window with the mouse. MouseDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upgrdrWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Routed event to move the window with the mouse. MouseUp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void upgrdrWindow_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releases any capture left by DragMove on the left-button down.
            ReleaseMouseCapture();
        }

        /// <summary>
        /// Event handler for MouseDown for Open button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Exit if not allowed
            if (!m_upgradeAllowed)
            {
                return;
            }
            // open the file dialog so the user can select the package file.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "pkg";
            dlg.InitialDirectory = GenConfigFile.GetFWUpgradesPath();
            dlg.Filter = "Package files (*.pkg)|*.pkg|All files (*.*)|*.*";
            dlg.Title = LocalizedStrings.GetLocalizedString("IDS_PLZSELECTPKG");

            // Cancelling the dialog leaves the previous package path and combo state as they were.
            if (dlg.ShowDialog(this) != true)
            {
                return;
            }

            // File selected, try verify package
            string strFileName = dlg.FileName;

            // Setting PkgPath loads the package; a null UpgradeInfos is treated as a package that
            // failed to load.
            FWUpgradeController.PkgPath = strFileName;
            if (FWUpgradeController.PackageInfo.UpgradeInfos == null)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_LOAD_UPGRADE") + GenUtil.GetFileName(strFileName) + ".");
                return;
            }

            // Create Available Upgrades window for package selection
            WindowAvailableUpgrades wndAvailableUpgrades = new WindowAvailableUpgrades();
            wndAvailableUpgrades.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wndAvailableUpgrades.Owner = this;
            // Assign PackageInfo
            wndAvailableUpgrades.PackageInfo = FWUpgradeController.PackageInfo;
            // Declining in the Available Upgrades window leaves the path box and combo unchanged,
            // even though PkgPath now points to the new file.
            if (wndAvailableUpgrades.ShowDialog() != true)
            {
                return;
            }

            // Write update pkg path
            txtbxPackageFilePath.Text = strFileName;
            // The chassis can be chosen only after a package has been accepted.
            comboBoxChannelSelector.IsEnabled = true;
        }

        /// <summary>
        /// Event handler for MouseEnter for Open button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!m_upgradeAllowed)
            {
                return;
            }

            brdrOpen.BorderBrush = new SolidColorBrush(Colors.Orange);
            brdrOpen.Background = new SolidColorBrush(Colors.Beige);
            brdrOpen.BorderThickness = new Thickness(2);
        }

        /// <summary>
        /// Event handler for MouseLeave for Open button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpen_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!m_upgradeAllowed)
            {
                return;
            }
            brdrOpen.BorderThickness = new Thickness(0);
            brdrOpen.Background = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Event handler for close button
        /// </summary>
        /// <param name="sender"></param>
        private void btnClose_OnClick(object sender)
        {
            Close();
        }

        /// <summary>
        /// Sets the pic info display upon channel selection in the Channel Selector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBoxChannelSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // ComboSelection has already been updated by the two-way binding when this handler
            // runs.
            FWUpgradeController.SetPicInfosForSelectedChasis(ComboSelection);
            UpdatePICInfoDisplay();
        }

        #endregion Event handler
    }
}
