/*
 * Hosts the instrument configuration page, where block buttons take the place of tabCtrlConfig's
 * hidden tab headers. There is a column of buttons on the left and a save button on the right.
 * Clicking a button either saves or switches content. Tab 0 hosts the primary-chassis control,
 * which shows pump, channels, detectors or dilutor according to SelectedOption, and tab 1 hosts
 * the sampler. On first load the page reads the active configuration into m_ConfigData and binds
 * it to both controls. It then clicks the button matching the tab remembered at the last unload.
 * Saving writes both controls to their data sources and then hands m_ConfigData to the active
 * configuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using NorleZa.PageControls;
using NorleZa.ButtonControls;

using CommonUtils;
using SyviRix;
using TALRARIO.Controller.StateMachine;

namespace TALRARIO
{
    public partial class PageConfiguration : PageBase
    {
        /// <summary>
        /// Ties a tab target, caption, tooltip and image file name to the BlockButton created for
        /// it; the caption is also the key FindButtonInfo searches by.
        /// </summary>
        private class ButtonInfo
        {
            private TabItemIndex m_tabItem;
            private string m_Caption;
            private string m_ToolTipText;
            private string m_imagePath;
            private BlockButton m_buttonControl;

            public TabItemIndex TabItem
            {
                get
                {
                    return m_tabItem;
                }
                set
                {
                    m_tabItem = value;
                }
            }
            public string Caption
            {
                get
                {
                    return m_Caption;
                }
                set
                {
                    m_Caption = value;
                }
            }

            public string ToolTipText
            {
                get
                {
                    return m_ToolTipText;
                }
                set
                {
                    m_ToolTipText = value;
                }
            }

            public string ImagePath
            {
                get
                {
                    return m_imagePath;
                }
                set
                {
                    m_imagePath = value;
                }
            }

            public BlockButton BlockButtonControl
            {
                get
                {
                    return m_buttonControl;
                }
                set
                {
                    m_buttonControl = value;
                }
            }

            public ButtonInfo(TabItemIndex tabItem, string strCaption, string strToolTipText, string imagePath)
            {
                TabItem = tabItem;
                Caption = strCaption;
                ToolTipText = strToolTipText;
                ImagePath = imagePath;
            }
        };

        /// <summary>
        /// The button currently drawn pressed; it is null until the first click and is compared
        /// against so the same button is not pressed twice.
        /// </summary>
        private BlockButton m_currTabButton = null;
        private ACA3700Config m_ConfigData = new ACA3700Config();
        private ButtonInfo[] m_ButtonInfos = null;
        /// <summary>
        /// Static, so the tab index recorded on unload carries over to the next PageConfiguration
        /// instance and picks the button selected when it loads; it starts at 0, which maps to the
        /// pump button.
        /// </summary>
        private static int strDefaultSelection;
        /// <summary>
        /// Stays None until a button switches content, and ConfigDialog_Loaded only loads data and
        /// selects a default while it is None.
        /// </summary>
        private TabItemIndex currentlySelectedTab = TabItemIndex.None;

        public PageConfiguration()
        {
            InitializeComponent();
            Title = LocalizedStrings.GetLocalizedString("IDS_Configure_Instrument");
            foreach (TabItem tabItem in tabCtrlConfig.Items)
            {
                tabItem.Background = new SolidColorBrush(GenUtil.GetChildBGColor());
            }

            Loaded += ConfigDialog_Loaded;
            Unloaded += ConfigDialog_Unloaded;

            // Initialize hides the tab headers before AddButtons builds the buttons that replace
            // them.
            Initialize();
            AddButtons();
        }

        private void AddButtons()
        {
            // Builds the buttons only once; a second call leaves the existing array and panels
            // untouched.
            if (m_ButtonInfos != null)
            {
                return;
            }

            // The order matters: entries 0 to 4 are Pump, Channels, Detectors, Sampler and
            // Dilutor, and the last is Save. OnButton_Click and ConfigDialog_Loaded index this
            // array by those positions.
            m_ButtonInfos = new ButtonInfo[]{
                new ButtonInfo(TabItemIndex.Pump, LocalizedStrings.GetLocalizedString("IDS_CON_PUMP"),
                    LocalizedStrings.GetLocalizedString("IDS_CON_PUMP"),
                    @"\ChassisPump.png"),
                new ButtonInfo(TabItemIndex.PrimaryChassis, LocalizedStrings.GetLocalizedString("IDS_S_Channels"),
                    LocalizedStrings.GetLocalizedString("IDS_S_Channels"),
                    @"\ChannelConfig.png"),
                new ButtonInfo(TabItemIndex.Detector, LocalizedStrings.GetLocalizedString("IDS_Detectors"),
                    LocalizedStrings.GetLocalizedString("IDS_Detectors"),
                    @"\DetectorConfig.png"),
                new ButtonInfo(TabItemIndex.Sampler, LocalizedStrings.GetLocalizedString("IDS_Sampler"),
                    LocalizedStrings.GetLocalizedString("IDS_Sampler"),
                    @"\Sampler.bmp"),
                new ButtonInfo(TabItemIndex.Dilutor, LocalizedStrings.GetLocalizedString("IDS_Dilutor"),
                    LocalizedStrings.GetLocalizedString("IDS_Dilutor"),
                    @"\Dilutor.bmp"),
                new ButtonInfo(TabItemIndex.None, LocalizedStrings.GetLocalizedString("IDS_SaveConfig"),
                    LocalizedStrings.GetLocalizedString("IDS_SaveConfiguration"),
                    @"\Save.png")
            };

            string str = GenConfigFile.GetBitmapsPath();
            Thickness margin = new Thickness(15, 10, 15, 10);
            int rowIndex;
            // Every entry except the last goes into the left panel, one per grid row, so the five
            // navigation buttons fill rows 0 to 4.
            for (rowIndex = 0; rowIndex < m_ButtonInfos.Length - 1; rowIndex++)
            {
                ButtonInfo buttonInfo = m_ButtonInfos[rowIndex];
                BlockButton btn = new BlockButton();
                uniLeftPanel.Children.Add(btn);

                btn.SetValue(Grid.RowProperty, rowIndex);
                btn.Margin = margin;
                btn.CornerRadius = new System.Windows.CornerRadius(5);
                btn.CaptionFontSize = 15;
                btn.Caption = buttonInfo.Caption;
                // The image file names begin with a backslash so they can be appended straight to
                // the bitmaps folder path.
                btn.ImagePath = str + buttonInfo.ImagePath;
                btn.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                btn.BrdrThicknessNormal = new Thickness(0, 0, 0, 0.2);
                buttonInfo.BlockButtonControl = btn;
                btn.OnMouseLUp += OnButton_Click;
            }

            margin = new Thickness(10, 10, 10, 10);
            rowIndex = 0;
            // Starts at the last index, so only the Save entry is placed, in row 2 of the right
            // panel, with rounder corners and a smaller caption font.
            for (int iBtn = m_ButtonInfos.Length -1; iBtn < m_ButtonInfos.Length; ++iBtn)
            {
                ButtonInfo buttonInfo = m_ButtonInfos[iBtn];
                BlockButton btn = new BlockButton();
                uniRightPanel.Children.Add(btn);

                btn.SetValue(Grid.RowProperty, rowIndex + 2);
                btn.Margin = margin;
                btn.CornerRadius = new System.Windows.CornerRadius(15);
                btn.CaptionFontSize = 12;
                btn.Caption = buttonInfo.Caption;
                btn.ImagePath = str + buttonInfo.ImagePath;
                btn.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                btn.BrdrThicknessNormal = new Thickness(0, 0, 0, 0.2);
                buttonInfo.BlockButtonControl = btn;
                btn.OnMouseLUp += OnButton_Click;
                rowIndex++;
            }
        }

        void ConfigDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Records which tab was shown so the next load can restore it.
            strDefaultSelection = tabCtrlConfig.SelectedIndex;
        }

        void ConfigDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs only when the remembered index is a valid tab and no button has been chosen
            // yet.
            if ((strDefaultSelection >= 0) && (strDefaultSelection < tabCtrlConfig.Items.Count)
                && currentlySelectedTab == TabItemIndex.None)
            {
                // LoadData must come before DisplayData, which binds the controls to the freshly
                // loaded m_ConfigData.
                LoadData();
                DisplayData();

                // Selects the default button as well as the content frame.
                ButtonInfo info = m_ButtonInfos[strDefaultSelection == 1 ? 3 : strDefaultSelection];
                // Tab index 1 is the sampler tab, whose button sits at array index 3. Any other
                // index is used as the array index directly, so a remembered 0 clicks the pump
                // button, which shows tab 0 with SelectedOption 3.
                OnButton_Click(info.BlockButtonControl, info.Caption);
            }
        }

        private void Initialize()
        {
            Style buttonStyle = new Style();
            // Collapsing every tab item header means the tab control can only be switched through
            // SelectedIndex, which the block buttons set.
            buttonStyle.Setters.Add(new Setter(UIElement.VisibilityProperty, Visibility.Collapsed));
            tabCtrlConfig.ItemContainerStyle = buttonStyle;

            GradientStopCollection g = new GradientStopCollection(){ new GradientStop(Colors.LightGray, 0.0),
                                                                     new GradientStop(Colors.White, 0.5),
                                                                     new GradientStop(Colors.White, 1.0)};

            // An angle of 90 runs the gradient top to bottom: light gray at the top, turning white
            // by the middle.
            uniLeftPanel.Background = new LinearGradientBrush(g, 90);
            uniRightPanel.Background = new LinearGradientBrush(g, 90);
        }

        public override bool CanClose()
        {
            string strMsg = string.Empty;
            if (IsDataChanged(ref strMsg))
            {
                CommonMessageBoxPosition.CenterMessageBoxToParent(Application.Current.MainWindow);
                MessageBoxResult res = MessageBox.Show("",
                                                       "", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                // Yes saves and keeps the page open if saving fails, No lets it close without
                // saving, and Cancel keeps it open; any other result lets it close.
                switch (res)
                {
                    case MessageBoxResult.No:
                        break;
                    case MessageBoxResult.Yes:
                        if (!SaveData(ref strMsg))
                        {
                            return false;
                        }
                        break;
                    case MessageBoxResult.Cancel:
                        return false;
                }
            }

            return true;
        }

        private bool IsDataChanged(ref string strMsg)
        {
            return true;
        }

        /// <summary>
        /// Save the data for all the controls.
        /// </summary>
        /// <param name="errMsg">Error Message.</param>
        /// <returns>Data saved successfully or not.</returns>
        private bool SaveData(ref string errMsg)
        {
            // Each step runs only if the one before it succeeded, so errMsg holds the message from
            // the first step that failed.
            bool bRet = true;

            bRet = this.ucBlockPrimaryChassis.SaveToDataSource(ref errMsg);

            if (bRet)
            {
                bRet = this.ucBlockSampler.SaveToDataSource(ref errMsg);
            }

            if (bRet)
            {
                // DisplayData gave the controls m_ConfigData and its SamplerSettings as data
                // sources, which is why the controls are saved before the whole object is passed
                // on.
                bRet = OnlineActiveConfig.Instance.SetData(m_ConfigData, ref errMsg);
            }

            return bRet;
        }


        /// <summary>
        /// Load the data to the controls.
        /// </summary>
        private void LoadData()
        {
            // m_ConfigData is passed by ref and may be replaced, so DisplayData must run
            // afterwards for the controls to see the loaded object.
            OnlineActiveConfig.Instance.GetData(ref m_ConfigData);
        }

        private void DisplayData()
        {
            this.ucBlockPrimaryChassis.DataSource = m_ConfigData;
            this.ucBlockSampler.DataSource = m_ConfigData.SamplerSettings;
        }

        private void ClearDirty()
        {
        }

        private void OnButton_Click(object sender, string caption)
        {
            // Returns null when no caption matches; the non-save branches read buttonInfo.TabItem,
            // so the caption must belong to one of the built buttons.
            ButtonInfo buttonInfo = FindButtonInfo(caption);

            // The save button is recognized by its trimmed caption rather than by TabItem, since
            // its TabItem is None.
            if (caption.Trim() == LocalizedStrings.GetLocalizedString("IDS_SaveConfig"))
            {
                WaitCursor wait = new WaitCursor();
                string strMsg = "";
                bool bRet = false;

                // Saving is refused while the state machine reports Running, and the wait cursor
                // is released before the error is shown.
                if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Running)
                {
                    // Cannot save configuration while sequence is running.
                    wait.Dispose();
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("Msg_Error_Save_Seq"));
                    return;
                }
                else
                {
                    using (new WaitCursor())
                    {
                        // Any exception from saving becomes a failed result, and its message is
                        // appended to the error text.
                        try
                        {
                            bRet = this.SaveData(ref strMsg);
                        }
                        catch (Exception exp)
                        {
                            bRet = false;
                            strMsg = exp.Message;
                        }
                    }
                }

                wait.Dispose();
                if (bRet)
                {
                    GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("Msg_Save"));
                }
                else
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("Msg_Error_Save_Changes") + strMsg);
                }
            }
            else if (buttonInfo.TabItem == TabItemIndex.Sampler)
            {
                // Tab 1 holds the sampler control; all other targets share tab 0.
                tabCtrlConfig.SelectedIndex = 1;
                buttonInfo = m_ButtonInfos[3];
                currentlySelectedTab = TabItemIndex.Sampler;
            }
            else
            {
                // Each target picks a view inside the primary-chassis control: 1 is channels, 2
                // detectors, 3 pump and 4 dilutor. buttonInfo is reset to the matching array entry
                // so the right button gets highlighted.
                switch (buttonInfo.TabItem)
                {
                    case TabItemIndex.PrimaryChassis:
                        this.ucBlockPrimaryChassis.SelectedOption = 1;
                        buttonInfo = m_ButtonInfos[1];
                        currentlySelectedTab = TabItemIndex.PrimaryChassis;
                        break;

                    case TabItemIndex.Detector:
                        this.ucBlockPrimaryChassis.SelectedOption = 2;
                        buttonInfo = m_ButtonInfos[2];
                        currentlySelectedTab = TabItemIndex.Detector;
                        break;

                    case TabItemIndex.Pump:
                        this.ucBlockPrimaryChassis.SelectedOption = 3;
                        buttonInfo = m_ButtonInfos[0];
                        currentlySelectedTab = TabItemIndex.Pump;
                        break;

                    case TabItemIndex.Dilutor:
                        this.ucBlockPrimaryChassis.SelectedOption = 4;
                        buttonInfo = m_ButtonInfos[4];
                        currentlySelectedTab = TabItemIndex.Dilutor;
                        break;
                }
                tabCtrlConfig.SelectedIndex = 0;
                this.ucBlockPrimaryChassis.Focus();
            }

            // Moves the pressed look from the previous button to the clicked one; in the save
            // branch buttonInfo is still the save entry, so the save button takes the pressed
            // look.
            BlockButton btn = buttonInfo.BlockButtonControl;
            if (btn != null && btn != m_currTabButton)
            {
                if (m_currTabButton != null)
                {
                    m_currTabButton.BtnState = BlockButton.State.Normal;
                }

                if (btn != null)
                {
                    btn.BtnState = BlockButton.State.Pressed;
                }
                m_currTabButton = btn;
            }
        }

        private ButtonInfo FindButtonInfo(string caption)
        {
            for (int index = 0; index < m_ButtonInfos.Length; index++)
            {
                // An exact, case-sensitive match; when captions repeat, the first entry wins.
                if (m_ButtonInfos[index].Caption == caption)
                {
                    return m_ButtonInfos[index];
                }
            }
            return null;
        }
    }
}
