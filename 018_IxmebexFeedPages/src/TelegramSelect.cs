using System;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.HubHelper;

namespace Ixmebex.PageInterfaces
{
    /// <summary>
    /// Picks a telegram filter for a pipe: the lever arm (reference point) and the message type
    /// from the telegram map (TelegramCfg). Uid is the chosen filter; Modified tells the user
    /// changed it.
    /// </summary>
    public class TelegramSelect : UserControl
    {
        private readonly NumericUpDown m_nudLever = new NumericUpDown { Minimum = 0, Maximum = 63, Left = 0, Top = 0, Width = 50 };
        private readonly ComboBox m_cmbMsg = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 56, Top = 0, Width = 200 };
        private bool m_bSetting;

        public TelegramSelect()
        {
            Controls.Add(m_nudLever);
            Controls.Add(m_cmbMsg);
            m_nudLever.ValueChanged += (s, e) => Changed();
            m_cmbMsg.SelectedIndexChanged += (s, e) => Changed();
            ApplyFilter(TelegramCfg.TelegramFilters.Clear);
        }

        public bool Modified { get; private set; }

        public TelegramUid Uid
        {
            get
            {
                ushort nMsg = (m_cmbMsg.SelectedItem as TelegramCfg)?.m_nId ?? 0;
                return new TelegramUid((byte)m_nudLever.Value, nMsg);
            }
            set
            {
                m_bSetting = true;
                m_nudLever.Value = Math.Min(value.LeverArm, (byte)63);
                m_cmbMsg.SelectedItem = m_cmbMsg.Items.OfType<TelegramCfg>().FirstOrDefault(t => t.m_nId == value.MsgType);
                m_bSetting = false;
                Modified = false;
            }
        }

        /// <summary>
        /// Refills the message list from the telegram map; Clear also resets the selection.
        /// </summary>
        public void ApplyFilter(TelegramCfg.TelegramFilters filter)
        {
            object selected = m_cmbMsg.SelectedItem;
            m_cmbMsg.Items.Clear();
            for (ushort nId = 0; nId < 1024; nId++)
            {
                TelegramCfg t = TelegramCfg.FindTelegramFromId(nId);
                if (t != null)
                    m_cmbMsg.Items.Add(t);
            }
            if (filter != TelegramCfg.TelegramFilters.Clear && selected != null && m_cmbMsg.Items.Contains(selected))
                m_cmbMsg.SelectedItem = selected;
        }

        private void Changed()
        {
            if (!m_bSetting)
                Modified = true;
        }
    }
}
