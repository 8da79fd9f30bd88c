/*
 * Shows a delimited text file in a Windows Forms grid hosted inside a WPF dialog, lets the user
 * mark which sample field each column holds, and turns the marked grid into a list of SequenceRow
 * objects. The constructor only stores the path and makes sure an XML template file exists.
 * Window_Loaded then reads that template into the checkboxes, the qualifier combo and the saved
 * column marks, and UpdateDisplayView builds the grid. After loading, each delimiter, qualifier or
 * Other-text change rebuilds the whole grid from the file, with row 0 holding the field marks and
 * later rows the read-only file lines. Preview and import both commit the open edit, write the
 * current settings back to the template and require a fully filled sample-name column before going
 * on.
 */
using SyviRix;
using TALRARIO.Common;
using TALRARIO.Model.Sequence;
using CommonUtils;
using NorleZa.ButtonControls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using static TALRARIO.View.UserPreference;
using DataGridViewComboBoxColumn = System.Windows.Forms.DataGridViewComboBoxColumn;
using DataGridViewComboBoxDisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle;
using DataGridViewTextBoxCell = System.Windows.Forms.DataGridViewTextBoxCell;

namespace TALRARIO.View.Controls.BuildTrays
{
    /// <summary>
    /// Interaction logic for DialogImportSample.xaml
    /// </summary>
    public partial class DialogImportSample : Window
    {
        /// <summary>
        /// Path of the file to show; while it is empty, UpdateDisplayView leaves the grid
        /// untouched.
        /// </summary>
        string csvFileName = string.Empty;
        /// <summary>
        /// Last Other text that textBoxOther_TextChanged acted on; it is compared with the box text
        /// so that an empty box whose text has not changed causes no rebuild.
        /// </summary>
        string stringOtherText = string.Empty;
        List<ResultField> m_columnInfo = new List<ResultField>();
        /// <summary>
        /// Delimiter characters built by UpdateDelimiterSet before each parse; an empty array makes
        /// both splitting paths break on white space.
        /// </summary>
        private char[] charDelimeters;
        /// <summary>
        /// RemoveEmptyEntries when Consecutive is checked, otherwise None; CountMaxColumns and
        /// SplitWithQualifier both honour it, so column counting and filling agree on empty fields.
        /// </summary>
        private StringSplitOptions stringSplitOptions;
        /// <summary>
        /// The one Windows Forms grid control, kept for the dialog's life; UpdateDisplayView
        /// empties and refills its DataGridView, and AddDataGridViewToWindow puts it in a new host
        /// each time.
        /// </summary>
        UserControlGridDisplay userControlGridDisplay = new UserControlGridDisplay();
        /// <summary>
        /// Template file in the user preference folder; created from defaultTemplate when missing,
        /// read on load and rewritten before each preview or import.
        /// </summary>
        readonly string defaultsampleImportConfigPath = ACA3700DatabasePath.UserPreferenceDatabasePath + "\\DefaultSampleImport.XML";
        /// <summary>
        /// Stays false until Window_Loaded has applied the saved template and built the grid once.
        /// </summary>
        private bool flagLoaded = false;
        /// <summary>
        /// Comma-separated field codes, one per column, read from the template's ColumnDisplayOrder
        /// entry; GetSavedColumnSettings turns each code back into a mark.
        /// </summary>
        string savedColumnOrderSettings = string.Empty;

        /// <summary>
        /// Null until an import yields at least one sample; closing or cancelling the dialog leaves
        /// it null, so callers can tell an import from a cancel.
        /// </summary>
        public List<SequenceRow> SampleListToImport => this.listOfSamplesToImport;

        List<SequenceRow> listOfSamplesToImport;

        /// <summary>
        /// Field labels whose list positions serve as the codes stored in the template: 0 is the
        /// empty mark and 1 to 14 follow the order of AddColumnValue. AddColumnValue appends all
        /// fifteen entries on every rebuild and lookups take the first match, so a found position
        /// is one of the first fifteen.
        /// </summary>
        List<string> stringOfFieldvalues = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DialogImportSample"/> class.
        /// </summary>
        public DialogImportSample(string fileToImport)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because the named controls it fills are created
            // there.
            this.SetLocalizedStrings();
            // Silver at the edges fading to white in the middle gives the header bar a shaded
            // look; with the 90 degree angle on the brush the fade runs from top to bottom.
            GradientStopCollection gradientStopCollection = new GradientStopCollection
            {
                new GradientStop(Colors.Silver, 0.0),
                new GradientStop(Colors.LightGray, 0.01),
                new GradientStop(Colors.White, 0.4),
                new GradientStop(Colors.White, 0.6),
                new GradientStop(Colors.LightGray, 0.95),
                new GradientStop(Colors.Silver, 1.0),
            };

