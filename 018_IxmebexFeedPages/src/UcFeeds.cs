/*
 * Shows hub ports as buttons and pipes as labels with arrows between them, and lets the user
 * select, add and delete them. The config object from HubConfigMain.GetConfig drives the view. Its
 * config callback queues UpdateDisplay on the UI thread to rebuild the controls. The next Paint
 * sees the reset size and calls ArrangeDisplay to lay them out, then draws the arrows. Clicks only
 * set SelectedPort or SelectedPipe on the config, and its change callbacks do the highlighting.
 * Toolbar commands go through the management port, and CommandResp feeds each reply's XML back
 * into the config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

using Ixmebex.Helpers;
using Ixmebex.PageInterfaces;
using Ixmebex.LsCommsPage;
using Ixmebex.InsHubCmd;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;

namespace Ixmebex.FeedPages
{
    /// <summary>
    /// Acts as an IWrappedPage, so Apply and the validity checks below tie the host's Apply button
    /// to the current port or pipe selection.
    /// </summary>
    public class UcFeeds : UserControl, IWrappedPage
    {
        /// <summary>
        /// Fetched lazily in GetHubConfig, which Load calls; the toolbar handlers use it without a
        /// null check, so they rely on Load having run.
        /// </summary>
        protected IManagementPort m_port;
        protected MonitorPort m_monitorPort;
        protected HubConfigMain m_config;

        /// <summary>
        /// Ids highlighted last time, kept so the selection handlers can return the previous
        /// control to its normal colour.
        /// </summary>
        ushort m_selectedPort;
        ushort m_selectedPipe;

        /// <summary>
        /// Created stopped; VisibleChanged starts it and a tick while hidden stops it. Elapsed runs
        /// on a thread-pool thread, since no SynchronizingObject is set.
        /// </summary>
        readonly System.Timers.Timer m_tmAnimate;
        ushort m_nAnimPos;
        /// <summary>
        /// Panel size that ArrangeDisplay last ran for; setting it to 0,0 forces a fresh layout on
        /// the next Paint.
        /// </summary>
        private Size m_szContentSize;

        private System.ComponentModel.IContainer components;
        private ToolStripContainer toolStripContainer1;
        private Button button1;
        private ToolStrip toolStrip1;
        private ToolStripButton tsNewPort;
        private ToolStripButton tsbAddPipe;
        private Button button2;
        private Button button4;
        private Button button3;
        private Button button6;
        private Button button5;
        private Button button7;
        private ToolStripButton toolStripButton3;
        private ImageList imgLights;
        private ToolStripButton tsDeletePort;
        private ToolStripButton tsbDeletePipe;

        /// <summary>
        /// Every port button gets this 80x60 size; layout and arrow clipping use half of it (40 and
        /// 30) to find button centres and edges.
        /// </summary>
        private readonly Size m_c_BtnSize = new Size(80, 60);

        private delegate void DisplayDelegate();

        /// <summary>
        /// The four config subscriptions made here are undone in ucFeeds_Disposed, so the config
        /// stops calling into a disposed control.
        /// </summary>
        public UcFeeds()
        {
            InitializeComponent();

            m_config = HubConfigMain.GetConfig();

            m_config.SubscribePortStatus(PortStatusUpdated);
            m_config.SubscribeConfigDelegate(ConfigUpdated);
            m_config.SubscribeToSelectedPortChanged(PortSelectionChanged);
            m_config.SubscribeToSelectedPipeChanged(PipeSelectionChanged);

            m_tmAnimate = new System.Timers.Timer(100);
            m_tmAnimate.Elapsed += m_tmAnimate_Elapsed;

            Disposed += ucFeeds_Disposed;
        }

        void ucFeeds_Disposed(object sender, EventArgs e)
        {
            m_tmAnimate.Enabled = false;
            m_tmAnimate.Dispose();

            m_config.UnsubscribePortStatus(PortStatusUpdated);
            m_config.UnsubscribeConfigDelegate(ConfigUpdated);
            m_config.UnsubscribeToSelectedPortChanged(PortSelectionChanged);
            m_config.UnsubscribeToSelectedPipeChanged(PipeSelectionChanged);
        }

        /// <summary>
        /// Only a repaint request is made here, because this thread must not touch the controls
        /// directly.
        /// </summary>
        private void m_tmAnimate_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if( Visible )
            {
                m_nAnimPos++;
                // Counts up and wraps, e.g. 95 becomes 96, which resets it to 5, so after the
                // first wrap it stays within 5..95.
                if (m_nAnimPos > 95)                
                    m_nAnimPos = 5;

                // Use invalidate instead of refresh as it puts the draw in queue for next refresh of
                // display instead of drawing synchronously in Hub thread
                toolStripContainer1.ContentPanel.Invalidate();
            }
            else
                m_tmAnimate.Stop();
        }

        /// <summary>
        /// Each request passes null as its reply handler, so no reply from these calls reaches
        /// CommandResp.
        /// </summary>
        public void GetHubConfig()
        {
            if (m_port == null)
                m_port = ManagementPort.GetPort();
 
            m_port.GetConfig(null);
            m_port.GetSerialList(null);
            m_port.GetFileList(null);
        }

        private void ucFeeds_Load(object sender, EventArgs e)
        {
            GetHubConfig();
        }

        /// <summary>
        /// Unsubscribes first so each command's reply is handled once. The reply may be a whole
        /// document or a single element, and the root element's name selects which configuration
        /// messages ProcessXml applies.
        /// </summary>
        private void CommandResp(InsHub_Command pSender, object oResp)
        {
            pSender.UnsubscribeToReply(CommandResp);

            XmlDocument xReport = oResp as XmlDocument;
            XmlElement xElem = oResp as XmlElement;
            if( xElem == null && xReport != null )
                xElem = xReport.DocumentElement;

            if (xElem != null)
            {
                m_config.ProcessXml(XmlSupport.XmlLoad(xElem),
                                  HubConfigMain.ConvertMessageToConfigurationMessages(xElem.Name));
            }
        }

        /// <summary>
        /// Swaps the light image on the matching port button; ports with no button, such as hidden
        /// ones, are ignored.
        /// </summary>
        private void PortStatusUpdated(HubPortReport ps)
        {
            Button btn = FindPortButton(ps.m_id);
            if (btn != null)
            {
                btn.Image = imgLights.Images[(int) ps.GetConnImageIndex()];
            }
        }

        /// <summary>
        /// The arguments are ignored and the whole display is rebuilt. BeginInvoke queues the
        /// rebuild on the control's UI thread, so this callback may arrive from any thread.
        /// </summary>
        private void ConfigUpdated(IPortConfig pc, PipeDrawer pp)
        {
            BeginInvoke(new DisplayDelegate(UpdateDisplay));
        }

        /// <summary>
        /// Rebuilds every port button and pipe label from the config. The SPRINT port is added
        /// first so it becomes Controls[0], which ArrangeDisplay centres. The buttons get
        /// placeholder positions here; the real layout happens on the next Paint.
        /// </summary>
        public void UpdateDisplay()
        {
            // Ports and pipes whose names start with this character are skipped unless
            // m_bShowHubPorts is set.
            const string intern = "_";

            AccessibleName = "Feeds: " + System.IO.Path.GetFileNameWithoutExtension(m_config.m_sCfgFile);
            toolStripContainer1.ContentPanel.Controls.Clear();

            // The old controls were just cleared, so the selection is reset to 0, which Apply and
            // IsApplyValid treat as nothing selected.
            m_config.SelectedPort = 0;
            m_config.SelectedPipe = 0;
            int tabCount = 1;

            List<IPortConfig> lsPorts = new List<IPortConfig>();
            IPortConfig lsPc = m_config.FindPortFromName("SPRINT");
            if (lsPc != null)
            {
                lsPorts.Add(lsPc);
                m_config.m_portList.ForEach( (pc) => { if( pc.Uid != lsPc.Uid ) lsPorts.Add(pc); });
            }

            foreach (IPortConfig pc in lsPorts)
            {
                if( (pc.Name[0] != intern[0]) || m_config.m_bShowHubPorts )
                {
                    // The "B" name prefix is what FindPortButton filters on. Tag carries the port
                    // config for clicks and lookups, and image 0 (red.ico) stays until a status
                    // update arrives.
                    Button btn = new Button
                                 {
                                     FlatStyle = FlatStyle.Popup,
                                     Location = new Point(25 + (tabCount * m_c_BtnSize.Width), 50),
                                     Name = "B" + pc.Name,
                                    Size = m_c_BtnSize,
                                    TabIndex = tabCount++,
                                    Text = pc.Name,
                                     TextAlign = ContentAlignment.BottomCenter,
                                     UseVisualStyleBackColor = true,
                                     Tag = pc,
                                     Image = imgLights.Images[0],
                                     TextImageRelation = TextImageRelation.ImageAboveText
                                 };

                    btn.Click += btn_Click;
                    toolStripContainer1.ContentPanel.Controls.Add(btn);
                }
            }

            // Labels continue the tab order after the buttons. The difference stacks them 60 px
            // apart from y=25, e.g. the first at 25 and the second at 85.
            int portCount = tabCount;
            m_config.m_pipeList.ForEach((pp) =>
                                            {
                                                if(pp.Name[0] == intern[0] && !m_config.m_bShowHubPorts) return;

                                                // The "P" prefix is what FindPipeLabel filters on.
                                                // Storing the label on the pipe lets ArrangeDisplay
                                                // move it later.
                                                Label lbl = new Label
                                                {
                                                    AutoSize = true,
                                                    BorderStyle = BorderStyle.Fixed3D,
                                                    Location = new Point(25, 25 + ((tabCount - portCount) * m_c_BtnSize.Height)),
                                                    Name = "P" + pp.Name,
                                                    TabIndex = tabCount++,
                                                    Text = pp.Name,
                                                    Tag = pp
                                                };

                                                lbl.Click += lbl_Click;
                                                toolStripContainer1.ContentPanel.Controls.Add(lbl);
                                                pp.m_label = lbl;
                                            });
            // Forces ArrangeDisplay on the next Paint even if the panel size did not change.
            m_szContentSize = new Size(0, 0);
        }

        void lbl_Click(object sender, EventArgs e)
        {
            Label lbl = sender as Label;
            PipeDrawer pd = lbl?.Tag as PipeDrawer;
            if( pd != null )
                m_config.SelectedPipe = pd.Uid;
        }

        /// <summary>
        /// Highlights the newly selected port's button before restoring the previous one's colour,
        /// then remembers the new id.
        /// </summary>
        void PortSelectionChanged()
        {
            Button btn = FindPortButton(m_config.SelectedPort);
            if (btn != null) btn.BackColor = SystemColors.ButtonHighlight;
            btn = FindPortButton(m_selectedPort);
            if (btn != null) btn.BackColor = SystemColors.ButtonFace;
            m_selectedPort = m_config.SelectedPort;
        }

        void PipeSelectionChanged()
        {
            Label lbl = FindPipeLabel(m_config.SelectedPipe);
            if (lbl != null) lbl.BackColor = SystemColors.ButtonHighlight;
            lbl = FindPipeLabel(m_selectedPipe);
            if (lbl != null) lbl.BackColor = SystemColors.ButtonFace;
            m_selectedPipe = m_config.SelectedPipe;
        }

        void btn_Click(object sender, EventArgs e)
        {
            PortConfig pc = (sender as Button)?.Tag as PortConfig;
            if (pc != null) m_config.SelectedPort = pc.Uid;
        }

        /// <summary>
        /// Centres Controls[0] and spaces the other ports evenly on a circle. For example, on a
        /// 386x399 panel with 5 ports the radius is (386-80)/2=153 and the step is 90 degrees. Port
        /// 1 then gets centre (193, 199+153) and is placed at (153, 322).
        /// </summary>
        void ArrangeDisplay()
        {
            int contentPanelHeight = toolStripContainer1.ContentPanel.Height;
            int contentPanelWidth = toolStripContainer1.ContentPanel.Width;
            int minSize = contentPanelHeight < contentPanelWidth ? contentPanelHeight : contentPanelWidth;

            try
            {
                int numPorts = m_config.GetNumPorts();
                // Stops if there are no ports or fewer controls than ports; it assumes the first
                // numPorts controls are the port buttons, as UpdateDisplay adds them before the
                // labels.
                if (numPorts > toolStripContainer1.ContentPanel.Controls.Count || numPorts <= 0)
                    return;

                Button button = (Button)toolStripContainer1.ContentPanel.Controls[0];
                Point location = new Point((contentPanelWidth - m_c_BtnSize.Width) / 2, (contentPanelHeight - m_c_BtnSize.Height) / 2);
                button.Location = location;

                // With a single port the divisor is 0, giving infinity in double arithmetic, but
                // the loop below then never runs.
                double angle = (2 * Math.PI) / (numPorts - 1);
                double radius = (double)(minSize - m_c_BtnSize.Width) / 2;

                for (int i = 1; i < numPorts; i++)
                {
                    button = toolStripContainer1.ContentPanel.Controls[i] as Button;
                    if (button != null)
                    {
                        var x = (contentPanelWidth / 2) + (int)(radius * (Math.Sin(angle * (i - 1))));
                        var y = (contentPanelHeight / 2) + (int)(radius * (Math.Cos(angle * (i - 1))));
                        location = new Point(x - m_c_BtnSize.Width / 2, y - m_c_BtnSize.Height / 2);
                        button.Location = location;
                    }
                }

                m_config.m_pipeList.ForEach((pp) =>
                                                {
                                                    if(pp.Name[0] == '_' && !m_config.m_bShowHubPorts) return;
                                                    if (pp.m_label == null) return;

                                                    Label lbl = (Label)pp.m_label;

                                                    pp.m_ptStart = GetPortCoord(pp.InPort);
                                                    pp.m_ptEnd = GetPortCoord(pp.OutPort);

                                                    // Trims both ends to the button edges before the
                                                    // label is centred on the visible part of the line.
                                                    ShortenLine(ref pp.m_ptStart, ref pp.m_ptEnd, pp.m_offset);

                                                    int midX = pp.m_ptStart.X - ((pp.m_ptStart.X - pp.m_ptEnd.X)/2);
                                                    int midY = pp.m_ptStart.Y - ((pp.m_ptStart.Y - pp.m_ptEnd.Y)/2);

                                                    // Reduces to midY -= 8*offset, e.g. offset 1 lifts
                                                    // the label 8 px so parallel pipes do not overlap.
                                                    midY += ((pp.m_offset * 8) - (pp.m_offset * 2 * 8));
                                                    lbl.Location = new Point(midX - (lbl.Size.Width / 2), midY - (lbl.Size.Height / 2));
                                                });
            }
            catch (Exception ex)
            {
                // Any layout failure is logged and the panel keeps whatever positions it had.
                GenericPage.s_Report.LogMsg(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the centre of the button whose port Uid matches, or (0,0) when none does.
        /// </summary>
        Point GetPortCoord(ushort nId)
        {
            Point coord = new Point(0,0);
            foreach (Button btn in from Control btnCtrl in toolStripContainer1.ContentPanel.Controls
                                    select btnCtrl as Button into btn
                                    let pc = btn?.Tag as PortConfig
                                    where pc != null && nId == pc.Uid select btn)
            {
                coord = btn.Location;
                coord.X = coord.X + btn.Width / 2;
                coord.Y = coord.Y + btn.Height / 2;
                break;
            }

            return coord;
        }
        /// <summary>
        /// Moves a button centre to the edge facing the other end. Steep lines use the top or
        /// bottom edge, others the left or right, and the point is shifted sideways by -5*offset.
        /// E.g. start (100,100) to end (100,300): |dX|&lt;|dY| and dY&lt;0, so Y becomes 130, and
        /// offset 1 makes X 95.
        /// </summary>
        Point AdjustToButtonEdge(Point pStart, Point pEnd, int offset)
        {
            Point pM = new Point(pStart.X, pStart.Y);
            int dX = pStart.X - pEnd.X;
            int dY = pStart.Y - pEnd.Y;
            if(Math.Abs(dX) < Math.Abs(dY))
            {
                pM.Y = pM.Y + ( dY > 0 ? -m_c_BtnSize.Height / 2 : m_c_BtnSize.Height / 2 );
                
                pM.X += ( offset * 5 ) - ( offset * 2 * 5 );
            }
            else
            {
                pM.X = pM.X + ( dX > 0 ? -m_c_BtnSize.Width / 2 : m_c_BtnSize.Width / 2 );
                
                pM.Y += ( offset * 5 ) - ( offset * 2 * 5 );
            }
            
            return pM;
        }

        /// <summary>
        /// The end point is adjusted against the already moved start, so its direction test uses
        /// the trimmed start, not the button centre.
        /// </summary>
        void ShortenLine(ref Point pStart, ref Point pEnd, int offset)
        {
            pStart = AdjustToButtonEdge(pStart, pEnd, offset);
            pEnd = AdjustToButtonEdge(pEnd, pStart, offset);
        }

        private void toolStripContainer1_ContentPanel_Paint(object sender, PaintEventArgs e)
        {
            if (m_config == null)
                return;

            // Layout only reruns when the size differs from the last layout, so ordinary repaints
            // just redraw the lines.
            if( !m_szContentSize.Equals(toolStripContainer1.ContentPanel.Size))
            {
                ArrangeDisplay();
                m_szContentSize = toolStripContainer1.ContentPanel.Size;
            }

            Pen pipePen = new Pen(Color.DarkBlue) {DashStyle = DashStyle.Solid};
            // The arrow cap goes on the end point, so each arrow points at the pipe's OutPort.
            pipePen.SetLineCap(LineCap.NoAnchor, LineCap.ArrowAnchor, DashCap.Triangle);

            try
            {
                m_config.m_pipeList.ForEach((p) =>
                                            {
                                                if( (p.Name[0] != '_') || m_config.m_bShowHubPorts)
                                                    DrawLine(e.Graphics, pipePen, p);
                                            });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The pen is shared across pipes, so its colour is set on every call: dark blue for
        /// enabled pipes, red for disabled ones.
        /// </summary>
        static void DrawLine(Graphics g, Pen penLine, PipeDrawer pd)
        {
            if (pd.Enabled)
            {
                penLine.Color = Color.DarkBlue;
                g.DrawLine(penLine, pd.m_ptStart, pd.m_ptEnd);
            }
            else
            {
                penLine.Color = Color.Red;
                g.DrawLine(penLine, pd.m_ptStart, pd.m_ptEnd);
            }
        }

        /// <summary>
        /// Looks only at panel buttons whose name starts with 'B' and matches on the Tag's Uid. It
        /// returns null whenever the config has no ports, even if a button matched.
        /// </summary>
        public Button FindPortButton(ushort nId)
        {
            Button btn = null;
            foreach (Button b in from Control btnCtrl in toolStripContainer1.ContentPanel.Controls select btnCtrl as Button into b where b != null where b.Name[0] == 'B' select b)
            {
                        PortConfig pc = (PortConfig)b.Tag;
                       if (pc != null)
                           if (nId == pc.Uid)
                           {
                               btn = b;
                               break;
                           }
                   }
            return m_config.m_portList.Count > 0 ? btn : null;
        }

        /// <summary>
        /// Returns the first 'P'-named control whose Tag Uid matches, or null when the config has
        /// no pipes or nothing matches.
        /// </summary>
        public Label FindPipeLabel(ushort nId)
        {
            return m_config.m_pipeList.Count > 0 ? (from Control c in toolStripContainer1.ContentPanel.Controls where c.Name[0] == 'P' select new { c, p=(PipeConfig)c.Tag} into c
                                                           where nId == c.p.Uid select (Label)c.c).FirstOrDefault() : null;
        }

        private void tsNewPort_Click(object sender, EventArgs e)
        {
            NewPortDlg dlg = new NewPortDlg();
            if(dlg.ShowDialog() == DialogResult.OK)
            {
                // The hub's reply comes back through CommandResp, which applies it to the config.
                m_port.NewPort(dlg.m_params, CommandResp);                
            }
        }

        private void tsDeletePort_Click(object sender, EventArgs e)
        {
            IPortConfig port = m_config.FindPortFromId(m_config.SelectedPort);
            if( port == null )
                return;

            if (MessageBox.Show("Are you sure you wish to Delete " + port.Name + " Port?", "Delete Port", MessageBoxButtons.OKCancel) != DialogResult.OK) return;
            // After the delete, a fresh config request is sent.
            m_port.DeletePort(m_config.SelectedPort, CommandResp);
            m_port.GetConfig(null);
        }

        /// <summary>
        /// A selected port takes precedence; the pipe is applied only when no port is selected.
        /// </summary>
        void IWrappedPage.Apply()
        {
            if (m_config.SelectedPort > 0)
                m_config.FireApplyPortConfig();
            else if (m_config.SelectedPipe > 0)
                m_config.FireApplyPipeConfig();
        }

        void IWrappedPage.Reset()
        {
        }

        void IWrappedPage.CancelChanges()
        {
        }

        bool IWrappedPage.IsApplyValid()
        {
            // Apply is offered only while a port is selected, even though Apply itself can also
            // act on a pipe.
            return m_config.SelectedPort > 0;
        }

        bool IWrappedPage.IsResetValid()
        {
            return false;
        }

        bool IWrappedPage.ShowSidePage()
        {
            return true;
        }

        private void tsbAddPipe_Click(object sender, EventArgs e)
        {
            NewPipeDlg dlg = new NewPipeDlg();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_port.NewPipe(dlg.m_params, CommandResp);
            }
        }

        private void tsbDeletePipe_Click(object sender, EventArgs e)
        {
            PipeConfig pipe = m_config.FindPipeFromId(m_config.SelectedPipe);
            if (pipe == null)
                return;

            if (MessageBox.Show("Are you sure you wish to Delete " + pipe.Name + " Pipe?", "Delete Pipe", MessageBoxButtons.OKCancel) != DialogResult.OK) 
                return;

            m_port.DeletePipe(m_config.SelectedPipe, CommandResp);
            m_port.GetConfig(null);
        }

        private void ucFeeds_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                m_tmAnimate.Start();
            }
        }

        /// <summary>
        /// Adds a server port named from the viewer count, e.g. a count of 3 gives "_Mon04". The
        /// leading underscore keeps it hidden unless m_bShowHubPorts is set.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            NewPortCmdParams p = new NewPortCmdParams
                                 {
                                     m_sName = $"_Mon{m_config.m_nViewerCount + 1:D2}",
                                     m_sFormat = "A5",
                                     m_sType = "Server"
                                 };
            m_port.NewPort(p, CommandResp);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The buttons laid out here exist only at design time; UpdateDisplay clears the panel and
        /// adds its own buttons. imgLights index order is what PortStatusUpdated and the initial
        /// image 0 rely on.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcFeeds));
            toolStripContainer1 = new ToolStripContainer();
            button7 = new Button();
            button6 = new Button();
            button5 = new Button();
            button4 = new Button();
            button3 = new Button();
            button2 = new Button();
            button1 = new Button();
            toolStrip1 = new ToolStrip();
            tsNewPort = new ToolStripButton();
            tsbAddPipe = new ToolStripButton();
            toolStripButton3 = new ToolStripButton();
            tsDeletePort = new ToolStripButton();
            tsbDeletePipe = new ToolStripButton();
            imgLights = new ImageList(components);
            toolStripContainer1.ContentPanel.SuspendLayout();
            toolStripContainer1.LeftToolStripPanel.SuspendLayout();
            toolStripContainer1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // toolStripContainer1
            // 
            toolStripContainer1.ContentPanel.Controls.Add(button7);
            toolStripContainer1.ContentPanel.Controls.Add(button6);
            toolStripContainer1.ContentPanel.Controls.Add(button5);
            toolStripContainer1.ContentPanel.Controls.Add(button4);
            toolStripContainer1.ContentPanel.Controls.Add(button3);
            toolStripContainer1.ContentPanel.Controls.Add(button2);
            toolStripContainer1.ContentPanel.Controls.Add(button1);
            toolStripContainer1.ContentPanel.Size = new Size(386, 399);
            toolStripContainer1.ContentPanel.Paint += toolStripContainer1_ContentPanel_Paint;
            toolStripContainer1.Dock = DockStyle.Fill;
            toolStripContainer1.LeftToolStripPanel.Controls.Add(toolStrip1);
            toolStripContainer1.Location = new Point(0, 0);
            toolStripContainer1.Name = "toolStripContainer1";
            toolStripContainer1.Size = new Size(452, 424);
            toolStripContainer1.TabIndex = 0;
            toolStripContainer1.Text = "toolStripContainer1";
            // 
            // button7
            // 
            button7.Location = new Point(264, 285);
            button7.Name = "button7";
            button7.Size = new Size(72, 59);
            button7.TabIndex = 6;
            button7.Text = "Ranger\r\nIR";
            button7.UseVisualStyleBackColor = true;
            // 
            // button6
            // 
            button6.Location = new Point(264, 90);
            button6.Name = "button6";
            button6.Size = new Size(72, 59);
            button6.TabIndex = 5;
            button6.Text = "Ranger\r\nGGA";
            button6.UseVisualStyleBackColor = true;
            // 
            // button5
            // 
            button5.Location = new Point(264, 155);
            button5.Name = "button5";
            button5.Size = new Size(72, 59);
            button5.TabIndex = 4;
            button5.Text = "Ranger\r\nTSS2";
            button5.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            button4.Location = new Point(264, 220);
            button4.Name = "button4";
            button4.Size = new Size(72, 59);
            button4.TabIndex = 3;
            button4.Text = "Ranger\r\nINGGA";
            button4.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            button3.Location = new Point(114, 31);
            button3.Name = "button3";
            button3.Size = new Size(68, 52);
            button3.TabIndex = 2;
            button3.Text = "GPS";
            button3.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            button2.Location = new Point(20, 31);
            button2.Name = "button2";
            button2.Size = new Size(65, 53);
            button2.TabIndex = 1;
            button2.Text = "DP Feed";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            button1.AccessibleRole = AccessibleRole.None;
            button1.BackColor = SystemColors.ControlDark;
            button1.FlatStyle = FlatStyle.Popup;
            button1.Image = (Image)resources.GetObject("button1.Image");
            button1.ImageAlign = ContentAlignment.TopCenter;
            button1.Location = new Point(94, 123);
            button1.Name = "button1";
            button1.Size = new Size(75, 72);
            button1.TabIndex = 0;
            button1.Text = "SPRINT";
            button1.TextAlign = ContentAlignment.BottomCenter;
            button1.TextImageRelation = TextImageRelation.ImageAboveText;
            button1.UseVisualStyleBackColor = false;
            // 
            // toolStrip1
            // 
            toolStrip1.Dock = DockStyle.None;
            // The left panel stands it on end under .NET; Mono leaves that to the strip.
            toolStrip1.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            toolStrip1.Items.AddRange(new ToolStripItem[] { tsNewPort, tsbAddPipe, toolStripButton3, tsDeletePort, tsbDeletePipe });
            toolStrip1.Location = new Point(0, 3);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(66, 290);
            toolStrip1.TabIndex = 0;
            // 
            // tsNewPort
            // 
            tsNewPort.Image = (Image)resources.GetObject("tsNewPort.Image");
            tsNewPort.ImageScaling = ToolStripItemImageScaling.None;
            tsNewPort.ImageTransparentColor = Color.Magenta;
            tsNewPort.Name = "tsNewPort";
            tsNewPort.Size = new Size(64, 49);
            tsNewPort.Text = "Add Port";
            tsNewPort.TextImageRelation = TextImageRelation.ImageAboveText;
            tsNewPort.Click += tsNewPort_Click;
            // 
            // tsbAddPipe
            // 
            tsbAddPipe.Image = (Image)resources.GetObject("tsbAddPipe.Image");
            tsbAddPipe.ImageScaling = ToolStripItemImageScaling.None;
            tsbAddPipe.ImageTransparentColor = Color.Magenta;
            tsbAddPipe.Name = "tsbAddPipe";
            tsbAddPipe.Size = new Size(64, 49);
            tsbAddPipe.Text = "Add Pipe";
            tsbAddPipe.TextImageRelation = TextImageRelation.ImageAboveText;
            tsbAddPipe.Click += tsbAddPipe_Click;
            // 
            // toolStripButton3
            // 
            toolStripButton3.Image = (Image)resources.GetObject("toolStripButton3.Image");
            toolStripButton3.ImageScaling = ToolStripItemImageScaling.None;
            toolStripButton3.ImageTransparentColor = Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new Size(64, 49);
            toolStripButton3.Text = "Add Graph";
            toolStripButton3.TextImageRelation = TextImageRelation.ImageAboveText;
            toolStripButton3.Click += toolStripButton3_Click;
            // 
            // tsDeletePort
            // 
            tsDeletePort.Image = (Image)resources.GetObject("tsDeletePort.Image");
            tsDeletePort.ImageScaling = ToolStripItemImageScaling.None;
            tsDeletePort.ImageTransparentColor = Color.Magenta;
            tsDeletePort.Name = "tsDeletePort";
            tsDeletePort.Size = new Size(64, 49);
            tsDeletePort.Text = "Delete Port";
            tsDeletePort.TextImageRelation = TextImageRelation.ImageAboveText;
            tsDeletePort.Click += tsDeletePort_Click;
            // 
            // tsbDeletePipe
            // 
            tsbDeletePipe.Image = (Image)resources.GetObject("tsbDeletePipe.Image");
            tsbDeletePipe.ImageAlign = ContentAlignment.TopCenter;
            tsbDeletePipe.ImageScaling = ToolStripItemImageScaling.None;
            tsbDeletePipe.ImageTransparentColor = Color.Magenta;
            tsbDeletePipe.Name = "tsbDeletePipe";
            tsbDeletePipe.Size = new Size(64, 49);
            tsbDeletePipe.Text = "Delete Pipe";
            tsbDeletePipe.TextImageRelation = TextImageRelation.ImageAboveText;
            tsbDeletePipe.Click += tsbDeletePipe_Click;
            // 
            // imgLights
            // 
            imgLights.ImageStream = (ImageListStreamer)resources.GetObject("imgLights.ImageStream");
            imgLights.TransparentColor = Color.Transparent;
            imgLights.Images.SetKeyName(0, "red.ico");
            imgLights.Images.SetKeyName(1, "amber.ico");
            imgLights.Images.SetKeyName(2, "green.ico");
            imgLights.Images.SetKeyName(3, "green_nx.ico");
            imgLights.Images.SetKeyName(4, "green_tx.ico");
            imgLights.Images.SetKeyName(5, "green_rx.ico");
            // 
            // UcFeeds
            // 
            AccessibleName = "SPRINT Feeds";
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(toolStripContainer1);
            Name = "UcFeeds";
            Size = new Size(452, 424);
            Load += ucFeeds_Load;
            VisibleChanged += ucFeeds_VisibleChanged;
            toolStripContainer1.ContentPanel.ResumeLayout(false);
            toolStripContainer1.LeftToolStripPanel.ResumeLayout(false);
            toolStripContainer1.LeftToolStripPanel.PerformLayout();
            toolStripContainer1.ResumeLayout(false);
            toolStripContainer1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
