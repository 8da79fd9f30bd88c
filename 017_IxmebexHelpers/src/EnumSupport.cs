/*
 * Maps enum values to and from the text of their DescriptionAttribute, for example to fill list
 * controls with readable labels. GetEnumCacheByType reflects over an enum type once and keeps a
 * description-to-value dictionary in the static enumCache. Every description lookup, in either
 * direction, reads that dictionary. Most public methods swallow exceptions and return an empty
 * string, empty array or null. GetEnumFromDescriptionAttribute also logs through WindowsEvent.Log.
 * TryParse works on member names, not descriptions.
 */
namespace Ixmebex.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Reflection;

    /// <summary>
    /// List item that keeps the enum in Value and shows its description through ToString; a value
    /// with no DescriptionAttribute gets an empty Text.
    /// </summary>
    public class ComboEnumItem
    {
        public string Text { get; set; }
        public object Value { get; set; }

        public ComboEnumItem(Enum originalEnum)
        {
            this.Value = originalEnum;
            this.Text = EnumSupport.GetDescriptionAttributeFromEnumValue(originalEnum);
        }

        public override string ToString()
        {
            return this.Text.ToString();
        }
    }

    public class EnumSupport
    {
        #region private data

        /// <summary>
        /// Per enum type, maps description text to enum value. It is filled on first request and
        /// never cleared, so each type is reflected over only once.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, Enum>> enumCache = new Dictionary<Type, Dictionary<string, Enum>>();

        #endregion

        #region public methods

        public static string GetDescriptionAttributeFromEnumValue(Enum enumValue)
        {
            string sReturn = "";

            try
            {
                // This goes through the enum values and breaks them into individual string descriptions
                string[] sEnumValues = enumValue.ToString().Split(new string[] { "," }, StringSplitOptions.None);

                // We need to get all the description attributes and compare the ones in the enum to find out if we've got a match
                Dictionary<string, Enum> values = GetEnumCacheByType(enumValue.GetType());

                // ToString of a combined flags value lists names as "Red, Blue". Each trimmed name
                // is matched against the names of the cached values, and its description is
                // appended with ", ". For example, Red|Blue described as "Red colour" and "Blue
                // colour" gives "Red colour, Blue colour". A member without a description adds
                // nothing.
                foreach (string sEnumValue in sEnumValues)
                {
                    string sValue = sEnumValue.Trim();

                    foreach (KeyValuePair<string, Enum> pair in values)
                    {
                        if (pair.Value.ToString() == sValue)
                        {
                            if (sReturn.Length > 0)
                            {
                                sReturn += ", " + pair.Key;
                            }
                            else
                            {
                                sReturn = pair.Key;
                            }

                            // Stop at the first match, so each name contributes at most one
                            // description.
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // A null value throws in ToString and gives an empty string; a failure part way
            // through returns the descriptions gathered so far.
            return sReturn;
        }

        /// <summary>
        /// Lists only the described members, in the cache dictionary's enumeration order; a null
        /// type throws inside and gives an empty array.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumType(Type enumType)
        {
            List<string> sReturn = new List<string>();

            try
            {
                Dictionary<string, Enum> values = GetEnumCacheByType(enumType);
                foreach (string sEnumDescription in values.Keys)
                {
                    sReturn.Add(sEnumDescription);
                }
            }
            catch (Exception)
            {
            }

            return sReturn.ToArray();
        }

        /// <summary>
        /// Skips descriptions found in sUnwantedItems by exact, case-sensitive comparison; a null
        /// list throws at the first description and gives an empty array.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, List<string> sUnwantedItems)
        {
            List<string> sReturn = new List<string>();

            try
            {
                Dictionary<string, Enum> values = GetEnumCacheByType(enumType);
                foreach (string sEnumDescription in values.Keys)
                {
                    // Is it one of the ones we want to exclude?
                    if (!sUnwantedItems.Contains(sEnumDescription))
                    {
                        sReturn.Add(sEnumDescription);
                    }
                }
            }
            catch (Exception)
            {
            }

            return sReturn.ToArray();
        }

        /// <summary>
        /// Drops only the description equal to sUnwanted; a null sUnwanted drops nothing.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, string sUnwanted)
        {
            List<string> sReturn = new List<string>();

            try
            {
                Dictionary<string, Enum> values = GetEnumCacheByType(enumType);
                foreach (string sEnumDescription in values.Keys)
                {
                    // Is it one of the ones we want to exclude?
                    if (sEnumDescription != sUnwanted)
                    {
                        sReturn.Add(sEnumDescription);
                    }
                }
            }
            catch (Exception)
            {
            }

            return sReturn.ToArray();
        }

        public static ComboEnumItem[] GetComboEnumItemsFromEnumType(Type enumType)
        {
            List<ComboEnumItem> vValue = new List<ComboEnumItem>(); ;

            try
            {
                // Uses Enum.GetValues instead of the cache, so undescribed members are included,
                // each with empty Text.
                Array values = Enum.GetValues(enumType);

                for (int i = 0; i < values.Length; i++)
                {
                    vValue.Add(new ComboEnumItem((Enum)values.GetValue(i)));
                }
            }
            catch (Exception)
            {
            }

            return vValue.ToArray();
        }

        public static ComboEnumItem[] GetComboEnumItemsFromEnumTypeAndRemoveUnwanted(Type enumType, List<Enum> sUnwantedItems)
        {
            List<ComboEnumItem> vReturn = new List<ComboEnumItem>(); ;

            try
            {
                Array values = Enum.GetValues(enumType);

                for (int i = 0; i < values.Length; i++)
                {
                    Enum eItem = (Enum)values.GetValue(i);

                    // Is it one of the ones we want to exclude?
                    if (!sUnwantedItems.Contains(eItem))
                    {
                        vReturn.Add(new ComboEnumItem((Enum)values.GetValue(i)));
                    }
                }
            }
            catch (Exception)
            {
            }

            return vReturn.ToArray();
        }


        public static Enum GetEnumFromDescriptionAttribute(Type enumType, string sDescription)
        {
            Enum enumValue = null;

            try
            {
                Dictionary<string, Enum> dicDescriptions = GetEnumCacheByType(enumType);

                // Defensive code: In case the target result is null, we use "Unknown" for excetpion handling
                if (string.IsNullOrEmpty(sDescription))
                {
                    // Null or empty input resolves only if some member is described exactly as
                    // "Unknown"; otherwise TryGetValue leaves null.
                    sDescription = "Unknown";
                }

                // Same way as GetDescriptionAttributeFromEnumValue()
                dicDescriptions.TryGetValue(sDescription, out enumValue);
            }
            catch (Exception ex)
            {
                // A failure such as a null enumType is logged and returns null, the same as an
                // unmatched description.
                WindowsEvent.Log(ex, "EnumSupport.GetEnumFromDescriptionAttribute");
                enumValue = null;
            }

            return enumValue;
        }

        #endregion

        private static Dictionary<string, Enum> GetEnumCacheByType(Type enumType)
        {
            Dictionary<string, Enum> values;

            if (!enumCache.TryGetValue(enumType, out values))
            {
                values = new Dictionary<string, Enum>();

                // For an enum, GetFields also returns the instance value__ field; the Literal test
                // keeps only the constant members.
                foreach (FieldInfo field in enumType.GetFields())
                {
                    DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    // Skip if it doesn't have a description attribute, or if it is the __value entry
                    if ((attributes.Length == 0) || (!((field.Attributes & FieldAttributes.Literal) == FieldAttributes.Literal)))
                    {
                        continue;
                    }

                    // Keyed by the first DescriptionAttribute; when two members share a
                    // description, one overwrites the other.
                    values[attributes[0].Description] = (Enum)Enum.Parse(enumType, field.Name);
                }

                // Stored even when empty, so types without descriptions are not reflected over
                // again.
                enumCache.Add(enumType, values);
            }

            return values;
        }

        /// <summary>
        /// TryParse for Enum types only
        /// </summary>
        public static bool TryParse<T>(string value, out T result) where T : struct
        {
            bool bReturn = false;
            result = default(T);

            try
            {
                // IsDefined with a string checks member names only and is case-sensitive, so "3"
                // or "A, B" returns false. A non-enum T or a null value throws, is traced, and
                // leaves result at default(T).
                if (Enum.IsDefined(typeof(T), value))
                {
                    result = (T)Enum.Parse(typeof(T), value, false);
                    bReturn = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("EnumSupport.TryParse<T>() exception.  Details: " + ex.ToString());
                bReturn = false;
            }

            return bReturn;
        }
    }
}
