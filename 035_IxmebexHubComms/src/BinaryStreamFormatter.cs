/*
 * Cuts incoming bytes into telegrams when the buffer reaches the format's MaxSize or a terminator
 * byte arrives. If MaxDelay is positive, it also cuts them once no data has come for MaxDelay
 * milliseconds. DataReceived and the timer callback share m_data and serialise on m_lock, and
 * every flushed telegram runs through CheckFilter and then TelegramReceived. Sending writes the
 * filtered packet with no framing.
 */
using System;
using System.Threading;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {
    /// <summary>
    /// Binary stream formatter to convert telegrams a telegram stream
    /// </summary>
    public class BinaryStreamFormatter : StreamFormatter {

        /// <summary>
        /// One-shot idle timer, created only when MaxDelay is above zero and null otherwise.
        /// </summary>
        protected Timer m_tm;
        private readonly object m_lock = new object();

        public BinaryStreamFormatter(Connection p, IBinaryFormat iFormat): base(p) {
            m_iFormat = iFormat;
            if(iFormat.MaxDelay > 0) {
                m_tm = new Timer(CbSendBuffer);
            }
        }

        public override bool SupportsTelegrams() {
            return m_iFormat.HasFilter();
        }

        /// <summary>
        /// Flushes whatever is buffered as one telegram, then disarms the timer (-1 means infinite)
        /// until DataReceived arms it again.
        /// </summary>
        protected virtual void CbSendBuffer(object sender) {
            lock(m_lock) {
                if(m_data.Count > 0) {
                    Telegram tg = new Telegram { m_packet = m_data.ToArray() };
                    m_data.Clear();
                    CheckFilter(tg);
                    TelegramReceived(tg);
                }

                m_tm.Change(-1, -1);
            }
        }
        protected override bool DataReceived(ref byte[] bytes) {
            bool retval = base.DataReceived(ref bytes);

            object obj = m_lock;

            if(bytes == null || bytes.Length == 0) {
                return retval;
            }

            lock(obj) {
                try {
                    IBinaryFormat iBinary = m_iFormat as IBinaryFormat;
                    bool bPost = false;
                    foreach(var b in bytes) {
                        m_data.Add(b);
                        // Checked per byte, so one chunk can post several telegrams; e.g. with
                        // MaxSize 8 a 20-byte chunk posts 8 and 8 bytes and leaves 4 buffered. If
                        // the format is not IBinaryFormat, bPost stays false.
                        if(iBinary != null) bPost = (iBinary.MaxSize > 0 && m_data.Count >= iBinary.MaxSize) || m_iFormat.IsTerminator(b);

                        if(bPost) {
                            Telegram tg = new Telegram { m_packet = m_data.ToArray() };
                            m_data.Clear();
                            CheckFilter(tg);
                            TelegramReceived(tg);
                        }
                    }
                    // Re-arming after each chunk makes the delay count from the last received
                    // data, so a leftover is flushed only after a quiet gap.
                    if(iBinary != null && iBinary.MaxDelay > 0) {
                        m_tm.Change(iBinary.MaxDelay, -1);
                    }
                } catch(Exception e) {
                    FileWriter.LogMessage(e.ToString());
                }
            }
            return retval;
        }

        public override void SendTelegram(Telegram telegram) {
            if(telegram.HasData()) {
                Write(FilterProcess(telegram.m_packet, telegram.MsgTag));
            }
        }

        public override StreamFormat GetStreamFormatType() {
            return StreamFormat.SfBinary;
        }
    }

}
