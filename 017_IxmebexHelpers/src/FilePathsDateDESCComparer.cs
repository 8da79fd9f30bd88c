/*
 * IComparer that sorts file-path strings newest first by last write time; GetFilesByDateOrder uses
 * it for any order other than ASC.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Collections;
    using System.IO;

    /// <summary>
    /// Compares file paths by last write time, newest first.
    /// </summary>
    public class FilePathsDateDESCComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            try
            {
                string sFilePathX = (string)x;
                string sFilePathY = (string)y;

                FileInfo infoX = new FileInfo(sFilePathX);
                FileInfo infoY = new FileInfo(sFilePathY);

                // The arguments are swapped, so a newer x gives -1 and sorts first; cast or file
                // errors return 0.
                return DateTime.Compare(infoY.LastWriteTime, infoX.LastWriteTime);
            }
            catch (Exception)
            {
            }

            return 0;
        }
    }
}
