/*
 * Edits the navigation chart display options and the Windows auto-start entry, and writes them
 * back to the shared settings store. The form exists as a single instance from
 * GetNavChartSettings; on Load it centres itself on its owner, reads the Run registry value and
 * the license, and fills every control from ChartSettings. Text boxes keep their last accepted
 * text in Tag, and textBox_Validating restores or clamps entries from it. Apply (also run by OK
 * and Enter) writes each value through the UiSprintDefaults singleton, saves the status XML,
 * updates auto-start if the checkbox changed, then raises the static chart-settings event. Closing
 * disposes and clears the instance, so the next request builds a fresh form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.Helper;
using Ixmebex.LicenseInfo;
using Ixmebex.ModuleConfigForms;
using Ixmebex.RegistryEntries;
using Ixmebex.UISprintConfiguration;
using Microsoft.Win32;

namespace Ixmebex.UISubseaINS
{
	public class NavChartSettings : Form
	{
		/// <summary>
		/// Folder where the startup batch file is written and which the Run registry value points
		/// to.
		/// </summary>
		private readonly string m_sResourcespath = SprintRegistry.GetResourcesFileRoot();
		private readonly string m_sUipath = SprintRegistry.GetRegistryValue(SprintRegistryKey.UiPath) as string;
		/// <summary>
		/// Opened writable because Apply both sets and deletes the launcher value here; Load reads
		/// it with a null check, and FormClosing disposes it.
		/// </summary>
		private readonly RegistryKey m_rkWinStartup =
			Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
		/// <summary>
		/// Holds the one live form; FormClosing sets it back to null so the next call to
		/// GetNavChartSettings builds a new one.
		/// </summary>
		private static NavChartSettings s_sNavChartSettings;
		/// <summary>
		/// Store for every value written by Apply, and the source of the shape lists shown in the
		/// combo boxes.
		/// </summary>
		private readonly UiSprintDefaults m_cns = UiSprintDefaults.GetSoftwareConstSingleton();

		/// <summary>
		/// Private so that callers go through GetNavChartSettings; the KeyPress filters attached
		/// here are removed again in FormClosing.
		/// </summary>
		private NavChartSettings()
		{
			InitializeComponent();
			tbINSHistLength.KeyPress += TextBoxValidating.Text_uInt_KeyPress;
			tbSUSBLHistLength.KeyPress += TextBoxValidating.Text_uInt_KeyPress;
			tbXPOSHistLength.KeyPress += TextBoxValidating.Text_uInt_KeyPress;
			tbLBLHistLength.KeyPress += TextBoxValidating.Text_uInt_KeyPress;
			tbEllipseScale.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbINSYOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbINSXOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbSUSBLYOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbSUSBLXOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbXPOSYOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbXPOSXOffset.KeyPress += TextBoxValidating.Text_sDecimal_KeyPress;
			tbDepthLimit.KeyPress += TextBoxValidating.Text_uDecimal_KeyPress;
			tbHorizLimit.KeyPress += TextBoxValidating.Text_uDecimal_KeyPress;
			tbHeadingLimit.KeyPress += TextBoxValidating.Text_uDecimal_KeyPress;
		}

		/// <summary>
		/// Singleton constructor for this form
		/// </summary>
		public static NavChartSettings GetNavChartSettings()
		{
			// Builds the form on the first call and returns the same object until FormClosing
			// clears the field.
			return s_sNavChartSettings ?? (s_sNavChartSettings = new NavChartSettings());
		}

		/// <summary>
		/// Called from Load. The combo lists are filled with AddRange, which appends, so this
		/// relies on running once per form instance.
		/// </summary>
		private void InitializeControls()
		{
			cbCentreOnINS.Checked = ChartSettings.Chart_Centre_On_INS;
			cbCentreOnSUSBL.Checked = ChartSettings.Chart_Centre_On_SUSBL;
			cbCentreOnXPOS.Checked = ChartSettings.Chart_Centre_On_XPOS;
			// The exclusivity handler is attached only after the stored values are set, so loading
			// the three flags cannot uncheck one another.
			cbCentreOnINS.CheckedChanged += cbCentreOn_CheckedChanged;
			cbCentreOnSUSBL.CheckedChanged += cbCentreOn_CheckedChanged;
			cbCentreOnXPOS.CheckedChanged += cbCentreOn_CheckedChanged;

			cmbINSShape.Items.AddRange(m_cns.GetChartShapes(true).ToArray());
			// A stored index is used only if it is inside the list, e.g. 7 shapes and stored 3
			// selects index 3, while stored 9 falls back to index 0; an empty list selects
			// nothing.
			if (cmbINSShape.Items.Count > ChartSettings.INS_Shape_Number)
			{
				cmbINSShape.SelectedIndex = ChartSettings.INS_Shape_Number;
			}
			else if (cmbINSShape.Items.Count > 0)
			{
				cmbINSShape.SelectedIndex = 0;
			}

			cmbSUSBLShape.Items.AddRange(m_cns.GetChartShapes(false).ToArray());
			if (cmbSUSBLShape.Items.Count > ChartSettings.SUSBL_Shape_Number)
			{
				cmbSUSBLShape.SelectedIndex = ChartSettings.SUSBL_Shape_Number;
			}
			else if (cmbSUSBLShape.Items.Count > 0)
			{
				cmbSUSBLShape.SelectedIndex = 0;
			}

			cmbXPOSShape.Items.AddRange(m_cns.GetChartShapes(false).ToArray());
			if (cmbXPOSShape.Items.Count > ChartSettings.XPOS_Shape_Number)
			{
				cmbXPOSShape.SelectedIndex = ChartSettings.XPOS_Shape_Number;
			}
			else if (cmbXPOSShape.Items.Count > 0)
			{
				cmbXPOSShape.SelectedIndex = 0;
			}

			// Matching is case-insensitive against the four designer items; any other stored text
			// leaves the selection unchanged.
			switch (ChartSettings.Chart_INS_Accuracy_Measures.ToUpper())
			{
				case "1 SIGMA":
					m_cmbINSAccuracyMeasures.SelectedIndex = 0;
					break;
				case "2 SIGMA":
					m_cmbINSAccuracyMeasures.SelectedIndex = 1;
					break;
				case "1DRMS":
					m_cmbINSAccuracyMeasures.SelectedIndex = 2;
					break;
				case "2DRMS":
					m_cmbINSAccuracyMeasures.SelectedIndex = 3;
					break;
			}
			// Runs after the switch, so the quality box shows the stored text as-is, even when it
			// matches none of the items.
			tb_HorizQualityMeasure.Text = ChartSettings.Chart_INS_Accuracy_Measures;

			cbINSUseShape.Checked = ChartSettings.Chart_INS_Use_Shape;
			cbSUSBLUseShape.Checked = ChartSettings.Chart_SUSBL_Use_Shape;
			cbXPOSUseShape.Checked = ChartSettings.Chart_XPOS_Use_Shape;
			cbInsToGpsDiff.Checked = ChartSettings.Chart_GPS_Use_Diff;
			// OS check to disable historical LBL ranges window on anything but Win 7
			cbShowLBLRangeHistory.Enabled = ProductSettings.OperatingSystem == "Windows7";
			// The flag counts only on Windows7. Setting Checked also raises the handler that makes
			// the LBL history length box editable.
			cbShowLBLRangeHistory.Checked = ChartSettings.Chart_Show_LBL_BCNs_Range_Hist && ProductSettings.OperatingSystem == "Windows7";
			cbShowLBLBcnsAndRanges.Checked = ChartSettings.Chart_Show_LBL_BCNs_And_Ranges;

			// Each box's Tag is seeded with its starting text so textBox_Validating has a value to
			// restore. Invariant culture fixes the decimal point as '.'.
			tbINSXOffset.Tag = tbINSXOffset.Text = ChartSettings.Chart_INS_Shape_X_Offset.ToString(CultureInfo.InvariantCulture);
			tbINSYOffset.Tag = tbINSYOffset.Text = ChartSettings.Chart_INS_Shape_Y_Offset.ToString(CultureInfo.InvariantCulture);
			tbEllipseScale.Tag = tbEllipseScale.Text = ChartSettings.Chart_INS_Err_Ellipse_Scale_Factor.ToString(CultureInfo.InvariantCulture);
			tbSUSBLXOffset.Tag = tbSUSBLXOffset.Text = ChartSettings.Chart_SUSBL_Shape_X_Offset.ToString(CultureInfo.InvariantCulture);
			tbSUSBLYOffset.Tag = tbSUSBLYOffset.Text = ChartSettings.Chart_SUSBL_Shape_Y_Offset.ToString(CultureInfo.InvariantCulture);
			tbXPOSXOffset.Tag = tbXPOSXOffset.Text = ChartSettings.Chart_XPOS_Shape_X_Offset.ToString(CultureInfo.InvariantCulture);
			tbXPOSYOffset.Tag = tbXPOSYOffset.Text = ChartSettings.Chart_XPOS_Shape_Y_Offset.ToString(CultureInfo.InvariantCulture);
			tbINSHistLength.Tag = tbINSHistLength.Text = ChartSettings.INSHistoryLength.ToString();
			tbSUSBLHistLength.Tag = tbSUSBLHistLength.Text = ChartSettings.SUSBLHistoryLength.ToString();
			tbXPOSHistLength.Tag = tbXPOSHistLength.Text = ChartSettings.XPOSHistoryLength.ToString();
			tbLBLHistLength.Tag = tbLBLHistLength.Text = ChartSettings.LBLHistoryLength.ToString(CultureInfo.InvariantCulture);
			tbTimeSeriesHistLength.Tag = tbTimeSeriesHistLength.Text = ChartSettings.TimeSeries_HistoryLengthInMins.ToString(CultureInfo.InvariantCulture);
			m_rdbShowInLat.Checked = ChartSettings.Chart_Show_Position_In_Lat_Long;
			m_rdbShowInEast.Checked = !ChartSettings.Chart_Show_Position_In_Lat_Long;

			cbUserLimitEnable.Checked = ChartSettings.Chart_UserLimit_Enable;
			// Limits are shown with two decimals, e.g. 5 becomes "5.00", and that text is also the
			// restore value.
			tbDepthLimit.Tag = tbDepthLimit.Text = ChartSettings.Chart_Depth_INS_Quality_Limit.ToString("F2");
			tbHorizLimit.Tag = tbHorizLimit.Text = ChartSettings.Chart_Horiz_INS_Quality_Limit.ToString("F2");
			tbHeadingLimit.Tag = tbHeadingLimit.Text = ChartSettings.Chart_Heading_INS_Quality_Limit.ToString("F2");

			// The stored rate must lie within the control's 0.1 to 24 range, because NumericUpDown
			// rejects values outside Minimum and Maximum.
			m_nudJobfileBackupRate.Value = ChartSettings.JobfileBackupRate;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// OK reuses the whole Apply path, including the event fire, before closing.
			btnApply_Click(null, null);
			Close();
		}

		/// <summary>
		/// Keeps at most one centre-on box checked. All three handlers are detached first, so the
		/// unchecks below do not re-enter this method. Unchecking a box changes nothing else, so
		/// all three may end up clear.
		/// </summary>
		private void cbCentreOn_CheckedChanged(object sender, EventArgs e)
		{
			cbCentreOnINS.CheckedChanged -= cbCentreOn_CheckedChanged;
			cbCentreOnSUSBL.CheckedChanged -= cbCentreOn_CheckedChanged;
			cbCentreOnXPOS.CheckedChanged -= cbCentreOn_CheckedChanged;

			if (sender is CheckBox ckSender && ckSender.Checked)
			{
				if (ReferenceEquals(ckSender, cbCentreOnINS))
				{
					cbCentreOnXPOS.Checked = !ckSender.Checked;
					cbCentreOnSUSBL.Checked = !ckSender.Checked;
				}

				if (ReferenceEquals(ckSender, cbCentreOnXPOS))
				{
					cbCentreOnINS.Checked = !ckSender.Checked;
					cbCentreOnSUSBL.Checked = !ckSender.Checked;
				}

				if (ReferenceEquals(ckSender, cbCentreOnSUSBL))
				{
					cbCentreOnXPOS.Checked = !ckSender.Checked;
					cbCentreOnINS.Checked = !ckSender.Checked;
				}
			}

			cbCentreOnINS.CheckedChanged += cbCentreOn_CheckedChanged;
			cbCentreOnSUSBL.CheckedChanged += cbCentreOn_CheckedChanged;
			cbCentreOnXPOS.CheckedChanged += cbCentreOn_CheckedChanged;
		}

		private void NavChartSettings_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter goes through OK, so it saves and closes the form.
			if (e.KeyChar == (char)Keys.Enter)
			{
				btnOK_Click(null, null);
			}
		}

		/// <summary>
		/// Copies each control's current text or state into the settings store under section and
		/// key names; text boxes are written as they stand, already checked by textBox_Validating.
		/// </summary>
		private void btnApply_Click(object sender, EventArgs e)
		{
			// chart switches
			m_cns.SetValue("ChartSwitches", "CentreOnINS", cbCentreOnINS.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "CentreOnSUSBL", cbCentreOnSUSBL.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "CentreOnXPOS", cbCentreOnXPOS.Checked.ToString());

			// chart shapes
			int iTemp = cmbSUSBLShape.SelectedIndex;
			m_cns.SetValue("ChartNumbers", "SUSBL_SHAPE_NUMBER", iTemp.ToString());
			m_cns.SetValue("ChartShapes", "XPOSShape" + iTemp, cmbSUSBLShape.SelectedItem.ToString());
			iTemp = cmbXPOSShape.SelectedIndex;
			m_cns.SetValue("ChartNumbers", "XPOS_SHAPE_NUMBER", iTemp.ToString());
			m_cns.SetValue("ChartShapes", "XPOSShape" + iTemp, cmbXPOSShape.SelectedItem.ToString());
			iTemp = cmbINSShape.SelectedIndex;
			m_cns.SetValue("ChartNumbers", "INS_SHAPE_NUMBER", iTemp.ToString());
			m_cns.SetValue("ChartShapes", "INSShape" + iTemp, cmbINSShape.SelectedItem.ToString());

			m_cns.SetValue("ChartNumbers", "INS_SHAPE_X_OFFSET", tbINSXOffset.Text);
			m_cns.SetValue("ChartNumbers", "INS_SHAPE_Y_OFFSET", tbINSYOffset.Text);
			m_cns.SetValue("ChartNumbers", "SUSBL_SHAPE_X_OFFSET", tbSUSBLXOffset.Text);
			m_cns.SetValue("ChartNumbers", "SUSBL_SHAPE_Y_OFFSET", tbSUSBLYOffset.Text);
			m_cns.SetValue("ChartNumbers", "XPOS_SHAPE_X_OFFSET", tbXPOSXOffset.Text);
			m_cns.SetValue("ChartNumbers", "XPOS_SHAPE_Y_OFFSET", tbXPOSYOffset.Text);
			m_cns.SetValue("ChartSwitches", "SUSBLUSESHAPE", cbSUSBLUseShape.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "XPOSUSESHAPE", cbXPOSUseShape.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "INSUseShape", cbINSUseShape.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "XPOSDiffUseGPS", cbInsToGpsDiff.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "SHOW_LBL_RANGE_HIST", cbShowLBLRangeHistory.Checked.ToString());
			m_cns.SetValue("ChartSwitches", "SHOW_LBL_BCNS_AND_RANGES", cbShowLBLBcnsAndRanges.Checked.ToString());

			m_cns.SetValue("ChartNumbers", "INSHistoryLength", tbINSHistLength.Text);
			m_cns.SetValue("ChartNumbers", "SUSBLHISTORYLENGTH", tbSUSBLHistLength.Text);
			m_cns.SetValue("ChartNumbers", "XPOSHISTORYLENGTH", tbXPOSHistLength.Text);
			m_cns.SetValue("ChartNumbers", "LBLHISTORYLENGTH", tbLBLHistLength.Text);
			m_cns.SetValue("TIME_SERIES_LIMITS", "HISTORYLENGTH", tbTimeSeriesHistLength.Text);
			m_cns.SetValue("ChartNumbers", "INSAccuracyMeasures", (string)m_cmbINSAccuracyMeasures.SelectedItem);

			m_cns.SetValue("ChartSwitches", "SHOW_POS_IN_LAT_LONG", m_rdbShowInLat.Checked.ToString());

			m_cns.SetValue("USER_LIMITS", "ENABLE", cbUserLimitEnable.Checked.ToString());
			m_cns.SetValue("USER_LIMITS", "HORIZ_INS_QUALITY_LIMIT", tbHorizLimit.Text);
			m_cns.SetValue("USER_LIMITS", "DEPTH_INS_QUALITY_LIMIT", tbDepthLimit.Text);
			m_cns.SetValue("USER_LIMITS", "HEADING_INS_QUALITY_LIMIT", tbHeadingLimit.Text);

			m_cns.SetValue("JOB", "BACKUP_RATE", m_nudJobfileBackupRate.Value.ToString(CultureInfo.InvariantCulture));

			// Scale factor follows the chosen measure: "2 SIGMA" gives 2.447, "2DRMS" gives 2, and
			// every other choice, including no selection, gives 1.
			switch ((string)m_cmbINSAccuracyMeasures.SelectedItem)
			{
				case "2 SIGMA":
					m_cns.SetValue("ChartNumbers", "INSElipseScaleFactor", "2.447");
					break;
				case "2DRMS":
					m_cns.SetValue("ChartNumbers", "INSElipseScaleFactor", "2");
					break;
				default:
					m_cns.SetValue("ChartNumbers", "INSElipseScaleFactor", "1");
					break;
			}
			// Runs once, after every SetValue call above.
			StatusLoader.GetStatusDetails().SaveXml(null);

			// Tag is true only when the checkbox changed an odd number of times since Load or the
			// last Apply, so a net unchanged box leaves the registry alone.
			if (Convert.ToBoolean(cbAutoStart.Tag))
			{
				try
				{
					if (cbAutoStart.Checked)
					{
						// The batch file is written before the Run value is pointed at it.
						// CreateBatchFile reports its own errors and does not throw, so the
						// registry value is set even if the write failed.
						CreateBatchFile();
						m_rkWinStartup.SetValue("SPRINT_Launcher", m_sResourcespath + "\\SPRINTStartup.bat");
					}
					else
					{
						// Passing false means a missing value is not an error, so unticking when
						// no entry exists is silent.
						m_rkWinStartup.DeleteValue("SPRINT_Launcher", false);
					}
				}
				catch
				{
					// Any registry failure in either branch is reported as a message instead of
					// stopping Apply.
					Postman.GetPostman().SendMsg("Failed to create registry for auto start procedure!");
				}
				// Cleared so a later Apply with no further change skips the registry work.
				cbAutoStart.Tag = false;
			}

			// Raised last, so subscribers reading settings see the values just written.
			FireChartSettingsHandler();
		}

		private void NavChartSettings_Load(object sender, EventArgs e)
		{
			if (Owner != null)
			{
				// Centres on the owner, e.g. owner at (100,50) sized 800x600 and form 600x400
				// gives (100+400-300, 50+300-200) = (200,150).
				Location = new System.Drawing.Point(Owner.Location.X + Owner.Width / 2 - Width / 2,
										Owner.Location.Y + Owner.Height / 2 - Height / 2);
			}

			// Read through the same current-user Run key that Apply writes to.
			cbAutoStart.Checked = m_rkWinStartup?.GetValue("SPRINT_Launcher") != null;
			// Reset after Checked is set: the designer starts the box checked, so loading "no
			// entry" raises CheckedChanged and flips Tag. Clearing it makes Tag mean "changed by
			// the user".
			cbAutoStart.Tag = false;

			var ld = SprintLicense.GetLicenseDetails(null);
			// The GPS difference option is shown only when the license has the GPS feature; its
			// stored value is still loaded and saved.
			cbInsToGpsDiff.Visible = ld.GPS;

			InitializeControls();
		}

		/// <summary>
		/// Static, so subscriptions outlive any one form instance; subscribers must unsubscribe
		/// themselves.
		/// </summary>
		private static event Action ActChartSettings;
		/// <summary>
		/// Public method to subscribe to chart settings change events
		/// </summary>
		public static void SubscribeToChartSettings(Action act)
		{
			ActChartSettings += act;
		}

		/// <summary>
		/// Public method to unsubscribe from chart settings change events
		/// </summary>
		public static void UnsubscribeToChartSettings(Action act)
		{
			// Null delegates or an empty event are ignored rather than passed to the remove
			// accessor.
			if (ActChartSettings != null && act != null)
			{
				ActChartSettings -= act;
			}
		}

		private static void FireChartSettingsHandler()
		{
			ActChartSettings?.Invoke();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Shared Validating handler. Each range check below applies only to named boxes; any other
		/// box, such as the offsets, just needs to parse, so negative offsets are kept. A value
		/// that passes every check becomes the new Tag.
		/// </summary>
		private void textBox_Validating(object sender, CancelEventArgs e)
		{
			if (sender is TextBox myTextBox)
			{
				// Empty text is refused with e.Cancel, which keeps focus in the box, and the last
				// accepted text is put back.
				if (string.IsNullOrEmpty(myTextBox.Text))
				{
					e.Cancel = true;
					MessageBox.Show("Text Box value can not be null, using last known value.",
							"Out of Range",
							MessageBoxButtons.OK,
							MessageBoxIcon.Exclamation);
					myTextBox.Text = (string)myTextBox.Tag;							// Re-use the tag variable to store last known value
					return;
				}

				try
				{
					// Parsed with the current culture. A failure lands in the catch, which
					// restores Tag without cancelling, so focus may move on.
					decimal decimalValue = Convert.ToDecimal(myTextBox.Text);
					if (decimalValue <= 0 || decimalValue > int.MaxValue)
					{
						// INS, USBL and external position history lengths must be above 0 and no
						// larger than int.MaxValue; e.g. "0" is refused and restored.
						if (ReferenceEquals(myTextBox, tbINSHistLength) ||
						    ReferenceEquals(myTextBox, tbSUSBLHistLength) ||
						    ReferenceEquals(myTextBox, tbXPOSHistLength))
						{
							e.Cancel = true;
							MessageBox.Show($"History length should be in between 0 and {int.MaxValue} in range, using last known value.",
								"Out of Range",
								MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
							myTextBox.Text = (string)myTextBox.Tag;							// Re-use the tag variable to store last known value
							return;
						}
					}

					if (decimalValue < 1 || decimalValue > 60)
					{
						// LBL length is clamped instead of refused, e.g. 75 becomes "60" and 0
						// becomes "1", and the clamped text is stored as the restore value.
						if (ReferenceEquals(myTextBox, tbLBLHistLength))
						{
							myTextBox.Text = decimalValue < 1 ? "1" : "60";
							myTextBox.Tag = myTextBox.Text;
							return;
						}
					}

					if (decimalValue < 1 || decimalValue > 30)
					{
						// Time series length is clamped the same way to 1..30, e.g. 45 becomes
						// "30".
						if (ReferenceEquals(myTextBox, tbTimeSeriesHistLength))
						{
							myTextBox.Text = decimalValue < 1 ? "1" : "30";
							myTextBox.Tag = myTextBox.Text;
							return;
						}
					}

					// Refuses values over 1000 or under 0.01, since the test multiplies by 100;
					// e.g. 0.005 gives 0.5, which is below 1 and so refused.
					if (decimalValue > 1000 || decimalValue * 100 < 1)
					{
						if (ReferenceEquals(myTextBox, tbDepthLimit) ||
						    ReferenceEquals(myTextBox, tbHorizLimit))
						{
							e.Cancel = true;
							MessageBox.Show("User limit should be in between 0.1m and 1000m in range, using last known value.",
								"Out of Range",
								MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
							myTextBox.Text = (string)myTextBox.Tag;							// Re-use the tag variable to store last known value
							return;
						}
					}

					// Refuses headings over 90 or under 0.001, since the test multiplies by 1000;
					// e.g. 0.0005 gives 0.5, which is below 1 and so refused.
					if (decimalValue > 90 || decimalValue * 1000 < 1)
					{
						if (ReferenceEquals(myTextBox, tbHeadingLimit))
						{
							e.Cancel = true;
							MessageBox.Show("User limit should be in between 0.01deg and 90deg in range, using last known value.",
								"Out of Range",
								MessageBoxButtons.OK,
								MessageBoxIcon.Exclamation);
							myTextBox.Text = (string)myTextBox.Tag;							// Re-use the tag variable to store last known value
							return;
						}
					}

					myTextBox.Tag = myTextBox.Text;                                            // Store the text as a tag value to re-use if there is an error
				}
				catch
				{
					MessageBox.Show("Text Box value is not a decimal number, using last known value.",
									"Not a Decimal Number",
									MessageBoxButtons.OK,
									MessageBoxIcon.Exclamation);
					myTextBox.Text = (string)myTextBox.Tag;							// Re-use the tag variable to store last known value
				}
			}
		}


		/// <summary>
		/// Removes the handlers attached in the constructor and InitializeControls, then disposes
		/// the registry key and the shared instance and clears the field, so GetNavChartSettings
		/// builds a new form next time.
		/// </summary>
		private void NavChartSettings_FormClosing(object sender, FormClosingEventArgs e)
		{
			tbINSHistLength.KeyPress -= TextBoxValidating.Text_uInt_KeyPress;
			tbSUSBLHistLength.KeyPress -= TextBoxValidating.Text_uInt_KeyPress;
			tbXPOSHistLength.KeyPress -= TextBoxValidating.Text_uInt_KeyPress;
			tbLBLHistLength.KeyPress -= TextBoxValidating.Text_uInt_KeyPress;
			tbEllipseScale.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbINSYOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbINSXOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbSUSBLYOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbSUSBLXOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbXPOSYOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbXPOSXOffset.KeyPress -= TextBoxValidating.Text_sDecimal_KeyPress;
			tbDepthLimit.KeyPress -= TextBoxValidating.Text_uDecimal_KeyPress;
			tbHorizLimit.KeyPress -= TextBoxValidating.Text_uDecimal_KeyPress;
			tbHeadingLimit.KeyPress -= TextBoxValidating.Text_uDecimal_KeyPress;
			cbCentreOnINS.CheckedChanged -= cbCentreOn_CheckedChanged;
			cbCentreOnSUSBL.CheckedChanged -= cbCentreOn_CheckedChanged;
			cbCentreOnXPOS.CheckedChanged -= cbCentreOn_CheckedChanged;

			m_rkWinStartup.Dispose();
			s_sNavChartSettings.Dispose();
			s_sNavChartSettings = null;
		}

		/// <summary>
		/// FileMode.Create overwrites any earlier file. The single line starts the UI executable
		/// with the UI path as its working directory.
		/// </summary>
		private void CreateBatchFile()
		{
			try
			{
				var fs = new FileStream(m_sResourcespath + "\\SPRINTStartup.bat", FileMode.Create);
				var sw = new StreamWriter(fs);
				sw.WriteLine("start \"SPRINT\" /D\"" + m_sUipath + "\" /I \"" + m_sUipath + "\\UISubseaINS.exe\"");
				sw.Close();
				fs.Close();
			}
			catch (Exception ex)
			{
				// Errors are reported as a message instead of being thrown to Apply.
				Postman.GetPostman().SendMsg(ex.Message);
			}
		}

		private void cbUserLimitEnable_CheckedChanged(object sender, EventArgs e)
		{
			// The designer starts the group disabled, and the Checked value set in
			// InitializeControls drives it from then on.
			gbUserLimitsMain.Enabled = cbUserLimitEnable.Checked;
		}

		private void m_cmbINSAccuracyMeasures_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Keeps the read-only horizontal quality box in step with the chosen accuracy measure.
			tb_HorizQualityMeasure.Text = (string)m_cmbINSAccuracyMeasures.SelectedItem;
		}

		private void cbAutoStart_CheckedChanged(object sender, EventArgs e)
		{
			// Each change flips the flag, so two changes cancel out and Apply leaves the registry
			// untouched.
			cbAutoStart.Tag = !Convert.ToBoolean(cbAutoStart.Tag);
		}

		private void cbShowLBLRangeHistory_CheckedChanged(object sender, EventArgs e)
		{
			// The designer starts the box read-only; it becomes editable only while range history
			// is shown.
			tbLBLHistLength.ReadOnly = !cbShowLBLRangeHistory.Checked;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so the null check is what lets
			// this run.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private IContainer components;
		private TabControl tabNAVChart;
		private TabPage tabPageINSChart;
		private CheckBox cbCentreOnINS;
		private CheckBox cbINSUseShape;
		private ComboBox cmbINSShape;
		private Label label3;
		private Label label2;
		private Label label5;
		private Button btnOK;
		private TextBox tbEllipseScale;
		private TextBox tbINSYOffset;
		private TextBox tbINSXOffset;
		private Button btnApply;
		private Label label6;
		private TextBox tbINSHistLength;
		private Button btnCancel;
		private ComboBox m_cmbINSAccuracyMeasures;
		private Label label7;
		private TabPage tabPageTextOptions;
		private GroupBox groupBox1;
		private RadioButton m_rdbShowInEast;
		private RadioButton m_rdbShowInLat;
		private GroupBox gpINS;
		private TabPage tabPageUserLimits;
		internal CheckBox cbAutoStart;
		private GroupBox groupBox2;
		private CheckBox cbUserLimitEnable;
		private GroupBox gbUserLimitsMain;
		private GroupBox groupBox4;
		private GroupBox groupBox5;
		private TextBox tb_DepthQualityMeasure;
		private Label label10;
		private TextBox tb_HorizQualityMeasure;
		private Label label1;
		private Label label12;
		private TextBox tbDepthLimit;
		private TextBox tbHorizLimit;
		private Label label11;
		private TabPage tabPageXPOSChart;
		private GroupBox groupBox3;
		private Label label13;
		private TextBox tbLBLHistLength;
		private CheckBox cbShowLBLRangeHistory;
		private CheckBox cbShowLBLBcnsAndRanges;
		private GroupBox gbSUSBL;
		private CheckBox cbInsToGpsDiff;
		private Label label4;
		private TextBox tbSUSBLHistLength;
		private TextBox tbSUSBLYOffset;
		private TextBox tbSUSBLXOffset;
		private Label label8;
		private Label label9;
		private ComboBox cmbSUSBLShape;
		private CheckBox cbSUSBLUseShape;
		private CheckBox cbCentreOnSUSBL;
		private GroupBox groupBox6;
		private Label label14;
		private TextBox tbTimeSeriesHistLength;
		private Label label15;
		private Label label16;
		private GroupBox groupBox7;
		private Label label17;
		private TextBox tbHeadingLimit;
		private TextBox tb_HeadingQualityMeasure;
		private Label label18;
		private GroupBox gbXPOS;
		private Label label19;
		private TextBox tbXPOSHistLength;
		private TextBox tbXPOSYOffset;
		private TextBox tbXPOSXOffset;
		private Label label20;
		private Label label21;
		private ComboBox cmbXPOSShape;
		private CheckBox cbXPOSUseShape;
		private CheckBox cbCentreOnXPOS;
		private GroupBox m_gbJobfileBackupRate;
		/// <summary>
		/// Designer range is 0.1 to 24 hours with one decimal place, starting at 0.5.
		/// </summary>
		private NumericUpDown m_nudJobfileBackupRate;
		private Label label22;
		private Label label23;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabNAVChart = new System.Windows.Forms.TabControl();
			this.tabPageINSChart = new System.Windows.Forms.TabPage();
			this.gpINS = new System.Windows.Forms.GroupBox();
			this.cbCentreOnINS = new System.Windows.Forms.CheckBox();
			this.m_cmbINSAccuracyMeasures = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cbINSUseShape = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cmbINSShape = new System.Windows.Forms.ComboBox();
			this.tbEllipseScale = new System.Windows.Forms.TextBox();
			this.tbINSXOffset = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.tbINSYOffset = new System.Windows.Forms.TextBox();
			this.tbINSHistLength = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.tabPageXPOSChart = new System.Windows.Forms.TabPage();
			this.gbXPOS = new System.Windows.Forms.GroupBox();
			this.label19 = new System.Windows.Forms.Label();
			this.tbXPOSHistLength = new System.Windows.Forms.TextBox();
			this.tbXPOSYOffset = new System.Windows.Forms.TextBox();
			this.tbXPOSXOffset = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.cmbXPOSShape = new System.Windows.Forms.ComboBox();
			this.cbXPOSUseShape = new System.Windows.Forms.CheckBox();
			this.cbCentreOnXPOS = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.tbLBLHistLength = new System.Windows.Forms.TextBox();
			this.cbShowLBLRangeHistory = new System.Windows.Forms.CheckBox();
			this.cbShowLBLBcnsAndRanges = new System.Windows.Forms.CheckBox();
			this.gbSUSBL = new System.Windows.Forms.GroupBox();
			this.cbInsToGpsDiff = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tbSUSBLHistLength = new System.Windows.Forms.TextBox();
			this.tbSUSBLYOffset = new System.Windows.Forms.TextBox();
			this.tbSUSBLXOffset = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.cmbSUSBLShape = new System.Windows.Forms.ComboBox();
			this.cbSUSBLUseShape = new System.Windows.Forms.CheckBox();
			this.cbCentreOnSUSBL = new System.Windows.Forms.CheckBox();
			this.tabPageUserLimits = new System.Windows.Forms.TabPage();
			this.cbUserLimitEnable = new System.Windows.Forms.CheckBox();
			this.gbUserLimitsMain = new System.Windows.Forms.GroupBox();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.label17 = new System.Windows.Forms.Label();
			this.tbHeadingLimit = new System.Windows.Forms.TextBox();
			this.tb_HeadingQualityMeasure = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label12 = new System.Windows.Forms.Label();
			this.tbDepthLimit = new System.Windows.Forms.TextBox();
			this.tb_DepthQualityMeasure = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.tbHorizLimit = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.tb_HorizQualityMeasure = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPageTextOptions = new System.Windows.Forms.TabPage();
			this.m_gbJobfileBackupRate = new System.Windows.Forms.GroupBox();
			this.m_nudJobfileBackupRate = new System.Windows.Forms.NumericUpDown();
			this.label22 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label14 = new System.Windows.Forms.Label();
			this.tbTimeSeriesHistLength = new System.Windows.Forms.TextBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.cbAutoStart = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.m_rdbShowInEast = new System.Windows.Forms.RadioButton();
			this.m_rdbShowInLat = new System.Windows.Forms.RadioButton();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tabNAVChart.SuspendLayout();
			this.tabPageINSChart.SuspendLayout();
			this.gpINS.SuspendLayout();
			this.tabPageXPOSChart.SuspendLayout();
			this.gbXPOS.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.gbSUSBL.SuspendLayout();
			this.tabPageUserLimits.SuspendLayout();
			this.gbUserLimitsMain.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.tabPageTextOptions.SuspendLayout();
			this.m_gbJobfileBackupRate.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nudJobfileBackupRate)).BeginInit();
			this.groupBox6.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabNAVChart
			// 
			this.tabNAVChart.Controls.Add(this.tabPageINSChart);
			this.tabNAVChart.Controls.Add(this.tabPageXPOSChart);
			this.tabNAVChart.Controls.Add(this.tabPageUserLimits);
			this.tabNAVChart.Controls.Add(this.tabPageTextOptions);
			this.tabNAVChart.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabNAVChart.Location = new System.Drawing.Point(0, 0);
			this.tabNAVChart.Name = "tabNAVChart";
			this.tabNAVChart.SelectedIndex = 0;
			this.tabNAVChart.Size = new System.Drawing.Size(612, 337);
			this.tabNAVChart.TabIndex = 0;
			// 
			// tabPageINSChart
			// 
			this.tabPageINSChart.Controls.Add(this.gpINS);
			this.tabPageINSChart.Location = new System.Drawing.Point(4, 22);
			this.tabPageINSChart.Name = "tabPageINSChart";
			this.tabPageINSChart.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageINSChart.Size = new System.Drawing.Size(604, 311);
			this.tabPageINSChart.TabIndex = 0;
			this.tabPageINSChart.Text = "INS Position Chart Settings";
			this.tabPageINSChart.UseVisualStyleBackColor = true;
			// 
			// gpINS
			// 
			this.gpINS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gpINS.Controls.Add(this.cbCentreOnINS);
			this.gpINS.Controls.Add(this.m_cmbINSAccuracyMeasures);
			this.gpINS.Controls.Add(this.label7);
			this.gpINS.Controls.Add(this.cbINSUseShape);
			this.gpINS.Controls.Add(this.label5);
			this.gpINS.Controls.Add(this.cmbINSShape);
			this.gpINS.Controls.Add(this.tbEllipseScale);
			this.gpINS.Controls.Add(this.tbINSXOffset);
			this.gpINS.Controls.Add(this.label2);
			this.gpINS.Controls.Add(this.label6);
			this.gpINS.Controls.Add(this.tbINSYOffset);
			this.gpINS.Controls.Add(this.tbINSHistLength);
			this.gpINS.Controls.Add(this.label3);
			this.gpINS.Location = new System.Drawing.Point(8, 6);
			this.gpINS.Name = "gpINS";
			this.gpINS.Size = new System.Drawing.Size(590, 136);
			this.gpINS.TabIndex = 31;
			this.gpINS.TabStop = false;
			this.gpINS.Text = "INS Position";
			// 
			// cbCentreOnINS
			// 
			this.cbCentreOnINS.AutoSize = true;
			this.cbCentreOnINS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbCentreOnINS.Location = new System.Drawing.Point(40, 19);
			this.cbCentreOnINS.Name = "cbCentreOnINS";
			this.cbCentreOnINS.Size = new System.Drawing.Size(133, 17);
			this.cbCentreOnINS.TabIndex = 1;
			this.cbCentreOnINS.Text = "Centre on INS Position";
			this.cbCentreOnINS.UseVisualStyleBackColor = true;
			// 
			// m_cmbINSAccuracyMeasures
			// 
			this.m_cmbINSAccuracyMeasures.FormattingEnabled = true;
			this.m_cmbINSAccuracyMeasures.Items.AddRange(new object[] {
			"1 SIGMA",
			"2 SIGMA",
			"1DRMS",
			"2DRMS"});
			this.m_cmbINSAccuracyMeasures.Location = new System.Drawing.Point(159, 106);
			this.m_cmbINSAccuracyMeasures.Name = "m_cmbINSAccuracyMeasures";
			this.m_cmbINSAccuracyMeasures.Size = new System.Drawing.Size(121, 21);
			this.m_cmbINSAccuracyMeasures.TabIndex = 30;
			this.m_cmbINSAccuracyMeasures.SelectedIndexChanged += new System.EventHandler(this.m_cmbINSAccuracyMeasures_SelectedIndexChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(17, 109);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(139, 13);
			this.label7.TabIndex = 29;
			this.label7.Text = "Horiz. Nav Quality Measure:";
			// 
			// cbINSUseShape
			// 
			this.cbINSUseShape.AutoSize = true;
			this.cbINSUseShape.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbINSUseShape.Location = new System.Drawing.Point(314, 19);
			this.cbINSUseShape.Name = "cbINSUseShape";
			this.cbINSUseShape.Size = new System.Drawing.Size(79, 17);
			this.cbINSUseShape.TabIndex = 2;
			this.cbINSUseShape.Text = "Use Shape";
			this.cbINSUseShape.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(293, 109);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(103, 13);
			this.label5.TabIndex = 12;
			this.label5.Text = "Ellipse Scale Factor:";
			this.label5.Visible = false;
			// 
			// cmbINSShape
			// 
			this.cmbINSShape.FormattingEnabled = true;
			this.cmbINSShape.Location = new System.Drawing.Point(402, 16);
			this.cmbINSShape.Name = "cmbINSShape";
			this.cmbINSShape.Size = new System.Drawing.Size(182, 21);
			this.cmbINSShape.TabIndex = 3;
			// 
			// tbEllipseScale
			// 
			this.tbEllipseScale.Location = new System.Drawing.Point(402, 106);
			this.tbEllipseScale.Name = "tbEllipseScale";
			this.tbEllipseScale.Size = new System.Drawing.Size(100, 20);
			this.tbEllipseScale.TabIndex = 16;
			this.tbEllipseScale.Visible = false;
			this.tbEllipseScale.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbINSXOffset
			// 
			this.tbINSXOffset.Location = new System.Drawing.Point(159, 46);
			this.tbINSXOffset.Name = "tbINSXOffset";
			this.tbINSXOffset.Size = new System.Drawing.Size(100, 20);
			this.tbINSXOffset.TabIndex = 13;
			this.tbINSXOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(43, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(113, 13);
			this.label2.TabIndex = 7;
			this.label2.Text = "Forward Shape Offset:";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(318, 49);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(78, 13);
			this.label6.TabIndex = 28;
			this.label6.Text = "History Length:";
			// 
			// tbINSYOffset
			// 
			this.tbINSYOffset.Location = new System.Drawing.Point(159, 76);
			this.tbINSYOffset.Name = "tbINSYOffset";
			this.tbINSYOffset.Size = new System.Drawing.Size(100, 20);
			this.tbINSYOffset.TabIndex = 14;
			this.tbINSYOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbINSHistLength
			// 
			this.tbINSHistLength.Location = new System.Drawing.Point(402, 46);
			this.tbINSHistLength.Name = "tbINSHistLength";
			this.tbINSHistLength.Size = new System.Drawing.Size(100, 20);
			this.tbINSHistLength.TabIndex = 27;
			this.tbINSHistLength.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(35, 79);
			this.label3.Name = "label3";
			this.label3.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.label3.Size = new System.Drawing.Size(121, 13);
			this.label3.TabIndex = 8;
			this.label3.Text = "Starboard Shape Offset:";
			// 
			// tabPageXPOSChart
			// 
			this.tabPageXPOSChart.Controls.Add(this.gbXPOS);
			this.tabPageXPOSChart.Controls.Add(this.groupBox3);
			this.tabPageXPOSChart.Controls.Add(this.gbSUSBL);
			this.tabPageXPOSChart.Location = new System.Drawing.Point(4, 22);
			this.tabPageXPOSChart.Name = "tabPageXPOSChart";
			this.tabPageXPOSChart.Size = new System.Drawing.Size(604, 311);
			this.tabPageXPOSChart.TabIndex = 4;
			this.tabPageXPOSChart.Text = "External Position Chart Settings";
			this.tabPageXPOSChart.UseVisualStyleBackColor = true;
			// 
			// gbXPOS
			// 
			this.gbXPOS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbXPOS.Controls.Add(this.label19);
			this.gbXPOS.Controls.Add(this.tbXPOSHistLength);
			this.gbXPOS.Controls.Add(this.tbXPOSYOffset);
			this.gbXPOS.Controls.Add(this.tbXPOSXOffset);
			this.gbXPOS.Controls.Add(this.label20);
			this.gbXPOS.Controls.Add(this.label21);
			this.gbXPOS.Controls.Add(this.cmbXPOSShape);
			this.gbXPOS.Controls.Add(this.cbXPOSUseShape);
			this.gbXPOS.Controls.Add(this.cbCentreOnXPOS);
			this.gbXPOS.Location = new System.Drawing.Point(8, 115);
			this.gbXPOS.Name = "gbXPOS";
			this.gbXPOS.Size = new System.Drawing.Size(588, 106);
			this.gbXPOS.TabIndex = 36;
			this.gbXPOS.TabStop = false;
			this.gbXPOS.Text = "External Position";
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(318, 49);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(78, 13);
			this.label19.TabIndex = 30;
			this.label19.Text = "History Length:";
			// 
			// tbXPOSHistLength
			// 
			this.tbXPOSHistLength.Location = new System.Drawing.Point(402, 46);
			this.tbXPOSHistLength.Name = "tbXPOSHistLength";
			this.tbXPOSHistLength.Size = new System.Drawing.Size(100, 20);
			this.tbXPOSHistLength.TabIndex = 29;
			this.tbXPOSHistLength.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbXPOSYOffset
			// 
			this.tbXPOSYOffset.Location = new System.Drawing.Point(162, 76);
			this.tbXPOSYOffset.Name = "tbXPOSYOffset";
			this.tbXPOSYOffset.Size = new System.Drawing.Size(100, 20);
			this.tbXPOSYOffset.TabIndex = 28;
			this.tbXPOSYOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbXPOSXOffset
			// 
			this.tbXPOSXOffset.Location = new System.Drawing.Point(162, 46);
			this.tbXPOSXOffset.Name = "tbXPOSXOffset";
			this.tbXPOSXOffset.Size = new System.Drawing.Size(100, 20);
			this.tbXPOSXOffset.TabIndex = 27;
			this.tbXPOSXOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(35, 79);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(121, 13);
			this.label20.TabIndex = 26;
			this.label20.Text = "Starboard Shape Offset:";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(43, 49);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(113, 13);
			this.label21.TabIndex = 25;
			this.label21.Text = "Forward Shape Offset:";
			// 
			// cmbXPOSShape
			// 
			this.cmbXPOSShape.FormattingEnabled = true;
			this.cmbXPOSShape.Location = new System.Drawing.Point(402, 16);
			this.cmbXPOSShape.Name = "cmbXPOSShape";
			this.cmbXPOSShape.Size = new System.Drawing.Size(182, 21);
			this.cmbXPOSShape.TabIndex = 18;
			// 
			// cbXPOSUseShape
			// 
			this.cbXPOSUseShape.AutoSize = true;
			this.cbXPOSUseShape.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbXPOSUseShape.Location = new System.Drawing.Point(314, 19);
			this.cbXPOSUseShape.Name = "cbXPOSUseShape";
			this.cbXPOSUseShape.Size = new System.Drawing.Size(79, 17);
			this.cbXPOSUseShape.TabIndex = 17;
			this.cbXPOSUseShape.Text = "Use Shape";
			this.cbXPOSUseShape.UseVisualStyleBackColor = true;
			// 
			// cbCentreOnXPOS
			// 
			this.cbCentreOnXPOS.AutoSize = true;
			this.cbCentreOnXPOS.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbCentreOnXPOS.Location = new System.Drawing.Point(20, 19);
			this.cbCentreOnXPOS.Name = "cbCentreOnXPOS";
			this.cbCentreOnXPOS.Size = new System.Drawing.Size(153, 17);
			this.cbCentreOnXPOS.TabIndex = 14;
			this.cbCentreOnXPOS.Text = "Centre on External Position";
			this.cbCentreOnXPOS.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Controls.Add(this.label13);
			this.groupBox3.Controls.Add(this.tbLBLHistLength);
			this.groupBox3.Controls.Add(this.cbShowLBLRangeHistory);
			this.groupBox3.Controls.Add(this.cbShowLBLBcnsAndRanges);
			this.groupBox3.Location = new System.Drawing.Point(8, 227);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(588, 73);
			this.groupBox3.TabIndex = 35;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "LBL Transponder Position and Ranges";
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(508, 43);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(29, 13);
			this.label15.TabIndex = 33;
			this.label15.Text = "Mins";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(222, 43);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(174, 13);
			this.label13.TabIndex = 32;
			this.label13.Text = "History Length (1 to 60 mins range):";
			// 
			// tbLBLHistLength
			// 
			this.tbLBLHistLength.Location = new System.Drawing.Point(402, 39);
			this.tbLBLHistLength.Name = "tbLBLHistLength";
			this.tbLBLHistLength.ReadOnly = true;
			this.tbLBLHistLength.Size = new System.Drawing.Size(100, 20);
			this.tbLBLHistLength.TabIndex = 31;
			this.tbLBLHistLength.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// cbShowLBLRangeHistory
			// 
			this.cbShowLBLRangeHistory.AutoSize = true;
			this.cbShowLBLRangeHistory.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbShowLBLRangeHistory.Location = new System.Drawing.Point(57, 42);
			this.cbShowLBLRangeHistory.Name = "cbShowLBLRangeHistory";
			this.cbShowLBLRangeHistory.Size = new System.Drawing.Size(138, 17);
			this.cbShowLBLRangeHistory.TabIndex = 16;
			this.cbShowLBLRangeHistory.Text = "Show LBL range history";
			this.cbShowLBLRangeHistory.UseVisualStyleBackColor = true;
			this.cbShowLBLRangeHistory.CheckedChanged += new System.EventHandler(this.cbShowLBLRangeHistory_CheckedChanged);
			// 
			// cbShowLBLBcnsAndRanges
			// 
			this.cbShowLBLBcnsAndRanges.AutoSize = true;
			this.cbShowLBLBcnsAndRanges.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbShowLBLBcnsAndRanges.Location = new System.Drawing.Point(20, 19);
			this.cbShowLBLBcnsAndRanges.Name = "cbShowLBLBcnsAndRanges";
			this.cbShowLBLBcnsAndRanges.Size = new System.Drawing.Size(175, 17);
			this.cbShowLBLBcnsAndRanges.TabIndex = 15;
			this.cbShowLBLBcnsAndRanges.Text = "Show LBL beacons and ranges";
			this.cbShowLBLBcnsAndRanges.UseVisualStyleBackColor = true;
			// 
			// gbSUSBL
			// 
			this.gbSUSBL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbSUSBL.Controls.Add(this.cbInsToGpsDiff);
			this.gbSUSBL.Controls.Add(this.label4);
			this.gbSUSBL.Controls.Add(this.tbSUSBLHistLength);
			this.gbSUSBL.Controls.Add(this.tbSUSBLYOffset);
			this.gbSUSBL.Controls.Add(this.tbSUSBLXOffset);
			this.gbSUSBL.Controls.Add(this.label8);
			this.gbSUSBL.Controls.Add(this.label9);
			this.gbSUSBL.Controls.Add(this.cmbSUSBLShape);
			this.gbSUSBL.Controls.Add(this.cbSUSBLUseShape);
			this.gbSUSBL.Controls.Add(this.cbCentreOnSUSBL);
			this.gbSUSBL.Location = new System.Drawing.Point(8, 3);
			this.gbSUSBL.Name = "gbSUSBL";
			this.gbSUSBL.Size = new System.Drawing.Size(588, 106);
			this.gbSUSBL.TabIndex = 34;
			this.gbSUSBL.TabStop = false;
			this.gbSUSBL.Text = "USBL Position";
			// 
			// cbInsToGpsDiff
			// 
			this.cbInsToGpsDiff.AutoSize = true;
			this.cbInsToGpsDiff.Location = new System.Drawing.Point(296, 79);
			this.cbInsToGpsDiff.Name = "cbInsToGpsDiff";
			this.cbInsToGpsDiff.Size = new System.Drawing.Size(285, 17);
			this.cbInsToGpsDiff.TabIndex = 31;
			this.cbInsToGpsDiff.Text = "Always use GPS for INS to External Position Difference";
			this.cbInsToGpsDiff.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(318, 49);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(78, 13);
			this.label4.TabIndex = 30;
			this.label4.Text = "History Length:";
			// 
			// tbSUSBLHistLength
			// 
			this.tbSUSBLHistLength.Location = new System.Drawing.Point(402, 46);
			this.tbSUSBLHistLength.Name = "tbSUSBLHistLength";
			this.tbSUSBLHistLength.Size = new System.Drawing.Size(100, 20);
			this.tbSUSBLHistLength.TabIndex = 29;
			this.tbSUSBLHistLength.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbSUSBLYOffset
			// 
			this.tbSUSBLYOffset.Location = new System.Drawing.Point(162, 76);
			this.tbSUSBLYOffset.Name = "tbSUSBLYOffset";
			this.tbSUSBLYOffset.Size = new System.Drawing.Size(100, 20);
			this.tbSUSBLYOffset.TabIndex = 28;
			this.tbSUSBLYOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tbSUSBLXOffset
			// 
			this.tbSUSBLXOffset.Location = new System.Drawing.Point(162, 46);
			this.tbSUSBLXOffset.Name = "tbSUSBLXOffset";
			this.tbSUSBLXOffset.Size = new System.Drawing.Size(100, 20);
			this.tbSUSBLXOffset.TabIndex = 27;
			this.tbSUSBLXOffset.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(35, 79);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(121, 13);
			this.label8.TabIndex = 26;
			this.label8.Text = "Starboard Shape Offset:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(43, 49);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(113, 13);
			this.label9.TabIndex = 25;
			this.label9.Text = "Forward Shape Offset:";
			// 
			// cmbSUSBLShape
			// 
			this.cmbSUSBLShape.FormattingEnabled = true;
			this.cmbSUSBLShape.Location = new System.Drawing.Point(402, 16);
			this.cmbSUSBLShape.Name = "cmbSUSBLShape";
			this.cmbSUSBLShape.Size = new System.Drawing.Size(182, 21);
			this.cmbSUSBLShape.TabIndex = 18;
			// 
			// cbSUSBLUseShape
			// 
			this.cbSUSBLUseShape.AutoSize = true;
			this.cbSUSBLUseShape.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbSUSBLUseShape.Location = new System.Drawing.Point(314, 19);
			this.cbSUSBLUseShape.Name = "cbSUSBLUseShape";
			this.cbSUSBLUseShape.Size = new System.Drawing.Size(79, 17);
			this.cbSUSBLUseShape.TabIndex = 17;
			this.cbSUSBLUseShape.Text = "Use Shape";
			this.cbSUSBLUseShape.UseVisualStyleBackColor = true;
			// 
			// cbCentreOnSUSBL
			// 
			this.cbCentreOnSUSBL.AutoSize = true;
			this.cbCentreOnSUSBL.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.cbCentreOnSUSBL.Location = new System.Drawing.Point(20, 19);
			this.cbCentreOnSUSBL.Name = "cbCentreOnSUSBL";
			this.cbCentreOnSUSBL.Size = new System.Drawing.Size(153, 17);
			this.cbCentreOnSUSBL.TabIndex = 14;
			this.cbCentreOnSUSBL.Text = "Centre on External Position";
			this.cbCentreOnSUSBL.UseVisualStyleBackColor = true;
			// 
			// tabPageUserLimits
			// 
			this.tabPageUserLimits.Controls.Add(this.cbUserLimitEnable);
			this.tabPageUserLimits.Controls.Add(this.gbUserLimitsMain);
			this.tabPageUserLimits.Location = new System.Drawing.Point(4, 22);
			this.tabPageUserLimits.Name = "tabPageUserLimits";
			this.tabPageUserLimits.Size = new System.Drawing.Size(604, 311);
			this.tabPageUserLimits.TabIndex = 3;
			this.tabPageUserLimits.Text = "User Limits";
			this.tabPageUserLimits.UseVisualStyleBackColor = true;
			// 
			// cbUserLimitEnable
			// 
			this.cbUserLimitEnable.AutoSize = true;
			this.cbUserLimitEnable.Location = new System.Drawing.Point(18, 18);
			this.cbUserLimitEnable.Name = "cbUserLimitEnable";
			this.cbUserLimitEnable.Size = new System.Drawing.Size(59, 17);
			this.cbUserLimitEnable.TabIndex = 1;
			this.cbUserLimitEnable.Text = "Enable";
			this.cbUserLimitEnable.UseVisualStyleBackColor = true;
			this.cbUserLimitEnable.CheckedChanged += new System.EventHandler(this.cbUserLimitEnable_CheckedChanged);
			// 
			// gbUserLimitsMain
			// 
			this.gbUserLimitsMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gbUserLimitsMain.Controls.Add(this.groupBox7);
			this.gbUserLimitsMain.Controls.Add(this.groupBox4);
			this.gbUserLimitsMain.Controls.Add(this.groupBox5);
			this.gbUserLimitsMain.Enabled = false;
			this.gbUserLimitsMain.Location = new System.Drawing.Point(8, 41);
			this.gbUserLimitsMain.Name = "gbUserLimitsMain";
			this.gbUserLimitsMain.Size = new System.Drawing.Size(588, 198);
			this.gbUserLimitsMain.TabIndex = 0;
			this.gbUserLimitsMain.TabStop = false;
			this.gbUserLimitsMain.Text = "INS Quality Limits";
			// 
			// groupBox7
			// 
			this.groupBox7.Controls.Add(this.label17);
			this.groupBox7.Controls.Add(this.tbHeadingLimit);
			this.groupBox7.Controls.Add(this.tb_HeadingQualityMeasure);
			this.groupBox7.Controls.Add(this.label18);
			this.groupBox7.Location = new System.Drawing.Point(10, 104);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(283, 83);
			this.groupBox7.TabIndex = 3;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Heading Nav Quality Limit";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(34, 55);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(58, 13);
			this.label17.TabIndex = 6;
			this.label17.Text = "Limit (deg):";
			// 
			// tbHeadingLimit
			// 
			this.tbHeadingLimit.Location = new System.Drawing.Point(98, 52);
			this.tbHeadingLimit.Name = "tbHeadingLimit";
			this.tbHeadingLimit.Size = new System.Drawing.Size(126, 20);
			this.tbHeadingLimit.TabIndex = 5;
			this.tbHeadingLimit.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tb_HeadingQualityMeasure
			// 
			this.tb_HeadingQualityMeasure.Enabled = false;
			this.tb_HeadingQualityMeasure.Location = new System.Drawing.Point(98, 22);
			this.tb_HeadingQualityMeasure.Name = "tb_HeadingQualityMeasure";
			this.tb_HeadingQualityMeasure.Size = new System.Drawing.Size(126, 20);
			this.tb_HeadingQualityMeasure.TabIndex = 3;
			this.tb_HeadingQualityMeasure.Text = "1 SIGMA";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(6, 25);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(86, 13);
			this.label18.TabIndex = 1;
			this.label18.Text = "Quality Measure:";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label12);
			this.groupBox4.Controls.Add(this.tbDepthLimit);
			this.groupBox4.Controls.Add(this.tb_DepthQualityMeasure);
			this.groupBox4.Controls.Add(this.label10);
			this.groupBox4.Location = new System.Drawing.Point(299, 15);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(283, 83);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Depth Nav Quality Limit";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(44, 55);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(48, 13);
			this.label12.TabIndex = 6;
			this.label12.Text = "Limit (m):";
			// 
			// tbDepthLimit
			// 
			this.tbDepthLimit.Location = new System.Drawing.Point(98, 52);
			this.tbDepthLimit.Name = "tbDepthLimit";
			this.tbDepthLimit.Size = new System.Drawing.Size(126, 20);
			this.tbDepthLimit.TabIndex = 5;
			this.tbDepthLimit.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// tb_DepthQualityMeasure
			// 
			this.tb_DepthQualityMeasure.Enabled = false;
			this.tb_DepthQualityMeasure.Location = new System.Drawing.Point(98, 22);
			this.tb_DepthQualityMeasure.Name = "tb_DepthQualityMeasure";
			this.tb_DepthQualityMeasure.Size = new System.Drawing.Size(126, 20);
			this.tb_DepthQualityMeasure.TabIndex = 3;
			this.tb_DepthQualityMeasure.Text = "1 SIGMA";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(6, 25);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(86, 13);
			this.label10.TabIndex = 1;
			this.label10.Text = "Quality Measure:";
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.tbHorizLimit);
			this.groupBox5.Controls.Add(this.label11);
			this.groupBox5.Controls.Add(this.tb_HorizQualityMeasure);
			this.groupBox5.Controls.Add(this.label1);
			this.groupBox5.Location = new System.Drawing.Point(10, 15);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(283, 83);
			this.groupBox5.TabIndex = 2;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Horizontal Nav Quality Limit";
			// 
			// tbHorizLimit
			// 
			this.tbHorizLimit.Location = new System.Drawing.Point(98, 52);
			this.tbHorizLimit.Name = "tbHorizLimit";
			this.tbHorizLimit.Size = new System.Drawing.Size(126, 20);
			this.tbHorizLimit.TabIndex = 4;
			this.tbHorizLimit.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(44, 55);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(48, 13);
			this.label11.TabIndex = 4;
			this.label11.Text = "Limit (m):";
			// 
			// tb_HorizQualityMeasure
			// 
			this.tb_HorizQualityMeasure.Enabled = false;
			this.tb_HorizQualityMeasure.Location = new System.Drawing.Point(98, 22);
			this.tb_HorizQualityMeasure.Name = "tb_HorizQualityMeasure";
			this.tb_HorizQualityMeasure.Size = new System.Drawing.Size(126, 20);
			this.tb_HorizQualityMeasure.TabIndex = 2;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(86, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Quality Measure:";
			// 
			// tabPageTextOptions
			// 
			this.tabPageTextOptions.Controls.Add(this.m_gbJobfileBackupRate);
			this.tabPageTextOptions.Controls.Add(this.groupBox6);
			this.tabPageTextOptions.Controls.Add(this.groupBox2);
			this.tabPageTextOptions.Controls.Add(this.groupBox1);
			this.tabPageTextOptions.Location = new System.Drawing.Point(4, 22);
			this.tabPageTextOptions.Name = "tabPageTextOptions";
			this.tabPageTextOptions.Size = new System.Drawing.Size(604, 311);
			this.tabPageTextOptions.TabIndex = 2;
			this.tabPageTextOptions.Text = "Misc. Options";
			this.tabPageTextOptions.UseVisualStyleBackColor = true;
			// 
			// m_gbJobfileBackupRate
			// 
			this.m_gbJobfileBackupRate.Controls.Add(this.m_nudJobfileBackupRate);
			this.m_gbJobfileBackupRate.Controls.Add(this.label22);
			this.m_gbJobfileBackupRate.Controls.Add(this.label23);
			this.m_gbJobfileBackupRate.Location = new System.Drawing.Point(8, 191);
			this.m_gbJobfileBackupRate.Name = "m_gbJobfileBackupRate";
			this.m_gbJobfileBackupRate.Size = new System.Drawing.Size(588, 49);
			this.m_gbJobfileBackupRate.TabIndex = 8;
			this.m_gbJobfileBackupRate.TabStop = false;
			this.m_gbJobfileBackupRate.Text = "Configuration Backup";
			// 
			// m_nudJobfileBackupRate
			// 
			this.m_nudJobfileBackupRate.DecimalPlaces = 1;
			this.m_nudJobfileBackupRate.Location = new System.Drawing.Point(186, 19);
			this.m_nudJobfileBackupRate.Maximum = new decimal(new int[] {
			24,
			0,
			0,
			0});
			this.m_nudJobfileBackupRate.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			65536});
			this.m_nudJobfileBackupRate.Name = "m_nudJobfileBackupRate";
			this.m_nudJobfileBackupRate.Size = new System.Drawing.Size(52, 20);
			this.m_nudJobfileBackupRate.TabIndex = 39;
			this.m_nudJobfileBackupRate.Value = new decimal(new int[] {
			5,
			0,
			0,
			65536});
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(244, 22);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(35, 13);
			this.label22.TabIndex = 38;
			this.label22.Text = "Hours";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(6, 22);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(155, 13);
			this.label23.TabIndex = 37;
			this.label23.Text = "Backup the configuration every";
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.label16);
			this.groupBox6.Controls.Add(this.label14);
			this.groupBox6.Controls.Add(this.tbTimeSeriesHistLength);
			this.groupBox6.Location = new System.Drawing.Point(8, 136);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(588, 49);
			this.groupBox6.TabIndex = 7;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Time Series Limits";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(292, 22);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(29, 13);
			this.label16.TabIndex = 35;
			this.label16.Text = "Mins";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(6, 21);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(174, 13);
			this.label14.TabIndex = 34;
			this.label14.Text = "History Length (1 to 30 mins range):";
			// 
			// tbTimeSeriesHistLength
			// 
			this.tbTimeSeriesHistLength.Location = new System.Drawing.Point(186, 18);
			this.tbTimeSeriesHistLength.Name = "tbTimeSeriesHistLength";
			this.tbTimeSeriesHistLength.Size = new System.Drawing.Size(100, 20);
			this.tbTimeSeriesHistLength.TabIndex = 33;
			this.tbTimeSeriesHistLength.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_Validating);
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.Controls.Add(this.cbAutoStart);
			this.groupBox2.Location = new System.Drawing.Point(8, 81);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(588, 49);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Startup Options";
			// 
			// cbAutoStart
			// 
			this.cbAutoStart.AutoSize = true;
			this.cbAutoStart.Checked = true;
			this.cbAutoStart.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAutoStart.Location = new System.Drawing.Point(6, 19);
			this.cbAutoStart.Name = "cbAutoStart";
			this.cbAutoStart.Size = new System.Drawing.Size(180, 17);
			this.cbAutoStart.TabIndex = 5;
			this.cbAutoStart.Text = "Automatically start with Windows";
			this.cbAutoStart.UseVisualStyleBackColor = true;
			this.cbAutoStart.CheckedChanged += new System.EventHandler(this.cbAutoStart_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.m_rdbShowInEast);
			this.groupBox1.Controls.Add(this.m_rdbShowInLat);
			this.groupBox1.Location = new System.Drawing.Point(8, 6);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(588, 69);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Text Display Options";
			// 
			// m_rdbShowInEast
			// 
			this.m_rdbShowInEast.AutoSize = true;
			this.m_rdbShowInEast.Location = new System.Drawing.Point(6, 42);
			this.m_rdbShowInEast.Name = "m_rdbShowInEast";
			this.m_rdbShowInEast.Size = new System.Drawing.Size(215, 17);
			this.m_rdbShowInEast.TabIndex = 1;
			this.m_rdbShowInEast.Text = "Show Position in Eastings and Northings";
			this.m_rdbShowInEast.UseVisualStyleBackColor = true;
			// 
			// m_rdbShowInLat
			// 
			this.m_rdbShowInLat.AutoSize = true;
			this.m_rdbShowInLat.Checked = true;
			this.m_rdbShowInLat.Location = new System.Drawing.Point(6, 19);
			this.m_rdbShowInLat.Name = "m_rdbShowInLat";
			this.m_rdbShowInLat.Size = new System.Drawing.Size(215, 17);
			this.m_rdbShowInLat.TabIndex = 0;
			this.m_rdbShowInLat.TabStop = true;
			this.m_rdbShowInLat.Text = "Show Position in Latitude and Longitude";
			this.m_rdbShowInLat.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(400, 343);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(65, 30);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(471, 343);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(65, 30);
			this.btnApply.TabIndex = 2;
			this.btnApply.Text = "Apply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(542, 343);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(65, 30);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// NavChartSettings
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(612, 385);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabNAVChart);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "NavChartSettings";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Options";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NavChartSettings_FormClosing);
			this.Load += new System.EventHandler(this.NavChartSettings_Load);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NavChartSettings_KeyPress);
			this.tabNAVChart.ResumeLayout(false);
			this.tabPageINSChart.ResumeLayout(false);
			this.gpINS.ResumeLayout(false);
			this.gpINS.PerformLayout();
			this.tabPageXPOSChart.ResumeLayout(false);
			this.gbXPOS.ResumeLayout(false);
			this.gbXPOS.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.gbSUSBL.ResumeLayout(false);
			this.gbSUSBL.PerformLayout();
			this.tabPageUserLimits.ResumeLayout(false);
			this.tabPageUserLimits.PerformLayout();
			this.gbUserLimitsMain.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.tabPageTextOptions.ResumeLayout(false);
			this.m_gbJobfileBackupRate.ResumeLayout(false);
			this.m_gbJobfileBackupRate.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_nudJobfileBackupRate)).EndInit();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
