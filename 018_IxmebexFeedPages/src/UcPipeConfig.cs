/*
 * Shows and edits the settings of the pipe currently selected in the shared hub config: name,
 * source and destination port, telegram filter and enabled flag. Initialise subscribes to config,
 * selection, status and apply notifications, and the Disposed handler removes those same four
 * subscriptions. Notifications are funnelled into PipeUpdated, which reads the selected id and
 * rebuilds the controls on the UI thread. Edits only set flags; ApplyConfig later sends the
 * changed fields through the management port, while the enabled checkbox takes effect at once.
 */
using System;
using System.Windows.Forms;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    public partial class UcPipeConfig : UserControl
    {
        private HubConfigMain m_config;
        private IManagementPort m_port;
        private PipeConfig m_pipeCfg;
        /// <summary>
        /// Set by user edits or a modified filter, and cleared once ApplyConfig has sent the
        /// changes.
        /// </summary>
        private bool m_bModified;
        /// <summary>
        /// True while RefreshDisplay fills controls, so the change handlers ignore those
        /// programmatic updates.
        /// </summary>
        private bool m_bUpdatingDisplay;
        /// <summary>
        /// Copied from the config's SelectedPipe in PipeUpdated; 0 means no pipe is shown.
        /// </summary>
        public UInt16 m_nId;

        public UcPipeConfig()
        {
            InitializeComponent();
        }

        private void ucPipeConfig_Load(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            Initialise();
            PipeUpdated();
        }

        public void Initialise()
        {
            // An already assigned port is kept; one is fetched only when none is set.
            if (m_port == null)
            {
                m_port = ManagementPort.GetPort();
            }

            m_config = HubConfigMain.GetConfig();
            m_config.SubscribeConfigDelegate(ConfigUpdate);
            m_config.SubscribeToSelectedPipeChanged(PipeUpdated);
            m_config.SubscribePipeStatus(PipeStatusUpdate);
            m_config.SubscribeToApplyPipeConfig(ApplyConfig);
            // Pairs every subscription with its removal, so the config stops calling into this
            // control once it is disposed.
            Disposed += ucPipeConfig_Disposed;
        }

        private void ucPipeConfig_Disposed(object sender, EventArgs e)
        {
            m_config.UnsubscribeConfigDelegate(ConfigUpdate);
            m_config.UnsubscribeToSelectedPipeChanged(PipeUpdated);
            m_config.UnsubscribePipeStatus(PipeStatusUpdate);
            m_config.UnsubscribeToApplyPipeConfig(ApplyConfig);
        }

        private void PipeStatusUpdate(PipeConfig ps)
        {
            if (ps == null || ps.Uid != m_nId)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new GenericPage.PropertyChangedHandler(PipeUpdated));
                return;
            }

            PipeUpdated();
        }

        private void ConfigUpdate(IPortConfig pc, PipeDrawer pp)
        {
            // Only updates for the displayed pipe cause a refresh, and it is always queued to the
            // UI thread.
            if (pp != null && pp.m_id == m_nId)
                BeginInvoke(new GenericPage.PropertyChangedHandler(PipeUpdated));
        }

        private void PipeUpdated()
        {
            // The id is read before the thread check, so a background call re-posts only when some
            // pipe is selected (id above 0).
            m_nId = m_config.SelectedPipe;

            if (InvokeRequired)
            {
                if (m_nId > 0)
                    BeginInvoke(new GenericPage.PropertyChangedHandler(PipeUpdated));
                return;
            }

            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            if (m_nId <= 0)
                return;

            m_bUpdatingDisplay = true;

            m_pipeCfg = m_config.FindPipeFromId(m_nId);
            lblPipeName.Text = m_pipeCfg?.Name;

            if (m_pipeCfg != null)
            {
                tbName.Text = m_pipeCfg.Name;
                cmbInPort.Items.Clear();
                cmbDestPort.Items.Clear();
                int inIndex = 0;
                int destIndex = 0;
                // Both lists receive the same names in the same order, so an index from
                // cmbDestPort is also valid for cmbInPort. Names starting with '_' are skipped
                // unless m_bShowHubPorts is set. Example: ports A, _h, B with _h hidden and InPort
                // equal to B's Uid gives inIndex 1; an unmatched port falls back to index 0.
                m_config.m_portList.ForEach(pc =>
                {
                    if (pc.Name[0] == '_' && !m_config.m_bShowHubPorts)
                        return;

                    int index = cmbDestPort.Items.Add(pc.Name);
                    cmbInPort.Items.Add(pc.Name);
                    if (pc.Uid == m_pipeCfg.InPort)
                        inIndex = index;
                    if (pc.Uid == m_pipeCfg.OutPort)
                        destIndex = index;
                });

                if (cmbDestPort.Items.Count > 0)
                    cmbDestPort.SelectedIndex = destIndex;
                if (cmbInPort.Items.Count > 0)
                    cmbInPort.SelectedIndex = inIndex;

                // A SPRINT source or destination narrows the telegram filter; if both are SPRINT,
                // both masks are applied.
                if (cmbInPort.SelectedItem?.ToString() == "SPRINT")
                    tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.InFilterMask);
                if (cmbDestPort.SelectedItem?.ToString() == "SPRINT")
                    tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.DestFilterMask);

                tgSelect.Uid = m_pipeCfg.Filter;

                cbEnabled.Checked = m_pipeCfg.Enabled;
            }

            m_bUpdatingDisplay = false;
        }

        private void Property_Changed(object sender, EventArgs e)
        {
            if (m_bUpdatingDisplay || m_pipeCfg == null)
                return;

            if (cmbInPort.SelectedItem?.ToString() == "SPRINT")
                tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.InFilterMask);
            if (cmbDestPort.SelectedItem?.ToString() == "SPRINT")
                tgSelect.ApplyFilter(TelegramCfg.TelegramFilters.DestFilterMask);

            tgSelect.Uid = m_pipeCfg.Filter;
            m_bModified = true;
        }

        private void ApplyConfig()
        {
            if (!m_bModified && !tgSelect.Modified)
                return;

            // Only fields that differ from the stored pipe are set, so renaming alone sends just
            // the name.
            PipeCfg cfg = new PipeCfg(m_nId);

            if (tbName.Text != m_pipeCfg.Name)
                cfg.Name = tbName.Text;

            string name = (string)cmbInPort.SelectedItem;
            var pc = m_config.FindPortFromName(name);
            if (pc.Uid != m_pipeCfg.InPort)
                cfg.InPort = pc.Uid;

            name = (string)cmbDestPort.SelectedItem;
            pc = m_config.FindPortFromName(name);
            if (pc.Uid != m_pipeCfg.OutPort)
                cfg.OutPort = pc.Uid;

            if (!m_pipeCfg.Filter.Equals(tgSelect.Uid))
                cfg.Filter = tgSelect.Uid.ToString();

            m_port.ConfigPipe(cfg, null);
            m_bModified = false;
            // Asks for the config again, so subscribers such as ConfigUpdate refresh with the
            // values the hub now holds.
            m_port.GetConfig(null);
        }

        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bUpdatingDisplay)
                return;

            if (cbEnabled.CheckState == CheckState.Checked)
                m_port.EnablePipe(m_nId, null);
            else
                m_port.DisablePipe(m_nId, null);
        }

        private void ucPipeConfig_Leave(object sender, EventArgs e)
        {
            // Moves a pending filter edit into m_bModified, which stays set until ApplyConfig
            // sends it.
            if (tgSelect.Modified)
                m_bModified = true;
        }
    }
}
