/*
 * Shows a method's instrument configuration as read-only tabs for pumps, channels, detectors,
 * sampler and, for result files of version 200 or later, dilutor. Tabs are built in the
 * constructor, and assigning MethodConfiguration passes the method to every tab's control.
 * Printing follows the selected tab: its index picks an entry in m_printablePages, so the tab
 * order and the array order must stay the same. ResetSelection detaches the controls and rebuilds
 * the tabs, checking the file version again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RSTReader;
using SyviRix;

using TALRARIO.Model.Results;


namespace TALRARIO.View.Controls.ViewResults.Summary
{
    /// <summary>
    /// This control displays the instrument configuration in the summary tab
    /// </summary>
    public partial class ControlConfiguration : UserControl, IPrintable
    {
        /// <summary>
        /// Backing field for MethodConfiguration; stays null until a method is assigned, and while
        /// it is null the tab controls are not updated.
        /// </summary>
        private RSTMethod m_mthConfiguration = null;

        ControlPrimaryChasisPumps m_ConfigPump = new ControlPrimaryChasisPumps();
        ControlPrimaryChasisCartridge m_configCartridge = new ControlPrimaryChasisCartridge();
        ControlPrimaryChasisDetector m_configDetector = new ControlPrimaryChasisDetector();
        ControlSampler            m_configSampler = new ControlSampler();
        ControlDilutorSettings m_configDilutor = new ControlDilutorSettings();
        /// <summary>
        /// Built in the constructor in the same order the tabs are added, so that a tab's index
        /// also locates its printable page.
        /// </summary>
        IPrintable[] m_printablePages = null;

        public RSTMethod MethodConfiguration
        {
            get
            {
                return m_mthConfiguration;
            }
            set
            {
                m_mthConfiguration = value;
                // Every assignment pushes the new method into the tab controls at once; a null
                // assignment changes nothing in them.
                UpdateInformationInControls();
            }
        }


        #region Constructor
        public ControlConfiguration()
        {
            InitializeComponent();

            InitializeTabControl();

            m_ConfigPump.IsReadOnly = true;
            m_configCartridge.IsReadOnly = true;
            m_configDetector.IsReadOnly = true;
            m_configDilutor.IsReadOnly = true;
            // The order here must match InitializeTabControl: pumps 0, channels 1, detector 2,
            // sampler 3, dilutor 4. Reordering either one makes Print output a different page from
            // the one on screen.
            m_printablePages = new IPrintable[] { m_ConfigPump, m_configCartridge, m_configDetector, m_configSampler, m_configDilutor };
         }
        #endregion Constructor
        private void InitializeTabControl()
        {
            TabItem tbPumps = null;
            tbPumps = new TabItem();
            tbPumps.Header = LocalizedStrings.GetLocalizedString("IDS_Pumps");
            tbPumps.Content = m_ConfigPump;
            tabCtrlConfiguration.Items.Add(tbPumps);
            tbPumps = null;

            TabItem tbChannels = null;
            tbChannels = new TabItem();
            tbChannels.Header = LocalizedStrings.GetLocalizedString("IDS_S_Channels");
            tbChannels.Content = m_configCartridge;
            tabCtrlConfiguration.Items.Add(tbChannels);
            tbChannels = null;

            TabItem tbDetector = null;
            tbDetector = new TabItem();
            tbDetector.Header = LocalizedStrings.GetLocalizedString("IDS_Detectors");
            tbDetector.Content = m_configDetector;
            tabCtrlConfiguration.Items.Add(tbDetector);
            tbDetector = null;

            #region Sampler 
            TabItem tbSampler = null;
            tbSampler = new TabItem();
            tbSampler.Header = LocalizedStrings.GetLocalizedString("IDS_Sampler");
            tbSampler.Content = m_configSampler;
            tabCtrlConfiguration.Items.Add(tbSampler);
            tbSampler = null;
            #endregion

            #region Dilutor
            TabItem tbDilutor = null;
            // The version comes from the currently loaded offline result, so the dilutor tab is
            // only added for files at version 200 or above. When it is missing, index 4 can never
            // be selected, and Print never reaches the dilutor page.
            var nFileVersion = OfflineActiveResult.Instance.RSTData.m_RSTFileHeader.Version;
            if (nFileVersion >= 200)
            {
                tbDilutor = new TabItem();
                tbDilutor.Header = LocalizedStrings.GetLocalizedString("IDS_Dilutor");
                tbDilutor.Content = m_configDilutor;
                tabCtrlConfiguration.Items.Add(tbDilutor);
                tbDilutor = null;
            }
           #endregion Dilutor

        }

        #region Private methods
        private void UpdateInformationInControls()
        {
            // A null method returns early, so each tab control keeps showing whatever it displayed
            // before.
            if (m_mthConfiguration == null)
            {
                return;
            }

            m_ConfigPump.DataSource = MethodConfiguration;
            m_configCartridge.DataSource = MethodConfiguration;
            m_configDetector.DataSource = MethodConfiguration;
            // The sampler control only takes the primary part of the method; the other controls
            // receive the whole method.
            m_configSampler.MethodPrimary = MethodConfiguration.Primary;
            m_configDilutor.DataSource = MethodConfiguration;
        }
        #endregion Private methods

        #region Pubic methods
        #region Implement IResetable

        /// <summary>
        /// resets the control
        /// </summary>
        public void ResetSelection()
        {

            // A WPF element can only have one logical parent. Each control is detached from its
            // old TabItem here so that InitializeTabControl can put it in a new TabItem without an
            // exception.
            foreach (object item in tabCtrlConfiguration.Items)
            {
                TabItem tab = item as TabItem;
                if (tab != null)
                {
                    tab.Content = null;
                }
            }
            tabCtrlConfiguration.Items.Clear();
            // Rebuilding reads the file version again, so the dilutor tab is added or dropped to
            // match the currently loaded result.
            InitializeTabControl();
            tabCtrlConfiguration.SelectedIndex = 0;
        }

        #region IPrintable Members
        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            int nTabIndex = tabCtrlConfiguration.SelectedIndex;
            // A negative index (nothing selected) or one past the array end makes Print return
            // false without printing.
            if (nTabIndex >= 0 && nTabIndex < m_printablePages.Length)
            {
                return m_printablePages[nTabIndex].Print(printer, ref errMsg);
            }
            return false;
        }
        #endregion IPrintable Members

        #endregion Implement IResetable


        #endregion Pubic methods
    }
}
