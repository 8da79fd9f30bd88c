/*
 * Manual pump panel in which one click handler serves the On, Off and Set buttons, telling them
 * apart by the button's displayed text. It sends Ismatec macro commands to the pump instance
 * chosen by ChassisIndex. Set validates the speed text first, writes the speed value, and then
 * issues the PumpSpeed macro.
 */
using TALRARIO.Model;
using SyviRix;
using CommonUtils;
using NorleZa.EditControls;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TALRARIO.View.Controls.Maintenance.OI_Service
{
    public partial class ControlManualPump
    {
        /// <summary>
        /// Index into ACA3700Pump.Instances used by every command; it stays 0 until ChassisIndex is
        /// assigned.
        /// </summary>
        private int m_chassisIndex;
        ViewConstants objViewConstants;
        public int ChassisIndex
        {
            get
            {
                return m_chassisIndex;
            }
            set
            {
                m_chassisIndex = value;
                OnChassisIndexChanged();
            }
        }
        public ControlManualPump()
        {
            this.InitializeComponent();
            SetLocalizedStrings();
            objViewConstants = new ViewConstants();
        }

        #region Localization
        private void SetLocalizedStrings()
        {
            btnPumpOn.Content = LocalizedStrings.GetLocalizedString("IDS_Manual_Pumpon");
            btnPumpOff.Content = LocalizedStrings.GetLocalizedString("IDS_Manual_Pumpoff");
            labelSpeed.Content = LocalizedStrings.GetLocalizedString("IDS_Manual_Speed");
            btnSet.Content = LocalizedStrings.GetLocalizedString("IDS_Manual_Set");

        }
        #endregion

        /// <summary>
        /// Dispatch depends on the trimmed button Content equalling the ViewConstants strings, so
        /// the localized captions set in SetLocalizedStrings must match those constants or the
        /// click sends nothing.
        /// </summary>
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            string commandType = (sender as Button).Content.ToString();
            if (commandType.Trim() == objViewConstants.PumpOFF)
            {
                ACA3700Pump.Instances[m_chassisIndex].SetIsmatecMacro(ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpOff);
            }
            else if (commandType.Trim() == objViewConstants.PumpON)
            {
                ACA3700Pump.Instances[m_chassisIndex].SetIsmatecMacro(ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpOn);
            }
            // Example: "250" converts to 250 and is written; "70000" and "-1" fall outside the
            // ushort range and "abc" does not parse, and each of these shows the integer error and
            // sends nothing.
            if (commandType.Trim() == objViewConstants.Set)
            {
                int pumpSpeedValue = 0;
                // Only an exactly empty string gets the empty-speed message; whitespace-only text
                // reaches the conversion and fails there instead.
                if (txtBoxSpeed.Text == "")
                {
                    GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SPEED_EMPTY"));                    
                    return;
                }
                try
                {
                    // Non-numeric text or values outside the ushort range throw and are reported as
                    // needing an integer.
                    pumpSpeedValue = System.Convert.ToUInt16(txtBoxSpeed.Text);
                }
                catch
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SPEED_AS_INT")); 
                    return;
                }
                // The value was parsed within the ushort range, so the cast to ushort does not
                // wrap.
                ACA3700Pump.Instances[m_chassisIndex].SetIsmatecSetSpeed((ushort)pumpSpeedValue);
                // The speed value is written before the PumpSpeed macro is issued to the same pump
                // instance.
                ACA3700Pump.Instances[m_chassisIndex].SetIsmatecMacro(ACA3700AutoSamplerAndPump.RegisterIsmatecMacro.PumpSpeed);
            }
        }

        private void OnChassisIndexChanged()
        {

        }
    }
}
