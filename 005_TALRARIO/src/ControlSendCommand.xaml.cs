/*
 * Lets a user type a command and passes it to the subscribers of OnSendClick. It then shows the
 * response they write back through the ref argument. The label and button captions are localized
 * once, in the constructor.
 */
using SyviRix;
using CommonUtils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TALRARIO
{
    public partial class ControlSendCommand : UserControl
    {
        /// <summary>
        /// strResponse is passed by ref. With several subscribers, each writes the same variable,
        /// so the last one to run decides the text shown.
        /// </summary>
        public delegate void _OnSendClick(object sender, string strCommand, ref string strResponse);
        public event _OnSendClick OnSendClick;

        #region Constructor
        public ControlSendCommand()
        {
            this.InitializeComponent();
            SetLocalizedStrings();
        }
        #endregion

        #region Update Local control Methods
        private void SetLocalizedStrings()
        {
            this.lbCommand.Content = LocalizedStrings.GetLocalizedString("IDS_Command");
            this.lbResponse.Content = LocalizedStrings.GetLocalizedString("IDS_Response");
            this.btnSend.Content = LocalizedStrings.GetLocalizedString("IDS_Send");
        }
        #endregion

        #region Event
        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string strResponse = "";
            // Only an exactly empty box is rejected; text made only of spaces is still sent.
            if (txtCommand.Text == string.Empty)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("IDS_Cmd_Fld_Empt"));
            }
            else if (OnSendClick != null)
            {
                // The sender is passed as null, so handlers cannot use it to tell which control
                // raised the event.
                OnSendClick(null, txtCommand.Text, ref strResponse);
                this.txtResponse.Text = strResponse;
            }
        }
        #endregion
    }
}
