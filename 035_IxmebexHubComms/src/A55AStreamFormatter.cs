/*
 * Frames and unframes the A5/5A telegram stream. DataReceived adds incoming bytes to the shared
 * m_data buffer and scans for a 0xA5 start byte. From the header it reads the two-byte tag, the
 * length and six time bytes, and once the byte at the declared end is 0x5A it cuts out the payload
 * as a Telegram, runs CheckFilter and raises TelegramReceived. SendTelegram builds the same layout
 * in reverse, adds a checksum just before the end byte and writes the result. The length field
 * counts the whole frame, which is 13 overhead bytes plus the payload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {
    /// <summary>
    /// Formatter for the A5/5A Telegram Stream.
    /// </summary>
    public class A55AStreamFormatter : StreamFormatter {

        private const byte m_startA5 = 0xA5;
        private const byte m_end5A = 0x5A;
        /// <summary>
        /// Overhead of a frame: start byte, two tag bytes, two length bytes, six time bytes,
        /// checksum and end byte; the payload starts at offset 11 (m_minPktLen - 2).
        /// </summary>
        private const int  m_minPktLen = 13;

        protected bool m_bStarted;
        protected short m_iPktId;
        protected short m_iPktLength;

        /// <summary>
        /// Constructor
        /// </summary>
        public A55AStreamFormatter(Connection p, IBaseFormat iFormat) : base(p) {
            m_iFormat = iFormat;
        }

        /// <summary>
        /// Supports telegrams
        /// </summary>
        public override bool SupportsTelegrams() {
            return true;
        }

        /// <summary>
        /// Data received
        /// </summary>
        protected override bool DataReceived(ref byte[] bytes) {
            object obj = new object();


            if(bytes == null || bytes.Length == 0) {
                return false;
            }

            lock(obj) {
                try {
                    m_data.AddRange(bytes);
                    for(int i = 0; i < m_data.Count; i++) {
                        // Stops once fewer than 14 bytes remain from i, since a frame needs its 13
                        // overhead bytes plus at least one payload byte; the rest stays buffered
                        // for the next call.
                        if(m_data.Count <= i+m_minPktLen) {
                            break;
                        }
                        if(m_data[i] == m_startA5) {
                            if(m_data.Count > i+m_minPktLen) {
                                TelegramUid uid = new TelegramUid(string.Format("{0:X2}{1:X2}", m_data[i+1], m_data[i+2]));
                                var length = HelperFunctions.GetUInt16(m_data[i+3], m_data[i+4]);

                                // The end marker sits at i + length - 1; e.g. a 4-byte payload
                                // gives length 17, payload at i+11..i+14, checksum at i+15 and
                                // 0x5A at i+16.
                                int end = i + length - 1;
                                if(length > m_minPktLen && m_data.Count > end && m_data[end]==m_end5A) {
                                    Telegram telegram = new Telegram {
                                                                         Timestamp = DateTime.UtcNow,
                                                                         SprintSystemTime = m_data.GetRange(i + 5, 6).ToArray(),
                                                                         m_packet = m_data.GetRange(i + m_minPktLen - 2, length - m_minPktLen).ToArray(),
                                                                         MsgTag = uid
                                    };
                                    // Removes the first end bytes of the buffer, which also drops
                                    // anything before the start byte, and i = -1 makes the loop
                                    // rescan what remains from index 0.
                                    m_data.RemoveRange(0, end);
                                    CheckFilter(telegram);
                                    TelegramReceived(telegram);
                                    i = -1;
                                }
                            }
                        }
                    }
                } catch(Exception e) {
                    FileWriter.LogMessage(e.ToString());
                }
            }
            // Reports false to the caller whether or not a telegram was produced.
            return false;
        }



        /// <summary>
        /// Send the telegram down
        /// </summary>
        public override void SendTelegram(Telegram telegram) {
            if(!telegram.HasData()) {
                return;
            }
            var retval = new List<byte>() {m_startA5};
            retval.AddRange(telegram.MsgTag.GetBytes());
            // Writes the packet length plus 13, the whole-frame length that DataReceived reads
            // back from offsets 3 and 4.
            retval.AddRange(HelperFunctions.ConvertToBytes((short)(telegram.m_packet.Length + m_minPktLen)));
            // Without a telegram time, m_emptyTimestamp fills the time slot.
            retval.AddRange(telegram.SprintSystemTime?? m_emptyTimestamp);
            retval.AddRange(FilterProcess(telegram.m_packet, telegram.MsgTag));
            // The checksum covers every byte added so far, from the start byte through the
            // payload.
            retval.Add(HelperFunctions.CalculateChecksum(retval));
            retval.Add(m_end5A);

            Write(retval.ToArray());
        }

        public override StreamFormat GetStreamFormatType() {
            return StreamFormat.A5;
        }

    }

}
