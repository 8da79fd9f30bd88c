/*
 * A modal dialog for choosing a save name. Picking an existing file copies it into the text box,
 * where it can be edited or replaced by a new name. OK copies the text into m_selectedFile for the
 * caller to read once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.Helpers;

namespace Ixmebex.FeedPages
{
    public partial class FmSaveCfgAs : Form
    {
        public string m_selectedFile = "";

        public string[] m_saFiles = null;

        public FmSaveCfgAs()
        {
            InitializeComponent();
        }
      
        private void lbFileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            tbFile.Text = (string)(lbFileList.SelectedItem);
        }

        private void fmSaveCfgAs_Load(object sender, EventArgs e)
        {
            if (m_saFiles != null)
            {
                lbFileList.Items.AddRange(m_saFiles.ToArray());
            }

            if (!string.IsNullOrEmpty(m_selectedFile))
            {
                tbFile.Text = m_selectedFile;
            }
        }

        /// <summary>
        /// Any text is accepted, including an empty string or a name not in the list.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            m_selectedFile = tbFile.Text;
        }

       
    }
}
