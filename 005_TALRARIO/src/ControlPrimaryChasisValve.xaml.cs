/*
 * Shows the two valves of one chassis: a chassis number n assigns channel indexes 2n and 2n+1 to
 * ctrlValve1 and ctrlValve2. DataSource, a list of method channels, supplies each valve's channel
 * by those indexes. Set ChassisId before DataSource, because ShowData reads the indexes already on
 * the valves and does not re-run when the chassis changes.
 */
using static TALRARIO.ACA3700Config;
using NorleZa;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasisValve.xaml
    /// </summary>
    public partial class ControlPrimaryChasisValve : UserControl
    {
        //// Properties
        private Chassis m_chassisId;
        public Chassis ChassisId
        {
            get { return m_chassisId; }
            set
            {
                m_chassisId = value;
                OnUpdateChassisId();
            }
        }

        private List<RSTReader.RSTMethodChannel> m_dataValveSettings;
        public List<RSTReader.RSTMethodChannel> DataSource
        {
            get { return m_dataValveSettings; }
            set
            {
                m_dataValveSettings = value;
                ShowData();
            }
        }

        private RSTReader.RSTMethod m_primaryChassisSettings;
        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public RSTReader.RSTMethod PrimaryChassisSettings
        {
            get { return m_primaryChassisSettings; }
            set { m_primaryChassisSettings = value; }
        }


        public ControlPrimaryChasisValve()
        {
            InitializeComponent();
            InitializeChildren();
        }

        private void InitializeChildren()
        {
            // ChassisId still has its default value during construction, so the valves start on
            // the channels of chassis value 0 until ChassisId is set.
            ctrlValve1.ChannelIndex = (int)ChassisId * 2;
            ctrlValve2.ChannelIndex = ctrlValve1.ChannelIndex + 1;
        }

        private void OnUpdateChassisId()
        {
            int nChannelIndx1 = 2 * (int)m_chassisId;
            int nChannelIndx2 = nChannelIndx1 + 1;

            ctrlValve1.ChannelIndex = nChannelIndx1; ;
            ctrlValve2.ChannelIndex = nChannelIndx2;
        }

        private void ShowData()
        {
            if (DataSource == null) return;
            // The list must hold at least 2n+2 entries; for chassis 2 the valves read entries 4
            // and 5.
            ctrlValve1.DataSource = DataSource[ctrlValve1.ChannelIndex];
            ctrlValve2.DataSource = DataSource[ctrlValve2.ChannelIndex];
        }

        public bool IsDataChanged()
        {
            return false;
        }

		public bool SaveToDataSource(ref string strErrMsg)
        {
            if (m_dataValveSettings == null) return false;

            string strPropertyName = " ";
            // Results and messages from the children are passed back; the first failure's message is kept.
            bool bResult = true;
            // Both valves are asked to save even when the first one fails.
            if (!ctrlValve1.SaveToDataSource(ref strPropertyName)) { strErrMsg = strPropertyName; bResult = false; }
            strPropertyName = "";
            if (!ctrlValve2.SaveToDataSource(ref strPropertyName)) { if (bResult) strErrMsg = strPropertyName; bResult = false; }

            return bResult;
        }
    }
}
