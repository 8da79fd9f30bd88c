namespace Ixmebex.ViewWrapper
{
    partial class UcVelocity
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcVelocity));
            this.axVelocity1 = new AxVELOCITYLib.AxVelocity();
            ((System.ComponentModel.ISupportInitialize)(this.axVelocity1)).BeginInit();
            this.SuspendLayout();
            // 
            // axVelocity1
            // 
            this.axVelocity1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axVelocity1.Enabled = true;
            this.axVelocity1.Location = new System.Drawing.Point(0, 0);
            this.axVelocity1.Name = "axVelocity1";
            this.axVelocity1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axVelocity1.OcxState")));
            this.axVelocity1.Size = new System.Drawing.Size(150, 150);
            this.axVelocity1.TabIndex = 0;
            // 
            // UcVelocity
            // 
            this.AccessibleName = "Velocity";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axVelocity1);
            this.Name = "UcVelocity";
            ((System.ComponentModel.ISupportInitialize)(this.axVelocity1)).EndInit();
            this.ResumeLayout(false);
        }

        private AxVELOCITYLib.AxVelocity axVelocity1;
    }
}
