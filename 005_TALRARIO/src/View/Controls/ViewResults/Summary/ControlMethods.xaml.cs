/*
 * Shows a channel method as a tab control with six fixed tabs, one ControlMethodChannel per
 * channel. Assigning DataSource passes the method to each channel control, enables only the
 * channels the method marks as enabled, and selects the first enabled one. Changes to
 * measure-peak-by settings inside a channel are passed on through this control's own event. Saving
 * and printing are done by the channel controls, either all six in order or only the selected one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyviRix;
using RSTReader;
using TALRARIO.Model.Results;
using Prism.Events;
using Prism;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// This control displays the channel methods in the summary tab
    /// </summary>
    public partial class ControlMethods : TabControl, IPrintable 
    {

        #region Event
        public event _OnMeasurePeakByChange OnMeasurePeakByChange = null;
        #endregion Event

        #region Private members

       
        RSTMethod m_dataSource;

        #endregion Private members
        #region Properties

        /// <summary>
        /// get or set the data source (RST Method)
        /// </summary>
        public RSTMethod DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;
                OnUpdateDataSource();
            }
        }

        #endregion Properties
        

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public ControlMethods()
        {
            InitializeComponent();
            Initialize();
        }
        private void Initialize()
        {
            // The number of channels is fixed at six, and OnUpdateDataSource and SaveToDataSource
            // rely on these six items being in this order.
            for (int i = 0; i < 6; ++i)
            {
                ControlMethodChannel tempMethodChannel = new ControlMethodChannel();
                TabItem tempTabItem = new TabItem();
                tempTabItem.Header = LocalizedStrings.GetLocalizedString("IDS_Channel") + " " + (i + 1).ToString();
                tempTabItem.Content = tempMethodChannel;
                tempMethodChannel.ChannelIndex = i;
                // Each channel's event is routed through this control, so callers only need to
                // subscribe once.
                tempMethodChannel.OnMeasurePeakByChange += MethodChannel_OnMeasurePeakByChange;
                this.Items.Add(tempTabItem);
            }
        }
        #endregion Constructor

        #region Private Methods

        private void MethodChannel_OnMeasurePeakByChange(object sender, int channelIndex, MeasurePeakBy peakMethod)
        {
            // The channel's index and new peak method are passed on unchanged; when nothing is
            // subscribed, the call does nothing.
            OnMeasurePeakByChange?.Invoke(sender, channelIndex, peakMethod);
        }

        private void OnUpdateDataSource()
        {
         
            bool bSelectedChannel = false;
            // Requires a non-null DataSource with at least six MethodChannels, with index i
            // matching tab i.
            for (int i = 0; i < 6; ++i)
            {
                TabItem tempTabItem = this.Items[i] as TabItem;
                
                // update the data source for method channel
                (tempTabItem.Content as ControlMethodChannel).Method = DataSource;

                // enable the tab according to whether the channel is enabled
                tempTabItem.IsEnabled = DataSource.MethodChannels[i].Enabled;

                // Only the first enabled channel is selected: with channels 2 and 4 enabled, tab
                // index 1 is chosen. If no channel is enabled, the selection is not changed.
                if (!bSelectedChannel && tempTabItem.IsEnabled)
                {
                    tempTabItem.IsSelected = true;
                    bSelectedChannel = true;
                }
            }
        }
        #endregion Private Methods

        #region Public methods


      

        /// <summary>
        /// used to save the displayed values to the data source (from the RST file)
        /// </summary>
        /// <returns></returns>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            for (int i = 0; i < 6; ++i)
            {
                // Saving stops at the first channel that fails, leaving its message in strErrMsg;
                // channels before it have already been saved.
                if (!((this.Items[i] as TabItem).Content as ControlMethodChannel).SaveToDataSource(ref strErrMsg))
                {
                    return false;
                }
            }
            return true;
        }


        #endregion Public methods

        #region Implement IResetable

        /// <summary>
        /// resets the control
        /// </summary>
        public void ResetSelection()
        {
        }


        #endregion Implement IResetable

        #region IPrintable Members
        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            int nChannelIndex = this.SelectedIndex;
            // When nothing is selected, SelectedIndex is -1, and the method returns false.
            if (nChannelIndex < 0 || nChannelIndex >= this.Items.Count)
            {
                return false;
            }
            ControlMethodChannel ctrlChannel = (this.Items[nChannelIndex] as TabItem).Content as ControlMethodChannel;
            // A tab whose content is not a ControlMethodChannel is reported as a failed print
            // instead of throwing.
            return ctrlChannel != null ? ctrlChannel.Print(printer, ref errMsg) : false;
        }

        #endregion IPrintable Members
    }

}
