/*
 * Wraps the docked AxRealAttitude ActiveX display as an IViewParams user control.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.ViewWrapper
{
    public partial class UcRealAttitude : UserControl, IViewParams
    {
        public UcRealAttitude() 
        { 
            try
            {
                InitializeComponent();
            }
            catch (Exception ex){}
        }
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
            // Passes roll, pitch and heading in that order; heave, surge and sway are dropped.
            axRealAttitude1.UpdateRollPitchHeading(dRoll, dPitch, dHeading);
        }
    }
}
