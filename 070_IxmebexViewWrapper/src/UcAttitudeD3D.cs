/*
 * Hosts the 3D ActiveX attitude view so that it fills this control, and implements IViewParams by
 * forwarding motion values to it through SetValues.
 */
using System.ComponentModel;
using System.Windows.Forms;
using AxATTITUDED3DLib;

namespace Ixmebex.ViewWrapper
{
    public class UcAttitudeD3D : UserControl, IViewParams 
    {
        private IContainer components;
        private AxAttitudeD3D axAttitudeD3D1;
        public UcAttitudeD3D()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Passes roll, pitch and heading in a single call, in that order, which differs from the
        /// parameter order. Heave, surge and sway are unused.
        /// </summary>
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
            axAttitudeD3D1.UpdateRollPitchHeading(dRoll, dPitch, dHeading);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcAttitudeD3D));
            this.axAttitudeD3D1 = new AxATTITUDED3DLib.AxAttitudeD3D();
            ((System.ComponentModel.ISupportInitialize)(this.axAttitudeD3D1)).BeginInit();
            this.SuspendLayout();
            // 
            // axAttitudeD3D1
            // 
            this.axAttitudeD3D1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axAttitudeD3D1.Enabled = true;
            this.axAttitudeD3D1.Location = new System.Drawing.Point(0, 0);
            this.axAttitudeD3D1.Name = "axAttitudeD3D1";
            this.axAttitudeD3D1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAttitudeD3D1.OcxState")));
            this.axAttitudeD3D1.Size = new System.Drawing.Size(333, 319);
            this.axAttitudeD3D1.TabIndex = 0;
            // 
            // UcAttitudeD3D
            // 
            this.AccessibleName = "Attitude 3D";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axAttitudeD3D1);
            this.Name = "UcAttitudeD3D";
            this.Size = new System.Drawing.Size(333, 319);
            ((System.ComponentModel.ISupportInitialize)(this.axAttitudeD3D1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
