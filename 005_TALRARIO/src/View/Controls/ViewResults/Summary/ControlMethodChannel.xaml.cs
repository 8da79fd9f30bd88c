/*
 * Shows one channel of an RST method as three tabs: calibration table, signal peak marking and
 * method configuration. The constructor builds the tab pages once and stores them in
 * m_printablePages in tab order, so the Item enum indexes both the tab items and that array.
 * Assigning Method fills every page from MethodChannels[ChannelIndex]. Saving walks the pages in
 * tab order, and printing delegates to whichever page is selected. Changes to the measure-peaks-by
 * selection are forwarded through OnMeasurePeakByChange together with the channel index.
 */
using SyviRix;
using CommonUtils;
using RSTReader;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CydaLor;

namespace TALRARIO.View.Controls.ViewResults.Summary
{
    public partial class ControlMethodChannel : UserControl, IPrintable
    {
        /// <summary>
        /// Values double as tab positions and as indexes into m_printablePages; reordering them
        /// without matching PopulateTabControl breaks every lookup and cast below.
        /// </summary>
        private enum Item
        {
            CalibrationTable = 0,
            SignalPeakMarking,
            Configuration
        }

        private int m_channelIndex;
        private RSTMethod m_method;
        IPrintable[] m_printablePages;


        /// <summary>
        /// Setting this does not refresh the display; set it before Method, whose setter reads it
        /// to pick the channel.
        /// </summary>
        public int ChannelIndex
        {
            get
            {
                return m_channelIndex;
            }
            set
            {
                m_channelIndex = value;
            }
        }

        public RSTMethod Method
        {
            get
            {
                return m_method;
            }
            set
            {
                m_method = value;
                // DisplayData runs on every assignment, indexing MethodChannels with the current
                // ChannelIndex.
                DisplayData();
            }
        }

        public event _OnMeasurePeakByChange OnMeasurePeakByChange;

        public ControlMethodChannel()
        {
            InitializeComponent();
            PopulateTabControl();
            InitialiseEvents();
        }

        /// <summary>
        /// Must run after PopulateTabControl, because it casts the peak-marking tab's content to
        /// reach its combo box.
        /// </summary>
        private void InitialiseEvents()
        {
            UCSignalsPeakMarking ctrlSignalPeakMarking = (UCSignalsPeakMarking)(((TabItem)(tabControlMethod.Items[(int)Item.SignalPeakMarking])).Content);
            ctrlSignalPeakMarking.cbMeasurePeaksBy.SelectionChanged += cbMeasurePeaksBy_SelectionChanged;
        }
        private void cbMeasurePeaksBy_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UCSignalsPeakMarking ctrlSignalPeakMarking = (UCSignalsPeakMarking)(((TabItem)(tabControlMethod.Items[(int)Item.SignalPeakMarking])).Content);
            MeasurePeakBy measurePeakBy;
            String option = "";
            int index = ctrlSignalPeakMarking.cbMeasurePeaksBy.SelectedIndex;
            // Index 0 maps to "Height" and 1 to "Area"; any other index, including -1 for no
            // selection, leaves option empty before the lookup.
            switch (index)
            {
                case 0:
                    option = "Height";
                    break;
                case 1:
                    option = "Area";
                    break;
                default: break;
            }
            // Converts the option text into a MeasurePeakBy through the method data's peak-option
            // list.
            measurePeakBy = (MeasurePeakBy)CommonUtils.DropListOption.ValueOf
                               (option, ACA3700MethodData.MeasurePeakOptions);
            // Forwards the combo box as sender together with ChannelIndex so the listener knows
            // which channel changed.
            OnMeasurePeakByChange?.Invoke(sender, ChannelIndex, measurePeakBy);
        }
        public void ResetSelection()
        {
            tabControlMethod.SelectedIndex = 0;
        }
        private void PopulateTabControl()
        {
            ControlCalibrationTable ctrlCalibrationTable = new ControlCalibrationTable();
            UCSignalsPeakMarking ctrlSignalsPeakMarking = new UCSignalsPeakMarking();
            UCMethodConfig ctrlMethodConfig = new UCMethodConfig();
            // Array order follows Item, and the tabs added below follow the same order.
            m_printablePages = new IPrintable[] {ctrlCalibrationTable, ctrlSignalsPeakMarking,  
                                                    ctrlMethodConfig};
            // The calibration table and configuration pages are flagged read-only; the
            // peak-marking page is left unflagged.
            ctrlCalibrationTable.IsReadonly = true;
            ctrlMethodConfig.IsReadOnly = true;

            TabItem tabItem = new TabItem
            {
                Header = LocalizedStrings.GetLocalizedString("IDS_C_TABLE"),
                Content = m_printablePages[(int)Item.CalibrationTable]
            };
            tabControlMethod.Items.Add(tabItem);
            tabItem = null;

            tabItem = new TabItem
            {
                Header = LocalizedStrings.GetLocalizedString("IDS_RS_PEAKMARKING"),
                Content = m_printablePages[(int)Item.SignalPeakMarking]
            };
            tabControlMethod.Items.Add(tabItem);
            tabItem = null;

            tabItem = new TabItem
            {
                Header = LocalizedStrings.GetLocalizedString("IDS_METHOD_CONFIG"),
                Content = m_printablePages[(int)Item.Configuration]
            };
            tabControlMethod.Items.Add(tabItem);
            tabItem = null;
        }

