using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.GyroCompass;
using Ixmebex.SystemPage;

namespace Ixmebex.ModuleConfigForms
{
    /// <summary>
    /// INS settings: one tick box per aiding source (in use when the unit's INS USE list holds
    /// it), the maximum aiding latency, the ZMD CRP depth, and the start latitude the gyro
    /// compass alignment uses (GC LAT). Ticking an aid enables it through KeepTrackOfAiding,
    /// clearing it sends "INS USE - X". Until the INS is initialised only the latitude and
    /// latency can be changed.
    /// </summary>
    public class INS : ParamForm
    {
        private readonly KeepTrackOfAiding m_aiding;
        private readonly Dictionary<string, CheckBox> m_aidBoxes = new Dictionary<string, CheckBox>();

        public INS(bool bINSInitialised, KeepTrackOfAiding keepTrackOfAiding) : base("INS Settings")
        {
            m_aiding = keepTrackOfAiding;
            SystemCfg.GetCfg();
            GyroCompassCfg.GetCfg();

            var aids = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Name = "pnlAiding" };
            foreach (var key in KeepTrackOfAiding.AidTokens.Keys)
            {
                var cb = new CheckBox { Text = key, Name = "cb" + key, AutoSize = true, Enabled = bINSInitialised };
                m_aidBoxes.Add(key, cb);
                aids.Controls.Add(cb);
            }
            Controls.Add(aids);

            AddInfo("INS Use", () => SystemCfg.GetCfg().InsUse);
            AddRow("Maximum Aiding Latency", "ins kfdelay", () => SystemCfg.GetCfg().InsKfDelay.ToString());
            AddRow("ZMD CRP Depth", "zmd crpdepth", () => Format(SystemCfg.GetCfg().ZmdCrpDepth));
            AddRow("Latitude", "gc lat", () => GyroCompassCfg.GetCfg().m_bLatValid ? GyroCompassCfg.GetCfg().GetLatitude().ToString(System.Globalization.CultureInfo.InvariantCulture) : "");
            m_queries.AddRange(new[] { "ins use", "ins kfdelay", "zmd crpdepth", "gc lat" });
            SystemCfg.SubscribeToListChanged(OnUnitValues);
            GyroCompassCfg.SubscribeToListChanged(OnUnitValues);
        }

        /// <summary>The aiding sources can be changed once the INS is initialised.</summary>
        public bool InsInitialised
        {
            set
            {
                foreach (var cb in m_aidBoxes.Values)
                    cb.Enabled = value;
            }
        }

        public override void ShowValues()
        {
            base.ShowValues();
            // A box follows the unit only when the unit's state of that aid changes, so ticks not
            // yet applied stay.
            foreach (var pair in m_aidBoxes)
            {
                bool inUse = KeepTrackOfAiding.IsInUse(KeepTrackOfAiding.AidTokens[pair.Key]);
                if (pair.Value.Tag is bool shown && shown == inUse)
                    continue;
                pair.Value.Tag = inUse;
                pair.Value.Checked = inUse;
            }
        }

        public override void Apply()
        {
            foreach (var pair in m_aidBoxes.Where(p => p.Value.Enabled))
            {
                string token = KeepTrackOfAiding.AidTokens[pair.Key];
                bool inUse = KeepTrackOfAiding.IsInUse(token);
                if (pair.Value.Checked && !inUse)
                {
                    if (!m_aiding.SetAiding(pair.Key) &&
                        MessageBox.Show("Are you sure you wish to activate Zero Velocity Aiding (ZUPT)?", "Please Confirm...",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        Port?.SendCmd("ins use + ZUPT", false);
                }
                else if (!pair.Value.Checked && inUse)
                    Port?.SendCmd("INS USE - " + token, false);
            }
            base.Apply();
            Port?.SendCmd("ins use", false);
        }

        private void OnUnitValues()
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new Action(ShowValues));
        }

        protected override void Dispose(bool disposing)
        {
            SystemCfg.UnsubscribeToListChanged(OnUnitValues);
            GyroCompassCfg.UnsubscribeToListChanged(OnUnitValues);
            base.Dispose(disposing);
        }
    }
}
