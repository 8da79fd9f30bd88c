/*
 * Holds the settings for four analogue output pins (output selection, scale and reference point
 * per pin) and one power flag. On load it takes the shared AlogCfg, fills each reference-point
 * list with the public remote points, subscribes RefreshDisplay to config list changes and sends
 * "alog list". Apply compares the controls with the cached config and sends only the settings that
 * differ. Pins are reached by index through three parallel arrays filled in the constructor.
 */
using Ixmebex.HubComms;
using Ixmebex.LsCommsPage;
using Ixmebex.PageInterfaces;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Ixmebex.ALogPage
{
    public partial class UcAlogPage : UserControl, IWrappedPage
    {
        /// <summary>
        /// Index i in these three arrays holds pin i+1's controls; every loop indexes them by
        /// position in m_alogCfg.m_alogs, so that array can have at most four entries.
        /// </summary>
        private readonly ComboBox[] m_cmbPins;
        private readonly TextBox[] m_tbScales;
        private readonly ComboBox[] m_cmbRps;

        public static IErrorReport m_report;
        protected AlogCfg m_alogCfg;

        private static ILodestar Port
        {
            get { return GenericPage.s_Port; }
        }

        public UcAlogPage()
        {
            InitializeComponent();

            m_cmbPins = new ComboBox[4];
            m_tbScales = new TextBox[4];
            m_cmbRps = new ComboBox[4];

            // These calls must follow InitializeComponent, because the designer fields are null
            // until it runs.
            SetPinUi(0, ref cmbPin1, ref tbScale1, ref cmbRpPin1);
            SetPinUi(1, ref cmbPin2, ref tbScale2, ref cmbRpPin2);
            SetPinUi(2, ref cmbPin3, ref tbScale3, ref cmbRpPin3);
            SetPinUi(3, ref cmbPin4, ref tbScale4, ref cmbRpPin4);
        }

        private void SetPinUi(int index, ref ComboBox p, ref TextBox s, ref ComboBox rp)
        {
            m_cmbPins[index] = p;
            m_tbScales[index] = s;
            m_cmbRps[index] = rp;
        }

        #region IWrappedPage Members

        /// <summary>
        /// Nothing is sent until Load has fetched m_alogCfg. Power goes out as "1" or "0". Each pin
        /// command is numbered from one: for i=1 it starts "alog 2 ".
        /// </summary>
        public void Apply()
        {
            if (m_alogCfg != null)
            {
                bool needRefresh = false;

                if (cbPower.Checked != m_alogCfg.GetPower())
                {
                    Port.SendCmd("alog power " + (cbPower.Checked ? "1" : "0"), false);
                    needRefresh = true;
                }

                for (var i=0; i<m_alogCfg.m_alogs.Length; i++)
                {
                    var alog = m_alogCfg.m_alogs[i];
                    var leverArm = LeverArmCfg.FindLeverArmFromString(m_cmbRps[i].SelectedItem.ToString());
                    if(alog.IsModified(m_cmbPins[i].SelectedIndex, Convert.ToDouble(m_tbScales[i].Text, CultureInfo.InvariantCulture), leverArm.Id))
                    {
                        Port.SendCmd(string.Format("alog {0} {1} rp {2}", (i+1), Alog.SetCmd(m_cmbPins[i].SelectedIndex, m_tbScales[i].Text), leverArm.Id), false);
                        needRefresh = true;
                    }
                }

                // The settings are reread once, after all changed pins have been sent, rather than
                // after each command.
                if (needRefresh)
                {
                    Port.SendCmd("alog list", false);
                }
            }
        }

        /// <summary>
        /// Asks the unit for its analogue settings again; the reply refreshes the display.
        /// </summary>
        public void Reset()
        {
            Port?.SendCmd("alog list", false);
        }

        /// <summary>
        /// Restores the controls from the cached config without contacting the unit.
        /// </summary>
        public void CancelChanges()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Apply is offered only when some control differs from the config, and Reset only when
        /// none does.
        /// </summary>
        public bool IsApplyValid()
        {
            return CheckForChanges();
        }

        public bool IsResetValid()
        {
            return !CheckForChanges();
        }

        public bool ShowSidePage()
        {
            return false;
        }

        #endregion IWrappedPage Members

        private void ucAlogPage_Load(object sender, EventArgs e)
        {
            // Skipping this in the designer keeps it from touching the config or the port.
            if (DesignMode)
                return;
            m_alogCfg = AlogCfg.GetCfg();
            // The reference point of each pin is one of the public remote points.
            foreach (var cmb in m_cmbRps)
            {
                // The lists are filled before the first refresh so that SelectedItem can find the
                // remote point's text.
                cmb.Items.Clear();
                cmb.Items.AddRange(LeverArmCfg.GetPublicRemotePoints());
            }
            AlogCfg.SubscribeToListChanged(RefreshDisplay);
            Reset();
        }

        private void RefreshDisplay()
        {
            // When this is called off the UI thread, it calls itself again through Invoke.
            if (this.InvokeRequired)
            {
                this.Invoke(new GenericPage.PropertyChangedHandler(RefreshDisplay));
            }
            else
            {
                cbPower.Checked = m_alogCfg.GetPower();

                for (var i=0; i<m_alogCfg.m_alogs.Length; i++)
                {
                    var alog = m_alogCfg.m_alogs[i];
                    var leverArm = LeverArmCfg.FindLeverArmFromId(alog.m_leverArm);
                    // The numeric output value is used directly as the combo index, so item order
                    // must match the output codes.
                    m_cmbPins[i].SelectedIndex = Convert.ToInt32(alog.m_output);
                    m_tbScales[i].Text = alog.m_scale.ToString(CultureInfo.InvariantCulture);
                    m_cmbRps[i].SelectedItem = leverArm.ToString();
                }
            }
        }

        private bool CheckForChanges()
        {
            bool needRefresh = !cbPower.Checked.Equals(m_alogCfg.GetPower());
            // The loop stops at the first pin that differs.
            for (var i = 0; !needRefresh && i < m_alogCfg.m_alogs.Length; i++)
            {
                var leverArm = LeverArmCfg.FindLeverArmFromString(m_cmbRps[i].SelectedItem.ToString());
                needRefresh = m_alogCfg.m_alogs[i].IsModified(m_cmbPins[i].SelectedIndex, Convert.ToDouble(m_tbScales[i].Text, CultureInfo.InvariantCulture), leverArm.Id);
            }

            return needRefresh;
        }

        /// <summary>
        /// All four scale boxes share this handler. Text that does not parse cancels the focus
        /// change and is replaced with "0.000".
        /// </summary>
        private void tbScale1_Validating(object sender, CancelEventArgs e)
        {
            double val;

            var box = sender as TextBox;
            if (box != null && double.TryParse(box.Text, out val))
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
                if (box != null) box.Text = "0.000";
            }
        }
    }
}
