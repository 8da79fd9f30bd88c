/*
 * Shows a grid of navigation buttons built from a static table of page ids, localized captions and
 * image file names. The static constructor fills the table once; on Loaded the page lays out a
 * three-column grid and adds one ButtonControl per entry. A click is mapped back from its caption
 * to the entry's PageId and raised through OnButtonClick. GetPageTitle reads the same table to
 * give the caption for a page id.
 */
using System.Windows;
using SyviRix;
using NorleZa.ButtonControls;
using NorleZa.PageControls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for HomePage.xaml
    /// </summary>
    public partial class HomePage : PageBase
    {
        /// <summary>
        /// Home has no entry in the button table, so GetPageTitle returns "&lt;Untitled&gt;" for
        /// it.
        /// </summary>
        public enum PageId
        {
            Home, Config, Method, BuildSequence, RunSequence, ViewResults, PerfomMaintenance
        };

        #region Class Local Variables
        public class ButtonInfo
        {
            public ButtonInfo(PageId id, string caption, string imageName)
            {
                m_id = id;
                m_caption = caption;
                m_imageName = imageName;
            }

            private PageId m_id;
            public PageId Id
            {
                get { return m_id; }
                set { m_id = value; }
            }

            private string m_caption;
            public string Caption
            {
                get { return m_caption; }
                set { m_caption = value; }
            }

            private string m_imageName;
            public string ImageName
            {
                get { return m_imageName; }
                set { m_imageName = value; }
            }
        }
        /// <summary>
        /// Shared by all instances; captions are looked up once, when the type is first used, and
        /// every later lookup reads these stored strings.
        /// </summary>
        static ButtonInfo[] m_btnInfos;
        #endregion

        #region Static Call
        static HomePage()
        {
            m_btnInfos = new ButtonInfo[]{
            new ButtonInfo(PageId.Config, LocalizedStrings.GetLocalizedString("IDS_Home_Configure"), @"\MainConfig.png"),
            new ButtonInfo(PageId.Method, LocalizedStrings.GetLocalizedString("IDS_Build_Method"), @"\MainMethod.png"),
            new ButtonInfo(PageId.BuildSequence, LocalizedStrings.GetLocalizedString("IDS_Build_Sample_Table"), @"\MainBuildSequence.png"),
            new ButtonInfo(PageId.RunSequence, LocalizedStrings.GetLocalizedString("IDS_Run_Sample"), @"\MainRunSequence.png"),
            new ButtonInfo(PageId.ViewResults, LocalizedStrings.GetLocalizedString("IDS_View_Result"), @"\MainViewLogs.png"),
            new ButtonInfo(PageId.PerfomMaintenance, LocalizedStrings.GetLocalizedString("IDS_View_Perform_Maintenance"), @"\MainPerformMaintenance.png")
            };
        }
        #endregion

        /// <summary>
        /// Linear scan that returns the caption of the first entry with this id; ids without an
        /// entry fall through to "&lt;Untitled&gt;".
        /// </summary>
        public static string GetPageTitle(PageId pageId)
        {
            foreach (ButtonInfo info in m_btnInfos)
            {
                if (info.Id == pageId)
                {
                    return info.Caption;
                }
            }

            return "<Untitled>";
        }

        public HomePage()
        {
            InitializeComponent();
            base.Title = LocalizedStrings.GetLocalizedString("IDS_Home");
        }

        private void ucHomePage_Loaded(object sender, RoutedEventArgs e)
        {
            AddButtons();
        }

        private void AddButtons()
        {
            int numColumns = 3;
            // Ceiling division: six entries give 6 / 3 = 2 rows with no remainder, while seven
            // would give 2 plus one extra row, so 3.
            int numRows = m_btnInfos.Length / numColumns;
            if (m_btnInfos.Length % numColumns != 0)
            {
                numRows++;
            }

            uniGrid.Rows = numRows;
            uniGrid.Columns = numColumns;

            // Loaded can fire more than once in WPF, so clearing first keeps buttons from being
            // added twice.
            uniGrid.Children.Clear();
            for (int i = 0; i < m_btnInfos.Length; i++)
            {
                AddButton(m_btnInfos[i]);
            }
        }
        private void AddButton(ButtonInfo btnInfo)
        {
            ButtonControl btnControl = new ButtonControl();
            // The element name is the enum name, for example "RunSequence".
            btnControl.Name = btnInfo.Id.ToString();
            btnControl.Caption = btnInfo.Caption;
            btnControl.CaptionFontSize = 21;
            btnControl.Margin = new Thickness(47);

            // If fetching the bitmaps path throws, the button is still added, only without an
            // image.
            try 
            {
                string path = GenConfigFile.GetBitmapsPath();
                // Each ImageName already begins with a backslash, so it is appended to the folder
                // path directly.
                btnControl.ImagePath = path + btnInfo.ImageName;
            }
            catch { }

            uniGrid.Children.Add(btnControl);
            btnControl.OnImageButtonClick += new ButtonControl._OnImageButtonClick(btnControl_OnImageButtonClick);
        }

        private void btnControl_OnImageButtonClick(object sender, string caption)
        {
            if (this.OnButtonClick != null)
            {
                // Relies on the caption the button reports matching a table caption; the first
                // matching entry wins.
                ButtonInfo info = GetInfo(caption);
                this.OnButtonClick(this, info.Id);
            }
        }

        /// <summary>
        /// Linear search by caption text; returns null when no entry matches.
        /// </summary>
        private ButtonInfo GetInfo(string caption)
        {
            for (int i = 0; i < m_btnInfos.Length; i++)
            {
                if (m_btnInfos[i].Caption == caption)
                {
                    return m_btnInfos[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Listeners receive the PageId of the clicked button rather than its caption.
        /// </summary>
        public delegate void __OnButtonClick(object sender, PageId buttonId);
        public event __OnButtonClick OnButtonClick;
    }
}
