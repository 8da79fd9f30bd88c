/*
 * Shows the shared ActiveSequence in a sample-table grid and lets the user edit it through buttons
 * that are built in code and dispatched by their caption. The buttons add, insert, delete, move,
 * copy, paste and print rows. The window subscribes to static events from ActiveSequence, the
 * sequence handler and ControlSampleTable when it loads and removes them when it unloads. While
 * the window is loaded, sequence changes rebind the grid and rep starts lock row controls. Most
 * editing commands refuse to act when the first selected row id is below the id that
 * DilutorController reports as safe to modify. Grid row edits and the close button both run
 * ValidateSequence, which requires every grouped sample type to form a complete three-row set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TALRARIO.Controller;
using TALRARIO.Model.Sequence;
using TALRARIO.View.Controls.BuildTrays;
using SyviRix;
using RSTReader;
using CydaLor;
using System.Windows.Controls;
using CommonUtils;

namespace TALRARIO.View
{
	/// <summary>
	/// Interaction logic for WindowViewSampleTable.xaml
	/// </summary>
	public partial class WindowViewSampleTable : System.Windows.Window
	{
		/// <summary>
		/// Backing field for Sequence; OnSequenceChanged binds the grid control to whatever object
		/// this holds.
		/// </summary>
		TALRARIO.Model.Sequence.Sequence m_sequence = null;
		public Model.Sequence.Sequence Sequence
		{
			get { return m_sequence; }
			set
			{
				m_sequence = value;
				// When ActiveSequence flags that a modification is required, the shared read-only
				// row list is emptied and the flag is reset, so the clear runs once per flag.
				// After that the grid and title are refreshed on every assignment, including
				// repeated assignments of the same sequence.
				if (ActiveSequence.SequenceModificationRequired)
				{
					PopulateSequence();
					ActiveSequence.SequenceModificationRequired = false;
				}

				this.OnSequenceChanged();
			}
		}

		/// <summary>
		/// Only empties ActiveSequence.ReadOnlyRows, so the next MakeReadOnlyRows call in
		/// OnSequenceChanged is given an empty list.
		/// </summary>
		void PopulateSequence()
		{
			ActiveSequence.ReadOnlyRows.Clear();
		}

		// The left panel contains medium-sized, text based buttons
		ButtonInfo[] m_ButtonInfos = null;

		// The right panel contains small controls with images (e.g. settings)
		ButtonInfo[] m_ButtonInfosRight = null;

		// This list will be used to lock sample rows during sequence runs.
		List<TALRARIO.View.Controls.BuildTrays.ControlSequenceRow> m_sequenceRowControls = new List<TALRARIO.View.Controls.BuildTrays.ControlSequenceRow>();

		/// <summary>
		/// Sets up the window once: the title, the grid preference name, a vertical gradient title
		/// bar, the stored delegates, the button panels and row-edit validation. Event subscription
		/// itself is left to the Loaded handler.
		/// </summary>
		public WindowViewSampleTable()
		{
			InitializeComponent();

			// This is only the initial title; OnSequenceChanged replaces it with the same text
			// followed by the sequence name.
			this.tbTitle.Text = SyviRix.LocalizedStrings.GetLocalizedString("IDS_S_TABLE");
			// PasteExternalSampleRows loads user preferences under this same name, so the external
			// paste and the grid share one field layout.
			this.controlSampleTable.UserPreferenceFileName = "RunSamplesSampleTable";
			this.controlSampleTable.SampleTypeOptions = RSTReader.ACA3700MethodData.SampleTypeOptionsRunSampleTable;

			System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection() {
				new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Silver, 0.0),
			new System.Windows.Media.GradientStop(System.Windows.Media.Colors.LightGray, 0.01),
			new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.4),
			new System.Windows.Media.GradientStop(System.Windows.Media.Colors.White, 0.6),
			new System.Windows.Media.GradientStop(System.Windows.Media.Colors.LightGray, 0.95),
			new System.Windows.Media.GradientStop(System.Windows.Media.Colors.Silver, 1.0),
			};
			// An angle of 90 degrees runs the gradient vertically, giving silver edges and a solid
			// white band between offsets 0.4 and 0.6.
			this.TitleBar.Background = new System.Windows.Media.LinearGradientBrush(gradientStopCollection, 90.0);
			this.tbTitle.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x2A, 0xA0, 0xBE));

			// The delegate is stored in a field so that Loaded and Unloaded add and remove the
			// same instance, and so the handler can pass it to Dispatcher.Invoke when it must
			// re-enter on the UI thread.
			this.OnStartRep = new Controller.StateMachine._OnStartRep(SequenceHandler_OnStartRep);

			// AddButtons fills m_ButtonInfos, which ButtonStateChanged and OnRowSelectionChanged
			// index without null checks. It therefore has to run before Loaded subscribes the grid
			// selection event.
			AddButtons();

			this.OnActiveSequenceChanged = new _OnActiveSequenceChanged(ActiveSequence_OnActiveSequenceChanged);

			this.Loaded += WindowViewSampleTable_Loaded;
			this.Unloaded += WindowViewSampleTable_Unloaded;
			
			this.OnActiveDatagridSelectionChanged = new _OnActiveDatagridSelectionChanged(ControlSampleTable_OnActiveDatagridSelectionChanged);
			// Every committed or cancelled row edit triggers a validation of the whole active
			// sequence.
			this.controlSampleTable.dgvGrid.RowEditEnding += DgvGrid_RowEditEnding;
			this.ShowInTaskbar = false;
		}


		/// <summary>
		/// Checks that the row at startSequenceIndex opens a complete group: QSMR is followed by
		/// QSSR and QSSR2, EXMR by EXSR and EXSR2, QSRR by QSRR1 and QSRR2, and EXRR by EXRR1 and
		/// EXRR2. Any other starting type fails with the first-row message, including a follower
		/// type met on its own. A group cut short by the end of the sequence, or with the wrong
		/// followers, fails with the incomplete message. Both messages carry the 1-based row
		/// number.
		/// </summary>
		private bool IsMsMsdSequencePresent(Model.Sequence.Sequence sequence, SampleType sampleType, int startSequenceIndex, out string errorMsg)
		{
			string errMsgFirstRowInvalid = string.Format(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_FIRST_ROW_INVALID"), startSequenceIndex + 1);
			string errMsgMsMsdIncomplete = string.Format(SyviRix.LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_INCOMPLETE"), startSequenceIndex + 1);
			errorMsg = string.Empty;
			switch (sampleType)
			{
				case SampleType.QSMR:
				case SampleType.EXMR:
				case SampleType.QSRR:
				case SampleType.EXRR:
					// Starts with MS/MSD or VLVMS/VLVMSD
					//Need atleast 2 more rows;
					break;
				default:
					errorMsg = errMsgFirstRowInvalid;
					return false;
			}

			// Two rows must follow the start row. With 5 rows, start index 3 fails because 3 + 2 =
			// 5 is not below Count; start index 2 passes and uses rows 3 and 4.
			if (startSequenceIndex + 2 >= sequence.Rows.Count)
			{
				errorMsg = errMsgMsMsdIncomplete;
				return false;
			}

			switch (sampleType)
			{
				case SampleType.QSMR:
					if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.QSSR && sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.QSSR2)
					{
						return true;
					}
					else
					{
						errorMsg = errMsgMsMsdIncomplete;
						return false;
					}
				case SampleType.EXMR:
					if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.EXSR && sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.EXSR2)
					{
						return true;
					}
					else
					{
						errorMsg = errMsgMsMsdIncomplete;
						return false;
					}
				case SampleType.QSRR:
					if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.QSRR1 && sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.QSRR2)
					{
						return true;
					}
					else
					{
						errorMsg = errMsgMsMsdIncomplete;
						return false;
					}
				case SampleType.EXRR:
					if (sequence.Rows[startSequenceIndex + 1].SampleType == SampleType.EXRR1 && sequence.Rows[startSequenceIndex + 2].SampleType == SampleType.EXRR2)
					{
						return true;
					}
					else
					{
						errorMsg = errMsgMsMsdIncomplete;
						return false;
					}
				default:
					break;
			}
			return true;
		}

		/// <summary>
		/// Scans the rows top to bottom. At any row with one of the twelve grouped types, a full
		/// group must start there. A valid group is then skipped, so follower types are only
		/// accepted inside a group. The first failure stops the scan and fills errMsg. An empty
		/// sequence, or one without grouped types, returns true with an empty message.
		/// </summary>
		private bool ValidateSequence(Model.Sequence.Sequence sequence, out string errMsg)
		{
			errMsg = string.Empty;
			for (int index = 0; index < sequence.Rows.Count; index++)
			{
				if (sequence.Rows[index].SampleType == SampleType.QSMR ||
					sequence.Rows[index].SampleType == SampleType.QSSR ||
					sequence.Rows[index].SampleType == SampleType.QSSR2 ||
					sequence.Rows[index].SampleType == SampleType.EXMR ||
					sequence.Rows[index].SampleType == SampleType.EXSR ||
					sequence.Rows[index].SampleType == SampleType.EXSR2 ||
					sequence.Rows[index].SampleType == SampleType.QSRR ||
					sequence.Rows[index].SampleType == SampleType.QSRR1 ||
					sequence.Rows[index].SampleType == SampleType.QSRR2 ||
					sequence.Rows[index].SampleType == SampleType.EXRR ||
					sequence.Rows[index].SampleType == SampleType.EXRR1 ||
					sequence.Rows[index].SampleType == SampleType.EXRR2)
				{
					if (IsMsMsdSequencePresent(sequence, sequence.Rows[index].SampleType, index, out errMsg))
					{
						// With a group at rows 4, 5 and 6, this sets index to 6 and the loop's
						// increment resumes at 7. For rows QSMR, QSSR, QSSR2, QSSR, the jump lands
						// on the lone fourth row, which then fails.
						index += 2;
						continue;
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Validates ActiveSequence.Sequence as a whole, not just the edited row, and shows only
		/// the first problem found. e.Cancel is left unset, so the message does not block the edit.
		/// </summary>
		private void DgvGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
		{
			string errorMsg = string.Empty;
			if (!ValidateSequence(ActiveSequence.Sequence, out errorMsg))
			{
				GenUtil.ShowErrorMessage(errorMsg);
			}
		}

		private void ControlSampleTable_OnActiveDatagridSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			OnRowSelectionChanged();
		}

		/// <summary>
		/// Row indices come from RowId - 1. Any selection first enables every left-panel button
		/// from index 1 on. Up is then disabled if row 0 is among the selected rows, and Down if
		/// the last row is. A multi-row selection that touches either end therefore loses that
		/// arrow even when other selected rows could move.
		/// </summary>
		private void OnRowSelectionChanged()
		{
			List<int> selectedIndices = this.GetSelectedRowIndices();
			if (selectedIndices.Count > 0)
			{
				ButtonStateChanged(true);
				for (int i = 0; i < selectedIndices.Count; i++)
				{
					// No above arrow for first row.
					if (selectedIndices[i] == 0)
						m_ButtonInfos[(int)SequenceButtonsEnum.Up].BlockButtonControl.IsEnabled = false;

					// No down arrow for last row.
					if (selectedIndices[i] == this.Sequence.Rows.Count - 1)
						m_ButtonInfos[(int)SequenceButtonsEnum.Down].BlockButtonControl.IsEnabled = false;
				}
			}
			else
			{
				ButtonStateChanged(false);
			}
		}

		/// <summary>
		/// The loop starts at index 1, so slot 0 keeps its current state. Paste is decided after
		/// the loop and ignores bState: it is enabled exactly when the sequence reports copied
		/// clipboard content. Paste can therefore be on with nothing selected, and off with a
		/// selection.
		/// </summary>
		void ButtonStateChanged(bool bState)
		{

			// Enable/disable all buttons except add.
			for (int i = 1; i < m_ButtonInfos.Length; i++)
				m_ButtonInfos[i].BlockButtonControl.IsEnabled = bState;

			// Enable/disable paste button.
			if (this.Sequence != null && (this.Sequence.IsCopiedToClipboard()))
			{
				m_ButtonInfos[(int)SequenceButtonsEnum.Paste].BlockButtonControl.IsEnabled = true;
			}
			else
			{
				m_ButtonInfos[(int)SequenceButtonsEnum.Paste].BlockButtonControl.IsEnabled = false;
			}
		}

		/// <summary>
		/// Removes the same stored delegate instances that Loaded added. The static events then
		/// stop referencing this window, and repeated load/unload cycles leave at most one
		/// subscription each.
		/// </summary>
		void WindowViewSampleTable_Unloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			ActiveSequence.OnActiveSequenceChanged -= OnActiveSequenceChanged;
			TALRARIO.Controller.StateMachine.SequenceHandler.OnStartRep -= OnStartRep;

			ControlSampleTable.OnActiveDatagridSelectionChanged -= OnActiveDatagridSelectionChanged;
			this.controlSampleTable.Cleanup();
		}

		/// <summary>
		/// Each Loaded adds the handlers and then rebinds the grid, so the grid reflects any
		/// sequence change that happened while the window was unloaded.
		/// </summary>
		void WindowViewSampleTable_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			ActiveSequence.OnActiveSequenceChanged += OnActiveSequenceChanged;
			TALRARIO.Controller.StateMachine.SequenceHandler.OnStartRep += OnStartRep;

			ControlSampleTable.OnActiveDatagridSelectionChanged += OnActiveDatagridSelectionChanged;
			DisableDataGrid();
		}

		/// <summary>
		/// When raised off the UI thread, the handler re-enters itself through the dispatcher with
		/// the stored delegate and returns. On the UI thread, CancelEdit runs before
		/// DisableDataGrid, whose first step is CommitEdit, so the pending edit is cancelled before
		/// any commit is attempted.
		/// </summary>
		private void ActiveSequence_OnActiveSequenceChanged(object sender, Sequence currentSequence)
		{
			if (GenUtil.IsInvokeRequired())
			{
				this.Dispatcher.Invoke(this.OnActiveSequenceChanged, this, currentSequence);
				return;
			}

			this.controlSampleTable.CancelEdit();
			DisableDataGrid();
		}

		/// <summary>
		/// Commits pending edits, binds the grid to this window's Sequence and reapplies
		/// ActiveSequence.ReadOnlyRows. Unlike OnSequenceChanged, it has no try/catch and leaves
		/// the title alone.
		/// </summary>
		public void DisableDataGrid()
		{
			controlSampleTable.CommitEdit();
			controlSampleTable.Sequence = this.Sequence;
			controlSampleTable.MakeReadOnlyRows(ActiveSequence.ReadOnlyRows);

			return;
		}

		/// <summary>
		/// Runs only once, because of the null check. Each ButtonInfo is stored at its
		/// SequenceButtonsEnum slot, so the array order, and with it each button's grid row,
		/// follows the enum values rather than the order of these statements. OnButton_Click
		/// identifies a button by comparing its caption with the same localized ids passed first
		/// here.
		/// </summary>
		void AddButtons()
		{
			if (m_ButtonInfos != null)
				return;

			// The length must exceed every SequenceButtonsEnum value used below; a slot of 7 or
			// more would throw IndexOutOfRangeException.
			const int numberOfSequenceButtons = 7;

			m_ButtonInfos = new ButtonInfo[numberOfSequenceButtons];
			m_ButtonInfos[(int)SequenceButtonsEnum.Add] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_ADD_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIEW_TABLE_ADD"), "\\AddVial.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Insert] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_INS_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIEW_TABLE_INSERT"), "\\InsertVial.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Copy] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_COPY_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIEW_TABLE_COPY"), "\\SampleCopy.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Paste] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PASTE_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIEW_TABLE_PASTE"), "\\VialPaste.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Up] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_UP_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_UP_SMPL"), "\\MoveVialUp.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Down] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DN_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DN_SMPL"), "\\MoveVialDown.png");

			m_ButtonInfos[(int)SequenceButtonsEnum.Delete] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DEL_SMPL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_VIEW_TABLE_DELETE"), "\\DeleteVial.png");

			const int numberOfRightPanelButtons = 1;
			m_ButtonInfosRight = new ButtonInfo[numberOfRightPanelButtons];
			m_ButtonInfosRight[0] = new ButtonInfo(SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PRINT_TBL"),
				SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PRINT_TBL"), "\\PrintVialList.png");

			// Each image name starts with a backslash, so it is joined to this path by plain
			// string concatenation.
			string sBitmapPath = SyviRix.GenConfigFile.GetBitmapsPath();
			System.Windows.Thickness margin = new System.Windows.Thickness(3, 3, 3, 3);

			// Load buttons to the left panel.
			for (int i = 0; i < m_ButtonInfos.Length; i++)
			{
				ButtonInfo buttonInfo = m_ButtonInfos[i];
				NorleZa.ButtonControls.BlockButton btn = new NorleZa.ButtonControls.BlockButton();
				
				// Add the button to the left panel.
				this.uniLeftPanel.Children.Add(btn);

				// Instruct WPF to place this button to its corresponding grid spot.
				btn.SetValue(System.Windows.Controls.Grid.RowProperty, i);

				btn.Margin = margin;
				btn.CornerRadius = new System.Windows.CornerRadius(5);
				btn.CaptionFontSize = 10;
				btn.Caption = buttonInfo.Caption;
				btn.ImagePath = sBitmapPath + buttonInfo.ImagePath;
				btn.BrdrBrushNormal = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
				btn.BrdrThicknessNormal = new System.Windows.Thickness(0, 0, 0, 0.2);
				// The enable/disable logic elsewhere reaches this button through
				// m_ButtonInfos[slot].BlockButtonControl.
				buttonInfo.BlockButtonControl = btn;

				// Finally, add the event handlers to the specific button.
				btn.OnMouseLUp += new NorleZa.ButtonControls.BlockButton._OnMouseUp(OnButton_Click);
			}

			// Left panel buttons are hooked to specific functions.
			// Our available buttons are Add, Insert, Copy, Paste, Move up, Move down and Delete, so we disable
			// function buttons until at least something is selected on the Datagrid.
			ButtonStateChanged(false);

			// Load buttons to the right panel.
			for (int i = 0; i < m_ButtonInfosRight.Length; i++)
			{
				// The right panel is built the same way. Its single Print button shares
				// OnButton_Click, but ButtonStateChanged only walks m_ButtonInfos, so Print stays
				// enabled whatever the selection.
				ButtonInfo buttonInfo = m_ButtonInfosRight[i];
				NorleZa.ButtonControls.BlockButton btn = new NorleZa.ButtonControls.BlockButton();

				// Add the button to the right panel.
				this.uniRightPanel.Children.Add(btn);

				// Instruct WPF to place this button to its corresponding grid spot.
				btn.SetValue(System.Windows.Controls.Grid.RowProperty, i);

				btn.Margin = margin;
				btn.CornerRadius = new System.Windows.CornerRadius(5);
				btn.CaptionFontSize = 10;
				btn.Caption = buttonInfo.Caption;
				btn.ImagePath = sBitmapPath + buttonInfo.ImagePath;
				btn.BrdrBrushNormal = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
				btn.BrdrThicknessNormal = new System.Windows.Thickness(0, 0, 0, 0.2);
				buttonInfo.BlockButtonControl = btn;

				// Finally, add the event handlers to the specific button.
				btn.OnMouseLUp += new NorleZa.ButtonControls.BlockButton._OnMouseUp(OnButton_Click);
			}

		}

		/// <summary>
		/// Compares the caption with freshly fetched localized strings in a fixed order, and the
		/// first match runs. Each action shows its own messages, except the overwrite paste, whose
		/// exceptions are caught here.
		/// </summary>
		void OnButton_Click(object sender, string caption)
		{
			if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_ADD_SMPL"))
			{
				AddSample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_INS_SMPL"))
			{
				InsertSample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DEL_SMPL"))
			{
				DeleteSample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_UP_SMPL"))
			{
				MoveUpSample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DN_SMPL"))
			{
				MoveDownSample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_COPY_SMPL"))
			{
				CopySample();
				return;
			}
			else if (caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PASTE_SMPL"))
			{
				// Text carrying the "###" marker goes to PasteSample. PasteExternalSampleRows adds
				// the same marker before it calls PasteSample. This test comes first, so marked
				// text is never treated as a single column even when it has no tabs.
				if (System.Windows.Clipboard.GetText().Contains("###"))
				{
					PasteSample();	//Paste sequence
					return;
				}
				else if (IsSingleColumnPasteContents(System.Windows.Clipboard.GetText()))
				{
					// OverwriteSample reports every validation failure by throwing. The exception
					// text is appended to a localized prefix, and the returned bool and errMsg are
					// not used here.
					try
					{
						string errMsg = string.Empty;
						OverwriteSample(ref errMsg);
					}
					catch (Exception ex)
					{
						GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAILED_ADD_NEW_SMPL_TBL") + ex.Message);
					}
				}
				else
				{
					PasteExternalSampleRows();		//Paste External Sample Rows.
					return;
				}
			}
			else if(caption == SyviRix.LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PRINT_TBL"))
			{
				OnPrintSampleTable();
			}
		}

		/// <summary>
		/// Writes clipboard lines down one column, starting at the selected row and stopping when
		/// either the lines or the sequence run out. For example, 3 lines pasted at row index 7 of
		/// a 9-row sequence fill rows 7 and 8 and drop the third line. The column is taken from the
		/// grid's current cell, and a column not listed below changes nothing.
		/// </summary>
		bool OverwriteSample(ref string errMsg)
		{
			// Trimming first keeps a trailing line break from adding an empty last value. The
			// split uses Environment.NewLine only, so text with bare "\n" breaks stays as one
			// value.
			string[] columnData = System.Windows.Clipboard.GetText().Trim().Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);

			// Modify for Dilution Sequence:
			List<int> selectedSequenceRowIds = this.GetSelectedRowIds();
			int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
			// Refuses to paste when the first selected row id is below the safe row id. A safe id
			// of 0 or less turns the check off.
			if (selectedSequenceRowIds.Count > 0 && lastSafeRowId > 0 && selectedSequenceRowIds[0] < lastSafeRowId)
			{
				throw new Exception(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
			}

			int iIndex = 0;
			string name=string.Empty;
			int row = this.controlSampleTable.GetSelectedRowNumber();
			// A negative row means no cell is selected: nothing is written and true is still
			// returned.
			if (row >= 0)
			{
				string columnName = this.controlSampleTable.GetSelectedColumnName(ref name);
				switch (columnName)
				{
					// Every line is validated before any row is changed, so a single bad value
					// throws and leaves the sequence unchanged. Each value must be non-blank and
					// known to FindSampleTypeName, and it is then parsed case-insensitively.
					case "SampleType":
						//Do validation
						if (columnData.Any(val => val == string.Empty))
						{
							throw new Exception(name + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
						}
						else if (columnData.Any(val => Sequence.FindSampleTypeName(val) == null))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + name);
						}
						else
						{
							for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
							{
								SampleType sampleType;
								Enum.TryParse(columnData[iIndex], true, out sampleType);
								this.controlSampleTable.Sequence.Rows[i].SampleType = sampleType;
								iIndex++;
								if (iIndex >= columnData.Length)
									break;
							}
						}
						break;

					case "CupType":
						//Do validation
						if (columnData.Any(val => val == string.Empty))
						{
							throw new Exception(name + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
						}
						else if (columnData.Any(val => Enum.IsDefined(typeof(CupTypes), val.Trim()) == false))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + name);
						}
						else
						{
							for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
							{
								CupTypes cupType;
								Enum.TryParse(columnData[iIndex], out cupType);
								this.controlSampleTable.Sequence.Rows[i].CupType = cupType;
								iIndex++;
								if (iIndex >= columnData.Length)
									break;
							}
						}
						break;

					case "VialPosition":
						if (columnData.Any(val => val == string.Empty))
						{
							throw new Exception(name + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
						}
						else if (columnData.Any(val => int.TryParse(val, out _) == false))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + name);
						}
						else
						{
							for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
							{
								this.controlSampleTable.Sequence.Rows[i].VialPosition = Convert.ToInt32(columnData[iIndex]);
								iIndex++;
								if (iIndex >= columnData.Length)
									break;
							}
						}
						break;

					case "NumReps":
						//Do validation
						if (columnData.Any(val => val == string.Empty))
						{
							throw new Exception(name + " " + LocalizedStrings.GetLocalizedString("MSG_INVALID_BLANK_VALUE"));
						}
						else if (columnData.Any(val => int.TryParse(val, out _) == false))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_INVALID_VALUE") + " : " + name);
						}
						else
						{
							for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
							{
								this.controlSampleTable.Sequence.Rows[i].NumReps = Convert.ToInt32(columnData[iIndex]);
								iIndex++;
								if (iIndex >= columnData.Length)
									break;
							}
						}
						break;

					// The free-text columns (SampleId, Comments, LimsId, BatchId, User1 to User3)
					// take the lines as they are, blank lines included.
					case "SampleId":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].SampleId = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					// A sample name must be non-blank, at most 25 characters and free of '=' and
					// '`'. A 26-character line rejects the whole paste.
					case "SampleName":
						//Do validation
						if (columnData.Any(val => val == string.Empty))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_BLANK"));
						}
						else if (columnData.Any(val => val.Length > 25))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NAME_NOT_MORE_25_CHAR"));
						}
						else if (columnData.Any(val => val.Contains("=") || val.Contains("`")))
						{
							throw new Exception(LocalizedStrings.GetLocalizedString("MSG_SMPL_NM_NOT_CONTAIN_CHAR"));
						}
						else
						{
							for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
							{
								this.controlSampleTable.Sequence.Rows[i].SampleName = columnData[iIndex];
								iIndex++;
								if (iIndex >= columnData.Length)
									break;
							}
						}
						break;

					case "Comments":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].Comments = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					case "LimsId":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].LimsId = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					case "BatchId":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].BatchId = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					case "User1":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].User1 = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					case "User2":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].User2 = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;

					case "User3":
						for (int i = row; i < this.controlSampleTable.Sequence.Rows.Count; i++)
						{
							this.controlSampleTable.Sequence.Rows[i].User3 = columnData[iIndex];
							iIndex++;
							if (iIndex >= columnData.Length)
								break;
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Treats the text as one column when no line contains a tab. Empty text splits into one
		/// empty, tab-free line and counts as single-column, so an empty clipboard is routed to
		/// OverwriteSample instead of the external-row paste.
		/// </summary>
		bool IsSingleColumnPasteContents(String text)
		{
			string[] tabDelText = text.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.None);
			if ((tabDelText != null) && (tabDelText.Length > 0))
			{
				foreach (string val in tabDelText)
				{
					if (val.Contains("\t"))
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Only Success and Failure show a message; any other PrinterResult value returns without
		/// notice.
		/// </summary>
		void OnPrintSampleTable()
		{
			string failedMessage = "";
			PrinterResult res = this.controlSampleTable.PrintSampleTable(ref failedMessage);
			switch (res)
			{
				case PrinterResult.Success:
					GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_DATA_PRINTED_SUCCESS"));
					break;
				case PrinterResult.Failure:
					GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_FAILED_TO_PRINT_SMPL_TBL") + failedMessage);
					break;
			}
		}


		/// <summary>
		/// Appends through ActiveSequence and shows an error only when that returns false. No
		/// safe-row check applies, because nothing before the end of the sequence is touched.
		/// </summary>
		void AddSample()
		{
			int iIndex = ActiveSequence.GetProcessingRowIndex();
			if (!ActiveSequence.AddSample())
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
		}

		/// <summary>
		/// With no selection, this behaves like AddSample. Otherwise it refuses when the first
		/// selected row id is below the safe row id, and then inserts at the zero-based selected
		/// indices.
		/// </summary>
		void InsertSample()
		{
			if (this.controlSampleTable.dgvGrid.SelectedIndex < 0)
			{
				if (!ActiveSequence.AddSample())
					GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			// Modify for Insert Sample and Inject Direct problems both in the Dilution Sequence:
			List<int> selectedRows = this.GetSelectedRowIds();
			int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
			if (selectedRows.Count > 0 && lastSafeRowId > 0 && selectedRows[0] < lastSafeRowId)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			if (!ActiveSequence.InsertSample(GetSelectedRowIndices()))
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
			return;
		}

		/// <summary>
		/// Unlike the other commands, every selected row id is compared with the safe row id, so a
		/// single protected row in the selection blocks the whole delete.
		/// </summary>
		void DeleteSample()
		{
			if (this.controlSampleTable.dgvGrid.SelectedIndex < 0)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_ROW_TBL"));
				return;
			}
			
			// you cannot delete Dilution Sequence or any sequence before
			List<int> selectedRows = this.GetSelectedRowIds();
			bool isAllowed = true;
			foreach ( int rowNum in selectedRows)
            {
				int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
				if (lastSafeRowId > 0 && rowNum < lastSafeRowId)
                {
					isAllowed = false;
				}

            }
			if (!isAllowed)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			if (!ActiveSequence.DeleteSample(GetSelectedRowIndices()))
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
			return;
		}

		/// <summary>
		/// Here the safe-row test uses &lt;=, so a selection starting exactly at the safe row id is
		/// refused as well. MoveDownSample and the paste paths refuse only ids strictly below it.
		/// </summary>
		void MoveUpSample()
		{

			if (this.controlSampleTable.dgvGrid.SelectedIndex < 0)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_ROW_TBL"));
				return;
			}
			// Only the grid's SelectedIndex is tested here. OnRowSelectionChanged separately
			// disables Up when any selected row is row 0.
			if (this.controlSampleTable.dgvGrid.SelectedIndex == 0)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_SMPL_FIRST_SMPL"));
				return;
			}
			// Modify for Dilution Sequence:
			List<int> selectedRows = this.GetSelectedRowIds();
			int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
			if (selectedRows.Count > 0 && lastSafeRowId > 0 && selectedRows[0] <= lastSafeRowId)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			List<int> selectedSamples = GetSelectedRowIndices();
			// Group ids are recorded before the move. After a successful move, rows whose GroupId
			// is a recorded id minus one are selected; for example, recorded id 5 selects the
			// first consecutive run of rows with GroupId 4, scanning from the top. Rows that are
			// already selected stay selected.
			List<int> lstGroup = new List<int>();

			for (int i = 0; i < selectedSamples.Count; i++)
			{
				lstGroup.Add(this.Sequence.Rows[selectedSamples[i]].GroupId);
			}
			if (!ActiveSequence.MoveUpSample(selectedSamples))
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			else
			{
				for (int i = 0; i < lstGroup.Count; i++)
				{
					for (int j = 0; j < this.Sequence.Rows.Count; j++)
					{
						if (this.Sequence.Rows[j].GroupId == lstGroup[i] - 1)
						{
							this.controlSampleTable.dgvGrid.GetRow(j).IsSelected = true;
							// The scan ends after the last row of a matching run, so a later run
							// with the same GroupId is not selected.
							if (j + 1 < this.Sequence.Rows.Count && this.Sequence.Rows[j + 1].GroupId != lstGroup[i] - 1)
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors MoveUpSample: it is blocked on the last row, uses a strict &lt; for the safe-row
		/// test, and afterwards selects runs of rows whose GroupId is a recorded id plus one.
		/// </summary>
		void MoveDownSample()
		{
			int selectedIndex = this.controlSampleTable.dgvGrid.SelectedIndex;
			if (selectedIndex < 0)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_ROW_TBL"));
				return;
			}
			if (selectedIndex == this.Sequence.Rows.Count - 1)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_SMPL_LAST_SMPL"));
				return;
			}

			// Modify for Dilution Sequence:
			List<int> selectedRows = this.GetSelectedRowIds();
			int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
			if (selectedRows.Count > 0 && lastSafeRowId > 0 && selectedRows[0] < lastSafeRowId)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			List<int> selectedSamples = GetSelectedRowIndices();
			List<int> lstGroup = new List<int>();
			for (int i = 0; i < selectedSamples.Count; i++)
			{
				lstGroup.Add(this.Sequence.Rows[selectedSamples[i]].GroupId);
			}
			if (!ActiveSequence.MoveDownSample(GetSelectedRowIndices()))
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			else
			{
				for (int i = 0; i < lstGroup.Count; i++)
				{
					for (int j = 0; j < this.Sequence.Rows.Count; j++)
					{
						if (this.Sequence.Rows[j].GroupId == lstGroup[i] + 1)
						{
							this.controlSampleTable.dgvGrid.GetRow(j).IsSelected = true;
							if (j + 1 < this.Sequence.Rows.Count && this.Sequence.Rows[j + 1].GroupId != lstGroup[i] + 1)
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Enables Paste immediately on success; otherwise the clipboard state would only be
		/// re-read by ButtonStateChanged on the next selection change.
		/// </summary>
		void CopySample()
		{
			if (this.controlSampleTable.dgvGrid.SelectedIndex < 0)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_SELECT_ROW_TBL"));
				return;
			}
			if (ActiveSequence.CopySample(GetSelectedRowIndices()))
				m_ButtonInfos[(int)SequenceButtonsEnum.Paste].BlockButtonControl.IsEnabled = true;
		}

		/// <summary>
		/// Converts foreign tab-separated clipboard text into the sequence's own paste format by
		/// going through the clipboard. It builds rows from the saved field layout and a starting
		/// vial position, places them on the clipboard behind the "###" marker, pastes them at the
		/// selected indices and then puts the original text back. Exceptions are shown with the
		/// add-failed prefix.
		/// </summary>
		void PasteExternalSampleRows()
		{
			try
			{
				List<int> selectedRows = this.GetSelectedRowIndices();
				// Modify for Dilution Sequence:
				List<int> selectedSequenceRowIds = this.GetSelectedRowIds();
				int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
				if (selectedSequenceRowIds.Count > 0 && lastSafeRowId > 0 && selectedSequenceRowIds[0] < lastSafeRowId)
				{
					GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
					return;
				}
				List<UserPreference.ResultField> sequenceFields = null;

				string specPath = string.Empty;
				UserPreference.LoadUserPreference("RunSamplesSampleTable", out sequenceFields, ref specPath);

				// The starting vial position is the highest position between 101 and 899 already
				// in the active sequence, plus one, or 101 when none falls in that range.
				// Positions 5, 120, 118 and 901 give 121.
				int lastPosition = 100;
				foreach (TALRARIO.Model.Sequence.SequenceRow row in TALRARIO.Model.Sequence.ActiveSequence.Sequence.Rows)
				{
					if (row.VialPosition < 900 && row.VialPosition > lastPosition)
					{
						lastPosition = row.VialPosition;
					}
				}
				string origonalClipboard = System.Windows.Clipboard.GetText();
				string externalRows = this.Sequence.PrepareSampleDataForExternalPaste(sequenceFields, lastPosition + 1);
				System.Windows.Clipboard.SetText("###" + externalRows);
				ActiveSequence.PasteSample(selectedRows);
				System.Windows.Clipboard.SetText(origonalClipboard);
			}
			catch (Exception ex)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_ADD_NEW_SMPL_TBL") + ex.Message);
			}
		}

		/// <summary>
		/// Pastes the sequence's copied rows at the zero-based selected indices, after the same
		/// first-row safe-row test as the other paste paths.
		/// </summary>
		void PasteSample()
		{
			List<int> selectedRows = this.GetSelectedRowIndices(); 
			// Modify for Dilution Sequence:
			List<int> selectedSequenceRowIds = this.GetSelectedRowIds();
			int lastSafeRowId = DilutorController.Instance.GetSafeRowIdToModifyDilutionSequence();
			if (selectedSequenceRowIds.Count > 0 && lastSafeRowId > 0 && selectedSequenceRowIds[0] < lastSafeRowId)
			{
				GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_SMPL"));
				return;
			}
			ActiveSequence.PasteSample(selectedRows);
		}

		/// <summary>
		/// Maps RowId n to Rows[n - 1], which is how callers index Sequence.Rows. Selected RowIds 3
		/// and 7 give [2, 6].
		/// </summary>
		public List<int> GetSelectedRowIndices()
		{
			List<int> indices = new List<int>();
			for (int i = 0; i <= this.controlSampleTable.dgvGrid.SelectedItems.Count - 1; i++)
			{
				SequenceRow row = (SequenceRow)this.controlSampleTable.dgvGrid.SelectedItems[i];    
				indices.Add(row.RowId - 1);
			}
			return indices;
		}

		/// <summary>
		/// Returns the raw RowIds used for the safe-row comparisons. Most callers check only
		/// element [0] of this list.
		/// </summary>
		public List<int> GetSelectedRowIds()
		{
			List<int> ids = new List<int>();
			for (int i = 0; i <= this.controlSampleTable.dgvGrid.SelectedItems.Count - 1; i++)
			{
				SequenceRow row = (SequenceRow)this.controlSampleTable.dgvGrid.SelectedItems[i];
				ids.Add(row.RowId);
			}
			return ids;
		}


		/// <summary>
		/// Created once in the constructor; Loaded adds and Unloaded removes these same instances,
		/// and the cross-thread handlers pass them to Dispatcher.Invoke.
		/// </summary>
		_OnActiveSequenceChanged OnActiveSequenceChanged;

		_OnActiveDatagridSelectionChanged OnActiveDatagridSelectionChanged;
		
		Controller.StateMachine._OnStartRep OnStartRep;
		/// <summary>
		/// After moving to the UI thread, finds the first row control with the same RowId and makes
		/// it read-only while that row is Processing or Processed; in any other status the control
		/// becomes editable again.
		/// </summary>
		private void SequenceHandler_OnStartRep(object sender, SequenceRow seqRow, int currRep)
		{
			if (GenUtil.IsInvokeRequired())
			{
				this.Dispatcher.Invoke(this.OnStartRep, this, seqRow, currRep);
				return;
			}

			foreach (Controls.BuildTrays.ControlSequenceRow ctrlRow in m_sequenceRowControls)
			{
				if (ctrlRow.SequenceRow.RowId == seqRow.RowId)
				{
					ctrlRow.IsReadonly = (seqRow.Status == SequenceRow.RowStatus.Processed || seqRow.Status == SequenceRow.RowStatus.Processing);
					break;
				}
			}

		}

		/// <summary>
		/// Commits pending edits, rebinds the grid and reapplies the read-only rows. The title bar
		/// and window then show the localized title plus the sequence name. SequenceName is read
		/// outside the try block, so Sequence must be non-null by then.
		/// </summary>
		private void OnSequenceChanged()
		{

			controlSampleTable.CommitEdit();
			try
			{
				controlSampleTable.Sequence = this.Sequence;

				controlSampleTable.MakeReadOnlyRows(ActiveSequence.ReadOnlyRows);
			}
			catch
			{

			}
			this.Title = LocalizedStrings.GetLocalizedString("IDS_S_TABLE") + " - " + this.Sequence.SequenceName;
			this.tbTitle.Text = this.Title;
		}

		/// <summary>
		/// Closing is refused while ValidateSequence fails, so an incomplete group keeps the window
		/// open until it is corrected.
		/// </summary>
		private void btnClose_OnClick(object sender)
		{
			string errorMsg = string.Empty;
			if (!ValidateSequence(ActiveSequence.Sequence, out errorMsg))
			{
				GenUtil.ShowErrorMessage(errorMsg);
				return;
			}
			this.Close();
		}

		/// <summary>
		/// Sets the close button image, then binds the grid and title through OnSequenceChanged,
		/// which needs Sequence to be set before the window loads.
		/// </summary>
		private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			GenUtil.GetAppDirectory();
			this.btnClose.ImagePath = SyviRix.GenConfigFile.GetBitmapsPath() + "\\Close.png";

			this.OnSequenceChanged();
		}

		/// <summary>
		/// Starts a drag only when the press lies at or above the title bar's bottom edge, measured
		/// in title-bar coordinates; presses lower in the window are ignored here.
		/// </summary>
		private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			System.Windows.Point relativeMousePosition = e.GetPosition(TitleBar);
			if (TitleBar.ActualHeight >= relativeMousePosition.Y)
			{
				DragMove();
			}
		}

		/// <summary>
		/// The base handling runs first, then Escape clears the grid selection.
		/// </summary>
		protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == System.Windows.Input.Key.Escape)
			{
				this.controlSampleTable.ClearSelection();
			}
		}
	}
}
