/*
 * Writes raw bytes and text lines to log files that roll over after a set number of minutes. It
 * also decodes a binary hub status report into per-port and per-pipe records, and frames telegrams
 * on a byte stream with DLE escaping and a trailing checksum byte. FileWriter resolves a shared
 * data folder, applies directory security, and opens its file on the first Write after logging is
 * switched on. Changing the path, the suffix or the logging flag closes the file, so the next
 * write reopens it under the new name. HubReport is one shared instance: ProcessReport checks a
 * full report's length with IsComplete, then rebuilds the port and pipe lists and raises the stat
 * event. Alarms from the writer and from the stream formatter both go through FileWriter's static
 * error logger, and while that logger is null they are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    public class FileWriter : GenericWriter, IFileLogger, ILogging
    {
        #region static properties
        /// <summary>
        /// Copied into LogPeriod by each new FileWriter, so changing it affects only writers
        /// created afterwards.
        /// </summary>
        public static ushort DefaultPeriod { get; set; } = 10; //Default period (in minutes) used to set the file logging period
        #endregion

        #region file writing properties
        /// <summary>
        /// Shared by all writers and overwritten by GetDataDirectory whenever a non-empty
        /// application name is passed, so later calls with no name reuse the last name given.
        /// </summary>
        protected static string m_sApplication = "HubComms";
        /// <summary>
        /// Time at which the current file was opened; it goes into the file name and starts the
        /// rollover period that CheckFileState measures.
        /// </summary>
        private DateTime m_fileDateTime;
        /// <summary>
        /// Appended to the file name; changing it through LogSuffix closes the current file.
        /// </summary>
        private string m_sSuffix;
        /// <summary>
        /// Explicit log folder; while it is empty, files go under the shared m_baseLogPath instead.
        /// </summary>
        private string m_sFilePath;

        /// <summary>
        /// Receives every message and alarm from this file's classes; while it is null, LogMessage
        /// and both SendAlarm overloads do nothing.
        /// </summary>
        public static IErrorReport m_errorLogging;
        /// <summary>
        /// Shared default log folder for every writer without a LogPath, filled in by CheckBasePath
        /// on the first open.
        /// </summary>
        public static string m_baseLogPath;

        /// <summary>
        /// Gate for all writing: Write and WriteText do nothing while it is false, and clearing it
        /// through Logging closes the file.
        /// </summary>
        private bool m_bLogging;

        public static void LogMessage(string sMsg)
        {
            m_errorLogging?.LogMsg(sMsg);
        }
        public static void SendAlarm(Telegram tg)
        {
            m_errorLogging?.SendAlarm(tg);
        }

        public FileWriter()
        {
            // Logging starts off, so no file is created until Logging is set true and data is
            // written.
            m_bLogging = false;
            LogPeriod = DefaultPeriod;
        }

        #endregion

        #region directory manipulation
        /// <summary>
        /// Builds the shared documents folder plus a fixed subfolder and, when asked, the
        /// application folder, creating it with user directory security if it is missing. An
        /// existing folder gets its access control reapplied only when setAccessControl is true.
        /// Errors from the security step are logged and raised as an Error alarm, but the path is
        /// still returned.
        /// </summary>
        public static string GetDataDirectory(bool useApplicationFolder, bool setAccessControl, string application = "") //typically: %ALLUSERSPROFILE%\Documents\Ixmebex\<application>
        {
            string sDataDir = "";
            if (!string.IsNullOrEmpty(application))
            {
                m_sApplication = application;
            }

            try
            {
                ReportTimings.Snapshot("GetDataDirectory", "Get folder path - CommonDocuments");
                string sDocuments = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                // Mono on Linux has no shared documents folder: the user's home folder stands in
                if (string.IsNullOrEmpty(sDocuments))
                    sDocuments = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Separators are hard-coded backslashes; with useApplicationFolder true and an
                // application named App the result ends in \App, and with false the application
                // part is left off.
                sDataDir = sDocuments + @"\Ixmebex" + (useApplicationFolder ? @"\" + m_sApplication : "");
            }
            catch (Exception e) //<Win7 path
            {
                m_errorLogging?.LogMsg($@"FileWriter exception SpecialDirectories: {e}");
                // Reached only when the special-folder lookup throws; this fixed path still gets
                // the application folder when one is requested.
                sDataDir = @"C:\Documents and Settings\All Users\Shared Documents\Ixmebex" + (useApplicationFolder ? @"\" + m_sApplication : "");
            }

            try
            {
                ReportTimings.Snapshot("GetDataDirectory", "Check directory security");
                //security check for the sDataDir & subdirectories
                if (!System.IO.Directory.Exists(sDataDir))
                {//compliance with security policy - standard 16/12/2013
                    System.Security.AccessControl.DirectorySecurity sec = new System.Security.AccessControl.DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(sec);
                    ReportTimings.Snapshot("GetDataDirectory", "Create directory");
                    // A missing folder is created with the user security passed in, rather than
                    // having it applied in a later step.
                    System.IO.Directory.CreateDirectory(sDataDir, sec);
                }
                else
                {
                    System.Security.AccessControl.DirectorySecurity sec = new System.Security.AccessControl.DirectorySecurity();
                    if (setAccessControl)//compliance with security policy - standard 16/12/2013
                    {
                        SystemSecurity.SetUserDirectorySecurity(sec);
                        ReportTimings.Snapshot("GetDataDirectory", $"SetAccessControl for {sDataDir}");
                        SystemSecurity.SetDirectoryAccessControl(sDataDir, sec);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is reported twice, to the error log and as an Error alarm, and
                // does not stop the path from being returned.
                string sMsg = $"FileWriter exception : {e}";
                m_errorLogging?.LogMsg(sMsg);
                SendAlarm(EAlarmLevel.Error, 0, sMsg);
            }

            ReportTimings.Snapshot("GetDataDirectory", "Done");

            return sDataDir;
        }
        /// <summary>
        /// Only the exact token %ALLUSERPROFILE% is replaced; any other path comes back unchanged,
        /// and an empty path gives an empty string. The application folder is added only when
        /// sApplication is given, e.g. "%ALLUSERPROFILE%\Logs" with "App" becomes the data folder,
        /// then \App\Logs.
        /// </summary>
        public static string ParseForAllUserProfile(string sPath, string sApplication = "") //replaces <%ALLUSERSPROFILE%> for Creating Data Directory
        {
            string sNewPath = "";
            bool useApplicationFolder = !string.IsNullOrEmpty(sApplication);
            if (string.IsNullOrEmpty(sPath)) return sNewPath;
            if (sPath.Contains("%ALLUSERPROFILE%"))
            {
                // Passing false for setAccessControl means an existing data folder keeps its
                // current permissions here.
                string sAllDataDir = GetDataDirectory(useApplicationFolder, false, sApplication);
                sNewPath = sPath.Replace("%ALLUSERPROFILE%", sAllDataDir);
            }
            else sNewPath = sPath;
            return sNewPath;
        }

        /// <summary>
        /// Appends sSubFolder straight to the application data folder with no separator, so the
        /// name must start with one, e.g. "\Logs". A missing subfolder is created with user
        /// security, and an existing one has the policy reapplied. An empty name returns an empty
        /// string without touching the disk.
        /// </summary>
        public static string CreateSubDirectory(string sSubFolder, string sApplication = "")
        {
            string sNewPath = "";
            if (string.IsNullOrEmpty(sSubFolder)) return sNewPath;
            string dataDir = GetDataDirectory(true, false, sApplication);
                                                                          //security check for the dataDir & subdirectories
            string sAllDataDir = dataDir + sSubFolder;
            if (!System.IO.Directory.Exists(sAllDataDir))
            {
                System.Security.AccessControl.DirectorySecurity sec =
                    new System.Security.AccessControl.DirectorySecurity();
                SystemSecurity.SetUserDirectorySecurity(sec);
                System.IO.Directory.CreateDirectory(sAllDataDir, sec);
            }
            else
            {
                System.Security.AccessControl.DirectorySecurity sec =
                    new System.Security.AccessControl.DirectorySecurity();
                SystemSecurity.SetUserDirectorySecurity(sec);
                SystemSecurity.SetDirectoryAccessControl(sAllDataDir, sec);//just always apply the security policy
            }
            sNewPath = sAllDataDir;

            return sNewPath;
        }
        #endregion

        #region private properties
        /// <summary>
        /// Checks if the base path is empty, if so set default to ALLUSERS profile raw folder
        /// </summary>
        protected virtual void CheckBasePath()
        {
            // Runs before every file open but fills the path only once, because m_baseLogPath is
            // static and shared by all writers.
            if (string.IsNullOrEmpty(m_baseLogPath))
            {
                m_baseLogPath = GetDataDirectory(true, false, "") + @"\LogFiles";
            }
        }
        /// <summary>
        /// Picks the folder (LogPath if set, otherwise the shared base path), makes sure it exists
        /// with the security policy applied, and builds the name from the open time, the suffix and
        /// GetSuffix(). The two folders use different time formats: the base path gets GetPrefix()
        /// and minute precision, while LogPath gets a dotted date and second precision.
        /// </summary>
        protected virtual string SetLogFile(DateTime dt)
        {
            string fileName;
            if (string.IsNullOrEmpty(m_sFilePath))
            {
                //check base folder is created. No security assingment as we manage folder creation check another way.
                if (!System.IO.Directory.Exists(m_baseLogPath))
                {
                    var Sec = new System.Security.AccessControl.DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(Sec);
                    System.IO.Directory.CreateDirectory(m_baseLogPath, Sec);
                }
                else
                {
                    System.Security.AccessControl.DirectorySecurity sec =
                        new System.Security.AccessControl.DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(sec);
                    SystemSecurity.SetDirectoryAccessControl(m_baseLogPath, sec);//just always apply the security policy
                }

                // Colons in the suffix become underscores because Windows file names cannot
                // contain ':'; a suffix "A:1" ends the name with "A_1" followed by GetSuffix().
                fileName = $@"{m_baseLogPath}\{GetPrefix(m_baseLogPath)}{m_fileDateTime:yyyyMMdd_HH.mm_}{m_sSuffix.Replace(':', '_')}{GetSuffix()}";
            }
            else
            {
                //check file path is created. No security assingment as we manage folder creation check another way.
                if (!System.IO.Directory.Exists(m_sFilePath))
                {
                    var Sec = new System.Security.AccessControl.DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(Sec);
                    System.IO.Directory.CreateDirectory(m_sFilePath, Sec);
                }
                else
                {
                    System.Security.AccessControl.DirectorySecurity sec =
                        new System.Security.AccessControl.DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(sec);
                    SystemSecurity.SetDirectoryAccessControl(m_sFilePath, sec);//just always apply the security policy
                }
                fileName =
                    $@"{m_sFilePath}\{m_fileDateTime:yyyy.MM.dd_HH.mm.ss_}{m_sSuffix.Replace(':', '_')}{GetSuffix()}";
            }

            return fileName;
        }
        /// <summary>
        /// Returns false while logging is off and true otherwise. When Locker() already returns an
        /// object it does nothing more. Only when Locker() returns null does it stamp the open
        /// time, resolve the name and create the writer.
        /// </summary>
        protected virtual bool OpenFile()
        {
            bool bRetVal = m_bLogging;
            if (!bRetVal)
            {
                return bRetVal;
            }

            object lockit = Locker();
            if (lockit != null)
            {
                return bRetVal;
            }

            // Stamped before SetLogFile because both the file name and the rollover deadline come
            // from m_fileDateTime.
            m_fileDateTime = GetNow();
            CheckBasePath();
            m_strLogFile = SetLogFile(m_fileDateTime);

            try
            {
                // Append mode adds to an existing file of the same name instead of truncating it,
                // and ReadWrite sharing lets other processes read the log while it is open.
                System.IO.FileStream sFile = new System.IO.FileStream(m_strLogFile,
                                                                     System.IO.FileMode.Append,
                                                                     System.IO.FileAccess.Write,
                                                                     System.IO.FileShare.ReadWrite);

                CreateWriter(sFile);
            }
            catch (Exception e)
            {
                // A failed open is reported as an Error alarm that names the file.
                SendAlarm(EAlarmLevel.Error, 0, $"Failed to open log file {m_strLogFile}, error {e}");
            }

            return true;
        }


        #endregion

        #region telegram parsing routines
        public static void SendAlarm(EAlarmLevel nLevel, int nSource, string sMsg)
        {
            // Builds a comma-separated ASCII sentence of level, source, a fixed "00" field and the
            // text, closed by "*FF" and CR LF. It is stamped with GetNow() and passed to the
            // Telegram overload, which needs m_errorLogging set.
            var tg = new Telegram { MsgTag = new TelegramUid(0, 90), Timestamp = GetNow() };

            var enc = new System.Text.ASCIIEncoding();
            tg.m_packet = enc.GetBytes($"$HBALR,{nLevel},{nSource},00,{sMsg}*FF\r\n");

            SendAlarm(tg);
        }

        /// <summary>
        /// Write errors are turned into an Error alarm naming the file, so the exception never
        /// reaches the caller.
        /// </summary>
        protected override void WriteData(byte[] data)
        {
            try
            {
                base.WriteData(data);
            }
            catch (Exception e)
            {
                SendAlarm(EAlarmLevel.Error, 0, $"Error writing to logfile {m_strLogFile}, error {e}");
            }
        }

        #endregion
        #region private functions
        /// <summary>
        /// Runs under the writer lock after each write. Once LogPeriod minutes have passed since
        /// the file was opened, it closes the file so the next Write opens a new one named with the
        /// new time. With a period of 10 and a file opened at 12:00, the first write at or after
        /// 12:10 is the last one in that file. A LogPeriod of 0 turns rollover off.
        /// </summary>
        private void CheckFileState()
        {
            if (LogPeriod > 0 && GetNow() >= m_fileDateTime.AddMinutes(LogPeriod))
            {
                CloseFile();
                SendAlarm(EAlarmLevel.Information, 0, "Closing log file " + m_strLogFile);
                // Need to close and get new file name, but keep base part the same
                if (m_sSuffix.EndsWith("#"))
                {
                    // TrimEnd removes every trailing '#', so a suffix "Log##" becomes "Log" for
                    // the next file name.
                    m_sSuffix = m_sSuffix.TrimEnd('#');
                }
            }

            // Closes the file if logging was turned off by the time the write finished.
            if (!m_bLogging)
                CloseFile();
        }
        #endregion

        #region IFileLogger
        /// <summary>
        /// Opens the file on demand, then writes while holding the object from Locker() and checks
        /// for rollover. Nothing is written while logging is off or when Locker() returns null, and
        /// exceptions from the write are swallowed.
        /// </summary>
        public void Write(byte[] data)
        {
            bool bOpened = false;
            if (m_bLogging)
            {
                bOpened = OpenFile();
            }
            if (!bOpened)
            {
                return;
            }
            object lockit = Locker();
            if (!m_bLogging || lockit == null)
            {
                return;
            }

            lock (lockit)
            {
                try
                {
                    WriteData(data);
                }
                catch (Exception)
                {
                }
                CheckFileState();
            }
        }

        /// <summary>
        /// Follows the same open, lock and rollover sequence as Write, passing the text to the
        /// two-argument WriteText overload with false.
        /// </summary>
        public void WriteText(string sMsg)
        {
            bool bOpened = false;
            if (m_bLogging)
            {
                bOpened = OpenFile();
            }
            if (!bOpened)
            {
                return;
            }
            object lockit = Locker();
            if (!m_bLogging || lockit == null)
            {
                return;
            }

            lock (lockit)
            {
                try
                {
                    WriteText(sMsg, false);
                }
                catch (Exception)
                {
                }
                CheckFileState();
            }
        }
        public bool Prefix
        {
            // Reads m_nPrefixCount: any non-zero count reads as true, and setting stores 1 for
            // true or 0 for false.
            get => m_nPrefixCount != 0;
            set => m_nPrefixCount = value ? 1u : 0;
        }

        /// <summary>
        /// ChangeType runs on every set, even when the value equals the current type, while the
        /// file is closed only when the type actually changes to or from eNone.
        /// </summary>
        public EFileType FileType
        {
            get => m_type;
            set
            {
                if (m_type != value)
                {
                    if (EFileType.eNone == value) //if setting to none then handle closure of file to free resource.
                        CloseFile();
                    if (EFileType.eNone == m_type) //if setting from none to some type..force close the output to check writer is setup
                        CloseFile();
                }
                ChangeType(value);
            }
        }

        public string Name => m_strLogFile;

        #endregion
        #region ILogging

        /// <summary>
        /// Copies another logger's settings through the property setters, so the file is closed if
        /// the path or suffix differ or if logging is off. The extra suffix is appended, e.g. "In"
        /// plus "_2" gives "In_2".
        /// </summary>
        public void SetLogParameters(ILogging il, string suffix = "")
        {
            Logging = il.Logging;
            LogPath = il.LogPath;
            LogSuffix = il.LogSuffix + suffix;
            LogPeriod = il.LogPeriod;
        }
        public bool Logging
        {
            get => m_bLogging;

            // Setting false closes the file at once; setting true opens nothing until the next
            // write.
            set
            {
                m_bLogging = value;
                if (!m_bLogging)
                    CloseFile();
            }
        }

        public string LogPath
        {
            get => m_sFilePath;
            // Assigning the same path is ignored; a new path closes the current file so the next
            // write reopens it in the new folder.
            set
            {
                if (m_sFilePath == value)
                {
                    return;
                }

                CloseFile();
                m_sFilePath = value;
            }
        }

        public string LogSuffix
        {
            get => m_sSuffix;
            // Same rule as LogPath: an equal value is ignored, and a new one closes the file so
            // the next name carries it.
            set
            {
                if (m_sSuffix == value)
                {
                    return;
                }

                CloseFile();
                m_sSuffix = value;
            }
        }

        /// <summary>
        /// Minutes per file before CheckFileState rolls over; 0 disables rollover.
        /// </summary>
        public ushort LogPeriod { get; set; }

        /// <summary>
        /// Adds CR LF and encodes as ASCII, where any character outside ASCII becomes '?', then
        /// goes through Write.
        /// </summary>
        public void WriteLn(string sMsg)
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes(sMsg + "\r\n");
            Write(data);
        }
        #endregion
    }


    /// <summary>
    /// Holds one port's statistics. On the sending side RxTelegram counts bytes and tags and
    /// GetStats serialises them; on the receiving side Init decodes the same layout and raises the
    /// port event.
    /// </summary>
    public class HubPortReport
    {
        public delegate void PropertyChangedHandler();

        public ushort m_id;
        /// <summary>
        /// Encoded connection state from HubReport.ConvertConnection: 0 invalid, 1 absent, 2
        /// pending, 3 connected.
        /// </summary>
        public byte m_nConnectionStatus;
        /// <summary>
        /// Byte count since the last GetStats, which resets it and m_tx to zero.
        /// </summary>
        public int m_rx;
        public int m_tx;
        /// <summary>
        /// When true, GetStats divides rx and tx by the pipe count if there is more than one pipe.
        /// </summary>
        public bool m_bForceTags = true;

        /// <summary>
        /// Tags seen by RxTelegram, keyed by tag number with one entry per number, and serialised
        /// by GetStats.
        /// </summary>
        public Dictionary<ushort, TelegramUid> m_dicTags = new Dictionary<ushort, TelegramUid>();
        /// <summary>
        /// Tags decoded by Init, appended on each call and read by HubReport.GetTagList.
        /// </summary>
        public List<TelegramUid> m_lsTags = new List<TelegramUid>();

        public IFileLogger m_inLog;
        public IFileLogger m_outLog;
        /// <summary>
        /// Log lengths decoded by Init; each one is left unchanged when its mask bit is absent.
        /// </summary>
        public ulong m_nInLog;
        public ulong m_nOutLog;

        /// <summary>
        /// Image indices returned by GetConnImageIndex.
        /// </summary>
        public const ushort m_scRedLight = 0;
        public const ushort m_scAmberLight = 1;
        public const ushort m_scGreenLight = 2;
        public const ushort m_scGreenNx = 3;
        public const ushort m_scGreenTx = 4;
        public const ushort m_scGreenRx = 5;


        //event definition
        private event PropertyChangedHandler UpdatePortStatEvent;

        public void SubscribeToPortStat(PropertyChangedHandler ev)
        {
            UpdatePortStatEvent += ev;
        }

        public void UnsubscribeToPortStat(PropertyChangedHandler ev)
        {
            UpdatePortStatEvent -= ev;
        }

        private void FirePortStat()
        {
            UpdatePortStatEvent?.Invoke();
        }
        public void SetConnection(ConnectionStatus conn)
        {
            m_nConnectionStatus = HubReport.ConvertConnection(conn);
        }

        /// <summary>
        /// Inverse of HubReport.ConvertConnection; any byte other than 1, 2 or 3 gives Invalid.
        /// </summary>
        public ConnectionStatus GetConnection()
        {
            var connStatus = ConnectionStatus.Invalid;

            switch (m_nConnectionStatus)
            {
                case 1:
                    connStatus = ConnectionStatus.Absent;
                    break;
                case 2:
                    connStatus = ConnectionStatus.Pending;
                    break;
                case 3:
                    connStatus = ConnectionStatus.Connected;
                    break;
                default:
                    break;
            }

            return connStatus;
        }

        /// <summary>
        /// Gives red for invalid, absent or unknown states and amber for pending. A connected port
        /// picks a green by its traffic, e.g. rx 40 with tx 0 gives m_scGreenRx, and both zero
        /// gives m_scGreenNx.
        /// </summary>
        public ushort GetConnImageIndex()
        {
            ushort iconIndex = m_scRedLight;

            switch (m_nConnectionStatus)
            {
                case 2:
                    iconIndex = m_scAmberLight;
                    break;
                case 3:
                    if (m_tx > 0 && m_rx > 0)
                    {
                        iconIndex = m_scGreenLight;
                    }
                    else if (m_rx > 0)
                    {
                        iconIndex = m_scGreenRx;
                    }
                    else if (m_tx > 0)
                    {
                        iconIndex = m_scGreenTx;
                    }
                    else
                    {
                        iconIndex = m_scGreenNx;
                    }

                    break;
                default:
                    break;
            }

            return iconIndex;
        }
        /// <summary>
        /// Adds nSize to the byte count and keeps only the first TelegramUid seen for each tag
        /// number; later ones with the same Tag are ignored.
        /// </summary>
        public void RxTelegram(int nSize, TelegramUid tag)
        {
            m_rx += nSize;
            if (!m_dicTags.ContainsKey(tag.Tag))
            {
                m_dicTags.Add(tag.Tag, tag);
            }
        }

        /// <summary>
        /// Writes a mask byte, then one length for each attached log: bit 0x01 for the in log and
        /// 0x02 for the out log, as BitConverter bytes in that order. The mask slot is reserved
        /// first and filled at the end, so both logs give mask 3 followed by the in length, then
        /// the out length. Init reads 8 bytes per length.
        /// </summary>
        IEnumerable<byte> GetLogging()
        {
            var list = new List<byte>();
            byte mask = 0;
            list.Add(mask);

            if (null != m_inLog)
            {
                mask |= 0x01;
                list.AddRange(BitConverter.GetBytes(m_inLog.GetLength()));
            }

            if (null != m_outLog)
            {
                mask |= 0x02;
                list.AddRange(BitConverter.GetBytes(m_outLog.GetLength()));
            }

            list[0] = mask;

            return list.ToArray();
        }

        /// <summary>
        /// Serialises the id (2 bytes), status (1), rx and tx (2 each), the log block, then a tag
        /// count with 2 bytes per tag, in the order Init reads them. With m_bForceTags set, rates
        /// are split over the pipes, e.g. rx 600 with 3 pipes is sent as 200. The counters are
        /// reset afterwards, so each call reports only traffic since the previous call.
        /// </summary>
        public byte[] GetStats(int nPipes)
        {
            var list = new List<byte>();
            int nRate = m_bForceTags && nPipes > 1 ? nPipes : 1;

            list.AddRange(HelperFunctions.ConvertToBytes((short)m_id));
            list.Add(m_nConnectionStatus);
            list.AddRange(HelperFunctions.ConvertToBytes((short)(m_rx / nRate)));
            list.AddRange(HelperFunctions.ConvertToBytes((short)(m_tx / nRate)));

            list.AddRange(GetLogging());
            list.AddRange(HelperFunctions.ConvertToBytes((short)m_dicTags.Count));
            foreach (ushort tag in m_dicTags.Keys)
            {
                list.AddRange(HelperFunctions.ConvertToBytes((short)tag));
            }
            
            m_rx = 0;
            m_tx = 0;

            return list.ToArray();
        }

        /// <summary>
        /// Reads one port from bData at nIndex in the layout GetStats writes and returns the index
        /// just past it. The caller must have checked the length, as HubReport.IsComplete does. A
        /// mask of 1 or 2 is followed by one 8-byte length, 3 by both, and any other value by none.
        /// Decoded tags are added to m_lsTags and the port event fires.
        /// </summary>
        public int Init(ref byte[] bData, int nIndex)
        {
            // C# evaluates arguments left to right, so the first byte passed is the one at nIndex
            // and the index advances by two.
            m_id = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            m_nConnectionStatus = bData[nIndex++];
            m_rx = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            m_tx = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            byte mask = bData[nIndex++];
            switch (mask)
            {
                case 1:
                    m_nInLog = BitConverter.ToUInt64(bData, nIndex);
                    nIndex += 8;
                    break;
                case 2:
                    m_nOutLog = BitConverter.ToUInt64(bData, nIndex);
                    nIndex += 8;
                    break;
                case 3:
                    m_nInLog = BitConverter.ToUInt64(bData, nIndex);
                    nIndex += 8;
                    m_nOutLog = BitConverter.ToUInt64(bData, nIndex);
                    nIndex += 8;
                    break;
                default:
                    break;
            }

            ushort nRxTags = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            for (int i = 0; i < nRxTags; i++)
            {
                ushort tag = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
                m_lsTags.Add(new TelegramUid(tag, false));
            }

            FirePortStat();

            return nIndex;
        }
        /// <summary>
        /// Copies every field except m_id; afterwards the tag dictionary, the tag list and the
        /// loggers are shared by reference with hpr, not duplicated.
        /// </summary>
        public void Update(HubPortReport hpr)
        {
            m_bForceTags = hpr.m_bForceTags;
            m_dicTags = hpr.m_dicTags;
            m_inLog = hpr.m_inLog;
            m_lsTags = hpr.m_lsTags;
            m_nConnectionStatus = hpr.m_nConnectionStatus;
            m_nInLog = hpr.m_nInLog;
            m_nOutLog = hpr.m_nOutLog;
            m_outLog = hpr.m_outLog;
            m_rx = hpr.m_rx;
            m_tx = hpr.m_tx;
        }
    }

    /// <summary>
    /// One pipe entry from a full report, filled by HubReport.AddPipe from two 16-bit values.
    /// </summary>
    public class HubPipeReport
    {
        public ushort m_id;
        public ushort m_tx;
    }

    /// <summary>
    /// Pairs a port id with one of its tags; equality and hashing use both the port id and the tag,
    /// so the same tag on two ports gives two distinct items.
    /// </summary>
    public class HubReportTagItem
    {
        public readonly ushort m_portId;

        public readonly TelegramUid m_tag;
        public string m_sName;

        public HubReportTagItem(ushort id, TelegramUid tg)
        {
            m_portId = id;
            m_tag = tg;
            m_sName = $"{m_portId} {m_tag}";
        }

        public override string ToString()
        {
            return m_sName;
        }

        public override bool Equals(object obj)
        {
            return obj is HubReportTagItem item && item.m_portId == m_portId && item.m_tag.Equals(m_tag);
        }

        public override int GetHashCode()
        {
            // The port id fills the upper 16 bits and the tag number is added, e.g. port 2 with
            // tag 5 hashes to 131077.
            return (m_portId << 16) + m_tag.Tag;
        }
    }

    /// <summary>
    /// One shared report of all ports and pipes, created by GetReport and rebuilt by ProcessReport
    /// from a full report. Subscribers are told through the stat event after each rebuild and after
    /// each update of a known port.
    /// </summary>
    public class HubReport
    {
        protected static HubReport m_report;

        public LockingList<HubPortReport> m_lsPorts;
        public LockingList<HubPipeReport> m_lsPipes;

        //event definition
        private event HubPortReport.PropertyChangedHandler UpdateStatEvent;

        public void SubscribeToStat(HubPortReport.PropertyChangedHandler ev)
        {
            UpdateStatEvent += ev;
        }

        public void UnsubscribeToStat(HubPortReport.PropertyChangedHandler ev)
        {
            UpdateStatEvent -= ev;
        }

        private void FireStat()
        {
            UpdateStatEvent?.Invoke();
        }

        /// <summary>
        /// The same byte codes are decoded by HubPortReport.GetConnection; any other status gives
        /// 0.
        /// </summary>
        public static byte ConvertConnection(ConnectionStatus conn)
        {
            byte connStat = 0 /* *Invalid*/;
            switch (conn)
            {
                case ConnectionStatus.Absent:
                    connStat = 1 /* Absent*/;
                    break;
                case ConnectionStatus.Pending:
                    connStat = 2 /* Pending*/;
                    break;
                case ConnectionStatus.Connected:
                    connStat = 3 /* Connected*/;
                    break;
            }

            return connStat;
        }

        public static void ProcessReport(byte[] bData)
        {
            // Acts only on a non-empty report whose first byte is 0, and ignores all others; it
            // works on the instance that GetReport creates.
            if (bData != null && bData.Length > 0 && bData[0] == 0) //is it a full report?
            {
                m_report.Init(bData);
            }
        }

        public static HubReport GetReport()
        {
            // Creates the instance on the first call and returns the same one afterwards.
            if (null == m_report)
            {
                m_report = new HubReport();
            }

            return m_report;
        }

        /// <summary>
        /// Protected, so instances come only from GetReport or from subclasses.
        /// </summary>
        protected HubReport()
        {
        }

        /// <summary>
        /// Byte 0 is the report type and bytes 1 and 2 the port count. Then each port has its block
        /// from HubPortReport.Init, followed by a pipe count and 4 bytes per pipe. An incomplete
        /// buffer is ignored with no event; a count of 0 keeps the old lists but still fires the
        /// event.
        /// </summary>
        public void Init(byte[] bData)
        {
            if (!IsComplete(bData))
            {
                return;
            }

            ushort nPorts = HelperFunctions.GetUInt16(bData[1], bData[2]);

            if (nPorts > 0)
            {
                // New lists replace the old ones, so ports and pipes from an earlier report are
                // dropped.
                m_lsPorts = new LockingList<HubPortReport>(nPorts);
                m_lsPipes = new LockingList<HubPipeReport>();

                int i = 3;
                for (int nLoop = 0; nLoop < nPorts; nLoop++)
                {
                    i = AddPort(ref bData, i);
                }
            }
            FireStat();
        }

        /// <summary>
        /// Walks the same layout as Init without building objects, so Init does not read past the
        /// end of a buffer this accepts. For example, one port with mask 1, two tags and one pipe
        /// needs 3 + 8 + 8 + 2 + 4 + 2 + 4 = 31 bytes.
        /// </summary>
        private static bool IsComplete(byte[] bData)
        {
            if (bData == null || bData.Length < 3) return false;
            int nPorts = HelperFunctions.GetUInt16(bData[1], bData[2]);
            int i = 3;
            for (int nLoop = 0; nLoop < nPorts; nLoop++)
            {
                // The fixed part is id 2, status 1, rx 2, tx 2 and mask 1, which puts the mask at
                // offset 7.
                if (i + 8 > bData.Length) return false; //id, status, rx, tx, mask
                byte mask = bData[i + 7];
                i += 8;
                if (mask == 1 || mask == 2) i += 8;
                else if (mask == 3) i += 16;
                if (i + 2 > bData.Length) return false;
                int nTags = HelperFunctions.GetUInt16(bData[i], bData[i + 1]);
                i += 2 + 2 * nTags;
                if (i + 2 > bData.Length) return false;
                int nPipes = HelperFunctions.GetUInt16(bData[i], bData[i + 1]);
                i += 2 + 4 * nPipes;
                if (i > bData.Length) return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the port, then its pipe count and pipes. The pipes all go into the shared
        /// m_lsPipes with no link kept to the port, and the index after the last pipe is returned.
        /// </summary>
        protected int AddPort(ref byte[] bData, int nIndex)
        {
            HubPortReport port = new HubPortReport();
            nIndex = port.Init(ref bData, nIndex);
            ushort nPipes = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);

            m_lsPorts.Add(port);

            for (int nLoop = 0; nLoop < nPipes; nLoop++)
            {
                nIndex = AddPipe(ref bData, nIndex);
            }

            return nIndex;
        }

        protected int AddPipe(ref byte[] bData, int nIndex)
        {
            HubPipeReport pipe = new HubPipeReport();
            pipe.m_id = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            pipe.m_tx = HelperFunctions.GetUInt16(bData[nIndex++], bData[nIndex++]);
            m_lsPipes.Add(pipe);

            return nIndex;
        }

        /// <summary>
        /// Searches linearly by id and returns null when there are no ports, when none match, or
        /// when the enumeration throws.
        /// </summary>
        public HubPortReport FindPort(ushort nId)
        {
            HubPortReport prRet = null;

            try
            {
                if (null != m_lsPorts)
                {
                    foreach (HubPortReport pRep in m_lsPorts)
                    {
                        if (pRep.m_id == nId)
                        {
                            prRet = pRep;
                            break;
                        }
                    }
                }
            }
            catch
            {
                return null;
            }

            return prRet;
        }

        /// <summary>
        /// Updates the matching port in place and fires the event, and ignores an unknown id. If no
        /// report has been built yet, the given port becomes the only entry and no event fires.
        /// </summary>
        public void UpdatePort(HubPortReport pReport)
        {
            if (null != m_lsPorts)
            {
                HubPortReport ph = m_lsPorts.Find(p => p.m_id == pReport.m_id);
                if (ph == null) return;
                ph.Update(pReport);
                FireStat();
            }
            else
            {
                m_lsPorts = new LockingList<HubPortReport> { pReport };
            }
        }

        /// <summary>
        /// Yields one item for each decoded tag of each port, in port order; ports with no tags add
        /// nothing.
        /// </summary>
        public HubReportTagItem[] GetTagList()
        {
            List<HubReportTagItem> lsTags = new List<HubReportTagItem>();

            if (null != m_lsPorts)
            {
                m_lsPorts.ForEach(pPort =>
                {
                    lsTags.AddRange(
                        pPort.m_lsTags.Select(tg => new HubReportTagItem(pPort.m_id, tg)));
                });
            }

            return lsTags.ToArray();
        }
    }

    /// <summary>
    /// Class to return current date and time, suitable for mocking out in unit test.
    /// </summary>
    public class TimeProvider : ITimeProvider
    {
        /// <summary>
        /// Read through Time; SetTimeProvider swaps it for every caller at once, for example to
        /// give tests a fixed clock.
        /// </summary>
        static ITimeProvider s_time = new TimeProvider();
        public DateTimeOffset UtcNow
        {
            get { return DateTimeOffset.UtcNow; }
        }

        public static void SetTimeProvider(ITimeProvider iTime)
        {
            s_time = iTime;
        }

        public static ITimeProvider Time
        {
            get { return s_time; }
        }
    }
}

