/*
 * Hosts the docked AxVelocity ActiveX control as an IViewParams user control; any exception from
 * InitializeComponent is caught so construction completes.
 */
using System;
using System.Windows.Forms;

namespace Ixmebex.ViewWrapper
{
    public partial class UcVelocity : UserControl, IViewParams
    {
        public UcVelocity() 
        { 
            try
            {
                InitializeComponent();
            }
            catch (Exception ex){}
        }
        public void SetValues(double dHeading, double dHeave, double dRoll, double dPitch, double dSurge, double dSway)
        {
        }
    }
}
