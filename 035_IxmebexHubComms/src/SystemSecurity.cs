using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Ixmebex.HubHelper;

namespace Ixmebex.HubComms
{
    // Manage local file and folder system security.
    public class SystemSecurity
    {
        /// <summary>
        /// Grants SYSTEM and the built-in Users group full control of one file. Each grant is added
        /// beside the existing rules, and failures are logged instead of thrown.
        /// </summary>
        public static void SetFileUserSecurity(string sFileName)
        {
            try
            {
                AddFileSecurity(sFileName, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                AddFileSecurity(sFileName, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl,AccessControlType.Allow);
            }
            catch (Exception e)
            {
                FileWriter.LogMessage(string.Format("Helpers SystemSecurity.SetFileUserSecurity() throw an exception - {0}", e));
            }
        }

        /// <summary>
        /// The same two grants on a folder. The plain rule constructor sets no inheritance, so
        /// files already inside keep their own rules.
        /// </summary>
        public static void SetFolderUserSecurity(string sFolder)
        {
            try
            {
                AddDirectorySecurity(sFolder, "SYSTEM", FileSystemRights.FullControl, AccessControlType.Allow);
                AddDirectorySecurity(sFolder, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl,AccessControlType.Allow);
            }
            catch (Exception e)
            {
                FileWriter.LogMessage(string.Format("Helpers SystemSecurity.SetFolderUserSecurity() throw an exception - {0}", e));
            }
        }
        
        /// <summary>
        /// Only the DirectorySecurity object is edited, and nothing on disk changes until it is
        /// applied, for example through SetDirectoryAccessControl. The built-in system operators
        /// group and Users each get rules for the folder, its subfolders and its files.
        /// </summary>
        public static void SetUserDirectorySecurity(DirectorySecurity ds)
        {
            try
            {
                AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
                AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl, AccessControlType.Allow);
            }
            catch (ArgumentException)
            {
                // a rule the platform refuses leaves the folder with the access rights it inherits
            }
        }

        /// <summary>
        /// Directory.SetAccessControl, skipped where the platform has no Windows access rules (Mono).
        /// </summary>
        public static void SetDirectoryAccessControl(string sFolder, DirectorySecurity ds)
        {
            try
            {
                // Only PlatformNotSupportedException is absorbed here; access denied or a missing
                // folder still reach the caller.
                Directory.SetAccessControl(sFolder, ds);
            }
            catch (PlatformNotSupportedException)
            {
            }
        }