namespace Ixmebex.HubComms
{
    /// <summary>
    /// MultiplexedStreamFormatter supports: "Transparent" mode
    ///             Data in telegram form - used by HTLC and Random telegram generator
    ///             Data in telegram form with the hub time offset - used by HTLC and Master
    /// </summary>
    public class MultiplexedStreamFormatter : StreamFormatter
    {
        /// <summary>
        /// A DLE byte in the payload is sent doubled, DLE STX opens a frame, and DLE ETX closes it.
        /// </summary>
        protected const int TF_DLE = 0x10;
        protected const int TF_STX = 0x02; /*Start of a message 16 bit checksum */
        protected const int TF_ETX = 0x03; /*End of a message 16 bit checksum*/
        protected TelegramUid m_telegramType;
        /// <summary>
        /// True between DLE STX and DLE ETX; an ETX seen while it is false is ignored.
        /// </summary>
        protected bool m_bStarted;
        /// <summary>
        /// XOR of all frame bytes except the latest one, so at ETX it covers everything before the
        /// trailing checksum byte.
        /// </summary>
        protected byte m_rprevChkSum; //contains the actual checksum obtained for processing
        /// <summary>
        /// Running XOR of every byte added to the frame since STX.
        /// </summary>
        protected byte m_rChkSum; //contains the actual checksum obtained for processing

