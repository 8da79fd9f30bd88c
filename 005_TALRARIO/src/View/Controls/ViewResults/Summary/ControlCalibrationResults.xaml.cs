/*
 * Shows calibration results in six fixed tabs, one per channel, each holding a
 * ControlChannelCalibration. Every method treats the tab position i as the channel index for
 * calibration lookups, DetectorSettings and the active config. The tabs are created once in the
 * constructor. Assigning Calibration pushes each channel's data into its tab and enables a tab
 * only when that channel has calibration data and its detector setting is enabled. UpdateFinalUnit
 * copies unit settings into each tab, ResetSelection selects a tab that has data, and Print hands
 * off to the selected tab.
 */
namespace TALRARIO.View.Controls.ViewResults.Summary
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ControlCalibrationResults.xaml
    /// </summary>
    public partial class ControlCalibrationResults : UserControl, IPrintable
    {
        #region private members
        private Model.Calibration.Calibration m_Calibration;
        #endregion

        #region public methods
        /// <summary>
        /// Constructor
        /// </summary>
        public ControlCalibrationResults()
        {
            this.InitializeComponent();
            this.PrepareTabControl();
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the calibration
        /// </summary>
        public Model.Calibration.Calibration Calibration
        {
            get
            {
                return this.m_Calibration;
            }
            set
            {
                this.m_Calibration = value;


                this.UpdateInformationInControls();
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Selects the first tab whose channel has a calibration analysis. For example, if channel
        /// 0 has none and channel 1 has one, tab index 1 (header number 2) is selected. If no
        /// channel has data, the current selection stays unchanged.
        /// </summary>
        public void ResetSelection()
        {
            if (this.Calibration == null)
            {
                return;
            }

            for (int i = 0; i < this.tabCtrlChannelCalibration.Items.Count; i++)
            {
                TabItem ti = (TabItem)this.tabCtrlChannelCalibration.Items[i];
                ControlChannelCalibration ct = (ControlChannelCalibration)ti.Content;

                if (this.Calibration.GetCalibAna(i) != null)
                {
                    this.tabCtrlChannelCalibration.SelectedIndex = i;
                    return;
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// private method to prepare Tab Controls
        /// </summary>
        private void PrepareTabControl()
        {
            // Six tabs are created in all. The header number is one-based, so i = 0 gives the
            // localized channel word followed by 1.
            for (int i = 0; i < 6; i++)
            {
                TabItem ti = new TabItem();
                ti.Header = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Channel") + " " + (i + 1).ToString();
                ti.Content = new ControlChannelCalibration();

                this.tabCtrlChannelCalibration.Items.Add(ti);

                ti = null;
            }
        }

        public void UpdateInformationInControls()
        {
            // With no calibration, the tabs keep whatever they displayed before.
            if (this.m_Calibration == null)
            {
                return;
            }

            for (int i = 0; i < this.tabCtrlChannelCalibration.Items.Count; i++)
            {
                TabItem ti = (TabItem)this.tabCtrlChannelCalibration.Items[i];
                ControlChannelCalibration ct = (ControlChannelCalibration)ti.Content;

                Model.Calibration.CalibAna CalibChannelResult = null;

                // The lookup for tab i returns null when that channel has no calibration data, and
                // the else branch handles that case.
                CalibChannelResult = this.Calibration.GetCalibAnaSortedSTD(i, true);

                if (CalibChannelResult != null)
                {
                    ct.ChannelIndex = i;

                    // DetectorSettings is indexed by the tab position. It is read only for
                    // channels that have calibration data, so it needs an entry for each of those
                    // channels.
                    ct.Method = OfflineActiveConfig.Instance.DetectorSettings[i];

                    ct.ChannelCalibrationAna = CalibChannelResult;
                    // A channel with calibration data whose detector is not enabled still gets its
                    // values, but its tab is disabled.
                    ti.IsEnabled = ct.Method.Enabled;
                    // UpdateValue is called only after ChannelIndex, Method and
                    // ChannelCalibrationAna have all been set.
                    ct.UpdateValue();
                }
                else
                {
                    // For a channel without data, the display object is reset if one exists, the
                    // tab is disabled and the controls are cleared.
                    if (ct.CalibAnaForDisplay != null)
                    {
                        ct.CalibAnaForDisplay.Initialize();
                    }
                    ti.IsEnabled = false;

                    ct.ClearControls();
                }
            }
        }

        /// <summary>
        /// Gives each tab the conversion factor, calibrant unit and final unit for its channel
        /// index from the offline results handler's active config. Any exception for one tab is
        /// caught and ignored, so the loop still moves on to the remaining channels.
        /// </summary>
        public void UpdateFinalUnit()
        {
            for (int i = 0; i < this.tabCtrlChannelCalibration.Items.Count; i++)
            {
                try
                {
                    ControlChannelCalibration Ctrl = ((TabItem)this.tabCtrlChannelCalibration.Items[i]).Content as ControlChannelCalibration;

                    Ctrl.ConversionFactor = Controller.Results.OfflineResultsHandler.Instance.ActiveConfig.GetConversionFactor(i);
                    Ctrl.CalibrantlUnit = Controller.Results.OfflineResultsHandler.Instance.ActiveConfig.GetCalibrantUnit(i);
                    Ctrl.FinalUnit = Controller.Results.OfflineResultsHandler.Instance.ActiveConfig.GetFinalUnit(i);
                }
                catch { };
            }
        }
        #endregion

        #region IPrintable Members

        /// <summary>
        /// Returns false when no tab is selected (SelectedIndex is -1). Otherwise the selected
        /// tab's control prints and fills errMsg itself.
        /// </summary>
        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            int channelIndex = this.tabCtrlChannelCalibration.SelectedIndex;
            if (channelIndex < 0 || channelIndex > this.tabCtrlChannelCalibration.Items.Count)
            {
                return false;
            }

            return ((ControlChannelCalibration)((TabItem)this.tabCtrlChannelCalibration.Items[channelIndex]).Content).Print(printer, ref errMsg);
        }

        #endregion
    }
}
