using System;
using System.Windows.Forms;
using Ixmebex.InsHubCmd;

namespace Ixmebex.FeedPages
{
    /// <summary>
    /// Asks for a new hub port: name, format and type. With OK, m_params holds the NWPT fields.
    /// </summary>
    public class NewPortDlg : Form
    {
        /// <summary>
        /// Starts as an empty parameter set so a caller reading it after Cancel gets an object,
        /// never null. Only the OK click replaces it.
        /// </summary>
        public NewPortCmdParams m_params = new NewPortCmdParams();

        private readonly TextBox tbName = new TextBox { Left = 90, Top = 12, Width = 160 };
        /// <summary>
        /// DropDownList, together with the SelectedIndex of 0 set in the constructor, means
        /// SelectedItem is always one of the listed strings. That keeps the string cast in
        /// btnOk_Click from ever yielding null.
        /// </summary>
        private readonly ComboBox cmbFormat = new ComboBox { Left = 90, Top = 40, Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbType = new ComboBox { Left = 90, Top = 68, Width = 160, DropDownStyle = ComboBoxStyle.DropDownList };

        public NewPortDlg()
        {
            Text = "Add Port";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(270, 136);
            cmbFormat.Items.AddRange(new object[] { "Ascii", "A5", "ByteStuffed", "Binary", "Multiplex" });
            cmbType.Items.AddRange(new object[] { "Serial", "Server", "Client", "Udp" });
            cmbFormat.SelectedIndex = 0;
            cmbType.SelectedIndex = 0;
            // Setting DialogResult closes a modal dialog. The Click handler still runs before
            // ShowDialog returns, so m_params is filled in time.
            var btnOk = new Button { Text = "OK", Left = 90, Top = 100, DialogResult = DialogResult.OK };
            var btnCancel = new Button { Text = "Cancel", Left = 175, Top = 100, DialogResult = DialogResult.Cancel };
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[]
            {
                new Label { Text = "Name", Left = 12, Top = 15, Width = 70 }, tbName,
                new Label { Text = "Format", Left = 12, Top = 43, Width = 70 }, cmbFormat,
                new Label { Text = "Type", Left = 12, Top = 71, Width = 70 }, cmbType,
                btnOk, btnCancel
            });
            // Enter acts as OK and Esc as Cancel, so both paths go through the same DialogResult
            // values.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The name is taken as typed. An empty or blank name is passed on unchanged.
            m_params = new NewPortCmdParams
            {
                m_sName = tbName.Text,
                m_sFormat = (string)cmbFormat.SelectedItem,
                m_sType = (string)cmbType.SelectedItem
            };
        }
    }
}