        //this is for display purpose, value are available but alert condition to checksum are not interlace while alert are sent to Management Client
        protected byte m_pChkSum;
        /// <summary>
        /// Set after a no-error alarm so that alarm is sent only once until the next checksum
        /// error.
        /// </summary>
        private bool m_bAlarmCleared = false;

        protected List<byte> m_telegramData = new List<byte>();
        /// <summary>
        /// Starts at construction time, so no checksum alarm is sent in the first 30 seconds.
        /// </summary>
        private DateTime m_lastAlarmSendDateTime = DateTime.UtcNow;

        public MultiplexedStreamFormatter(Connection p, IBaseFormat iFormat) : base(p)
        {
            // Stores iFormat in the base class field m_iFormat.
            m_iFormat = iFormat;
        }

        public override bool SupportsTelegrams()
        {
            return true;
        }

        /// <summary>
        /// Appends the new bytes to m_data and decodes as far as possible. At least one byte is
        /// left behind, so a DLE split across two reads is paired with the byte after it next time.
        /// Bytes between frames are collected too, but they are cleared at the next STX.
        /// </summary>
        protected override bool DataReceived(ref byte[] bytes)
        {
            bool bOk = base.DataReceived(ref bytes);
            object lockit = new object();

            if (null == bytes || bytes.Length == 0)
            {
                return bOk;
            }

            lock (lockit)
            {
                try
                {
                    m_data.AddRange(bytes);

                    // Example: 10 02 A1 B2 10 10 03 10 03 yields frame bytes A1 B2 10 03; A1 XOR
                    // B2 XOR 10 is 03, which matches the trailing checksum byte.
                    while ((m_data.Count > 1))
                    {
                        if (TF_DLE == m_data[0])
                        {
                            switch (m_data[1])
                            {
                                case TF_STX:
                                    m_telegramData.Clear();
                                    m_bStarted = true;
                                    m_rprevChkSum = m_rChkSum = m_pChkSum = 0;
                                    break;
                                case TF_ETX:
                                    if (m_bStarted)
                                    {
                                            // The running XOR already includes the checksum byte,
                                            // so the value from before it is used. It is compared
                                            // with that last byte, and the telegram is converted
                                            // whether or not they match.
                                            m_rChkSum = m_rprevChkSum;
                                        // A frame with no bytes is dropped without an alarm.
                                        if (0 < m_telegramData.Count)
                                        {
                                            m_pChkSum = m_telegramData[m_telegramData.Count - 1];
                                            SendAlarmToFileWriter(m_rChkSum != m_pChkSum);
                                            ConvertToTelegram();
                                            m_telegramData.Clear();
                                        }
                                        m_bStarted = false;
                                    }
                                    break;
                                default:
                                    // A doubled DLE yields one data byte; any other byte after DLE
                                    // is also kept as data.
                                    if (TF_DLE == m_data[1])
                                    {
                                        m_telegramData.Add(TF_DLE);
                                        m_rprevChkSum = m_rChkSum;
                                        m_rChkSum ^= m_data[1];
                                    }
                                    else
                                    {
                                        m_telegramData.Add(m_data[1]);
                                        m_rprevChkSum = m_rChkSum;
                                        m_rChkSum ^= m_data[1];
                                    }
                                    break;
                            }

                            // Both bytes of the escape pair are consumed together.
                            m_data.RemoveRange(0, 2);

                            continue;
                        }

                        // An ordinary byte goes into the frame and into the running XOR.
                        m_telegramData.Add(m_data[0]);
                        m_rprevChkSum = m_rChkSum;
                        m_rChkSum ^= m_data[0];
                        m_data.RemoveAt(0);
                    }
                }
                catch (Exception)
                {
                }
            }

            return bOk;
        }

