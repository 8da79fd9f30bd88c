using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// Implicit values from 0; new members go at the end.
    /// </summary>
    public enum eMetrologyProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        UnknownMetrologyProduct,

        [Description("Connect")]
        ConnectApp,
    }
}
