/*
 * Names the Fusion products with display text. The zero member, UnknownFusionProduct, is shown as
 * "Demo" rather than "Unknown", and the others are numbered upward from 1 in order, so
 * StarfixAcousticsOffice is 7.
 */
using System.ComponentModel;


namespace Ixmebex.Security.DDS
{
    public enum eFusionProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Demo")]
        UnknownFusionProduct,

        [Description("Fusion LBL")]
        FusionLBL,

        [Description("Fusion Navigation")]
        FusionNavigation,

        [Description("Fusion Office")]
        FusionOffice,

        [Description("Pharos")]
        Pharos,

        [Description("Starfix.Acoustics")]
        StarfixAcoustics,

        [Description("Starfix.Acoustics Navigation")]
        StarfixAcousticsNavigation,

        [Description("Starfix.Acoustics Office")]
        StarfixAcousticsOffice

    }
}
