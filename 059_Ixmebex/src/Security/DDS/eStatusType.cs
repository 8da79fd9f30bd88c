/*
 * Defines status bits as distinct powers of two, so they combine with OR; for example, Activated
 * plus NeverExpires is 0x14.
 */
namespace Ixmebex.Security.DDS
{
    public enum eStatusType
    {
        eStatusNone         = 0,
        eStatusExpired      = 0x00000001,
        eStatusNotActivated = 0x00000002,
        eStatusActivated    = 0x00000004,
        eStatusTampered     = 0x00000008,
        eStatusNeverExpires = 0x00000010
    }
}
