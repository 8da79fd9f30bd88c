/*
 * Hosts an ActiveX displacement gauge that fills this control and implements IViewParams, so the
 * SetValues call used by the attitude wrappers drives its translational readings. Construction
 * loads the gauge's saved state from resources.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AxDISPLACEMENTLib;

namespace Ixmebex.ViewWrapper
{
    public class UcDisplacement : UserControl , IViewParams 
    {
        private IContainer components;
        private AxDisplacement axDisplacement1;
        public UcDisplacement()
        {
            
            try
            {
                InitializeComponent();
               
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Takes heave and the surge/sway pair, while heading, roll and pitch are ignored. This is
        /// the complement of the values UcAttitude uses.
        /// </summary>
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
            axDisplacement1.Heave = dHeave;
            axDisplacement1.SetSurgeSway(dSurge, dSway);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UcDisplacement));
            this.axDisplacement1 = new AxDISPLACEMENTLib.AxDisplacement();
            ((System.ComponentModel.ISupportInitialize)(this.axDisplacement1)).BeginInit();
            this.SuspendLayout();
            // 
            // axDisplacement1
            // 
            this.axDisplacement1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axDisplacement1.Enabled = true;
            this.axDisplacement1.Location = new System.Drawing.Point(0, 0);
            this.axDisplacement1.Name = "axDisplacement1";
            this.axDisplacement1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axDisplacement1.OcxState")));
            this.axDisplacement1.Size = new System.Drawing.Size(246, 240);
            this.axDisplacement1.TabIndex = 0;
            // 
            // UcDisplacement
            // 
            this.AccessibleName = "Displacement";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axDisplacement1);
            this.Name = "UcDisplacement";
            this.Size = new System.Drawing.Size(246, 240);
            ((System.ComponentModel.ISupportInitialize)(this.axDisplacement1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
