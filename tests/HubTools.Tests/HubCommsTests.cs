using System.Collections.Generic;
using System.Reflection;
using Ixmebex.HubComms;
using Ixmebex.HubHelper;
using Xunit;

namespace HubTools.Tests
{
    /// <summary>
    /// The multiplexed (DLE STX ... DLE ETX) decoding of 035, fed through its protected
    /// DataReceived as the connection feeds it.
    /// </summary>
    public class HubCommsTests
    {
        // Frames too short for their tag (and timestamp) and checksum are dropped, and the frame
        // after them is still decoded.
        [Fact]
        public void Multiplexed_ShortFramesAreDropped_AndDecodingGoesOn()
        {
            var formatter = new MultiplexedStreamFormatter(null, null);
            var received = new List<Telegram>();
            formatter.SubscribeToTelegrams(received.Add);
            byte[] bytes =
            {
                0x10, 0x02, 0x00, 0x10, 0x03,                   // one byte only
                0x10, 0x02, 0x80, 0x05, 0x85, 0x10, 0x03,       // timestamped tag, no timestamp
                0x10, 0x02, 0x01, 0x05, 0x41, 0x45, 0x10, 0x03, // tag 0105, "A", checksum
            };
            MethodInfo dataReceived = typeof(MultiplexedStreamFormatter).GetMethod("DataReceived", BindingFlags.Instance | BindingFlags.NonPublic);
            dataReceived.Invoke(formatter, new object[] { bytes });

            Telegram tg = Assert.Single(received);
            Assert.Equal(new TelegramUid("0105"), tg.MsgTag);
            Assert.Equal(new byte[] { 0x41 }, tg.m_packet);
        }
    }
}
