/*
 * A window that collects a target file path and a delimiter for exporting results. The constructor
 * styles the header, fills the format combo box from CSVFormatList, and copies each result field's
 * checked state from the saved export configuration onto OfflineActiveConfig.ExportConfig. The
 * browse button fills the name box through a SaveFileDialog. Export saves the export
 * configuration, checks that the path's folder exists, records the format name and sets
 * DialogResult to true. The caller then reads ExportFilePath, Format or Delimeter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using CommonUtils;
using SyviRix;
using System.Windows.Forms;
using TALRARIO.Model;
using System;

using NorleZa.ButtonControls;
using CydaLor;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for DialogExportResultFile.xaml
    /// </summary>
    public partial class DialogExportResultFile : Window
    {
        private string m_strHeaderTitle;
        private string m_strExportConfigFilePath;
        private string m_strExportFilePath;
        private string m_strFormat;
        private string m_strFinalUnit;
        /// <summary>
        /// The entry order fixes the combo box indices. GetDelimeter maps an index back to the
        /// entry's Data, and SetDelimeter maps a value back to an index.
        /// </summary>
        private static DropListOption[] m_arrCSVFormatList = new DropListOption[] {
            new DropListOption(ExportDelimeter.Comma, @"Comma Delimited"),
            new DropListOption(ExportDelimeter.Space, @"Space Delimited"),
            new DropListOption(ExportDelimeter.Tab, @"Tab Delimited"),
        };

        public string FinalUnit
        {
            get { return m_strFinalUnit; }
            // Setting the unit also gives optionSelection the active export configuration.
            set { m_strFinalUnit = value; SetDataSource();}
        }

        public string HeaderTitle
        {
            get { return m_strHeaderTitle; }
            // Writes to txtHeader at once, so this must be set after InitializeComponent, which is
            // done by the time the constructor returns.
            set { m_strHeaderTitle = value; txtHeader.Text = value; }
        }

        public string ExportConfigFilePath
        {
            get { return m_strExportConfigFilePath; }
            set { m_strExportConfigFilePath = value; }
        }

        public string ExportFilePath
        {
            get { return m_strExportFilePath; }
            set { m_strExportFilePath = value; }
        }

        public string Format
        {
            get { return m_strFormat; }
            set { m_strFormat = value; }
        }

        public static CommonUtils.DropListOption[] CSVFormatList
        {
            get { return m_arrCSVFormatList; }
            // Static: a replacement list is used by every dialog created afterwards and by
            // GetDelimeter in dialogs already open.
            set { m_arrCSVFormatList = value; }
        }

        public CydaLor.ExportDelimeter Delimeter
        {
            get
            {
                // Computed from the current combo selection each time, not from m_strFormat.
                return GetDelimeter();
            }
            set
            {
                SetDelimeter(value);
            }
        }

        private void SetDataSource()
        {
            optionSelection.FinalUnit = FinalUnit;
            optionSelection.PrintExportOptions = OfflineActiveConfig.ExportConfig;
        }

        public DialogExportResultFile()
        {
            InitializeComponent();
            SetLocalizedStrings();

            // Silver at the edges fades through light gray to white between 0.4 and 0.6. The 90
            // degree angle runs the gradient vertically across the header.
            GradientStopCollection stopCollection = new GradientStopCollection();
            stopCollection.Add(new GradientStop(Colors.Silver, 0.0));
            stopCollection.Add(new GradientStop(Colors.LightGray, 0.01));
            stopCollection.Add(new GradientStop(Colors.White, 0.4));
            stopCollection.Add(new GradientStop(Colors.White, 0.6));
            stopCollection.Add(new GradientStop(Colors.LightGray, 0.95));
            stopCollection.Add(new GradientStop(Colors.Silver, 1.0));
            grdHeader.Background = new LinearGradientBrush(stopCollection, 90);
            txtHeader.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
            txtHeader.FontSize = 17;
            imgClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
            // Both this handler and imgClose_MouseLeftButtonDown close the window.
            imgClose.OnClick += new TitleBarButton._OnClick(imgClose_OnClick);

            InitializeComBoBox();

            optionSelection.groupBoxCLPOptions.Visibility = Visibility.Collapsed;
            UserPreference.Update(OfflineActiveConfig.ExportConfig);

            TALRARIO.Model.ExportResultsConfig savedConfig = null;
            // savedConfig is filled through the ref argument. For each active field, the first
            // saved field with the same ResultFieldEnum supplies its Checked flag. Active fields
            // with no match keep their current state, so with three active fields and two matches,
            // the third is unchanged.
            OfflineActiveConfig.GetExportConfig(ref savedConfig);
            for (int i = 0; i < OfflineActiveConfig.ExportConfig.ExportPrintResultFieldArray.Count; i++)
            {
                for (int j = 0; j < savedConfig.ExportPrintResultFieldArray.Count; j++)
                {
                    if (OfflineActiveConfig.ExportConfig.ExportPrintResultFieldArray[i].ResultFieldEnum == savedConfig.ExportPrintResultFieldArray[j].ResultFieldEnum)
                    {
                        OfflineActiveConfig.ExportConfig.ExportPrintResultFieldArray[i].Checked = savedConfig.ExportPrintResultFieldArray[j].Checked;
                        break;
                    }
                }
            }
        }

        private void SetLocalizedStrings()
        {
            this.groupBoxExportFile.Header = LocalizedStrings.GetLocalizedString("IDS_EXPORT_FILE");
            this.labelFname.Content = LocalizedStrings.GetLocalizedString("IDS_FILE_NAME");
            this.LabelFormat.Content = LocalizedStrings.GetLocalizedString("IDS_FILE_FORMAT");
            this.btnExport.Content = LocalizedStrings.GetLocalizedString("IDS_FILE_EXPORT");
        }

        private void InitializeComBoBox()
        {
            //Populate Export file format combo box
            foreach (DropListOption option in CSVFormatList)
            {
                cbFormat.Items.Add(option.Text);
            }
            // Index 0 is "Comma Delimited".
            cbFormat.SelectedIndex = 0;
        }

        private void imgClose_OnClick(object sender)
        {
            Close();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The export configuration is saved before the path is checked, so it is kept even
            // when the path is rejected.
            OfflineActiveConfig.SaveExportConfigToFile();
            m_strExportFilePath = this.tbFileName.Text;
            try
            {
                if (!string.IsNullOrEmpty(m_strExportFilePath))
                {
                    // Removes the file name to leave the folder part; for "C:\Out\res.csv" the
                    // result is "C:\Out\".
                    string fileName = System.IO.Path.GetFileName(m_strExportFilePath);
                    m_strExportFilePath = (m_strExportFilePath).Replace(fileName, string.Empty);
                    // The full path is restored only when the folder exists. Otherwise the
                    // exception reaches the shared catch, which also receives exceptions thrown by
                    // GetFileName.
                    if (System.IO.Directory.Exists(m_strExportFilePath))
                    {
                        m_strExportFilePath = this.tbFileName.Text;
                    }
                    else
                    {
                        throw new System.Exception();
                    }
                }
            }
            catch
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_WRONG_EXPORT_DIRECTORY_OR_FILE_NAME"));
                return;
            }


            // Casts the selected index itself to ExportDelimeter and takes its name, rather than
            // reading the list entry's Data as GetDelimeter does.
            m_strFormat = ((ExportDelimeter)cbFormat.SelectedIndex).ToString();
            // An empty name skips the folder check above and ends here; the dialog stays open
            // after the message.
            if (m_strExportFilePath == @"")
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_NO_EXPORT_FILE_NAME"));
            }
            else
            {
                // Setting DialogResult closes a window opened with ShowDialog and makes that call
                // return true.
                this.DialogResult = true;
            }
        }

        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "csv";
            dlg.InitialDirectory = ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\Exported Files\\";
            dlg.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            dlg.Title = "Select a File";
            // The result is not checked, so after a cancel the text box still takes whatever
            // FileName holds.
            dlg.ShowDialog();
            this.tbFileName.Text = dlg.FileName;
        }

        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void grdHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, because WPF throws if it is
            // called otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private ExportDelimeter GetDelimeter()
        {
            int i = cbFormat.SelectedIndex;
            // An out-of-range index, such as -1 when nothing is selected, falls back to Comma.
            if (i >= 0 && i < m_arrCSVFormatList.Length)
            {
                return (ExportDelimeter)m_arrCSVFormatList[i].Data;
            }
            return ExportDelimeter.Comma;
        }

        private void SetDelimeter(ExportDelimeter delimeter)
        {
            // Selects the list entry whose data matches the given value.
            cbFormat.SelectedIndex = DropListOption.IndexOf(delimeter, m_arrCSVFormatList);
        }

        public void ShowChannelDataOptions(bool show)
        {
            // Hides or shows the whole options panel, including the result field choices set up in
            // the constructor.
            optionSelection.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
