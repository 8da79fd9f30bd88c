/*
 * Shows a modal picker that lists shape files in a three-column table of name, last-modified and
 * summary, and lets the user open one of them or import a new one. The caller fills
 * FileDetailsList, and can set the images, label text and FileTransferInterface before showing the
 * form. An import goes through a second browse dialog and is sent through FileTransferInterface,
 * then added as a row. Selecting or double-clicking a row, or typing, puts a name in the text box.
 * Open is enabled only while that name matches a row, and the chosen name is read back through
 * NameText after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using XPTable.Models;

namespace Ixmebex.UIControls
{
	/// <summary>
	/// Dialog for choosing a shape file from a list, with the option to import a new one.
	/// </summary>
	public class ShapeFileOpenBrowseForm : BaseForm
	{
		/// <summary>
		/// Value NameText returns after Cancel, or when the box is left empty at close.
		/// </summary>
		private const string DefaultName = "";
		private System.Windows.Forms.Label m_FileLabel;
        private StandardButton m_OpenButton;

		private System.ComponentModel.IContainer components = null;

		private XPTable.Models.TableModel m_FileTableModel;
		private XPTable.Models.Table m_FileTable;
		private XPTable.Models.ImageColumn m_FileNameColumn;
		private XPTable.Models.TextColumn m_DateTimeColumn;
		private XPTable.Models.ColumnModel m_FileColumnModel;
		private System.Windows.Forms.TextBox m_FileTextBox;

		private Image m_FileLargeImage;
		private Image m_FileSmallImage;
		private XPTable.Models.TextColumn m_SummaryColumn;

		private string m_Name = DefaultName;
		private string m_NameLabel = "Selected File Name";

		private StandardButton m_CancelButton;
		private Button m_HiddenAcceptButton;
		private Button m_HiddenCancelButton;
		private StandardButton m_BrowseButton;
        private ToolTip toolTip1;

		#region Constructors

		/// <summary>
		/// Runs LayoutControl before any caller sets FileLargeImage, so the image is applied again
		/// from the Load handler.
		/// </summary>
		public ShapeFileOpenBrowseForm()
		{
			InitializeComponent();

			LayoutControl();

			FileTransferInterface = null;
			ExtensionsOfInterest = null;

            // Open starts disabled and is enabled only by the TextChanged handler once the typed
            // name matches a listed row.
            m_OpenButton.HideImageWhenDisabled = true;
            m_HiddenAcceptButton.Enabled = false;
            m_OpenButton.Enabled = false;
            m_OpenButton.Visible = true;
            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_OpenButton.Image = ImageProvider.GetTickImage();

			m_FileTable.SortedColumnBackColor = Color.FromArgb(20, 255, 255, 255);
            // Column 1 holds formatted text, so the sort uses this comparer type rather than plain
            // text order.
            m_DateTimeColumn.Comparer = typeof(DateTextComparer);

            this.Text = "Open";
		    SettingDayTimeColorsChanged();

		}

    #endregion


    #region Control Properties

		public IFileTransfer FileTransferInterface { get; set; }
		public List<string> ExtensionsOfInterest { get; set; }

		/// <summary>
		/// Write-only: each assignment appends rows and never clears earlier ones, and each name
		/// also joins the text box's autocomplete list.
		/// </summary>
		public List<FileOpenSaveDetails> FileDetailsList
		{
			set
			{
				foreach (FileOpenSaveDetails fileDetails in value)
				{
					AddRowToTable(fileDetails.Name, fileDetails.LastModified, fileDetails.Description);
				}

				// With zero or one row there is nothing to order; otherwise the list sorts by the
				// Last Modified column, newest first.
				if (m_FileTableModel.Rows.Count > 1)
				{
					m_FileTable.Sort(1, SortOrder.Descending, true);
				}
			}
		}

		/// <summary>
		/// Copied into the label only when the form loads, so set it before showing the form.
		/// </summary>
		public string NameLable
		{
			get { return m_NameLabel; }
			set { m_NameLabel = value; }
		}

		public string NameText
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public Image FileLargeImage
		{
			get { return m_FileLargeImage; }
			set { m_FileLargeImage = value; }
		}

		public Image FileSmallImage
		{
			get { return m_FileSmallImage; }
			set { m_FileSmallImage = value; }
		}

		#endregion

		#region Layout Methods

		/// <summary>
		/// Called from the constructor and again on Load. It puts FileLargeImage on rows added
		/// earlier and overrides the designer's column widths (200/150/250 become 200/200/400) and
		/// fonts.
		/// </summary>
		protected void LayoutControl()
		{
			foreach (Row row in m_FileTableModel.Rows)
			{
				row.Cells[0].Image = FileLargeImage;
			}

			m_FileTableModel.RowHeight = 37;
			m_FileTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F,
																						System.Drawing.FontStyle.Regular,
																						System.Drawing.GraphicsUnit.Point);
			m_FileTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12F,
																						System.Drawing.FontStyle.Regular,
																						System.Drawing.GraphicsUnit.Point);
			m_FileColumnModel.HeaderHeight = 30;
			m_FileNameColumn.Width = 200;
			m_DateTimeColumn.Width = 200;
            m_SummaryColumn.Width = 400;

			// Keeps the current location but forces a 1000 by 900 size.
			Bounds = new System.Drawing.Rectangle(Location, new System.Drawing.Size(1000, 900));

		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// Builds a row whose cell 0 is the name, cell 1 the date and cell 2 the description. Other
		/// code reads cell 0 for matching, so that order must stay.
		/// </summary>
		private Row AddRowToTable(string name, DateTime lastModified, string description)
		{
			Row row = new Row();

            Cell nameCell = new Cell();
			nameCell.Text = name;
			nameCell.Image = FileLargeImage;
			nameCell.ImageSizeMode = ImageSizeMode.Normal;
			nameCell.Editable = false;
			row.Cells.Add(nameCell);

			Cell lastModifiedCell = new Cell();
            System.DateTime dateTime = lastModified;
            // Year, abbreviated month and day, two spaces, then 24-hour time. The raw DateTime is
            // kept in Data beside the text.
            string dateText = dateTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", System.Globalization.DateTimeFormatInfo.CurrentInfo);
			lastModifiedCell.Text = dateText;
			lastModifiedCell.Editable = true;
			lastModifiedCell.Data = dateTime;
			row.Cells.Add(lastModifiedCell);

			Cell descriptionCell = new Cell();
			descriptionCell.Text = description;
			descriptionCell.Editable = false;
			row.Cells.Add(descriptionCell);

			m_FileTableModel.Rows.Add(row);

			// Entries are only ever added, so autocomplete offers every name listed during the
			// form's life.
			m_FileTextBox.AutoCompleteCustomSource.Add(name);

			return row;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Method handles the user pressing the Import button.
		/// This sends the chosen file and adds it to the list.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void m_BrowseButton_Click(object sender, System.EventArgs e)
		{
			// Only the first selected file is used, and multi-select is turned off below.
			ShapeFileBrowseForm browseForm = new ShapeFileBrowseForm();

			browseForm.Mode = BrowseMode.ImportFile;
			browseForm.ShowAcceptButton = true;
	        browseForm.CancelButtonLook = CancelButtonLook.OnlyShowAfterInteraction;
			browseForm.ExtensionsOfInterest = ExtensionsOfInterest;
            browseForm.WindowState = FormWindowState.Maximized;
			browseForm.AllowMultiSelect = false;

			if (browseForm.ShowDialog() == DialogResult.OK)
			{
				if ((browseForm.SelectedFiles != null) &&
					(browseForm.SelectedFiles.Count > 0))
				{
					if (FileTransferInterface != null)
					{
                        FileInfo info = new FileInfo(browseForm.SelectedFiles[0]);
						// The stored name is the file name without its extension plus "_" and the
						// unit text, so "part.abc" becomes "part_" followed by the units the
						// browse form reports.
						string fileName = Path.GetFileNameWithoutExtension(info.Name);
				        UnitValue unitValue = browseForm.ShapeFileUnits;
				        string extension = Path.GetExtension(browseForm.SelectedFiles[0]);
                        string path = Path.GetDirectoryName(browseForm.SelectedFiles[0]);

                        // Case-insensitive, so ".SDM" also takes the csvFile units and ignores the
                        // units chosen in the browse form.
                        if (string.Compare(extension, ".sdm", true) == 0)
                        {
                            unitValue = UnitValue.csvFile;
                        }
                        fileName += "_" + DisplayUnits.ConvertUnitValueToString(unitValue);

                        // If a row with the same name already exists, nothing is sent and no row
                        // is added, but the name is still put in the text box.
                        Row row = Find(fileName);
                        if (row == null)
						{
                            // Sent under the composed name with the original extension appended.
                            FileTransferInterface.SendFile(browseForm.SelectedFiles[0], fileName + extension);
                            AddRowToTable(fileName, info.LastWriteTime, "");
						}
						// Setting the text runs TextChanged, which enables Open because the name
						// is now in the table.
						m_FileTextBox.Text = fileName;

                        m_FileTextBox.Select(0, fileName.Length);
                    }
				}
			}

            // Any exception thrown while disposing the browse form is ignored.
            try
            {
                browseForm.Dispose();
            }
            catch
            {
            }
        }

		/// <summary>
		/// Handles the form closing event.
		/// </summary>
		/// <param name="sender">Object that sent the event.</param>
		/// <param name="e">Events arguments.</param>
		private void ShapeFileOpenBrowseForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// An empty box at close resets the returned name, even if it was set earlier.
			if (m_FileTextBox.Text.Equals(""))
			{
				m_Name = DefaultName;
			}
		}

		/// <summary>
		/// Event handler for form load - this is the initial setup of the form.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event arguments.</param>
		private void ShapeFileOpenBrowseForm_Load(object sender, System.EventArgs e)
		{
			// re-enter the column size to overcome formatting issues.
			LayoutControl();
		    // Clearing the box runs TextChanged, so both accept paths start disabled.
		    m_FileTextBox.Text = string.Empty;
            m_FileLabel.Text = m_NameLabel;
		    SettingDayTimeColorsChanged();
        }


		/// <summary>
		/// Keeps the visible Open button and the hidden Enter-key accept button enabled together,
		/// and only for a name that matches a row (case-insensitive).
		/// </summary>
		private void m_FileTextBox_TextChanged(object sender, System.EventArgs e)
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

        private void m_OpenButton_Click(object sender, System.EventArgs e)
		{
			// Checked again here because the double-click and hidden-button paths call this method
			// directly.
			if (IsNameInFileDetailsList())
			{
				m_Name = m_FileTextBox.Text;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

        private void m_CancelButton_Click(object sender, System.EventArgs e)
		{
			// Cancel always resets the returned name before closing.
			m_Name = DefaultName;
			DialogResult = DialogResult.Cancel;
			Close();

            // The form disposes itself after Close, and any exception from that is ignored.
            try
            {
                Dispose();
            }
            catch
            {
            }
		}

		/// <summary>
		/// Lets through letters, unshifted top-row digits, numpad digits, the minus key with any
		/// modifier, and the editing keys below. Every other key, such as space or period, is
		/// suppressed.
		/// </summary>
		private void m_FileTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Back:
				case Keys.Delete:
				case Keys.End:
				case Keys.Home:
				case Keys.Left:
				case Keys.Right:
					e.SuppressKeyPress = false;
					break;
				default:
					if ((e.KeyCode >= Keys.A) && (e.KeyCode <= Keys.Z))
					{
						// alpha numeric
						e.SuppressKeyPress = false;
					}
					else if ((e.KeyCode >= Keys.D0) && (e.KeyCode <= Keys.D9) && (e.Modifiers == 0))
					{
						// alpha numeric - 0..9
						e.SuppressKeyPress = false;
					}
					else if ((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9))
					{
						// alpha numeric, number pad - 0..9
						e.SuppressKeyPress = false;
					}
                    else if (e.KeyValue == (int)Keys.OemMinus)
                    {
                        e.SuppressKeyPress = false;
                    }
					else
					{
						e.SuppressKeyPress = true;
					}
					break;
			}
		}

		/// <summary>
		/// This is the form's AcceptButton, so Enter ends up here. It only opens when the name is
		/// valid.
		/// </summary>
		private void m_HiddenAcceptButton_Click(object sender, System.EventArgs e)
		{
            if (m_OpenButton.Enabled)
			{
                m_OpenButton_Click(null, null);
			}
		}

		/// <summary>
		/// This is the form's CancelButton, so Escape ends up here and runs the normal cancel path.
		/// </summary>
		private void m_HiddenCancelButton_Click(object sender, System.EventArgs e)
		{
            if (m_CancelButton.Enabled)
			{
				m_CancelButton_Click(null, null);
			}
		}

		private void m_FileTableModel_SelectionChanged(object sender, XPTable.Events.SelectionEventArgs e)
		{
			// Only the first selected row is used. Copying its name runs TextChanged, which
			// enables Open.
			int[] selectedRows = e.NewSelectedIndicies;
			if (selectedRows.Length > 0)
			{
				int rowIndex = selectedRows[0];
				Row row = m_FileTableModel.Rows[rowIndex];
				m_FileTextBox.Text = row.Cells[0].Text;
			}

		}

		private void m_FileTable_CellDoubleClick(object sender, XPTable.Events.CellMouseEventArgs e)
		{
			// Only a double-click on the name column opens the file directly.
			if (e.Row >= 0 && e.Column == 0)
			{
				Row row = m_FileTableModel.Rows[e.Row];
				m_FileTextBox.Text = row.Cells[0].Text;
				m_OpenButton_Click(null, null);
			}
		}

		#endregion

		#region Helper methods

		private bool IsNameInFileDetailsList()
		{
			return IsNameInFileDetailsList(m_FileTextBox.Text);
		}

		/// <summary>
		/// Matches against cell 0 using the current culture, ignoring case. A null or empty name
		/// never matches, even in an empty table.
		/// </summary>
		private bool IsNameInFileDetailsList(string name)
		{
			bool isNameInFileDetailsList = false;
			foreach (Row row in m_FileTableModel.Rows)
			{
				if (string.IsNullOrEmpty(name) == false)
				{
					if (name.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase))
					{
						isNameInFileDetailsList = true;
						break;
					}
				}
			}

			return isNameInFileDetailsList;
		}

		/// <summary>
		/// Same matching as IsNameInFileDetailsList, but returns the matching row, or null when
		/// there is none.
		/// </summary>
		private Row Find(string name)
		{
			Row row = null;
			foreach (Row currentRow in m_FileTableModel.Rows)
			{
				if (string.IsNullOrEmpty(name) == false)
				{
					if (name.Equals(currentRow.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase))
					{
						row = currentRow;
						break;
					}
				}
			}
		
			return row;
		}

		/// <summary>
		/// Checks the local file system for the typed name plus ".jef". A relative name is resolved
		/// against the process's current directory.
		/// </summary>
		private bool IsExportFileNameInUse()
		{
			bool isNameInFileDetailsList = false;

			if (File.Exists(m_FileTextBox.Text + ".jef"))
				isNameInFileDetailsList = true;

			return isNameInFileDetailsList;
		}

		#endregion

		#region IDispose implementation

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components are released only on an explicit dispose, not from the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_FileNameColumn = new XPTable.Models.ImageColumn();
			this.m_DateTimeColumn = new XPTable.Models.TextColumn();
			this.m_SummaryColumn = new XPTable.Models.TextColumn();
			this.m_FileTableModel = new XPTable.Models.TableModel();
            this.m_FileTable = new XPTable.Models.Table();
			this.m_FileColumnModel = new XPTable.Models.ColumnModel();
			this.m_FileTextBox = new System.Windows.Forms.TextBox();
			this.m_FileLabel = new System.Windows.Forms.Label();
			this.m_OpenButton = new Ixmebex.UIControls.StandardButton();
			this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
			this.m_HiddenAcceptButton = new System.Windows.Forms.Button();
			this.m_HiddenCancelButton = new System.Windows.Forms.Button();
			this.m_BrowseButton = new Ixmebex.UIControls.StandardButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);

			((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).BeginInit();
			this.SuspendLayout();

			// 
			// m_FileNameColumn
			// 
			this.m_FileNameColumn.Text = "Name";
			this.m_FileNameColumn.Width = 200;

			// 
			// m_DateTimeColumn
			// 
			this.m_DateTimeColumn.Text = "Last Modified";
			this.m_DateTimeColumn.Width = 150;

			// 
			// m_SummaryColumn
			// 
			this.m_SummaryColumn.Text = "Summary";
			this.m_SummaryColumn.Width = 250;

			// 
			// m_FileTableModel
			// 
			this.m_FileTableModel.RowHeight = 20;
			this.m_FileTableModel.SelectionChanged += new XPTable.Events.SelectionEventHandler(this.m_FileTableModel_SelectionChanged);

			// 
			// m_FileTable
			// 
            this.m_FileTable.Anchor = (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                                                                  | System.Windows.Forms.AnchorStyles.Left)
                                                                  | System.Windows.Forms.AnchorStyles.Right)));
            this.m_FileTable.BackColor = System.Drawing.Color.Black;
			this.m_FileTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_FileTable.ColumnModel = this.m_FileColumnModel;
			this.m_FileTable.EnableToolTips = true;
			this.m_FileTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_FileTable.ForeColor = System.Drawing.Color.Gray;
			this.m_FileTable.FullRowSelect = true;
			this.m_FileTable.GridColor = System.Drawing.SystemColors.ControlDarkDark;
			this.m_FileTable.GridLines = XPTable.Models.GridLines.Both;
			this.m_FileTable.GridLineStyle = XPTable.Models.GridLineStyle.Dot;
			this.m_FileTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_FileTable.HideSelection = true;
			this.m_FileTable.Location = new System.Drawing.Point(0, 0);
			this.m_FileTable.Margin = new System.Windows.Forms.Padding(0);
			this.m_FileTable.Name = "m_FileTable";
			this.m_FileTable.NoItemsText = "";
			this.m_FileTable.Size = new System.Drawing.Size(613, 229);
			this.m_FileTable.SortedColumnBackColor = System.Drawing.Color.White;
			this.m_FileTable.TabIndex = 0;
			this.m_FileTable.TableModel = this.m_FileTableModel;
			this.m_FileTable.Text = "FileTable";
            this.m_FileTable.CellDoubleClick += new XPTable.Events.CellMouseEventHandler(this.m_FileTable_CellDoubleClick);

			// 
			// m_FileColumnModel
			// 
            this.m_FileColumnModel.Columns.AddRange(new XPTable.Models.Column[] {
                                                                                    this.m_FileNameColumn,
                                                                                    this.m_DateTimeColumn,
                                                                                    this.m_SummaryColumn});

			// 
			// m_FileTextBox
			// 
            this.m_FileTextBox.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                                                                  | System.Windows.Forms.AnchorStyles.Right));
            this.m_FileTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.m_FileTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.m_FileTextBox.BackColor = System.Drawing.Color.Black;
			this.m_FileTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_FileTextBox.ForeColor = System.Drawing.Color.Blue;
			this.m_FileTextBox.Location = new System.Drawing.Point(12, 274);
			this.m_FileTextBox.Name = "m_FileTextBox";
			this.m_FileTextBox.Size = new System.Drawing.Size(253, 26);
			this.m_FileTextBox.TabIndex = 1;
			this.m_FileTextBox.TextChanged += new System.EventHandler(this.m_FileTextBox_TextChanged);
			this.m_FileTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_FileTextBox_KeyDown);

			// 
			// m_FileLabel
			// 
            this.m_FileLabel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
			this.m_FileLabel.AutoSize = true;
			this.m_FileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_FileLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_FileLabel.Location = new System.Drawing.Point(9, 246);
			this.m_FileLabel.Name = "m_FileLabel";
			this.m_FileLabel.Size = new System.Drawing.Size(115, 15);
			this.m_FileLabel.TabIndex = 4;
			this.m_FileLabel.Text = "Selected File Name";

			// 
			// m_OpenButton
			// 
            this.m_OpenButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_OpenButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OpenButton.BorderWidth = 2;
            this.m_OpenButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OpenButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_OpenButton.Checked = false;
            this.m_OpenButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OpenButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OpenButton.HideImageWhenDisabled = true;
            this.m_OpenButton.HorizontalImageOverlapWithText = 1;
            this.m_OpenButton.Image = null;
            this.m_OpenButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OpenButton.InsideBorderMargin = 2;
            this.m_OpenButton.Label = "Open";
            this.m_OpenButton.Location = new System.Drawing.Point(440, 246);
            this.m_OpenButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OpenButton.Name = "m_OpenButton";
            this.m_OpenButton.PressShift = 2;
            this.m_OpenButton.Size = new System.Drawing.Size(80, 60);
            this.m_OpenButton.TabIndex = 3;
            this.m_OpenButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OpenButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OpenButton.Toggle = false;
            this.m_OpenButton.UseButtonPressedBorderColour = true;
            this.m_OpenButton.VerticalTextShift = 0;
            this.m_OpenButton.Click += new StandardButton.StandardButtonDelegate(this.m_OpenButton_Click);

			// 
			// m_CancelButton
			// 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = true;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(522, 246);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 4;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);

			// 
			// m_HiddenAcceptButton
			// 
            this.m_HiddenAcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_HiddenAcceptButton.Location = new System.Drawing.Point(452, 258);
			this.m_HiddenAcceptButton.Name = "m_HiddenAcceptButton";
			this.m_HiddenAcceptButton.Size = new System.Drawing.Size(54, 23);
			this.m_HiddenAcceptButton.TabIndex = 6;
			this.m_HiddenAcceptButton.TabStop = false;
			this.m_HiddenAcceptButton.Text = "Accept";
			this.m_HiddenAcceptButton.UseVisualStyleBackColor = true;
			this.m_HiddenAcceptButton.Click += new System.EventHandler(this.m_HiddenAcceptButton_Click);

			// 
			// m_HiddenCancelButton
			// 
            this.m_HiddenCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_HiddenCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_HiddenCancelButton.Location = new System.Drawing.Point(540, 258);
			this.m_HiddenCancelButton.Name = "m_HiddenCancelButton";
			this.m_HiddenCancelButton.Size = new System.Drawing.Size(48, 23);
			this.m_HiddenCancelButton.TabIndex = 7;
			this.m_HiddenCancelButton.TabStop = false;
			this.m_HiddenCancelButton.Text = "Cancel";
			this.m_HiddenCancelButton.UseVisualStyleBackColor = true;
			this.m_HiddenCancelButton.Click += new System.EventHandler(this.m_HiddenCancelButton_Click);

			// 
			// m_BrowseButton
			// 
            this.m_BrowseButton.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BrowseButton.BackColor = System.Drawing.Color.Transparent;
			this.m_BrowseButton.BorderWidth = 2;
			this.m_BrowseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_BrowseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_BrowseButton.Checked = false;
            this.m_BrowseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_BrowseButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_BrowseButton.HideImageWhenDisabled = true;
			this.m_BrowseButton.HorizontalImageOverlapWithText = 1;
			this.m_BrowseButton.Image = null;
			this.m_BrowseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_BrowseButton.InsideBorderMargin = 2;
			this.m_BrowseButton.Label = "Import ...";
			this.m_BrowseButton.Location = new System.Drawing.Point(279, 246);
			this.m_BrowseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_BrowseButton.Name = "m_BrowseButton";
			this.m_BrowseButton.PressShift = 2;
			this.m_BrowseButton.Size = new System.Drawing.Size(98, 60);
			this.m_BrowseButton.TabIndex = 3;
			this.m_BrowseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_BrowseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_BrowseButton.Toggle = false;
			this.m_BrowseButton.UseButtonPressedBorderColour = true;
			this.m_BrowseButton.VerticalTextShift = 0;
			this.m_BrowseButton.Click += new StandardButton.StandardButtonDelegate(this.m_BrowseButton_Click);
            this.toolTip1.SetToolTip(this.m_BrowseButton, "Import a file into this list");

			// 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 100;
            this.toolTip1.AutoPopDelay = 50000;
            this.toolTip1.InitialDelay = 100;
            this.toolTip1.ReshowDelay = 20;
            this.toolTip1.ShowAlways = true;

			// 
			// ShapeFileOpenBrowseForm
			// 
			this.AcceptButton = this.m_HiddenAcceptButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
			this.CancelButton = this.m_HiddenCancelButton;
			this.ClientSize = new System.Drawing.Size(612, 316);
			this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_BrowseButton);
			this.Controls.Add(this.m_OpenButton);
			this.Controls.Add(this.m_FileLabel);
			this.Controls.Add(this.m_FileTextBox);
			this.Controls.Add(this.m_FileTable);
			this.Controls.Add(this.m_HiddenCancelButton);
			this.Controls.Add(this.m_HiddenAcceptButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "ShapeFileOpenBrowseForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "Open";
			this.Load += new System.EventHandler(this.ShapeFileOpenBrowseForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ShapeFileOpenBrowseForm_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.m_FileTable)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
