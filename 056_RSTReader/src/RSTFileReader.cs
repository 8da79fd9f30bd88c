using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using FileDbHandler;

namespace RSTReader
{
    /// <summary>
    /// Reads and writes RST result files. The file is text: each section starts with its name on
    /// a line of its own ("[RST]", "[Sample Table]", "[Method.Channel_1]" ...), followed by one
    /// "Key=Value" line per field value. Raw signal data is written under an empty key as 8 hex
    /// characters per sample: the IEEE single precision value, low byte first.
    /// </summary>
    public static class RSTFileReader
    {
        /// <summary>
        /// Reads the file into the header, sample table, method and results. Returns false, with
        /// rstData null, when the file can't be read.
        /// </summary>
        public static bool Read(string filePath, out RSTData rstData)
        {
            rstData = null;
            try
            {
                List<RSTSection> sections = ReadSections(filePath);
                rstData = new RSTData(sections);
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Add("RST Read:: " + filePath + " " + ex.Message);
                rstData = null;
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the sections from the data and writes them to the file. Progress and errors go
        /// to the log file when one is named.
        /// </summary>
        public static bool Write(string filePath, RSTData rstData, string logFilePath)
        {
            TextFile log = string.IsNullOrEmpty(logFilePath) ? null : new TextFile(logFilePath);
            try
            {
                if (log != null) log.AddLine("Writing RST file " + filePath);
                rstData.PrepareSections();
                WriteSections(filePath, rstData.RSTSections);
                if (log != null) log.AddLine("RST file written, " + rstData.RSTSections.Count + " sections");
                return true;
            }
            catch (Exception ex)
            {
                if (log != null) log.AddLine("RST write failed: " + ex.Message);
                DebugLog.Add("RST Write:: " + filePath + " " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Splits the file into sections and fields; lines before the first section are ignored.
        /// </summary>
        public static List<RSTSection> ReadSections(string filePath)
        {
            List<RSTSection> sections = new List<RSTSection>();
            RSTSection current = null;
            foreach (string rawLine in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                string line = rawLine.TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                int nEquals = line.IndexOf('=');
                string trimmed = line.Trim();
                if (nEquals < 0 && trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                {
                    current = new RSTSection(trimmed);
                    sections.Add(current);
                    continue;
                }
                if (current == null)
                {
                    continue;
                }
                RSTField field = new RSTField();
                if (nEquals < 0)
                {
                    // A line without a key holds data only (raw signal continuation).
                    field.Key = "";
                    field.Values.Add(line.Trim());
                }
                else
                {
                    field.Key = line.Substring(0, nEquals).Trim();
                    field.Values.Add(line.Substring(nEquals + 1));
                }
                current.RstFields.Add(field);
            }
            return sections;
        }

        public static void WriteSections(string filePath, List<RSTSection> sections)
        {
            StringBuilder text = new StringBuilder();
            foreach (RSTSection section in sections)
            {
                text.AppendLine(section.SectionName);
                foreach (RSTField field in section.RstFields)
                {
                    foreach (string value in field.Values)
                    {
                        text.Append(field.Key).Append('=').AppendLine(value);
                    }
                }
                text.AppendLine();
            }
            File.WriteAllText(filePath, text.ToString(), new UTF8Encoding(false));
        }

        /// <summary>
        /// 8 hex characters, low byte first, to the single precision value they hold:
        /// "0000803F" is 1.0.
        /// </summary>
        public static double DecodeHexBytes(string hex)
        {
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// The value as a single precision number in 8 hex characters, low byte first.
        /// </summary>
        public static string GetHexString(double value)
        {
            byte[] bytes = BitConverter.GetBytes((float)value);
            if (!BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            StringBuilder hex = new StringBuilder(8);
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString("X2"));
            }
            return hex.ToString();
        }
    }
}
