using System.Windows.Forms;

namespace Ixmebex.ViewWrapper
{
    partial class UcViewWrap
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Ixmebex.UIControls.GraphTool ucGraphTool1;
        private AxATTITUDED3DLib.AxAttitudeD3D axAttitudeD3D1;
        private PageSetupDialog pageSetupDialog1;
        private SplitContainer splitContainer1;
        private UcRealAttitude ucRealAttitude1;
        private UcVelocity ucVelocity1;
        private UcRollPitch ucRollPitch1;
        private UcDisplacement ucDisplacement1;
        private UcAttitude ucAttitude1;
        private Ixmebex.FeedPages.UcMonitor ucMonitor1;
        private ToolStripContainer toolStripContainer1;
        private StatusStrip statusStrip1;

        private ToolStripDropDownButton tsddDisplay;
        private ToolStripMenuItem monitorToolStripMenuItem;
        private ToolStripMenuItem velocityToolStripMenuItem;
        private ToolStripMenuItem rollPitchToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem attitudeToolStripMenuItem;
        private ToolStripMenuItem realAttitudeToolStripMenuItem;
        private ToolStripStatusLabel tssStatus;

        private TabControl tcViewProperties;
        private TabPage tabPage1;
        private TextBox tbline;
        private TabPage tabPage2;

