using System;
using System.IO;
using System.Reflection;
using RSTReader;

namespace TALRARIO
{
    /// <summary>
    /// This program's revision: the build date shown on the maintenance page, and which result
    /// file versions it reads.
    /// </summary>
    public static class SoftwareRevision
    {
        public static string GetFWRevDate()
        {
            string location = Assembly.GetExecutingAssembly().Location;
            if (string.IsNullOrEmpty(location) || !File.Exists(location))
                return string.Empty;
            return File.GetLastWriteTime(location).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Result files written by this version or an earlier one can be read.
        /// </summary>
        public static bool CheckCompatability(int fileVersion)
        {
            return fileVersion > 0 && fileVersion <= RSTFileHeader.FILE_VERSION;
        }
    }
}
