using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.FeedPages;
using Ixmebex.HubHelper;
using Ixmebex.LicenseInfo;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// Shown when the link to the unit is lost while the program was initialised: Reconnect
    /// resets the command port connection and closes with OK once it is connected again; Cancel
    /// marks the dialog as closed by the user, so it is not offered again.
    /// </summary>
    public class FmConnectToLodestar : Form
    {
        public static bool IsFormClosed { get; private set; } = true;
        public static bool IsClosedByUser { get; private set; }

        private readonly Timer m_timer = new Timer { Interval = 1000 };
        private readonly Label m_lblStatus = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "lblStatus" };

        public FmConnectToLodestar(bool bReconnect)
        {
            Text = "Connect to SPRINT";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(380, 160);
            m_lblStatus.Text = bReconnect ? "The connection to SPRINT has been lost." : "Not connected to SPRINT.";
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "btnCancel" };
            var btnConnect = new Button { Text = "Reconnect", Name = "btnConnect" };
            btnConnect.Click += (s, e) => Reconnect();
            buttons.Controls.AddRange(new Control[] { btnCancel, btnConnect });
            CancelButton = btnCancel;
            Controls.Add(m_lblStatus);
            Controls.Add(buttons);
            m_timer.Tick += (s, e) => CheckConnected();
            IsFormClosed = false;
        }

        private void Reconnect()
        {
            m_lblStatus.Text = "Connecting...";
            var port = LodestarPort.GetPort();
            // The old link is closed first: the hub takes one command connection at a time.
            port.Disconnect();
            port.ResetConnection();
            port.Connect();
            m_timer.Start();
        }

        private void CheckConnected()
        {
            if (LodestarPort.GetPort().GetStatus() != ConnectionStatus.Connected)
                return;
            m_timer.Stop();
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_timer.Stop();
            IsFormClosed = true;
            IsClosedByUser = DialogResult != DialogResult.OK;
            base.OnFormClosed(e);
        }
    }

    /// <summary>Shown while the unit resets; the main window closes it when the unit is back.</summary>
    public class FmPleaseWait : Form
    {
        public FmPleaseWait()
        {
            Text = "SPRINT";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(320, 120);
            TopMost = true;
            Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "SPRINT is resetting, please wait..." });
        }

        public void Display()
        {
            Show();
            BringToFront();
        }
    }

    /// <summary>
    /// The progress of long command sequences, shown in the main window's status bar label.
    /// </summary>
    public static class FmProgress
    {
        private static ToolStripStatusLabel s_label;

        public static string Text => s_label?.Text;

        public static void Initialise(ToolStripStatusLabel label)
        {
            s_label = label;
        }

        public static void ShowProgress(string sMsg) => SetText(sMsg);

        public static void ProgressDone(string sMsg) => SetText(sMsg);

        public static void Exit()
        {
            s_label = null;
        }

        private static void SetText(string sMsg)
        {
            var label = s_label;
            if (label == null)
                return;
            var owner = label.GetCurrentParent();
            if (owner != null && owner.InvokeRequired)
                owner.BeginInvoke(new Action(() => label.Text = sMsg));
            else
                label.Text = sMsg;
        }
    }

    /// <summary>Asks whether to close the program and shut the SPRINT server (the hub) down: Yes or No.</summary>
    public class SprintServerShutdown : Form
    {
        private static SprintServerShutdown s_form;
        public static SprintServerShutdown GetSprintShutdown() => s_form == null || s_form.IsDisposed ? (s_form = new SprintServerShutdown()) : s_form;

        private SprintServerShutdown()
        {
            Text = "Exit SPRINT";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(380, 150);
            Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Closing the program also shuts down the SPRINT server. Continue?" });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnNo = new Button { Text = "No", DialogResult = DialogResult.No };
            var btnYes = new Button { Text = "Yes", DialogResult = DialogResult.Yes };
            buttons.Controls.AddRange(new Control[] { btnNo, btnYes });
            AcceptButton = btnYes;
            CancelButton = btnNo;
            Controls.Add(buttons);
        }
    }

    /// <summary>
    /// The licence alert: shown when the hub reports the key (GTDD) as not valid, tampered with,
    /// or expired, with the hub's message and the expiry. The licence check itself is the
    /// hub's and the main window's; this only tells the user.
    /// </summary>
    public class FmLicenseExpireAlert : Form
    {
        private readonly Label m_lblMessage = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "lblMessage" };

        public FmLicenseExpireAlert()
        {
            Text = "SPRINT Licence";
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(420, 170);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var btnOk = new Button { Text = "OK" };
            btnOk.Click += (s, e) => Hide();
            buttons.Controls.Add(btnOk);
            Controls.Add(m_lblMessage);
            Controls.Add(buttons);
            SprintLicense.SubscribeToLicenseDetails(OnLicenseDetails);
        }

        /// <summary>True when the licence details call for the alert.</summary>
        public static bool NeedsAlert(LicenseDetails details)
        {
            return !details.m_bValid || details.m_bDongleTampered || details.ExpiredDate <= DateTime.UtcNow;
        }

        private void OnLicenseDetails(LicenseDetails details)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action<LicenseDetails>(OnLicenseDetails), details);
                return;
            }
            if (!NeedsAlert(details))
            {
                Hide();
                return;
            }
            m_lblMessage.Text = details.m_bDongleTampered ? "The licence key has been tampered with."
                : !details.m_bValid ? "No valid licence key: " + details.m_sErrMsg
                : "The licence expired " + details.m_sExpires + " " + details.m_sExpiresInfo;
            Show();
            BringToFront();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Until Exit the alert only hides, so it can be shown again on the next licence report.
            if (e.CloseReason == CloseReason.UserClosing && !m_bExit)
            {
                e.Cancel = true;
                Hide();
            }
        }

        private bool m_bExit;

        /// <summary>Stops following the licence reports; the next Close closes the window.</summary>
        public void Exit()
        {
            m_bExit = true;
            SprintLicense.UnsubscribeToLicenseDetails(OnLicenseDetails);
        }
    }
}
