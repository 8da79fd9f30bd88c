// Stand-in for the ActiveX gauge RealAttitude (roll, pitch and heading) (AxREALATTITUDELib.AxRealAttitude), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxREALATTITUDELib
{
    public class AxRealAttitude : GaugesStandIn.GaugeStandIn
    {
        public void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading)
        {
            ShowValue("Roll", dRoll);
            ShowValue("Pitch", dPitch);
            ShowValue("Heading", dHeading);
        }
    }
}
