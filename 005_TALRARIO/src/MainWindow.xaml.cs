using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using NorleZa.PageControls;
using SyviRix;
using TALRARIO.View;
using TALRARIO.Controller;
using TALRARIO.View.Controls.Dilution;
using TALRARIO.View.Controls.Maintenance.OI_Service;

namespace TALRARIO
{
    /// <summary>
    /// The main window: a home button, the page title, the status bar and one page at a time
    /// (Home, Configuration, Build Method, Build Trays, Run Samples, View Results, Maintenance).
    /// A page is created the first time it is shown and kept; leaving a page asks it CanClose
    /// and OnClose first.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly Dictionary<HomePage.PageId, PageBase> m_pages = new Dictionary<HomePage.PageId, PageBase>();
        private HomePage.PageId m_currentPageId;
        private PageBase m_currentPage;

        public MainWindow()
        {
            InitializeComponent();
            Title = LocalizedStrings.GetLocalizedString("IDS_Home") + " - " + App.InstrumentId;
            btnHome.Content = LocalizedStrings.GetLocalizedString("IDS_Home");

            // The dilution abort countdown windows are opened by this instance's subscription.
            DilutionAbortMessageWindow abortWindow = DilutionAbortMessageWindow.Instance;
            // The dilutor buttons of the maintenance page act on the dilutor controller.
            ControlDilutor.OnControlDilutorClick += DilutorController.Instance.ControlDilutor_OnControlDilutorClick;

            HomePage homePage = new HomePage();
            homePage.OnButtonClick += HomePage_OnButtonClick;
            m_pages[HomePage.PageId.Home] = homePage;
            ShowPage(HomePage.PageId.Home);
        }

        private PageBase CreatePage(HomePage.PageId pageId)
        {
            switch (pageId)
            {
                case HomePage.PageId.Config: return new PageConfiguration();
                case HomePage.PageId.Method: return new PageBuildMethod();
                case HomePage.PageId.BuildSequence: return new PageBuildTrays();
                case HomePage.PageId.RunSequence: return new PageRunSamples();
                case HomePage.PageId.ViewResults: return new PageViewResults();
                case HomePage.PageId.PerfomMaintenance: return new DialogMaintenance();
                default: return null;
            }
        }

        /// <summary>
        /// Shows a page; false when the current page refuses to close.
        /// </summary>
        public bool ShowPage(HomePage.PageId pageId)
        {
            if (m_currentPage != null && m_currentPageId == pageId)
                return true;
            if (m_currentPage != null && (!m_currentPage.CanClose() || !m_currentPage.OnClose()))
                return false;

            PageBase page;
            if (!m_pages.TryGetValue(pageId, out page))
            {
                page = CreatePage(pageId);
                if (page == null)
                    return false;
                m_pages[pageId] = page;
            }

            m_currentPageId = pageId;
            m_currentPage = page;
            frameMain.Navigate(page);
            txtPageTitle.Text = pageId == HomePage.PageId.Home ? page.Title : HomePage.GetPageTitle(pageId);
            btnHome.IsEnabled = pageId != HomePage.PageId.Home;
            return true;
        }

        private void HomePage_OnButtonClick(object sender, HomePage.PageId buttonId)
        {
            ShowPage(buttonId);
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            ShowPage(HomePage.PageId.Home);
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            m_currentPage?.HandleKeyDown(sender, e);
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            m_currentPage?.HandleKeyUp(sender, e);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            foreach (PageBase page in m_pages.Values)
            {
                if (!page.CanClose())
                {
                    e.Cancel = true;
                    return;
                }
            }
            foreach (PageBase page in m_pages.Values)
            {
                page.OnClose();
            }
        }
    }
}