            this.grdHeader.Background = new LinearGradientBrush(gradientStopCollection, 90);
            this.txtHeader.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(42, 160, 190));

            this.txtHeader.FontSize = 17;
            this.imgClose.ImagePath = GenConfigFile.GetBitmapsPath() + "\\Close.png";
            this.imgClose.OnClick += this.imgClose_OnClick;

            // Only the path is kept here; the file is first read in Window_Loaded, after the
            // template settings are applied.
            this.csvFileName = fileToImport;

            // Makes sure the template file exists, since GetSavedParsingTemplate and
            // SaveCurrentParsingTemplate both load it without checking.
            this.CheckSavedLastTemplate();
        }

        /// <summary>
        /// This method set the localized strings to the strings in windows control 
        /// </summary>
        private void SetLocalizedStrings()
        {
            this.btnPreview.Content = LocalizedStrings.GetLocalizedString("IDS_GRAPG_PRIVIEW");
            this.btnImport.Content = LocalizedStrings.GetLocalizedString("IDS_BTN_IMPORT");

            this.txtHeader.Text = LocalizedStrings.GetLocalizedString("IDS_SMPL_IMPORT_HEADER");
            this.gbDelimiters.Header = LocalizedStrings.GetLocalizedString("IDS_DELIMITERS");
            this.checkBoxComma.Content = LocalizedStrings.GetLocalizedString("IDS_COMMA");
            this.checkBoxConsecutive.Content = LocalizedStrings.GetLocalizedString("IDS_CONSECUTIVE");
            this.checkBoxSemicolon.Content = LocalizedStrings.GetLocalizedString("IDS_SEMICOLON");
            this.checkBoxTab.Content = LocalizedStrings.GetLocalizedString("IDS_TAB");
            this.tbQualifier.Text = LocalizedStrings.GetLocalizedString("IDS_QUALIFIER");
            this.checkBoxSpace.Content = LocalizedStrings.GetLocalizedString("IDS_SPACE");
            this.checkBoxOther.Content = LocalizedStrings.GetLocalizedString("IDS_OTHER");
        }

        /// <summary>
        /// Writes defaultTemplate to the template path when no file is there; an existing file,
        /// even one with different keys, is left as it is.
        /// </summary>
        private void CheckSavedLastTemplate()
        {
            if(!File.Exists(this.defaultsampleImportConfigPath))
            {
                File.WriteAllText(this.defaultsampleImportConfigPath, this.defaultTemplate);
            }
        }

        /// <summary>
        /// Copies the current delimiter checkboxes, Other text, qualifier index and column marks
        /// into the matching add elements of the template file and saves it. Only elements already
        /// in the file are updated; a key missing from the file is not added.
        /// </summary>
        private void SaveCurrentParsingTemplate()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(this.defaultsampleImportConfigPath);

            foreach (XmlNode node in doc.SelectNodes("/SampleLIMSImportTemplate/add"))
            {
                switch (node.Attributes["key"].Value)
                {
                    case "UseComma":
                        // IsChecked is a nullable bool; Convert.ToInt32 gives 1 for true and 0 for
                        // false or null, the same "1"/"0" form that GetSavedParsingTemplate tests
                        // for.
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxComma.IsChecked).ToString();
                        break;
                    case "UseTab":
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxTab.IsChecked).ToString();
                        break;
                    case "UseSpace":
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxSpace.IsChecked).ToString();
                        break;
                    case "UseOther":
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxOther.IsChecked).ToString();
                        break;
                    case "UseSemicolon":
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxSemicolon.IsChecked).ToString();
                        break;
                    case "UseConsecutive":
                        node.Attributes["value"].Value = Convert.ToInt32(this.checkBoxConsecutive.IsChecked).ToString();
                        break;
                    case "OtherValue":
                        node.Attributes["value"].Value = this.textBoxOther.Text;
                        break;
                    case "TextQualifier":
                        // Stored as the raw index: 0 is double quote, 1 is single quote and
                        // anything else is no qualifier, as read back by UpdateDisplayView.
                        node.Attributes["value"].Value = this.comboBoxTextQualifier.SelectedIndex.ToString();
                        break;
                    case "ColumnDisplayOrder":
                        // Relies on the callers having committed the open edit first, or the last
                        // combo choice would be missing from the saved order.
                        node.Attributes["value"].Value = this.GetMarkedColumnsOrder();
                        break;
                    default:
                        break;
                }
            }

            doc.Save(this.defaultsampleImportConfigPath);
        }

        /// <summary>
        /// Encodes the mark of each column as its position in stringOfFieldvalues, each followed by
        /// a comma. For example, with the sample name mark on column 0, no mark on column 1 and the
        /// cup mark on column 2, the result is "3,0,1,". With no columns the result is empty.
        /// </summary>
        private string GetMarkedColumnsOrder()
        {
            string columnFieldOrder = string.Empty;

            for (int i = 0; i < this.userControlGridDisplay.dataGridViewSamples.Columns.Count; i++)
            {
                if (this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value != null)
                {
                    // Takes the first entry that begins with the mark text; a mark found in no
                    // entry stores -1, which GetSavedColumnSettings later reads as no mark.
                    int foundIndexValue = this.stringOfFieldvalues.FindIndex(x => x.StartsWith(this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value.ToString()));
                    columnFieldOrder += foundIndexValue.ToString() + ",";
                }
                else
                {
                    // An unset cell is stored as code 0, the same code as an empty mark.
                    columnFieldOrder += 0.ToString() + ",";
                }
            }

            return columnFieldOrder;
        }

        /// <summary>
        /// Reads every add element of the template into a key/value map and applies it to the
        /// controls. Each key is looked up with First, so a template lacking one of these keys
        /// makes the load throw, and duplicate keys make ToDictionary throw. Only the exact text
        /// "1" counts as checked.
        /// </summary>
        private void GetSavedParsingTemplate()
        {
            XDocument doc = XDocument.Load(this.defaultsampleImportConfigPath);

            Dictionary<string, string> dictAppSettings = (from x in doc.Root.Elements()
                                                          let key = (string)x.Attribute("key")
                                                          let value = (string)x.Attribute("value")
                                                          select new { key, value }).ToDictionary(x => x.key, x => x.value);

            this.checkBoxComma.IsChecked = dictAppSettings.Where(x => x.Key == "UseComma").First().Value == "1" ? true : false;
            this.checkBoxConsecutive.IsChecked = dictAppSettings.Where(x => x.Key == "UseConsecutive").First().Value == "1" ? true : false;
            this.checkBoxOther.IsChecked = dictAppSettings.Where(x => x.Key == "UseOther").First().Value == "1" ? true : false;
            this.checkBoxSemicolon.IsChecked = dictAppSettings.Where(x => x.Key == "UseSemicolon").First().Value == "1" ? true : false;
            this.checkBoxSpace.IsChecked = dictAppSettings.Where(x => x.Key == "UseSpace").First().Value == "1" ? true : false;
            this.checkBoxTab.IsChecked = dictAppSettings.Where(x => x.Key == "UseTab").First().Value == "1" ? true : false;
            // The saved Other text is applied only when Other is checked; otherwise the box keeps
            // its current text.
            if (this.checkBoxOther.IsChecked.GetValueOrDefault())
            {
                this.textBoxOther.Text = dictAppSettings.Where(x => x.Key == "OtherValue").First().Value;
            }

            // The value must be an integer string, or Convert.ToInt32 throws. The qualifier
            // handler is not attached yet when this runs, so setting the index here starts no
            // rebuild.
            this.comboBoxTextQualifier.SelectedIndex = Convert.ToInt32(dictAppSettings.Where(x => x.Key == "TextQualifier").First().Value);

            // Kept for GetSavedColumnSettings, which applies it when UpdateDisplayView fills row
            // 0.
            this.savedColumnOrderSettings = dictAppSettings.Where(x => x.Key == "ColumnDisplayOrder").First().Value;
        }

        List<string> listOfSampleFields = new List<string>();

        /// <summary>
        /// Contents of a new template file: comma as the only delimiter, double quote as qualifier
        /// (index 0), no Other character and no column marks. Its keys are the ones
        /// GetSavedParsingTemplate requires.
        /// </summary>
        string defaultTemplate = @"<?xml version=""1.0"" encoding=""utf-8""?>
                                    <SampleLIMSImportTemplate>
                                      <add key = ""UseComma"" value=""1"" />
                                      <add key = ""UseTab"" value=""0"" />
                                      <add key = ""UseSpace"" value=""0"" />
                                      <add key = ""UseSemicolon"" value=""0"" />
                                      <add key = ""UseOther"" value=""0"" />
                                      <add key = ""OtherValue"" value="""" />
                                      <add key = ""UseConsecutive"" value=""0"" />
                                      <add key = ""TextQualifier"" value=""0"" />
                                      <add key = ""ColumnDisplayOrder"" value="""" />
                                    </SampleLIMSImportTemplate>";

        /// <summary>
        /// Maps the saved code for one column back to the localized mark text, using the same order
        /// as AddColumnValue. A column past the end of the saved list, an empty entry, code 0 or an
        /// unknown code such as -1 all give an empty mark. With "3,0,1," column 0 gets the sample
        /// name label, column 2 the cup label, and column 1 and the empty piece after the last
        /// comma get nothing.
        /// </summary>
        private string GetSavedColumnSettings(int ColumnIndex)
        {
            string[] splittedArray = this.savedColumnOrderSettings.Split(',');
            if (ColumnIndex < splittedArray.Length)
            {
                if (!string.IsNullOrEmpty(splittedArray[ColumnIndex]))
                {
                    // Each non-empty entry must parse as an integer; Convert.ToInt32 throws a
                    // FormatException on other text.
                    switch (Convert.ToInt32(splittedArray[ColumnIndex]))
                    {
                        case 0:
                            return string.Empty;
                        case 1:
                            return LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP").Trim();
                        case 2:
                            return LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID").Trim();
                        case 3:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM").Trim();
                        case 4:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO").Trim();
                        case 5:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP").Trim();
                        case 6:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL").Trim();
                        case 7:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL").Trim();
                        case 8:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_VIAL").Trim();
                        case 9:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID").Trim();
                        case 10:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID").Trim();
                        case 11:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1").Trim();
                        case 12:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2").Trim();
                        case 13:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT").Trim();
                        case 14:
                            return LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT").Trim();
                        default:
                            break;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// load routine
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid is sized from the group box's ActualHeight and ActualWidth, which are only
            // set once layout has run, so this happens in Loaded rather than in the constructor;
            // 15 is taken off the width.
            this.userControlGridDisplay.Height = (int)this.gbFileContent.ActualHeight;
            this.userControlGridDisplay.Width = (int)this.gbFileContent.ActualWidth - 15;

            // Must come before UpdateDisplayView, because it sets the delimiter checkboxes, the
            // qualifier index and the saved column marks that the first build reads.
            this.GetSavedParsingTemplate();

            this.UpdateDisplayView();

            // Set only after the first build, so later checkbox changes rebuild the grid while the
            // ones made while applying the template do not.
            this.flagLoaded = true;
            // Attached after the first build so the SelectedIndex set from the template does not
            // start an extra rebuild.
            this.comboBoxTextQualifier.SelectionChanged += this.ComboBoxTextQualifier_SelectionChanged;
            this.userControlGridDisplay.dataGridViewSamples.BeginEdit(true);
        }

        private void ComboBoxTextQualifier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new qualifier changes how every line splits, so the whole grid is rebuilt.
            this.UpdateDisplayView();
        }

        /// <summary>
        /// This method adds a windows form grid control to the window using Windows Form Integration
        /// </summary>
        private void AddDataGridViewToWindow()
        {
            // Removes everything in the panel, including the host added by an earlier rebuild,
            // before adding a new host for the same grid control.
            this.GridFileContent.Children.Clear();

            System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();

            this.userControlGridDisplay.BackColor = System.Drawing.Color.White;
            this.userControlGridDisplay.dataGridViewSamples.BackgroundColor = System.Drawing.Color.White;
            host.Child = this.userControlGridDisplay;
            this.GridFileContent.Children.Add(host);

            // Watches for the grid's combo editor so that ComboBox_SelectedIndexChanged can check
            // each new mark for duplicates.
            this.userControlGridDisplay.dataGridViewSamples.EditingControlShowing += this.dataGridViewSamples_EditingControlShowing;
            this.userControlGridDisplay.dataGridViewSamples.BeginEdit(true);

            // From the first rebuild on, every size change snaps the window height back to 570, so
            // in practice only the width can change.
            this.SizeChanged += this.Window_SizeChanged;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Height = 570;
        }

        private void dataGridViewSamples_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is System.Windows.Forms.ComboBox)
            {
                System.Windows.Forms.ComboBox comboField = e.Control as System.Windows.Forms.ComboBox;

                // The grid reuses its editing control, so the handler is removed before it is
                // added to keep a single subscription on the same ComboBox.
                comboField.SelectedIndexChanged -= this.ComboBox_SelectedIndexChanged;
                comboField.SelectedIndexChanged += this.ComboBox_SelectedIndexChanged;
            }
        }

        /// <summary>
        /// Refuses a mark that another column already has. When the chosen text is found in row 0
        /// of a column that holds none of the selected cells, it shows a message and clears the
        /// combo text. Empty text and the comment mark skip the check, so several columns may carry
        /// the comment mark.
        /// </summary>
        private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ComboBox comboBox = sender as System.Windows.Forms.ComboBox;
            if (comboBox != null)
            {
                if(comboBox.Text != string.Empty 
                    && comboBox.Text != LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT").Trim() 
                    && comboBox.Text != string.Empty)
                {
                    int columnIndex = this.FindFieldAlreadyMarked(comboBox.Text);
                    if (columnIndex >= 0)
                    {
                        // A hit in a column that holds a selected cell means the column being
                        // edited is choosing its own mark again, which is allowed.
                        if (!this.IsSameColumnSelected(columnIndex))
                        {
                            GenUtil.ShowInformation("'" + comboBox.Text + LocalizedStrings.GetLocalizedString("MSG_COL_ALREADY_MARKED"));
                            comboBox.Text = string.Empty;
                            return;
                        }
                    }                    
                }                
            }
        }

        /// <summary>
        /// True when any currently selected cell lies in the given column; false when nothing is
        /// selected.
        /// </summary>
        private bool IsSameColumnSelected(int usedColumnIndex)
        {
            if (this.userControlGridDisplay.dataGridViewSamples.SelectedCells != null && this.userControlGridDisplay.dataGridViewSamples.SelectedCells.Count > 0)
            {
                for (int i = 0; i < userControlGridDisplay.dataGridViewSamples.SelectedCells.Count; i++)
                {
                    if (this.userControlGridDisplay.dataGridViewSamples.SelectedCells[i].ColumnIndex == usedColumnIndex)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the first column whose row 0 value equals the text exactly, or -1
        /// when no column has it; unset cells are skipped.
        /// </summary>
        private int FindFieldAlreadyMarked(string fieldName)
        {
            int indexColumn = -1;

            for (int i = 0; i < userControlGridDisplay.dataGridViewSamples.Columns.Count; i++)
            {
                if (this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value != null)
                {
                    if (this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value.ToString() == fieldName)
                    {
                        indexColumn = i;
                        break;
                    }
                }
            }

            return indexColumn;

        }

        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            // Checkbox changes rebuild the grid only once flagLoaded is set, so the values applied
            // from the template do not each trigger a rebuild.
            if (this.flagLoaded)
            {
                this.UpdateDisplayView();
            }
        }

        private void textBoxOther_TextChanged(object sender, EventArgs e)
        {
            // Acts when the box holds text, or when it has just been cleared after holding text;
            // an empty box that was already empty does nothing. Any Other text checks the Other
            // box, and the grid is rebuilt with the new character.
            if (!string.IsNullOrEmpty(this.textBoxOther.Text) || this.textBoxOther.Text != this.stringOtherText)
            {
                this.stringOtherText = this.textBoxOther.Text;
                this.checkBoxOther.IsChecked = true;
                this.UpdateDisplayView();
            }
        }

        /// <summary>
        /// Appends the empty mark and the fourteen field labels in the order that defines the
        /// stored codes 0 to 14; the switch in GetSavedColumnSettings follows the same order. It
        /// adds to the list without clearing it first.
        /// </summary>
        private void AddColumnValue()
        {
            this.stringOfFieldvalues.Add("");
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_VIAL").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT").Trim());
            this.stringOfFieldvalues.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT").Trim());
        }

        /// <summary>
        /// This method creates a combo box column that contains fields to be displayed in the windows form datagridview
        /// </summary>
        /// <param name="dataGridViewComboBoxColumn">the combo box field, will be filled with values</param>
        private void PopulateFieldCombo(out DataGridViewComboBoxColumn dataGridViewComboBoxColumn)
        {
            // The combo lists the same fifteen labels but places sample ID after batch ID; this
            // display order does not affect the stored codes, which come from stringOfFieldvalues.
            // Each label is trimmed the same way as in AddColumnValue and the checks, so text
            // comparisons between them match.
            dataGridViewComboBoxColumn = new DataGridViewComboBoxColumn();
            dataGridViewComboBoxColumn.Items.Add("");
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USRPREF_CUP").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_REPNO").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_TYP").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_MDIL").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_ADIL").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_VIAL").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_LIMSID").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_BATCHID").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USRPREF_SPLID").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR1").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_USR2").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_WT").Trim());
            dataGridViewComboBoxColumn.Items.Add(LocalizedStrings.GetLocalizedString("IDS_USERPREF_COMMENT").Trim());
        }

        /// <summary>
        /// UpdateDisplayView This method reads the selected file and populates a datagridview showing the parsed lines of the file
        /// </summary>
        private void UpdateDisplayView()
        {
            // Each call rebuilds from scratch: it clears the grid, recomputes the delimiters,
            // rereads the file, makes one combo column per field of the widest line, adds the mark
            // row and the data rows, restores the saved marks and fills in the fields. Nothing
            // happens while no file path is set.
            if (!string.IsNullOrEmpty(this.csvFileName))
            {
                // DataSource is cleared before the rows and columns because the rows of a
                // data-bound grid cannot be cleared directly.
                this.userControlGridDisplay.dataGridViewSamples.DataSource = null;
                this.userControlGridDisplay.dataGridViewSamples.Rows.Clear();
                this.userControlGridDisplay.dataGridViewSamples.Columns.Clear();

                // Cell selection lets IsSameColumnSelected find the edited column from
                // SelectedCells.
                this.userControlGridDisplay.dataGridViewSamples.SelectionMode = DataGridViewSelectionMode.CellSelect;
                this.userControlGridDisplay.dataGridViewSamples.ColumnHeadersVisible = false;
                // Must run before the file is split, because CountMaxColumns and
                // SplitWithQualifier read charDelimeters and stringSplitOptions.
                this.UpdateDelimiterSet();

                // The whole file is read again on each rebuild, using the system's default
                // encoding.
                var fileContentLines = File.ReadAllLines(this.csvFileName, Encoding.Default);

                this.userControlGridDisplay.dataGridViewSamples.RowHeadersVisible = false;

                // The column count is the largest number of pieces any line gives with a plain
                // split that ignores the qualifier. For the lines "a,b", "" and "c" with comma
                // only, the counts are 2, 1 and 1, so two columns are made.
                for (int i = 0; i < this.CountMaxColumns(fileContentLines, this.charDelimeters); i++)
                {
                    DataGridViewComboBoxColumn cbcUserPrefColumnType;
                    this.PopulateFieldCombo(out cbcUserPrefColumnType);

                    cbcUserPrefColumnType.AutoComplete = true;
                    cbcUserPrefColumnType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    cbcUserPrefColumnType.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                    cbcUserPrefColumnType.FlatStyle = FlatStyle.Standard;
                    this.userControlGridDisplay.dataGridViewSamples.Columns.Add(cbcUserPrefColumnType);
                }

                // Runs on every rebuild, appending another fifteen labels.
                this.AddColumnValue();

                this.userControlGridDisplay.dataGridViewSamples.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
                this.userControlGridDisplay.dataGridViewSamples.AllowUserToResizeRows = false;

                // Adds the mark row and a row for each line of the file that is not empty
                int lineCount = fileContentLines.Count(lineContent => !string.IsNullOrEmpty(lineContent));
                for (int i = 0; i < lineCount + 1; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(this.userControlGridDisplay.dataGridViewSamples);
                    this.userControlGridDisplay.dataGridViewSamples.Rows.Add(row);
                }

                System.Drawing.FontFamily columnHeaderFamily = new System.Drawing.FontFamily("Arial");

                for (int i = 0; i < this.userControlGridDisplay.dataGridViewSamples.ColumnCount; i++)
                {
                    // Row 0 is the mark row, set in bold Arial 8 to stand apart from the data,
                    // with each column's saved mark restored.
                    this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Style.Font = new Font(columnHeaderFamily, 8, System.Drawing.FontStyle.Bold);
                    this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value = this.GetSavedColumnSettings(i);
                }

                // Freezing keeps the mark row in view while the data rows scroll.
                this.userControlGridDisplay.dataGridViewSamples.Rows[0].Frozen = true;

                // Replaces the data cells below the field row with read-only text cells
                for (int i = 1; i < lineCount + 1; i++)
                {
                    for (int j = 0; j < this.userControlGridDisplay.dataGridViewSamples.ColumnCount; j++)
                    {
                        this.userControlGridDisplay.dataGridViewSamples[j, i] = new DataGridViewTextBoxCell();
                        this.userControlGridDisplay.dataGridViewSamples[j, i].ReadOnly = true;
                    }
                }

                // Row 0 is the mark row, so file data starts at row 1.
                int lineCounter = 1;
                string line = string.Empty;

                foreach (string lineContent in fileContentLines)
                {
                    line = lineContent;

                    // The qualifier characters are dropped while splitting, and a delimiter
                    // between them stays part of the field. Index 2, none, splits the line as it is.
                    char qualifier = '\0';
                    switch (this.comboBoxTextQualifier.SelectedIndex)
                    {
                        case 0:
                            qualifier = '"';
                            break;
                        case 1:
                            qualifier = '\'';
                            break;
                        default:
                            break;
                    }

                    // Splits the line and puts each column field in each respective column
                    string[] splitValue = this.SplitWithQualifier(line, qualifier);

                    // Empty lines do not advance lineCounter and have no row, so the data rows
                    // follow each other without gaps or blank rows.
                    if (!string.IsNullOrEmpty(line))
                    {
                        int removeHeaderFlag = 0;
                        foreach (string item in splitValue)
                        {
                            // Fields go into the columns from left to right. For the lines "a,b"
                            // and "c", row 1 gets a and b, and row 2 gets c in its first column
                            // with the other cell left empty.
                            this.userControlGridDisplay.dataGridViewSamples.Rows[lineCounter].Cells[removeHeaderFlag].Value = item;
                            removeHeaderFlag++;
                        }

                        ++lineCounter;
                    }
                }

                this.AddDataGridViewToWindow();
            }
        }

        /// <summary>
        /// Returns the largest number of pieces any line gives with String.Split under the current
        /// delimiters and split option. With None, an empty line still counts as one piece; an
        /// empty file gives 0 columns.
        /// </summary>
        private int CountMaxColumns(string[] fileContentLines, char[] charDelimetersLocal)
        {
            string[] splitedValue;
            int maxCount = 0;
            foreach (string content in fileContentLines)
            {
                splitedValue = content.Split(charDelimetersLocal, this.stringSplitOptions);
                if (splitedValue.Length > maxCount)
                {
                    maxCount = splitedValue.Length;
                }
            }

            return maxCount;
        }

        /// <summary>
        /// Splits one line into fields, treating delimiters inside a pair of qualifier characters
        /// as text, and falls back to String.Split when there is no qualifier. For the line "a,b",c
        /// with comma and double quote, the result is a,b and c.
        /// </summary>
        private string[] SplitWithQualifier(string text, char qualifier)
        {
            if (qualifier == '\0')
            {
                return text.Split(this.charDelimeters, this.stringSplitOptions);
            }

            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQualifier = false;
            foreach (char c in text)
            {
                // An empty delimiter set means white space, matching how String.Split treats an
                // empty separator array in the no-qualifier path.
                bool isDelimiter = this.charDelimeters.Length == 0 ? char.IsWhiteSpace(c) : Array.IndexOf(this.charDelimeters, c) >= 0;
                // Every qualifier character flips the in-quote state and is dropped, so doubled
                // qualifiers vanish as well: "say ""hi""" becomes say hi. A missing closing
                // qualifier keeps the rest of the line in one field.
                if (c == qualifier)
                {
                    inQualifier = !inQualifier;
                }
                else if (!inQualifier && isDelimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            // The last field has no delimiter after it, so it is added here; a line ending in a
            // delimiter therefore yields a trailing empty field, and an empty line yields one
            // empty field.
            fields.Add(field.ToString());
            // Mirrors RemoveEmptyEntries from the plain path, so Consecutive drops empty fields in
            // both modes, including a field that held only a qualifier pair.
            if (this.stringSplitOptions == StringSplitOptions.RemoveEmptyEntries)
            {
                fields.RemoveAll(x => x.Length == 0);
            }

            return fields.ToArray();
        }

        /// <summary>
        /// Builds charDelimeters from the checked boxes in the order comma, tab, space, semicolon,
        /// Other, and picks the split option from Consecutive. With no box checked the array is
        /// empty and both split paths break on white space.
        /// </summary>
        private void UpdateDelimiterSet()
        {
            List<char> delimitersList = new List<char>();

            if (this.checkBoxComma.IsChecked.GetValueOrDefault())
            {
                delimitersList.Add(',');
            }

            if (this.checkBoxTab.IsChecked.GetValueOrDefault())
            {
                delimitersList.Add('\t');
            }

            if (this.checkBoxSpace.IsChecked.GetValueOrDefault())
            {
                delimitersList.Add(' ');
            }

            if (this.checkBoxSemicolon.IsChecked.GetValueOrDefault())
            {
                delimitersList.Add(';');
            }

            if (this.checkBoxOther.IsChecked.GetValueOrDefault() && !string.IsNullOrEmpty(this.textBoxOther.Text))
            {
                // Only the first character of the Other text is used, so an Other text of "||"
                // splits on a single |; an empty Other text adds nothing even when Other is
                // checked.
                delimitersList.Add(this.textBoxOther.Text[0]);
            }

            int counter = 0;
            // A fresh array is made on each call, so the delimiter set always matches the current
            // boxes.
            this.charDelimeters = new char[delimitersList.Count];

            foreach (char character in delimitersList)
            {
                this.charDelimeters[counter] = character;
                ++counter;
            }

            // Consecutive merges runs of delimiters: a,,b gives a and b instead of a, an empty
            // field and b, which moves every later field one column to the left.
            if (this.checkBoxConsecutive.IsChecked.GetValueOrDefault())
            {
                this.stringSplitOptions = StringSplitOptions.RemoveEmptyEntries;
            }
            else
            {
                this.stringSplitOptions = StringSplitOptions.None;
            }
        }

        /// <summary>
        /// Closes window
        /// </summary>
        private void imgClose_OnClick(object sender)
        {
            this.Close();
        }

        /// <summary>
        /// Closes window
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method loads the SampleImportPreviewWindow that
        /// displays the fields that are linked to samples, so that
        /// the user can see if the field is as intended
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // Commits the combo being edited so that its choice is in row 0 before the template is
            // saved and the marks are checked.
            this.userControlGridDisplay.dataGridViewSamples.CommitEdit(DataGridViewDataErrorContexts.CurrentCellChange);
            // Saved before validation, so the settings persist even when the preview is refused.
            this.SaveCurrentParsingTemplate();
            if (this.IsSampleNameMarked())
            {
                // The preview gets the live grid and the file name without extension, and opens
                // modally, centred on this dialog.
                WindowImportSamplePreview samplePreview = new WindowImportSamplePreview(this.userControlGridDisplay.dataGridViewSamples, Path.GetFileNameWithoutExtension(this.csvFileName))
                {
                    Owner = System.Windows.Window.GetWindow(this),
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                };

                samplePreview.ShowDialog();
            }
            else
            {
                GenUtil.ShowErrorMessage(this, LocalizedStrings.GetLocalizedString("MSG_SMPL_NOT_MARKED"));
            }
        }

        private bool IsSampleNameMarked()
        {
            // Looks for the first column marked with the sample name label; returns false when no
            // column carries it.
            for (int i = 0; i < this.userControlGridDisplay.dataGridViewSamples.Columns.Count; i++)
            {
                if (this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value != null)
                {
                    if (this.userControlGridDisplay.dataGridViewSamples.Rows[0].Cells[i].Value.ToString() == LocalizedStrings.GetLocalizedString("IDS_USERPREF_SPLNM").Trim())
                    {
                        // The first column marked as sample name decides the result. Every data
                        // row below the mark row must have a non-empty value in that column, or
                        // both preview and import are refused. The grid's new-row line after the
                        // file's rows is not a data row.
                        for (int j = 1; j < this.userControlGridDisplay.dataGridViewSamples.RowCount; j++)
                        {
                            if (this.userControlGridDisplay.dataGridViewSamples.Rows[j].IsNewRow)
                            {
                                continue;
                            }

                            if(this.userControlGridDisplay.dataGridViewSamples.Rows[j].Cells[i].Value == null || 
                                string.IsNullOrEmpty(this.userControlGridDisplay.dataGridViewSamples.Rows[j].Cells[i].Value.ToString()))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// This method import the selected csv file, and make the data available for export
        /// to the sample manager and adds them automatically to the list of samples
        /// </summary>
        private void btnSaveFile_Click(object sender, RoutedEventArgs e)
        {
            // Same commit-then-save order as btnPreview_Click, so the import reads the final marks
            // and the template keeps them even if the import is refused.
            this.userControlGridDisplay.dataGridViewSamples.CommitEdit(DataGridViewDataErrorContexts.CurrentCellChange);
            this.SaveCurrentParsingTemplate();
            if (this.IsSampleNameMarked())
            {
                // Declining the confirmation leaves the dialog open and SampleListToImport
                // unchanged.
                if (GenUtil.ShowConfirmationMessage(LocalizedStrings.GetLocalizedString("MSG_CONFIRM_IMPORT")) == MessageBoxResult.Yes)
                {
                    // The helper reads the marks and data rows straight from the grid.
                    SampleImportHelper sampleImportHelper = new SampleImportHelper(this.userControlGridDisplay.dataGridViewSamples);

                    this.listOfSamplesToImport = sampleImportHelper.GetSampleListToImport();

                    // A non-empty list closes the dialog and stays readable through
                    // SampleListToImport.
                    if (this.listOfSamplesToImport.Count > 0)
                    {
                        this.Close();
                    }
                    else
                    {
                        // An empty result is reset to null so the caller never sees a zero-length
                        // import, and the dialog stays open for another try.
                        this.listOfSamplesToImport = null;

                        GenUtil.ShowErrorMessage(this, LocalizedStrings.GetLocalizedString("MSG_IMPORT_ERROR"));
                    }
                }
            }
            else
            {
                GenUtil.ShowErrorMessage(this, LocalizedStrings.GetLocalizedString("MSG_SMPL_NOT_MARKED"));
            }
        }

        /// <summary>
        /// Event handler for form mouse icon action, closes the window
        /// </summary>
        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void grdHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the button state is checked
            // first; dragging the header then moves the window.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
