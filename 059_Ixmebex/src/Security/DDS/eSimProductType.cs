using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Implicit values from 0; stored as I4 in SimulatorApps at offset 4.
    /// </summary>
    public enum eSimProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        UnknownSimulatorProduct,

        [Description("6G Simulator")]
        Ixmebex6GSim,

        [Description("SFA Simulator")]
        SFASim,

        [Description("USBL Simulator")]
        USBLSim,
    }
}
