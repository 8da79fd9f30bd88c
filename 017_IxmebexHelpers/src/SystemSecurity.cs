/*
 * Adds and removes NTFS access rules on files and folders. Each helper first checks that the path
 * exists, then reads the current access list, changes it in memory and writes the whole list back.
 * A missing path is skipped silently. Any failure is logged through WindowsEvent.Log under an
 * event id of that helper's own instead of being thrown. SetFileUserSecurity and
 * SetFolderUserSecurity grant SYSTEM and built-in Users full control on an existing path.
 * SetUserDirectorySecurity only fills a DirectorySecurity object, which a caller passes on when
 * creating a directory, as WindowsEvent.Initialise does.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;

    public class SystemSecurity
    {
        /// <summary>
        /// Two separate read-modify-write passes on the file's access list; both helpers log their
        /// own errors, so this catch only sees failures outside them.
        /// </summary>
        public static void SetFileUserSecurity(string sFileName)
        {
            try
            {
                // add default setting
                AddFileSecurity(sFileName, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);

                // for builtin / users
                AddFileSecurity(sFileName, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex, "Helpers SystemSecurity.SetFileUserSecurity() throw an exception.");
            }
        }

        /// <summary>
        /// These rules carry no inheritance flags, so they cover the folder itself but not the
        /// files or subfolders inside it.
        /// </summary>
        public static void SetFolderUserSecurity(string sFolder)
        {
            try
            {
                // add default setting
                AddDirectorySecurity(sFolder, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);

                // for builtin / users
                AddDirectorySecurity(sFolder, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex, "Helpers SystemSecurity.SetFolderUserSecurity() throw an exception.");
            }
        }

        /// <summary>
        /// Touches no disk: it only adds rules to ds for built-in System Operators and built-in
        /// Users, covering the folder and, by inheritance, everything created under it. The rules
        /// take effect once ds is used to create or update a directory.
        /// </summary>
        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            // for builtin\system operators
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null), FileSystemRights.FullControl, AccessControlType.Allow);

            // for builtin / users
            AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
        }

        #region Tools

        // File security
        public static void AddFileSecurity(string sFileName, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            // FileExists logs path errors and returns false, so a bad or missing path makes this
            // call do nothing.
            if (FileExists(sFileName))
            {
                try
                {
                    FileSecurity fsecurity = File.GetAccessControl(sFileName);

                    if (null != fsecurity)
                    {
                        // The account is given by name and is translated to a SID when the rule is
                        // added, so an unknown name throws and is logged.
                        fsecurity.AddAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        // Only this write puts the change on disk; the line before alters just the
                        // in-memory copy.
                        File.SetAccessControl(sFileName, fsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling AddFileSecurity for file {0}, (Account {1}, FileSystemRights {2}, AccessControlType {3}).", 
                                    sFileName, sAccount, rights.ToString(), controltype.ToString());
                    // Each helper logs under its own event id, so a log entry shows which helper
                    // failed.
                    WindowsEvent.Log(ex, sEx, 51717);
                }
            }
        }

        // File security
        public static void AddFileSecurity(string sFileName, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
        {
            // Takes a SID directly, so no account-name lookup takes place.
            if (FileExists(sFileName))
            {
                try
                {
                    FileSecurity fsecurity = File.GetAccessControl(sFileName);

                    if (null != fsecurity)
                    {
                        fsecurity.AddAccessRule(new FileSystemAccessRule(iAccount, rights, controltype));
                        File.SetAccessControl(sFileName, fsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling AddFileSecurity for file {0}, " + 
                                    "(Security Id {1}, FileSystemRights {2}, AccessControlType {3}).",
                                    sFileName, iAccount.ToString(), rights.ToString(), controltype.ToString());
                    WindowsEvent.Log(ex, sEx, 51718);
                }
            }
        }

        // File security
        public static void RemoveFileSecurity(string sFileName, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (FileExists(sFileName))
            {
                try
                {
                    FileSecurity fsecurity = File.GetAccessControl(sFileName);

                    if (null != fsecurity)
                    {
                        // The bool returned by RemoveAccessRule is not checked; the list is
                        // written back whether or not a rule matched.
                        fsecurity.RemoveAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                        File.SetAccessControl(sFileName, fsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling RemoveFileSecurity for file {0}, " + 
                                    "(Account {1}, FileSystemRights {2}, AccessControlType {3}).",
                                    sFileName, sAccount, rights.ToString(), controltype.ToString());
                    WindowsEvent.Log(ex, sEx, 51719);
                }
            }
        }

        /// <summary>
        /// A directory path gives false; a null or invalid path is logged and gives false rather
        /// than throwing.
        /// </summary>
        public static bool FileExists (string sFileName)
        {
            bool bFlag = false;
            try
            {
                FileInfo info = new FileInfo(sFileName);
                if ((null != info) && (info.Exists))
                {
                    bFlag = true;
                }
            }
            catch (Exception ex)
            {
                string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling FileExists for file {0}.", sFileName);
                WindowsEvent.Log(ex, sEx, 51720);
            }

            return bFlag;
        }

        // Folder security
        public static void AddDirectorySecurity(string sFolder, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            // Directory.Exists is also false for a file path or an inaccessible folder; the call
            // then does nothing and logs nothing.
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(sFolder);

                    // Reading the list, translating the account name when the rule is added, and
                    // SetAccessControl can all throw; each failure lands in the catch below.
                    DirectorySecurity dsecurity = info.GetAccessControl();

                    if ((null != info) && (null != dsecurity))
                    {
                        dsecurity.AddAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));

                        info.SetAccessControl(dsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling AddDirectorySecurity for folder {0}, (Account {1}, FileSystemRights {2}, AccessControlType {3}).",
                                    sFolder, sAccount, rights.ToString(), controltype.ToString());
                    WindowsEvent.Log(ex, sEx, 51723);
                }
            }
        }

        public static void AddDirectorySecurity(string sFolder, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(sFolder);

                    DirectorySecurity dsecurity = info.GetAccessControl();

                    if ((null != info) && (null != dsecurity))
                    {
                        // Same steps as the account-name overload, but no name translation can
                        // fail.
                        dsecurity.AddAccessRule(new FileSystemAccessRule(iAccount, rights, controltype));

                        info.SetAccessControl(dsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling AddDirectorySecurity for folder {0}, " + 
                                    "(Security Id {1}, FileSystemRights {2}, AccessControlType {3}).",
                                    sFolder, iAccount.ToString(), rights.ToString(), controltype.ToString());
                    WindowsEvent.Log(ex, sEx, 51724);
                }
            }
        }

        // Folder security
        public static void RemoveDirectorySecurity(string sFolder, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (Directory.Exists(sFolder))
            {
                try
                {
                    DirectoryInfo info = new DirectoryInfo(sFolder);

                    DirectorySecurity dsecurity = info.GetAccessControl();

                    if ((null != info) && (null != dsecurity))
                    {
                        // The list is written back even when no existing rule matched, leaving it
                        // unchanged.
                        dsecurity.RemoveAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));

                        info.SetAccessControl(dsecurity);
                    }
                }
                catch (Exception ex)
                {
                    string sEx = string.Format("[LOG]:[RA] Unexpected exception thrown calling RemoveDirectorySecurity for folder {0}, (Account {1}, FileSystemRights {2}, AccessControlType {3}).",
                                    sFolder, sAccount, rights.ToString(), controltype.ToString());
                    WindowsEvent.Log(ex, sEx, 51725);
                }
            }
        }
        #endregion

        // tools
        public static void AddFullControlToDirectorySecurity(
                                                    DirectorySecurity ds,
                                                    SecurityIdentifier iAccount, 
                                                    FileSystemRights rights, 
                                                    AccessControlType controltype)
        {
            // Adds three rules of the given type per identity: one for the folder only, one
            // inherited only by subfolders and one inherited only by files. Together they cover
            // the folder and everything beneath it. A null ds is ignored.
            if (null != ds)
            {
                // the appData
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.None, PropagationFlags.None, controltype));

                // sub file and folder
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, controltype));

                // sub files
                ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, controltype));
            }
        }
    }
}
