namespace Ixmebex.FeedPages
{
    partial class UcMonitor
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            XPTable.Models.DataSourceColumnBinder dataSourceColumnBinder1 = new XPTable.Models.DataSourceColumnBinder();
            XPTable.Renderers.DragDropRenderer dragDropRenderer1 = new XPTable.Renderers.DragDropRenderer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_btnPlay = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tbFilter = new System.Windows.Forms.TextBox();
            this.m_tbnBrowse = new System.Windows.Forms.Button();
            this.m_tbFileLocation = new System.Windows.Forms.TextBox();
            this.m_btnWriteToFile = new System.Windows.Forms.Button();
            this.m_btnShowHEX = new System.Windows.Forms.Button();
            this.m_btnShowASCII = new System.Windows.Forms.Button();
            this.table1 = new XPTable.Models.Table();
            this.columnModel1 = new XPTable.Models.ColumnModel();
            this.txtColTimeStamp = new XPTable.Models.TextColumn();
            this.textColumn4 = new XPTable.Models.TextColumn();
            this.tableModel1 = new XPTable.Models.TableModel();
            this.ofdUserFolder = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.m_btnPlay);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.m_tbFilter);
            this.splitContainer1.Panel1.Controls.Add(this.m_tbnBrowse);
            this.splitContainer1.Panel1.Controls.Add(this.m_tbFileLocation);
            this.splitContainer1.Panel1.Controls.Add(this.m_btnWriteToFile);
            this.splitContainer1.Panel1.Controls.Add(this.m_btnShowHEX);
            this.splitContainer1.Panel1.Controls.Add(this.m_btnShowASCII);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.table1);
            this.splitContainer1.Size = new System.Drawing.Size(569, 361);
            this.splitContainer1.SplitterDistance = 28;
            this.splitContainer1.TabIndex = 2;
            // 
            // m_btnPlay
            // 
            this.m_btnPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnPlay.BackColor = System.Drawing.Color.Transparent;
            this.m_btnPlay.BackgroundImage = global::Ixmebex.FeedPages.Properties.Resources.button_red_pause;
            this.m_btnPlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_btnPlay.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btnPlay.Location = new System.Drawing.Point(545, 4);
            this.m_btnPlay.Name = "m_btnPlay";
            this.m_btnPlay.Size = new System.Drawing.Size(21, 21);
            this.m_btnPlay.TabIndex = 7;
            this.m_btnPlay.UseVisualStyleBackColor = false;
            this.m_btnPlay.Click += new System.EventHandler(this.m_btnPlay_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(403, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(51, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Highlight:";
            // 
            // m_tbFilter
            // 
            this.m_tbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbFilter.Location = new System.Drawing.Point(460, 4);
            this.m_tbFilter.Name = "m_tbFilter";
            this.m_tbFilter.Size = new System.Drawing.Size(79, 20);
            this.m_tbFilter.TabIndex = 5;
            // 
            // m_tbnBrowse
            // 
            this.m_tbnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbnBrowse.Location = new System.Drawing.Point(370, 4);
            this.m_tbnBrowse.Name = "m_tbnBrowse";
            this.m_tbnBrowse.Size = new System.Drawing.Size(27, 21);
            this.m_tbnBrowse.TabIndex = 4;
            this.m_tbnBrowse.Text = "...";
            this.m_tbnBrowse.UseVisualStyleBackColor = true;
            this.m_tbnBrowse.Click += new System.EventHandler(this.m_tbnBrowse_Click);
            // 
            // m_tbFileLocation
            // 
            this.m_tbFileLocation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbFileLocation.Location = new System.Drawing.Point(158, 4);
            this.m_tbFileLocation.Name = "m_tbFileLocation";
            this.m_tbFileLocation.ReadOnly = true;
            this.m_tbFileLocation.Size = new System.Drawing.Size(206, 20);
            this.m_tbFileLocation.TabIndex = 3;
            // 
            // m_btnWriteToFile
            // 
            this.m_btnWriteToFile.Location = new System.Drawing.Point(95, 4);
            this.m_btnWriteToFile.Name = "m_btnWriteToFile";
            this.m_btnWriteToFile.Size = new System.Drawing.Size(58, 21);
            this.m_btnWriteToFile.TabIndex = 2;
            this.m_btnWriteToFile.Text = "To File";
            this.m_btnWriteToFile.UseVisualStyleBackColor = true;
            this.m_btnWriteToFile.Click += new System.EventHandler(this.m_btnWriteToFile_Click);
            // 
            // m_btnShowHEX
            // 
            this.m_btnShowHEX.Location = new System.Drawing.Point(49, 4);
            this.m_btnShowHEX.Name = "m_btnShowHEX";
            this.m_btnShowHEX.Size = new System.Drawing.Size(44, 21);
            this.m_btnShowHEX.TabIndex = 1;
            this.m_btnShowHEX.Text = "Hex";
            this.m_btnShowHEX.UseVisualStyleBackColor = true;
            this.m_btnShowHEX.Click += new System.EventHandler(this.m_btnShowHEX_Click);
            // 
            // m_btnShowASCII
            // 
            this.m_btnShowASCII.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.m_btnShowASCII.Location = new System.Drawing.Point(3, 4);
            this.m_btnShowASCII.Name = "m_btnShowASCII";
            this.m_btnShowASCII.Size = new System.Drawing.Size(44, 21);
            this.m_btnShowASCII.TabIndex = 2;
            this.m_btnShowASCII.Text = "ASCII";
            this.m_btnShowASCII.UseVisualStyleBackColor = true;
            this.m_btnShowASCII.Click += new System.EventHandler(this.m_btnShowASCII_Click);
            // 
            // table1
            // 
            this.table1.BorderColor = System.Drawing.Color.Black;
            this.table1.ColumnModel = this.columnModel1;
            this.table1.DataMember = null;
            this.table1.DataSourceColumnBinder = dataSourceColumnBinder1;
            this.table1.Dock = System.Windows.Forms.DockStyle.Fill;
            dragDropRenderer1.ForeColor = System.Drawing.Color.Red;
            this.table1.DragDropRenderer = dragDropRenderer1;
            this.table1.EnableWordWrap = true;
            this.table1.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.table1.FullRowSelect = true;
            this.table1.GridLines = XPTable.Models.GridLines.Both;
            this.table1.GridLinesContrainedToData = false;
            this.table1.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.table1.Location = new System.Drawing.Point(0, 0);
            this.table1.Name = "table1";
            this.table1.NoItemsText = "There are no comms on this port.";
            this.table1.SelectionStyle = XPTable.Models.SelectionStyle.Grid;
            this.table1.Size = new System.Drawing.Size(569, 329);
            this.table1.TabIndex = 0;
            this.table1.TableModel = this.tableModel1;
            this.table1.Text = "table1";
            this.table1.UnfocusedBorderColor = System.Drawing.Color.Black;
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new XPTable.Models.Column[] {
            this.txtColTimeStamp,
            this.textColumn4});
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
            // textColumn4
            // 
            this.textColumn4.Editable = false;
            this.textColumn4.IsTextTrimmed = false;
            this.textColumn4.Selectable = false;
            this.textColumn4.Sortable = false;
            this.textColumn4.Text = "Message";
            this.textColumn4.Width = 500;
            // 
            // ofdUserFolder
            // 
            this.ofdUserFolder.CheckFileExists = false;
            this.ofdUserFolder.FileName = "(Get Folder)";
            this.ofdUserFolder.Filter = "Folder | *.FOLDER";
            this.ofdUserFolder.RestoreDirectory = true;
            this.ofdUserFolder.Title = "Get destination folder...";
            // 
            // UcMonitor
            // 
            this.AccessibleName = "Monitor";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UcMonitor";
            this.Size = new System.Drawing.Size(569, 361);
            this.Load += new System.EventHandler(this.ucMonitor_Load);
            this.SizeChanged += new System.EventHandler(this.ucMonitor_SizeChanged);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox m_tbFilter;
        private System.Windows.Forms.Button m_tbnBrowse;
        private System.Windows.Forms.TextBox m_tbFileLocation;
        private System.Windows.Forms.Button m_btnWriteToFile;
        private System.Windows.Forms.Button m_btnShowHEX;
        private System.Windows.Forms.Button m_btnShowASCII;
        private XPTable.Models.Table table1;
        private XPTable.Models.ColumnModel columnModel1;
        private XPTable.Models.TextColumn txtColTimeStamp;
        private XPTable.Models.TextColumn textColumn4;
        private XPTable.Models.TableModel tableModel1;
        private System.Windows.Forms.OpenFileDialog ofdUserFolder;
        private System.Windows.Forms.Button m_btnPlay;
    }
}
