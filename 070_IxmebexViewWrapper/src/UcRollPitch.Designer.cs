namespace Ixmebex.ViewWrapper
{
    partial class UcRollPitch
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcRollPitch));
            this.axRollPitch1 = new AxROLLPITCHLib.AxRollPitch();
            ((System.ComponentModel.ISupportInitialize)(this.axRollPitch1)).BeginInit();
            this.SuspendLayout();
            // 
            // axRollPitch1
            // 
            this.axRollPitch1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axRollPitch1.Enabled = true;
            this.axRollPitch1.Location = new System.Drawing.Point(0, 0);
            this.axRollPitch1.Name = "axRollPitch1";
            this.axRollPitch1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axRollPitch1.OcxState")));
            this.axRollPitch1.Size = new System.Drawing.Size(215, 209);
            this.axRollPitch1.TabIndex = 0;
            // 
            // UcRollPitch
            // 
            this.AccessibleName = "Roll and Pitch";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axRollPitch1);
            this.Name = "UcRollPitch";
            this.Size = new System.Drawing.Size(215, 209);
            ((System.ComponentModel.ISupportInitialize)(this.axRollPitch1)).EndInit();
            this.ResumeLayout(false);
        }

        private AxROLLPITCHLib.AxRollPitch axRollPitch1;
    }
}
