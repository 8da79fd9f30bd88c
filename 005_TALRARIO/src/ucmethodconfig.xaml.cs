/*
 * Shows and edits one method's analysis, heater, UV lamp, detector and auto-dilution settings. The
 * constructor localizes labels, fills the combo boxes and sets input limits. Assigning DataSource
 * loads the controls: the object becomes the DataContext, and the mode, detector and auto-dilution
 * controls are set explicitly. SaveToDataSource validates the count boxes and then writes those
 * explicit values back, while IsReadOnly blocks or allows editing. Changing the detector mode
 * rebuilds the polarity list, and Print passes the current data to the print service.
 */
using SyviRix;
using TALRARIO.Controller;
using CommonUtils;
using NorleZa.EditControls;
using CydaLor;
using RSTReader;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for UCMethodConfig.xaml
    /// </summary>
    public partial class UCMethodConfig : Grid, IPrintable
    {
        private enum Mode
        {
            FIA,
            SFA
        };

        /// <summary>
        /// Setting this re-applies the editable state to every input control at once, so it can be
        /// switched at any time after construction.
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_isReadonly; }
            set 
            {
                m_isReadonly = value;
                OnReadonlyChanged();
            }
        }

        /// <summary>
        /// The assigned object must be non-null with ValveSettings and HeaterSettings present,
        /// because the setter reads both right away while loading the controls.
        /// </summary>
        public ACA3700MethodData DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                OnUpdateDataSource();
            }
        }

        private ACA3700MethodData m_dataSource;
        private bool m_isReadonly = false;

        public UCMethodConfig()
        {            
            // InitializeComponent must run first so the named controls exist before labels and
            // combo items are written into them.
            InitializeComponent();
            SetLocalizedStrings();
            Initialize();
        }

        private void SetLocalizedStrings()
        {
            this.gboxAnalysisSettings.Header = LocalizedStrings.GetLocalizedString("IDS_ANALYSIS");

            this.labelMode.Content = LocalizedStrings.GetLocalizedString("IDS_MODE");

            this.LabelLoadTimes.Content = LocalizedStrings.GetLocalizedString("IDS_LOAD");
            this.lblSeconds1.Content = LocalizedStrings.GetLocalizedString("IDS_SECONDS");

            this.lblCycleDuration.Content = LocalizedStrings.GetLocalizedString("IDS_CYCLE");
            this.lblSeconds2.Content = LocalizedStrings.GetLocalizedString("IDS_SECONDS");

            this.Methodology.Content = LocalizedStrings.GetLocalizedString("IDS_METHODOLOGY");

            this.gboxHeaterSettings.Header = LocalizedStrings.GetLocalizedString("IDS_HEATER");
            this.cbEnableHeater.Content = LocalizedStrings.GetLocalizedString("IDS_Enable");
            this.lblDegre.Content = LocalizedStrings.GetLocalizedString("IDS_DEGREES");
            this.cbTurnOffHeaterAtEnd.Content = LocalizedStrings.GetLocalizedString("IDS_TURN");

            this.gBoxUVLamp.Header = LocalizedStrings.GetLocalizedString("IDS_UV");
            this.cbUVLamp.Content = LocalizedStrings.GetLocalizedString("IDS_Enable");
            this.cbTurnOffUVLampAtEnd.Content = LocalizedStrings.GetLocalizedString("IDS_PRINT_TRURN_OFF_LAMP_CONFIG");

            this.GBoxDetector.Header = LocalizedStrings.GetLocalizedString("IDS_DETECTOR");
            this.lblMode.Content = LocalizedStrings.GetLocalizedString("IDS_MODE");
            this.lblPolarity.Content = LocalizedStrings.GetLocalizedString("IDS_POLARITY");

            this.gboxOffscaleHISamples.Header = LocalizedStrings.GetLocalizedString("IDS_MTH_OFFSCALE_HI_SAMPLE");
            this.chkEnabledAutoDil.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_ENABLED_AUTO_DIL");
            this.chkEnabledAutoCalcDilFactor.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_ENABLED_AUTO_DIL_AUTO_CALC");
            this.lblInsCCV.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_INS_CCV");
            this.lblInsCCV1.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_INS_CCV_EVERY");
            this.lblInsCCVDilSmpl.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_INS_CCV_DIL_SMPL");
            this.lblReRunDil.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_RE_RUN_DIL");
            this.lblReRunDilHIPeak.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_RE_RUN_DIL_HI_PEAK");
            this.lblOverRangeThreshold.Content = LocalizedStrings.GetLocalizedString("IDS_MTH_DIL_OVER_RANGE_THRESHOLD");

        }

        private void Initialize()
        {
            // Items are added as localized strings, so later code selects and compares FIA/SFA by
            // these same localized strings, not by index.
            cbMode.Items.Add(LocalizedStrings.GetLocalizedCoMboBox("FIA"));
            cbMode.Items.Add(LocalizedStrings.GetLocalizedCoMboBox("SFA"));

            //Detector Configuration
            PopulateComboBoxItem();

            // The heater set point may range from 0 up to the configured maximum. Load time and
            // cycle duration both accept 1 to 9999.
            tbHeaterTemp.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Double;
            tbHeaterTemp.MinValue = 0;
            tbHeaterTemp.MaxValue = ACA3700IniConfig.MaxAllowedHeaterSetPoint;

            tbLoadTime.EditType = TextBoxEx.TextBoxEditType.Double;
            tbLoadTime.MinValue = 1;
            tbLoadTime.MaxValue = 9999;

            tbCycleDuration.EditType = TextBoxEx.TextBoxEditType.Double;
            tbCycleDuration.MinValue = 1;
            tbCycleDuration.MaxValue = 9999;

            // All of these handlers select the box's whole text on focus, so typing replaces the
            // old value.
            tbHeaterTemp.GotFocus += tbEx_GotFocus;
            tbLoadTime.GotFocus += tbEx_GotFocus;
            tbCycleDuration.GotFocus += tbEx_GotFocus;
            tbMethodology.GotFocus += tb_GotFocus;

            // The auto-dilution count boxes share the TextBoxEx handler, whose cast requires each
            // of them to be a TextBoxEx.
            tbReRunDil.GotFocus += tbEx_GotFocus;
            tbInsCCV.GotFocus += tbEx_GotFocus;

        }

        private void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            // The selection always targets tbMethodology, whatever the sender, since this handler
            // is attached only to that box.
            this.tbMethodology.SelectionStart = 0;
            this.tbMethodology.SelectionLength = this.tbMethodology.Text.Length;
        }

        private void tbEx_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBoxEx textBox = (TextBoxEx)sender;
            textBox.SelectionStart = 0;
            textBox.SelectionLength = textBox.Text.Length;
        }

        private void PopulateComboBoxItem()
        {
            // Detector items are added in Enums.DetectorMode order, so a combo index equals a list
            // position. SaveToDataSource relies on this when it maps indices 0 to 3 back to mode
            // names.
            foreach (DropListOption option in Enums.DetectorMode)
            {
                string str = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                this.cbDetectorMode.Items.Add(str);
            }
            foreach (DropListOption option in Enums.DetectorSignalPolarity)
            {
                string str = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                this.cbDetectorPolarity.Items.Add(str);
            }

            // The list is cleared first so calling this again does not duplicate the three
            // entries.
            if (this.cbInsCCV.Items != null && this.cbInsCCV.Items.Count > 0)
            {
                this.cbInsCCV.Items.Clear();
            }

            // On load, InsertCCVType is selected by string equality with these names, so a stored
            // value that matches none of them leaves no item selected.
            this.cbInsCCV.Items.Add(SampleType.CCV.ToString());
            this.cbInsCCV.Items.Add(SampleType.CCVCCB.ToString());
            this.cbInsCCV.Items.Add(SampleType.CCVCFB.ToString());
        }

        private void OnReadonlyChanged()
        {
            // Combo boxes and check boxes are locked through IsHitTestVisible, so their current
            // values stay displayed normally but ignore the mouse. The auto-dilution check box is
            // disabled instead.
            this.cbMode.IsHitTestVisible = !m_isReadonly;
            this.tbLoadTime.IsReadOnly = m_isReadonly;
            this.tbCycleDuration.IsReadOnly = m_isReadonly;
            this.tbMethodology.IsReadOnly = m_isReadonly;
            this.cbEnableHeater.IsHitTestVisible = !m_isReadonly;
            this.tbHeaterTemp.IsReadOnly = m_isReadonly;
            this.cbTurnOffHeaterAtEnd.IsHitTestVisible = !m_isReadonly;
            this.cbUVLamp.IsHitTestVisible = !m_isReadonly;
            this.cbTurnOffUVLampAtEnd.IsHitTestVisible = !m_isReadonly;
            this.cbDetectorMode.IsHitTestVisible = !m_isReadonly;
            this.cbDetectorPolarity.IsHitTestVisible = !m_isReadonly;
            this.tbHeaterDisabled.IsReadOnly = m_isReadonly;
            this.tbReRunDil.IsReadOnly = this.tbInsCCV.IsReadOnly = this.tbOverRangeThreshold.IsReadOnly = m_isReadonly;
            this.chkEnabledAutoCalcDilFactor.IsHitTestVisible = this.cbInsCCV.IsHitTestVisible = !m_isReadonly;
            this.chkEnabledAutoDil.IsEnabled = !m_isReadonly;
        }

        private void OnUpdateDataSource()
        {
            tbHeaterTemp.EditType = TextBoxEx.TextBoxEditType.Integer;
            // Any bindings on the controls resolve against this object. The combo boxes and
            // auto-dilution fields below are filled by hand.
            this.DataContext = DataSource;

            // An enabled valve means FIA and a disabled valve means SFA. Save reverses this by
            // comparing the selected item with the localized FIA string.
            if (DataSource.ValveSettings.IsValveEnabled)
            {
                cbMode.SelectedItem = LocalizedStrings.GetLocalizedCoMboBox("FIA");
            }
            else
            {
                cbMode.SelectedItem = LocalizedStrings.GetLocalizedCoMboBox("SFA");
            }


            cbDetectorMode.SelectedIndex = DropListOption.IndexOf(DataSource.DetectorType, Enums.DetectorMode);
            // Polarity is set after the detector mode, so the selection applies to whichever
            // polarity list the mode leaves in place.
            cbDetectorPolarity.SelectedIndex = DropListOption.IndexOf(DataSource.SignalPolarity, Enums.DetectorSignalPolarity);

            tbHeaterTemp.EditType = TextBoxEx.TextBoxEditType.Double;
            // The heater boxes are shown to match the stored flag, the same as a check or uncheck
            // of cbEnableHeater would do.
            if (DataSource.HeaterSettings.IsHeaterEnable)
                EnableDisable(true);
            else
                EnableDisable(false);

            // Without auto-dilution settings, these controls keep whatever they held before.
            if (DataSource.AutoDilSettings != null)
            {
                chkEnabledAutoDil.IsChecked = DataSource.AutoDilSettings.EnableAutoDil;
                chkEnabledAutoCalcDilFactor.IsChecked = DataSource.AutoDilSettings.AutoCalcDilFactor;
                tbInsCCV.Text = DataSource.AutoDilSettings.InsertCCVDilSmplCount.ToString();
                tbReRunDil.Text = DataSource.AutoDilSettings.ReRunFollowersPeakCount.ToString();
                tbOverRangeThreshold.Text = DataSource.AutoDilSettings.OverRangeThreshold.ToString();
                cbInsCCV.SelectedItem = DataSource.AutoDilSettings.InsertCCVType;
            }
            
        }

        public bool IsDataChanged()
        {
            return true;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // The count boxes are parsed before any field is written, so text that is not a whole
            // number fails the save and leaves the data source untouched.
            int insCCVCount = 0, reRunDilCount = 0, overRangeThreshold = 0;
            // The && short-circuits, so parsing happens only when auto-dilution settings exist.
            // For example, "12.5" or an empty box fails int.TryParse and returns
            // MSG_INVALID_VALUE.
            if (DataSource.AutoDilSettings != null && (!int.TryParse(tbInsCCV.Text, out insCCVCount) ||
                !int.TryParse(tbReRunDil.Text, out reRunDilCount) || !int.TryParse(tbOverRangeThreshold.Text, out overRangeThreshold)))
            {
                strErrMsg = LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE");
                return false;
            }

            // IsValveEnabled becomes true only when the selected item equals the localized FIA
            // string, so every other selection counts as SFA.
            DataSource.ValveSettings.IsValveEnabled = this.cbMode.SelectedItem.Equals(LocalizedStrings.GetLocalizedCoMboBox("FIA"));

            // The combo index is turned back into the option's text and then into its value. For
            // example, index 2 gives "ISE", which ValueOf looks up in Enums.DetectorMode.
            int detectorMode = cbDetectorMode.SelectedIndex;
            string modeStr = "";
            if (detectorMode == 0)
                modeStr = "Photometric";
            else if (detectorMode == 1)
                modeStr = "Amperometric";
            else if (detectorMode == 2)
                modeStr = "ISE";
            else if (detectorMode == 3)
                modeStr = "A/D";

            DataSource.DetectorType = (DetectorTypes)DropListOption.ValueOf(modeStr, Enums.DetectorMode);

            // In ISE or A/D mode the polarity list holds only Normal at index 0, so this mapping
            // still yields Normal. In the other modes, index 1 gives Inverted.
            int polarity = cbDetectorPolarity.SelectedIndex;
            string polStr = "";
            if (polarity == 0)
                polStr = "Normal";
            else if (polarity == 1)
                polStr = "Inverted";


            DataSource.SignalPolarity = (SignalPolarity)DropListOption.ValueOf(polStr, Enums.DetectorSignalPolarity);

            // Without auto-dilution settings, as on load, these controls are not saved.
            if (DataSource.AutoDilSettings != null)
            {
                DataSource.AutoDilSettings.EnableAutoDil = chkEnabledAutoDil.IsChecked.Value;
                DataSource.AutoDilSettings.AutoCalcDilFactor = chkEnabledAutoCalcDilFactor.IsChecked.Value;
                DataSource.AutoDilSettings.InsertCCVDilSmplCount = insCCVCount;
                DataSource.AutoDilSettings.ReRunFollowersPeakCount = reRunDilCount;
                DataSource.AutoDilSettings.OverRangeThreshold = overRangeThreshold;
                // Text is the displayed text of the selected item, which is one of the three
                // SampleType names added at startup.
                DataSource.AutoDilSettings.InsertCCVType = cbInsCCV.Text; 
            }
            return true;
        }

        public void ClearDirty()
        {
        }

        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            // All printed content comes from the current DataSource, not from the controls, so
            // unsaved edits are not printed. errMsg is never set and the result is always true.
            CydaLor.PrinterExporterBase printerExporterBase = printer;
            ACA3700MethodData dataSource = this.DataSource;
            PrintService.PrintMethodConfig(printerExporterBase, dataSource);
            return true;
        }

        private void cbEnableHeater_Checked(object sender, RoutedEventArgs e)
        {
            EnableDisable(true);
        }

        private void cbEnableHeater_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableDisable(false);
        }

        private void EnableDisable(bool bEnable)
        {
            if (bEnable)
            {
                // Hidden rather than Collapsed keeps each box's layout space reserved, so the
                // surrounding layout does not shift when the heater is toggled.
                tbHeaterDisabled.Visibility = Visibility.Hidden;
                tbHeaterTemp.Visibility = Visibility.Visible;
            }
            else
            {
                tbHeaterDisabled.Visibility = Visibility.Visible;
                tbHeaterTemp.Visibility = Visibility.Hidden;
            }

            // The degree label and the turn-off-at-end option only apply with the heater on, so
            // they follow the same flag.
            lblDegre.IsEnabled = bEnable;
            cbTurnOffHeaterAtEnd.IsEnabled = bEnable;
        }

        private void cbDetectorMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int detectorMode = cbDetectorMode.SelectedIndex;

            // The list is emptied before it is refilled, so each mode change starts from a clean
            // polarity list.
            if (this.cbDetectorPolarity.Items.Count > 0)
            {
                cbDetectorPolarity.Items.Clear();
            }

            // Indices 2 and 3 are ISE and A/D in Enums.DetectorMode order. These modes allow only
            // Normal polarity.
            if (detectorMode == 2 /*ISE*/ || detectorMode == 3 /*A/D*/ )
            {
                foreach (DropListOption option in Enums.DetectorSignalPolarity)
                {
                    String normal = "Normal";
                    // Both sides are lower-cased, so "Normal" matches regardless of the option
                    // text's letter case.
                    if (option.Text.ToLower() == normal.ToLower())
                    {
                        string str = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                        this.cbDetectorPolarity.Items.Add(str);
                    }
                }
                // The list built above holds only Normal, so that single item is selected.
                cbDetectorPolarity.SelectedIndex = 0;
                // Disabling the box stops the user from picking anything else while the forced
                // Normal polarity applies.
                cbDetectorPolarity.IsEnabled = false;

            }
            else
            {
                cbDetectorPolarity.IsEnabled = true;


                foreach (DropListOption option in Enums.DetectorSignalPolarity)
                {
                    string str = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                    this.cbDetectorPolarity.Items.Add(str);
                }

                // The polarity is restored from the stored DataSource value, not from the previous
                // on-screen choice. For example, switching from ISE back to Photometric reselects
                // the saved polarity, and DataSource must already be set.
                cbDetectorPolarity.SelectedIndex = DropListOption.IndexOf(
                    DataSource.SignalPolarity, Enums.DetectorSignalPolarity);
            }
        }
    }
}
