/*
 * Base class for ports that send and receive framed telegrams over a Connection. Outgoing payloads
 * are framed in SendTelegram with a 0xA5 start byte, tag, length, six timestamp bytes, an XOR
 * checksum and a 0x5A end byte. Incoming bytes are fed into m_parser, which raises ReceiveTg for
 * each telegram. AddCommand puts commands in a locked queue. A 300 ms timer takes one command per
 * tick while the connection reports Connected and passes it to the subclass's Execute.
 * CloseWhenEmpty defers Disconnect until a tick finds the queue empty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Timers;

using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using Ixmebex.HubComms;
using Ixmebex.PageInterfaces;
using Ixmebex.InsHubCmd;
using System.Text;
using System.Xml;

namespace Ixmebex.FeedPages
{
   
    /// <summary>
    /// Received bytes go to the separate m_parser instance, not to the parser state this class
    /// inherits.
    /// </summary>
    public abstract class CommandQueue : ParseByteStream, ICommandQueue
    {
        protected ParseByteStream m_parser = new ParseByteStream();

        protected Connection m_connection       = null;
        protected const byte m_startA5      = 0xa5;
        /// <summary>
        /// This value is added to the payload length to form the length field written by
        /// SendTelegram.
        /// </summary>
        protected const int m_minPktLen     = 13;
        protected byte[] m_emptyTimestamp   = new byte[6];
        protected byte m_end5A              = 0x5a;

        protected string m_portName         = "Base";
        protected Queue<InsHub_Command> m_cmdQueue = new Queue<InsHub_Command>();
        /// <summary>
        /// Guards m_cmdQueue, because System.Timers.Timer raises Elapsed on thread-pool threads
        /// while AddCommand, IsBusy and CheckDisconnect can run on other threads.
        /// </summary>
        private readonly object m_cmdLock = new object();
        /// <summary>
        /// Replaced by each telegram that reaches the base ReceiveTg, so it holds only the latest
        /// parsed document.
        /// </summary>
        public XmlDocument m_doc;

        #region "Interface"

        // Data
        public void SubscribeToData(DataReceivedEvent ev)
        {
            // These subscription methods forward to m_connection, so the subclass constructor must
            // have set it before any of them is called.
            m_connection.AddListener(ev);
        }

        public void UnsubscribeToData(DataReceivedEvent ev)
        {
            m_connection.RemoveListener(ev);
        }

        // Status
        public void SubscribeToConnection(Action<ConnectionStatus> ev)
        {
            GenericPage.s_Report.LogMsg("Subscribing to " + m_portName);
            m_connection.AddConnectionStatus(ev);
        }

        public void UnsubscribeToConnection(Action<ConnectionStatus> ev)
        {
            m_connection.RemoveConnectionStatus(ev);
        }

        // State
        private event Action<int> QueueStateEvent;
        public void SubscribeToQueueState(Action<int> ev)
        {
            QueueStateEvent += ev;
        }

        public void UnsubscribeToQueueState(Action<int> ev)
        {
            QueueStateEvent -= ev;
        }

        protected void FireQueueState(int nLen)
        {
            QueueStateEvent?.Invoke(nLen);
        }

        private event Action<string> CmdInQueueStateEvent;
        public void SubscribeToCurrentCommandInQueue(Action<string> ev)
        {
            CmdInQueueStateEvent += ev;
        }

        public void UnsubscribeToCurrentCommandInQueue(Action<string> ev)
        {
            CmdInQueueStateEvent -= ev;
        }

        protected void FireCurrentCommandInQueueState(string cmd)
        {
            CmdInQueueStateEvent?.Invoke(cmd);
        }

        private event CommandResponse MsgDescEvent;
        public delegate void CommandResponse(string sMsg);
        public void SubscribeToMsgDescription(CommandResponse ev)
        {
            MsgDescEvent += ev;
        }

        public void UnsubscribeToMsgDescription(CommandResponse ev)
        {
            MsgDescEvent -= ev;
        }

        protected void FireMsgDescription(string sMsg)
        {
            MsgDescEvent?.Invoke(sMsg);
        }
        #endregion "Interface"

        /// <summary>
        /// Subscribes before the derived constructor runs. Because ReceiveTg is virtual, a subclass
        /// override still receives the telegrams.
        /// </summary>
        protected CommandQueue()
        {
            m_parser.SubscribeToTelegramReceived(ReceiveTg);
        }

        protected bool ReceiveReply(ref byte[] data)
        {
            foreach (var b in data)
            {
                m_parser.ProcessByte(b);
            }
            return false;
        }

        /// <summary>
        /// Every CRLF is removed before the text is loaded as XML. A message that is not
        /// well-formed XML, or an exception thrown inside ProcessMsg, is dropped silently.
        /// </summary>
        protected virtual void ReceiveTg(TelegramWrapper tg)
        {
            string message = Encoding.ASCII.GetString(tg.m_data).Replace("\r\n", "");

            if (string.IsNullOrEmpty(message))
                return;

            try
            {
                m_doc = new XmlDocument();
                m_doc.LoadXml(message);
                ProcessMsg(m_doc);
            }
            catch (Exception) { }
        }

        // Connection
        protected void ConnectionHandler(ConnectionStatus conn)
        {
            GenericPage.s_Report.LogMsg(string.Format("{0} Port: {1}", m_portName, conn));
        }
        protected abstract void ProcessMsg(XmlDocument xDoc);

        public abstract bool Execute(string sCmd);
        public abstract bool Execute(byte[] msg);

        public ConnectionStatus GetStatus() { return m_connection.GetStatus(); }

        public void Connect()
        {
            GenericPage.s_Report.LogMsg(m_portName+ " Port: try to connect");
            m_connection.Open();
            // The flag is cleared after Open so an earlier CloseWhenEmpty request does not close
            // the new connection.
            m_bDisconnect = false;
        }

        public virtual void Disconnect()
        {
            GenericPage.s_Report.LogMsg(m_portName + " Port: close the connection");
            m_connection.Close();
        }

        public void CloseWhenEmpty()
        {
            m_bDisconnect = true;
        }

        protected Timer m_tmCmd = null;
        /// <summary>
        /// The timer is created only once; later calls just restart it.
        /// </summary>
        protected void InitTimer()
        {
            if (m_tmCmd == null)
            {
                m_tmCmd = new Timer(300);
                m_tmCmd.Elapsed += m_tmCmd_Elapsed;
            }
            m_tmCmd.Start();
        }

        /// <summary>
        /// Stopping first means a slow send cannot overlap the next tick. While the link is not
        /// Connected, nothing is dequeued and the timer keeps polling every 300 ms.
        /// </summary>
        protected virtual void m_tmCmd_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_tmCmd.Stop();
            if ((m_connection != null) && (m_connection.GetStatus() == ConnectionStatus.Connected))
            {
                InsHub_Command cmd = DequeueCommand();
                if (cmd != null)
                {
                    FireCurrentCommandInQueueState(cmd.ToString());
                    if (cmd.IsBinary())
                    {
                        Execute(cmd.CreateBinary());
                    }
                    else
                    {
                        Execute(cmd.CreateCommand());
                    }
                }
                CheckDisconnect();
            }
            m_tmCmd.Start();
        }

        private bool m_bDisconnect = false;
        /// <summary>
        /// Disconnects only when both conditions hold: the queue is empty and CloseWhenEmpty has
        /// been called.
        /// </summary>
        protected virtual void CheckDisconnect()
        {
            lock (m_cmdLock) { if (m_cmdQueue.Count > 0) return; }
            if (m_bDisconnect)
            {
                Disconnect();
            }
        }
        public bool IsBusy() { lock (m_cmdLock) { return (m_cmdQueue.Count > 0); } }

        /// <summary>
        /// Takes the next queued command under the queue lock, or null when none is queued.
        /// </summary>
        protected InsHub_Command DequeueCommand()
        {
            lock (m_cmdLock) { return m_cmdQueue.Count > 0 ? m_cmdQueue.Dequeue() : null; }
        }

        /// <summary>
        /// With bExit, the timer is stopped and pending commands are discarded, so the new command
        /// is the only one left. If the timer was never created, bExit has no effect. The count is
        /// read inside the lock so the reported length matches this enqueue.
        /// </summary>
        protected void AddCommand(InsHub_Command cmd, bool bExit = false)
        {
            if (bExit && m_tmCmd != null)
            {
                m_tmCmd.Stop();
                lock (m_cmdLock) { while (m_cmdQueue.Count > 0) { m_cmdQueue.Dequeue(); } }
            }

            int nCount;
            lock (m_cmdLock)
            {
                m_cmdQueue.Enqueue(cmd);
                nCount = m_cmdQueue.Count;
            }
            InitTimer();
            FireQueueState(nCount);
        }

        /// <summary>
        /// XOR over all bytes, starting from 0. For example, {0xA5, 0x01, 0x02} gives 0xA5^0x01 =
        /// 0xA4, then 0xA4^0x02 = 0xA6. An empty list gives 0.
        /// </summary>
        public byte CalculateChecksum(List<byte> bList)
        {
            return bList.Aggregate((byte)0, (current, b2) => (byte)(current ^ b2));
        }

        /// <summary>
        /// The frame is written in this order: start byte, tag bytes, length, timestamp, payload,
        /// checksum, end byte. The checksum covers everything from the start byte through the
        /// payload, but not the end byte. A 4-byte payload gives a length field of 17.
        /// </summary>
        public virtual void SendTelegram(Telegram telegram)
        {
            if (!telegram.HasData()) { return; }

            var bList = new List<byte> { m_startA5 };

            bList.AddRange(telegram.MsgTag.GetBytes());

            bList.AddRange(HelperFunctions.ConvertToBytes((short)(telegram.m_packet.Length + m_minPktLen)));
            bList.AddRange(m_emptyTimestamp);
            bList.AddRange(telegram.m_packet);

            bList.Add(CalculateChecksum(bList));
            bList.Add(m_end5A);

            var bArray = bList.ToArray();

            m_connection.Write(ref bArray);
        }
    }
}
