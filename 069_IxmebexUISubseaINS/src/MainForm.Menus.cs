/*
 * Menu and context-menu handlers of the main form open the configuration, aiding and statistics
 * windows and send aiding on/off commands to the INS through m_lsPort. Most configuration handlers
 * share one gate, m_activeForm: while it holds a form, any other gated click only brings that form
 * to the front. The INS settings dialog sets and clears the gate around ShowDialog, while modeless
 * forms are stored in it and get ActiveChildFormClosing hooked to their FormClosing. Statistics,
 * chart, comms map, terminal and sensor offset viewers skip the gate and can stay open beside it.
 * Right-clicking a status LED builds a fresh context menu that reuses these handlers, with enable
 * states taken from the system configuration, licence and app level; its Enable/Disable items go
 * to OnINSAiding_Click, which sends the matching INS USE command and on most paths then fires a
 * configuration save.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Generic;
using Ixmebex.A5Network;
using Ixmebex.FeedPages;
using Ixmebex.Helpers;
using Ixmebex.HubConfig;
using Ixmebex.INS.UISubseaIns.HubCommable;
using Ixmebex.ModuleConfigForms;
using Ixmebex.NMEA_Parser;
using Ixmebex.PageInterfaces;
using Ixmebex.PCPortHelper;
using Ixmebex.SystemPage;
using Ixmebex.TimePage;
using Ixmebex.ToolsForms;
using Ixmebex.UI;
using Ixmebex.UISprintConfiguration;
using Ixmebex.UISprintConfiguration.A5Network;
using Ixmebex.UISprintConfiguration.SensorOffsets;
using GeodesyLib;
using Ixmebex.INS;
using Ixmebex.INS.UISubseaIns.Properties;
using Ixmebex.UIControls;
using Ixmebex.INS.UISubseaINS;
using Ixmebex.InsConsole;
using Ixmebex.LicenseInfo;
using Ixmebex.SensorGraphicalDisplay;
using Ixmebex.HubComms;
using Ixmebex.LsCommsPage;
using Ixmebex.LBLBeaconDatabase;
using Ixmebex.Messages;
using Ixmebex.INSUtility;

namespace Ixmebex.UISubseaINS
{
	public partial class MainForm : Form, IErrorReport
	{
		#region Menu Items Clicks
		/// <summary>
		/// Opens the INS settings dialog modally, passing the initialised flag and the aiding
		/// tracker. The dialog is held in m_activeForm only while ShowDialog blocks, and it is
		/// cleared afterwards so the next gated menu click can open a form again.
		/// </summary>
		private void INSSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_activeForm == null)
            {
            var form = new ModuleConfigForms.INS(m_bINSInitialised, m_keepTrackOfAiding);
            m_activeForm = form;
            form.ShowDialog();
            // ShowDialog does not dispose a modal form when it closes, so it is disposed here
            // before the gate is released.
            form.Dispose();
            m_activeForm = null;
            }
            else
            {
                // Another gated form is already open, so only that form is raised and no second
                // window is created.
                m_activeForm.BringToFront();
                
            }

		}

		/// <summary>
		/// Shows the USBL aiding form modelessly, owned by the main form. The instance comes from a
		/// static accessor, so it may already be visible, and the visible case only raises it.
		/// </summary>
		private void USBLAidingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = FmUSBL.GetStaticForm();
				// ActiveChildFormClosing is hooked before the form is shown, so the handler is
				// attached when the user closes the form.
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                // The form is stored as the gate only after it is shown. Other gated menu items
                // then just raise it until the closing handler runs.
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
			
		}

		/// <summary>
		/// Same gated, modeless pattern as USBL, for the external position aiding form.
		/// </summary>
		private void ExternalPositionAidingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = FmExternalPosition.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }

		}

		/// <summary>
		/// Same gated, modeless pattern, for the pressure depth aiding form. The ledDepth context
		/// menu item also uses this handler.
		/// </summary>
		private void PressureDepthAidingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = Depth.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
		}

		/// <summary>
		/// Same gated, modeless pattern, for the GPS aiding form.
		/// </summary>
		private void tsmiGpsAiding_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = FmGps.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
		}

		/// <summary>
		/// Same gated, modeless pattern, for the DVL aiding form. The ledDVL and ledSV context menu
		/// items both use this handler.
		/// </summary>
		private void DVLAidingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = DVL.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
               
            }
		}


		/// <summary>
		/// Same gated, modeless pattern, for the time synchronisation form. The ledTimeSynch
		/// context menu enables this only once the system is initialised.
		/// </summary>
		private void TimeSynchToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = TimeSynch.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
		}

		/// <summary>
		/// Checks the gate but does not set it. While the logging dialog is open, ShowDialog blocks
		/// input to the main form, so the menu cannot be reached anyway.
		/// </summary>
		private void LoggingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = new Logging();
				form.ShowDialog();
				form.Dispose();
			}
			else
			{
				m_activeForm.BringToFront();
				
			}
            
		}

		/// <summary>
		/// Same gated, modeless pattern, for the PC output ports form.
		/// </summary>
		private void PCPortsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = Output.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
		}

		/// <summary>
		/// Same gated, modeless pattern, for the Lodestar output ports form.
		/// </summary>
		private void LodestarPortsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = LS_Output.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();
                
            }
		}
       
		/// <summary>
		/// Opens the remote points dialog modally and disposes it afterwards. Like Logging, it
		/// checks the gate without setting it.
		/// </summary>
		private void ConfigureRemotePointsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = new RemotePoints();
				form.ShowDialog();
				form.Dispose();
			}
            else
            {
                m_activeForm.BringToFront();
               
            }
		}


        /// <summary>
        /// Toggles the terminal window without checking the gate. m_fmTerminal must already exist,
        /// because it is dereferenced here without a null check.
        /// </summary>
        private void TerminalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_fmTerminal.Visible)
                m_fmTerminal.BringToFront();
            else
                m_fmTerminal.Show();
        }

        /// <summary>
        /// Loads the default configuration into m_settings only when no gated form is open, so the
        /// open form is not left showing stale settings.
        /// </summary>
        private void LoadDefaultConfiguration_Click(object sender, EventArgs e)
        {        
            if (m_activeForm == null)
            {
                m_customConfigurations.LoadDefaultConfiguration(m_settings, true);
            }
            else
            {
                m_activeForm.BringToFront();
            }
        }

        /// <summary>
        /// Same gated, modeless pattern, for the export form, which comes from GetExportSprintCfg.
        /// </summary>
        private void ExportConfigurationAndLogFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_activeForm == null)
            {
                var form = FmExport_Sprint_Cfg.GetExportSprintCfg();
                form.FormClosing += ActiveChildFormClosing;
                if (form.Visible)
                    form.BringToFront();
                else
                    form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();

            }
        }


		/// <summary>
		/// Close raises the main form's FormClosing and FormClosed events, so any shutdown work
		/// attached to them runs from this menu item too.
		/// </summary>
		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Shows the splash form as a modal About box owned by this form. It is not gated.
		/// </summary>
		private void OnAbout_Click(object sender, EventArgs e)
		{
			var about = new Splash(true)
			{
				Owner = this
			};

			// Switches the splash into About box mode before ShowDialog, so the mode is in place
			// when the form first appears.
			about.StartAboutBoxMode();
			about.ShowDialog();
			about.Dispose();
		}

		/// <summary>
		/// Same gated, modeless pattern, for the LBL aiding form. The ledLBL context menu also uses
		/// this handler.
		/// </summary>
		private void OnLBLToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                var form = FmLBL.GetStaticForm();
				form.FormClosing += ActiveChildFormClosing;
				if (form.Visible)
					form.BringToFront();
				else
					form.Show(this);
                m_activeForm = form;
            }
			else
			{
				m_activeForm.BringToFront();
				
			}
            
		}

		/// <summary>
		/// Chart settings are not gated, so they can be opened while a configuration form holds
		/// m_activeForm.
		/// </summary>
		private void OptionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var chartSettingsForm = NavChartSettings.GetNavChartSettings();
			if (chartSettingsForm.Visible)
				chartSettingsForm.BringToFront();
			else
                chartSettingsForm.Show(this);
        }

		/// <summary>
		/// Not gated. The ledINS context menu item "View INS Statistic" uses this handler too.
		/// </summary>
		private void OnStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var objFormINSStatistics = FmINSStatistics.GetFormINSStatistics();
			if (objFormINSStatistics.Visible)
				objFormINSStatistics.BringToFront();
			else
				objFormINSStatistics.Show(this);
		}

		/// <summary>
		/// Same gated, modeless pattern as the other forms. In addition, the state event is hooked
		/// so the main form learns about logging changes.
		/// </summary>
		private void OnMetrologyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // check wheater the metrology form is already been opened, 
            // if yes just need to bring the the focus on the form
            // if not, need to open the new one.
            if (m_activeForm == null)
            {
                var form = FmMetrology.GetMetrologyForm();
                form.FormClosing += ActiveChildFormClosing;
                // This subscription keeps m_bMetrologyDataLogging in step with the metrology form
                // for as long as that form raises the event.
                form.OnMetrologyStatechangedEvent += MetrologyStateChangedEventHandler;
                if (form.Visible)
                    form.BringToFront();
                else
                    form.Show(this);
                m_activeForm = form;
            }
            else
            {
                m_activeForm.BringToFront();

            }
        }
       
        // This event handler will be called once the Metrology Data Logging check box is checked - True or False
        // if checked then "m_bMetrologyDataLogging" will be true.
        // if unchecked will be false.
        private void MetrologyStateChangedEventHandler(object sender, bool bMetrologyDataLogging)
        {
            m_bMetrologyDataLogging = bMetrologyDataLogging;
        }

		/// <summary>
		/// The five aiding statistic viewers below are not gated and are shown owned by the main
		/// form. Each one serves as the "View ... Aiding" item in its LED's context menu.
		/// </summary>
		private void OnLBLAidingToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var form = FmLBLStatistic.GetLBLStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }

		private void DVLAidingViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var form = FmDVLStatistic.GetDVLStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }

		private void GPSAidingViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var form = FmGPSStatistic.GetGPSStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }
		
		private void USBLAidingViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
            FmUSBLStatistic form = FmUSBLStatistic.GetUSBLStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }

		private void DepthAidingViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var form = FmPressureDepthStatistic.GetDepthStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }

		/// <summary>
		/// Opens the viewer for the external position key used by the ledXPos menu.
		/// </summary>
		private void ExternalPositionAidingViewToolStripMenuItem_Click(object sender, EventArgs e)
		{
            var form = FmExternalPositionStatistic.GetXPOSStatistic();
			if (form.Visible)
				form.BringToFront();
			else
                form.Show(this);
        }

		#endregion

		/// <summary>
		/// Opens the comms map viewer, outside the gate.
		/// </summary>
		private void OnViewCommsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var form = FmViewCommsMap.GetForm();
			if (form.Visible)
				form.BringToFront();
			else
				form.Show(this);
		}

		/// <summary>
		/// Imports a configuration from the library only when no gated form is open.
		/// </summary>
		private void LoadConfigurationFileFromLibrary_Click(object sender, EventArgs e)
		{
			if (m_activeForm == null)
			{
                // m_state is reset to LsState.Unknown only when the import reports success, so a
                // cancelled or failed import leaves the state as it was.
                if (m_customConfigurations.ImportConfiguration(m_settings, true, true))
                    m_state = LsState.Unknown;
            }
            else
            {
                m_activeForm.BringToFront();
                
			}
			
		}

        /// <summary>
        /// Creates the hub window on first use and reuses it afterwards. It is shown without an
        /// owner and is not part of the m_activeForm gate.
        /// </summary>
        private void OnHubUI_Click(object sender, EventArgs e)
        {
            if (m_fmHub == null)
            {
                m_fmHub = new InsMain(m_manager)
                {
                    Tag = this   // Setting Main form as the parent form of sprint ui to propogate dispose
                };
                m_fmHub.Show();
            }
            else
            {
                // A hidden hub window is shown again instead of being recreated, so its state
                // carries over between opens.
                if (m_fmHub.Visible)
                    m_fmHub.BringToFront();
                else
                    m_fmHub.Show();
            }
        }
		#region ILodestarHost

		/// <summary>
		/// Error callback for the error report interface. args may be null, and in that case a null
		/// message and exception are passed on.
		/// </summary>
		public void ExceptionHandler(object sender, ErrorReportArgs args)
		{
			// Debug.Assert only runs in debug builds. In a release build, a sender that is not
			// ILodestar makes the cast below throw InvalidCastException.
			Debug.Assert(sender is ILodestar);
			var msg = args?.Message;
			var ex = args?.Exception;
			SendError((ILodestar)sender, msg, ex);

		}

        // <summary>
        // Sense Offsets button clicked. Launch the Sensor Offsets Viewer.
        // </summary>
        private void sensorOffsetsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shown without an owner, unlike the other viewers. It is also not gated.
            ViewSensorOffset form = ViewSensorOffset.GetViewSensorOffsetForm();
            if (form.Visible)
                form.BringToFront();
            else
                form.Show();
        }
        #endregion

        /// <summary>
        /// Builds the right-click menu for a status Led each time the mouse goes down on it. The
        /// ContextMenuStrip is assigned here, before the right click completes, so the menu that
        /// opens reflects the current configuration and licence.
        /// </summary>
        void Led_MouseDown(object sender, MouseEventArgs e)
		{
			var systemCfg = SystemCfg.GetCfg();
			// Only the right button rebuilds the menu. Left or middle clicks leave any earlier
			// menu in place.
			if (e.Button != MouseButtons.Right)
			{ return; }

            // Pattern matching both filters out senders that are not Led and binds linkName, whose
            // Name selects the case below.
            if (!(sender is Led linkName))
            { return; }

			var createOption = new ContextMenuStrip();
			var optionCollection = new List<ToolStripItem>();
			var configureOption = new ToolStripMenuItem("Configure");
            // ins_state starts as the initialised flag. Each aiding case narrows it further before
            // it is used for enabling.
            var ins_state = systemCfg.Initialised;
            bool allow = false;

            // allow is true only when the sensor type and the system are initialised and the
            // licensed IMU type equals the configured Lodestar sensor type. For example, a licence
            // for one IMU type with a different configured type keeps every aiding item disabled.
            LicenseDetails GetLicense = SprintLicense.GetLicenseDetails(null);
            if (systemCfg.IsLodestarSensorTypeInitialised == true && systemCfg.Initialised == true
                                && GetLicense.ImuSensorType == systemCfg.LodestarSensorType)
            {
               allow = true; 
            }

			// An Led whose name matches no case gets an empty menu.
			switch (linkName.Name)
			{
				// The ledAHRS and ledLodestar configure items are always enabled and both open the
				// same Lodestar handler.
				case "ledAHRS":
					configureOption.Click += LodestarToolStripMenuItem1_Click;
					optionCollection.Add(configureOption);
					break;

				case "ledLodestar":
					configureOption.Click += LodestarToolStripMenuItem1_Click;
					optionCollection.Add(configureOption);
					break;

				// Time sync configuration depends only on initialisation, not on the licence or
				// allow.
				case "ledTimeSynch":
					configureOption.Click += TimeSynchToolStripMenuItem_Click;
					configureOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					break;

				case "ledLogging":
					configureOption.Click += LoggingToolStripMenuItem_Click;
					optionCollection.Add(configureOption);
					break;

				// key, viewOption, optionText and enableOption are declared in the first case that
				// needs them. A C# switch shares one scope across its cases, which is why later
				// cases assign them without var.
				case "ledINS":
					configureOption.Click += INSSettingsToolStripMenuItem_Click;
					var key = "INS";
					var viewOption = new ToolStripMenuItem("View INS Statistic");
					viewOption.Click += OnStatisticsToolStripMenuItem_Click;
					viewOption.Tag = key;
					// Configuring the INS needs allow, but viewing its statistics needs only
					// initialisation.
					configureOption.Enabled = allow;
                    viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(viewOption);
					break;

				case "ledDepth":
					configureOption.Click += PressureDepthAidingToolStripMenuItem_Click;
					key = "Depth";
					// The item text shows the opposite of the current state. OnINSAiding_Click
					// branches on this exact "Enable" text, so the two must match.
					var optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					var enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View Pressure Depth Aiding");
					viewOption.Click += DepthAidingViewToolStripMenuItem_Click;
                    viewOption.Tag = key;
					// The app level check is case-insensitive because of ToUpper. For example, if
					// the system is initialised, allow is true, the level is "Subsea_INS" and the
					// licence has Pressure, all three items are enabled; if any of these fails,
					// all three are disabled.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.Pressure && allow ;
					enableOption.Enabled = ins_state;
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				case "ledDVL":
					configureOption.Click += DVLAidingToolStripMenuItem_Click;
					key = "DVL";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View DVL Aiding");
					viewOption.Click += DVLAidingViewToolStripMenuItem_Click;
					viewOption.Tag = key;
					// Same rule as Depth, but gated on the DVL licence flag.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.DVL && allow;
					enableOption.Enabled = ins_state;
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				case "ledGPS":
					configureOption.Click += tsmiGpsAiding_Click;
					key = "GPS";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View GPS Aiding");
					viewOption.Click += GPSAidingViewToolStripMenuItem_Click;
					viewOption.Tag = key;
					// Same rule, gated on the GPS licence flag.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.GPS && allow;
					enableOption.Enabled = ins_state;
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				case "ledLBL":
					configureOption.Click += OnLBLToolStripMenuItem_Click;
					key = "LBL";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View LBL Aiding");
					viewOption.Click += OnLBLAidingToolStripMenuItem_Click;
					viewOption.Tag = key;
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.LBL && allow;
					// Enabling LBL also needs m_insNotInitialised to be false. A "Disable" item
					// stays usable even then, so LBL can be dropped while the INS is not
					// initialised.
					enableOption.Enabled = ins_state && (!m_insNotInitialised || enableOption.Text == "Disable");
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				case "ledSV":
					configureOption.Click += DVLAidingToolStripMenuItem_Click;
					// The ledSV Led opens the DVL configuration and shares the DVL licence flag.
					// It offers no Enable/Disable or view item.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.DVL && allow;
					configureOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					break;

				case "ledUSBL":
					configureOption.Click += USBLAidingToolStripMenuItem_Click;
					key = "USBL";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View USBL Aiding");
					viewOption.Click += USBLAidingViewToolStripMenuItem_Click;
					viewOption.Tag = key;
					// The licence flag for USBL here is named Susbl.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.Susbl && allow;
					enableOption.Enabled = ins_state;
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				case "ledXPos":
					configureOption.Click += ExternalPositionAidingToolStripMenuItem_Click;
					key = "ExternalPosition";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					viewOption = new ToolStripMenuItem("View External Position Aiding");
					viewOption.Click += ExternalPositionAidingViewToolStripMenuItem_Click;
					viewOption.Tag = key;
					// The key "ExternalPosition" must match the disable case in OnINSAiding_Click
					// that sends XPOS.
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.ExternalPosition && allow;
					enableOption.Enabled = ins_state;
					configureOption.Enabled = ins_state;
					viewOption.Enabled = ins_state;
					optionCollection.Add(configureOption);
					optionCollection.Add(enableOption);
					optionCollection.Add(viewOption);
					break;

				// ZUPT has only an Enable/Disable item. Its enable path is the only one that asks
				// for confirmation in OnINSAiding_Click.
				case "ledZUPT":
					key = "ZeroVelocityUpdate";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.Zupt && allow;
					enableOption.Enabled = ins_state;
					optionCollection.Add(enableOption);
					break;

				case "ledZMD":
                
					// ZMD has only an Enable/Disable item. Disabling it asks for confirmation,
					// because doing so can leave the INS without depth aiding.
					key = "ZeroMeanDepth";
					optionText = CheckMonitorEnabled(key) ? "Disable" : "Enable";
					enableOption = new ToolStripMenuItem(optionText);
					enableOption.Click += OnINSAiding_Click;
					enableOption.Tag = key;
					ins_state = ins_state && systemCfg.AppLevel.ToUpper().Contains("SUBSEA_INS") && GetLicense.ZMD && allow;
					enableOption.Enabled = ins_state;
					optionCollection.Add(enableOption);
					break;
			}

			// The items are added in the order configure, enable, view, for the cases that build
			// all three.
			createOption.Items.AddRange(optionCollection.ToArray());
			linkName.ContextMenuStrip = createOption;
		}

		/// <summary>
		/// Handles the Enable/Disable items built in Led_MouseDown. The Tag holds the aiding key,
		/// and the item text decides whether the request is to add or drop that aiding.
		/// </summary>
		private void OnINSAiding_Click(object sender, EventArgs e)
		{
			StringBuilder sb;
			if (sender == null)
			{ return; }
			var menuStripItem = (ToolStripItem)sender;

			// The Tag must be a string key set in Led_MouseDown. Any other Tag type makes this
			// cast throw.
			var key = (string) menuStripItem.Tag;

            if (menuStripItem.Text == "Enable")
            {
                // SetAiding is always evaluated first, for every key. The handler returns early,
                // without saving, when SetAiding succeeds or when the key is anything but ZUPT. So
                // only a ZUPT request that SetAiding refuses reaches the confirmation below.
                if (m_keepTrackOfAiding.SetAiding(key) || key != "ZeroVelocityUpdate")
                {
                    return;
                }

                sb = new StringBuilder();
                sb.AppendFormat(
                    "Are you sure you wish to activate Zero Velocity Aiding (ZUPT)?"
                );
                sb.AppendLine();
                // The ZUPT command is sent only on Yes. The configuration save further down still
                // runs after either answer.
                if (MessageBox.Show(sb.ToString(), "Please Confirm...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    this.m_lsPort.SendCmd("ins use + ZUPT", false);
            }
            else
            {
                // Drop aiding sources
                switch (key)
                {
                    // Each case sends its INS USE minus command directly, except Depth and
                    // ZeroMeanDepth, which ask for confirmation first. A key with no case sends
                    // nothing but still reaches the save.
                    case "GPS":
                    {
                        this.m_lsPort.SendCmd("INS USE - GPS", false);
                        break;
                    }

                    case "DVL":
                    {
                        this.m_lsPort.SendCmd("INS USE - DVL", false);
                        break;
                    }

                    // Dropping pressure depth can leave the INS without depth aiding, so the
                    // command is sent only after the user confirms.
                    case "Depth":
                    {
                        sb = new StringBuilder();
                        sb.AppendFormat(
                            "Disabling Pressure Depth aiding shall cause INS to be without any depth aiding."
                        );
                        sb.AppendLine();
                        sb.AppendFormat(
                            "Please navigate to INS->Aiding menu to configure INS with other depth aiding source."
                        );
                        sb.AppendLine();
                        sb.AppendFormat(
                            "Are you sure you wish to disable Pressure Depth aiding?"
                        );
                        sb.AppendLine();
                        if (MessageBox.Show(sb.ToString(), "Depth Aiding", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            this.m_lsPort.SendCmd("INS USE - PRESS", false);
                        break;
                    }

                    case "LBL":
                    {
                        this.m_lsPort.SendCmd("INS USE - LBL", false); 
                        break;
                    }

                    case "USBL":
                    {
                        this.m_lsPort.SendCmd("INS USE - SUSBL", false);
                        break;
                    }

                // The USBL key maps to the SUSBL command, and ExternalPosition maps to XPOS.
                case "ExternalPosition":
                    {
                            this.m_lsPort.SendCmd("INS USE - XPOS", false);
                        break;
                    }

                    case "ZeroVelocityUpdate":
                    {
                            this.m_lsPort.SendCmd("INS USE - ZUPT", false);
                        break;
                    }

                    // Same confirmation flow as Depth. The ZMD command goes out only on Yes.
                    case "ZeroMeanDepth":
                    {
                        sb = new StringBuilder();
                        sb.AppendFormat(
                            "Disabling Zero Mean Depth aiding shall cause INS to be without any depth aiding."
                        );
                        sb.AppendLine();
                        sb.AppendFormat(
                            "Please navigate to INS->Aiding menu to configure INS with other depth aiding source."
                        );
                        sb.AppendLine();
                        sb.AppendFormat(
                            "Are you sure you wish to disable Zero Mean Depth aiding?"
                        );
                        sb.AppendLine();
                        if (MessageBox.Show(sb.ToString(), "Zero Mean Depth Aiding", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            this.m_lsPort.SendCmd("INS USE - ZMD", false);
                        break;
                    }
                }
            }

            // Reached after every disable request, and after the ZUPT confirmation whatever the
            // user answered. The save fires even when no command was sent.
            FeedPages.HubConfigMain.GetConfig().FireSaveConfig();
		}
	}
}
