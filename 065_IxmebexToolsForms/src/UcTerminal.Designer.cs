namespace Ixmebex.ToolsForms
{
    partial class UcTerminal
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            XPTable.Models.DataSourceColumnBinder dataSourceColumnBinder1 = new XPTable.Models.DataSourceColumnBinder();
            XPTable.Renderers.DragDropRenderer dragDropRenderer1 = new XPTable.Renderers.DragDropRenderer();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcTerminal));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.xtbTerminal = new XPTable.Models.Table();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.txtColTimeStamp = new XPTable.Models.TextColumn();
            this.txtColMessage = new XPTable.Models.TextColumn();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.pan = new System.Windows.Forms.Panel();
            this.m_btnPlay = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tbFilter = new System.Windows.Forms.TextBox();
            this.m_tbnBrowse = new System.Windows.Forms.Button();
            this.m_tbFileLocation = new System.Windows.Forms.TextBox();
            this.m_btnWriteToFile = new System.Windows.Forms.Button();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.cbCommandMode = new System.Windows.Forms.CheckBox();
            this.btnBinFile = new System.Windows.Forms.Button();
            this.btnLoad = new System.Windows.Forms.Button();
            this.tbCmd = new System.Windows.Forms.TextBox();
            this.ilConnectionStatus = new System.Windows.Forms.ImageList(this.components);
            this.ofdLoadFile = new System.Windows.Forms.OpenFileDialog();
            this.ofdUserFolder = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtbTerminal)).BeginInit();
            this.pan.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            this.splitContainer1.Panel1.Controls.Add(this.pan);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(517, 385);
            this.splitContainer1.SplitterDistance = 321;
            this.splitContainer1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.xtbTerminal);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(517, 289);
            this.panel1.TabIndex = 3;
            // 
            // xtbTerminal
            // 
            this.xtbTerminal.BorderColor = System.Drawing.Color.Black;
            this.xtbTerminal.ColumnModel = this.columnModel1;
            this.xtbTerminal.DataMember = null;
            this.xtbTerminal.DataSourceColumnBinder = dataSourceColumnBinder1;
            this.xtbTerminal.Dock = System.Windows.Forms.DockStyle.Fill;
            dragDropRenderer1.ForeColor = System.Drawing.Color.Red;
            this.xtbTerminal.DragDropRenderer = dragDropRenderer1;
            this.xtbTerminal.EnableWordWrap = true;
            this.xtbTerminal.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xtbTerminal.FullRowSelect = true;
            this.xtbTerminal.GridLines = XPTable.Models.GridLines.Both;
            this.xtbTerminal.GridLinesContrainedToData = false;
            this.xtbTerminal.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.xtbTerminal.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.xtbTerminal.Location = new System.Drawing.Point(0, 0);
            this.xtbTerminal.MultiSelect = true;
            this.xtbTerminal.Name = "xtbTerminal";
            this.xtbTerminal.NoItemsText = "There are no commands received from the SPRINT";
            this.xtbTerminal.SelectionStyle = XPTable.Models.SelectionStyle.Grid;
            this.xtbTerminal.Size = new System.Drawing.Size(517, 289);
            this.xtbTerminal.TabIndex = 1;
            this.xtbTerminal.TableModel = this.tableModel1;
            this.xtbTerminal.Text = "table1";
            this.xtbTerminal.UnfocusedBorderColor = System.Drawing.Color.Black;
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.txtColTimeStamp,
            this.txtColMessage});
            // 
            // txtColTimeStamp
            // 
            this.txtColTimeStamp.Editable = false;
            this.txtColTimeStamp.IsTextTrimmed = false;
            this.txtColTimeStamp.Selectable = false;
            this.txtColTimeStamp.Sortable = false;
            this.txtColTimeStamp.Text = "Timestamp";
            this.txtColTimeStamp.Width = 120;
            // 
            // txtColMessage
            // 
            this.txtColMessage.Editable = false;
            this.txtColMessage.IsTextTrimmed = false;
            this.txtColMessage.Selectable = false;
            this.txtColMessage.Sortable = false;
            this.txtColMessage.Text = "Message";
            this.txtColMessage.Width = 500;
            // 
            // pan
            // 
            this.pan.BackColor = System.Drawing.Color.Transparent;
            this.pan.Controls.Add(this.m_btnPlay);
            this.pan.Controls.Add(this.label1);
            this.pan.Controls.Add(this.m_tbFilter);
            this.pan.Controls.Add(this.m_tbnBrowse);
            this.pan.Controls.Add(this.m_tbFileLocation);
            this.pan.Controls.Add(this.m_btnWriteToFile);
            this.pan.Dock = System.Windows.Forms.DockStyle.Top;
            this.pan.Location = new System.Drawing.Point(0, 0);
            this.pan.Name = "pan";
            this.pan.Size = new System.Drawing.Size(517, 32);
            this.pan.TabIndex = 2;
            // 
            // m_btnPlay
            // 
            this.m_btnPlay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_btnPlay.BackColor = System.Drawing.Color.Transparent;
            this.m_btnPlay.BackgroundImage = ToolsForms.Properties.Resources.button_red_pause;
            this.m_btnPlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_btnPlay.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btnPlay.Location = new System.Drawing.Point(493, 7);
            this.m_btnPlay.Name = "m_btnPlay";
            this.m_btnPlay.Size = new System.Drawing.Size(21, 21);
            this.m_btnPlay.TabIndex = 13;
            this.m_btnPlay.UseVisualStyleBackColor = false;
            this.m_btnPlay.Click += new System.EventHandler(this.m_btnPlay_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(351, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Highlight:";
            // 
            // m_tbFilter
            // 
            this.m_tbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbFilter.Location = new System.Drawing.Point(408, 8);
            this.m_tbFilter.Name = "m_tbFilter";
            this.m_tbFilter.Size = new System.Drawing.Size(89, 20);
            this.m_tbFilter.TabIndex = 11;
            // 
            // m_tbnBrowse
            // 
            this.m_tbnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbnBrowse.Location = new System.Drawing.Point(318, 7);
            this.m_tbnBrowse.Name = "m_tbnBrowse";
            this.m_tbnBrowse.Size = new System.Drawing.Size(27, 21);
            this.m_tbnBrowse.TabIndex = 10;
            this.m_tbnBrowse.Text = "...";
            this.m_tbnBrowse.UseVisualStyleBackColor = true;
            this.m_tbnBrowse.Click += new System.EventHandler(this.m_tbnBrowse_Click);
            // 
            // m_tbFileLocation
            // 
            this.m_tbFileLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbFileLocation.Location = new System.Drawing.Point(67, 7);
            this.m_tbFileLocation.Name = "m_tbFileLocation";
            this.m_tbFileLocation.ReadOnly = true;
            this.m_tbFileLocation.Size = new System.Drawing.Size(245, 20);
            this.m_tbFileLocation.TabIndex = 9;
            // 
            // m_btnWriteToFile
            // 
            this.m_btnWriteToFile.Location = new System.Drawing.Point(3, 6);
            this.m_btnWriteToFile.Name = "m_btnWriteToFile";
            this.m_btnWriteToFile.Size = new System.Drawing.Size(58, 21);
            this.m_btnWriteToFile.TabIndex = 8;
            this.m_btnWriteToFile.Text = "To File";
            this.m_btnWriteToFile.UseVisualStyleBackColor = true;
            this.m_btnWriteToFile.Click += new System.EventHandler(this.m_btnWriteToFile_Click);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.cbCommandMode);
            this.splitContainer2.Panel2.Controls.Add(this.btnBinFile);
            this.splitContainer2.Panel2.Controls.Add(this.btnLoad);
            this.splitContainer2.Panel2.Controls.Add(this.tbCmd);
            this.splitContainer2.Size = new System.Drawing.Size(517, 60);
            this.splitContainer2.SplitterDistance = 103;
            this.splitContainer2.TabIndex = 0;
            // 
            // cbCommandMode
            // 
            this.cbCommandMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCommandMode.AutoSize = true;
            this.cbCommandMode.Enabled = false;
            this.cbCommandMode.Location = new System.Drawing.Point(304, 37);
            this.cbCommandMode.Name = "cbCommandMode";
            this.cbCommandMode.Size = new System.Drawing.Size(103, 17);
            this.cbCommandMode.TabIndex = 4;
            this.cbCommandMode.Text = "Command Mode";
            this.cbCommandMode.UseVisualStyleBackColor = true;
            this.cbCommandMode.Visible = false;
            this.cbCommandMode.CheckedChanged += new System.EventHandler(this.cbCommandMode_CheckedChanged);
            // 
            // btnBinFile
            // 
            this.btnBinFile.Location = new System.Drawing.Point(101, 31);
            this.btnBinFile.Name = "btnBinFile";
            this.btnBinFile.Size = new System.Drawing.Size(92, 27);
            this.btnBinFile.TabIndex = 3;
            this.btnBinFile.Text = "Load Binary File";
            this.btnBinFile.UseVisualStyleBackColor = true;
            this.btnBinFile.Visible = false;
            this.btnBinFile.Click += new System.EventHandler(this.btnBinFile_Click);
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(3, 31);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(92, 27);
            this.btnLoad.TabIndex = 1;
            this.btnLoad.Text = "Load File";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // tbCmd
            // 
            this.tbCmd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCmd.Location = new System.Drawing.Point(0, 0);
            this.tbCmd.Name = "tbCmd";
            this.tbCmd.Size = new System.Drawing.Size(407, 20);
            this.tbCmd.TabIndex = 0;
            this.tbCmd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbCmd_KeyPress);
            // 
            // ilConnectionStatus
            // 
            this.ilConnectionStatus.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilConnectionStatus.ImageStream")));
            this.ilConnectionStatus.TransparentColor = System.Drawing.Color.Transparent;
            this.ilConnectionStatus.Images.SetKeyName(0, "red.ico");
            this.ilConnectionStatus.Images.SetKeyName(1, "amber.ico");
            this.ilConnectionStatus.Images.SetKeyName(2, "green.ico");
            // 
            // ofdUserFolder
            // 
            this.ofdUserFolder.CheckFileExists = false;
            this.ofdUserFolder.FileName = "(Get Folder)";
            this.ofdUserFolder.Filter = "Folder | *.FOLDER";
            this.ofdUserFolder.RestoreDirectory = true;
            this.ofdUserFolder.Title = "Get destination folder...";
            // 
            // UcTerminal
            // 
            this.AccessibleName = "SPRINT Terminal";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UcTerminal";
            this.Size = new System.Drawing.Size(517, 385);
            this.Load += new System.EventHandler(this.ucTerminal_Load);
            this.EnabledChanged += new System.EventHandler(this.ucTerminal_EnabledChanged);
            this.SizeChanged += new System.EventHandler(this.ucTerminal_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.ucTerminal_VisibleChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtbTerminal)).EndInit();
            this.pan.ResumeLayout(false);
            this.pan.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.TextBox tbCmd;
        private System.Windows.Forms.ImageList ilConnectionStatus;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.OpenFileDialog ofdLoadFile;
        private System.Windows.Forms.Button btnBinFile;
        private System.Windows.Forms.CheckBox cbCommandMode;
        private XPTable.Models.Table xtbTerminal;
        private XPTable.Models.TableModel tableModel1;
        private XPTable.Models.TextColumn txtColTimeStamp;
        private XPTable.Models.TextColumn txtColMessage;
        private XPTable.Models.ColumnModel columnModel1;
        private System.Windows.Forms.Panel pan;
        private System.Windows.Forms.Button m_btnPlay;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_tbFilter;
        private System.Windows.Forms.Button m_tbnBrowse;
        private System.Windows.Forms.TextBox m_tbFileLocation;
        private System.Windows.Forms.Button m_btnWriteToFile;
        private System.Windows.Forms.OpenFileDialog ofdUserFolder;
        private System.Windows.Forms.Panel panel1;
    }
}
