/*
 * Edits one mapping object held by reference. On load, the object's lever arm, message type and
 * expression are copied into the controls. Add and Remove change the object's test list at once.
 * Validate and OK copy the expression text back to the object before they act, and OK also builds
 * a new id from the two numeric fields.
 */
using System;
using System.Windows.Forms;
using Ixmebex.HubHelper;

namespace Ixmebex.RegexFilter {

    internal partial class MappingForm : Form {

        private readonly IMapToId m_map;

        public MappingForm(IMapToId map) {
            m_map = map;
            InitializeComponent();
        }

        void RefreshMap()
        {
            m_lbTests.Items.Clear();
            foreach (var test in m_map.Tests)
            {
                m_lbTests.Items.Add(test);
            }

            m_btnRemoveTest.Enabled = false;
            // Validate is enabled only when the mapping has at least one test string to check the
            // expression against.
            m_btnValidate.Enabled = m_lbTests.Items.Count > 0;
        }

        private void MappingForm_Load(object sender, EventArgs e)
        {
            m_nudLeverArm.Value = m_map.Id.LeverArm;
            m_nudMessageId.Value = m_map.Id.MsgType;
            m_tbExpression.Text = m_map.Expression;

            RefreshMap();
        }

        private void m_lbTests_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_lbTests.SelectedIndex < 0)
            {
                m_btnRemoveTest.Enabled = false;
                m_tbTest.Text = "";
            }
            else
            {
                m_btnRemoveTest.Enabled = true;
                // Copying the selected test into the text box lets the user change it and add it
                // again as a new entry.
                m_tbTest.Text = m_lbTests.SelectedItem.ToString();
            }
        }

        private void m_btnRemoveTest_Click(object sender, EventArgs e)
        {
            if (m_lbTests.SelectedItem == null)
                return;

            var test = m_lbTests.SelectedItem.ToString();
            m_map.RemoveTest(test);
            RefreshMap();
        }

        private void m_btnAddTest_Click(object sender, EventArgs e)
        {
            m_map.AddTest(m_tbTest.Text);
            RefreshMap();
        }

        private void m_btnValidate_Click(object sender, EventArgs e)
        {
            // The typed expression is stored on the map first because Validate works on the map,
            // not on the text box.
            m_map.Expression = m_tbExpression.Text;
            var result = m_map.Validate();
            m_lblValidateResult.Text = result ? "Pass" : "Fail";
            m_lblValidateResult.Visible = true;
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            m_map.Expression = m_tbExpression.Text;
            // Both byte casts stay in range because each numeric field runs from 0 to 255. The OK
            // button's DialogResult closes the form after this handler returns.
            m_map.Id = new TelegramUid((byte)m_nudLeverArm.Value, (byte)m_nudMessageId.Value);
        }
    }
}
