/*
 * Finds well-known folders and lists files in a directory ordered by last write time. FolderHelper
 * picks one of the two date comparers according to an eOrder value.
 * GetFilesByDateOrderFromDateTime builds on that sorted list to keep only files whose creation and
 * write times fall in a window before or after an epoch. GetFilesAndDateTimeRange instead reports
 * the span of creation and write times across matching files. The listing methods log exceptions
 * through WindowsEvent and return null or a partial list rather than throwing;
 * GetFilesAndDateTimeRange lets them propagate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Ixmebex.UI
{
    class FolderHelper
    {
        public static string GetPublicFolderPath()
        {
            string sPath = "";

            OperatingSystem osInfo = Environment.OSVersion;
            // Takes the drive prefix up to the first backslash, e.g. "C:" from a system directory
            // of "C:\Windows\system32"; a system directory without one (Mono on Linux) gives "".
            string BaseDriveLetter = Environment.SystemDirectory.Substring(0, Math.Max(0, Environment.SystemDirectory.IndexOf('\\')));

            // Version 6.0, 6.1 and 6.2 share the Users\Public layout, and 5.1 or later 5.x use the
            // older one. Any other version, including 6.3 and 10, falls through to "".
            if (6 == osInfo.Version.Major && 2 == osInfo.Version.Minor)
            {
                //Windows 8
                sPath = BaseDriveLetter + "\\Users\\Public\\Documents";
            }
            else if (6 == osInfo.Version.Major && 1 == osInfo.Version.Minor)
            {
                //Windows 7
                sPath = BaseDriveLetter + "\\Users\\Public\\Documents";
            }
            else if (6 == osInfo.Version.Major && 0 == osInfo.Version.Minor)
            {
                //Vista - Server 2008
                sPath = BaseDriveLetter + "\\Users\\Public\\Documents";
            }
            else if (5 == osInfo.Version.Major && osInfo.Version.Minor >= 1)
            {
                //XP - Server 2003
                sPath = BaseDriveLetter + "\\Documents and Settings\\All Users\\Documents";
            }
            else
            {
                // Callers get an empty string here and must check for it before building paths.
                sPath = "";
            }

            return sPath;
        }

        public static string GetPrivateFolderPath()
        {
            // Returns the machine-wide application data folder, not a per-user one.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public static string GetSpecialFolderPath(Environment.SpecialFolder eFolder)
        {
            return Environment.GetFolderPath(eFolder);
        }

        /// <summary>
        /// Searches only the top directory. An empty result is returned unsorted. On any exception
        /// the error is logged and null is returned, so callers must handle null.
        /// </summary>
        public static string[] GetFilesByDateOrder(string sPath ,string sSearch, eOrder order)
        {
            string []files = null;

            try
            {
                //Get the files from the specified directory.
                files = Directory.GetFiles(sPath, sSearch);
                if (files.Length > 0)
                {
                    IComparer comparer = null;
                    // Only eOrder.ASC gives oldest-first; every other value sorts newest-first.
                    if (eOrder.ASC == order)
                        comparer = new FilePathsDateASCComparer();
                    else
                        comparer = new FilePathsDateDESCComparer();

                    //Sorts an array of objects. IComparer is used to compare the object
                    Array.Sort(files, comparer);
                }
            }
            catch (Exception e)
            {
                string FailureDescription = string.Format("Unexpected exception occurred when calling GetFilesByDateOrder() with params sPath={0}, sSearch={1} and order={2}. ",
                                                                                                                                                    sPath, sSearch, order.ToString());
                WindowsEvent.Log(e, FailureDescription);
            }
            return files;
        }

        /// <summary>
        /// ASC keeps files created after the epoch and written between the epoch and epoch +
        /// RangeTS. DESC keeps files created before the epoch and written after epoch − RangeTS.
        /// For example, with an epoch of 12:00 and a one-hour range, an ASC file created 12:10 and
        /// written 12:50 is kept, but one written 13:05 is not. A DESC file created 11:30 and
        /// written 11:45 is kept.
        /// </summary>
        public static List<string> GetFilesByDateOrderFromDateTime(string sPath, string sSearch, eOrder order, DateTime epoch, TimeSpan RangeTS)
        {
            List<string> LogFiles = new List<string>();

            try
            {
                // If the listing failed and returned null, reading Length throws. The catch below
                // logs it and an empty list is returned.
                string []files = GetFilesByDateOrder(sPath, sSearch, order);

                for (int i = 0; i < files.Length; i++)
                {
                    FileInfo fi = new FileInfo(files[i]);

                    bool bAdd = false;
                    if (eOrder.ASC == order)
                    {
                        if (fi.LastWriteTime.CompareTo(epoch) > 0)
                        {
                            DateTime EndTime = epoch.Add(RangeTS);

                            if (fi.CreationTime > epoch && fi.LastWriteTime < EndTime)
                                bAdd = true;
                        }
                    }
                    // This is a separate if rather than else, so only ASC and DESC can select
                    // files.
                    if ((order) == (eOrder.DESC))
                    {
                        if (fi.CreationTime.CompareTo(epoch) < 0)
                        {
                            DateTime EndTime = epoch.Subtract(RangeTS);

                            if (fi.LastWriteTime > EndTime && fi.CreationTime < epoch)
                                bAdd = true;
                        }
                    }

                    if (true == bAdd)
                        LogFiles.Add(files[i]);
                }
            }
            catch (Exception e)
            {
                string FailureDescription = string.Format("Unexpected exception occurred when calling GetFilesByDateOrder() with params sPath={0}, sSearch={1} and order={2}. ",
                                                                                                                                                    sPath, sSearch, order.ToString());
                WindowsEvent.Log(e, FailureDescription);
            }
            return LogFiles;
        }

        /// <summary>
        /// The range starts inverted at MaxValue/MinValue. With no matching files it stays
        /// inverted, with dtFrom later than dtTo. Exceptions from GetFiles are not caught here.
        /// </summary>
        public static string []GetFilesAndDateTimeRange(string sPath, string sSearch, SearchOption eSearchOption, ref DateTime dtFrom, ref DateTime dtTo)
        {
            string []files = Directory.GetFiles(sPath, sSearch, eSearchOption);

            dtFrom = DateTime.MaxValue;
            dtTo = DateTime.MinValue;

            //Find the earliest creation time and the latest write time
            foreach (string s in files)
            {
                FileInfo fi = new FileInfo(s);

                if (fi.CreationTime < dtFrom)
                    dtFrom = fi.CreationTime;

                if (fi.LastWriteTime > dtTo)
                    dtTo = fi.LastWriteTime;
            }

            return files;
        }
    }
}
