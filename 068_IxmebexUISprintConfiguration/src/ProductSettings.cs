/*
 * Reports a short operating-system name, worked out on first read from Environment.OSVersion and
 * kept in a static field for later reads. The first line of a text file on the C: drive, trimmed,
 * replaces the detected name when that line is not blank. The class has only a private constructor
 * and static members, so it is never instantiated.
 */
using System;
using System.IO;

namespace Ixmebex.UISprintConfiguration
{
    public class ProductSettings
    {
        private ProductSettings()
        {
        }

        private static string s_os = "";
        /// <summary>
        /// The cache is tested for emptiness, so when the result is an empty string, detection and
        /// the file read run again on each access.
        /// </summary>
        public static string OperatingSystem
        {
            get
            {
                if (string.IsNullOrEmpty(s_os))
                    s_os = GetOperatingSystem();
                return s_os;
            }
        }
        private static string GetOperatingSystem()
        {
            {
                OperatingSystem os = Environment.OSVersion;
                Version vs = os.Version;
                string operatingSystem = "";
                switch (os.Platform)
                {
                    case PlatformID.Win32Windows:
                        // On the Win32Windows platform the minor version chooses the name; a minor
                        // other than 0, 10 or 90 leaves it empty.
                        switch (vs.Minor)
                        {
                            case 0:
                                operatingSystem = "95";
                                break;
                            case 10:
                                operatingSystem = vs.Revision.ToString() == "2222A" ? "98SE" : "98";
                                break;
                            case 90:
                                operatingSystem = "Me";
                                break;
                        }
                        break;
                    case PlatformID.Win32NT:
                        // On NT the major version chooses the name. Major 6 with minor 0 gives
                        // Vista, any other 6.x gives Windows7, and majors above 6 leave the name
                        // empty. Example: version 6.2 gives Windows7.
                        switch (vs.Major)
                        {
                            case 3:
                                operatingSystem = "NT 3.51";
                                break;
                            case 4:
                                operatingSystem = "NT 4.0";
                                break;
                            case 5:
                                operatingSystem = vs.Minor == 0 ? "2000" : "XP";
                                break;
                            case 6:
                                operatingSystem = vs.Minor == 0 ? "Vista" : "Windows7";
                                break;
                        }
                        break;
                }
                     
                // The override is applied after detection, so a non-blank first line wins on any
                // platform, including one where detection found nothing.
                if (File.Exists(@"C:\OS.txt"))
                {
                    string[] strFile = File.ReadAllLines(@"C:\OS.txt"); 
                    if (strFile.Length > 0)
                    {
                        string operatingSys = strFile[0];
                        operatingSys = operatingSys.Trim();
                        if (!string.IsNullOrEmpty(operatingSys))
                            operatingSystem = operatingSys;
                    }
                }
                return operatingSystem;
            }
        }
    }
}
