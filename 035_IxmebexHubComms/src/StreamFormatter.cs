using System.Collections.Generic;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    /// <summary>
    /// Base of the stream formatters: listens to the bytes of a Connection, lets the derived
    /// format cut them into Telegrams and hands those to the subscribers (the Port); on the way
    /// out it writes the formatted bytes to the Connection.
    /// </summary>
    public abstract class StreamFormatter
    {
        protected Connection m_connection;
        protected IBaseFormat m_iFormat;
        protected List<byte> m_data = new List<byte>();
        protected static readonly byte[] m_emptyTimestamp = new byte[6];

        public int m_nAlarmTriggerRecv;
        public int m_nAlarmTriggerTx;
        public FormatFlags m_formatFlags;

        private event TelegramReceivedHandler TelegramEvent;

        protected StreamFormatter(Connection connection)
        {
            m_connection = connection;
            m_connection?.AddListener(DataReceived);
        }

        public abstract bool SupportsTelegrams();
        public abstract void SendTelegram(Telegram telegram);
        public abstract StreamFormat GetStreamFormatType();

        /// <summary>
        /// Bytes arriving from the connection; the derived formats collect them in m_data.
        /// </summary>
        protected virtual bool DataReceived(ref byte[] bytes)
        {
            return false;
        }

        /// <summary>
        /// True when the configured format (its framing part) is the one this formatter handles.
        /// </summary>
        public bool IsFormat(StreamFormat sf)
        {
            return (sf & StreamFormat.eFormat) == GetStreamFormatType();
        }

        public void SubscribeToTelegrams(TelegramReceivedHandler handler)
        {
            TelegramEvent += handler;
        }

        public void UnsubscribeToTelegrams(TelegramReceivedHandler handler)
        {
            TelegramEvent -= handler;
        }

        /// <summary>
        /// Stop listening to the connection.
        /// </summary>
        public void Disconnect()
        {
            m_connection?.RemoveListener(DataReceived);
        }

        /// <summary>
        /// The port's filter, when it has one, gives the telegram its tag.
        /// </summary>
        protected void CheckFilter(Telegram tg)
        {
            ITgFilter filter = m_iFormat?.GetFilter();
            if (filter != null && tg.m_packet != null && filter.IsMatch(tg.m_packet, out TelegramUid uid) && uid != null)
            {
                tg.MsgTag = uid;
            }
        }

        /// <summary>
        /// The port's filter may rewrite the outgoing bytes.
        /// </summary>
        protected byte[] FilterProcess(byte[] bytes, TelegramUid uid)
        {
            ITgFilter filter = m_iFormat?.GetFilter();
            if (filter != null && filter.HasProcess)
            {
                return filter.Process(bytes, uid);
            }
            return bytes;
        }

        protected void TelegramReceived(Telegram tg)
        {
            if (tg.MsgTag == null)
            {
                tg.MsgTag = TelegramUid.Filter_All();
            }
            if (tg.Timestamp == default(System.DateTime))
            {
                tg.Timestamp = System.DateTime.UtcNow;
            }
            if ((m_formatFlags & FormatFlags.FormatStripEmpty) != 0 && !tg.HasData())
            {
                return;
            }
            TelegramEvent?.Invoke(tg);
        }

        protected void Write(byte[] data)
        {
            m_connection.Write(ref data);
        }
    }
}
