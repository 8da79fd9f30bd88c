/*
 * Shows the method names from MethodHandler in a list box and lets the user pick one.
 * Double-click, Enter or the Select button store the chosen name in SelectedMethodName and set
 * DialogResult to true. Escape closes the window without storing a name. The loaded name array is
 * kept so that a list index can be mapped back to its name.
 */
using SyviRix;
using TALRARIO.Controller;
using System.Windows;
using System.Windows.Input;

namespace TALRARIO.View.Controls.BuildMethod
{
    /// <summary>
    /// MethodList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MethodList : Window
    {
        #region Property
        private string m_selectedMethodName;
        public string SelectedMethodName
        {
            get { return m_selectedMethodName; }
            set { m_selectedMethodName = value; }
        }

        public string MethodIcon
        {
            get { return $"{GenConfigFile.GetBitmapsPath()}\\PELSATRA Logo.ico"; }
        }
        #endregion

        public MethodList()
        {
            InitializeComponent();
            DataContext = this;
            LoadMethodNames();
            PreviewKeyDown += HandleEsc;
            lstMethodNames.MouseDoubleClick += LstMethodNames_MouseDoubleClick;
            lstMethodNames.KeyDown += LstMethodNames_KeyDown;
        }

        private void LstMethodNames_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Button_Click(sender, e);
            }
        }

        private void LstMethodNames_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Button_Click(sender, e);
        }

        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void SetLocalizedStrings()
        {
            Method.Title = LocalizedStrings.GetLocalizedString("IDS_METHOD_LIST");
            Select.Content = LocalizedStrings.GetLocalizedString("IDS_SELECT");
        }

        string[] methodNamed;
        private void LoadMethodNames()
        {
            // 메소드 리스트 반환
            methodNamed = MethodHandler.GetMthdNameList();
            // When the list is null, the list box stays empty and SelectedIndex stays -1, so
            // Button_Click returns without choosing anything.
            if (methodNamed == null)
                return;

            // 리스트박스에 메소드 이름을 하나씩 추가
            foreach (string name in methodNamed)
            {
                lstMethodNames.Items.Add(name);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int nSelIdx = lstMethodNames.SelectedIndex;
            if (nSelIdx < 0)
                return;

            // This lookup works only because the list box items were added in the same order as
            // methodNamed, and nothing else was added.
            SelectedMethodName = methodNamed[nSelIdx];
            // In WPF, setting DialogResult closes a window shown with ShowDialog and makes that
            // call return true. SelectedMethodName is always set before this line.
            DialogResult = true;
        }
    }
}
