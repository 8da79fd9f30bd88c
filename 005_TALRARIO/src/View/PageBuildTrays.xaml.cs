/*
 * Code-behind for a WPF page where the user builds and edits sample tables, each a Sequence of
 * SequenceRow entries shown in ctrlSequence and its sample grid. All toolbar buttons share one
 * click handler that routes by control name to table actions (new, open or import, save, save as,
 * delete, print, standards summary) and row actions (add, insert, copy, paste, delete, move).
 * These call into ctrlSequence, report the outcome with localized messages, and then enable or
 * disable buttons from the current grid selection. ctrlSequence.Sequence is the shared current
 * table, and the new-table name box also decides whether an import starts a new table or appends
 * to the current one. Grid selection and state-machine status events can arrive off the UI thread
 * and are re-dispatched to it; Loaded and Unloaded pair up to subscribe the grid event and to
 * create and close the summary window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CommonUtils;
using NorleZa.PageControls;

//// TALRARIO
using SyviRix;
using TALRARIO.Controller.StateMachine;
using TALRARIO.Model.Sequence;
using TALRARIO.View.Controls.BuildTrays;
using RSTReader;
using System.Threading.Tasks;

namespace TALRARIO.View
{
    /// <summary>
    /// Interaction logic for PageBuildTrays.xaml Build Trays Screen / Limits Screen.
    /// </summary>
    public partial class PageBuildTrays : PageBase
    {
        /// <summary>
        /// Kept in a field so the same delegate instance is added on Loaded, removed on Unloaded,
        /// and handed to Dispatcher.Invoke when the grid event arrives on another thread.
        /// </summary>
        private _OnActiveDatagridSelectionChanged OnActiveDatagridSelectionChanged;
        /// <summary>
        /// Created afresh on every Loaded and closed and cleared by Cleanup, so it exists only
        /// while the page is loaded; ShowStandardsSummary depends on Loaded having run first.
        /// </summary>
        WindowShowStandardsSummary m_wndShowStdSummary;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageBuildTrays"/> class.
        /// </summary>
        public PageBuildTrays()
        {
            // Named controls are available only after InitializeComponent, so it runs before
            // captions, images and handlers are set on them.
            InitializeComponent();

            btnAddSample.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_ADD_SMPL");
            btnInsertSample.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_INS_SMPL");
            btnCopySample.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_COPY_SMPL");
            btnPasteSample.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PASTE_SMPL");
            btnMoveSampleUp.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_UP_SMPL");
            btnMoveSampleDown.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DN_SMPL");
            btnDeleteSample.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DEL_SMPL");

            btnNewTable.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_NEW_TBL");
            btnOpenTable.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_OPEN_IMPORT_TBL");
            btnSaveTable.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_SAV_TBL");
            btnSaveTableAs.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_SAV_TBL_AS");
            btnDeleteTable.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_DEL_TBL");
            btnPrintTable.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_PRINT_TBL");
            btnStdSummary.Caption = LocalizedStrings.GetLocalizedString("IDS_TRAY_BTN_STD_SUMMERY");

            labelSampleTable.Content = LocalizedStrings.GetLocalizedString("IDS_NEW_SAMPLE");
            lblNewTable.Content = LocalizedStrings.GetLocalizedString("IDS_NEW_TABLE");
            // btnCreate.Content is assigned again a few lines down; the later assignment is the
            // caption the button ends up with.
            btnCreate.Content = LocalizedStrings.GetLocalizedString("IDS_CREATE");

            labelSaveSampleTable.Content = LocalizedStrings.GetLocalizedString("IDS_SAVE_SAMPLE_TABLE_AS");
            labelNewTable.Content = LocalizedStrings.GetLocalizedString("IDS_NEW_TABLE");
            btnSaveAs.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_SAVEAS");
            btnCreate.Content = LocalizedStrings.GetLocalizedString("IDS_STRING_CREATE");

            // Images and click handlers are attached once here, in the constructor, so repeated
            // Loaded and Unloaded cycles never add a second click handler to a button.
            LoadBitmaps();
            SetButtonEvents();
            // Starts the page with an empty table, so ctrlSequence.Sequence is not null until a
            // table is deleted or replaced.
            this.ctrlSequence.Sequence = new Model.Sequence.Sequence();

            OnActiveDatagridSelectionChanged = SelectionChangedChildGrid;
            this.Loaded += BuildTrays_Loaded;
            this.Unloaded += BuildTrays__Unloaded;

            // The handler is stored in a field so ACA3700StateMachineController_OnSMStatusChanged
            // can pass that same delegate to Dispatcher.Invoke when a status change arrives on a
            // background thread.
            OnSMStatusChanged = ACA3700StateMachineController_OnSMStatusChanged;
            ACA3700StateMachineController.OnSMStatusChanged += OnSMStatusChanged;
        }

        private void BuildTrays__Unloaded(object sender, RoutedEventArgs e)
        {
            // Removes the same delegate instance that BuildTrays_Loaded added, so reloading the
            // page does not stack duplicate grid selection handlers on the static event.
            ControlSampleTable.OnActiveDatagridSelectionChanged -= OnActiveDatagridSelectionChanged;
            Cleanup();
        }

        /// <summary>
        /// Closes the standards summary window if one exists and drops the reference; the null
        /// check makes repeated calls harmless.
        /// </summary>
        public void Cleanup()
        {
            if (null != m_wndShowStdSummary)
            {
                m_wndShowStdSummary.Close();
                m_wndShowStdSummary = null;
            }
        }

        private void BuildTrays_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribed on Loaded instead of in the constructor so it can be matched by the
            // removal in BuildTrays__Unloaded.
            ControlSampleTable.OnActiveDatagridSelectionChanged += OnActiveDatagridSelectionChanged;

            m_wndShowStdSummary = new WindowShowStandardsSummary();
            // Dilution factors are recalculated only when a table with at least one row is loaded
            // and the active method has been flagged as modified; the flag is then reset so the
            // next load does not repeat the work.
            if (null != ctrlSequence.Sequence && ctrlSequence.Sequence.Rows.Count > 0)
            {
                if (App.IsActiveMethodModified)
                {
                    UpdateTableRecalculated();
                    App.IsActiveMethodModified = false;
                }
            }
        }

        /// <summary>
        /// Runs OnRowSelectionChanged directly on the UI thread; otherwise it re-invokes this same
        /// delegate synchronously through the Dispatcher, and that second call takes the first
        /// branch.
        /// </summary>
        private void SelectionChangedChildGrid(object sender, SelectionChangedEventArgs e)
        {
            if (!GenUtil.IsInvokeRequired())
            {
                OnRowSelectionChanged();
            }
            else
            {
                Dispatcher.Invoke(OnActiveDatagridSelectionChanged, sender, e);
            }
        }

        #region Load Attributes for Button

        /// <summary>
        /// Loads the bitmaps.
        /// </summary>
        private void LoadBitmaps()
        {
            // Each name starts with a backslash because it is appended directly to the configured
            // bitmaps folder.
            SetButtonImage(btnNewTable, @"\NewSequence.png");
            SetButtonImage(btnOpenTable, @"\OpenSequence.png");
            SetButtonImage(btnSaveTable, @"\SaveSequence.png");
            SetButtonImage(btnSaveTableAs, @"\SaveSequenceAs.png");
            SetButtonImage(btnDeleteTable, @"\DeleteSequence.png");
            SetButtonImage(btnPrintTable, @"\PrintVialList.png");
            SetButtonImage(btnStdSummary, @"\StdSummarySequence.png");

            SetButtonImage(btnAddSample, @"\AddVial.png");
            SetButtonImage(btnInsertSample, @"\InsertVial.png");
            SetButtonImage(btnCopySample, @"\SampleCopy.png");
            SetButtonImage(btnPasteSample, @"\VialPaste.png");
            SetButtonImage(btnDeleteSample, @"\DeleteVial.png");
            SetButtonImage(btnMoveSampleUp, @"\MoveVialUp.png");
            SetButtonImage(btnMoveSampleDown, @"\MoveVialDown.png");
        }

        /// <summary>
        /// Sets the button image using file name.
        /// </summary>
        /// <param name="btnControl">The button control.</param>
        /// <param name="imageFileName">The image file path.</param>
        private void SetButtonImage(NorleZa.ButtonControls.BlockButton btnControl, string imageFileName)
        {
            // Any failure while building or assigning the path is swallowed, so the button is left
            // without an image and the page still loads.
            try
            {
                btnControl.ImagePath = GenConfigFile.GetBitmapsPath() + imageFileName;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the button events.
        /// </summary>
        private void SetButtonEvents()
        {
            SetClickEvent(btnNewTable);
            SetClickEvent(btnOpenTable);
            SetClickEvent(btnSaveTable);
            SetClickEvent(btnSaveTableAs);
            SetClickEvent(btnDeleteTable);
            SetClickEvent(btnPrintTable);
            SetClickEvent(btnStdSummary);

            SetClickEvent(btnAddSample);
            SetClickEvent(btnInsertSample);
            SetClickEvent(btnCopySample);
            SetClickEvent(btnPasteSample);
            SetClickEvent(btnDeleteSample);
            SetClickEvent(btnMoveSampleUp);
            SetClickEvent(btnMoveSampleDown);
        }

        /// <summary>
        /// Sets the click event.
        /// </summary>
        /// <param name="btnControl">The button control.</param>
        private void SetClickEvent(NorleZa.ButtonControls.BlockButton btnControl)
        {
            // Every toolbar button gets the same handler; btnControl_OnMouseLUp tells them apart
            // by the control's Name.
            btnControl.OnMouseLClick += btnControl_OnMouseLUp;
        }

        /// <summary>
        /// Handles the OnMouseLUp event of the button control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="caption">The caption.</param>
        private void btnControl_OnMouseLUp(object sender, string caption)
        {
            #region Activate Command

            // The name stays empty for any sender that is neither a BlockButton nor a
            // ButtonControl, and then no case in the switch matches and the click does nothing.
            // The caption argument is not used.
            string name = string.Empty;
            if (sender.GetType() == typeof(NorleZa.ButtonControls.BlockButton))
            {
                name = ((NorleZa.ButtonControls.BlockButton)sender).Name;
            }
            else if (sender.GetType() == typeof(NorleZa.ButtonControls.ButtonControl))
            {
                name = ((NorleZa.ButtonControls.ButtonControl)sender).Name;
            }

            // Routing depends on the Name values set in XAML, so renaming a button there silently
            // disconnects it from its action here.
            switch (name)
            {
                case "btnNewTable":
                    OnAddNewTable();
                    break;
                case "btnOpenTable":
                    OnOpenTable();
                    break;
                case "btnSaveTable":
                    OnSaveTable();
                    break;
                case "btnSaveTableAs":
                    OnSaveTableAs();
                    break;
                case "btnDeleteTable":
                    OnDeleteTable();
                    break;
                case "btnPrintTable":
                    OnPrintSampleTable();
                    break;
                case "btnStdSummary":
                    ShowStandardsSummary();
                    break;
                case "btnAddSample":
                    OnAddSample();
                    // After an add or insert, row buttons are switched on only if the grid reports
                    // a selected row; with no selection they are left as they were.
                    if (ctrlSequence.controlSampleTable.dgvGrid.GetSelectedRowIndices().Count > 0)
                    {
                        EnableDisableButtons(true);
                    }
                    break;
                case "btnInsertSample":
                    OnInsertSample();
                    if (ctrlSequence.controlSampleTable.dgvGrid.GetSelectedRowIndices().Count > 0)
                    {
                        EnableDisableButtons(true);
                    }
                    break;
                case "btnCopySample":
                    OnCopySample();
                    // Copy always re-enables the row buttons, since OnCopySample has already
                    // refreshed them from the selection when the copy succeeded.
                    EnableDisableButtons(true);
                    break;
                case "btnPasteSample":
                    OnPasteSample();
                    break;
                case "btnDeleteSample":
                    OnDeleteSample();
                    // After deleting, the row buttons are switched off only when no row remains
                    // selected.
                    if (ctrlSequence.controlSampleTable.dgvGrid.GetSelectedRowIndices().Count == 0)
                    {
                        EnableDisableButtons(false);
                    }
                    break;
                case "btnMoveSampleUp":
                    OnMoveSequenceUp();
                    break;
                case "btnMoveSampleDown":
                    OnMoveSequenceDown();
                    break;
            }

            #endregion
        }

        /// <summary>
        /// Shows the standards summary.
        /// </summary>
        private void ShowStandardsSummary()
        {
            // Owning the window to the main window keeps it above the application; Show opens it
            // non-modally, so the user can keep editing the table behind it.
            if (null != Application.Current.MainWindow)
            {
                m_wndShowStdSummary.Owner = Application.Current.MainWindow;
            }

            m_wndShowStdSummary.Show();
        }

        #endregion

        #region Sequence Handling

        /// <summary>
        /// Opens the file.
        /// </summary>
        /// <param name="Filename">The filename.</param>
        public void OpenFile(out string Filename)
        {
            // When the current table has unsaved changes, the user must confirm before a file is
            // picked; Cancel or No returns an empty Filename, which callers treat as nothing
            // chosen.
            if (null != ctrlSequence.Sequence)
            {
                if (ctrlSequence.Sequence.IsSequenceChanged == true)
                {
                    MessageBoxResult result = GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_DATA_NOT_SAVED_PROCEED"));
                    if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        Filename = "";
                        return;
                    }
                }
            }

            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                // The dialog starts in the instrument's Sequence folder only if that folder
                // exists; otherwise the dialog's default folder is used.
                string sequencePath = SyviRix.ACA3700DatabasePath.GetInstrumentDatabasePath(App.InstrumentId) + "\\" + "Sequence";
                if (System.IO.Directory.Exists(sequencePath))
                {
                    dlg.InitialDirectory = sequencePath;
                    dlg.RestoreDirectory = true;
                }

                // FilterIndex 1 is the first filter pair, so .seq files are listed first; csv and
                // all files are available from the dropdown.
                dlg.Filter = "seq Files (*.seq)|*.seq|csv Files|*.csv|All Files (*.*)|*.*";
                dlg.FilterIndex = 1;
                dlg.Multiselect = true;

                bool? retval = dlg.ShowDialog();
                // Only dlg.FileName is used, so with several files selected just that one is
                // returned.
                bool bCanWrite = GenUtil.CheckFileAccess(dlg.FileName);

                string retValue = "";

                // A name is returned only when the dialog was accepted and GenUtil.CheckFileAccess
                // approves the file; in every other case Filename is empty.
                if (retval == true && bCanWrite == true)
                {
                    retValue = dlg.FileName;
                }

                Filename = retValue;
            }
            catch
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_FILE_OPEN_CLOSE_FILE"));
                Filename = "";
            }
        }

        /// <summary>
        /// Adds the sequence rows to grid.
        /// </summary>
        /// <param name="sampleList">The sample list.</param>
        public void AddSequenceRowsToGrid(List<SequenceRow> sampleList)
        {
            // Each row is added on its own; a row that fails is reported with the error text from
            // AddNewImportedRow and the loop goes on with the remaining rows.
            int sampleCount = sampleList.Count;
            string errMsg = "";

            for (int i = 0; i < sampleCount; i++)
            {
                if (ctrlSequence.AddNewImportedRow(ref errMsg, sampleList[i]) == false)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_CANNOT_ADD_SEQ") + errMsg);
                }
            }

            var temp = ctrlSequence.controlSampleTable;
            // Pending grid edits are committed and the Sequence is reassigned to the sample table
            // so the grid shows the rows just added.
            temp.CommitEdit();
            temp.Sequence = ctrlSequence.Sequence;
            // Selects the last row; with an empty table this is Count - 1 = -1, which leaves the
            // grid with no selected row.
            ctrlSequence.controlSampleTable.dgvGrid.SelectedIndex = (ctrlSequence.controlSampleTable.Sequence.Rows.Count - 1);
        }

        /// <summary>
        /// Returns true with sampleList holding one SequenceRow per line of strFileName, or false
        /// after showing a message. Column meaning comes from the first line of
        /// SampleTableFields.cnfg, not from the CSV, and every CSV line, including the first, is
        /// parsed as a data row.
        /// </summary>
        public bool ImportSampleTableFromCSV(out List<Model.Sequence.SequenceRow> sampleList, string strFileName)
        {        
            StringBuilder sb = new StringBuilder();
            Boolean returnStatus = true;
            sb.Append(LocalizedStrings.GetLocalizedString("MSG_IMPORT"));

            SequenceRow newRow = null;
            string strSampleTableFieldsFile = "SampleTableFields.cnfg";

            // sampleList is assigned before the early returns, so callers get an empty list rather
            // than null when the import fails.
            sampleList = new List<SequenceRow>(); 
            
            char delimiter = ',';

            string fieldsFilePath = String.Format("{0}\\{1}", ACA3700DatabasePath.UserPreferenceDatabasePath, strSampleTableFieldsFile);

            if (System.IO.File.Exists(fieldsFilePath) == false)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_CNFG_NOT_EXIST"));
                return false;
            }

            // Only the first line of the fields file is used; its comma-separated names give the
            // meaning of each field position, in order.
            string[] columns = System.IO.File.ReadLines(fieldsFilePath).First().Split(delimiter);

            string completeFileName = strFileName;
            string [] arrFileLines = null;

            try
            {
                // Any read failure of the CSV file shows a message and returns false with an empty
                // sampleList.
                arrFileLines = System.IO.File.ReadAllLines(completeFileName);
            }
            catch
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_CNFG_OPEN_CLOSE_FILE"));
                return false;
            }

            int totalRows = arrFileLines.Length;

            int columnCount = columns.Length;

            // Each line is split on commas and field j is read as column j. Example: columns "Cup
            // #,Sample Name" and line "101,Soil" give VialPosition 101 and SampleName "Soil".
            for (int i = 0; i < totalRows; ++i)
            {
                // Starts true and is cleared on the first exception in the row, which also
                // triggers the row header in the message and the early return below.
                bool bHasErrorInOR = true;

                newRow = new SequenceRow();

                string[] Fields = arrFileLines[i].Split(delimiter);

                for (int j = 0; j < columnCount; ++j)
                {
                    // Added some missing columns so that old CSV files load into the UI
                    try
                    {                       
                        // Column names are matched exactly, case included; a name that matches
                        // none of the branches is skipped and leaves that property at its default.
                        if (columns[j] == "Cup #")
                        {
                            newRow.VialPosition = System.Convert.ToInt32(Fields[j]);                          
                        }
                        else if (columns[j] == "Sample Name")
                        {
                            newRow.SampleName = Fields[j];
                        }
                        else if (columns[j] == "Rep #")
                        {
                            newRow.NumReps = System.Convert.ToInt32(Fields[j]);
                        }
                        else if (columns[j] == "Type")
                        {
                            // The text is passed through the localized combo-box lookup before
                            // being converted to a sample type.
                            newRow.SampleType = Enums.ToSampleType(LocalizedStrings.GetLocalizedCoMboBox(Fields[j]));
                        }
                        else if (columns[j] == "CupType")
                        {
                            // Enum.Parse is called with ignoreCase true, so "standard" and
                            // "Standard" map to the same CupTypes member; an unknown name throws
                            // and aborts the import.
                            newRow.CupType = (RSTReader.CupTypes) Enum.Parse(typeof(RSTReader.CupTypes), Fields[j], true);
                        }
                        else if (columns[j] == "M-Dil")
                        {
                             newRow.ManualDilution = Fields[j];
                        }
                        else if (columns[j] == "Spl ID")
                        {
                            newRow.SampleId = Fields[j];
                        }
                        else if (columns[j] == "Batch Id")
                        {
                            newRow.BatchId = Fields[j];
                        }
                        else if (columns[j] == "LIMS ID")
                        {
                            newRow.LimsId = Fields[j];
                        }
                        else if (columns[j] == "User 1")
                        {
                            newRow.User1 = Fields[j];
                        }
                        else if (columns[j] == "User 2")
                        {
                            newRow.User2 = Fields[j];
                        }
                        else if (columns[j] == "A-Dil")
                        {
                            newRow.DilFactor = Fields[j];
                        }
                        else if (columns[j] == "Comment")
                        {
                            newRow.Comments = Fields[j];
                        }
                        else if (columns[j] == "Wt")
                        {
                            newRow.Wt = Convert.ToDouble(Fields[j]);
                        }

                    }
                    catch (Exception ex)
                    {
                        // A line with fewer fields than configured columns throws an index error
                        // here, and a failed number conversion lands here too; both are recorded
                        // with their one-based column number.
                        if (bHasErrorInOR)
                        {
                            bHasErrorInOR = false;
                            sb.AppendFormat(String.Format(LocalizedStrings.GetLocalizedString("MSG_ROW_0_ISSUES"), i + 1));
                        }
                        sb.AppendFormat(String.Format("Column{0}:{1}\n", j + 1, ex.Message.ToString().TrimEnd()));
                    }

                    // The first bad field ends the whole import: the collected message is shown
                    // and false is returned, so rows parsed earlier stay in sampleList while the
                    // method still reports failure.
                    if (!bHasErrorInOR)
                    {
                        GenUtil.ShowErrorMessage(sb.ToString());
                        returnStatus = false;
                        return returnStatus;
                    }
                }

                sampleList.Add(newRow);
            }

            return returnStatus;
        }

        /// <summary>
        /// Prints the sample table.
        /// </summary>
        private void OnPrintSampleTable()
        {
            string errMsg = "";

            // Only Success and Failure produce a message; any other PrinterResult returns quietly.
            var retVal = ctrlSequence.PrintSampleTable(ref errMsg);

            if (retVal == CydaLor.PrinterResult.Success)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_DATA_PRINTED_SUCCESS"));
            }
            else if (retVal == CydaLor.PrinterResult.Failure)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_TO_PRINT_SMPL_TBL") + errMsg);
            }
        }

        /// <summary>
        ///  Lists the All Sample Files in Directory.
        /// </summary>
        /// <param name="listBox">The sequences list.</param>
        private void PopulateSequenceNames(ListBox listBox)
        {
            string errMsg = "";
            string[] serverFilePaths;

            // Fills the list box with the names of the saved sequences; when no paths come back,
            // the box is still cleared and left empty.
            Sequence.GetSequenceNames(out serverFilePaths, ref errMsg);

            listBox.Items.Clear();
            if (null != serverFilePaths)
            {
                foreach (string str in serverFilePaths)
                {
                    listBox.Items.Add(GenUtil.GetFileName(str));
                }
            }
        }

        /// <summary>
        /// Populates the create new sample.
        /// </summary>
        private void OnAddNewTable()
        {
            // When the current table has unsaved changes, the user must confirm before the
            // new-table popup opens.
            if (null != ctrlSequence.Sequence)
            {
                if (ctrlSequence.Sequence.IsSequenceChanged == true)
                {
                    MessageBoxResult result = GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_DATA_NOT_SAVED_PROCEED"));
                    if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }


            // The existing names are shown in the popup for reference; OnCreateNewTable does not
            // check the new name against them.
            PopulateSequenceNames(this.tbExistingSequenceNames);

            // The name box is cleared before the popup opens, which also means a later CSV import
            // will create a new table named after its file unless the user types a name.
            tbNewSampleName.Text = "";

            popUpCreateNewTable.IsOpen = true;
            tbNewSampleName.Focus();
            
        }

        /// <summary>
        /// Try to open a file - either .seq or .csv
        /// </summary>
        private  void OnOpenTable()
        {
            bool flag = false;
            string strFileName = "";
            OpenFile(out strFileName);
            // An empty name means the dialog was cancelled, refused or failed, so nothing happens.
            if (strFileName != "")
            {
                string fileExtension = System.IO.Path.GetExtension(strFileName);
                // The extension comparison is case-sensitive, so for example ".SEQ" or ".CSV"
                // falls through to the unsupported-format message.
                if (fileExtension == ".seq")
                {
                    OpenSequence(strFileName);
                }
                else if (fileExtension == ".csv" || fileExtension == ".txt")
                {
                    DialogImportSample importSampleView = new DialogImportSample(strFileName);
                    importSampleView.ShowInTaskbar = false;
                    importSampleView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    importSampleView.Owner = Window.GetWindow(this);
                    // ShowDialog blocks until the import dialog closes; its SampleListToImport is
                    // then read to find out what the user chose to import.
                    importSampleView.ShowDialog();

                    if (importSampleView.SampleListToImport != null && importSampleView.SampleListToImport.Count > 0)
                    {
                        List<SequenceRow> SampleListToImport = importSampleView.SampleListToImport;

                        if (SampleListToImport.Count > 0)
                        {
                            // With an empty name box the import becomes a new table named from the
                            // file; otherwise the rows are appended to the table already open.
                            if (this.tbNewSampleName.Text == "")
                            {
                                //Only derive the sample table name from the imported file when no name is set yet
                                this.tbNewSampleName.Text = GenUtil.GetFileName(strFileName);
                                Model.Sequence.Sequence newTable = new Model.Sequence.Sequence();
                                newTable.SequenceName = this.tbNewSampleName.Text;
                                ctrlSequence.Sequence = newTable;
                            }

                            AddSequenceRowsToGrid(SampleListToImport);

                            this.EnableDisableEditTableButtons(true);
                            this.EnableDisableEditSampleButtons(true);

                            if (ctrlSequence.controlSampleTable.dgvGrid.GetSelectedRowIndices().Count > 0)
                            {
                                this.EnableDisableButtons(true);
                            }
                            // Any row whose DilFactor is not null triggers the dilution warning
                            // once, after the rows have been added.
                            foreach (SequenceRow row in SampleListToImport)
                            {
                                if (row.DilFactor != null)
                                {
                                    flag = true;
                                }
                            }

                            if (flag)
                            {
                                GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("IDS_DIL_FACTOR_WARNING"));
                            }

                            SampleListToImport.Clear();
                            SampleListToImport = null;
                        }

                        // Runs after the rows are in the grid so imported standard rows also get
                        // their dilution recalculated.
                        UpdateTableRecalculated();
                    }
                }
                else
                {
                    GenUtil.ShowErrorMessage(Window.GetWindow(this), LocalizedStrings.GetLocalizedString("MSG_FILE_FORMAT_NOT_SUPPORTED"));
                }
            }
        }

        /// <summary>
        /// Recalculates ManualDilution for standard rows that carry a dilution factor, using the
        /// first enabled method channel, and informs the user when at least one value changed.
        /// </summary>
        private void UpdateTableRecalculated ()
        {
            if (ctrlSequence.Sequence.Rows.Any(s => s.DilFactor != string.Empty && (Enums.IsSTDSample(s.SampleType) == true)))
            {
                bool isAuDilUpdated = false;
                RSTMethodChannel methodChannel = null;
                // Picks the first channel with Enabled set; if none is enabled, methodChannel
                // stays null and is passed as null to GetAutoCalcDilutionFactor.
                for (int methodIndex = 0; methodIndex < OnlineActiveConfig.ConfigData.MethodChannels.Count; methodIndex++)
                {
                    if (OnlineActiveConfig.ConfigData.MethodChannels[methodIndex].Enabled)
                    {                           
                        methodChannel = OnlineActiveConfig.ConfigData.MethodChannels[methodIndex];
                        break;
                    }
                }

                foreach (var row in ctrlSequence.Sequence.Rows.FindAll(r => r.DilFactor != string.Empty && (Enums.IsSTDSample(r.SampleType) == true)))
                {
                    // Example: a standard row with DilFactor "10" whose computed value differs
                    // from its current ManualDilution gets the computed value, and isAuDilUpdated
                    // makes the message appear once for the whole table.
                    if (ctrlSequence.controlSampleTable.GetAutoCalcDilutionFactor(row, methodChannel, "") != row.ManualDilution)
                    {
                        row.ManualDilution = ctrlSequence.controlSampleTable.GetAutoCalcDilutionFactor(row, methodChannel, "");
                        isAuDilUpdated = true;
                    }
                }

                if (isAuDilUpdated)
                {
                    GenUtil.ShowInformation(SyviRix.LocalizedStrings.GetLocalizedString("MSG_SMPL_DIL_FACTOR_RECAL"));
                }
            }
        }

        /// <summary>
        /// Saves the current sample table.
        /// </summary>
        private void OnSaveTable()
        {
            string errMsg = "";
            // Save reports failure through its return value and errMsg; the table is only marked
            // unchanged when the save returns true.
            if (ctrlSequence.Save(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_SAV_SMPL_TBL") + errMsg);
            }
            else
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_SAVED"));
                // The changed flag is cleared only when the save succeeded.
                ctrlSequence.Sequence.IsSequenceChanged = false;
            }
        }

        /// <summary>
        /// Saves the current sample table as.
        /// </summary>
        private void OnSaveTableAs()
        {
            // Fills the Save As popup list with existing names; OnSaveAs compares the typed name
            // against exactly these entries.
            PopulateSequenceNames(this.tbSaveAsExistingSequenceNames);
            tbNewSaveAsName.Text = "";

            popUpSaveTableAs.IsOpen = true;
            tbNewSaveAsName.Focus();
        }

        /// <summary>
        /// Saves the current sample table as.
        /// </summary>
        private void OnSaveAs()
        {
            string errMsg = "";
            bool bDone = true;

            // The name is taken from the popup text box as typed, with no trimming.
            string newFileName = tbNewSaveAsName.Text;

            if (newFileName == "")
            {
                errMsg = LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_EMPTY");
                bDone = false;
            }
            else
            {
                try
                {
                    // Names are compared case-insensitively, so "Test" matches an existing "TEST".
                    // Only a No answer stops the save; any other answer goes on and replaces the
                    // existing table.
                    foreach (string fileName in this.tbSaveAsExistingSequenceNames.Items)
                    {
                        if (fileName.ToUpper() == newFileName.ToUpper())
                        {
                            errMsg = LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_NM_") + newFileName +
                                SyviRix.LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_EXIST_SURE_REPLACE_");
                            if (GenUtil.ShowConfirmationMessage(errMsg) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            if (bDone)
            {
                // CreatedOn and LastModifiedOn are both set to now, so the saved copy is dated as
                // a new table; bDone then takes the result of Save.
                ctrlSequence.Sequence.SequenceName = tbNewSaveAsName.Text;
                ctrlSequence.Sequence.CreatedOn = DateTime.Now;
                ctrlSequence.Sequence.LastModifiedOn = DateTime.Now;
                bDone = ctrlSequence.Save(ref errMsg);
            }

            if (bDone)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_SAVED"));
                ctrlSequence.Sequence.IsSequenceChanged = false;
            }
            else
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_SAV_SMPL_TBL") + errMsg);
            }
        }

        /// <summary>
        /// Deletes the current sample table.
        /// </summary>
        private void OnDeleteTable()
        {
            string errMsg = "";

            // With no current table there is nothing to delete, so an error is shown and no
            // confirmation is asked for.
            if (ctrlSequence.Sequence == null)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_DEL_SMPL_TBL"));
                return;
            }

            MessageBoxResult result = GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_SURE_DEL_SMPL_TBL"));
            if (result == MessageBoxResult.Cancel || result == MessageBoxResult.No)
            {
                return;
            }

            if (ctrlSequence.DeleteSequence(ref errMsg) == true)
            {
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("MSG_SMPL_TBL_DELETED"));
                // After a successful delete every table and row button is switched off, paste
                // included, until a table is created or opened again.
                this.EnableDisableEditTableButtons(false);
                this.EnableDisableEditSampleButtons(false);
                this.EnableDisableButtons(false);
                this.btnPasteSample.IsEnabled = false;
                // Clearing the name box makes the next CSV import start a new table named after
                // its file instead of appending.
                tbNewSampleName.Text = "";
            }
            else
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_DEL_SMPLTBL") + errMsg);
            }
        }

        /// <summary>
        /// Adds the sample.
        /// </summary>
        private void OnAddSample()
        {
            string errMsg = "";

            if (ctrlSequence.AddNewRow(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_ADD_NEW_SMPL_TBL") + errMsg);
            }
        }

        /// <summary>
        /// Inserts the sample.
        /// </summary>
        private void OnInsertSample()
        {
            string errMsg = "";

            if (ctrlSequence.InsertSample(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_INS_SMPL") + errMsg);
            }
        }

        /// <summary>
        /// Copies the sample.
        /// </summary>
        private void OnCopySample()
        {
            string errMsg = "";

            if (ctrlSequence.CopySample(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_COPY_VIAL") + errMsg);
            }
            else
            {
                OnRowSelectionChanged();
            }
        }

        /// <summary>
        /// Pastes the sample.
        /// </summary>
        private void OnPasteSample()
        {
            string errMsg = "";


            // Text containing "###" is treated as the table's own copy format and pasted as new
            // rows.
            if (Clipboard.GetText().Contains("###"))
            {
                if (ctrlSequence.PasteSample(ref errMsg) == false)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_VIAL") + errMsg);
                }
            }
            else if (IsSingleColumnPasteContents(Clipboard.GetText()))
            {
                try
                {
                    ctrlSequence.OverwriteSample(ref errMsg);
                }
                catch (Exception ex)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_ADD_NEW_SMPL_TBL") + ex.Message);
                }
            }
            else
            {
                // Anything else is treated as tab-separated data from another program: it is
                // reformatted into the "###" format, pasted through the same path as an internal
                // copy, and then the user's clipboard text is put back.
                try
                {
                    List<UserPreference.ResultField> tabDispOrder = null;
                    UserPreference.LoadUserPreference("BuildSampleTable", out tabDispOrder, ref errMsg);

                    // New vials are numbered after the highest position above 100 and below 900.
                    // Example: rows at 101, 105 and 901 give 105, so pasted rows start at 106;
                    // with no row in that range they start at 101.
                    int startVialPos = 100;

                    foreach (SequenceRow sr in ctrlSequence.Sequence.Rows)
                    {
                        if (sr.VialPosition < 900 && sr.VialPosition > startVialPos)
                        {
                            startVialPos = sr.VialPosition;
                        }
                    }

                    string curText = Clipboard.GetText();
                    // The display order loaded from the "BuildSampleTable" user preference is
                    // passed along so PrepareSampleDataForExternalPaste can arrange the pasted
                    // columns.
                    string preppedSampleData = ActiveSequence.Sequence.PrepareSampleDataForExternalPaste(tabDispOrder, startVialPos + 1);
                    // The "###" prefix makes PasteSample accept the prepared text as if it had
                    // been copied from the table itself.
                    Clipboard.SetText("###" + preppedSampleData);
                    if (ctrlSequence.PasteSample(ref errMsg) == false)
                    {
                        GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_VIAL") + errMsg);
                    }

                    // cleanup and restore original clipboard content
                    Clipboard.SetText(curText);

                }
                catch (Exception ex)
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAILED_ADD_NEW_SMPL_TBL") + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true when no line contains a tab character. Example: "A\r\nB" gives true, "A\tB"
        /// gives false; empty text splits into one empty line and also gives true.
        /// </summary>
        private bool IsSingleColumnPasteContents(string text)
        {

            string[] lines = text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);

            if (lines != null && lines.Length > 0)
            {
                foreach (string line in lines)
                {
                    if (line.Contains("\t"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Deletes the sample.
        /// </summary>
        private void OnDeleteSample()
        {
            string errMsg = "";

            // Deletes the selected rows; on failure the same add-vial message text used by the
            // other row actions is shown.
            if (ctrlSequence.DeleteSelectedRows(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_VIAL") + errMsg);
            }
        }

        /// <summary>
        /// Moves the sequence up.
        /// </summary>
        private void OnMoveSequenceUp()
        {
            string errMsg = "";

            if (ctrlSequence.MoveSelectedRowsUpWards(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_VIAL") + errMsg);
            }
        }

        /// <summary>
        /// Moves the sequence down.
        /// </summary>
        private void OnMoveSequenceDown()
        {
            string errMsg = "";

            if (ctrlSequence.MoveSelectedRowsDownWards(ref errMsg) == false)
            {
                GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_ADD_VIAL") + errMsg);
            }
        }

        /// <summary>
        /// Return in the new-table popup creates the table and enables the table and add-sample
        /// buttons only when a name was given; Escape closes the popup without changes.
        /// </summary>
        private void popUpCreateNewTable_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    {
                        if (OnCreateNewTable())
                        {
                            EnableDisableEditTableButtons(true);
                            EnableDisableEditSampleButtons(true);
                        }
                    }
                    break;

                case Key.Escape:
                    popUpCreateNewTable.IsOpen = false;
                    break;
            }
        }

        /// <summary>
        /// Return in the Save As popup runs OnSaveAs, which leaves the popup open in every case;
        /// Escape closes it.
        /// </summary>
        private void popUpSaveTableAs_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    OnSaveAs();
                    break;

                case Key.Escape:
                    popUpSaveTableAs.IsOpen = false;
                    break;
            }
        }

        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            if (OnCreateNewTable() == true)
            {
                EnableDisableEditTableButtons(true);
                EnableDisableEditSampleButtons(true);
            }
        }

        private void btnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            OnSaveAs();
        }

        /// <summary>
        /// An empty name is rejected with a message; otherwise a new empty Sequence with that name
        /// replaces the current table without any save prompt, since OnAddNewTable has already
        /// asked about unsaved changes.
        /// </summary>
        private bool OnCreateNewTable()
        {
            if (tbNewSampleName.Text == "")
            {
                GenUtil.ShowErrorMessage(SyviRix.LocalizedStrings.GetLocalizedString("MSG_PLS_VALID_NAME_FOR_SEQ"));
                return false;
            }

            Model.Sequence.Sequence newTable = new Model.Sequence.Sequence();
            newTable.SequenceName = tbNewSampleName.Text;
            ctrlSequence.Sequence = newTable;
            popUpCreateNewTable.IsOpen = false;
            return true;
        }

        private void popUpOpenSample_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    popUpOpenSample.IsOpen = false;
                    break;
            }
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
        }

        private void OpenSequence(string Filename)
        {
            // A file whose GenUtil.GetFileName result is "ActiveSequence" is taken from the
            // in-memory ActiveSequence instead of being loaded, and in that case the edit buttons
            // are left as they were.
            string fileName = GenUtil.GetFileName(Filename);

            Model.Sequence.Sequence sequenceFound;
            string errMsg = "";

            if (fileName == "ActiveSequence")
            {
                sequenceFound = ActiveSequence.Sequence;
            }
            else
            {
                // Load failures show the error, switch off the table and add-sample buttons and
                // return, so the current table is kept.
                if (Model.Sequence.Sequence.LoadSequence(fileName, out sequenceFound, ref errMsg) == true)
                {
                    this.EnableDisableEditTableButtons(true);
                    this.EnableDisableEditSampleButtons(true);
                }
                else
                {
                    GenUtil.ShowErrorMessage(LocalizedStrings.GetLocalizedString("MSG_FAIL_SELECTED_SEQ") + errMsg);
                    this.EnableDisableEditTableButtons(false);
                    this.EnableDisableEditSampleButtons(false);
                    return;
                }
            }

            ctrlSequence.Sequence = sequenceFound;

            // For tables with version number 10 or lower, a DilFactor of "1" is cleared to empty.
            // Each matching row only sets its own property, so the rows can be updated in
            // parallel.
            if (ctrlSequence.Sequence.CurrentVersionNumber <= 10)
            {
                if (ctrlSequence.Sequence.Rows.Any(s => s.DilFactor.Equals("1")))
                {
                    Parallel.ForEach(ctrlSequence.Sequence.Rows.Where(f => f.DilFactor.Equals("1")), new Action<SequenceRow>(l => l.DilFactor = string.Empty));
                }
            }

            // Rows of the combined matrix spike type are split into separate types by
            // ConvertLegacyMSMSDSamples, and the user is told once that the conversion took place.
            if (ctrlSequence.Sequence.Rows.Any(s => s.SampleType == SampleType.MatrixSpikeAndMatrixSpikeDuplicate))
            {
                this.ConvertLegacyMSMSDSamples();
                GenUtil.ShowInformation(LocalizedStrings.GetLocalizedString("IDS_SMPL_MS_MSD_CONVERSION_MSG"));
            }
           
            UpdateTableRecalculated();

            popUpOpenSample.IsOpen = false;

            // Cleared after the conversions and recalculation, so a freshly opened table starts as
            // unchanged and OpenFile or OnAddNewTable will not ask about unsaved data.
            ctrlSequence.Sequence.IsSequenceChanged = false;
            // Runs last so the Save button reflects the table just opened against the instrument's
            // current status.
            CheckForSaveAllowed();
        }

        /// <summary>
        /// Each combined MS/MSD row becomes MS and the row directly before it becomes
        /// DuplicateMatrixSpike; a combined row at index 0 has no previous row and only changes
        /// itself. Example: [Sample, MSMSD] becomes [DuplicateMatrixSpike, MS]. The legacy
        /// blank-ellipse type becomes FieldBlankMatrixSpike.
        /// </summary>
        private void ConvertLegacyMSMSDSamples()
        {
            for (int rowCount = 0; rowCount < ctrlSequence.Sequence.Rows.Count; rowCount++)
            {
                if (ctrlSequence.Sequence.Rows[rowCount].SampleType == SampleType.MatrixSpikeAndMatrixSpikeDuplicate)
                {
                    ctrlSequence.Sequence.Rows[rowCount].SampleType = SampleType.MS;
                    if (rowCount > 0)
                    {
                        ctrlSequence.Sequence.Rows[rowCount - 1].SampleType = SampleType.DuplicateMatrixSpike;
                    }
                }
                else if (ctrlSequence.Sequence.Rows[rowCount].SampleType == SampleType.LegacyMatrixSpikeBlankEllipse)
                {
                    ctrlSequence.Sequence.Rows[rowCount].SampleType = SampleType.FieldBlankMatrixSpike;
                }
            }
        }

        private void tbSequenceNames_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion

        #region Enable Disable Buttons

        /// <summary>
        /// Switches Save, Save As, Delete and Print together; the Save button's state is decided
        /// again by CheckForSaveAllowed when a table is opened or the instrument status changes.
        /// </summary>
        private void EnableDisableEditTableButtons(bool trueOrFalse)
        {
            this.btnSaveTable.IsEnabled = trueOrFalse;
            this.btnSaveTableAs.IsEnabled = trueOrFalse;
            this.btnDeleteTable.IsEnabled = trueOrFalse;
            this.btnPrintTable.IsEnabled = trueOrFalse;
        }

        private void EnableDisableEditSampleButtons(bool trueOrFalse)
        {
            this.btnAddSample.IsEnabled = trueOrFalse;
        }

        private void EnableDisableButtons(bool bValue)
        {
            //Only permit insertation when rows are selected
            //We always show one blank Row in the Grid, but if there is no SampleTable.Rows backing - then this is not selectable
            //so insertation causes an exception.
            this.btnCopySample.IsEnabled = bValue;
            this.btnMoveSampleUp.IsEnabled = bValue;
            this.btnMoveSampleDown.IsEnabled = bValue;
            this.btnDeleteSample.IsEnabled = bValue;

            List<int> rowPosList = null;          
            this.ctrlSequence.controlSampleTable.GetSelectedRows(ref rowPosList);

            // Paste stays enabled whatever bValue is, because pasting adds rows and does not need
            // a selection.
            this.btnPasteSample.IsEnabled = true;

            this.btnInsertSample.IsEnabled = bValue;

        }

        /// <summary>
        /// Handles datagrid row selection change event.
        /// </summary>
        private void OnRowSelectionChanged()
        {
            // First sets every row button from whether anything is selected, then narrows the move
            // buttons at the table edges.
            if (ctrlSequence.controlSampleTable.dgvGrid.GetSelectedRowIndices().Count == 0)
            {
                EnableDisableButtons(false);
            }
            else
            {
                EnableDisableButtons(true);
            }

            List<int> rowPosList = null;
            this.ctrlSequence.controlSampleTable.GetSelectedRows(ref rowPosList);
            if (rowPosList.Count > 0)
            {
                // Sorting puts the smallest selected index first and the largest last. Example: in
                // a 5-row table, a selection of {4, 0} becomes [0, 4], which disables both Move Up
                // and Move Down.
                rowPosList.Sort();
                if (rowPosList[0] == 0)
                {
                    this.btnMoveSampleUp.IsEnabled = false;
                }

                if (rowPosList[rowPosList.Count - 1] == ctrlSequence.controlSampleTable.Sequence.Rows.Count - 1)
                {
                    this.btnMoveSampleDown.IsEnabled = false;
                }
            }
        }
        #endregion

        #region Key Down

        /// <summary>
        /// Handles the PreviewKeyDown event of the datagrid.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        public override void HandleKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The base handling runs first; Escape then also clears the grid selection.
            base.HandleKeyDown(sender, e);
            if (e.Key == Key.Escape)
            {
                ctrlSequence.ClearSelection();
            }
        }
        #endregion

        private _OnSMStatusChanged OnSMStatusChanged;
        /// <summary>
        /// Refreshes the Save button on the UI thread; calls from other threads are re-sent through
        /// the Dispatcher with the stored delegate and end up in the first branch.
        /// </summary>
        private void ACA3700StateMachineController_OnSMStatusChanged(object sender, ACA3700StateMachine.SMStatus currentStatus)
        {
            if (!GenUtil.IsInvokeRequired())
            {
                CheckForSaveAllowed();
            }
            else
            {
                Dispatcher.Invoke(OnSMStatusChanged, this, currentStatus);
            }
        }

        /// <summary>
        /// Save is allowed while the instrument is Idle. Otherwise it is refused only when the open
        /// table has the same name as ActiveSequence, compared case-insensitively. With no table at
        /// all, Save is always refused.
        /// </summary>
        private void CheckForSaveAllowed()
        {
            bool saveAllowed = true;
            if (ACA3700StateMachineController.Status == ACA3700StateMachine.SMStatus.Idle)
            {
                saveAllowed = true;
            }
            else if (null != ctrlSequence.Sequence &&
                ctrlSequence.Sequence.SequenceName.ToUpper() == ActiveSequence.Sequence.SequenceName.ToUpper())
            {
                saveAllowed = false; //Can't save if Instrument is in a busy state, and we are trying to save ActiveSequence (Reserved for Server to update)
            }

            if (null == ctrlSequence.Sequence)
            {
                saveAllowed = false; // Can't save - as there is no sample table for user to save!
            }

            this.btnSaveTable.IsEnabled = saveAllowed;
        }
    }
}
