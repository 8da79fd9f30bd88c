/*
 * Wraps the docked AxRollPitch ActiveX display as an IViewParams user control.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.ViewWrapper
{
    public partial class UcRollPitch : UserControl, IViewParams
    {
        public UcRollPitch()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex) { }
        }
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
            // Only roll and pitch are forwarded; heading, heave, surge and sway are dropped.
            axRollPitch1.UpdateRollPitch(dRoll, dPitch);
        }
    }
}
