/*
 * Gives each record layout a fixed numeric code, as stored in the eType field at offset 0 of
 * Simple, SimulatorApps, SurveyTool and TimedSimple. Sprint is an alias that shares eINSApps's
 * value of 5.
 */
using System.ComponentModel;

namespace Ixmebex.Security.DDS
{
    public enum eProductMapType
    {
        /// <summary>
        /// Unknown is -1, not 0, so a zero-filled eType field decodes as eSimple rather than as
        /// unknown.
        /// </summary>
        [Description("Unknown")]
        eUnknownType = -1,

        [Description("Simple")]
        eSimple = 0,

        [Description("DeNovo")]
        eDeNovo = 1,

        [Description("ViewPoint")]
        e4DNav = 2,

        [Description("Fusion")]
        eFusion = 3,

        [Description("Ranger (v1)")]
        eRanger = 4,

        [Description("INS Application")]
        eINSApps = 5,

        [Description("Survey Tools")]
        eSurveyTools = 6,

        [Description("Timed Simple")]
        eTimedSimple = 7,

        [Description("Metrology Application")]
        eMetrologyApp = 8,

        [Description("Simulator Application")]
        eSimApp = 9,

        [Description("SMART Application")]
        eSMARTApp = 10,

        [Description("Proteus")]
        eProteus = 11,

        [Description("HydroPos Application")]
        eHydroPosApp = 12,

        /// <summary>
        /// SPRINT licences are INS application records (eINSProductType.SPRINT).
        /// </summary>
        Sprint = eINSApps,
    }
}
