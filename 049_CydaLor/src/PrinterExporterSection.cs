using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing.Printing;

namespace CydaLor
{
    /// <summary>
    /// Represents a section in the document. Multiple sections can
    /// be inserted in the document and each such section should
    /// have related header, headers and aggreated rows.
    /// </summary>
    public class PrinterExporterSection
    {
        string m_sectionHeader = "";
        List<ImageField> m_imageFields = new List<ImageField>();
        List<List<string>> m_lines = new List<List<string>>();
        List<ColumnInfo> m_headers = new List<ColumnInfo>();

        /// <summary>
        /// String containing the section header. 
        /// Section header is displayed in less space than normal
        /// section text line.
        /// </summary>
        public string SectionHeader
        {
            get
            {
                return m_sectionHeader;
            }
            set
            {
                m_sectionHeader = value;
            }
        }

        /// <summary>
        /// List containing the images in the section.
        /// </summary>
        public List<ImageField> ImageFields
        {
            get
            {
                return m_imageFields;
            }
            set
            {
                m_imageFields = value;
            }
        }

        /// <summary>
        /// Vector containing the session lines.
        /// </summary>
        public List<List<string>> Lines
        {
            get
            {
                return m_lines;
            }
            set
            {
                m_lines = value;
            }
        }

        /// <summary>
        /// Used to set the column headers to be used when parsing
        /// the Section::Lines items. String member within ColumnInfo will
        /// set corresponding section lines header entries.
        /// </summary>
        public List<ColumnInfo> Headers
        {
            get
            {
                return m_headers;
            }
            set
            {
                m_headers = value;
            }
        }

        /// <summary>
        /// Default constructor. Creates an object of the class.
        /// </summary>
        public PrinterExporterSection()
        {

        }

        /// <summary>
        /// Adds a line to PrinterExporterSection::Lines member
        /// variable which contains the values to be printed on the
        /// printer, or exported to file.
        /// </summary>
        /// <param name="values">Array if strings containing the values to be printed or exported.</param>
        public void AddLine(params string[] values)
        {
            // Copies the array into a new list, so later changes to the passed array do not affect
            // stored rows.
            Lines.Add(values.ToList());
        }
    }
}
