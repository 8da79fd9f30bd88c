/*
 * Names the DeNovo products, each with a DescriptionAttribute holding its display text. That text
 * can differ from the member name, as with Ranger2Mini, which is shown as "Mini-Ranger 2".
 */
using System;
using System.ComponentModel;


namespace Ixmebex.Security.DDS
{
    /// <summary>
    /// No values are given, so members are numbered from 0 in declaration order:
    /// UnknownDeNovoProduct is 0, Ranger2 is 7 and Ranger2Survey is 17. Inserting a member in the
    /// middle shifts the number of every member after it.
    /// </summary>
    public enum eDeNovoProductType
    {
        // Description attribute is optional if you want to use the exact enum name
        [Description("Unknown")]
        UnknownDeNovoProduct,

        [Description("Marksman LUSBL")]
        MarksmanLUSBL,

        [Description("Marksman MRAMS")]
        MarksmanMRAMS,

        [Description("Marksman Dual-Redundant")]
        MarksmanDR,

        [Description("Ranger2 USBL")]
        Ranger2USBL,

        [Description("Ranger2 Pro USBL")]
        Ranger2ProUSBL,

        [Description("Ranger2 Dual-Redundant")]
        Ranger2DR,

        [Description("Ranger2")]
        Ranger2,

        [Description("Marksman")]
        Marksman,

        [Description("PGT Release")]
        PGTRelease,

        [Description("Beacon Range and Release Tool")]
        RangeAndReleaseTool,

        [Description("Ranger2 Lite USBL")]
        Ranger2Lite,

        [Description("Ranger2 Pro Dual-Redundant")]
        Ranger2ProDR,

        [Description("Ranger2 OBC HF")]
        Ranger2OBCHF,

        [Description("Ranger2 OBC MF")]
        Ranger2OBCMF,

        [Description("Mini-Ranger 2")]
        Ranger2Mini,

        [Description("Ranger2 DP")]
        Ranger2DP,

        [Description("Ranger2 Survey")]
        Ranger2Survey

    }
}
