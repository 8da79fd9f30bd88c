/*
 * Hosts the self-test window. It builds one section control per section the SelfTestController
 * reports, toggles the test with a single Start/Stop button, and relays progress events to the
 * matching section. Subscriptions to the controller's events exist only between Loaded and
 * Unloaded, using stored delegates so the same instances are removed. Events raised off the UI
 * thread are re-dispatched synchronously before any control is touched. Closing, by button or
 * Escape, always asks the controller to stop first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SyviRix;
using TALRARIO.Controller.SelfTest;
using CommonUtils;

namespace TALRARIO.View.Controls.Maintenance.Common.SelfTest
{
    /// <summary>
    /// Interaction logic for DialogSelfTest.xaml
    /// </summary>
    public partial class DialogSelfTest : Window
    {
        private List<ControlSelfTestSection> m_secControls;
        /// <summary>
        /// The handlers are held in fields so that Loaded and Unloaded add and remove the same
        /// delegate instances, and so the dispatcher pass can re-invoke them.
        /// </summary>
        private SelfTestController._OnSelfTestChange m_OnSelfTestChange;
        private SelfTestController._OnStatusChanged OnStatusChanged;
        public DialogSelfTest()
        {
            InitializeComponent();

            //Draws the gradient title
            GradientStopCollection gradStops = new GradientStopCollection(new GradientStop[]{
                new GradientStop(Colors.Silver,0.0),
                new GradientStop(Colors.LightGray,0.01),
                new GradientStop(Colors.White,0.4),
                new GradientStop(Colors.White,0.6),
                new GradientStop(Colors.LightGray,0.95),
                new GradientStop(Colors.Silver,1.0)});
            // An angle of 90 degrees runs the gradient from top to bottom, with silver edges
            // fading to a white band between 40% and 60% of the title height.
            System.Windows.Media.LinearGradientBrush gradBrush = new LinearGradientBrush(gradStops, 90.0);
            gridTitle.Background = gradBrush;
            txtTitle.Text = LocalizedStrings.GetLocalizedString("IDS_Self_Test");
            txtTitle.FontSize = 17;
            txtTitle.FontFamily = new FontFamily("Times New Roman");
            txtTitle.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)42, (byte)160, (byte)190));


            // Only the local delegates are built here; they are attached to the controller in
            // wndSelfTest_Loaded.
            this.OnStatusChanged += SelfTestController_OnStatusChanged;
            m_OnSelfTestChange += SelfTestController_OnSelfTestChange;

            // PreviewKeyDown tunnels down from the window, so Escape is caught even when a child
            // control has focus. It then takes the same path as Close, which stops the test first.
            this.PreviewKeyDown += new KeyEventHandler(HandleEsc);
        }
        void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnClose_Click(sender, e);
            }
        }

        private void SetLocalizedStrings()
        {
            btnClose.Content = LocalizedStrings.GetLocalizedString("IDS_Self_Close");
            btnStart.Content = LocalizedStrings.GetLocalizedString("IDS_Start");
        }

        private void wndSelfTest_Loaded(object sender, RoutedEventArgs e)
        {
            // Sections are built before subscribing, so an incoming change always finds
            // m_secControls filled.
            CreateSections();
            UpdateStatus();

            SelfTestController.OnStatusChanged += OnStatusChanged;
            SelfTestController.OnSelfTestChange += m_OnSelfTestChange;
        }
        private void wndSelfTest_Unloaded(object sender, RoutedEventArgs e)
        {
            SelfTestController.OnStatusChanged -= OnStatusChanged;
            SelfTestController.OnSelfTestChange -= m_OnSelfTestChange;
        }
        /// <summary>
        /// Any status other than Idle or Running leaves both buttons' text unchanged.
        /// </summary>
        private void UpdateStatus()
        {
            switch (SelfTestController.SelfTestStatus)
            {
                case SelfTestStatus.Idle:
                    btnStart.Content = LocalizedStrings.GetLocalizedString("IDS_Start");
                    btnClose.Content = LocalizedStrings.GetLocalizedString("IDS_Self_Close");
                    break;
                case SelfTestStatus.Running:
                    // While running, only the Start button changes, to Stop; Close keeps its text.
                    btnStart.Content = LocalizedStrings.GetLocalizedString("IDS_Stop");
                    break;
                default:
                    break;
            }
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            string strError = "";
            bool bSuccess = true;

            // One button toggles: Start when idle, Stop while running; other statuses
            // do nothing and show no error.
            switch (SelfTestController.SelfTestStatus)
            {
                case SelfTestStatus.Idle:
                    // Start fills strError on failure, and the text is appended to the error
                    // message below. Stop gives no detail, so a failed Stop shows the prefix only.
                    bSuccess = SelfTestController.Start(ref strError);
                    break;
                case SelfTestStatus.Running:
                    bSuccess = SelfTestController.Stop();
                    break;
                default:
                    return;
            }

            if (!bSuccess)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_ERR") + strError);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Stop is called whatever the status, and the window closes even if it fails, after
            // the error is shown.
            if (!SelfTestController.Stop())
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_THREAD_NOT_KILLED"));
            }

            this.Close();
        }

        private void CreateSections()
        {
            m_secControls = new List<ControlSelfTestSection>();
            int iCnt = 0;
            foreach (SelfTestSectionInfo info in SelfTestController.Sections)
            {
                ControlSelfTestSection section = new ControlSelfTestSection();
                section.Info = info;
                m_secControls.Add(section);
                RowDefinition header = new RowDefinition() { };
                grid.RowDefinitions.Add(header);
                // The row is 35 plus 20 per item, while the section is 25 plus 20 per item. For
                // example, 3 items give a row 95 high holding a section 85 high, with 10 left
                // over.
                header.Height = new GridLength(35 + (20 * info.ItemList.Count));

                grid.Children.Add(section);
                section.SetValue(Grid.RowProperty, iCnt);
                section.Height = 25 + (20 * info.ItemList.Count);
                iCnt++;
            }
        }



        private void SelfTestController_OnStatusChanged(object sender, SelfTestStatus status)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(OnStatusChanged, this, status);
                return;
            }

            UpdateStatus();
        }

        private void SelfTestController_OnSelfTestChange(
            object sender,
            SelfTestController.SanityCheckSection SelfTestSection,
            SelfTestController.SanityCheckItems SelfTestSecItem,
            string strMessage)
        {
            if (GenUtil.IsInvokeRequired())
            {
                this.Dispatcher.Invoke(m_OnSelfTestChange, this, SelfTestSection, SelfTestSecItem, strMessage);
                return;
            }

            // The section is found by SectionName and the item id is passed on; this handler does
            // not display strMessage.
            foreach (ControlSelfTestSection v in m_secControls)
            {
                if (v.Info.SectionName == SelfTestSection)
                {
                    v.UpdateDisplay(SelfTestSecItem);
                    break;
                }
            }
        }

        private void OnStartItem(SelfTestController.SanityCheckSection sntySection, SelfTestController.SanityCheckItems sntyItem)
        {
            // Section None disables only Close; OnCompleteItem with None re-enables both buttons.
            if (sntySection == SelfTestController.SanityCheckSection.None)
            {
                btnClose.IsEnabled = false;
            }
        }

        private void OnCompleteItem(SelfTestController.SanityCheckSection sntySection, SelfTestController.SanityCheckItems sntyItem, SelfTestController.SanityCheckResult sntyResult)
        {
            if (sntySection == SelfTestController.SanityCheckSection.None)
            {
                btnClose.IsEnabled = true;
                btnStart.IsEnabled = true;
            }
        }

        private void wndSelfTest_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down when it is called, otherwise WPF
            // throws, hence the check.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
    }
}
