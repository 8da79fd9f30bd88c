/*
 * Builds a peak-settings editor from a static table of three sections of field descriptions, each
 * field naming a property of the data source and the kind of editor to use. The constructor
 * creates a default ChannelPeakSettings. CreateFields then makes one section editor per
 * description, stacks it in stMain1 and binds it to that object. Assigning DataSource rebinds
 * every section to the new object. Save first writes each section's edits into the data source,
 * then passes the object to PeakSettingsHandler.SetPeakSettings, reports the outcome and, only on
 * success, clears the sections' dirty state.
 */
using System.Windows;
using System.Windows.Controls;

using CommonUtils;
using PeakIntegrater;
using SyviRix;
using TALRARIO.Controller;
using TALRARIO.Properties;

namespace TALRARIO.View.Controls
{
    /// <summary>
    /// Interaction logic for ControlPeakSettings.xaml
    /// </summary>
    public partial class ControlPeakSettings : UserControl
    {
        /// <summary>
        /// Set at the end of CreateFields so a second call returns at once instead of adding a
        /// duplicate set of sections to stMain1.
        /// </summary>
        private bool m_bSectionCreated = false;
        /// <summary>
        /// Static, so every instance builds its sections from the same descriptions. Each FieldInfo
        /// pairs a label with a property name on the data source, an editor kind and its position
        /// within the section, counted from 0. In every section the first number equals that
        /// section's field count (4, 5 and 2). Only BaselineValue passes the extra arguments
        /// double.MinValue and double.MaxValue.
        /// </summary>
        private static SectionInfo[] m_arrSectionsInfo =
         {
            new SectionInfo("Peak Recognition", 4, 1,
                new FieldInfo[]
                        {
                              new FieldInfo("Sync Ignore Time (Sec)", "IgnoreSYNCPeaksForTime", MthFieldEnum.IntegerEditField, 0)
                             ,new FieldInfo(TALRARIO.Properties.Resources.RiseSlopCountPerSec, "RiseSlopCountPerSec", MthFieldEnum.DoubleEditField, 1)
                             ,new FieldInfo(TALRARIO.Properties.Resources.RiseDuration, "RiseDuration", MthFieldEnum.DoubleEditField, 2)
                             ,new FieldInfo(TALRARIO.Properties.Resources.BaselineValue, "BaselineValue", MthFieldEnum.DoubleEditField, 3, 0, null, double.MinValue, double.MaxValue)
                        }
            ),
            new SectionInfo("Peak-End Detection Parameters", 5, 1,
                new FieldInfo[]
                        {
                             new FieldInfo(TALRARIO.Properties.Resources.EnableReturnToBaseline, "EnableReturnToBaseline", MthFieldEnum.CheckBox, 0)
                             ,new FieldInfo(TALRARIO.Properties.Resources.ReturnToBaselinePCT, "ReturnToBaselinePCT", MthFieldEnum.IntegerEditField, 1)
                             ,new FieldInfo(TALRARIO.Properties.Resources.EnableD1V, "EnableD1V", MthFieldEnum.CheckBox, 2)
                             ,new FieldInfo(TALRARIO.Properties.Resources.MinimumReturnToBaseline, "MinimumReturnToBaseline", MthFieldEnum.IntegerEditField, 3)
                             ,new FieldInfo(TALRARIO.Properties.Resources.CutoffCounterForEndOfPeak, "CutoffCounterForEndOfPeak", MthFieldEnum.IntegerEditField, 4)
                        }
            ),
            new SectionInfo("Peak Rejection Parameters", 2, 1,
                new FieldInfo[]
                        {
                             new FieldInfo(TALRARIO.Properties.Resources.MinimumPeakHeight, "MinimumPeakHeight", MthFieldEnum.DoubleEditField, 0)
                             ,new FieldInfo(TALRARIO.Properties.Resources.MinimumPeakWidth, "MinimumPeakWidth", MthFieldEnum.DoubleEditField, 1)
                        }
            )
        };

        /// <summary>
        /// Each control owns its own sections; FindField and the other instance methods all read
        /// this array.
        /// </summary>
        UserControlEditorMethodAnaSection[] m_arrSections;

