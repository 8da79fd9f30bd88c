/*
 * A modal dialog that lists named files in a table and lets the user pick or type a name and
 * summary, then hands them back through NameText and SummaryText together with the DialogResult.
 * Callers choose a mode with SetFormType or SaveMode, set FileLargeImage before filling
 * FileDetailsList, and set NameText and SummaryText before showing; Load then copies those values
 * into the text boxes in the Save and Export modes. Every edit of the name box re-runs
 * TextChanged, which enables or disables the accept buttons against the table's names. Every
 * accept path (buttons, Enter, double-click) ends in m_OpenButton_Click or m_SaveButton_Click,
 * which check the name again before closing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using XPTable.Editors;
using XPTable.Events;
using XPTable.Models;

using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public partial class FileOpenSaveForm : BaseForm
    {
        /// <summary>
        /// These values are restored into the name and summary whenever the dialog is reset to an
        /// open-style mode, cancelled, or closed with an empty name box.
        /// </summary>
        private const string DefaultName = "";
        private const string DefaultSummary = "";

        /// <summary>
        /// True for both Save and Export, so code that must tell those two apart also checks
        /// m_SelectedOperation.
        /// </summary>
        private bool m_bSaveMode;
        private Image m_FileLargeImage;
        private Image m_FileSmallImage;
        private FileOpenSaveEnum m_SelectedOperation;
        private string m_Name = "";
        private string m_NameLabel = "Name";
        private string m_Summary = "";
        
        /// <summary>
        /// Only Open and Save can be chosen here; Export and Import need SetFormType. Unlike
        /// SetFormType, this setter leaves the button enabled states and labels unchanged.
        /// </summary>
        public bool SaveMode
        {
            get
            {
                return m_bSaveMode;
            }
            set
            {
                m_bSaveMode = value;
                if (m_bSaveMode)
                {
                    m_OpenButton.Visible = false;
                    m_SaveButton.Visible = true;
                    m_FileSummaryTextBox.ReadOnly = false;
                    m_SelectedOperation = FileOpenSaveEnum.eFileSave;
                    Text = "Save";
                }
                else
                {
                    m_Name = DefaultName;
                    m_Summary = DefaultSummary;
                    m_OpenButton.Visible = true;
                    m_SaveButton.Visible = false;
                    m_FileSummaryTextBox.ReadOnly = true;
                    m_FileSummaryTextBox.Text = DefaultSummary;
                    m_SelectedOperation = FileOpenSaveEnum.eFileOpen;
                    Text = "Open";
                }
            }
        }

        /// <summary>
        /// Rows are appended to whatever the table already holds, so each assignment adds to the
        /// list. The name cells take FileLargeImage as it is at this moment, so that image should
        /// be set first.
        /// </summary>
        public List<FileOpenSaveDetails> FileDetailsList
        {
            set
            {
                List<string> Names = new List<string>();
                foreach(FileOpenSaveDetails fileDetails in value)
                {
                    Row row = new Row();
                    Cell nameCell = new Cell();
                    Cell lastModifiedCell = new Cell();
                    Cell summaryCell = new Cell();

                    nameCell.Text = fileDetails.Name;
                    nameCell.Image = FileLargeImage;
                    nameCell.ImageSizeMode = ImageSizeMode.Normal;
                    nameCell.Editable = false;

                    DateTime dt = fileDetails.LastModified;
                    // Shows a four-digit year, the abbreviated month name, the day, two spaces,
                    // then 24-hour time, using the current culture's month names.
                    string lastModified = dt.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
                    lastModifiedCell.Text = lastModified;
                    lastModifiedCell.Editable = true;
                    // The raw DateTime is kept in Data beside the display text, so the cell
                    // carries the exact value and not only its formatted string.
                    lastModifiedCell.Data = dt;

                    summaryCell.Text = fileDetails.Description;
                    summaryCell.Editable = false;

                    row.Cells.AddRange(new Cell[] { nameCell, lastModifiedCell, summaryCell });
                    m_FileTableModel.Rows.Add(row);

                    Names.Add(fileDetails.Name);
                }

                // Every mode except plain Save feeds the names to autocomplete. In Save mode a
                // name must be new, so suggesting existing names would not help.
                if ((!m_bSaveMode) || (m_SelectedOperation != FileOpenSaveEnum.eFileSave))
                {
                    m_FileTextBox.AutoCompleteCustomSource.AddRange(Names.ToArray());
                }

                // With one row or none there is nothing to order. Otherwise the rows are sorted
                // newest first on the date column, using the comparer set in the constructor.
                if (m_FileTableModel.Rows.Count > 1)
                {
                    m_FileTable.Sort(1, SortOrder.Descending, true);
                }
            }
        }
        /// <summary>
        /// Read only once, in Load, where it becomes the name label's text. A change made after the
        /// form has loaded is not shown.
        /// </summary>
        public string NameLable
        {
            get
            {
                return m_NameLabel;
            }
            set
            {
                m_NameLabel = value;
            }
        }
        /// <summary>
        /// In Save and Export modes this seeds the name box at Load. After an OK result it holds
        /// the confirmed name.
        /// </summary>
        public string NameText
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        /// <summary>
        /// Seeded into the summary box at Load in Save and Export modes. Updated from that box
        /// whenever a confirm succeeds.
        /// </summary>
        public string SummaryText
        {
            get
            {
                return m_Summary;
            }
            set
            {
                m_Summary = value;
            }
        }
        public Image FileLargeImage
        { 
            get
            {
                return m_FileLargeImage;
            }
            set
            {
                m_FileLargeImage = value;
            }
        }
        public Image FileSmallImage
        {
            get
            {
                return m_FileSmallImage;
            }
            set
            {
                m_FileSmallImage = value;
            }
        }

        /// <summary>
        /// Every accept path starts disabled. Only TextChanged turns one on, once the name box
        /// holds text that is valid for the current mode.
        /// </summary>
        public FileOpenSaveForm()
        {
            InitializeComponent();

            LayoutControl();

            m_StatusLabel.Text = "";

            m_SaveButton.HideImageWhenDisabled = true;
            m_OpenButton.HideImageWhenDisabled = true;
            m_HiddenAcceptButton.Enabled = false;
            m_SaveButton.Enabled = false;
            m_OpenButton.Enabled = false;

            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_SaveButton.Image = ImageProvider.GetTickImage();
            m_OpenButton.Image = ImageProvider.GetTickImage();

            m_FileTable.SortedColumnBackColor = Color.FromArgb(20, 255, 255, 255);

            // The date column sorts with DateTextComparer rather than by its display text.
            m_DateTimeColumn.Comparer = typeof(DateTextComparer);

            SettingDayTimeColorsChanged();
        }
        
        /// <summary>
        /// It also clears the enabled state of all accept buttons, so a form reused in another mode
        /// starts locked until the name is typed or picked again.
        /// </summary>
        public void SetFormType(FileOpenSaveEnum eType)
        {
            m_SaveButton.HideImageWhenDisabled = true;
            m_OpenButton.HideImageWhenDisabled = true;

            if (eType == FileOpenSaveEnum.eFileOpen)
            {
                m_Name = DefaultName;
                m_Summary = DefaultSummary;
                m_OpenButton.Visible = true;
                m_SaveButton.Visible = false;
                m_FileSummaryTextBox.ReadOnly = true;
                m_FileSummaryTextBox.Text = DefaultSummary;
                m_SelectedOperation = FileOpenSaveEnum.eFileOpen;
                m_bSaveMode = false;
                Text = "Open";
            }
            else if (eType == FileOpenSaveEnum.eFileSave)
            {
                m_OpenButton.Visible = false;
                m_SaveButton.Visible = true;
                m_FileSummaryTextBox.ReadOnly = false;
                m_SelectedOperation = FileOpenSaveEnum.eFileSave;
                m_bSaveMode = true;
                Text = "Save";
            }
            else if (eType == FileOpenSaveEnum.eFileExport)
            {
                m_OpenButton.Visible = false;
                m_SaveButton.Visible = true;
                m_SaveButton.Label = "Export";
                m_FileSummaryTextBox.ReadOnly = true;
                m_SelectedOperation = FileOpenSaveEnum.eFileExport;
                m_bSaveMode = true;
                Text = "Export";
            }
            else if (eType == FileOpenSaveEnum.eFileImport)
            {
                m_Name = DefaultName;
                m_Summary = DefaultSummary;
                m_OpenButton.Visible = true;
                m_OpenButton.Label = "Import";
                m_SaveButton.Visible = false;
                m_FileSummaryTextBox.ReadOnly = true;
                m_FileSummaryTextBox.Text = DefaultSummary;
                m_SelectedOperation = FileOpenSaveEnum.eFileImport;
                m_bSaveMode = false;
                Text = "Import";
            }

            m_HiddenAcceptButton.Enabled = false;
            m_SaveButton.Enabled = false;
            m_OpenButton.Enabled = false;

            m_SaveButton.Image = ImageProvider.GetTickImage();
            m_OpenButton.Image = ImageProvider.GetTickImage();

            m_FileTable.SortedColumnBackColor = Color.FromArgb(20, 255, 255, 255);
        }

        /// <summary>
        /// Called from both the constructor and Load, so the fixed widths, row height and 1000 by
        /// 900 size are applied again each time the form loads. It also reassigns FileLargeImage to
        /// rows added before the image was set.
        /// </summary>
        protected void LayoutControl()
        {
            foreach (Row row in m_FileTableModel.Rows)
            {
                row.Cells[0].Image = FileLargeImage;
            }

            m_FileTableModel.RowHeight = (37);
            m_FileTable.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            m_FileTable.HeaderFont = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            m_FileColumnModel.HeaderHeight = 30;
            m_FileNameColumn.Width = 200;
            m_DateTimeColumn.Width = 200;
            m_SummaryColumn.Width = 400;

            // Keeps the current location and changes only the size.
            Bounds = new Rectangle(Location, new Size(1000, 900));
        }

        /// <summary>
        /// Whatever the DialogResult, closing with an empty name box resets the returned name and
        /// summary.
        /// </summary>
        private void FileOpenSaveForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_FileTextBox.Text.Equals(""))
            {
                m_Name = DefaultName;
                m_Summary = DefaultSummary;
            }
        }

        /// <summary>
        /// The summary box gets a read-only or normal background to match the mode chosen before
        /// showing.
        /// </summary>
        private void FileOpenSaveForm_Load(object sender, EventArgs e)
        {
            LayoutControl();
            if (m_FileSummaryTextBox.ReadOnly)
            {
                m_FileSummaryTextBox.BackColor = ApplicationColours.Scheme.ReadOnlyTextBackColor;
            }
            else
            {
                m_FileSummaryTextBox.BackColor = ApplicationColours.Scheme.NormalTextBackColor;
            }
            m_FileSummaryTextBox.ForeColor = ApplicationColours.Scheme.NormalTextForeColor;
            // Only in save-style modes does the caller's name reach the box. Setting Text fires
            // TextChanged, so the buttons are checked at once against the seeded name.
            m_FileSummaryTextBox.Text = m_bSaveMode ? m_Summary : DefaultSummary;
            m_FileTextBox.Text = m_bSaveMode ? m_Name : DefaultName;
            m_FileLabel.Text = m_NameLabel;
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// The name is matched against the table without regard to case. For example, with "Job1"
        /// listed, typing "job1" in Save mode disables Save and shows the in-use message. In Open
        /// it enables Open.
        /// </summary>
        private void m_FileTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_FileTextBox.Text.Length > 0)
            {
                // Save accepts only names that are not yet in the table.
                if ((m_bSaveMode) && (m_SelectedOperation == FileOpenSaveEnum.eFileSave))
                {
                    m_SaveButton.Enabled = true;
                    m_HiddenAcceptButton.Enabled = true;
                    if (IsNameInFileDetailsList())
                    {
                        m_SaveButton.Enabled = false;
                        m_HiddenAcceptButton.Enabled = false;
                        m_StatusLabel.Text = "That job name is already in use.";
                        m_StatusLabel.ForeColor = Color.Red;
                    }
                    else
                    {
                        m_HiddenAcceptButton.Enabled = true;
                        m_SaveButton.Enabled = true;
                        m_StatusLabel.Text = "";
                    }
                }
                else if ((m_bSaveMode) && (m_SelectedOperation == FileOpenSaveEnum.eFileExport))
                {
                    // Export enables its button only when the typed name is one of the listed
                    // names.
                    m_StatusLabel.Text = "";

                    if (IsNameInFileDetailsList())
                    {
                        m_HiddenAcceptButton.Enabled = true;
                        m_SaveButton.Enabled = true;
                    }
                    else
                    {
                        m_HiddenAcceptButton.Enabled = false;
                        m_SaveButton.Enabled = false;
                    }
                }
                else
                {
                    // Open and Import accept only a name that is already in the table.
                    m_StatusLabel.Text = "";
                    if (IsNameInFileDetailsList())
                    {
                        m_HiddenAcceptButton.Enabled = true;
                        m_OpenButton.Enabled = true;
                    }
                    else
                    {
                        m_HiddenAcceptButton.Enabled = false;
                        m_OpenButton.Enabled = false;
                    }
                }
            }
            else
            {
                m_StatusLabel.Text = "";
                m_HiddenAcceptButton.Enabled = false;
                m_SaveButton.Enabled = false;
                m_OpenButton.Enabled = false;
            }
        }

        /// <summary>
        /// The name is checked again because this is also reached from Enter and from double-click.
        /// If the check fails, nothing happens and the dialog stays open.
        /// </summary>
        private void m_OpenButton_Click(object sender, EventArgs e)
        {
            if (IsNameInFileDetailsList())
            {
                m_Name = m_FileTextBox.Text;
                m_Summary = m_FileSummaryTextBox.Text;

                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// If neither branch matches, nothing happens and the dialog stays open. Export refuses a
        /// name when a file named after it with ".jef" appended already exists. A relative name is
        /// resolved against the current working directory.
        /// </summary>
        private void m_SaveButton_Click(object sender, EventArgs e)
        {
            if ((m_SelectedOperation == FileOpenSaveEnum.eFileSave)
                && (!IsNameInFileDetailsList())
                && (!string.IsNullOrEmpty(m_FileTextBox.Text)))
            {
                m_Name = m_FileTextBox.Text;
                m_Summary = m_FileSummaryTextBox.Text;

                this.DialogResult = DialogResult.OK;
                Close();
            }
            else if ((m_SelectedOperation == FileOpenSaveEnum.eFileExport)
                && (!IsExportFileNameInUse())
                && (!string.IsNullOrEmpty(m_FileTextBox.Text)))
            {
                m_Name = m_FileTextBox.Text;
                m_Summary = m_FileSummaryTextBox.Text;

                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Clears the returned values so a cancelled dialog never hands back a half-edited name.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            m_Summary = DefaultSummary;
            m_Name = DefaultName;

            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Filters typing in the name box. Only letters, digits, keypad digits, the minus key and
        /// editing or navigation keys get through. Any other key press is suppressed.
        /// </summary>
        private void m_FileTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Back:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    e.SuppressKeyPress = false;
                    return;
            }
            // A - Z
            if ((e.KeyCode >= Keys.A) && (e.KeyCode <= Keys.Z))
            {
                e.SuppressKeyPress = false;
                return;
            }
            // 0 - 9
            if (((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9))
                && (e.Modifiers == Keys.None))
            {
                e.SuppressKeyPress = false;
                return;
            }
            // Keypad 0 - 9
            if ((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9))
            {
                e.SuppressKeyPress = false;
                return;
            }
            // Dash
            if (e.KeyValue == (int)Keys.OemMinus)
            {
                e.SuppressKeyPress = false;
            }
            else
            {
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// This button is the form's AcceptButton, so Enter lands here. It forwards to the visible
        /// button only when that button is enabled, which applies the same rules as a mouse click.
        /// </summary>
        private void m_HiddenAcceptButton_Click(object sender, EventArgs e)
        {
            if (SaveMode && m_SaveButton.Enabled)
            {
                m_SaveButton_Click(null, null);
            }
            else if ((!SaveMode) && m_OpenButton.Enabled)
            {
                m_OpenButton_Click(null, null);
            }
        }

        /// <summary>
        /// This button is the form's CancelButton, so Escape lands here and takes the same reset
        /// path as the Cancel button.
        /// </summary>
        private void m_HiddenCancelButton_Click(object sender, EventArgs e)
        {
            if (m_CancelButton.Enabled)
            {
                m_CancelButton_Click(null, null);
            }
        }

        /// <summary>
        /// In every mode except plain Save, picking a row fills the name and summary boxes from its
        /// first and third cells. That fires TextChanged and so enables the matching button. Only
        /// the first selected index is used, and an empty selection is ignored.
        /// </summary>
        private void m_FileTableModel_SelectionChanged(object sender, SelectionEventArgs e)
        {
            if ((!m_bSaveMode) || (m_SelectedOperation != FileOpenSaveEnum.eFileSave))
            {
                int[] newSelIndicies = e.NewSelectedIndicies;
                if (newSelIndicies.Length > 0)
                {
                    int selInd = newSelIndicies[0];
                    Row row = m_FileTableModel.Rows[selInd];
                    m_FileTextBox.Text = row.Cells[0].Text;
                    m_FileSummaryTextBox.Text = row.Cells[2].Text;
                }
            }
        }

        /// <summary>
        /// Reacts only to the name column. The row number must be zero or more, which filters out
        /// clicks that hit no row.
        /// </summary>
        private void m_FileTable_CellDoubleClick(object sender, CellMouseEventArgs e)
        {
            if ((!m_bSaveMode) || (m_SelectedOperation != FileOpenSaveEnum.eFileSave))
            {
                if ((e.Row >= 0) && (e.Column == 0))
                {
                    Row row = m_FileTableModel.Rows[e.Row];
                    m_FileTextBox.Text = row.Cells[0].Text;
                    m_FileSummaryTextBox.Text = row.Cells[2].Text;
                    // Double-clicking the name column confirms at once. Export goes through
                    // m_SaveButton_Click, which also checks the export file on disk. Other modes go
                    // through m_OpenButton_Click, which closes only if the name is in the table.
                    if (m_SelectedOperation == FileOpenSaveEnum.eFileExport)
                    {
                        m_SaveButton_Click(null, null);
                    }
                    else
                    {
                        m_OpenButton_Click(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// A linear, case-insensitive scan of the first column under the current culture. An empty
        /// name box always gives false.
        /// </summary>
        private bool IsNameInFileDetailsList()
        {
            bool bFoundName = false;

            foreach (Row row in m_FileTableModel.Rows)
            {
                if ((!string.IsNullOrEmpty(m_FileTextBox.Text))
                    && (m_FileTextBox.Text.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    bFoundName = true;
                    break;
                }
            }

            return bFoundName;
        }

        /// <summary>
        /// Looks only at the file system, not at the table, by appending ".jef" to the typed name.
        /// </summary>
        private bool IsExportFileNameInUse()
        {
            bool bFoundName = false;

            if (File.Exists(m_FileTextBox.Text + ".jef"))
            {
                bFoundName = true;
            }

            return bFoundName;
        }
    }
}
