/*
 * Three loggers that write one line of text per call to a file, opening and closing the file on
 * every write. DebugLog and TextFile prefix each line with the local time and the managed thread
 * id, while SampleResultLog writes the message as given. DebugLog and SampleResultLog are static
 * and share one lock, so their writes never interleave; each TextFile instance has its own lock.
 * Every I/O error is caught and discarded, so callers are never told that a line was lost.
 */
using System;
using System.IO;
using System.Threading;

namespace FileDbHandler
{
    /// <summary>
    /// Module for logging debug traces into a text file.
    /// </summary>
    public static class DebugLog
    {
        /// <summary>
        /// Logging starts off here, so Add writes nothing until a caller sets EnableLogging to
        /// true.
        /// </summary>
        static bool m_bEnableLogging = false;
        static string m_strFilePath = "DebugLog.txt";

        public static bool EnableLogging
        {
            get { return m_bEnableLogging; }
            set { m_bEnableLogging = value; }
        }

        /// <summary>
        /// Text file path
        /// </summary>
        public static string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        /// <summary>
        /// Delete trace file
        /// </summary>
        public static void Clear()
        {
            try
            {
                File.Delete(m_strFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add a line to the Trace file
        /// </summary>
        /// <param name="strMessage"></param>
        public static void Add(string strMessage)
        {
            try
            {
                // The enable flag is read inside the lock, so turning logging off takes effect
                // once any write already in progress has finished.
                lock (typeof(DebugLog))
                {
                    if (EnableLogging == false)
                        return;

                    DateTime rt = DateTime.Now;
                    string strTimeStamp = rt.ToString("dd/MM/yyyy HH:mm:ss.fff");
                    // X8 pads the thread id to eight hex digits. For example, thread 10 becomes
                    // "-Th Id[0000000A]", and the full line is timestamp, that tag, " - " and then
                    // the message.
                    string strThId = String.Format("-Th Id[{0:X8}]", Thread.CurrentThread.ManagedThreadId);
                    try
                    {
                        // The true argument appends and creates the file if it does not exist.
                        // Close both flushes and releases the file, so other processes can open it
                        // between writes.
                        TextWriter tw = new StreamWriter(m_strFilePath, true);
                        if (tw != null)
                        {
                            tw.WriteLine(strTimeStamp + strThId + " - " + strMessage);
                            tw.Close();
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Module for logging debug traces into a text file.
    /// </summary>
    public static class SampleResultLog
    {
        /// <summary>
        /// Unlike DebugLog, logging starts on here.
        /// </summary>
        static bool m_bEnableReultLog = true;
        /// <summary>
        /// This is the same default file name that DebugLog uses, so unless FilePath is changed,
        /// both static loggers write to one file.
        /// </summary>
        static string m_strFilePath = "DebugLog.txt";
        static bool m_bAppendMode = true;

        public static bool EnableLogging
        {
            get { return m_bEnableReultLog; }
            set { m_bEnableReultLog = value; }
        }

        /// <summary>
        /// Text file path
        /// </summary>
        public static string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        static string m_strTime = " ";
        public static string StrTime
        {
            get { return SampleResultLog.m_strTime; }
            set { SampleResultLog.m_strTime = value; }
        }

        /// <summary>
        /// When this is false, each Add call overwrites the whole file, so it then holds only the
        /// most recent message.
        /// </summary>
        public static bool LimsAppendMode { get { return m_bAppendMode; } set { m_bAppendMode = value; } }

        /// <summary>
        /// Delete trace file
        /// </summary>
        public static void Clear()
        {
            try
            {
                File.Delete(m_strFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add a line to the Trace file
        /// </summary>
        /// <param name="strMessage"></param>
        public static void Add(string strMessage)
        {
            try
            {
                // This locks on DebugLog's type, not its own, so SampleResultLog and DebugLog
                // writes are serialized against each other. That matters when both use the same
                // file.
                lock (typeof(DebugLog))
                {
                    if (EnableLogging == false)
                        return;

                    try
                    {
                        // No timestamp or thread tag is added, so the file contains exactly the
                        // lines the caller passes in.
                        if (LimsAppendMode == true)
                        {
                            TextWriter tw = new StreamWriter(m_strFilePath, true);
                            if (tw != null)
                            {
                                tw.WriteLine(strMessage);
                                tw.Close();
                            }
                        }
                        else
                        {
                            // Opening with false truncates any existing content before writing.
                            TextWriter tw = new StreamWriter(m_strFilePath, false);
                            if (tw != null)
                            {
                                tw.WriteLine(strMessage);
                                tw.Close();
                            }
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }
    }


    /// <summary>
    /// An instance-based version of DebugLog.Add. It has no enable flag, so AddLine always tries to
    /// write.
    /// </summary>
    public class TextFile
    {
        /// <summary>
        /// Text file path
        /// </summary>
        public string FilePath
        {
            get { return m_strFilePath; }
            set { m_strFilePath = value; }
        }

        string m_strFilePath = "DebugLog.txt";
        /// <summary>
        /// This lock is per instance. Two TextFile objects pointing at the same path do not
        /// serialize their writes with each other, or with the static loggers.
        /// </summary>
        private object m_lock = new object();
        public TextFile()
        {

        }

        public TextFile(string filePath)
        {
            FilePath = filePath;
        }

        /// <summary>
        /// Delete trace file
        /// </summary>
        public void Clear()
        {
            try
            {
                File.Delete(m_strFilePath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Add a line to the Trace file
        /// </summary>
        /// <param name="strMessage"></param>
        public void AddLine(string strMessage)
        {
            try
            {
                // The lock orders writes from threads that share this instance, so lines are
                // appended whole and one after another.
                lock (m_lock)
                {
                    DateTime rt = DateTime.Now;
                    string strTimeStamp = rt.ToString("dd/MM/yyyy HH:mm:ss.fff");
                    string strThId = String.Format("-Th Id[{0:X8}]", Thread.CurrentThread.ManagedThreadId);
                    try
                    {
                        // The file is opened in append mode and closed again on every call, so
                        // earlier lines are never overwritten.
                        TextWriter tw = new StreamWriter(m_strFilePath, true);
                        if (tw != null)
                        {
                            tw.WriteLine(strTimeStamp + strThId + " - " + strMessage);
                            tw.Close();
                        }

                    }
                    catch
                    {

                    }

                }
            }
            catch
            {
            }
        }
    }

}
