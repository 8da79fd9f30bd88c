/*
 * Shows a list of job files in a four-column table, newest first, and lets the user tick the ones
 * to delete. Assigning FileDetailsList rebuilds the table, with one row of checkbox and read-only
 * text boxes per file under a header row. Delete collects the ticked names from the table, asks
 * for confirmation and, on Yes, exposes them through JobDeletList and closes with OK. Setting
 * CurrentJobName beforehand makes ticking that job's checkbox ask for confirmation. The Select All
 * handler sets m_bSelectAll while it ticks rows, so that prompt is worded differently during the
 * sweep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.Helpers;


namespace Ixmebex.UIControls
{
    public partial class DeleteJobForm : BaseForm
    {
        /// <summary>
        /// Write-only; each assignment discards every row and rebuilds the table from scratch, so
        /// the form shows only the most recently assigned list.
        /// </summary>
        public List<FileOpenSaveDetails> FileDetailsList
        {
            set
            {
                // A null list leaves the table exactly as it was.
                if (value != null)
                {
                    // Sort the file lists so that the most recent are first
                    value.Sort(SortByLastModified);

                    // The sort above works in place, so the caller's own list is reordered too.
                    List<FileOpenSaveDetails> aFileDetailsList = value;

                    // Layout is suspended on both the form and the table so the many additions
                    // below are laid out once, at the Resume calls, rather than per control.
                    SuspendLayout();
                    m_JobSelectionTable.SuspendLayout();

                    m_JobSelectionTable.AutoScroll = true;
                    // Clearing removes the designer's header labels as well, which is why they are
                    // re-added at row 0 further down.
                    m_JobSelectionTable.Controls.Clear();
                    m_JobSelectionTable.RowCount = 0;
                    m_JobSelectionTable.RowStyles.Clear();

                    // ColumnCount is zeroed before the styles are cleared and then set back to 4,
                    // so the table is rebuilt with four columns and the four styles added below,
                    // one per column.
                    m_JobSelectionTable.ColumnCount = 0;
                    m_JobSelectionTable.ColumnStyles.Clear();
                    m_JobSelectionTable.ColumnCount = 4; 

                    // Select, Name and Last Modified columns are fixed at 100, 200 and 200 pixels;
                    // the Summary column takes all remaining width.
                    m_JobSelectionTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
                    m_JobSelectionTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
                    m_JobSelectionTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
                    m_JobSelectionTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

                    int nNoofFiles = aFileDetailsList.Count;
                    // Row 0 is the header, rows 1..n hold the files, and one extra trailing row
                    // has no style; with 3 files RowCount is 5 and job rows are 1 to 3. The loops
                    // in GetSelectedFiles, Clear All and Select All rely on this by stopping at
                    // RowCount - 2.
                    m_JobSelectionTable.RowCount = nNoofFiles + 2;
                    // The header row is 34 pixels high; each file row below gets 30.
                    m_JobSelectionTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
                    for (int n = 0; n < aFileDetailsList.Count; n++)
                    {
                        m_JobSelectionTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
                    }

                    m_JobSelectionTable.Controls.Add(standardLabelSelect, 0, 0);
                    m_JobSelectionTable.Controls.Add(standardLabelName, 1, 0);
                    m_JobSelectionTable.Controls.Add(standardLabelLastModified, 2, 0);
                    m_JobSelectionTable.Controls.Add(standardLabelSummary, 3, 0);

                    for (int n = 0; n < aFileDetailsList.Count; n++)
                    {
                        FileOpenSaveDetails ijd = aFileDetailsList[n];
                        // Rows are offset by one to leave row 0 for the header, so the file at
                        // list index n lands in table row n + 1.
                        AddJobInfoRow(ijd, n + 1);
                    } // End for

                    m_JobSelectionTable.ResumeLayout();
                    ResumeLayout();
                    // An explicit layout pass after resuming applies the new rows and styles at
                    // once.
                    m_JobSelectionTable.PerformLayout();
                } // End if
            } // End set
        } // End FileDetailsList property


        /// <summary>
        /// Orders newest first: the later LastModified compares as smaller, so it sorts earlier.
        /// Equal times, nulls or objects that are not FileOpenSaveDetails all compare as 0 and are
        /// treated as equal.
        /// </summary>
        private static int SortByLastModified(object Obj1, object Obj2)
        {
            FileOpenSaveDetails FodObj1 = Obj1 as FileOpenSaveDetails;
            FileOpenSaveDetails FodObj2 = Obj2 as FileOpenSaveDetails;

            int nResult = 0;
            if (FodObj1 != null && FodObj2 != null)
            {
                if (FodObj1.LastModified > FodObj2.LastModified)
                {
                    // file1 < file2 default is ascending (A-Z)
                    // now to change this to descending (Z-A) we need to 
                    // invert the comparison 
                    nResult = -1;
                }
                else if (FodObj1.LastModified < FodObj2.LastModified)
                {
                    // file1 > file2
                    nResult = 1;
                }
            }

            return nResult;
        } // End SortByLastModified function


        /// <summary>
        /// Compared by exact string equality against each checkbox's Name, which AddJobInfoRow sets
        /// to the job name; the empty default matches only a job whose name is empty.
        /// </summary>
        private string m_CurrentJobName = string.Empty;

        public string CurrentJobName
        {
            set
            {
                m_CurrentJobName = value;
            }
        }
        /// <summary>
        /// Stays null until the user confirms a deletion; Close and a declined confirmation leave
        /// it unchanged.
        /// </summary>
        public List<string> JobDeletList
        {
            get
            {
                return m_JobDeletList;
            }
        }

        public DeleteJobForm()
        {
            // The images are assigned after InitializeComponent because the designer code sets
            // Image to null on both buttons.
            InitializeComponent();
            m_CloseButton.Image = ImageProvider.GetCloseImage();
            m_DeleteButton.Image = ImageProvider.GetCancelImage();
        } // End constructor

        /// <summary>
        /// Fills table row nRow with a checkbox and three read-only text boxes for one file. Other
        /// handlers find these controls by cell position: the checkbox in column 0 and the name box
        /// in column 1.
        /// </summary>
        private void AddJobInfoRow(FileOpenSaveDetails ijd, int nRow)
        {
            // Create controls
            StandardCheckBox standardCheckboxSelect = new StandardCheckBox();
            StandardTextBox standardTextboxName = new StandardTextBox();            
            StandardTextBox standardTextboxLastModified = new StandardTextBox();
            StandardTextBox standardTextboxSummary = new StandardTextBox();

            // 
            // standardCheckboxSelect
            //
            standardCheckboxSelect.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right;
            standardCheckboxSelect.HighlightOnUserModify = false;
            standardCheckboxSelect.Checked = false;
            standardCheckboxSelect.CheckState = CheckState.Unchecked;
            standardCheckboxSelect.Location = new System.Drawing.Point(3, 5);
            // The checkbox carries the job name as its Name so SelectCheckBox_CheckedChanged can
            // tell whether it is the current job.
            standardCheckboxSelect.Name = ijd.Name;
            standardCheckboxSelect.RightToLeft = RightToLeft.Yes;
            standardCheckboxSelect.Size = new System.Drawing.Size(94, 30);
            standardCheckboxSelect.TabIndex = 4;
            standardCheckboxSelect.UseVisualStyleBackColor = true;
            // All row checkboxes share one handler, which identifies the row through the sender.
            standardCheckboxSelect.CheckedChanged += SelectCheckBox_CheckedChanged;

            // 
            // standardTextboxName
            // 
            standardTextboxName.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            standardTextboxName.BackColor = System.Drawing.Color.Black;
            standardTextboxName.BorderStyle = BorderStyle.None;
            standardTextboxName.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            standardTextboxName.ForeColor = System.Drawing.Color.LightBlue;
            standardTextboxName.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            standardTextboxName.HighlightForeColor = System.Drawing.Color.Black;
            standardTextboxName.HighlightOnUserModify = true;
            standardTextboxName.Location = new System.Drawing.Point(3, 5);
            standardTextboxName.Margin = new Padding(1);
            standardTextboxName.Multiline = true;
            standardTextboxName.MultilineSupportsEnter = false;
            standardTextboxName.Name = "xxxFromTextBox";
            standardTextboxName.ReadOnly = true;
            standardTextboxName.Size = new System.Drawing.Size(194, 30);
            standardTextboxName.TabIndex = 3;
            standardTextboxName.TextAlign = HorizontalAlignment.Left;
            standardTextboxName.UserModified = false;
            standardTextboxName.Tag = ijd.Name;
            // GetSelectedFiles reads this Text to build the list returned to the caller, so it
            // must stay the plain job name.
            standardTextboxName.Text = ijd.Name;

            // 
            // standardTextboxLastModified
            // 
            standardTextboxLastModified.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            standardTextboxLastModified.BackColor = System.Drawing.Color.Black;
            standardTextboxLastModified.BorderStyle = BorderStyle.None;
            standardTextboxLastModified.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            standardTextboxLastModified.ForeColor = System.Drawing.Color.LightBlue;
            standardTextboxLastModified.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            standardTextboxLastModified.HighlightForeColor = System.Drawing.Color.Black;
            standardTextboxLastModified.HighlightOnUserModify = true;
            standardTextboxLastModified.Location = new System.Drawing.Point(3, 5);
            standardTextboxLastModified.Margin = new Padding(1);
            standardTextboxLastModified.Multiline = true;
            standardTextboxLastModified.MultilineSupportsEnter = false;
            standardTextboxLastModified.Name = "xxxLastModifiedTextBox";
            standardTextboxLastModified.ReadOnly = true;
            standardTextboxLastModified.Size = new System.Drawing.Size(194, 30);
            standardTextboxLastModified.TabIndex = 3;
            standardTextboxLastModified.TextAlign = HorizontalAlignment.Right;
            standardTextboxLastModified.UserModified = false;
            // The Tag keeps the DateTime value itself while Text holds the formatted string.
            standardTextboxLastModified.Tag = ijd.LastModified;

            // Year, abbreviated month name, day, two spaces, then 24-hour time; the month name
            // comes from the current culture.
            standardTextboxLastModified.Text = ijd.LastModified.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
            

            // 
            // standardTextboxSummary
            // 
            standardTextboxSummary.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            standardTextboxSummary.BackColor = System.Drawing.Color.Black;
            standardTextboxSummary.BorderStyle = BorderStyle.None;
            standardTextboxSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            standardTextboxSummary.ForeColor = System.Drawing.Color.LightBlue;
            standardTextboxSummary.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            standardTextboxSummary.HighlightForeColor = System.Drawing.Color.Black;
            standardTextboxSummary.HighlightOnUserModify = true;
            standardTextboxSummary.Location = new System.Drawing.Point(3, 5);
            standardTextboxSummary.Margin = new Padding(1);
            standardTextboxSummary.Multiline = true;
            standardTextboxSummary.MultilineSupportsEnter = false;
            standardTextboxSummary.Name = "xxxDescriptionTextBox";
            standardTextboxSummary.ReadOnly = true;
            standardTextboxSummary.Size = new System.Drawing.Size(1000, 30);
            standardTextboxSummary.TabIndex = 3;
            standardTextboxSummary.TextAlign = HorizontalAlignment.Left;
            standardTextboxSummary.UserModified = false;
            standardTextboxSummary.Tag = ijd.Description;
            standardTextboxSummary.Text = ijd.Description;


            // Controls are placed at explicit cells, so the column order here must match the
            // header labels added in FileDetailsList.
            m_JobSelectionTable.Controls.Add(standardCheckboxSelect, 0, nRow);
            m_JobSelectionTable.Controls.Add(standardTextboxName, 1, nRow);
            m_JobSelectionTable.Controls.Add(standardTextboxLastModified, 2, nRow);
            m_JobSelectionTable.Controls.Add(standardTextboxSummary, 3, nRow);

            // Assign the colours to these controls
            ApplicationColours.AssignColoursToTextBox(standardTextboxName);
            // Called after the boxes are added to the table, for each of the three text boxes.
            ApplicationColours.AssignColoursToTextBox(standardTextboxLastModified);
            ApplicationColours.AssignColoursToTextBox(standardTextboxSummary);
        } // End AddJobInfoRow function

        /// <summary>
        /// Walks job rows 1 to RowCount - 2, skipping the header and the trailing empty row, and
        /// returns the names of ticked rows in table order, which is newest first.
        /// </summary>
        private List<string> GetSelectedFiles()
        {
            // Get the selected file names
            List<string> aSelectedFiles = new List<string>();
            for (int n = 1; n <= m_JobSelectionTable.RowCount - 2; n++)
            {
                StandardCheckBox standardCheckBox = m_JobSelectionTable.GetControlFromPosition(0, n) as StandardCheckBox;
                if (standardCheckBox != null && standardCheckBox.Checked)
                {
                    string sFileName = (m_JobSelectionTable.GetControlFromPosition(1, n) as StandardTextBox).Text;
                    aSelectedFiles.Add(sFileName);
                }
            }

            return aSelectedFiles;
        } // End GetSelectedFiles function

        /// <summary>
        /// Wired to the Close button; leaves JobDeletList untouched so the caller sees Cancel with
        /// no list.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        } // End m_CancelButton_Click event

        /// <summary>
        /// With nothing ticked, or if the user answers No, the form stays open with its ticks
        /// intact; only a Yes stores the list and closes with OK.
        /// </summary>
        private void m_DeleteButton_Click(object sender, EventArgs e)
        {
            // Get the selected file names
            List<string> aSelectedFiles = GetSelectedFiles();

            // Are the any files selected for deletion?
            if (aSelectedFiles.Count > 0)
            {
                // Confirm dialog for continuation of deletion of list of jobs
                if (MessageForm.ShowDialog("Are you sure you want to delete the selected file(s)?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {

                    // Store the selected file names, confirm the dialog result and close the window 
                    m_JobDeletList = aSelectedFiles;
                    // Set before Close so a caller using ShowDialog receives OK.
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                } // End if
            }
            else
            {
                MessageForm.ShowDialog("No jobs have been selected for deletion.");
            }
        } // End m_DeleteButton_Click method

        /// <summary>
        /// Prompts only when a checkbox becomes checked and belongs to the current job. Unchecking
        /// it after a No raises this handler again, but the state is then Unchecked, so no second
        /// prompt appears.
        /// </summary>
        private void SelectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            StandardCheckBox standardSelectCheckBox = sender as StandardCheckBox;
            if (standardSelectCheckBox != null && standardSelectCheckBox.CheckState == CheckState.Checked && standardSelectCheckBox.Name == m_CurrentJobName)
            {
                string sMessage = string.Empty;
                
                // The flag is true only while the Select All loop runs, so the prompt asks about
                // inclusion rather than warning about a single tick.
                if (m_bSelectAll)
                {
                    sMessage = "Do you want to include the current job in the selection?";
                }
                else
                {
                    sMessage = "This is the current job.. .\n Continue?";
                }

                if (MessageForm.ShowDialog(sMessage, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    standardSelectCheckBox.CheckState = CheckState.Unchecked;
                }
            } // End if
        } // End SelectCheckBox_CheckedChanged method

        /// <summary>
        /// Unticks every job row. Because CheckedChanged only prompts on a change to Checked,
        /// clearing never asks about the current job.
        /// </summary>
        private void standardButtonClearAll_Click(object sender, EventArgs ea)
        {
            for (int i = 1; i <= m_JobSelectionTable.RowCount - 2; i++)
            {
                // Each row has its own try block, so a failure on one row is logged and the loop
                // goes on to the next.
                try
                {
                    m_JobSelectionTable.GetControlFromPosition(1, i);
                    (m_JobSelectionTable.GetControlFromPosition(0, i) as StandardCheckBox).CheckState = CheckState.Unchecked;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            } // End for
        }

        /// <summary>
        /// Ticks every job row; it is wired to MouseClick rather than Click, unlike the other
        /// buttons.
        /// </summary>
        private void standardButtonSelectAll_MouseClick(object sender, MouseEventArgs ea)
        {
            // Raised for the duration of the loop so that the current-job prompt in
            // SelectCheckBox_CheckedChanged uses the Select All wording.
            m_bSelectAll = true;
            for (int i = 1; i <= m_JobSelectionTable.RowCount - 2; i++)
            {
                try
                {
                    m_JobSelectionTable.GetControlFromPosition(1, i);
                    (m_JobSelectionTable.GetControlFromPosition(0, i) as StandardCheckBox).CheckState = CheckState.Checked;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            } // End for
            // Exceptions are caught per row inside the loop, so the loop always reaches this
            // reset, and later single ticks of the current job get the standard warning.
            m_bSelectAll = false;
        }
    } // End DeleteJobForm class
} // End Ixmebex.UIControls namespace
