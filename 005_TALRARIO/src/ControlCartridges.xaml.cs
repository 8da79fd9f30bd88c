/*
 * Provides one editable row of a multi-channel cartridge table, bound to a single
 * RSTMethodChannel. Assigning DataSource calls ShowData, which rebinds the row, fills labels
 * derived from the channel and enables or disables the inputs. Choosing a method in the combo box
 * asks MethodHandler to load it into the channel, raises DataSourceUpdated with the channel index
 * and redraws the row. The m_updatingDisplay flag is raised around programmatic control changes,
 * so those changes do not raise DataSourceUpdated or start a reload. The method name list is
 * static and shared by every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using RSTReader;
using TALRARIO.Controller;
using SyviRix;

namespace TALRARIO
{
    public partial class ControlCartridges : Grid
    {
        public delegate void _DataSourceUpdated(object sender, int channelIndex, string property);
        public event _DataSourceUpdated DataSourceUpdated;

        /// <summary>
        /// The channel this row edits; it is passed by ref to MethodHandler when a method is
        /// chosen.
        /// </summary>
        private RSTMethodChannel m_dataSource = null;
        /// <summary>
        /// True while ShowData or a method list refresh pushes values into the controls, so SelectionChanged and
        /// TriggerDataChanged ignore the events that this causes.
        /// </summary>
        private bool m_updatingDisplay = false;

        /// <summary>
        /// Shared by all instances, so a refresh in one row replaces the list that every row's
        /// combo box points at.
        /// </summary>
        static private List<string> m_methodNames = new List<string>();

        private bool m_isReadOnly = false;
        public bool IsReadOnly
        {
            get
            {
                return m_isReadOnly;
            }
            set
            {
                m_isReadOnly = value;

                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Stays true until the first ShowData, which sets the heater label visibility once; later
        /// changes come from the method selection handler.
        /// </summary>
        private bool m_Initializing = true;

        public RSTMethodChannel DataSource
        {
            get { return m_dataSource; }
            // Each assignment redraws the whole row, so the value must not be null.
            set
            {
                m_dataSource = value;
                ShowData(); 
            }
        }

        public ControlCartridges()
        {
            InitializeComponent();
            SetLocalizedStrings();

            // Fills the combo box before any DataSource is assigned, so a later rebind can match
            // the channel's method name.
            RefreshMethodList();
        }

        private void SetLocalizedStrings()
        {
            // Header
            hdrEnable.Content = LocalizedStrings.GetLocalizedString( "IDS_Enable");
            hdrChannel.Content = LocalizedStrings.GetLocalizedString("IDS_Channel");
            hdrMethod.Content = LocalizedStrings.GetLocalizedString("IDS_Method");
            hdrMode.Content = LocalizedStrings.GetLocalizedString("IDS_Mode");
            hdrLoadTime.Content = LocalizedStrings.GetLocalizedString("IDS_Load_Time");
            hdrCycleTime.Content = LocalizedStrings.GetLocalizedString("IDS_Cycle_Time");
            hdrHeater.Content = LocalizedStrings.GetLocalizedString("IDS_Heater");
            hdrUV.Content = LocalizedStrings.GetLocalizedString("IDS_UV");
        }

        private void OnReadOnlyChanged()
        {
            // Read-only mode swaps the method combo box for a plain label and blocks clicks on the
            // enable checkbox without greying them out.
            cbHeader.IsHitTestVisible = !m_isReadOnly;
            cbMethodlName.IsHitTestVisible = !m_isReadOnly;
            cbMethodlName.Visibility = m_isReadOnly ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
            lblMethodlName.Visibility = m_isReadOnly ?  System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        private void RefreshMethodList()
        {
            MethodHandler.GetMthdNameList(ref m_methodNames);

            // Clearing ItemsSource first forces the combo box to re-read the list; assigning the
            // same list object again would not count as a change.
            cbMethodlName.ItemsSource = null;
            cbMethodlName.ItemsSource = m_methodNames;
        }

        private int GetMethodIndex(string mthName)
        {
            // Returns -1 when the name is not in the current list.
            return m_methodNames.IndexOf(mthName);
        }

        private void ShowData()
        {
            // Set before rebinding, because the DataContext reset can change the combo box
            // selection and fire SelectionChanged.
            m_updatingDisplay = true;

            // reset context to notify data change
            this.DataContext = null;
            this.DataContext = DataSource;

            // ChannelIndex is zero-based, so index 0 is shown as "1".
            lblChName.Content = (DataSource.ChannelIndex + 1).ToString();
            lblMode.Content = DataSource.ValveSettings.IsValveEnabled ? "FIA" : "SFA";
            lblUV.Content = DataSource.UVLampSettings.IsUVLampEnable ? "ON" : "OFF";

            EnableFields(DataSource.Enabled);
            m_updatingDisplay = false;

            //
            // Make heater  parm visible once ALL data has been set ( Fixes load defaults )
            //
            if (m_Initializing)
            {
                // This runs only on the first ShowData; afterwards the heater labels are changed
                // only by the method selection handler.
                if (DataSource.HeaterSettings.IsHeaterEnable)
                {
                    SetVisibility(true);
                }
                else
                {
                    SetVisibility(false);
                }
                m_Initializing = false;
            }

            // Hide header for non-first channel DataSource
            if (DataSource.ChannelIndex != 0)
            {
                // Only channel 0 keeps the column headers, so a stack of rows shows one header
                // line.
                hdrEnable.Visibility = Visibility.Collapsed;
                hdrChannel.Visibility = Visibility.Collapsed;
                hdrMethod.Visibility = Visibility.Collapsed;
                hdrMode.Visibility = Visibility.Collapsed;
                hdrLoadTime.Visibility = Visibility.Collapsed;
                hdrCycleTime.Visibility = Visibility.Collapsed;
                hdrHeater.Visibility = Visibility.Collapsed;
                hdrUV.Visibility = Visibility.Collapsed;
            }
        }

        public bool SaveToDataSource(ref string errMsg)
        {
            return true;
        }

        private void cbHeader_Checked(object sender, RoutedEventArgs e)
        {
            // Raised with an empty property name, so listeners are told only which channel
            // changed.
            EnableFields(true);

            TriggerDataChanged("");
        }

        private void cbHeader_Unchecked(object sender, RoutedEventArgs e)
        {
            EnableFields(false);

            TriggerDataChanged("");
        }

        private void EnableFields(bool bEnable)
        {
            lblChName.IsEnabled = bEnable;
            lblMethodlName.IsEnabled = bEnable;
            cbMethodlName.IsEnabled = bEnable;
            lblMode.IsEnabled = bEnable;
            lblLoadTime.IsEnabled = bEnable;
            tbTotalTime.IsEnabled = bEnable;
            lblHeaterDisabledOff.IsEnabled = bEnable;
            lblHeater.IsEnabled = bEnable;
            lblUV.IsEnabled = bEnable;
        }

        private void SetVisibility(bool bVisibble)
        {
            // A null DataSource always selects the "disabled/off" label, whatever bVisibble is.
            if (DataSource != null && bVisibble)
            {
                lblHeaterDisabledOff.Visibility = Visibility.Hidden;
                lblHeater.Visibility = Visibility.Visible;
            }
            else
            {
                lblHeaterDisabledOff.Visibility = Visibility.Visible;
                lblHeater.Visibility = Visibility.Hidden;
            }
        }

        private void cbMethodlName_DropDownOpened(object sender, EventArgs e)
        {
            // Saved first because RefreshMethodList clears ItemsSource, which clears the combo box
            // text.
            string curMethod = cbMethodlName.Text;

            RefreshMethodList();

            if (!string.IsNullOrEmpty(curMethod))
            {
                // The restore is guarded so that SelectionChanged does not treat it as a user
                // choice and reload the method.
                m_updatingDisplay = true;
                cbMethodlName.Text = curMethod;
                m_updatingDisplay = false;
            }
        }

        private void cbMethodlName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_updatingDisplay)
            {
                return;
            }

            if (e.AddedItems.Count <= 0) // skip programmatically change
            {
                return;
            }

            // Loads the chosen method's settings into the channel; on failure an error naming
            // m_dataSource.MethodName is shown, and the row is still notified and redrawn.
            if (!MethodHandler.UpdateMethodInConfig(ref m_dataSource))
            {
                CommonUtils.GenUtil.ShowErrorMessage(
                    LocalizedStrings.GetLocalizedString("IDS_Method") + m_dataSource.MethodName +
                    LocalizedStrings.GetLocalizedString("MSG_CANNOT_LOAD"));
            }

            // Called before ShowData, while m_updatingDisplay is false, so the notification is not
            // suppressed.
            TriggerDataChanged("");

            ShowData();

            // Make heater  parm visible once ALL data has been set ( Fixes Load Defaults )
            if (DataSource.HeaterSettings.IsHeaterEnable)
            {
                SetVisibility(true);
            }
            else
            {
                SetVisibility(false);
            }

        }

        private void TriggerDataChanged(string property)
        {
            // Suppresses notifications caused by ShowData or by restoring the combo box text.
            if (m_updatingDisplay)
            {
                return;
            }

            if (DataSourceUpdated != null)
            {
                DataSourceUpdated(this, m_dataSource.ChannelIndex, property);
            }
        }

        public void HighlightLoadTime(bool hilight)
        {
            // ExtraBold marks the value; passing false restores Normal weight.
            lblLoadTime.FontWeight = hilight ? FontWeights.ExtraBold : FontWeights.Normal;
        }
        public void HighlightCycleTime(bool hilight)
        {
            tbTotalTime.FontWeight = hilight ? FontWeights.ExtraBold : FontWeights.Normal;
        }
    }
}
