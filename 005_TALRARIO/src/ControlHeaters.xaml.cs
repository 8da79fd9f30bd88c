/*
 * Shows one channel's heater settings and lets an enable checkbox switch the heater fields on and
 * off. DataSource makes the channel's HeaterSettings the DataContext and sets field enablement
 * from IsHeaterEnable, while ChannelIndex only changes the checkbox caption. Checking the box is
 * refused with a message when the channel itself is disabled, and on load a disabled channel
 * forces the box off.
 */
using SyviRix;
using CommonUtils;
using NorleZa.EditControls;
using RSTReader;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlHeaters.xaml
    /// </summary>
    public partial class ControlHeaters : UserControl
    {
        #region Fields 
        private int m_channelIndex;
        private RSTMethodChannel m_dataSource = null;

        #endregion Fields

        #region Properties

        public int ChannelIndex
        {
            get { return m_channelIndex; }
            set
            {
                m_channelIndex = value;
                UpdateHeader();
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
                ShowData();
            }
        }

        #endregion Properties

        #region Constructors
        
        public ControlHeaters()
        {
            InitializeComponent();
            // Caps the setpoint with the configured maximum when the control is built.
            tbSetpoint.MaxValue = ACA3700IniConfig.MaxAllowedHeaterSetPoint;
        }
        #endregion Constructors

        #region Methods 

        private void ShowData()
        {
            // Fields take their values from HeaterSettings through the DataContext. The panel's
            // enablement follows the stored IsHeaterEnable flag.
            this.DataContext = DataSource.HeaterSettings;
            EnableFields(DataSource.HeaterSettings.IsHeaterEnable);
        }

        private void UpdateHeader()
        {
            // ChannelIndex is zero-based, so index 0 reads "Enable Heater 1".
            cbHeader.Content = "Enable Heater " + (ChannelIndex + 1).ToString();
        }

        #endregion  Methods

        #region IControlDataSource Methods

        public bool SaveToDataSource(ref string errMsg)
        {            
            return true;
        }

        public bool IsDataChanged()
        { 
            return false;
        }
        #endregion Methods        

        #region Events

        private void cbHeader_Checked(object sender, RoutedEventArgs e)
        {
            bool bEnable = false;
            // A check only takes effect on an enabled channel. Otherwise the message is shown and
            // the box is unchecked again, which raises cbHeader_Unchecked and disables the fields.
            if (DataSource.Enabled)
            {
                bEnable = true;
            }
            else
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_CHANNEL1_NOT_ENABLE"));
                cbHeader.IsChecked = false;
            }
            if (bEnable)
            {
                EnableFields(true);
            }
        }

        private void cbHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableFields(false);
        }

        private void EnableFields(bool bEnable)
        {
            // Disabling the grid also disables every control inside it.
            grd.IsEnabled = bEnable;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on load, after any DataSource assignment, so a disabled channel overrides the
            // state ShowData set.
            if (!DataSource.Enabled)
            {
                cbHeader.IsChecked = false;
                EnableFields(false);
            }
        }

        #endregion Events
    }
}
