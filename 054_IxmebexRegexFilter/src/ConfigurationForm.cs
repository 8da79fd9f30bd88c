/*
 * Shows the filter's mappings from message ID to regular expression in a list and lets the user
 * add, edit or remove them. Each row keeps its mapping object in Tag, so Edit and Remove hand that
 * same object back to the filter, and every change ends by rebuilding the list from the filter.
 */
using System;
using System.Windows.Forms;
using Ixmebex.HubHelper;

namespace Ixmebex.RegexFilter {

    public partial class ConfigurationForm : Form, IFilterConfiguration
    {
        private readonly Filter m_settings;

        public ConfigurationForm(Filter filter)
        {
            m_settings = filter;
            InitializeComponent();
        }

        public DialogResult ShowModal()
        {
            // The list is rebuilt before each showing so it matches the filter's current mappings.
            RefreshMaps();
            return ShowDialog();
        }

        private void RefreshMaps() {

            m_lvMapping.Items.Clear();
            foreach (var map in m_settings.GetMapping())
            {
                var lvi = new ListViewItem(new [] { map.Id.ToString(), map.Expression })
                {
                    Tag = map
                };
                m_lvMapping.Items.Add(lvi);
            }

            // Rebuilding the list drops any selection, so the buttons that need one stay disabled
            // until the selection handler enables them.
            m_btnRemove.Enabled = false;
            m_btnEdit.Enabled = false;
        }

        private void m_lvMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_lvMapping.SelectedItems.Count > 0)
            {
                m_btnEdit.Enabled = true;
                m_btnRemove.Enabled = true;
            }
            else
            {
                m_btnEdit.Enabled = false;
                m_btnRemove.Enabled = false;
            }

        }

        private void m_btnAdd_Click(object sender, EventArgs e)
        {
            // MappingForm edits this object in place, and it reaches UpdateMap only if the user
            // presses OK.
            var map = m_settings.GetMap(null);
            var dlg = new MappingForm(map);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_settings.UpdateMap(map);
            }
            RefreshMaps();
        }

        private void m_btnEdit_Click(object sender, EventArgs e)
        {
            // This handler can only run with a row selected, because the Edit button is enabled
            // only while SelectedItems is non-empty.
            var map = m_lvMapping.SelectedItems[0].Tag as IMapToId;
            var dlg = new MappingForm(map);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_settings.UpdateMap(map);
            }
            RefreshMaps();
        }

        private void m_btnRemove_Click(object sender, EventArgs e)
        {
            var map = m_lvMapping.SelectedItems[0].Tag as IMapToId;
            m_settings.RemoveMap(map);
            RefreshMaps();
        }

    }
}
