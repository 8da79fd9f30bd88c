/*
 * Stores named string constants grouped by component section, using two separate singleton
 * instances of the same class: one for software constants and one for rejection bits, which turns
 * bit positions into descriptions. Groups are filled from saved XML, from element attributes
 * through AddConstant, or by FindByName. FindByName adds an empty constant for any name it cannot
 * find, so lookups never return null and can grow the table. Typed getters such as the baud rate,
 * the status-entry count and the chart shapes fall back to defaults when a constant is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.HubHelper;
using Ixmebex.RegistryEntries;

namespace Ixmebex.UISprintConfiguration
{
    [Serializable]
    public class UiSprintDefaults : XmlHelper
    {
        /// <summary>
        /// Outer key is the component group and inner key is the constant name. FindByName and
        /// FindByValue look groups up upper-cased, so groups stored in another case are not found
        /// by them.
        /// </summary>
        private readonly Dictionary<String, Dictionary<string, Constant>> m_constants =
            new Dictionary<string, Dictionary<string, Constant>>();

        private static UiSprintDefaults s_softwareConst;
        private static UiSprintDefaults s_rejections;

        private readonly string m_sResourceRoot;

        private UiSprintDefaults()
        {
            m_sResourceRoot = SprintRegistry.GetResourcesFileRoot();
        }

        public static UiSprintDefaults GetSoftwareConstSingleton()
        {
            return s_softwareConst ?? (s_softwareConst = new UiSprintDefaults());
        }

        public static UiSprintDefaults GetRejectionBitSingleton()
        {
            return s_rejections ?? (s_rejections = new UiSprintDefaults());
        }

        internal void Load(IXmlLoad xlParent, string section)
        {
            if (!xlParent.TryGetChild(section, out var xlSoftwareConstants))
                return;

            // An entry with an empty Component name stops the loop, so later components are not
            // loaded. Duplicate constant names within one component make ToDictionary throw, and
            // so does a component that is already present.
            foreach (var comp in xlSoftwareConstants.GetArray("Component"))
            {
                string component = comp.Load("Component", "");
                if (string.IsNullOrEmpty(component))
                    return;

                IEnumerable<Constant> constants = comp.GetArray("Constant").Select(constant => new Constant(constant, component));

                Dictionary<string, Constant> cmpConstants = constants.ToDictionary(c => c.Name);

                if (cmpConstants.Count > 0)
                    m_constants.Add(component, cmpConstants);
            }
        }

        internal void Save(IXmlSave xs, string name)
        {
            xs = xs.GetChild(name);

            foreach (KeyValuePair<string, Dictionary<string, Constant>> comp in m_constants)
            {
                IXmlSave xscomp = xs.GetChild("Component");
                xscomp.Save("Component", comp.Key);

                foreach (Constant c in comp.Value.Values)
                    c.Save(xscomp);
            }
        }

        public void AddConstant(string component, XmlElement constants)
        {
            // Names are stored as given, and a duplicate name in an existing group makes Add
            // throw.
            foreach (XmlAttribute a in constants.Attributes)
            {
                if (!CheckChartShapes(a, component))
                    continue;

                Constant cons = new Constant(a.Name, component, a.Value);

                if (m_constants.ContainsKey(component))
                    m_constants[component].Add(a.Name, cons);
                else
                {
                    Dictionary<string, Constant> x = new Dictionary<string, Constant>();
                    x.Add(a.Name, cons);
                    m_constants.Add(component, x);
                }
            }
        }

        /// <summary>
        /// Sections other than chart shapes always pass. A chart shape is kept if its file exists
        /// under the resource root; otherwise the embedded resource of that name is first written
        /// there, and with no such resource the attribute is skipped.
        /// </summary>
        private bool CheckChartShapes(XmlNode atrib, string sectionName)
        {
            if (sectionName.ToUpper() != "CHARTSHAPES")
                return true;

            string resource = atrib.Value;
            string extension = ProductSettings.OperatingSystem == "Windows7" ? ".dxf" : ".sdm";
            if (File.Exists(m_sResourceRoot + @"\" + resource + extension))
                return true;

            Assembly currentAssembly = Assembly.Load("UISubseaINS");
            string resName = "Ixmebex.UISubseaINS.Resources." + resource + extension;
            var stream = currentAssembly.GetManifestResourceStream(resName);
            if (stream == null)
                return false;

            long fileLength = stream.Length;
            byte[] bytes = new byte[fileLength];
            stream.Read(bytes, 0, (int)fileLength);
            var x = new FileStream(m_sResourceRoot + @"\" + resource + extension, FileMode.Create);
            x.Write(bytes, 0, (int)fileLength);
            x.Close();

            return true;
        }

        public String GetValueByName(string name, string component)
        {
            string result = "";
            var c = FindByName(name, component);
            if (c != null)
                result = c.Value;

            return result;
        }

        public int GetNumberOfStatusEntries()
        {
            // Defaults to 20 when the constant is empty or missing; a non-numeric value makes
            // TryParse set the result to 0.
            string resultstr = GetValueByName("NO_OF_STATUS_ENTRIES", "STATUS_TABLE");
            int result = 20;
            if (string.IsNullOrEmpty(resultstr))
                return result;

            int.TryParse(resultstr, out result);

            return result;
        }

        /// <summary>
        /// E.g. FindByName("Desc7", "obStLBL") looks in group OBSTLBL for key DESC7. If either is
        /// missing, an empty constant is added and returned, and SetValue relies on this to create
        /// entries.
        /// </summary>
        public Constant FindByName(string name, string component)
        {
            string strCmp = component.ToUpper();
            string strConst = name.ToUpper();

            if (!m_constants.ContainsKey(strCmp))
            {
                Dictionary<string, Constant> group = new Dictionary<string, Constant> { { strConst, new Constant(strConst, strCmp, "") } };
                m_constants.Add(strCmp, group);
                return group[strConst];
            }

            if (m_constants[strCmp].ContainsKey(strConst))
                return m_constants[strCmp][strConst];

            Dictionary<string, Constant> dict = m_constants[strCmp];
            dict.Add(strConst, new Constant(strConst, strCmp, ""));
            return dict[strConst];
        }

        public Constant FindByValue(int val, string component)
        {
            if (!m_constants.ContainsKey(component.ToUpper()))
                return null;

            string strVal = val.ToString();
            // Values are compared as strings, so a stored "04" does not match 4; the first match
            // in dictionary order is returned, or null if there is none.
            return m_constants[component.ToUpper()].Values.ToList().Find(constant => constant.Value == strVal);
        }

        public IEnumerable<string> GetSections()
        {
            return m_constants.Keys;
        }

        public int GetSize()
        {
            return m_constants.Count;
        }

        public Constant GetMonitorFlag(string componentname)
        {
            string strKey = "ALWAYSMONITOR";
            return !m_constants.ContainsKey(strKey) || !m_constants[strKey].ContainsKey(componentname.ToUpper())
                ? null
                : m_constants[strKey][componentname.ToUpper()];
        }

        public List<string> GetChartShapes(bool ins)
        {
            var result = new List<string>();
            if (!m_constants.ContainsKey("CHARTSHAPES"))
                return result;

            // E.g. ins true returns the values of keys starting with INSSHAPE, with duplicates
            // removed.
            string matching = ins ? "INS" : "XPOS";
            matching += "SHAPE";

            result.AddRange(m_constants["CHARTSHAPES"].Where(c => c.Key.StartsWith(matching)).Select(c => c.Value.Value));

            return result.Distinct().ToList();
        }

        public string GetDefaultBaud()
        {
            return !m_constants.ContainsKey("SPRINTPORT") || !m_constants["SPRINTPORT"].ContainsKey("BAUD")
                ? "9600"
                : m_constants["SPRINTPORT"]["BAUD"].Value;
        }

        public override void SetConfig(XmlDocument doc, XmlElement el)
        {
            foreach (KeyValuePair<string, Dictionary<string, Constant>> cpnt in m_constants)
            {
                // Writes one element per group, holding each constant's value under its name.
                var cpntEl = doc.CreateElement(cpnt.Key);
                el.AppendChild(cpntEl);

                foreach (KeyValuePair<string, Constant> cnst in cpnt.Value)
                {
                    SetXmlString(doc, cpntEl, cnst.Key, cnst.Value.Value);
                }
            }
        }

        public void SetValue(string componentname, string constantname, string value)
        {
            Constant c = FindByName(constantname, componentname);
            c.Value = value;
        }

        /// <summary>
        /// Clears the table and releases whichever singleton slot holds this instance, so the next
        /// getter builds a new one.
        /// </summary>
        internal void Dispose()
        {
            m_constants.Clear();
            if (this == s_softwareConst)
                s_softwareConst = null;
            if (this == s_rejections)
                s_rejections = null;
        }

        internal void Clear()
        {
            m_constants.Clear();
        }
    }
}
