/*
 * Shows and edits the auto-dilutor settings of an RSTMethod in a WPF user control. Assigning
 * DataSource copies each dilutor value into the controls by hand, and SaveToDataSource reads them
 * back the same way, so nothing keeps the controls and the model in sync between those two calls.
 * Saving is refused while DilutorController reports a dilution running. Otherwise it builds a
 * temporary RSTMethodAutoDilutor from the controls, has DilutionHelper validate it, and copies it
 * into the data source only when it passes. IsReadOnly locks or unlocks each control that saving
 * reads, and Print passes the current data source to PrintService.
 */
namespace TALRARIO
{
    using System;
using System.Windows;
    using System.Windows.Controls;
    using SyviRix;
    using CydaLor;
    using NorleZa;
    using RSTReader;
    using System.Windows.Controls.Primitives;
    using TALRARIO.Model;
    using TALRARIO.Controller;

    /// <summary>
    /// Interaction logic for ControlDilutorSettings.xaml
    /// </summary>
    public partial class ControlDilutorSettings : UserControl, IPrintable
    {
        /// <summary>
        /// The method whose MethodAutoDilutor this control displays and, on a successful save,
        /// overwrites in place; null until a caller assigns DataSource.
        /// </summary>
        RSTMethod m_dataSource = null;
        String m_errorMessage;

        /// <summary>
        /// Setting this immediately pushes the dilutor values into the controls. Changes made to
        /// the object after assignment are not shown until it is assigned again. Assigning null
        /// leaves the controls holding whatever they showed before.
        /// </summary>
        public RSTMethod DataSource
        {
            get
            {
                return m_dataSource;
            }
            set
            {
                m_dataSource = value;

                SetDataSource();
            }
        }

        /// <summary>
        /// Backing flag for IsReadOnly; false by default, so the control starts editable.
        /// </summary>
        bool m_bReadOnly = false;

