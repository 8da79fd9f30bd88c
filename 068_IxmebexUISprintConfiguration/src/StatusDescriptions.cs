/*
 * Keeps a shared list of numbered status description texts and finds one by its numeric code.
 * Entries come either from an XML element's attributes, with the attribute name as the number and
 * its value as the text, or from saved Description children. Save writes them back in that second
 * form. Both ways of loading append to the list, and StatusLoader.Load clears it before reloading.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using Ixmebex.Helpers;

namespace Ixmebex.UISprintConfiguration
{
    public class StatusDescriptions
    {
        private readonly List<Description> m_descriptions = new List<Description>();
        private static StatusDescriptions s_statusDesc; 
        private StatusDescriptions() { }

        public static StatusDescriptions GetStatusDescSingleton()
        {
            return s_statusDesc ?? (s_statusDesc = new StatusDescriptions());
        }

        public void AddDescriptions(XmlElement descriptions)
        {
            foreach (XmlAttribute d in descriptions.Attributes)
            {
                Description desc = new Description(d.Name,d.Value);
                m_descriptions.Add(desc);
            }
        }

        /// <summary>
        /// Compares each entry's GetIndex result with the decimal form of number and returns the
        /// first match, or null when none matches.
        /// </summary>
        public Description GetDescription(int number)
        {
            return m_descriptions.Find(desc=>desc.GetIndex() == number.ToString());
        }

        internal void Save(IXmlSave xs)
        {
            xs = xs.GetChild("Descriptions");
            foreach (Description d in m_descriptions)
            {
                d.Save(xs);
            }
        }

        internal void Load(IXmlLoad xl)
        {
            if (!xl.TryGetChild("Descriptions", out IXmlLoad statusDescriptions))
            {
                return;
            }
            foreach (IXmlLoad d in statusDescriptions.GetArray("Description"))
            {
                m_descriptions.Add(new Description(d));
            }
        }
        /// <summary>
        /// Drops only the shared reference, so the next GetStatusDescSingleton call creates an
        /// empty instance while existing holders keep the old one.
        /// </summary>
        internal void Dispose()
        {
            s_statusDesc = null;
        }

        internal void Clear()
        {
            m_descriptions.Clear();
        }
    }

    public class Description
    {
        internal Description(string number, string description)
        {
            Number = number;
            Text = description;
        }

        internal Description(IXmlLoad xl)
        {
            Number = xl.Load("Number", "");
            Text = xl.Load("Text", "");
        }

        public string Number { get; }

        public string Text { get; }
        /// <summary>
        /// Matches any lower-case ASCII letter; GetIndex lower-cases its input first, so upper-case
        /// letters count too.
        /// </summary>
        private static readonly Regex s_txtRegex = new Regex("[a-z]");

        /// <summary>
        /// Numbers of up to three characters are returned as they are. Longer ones lose their first
        /// four characters when the remainder has no letter. Example: "abc_12" gives "12", "abc_x1"
        /// stays whole, and a four-character number gives an empty string.
        /// </summary>
        public string GetIndex()
        {
            if (Number.Length <= 3)
            {
                return Number;
            }
            if (!HasText(Number.Substring(4).ToLower()))
            {
                return Number.Substring(4);
            }
            return Number;
        }

        private static bool HasText(string inputString)
        {
            return s_txtRegex.IsMatch(inputString);
        }

        internal void Save(IXmlSave xs)
        {
            xs = xs.GetChild("Description");
            xs.Save("Number", Number);
            xs.Save("Text", Text);
        }
    }
}