        /// <summary>
        /// Limits alarms to one per 30 seconds. An error alarm repeats while errors persist; after
        /// a good frame, once 30 seconds have passed since the last alarm, one no-error alarm is
        /// sent. Times are UTC and written as HHmmss.ms.
        /// </summary>
        private void SendAlarmToFileWriter(bool bCheckSumErr)
        {
            if (bCheckSumErr)
            {
                System.TimeSpan spanTime = System.DateTime.UtcNow - m_lastAlarmSendDateTime;
                if (spanTime.TotalSeconds > 30)
                {
                    var tg = new Telegram { MsgTag = new TelegramUid(0, 90), Timestamp = System.DateTime.UtcNow };
                    var enc = new System.Text.ASCIIEncoding();
                    // The fields are the time of day, the numeric alarm level, the connection UID
                    // and the condition number, each number taken from its enum's GetHashCode.
                    tg.m_packet = enc.GetBytes(
                        $"$HBALR,{tg.Timestamp.Hour:D2}{tg.Timestamp.Minute:D2}{tg.Timestamp.Second:D2}.{tg.Timestamp.Millisecond},{EAlarmLevel.Error.GetHashCode()},{m_connection.GetUID()},{EUniqueAlarmConditionNumber.ChecksumError.GetHashCode()},Checksum Error found on the Port*FF\r\n");

                    FileWriter.SendAlarm(tg);
                    m_lastAlarmSendDateTime = tg.Timestamp;
                    m_bAlarmCleared = false;
                }
            }
            else
            {
                if (((System.DateTime.UtcNow - m_lastAlarmSendDateTime).TotalSeconds > 30) && !m_bAlarmCleared)
                {
                    var tg = new Telegram { MsgTag = new TelegramUid(0, 90), Timestamp = System.DateTime.UtcNow };
                    tg.m_packet = System.Text.Encoding.ASCII.GetBytes(
                        $"$HBALR,{tg.Timestamp.Hour:D2}{tg.Timestamp.Minute:D2}{tg.Timestamp.Second:D2}.{tg.Timestamp.Millisecond},{EAlarmLevel.Information.GetHashCode()},{m_connection.GetUID()},{EUniqueAlarmConditionNumber.NoChecksumError.GetHashCode()},No Checksum Error found on the Port*FF\r\n");

                    FileWriter.SendAlarm(tg);
                    m_lastAlarmSendDateTime = tg.Timestamp;
                    m_bAlarmCleared = true;
                }
            }
        }
        /// <summary>
        /// Bytes 0 and 1 form the tag as a four-digit hex string, e.g. 0x1A 0x02 gives "1A02". A
        /// tag with a timestamp takes the next 6 bytes, and the rest, minus the final checksum
        /// byte, becomes the packet. For example, 1A 02 41 42 C3 with no timestamp gives the packet
        /// 41 42. The receive time comes from GetNow().
        /// </summary>
        protected virtual void ConvertToTelegram()
        {
            if (m_telegramData.Count < 3) return; //too short for the tag and checksum: the frame is dropped
            Telegram tg = new Telegram();
            string sT = $"{m_telegramData[0]:X2}{m_telegramData[1]:X2}";
            tg.MsgTag = new TelegramUid(sT);
            tg.Timestamp = GenericWriter.GetNow();

            int nDataIndex = 2;
            if (tg.MsgTag.HasTimestamp())
            {
                // The minimum is 2 tag bytes, 6 timestamp bytes and 1 checksum byte, which makes
                // 9.
                if (m_telegramData.Count < 9) return; //too short for the timestamp and checksum: the frame is dropped
                tg.SprintSystemTime = m_telegramData.GetRange(nDataIndex, 6).ToArray();
                nDataIndex += 6;
            }
            else
            {
                tg.SprintSystemTime = m_emptyTimestamp;
            }

            m_telegramData.RemoveRange(0, nDataIndex);
            m_telegramData.RemoveAt(m_telegramData.Count - 1); //drop the checksum byte
            tg.m_packet = m_telegramData.ToArray();

            CheckFilter(tg);
            TelegramReceived(tg);
        }

