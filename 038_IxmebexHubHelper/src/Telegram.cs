/*
 * Holds one message: its tag, raw packet bytes, a six-byte time field, a timestamp and a
 * stopwatch.
 */
using System.Diagnostics;

namespace Ixmebex.HubHelper
{
   public class Telegram
   {
      public TelegramUid MsgTag{ get; set;}
      public byte[] m_packet;
      public byte[] SprintSystemTime{ get; set;} = new byte[6];
      public System.DateTime Timestamp { get; set;}
      public Stopwatch m_stopWatch = new Stopwatch();

      public bool HasData()
      {
         return m_packet != null && m_packet.Length > 0;
      }
   }
}
