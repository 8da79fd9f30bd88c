/*
 * Builds six cartridge controls, one per row of gridBody, and passes them read-only state and
 * per-channel data from an RSTMethod. Each child's DataSourceUpdated event is forwarded unchanged
 * to listeners of this control. ShowData first finds the largest load time and cycle duration
 * among enabled channels on enabled chassis. It then binds each cartridge and highlights the first
 * channel holding each maximum. SaveToDataSource asks the children to save in row order, and Print
 * passes the whole method to PrintService.
 */
using SyviRix;
using TALRARIO.Controller;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using RSTReader;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasisCartridge.xaml
    /// </summary>
    public partial class ControlPrimaryChasisCartridge : Border, IPrintable
    {
        /// <summary>
        /// Raised with the sender, channel index and property name that a child cartridge reported,
        /// so listeners see which channel changed.
        /// </summary>
        public event ControlCartridges._DataSourceUpdated DataSourceUpdated;

        private bool m_isReadOnly;
        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        private RSTReader.RSTMethod m_method;
        /// <summary>
        /// Assigning refreshes the children at once; a null value is stored, but ShowData then
        /// returns and leaves the children as they were.
        /// </summary>
        public RSTReader.RSTMethod DataSource
        {
            get { return m_method; }
            set
            {
                m_method = value;
				ShowData();
			}
        }

		/// <summary>
		/// Filled once by Initialize; the list position equals the grid row and the channel index
		/// used by ShowData.
		/// </summary>
		List<ControlCartridges> m_lstCartridges = new List<ControlCartridges>();

		public ControlPrimaryChasisCartridge()
		{
			InitializeComponent();
			Initialize();
		}

		private void Initialize()
		{
			// Clearing first keeps the list at exactly six entries if Initialize runs again,
			// though the grid would still gain new children.
			m_lstCartridges.Clear();
			for (int nRow = 0; nRow < 6; nRow++)
			{
				ControlCartridges cartridge = new ControlCartridges();
				gridBody.Children.Add(cartridge);
				cartridge.SetValue(Grid.RowProperty, nRow);

				m_lstCartridges.Add(cartridge);

				cartridge.DataSourceUpdated += cartridge_DataSourceUpdated;
			}
		}

		private void cartridge_DataSourceUpdated(object sender, int channelIndex, string property)
		{
			if (DataSourceUpdated != null)
			{
				DataSourceUpdated(sender, channelIndex, property);
			}
		}

		private void OnReadOnlyChanged()
        {
			for (int nRow = 0; nRow < m_lstCartridges.Count; nRow++)
			{
				m_lstCartridges[nRow].IsReadOnly = m_isReadOnly;	
			}
		}
        public void ShowData()
        {
			if (DataSource == null)
			{
				return;
			}

			int nMaxLoadTime = 0;
			int nMaxCycleTime = 0;

			// Channels of a disabled chassis or disabled channels are skipped, so their values
			// never become the maximum used for highlighting.
			for (int nIndex = 0; nIndex < DataSource.MethodChannels.Count; nIndex++)
			{
                // Two channels per chassis: channels 0 and 1 map to chassis 0, channels 4 and 5 to
                // chassis 2.
                int nChannelChassisIndex = nIndex / 2;

                if (DataSource.MethodChassises[nChannelChassisIndex].Enabled == false) 
                    continue;
				ACA3700MethodData method = DataSource.MethodChannels[nIndex];
				if (method.Enabled == false)
					continue;

				if (nMaxLoadTime < method.ValveSettings.LoadTime)
				{
					nMaxLoadTime = method.ValveSettings.LoadTime;
				}
				if (nMaxCycleTime < method.CartridgeSettings.CycleDuration)
				{
					nMaxCycleTime = method.CartridgeSettings.CycleDuration;
				}
			}

			bool bMaxLoadTimeShown = false;
			bool bMaxCycleTimeShown = false;

			//Assume this array will always hold 6 channels per chasis.
			List<RSTMethodChannel> lstMethodChannels = DataSource.MethodChannels;
            // Bounded by both counts, so channels past the sixth are not shown, and with fewer
            // channels the remaining cartridges keep their old data.
            for (int nChannelIndex = 0; nChannelIndex < lstMethodChannels.Count && nChannelIndex < m_lstCartridges.Count; nChannelIndex++)
			{
				ControlCartridges cartridges = m_lstCartridges[nChannelIndex];
				cartridges.DataSource = lstMethodChannels[nChannelIndex];

                int nChannelChassisIndex = nChannelIndex / 2;
                // A cartridge is disabled when its chassis is, whatever the channel's own Enabled
                // flag says.
                cartridges.IsEnabled = DataSource.MethodChassises[nChannelChassisIndex].Enabled;

                bool bIsMaxCycleTime = cartridges.IsEnabled &&
                    lstMethodChannels[nChannelIndex].Enabled &&
                    nMaxCycleTime == lstMethodChannels[nChannelIndex].CartridgeSettings.CycleDuration;
                // Only the first match is highlighted: if channels 1 and 3 both have the maximum
                // cycle duration of 30, channel 1 gets true and channel 3 gets false, so earlier
                // highlights are also cleared on each refresh.
                cartridges.HighlightCycleTime(!bMaxCycleTimeShown & bIsMaxCycleTime);

                bool bIsMaxLoadTime = cartridges.IsEnabled &&
                    lstMethodChannels[nChannelIndex].Enabled &&
                    nMaxLoadTime == lstMethodChannels[nChannelIndex].ValveSettings.LoadTime;
                cartridges.HighlightLoadTime(!bMaxLoadTimeShown & bIsMaxLoadTime);

                if (!bMaxCycleTimeShown & bIsMaxCycleTime)
				{
					bMaxCycleTimeShown = true;
				}
                if (!bMaxLoadTimeShown & bIsMaxLoadTime)
				{
					bMaxLoadTimeShown = true;
				}
			}
		}

        public bool IsDataChanged()
        {
            return false;
        }

		/// <summary>
		/// Returns false when no method is set. Stops at the first child that fails, leaving later
		/// cartridges unsaved, and that child supplies strErrMsg.
		/// </summary>
		public bool SaveToDataSource(ref string strErrMsg)
        {
            if (m_method == null)
                return false;

            for (int nChannelIndex = 0; nChannelIndex < m_lstCartridges.Count; nChannelIndex++)
            {
                if (m_lstCartridges[nChannelIndex].SaveToDataSource(ref strErrMsg) == false)
                {
                    return false;
                }
            }
            return true;
        }

        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            // The print call's outcome is not checked; this method reports success regardless.
            PrintService.PrintConfigChannels(printer, this.DataSource);

            return true;
        }
    }
}
