/*
 * Holds two heater controls for one chassis. ChassisId selects which pair of channels they show:
 * chassis n maps to entries 2n and 2n+1 of the DataSource list. Changing either ChassisId or
 * DataSource reassigns both heaters. SaveToDataSource asks the first heater and then the second,
 * passing back the first failure's message.
 */
using static TALRARIO.ACA3700Config;
using RSTReader;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasisHeater.xaml 
    /// </summary> 
    public partial class ControlPrimaryChasisHeater : UserControl
    {
        #region  m_dataSource
        /// <summary>
        /// Its underlying integer value selects the channel pair.
        /// </summary>
        private Chassis m_chassisId;
        private List<RSTMethodChannel> m_dataHeaterSettings;
        /// <summary>
        /// Stored only; assigning it does not refresh the display.
        /// </summary>
        private RSTMethod m_primaryChassisSettings;
        #endregion
  
        public Chassis ChassisId
        {
            get
            {
                return m_chassisId;
            }
            set
            {
                m_chassisId = value;
                OnUpdateChassisId();
            }
        }
         
        public RSTMethod PrimaryChassisSettings
        {
            get
            {
                return m_primaryChassisSettings;
            }
            set
            {
                m_primaryChassisSettings = value;
            }
        }
         
        #region Constructor
        public ControlPrimaryChasisHeater()
        {
            InitializeComponent();
            // These values are overwritten by the call below. ChassisId still has its default
            // underlying value 0, which gives channels 0 and 1, and ShowData returns early because
            // no list is set yet.
            ctrlHeater1.ChannelIndex = 0;
            ctrlHeater2.ChannelIndex = 1;
            OnUpdateChassisId();
        }

        #endregion

        private void OnUpdateChassisId()
        {
            // For example, a chassis whose underlying value is 2 gets channels 4 and 5.
            ctrlHeater1.ChannelIndex = 2 * (int)ChassisId;
            ctrlHeater2.ChannelIndex = ctrlHeater1.ChannelIndex + 1;
            ShowData();
        }

        #region Configuration Methods
        public System.Collections.Generic.List<RSTMethodChannel> DataSource
        {
            get
            {
                return m_dataHeaterSettings;
            }
            set
            {
                m_dataHeaterSettings = value;
                ShowData();
            }
        }

        private void ShowData()
        {
            if (DataSource == null)
                return;
            // The list must hold at least 2n+2 entries for chassis n; otherwise the indexer throws
            // ArgumentOutOfRangeException.
            ctrlHeater1.DataSource = DataSource[ctrlHeater1.ChannelIndex];
            ctrlHeater2.DataSource = DataSource[ctrlHeater2.ChannelIndex];
        }
         
        public bool IsDataChanged()
        { 
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // With no channel list it reports failure and leaves strErrMsg unchanged.
            if (m_dataHeaterSettings == null)
                return false;

            string strErrMsg2 = " "; 
            if (!ctrlHeater1.SaveToDataSource(ref strErrMsg2))
            {
                strErrMsg = strErrMsg2;
                return false;
            }
            strErrMsg2 = "";
            if (!ctrlHeater2.SaveToDataSource(ref strErrMsg2))
            {
                strErrMsg = strErrMsg2;
                return false;
            }
            return true;
        }
        #endregion
    }
}
