using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.PageInterfaces;

namespace Ixmebex.FeedPages
{
    /// <summary>
    /// The side page of the port selected on the feeds page (the pipe editor's counterpart). Apply
    /// sends the changed settings (CFPT), or the whole port where its type changes (RPPT), then
    /// asks for the configuration again. Filter... loads the named filter DLL, shows its own
    /// configuration form and sends its settings to the hub (CFFI).
    /// </summary>
    public class UcPortConfig : UserControl
    {
        private readonly HubConfigMain m_config = HubConfigMain.GetConfig();
        private PortConfig m_portCfg;
        private string[] m_saShown;

        private readonly TextBox tbName = new TextBox { Name = "tbName" };
        private readonly ComboBox cmbType = new ComboBox { Name = "cmbType", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cmbFormat = new ComboBox { Name = "cmbFormat", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox tbAddress = new TextBox { Name = "tbAddress" };
        private readonly TextBox tbSocket = new TextBox { Name = "tbSocket" };
        private readonly TextBox tbReceive = new TextBox { Name = "tbReceive" };
        private readonly TextBox tbSerialPort = new TextBox { Name = "tbSerialPort" };
        private readonly TextBox tbBaud = new TextBox { Name = "tbBaud" };
        private readonly TextBox tbFilter = new TextBox { Name = "tbFilter" };

        /// <summary>
        /// The CFPT fields of the text boxes, in the order of Shown.
        /// </summary>
        private static readonly string[] s_saFields = { "NM", "IP", "SK", "UI", "PT", "BD" };

        public UcPortConfig()
        {
            cmbType.Items.AddRange(new object[] { "Serial", "NetClient", "NetServer", "Udp" });
            cmbFormat.Items.AddRange(new object[] { "ASCII", "A5", "ByteStuffed", "Multiplex", "SfBinary" });
            string[] saLabels = { "Name", "Type", "Format", "Address", "Socket / send port", "Receive port", "Serial port", "Baud rate", "Filter DLL" };
            Control[] fields = { tbName, cmbType, cmbFormat, tbAddress, tbSocket, tbReceive, tbSerialPort, tbBaud, tbFilter };
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = saLabels[i], Left = 12, Top = 15 + 28 * i, Width = 105 });
                fields[i].SetBounds(121, 12 + 28 * i, 144, 21);
                Controls.Add(fields[i]);
            }
            var btnBrowse = new Button { Name = "btnBrowse", Text = "...", Left = 268, Top = 11 + 28 * 8, Width = 30 };
            var btnFilter = new Button { Name = "btnFilter", Text = "Filter...", Left = 121, Top = 12 + 28 * 9, Width = 90 };
            btnBrowse.Click += btnBrowse_Click;
            btnFilter.Click += btnFilter_Click;
            Controls.Add(btnBrowse);
            Controls.Add(btnFilter);

            m_config.SubscribeToSelectedPortChanged(RefreshDisplay);
            m_config.SubscribeToApplyPortConfig(ApplyConfig);
            Disposed += ucPortConfig_Disposed;
        }

        private void ucPortConfig_Disposed(object sender, EventArgs e)
        {
            m_config.UnsubscribeToSelectedPortChanged(RefreshDisplay);
            m_config.UnsubscribeToApplyPortConfig(ApplyConfig);
        }

        /// <summary>
        /// The port's settings as the text boxes show them: name, address, socket (a UDP port's
        /// send port), receive port, serial port and baud rate; blank where the type has none.
        /// </summary>
        private static string[] Shown(PortConfig pc)
        {
            var net = pc as NetConfigBase;
            var udp = pc as UdpConfig;
            var serial = pc as SerialPortConfig;
            return new[]
            {
                pc.Name,
                (net?.IpAddress ?? udp?.Address)?.MapToIPv4().ToString() ?? "",
                net?.SocketId.ToString() ?? udp?.SendPort.ToString() ?? "",
                udp?.ReceivePort.ToString() ?? "",
                serial?.PortId ?? "",
                serial?.BaudRate ?? ""
            };
        }

        private TextBox[] Boxes()
        {
            return new[] { tbName, tbAddress, tbSocket, tbReceive, tbSerialPort, tbBaud };
        }

