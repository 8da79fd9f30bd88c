/*
 * Reads a log directory and a size limit in megabytes from the Hub.xml settings file, then trims
 * that directory by file age. The Settings constructor loads the XML and sets up a text FileWriter
 * for its own log, and Main stops if that failed. ProcessLogFiles sorts the files newest first and
 * queues every file found after the running size total passes the limit. DeleteFiles then deletes
 * the queued files, so it has work only after ProcessLogFiles has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Ixmebex.HubComms;

namespace Ixmebex.InsLogCleaner
{
    class Program
    {
        static void Main(string[] args)
        {
            Settings set = new Settings();
            // m_isValid stays false when Hub.xml is absent, has no root element, has no Hub
            // element, or MaxLogSize is not a number.
            if (!set.m_isValid)
            {
                Console.WriteLine("Error: " + FileWriter.GetDataDirectory(true, false, "Hub") + "\\Hub.xml does not exist");
                Console.WriteLine("Type any character to exit application...");
                Console.ReadLine();
                return;
            }
            // Now call function to do the work!
            if (set.ProcessLogFiles())
            {
                // Reached only when the configured directory exists, so the deletion list has been
                // built.
                set.DeleteFiles();
            }
            else
            {
                Console.WriteLine("Error: Unable to determine either the Path or the Max Size or Logfiles Directory does not exist");
                Console.WriteLine("Type any character to exit application...");
                Console.ReadLine();
            
            }
        }
    }

    public class Settings
    {
        public bool m_isValid = false;
        private readonly String m_sLogPath;
        private readonly String m_sMaxSize;
        private double m_lSizeInMb;
        public FileWriter m_fw = new FileWriter();
        /// <summary>
        /// Created only once the settings parsed, and filled only by ProcessLogFiles.
        /// </summary>
        private readonly List<FileInfo> m_lsToBeDeleted;

        public Settings()
        {
            if (GetHubXmlValue(out m_sLogPath, out m_sMaxSize))
            {
                try
                {
                    m_lSizeInMb = Convert.ToDouble(m_sMaxSize);
                    m_lsToBeDeleted = new List<FileInfo>();
                    m_fw.FileType = EFileType.TEXT;
                    m_fw.Logging = true;
                    m_fw.LogSuffix = "LogClean";
                    m_isValid = true;
                }
                catch (Exception)
                {
                    m_isValid = false;
                }
            }
        }

        public bool ProcessLogFiles()
        {
            bool bValid = false;

            if(String.IsNullOrEmpty(m_sLogPath) || String.IsNullOrEmpty(m_sMaxSize))
            {
                LogMsg("Unable to determine either the Path or the Max Size.");
                return bValid;
            }
            if (Directory.Exists(m_sLogPath))
            {
                bValid = true;
                DirectoryInfo dirInfo = new DirectoryInfo(m_sLogPath);
                // GetFiles lists only the top level of the directory, so subfolders are never
                // counted or deleted.
                List<FileInfo> directoryFiles = new List<FileInfo>(dirInfo.GetFiles());

                //Now sort them ...
                directoryFiles.Sort(FileOrderComparer);
                m_lSizeInMb = Convert.ToDouble(m_sMaxSize);
                double dSumSizeInkb = 0;
                foreach (FileInfo fi in directoryFiles)
                {
                    // Logic: sumSizeinKB = sumSizeinKB + fileSizeinKB
                    // if sumSizeinKB > threshold then delete the file...

                    if (dSumSizeInkb > (m_lSizeInMb * 1024))
                    {
                        // We are going to delete...
                        string strMsg = "file '" + fi.Name + "' is to be deleted.";
                        LogMsg(strMsg);
                        m_lsToBeDeleted.Add(fi);
                    }
                    else
                    {
                        dSumSizeInkb = dSumSizeInkb + (fi.Length/1024.0);
                    }
                }
            }
            return bValid;
        }

        public void DeleteFiles()
        {
            foreach(FileInfo fi in m_lsToBeDeleted)
            {
                try
                {
                    string strMsg = "Deleting file '" + fi.Name + "'.";
                    LogMsg(strMsg);
                    fi.Delete();
                }
                catch(Exception e)
                {
                    // A failed delete is logged and the loop moves on to the remaining files.
                    string strMsg = string.Format("Deletion failed {0}", e);
                    LogMsg(strMsg);
                }
            }
        }

        public void LogMsg(string sMsg)
        {
            Encoding encAscii = new ASCIIEncoding();

            // ASCIIEncoding writes '?' for any non-ASCII character, such as one in a file name.
            sMsg = sMsg + "\n";
            byte[] strMsgBytes = encAscii.GetBytes(sMsg);
            m_fw.Write(strMsgBytes);
        } // End of LogMsg

        /// <summary>
        /// Returns 1 when fi1 is older, which makes List.Sort put the newest files first, so the
        /// newest files are the ones kept.
        /// </summary>
        static int FileOrderComparer(FileInfo fi1, FileInfo fi2)
        {
            if(fi1.LastWriteTimeUtc < fi2.LastWriteTimeUtc)
            {
                return 1;
            }
            else if(fi1.LastWriteTimeUtc == fi2.LastWriteTimeUtc)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        protected bool GetHubXmlValue(out string sLogPath, out string sLogSize)
        {
            string sHubXmlPath = FileWriter.GetDataDirectory(true, false, "Hub") + "\\Hub.xml";
            bool bFoundSection = false;

            sLogPath = "";
            // These values are returned when the file has no Hub element or that element lacks the
            // attributes.
            sLogSize = "10240";
            if (!File.Exists(sHubXmlPath))
            {
                return false;
            }
            //xml file exists ....
            XmlDocument doc = new XmlDocument();
            doc.Load(sHubXmlPath);

            XmlNode rootNode = doc.DocumentElement;
            if (rootNode == null)
            {
                return false;
            }

            // Every Hub child of the root is read, so if there are several, the last one's values
            // win.
            foreach (XmlNode element in rootNode.ChildNodes)
            {
                if (element.NodeType == XmlNodeType.Element)
                {
                    if (element.Name != "Hub")
                    {
                        continue;
                    }
                    sLogPath = GetXmlString(element, "BaseLogPath", "");
                    sLogSize = GetXmlString(element, "MaxLogSize", "10240");
                    bFoundSection = true;
                }
            }
            return bFoundSection;
        }

        static string GetXmlString(XmlNode section, string sName, string sDefault)
        {
            string sRetVal;
            sRetVal = sDefault;
            XmlNode node = null;
            // The values come from attributes on the Hub element, not from child elements; a
            // missing attribute yields sDefault.
            if (section?.Attributes != null)
            {
                node = section.Attributes.GetNamedItem(sName);
            }
            if (node != null)
            {
                sRetVal = node.Value;
            }
            return sRetVal;
        }
    }
}
