/*
 * Defines one trim rule for a message type: cut BytesToRemove bytes out of a message, Offset bytes
 * in from its start or from its end. TrimFilter keeps these rules keyed by MessageToTrim and calls
 * Process for matching messages. The rules are loaded from XML and saved back under the same key
 * names.
 */
using System.Linq;
using System.Collections.Generic;
using Ixmebex.Helpers;

namespace Ixmebex.TrimFilter
{
    partial class TrimFilter
    {
        internal class MessageMap : IMessageMap
        {
            public ushort Offset { get; set; }
            public ushort BytesToRemove { get; set; }
            public bool TrimFromStart { get; set; }
            public ushort MessageToTrim { get; set; }

            public byte[] Process(byte[] message)
            {
                // From the start: keep the first Offset bytes and drop the next BytesToRemove, so
                // length 10, Offset 2, remove 3 keeps bytes 0-1 and 5-9.
                if (TrimFromStart)
                {
                    // The sum is computed as int, so two large ushorts cannot wrap; a message no
                    // longer than the sum is returned unchanged.
                    if (message.Length > Offset + BytesToRemove)
                    {
                        List<byte> list = new List<byte>(message.Take(Offset));
                        list.AddRange(message.Skip(Offset + BytesToRemove));
                        return list.ToArray();
                    }
                    return message;
                }
                if (message.Length > Offset + BytesToRemove)
                {
                    // From the end: length 10, Offset 2, remove 3 keeps bytes 0-4 and 8-9,
                    // dropping 5-7.
                    List<byte> list = new List<byte>(message.Take(message.Length - Offset - BytesToRemove));
                    list.AddRange(message.Skip(message.Length - Offset));
                    return list.ToArray();
                }
                return message;
            }

            public string[] Tolist()
            {
                // Gives a four-column row: message id, offset, byte count, then Start or End.
                return new [] { MessageToTrim.ToString(), Offset.ToString(), BytesToRemove.ToString(), TrimFromStart ? "Start" : "End" };
            }

            #region Constructors

            /// <summary>
            /// Leaves Offset and BytesToRemove at 0 and TrimFromStart false, unlike the XML
            /// constructor, whose default is true.
            /// </summary>
            public MessageMap()
            {
                MessageToTrim = 0;
            }

            public MessageMap(IXmlLoad xl)
            {
                TrimFromStart = xl.Load("TrimFromStart", true);
                Offset = xl.Load("Offset", (ushort)0);
                BytesToRemove = xl.Load("BytesToRemove", (ushort)0);
                MessageToTrim = xl.Load("MessageToTrim", (ushort)0);
            }

            public void Save(IXmlSave xs)
            {
                // Writes into a "MessageMap" child, the element name that Initialise reads back.
                xs = xs.GetChild("MessageMap");
                xs.Save("TrimFromStart", TrimFromStart);
                xs.Save("Offset", Offset);
                xs.Save("BytesToRemove", BytesToRemove);
                xs.Save("MessageToTrim", MessageToTrim);
            }

            #endregion
        }
    }
}
