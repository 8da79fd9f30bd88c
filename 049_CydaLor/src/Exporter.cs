using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SyviRix;

namespace CydaLor
{
    public enum ExportDelimeter
    {
        Comma,
        Space,
        Tab
    };

    /// <summary>
    /// Class for exporting user interface views to non-binary files.
    /// Derives from PrinterExporterBase to implement it's base's
    /// virtual method Print to actually export the
    /// contents setup in the base object to the file. 
    /// </summary>
    public class Exporter : PrinterExporterBase
    {
        string m_strExportFilePath;
        ExportDelimeter m_delimeter;

        /// <summary>
        /// Fully qualified path of the file to export to.
        /// </summary>
        public string ExportFilePath
        {
            get
            {
                return m_strExportFilePath;
            }
            set
            {
                m_strExportFilePath = value;
            }
        }

        /// <summary>
        /// Returns the character to use a delimeter between field values.
        /// </summary>
        public ExportDelimeter Delimeter
        {
            get
            {
                return m_delimeter;
            }
            set
            {
                m_delimeter = value;
            }
        }

        /// <summary>
        /// Initializes the instance of the exporter object.
        /// When exporting to a CSV file, the delimeter parameter
        /// will probably be ExportDelimeter.Comma. Using 
        /// ExportDelimeter.Space will export to a plain text
        /// file with each field space-delimited.
        /// </summary>
        /// <param name="strFilePath">String containing a fully qualified path of the file to export to</param>
        /// <param name="delimeter">Character to be used to delimit fields</param>
        public Exporter(string strFilePath, ExportDelimeter delimeter)
        {
            ExportFilePath = strFilePath;
            Delimeter = delimeter;
        }

        /// <summary>
        /// Exports the data setup in base to the file specified in the
        /// file path
        /// </summary>
        /// <param name="strErrMsg">Error message in case exporting fails.</param>
        /// <returns>One of the members of PrinterResult enum.</returns>
        public override PrinterResult Print(ref string strErrMsg)
        {
            // The base call only sets strErrMsg to a "not implemented" text; a successful export
            // returns with that text still in place.
            base.Print(ref strErrMsg);

            // result which will determine if the actual export succeeded
            PrinterResult printerResult = PrinterResult.Success;

            // Only an exact empty string is rejected here; a null path passes this check and
            // reaches Path.GetDirectoryName below.
            if (m_strExportFilePath == string.Empty)
            {
                strErrMsg = LocalizedStrings.GetLocalizedString("MSG_FILE_PATH_EMPTY");
                return PrinterResult.Failure;
            }

            // A bare file name with no folder gives an empty directory name, which
            // Directory.Exists reports as missing, so the export fails rather than writing to the
            // working directory.
            if (!Directory.Exists(Path.GetDirectoryName(m_strExportFilePath)))
            {
                strErrMsg = LocalizedStrings.GetLocalizedString("MSG_FILE_PATH_NOT_EXIST");
                return PrinterResult.Failure;
            }

            string strFilePath = m_strExportFilePath;

            // This value is not used in Print; each section fetches its own delimiter in
            // PrintSection.
            string strDelimeter = GetDelimeterText();

            // value which will be filled later on
            string strBuffer = "";
            //at first, write the title
            //only if there was a title defined
            if (Title != null && Title != "")
            {
                strBuffer = Title + "\r\n";
            }
            //then write the report info
            //only if there was a report info defined
            if (ReportInfo != null && ReportInfo != "")
            {
                strBuffer = strBuffer + ReportInfo + "\r\n";
            }
            //if there was any header or report info 
            //should get two line feeds to create space between 
            //the first section related informations
            if (strBuffer != "")
            {
                // Adds a blank gap after the title and report info; with neither present, nothing
                // is written before the first section.
                strBuffer = strBuffer + "\r\n\r\n";
            }

            try
            {
                FileStream csvFile = new FileStream(strFilePath, FileMode.Create, FileAccess.Write);

                // Encoding.GetBytes for UTF-16 emits no byte order mark, so the file holds raw
                // little-endian UTF-16 without a preamble.
                Encoding encoding = Encoding.Unicode;

                // first write the title and report info which was done above before entering loop.
                csvFile.Write(encoding.GetBytes(strBuffer), 0, encoding.GetByteCount(strBuffer));

                // Each section is preceded by one line break, so sections are separated from the
                // previous content and from each other.
                strBuffer = "\r\n";

                for (int i = 0; i < Sections.Count; i++)
                {
                    csvFile.Write(encoding.GetBytes(strBuffer), 0, encoding.GetByteCount(strBuffer));

                    // A failed section write leaves its message in strErrMsg and marks the
                    // export as failed; the loop continues with the next section.
                    if (!PrintSection(ref csvFile, Sections[i], ref strErrMsg))
                    {
                        printerResult = PrinterResult.Failure;
                    }
                }

                // A null FooterText counts as present here and writes two line breaks; with an
                // empty footer the last buffer is the single "\r\n" left from the section loop.
                if (FooterText != "")
                {
                    strBuffer = "\r\n\r\n" + FooterText;
                }

                try
                {
                    csvFile.Write(encoding.GetBytes(strBuffer), 0, encoding.GetByteCount(strBuffer));
                }
                catch (Exception exp)
                {
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_FAIL_TO_WRITE_REASON") + exp.Message;
                    printerResult = PrinterResult.Failure;
                }
                finally
                {
                    // Open or write failures before this inner try skip it, so the stream is not
                    // closed on those paths; the outer catch returns only exp.Message.
                    if (csvFile != null)
                    {
                        csvFile.Close();
                        csvFile.Dispose();
                    }
                }// end of finally block for csvFile
            }//end of try block
            catch (Exception exp)
            {
                strErrMsg = exp.Message;
                return PrinterResult.Failure;
            }
            return printerResult;
        }


