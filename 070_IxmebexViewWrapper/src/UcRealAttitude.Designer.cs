namespace Ixmebex.ViewWrapper
{
    partial class UcRealAttitude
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcRealAttitude));
            this.axRealAttitude1 = new AxREALATTITUDELib.AxRealAttitude();
            ((System.ComponentModel.ISupportInitialize)(this.axRealAttitude1)).BeginInit();
            this.SuspendLayout();
            // 
            // axRealAttitude1
            // 
            this.axRealAttitude1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axRealAttitude1.Enabled = true;
            this.axRealAttitude1.Location = new System.Drawing.Point(0, 0);
            this.axRealAttitude1.Name = "axRealAttitude1";
            this.axRealAttitude1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axRealAttitude1.OcxState")));
            this.axRealAttitude1.Size = new System.Drawing.Size(150, 150);
            this.axRealAttitude1.TabIndex = 0;
            // 
            // UcRealAttitude
            // 
            this.AccessibleName = "Real Attitude";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axRealAttitude1);
            this.Name = "UcRealAttitude";
            ((System.ComponentModel.ISupportInitialize)(this.axRealAttitude1)).EndInit();
            this.ResumeLayout(false);
        }

        private AxREALATTITUDELib.AxRealAttitude axRealAttitude1;
    }
}
