using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TALRARIO.Model;
using CommonUtils;
using NorleZa.PageControls;

namespace TALRARIO
{
    /// <summary>
    /// Interaction logic for PageMaintenance.xaml
    /// </summary>
    public partial class DialogMaintenance : PageBase
    {
        #region Constructors

        public DialogMaintenance()
        {
            InitializeComponent();
            Title = "Perform Maintenance";
            // Each of the FIA_VALVE_COUNT entries starts as false.
            m_FIAValveState = new bool[FIA_VALVE_COUNT];
            for (int i = 0; i < FIA_VALVE_COUNT; ++i)
            {
                m_FIAValveState[i] = false;
            }

            // Subscriptions and the timer are set up in Loaded rather than here so that Unloaded
            // can undo them each time the page leaves the tree.
            Loaded += DialogMaintenance_Loaded;
            Unloaded += DialogMaintenance_Unloaded;
        }

		#endregion Constructors

		#region Properties

		#region DisplayMode

		/// Diplay modes for the maintenance screen -- there are two possible screens. The first is for end users
		/// and the second for the field service teams.
		private enum MaintDisplayMode
        {
            None = 0,
            User,
            OIService
        }

        private MaintDisplayMode DisplayMode
        {
            get
            {
                return m_DisplayMode;
            }
            set
            {
                // Assigning the current mode again does nothing. m_DisplayMode starts as None (0),
                // so the first assignment in Loaded always rebuilds the grid.
                if (m_DisplayMode != value)
                {
                    m_DisplayMode = value;
                    ApplyDisplayMode();
                }
            }
        }

		#endregion DisplayMode

		#region FIA_VALVE_COUNT

		/// the number of FIA valves
		private const int FIA_VALVE_COUNT = 6;

        #endregion

        #region m_ctrlControlOIMaintenance

        private ControlOIMaintenance m_ctrlControlOIMaintenance = new ControlOIMaintenance();

        #endregion

        #region m_currentMaintScreen

        private UIElement m_currentMaintScreen;

        #endregion

        #region m_DisplayMode

        private MaintDisplayMode m_DisplayMode;

        #endregion

        #region m_FIAValveState

        private bool[] m_FIAValveState;

        #endregion

        #region m_timer

        private System.Threading.Timer m_timer;

        #endregion

        #region m_keys

        /// <summary>
        /// Holds the keys pressed since the last key-up, with no key repeated twice in a row.
        /// </summary>
        private List<Key> m_keys = new List<Key>();

        #endregion

        #region m__OnUpdateDisplay

        private delegate void _OnUpdateDisplay(Object objSender, Object objData);

        /// <summary>
        /// Set only at the end of Loaded; OnTimer checks it for null.
        /// </summary>
        private _OnUpdateDisplay m__OnUpdateDisplay;

		#endregion m__OnUpdateDisplay

		#endregion Properties

		#region Methods

		private void DialogMaintenance_Loaded(object sender, RoutedEventArgs e)
        {
            DisplayMode = MaintDisplayMode.OIService;

			StatusPollar.MaintScreenVisible = true;

			ControlLEDWithButton.OnButtonClickCallback += OnButtonClick;
            ControlMaintAutoSampler.OnAutoSamplerButtonClick += AutoSamplerButtonClick;
			ControlMaintHeatedZone.OnSetHeaterTemperature += ControlMaintHeatedZone_OnSetHeaterTemperature;

			System.Threading.TimerCallback timecallbackdel = new System.Threading.TimerCallback(OnTimer);
			// Created without a due time, so nothing fires until Change is called.
			m_timer = new System.Threading.Timer(timecallbackdel);

			// The first tick runs at once on a thread-pool thread and may come before
			// m__OnUpdateDisplay is set on the next line; the null check in OnTimer skips that
			// tick.
			m_timer.Change(0, 1000);

			m__OnUpdateDisplay = OnUpdateDisplay;
		}

		private void DialogMaintenance_Unloaded(object sender, RoutedEventArgs e)
		{
			StatusPollar.MaintScreenVisible = false;
			ControlLEDWithButton.OnButtonClickCallback -= OnButtonClick;
			ControlMaintAutoSampler.OnAutoSamplerButtonClick -= AutoSamplerButtonClick;
			ControlMaintHeatedZone.OnSetHeaterTemperature -= ControlMaintHeatedZone_OnSetHeaterTemperature;

			// Guards against Unloaded arriving when Loaded never created the timer.
			if (m_timer != null)
			{
				m_timer.Dispose();
			}
		}

		private void OnTimer(object stateData)
		{
			// Dispatcher.Invoke blocks the timer thread until the UI thread has finished the
			// refresh.
			if ((GenUtil.IsInvokeRequired()) && (m__OnUpdateDisplay != null))
			{
				Dispatcher.Invoke(m__OnUpdateDisplay, this, null);
			}
		}

		private void OnUpdateDisplay(Object objSender, Object objData)
        {
			// User mode has no screen to refresh, and None falls through without action.
			switch (DisplayMode)
			{
				case MaintDisplayMode.User:
					break;

				case MaintDisplayMode.OIService:
					m_ctrlControlOIMaintenance.UpdateDisplay();

					break;
			}
		}

