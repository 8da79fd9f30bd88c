/*
 * Wraps one XmlElement so settings can be written as attributes, comments, text and child
 * elements, and read back with defaults. Saving starts at XmlSaveRoot or XmlSave, which create and
 * append a new element and keep the owning document; GetChild nests further elements the same way.
 * The typed Save and Load overloads pass through XMLHelper attribute helpers, widening short and
 * byte to int and ushort. Loading starts at XmlLoad, which keeps only the element, so such an
 * instance serves IXmlLoad only, and Load<T> routes a default value to the matching typed
 * overload.
 */
#region Imports
using System;
using System.Linq;
using System.Xml;

#endregion Imports


namespace Ixmebex.Helpers
{
    /// <summary>
    /// Read side: finds direct child elements by name and reads named values, falling back to the
    /// given default.
    /// </summary>
    public interface IXmlLoad
    {
      string Name { get; }
      string[] GetComments();

      // INTERFACE                    
      bool TryGetChild(string sName, out IXmlLoad xl);
      IXmlLoad[] GetArray(string sName);
      bool ContainsAttribute(string sName);
      bool Contains(string sName);

      string Load(string sName, string defaultVal);
      ushort Load(string sName, ushort defaultVal);
      uint Load(string sName, uint defaultVal);
      ulong Load(string sName, ulong defaultVal);
      short Load(string sName, short defaultVal);
      int Load(string sName, int defaultVal);
      bool Load(string sName, bool defaultVal);
      byte Load(string sName, byte defaultVal);
      double Load(string sName, double defaultVal);
      long Load(string sName, long defaultVal);
      System.DateTime Load(string sName, System.DateTime defaultVal);
      T Load<T>(string sName, T defaultVal);

      // also return value...
      string GetValue();
    }

    /// <summary>
    /// Write side: each instance writes into one element of a document it keeps.
    /// </summary>
    public interface IXmlSave
    {

      IXmlSave GetChild(string sChildName);

      string ToString();

      void SetValue(string sVal);
      void SetComments(string[] saVal);
      void Save(string sName, string val);
      void Save(string sName, ushort val);
      void Save(string sName, uint val);
      void Save(string sName, ulong val);
      void Save(string sName, short val);
      void Save(string sName, int val);
      void Save(string sName, bool val);
      void Save(string sName, byte val);
      void Save(string sName, double val);
      void Save(string sName, long val);
      void Save(string sName, DateTime val);
      void SaveIfNotNull(string sName, string val);
      void SaveXmlElement(Action<XmlDocument, XmlElement> control);      
    }

    /// <summary>
    /// Support class for simple Xml saves or loads
    /// this wraps up much of these in a simpler structure which
    /// makes the Save/Load mechanisms a lot cleaner.
    /// </summary>
    public class XmlSupport : IXmlLoad, IXmlSave
    {
        /// <summary>
        /// Null for instances made by XmlLoad; every save member uses it, so saving needs an
        /// instance from XmlSave, XmlSaveRoot or GetChild.
        /// </summary>
        XmlDocument m_doc;
        XmlElement m_el;

        private XmlSupport(XmlDocument doc, XmlElement xEl)
        {
            m_doc = doc;
            m_el = xEl;
        }

        private XmlSupport(XmlElement xEl)
        {
            m_el = xEl;
        }


        public static IXmlLoad XmlLoad(System.Xml.XmlElement xEl)
        {
            return new XmlSupport(xEl);
        }
        /// <summary>
        /// Always creates a new element named sName under xParent, even if one with that name
        /// already exists.
        /// </summary>
        public static IXmlSave XmlSave(System.Xml.XmlDocument xDoc, System.Xml.XmlElement xParent, string sName)
        {
            XmlElement xNew = xDoc.CreateElement(sName);
            xParent.AppendChild(xNew);
            return new XmlSupport(xDoc, xNew);
        }
        /// <summary>
        /// The new element becomes the document element; XmlDocument allows only one, so a second
        /// call on the same document throws.
        /// </summary>
        public static IXmlSave XmlSaveRoot(System.Xml.XmlDocument xDoc, string sName)
        {
            XmlElement xElement = xDoc.CreateElement(sName);
            xDoc.AppendChild(xElement);
            return new XmlSupport(xDoc, xElement);

        }

        #region SAVE-FUNCTIONS
        /// <summary>
        /// Explicit implementation: through an IXmlSave reference ToString gives the whole
        /// document's XML, while through XmlSupport or object it gives only the element name.
        /// </summary>
        string IXmlSave.ToString()
        {
            return m_doc.OuterXml;
        }

        /// <summary>
        /// Calling twice with the same name adds two sibling elements, which GetArray can read back
        /// as an array.
        /// </summary>
        public IXmlSave GetChild(string sChildName)
        {
            return XmlSupport.XmlSave(m_doc, m_el, sChildName);
        }

        /// <summary>
        /// Comments are appended in array order after any children already present; a null array
        /// throws.
        /// </summary>
        void IXmlSave.SetComments(string[] saVal)
        {
            foreach (string sComment in saVal)
            {
                XmlComment comment = m_doc.CreateComment(sComment);
                m_el.AppendChild(comment);
            }
        }

        /// <summary>
        /// Setting InnerText replaces all existing children, including comments and child elements
        /// added earlier, so call it before SetComments or GetChild.
        /// </summary>
        void IXmlSave.SetValue(string sVal)
        {
          m_el.InnerText = sVal;
        }

        void IXmlSave.Save(string sName, string val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, ushort val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, uint val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, ulong val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }


        /// <summary>
        /// short is saved through the int overload and byte through the ushort overload, matching
        /// the casts in the Load overloads.
        /// </summary>
        void IXmlSave.Save(string sName, short val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, (int)val);
        }

