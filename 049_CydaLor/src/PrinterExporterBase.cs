using System;
using System.Collections.Generic;
using System.Linq;
using SyviRix;


namespace CydaLor
{
  /// <summary>
  /// Base class for printer and exporter helper classes.
  /// Each class can define multiple sections, and within each section,
  /// there can be multiple lines.
  /// Each line can be vector of variable lenght.
  /// </summary>
    public class PrinterExporterBase
    {
        string m_title;
        string m_reportInfo;
        string m_footerText;
        List<PrinterExporterSection> m_sections = new List<PrinterExporterSection> ();

        /// <summary>
        /// Maintains a single title in the document per instance. Since not all types of exporting
        /// allow title (ex. CSV file),  it does not make sense to allow multiple titles.
        /// </summary>
        public string Title
        {
            get
            {
                return m_title;
            }
            set
            {
                m_title = value;
            }
        }

        /// <summary>
        /// Maintains a single report info in the document per instance. Since not all types of exporting
        /// allow report info(ex. CSV file),  it does not make sense to allow multiple report info.
        /// </summary>
        public string ReportInfo
        {
            get
            {
                return m_reportInfo;
            }
            set
            {
                m_reportInfo = value;
            }
        }

        /// <summary>
        /// Maintains a single footer text in the document per instance. Since not all types of exporting
        /// allow footer text (ex. CSV file),  it does not make sense to allow multiple footer texts.
        /// </summary>
        public string FooterText
        {
            get
            {
                return m_footerText;
            }
            set
            {
                m_footerText = value;
            }
        }

        /// <summary>
        /// A property which toggles the printing of the operator
        /// signature. This property makes it possible to opt out
        /// of printing of operator.
        /// </summary>
        public bool IncludeOperator { get; set; }

        /// <summary>
        /// Collection of images to be printed on the printer.
        /// Calls the corresponding method of the PrinterExporterSection
        /// object returned by the last Sections item.
        /// </summary>
        public List<ImageField> ImageFields
        {
            get
            {
                return GetLastSection().ImageFields;
            }
        }

        /// <summary>
        /// Collection of lines to be printed on the printer.
        /// Calls the corresponding method of the PrinterExporterSection
        /// object returned by the last Sections item.
        /// </summary>
        public List<List<string>> Lines
        {
            get
            {
                return GetLastSection().Lines;
            }
        }

        /// <summary>
        /// Collection of header for the columns within the section.
        /// Calls the corresponding method of the PrinterExporterSection
        /// object returned by the last Sections item.
        /// </summary>
        public List<ColumnInfo> Headers
        {
            get
            {
                return GetLastSection().Headers;
            }
        }

        /// <summary>
        /// The collection of sections in the document.
        /// </summary>
        public List<PrinterExporterSection> Sections
        {
            get
            {
                return m_sections;
            }
            set
            {
                m_sections = value;
            }
        }

        /// <summary>
        /// Adds document supporting information string.
        /// </summary>
        public string SupportingInfo { get; set; } = string.Empty;

        /// <summary>
        /// Default constructor. Creates an object of the class.
        /// Adds a new section in the document, and works with the
        /// newly added section object.
        /// </summary>
        public PrinterExporterBase()
        {
            // Guarantees a starting section so AddLine, Headers and the other convenience members
            // work right after construction.
            m_sections.Add(new PrinterExporterSection());
        }

        /// <summary>
        /// Virtual method to be overridden by the derived class to either
        /// print or export the document.
        /// </summary>
        /// <param name="strErrMsg">Error message in case of failure.</param>
        /// <returns>One of the PrinterResult members.</returns>
        public virtual PrinterResult Print(ref string strErrMsg)
        {
            strErrMsg = LocalizedStrings.GetLocalizedString("MSG_NOT_IMPLEMENTED");
            return PrinterResult.Success;
        }

        /// <summary>
        /// Facility method to call the PrinterExporterSection::AddLine method
        /// from the last Sections item.
        /// </summary>
        /// <param name="values">Collection of string giving the actual data to push into the document.</param>
        public void AddLine(params string[] values)
        {
            GetLastSection().AddLine(values);
        }

        /// <summary>
        /// Sets the PrinterExporterSection::SectionHeader property
        /// from the last Sections item.
        /// </summary>
        /// <param name="header">String containing the section header.</param>
        public void SetSectionHeader(string header)
        {
            GetLastSection().SectionHeader = header;
        }

        /// <summary>
        /// Returns the last PrinterExporterSection object from document's Sections member variable.
        /// </summary>
        /// <returns>The last section, or null if there are no sections.</returns>
        PrinterExporterSection GetLastSection()
        {
            int lastIndex = m_sections.Count - 1;
            if (lastIndex < 0)
            {
                return null;
            }
            return m_sections[lastIndex];
        }
    }
}
