/*
 * Edits the curve-fitting settings of an RSTMethodCalibration with a drop list of fitting methods
 * and three checkboxes. Assigning DataSource copies its values into the controls, and
 * SaveToDataSource copies them back by turning the selected list index into a fitting-method
 * value. Save wraps that step with a success or error message and then clears the dirty state of
 * the section editors. IsDataChanged compares the controls with the source, then asks each section
 * editor built by CreateFields, and those editors sit in a static array shared by every instance.
 */
using System;
using System.Windows.Controls;
using SyviRix;
using CommonUtils;
using RSTReader;

namespace TALRARIO
{
    using static RSTReader.ACA3700MethodData;
    /// <summary>
    /// Interaction logic for UCCalibCurveFitting.xaml
    /// </summary>

    public partial class UCCalibCurveFitting : UserControl
    {
        /// <summary>
        /// Set once CreateFields has run, so later calls return without rebuilding the section
        /// editors.
        /// </summary>
        private bool m_bSectionCreated = false;
        private UserControlEditorMethodAnaSection mthSection;

        /// <summary>
        /// Describes one section of four fields, each with a data field name and a row from 0 to 3;
        /// CreateFields makes one section editor per entry.
        /// </summary>
        private static SectionInfo[] m_arrSectionsInfo = {
		    new SectionInfo("Calibration Curve Fitting", 4, 1, new FieldInfo[]{
            new FieldInfo(TALRARIO.Properties.Resources.CurveFittings,  "CurveFittings", MthFieldEnum.DropList, 0, 0, ACA3700MethodData.CurveFittingOptions),
            new FieldInfo(TALRARIO.Properties.Resources.IsLogarithmic,  "IsLogarithmic", MthFieldEnum.CheckBox, 1, 0, null),
            new FieldInfo(TALRARIO.Properties.Resources.IsCalibPoint, "IsCalibPoint", MthFieldEnum.CheckBox, 2, 0, null),
            new FieldInfo(TALRARIO.Properties.Resources.IsExcludeOutlier, "IsExcludeOutlier", MthFieldEnum.CheckBox, 3, 0, null),
        })
        };

        /// <summary>
        /// Static, so the editors one instance builds are the ones IsDataChanged, ClearDirty and
        /// FindField use in every instance; null until CreateFields runs.
        /// </summary>
        private static UserControlEditorMethodAnaSection[] m_arrSections;

        private RSTMethodCalibration m_DataSource = null;

        /// <summary>
        /// Setting this reloads the controls at once; setting null leaves them as they are, since
        /// SetDataSource returns early.
        /// </summary>
        public RSTMethodCalibration DataSource {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                SetDataSource();

            }
        }

        private bool m_isReadOnly = false;
        /// <summary>
        /// The combo box and the calibration-point checkbox stay visible whatever this is set to.
        /// </summary>
        public bool IsReadOnly {
            get { return m_isReadOnly; }
            set
            {
                m_isReadOnly = value;
                OnReadOnlyChanged();
            }
        }

        public UCCalibCurveFitting()
        {
            InitializeComponent();

            gbCurveFitting.Header = LocalizedStrings.GetLocalizedString("IDS_CURVE_FITTING");
            tbFittingMethod.Text = LocalizedStrings.GetLocalizedString("IDS_FITTING_METHOD");
            ckbLogrithmic.Content = LocalizedStrings.GetLocalizedString("IDS_CURVE_LOGARITHM");
            ckbIncludeCalibPoint.Content = LocalizedStrings.GetLocalizedString("IDS_CURVE_INCL_ORG");
            ckbExcludeOutlier.Content = LocalizedStrings.GetLocalizedString("IDS_CURVE_EXCL_OUT");

            // Gives SaveToDataSource a target before a caller assigns DataSource; SetDataSource is
            // not called here, so the controls keep their XAML defaults.
            m_DataSource = new RSTMethodCalibration(0);
            // Items are added in CurveFittingOptions order, so an item's index equals the option's
            // position, which SetDataSource and IsDataChanged rely on.
            PopulateComboBoxItem();
        }

        private void PopulateComboBoxItem()
        {
            foreach (DropListOption op in ACA3700MethodData.CurveFittingOptions)
            {
                string text = LocalizedStrings.GetLocalizedCoMboBox(op.Text);
                cbFittingMethod.Items.Add(text);
            }
        }