        /// <summary>
        /// Independent of DataSource: it can be set before or after the data is loaded, and each
        /// set reapplies the lock state to every input control.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
            set
            {
                m_bReadOnly = value;

                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Choice lists for the five aspirate and dispense speed combo boxes, one list per syringe
        /// size. The 10000 and 5000 lists have nine entries each, and each 5000 entry is half the
        /// matching 10000 entry rounded down (555 gives 277, 833 gives 416). The 1000, 500 and 250
        /// lists have five entries each, and each 500 entry is half the matching 1000 entry (200
        /// gives 100).
        /// </summary>
        public int[] Speed10000Options { get; set; } = new int[] { 500, 555, 625, 714, 833, 1000, 2000, 2500, 5000 };
        public int[] Speed5000Options { get; set; } = new int[] { 250, 277, 312, 357, 416, 500, 1000, 1250, 2500 };
        public int[] Speed1000Options { get; set; } = new int[] { 50, 100, 200, 250, 500 };
        public int[] Speed500Options { get; set; } = new int[] { 25, 50, 100, 125, 250 };
        public int[] Speed250Options { get; set; } = new int[] { 5, 10, 25, 50, 125 };

        public ControlDilutorSettings()
        {
            this.InitializeComponent();
            // Makes XAML bindings resolve against this control's own public properties, such as
            // the speed option arrays above.
            this.DataContext = this;

            // Runs once from the constructor, so labels take the strings that are current when the
            // control is created.
            SetLocalizedStrings();
        }

        /// <summary> 
        /// Method to set localized strings to UI labels
        /// <summary> 
        private void SetLocalizedStrings()
        {
            labelHeader.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_CONFIGURE_DIL");
            GroupboxGeneral.Header = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_CONFIGURE");
            lblEnable.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_ENABLE_DIL");
            rbYes.Content = LocalizedStrings.GetLocalizedString("IDS_YES");
            rbNo.Content = LocalizedStrings.GetLocalizedString("IDS_NO");
            lblSampleSyring.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_SMPL_SYR");
            lblDiluentSyring.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_DIL_SYR");
            lblPrimeAtStart.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_PRIME_DIL_ENABLE");
            lblDilutionAbortCleanupTime.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_ABORT_CLEANUP_TIME");
            lblMaxOverRangeDilutionsPerTray.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_MAX_POS_DILUTIONS");

            // Cup Volume Settings
            gboxCupVolumeSettings.Header = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_CUP_VOL_SET");
            lblCup.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_CUP");
            lblDilVol.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_DIL_VOL_UL");
            lblStokVol.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_STOCK_VOL_UL");

            // Syringe Speed Settings
            gboxSyringeSpeedSettings.Header = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_SYR_SPEED_SET");
            lblSyringe.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_SYR_UL");
            lblAspirateSpeed.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_ASP_SPEED");
            lblDispenceSpeed.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_DISP_SPEED");
            lblDispenceSpeed.Content = LocalizedStrings.GetLocalizedString("IDS_DIL_CONFIG_DISP_SPEED");
        }

        /// <summary> 
        /// Method to set UI to read-only
        /// <summary> 
        private void OnReadOnlyChanged()
        {
            // Radio buttons and the check box are locked by switching off hit testing and focus
            // rather than disabling them, so they keep their normal look but ignore mouse and
            // keyboard input.
            rbYes.IsHitTestVisible = !m_bReadOnly;
            rbYes.Focusable = !m_bReadOnly;

            rbNo.IsHitTestVisible = !m_bReadOnly;
            rbNo.Focusable = !m_bReadOnly;

   
            SetComboBoxReadOnly(cmbSampleSyring, m_bReadOnly);
            SetComboBoxReadOnly(cmbDiluentSyring, m_bReadOnly);
            
            // Text boxes use IsReadOnly, which blocks editing but still lets the user select and
            // copy the value.
            txtboxDilVolume30ml.IsReadOnly = m_bReadOnly;
            txtboxDilVolume12ml.IsReadOnly = m_bReadOnly;
            txtboxDilVolume8ml.IsReadOnly = m_bReadOnly;
            txtboxDilVolume4ml.IsReadOnly = m_bReadOnly;
            txtboxDilVolume2ml.IsReadOnly = m_bReadOnly;

            txtboxSTOKVolume30ml.IsReadOnly = m_bReadOnly;
            txtboxSTOKVolume12ml.IsReadOnly = m_bReadOnly;
            txtboxSTOKVolume8ml.IsReadOnly = m_bReadOnly;
            txtboxSTOKVolume4ml.IsReadOnly = m_bReadOnly;
            txtboxSTOKVolume2ml.IsReadOnly = m_bReadOnly;

            SetComboBoxReadOnly(cmbAspirateSpeed10000, m_bReadOnly);
            SetComboBoxReadOnly(cmbAspirateSpeed5000, m_bReadOnly);
            SetComboBoxReadOnly(cmbAspirateSpeed1000, m_bReadOnly);
            SetComboBoxReadOnly(cmbAspirateSpeed500, m_bReadOnly);
            SetComboBoxReadOnly(cmbAspirateSpeed250, m_bReadOnly);

            SetComboBoxReadOnly(cmbDispenseSpeed10000, m_bReadOnly);
            SetComboBoxReadOnly(cmbDispenseSpeed5000, m_bReadOnly);
            SetComboBoxReadOnly(cmbDispenseSpeed1000, m_bReadOnly);
            SetComboBoxReadOnly(cmbDispenseSpeed500, m_bReadOnly);
            SetComboBoxReadOnly(cmbDispenseSpeed250, m_bReadOnly);

            cbPrimeDilutorAtStart.IsHitTestVisible = !m_bReadOnly;
            cbPrimeDilutorAtStart.Focusable = !m_bReadOnly;
            txtboxDilutionAbortCleanupTime.IsReadOnly = m_bReadOnly;
            txtboxMaxOverRangeDilutionsPerTray.IsReadOnly = m_bReadOnly;

        }
        /// <summary> 
        /// Method to set UI to read-only comobox
        /// <summary> 
        private void SetComboBoxReadOnly(ComboBox cmb, bool readOnly)
        {
            // Unlike the radio buttons, combo boxes are also disabled. This greys them out and
            // closes off keyboard selection changes that hit testing alone would not stop.
            cmb.IsHitTestVisible = !readOnly;
            cmb.Focusable = !readOnly;
            cmb.IsEnabled = !readOnly;
        }

        /// <summary> 
        /// Method to call other mehthod to set the UI data fields
        /// <summary> 
        private void SetDataSource()
        {
            // Both the method and its MethodAutoDilutor may be null. In either case nothing is
            // written and the controls keep their previous contents.
            if (this.DataSource != null)
            {
                RSTMethodAutoDilutor autoDilutorData = this.DataSource.MethodAutoDilutor;
                if (autoDilutorData != null)
                {
                    // Exactly one radio button is checked per load. Setting one of them to true
                    // unchecks the other when they share a group.
                    if (autoDilutorData.IsEnabled)
                    {
                        rbYes.IsChecked = true; 
                    }
                    else
                    {
                        rbNo.IsChecked = true;
                    }

                    // SelectedValue matches items with Equals, and a boxed enum never equals a
                    // boxed int, so the cast decides which item values can match. A stored value
                    // that matches no item leaves the combo box with no selection.
                    cmbSampleSyring.SelectedValue = (int)autoDilutorData.SampleSyringe;
                    cmbDiluentSyring.SelectedValue = (int)autoDilutorData.DiluentSyringe;
                    txtboxDilVolume30ml.Text = autoDilutorData.DilVolume30ml.ToString();
                    txtboxDilVolume12ml.Text = autoDilutorData.DilVolume12ml.ToString();
                    txtboxDilVolume8ml.Text = autoDilutorData.DilVolume8ml.ToString();
                    txtboxDilVolume4ml.Text = autoDilutorData.DilVolume4ml.ToString();
                    txtboxDilVolume2ml.Text = autoDilutorData.DilVolume2ml.ToString();

                    txtboxSTOKVolume30ml.Text = autoDilutorData.STOKVolume30ml.ToString();
                    txtboxSTOKVolume12ml.Text = autoDilutorData.STOKVolume12ml.ToString();
                    txtboxSTOKVolume8ml.Text = autoDilutorData.STOKVolume8ml.ToString();
                    txtboxSTOKVolume4ml.Text = autoDilutorData.STOKVolume4ml.ToString();
                    txtboxSTOKVolume2ml.Text = autoDilutorData.STOKVolume2ml.ToString();

                    // Speeds are assigned as ints. If a stored speed is not in the matching option
                    // array, for example 600 in the 10000 list, the combo box shows no selection.
                    cmbAspirateSpeed10000.SelectedValue = autoDilutorData.AspirateSpeed10000ul;
                    cmbAspirateSpeed5000.SelectedValue = autoDilutorData.AspirateSpeed5000ul;
                    cmbAspirateSpeed1000.SelectedValue = autoDilutorData.AspirateSpeed1000ul;
                    cmbAspirateSpeed500.SelectedValue = autoDilutorData.AspirateSpeed500ul;
                    cmbAspirateSpeed250.SelectedValue = autoDilutorData.AspirateSpeed250ul;

                    cmbDispenseSpeed10000.SelectedValue = autoDilutorData.DispenseSpeed10000ul;
                    cmbDispenseSpeed5000.SelectedValue = autoDilutorData.DispenseSpeed5000ul;
                    cmbDispenseSpeed1000.SelectedValue = autoDilutorData.DispenseSpeed1000ul;
                    cmbDispenseSpeed500.SelectedValue = autoDilutorData.DispenseSpeed500ul;
                    cmbDispenseSpeed250.SelectedValue = autoDilutorData.DispenseSpeed250ul;

                    cbPrimeDilutorAtStart.IsChecked = autoDilutorData.PrimeAtStart;
                    txtboxDilutionAbortCleanupTime.Text = autoDilutorData.DilutionAbortCleanupTime.ToString();
                    txtboxMaxOverRangeDilutionsPerTray.Text = autoDilutorData.MaxOverRangeDilutionsPerTray.ToString();
                }
            }
        }

        /// <summary>
        /// Always reports no unsaved changes, whatever the user has edited.
        /// </summary>
        public bool IsDataChanged()
        {
            //Default status is false, so no change if not changed check logic is handled
            return false;
        }

        /// <summary> 
        /// Method to save to database  <summary> 
        public bool SaveToDataSource(ref String strErrMsg)
        {
            // Checked before any control is read, so a save attempted during a dilution fails with
            // this message and never parses or validates the inputs.
            if(DilutorController.Instance.IsDilutionRunning)
            {
                strErrMsg = "Cannot change Dilutor Config as Dilution is in progress";
                return false;
            }
            // Only reached when no dilution is running. The result is passed straight through, and
            // strErrMsg carries whatever message validation set.
            bool succeed = ValidateAndSaveToDataSource(ref strErrMsg);
            if (succeed == false)
            {
                return false;
            }
            return true;
        }

        /// <summary> 
        /// Method to validate the UI data fields <summary> 
        private bool ValidateAndSaveToDataSource(ref String strErrMsg)
        {
            // With no data source the save fails without setting strErrMsg, so the caller's
            // message is unchanged.
            if (this.DataSource == null)
            {
                return false;
            }

            // A method with no dilutor block has nothing to save and counts as success.
            if (this.DataSource.MethodAutoDilutor != null)
            {
                //Use a temp copy to do the validation
                RSTMethodAutoDilutor newMethod = new RSTMethodAutoDilutor();
                // The copy is seeded from the stored settings, so any field this control does not
                // edit keeps its current value. If validation fails, the stored settings stay
                // untouched.
                newMethod.CopyFrom(this.DataSource.MethodAutoDilutor);

                if (rbYes.IsChecked == true){
                    newMethod.IsEnabled = true;
                }
                else{
                    newMethod.IsEnabled = false;
                }
              
                // Convert.ToInt16 of a null selection gives 0, which is then cast to the enum. Any
                // short value is accepted by the cast, whether or not the enum names it.
                newMethod.SampleSyringe = (RSTMethodAutoDilutor.SyringeSize)Convert.ToInt16(cmbSampleSyring.SelectedValue);
                newMethod.DiluentSyringe = (RSTMethodAutoDilutor.SyringeSize)Convert.ToInt16(cmbDiluentSyring.SelectedValue);
                // Convert.ToInt32 throws FormatException for text that is not a whole number, such
                // as "12.5" or "abc", and OverflowException beyond the Int32 range. Either
                // exception stops the method before validation runs. Empty text also throws.
                newMethod.DilVolume30ml = Convert.ToInt32(txtboxDilVolume30ml.Text);
                newMethod.DilVolume12ml = Convert.ToInt32(txtboxDilVolume12ml.Text);
                newMethod.DilVolume8ml = Convert.ToInt32(txtboxDilVolume8ml.Text);
                newMethod.DilVolume4ml = Convert.ToInt32(txtboxDilVolume4ml.Text);
                newMethod.DilVolume2ml = Convert.ToInt32(txtboxDilVolume2ml.Text);

                newMethod.STOKVolume30ml = Convert.ToInt32(txtboxSTOKVolume30ml.Text);
                newMethod.STOKVolume12ml = Convert.ToInt32(txtboxSTOKVolume12ml.Text);
                newMethod.STOKVolume8ml = Convert.ToInt32(txtboxSTOKVolume8ml.Text);
                newMethod.STOKVolume4ml = Convert.ToInt32(txtboxSTOKVolume4ml.Text);
                newMethod.STOKVolume2ml = Convert.ToInt32(txtboxSTOKVolume2ml.Text);

                // A combo box with no selection gives null here, and Convert.ToInt32(null) returns
                // 0, so an unselected speed is saved as 0 unless validation rejects it.
                newMethod.AspirateSpeed10000ul = Convert.ToInt32(cmbAspirateSpeed10000.SelectedValue);
                newMethod.AspirateSpeed5000ul = Convert.ToInt32(cmbAspirateSpeed5000.SelectedValue);
                newMethod.AspirateSpeed1000ul = Convert.ToInt32(cmbAspirateSpeed1000.SelectedValue);
                newMethod.AspirateSpeed500ul = Convert.ToInt32(cmbAspirateSpeed500.SelectedValue);
                newMethod.AspirateSpeed250ul = Convert.ToInt32(cmbAspirateSpeed250.SelectedValue);

                newMethod.DispenseSpeed10000ul = Convert.ToInt32(cmbDispenseSpeed10000.SelectedValue);
                newMethod.DispenseSpeed5000ul = Convert.ToInt32(cmbDispenseSpeed5000.SelectedValue);
                newMethod.DispenseSpeed1000ul = Convert.ToInt32(cmbDispenseSpeed1000.SelectedValue);
                newMethod.DispenseSpeed500ul = Convert.ToInt32(cmbDispenseSpeed500.SelectedValue);
                newMethod.DispenseSpeed250ul = Convert.ToInt32(cmbDispenseSpeed250.SelectedValue);

                // IsChecked is a nullable bool, and .Value requires it to hold true or false.
                newMethod.PrimeAtStart = cbPrimeDilutorAtStart.IsChecked.Value;
                newMethod.DilutionAbortCleanupTime = Convert.ToInt32(txtboxDilutionAbortCleanupTime.Text);
                newMethod.MaxOverRangeDilutionsPerTray = Convert.ToInt32(txtboxMaxOverRangeDilutionsPerTray.Text);

                // Runs after every field is set and before validation, so anything it derives
                // reflects the edited values rather than the stored ones.
                newMethod.UpdateCupVolumeAndSyringeSpeedMap();

                // Validation decides the result. On failure strErrMsg is expected to carry
                // DilutionHelper's reason and the data source is left as it was.
                if (DilutionHelper.IsValidDilutorConfig(newMethod, ref strErrMsg))
                {
                    //Overwrite the data source
                    this.DataSource.MethodAutoDilutor.CopyFrom(newMethod);
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Prints DataSource as stored, not the unsaved control values. It always returns true and
        /// leaves errMsg unchanged.
        /// </summary>
        public bool Print(PrinterExporterBase printer, ref String errMsg)
        {
            PrintService.PrintConfigDilutor(printer, DataSource);
            return true;
        }
    }
}
