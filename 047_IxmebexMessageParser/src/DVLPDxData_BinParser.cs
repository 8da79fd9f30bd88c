using System;
using System.Linq;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    /// <summary>
    /// Decodes a DVL telegram into a DvlData and hands it to subscribers. Telegrams of type 0x8d
    /// carry PD0 after a 6-byte header and are converted to PD4 first; other types are read as they
    /// stand.
    /// </summary>
    public class DVLPDxData_BinParser
    {
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            // With no subscribers nothing is decoded, and the telegram still counts as handled.
            if (DecodeEventHandler == null)
            {
                // nobody is listening return success
                return true;
            }

            byte[] tmpMsg, msg = tw.m_data;

            // Every field read below lies within the first 53 bytes, so a shorter telegram is
            // dropped but still reported as handled.
            if (msg.Length < 53)
            {
                // message too short
                return true;
            }
            // The 53-byte buffer only matters on the PD0 path; the else branch replaces it with
            // the raw telegram.
            tmpMsg = new byte[53];

            if (tw.m_tuid.MsgType == 0x8d)
            {
                // Convert the PD0 to PD4
                Array.Copy(msg, 0, tmpMsg, 0, 6);           // Copy the message header

                // PD0 payload is everything after the 6-byte header.
                byte[] PD0 = new byte[msg.Length - 6];
                Array.Copy(msg, 6, PD0, 0, msg.Length - 6); // Extract the PD0 message

                byte[] PD4 = ConvertToPD4.ConvertPD0ToPD4(PD0);     // convert the message

                // If the converted PD4 is longer than 47 bytes, this copy throws outside the try
                // block, so the exception reaches the caller rather than returning false.
                Array.Copy(PD4, 0, tmpMsg, 6, PD4.Length);
            }
            else
            {
                tmpMsg = msg;
            }
            try
            {
                // Byte 10 is the system configuration. Velocities are signed 16-bit values in
                // thousandths, so 1500 becomes 1.5. Bottom ranges are unsigned 16-bit values in
                // hundredths, so 1234 becomes 12.34.
                var data = new DvlData(tw.m_dtTime,
                    tmpMsg[10],
                    new[]
                    {
                        (float)(BitConverter.ToInt16(tmpMsg, 11) * .001),
                        (float)(BitConverter.ToInt16(tmpMsg, 13) * .001),
                        (float)(BitConverter.ToInt16(tmpMsg, 15) * .001),
                        (float)(BitConverter.ToInt16(tmpMsg, 17) * .001)
                    },
                    new[]
                    {
                        (float)(BitConverter.ToUInt16(tmpMsg, 19) * .01),
                        (float)(BitConverter.ToUInt16(tmpMsg, 21) * .01),
                        (float)(BitConverter.ToUInt16(tmpMsg, 23) * .01),
                        (float)(BitConverter.ToUInt16(tmpMsg, 25) * .01)
                    });
                // Subscribers run asynchronously, so their exceptions never reach this catch.
                FireDecodeEventHandler(data);
            }
            catch
            {
                return false;
            }
            return true;
        }

        private static event Action<IDvlPdx> DecodeEventHandler;

        /// <summary>
        /// Static method to allow the decoded message to be passed to any objects
        /// that have subscribed.
        /// </summary>
        /// <param name="ev"> new method to call on decoded message </param>
        public static void SubscribeToDecodeData(Action<IDvlPdx> ev)
        {
            // The event is static, so subscribers get data from every instance of this parser.
            DecodeEventHandler += ev;
        }

        /// <summary>
        /// Static method to remove subscribers from the decode event
        /// </summary>
        /// <param name="ev"> Decode function to remove </param>
        public static void UnsubscribeFromDecodeData(Action<IDvlPdx> ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }
        /// <summary>
        /// BeginInvoke works only on a single-target delegate, so each subscriber is invoked
        /// asynchronously on its own.
        /// </summary>
        protected void FireDecodeEventHandler(IDvlPdx data)
        {
            foreach (Action<IDvlPdx> handler in DecodeEventHandler?.GetInvocationList() ?? new Delegate[0])
                handler.BeginInvoke(data, null, null);
        }

        private class DvlData : IDvlPdx, IDvlData
        {
            public DateTime Timestamp { get; }
            public byte SystemConfiguration { get; }
            public float[] Velocity { get; }
            public float[] BottomRange { get; }

            public DvlData(DateTime timestamp, byte systemConfiguration, float[] velocity, float[] bottomRange)
            {
                Timestamp = timestamp;
                SystemConfiguration = systemConfiguration;
                Velocity = velocity;
                BottomRange = bottomRange;
            }
        }
    }
}
