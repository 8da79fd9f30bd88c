/*
 * Shows the UV lamp state of one chassis on a button LED. UpdateDisplay reads Valves.UVLamp from
 * the shared CurrentHWStatus snapshot for the chassis chosen by ChassisIndex, and maps true to ON
 * and false to OFF. Setting ChassisIndex also stores the index in the button's AddlData.
 */
using SyviRix;
using static TALRARIO.HWStatus;
using System.Windows.Controls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for ControlMaintMisc.xaml
    /// </summary>
    public partial class ControlMaintMisc : UserControl
    {
        private int m_chassisIndex;

        public int ChassisIndex 
        { 
            get { return m_chassisIndex; } 
            set 
            {
                m_chassisIndex = value; 
                OnChassisIndexChanged();
            } 
        }

        public ControlMaintMisc()
        {
            InitializeComponent();
        }

        public void UpdateDisplay()
        {
            // Uses whichever index was last assigned. Before any assignment this is 0.
            var chassisInfo = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[m_chassisIndex];
            btnLEDUVLamp.LEDState = GetLedbtnState(chassisInfo.Valves.UVLamp);
        }

        private ControlLEDWithButton.e_btnLEDState GetLedbtnState(bool bStateValue)
        {
            return (!bStateValue ? ControlLEDWithButton.e_btnLEDState.OFF : ControlLEDWithButton.e_btnLEDState.ON);
        }

        #region Helper routines
        private void OnChassisIndexChanged()
        {
            // Copies the chassis index onto the button so whatever handles the button can tell
            // which chassis it belongs to.
            btnLEDUVLamp.AddlData = m_chassisIndex;
        }
        #endregion
    }
}
