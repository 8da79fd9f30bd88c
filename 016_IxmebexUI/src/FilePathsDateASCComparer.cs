/*
 * Orders file paths by last write time, oldest first, for use with Array.Sort. A null path, a
 * failed cast or any FileInfo exception counts as equal.
 */
using System;
using System.Collections;
using System.IO;

namespace Ixmebex.UI
{
    class FilePathsDateASCComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            try
            {
                string sFile1 = (string)x;
                string sFile2 = (string)y;
                
                if (null != sFile1)
                {                           
                    FileInfo fiFile1 = new FileInfo(sFile1);
                    if (null != sFile2)
                    {
                        FileInfo fiFile2 = new FileInfo(sFile2);

                        // DateTime.Compare returns -1, 0 or 1, so negating Compare(file2, file1)
                        // is negative when file1 was written earlier.
                        return DateTime.Compare(fiFile2.LastWriteTime, fiFile1.LastWriteTime) * (-1);
                    }
                }
            }
            catch
            {
                
            }
            return 0;
        }
    }
}
