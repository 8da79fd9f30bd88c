using System.Collections.Generic;

namespace TALRARIO
{
    /// <summary>
    /// Section Info
    /// </summary>
    public class SectionInfo
    {
        /// <summary>
        /// Describes one printed section: its fields, a row by column layout, and whether it is
        /// drawn inside a group box.
        /// </summary>
        private string m_strSectionName;
        private List<FieldInfo> m_lstFieldsInfo;
        private int m_nRowCount;
        private int m_nColCount;
        private bool m_bShowGroupBox;

        /// <summary>
        /// Gets or sets the name of the section.
        /// </summary>
        /// <value>The name of the section.</value>
        public string SectionName
        {
            get { return m_strSectionName; }
            set { m_strSectionName = value; }
        }

        /// <summary>
        /// Gets or sets the fields info.
        /// </summary>
        /// <value>The fields info.</value>
        public List<FieldInfo> FieldsInfo
        {
            get { return m_lstFieldsInfo; }
            set { m_lstFieldsInfo = value; }
        }

        /// <summary>
        /// Gets or sets the row count.
        /// </summary>
        /// <value>The row count.</value>
        public int RowCount
        {
            get { return m_nRowCount; }
            set { m_nRowCount = value; }
        }

        /// <summary>
        /// Gets or sets the col count.
        /// </summary>
        /// <value>The col count.</value>
        public int ColCount
        {
            get { return m_nColCount; }
            set { m_nColCount = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show group box].
        /// </summary>
        /// <value><c>true</c> if [show group box]; otherwise, <c>false</c>.</value>
        public bool ShowGroupBox
        {
            get { return m_bShowGroupBox; }
            set { m_bShowGroupBox = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionInfo"/> class.
        /// </summary>
        /// <param name="strSectionName">Name of the STR section.</param>
        /// <param name="nRowCount">The n row count.</param>
        /// <param name="nColCount">The n col count.</param>
        /// <param name="arrFields">The arr fields.</param>
        public SectionInfo(string strSectionName, bool bShowGroupBox, int nRowCount, int nColCount, params FieldInfo[] arrFields)
        {
            InitializeSectionProperties(strSectionName, bShowGroupBox, nRowCount, nColCount, arrFields);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SectionInfo"/> class.
        /// </summary>
        /// <param name="strSectionName">Name of the STR section.</param>
        /// <param name="nRowCount">The n row count.</param>
        /// <param name="nColCount">The n col count.</param>
        /// <param name="arrFields">The arr fields.</param>
        public SectionInfo(string strSectionName,  int nRowCount, int nColCount, params FieldInfo[] arrFields)
        {
            InitializeSectionProperties(strSectionName, true, nRowCount, nColCount, arrFields);
        }

        /// <summary>
        /// Initializes the section properties.
        /// </summary>
        /// <param name="strSectionName">Name of the STR section.</param>
        /// <param name="nRowCount">The n row count.</param>
        /// <param name="nColCount">The n col count.</param>
        /// <param name="arrFields">The arr fields.</param>
        private void InitializeSectionProperties(string strSectionName, bool bShowGroupBox, int nRowCount, int nColCount, params FieldInfo[] arrFields)
        {
            this.SectionName = strSectionName;
            this.FieldsInfo = new List<FieldInfo>(arrFields);
            this.RowCount = nRowCount;
            this.ColCount = nColCount;
            this.ShowGroupBox = bShowGroupBox;
        }
    }
}
