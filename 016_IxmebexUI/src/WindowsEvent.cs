using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Ixmebex.Helpers;

namespace Ixmebex.UI
{
    /// <summary>
    /// Writes pipe-separated log lines to a rotating set of files under the public folder. A
    /// control file holds the current file number and a size file holds the rotation threshold.
    /// </summary>
    internal class WindowsEvent
    {

        /// <summary>
        /// This default of 2,000,000 bytes is written to log.siz on first run. After that,
        /// Initialise replaces it with whatever number log.siz holds.
        /// </summary>
        private static int s_MaxLogFileSize = (1000000 * 2);
        private static readonly int s_MaxLogFileCount = 10;
        private static readonly string s_LogFileExt = ".del";
        private static readonly string s_LogFilePrefix = "log";
        private static readonly string s_ControlFile = "log.ctl";
        private static readonly string s_SizeFile = "log.siz";
        private static string s_LoggingPath;
        private static string s_Source = string.Empty;
        private static readonly object m_ThreadLockObject = new object();
        private static readonly List<string> s_BacklogToBeWritten = new List<string>();

        /// <summary>
        /// Sets up the logging folder, control file and size file.
        /// </summary>
        /// <param name="source">string representing the window source of the calling this function.</param>
        public static void Initialise(string source)
        {
            try
            {
                // Any lines still queued from an earlier failed write are discarded on
                // re-initialisation.
                s_BacklogToBeWritten.Clear();
            }
            catch
            {
                // Do Nothing
            }

            s_Source = source;
            s_LoggingPath = FolderHelper.GetPublicFolderPath();

            // Until this path is set, every _Log call returns without writing, so nothing is
            // logged or queued before Initialise runs.
            s_LoggingPath += "\\Ixmebex\\Common\\";
            try
            {
                if (!Directory.Exists(s_LoggingPath))
                {
                    DirectorySecurity directorySecurity = new DirectorySecurity();
                    SystemSecurity.SetUserDirectorySecurity(directorySecurity);
                    Directory.CreateDirectory(s_LoggingPath, directorySecurity);

                }
                //
                // Control file - must always exist
                //
                if (!File.Exists(s_LoggingPath + s_ControlFile))
                {
                    // The first log file written is log1.del, because the count starts at 1.
                    File.WriteAllText(s_LoggingPath + s_ControlFile, "1");
                }

                //
                // log.siz - holds maximum size of log file - must always exist
                //
                if (!File.Exists(s_LoggingPath + s_SizeFile))
                {
                    // The file is only created when missing, so an existing log.siz keeps its
                    // value across runs.
                    File.WriteAllText(s_LoggingPath + s_SizeFile, s_MaxLogFileSize.ToString());
                }
                try
                {
                    SetFileUserSecurity(s_LoggingPath + s_ControlFile);
                    SetFileUserSecurity(s_LoggingPath + s_SizeFile);

                    // Only numbers 0 to 9 are visited here.
                    for (int i = 0; i < s_MaxLogFileCount; i++)
                    {
                        string filename = s_LoggingPath + s_LogFilePrefix + i.ToString() + s_LogFileExt;
                        if (File.Exists(filename))
                        {
                            SetFileUserSecurity(filename);
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }
            //
            // Now get maximum file size
            // 
            try
            {
                string data = File.ReadAllText(s_LoggingPath + s_SizeFile);
                if (!String.IsNullOrEmpty(data))
                {
                    int nTest = 0;
                    // A non-numeric or empty log.siz leaves the current threshold unchanged.
                    if (int.TryParse(data, out nTest))
                    {
                        s_MaxLogFileSize = nTest;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        public static void Log(Exception e, string sDescription)
        {
            _Log(e, sDescription, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        public static void Log(Exception e)
        {
            _Log(e, null, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        public static void Log(string sDescription)
        {
            _Log(null, sDescription, 0, EventLogEntryType.Error);
        }

        public static void Log(DateTime dt, string sDescription)
        {
            // The supplied time is written as given and is not converted to UTC, unlike the other
            // overloads, which stamp DateTime.UtcNow.
            _Log(dt, null, sDescription, 0, EventLogEntryType.Error);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        public static void Log(string sDescription, EventLogEntryType type)
        {
            _Log(null, sDescription, 0, type);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        public static void Log(string sDescription, int nID)
        {
            _Log(null, sDescription, nID, EventLogEntryType.Error);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        public static void Log(string sDescription, int nID, EventLogEntryType eType)
        {
            _Log(null, sDescription, nID, eType);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        public static void Log(Exception e, string sDescription, int nID)
        {
            _Log(e, sDescription, nID, EventLogEntryType.Error);
        }

        /// <summary>
        /// This is used to call the function, to log data
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        public static void Log(Exception e, string sDescription, int nID, EventLogEntryType evLgType)
        {
            _Log(e, sDescription, nID, evLgType);
        }


        /// <summary>
        /// This is the function that gets called, it gets called via the function in the class that was overloaded.
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        private static void _Log(Exception e, string sDescription, int nID, EventLogEntryType type)
        {
            _Log(DateTime.UtcNow, e, sDescription, nID, type);
        }


        /// <summary>
        /// This is the function that gets called, it gets called via the function in the class that was overloaded.
        /// </summary>
        /// <param name="e">THE EXCEPTION TO BE LOGGED.</param>
        /// <param name="sDescription">string repesnting the description of the exception being logged.</param>
        /// <param name="nID">int representing the ID of the exception being logged.</param>
        private static void _Log(DateTime dt, Exception e, string sDescription, int nID, EventLogEntryType type)
        {
            // Initialise has not run, so the line is dropped rather than queued.
            if (s_LoggingPath == null)
            {
                return;
            }
            //
            // The logged line is made of the following '|' separated fields:
            //
            //      Type (the entry type name)
            //      Date-time = 2013/01/01 11:12:14.123456 (26 chars)
            //      Description
            //      Source
            //      Version, File, Method, Line, ID
            //      Stack trace
            //      Exception text
            //
            // Within a field:
            //
            // '$' - stands for a newline or a sub field separator
            // '£' - replaces any '$' in the text
            // '!' - replaces any '|' in the text

            string sLine = string.Empty;
            //
            // We want to examine the stack back two frames as we need to know the 
            // current method calling this function (so we can include it in the log)
            // so we specify 2 and true (to include the file etc. )
            //
            string sType = type.ToString();
            // Fields must stay in this order with one '|' after each, except the last. Readers
            // split on '|', so every free-text field is escaped first.
            sLine += sType;
            sLine += "|";

            // The timestamp has a fixed width of 26 characters, for example "2013/01/01
            // 11:12:14.123456".
            string timestamp = dt.ToString("yyyy/MM/dd HH:mm:ss.ffffff");
            sLine += timestamp;
            sLine += "|";

            if (!String.IsNullOrEmpty(sDescription))
            {
                // '$' must be replaced before the newlines are turned into '$'. Otherwise a
                // literal '$' in the text could not be told apart from a line break.
                sDescription = sDescription.Replace("$", "£");
                sDescription = sDescription.Replace("|", "!");
                sDescription = sDescription.Replace("\r\n", "$");
                // Lone '\r' and '\n' are handled after "\r\n", so a Windows line break becomes a
                // single '$' rather than two.
                sDescription = sDescription.Replace("\r", "$");
                sDescription = sDescription.Replace("\n", "$");
                sLine += sDescription;
            }
            else
            {
                // An empty description is written as one space.
                sLine += " ";
            }
            sLine += "|";

            sLine += s_Source;
            sLine += "|";
            string sThisVersion;
            try
            {
                // GetEntryAssembly can return null, for example when hosted from unmanaged code.
                // The resulting exception leaves the version empty instead of failing the log
                // call.
                sThisVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
            catch (Exception)
            {
                sThisVersion = string.Empty;
            }
            StackFrame frame = new StackFrame(2, true);
            string file = frame.GetFileName();
            string line = frame.GetFileLineNumber().ToString();
            string method = frame.GetMethod().ToString();
            string nNumber = nID.ToString();
            // The sub-fields are version, file, method, line and ID, each followed by '$'. Readers
            // must split this field on '$' in that order.
            sLine += sThisVersion + "$";
            sLine += file + "$";
            sLine += method + "$";
            sLine += line + "$";
            sLine += nNumber + "$";
            sLine += "|";

            // GetStackTrace always ends each frame with "\r\n", so only that pair needs converting
            // to '$' here.
            string strace = GetStackTrace(12);
            strace = strace.Replace("$", "£");
            strace = strace.Replace("|", "!");
            strace = strace.Replace("\r\n", "$");
            sLine += strace;
            sLine += "|";

            // System.Exception      
            if (e != null)
            {
                // Trimmed so trailing line breaks do not become trailing '$' characters.
                string sEx = e.ToString();
                sEx = sEx.Trim();
                sEx = sEx.Replace("$", "£");
                sEx = sEx.Replace("|", "!");
                sEx = sEx.Replace("\r\n", "$");
                sEx = sEx.Replace("\r", "$");
                sEx = sEx.Replace("\n", "$");
                sLine += sEx;
            }
            else
            {
                sLine += " ";
            }
            WriteData(sLine);
        }

        /// <summary>
        /// This function works out the current stack trace.
        /// It just gets the top few nMaxDepth entries in the stack trace and returns the
        /// string of filename, line and method for these levels.
        /// </summary>
        private static string GetStackTrace(int nMaxDepth)
        {
            // Frame 0, this method, is skipped. With nMaxDepth 12 at most 11 frames are listed.
            // The first frame without file information is included and then ends the list.
            string s = string.Empty;
            StackTrace trace = new StackTrace(true);
            for (int i = 1; ((i < trace.FrameCount) && (i < nMaxDepth)); i++)
            {
                StackFrame frame = trace.GetFrame(i);
                string file = frame.GetFileName();
                s += string.Format("{0} {1} {2}\r\n",
                                Path.GetFileName(file), frame.GetFileLineNumber(), frame.GetMethod());

                if ((file == null) || (file == ""))
                {
                    break;
                }
            }
            return s;
        }
        //
        // The control file keeps track of the number of the
        // log file currently being written to
        //
        private static void WriteData(string text)
        {
            // The lock only orders writers inside this process. Other processes are held off by
            // the share mode on the control file.
            string sControlFile = s_LoggingPath + s_ControlFile;
            lock (m_ThreadLockObject)
            {
                try
                {

                    //
                    // Open the control file, if someone else already has it locked for write
                    // then an exception will be thrown. If not, when someone else attempts to open it
                    // for write, they will be locked out.
                    //
                    using (FileStream fs = new FileStream(sControlFile, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                    {
                        try
                        {
                            //
                            // Read the number of the file to write to from the control file
                            //
                            int nCurrentCount = 0;
                            byte[] data = new byte[200];
                            int nBytes = fs.Read(data, 0, data.Length);
                            // These early returns happen inside the inner try. The line is neither
                            // written nor added to the backlog.
                            if (nBytes < 0)
                            {
                                return; // fatal error
                            }
                            string s = Encoding.Default.GetString(data, 0, nBytes);
                            s = s.TrimEnd(new char[] { '\0' });
                            if (String.IsNullOrEmpty(s))
                            {
                                return;// fatal error
                            }
                            if (!int.TryParse(s, out nCurrentCount))
                            {
                                return; // fatal error
                            }


                            string Filename = s_LoggingPath + s_LogFilePrefix + nCurrentCount.ToString() + s_LogFileExt;
                            bool bNewFileCreated = false;
                            // Recorded before the append creates the file, so permissions are set
                            // only on files created by this call.
                            if (!File.Exists(Filename))
                            {
                                bNewFileCreated = true;
                            }
                            //
                            // Now open the log file for append operations (others can also open for read)
                            //
                            using (FileStream stream = new FileStream(Filename, FileMode.Append,
                                                    FileAccess.Write, FileShare.Read))
                            {
                                //
                                // Create a text writer for the file.
                                //
                                using (StreamWriter writer = new StreamWriter(stream))
                                {
                                    //
                                    // If we have already stored back-log data then 1st write that out
                                    //
                                    if ((s_BacklogToBeWritten != null) && (s_BacklogToBeWritten.Count > 0))
                                    {
                                        // Queued lines are written ahead of the current one, so
                                        // the file keeps the order in which the lines were logged.
                                        foreach (string s2 in s_BacklogToBeWritten)
                                        {
                                            writer.WriteLine(s2);
                                        }
                                        s_BacklogToBeWritten.Clear();
                                    }
                                    //
                                    // Always write the input data out (even if back-log data has been written)
                                    //
                                    writer.WriteLine(text);
                                    writer.Flush();
                                    writer.Close();

                                    FileInfo info = new FileInfo(Filename);
                                    // The size is checked after writing, so a file can grow past
                                    // the threshold by one write before rotation.
                                    if (info.Length > s_MaxLogFileSize)
                                    {
                                        //
                                        // Increment and check file count
                                        //
                                        nCurrentCount++;
                                        // Numbers run from 1 to s_MaxLogFileCount and then wrap.
                                        // Example: from 10 the count becomes 11, which is greater
                                        // than 10, so it resets to 1.
                                        if (nCurrentCount > s_MaxLogFileCount)
                                        {
                                            nCurrentCount = 1;
                                        }
                                        //
                                        // We also need to delete the next file (so we can write back from the 1st file)
                                        //
                                        string sNextFile = s_LoggingPath + s_LogFilePrefix + nCurrentCount.ToString() + s_LogFileExt;
                                        //
                                        // Write back new file count
                                        //
                                        byte[] bytes = Encoding.ASCII.GetBytes(nCurrentCount.ToString());
                                        fs.Seek(0, SeekOrigin.Begin);
                                        // Truncation is needed when the number gets shorter.
                                        // Writing "1" over "10" without it would leave "10" in the
                                        // file.
                                        fs.SetLength(0);
                                        fs.Write(bytes, 0, bytes.Length);

                                        //
                                        // Delete the next log file
                                        //
                                        File.Delete(sNextFile);

                                    }
                                    //
                                    // close both streams
                                    //
                                    stream.Close();
                                }
                            }
                            // Permissions are applied after both streams are closed, when no
                            // handle on the new file is held here.
                            if (bNewFileCreated == true)
                            {

                                try
                                {
                                    SetFileUserSecurity(Filename);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                            // Log Exception - but can't! :)
                        }
                        finally
                        {
                            fs.Close();
                        }
                    }
                }
                catch (System.Exception)
                {
                    // ignored, but log this failed event.
                    // Store for back-log to be written when next successful file write opens
                    //
                    s_BacklogToBeWritten.Add(text);
                }
            }
        }

        //
        // Windoze File Security - adds SYSTEM, Users and EVERYONE with full control
        //
        public static void SetFileUserSecurity(string sFileName)
        {
            try
            {
                AddFileSecurity(sFileName, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);

                AddFileSecurity(sFileName, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);

                AddFileSecurity(sFileName, new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);



            }
            catch (Exception ex)
            {
                // This goes back through the logger. Failures inside AddFileSecurity are swallowed
                // there, so this catch only sees errors from building the identifiers.
                WindowsEvent.Log(ex, "Helpers SystemSecurity.SetFileUserSecurity() throw an exception.");
            }

        }
        //
        // Windoze Folder Security - adds SYSTEM, Users and EVERYONE with full control
        //
        public static void SetFolderUserSecurity(string sFolder)
        {
            try
            {
                AddDirectorySecurity(sFolder, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);

                AddDirectorySecurity(sFolder, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);

                AddDirectorySecurity(sFolder, new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);

            }
            catch
            {
                // Do nothing
            }
        }

        // This is called to create a folder with security correctly set for User use
        //
        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            // Sets the security so that EVERYONE gets full access to the folder and subfolders
            // Add the FileSystemAccessRule to the security settings.
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);

            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);

            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                                                FileSystemRights.FullControl, AccessControlType.Allow);
        }

        //
        // WHere we create a folder with eternal User wriatble access
        //  
        public static void CreateFolderWithSecurity(string sPath)
        {
            try
            {
                if (!Directory.Exists(sPath))
                {
                    DirectorySecurity ds = new DirectorySecurity();

                    SetUserDirectorySecurity(ds);

                    Directory.CreateDirectory(sPath, ds);
                }

            }
            catch
            {
            }
        }


        // File security handling
        // sFileName must include the folder
        //
        public static void AddFileSecurity(string sFileName, string sAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            // A missing file is skipped silently, and any read or write of the ACL fails silently.
            if (FileExists(sFileName) == true)
            {
                try
                {
                    FileSecurity fSecurity = File.GetAccessControl(sFileName);
                    if (fSecurity != null)
                    {
                        fSecurity.AddAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        File.SetAccessControl(sFileName, fSecurity);
                    }
                }
                catch
                {
                }
            }
        }
        public static void AddFileSecurity(string sFileName, SecurityIdentifier iAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            if (FileExists(sFileName) == true)
            {
                try
                {
                    FileSecurity fSecurity = File.GetAccessControl(sFileName);
                    if (fSecurity != null)
                    {
                        fSecurity.AddAccessRule(new FileSystemAccessRule(iAccount, rights, controltype));
                        File.SetAccessControl(sFileName, fSecurity);
                    }
                }
                catch
                {
                }
            }
        }

        public static void RemoveFileSecurity(string sFileName, string sAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            if (FileExists(sFileName) == true)
            {
                try
                {
                    FileSecurity fSecurity = File.GetAccessControl(sFileName);
                    if (fSecurity != null)
                    {
                        // Removes the given rights for that account from matching allow or deny
                        // rules. Rights not named are left in place.
                        fSecurity.RemoveAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        File.SetAccessControl(sFileName, fSecurity);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Any exception, such as a malformed path, is reported as the file not existing.
        /// </summary>
        public static bool FileExists(string sFileName)
        {
            bool bRet = false;

            try
            {
                FileInfo info = new FileInfo(sFileName);
                if (info.Exists == true)
                {
                    bRet = true;
                }
            }
            catch
            {
            }
            return bRet;
        }

        // Folder security handling
        //
        public static void AddDirectorySecurity(string sFolder, string sAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo dInfo = new DirectoryInfo(sFolder);
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
                    if (dSecurity != null)
                    {
                        dSecurity.AddAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        dInfo.SetAccessControl(dSecurity);
                    }
                }
                catch
                {
                }
            }
        }
        public static void AddDirectorySecurity(string sFolder, SecurityIdentifier iAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo dInfo = new DirectoryInfo(sFolder);
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
                    if (dSecurity != null)
                    {
                        dSecurity.AddAccessRule(new FileSystemAccessRule(iAccount, rights, controltype));
                        dInfo.SetAccessControl(dSecurity);
                    }
                }
                catch
                {
                }
            }
        }
        public static void RemoveDirectorySecurity(string sFolder, string sAccount,
                                           FileSystemRights rights, AccessControlType controltype)
        {
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo dInfo = new DirectoryInfo(sFolder);
                    DirectorySecurity dSecurity = dInfo.GetAccessControl();
                    if (dSecurity != null)
                    {
                        dSecurity.RemoveAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        dInfo.SetAccessControl(dSecurity);
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Three rules give the same rights to the folder itself, to subfolders by inheritance
        /// only, and to files by inheritance only. InheritOnly keeps the last two from applying to
        /// the folder itself. A null ds is ignored.
        /// </summary>
        public static void AddFullControlToDirectorySecurity(DirectorySecurity ds,
                                                                SecurityIdentifier iAccount,
                                                                FileSystemRights rights,
                                                                AccessControlType controltype)
        {
            if (ds != null)
            {
                ds.AddAccessRule(new FileSystemAccessRule(iAccount,
                    rights,
                    InheritanceFlags.None,
                    PropagationFlags.None,
                    controltype));

                ds.AddAccessRule(new FileSystemAccessRule(iAccount,
                    rights,
                    InheritanceFlags.ContainerInherit,
                    PropagationFlags.InheritOnly,
                    controltype));

                ds.AddAccessRule(new FileSystemAccessRule(iAccount,
                    rights,
                    InheritanceFlags.ObjectInherit,
                    PropagationFlags.InheritOnly,
                    controltype));
            }
        }
    }
}
