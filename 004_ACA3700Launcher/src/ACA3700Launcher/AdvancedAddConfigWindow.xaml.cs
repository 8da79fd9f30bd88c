/*
 * Runs a modal dialog that edits three chassis board settings, taking the list from the caller
 * through ChassisConfig. Setting that list passes entries 0, 1 and 2 to the primary board control
 * and the two auxiliary board controls. On OK, each board saves its display, and the whole list
 * must pass PCSettingsConfig.IsValidChassisConfigs before the dialog closes. The caller must set
 * ChassisConfig after construction and before showing the dialog, because the boards have no data
 * until then.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;  // for the KeyDown events
using System.Windows.Media.Animation; // transitioning effects
using CommonUtils;
using SyviRix;
using FileDbHandler;

namespace ACA3700Launcher
{
    /// <summary>
    /// Interaction logic for AdvancedAddConfigWindow.xaml
    /// </summary>
    public partial class AdvancedAddConfigWindow : Window
    
    
{
        /// <summary>
        /// This is the caller's own list object, not a copy; btnOK_Click validates it after the
        /// boards save.
        /// </summary>
        private List<ChassisConfig> m_lstChassisConfig;
        private string m_strHeaderTitle;

        
        /// <summary>
        /// The setter hands entries 0 to 2 to the boards at once. A list with fewer than three
        /// entries throws ArgumentOutOfRangeException, and a null list throws
        /// NullReferenceException.
        /// </summary>
        public List<ChassisConfig> ChassisConfig
{
            get
{
                return m_lstChassisConfig;
            }

            set
{
                m_lstChassisConfig = value;

                UpdateDataSource();
            }
        }


        /// <summary>
        /// The setter writes txtHeader, so it only works after InitializeComponent has created the
        /// controls.
        /// </summary>
        public string HeaderTitle
{
            get
{
                return m_strHeaderTitle;
            }

            set
{
                m_strHeaderTitle = value;

                txtHeader.Text = value;
            }
        }

        public AdvancedAddConfigWindow()
{
            // This must run first, because both calls after it write to controls that the XAML
            // creates here.
            InitializeComponent();
            SetLocalizedStrings();
            PrepareTitleBar();
        }


        private void SetLocalizedStrings()
{
            wndAdvConfig.Title = LocalizedStrings.GetLocalizedString("IDS_ADVANCED_ANALYZER_CONFIG");

            lbAnalyzerID.Content = LocalizedStrings.GetLocalizedString("IDS_ANALYZERID");
            textBoxEnable.Text = LocalizedStrings.GetLocalizedString("IDS_ENABLED");
            textBlockBusAdress.Text = LocalizedStrings.GetLocalizedString("IDS_BUS ADDRESS FOR");

            labelMainPc.Content = LocalizedStrings.GetLocalizedString("IDS_MAINPIC");
            labelComms.Content = LocalizedStrings.GetLocalizedString("IDS_COMMS");
            labelDet1.Content = LocalizedStrings.GetLocalizedString("IDS_DET_1");
            labelDet2.Content = LocalizedStrings.GetLocalizedString("IDS_DET_2");

            btnOK.Content = LocalizedStrings.GetLocalizedString("IDS_OK");
            btnCancel.Content = LocalizedStrings.GetLocalizedString("IDS_CANCEL");
        }


        private void PrepareTitleBar()
{
            GradientStopCollection gsc = new GradientStopCollection()
            {
                new GradientStop(Colors.Silver, 0.0),
                new GradientStop(Colors.LightGray, 0.01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1.0)
            };
            // An angle of 90 degrees runs the gradient from the top of the header grid to the
            // bottom: silver at the edges and flat white between offsets 0.4 and 0.6.
            grdHeader.Background = new LinearGradientBrush(gsc, 90);

            txtHeader.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));

            txtHeader.FontSize = 17;

            imgClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
            // The close image calls Close without setting DialogResult, so ShowDialog returns
            // false.
            imgClose.OnClick += new NorleZa.ButtonControls.TitleBarButton._OnClick(imgClose_OnClick);

            HeaderTitle = LocalizedStrings.GetLocalizedString("IDS_ADVANCED_ANALYZER_CONFIG");            
        }

        private void imgClose_OnClick(object sender)
{
            Close();
        }


        private void UpdateDataSource()
{
            // Set the binding source class and the corresponding list for config

            boardPrimary.ChassisConfig = ChassisConfig[0];
            boardAuxiliary1.ChassisConfig = ChassisConfig[1];
            boardAuxiliary2.ChassisConfig = ChassisConfig[2];
        }


        /// <summary>
        /// Boards are saved in display order. A board that fails skips the boards after it, and
        /// its message goes to strErrMsg.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
{
            try
{
                if (!boardPrimary.SaveToDataSource(ref strErrMsg) ||
                    !boardAuxiliary1.SaveToDataSource(ref strErrMsg) ||
                    !boardAuxiliary2.SaveToDataSource(ref strErrMsg))
{
                    return false;
                }
            }
            catch (Exception ex)
{
                // An exception from any board becomes a false return carrying its message, so
                // btnOK_Click reports it like a normal failure and the dialog stays open.
                strErrMsg = ex.Message;
                return false;
            }

            return true;
        }


        private void btnOK_Click(object sender, RoutedEventArgs e)
{
            // Save controls display to data source

            string strErrMsg = "";

            // Validation runs only after all three boards have saved. A failed save keeps the
            // dialog open and shows the board's message after the localized prefix.
            if (!SaveToDataSource(ref strErrMsg))
{
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV_DATA") + strErrMsg);
                return;
            }

            // The dialog closes only if the list passes this check. Otherwise the
            // MSG_BOARD_ADDR_NO_DUPLICATE text is shown, and the user can change the boards and
            // press OK again.
            if (PCSettingsConfig.IsValidChassisConfigs(m_lstChassisConfig))
{
                Close();
            }
            else
{
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_BOARD_ADDR_NO_DUPLICATE"));
            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
{
            // Setting DialogResult closes a window opened with ShowDialog. No board is asked to
            // save.
            DialogResult = false;
        }


        private void wndAdvConfig_Loaded(object sender, RoutedEventArgs e)
{
        }
    }
}
