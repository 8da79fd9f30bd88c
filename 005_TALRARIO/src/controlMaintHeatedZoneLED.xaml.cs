using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SyviRix;
using CommonUtils;
using static TALRARIO.HWStatus;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintHeatedZoneLED.xaml
    /// </summary>
    public partial class ControlMaintHeatedZoneLED
    {

        // Locally defined but set in the XAML code
        private string m_strCaption;
        private StatusHeatedZones.HeaterId m_eHeaterId;

        public delegate void _OnHeaterEnableDisable(Object sender,
                                             StatusHeatedZones.HeaterId eHeaterId,
                                             bool bDesiredState);

        public event _OnHeaterEnableDisable OnHeaterEnableDisable;

        private static SolidColorBrush disableColour = new SolidColorBrush(Colors.DarkGray);
        private static SolidColorBrush enableColour = new SolidColorBrush(Colors.Black);

        private bool m_bIsHeaterEnabled = true;

        #region Text box flag that are set in the XAML file.

        public enum ChckBxFlag
        {
            /// <summary>
            /// The values are inverted from their names (True is 0), so the default of a new field
            /// is True.
            /// </summary>
            True = 0,
            False = 1,
        }


        public enum TxtBxFlag
        {
            True = 0,
            False = 1,
        }


        private ChckBxFlag ChckBxVisibility;

        private Visibility chckBxTrueVisibility = Visibility.Visible;

        private Visibility chckBxFalseVisibility = Visibility.Collapsed;


        private TxtBxFlag TxtBxVisibility;

        private Visibility txtBxTrueVisibility = Visibility.Visible;

        private Visibility txtBxFalseVisibility = Visibility.Hidden;

        #endregion

        public enum e_stateLED
        {
            None = -1,		// Colour not changed
            OFF = 0,		// display as off (grey)
            ON = 1,			// display as ON (red)
        }

        public enum e_lblContent
        {
            Sample1,
            Sample2,
            PCAAmbient,
        }

        /// <summary>
        /// LED state
        /// </summary>
        private e_stateLED stateLED = e_stateLED.None;

        private double m_dTemperatureActualValue = -1;
        private double m_dTemperatureSetValue = -1;

        public ControlMaintHeatedZoneLED()
        {
            InitializeComponent();

            // Must start off disabled
            IsHeaterEnabled = false;

            this.chckbxHeatedZone.PreviewMouseDown += chckbxHeatedZone_PreviewMouseDown;
            // The text box caps input at the configured maximum, which is separate from the fixed
            // 250 used by IsTemperatureSetValueInRange.
            this.txtbxDesired.MaxValue = ACA3700IniConfig.MaxAllowedHeaterSetPoint;
            this.txtbxDesired.GotFocus += TxtbxDesired_GotFocus;
        }

        /// <summary>
        /// This is the process triggered when the desired text box is selected.
        /// Everything previously typed in the desired box is selected by default.
        /// 
        /// This is to keep the desired value shown on the MaintenanceOIServiceControl
        /// top right hand corner consistent with the desired value set in the
        /// MaintenanceOIServiceControl.
        /// </summary>
        /// <param name="sender">Object sending the event, which in our case is
        /// always the txtbxDesired text box.</param>
        /// <param name="e">RoutedEventArgs - not used in our case.</param>
        private void TxtbxDesired_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting all text on focus means typing replaces the previous set point instead of
            // appending to it.
            txtbxDesired.SelectionStart = 0;
            txtbxDesired.SelectionLength = txtbxDesired.Text.Length;
        }

        public bool IsHeaterEnabled
        {
            get { return m_bIsHeaterEnabled; }
            set
            {
                // EnableDisable runs only on a real change, so setting the same value leaves the
                // LED and check box untouched.
                if (m_bIsHeaterEnabled !=  value)
                {
                    m_bIsHeaterEnabled = value;

                    EnableDisable();
                }
            }
        }

        public StatusHeatedZones.HeaterId HeaterId
        {
            get { return m_eHeaterId; }
            set { m_eHeaterId = value; }
        }

        /// <summary>
        /// External calling object can set the Caption of the control.
        /// </summary>
        public string Caption
        {
            get { return m_strCaption; }
            set
            {
                m_strCaption = value;
                // Content is set on every assignment, including the XAML-time one, so the caption
                // shows as soon as it is declared.
                this.lblHeatedZone.Content = this.Caption;
            }
        }

        public ChckBxFlag VisibilityChckBx
        {
            get { return ChckBxVisibility; }
            set
            {
                ChckBxVisibility = value;
                this.chckbxHeatedZone.Visibility = this.GetChckBxVisibility();
            }
        }

        private Visibility GetChckBxVisibility()
        {
            switch (ChckBxVisibility)
            {
                case ChckBxFlag.True:
                    chckBxTrueVisibility = Visibility.Visible;
                    return chckBxTrueVisibility;
                case ChckBxFlag.False:
                    chckBxFalseVisibility = Visibility.Collapsed;
                    // Hiding the check box moves the caption into column 0 and spans two columns
                    // so it takes the freed space. Showing the box again does not undo this.
                    this.lblHeatedZone.SetValue(Grid.ColumnProperty, 0);
                    this.lblHeatedZone.SetValue(Grid.ColumnSpanProperty, 2);
                    return chckBxFalseVisibility;
                default:
                    return chckBxTrueVisibility;
            }
        }

        public TxtBxFlag VisibilityTxtkBx
        {
            get { return TxtBxVisibility; }
            set
            {
                TxtBxVisibility = value;
                this.txtbxDesired.Visibility = this.GetTxtBxVisibility();
            }
        }

        private Visibility GetTxtBxVisibility()
        {
            switch (TxtBxVisibility)
            {
                case TxtBxFlag.True:
                    txtBxTrueVisibility = Visibility.Visible;
                    return txtBxTrueVisibility;
                case TxtBxFlag.False:
                    // Hidden rather than Collapsed, so the desired column keeps its width and rows
                    // stay aligned.
                    txtBxFalseVisibility = Visibility.Hidden;
                    return txtBxFalseVisibility;
                default:
                    return txtBxTrueVisibility;
            }
        }

        public e_stateLED LEDState
        {
            get { return stateLED; }

            set
            {
                stateLED = value;

                this.stateLDEllpse.Fill = GetColour();
            }
        }

        private SolidColorBrush GetColour()
        {
            switch (this.stateLED)
            {
                case e_stateLED.None:           // None get's set to OFF otherwise
                case e_stateLED.OFF: return offColour;
                case e_stateLED.ON: return onColour;
                default: return offColour;
            }
        }

        /// <summary>
        /// The LED, Actual & Set fields get updated either through 
        /// a call to properties TemperatureActualValue & TemperatureSetValue.
        /// 
        /// However, this call just handles the text fields not the check box.
        /// 
        /// Only the check box is updated  when the user clicks in the checkbox 
        /// (see chckbxHeatedZone_PreviewMouseDown(...)).
        /// </summary>
        public void EnableDisable()
        {
            System.Windows.Media.SolidColorBrush brush = m_bIsHeaterEnabled ? enableColour : disableColour;

            stateLDEllpse.Stroke = brush;

            txtbxActual.IsEnabled = m_bIsHeaterEnabled;
            txtbxDesired.IsEnabled = m_bIsHeaterEnabled;         

            // Sets the tick programmatically; the mouse handler blocks user clicks, so this is the
            // only route that changes it.
            chckbxHeatedZone.IsChecked = new bool?(m_bIsHeaterEnabled);

            // The control reports its last temperature state 
            // we need to set it so that no longer displays.
            if (m_bIsHeaterEnabled == false)
            {
                // Clears the last reported colour so a disabled heater does not keep showing red;
                // None draws the same as OFF.
                this.LEDState = e_stateLED.None;  // no state (LED shown as off)
            }
        }

        private void chckbxHeatedZone_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The click is swallowed so the box never toggles itself; its tick only changes when
            // the owner sets IsHeaterEnabled in response to the event.
            e.Handled = true;
            if (HardwareController.IsMaintOperationAllowed)
            {
                if (OnHeaterEnableDisable != null)
                {
                    // Pass the desire value
                    OnHeaterEnableDisable(this, this.HeaterId, !chckbxHeatedZone.IsChecked.Value);
                }
            }
        }

        public double TemperatureActualValue
        {
            get { return m_dTemperatureActualValue; }
            set
            {
                // Starts at -1, so the first real reading always updates the label; a first
                // reading of exactly -1 would leave it blank.
                if (m_dTemperatureActualValue != value)
                {
                    m_dTemperatureActualValue = value;
                    txtbxActual.Content = GenUtil.ToText(value, 1);
                }
            }
        }

        public double TemperatureSetValue
        {
            get
            {
                // An empty box and text that will not parse both read as -1, so callers cannot
                // tell them apart from a typed -1.
                if (this.txtbxDesired.Text == string.Empty)
                {
                    return -1;
                }
                else
                {
                    try
                    {
                        // Invariant culture means a comma is not taken as a decimal separator, so
                        // "12,5" parses as 125, not 12.5.
                        return Convert.ToDouble(this.txtbxDesired.Text, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return -1;
                    }
                }
            }
            set
            {
                // The guard compares against the last value written, not the current text, so
                // writing the same value again will not restore text the user has edited since.
                if (m_dTemperatureSetValue != value)
                {
                    m_dTemperatureSetValue = value;
                    // Shown with one decimal place; the getter parses this text back, so the value
                    // read can differ from the double that was set.
                    txtbxDesired.Text = GenUtil.ToText(value, 1);
                }
            }
        }

        /// <summary>
        /// The check box is always triggered by the user and is enabled.
        /// 
        /// Therefore, the only value the user can change is the desired set point.
        /// So when checking if this object has changed, we only check the set point.
        /// </summary>
        public bool IsSetValueChanged
        {
            get 
            {
                // A disabled heater never reports a change, whatever the desired box holds.
                if (this.IsHeaterEnabled == false)
                {
                    return false;
                }

                // Compares the typed set point with the last value written through the setter;
                // exact double equality, so 120.0 against 119.95 counts as changed.
                if (this.TemperatureSetValue == m_dTemperatureSetValue)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// To send the desired set point, we have to check to
        /// see if this control is contains a valid set point.
        /// </summary>
        public bool IsSetValueValid
        {
            get
            {
                // Only an enabled heater needs a set point; a disabled one is valid even with an
                // empty box.
                if ((this.IsHeaterEnabled == true) &&
                    (this.TemperatureSetValue == -1))
                {
                    return false;
                }

                return true;
            }
        }

        private static SolidColorBrush onColour = new SolidColorBrush(
                System.Windows.Media.Colors.Red);

        private static SolidColorBrush offColour = new SolidColorBrush(
                System.Windows.Media.Colors.LightGray);

        /// <summary>
        /// The full set point of all three independent controls is
        /// sent everytime a user changes one control.
        /// 
        /// Therefore all three of these controls have to be valid, otherwise
        /// the full set point cannot be sent.
        /// </summary>
        public bool IsTemperatureSetValueInRange
        {
            get
            {
                try
                {
                    double dValue = this.TemperatureSetValue;

                    // Accepts 0.1 to 250 inclusive. The empty/unparsable sentinel -1 falls below
                    // 0.1, so a blank or non-numeric entry is always out of range; 0 is also
                    // rejected.
                    if (dValue < 0.1 ||
                        dValue > 250)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
