/*
 * Converts typed values to and from XML: each Save method writes a value into an XmlElement as
 * invariant-culture text, and the matching Load method reads it back or falls back to a default
 * supplied by the caller. Scalars (double, bool, string, the integer types, DateTime and enums)
 * are stored as attributes named sName on the given element. Compound values (sizes, points,
 * rectangles and colours) each get a new child element named sName, with one attribute per
 * component. Every loader that takes a default turns a present but unparsable value into that
 * default, and most of them, when asked, write a warning through WindowsEvent.Log. Those loaders
 * also catch any exception, log it and return the default instead of throwing. The class holds no
 * state, so calls can come in any order, but a value must be read back by the loader family,
 * attribute or child element, that wrote it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Globalization;
using SharpDX;
using Color = SharpDX.Color;
using RectangleF = SharpDX.RectangleF;
using Point = System.Drawing.Point;
using Ixmebex.UI;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Class to simplify reading and writing of XML files and attributes.
    /// </summary>
	public class XMLHelper
	{
        /// <summary>
        /// Reads attribute sName as a double using the invariant culture and NumberStyles.Any, so
        /// "1.5e3" and " 1,500 " both give 1500 whatever the machine's locale. An absent attribute
        /// returns dDefault without a warning. Despite its name, logEventIfNotPresent only controls
        /// the warning for an attribute that is present but unparsable, such as "abc".
        /// </summary>
        public static double LoadAttribute(XmlElement e, string sName, double dDefault, bool logEventIfNotPresent)
        {
            // Seeding with the default covers the absent-attribute case, where the short-circuited
            // condition never calls TryParse.
            double dVal = dDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                   (!double.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out dVal)))
                {
                    // A failed TryParse sets its out value to 0, so without this reset a bad
                    // attribute would come back as 0 instead of the default.
                    dVal = dDefault;
                    if(logEventIfNotPresent)
                    {
                      WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, for example from a null element, is logged and swallowed, and the
                // caller still gets the default.
                WindowsEvent.Log(ex);
            }
            return dVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static double LoadAttribute(XmlElement e, string sName, double dDefault)
        {
            return LoadAttribute(e, sName, dDefault, true);
        }

        /// <summary>
        /// Appends attribute sName to e. The "R" format writes text that parses back to the
        /// identical double, and the invariant culture makes the decimal separator a period on
        /// every machine. The ref modifiers are not used to reassign doc or e here, but they make
        /// callers pass variables rather than properties or expressions.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, double value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("R", CultureInfo.InvariantCulture);
                // XmlAttributeCollection.Append removes an existing attribute with the same name
                // before adding this one, so saving sName twice leaves only the last value.
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                // Failures, such as an element that belongs to a different XmlDocument than doc,
                // are logged here and the element is left without the attribute.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads a bool. bool.TryParse ignores case and surrounding whitespace, so "true", "True"
        /// and " FALSE " all parse, while "1" or "yes" fall back to bDefault. An absent attribute
        /// returns the default without a warning.
        /// </summary>
        public static bool LoadAttribute(XmlElement e, string sName, bool bDefault, bool logEventIfNotPresent)
        {
            bool bVal = bDefault;
            try
            {
                if((e.Attributes[sName] != null) &&
                   (!bool.TryParse(e.Attributes[sName].Value, out bVal)))
                {
                    // A failed bool.TryParse leaves false in bVal, so the default is restored
                    // here.
                    bVal = bDefault;
                    if(logEventIfNotPresent)
                    {
                      WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static bool LoadAttribute(XmlElement e, string sName, bool bDefault)
        {
            return LoadAttribute(e, sName, bDefault, true);
        }


        /// <summary>
        /// bool.ToString gives "True" or "False". Lowercasing writes "true" or "false", which the
        /// bool loaders read back because bool.TryParse ignores case.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, bool value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Unlike the numeric loaders, this one warns when the attribute is missing, if the flag is
        /// set. A present attribute is returned verbatim even when it is empty, so a value of ""
        /// never falls back to sDefault.
        /// </summary>
        public static string LoadAttribute(XmlElement e, string sName, string sDefault, bool logEventIfNotPresent)
        {
            string sVal = sDefault;
            try
            {
                if(e.Attributes[sName] != null)
                { 
                  // The raw text is returned with no trimming or unescaping beyond what the XML
                  // parser already did.
                  sVal = e.Attributes[sName].Value;
                }
                else if(logEventIfNotPresent)
                {
                  WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                }
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return sVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static string LoadAttribute(XmlElement e, string sName, string sDefault )
        {
            return LoadAttribute(e, sName, sDefault, true);
        }

        /// <summary>
        /// Writes the string unchanged. Escaping characters such as &lt; and &amp; is left to the
        /// document's serializer when it is saved.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, string value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value;
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads a ushort in the range 0 to 65535. Text outside that range, such as "70000" or
        /// "-1", fails to parse and yields nDefault. Because NumberStyles.Any allows a decimal
        /// point, "12.0" parses to 12, while "12.5" fails.
        /// </summary>
        public static ushort LoadAttribute(XmlElement e, string sName, ushort nDefault, bool logEventIfNotPresent)
        {
            ushort nVal = nDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!ushort.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out nVal)))
                {
                    // Restores the default because a failed TryParse leaves 0 in nVal.
                    nVal = nDefault;
                    if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static ushort LoadAttribute(XmlElement e, string sName, ushort nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Reads a uint the same way as the ushort loader. Negative text such as "-1" fails and
        /// yields nDefault.
        /// </summary>
        public static uint LoadAttribute(XmlElement e, string sName, uint nDefault, bool logEventIfNotPresent)
        {
            uint nVal = nDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!uint.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out nVal)))
                {
                    // Restores the default because a failed TryParse leaves 0 in nVal.
                    nVal = nDefault;
                    if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static uint LoadAttribute(XmlElement e, string sName, uint nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// The "D" format writes plain decimal digits with no group separators, for example 1500 as
        /// "1500", which the integer loaders parse back.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, ushort value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("D", CultureInfo.InvariantCulture);
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same layout as the ushort saver, so a value saved here is read back by the uint loader.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, uint value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("D", CultureInfo.InvariantCulture);
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads an int. Text beyond the int range, such as "3000000000", fails to parse and yields
        /// nDefault. A missing attribute is not logged.
        /// </summary>
        public static int LoadAttribute(XmlElement e, string sName, int nDefault, bool logEventIfNotPresent)
        {
            int nVal = nDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!int.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out nVal)))
                {
                    // Restores the default because a failed TryParse leaves 0 in nVal.
                    nVal = nDefault;
                    if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static int LoadAttribute(XmlElement e, string sName, int nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Writes the int as plain decimal digits, with a leading minus sign for negative values,
        /// for example -5 as "-5".
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, int value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("D", CultureInfo.InvariantCulture);
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads a long the same way as the int loader, covering the full 64-bit range.
        /// </summary>
        public static long LoadAttribute(XmlElement e, string sName, long nDefault, bool logEventIfNotPresent)
        {
            long nVal = nDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!long.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out nVal)))
                {
                    // Restores the default because a failed TryParse leaves 0 in nVal.
                    nVal = nDefault;
                    if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static long LoadAttribute(XmlElement e, string sName, long nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// Writes the long as plain invariant decimal digits, matching what the long loader
        /// accepts.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, long value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("D", CultureInfo.InvariantCulture);
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Parses with the current culture, because the provider is null, and with RoundtripKind.
        /// An ISO 8601 string written by the "o" format therefore keeps its Kind: a trailing "Z"
        /// gives Utc, an explicit offset gives Local, and no suffix gives Unspecified.
        /// </summary>
        public static DateTime LoadAttribute(XmlElement e, string sName, DateTime nDefault, bool logEventIfNotPresent)
        {
            DateTime nVal = nDefault;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!DateTime.TryParse(e.Attributes[sName].Value, null, DateTimeStyles.RoundtripKind, out nVal)))
                {
                    // A failed DateTime.TryParse leaves DateTime.MinValue in nVal, so the default
                    // is restored here.
                    nVal = nDefault;
                    if(logEventIfNotPresent)
                    {
                      WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static DateTime LoadAttribute(XmlElement e, string sName, DateTime nDefault)
        {
            return LoadAttribute(e, sName, nDefault, true);
        }

        /// <summary>
        /// The "o" round-trip pattern is culture-independent and includes the full fraction of a
        /// second and the Kind suffix, so the DateTime loader can rebuild the same value and Kind.
        /// </summary>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, DateTime value)
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString("o");
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// T is constrained only to a struct, and parsing is delegated to EnumSupport.TryParse.
        /// Unlike the other loaders, the warning includes the rejected text, which helps when a
        /// stored member name no longer matches.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, string sName, T Default, bool logEventIfNotPresent) where T : struct
        {
            T val = Default;
            try
            {
                if ((e.Attributes[sName] != null) &&
                    (!EnumSupport.TryParse<T>(e.Attributes[sName].Value, out val)))
                {
                    // Resets to Default so that a failed parse never returns whatever
                    // EnumSupport.TryParse left in val.
                    val = Default;
                    if(logEventIfNotPresent)
                    {
                      WindowsEvent.Log("XMLHelper.LoadAttribute " + sName + " : " + e.Attributes[sName].Value + " -> Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return val;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, string sName, T Default ) where T : struct
        {
            return LoadEnumAttribute<T>(e, sName, Default, true);
        }

        /// <summary>
        /// For an enum T, ToString writes the member name. A value with no named member is written
        /// as its number, and a combination of flags as comma-separated names.
        /// </summary>
        public static void SaveEnumAttribute<T>(ref XmlDocument doc, ref XmlElement e, string sName, T value) where T : struct
        {
            try
            {
                XmlAttribute att = doc.CreateAttribute(sName);
                att.Value = value.ToString();
                e.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Unlike the scalar savers, this creates a child element named sName under e and gives it
        /// Width and Height attributes. Calling it twice with the same name adds two children, and
        /// LoadSize reads only the first.
        /// </summary>
        public static void SaveSize(ref XmlDocument doc, ref XmlElement e, string sName, Size size)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                // The child is appended before its attributes are added, so if a later step
                // throws, an element without all of its attributes stays in the document.
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("Width");
                att.Value = size.Width.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
                att = doc.CreateAttribute("Height");
                att.Value = size.Height.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// sName is passed to SelectSingleNode, so it is an XPath expression relative to e. A plain
        /// name matches the first child element with that name. If no child matches, nDefault is
        /// returned without a warning.
        /// </summary>
        public static Size LoadSize(XmlElement e, string sName, Size nDefault, bool logEventIfNotPresent)
        {
            Size nVal = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    int width;
                    // If the Width or Height attribute is missing, Attributes returns null and
                    // reading Value throws. The catch then logs the exception and nDefault is
                    // returned.
                    bool bWidth = int.TryParse(el.Attributes["Width"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out width);
                    int height;
                    bool bHeight = int.TryParse(el.Attributes["Height"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out height);

                    // Both components must parse. One bad component discards the other and keeps
                    // the whole default, so "800" with "abc" gives nDefault, not a Size with width
                    // 800.
                    if (bWidth && bHeight)
                    {
                        nVal = new Size(width, height);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadSize " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static Size LoadSize(XmlElement e, string sName, Size nDefault)
        {
            return LoadSize(e, sName, nDefault, true);
        }

        /// <summary>
        /// Float counterpart of SaveSize. The "R" format keeps each dimension exact when it is read
        /// back as a float.
        /// </summary>
        public static void SaveSizeF(ref XmlDocument doc, ref XmlElement e, string sName, Size2F size)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("Width");
                att.Value = size.Width.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
                att = doc.CreateAttribute("Height");
                att.Value = size.Height.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Float counterpart of LoadSize, with the same handling of a missing child, a missing
        /// attribute and a partial parse.
        /// </summary>
        public static Size2F LoadSizeF(XmlElement e, string sName, Size2F nDefault, bool logEventIfNotPresent)
        {
            Size2F nVal = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    float width;
                    bool bWidth = float.TryParse(el.Attributes["Width"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out width);
                    float height;
                    bool bHeight = float.TryParse(el.Attributes["Height"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out height);

                    if (bWidth && bHeight)
                    {
                        nVal = new Size2F(width, height);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadSizeF " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return nVal;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static Size2F LoadSizeF(XmlElement e, string sName, Size2F nDefault)
        {
            return LoadSizeF(e, sName, nDefault, true);
        }


        /// <summary>
        /// Writes an integer point as a child element with X and Y attributes in plain invariant
        /// digits.
        /// </summary>
        public static void SavePoint(ref XmlDocument doc, ref XmlElement e, string sName, Point point)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("X");
                att.Value = point.X.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
                att = doc.CreateAttribute("Y");
                att.Value = point.Y.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads the X and Y attributes of the first matching child element. Both must parse, or
        /// nDefault is kept and, if asked, a warning is logged.
        /// </summary>
        public static Point LoadPoint(XmlElement e, string sName, Point nDefault, bool logEventIfNotPresent)
        {
            Point pt = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    int x;
                    bool bX = int.TryParse(el.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    int y;
                    bool bY = int.TryParse(el.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                    if (bX && bY)
                    {
                        pt = new Point(x, y);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadPoint " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pt;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static Point LoadPoint(XmlElement e, string sName, Point nDefault)
        {
            return LoadPoint(e, sName, nDefault, true);
        }

        /// <summary>
        /// This saver has no try block, so errors such as an element from another document reach
        /// the caller instead of being logged.
        /// </summary>
        public static void SavePointF(ref XmlDocument doc, ref XmlElement e, string sName, PointF point)
        {
            XmlElement el = doc.CreateElement(sName);
            e.AppendChild(el);

            XmlAttribute att = doc.CreateAttribute("X");
            att.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
            el.Attributes.Append(att);
            att = doc.CreateAttribute("Y");
            att.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
            el.Attributes.Append(att);
        }

        /// <summary>
        /// When X or Y fails to parse, this returns nDefault without a warning whatever
        /// logEventIfNotPresent says. A missing X or Y attribute still throws inside the try and is
        /// logged by the catch.
        /// </summary>
        public static PointF LoadPointF(XmlElement e, string sName, PointF nDefault, bool logEventIfNotPresent)
        {
            PointF pt = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    float x;
                    bool bX = float.TryParse(el.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    float y;
                    bool bY = float.TryParse(el.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                    if (bX && bY)
                    {
                        pt = new PointF(x, y);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pt;
        }

        /// <summary>
        /// Same as the four-argument overload.
        /// </summary>
        public static PointF LoadPointF(XmlElement e, string sName, PointF nDefault)
        {
            return LoadPointF(e, sName, nDefault, true);
        }

        /// <summary>
        /// Writes a Vector2 in the same X and Y layout as SavePointF, so a stored element can be
        /// read by either float point loader.
        /// </summary>
        public static void SavePoint2F(ref XmlDocument doc, ref XmlElement e, string sName, Vector2 point)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("X");
                att.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
                att = doc.CreateAttribute("Y");
                att.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads a Vector2 from the X and Y attributes. As in LoadPointF, a parse failure falls
        /// back to nDefault without a warning.
        /// </summary>
        public static Vector2 LoadPoint2F(XmlElement e, string sName, Vector2 nDefault, bool logEventIfNotPresent)
        {
            Vector2 pt = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    float x;
                    bool bX = float.TryParse(el.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    float y;
                    bool bY = float.TryParse(el.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                    if (bX && bY)
                    {
                        pt = new Vector2(x, y);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pt;
        }

        /// <summary>
        /// This three-argument overload is named LoadPointF but takes a Vector2. The compiler
        /// chooses among the three LoadPointF overloads by the type of nDefault: PointF, Vector2 or
        /// Point2D.
        /// </summary>
        public static Vector2 LoadPointF(XmlElement e, string sName, Vector2 nDefault)
        {
            return LoadPoint2F(e, sName, nDefault, true);
        }

        #region Point2D functions

        /// <summary>
        /// Writes a Point2D with the "R" format in the same X and Y layout as the other float point
        /// savers.
        /// </summary>
        public static void SavePoint2D(ref XmlDocument doc, ref XmlElement e, string sName, Point2D point)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("X");
                att.Value = point.X.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
                att = doc.CreateAttribute("Y");
                att.Value = point.Y.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes  .Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Both coordinates are parsed as floats before the Point2D is built. If either fails,
        /// nDefault is kept and a warning is logged if asked.
        /// </summary>
        public static Point2D LoadPoint2D(XmlElement e, string sName, Point2D nDefault, bool logEventIfNotPresent)
        {
            Point2D pt = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    float x;
                    bool bX = float.TryParse(el.Attributes["X"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out x);
                    float y;
                    bool bY = float.TryParse(el.Attributes["Y"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out y);

                    if (bX && bY)
                    {
                        pt = new Point2D(x, y);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadPointF " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return pt;
        }

        /// <summary>
        /// Despite its name, this overload reads a Point2D through LoadPoint2D with the warning
        /// switched on.
        /// </summary>
        public static Point2D LoadPointF(XmlElement e, string sName, Point2D nDefault)
        {
            return LoadPoint2D(e, sName, nDefault, true);
        }

        #endregion

        /// <summary>
        /// Checks for a child element, not an attribute. It returns true only when SelectSingleNode
        /// finds an element for sName that has at least one attribute, so an empty element or a
        /// scalar attribute with that name gives false. A null e throws here, because there is no
        /// try block.
        /// </summary>
        public static bool IsPresent(XmlElement e, string sName)
        {
            XmlElement el = e.SelectSingleNode(sName) as XmlElement;
            return ((el != null) && (el.Attributes.Count > 0));
        }

        /// <summary>
        /// Stores the rectangle as its four edges rather than as position and size.
        /// </summary>
        public static void SaveRectF(ref XmlDocument doc, ref XmlElement e, string sName, RectangleF rect)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("Left");
                att.Value = rect.Left.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("Top");
                att.Value = rect.Top.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("Right");
                att.Value = rect.Right.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("Bottom");
                att.Value = rect.Bottom.ToString("R", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Rebuilds the rectangle from its four edges. All four must parse, otherwise nDefault is
        /// kept and a warning is logged if asked.
        /// </summary>
        public static RectangleF LoadRectF(XmlElement e, string sName, RectangleF nDefault, bool logEventIfNotPresent)
        {
            RectangleF rect = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    float fLeft;
                    bool bLeft = float.TryParse(el.Attributes["Left"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fLeft);
                    float fTop;
                    bool bTop = float.TryParse(el.Attributes["Top"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fTop);
                    float fRight;
                    bool bRight = float.TryParse(el.Attributes["Right"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fRight);
                    float fBottom;
                    bool bBottom = float.TryParse(el.Attributes["Bottom"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fBottom);

                    if (bLeft && bTop && bRight && bBottom)
                    {
                        // Width and height are derived from the edges. For example, Left 10, Top
                        // 20, Right 110 and Bottom 70 give a rectangle at (10, 20) with width 100
                        // and height 50.
                        rect = new RectangleF(fLeft, fTop, fRight - fLeft, fBottom - fTop);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadPointF " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return rect;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static RectangleF LoadRectF(XmlElement e, string sName, RectangleF nDefault)
        {
            return LoadRectF(e, sName, nDefault, true);
        }

        /// <summary>
        /// Writes the four channels as decimal bytes from 0 to 255, in the order A, R, G, B.
        /// </summary>
        public static void SaveColor(ref XmlDocument doc, ref XmlElement e, string sName, Color color)
        {
            try
            {
                XmlElement el = doc.CreateElement(sName);
                e.AppendChild(el);

                XmlAttribute att = doc.CreateAttribute("A");
                att.Value = color.A.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("R");
                att.Value = color.R.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("G");
                att.Value = color.G.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);

                att = doc.CreateAttribute("B");
                att.Value = color.B.ToString("D", CultureInfo.InvariantCulture);
                el.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Each channel is parsed as an int. All four must succeed, otherwise nDefault is kept and
        /// a warning is logged if asked.
        /// </summary>
        public static Color LoadColor(XmlElement e, string sName, Color nDefault, bool logEventIfNotPresent)
        {
            Color clr = nDefault;
            try
            {
                XmlElement el = e.SelectSingleNode(sName) as XmlElement;
                if (el != null)
                {
                    int fA;
                    bool bA = int.TryParse(el.Attributes["A"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fA);
                    int fR;
                    bool bR = int.TryParse(el.Attributes["R"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fR);
                    int fG;
                    bool bG = int.TryParse(el.Attributes["G"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fG);
                    int fB;
                    bool bB = int.TryParse(el.Attributes["B"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out fB);

                    if (bA && bR && bG && bB)
                    {
                        // The SharpDX Color constructor takes its arguments in the order r, g, b,
                        // a, while the attributes are stored as A, R, G, B, so the arguments are
                        // reordered here.
                        clr = new Color(fR, fG, fB, fA);
                    }
                    else if (logEventIfNotPresent)
                    {
                        WindowsEvent.Log("XMLHelper.LoadColor " + sName + " Failed", System.Diagnostics.EventLogEntryType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return clr;
        }

        /// <summary>
        /// Same as the four-argument overload with the warning switched on.
        /// </summary>
        public static Color LoadColor(XmlElement e, string sName, Color nDefault)
        {
            return LoadColor(e, sName, nDefault, true);
        }

        /// <summary>
        /// System.Drawing colours are written and read in the same A, R, G, B format.
        /// </summary>
        public static void SaveColor(ref XmlDocument doc, ref XmlElement e, string sName, System.Drawing.Color color)
        {
            // Converts to a SharpDX Color so that both colour types share the same element layout.
            SaveColor(ref doc, ref e, sName, new Color(color.R, color.G, color.B, color.A));
        }

        /// <summary>
        /// Always passes true, so a failed parse is logged. The default is converted to a SharpDX
        /// Color, and the result is converted back.
        /// </summary>
        public static System.Drawing.Color LoadColor(XmlElement e, string sName, System.Drawing.Color nDefault)
        {
            Color clr = LoadColor(e, sName, new Color(nDefault.R, nDefault.G, nDefault.B, nDefault.A), true);
            // FromArgb takes alpha first, matching the order of the stored attributes.
            return System.Drawing.Color.FromArgb(clr.A, clr.R, clr.G, clr.B);
        }

        /// <summary>
        /// Reports success through bPresent instead of taking a default. An absent attribute
        /// returns default(T) with bPresent false. A present one returns whatever
        /// EnumSupport.TryParse produced, with bPresent set to its result. There is no try block,
        /// so exceptions reach the caller.
        /// </summary>
        public static T LoadEnumAttribute<T>(XmlElement e, string sName, out bool bPresent) where T : struct
        {
            bPresent = false;
            T val = default(T);

            if (e.Attributes[sName] != null)
            {
                bPresent = EnumSupport.TryParse<T>(e.Attributes[sName].Value, out val);
            }

            return val;
        }

        /// <summary>
        /// Uses the current culture and integer-only parsing, so unlike the int loader above,
        /// "1,500" or "12.0" fail. -1 is returned only when the attribute is absent. A failed parse
        /// leaves 0, so callers must test bPresent rather than the value.
        /// </summary>
        public static int LoadInt32Attribute(XmlElement e, string sName, out bool bPresent)
        {
            int val = -1;
            bPresent = false;

            if (e.Attributes[sName] != null)
            {
               bPresent = int.TryParse(e.Attributes[sName].Value, out val);
            }

            return val;
        }

        /// <summary>
        /// NaN is returned only when the attribute is absent. A failed parse returns 0 with
        /// bPresent false. Parsing uses the current culture, not the invariant culture that the
        /// double saver writes with.
        /// </summary>
        public static double LoadDoubleAttribute(XmlElement e, string sName, out bool bPresent)
        {
            double val = double.NaN;
            bPresent = false;
            
            if (e.Attributes[sName] != null)
            {
                bPresent = double.TryParse(e.Attributes[sName].Value, out val);
            }

            return val;
        }

        /// <summary>
        /// Returns false both when the attribute is absent and when it fails to parse, so only
        /// bPresent tells a stored "false" apart from a missing value.
        /// </summary>
        public static bool LoadBoolAttribute(XmlElement e, string sName, out bool bPresent)
        {
            bool val = false;
            bPresent = false;

            if (e.Attributes[sName] != null)
            {
                bPresent = bool.TryParse(e.Attributes[sName].Value, out val);
            }

            return val;
        }

        /// <summary>
        /// bPresent is false for an empty attribute even though it exists, and the empty string is
        /// then returned. This loader has a try block, so an exception is logged and the caller
        /// gets an empty string with bPresent false.
        /// </summary>
        public static string LoadStringAttribute(XmlElement e, string sName, out bool bPresent)
        {
            String val = string.Empty;
            bPresent = false;
            try
            {
                if (e.Attributes[sName] != null)
                {
                    val = e.Attributes[sName].Value;
                    bPresent = !string.IsNullOrEmpty(val);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return val;
        }
    }
}
