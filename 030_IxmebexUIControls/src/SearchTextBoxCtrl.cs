/*
 * Shows an italic prompt in the prompt colour, with a magnifying-glass picture, while the inner
 * TextBox holds no user text, and switches to the normal font and colour on Enter. The
 * m_HasInputFocus flag ties the handlers together: Enter sets it, a Leave that finds the box empty
 * clears it, the prompt setters write to the box only while it is false, and text changes are
 * recorded and raised only while it is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class SearchTextBoxCtrl : BaseUserControl
    {
        /// <summary>
        /// Event the list search box fires when an entry has changed
        /// </summary>
        public new event EventHandler TextChanged;

        private string m_PromptString = "Search";
        private Color m_PromptStringColor = Color.DarkGray;

        private Font m_PromptFont;
        private Color m_SelectedForeColor;
        private Font m_SelectedFont;

        private bool m_HasInputFocus = false;

        /// <summary>
        /// The user's last typed text, written back into the box on Enter so a search resumes where
        /// it was left.
        /// </summary>
        private string m_RuntimeText = string.Empty;

        private System.ComponentModel.IContainer components;
        private TextBox txtSearch;
        private PictureBox pbMagnifyingGlass;

        public int MaxLength
        {
            get { return txtSearch.MaxLength; }
            set { txtSearch.MaxLength = value; }
        }

        /// <summary>
        /// The prompt string to display
        /// </summary>
        public string PromptString
        {
            get { return m_PromptString; }
            set
            {
                m_PromptString = value;
                if (!m_HasInputFocus)
                {
                    txtSearch.Text = m_PromptString;
                }
            }
        }

        /// <summary>
        /// The color of the prompt string - changes to SettingForeColour when the text box has input focus
        /// </summary>
        public Color PromptStringColor
        {
            get { return m_PromptStringColor; }
            set 
            { 
                m_PromptStringColor = value;
                if (!m_HasInputFocus)
                {
                    txtSearch.ForeColor = m_PromptStringColor;
                }
            }
        }

        /// <summary>
        /// Reads and writes the inner box directly, so while the prompt is showing the getter
        /// returns the prompt string.
        /// </summary>
        public string Text
        {
            get
            {
                return txtSearch.Text;
            }

            set
            {
                txtSearch.Text = value;
            }
        }

        /// <summary>
        /// CTor
        /// </summary>
        public SearchTextBoxCtrl()
        {
            InitializeComponent();
            
            // Keep the designer's font and colour as the typing style before the box is switched
            // to the prompt style below.
            m_SelectedForeColor = txtSearch.ForeColor;
            m_SelectedFont = txtSearch.Font;
            m_PromptFont = new Font(txtSearch.Font.FontFamily, txtSearch.Font.Size, FontStyle.Italic);


            txtSearch.Font = m_PromptFont;
            txtSearch.ForeColor = m_PromptStringColor;
            txtSearch.Text = m_PromptString;

            pbMagnifyingGlass.Image = ImageProvider.GetMagnifyingGlassImage();
            pbMagnifyingGlass.Focus();
        }


        /// <summary>
        /// Subscribers receive the inner TextBox as sender, and only while the flag is set, so
        /// prompt text written by the setters or by Leave never reaches them.
        /// </summary>
        void txtSearch_TextChanged(object sender, EventArgs e)
        {
            if (m_HasInputFocus)
            {
                m_RuntimeText = txtSearch.Text;

                if (this.TextChanged != null)
                {
                    this.TextChanged(sender, e);
                }
            }
        }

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
        /// The text is restored before the flag is set, so this assignment neither raises
        /// TextChanged nor overwrites m_RuntimeText.
        /// </summary>
        private void txtSearch_Enter(object sender, EventArgs e)
        {
            txtSearch.Text = m_RuntimeText;

            txtSearch.Font = m_SelectedFont;
            txtSearch.ForeColor = m_SelectedForeColor;

            pbMagnifyingGlass.Visible = false;

            m_HasInputFocus = true;
        }

        private void txtSearch_Leave(object sender, EventArgs e)
        {
            if (txtSearch.Text.Length == 0)
            {
                // Clearing the flag first keeps the prompt assignment below from being taken as
                // user text.
                m_HasInputFocus = false;
                txtSearch.Text = m_PromptString;
                txtSearch.Font = m_PromptFont;
                txtSearch.ForeColor = m_PromptStringColor;
                pbMagnifyingGlass.Visible = true;
            }
        }

        /// <summary>
        /// Tell the text boxes to set their colors to day & night (when base class tells us to)
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            
            // Goes through the property so the new colour reaches the box only while the prompt is
            // showing.
            PromptStringColor = Ixmebex.Colours.ApplicationColours.Scheme.PromptTextColor;

            Invalidate();
        }

        /// <summary>
        /// Method used to reset the search box
        /// </summary>
        public void Reset()
        {
            // With the flag set, clearing the text also empties m_RuntimeText and raises
            // TextChanged; the Leave handler is then called directly so the prompt style is
            // restored either way.
            txtSearch.Text = string.Empty;
            pbMagnifyingGlass.Focus();
            txtSearch_Leave(this, EventArgs.Empty);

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

        /// <summary>
        /// The picture box is a child of the text box itself, anchored top-right at 130,2 inside
        /// its 150-pixel width.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.pbMagnifyingGlass = new System.Windows.Forms.PictureBox();
            this.txtSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbMagnifyingGlass)).BeginInit();
            this.SuspendLayout();
            // 
            // txtSearch
            // 
            this.txtSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSearch.Controls.Add(this.pbMagnifyingGlass);
            this.txtSearch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.txtSearch.Location = new System.Drawing.Point(0, 0);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(150, 21);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.TextChanged += new System.EventHandler(this.txtSearch_TextChanged);
            this.txtSearch.Leave += new System.EventHandler(this.txtSearch_Leave);
            this.txtSearch.Enter += new System.EventHandler(this.txtSearch_Enter);
            // 
            // pbMagnifyingGlass
            // 
            this.pbMagnifyingGlass.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbMagnifyingGlass.Location = new System.Drawing.Point(130, 2);
            this.pbMagnifyingGlass.Name = "pbMagnifyingGlass";
            this.pbMagnifyingGlass.Size = new System.Drawing.Size(13, 13);
            this.pbMagnifyingGlass.TabIndex = 1;
            this.pbMagnifyingGlass.TabStop = false;
            // 
            // SearchTextBoxCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtSearch);
            this.Name = "SearchTextBoxCtrl";
            this.Size = new System.Drawing.Size(150, 23);
            this.txtSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbMagnifyingGlass)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
