namespace Ixmebex.Helpers
{
    using System;
    using System.Collections;
    using System.IO;

    /// <summary>
    /// DESC and DESCENDING are aliases, as are ASC and ASCENDING, so either name of a pair compares
    /// equal.
    /// </summary>
    public enum eOrder
    {
        NONE = -1,
        DESC = 0,
        DESCENDING = 0,
        ASC = 1,
        ASCENDING = 1
    };

    public class FolderHelper
    {
        /// <summary>
        /// File system path, to make it compatible with Vista
        /// </summary>
        /// <returns></returns>
        public static string GetPublicFolderPath()
        {
            string strPath = "";

            // it will retrieve the open system in this drive
            // No drive letter (Mono on Linux): the shared documents folder, else the user's one
            if (Environment.SystemDirectory.IndexOf('\\') < 0)
            {
                strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                return string.IsNullOrEmpty(strPath) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : strPath;
            }
            string strDrive = Environment.SystemDirectory.Substring(0, Environment.SystemDirectory.IndexOf('\\'));

            // retrieve the system version
            System.OperatingSystem osInfo = System.Environment.OSVersion;

            // Windows 8 or Windows Server 2012
            if (osInfo.Version.Major == 6 && osInfo.Version.Minor == 2)
            {
                strPath = strDrive + @"\Users\Public\Documents";

                return strPath;
            }

            // Windows 7 or Windows Server 2008 R2
            if (osInfo.Version.Major == 6 && osInfo.Version.Minor == 1)
            {
                strPath = strDrive + @"\Users\Public\Documents";

                return strPath;
            }

            // Vista or Windows Server 2008
            if (osInfo.Version.Major == 6 && osInfo.Version.Minor == 0)
            {
                strPath = strDrive + @"\Users\Public\Documents";

                return strPath;
            }

            // for an older version of operating system
            if (osInfo.Version.Major == 5 && osInfo.Version.Minor >= 1)
            {
                strPath = strDrive + @"\Documents and Settings\All Users\Documents";

                return strPath;
            }

            return "";
        }

        /// <summary>
        /// File system path, to make it compatible with Vista
        /// </summary>
        /// <returns></returns>
        public static string GetPrivateFolderPath()
        {
            return Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData);
        }

        /// <summary>
        /// Gets the special folder.
        /// </summary>
        /// <param name="eFolder">The folder.</param>
        /// <returns></returns>
        public static string GetSpecialFolderPath(Environment.SpecialFolder eFolder)
        {
            return Environment.GetFolderPath(eFolder);
        }

        /// <summary>
        /// Get the sorted path name for given path with search string - in the given date order.
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="sSearch"></param>
        /// <returns></returns>
        public static string[] GetFilesByDateOrder(string sPath, string sSearch, eOrder order)
        {
            string[] arrTest = null;

            try
            {
                // get original sequence
                arrTest = Directory.GetFiles(sPath, sSearch);

                // sort the string
                if ((null != arrTest) && (arrTest.Length > 0))
                {
                    // get comparer
                    IComparer sc = null;
                    if (order == eOrder.ASC)
                    {
                        sc = new FilePathsDateASCComparer();
                    }
                    else
                    {
                        sc = new FilePathsDateDESCComparer();
                    }

                    // sort
                    Array.Sort(arrTest, sc);
                }
            }
            catch (Exception ex)
            {
                string sEx = string.Format("Unexpected exception occurred when calling GetFilesByDateOrder() with params sPath={0}, sSearch={1} and order={2}. ",
                    sPath, sSearch, order.ToString());
                WindowsEvent.Log(ex, sEx);
            }

            return arrTest;
        }
    }
}
