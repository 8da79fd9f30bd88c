/*
 * Builds, in code, a grid of maintenance macro buttons, one per row, for the self-test and
 * database-explorer actions. The constructor calls AddButtons. For each ButtonInfo entry,
 * AddButtons creates a ControlUserMaintMacro, places it in row n, and sets its content and its
 * image from the shared bitmap folder.
 */
using SyviRix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TALRARIO
{
    public partial class ControlUserMaintSystemMacro : Grid
    {
        public ControlUserMaintSystemMacro()
        {
            this.InitializeComponent();
            AddButtons();
        }

        private void AddButtons()
        {
            // Stops a second call from adding a duplicate set of buttons.
            if (m_bthInfos != null)
                return;

            m_bthInfos = new ButtonInfo[]
            {
                new ButtonInfo(ControlUserMaintMacro.e_btnContent.SelfTest, "\\SelfTest.png"),
                new ButtonInfo(ControlUserMaintMacro.e_btnContent.ExploreDatabase, "\\Explorer_Database.png")
            };

            // The image names start with a backslash, so this folder is joined without adding a
            // separator; a folder ending in Bitmaps gives Bitmaps\SelfTest.png.
            string bitmapPath = GenConfigFile.GetBitmapsPath();
            Thickness margin = new Thickness(9, 5, 9, 5);

            for (int n = 0; n < m_bthInfos.Length; n++)
            {
                ButtonInfo bi= m_bthInfos[n];

                ControlUserMaintMacro bc = new ControlUserMaintMacro();
                this.Children.Add(bc);
                // The row index follows array order: SelfTest goes in row 0 and ExploreDatabase in
                // row 1.
                bc.SetValue(Grid.RowProperty, n);
                bc.Margin = margin;
                bc.MacroContent = bi.BtnType;
                bc.ImagePath = bitmapPath + bi.ImagePath;

                // Stores the created control in its ButtonInfo entry, so each entry keeps a
                // reference to its button.
                bi.ButtonControl = bc;
            }
        }

        private ButtonInfo[] m_bthInfos;
        private class ButtonInfo
        {
            private ControlUserMaintMacro.e_btnContent m_btnType;
            public ControlUserMaintMacro.e_btnContent BtnType
            {
                get { return m_btnType; }
                set { m_btnType = value; }
            }

            private string m_imagePath;
            public string ImagePath
            {
                get { return m_imagePath; }
                set { m_imagePath = value; }
            }

            private ControlUserMaintMacro m_buttonControl;
            public ControlUserMaintMacro ButtonControl
            {
                get { return m_buttonControl; }
                set { m_buttonControl = value; }
            }

            public ButtonInfo(ControlUserMaintMacro.e_btnContent type, string imagePath)
            {
                BtnType = type;
                ImagePath = imagePath;
            }
        }

        public void UpdateDisplay()
        {
        }
    }
}
