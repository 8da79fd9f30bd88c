// The file browsing dialogs and types that the file dialogs (FileOpenBrowseForm,
// ShapeFileOpenBrowseForm and FileOpenSaveForm) use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using XPTable.Models;

namespace Ixmebex.UIControls
{
    public enum FileOpenSaveEnum { eFileOpen, eFileSave, eFileImport, eFileExport }

    public enum BrowseMode { Copy, ImportFile }

    /// <summary>How the browse form's cancel button shows: always as Close, or only after the user has done something.</summary>
    public enum CancelButtonLook { Close, OnlyShowAfterInteraction }

    /// <summary>Sends a local file to where the job files are kept.</summary>
    public interface IFileTransfer
    {
        /// <summary>Sends sourceFile; destinationName (name and extension) renames it, null keeps its name.</summary>
        void SendFile(string sourceFile, string destinationName);
    }

    /// <summary>Length units of the coordinates held in a shape file.</summary>
    public enum UnitValue { Metres, Feet, USSurveyFeet, csvFile }

    public static class DisplayUnits
    {
        /// <summary>The short text for the units (used in file names).</summary>
        public static string ConvertUnitValueToString(UnitValue unitValue)
        {
            switch (unitValue)
            {
                case UnitValue.Metres: return "m";
                case UnitValue.Feet: return "ft";
                case UnitValue.USSurveyFeet: return "usft";
                default: return "csv";
            }
        }
    }

    /// <summary>Orders file table cells by the DateTime in their Data (then by their text).</summary>
    public class DateTextComparer : IComparer
    {
        public DateTextComparer(TableModel tableModel, int column, SortOrder sortOrder) { }

        public int Compare(object a, object b)
        {
            Cell ca = a as Cell, cb = b as Cell;
            if (ca?.Data is DateTime && cb?.Data is DateTime)
            {
                return ((DateTime)ca.Data).CompareTo((DateTime)cb.Data);
            }
            return string.Compare(ca?.Text, cb?.Text, StringComparison.CurrentCulture);
        }
    }

    /// <summary>
    /// Browses the folders of this machine and returns the chosen files (SelectedFiles) with
    /// DialogResult.OK. Only files with one of ExtensionsOfInterest are listed (all when null);
    /// double-clicking a folder opens it, double-clicking a file accepts it.
    /// </summary>
    public class FileBrowseForm : BaseForm
    {
        private readonly TextBox m_FolderTextBox = new TextBox();
        private readonly ListBox m_FileList = new ListBox();
        private readonly FlowLayoutPanel m_ButtonPanel = new FlowLayoutPanel();
        private readonly Button m_AcceptButton = new Button();
        private readonly Button m_CancelButton = new Button();
        private readonly Button m_CopyButton = new Button();
        private readonly Button m_PasteButton = new Button();
        private string m_CurrentFolder;
        private CancelButtonLook m_CancelButtonLook = CancelButtonLook.Close;

