/*
 * Shows the upgrades in the loaded package as a five-column list and lets the user pick one to
 * start, or close the dialog. Assigning PackageInfo builds one RowData per UpgradeInfo from
 * FWUpgradeController.PackageInfo, fills the columns described by m_arrColInfo and binds the list
 * to the rows. The Upgrade button stays disabled until a row is selected. Clicking it asks
 * FWUpgradeController.LoadUpgrade for the selected index and sets DialogResult true only on
 * success, while Cancel and Close set it false. Column widths are split evenly whenever the window
 * resizes.
 */
using SyviRix;
using SyneTra.Controller;
using SyneTra.Model;
using CommonUtils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SyneTra.View
{
    /// <summary>
    /// Interaction logic for WindowAvailableUpgrades.xaml
    /// </summary>
    public partial class WindowAvailableUpgrades : Window
    {
        private static readonly Brush m_hilightBorderBrush = new SolidColorBrush(Colors.Orange);
        private static readonly Brush m_hilightBkBrush = new SolidColorBrush(Colors.Beige);
        private static readonly Brush m_normalBkBrush = new SolidColorBrush(Colors.Transparent);

        private static readonly Thickness m_normalBorderThickness = new Thickness(0);
        private static readonly Thickness m_highlightBorderThickness = new Thickness(2);

        /// <summary>
        /// Each BindProperty is a binding path that must name a RowData property exactly; a
        /// misspelt name shows a blank column instead of throwing.
        /// </summary>
        private static readonly ColInfo[] m_arrColInfo = new ColInfo[]
        {
            new ColInfo("Upgrade Rev", "UpgradeRev"),
            new ColInfo("3700 FW Rev", "MainPICFWRev"),
            new ColInfo("Det1 FW Rev", "Detector1FWRev"),
            new ColInfo("Det2 FW Rev", "Detector2FWRev"),
            new ColInfo("Comms FW Rev", "CommsFWRev")
        };

        private PackageInfo m_PackageInfo;

        /// <summary>
        /// Created once and reused; AddColumns clears and refills its columns.
        /// </summary>
        private GridView m_gridView = new GridView();
        private List<RowData> m_rowDataList = new List<RowData>();

        public PackageInfo PackageInfo
        {
            get { return m_PackageInfo; }
            // The setter is the only place Initialize runs, so the list stays empty until a
            // package is assigned.
            set
            {
                m_PackageInfo = value;
                Initialize();
            }
        }

        public WindowAvailableUpgrades()
        {
            InitializeComponent();

            try
            {
                // Any failure building the paths or images is caught, leaving that image and the
                // ones after it unset while the window still opens.
                string bmpDir = GenConfigFile.GetBitmapsPath();
                string fullPath = bmpDir + "\\Close.png";
                btnClose.Source = new BitmapImage(new Uri(fullPath));
                fullPath = bmpDir + "\\UpgradeIcon.png";
                imgUpgrade.Source = new BitmapImage(new Uri(fullPath));
                fullPath = bmpDir + "\\Upgrade_Cancel.png";
                imgCancel.Source = new BitmapImage(new Uri(fullPath));
            }
            catch
            {
            }

            lvUpgradeList.View = m_gridView;
            this.MouseLeftButtonDown += new MouseButtonEventHandler(WindowAvailableUpgrades_MouseLeftButtonDown);
            this.SizeChanged += new SizeChangedEventHandler(WindowAvailableUpgrades_SizeChanged);

            // Is disable btnUpgrade on startup
            brdrUpgrade.IsEnabled = false;
            // Half opacity dims the icon to match the disabled border;
            // lvUpgradeList_SelectionChanged restores both together.
            imgUpgrade.Opacity = 0.5;
        }

        private void WindowAvailableUpgrades_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateColumnWidths();
        }

        private void WindowAvailableUpgrades_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // WPF's DragMove requires the left button to be down, hence the check; this lets the
            // window be moved by dragging any area that does not handle the click itself.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void Initialize()
        {
            // Rows come from FWUpgradeController.PackageInfo, not from the value just stored in
            // m_PackageInfo, and are appended in UpgradeInfos order.
            foreach (UpgradeInfo listItem in FWUpgradeController.PackageInfo.UpgradeInfos)
            {
                RowData rowData = new RowData();
                rowData.UpgradeRev = listItem.UpgradeRev;
                PICUpgradeInfo picInfo = FWUpgradeController.GetPICUpgradeInfo(listItem, PICInfo.PICName_MainBoard);
                // A board missing from an upgrade leaves its field null, so that cell shows blank.
                if (picInfo != null)
                {
                    rowData.MainPICFWRev = picInfo.FwRevNew;
                }
                picInfo = FWUpgradeController.GetPICUpgradeInfo(listItem, PICInfo.PICName_Detector2);
                if (picInfo != null)
                {
                    rowData.Detector2FWRev = picInfo.FwRevNew;
                }
                picInfo = FWUpgradeController.GetPICUpgradeInfo(listItem, PICInfo.PICName_Detector1);
                if (picInfo != null)
                {
                    rowData.Detector1FWRev = picInfo.FwRevNew;
                }
                picInfo = FWUpgradeController.GetPICUpgradeInfo(listItem, PICInfo.PICName_Comms);
                if (picInfo != null)
                {
                    rowData.CommsFWRev = picInfo.FwRevNew;
                }
                m_rowDataList.Add(rowData);
            }
            txtPackagePath.Text = FWUpgradeController.PkgPath;
            // Columns are added after the rows are built and before ItemsSource is set; their
            // widths stay at the default until the next SizeChanged calls UpdateColumnWidths.
            AddColumns();
            lvUpgradeList.ItemsSource = m_rowDataList;
        }

        private void AddColumn(ColInfo colInfo)
        {
            GridViewColumn gvc = new GridViewColumn();
            GridViewColumnHeader header = new GridViewColumnHeader();
            header.Content = colInfo.Header;
            gvc.Header = header;
            // DisplayMemberBinding looks the property up by name on each RowData item.
            gvc.DisplayMemberBinding = new Binding(colInfo.BindProperty);
            m_gridView.Columns.Add(gvc);
        }

        private void AddColumns()
        {
            m_gridView.Columns.Clear();

            foreach (ColInfo item in m_arrColInfo)
            {
                AddColumn(item);
            }
        }

        private void UpdateColumnWidths()
        {
            // No columns exist before PackageInfo is assigned, so early size changes do nothing.
            if (m_gridView.Columns.Count <= 0)
            {
                return;
            }

            // Five units are held back before splitting the width; with ActualWidth 605 and five
            // columns, each column gets 600 / 5 = 120.
            double listViewWidth = lvUpgradeList.ActualWidth - 5;
            if (listViewWidth <= 0)
            {
                //In WPF ListView's width is 0 when window is being open.
                return;
            }
            double columnWidth = listViewWidth / m_gridView.Columns.Count;
            foreach (GridViewColumn gvc in m_gridView.Columns)
            {
                gvc.Width = columnWidth;
            }
        }

        #region "Event handler"

        private void imgBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            Border br = (Border)sender;
            br.BorderBrush = m_hilightBorderBrush;
            br.Background = m_hilightBkBrush;
            br.BorderThickness = m_highlightBorderThickness;
        }

        private void imgBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // BorderBrush stays orange, but a zero thickness hides it until the next MouseEnter.
            Border br = (Border)sender;
            br.BorderThickness = m_normalBorderThickness;
            br.Background = m_normalBkBrush;
        }

        private void imgBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool dialogResult = true;

            Border br = (Border)sender;
            // Buttons are told apart by Border name; a sender that matches none of the three
            // returns without closing.
            if (br.Name == brdrUpgrade.Name)
            {
                dialogResult = true;
            }
            else if (br.Name == brdrCancel.Name || br.Name == brdrClose.Name)
            {
                dialogResult = false;
            }
            else
            {
                return;
            }

            //---------- Upgrade case ----------
            if (dialogResult == true)
            {
                // Without a selected row the window shows an error and stays open.
                if (lvUpgradeList.SelectedIndex < 0)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_SAVE_FAIL_REASON"));
                    return;
                }

                string strErr = "";
                // The selected list index is passed straight to LoadUpgrade; on failure its error
                // text is shown under the localized message and the window stays open.
                if (FWUpgradeController.LoadUpgrade(lvUpgradeList.SelectedIndex, ref strErr) == false)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_START_UPGRADE") + "\n" + strErr);
                    return;
                }
            }
            // Assigning DialogResult closes a window opened with ShowDialog; the Upgrade path gets
            // here only after LoadUpgrade succeeded.
            DialogResult = dialogResult;
        }

        private void lvUpgradeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //Is enable btnUpgrade when selected one item
            if (lvUpgradeList.SelectedIndex >= 0)
            {
                brdrUpgrade.IsEnabled = true;
                imgUpgrade.Opacity = 1;
            }
            else
            {
                brdrUpgrade.IsEnabled = false;
                imgUpgrade.Opacity = 0.5;
            }
        }

        #endregion

        #region "Inner class"

        /// <summary>
        /// Pairs a column header text with the RowData property its cells bind to.
        /// </summary>
        private class ColInfo
        {
            private string m_strHeader;
            public string Header
            {
                get { return m_strHeader; }
                set { m_strHeader = value; }
            }

            private string m_BindProperty;
            public string BindProperty
            {
                get { return m_BindProperty; }
                set { m_BindProperty = value; }
            }

            public ColInfo(string strHeader, string strBindProperty)
            {
                this.Header = strHeader;
                this.BindProperty = strBindProperty;
            }
        }

        /// <summary>
        /// Plain properties without change notification: values must be set before the row is
        /// shown, as Initialize does before binding ItemsSource.
        /// </summary>
        private class RowData
        {
            private string m_upgradeRev;
            public string CommsFWRev
            {
                get { return m_CommsFWRev; }
                set { m_CommsFWRev = value; }
            }

            private string m_MainPICFWRev;
            private string m_Detector2FWRev;
            private string m_Detector1FWRev;
            private string m_CommsFWRev;

            public string UpgradeRev
            {
                get { return m_upgradeRev; }
                set { m_upgradeRev = value; }
            }

            public string MainPICFWRev
            {
                get { return m_MainPICFWRev; }
                set { m_MainPICFWRev = value; }
            }

            public string Detector2FWRev
            {
                get { return m_Detector2FWRev; }
                set { m_Detector2FWRev = value; }
            }

            public string Detector1FWRev
            {
                get { return m_Detector1FWRev; }
                set { m_Detector1FWRev = value; }
            }
        }
        #endregion
    }
}