        private void OnReadOnlyChanged() 
        {
            // Hides both checkboxes while IsReadOnly is true and shows them again otherwise.
            ckbLogrithmic.Visibility = m_isReadOnly ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

            ckbExcludeOutlier.Visibility = m_isReadOnly ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        private void Initialize()
        {
            CreateFields();
        }

        private void SetDataSource()
        {
            if (DataSource == null) return;

            ckbLogrithmic.IsChecked = DataSource.CurveFittingLogrithmic;
            ckbIncludeCalibPoint.IsChecked = DataSource.IncludeOriginCalibrationPoint;
            ckbExcludeOutlier.IsChecked = DataSource.ExcludeOutliersCalculations;

            // IndexOf gives the stored method's position in CurveFittingOptions, which matches the
            // combo box order.
            cbFittingMethod.SelectedIndex = DropListOption.IndexOf(DataSource.CurveFittingMethod, ACA3700MethodData.CurveFittingOptions);
        }

        public bool IsDataChanged() {
            // Compares the controls with the data source, as SetDataSource loads them.
            if (DataSource != null && (ckbLogrithmic.IsChecked != DataSource.CurveFittingLogrithmic ||
                ckbIncludeCalibPoint.IsChecked != DataSource.IncludeOriginCalibrationPoint ||
                ckbExcludeOutlier.IsChecked != DataSource.ExcludeOutliersCalculations ||
                cbFittingMethod.SelectedIndex != DropListOption.IndexOf(DataSource.CurveFittingMethod, ACA3700MethodData.CurveFittingOptions)))
                return true;
            // The sections exist only once CreateFields has built them.
            if (m_arrSections == null) return false;
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections) {
                if (sec.IsDataChanged())
                    return true;
            }
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            try
            {
                // IsChecked is a nullable bool, and reading Value while it is null throws, which
                // the catch turns into a false return with the message.
                DataSource.CurveFittingLogrithmic = ckbLogrithmic.IsChecked.Value;
                DataSource.IncludeOriginCalibrationPoint = ckbIncludeCalibPoint.IsChecked.Value;
                DataSource.ExcludeOutliersCalculations = ckbExcludeOutlier.IsChecked.Value;

                // Turns position into option text, so index 2 gives "2nd Order" for ValueOf to
                // look up; an index outside 0 to 3, such as -1 with nothing selected, leaves the
                // text empty.
                int index = cbFittingMethod.SelectedIndex;
                string selected = "";
                if (index == 0)
                {
                    selected = "1st Order";
                }
                else if (index == 1)
                {
                    selected = "Weighted Linear";
                }
                else if (index == 2)
                {
                    selected = "2nd Order";
                }
                else if (index == 3)
                {
                    selected = "3rd Order";
                }

                DataSource.CurveFittingMethod = (RSTReader.CurveFitting)DropListOption.ValueOf(selected, ACA3700MethodData.CurveFittingOptions);

                
            }
            catch (Exception e)
            {
                // An exception stops the save part way, and fields assigned before it keep their
                // new values.
                strErrMsg = e.Message;
                return false;
            }

            // Returns false when the catch ran, so Save shows the error text from strErrMsg.
            return true;
        }

        public void ClearDirty() {
            if (m_arrSections == null) return;
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections) {
                sec.ClearDirty();
            }
        }

        private void CreateFields()
        {
            // The flag is per instance while the array is static, so the first call on each new
            // instance replaces the shared array.
            if (m_bSectionCreated == true) return;

            m_arrSections = new UserControlEditorMethodAnaSection[UCCalibCurveFitting.m_arrSectionsInfo.Length];
            int i = 0;
            foreach (SectionInfo secInfo in UCCalibCurveFitting.m_arrSectionsInfo)
            {
                mthSection = new UserControlEditorMethodAnaSection();
                mthSection.SectionInfo = secInfo;
                m_arrSections[i++] = mthSection;
            }

            SetDataSource();

            m_bSectionCreated = true;
        }

        /// <summary>
        /// Returns null when no section has the name, and also stops at the first section with that
        /// name even if it lacks the field.
        /// </summary>
        private static ControlEdtMthField FindField(string secName, string fieldName)
        {
            foreach (UserControlEditorMethodAnaSection sec in UCCalibCurveFitting.m_arrSections)
            {
                if (sec.SectionInfo.SectionName == secName)
                {
                    foreach (ControlEdtMthField f in sec.ItemList)
                    {
                        if (f.FieldInfo.DataFieldName == fieldName)
                        {
                            return f;
                        }
                    }
                    return null;	//Not found
                }
            }
            return null;	//Not found
        }

        /// <summary>
        /// On failure, shows the localized failure text followed by the exception message and
        /// returns false; otherwise reports success and clears the section editors' dirty state.
        /// </summary>
        public bool Save()
        {
            string strErr = "";
            if (!SaveToDataSource(ref strErr))
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_SAVE_PEAK_SETT") + strErr);
                return false;
            }

            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_PEAK_SETTING_SUCCESS"));

            this.ClearDirty();
            return true;
        }
    }
}
