 /*
  * Shows a chassis picture and, when an area is chosen by a click or through SelectedOption, swaps
  * its content for a grid that hosts one of four editors: pump, cartridge, detector or dilutor.
  * All four editors are created once and share the single method object held here. Assigning
  * DataSource pads the method to six channels, switches off heater, UV lamp and valve on disabled
  * channels, and hands the object to each editor. The cartridge editor's DataSourceUpdated event
  * reruns that step. SaveToDataSource asks the editors to save in a fixed order and stops at the
  * first refusal.
  */
 using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System;

namespace TALRARIO
{
    public partial class ControlBlockChassis : UserControl
    {
        /// <summary>
        /// Built afresh by every CreateSection call and made the control's Content;
        /// img_MouseLeftButtonUp collapses it again.
        /// </summary>
        private Grid grdMain;
        /// <summary>
        /// Panel that holds the editor currently on show; its children are cleared before a new
        /// panel is made, so the same editor instance can be reused.
        /// </summary>
        private StackPanel secPanel;
        private SectionInfo m_secInfo;
        /// <summary>
        /// Shared by reference: the four editors are given this same object, so their edits land in
        /// it.
        /// </summary>
        private RSTReader.RSTMethod m_dataSource;
        /// <summary>
        /// The four editors are created once in the constructor and reused each time a section is
        /// opened, so their state survives switching sections.
        /// </summary>
        private ControlPrimaryChasisPumps pump;
        private ControlPrimaryChasisCartridge cartridge;
        private ControlPrimaryChasisDetector detector;
        private ControlDilutorSettings dilutor;



        /// <summary>
        /// Setting this runs SetData, which needs a non-null method because it reads
        /// MethodChannels.Count straight away.
        /// </summary>
        public RSTReader.RSTMethod DataSource 
        { 
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                SetData();
            }
        }

        /// <summary>
        /// Write-only selector: 4 opens the dilutor, 2 the detector, 3 the pump, and any other
        /// value, 0 and 1 included, opens the channel editor. Null event args are passed, which the
        /// handlers never read.
        /// </summary>
        public int SelectedOption
        {
            set
            {
                switch (value)
                {
                    case 4:
                        grdDilutor_MouseLeftButtonUp(this.Parent, null);
                        break;
                    case 2:
                        grdDetector1_MouseLeftButtonUp(this.Parent, null);
                        break;
                    case 3:
                        grdPump_MouseLeftButtonUp(this.Parent, null);
                        break;
                    default:
                        grdChannel1_MouseLeftButtonUp(this.Parent, null);
                        break;
                }
            }
        }

        public ControlBlockChassis()
        {
            InitializeComponent();

            pump = new ControlPrimaryChasisPumps();
            cartridge = new ControlPrimaryChasisCartridge();
            detector = new ControlPrimaryChasisDetector();
            dilutor = new ControlDilutorSettings();
            SetBitmap(grdBody, "Chassis.PNG");
            SetBitmap(grdPump, "ChassisPump.PNG");
            SetBitmap(grdChannel1, "ChassisChannel.PNG");
            SetBitmap(grdChannel2, "ChassisChannel.PNG");
            SetBitmap(grdDetector1, "ChassisDetector.PNG");
            SetBitmap(grdDetector2, "ChassisDetector.PNG");

            // Any change reported by the cartridge editor reruns the whole SetData pass, so the
            // disabled-channel rules are applied again.
            cartridge.DataSourceUpdated += new ControlCartridges._DataSourceUpdated(cartridge_DataSourceUpdated);
        }

        void cartridge_DataSourceUpdated(object sender, int channelIndex, string property)
        {
            SetData();
        }

        /// <summary>
        /// Sets the grid background from the bitmaps folder plus the file name; any exception is
        /// swallowed, so a missing image leaves the background as it was.
        /// </summary>
        private void SetBitmap(Grid grid, string imageName)
        {
            try
            {
                ImageBrush img = new ImageBrush(new BitmapImage(new Uri(SyviRix.GenConfigFile.GetBitmapsPath() + "\\" + imageName)));
                img.Stretch = Stretch.Fill;
                grid.Background = img;
            }
            catch { }
        }