        protected void LogMsg(ref Telegram tg)
        {
        }

        /// <summary>
        /// Builds DLE STX, then the tag bytes, the timestamp when the tag has one, the filtered
        /// packet and a checksum from HelperFunctions.CalculateChecksum, then DLE ETX. Every 0x10
        /// in the payload, including the checksum, is doubled; e.g. payload bytes 41 10 are written
        /// as 41 10 10.
        /// </summary>
        public override void SendTelegram(Telegram tg)
        {
            // The capacity covers the framing and tag overhead; it only avoids regrowth, and the
            // lists still grow for longer payloads.
            var telegram = new List<byte>(tg.m_packet.Length + 12);
            var payload = new List<byte>(tg.m_packet.Length + 12);
            telegram.Add(TF_DLE);
            telegram.Add(TF_STX);

            payload.AddRange(tg.MsgTag.GetBytes());
            if (tg.MsgTag.HasTimestamp())
            {
                payload.AddRange(tg.SprintSystemTime);
            }

            payload.AddRange(FilterProcess(tg.m_packet, tg.MsgTag));

            //Calc payload checksum
            payload.Add(Ixmebex.HubHelper.HelperFunctions.CalculateChecksum(payload));
            //Write payload escaping TFDLE
            foreach (byte nByte in payload)
            {
                if (TF_DLE == nByte)
                {
                    telegram.Add(TF_DLE);
                }

                telegram.Add(nByte);
            }

            telegram.Add(TF_DLE);
            telegram.Add(TF_ETX);

            Write(telegram.ToArray());
        }

        public override StreamFormat GetStreamFormatType()
        {
            return StreamFormat.Multiplex;
        }
    }
}
