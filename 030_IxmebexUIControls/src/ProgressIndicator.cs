using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Striped percentage indicator with critical and overridden states.
    /// </summary>
    public class ProgressIndicator : BaseUserControl
    {
        #region Data

        /// <summary>
        /// The current percentage
        /// </summary>
        private double m_dPercent;
        
        /// <summary>
        /// /// True if the indicator has a border, false if not
        /// </summary>
        private bool m_bBorderEnabled;
        
        /// <summary>
        /// Definess the width of the bars (default is 2 pixels wide)
        /// </summary>
        private int m_StripWidth = 2;
        
        /// <summary>
        /// Colour of the border to be drawn (default is Steel Blue)
        /// </summary>
        private Color m_BorderColor = Color.SteelBlue;

        /// <summary>
        /// True if the percentage is critical, false if not
        /// </summary>
        private bool m_bCritical;
        /// <summary>
        /// True if the percentage is overriden, false if not
        /// </summary>
        private bool m_bOverriden;

        private System.ComponentModel.IContainer components;
        private ToolTip m_ToolTip;
        private Label m_BatteryPercent;
        
        #endregion

        #region Control creation

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressIndicator()
        {
            // Required for windows menu designer support
            InitializeComponent();

            // Setup custom properties
            BorderStyle = BorderStyle.None;
            // Avoids flicker, since every property change calls Invalidate.
            DoubleBuffered = true;
            Margin = new Padding(0);
            // The 3-pixel padding is the inset of the striped bar from the control's edges.
            Padding = new Padding(3);
            
            // These are only defaults, replaced whenever the colour scheme is applied.
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
        }
        #endregion


        /// <summary>
        /// Overridden to stop this object timing out (and reverting to its default colors
        /// after ten minutes).
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Tell the text boxes to set their colors to day & night (when base class tells us to)
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            // The border follows the text colour, so it tracks the scheme too.
            BackColor = Ixmebex.Colours.ApplicationColours.Scheme.NormalTextBackColor;
            ForeColor = Ixmebex.Colours.ApplicationColours.Scheme.NormalTextForeColor;
            BorderColor = Ixmebex.Colours.ApplicationColours.Scheme.NormalTextForeColor;
            Invalidate();
        }


        /// <summary>
        /// Returns/sets the border color
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return m_BorderColor;
            }
            set
            {
                m_BorderColor = value;
                Invalidate();
            }
        }

        
        #region Properties

        /// <summary>
        /// True if the percentage has been overriden, false if not
        /// </summary>
        public bool Overriden
        {
            get
            {
                return m_bOverriden;
            }
            set
            {
                m_bOverriden = value;
                // Clearing the override shows the percentage label again, pinned to the right
                // edge. For example, a client width of 150 and a label width of 53 put it at X =
                // 97.
                if (!m_bOverriden)
                {
                    // -1 marks "no value", so the label is left hidden.
                    if (m_dPercent != -1.0)
                    {
                        int panelPercent = (int)m_dPercent;
                        m_BatteryPercent.Text = panelPercent.ToString() + "%";
                        m_BatteryPercent.Location = new Point(ClientRectangle.Location.X + (ClientRectangle.Width - m_BatteryPercent.Width), ClientRectangle.Location.Y);
                        m_BatteryPercent.Visible = true;
                    }

                }
                else
                {
                    // Hiding the label lets the OVERIDDEN text use the full width.
                    m_BatteryPercent.Visible = false;
                }

                Invalidate();
            }
        }

        /// <summary>
        /// True if the number is critical, false if not
        /// </summary>
        public bool Critical
        {
            get
            {
                return m_bCritical;
            }
            set
            {
                m_bCritical = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Is the border enabled?
        /// </summary>
        public bool BorderEnabled
        {
            get
            {
                return m_bBorderEnabled;
            }
            set
            {
                m_bBorderEnabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The percent value
        /// </summary>
        public double Percent
        {
            get
            {
                return m_dPercent;
            }
            set
            {
                // Values below -1 clamp to 0, while -1 itself is kept as the "no value" marker.
                // For example, -5 becomes 0 and 150 becomes 100.
                if (value < -1)
                {
                    value = 0;
                }

                if (value > 100)
                {
                    value = 100;
                }

                // Unchanged values cause no repaint. The label truncates rather than rounds, so
                // 99.7 shows "99%".
                if (value != m_dPercent)
                {
                    m_dPercent = value;
                    int panelPercent = (int)m_dPercent;
                    m_BatteryPercent.Text = panelPercent.ToString() + "%";
                    Invalidate();
                }
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Override on the base class' OnPaint, so that we can draw the label ourseves
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Color drawingColor;
           
            using (SolidBrush brush = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(brush, ClientRectangle);
            }

            if (BorderEnabled)
            {
                using (Pen pen = new Pen(m_BorderColor, 1))
                {
                    Rectangle borderArea = ClientRectangle;
                    // Had to do this otherwise pen drawing goes off the layout area and clips control
                    borderArea.Width -= 1;
                    borderArea.Height -= 1;

                    if (!m_bOverriden)
                    {
                        // The border stops at the label's left edge, so the percentage text sits
                        // outside the box.
                        borderArea.Width = m_BatteryPercent.Location.X - borderArea.X;
                    }

                    e.Graphics.DrawRectangle(pen, borderArea );
                }
            }

            // Which color to use?
            drawingColor = ForeColor;
            // Both the critical and the overridden state draw in red.
            if (m_bCritical || m_bOverriden)
            {
                drawingColor = Color.Red;
            }

            using ( SolidBrush brush = new SolidBrush(drawingColor))
            {
                // The overridden state shows centred text instead of the bar whenever the
                // percentage is zero or more.
                if (m_dPercent >= 0 && Overriden)
                {
                    StringFormat drawFormat = new StringFormat();
                    drawFormat.Alignment = StringAlignment.Center;
                    string sString = "";

                    if (m_bOverriden)
                    {
                        sString = (m_bOverriden) ? "OVERIDDEN" : "";
                    }

                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    Rectangle percentArea = ClientRectangle;
                    // The text is nudged 3 pixels down from the top edge.
                    percentArea.Y += 3;
                    percentArea.Height -= 3;

                    if (!m_bOverriden)
                    {
                        percentArea.Width = m_BatteryPercent.Location.X - percentArea.X;
                    }

                    e.Graphics.DrawString(sString, Font, brush, percentArea, drawFormat);
                } // Bar drawing?
                else if (m_dPercent >= 0 && !Critical)
                {
                    Rectangle percentArea = ClientRectangle;
                    percentArea.Y += Padding.Top;
                    percentArea.Height -= Padding.Top + Padding.Bottom;
                    percentArea.X += Padding.Left;
                    percentArea.Width -= Padding.Left + Padding.Right;

                    // The bar always runs from the padded left edge to the label's left edge,
                    // replacing the padded width. For example, a label at X = 97 and left padding
                    // of 3 give a width of 94.
                    percentArea.Width = m_BatteryPercent.Location.X - percentArea.X;

                    // Percentage width
                    percentArea.Width = (int)Math.Round(m_dPercent * percentArea.Width / 100.0);

                    // The clip trims stripes that would fall outside the bar. It stays set for the
                    // rest of this paint.
                    e.Graphics.Clip = new Region(percentArea);

                    // A zero width, for example 0% or anything under about 0.5%, draws no stripes.
                    if (percentArea.Width > 0)
                    {
                        // Draw the stripey bars
                        bool bForeColour = true;
                        // Stripes alternate filled and empty, each m_StripWidth wide, stepping
                        // down from the bar width towards zero. The first stripe drawn is filled.
                        for (int x = percentArea.Width; x >= 0; x -= m_StripWidth)
                        {
                            if (bForeColour)
                            {
                                Rectangle rect = new Rectangle(new Point(x - m_StripWidth, percentArea.Y), new Size(m_StripWidth, percentArea.Height));
                                e.Graphics.FillRectangle(brush, rect);
                            }

                            bForeColour = !bForeColour;
                        }
                    }
                } // If < 1.0% then replace the percentage with the cricial text
                else
                {
                    // This branch is reached for a negative percentage, including the -1 marker,
                    // or when critical.
                    StringFormat drawFormat = new StringFormat();
                    drawFormat.Alignment = StringAlignment.Center;
                    string sString = "";

                    if (m_bCritical)
                    {
                        sString = (m_bCritical) ? "LOW" : "";
                    }

                    // Checked last, so OVERIDDEN wins over LOW. With neither flag set, an empty
                    // string is drawn.
                    if (m_bOverriden)
                    {
                        sString = (m_bOverriden) ? "OVERIDDEN" : "";
                    }

                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                    Rectangle percentArea = ClientRectangle;
                    percentArea.Y += 3;
                    percentArea.Height -= 3;

                    if (!m_bOverriden)
                    {
                        percentArea.Width = m_BatteryPercent.Location.X - percentArea.X;
                    }

                    e.Graphics.DrawString(sString, Font, brush, percentArea, drawFormat);
                }
            }
        }

        /// <summary>
        /// Overridden to invalidate when resizing
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            // The bar width depends on the label's position, so the whole control is repainted.
            Invalidate();
            base.OnResize (e);
        }

        #endregion Drawing
        #region Tooltip support

        /// <summary>
        /// Sets a usable "ToolTip" string for the display
        /// </summary>
        /// <param name="sText"> string to display as the ToolTip</param>
        public void SetTooltipString(string sText)
        {
            m_ToolTip.SetToolTip(this, sText);
        }

        /// <summary>
        /// Removes all of the ToolTip strings from the control, to allow the
        /// base class version to be displayed.
        /// </summary>
        public void RemoveAllToolTips()
        {
            m_ToolTip.RemoveAll();
            // Active stays false afterwards. A later SetTooltipString call does not turn it back
            // on.
            m_ToolTip.Active = false;
        }
        #endregion Tooltip support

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_BatteryPercent = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.IsBalloon = true;
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_BatteryPercent
            // 
            this.m_BatteryPercent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_BatteryPercent.BackColor = System.Drawing.Color.Transparent;
            this.m_BatteryPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_BatteryPercent.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BatteryPercent.Location = new System.Drawing.Point(94, 0);
            this.m_BatteryPercent.Name = "m_BatteryPercent";
            this.m_BatteryPercent.Size = new System.Drawing.Size(53, 24);
            this.m_BatteryPercent.TabIndex = 0;
            this.m_BatteryPercent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.m_BatteryPercent.UseCompatibleTextRendering = true;
            // 
            // ProgressIndicator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_BatteryPercent);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ProgressIndicator";
            this.Size = new System.Drawing.Size(150, 25);
            this.ResumeLayout(false);
        }
    }
}