        /// <summary>
        /// Pads the channel list up to six, e.g. with 2 channels it adds channels built with
        /// indexes 2, 3, 4 and 5; lists longer than six are left as they are.
        /// </summary>
        private void SetData()
        {
            while (m_dataSource.MethodChannels.Count < 6)
            {
                m_dataSource.MethodChannels.Add(new RSTReader.RSTMethodChannel(m_dataSource.MethodChannels.Count));
            }

            //Disable Heater, Uv lamp & Valve if channel is not enabled
            for (int i = 0; i < m_dataSource.MethodChannels.Count; i++)
            {
                // Runs over every channel, padded ones included, so a disabled channel never keeps
                // heater, UV lamp or valve switched on.
                if (!m_dataSource.MethodChannels[i].Enabled)
                {
                    m_dataSource.MethodChannels[i].HeaterSettings.IsHeaterEnable = false;
                    m_dataSource.MethodChannels[i].UVLampSettings.IsUVLampEnable = false;
                    m_dataSource.MethodChannels[i].ValveSettings.IsValveEnabled = false;
                }
            }

            ShowData();
        }

        /// <summary>
        /// Reassigns the same object to each editor so that each one's DataSource setter refreshes
        /// its view.
        /// </summary>
        private void ShowData()
        {
            pump.DataSource = m_dataSource;
            cartridge.DataSource = m_dataSource;
            detector.DataSource = m_dataSource;
            dilutor.DataSource = m_dataSource;
        }

        private void grdPump_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_secInfo = null;
            // The null assignment on the line above is replaced at once here, so only this new
            // section is kept.
            m_secInfo = new SectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Configure_Pump"), pump);

