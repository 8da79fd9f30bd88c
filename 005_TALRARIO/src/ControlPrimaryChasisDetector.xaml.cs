/*
 * Stacks six detector rows, one per grid row, and feeds them the channels of one method. Setting
 * DataSource gives channel i to row i. A row is enabled only when its channel exists, the chassis
 * at index i/2 exists and is enabled, and the channel itself is enabled. IsReadOnly is passed to
 * every row. SaveToDataSource asks each row that received a channel to save and stops at the first
 * failure, and Print hands the whole method to PrintService.
 */
using TALRARIO.Controller;
using CommonUtils;
using CydaLor;
using RSTReader;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasisDetector.xaml 
    /// </summary> 
    public partial class ControlPrimaryChasisDetector : Border, IPrintable
    {
        #region m_DataSource
        /// <summary>
        /// Rows in grid order; a row's position equals the index of the channel it shows.
        /// </summary>
        private List<ControlDetectors> m_ctrlDetector = new List<ControlDetectors>();
        #endregion

        #region Constructor
        public ControlPrimaryChasisDetector()
        {
            InitializeComponent();
            InitializeChildren(); 
        }

        private void InitializeChildren()
        {
            // Clearing the grid and the list first leaves the six new rows as the only children.
            grdBody.Children.Clear(); 

            GenUtil.ClearList(m_ctrlDetector);
            // The row count is fixed at six, so channels past index 5 are not shown.
            for (int i = 0; i < 6; i++)
            {
                ControlDetectors ctrlDetector = new ControlDetectors();
                m_ctrlDetector.Add(ctrlDetector);
                grdBody.Children.Add(ctrlDetector);
                ctrlDetector.SetValue(Grid.RowProperty, i);
            }
        }
        #endregion
         
        private RSTMethod m_dataSource = null;

        public RSTMethod DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;
                ShowData();
            }
        }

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
 
        private void OnReadOnlyChanged()
        {
            // Each row keeps its own flag, so the setting survives later DataSource changes.
            for (int i = 0; i < m_ctrlDetector.Count; i++)
            {
                m_ctrlDetector[i].IsReadOnly = m_isReadOnly;
            }
        }

        #region Methods
        private void ShowData()
        {
            if (DataSource == null)
                return;
            List<RSTMethodChannel> lstChannels = m_dataSource.MethodChannels;
            for (int i = 0; i < m_ctrlDetector.Count; i++)
            {
                bool bEnable = false;
                if (i < lstChannels.Count)
                {
                    m_ctrlDetector[i].DataSource = lstChannels[i];
                    // Two channels belong to each chassis: channels 0 and 1 to chassis 0, 2 and 3
                    // to chassis 1, and so on; for example, i = 5 gives chassis 2.
                    int ind = i / 2;
                    if (ind < m_dataSource.MethodChassises.Count)
                        bEnable = m_dataSource.MethodChassises[ind].Enabled;
                    if (!lstChannels[i].Enabled)
                        bEnable = false;
                }
                // Rows with no matching channel keep bEnable false and are disabled.
                m_ctrlDetector[i].IsEnabled = bEnable;
            }
        }
         
        public bool IsDataChanged()
        { 
            return false;
        }

        /// <summary>
        /// Rows without a matching channel are skipped because they were never given a DataSource;
        /// the first error from a row is passed back.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            // With no method there is nothing to save, so it reports failure and leaves strErrMsg
            // unchanged.
            if (m_dataSource == null)
                return false;

            string strErrMsg2 = " ";
            for (int i = 0; i < m_ctrlDetector.Count; i++)
            {
                if (i < m_dataSource.MethodChannels.Count && !m_ctrlDetector[i].SaveToDataSource(ref strErrMsg2))
                {
                    strErrMsg = strErrMsg2;
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region IPrintable

        public bool Print(CydaLor.PrinterExporterBase printer, ref string errMsg)
        {
            // Returns true whatever the print service does.
            PrintService.PrintConfigDetectors(printer, DataSource);
            return true;
        }
        #endregion

    }
}
