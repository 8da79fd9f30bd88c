namespace Ixmebex.Helpers
{
    public enum RW
    {
        Read = 0,
        Write = 1,
    }

    /// <summary>
    /// DESC and DESCENDING share 0, so ToString on 0 may return either name.
    /// </summary>
    public enum eOrder
    {
        NONE = -1,
        DESC = 0, DESCENDING = 0,
        ASC = 1, ASCENDING = 1,
    }
}
