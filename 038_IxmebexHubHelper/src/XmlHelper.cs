using System;
using System.Globalization;
using System.Xml;

namespace Ixmebex.HubHelper
{
    /// <summary>
    /// Static LoadAttribute/SaveAttribute pairs write numbers and dates in invariant formats and
    /// read them back the same way, so a saved file reloads alike on any machine culture. The
    /// protected GetXmlVal family instead parses with the current culture.
    /// </summary>
    [Serializable]
    public abstract class XmlHelper
    {
        #region Static methods

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="dDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static double LoadAttribute(XmlElement e, string sName, double dDefault)
        {
            var retVal = dDefault;

            // Null element or absent attribute both yield the default. An attribute present with
            // an empty value still goes to TryParse and fails, so it also yields the default.
            if (e?.Attributes[sName] != null)
            {
                // TryParse sets retVal to 0 on failure, so the default must be restored.
                // NumberStyles.Any accepts thousands separators, currency symbols and exponents,
                // for example "1,234.5" reads as 1234.5.
                if (!double.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out retVal))
                {
                    retVal = dDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, double value)
        {
            var attr = doc.CreateAttribute(sName);
            // The "R" round-trip format keeps every bit of the double, so LoadAttribute returns
            // the same value; for example 0.1 stays "0.1" rather than a rounded form.
            attr.Value = value.ToString("R", CultureInfo.InvariantCulture);
            // Appending an attribute whose name already exists on the element replaces the old
            // one, so saving a name twice keeps the last value.
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="bDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static bool LoadAttribute(XmlElement e, string sName, bool bDefault)
        {
            var retVal = bDefault;

            if (e?.Attributes[sName] != null)
            {
                // bool.TryParse ignores case and surrounding whitespace, so "True", "true" and "
                // TRUE " all load; anything else, such as "1", gives the default.
                if (!bool.TryParse(e.Attributes[sName].Value, out retVal))
                {
                    retVal = bDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, bool value)
        {
            var attr = doc.CreateAttribute(sName);
            // Written as "true" or "false" in lower case; the loader accepts any case, so either
            // form reloads.
            attr.Value = value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="sDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static string LoadAttribute(XmlElement e, string sName, string sDefault)
        {
            var retVal = sDefault;

            // An attribute present with an empty value returns the empty string, not the default.
            // Only a missing attribute or null element gives the default.
            if (e?.Attributes[sName] != null)
            {
                retVal = e.Attributes[sName].Value;
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, string value)
        {
            var attr = doc.CreateAttribute(sName);
            attr.Value = value;
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="nDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static ushort LoadAttribute(XmlElement e, string sName, ushort nDefault)
        {
            var retVal = nDefault;

            if (e?.Attributes[sName] != null)
            {
                // A value outside 0 to 65535, or a negative one, fails the parse and gives the
                // default rather than wrapping; for example "70000" loads as nDefault.
                if (!ushort.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out retVal))
                {
                    retVal = nDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, ushort value)
        {
            var attr = doc.CreateAttribute(sName);
            attr.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="nDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static uint LoadAttribute(XmlElement e, string sName, uint nDefault)
        {
            var retVal = nDefault;

            if (e?.Attributes[sName] != null)
            {
                // Out-of-range text such as "-1" or "4294967296" fails and yields the default.
                if (!uint.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out retVal))
                {
                    retVal = nDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, uint value)
        {
            var attr = doc.CreateAttribute(sName);
            attr.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="nDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static int LoadAttribute(XmlElement e, string sName, int nDefault)
        {
            var retVal = nDefault;

            if (e?.Attributes[sName] != null)
            {
                // A value with a fraction, such as "3.5", fails the integer parse under
                // NumberStyles.Any and returns the default rather than truncating.
                if (!int.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out retVal))
                {
                    retVal = nDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, int value)
        {
            var attr = doc.CreateAttribute(sName);
            attr.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="nDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static long LoadAttribute(XmlElement e, string sName, long nDefault)
        {
            var retVal = nDefault;

            if (e?.Attributes[sName] != null)
            {
                if (!long.TryParse(e.Attributes[sName].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out retVal))
                {
                    retVal = nDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, long value)
        {
            var attr = doc.CreateAttribute(sName);
            attr.Value = value.ToString("D", CultureInfo.InvariantCulture);
            e.Attributes.Append(attr);
        }

        /// <summary>
        ///     Extract the attribute from the given element and convert it to the correct type,
        ///     if no match is found return the default value
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="e">The XmlElement to extract data from</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="nDefault">The default value</param>
        /// <returns>The extracted data</returns>
        public static DateTime LoadAttribute(XmlElement e, string sName, DateTime nDefault)
        {
            var retVal = nDefault;

            if (e?.Attributes[sName] != null)
            {
                // A null provider means the current culture is used here, unlike the numeric
                // loaders. The "o" text written by SaveAttribute parses under any culture, and
                // RoundtripKind keeps its Utc, Local or Unspecified kind.
                if (!DateTime.TryParse(e.Attributes[sName].Value,
                        null,
                        DateTimeStyles.RoundtripKind,
                        out retVal))
                {
                    retVal = nDefault;
                }
            }

            return retVal;
        }

        /// <summary>
        ///     Save the appropriate data to the given XmlDocument.
        ///     Note: I've used separate methods for loading and saving values, so that I can check that I'm
        ///     writing the file as well by converting between the 2 types
        /// </summary>
        /// <param name="doc">The products Xml Document - must have been appended to main doc.</param>
        /// <param name="e">The Xml Element that you want to add the attribute to</param>
        /// <param name="sName">The name of the attribute</param>
        /// <param name="value">The value to save to the file</param>
        public static void SaveAttribute(ref XmlDocument doc, ref XmlElement e, string sName, DateTime value)
        {
            var attr = doc.CreateAttribute(sName);
            // The "o" round-trip form, for example "2000-01-02T03:04:05.0000000Z" for a UTC value,
            // keeps ticks and kind, so the loader restores the same DateTime.
            attr.Value = value.ToString("o");
            e.Attributes.Append(attr);
        }

        #endregion

        #region Define how to get values

        public delegate string GetXmlStringDelegate(XmlElement section, string sName, string sDefault);
        /// <summary>
        /// Returns the attribute text or sDefault when the section is null or lacks the attribute.
        /// An empty attribute value is returned as is.
        /// </summary>
        protected string GetXmlString(XmlElement section, string sName, string sDefault)
        {
            var val = sDefault;
            XmlNode name = null;
            if (section != null)
            {
                name = section.Attributes.GetNamedItem(sName);
            }

            if (name != null)
            {
                val = name.Value;
            }

            return val;
        }

        #endregion

        #region Get different values

        protected int GetXmlVal(XmlElement xEl, string sName, int nDefault)
        {
            var tmp = nDefault;
            // Uses the current culture, unlike the static loaders. The default is converted to
            // text and parsed back when the attribute is missing, so the result equals nDefault in
            // that case.
            if (int.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected uint GetXmlVal(XmlElement xEl, string sName, uint nDefault)
        {
            var tmp = nDefault;
            if (uint.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected short GetXmlVal(XmlElement xEl, string sName, short nDefault)
        {
            var tmp = nDefault;
            if (short.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected ushort GetXmlVal(XmlElement xEl, string sName, ushort nDefault)
        {
            var tmp = nDefault;
            if (ushort.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected decimal GetXmlVal(XmlElement xEl, string sName, decimal nDefault)
        {
            var tmp = nDefault;
            // The default is written and parsed with the current culture, as in the integer
            // overloads, so a missing attribute returns nDefault.
            if (decimal.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected bool GetXmlVal(XmlElement xEl, string sName, bool nDefault)
        {
            var tmp = nDefault;
            // bool.ToString gives "True" or "False", which bool.TryParse reads back, so the
            // default survives the round trip.
            if (bool.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected double GetXmlVal(XmlElement xEl, string sName, double nDefault)
        {
            var tmp = nDefault;
            // Same culture pairing as the decimal overload: the default text is written and parsed
            // with the current culture.
            if (double.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        protected float GetXmlVal(XmlElement xEl, string sName, float nDefault)
        {
            var tmp = nDefault;
            // Same culture pairing as the double overload.
            if (float.TryParse(GetXmlString(xEl, sName, nDefault.ToString()), out tmp))
            {
                nDefault = tmp;
            }

            return nDefault;
        }

        #endregion


        #region Set values in Xml

        public delegate void SetXmlStringDelegate(XmlDocument doc, XmlElement section, string sName, string sVal);
        /// <summary>
        /// The attribute must be created by the document that owns section, or Append throws. An
        /// existing attribute of the same name is replaced.
        /// </summary>
        public void SetXmlString(XmlDocument doc, XmlElement section, string sName, string sVal)
        {
            var name = doc.CreateAttribute(sName);
            name.Value = sVal;
            section.Attributes.Append(name);
        }

        public void StoreIfNotNull(XmlDocument doc, XmlElement section, string sName, string sVal)
        {
            // Null and empty strings are both skipped, so no attribute is written, and a later
            // load falls back to its default for that name.
            if (!string.IsNullOrEmpty(sVal))
            {
                SetXmlString(doc, section, sName, sVal);
            }
        }

        #endregion
        /// <summary>
        /// Derived classes write their own settings into cEl, normally with the SaveAttribute or
        /// SetXmlString helpers and doc as the owner document.
        /// </summary>
        public abstract void SetConfig(XmlDocument doc, XmlElement cEl);
    }
}
