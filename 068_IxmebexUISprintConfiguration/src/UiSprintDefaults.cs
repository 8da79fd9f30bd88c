using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helper;
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    public interface IDefaults
    {
        Dictionary<string, string> Defaults { get;}
    }

    /// <summary>
    /// Flat name/value store; two separate instances hold the rejection bits and the other
    /// constants.
    /// </summary>
    public class UiSprintDefaults : IDefaults
    {
        public Dictionary<string, string> Defaults { get; } = new Dictionary<string, string>();

        #region Constructor

        private UiSprintDefaults() { }
        #endregion
  
        #region Statics

        /// <summary>
        /// Singlton to get the way to the softare constants
        /// </summary>
        /// <returns></returns>
        private static UiSprintDefaults s_constants;
        public static UiSprintDefaults GetSoftwareConstSingleton()
        {
            return s_constants ?? (s_constants = new UiSprintDefaults());
        }

        private static UiSprintDefaults s_rejectionBits;
        public static UiSprintDefaults GetRejectionBitSingleton()
        {
            return s_rejectionBits ?? (s_rejectionBits = new UiSprintDefaults());
        }
        #endregion

        #region Public Methods

        public void AddConstant(string name, XmlElement collection)
        {
            // Throws on a name that already exists, unlike the three-argument overload, which
            // skips it.
            foreach (XmlAttribute d in collection.Attributes)
                Defaults.Add(d.Name, d.Value);
        }
 
        /// <summary>
        /// compName is not used, and an existing value is kept rather than replaced.
        /// </summary>
        public void AddConstant(string compName, string name, string value)
        {
            if (!Defaults.ContainsKey(name))
            {
                Defaults.Add(name, value);
            }
        }

        #endregion
        internal void Save(IXmlSave xs, string section)
        {
            xs = xs.GetChild(section);
            foreach (KeyValuePair<string, string> pair in Defaults)
            {
                xs.Save(pair.Key, pair.Value);
            }
        }
        /// <summary>
        /// Reads in a section ("OtherConstants" or "Rejection") of the 
        /// settings file. This has to work to get the 
        /// rejection bits which is all that we need to currently copy.
        /// </summary>
        /// <param name="xl">The loader for object</param>
        /// <param name="section"></param>
        internal void Load(IXmlLoad xl, string section)
        {
            if (!xl.TryGetChild(section, out IXmlLoad sectionContent))
            {
                return;
            }
            foreach (KeyValuePair<string, string> pair in sectionContent.GetChildren())
            {
                // A duplicate key in the section throws and stops the load.
                Defaults.Add(pair.Key, pair.Value);
            }
        }
        
        internal void Clear()
        {
            Defaults.Clear();
        }
    }
}
