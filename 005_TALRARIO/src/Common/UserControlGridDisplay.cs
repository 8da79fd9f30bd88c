/*
 * Hosts a single DataGridView and makes its combo-box columns look and behave like drop-down
 * lists. The constructor adds handlers on top of the designer's wiring. Row 0 of each combo column
 * is painted as a raised cell with a combo button. A click on any combo cell starts editing and
 * opens the list at once. The editing combo box has its visual theme removed.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TALRARIO.Common
{
    public partial class UserControlGridDisplay : UserControl
    {
        public UserControlGridDisplay()
        {
            InitializeComponent();
            dataGridViewSamples.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            dataGridViewSamples.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dataGridView1_EditingControlShowing);
            // Replaces the designer's white grid background with the control's AppWorkspace back
            // color.
            dataGridViewSamples.BackgroundColor = this.BackColor;

            dataGridViewSamples.CellClick += new DataGridViewCellEventHandler(dataGridViewSamples_CellClick);
        }

        [DllImport("uxtheme.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern int SetWindowTheme(IntPtr hWnd, string pszSubAppName, string pszSubIdList);
        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            var comboControl = e.Control as ComboBox;

            if (comboControl != null)
            {
                // disable the XP theme
                SetWindowTheme(e.Control.Handle, string.Empty, string.Empty);
            }
        }
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {

            // Only row 0 gets this custom drawing, and other rows keep default painting;
            // ColumnIndex >= 0 skips the row-header cell, whose index is -1.
            if (e.RowIndex == 0 && e.ColumnIndex >= 0 && (dataGridViewSamples.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn))
            {
                Rectangle rect = e.CellBounds;

                using (SolidBrush backcolorBrush = new SolidBrush(e.CellStyle.BackColor))
                {
                    e.Graphics.FillRectangle(backcolorBrush, rect);
                }
                rect.Width -= 1;

                ControlPaint.DrawBorder3D(e.Graphics, rect, Border3DStyle.RaisedInner);

                e.Paint(rect, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentForeground);

                var w = SystemInformation.VerticalScrollBarWidth;
                // The button is one scroll-bar width wide and inset 2 pixels from the right and
                // top; for a cell 20 pixels high it is 15 pixels high.
                var newRect = new Rectangle(rect.Right - w - 2, rect.Top + 2, w, rect.Height - 5);

                ControlPaint.DrawComboButton(e.Graphics, newRect, ButtonState.Normal);

                // Setting Handled stops the grid from painting the cell again over this drawing.
                e.Handled = true;
            }
        }
        private void dataGridViewSamples_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            bool validClick = (e.RowIndex != -1 && e.ColumnIndex != -1); //Make sure the clicked row/column is valid.
            var datagridview = sender as DataGridView;

            // Check to make sure the cell clicked is the cell containing the combobox 
            if (validClick && datagridview.Columns[e.ColumnIndex] is DataGridViewComboBoxColumn)
            {
                // Once editing starts, EditingControl is the combo box, and opening its list makes
                // one click enough to choose a value.
                datagridview.BeginEdit(true);
                var comboBox = datagridview.EditingControl as ComboBox;
                if (comboBox != null)
                {
                    comboBox.DroppedDown = true;
                }
            }
        }
        /// <summary>
        /// Attaching any handler, even an empty one, stops the grid from showing its default
        /// data-error dialog.
        /// </summary>
        private void dataGridViewSamples_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void UserControlGridDisplay_Load(object sender, EventArgs e)
        {

        }

        private void dataGridViewSamples_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
