/*
 * A modal picker for loading a configuration file. Before showing the form, the caller fills
 * m_saFiles and may set m_selectedFile. On load the list is populated and any preselected name is
 * shown. OK or a double-click on a list entry copies the text box into m_selectedFile, which the
 * caller reads after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.FeedPages
{
    public partial class FmLoadCfg : Form
    {
        public string m_selectedFile = "";
        public string[] m_saFiles = null;

        public FmLoadCfg()
        {
            InitializeComponent();
        }

        #region "Local Controls"
        private void fmLoadCfg_Load(object sender, EventArgs e)
        {
            if (m_saFiles != null)
            {
                lbFileList.Items.AddRange(m_saFiles.ToArray());
            }

            if (string.IsNullOrEmpty(m_selectedFile)) return;

            lbFileList.SelectedItem = m_selectedFile;
            tbSelected.Text         = m_selectedFile;
        }

        private void lbFileList_DoubleClick(object sender, EventArgs e)
        {
            tbSelected.Text = (string)lbFileList.SelectedItem;
            m_selectedFile  = tbSelected.Text;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The button's DialogResult closes the form after this runs, so any typed name is
            // accepted, even one not in the list.
            m_selectedFile = tbSelected.Text;
        }
        #endregion "Local Controls"
    }
}
