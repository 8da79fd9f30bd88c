using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Ixmebex.InsHubCmd;

namespace Ixmebex.FeedPages
{
    public partial class FmNewLodestar : Form
    {
        public NewPortCmdParams m_params = new NewPortCmdParams();

        public FmNewLodestar()
        {
            InitializeComponent();
        }

        private void fmNewLodestar_Load(object sender, EventArgs e)
        {
            // These strings are copied verbatim into m_sType.
            cmbPort.Items.AddRange("Serial,Server,Client,Udp".Split(',').ToArray());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The OK button's DialogResult has already been set on the form; clearing it keeps
            // the dialog open until a port type is chosen.
            if (cmbPort.SelectedItem == null)
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            m_params.m_sName    = "SPRINT";
            // The checkbox is checked by default, which selects "Multiplex2".
            m_params.m_sFormat  = (cbLodeStuffed.Checked ? "Multiplex2" : "Multiplex");
            m_params.m_sType    = cmbPort.SelectedItem.ToString();

            this.DialogResult   = DialogResult.OK;

        }
    }
}
