/*
 * A message window whose content is driven by its properties. Setting MessageBoxType picks a
 * localized header and the set of buttons, and setting the header in turn loads the matching icon
 * from the bitmap folder. Message fills the text area, and each button stores its MessageBoxResult
 * in Result and closes the window. The title bar lets the user drag the window. Buttons hidden for
 * one type are removed from the button grid, so a later type change cannot bring them back.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using NorleZa;
using CommonUtils;

namespace NorleZa
{
    /// <summary>
    /// Message Box
    /// !!!Bonding with <see cref="CommonUtils.GenUtil"/> GenUtil.MessageType
    /// </summary>
    public partial class DialogMessageBox : Window
    {
        /// <summary>
        /// The folder that holds the message icons. It is set in the constructor, and a new
        /// BitmapPath affects the icon only if it is set before the header is.
        /// </summary>
        private string m_bitmapPath;

        public string BitmapPath
        {
            set
            {
                m_bitmapPath = value;
            }
            get
            {
                return m_bitmapPath;
            }
        }

        /// <summary>
        /// Starts as OK, so a window closed without a button click reports OK.
        /// </summary>
        private MessageBoxResult m_result = MessageBoxResult.OK;
        public MessageBoxResult Result
        {
            set
            {
                m_result = value;
            }
            get
            {
                return m_result;
            }
        }

        private CommonUtils.GenUtil.MessageType m_messageBoxType;
        public CommonUtils.GenUtil.MessageType MessageBoxType
        {
            set
            {
                // Each assignment updates the header and buttons at once.
                m_messageBoxType = value;
                UpdateMessageBoxType();
            }
            get
            {
                return m_messageBoxType;
            }
        }

        private string m_strMessageBoxHeader = "";
        public string MessageBoxHeader
        {
            set
            {
                m_strMessageBoxHeader = value;
                lbHeader.Content = m_strMessageBoxHeader;
                // The icon is chosen by comparing this header text with localized header names, so
                // it follows whatever header is set here.
                imgMsg.Source = new BitmapImage(new Uri(UpdateMessageImage()));
            }
            get
            {
                return m_strMessageBoxHeader;
            }
        }
        private void UpdateMessageBoxType()
        {
            // The header key defaults to the type's own name; plain warning, OK/Cancel and
            // Yes/No/Cancel become Confirmation. For example, warningYesNoCancel gives the header
            // key Confirmation and three columns, and it shows Yes, No and Cancel with Yes
            // focused.
            int buttonCount = 1;
            string strMsgHeader = m_messageBoxType.ToString();
            switch (m_messageBoxType)
            {
                case GenUtil.MessageType.warning:
                case GenUtil.MessageType.warningOkCancel:
                    strMsgHeader = "Confirmation";
                    buttonCount = 2;
                    break;
                case GenUtil.MessageType.warningYesNoCancel:
                    strMsgHeader = "Confirmation";
                    buttonCount = 3;
                    break;
                case GenUtil.MessageType.error:
                    break;
                case GenUtil.MessageType.warningYesNo:
                    buttonCount = 2;
                    break;
            }
            this.MessageBoxHeader = SyviRix.LocalizedStrings.GetLocalizedMessageHeader(strMsgHeader);
            switch (m_messageBoxType)
            {
                case GenUtil.MessageType.error:
                    ShowButtons(true, false, false, false);
                    this.btnOk.Focus();
                    break;
                case GenUtil.MessageType.warning:
                case GenUtil.MessageType.warningYesNo:
                    ShowButtons(false, true, true, false);
                    this.btnYes.Focus();
                    break;
                case GenUtil.MessageType.warningOkCancel:
                    ShowButtons(true, false, false, true);
                    this.btnOk.Focus();
                    break;
                case GenUtil.MessageType.warningYesNoCancel:
                    ShowButtons(false, true, true, true);
                    this.btnYes.Focus();
                    break;
            }

            // One grid column per shown button; warning and warningYesNo both show Yes and No in
            // two columns.
            this.grdButtonContainer.Columns = buttonCount;
        }

        private void ShowButtons(bool showOk, bool showYes, bool showNo, bool showCancel)
        {
            // Shown buttons take consecutive columns in the order OK, Yes, No, Cancel; for
            // OK/Cancel, OK goes to column 0 and Cancel to column 1.
            int buttonIndex = 0;
            ShowButton(this.btnOk, showOk, ref buttonIndex);
            ShowButton(this.btnYes, showYes, ref buttonIndex);
            ShowButton(this.btnNo, showNo, ref buttonIndex);
            ShowButton(this.btnCancel, showCancel, ref buttonIndex);
        }

        private void ShowButton(Button button, bool show, ref int colIndex)
        {
            if (!show)
            {
                // Removal from the container lasts for the life of this window, since nothing
                // re-adds the button.
                this.grdButtonContainer.Children.Remove(button);
                return;
            }
            button.SetValue(Grid.ColumnProperty, colIndex);
            colIndex++;
        }

        private string m_strMessage = "";
        public string Message
        {
            get
            {
                return m_strMessage;
            }
            set
            {
                m_strMessage = value;
                this.txtReason.Text = m_strMessage;
            }
        }

        public DialogMessageBox()
        {
            InitializeComponent();
            btnOk.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_OK");
            btnYes.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_YES");
            btnNo.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_NO");
            btnCancel.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_CANCEL");

            // With an angle of 90 degrees the gradient runs from top to bottom: silver at the
            // edges and white between 0.4 and 0.6.
            GradientStopCollection gradiantStops = new GradientStopCollection();
            gradiantStops.Add(new GradientStop(Colors.Silver, 0.0));
            gradiantStops.Add(new GradientStop(Colors.LightGray, 0.01));
            gradiantStops.Add(new GradientStop(Colors.White, 0.4));
            gradiantStops.Add(new GradientStop(Colors.White, 0.6));
            gradiantStops.Add(new GradientStop(Colors.LightGray, 0.95));
            gradiantStops.Add(new GradientStop(Colors.Silver, 1.0));
            
            this.TitleBar.Background = new LinearGradientBrush(gradiantStops, 90);            
            this.lbHeader.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
            this.txtReason.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));

            // The default icon folder is a fixed subfolder added to the common database path.
            m_bitmapPath = GenUtil.GetCommonDatabasePath();
            m_bitmapPath += @"\OI Analytical\VOA View\Bitmaps";
        }

        private string UpdateMessageImage()
        {
            // If the header matches none of the three localized names, the result is just the
            // folder with a trailing separator and no file name.
            string strImgPath = m_bitmapPath + @"\";

            if (m_strMessageBoxHeader == SyviRix.LocalizedStrings.GetLocalizedMessageHeader("Error"))
                strImgPath += "Error.png";
            else if (m_strMessageBoxHeader == SyviRix.LocalizedStrings.GetLocalizedMessageHeader("Information"))
                strImgPath += "Information.png";
            else if (m_strMessageBoxHeader == SyviRix.LocalizedStrings.GetLocalizedMessageHeader("Confirmation"))
                strImgPath += "Confirmation.png";

            return strImgPath;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // Each button records its answer before closing, so the caller reads Result after the
            // dialog returns.
            this.Result = MessageBoxResult.OK;
            this.Close();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Yes;
            this.Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.No;
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, since it throws otherwise.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }
    }
}
