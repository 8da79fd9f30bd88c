/*
 * Shows the unit's system configuration in a two-column list, rebuilt from SystemCfg.GetCfg() on
 * Load and on every list-changed notice from SystemCfg.
 */
using System;
using System.Windows.Forms;
using Ixmebex.SystemPage;

namespace Ixmebex.InsConsole
{
    /// <summary>
    /// The dashboard's SPRINT window: the unit's system configuration as the unit last reported
    /// it (SystemCfg), refreshed whenever that configuration changes.
    /// </summary>
    public class LSConfig : Form
    {
        private readonly ListView m_lvSystem;

        public LSConfig()
        {
            Text = "SPRINT";
            Width = 360;
            Height = 300;
            m_lvSystem = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            m_lvSystem.Columns.Add("Item", 140);
            m_lvSystem.Columns.Add("Value", 200);
            Controls.Add(m_lvSystem);
            // Subscribed here and dropped on FormClosed, so a closed window gets no more notices.
            SystemCfg.SubscribeToListChanged(SystemChanged);
            FormClosed += (s, e) => SystemCfg.UnsubscribeToListChanged(SystemChanged);
            Load += (s, e) => ShowSystem();
        }

        private void SystemChanged()
        {
            // BeginInvoke queues the rebuild on the window's thread; before the handle exists, or
            // once the window is disposed, the notice is dropped, and Load fills the list.
            if (IsHandleCreated && !IsDisposed)
                BeginInvoke(new Action(ShowSystem));
        }

        private void ShowSystem()
        {
            SystemCfg cfg = SystemCfg.GetCfg();
            // Cleared first, so each rebuild leaves the seven rows once instead of appending them.
            m_lvSystem.Items.Clear();
            Add("Firmware", cfg.ConvertFirmware());
            Add("Serial number", cfg.SerialNumber);
            Add("MAC address", cfg.MacAddress);
            Add("Application level", cfg.AppLevel);
            Add("INS use", cfg.InsUse);
            Add("Our port", cfg.ConvertOurPort());
            Add("CPU load", cfg.CpuLoad);
        }

        private void Add(string item, string value)
        {
            // A null value shows as an empty cell.
            m_lvSystem.Items.Add(new ListViewItem(new[] { item, value ?? "" }));
        }
    }
}
