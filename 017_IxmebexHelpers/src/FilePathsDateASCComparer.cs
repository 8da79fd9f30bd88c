/*
 * IComparer that sorts file-path strings oldest first by last write time; GetFilesByDateOrder uses
 * it for ascending order.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Collections;
    using System.IO;

    /// <summary>
    /// Compares file paths by last write time, oldest first.
    /// </summary>
    public class FilePathsDateASCComparer : IComparer
    {
        public int Compare(Object x, Object y)
        {
            try {
                string sFilePathX = (string)x;
                string sFilePathY = (string)y;

                FileInfo infoX = new FileInfo(sFilePathX);
                FileInfo infoY = new FileInfo(sFilePathY);

                // Comparing y with x and then negating puts an older x first: Compare gives 1, and
                // negating it gives -1.
                return DateTime.Compare(infoY.LastWriteTime, infoX.LastWriteTime) * -1;
            }
            catch (Exception) {} 

            return 0;
        }
    }
}