		public override void HandleKeyDown(Object sender, KeyEventArgs e)
        {
            if ((m_keys.Count == 0) || (e.Key != m_keys[m_keys.Count - 1]))
            {
                m_keys.Add(e.Key);
                if (m_keys.Count == 3)
                {
                    if ((m_keys[0] == Key.LeftCtrl) || (m_keys[0] == Key.RightCtrl))
                    {
                        if ((m_keys[1] == Key.O) && (m_keys[2] == Key.I))
                        {
                            m_keys.Clear();
                            SwapDisplayMode();
                        }
                    }
                }
            }
        }

        public override void HandleKeyUp(Object sender, KeyEventArgs e)
        {
            // New key sequence, so reset
            m_keys.Clear();
        }

        private void SwapDisplayMode()
        {
			if (DisplayMode == MaintDisplayMode.OIService)
			{
				// Pending diagnostics edits are saved before the service control is taken off the
				// grid.
				if (m_ctrlControlOIMaintenance.cntrlMaintDiagnostics.IsDataChanged())
				{
					m_ctrlControlOIMaintenance.cntrlMaintDiagnostics.Save();
				}
			}

			// Toggles between the two modes; from None it goes to OIService.
			DisplayMode = (m_DisplayMode == MaintDisplayMode.User) ? MaintDisplayMode.OIService : MaintDisplayMode.User;
		}

		private void ApplyDisplayMode()
        {
            // The previous screen is removed first so the grid never holds two maintenance
            // screens.
            if (m_currentMaintScreen != null)
            {
                grdMain.Children.Remove(m_currentMaintScreen);
            }
            // User mode clears m_currentMaintScreen, so the service control just removed is not
            // added again.
            switch (m_DisplayMode)
            {
                case MaintDisplayMode.User:
                    m_currentMaintScreen = null;
                    break;

                case MaintDisplayMode.OIService:
                    m_currentMaintScreen = m_ctrlControlOIMaintenance;
                    break;
                default:
                    m_currentMaintScreen = null;
                    break;
            }
            if (m_currentMaintScreen != null)
            {
                grdMain.Children.Add(m_currentMaintScreen);
                // Places the screen in row 0 of grdMain.
                m_currentMaintScreen.SetValue(Grid.RowProperty, 0);
            }
        }

        private bool ControlMaintHeatedZone_OnSetHeaterTemperature(object sender, int eHeaterId, double dTemperatureSetValue)
        {
            // Passes the hardware call's result back to the heated-zone control.
            return HardwareController.SetHeaterTemperature(eHeaterId, dTemperatureSetValue);
        }

        private void OnButtonClick(
            Object sender,
            ControlLEDWithButton.e_btnContent btnContent,
            int nAddlData,
            ControlLEDWithButton.e_btnLEDState eLedState)
        {
            // The requested state is the opposite of the LED's current state: ON asks for false
            // and any other state asks for true, so each click toggles the output.
            bool bValue = (eLedState == ControlLEDWithButton.e_btnLEDState.ON) ? false : true;
            switch (btnContent)
            {
                case ControlLEDWithButton.e_btnContent.UVLamp:
                    HardwareController.SetUVLamp(nAddlData, bValue);
                    break;
                case ControlLEDWithButton.e_btnContent.RotateValve:
                    HardwareController.SetSixPortValve((HardwareController.ValveIds)nAddlData, bValue);
                    break;
                case ControlLEDWithButton.e_btnContent.Relay1:
                    HardwareController.SetRelayOutPut1(nAddlData, bValue);
                    break;
                case ControlLEDWithButton.e_btnContent.Relay2:
                    HardwareController.SetRelayOutPut2(nAddlData, bValue);
                    break;
                case ControlLEDWithButton.e_btnContent.FIAValvesChannel1:
                case ControlLEDWithButton.e_btnContent.FIAValvesChannel2:
                    // nAddlData packs two valves per chassis, so 5 gives chassis 2 and valve 1.
                    // The target state is the opposite of the SixPortValves value reported in
                    // CurrentHWStatus, not the opposite of the LED state, and the unsplit
                    // nAddlData goes to SetValveState.
                    int chassis = nAddlData / 2;
                    int valve = nAddlData - 2 * chassis;
                    HWStatus.FIAValves valveState = CurrentHWStatus.HWStatus.SystemInformationMainPic.ChassisInfo[chassis].Valves.FIAValve[valve];
                    HardwareController.SetValveState(nAddlData, !valveState.SixPortValves);
                    break;
            }
        }

        private void AutoSamplerButtonClick(Object sender,string btnContent,string strVal, ControlMaintAutoSampler.ePumpState bPumpOn, ref string strResponse)
        {
            // Labels are matched exactly and case-sensitively. Tube, Tray, Pump and any unknown
            // label do nothing, and strResponse is left as the caller passed it.
            switch (btnContent)
            {
                case "Home":
                    ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.Home);
                    break;
                case "Rinse":
                    ACA3700AutoSampler.InstancePrimary.Rinse();
                    break;
                case "Down":
                    ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.Moveneedledownx);
                    break;
                case "Up":
                    ACA3700AutoSampler.InstancePrimary.SetCetacMacro(ACA3700AutoSamplerAndPump.RegisterCetacMacro.MoveNeedleUp);
                    break;
                case "Tube":
                case "Tray":
                case "Pump":
                default:
                    break;
            }
        }

        #endregion
    }
}
