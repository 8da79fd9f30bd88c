/*
 * Displays the sampler settings of one MethodPrimary in this control. The constructor sets
 * localized captions and collects the per-tray and per-cup controls into arrays. Each assignment
 * to MethodPrimary clears the controls and refills them from that object. Most combo boxes receive
 * only the single stored value and select it, so they show the setting rather than offer choices.
 * The stock-size combo is the exception: it lists every entry of ACA3700Config.STOCKcupSizes. The
 * sampler type decides which radio button is checked and how many tray combos are enabled, and
 * Print passes the same MethodPrimary to PrintService.
 */
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Controller.Results;
using RSTReader;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// Interaction logic for ControlSampler.xaml
    /// </summary>
    public partial class ControlSampler : UserControl, IPrintable
    {
        /// <summary>
        /// Backing field for MethodPrimary; stays null until a caller assigns it, and while it is
        /// null the update step does nothing.
        /// </summary>
        private MethodPrimary m_mthPrimary;

        public MethodPrimary MethodPrimary
        {
            get { return m_mthPrimary; }
            set
            {
                m_mthPrimary = value;
                // Every assignment repopulates the controls, even when the same object is set
                // again. Assigning null leaves the previous values on screen, because the update
                // returns before clearing anything.
                UpdateInformationInControls();
            }
        }

        /// <summary>
        /// Indexed by tray or cup position, so a loop can pair element i of a MethodPrimary array
        /// with control i. They are filled in the constructor after InitializeComponent, because
        /// the named controls exist only from then on.
        /// </summary>
        ComboBox[] m_cmbTraySamplerOptions;
        ComboBox[] m_cmbCupTypesnDepths;
        TextBox[] m_tbNeedleDepths;

        public ControlSampler()
        {
            InitializeComponent();
            SetLocalizedStrings();

            m_cmbTraySamplerOptions = new ComboBox[] { cmbSamplerTray1, cmbSamplerTray2, cmbSamplerTray3, cmbSamplerTray4 };
            m_cmbCupTypesnDepths = new ComboBox[] { cmbCupTypesnDepths1, cmbCupTypesnDepths2, cmbCupTypesnDepths3, cmbCupTypesnDepths4 };
            m_tbNeedleDepths = new TextBox[] { tbNeedleDepth1, tbNeedleDepth2, tbNeedleDepth3, tbNeedleDepth4 };
        }

        private void SetLocalizedStrings()
        {
            GboxSelectSampler.Header = LocalizedStrings.GetLocalizedString("IDS_Select_Sampler");
            rb3090Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3090_One_Try");
            rb3180Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3180_Two_Try");
            rb3360Smplr.Content = LocalizedStrings.GetLocalizedString("IDS_3360_Four_Try");
            rb3360PlusSmplr.Content = LocalizedStrings.GetLocalizedString("IDS_3360_Plus_Four_Try");

            GboxNeedleRinsing.Header = LocalizedStrings.GetLocalizedString("IDS_Needle_Rinsing");

            SpecifyTrayType.Header = LocalizedStrings.GetLocalizedString("IDS_Try_Type");
            lblTray1.Content = LocalizedStrings.GetLocalizedString("IDS_Tray1");
            lblTray2.Content = LocalizedStrings.GetLocalizedString("IDS_Tray2");
            lblTray3.Content = LocalizedStrings.GetLocalizedString("IDS_Tray3");
            lblTray4.Content = LocalizedStrings.GetLocalizedString("IDS_Tray4");

            GboxNeedlePos.Header = LocalizedStrings.GetLocalizedString("IDS_Pos_At_End");
            rbFIAMode.Content = LocalizedStrings.GetLocalizedString("IDS_Fia_Mode");
            rbSFAMode.Content = LocalizedStrings.GetLocalizedString("IDS_SFA_Mode");
            chkbTurnRinsePumpOff.Content = LocalizedStrings.GetLocalizedString("IDS_TurnRinsePump_Off");

            GboxDefineCup.Header = LocalizedStrings.GetLocalizedString("IDS_Cups");
            TextCupType.Text = LocalizedStrings.GetLocalizedString("IDS_Cup_Type");
            TextDescrip.Text= LocalizedStrings.GetLocalizedString("IDS_DesCription");
            TextNeedleDepth.Text = LocalizedStrings.GetLocalizedString("IDS_Image_Depth");

            lblCupType1.Content = LocalizedStrings.GetLocalizedString("IDS_Type1");
            lblCupType2.Content = LocalizedStrings.GetLocalizedString("IDS_Type2");
            lblCupType3.Content = LocalizedStrings.GetLocalizedString("IDS_Type3");
            lblCupType4.Content = LocalizedStrings.GetLocalizedString("IDS_Type4");

            DefaultCupType.Text = LocalizedStrings.GetLocalizedString("IDS_Image_Default_cup_type");

            cbPeckProbDuringRinsing.Content = LocalizedStrings.GetLocalizedString("IDS_During_Rinsing");
            lblCupStock.Content = LocalizedStrings.GetLocalizedString("IDS_STOCK");
        }

        private void UpdateInformationInControls()
        {
            // Without this guard, EnableDisableTrayInfo and the property reads below would
            // dereference a null method.
            if (MethodPrimary == null)
                return;

            // Each update adds one item per combo box, so the previous item must be removed first.
            // Otherwise a second assignment would show a second entry, and SelectedIndex 0 would
            // still pick the old value.
            ClearAllControls();

            EnableDisableTrayInfo();

            cmb3090StdPos.Items.Add(Enums.ToString(MethodPrimary.StandardPosition3090));
            cmb3090StdPos.SelectedIndex = 0;

            cmb3060StdPos.Items.Add(Enums.ToString(MethodPrimary.StandardPosition3360));
            cmb3060StdPos.SelectedIndex = 0;
            
            // Bounded by both lengths. A method with two tray options fills trays 1 and 2 and
            // leaves trays 3 and 4 empty after clearing. A method with six options fills only the
            // four combos.
            for (int i = 0; i < MethodPrimary.TraySamplerOption.Length && i < m_cmbTraySamplerOptions.Length; i++)
            {
                m_cmbTraySamplerOptions[i].Items.Add(LocalizedStrings.GetLocalizedCoMboBox(Enums.ToString(MethodPrimary.TraySamplerOption[i])));
                m_cmbTraySamplerOptions[i].SelectedIndex = 0;
            }

            cbPeckProbDuringRinsing.IsChecked = MethodPrimary.PeckProbeDuringRinsing;

            // Same rule across three arrays, so the shortest one decides how many cup rows are
            // filled.
            for (int i = 0; i < MethodPrimary.CupTypesnDepthsConfigs.Length && i < m_cmbCupTypesnDepths.Length && i < m_tbNeedleDepths.Length; i++)
            {
                CupTypesnDepthsConfig cupTypesnDepthsConfig = MethodPrimary.CupTypesnDepthsConfigs[i];

                m_cmbCupTypesnDepths[i].Items.Add(LocalizedStrings.GetLocalizedCoMboBox(Enums.ToString(cupTypesnDepthsConfig.CupTypesnDepth)));
                m_cmbCupTypesnDepths[i].SelectedIndex = 0;

                m_tbNeedleDepths[i].Text = cupTypesnDepthsConfig.NeedleDepth.ToString();
            }


            // Cleared completely here, because this combo holds the whole size list.
            // ClearAllControls only removes an item when exactly one is present.
            cmbCupStockSizes.Items.Clear();
            foreach (CommonUtils.DropListOption option in ACA3700Config.STOCKcupSizes)
            {
                cmbCupStockSizes.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(option.Text));
            }
            // The enum's integer value is used as the list position. For example, a STOCKcupSize
            // whose value is 2 selects the third entry of STOCKcupSizes.
            cmbCupStockSizes.SelectedIndex = (int)(MethodPrimary.STOCKcupSize);

            cbbDefaultCupSampleType.Items.Add(Enums.ToString(MethodPrimary.CupType));
                
            cbbDefaultCupSampleType.SelectedIndex = 0;

            // RapidRinseOff checks FIA mode and disables the rinse-pump checkbox. Any other pump
            // mode checks SFA mode and enables that checkbox.
            if (MethodPrimary.PumpMode == NeedlePosAtTheEndOfSequence.RapidRinseOff)
            {
                EnableDisableRadioButton(true);
            }
            else
            {
                EnableDisableRadioButton(false);
            }
            
            // The stored flag is shown even when the checkbox was just disabled above.
            chkbTurnRinsePumpOff.IsChecked = MethodPrimary.TurnRinsePumpOff;
        }

        /// <summary>
        /// True checks FIA, unchecks SFA and disables the rinse-pump checkbox. False does the
        /// opposite, so exactly one mode button ends up checked.
        /// </summary>
        private void EnableDisableRadioButton(bool bTruefalse)
        {
            rbFIAMode.IsChecked = bTruefalse;
            rbSFAMode.IsChecked = !bTruefalse;
            chkbTurnRinsePumpOff.IsEnabled = !bTruefalse;
        }

        /// <summary>
        /// Removes an item only from combos holding exactly one item, which is the state the update
        /// leaves them in. Sampler radio buttons are unchecked so EnableDisableTrayInfo can check
        /// just one. Needle-depth boxes are emptied so trays beyond the method's array length show
        /// nothing.
        /// </summary>
        private void ClearAllControls()
        {
            rb3090Smplr.IsChecked = false;
            if (cmb3090StdPos.Items.Count == 1)
                cmb3090StdPos.Items.RemoveAt(0);

            rb3360Smplr.IsChecked = false;
            if (cmb3060StdPos.Items.Count == 1)
                cmb3060StdPos.Items.RemoveAt(0);

            rb3180Smplr.IsChecked = false;
            rb3360PlusSmplr.IsChecked = false;

            if (cmbSamplerTray1.Items.Count == 1)
                cmbSamplerTray1.Items.RemoveAt(0);

            if (cmbSamplerTray2.Items.Count == 1)
                cmbSamplerTray2.Items.RemoveAt(0);

            if (cmbSamplerTray3.Items.Count == 1)
                cmbSamplerTray3.Items.RemoveAt(0);

            if (cmbSamplerTray4.Items.Count == 1)
                cmbSamplerTray4.Items.RemoveAt(0);

            cbPeckProbDuringRinsing.IsChecked = false;

            if (cmbCupTypesnDepths1.Items.Count == 1)
                cmbCupTypesnDepths1.Items.RemoveAt(0);
            if (cmbCupTypesnDepths2.Items.Count == 1)
                cmbCupTypesnDepths2.Items.RemoveAt(0);
            if (cmbCupTypesnDepths3.Items.Count == 1)
                cmbCupTypesnDepths3.Items.RemoveAt(0);
            if (cmbCupTypesnDepths4.Items.Count == 1)
                cmbCupTypesnDepths4.Items.RemoveAt(0);

            if(cmbCupStockSizes.Items.Count == 1)
                cmbCupStockSizes.Items.RemoveAt(0);

            tbNeedleDepth1.Text = "";
            tbNeedleDepth2.Text = "";
            tbNeedleDepth3.Text = "";
            tbNeedleDepth4.Text = "";

            if (cbbDefaultCupSampleType.Items.Count == 1)
                cbbDefaultCupSampleType.Items.RemoveAt(0);
        }

        /// <summary>
        /// Each case checks and enables one sampler radio button and disables the other three. Tray
        /// 1 is always enabled. Trays 2–4 follow the sampler type: Standard enables only tray 1,
        /// Two_Tray enables trays 1–2, and Standard_4_Tray and Four_Tray enable all four. A
        /// SamplerType matching no case leaves the buttons unchecked from clearing and keeps
        /// whatever enabled states the previous update set.
        /// </summary>
        private void EnableDisableTrayInfo()
        {
            cmbSamplerTray1.IsEnabled = true;

            switch (MethodPrimary.SamplerType)
            {
                case SamplerTypes.Standard:
                    rb3360Smplr.IsChecked = false;
                    rb3360Smplr.IsEnabled = false;

                    rb3090Smplr.IsChecked = true;
                    rb3090Smplr.IsEnabled = true;

                    rb3180Smplr.IsChecked = false;
                    rb3180Smplr.IsEnabled = false;

                    rb3360PlusSmplr.IsChecked = false;
                    rb3360PlusSmplr.IsEnabled = false;

                    cmbSamplerTray2.IsEnabled = false;
                    cmbSamplerTray3.IsEnabled = false;
                    cmbSamplerTray4.IsEnabled = false;
                    break;

                case SamplerTypes.Standard_4_Tray:
                    rb3360Smplr.IsChecked = true;
                    rb3360Smplr.IsEnabled = true;

                    rb3090Smplr.IsChecked = false;
                    rb3090Smplr.IsEnabled = false;

                    rb3180Smplr.IsChecked = false;
                    rb3180Smplr.IsEnabled = false;

                    rb3360PlusSmplr.IsChecked = false;
                    rb3360PlusSmplr.IsEnabled = false;

                    cmbSamplerTray2.IsEnabled = true;
                    cmbSamplerTray3.IsEnabled = true;
                    cmbSamplerTray4.IsEnabled = true;

                    break;

                case SamplerTypes.Two_Tray:
                    rb3360Smplr.IsChecked = false;
                    rb3360Smplr.IsEnabled = false;

                    rb3090Smplr.IsChecked = false;
                    rb3090Smplr.IsEnabled = false;

                    rb3180Smplr.IsChecked = true;
                    rb3180Smplr.IsEnabled = true;

                    rb3360PlusSmplr.IsChecked = false;
                    rb3360PlusSmplr.IsEnabled = false;

                    cmbSamplerTray2.IsEnabled = true;
                    cmbSamplerTray3.IsEnabled = false;
                    cmbSamplerTray4.IsEnabled = false;
                    break;

                case SamplerTypes.Four_Tray:
                    rb3360Smplr.IsChecked = false;
                    rb3360Smplr.IsEnabled = false;

                    rb3090Smplr.IsChecked = false;
                    rb3090Smplr.IsEnabled = false;

                    rb3180Smplr.IsChecked = false;
                    rb3180Smplr.IsEnabled = false;

                    rb3360PlusSmplr.IsChecked = true;
                    rb3360PlusSmplr.IsEnabled = true;

                    cmbSamplerTray2.IsEnabled = true;
                    cmbSamplerTray3.IsEnabled = true;
                    cmbSamplerTray4.IsEnabled = true;
                    break;

            }

        }


        #region IPrintable Members

        /// <summary>
        /// Always returns true and never writes errMsg. All formatting is delegated to PrintService
        /// with the current MethodPrimary, which is null if none was ever assigned.
        /// </summary>
        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            PrintService.PrintConfigSampler(printer, MethodPrimary);
            return true;
        }

        #endregion

        private void rb3360Smplr_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
