/*
 * A maintenance panel for driving the autosampler by hand. Each button is handled by btn_Click,
 * which picks a command by comparing the button's trimmed caption with ViewConstants strings. It
 * then calls ACA3700AutoSampler.InstancePrimary to go home or to wash, switch the pump, move the
 * needle, or move to a vial. Captions are set from localized strings while matching uses
 * ViewConstants, so the two must yield the same text for a button to act. Needle-down and
 * move-to-vial parse integers from text boxes and return early with a message on bad input, which
 * skips the static OnAutoSamplerButtonClick callback. UpdateDisplay sets the vial box's upper
 * limit from the sampler type.
 */
using SyviRix;
using TALRARIO.Model;
using CommonUtils;
using RSTReader;
using System.Windows.Controls;
using static TALRARIO.ControlMaintAutoSampler;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintAutoSampler.xaml
    /// </summary>
    public partial class ControlMaintAutoSampler : UserControl
    {
        /// <summary>
        /// Signature of the click callback; strResponse is passed by ref so a subscriber can hand
        /// back text, which btn_Click does not read afterwards.
        /// </summary>
        public delegate void _OnAutoSamplerButtonClick(object sender, string btnContent, string strVal, ePumpState bPumpOn, ref string strResponse);

        /// <summary>
        /// None is the default, so PumpState stays None unless set through the property; btn_Click
        /// only passes it to the callback.
        /// </summary>
        public enum ePumpState
        {
            None,
            Off,
            On
        }

        TALRARIO.View.ViewConstants objViewConstants;
        /// <summary>
        /// Static, so every instance of the panel invokes the same callback, and assigning it
        /// replaces any earlier subscriber.
        /// </summary>
        public static _OnAutoSamplerButtonClick OnAutoSamplerButtonClick = null;
        ePumpState m_ePumpState;

        public ePumpState PumpState { get => m_ePumpState; set => m_ePumpState = value; }

        /// <summary>
        /// User Control Constructor for AutoSampler control in Maintenance Screen
        /// </summary>
        public ControlMaintAutoSampler()
        {
            InitializeComponent();
            SetLocalizedStrings();
            objViewConstants = new TALRARIO.View.ViewConstants();
        }
        /// <summary>
        /// Set all localized strings
        /// </summary>
        private void SetLocalizedStrings()
        {
            btnHome.Content = LocalizedStrings.GetLocalizedString("IDS_Go_Home");
            btnPumpOn.Content = LocalizedStrings.GetLocalizedString("IDS_Pump_On");
            btnNeedleUP.Content = LocalizedStrings.GetLocalizedString("IDS_Needle_Up");
            btnNeedleDown.Content = LocalizedStrings.GetLocalizedString("IDS_Needle_Down");
            btnWash.Content = LocalizedStrings.GetLocalizedString("IDS_Go_Wash");
            btnPumpOFF.Content = LocalizedStrings.GetLocalizedString("IDS_Pump_Off");
            labelDepth.Content = LocalizedStrings.GetLocalizedString("IDS_Depth");
            btnMoveToVial.Content = LocalizedStrings.GetLocalizedString("IDS_Move_Vial");
            labelVial.Content = LocalizedStrings.GetLocalizedString("IDS_Vial");
        }

        public void UpdateDisplay()
        {
            // ATS_8 samplers get a vial upper limit of 909, and every other sampler type gets 910.
            if (OnlineActiveConfig.ConfigData.SamplerSettings.SamplerType == SamplerTypes.ATS_8)
            {
                this.txtBoxVial.MaxValue = 909;
            }
            else
            {
                this.txtBoxVial.MaxValue = 910;
            }
        }

        /// <summary>
        /// Send the autosampler command that belongs to the clicked button
        /// </summary>
        private void btn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // strResponse and strMsg stay empty here; only the callback can change strResponse
            // through its ref parameter.
            string strResponse = "";
            // The handler expects a Button sender; any other sender makes the cast null and the
            // Content access fails.
            string btnContent = (sender as Button).Content.ToString();
            string strMsg = "";

            if (btnContent.Trim() == objViewConstants.GoToHOME)
            {
                ACA3700AutoSampler.InstancePrimary.GotoPosition(0, 0, 0);
            }
            else if (btnContent.Trim() == objViewConstants.GoToWASH)
            {
                ACA3700AutoSampler.InstancePrimary.GotoWash();
            }
            else if (btnContent.Trim() == objViewConstants.PumpOFF)
            {
                ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.PumpOff);
            }
            else if (btnContent.Trim() == objViewConstants.PumpON)
            {
                ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.Pumpon);
            }
            else if (btnContent.Trim() == objViewConstants.NeedleUP)
            {
                ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.MoveNeedleUp);
            }
            else if (btnContent.Trim() == objViewConstants.NeedleDOWN)
            {
                int depth = 0;
                // Only an exactly empty box is caught here; whitespace such as "  " reaches
                // Convert.ToInt32, throws and shows the integer-format error instead.
                if (this.txtBoxDepth.Text == "")
                {
                    CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_DEPTH_OF_FIELD_EMPTY"));
                    return;
                }
                else
                {
                    try
                    {
                        // Example: "12" parses to 12, while "12.5" or "abc" throws and is reported
                        // with MSG_DEPTH_AS_INT.
                        depth = System.Convert.ToInt32(this.txtBoxDepth.Text);
                    }
                    catch
                    {
                        CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_DEPTH_AS_INT"));
                        return;
                    }
                }
                // Depth is sent before the needle-down macro so that the macro uses it. The ushort
                // cast is unchecked by default, so -1 becomes 65535.
                ACA3700AutoSampler.InstancePrimary.SetDepth((ushort)depth);
                ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.Moveneedledownx);
            }
            else if (btnContent.Trim() == objViewConstants.MovetoVial)
            {
                int vialNum = 0;
                if (this.txtBoxVial.Text == "")
                {
                    CommonUtils.GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_VIAL_NUM_EMPTY"));
                    return;
                }
                else
                {
                    try
                    {
                        // The parsed number is passed on without a check against
                        // txtBoxVial.MaxValue in this method.
                        vialNum = System.Convert.ToInt32(this.txtBoxVial.Text);
                    }
                    catch
                    {
                        CommonUtils.GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_ENTER_VIAL_NO"));
                        return;
                    }
                }
                ACA3700AutoSampler.InstancePrimary.MoveToVial(vialNum);
            }

            // The callback runs after any handled command, and also for captions that match none,
            // but not after the early returns above.
            if (OnAutoSamplerButtonClick != null)
            {
                OnAutoSamplerButtonClick(this, btnContent, strMsg, m_ePumpState, ref strResponse);
            }
        }
    }
}
