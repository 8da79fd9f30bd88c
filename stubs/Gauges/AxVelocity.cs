// Stand-in for the ActiveX gauge Velocity (070 sets only its designer properties) (AxVELOCITYLib.AxVelocity), which cannot be shown under Mono.
// A plain control (see GaugeStandIn.cs) with only the members 070 calls; it draws the values it is given.
namespace AxVELOCITYLib
{
    public class AxVelocity : GaugesStandIn.GaugeStandIn
    {
    }
}
