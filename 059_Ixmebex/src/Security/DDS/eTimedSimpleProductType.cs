/*
 * Names the timed-simple products. Members are numbered from 0 in declaration order, so
 * SE46ServiceKey is 1.
 */
using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    public enum eTimedSimpleProductType
    {
        [Description("Unknown")]
        UnknownTimedSimpleProduct,

        [Description("SE46 Service Key")]
        SE46ServiceKey,
    }
}
