/*
 * Describes one input field of a sectioned editor screen: its caption, field kind, grid row and
 * column, the data field it binds to, an optional list of drop-down options, numeric bounds, a
 * ghosted flag and an optional callback for a changed drop-down choice. Every constructor routes
 * into InitializeProperties, and each one fills the values it does not take with the same
 * defaults: caption shown, minimum 0, maximum double.MaxValue and not ghosted. The constructor
 * that takes four arguments chains to the six-argument one, placing the field in column 0 with no
 * options.
 */
using System;
using CommonUtils;


namespace TALRARIO
{
    public class FieldInfo
    {
        #region Fields

        private string m_strCaption;
        private MthFieldEnum m_eType;
        private int m_nRow;
        private int m_nCol;
        private string m_strDataFieldName;
        /// <summary>
        /// May be null, as in the four-argument constructor, so readers must check it before
        /// enumerating options.
        /// </summary>
        private DropListOption[] m_arrOptions;
        private bool m_bShowCaption;
        /// <summary>
        /// Left at its default of 0 unless a constructor taking minValue supplies one.
        /// </summary>
        private double m_minValue;
        /// <summary>
        /// double.MaxValue acts as "no upper bound"; every constructor without a maxValue passes
        /// that same value again.
        /// </summary>
        private double m_maxValue = Double.MaxValue;
        private bool m_bIsGhosted;


        #endregion

        #region Properties

        public string Caption
        {
            get
            {
                return m_strCaption;
            }
            set
            {
                m_strCaption = value;
            }
        }

        internal MthFieldEnum FieldType
        {
            get
            {
                return m_eType;
            }
            set
            {
                m_eType = value;
            }
        }

        public int Row
        {
            get
            {
                return m_nRow;
            }
            set
            {
                m_nRow = value;
            }
        }

        public int Col
        {
            get
            {
                return m_nCol;
            }
            set
            {
                m_nCol = value;
            }
        }

        public string DataFieldName
        {
            get
            {
                return m_strDataFieldName;
            }
            set
            {
                m_strDataFieldName = value;
            }
        }

        public DropListOption[] Options
        {
            get
            {
                return m_arrOptions;
            }
            set
            {
                m_arrOptions = value;
            }
        }

        public bool ShowCaption
        {
            get
            {
                return m_bShowCaption;
            }
            set
            {
                m_bShowCaption = value;
            }
        }

        public double MinValue
        {
            get
            {
                return m_minValue;
            }
            set
            {
                m_minValue = value;
            }
        }

        public double MaxValue
        {
            get
            {
                return m_maxValue;
            }
            set
            {
                m_maxValue = value;
            }
        }

        public bool IsGhosted
        {
            get
            {
                return m_bIsGhosted; ;
            }
            set
            {
                if (m_bIsGhosted != value)
                {
                    m_bIsGhosted = value;
                }
            }
        }

        /// <summary>
        /// Stays null unless set through the property or the constructor that takes a delegate, so
        /// callers must check it before invoking it.
        /// </summary>
        private __OnDropOptionChanged m__OnDropOptionChanged;
        public __OnDropOptionChanged OnDropOptionChanged
        {
            get
            {
                return m__OnDropOptionChanged;
            }
            set
            {
                m__OnDropOptionChanged = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Builds a field that can be ghosted; minimum and maximum get the default 0 and
        /// double.MaxValue.
        /// </summary>
        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, bool bShowCaption, bool bGhosted)
        {
            InitializeProperties(strCaption, strDataFieldName, eType,
                                    nRow, nCol, arrOptions, true, 0, double.MaxValue, bGhosted);
        }
        /// <summary>
        /// Only this overload lets the caller set both caption visibility and numeric bounds
        /// together.
        /// </summary>
        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, bool bShowCaption, double minValue, double maxValue)
        {
            InitializeProperties(strCaption, strDataFieldName, eType,
                                    nRow, nCol, arrOptions, bShowCaption, minValue, maxValue, false);
        }

        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, bool bShowCaption)
        {
            InitializeProperties(strCaption, strDataFieldName, eType, 
                                    nRow , nCol, arrOptions, bShowCaption, 0, double.MaxValue, false);
        }

        /// <summary>
        /// Assigns the callback after InitializeProperties, because that method does not touch it;
        /// other values use the defaults, for example caption shown and range 0 to double.MaxValue.
        /// </summary>
        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, __OnDropOptionChanged delegate__OnDropOptionChanged)
        {
            InitializeProperties(strCaption, strDataFieldName, eType,
                                    nRow, nCol, arrOptions, true, 0, double.MaxValue, false);
            m__OnDropOptionChanged = delegate__OnDropOptionChanged;
        }

        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions)
        {
            InitializeProperties(strCaption, strDataFieldName, eType, nRow, nCol, arrOptions, true, 0, double.MaxValue, false);
        }

        /// <summary>
        /// Range example: passing 1 and 10 gives MinValue 1 and MaxValue 10, while the caption
        /// stays shown and the field is not ghosted.
        /// </summary>
        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, double minValue, double maxValue)
        {
            InitializeProperties(strCaption, strDataFieldName, eType, nRow, nCol, arrOptions, true, minValue, maxValue, false);
        }

        /// <summary>
        /// A field in the first column with no options (ControlPeakSettings).
        /// </summary>
        internal FieldInfo(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow)
            : this(strCaption, strDataFieldName, eType, nRow, 0, null)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs every assignment through the public setters, so any logic later added to a setter
        /// also applies at construction; it does not touch the drop-option callback.
        /// </summary>
        private void InitializeProperties(string strCaption, string strDataFieldName, MthFieldEnum eType, int nRow, int nCol, DropListOption[] arrOptions, bool bShowCaption, double minValue, double maxValue, bool bGhosted)
        {
            Caption = strCaption;
            FieldType = eType;
            Row = nRow;
            Col = nCol;
            DataFieldName = strDataFieldName;
            Options = arrOptions;
            ShowCaption = bShowCaption;
            MinValue = minValue;
            MaxValue = maxValue;
            IsGhosted = bGhosted;

        }

        #endregion

        #region Delegates
        /// <summary>
        /// Signature for the callback held in OnDropOptionChanged: the sender plus the selected
        /// data as an untyped object that the handler must cast.
        /// </summary>
        public delegate void __OnDropOptionChanged(object sender, object selData);
        #endregion
    }
}
