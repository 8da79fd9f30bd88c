/*
 * Names the kinds of key. eUnknownKey is pinned to 0, so a zero-filled key-type field reads as
 * unknown.
 */
using System.ComponentModel;


namespace Ixmebex.Security.DDS
{
    public enum eKeyType
    {
        [Description("Unknown")]
        eUnknownKey = 0,

        [Description("Primary")]
        ePrimary,

        [Description("Emergency")]
        eEmergency,

        [Description("Hire")]
        eHire,

        [Description("Evaluation")]
        eEvaluation
    }
}
