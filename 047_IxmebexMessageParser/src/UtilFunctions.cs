/*
 * Static helpers for the parsers. They join nested lists into strings, cut and copy byte slices,
 * and render byte slices as text by format name; BIST_BinParser uses this rendering. They also
 * format numbers with fixed digit counts and turn hex strings into bytes.
 */
using Ixmebex.A5Wrapper;
using Ixmebex.HubHelper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixmebex.CustomExtension;

namespace Ixmebex.MessageParser
{
    public static class UtilFunctions
    {
        public static string ArrayToString(IList array)
        {
            return ArrayToString(array, Environment.NewLine);
        }

        /// <summary>
        /// Nested lists are flattened recursively using the same delimiter, and null elements add
        /// nothing but still get a delimiter after them. For example, [1, [2, 3], null] joined with
        /// a comma gives 1,2,3, and an empty list gives an empty string.
        /// </summary>
        public static string ArrayToString(IList array, string delimeter)
        {
            var str = "";
            for (var i = 0; i < array.Count; ++i)
            {
                if (array[i] is IList list)
                {
                    str += ArrayToString(list, delimeter);
                }
                else
                {
                    str += array[i]?.ToString();
                }

                if (i != array.Count - 1)
                {
                    str += delimeter;
                }
            }
            return str;
        }

        public static string ArrayToStringGeneric<T>(IList<T> array)
        {
            return ArrayToStringGeneric(array, Environment.NewLine);
        }

        /// <summary>
        /// Works like ArrayToString, but each element is added by string concatenation, and nested
        /// lists are handed to the non-generic version.
        /// </summary>
        public static string ArrayToStringGeneric<T>(IList<T> array, string delimeter)
        {
            var str = "";
            for (var i = 0; i < array.Count; ++i)
            {
                if (array[i] is IList list)
                {
                    str += ArrayToString(list, delimeter);
                }
                else
                {
                    str += array[i];
                }
                if (i != array.Count - 1)
                {
                    str += delimeter;
                }
            }
            return str;
        }

        public static List<byte> ByteArrayToList(this byte[] bData, int start, int length)
        {
            // Returns null when the slice would run past the array. For example, a length of 10
            // with start 6 and length 6 fails. A negative start that passes this check fails in
            // Array.Copy and returns null through the catch.
            if (bData.Length < start + length) return null;
            try
            {
                var lbData = new List<byte>(length);
                var newdata = new byte[length];
                Array.Copy(bData, start, newdata, 0, length);
                lbData.AddRange(newdata);
                return lbData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The low six bytes as an unsigned little-endian value (HelperFunctions.GetUInt48).
        /// </summary>
        public static ulong GetUInt48(this List<byte> bytes)
        {
            return HelperFunctions.GetUInt48(bytes);
        }

        public static byte[] GetArraySubsection(byte[] bData, int start, int length)
        {
            // There is no bounds check, so Array.Copy throws when the range leaves bData.
            var newdata = new byte[length];
            Array.Copy(bData, start, newdata, 0, length);
            return newdata;
        }

        /// <summary>
        /// Marks every parameter slot as set, whether or not it holds a value.
        /// </summary>
        public static void SetAllTrue(TelegramParser tp)
        {
            foreach (var param in tp.ParamList)
            {
                param.m_bSet = true;
            }
        }

        public static string DecodeHelper(this List<byte> lbData, string format, double scale = 1, bool bUseScale = false)
        {
            // The format name is matched case-insensitively, and an unknown name returns null. The
            // scale is applied only when bUseScale is true. For example, int32 bytes 10 27 00 00
            // with scale 0.1 give 1000 on little-endian hardware.
            switch (format.ToLower())
            {
                case "uint64":

                    if (bUseScale)
                    {
                        // Scaled results always use the invariant culture, while unscaled integers
                        // use the current culture's default formatting.
                        return (HelperFunctions.GetUInt64(lbData) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return HelperFunctions.GetUInt64(lbData).ToString();
                    }
                case "uint48":
                    if (bUseScale)
                    {
                        return (HelperFunctions.GetUInt48(lbData) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return HelperFunctions.GetUInt48(lbData).ToString();
                    }
                case "int32":
                    if (bUseScale)
                    {
                        return ((BitConverter.ToInt32(lbData.ToArray(), 0)) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (BitConverter.ToInt32(lbData.ToArray(), 0)).ToString();
                    }
                case "uint16":
                    if (bUseScale)
                    {
                        return ((HelperFunctions.GetUInt16(lbData[0], lbData[1])) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (HelperFunctions.GetUInt16(lbData[0], lbData[1])).ToString();
                    }
                case "int16":
                    if (bUseScale)
                    {
                        return ((HelperFunctions.GetInt16(lbData[0], lbData[1])) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (HelperFunctions.GetInt16(lbData[0], lbData[1])).ToString();
                    }
                case "float32":
                    if (bUseScale)
                    {
                        return ((BitConverter.ToSingle(lbData.ToArray(), 0)) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (BitConverter.ToSingle(lbData.ToArray(), 0)).ToString(CultureInfo.InvariantCulture);
                    }
                case "float64":
                    if (bUseScale)
                    {
                        return ((BitConverter.ToDouble(lbData.ToArray(), 0)) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (BitConverter.ToDouble(lbData.ToArray(), 0)).ToString(CultureInfo.InvariantCulture);
                    }
                case "uint24":
                    if (bUseScale)
                    {
                        return ((HelperFunctions.GetUInt24(lbData)) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (HelperFunctions.GetUInt24(lbData)).ToString();
                    }
                case "uint8":
                    if (bUseScale)
                    {
                        return ((lbData[0]) * scale).ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        return (lbData[0]).ToString();
                    }
                case "byte[]":
                    // The bytes are read as ASCII text without checking their length.
                    return Encoding.ASCII.GetString(lbData.ToArray());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Produces a sign, a zero-padded integer part, then a fractional part with a fixed number
        /// of digits. For example, -3.14159 with 3 and 2 rounds to -3.14, giving -003 and 0.14,
        /// which trimmed to .14 yields -003.14. If either count is zero or negative, the result is
        /// an empty string.
        /// </summary>
        public static string FixFormat(double number, int beforePointCount, int afterPointCount)
        {
            if (afterPointCount > 0 && beforePointCount > 0)
            {
                var beforeform = "D" + beforePointCount;
                var afterform = "{0:F" + afterPointCount + "}";
                // Math.Round accepts at most 15 decimals, hence the Math.Min. Rounding first lets
                // 2.999 with two decimals carry into the integer part as 003.00.
                number = Math.Round(number, Math.Min(afterPointCount, 15), MidpointRounding.AwayFromZero);
                var intpart = (int)number;
                var absIntPart = Math.Abs(intpart);
                var intstring = intpart.ToString(beforeform);
                var floatpart = Math.Abs(number) - absIntPart;
                var floatstring = string.Format(afterform, floatpart);
                // This drops the leading 0 of the fraction and keeps the current culture's decimal
                // separator.
                floatstring = floatstring.Remove(0, 1);
                return intstring + floatstring;
            }

            return "";
        }

        /// <summary>
        /// Turns each pair of hex characters into one byte, so 0A1f gives 0x0A 0x1F; an odd-length
        /// string throws on its last, incomplete pair.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            return Enumerable.Range(0, hex.Length)
                .Where(x => x % 2 == 0)
                .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                .ToArray();
        }
    }
}