        private void RefreshDisplay()
        {
            m_portCfg = m_config.FindPortFromId(m_config.SelectedPort) as PortConfig;
            if (m_portCfg == null)
                return;

            m_saShown = Shown(m_portCfg);
            TextBox[] boxes = Boxes();
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].Text = m_saShown[i];
            cmbType.SelectedItem = m_portCfg.ToString();
            cmbFormat.SelectedIndex = -1;
            foreach (string s in cmbFormat.Items)
                if (BaseFormat.ConvertStreamFormat(s) == m_portCfg.GetFormat())
                    cmbFormat.SelectedItem = s;
            tbFilter.Text = m_portCfg.m_baseFormat.FilterPath;
        }

        private void ApplyConfig()
        {
            IManagementPort port = ManagementPort.GetPort();
            if (m_portCfg == null || port == null)
                return;

            string sType = (string)cmbType.SelectedItem;
            string sFormat = (string)cmbFormat.SelectedItem ?? m_portCfg.GetFormat().ToString();
            TextBox[] boxes = Boxes();
            string sFields = "";
            if (sType != m_portCfg.ToString())
            {
                // A new type is a new port in the old one's place; RPPT keeps the port's name.
                IPortParams p = sType == "Serial" ? new SerialCmdParams(m_portCfg.Uid, tbName.Text, sFormat, tbSerialPort.Text, tbBaud.Text)
                    : sType == "Udp" ? new UdpCmdParams(m_portCfg.Uid, tbName.Text, sFormat, tbAddress.Text, tbSocket.Text, tbReceive.Text)
                    : (IPortParams)new NetCmdParams(m_portCfg.Uid, tbName.Text, sType, sFormat, tbAddress.Text, tbSocket.Text);
                port.ReplacePort(new ReplacePortCmdParams(p), null);
                boxes = new[] { tbName };
            }
            else if (BaseFormat.ConvertStreamFormat(sFormat) != m_portCfg.GetFormat())
                sFields = "FM" + sFormat + ",";

            // Fields are sent only where they differ from the port's.
            for (int i = 0; i < boxes.Length; i++)
                if (boxes[i].Text != m_saShown[i])
                    sFields += s_saFields[i] + boxes[i].Text + ",";
            if (sFields != "")
                port.ConfigPort(new PortFields(m_portCfg.Uid, sFields), null);
            // The hub stops a port to change it: a port that ran runs again with its new settings.
            if (m_portCfg.Enabled)
                port.ConnectPort(m_portCfg.Uid, null);
            port.GetConfig(null);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dlg = new OpenFileDialog { Filter = "Filter DLL (*.dll)|*.dll", FileName = tbFilter.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    tbFilter.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// The port's own filter is shown with its settings; another DLL starts a filter afresh.
        /// OK on the filter's form sends the filter, as a Filter element naming the DLL, to the hub.
        /// </summary>
        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Kept, since a configuration from the hub while the form is open drops the selection.
            PortConfig pc = m_portCfg;
            IManagementPort port = ManagementPort.GetPort();
            if (pc == null || port == null || string.IsNullOrEmpty(tbFilter.Text))
                return;

            string sPath = Path.GetFullPath(tbFilter.Text);
            ITgFilter filter = sPath == pc.m_baseFormat.FilterPath ? pc.m_baseFormat.GetFilter() : TgFilter.LoadFilter(sPath);
            if (filter == null || filter.ConfigurationForm().ShowModal() != DialogResult.OK)
                return;

            var doc = new XmlDocument();
            IXmlSave xs = XmlSupport.XmlSaveRoot(doc, "Filter");
            xs.Save("Path", sPath);
            filter.SetConfig(xs);
            port.CfgPortFilter(new PortFilterCfg { m_nId = pc.Uid, m_sFilter = doc.OuterXml }, null);
            port.GetConfig(null);
        }

        /// <summary>
        /// CFPT fields as the page gathered them.
        /// </summary>
        private class PortFields : CfgParamsBase
        {
            private readonly string m_sFields;

            public PortFields(ushort nId, string sFields) : base(nId)
            {
                m_sFields = sFields;
            }

            protected override string GetFields()
            {
                return m_sFields;
            }
        }
    }
}
