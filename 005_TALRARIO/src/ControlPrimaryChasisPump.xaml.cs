/*
 * Edits one chassis's pump settings. Assigning DataSource fills the speed boxes, and for chassis
 * index 0 also the start and end-wait times; other chassis hide the time fields and show "%"
 * labels instead. IsReadOnly locks or unlocks the four inputs. SaveToDataSource writes the boxes
 * back into the same settings object. It reads times only for chassis 0 and returns false with a
 * localized message when a time does not parse. The masked time boxes check their text while
 * typing and clear it when it is out of range.
 */
using SyviRix;
using CommonUtils;
using NorleZa.EditControls;
using RSTReader;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlPrimaryChasisPump.xaml
    /// </summary>
    public partial class ControlPrimaryChasisPump : Grid
    {
        RSTMethodChannelPumpSettings m_datSource;
        bool m_bReadOnly;

        public bool IsReadOnly
        {
            set
            {
                m_bReadOnly = value;
                OnReadOnlyChanged();
            }
            get { return m_bReadOnly; }
        }

        public RSTMethodChannelPumpSettings DataSource
        {
            set
            {
                m_datSource = value;
                // Runs on every assignment. A null source returns early, so the controls keep
                // whatever they showed before.
                ShowData();
            }
            get { return m_datSource; }
        }

        public ControlPrimaryChasisPump()
        {
            InitializeComponent();

            SetLocalizedStrings();

            tbAfterAnalysisPump.GotFocus += Tb_GotFocus;
            tbDuringAnalysisPump.GotFocus += Tb_GotFocus;
        }

        /// <summary>
        /// Selects the whole text on focus, so typing replaces the old value. The cast assumes only
        /// TextBoxEx controls are wired to this handler.
        /// </summary>
        private void Tb_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBoxEx)sender).SelectionStart = 0;
            ((TextBoxEx)sender).SelectionLength = ((TextBoxEx)sender).Text.Length;
        }

        void SetLocalizedStrings()
        {
            // Set localized strings
            lebelRunPumpAt.Content = LocalizedStrings.GetLocalizedString("IDS_Start_AT");
            lebelEndRunPumpAt.Content = LocalizedStrings.GetLocalizedString("IDS_End_AT");
            lblAtStart.Content = LocalizedStrings.GetLocalizedString("IDS_Time");
            lblAtEnd.Content = LocalizedStrings.GetLocalizedString("IDS_Waiting");
            lblHMS1.Content = LocalizedStrings.GetLocalizedString("IDS_TIME_FORMAT");
            lblHMS2.Content = LocalizedStrings.GetLocalizedString("IDS_TIME_FORMAT");
        }

        public void ShowBottomBorder(bool show)
        {
            this.brdBottom.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        void ShowData()
        {
            if (DataSource == null)
                return;

            // A disabled settings entry disables the whole grid, not just its inputs.
            IsEnabled = m_datSource.Enabled;
            tbChassisName.Content = LocalizedStrings.GetLocalizedChasisName(m_datSource.Name) + " :";
            tbDuringAnalysisPump.Text = m_datSource.AtStartPumpSpeed.ToString();
            tbAfterAnalysisPump.Text = m_datSource.AtEndPumpSpeed.ToString();

            // Only chassis 0 shows pump times. For the others, the time labels are replaced with
            // "%" and the time fields and format hints are collapsed.
            if (m_datSource.ChassisIndex == 0)
            {
                // "HH" is the 24-hour form, so a time of 1:30 in the afternoon shows as 13:30:00.
                tbRunPumpAtStartForTime.Text = m_datSource.AtStartPumpTime.ToString("HH:mm:ss");
                tbRunPumpAtEndWaitingTime.Text = m_datSource.RunPumpAtEndWaitingTime.ToString("HH:mm:ss");
            }
            else
            {

                lblAtStart.Content = "%";
                lblAtEnd.Content = "%";

                wfsAtStart.Visibility = Visibility.Collapsed;
                wfsAtEnd.Visibility = Visibility.Collapsed;

                lblHMS1.Visibility = Visibility.Collapsed;
                lblHMS2.Visibility = Visibility.Collapsed;
            }

            return;
        }

        void OnReadOnlyChanged()
        {
            tbDuringAnalysisPump.IsReadOnly = m_bReadOnly;
            tbRunPumpAtStartForTime.ReadOnly = m_bReadOnly;
            tbAfterAnalysisPump.IsReadOnly = m_bReadOnly;
            tbRunPumpAtEndWaitingTime.ReadOnly = m_bReadOnly;
        }

        public bool IsDataChanged()
        {
            return false;
        }

        public bool SaveToDataSource(ref string strErrMsg)
        {
            // Returns false without setting strErrMsg, so callers must not rely on a message in
            // this case.
            if (m_datSource == null)
            {
                return false;
            }

            // Speeds are stored before the times are parsed, so a later parse failure still leaves
            // the new speeds in the source.
            m_datSource.AtStartPumpSpeed = GenUtil.ToInt(tbDuringAnalysisPump.Text);
            m_datSource.AtEndPumpSpeed = GenUtil.ToInt(tbAfterAnalysisPump.Text);

            if (m_datSource.ChassisIndex == 0)
            {
                try
                {
                    // ParseExact with the invariant culture throws on any text that does not match
                    // the pattern. If the end time fails, the start time has already been stored.
                    m_datSource.AtStartPumpTime = DateTime.ParseExact(tbRunPumpAtStartForTime.Text, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    m_datSource.RunPumpAtEndWaitingTime = DateTime.ParseExact(tbRunPumpAtEndWaitingTime.Text, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_PUMP_POST_RUN_INVALID_TIME");
                    return false;
                }
            }
            return true;
        }

        private void tbRunPumpAtEndWaitingTime_TextChanged(object sender, EventArgs e)
        {
            var txtBox = sender as MaskedTextBox;

            // Checks only once more than seven characters are present, such as a full "00:00:00".
            // The empty text set below therefore skips the check when it raises this event again.
            if (txtBox.Text.Length > 7)
            {
                TimeSpan testTime;
                bool bPassed = TimeSpan.TryParseExact(txtBox.Text, "g", System.Globalization.CultureInfo.CurrentCulture, out testTime);
                // Accepts 00:01:00 through 12:00:00. For example, 00:00:30 fails because hours are
                // 0 and minutes are below 1, and 12:00:01 fails because it is past twelve hours. A
                // failed parse leaves testTime at zero and is caught by !bPassed.
                if (testTime.Days > 0 || testTime.Hours > 12 || (testTime.Minutes < 1 && testTime.Hours == 0)
                    || (testTime.Hours == 12 && (testTime.Minutes > 0 || testTime.Seconds > 0)) || !bPassed)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_TIME_FORMAT_AND_RANGE_01"));
                    txtBox.Text = "";
                }
            }
        }

        private void tbRunPumpAtStartForTime_TextChanged(object sender, EventArgs e)
        {
            var txtBox = sender as MaskedTextBox;

            if (txtBox.Text.Length > 7)
            {
                TimeSpan testTime;
                bool bPassed = TimeSpan.TryParseExact(txtBox.Text, "g", System.Globalization.CultureInfo.CurrentCulture, out testTime);
                // Same check as the end-wait box but with no lower bound, so 00:00:00 through
                // 12:00:00 pass.
                if (testTime.Days > 0 || testTime.Hours > 12
                    || (testTime.Hours == 12 && (testTime.Minutes > 0 || testTime.Seconds > 0)) || !bPassed)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_TIME_FORMAT_AND_RANGE_02"));
                    txtBox.Text = "";
                }
            }
        }
    }
}
