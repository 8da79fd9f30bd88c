// Stand-in for the ActiveX gauge AttitudeD3D (3D roll, pitch and heading) (AxATTITUDED3DLib.AxAttitudeD3D), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxATTITUDED3DLib
{
    public class AxAttitudeD3D : GaugesStandIn.GaugeStandIn
    {
        public void UpdateRollPitchHeading(double dRoll, double dPitch, double dHeading)
        {
            ShowValue("Roll", dRoll);
            ShowValue("Pitch", dPitch);
            ShowValue("Heading", dHeading);
        }
    }
}
