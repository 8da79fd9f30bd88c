/*
 * Reassembles DLE STX ... DLE ETX frames from a byte-stuffed stream, and ConvertToByteStuffed
 * builds such frames. DataReceived walks the shared m_data buffer, taking two bytes at each DLE,
 * and collects the frame into m_telegramData in its stuffed form with the markers included. At
 * each DLE ETX it raises TelegramReceived with the Filter_All tag. Sending writes the telegram's
 * bytes straight to the connection unchanged.
 */
using System.Collections.Generic;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {

    /// <summary>
    /// Stream formatter for byte stuffed formats.
    /// </summary>
    public class ByteStuffedStreamFormatter : StreamFormatter {

        public const int TF_DLE = 0x10;
        public const int TF_STX = 0x02;
        public const int TF_ETX = 0x03;
        /// <summary>
        /// Frame under assembly, kept across calls so one frame may span several chunks.
        /// </summary>
        protected List<byte> m_telegramData = new List<byte>();

        public ByteStuffedStreamFormatter(Connection p, IBaseFormat iFormat) : base(p) {
            m_iFormat = iFormat;
        }

        public override bool SupportsTelegrams() {
            return false;
        }

        protected override bool DataReceived(ref byte[] bytes) {
            bool retval = base.DataReceived(ref bytes);

            object obj = new object();

            if(bytes == null || bytes.Length == 0) {
                return retval;
            }

            lock(obj) {
                try {
                    m_data.AddRange(bytes);

                    // A DLE pair needs two bytes, so a final single byte waits for the next chunk.
                    while(1 < m_data.Count) {
                        if(m_data[0] == TF_DLE) {
                            switch(m_data[1]) {
                                case TF_STX:
                                    // DLE STX starts a new frame and discards any partial one.
                                    m_telegramData.Clear();
                                    m_telegramData.Add(TF_DLE);
                                    m_telegramData.Add(TF_STX);
                                    break;
                                case TF_ETX:
                                    m_telegramData.Add(TF_DLE);
                                    m_telegramData.Add(TF_ETX);
                                    // No CheckFilter runs here; e.g. input 10 02 41 10 10 42 10 03
                                    // yields a packet of those same eight bytes.
                                    Telegram tg = new Telegram { m_packet = m_telegramData.ToArray(), MsgTag = TelegramUid.Filter_All() };
                                    TelegramReceived(tg);
                                    m_telegramData.Clear();
                                    break;
                                default:
                                    // DLE pairs other than STX and ETX, including DLE DLE, are
                                    // kept as the same two bytes rather than unstuffed.
                                    if(m_data[1] == TF_DLE) {    // Check dle
                                        m_telegramData.Add(TF_DLE);
                                        m_telegramData.Add(TF_DLE);
                                    } else {
                                        m_telegramData.Add(TF_DLE);
                                        m_telegramData.Add(m_data[1]);
                                    }
                                    break;
                            }
                            // Each DLE pair consumes two bytes; plain bytes are consumed one at a
                            // time below.
                            m_data.RemoveRange(0, 2);
                        } else {
                            m_telegramData.Add(m_data[0]);
                            m_data.RemoveAt(0);
                        }
                    }
                } catch(System.Exception e) {
                    FileWriter.LogMessage(e.ToString());
                }
            }
            return retval;
        }

        public override void SendTelegram(Telegram tg) {
            // Goes to the connection directly, without FilterProcess or stuffing.
            m_connection.Write(ref tg.m_packet);
        }

        /// <summary>
        /// Doubles each DLE and wraps the data in DLE STX and DLE ETX; e.g. {0x41, 0x10} becomes 10
        /// 02 41 10 10 10 03.
        /// </summary>
        public static byte[] ConvertToByteStuffed(byte[] data) {
            var retval = new List<byte>{ TF_DLE, TF_STX };
            foreach(var c in data) {
                if(c == TF_DLE) {
                    retval.Add(TF_DLE);
                }
                retval.Add(c);
            }

            retval.Add(TF_DLE);
            retval.Add(TF_ETX);
            return retval.ToArray();
        }

        public override StreamFormat GetStreamFormatType() {
            return StreamFormat.ByteStuffed;
        }
    }

}
