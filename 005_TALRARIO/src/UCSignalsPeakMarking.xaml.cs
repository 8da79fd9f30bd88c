/*
 * A WPF grid that edits a peak-settings object. Assigning DataSource copies its smoothing and
 * peak-measurement choices into the controls by hand, then sets DataContext so any bindings on the
 * controls resolve against the same object. SaveToDataSource runs the other way: it reads the
 * radio buttons and combo boxes back into DataSource, then checks that eight text boxes hold
 * integers. The constructor fills the combo boxes before any data arrives, so SetDataSource can
 * locate values in them. The Checked/Unchecked handlers keep each points combo box enabled only
 * while its smoothing mode is chosen, and Print hands DataSource to PrintService.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RSTReader;
using SyviRix;
using CommonUtils;
using CydaLor;
using TALRARIO.Controller;


namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for UCSignalsPeakMarking.xaml
    /// </summary>
    public partial class UCSignalsPeakMarking : Grid, IPrintable
    {
        #region Member Variables  

        /// <summary>
        /// Backing field for DataSource; it is null until first assigned, and while null
        /// SetDataSource does nothing and SaveToDataSource returns false.
        /// </summary>
        private RSTMethodPeakSettings m_DataSource = null;

       
        #endregion

        #region Properties

        public RSTMethodPeakSettings DataSource
        {
            get { return m_DataSource; }
            // Every assignment re-runs SetDataSource, even for the same object; assigning null
            // stores null but leaves the controls and DataContext showing the previous data,
            // because SetDataSource returns early.
            set
            {
                m_DataSource = value;
                SetDataSource();
            }
        }

        #endregion

        #region Member Functions

        #region LocalizeTextControl
        /// <summary>
        /// Fills labels, headers and radio-button captions from LocalizedStrings keys; it must run
        /// after InitializeComponent, since the named elements only exist from then on.
        /// </summary>
        private void InitLocalizeStrings()
        {
            this.gbPkMeasurement.Header = LocalizedStrings.GetLocalizedString("IDS_UCS_PEAK_MEASURE");
            this.tbMeasurePeakBy.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_MEASURE_PEAK_BY");
            this.tbbaselinevalue.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_BASELINE_VALUE_PEAK_MARKING");
            this.chkbApplyCarryOverCorrection.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_APPLY_CARRYOVER_SMPL");
            this.gbSmoothing.Header = LocalizedStrings.GetLocalizedString("IDS_UCS_SMOOTHING");
            this.rbSmoothingNone.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_NONE");
            this.tbPoint.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_POINTS");
            this.rbSmoothingMovingAverage.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_MOVE_AVG");
            this.rbSmoothingOlympic.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_OLYMPIC");
            this.rbSmoothingOlympic.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_OLYMPIC");
            this.tbPoint2.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_POINTS");
            this.tbIter.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_ITER");
            this.rbSmoothingSavitskyGolay.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_SAVITSKY_GOLEY");
            this.gbSyncPeakMark.Header = LocalizedStrings.GetLocalizedString("IDS_UCS_SYNC_PEAK_MARK");
            this.txtPeakStartRise.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_REC_PEAK_RISE_BY_RISE");
            this.txtPeakStartRiseCount.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_TOTAL_COUNTS");
            this.tbSec.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_CON_SECS");
            this.txtIgnoreSyncPeaksFor.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_SYNC_IGNORE_TIME");
            this.tbSec2.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_SECS");
            this.checkBoxUseReturnToBaseline.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_RET_TO_BASE");
            this.txtReturnToBaseline.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_RET_TO_BASE_PERCENT");
            this.tbBaseLineVal.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_BASELINE_VAL");
            this.checkBoxUseD1V.Content = LocalizedStrings.GetLocalizedString("IDS_UCS_USE_DIV");
            this.txtMinimumReturnToBaseline.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_RET_BASE");
            this.txtMinimumPeakHeight.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_PEAK_HEIGHT");
            this.txtMinimumCutoffCounterValue.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_CUTOFF_COUNTER_END_OF_PEAK");
            this.txtMinimumPeakWidth.Text = LocalizedStrings.GetLocalizedString("IDS_UCS_MIN_PEAK_WIDTH");
        }
        #endregion
              
        #region Initilization

        /// <summary>
        /// InitializeComponent creates the named controls, Initialize fills the combo lists and
        /// hooks focus handlers, and only then are the captions localized.
        /// </summary>
        public UCSignalsPeakMarking()
		{
            InitializeComponent();
            Initialize();
            InitLocalizeStrings();
            
        }
        /// <summary>
        /// Selects the whole text when a box gains focus, so typing replaces the value; it is
        /// attached only to the TextBoxes listed in Initialize, which the 'as' cast relies on.
        /// </summary>
        void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox theTextBox = sender as TextBox;
            theTextBox.SelectionStart = 0;
            theTextBox.SelectionLength = theTextBox.Text.Length;
        }
        /// <summary>
        /// Combo items are boxed ints: moving average gets 3, 5, ... 15 (7 items), iterations 1 to
        /// 15, and Savitsky-Golay 5, 7, ... 15 (6 items). Because they are ints, SetDataSource can
        /// find a value with IndexOf and SaveToDataSource can cast SelectedItem back to int.
        /// </summary>
        private void Initialize()
        {
            for (int i = 3; i <= 15; i += 2)
            {
                this.cbMovingAveragePoints.Items.Add(i);
            }

            for (int i = 1; i <= 15; i++)
            {
                this.cbIterations.Items.Add(i);
            }

            for (int i = 5; i <= 15; i += 2)
            {
                this.cbGolayPoints.Items.Add(i);
            }
            
            // Items are added in the same order as MeasurePeakOptions, so combo index i stands for
            // option i; SaveToDataSource depends on this when it maps SelectedIndex back to the
            // option's Data.
            foreach (DropListOption data in RSTReader.ACA3700MethodData.MeasurePeakOptions)
            {
                string strLocalizedComboBox = LocalizedStrings.GetLocalizedCoMboBox(data.Text);
                cbMeasurePeaksBy.Items.Add(strLocalizedComboBox);
               
            }


            foreach (DropListOption option in ACA3700MethodData.AdvancedBaselineDropOptions)
            {
                string strLocalizedComboBox = LocalizedStrings.GetLocalizedCoMboBox(option.Text);
                cbBaselineValueForPeakMarking.Items.Add(strLocalizedComboBox);
              
            }

            // Set edit type for accepting numeric input for some of the text boxes
            tbPeakStartRise.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbPeakStartRiseCount.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbIgnoreSyncPeaksFor.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbReturnToBaseline.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbMinimumReturnToBaseline.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbMinimumCutoffCounterValue.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbMinimumPeakHeight.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;
            tbMinimumPeakWidth.EditType = NorleZa.EditControls.TextBoxEx.TextBoxEditType.Integer;

            // The same select-all handler goes on all eight integer boxes that SaveToDataSource
            // later validates.
            this.tbPeakStartRise.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbPeakStartRiseCount.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbIgnoreSyncPeaksFor.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbReturnToBaseline.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbMinimumReturnToBaseline.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbMinimumCutoffCounterValue.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbMinimumPeakHeight.GotFocus += new RoutedEventHandler(tb_GotFocus);
            this.tbMinimumPeakWidth.GotFocus += new RoutedEventHandler(tb_GotFocus);
        }

        private void SetDataSource()
        {
            if (DataSource == null) return;

            // smoothing options

            // must configure all the controls before DataContext is set
            this.cbMovingAveragePoints.IsEnabled = false;
            // IndexOf yields -1 for a value not in the list, which clears the selection. For
            // example, 9 points gives index 3 here and index 2 in the Golay list, while 4 gives
            // -1.
            this.cbMovingAveragePoints.SelectedIndex = this.cbMovingAveragePoints.Items.IndexOf(DataSource.MovingAverageSmoothingPoints);
            
            this.cbGolayPoints.IsEnabled = false;
            this.cbGolayPoints.SelectedIndex = this.cbGolayPoints.Items.IndexOf(DataSource.SavitskyGolaySmoothingPoints);

            // Only the chosen mode's combo box is re-enabled; a Smoothing value other than these
            // four cases leaves every radio button as it was.
            switch (DataSource.Smoothing)
            {
                case Smoothing.None:
                    this.rbSmoothingNone.IsChecked = true;
                    break;
                case Smoothing.MovingAverage:
                    this.rbSmoothingMovingAverage.IsChecked = true;
                    this.cbMovingAveragePoints.IsEnabled = true;
                    break;
                case Smoothing.Olympic:
                    this.rbSmoothingOlympic.IsChecked = true;
                    break;
                case Smoothing.SavitskyGolay:
                    this.rbSmoothingSavitskyGolay.IsChecked = true;
                    this.cbGolayPoints.IsEnabled = true;
                    break;
            }

            // peak measurement

            this.cbMeasurePeaksBy.SelectedIndex = (int) DataSource.MeasurePeak;
            // The enum's numeric value is used directly as the combo index, which relies on the
            // option lists being ordered to match the enum values.
            this.cbBaselineValueForPeakMarking.SelectedIndex = (int) DataSource.AdvancedBaseline;

            // Assigned last, after the hand-set selections above are in place.
            this.DataContext = DataSource;

        }
        #endregion
                
        #region Public Functions               
        public bool IsDataChanged()
        {
            return false;
        }

        /// <summary>
        /// Values are written into DataSource as they are read. A failure therefore returns false
        /// after earlier fields have already changed. strErrMsg carries the localized reason, and
        /// the text boxes are checked in order, stopping at the first bad one.
        /// </summary>
        public bool SaveToDataSource(ref string strErrMsg)
        {
            if (DataSource == null) return false;

            // smoothing options
            if (this.rbSmoothingNone.IsChecked.Value)
                DataSource.Smoothing = Smoothing.None;
            else if (this.rbSmoothingMovingAverage.IsChecked.Value)
            {
                DataSource.Smoothing = Smoothing.MovingAverage;
                try
                {
                    // With nothing selected, SelectedItem is null and unboxing it to int throws;
                    // the catch turns that into the localized message.
                    DataSource.MovingAverageSmoothingPoints = (int)this.cbMovingAveragePoints.SelectedItem;
                }
                catch
                {
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_INVALID_SELECTION_MOV_AVG_PT");
                    return false;
                }
            }
            else if (this.rbSmoothingOlympic.IsChecked.Value)
                DataSource.Smoothing = Smoothing.Olympic;
            else if (this.rbSmoothingSavitskyGolay.IsChecked.Value)
            {
                DataSource.Smoothing = Smoothing.SavitskyGolay;
                try
                {
                    // Same unboxing rule as the moving-average points: an empty Golay selection
                    // throws and ends the save with an error.
                    DataSource.SavitskyGolaySmoothingPoints = (int)this.cbGolayPoints.SelectedItem;
                }
                catch
                {
                    strErrMsg = LocalizedStrings.GetLocalizedString("MSG_INVALID_SELECTION_SAV_GOLAY_PT");
                    return false;
                }
            }

            // peak measurement
            DataSource.MeasurePeak = (MeasurePeakBy)(ACA3700MethodData.MeasurePeakOptions[cbMeasurePeaksBy.SelectedIndex].Data);
            // The index goes back through the option list's Data rather than being cast directly,
            // mirroring the index lookup in SetDataSource.
            DataSource.AdvancedBaseline = (AdvancedBaselineOptions)(ACA3700MethodData.AdvancedBaselineDropOptions[cbBaselineValueForPeakMarking.SelectedIndex].Data);

            // advanced options
            DataSource.IgnoreSYNCPeaksForTime = GenUtil.ToInt(this.tbIgnoreSyncPeaksFor.Text);
            
            // do the validation of data here to.

            if (!IsValidInt(this.txtPeakStartRise, this.tbPeakStartRise, ref strErrMsg) ||
               !IsValidInt(this.txtPeakStartRiseCount, this.tbPeakStartRiseCount, ref strErrMsg) ||
               !IsValidInt(this.txtIgnoreSyncPeaksFor, this.tbIgnoreSyncPeaksFor, ref strErrMsg) ||
               !IsValidInt(this.txtReturnToBaseline, this.tbReturnToBaseline, ref strErrMsg) ||
               !IsValidInt(this.txtMinimumReturnToBaseline, this.tbMinimumReturnToBaseline, ref strErrMsg) ||
               !IsValidInt(this.txtMinimumCutoffCounterValue, this.tbMinimumCutoffCounterValue, ref strErrMsg) ||
               !IsValidInt(this.txtMinimumPeakHeight, this.tbMinimumPeakHeight, ref strErrMsg) ||
               !IsValidInt(this.txtMinimumPeakWidth, this.tbMinimumPeakWidth, ref strErrMsg))
                return false;

            // Reached only when all eight text boxes parse as Int32.
            return true;
        }

        /// <summary>
        /// Convert.ToInt32 throws on text such as "12a" or on values beyond Int32, and the result
        /// is discarded. On failure the message is built from the label's text between two
        /// localized fragments, and focus moves to the offending box.
        /// </summary>
        bool IsValidInt(TextBlock textBlock, TextBox textBox, ref string strErrMsg)
        {
            try
            {
                Convert.ToInt32(textBox.Text);

            }
            catch
            {
                strErrMsg = LocalizedStrings.GetLocalizedString("MSG_VALUE_FOR_") + textBlock.Text + LocalizedStrings.GetLocalizedString("MSG_IS_NOT_VALID");
                textBox.Focus();
                return false;
            }
            return true;
        }

        public void ClearDirty()
        {

        }
        #endregion
                               
        #endregion

        #region Events
        /// <summary>
        /// The moving-average "points" label is enabled and disabled together with its combo box;
        /// the Savitsky-Golay handlers below toggle only the combo box.
        /// </summary>
        private void rbSmoothingMovingAverage_Checked(object sender, RoutedEventArgs e)
        {
            this.cbMovingAveragePoints.IsEnabled = true;
            this.tbPoint.IsEnabled = true;
        }

        private void rbSmoothingMovingAverage_Unchecked(object sender, RoutedEventArgs e)
        {
            this.cbMovingAveragePoints.IsEnabled = false;
            this.tbPoint.IsEnabled = false;
        }

        private void rbSmoothingSavitskyGolay_Checked(object sender, RoutedEventArgs e)
        {
            this.cbGolayPoints.IsEnabled = true;
        }

        private void rbSmoothingSavitskyGolay_Unchecked(object sender, RoutedEventArgs e)
        {
            this.cbGolayPoints.IsEnabled = false;
        }
        #endregion

        #region IPrintable Members

        /// <summary>
        /// Returns true whatever happens and leaves errMsg untouched; DataSource is passed as it
        /// stands, which may be null.
        /// </summary>
        public bool Print(PrinterExporterBase printer, ref string errMsg)
        {
            PrintService.PrintSignalPeakMarking(printer,DataSource);
            return true;
        }
        #endregion
    }
}