        /// <summary>
        /// Assigned in the constructor, so it is not null unless a caller assigns null through
        /// DataSource.
        /// </summary>
        private PeakIntegrater.ChannelPeakSettings m_DataSource;

        public ChannelPeakSettings DataSource
        {
            get
            {
                return m_DataSource;
            }
            set
            {
                // The value is stored without a null check, then handed to every section so they
                // show and edit the new object.
                m_DataSource = value;
                SetDataSource();
            }
        }

        /// <summary>
        /// Reused for each new section, so after CreateFields it still refers to the last one,
        /// "Peak Rejection Parameters".
        /// </summary>
        private UserControlEditorMethodAnaSection mthSection;

        public ControlPeakSettings()
        {
            InitializeComponent();
            // Gives the sections an object to bind to before any caller assigns DataSource.
            m_DataSource = new ChannelPeakSettings();
            Initialize();
        }

        private void Initialize()
        {
            CreateFields();
        }

        private void SetDataSource()
        {
            // The array is still null only before CreateFields has run, and then there is nothing
            // to bind.
            if (m_arrSections == null) return;
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections)
            {
                sec.DataSource = m_DataSource;
            }
        }

        public bool IsDataChanged()
        {
            if (m_arrSections == null) return false;
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections)
            {
                // Returns true at the first section that reports a change; the later sections are
                // not asked.
                if(sec.IsDataChanged()) return true;
            }
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // Stops at the first section that fails, leaving its message in strErrMsg. Sections
            // before it have already written their values. There is no null check here, so this
            // relies on the constructor having built the sections.
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections)
            {
                if (!sec.SaveToDataSource(ref strErrMsg)) return false;
            }
            return true;
        }

        public void ClearDirty()
        {
            foreach (UserControlEditorMethodAnaSection sec in m_arrSections)
            {
                sec.ClearDirty();
            }
        }

        private void CreateFields()
        {
            if (m_bSectionCreated) return;
            // Sections are stored in table order, which is also their order in stMain1.
            m_arrSections = new UserControlEditorMethodAnaSection[m_arrSectionsInfo.Length];
            int i = 0;
            foreach (SectionInfo sec in m_arrSectionsInfo)
            {
                mthSection = new UserControlEditorMethodAnaSection();
                mthSection.SectionInfo = sec;
                m_arrSections[i++] = mthSection;
                stMain1.Children.Add(mthSection);
            }
            // Binds the default object created in the constructor, because the DataSource setter
            // may never be called.
            SetDataSource();
            m_bSectionCreated = true;
        }

        /// <summary>
        /// Searches only the first section whose name matches and returns null if the field is not
        /// in it. It also returns null if no section matches.
        /// </summary>
        private ControlEdtMthField FindField(string secName, string fieldName)
        {
            foreach (var section in m_arrSections)
            {
                if (section.SectionInfo.SectionName == secName)
                {
                    foreach (var field in section.ItemList)
                    {
                        if (field.FieldInfo.DataFieldName == fieldName)
                            return field;
                    }
                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Relies on the data source also being a OIC3700Data; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public void Reset()
        {
            m_DataSource.Initialize();
            // Initialize is called on the same object, so a rebind is needed for the sections to
            // re-read the values.
            SetDataSource();
        }

        public bool Save()
        {
            string strErrMsg = "";
            // The handler is called only if every section saved its values, and both steps write
            // into the same strErrMsg.
            bool ret = SaveToDataSource(ref strErrMsg);
            if (ret)
            {
                ret = PeakSettingsHandler.SetPeakSettings(m_DataSource, ref strErrMsg);
            }
            if (!ret)
            {
                // The detail collected in strErrMsg is appended to the localized failure text.
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_SAVE_PEAK_SETT") + strErrMsg);
                return false;
            }
            GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_PEAK_SETTING_SUCCESS"));
            // Done only after a successful save, so IsDataChanged returns false until the next
            // edit.
            ClearDirty();
            return true;
        }

    }
}
