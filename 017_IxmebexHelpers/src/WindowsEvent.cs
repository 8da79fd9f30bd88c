namespace Ixmebex.Helpers
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Security.AccessControl;

    /// <summary>
    /// Static logger that appends pipe-separated entries to one of two files, switching between
    /// them when the active one grows past LOG_FILE_MAX_SIZE. Initialise must run before any Log
    /// call, or the paths are relative to the working directory.
    /// </summary>
    public class WindowsEvent
    {
        /// <summary>
        /// Size of every read from and write to the control file; only the first byte is used, and
        /// the rest is written as zeros.
        /// </summary>
        private const int WRITE_BYTES_NUM = 200;
        /// <summary>
        /// Size in bytes past which the active log file is swapped. The check runs after the write,
        /// so a file can end up larger than this by one entry.
        /// </summary>
        private const long LOG_FILE_MAX_SIZE = 8000;

        private static string s_LoggingPath = string.Empty;
        private static string s_LogFile1 = "log1.del";
        private static string s_LogFile2 = "log2.del";
        private static string s_ControlFile = "log.ctl";
        private static string s_Source = string.Empty;
        /// <summary>
        /// Serialises threads in this process only; other processes are kept out by opening the
        /// control file with FileShare.None.
        /// </summary>
        private static Object m_ThreadLockObject = new Object();

        /// <summary>
        /// Initialise
        /// </summary>
        /// <param name="source"></param>
        public static void Initialise(string source) 
        {
            // The source name is copied into every entry, so it must be set before the first Log
            // call.
            s_Source = source;
            s_LoggingPath = FolderHelper.GetPublicFolderPath();
            s_LoggingPath += "\\Ixmebex\\";

            if (!Directory.Exists(s_LoggingPath)) 
            {
                // The directory is created with its access rules in place, so every user account
                // can later write the shared log files.
                try
                {
                    DirectorySecurity ds = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(ds);
                    Directory.CreateDirectory(s_LoggingPath, ds);
                }
                catch (Exception)
                {
                    // the Windows access rules are not supported here (Mono)
                    Directory.CreateDirectory(s_LoggingPath);
                }
            }

            // The control file must exist, because WriteData opens it with FileMode.Open. It
            // starts at "1", which selects log1.del.
            if (!File.Exists(s_LoggingPath + s_ControlFile)) 
            {
                File.WriteAllText(s_LoggingPath + s_ControlFile, "1");
            }
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sDescription"></param>
        public static void Log(Exception e, string sDescription)
        {
            _Log(e, sDescription, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="e"></param>
        public static void Log(Exception e)
        {
            _Log(e, null, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="sDescription"></param>
        public static void Log(string sDescription)
        {
            _Log(null, sDescription, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="sDescription"></param>
        /// <param name="type"></param>
        public static void Log(string sDescription, EventLogEntryType type)
        {
            _Log(null, sDescription, 0, type);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="sDescription"></param>
        /// <param name="nID"></param>
        public static void Log(string sDescription, int nID)
        {
            _Log(null, sDescription, nID, EventLogEntryType.Error);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sDescription"></param>
        /// <param name="nID"></param>
        public static void Log(Exception e, string sDescription, int nID)
        {
            _Log(e, sDescription, nID, EventLogEntryType.Error);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sDescription"></param>
        /// <param name="nID"></param>
        /// <param name="evLgType"></param>
        public static void Log(Exception e, string sDescription, int nID, EventLogEntryType evLgType)
        {
            _Log(e, sDescription, nID, evLgType);
        }

        /// <summary>
        /// Log To Logging Files
        /// </summary>
        /// <param name="e"></param>
        /// <param name="sDescription"></param>
        /// <param name="nID"></param>
        /// <param name="type"></param>
        private static void _Log(Exception e, string sDescription, int nID, EventLogEntryType type)
        {
            string entry = string.Empty;

            // get log type
            string sLogType = type.ToString();
            entry += sLogType;
            entry += "|";

            // Get timestamp
            DateTime t = DateTime.UtcNow;
            string sTimeStamp = t.ToString("yyyy/MM/dd HH:mm:ss.ffffff");
            entry += sTimeStamp;
            entry += "|";

            // get description
            if (!string.IsNullOrEmpty(sDescription))
            {
                entry += sDescription;
            }
            else
            {
                entry += " ";
            }
            entry += "|";

            // get calling source
            entry += s_Source;
            entry += "|";

            // Get calling soure.
            string sVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            string sFileName = string.Empty;
            string sMethodName = string.Empty;
            string sLineNumber = string.Empty;
            // Frame 2 skips _Log and the public Log overload, leaving the method that called Log.
            // This depends on every public overload calling _Log directly.
            StackFrame nStackFrame = new StackFrame(2, true);
            sFileName = nStackFrame.GetFileName();
            sLineNumber = nStackFrame.GetFileLineNumber().ToString();
            // GetEntryAssembly above returns null when the entry point is unmanaged, and the
            // Version call would then throw, so the entry would be lost.
            sMethodName = nStackFrame.GetMethod().ToString();

            string sID = nID.ToString();

            entry += sVersion + "$";
            entry += sFileName + "$";
            entry += sMethodName + "$";
            entry += sLineNumber + "$";
            entry += sID + "$";
            entry += "|";

            // trace stack details
            entry += GetStackTrace(12);
            entry += "|";

            // Add exception 	
            if (e != null)
            {
                string s = e.ToString();

                // remove trim
                s = s.Trim();

                // remove new line
                s = s.Replace("\r\n", "$");
                s = s.Replace("\r", "$");
                s = s.Replace("\n", "$");

                entry += s;
            }
            else
            {
                entry += " ";
            }

            // write into files
            WriteData(entry);
        }

        /// <summary>
        /// Get Trace
        /// </summary>
        /// <param name="nMaxDepth"></param>
        /// <returns></returns>
        static private string GetStackTrace(int nMaxDepth)
        {
            string sTrace = string.Empty;

            StackTrace stack = new StackTrace(true);

            for (int i = 1; (i < stack.FrameCount) && (i < nMaxDepth); i++)
            {
                StackFrame sf = stack.GetFrame(i);
                string s = sf.GetFileName();
                s = Path.GetFileName(s);
                sTrace = sTrace + string.Format("{0} {1} {2}$", s, sf.GetFileLineNumber(), sf.GetMethod());
                if ((s == null) || (s == ""))
                {
                    break;
                }
            }

            return sTrace;
        }

        /// <summary>
        /// Write Data
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        static private bool WriteData(string text)
        {
            string sLogFilePath1 = s_LoggingPath + s_LogFile1;
            string sLogFilePath2 = s_LoggingPath + s_LogFile2;
            string sControlFile = s_LoggingPath + s_ControlFile;

            bool bReturn = false;

            // try 20 times
            for (int i = 0; i < 20 && (!bReturn); i++)
            {
                try
                {
                    // FileShare.None makes this open throw while another process holds the control
                    // file; the outer catch then waits briefly before the loop tries again.
                    using (FileStream logCtlStream = new FileStream(sControlFile,
                        System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        try
                        {
                            // lock sync
                            lock (m_ThreadLockObject)
                            {
                                // default
                                byte iWhichFile = (byte)'1';

                                // try read
                                byte[] whichLogFile = new byte[WRITE_BYTES_NUM];
                                logCtlStream.Read(whichLogFile, 0, WRITE_BYTES_NUM);

                                // which file to write
                                if (whichLogFile.Length < 0)
                                {
                                    // fail
                                    return false;
                                }
                                else
                                {
                                    // Get which log file
                                    iWhichFile = whichLogFile[0];
                                }

                                // Determine which file to write to
                                string sFileToWrtie = string.Empty;
                                // If the control byte is neither '1' nor '2', the file name stays
                                // empty, the FileStream below throws, and the inner catch swallows
                                // it. That attempt fails, and because the control file never
                                // changes, every later attempt fails the same way.
                                if (iWhichFile == (byte)'1')
                                {
                                    sFileToWrtie = sLogFilePath1;
                                }
                                else if (iWhichFile == (byte)'2')
                                {
                                    sFileToWrtie = sLogFilePath2;
                                }

                                // write into Log file
                                FileStream writer = new FileStream(sFileToWrtie, FileMode.Append, FileAccess.Write, FileShare.Read);
                                StreamWriter sw = new StreamWriter(writer);
                                sw.WriteLine(text);
                                sw.Flush();
                                sw.Close();

                                // get file size
                                FileInfo info = new FileInfo(sFileToWrtie);

                                // check if the log file is full
                                if (info.Length > LOG_FILE_MAX_SIZE)
                                {
                                    // swap log file
                                    if (iWhichFile == (byte)'1')
                                    {
                                        // change to second log file
                                        iWhichFile = (byte)'2';
                                        sFileToWrtie = sLogFilePath2;
                                    }
                                    else if (iWhichFile == (byte)'2')
                                    {
                                        // change to first log file
                                        iWhichFile = (byte)'1';
                                        sFileToWrtie = sLogFilePath1;
                                    }

                                    // Create a new control byte for the log
                                    byte[] writeMsg = new byte[WRITE_BYTES_NUM];
                                    writeMsg[0] = iWhichFile;

                                    // write something in control file to change to write the other log file
                                    logCtlStream.Seek(0, System.IO.SeekOrigin.Begin);
                                    // All WRITE_BYTES_NUM bytes are written, so the control file
                                    // keeps a fixed length of 200 bytes.
                                    logCtlStream.Write(writeMsg, 0, WRITE_BYTES_NUM);

                                    // Delete file to be write
                                    System.IO.File.Delete(sFileToWrtie);
                                }

                                // close
                                writer.Close();

                                // return
                                bReturn = true;
                            } // end of lock
                        }
                        catch (Exception)
                        {
                            // do nothing
                        }

                        // close control file
                        logCtlStream.Close();
                    }
                }
                catch (Exception ex)
                {
                    // open failed
                    bReturn = false;
                    // Only a control file that another writer holds is worth waiting for; a
                    // missing one (Initialise not called) fails at once, as before.
                    if (ex is IOException && !(ex is FileNotFoundException) && !(ex is DirectoryNotFoundException))
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                }
            }

            return bReturn;
        }
    }
}