        private CheckedListBox clbPipeList;
        private Button btnAdd;
        private Button btnDelPipe;
        private ComboBox cmbTgrams;
        private Label label2;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcViewWrap));
            this.axAttitudeD3D1 = new AxATTITUDED3DLib.AxAttitudeD3D();
            this.pageSetupDialog1 = new System.Windows.Forms.PageSetupDialog();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsddDisplay = new System.Windows.Forms.ToolStripDropDownButton();
            this.tssStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.ucMonitor1 = new Ixmebex.FeedPages.UcMonitor();
            this.ucRealAttitude1 = new Ixmebex.ViewWrapper.UcRealAttitude();
            this.ucVelocity1 = new Ixmebex.ViewWrapper.UcVelocity();
            this.ucRollPitch1 = new Ixmebex.ViewWrapper.UcRollPitch();
            this.ucDisplacement1 = new Ixmebex.ViewWrapper.UcDisplacement();
            this.ucAttitude1 = new Ixmebex.ViewWrapper.UcAttitude();
            this.ucGraphTool1 = new Ixmebex.UIControls.GraphTool();
            this.tcViewProperties = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tbline = new System.Windows.Forms.TextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cmbTgrams = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelPipe = new System.Windows.Forms.Button();
            this.clbPipeList = new System.Windows.Forms.CheckedListBox();
            this.monitorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.realAttitudeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.attitudeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.rollPitchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.velocityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.axAttitudeD3D1)).BeginInit();
            this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tcViewProperties.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // axAttitudeD3D1
            // 
            this.axAttitudeD3D1.Enabled = true;
            this.axAttitudeD3D1.Location = new System.Drawing.Point(0, 0);
            this.axAttitudeD3D1.Name = "axAttitudeD3D1";
            this.axAttitudeD3D1.TabIndex = 0;
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.BottomToolStripPanel
            // 
            this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.statusStrip1);
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.AutoScroll = true;
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(566, 419);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(566, 466);
            this.toolStripContainer1.TabIndex = 7;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsddDisplay,
            this.tssStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 0);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(566, 22);
            this.statusStrip1.TabIndex = 0;
            // 
            // tsddDisplay
            // 
            this.tsddDisplay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsddDisplay.Image = ((System.Drawing.Image)(resources.GetObject("tsddDisplay.Image")));
            this.tsddDisplay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsddDisplay.Name = "tsddDisplay";
            this.tsddDisplay.Size = new System.Drawing.Size(148, 20);
            this.tsddDisplay.Text = "toolStripDropDownButton1";
            this.tsddDisplay.Click += new System.EventHandler(this.tsmi_Click);
            // 
            // tssStatus
            // 
            this.tssStatus.Name = "tssStatus";
            this.tssStatus.Size = new System.Drawing.Size(38, 17);
            this.tssStatus.Text = "Status";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.ucMonitor1);
            this.splitContainer1.Panel1.Controls.Add(this.ucRealAttitude1);
            this.splitContainer1.Panel1.Controls.Add(this.ucVelocity1);
            this.splitContainer1.Panel1.Controls.Add(this.ucRollPitch1);
            this.splitContainer1.Panel1.Controls.Add(this.ucDisplacement1);
            this.splitContainer1.Panel1.Controls.Add(this.ucAttitude1);
            this.splitContainer1.Panel1.Controls.Add(this.ucGraphTool1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tcViewProperties);
            this.splitContainer1.Size = new System.Drawing.Size(566, 419);
            this.splitContainer1.SplitterDistance = 236;
            this.splitContainer1.TabIndex = 6;
            // 
            // ucMonitor1
            // 
            this.ucMonitor1.AccessibleName = "Monitor";
            this.ucMonitor1.Location = new System.Drawing.Point(247, 21);
            this.ucMonitor1.Name = "ucMonitor1";
            this.ucMonitor1.Size = new System.Drawing.Size(98, 56);
            this.ucMonitor1.TabIndex = 11;
            // 
            // ucRealAttitude1
            // 
            this.ucRealAttitude1.AccessibleName = "Real Attitude";
            this.ucRealAttitude1.Location = new System.Drawing.Point(158, 88);
            this.ucRealAttitude1.Name = "ucRealAttitude1";
            this.ucRealAttitude1.Size = new System.Drawing.Size(115, 93);
            this.ucRealAttitude1.TabIndex = 10;
            // 
            // ucVelocity1
            // 
            this.ucVelocity1.AccessibleName = "Velocity";
            this.ucVelocity1.Location = new System.Drawing.Point(243, 299);
            this.ucVelocity1.Name = "ucVelocity1";
            this.ucVelocity1.Size = new System.Drawing.Size(137, 82);
            this.ucVelocity1.TabIndex = 9;
            // 
            // ucRollPitch1
            // 
            this.ucRollPitch1.AccessibleName = "Roll and Pitch";
            this.ucRollPitch1.Location = new System.Drawing.Point(166, 200);
            this.ucRollPitch1.Name = "ucRollPitch1";
            this.ucRollPitch1.Size = new System.Drawing.Size(108, 112);
            this.ucRollPitch1.TabIndex = 8;
            // 
            // ucDisplacement1
            // 
            this.ucDisplacement1.AccessibleName = "Displacement";
            this.ucDisplacement1.Location = new System.Drawing.Point(-22, 201);
            this.ucDisplacement1.Name = "ucDisplacement1";
            this.ucDisplacement1.Size = new System.Drawing.Size(134, 112);
            this.ucDisplacement1.TabIndex = 7;
            // 
            // ucAttitude1
            // 
            this.ucAttitude1.AccessibleName = "Attitude";
            this.ucAttitude1.Location = new System.Drawing.Point(-24, 77);
            this.ucAttitude1.Name = "ucAttitude1";
            this.ucAttitude1.Size = new System.Drawing.Size(123, 105);
            this.ucAttitude1.TabIndex = 6;
            // 
            // ucGraphTool1
            // 
            this.ucGraphTool1.AccessibleName = "Graph";
            this.ucGraphTool1.BackColor = System.Drawing.Color.Black;
            this.ucGraphTool1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucGraphTool1.Location = new System.Drawing.Point(0, 0);
            this.ucGraphTool1.Name = "ucGraphTool1";
            this.ucGraphTool1.Size = new System.Drawing.Size(566, 236);
            this.ucGraphTool1.TabIndex = 8;
            // 
            // tcViewProperties
            // 
            this.tcViewProperties.Appearance = System.Windows.Forms.TabAppearance.Buttons;
            this.tcViewProperties.Controls.Add(this.tabPage1);
            this.tcViewProperties.Controls.Add(this.tabPage2);
            this.tcViewProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcViewProperties.Location = new System.Drawing.Point(0, 0);
            this.tcViewProperties.Multiline = true;
            this.tcViewProperties.Name = "tcViewProperties";
            this.tcViewProperties.SelectedIndex = 0;
            this.tcViewProperties.Size = new System.Drawing.Size(566, 179);
            this.tcViewProperties.TabIndex = 13;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.tbline);
            this.tabPage1.Location = new System.Drawing.Point(4, 25);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(558, 150);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Message Detail";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // tbline
            // 
            this.tbline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbline.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbline.Location = new System.Drawing.Point(3, 3);
            this.tbline.Multiline = true;
            this.tbline.Name = "tbline";
            this.tbline.Size = new System.Drawing.Size(552, 144);
            this.tbline.TabIndex = 13;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cmbTgrams);
            this.tabPage2.Controls.Add(this.label2);
            this.tabPage2.Controls.Add(this.btnAdd);
            this.tabPage2.Controls.Add(this.btnDelPipe);
            this.tabPage2.Controls.Add(this.clbPipeList);
            this.tabPage2.Location = new System.Drawing.Point(4, 25);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(558, 150);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Inputs";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cmbTgrams
            // 
            this.cmbTgrams.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTgrams.FormattingEnabled = true;
            this.cmbTgrams.Location = new System.Drawing.Point(6, 19);
            this.cmbTgrams.Name = "cmbTgrams";
            this.cmbTgrams.Size = new System.Drawing.Size(280, 21);
            this.cmbTgrams.TabIndex = 21;
            this.cmbTgrams.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            this.cmbTgrams.DropDown += new System.EventHandler(this.cmbTgrams_DropDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 20;
            this.label2.Text = "Telegram List:";
            // 
            // btnAdd
            // 
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(6, 54);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(69, 29);
            this.btnAdd.TabIndex = 14;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelPipe
            // 
            this.btnDelPipe.Enabled = false;
            this.btnDelPipe.Location = new System.Drawing.Point(6, 89);
            this.btnDelPipe.Name = "btnDelPipe";
            this.btnDelPipe.Size = new System.Drawing.Size(69, 29);
            this.btnDelPipe.TabIndex = 13;
            this.btnDelPipe.Text = "Delete";
            this.btnDelPipe.UseVisualStyleBackColor = true;
            this.btnDelPipe.Click += new System.EventHandler(this.btnDelPipe_Click);
            // 
            // clbPipeList
            // 
            this.clbPipeList.FormattingEnabled = true;
            this.clbPipeList.Location = new System.Drawing.Point(81, 57);
            this.clbPipeList.Name = "clbPipeList";
            this.clbPipeList.Size = new System.Drawing.Size(205, 64);
            this.clbPipeList.TabIndex = 12;
            this.clbPipeList.SelectedIndexChanged += new System.EventHandler(this.cmb_SelectedIndexChanged);
            this.clbPipeList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbPipeList_ItemCheck);
            // 
            // monitorToolStripMenuItem
            // 
            this.monitorToolStripMenuItem.Name = "monitorToolStripMenuItem";
            this.monitorToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // realAttitudeToolStripMenuItem
            // 
            this.realAttitudeToolStripMenuItem.Name = "realAttitudeToolStripMenuItem";
            this.realAttitudeToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // attitudeToolStripMenuItem
            // 
            this.attitudeToolStripMenuItem.Name = "attitudeToolStripMenuItem";
            this.attitudeToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(32, 19);
            // 
            // rollPitchToolStripMenuItem
            // 
            this.rollPitchToolStripMenuItem.Name = "rollPitchToolStripMenuItem";
            this.rollPitchToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // velocityToolStripMenuItem
            // 
            this.velocityToolStripMenuItem.Name = "velocityToolStripMenuItem";
            this.velocityToolStripMenuItem.Size = new System.Drawing.Size(32, 19);
            // 
            // UcViewWrap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "UcViewWrap";
            this.Size = new System.Drawing.Size(566, 466);
            ((System.ComponentModel.ISupportInitialize)(this.axAttitudeD3D1)).EndInit();
            this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tcViewProperties.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
