/*
 * Holds one DetailsBundle per component name in a shared instance and hands them out through
 * IStatusManager. Bundles come from flat XML elements whose attributes become details, or from
 * saved Bundle nodes. Save writes every bundle under ComponentStatusDetails in the saved form.
 * Status, LogStatus and RejectionQueue read their levels and description codes through
 * GetStatusDetails.
 */
using System.Collections.Generic;
using System.Xml;
using Ixmebex.Helper;
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    public interface IStatusManager
    {
        IDetailsBundle GetStatusDetails(string name);
    }
   
    public class StatusManager : IStatusManager
    {
        private static StatusManager s_statusManager;
        private readonly Postman m_pat = Postman.GetPostman();
        private readonly Dictionary<string, DetailsBundle> m_componentStatusDetails = new Dictionary<string, DetailsBundle>();

        #region Constructor
        private StatusManager() { }
        #endregion

        #region Statics
        /// <summary>
        /// Singleton for the status manager.  Multiple copies must return the same config.
        /// </summary>
        /// <returns></returns>
        public static StatusManager GetComponentStatusSingleton()
        {
            return s_statusManager ?? (s_statusManager = new StatusManager());
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Fetches the details bundle for a named status equipment set
        /// </summary>
        /// <param name="name">Equipment name e.g.</param>
        /// <returns>A details bundle containinging the list of status detail/value pairs of attributes</returns>
        public IDetailsBundle GetStatusDetails(string name)
        {
            // An unknown name posts a message and returns null, which Status and RejectionQueue
            // check for. An empty name also returns null, even when a bundle is stored under it.
            if (m_componentStatusDetails.ContainsKey(name))
            {
                return string.IsNullOrEmpty(name) ? null : m_componentStatusDetails[name];
            }

            m_pat.SendMsg($"SoftwareConstants.GetStatusDetails: {name} returns null");
            return null;
        }
        #endregion

        /// <summary>
        /// Dictionary.Add throws on a name already present, so the flat loader cannot define a
        /// component twice; Load below overwrites instead.
        /// </summary>
        public void AddDetails(string name, XmlElement details)
        {
            List<RawDetail> compDetails = new List<RawDetail>();
            foreach (XmlAttribute d in details.Attributes)
            {
                RawDetail detail = new RawDetail(d.Name, d.Value);
                compDetails.Add(detail);
            }
            m_componentStatusDetails.Add(name, new DetailsBundle(compDetails, name));
        }

        internal void Save(IXmlSave xs)
        {
            xs = xs.GetChild("ComponentStatusDetails");
            foreach (DetailsBundle b in m_componentStatusDetails.Values) b.Save(xs);
        }

        internal void Load(IXmlLoad xl)
        {
            if (!xl.TryGetChild("ComponentStatusDetails", out IXmlLoad statusDetails))
            {
                return;
            }
            foreach (IXmlLoad d in statusDetails.GetArray("Bundle"))
            {
                DetailsBundle db = new DetailsBundle(d);
                // Indexing replaces any bundle with the same Component, so a later duplicate wins.
                m_componentStatusDetails[db.Component] = db;
            }
        }

        /// <summary>
        /// Only the shared reference is dropped; the next singleton call creates an empty manager
        /// while existing holders keep the old one.
        /// </summary>
        internal void Dispose()
        {
            s_statusManager = null;
        }

        internal void Clear()
        {
            m_componentStatusDetails.Clear();
        }
    }
}
