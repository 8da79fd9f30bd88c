/*
 * Shows a dialog that lists files in a three-column table (name with image, last-modified text,
 * summary) and lets the user pick one by typing, selecting a row or double-clicking a name cell.
 * The picked name is then read back through NameText. Callers fill the table by assigning
 * FileDetailsList, which adds one row per entry and seeds the text box's autocomplete list. Each
 * text change enables Open only when the text matches a row name, ignoring case. Import runs a
 * FileBrowseForm, sends an unlisted file through FileTransferInterface and adds its row. Cancel,
 * or closing with an empty box, puts the empty name back into m_Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using XPTable.Events;
using XPTable.Models;

namespace Ixmebex.UIControls
{
    public class FileOpenBrowseForm : BaseForm
    {
        const string DefaultName = "";  // Empty string means accept is denied
        public IFileTransfer FileTransferInterface { get; set; }
        public List<string> ExtensionsOfInterest { get; set; }

        /// <summary>
        /// Changed only by the Open handler (copied from the text box), by Cancel or by closing
        /// with empty text (reset to DefaultName), and by the NameText setter.
        /// </summary>
        string m_Name = DefaultName;
        string m_NameLabel = "Selected File Name";

        private IContainer components;
        private TableModel m_FileTableModel;
        private Table m_FileTable;
        private ImageColumn m_FileNameColumn;
        private TextColumn m_DateTimeColumn;
        private TextColumn m_SummaryColumn;
        private TextBox m_FileTextBox;
        private Label m_FileLabel;
        private StandardButton m_OpenButton;
        private ColumnModel m_FileColumnModel;
        private StandardButton m_CancelButton;
        private Button m_HiddenAcceptButton;
        private Button m_HiddenCancelButton;
        private StandardButton m_BrowseButton;
        private ToolTip toolTip1;

        /// <summary>
        /// Appends rows and does not clear the ones already there. Sorting by column 1 uses
        /// DateTextComparer on the DateTime in each cell's Data, so the newest entries come first.
        /// Rows added later by Import are appended without a new sort.
        /// </summary>
        public List<FileOpenSaveDetails> FileDetailsList
        {
            set
            {
                foreach (FileOpenSaveDetails fd in value)
                    AddRowToTable(fd.Name, fd.LastModified, fd.Description);

                // With zero or one row there is nothing to order, so no sort is made.
                if (m_FileTableModel.Rows.Count > 1)
                    m_FileTable.Sort(1, SortOrder.Descending, true);    // true - Suppress sorting events
            }
        }

        public string NameLable
        {
            get { return m_NameLabel; }
            set { m_NameLabel = value; }
        }

        /// <summary>
        /// Empty string means Name will be denied
        /// </summary>
        public string NameText
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        Image m_FileLargeImage;
        public Image FileLargeImage
        {
            get { return m_FileLargeImage; }
            set { m_FileLargeImage = value; }
        }

        Image m_FileSmallImage;
        public Image FileSmallImage
        {
            get { return m_FileSmallImage; }
            set { m_FileSmallImage = value; }
        }

        public FileOpenBrowseForm()
        {
            InitializeComponent();

            // Also called again from Load, because the file image may be assigned only after
            // construction.
            LayoutControl();

            FileTransferInterface = null;
            ExtensionsOfInterest = null;

            m_OpenButton.HideImageWhenDisabled = true;

            // The hidden button is the form's AcceptButton, so disabling it keeps Enter from
            // accepting until the typed text matches a row.
            m_HiddenAcceptButton.Enabled = false;
            m_OpenButton.Enabled = false;
            m_OpenButton.Visible = true;

            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_OpenButton.Image = ImageProvider.GetTickImage();

            m_FileTable.SortedColumnBackColor = Color.FromArgb(20, 255, 255, 255);

            // Compares the DateTime stored in Data, because the displayed text (month abbreviation
            // first) would not sort in time order as a string.
            m_DateTimeColumn.Comparer = typeof(DateTextComparer);

            Text = "Open";

            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Puts FileLargeImage on the rows that exist when it is called and overrides the designer
        /// sizes (row height 20 to 37, date column 150 to 200, summary column 250 to 400). Bounds
        /// keeps Location and forces a size of 1000 by 900.
        /// </summary>
        protected void LayoutControl()
        {
            foreach (Row row in m_FileTableModel.Rows)
            {
                row.Cells[0].Image = FileLargeImage;
            }
            m_FileTableModel.RowHeight = 37;    // Match ThumbnailSize height

            m_FileTable.Font = new Font("Microsoft Sans Serif", 12.0f, FontStyle.Regular, GraphicsUnit.Point);
            m_FileTable.HeaderFont = new Font("Microsoft Sans Serif", 12.0f, FontStyle.Regular, GraphicsUnit.Point);

            m_FileColumnModel.HeaderHeight = 30;
            m_FileNameColumn.Width = 200;
            m_DateTimeColumn.Width = 200;
            m_SummaryColumn.Width = 400;

            // Force the width of the form to take up most of the screen
            Bounds = new Rectangle(Location, new Size(1000, 900));
        }

        /// <summary>
        /// Builds the name, date and summary cells, appends the row and adds the name to the text
        /// box's autocomplete list. It does not check for an existing name; Import calls Find
        /// first.
        /// </summary>
        private Row AddRowToTable(string name, DateTime lastModified, string description)
        {
            Row row = new Row();
            Cell cell1 = new Cell();
            Cell cell2 = new Cell();
            Cell cell3 = new Cell();

            cell1.Text = name;
            cell1.Image = FileLargeImage;
            cell1.ImageSizeMode = ImageSizeMode.Normal;
            cell1.Editable = false;

            DateTime dt = lastModified;
            // Four-digit year, then the current culture's month abbreviation and the day, two
            // spaces, then a 24-hour time with seconds.
            string sText = dt.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss",
                                        System.Globalization.DateTimeFormatInfo.CurrentInfo);
            cell2.Text = sText;
            cell2.Editable = true;
            cell2.Data = dt;                    // SortedFileTable, DateTextComparer(Datetime vs Datetime)

            cell3.Text = description;
            cell3.Editable = false;

            row.Cells.AddRange(new Cell[] { cell1, cell2, cell3 });
            m_FileTableModel.Rows.Add(row);

            m_FileTextBox.AutoCompleteCustomSource.Add(name);

            return row;
        }

        /// <summary>
        /// Runs a single-select copy browser and uses only the first selected file. The file's name
        /// without extension becomes the row name, so "report.txt" matches an existing row
        /// "REPORT". The file is sent and a row added only when no row matches; nothing at all
        /// happens when FileTransferInterface is null.
        /// </summary>
        private void m_BrowseButton_Click(object sender, EventArgs e)
        {
            FileBrowseForm browseForm = new FileBrowseForm();
            browseForm.Mode = BrowseMode.Copy;
            browseForm.ShowAcceptButton = true;
            browseForm.CancelButtonLook = CancelButtonLook.Close;
            browseForm.ShowCopyPasteButtons = false;
            browseForm.ExtensionsOfInterest = ExtensionsOfInterest;
            browseForm.WindowState = FormWindowState.Maximized;
            browseForm.AllowMultiSelect = false;

            if (browseForm.ShowDialog() == DialogResult.OK)
            {
                if ((browseForm.SelectedFiles != null) && (browseForm.SelectedFiles.Count > 0))
                {
                    // Send the file to the normal job dir
                    if (FileTransferInterface != null)
                    {
                        FileInfo fi = new FileInfo(browseForm.SelectedFiles[0]);
                        string sName = Path.GetFileNameWithoutExtension(fi.Name);

                        // Find the file in the list first, add to the list if missing
                        Row row1 = Find(sName);
                        if (row1 == null)
                        {
                            FileTransferInterface.SendFile(browseForm.SelectedFiles[0], null);

                            DateTime dt = fi.LastWriteTime;
                            Row row2 = AddRowToTable(sName, dt, "");
                        }

                        // Setting the text fires TextChanged. Because the row now exists, this
                        // enables Open; the selection lets typing replace the name.
                        m_FileTextBox.Text = sName;
                        m_FileTextBox.Select(0, sName.Length);
                    }
                }
            }

            // Disposes the browser whatever its result, and swallows any exception Dispose throws.
            try
            {
                browseForm.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// If closing by just clicking the "X" then set the name to empty to block accept.
        /// Leave it alone if closing by OK button because that OK value is what we really want.
        /// </summary>
        private void FileOpenBrowseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // With a non-empty box, m_Name keeps whatever it already held: the value set by Open,
            // or one given through NameText.
            if (m_FileTextBox.Text.Equals(""))
            {
                m_Name = DefaultName;
            }
        }

        private void FileOpenBrowseForm_Load(object sender, EventArgs e)
        {
            LayoutControl();

            // Clearing fires TextChanged, which leaves both accept buttons disabled.
            m_FileTextBox.Text = string.Empty;
            // Shows the caller's NameLable text, which must be set before the form loads to take
            // effect.
            m_FileLabel.Text = m_NameLabel;

            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Keeps the visible Open button and the hidden Enter-key button enabled together, and only
        /// while the text names a listed row.
        /// </summary>
        private void m_FileTextBox_TextChanged(object sender, EventArgs e)
        {
            if (m_FileTextBox.Text.Length > 0)
            {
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
            else
            {
                m_HiddenAcceptButton.Enabled = false;
                m_OpenButton.Enabled = false;
            }
        }

        /// <summary>
        /// Checks the text again because the double-click and the hidden accept handlers call it
        /// directly. Only a match stores the name and closes with OK.
        /// </summary>
        private void m_OpenButton_Click(object sender, EventArgs e)
        {
            if (IsNameInFileDetailsList())
            {
                m_Name = m_FileTextBox.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Closes with Cancel and then disposes the form; any exception from Dispose is swallowed.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            m_Name = DefaultName;
            DialogResult = DialogResult.Cancel;
            Close();

            try
            {
                Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Letters pass with any modifier, so Shift+A is allowed. Top-row digits pass only with no
        /// modifier, so Shift+2 is blocked. Numpad digits and minus pass with any modifier. Every
        /// other key has its character suppressed.
        /// </summary>
        private void m_FileTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Back:
                case Keys.Home:
                case Keys.End:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                    e.SuppressKeyPress = false;     // Allow navigation keys
                    break;

                default:
                    // Allow keys A-Z
                    if ((e.KeyValue >= (int)Keys.A) && (e.KeyValue <= (int)Keys.Z))
                    {
                        e.SuppressKeyPress = false;
                        return;
                    }

                    // Allow Digit keys 0-9 (not numpad keys)
                    if ((e.KeyValue >= (int)Keys.D0) && (e.KeyValue <= (int)Keys.D9) && (e.Modifiers == Keys.None))
                    {
                        e.SuppressKeyPress = false;
                        return;
                    }

                    // Allow Numpad keys 0-9
                    if ((e.KeyValue >= (int)Keys.NumPad0) && (e.KeyValue <= (int)Keys.NumPad9))
                    {
                        e.SuppressKeyPress = false;
                        return;
                    }

                    // Allow - for date
                    if (e.KeyValue == (int)Keys.OemMinus)
                    {
                        e.SuppressKeyPress = false;
                        return;
                    }

                    e.SuppressKeyPress = true;
                    break;
            }
        }

        /// <summary>
        /// Enter reaches this through AcceptButton and opens only while Open is enabled.
        /// </summary>
        private void m_HiddenAcceptButton_Click(object sender, EventArgs e)
        {
            if (m_OpenButton.Enabled)
            {
                m_OpenButton_Click(null, null);
            }
        }

        /// <summary>
        /// Escape reaches this through CancelButton and runs the same reset, close and dispose path
        /// as the visible Cancel.
        /// </summary>
        private void m_HiddenCancelButton_Click(object sender, EventArgs e)
        {
            if (m_CancelButton.Enabled)
            {
                m_CancelButton_Click(null, null);
            }
        }

        private void m_FileTableModel_SelectionChanged(object sender, SelectionEventArgs e)
        {
            // Only the first selected index is used; copying its name into the box lets
            // TextChanged decide whether Open is enabled.
            int[] selections = e.NewSelectedIndicies;
            if (selections.Length > 0)
            {
                int nSelection = selections[0];
                Row row = m_FileTableModel.Rows[nSelection];
                m_FileTextBox.Text = row.Cells[0].Text;
            }
        }

        private void m_FileTable_CellDoubleClick(object sender, CellMouseEventArgs e)
        {
            // Row -1 is excluded, and only the name column opens the file; the Open handler then
            // validates the name.
            if ((e.Row >= 0) && (e.Column == 0))
            {
                Row row = m_FileTableModel.Rows[e.Row];
                m_FileTextBox.Text = row.Cells[0].Text;
                m_OpenButton_Click(null, null);
            }
        }

        private bool IsNameInFileDetailsList()
        {
            return IsNameInFileDetailsList(m_FileTextBox.Text);
        }

        /// <summary>
        /// Null or empty text never matches. Otherwise the comparison uses the current culture and
        /// ignores case, so "job1" matches a row "JOB1". The first match returns true.
        /// </summary>
        private bool IsNameInFileDetailsList(string name)
        {
            // No name is automatically failure
            bool bRetVal = false;

            foreach (Row row in m_FileTableModel.Rows)
            {
                if ((!string.IsNullOrEmpty(name)) &&
                    (name.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    bRetVal = true;
                    return bRetVal;
                }
            }
            return bRetVal;
        }

        /// <summary>
        /// Uses the same match rule as IsNameInFileDetailsList but returns the first matching row,
        /// or null when none matches or the name is empty.
        /// </summary>
        private Row Find(string name)
        {
            Row rowRetVal = null;

            foreach (Row row in m_FileTableModel.Rows)
            {
                if ((!string.IsNullOrEmpty(name)) &&
                    (name.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    rowRetVal = row;
                    return rowRetVal;
                }
            }
            return rowRetVal;
        }

        /// <summary>
        /// Tests for a file named after the text box plus ".jef", resolved against the process's
        /// current directory.
        /// </summary>
        private bool IsExportFileNameInUse()
        {
            bool bRetVal = false;
            string sName = m_FileTextBox.Text + ".jef";
            if (File.Exists(sName))
            {
                bRetVal = true;
            }
            return bRetVal;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires every event handler and makes the two hidden buttons the form's AcceptButton and
        /// CancelButton. LayoutControl later overrides several of the sizes set here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            m_FileNameColumn = new ImageColumn();
            m_DateTimeColumn = new TextColumn();
            m_SummaryColumn = new TextColumn();
            m_FileTableModel = new TableModel();
            m_FileTable = new Table();
            m_FileColumnModel = new ColumnModel();
            m_FileTextBox = new TextBox();
            m_FileLabel = new Label();
            m_OpenButton = new StandardButton();
            m_CancelButton = new StandardButton();
            m_HiddenAcceptButton = new Button();
            m_HiddenCancelButton = new Button();
            m_BrowseButton = new StandardButton();
            toolTip1 = new ToolTip(components);
            ((ISupportInitialize)m_FileTable).BeginInit();
            SuspendLayout();
            //
            // m_FileNameColumn
            //
            m_FileNameColumn.Text = "Name";
            m_FileNameColumn.Width = 200;
            //
            // m_DateTimeColumn
            //
            m_DateTimeColumn.Text = "Last Modified";
            m_DateTimeColumn.Width = 150;
            //
            // m_SummaryColumn
            //
            m_SummaryColumn.Text = "Summary";
            m_SummaryColumn.Width = 250;
            //
            // m_FileTableModel
            //
            m_FileTableModel.RowHeight = 20;
            m_FileTableModel.SelectionChanged += new SelectionEventHandler(m_FileTableModel_SelectionChanged);
            //
            // m_FileTable
            //
            m_FileTable.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_FileTable.BackColor = Color.Black;
            m_FileTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            m_FileTable.ColumnModel = m_FileColumnModel;
            m_FileTable.EnableToolTips = true;
            m_FileTable.Font = new Font("Microsoft Sans Serif", 12F);
            m_FileTable.ForeColor = Color.Gray;
            m_FileTable.FullRowSelect = true;
            m_FileTable.GridColor = SystemColors.ControlDarkDark;
            m_FileTable.GridLines = GridLines.Both;
            m_FileTable.GridLineStyle = GridLineStyle.Dot;
            m_FileTable.HeaderFont = new Font("Microsoft Sans Serif", 12F);
            m_FileTable.HideSelection = true;
            m_FileTable.Location = new Point(0, 0);
            m_FileTable.Margin = new System.Windows.Forms.Padding(0);
            m_FileTable.Name = "m_FileTable";
            m_FileTable.NoItemsText = "";
            m_FileTable.Size = new Size(613, 229);
            m_FileTable.SortedColumnBackColor = Color.White;
            m_FileTable.TabIndex = 0;
            m_FileTable.TableModel = m_FileTableModel;
            m_FileTable.Text = "FileTable";
            m_FileTable.CellDoubleClick += new CellMouseEventHandler(m_FileTable_CellDoubleClick);
            //
            // m_FileColumnModel
            //
            m_FileColumnModel.Columns.AddRange(new Column[] {
                m_FileNameColumn,
                m_DateTimeColumn,
                m_SummaryColumn});
            //
            // m_FileTextBox
            //
            m_FileTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_FileTextBox.AutoCompleteMode = AutoCompleteMode.Suggest;
            m_FileTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
            m_FileTextBox.BackColor = Color.Black;
            m_FileTextBox.Font = new Font("Microsoft Sans Serif", 12F);
            m_FileTextBox.ForeColor = Color.Blue;
            m_FileTextBox.Location = new Point(12, 274);
            m_FileTextBox.Name = "m_FileTextBox";
            m_FileTextBox.Size = new Size(253, 26);
            m_FileTextBox.TabIndex = 1;
            m_FileTextBox.TextChanged += new EventHandler(m_FileTextBox_TextChanged);
            m_FileTextBox.KeyDown += new KeyEventHandler(m_FileTextBox_KeyDown);
            //
            // m_FileLabel
            //
            m_FileLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            m_FileLabel.AutoSize = true;
            m_FileLabel.Font = new Font("Microsoft Sans Serif", 9F);
            m_FileLabel.ForeColor = Color.SteelBlue;
            m_FileLabel.Location = new Point(9, 246);
            m_FileLabel.Name = "m_FileLabel";
            m_FileLabel.Size = new Size(115, 15);
            m_FileLabel.TabIndex = 4;
            m_FileLabel.Text = "Selected File Name";
            //
            // m_OpenButton
            //
            m_OpenButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_OpenButton.BackColor = Color.Transparent;
            m_OpenButton.BorderWidth = 2;
            m_OpenButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_OpenButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_OpenButton.Checked = false;
            m_OpenButton.Font = new Font("Microsoft Sans Serif", 9F);
            m_OpenButton.ForeColor = Color.SteelBlue;
            m_OpenButton.HideImageWhenDisabled = true;
            m_OpenButton.HorizontalImageOverlapWithText = 1;
            m_OpenButton.Image = null;
            m_OpenButton.ImageAlignment = ContentAlignment.MiddleCenter;
            m_OpenButton.InsideBorderMargin = 2;
            m_OpenButton.Label = "Open";
            m_OpenButton.Location = new Point(440, 246);
            m_OpenButton.Margin = new System.Windows.Forms.Padding(1);
            m_OpenButton.Name = "m_OpenButton";
            m_OpenButton.PressShift = 2;
            m_OpenButton.Size = new Size(80, 60);
            m_OpenButton.TabIndex = 3;
            m_OpenButton.TextAlignment = ContentAlignment.MiddleCenter;
            m_OpenButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_OpenButton.Toggle = false;
            m_OpenButton.UseButtonPressedBorderColour = true;
            m_OpenButton.VerticalTextShift = 0;
            m_OpenButton.Click += new StandardButton.StandardButtonDelegate(m_OpenButton_Click);
            //
            // m_CancelButton
            //
            m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_CancelButton.BackColor = Color.Transparent;
            m_CancelButton.BorderWidth = 2;
            m_CancelButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_CancelButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_CancelButton.Checked = false;
            m_CancelButton.Font = new Font("Microsoft Sans Serif", 9F);
            m_CancelButton.ForeColor = Color.SteelBlue;
            m_CancelButton.HideImageWhenDisabled = true;
            m_CancelButton.HorizontalImageOverlapWithText = 0;
            m_CancelButton.Image = null;
            m_CancelButton.ImageAlignment = ContentAlignment.MiddleCenter;
            m_CancelButton.InsideBorderMargin = 2;
            m_CancelButton.Label = "Cancel";
            m_CancelButton.Location = new Point(522, 246);
            m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.PressShift = 2;
            m_CancelButton.Size = new Size(80, 60);
            m_CancelButton.TabIndex = 4;
            m_CancelButton.TextAlignment = ContentAlignment.MiddleCenter;
            m_CancelButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_CancelButton.Toggle = false;
            m_CancelButton.UseButtonPressedBorderColour = true;
            m_CancelButton.VerticalTextShift = 0;
            m_CancelButton.Click += new StandardButton.StandardButtonDelegate(m_CancelButton_Click);
            //
            // m_HiddenAcceptButton
            //
            m_HiddenAcceptButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_HiddenAcceptButton.Location = new Point(452, 258);
            m_HiddenAcceptButton.Name = "m_HiddenAcceptButton";
            m_HiddenAcceptButton.Size = new Size(54, 23);
            m_HiddenAcceptButton.TabIndex = 6;
            m_HiddenAcceptButton.TabStop = false;
            m_HiddenAcceptButton.Text = "Accept";
            m_HiddenAcceptButton.UseVisualStyleBackColor = true;
            m_HiddenAcceptButton.Click += new EventHandler(m_HiddenAcceptButton_Click);
            //
            // m_HiddenCancelButton
            //
            m_HiddenCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_HiddenCancelButton.DialogResult = DialogResult.Cancel;
            m_HiddenCancelButton.Location = new Point(540, 258);
            m_HiddenCancelButton.Name = "m_HiddenCancelButton";
            m_HiddenCancelButton.Size = new Size(48, 23);
            m_HiddenCancelButton.TabIndex = 7;
            m_HiddenCancelButton.TabStop = false;
            m_HiddenCancelButton.Text = "Cancel";
            m_HiddenCancelButton.UseVisualStyleBackColor = true;
            m_HiddenCancelButton.Click += new EventHandler(m_HiddenCancelButton_Click);
            //
            // m_BrowseButton
            //
            m_BrowseButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_BrowseButton.BackColor = Color.Transparent;
            m_BrowseButton.BorderWidth = 2;
            m_BrowseButton.ButtonNormalBorderColour = Color.SteelBlue;
            m_BrowseButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            m_BrowseButton.Checked = false;
            m_BrowseButton.Font = new Font("Microsoft Sans Serif", 9F);
            m_BrowseButton.ForeColor = Color.SteelBlue;
            m_BrowseButton.HideImageWhenDisabled = true;
            m_BrowseButton.HorizontalImageOverlapWithText = 1;
            m_BrowseButton.Image = null;
            m_BrowseButton.ImageAlignment = ContentAlignment.MiddleCenter;
            m_BrowseButton.InsideBorderMargin = 2;
            m_BrowseButton.Label = "Import ...";
            m_BrowseButton.Location = new Point(279, 246);
            m_BrowseButton.Margin = new System.Windows.Forms.Padding(1);
            m_BrowseButton.Name = "m_BrowseButton";
            m_BrowseButton.PressShift = 2;
            m_BrowseButton.Size = new Size(98, 60);
            m_BrowseButton.TabIndex = 3;
            m_BrowseButton.TextAlignment = ContentAlignment.MiddleCenter;
            m_BrowseButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            m_BrowseButton.Toggle = false;
            toolTip1.SetToolTip(m_BrowseButton, "Import a file into this list");
            m_BrowseButton.UseButtonPressedBorderColour = true;
            m_BrowseButton.VerticalTextShift = 0;
            m_BrowseButton.Click += new StandardButton.StandardButtonDelegate(m_BrowseButton_Click);
            //
            // toolTip1
            //
            toolTip1.AutomaticDelay = 100;
            toolTip1.AutoPopDelay = 50000;
            toolTip1.InitialDelay = 100;
            toolTip1.ReshowDelay = 20;
            toolTip1.ShowAlways = true;
            //
            // FileOpenBrowseForm
            //
            AcceptButton = m_HiddenAcceptButton;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            CancelButton = m_HiddenCancelButton;
            ClientSize = new Size(612, 316);
            Controls.Add(m_CancelButton);
            Controls.Add(m_BrowseButton);
            Controls.Add(m_OpenButton);
            Controls.Add(m_FileLabel);
            Controls.Add(m_FileTextBox);
            Controls.Add(m_FileTable);
            Controls.Add(m_HiddenCancelButton);
            Controls.Add(m_HiddenAcceptButton);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(200, 200);
            Name = "FileOpenBrowseForm";
            SizeGripStyle = SizeGripStyle.Show;
            Text = "Open";
            Load += new EventHandler(FileOpenBrowseForm_Load);
            FormClosing += new FormClosingEventHandler(FileOpenBrowseForm_FormClosing);
            ((ISupportInitialize)m_FileTable).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
