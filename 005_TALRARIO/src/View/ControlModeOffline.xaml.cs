/*
 * Offline-mode control that lets the user pick a results file through a dialog filtered to .RST
 * files. It shows only the file name in the text box and raises OnFileButtonClick with the full
 * path.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TALRARIO.View
{
    public partial class ControlModeOffline : UserControl
    {
        public ControlModeOffline()
        {
            InitializeComponent();
        }

        public delegate void _OnFileButtonClick( Object obj , String str );
        public event _OnFileButtonClick OnFileButtonClick;
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog opd = new OpenFileDialog();

            opd.Filter = "Results Files(*.RST)|*.RST";

            // ShowDialog returns a nullable bool, so a cancelled or closed dialog leaves the text
            // box unchanged and raises no event.
            if (opd.ShowDialog() != true)
                return;
            string fullpathfilename = opd.FileName;
            // With no backslash, LastIndexOf gives -1, so the substring starts at 0 and keeps the
            // whole string.
            string filename = fullpathfilename.Substring(fullpathfilename.LastIndexOf("\\") + 1);
            this.tbFilePath.Text = filename;

            if (OnFileButtonClick != null)
                OnFileButtonClick(this, fullpathfilename);
        }
    }
}
