using System;
using System.Drawing;

namespace CydaLor
{
    /// <summary>
    /// Helper class to hold column related information to be used
    /// in reporting. Used by the aggregate class - PrinterExporterBase
    /// to setup the headers.
    /// </summary>
    public class ColumnInfo
    {
        string m_header = "";
        /// <summary>
        /// Defaults to StringAlignment.Near, the first enum member, when no alignment is given.
        /// </summary>
        StringAlignment m_alignment;

        /// <summary>
        /// String containing the caption for the header column that
        /// used by the report's headers.
        /// </summary>
        public string Header
        {
            get
            {
                return m_header;
            }
            set
            {
                m_header = value;
            }
        }

        /// <summary>
        /// Sets the alignment to be used when outputing the ColumnInfo::Header
        /// string for the column header.
        /// </summary>
        public StringAlignment Alignment
        {
            get
            {
                return m_alignment;
            }
            set
            {
                m_alignment = value;
            }
        }

        /// <summary>
        /// Default construct.Create a new ColumnInfo class
        /// having emty header and left alignment
        /// </summary>
        public ColumnInfo()
        {

        }

        /// <summary>
        /// Initializes the instance of the class with the value of the ColumnInfo::Header
        /// parameter for setting the initial value of the ColumnInfo::Header property,
        /// </summary>
        /// <param name="header">String containing the wanted value for the 
        /// ColumnInfo::Header property</param>
        public ColumnInfo(string header)
        {
            // Alignment keeps its default of Near with this constructor.
            m_header = header;
        }

        /// <summary>
        /// This constructor initializes the instance of the class with the ColumnInfo::Header
        /// parameter and a string alignment
        /// </summary>
        /// <param name="header">String containing the wanted value for the 
        /// ColumnInfo::Header property</param>
        /// <param name="alignment">alingment value for the column</param>
        public ColumnInfo(string header , StringAlignment alignment)
        {
            m_header = header;
            m_alignment = alignment;
        }
    }
}
