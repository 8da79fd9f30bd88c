using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    /// <summary>
    /// Abstract class for making connections, used to add new connection manner
    /// </summary>
    public abstract class Connection : INshConnection, IConnection
    {
        #region Local variables.
        /// <summary>
        /// the creation time for the port that has led to its system time,
        /// sometimes it can be different and require offset
        /// </summary>
        protected DateTimeOffset m_nshSchedule = DateTimeOffset.MinValue;

        /// <summary>
        /// port which made this connection
        /// </summary>
        protected IPortConfig m_pc;

        /// <summary>
        /// index of nsh time stamp
        /// </summary>
        protected byte m_nTimestampIndex;

        /// <summary>
        /// times (in seconds) from NSH messages
        /// </summary>
        protected uint m_nSeconds;

        /// <summary>
        /// this is a specific Nano SI unit - not Nanoseconds!
        /// </summary>
        protected uint m_nNanoSecs;

        /// <summary>
        /// for nsh the seconds ticks back to 0 if last value is ffffffff
        /// </summary>
        protected bool m_bSecondsRollover;

        /// <summary>
        /// any time offset created in the pc
        /// </summary>
        protected TimeSpan m_pcOffset;

        /// <summary>
        /// the connected state
        /// </summary>
        protected ConnectionStatus m_connected;

        /// <summary>
        /// log for incomming data
        /// </summary>
        protected IFileLogger m_inLogger;

        /// <summary>
        /// log for outgoing
        /// </summary>
        protected IFileLogger m_outLogger;

        /// <summary>
        /// enable tracking incomming data dor single and separate logs
        /// </summary>
        public bool m_bLogIncoming;

        /// <summary>
        /// enable tracking outgoing data for single and separate logs
        /// </summary>
        public bool m_bLogOutgoing;

        /// <summary>
        /// unified log with separators for incoming and outgoing
        /// </summary>
        public bool m_bLogInOut;
        
        /// <summary>
        /// true = will add timestamps [yyyy'/'MM'/'dd HH:mm:ss.k]
        /// </summary>
        public bool m_bTimestamp;

        /// <summary>
        /// true the log file will stay open (can cause cross logging for multiple devices)
        /// </summary>
        public bool m_bKeepOpen;
        
        /// <summary>
        /// convert the message to an asciii version
        /// </summary>
        private bool m_ascii;

        /// <summary>
        /// next timestamp is at the start of line
        /// </summary>
        private bool m_bNextTimestampOut = true;
        
        /// <summary>
        /// last error captured
        /// </summary>
        protected string m_sLastError = "";

        /// <summary>
        /// state for constructing an ascii string
        /// </summary>
        private readonly MessagePacket m_messagePacket = new MessagePacket();

        /// <summary>
        /// time (from Nsh) needs to be set to match pc
        /// </summary>
        protected bool m_bSetTime = true;

        /// <summary>
        /// store for nsh messaages
        /// </summary>
        protected byte[] m_nshData = new byte[4];
        #endregion

        #region Constructors
        /// <summary>
        /// generic constructor - needs to ported info and copy of the logger
        /// </summary>
        /// <param name="pc"></param>
        /// <param name="iUseThisFile">incming usually will create the file while outgoing needs the same logging requests</param>
        /// <param name="iUseThisFileOut">incoming can create the file handler</param>
        protected Connection(IPortConfig pc, IFileLogger iUseThisFile = null, IFileLogger iUseThisFileOut = null)
        {
            m_pc = pc;
            m_connected = ConnectionStatus.IDisconnected;
            m_inLogger = iUseThisFile ?? new FileWriter();
            // The incoming log takes the base name and the outgoing log the '_out' suffix, so both
            // can exist side by side.
            m_inLogger.SetLogParameters(pc, "");
            m_inLogger.Prefix = pc.CheckFlag(LogFlags.NumericLogPrefix);
            m_outLogger = iUseThisFileOut ?? new FileWriter();
            m_outLogger.SetLogParameters(pc, "_out");
            m_outLogger.Prefix = pc.CheckFlag(LogFlags.NumericLogPrefix);
            m_bLogIncoming = pc.CheckFlag(LogFlags.LogIncoming);
            m_bLogOutgoing = pc.CheckFlag(LogFlags.LogOutgoing);
            m_bTimestamp = pc.CheckFlag(LogFlags.AddTimestamp);
            m_ascii = pc.CheckFlag(LogFlags.Ascii);
            m_bLogInOut = pc.CheckFlag(LogFlags.LogSingleFile);
            m_bKeepOpen = pc.CheckFlag(LogFlags.KeepOpen);
            NshStream = pc.IsType(StreamFormat.Nsh);
            // Applied after the flags are read so it can override them: hex and binary formats
            // turn ASCII off, and binary formats also turn timestamps off, since a binary file
            // cannot hold them.
            ApplySubFormat(pc.GetFormat() & StreamFormat.FilterFormat);
        }

        /// <summary>
        /// make sure the file logger matches the sub format
        /// </summary>
        /// <param name="sf"></param>
        private void ApplySubFormat(StreamFormat sf)
        {
            switch (sf)
            {
                case StreamFormat.ASCII:
                    m_inLogger.FileType = EFileType.TextData;
                    m_outLogger.FileType = EFileType.TextData;
                    break;
                case StreamFormat.ByteStuffed:
                    m_inLogger.FileType = EFileType.HexData;
                    m_outLogger.FileType = EFileType.HexData;
                    m_ascii = false;
                    break;
                case StreamFormat.Multiplex:
                case StreamFormat.A5:
                    m_inLogger.FileType = EFileType.BinaryData;
                    m_outLogger.FileType = EFileType.BinaryData;
                    m_ascii = false;
                    m_bTimestamp = false;
                    break;
            }
        }

        /// <summary>
        /// check if a flag is set in a numeric flag value
        /// </summary>
        /// <param name="nFlag"></param>
        /// <param name="f"></param>
        /// <returns></returns>
        protected bool CheckFlags(int nFlag, LogFlags f)
        {
            // True only if every bit of f is set: nFlag 0b0110 with f 0b0010 is true, with f
            // 0b0011 false.
            return (nFlag & (int)f) == (int)f;
        }

        /// <summary>
        /// apply a new port configuration to the connection and its loggers
        /// </summary>
        /// <param name="sp"></param>
        public virtual void UpdateConfig(IPortConfig sp)
        {
            m_pc = sp;
            m_bKeepOpen = sp.CheckFlag(LogFlags.KeepOpen);
            m_inLogger.SetLogParameters(sp, "");
            m_outLogger.SetLogParameters(sp, "_out");
            m_bLogIncoming = sp.CheckFlag(LogFlags.LogIncoming);
            m_bLogOutgoing = sp.CheckFlag(LogFlags.LogOutgoing);
            m_bLogInOut = sp.CheckFlag(LogFlags.LogSingleFile);
            // Unlike the constructor, this also switches the loggers' Logging on or off from the
            // flags; the sub format is then applied again over the flags.
            m_inLogger.Logging = m_bLogIncoming || m_bLogInOut;
            m_inLogger.Prefix = sp.CheckFlag(LogFlags.NumericLogPrefix);
            m_outLogger.Logging = m_bLogOutgoing;
            m_outLogger.Prefix = sp.CheckFlag(LogFlags.NumericLogPrefix);
            m_ascii = sp.CheckFlag(LogFlags.Ascii);
            m_bTimestamp = sp.CheckFlag(LogFlags.AddTimestamp);
            ApplySubFormat(sp.GetFormat() & StreamFormat.FilterFormat);
        }
        #endregion
        
        #region Connection - direct connection
        /// <summary>
        /// open connection, activate logging and register data handler
        /// </summary>
        public abstract void Open();

        /// <summary>
        /// close connection
        /// </summary>
        public virtual void Close()
        {
            // Drops this instance's own handlers so no data or status arrives after closing.
            RemoveConnectionStatus(ConnectionUpdate);
            RemoveListener(DataReceived);
            // A 'Closing' marker goes to both logs before logging is turned off.
            var bytes = Encoding.ASCII.GetBytes("Closing");
            if (m_inLogger != null)
            {
                m_inLogger.Write(bytes);
                if (!m_bKeepOpen)
                    m_inLogger.Logging = false;
            }

            if (m_outLogger == null)
                return;

            m_outLogger.Write(bytes);
            if (!m_bKeepOpen) m_outLogger.Logging = false;
        }

        /// <summary>
        /// write data and add to log
        /// </summary>
        /// <param name="data"></param>
        public virtual void Write(ref byte[] data)
        {
            // Logged before NSH encoding, so the logs hold the plain payload rather than the
            // encoded words.
            if (m_bLogOutgoing || m_bLogInOut)
                // prior to write incase of any corruption by comms
                LogData(data, false);

            // Data for non-NSH streams is passed on unchanged.
            if (!NshStream)
                return;
            // MinValue means no schedule is pending, so the data is encoded for immediate
            // execution.
            if (m_nshSchedule == DateTimeOffset.MinValue)
                data = NshEncodeImmediate(data).ToArray();
            else
            {
                data = NshEncodeSchedule(m_nshSchedule, data).ToArray();
                // A schedule applies to one write only; the next write is immediate unless
                // SetSchedule is called again.
                m_nshSchedule = DateTimeOffset.MinValue;
            }
        }

        #endregion

        #region id
        /// <summary>
        /// get the id from the port that has generate this connection
        /// </summary>
        /// <returns></returns>
        public ushort GetUID()
        {
            return m_pc.Uid;
        }
        #endregion

        #region IConnection
        /// <summary>
        /// add a new exception handler
        /// </summary>
        /// <param name="act"></param>
        void IConnection.AddExceptionHandler(Action<Exception> act)
        {
            ActException += act;
        }

        /// <summary>
        /// remove an exception handler
        /// </summary>
        /// <param name="act"></param>
        void IConnection.RemoveExceptionHandler(Action<Exception> act)
        {
            if (ActException != null)
                ActException -= act;
        }

        /// <summary>
        /// exception handler for Exception delegate
        /// </summary>
        private event Action<Exception> ActException;

        /// <summary>
        /// fire an exception to the attached handlers
        /// </summary>
        /// <param name="ex"></param>
        protected void FireException(Exception ex)
        {
            ActException?.Invoke(ex);
        }

        /// <summary>
        /// get the last error string
        /// </summary>
        /// <returns></returns>
        public virtual string GetLastError()
        {
            var err = m_sLastError;
            // Reading clears the error, so a second call returns an empty string.
            m_sLastError = "";
            return err;
        }

        /// <summary>
        /// set an error message
        /// </summary>
        /// <param name="s"></param>
        protected void SetError(string s)
        {
            m_sLastError = s;
        }
        #endregion

        #region Logging
        /// <summary>
        /// capture the tx counter and rx counter (if available) in bytes
        /// </summary>
        /// <param name="receivedBytes"></param>
        /// <param name="sentBytes"></param>
        public abstract void GetCounters(out int receivedBytes, out int sentBytes);


        /// <summary>
        /// determine if the output connection is disable
        /// </summary>
        public bool Logging
        {
            get => m_inLogger.Logging || m_outLogger.Logging;
            set
            {
                // Setting applies to both loggers; reading is true if either one is logging.
                m_inLogger.Logging = value;
                m_outLogger.Logging = value;
            }
        }

        /// <summary>
        /// update the log path file path name
        /// </summary>
        /// <param name="path"></param>
        public void SetLogPath(string path)
        {
            m_inLogger.LogPath = path;
            m_outLogger.LogPath = path;
            m_pc.LogPath = path;
        }

        /// <summary>
        /// capture the incoming logger
        /// </summary>
        /// <returns></returns>
        public ILogging GetIncomingLogger()
        {
            return m_inLogger;
        }

        /// <summary>
        /// capture the outgoing logger
        /// </summary>
        /// <returns></returns>
        public ILogging GetOutgoingLogger()
        {
            return m_outLogger;
        }

        /// <summary>
        /// update log flags if need enable or
        /// </summary>
        /// <param name="lf"></param>
        public void UpdateLogFlags(LogFlags lf)
        {
            m_pc.SetLogFlags(lf);

            m_bLogIncoming = m_pc.CheckFlag(LogFlags.LogIncoming);
            m_bLogOutgoing = m_pc.CheckFlag(LogFlags.LogOutgoing);
            m_bLogInOut = m_pc.CheckFlag(LogFlags.LogSingleFile);
            // The incoming logger also runs when only the single combined log is on.
            m_inLogger.Logging = m_bLogIncoming || m_bLogInOut;
            m_outLogger.Logging = m_bLogOutgoing;
            m_ascii = m_pc.CheckFlag(LogFlags.Ascii);
            m_bTimestamp = m_pc.CheckFlag(LogFlags.AddTimestamp);
            ApplySubFormat(m_pc.GetFormat() & StreamFormat.FilterFormat);
        }

        /// <summary>
        /// add listen to received NOTIFY messages - for notify other programs
        /// </summary>
        /// <param name="ev"></param>
        public void AddListener(DataReceivedEvent ev)
        {
            DataReceiver += ev;
        }

        /// <summary>
        /// remove an existing listner - for notify other programs
        /// </summary>
        /// <param name="ev"></param>
        public void RemoveListener(DataReceivedEvent ev)
        {
            if (DataReceiver != null)
                DataReceiver -= ev;
        }

        /// <summary>
        /// count number of listers
        /// </summary>
        /// <returns></returns>
        public int CountListeners()
        {
            // Zero when no listener is attached.
            return DataReceiver?.GetInvocationList().Length ?? 0;
        }

        /// <summary>
        /// provide a generic name for control implementation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (m_pc != null)
                return m_pc.Name;
            return "undefined";
        }

        /// <summary>
        /// notify all attached parties 
        /// </summary>
        /// <param name="data">data to be decoded</param>
        protected bool DataReceived(ref byte[] data)
        {
            var bProcessed = false;
            // With no listener attached nothing is decoded or logged, so the NSH timing state is
            // not updated either.
            if (DataReceiver == null) return false;
            try
            {
                // Decoding comes first so the log and the listeners both see the plain payload,
                // and the caller's buffer is replaced with it through ref.
                if (NshStream)
                    data = NshDecode(ref data);
                LogData(data, true);
                if (DataReceiver != null)
                    bProcessed = DataReceiver(ref data);
            }
            catch (Exception e)
            {
                // Errors are stored for GetLastError rather than raised to the exception handlers,
                // and the method then returns false.
                SetError($"Parsing error {e}");
            }
            return bProcessed;
        }

        private static bool HasLineEnd(IReadOnlyList<byte> bData)
        {
            var lineEnd = false;
            var i = bData.Count;
            while (!lineEnd && (--i) >= 0)
                lineEnd = (bData[i] == '\n') || (bData[i] == '\r');
            return lineEnd; 
        }
        #endregion

        #region Logging
        /// <summary>
        /// log data received from port or client, data will be stored to raw file or log file
        /// </summary>
        /// <param name="bData">plain byte data</param>
        protected void LogIncoming(byte[] bData)
        {
            // Without ASCII mode each chunk goes straight out in the logger's current file type.
            if (!m_ascii)
                m_inLogger.Write(bData); // write to teh binary log
            else if (m_messagePacket.AddToBuffer(bData))
            {
                // Reached only once AddToBuffer reports a complete message; partial messages stay
                // buffered.
                if (m_bTimestamp)
                {
                    // timstamps can not be stored in the binary file!
                    // convert back the to text file type

                    m_inLogger.FileType = EFileType.TextData;
                    // NSH streams are stamped with the device time of the last decoded word, other
                    // streams with the packet's own time.
                    if (NshStream)
                        m_inLogger.WriteText( LastCommandTime.ToString("yyyy'/'MM'/'dd HH:mm:ss.ff ") );
                    else
                        m_inLogger.WriteText( m_messagePacket.GetTimestamp() );
                }

                if (m_messagePacket.HasBinary())
                {
                    m_inLogger.WriteLn(m_messagePacket.GetText()); // ensure line feed

                    var bBinRead = m_messagePacket.GetBinary();
                    var bConvToText = false; // filename conversion to text, make sure has CR/LF
                    // Binary content starting with '%' is written as text followed by a line end;
                    // any other binary content is written as hex.
                    if (bBinRead[0] == '%') // narrator status line
                    {
                        m_inLogger.FileType = EFileType.TextData;
                        bConvToText = true;
                    }
                    else
                        m_inLogger.FileType = EFileType.HexData;

                    m_inLogger.Write(m_messagePacket.GetBinary());

                    if (bConvToText)
                        m_inLogger.WriteLn("");
                }
                else
                    m_inLogger.WriteText(m_messagePacket.GetText());
                // Reset after every complete message so the next one starts empty.
                m_messagePacket.Reset();
            }
        }

        /// <summary>
        /// Decide best filing location for a file
        /// </summary>
        /// <param name="bData"></param>
        protected void LogData(byte[] bData, bool bIncoming)
        {
            // With a single combined log, both directions go through the incoming logger.
            if ((m_bLogIncoming && bIncoming) || m_bLogInOut)
                LogIncoming(bData);
            else if (m_bLogOutgoing && !bIncoming)
            {
                byte[] bData2;
                // An outgoing line gets a timestamp only after a chunk that contained CR or LF, or
                // when the file is not open yet, so a line split over several writes gets one
                // stamp.
                if (m_bTimestamp && ( m_bNextTimestampOut || !m_outLogger.IsOpen() ) )
                {
                    bData2 = InsertTimestamp(bData, 0);
                    // Overwrites the opening bracket of the stamp, so the line reads '>' followed
                    // by the date, time and closing bracket.
                    bData2[0] = (byte) '>'; // message direction indicator
                }
                else if (m_ascii)
                {
                    // Without timestamps, ASCII mode still marks outgoing data with '>'.
                    var lbytes = new List<byte>(bData.Length + 1) {(byte) '>'};
                    lbytes.AddRange(bData);
                    bData2 = lbytes.ToArray();
                }
                else
                    bData2 = bData;

                m_outLogger.Write(bData2);
                // The line-start flag is only tracked while timestamps are on.
                if (m_bTimestamp)
                    m_bNextTimestampOut = HasLineEnd(bData);
            }
        }

        /// <summary>
        /// Insert timestamps into the start of the log file
        /// </summary>
        /// <param name="bData"></param>
        /// <param name="nInsertPoint"></param>
        /// <returns></returns>
        protected byte[] InsertTimestamp(byte[] bData, int nInsertPoint)
        {
            var now = GenericWriter.GetNow();
            // For NSH streams the time is the device time shifted by the measured PC offset.
            if (NshStream)
                now = (LastCommandTime + m_pcOffset).UtcDateTime;

            // The ff specifier gives hundredths of a second.
            var nowstr = now.ToString("[yyyy'/'MM'/'dd HH:mm:ss.ff] ");
            // Null data gives just the stamp.
            var len = bData?.Length ?? 0;
            var databuf = new List<byte>(len + nowstr.Length);
            // The stamp is spliced in only when the insert point lies strictly inside the data;
            // zero, negative or past-the-end points put it first. With 5 bytes and point 3 the
            // result is 3 bytes, the stamp, then 2 bytes.
            if (len > nInsertPoint && nInsertPoint > 0)
            {
                databuf.AddRange(bData.Take(nInsertPoint));
                databuf.AddRange(Encoding.ASCII.GetBytes(nowstr));
                databuf.AddRange(bData.Skip(nInsertPoint));
            }
            else
            {
                databuf.AddRange(Encoding.ASCII.GetBytes(nowstr));
                if (len > 0)
                    databuf.AddRange(bData);
            }
            return databuf.ToArray();
        }

        /// <summary>
        /// data receiver handler
        /// </summary>
        protected event DataReceivedEvent DataReceiver;
        #endregion

        #region IConnection connection status
        /// <summary>
        /// add method to capture connection status notifications
        /// </summary>
        /// <param name="ev"></param>
        public void AddConnectionStatus(Action<ConnectionStatus> ev)
        {
            ConnectUpdate += ev;
        }

        /// <summary>
        /// remove listener to connection status notifications
        /// </summary>
        /// <param name="ev"></param>
        public void RemoveConnectionStatus(Action<ConnectionStatus> ev)
        {
            ConnectUpdate -= ev;
        }

        /// <summary>
        /// notify all attached  parties that connection has been updated
        /// </summary>
        /// <param name="conn"></param>
        protected void ConnectionUpdate(ConnectionStatus conn)
        {
            // Moving into Connected reapplies the stored config, so logger settings changed while
            // disconnected take effect before listeners are told.
            if (m_connected != conn && conn == ConnectionStatus.Connected && m_pc != null)
                UpdateConfig(m_pc);
            // Stored before notifying, so handlers that call GetStatus see the new state.
            m_connected = conn;
            ConnectUpdate?.Invoke(conn);
        }

        /// <summary>
        /// connection update
        /// </summary>
        protected event Action<ConnectionStatus> ConnectUpdate;
        #endregion

        #region INshConnection
        /// <summary>
        /// nsh encoded byte stream or not
        /// </summary>
        public bool NshStream { get; set; }

        /// <summary>
        /// decode an NSH Byte stream
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected virtual byte[] NshDecode(ref byte[] data)
        {
            var bytes = new List<byte>();
            uint nSeconds = m_nSeconds;
            uint nNanos = 0;

            foreach (var b in data)
            {
                // Keeps the write inside the 4-byte store if the index was left out of range.
                if (m_nTimestampIndex > 3) m_nTimestampIndex = 0;
                // Every value in the stream is a big-endian 4-byte word. The index is a field, not
                // a local, so a word split across two received buffers is completed by the next
                // call.
                m_nshData[m_nTimestampIndex++] = b;

                // do we have a timestamp
                if (m_nTimestampIndex == 4)
                {
                    m_nTimestampIndex = 0;
                    // get the timestamp from cached values
                    uint nTime = 0;
                    // Big-endian assembly: bytes 80 00 00 41 give 0x80000041.
                    for (byte i = 0; i < 4; i++)
                        nTime += (uint)m_nshData[i] << (24 - i * 8);

                    // A word of all ones carries no data byte; it only marks the next word as a
                    // seconds value.
                    if (nTime == 0xffffffff)
                    {
                        FileWriter.LogMessage("rollover received");
                        // next value is timestamp rollover!
                        m_bSecondsRollover = true;
                    }

                    // sequence received - 
                    // first one is seconds timestamp rollover counter
                    // second is the next value from last seconds timestamp
                    // we can ignore the rollover but has to be recorded if found
                    // seconds offset will always be by itself
                    // nanos offset will ignore the first two (null) bytes
                    else if (m_bSecondsRollover)
                    {
                        // The word after a rollover marker is the whole-second count and also
                        // carries no data byte.
                        nSeconds = nTime;
                        m_bSecondsRollover = false;
                    }
                    else
                    {
                        // Any other word carries one data byte in its low 8 bits and the time in
                        // the upper 24. For 0x80000041 the byte is 0x41 and nNanos is 0x800000.
                        nNanos = nTime >> 8;
                        bytes.Add(m_nshData[3]);
                    }

                    // set the clock if requested
                    if (m_bSetTime)
                    {
                        // While m_bSetTime is set, the stored time and the PC offset are refreshed
                        // after every word, so they follow the most recent word.
                        m_nSeconds = nSeconds;
                        m_nNanoSecs = nNanos;
                        m_pcOffset = (DateTimeOffset)GenericWriter.GetNow() - LastCommandTime;
                    }
                }
            }
            // Only data bytes are returned, one per completed data word; marker and seconds words
            // add nothing.
            return bytes.ToArray();
        }

        /// <summary>
        /// convert last timestamp into a time
        /// </summary>
        public DateTimeOffset LastCommandTime
        {
            get
            {
                var baseTime = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
                // timestamp uses milliseconds when put into the message
                baseTime = baseTime.AddSeconds(m_nSeconds);
                // The field is divided by 10^6 and added as milliseconds, so 500,000,000 adds 500
                // ms. With both fields zero the result is the Unix epoch in UTC.
                return baseTime.AddMilliseconds(m_nNanoSecs / 1000000.0);
            }
        }

        /// <summary>
        /// set the schedule for the next message at some point in the future
        /// </summary>
        /// <param name="schedule"></param>
        public void SetSchedule(DateTimeOffset schedule)
        {
            m_nshSchedule = schedule;
        }

        /// <summary>
        /// convert normal data into NSH stream for immediate execution
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        protected static IEnumerable<byte> NshEncodeImmediate(IEnumerable<byte> data)
        {
            var bytes = new List<byte>();
            foreach (var bl in data)
            {
                // Each byte becomes one big-endian word 0x800000nn: bit 31 set, zero time, the
                // byte in the low 8 bits. Byte 0x41 is sent as 80 00 00 41, so the output is four
                // times the input length.
                bytes.AddRange(BitConverter.GetBytes(0x80000000 | bl).Reverse());
            }
            return bytes;
        }

        /// <summary>
        /// convert stream into a schedule NSH stream
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        protected static IEnumerable<byte> NshEncodeSchedule(DateTimeOffset schedule,
            IEnumerable<byte> data)
        {
            var bytes = new List<byte>();

            // send a pulse counter rollover to reset the seconds counter to the new schedule
            bytes.AddRange(BitConverter.GetBytes(0xffffffff));

            // trim time to sec
            var full = schedule - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
            // DateTimeOffset ticks are 100 ns, so dividing by 10^7 gives whole seconds since the
            // Unix epoch in UTC.
            var nSec = (uint)(full.Ticks / 10000000);
            // convert the remaining fraction of a second to nanoseconds
            var nMilSec = (uint)((full.Ticks - (long)(nSec * 10000000UL)) * 1000000 / 10000);
            // Reversed to put the word in big-endian order on little-endian hosts, the order
            // NshDecode reads.
            bytes.AddRange(BitConverter.GetBytes(nSec).Reverse());

            // convert list to byte stream and send first value with offset
            byte[] b;
            // Avoids a copy when the caller already passed an array.
            if (data is byte[] v2)
                b = v2;
            else
                b = data.ToArray();

            // The first data byte replaces the low 8 bits of the nanosecond value and bit 31 is
            // cleared, while immediate words set it. Only this first byte carries the schedule. An
            // empty data sequence makes First throw.
            bytes.AddRange(BitConverter.GetBytes(nMilSec & 0x7fffff00 | b.First()).Reverse());
            // send remaining bytes without schedule
            bytes.AddRange(NshEncodeImmediate(b.Skip(1)));

            return bytes;
        }
        #endregion

        public virtual ConnectionStatus GetStatus()
        {
            return m_connected;
        }

        /// <summary>
        /// true if the comms is in ascii, false for binary
        /// </summary>
        public bool Ascii
        {
            get => m_ascii;
            set
            {
                if (value == m_ascii) return;
                m_ascii = value;
                // A binary log keeps its type; otherwise the file type follows the ASCII setting,
                // text or hex.
                if (m_inLogger.FileType != EFileType.BinaryData)
                    m_inLogger.FileType = m_ascii ? EFileType.TextData : EFileType.HexData;
            }
        }

        /// <summary>
        /// send a hex zero char to the serialport
        /// </summary>
        public virtual void SendBreak(int nDuration)
        {
        }
    }
}
