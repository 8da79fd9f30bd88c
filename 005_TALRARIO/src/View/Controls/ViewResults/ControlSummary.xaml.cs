/*
 * Shows a result file as four tabs: method configuration, method, calibration results and sample
 * table. The constructor builds the four sub-pages once in PrepareTabControl and keeps them both
 * in m_subPages and in the tab control, indexed by TabPage. Assigning RstData pushes the method,
 * calibration and sample table into the pages. The Calibration setter does not refresh, so
 * Calibration must be set before RstData for the pages to be filled. Print and SaveToDataSource
 * delegate to the page on the selected or Methods tab.
 */
using System.Windows;
using System.Windows.Controls;

using RSTReader;
using CydaLor;
using SyviRix;
using TALRARIO.Model;
using TALRARIO.Model.Calibration;
using TALRARIO.View.Controls.ViewResults.Summary;

namespace TALRARIO.View.Controls.ViewResults
{
    /// <summary>
    /// Interaction logic for ControlSummary.xaml
    /// </summary>
    public partial class ControlSummary : UserControl
    {
        /// <summary>
        /// The order matches the order in which PrepareTabControl adds tabs, so each value serves
        /// as both the tab index and the m_subPages index. COUNT (4) sizes that array.
        /// </summary>
        enum TabPage
        {
            Configuration,
            Methods,
            CalibrationResults,
            SampleTable,
            COUNT
        }

        RSTData m_rstData;
        Calibration m_Calibration;
        public Calibration Calibration
        {
            get
            {
                return m_Calibration;
            }
            set
            {
                // Only stores the value. The pages pick it up on the next RstData assignment or
                // UpdateInformationInControls call.
                m_Calibration = value;
            }
        }
        
        public RSTData RstData
        {
            get
            {
                return m_rstData;
            }
            set
            {
                m_rstData = value;
                UpdateInformationInControls();
            }
        }

        /// <summary>
        /// Holds the same page instances as the tabs, so Print can reach a page by the selected tab
        /// index.
        /// </summary>
        IPrintable[] m_subPages = new IPrintable[(int)TabPage.COUNT];

        public ControlSummary()
        {
            InitializeComponent();
            PrepareTabControl();
            // Both data fields are still null here, so this returns at once; the pages are filled
            // only once data is assigned.
            UpdateInformationInControls();
        }

        public void UpdateInformationInControls()
        {
            if (m_rstData == null || m_Calibration == null) return;
            // The configuration and methods pages both receive m_Method, the calibration page
            // receives Calibration, and the sample table page receives m_SampleTable.
            if (tabCtrlSummary.Items.Count > 2)
            {
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.Configuration]).Content as ControlConfiguration).MethodConfiguration = m_rstData.m_Method;
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.Methods]).Content as ControlMethods).DataSource = m_rstData.m_Method;
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.CalibrationResults]).Content as ControlCalibrationResults).Calibration = Calibration;
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.SampleTable]).Content as ControlSequence).Sample = m_rstData.m_SampleTable;
            }
        }

        public void ResetSelection()
        {
            // The first tab is selected even when no data is loaded; only the sub-page resets need
            // the data. The sample table page has no reset.
            tabCtrlSummary.SelectedIndex = (int)TabPage.Configuration;
            if (m_rstData == null || m_Calibration == null) return;
            if (tabCtrlSummary.Items.Count > 2)
            {
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.Configuration]).Content as ControlConfiguration).ResetSelection();
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.Methods]).Content as ControlMethods).ResetSelection();
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.CalibrationResults]).Content as ControlCalibrationResults).ResetSelection();
            }
        }
        
        public void UpdateFInalUnit()
        {
            // Unlike the other updates, this does not check whether data has been loaded.
            if (tabCtrlSummary.Items.Count > 2)
            {
                (((TabItem)tabCtrlSummary.Items[(int)TabPage.CalibrationResults]).Content as ControlCalibrationResults).UpdateFinalUnit();
            }
        }
        private void PrepareTabControl()
        {
            // The pages are created before the tabs so that each TabItem's Content is the same
            // object stored in m_subPages.
            m_subPages[(int)TabPage.Configuration] = new ControlConfiguration();
            m_subPages[(int)TabPage.Methods] = new ControlMethods();
            m_subPages[(int)TabPage.CalibrationResults] = new ControlCalibrationResults();
            m_subPages[(int)TabPage.SampleTable] = new ControlSequence();
            TabItem tabItem = new TabItem();
            tabItem.Header = LocalizedStrings.GetLocalizedString("IDS_METHOD_CONFIG");
            tabItem.Content = m_subPages[(int)TabPage.Configuration];
            tabCtrlSummary.Items.Add(tabItem);
            tabItem = null;
            tabItem = new TabItem();
            tabItem.Header = LocalizedStrings.GetLocalizedString("IDS_RES_METHOD");
            tabItem.Content = m_subPages[(int)TabPage.Methods];
            tabCtrlSummary.Items.Add(tabItem);
            tabItem = null;
            tabItem = new TabItem();
            tabItem.Header = LocalizedStrings.GetLocalizedString("IDS_CAL_RESULT");
            tabItem.Content = m_subPages[(int)TabPage.CalibrationResults];
            tabCtrlSummary.Items.Add(tabItem);
            tabItem = null;
            tabItem = new TabItem();
            tabItem.Header = LocalizedStrings.GetLocalizedString("IDS_S_TABLE");
            tabItem.Content = m_subPages[(int)TabPage.SampleTable];
            tabCtrlSummary.Items.Add(tabItem);
            tabItem = null;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // Only the Methods page writes edits back; the other tabs are display only here.
            return (((TabItem)tabCtrlSummary.Items[(int)TabPage.Methods]).Content as ControlMethods).SaveToDataSource(ref strErrMsg);
        }

        public bool Print(PrinterExporterBase printer, ref string strErrMsg)
        {
            int i = tabCtrlSummary.SelectedIndex;
            // SelectedIndex is -1 when no tab is selected, and then false is returned without
            // touching strErrMsg.
            if (i >= 0 && i < m_subPages.Length)
                return m_subPages[i].Print(printer, ref strErrMsg);
            return false;
        }
    }
}
