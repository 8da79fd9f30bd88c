/*
 * Splits incoming bytes into telegrams at each byte the format reports as a terminator, keeping
 * that byte at the end of the packet. It sends a telegram as its filtered bytes, appending a
 * terminator when the packet lacks one. Incomplete data waits in the shared m_data buffer between
 * calls, and each finished telegram goes through CheckFilter before TelegramReceived.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms {


    /// <summary>
    /// Ascii stream formatter to convert telegrams a telegram stream
    /// </summary>
    public class AsciiStreamFormatter : StreamFormatter {

        public AsciiStreamFormatter(Connection p, IBaseFormat iFormat): base(p) {
            m_iFormat = iFormat;
        }


        /// <summary>
        /// Telegrams are offered only when the format has a filter.
        /// </summary>
        public override bool SupportsTelegrams() {
            return m_iFormat.HasFilter();
        }

        protected override bool DataReceived(ref byte[] bytes) {
            // The base handler sees the raw bytes first, and its result is what this method
            // returns.
            bool retval = base.DataReceived(ref bytes);

            object obj = new object();

            if(bytes == null || bytes.Length == 0) {
                return retval;
            }

            lock(obj) {
                try {
                    // Scanning starts at the old buffer length because earlier bytes were already
                    // checked and held no terminator.
                    int start = m_data.Count;
                    m_data.AddRange(bytes);
                    for(int i = start; i < m_data.Count; i++) {
                        if(m_iFormat.IsTerminator(m_data[i])) {
                            Telegram tg = new Telegram { m_packet = m_data.GetRange(0, i+1).ToArray() };
                            m_data.RemoveRange(0, i+1);
                            CheckFilter(tg);
                            // i = -1 restarts the scan at index 0 of what remains, so one chunk
                            // can yield several telegrams; e.g. "AB\nC\n" gives "AB\n" and then
                            // "C\n".
                            i = -1;
                            TelegramReceived(tg);
                        }
                    }
                } catch(Exception e) {
                    FileWriter.LogMessage(e.ToString());
                }
            }

            return retval;
        }

        public override void SendTelegram(Telegram telegram) {
            if(!telegram.HasData()) {
                return;
            }
            Write(FilterProcess(telegram.m_packet, telegram.MsgTag));

            // Debug-tagged telegrams are also logged as hex, 16 bytes per line, taken from the
            // unfiltered packet.
            if(telegram.MsgTag.MsgType == TelegramUid.TelegramType.Debug) {
                foreach(string line in GenericWriter.ConvertToHex(telegram.m_packet, 16)) {
                    FileWriter.LogMessage(line);
                }
            }

            // A terminator is appended only for IAsciiFormat formats whose packet is not already
            // terminated.
            if(!(m_iFormat is IAsciiFormat iAscii) || iAscii.IsTerminated(telegram.m_packet)) {
                return;
            }
            Write(iAscii.GetTerminatingArray());
        }

        public override StreamFormat GetStreamFormatType() {
            return StreamFormat.ASCII;
        }

    }

}
