/*
 * A WPF user control that edits one chassis's enable flag and four bus addresses (main PIC, comms
 * and two detectors) as hexadecimal text. Assigning ChassisConfig copies its values into the
 * controls, and SaveToDataSource parses the text back into that same object, so the property must
 * be set before saving. The constructor limits each hex box to 0–255, matching the byte conversion
 * used on save.
 */
using SyviRix;
using NorleZa.EditControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ACA3700Launcher
{
    /// <summary>
    /// Interaction logic for BoardAddress.xaml
    /// </summary>
    public partial class BoardAddress : UserControl
    {
        ChassisConfig m_lstChassisConfig;
        public ChassisConfig ChassisConfig
        {
            get
            {
                return m_lstChassisConfig;
            }
            set
            {
                m_lstChassisConfig = value;
                // Setting the property refreshes the controls at once, so the value must not be
                // null, since SetDataSource reads its members straight away.
                SetDataSource();
            }
        }

        public BoardAddress()
        {
            InitializeComponent();

            SetTextBoxRange(0, 255);
        }
        public void HideEnabledButton()
        {
            chkBoxBoardEnabled.Visibility = System.Windows.Visibility.Hidden;
        }
        private void SetTextBoxRange(int minValue, int maxValue)
        {
            txtBoxExMainPIC.EditType = TextBoxEx.TextBoxEditType.Hexadecimal;
            txtBoxExMainPIC.MaxValue = maxValue;
            txtBoxExMainPIC.MinValue = minValue;

            txtBoxExComms.EditType = TextBoxEx.TextBoxEditType.Hexadecimal;
            txtBoxExComms.MaxValue = maxValue;
            txtBoxExComms.MinValue = minValue;

            txtBoxExDet1.EditType = TextBoxEx.TextBoxEditType.Hexadecimal;
            txtBoxExDet1.MaxValue = maxValue;
            txtBoxExDet1.MinValue = minValue;

            txtBoxExDet2.EditType = TextBoxEx.TextBoxEditType.Hexadecimal;
            txtBoxExDet2.MaxValue = maxValue;
            txtBoxExDet2.MinValue = minValue;
        }

        public bool CompareValues()
        {
            return true;
        }
        private void SetDataSource()
        {
            chkBoxBoardEnabled.IsChecked = ChassisConfig.Enable;

            // The chassis enum value picks a pair of channels, 2·id+1 to 2·id+2; for example, id 1
            // shows channels 3-4.
            int id = (int)(ChassisConfig.ChassisName);
            txtBlockBusAddressFor.Text = ChassisConfig.ChassisName.ToString() + " (" + LocalizedStrings.GetLocalizedString("IDS_S_Channels") + " " + (id*2+1).ToString() + "-" + (id*2+2).ToString() + ")";

            // Addresses are shown as uppercase hex with no prefix (200 shows as "C8"), the same
            // form that Convert.ToByte(text, 16) reads back.
            txtBoxExMainPIC.Text = ChassisConfig.MainPicAddress.ToString("X");
            txtBoxExComms.Text = ChassisConfig.CommAddress.ToString("X");

            // DetectorAddresses must hold at least two entries.
            txtBoxExDet1.Text = ChassisConfig.DetectorAddresses[0].ToString("X");
            txtBoxExDet2.Text = ChassisConfig.DetectorAddresses[1].ToString("X");

            // The primary chassis cannot be enabled or disabled from this panel.
            if (ChassisConfig.ChassisName == ChassisConfig.ChassisType.Primary)
                HideEnabledButton();
        }

        public void SetBusAddressForBoards()
        {
        }

        /// <summary>
        /// Returns false when a conversion fails, with its message in strErrMsg.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            try
            {
                // IsChecked is a nullable bool, so the indeterminate state is saved as false.
                ChassisConfig.Enable = chkBoxBoardEnabled.IsChecked == true ? true : false;
                // The conversions run in order, and empty text, a non-hex digit or a value above
                // FF throws. Fields written before the failing one keep their new values even
                // though the method returns false.
                ChassisConfig.MainPicAddress = Convert.ToByte(txtBoxExMainPIC.Text, 16);
                ChassisConfig.CommAddress = Convert.ToByte(txtBoxExComms.Text, 16);
                ChassisConfig.DetectorAddresses[0] = Convert.ToByte(txtBoxExDet1.Text, 16);
                ChassisConfig.DetectorAddresses[1] = Convert.ToByte(txtBoxExDet2.Text, 16);
            }
            catch (Exception e)
            {
                // The exception's message is passed back so the caller can show it.
                strErrMsg = e.Message;
                return false;
            }

            return true;
        }
    }
}
