/*
 * Loads and saves the settings behind the status classes: component detail bundles, description
 * texts, rejection bits and other constants, each held in its own shared singleton. Constructing a
 * loader reads the settings file at once, by default from the resources folder. If the file is
 * missing, it is first written from a resource embedded in the UISubseaINS assembly. A file
 * without a Version element is parsed as flat elements whose attributes become entries. A
 * versioned file goes through Load, which clears all four stores and uses the embedded copy
 * instead when the version is older than Current.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.PageInterfaces;
using Ixmebex.RegistryEntries;
using Ixmebex.Helper;
namespace Ixmebex.UISprintConfiguration
{
    public class StatusLoader
    {
        private string m_file; 

        private static StatusLoader s_status;
        public static StatusLoader GetStatusDetails()
        {
            return s_status ?? (s_status = new StatusLoader());
        }
        /// <summary>
        /// The first call creates a loader that reads the given file; later calls point the
        /// existing loader at the new file and read again.
        /// </summary>
        public static void InitSettings(string sIniFile)
        {
            if (s_status == null)
            {
                s_status = new StatusLoader(sIniFile);
            }
            else
            {
                s_status.m_file = sIniFile;
                s_status.LoadConfig();
            }
        }
      
        /// <summary>
        /// The four stores are process-wide singletons, so anything else using those singletons
        /// sees what this loader reads. Rejection bits and other constants come from two separate
        /// UiSprintDefaults singletons and stay apart.
        /// </summary>
        public readonly StatusManager m_componentStatusDetails = StatusManager.GetComponentStatusSingleton();
        private readonly StatusDescriptions m_statusDescriptions = StatusDescriptions.GetStatusDescSingleton();
        private readonly UiSprintDefaults m_rejectionBits = UiSprintDefaults.GetRejectionBitSingleton();
        public readonly UiSprintDefaults m_softwareConstants = UiSprintDefaults.GetSoftwareConstSingleton();

        private StatusLoader()
        {
            Init();
        }

        private void Init()
        {
            string resourcesDir = SprintRegistry.GetResourcesFileRoot();
            m_file = resourcesDir + @"\UISPRINTSettings.xml";
            LoadConfig();
        }

        private StatusLoader(string sIniFile)
        {
            m_file = sIniFile;
            LoadConfig();
        }

        ~StatusLoader()
        {
            s_status = null;
        }

        /// <summary>
        /// Version.Current is written first, so a file saved here is read back through Load rather
        /// than the flat attribute parser.
        /// </summary>
        public void SetConfig(IXmlSave xs)
        {
            xs.Save("Version", Version.Current);
            m_componentStatusDetails?.Save(xs);
            m_statusDescriptions?.Save(xs);
            m_rejectionBits?.Save(xs, "Rejection");
            m_softwareConstants?.Save(xs, "OtherConstants");
        }

        /// <summary>
        /// All four stores are emptied before anything is read. When no loader is given, or it
        /// lacks ComponentStatusDetails, the data comes from the file on disk, or from the embedded
        /// resource if the file is absent.
        /// </summary>
        public void Load(IXmlLoad xl = null)
        {
            m_componentStatusDetails.Clear();
            m_statusDescriptions.Clear();
            m_rejectionBits.Clear();
            m_softwareConstants.Clear();
            if (xl == null || !xl.Contains("ComponentStatusDetails"))
            {
                XmlDocument xDoc = new XmlDocument();
                if (!File.Exists(m_file))
                {
                    xl = ExtractFromResource(m_file);
                }
                else
                {
                    xDoc.Load(m_file);
                    xl = XmlSupport.XmlLoad(xDoc.DocumentElement);
                }
            }
            // A missing Version counts as current. An older version switches to the embedded
            // resource, which also overwrites the file on disk when the resource is found.
            // Example: 1.4.9 against 1.5.2 loses at the second part because 4 is less than 5.
            if (!Version.IsUpToDate(xl.Load("Version", Version.Current)))
            {
                xl = ExtractFromResource(m_file);
            }
            m_componentStatusDetails.Load(xl);
            m_statusDescriptions.Load(xl);
            m_rejectionBits.Load(xl, "Rejection");
            m_softwareConstants.Load(xl, "OtherConstants");
        }

        /// <summary>
        /// The resource is saved to the target file and then read back from that file. Without the
        /// resource, the existing file is read as it is.
        /// </summary>
        private static IXmlLoad ExtractFromResource(string file)
        {
            XmlDocument xDoc = new XmlDocument();
            Stream manifestResourceStream = Assembly.Load("UISubseaINS").GetManifestResourceStream("Ixmebex.UISubseaINS.Resources.UISPRINTSettings.xml");
            if (manifestResourceStream != null)
            {
                xDoc.Load(manifestResourceStream);
                xDoc.Save(file);
            }
            xDoc.Load(file);
            return XmlSupport.XmlLoad(xDoc.DocumentElement);
        }

        private static class Version
        {
            public static string Current { get; } = "1.5.2";

            /// <summary>
            /// Compares the dotted parts from the left as integers: the first larger part means up
            /// to date, and a smaller or non-numeric part means outdated. If all shared parts
            /// match, the version counts as current unless it has fewer parts. Example: "1.6"
            /// passes because 6 &gt; 5, while "1.5" fails with only two parts.
            /// </summary>
            public static bool IsUpToDate(string version)
            {
                string[] v = version.Split('.');
                string[] c = Current.Split('.');
                for (int i = 0; i < Math.Min(v.Length, c.Length); i++)
                {
                    if (int.TryParse(v[i], out int lv) && int.TryParse(c[i], out int cv))
                    {
                        if (lv > cv) return true;
                        if (lv == cv) continue;
                        return false;
                    }
                    return false;
                }
                return c.Length <= v.Length;
            }
        }

        /// <summary>
        /// A given path becomes the loader's file for later loads and saves; with no path, the
        /// current file is overwritten.
        /// </summary>
        public void SaveXml(string myFile=null)
        {
            if (string.IsNullOrEmpty(myFile))
            {
                myFile = m_file;
            }
            else
            {
                m_file = myFile;
            }
            XmlDocument xDoc = new XmlDocument();
            SetConfig(XmlSupport.XmlSaveRoot(xDoc, "SoftwareConstants"));
            xDoc.Save(myFile);
     
        }

        protected void LoadConfig()
        {
            XmlDocument xDoc = new XmlDocument();
            Postman pat = Postman.GetPostman();
            try
            {
                // When the file is missing, the embedded copy is written to the path first, so
                // later runs read the file instead.
                if (!File.Exists(m_file))
                {
                    //Like the alarms configuration we need to load this from the resource file rather it will be difficult to track in git issues.
                    Stream manifestResourceStream = Assembly.Load("UISubseaINS").GetManifestResourceStream("Ixmebex.UISubseaINS.Resources.UISPRINTSettings.xml");
                    if (manifestResourceStream != null)
                    {
                        xDoc.Load(manifestResourceStream);
                    }
                    xDoc.Save(m_file);
                }
                else
                {
                    xDoc.Load(m_file);
                }
                if (xDoc.DocumentElement == null) return;
                IXmlLoad xl = XmlSupport.XmlLoad(xDoc.DocumentElement);
                string version = "";
                if (xl != null)
                {
                    version = xl.Load("Version", "");
                }
                // No Version means the flat layout. Each child of a section element is one entry
                // named by its tag, and its attributes supply the values. These additions do not
                // clear the stores first, and unknown section names are skipped.
                if (string.IsNullOrEmpty(version))
                {
                    foreach (XmlNode s in xDoc.DocumentElement.ChildNodes)
                    {
                        if (!(s is XmlElement d)) continue;
                        foreach (XmlNode n in d)
                        {
                            if (!(n is XmlElement t)) continue;
                            switch (d.Name)
                            {
                                case "ComponentStatusDetails":
                                    m_componentStatusDetails.AddDetails(t.Name, t);
                                    break;
                                case "Descriptions":
                                    m_statusDescriptions.AddDescriptions(t);
                                    break;
                                case "Rejection":
                                    m_rejectionBits.AddConstant(t.Name, t);
                                    break;
                                case "OtherConstants":
                                    m_softwareConstants.AddConstant(t.Name, t);
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // A versioned file is passed to Load, which clears the stores and checks the
                    // version before reading the sections.
                    Load(xl);
                }
            }
            catch (Exception e)
            {
                // Any failure, such as malformed XML, is logged in full and announced with a short
                // message, and the stores keep whatever was added before the failure.
                string errMsg = $"Error loading XML file {e}";
                GenericPage.s_Report.LogMsg(errMsg);
                pat.SendMsg("Error loading software constants XML file");
            }
        }

        /// <summary>
        /// The status manager, the descriptions and this loader drop their shared references, so
        /// the next GetStatusDetails call builds a new loader that reads the file again.
        /// </summary>
        public void Dispose()
        {
            m_componentStatusDetails.Dispose();
            m_statusDescriptions.Dispose();
            m_rejectionBits.Dispose();
            m_softwareConstants.Dispose();

            s_status = null;
        }
    }
}
