using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixmebex.HubComms
{
    /// <summary>
    ///     contains the basic and required content to create logging for incoming and out going logs
    ///     this logging is intended to provide diagnostic/evidence/troubleshooting only!
    ///     Can be stand alone - but provides a generic library for multiple links
    /// </summary>
    public abstract class GenericWriter
    {
        #region Static Members

        /// <summary>
        ///     store all intialisations
        /// </summary>
        protected static List<GenericWriter> m_gwList;

        /// <summary>
        ///     flush all outstanding items closing any constructs that require closing (i.e. XML)
        /// </summary>
        public static string[] Flush()
        {
            // Names are collected before closing; only writers with an open file are listed.
            var closedFiles = new List<string>();
            // go through every individual logger
            if (m_gwList != null)
                foreach (var gw in m_gwList)
                    if (gw.IsOpen())
                    {
                        // track any closed file name
                        closedFiles.Add(gw.m_strLogFile);
                        gw.CloseFile();
                    }
            return closedFiles.ToArray();
        }

        /// <summary>
        /// common time source
        /// </summary>
        protected static ITimeProvider m_iTimeProvider;

        /// <summary>
        /// capture the current time (with any override time source)
        /// </summary>
        /// <returns></returns>
        public static DateTime GetNow()
        {
            // UTC unless a time provider is set, which lets tests supply the clock.
            var now = DateTime.UtcNow;
            if (m_iTimeProvider != null)
                now = m_iTimeProvider.UtcNow.DateTime;
            return now;
        }

        /// <summary>
        /// provide and interface type for forcing a provided time (a mock server!)
        /// </summary>
        /// <param name="iDt"></param>
        public static void setDateTimeHandler(ITimeProvider iDt)
        {
            m_iTimeProvider = iDt;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// constructor - maintain the list of all the logging instances
        /// </summary>
        protected GenericWriter()
        {
            // capture this instance for future closing 
            if (m_gwList == null)
                m_gwList = new List<GenericWriter>();
            // Every writer registers in a shared static list so Flush can close all files at once.
            m_gwList.Add(this);
        }

        /// <summary>
        /// remove the instance from the list for flush operations
        /// </summary>
        ~GenericWriter()
        {
            m_gwList.Remove(this);
        }
        #endregion

        #region Protected Variables

        /// <summary>
        ///     log in progress
        /// </summary>
        protected string m_strLogFile;

        /// <summary>
        /// use the divider character for modifying file names
        /// </summary>
        protected bool m_bSplitOnPipe;

        /// <summary>
        ///     type of file to write too
        /// </summary>
        protected EFileType m_type;

        #endregion

        #region Private Variables

        /// <summary>
        ///     text file writer, synchronised for incoming, outgoing or console
        /// </summary>
        private TextWriter m_tw;

        /// <summary>
        ///     binary file writer
        /// </summary>
        private BinaryWriter m_bw;

        /// <summary>
        ///     current length of the log file
        /// </summary>
        private ulong m_nLength;

        /// <summary>
        ///     number of prefix counter increments to add to the front of file
        /// </summary>
        protected uint m_nPrefixCount;
        #endregion

        #region internal methods

        /// <summary>
        ///     close a file down
        /// </summary>
        protected void CloseFile()
        {
            // Close errors are swallowed; clearing a writer to null is what makes IsOpen false.
            try
            {
                // close text writer
                if (m_tw != null)
                {
                    m_tw.Close();
                    m_tw = null;
                }

                // close binary writer
                if (m_bw != null)
                {
                    m_bw.Close();
                    m_bw = null;
                }
            }
            catch (Exception)
            {
                // just ignore any close errors
            }
        }

        /// <summary>
        ///     change the logging type (occurs when format is changing)
        /// </summary>
        /// <param name="type"></param>
        protected void ChangeType(EFileType type)
        {
            // Only the type changes; an already open writer is kept until the file is closed.
            m_type = type;
        }

        /// <summary>
        /// capture the file suffix given the format type
        /// </summary>
        /// <returns></returns>
        protected virtual string GetSuffix()
        {
            // append file type to the front
            var suffix = ".txt";
            // Hex and text logs both use .txt; only binary gets .bin.
            switch (m_type)
            {
                case EFileType.BinaryData:
                    suffix = ".bin";
                    break;
            }

            return suffix;
        }

        /// <summary>
        /// get optional directory name prefixing and also maintain the counter
        /// </summary>
        /// <param name="basePath"></param>
        /// <returns></returns>
        protected virtual string GetPrefix(string basePath="")
        {
            // add prefix
            var prefix = "";
            // A counter of 0 disables the numeric prefix.
            if (m_nPrefixCount > 0)
            {
                // may require scanning directory on when the destination has changed
                // i.e. not currently counting
                if (!string.IsNullOrEmpty(basePath) && m_nPrefixCount == 1)
                    try
                    {
                        // Only at count 1 with a path given is the newest *.bin file by write time
                        // checked, so numbering continues across runs; text and hex logs are not
                        // scanned. Scan errors are ignored and the current count is kept.
                        var d = new DirectoryInfo(basePath);
                        var files = d.GetFiles("*.bin", SearchOption.TopDirectoryOnly);
                        if (files.Length > 0)
                        {
                            // get the last file found
                            var lastFile = files.OrderByDescending(f => f.LastWriteTime).First();
                            // regex to get the first 6 digits
                            if (Regex.IsMatch(lastFile.Name, @"(?<FileCounter>[0-9]{6})_(?<Date>[0-9]{8})_(?<Time>[0-9]{2}\.[0-9]{2})(_.*\.bin)?"))
                            {
                                // The pattern is not anchored, so six digits, '_', eight digits,
                                // '_' and two digit pairs joined by a dot count anywhere in the
                                // name. A newest file starting '000123_' in this form resumes
                                // numbering at 124.
                                var match = Regex.Match(lastFile.Name,
                                    @"(?<FileCounter>[0-9]{6})_(?<Date>[0-9]{8})_(?<Time>[0-9]{2}\.[0-9]{2})(_.*\.bin)?");
                                // A found counter of 9999 or more restarts at 1.
                                if (!string.IsNullOrEmpty(match.Groups["FileCounter"].Value))
                                {
                                    // convert the filecounter to a uint
                                    var fc = Convert.ToUInt32(match.Groups["FileCounter"].Value);
                                    // increment count payload by one
                                    m_nPrefixCount = fc >= 9999 ? 1 : fc + 1;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }

                // Six digits and an underscore: 42 gives '000042_'.
                prefix = m_nPrefixCount.ToString("D6") + "_";
                m_nPrefixCount++;
                // The counter runs from 1 to 9999 and wraps to 1, never to 0, which would turn
                // prefixing off.
                m_nPrefixCount = m_nPrefixCount > 9999 ? 1 : m_nPrefixCount;
            }
            return prefix;
        }

        /// <summary>
        ///     create a writer characteristics
        /// </summary>
        /// <param name="fs"></param>
        protected bool CreateWriter(FileStream fs)
        {
            bool bCreated;
            if (m_type == EFileType.BinaryData)
            {
                m_bw = new BinaryWriter(fs);
                bCreated = m_bw != null;
            }
            else
            {
                TextWriter tw = new StreamWriter(fs);
                // Text writes go through a synchronized wrapper so calls from several threads are
                // serialized.
                m_tw = TextWriter.Synchronized(tw);
                bCreated = m_tw != null;
            }

            // The length counter restarts for each new file.
            m_nLength = 0;
            return bCreated;
        }

        /// <summary>
        /// get the locker for the file type
        /// </summary>
        /// <returns></returns>
        protected object Locker()
        {
            // Returns the writer for the current type, which is null when no such file is open.
            object loc;
            if (m_type == EFileType.BinaryData)
                loc = m_bw;
            else
                loc = m_tw;
            return loc;
        }

        /// <summary>
        /// how many characters have been written to the file
        /// </summary>
        /// <returns></returns>
        public ulong GetLength()
        {
            // Counts bytes for binary writes and string characters for text and hex; newlines
            // added by WriteLine are not counted.
            return m_nLength;
        }

        /// <summary>
        /// determine if the file has been setup for logging
        /// </summary>
        /// <returns></returns>
        public virtual bool IsOpen()
        {
            return m_bw != null || m_tw != null;
        }

        /// <summary>
        ///     write raw bytes to the file
        /// </summary>
        /// <param name="data"></param>
        private void WriteB(byte[] data)
        {
            // Data is dropped silently when no binary file is open.
            if (m_bw == null) return;

            m_bw.Write(data);
            // Flushed after every write so the file is complete up to the last call.
            m_bw.Flush();
            m_nLength += Convert.ToUInt64(data.Length);
        }

        /// <summary>
        /// write string to output file, with or without linefeed (bLF = true/false)
        /// </summary>
        /// <param name="sMsg"></param>
        /// <param name="bLF"></param>
        protected void WriteText(string sMsg, bool bLF=false)
        {
            // Nothing is written when no text file is open.
            if (m_tw == null) return;
            if (bLF)
                m_tw.WriteLine(sMsg);
            else
                m_tw.Write(sMsg);
            m_tw.Flush();
            m_nLength += Convert.ToUInt64(sMsg.Length);
        }

        /// <summary>
        /// write byte data into file
        /// </summary>
        /// <param name="data"></param>
        /// <param name="bLF"></param>
        private void WriteText(byte[] data, bool bLF=false)
        {
            if (m_tw == null) return;
            // ASCII decoding turns bytes above 0x7F into '?'.
            var newString = System.Text.Encoding.ASCII.GetString(data);
            if (bLF)
                m_tw.WriteLine(newString);
            else
                m_tw.Write(newString);
            m_tw.Flush();
            m_nLength += Convert.ToUInt64(newString.Length);
        }

        /// <summary>
        /// geenrate a line of hex data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        private static string GetLineHex(IReadOnlyList<byte> data, int nOffset)
        {
            var newLine = "";
            var charLine = " ";
            // Always 16 bytes per line; missing bytes are padded with spaces so the character
            // column stays aligned. A full line is 66 characters: 49 of hex with a double gap
            // after the eighth byte, then a space and 16 characters.
            for (var i = 0; i < 16; i++)
            {
                string c;
                var o = nOffset + i;
                if (data.Count > o)
                {
                    // lower nibble
                    var j = (byte) (data[o] & 0x0f);
                    // upper nibble
                    var k = (byte) (data[o] >> 4);
                    newLine += string.Format("{0}{1}", "0123456789ABCDEF"[k], "0123456789ABCDEF"[j]);
                    var ch = (char) data[o];
                    // Only letters and digits are shown: 0x41 appears as 'A', a space byte 0x20 as
                    // '.'.
                    c = char.IsLetterOrDigit(ch) ? $"{ch}" : ".";
                }
                else
                {
                    newLine += "  ";
                    c = " ";
                }

                if (i == 7)
                    newLine += "  ";
                else
                    newLine += " ";

                charLine += c;
            }
            newLine += charLine;
            return newLine;
        }

        /// <summary>
        /// break data into lines of hex data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nLen"></param>
        /// <returns></returns>
        public static string[] ConvertToHex(byte[] data, int nLen)
        {
            // Each line starts nLen bytes after the previous one but always shows 16 bytes.
            var lines = new List<string>();
            // get data broken into lines
            for (var i = 0; i < data.Length; i += nLen)
            {
                var newLine = GetLineHex(data, i);
                lines.Add(newLine);
            }
            return lines.ToArray();
        }

        /// <summary>
        /// write hex leading binary data
        /// </summary>
        /// <param name="data"></param>
        private void WriteHex(byte[] data)
        {
            if (m_tw == null) return;
            // get data broken into lines
            for (var i = 0; i < data.Length; i += 16)
            {
                var newLine = GetLineHex(data, i);
                m_tw.WriteLine(newLine);
                m_tw.Flush();
                m_nLength += Convert.ToUInt64(newLine.Length);
            }
        }

        /// <summary>
        ///     write the data to the file in the current file format
        /// </summary>
        /// <param name="data"></param>
        protected virtual void WriteData(byte[] data)
        {
            // Unknown types write nothing.
            switch (m_type)
            {
                case EFileType.BinaryData:
                    WriteB(data);
                    break;
                case EFileType.HexData:
                    WriteHex(data);
                    break;
                case EFileType.TextData:
                    WriteText(data, false);
                    break;
                default:
                    return;
            }
        }
        #endregion
    }
}
