/*
 * Binds a tray offset configuration to four per-tray editor controls and writes their edits back
 * when the save button is clicked. Setting DataSource hands one offset entry to each tray control,
 * and SaveToDataSource asks each control in turn to commit its input. Only when all four succeed
 * is the whole configuration passed to OnlineActiveConfig.SetTrayOffsetData. The click handler
 * then shows either a failure or an information message.
 */
using System.Windows;
using System.Windows.Controls;

using CommonUtils;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlASTrayOffsetCorrection.xaml
    /// </summary>
    public partial class ControlASTrayOffsetCorrection : UserControl
    {
        TALRARIO.Model.TrayOffsetConfig m_dataSource = null;
        public TALRARIO.Model.TrayOffsetConfig DataSource
        {
            get { return m_dataSource; }

            // Setting the property pushes the entries to the tray controls right away; assigning
            // null returns early in SetDataSource, so the controls keep whatever sources they had
            // before.
            set { m_dataSource = value; SetDataSource(); }
        }

        private void SetDataSource()
        {
            if (DataSource == null) return;

            // TrayOffsets needs at least four entries; indices 0 to 3 go to the controls whose
            // captions read Tray1 to Tray4, which are the controls named Tray1, Tray3, Tray2 and
            // Tray4.
            ucControlPos6090Tray1.DataSource = DataSource.TrayOffsets[0];
            ucControlPos6090Tray3.DataSource = DataSource.TrayOffsets[1];
            ucControlPos6090Tray2.DataSource = DataSource.TrayOffsets[2];
            ucControlPos6090Tray4.DataSource = DataSource.TrayOffsets[3];
        }

        public ControlASTrayOffsetCorrection()
        {
            InitializeComponent();

            SetLocalizedStrings();
        }

        private void SetLocalizedStrings()
        {
            // Setting localized strings
            Label60Pos.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_60_Pos");
            Label90Pos.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_90_Pos");
            Label60PosXoffset.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_X-Offset");
            Label60PosYoffset.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Y-Offset");            
            Label90PosXoffset.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_X-Offset");
            Label90PosYoffset.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Y-Offset");
            
            // Captions follow the same swap as the data: the control named Tray3 is labelled Tray2
            // and shows TrayOffsets[1].
            ucControlPos6090Tray1.CupTypeText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Tray1:");
            ucControlPos6090Tray3.CupTypeText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Tray2:");
            ucControlPos6090Tray2.CupTypeText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Tray3:");
            ucControlPos6090Tray4.CupTypeText = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Tray4:");
            
            btnSaveOffsets.Content = SyviRix.LocalizedStrings.GetLocalizedString("IDS_Save Offsets");
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // Delegates to the private overload and returns its result.
            if (SaveToDataSource() == false) return false;

            return true;
        }

        private bool SaveToDataSource()
        {
            // False when no source is set or a tray rejects its input, which makes the button
            // show the save-failed message.
            if (DataSource == null) return false;

            // Trays are committed in offset index order 0 to 3, and the first failure returns at
            // once. Later trays are then left uncommitted, and the shared configuration is not
            // updated.
            string strErrMsg = " ";
            if (ucControlPos6090Tray1.SaveToDataSource(ref strErrMsg) == false) return false;
            strErrMsg = " ";
            if (ucControlPos6090Tray3.SaveToDataSource(ref strErrMsg) == false) return false;
            strErrMsg = " ";
            if (ucControlPos6090Tray2.SaveToDataSource(ref strErrMsg) == false) return false;
            strErrMsg = " ";
            if (ucControlPos6090Tray4.SaveToDataSource(ref strErrMsg) == false) return false;

            // Publishes the whole configuration object only after all four trays have accepted
            // their input.
            OnlineActiveConfig.SetTrayOffsetData(m_dataSource);

            return true;
        }

        private void btnSaveOffsets_Click(object sender, RoutedEventArgs e)
        {
            if (SaveToDataSource() == false)
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAIL_SAV"));

                return;
            }

            GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_TRAY_CORRECTION_OF_AUTOSMPL"));
        }
    }
}
