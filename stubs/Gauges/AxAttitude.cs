// Stand-in for the ActiveX gauge Attitude (heading, roll and pitch) (AxATTITUDELib.AxAttitude), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxATTITUDELib
{
    public class AxAttitude : GaugesStandIn.GaugeStandIn
    {
        public double Heading
        {
            get { return GetShownValue("Heading"); }
            set { ShowValue("Heading", value); }
        }

        public void UpdateRollPitch(double dRoll, double dPitch)
        {
            ShowValue("Roll", dRoll);
            ShowValue("Pitch", dPitch);
        }
    }
}
