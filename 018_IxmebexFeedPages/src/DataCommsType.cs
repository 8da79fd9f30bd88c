namespace Ixmebex.FeedPages
{
    /// <summary>
    /// Message types of the unit's port-snoop telegrams (220 and 221, routed to a snoop port by
    /// 014 SnoopPort): what the snooped port received and what it sent.
    /// </summary>
    public enum DataCommsType : byte
    {
        PortSnoopRx = 220,
        PortSnoopTx = 221
    }
}
