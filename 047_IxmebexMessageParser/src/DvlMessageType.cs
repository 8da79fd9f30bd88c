/*
 * Names the DVL message formats; None is the default value, zero.
 */
namespace Ixmebex.MessageParser
{
    public enum DvlMessageType
    {
        None,
        PD4,
        PD5,
        PD0,
        LinkQuestPD4,
        ASONDV,
        AsondvWater,
    }
}