        private void DisplayData()
        {
            ControlCalibrationTable ctrlCalibrationTable    = (ControlCalibrationTable)
                                                            (((TabItem)(tabControlMethod.Items[(int)Item.CalibrationTable])).Content);
            // Commits any pending row edit in the calibration grid before its DataSource is
            // replaced.
            ctrlCalibrationTable.dataGridCalibration.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row, true);
           
            ctrlCalibrationTable.DataSource                 = m_method.MethodChannels[ChannelIndex];
            ctrlCalibrationTable.chkbRecallLatestCalibration.IsChecked = m_method.MethodChannels[ChannelIndex].MethodCalibration.RecallLatestCalibration;

            UCSignalsPeakMarking ctrlSignalPeakMarking      = (UCSignalsPeakMarking)
                                                            (((TabItem)(tabControlMethod.Items[(int)Item.SignalPeakMarking])).Content);
            ctrlSignalPeakMarking.DataSource = m_method.MethodChannels[ChannelIndex].MethodPeakSettings;

            UCMethodConfig ctrlMethodConfig                 = (UCMethodConfig)
                                                            (((TabItem)(tabControlMethod.Items[(int)Item.Configuration])).Content);
            ctrlMethodConfig.DataSource                     = m_method.MethodChannels[ChannelIndex];

            tbMethodName.Text                               = m_method.MethodChannels[ChannelIndex].MethodName;
        }

        /// <summary>
        /// Saves the pages in tab order and stops at the first failure, leaving that page's message
        /// in strErrMsg; changes written by pages before the failure stay written.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            ControlCalibrationTable ctrlCalibrationTable =  (ControlCalibrationTable)
                                                            (((TabItem)(tabControlMethod.Items[(int)Item.CalibrationTable])).Content);
            if (!ctrlCalibrationTable.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }
            // Convert.ToBoolean turns a null IsChecked into false; this runs only after the
            // calibration table's own save succeeded.
            m_method.MethodChannels[ChannelIndex].MethodCalibration.RecallLatestCalibration = Convert.ToBoolean(ctrlCalibrationTable.chkbRecallLatestCalibration.IsChecked);

            UCSignalsPeakMarking ctrlSignalPeakMarking  =  (UCSignalsPeakMarking)
                                                        (((TabItem)(tabControlMethod.Items[(int)Item.SignalPeakMarking])).Content);
            if (!ctrlSignalPeakMarking.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }
            UCMethodConfig ctrlMethodConfig =   (UCMethodConfig)
                                                (((TabItem)(tabControlMethod.Items[(int)Item.Configuration])).Content);
            if (!ctrlMethodConfig.SaveToDataSource(ref strErrMsg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prints only the selected tab's page, relying on tab index equalling array index; with no
        /// tab selected (-1) it returns false and leaves errMsg unchanged.
        /// </summary>
        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            int index = tabControlMethod.SelectedIndex;

            if (index < 0 || index >= m_printablePages.Length)
            {
                return false;
            }

            // call print for the page selected
            return m_printablePages[index].Print(printer, ref errMsg);
        }
    }
}
