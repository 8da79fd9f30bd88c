/*
 * Wraps one maintenance macro button whose caption, image and click action all depend on
 * MacroContent. Setting MacroContent reads the caption from a ViewConstants instance made in the
 * constructor, and ImagePath passes straight through to the inner button. On a click the handler
 * switches on the same value. It opens a self-test window, sends a system reset command to the
 * hardware, or opens the instrument's database folder through the shell.
 */
using SyviRix;
using TALRARIO.View.Controls.Maintenance.Common.SelfTest;
using TALRARIO.View;
using CommonUtils;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    public partial class ControlUserMaintMacro : UserControl
    {

        #region Public Enum

        // Macros Button content need to be updated
        public enum e_btnContent
        {
            SelfTest,
            LeakCheck,
            SystemCleanup,
            PnTRinse,
            SystemReset,
            ExploreDatabase
        }
        #endregion

        #region Private Members

        // Self Test
        private DialogSelfTest m_dlgSelfTest;
        public DialogSelfTest SelfTest
        {
            get { return m_dlgSelfTest; }
            set { m_dlgSelfTest = value; }
        }
        private ViewConstants objViewConstants;
        public delegate void _OnMacroBtnClick(object sender, e_btnContent btnContent);

        private e_btnContent contentMacro;
        public string ImagePath
        {
            get { return this.btnMacro.ImagePath; }
            set
            {
                this.btnMacro.ImagePath = value;
            }
        }
        #endregion

        #region Constructor
        public ControlUserMaintMacro()
        {
            this.InitializeComponent();
            // Must exist before MacroContent is set, because GetContent reads the captions from
            // it.
            objViewConstants = new ViewConstants();
        }
        #endregion

        #region Public Properties
        public e_btnContent MacroContent
        {
            get
            {
                return contentMacro;
            }
            set
            {
                contentMacro = value;
                // The caption is read once here, so it shows the ViewConstants text as it was at
                // assignment.
                btnMacro.Caption = GetContent();
            }
        }
        #endregion

        #region PrivateMethod

        private string GetContent()
        {
            // Every named member has a caption; only values cast outside the enum get the
            // localized unknown text.
            switch (contentMacro)
            {
                case e_btnContent.SelfTest:
                    return objViewConstants.SelfTest;
                case e_btnContent.LeakCheck:
                    return objViewConstants.LeakCheck;
                case e_btnContent.SystemCleanup:
                    return objViewConstants.SystemCleanup;
                case e_btnContent.PnTRinse:
                    return objViewConstants.PnTRinse;
                case e_btnContent.SystemReset:
                    return objViewConstants.ResetSystem;
                case e_btnContent.ExploreDatabase:
                    return objViewConstants.Explore_Database;
                default:
                    return LocalizedStrings.GetLocalizedString("IDS_UNKNOWNS");
            }

        }
        #endregion

        #region Event

        /// <summary>
        /// The caption argument is ignored and contentMacro chooses the action. LeakCheck,
        /// SystemCleanup and PnTRinse have no case, so clicking them does nothing here.
        /// </summary>
        private void btnMacro_OnMouseLUp(object sender, string caption)
        {
            switch (contentMacro)
            {
                case e_btnContent.SelfTest:
                    // The window is shown modeless, so each click opens another self-test window.
                    // Because the main window owns it, it stays above that window and closes with
                    // it.
                    DialogSelfTest dlgSelfTest = new DialogSelfTest() { Topmost = false };
                    dlgSelfTest.Owner = App.Current.MainWindow;
                    dlgSelfTest.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    dlgSelfTest.Show();
                    break;

                case e_btnContent.SystemReset:
                    // Sends the system macro command with the ClearResetOccurred bit.
                    HardwareController.RunSystemMacroCommand(HardwareRegister.SystemMacroCommand3700Bit.ClearResetOccurred);
                    break;

                case e_btnContent.ExploreDatabase:
                    {
                        // The folder depends on App.InstrumentId, so the path is worked out for
                        // the current instrument.
                        string folderPath = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId);

                        if (Directory.Exists(folderPath))
                        {
                            ProcessStartInfo pr = new ProcessStartInfo();
                            pr.FileName = folderPath;
                            // Using the shell with the open verb makes the shell open the folder
                            // in its default file browser, not run it as a program.
                            pr.UseShellExecute = true;
                            pr.Verb = "open";
                            Process.Start(pr);
                        }
                        else
                        {
                            // The missing path is formatted into the localized message, so the
                            // user sees which folder was looked for.
                            MessageBox.Show(string.Format(LocalizedStrings.GetLocalizedString("MSG_FOLDER_NOT_EXIT"), folderPath), LocalizedStrings.GetLocalizedString("MSG_FOLDER_ERR"));
                        }
                    }
                    break;
            }
        }
        #endregion
    }
}
