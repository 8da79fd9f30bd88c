/*
 * Edits the UV lamp settings of the two channels that belong to one chassis. ChassisId selects
 * that pair of entries in the channel list. The checkboxes show and store each channel's enable
 * and off-at-end flags, and the checkbox handlers keep the two channels switched together.
 * Changing either ChassisId or DataSource refreshes the boxes through ShowData. SaveToDataSource
 * copies the four box states back into the same two list entries.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using RSTReader;

namespace TALRARIO
{
    /// <summary>
    /// ControlPrimaryChasisUVLamp.xaml 的交互逻辑
    /// </summary>
    public partial class ControlPrimaryChasisUVLamp : UserControl
    {
        #region Private Members
        private ACA3700Config.Chassis m_chassisId;
        /// <summary>
        /// Positions in DataSource of the two channels shown; OnUpdateChassisId always sets index2
        /// to index1 + 1.
        /// </summary>
        private int index1 = 0;
        private int index2 = 1;
        private List<RSTMethodChannel> m_dataUVLampSettings = null;
        /// <summary>
        /// Set while ShowData fills the checkboxes, so that handlers raised by that filling skip
        /// the not-enabled message.
        /// </summary>
        private bool m_initializingDisplay = true;
        #endregion
        #region Properties
        public bool InitializingDisplay
        {
            get { return m_initializingDisplay; }
            set { m_initializingDisplay = value; }
        }
        /// <summary>
        /// Chassis Id (Active, Mid, Stanby)
        /// </summary>
        public ACA3700Config.Chassis ChassisId
        {
            get { return m_chassisId; }
            set
            {
                m_chassisId = value;
                OnUpdateChassisId();
            }
        }
        /// <summary>
        /// Data Source
        /// </summary>
        public List<RSTMethodChannel> DataSource
        {
            get { return m_dataUVLampSettings; }
            set
            {
                m_dataUVLampSettings = value;
                ShowData();
            }
        }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlPrimaryChasisUVLamp()
        {
            InitializeComponent();
            // Runs once with the default ChassisId, whose integer value is 0, so the headers read
            // UV Lamp 1 and UV Lamp 2; DataSource is still null here, so ShowData returns early.
            OnUpdateChassisId();
        }
        /// <summary>
        /// ChassisId发生改变时相应函数，显示相应的参数
        /// </summary>
        private void OnUpdateChassisId()
        {
            // Each chassis owns two consecutive channels: a chassis value of 1 gives index1 = 2
            // and index2 = 3, shown as UV Lamp 3 and UV Lamp 4.
            index1 = (int)this.ChassisId * 2;
            index2 = index1 + 1;
            group1.Header = "UV Lamp " + (index1 + 1).ToString();
            group2.Header = "UV Lamp " + (index2 + 1).ToString();
            ShowData();
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        private void ShowData()
        {
            if (this.DataSource == null)
            {
                return;
            }

            InitializingDisplay = true;
            // DataSource must hold at least index2 + 1 entries, or this indexing throws.
            cbUVLamp1.IsChecked = DataSource[index1].UVLampSettings.IsUVLampEnable;
            cbUVLamp2.IsChecked = DataSource[index2].UVLampSettings.IsUVLampEnable;
            cbUVLamp1IsOffAtEnd.IsChecked = DataSource[index1].UVLampSettings.IsUVLampOffAtEnd;
            cbUVLamp2IsOffAtEnd.IsChecked = DataSource[index2].UVLampSettings.IsUVLampOffAtEnd;
            // Cleared again so that later user clicks on a disabled channel do show the message.
            InitializingDisplay = false;
        }

        /// <summary>
        /// 检查数据是否发生改变
        /// </summary>
        /// <returns></returns>
        public bool IsDataChanged()
        {
            // Always false; edits are not tracked here.
            return false;
        }

        /// <summary>
        /// 保存数据到数据源
        /// </summary>
        /// <param name="strErrMsg">错误信息</param>
        /// <returns>成功返回true，否则返回false</returns>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (this.m_dataUVLampSettings == null)
            {
                return false;
            }
            // Each box must hold true or false at this point, because Value is read from the
            // nullable IsChecked.
            DataSource[index1].UVLampSettings.IsUVLampEnable = cbUVLamp1.IsChecked.Value;
            DataSource[index2].UVLampSettings.IsUVLampEnable = cbUVLamp2.IsChecked.Value;
            DataSource[index1].UVLampSettings.IsUVLampOffAtEnd = cbUVLamp1IsOffAtEnd.IsChecked.Value;
            DataSource[index2].UVLampSettings.IsUVLampOffAtEnd = cbUVLamp2IsOffAtEnd.IsChecked.Value;
            return true;
        }

        private void cbUVLamp1_Checked(object sender, RoutedEventArgs e)
        {
            // The off-at-end box is usable only while its lamp is checked; the Unchecked handler
            // disables it again.
            cbUVLamp1IsOffAtEnd.IsEnabled = true;
            // For an enabled channel, checking lamp 1 also checks lamp 2. That raises
            // cbUVLamp2_Checked, whose attempt to check lamp 1 raises no further event because
            // lamp 1 is already checked.
            if (DataSource[index1].Enabled)   //if ACA lamp controller module exist
                cbUVLamp2.IsChecked = true;
            else
            {
                if (!InitializingDisplay)
                {
                    CommonUtils.GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + (index1 + 1).ToString() +
                                                        SyviRix.LocalizedStrings.GetLocalizedString("MSG_NOT_ENABLE"));
                }
                // A disabled channel is forced back off. The message naming channel index1 + 1
                // appears only outside ShowData.
                cbUVLamp1.IsChecked = false;
            }
        }

        private void cbUVLamp2_Checked(object sender, RoutedEventArgs e)
        {
            cbUVLamp2IsOffAtEnd.IsEnabled = true;
            if (DataSource[index2].Enabled)   //if ACA lamp controller module exist
                cbUVLamp1.IsChecked = true;
            else
            {
                if (!InitializingDisplay)
                {
                    CommonUtils.GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + (index2 + 1).ToString() +
                                                        SyviRix.LocalizedStrings.GetLocalizedString("MSG_NOT_ENABLE"));
                }
                cbUVLamp2.IsChecked = false;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // On load, any channel whose Enabled flag is false has both of its boxes cleared,
            // whatever the stored settings say.
            if (DataSource[index1].Enabled == false)      //if ACA lamp controller module not exist,uncheck the checkbox
            {
                cbUVLamp1.IsChecked = false;
                cbUVLamp1IsOffAtEnd.IsChecked = false;
            }
            if (DataSource[index2].Enabled == false)      //if ACA lamp controller module not exist,uncheck the checkbox
            {
                cbUVLamp2.IsChecked = false;
                cbUVLamp2IsOffAtEnd.IsChecked = false;
            }
        }

        private void cbUVLamp1_Unchecked(object sender, RoutedEventArgs e)
        {
            cbUVLamp1IsOffAtEnd.IsEnabled = false;
            // The partner is unchecked only when this channel is enabled, so forcing a disabled
            // lamp off does not switch off the other lamp.
            if (DataSource[index1].Enabled)   //if ACA lamp controller module exist
                cbUVLamp2.IsChecked = false;
        }

        private void cbUVLamp2_Unchecked(object sender, RoutedEventArgs e)
        {
            cbUVLamp2IsOffAtEnd.IsEnabled = false;
            if (DataSource[index2].Enabled)   //if ACA lamp controller module exist
                cbUVLamp1.IsChecked = false;
        }

        private void cbUVLamp1IsOffAtEnd_Checked(object sender, RoutedEventArgs e)
        {
            // The same pairing rule as for the lamp boxes, applied to the off-at-end flags of the
            // two channels.
            if (DataSource[index1].Enabled)   //if ACA lamp controller module exist
                cbUVLamp2IsOffAtEnd.IsChecked = true;
            else
            {
                if (!InitializingDisplay)
                {
                    CommonUtils.GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + (index1 + 1).ToString() +
                                                        SyviRix.LocalizedStrings.GetLocalizedString("MSG_NOT_ENABLE"));
                }
                cbUVLamp1IsOffAtEnd.IsChecked = false;
            }
        }

        private void cbUVLamp1IsOffAtEnd_Unchecked(object sender, RoutedEventArgs e)
        {
            if (DataSource[index1].Enabled)   //if ACA lamp controller module exist
                cbUVLamp2IsOffAtEnd.IsChecked = false;
        }

        private void cbUVLamp2IsOffAtEnd_Checked(object sender, RoutedEventArgs e)
        {
            // For lamp 2, a disabled channel has its off-at-end box forced back off, and the
            // message names channel index2 + 1.
            if (DataSource[index2].Enabled)   //if ACA lamp controller module exist
                cbUVLamp1IsOffAtEnd.IsChecked = true;
            else
            {
                if (!InitializingDisplay)
                {
                    CommonUtils.GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + (index2 + 1).ToString() +
                                                        SyviRix.LocalizedStrings.GetLocalizedString("MSG_NOT_ENABLE"));
                }
                cbUVLamp2IsOffAtEnd.IsChecked = false;
            }
        }

        private void cbUVLamp2IsOffAtEnd_Unchecked(object sender, RoutedEventArgs e)
        {
            if (DataSource[index2].Enabled)   //if ACA lamp controller module exist
                cbUVLamp1IsOffAtEnd.IsChecked = false;
        }
    }
}
