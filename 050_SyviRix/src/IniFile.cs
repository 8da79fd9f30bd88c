using System;
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace SyviRix
{
    /// <summary>
    /// Managed replacement for the Win32 private profile (INI) calls, read and written through
    /// the ini-parser package. Section and key names are case-insensitive; a missing file reads as
    /// empty.
    /// </summary>
    public static class IniFile
    {
        private static FileIniDataParser CreateParser()
        {
            FileIniDataParser parser = new FileIniDataParser();
            parser.Parser.Configuration.CaseInsensitive = true;
            parser.Parser.Configuration.SkipInvalidLines = true;
            parser.Parser.Configuration.AllowDuplicateKeys = true;
            parser.Parser.Configuration.AllowDuplicateSections = true;
            parser.Parser.Configuration.CommentString = ";";
            return parser;
        }

        private static IniData Load(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return null;
            }
            return CreateParser().ReadFile(filePath);
        }

        // The value of the key, or null when the file, the section or the key is missing.
        public static string ReadValue(string section, string key, string filePath)
        {
            IniData data = Load(filePath);
            if (data == null || !data.Sections.ContainsSection(section) || !data[section].ContainsKey(key))
            {
                return null;
            }
            return data[section][key];
        }

        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = ReadValue(section, key, filePath) ?? def ?? string.Empty;
            if (value.Length > size - 1)
            {
                value = value.Substring(0, size - 1);
            }
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }

        // A missing key gives the default; a value that does not start with a number gives 0.
        public static uint GetPrivateProfileInt(string section, string key, int def, string filePath)
        {
            string value = ReadValue(section, key, filePath);
            if (value == null)
            {
                return (uint)def;
            }
            value = value.Trim();
            int end = (value.StartsWith("-") || value.StartsWith("+")) ? 1 : 0;
            while (end < value.Length && char.IsDigit(value[end]))
            {
                end++;
            }
            int result;
            return int.TryParse(value.Substring(0, end), out result) ? (uint)result : 0;
        }

        // A null value removes the key, a null key removes the section.
        public static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            try
            {
                IniData data = Load(filePath) ?? new IniData();
                if (key == null)
                {
                    data.Sections.RemoveSection(section);
                }
                else if (val == null)
                {
                    if (data.Sections.ContainsSection(section))
                    {
                        data[section].RemoveKey(key);
                    }
                }
                else
                {
                    if (!data.Sections.ContainsSection(section))
                    {
                        data.Sections.AddSection(section);
                    }
                    data[section][key] = val;
                }
                CreateParser().WriteFile(filePath, data);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
