// Stand-in for the ActiveX gauge RollPitch (roll and pitch) (AxROLLPITCHLib.AxRollPitch), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxROLLPITCHLib
{
    public class AxRollPitch : GaugesStandIn.GaugeStandIn
    {
        public void UpdateRollPitch(double dRoll, double dPitch)
        {
            ShowValue("Roll", dRoll);
            ShowValue("Pitch", dPitch);
        }
    }
}
