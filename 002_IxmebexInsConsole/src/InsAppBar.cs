/*
 * Runs a desktop toolbar docked to a screen edge, with one indicator button per hub port and
 * buttons that open the network window, the SPRINT window and a new chart. On load it subscribes
 * to three feeds: hub port status reports, hub config changes and system config changes. A config
 * change rebuilds the port buttons on the UI thread. A status report marshals itself to the UI
 * thread and swaps the matching button's indicator image. Closing the bar saves settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ShellLib;
using Ixmebex.FeedPages;
using Ixmebex.HubComms;
using Ixmebex.HubConfig;
using Ixmebex.PageInterfaces;
using Ixmebex.InsHubCmd;
using HubConfigMain = Ixmebex.FeedPages.HubConfigMain;

namespace Ixmebex.InsConsole
{
	public class InsAppBar : ApplicationDesktopToolbar
	{
		/// <summary>
		/// Created with the bar and first shown in Load; m_bHubVisible and the Network button's
		/// check track whether it is open.
		/// </summary>
		private readonly InsMain m_fmHub = new InsMain(null);
		private readonly LSConfig m_fmLS = new LSConfig();

		private bool m_bHubVisible;
		private HubConfigMain m_config;

		/// <summary>
		/// Port buttons now in the bar; UpdateDisplay removes and rebuilds them on each config
		/// change.
		/// </summary>
		private readonly List<ToolStripItem> m_tsBtnPorts = new List<ToolStripItem>();

		private ContextMenuStrip m_ctmDocking;
		private ToolStripMenuItem m_tsmLeft;
		private ToolStripMenuItem m_tsmRight;
		private ToolStripMenuItem m_tsmTop;
		private ToolStripMenuItem m_tsmBottom;
		private ToolStrip m_tsBar;
		private ToolStripLabel m_tsType;
		private ToolStripSeparator m_toolStripSeparator1;
		private ToolStripSeparator m_toolStripSeparator2;
		private ToolStripLabel m_tsStatus;
		private ToolStripSeparator m_toolStripSeparator3;
		private ToolStripButton m_tsBtnChart;
		private ToolStripButton m_tsBtnHubCfg;
		private ToolStripButton m_tsBtnLodestar;
		private ImageList m_imgIndicators;
		private ImageList m_imgLodestars;
		private IContainer components;

		public InsAppBar()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InsAppBar));
			this.m_ctmDocking = new ContextMenuStrip(this.components);
			this.m_tsmLeft = new ToolStripMenuItem();
			this.m_tsmRight = new ToolStripMenuItem();
			this.m_tsmTop = new ToolStripMenuItem();
			this.m_tsmBottom = new ToolStripMenuItem();
			this.m_tsBar = new ToolStrip();
			this.m_tsType = new ToolStripLabel();
			this.m_toolStripSeparator1 = new ToolStripSeparator();
			this.m_toolStripSeparator2 = new ToolStripSeparator();
			this.m_tsStatus = new ToolStripLabel();
			this.m_toolStripSeparator3 = new ToolStripSeparator();
			this.m_tsBtnChart = new ToolStripButton();
			this.m_tsBtnHubCfg = new ToolStripButton();
			this.m_tsBtnLodestar = new ToolStripButton();
			this.m_imgIndicators = new ImageList(this.components);
			this.m_imgLodestars = new ImageList(this.components);
			this.m_ctmDocking.SuspendLayout();
			this.m_tsBar.SuspendLayout();
			this.SuspendLayout();
			//
			// m_ctmDocking
			//
			this.m_ctmDocking.Items.AddRange(new ToolStripItem[] {
				this.m_tsmLeft,
				this.m_tsmRight,
				this.m_tsmTop,
				this.m_tsmBottom});
			this.m_ctmDocking.Name = "m_ctmDocking";
			this.m_ctmDocking.Size = new Size(120, 92);
			//
			// m_tsmLeft
			//
			this.m_tsmLeft.Name = "m_tsmLeft";
			this.m_tsmLeft.Size = new Size(119, 22);
			this.m_tsmLeft.Text = "Left";
			this.m_tsmLeft.Click += new EventHandler(this.tsmLeft_Click);
			//
			// m_tsmRight
			//
			this.m_tsmRight.Name = "m_tsmRight";
			this.m_tsmRight.Size = new Size(119, 22);
			this.m_tsmRight.Text = "Right";
			this.m_tsmRight.Click += new EventHandler(this.tsmRight_Click);
			//
			// m_tsmTop
			//
			this.m_tsmTop.Name = "m_tsmTop";
			this.m_tsmTop.Size = new Size(119, 22);
			this.m_tsmTop.Text = "Top";
			this.m_tsmTop.Click += new EventHandler(this.tsmTop_Click);
			//
			// m_tsmBottom
			//
			this.m_tsmBottom.Name = "m_tsmBottom";
			this.m_tsmBottom.Size = new Size(119, 22);
			this.m_tsmBottom.Text = "Bottom";
			this.m_tsmBottom.Click += new EventHandler(this.tsmBottom_Click);
			//
			// m_tsBar
			//
			this.m_tsBar.Dock = DockStyle.Fill;
			this.m_tsBar.GripStyle = ToolStripGripStyle.Hidden;
			this.m_tsBar.Items.AddRange(new ToolStripItem[] {
				this.m_tsType,
				this.m_toolStripSeparator1,
				this.m_toolStripSeparator2,
				this.m_tsStatus,
				this.m_toolStripSeparator3,
				this.m_tsBtnChart,
				this.m_tsBtnHubCfg,
				this.m_tsBtnLodestar});
			this.m_tsBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.m_tsBar.Location = new Point(0, 0);
			this.m_tsBar.Name = "m_tsBar";
			this.m_tsBar.Size = new Size(256, 52);
			this.m_tsBar.TabIndex = 1;
			this.m_tsBar.Text = "toolStrip1";
			//
			// m_tsType
			//
			this.m_tsType.ImageScaling = ToolStripItemImageScaling.None;
			this.m_tsType.Name = "m_tsType";
			this.m_tsType.Size = new Size(34, 49);
			this.m_tsType.Text = "AHRS";
			//
			// m_toolStripSeparator1
			//
			this.m_toolStripSeparator1.Name = "m_toolStripSeparator1";
			this.m_toolStripSeparator1.Size = new Size(6, 52);
			//
			// m_toolStripSeparator2
			//
			this.m_toolStripSeparator2.Name = "m_toolStripSeparator2";
			this.m_toolStripSeparator2.Size = new Size(6, 52);
			//
			// m_tsStatus
			//
			this.m_tsStatus.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.m_tsStatus.Name = "m_tsStatus";
			this.m_tsStatus.RightToLeft = RightToLeft.No;
			this.m_tsStatus.Size = new Size(42, 49);
			this.m_tsStatus.Text = "Status:";
			//
			// m_toolStripSeparator3
			//
			this.m_toolStripSeparator3.Name = "m_toolStripSeparator3";
			this.m_toolStripSeparator3.Size = new Size(6, 52);
			//
			// m_tsBtnChart
			//
			this.m_tsBtnChart.Image = (Image)resources.GetObject("tsBtnChart.Image");
			this.m_tsBtnChart.ImageScaling = ToolStripItemImageScaling.None;
			this.m_tsBtnChart.ImageTransparentColor = Color.Magenta;
			this.m_tsBtnChart.Name = "m_tsBtnChart";
			this.m_tsBtnChart.Size = new Size(40, 49);
			this.m_tsBtnChart.Text = "Graph";
			this.m_tsBtnChart.TextImageRelation = TextImageRelation.ImageAboveText;
			this.m_tsBtnChart.ToolTipText = "Display Time Series Chart";
			this.m_tsBtnChart.Click += new EventHandler(this.tsBtnChart_Click);
			//
			// m_tsBtnHubCfg
			//
			this.m_tsBtnHubCfg.Image = (Image)resources.GetObject("tsBtnHubCfg.Image");
			this.m_tsBtnHubCfg.ImageScaling = ToolStripItemImageScaling.None;
			this.m_tsBtnHubCfg.ImageTransparentColor = Color.Magenta;
			this.m_tsBtnHubCfg.Name = "m_tsBtnHubCfg";
			this.m_tsBtnHubCfg.Size = new Size(51, 49);
			this.m_tsBtnHubCfg.Text = "Network";
			this.m_tsBtnHubCfg.TextImageRelation = TextImageRelation.ImageAboveText;
			this.m_tsBtnHubCfg.Click += new EventHandler(this.tsBtnHubCfg_Click);
			//
			// m_tsBtnLodestar
			//
			this.m_tsBtnLodestar.Image = (Image)resources.GetObject("tsBtnLodestar.Image");
			this.m_tsBtnLodestar.ImageScaling = ToolStripItemImageScaling.None;
			this.m_tsBtnLodestar.ImageTransparentColor = Color.Magenta;
			this.m_tsBtnLodestar.Name = "m_tsBtnLodestar";
			this.m_tsBtnLodestar.Size = new Size(53, 49);
			this.m_tsBtnLodestar.Text = "SPRINT";
			this.m_tsBtnLodestar.TextImageRelation = TextImageRelation.ImageAboveText;
			this.m_tsBtnLodestar.Click += new EventHandler(this.tsBtnLodestar_Click);
			//
			// m_imgIndicators
			//
			this.m_imgIndicators.ImageStream = (ImageListStreamer)resources.GetObject("imgIndicators.ImageStream");
			this.m_imgIndicators.TransparentColor = Color.Transparent;
			this.m_imgIndicators.Images.SetKeyName(0, "red.ico");
			this.m_imgIndicators.Images.SetKeyName(1, "amber.ico");
			this.m_imgIndicators.Images.SetKeyName(2, "green.ico");
			this.m_imgIndicators.Images.SetKeyName(3, "green_nx.ico");
			this.m_imgIndicators.Images.SetKeyName(4, "green_tx.ico");
			this.m_imgIndicators.Images.SetKeyName(5, "green_rx.ico");
			//
			// m_imgLodestars
			//
			this.m_imgLodestars.ImageStream = (ImageListStreamer)resources.GetObject("imgLodestars.ImageStream");
			this.m_imgLodestars.TransparentColor = Color.Transparent;
			this.m_imgLodestars.Images.SetKeyName(0, "Lodestar_subsea.ico");
			this.m_imgLodestars.Images.SetKeyName(1, "Lodestar_sfc.ico");
			//
			// InsAppBar
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoValidate = AutoValidate.EnableAllowFocusChange;
			this.ClientSize = new Size(256, 52);
			this.ContextMenuStrip = this.m_ctmDocking;
			this.Controls.Add(this.m_tsBar);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InsAppBar";
			this.Text = "SPRINT Dashboard";
			this.Load += new EventHandler(this.InsAppBar_Load);
			this.FormClosing += new FormClosingEventHandler(this.InsAppBar_FormClosing);
			this.m_ctmDocking.ResumeLayout(false);
			this.m_tsBar.ResumeLayout(false);
			this.m_tsBar.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void InsAppBar_Load(object sender, System.EventArgs e)
		{
			Edge = AppBarEdges.Bottom;

			m_tsBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
			m_fmHub.FormClosing += m_fmHub_FormClosing;
			m_fmLS.FormClosing += m_fmLS_FormClosing;

			// m_config must be set here, because PortStatusUpdated and FindPortButton read it.
			m_config = HubConfigMain.GetConfig();
			m_config.SubscribePortStatus(PortStatusUpdated);
			m_config.SubscribeConfigDelegate(ConfigUpdated);

			SystemPage.SystemCfg.SubscribeToListChanged(SysCfgChanged);

			m_fmHub.Show();
			m_bHubVisible = true;
			m_tsBtnHubCfg.Checked = true;

			m_fmLS.Show();

			ShowInTaskbar = false;
			m_fmHub.Tag = this;
			// Hide raises no FormClosing and the SPRINT button was never checked, so a later click
			// shows this window again.
			m_fmLS.Hide();
		}

		private void SysCfgChanged()
		{
			// A null cfg leaves the label as it is, and any exception from the firmware text or
			// image lookup is ignored.
			SystemPage.SystemCfg cfg = SystemPage.SystemCfg.GetCfg();
			try
			{
				if (cfg != null)
				{
					m_tsType.Text = cfg.ConvertFirmware();
					m_tsType.Image = m_imgLodestars.Images[0];
				}
			}
			catch (System.Exception)
			{
			}
		}
		private void ConfigUpdated(IPortConfig pc, PipeDrawer pp)
		{
			// The callback may come from another thread, so the rebuild is posted to the UI thread
			// without waiting.
			BeginInvoke(new GenericPage.PropertyChangedHandler(UpdateDisplay));
		}

		private void UpdateDisplay()
		{
			try
			{
				foreach (ToolStripButton tsb in m_tsBtnPorts)
				{
					m_tsBar.Items.Remove(tsb);
				}
				m_tsBtnPorts.Clear();

				// Ports go between separator1 and separator2 in list order: with the items [type,
				// sep1, sep2], the first port goes in at 2, sep2 shifts to 3 and the next port
				// goes in at 3.
				int nPortPos = m_tsBar.Items.IndexOf(m_toolStripSeparator2);
				bool bLodestar = false;

				m_config.m_portList.ForEach(p =>
				{
					// Names starting with '_' are left out unless m_bShowHubPorts is set; return
					// skips to the next port.
					if (p.Name[0] == '_' && !m_config.m_bShowHubPorts)
					{ return; }	// continue

					// Each button starts with indicator 0 until a status report for its port
					// arrives.
					var tsb = new ToolStripButton(p.Name, m_imgIndicators.Images[0])
					{
						AutoToolTip = true,
						DisplayStyle = ToolStripItemDisplayStyle.Image,
						Tag = p,
						ToolTipText = p.Name
					};
					m_tsBar.Items.Insert(nPortPos, tsb);
					m_tsBtnPorts.Add(tsb);
					nPortPos++;

					if (p.Name == "SPRINT") { bLodestar = true; }
				});

				if (m_fmLS == null && bLodestar)
				{
					m_fmLS?.Show();
					m_tsBtnLodestar.Checked = true;
				}

				// A viewer port that the Graph button made gets its view window.
				Ixmebex.ViewWrapper.VwMain.ShowViews();
			}
			catch (System.Exception)
			{
			}
		}
		private void PortStatusUpdated(HubPortReport ps)
		{
			// Invoke waits for the UI thread, and the report is dropped if the form is disposed or
			// the report is null.
			if (InvokeRequired)
			{
				if (!IsDisposed &&
					!Disposing &&
					ps != null)
				{
					Invoke(new HubConfigMain.UpdatePortStatus(PortStatusUpdated), ps);
				}
			}
			else
			{
				try
				{
					var btn = FindPortButton(ps.m_id);
					// The image is changed only when all six indicator images are loaded.
					if (btn != null && m_imgIndicators.Images.Count == 6)
					{
						btn.Image = m_imgIndicators.Images[(int)ps.GetConnImageIndex()];
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Matches on the Uid of the PortConfig held in each button's Tag, and returns null when
		/// the list is empty or no button matches.
		/// </summary>
		public ToolStripButton FindPortButton(ushort nId)
		{
			if (m_config.m_portList.Count > 0)
			{
				return m_tsBtnPorts
					.Select(c => new { c, p = c.Tag as PortConfig })
					.Where(c => c.p != null && nId == c.p.Uid)
					.Select(c => c.c as ToolStripButton)
					.FirstOrDefault();
			}
			return null;
		}

		private void m_fmHub_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The next Network click shows the window again instead of bringing it to front.
			m_bHubVisible = false;
			m_tsBtnHubCfg.Checked = false;
		}
		private void m_fmLS_FormClosing(object sender, FormClosingEventArgs e)
		{
			m_tsBtnLodestar.Checked = false;
		}

		/// <summary>
		/// Left and right edges stack the items vertically, while top and bottom stack them
		/// horizontally.
		/// </summary>
		private void tsmLeft_Click(object sender, EventArgs e)
		{
			Edge = AppBarEdges.Left;
			m_tsBar.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
		}

		private void tsmRight_Click(object sender, EventArgs e)
		{
			Edge = AppBarEdges.Right;
			m_tsBar.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
		}

		private void tsmTop_Click(object sender, EventArgs e)
		{
			Edge = AppBarEdges.Top;
			m_tsBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
		}

		private void tsmBottom_Click(object sender, EventArgs e)
		{
			Edge = AppBarEdges.Bottom;
			m_tsBar.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
		}

		private void tsBtnHubCfg_Click(object sender, EventArgs e)
		{
			if (m_bHubVisible)
			{
				m_fmHub.BringToFront();
			}
			else
			{
				m_fmHub.Show();
				m_bHubVisible = true;
				m_tsBtnHubCfg.Checked = true;
			}
		}

		private void tsBtnLodestar_Click(object sender, EventArgs e)
		{
			if (m_tsBtnLodestar.Checked)
			{
				m_fmLS.BringToFront();
			}
			else
			{
				m_fmLS.Show();
				m_tsBtnLodestar.Checked = true;
			}
		}

		private void tsBtnChart_Click(object sender, EventArgs e)
		{
			// The name uses the viewer count plus one as two digits, so a count of 3 gives
			// "_Mon04". Its leading '_' keeps it out of the bar unless hub ports are shown.
			var mess = new NewPortCmdParams
			{ m_sName = string.Format("_Mon{0:D2}", m_config.m_nViewerCount + 1),
				m_sFormat = "A5",
				m_sType = "Server"
			};
			ManagementPort.GetPort().NewPort(mess, null);
		}

		private void InsAppBar_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Settings are saved before the base closing handling runs.
			Settings.GetSettings().SaveXml(null);

			OnClosing(e);
		}
	}
}
