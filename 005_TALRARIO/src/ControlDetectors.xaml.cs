/*
 * Shows and edits the detector settings of one method channel as a single grid row. Setting
 * DataSource makes the channel the DataContext, fills the labels from the channel and its
 * DetectorSettings, and then enables or blanks fields according to the detector type. IsReadOnly
 * swaps each editable gain selector for its read-only label and locks the two text boxes.
 * SaveToDataSource writes source intensity and applied potential back into DetectorSettings. The
 * applied-potential box keeps its text from the last key down and restores it when a parsed value
 * falls outside the box's MinValue and MaxValue.
 */
using SyviRix;
using CommonUtils;
using NorleZa.EditControls;
using RSTReader;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TALRARIO
{
    public partial class ControlDetectors : Grid
    {
        #region Fields 

        /// <summary>
        /// Both OnReadOnlyChanged and EnableAmperometricFields read this flag. OnReadOnlyChanged
        /// shows tbRefGain whenever the control is editable, so whichever of the two methods runs
        /// last decides that selector's visibility.
        /// </summary>
        private bool m_isReadOnly;
        /// <summary>
        /// Holds the applied-potential text captured at each key down.
        /// lblAppliedPotential_TextChanged puts it back when the new value is out of range.
        /// </summary>
        string oldvalue;
        /// <summary>
        /// Channel whose settings are shown; SaveToDataSource writes into its DetectorSettings.
        /// </summary>
        private RSTMethodChannel m_dataSource = null;
        private System.Collections.Generic.IEnumerable<DropListOption> m_lstModeOptions = null;
        private DropListOption[] m_lstGainOptions = null;

        #endregion Fields

        #region Properties

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                OnReadOnlyChanged(); 
            }
        } 

        public RSTMethodChannel DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;
                // Each assignment refills every field from the new channel.
                ShowData();
            }
        }

        public System.Collections.Generic.IEnumerable<DropListOption> ModeOptions
        {
            get
            {
                return m_lstModeOptions;
            }
            set
            {
                m_lstModeOptions = value;
                UpdateModeOptions();
            }
        }

        public DropListOption[] GainOptions
        {
            get
            {
                return m_lstGainOptions;
            }
            set
            {
                m_lstGainOptions = value;
                UpdateGainOptions();
            }
        }
        #endregion Properties

        #region Constructors

        public ControlDetectors()
        {
            InitializeComponent();

            Initialize();
        } 
        #endregion Constructors

        #region Methods 

        private void Initialize()
        {
            // Both gain selectors start with the general gain list. ShowData may later replace the
            // sample list.
            lblSplGain.ItemsSource = RSTReader.Enums.DetectorGainSetting;
            tbRefGain.ItemsSource = RSTReader.Enums.DetectorGainSetting;

            SetLocalizedStrings(); 
        }

        private void SetLocalizedStrings()
        {
            hdrChannel.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Channel");
            hdrMode.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Mode");
            hdrPolarity.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Polarity");
            hdrSampleGain.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Sample");
            hdrRefGain.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Reference");
            hdrSourceIntensity.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Source");
            hdrAppliedPotential.Content = LocalizedStrings.GetLocalizedString("IDS_Detector_Applied");
        }

        private void OnReadOnlyChanged()
        { 
            // Each gain has an editable selector and a read-only label, and exactly one of the
            // pair is visible.
            lblSplGain.Visibility = m_isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            lblSplGainRO.Visibility = m_isReadOnly ? Visibility.Visible : Visibility.Collapsed;

            tbRefGain.Visibility = m_isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            tbRefGainRO.Visibility = m_isReadOnly ? Visibility.Visible : Visibility.Collapsed;

            // The text boxes stay visible in read-only mode but cannot be edited.
            lblSourceIntensity.IsReadOnly = m_isReadOnly;
            lblAppliedPotential.IsReadOnly = m_isReadOnly;
        }

        private void ShowData()
        {
            // Lets any bindings in the markup resolve against the channel.
            this.DataContext = DataSource;

            RSTMethodChannelDetectorSettings objSettings = DataSource.DetectorSettings;

            // ChannelIndex is zero-based and is shown one-based; for example, index 2 displays
            // "3".
            lblChName.Content = (DataSource.ChannelIndex + 1).ToString();
            lblMode.Content = RSTReader.Enums.ToString(DataSource.DetectorType);
            cbPolarity.Content = RSTReader.Enums.ToString(DataSource.SignalPolarity);
            lblSplGainRO.Content = Enums.ToString(objSettings.SampleGain);
            tbRefGainRO.Content = Enums.ToString(objSettings.ReferenceGain);
            lblSourceIntensity.Text = objSettings.SourceIntensity.ToString();
            lblAppliedPotential.Text = objSettings.CellPotential.ToString();

            // Runs after the texts are filled, so it blanks whichever of those fields do not apply
            // to the detector type.
            EnableAmperometricFields(DataSource.DetectorType);
         
            // Only Amperometric_Dual gets the amperometric list for sample gain. The reference
            // selector keeps the general list set in Initialize.
            if (DataSource.DetectorType == DetectorTypes.Amperometric_Dual)
            {
                lblSplGain.ItemsSource = RSTReader.Enums.DetectorGainSettingAmperometric;
            }
            else
            {
                lblSplGain.ItemsSource = RSTReader.Enums.DetectorGainSetting;
            }
            // Only the row for channel 0 keeps its column headers. Every other row collapses them,
            // so stacked rows share one header line.
            if (DataSource.ChannelIndex != 0)
            {
                hdrChannel.Visibility = System.Windows.Visibility.Collapsed;
                hdrMode.Visibility = System.Windows.Visibility.Collapsed;
                hdrPolarity.Visibility = System.Windows.Visibility.Collapsed;
                hdrSampleGain.Visibility = System.Windows.Visibility.Collapsed;
                hdrRefGain.Visibility = System.Windows.Visibility.Collapsed;
                hdrSourceIntensity.Visibility = System.Windows.Visibility.Collapsed;
                hdrAppliedPotential.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
 
        public bool SaveToDataSource(ref string errMsg)
        {
            // In read-only mode it reports success without touching the channel.
            if (m_isReadOnly)
                return true;

            // Both values are written regardless of detector type, so a box blanked by
            // EnableAmperometricFields is also converted and stored.
            DataSource.DetectorSettings.SourceIntensity = GenUtil.ToInt(lblSourceIntensity.Text);
            DataSource.DetectorSettings.CellPotential = GenUtil.ToDouble(lblAppliedPotential.Text);
            return true;
        }

        public bool IsDataChanged()
        { 
            return false;
        }

        private void UpdateHeader()
        {

        }

        private void UpdateModeOptions()
        {
           
            if (m_lstModeOptions == null)
                return;
        }

        private void UpdateGainOptions()
        {
            if (m_lstGainOptions == null)
                return;
        }

        private void EnableAmperometricFields(DetectorTypes detectorType)
        {
            // Starts as true, so every type except Polargraphic_Dual, including ones not listed,
            // is handled as amperometric.
            bool isAmperometric = true;

            switch (detectorType)
            {
                case DetectorTypes.Amperometric_Dual:
                    isAmperometric = true;
                    break;
                case DetectorTypes.Polargraphic_Dual:
                    isAmperometric = false;
                    break;
                default:
                    break;
            }

            // Amperometric enables applied potential and disables reference gain and source
            // intensity; polarographic does the reverse.
            lblAppliedPotential.IsEnabled = isAmperometric;

            tbRefGain.IsEnabled = !isAmperometric;
            tbRefGainRO.IsEnabled = !isAmperometric;
            lblSourceIntensity.IsEnabled = !isAmperometric;

            // The editable reference selector shows only for a non-amperometric, editable row.
            // Otherwise the read-only label shows, and for amperometric types it is blanked just
            // below.
            tbRefGain.Visibility = isAmperometric || m_isReadOnly ? Visibility.Collapsed : Visibility.Visible;
            tbRefGainRO.Visibility = isAmperometric || m_isReadOnly ? Visibility.Visible : Visibility.Collapsed;

            if (isAmperometric)
            {
                tbRefGainRO.Content = ""; 
                lblSourceIntensity.Text = "";
            }
            else
            {
                lblAppliedPotential.Text = "";
            }
        }

        #endregion  Methods        

        #region Events
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        { 
        }
          
        private void lblAppliedPotential_KeyDown(object sender, KeyEventArgs e)
        {
            // Captures the text before the keystroke changes it.
            oldvalue = lblAppliedPotential.Text;
        }

        private void lblAppliedPotential_TextChanged(object sender, TextChangedEventArgs e)
        {
            string value = lblAppliedPotential.Text;
            // Text that fails to parse, such as an empty box or a lone minus sign, throws, and the
            // empty catch leaves it as typed.
            try
            {
                // Invariant culture makes the period the decimal separator whatever the system
                // locale.
                double dblValue = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);

                // Out-of-range input reverts to the text from the last key down. For example, if
                // MaxValue were 2 and the text went from "2" to "25", it returns to "2".
                if (dblValue < lblAppliedPotential.MinValue || dblValue > lblAppliedPotential.MaxValue)
                {
                    lblAppliedPotential.Text = oldvalue;
                }
            }
            catch (Exception)
            { }
        }

        #endregion Events
 
    }
}
