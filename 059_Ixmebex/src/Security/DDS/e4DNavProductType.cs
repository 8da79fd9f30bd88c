using System.ComponentModel;


namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so new members go at the end to keep stored
    /// values stable.
    /// </summary>
    public enum e4DNavProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        Unknown4DNavProduct,

        [Description("Master")]
        Master4DNav,

        [Description("Remote")]
        Remote4DNav,

        [Description("Wellhead Fatigue Monitoring")]
        WellheadFatigueMonitoring
    }
}
