/*
 * Decodes a fixed-layout binary DVL record into four-element arrays, one element per beam. Each
 * array is scaled to floats and published as an IDvlASONDV through a static event. Beam blocks are
 * nine bytes long and start at offsets 24, 33, 42 and 51. Within each block, the velocity occupies
 * the first two bytes and a half, SL is the high nibble of byte +2, bottom range sits at +3, SNR
 * at +5, XC at +6 and BVE at +7. The record must therefore reach byte 59, and any read past its
 * end is caught and reported as false. The time comes from the wrapper, not from the data.
 */
using System;
using Ixmebex.A5Wrapper;

namespace Ixmebex.MessageParser
{
    public class DvlAsonDvBin_Parser
    {
        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            // With no subscriber, nothing is decoded and the call reports success.
            if (DecodeEventHandler is null) return true;

            var data = tw.m_data;
            var retVal = true;

            try
            {
                // Bottom range is in hundredths, so a raw value of 1234 becomes 12.34.
                var bottomRange = new float[]
                {
                    (float)(BitConverter.ToUInt16(data, 27) * 0.01),
                    (float)(BitConverter.ToUInt16(data, 36) * 0.01),
                    (float)(BitConverter.ToUInt16(data, 45) * 0.01),
                    (float)(BitConverter.ToUInt16(data, 54) * 0.01)
                };

                // SL shares its byte with the top of the velocity field, so it is taken from the
                // high nibble (0 to 15) and multiplied by 0.066, which gives at most 0.99.
                var sl = new float[]
                {
                    (float)((data[26] >> 4) * 0.066),
                    (float)((data[35] >> 4) * 0.066),
                    (float)((data[44] >> 4) * 0.066),
                    (float)((data[53] >> 4) * 0.066)
                };
                // SNR and XC are in half units, so a raw value of 40 becomes 20.
                var snr = new float[]
                {
                    (float)(data[29] * 0.5),
                    (float)(data[38] * 0.5),
                    (float)(data[47] * 0.5),
                    (float)(data[56] * 0.5)
                };
                var xc = new float[]
                {
                    (float)(data[30] * 0.5),
                    (float)(data[39] * 0.5),
                    (float)(data[48] * 0.5),
                    (float)(data[57] * 0.5)
                };
                // BVE uses 0.00001 per count. A raw 0xFFFF still produces 0.65535 here, and it is
                // also flagged as a disabled beam just below.
                var bve = new float[]
                {
                    (float)(BitConverter.ToUInt16(data, 31) * 0.00001),
                    (float)(BitConverter.ToUInt16(data, 40) * 0.00001),
                    (float)(BitConverter.ToUInt16(data, 49) * 0.00001),
                    (float)(BitConverter.ToUInt16(data, 58) * 0.00001)
                };

                // A beam counts as disabled when its BVE word is all ones.
                var beamsDisabled = new[]
                {
                    BitConverter.ToUInt16(data, 31) == UInt16.MaxValue,
                    BitConverter.ToUInt16(data, 40) == UInt16.MaxValue,
                    BitConverter.ToUInt16(data, 49) == UInt16.MaxValue,
                    BitConverter.ToUInt16(data, 58) == UInt16.MaxValue
                };

                var velocity = new float[]
                {
                    GetVelocity(data, 24),
                    GetVelocity(data, 33),
                    GetVelocity(data, 42),
                    GetVelocity(data, 51)
                };

                // The status mode is bits 6 to 4 of byte 12, so 0xB5 gives 3.
                var statusMode = GetStatusMode(data[12]);

                // Each array is handed over by reference to the snapshot.
                FireDecodeEventHandler(new DvlData(tw.m_dtTime, statusMode, velocity, bottomRange, xc, sl, snr, bve, beamsDisabled));
            }
            catch
            {
                // Exceptions from subscribers end up here as well and return false.
                retVal = false;
            }

            return retVal;
        }

        private static byte GetStatusMode(byte status) => (byte)((status & 0x7F) >> 4);

        /// <summary>
        /// Decodes a 20-bit two's-complement value stored in two bytes plus the low nibble of a
        /// third, at 0.00002 per count. Bit 3 of that nibble is the sign. When it is set, the upper
        /// nibble and the fourth byte are filled with ones: bytes 00 00 08 become 0xFFF80000, which
        /// is -524288, giving -10.48576. The largest positive value, 0x7FFFF, gives 10.48574.
        /// </summary>
        private static float GetVelocity(System.Collections.Generic.IReadOnlyList<byte> data, int offset)
        {
            var working = new[] { data[offset], data[offset + 1], data[offset + 2], (byte)0 };

            var bit = (byte)(working[2] & 0x0F);
            if ((bit & 0x08) == 0x08)
            {
                working[2] = (byte)(bit | 0xF8);
                working[3] = 0xFF;
            }
            else
            {
                working[2] = (byte)(bit & 0x07);
            }

            return (float)(BitConverter.ToInt32(working, 0) * 0.00002);
        }

        /// <summary>
        /// The event is static, so every instance publishes to the same subscribers.
        /// </summary>
        private static event Action<IDvlASONDV> DecodeEventHandler;
        public static void SubscribeToDecodeData(Action<IDvlASONDV> ev) => DecodeEventHandler += ev;
        public static void UnsubscribeFromDecodeData(Action<IDvlASONDV> ev)
        {
            if (!(DecodeEventHandler is null))
            {
                DecodeEventHandler -= ev;
            }
        }
        private static void FireDecodeEventHandler(IDvlASONDV data) => DecodeEventHandler?.Invoke(data);

        /// <summary>
        /// Holds the decoded arrays, where index 0 to 3 is the beam whose block starts at 24, 33,
        /// 42 or 51.
        /// </summary>
        private class DvlData : IDvlASONDV, IDvlData
        {
            public DateTime Timestamp { get; }
            public byte StatusMode { get; }
            public float[] Velocity { get; }
            public float[] BottomRange { get; }
            public float[] XC { get; }
            public float[] SL { get; }
            public float[] SNR { get; }
            public float[] Bve { get; }
            public bool[] BeamDisabled { get; }

            public DvlData(DateTime timestamp, byte statusMode, float[] velocity, float[] bottomRange, float[] xc, float[] sl, float[] snr, float[] bve, bool[] beamDisabled)
            {
                Timestamp = timestamp;
                StatusMode = statusMode;
                Velocity = velocity;
                BottomRange = bottomRange;
                XC = xc;
                SL = sl;
                SNR = snr;
                Bve = bve;
                BeamDisabled = beamDisabled;
            }
        }
    }

}
