// Stand-in for the ActiveX gauge Displacement (heave, surge and sway) (AxDISPLACEMENTLib.AxDisplacement), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxDISPLACEMENTLib
{
    public class AxDisplacement : GaugesStandIn.GaugeStandIn
    {
        public double Heave
        {
            get { return GetShownValue("Heave"); }
            set { ShowValue("Heave", value); }
        }

        public void SetSurgeSway(double dSurge, double dSway)
        {
            ShowValue("Surge", dSurge);
            ShowValue("Sway", dSway);
        }
    }
}
