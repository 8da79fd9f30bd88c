/*
 * A single shared dialog that shows three ports (C1, T1, T2) and lets the user set power
 * pass-through on each. For every port it shows the stored setting, the live powered or tripped
 * state decoded from BIST telegrams, and the aiding inputs on that port. GetStaticForm creates or
 * returns the one instance, and Load subscribes to BIST decode data and fills the checkboxes from
 * UiSprintDefaults. Each telegram reaches BistMessageHandler on the UI thread, which calls
 * ComparePowerPortSettings to refresh the shared boolean fields and then repaints the LEDs, aiding
 * text and tooltips. ApplyChanges reads the same fields to choose which PORT commands to send,
 * then stores the checkbox states. Closing unsubscribes and disposes the form, and the Disposed
 * handler clears the static reference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ixmebex.MessageParser;
using Ixmebex.UISprintConfiguration;
using System.Drawing;
using Ixmebex.UIControls;

using Ixmebex.A5Wrapper;
using Ixmebex.PageInterfaces;
using Ixmebex.PcPortHelper;
using Ixmebex.LsCommsPage;
using Ixmebex.FeedPages;


namespace Ixmebex.UISubseaINS
{
    /// <summary>
    /// Monitor Power Pass Through
    /// </summary>
    public class MonitorPowerPassThrough : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnNo;
        private Button btnOk;
        private Led m_CurrentPowerPassThroughC1;
        private TableLayoutPanel m_tableLayOutPanel;
        private Label m_lblT1;
        private Label m_lblC1;
        private Label m_lblT2;
        private Label label1;
        private Label label2;
        private Led m_CurrentPowerPassThroughT2;
        private Led m_CurrentPowerPassThroughT1;
        private Label label3;
        private Label label4;
        private TextBox m_T2AidingInputs;
        private TextBox m_T1AidingInputs;
        private TextBox m_C1AidingInputs;
        private Led m_LastSavedPowerPassThroughT2;
        private Led m_LastSavedPowerPassThroughT1;
        private Led m_LastSavedPowerPassThroughC1;
        private Label label5;
        private CheckBox m_chbT2PowerEnabled;
        private CheckBox m_chbT1PowerEnabled;
        private CheckBox m_chbC1PowerEnabled;
        private Button btnApply;
        /// <summary>
        /// Stored settings copied from config by ComparePowerPortSettings; they drive the LastSaved
        /// LEDs.
        /// </summary>
        private bool m_bUserConfiguredC1 = false;
        private bool m_bUserConfiguredT2 = false;
        private bool m_bUserConfiguredT1 = false;
        /// <summary>
        /// Trip bits from the last status telegram; they turn the current LED red and make
        /// ApplyChanges send 0 before 1 for that port.
        /// </summary>
        private bool m_bC1Tripped = false;
        private bool m_bT2Tripped = false;
        private bool m_bT1Tripped = false;
        /// <summary>
        /// Live power bits. They stay false until a telegram with more than four CCA bytes arrives,
        /// so an Apply before then treats every port as unpowered.
        /// </summary>
        private bool m_bC1Powered = false;
        private bool m_bT2Powered = false;
        private bool m_bT1Powered = false;

        private ToolTip PowerPassThroughToolTip;


        /// <summary>
        /// The one shared instance; null when none exists or after the form has been disposed.
        /// </summary>
        static MonitorPowerPassThrough s_power = null;


        /// <summary>
        /// The constructor - private
        /// </summary>
        private MonitorPowerPassThrough()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static main entry point for this form.
        /// </summary>
        /// <returns></returns>
        public static MonitorPowerPassThrough GetStaticForm()
        {
            // if form doesnt exist, create one...
            if (s_power == null)
            {
                // Hooking Disposed lets the static reference be cleared, so a later call builds a
                // new form instead of returning a disposed one.
                s_power = new MonitorPowerPassThrough();
                s_power.Disposed += new EventHandler(s_power_Disposed);
            }
            // return static form to caller
            return s_power;
        }

        static void s_power_Disposed(object sender, EventArgs e)
        {
            s_power = null;
        }

        /// <summary>
        /// Exposes the window caption (Text) under another name.
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        private void Initialize()
        {
            // FormClosingEventHandler removes this same delegate.
            BIST_BinParser.SubscribeToDecodeData(BistMessageHandler);
        }

        private void MonitorPowerPassThrough_Load(object sender, EventArgs e)
        {
            // Centres the dialog on its owner. Example: owner X 100 and width 800, dialog width
            // 837, gives X = 100 + 400 - 418 = 82.
            if( Owner != null )
            {
                Location = new Point(Owner.Location.X + Owner.Width / 2 - this.Width / 2,
                   Owner.Location.Y + Owner.Height / 2 - this.Height / 2);
            }

            Initialize();
            UiSprintDefaults cfg = UiSprintDefaults.GetSoftwareConstSingleton();
            // GetValueByName takes port then section, the reverse of SetValue's order in
            // ApplyChanges; the "True"/"False" text written there parses back here.
            m_chbC1PowerEnabled.Checked = Convert.ToBoolean(cfg.GetValueByName("C1", "POWER_PASS_THROUGH"));
            m_chbT1PowerEnabled.Checked = Convert.ToBoolean(cfg.GetValueByName("T1", "POWER_PASS_THROUGH"));
            m_chbT2PowerEnabled.Checked = Convert.ToBoolean(cfg.GetValueByName("T2", "POWER_PASS_THROUGH"));

        }

        private void BistMessageHandler(TelegramParser tp, TelegramWrapper tw)
        {
            // Decode callbacks may come from another thread; BeginInvoke re-queues this handler
            // with the same arguments on the UI thread and returns without waiting.
            if (InvokeRequired)
            {
                // We're in a different thread, so use this form to make this call
                BeginInvoke(new MessageParserDecodedDelegate(BistMessageHandler),  new object[] { tp, tw });
                return;
            }

            // Only the fields this call updates are used here, not its return value. If the
            // telegram lacks a long enough CCA parameter, the fields keep their old values and the
            // LEDs are redrawn from those.
            ComparePowerPortSettings(tp, tw);
            m_LastSavedPowerPassThroughT1.On = m_bUserConfiguredT1;
            m_LastSavedPowerPassThroughT2.On = m_bUserConfiguredT2;
            m_LastSavedPowerPassThroughC1.On = m_bUserConfiguredC1;
            m_CurrentPowerPassThroughC1.On = m_bC1Powered;
            m_CurrentPowerPassThroughT1.On = m_bT1Powered;
            m_CurrentPowerPassThroughT2.On = m_bT2Powered;
            // Lime marks a powered port and black an unpowered one; a trip overrides this with red
            // just below.
            m_CurrentPowerPassThroughC1.ActiveColour = m_bC1Powered ? Color.Lime : Color.Black;
            m_CurrentPowerPassThroughT1.ActiveColour = m_bT1Powered ? Color.Lime : Color.Black;
            m_CurrentPowerPassThroughT2.ActiveColour = m_bT2Powered ? Color.Lime : Color.Black;
            m_CurrentPowerPassThroughT1.Flashing = false;
            m_CurrentPowerPassThroughT2.Flashing = false;
            m_CurrentPowerPassThroughC1.Flashing = false;
            if (m_bT1Tripped)
            {
                m_CurrentPowerPassThroughT1.ActiveColour = Color.Red;
            }
            if (m_bT2Tripped)
            {
                m_CurrentPowerPassThroughT2.ActiveColour = Color.Red;
            }
            if (m_bC1Tripped)
            {
                m_CurrentPowerPassThroughC1.ActiveColour = Color.Red;
            }
            // Port numbers 1, 3 and 4 belong to the C1, T1 and T2 rows, matching the PORT numbers
            // sent in ApplyChanges.
            List<AidingMsg> aidingMsgInputUIs = PcPortConfig.FindAidingListOnPort(1);
            UpdateAidingdetailsOnUI(aidingMsgInputUIs, this.m_C1AidingInputs);
            aidingMsgInputUIs = PcPortConfig.FindAidingListOnPort(3);
            UpdateAidingdetailsOnUI(aidingMsgInputUIs, this.m_T1AidingInputs);
            aidingMsgInputUIs = PcPortConfig.FindAidingListOnPort(4);
            UpdateAidingdetailsOnUI(aidingMsgInputUIs, this.m_T2AidingInputs);

            // This must run after the colours are set, because UpdateToolTip reads On and
            // ActiveColour.
            UpdateToolTip(m_CurrentPowerPassThroughT1);
            UpdateToolTip(m_CurrentPowerPassThroughT2);
            UpdateToolTip(m_CurrentPowerPassThroughC1);
            UpdateToolTip(m_LastSavedPowerPassThroughT1);
            UpdateToolTip(m_LastSavedPowerPassThroughT2);
            UpdateToolTip(m_LastSavedPowerPassThroughC1);
        }
        /// <summary>
        /// Builds tooltip text as the LED's Tag plus a state. Example: C1 on and red gives "SPRINT
        /// C1 Power Port- Tripped". LastSaved LEDs keep a lime colour, so they only ever show On or
        /// Off.
        /// </summary>
        private void UpdateToolTip(Led powerLed)
        {
            if (powerLed.On)
            {
                if(  powerLed.ActiveColour == Color.Red)
                {
                    PowerPassThroughToolTip.SetToolTip(powerLed, (powerLed.Tag?.ToString() + "- Tripped"));
                }
                else
                PowerPassThroughToolTip.SetToolTip(powerLed, (powerLed.Tag?.ToString() + "- On"));

            }
            else
                PowerPassThroughToolTip.SetToolTip(powerLed, (powerLed.Tag?.ToString() + "- Off"));
        }

        /// <summary>
        /// Decodes CCA status bits: byte 2 bits 2 and 3 mean T1 and T2 powered, bits 4 and 5 mean
        /// T1 and T2 tripped; byte 3 bit 2 means C1 powered, bit 3 C1 tripped. Example: byte 2 =
        /// 0x14 sets bits 2 and 4, so T1 is powered and tripped and T2 is neither. Returns true if
        /// any live state differs from the stored one or any port is tripped. A null or short
        /// parameter returns false and leaves the fields alone.
        /// </summary>
        public bool ComparePowerPortSettings(TelegramParser tp, TelegramWrapper tw)
        {
            bool dataChanged = false;
            var cfg = UiSprintDefaults.GetSoftwareConstSingleton();
            List<byte> status1 = tp.GetParamAsBytes("CCA");
            if (status1 != null)
            {
                // At least five bytes are required, though only indices 2 and 3 are read.
                if (status1.Count > 4)
                {
                    m_bT1Powered = ((status1[2] & (1 << 2)) == (1 << 2)) ? true : false;
                    m_bT2Powered = ((status1[2] & (1 << 3)) == (1 << 3)) ? true : false;
                    m_bC1Powered = ((status1[3] & (1 << 2)) == (1 << 2)) ? true : false;
                    m_bT1Tripped = ((status1[2] & (1 << 4)) == (1 << 4)) ? true : false;
                    m_bT2Tripped = ((status1[2] & (1 << 5)) == (1 << 5)) ? true : false;
                    m_bC1Tripped = ((status1[3] & (1 << 3)) == (1 << 3)) ? true : false;
                    m_bUserConfiguredT1 = Convert.ToBoolean(cfg.GetValueByName("T1", "POWER_PASS_THROUGH"));
                    m_bUserConfiguredT2 = Convert.ToBoolean(cfg.GetValueByName("T2", "POWER_PASS_THROUGH"));
                    m_bUserConfiguredC1 = Convert.ToBoolean(cfg.GetValueByName("C1", "POWER_PASS_THROUGH"));

                    if (m_bT1Powered != m_bUserConfiguredT1 ||
                        m_bT2Powered != m_bUserConfiguredT2 ||
                        m_bC1Powered != m_bUserConfiguredC1 ||
                        m_bT1Tripped ||
                        m_bT2Tripped ||
                        m_bC1Tripped
                        )
                    {
                        dataChanged = true;
                    }
                }
            }
            return dataChanged;
        }

        /// <summary>
        /// Fills the box with a comma-separated list. It skips "COMMAND" entries and uses the
        /// telegram's description when one is found, else the raw message name. Example: entries
        /// COMMAND and an unknown name X give "X"; an empty list gives "None".
        /// </summary>
        private void UpdateAidingdetailsOnUI(List<AidingMsg> msgList, TextBox tb)
        {
            tb.Text = "";
            foreach (AidingMsg m in msgList)
            {
                if (m.m_sMsg.Equals("COMMAND"))
                {
                    continue;
                }
                TelegramCfg telegram = TelegramCfg.FindTelegramFromMsgName(m.m_sMsg, false);
                if (telegram != null)
                {
                    if (String.IsNullOrEmpty(tb.Text))
                    {
                        tb.Text = telegram.m_sDescription;
                    }
                    else
                    {
                        tb.Text = tb.Text + ", " + telegram.m_sDescription;
                    }
                }
                else
                {
                    if (String.IsNullOrEmpty(tb.Text))
                    {
                        tb.Text = m.m_sMsg;
                    }
                    else
                    {
                        tb.Text = tb.Text + ", " + m.m_sMsg;
                    }
                }
            }
            if (String.IsNullOrEmpty(tb.Text))
            {
                tb.Text = "None";
            }

        }

        /// <summary>
        /// Unsubscribes before disposing, so no decode callback targets the disposed form; Dispose
        /// raises Disposed, which resets s_power.
        /// </summary>
        private void FormClosingEventHandler(object sender, FormClosingEventArgs e)
        {

            BIST_BinParser.UnsubscribeFromDecodeData(BistMessageHandler);
            s_power.Dispose();
        }


        #region EVENT HANLDERS

        // handle the OK button being pressed
        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK applies then closes; Apply (below) leaves the dialog open.
            ApplyChanges();
            Close();
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        /// <summary>
        /// For each port: if checked and either unpowered or tripped, send 1, preceded by 0 when
        /// tripped; if unchecked and powered, send 0; otherwise send nothing. The decisions use the
        /// state from the last telegram, not a fresh read. Example: C1 checked, powered and tripped
        /// sends "PORT 1 PWRPASS 0" then "PORT 1 PWRPASS 1".
        /// </summary>
        private void ApplyChanges()
        {
            ILodestar port = LodestarPort.GetPort();
            UiSprintDefaults cfg = UiSprintDefaults.GetSoftwareConstSingleton();
            if (m_chbC1PowerEnabled.Checked == true)
            {
                if (m_bC1Powered == false || m_bC1Tripped == true)
                {
                    if (m_bC1Tripped == true)
                    {
                        port.SendCmd("PORT 1 PWRPASS 0", false);
                    }

                    port.SendCmd("PORT 1 PWRPASS 1", false);
                }
            }
            else
            {
                if (m_bC1Powered == true)
                {
                    port.SendCmd("PORT 1 PWRPASS 0", false);
                }
            }
            if (m_chbT1PowerEnabled.Checked == true)
            {
                if (m_bT1Powered == false || m_bT1Tripped == true)
                {
                    if (m_bT1Tripped == true)
                    {
                        port.SendCmd("PORT 3 PWRPASS 0", false);
                    }
                    port.SendCmd("PORT 3 PWRPASS 1", false);
                }
            }
            else
            {
                if (m_bT1Powered == true)
                {
                    port.SendCmd("PORT 3 PWRPASS 0", false);
                }
            }
            if (m_chbT2PowerEnabled.Checked == true)
            {
                if (m_bT2Powered == false || m_bT2Tripped == true)
                {
                    if (m_bT2Tripped == true)
                    {
                        port.SendCmd("PORT 4 PWRPASS 0", false);
                    }
                    port.SendCmd("PORT 4 PWRPASS 1", false);
                }
            }
            else
            {
                if (m_bT2Powered == true)
                {
                    port.SendCmd("PORT 4 PWRPASS 0", false);
                }
            }

            // Config is written whether or not any command was sent; bool.ToString gives "True" or
            // "False", which Load and ComparePowerPortSettings parse back.
            cfg.SetValue("POWER_PASS_THROUGH", "C1", m_chbC1PowerEnabled.Checked.ToString());
            cfg.SetValue("POWER_PASS_THROUGH", "T1", m_chbT1PowerEnabled.Checked.ToString());
            cfg.SetValue("POWER_PASS_THROUGH", "T2", m_chbT2PowerEnabled.Checked.ToString());

            StatusLoader status = StatusLoader.GetStatusDetails();
            // The cast picks the string overload of SaveXml.
            status.SaveXml((string)null);

        }
        // handle the Cancel button being pressed
        private void btnNo_Click(object sender, EventArgs e)
        {
            // Cancel closes without storing checkbox changes; the button also carries
            // DialogResult.Cancel.
            Close();
        }
        #endregion

        /// Clean up any resources being used.

        protected override void Dispose(bool disposing)
        {
            // Releases designer components, including the tooltip created with this container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.m_CurrentPowerPassThroughC1 = new Ixmebex.UIControls.Led();
            this.m_tableLayOutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_chbT2PowerEnabled = new System.Windows.Forms.CheckBox();
            this.m_chbT1PowerEnabled = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.m_LastSavedPowerPassThroughT2 = new Ixmebex.UIControls.Led();
            this.m_LastSavedPowerPassThroughT1 = new Ixmebex.UIControls.Led();
            this.m_LastSavedPowerPassThroughC1 = new Ixmebex.UIControls.Led();
            this.m_T2AidingInputs = new System.Windows.Forms.TextBox();
            this.m_T1AidingInputs = new System.Windows.Forms.TextBox();
            this.m_C1AidingInputs = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_lblT2 = new System.Windows.Forms.Label();
            this.m_lblT1 = new System.Windows.Forms.Label();
            this.m_lblC1 = new System.Windows.Forms.Label();
            this.m_CurrentPowerPassThroughT1 = new Ixmebex.UIControls.Led();
            this.m_CurrentPowerPassThroughT2 = new Ixmebex.UIControls.Led();
            this.m_chbC1PowerEnabled = new System.Windows.Forms.CheckBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.PowerPassThroughToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_tableLayOutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnNo
            // 
            this.btnNo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNo.BackColor = System.Drawing.SystemColors.Control;
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnNo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnNo.Location = new System.Drawing.Point(760, 194);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(67, 36);
            this.btnNo.TabIndex = 4;
            this.btnNo.Text = "Cancel";
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.SystemColors.Control;
            this.btnOk.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btnOk.Location = new System.Drawing.Point(614, 194);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(67, 36);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // m_CurrentPowerPassThroughC1
            // 
            this.m_CurrentPowerPassThroughC1.ActiveColour = System.Drawing.Color.Red;
            this.m_CurrentPowerPassThroughC1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CurrentPowerPassThroughC1.Flashing = false;
            this.m_CurrentPowerPassThroughC1.FlashInterval = 200;
            this.m_CurrentPowerPassThroughC1.InActiveColour = System.Drawing.Color.Black;
            this.m_CurrentPowerPassThroughC1.Location = new System.Drawing.Point(522, 55);
            this.m_CurrentPowerPassThroughC1.Name = "m_CurrentPowerPassThroughC1";
            this.m_CurrentPowerPassThroughC1.On = false;
            this.m_CurrentPowerPassThroughC1.Size = new System.Drawing.Size(139, 33);
            this.m_CurrentPowerPassThroughC1.TabIndex = 6;
            this.m_CurrentPowerPassThroughC1.Tag = "SPRINT C1 Power Port";
            this.m_CurrentPowerPassThroughC1.Use3DBevel = true;
            // 
            // m_tableLayOutPanel
            // 
            this.m_tableLayOutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tableLayOutPanel.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.m_tableLayOutPanel.ColumnCount = 5;
            this.m_tableLayOutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14F));
            this.m_tableLayOutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 32F));
            this.m_tableLayOutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.m_tableLayOutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.m_tableLayOutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18F));
            this.m_tableLayOutPanel.Controls.Add(this.m_chbT2PowerEnabled, 4, 3);
            this.m_tableLayOutPanel.Controls.Add(this.m_chbT1PowerEnabled, 4, 2);
            this.m_tableLayOutPanel.Controls.Add(this.label5, 4, 0);
            this.m_tableLayOutPanel.Controls.Add(this.m_LastSavedPowerPassThroughT2, 2, 3);
            this.m_tableLayOutPanel.Controls.Add(this.m_LastSavedPowerPassThroughT1, 2, 2);
            this.m_tableLayOutPanel.Controls.Add(this.m_LastSavedPowerPassThroughC1, 2, 1);
            this.m_tableLayOutPanel.Controls.Add(this.m_T2AidingInputs, 1, 3);
            this.m_tableLayOutPanel.Controls.Add(this.m_T1AidingInputs, 1, 2);
            this.m_tableLayOutPanel.Controls.Add(this.m_C1AidingInputs, 1, 1);
            this.m_tableLayOutPanel.Controls.Add(this.label4, 1, 0);
            this.m_tableLayOutPanel.Controls.Add(this.label3, 3, 0);
            this.m_tableLayOutPanel.Controls.Add(this.label2, 2, 0);
            this.m_tableLayOutPanel.Controls.Add(this.label1, 0, 0);
            this.m_tableLayOutPanel.Controls.Add(this.m_lblT2, 0, 3);
            this.m_tableLayOutPanel.Controls.Add(this.m_lblT1, 0, 2);
            this.m_tableLayOutPanel.Controls.Add(this.m_lblC1, 0, 1);
            this.m_tableLayOutPanel.Controls.Add(this.m_CurrentPowerPassThroughC1, 3, 1);
            this.m_tableLayOutPanel.Controls.Add(this.m_CurrentPowerPassThroughT1, 3, 2);
            this.m_tableLayOutPanel.Controls.Add(this.m_CurrentPowerPassThroughT2, 3, 3);
            this.m_tableLayOutPanel.Controls.Add(this.m_chbC1PowerEnabled, 4, 1);
            this.m_tableLayOutPanel.Location = new System.Drawing.Point(12, 12);
            this.m_tableLayOutPanel.Name = "m_tableLayOutPanel";
            this.m_tableLayOutPanel.RowCount = 4;
            this.m_tableLayOutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.30303F));
            this.m_tableLayOutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.23232F));
            this.m_tableLayOutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.23232F));
            this.m_tableLayOutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 23.23232F));
            this.m_tableLayOutPanel.Size = new System.Drawing.Size(813, 173);
            this.m_tableLayOutPanel.TabIndex = 7;
            this.m_tableLayOutPanel.TabStop = true;
            // 
            // m_chbT2PowerEnabled
            // 
            this.m_chbT2PowerEnabled.AutoSize = true;
            this.m_chbT2PowerEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chbT2PowerEnabled.Location = new System.Drawing.Point(668, 135);
            this.m_chbT2PowerEnabled.Name = "m_chbT2PowerEnabled";
            this.m_chbT2PowerEnabled.Padding = new System.Windows.Forms.Padding(62, 0, 0, 0);
            this.m_chbT2PowerEnabled.Size = new System.Drawing.Size(141, 34);
            this.m_chbT2PowerEnabled.TabIndex = 93;
            this.m_chbT2PowerEnabled.UseVisualStyleBackColor = true;
            // 
            // m_chbT1PowerEnabled
            // 
            this.m_chbT1PowerEnabled.AutoSize = true;
            this.m_chbT1PowerEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chbT1PowerEnabled.Location = new System.Drawing.Point(668, 95);
            this.m_chbT1PowerEnabled.Name = "m_chbT1PowerEnabled";
            this.m_chbT1PowerEnabled.Padding = new System.Windows.Forms.Padding(62, 0, 0, 0);
            this.m_chbT1PowerEnabled.Size = new System.Drawing.Size(141, 33);
            this.m_chbT1PowerEnabled.TabIndex = 93;
            this.m_chbT1PowerEnabled.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(668, 1);
            this.label5.Name = "label5";
            this.label5.Padding = new System.Windows.Forms.Padding(10);
            this.label5.Size = new System.Drawing.Size(141, 50);
            this.label5.TabIndex = 91;
            this.label5.Text = "Enable Power Pass Through";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_LastSavedPowerPassThroughT2
            // 
            this.m_LastSavedPowerPassThroughT2.ActiveColour = System.Drawing.Color.Lime;
            this.m_LastSavedPowerPassThroughT2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LastSavedPowerPassThroughT2.Flashing = false;
            this.m_LastSavedPowerPassThroughT2.FlashInterval = 200;
            this.m_LastSavedPowerPassThroughT2.InActiveColour = System.Drawing.Color.Black;
            this.m_LastSavedPowerPassThroughT2.Location = new System.Drawing.Point(376, 135);
            this.m_LastSavedPowerPassThroughT2.Name = "m_LastSavedPowerPassThroughT2";
            this.m_LastSavedPowerPassThroughT2.On = false;
            this.m_LastSavedPowerPassThroughT2.Size = new System.Drawing.Size(139, 34);
            this.m_LastSavedPowerPassThroughT2.TabIndex = 91;
            this.m_LastSavedPowerPassThroughT2.Tag = "User Stored Settings T2";
            this.m_LastSavedPowerPassThroughT2.Use3DBevel = true;
            // 
            // m_LastSavedPowerPassThroughT1
            // 
            this.m_LastSavedPowerPassThroughT1.ActiveColour = System.Drawing.Color.Lime;
            this.m_LastSavedPowerPassThroughT1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LastSavedPowerPassThroughT1.Flashing = false;
            this.m_LastSavedPowerPassThroughT1.FlashInterval = 200;
            this.m_LastSavedPowerPassThroughT1.InActiveColour = System.Drawing.Color.Black;
            this.m_LastSavedPowerPassThroughT1.Location = new System.Drawing.Point(376, 95);
            this.m_LastSavedPowerPassThroughT1.Name = "m_LastSavedPowerPassThroughT1";
            this.m_LastSavedPowerPassThroughT1.On = false;
            this.m_LastSavedPowerPassThroughT1.Size = new System.Drawing.Size(139, 33);
            this.m_LastSavedPowerPassThroughT1.TabIndex = 91;
            this.m_LastSavedPowerPassThroughT1.Tag = "User Stored Settings T1";
            this.m_LastSavedPowerPassThroughT1.Use3DBevel = true;
            // 
            // m_LastSavedPowerPassThroughC1
            // 
            this.m_LastSavedPowerPassThroughC1.ActiveColour = System.Drawing.Color.Lime;
            this.m_LastSavedPowerPassThroughC1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LastSavedPowerPassThroughC1.Flashing = false;
            this.m_LastSavedPowerPassThroughC1.FlashInterval = 200;
            this.m_LastSavedPowerPassThroughC1.InActiveColour = System.Drawing.Color.Black;
            this.m_LastSavedPowerPassThroughC1.Location = new System.Drawing.Point(376, 55);
            this.m_LastSavedPowerPassThroughC1.Name = "m_LastSavedPowerPassThroughC1";
            this.m_LastSavedPowerPassThroughC1.On = false;
            this.m_LastSavedPowerPassThroughC1.Size = new System.Drawing.Size(139, 33);
            this.m_LastSavedPowerPassThroughC1.TabIndex = 90;
            this.m_LastSavedPowerPassThroughC1.Tag = "User Stored Settings C1";
            this.m_LastSavedPowerPassThroughC1.Use3DBevel = true;
            // 
            // m_T2AidingInputs
            // 
            this.m_T2AidingInputs.BackColor = System.Drawing.SystemColors.Control;
            this.m_T2AidingInputs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_T2AidingInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_T2AidingInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_T2AidingInputs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_T2AidingInputs.Location = new System.Drawing.Point(117, 135);
            this.m_T2AidingInputs.Multiline = true;
            this.m_T2AidingInputs.Name = "m_T2AidingInputs";
            this.m_T2AidingInputs.ReadOnly = true;
            this.m_T2AidingInputs.Size = new System.Drawing.Size(252, 34);
            this.m_T2AidingInputs.TabIndex = 91;
            this.m_T2AidingInputs.Text = "None";
            this.m_T2AidingInputs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // m_T1AidingInputs
            // 
            this.m_T1AidingInputs.BackColor = System.Drawing.SystemColors.Control;
            this.m_T1AidingInputs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_T1AidingInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_T1AidingInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_T1AidingInputs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_T1AidingInputs.Location = new System.Drawing.Point(117, 95);
            this.m_T1AidingInputs.Multiline = true;
            this.m_T1AidingInputs.Name = "m_T1AidingInputs";
            this.m_T1AidingInputs.ReadOnly = true;
            this.m_T1AidingInputs.Size = new System.Drawing.Size(252, 33);
            this.m_T1AidingInputs.TabIndex = 91;
            this.m_T1AidingInputs.Text = "None";
            this.m_T1AidingInputs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // m_C1AidingInputs
            // 
            this.m_C1AidingInputs.BackColor = System.Drawing.SystemColors.Control;
            this.m_C1AidingInputs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_C1AidingInputs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_C1AidingInputs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_C1AidingInputs.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_C1AidingInputs.Location = new System.Drawing.Point(117, 55);
            this.m_C1AidingInputs.Multiline = true;
            this.m_C1AidingInputs.Name = "m_C1AidingInputs";
            this.m_C1AidingInputs.ReadOnly = true;
            this.m_C1AidingInputs.Size = new System.Drawing.Size(252, 33);
            this.m_C1AidingInputs.TabIndex = 90;
            this.m_C1AidingInputs.Text = "None";
            this.m_C1AidingInputs.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Location = new System.Drawing.Point(117, 1);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(10);
            this.label4.Size = new System.Drawing.Size(252, 50);
            this.label4.TabIndex = 90;
            this.label4.Text = "Aiding Sensor";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label3.Location = new System.Drawing.Point(522, 1);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(10);
            this.label3.Size = new System.Drawing.Size(139, 50);
            this.label3.TabIndex = 90;
            this.label3.Text = "Current Settings";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label2.Location = new System.Drawing.Point(376, 1);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(10);
            this.label2.Size = new System.Drawing.Size(139, 50);
            this.label2.TabIndex = 11;
            this.label2.Text = "User Stored Settings";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(4, 1);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(10);
            this.label1.Size = new System.Drawing.Size(106, 50);
            this.label1.TabIndex = 10;
            this.label1.Text = "SPRINT Ports";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblT2
            // 
            this.m_lblT2.AutoSize = true;
            this.m_lblT2.BackColor = System.Drawing.Color.Transparent;
            this.m_lblT2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblT2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblT2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_lblT2.Location = new System.Drawing.Point(4, 132);
            this.m_lblT2.Name = "m_lblT2";
            this.m_lblT2.Padding = new System.Windows.Forms.Padding(10);
            this.m_lblT2.Size = new System.Drawing.Size(106, 40);
            this.m_lblT2.TabIndex = 10;
            this.m_lblT2.Text = "T2";
            this.m_lblT2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblT1
            // 
            this.m_lblT1.AutoSize = true;
            this.m_lblT1.BackColor = System.Drawing.Color.Transparent;
            this.m_lblT1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblT1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblT1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_lblT1.Location = new System.Drawing.Point(4, 92);
            this.m_lblT1.Name = "m_lblT1";
            this.m_lblT1.Padding = new System.Windows.Forms.Padding(10);
            this.m_lblT1.Size = new System.Drawing.Size(106, 39);
            this.m_lblT1.TabIndex = 9;
            this.m_lblT1.Text = "T1";
            this.m_lblT1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_lblC1
            // 
            this.m_lblC1.AutoSize = true;
            this.m_lblC1.BackColor = System.Drawing.Color.Transparent;
            this.m_lblC1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_lblC1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_lblC1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.m_lblC1.Location = new System.Drawing.Point(4, 52);
            this.m_lblC1.Name = "m_lblC1";
            this.m_lblC1.Padding = new System.Windows.Forms.Padding(10);
            this.m_lblC1.Size = new System.Drawing.Size(106, 39);
            this.m_lblC1.TabIndex = 8;
            this.m_lblC1.Text = "C1";
            this.m_lblC1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_CurrentPowerPassThroughT1
            // 
            this.m_CurrentPowerPassThroughT1.ActiveColour = System.Drawing.Color.Red;
            this.m_CurrentPowerPassThroughT1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CurrentPowerPassThroughT1.Flashing = false;
            this.m_CurrentPowerPassThroughT1.FlashInterval = 200;
            this.m_CurrentPowerPassThroughT1.InActiveColour = System.Drawing.Color.Black;
            this.m_CurrentPowerPassThroughT1.Location = new System.Drawing.Point(522, 95);
            this.m_CurrentPowerPassThroughT1.Name = "m_CurrentPowerPassThroughT1";
            this.m_CurrentPowerPassThroughT1.On = false;
            this.m_CurrentPowerPassThroughT1.Size = new System.Drawing.Size(139, 33);
            this.m_CurrentPowerPassThroughT1.TabIndex = 8;
            this.m_CurrentPowerPassThroughT1.Tag = "SPRINT T1 Power Port";
            this.m_CurrentPowerPassThroughT1.Use3DBevel = true;
            // 
            // m_CurrentPowerPassThroughT2
            // 
            this.m_CurrentPowerPassThroughT2.ActiveColour = System.Drawing.Color.Red;
            this.m_CurrentPowerPassThroughT2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CurrentPowerPassThroughT2.Flashing = false;
            this.m_CurrentPowerPassThroughT2.FlashInterval = 200;
            this.m_CurrentPowerPassThroughT2.InActiveColour = System.Drawing.Color.Black;
            this.m_CurrentPowerPassThroughT2.Location = new System.Drawing.Point(522, 135);
            this.m_CurrentPowerPassThroughT2.Name = "m_CurrentPowerPassThroughT2";
            this.m_CurrentPowerPassThroughT2.On = false;
            this.m_CurrentPowerPassThroughT2.Size = new System.Drawing.Size(139, 34);
            this.m_CurrentPowerPassThroughT2.TabIndex = 9;
            this.m_CurrentPowerPassThroughT2.Tag = "SPRINT T2 Power Port";
            this.m_CurrentPowerPassThroughT2.Use3DBevel = true;
            // 
            // m_chbC1PowerEnabled
            // 
            this.m_chbC1PowerEnabled.AutoSize = true;
            this.m_chbC1PowerEnabled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_chbC1PowerEnabled.Location = new System.Drawing.Point(668, 55);
            this.m_chbC1PowerEnabled.Name = "m_chbC1PowerEnabled";
            this.m_chbC1PowerEnabled.Padding = new System.Windows.Forms.Padding(62, 0, 0, 0);
            this.m_chbC1PowerEnabled.Size = new System.Drawing.Size(141, 33);
            this.m_chbC1PowerEnabled.TabIndex = 92;
            this.m_chbC1PowerEnabled.UseVisualStyleBackColor = true;
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(687, 194);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(67, 36);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // MonitorPowerPassThrough
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(837, 242);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.m_tableLayOutPanel);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MonitorPowerPassThrough";
            this.ShowIcon = false;
            this.Text = "SPRINT Power Pass Through Settings";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormClosingEventHandler);
            this.Load += new System.EventHandler(this.MonitorPowerPassThrough_Load);
            this.m_tableLayOutPanel.ResumeLayout(false);
            this.m_tableLayOutPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }

}
