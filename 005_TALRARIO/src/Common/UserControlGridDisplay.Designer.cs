namespace TALRARIO.Common
{
    partial class UserControlGridDisplay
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
            this.dataGridViewSamples = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSamples)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewSamples
            // 
            this.dataGridViewSamples.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewSamples.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.RaisedVertical;
            this.dataGridViewSamples.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewSamples.ColumnHeadersVisible = false;
            this.dataGridViewSamples.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewSamples.GridColor = System.Drawing.Color.White;
            this.dataGridViewSamples.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewSamples.Name = "dataGridViewSamples";
            this.dataGridViewSamples.Size = new System.Drawing.Size(651, 216);
            this.dataGridViewSamples.TabIndex = 0;
            this.dataGridViewSamples.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewSamples_CellContentClick);
            this.dataGridViewSamples.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewSamples_DataError);
            // 
            // UserControlGridDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.Controls.Add(this.dataGridViewSamples);
            this.Name = "UserControlGridDisplay";
            this.Size = new System.Drawing.Size(651, 181);
            this.Load += new System.EventHandler(this.UserControlGridDisplay_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSamples)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public System.Windows.Forms.DataGridView dataGridViewSamples;
    }
}
