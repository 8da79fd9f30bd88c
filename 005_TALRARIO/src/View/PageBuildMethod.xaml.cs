/*
 * Provides the page for creating, opening, deleting and saving a method: three left buttons switch
 * the page's tabs, and right buttons run New, Open, Remove and Save. On construction it loads the
 * last loaded method through MethodHandler, hands that one data object to the calibration,
 * peak-marking and configuration controls, and restores the tab last shown by any instance through
 * a static index. Saving pulls values back from those controls, validates them and writes them
 * through MethodHandler. It also copies the result into matching active method channels when the
 * state machine is not running. State machine status events re-evaluate whether the Save button is
 * enabled.
 */
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Controller.StateMachine;
using TALRARIO.View.Controls.BuildMethod;
using CommonUtils;
using NorleZa.ButtonControls;
using NorleZa.PageControls;
using RSTReader;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for PageBuildMethod.xaml
    /// </summary>
    public partial class PageBuildMethod : PageBase
    {

        #region Member Variable Declaration
        /// <summary>
        /// The first three entries of m_ButtonInfos go to the left panel, and their index equals
        /// the tab index they select; OnButton_Click relies on this when it marks the pressed
        /// button.
        /// </summary>
        private const int LEFT_BUTTON_COUNT = 3;
        /// <summary>
        /// The left button currently drawn as Pressed, so it can be set back to Normal when another
        /// tab is chosen.
        /// </summary>
        private BlockButton m_currTabButton = null;
        /// <summary>
        /// Order is fixed by AddButtons: 0 to 2 are the tab buttons, 3 New, 4 Open, 5 Remove, 6
        /// Save. CheckForSaveAllowed addresses Save by index 6.
        /// </summary>
        private ButtonInfo[] m_ButtonInfos;
        /// <summary>
        /// Static, so the tab index saved on Unloaded is shared by every instance of this page and
        /// restored by the next one that loads.
        /// </summary>
        static private int strDefaultSelection = 0;
        /// <summary>
        /// Replaced by a new object on each LoadData and passed by ref to MethodHandler.LoadMethod,
        /// so the controls must be re-bound through DisplayData after every load.
        /// </summary>
        private ACA3700MethodData m_dataSource = null; // Method data.

        ViewConstants viewCons;

        /// <summary>
        /// Kept in a field so the same delegate both subscribes to the state machine and is
        /// re-invoked on the dispatcher.
        /// </summary>
        Controller.StateMachine._OnSMStatusChanged OnSMStatusChanged;

        #endregion

        public PageBuildMethod()
        {
            #region Initialize
            // Must run first: everything below uses the named controls created by the XAML.
            InitializeComponent();
            viewCons = new ViewConstants();
            Title = LocalizedStrings.GetLocalizedString("IDS_METHOD_BUILDMETHOD");
            foreach (TabItem item in tabCtrlBuildMethod.Items)
            {
                item.Background = new SolidColorBrush(GenUtil.GetChildBGColor());
            }

            this.Loaded += new RoutedEventHandler(ConfigDialog_Loaded);
            this.Unloaded += new RoutedEventHandler(ConfigDialog_Unloaded);

            // Runs before AddButtons, so the CheckForSaveAllowed call made while loading the first
            // method returns early because m_ButtonInfos is still null.
            this.Initialize();
            AddButtons();
            tabCalibrationTable.Header = LocalizedStrings.GetLocalizedString("IDS_METHOD_CALIBRATION_TABLE");
            tabSignalOrPeakMarking.Header = LocalizedStrings.GetLocalizedString("IDS_METHOD_SIGNAL_PEAK_MARKING");
            tabConfiguration.Header = LocalizedStrings.GetLocalizedString("IDS_METHOD_CONFIG");

            //highlighting all the text on focus
            tbMthName.GotFocus += new RoutedEventHandler(tbMthName_GotFocus);
            // Any Backspace key event reaching the page is marked handled, so it goes no further.
            KeyDown += PageBuildMethod_KeyDown;
            #endregion
        }

        private void PageBuildMethod_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
                e.Handled = true;
        }

        /// <summary>
        /// Selecting the whole name on focus makes typing replace it; AddNewMethod relies on this
        /// when it focuses the box. The cast assumes the sender is a TextBox.
        /// </summary>
        void tbMthName_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectionStart = 0;
            (sender as TextBox).SelectionLength = (sender as TextBox).Text.Length;
        }

        private void AddButtons()
        {
            #region Add Buttons
            // Builds the buttons only once per instance.
            if (m_ButtonInfos != null)
            {
                return;
            }
            // ImagePath values are relative and get the bitmaps folder from GenConfigFile
            // prepended below.
            m_ButtonInfos = new ButtonInfo[] {

                // Left panel
                new ButtonInfo(viewCons.constCalibrationTable, viewCons.constCalibrationTable, "\\CalibrationTable.PNG"),
                new ButtonInfo(viewCons.constSignalsAndPeakMarking, viewCons.constSignalsAndPeakMarking,"\\PeakMarking.PNG"),
                new ButtonInfo(viewCons.constMethodSettings, viewCons.constMethodSettings, "\\MethodSettings.PNG"),

                // Right panel
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_NEW"), LocalizedStrings.GetLocalizedString("IDS_NEW"), "\\Add.png"),
                new ButtonInfo(viewCons.constOpen, viewCons.constOpen, "\\Open.bmp"),
                new ButtonInfo(LocalizedStrings.GetLocalizedString("IDS_REMOVE"), LocalizedStrings.GetLocalizedString("IDS_REMOVE"), "\\Remove.bmp"),
                new ButtonInfo(viewCons.constSave, viewCons.constSave, "\\Save.png")
            };

            string bitmapspath = GenConfigFile.GetBitmapsPath();



            //add left buttons
            var leftBtnMargin = new Thickness(5, 10, 5, 10);
            // Left buttons get rows 0, 1 and 2 in list order.
            for (int i = 0; i < LEFT_BUTTON_COUNT && i < m_ButtonInfos.Length; i++)
            {
                var bi = m_ButtonInfos[i];
                var blokcButton = new BlockButton();
                uniLeftPanel.Children.Add(blokcButton);
                blokcButton.SetValue(Grid.RowProperty, i);
                blokcButton.Margin = leftBtnMargin;
                blokcButton.CornerRadius = new CornerRadius(5);
                blokcButton.CaptionFontSize = 12;
                blokcButton.Caption = bi.Caption;
                blokcButton.ImagePath = bitmapspath + bi.ImagePath;
                blokcButton.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                blokcButton.BrdrThicknessNormal = new Thickness(0, 0, 0, 0.2);
                // Hides a button captioned "Computed Channels" when the ini setting for that
                // screen is 0.
                if (blokcButton.Caption == "Computed Channels" && ACA3700IniConfig.VisibilityOfComputedChannelsScreen == 0)
                {
                    blokcButton.Visibility = Visibility.Hidden;
                }
                // Storing the control on its ButtonInfo lets later code reach a button by its list
                // index.
                bi.BlockButtonControl = blokcButton;

                // Every button shares one handler, which decides what to do from the caption
                // alone.
                blokcButton.OnMouseLUp += new BlockButton._OnMouseUp(OnButton_Click);
            }

            //right side
            var rightBtnMargin = new Thickness(10, 10, 10, 10);
            int count = 0;
            for (int i = LEFT_BUTTON_COUNT; i < m_ButtonInfos.Length; i++)
            {
                var bi = m_ButtonInfos[i];
                var blokcButton = new BlockButton();
                uniRightPanel.Children.Add(blokcButton);
                // Rows skip one after the third right button: New 0, Open 1, Remove 2, then Save
                // (count 3) goes to row 4, leaving row 3 empty.
                if (count < 3)
                    blokcButton.SetValue(Grid.RowProperty, count);
                else
                {
                    blokcButton.SetValue(Grid.RowProperty, count + 1);
                }

                blokcButton.Margin = rightBtnMargin;
                blokcButton.CornerRadius = new CornerRadius(15);
                blokcButton.CaptionFontSize = 12;
                blokcButton.Caption = bi.Caption;
                blokcButton.ImagePath = bitmapspath + bi.ImagePath;
                blokcButton.BrdrBrushNormal = new SolidColorBrush(Colors.Black);
                blokcButton.BrdrThicknessNormal = new Thickness(0, 0, 0, 0.2);

                bi.BlockButtonControl = blokcButton;

                // Remove is hidden by comparing against the localized caption, so it is created
                // but never shown.
                if (blokcButton.Caption == LocalizedStrings.GetLocalizedString("IDS_REMOVE"))
                {
                    blokcButton.Visibility = Visibility.Hidden;
                }

                blokcButton.OnMouseLUp += new BlockButton._OnMouseUp(OnButton_Click);
                count++;
            }
            #endregion
        }


        void ConfigDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            // Remembers the visible tab for the next page instance.
            strDefaultSelection = tabCtrlBuildMethod.SelectedIndex;
        }

        void ConfigDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Replays a click on the button at the saved index so the tab and the pressed button
            // are restored together. On first use the index is 0, selecting the calibration table.
            if (strDefaultSelection >= 0 && strDefaultSelection < tabCtrlBuildMethod.Items.Count)
            {
                var buttoninfo = m_ButtonInfos[strDefaultSelection];
                OnButton_Click(buttoninfo.BlockButtonControl, buttoninfo.Caption);
            }
        }

        private void Initialize()
        {
            #region Methods
            Style style = new Style();
            // Collapsing every tab header leaves the left buttons as the only way to switch tabs.
            style.Setters.Add(new Setter(ContentControl.VisibilityProperty, Visibility.Collapsed));
            tabCtrlBuildMethod.ItemContainerStyle = style;

            GradientStopCollection gradStops = new GradientStopCollection() 
            {
                new GradientStop(Colors.LightGray, 0.0),
                new GradientStop(Colors.White, 0.5),
                new GradientStop(Colors.White, 1.00),
            };

            // An angle of 90 runs the gradient top to bottom: light gray at the top, white from
            // the middle down. Both panels share this one brush.
            LinearGradientBrush crvGradientBrsh = new LinearGradientBrush(gradStops, 90);

            uniLeftPanel.Background = crvGradientBrsh;
            uniRightPanel.Background = crvGradientBrsh;

            // Read-only while loading; LoadActiveMethod makes the name editable again at its end.
            tbMthName.IsReadOnly = true;

            LoadActiveMethod();

            // When the active configuration changes, the loaded method's dirty flag is cleared
            // (see Instance_OnActiveConfigChanged).
            OnlineActiveConfig.Instance.OnActiveConfigChanged += new _OnActiveConfigChanged(Instance_OnActiveConfigChanged);

            OnSMStatusChanged = new Controller.StateMachine._OnSMStatusChanged(ACA3700StateMachineController_OnSMStatusChanged);
            ACA3700StateMachineController.OnSMStatusChanged += OnSMStatusChanged;

            // Done here because LoadActiveMethod loads with isLastLoadedMethod true, which skips
            // this step inside LoadData.
            MethodHandler.SetLastLoadedMethod(m_dataSource);
            #endregion
        }

        private void LoadActiveMethod()
        {
            bool isDirty = false;
            // The handler also returns whether that method had unsaved changes.
            string lastLoadedMethodName = MethodHandler.GetLastLoadedMethodName(out isDirty);
            LoadData(lastLoadedMethodName, true);
            // LoadData always marks new data dirty, so the stored flag is copied back over it and
            // into MethodHandler.
            if (m_dataSource != null)
            {
                MethodHandler.LastLoadedMethodDirty = isDirty;
                m_dataSource.IsDirty = isDirty;
            }
            // Called again because LoadData returns before displaying anything when loading fails;
            // this still binds the controls to the fresh default data.
            DisplayData();
            tbMthName.IsReadOnly = false; // Allow Methods to be edited.
        }
        private void LoadData(string methodName, bool isLastLoadedMethod)
        {
            #region LoadData
            // Starts from default data marked dirty. An empty method name keeps these defaults and
            // counts as loaded.
            m_dataSource = new ACA3700MethodData();
            m_dataSource.IsDirty = true;
            // Cleared before the load, so a true value read after DisplayData below comes from
            // this load and its display.
            ucCalibrationTable.NewMSMSDAdded = false;

            bool isLoaded = true;
            if (methodName != "")
            {
                // If no file exists for the requested name, the last used method is loaded
                // instead.
                if (!System.IO.File.Exists(MethodHandler.GetMthdNameToFilePath(methodName)))
                {
                    isLoaded = MethodHandler.LoadMethod(MethodHandler.GetLastUsedMethod(), ref m_dataSource);
                }
                else
                {
                    isLoaded = MethodHandler.LoadMethod(methodName, ref m_dataSource);
                }
                // On failure the error names the requested method and the method returns before
                // binding controls or updating the Save button.
                if (!isLoaded)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_TO_LOAD_QUOTE") + methodName + "'");
                    return;
                }
            }
            //Will be overridden in the load. Hence after load, not before the load
            if (!isLastLoadedMethod)
            {
                MethodHandler.SetLastLoadedMethod(m_dataSource);
            }

            if (isLoaded)
            {
                // Load methodname, method setting, method cal table
                DisplayData();
                // Shows the conversion notice, formatted with the method name, when the flag was
                // raised during this load.
                if (ucCalibrationTable.NewMSMSDAdded == true)//A pop up would be shown if and only if a mthd with middle std is dragged into 
                {
                    GenUtil.ShowInformation(string.Format(LocalizedStrings.GetLocalizedString("IDS_MTH_MS_MSD_CONVERSION_MSG"), methodName));
                }
                // Display changed, so the Save button state is recomputed.
                CheckForSaveAllowed();
            }
            #endregion
        }
        /// <summary>
        /// Loading by name alone also records the result as the last loaded method; OpenMethod uses
        /// this path.
        /// </summary>
        private void LoadData(string methodName)
        {
            #region overloadLoadData
            LoadData(methodName, false);
            #endregion
        }

        private void DisplayData()
        {
            #region DisplayData
            tbMthName.Text = m_dataSource.MethodName;
            // An unnamed method shows the localized default label instead of an empty box.
            if (m_dataSource.MethodName == "")
            {
                tbMthName.Text = LocalizedStrings.GetLocalizedString("IDS_DEFAULT");
            }

            // The peak-marking control gets only the peak settings part, while the other two
            // controls share the whole method object.
            ucSignalOrPeakMarking.DataSource = m_dataSource.MethodPeakSettings;
            ucCalibrationTable.DataSource = m_dataSource;
            ucMethodConfig.DataSource = m_dataSource;
            #endregion
        }

        private void AddNewMethod()
        {
            #region AddNewMethod
            // An empty name yields fresh defaults, and passing true keeps this blank method from
            // replacing the recorded last loaded method.
            LoadData("", true); // Load the default
            tbMthName.IsReadOnly = false;
            tbMthName.Focus();
            #endregion
        }

        private void DeleteMethod()
        {
            // Unnamed, unsaved methods have nothing on disk to delete.
            if (m_dataSource == null || m_dataSource.MethodName == "")
            {
                return;
            }
            if (!MethodHandler.DeleteMethod(m_dataSource.MethodName))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_TO_DELETE_METHOD"));
                return;
            }
            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_METHOD_DELETED"));
            // Clearing both names keeps the loaded values on screen, and a following Save treats
            // them as a new method because MethodName is empty.
            tbMthName.Text = "";
            m_dataSource.MethodName = "";
        }

        private bool OpenMethod()
        {
            MethodList objMethodList = new MethodList();

            // Uses the currently active window as the dialog's owner so it centers over it.
            objMethodList.Owner = System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
            objMethodList.ShowInTaskbar = false;
            objMethodList.ResizeMode = ResizeMode.NoResize;
            objMethodList.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Only a dialog accepted with true loads the selected method; cancelling leaves the
            // current method untouched.
            if (objMethodList.ShowDialog().Value == true)
            {
                LoadData(objMethodList.SelectedMethodName);
            }
            return true;
        }

        private bool SaveData()
        {
            #region SaveData
            // While a sequence runs, a method that MethodHandler reports as in use cannot be
            // saved.
            if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Running)
            {
                if (MethodHandler.IsMethodInUse(tbMthName.Text))
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_SEQUENCE_RUNNING"));
                    return false;
                }
            }
            // When the stock row is included, its target must be at least 1.5 times the highest
            // target among rows whose sample type contains "STD". Example: a highest standard of
            // 10 requires a stock of 15 or more, so 14 is rejected.
            QualityControlRow stockRow = m_dataSource.MethodQualityControl.QCRows.FirstOrDefault(s => s.SampleType == SampleType.STOCK);
            if (stockRow != null && stockRow.Included)
            {
                double highestStandardConc = m_dataSource.MethodQualityControl.QCRows.FindAll(s => s.SampleType.ToString().Contains("STD")).Max(x => x.TargetConcentration);
                if (stockRow.TargetConcentration < highestStandardConc * 1.5)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_STOCK_INVALID"));
                    return false;
                }
            }
            #region UIDataSave
            if (m_dataSource == null)
            { return false; }
            string errorMsg = "";
            // The control saves below are chained with ||, so they stop at the first failure,
            // later controls are not saved, and errorMsg holds the first failing control's reason.
            bool saveError = false;

            // Collect all data from UI
            saveError = !ucSignalOrPeakMarking.SaveToDataSource(ref errorMsg) ||
                        !ucCalibrationTable.SaveToDataSource(ref errorMsg) ||
                        !ucMethodConfig.SaveToDataSource(ref errorMsg);

            if (saveError)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_SAVE_FAIL_REASON") + errorMsg);
                return false;
            }

            #endregion

            // New-or-existing is decided from the stored name, not the text box. A deleted or
            // default method is therefore saved as new under the typed name.
            var saveAsNew = (m_dataSource.MethodName == "");

            if (tbMthName.Text == "")
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_VALID_METHOD_NAME_TO_SAVE"));
                return false;
            }
            // Runs after the controls have written their values, so validation sees what is on
            // screen.
            if (!m_dataSource.Validate(out errorMsg)) // Validate user entered data.
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_SAVE_FAIL_REASON") + errorMsg);
                return false;
            }

            // Over-range dilution in the method requires the auto dilutor to be enabled in the
            // active configuration. A null AutoDilSettings counts as dilution disabled.
            if (!OnlineActiveConfig.ConfigData.MethodAutoDilutor.IsEnabled && m_dataSource.AutoDilSettings?.EnableAutoDil == true)
            {
                GenUtil.ShowErrorMessage("Auto Dilutor should be enabled when Over-Range Dilution is enabled");
                return false;
            }

            // The text box supplies the saved name, which may differ from the stored one.
            if (MethodHandler.Save(tbMthName.Text, m_dataSource, saveAsNew))
            {
                bool activeMthMod = false;
                // Only when the state machine is not running is every active channel whose method
                // name matches refreshed from the saved data. While running, channels are left as
                // they are and the plain success message is shown.
                if (ACA3700StateMachineController.Status != ACA3700StateMachine.SMStatus.Running)
                {
                    for (int i = 0; i < OnlineActiveConfig.ConfigData.MethodChannels.Count; i++)
                    {
                        //tbMthName.Text is being updated
                        if (OnlineActiveConfig.ConfigData.MethodChannels[i].MethodName.Equals(tbMthName.Text))
                        {
                            activeMthMod = true;
                            OnlineActiveConfig.ConfigData.MethodChannels[i].CopyFrom(m_dataSource);
                        }
                    }
                }
                if (activeMthMod == true)
                {
                    // Both application flags are set to true, recording that an active method
                    // changed and a notice is due when a sample is next run.
                    App.IsActiveMethodNotificationRequiredOnRunSample = App.IsActiveMethodModified = true;
                    GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_METHOD_QUOTE") + tbMthName.Text + LocalizedStrings.GetLocalizedString("IDS_QUOTE_SAVED_SUCCESSFULLY") + Environment.NewLine + Environment.NewLine + LocalizedStrings.GetLocalizedString("IDS_ACTIVE_METHOD_CONFIG_SAVED"));
                }
                else
                {
                    GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_METHOD_QUOTE") + tbMthName.Text + LocalizedStrings.GetLocalizedString("IDS_QUOTE_SAVED_SUCCESSFULLY"));
                }
                // The calibration table is re-bound and the saved data becomes the last loaded
                // method.
                ucCalibrationTable.DataSource = m_dataSource;
                MethodHandler.SetLastLoadedMethod(m_dataSource);
            }
            else
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_METHOD_SAVE_FAIL"));
            }

            // Reaching this point means every check passed; whether the write itself succeeded has
            // already been reported by message.
            return true;
            #endregion
        }

        private void OnButton_Click(object sender, string caption)
        {
            #region OnButton_Click

            // Tab buttons set SelectedIndex 0 to 2; New, Open and Save run their actions without
            // changing the tab.
            if (caption == viewCons.constCalibrationTable)
            {
                tabCtrlBuildMethod.SelectedIndex = 0;
            }
            else if (caption == viewCons.constSignalsAndPeakMarking)
            {
                tabCtrlBuildMethod.SelectedIndex = 1;
            }
            else if (caption == viewCons.constMethodSettings)
            {
                tabCtrlBuildMethod.SelectedIndex = 2;
            }
            else if (caption == LocalizedStrings.GetLocalizedString("IDS_NEW"))
            {
                AddNewMethod();
            }
            else if (caption == viewCons.constOpen)
            {
                OpenMethod();
            }
            else if (caption == viewCons.constSave)
            {
                SaveData();
            }


           // These literal English captions are checked after the chain above. Remove is handled
           // only here, by its literal caption.
           switch (caption)
           {
            case "Quality Control":
                tabCtrlBuildMethod.SelectedIndex = 3;
                break;
            case "Computed Channels":
                tabCtrlBuildMethod.SelectedIndex = 4;
                break;
            case "Remove":
                DeleteMethod();
                break;
           }
            #endregion




            #region SetButtonState
            // Marks the button whose list index equals the selected tab as Pressed and sets the
            // previous one back to Normal. Example: choosing signals and peak marking selects tab
            // 1, so m_ButtonInfos[1] becomes Pressed. Action buttons leave the index unchanged, so
            // the pressed tab button stays.
            BlockButton button = m_ButtonInfos[tabCtrlBuildMethod.SelectedIndex].BlockButtonControl;
            if (button != null && button != m_currTabButton)
            {
                if (m_currTabButton != null)
                {
                    m_currTabButton.BtnState = BlockButton.State.Normal;
                }
                if (button != null)
                {
                    button.BtnState = BlockButton.State.Pressed;
                }
                m_currTabButton = button;
            }
            #endregion
        }

        /// <summary>
        /// The null check skips the call made before any method is loaded.
        /// </summary>
        private void Instance_OnActiveConfigChanged(object sender, ACA3700Config configData)
        {
            //Checking the m_dataSource excludes initial load
            if (m_dataSource != null)
            {
                m_dataSource.IsDirty = false;
            }
        }

        /// <summary>
        /// Status changes may arrive on another thread. Dispatcher.Invoke re-runs this same
        /// delegate on the UI thread, where the else branch updates the Save button.
        /// </summary>
        private void ACA3700StateMachineController_OnSMStatusChanged(object sender, ACA3700StateMachine.SMStatus currentStatus)
        {
            if (GenUtil.IsInvokeRequired())
                this.Dispatcher.Invoke(OnSMStatusChanged, new object[] { this, currentStatus });
            else
                CheckForSaveAllowed();
        }

        private void CheckForSaveAllowed()
        {
            // Returns until AddButtons has created the buttons, which is the case during the
            // constructor's first load.
            if (m_ButtonInfos == null)
                return;

            bool saveState = true;
            // While running, Save stays enabled; SaveData itself refuses to save a method that is
            // in use.
            if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Running)
            {
                saveState = true;
            }
            else
            {
                //Are we looking at an active method? If so - don't allow editing
                if (tbMthName.IsReadOnly && MethodHandler.IsMethodActive(m_dataSource.MethodName))
                {
                    saveState = false;
                }
                else
                {
                    saveState = true;
                }
            }


            // Index 6 is the Save button, by the order set in AddButtons.
            m_ButtonInfos[6].BlockButtonControl.IsEnabled = saveState;

        }
    }
}