        void IXmlSave.Save(string sName, int val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, bool val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, byte val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, (ushort)val);
        }

        void IXmlSave.Save(string sName, double val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, long val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        void IXmlSave.Save(string sName, DateTime val)
        {
          XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
        }

        /// <summary>
        /// Null and empty strings are skipped, so nothing is saved under that name.
        /// </summary>
        void IXmlSave.SaveIfNotNull(string sName, string val)
        {

          if (!string.IsNullOrEmpty(val))
          {
            XMLHelper.SaveAttribute(ref m_doc, ref m_el, sName, val);
          }

        }

        /// <summary>
        /// Hands the callback the document and element so it can build nodes that the typed Save
        /// overloads cannot express.
        /// </summary>
        void IXmlSave.SaveXmlElement(Action<XmlDocument, XmlElement> control)
        {
          control(m_doc, m_el);
        }

        #endregion SAVE-FUNCTIONS

        #region LOAD-FUNCTIONS

        public string Name { get { return m_el.Name; } }

        /// <summary>
        /// The element read or written, for content saved with SaveXmlElement.
        /// </summary>
        public XmlElement Element { get { return m_el; } }

        /// <summary>
        /// Only direct child comment nodes, in document order; empty when there are none.
        /// </summary>
        public string[] GetComments()
        {
            return m_el.ChildNodes.OfType<XmlComment>().Select(xn => xn.Value).ToArray();
        }

        public bool ContainsAttribute(string name)
        {
            // Matches the exact attribute name; HasAttributes skips the scan for elements without
            // attributes.
            return m_el.HasAttributes && m_el.Attributes.Cast<XmlAttribute>().Any(a => a.Name == name);
        }

        public bool Contains(string sName)
        {
            // Compares the name of every direct child node, not only elements, and ignores
            // attributes.
            return m_el.ChildNodes.Cast<XmlNode>().Any(xn => xn.Name == sName);
        }

        /// <summary>
        /// Returns the first direct child element with that name; xl stays null when there is none.
        /// </summary>
        public bool TryGetChild(string sName, out IXmlLoad xl)
        {
            xl = null;
            foreach (XmlNode element in m_el.ChildNodes)
            {
                if (element is XmlElement && element.Name == sName)
                {
                    xl = XmlSupport.XmlLoad(element as XmlElement);
                    return true;
                }
            }
            return false;

        }

        // This will populate an IXmlLoad interface for each child node of type sName...
        public IXmlLoad[] GetArray(string sName)
        {
            // Every matching direct child element in document order, or an empty array.
            return m_el.ChildNodes.Cast<XmlNode>()
                .Where(xn => xn is XmlElement && xn.Name == sName)
                .Select(xn => XmlSupport.XmlLoad(xn as XmlElement))
                .ToArray();
        }

        public string GetValue()
        {
            // InnerText joins the text of the element and all its descendants.
            return m_el.InnerText;
        }


        /// <summary>
        /// Loads through the typed overload that matches T; enums load by name.
        /// </summary>
        public T Load<T>(string sName, T vDefault)
        {
            object res;
            // Type patterns never match null, so a null default such as a null string skips
            // reading and is returned as is; types without a case, such as float, also just return
            // the default.
            switch ((object)vDefault)
            {
                case string v: res = Load(sName, v); break;
                case ushort v: res = Load(sName, v); break;
                case uint v: res = Load(sName, v); break;
                case ulong v: res = Load(sName, v); break;
                case short v: res = Load(sName, v); break;
                case int v: res = Load(sName, v); break;
                case bool v: res = Load(sName, v); break;
                case byte v: res = Load(sName, v); break;
                case double v: res = Load(sName, v); break;
                case long v: res = Load(sName, v); break;
                case DateTime v: res = Load(sName, v); break;
                // A boxed enum matches none of the integer cases above, so enums land here. The
                // name is read as a string and parsed only if it is a defined name of T: for RW,
                // Write gives RW.Write, while 1 or write returns the default.
                case Enum v:
                    string sVal = Load(sName, v.ToString());
                    res = Enum.IsDefined(typeof(T), sVal) ? Enum.Parse(typeof(T), sVal) : v;
                    break;
                default: res = vDefault; break;
            }
            // Each branch stores a value of the same type as vDefault, so the cast back to T
            // holds.
            return (T)res;
        }

        public string Load(string sName, string vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public ushort Load(string sName, ushort vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public uint Load(string sName, uint vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public ulong Load(string sName, ulong vDefault)
        {
            // Read through the long overload and cast back; short and byte are read the same way
            // through int and ushort.
            return (ulong)XMLHelper.LoadAttribute(m_el, sName, (long)vDefault);
        }

        public short Load(string sName, short vDefault)
        {
            return (short)XMLHelper.LoadAttribute(m_el, sName, (int)vDefault);
        }

        public int Load(string sName, int vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public bool Load(string sName, bool vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public byte Load(string sName, byte vDefault)
        {
            return (byte)XMLHelper.LoadAttribute(m_el, sName, (ushort)vDefault);
        }

        public double Load(string sName, double vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public long Load(string sName, long vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }

        public DateTime Load(string sName, DateTime vDefault)
        {
            return XMLHelper.LoadAttribute(m_el, sName, vDefault);
        }


        #endregion LOAD-FUNCTIONS

        public override string ToString()
        {
            return m_el.Name;
        }
    }

    /// <summary>
    /// Lets callers write xDoc.XmlSaveRoot(name) as an extension call.
    /// </summary>
    public static class XmlSupportExtensions
    {
        public static IXmlSave XmlSaveRoot(this System.Xml.XmlDocument xDoc, string sName)
        {
            return XmlSupport.XmlSaveRoot(xDoc, sName);
        }
    }
}
