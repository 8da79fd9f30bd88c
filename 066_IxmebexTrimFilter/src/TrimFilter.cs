/*
 * Removes bytes from messages of chosen types as they pass through. Rules are held in a dictionary
 * keyed by message type, with at most one rule per type. They are filled from XML in Initialise
 * and edited through the configuration methods. IsMatch never claims a message, so this filter
 * only changes bytes in Process when the caller supplies a message id.
 */
using System.Collections.Generic;
using Ixmebex.HubHelper;
using Ixmebex.Helpers;

namespace Ixmebex.TrimFilter
{
    partial class TrimFilter : ITgFilter
    {
        /// <summary>
        /// Starts true and is reset by Initialise to whether any rule loaded.
        /// </summary>
        public bool HasProcess
        {
            get; private set;
        }

        private ConfigurationForm m_configurationForm;

        private readonly Dictionary<ushort, IMessageMap> m_dicMessageMaps = new Dictionary<ushort, IMessageMap>();

        public TrimFilter()
        {
            HasProcess = true;
        }

        #region Configuration Methods
        internal IEnumerable<IMessageMap> GetMapping()
        {
            return m_dicMessageMaps.Values;
        }

        /// <summary>
        /// Id 0 or an unknown id yields a new, unsaved map that the caller fills in and passes to
        /// UpdateMap.
        /// </summary>
        internal IMessageMap GetMap(ushort id = 0)
        {
            if (id == 0)
                return new MessageMap();
            if (m_dicMessageMaps.ContainsKey(id))
                return m_dicMessageMaps[id];
            return new MessageMap();
        }

        /// <summary>
        /// The key is the map's MessageToTrim at the moment of the call, and an existing entry is
        /// replaced.
        /// </summary>
        internal void UpdateMap(IMessageMap map)
        {
            if (m_dicMessageMaps.ContainsKey(map.MessageToTrim))
                m_dicMessageMaps[map.MessageToTrim] = map;
            else
                m_dicMessageMaps.Add(map.MessageToTrim, map);
        }

        internal void RemoveMap(IMessageMap map)
        {
            if (m_dicMessageMaps.ContainsKey(map.MessageToTrim))
                m_dicMessageMaps.Remove(map.MessageToTrim);
        }
        #endregion

        #region Reader Methods
        public bool IsMatch(byte[] bytes, out TelegramUid messageId)
        {
            // Returns no match with a none id for every input.
            messageId = TelegramUid.Filter_None();
            return false;
        }

        public byte[] Process(byte[] bytes, TelegramUid messageId)
        {
            // Messages whose MsgType has no rule pass through untouched.
            return m_dicMessageMaps.ContainsKey(messageId.MsgType) ? m_dicMessageMaps[messageId.MsgType].Process(bytes) : bytes;
        }
        #endregion

        #region Public methods
        public void SetConfig(IXmlSave xs)
        {
            foreach (IMessageMap map in m_dicMessageMaps.Values)
                (map as MessageMap)?.Save(xs);
        }

        public void Initialise(IXmlLoad xl)
        {
            foreach (IXmlLoad xlMessageMap in xl.GetArray("MessageMap"))
            {
                MessageMap map = new MessageMap(xlMessageMap);
                // When the XML repeats an id, the first entry wins.
                if (!m_dicMessageMaps.ContainsKey(map.MessageToTrim))
                    m_dicMessageMaps.Add(map.MessageToTrim, map);
            }
            HasProcess = m_dicMessageMaps.Count > 0;
        }

        public IFilterConfiguration ConfigurationForm()
        {
            // The form is created on first request and the same instance is returned afterwards.
            return m_configurationForm ?? (m_configurationForm = new ConfigurationForm(this));
        }
        #endregion
    }
}
