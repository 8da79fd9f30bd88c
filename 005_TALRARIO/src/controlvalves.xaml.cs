/*
 * A WPF user control that shows one valve channel's settings from an RSTMethodChannel. Assigning
 * DataSource binds the view to the channel's ValveSettings and enables the fields according to
 * IsValveEnabled, while ChannelIndex sets the header checkbox caption. Checking the header
 * checkbox enables the inner fields, or resets it when the channel itself is disabled. On load,
 * the control builds the cycle-time text and switches the valve off if the channel is disabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using RSTReader;
using CommonUtils;
using SyviRix;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlValves.xaml
    /// </summary>
    public partial class ControlValves : UserControl
    {
        int channelIndex = 0;
        /// <summary>
        /// The setter refreshes the caption right away, so index 0 shows "Use Valve 1".
        /// </summary>
        public int ChannelIndex { get { return channelIndex; } set { channelIndex = value; UpdateValve(); } }

        RSTMethodChannel m_valveCnfg = null;
        /// <summary>
        /// Assigning null leaves the previous DataContext in place, because ShowData returns early.
        /// </summary>
        public RSTMethodChannel DataSource { get { return m_valveCnfg; } set { m_valveCnfg = value; ShowData(); } }

        public ControlValves()
        {
            InitializeComponent();
        }

        private void ShowData()
        {
            if (DataSource == null)
                return;
            this.DataContext = m_valveCnfg.ValveSettings;
            EnableFields(m_valveCnfg.ValveSettings.IsValveEnabled);
        }

        public bool IsDataChanged()
        {
            return false;
        }
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (m_valveCnfg == null)
                return false;
            return true;
        }
        
        private void UpdateValve()
        {
            cbHeaderValve.Content = "Use Valve " + (channelIndex + 1);
        }
        private void cbHeaderValve_Checked(object sender, RoutedEventArgs e)
        {
            bool bEnable = false;
            // The check uses the channel's Enabled flag, not ValveSettings.IsValveEnabled.
            if (m_valveCnfg.Enabled)
                bEnable = true;
            else
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_Channel") + (channelIndex + 1) + LocalizedStrings.GetLocalizedString("MSG_NOT_ENABLE"));
                // Resetting IsChecked raises the Unchecked handler, which disables the fields.
                cbHeaderValve.IsChecked = false;
            }
            if (bEnable)
                EnableFields(true);
        }
        private void cbHeaderValve_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableFields(false);
        }
        private void EnableFields(bool bEnable)
        {
            grdInner.IsEnabled = bEnable;
            tbCycleTime.Foreground = new SolidColorBrush(bEnable ? Colors.Black : Colors.LightGray);
            ucvalve.ValveEnabled = bEnable;
        }
        private void SetCycleTime()
        {
            string strCycle = "";
            if (m_valveCnfg.Enabled)
            {
                strCycle = LocalizedStrings.GetLocalizedString("IDS_CYCLE_DURATION_CARTRIGE");
                // For example, a duration of 30 gives the localized prefix, then "30", then the
                // seconds suffix.
                strCycle += (m_valveCnfg.CartridgeSettings.CycleDuration).ToString();
                strCycle += LocalizedStrings.GetLocalizedString("IDS_CYCLE_SECOND");
            }
            else
                strCycle = LocalizedStrings.GetLocalizedString("IDS_CYCLE_DURATION_NA");


            tbCycleTime.Text = strCycle;
            tbCycleTime.FontSize = 11;
            tbCycleTime.FontWeight = FontWeights.Bold;
            tbCycleTime.FontFamily = new FontFamily("Arial");
            tbCycleTime.FontStyle = FontStyles.Italic;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SetCycleTime();
            // DataSource must be assigned before the control loads, because m_valveCnfg is
            // dereferenced here and in SetCycleTime.
            if(!m_valveCnfg.Enabled)
            {
                ucvalve.ValveEnabled = false;
                cbHeaderValve.IsChecked = false;
                EnableFields(false);
            }
        }
    }
}
