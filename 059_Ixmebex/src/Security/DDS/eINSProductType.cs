using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Implicit values from 0; INSPostProcessing is described as "Janus", so the name and the text
    /// differ.
    /// </summary>
    public enum eINSProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        UnknownINSProduct,

        [Description("Janus")]
        INSPostProcessing,

        [Description("SPRINT")]
        SPRINT,
    }
}
