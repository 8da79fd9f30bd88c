/*
 * Two-value enumeration RW naming read and write access, numbered 0 and 1.
 */
namespace Ixmebex.Helpers
{
    public enum RW
    {
        Read = 0,
        Write = 1,
    }
}
