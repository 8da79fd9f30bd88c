/*
 * Declares the per-message trim rule that TrimFilter stores, applies, lists and edits.
 */
namespace Ixmebex.TrimFilter
{
    interface IMessageMap
    {
        ushort Offset { get; set; }
        ushort BytesToRemove { get; set; }
        bool TrimFromStart { get; set; }
        ushort MessageToTrim { get; set; }
        byte[] Process(byte[] message);
        string[] Tolist();
    }
}
