/*
 * Maps detail names to string values for one component and answers lookups through IDetailsBundle.
 * A bundle is filled once, either from RawDetail pairs or from a saved Bundle node. Save writes
 * the Component element and one Detail child per pair, which is the layout the XML constructor
 * reads back.
 */
using System.Collections.Generic;
using Ixmebex.Helper;
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    public interface IDetailsBundle
    {
        string GetDetail(string pDetailName);
    }
    public class DetailsBundle:IDetailsBundle
    {
        public string Component { get; }

        private readonly Postman m_pat = Postman.GetPostman();
        public readonly Dictionary<string, string> m_compDetails = new Dictionary<string, string>();

        #region Constructor


        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated name, so the supplied details must
        /// have distinct names or construction fails.
        /// </summary>
        internal DetailsBundle(IEnumerable<RawDetail> compDetails, string componentname)
        {
            Component = componentname;
            m_compDetails.Clear();
            foreach (RawDetail d in compDetails)
            {
                m_compDetails.Add(d.Name, d.Detail);
            }
        }

        internal DetailsBundle(IXmlLoad xl)
        {
            Component = xl.Load("Component", "");
            foreach (IXmlLoad d in xl.GetArray("Detail"))
            {
                // A repeated Detail name throws here too, unlike StatusManager.Load, which
                // overwrites whole bundles by component.
                m_compDetails.Add(d.Load("Name", ""), d.Load("Detail", ""));
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns null both for an unknown name and for an empty bundle, but only the empty case
        /// posts a message. Callers that pass the result to Convert.ToInt32 or ToInt64 get 0 for a
        /// missing detail.
        /// </summary>
        public string GetDetail(string pDetailName)
        {
            if (m_compDetails.Count == 0)
            {
                m_pat.SendMsg("Details bundle is empty!");
                return null;
            }
            if (m_compDetails.ContainsKey(pDetailName))
            {
                return m_compDetails[pDetailName];
            }
            return null;
        }

        #endregion

        internal void Save(IXmlSave xs)
        {
            xs = xs.GetChild("Bundle");
            xs.Save("Component", Component);
            foreach (KeyValuePair<string, string> pair in m_compDetails)
            {
                IXmlSave item = xs.GetChild("Detail");
                item.Save("Name", pair.Key);
                item.Save("Detail", pair.Value);
            }
        }
    }
}