        /// <summary>
        /// Writes one section as: optional header line, a header row, then one line per row. Every
        /// field, including the last, is followed by the delimiter, so a row of "a","b" with commas
        /// becomes "a,b,".
        /// </summary>
        private bool PrintSection(ref FileStream csvFile, PrinterExporterSection section, ref string strErrMsg)
        {
            string strDelimeter = GetDelimeterText();
            string strBuffer = "";
            
            if (section.SectionHeader != "")
            {
                strBuffer = strBuffer + section.SectionHeader + "\r\n";
            }

            //initialize the headerFile string
            foreach (ColumnInfo header in section.Headers)
            {
                strBuffer = strBuffer + header.Header;
                strBuffer = strBuffer + strDelimeter;
            }
            // Each row starts with a line break, so the header row ends without one when there are
            // no rows.
            foreach (List<string> items in section.Lines)
            {
                strBuffer = strBuffer + "\r\n";
                for (int i = 0; i < items.Count; i++)
                {
                    strBuffer = strBuffer + items[i];
                    strBuffer = strBuffer + strDelimeter;
                }
            }
            // finally write the buffer to the csv file
            try
            {
                Encoding encoding = Encoding.Unicode;
                csvFile.Write(encoding.GetBytes(strBuffer), 0, encoding.GetByteCount(strBuffer));
            }
            catch (Exception exp)
            {
                strErrMsg = LocalizedStrings.GetLocalizedString("MSG_FAIL_TO_WRITE_REASON") + exp.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the string version of the member of ExportDelimeter
        /// selected in the property m_delimeter.
        /// </summary>
        /// <returns>String containing the actual character selected as the delimeter</returns>
        string GetDelimeterText()
        {
            switch (m_delimeter)
            {
                case ExportDelimeter.Comma:
                    {
                        return ",";
                    }
                case ExportDelimeter.Space:
                    {
                        return " ";
                    }
                case ExportDelimeter.Tab:
                    {
                        return "\t";
                    }
                // Any value outside the enum falls back to a comma.
                default:
                    {
                        return ",";
                    }
            }
        }
    }
}
