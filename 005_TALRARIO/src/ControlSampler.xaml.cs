/*
 * Lets the user pick an autosampler model and set its tray layouts, standard positions, default
 * cup type, needle rinsing and end-of-sequence pump mode, all held in a MethodPrimary object. The
 * three option-list properties fill the combo boxes. The DataSource setter then copies the
 * object's values into the controls, choosing entries by index. The private SaveToDataSource reads
 * the controls back into the same object, casting each selected index straight to its enum. The
 * sampler radio handlers swap the picture and enable only the tray combos that model uses, and a
 * child control edits the per-cup needle depths from the same object.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CommonUtils;
using SyviRix;
using System.Windows.Markup;
using Prism.Events;
using RSTReader;
using Prism;


namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlSampler.xaml
    /// </summary>
    public partial class ControlSampler : UserControl
    {

        #region Data Members
        /// <summary>
        /// Backing field for DataSource; the other handlers and the reset button read and write
        /// this same object in place.
        /// </summary>
        private MethodPrimary m_dataSource;
        IEnumerable<DropListOption> m_lstTraySamplerOptions = null;
        IEnumerable<DropListOption> m_lstDefaultCupTypes = null;
        IEnumerable<DropListOption> m_lstStandardPos = null;
        #endregion

        #region Public Members
        /// <summary>
        /// Setting this pushes every value into the controls at once, so the three option lists
        /// should be assigned first; otherwise the indices have no entries to select.
        /// </summary>
        public MethodPrimary DataSource
        {
            get => m_dataSource;
            set
            {
                m_dataSource = value;
                SetDataSource();
            }
        }


        /// <summary>
        /// Each assignment rebuilds all four tray combo boxes from the new list.
        /// </summary>
        public IEnumerable<DropListOption> TraySamplerOptions
        {
            get => m_lstTraySamplerOptions;
            set
            {
                m_lstTraySamplerOptions = value;
                UpdateTrayOptions();
            }
        }

        /// <summary>
        /// Each assignment rebuilds the default cup type combo box, whose index order is later cast
        /// to CupTypes.
        /// </summary>
        public IEnumerable<DropListOption> DefaultCupTypes
        {
            get => m_lstDefaultCupTypes;
            set
            {
                m_lstDefaultCupTypes = value;
                UpdateDefaultCupTypes();
            }
        }

        /// <summary>
        /// Each assignment rebuilds both standard position combo boxes; the 3090 list keeps one
        /// entry fewer than the 3360 list.
        /// </summary>
        public IEnumerable<DropListOption> StandardPos
        {
            get => m_lstStandardPos;
            set
            {
                m_lstStandardPos = value;
                UpdateStandardPosition();
            }
        }
        #endregion

        #region Constructor & Destructor
        public ControlSampler()
        {
            // The named elements used by SetLocalizedStrings exist only after InitializeComponent
            // has built the XAML tree, so the order of these two calls matters.
            InitializeComponent();
            SetLocalizedStrings();
        }
        #endregion

        /// <summary>
        /// Fills every label, header and radio or check box caption from the localized string table
        /// by key, so no caption text depends on the XAML defaults.
        /// </summary>
        private void SetLocalizedStrings()
        {

            labelHeaher.Content = LocalizedStrings.GetLocalizedString("IDS_Configure_Sys_Auto");
            rb3090Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3090_One_Try");
            rb3360Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3360_Four_Try");
            rb3180Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3180_Two_Try");
            rb3360PlusSmplr.Content = LocalizedStrings.GetLocalizedString("IDS_3360_Plus_Four_Try");
            GroupboxSampler.Header = LocalizedStrings.GetLocalizedString("IDS_Select_Sampler");
            gboxNeedle.Header = LocalizedStrings.GetLocalizedString("IDS_Needle_Rinsing");
            cbPeckProbDuringRinsing.Content = LocalizedStrings.GetLocalizedString("IDS_During_Rinsing");

            gboxTryTypes.Header = LocalizedStrings.GetLocalizedString("IDS_Try_Type");
            lbelTray1.Content = LocalizedStrings.GetLocalizedString("IDS_Tray1");
            lbelTray2.Content = LocalizedStrings.GetLocalizedString("IDS_Tray2");
            lbelTray3.Content = LocalizedStrings.GetLocalizedString("IDS_Tray3");
            lbelTray4.Content = LocalizedStrings.GetLocalizedString("IDS_Tray4");

            gboxNeedlePos.Header = LocalizedStrings.GetLocalizedString("IDS_Pos_At_End");
            rbFIAMode.Content = LocalizedStrings.GetLocalizedString("IDS_Fia_Mode");
            rbSFAMode.Content = LocalizedStrings.GetLocalizedString("IDS_SFA_Mode");
            chkbTurnRinsePumpOff.Content = LocalizedStrings.GetLocalizedString("IDS_TurnRinsePump_Off");


            gboxCups.Header = LocalizedStrings.GetLocalizedString("IDS_Cups");
            lebelCupType.Content = LocalizedStrings.GetLocalizedString("IDS_Cup_Type");
            lebelDescription.Content = LocalizedStrings.GetLocalizedString("IDS_DesCription");
            lebelImage.Content = LocalizedStrings.GetLocalizedString("IDS_Image");
            lebelNeedleDepth.Content = LocalizedStrings.GetLocalizedString("IDS_Image_Depth");
            lebeldefaultType.Content = LocalizedStrings.GetLocalizedString("IDS_Image_Default_cup_type");
            btnResetNeedleDepth.Content = LocalizedStrings.GetLocalizedString("IDS_Image_Reset_Default");


        }

        /// <summary>
        /// A null list leaves the current items in place. Each combo is cleared first so that
        /// assigning the list again does not add duplicates.
        /// </summary>
        private void UpdateTrayOptions()
        {
            if (m_lstTraySamplerOptions == null)
                return;
            cmbSamplerTray1.Items.Clear();
            cmbSamplerTray2.Items.Clear();
            cmbSamplerTray3.Items.Clear();
            cmbSamplerTray4.Items.Clear();
            // All four trays get the same localized entries in the same order, so a selected index
            // means the same TraySamplePositions value on every tray.
            foreach (DropListOption itm in TraySamplerOptions)
            {
                cmbSamplerTray1.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(itm.Text));
                cmbSamplerTray2.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(itm.Text));
                cmbSamplerTray3.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(itm.Text));
                cmbSamplerTray4.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(itm.Text));
            }


        }

        private void UpdateDefaultCupTypes()
        {
            if (m_lstDefaultCupTypes == null)
                return;
            cmbDefaultCupType.Items.Clear();
            foreach (DropListOption itm in DefaultCupTypes)
            {
                // Items are added as raw text, not localized. Their position in the list is what
                // SaveToDataSource stores.
                cmbDefaultCupType.Items.Add(itm.Text);
            }

        }

        private void UpdateStandardPosition()
        {
            // The loop below needs at least one option, because RemoveAt is then called on the
            // last index.
            if (m_lstStandardPos == null)
                return;
            cmb3090StdPos.Items.Clear();
            cmb3060StdPos.Items.Clear();
            foreach (DropListOption itm in StandardPos)
            {
                cmb3090StdPos.Items.Add(itm.Text);
                cmb3060StdPos.Items.Add(itm.Text);
            }

            // The 3090 list drops its last entry, selects the entry that is now last and is
            // locked. With three options, for example, it keeps two and index 1 is selected.
            // SetDataSource may still set a different index afterwards.
            cmb3090StdPos.Items.RemoveAt(cmb3090StdPos.Items.Count - 1);
            cmb3090StdPos.SelectedIndex = cmb3090StdPos.Items.Count - 1;
            cmb3090StdPos.IsEnabled = false;
        }

        /// <summary>
        /// Makes the controls match the data object. The sampler switch sets the radio button and
        /// the picture, and the rest of the method copies enum values into combo indices and
        /// booleans into check states.
        /// </summary>
        private void SetDataSource()
        {
            if (DataSource == null)
                return;
            switch (DataSource.SamplerType)
            {
                // With no sampler, no radio button is checked and only the placeholder picture is
                // shown.
                case SamplerTypes.None:
                    try
                    {
                        // Image paths are the configured bitmaps folder plus a file name. Any load
                        // failure is swallowed, so a missing file only leaves the picture
                        // unchanged.
                        imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\NoSampler.bmp"));
                    }
                    catch { }
                    break;
                case SamplerTypes.OI3090:
                    rb3090Smplr.IsChecked = true;
                    try
                    {
                        imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\OI 3090 sampler.png"));
                    }
                    catch { }
                    break;
                case SamplerTypes.OIAS3360:
                    rb3360Smplr.IsChecked = true;
                    try
                    {
                        imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3360 sampler.png"));
                    }
                    catch { }
                    break;
                case SamplerTypes.OIAS3180:
                    rb3180Smplr.IsChecked = true;
                    try
                    {
                        imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3180.png"));
                    }
                    catch { }
                    break;
                case SamplerTypes.OIAS3360Plus:
                    rb3360PlusSmplr.IsChecked = true;
                    try
                    {
                        imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3360plus.png"));
                    }
                    catch { }
                    break;

            }

            // The four tray entries are read as positions 0 to 3 of TraySamplerOption, and each
            // enum value is used directly as the combo index.
            cmbSamplerTray1.SelectedIndex = (int)DataSource.TraySamplerOption[0];
            cmbSamplerTray2.SelectedIndex = (int)DataSource.TraySamplerOption[1];
            cmbSamplerTray3.SelectedIndex = (int)DataSource.TraySamplerOption[2];
            cmbSamplerTray4.SelectedIndex = (int)DataSource.TraySamplerOption[3];

            cmb3060StdPos.SelectedIndex = (int)DataSource.StandardPosition3360;
            cmb3090StdPos.SelectedIndex = (int)DataSource.StandardPosition3090;
            cmbDefaultCupType.SelectedIndex = (int)DataSource.CupType;
            // Called with the stored cup type so the cup picture logic runs for the initial value
            // as well as on later selection changes.
            SetCupTypeImage((int)DataSource.CupType);

            cbPeckProbDuringRinsing.IsChecked = DataSource.PeckProbeDuringRinsing;

            // The rinse pump option can be changed only in SFA mode, matching the two mode radio
            // handlers below; its stored checked state is restored in either mode.
            if (DataSource.PumpMode == NeedlePosAtTheEndOfSequence.FIA)
            {
                rbFIAMode.IsChecked = true;
                rbSFAMode.IsChecked = false;
                chkbTurnRinsePumpOff.IsEnabled = false;
            }
            else
            {
                rbFIAMode.IsChecked = false;
                rbSFAMode.IsChecked = true;
                chkbTurnRinsePumpOff.IsEnabled = true;
            }

            chkbTurnRinsePumpOff.IsChecked = DataSource.TurnRinsePumpOff;

            // Hands the same MethodPrimary object to the cup depth child control, so both controls
            // edit one shared instance.
            this.ctrlCupTypesDepths.DataSource = m_dataSource;
        }

        public bool IsDataChanged()
        {


            return false;
        }

        /// <summary>
        /// Returns false only when the private save finds no data source.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (!SaveToDataSource())
                return false;

            return true;
        }

        /// <summary>
        /// Writes the control state back into DataSource. If no sampler radio is checked,
        /// SamplerType keeps its previous value.
        /// </summary>
        private bool SaveToDataSource()
        {
            if (DataSource == null)
                return false;
            if ((bool)rb3090Smplr.IsChecked)
            {
                DataSource.SamplerType = SamplerTypes.OI3090;
            }
            else if ((bool)rb3360Smplr.IsChecked)
            {
                DataSource.SamplerType = SamplerTypes.OIAS3360;
            }
            else if ((bool)rb3180Smplr.IsChecked)
            {
                DataSource.SamplerType = SamplerTypes.OIAS3180;
            }
            else if ((bool)rb3360PlusSmplr.IsChecked)
            {
                DataSource.SamplerType = SamplerTypes.OIAS3360Plus;
            }

            // Each selected index is cast straight to the enum, so the combo order must match the
            // enum order. An unselected combo gives -1.
            DataSource.TraySamplerOption[0] = (TraySamplePositions)cmbSamplerTray1.SelectedIndex;
            DataSource.TraySamplerOption[1] = (TraySamplePositions)cmbSamplerTray2.SelectedIndex;
            DataSource.TraySamplerOption[2] = (TraySamplePositions)cmbSamplerTray3.SelectedIndex;
            DataSource.TraySamplerOption[3] = (TraySamplePositions)cmbSamplerTray4.SelectedIndex;
       
            DataSource.StandardPosition3090 = (TrayStandardPosition)cmb3090StdPos.SelectedIndex;
            DataSource.StandardPosition3360 = (TrayStandardPosition)cmb3060StdPos.SelectedIndex;
            DataSource.CupType = (CupTypes)cmbDefaultCupType.SelectedIndex;
            DataSource.PeckProbeDuringRinsing = (bool)cbPeckProbDuringRinsing.IsChecked;

            if ((bool)rbFIAMode.IsChecked)
            {
                DataSource.PumpMode = NeedlePosAtTheEndOfSequence.FIA;
            }
            else
                DataSource.PumpMode = NeedlePosAtTheEndOfSequence.SFA;

            DataSource.TurnRinsePumpOff = (bool)chkbTurnRinsePumpOff.IsChecked;
            // After writing its own values, this control also asks the cup depth child control to
            // save into the shared object.
            string strErr = " ";
            this.ctrlCupTypesDepths.SaveToDataSource(ref strErr);




            return true;
        }

        private void rbNoSmplr_Checked(object sender, RoutedEventArgs e)
        {

            try
            {
                imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\NoSampler.bmp"));
            }
            catch { }
            // Sets the same tray enabling as the 3090 handler, leaving only tray 1 editable.
            EnableSections(false);
        }

        private void rb3090Smplr_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\OI 3090 sampler.png"));
            }
            catch { }
            // EnableSections(false) enables tray 1 and disables the rest, so the single-tray 3090
            // exposes only its first tray.
            EnableSections(false);
        }




        private void rb3360Smplr_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3360 sampler.png"));

            }
            catch { }
            // EnableSections(true) enables trays 2 to 4 and the 3360 standard position but
            // disables tray 1, so tray 1 is switched back on here to make all four trays editable.
            EnableSections(true);
            cmbSamplerTray1.IsEnabled = true;
        }

        /// <summary>
        /// Sets the first tray combo to the opposite of the flag and the other three trays and the
        /// 3360 standard position to the flag itself. Each caller corrects tray 1 afterwards where
        /// it needs it.
        /// </summary>
        private void EnableSections(bool bEnable)
        {
            cmbSamplerTray1.IsEnabled = !bEnable;
            cmbSamplerTray2.IsEnabled = bEnable;
            cmbSamplerTray3.IsEnabled = bEnable;
            cmbSamplerTray4.IsEnabled = bEnable;
            cmb3060StdPos.IsEnabled = bEnable;

        }

        private void cmbSamplerTray_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void cmbDefaultCupType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the cup picture logic in step with the user's choice of default cup type.
            SetCupTypeImage(cmbDefaultCupType.SelectedIndex);

        }


        /// <summary>
        /// Finds the configured cup kind for the chosen index by reading the CupTypesnDepthsConfigs
        /// entry at that position. It returns early when there are no configs, and indices outside
        /// 0 to 3 keep the 13 mm default.
        /// </summary>
        private void SetCupTypeImage(int nIndx)
        {
            MethodPrimary data = DataSource;
            int nCupType = (int)CupTypesnDepths.Diameter13mm_Height100mm_Depth150mm;

            // An empty config array stops the method before any entry is indexed.
            if (data.CupTypesnDepthsConfigs.Length == 0)
                return;
            switch (nIndx)
            {
                case 0:
                    nCupType = (int)data.CupTypesnDepthsConfigs[0].CupTypesnDepth;

                    break;
                case 1:
                    nCupType = (int)data.CupTypesnDepthsConfigs[1].CupTypesnDepth;

                    break;
                case 2:
                    nCupType = (int)data.CupTypesnDepthsConfigs[2].CupTypesnDepth;

                    break;
                case 3:
                    nCupType = (int)data.CupTypesnDepthsConfigs[3].CupTypesnDepth;

                    break;
            }

            try
            {
                // The file name returned from SetDefaultCupTypeImage is not used here.
                SetDefaultCupTypeImage(nCupType);
            }

            catch { }


        }

        /// <summary>
        /// Maps the cup kind values 0 to 3 to an image file name that begins with a backslash,
        /// ready to be appended to a folder path. Any other value gives an empty string.
        /// </summary>
        private string SetDefaultCupTypeImage(int nIndx)
        {
            string sCupType = "";
            switch (nIndx)
            {
                case 0:
                    sCupType = "\\Diameter13mm_Height100mm_Depth150mm.png";
                    break;
                case 1:
                    sCupType = "\\Diameter12mm_Height25mm_Depth93mm.png";
                    break; ;
                case 2:
                    sCupType = "\\Diameter12mm_Height30mm_Depth113mm.png";
                    break; ;
                case 3:
                    sCupType = "\\Diameter16mm_Height100mm_Depth150mm.png";
                    break;

            }
            return sCupType;
        }

        /// <summary>
        /// Restores the needle depth for each config entry from its cup kind. For example, a
        /// Cup12x30 entry gets 118, and both 100 mm tall cup kinds get 150. Kinds not listed keep
        /// their current depth.
        /// </summary>
        private void btnResetNeedleDepth_Click(object sender, RoutedEventArgs e)
        {
            if (m_dataSource == null)
                return;

            for (int nIndx = 0; nIndx < m_dataSource.CupTypesnDepthsConfigs.Length; nIndx++)
            {
                switch (m_dataSource.CupTypesnDepthsConfigs[nIndx].CupTypesnDepth)
                {
                    case CupTypesnDepths.Diameter12mm_Height25mm_Depth110mm:
                        m_dataSource.CupTypesnDepthsConfigs[nIndx].NeedleDepth = 110;
                        break;
                    case CupTypesnDepths.Cup12x30:
                        m_dataSource.CupTypesnDepthsConfigs[nIndx].NeedleDepth = 118;
                        break;
                    case CupTypesnDepths.Diameter13mm_Height100mm_Depth150mm:
                        m_dataSource.CupTypesnDepthsConfigs[nIndx].NeedleDepth = 150;
                        break;
                    case CupTypesnDepths.Diameter16mm_Height100mm_Depth150mm:
                        m_dataSource.CupTypesnDepthsConfigs[nIndx].NeedleDepth = 150;
                        break;

                }
            }

            // The child control's DataSource is cleared and then set to the same object again, so
            // the child is handed the object anew after the depths have changed in place.
            ctrlCupTypesDepths.DataSource = null;
            ctrlCupTypesDepths.DataSource = m_dataSource;


        }

        /// <summary>
        /// FIA mode leaves the rinse pump option unavailable; SetDataSource applies the same rule
        /// when it loads the data.
        /// </summary>
        private void rbFIAMode_Checked(object sender, RoutedEventArgs e)
        {
            chkbTurnRinsePumpOff.IsEnabled = false;
        }

        private void rbSFAMode_Checked(object sender, RoutedEventArgs e)
        {
            chkbTurnRinsePumpOff.IsEnabled = true;
        }

        private void rb3180Smplr_Checked(object sender, RoutedEventArgs e)
        {

            try
            {
                imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3180.png"));

            }
            catch { }
            // EnableSections(false) enables only tray 1, and tray 2 is then enabled here, so the
            // two-tray 3180 can edit exactly two trays.
            EnableSections(false);

            cmbSamplerTray1.IsEnabled = true;
            cmbSamplerTray2.IsEnabled = true;

        }

        private void rb3360PlusSmplr_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                imgSampler.Source = new BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + "\\3360plus.png"));

            }
            catch { }
            // Gives the same enabling as the 3360 handler: all four trays and the 3360 standard
            // position are editable.
            EnableSections(true);
            cmbSamplerTray1.IsEnabled = true;
        }

        private void ctrlCupTypesDepths_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }

}
