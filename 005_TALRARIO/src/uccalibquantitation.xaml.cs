/*
 * Edits calibrant units, final units and a conversion factor of an RSTMethodCalibration in three
 * text boxes. Assigning DataSource fills the boxes, SaveToDataSource writes them back, and Save
 * shows a message around that. Each box selects its text on focus, and edits to the
 * calibrant-units box are reported through OnDataChanged.
 */
using System.Windows.Controls;
using System.Windows;
using SyviRix;
using CommonUtils;
using RSTReader;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for UCCalibQuantitation.xaml
    /// </summary>
    public partial class UCCalibQuantitation : UserControl
    {
        private RSTMethodCalibration m_DataSource = null;

        /// <summary>
        /// Raised with this control, the label "Calibrant Units" and the new text; only the
        /// calibrant-units box raises it here.
        /// </summary>
        public event OnDataChanged OnDataChanged;

        public RSTMethodCalibration DataSource {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                SetDataSource();

            }
        }

        private bool m_isReadOnly = false;
        public bool IsReadOnly {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        public UCCalibQuantitation()
        {

            InitializeComponent();

            gbCompVirtualChnl.Header = LocalizedStrings.GetLocalizedString("IDS_COMPUTED_VCHNL");
            tbCalibrantUnitLabel.Text = LocalizedStrings.GetLocalizedString("IDS_COMPUTED_CALIB_UNITS_LBL");
            tbFinalUnitsLabel.Text = LocalizedStrings.GetLocalizedString("IDS_COMPUTED_FINAL_UNITS_LBL");
            tbConversionFactorLabel.Text = LocalizedStrings.GetLocalizedString("IDS_COMPUTED_CONV_FAC_LBL");

            // Gives SaveToDataSource a target before DataSource is assigned; the boxes stay empty
            // until then.
            m_DataSource = new RSTMethodCalibration(0);

            tbCalibrantUnit.GotFocus += tb_GotFocus;
            tbFinalUnits.GotFocus += tb_GotFocus;
            tbConversionFactor.GotFocus += tb_GotFocus;
        }

        /// <summary>
        /// Selecting all text on focus lets typing replace the old value; sender is cast to
        /// TextBox, so only text boxes belong on this handler.
        /// </summary>
        private void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectionStart = 0;
            ((TextBox)sender).SelectionLength = ((TextBox)sender).Text.Length;
        }
        private void SetDataSource()
        {
            if (DataSource == null) return;
            tbCalibrantUnit.Text = DataSource.CalibrantUnits;
            tbFinalUnits.Text = DataSource.FinalUnits;
            // Shows the factor with three decimals, for example 1.5 is shown as "1.500". Saving
            // keeps the stored value unless the text was edited.
            tbConversionFactor.Text = DataSource.ConversionFactor.ToString("F3");

        }

        private void OnReadOnlyChanged() {
            // Each box's read-only state follows m_isReadOnly. Setting IsReadOnly to
            // true locks the boxes.
            tbCalibrantUnit.IsReadOnly = (m_isReadOnly);
            tbFinalUnits.IsReadOnly = (m_isReadOnly);
            tbConversionFactor.IsReadOnly = (m_isReadOnly);
        
        }

        public bool IsDataChanged() {
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            DataSource.CalibrantUnits = tbCalibrantUnit.Text;
            DataSource.FinalUnits = tbFinalUnits.Text;
            // Matching the same F3 text avoids storing a rounded value, so a stored 1.23456 shows
            // as "1.235" and stays 1.23456.
            if (tbConversionFactor.Text != DataSource.ConversionFactor.ToString("F3"))
                DataSource.ConversionFactor = GenUtil.ToDouble(tbConversionFactor.Text);

            return true;
        }

        public void ClearDirty() {

        }
        public bool Save()
        {
            string strErr = "";
            if (!SaveToDataSource(ref strErr))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_SAVE_PEAK_SETT") + strErr);
                return false;
            }

            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_PEAK_SETTING_SUCCESS"));

            this.ClearDirty();
            return true;
        }

        private void tbCalibrantUnit_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips the call when no handler is attached.
            if (this.OnDataChanged != null) {
                this.OnDataChanged(this, "Calibrant Units", this.tbCalibrantUnit.Text);
            }
        }
    }
}
