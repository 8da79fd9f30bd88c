/*
 * Edits one cup type and needle depth setting with a combo box of cup types, a picture of the
 * selected cup and a needle-depth text box. CupTypesnDepthsOptions fills the combo box with
 * localized texts. DataSource then selects the entry whose position equals the enum value, loads
 * the matching image and shows the depth. A combo selection change is written to the data source
 * at once, while the depth text is parsed only in SaveToDataSource. IsChecked enables the cup-type
 * parts, and a radio button check raises OnSelectionChange.
 */
using SyviRix;
using CommonUtils;
using FileDbHandler;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlSamplerCupTypes.xaml
    /// </summary>
    public partial class ControlSamplerCupTypes : Grid
    {
        public delegate void _OnSelectionChange(object sender, bool bIsChecked);
        public event _OnSelectionChange OnSelectionChange;

        private RSTReader.CupTypesnDepthsConfig m_dataSource;
        public RSTReader.CupTypesnDepthsConfig DataSource
        {
            get { return m_dataSource; }
            set 
            { 
                m_dataSource = value; 
                SetDataSource();
            }
        }

        private bool m_bIsChecked;
        /// <summary>
        /// Enables or disables only the label, combo box and image; the needle-depth text box is
        /// not affected.
        /// </summary>
        public bool IsChecked
        {
            get { return m_bIsChecked; }
            set 
            { 
                m_bIsChecked = value;
                EnableSections(m_bIsChecked);
            }
        }

        private string m_strCupTypeText;
        public string CupTypeText
        {
            get { return m_strCupTypeText; }
            set
            {
                m_strCupTypeText = value;
                lblCupType.Content = m_strCupTypeText;
            }
        }

        private System.Collections.Generic.IEnumerable<CommonUtils.DropListOption> m_lstCupTypesnDepthsOptions;
        public System.Collections.Generic.IEnumerable<CommonUtils.DropListOption> CupTypesnDepthsOptions
        {
            get
            {
                return m_lstCupTypesnDepthsOptions;
            }

            set
            {
                m_lstCupTypesnDepthsOptions = value;
                UpdateCupTypesnDepthsOptions();
            }
        }

        public ControlSamplerCupTypes()
        {
            InitializeComponent();
            // Selecting all text on focus lets a typed value replace the old depth.
            tbNeedleDepth.GotFocus += TbNeedleDepth_GotFocus;
        }

        private void TbNeedleDepth_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            tbNeedleDepth.SelectionStart = 0;
            tbNeedleDepth.SelectionLength = tbNeedleDepth.Text.Length;
        }

        private void SetDataSource()
        {
            if (DataSource == null) return;
            // Assumes the options were loaded in enum order, since the combo index is the enum's
            // numeric value.
            cmbCupTypesnDepths.SelectedIndex = (int)DataSource.CupTypesnDepth;
            // Called directly because SelectionChanged does not fire when the selected index is
            // already the same.
            SetCupTypeImage((int)DataSource.CupTypesnDepth);
            tbNeedleDepth.Text = DataSource.NeedleDepth.ToString();
        }

        public bool IsDataChanged()
        {
            // Only the cup type is compared; an edited needle depth is not reported as a change.
            if (m_dataSource.CupTypesnDepth != (RSTReader.CupTypesnDepths)cmbCupTypesnDepths.SelectedIndex) return true;
            return false;
        }

        /// <summary>
        /// Only a FormatException from the depth text is turned into an error message. Because the
        /// cup type is written before the depth is parsed, a bad depth still leaves the new cup
        /// type stored.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            try
            {
                if (SaveToDataSource() == false)
                {
                    return false;
                }
            }
            catch (FormatException ex)
            {
                strErrMsg = ex.Message;
                return false;
            }

            return true;
        }

        private bool SaveToDataSource()
        {
            if (DataSource == null) return false;
            DataSource.CupTypesnDepth = (RSTReader.CupTypesnDepths)cmbCupTypesnDepths.SelectedIndex;
            // Text "12" stores 12; empty or non-numeric text throws FormatException, which the
            // public overload reports.
            DataSource.NeedleDepth = Convert.ToInt32(tbNeedleDepth.Text);
            return true;
        }

        private void UpdateCupTypesnDepthsOptions()
        {
            if (m_lstCupTypesnDepthsOptions == null)
                return;

            // Clearing first keeps repeated assignments from duplicating entries.
            cmbCupTypesnDepths.Items.Clear();
            foreach (DropListOption option in CupTypesnDepthsOptions)
            {
                cmbCupTypesnDepths.Items.Add(LocalizedStrings.GetLocalizedCoMboBox(option.Text));
            }
        }

        private void cmbCupTypesnDepths_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetCupTypeImage(cmbCupTypesnDepths.SelectedIndex);
            // Writes to the data source on every selection change, before any save, so DataSource
            // must already be set when the user picks an entry.
            DataSource.CupTypesnDepth = (RSTReader.CupTypesnDepths)cmbCupTypesnDepths.SelectedIndex;
        }

        /// <summary>
        /// Indexes 0 to 3 select an image file. Any other index, such as -1, leaves strPath empty,
        /// so the bitmaps folder itself is used as the URI. Load errors are logged instead of being
        /// thrown.
        /// </summary>
        private void SetCupTypeImage(int nIndx)
        {
            try
            {
                string strPath = "";
                switch (nIndx)
                {
                    case 0:
                        strPath = @"\Diameter13mm_Height100mm_Depth150mm.png";
                        break;
                    case 1:
                        strPath = @"\Diameter12mm_Height25mm_Depth93mm.png";
                        break;
                    case 2:
                        strPath = @"\Diameter12mm_Height30mm_Depth113mm.png";
                        break;
                    case 3:
                        strPath = @"\Diameter16mm_Height100mm_Depth150mm.png";
                        break;
                }
                // The file names carry their own leading backslash and are appended directly to
                // the bitmaps path.
                imgCup.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(GenConfigFile.GetBitmapsPath() + strPath));
            }
            catch(Exception ex)
            {
                DebugLog.Add("Error: " + ex.Message);
            }
        }

        private void EnableSections(bool bEnable)
        {
            lblCupType.IsEnabled = bEnable;
            cmbCupTypesnDepths.IsEnabled = bEnable;
            imgCup.IsEnabled = bEnable;
        }

        private void rbCuptype_Checked(object sender, RoutedEventArgs e)
        {
            // Passes the current state of the button that raised the event.
            RadioButton rb = sender as RadioButton;
            if (OnSelectionChange != null)
                OnSelectionChange(this, rb != null ? rb.IsChecked == true : m_bIsChecked);
        }

    }
}
