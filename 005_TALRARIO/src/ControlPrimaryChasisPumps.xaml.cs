/*
 * Shows one pump row for each chassis of an RSTMethod and collects the edits back from those rows.
 * Assigning DataSource rebuilds the rows: each entry of MethodChassises gets its own
 * ControlPrimaryChasisPump in the matching row of gridBody. The rows are kept in m_lstPumps so
 * that later read-only changes and saves can reach them. Saving asks each row in turn and stops at
 * the first row that fails. Printing hands the whole method to PrintService.
 */
using SyviRix;
using TALRARIO.Controller;
using CydaLor;
using RSTReader;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace TALRARIO
{
    /// <summary>
    /// ControlPrimaryChasisPumps.xaml 的交互逻辑
    /// </summary>
    public partial class ControlPrimaryChasisPumps : Grid, IPrintable
    {
        /// <summary>
        /// Member Variable for DataSource
        /// </summary>
        private RSTMethod m_datSource;
        /// <summary>
        /// Member Variable for IsReadOnly
        /// </summary>
        private bool m_bReadOnly;

        #region Properties

        /// <summary>
        /// Determines if the Grid is Readonly
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_bReadOnly; }
            set 
            { 
                m_bReadOnly = value;
                // Rows built later also read m_bReadOnly in Initialize, so IsReadOnly and
                // DataSource can be set in either order.
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Data 
        /// </summary>
        public RSTMethod DataSource
        {
            get { return m_datSource; }
            set 
            { 
                m_datSource = value;
                // Assigning null leaves the rows already shown in place, because ShowData returns
                // before anything is cleared.
                ShowData();
            }
        }
        #endregion
        /// <summary>
        /// List of Pump Controls
        /// </summary>
        private List<ControlPrimaryChasisPump> m_lstPumps = new List<ControlPrimaryChasisPump>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlPrimaryChasisPumps()
        {
            InitializeComponent();
            SetLocalizedStrings();

            // The chassis pump picture is loaded once, from the bitmaps folder that GenConfigFile
            // reports.
            imgPump.Source = new BitmapImage(new System.Uri(GenConfigFile.GetBitmapsPath() + @"\ChassisPump.PNG"));
        }

        /// <summary>
        /// 显示数据
        /// </summary>
        private void ShowData()
        {
            if (this.DataSource == null)
                return;

            // Initialize removes the rows added earlier from gridBody.Children before
            // building the new ones.
            Initialize();
        }

        /// <summary>
        /// Initialize the view
        /// </summary>
        private void Initialize()
        {
            // Only the controls tracked in m_lstPumps are removed, so other children of gridBody
            // stay.
            foreach (ControlPrimaryChasisPump oldPump in m_lstPumps)
                gridBody.Children.Remove(oldPump);
            m_lstPumps.Clear();
            for (int i = 0; i < m_datSource.MethodChassises.Count; i++)
            {
                ControlPrimaryChasisPump pump = new ControlPrimaryChasisPump();
                pump.DataSource = m_datSource.MethodChassises[i];
                // The grid row equals the chassis index, so three chassis place pumps in rows 0, 1
                // and 2.
                pump.SetValue(Grid.RowProperty, i);
                gridBody.Children.Add(pump);
                // Every row but the last draws a bottom border; with three chassis, rows 0 and 1
                // get one and row 2 does not.
                pump.ShowBottomBorder(i < m_datSource.MethodChassises.Count - 1);
                pump.IsReadOnly = m_bReadOnly;
                m_lstPumps.Add(pump);
            }
        }
        /// <summary>
        /// Set LocalizedString
        /// </summary>
        private void SetLocalizedStrings()
        {
            gboxRunBased.Header = LocalizedStrings.GetLocalizedString("IDS_Run_Based");
        }

        /// <summary>
        /// ReadOnly Property Update
        /// </summary>
        private void OnReadOnlyChanged()
        {
            // With no DataSource the rows are left as they are; the next rebuild applies
            // m_bReadOnly in any case.
            if (this.DataSource == null)
                return;

            for (int i = 0; i < m_lstPumps.Count; i++)
            {
                m_lstPumps[i].IsReadOnly = m_bReadOnly;
            }
        }

        public bool IsDataChanged()
        {
            // Reports no change whatever the rows hold.
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (m_datSource == null)
                return false;

            // Rows are saved in chassis order. At the first row that fails the loop stops,
            // strErrMsg stays as that row set it, and earlier rows have already been written.
            for (int i = 0; i < m_lstPumps.Count; i++)
            {
                if (!m_lstPumps[i].SaveToDataSource(ref strErrMsg))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            // The result of PrintConfigPumps is not checked, and errMsg is never set here.
            PrintService.PrintConfigPumps(printer, DataSource);
            return true;
        }
    }
}