        #region File
        // Add a file access rule to the security on a file, without affecting any existing access.
        public static void AddFileSecurity(string sFileName, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            // A missing file returns without a log entry. A path that FileExists cannot read is
            // logged there and then skipped as well.
            if (!FileExists(sFileName))
                return;
            try
            {
                var fSecurity = File.GetAccessControl(sFileName);
                if (fSecurity == null)
                    return;
                // The rule is merged into the entries already present, and it takes effect only
                // when SetAccessControl writes the whole list back.
                fSecurity.AddAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                File.SetAccessControl(sFileName, fSecurity);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage("[LOG]:[RA] Unexpected exception thrown calling AddFileSecurity for file " + sFileName + ", (Account " + sAccount + ", FileSystemRights " + rights.ToString() + ", AccessControlType " + controltype.ToString() + ").");
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// AddFileSecurity()

        // Add a file access rule to the security on a file, without affecting any existing access.
        public static void AddFileSecurity(string sFileName, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (!FileExists(sFileName))
                return;
            try
            {
                var fSecurity = File.GetAccessControl(sFileName);
                if (fSecurity == null)
                    return;
                fSecurity.AddAccessRule(new FileSystemAccessRule(iAccount, rights, controltype));
                File.SetAccessControl(sFileName, fSecurity);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage(string.Format("[LOG]:[RA] Unexpected exception thrown calling AddFileSecurity for file {0}, (Security Id {1}, FileSystemRights {2}, AccessControlType {3}).", sFileName, iAccount, rights.ToString(), controltype.ToString()));
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// AddFileSecurity()

        // Remove a file access rule from the security on the specified file.
        public static void RemoveFileSecurity(string sFileName, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (!FileExists(sFileName))
                return;
            try
            {
                var fSecurity = File.GetAccessControl(sFileName);
                if (fSecurity == null)
                    return;
                // Only the given rights are removed, from an entry with the same account and
                // control type; all other rights and entries stay.
                fSecurity.RemoveAccessRule(new FileSystemAccessRule(sAccount, rights, controltype));
                File.SetAccessControl(sFileName, fSecurity);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage("[LOG]:[RA] Unexpected exception thrown calling RemoveFileSecurity for file " + sFileName + ", (Account " + sAccount + ", FileSystemRights " + rights.ToString() + ", AccessControlType " + controltype.ToString() + ").");
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// RemoveFileSecurity()
        #endregion
        #region Folder
        //  Returns TRUE if the specified file exists, FALSE if it does not.
        public static bool FileExists(string sFileName)
        {
            // An empty or invalid path throws here. It is logged and counted as absent, so the
            // callers skip it.
            try { return new FileInfo(sFileName).Exists; }
            catch (Exception e)
            {
                FileWriter.LogMessage("[LOG]:[RA] Unexpected exception thrown calling FileExists for file " + sFileName + ".");
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
            return false;
        }	// FileExists()

        // Add a directory access rule to the security on a folder, without affecting any existing access.
        public static void AddDirectorySecurity(string sFolder, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            // Directory.Exists returns false for a null, empty or bad path instead of throwing, so
            // such paths return quietly.
            if (!Directory.Exists(sFolder))
                return;
            try
            {
                // Returns a DirectorySecurity object that encapsulates the access control list (ACL).
                var di = new DirectoryInfo(sFolder);
                // A null result leaves the folder unchanged.
                DirectorySecurity ds = di.GetAccessControl();
                if ( ds == null )
                    return;
                // Add the FileSystemAccessRule to the security settings.
                ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(sAccount, rights, controltype));
                // Set the new access settings.
                di.SetAccessControl(ds);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage("[LOG]:[RA] Unexpected exception thrown calling AddDirectorySecurity for folder " + sFolder + ", (Account " + sAccount + ", FileSystemRights " + rights.ToString() + ", AccessControlType " + controltype.ToString() + ").");
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// AddDirectorySecurity()

        // Add a directory access rule to the security on a folder, without affecting any existing access.
        public static void AddDirectorySecurity(string sFolder, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (!Directory.Exists(sFolder))
                return;
            try
            {
                // Returns a DirectorySecurity object that encapsulates the access control list (ACL).
                var di = new DirectoryInfo(sFolder);
                var ds = di.GetAccessControl();
                if ( ds == null )
                    return;
                // Add the FileSystemAccessRule to the security settings.
                ds.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(iAccount, rights, controltype));
                // Set the new access settings.
                di.SetAccessControl(ds);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage(string.Format("[LOG]:[RA] Unexpected exception thrown calling AddDirectorySecurity for folder {0}, (Security Id {1}, FileSystemRights {2}, AccessControlType {3}).", sFolder, iAccount, rights.ToString(), controltype.ToString()));
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// AddDirectorySecurity()

        // Remove a directory access rule from the security on the specified folder.
        public static void RemoveDirectorySecurity(string sFolder, string sAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (!Directory.Exists(sFolder))
                return;
            try
            {
                // Returns a DirectorySecurity object that encapsulates the access control list (ACL).
                var di = new DirectoryInfo(sFolder);
                DirectorySecurity ds = di.GetAccessControl();
                if ( ds == null )
                    return;
                // Remove the FileSystemAccessRule from the security settings.
                ds.RemoveAccessRule(new System.Security.AccessControl.FileSystemAccessRule(sAccount, rights, controltype));
                // Set the new access settings.
                di.SetAccessControl(ds);
            }	// try
            catch (Exception e)
            {
                FileWriter.LogMessage("[LOG]:[RA] Unexpected exception thrown calling RemoveDirectorySecurity for folder " + sFolder + ", (Account " + sAccount + ", FileSystemRights " + rights.ToString() + ", AccessControlType " + controltype.ToString() + ").");
                FileWriter.LogMessage(e.ToString()); // Log the exception data.
            }	// catch
        }	// RemoveDirectorySecurity()
        #endregion

        /// <summary>
        /// The three rules give the rights on the folder itself, on subfolders created later, and
        /// on files created later. InheritOnly keeps the last two off the folder itself. A null ds
        /// changes nothing.
        /// </summary>
        public static void AddFullControlToDirectorySecurity(DirectorySecurity ds, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
        {
            if (ds == null)
                return;

            // Add the FileSystemAccessRules to the security settings.
            ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.None, PropagationFlags.None, controltype));
            ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ContainerInherit, PropagationFlags.InheritOnly, controltype));
            ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ObjectInherit, PropagationFlags.InheritOnly, controltype));
        }
    }
}