            DisplaySections(m_secInfo);
        }

        private void grdChannel1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_secInfo = new SectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Configure_Channel"), cartridge);

            DisplaySections(m_secInfo);
        }

        private void grdDetector1_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_secInfo = new SectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Configure_Detector"), detector);

            DisplaySections(m_secInfo);
        }

        private void grdDilutor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            m_secInfo = new SectionInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Dilutor"), dilutor);

            DisplaySections(m_secInfo);
        }

        /// <summary>
        /// The body picture is collapsed first; CreateSection then replaces Content with the new
        /// grid.
        /// </summary>
        private void DisplaySections(SectionInfo secInfo)
        {
            grdBody.Visibility = Visibility.Collapsed;
            CreateSection(secInfo);
        }

        /// <summary>
        /// Lays out rows of 50, 245 and star height and columns of 320 and star width. For the
        /// dilutor only the star row is added, so the caption and close button are left out and
        /// secPanel's row 2 is clamped by Grid to the single row.
        /// </summary>
        private void CreateSection(SectionInfo secInfo)
        {
            grdMain = new Grid();
            grdMain.Visibility = Visibility.Visible;

            RowDefinition row1 = new RowDefinition();
            RowDefinition row2 = new RowDefinition();
            RowDefinition row3 = new RowDefinition();
            ColumnDefinition col1 = new ColumnDefinition();
            ColumnDefinition col2 = new ColumnDefinition();

            row1.Height = new GridLength(50);
            row2.Height = new GridLength(245);
            row3.Height = new GridLength(1, GridUnitType.Star);

            col1.Width = new GridLength(320);
            col2.Width = new GridLength(1, GridUnitType.Star);

            // Chooses the layout by comparing the caption with the localized dilutor string, so it
            // depends on that text matching.
            if (secInfo.Caption != SyviRix.LocalizedStrings.GetLocalizedString("IDS_Dilutor"))
            {
                grdMain.RowDefinitions.Add(row1);
                grdMain.RowDefinitions.Add(row2);
            }
            
            grdMain.RowDefinitions.Add(row3);
            grdMain.ColumnDefinitions.Add(col1);
            grdMain.ColumnDefinitions.Add(col2);

            // Close button image taken from the bitmaps folder; IsHitTestVisible is set false
            // below, so it does not take mouse input.
            NorleZa.ButtonControls.BlockButton imgClose = new NorleZa.ButtonControls.BlockButton();
            imgClose.ImagePath = SyviRix.GenConfigFile.GetBitmapsPath() + "\\ScreenShot4.png";
            imgClose.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            imgClose.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            imgClose.Margin = new System.Windows.Thickness(15, 0, 0, 3);

            TextBlock txtTest = new TextBlock();
            txtTest.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            txtTest.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            // Clearing detaches the shared editor from the old panel; WPF will not add an element
            // that is still the child of another panel, so this must happen before the Add below.
            if (secPanel != null && secPanel.Children.Count > 0)
            {
                secPanel.Children.Clear();            
            }
            
            secPanel = new StackPanel();
            secPanel.Children.Add(secInfo.ConfigSecItem);

            txtTest.Inlines.Add(new Run(secInfo.Caption) { FontSize = 23, FontWeight = FontWeights.Bold, FontFamily = new System.Windows.Media.FontFamily("Arial") });
            imgClose.IsHitTestVisible = false;
            
            if(secInfo.Caption != SyviRix.LocalizedStrings.GetLocalizedString("IDS_Dilutor"))
            {
                grdMain.Children.Add(txtTest);
                grdMain.Children.Add(imgClose);
            }            
            
            grdMain.Children.Add(secPanel);            
            // Attached row and column values are read at layout time, so setting them after the
            // Add calls still takes effect.
            txtTest.SetValue(Grid.RowProperty, 0);
            txtTest.SetValue(Grid.ColumnSpanProperty, 2);
            imgClose.SetValue(Grid.RowProperty, 1);
            imgClose.SetValue(Grid.ColumnProperty, 0);
            imgClose.SetValue(Grid.ColumnSpanProperty, 2);
            secPanel.SetValue(Grid.RowProperty, 2);
            secPanel.SetValue(Grid.ColumnSpanProperty, 2);          

            // Replacing Content takes grdBody off the screen; img_MouseLeftButtonUp puts it back.
            this.Content = grdMain;        
        }

        /// <summary>
        /// Pairs a caption with the editor element that CreateSection places in secPanel.
        /// </summary>
        private class SectionInfo
        {
            private string m_strCaption;
            private UIElement m_secItem;

            public string Caption
            {
                get { return m_strCaption; }
                set { m_strCaption = value; }
            }

            public UIElement ConfigSecItem
            {
                get { return m_secItem; }
                set { m_secItem = value; }
            }

            public SectionInfo(string strCaption, UIElement secItem)
            {
                this.Caption = strCaption;
                this.ConfigSecItem = secItem;
            }
        }

        /// <summary>
        /// Restores grdBody as Content and removes the editor from secPanel so it can be placed
        /// again later; it needs a section to have been shown, since it indexes child 0 of
        /// secPanel.
        /// </summary>
        private void img_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Content = grdBody;
            secPanel.Children.RemoveAt(0);
            grdBody.Visibility = Visibility.Visible;
            grdMain.Visibility = Visibility.Collapsed; 
        }

        /// <summary>
        /// Saves pump, cartridge, detector and dilutor in that order and returns false at the first
        /// editor that fails, leaving that editor's message in strErrMsg. The message is cleared
        /// between steps so text left by an editor that succeeded is not carried forward. On full
        /// success the method is handed to the editors again.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (!pump.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }

            strErrMsg = "";

            if (!cartridge.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }

            strErrMsg = "";

            if (!detector.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }

            strErrMsg = "";

            if (!dilutor.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }

            ShowData();

            return true;
        }

        /// <summary>
        /// Returns true on every call, so callers see the data as changed each time.
        /// </summary>
        public bool IsDataChanged()
        {
            return true;
        }
    }
}
