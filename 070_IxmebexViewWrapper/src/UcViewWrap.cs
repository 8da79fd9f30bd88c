/*
 * Shows one hub monitor feed through a set of display controls, one visible at a time, and manages
 * the hub pipes that feed this view's port. Telegrams picked in ucMonitor1 arrive at SelectedLine,
 * which shows them as hex, parses them, pushes the parsed motion values to the visible display and
 * sends sub-type values to the graph tool through the chart proxy. Pipes whose OutPort equals
 * m_nUid fill the checked list. Checking an item, Add and Delete send commands through the
 * management port, and replies come back to CommandResp, which rebuilds the list. The constructor
 * runs Init, and Connect must then get a non-zero port id before pipes and stored graph settings
 * are loaded.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using Ixmebex.A5Wrapper;
using Ixmebex.Helpers;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.HubHelper;
using Ixmebex.InsHubCmd;
using Ixmebex.MessageParser;
using Ixmebex.PageInterfaces;
using Ixmebex.FeedPages;
using Ixmebex.UID;
using Ixmebex.UIControls;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;
using HubReport = Ixmebex.FeedPages.HubReport;

namespace Ixmebex.ViewWrapper
{
    public partial class UcViewWrap : UserControl
    {
        /// <summary>
        /// Port id given to Connect. It selects which pipes belong to this view, keys the stored
        /// chart configuration and forms the pipe name prefix.
        /// </summary>
        private ushort m_nUid;
        /// <summary>
        /// Numeric suffix of the last pipe in list order whose name holds this view's prefix. Add
        /// pre-increments it, so a found name "_p03_07" makes the next new pipe "_p03_08".
        /// </summary>
        private ushort m_nPipeTag;
        /// <summary>
        /// Name of the pipe last requested by Add. GetPipeDetails looks the new pipe up by this
        /// name, and the command log lines quote it.
        /// </summary>
        private string m_sCurrentPipe = "";

        public delegate void DisplayUpdated();

        /// <summary>
        /// Raised after the user picks a display from the drop-down.
        /// </summary>
        private event DisplayUpdated Updated;

        public void AddUpdatedHandler(DisplayUpdated ev)
        {
            Updated += ev;
        }

        public void RemoveUpdatedHandler(DisplayUpdated ev)
        {
            Updated -= ev;
        }

        /// <summary>
        /// Read here only by the connection log line.
        /// </summary>
        public string m_serverPort = "";

        public delegate void StatusUpdateEvent(string sMsg);

        private event StatusUpdateEvent StatusUpdateEv;
        public void SubscribeToStatusUpdate(StatusUpdateEvent ev)
        {
            StatusUpdateEv += ev;
        }

        public void UnsubscribeToStatusUpdate(StatusUpdateEvent ev)
        {
            StatusUpdateEv -= ev;
        }

        public void FireStatusUpdate(string sMsg)
        {
            // With no subscribers nothing happens. CommandSuccess uses this to show hub error
            // text.
            StatusUpdateEv?.Invoke(sMsg);
        }

        private readonly ParseBytes m_msgParser = new ParseBytes();
        private readonly System.Collections.Generic.List<TelegramUid> m_telegramsReceived = new System.Collections.Generic.List<TelegramUid>();

        /// <summary>
        /// Status can be set from non-UI threads, so the call is re-run on the UI thread before
        /// tssStatus is touched.
        /// </summary>
        void UpdateStatus(string sMsg)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new StatusUpdateEvent(UpdateStatus), new object[] { sMsg });
            }
            else
            {
                tssStatus.Text = sMsg;
            }
        }

        public UcViewWrap()
        {
            InitializeComponent();
            if (DesignMode)
            {
                return;
            }

            // Init must run before anything else, since it builds m_ucArray and the chart proxy
            // that later handlers use.
            Init();

            SubscribeToStatusUpdate(UpdateStatus);
        }

        /// <summary>
        /// Set while the pipe list is being rebuilt or a pipe's state from the hub is shown. Adding
        /// items with a checked state raises ItemCheck, and this flag stops those events from
        /// sending enable or disable commands back to the hub.
        /// </summary>
        private bool m_bUpdatingDisplay = false;

        /// <summary>
        /// Bridge between the graph tool and the telegram feed. SelectedLine and RefreshPipeList
        /// register telegram ids with it, and it reports config changes back to UpdateConfig.
        /// </summary>
        private ChartSubscriptionProxy m_chartSubProxy = null;

        void Init()
        {
            if (DesignMode)
            {
                return;
            }

            //track which control is visible
            m_ucArray = new UserControl[] { ucMonitor1, ucRealAttitude1, ucAttitude1, ucDisplacement1, ucRollPitch1, ucVelocity1, ucGraphTool1 };

            // Set up the graph tool
            m_chartSubProxy = new ChartSubscriptionProxy();
            ucGraphTool1.Subscribe(m_chartSubProxy);
            m_chartSubProxy.SubscribeToConfigChanged(UpdateConfig);

            //Configure all the telegram controls
            foreach (UserControl u in m_ucArray)
            {
                if (null != u)
                {
                    u.Dock = DockStyle.Fill;
                    u.Visible = false;
                }
            }

            var manager = HubConfigMain.GetConfig();
            manager.SubscribePipeStatus(PipeUpdate);
            // The hub configuration outlives the view, so a closed view stops listening to it.
            Disposed += (s, e) =>
            {
                manager.UnsubscribePipeStatus(PipeUpdate);
                manager.UnsubscribeConfigDelegate(ConfigUpdate);
            };

            foreach (var u in m_ucArray)
            {
                var tsmi = new ToolStripMenuItem(u.AccessibleName)
                {
                    Size = new System.Drawing.Size(152, 22)
                };
                tsmi.Click += tsmi_Click;

                // The designer menu items are never added to this drop-down, so the count starts
                // at zero and each Tag equals the control's index in m_ucArray. tsmi_Click turns
                // the Tag back into that index.
                tsmi.Tag = tsddDisplay.DropDownItems.Count;

                tsddDisplay.DropDownItems.Add(tsmi);
            }

            tsddDisplay.DropDownItems[0].Select();

            // Index 0 is the monitor, and only index 0 leaves the properties tabs expanded.
            ShowActiveControl(0);
            tsddDisplay.Text = m_ucCurrent.AccessibleName;

            // Configure the monitor window
            ucMonitor1.IsLSPort = false;
            ucMonitor1.MonitorName = "ViewWrapper";
            ucMonitor1.SubscribeToSelectedLine(SelectedLine);

            //Now set the tags to select for
            foreach (var htr in HubReport.GetReport().GetTagList())
            {
                var pc = manager.FindPortFromId(htr.m_portId) as PortConfig;
                // Telegrams from unknown or hidden ports, or with invalid tags, are not offered.
                // cmbTgrams_DropDown applies the same filter but names items differently.
                if (null == pc || pc.IsHidden() || !htr.m_tag.IsValid())
                {
                    continue;
                }

                htr.m_sName = $"{LeverArmCfg.FindLeverArmFromId(htr.m_tag.LeverArm)},{TelegramCfg.FindTelegramFromId(htr.m_tag.MsgType)} from {manager.FindPortFromId(htr.m_portId).Name}";

                cmbTgrams.Items.Add(htr);
            }
        }

        /// <summary>
        /// Runs when the chart proxy reports a config change. It records the graph tool under
        /// m_nUid, adding a new ChartCfg entry if none exists.
        /// </summary>
        private void UpdateConfig()
        {
            ChartCfg cc = ChartCfg.FindChartFromId(m_nUid);
            if (null == cc)
            {
                ChartCfg.AddChart(m_nUid, ucGraphTool1);
            }
            else
                cc.m_graph = ucGraphTool1;
        }

        /// <summary>
        /// Called for each telegram the monitor selects, possibly off the UI thread. A telegram id
        /// seen for the first time is added to m_telegramsReceived and registered with the chart
        /// proxy once. Parsed heading, heave, roll, pitch, surge and sway go only to a visible
        /// display that implements IViewParams. Exceptions are logged, not thrown back into the
        /// monitor.
        /// </summary>
        private void SelectedLine(TelegramWrapper tw)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UcMonitor.SelectedLineEvent(SelectedLine), new object[] { tw });
                return;
            }
            try
            {
                bool bFound = false;
                foreach (var tuid in m_telegramsReceived)
                {
                    if (tuid.Equals(tw.m_tuid))
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    m_telegramsReceived.Add(tw.m_tuid);
                    m_chartSubProxy.AddTelegram(tw.m_tuid);
                }

                tbline.Lines = tw.WriteHex(tw.m_data);

                if (true == m_msgParser.ProcessData(ref tw))
                {
                    (m_ucCurrent as IViewParams)?.SetValues(m_msgParser.m_dHeading.Value, m_msgParser.m_dHeave.Value, m_msgParser.m_dRoll.Value, m_msgParser.m_dPitch.Value, m_msgParser.m_dSurge.Value, m_msgParser.m_dSway.Value);

                    TelegramCfg tc = TelegramCfg.FindTelegramFromId(tw.m_tuid.MsgType);
                    // Only telegram types with configured sub-types produce chart observations,
                    // one per sub-type.
                    if (null != tc && null != tc.m_subTypes && tc.m_subTypes.Count > 0)
                    {
                        foreach (var subType in tc.m_subTypes)
                        {
                            m_chartSubProxy.FireObservation(tw.m_tuid, subType, m_msgParser.GetVal(subType));
                        }
                    }
                }
            }
            catch (Exception err)
            {
                GenericPage.s_Report.LogMsg(err.ToString());
            }
        }

        /// <summary>
        /// Also wired to tsddDisplay.Click. There the sender is the drop-down button, not a menu
        /// item, so the cast gives null and nothing changes.
        /// </summary>
        void tsmi_Click(object sender, EventArgs e)
        {
            var tsmi = sender as ToolStripMenuItem;
            if (null == tsmi)
            {
                return;
            }
            ShowActiveControl(Convert.ToInt32(tsmi.Tag));
            Updated?.Invoke();
        }

        /// <summary>
        /// The port filter runs before marshalling, so updates for other ports never cost a
        /// UI-thread call. A known pipe is updated in place: source name, check state and filter.
        /// An unknown one is appended without a check mark.
        /// </summary>
        void PipeUpdate(PipeConfig pc)
        {
            if (pc.OutPort != m_nUid)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new HubConfigMain.UpdatePipeStatus(PipeUpdate), new object[] { pc });
            }
            else
            {
                HubConfigMain manager = HubConfigMain.GetConfig();
                //Check if we know the pipe already:

                int nIndex = 0;
                PipeDetails pDetails;
                bool bFound = false;
                foreach (var lb in clbPipeList.Items)
                {
                    pDetails = lb as PipeDetails;
                    if (pDetails != null && pDetails.m_nId == pc.Uid)
                    {
                        IPortConfig portCfg = manager.FindPortFromId(pc.InPort);
                        if (portCfg != null)
                        {
                            pDetails.m_sSrc = portCfg.Name;
                        }

                        // Showing the hub's state is no request to change it.
                        m_bUpdatingDisplay = true;
                        clbPipeList.SetItemChecked(nIndex, pc.Enabled);
                        m_bUpdatingDisplay = false;

                        pDetails.m_tcTag = pc.Filter;

                        bFound = true;
                        break;
                    }
                    // Counts every item, including non-PipeDetails ones, so nIndex stays aligned
                    // with the list index that SetItemChecked needs.
                    nIndex++;
                }

                if (bFound)
                {
                    return;
                }

                pDetails = new PipeDetails(pc)
                {
                    m_nId = pc.Uid
                };
                clbPipeList.Items.Add(pDetails);
            }
        }

        UserControl m_ucCurrent = null;

        UserControl[] m_ucArray = null;

        /// <summary>
        /// The current control is hidden first. An out-of-range index keeps the previous control,
        /// which is then shown again. The properties panel collapses for any index above 0. For
        /// example, index 6 shows the graph tool with the tabs collapsed.
        /// </summary>
        public void ShowActiveControl(int index)
        {
            if (null != m_ucCurrent)
            {
                m_ucCurrent.Visible = false;
            }
            if (index > -1 && index < m_ucArray.Length)
            {
                m_ucCurrent = m_ucArray[index];
            }

            if (null == m_ucCurrent)
            {
                return;
            }

            m_ucCurrent.Visible = true;
            m_ucCurrent.Dock = DockStyle.Fill;
            splitContainer1.Panel2Collapsed = index > 0;
            tsddDisplay.Text = m_ucCurrent.AccessibleName;
        }

        public string GetTitle()
        {
            return tsddDisplay.Text;
        }

        /// <summary>
        /// The id is stored before the zero check, so a zero id leaves m_nUid at 0 and skips
        /// connecting. The config subscription made here is removed by the Disposed handler set in
        /// Init.
        /// </summary>
        public void Connect(MonitorPortCfg pCfg, ushort pId)
        {
            m_nUid = pId;

            if (m_nUid == 0)
            {
                VwMain.LogMsg("Invalid port number 0");
                return;
            }

            ucMonitor1.Connect(pCfg, ConnectionHandler);
            HubConfigMain.GetConfig().SubscribeConfigDelegate(ConfigUpdate);
            RefreshPipeList();
        }

        /// <summary>
        /// Rebuilds the checked list from the hub manager's pipe list. The flag stays set
        /// throughout so that adding checked items does not send enable commands. With m_nUid 3 the
        /// prefix is "_p03_", and with 12 it is "_p12_".
        /// </summary>
        protected void RefreshPipeList()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new DisplayUpdated(RefreshPipeList));
                return;
            }

            m_bUpdatingDisplay = true;
            clbPipeList.Items.Clear();
            var manager = HubConfigMain.GetConfig();

            string sPipePrefix = $"_p{m_nUid:D2}_";
            manager.m_pipeList.ForEach(pd =>
            {
                if (pd.OutPort == m_nUid)
                {
                    VwMain.LogMsg($"Pipe: {pd.Uid} from {pd.InPort} with {pd.Filter}");
                    var pDetails = new PipeDetails(pd);
                    clbPipeList.Items.Add(pDetails, pd.Enabled);

                    if (pd.Name.Contains(sPipePrefix))
                    {
                        // Everything after the prefix is parsed as a ushort. A suffix that is not
                        // a number makes Convert.ToUInt16 throw.
                        m_nPipeTag = Convert.ToUInt16(pd.Name.Substring(pd.Name.IndexOf(sPipePrefix) + sPipePrefix.Length));
                    }
                }
            });

            //Check for a known graph tool
            var cc = ChartCfg.FindChartFromId(m_nUid);
            // A stored chart for this port switches to index 6, the graph tool in m_ucArray,
            // registers a telegram id and loads the saved XML layout.
            if (null != cc)
            {
                VwMain.LogMsg("Loading Graph tool");
                ShowActiveControl(6);
                var tuid = new TelegramUid(0, 5); //Do Telegram
                m_telegramsReceived.Add(tuid);
                m_chartSubProxy.AddTelegram(tuid);
                VwMain.LogMsg("Initialising it from XML");
                ucGraphTool1.LoadXML(cc.XmlConfiguration);
                cc.m_graph = ucGraphTool1;
            }

            m_bUpdatingDisplay = false;
        }

        /// <summary>
        /// Only changes that carry a pipe drawer rebuild the list. Port-only changes are ignored.
        /// </summary>
        protected void ConfigUpdate(IPortConfig pc, PipeDrawer pp)
        {
            if (null != pp)
            {
                RefreshPipeList();
            }
        }

        protected void ConnectionHandler(ConnectionStatus conn)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<ConnectionStatus>(ConnectionHandler), new object[] { conn });
                return;
            }
            VwMain.LogMsg($" Port {m_serverPort}: {conn}");
            tssStatus.Text = conn.ToString();
        }

        /// <summary>
        /// Removes itself from the command first, so it handles one reply per command. A created
        /// pipe is then enabled through GetPipeDetails, whose reply returns here as EnablePipe and
        /// rebuilds the list. Other command ids, such as DeletePipe, only unsubscribe. The log line
        /// is written whether or not the command succeeded.
        /// </summary>
        void CommandResp(InsHub_Command pSender, object oResp)
        {
            pSender.UnsubscribeToReply(CommandResp);
            switch (pSender.CmdId)
            {
                case InsHub_Command.CommandMnemonics.NewPipe:
                    VwMain.LogMsg("New Pipe " + this.m_sCurrentPipe + " created");
                    if (CommandSuccess(oResp))
                    {
                        GetPipeDetails();
                    }
                    break;
                case InsHub_Command.CommandMnemonics.EnablePipe:
                    VwMain.LogMsg("Pipe " + this.m_sCurrentPipe + " Enabled");
                    if (CommandSuccess(oResp))
                    {
                        RefreshPipeList();
                    }
                    break;
                case InsHub_Command.CommandMnemonics.DisablePipe:
                    VwMain.LogMsg("Pipe " + this.m_sCurrentPipe + " Disabled");
                    if (CommandSuccess(oResp))
                    {
                        RefreshPipeList();
                    }
                    break;
            }
        }

        /// <summary>
        /// Any response that is not an XmlDocument, null included, counts as success. Failure is a
        /// first node named ErrorResponse. Its Error attribute, or "Invalid" if absent, goes to the
        /// status bar.
        /// </summary>
        private bool CommandSuccess(object oResp)
        {
            XmlDocument doc = oResp as XmlDocument;
            if (null == doc)
            {
                return true;
            }
            //Expecting:
            //  <ErrorResponse Error = "Invalid Pipe Type"/>
            if (doc.FirstChild.Name != "ErrorResponse")
            {
                return true;
            }
            string sErr = XMLHelper.LoadAttribute(doc.FirstChild as XmlElement, "Error", "Invalid");
            this.FireStatusUpdate(sErr);
            return false;
        }

        /// <summary>
        /// Finds the just-created pipe by the name Add gave it and asks the hub to enable it. If
        /// the pipe is not yet known, the hub configuration is requested instead.
        /// </summary>
        private void GetPipeDetails()
        {
            PipeConfig pc = HubConfigMain.GetConfig().FindPipeFromName(m_sCurrentPipe);

            IManagementPort port = ManagementPort.GetPort();

            if (null != pc)
            {
                VwMain.LogMsg($"Pipe: {pc.Uid} from {pc.InPort} with {pc.Filter}");
                port.EnablePipe(pc.Uid, CommandResp);
            }
            else
            {
                port.GetConfig(null);
            }
        }

        /// <summary>
        /// Both selection handlers route here. Add needs a chosen telegram and Delete needs a
        /// selected pipe.
        /// </summary>
        private void CheckButtons()
        {
            btnAdd.Enabled = (cmbTgrams.SelectedIndex >= 0);
            btnDelPipe.Enabled = (clbPipeList.SelectedIndex >= 0);
        }

        /// <summary>
        /// The counter is pre-incremented whether or not the hub accepts the pipe. D2 pads but does
        /// not cap: port 3 with counter 99 gives "_p03_100".
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (!(cmbTgrams.SelectedItem is HubReportTagItem sel))
            {
                return;
            }

            var mp = ManagementPort.GetPort();
            var pipeParams = new NewPipeCmdParams
            {
                m_nInPort = sel.m_portId,
                m_nOutPort = m_nUid,
                m_tag = sel.m_tag.ToString(),
                m_sName = $"_p{m_nUid:D2}_{++m_nPipeTag:D2}"
            };
            m_sCurrentPipe = pipeParams.m_sName;
            mp.NewPipe(pipeParams, CommandResp);
        }

        private void cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckButtons();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so e.NewValue is the requested state. Changes
        /// made while m_bUpdatingDisplay is set only reflect hub state and send nothing.
        /// </summary>
        private void clbPipeList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (m_bUpdatingDisplay)
            {
                return;
            }

            if (!(clbPipeList.Items[e.Index] is PipeDetails pDetails))
            {
                return;
            }

            IManagementPort port = ManagementPort.GetPort();

            if (e.NewValue == CheckState.Checked)
            {
                port.EnablePipe(pDetails.m_nId, CommandResp);
            }
            else
            {
                port.DisablePipe(pDetails.m_nId, CommandResp);
            }
        }

        /// <summary>
        /// The item is removed at once, without waiting for the reply. CommandResp has no
        /// DeletePipe case, so no rebuild follows.
        /// </summary>
        private void btnDelPipe_Click(object sender, EventArgs e)
        {
            if (clbPipeList.SelectedItems.Count <= 0)
            {
                return;
            }

            if (!(clbPipeList.SelectedItem is PipeDetails pDetails))
            {
                return;
            }
            IManagementPort port = ManagementPort.GetPort();
            port.DeletePipe(pDetails.m_nId, CommandResp);

            clbPipeList.Items.Remove(pDetails);
        }

        /// <summary>
        /// Re-reads the hub tag list each time the list opens and appends only tags not already
        /// present, compared by Equals. Names are rewritten in tag-and-port form before the check.
        /// </summary>
        private void cmbTgrams_DropDown(object sender, EventArgs e)
        {
            var manager = HubConfigMain.GetConfig();
            var tagList = HubReport.GetReport().GetTagList();
            foreach (var htr in tagList)
            {
                var pc = manager.FindPortFromId(htr.m_portId) as PortConfig;
                if (null == pc || pc.IsHidden())
                {
                    continue;
                }
                if (!htr.m_tag.IsValid())
                {
                    continue;
                }
                htr.m_sName = $"{htr.m_tag} from {manager.FindPortFromId(htr.m_portId).Name}";
                if (!IsTagInList(htr))
                {
                    cmbTgrams.Items.Add(htr);
                }
            }
        }

        /// <summary>
        /// Items that are not HubReportTagItem are skipped. Matching relies on
        /// HubReportTagItem.Equals.
        /// </summary>
        bool IsTagInList(HubReportTagItem hrti)
        {
            return cmbTgrams.Items.Cast<object>().Select(o => o as HubReportTagItem).Any(pRet => pRet != null && pRet.Equals(hrti));
        }
    }
}
