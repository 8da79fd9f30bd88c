/*
 * Borderless WinForms picker that lets the user confirm one row from a list. The caller sets
 * YAxisName and then assigns GraphObservationsForThisYAxis, which rebuilds the list as a red
 * "Remove All Channels" row tagged with the axis name, a blank spacer row tagged null, and one row
 * per observation tagged with that observation. OK is enabled only while exactly one row with a
 * non-null tag is selected; clicking it copies that tag into SelectedItem and closes with
 * DialogResult.OK. PopupCancelEventArgs is a separate event-args type carrying a popup form, a
 * cursor point and a Cancel flag that starts false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// A class representing the arguments passed when a popup is canceled.
    /// </summary>
    /// <remarks>
    /// This class is used when popup events are raised with data on the particular popup that was canceled.
    /// </remarks> 
    public class PopupCancelEventArgs : EventArgs
    {
        private bool cancel;
        private System.Drawing.Point location;
        private Form popup;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="popup"> The canceled popup.</param>
        /// <param name="location">The location of the cursor when the popup is canceled.</param>
        public PopupCancelEventArgs(Form popup, System.Drawing.Point location)
        {
            this.popup = popup;
            this.location = location;
            this.cancel = false;
        }

        /// <summary>The popup this event is associated with.</summary>
        public Form Popup
        {
            get { return popup; }
        }

        /// <summary>Returns the cursor location when the popup is canceled.</summary>
        public System.Drawing.Point CursorLocation
        {
            get { return location; }
        }

     
        /// <summary>Allows the popup to be closed to be set as chanceled, preventing it from closing.</summary>
        public bool Cancel
        {
            get { return cancel; }
            set { cancel = value; }
        }

    }


    /// <summary>
    /// StartPosition is Manual, so the form opens wherever its Location was set before showing.
    /// </summary>
    public class RemoveChannelForm : Form
    {
        /// <summary>
        /// Written only by the OK handler, so it holds either the YAxisName string or a
        /// GraphObservation and callers must test its type; a cancelled dialog leaves it unchanged.
        /// </summary>
        public object SelectedItem; // will be yaxis info or graphobsevation info

        /// <summary>
        /// Write-only; assigning null leaves the current rows untouched, while any other list
        /// clears them, including the designer's placeholder "Item" row.
        /// </summary>
        public System.Collections.Generic.List<Ixmebex.UIControls.GraphObservation> GraphObservationsForThisYAxis
        {
            set
            {
                if (value != null)
                {
                    m_ChannelList.Items.Clear();

                    string sName = string.Format("Remove All Channels");
                    ListViewItem objItem = new ListViewItem(sName);
                    objItem.Name = sName;
                    objItem.Text = sName;
                    objItem.ToolTipText = sName;
                    // YAxisName is read at assignment time, so if it was not set first this tag is
                    // the empty string, which is non-null and still enables OK.
                    objItem.Tag = YAxisName;

                    objItem.ForeColor = System.Drawing.Color.Red;
                    m_ChannelList.Items.Add(objItem);

                    sName = string.Format("");
                    objItem = new ListViewItem(sName);
                    objItem.Name = sName;
                    objItem.Text = sName;
                    objItem.ToolTipText = sName;
                    // The null tag is what keeps OK disabled when this spacer row is selected.
                    objItem.Tag = null;

                    objItem.ForeColor = System.Drawing.Color.SteelBlue;
                    m_ChannelList.Items.Add(objItem);

                    foreach (GraphObservation gob in value)
                    {
                        // Row text comes from each observation's description; duplicate
                        // descriptions are added as separate rows.
                        sName = gob.GetChannelDescription();

                        objItem = new ListViewItem(sName);
                        objItem.Name = sName;
                        objItem.Text = sName;
                        objItem.ToolTipText = sName;
                        objItem.Tag = gob;

                        objItem.ForeColor = System.Drawing.Color.SteelBlue;
                        m_ChannelList.Items.Add(objItem);
                    }

                }
            }
        }

        /// <summary>
        /// Must be assigned before GraphObservationsForThisYAxis, because the setter copies its
        /// value at that moment.
        /// </summary>
        public string YAxisName = string.Empty;

        public RemoveChannelForm()
        {
            InitializeComponent();

            m_ChannelList.SelectedIndexChanged += new EventHandler(m_ChannelList_SelectedIndexChanged);

            // Starts disabled because nothing is selected yet, and the placeholder row has no tag
            // either.
            m_OKButton.Enabled = false;
        }

        #region Event Handlers

        void m_ChannelList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is false, so the count is 0 or 1; it drops to 0 when the selection is
            // cleared, which disables OK again.
            if (m_ChannelList.SelectedIndices.Count == 1)
            {
                if (m_ChannelList.SelectedItems[0].Tag != null)
                {
                    m_OKButton.Enabled = true;
                }
                else
                {
                    m_OKButton.Enabled = false;
                }
            }
            else
            {
                m_OKButton.Enabled = false;
            }
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Checks only the count, not the tag, relying on the selection handler having kept OK
            // disabled for null-tagged rows; with no selection it does nothing and the form stays
            // open.
            if (m_ChannelList.SelectedItems.Count == 1)
            {
                SelectedItem = m_ChannelList.SelectedItems[0].Tag;
                DialogResult = DialogResult.OK;
                Close();
            }
        }
  
        #endregion

        #region Lifetime

        public override object InitializeLifetimeService()
        {
            // Returning null gives the object an infinite remoting lease, so it is not released
            // when a lease would expire.
            return null;
        }

        #endregion 

        private System.ComponentModel.IContainer components = null;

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
        /// LabelEdit is on, so the user can rename rows in place, which changes their text but not
        /// their tags.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoveChannelForm));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Item");
            this.m_OKButton = new SimpleButton();
            this.m_ChannelList = new System.Windows.Forms.ListView();
            this.m_GraphNameColumn = new System.Windows.Forms.ColumnHeader();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_OKButton.Checked = false;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = true;
            this.m_OKButton.HorizontalImageOverlapWithText = 1;
            this.m_OKButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OKButton.Image")));
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "";
            this.m_OKButton.Location = new System.Drawing.Point(111, 163);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(55, 40);
            this.m_OKButton.TabIndex = 77;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new SimpleButton.SimpleButtonDelegate(m_OKButton_Click);
            // 
            // m_ChannelList
            // 
            this.m_ChannelList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ChannelList.BackColor = System.Drawing.Color.Black;
            this.m_ChannelList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_ChannelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_GraphNameColumn});
            this.m_ChannelList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_ChannelList.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ChannelList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_ChannelList.HideSelection = false;
            this.m_ChannelList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.m_ChannelList.LabelEdit = true;
            this.m_ChannelList.Location = new System.Drawing.Point(6, 17);
            this.m_ChannelList.MultiSelect = false;
            this.m_ChannelList.Name = "m_ChannelList";
            this.m_ChannelList.Size = new System.Drawing.Size(158, 138);
            this.m_ChannelList.TabIndex = 79;
            this.m_ChannelList.UseCompatibleStateImageBehavior = false;
            this.m_ChannelList.View = System.Windows.Forms.View.Details;
            // 
            // m_GraphNameColumn
            // 
            this.m_GraphNameColumn.Width = 136;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.m_ChannelList);
            this.groupBox1.Controls.Add(this.m_OKButton);
            this.groupBox1.Location = new System.Drawing.Point(1, -5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(170, 203);
            this.groupBox1.TabIndex = 80;
            this.groupBox1.TabStop = false;
            // 
            // RemoveChannelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(172, 199);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoveChannelForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "RemoveChannel";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Protected, unlike the other controls, so derived forms can reach the OK button.
        /// </summary>
        protected SimpleButton m_OKButton;
        private System.Windows.Forms.ListView m_ChannelList;
        private System.Windows.Forms.ColumnHeader m_GraphNameColumn;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
