/*
 * Lays out one section of the editor as a grid of field controls. Assigning SectionInfo rebuilds
 * the grid's columns and rows and creates one ControlEdtMthField per FieldInfo in m_ItemList. The
 * controls only enter the grid when the Loaded event fires. Assigning DataSource hands the data
 * object to the controls that exist at that moment, so SectionInfo must be set first. The change
 * check, save and clear-dirty methods fan out over the same list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;

namespace TALRARIO
{
    public partial class UserControlEditorMethodAnaSection : UserControl
    {
        #region Fields

        /// <summary>
        /// Get add method screen fields per each section.
        /// </summary>
        private SectionInfo m_sectionInfo;

        /// <summary>
        /// Get add method screen fields.
        /// </summary>
        private List<ControlEdtMthField> m_ItemList;

        /// <summary>
        /// Item data source passed on to the field controls.
        /// </summary>
        private OIC3700Data m_objDataSource;

        #endregion

        #region Properties

        // Define a SectionInfo data type for this control.
        internal SectionInfo SectionInfo
        {
            get
            {
                return m_sectionInfo;
            }
            set
            {
                m_sectionInfo = value;
                // Rebuilds the layout as soon as the section is assigned.
                SetInfo();
            }
        }

        public int ColCount
        {
            get
            {
                // Throws if read before SectionInfo is assigned, since m_sectionInfo is still
                // null.
                return m_sectionInfo.ColCount;
            }
        }

        public int RowCount
        {
            get
            {
                return m_sectionInfo.RowCount;
            }
        }

        public List<ControlEdtMthField> ItemList
        {
            get
            {
                return m_ItemList;
            }
            set
            {
                m_ItemList = value;
            }
        }

        public OIC3700Data DataSource
        {
            set
            {
                m_objDataSource = value;

                // Reaches only controls already in m_ItemList; controls created by a later
                // SectionInfo assignment get no data source unless DataSource is set again.
                UpdateDataSourceToChildren();
            }
            get
            {
                return m_objDataSource;
            }
        }

        #endregion

        #region Constructor


        public UserControlEditorMethodAnaSection()
        {
            InitializeComponent();

            Loaded += UserControlEditorMethodAnaSection_Loaded;

            // Create ItemList list.
            ItemList = new List<ControlEdtMthField>();
        }

        #endregion

        #region Methods
        protected void SetInfo()
        {
            // Controls are appended to the existing list, which this method does not clear, so
            // each assignment adds one control per field.
            SectionInfo objSectionInfo = SectionInfo;

            CreateCols();
            CreateRows();
            ControlEdtMthField objControl;
            foreach (FieldInfo objInfo in objSectionInfo.FieldsInfo)
            {
                objControl = new ControlEdtMthField();
                objControl.FieldInfo = objInfo;
                // NaN width lets WPF size the control to its grid cell rather than to a fixed
                // width.
                objControl.Width = double.NaN;
                m_ItemList.Add(objControl);
            }
        }

        private void UserControlEditorMethodAnaSection_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example when the control is re-added to the
            // visual tree, so UpdateItems starts by clearing the grid.
            this.UpdateItems();
        }

        private void CreateRows()
        {
            gridMain.RowDefinitions.Clear();
            int nCount = RowCount;
            RowDefinition objDefinition;
            for (int i = 0; i < nCount; i++)
            {
                objDefinition = new RowDefinition();
                // Auto height makes each row as tall as its tallest field control.
                objDefinition.Height = new GridLength(1, GridUnitType.Auto);
                gridMain.RowDefinitions.Add(objDefinition);
            }
        }

        private void CreateCols()
        {
            ColumnDefinition objColumn;

            int nCount = ColCount;
            gridMain.ColumnDefinitions.Clear();
            for (int i = 0; i < nCount; i++)
            {
                objColumn = new ColumnDefinition();
                // Star widths share the width equally: with 3 columns each gets one third.
                objColumn.Width = new GridLength(1, GridUnitType.Star);
                gridMain.ColumnDefinitions.Add(objColumn);
            }
        }

        private void UpdateItems()
        {
            // Clearing first is needed because a WPF element can have only one parent, and adding
            // the same control to Children again would throw.
            gridMain.Children.Clear();

            foreach (ControlEdtMthField objParamField in m_ItemList)
            {
                // To show the name of the Section.
                if (SectionInfo.ShowGroupBox == true)
                {
                    grpbxSection.Header = SectionInfo.SectionName;
                    grpbxSection.BorderThickness = new Thickness(1.5);
                    grpbxSection.Margin = new Thickness(4);
                    grpbxSection.Padding = new Thickness(4);
                    brdLoopSize.BorderThickness = new Thickness(0);
                    gridMain.Visibility = Visibility.Visible;
                }
                else if (SectionInfo.ShowGroupBox == false)
                {
                    brdLoopSize.BorderThickness = new Thickness(1);
                    brdLoopSize.Margin = new Thickness(1);
                    brdLoopSize.Padding = new Thickness(3);
                    grpbxSection.BorderThickness = new Thickness(0);
                    gridMain.Visibility = Visibility.Visible;
                }
                gridMain.Children.Add(objParamField);
            }
        }

        private void UpdateDataSourceToChildren()
        {
            foreach (ControlEdtMthField objControl in m_ItemList)
            {
                objControl.DataSource = DataSource;
            }
        }

        public bool IsDataChanged()
        {
            foreach (ControlEdtMthField objControl in m_ItemList)
            {
                // Stops at the first changed control; an empty list reports no change.
                if(objControl.IsDataChanged()) return true;
            }

            return false;
        }

        /// <summary>
        /// Saves in list order and returns false at the first control that fails, leaving the
        /// earlier controls already saved; strErrMsg is passed by reference to each control so it
        /// can set the message; an empty list returns true.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            foreach (ControlEdtMthField objControl in m_ItemList)
            {
                if (objControl.SaveToDataSource(ref strErrMsg) == false)
                {
                    return false;
                }
            }
            return true;
        }

        public void ClearDirty()
        {
            foreach (ControlEdtMthField objControl in m_ItemList)
            {
                objControl.ClearDirty();
            }
        }

        #endregion
    }
}
