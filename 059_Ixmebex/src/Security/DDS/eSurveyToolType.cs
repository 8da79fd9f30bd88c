using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Implicit values from 0; stored as I4 at offset 4 in SurveyTool.
    /// </summary>
    public enum eSurveyToolType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        UnknownSurveyTool,

        [Description("USBL System Error")]
        USBLSystemErrorTool,
    }
}
