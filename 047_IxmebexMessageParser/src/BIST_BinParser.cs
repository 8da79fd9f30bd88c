/*
 * Decodes a binary BIST record in two ways. First it cuts the raw bytes into the slices listed in
 * s_pack and stores each slice's text and bytes in the given TelegramParser's parameter slots by
 * index. Then it builds a typed IBist snapshot straight from the same bytes and raises the static
 * Message event with it. The static decode event fires last, and only when the length check
 * passed, every slice was read and nothing threw. Both events are static, so every subscriber
 * hears from every instance.
 */
using System;
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.LodestarTime;

namespace Ixmebex.MessageParser
{
    public class BIST_BinParser
    {
        /// <summary>
        /// Each tuple holds the parameter index, byte offset, byte length and DecodeHelper format.
        /// An empty format falls to DecodeHelper's default case and yields a null string, so only
        /// the raw bytes are kept. The slices run back to back from byte 0 to byte 48.
        /// </summary>
        private static readonly Tuple<int, int, int, string>[] s_pack =
        {
            new Tuple<int, int, int, string>(0, 0, 6, "uint48"),
            new Tuple<int, int, int, string>(1, 6, 8, "uint64"),
            new Tuple<int, int, int, string>(2, 14, 8, ""),
            new Tuple<int, int, int, string>(3, 22, 8, ""),
            new Tuple<int, int, int, string>(4, 30, 8, ""),
            new Tuple<int, int, int, string>(5, 38, 2, ""),
            new Tuple<int, int, int, string>(6, 40, 8, "")
        };

        public bool Decode(ref TelegramWrapper tw, ref TelegramParser tp)
        {
            var bRval = false;
            var data = tw.m_data;

            try
            {
                // The assignment sets the result to true when the record holds at least 48 bytes,
                // which is where the last slice ends (40 + 8).
                if ((bRval = data.Length > 47))
                {
                    //Need to unpack each log individually
                    foreach (var item in s_pack)
                    {
                        // ByteArrayToList returns null when a slice would run past the data. The
                        // break then ends the loop and marks the decode as failed.
                        var lbData = UtilFunctions.ByteArrayToList(data, item.Item2, item.Item3);
                        if (lbData != null)
                        {
                            tp.ParamList[item.Item1].m_sValue = UtilFunctions.DecodeHelper(lbData, item.Item4);
                            tp.ParamList[item.Item1].m_byValue = lbData;
                            tp.ParamList[item.Item1].m_bSet = true;
                        }
                        else
                        {
                            bRval = false;
                            break;
                        }
                    }

                    // Runs whenever the length check passes, before the decode event below.
                    FireMessage(data);
                }
            }
            catch
            {
                // An exception thrown by a Message subscriber also lands here, which turns the
                // result false and suppresses the decode event.
                bRval = false;
            }

            if (bRval) FireDecodeEventHandler(tp, tw);

            return bRval;
        }

        private static event MessageParserDecodedDelegate DecodeEventHandler;

        public static void SubscribeToDecodeData(MessageParserDecodedDelegate ev)
        {
            DecodeEventHandler += ev;
        }

        public static void UnsubscribeFromDecodeData(MessageParserDecodedDelegate ev)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler -= ev;
            }
        }

        protected void FireDecodeEventHandler(TelegramParser tp, TelegramWrapper tw)
        {
            if (DecodeEventHandler != null)
            {
                DecodeEventHandler(tp, tw);
            }
        }

        /// <summary>
        /// Static like the decode event, and raised with a new BistData for each record that passes
        /// the length check.
        /// </summary>
        private static event Action<IBist> Message = null;
        public static void SubscribeToMessage(Action<IBist> act) => Message += act;
        public static void UnsubscribeToMesssage(Action<IBist> act) => Message -= act;
        /// <summary>
        /// With ?.Invoke the argument is not evaluated when nobody subscribes, so the BistData
        /// object is only built when there is a listener.
        /// </summary>
        private static void FireMessage(byte[] data) => Message?.Invoke(new BistData(data));

        private class BistData : IBist
        {
            public BistData(byte[] data)
            {
                // Reads eight bytes in the machine's byte order and masks them to the low 48 bits,
                // matching the six-byte uint48 slice. For example, bytes 01 00 00 00 00 00 FF FF
                // give 1.
                Time = LSTime.TimeObj.GetTeleTime((BitConverter.ToInt64(data, 0)) & 0xFFFF_FFFF_FFFF);
                // The firmware version is read from the eight bytes at offsets 6 to 13, which is
                // the same range as parameter slot 1.
                FirmwareVersion =new Version(data, 6);
                // The IMU value is cast directly from the 64-bit word at offset 14, the same bytes
                // as parameter slot 2.
                Imu = (BistImu)BitConverter.ToUInt64(data, 14);
            }

            public DateTime Time { get; }
            public IBistFirmware FirmwareVersion { get; }
            public BistImu Imu { get; }

            private class Version : IBistFirmware
            {
                public Version(byte[] data, int offset)
                {
                    // The fields are read from the highest offset down, so Build comes from the
                    // first two bytes and Major from the last two.
                    Major = BitConverter.ToUInt16(data, offset + 6);
                    Minor = BitConverter.ToUInt16(data, offset + 4);
                    Interim = BitConverter.ToUInt16(data, offset + 2);
                    Build = BitConverter.ToUInt16(data, offset + 0);
                }

                public ushort Major { get; }
                public ushort Minor { get; }
                public ushort Interim { get; }
                public ushort Build { get; }
            }
        }

    }
}
