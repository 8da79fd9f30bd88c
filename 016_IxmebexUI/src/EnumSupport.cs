/*
 * Converts between enum members and the text of their DescriptionAttribute by reflecting over the
 * enum type's fields. One group of methods lists descriptions, either all of them or with unwanted
 * entries filtered out. Another maps a value, including a comma-joined flags value, to its
 * descriptions, and GetEnumFromDescriptionAttribute maps a description back to a member. TryParse
 * parses a member name only after checking that it is defined. No method keeps state, so they can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ixmebex.UI
{
    public class EnumSupport
    {
        /// <summary>
        /// ToString on a combined flags value gives member names separated by ", ", so each name is
        /// looked up on its own and its description is appended. For example, "Read, Write" becomes
        /// "&lt;Read desc&gt;, &lt;Write desc&gt;". Names that have no description add nothing, so
        /// the result can be "".
        /// </summary>
        public static string GetDescriptionAttributeFromEnumValue(Enum enumValue)
        {
            string sRet = "";
            string[] sTokens = enumValue.ToString().Split(new string[] { "," },StringSplitOptions.None);
            foreach (string s in sTokens)
            {
                // Trim removes the space that follows each comma; without it GetField would not
                // find names after the first.
                string sEnum = s.Trim();
                DescriptionAttribute[] attributes = (DescriptionAttribute[])enumValue.GetType().GetField(sEnum).GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attributes.Length == 0)
                    continue;

                string thisDescription = attributes[0].Description;

                if (0 < sRet.Length)
                    sRet += ", " + thisDescription;
                else
                    sRet = thisDescription;
            }
            return sRet;     

        }

        /// <summary>
        /// GetFields returns the enum's public fields, and only fields carrying a
        /// DescriptionAttribute contribute. Only the first such attribute on each field is used.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumType(Type enumType)
        {
            List<string> descriptions = new List<string>();
            
            FieldInfo[] fieldInfoArr = enumType.GetFields();

            foreach (FieldInfo fieldInfo in fieldInfoArr)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if(attributes.Length == 0)
                    continue;

                descriptions.Add(attributes[0].Description);
            }

            return descriptions.ToArray();
        }

        /// <summary>
        /// A description is dropped when the list contains an exactly equal string, with
        /// case-sensitive matching.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, List<string> sUnwatedItems)
        {
            List<string> descriptions = new List<string>();

            FieldInfo[] fieldInfoArr = enumType.GetFields();

            foreach (FieldInfo fieldInfo in fieldInfoArr)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if(attributes.Length == 0)
                    continue;

                string sThisDescription = attributes[0].Description;

                if (!sUnwatedItems.Contains(sThisDescription))
                    descriptions.Add(attributes[0].Description);
            }

            return descriptions.ToArray();
        }

        /// <summary>
        /// Drops every field whose description equals sUnwanted under ordinal string comparison;
        /// all other described fields are kept.
        /// </summary>
        public static string[] GetDescriptionAttributesFromEnumTypeAndRemoveUnwanted(Type enumType, string sUnwanted)
        {
            List<string> descriptions = new List<string>();

            FieldInfo[] fieldInfoArr = enumType.GetFields();

            foreach (FieldInfo fieldInfo in fieldInfoArr)
            {
                DescriptionAttribute[] attributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attributes.Length == 0)
                    continue;

                string thisDescription = attributes[0].Description;

                if (thisDescription != sUnwanted)
                    descriptions.Add(attributes[0].Description);
            }

            return descriptions.ToArray();
        }
        /// <summary>
        /// A null or empty description is treated as "Unknown", so it returns the member described
        /// "Unknown" if there is one. The Literal check limits matching to the enum's constant
        /// members. The first match is parsed back by name. Both no match and any exception return
        /// null.
        /// </summary>
        public static Enum GetEnumFromDescriptionAttribute(Type enumType, String sDescription)
        {
            Enum eRet = null;
            try
            {
                if (string.IsNullOrEmpty(sDescription))
                    sDescription = "Unknown";

                foreach (FieldInfo fldInfo in enumType.GetFields())
                {
                    DescriptionAttribute[] attributes = (DescriptionAttribute[])fldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

                    if (attributes.Length == 0)
                        continue;

                    if ((fldInfo.Attributes & FieldAttributes.Literal) == FieldAttributes.Literal)
                    {
                        if (attributes[0].Description.Equals(sDescription))
                        {
                            eRet = (Enum)Enum.Parse(enumType, fldInfo.Name);
                            break;
                        }
                    }
                }
            }
            catch (Exception )
            {
                eRet = null;
            }
            return eRet;
        }

        /// <summary>
        /// Enum.IsDefined with a string accepts only an exact, case-sensitive member name, so
        /// numeric strings and comma-joined flag names return false with result left at default. A
        /// non-enum T makes IsDefined throw.
        /// </summary>
        public static bool TryParse<T>(string value, out T result) where T: struct
        {
            result = default(T);
            if (!Enum.IsDefined(typeof(T), value))
                return false;
            result = (T)Enum.Parse(typeof(T), value);
            return true;
        }
    }
}
