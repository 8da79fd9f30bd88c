/*
 * Starts the launcher window, makes sure the PC configuration file exists, and opens the advanced
 * chassis dialog from either the Advanced image or its label. Each Advanced click reads the file
 * again, gives its chassis list to the dialog and writes the file back when the dialog closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation; // transitioning effects


using System.Windows.Input;  // for the KeyDown events

using ACAUI;  // for ACAUIApp
using SyviRix; // for gen config file
using CommonUtils;  // for MapDrive
using OIC3700GenConfig;

using OIC3700GenConfig.ConfigControls;

namespace ACA3700Launcher
{
    /// <summary>
    /// Interaction logic for Launcher.xaml
    /// </summary>
    public partial class Launcher : Window
    {
        
        public Launcher()
        {
            InitializeComponent();

            Title = LocalizedStrings.GetLocalizedString("IDS_ACA_REV_8_6");

            imgAdvanced.MouseDown += new MouseButtonEventHandler(imgAdvanced_MouseDown);

            txtAdvanced.MouseDown += new MouseButtonEventHandler(txtAdvanced_MouseDown);

            SetLocalizedStrings();

            btnNext.IsEnabled = true;

            imgDIGIBItimer.Visibility = Visibility.Collapsed;

            // This instance writes a file only when the PC file is built from the advanced
            // database file. If the file already exists, it is only read here.
            GenConfigFile genConfigFile = new GenConfigFile();
            if (!GenConfigFile.GetPCFileExisted())
            {
                // If this returns true, settings are read from the advanced database file and
                // saved to the PC file path. Otherwise, a default file is created.
                if (GenConfigFile.CreatNewFileFromAdvDbFile())
                {
                    genConfigFile.ReadFileFromAdvDbFile();
                    genConfigFile.SaveToFile(GenConfigFile.GetPCFileFullPath());
                }
                else
                {
                    GenConfigFile.CreateNewDefaultFile();
                }
            }
            else
            {
                genConfigFile.ReadFromFile(GenConfigFile.GetPCFileFullPath());
            }            
        }


        private void SetLocalizedStrings()
        { 
            btnNext.Content = LocalizedStrings.GetLocalizedString("IDS_OK");
            txtAdvanced.Text = LocalizedStrings.GetLocalizedString("IDS_ADVANCED");
        }


        #region Code to start the Advanced Analyzer Configuration dialog box

        private void imgAdvanced_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GenConfigFile genConfigFile = new GenConfigFile();
            string strFileName = GenConfigFile.GetPCFileFullPath();
            genConfigFile.ReadFromFile(strFileName);

            AdvancedAddConfigWindow dlgAdvConfig = new AdvancedAddConfigWindow();

            // The dialog gets the same list object that genConfigFile holds, so SaveToFile below
            // writes that list as it stands after the dialog closes.
            dlgAdvConfig.ChassisConfig = genConfigFile.m_lstChassisConfig;

            dlgAdvConfig.ShowDialog();

            // The file is written whether the dialog ended by OK, Cancel or the close button,
            // because the ShowDialog result is not checked.
            genConfigFile.SaveToFile(strFileName);
        }


        private void txtAdvanced_MouseDown(object sender, MouseButtonEventArgs e)
        {
            GenConfigFile genConfigFile = new GenConfigFile();
            string strFileName = GenConfigFile.GetPCFileFullPath();
            genConfigFile.ReadFromFile(strFileName);

            AdvancedAddConfigWindow dlgAdvConfig = new AdvancedAddConfigWindow();

            // The label click follows the same steps as imgAdvanced_MouseDown, so both open the
            // dialog on the same file.
            dlgAdvConfig.ChassisConfig = genConfigFile.m_lstChassisConfig;

            dlgAdvConfig.ShowDialog();

            genConfigFile.SaveToFile(strFileName);
        }
        #endregion

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
   }
}
