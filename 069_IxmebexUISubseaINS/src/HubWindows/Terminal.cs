using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.ToolsForms;

namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// The SPRINT terminal window (065 UcTerminal). Closing by the user hides it, so it keeps its
    /// lines and log file; Exit lets the program's own Close end it.
    /// </summary>
    public class Terminal : Form
    {
        private bool m_bExit;
        private UcTerminal m_ucTerminal;

        public Terminal()
        {
            InitializeComponent();
        }

        public void Exit()
        {
            m_bExit = true;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!m_bExit && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            m_ucTerminal = new UcTerminal();
            SuspendLayout();
            m_ucTerminal.Dock = DockStyle.Fill;
            m_ucTerminal.Name = "m_ucTerminal";
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(517, 385);
            Controls.Add(m_ucTerminal);
            Name = "Terminal";
            Text = "SPRINT Terminal";
            ResumeLayout(false);
        }
    }
}
