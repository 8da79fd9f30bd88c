/*
 * Numbers the simple products from 0 in declaration order, matching the flag order in Simple. Each
 * member's value times four equals the offset of the Simple flag with the same name; for example,
 * Tsunami is 8 and sits at offset 32.
 */
using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    public enum eSimpleProductType
    {
        [Description("Demo")]
        UnknownSimpleProduct,

        [Description("GdtSim")]
        GdtSim,

        [Description("RayTrace")]
        RayTrace,

        [Description("Casius")]
        Casius,

        [Description("MonTpdrLogger")]
        MonTpdrLogger,

        [Description("HptTerminal")]
        HptTerminal,

        [Description("ArrayPlanningTool")]
        ArrayPlanningTool,

        [Description("DataAnalysisTool")]
        DataAnalysisTool,

        [Description("Tsunami")]
        Tsunami,

        [Description("GdtSimAdv")]
        GdtSimAdv,

        [Description("HiPAPBoxinTool")]
        HiPAPBoxinTool,

        [Description("SensorViewApp")]
        SensorViewApp,

        [Description("SE46WhiteListing")]
        SE46WhiteListing,

        [Description("Casius2")]
        Casius2

    }
}
