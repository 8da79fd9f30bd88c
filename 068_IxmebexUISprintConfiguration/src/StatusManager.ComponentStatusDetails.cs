/*
 * Holds one settings bundle per component section as a process-wide singleton, read by name
 * through IStatusManager. It is filled either from the attributes of an XML element or from a
 * saved ComponentStatusDetails node. Status checks read values such as RejectLevel from it and get
 * null for an unknown section.
 */
using System.Collections.Generic;
using System.Linq;
using Ixmebex.Helpers;
using System.Xml;

namespace Ixmebex.UISprintConfiguration
{
    public interface IStatusManager
    {
        IDetailsBundle GetStatusDetails(string name);
    }

    public class StatusManager : IStatusManager
    {
        private static StatusManager s_componentStatus;
        private readonly Dictionary<string, DetailsBundle> m_componentStatusDetails = new Dictionary<string, DetailsBundle>();

        private StatusManager()
        {
        }

        public static StatusManager GetComponentStatusSingleton()
        {
            return s_componentStatus ?? (s_componentStatus = new StatusManager());
        }

        public void AddDetails(string sectionName, XmlElement details)
        {
            // Each attribute becomes one name/value detail. An element with no attributes is
            // ignored and leaves any existing bundle in place, while a non-empty one replaces it.
            List<RawDetail> detLis = details.Attributes.Cast<XmlAttribute>().Select(x => new RawDetail(x.Name, x.Value)).ToList();
            if (detLis.Count == 0)
                return;

            var bundle = new DetailsBundle(detLis, sectionName);
            if (m_componentStatusDetails.ContainsKey(sectionName))
                m_componentStatusDetails[sectionName] = bundle;
            else
                m_componentStatusDetails.Add(sectionName, bundle);
        }

        public IDetailsBundle GetStatusDetails(string name)
        {
            return !m_componentStatusDetails.ContainsKey(name) ? null : m_componentStatusDetails[name];
        }

        public int GetCount()
        {
            return m_componentStatusDetails.Count;
        }

        public void Save(IXmlSave xs)
        {
            xs = xs.GetChild("ComponentStatusDetails");
            foreach (var cb in m_componentStatusDetails.Values)
                cb.Save(xs);
        }

        public void Load(IXmlLoad xlParent)
        {
            if (!xlParent.TryGetChild("ComponentStatusDetails", out var xl))
                return;

            IEnumerable<DetailsBundle> bundles = xl.GetArray("Bundle").Select(x => new DetailsBundle(x));
            // Uses Add, so a bundle whose component is already present makes Load throw; Clear
            // must run first to reload.
            foreach (var bundle in bundles)
                m_componentStatusDetails.Add(bundle.Component, bundle);
        }

        internal void Dispose()
        {
            // Also drops the singleton, so the next GetComponentStatusSingleton call builds a
            // fresh empty manager.
            m_componentStatusDetails.Clear();
            s_componentStatus = null;
        }

        internal void Clear()
        {
            m_componentStatusDetails.Clear();
        }
    }
}