        public FileBrowseForm()
        {
            Text = "Browse";
            Size = new Size(640, 480);
            m_FolderTextBox.Dock = DockStyle.Top;
            m_FolderTextBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) CurrentFolder = m_FolderTextBox.Text; };
            m_FileList.Dock = DockStyle.Fill;
            m_FileList.IntegralHeight = false;
            m_FileList.DoubleClick += m_FileList_DoubleClick;
            m_FileList.SelectedIndexChanged += (s, e) => OnInteraction();
            m_ButtonPanel.Dock = DockStyle.Bottom;
            m_ButtonPanel.FlowDirection = FlowDirection.RightToLeft;
            m_ButtonPanel.Height = 36;
            m_AcceptButton.Text = "OK";
            m_AcceptButton.Click += (s, e) => Accept();
            m_CancelButton.Text = "Close";
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CopyButton.Text = "Copy";
            m_PasteButton.Text = "Paste";
            m_ButtonPanel.Controls.AddRange(new Control[] { m_CancelButton, m_AcceptButton, m_PasteButton, m_CopyButton });
            Controls.Add(m_FileList);
            Controls.Add(m_FolderTextBox);
            Controls.Add(m_ButtonPanel);
            CancelButton = m_CancelButton;
        }

        public BrowseMode Mode { get; set; }
        public bool ShowAcceptButton { get { return m_AcceptButton.Visible; } set { m_AcceptButton.Visible = value; } }
        public bool ShowCopyPasteButtons { get { return m_CopyButton.Visible; } set { m_CopyButton.Visible = m_PasteButton.Visible = value; } }
        public List<string> ExtensionsOfInterest { get; set; }
        public bool AllowMultiSelect
        {
            get { return m_FileList.SelectionMode == SelectionMode.MultiExtended; }
            set { m_FileList.SelectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; }
        }

        public CancelButtonLook CancelButtonLook
        {
            get { return m_CancelButtonLook; }
            set
            {
                m_CancelButtonLook = value;
                m_CancelButton.Text = value == CancelButtonLook.Close ? "Close" : "Cancel";
                m_CancelButton.Visible = value == CancelButtonLook.Close;
            }
        }

        /// <summary>The full paths of the chosen files once the form returns OK.</summary>
        public List<string> SelectedFiles { get; private set; } = new List<string>();

        /// <summary>The folder listed; the user's documents folder at first.</summary>
        public string CurrentFolder
        {
            get { return m_CurrentFolder ?? Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
            set
            {
                if (Directory.Exists(value))
                {
                    m_CurrentFolder = Path.GetFullPath(value);
                    FillList();
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            FillList();
        }

        /// <summary>Lists the parent folder, the sub-folders and the files of interest of CurrentFolder.</summary>
        private void FillList()
        {
            m_FolderTextBox.Text = CurrentFolder;
            m_FileList.BeginUpdate();
            m_FileList.Items.Clear();
            DirectoryInfo folder = new DirectoryInfo(CurrentFolder);
            if (folder.Parent != null)
            {
                m_FileList.Items.Add(new BrowseEntry(folder.Parent.FullName, "[..]", true));
            }
            try
            {
                foreach (DirectoryInfo sub in folder.GetDirectories().OrderBy(d => d.Name))
                {
                    m_FileList.Items.Add(new BrowseEntry(sub.FullName, "[" + sub.Name + "]", true));
                }
                foreach (FileInfo file in folder.GetFiles().Where(IsOfInterest).OrderBy(f => f.Name))
                {
                    m_FileList.Items.Add(new BrowseEntry(file.FullName, file.Name, false));
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            m_FileList.EndUpdate();
        }

        private bool IsOfInterest(FileInfo file)
        {
            return ExtensionsOfInterest == null || ExtensionsOfInterest.Count == 0
                || ExtensionsOfInterest.Any(ext => string.Equals(NormaliseExtension(ext), file.Extension, StringComparison.OrdinalIgnoreCase));
        }

        private static string NormaliseExtension(string ext)
        {
            ext = (ext ?? string.Empty).Trim().TrimStart('*');
            return ext.StartsWith(".") ? ext : "." + ext;
        }

        private void m_FileList_DoubleClick(object sender, EventArgs e)
        {
            BrowseEntry entry = m_FileList.SelectedItem as BrowseEntry;
            if (entry == null)
            {
                return;
            }
            if (entry.IsFolder)
            {
                CurrentFolder = entry.Path;
            }
            else
            {
                Accept();
            }
        }

        /// <summary>Returns the selected files with OK; nothing happens when no file is selected.</summary>
        public void Accept()
        {
            List<string> files = m_FileList.SelectedItems.Cast<BrowseEntry>().Where(b => !b.IsFolder).Select(b => b.Path).ToList();
            if (files.Count == 0)
            {
                return;
            }
            SelectedFiles = files;
            DialogResult = DialogResult.OK;
            if (!Modal)
            {
                Close();
            }
        }

        protected virtual void OnInteraction()
        {
            if (m_CancelButtonLook == CancelButtonLook.OnlyShowAfterInteraction)
            {
                m_CancelButton.Visible = true;
            }
        }

        private class BrowseEntry
        {
            public BrowseEntry(string path, string text, bool isFolder)
            {
                Path = path;
                Text = text;
                IsFolder = isFolder;
            }

            public string Path { get; }
            public string Text { get; }
            public bool IsFolder { get; }

            public override string ToString()
            {
                return Text;
            }
        }
    }

    /// <summary>The file browser for shape files, which also asks for the units of the file's coordinates.</summary>
    public class ShapeFileBrowseForm : FileBrowseForm
    {
        private readonly ComboBox m_UnitsCombo = new ComboBox();

        public ShapeFileBrowseForm()
        {
            m_UnitsCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_UnitsCombo.Dock = DockStyle.Bottom;
            foreach (UnitValue unit in Enum.GetValues(typeof(UnitValue)))
            {
                m_UnitsCombo.Items.Add(unit);
            }
            m_UnitsCombo.SelectedItem = UnitValue.Metres;
            Controls.Add(m_UnitsCombo);
        }

        /// <summary>The units chosen for the shape file's coordinates.</summary>
        public UnitValue ShapeFileUnits
        {
            get { return m_UnitsCombo.SelectedItem is UnitValue ? (UnitValue)m_UnitsCombo.SelectedItem : UnitValue.Metres; }
            set { m_UnitsCombo.SelectedItem = value; }
        }
    }
}
