using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixmebex.HubHelper;
using Ixmebex.Helpers;

namespace Ixmebex.RegexFilter
{
    /// <summary>
    /// Hub filter plug-in: gives a message the telegram id of the first map whose regular
    /// expression matches its text, so the pipes can route it by that id.
    /// </summary>
    public class Filter : ITgFilter
    {
        /// <summary>
        /// This filter only identifies messages; their bytes pass through unchanged.
        /// </summary>
        public bool HasProcess => false;

        private ConfigurationForm m_configurationForm;

        private readonly List<IMapToId> m_lsMaps = new List<IMapToId>();

        #region Configuration Methods
        internal IEnumerable<IMapToId> GetMapping()
        {
            return m_lsMaps;
        }

        /// <summary>
        /// A null or unknown id yields a fresh unsaved map, so callers never receive null.
        /// </summary>
        internal IMapToId GetMap(TelegramUid id)
        {
            return m_lsMaps.FirstOrDefault(map => map.Id.Equals(id)) ?? new MapToId();
        }

        internal void UpdateMap(IMapToId map)
        {
            if (!m_lsMaps.Contains(map))
                m_lsMaps.Add(map);
        }

        internal void RemoveMap(IMapToId map)
        {
            m_lsMaps.Remove(map);
        }
        #endregion

        #region Reader Methods
        /// <summary>
        /// Maps are tried in order; the first whose expression matches the message text gives the
        /// id.
        /// </summary>
        public bool IsMatch(byte[] bytes, out TelegramUid messageId)
        {
            string sMessage = Encoding.ASCII.GetString(bytes);
            foreach (IMapToId map in m_lsMaps)
            {
                if (map.IsMatch(sMessage))
                {
                    messageId = map.Id;
                    return true;
                }
            }
            messageId = TelegramUid.Filter_None();
            return false;
        }

        public byte[] Process(byte[] bytes, TelegramUid messageId)
        {
            return bytes;
        }
        #endregion

        #region Public methods
        public void SetConfig(IXmlSave xs)
        {
            foreach (IMapToId map in m_lsMaps)
                (map as MapToId)?.Save(xs);
        }

        public void Initialise(IXmlLoad xl)
        {
            foreach (IXmlLoad xlMap in xl.GetArray("MapToId"))
                m_lsMaps.Add(new MapToId(xlMap));
        }

        public IFilterConfiguration ConfigurationForm()
        {
            // Created once and reused on later calls.
            return m_configurationForm ?? (m_configurationForm = new ConfigurationForm(this));
        }
        #endregion

        internal class MapToId : IMapToId
        {
            private readonly List<string> m_lsTests = new List<string>();

            /// <summary>
            /// Within the 0-255 range of the mapping form's spinners.
            /// </summary>
            public TelegramUid Id { get; set; } = new TelegramUid(0, 0);
            public string Expression { get; set; } = "";
            public IEnumerable<string> Tests => m_lsTests;

            public void AddTest(string test)
            {
                m_lsTests.Add(test);
            }

            public void RemoveTest(string test)
            {
                m_lsTests.Remove(test);
            }

            /// <summary>
            /// An empty or invalid expression matches nothing.
            /// </summary>
            public bool IsMatch(string message)
            {
                try
                {
                    return !string.IsNullOrEmpty(Expression) && Regex.IsMatch(message, Expression);
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }

            /// <summary>
            /// Passes when every test message matches the expression.
            /// </summary>
            public bool Validate()
            {
                return m_lsTests.Count > 0 && m_lsTests.All(IsMatch);
            }

            #region Constructors

            public MapToId()
            {
            }

            public MapToId(IXmlLoad xl)
            {
                Id = new TelegramUid(xl);
                Expression = xl.Load("Expression", "");
                foreach (IXmlLoad xlTest in xl.GetArray("Test"))
                    m_lsTests.Add(xlTest.GetValue());
            }

            public void Save(IXmlSave xs)
            {
                xs = xs.GetChild("MapToId");
                Id.SetConfig(xs);
                xs.Save("Expression", Expression);
                foreach (string test in m_lsTests)
                    xs.GetChild("Test").SetValue(test);
            }

            #endregion
        }
    }
}
