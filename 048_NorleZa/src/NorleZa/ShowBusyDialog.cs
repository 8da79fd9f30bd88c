using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace NorleZa
{
    /// <summary>
    /// Represents a busy dialog box that stays open until the client closes it.
    /// </summary>
    public partial class ShowBusyDialog : Window, IComponentConnector
    {
        /// <summary>
        /// Holds the Caption displayed in this dialog
        /// </summary>
        private string m_strTitle;

        /// <summary>
        /// Holds the message displayed in this dialog
        /// </summary>
        private string m_strDisplayMessage;

        /// <summary>
        /// Represents the dialog
        /// </summary>
        private static ShowBusyDialog m_dlgShowBusyDialog = null;

        /// <summary>
        /// Initializes a new instance of the ShowBusyDialog
        /// </summary>
        public ShowBusyDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the title for the displayed message.
        /// </summary>
        public string Title
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                // This property hides Window.Title, so the text goes to txtMsgTitle inside the
                // dialog and the window's own caption stays unset.
                UpdateTitle();
            }
        }


        /// <summary>
        /// Sets the message displayed as Busy.
        /// </summary>
        public string DisplayMessage
        {
            get { return m_strDisplayMessage; }
            set
            {
                m_strDisplayMessage = value;
                UpdateDisplayMessage();
            }
        }

        /// <summary>
        /// Set the title for the dialog
        /// </summary>
        private void UpdateTitle()
        {
            txtMsgTitle.Text = m_strTitle;
            // Colour, size and font are set again on every change, overriding anything set for
            // this text in the XAML.
            txtMsgTitle.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
            txtMsgTitle.FontSize = 19;
            txtMsgTitle.FontFamily = new FontFamily("Times New Roman");
        }

        /// <summary>
        /// Set the display message for the dialog
        /// </summary>
        private void UpdateDisplayMessage()
        {
            txtBusyMsg.Text = m_strDisplayMessage;
            txtBusyMsg.Foreground = new SolidColorBrush(Color.FromRgb(42, 160, 190));
            txtBusyMsg.FontSize = 13;
            txtBusyMsg.FontFamily = new FontFamily("Times New Roman");
        }


        /// <summary>
        /// Gets the current shown message
        /// </summary>
        /// <returns> The current shown message </returns>
        public static string GetCurrentMessage()
        {
            // Returns null when Start has not been called or Stop has already run.
            if (m_dlgShowBusyDialog == null)
            {
                return null;
            }

            return m_dlgShowBusyDialog.DisplayMessage;
        }


        /// <summary>
        /// Starts to show the busy Dialog
        /// </summary>
        /// <param name="message">The message to show</param>
        public static void Start(string message)
        {
            // Only one shared dialog exists, so a second Start before Stop reuses it and replaces
            // its title and message. These static methods touch WPF objects and must run on the UI
            // thread.
            if(m_dlgShowBusyDialog == null)
            {
                m_dlgShowBusyDialog = new ShowBusyDialog();
            }

            m_dlgShowBusyDialog.Title = SyviRix.LocalizedStrings.GetLocalizedString("IDS_STRING_WAIT");
            m_dlgShowBusyDialog.DisplayMessage = message;
            m_dlgShowBusyDialog.Topmost = false;
            // Owner has to be set before Show for CenterOwner to place the dialog.
            m_dlgShowBusyDialog.Owner = Application.Current.MainWindow;
            m_dlgShowBusyDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            m_dlgShowBusyDialog.Show();
            m_dlgShowBusyDialog.InvalidateVisual();
            if(Application.Current.MainWindow != null)
            {
                // IsHitTestVisible only stops mouse hit testing, so keyboard input can still reach
                // the main window until Stop restores it.
                Application.Current.MainWindow.IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Stops to show the busy Dialog
        /// </summary>
        public static void Stop()
        {
            // Does nothing when no dialog is open, and then hit testing on the main window is not
            // restored here.
            if(m_dlgShowBusyDialog != null)
            {
                m_dlgShowBusyDialog.Close();
                // A closed Window cannot be shown again, so the reference is cleared and the next
                // Start builds a new dialog.
                m_dlgShowBusyDialog = null;
                if(Application.Current.MainWindow != null)
                {
                    Application.Current.MainWindow.IsHitTestVisible = true;
                }
            }
        }

        /// <summary>
        /// Refreshes the message on an off going busy Dialog
        /// </summary>
        /// <param name="message">The new display message.</param>
        public static void RefreshMessage(string message)
        {
            // Ignored when no dialog is open; it does not start one.
            if (m_dlgShowBusyDialog != null)
            {
                m_dlgShowBusyDialog.DisplayMessage = message;
            }
        }

    }
}
