using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// The start-up splash (shown by SplashSwirl until the hub answers) and, opened from the Help
    /// menu, the about box. It shows the program name, its version and a status line.
    /// </summary>
    public class Splash : Form
    {
        private readonly Label m_lblTitle;
        private readonly Label m_lblVersion;
        private readonly Label m_lblStatus;
        private readonly Button m_btnOk;

        public Splash(bool aboutBox)
        {
            FormBorderStyle = aboutBox ? FormBorderStyle.FixedDialog : FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 150);
            ShowInTaskbar = !aboutBox;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "About SPRINT";

            m_lblTitle = new Label { Text = "SPRINT Subsea INS", Font = new Font(Font.FontFamily, 14f, FontStyle.Bold), Location = new Point(12, 12), AutoSize = true };
            m_lblVersion = new Label { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version, Location = new Point(12, 50), AutoSize = true };
            m_lblStatus = new Label { Location = new Point(12, 80), Size = new Size(336, 20) };
            m_btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(273, 115), Visible = aboutBox };
            Controls.AddRange(new Control[] { m_lblTitle, m_lblVersion, m_lblStatus, m_btnOk });
            AcceptButton = m_btnOk;
        }

        /// <summary>
        /// When the splash was put up; SplashSwirl closes it after 30 seconds at the latest.
        /// </summary>
        public DateTime SplashScreenStart { get; private set; } = DateTime.UtcNow;

        /// <summary>
        /// The status line under the version.
        /// </summary>
        public string StatusText
        {
            get => m_lblStatus.Text;
            set => m_lblStatus.Text = value;
        }

        public void StartSplashScreenMode()
        {
            SplashScreenStart = DateTime.UtcNow;
            TopMost = true;
        }

        public void StartAboutBoxMode()
        {
            StatusText = "Ixmebex";
        }
    }
}
