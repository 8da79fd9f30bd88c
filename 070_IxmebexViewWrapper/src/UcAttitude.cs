/*
 * Hosts an ActiveX attitude gauge that fills this control and implements IViewParams, so a caller
 * can push motion values to it through SetValues. The gauge's saved state is loaded from this
 * control's resources during construction.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxATTITUDELib;

namespace Ixmebex.ViewWrapper
{
    public class UcAttitude : UserControl , IViewParams 
    {
        private IContainer components;
        private AxAttitude axAttitude1;
        public UcAttitude()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only heading, roll and pitch reach the gauge. Heave, surge and sway are accepted to
        /// match the shared signature and are ignored.
        /// </summary>
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
            axAttitude1.Heading = dHeading;
            axAttitude1.UpdateRollPitch(dRoll, dPitch);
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
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(UcAttitude));
            this.axAttitude1 = new AxATTITUDELib.AxAttitude();
            ((System.ComponentModel.ISupportInitialize)(this.axAttitude1)).BeginInit();
            this.SuspendLayout();
            // 
            // axAttitude1
            // 
            this.axAttitude1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axAttitude1.Enabled = true;
            this.axAttitude1.Location = new System.Drawing.Point(0, 0);
            this.axAttitude1.Name = "axAttitude1";
            this.axAttitude1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAttitude1.OcxState")));
            this.axAttitude1.Size = new System.Drawing.Size(297, 279);
            this.axAttitude1.TabIndex = 0;
            // 
            // UcAttitude
            // 
            this.AccessibleName = "Attitude";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axAttitude1);
            this.Name = "UcAttitude";
            this.Size = new System.Drawing.Size(297, 279);
            ((System.ComponentModel.ISupportInitialize)(this.axAttitude1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
