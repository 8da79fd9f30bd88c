/*
 * Draws grid lines on each TableLayoutPanel cell as it paints: a solid outer frame, a solid line
 * under the first row and between first-row columns, and dotted lines between the other rows and
 * columns. Each cell draws only the edges that its position in the first, a middle or the last row
 * and column calls for, so the full grid appears once every cell has painted. Scrolling repaints
 * the whole panel so the lines follow the cells.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Class to put a border around the TableLayoutPanel
    /// </summary>
    public class TableLayoutPanelWithBorder : TableLayoutPanel
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        public TableLayoutPanelWithBorder()
        {
            // Double buffering keeps the per-cell line drawing from flickering as cells repaint.
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Event handler for when a cell is drawn - Shows or hides lines
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
        {
            Rectangle r = e.CellBounds;
            // A width of 0 gives GDI+ a one-pixel line at any scale; endcapBrush is the 1-pixel
            // solid pen that sets the first row apart.
            Pen borderPen = new Pen(Color.DimGray, 0);
            Pen endcapBrush = new Pen(Color.DimGray, 1);
            Pen dashBrush = new Pen(Color.DimGray, 0);
            try
            {
                dashBrush.Alignment = PenAlignment.Center;
                borderPen.Alignment = PenAlignment.Center;
                endcapBrush.Alignment = PenAlignment.Center;

                dashBrush.DashStyle = DashStyle.Dot;
                borderPen.DashStyle = DashStyle.Solid;
                endcapBrush.DashStyle = DashStyle.Solid;

                // Cells in row 0 draw the outer top edge and a solid line along their bottom,
                // separating the first row from the rest.
                if (e.Row == 0)//Paint First Row Cells
                {
                    e.Graphics.DrawLine(endcapBrush, new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom));
                    // A single column draws its right edge in the column 0 branch, because column 0
                    // never takes the right-edge branch.
                    if (e.Column == 0)
                    {
                        e.Graphics.DrawLine(borderPen, new Point(r.Left, r.Top), new Point(r.Left, r.Bottom));
                        if (e.Column == this.ColumnCount - 1)
                        {
                            r.Width = r.Width - 1;
                            e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));
                        }
                    }
                    else if (e.Column < this.ColumnCount - 1)
                    {
                        // Inner columns draw their separator one pixel left of their bounds, on
                        // the line shared with the previous column, and draw no right edge.
                        e.Graphics.DrawLine(endcapBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                    }
                    else
                    {
                        // Shrinking the width by one moves r.Right onto the cell's last pixel: a
                        // cell at X 100 with Width 50 has Right 150, outside the cell, and after
                        // this Right is 149.
                        r.Width = r.Width - 1;
                        e.Graphics.DrawLine(endcapBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                        e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));

                    }
                    // Drawn after the width adjustment so in the last column the top edge stops at
                    // the same pixel as the right edge.
                    e.Graphics.DrawLine(borderPen, new Point(r.Left, r.Top), new Point(r.Right, r.Top));
                }
                else if (e.Row < this.RowCount - 1)//Paint 2nd to last row Cells
                {
                    // Middle rows mark the boundary with the next row with a dotted bottom line.
                    e.Graphics.DrawLine(dashBrush, new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom));
                    if (e.Column == 0)
                    {
                        e.Graphics.DrawLine(borderPen, new Point(r.Left, r.Top), new Point(r.Left, r.Bottom));
                        if (e.Column == this.ColumnCount - 1)
                        {
                            r.Width = r.Width - 1;
                            e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));
                        }
                    }
                    else if (e.Column < this.ColumnCount - 1)
                    {
                        e.Graphics.DrawLine(dashBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                    }
                    else
                    {
                        r.Width = r.Width - 1;
                        e.Graphics.DrawLine(dashBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                        e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));

                    }
                }
                else// Paint Last row Cells
                {
                    // Pulls r.Bottom in by one, as the last column does with r.Right, so the outer
                    // bottom edge drawn at the end stays inside the cell.
                    r.Height = r.Height - 1;
                    if (e.Column == 0)
                    {
                        e.Graphics.DrawLine(borderPen, new Point(r.Left, r.Top), new Point(r.Left, r.Bottom));
                        if (e.Column == this.ColumnCount - 1)
                        {
                            r.Width = r.Width - 1;
                            e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));
                        }
                    }
                    else if (e.Column < this.ColumnCount - 1)
                    {
                        e.Graphics.DrawLine(dashBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                    }
                    else
                    {
                        r.Width = r.Width - 1;
                        e.Graphics.DrawLine(dashBrush, new Point(r.Left - 1, r.Top), new Point(r.Left - 1, r.Bottom));
                        e.Graphics.DrawLine(borderPen, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom));

                    }
                    e.Graphics.DrawLine(borderPen, new Point(r.Left, r.Bottom), new Point(r.Right, r.Bottom));
                }
            }
            catch { }
            finally
            {
                // Exceptions from drawing are discarded by the empty catch; this block still frees
                // the three pens and then calls the base, so CellPaint handlers run after the
                // lines are drawn.
                dashBrush.Dispose();
                borderPen.Dispose();
                endcapBrush.Dispose();
                base.OnCellPaint(e);
            }
        }

        /// <summary>
        /// Invalidates the whole panel so every cell repaints its lines at the scrolled positions.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            this.Invalidate();
            base.OnScroll(se);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
